using System.Linq;
using System.Windows.Forms;
using Mirilix.Redline.Dialogs;
using Xunit;

namespace Mirilix.Tests.Redline
{
    // The save prompt the main program shows over its view model (Revu's close of unsaved documents):
    // the button the user presses comes back as the view model's choice.
    public class PromptSaveChoiceJobs
    {
        private static DialogPromptSaveViewModel Answer(bool pDisallowCancel, string pButton, out bool rCancelOffered)
        {
            DialogPromptSaveViewModel viewModel = new DialogPromptSaveViewModel(new[] { @"C:\plans\level1.pdf" }, true, pDisallowCancel);
            bool cancelOffered = false;
            using (DialogPromptSave dialog = new DialogPromptSave(viewModel))
            {
                dialog.Shown += (s, e) =>
                {
                    cancelOffered = ((Button)dialog.CancelButton).Visible;
                    ((Button)dialog.Controls.Find(pButton, true).Single()).PerformClick();
                };
                dialog.ShowDialog();
            }
            rCancelOffered = cancelOffered;
            return viewModel;
        }

        [Fact]
        public void PressedButtonComesBackAsTheChoice()
        {
            bool cancelOffered;
            Assert.Equal(DialogPromptSaveViewModel.DialogAction.NoSave, Answer(false, "buttonNo", out cancelOffered).ReturnValue);
            Assert.True(cancelOffered);
            Assert.Equal(DialogPromptSaveViewModel.DialogAction.Save, Answer(true, "buttonOK", out cancelOffered).ReturnValue);
            Assert.False(cancelOffered);
        }
    }
}
