using System.IO;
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
            return (T)typeof(TaskWizard).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(wizard);
        }

        /// <summary>
        /// Clicks as a user does: the button takes the focus first.
        /// </summary>
        private static void Click(TaskWizard wizard, string name)
        {
            Button button = Control<Button>(wizard, name);
            button.Select();
            Application.DoEvents();
            button.PerformClick();
            Application.DoEvents();
        }

        private static void Leave(TaskWizard wizard, Control control)
        {
            control.Select();
            Control<Control>(wizard, "btnCancel").Select();
            Application.DoEvents();
        }

        [Fact]
        public async Task NewTaskWalkedThroughTheFourTabsIsSavedAndRuns()
        {
            string source = TestFolders.Create();
            File.WriteAllText(Path.Combine(source, "a.txt"), "alpha");
            string target = TestFolders.Create();
            Model.Task task = new Model.Task { strName = "wizard" };

            // The wizard's controls put in a context of their own for awaits on this thread, and
            // here no message loop runs it.
            SynchronizationContext testContext = SynchronizationContext.Current;
            // Finish closes the wizard.
            TaskWizard wizard = new TaskWizard(ref task);
            {
                wizard.Show();
                Application.DoEvents();

                Click(wizard, "btnAddSource");
                TextBox row = (TextBox)Control<ListViewEx>(wizard, "listViewSource").GetEmbeddedControl(0, 0);
                row.Text = source;
                Leave(wizard, row);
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
                Click(wizard, "btnNext");

                Assert.True(task.IsValid());
                Click(wizard, "btnEnd");
                Assert.Equal(DialogResult.OK, wizard.DialogResult);
            }
            SynchronizationContext.SetSynchronizationContext(testContext);

            Assert.Equal(new[] { source }, task.lCriterias);
            Assert.Equal(Model.Task.Instruction.AddInstruction, task.enInstruction);
            Assert.Equal(Model.Task.StartEvent.SchedulingWeekly, task.enStartEvent);
            Assert.Equal((ushort)Model.Task.Weekday.Weekday_Tuesday, task.usWeekday);

            MIVADOREngine.Instance.SaveTask(task);
            Assert.Equal(0u, await MIVADOREngine.Instance.RunTask(task));
            Assert.Equal("alpha", File.ReadAllText(Path.Combine(target, Path.GetFileName(source), "a.txt")));
        }
    }
}
