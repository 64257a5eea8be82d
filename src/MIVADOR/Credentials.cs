/*
 * A fixed-size modal dialog that shows which device needs credentials and collects a user name and
 * a masked password. The caller sets DeviceRequiresThatCredentials before showing it and reads
 * UserName and Password afterwards. Both buttons carry a DialogResult, so clicking either ends a
 * ShowDialog call with OK or Cancel, and AcceptButton and CancelButton map Enter and Escape to the
 * same results.
 */
using System.Drawing;
using System.Windows.Forms;
using MIVADOR.Resources;

namespace MIVADOR
{
    /// <summary>
    /// Asks for the user name and password of a device that requires credentials.
    /// </summary>
    public class Credentials : Form
    {
        /// <summary>
        /// These are fields because the properties below read or write them after construction; the
        /// caption labels and the buttons stay locals since nothing touches them again.
        /// </summary>
        private readonly Label labelDevice = new Label();
        private readonly TextBox tbUserName = new TextBox();
        private readonly TextBox tbPassword = new TextBox();

        public Credentials()
        {
            Text = Strings.IDS_ENTER_CREDENTIALS;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 150);

            labelDevice.SetBounds(12, 12, 336, 20);
            Label labelUserName = new Label { Text = Properties.Resources.IDS_USERNAME, Bounds = new Rectangle(12, 44, 100, 20) };
            tbUserName.SetBounds(120, 42, 228, 20);
            Label labelPassword = new Label { Text = Properties.Resources.IDS_PASSWORD, Bounds = new Rectangle(12, 74, 100, 20) };
            tbPassword.SetBounds(120, 72, 228, 20);
            // Masks the typed characters on screen only; Password still returns the plain text of
            // the box.
            tbPassword.UseSystemPasswordChar = true;
            Button btnOk = new Button { Text = Strings.IDS_OKAY, DialogResult = DialogResult.OK, Bounds = new Rectangle(192, 112, 75, 25) };
            Button btnCancel = new Button { Text = Strings.IDS_TASK_CANCEL, DialogResult = DialogResult.Cancel, Bounds = new Rectangle(273, 112, 75, 25) };
            AcceptButton = btnOk;
            CancelButton = btnCancel;

            Controls.AddRange(new Control[] { labelDevice, labelUserName, tbUserName, labelPassword, tbPassword, btnOk, btnCancel });
        }

        /// <summary>
        /// The device shown to the user.
        /// </summary>
        public string DeviceRequiresThatCredentials
        {
            get { return labelDevice.Text; }
            // Setting this only changes the label text, so it works before or after the dialog is
            // shown.
            set { labelDevice.Text = value; }
        }

        public string UserName
        {
            get { return tbUserName.Text; }
        }

        public string Password
        {
            get { return tbPassword.Text; }
        }
    }
}
