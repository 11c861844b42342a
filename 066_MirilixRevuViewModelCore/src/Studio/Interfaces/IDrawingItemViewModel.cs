using Mirilix.Core.Utilities.Collections;
using Mirilix.Revu.ViewModel.Core.Threading;
using Mirilix.Studio.Services.FilingCabinet;
using System.ComponentModel;

namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// Defines a drawing item view model.
    /// </summary>
    public interface IDrawingItemViewModel : IStudioItemViewModel, Mirilix.Revu.ViewModel.Core.Interfaces.IViewModel, INotifyPropertyChanged, IKeyed
    {
        #region Interface

        /// <summary>
        /// Gets the drawing number.
        /// </summary>
        string DrawingNumber
        {
            // Also the lookup key for GetDrawing on the collection.
            get;
        }

        /// <summary>
        /// Gets the drawing title.
        /// </summary>
        string DrawingTitle
        {
            get;
        }

        /// <summary>
        /// Gets the discipline.
        /// </summary>
        int Discipline
        {
            get;
        }

        /// <summary>
        /// Gets the display of the disicpline.
        /// </summary>
        string DisciplineDisplay
        {
            get;
        }

        /// <summary>
        /// Gets the created display.
        /// </summary>
        string CreatedDisplay
        {
            get;
        }

        /// <summary>
        /// Gets the issued display.
        /// </summary>
        string IssuedDisplay
        {
            get;
        }

        /// <summary>
        /// Gets the version display.
        /// </summary>
        string VersionDisplay
        {
            get;
        }

        /// <summary>
        /// Version data behind the display strings; it is replaced together with discipline info
        /// through UpdateInfo.
        /// </summary>
        DrawingSheetVersionInfo VersionInfo
        {
            get;
        } 
        
        DrawingDisciplineInfo DisciplineInfo
        {
            get;
        }

        /// <summary>
        /// Replaces sheet and discipline info in one call, so display properties are rebuilt from a
        /// matching pair.
        /// </summary>
        void UpdateInfo(DrawingSheetVersionInfo sheetInfo, DrawingDisciplineInfo disciplineInfo);

        /// <summary>
        /// Gets the thumbnail.
        /// </summary>
        INotifyTask<byte[]> Thumbnail
        {
            // Thumbnail bytes load asynchronously; bind to the task result rather than waiting on
            // it.
            get;
        }

        /// <summary>
        /// Icon and tooltip for an optional status badge on the item.
        /// </summary>
        string BadgeIcon { get; }
        string BadgeToolTip { get; }

        /// <summary>
        /// Tells whether the drawing is kept in the local cache.
        /// </summary>
        bool IsCached { get; }

        #endregion
    }
}
