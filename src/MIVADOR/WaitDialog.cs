/*
 * A wait dialog that, once shown, runs a caller-supplied DoWork handler on a BackgroundWorker
 * while a timer cycles a nine-frame progress picture. When the worker completes, the dialog closes
 * itself with OK or Abort. The form's own FormDoWork is subscribed in InitializeComponent before
 * the caller's handler, so the worker thread's UI culture is set before the caller's work runs.
 * Cancel marks the dialog as closing, optionally notifies the engine, and closes it. IsOpen
 * reports false from then on.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Timers;
using System.Windows.Forms;

using MIVADOR.Properties;

using Timer = System.Timers.Timer;


namespace MIVADOR
{

    public class WaitDialog : Form
    {
        #region Fields

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelWait;
        private System.Windows.Forms.PictureBox pictureBoxWait;
        private System.Windows.Forms.Button Cancel;
        private System.ComponentModel.BackgroundWorker backgroundWorker;

        protected Timer WaitTimer = new Timer();

        /// <summary>
        /// Animation frames, read as Pictures[PictureIndex - 1], so PictureIndex stays within 1 to
        /// 9 when used.
        /// </summary>
        protected System.Drawing.Image[] Pictures = new System.Drawing.Image[]
  {
   MIVADOR.Properties.Resources.progress_bar_state001,
   MIVADOR.Properties.Resources.progress_bar_state002,
   MIVADOR.Properties.Resources.progress_bar_state003,
   MIVADOR.Properties.Resources.progress_bar_state004,
   MIVADOR.Properties.Resources.progress_bar_state005,
   MIVADOR.Properties.Resources.progress_bar_state006,
   MIVADOR.Properties.Resources.progress_bar_state007,
   MIVADOR.Properties.Resources.progress_bar_state008,
   MIVADOR.Properties.Resources.progress_bar_state009
  };

        #endregion Fields


        #region Constructor and destructor

        public WaitDialog(bool WaitForMIVADOREngine, DoWorkEventHandler doWork, object backgroundWorkerArgument)
        {
            InitializeComponent();
            WaitTimer.Elapsed += new ElapsedEventHandler(Progress);
            // Elapsed is raised on the dialog's thread, where the picture may be changed.
            WaitTimer.SynchronizingObject = this;
            WaitTimer.Interval = 60; // 60ms: 9 pictures -> about half a second
            WaitTimer.Enabled = true;
            CancelEngineProcessing = WaitForMIVADOREngine;
            backgroundWorker.WorkerReportsProgress = true;
            backgroundWorker.WorkerSupportsCancellation = true;
            // Added after InitializeComponent subscribed FormDoWork, so this handler runs second
            // on the same worker thread and sees the culture set there.
            backgroundWorker.DoWork += doWork;
            _BackgroundWorkerArgument = backgroundWorkerArgument;
            IsClosing = false;
            // The worker is started from Shown rather than here, so work begins only once the
            // dialog is visible.
            this.Shown += this.FormShow;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Constructor and destructor


        #region Methods

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WaitDialog));
            this.labelWait = new System.Windows.Forms.Label();
            this.pictureBoxWait = new System.Windows.Forms.PictureBox();
            this.Cancel = new System.Windows.Forms.Button();
            this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWait)).BeginInit();
            this.SuspendLayout();
            // 
            // labelWait
            // 
            resources.ApplyResources(this.labelWait, "labelWait");
            this.labelWait.Name = "labelWait";
            // 
            // pictureBoxWait
            // 
            resources.ApplyResources(this.pictureBoxWait, "pictureBoxWait");
            this.pictureBoxWait.Name = "pictureBoxWait";
            this.pictureBoxWait.TabStop = false;
            // 
            // Cancel
            // 
            this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.Cancel, "Cancel");
            this.Cancel.Name = "Cancel";
            this.Cancel.UseVisualStyleBackColor = true;
            this.Cancel.Click += new System.EventHandler(Cancel_Click);
            // 
            // backgroundWorker
            // 
            this.backgroundWorker.DoWork += new DoWorkEventHandler(FormDoWork);
            this.backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(FormRunWorkerCompleted);
            // 
            // WaitDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.Cancel);
            this.Controls.Add(this.pictureBoxWait);
            this.Controls.Add(this.labelWait);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WaitDialog";
            this.ShowInTaskbar = false;
            this.FormClosing += new FormClosingEventHandler(OnFormClosing);
            this.Load += new System.EventHandler(OnLoad);
            this.Load += new System.EventHandler(WaitDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWait)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void WaitDialog_Load(object sender, EventArgs e)
        {
            try
            {
                this.Icon = MIVADOR.Properties.Resources.MIVADOR;
                this.BackColor = Globals.GetColorFromResource(Globals.ColorResourceString.TASKLIST_BACKCOLOR);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void FormShow(object sender, EventArgs e)
        {
            try
            {
                if (this.backgroundWorker != null)
                {
                    // A worker that is already running is not restarted, because RunWorkerAsync on
                    // a busy worker throws InvalidOperationException.
                    if (!this.backgroundWorker.IsBusy)
                        this.backgroundWorker.RunWorkerAsync(_BackgroundWorkerArgument);
                }
            }
            catch (InvalidOperationException)
            {
            }
        }


        private void FormDoWork(object sender, DoWorkEventArgs e)
        {
            // Only the worker thread's UI culture changes. If the registry value is not a valid
            // culture name, CultureInfo throws, the caller's handler does not run, and completion
            // closes the dialog with Abort.
            System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(Globals.ReadFromRegistry(@"HKEY_LOCAL_MACHINE\SOFTWARE\ExampleVendor\ExampleVendor AutoBackup\4.0", "Language"));
        }

        /// <summary>
        /// Runs on the UI thread because the worker was started from the Shown handler. The dialog
        /// closes with OK when the work finished, and with Abort when it threw or was cancelled.
        /// </summary>
        private void FormRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Abort is set first, so every outcome except clean success leaves Abort as the
            // result.
            DialogResult = DialogResult.Abort;
            this.backgroundWorker.Dispose();
            if (e.Error == null && !e.Cancelled)
                DialogResult = DialogResult.OK;
            this.Close();
        }

        private void OnLoad(Object sender, EventArgs e)
        {
            // start progressbar here
            this.PictureIndex = 1;
        }

        private void OnFormClosing(Object sender, FormClosingEventArgs e)
        {
            // stop progressbar here
            IsClosing = true;
            // Stops the timer so no more frames are assigned while the form is closing.
            this.WaitTimer.Enabled = false;
        }

        /// <summary>
        /// Each tick shows the current frame, then advances. For example, with PictureIndex 9 it
        /// shows Pictures[8] and becomes 10. On the next tick it resets to 1 and shows Pictures[0].
        /// </summary>
        private void Progress(object source, ElapsedEventArgs e)
        {
            if (this.PictureIndex > 9)
                this.PictureIndex = 1;
            this.pictureBoxWait.Image = this.Pictures[this.PictureIndex - 1];

            this.PictureIndex++;
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            IsClosing = true;
            // The engine is told to stop only if the dialog was built with WaitForMIVADOREngine
            // true; the worker itself is not cancelled here.
            if (CancelEngineProcessing)
                MIVADOREngineCommunication.Instance.NotifyCancelEvent();
            this.Close();
        }

        /// <summary>
        /// True until the form starts closing or Cancel is clicked.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return !IsClosing;
            }
        }

        #endregion Methods

        /// <summary>
        /// Set to 1 in OnLoad and advanced by Progress.
        /// </summary>
        protected int PictureIndex;
        /// <summary>
        /// Copied from the constructor's WaitForMIVADOREngine and checked by Cancel_Click.
        /// </summary>
        protected bool CancelEngineProcessing;
        protected bool IsClosing;

        private object _BackgroundWorkerArgument;
    }
}
