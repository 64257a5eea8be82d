using System;
using System.Windows.Forms;
using MIVADOR.ViewModel;

namespace MIVADOR
{
    static class Program
    {
        /// <summary>
        /// "/Sv Logging TrayNotifications MinimizeToTray" is the elevated start that Settings.Save
        /// asks for: it stores the three flags and ends. Without arguments the wizard makes a new
        /// task, and OK saves it in the service.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "/Sv")
            {
                Settings.Current.LoadFromArgs(args, 0);
                Settings.Current.Save(true);
                return;
            }

            Settings.Current.Load();
            Application.EnableVisualStyles();
            Model.Task task = new Model.Task();
            TaskWizard wizard = new TaskWizard(ref task);
            if (wizard.ShowDialog() == DialogResult.OK)
                MIVADOREngine.Instance.SaveTask(wizard.theTask);
        }
    }
}
