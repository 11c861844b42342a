/*
 * A view model for the script manager window that lists the ScriptItems of a ScriptHelper and runs
 * the selected one on the documents picked in a FileSelectorViewModel. Scripts are added and
 * edited through the WinForms DialogScriptEditor, and they can also be deleted or placed on a
 * toolbar. OK is enabled only with a selected script and at least one document, and it closes the
 * window only when Run succeeds. Run checks for zero-page files, asks to save and check in when
 * the script commits, runs the script on each document while collecting errors, shows any failures
 * together, and then closes the files.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Mirilix.Core.Localization.Properties;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using DradeZa;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Windows.Tools;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dialogs.Script;
using DMSCheckInToken = Mirilix.Framework.DMS.DMSCheckInToken;
using Mirilix.Windows.Support.DocumentManagement;
using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Script
{
    using Redline = Mirilix.Framework.Redline;

    class DialogScriptManagerViewModel : WindowViewModel
    {
        /// <summary>
        /// Preference key passed to PromptForSaveMultipleFiles when a script that commits changes
        /// is run.
        /// </summary>
        private const string KEY_SCRIPT_MULTI_MOD_MSG = "ScriptMuiltiModMsg";

        private ScriptItem _selectedScriptItem;
        private readonly ScriptHelper _scriptManager;
        private readonly IShowMessage _messageManager;
        private readonly IWinDMSManager _dmsManager;
        
        public FileSelectorViewModel FilesViewModel { get; }

        public ObservableCollection<ScriptItem> Scripts { get; }

        /// <summary>
        /// Each change re-evaluates the commands that need a selection, so bound buttons enable or
        /// disable at once; AddCommand has no condition and is always available.
        /// </summary>
        public ScriptItem SelectedScript
        {
            get { return _selectedScriptItem; }
            set
            {
                _selectedScriptItem = value;
                RaisePropertyChanged(nameof(SelectedScript));
                OkCommand.RaiseCanExecuteChanged();
                EditCommand.RaiseCanExecuteChanged();
                DeleteCommand.RaiseCanExecuteChanged();
                AddToToolbarCommand.RaiseCanExecuteChanged();
            }
        }

        private bool HasSelection { get { return SelectedScript != null; } }

        public IBBCommand AddCommand { get; }
        public IBBCommand DeleteCommand { get; }
        public IBBCommand EditCommand { get; }
        public IBBCommand AddToToolbarCommand { get; }

        /// <summary>
        /// scriptManager may be left out, in which case Scripts starts empty.
        /// </summary>
        public DialogScriptManagerViewModel(Document pActiveDocument, int pActivePage, List<int> pSelectedPages, IShowMessage messageManager, IWinDMSManager dmsManager, ScriptHelper scriptManager = null)
        {
            _scriptManager = scriptManager;
            _messageManager = messageManager;
            _dmsManager = dmsManager;

            Scripts = new ObservableCollection<ScriptItem>();

            if (scriptManager != null)
            {
                // Load items
                foreach (ScriptItem zItem in scriptManager)
                {
                    Scripts.Add(zItem);
                }
            }

            AddCommand = new RelayCommand<object>(e => Add());
            EditCommand = new RelayCommand<object>(e => Edit(), s => HasSelection);
            DeleteCommand = new RelayCommand<object>(e => Delete(), s => HasSelection);
            AddToToolbarCommand = new RelayCommand<object>(e => AddToToolbar(), s => HasSelection);

            // Init the FileSelector
            PageRangeFlags enPageRangeOpts = RangeGroups.Default;

            // The file selector supplies the documents and page ranges the script runs on,
            // starting from the active document and selected pages; its DocItems count gates the
            // OK command.
            FilesViewModel =
                new FileSelectorViewModel(
                    pActiveDocument,
                    pActivePage,
                    pSelectedPages,
                    enPageRangeOpts,
                    BatchOperationEnu.EditActions,
                    _dmsManager,
                    pWindowTitle: Title,
                    validator: new BaseEditActionFileValidator(BatchOperationEnu.EditActions),
                    documentCreationAllowed: true
                );

            // OK depends on the document count, so adding, removing or clearing documents must
            // refresh it.
            FilesViewModel.DocItems.CollectionChanged += DocItems_CollectionChanged;

            // Used when the window is closed without OK: files open in the selector are closed
            // without committing, and then the window closes as cancelled.
            CleanupClosingCommand = new RelayCommand<object>(e =>
            {
                FilesViewModel.Close(false);
                RequestClose(BBDialogResult.Cancel);
            });
        }

        private void DocItems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Replace and Move leave the count unchanged, so only these three actions can change
            // the result of OnOkCanExecute.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add ||
                e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove ||
                e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
            {
                OkCommand.RaiseCanExecuteChanged();
            }
        }

        public override string Title { get { return Resources.StrScriptManager; } }

        public IBBCommand CleanupClosingCommand { get; private set; }

        /// <summary>
        /// The window closes only when Run reports success. A zero-page check or a declined save
        /// prompt keeps it open, while script errors do not, since they are listed in a summary
        /// instead.
        /// </summary>
        protected override void OnOkExecute(object arg)
        {
            if (Run())
            {
                base.OnOkExecute(arg);
            }
        }

        protected override bool OnOkCanExecute(object arg)
        {
            // OK needs both a selected script and at least one document to run it on.
            return(HasSelection && (FilesViewModel.DocItems.Count > 0));
        }

        protected override void OnCancelExecute(object arg)
        {
            FilesViewModel.Close(false);
            base.OnCancelExecute(arg);
        }

        /// <summary>
        /// Shows a new editor and, on OK, builds a ScriptItem from its values, stores it in the
        /// helper and appends it to Scripts; the editor is disposed whichever button closed it.
        /// </summary>
        public void Add()
        {
            DialogScriptEditor zEditor = new DialogScriptEditor();

            if (zEditor.ShowDialog() == DialogResult.OK)
            {
                // Create
                var zItem = new ScriptItem(_scriptManager, zEditor.ScriptName, zEditor.ScriptIcon, zEditor.IconType, zEditor.IconColor, zEditor.CommitChanges, zEditor.Script, _messageManager);
                // Store script
                _scriptManager.AddScript(zItem);

                Scripts.Add(zItem);
            }

            zEditor.Dispose();
        }

        /// <summary>
        /// Copies the selected item's values into a new editor and, on OK, writes every value back
        /// into the same ScriptItem instead of creating a new one.
        /// </summary>
        public void Edit()
        {
            if (!HasSelection)
            {
                return;
            }
                
            ScriptItem zScriptItem = SelectedScript;

            // Create dialog
            DialogScriptEditor zDialogEditor = new DialogScriptEditor();

            // Edit it
            zDialogEditor.ScriptName = zScriptItem.Name;
            zDialogEditor.SetIcon(zScriptItem.Icon, zScriptItem.IconType);
            zDialogEditor.IconColor = zScriptItem.IconColor;
            zDialogEditor.CommitChanges = zScriptItem.CommitChanges;
            zDialogEditor.Script = zScriptItem.Script;
            
            // Edit
            if (zDialogEditor.ShowDialog() == DialogResult.OK)
            {
                zScriptItem.Name = zDialogEditor.ScriptName; 

                zScriptItem.Icon = zDialogEditor.ScriptIcon;
                zScriptItem.IconType = zDialogEditor.IconType;
                zScriptItem.IconColor = zDialogEditor.IconColor;

                zScriptItem.CommitChanges = zDialogEditor.CommitChanges;
                zScriptItem.Script = zDialogEditor.Script;
            }

            zDialogEditor.Dispose();
        }

        /// <summary>
        /// Removes the selected item from the helper first and then from the displayed list.
        /// </summary>
        private void Delete()
        {
            _scriptManager.Remove( SelectedScript );

            Scripts.Remove( SelectedScript );
        }

        /// <summary>
        /// Opens the toolbar customisation dialog with this script selected through SelectItem,
        /// using "Script" and the item's Key.
        /// </summary>
        private void AddToToolbar()
        {
            using (DialogCustomizeToolbars zDialog = new DialogCustomizeToolbars(null, _messageManager))
            {
                zDialog.SelectItem("Script", SelectedScript.Key);

                zDialog.ShowDialog();
            }
        }

        /// <summary>
        /// Runs the selected script on each document in the selector, and returns false only when
        /// the zero-page check or the save prompt stops it before any document is processed.
        /// </summary>
        private bool Run()
        {
            if (!FilesViewModel.CheckAndDisplayZeroPageFiles())
            {
                return false;
            }


            Document activeDocument = Redline.Core.ActiveDocument;

            // The save and check-in prompts appear only for scripts that commit changes; otherwise
            // dmsToken stays null.
            bool commitChanges = SelectedScript.CommitChanges;
            DMSCheckInToken dmsToken = null;

            if (commitChanges)
            {
                if (!FilesViewModel.PromptForSaveMultipleFiles(KEY_SCRIPT_MULTI_MOD_MSG))
                    return false;

                dmsToken = FilesViewModel.PromptForCheckInMessage();
            }

            // Perform operations on pages
            Dictionary<string, string> zBatchErrorSummary = new Dictionary<string, string>();

            foreach (IPageRangeDocItem zDoc in FilesViewModel.DocItems)
            {
                // Every document other than the application's active one is flagged to RunScript
                // as a background document.
                bool zIsItBackgroundDoc = !(activeDocument == zDoc.Document);

                String pErrorMessage;
                // A failed document does not stop the loop; its error message is recorded under
                // its file name.
                if (!_scriptManager.RunScript(zDoc.Document, SelectedScript.Script, SelectedScript.CommitChanges, zIsItBackgroundDoc, out pErrorMessage))
                    zBatchErrorSummary.Add(zDoc.Document.FileName, pErrorMessage);
            }

            // All failures are shown together in one modal summary after every document has been
            // processed.
            if (zBatchErrorSummary.Count > 0)
            {
                Mirilix.Windows.Dialogs.PagesManagement.DialogBatchErrorSummaryViewModel viewModel =
                    new Mirilix.Windows.Dialogs.PagesManagement.DialogBatchErrorSummaryViewModel(zBatchErrorSummary, Title, false, _dmsManager, false);
                DialogService.ShowModal(viewModel);
            }

            // Files are closed after the summary, committing only when the script commits changes
            // and using the DMS token and the document save mode preference.
            FilesViewModel.Close(commitChanges, dmsToken, APreferences.Keg.DocumentSaveMode);

            return true;
        }
    }
}
