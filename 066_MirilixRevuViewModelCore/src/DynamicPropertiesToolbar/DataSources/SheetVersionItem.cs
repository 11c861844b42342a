/*
 * Turns one DrawingSheetVersionInfo into a list entry with a display label and an open command.
 * The label is computed once at construction. The command forwards the version's publish number to
 * the caller's command and does nothing when no number is set.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Studio.Services.FilingCabinet;
using System.Windows.Input;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources
{
    public class SheetVersionItem
    {
        public SheetVersionItem(DrawingSheetVersionInfo info, ICommand openCommand, bool isLatest = false)
        {
            Info = info;
            Display = GetDisplayString(info, isLatest);
            OpenCommand = new RelayCommand<object>(arg =>
            {
                if (info.PublishVersion.HasValue)
                {
                    openCommand?.Execute(info.PublishVersion.Value);
                }
            });
        }

        public string Display { get; }
        public DrawingSheetVersionInfo Info { get; }
        public ICommand OpenCommand { get; }

        private string GetDisplayString(DrawingSheetVersionInfo info, bool isLatest)
        {
            // A missing or non-positive publish version gives a null label: null becomes -1, and 0
            // also fails the check.
            if ((info.PublishVersion ?? -1) < 1)
            {
                return null;
            }

            var createdDate = info.CreatedUtc.ToLocalTime();
            var createdStr = createdDate.ToString("MMM dd, yyyy");

            if (isLatest)
            {
                return CoreLoc.Translated.StrCurrentVersion + ": " + createdStr;
            }

            // Other versions show the publish number before the date.
            return $"{CoreLoc.Translated.StrVersion} {info.PublishVersion}: {createdStr}";
        }
    }
}
