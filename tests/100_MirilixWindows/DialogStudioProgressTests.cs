extern alias revu100;
using System;
using System.Threading;
using System.Windows.Forms;
using revu100::Mirilix.Windows.Tabs.Studio.Dialogs;
using Xunit;

namespace Mirilix.Tests.Part100
{
    /// <summary>
    /// Collaboration work run under the progress dialog (DialogStudioProgress.RunProgress).
    /// </summary>
    public class DialogStudioProgressTests
    {
        // Shown with no owner: the framework's window, when another test has made it, belongs to that test's thread.
        [Fact]
        public void Work_that_outlasts_the_delay_shows_the_dialog_which_closes_by_itself_when_the_work_ends()
        {
            int workerThread = -1;
            DialogResult result = DialogStudioProgress.RunProgress("Connecting", true, () =>
            {
                workerThread = Thread.CurrentThread.ManagedThreadId;
                Thread.Sleep(400);
            }, (Mirilix.Windows.DMS.IWinDMSManager)null, 50d);

            Assert.Equal(DialogResult.OK, result);
            Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, workerThread);
        }

        [Fact]
        public void An_error_of_the_work_is_thrown_to_the_caller()
        {
            Assert.Throws<InvalidOperationException>(() =>
                DialogStudioProgress.RunProgress("Joining", false, () => { throw new InvalidOperationException("refused"); }, 2000));
        }
    }
}
