/*
 * Menu item that wraps an externally supplied command with fixed text, uses that text as its
 * tooltip, and hides itself when the command is disabled.
 */
namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    using Mirilix.Core.Utilities;

    public class CommandMenuItemViewModel : AMenuItemViewModel
    {
        #region properties

        public override string Text { get; }

        public override string ToolTip
        {
            get { return this.Text; }
        }

        public override bool IsVisibleWhenDisabled
        {
            get { return false; }
        }

        public override IBBCommand Command { get; }

        #endregion

        #region constructors and destructors

        /// <summary>
        /// Neither argument is checked. Enabled state and execution come entirely from the given
        /// command.
        /// </summary>
        public CommandMenuItemViewModel(string pName, IBBCommand pCommand)
        {
            Command = pCommand;
            Text = pName;
        }

        #endregion
    }
}
