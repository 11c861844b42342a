/*
 * Drawing item for the log list whose key is the version Id, so different versions of the same
 * sheet get distinct keys.
 */
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Drawings;
using Mirilix.Studio.Client.SDK.Providers;
using Mirilix.Studio.Services.FilingCabinet;
using System.Runtime.CompilerServices;

namespace Mirilix.Revu.ViewModel.Core.Studio.Drawings
{
    public class LogItemViewModel : DrawingItemViewModel
    {
        public LogItemViewModel(DrawingSheetVersionInfo drawingSheetVersion, DrawingDisciplineInfo disciplineInfo,
            IDrawingProvider drawingProvider)
            : base(drawingSheetVersion, disciplineInfo, drawingProvider)
        {
        }

        /// <summary>
        /// Uses the version Id, not the SheetId that the log's latest-version map groups by.
        /// </summary>
        public override string Key => VersionInfo.Id;
    }
}
