using Mirilix.Core.Utilities;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using System.Collections.Generic;

namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// Interface for the menu items to be displayed in the application.
    /// </summary>
    public interface IMenuItemViewModel : IViewModel
    {
        /// <summary>
        /// Gets the action to take when the menu item is clicked.
        /// </summary>
        IBBCommand Command { get; }

        /// <summary>
        /// Gets title to display next to the icon.
        /// </summary>
        string Text { get; }

        /// <summary>
        /// Gets the path to the icon to display for the menu item
        /// </summary>
        string Icon { get; }

        /// <summary>
        /// Gets the text to display when hovering over the menu item
        /// </summary>
        string ToolTip { get; }

        /// <summary>
        /// Gets the hot key(s) to list for the menu option and to bind
        /// </summary>
        string InputGesture { get; }

        /// <summary>
        /// Gets whether the menu item is visible
        /// </summary>
        bool IsVisible { get; }

        /// <summary>
        /// Gets if the control should remain visible even when disabled
        /// </summary>
        bool IsVisibleWhenDisabled { get; }

        /// <summary>
        /// Gets a value whether the menu item is a check box menu item
        /// </summary>
        bool IsCheckable { get; }

        /// <summary>
        /// Gets or sets whether the menu item is checked
        /// </summary>
        bool? IsChecked { get; set; }

        /// <summary>
        /// Gets the children for nested menu items
        /// </summary>
        IEnumerable<IMenuItemViewModel> Children { get; }

        /// <summary>
        /// Gets the action to take when when the dropdown is expanded
        /// </summary>
        IBBCommand SubmenuCommand { get; }
    }
}
