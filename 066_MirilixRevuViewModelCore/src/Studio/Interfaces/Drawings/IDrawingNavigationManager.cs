using Mirilix.Studio.Services.FilingCabinet;

namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Drawings
{
    /// <summary>
    /// Defines a navigation manager for drawings.
    /// </summary>
    public interface IDrawingNavigationManager
    {
        /// <summary>
        /// Gets the next sheet based on the drawing number.
        /// </summary>
        DrawingSheetVersionInfo GetNextSheet(DrawingSheetVersionInfo currentSheet);

        /// <summary>
        /// Gets the previous sheet based on the drawing number.
        /// </summary>
        DrawingSheetVersionInfo GetPreviousSheet(DrawingSheetVersionInfo currentSheet);

        /// <summary>
        /// Gets the first sheet in the current set.
        /// </summary>
        DrawingSheetVersionInfo GetFirstSheet(DrawingSheetVersionInfo currentSheet);

        /// <summary>
        /// Gets the last sheet in the current set.
        /// </summary>
        DrawingSheetVersionInfo GetLastSheet(DrawingSheetVersionInfo currentSheet);

        /// <summary>
        /// Position of the current sheet in its set, to show beside the sheet count.
        /// </summary>
        int GetSheetIndex(DrawingSheetVersionInfo currentSheet);

        /// <summary>
        /// Size of the set that holds the current sheet; it takes the sheet because the set depends
        /// on it.
        /// </summary>
        int GetSheetCount(DrawingSheetVersionInfo currentSheet);
    }
}
