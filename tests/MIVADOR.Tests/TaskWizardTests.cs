/*
 * Exercises the TaskWizard form by driving its private controls, obtained by reflection, the way a
 * user would. Walk fills the four tabs, then presses Finish. A Windows Forms timer watches for
 * modal dialogs that appear while the wizard's handlers run and answers them, since those handlers
 * block the test thread. The tests then check the Model.Task filled by reference, run it through
 * the engine, follow the warning and free sub-folder choice for a sync into the target root, and
 * read back encrypted credentials for a network source.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace MIVADOR.Tests
{
    public class TaskWizardTests
    {
        private static T Control<T>(TaskWizard wizard, string name)
        {
            // GetField returns null for an unknown name, so a wrong field name fails here with a
            // NullReferenceException.
            return (T)typeof(TaskWizard).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(wizard);
        }

        /// <summary>
        /// Clicks as a user does: the button takes the focus first.
        /// </summary>
        private static void Click(TaskWizard wizard, string name)
        {
            Button button = Control<Button>(wizard, name);
            // Taking the focus first lets the previous control's leave and validation handlers run
            // before the click, as they do for a mouse user.
            button.Select();
            Application.DoEvents();
            button.PerformClick();
            Application.DoEvents();
        }

        private static void Leave(TaskWizard wizard, Control control)
        {
            // Focusing the control and then the Cancel button makes the control lose focus, so its
            // leave and validation handlers fire.
            control.Select();
            Control<Control>(wizard, "btnCancel").Select();
            Application.DoEvents();
        }

        /// <summary>
        /// Fills the four tabs for one source and one target and ends with Finish, which closes
        /// the wizard. While Finish runs, answerCredentials may answer the Credentials dialog.
        /// </summary>
        private static TaskWizard Walk(Model.Task task, string source, string target, Action<Credentials> answerCredentials = null)
        {
            // The wizard's controls put in a context of their own for awaits on this thread, and
            // here no message loop runs it.
            SynchronizationContext testContext = SynchronizationContext.Current;
            TaskWizard wizard = new TaskWizard(ref task);
            // Showing the form and pumping messages creates the handles that later selects and
            // clicks need.
            wizard.Show();
            Application.DoEvents();

            Click(wizard, "btnAddSource");
            // Adding a source creates an embedded text box in row 0, column 0 for the new entry.
            TextBox row = (TextBox)Control<ListViewEx>(wizard, "listViewSource").GetEmbeddedControl(0, 0);
            row.Text = source;
            Leave(wizard, row);
            // Next becomes enabled only once the typed source has been accepted on leave.
            Assert.True(Control<Button>(wizard, "btnNext").Enabled);
            Click(wizard, "btnNext");

            TextBox targetPath = Control<TextBox>(wizard, "tbTargetPath");
            targetPath.Text = target;
            Leave(wizard, targetPath);
            Assert.Equal(target.Substring(1), Control<TextBox>(wizard, "tbSubFolder").Text);
            Click(wizard, "btnNext");

            Control<RadioButton>(wizard, "rdbtnAddSource").Checked = true;
            Click(wizard, "btnNext");

            Control<RadioButton>(wizard, "rdBtnWeekly").Checked = true;
            Control<CheckBox>(wizard, "chkTuesday").Checked = true;
            Click(wizard, "btnBack");
            // After Back and Next, the task passed by reference already holds a valid
            // configuration before Finish.
            Click(wizard, "btnNext");
            Assert.True(task.IsValid());

            // This timer ticks on the UI thread inside the modal dialog's own message loop, which
            // is the only way to act while PerformClick on Finish is blocked.
            System.Windows.Forms.Timer dialogWatch = new System.Windows.Forms.Timer { Interval = 100 };
            dialogWatch.Tick += (sender, e) =>
            {
                Credentials dialog = Application.OpenForms.OfType<Credentials>().FirstOrDefault();
                if (dialog != null && dialog.Visible)
                {
                    // Stopping first keeps the timer from answering the same dialog again while
                    // the callback runs.
                    dialogWatch.Stop();
                    answerCredentials(dialog);
                }
            };
            if (answerCredentials != null)
                dialogWatch.Start();
            Click(wizard, "btnEnd");
            dialogWatch.Dispose();

            // The test context is restored because the wizard's controls replaced the thread's
            // context.
            SynchronizationContext.SetSynchronizationContext(testContext);
            return wizard;
        }

        [Fact]
        public async Task NewTaskWalkedThroughTheFourTabsIsSavedAndRuns()
        {
            string source = TestFolders.Create();
            File.WriteAllText(Path.Combine(source, "a.txt"), "alpha");
            string target = TestFolders.Create();
            Model.Task task = new Model.Task { strName = "wizard" };

            Assert.Equal(DialogResult.OK, Walk(task, source, target).DialogResult);
            Assert.Equal(new[] { source }, task.lCriterias);
            Assert.Equal(Model.Task.Instruction.AddInstruction, task.enInstruction);
            Assert.Equal(Model.Task.StartEvent.SchedulingWeekly, task.enStartEvent);
            Assert.Equal((ushort)Model.Task.Weekday.Weekday_Tuesday, task.usWeekday);
            // A local source needs no credentials, so none are stored.
            Assert.Null(task.strCryptedCredentials);

            MIVADOREngine.Instance.SaveTask(task);
            // A result of 0 is taken as success.
            Assert.Equal(0u, await MIVADOREngine.Instance.RunTask(task));
            // The add instruction places the source folder, under its own name, inside the target.
            Assert.Equal("alpha", File.ReadAllText(Path.Combine(target, Path.GetFileName(source), "a.txt")));
        }

        [Fact]
        public void SyncIntoTheTargetRootWarnsOnceAndTakesAFreeSubFolder()
        {
            // The temporary folder serves as the device, and it already holds the automatic folder
            // name, so the wizard has to pick another one.
            string device = TestFolders.Create();
            string name = Properties.Resources.IDS_AUTOMATICFOLDEREXTENSIONNAME;
            Directory.CreateDirectory(Path.Combine(device, name));
            Model.Task task = new Model.Task { enInstruction = Model.Task.Instruction.CopyInstruction };
            task.deviceInfo.strDeviceId = device;

            SynchronizationContext testContext = SynchronizationContext.Current;
            TaskWizard wizard = new TaskWizard(ref task);
            wizard.Show();
            Application.DoEvents();
            // Opening the third tab directly makes the instruction radio buttons react to changes.
            Control<TabControl>(wizard, "tabControl").SelectedIndex = 2;
            Application.DoEvents();

            int warnings = 0;
            DialogResult answer = DialogResult.No;
            System.Windows.Forms.Timer watch = new System.Windows.Forms.Timer { Interval = 100 };
            watch.Tick += (sender, e) =>
            {
                // Every visible modal form other than the wizard counts as a warning and is closed
                // with the current answer.
                foreach (Form box in Application.OpenForms.OfType<Form>().Where(form => form.Modal && form.Visible && form != wizard).ToList())
                {
                    warnings++;
                    box.DialogResult = answer;
                }
            };
            watch.Start();
            Control<RadioButton>(wizard, "rdbtnSync").Checked = true;
            Control<RadioButton>(wizard, "rdbtnCopy").Checked = true;
            // Choosing sync with the answer No gives one warning, and switching to copy adds none.
            Assert.Equal(1, warnings);
            answer = DialogResult.Yes;
            // Choosing sync again with Yes raises a second warning and accepts it, so the wizard
            // picks a sub-folder.
            Control<RadioButton>(wizard, "rdbtnSync").Checked = true;
            watch.Dispose();
            wizard.Close();
            SynchronizationContext.SetSynchronizationContext(testContext);

            Assert.Equal(2, warnings);
            // The automatic name is taken, so the first free variant gets the suffix 1.
            Assert.Equal(name + "1", task.strPathExtension);
        }

        [Fact]
        public void FinishAsksForTheCredentialsOfANetworkSource()
        {
            Model.Task task = new Model.Task();
            string asked = null;
            // A UNC source makes Finish open the Credentials dialog. The callback fills the first
            // and last text boxes and accepts.
            TaskWizard wizard = Walk(task, @"\\server\share\docs\", TestFolders.Create(), dialog =>
            {
                asked = dialog.DeviceRequiresThatCredentials;
                dialog.Controls.OfType<TextBox>().First().Text = "alice";
                dialog.Controls.OfType<TextBox>().Last().Text = "s3cret";
                dialog.AcceptButton.PerformClick();
            });

            Assert.Equal(DialogResult.OK, wizard.DialogResult);
            Assert.Equal(@"\\server\share\docs\", asked);
            // The stored credentials are encrypted, so they are read back through the engine to
            // compare with what was typed.
            MIVADOREngine.Instance.DecryptCredentials(task.strCryptedCredentials, out string user, out string password);
            Assert.Equal("alice", user);
            Assert.Equal("s3cret", password);
        }
    }
}
