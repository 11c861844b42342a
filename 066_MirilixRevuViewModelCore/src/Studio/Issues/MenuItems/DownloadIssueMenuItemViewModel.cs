/*
 * Exports the issues currently selected in a studio item selection context to a CSV file that the
 * user picks in a save dialog. A fixed header of nine localized column names is paired with
 * GetData, which turns each issue into nine values in the same order. The item is enabled only
 * while the project is online. Any failure during writing is logged through a subsystem logger
 * rather than shown to the user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Revu.ViewModel.Core.EventArgs;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Revu.ViewModel.Core.Studio.Issues.MenuItems
{
    public class DownloadIssueMenuItemViewModel : AMenuItemViewModel
    {
        /// <summary>
        /// The save dialog offers a single CSV filter.
        /// </summary>
        private static readonly FileDialogFilter[] Filters = {
            new FileDialogFilter(CoreLoc.Regional.StrCSV, CoreLoc.Regional.StrCSVSuffix)
        };

        /// <summary>
        /// Header order must match the value order in GetData, so adding or moving a column means
        /// changing both.
        /// </summary>
        private static readonly string[] Columns =
        {
            CoreLoc.Translated.StrIssueId,
            CoreLoc.Translated.StrTitle3,
            CoreLoc.Translated.StrAssignee,
            CoreLoc.Translated.StrStatus,
            CoreLoc.Translated.StrPriority,
            CoreLoc.Translated.StrDueDate,
            CoreLoc.Translated.StrLocation,
            CoreLoc.Translated.StrDescription,
            CoreLoc.Translated.StrTags
        };

        private readonly IStudioProject _project;
        private readonly IStudioItemSelectionContext _selectionContext;

        private readonly IFileSourceFactory _fileSourceFactory;
        private readonly IStudioLogger _logger;
        /// <summary>
        /// Held while the file is replaced and written, so two runs on this instance do not
        /// interleave their writes.
        /// </summary>
        private readonly object _lockObj = new object();

        public DownloadIssueMenuItemViewModel(
            IStudioProject project,
            IStudioItemSelectionContext selectionContext)
        {
            _project = project ?? throw new ArgumentNullException(nameof(project));
            _selectionContext = selectionContext ?? throw new ArgumentNullException(nameof(selectionContext));

            _fileSourceFactory = UtilitiesFactory.Worker.CreateFileSourceFactory();
            _logger = _project.Logger.GetSubsystemLogger("Download Issue to CSV");
        }

        public override string Text => CoreLoc.Translated.StrDownload;

        public override string Icon => "Resources/Misc/download<theme>.svg";

        public override string ToolTip => CoreLoc.Translated.StrDownload;

        /// <summary>
        /// False, so under a filter that keeps items only when CanExecute is true or
        /// IsVisibleWhenDisabled is set, this item is dropped while the project is offline.
        /// </summary>
        public override bool IsVisibleWhenDisabled
        {
            get { return false; }
        }

        protected override bool OnCanExecute(object obj)
        {
            return _project.Online();
        }

        protected override void OnExecute(object obj)
        {
            SaveFileClosedEventArgs args = DialogService.ShowSaveFile(
                CoreLoc.Translated.StrExportToCSV,
                null,
                Filters);

            // Any result other than OK, including cancel, leaves the file system untouched.
            if (args.Result != Mirilix.Core.Utilities.GUI.BBDialogResult.OK)
            {
                return;
            }

            try
            {
                lock (_lockObj)
                {
                    IFileSource file = _fileSourceFactory.Create(args.Path);

                    // An existing file at the chosen path is deleted before the new content is
                    // exported there.
                    if (file.FileExists())
                    {
                        file.DeleteFile();
                    }

                    CsvSerializer serializer = new CsvSerializer(",", Columns);
                    foreach (IIssueItemViewModel selectedItem in GetSelectedIssueItems())
                    {
                        serializer.SerializeToCsv(GetData(selectedItem));
                    }

                    serializer.ExportToFile(args.Path);
                }
            }
            catch (Exception e)
            {
                _logger.ErrorException("Failed to download issues to csv.", e);
            }
        }

        private IEnumerable<IIssueItemViewModel> GetSelectedIssueItems()
        {
            // Non-issue items in the selection are skipped, and ToArray takes a snapshot of the
            // selection at call time.
            return _selectionContext?.GetSelectedItems().OfType<IIssueItemViewModel>().ToArray();
        }

        private IEnumerable<string> GetData(IIssueItemViewModel item)
        {
            string tagsString = String.Empty;

            // Tags are joined with ", ". For tags "wall" and "roof" the fold gives "wall, roof, ",
            // and the Substring drops the last two characters, leaving "wall, roof". No tags, or a
            // null tag list, gives an empty string.
            if (item.Tags?.Any() == true)
            {
                tagsString = item.Tags.Aggregate(tagsString, (current, tag) => current + tag + ", ");
                tagsString = tagsString.Substring(0, tagsString.Length - 2);
            }

            return new List<string>
            {
                item.Number,
                item.Title,
                item.Assignee?.Email ?? String.Empty,
                item.Status.Name.ToString(),
                item.Priority.Name,
                item.DueDateText,
                item.Location,
                item.Description,
                tagsString
            };
        }
    }
}
