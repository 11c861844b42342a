using Mirilix.Core.Utilities;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using System.Collections.Generic;

namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// An interface for controls that contain some sort of linear navigation similar to the NavigationSource and the Explorer.
    /// </summary>
    public interface INavigationViewModel
    {
        /// <summary>
        /// Define whether the control should fill the entire space or be collapsed to the left.
        /// </summary>
        bool IsExpanded { get; }

        /// <summary>
        /// Define whether the control should have a ListView or one top option.
        /// </summary>
        bool IsSpanned { get; }

        /// <summary>
        /// Set whether the control is expanded or collapsed.
        /// </summary>
        /// <param name="isExpanded"></param>
        void SetExpanded(bool isExpanded);

        /// <summary>
        /// Set whether the control is a list or single entry.
        /// </summary>
        /// <param name="isSpanned"></param>
        void SetSpanned(bool isSpanned);

        /// <summary>
        /// When the navigation list is clicked.
        /// </summary>
        IBBCommand ClickCommand { get; }

        /// <summary>
        /// When the navigation list is double clicked.
        /// </summary>
        IBBCommand DoubleClickCommand { get; }

        /// <summary>
        /// Runs when the selection in the navigation list changes.
        /// </summary>
        IBBCommand SelectionChangedCommand { get; }

        /// <summary>
        /// When the navigation list requests the context menu.
        /// </summary>
        IBBCommand ContextMenuCommand { get; }

        /// <summary>
        /// Enumerates each of the child navigations.
        /// </summary>
        IEnumerable<IViewModel> Items { get; }
    }
}
