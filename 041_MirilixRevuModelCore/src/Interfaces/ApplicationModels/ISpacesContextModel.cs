using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Revu.Model.Core.Interfaces.ApplicationModels
{
    /// <summary>
    /// Model pertaining to Spaces selection and context. 
    /// </summary>
    public interface ISpacesContextModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Are we highlighting spaces in the user's current document?
        /// </summary>
        bool HighlightSpaces { get; }

        /// <summary>
        /// Pages of the active document that the selected spaces belong to, the source for the
        /// pages passed to GetSelectedSpacesInPage. The SelectedSpaces collection is observable, so
        /// callers bound to it see each add and remove; HasSelected reports whether any applicable
        /// selection exists, and SelectSpaces takes a HashSet so the same space cannot be passed
        /// twice in one call.
        /// </summary>
        IPagesCollection Pages { get; }

        /// <summary>
        /// Collection of Spaces currently selected for whatever operation. 
        /// </summary>
        ObservableCollection<ISpaceModel> SelectedSpaces { get; }

        /// <summary>
        /// Indicates whether there are any applicable selected spaces
        /// </summary>
        bool HasSelected { get; }

        /// <summary>
        /// Selected the specified spaces.
        /// </summary>
        void SelectSpaces(HashSet<ISpaceModel> pSpaces);

        /// <summary>
        /// Toggles whether the space as selected. 
        /// </summary>
        void ToggleSpaceSelected(ISpaceModel pSpace);

        /// <summary>
        /// Gets the collection of selected spaces from a particular page. 
        /// </summary>
        IEnumerable<ISpaceModel> GetSelectedSpacesInPage(IPageModel pPage);

        /// <summary>
        /// Deselect all currently selected spaces. 
        /// </summary>
        void DeselectAllSpaces();

        /// <summary>
        /// Toggle highlighting spaces on or off.
        /// </summary>
        void ToggleHighlight();
    }
}
