/*
 * Holds the output folder chosen for a batch run and pushes it to the BatchMatchManager once the
 * caller validates it. The starting path is the saved batch output preference, then the initial
 * open directory, then the user's documents folder. Browsing goes through the DMS picker, which
 * keeps the picked folder in _DMSFolder, or falls back to a local folder dialog, and both save the
 * choice to preferences. IsDMSFolderValid then copies the text to the manager. It reuses the kept
 * DMS folder only while the text still names its path and resolves the text again otherwise.
 */
namespace Mirilix.Windows.Dialogs.BatchMatch
{
    using Mirilix.Core.Localization;
    using Mirilix.Core.Utilities;
    using Mirilix.Core.Utilities.Eventing;
    using Mirilix.Core.Utilities.Extensions;
    using Mirilix.Core.Utilities.GUI;
    using DradeZa;
    using Mirilix.Revu.ViewModel.Core;
    using Mirilix.Revu.ViewModel.Core.EventArgs;
    using Mirilix.Revu.ViewModel.Core.Interfaces;
    using System;
    using System.IO;
    using Mirilix.Windows.Dialogs.PagesManagement;
    using Mirilix.Windows.DMS;
    using Mirilix.Framework.DMS;

    public class BatchOutputFolderViewModel : ViewModel
    {
        private BatchMatchManager _batchMatchManager;
        /// <summary>
        /// Holds the last DMS folder picked or resolved from the typed text. It is null for a local
        /// folder.
        /// </summary>
        private ADMSFolder _DMSFolder;
        private string _windowTitle;
        private readonly IWinDMSManager _dmsManager;

        private bool _outputLabelEnabled;
        private bool _outputFolderTextBoxEnabled;
        private string _outputFolderText;

        public BatchOutputFolderViewModel(bool pAlwaysEnabled, BatchMatchManager pBatchMatchManager, string pWindowTitle, IWinDMSManager dmsManager)
        {
            this._dmsManager = dmsManager;
            this._batchMatchManager = pBatchMatchManager;
            this._windowTitle = pWindowTitle;
            this._DMSFolder = null;
            // Each fallback below applies only when the value so far is null, empty or whitespace.
            this.OutputFolderText = APreferences.Keg.OverlayPagesBatchOutputPath ?? string.Empty;
            if (string.IsNullOrWhiteSpace(this.OutputFolderText))
            {
                this.OutputFolderText = APreferences.Keg.InitialOpenDirectory ?? string.Empty;
            }

            if (string.IsNullOrWhiteSpace(this.OutputFolderText))
            {
                // Personal maps to the user's documents folder.
                this.OutputFolderText = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }

            // When false, both flags keep their default of false, so browsing is disabled and
            // IsDMSFolderValid changes nothing and returns true.
            if (pAlwaysEnabled == true)
            {
                this.OutputLabelEnabled = true;
                this.OutputFolderTextBoxEnabled = true;
            }

            // The command is created after the flags may already be set, which is why the
            // OutputFolderTextBoxEnabled setter checks it for null.
            this.BrowseFolderCommand = new RelayCommand<object>(
                this.DoBrowseFolder,
                s => this.OutputFolderTextBoxEnabled);
        }

        public IBBCommand BrowseFolderCommand { get; private set; }

        public bool OutputLabelEnabled
        {
            get
            {
                return this._outputLabelEnabled;
            }

            set
            {
                if (this._outputLabelEnabled != value)
                {
                    this._outputLabelEnabled = value;
                    this.RaisePropertyChanged("OutputLabelEnabled");
                }
            }
        }

        public bool OutputFolderTextBoxEnabled
        {
            get
            {
                return this._outputFolderTextBoxEnabled;
            }

            set
            {
                if (this._outputFolderTextBoxEnabled != value)
                {
                    this._outputFolderTextBoxEnabled = value;
                    this.RaisePropertyChanged("OutputFolderTextBoxEnabled");
                    if (this.BrowseFolderCommand != null)
                    {
                        this.BrowseFolderCommand.RaiseCanExecuteChanged();
                    }
                }
            }
        }

        public string OutputFolderText
        {
            get
            {
                return this._outputFolderText;
            }

            set
            {
                if (this._outputFolderText != value)
                {
                    this._outputFolderText = value;
                    this.RaisePropertyChanged("OutputFolderText");
                }
            }
        }

        private void DoBrowseFolder(object obj)
        {
            // The picker starts at the manager's current DMS output folder and returns the picked
            // one through the same variable.
            ADMSFolder newDMSFolder = this._batchMatchManager.OutputDMSFolder;
            var returnValue = this._dmsManager.SelectFolderDialog(newDMSFolder, false, CoreLoc.Translated.StrSelectFolder, out newDMSFolder).ToBB();
            switch (returnValue)
            {
                case BBDialogResult.OK:
                    // Sets neither the manager's OutputFolder nor its OutputDMSFolder, because
                    // IsDMSFolderValid copies both later.
                    this.OutputFolderText = newDMSFolder.Path;
                    this._DMSFolder = newDMSFolder;
                    APreferences.Keg.OverlayPagesBatchOutputPath = newDMSFolder.Path;
                    break;
                // Cancel and an upload request change nothing.
                case BBDialogResult.Cancel:
                    break;
                case BBDialogResult.RequestedDMSUpload:
                    break;
                case BBDialogResult.RequestedNonDMSFile:
                    // The local dialog opens at the current text unless the text is blank.
                    OpenFolderClosedEventArgs fArgs = this.DialogService.ShowOpenFolder(
                        CoreLoc.Translated.StrSelectFolder,
                        string.IsNullOrWhiteSpace(this.OutputFolderText) ? null : this.OutputFolderText,
                        false);
                    if (fArgs.Result == BBDialogResult.OK)
                    {
                        // A local choice clears both DMS links, so the old DMS folder can no
                        // longer match the text.
                        this._batchMatchManager.OutputFolder = fArgs.Paths[0];
                        this._batchMatchManager.OutputDMSFolder = null;
                        this._DMSFolder = null;
                        this.OutputFolderText = fArgs.Paths[0];
                        APreferences.Keg.OverlayPagesBatchOutputPath = fArgs.Paths[0];
                    }

                    break;
            }
        }

        /// <summary>
        /// Returns false only when the text names a DMS location that could not be opened as a
        /// folder, after alerting the user. A path that is not a DMS location leaves
        /// OutputDMSFolder null and passes.
        /// </summary>
        public bool IsDMSFolderValid()
        {
            if (this.OutputFolderTextBoxEnabled)
            {
                // 1. Create output DMS folder for both old and new file
                this._batchMatchManager.OutputFolder = this.OutputFolderText;

                // If the folder has not been selected through the folder prompt, check if it is DMS file
                if (this._DMSFolder == null || !string.Equals(this._DMSFolder.Path, this.OutputFolderText, StringComparison.Ordinal))
                {
                    this._DMSFolder = this._dmsManager.CreateDMSFolder(this.OutputFolderText, false);
                    if (this._DMSFolder == null && this._dmsManager.IsADMS(this._batchMatchManager.OutputFolder))
                    {
                        this.DialogService.ShowAlert(this._windowTitle, CoreLoc.Translated.ErrStrDMSOutputFolderNotAccessible, AlertButtons.Ok, AlertIcons.Error);
                        return false;
                    }
                }

                // Runs on every passing path, so the manager's DMS folder is always replaced,
                // possibly with null.
                this._batchMatchManager.OutputDMSFolder = this._DMSFolder;
            }

            return true;
        }
    }
}
