/*
 * A Windows Forms wizard that edits the Task handed to its constructor across four tab pages:
 * sources, target, action and trigger. Each page's Enter handler copies fields of theTask into the
 * page's controls, and its Leave handler writes them back, so theTask only holds a page's edits
 * once that page has been left. Back and Next move tabControl.SelectedIndex one step at a time,
 * and Wizard_SelectedIndexChanged then updates the navigation buttons and the step header. The
 * finish button follows theTask.IsValid(). On finish, sources and target are checked with
 * MIVADOREngine for needed credentials, which are asked for, encrypted into the task, and the form
 * closes with OK.
 */
using MIVADOR.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Task = MIVADOR.Model.Task;


namespace MIVADOR {
	public partial class TaskWizard : Form {

    /// <summary>
    /// Index of the page shown before the last Back or Next click. EnterSourceTab rebuilds the
    /// source list only when this differs from Source. SetSelectedIndex and clicks on the tab
    /// headers leave it unchanged.
    /// </summary>
    int PreviousSelectedIndex;

    /// <summary>
    /// The tab page whose Enter was handled last, until that page is left. Mono raises a page's
    /// Enter again when the focus moves between the page's own controls; that must not reload the
    /// page from theTask, which its Leave handler has not updated yet.
    /// </summary>
    TabPage enteredTab;
    /// <summary>
    /// The task being edited. The Enter, Leave and click handlers read and write its fields
    /// directly, and IsValid() on it decides whether the finish button is enabled.
    /// </summary>
    public Task theTask { get; set; }

		/// <summary>
		/// Sets the dialog font before InitializeComponent, so the designer-built child controls
		/// inherit it unless their resources set a font of their own.
		/// </summary>
		public TaskWizard(ref Task aTask)
		{
      this.Font = SystemFonts.DialogFont;
			InitializeComponent();

      theTask = aTask;

      // Subscribed here rather than in the designer, so that every page change, whether from Back,
      // Next or a tab header, refreshes the button states and the header.
      tabControl.SelectedIndexChanged += new EventHandler(Wizard_SelectedIndexChanged);

      btnEnd.Enabled = false;
      btnBack.Enabled = false;

      pictureBox1.Font = this.Font;

      // Adds one header step label per tab page, in tab order. The four images added below line up
      // with the four pages, Source through Trigger.
      foreach (TabPage tb in tabControl.TabPages)
			{
            pictureBox1.StepsText.Add(tb.Text);
            // These handlers are subscribed after the designer's LeaveXxxTab handlers, so they run
            // after the page has written its data back. They clear enteredTab, so the next Enter
            // on any page reloads it from theTask.
            tb.Leave += (sender, e) => enteredTab = null;
			}
      pictureBox1.StepsImages.Add(Properties.Resources.header_wizard_a);
      pictureBox1.StepsImages.Add(Properties.Resources.header_wizard_b);
      pictureBox1.StepsImages.Add(Properties.Resources.header_wizard_c);
      pictureBox1.StepsImages.Add(Properties.Resources.header_wizard_d);

      // Overrides the disabled state set just above. A task that is already valid, such as one
      // opened for editing, can be finished at once.
      btnEnd.Enabled = theTask.IsValid();

      StartPosition = FormStartPosition.CenterScreen;

      // None matches no page, so the first visit to the Source page fills the list from
      // theTask.lCriterias.
      PreviousSelectedIndex = (int)TaskSteps.None;

      // The time picker shows the current culture's short time pattern, for example "HH:mm" or
      // "h:mm tt".
      dtiPickStartTime.CustomFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
		}

    private void TaskWizard_Load(object sender, EventArgs e)
		{
      // The UI culture is set after InitializeComponent has applied its resources. It therefore
      // only affects resource strings read later, such as the labels set by the trigger radio
      // buttons and the dialog texts.
      try
      {
        // Take the preferred language of the user.
        //
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(Globals.ReadFromRegistry("HKEY_LOCAL_MACHINE\\SOFTWARE\\ALRITRA\\ALRITRA AutoBackup\\4.0", "Language"));

        // Set the Icon
        //
        this.Icon = Properties.Resources.MIVADOR;
        // If any step in this block throws, for example when the registry value is missing, the
        // later steps are skipped and only the message is shown.
        this.BackColor = Globals.GetColorFromResource(Globals.ColorResourceString.TASKLIST_BACKCOLOR);

        pictureBox1.BackColor = Globals.GetColorFromResource(Globals.ColorResourceString.HEADER_BACKCOLOR);
      }
      catch ( Exception ex )
      {
        MessageBox.Show(ex.Message);
      }
    }


    /// <summary>
    /// The values match the tab indexes in tabControl. None (-1) means no page.
    /// </summary>
    public enum TaskSteps { None=-1, Source = 0, Target = 1, Action = 2, Trigger = 3 };
    /// <summary>
    /// Calls the change handler itself, because assigning the index that is already selected raises
    /// no SelectedIndexChanged, and the buttons and header would otherwise not be updated.
    /// PreviousSelectedIndex is not changed here.
    /// </summary>
    public void SetSelectedIndex( TaskSteps SelectedIndex ) {
          tabControl.SelectedIndex =(int)SelectedIndex;
          Wizard_SelectedIndexChanged(null, null);
    }

    /// <summary>
    /// Only the Source page has painting work: OnPaintSource sizes the list column and the
    /// scrollbars. The other three page painters are empty.
    /// </summary>
    protected override void OnPaint(PaintEventArgs pe)
    {
      // the base paint
      base.OnPaint(pe);

      if (tabControl.SelectedIndex == (int)TaskSteps.Source)
      {
        OnPaintSource(pe);
      }
      else if (tabControl.SelectedIndex == (int)TaskSteps.Target)
      {
        OnPaintTarget(pe);
      }
      else if (tabControl.SelectedIndex == (int)TaskSteps.Action)
      {
        OnPaintAction(pe);
      }
      else if (tabControl.SelectedIndex == (int)TaskSteps.Trigger)
      {
        OnPaintTrigger(pe);
      }
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
      this.DialogResult = DialogResult.Cancel;
      this.Close();
    }

		/// <summary>
		/// Looks for the first place that needs credentials, checking the sources first and the
		/// target only if no source needs them. It then asks once and stores the encrypted result.
		/// Whatever happens, including an exception that is only shown, the form closes with OK.
		/// </summary>
		private void btnEnd_Click(object sender, EventArgs e)
		{
      bool needCredentials = false;
      string sDevice = string.Empty;
      string strCryptedCredentials = string.Empty;

      Cursor.Current = Cursors.WaitCursor;

      try
      {
        MIVADOREngine mivaDorEngine = MIVADOREngine.Instance;

        #region Check sources name for UNC pathes
        // check for each source, if credentials are required for its device
        //
        foreach (string strSrcPath in theTask.lCriterias)
        {
          try
          {
            string strUNCPath;
            int nWildcardPos;

            // Takes the earlier of the last '*' and the last '?' as the wildcard position. For
            // "C:\a\b?\*.x", '?' at 6 beats '*' at 8, so the path is cut after the backslash at 4,
            // giving "C:\a\".
            nWildcardPos = strSrcPath.LastIndexOf('*');
            if (strSrcPath.LastIndexOf('?') != -1)
            {
              if (nWildcardPos > strSrcPath.LastIndexOf('?'))
              {
                nWildcardPos = strSrcPath.LastIndexOf('?');
              }
            }

            // Without a wildcard, everything after the last backslash is dropped.
            // "\\srv\share\dir" gives "\\srv\share\" and "C:\data\*.txt" gives "C:\data\". A path
            // with no backslash gives an empty string.
            if (nWildcardPos < 0)
            {
              strUNCPath = strSrcPath.Substring(0, strSrcPath.LastIndexOf('\\') + 1);
            }
            else
            {
              strUNCPath = strSrcPath.Substring(0, strSrcPath.LastIndexOf('\\', nWildcardPos) + 1);
            }

            // check if credentials are required for this device
            //
            if ( mivaDorEngine.CredentialsRequiredForThisDevice(strUNCPath, (int)MIVADOREngine.TRUE ))
            {
              sDevice = strUNCPath;
              needCredentials = true;
              // The first source that needs credentials wins. The remaining sources and the target
              // are not checked.
              break;
            }
          }
          catch {}
        }
        #endregion

        #region Check target name for UNC path and ask for credentials
        // check, if credentials are required for the target
        //
        if (!needCredentials )
        {
          // Builds the full target path from the device id plus the path extension. "\\srv\share"
          // with extension "Backup" gives "\\srv\share\Backup".
          string strPath = theTask.deviceInfo.strDeviceId;
          if (strPath[strPath.Length - 1] != '\\')
          {
            strPath += "\\";
          }
          strPath += theTask.strPathExtension;


          // check if credentials are required for this device
          //
          if (mivaDorEngine.CredentialsRequiredForThisDevice(strPath, (int)MIVADOREngine.FALSE))
          {
            // The dialog is told the device description for the target, but the cut-down path for
            // a source.
            sDevice = theTask.deviceInfo.strDeviceDescription;
            needCredentials = true;
          }
        }
        #endregion

        #region Show Credential-dialog if needed
        // Ask for user and password if needed
        //
        if (needCredentials)
        {
          Credentials cred = new Credentials();
          cred.DeviceRequiresThatCredentials = sDevice;
          cred.Owner = this;

          // Only OK stores credentials. A cancelled dialog leaves theTask.strCryptedCredentials as
          // it was, and the wizard still closes with OK.
          if (DialogResult.OK == cred.ShowDialog())
          {
            // Crypt credentials before storing them
            mivaDorEngine.CryptCredentials(cred.UserName, cred.Password, out strCryptedCredentials);
            theTask.strCryptedCredentials = strCryptedCredentials;
          }
        }
        #endregion
      }
      catch ( Exception ex )
      {
        MessageBox.Show(ex.Message);
      }
      finally
      {
        Cursor.Current = Cursors.Default;
      }

      this.DialogResult = DialogResult.OK;
      this.Close();
    }

    private void btnNext_Click(object sender, EventArgs e)
    {
      // Records the current page before moving. Changing SelectedIndex raises the old page's
      // Leave, the new page's Enter and SelectedIndexChanged.
      PreviousSelectedIndex = tabControl.SelectedIndex;
      tabControl.SelectedIndex += 1;
    }

    private void btnBack_Click(object sender, EventArgs e)
    {
      PreviousSelectedIndex = tabControl.SelectedIndex;
      tabControl.SelectedIndex -= 1;
    }

    /// <summary>
    /// Enables all three buttons, then disables Back on the first page and Next on the last. Source
    /// page handlers may change Next again.
    /// </summary>
    private void Wizard_SelectedIndexChanged(object sender, EventArgs e)
    {
      btnBack.Enabled = true;
      btnNext.Enabled = true;
      btnCancel.Enabled = true;

      if (tabControl.SelectedIndex == (int)TaskSteps.Source)
      {
        btnBack.Enabled = false;
      }
      else if (tabControl.SelectedIndex == (int)TaskSteps.Trigger)
      {
        btnNext.Enabled = false;
      }

      // Tells the header which step to highlight, using the page index.
      pictureBox1.SelectedIndexChanged(tabControl.SelectedIndex);

      CheckFinishedButton();
    }

    private void CheckFinishedButton()
    {
      btnEnd.Enabled = theTask.IsValid();
    }

    /// <summary>
    /// Guarded by ArrivingAtTab, so focus moves inside the page do not overwrite unsaved edits. The
    /// advanced box is ticked only when there are pre or post commands.
    /// </summary>
    private void EnterActionTab( object sender,  EventArgs e )
    {
      if (!ArrivingAtTab(sender)) return;

      #region Init "advanced" scripts controls
      if (theTask.lPreCommands.Count == 0 && theTask.lPostCommands.Count == 0)
      {
        chkbxAdvancedAction.Checked = false;
        tbPreCmds.Text = "";
        tbPostCmds.Text = "";
      }
      else
      {

        chkbxAdvancedAction.Checked = true;
        tbPreCmds.Text = "";
        tbPostCmds.Text = "";

        // Joins the commands with "\n" and skips null entries without leaving an empty line for
        // them. {"a", null, "b"} becomes "a\nb": the null only consumes the pending separator.
        bool newLine = false;
        foreach (string strCommand in theTask.lPreCommands)
        {
          if (newLine)
          {
            tbPreCmds.Text += "\n";
            newLine = false;
          }
          if (strCommand != null)
          {
            tbPreCmds.Text += strCommand;
            newLine = true;
          }
        }

        newLine = false;
        foreach (string strCommand in theTask.lPostCommands)
        {
          if (newLine)
          {
            tbPostCmds.Text += "\n";
            newLine = false;
          }
          if (strCommand != null)
          {
            tbPostCmds.Text += strCommand;
            newLine = true;
          }
        }
      }
      #endregion

      // An unknown instruction, including NoInstruction, is rewritten in theTask as Copy. Setting
      // rdbtnSync.Checked here also raises rdbtnSync_CheckedChanged, which can show the root sync
      // warning while the page is being loaded.
      switch (theTask.enInstruction)
      {
      case Task.Instruction.CopyInstruction:
        rdbtnCopy.Checked = true;
        rdbtnAddSource.Checked = false;
        rdbtnSync.Checked = false;
        break;
      case Task.Instruction.AddInstruction:
        rdbtnCopy.Checked = false;
        rdbtnAddSource.Checked = true;
        rdbtnSync.Checked = false;
        break;
      case Task.Instruction.SyncInstruction:
        rdbtnCopy.Checked = false;
        rdbtnAddSource.Checked = false;
        rdbtnSync.Checked = true;
        break;
      default:
        theTask.enInstruction = Task.Instruction.CopyInstruction;
        rdbtnCopy.Checked = true;
        rdbtnAddSource.Checked = false;
        rdbtnSync.Checked = false;
        break;
      }

      CheckFinishedButton();
    }

    /// <summary>
    /// Runs on every Leave and is not guarded by ArrivingAtTab. It rebuilds both command lists from
    /// the text boxes, whether or not the advanced box is ticked.
    /// </summary>
    private void LeaveActionTab( object sender,  EventArgs e )
    {
      // init char array
      //
      char[] charArray = { '\n' };

      #region Init "advanced" scripts commands
      // "advanced" scripts commands
      //
      theTask.lPreCommands.Clear();
      theTask.lPostCommands.Clear();

      #region pre
      if (tbPreCmds.Text.Length > 0)
      {
        // Splits on '\n' only, giving one entry per line, empty lines included. "a\n\nb" stores
        // "a", "" and "b". Empty text stores nothing.
        string[] strArray = tbPreCmds.Text.Split(charArray);

        // loop all lines
        //
        foreach (string strItem in strArray)
        {
          theTask.lPreCommands.Add(strItem);
        }
      }
      #endregion
      #region post
      if (tbPostCmds.Text.Length > 0)
      {
        string[] strArray = tbPostCmds.Text.Split(charArray);

        // loop all lines
        //
        foreach (string strItem in strArray)
        {
          theTask.lPostCommands.Add(strItem);
        }
      }
      #endregion
      #endregion

      // If no radio button is checked, the task is left with NoInstruction.
      theTask.enInstruction = Task.Instruction.NoInstruction;
      if (rdbtnAddSource.Checked) { theTask.enInstruction = Task.Instruction.AddInstruction; }
      else if (rdbtnCopy.Checked) { theTask.enInstruction = Task.Instruction.CopyInstruction; }
      else if (rdbtnSync.Checked) { theTask.enInstruction = Task.Instruction.SyncInstruction; }

      CheckFinishedButton();
    }

    private void OnPaintAction(PaintEventArgs pe)
    {
    }

    private void chkbxAdvancedAction_CheckedChanged(object sender, EventArgs e)
    {
      if (chkbxAdvancedAction.Checked)
      {
        tabCtrlBatches.Visible = true;
        labelBatch.Visible = true;
      }
      else
      {
        tabCtrlBatches.Visible = false;
        labelBatch.Visible = false;
      }
    }
    /// <summary>
    /// The three flags are read from theTask.usInstructionParameter as saved by LeaveTargetTab, not
    /// from the target page's checkboxes. Edits on that page only count once it has been left.
    /// </summary>
    private void rdbtnSync_CheckedChanged(object sender, EventArgs e)
    {
      // Raised on uncheck too, when Copy or Add is chosen: only choosing Sync warns.
      if (!rdbtnSync.Checked)
        return;

      bool bCheckNotChecked = (theTask.usInstructionParameter & (UInt16)Task.InstructionParameters.ParameterComputerName) == 0; // Get State from ComutersName checkbox
      bool bDriveLetterNotChecked = (theTask.usInstructionParameter & (UInt16)Task.InstructionParameters.ParameterDriveLetter) == 0; // Get State from DriveLetter checkbox
      bool bUseSubFolderNotChecked = (theTask.usInstructionParameter & (UInt16)Task.InstructionParameters.ParameterUseSubFolder) == 0; // Get State from UseSubFolder checkbox

      if (bCheckNotChecked && bDriveLetterNotChecked && bUseSubFolderNotChecked)
      {
        // Give warning when new mode has been selected and no of the three parameters
        // was checked
        //
        if (DialogResult.Yes == MessageBox.Show(
            Properties.Resources.IDS_WARNING_ROOT_SYNC,
            Properties.Resources.IDS_APP_TITLE, MessageBoxButtons.YesNo))
        {
          // Switches on the sub-folder flag and picks a folder name under the target device root.
          // chkUseSubFolder is not touched here; EnterTargetTab shows the new flag and name the
          // next time the target page is entered.
          theTask.usInstructionParameter |= (UInt16)Task.InstructionParameters.ParameterUseSubFolder;

          string strResource = Properties.Resources.IDS_AUTOMATICFOLDEREXTENSIONNAME;

          string strPath = theTask.deviceInfo.strDeviceId;
          if (strPath[strPath.Length - 1] != '\\')
          {
            strPath += "\\";
          }
          strPath += strResource;

          // Tries the resource name, then the name with 1, 2 and so on. If a file or folder of the
          // name and of name1 exists, name2 is used. The loop stops at name999 and keeps that name.
          if (File.Exists(strPath) || Directory.Exists(strPath))
          {
            for (int i = 1; (i < 1000) && (File.Exists(strPath) || Directory.Exists(strPath)); i++)
            {
              strPath = theTask.deviceInfo.strDeviceId;
              if (strPath[strPath.Length - 1] != '\\')
              {
                strPath += "\\";
              }
              strResource = Properties.Resources.IDS_AUTOMATICFOLDEREXTENSIONNAME;
              strResource += i.ToString();

              strPath += strResource;
            }
          }

          // Stores only the chosen folder name, such as the resource name or that name followed by
          // a number, not the full path built for the existence checks.
          theTask.strPathExtension = strResource;
        }
      }
    }

    /// <summary>
    /// Returns true only for the first Enter of a page since it was last left, and remembers that
    /// page. The sender must be a TabPage.
    /// </summary>
    private bool ArrivingAtTab(object tab)
    {
      if (tab == enteredTab)
        return false;
      enteredTab = (TabPage)tab;
      return true;
    }

    private void EnterSourceTab(object sender, EventArgs e)
    {
      if (!ArrivingAtTab(sender)) return;

      // Coming back from the Source page itself, for example through a header click, keeps the
      // rows as they are. Otherwise the list is rebuilt from theTask, and each criterion passes
      // through CheckAndSetCriteria again.
      if ( PreviousSelectedIndex != (int)TaskSteps.Source )
      {
        listViewSource.RemoveAll();
        foreach ( string strCriteria in theTask.lCriterias )
        {
          AddSourceRow(strCriteria);
        }

        // Overrides the Next state that AddSourceRow computed: any row counts here, even an empty
        // one.
        btnNext.Enabled = (listViewSource.Items.Count > 0);

        CheckFinishedButton();

        // The Refresh makes OnPaint run OnPaintSource, which sizes the column for the new rows.
        this.Refresh();
      }
    }
    private void LeaveSourceTab(object sender, EventArgs e)
    {
      // Rebuilds lCriterias from the row text boxes in row order and skips empty ones. Empty rows
      // stay in the list view but are not stored.
      theTask.lCriterias.Clear();
      Control ctrl; TextBox tb;
      // Wir verwenden die erste Spalte
      //
      for (int nRow = 0; nRow < listViewSource.Items.Count; nRow++)
      {
        ctrl = listViewSource.GetEmbeddedControl(0, nRow);
        if (ctrl.GetType() == typeof(TextBox))
        {
          tb = (TextBox)ctrl;
          if (tb.Text != null && tb.Text.Length > 0)
          {
            theTask.lCriterias.Add(tb.Text);
          }
        }
      }

      CheckFinishedButton();
    }

    private void OnPaintSource(PaintEventArgs pe)
    {
      // The column gets the list width minus two borders and two more pixels. With width 300 and
      // border 1 that is 296.
      if (listViewSource.Items.Count > 0)
      {
        // The width of the first column should be the width of the list view - the borders
        //
        listViewSource.Columns[0].Width = listViewSource.Size.Width
                                          - SystemInformation.BorderSize.Width * 2
                                          - 2;

        // Compute height
        //
        int height;

        // Row height is taken from the first row's text box. With 5 rows of 20 and a horizontal
        // scrollbar of 17, height is 117. A list 100 high is smaller, so the vertical scrollbar
        // width is subtracted from the column and the bar is shown.
        TextBox txtBox = (TextBox)listViewSource.GetEmbeddedControl(0, 0);
        height = listViewSource.Items.Count * txtBox.Size.Height;
        height += SystemInformation.HorizontalScrollBarHeight;


        // if a vertical scrollbar will be displayed, the width of the first column should be
        //the width of the list view - the borders - scrollbar width
        if (listViewSource.Size.Height < height)
        {
          listViewSource.Columns[0].Width -= SystemInformation.VerticalScrollBarWidth;
          listViewSource.ShowVerticalScrollBar(true);
        }
        else
        {
          listViewSource.ShowVerticalScrollBar(false);
        }
      }
      // The horizontal scrollbar is hidden on every paint of this page, even with no rows.
      listViewSource.ShowHorizontalScrollBar(false);
    }

    private void btnBrowseSourceClick(object sender, EventArgs e)
    {
      ListViewItem lvi;
      Control ctrl;
      TextBox txtBox;
      int nIndex;
      string strPath;

      FolderBrowserDialog dlg = new FolderBrowserDialog();
      dlg.Description = Properties.Resources.IDS_CHOOSE_DIRECTORY;

      if (dlg.ShowDialog() == DialogResult.OK)
      {
        strPath = dlg.SelectedPath;

        // if there's no "\" at the end of the string, add it
        //
        if (strPath[strPath.Length - 1] != '\\')
        {
          strPath += "\\";
        }

        // A selected row has its text replaced, going through the same network-name mapping as new
        // rows. With no selection, a new row is added instead.
        if (listViewSource.SelectedItems.Count > 0 && listViewSource.SelectedItems[0] != null)
        {
          lvi = listViewSource.SelectedItems[0];
          nIndex = listViewSource.Items.IndexOf(lvi);
          ctrl = listViewSource.GetEmbeddedControl(0, nIndex);

          if (ctrl.GetType() == typeof(TextBox))
          {
            txtBox = (TextBox)ctrl;
            CheckAndSetCriteria(txtBox, strPath);
          }
        }
        else
        {
          AddSourceRow(strPath);
        }
      }
    }

    private void btnAddSourceClick(object sender, EventArgs e)
    {
      // Adds an empty row and gives its text box focus. Next stays as CheckAndActivateNextButton
      // left it, because an empty row does not count.
      AddSourceRow("");
      TextBox txtBox = (TextBox)listViewSource.GetEmbeddedControl(0, listViewSource.Items.Count - 1);
      txtBox.Focus();
    }

    private void btnDeleteSourceClick(object sender, EventArgs e)
    {
      // MultiSelect is off, so at most one row is selected and removed.
      if (listViewSource.SelectedItems.Count > 0)
      {
        ListViewItem lvi = listViewSource.SelectedItems[0];
        if (lvi != null)
        {
          int index = listViewSource.Items.IndexOf(lvi);
          listViewSource.RemoveRow(index);
        }
      }
      // Next depends on the number of rows, not on whether they hold text.
      btnNext.Enabled = (listViewSource.Items.Count > 0);
      Invalidate(true);
    }

    /// <summary>
    /// Each row is an empty ListViewItem with a TextBox embedded in column 0. The TextBox holds the
    /// criterion, and all readers fetch it back with GetEmbeddedControl(0, row).
    /// </summary>
    private void AddSourceRow(string strValue)
    {
      int nRow;

      // new row
      //
      ListViewItem item = new ListViewItem("");
      listViewSource.Items.AddRange(new ListViewItem[] { item });
      nRow = listViewSource.Items.Count - 1;

      // textbox in the first column
      //
      TextBox txtEdit = new TextBox();
      txtEdit.BorderStyle = BorderStyle.FixedSingle;
      txtEdit.Multiline = false;
      // Leaving a row's text box rechecks whether any row has text, which enables or disables
      // Next.
      txtEdit.Leave += new EventHandler(this.TextBoxLeave);

      // The text is set before the box is embedded, so the mapped value is what the row shows.
      CheckAndSetCriteria(txtEdit, strValue);

      listViewSource.AddEmbeddedControl(txtEdit, 0, nRow);

      CheckAndActivateNextButton();

      Invalidate(true);
    }

    /// <summary>
    /// The following strings are allowed as criterias for pathes
    /// </summary>
    /// <param name="strCriteria">e.g. C:\Windows, \\server.example\share, X:\ </param>
    private void CheckAndSetCriteria(TextBox tb, string strCriteria)
    {
      string strIn;
      string strOut = string.Empty;
      string strRootPath = string.Empty;

      if (tb.Text != strCriteria)
      {
        strIn = strCriteria;
        if (strIn.Length > 0)
        {
          try
          {
            strRootPath = Path.GetPathRoot(strIn);
            strOut = strIn.Substring(strRootPath.Length);
          }
          catch { }

          // To obtain the network name of the device, we have to enumerate all networks
          // and than compare all drive letters
          //
          string strName;
          string strDrive = strRootPath;
          strDrive = strDrive.Replace("\\", "");

          // The network resources are enumerated again on every call.
          NetworkResources.EnumResources network = new NetworkResources.EnumResources();
          if (network.Data.TryGetValue(strDrive, out strName))
          {
            strIn = strName;

            if (strIn[strIn.Length - 1] != '\\')
            {
              strIn += "\\";
            }
            strIn += strOut;
          }

          tb.Text = strIn;
          tb.Refresh();
        }
      }
    }

    private void TextBoxLeave(object sender, EventArgs e)
    {
      CheckAndActivateNextButton();
    }

    /// <summary>
    /// Enables Next as soon as one row holds non-empty text, and disables it when none does.
    /// </summary>
    private void CheckAndActivateNextButton()
    {
      Control ctrl; TextBox tb;

      btnNext.Enabled = false;

      // Wir verwenden die erste Spalte
      //

      for (int nRow = 0; nRow < listViewSource.Items.Count; nRow++)
      {
        ctrl = listViewSource.GetEmbeddedControl(0, nRow);
        if (ctrl.GetType() == typeof(TextBox))
        {
          tb = (TextBox)ctrl;
          if (tb.Text != null && tb.Text.Length > 0)
          {
            btnNext.Enabled = true;
            break;
          }
        }
      }
    }

    private void EnterTargetTab(object sender, EventArgs e)
    {
       // A task with no target flags shows the advanced box unticked and cleared. Any flag ticks
       // it and shows the matching options and the stored sub-folder.
       if (!ArrivingAtTab(sender)) return;

       // display parameters from the task in the input controls
       //
       if (theTask.usInstructionParameter == 0)
       {
         chkbxAdvancedTarget.Checked = false;

         chkAddDriveLetter.Checked = false;
         chkAddComputerName.Checked = false;
         chkUseSubFolder.Checked = false;
         tbSubFolder.Text = "";
       }
       else
       {
         chkbxAdvancedTarget.Checked = true;

         if ((theTask.usInstructionParameter & (UInt16)Task.InstructionParameters.ParameterUseSubFolder) != 0)
           chkUseSubFolder.Checked = true;

         if ((theTask.usInstructionParameter & (UInt16)Task.InstructionParameters.ParameterComputerName) != 0)
           chkAddComputerName.Checked = true;

         if ((theTask.usInstructionParameter & (UInt16)Task.InstructionParameters.ParameterDriveLetter) != 0)
           chkAddDriveLetter.Checked = true;

         if (theTask.strPathExtension != null)
           tbSubFolder.Text = theTask.strPathExtension;
       }

       // The box shows the device description, not the device id.
       tbTargetPath.Text = theTask.deviceInfo.strDeviceDescription;

       // Next here depends only on whether a description is shown.
       btnNext.Enabled = (tbTargetPath.Text.Length > 0);

       CheckFinishedButton();
    }
    /// <summary>
    /// Saves the target flags and folder name, but not the target path; tbTargetPath_Leave stores
    /// that directly into theTask.deviceInfo. The flags come from the checkboxes even while the
    /// advanced box hides them. Ticked sub-folder and drive letter give both bits.
    /// </summary>
    private void LeaveTargetTab(object sender, EventArgs e)
    {
      theTask.usInstructionParameter = 0;

      if (chkUseSubFolder.Checked)
        theTask.usInstructionParameter |= (UInt16)Task.InstructionParameters.ParameterUseSubFolder;

      if (chkAddComputerName.Checked)
        theTask.usInstructionParameter |= (UInt16)Task.InstructionParameters.ParameterComputerName;

      if (chkAddDriveLetter.Checked)
        theTask.usInstructionParameter |= (UInt16)Task.InstructionParameters.ParameterDriveLetter;

      // The sub-folder text is saved even when its checkbox is unticked.
      theTask.strPathExtension = tbSubFolder.Text;

      CheckFinishedButton();
    }

    private void OnPaintTarget(PaintEventArgs pe)
    {
    }

    private void btnBrowseTargetClick(object sender, EventArgs e)
    {
      FolderBrowserDialog dlg = new FolderBrowserDialog();
      dlg.Description = Properties.Resources.IDS_CHOOSE_DRIVE;

      if (dlg.ShowDialog() == DialogResult.OK)
      {
        // Setting the text from code does not move focus, so the Leave handler is called directly
        // to resolve the device.
        tbTargetPath.Text =dlg.SelectedPath;

        // To verify the usr-input, we call the leave-event.
        //
        tbTargetPath_Leave(null, null);
      }
    }

    /// <summary>
    /// Check the device name
    /// </summary>
    void tbTargetPath_Leave(object sender, EventArgs e)
    {
      string sDeviceName;
      string sDeviceDescription;

      string sPathExtension;
      string unc;


      UInt64 ulDeviceOffset;
      bool isLocalTarget = false;

      // Only if the tbTargetPath.Text-Input changed, we have to make some things here.

      if (tbTargetPath.Text != string.Empty)
      {
        // Check if name entered is localhost
        //
        try
        {
          // The target is local when its host resolves to a loopback or local address. Text that
          // is not a valid URI, or a failed DNS lookup, leaves it false.
          Uri targetUri = new Uri(tbTargetPath.Text);

          // Dns.GetHostAddress-Overload. returns vals of Name and IP when passer w. hostname,
          // returns vals of IP when passed w. an IP-address.
          //
          System.Net.IPAddress[] hostAddresses = System.Net.Dns.GetHostAddresses( targetUri.Host );
          System.Net.IPAddress[] localAddresses = System.Net.Dns.GetHostAddresses( System.Net.Dns.GetHostName() );

          foreach(System.Net.IPAddress hostAddress in hostAddresses )
          {
            if ( System.Net.IPAddress.IsLoopback(hostAddress) )
            {
              isLocalTarget = true;
              break;
            }

            foreach(System.Net.IPAddress localAddress in localAddresses )
            {
              if ( hostAddress.Equals(localAddress) )
              {
                isLocalTarget = true;
                break;
              }
            }
            if (isLocalTarget)
            {
              break;
            }
          }
        }
        catch {}
      }

      if(  tbTargetPath.Text != theTask.deviceInfo.strDeviceDescription )
      {
        // Process the path only if the target is located on this computer
        //
        if (isLocalTarget)
        {
          string tmpTargetPath = tbTargetPath.Text;
          if (tmpTargetPath.Length > 0)
          {
            try
            {
              // Splits off the root and keeps the rest as sub-folder. "E:\Backup\Daily" shows
              // "E:\" and sets the sub-folder to "Backup\Daily", ticking advanced and use
              // sub-folder.
              tbTargetPath.Text = Path.GetPathRoot(tmpTargetPath);
              sPathExtension = tmpTargetPath.Substring(tbTargetPath.Text.Length);
              if (sPathExtension.Length > 0)
              {
                // if a valid path extension is supplied, switch to "advanced" view and check
                // the "add folder" checkbox
                //
                chkbxAdvancedTarget.Checked = true;
                tbSubFolder.Text = sPathExtension;
                chkUseSubFolder.Checked = true;
              }
            }
            catch { }

            string networkDrive = Path.GetPathRoot(tmpTargetPath);
            networkDrive = networkDrive.Replace("\\", "");

            NetworkResources.EnumResources network = new NetworkResources.EnumResources();
            // A mapped drive becomes a device whose id is the network name and whose description
            // adds the drive letter, such as "\\srv\share (E:)", with offset 0.
            if (network.Data.TryGetValue(networkDrive, out unc))
            {
              sDeviceName = unc;
              sDeviceName += " (";
              sDeviceName += networkDrive;
              sDeviceName += ")";

              theTask.deviceInfo.strDeviceId = unc;
              theTask.deviceInfo.strDeviceDescription = sDeviceName;
              theTask.deviceInfo.ullDeviceOffset = 0;
              tbTargetPath.Text = theTask.deviceInfo.strDeviceDescription;
            }

            // Check the device, if not a network drive was choosed
            //
            else if (tbTargetPath.Text.Length > 0)
            {
              MIVADOREngine mivaDorEngine = MIVADOREngine.Instance;

              // Other roots are resolved by the engine. If it fails, the typed root is used as
              // both id and description.
              if (mivaDorEngine.GetDeviceInformation(tbTargetPath.Text, out sDeviceName, out sDeviceDescription, out ulDeviceOffset, out int iDeviceFlags))
              {
                theTask.deviceInfo.strDeviceId = sDeviceName;
                theTask.deviceInfo.strDeviceDescription = sDeviceDescription;
                theTask.deviceInfo.ullDeviceOffset = ulDeviceOffset;
                theTask.deviceInfo.iDeviceFlags = (Task.DeviceInformation.DeviceFlags)iDeviceFlags;
              }
              else
              {
                theTask.deviceInfo.strDeviceDescription = tbTargetPath.Text;
                theTask.deviceInfo.strDeviceId = theTask.deviceInfo.strDeviceDescription;
              }

              // Render device correctly in textbox
              //
              tbTargetPath.Text = theTask.deviceInfo.strDeviceDescription;
            }
          }
          // Ensure correct rendering of all task params
          this.Refresh();
        }
      }

      // Next is enabled by any non-empty text, even when no device was resolved.
      btnNext.Enabled = (tbTargetPath.Text.Length > 0);
    }

    private void chkbxAdvancedTarget_CheckedChanged(object sender, EventArgs e)
    {
      if (chkbxAdvancedTarget.Checked)
      {
        chkAddDriveLetter.Visible = true;
        chkAddComputerName.Visible = true;
        chkUseSubFolder.Visible = true;
        tbSubFolder.Visible = true;
      }
      else
      {
        chkAddDriveLetter.Visible = false;
        chkAddComputerName.Visible = false;
        chkUseSubFolder.Visible = false;
        tbSubFolder.Visible = false;
      }
    }

    private void EnterTriggerTab(object sender, EventArgs e)
		{
      // Checking a radio button raises its CheckedChanged, which shows the controls for that
      // schedule kind. An unknown start event is rewritten in theTask as SchedulingOnce.
      if (!ArrivingAtTab(sender)) return;

      switch (theTask.enStartEvent)
      {
      case Task.StartEvent.SchedulingOnce:
        rdBtnOnce.Checked = true;
        break;
      case Task.StartEvent.SchedulingDaily:
        rdBtnDaily.Checked = true;
        break;
      case Task.StartEvent.SchedulingWeekly:
        rdBtnWeekly.Checked = true;
        break;
      case Task.StartEvent.PlugInEvent:
        rdBtnPlugIn.Checked = true;
        break;
      case Task.StartEvent.DataChangeEvent:
        rdBtnDelay.Checked = true;
        break;
      default:
        theTask.enStartEvent = Task.StartEvent.SchedulingOnce;
        rdBtnOnce.Checked = true;
        break;
      }

      #region Date and Time
      if (theTask.strDate != null && theTask.strDate != string.Empty)
      {
        try
        {
          // The date is stored as "dd.MM.yyyy", for example "05.03.2024". A missing or unparsable
          // date shows today.
          dtiPickStartDate.Value = DateTime.ParseExact(theTask.strDate, "dd.MM.yyyy", CultureInfo.InvariantCulture);
        }
        catch
        {
          dtiPickStartDate.Value = DateTime.Now;
        }
      }
      else
      {
        dtiPickStartDate.Value = DateTime.Now;
      }

      if (theTask.strTime != null && theTask.strTime != string.Empty)
      {
        try
        {
          // Only the time of day counts. Parsing "HH:mm:ss" yields today's date with that time. A
          // missing or unparsable time shows now plus five minutes.
          dtiPickStartTime.Value = DateTime.ParseExact(theTask.strTime, "HH:mm:ss", CultureInfo.InvariantCulture);
        }
        catch
        {
          dtiPickStartTime.Value = DateTime.Now;
          dtiPickStartTime.Value = dtiPickStartTime.Value.AddMinutes(5.0);
        }
      }
      else
      {
        dtiPickStartTime.Value = DateTime.Now;
        dtiPickStartTime.Value = dtiPickStartTime.Value.AddMinutes(5.0);
      }
      #endregion

      #region Delay
      nrUpDownMinutes.Value = theTask.lDelay;
      #endregion

      #region Recur
      tbRecurValue.Text = theTask.lRecur.ToString();
      #endregion

      #region Weekdays
      // Each Weekday bit that is set ticks its day. The bits are written back in LeaveTriggerTab.
      if ((theTask.usWeekday & (UInt16)Task.Weekday.Weekday_Sunday) != 0) chkSunday.Checked = true;
      if ((theTask.usWeekday & (UInt16)Task.Weekday.Weekday_Monday) != 0) chkMonday.Checked = true;
      if ((theTask.usWeekday & (UInt16)Task.Weekday.Weekday_Tuesday) != 0) chkTuesday.Checked = true;
      if ((theTask.usWeekday & (UInt16)Task.Weekday.Weekday_Wednesday) != 0) chkWednesday.Checked = true;
      if ((theTask.usWeekday & (UInt16)Task.Weekday.Weekday_Thursday) != 0) chkThursday.Checked = true;
      if ((theTask.usWeekday & (UInt16)Task.Weekday.Weekday_Friday) != 0) chkFriday.Checked = true;
      if ((theTask.usWeekday & (UInt16)Task.Weekday.Weekday_Saturday) != 0) chkSaturday.Checked = true;
      #endregion

      #region Plug and Play
      MIVADOREngine mivaDorEngine = MIVADOREngine.Instance;

      // The plug-in trigger is only offered when the engine reports the target device id as
      // removable.
      if (mivaDorEngine.IsRemovableDevice(theTask.deviceInfo.strDeviceId, out _))
      {
        rdBtnPlugIn.Enabled = true;
      }
      else
      {
        rdBtnPlugIn.Enabled = false;
      }
      #endregion

      CheckFinishedButton();
    }

		private void LeaveTriggerTab( object sender,  EventArgs e )
		{
      #region Scheduling
      // Starts from UnknownStartEvent and no weekdays, so an unchecked set of radio buttons is
      // saved as unknown.
      theTask.enStartEvent = Task.StartEvent.UnknownStartEvent;

      theTask.usWeekday = 0;

      if (rdBtnOnce != null && rdBtnOnce.Checked)
      {
        theTask.enStartEvent = Task.StartEvent.SchedulingOnce;
      }
      else if (rdBtnDaily != null && rdBtnDaily.Checked)
      {
        theTask.enStartEvent = Task.StartEvent.SchedulingDaily;
      }
      else if (rdBtnWeekly != null && rdBtnWeekly.Checked)
      {
        theTask.enStartEvent = Task.StartEvent.SchedulingWeekly;
      }
      else if (rdBtnPlugIn != null && rdBtnPlugIn.Checked)
      {
        theTask.enStartEvent = Task.StartEvent.PlugInEvent;
      }
      else if (rdBtnDelay != null && rdBtnDelay.Checked)
      {
        theTask.enStartEvent = Task.StartEvent.DataChangeEvent;
      }
      #endregion

      #region Date and Time
      try
      {
        theTask.strDate = dtiPickStartDate.Value.ToString("dd.MM.yyyy");
      }
      catch
      {
        theTask.strDate = "";
      }

      try
      {
        // The time is written with the invariant culture in the same "HH:mm:ss" form that
        // EnterTriggerTab parses, so 14:05 is stored as "14:05:00".
        theTask.strTime = dtiPickStartTime.Value.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
      }
      catch
      {
        theTask.strTime = "";
      }

      
      #endregion

      #region Delay
      try
      {
        // Convert.ToInt32 rounds the decimal picker value to the nearest whole number of minutes.
        theTask.lDelay = Convert.ToInt32(nrUpDownMinutes.Value);
      }
      catch
      {
        theTask.lDelay = 0;
      }
      #endregion

      #region Recur
      try
      {
        // Text that is not an integer, or is empty, stores 0. "3" stores 3 and "abc" stores 0.
        theTask.lRecur = Convert.ToInt32(tbRecurValue.Text);
      }
      catch
      {
        theTask.lRecur = 0;
      }
      #endregion

      #region Weekdays
      theTask.usWeekday = 0;

      // Days are saved from the checkboxes even when a non-weekly mode hides them. Monday and
      // Friday ticked gives Weekday_Monday | Weekday_Friday.
      if (chkSunday.Checked) theTask.usWeekday |= (UInt16)Task.Weekday.Weekday_Sunday;
      if (chkMonday.Checked) theTask.usWeekday |= (UInt16)Task.Weekday.Weekday_Monday;
      if (chkTuesday.Checked) theTask.usWeekday |= (UInt16)Task.Weekday.Weekday_Tuesday;
      if (chkWednesday.Checked) theTask.usWeekday |= (UInt16)Task.Weekday.Weekday_Wednesday;
      if (chkThursday.Checked) theTask.usWeekday |= (UInt16)Task.Weekday.Weekday_Thursday;
      if (chkFriday.Checked) theTask.usWeekday |= (UInt16)Task.Weekday.Weekday_Friday;
      if (chkSaturday.Checked) theTask.usWeekday |= (UInt16)Task.Weekday.Weekday_Saturday;
      #endregion

      CheckFinishedButton();
    }

    private void OnPaintTrigger(PaintEventArgs pe)
    {
    }

    /// <summary>
    /// Once: shows only the start date and time, and hides the recurrence, weekday and delay
    /// controls.
    /// </summary>
    private void rdBtnOnce_CheckedChanged(object sender, EventArgs e)
    {
      labelStart.Show();
      dtiPickStartDate.Show();
      dtiPickStartTime.Show();

      labelRecur.Hide();
      labelRecurEvery.Hide();
      tbRecurValue.Hide();
      labelRecureEntitiy.Hide();

      chkSunday.Hide();
      chkMonday.Hide();
      chkTuesday.Hide();
      chkWednesday.Hide();
      chkFriday.Hide();
      chkThursday.Hide();
      chkSaturday.Hide();

      labelDelay.Hide();
      nrUpDownMinutes.Hide();
      labelMinutes.Hide();
    }

    /// <summary>
    /// Daily: shows the start and the recurrence controls, and sets their labels to the day texts.
    /// The weekdays and delay stay hidden.
    /// </summary>
    private void rdBtnDaily_CheckedChanged(object sender, EventArgs e)
    {
      labelStart.Show();
      dtiPickStartDate.Show();
      dtiPickStartTime.Show();

      labelRecur.Show();
      labelRecurEvery.Show();
      tbRecurValue.Show();
      labelRecureEntitiy.Show();

      chkSunday.Hide();
      chkMonday.Hide();
      chkTuesday.Hide();
      chkWednesday.Hide();
      chkFriday.Hide();
      chkThursday.Hide();
      chkSaturday.Hide();

      labelDelay.Hide();
      nrUpDownMinutes.Hide();
      labelMinutes.Hide();

      labelRecurEvery.Text = Properties.Resources.IDS_RECUR_DAY;
      labelRecureEntitiy.Text = Properties.Resources.IDS_RECUR_DAY_ENTITY;
    }

    /// <summary>
    /// Weekly: like daily, but also shows the seven day checkboxes and uses the week texts.
    /// </summary>
    private void rdBtnWeekly_CheckedChanged(object sender, EventArgs e)
    {
      labelStart.Show();
      dtiPickStartDate.Show();
      dtiPickStartTime.Show();

      labelRecur.Show();
      labelRecurEvery.Show();
      tbRecurValue.Show();
      labelRecureEntitiy.Show();

      chkSunday.Show();
      chkMonday.Show();
      chkTuesday.Show();
      chkWednesday.Show();
      chkFriday.Show();
      chkThursday.Show();
      chkSaturday.Show();

      labelDelay.Hide();
      nrUpDownMinutes.Hide();
      labelMinutes.Hide();

      labelRecurEvery.Text = Properties.Resources.IDS_RECUR_WEEK;
      labelRecureEntitiy.Text = Properties.Resources.IDS_RECUR_WEEK_ENTITY;
    }

		/// <summary>
		/// Plug-in: no start, recurrence, weekday or delay settings are shown.
		/// </summary>
		private void rdBtnPlugIn_CheckedChanged(object sender, EventArgs e)
		{
      labelStart.Hide();
      dtiPickStartDate.Hide();
      dtiPickStartTime.Hide();

      labelRecur.Hide();
      labelRecurEvery.Hide();
      tbRecurValue.Hide();
      labelRecureEntitiy.Hide();

      chkSunday.Hide();
      chkMonday.Hide();
      chkTuesday.Hide();
      chkWednesday.Hide();
      chkFriday.Hide();
      chkThursday.Hide();
      chkSaturday.Hide();

      labelDelay.Hide();
      nrUpDownMinutes.Hide();
      labelMinutes.Hide();
		}

		/// <summary>
		/// Data change: shows only the delay in minutes.
		/// </summary>
		private void rdBtnDelay_CheckedChanged(object sender, EventArgs e)
		{
      labelDelay.Show();
      nrUpDownMinutes.Show();
      labelMinutes.Show();

      labelStart.Hide();
      dtiPickStartDate.Hide();
      dtiPickStartTime.Hide();

      labelRecur.Hide();
      labelRecurEvery.Hide();
      tbRecurValue.Hide();
      labelRecureEntitiy.Hide();

      chkSunday.Hide();
      chkMonday.Hide();
      chkTuesday.Hide();
      chkWednesday.Hide();
      chkFriday.Hide();
      chkThursday.Hide();
      chkSaturday.Hide();
		}

		private void rdbtnAddSource_CheckedChanged(object sender, EventArgs e)
    {
		}

    private void rdbtnCopy_CheckedChanged(object sender, EventArgs e)
    {
    }
	}
}
