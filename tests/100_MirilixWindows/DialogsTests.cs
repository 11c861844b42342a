extern alias revu100;
using System.Threading;
using Mirilix.Core.Utilities.GUI;
using revu100::Mirilix.Windows.Dialogs;
using revu100::Mirilix.Windows.Dialogs.AcroForms;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class DialogsTests
    {
        /// <summary>
        /// The form-field input dialog: its caption, message and prefilled value come from the
        /// caller, and GetValue hands back what the text box holds.
        /// </summary>
        [Fact]
        public void FormFieldInputDialogReturnsTheTypedValue()
        {
            using (var dialog = new DialogFormFieldInput("Field", "Enter the value", "42"))
            {
                Assert.Equal("Field", dialog.Text);
                Assert.Equal("42", dialog.GetValue());
            }
        }

        /// <summary>
        /// The progress dialog runs its work on another thread and reports Cancel when the user
        /// cancels while the work runs; its cancel handler is told.
        /// </summary>
        [Fact]
        public void ProgressRunEndsWithCancelWhenTheUserCancels()
        {
            var progress = new DialogProgressViewModel("Working", true, 0, 100);
            int workThread = -1;
            bool cancelSeen = false;
            progress.OnProgressCancel += p => cancelSeen = true;
            progress.OnProgressProcess += p =>
            {
                workThread = Thread.CurrentThread.ManagedThreadId;
                p.Progress = 50;
                p.Cancel();
                while (!p.UserCanceled) { }
            };

            BBDialogResult result = progress.RunProgressTask(false);

            Assert.Equal(BBDialogResult.Cancel, result);
            Assert.True(cancelSeen);
            Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, workThread);
            Assert.False(progress.IsInProgress);
        }
    }
}
