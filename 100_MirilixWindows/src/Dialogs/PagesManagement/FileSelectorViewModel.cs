/*
 * Keeps the list of documents a batch page operation will work on, each paired with a page range,
 * and lets the user fill it from files, open documents, the open page set, folders or a saved .bcx
 * batch file. Every add path asks the model to select documents through the validator chain built
 * in the constructor. The result then goes through AddHelper, AddSetHelper or LoadBatch, which add
 * PageRangeDocItemWPF items to _docItems with notification suspended and show refused files in one
 * summary dialog. _checkedOutForThis is shared with the model on every select and remove call, and
 * collects documents checked out for this selector. Changes to the list, the selection and an
 * item's page range re-evaluate the commands' can-execute state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.IO;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.EventArgs;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.DocumentManagement;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.PageSet;
using Mirilix.Windows.View;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.Tabs.PageSet;
using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;
using DMSCheckInToken = Mirilix.Framework.DMS.DMSCheckInToken;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    using Redline = Mirilix.Framework.Redline;

    public class FileSelectorViewModel : ViewModel, IFileSelectorViewModel
    {
        #region - Constants/Fields -

        /// <summary>
        /// Filters for the local file dialogs: PDF files when adding documents, BCX files when
        /// saving or loading a batch list; each is built once for the type.
        /// </summary>
        private static readonly FileDialogFilter[] PDF_FILE_FILTER = FileDialogFilter.Create(CoreLoc.Translated.StrFilterPDFFiles);
        private static readonly FileDialogFilter[] BCX_FILE_FILTER = FileDialogFilter.Create(CoreLoc.Translated.StrFilterBCX);

        /// <summary>
        /// Model that selects and removes documents; _checkedOutForThis is passed to it on each of
        /// those calls.
        /// </summary>
        private readonly IFileSelectorModel _model;
        /// <summary>
        /// Validator every document must pass before it is listed; the constructor may wrap it
        /// twice, and the outermost wrapper's check runs first.
        /// </summary>
        private readonly IFileValidator _baseFileValidator;
        /// <summary>
        /// When false, the active document is listed without any edit-right or checkout step; the
        /// value is also passed to each model selection call.
        /// </summary>
        private readonly bool _editFiles;
        protected readonly IShowMessage _messageManager;
        protected string _windowTitle;
        /// <summary>
        /// Page range choices each new item may offer; ParseInitialBatchSelection also uses it to
        /// decide which range types from a batch file are kept.
        /// </summary>
        private readonly PageRangeFlags _allowedPageRanges;
        /// <summary>
        /// The working list; DocItems exposes it read-only through _readOnlyDocItems, so every add
        /// and remove goes through this field.
        /// </summary>
        private readonly RangeObservableCollection<IPageRangeDocItem> _docItems;
        private readonly FileSelectorCollection _readOnlyDocItems;
        private readonly bool _allowDrawings;
        /// <summary>
        /// Decides whether ShowWarning uses the dialog service or the message manager.
        /// </summary>
        private readonly bool _wpfBasedUI;
        /// <summary>
        /// Single document mode: the list holds at most one item, the add commands turn off once it
        /// is filled, and the folder and set commands are always off.
        /// </summary>
        private readonly bool _singleDoc;
        protected readonly IWinDMSManager _dmsManager;

        #endregion

        #region - Factory -

        /// <summary>
        /// The validators are set up before AddActiveFileWithoutError and AddFiles run at the end,
        /// and the collections exist before their change handlers are attached.
        /// </summary>
        public FileSelectorViewModel(Document pActiveDocument, int pActivePage, List<int> pSelectedPages, PageRangeFlags pAllowedPageRanges, BatchOperationEnu pBatchOperation, IWinDMSManager dmsManager, string pWindowTitle = "", Documents pTempDocuments = null, IFileValidator validator = null, bool pEditFiles = true, bool pAllowDrawings = false, bool pIsSingleSideBatch = true, bool wpfBasedUI = true, bool allowRestrictedTasks = true, List<string> fileNames = null, bool singleDoc = false, bool documentCreationAllowed = true)
        {
            _dmsManager = dmsManager;
            _allowedPageRanges = pAllowedPageRanges;
            _model = new FileSelectorModel(_dmsManager, pIsSingleSideBatch);
            // Example: with allowRestrictedTasks false and documentCreationAllowed false the chain
            // is Saved(Restricted(base)), so a new unsaved document is refused before the
            // IsMipDocument check, and the base validator runs only when both wrappers pass.
            _baseFileValidator = validator ?? new BaseEditActionFileValidator(pBatchOperation);
            if (!allowRestrictedTasks)
            {
                _baseFileValidator = new RestrictedDocumentFileValidator(_baseFileValidator);
            }
            // A selector that may not take created documents lists only documents saved to a file.
            if (!documentCreationAllowed)
            {
                _baseFileValidator = new SavedDocumentFileValidator(_baseFileValidator);
            }
            _wpfBasedUI = wpfBasedUI;
            _singleDoc = singleDoc;
            // A Documents collection is present even when the caller passes none, so
            // SelectDocuments always receives one.
            TempDocuments = pTempDocuments ?? new Documents((GlobalPDFRes)null);
            _windowTitle = pWindowTitle;

            _editFiles = pEditFiles;
            _docItems = new RangeObservableCollection<IPageRangeDocItem>();
            _readOnlyDocItems = new FileSelectorCollection(_docItems);
            _allowDrawings = pAllowDrawings;
            SelectedDocItems = new ObservableCollection<IPageRangeDocItem>();
            AddMenuItems = new ObservableCollection<MenuItemModel>();
            NewItems = new List<IPageRangeDocItem>();
            // Used for warnings in a WinForms host and when a batch file is read.
            _messageManager = Redline.Core;

            // A single document selector offers its add commands only while the list is empty.
            AddFilesCommand = new RelayCommand<object>(e => this.AddFiles(), s => this.CanAddDocument());
            AddOpenFilesCommand = new RelayCommand<object>(e => this.AddOpenFiles(), s => this.CanAddDocument() && this.CanAddOpenFiles());
            AddOpenSetCommand = new RelayCommand<object>(e => this.AddOpenSet(), s => !_singleDoc && this.CanAddOpenSet());
            AddFolderCommand = new RelayCommand<object>(e => this.AddFolder(false), s => !_singleDoc);
            AddFolderAndSubfoldersCommand = new RelayCommand<object>(e => this.AddFolder(true), s => !_singleDoc);
            // The command parameter reaches RemoveFiles, but the removal acts on SelectedDocItems.
            RemoveCommand = new RelayCommand<object>(this.RemoveFiles, s => this.SelectedDocItems.Count > 0);

            // Saving stops with an information alert at the first listed document that is new, so
            // nothing is written while any listed document is new.
            SaveBatchCommand = new RelayCommandAsync<object>(
                async e =>
                {
                    foreach (var doc in _docItems)
                    {
                        if (doc.Document.IsNew)
                        {
                            DialogService.ShowAlert(null, CoreLoc.Translated.WarnStrBatchSummaryNewFiles, AlertButtons.Ok, AlertIcons.Information);
                            return;
                        }
                    }

                    await SaveBatchFileAccess();
                },
                s => CanSaveBatchTemplate());

            LoadBatchCommand = new RelayCommandAsync<object>(async e => await LoadBatchFileAccess());
            ShowSaveBatch = true;
            ShowLoadBatch = true;

            // Attached before the active file is added, so that first Add already refreshes the
            // commands.
            this._docItems.CollectionChanged += this.DocItems_CollectionChanged;
            this.SelectedDocItems.CollectionChanged += this.SelectedDocItems_CollectionChanged;

            var addMenuItems = new ObservableCollection<MenuItemModel>();
            addMenuItems.Add(new MenuItemModel(CoreLoc.Translated.StrFiles, null, AddFilesCommand));
            addMenuItems.Add(new MenuItemModel(CoreLoc.Translated.StrOpenFilesNoun, null, AddOpenFilesCommand));
            addMenuItems.Add(new MenuItemModel(CoreLoc.Translated.StrPageSetOpen, null, AddOpenSetCommand));
            addMenuItems.Add(new MenuItemModel(CoreLoc.Translated.StrFolder, null, AddFolderCommand));
            addMenuItems.Add(new MenuItemModel(CoreLoc.Translated.StrFolderAndSubfolders, null, AddFolderAndSubfoldersCommand));
            // The Add menu is one parent entry whose five children carry the add commands, so each
            // child is enabled by its command's can-execute state.
            AddMenuItems.Add(new MenuItemModel(CoreLoc.Translated.StrAdd, addMenuItems));

            // The active document goes in first. In single document mode AddHelper then stops
            // before any of fileNames, because the list is no longer empty.
            this.AddActiveFileWithoutError(pActiveDocument, pActivePage, pSelectedPages);
            // Files named by the caller are listed as if the user had added them.
            if (fileNames != null && fileNames.Count > 0)
            {
                this.AddFiles(fileNames.ToArray());
            }
        }

        #endregion

        #region - Properties -

        public Documents TempDocuments { get; set; }
        public IPageRangeDocItem ActiveDocumentItem { get; set; }
        /// <summary>
        /// Documents checked out for this selector: the active document after an automated
        /// checkout, DMS files the open dialog marks for batch checkout, and folder files that
        /// became checked out to the user during the add.
        /// </summary>
        private readonly List<Document> _checkedOutForThis = new List<Document>();

        #endregion

        #region - Methods -

        /// <summary>
        /// Only items still listed are handed back here, with the save flag, save type and check-in
        /// token; items removed earlier went back through RemoveFiles with saving off and no token.
        /// The model is closed after the last item.
        /// </summary>
        public void Close(bool pSaveFiles, DMSCheckInToken pCheckInToken = null, Document.SaveTypeEnum pSaveType = Document.SaveTypeEnum.AlwaysAskUser)
        {
            foreach (var item in _docItems)
            {
                this._model.RemoveSelectedDocument(item.Document, _checkedOutForThis, pSaveFiles, pSaveType, pCheckInToken);
            }
            this._model.Close();
        }

        /// <summary>
        /// Asks only when TempDocuments holds more than one document; with one, none or a null
        /// collection the result is true without a dialog. The show-again manager is keyed by
        /// pShowAgainKey.
        /// </summary>
        public bool PromptForSaveMultipleFiles(string pShowAgainKey)
        {
            BBDialogResult res = BBDialogResult.OK;
            if (this.TempDocuments?.Count > 1)
            {
                var dialogRes = Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK_Cancel, DialogMessage.DialogMessageEnum.Msg, CoreLoc.Translated.StrAreYouSureModAndSave, pShowAgainKey);
                res = dialogRes.ToBB();
            }

            return res == BBDialogResult.OK;
        }

        /// <summary>
        /// Returns null unless some temp document allows check-in comments and this selector
        /// checked something out. The count passed to the prompt is the number of comment-allowing
        /// documents, not of checkouts: 3 such documents and 1 checkout prompt with 3.
        /// </summary>
        public DMSCheckInToken PromptForCheckInMessage()
        {
            int unopenedDocs = CountUnopenedDMSDocuments();
            if(unopenedDocs > 0)
            {
                if(_checkedOutForThis?.Count > 0)
                {
                    return _dmsManager.PromptForCheckInToken(unopenedDocs); 
                }
            }
            return null;
        }

        /// <summary>
        /// Counts temp documents that have a DMS document allowing check-in comments; local files
        /// never count.
        /// </summary>
        private int CountUnopenedDMSDocuments()
        {
            int count = 0;
            if (TempDocuments != null)
            {
                foreach (var doc in TempDocuments)
                {
                    if (doc.DMSDocument != null && doc.DMSDocument.AllowsCheckinComments)
                    {
                        count++;
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// Returns the live list, so callers see checkouts added or released later.
        /// </summary>
        public IReadOnlyList<Document> GetCheckedOutForThis()
        {
            return _checkedOutForThis;
        }

        #endregion

        #region - Commands -

        public IBBCommand AddFilesCommand { get; }

        public IBBCommand AddOpenFilesCommand { get; }

        public IBBCommand AddFolderCommand { get; }

        public IBBCommand AddFolderAndSubfoldersCommand { get; }

        public IBBCommand AddOpenSetCommand { get; }

        public IBBCommand RemoveCommand { get; }

        public IAsyncCommand SaveBatchCommand { get; }

        public IAsyncCommand LoadBatchCommand { get; }

        #endregion

        #region - Properties - 

        public ObservableCollection<MenuItemModel> AddMenuItems { get; }

        public ReadOnlyObservableCollectionWithCollectionChanged<IPageRangeDocItem> DocItems => _readOnlyDocItems;

        public List<IPageRangeDocItem> NewItems { get; set; }

        public ObservableCollection<IPageRangeDocItem> SelectedDocItems { get; }

        public bool ShowSaveBatch { get; protected set; }
        public bool ShowLoadBatch { get; protected set; }

        #endregion

        #region - Events -

        /// <summary>
        /// Only Add, Remove and Reset refresh the commands, since those change which documents are
        /// listed; subclasses may extend the handler.
        /// </summary>
        protected virtual void DocItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add
                || e.Action == NotifyCollectionChangedAction.Remove
                || e.Action == NotifyCollectionChangedAction.Reset)
            {
                SaveBatchCommand.RaiseCanExecuteChanged();
                // AddOpenFiles is enabled only while some open document is still unlisted, so it
                // changes whenever the list does.
                AddOpenFilesCommand.RaiseCanExecuteChanged();
                // Outside single document mode CanAddDocument is always true, so AddFiles needs no
                // refresh there.
                if (_singleDoc)
                {
                    AddFilesCommand.RaiseCanExecuteChanged();
                }
            }
        }

        private void SelectedDocItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add
                || e.Action == NotifyCollectionChangedAction.Remove
                || e.Action == NotifyCollectionChangedAction.Reset)
            {
                // Remove is enabled only while something is selected.
                RemoveCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Attached to each item created here. A page range edit can leave an item with no pages,
        /// so Save batch is re-checked, and the new range text is forwarded to PageRangeUpdated
        /// only when the sender is a PageRangeDocItemWPF.
        /// </summary>
        protected void FileSelectorViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "PageRange")
            {
                this.SaveBatchCommand.RaiseCanExecuteChanged();

                PageRangeDocItemWPF docItem = sender as PageRangeDocItemWPF;
                if (PageRangeUpdated != null && docItem != null)
                {
                    PageRangeUpdated(docItem.PageRange);
                }
            }
        }

        public delegate void PageRangeUpdatedHandler(string pPageRange);

        public event PageRangeUpdatedHandler PageRangeUpdated;

        #endregion

        #region - Add to FileSelectedCollection -

        protected void AddActiveFileWithoutError(Document pActiveDocument, int pActivePage, List<int> pSelectedPages)
        {
            // Cleared first, so afterwards NewItems holds just the active item or nothing.
            this.NewItems.Clear();
            if (pActiveDocument != null)
            {
                bool doCheckout = false;
                // doCheckout says whether the document may be listed: yes at once when edits are
                // off, when there is no DMS document or when it can be edited; otherwise only if
                // an automated checkout succeeds.
                if (!_editFiles || pActiveDocument.DMSDocument == null || pActiveDocument.DMSDocument.CanEdit(true))
                {
                    doCheckout = true;
                }
                else if (pActiveDocument.DMSDocument.AutomatedCheckout())
                {
                    doCheckout = true;
                    // Recorded before validation, so a refused document can be handed to
                    // ReleaseCheckedOutForThis below. If neither branch applies, the document is
                    // quietly left out.
                    _checkedOutForThis.Add(pActiveDocument);
                }

                if (doCheckout)
                {
                    if (_baseFileValidator.Validate(pActiveDocument))
                    {
                        // The item starts from the caller's selected pages and active page, unlike
                        // items added later, which get the default range.
                        var activeItem = new PageRangeDocItemWPF(pActiveDocument, _allowedPageRanges, pSelectedPages, pActivePage);
                        activeItem.PropertyChanged += FileSelectorViewModel_PropertyChanged;
                        this.ActiveDocumentItem = activeItem;
                        this.NewItems.Add(this.ActiveDocumentItem);
                        this._docItems.Add(this.ActiveDocumentItem);
                    }
                    else
                    {
                        // The refused document is passed with the shared list to
                        // ReleaseCheckedOutForThis; it is not reported as skipped.
                        FileSelectorModel.ReleaseCheckedOutForThis(pActiveDocument, _checkedOutForThis);
                    }
                }
            }
        }

        public void AddOpenFiles()
        {
            // Open documents go through the same validator and edit flag as files, then through
            // AddHelper.
            var docs = this._model.SelectOpenDocuments(_baseFileValidator, _editFiles, _checkedOutForThis);
            this.AddHelper(docs);
        }

        public void AddFolder(bool pIncludeSubfolders)
        {
            PDFUtil.Report.Debug("FileSelectorViewModel", "Adding Folder");

            // OK lists folders from the document management system; Retry falls back to the local
            // folder picker; Cancel and any other result add nothing.
            List<ADMSFolder> selectedFolders;
            // OK returns folders from the document management system. Retry means use the local
            // folder picker instead. The dialog picks folders only; a working-offline site may be
            // chosen, as in the batch link's folder add.
            var result = _dmsManager.SelectFoldersDialog(null, pAllowWorkingOffline: true, pTitle: CoreLoc.Translated.StrSelectFolder, out selectedFolders).ToBB();

            // Collects every folder that yielded no PDF so one warning lists them all.
            StringBuilder failedFolders = new StringBuilder();
            switch (result)
            {
                case BBDialogResult.OK:
                    var results = new List<ADMSDocument>();
                    // The wait cursor covers only the folder scan and is cleared before any
                    // dialog.
                    Mouse.OverrideCursor = Cursors.Wait;
                    foreach (var folder in selectedFolders)
                    {
                        // results accumulates across folders, so a folder fails when the count did
                        // not grow while it was scanned.
                        var origCount = results.Count;
                        folder.GetAllFilesInFolder(pIncludeSubfolders, ".pdf", results);
                        if (results.Count == origCount)
                        {
                            failedFolders.AppendLine(folder.Path);
                        }
                    }
                    Mouse.OverrideCursor = null;

                    if (failedFolders.Length > 0)
                    {
                        // The localized text holds literal backslash-r and backslash-n pairs,
                        // which become real line breaks; the folder list is the single format
                        // argument.
                        string errorStr = CoreLoc.Translated.ErrStrFolderContainsNoPDFFiles.Replace("\\r", "\r").Replace("\\n", "\n");
                        string message = String.Format(
                            errorStr,
                            failedFolders.ToString()
                        );
                        ShowWarning(message);
                    }

                    // Paths already checked out to the user before the add. A file that is checked
                    // out to the user afterwards but is not in this set was checked out by the
                    // selection and is recorded. Example: A was already the user's and B was not;
                    // after the add both are, and only B is recorded.
                    var remoteFilesCheckedOutByMe = new HashSet<string>(results.Where(doc => doc.GetCheckoutState() == ADMSCheckoutState.ToMe).Select(doc => doc.RemoteFilePath));
                    var paths = GetPaths(results);
                    var addedFiles = AddFiles(paths);
                    foreach (var doc in addedFiles.ValidFiles.Where(file => (file.DMSDocument as ADMSDocument)?.GetCheckoutState() == ADMSCheckoutState.ToMe))
                    {
                        if (!remoteFilesCheckedOutByMe.Contains(doc.DMSDocument.RemoteFilePath))
                        {
                            _checkedOutForThis.Add(doc);
                        }
                    }

                    PDFUtil.Report.Debug("FileSelectorViewModel", String.Format("{0} document(s) checked out for this operation", _checkedOutForThis.Count));
                    break;

                case BBDialogResult.Retry:
                    // The local picker allows several folders at once.
                    OpenFolderClosedEventArgs args = DialogService.ShowOpenFolder(CoreLoc.Translated.StrAddFolder, APreferences.Keg.InitialOpenDirectory, true);
                    if (args.Result == BBDialogResult.OK)
                    {
                        // 64 is only the starting capacity.
                        var filePaths = new List<string>(64);
                        foreach (var path in args.Paths)
                        {
                            string[] files;
                            if (pIncludeSubfolders)
                            {
                                files = BBDirectory.GetFilesSafe(path, "*.pdf", SearchOption.AllDirectories);
                            }
                            else
                            {
                                files = BBDirectory.GetFilesSafe(path, "*.pdf", SearchOption.TopDirectoryOnly);
                            }

                            // A folder with no PDF is listed in the warning and adds nothing.
                            if (files.Length > 0)
                            {
                                filePaths.AddRange(files);
                            }
                            else
                            {
                                failedFolders.AppendLine(path);
                            }
                        }

                        if (failedFolders.Length > 0)
                        {
                            string errorStr = CoreLoc.Translated.ErrStrFolderContainsNoPDFFiles.Replace("\\r", "\r").Replace("\\n", "\n");
                            string message = String.Format(
                                errorStr,
                                failedFolders.ToString()
                            );
                            ShowWarning(message);
                        }

                        // All found paths go in one call, so refused files appear in one summary
                        // dialog.
                        this.AddFiles(filePaths.ToArray());
                    }
                    break;
            }
        }

        private bool CanAddDocument()
        {
            // In single document mode adding is allowed only while the list is empty.
            return !_singleDoc || _docItems.Count == 0;
        }

        /// <summary>
        /// A selector hosted in a WPF dialog warns through the dialog service; one hosted in a
        /// WinForms dialog through the program's message boxes.
        /// </summary>
        private void ShowWarning(string pMessage)
        {
            if (_wpfBasedUI)
            {
                DialogService.ShowAlert(null, pMessage, AlertButtons.Ok, AlertIcons.Warning);
            }
            else
            {
                _messageManager.DoWarningMessage(pMessage);
            }
        }

        private bool CanSaveBatchTemplate()
        {
            if (_docItems.Count > 0)
            {
                // All is asked only on a non-empty list, since All on an empty list would return
                // true.
                return _docItems.All(x => x.Pages.Count > 0);
            }
            return false;
        }

        /// <summary>
        /// Returns false only when a dialog is cancelled. OK returns true even when every file is
        /// refused, and so does a local dialog result other than OK or Cancel.
        /// </summary>
        public bool AddFiles()
        {
            PDFUtil.Report.Debug("FileSelectorViewModel", "Adding Files");
            List<ADMSDocument> docs;
            // The DMS dialog offers PDF files; Retry means fall back to the local file dialog, as
            // in AddFolder.
            switch (_dmsManager.OpenFilesDialog(null, false, true, false, false, DMSFileFilterType.PDF, out docs, string.Empty, true).ToBB())
            {
                case BBDialogResult.OK:
                    var paths = GetPaths(docs);
                    var selectedFiles = AddFiles(paths);
                    // Only files the dialog marks IsBatchCheckout are recorded, matched to listed
                    // documents by remote path; a file the validator refused has no match and is
                    // not recorded.
                    foreach (var doc in docs.Where(doc => doc.IsBatchCheckout))
                    {
                        Document dmsFile = selectedFiles.ValidFiles.FirstOrDefault(doc2 => doc2.DMSDocument.RemoteFilePath == doc.RemoteFilePath);
                        if (dmsFile != null)
                        {
                            _checkedOutForThis.Add(dmsFile);
                        }
                    }
                    PDFUtil.Report.Debug("FileSelectorViewModel", String.Format("{0} document(s) checked out for this operation", _checkedOutForThis.Count));
                    break;

                case BBDialogResult.Retry:
                    // Multi-select is off in single document mode.
                    OpenFileClosedEventArgs args = DialogService.ShowOpenFile(CoreLoc.Translated.StrAddFiles, APreferences.Keg.InitialOpenDirectory, PDF_FILE_FILTER, pIsMultiSelect: !_singleDoc);
                    if (args.Result == BBDialogResult.OK)
                    {
                        this.AddFiles(args.Paths);
                    }
                    else if (args.Result == BBDialogResult.Cancel)
                    {
                        return false;
                    }
                    break;

                case BBDialogResult.Cancel:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Null-conditional access guards the collection calls for derived classes.
        /// </summary>
        protected void AddToCollection(IPageRangeDocItem item)
        {
            _docItems?.Add(item);
        }

        /// <summary>
        /// Pair each call with ResumeNotification; the add and remove paths here suspend before a
        /// run of changes and resume after it.
        /// </summary>
        protected void SuspendNotification()
        {
            _docItems?.SuspendNotification();
        }

        protected void ResumeNotification()
        {
            _docItems?.ResumeNotification();
        }

        public void AddOpenSet()
        {
            // The open set's documents are validated like files, then AddSetHelper builds one item
            // per set page.
            var docs = this._model.SelectOpenSet(_baseFileValidator, _editFiles, _checkedOutForThis);
            this.AddSetHelper(docs);
        }

        /// <summary>
        /// Keeps the order of pDMSDocs, one remote path per document.
        /// </summary>
        private static string[] GetPaths(List<ADMSDocument> pDMSDocs)
        {
            string[] paths = new string[pDMSDocs.Count];
            for (int n = 0; n < pDMSDocs.Count; n++)
            {
                paths[n] = pDMSDocs[n].RemoteFilePath;
            }
            return paths;
        }

        /// <summary>
        /// Returns the selection, so callers can match valid files to DMS checkouts.
        /// </summary>
        private SelectedFiles AddFiles(string[] pFileNames)
        {
            var addedFiles = this._model.SelectDocuments(pFileNames, _baseFileValidator, this.TempDocuments, _editFiles, _checkedOutForThis);
            PDFUtil.Report.Debug("FileSelectorViewModel", String.Format("{0} document(s) selected, {1} document(s) ignored", addedFiles.ValidFiles.Count, addedFiles.InvalidFiles.Count));
            this.AddHelper(addedFiles);
            return addedFiles;
        }

        private void AddHelper(SelectedFiles docs)
        {
            // Set only when DocumentAlreadyAdded asks for the duplicate error, which the base
            // version never does.
            bool duplicates = false;
            this.NewItems.Clear();
            this._docItems.SuspendNotification();

            foreach (var doc in docs.ValidFiles)
            {
                // In single document mode the loop stops once one item is listed; later valid
                // files are neither listed nor reported.
                if (_singleDoc && this._docItems.Count > 0)
                {
                    break;
                }

                bool showSameFilenameError;
                // Files already listed are skipped without a skipped-file entry.
                if (!this.DocumentAlreadyAdded(doc, out showSameFilenameError))
                {
                    var pageRange = new PageRangeDocItemWPF(doc, _allowedPageRanges);
                    pageRange.PropertyChanged += this.FileSelectorViewModel_PropertyChanged;
                    this.NewItems.Add(pageRange);
                    this._docItems.Add(pageRange);
                }
                else
                {
                    duplicates |= showSameFilenameError;
                }
            }

            if (duplicates)
            {
                // The duplicate message is shown once per add, however many duplicates there were.
                DisplayDuplicateFileAddError();
            }

            // Resumed before the skipped-file summary, so the list is current when the modal
            // dialog opens.
            this._docItems.ResumeNotification();
            this.AddSkippedHelper(docs);
        }

        /// <summary>
        /// Adds one item per page set entry whose document is among the valid files, each limited
        /// to that entry's page.
        /// </summary>
        private void AddSetHelper(SelectedFiles docs)
        {
            this.NewItems.Clear();

            PageSetBEXFile pageSetBEXFile = null;
            // With no loaded Sets tab or no page set file, the files are added as plain documents
            // through AddHelper.
            if (Redline.Core.DockTabs.IsLoaded("Sets"))
            {
                pageSetBEXFile = (Redline.Core.DockTabs["Sets"] as DockTabPageSet)?.PageSetBEXFile;
            }

            if (pageSetBEXFile == null)
            {
                AddHelper(docs);
                return;
            }

            this._docItems.SuspendNotification();

            var pageSetItems = pageSetBEXFile.GetSelectedPageSetItems();

            DocumentContext ctx = Redline.Core.ActiveDocumentContext;
            // The selected set entries are used unless none are selected, or the only one is the
            // active page of the active document; then the whole set list is used. Example: one
            // selected entry at page index 3 of the active document while index 3 is active gives
            // the whole list.
            if (pageSetItems == null || pageSetItems.Count == 0 || (pageSetItems.Count == 1 && ctx != null && pageSetItems[0].GetDocument(true) == ctx.Document && pageSetItems[0].PageIndex == ctx.ActivePageIndex))
            {
                pageSetItems = pageSetBEXFile.PageSetItemList;
            }

            if (pageSetItems != null)
            {
                foreach (var setItem in pageSetItems)
                {
                    // Hidden previous revisions and category rows add no item.
                    if (setItem.IsPreviousRevision && pageSetBEXFile.PreviousRevisionActionValue == PageSetBEXFile.PreviousRevisionAction.Hide)
                    {
                        continue;
                    }

                    if (setItem.IsCategoryItem())
                    {
                        continue;
                    }

                    var setDocument = pageSetBEXFile.GetPageSetDocument(setItem.DocumentFileName);
                    if (setDocument != null)
                    {
                        // The cached flag is cleared on the set's document before
                        // GetDocument(true) is called.
                        setDocument.m_bIsCached = false;
                    }

                    var pageSetDoc = setItem.GetDocument(true);
                    // Only documents the model accepted are listed. Each entry gives an item for
                    // its one page with no duplicate check, so two set pages of one document
                    // become two items.
                    if (pageSetDoc != null && docs.ValidFiles.Contains(pageSetDoc))
                    {
                        var pageRange = new PageRangeDocItemWPF(pageSetDoc, _allowedPageRanges, new List<int> { setItem.PageIndex });
                        pageRange.PropertyChanged += this.FileSelectorViewModel_PropertyChanged;
                        this.NewItems.Add(pageRange);
                        this._docItems.Add(pageRange);
                    }
                }
            }


            this._docItems.ResumeNotification();
            this.AddSkippedHelper(docs);
        }

        protected void AddSkippedHelper(SelectedFiles docs)
        {
            // Maps a display name to its error text; a later file with the same name overwrites
            // the earlier message.
            Dictionary<string, string> skipped = new Dictionary<string, string>();
            foreach (var invalidFile in docs.InvalidFiles)
            {
                try
                {
                    // A refused file whose name already matches a listed item is not reported.
                    if (!this.DocumentAlreadyAdded(invalidFile.InvalidFileDisplayName))
                    {
                        // An empty error message is shown as the generic error text.
                        skipped[invalidFile.InvalidFileDisplayName] = String.IsNullOrEmpty(invalidFile.ErrorMessage) ? CoreLoc.Translated.strError : invalidFile.ErrorMessage;
                    }
                }
                catch (Exception e)
                {
                    // A failing entry is logged and left out; the others are still reported.
                    PDFUtil.Report.Err(e);
                }
            }

            DisplayFileAddErrors(skipped);
        }

        private void DisplayFileAddErrors(Dictionary<string, string> skipped)
        {
            // The summary dialog appears only when something was skipped.
            if (skipped.Count > 0)
            {
                var dialog = new DialogBatchErrorSummaryViewModel(skipped, _windowTitle, true, this._dmsManager);
                DialogService.ShowModal(dialog);
            }
        }

        private bool CanAddOpenFiles()
        {
            // False when nothing is open; otherwise true as soon as one open document is not yet
            // listed.
            if (Redline.Core == null || Redline.Core.Documents == null || Redline.Core.Documents.Count == 0)
            {
                return false;
            }

            foreach (var doc in Redline.Core.Documents)
            {
                bool showSameFilenameError;
                if (!this.DocumentAlreadyAdded(doc, out showSameFilenameError))
                {
                    return true;
                }
            }

            return false;
        }

        private bool CanAddOpenSet()
        {
            // True only when the Sets tab is loaded and its page set has a document not yet
            // listed, compared by file name.
            if (Redline.Core == null || Redline.Core.DockTabs == null || !Redline.Core.DockTabs.IsLoaded("Sets"))
            {
                return false;
            }

            var tabSet = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
            if (tabSet?.PageSetBEXFile?.DocumentCount > 0)
            {
                foreach (var tabDoc in tabSet.PageSetBEXFile.GetPageSetDocuments())
                {
                    if (!DocumentAlreadyAdded(tabDoc?.FileName))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Case-insensitive, current-culture match of pPath against either an item's full file name
        /// or its FileName.
        /// </summary>
        private bool DocumentAlreadyAdded(string pPath)
        {
            foreach (var item in _docItems)
            {
                if (string.Compare(item.Document.FullFileName, pPath, true, CultureInfo.CurrentCulture) == 0
                    || string.Compare(item.FileName, pPath, true, CultureInfo.CurrentCulture) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A document is listed when the same object is, or when an item's FileName matches its
        /// LocalFileName ignoring case; the base version never requests the duplicate error.
        /// </summary>
        internal virtual bool DocumentAlreadyAdded(Document pDoc, out bool pShowSameFilenameError)
        {
            pShowSameFilenameError = false;

            //check that doc was not already added
            bool docAlreadyAdded = false;
            foreach (var item in _docItems)
            {
                if (item.Document == pDoc ||
                   string.Compare(item.FileName, pDoc.LocalFileName, true, CultureInfo.CurrentCulture) == 0)
                {
                    docAlreadyAdded = true;
                    break;
                }
            }

            return docAlreadyAdded;
        }

        /// <summary>
        /// Does nothing here; a derived selector overrides it to report duplicates.
        /// </summary>
        protected virtual void DisplayDuplicateFileAddError()
        {
        }

        #endregion

        #region - Remove From FileSelectedCollection -

        private void RemoveFiles(object arg)
        {
            if (this.SelectedDocItems != null && this.SelectedDocItems.Count > 0)
            {
                // A copy is iterated, so changes to SelectedDocItems while items leave the list do
                // not affect the loop.
                var selected = new List<IPageRangeDocItem>(SelectedDocItems);
                _docItems.SuspendNotification();
                foreach (var item in selected)
                {
                    _docItems.Remove(item);
                    this.NewItems.Remove(item);
                    // Each removed document goes back to the model with saving off and no check-in
                    // token.
                    _model.RemoveSelectedDocument(item.Document, _checkedOutForThis, false, Document.SaveTypeEnum.AlwaysAskUser, null);
                }
                _docItems.ResumeNotification();
            }
        }

        #endregion

        #region - Save Load Batch -

        protected async Task SaveBatchFileAccess()
        {
            // Default name offered in the dialogs and kept when a DMS OK returns no document.
            string selectedPath = "BatchList.bcx";

            ADMSDocument dmsDoc;
            switch (_dmsManager.SaveAsDialog(Redline.Core.ParentWindow, null, selectedPath, false, false, false, DMSFileFilterType.Custom, out dmsDoc).ToBB())
            {
                case BBDialogResult.OK:
                    if (dmsDoc != null)
                    {
                        selectedPath = dmsDoc.LocalFileName;
                        // A DMS name with another extension gets .bcx instead: List.txt becomes
                        // List.bcx in the same folder.
                        if (string.Compare(Path.GetExtension(selectedPath), ".bcx", true, CultureInfo.CurrentCulture) != 0)
                        {
                            selectedPath = Path.ChangeExtension(dmsDoc.LocalFileName, ".bcx");
                        }
                    }
                    break;
                case BBDialogResult.Retry:
                    // The local dialog starts in InitialOpenDirectory when one is set, else with
                    // the bare default name.
                    string initialSaveFilename = APreferences.Keg.InitialOpenDirectory != null ? Path.Combine(APreferences.Keg.InitialOpenDirectory, selectedPath) : selectedPath;
                    var args = await DialogService.ShowSaveFileAsync(CoreLoc.Translated.StrSaveBatchConfigurationFile, initialSaveFilename, BCX_FILE_FILTER);
                    if (args.Result == BBDialogResult.OK)
                    {
                        selectedPath = args.Path;
                    }
                    else
                    {
                        return; // cancel selected
                    }
                    break;
                case BBDialogResult.Cancel:
                    return;
            }

            // SaveBatch's result is not checked here.
            this.SaveBatch(selectedPath);
            // Only a DMS save has a document, so only it opens the check-in comment dialog.
            dmsDoc?.CheckInCommentDlg();
        }

        protected virtual bool SaveBatch(string pFilename)
        {
            // A copy of the list is passed, so the helper works on a fixed snapshot of _docItems.
            var docItems = new List<IPageRangeDocItem>(_docItems.Count);
            foreach (var item in _docItems)
            {
                docItems.Add(item);
            }

            // An empty list is passed as the first item list and the listed items as the second.
            return BatchFileHelper.SaveBatch(pFilename, new List<IPageRangeDocItem>(), docItems);
        }

        protected async Task LoadBatchFileAccess()
        {
            string initialLoadFilename = null;
            List<ADMSDocument> dmsFile = null;

            switch (_dmsManager.OpenFilesDialog(Redline.Core.ParentWindow, null, false, false, false, false, DMSFileFilterType.Custom, out dmsFile, ".bcx").ToBB())
            {
                case BBDialogResult.OK:
                    // Only the first returned file is used, and a file without a .bcx extension is
                    // refused with a warning.
                    initialLoadFilename = dmsFile[0].LocalFileName;
                    if (string.Compare(Path.GetExtension(initialLoadFilename), ".bcx", ignoreCase: true) != 0)
                    {
                        ShowWarning(CoreLoc.Translated.ErrStrPleaseChooseBCXFile);
                        return;
                    }
                    break;

                case BBDialogResult.Retry:
                    var args = await DialogService.ShowOpenFileAsync(CoreLoc.Translated.StrOpenBCXTitle, APreferences.Keg.InitialOpenDirectory, BCX_FILE_FILTER);
                    if (args.Result == BBDialogResult.OK)
                    {
                        // The local dialog result uses only its first path.
                        initialLoadFilename = args.Paths[0];
                    }
                    else
                    {
                        return; //cancel selected
                    }
                    break;

                case BBDialogResult.Cancel:
                    return;
            }

            this.LoadBatch(initialLoadFilename);
        }

        protected virtual void LoadBatch(string pFilename)
        {
            // New items are added after those already listed; the existing list is not cleared.
            NewItems.Clear();
            BatchFileContents batchFileContents = BatchFileHelper.DeserializeBatchFile(pFilename, _messageManager);
            // Only current-revision entries are selected: pUseCurrent true, pUseRevised false.
            var docsSelected = LoadDocsFromBatch(batchFileContents, true, false);

            _docItems.SuspendNotification();

            bool doNothing;
            foreach (var validFile in docsSelected.ValidFiles)
            {
                if (!DocumentAlreadyAdded(validFile, out doNothing))
                {
                    // The entry is found by exact, case-sensitive equality of its Filename with
                    // the document's FileName; a valid file with no such entry is neither listed
                    // nor reported.
                    var batchItem = batchFileContents.CurrentRevisionItems.FirstOrDefault(x => x.Filename.Equals(validFile.FileName));

                    if (batchItem != null)
                    {
                        var pageRangeDocItem = CreatePageRangeItemFromBatchItem(validFile, batchItem);
                        pageRangeDocItem.PropertyChanged += FileSelectorViewModel_PropertyChanged;
                        NewItems.Add(pageRangeDocItem);
                        _docItems.Add(pageRangeDocItem);
                    }
                }
            }
            _docItems.ResumeNotification();
            AddSkippedHelper(docsSelected);
        }

        protected SelectedFiles LoadDocsFromBatch(BatchFileContents pContents, bool pUseCurrent, bool pUseRevised)
        {
            // Null contents, or neither revision set asked for, return an empty selection.
            if (pContents == null || (!pUseCurrent && !pUseRevised))
            {
                return new SelectedFiles(0);
            }

            // One slot per requested entry, current ones first. Example: 2 current and 3 revised
            // entries with both flags set give 5 paths, the 2 current at indexes 0 and 1.
            string[] paths = new string[(pUseCurrent ? pContents.CurrentRevisionItems.Count : 0) + (pUseRevised ? pContents.NewRevisionItems.Count : 0)];
            int i = 0;
            if (pUseCurrent)
            {
                foreach (var batchItem in pContents.CurrentRevisionItems)
                {
                    paths[i] = batchItem.Filename;
                    ++i;
                }
            }
            if (pUseRevised)
            {
                foreach (var batchRevItem in pContents.NewRevisionItems)
                {
                    paths[i] = batchRevItem.Filename;
                    ++i;
                }
            }

            // The same validator, temp collection, edit flag and checkout list are used as for
            // files added by hand.
            SelectedFiles docsSelected = _model.SelectDocuments(paths, _baseFileValidator, TempDocuments, _editFiles, _checkedOutForThis);

            return docsSelected;
        }

        protected PageRangeDocItemWPF CreatePageRangeItemFromBatchItem(Document pDoc, BatchFileItem pFileItem)
        {
            // Pages are parsed from the entry's page text unless its range type is All.
            List<int> selectedPages = null;
            if (pFileItem.RangeType != PageRangeFlags.All)
            {
                selectedPages = PDFUtil.ParsePageRangestoList(pDoc, pFileItem.SelectedPagesText);
            }
            PageRangeFlags initialSelection = ParseInitialBatchSelection(pFileItem.RangeType);
            if (initialSelection == PageRangeFlags.List)
            {
                // An empty parsed list becomes null before the custom-pages item is built.
                if (selectedPages != null && selectedPages.Count == 0)
                {
                    selectedPages = null;
                }
                return new PageRangeDocItemWPF(pDoc, _allowedPageRanges, null, -1, pCustomPages: selectedPages);
            }
            else
            {
                // Other range types keep their flag and select it on the new item.
                return new PageRangeDocItemWPF(pDoc, _allowedPageRanges, null, -1, false, false, true) { SelectedFlags = initialSelection };
            }
        }

        /// <summary>
        /// Selected and Area become List, and so do Drawings and any flag not in
        /// _allowedPageRanges. Example: a stored All that is not allowed becomes List with no
        /// parsed pages, because parsing was skipped for All.
        /// </summary>
        private PageRangeFlags ParseInitialBatchSelection(PageRangeFlags pEnum)
        {
            switch (pEnum)
            {
                case PageRangeFlags.Selected:
                case PageRangeFlags.Area:
                    return PageRangeFlags.List;
                default:
                    if (pEnum != PageRangeFlags.Drawings)
                    {
                        if (_allowedPageRanges.HasFlag(pEnum))
                        {
                            return pEnum;
                        }
                    }
                    break;
            }
            return PageRangeFlags.List;
        }

        #endregion

        #region - Checks if documents has 0 pages -

        /// <summary>
        /// Returns true when every item has pages. Otherwise the dialog lists the empty ones; a
        /// cancelled dialog returns false, and any other result returns whether only part of the
        /// list is empty.
        /// </summary>
        public virtual bool CheckAndDisplayZeroPageFiles()
        {
            var zeroPageFiles = new Dictionary<string, string>();
            foreach (var item in this._docItems)
            {
                if (item.Pages.Count == 0)
                {
                    // Dictionary.Add throws when two empty items share a FileName.
                    zeroPageFiles.Add(item.FileName, CoreLoc.Translated.StrThereAreNoPagesToOperate);
                }
            }

            if (zeroPageFiles.Count > 0)
            {
                // Example: 1 empty item out of 3 makes the action partial and returns true; 3 out
                // of 3 returns false whatever the dialog result.
                var isPartialAction = zeroPageFiles.Count < _docItems.Count;
                DialogBatchErrorSummaryViewModel errorDlg = new DialogBatchErrorSummaryViewModel(zeroPageFiles, this._windowTitle, false, this._dmsManager, isPartialAction);
                return DialogService.ShowModal(errorDlg) != BBDialogResult.Cancel ? isPartialAction : false;
            }
            return true;
        }

        #endregion
    

        /// <summary>
        /// Refuses documents whose protection restricts the tasks that may be done with them
        /// (rights-managed documents), then asks the selector's own validator.
        /// </summary>
        private sealed class RestrictedDocumentFileValidator : IFileValidator
        {
            /// <summary>
            /// The validator asked once the IsMipDocument check passes.
            /// </summary>
            private readonly IFileValidator _innerValidator;

            public RestrictedDocumentFileValidator(IFileValidator pInnerValidator)
            {
                _innerValidator = pInnerValidator;
            }

            public string ErrorMessage { get; private set; }

            /// <summary>
            /// A null document goes straight to the inner validator; after any inner call
            /// ErrorMessage is copied from it, so it always describes the latest Validate.
            /// </summary>
            public bool Validate(Document pDoc)
            {
                if (pDoc != null && pDoc.IsMipDocument)
                {
                    ErrorMessage = CoreLoc.Translated.StrFileIsProtected;
                    return false;
                }

                bool valid = _innerValidator.Validate(pDoc);
                ErrorMessage = _innerValidator.ErrorMessage;
                return valid;
            }
        }

        /// <summary>
        /// Refuses documents created in the program and not yet saved to a file, then asks the
        /// selector's own validator.
        /// </summary>
        private sealed class SavedDocumentFileValidator : IFileValidator
        {
            /// <summary>
            /// The validator asked once the IsNew check passes.
            /// </summary>
            private readonly IFileValidator _innerValidator;

            public SavedDocumentFileValidator(IFileValidator pInnerValidator)
            {
                _innerValidator = pInnerValidator;
            }

            public string ErrorMessage { get; private set; }

            /// <summary>
            /// A null document goes straight to the inner validator; ErrorMessage then holds the
            /// inner message, or this wrapper's own text after a refusal here.
            /// </summary>
            public bool Validate(Document pDoc)
            {
                if (pDoc != null && pDoc.IsNew)
                {
                    ErrorMessage = CoreLoc.Translated.StrCannotProcessNewUnsavedFile;
                    return false;
                }

                bool valid = _innerValidator.Validate(pDoc);
                ErrorMessage = _innerValidator.ErrorMessage;
                return valid;
            }
        }
    }
}
