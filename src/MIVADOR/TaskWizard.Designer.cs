namespace MIVADOR {
  partial class TaskWizard {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaskWizard));
      this.iRowHeight = new System.Windows.Forms.ImageList(this.components);
      this.columnSource = new System.Windows.Forms.ColumnHeader();
      this.pictureBox1 = new TaskWizardHeader();
      this.tabControl = new TabControlEx();
      this.tabSource = new System.Windows.Forms.TabPage();
      this.btnDeleteSource = new System.Windows.Forms.Button();
      this.btnAddSource = new System.Windows.Forms.Button();
      this.btnBrowseSource = new System.Windows.Forms.Button();
      this.listViewSource = new ListViewEx();
      this.colSource = new System.Windows.Forms.ColumnHeader();
      this.labelDescriptionSource = new System.Windows.Forms.Label();
      this.tabTarget = new System.Windows.Forms.TabPage();
      this.chkbxAdvancedTarget = new System.Windows.Forms.CheckBox();
      this.btnBrowseTarget = new System.Windows.Forms.Button();
      this.labelDescriptionTarget = new System.Windows.Forms.Label();
      this.tbTargetPath = new System.Windows.Forms.TextBox();
      this.chkAddDriveLetter = new System.Windows.Forms.CheckBox();
      this.chkAddComputerName = new System.Windows.Forms.CheckBox();
      this.chkUseSubFolder = new System.Windows.Forms.CheckBox();
      this.tbSubFolder = new System.Windows.Forms.TextBox();
      this.tabAction = new System.Windows.Forms.TabPage();
      this.label3 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this.chkbxAdvancedAction = new System.Windows.Forms.CheckBox();
      this.rdbtnSync = new System.Windows.Forms.RadioButton();
      this.rdbtnAddSource = new System.Windows.Forms.RadioButton();
      this.rdbtnCopy = new System.Windows.Forms.RadioButton();
      this.tabCtrlBatches = new System.Windows.Forms.TabControl();
      this.tabPagePreCmd = new System.Windows.Forms.TabPage();
      this.tbPreCmds = new System.Windows.Forms.TextBox();
      this.tabPagePostCmd = new System.Windows.Forms.TabPage();
      this.tbPostCmds = new System.Windows.Forms.TextBox();
      this.labelBatch = new System.Windows.Forms.Label();
      this.tabTrigger = new System.Windows.Forms.TabPage();
      this.dtiPickStartTime = new System.Windows.Forms.DateTimePicker();
      this.chkSaturday = new System.Windows.Forms.CheckBox();
      this.chkFriday = new System.Windows.Forms.CheckBox();
      this.chkThursday = new System.Windows.Forms.CheckBox();
      this.chkWednesday = new System.Windows.Forms.CheckBox();
      this.chkTuesday = new System.Windows.Forms.CheckBox();
      this.chkMonday = new System.Windows.Forms.CheckBox();
      this.chkSunday = new System.Windows.Forms.CheckBox();
      this.labelRecureEntitiy = new System.Windows.Forms.Label();
      this.tbRecurValue = new System.Windows.Forms.TextBox();
      this.labelRecurEvery = new System.Windows.Forms.Label();
      this.labelRecur = new System.Windows.Forms.Label();
      this.dtiPickStartDate = new System.Windows.Forms.DateTimePicker();
      this.labelStart = new System.Windows.Forms.Label();
      this.labelMinutes = new System.Windows.Forms.Label();
      this.nrUpDownMinutes = new System.Windows.Forms.NumericUpDown();
      this.labelDelay = new System.Windows.Forms.Label();
      this.rdBtnDelay = new System.Windows.Forms.RadioButton();
      this.rdBtnPlugIn = new System.Windows.Forms.RadioButton();
      this.rdBtnWeekly = new System.Windows.Forms.RadioButton();
      this.rdBtnDaily = new System.Windows.Forms.RadioButton();
      this.rdBtnOnce = new System.Windows.Forms.RadioButton();
      this.btnCancel = new ButtonEx();
      this.btnEnd = new ButtonEx();
      this.btnNext = new ButtonEx();
      this.btnBack = new ButtonEx();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
      this.tabControl.SuspendLayout();
      this.tabSource.SuspendLayout();
      this.tabTarget.SuspendLayout();
      this.tabAction.SuspendLayout();
      this.tabCtrlBatches.SuspendLayout();
      this.tabPagePreCmd.SuspendLayout();
      this.tabPagePostCmd.SuspendLayout();
      this.tabTrigger.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.nrUpDownMinutes)).BeginInit();
      this.SuspendLayout();
      // 
      // iRowHeight
      // 
      this.iRowHeight.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
      resources.ApplyResources(this.iRowHeight, "iRowHeight");
      this.iRowHeight.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // columnSource
      // 
      resources.ApplyResources(this.columnSource, "columnSource");
      // 
      // pictureBox1
      // 
      resources.ApplyResources(this.pictureBox1, "pictureBox1");
      this.pictureBox1.BackColor = System.Drawing.SystemColors.ControlLightLight;
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.TabStop = false;
      // 
      // tabControl
      // 
      resources.ApplyResources(this.tabControl, "tabControl");
      this.tabControl.Controls.Add(this.tabSource);
      this.tabControl.Controls.Add(this.tabTarget);
      this.tabControl.Controls.Add(this.tabAction);
      this.tabControl.Controls.Add(this.tabTrigger);
      this.tabControl.Multiline = true;
      this.tabControl.Name = "tabControl";
      this.tabControl.SelectedIndex = 0;
      // 
      // tabSource
      // 
      this.tabSource.Controls.Add(this.btnDeleteSource);
      this.tabSource.Controls.Add(this.btnAddSource);
      this.tabSource.Controls.Add(this.btnBrowseSource);
      this.tabSource.Controls.Add(this.listViewSource);
      this.tabSource.Controls.Add(this.labelDescriptionSource);
      resources.ApplyResources(this.tabSource, "tabSource");
      this.tabSource.Name = "tabSource";
      this.tabSource.UseVisualStyleBackColor = true;
      this.tabSource.Enter += new System.EventHandler(this.EnterSourceTab);
      this.tabSource.Leave += new System.EventHandler(this.LeaveSourceTab);
      // 
      // btnDeleteSource
      // 
      resources.ApplyResources(this.btnDeleteSource, "btnDeleteSource");
      this.btnDeleteSource.Name = "btnDeleteSource";
      this.btnDeleteSource.UseVisualStyleBackColor = true;
      this.btnDeleteSource.Click += new System.EventHandler(this.btnDeleteSourceClick);
      // 
      // btnAddSource
      // 
      resources.ApplyResources(this.btnAddSource, "btnAddSource");
      this.btnAddSource.Name = "btnAddSource";
      this.btnAddSource.UseVisualStyleBackColor = true;
      this.btnAddSource.Click += new System.EventHandler(this.btnAddSourceClick);
      // 
      // btnBrowseSource
      // 
      resources.ApplyResources(this.btnBrowseSource, "btnBrowseSource");
      this.btnBrowseSource.Name = "btnBrowseSource";
      this.btnBrowseSource.UseVisualStyleBackColor = true;
      this.btnBrowseSource.Click += new System.EventHandler(this.btnBrowseSourceClick);
      // 
      // listViewSource
      // 
      resources.ApplyResources(this.listViewSource, "listViewSource");
      this.listViewSource.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colSource});
      this.listViewSource.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
      this.listViewSource.MultiSelect = false;
      this.listViewSource.Name = "listViewSource";
      this.listViewSource.OwnerDraw = true;
      this.listViewSource.StateImageList = this.iRowHeight;
      this.listViewSource.UseCompatibleStateImageBehavior = false;
      this.listViewSource.View = System.Windows.Forms.View.Details;
      // 
      // colSource
      // 
      this.colSource.Text = global::MIVADOR.Properties.Resources.IDS_REGWIZ_RESOURCEFILE_NAME;
      // 
      // labelDescriptionSource
      // 
      resources.ApplyResources(this.labelDescriptionSource, "labelDescriptionSource");
      this.labelDescriptionSource.Name = "labelDescriptionSource";
      // 
      // tabTarget
      // 
      this.tabTarget.Controls.Add(this.chkbxAdvancedTarget);
      this.tabTarget.Controls.Add(this.btnBrowseTarget);
      this.tabTarget.Controls.Add(this.labelDescriptionTarget);
      this.tabTarget.Controls.Add(this.tbTargetPath);
      this.tabTarget.Controls.Add(this.chkAddDriveLetter);
      this.tabTarget.Controls.Add(this.chkAddComputerName);
      this.tabTarget.Controls.Add(this.chkUseSubFolder);
      this.tabTarget.Controls.Add(this.tbSubFolder);
      resources.ApplyResources(this.tabTarget, "tabTarget");
      this.tabTarget.Name = "tabTarget";
      this.tabTarget.UseVisualStyleBackColor = true;
      this.tabTarget.Enter += new System.EventHandler(this.EnterTargetTab);
      this.tabTarget.Leave += new System.EventHandler(this.LeaveTargetTab);
      // 
      // chkbxAdvancedTarget
      // 
      resources.ApplyResources(this.chkbxAdvancedTarget, "chkbxAdvancedTarget");
      this.chkbxAdvancedTarget.Name = "chkbxAdvancedTarget";
      this.chkbxAdvancedTarget.UseVisualStyleBackColor = true;
      this.chkbxAdvancedTarget.CheckedChanged += new System.EventHandler(this.chkbxAdvancedTarget_CheckedChanged);
      // 
      // btnBrowseTarget
      // 
      resources.ApplyResources(this.btnBrowseTarget, "btnBrowseTarget");
      this.btnBrowseTarget.Name = "btnBrowseTarget";
      this.btnBrowseTarget.UseVisualStyleBackColor = true;
      this.btnBrowseTarget.Click += new System.EventHandler(this.btnBrowseTargetClick);
      // 
      // labelDescriptionTarget
      // 
      resources.ApplyResources(this.labelDescriptionTarget, "labelDescriptionTarget");
      this.labelDescriptionTarget.Name = "labelDescriptionTarget";
      // 
      // tbTargetPath
      // 
      resources.ApplyResources(this.tbTargetPath, "tbTargetPath");
      this.tbTargetPath.Name = "tbTargetPath";
      this.tbTargetPath.Leave += new System.EventHandler(this.tbTargetPath_Leave);
      // 
      // chkAddDriveLetter
      // 
      resources.ApplyResources(this.chkAddDriveLetter, "chkAddDriveLetter");
      this.chkAddDriveLetter.Name = "chkAddDriveLetter";
      this.chkAddDriveLetter.UseVisualStyleBackColor = true;
      // 
      // chkAddComputerName
      // 
      resources.ApplyResources(this.chkAddComputerName, "chkAddComputerName");
      this.chkAddComputerName.Name = "chkAddComputerName";
      this.chkAddComputerName.UseVisualStyleBackColor = true;
      // 
      // chkUseSubFolder
      // 
      resources.ApplyResources(this.chkUseSubFolder, "chkUseSubFolder");
      this.chkUseSubFolder.Name = "chkUseSubFolder";
      this.chkUseSubFolder.UseVisualStyleBackColor = true;
      // 
      // tbSubFolder
      // 
      resources.ApplyResources(this.tbSubFolder, "tbSubFolder");
      this.tbSubFolder.Name = "tbSubFolder";
      // 
      // tabAction
      // 
      this.tabAction.Controls.Add(this.label3);
      this.tabAction.Controls.Add(this.label2);
      this.tabAction.Controls.Add(this.label1);
      this.tabAction.Controls.Add(this.chkbxAdvancedAction);
      this.tabAction.Controls.Add(this.rdbtnSync);
      this.tabAction.Controls.Add(this.rdbtnAddSource);
      this.tabAction.Controls.Add(this.rdbtnCopy);
      this.tabAction.Controls.Add(this.tabCtrlBatches);
      this.tabAction.Controls.Add(this.labelBatch);
      resources.ApplyResources(this.tabAction, "tabAction");
      this.tabAction.Name = "tabAction";
      this.tabAction.UseVisualStyleBackColor = true;
      this.tabAction.Enter += new System.EventHandler(this.EnterActionTab);
      this.tabAction.Leave += new System.EventHandler(this.LeaveActionTab);
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.label3.Name = "label3";
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // chkbxAdvancedAction
      // 
      resources.ApplyResources(this.chkbxAdvancedAction, "chkbxAdvancedAction");
      this.chkbxAdvancedAction.Name = "chkbxAdvancedAction";
      this.chkbxAdvancedAction.UseVisualStyleBackColor = true;
      this.chkbxAdvancedAction.CheckedChanged += new System.EventHandler(this.chkbxAdvancedAction_CheckedChanged);
      // 
      // rdbtnSync
      // 
      resources.ApplyResources(this.rdbtnSync, "rdbtnSync");
      this.rdbtnSync.Name = "rdbtnSync";
      this.rdbtnSync.UseVisualStyleBackColor = true;
      this.rdbtnSync.CheckedChanged += new System.EventHandler(this.rdbtnSync_CheckedChanged);
      // 
      // rdbtnAddSource
      // 
      resources.ApplyResources(this.rdbtnAddSource, "rdbtnAddSource");
      this.rdbtnAddSource.Name = "rdbtnAddSource";
      this.rdbtnAddSource.UseVisualStyleBackColor = true;
      // 
      // rdbtnCopy
      // 
      resources.ApplyResources(this.rdbtnCopy, "rdbtnCopy");
      this.rdbtnCopy.Checked = true;
      this.rdbtnCopy.Name = "rdbtnCopy";
      this.rdbtnCopy.TabStop = true;
      this.rdbtnCopy.UseVisualStyleBackColor = true;
      // 
      // tabCtrlBatches
      // 
      resources.ApplyResources(this.tabCtrlBatches, "tabCtrlBatches");
      this.tabCtrlBatches.Controls.Add(this.tabPagePreCmd);
      this.tabCtrlBatches.Controls.Add(this.tabPagePostCmd);
      this.tabCtrlBatches.Name = "tabCtrlBatches";
      this.tabCtrlBatches.SelectedIndex = 0;
      // 
      // tabPagePreCmd
      // 
      this.tabPagePreCmd.Controls.Add(this.tbPreCmds);
      resources.ApplyResources(this.tabPagePreCmd, "tabPagePreCmd");
      this.tabPagePreCmd.Name = "tabPagePreCmd";
      this.tabPagePreCmd.UseVisualStyleBackColor = true;
      // 
      // tbPreCmds
      // 
      resources.ApplyResources(this.tbPreCmds, "tbPreCmds");
      this.tbPreCmds.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.tbPreCmds.Name = "tbPreCmds";
      // 
      // tabPagePostCmd
      // 
      this.tabPagePostCmd.Controls.Add(this.tbPostCmds);
      resources.ApplyResources(this.tabPagePostCmd, "tabPagePostCmd");
      this.tabPagePostCmd.Name = "tabPagePostCmd";
      this.tabPagePostCmd.UseVisualStyleBackColor = true;
      // 
      // tbPostCmds
      // 
      this.tbPostCmds.BorderStyle = System.Windows.Forms.BorderStyle.None;
      resources.ApplyResources(this.tbPostCmds, "tbPostCmds");
      this.tbPostCmds.Name = "tbPostCmds";
      // 
      // labelBatch
      // 
      resources.ApplyResources(this.labelBatch, "labelBatch");
      this.labelBatch.Name = "labelBatch";
      // 
      // tabTrigger
      // 
      this.tabTrigger.Controls.Add(this.dtiPickStartTime);
      this.tabTrigger.Controls.Add(this.chkSaturday);
      this.tabTrigger.Controls.Add(this.chkFriday);
      this.tabTrigger.Controls.Add(this.chkThursday);
      this.tabTrigger.Controls.Add(this.chkWednesday);
      this.tabTrigger.Controls.Add(this.chkTuesday);
      this.tabTrigger.Controls.Add(this.chkMonday);
      this.tabTrigger.Controls.Add(this.chkSunday);
      this.tabTrigger.Controls.Add(this.labelRecureEntitiy);
      this.tabTrigger.Controls.Add(this.tbRecurValue);
      this.tabTrigger.Controls.Add(this.labelRecurEvery);
      this.tabTrigger.Controls.Add(this.labelRecur);
      this.tabTrigger.Controls.Add(this.dtiPickStartDate);
      this.tabTrigger.Controls.Add(this.labelStart);
      this.tabTrigger.Controls.Add(this.labelMinutes);
      this.tabTrigger.Controls.Add(this.nrUpDownMinutes);
      this.tabTrigger.Controls.Add(this.labelDelay);
      this.tabTrigger.Controls.Add(this.rdBtnDelay);
      this.tabTrigger.Controls.Add(this.rdBtnPlugIn);
      this.tabTrigger.Controls.Add(this.rdBtnWeekly);
      this.tabTrigger.Controls.Add(this.rdBtnDaily);
      this.tabTrigger.Controls.Add(this.rdBtnOnce);
      resources.ApplyResources(this.tabTrigger, "tabTrigger");
      this.tabTrigger.Name = "tabTrigger";
      this.tabTrigger.UseVisualStyleBackColor = true;
      this.tabTrigger.Enter += new System.EventHandler(this.EnterTriggerTab);
      this.tabTrigger.Leave += new System.EventHandler(this.LeaveTriggerTab);
      // 
      // dtiPickStartTime
      // 
      resources.ApplyResources(this.dtiPickStartTime, "dtiPickStartTime");
      this.dtiPickStartTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
      this.dtiPickStartTime.Name = "dtiPickStartTime";
      this.dtiPickStartTime.ShowUpDown = true;
      // 
      // chkSaturday
      // 
      resources.ApplyResources(this.chkSaturday, "chkSaturday");
      this.chkSaturday.Name = "chkSaturday";
      this.chkSaturday.UseVisualStyleBackColor = true;
      // 
      // chkFriday
      // 
      resources.ApplyResources(this.chkFriday, "chkFriday");
      this.chkFriday.Name = "chkFriday";
      this.chkFriday.UseVisualStyleBackColor = true;
      // 
      // chkThursday
      // 
      resources.ApplyResources(this.chkThursday, "chkThursday");
      this.chkThursday.Name = "chkThursday";
      this.chkThursday.UseVisualStyleBackColor = true;
      // 
      // chkWednesday
      // 
      resources.ApplyResources(this.chkWednesday, "chkWednesday");
      this.chkWednesday.Name = "chkWednesday";
      this.chkWednesday.UseVisualStyleBackColor = true;
      // 
      // chkTuesday
      // 
      resources.ApplyResources(this.chkTuesday, "chkTuesday");
      this.chkTuesday.Name = "chkTuesday";
      this.chkTuesday.UseVisualStyleBackColor = true;
      // 
      // chkMonday
      // 
      resources.ApplyResources(this.chkMonday, "chkMonday");
      this.chkMonday.Name = "chkMonday";
      this.chkMonday.UseVisualStyleBackColor = true;
      // 
      // chkSunday
      // 
      resources.ApplyResources(this.chkSunday, "chkSunday");
      this.chkSunday.Name = "chkSunday";
      this.chkSunday.UseVisualStyleBackColor = true;
      // 
      // labelRecureEntitiy
      // 
      resources.ApplyResources(this.labelRecureEntitiy, "labelRecureEntitiy");
      this.labelRecureEntitiy.Name = "labelRecureEntitiy";
      // 
      // tbRecurValue
      // 
      resources.ApplyResources(this.tbRecurValue, "tbRecurValue");
      this.tbRecurValue.Name = "tbRecurValue";
      // 
      // labelRecurEvery
      // 
      resources.ApplyResources(this.labelRecurEvery, "labelRecurEvery");
      this.labelRecurEvery.Name = "labelRecurEvery";
      // 
      // labelRecur
      // 
      resources.ApplyResources(this.labelRecur, "labelRecur");
      this.labelRecur.Name = "labelRecur";
      // 
      // dtiPickStartDate
      // 
      this.dtiPickStartDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
      resources.ApplyResources(this.dtiPickStartDate, "dtiPickStartDate");
      this.dtiPickStartDate.Name = "dtiPickStartDate";
      // 
      // labelStart
      // 
      resources.ApplyResources(this.labelStart, "labelStart");
      this.labelStart.Name = "labelStart";
      // 
      // labelMinutes
      // 
      resources.ApplyResources(this.labelMinutes, "labelMinutes");
      this.labelMinutes.Name = "labelMinutes";
      // 
      // nrUpDownMinutes
      // 
      resources.ApplyResources(this.nrUpDownMinutes, "nrUpDownMinutes");
      this.nrUpDownMinutes.Name = "nrUpDownMinutes";
      // 
      // labelDelay
      // 
      resources.ApplyResources(this.labelDelay, "labelDelay");
      this.labelDelay.Name = "labelDelay";
      // 
      // rdBtnDelay
      // 
      resources.ApplyResources(this.rdBtnDelay, "rdBtnDelay");
      this.rdBtnDelay.Name = "rdBtnDelay";
      this.rdBtnDelay.UseVisualStyleBackColor = true;
      this.rdBtnDelay.CheckedChanged += new System.EventHandler(this.rdBtnDelay_CheckedChanged);
      // 
      // rdBtnPlugIn
      // 
      resources.ApplyResources(this.rdBtnPlugIn, "rdBtnPlugIn");
      this.rdBtnPlugIn.Name = "rdBtnPlugIn";
      this.rdBtnPlugIn.UseVisualStyleBackColor = true;
      this.rdBtnPlugIn.CheckedChanged += new System.EventHandler(this.rdBtnPlugIn_CheckedChanged);
      // 
      // rdBtnWeekly
      // 
      resources.ApplyResources(this.rdBtnWeekly, "rdBtnWeekly");
      this.rdBtnWeekly.Name = "rdBtnWeekly";
      this.rdBtnWeekly.UseVisualStyleBackColor = true;
      this.rdBtnWeekly.CheckedChanged += new System.EventHandler(this.rdBtnWeekly_CheckedChanged);
      // 
      // rdBtnDaily
      // 
      resources.ApplyResources(this.rdBtnDaily, "rdBtnDaily");
      this.rdBtnDaily.Name = "rdBtnDaily";
      this.rdBtnDaily.UseVisualStyleBackColor = true;
      this.rdBtnDaily.CheckedChanged += new System.EventHandler(this.rdBtnDaily_CheckedChanged);
      // 
      // rdBtnOnce
      // 
      resources.ApplyResources(this.rdBtnOnce, "rdBtnOnce");
      this.rdBtnOnce.Name = "rdBtnOnce";
      this.rdBtnOnce.TabStop = true;
      this.rdBtnOnce.UseVisualStyleBackColor = true;
      this.rdBtnOnce.CheckedChanged += new System.EventHandler(this.rdBtnOnce_CheckedChanged);
      // 
      // btnCancel
      // 
      resources.ApplyResources(this.btnCancel, "btnCancel");
      this.btnCancel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
      this.btnCancel.DisabledForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(80)))), ((int)(((byte)(80)))));
      this.btnCancel.FlatAppearance.BorderSize = 0;
      this.btnCancel.ForeColor = System.Drawing.SystemColors.ControlLightLight;
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.UseVisualStyleBackColor = false;
      this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
      // 
      // btnEnd
      // 
      resources.ApplyResources(this.btnEnd, "btnEnd");
      this.btnEnd.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
      this.btnEnd.DisabledForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(80)))), ((int)(((byte)(80)))));
      this.btnEnd.FlatAppearance.BorderSize = 0;
      this.btnEnd.ForeColor = System.Drawing.SystemColors.ControlLightLight;
      this.btnEnd.Name = "btnEnd";
      this.btnEnd.UseVisualStyleBackColor = false;
      this.btnEnd.Click += new System.EventHandler(this.btnEnd_Click);
      // 
      // btnNext
      // 
      resources.ApplyResources(this.btnNext, "btnNext");
      this.btnNext.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
      this.btnNext.DisabledForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(80)))), ((int)(((byte)(80)))));
      this.btnNext.FlatAppearance.BorderSize = 0;
      this.btnNext.ForeColor = System.Drawing.SystemColors.ControlLightLight;
      this.btnNext.Name = "btnNext";
      this.btnNext.UseVisualStyleBackColor = false;
      this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
      // 
      // btnBack
      // 
      resources.ApplyResources(this.btnBack, "btnBack");
      this.btnBack.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
      this.btnBack.DisabledForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(80)))), ((int)(((byte)(80)))));
      this.btnBack.FlatAppearance.BorderSize = 0;
      this.btnBack.ForeColor = System.Drawing.SystemColors.ControlLightLight;
      this.btnBack.Name = "btnBack";
      this.btnBack.UseVisualStyleBackColor = false;
      this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
      // 
      // TaskWizard
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.SystemColors.ControlDark;
      this.Controls.Add(this.pictureBox1);
      this.Controls.Add(this.tabControl);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnEnd);
      this.Controls.Add(this.btnNext);
      this.Controls.Add(this.btnBack);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "TaskWizard";
      this.Load += new System.EventHandler(this.TaskWizard_Load);
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
      this.tabControl.ResumeLayout(false);
      this.tabSource.ResumeLayout(false);
      this.tabTarget.ResumeLayout(false);
      this.tabTarget.PerformLayout();
      this.tabAction.ResumeLayout(false);
      this.tabAction.PerformLayout();
      this.tabCtrlBatches.ResumeLayout(false);
      this.tabPagePreCmd.ResumeLayout(false);
      this.tabPagePreCmd.PerformLayout();
      this.tabPagePostCmd.ResumeLayout(false);
      this.tabPagePostCmd.PerformLayout();
      this.tabTrigger.ResumeLayout(false);
      this.tabTrigger.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.nrUpDownMinutes)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.ImageList iRowHeight;
    private ButtonEx btnCancel;
    private System.Windows.Forms.ColumnHeader colSource;
    private System.Windows.Forms.TabPage tabAction;
    private System.Windows.Forms.TabPage tabTrigger;
    private System.Windows.Forms.DateTimePicker dtiPickStartTime;
    private System.Windows.Forms.CheckBox chkSaturday;
    private System.Windows.Forms.CheckBox chkFriday;
    private System.Windows.Forms.CheckBox chkThursday;
    private System.Windows.Forms.CheckBox chkWednesday;
    private System.Windows.Forms.CheckBox chkTuesday;
    private System.Windows.Forms.CheckBox chkMonday;
    private System.Windows.Forms.CheckBox chkSunday;
    private System.Windows.Forms.Label labelRecureEntitiy;
    private System.Windows.Forms.TextBox tbRecurValue;
    private System.Windows.Forms.Label labelRecurEvery;
    private System.Windows.Forms.Label labelRecur;
    private System.Windows.Forms.DateTimePicker dtiPickStartDate;
    private System.Windows.Forms.Label labelStart;
    private System.Windows.Forms.Label labelMinutes;
    private System.Windows.Forms.NumericUpDown nrUpDownMinutes;
    private System.Windows.Forms.Label labelDelay;
    private System.Windows.Forms.RadioButton rdBtnDelay;
    private System.Windows.Forms.RadioButton rdBtnPlugIn;
    private System.Windows.Forms.RadioButton rdBtnWeekly;
    private System.Windows.Forms.RadioButton rdBtnDaily;
    private System.Windows.Forms.RadioButton rdBtnOnce;
    private System.Windows.Forms.TabPage tabTarget;
    private System.Windows.Forms.Button btnBrowseTarget;
    private System.Windows.Forms.Label labelDescriptionTarget;
    private System.Windows.Forms.TextBox tbTargetPath;
    private TabControlEx tabControl;
    private System.Windows.Forms.TabPage tabSource;
    private System.Windows.Forms.Button btnDeleteSource;
    private System.Windows.Forms.Button btnAddSource;
    private System.Windows.Forms.Button btnBrowseSource;
    private ListViewEx listViewSource;
    private System.Windows.Forms.Label labelDescriptionSource;
    private System.Windows.Forms.ColumnHeader columnSource;
    private System.Windows.Forms.RadioButton rdbtnSync;
    private System.Windows.Forms.RadioButton rdbtnAddSource;
    private System.Windows.Forms.RadioButton rdbtnCopy;
    private System.Windows.Forms.CheckBox chkbxAdvancedAction;
    private System.Windows.Forms.CheckBox chkbxAdvancedTarget;
    private System.Windows.Forms.CheckBox chkUseSubFolder;
    private System.Windows.Forms.CheckBox chkAddComputerName;
    private System.Windows.Forms.CheckBox chkAddDriveLetter;
    private System.Windows.Forms.TextBox tbSubFolder;
    private System.Windows.Forms.TabControl tabCtrlBatches;
    private System.Windows.Forms.TabPage tabPagePreCmd;
    private System.Windows.Forms.TabPage tabPagePostCmd;
    private System.Windows.Forms.Label labelBatch;
    private ButtonEx btnEnd;
    private ButtonEx btnNext;
    private ButtonEx btnBack;
    private System.Windows.Forms.TextBox tbPreCmds;
    private System.Windows.Forms.TextBox tbPostCmds;
    private TaskWizardHeader pictureBox1;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label1;
  }
}
