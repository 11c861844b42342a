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
        private static DialogPromptSaveViewModel Answer(string pButton)
        {
            DialogPromptSaveViewModel viewModel = new DialogPromptSaveViewModel(new[] { @"C:\plans\level1.pdf" }, true);
            using (DialogPromptSave dialog = new DialogPromptSave(viewModel))
            {
                dialog.Shown += (s, e) => ((Button)dialog.Controls.Find(pButton, true).Single()).PerformClick();
                dialog.ShowDialog();
            }
            return viewModel;
        }

        [Fact]
        public void PressedButtonComesBackAsTheChoice()
        {
            Assert.Equal(DialogPromptSaveViewModel.DialogAction.NoSave, Answer("buttonNo").ReturnValue);
            Assert.Equal(DialogPromptSaveViewModel.DialogAction.Save, Answer("buttonOK").ReturnValue);
        }
    }
}
