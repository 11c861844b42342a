using Mirilix.Core.Utilities;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using System;

namespace Mirilix.Revu.ViewModel.Core
{
    /// <summary>
    /// A view model for an instance of a button.
    /// </summary>
    public class ButtonViewModel : ViewModel, IButtonViewModel
    {
        /// <summary>
        /// Creates a button view model instance.
        /// </summary>
        public ButtonViewModel(IBBCommand pCommand, string pText = null, string pIcon = null, string pToolTip = null)
        {
            // Text, icon and tooltip may be null, but the command may not, because the button
            // always binds to it.
            if(pCommand == null)
            {
                throw new ArgumentNullException(nameof(pCommand));
            }

            Command = pCommand;
            Text = pText;
            Icon = pIcon;
            ToolTip = pToolTip;
        }

        /// <summary>
        /// The command to execute when the button is pressed.
        /// </summary>
        public IBBCommand Command { get; }

        /// <summary>
        /// The button's text.
        /// </summary>
        public string Text { get; }

        /// <summary>
        /// The button's icon.
        /// </summary>
        public string Icon { get; }

        /// <summary>
        /// The button's tooltip.
        /// </summary>
        public string ToolTip { get; }
    }
}
