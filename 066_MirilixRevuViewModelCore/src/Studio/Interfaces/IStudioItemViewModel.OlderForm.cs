using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Threading;
using System;

namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// Interface for any Studio item that will appear in a tree list, explorer, or other UI and has metadata plus events.
    /// </summary>
    public interface IStudioItemViewModel : IViewModel
    {
        /// <summary>
        /// Raw display name; use CleanName for the trimmed form.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the name value for the item but stripped of empty text etc
        /// </summary>
        string CleanName { get; }

        /// <summary>
        /// Gets the tool tip to be displayed over the item if required, null if unused.
        /// </summary>
        string ToolTip { get; }

        /// <summary>
        /// Gets the icon to display next to the item name, null if unused.
        /// </summary>
        INotifyTask<string> Icon { get; }

        /// <summary>
        /// Creation time and creator, shown as item metadata.
        /// </summary>
        DateTime Created { get; }

        string CreatedBy { get; }

        /// <summary>
        /// Indicates that the item as a whole has been open.  This is important if an item causes other items to open.
        /// </summary>
        event EventHandler<StudioItemEventArgs> Opened;

        /// <summary>
        /// Indicates that a new item has been added to this collection.
        /// </summary>
        event EventHandler<StudioItemChildEventArgs> ChildAdded;

        /// <summary>
        /// Indicates that an item has been removed from this collection.
        /// </summary>
        event EventHandler<StudioItemChildEventArgs> ChildRemoved;

        /// <summary>
        /// Indicates that the collection has been refreshed.  Eg, new file, rename change, etc.
        /// </summary>
        event EventHandler<StudioItemEventArgs> ChildrenReset;

        /// <summary>
        /// The logical parent for this item.  Explorer listings usually have None, but Collections will normally have their parent collection / folder.
        /// </summary>
        IStudioItemViewModel Parent { get; set; }
    }
}
