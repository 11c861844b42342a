using Mirilix.Core.Utilities.GUI;

namespace Mirilix.Revu.ViewModel.Core
{
    /// <summary>
    /// One message box button: its caption, the result it returns, and whether it is the default
    /// button.
    /// </summary>
    public class MessageBoxButtonViewModel
    {
        public string Text { get; }
        public BBDialogResult Result { get; }
        public bool IsDefault { get; }

        public MessageBoxButtonViewModel(string pText, BBDialogResult pResult, bool pIsDefault)
        {
            Text = pText;
            Result = pResult;
            IsDefault = pIsDefault;
        }
    }
}
