using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace MIVADOR.Tests
{
    public class WaitDialogTests
    {
        /// <summary>
        /// Hands the worker's end to the dialog's thread, as the program's UI thread does. Mono's
        /// own context hands it to the first thread that made a control, maybe another test's.
        /// </summary>
        private class DialogContext : SynchronizationContext
        {
            public Control Dialog;

            public override void Post(SendOrPostCallback d, object state)
            {
                Dialog.BeginInvoke(d, state);
            }
        }

        private static DialogResult Show(DoWorkEventHandler work)
        {
            SynchronizationContext testContext = SynchronizationContext.Current;
            WaitDialog dialog = new WaitDialog(false, work, null);
            SynchronizationContext.SetSynchronizationContext(new DialogContext { Dialog = dialog });
            DialogResult result = dialog.ShowDialog();
            SynchronizationContext.SetSynchronizationContext(testContext);
            return result;
        }

        [Fact]
        public void DialogEndsWithOkOnlyWhenTheWorkSucceeded()
        {
            bool worked = false;
            Assert.Equal(DialogResult.OK, Show((sender, e) => worked = true));
            Assert.True(worked);
            Assert.Equal(DialogResult.Abort, Show((sender, e) => { throw new IOException("disk full"); }));
        }
    }
}
