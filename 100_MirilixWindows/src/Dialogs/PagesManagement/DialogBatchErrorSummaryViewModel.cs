/*
 * Shows a list of files that failed during a batch operation and lets the user export that list as
 * a CSV file. The constructor takes a dictionary mapping full file paths to error messages. It
 * turns each entry into a SimpleFileErrorItem row for display, keeps the dictionary itself for
 * export, and picks a description from the two phase flags. The export command first opens a DMS
 * save-as dialog and hands it ExportSummary as the writer. When that dialog returns Retry, it
 * falls back to a local save dialog filtered to CSV, and ExportSummary writes to the chosen path.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.EventArgs;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Windows.DMS;
using static Mirilix.Framework.DMS.DMSManager;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Mirilix.Framework.DMS;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    /// <summary>
    /// View model for the Batch Error Summary window.
    /// </summary>
    public class DialogBatchErrorSummaryViewModel : WindowViewModel
    {
        #region Private Members
        /// <summary>
        /// Shared across all instances; the local fallback save dialog uses it so it offers CSV
        /// files.
        /// </summary>
        private static readonly FileDialogFilter[] CSV_FILE_FILTER = FileDialogFilter.Create(CoreLoc.Translated.StrFilterCSV);
        #endregion

        #region Private Members
        /// <summary>
        /// Holds the caller's dictionary by reference, not a copy, so an export writes whatever it
        /// contains at that moment. Keys are full paths and values are error messages.
        /// </summary>
        private Dictionary<string, string> _errorDict;
        private readonly IWinDMSManager _dmsManager;
        private string _title;
        private string _description;
        private bool _allowSkipCancel;
        #endregion

        #region ClassConstructor
        public DialogBatchErrorSummaryViewModel(Dictionary<string, string> pErrorItems, string pTitle, bool pAddingFilesPhase, IWinDMSManager dmsManager, bool pAllowSkipCancel = true)
        {
            _dmsManager = dmsManager;

            // This may be null; DoExportSummary checks for null before exporting, and the loop
            // below is skipped.
            _errorDict = pErrorItems;

            ErrorItems = new RangeObservableCollection<SimpleFileErrorItem>();

            if (pErrorItems != null)
            {
                // The adds happen between SuspendNotification and ResumeNotification; keep this
                // pair balanced if the loop is changed so it can throw.
                ErrorItems.SuspendNotification();
                foreach (KeyValuePair<string, string> item in pErrorItems)
                {
                    // The display name is only the last path segment, for example
                    // "C:\docs\plan.pdf" gives "plan.pdf"; the full key is kept as FullPath.
                    ErrorItems.Add(new SimpleFileErrorItem(Path.GetFileName(item.Key), item.Value, item.Key));
                }
                ErrorItems.ResumeNotification();
            }

            ExportSummaryCommand = new RelayCommandAsync<object>(DoExportSummary);

            AllowSkipCancel = pAllowSkipCancel;

            _title = pTitle;

            // The adding-files phase always uses the "cannot be added" text whatever
            // pAllowSkipCancel is. Otherwise pAllowSkipCancel chooses between the
            // skip-and-continue text and the "cannot be processed" text.
            if (pAddingFilesPhase)
            {
                _description = CoreLoc.Translated.StrSomeFilesCannotBeAdded;
            }
            else
            {
                if (pAllowSkipCancel)
                {
                    _description = CoreLoc.Translated.StrSomeFilesCouldNotBeAddedSelectSkipContinueTheBatch;
                }
                else
                {
                    _description = CoreLoc.Translated.StrTheseFilesCannotBeProcessed;
                }
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// The window title.
        /// </summary>
        public override string Title
        {
            get { return _title; } 
        }

        /// <summary>
        /// Description text.
        /// </summary>
        public string Description
        {
            get { return _description; }
        }

        /// <summary>
        /// Items that cause the error
        /// </summary>
        public RangeObservableCollection<SimpleFileErrorItem>  ErrorItems { get; }

        public IAsyncCommand ExportSummaryCommand { get; }

        public bool AllowSkipCancel
        {
            get { return _allowSkipCancel; }
            set
            {
                if (_allowSkipCancel != value)
                {
                    _allowSkipCancel = value;
                    RaisePropertyChanged(nameof(AllowSkipCancel));
                }
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Writes a two-column CSV, headed by the localized file name and comment labels and
        /// separated by commas, from the stored error dictionary. It is called both by the DMS save
        /// flow through Saveable and directly with a local path.
        /// </summary>
        private void ExportSummary(string path)
        {
            List<string> headers = new List<string>() { CoreLoc.Translated.StrFileName, CoreLoc.Translated.StrComment };

            CsvSerializer csvSerializer = new CsvSerializer(",", headers);

            csvSerializer.SerializeToCsv(_errorDict);

            csvSerializer.ExportToFile(path);
        }

        /// <summary>
        /// Returns early on a null or empty dictionary, so no save dialog appears when there is
        /// nothing to export. Any exception from the dialogs or the write is shown as an alert
        /// titled with the window title, not passed on out of the command.
        /// </summary>
        private async Task DoExportSummary(object obj)
        {
            try
            {
                if (_errorDict == null || _errorDict.Count == 0)
                {
                    return;
                }

                ADMSDocument adoc;
                // Pairs the CSV writer with the default file name; the DMS manager calls it when
                // it performs the save.
                Saveable saveable = new Saveable(ExportSummary, "Error summary.csv");
                DialogResult result = _dmsManager.SaveAsDialog(Revu.Application.ParentWindow, saveable, "Error summary.csv", true, false, false, DMSFileFilterType.All, out adoc);
                // Results other than OK and Retry, such as a cancel, do nothing.
                switch (result)
                {
                    case DialogResult.OK:
                        {
                            // On OK the DMS dialog has already produced the document, and
                            // FinalizeSaveAs completes the save.
                            adoc.FinalizeSaveAs(false);
                            break;
                        }
                    case DialogResult.Retry:
                        {
                            // On Retry the export goes to the local file system instead, through a
                            // save dialog limited to CSV. Nothing is written unless that dialog
                            // returns OK.
                            SaveFileClosedEventArgs e = await DialogService.ShowSaveFileAsync(CoreLoc.Translated.StrSaveFileAs, pFilters: CSV_FILE_FILTER);
                            if (e.Result == BBDialogResult.OK)
                            {
                                ExportSummary(e.Path);
                            }
                            break;
                        }
                }

            }
            catch (Exception e)
            {
                DialogService.ShowAlert(Title, e.Message);
            }
        }
        #endregion

    }

    /// <summary>
    /// One read-only display row of the error list: the short file name, its message, and the full
    /// path it came from.
    /// </summary>
    public class SimpleFileErrorItem
    {
        #region Public Properties -------------------------------

        public string FileName { get; }

        public string ErrorMsg { get; }

        public string FullPath { get; }
        #endregion

        #region Public Methods ----------------------------------

        public SimpleFileErrorItem(string pFileName, string pErrorMsg, string pFullPath)
        {
            FileName = pFileName;
            ErrorMsg = pErrorMsg;
            FullPath = pFullPath;
        }
        #endregion
    }
}
