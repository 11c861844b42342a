/*
 * Collects a de-duplicated list of file paths to upload, drawn from three sources: a file-open
 * dialog, the currently open documents and the documents of the open page set. Every source ends
 * in the private AddFiles(string[]), which adds a path only when no case-insensitive match is
 * already listed and suspends Items notifications around the loop. Changes to Items refresh the OK
 * command, which is enabled only while the list is non-empty, and changes to SelectedItems refresh
 * RemoveCommand. The view model passes itself, as the IFileValidator, to the FileSelectorModel's
 * selection calls, so its Validate takes part in choosing the open and set documents.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Mirilix;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using DradeZa;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.EventArgs;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Windows;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Support.DocumentManagement;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// ViewModel to back the DialogPageUploadPage dialog
    /// </summary>
    public class DialogUploadFileSelectorViewModel : WindowViewModel, IFileValidator
    {
        /// <summary>
        /// Built once in the constructor from the DMS manager and used only by AddOpenFiles and
        /// AddOpenSet.
        /// </summary>
        private FileSelectorModel _fsModel;

        #region Properties
        /// <summary>
        /// The upload list; each change re-evaluates OK through Items_CollectionChanged.
        /// </summary>
        public RangeObservableCollection<string> Items { get; private set; }
        /// <summary>
        /// The entries RemoveFiles deletes from Items; its count alone enables RemoveCommand.
        /// </summary>
        public ObservableCollection<string> SelectedItems { get; private set; }
        /// <summary>
        /// Holds a single "Add" entry whose children are the three add commands built in the
        /// constructor.
        /// </summary>
        public ObservableCollection<MenuItemModel> AddMenuItems { get; private set; }

        public IBBCommand AddFilesCommand { get; private set; }
        public IBBCommand AddOpenFilesCommand { get; private set; }
        public IBBCommand AddOpenSetCommand { get; private set; }
        public IBBCommand RemoveCommand { get; private set; }
        #endregion

        public DialogUploadFileSelectorViewModel(IWinDMSManager dmsManager)
        {
            _fsModel = new FileSelectorModel(dmsManager, true);

            this.Items = new RangeObservableCollection<string>();                                                   
            this.SelectedItems = new ObservableCollection<string>();

            this.Items.CollectionChanged += Items_CollectionChanged;
            this.SelectedItems.CollectionChanged += SelectedItems_CollectionChanged;
            this.AddMenuItems = new ObservableCollection<MenuItemModel>();
                      
            // Build the commands and MenuItem collection
            this.AddFilesCommand = new RelayCommand<object>((e) => AddFiles());
            // Both open-document commands are enabled only while at least one candidate is not
            // already in Items.
            this.AddOpenFilesCommand = new RelayCommand<object>((e) => AddOpenFiles(), (s) => CanAddOpenFiles());
            this.AddOpenSetCommand = new RelayCommand<object>((e) => AddOpenSet(), (s) => CanAddOpenSet());
            // Nothing else re-queries this can-execute test, so SelectedItems_CollectionChanged
            // raises it whenever the selection count can have changed.
            this.RemoveCommand = new RelayCommand<object>(RemoveFiles, (s) => SelectedItems.Count > 0);

            ObservableCollection<MenuItemModel> menuItems = new ObservableCollection<MenuItemModel>();
            menuItems.Add(new MenuItemModel(CoreLoc.Translated.StrFiles, null, this.AddFilesCommand));
            menuItems.Add(new MenuItemModel(CoreLoc.Translated.StrOpenFilesNoun, null, this.AddOpenFilesCommand));
            menuItems.Add(new MenuItemModel(CoreLoc.Translated.StrPageSetOpen, null, this.AddOpenSetCommand));
            this.AddMenuItems.Add(new MenuItemModel(CoreLoc.Translated.StrAdd, menuItems));
        }

        /// <summary>
        /// Detect when the selected Items collection changes, if so we should raise
        /// the can execute changed event for the RemoveCommand
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pEvent"></param>
        private void SelectedItems_CollectionChanged(object pSender, NotifyCollectionChangedEventArgs pEvent)
        {
            // Move and Replace leave the count unchanged, so only Add, Remove and Reset can flip
            // the Count > 0 test of RemoveCommand.
            if ((pEvent.Action == NotifyCollectionChangedAction.Add)
                || (pEvent.Action == NotifyCollectionChangedAction.Remove)
                || (pEvent.Action == NotifyCollectionChangedAction.Reset))
            {
                this.RemoveCommand.RaiseCanExecuteChanged();
            }
        }

        private void Items_CollectionChanged(object pSender, NotifyCollectionChangedEventArgs pEvent)
        {
            // OK depends on Items being non-empty (OnOkCanExecute), so every change to the list
            // has to re-query it.
            base.OkCommand.RaiseCanExecuteChanged();
        }

        #region Abstract Overrides

        public override string Title
        {
            get
            {
                return CoreLoc.Translated.StrUploadFiles;
            }
        }

        protected override bool OnOkCanExecute(object arg)
        {
            return Items.Any();
        }

        protected override void OnOkExecute(object arg)
        {
            base.OnOkExecute(arg);
        }

        #endregion


        #region Commands Exec/CanExec Delegates

        /// <summary>
        /// Builds a list of open file paths
        /// </summary>
        public void AddOpenFiles()
        {
            List<Document> fromOpenDocs = new List<Document>();
            List<string> itemsListToAdd = new List<string>();
            
            // The open documents come back filtered, and only ValidFiles is used below.
            SelectedFiles allItemsCompiled = this._fsModel.SelectOpenDocuments(this, false, fromOpenDocs);
                    
            foreach (Document item in allItemsCompiled.ValidFiles)
            {
                // An IsMipDocument with a non-empty EventualFileName contributes that name; every
                // other document contributes its LocalFileName.
                if (item.IsMipDocument && !string.IsNullOrEmpty(item.EventualFileName))
                {
                    itemsListToAdd.Add(item.EventualFileName);
                }
                else
                {
                    itemsListToAdd.Add(item.LocalFileName);
                }
            }

            // Paths already in the list are dropped here by the duplicate check in AddFiles.
            this.AddFiles(itemsListToAdd.ToArray());
        }

        private bool CanAddOpenFiles()
        {
            // Disabled when there is no core, no document collection or no open document.
            if (Redline.Core == null || Redline.Core.Documents == null || Redline.Core.Documents.Count == 0)
                return false;

            // True as soon as one open document's FullFileName has no case-insensitive match in
            // Items; for example, three open documents of which two are listed gives true.
            foreach (Document doc in Redline.Core.Documents)
                if (Items.FirstOrDefault((i) => i.Equals(doc.FullFileName, StringComparison.OrdinalIgnoreCase)) == null)
                    return true;

            return false;
        }

        /// <summary>
        /// This builds a list of documents from the current set to upload
        /// </summary>
        public void AddOpenSet()
        {
            List<Document> fromOpenDocs = new List<Document>();
            SelectedFiles selectedFiles = this._fsModel.SelectOpenSet(this, false, fromOpenDocs);
            // Set documents always contribute their LocalFileName.
            AddFiles(selectedFiles.ValidFiles.Select(i=>i.LocalFileName).ToArray());
        }

        private bool CanAddOpenSet()
        {
            // Disabled unless the "Sets" dock tab is loaded.
            if (Redline.Core == null || Redline.Core.DockTabs == null || Redline.Core.DockTabs.IsLoaded("Sets") == false)
                return false;

            // The as cast yields null for any other tab type, and the null-conditional chain below
            // then makes the count test false.
            var docket = Redline.Core.DockTabs["Sets"] as Mirilix.Framework.Tabs.DockTabPageSet;

            // A null anywhere in the chain gives a null count, and null > 0 is false, so the
            // method returns false.
            if (docket?.PageSetBEXFile?.DocumentCount > 0)
            {
                foreach (var doc in docket.PageSetBEXFile.GetPageSetDocuments())
                    if (Items.FirstOrDefault(i => i.Equals(doc.FileName, StringComparison.OrdinalIgnoreCase)) == null)
                        return true;
            }

            return false;
        }

        /// <summary>
        /// Show a file open dialog so the user can add files
        /// </summary>
        public bool AddFiles()
        {
            OpenFileClosedEventArgs result = base.DialogService.ShowOpenFile(CoreLoc.Translated.StrAddFiles, APreferences.Keg.InitialOpenDirectory, null, true);
            if (result.Result == BBDialogResult.OK)
            {
                AddFiles(result.Paths);
            }
            
            // True means the user confirmed the dialog, even if every chosen path was already
            // listed and nothing was added.
            return result.Result == BBDialogResult.OK;
        }
        
        /// <summary>
        /// Each path is checked against Items as it stands, including paths added earlier in the
        /// same call, so "C:\A.pdf" followed by "c:\a.pdf" adds only the first spelling.
        /// </summary>
        private void AddFiles(string[] paths)
        {
            // We are adding individually, we should suspend notifications until we're done to avoid 
            // unecessary events being raised and causing re-renders
            this.Items.SuspendNotification();

            foreach (string path in paths)
            {
                if (Items.FirstOrDefault((i) => i.Equals(path, StringComparison.OrdinalIgnoreCase)) == null)
                    this.Items.Add(path);
            }

            this.Items.ResumeNotification();
        }

        /// <summary>
        /// The argument is ignored; the paths come from SelectedItems.
        /// </summary>
        private void RemoveFiles(object arg)
        {
            if (this.SelectedItems != null && this.SelectedItems.Count > 0)
            {
                // Copy the collection as we'll be removing from this collection below
                List<string> itemsCopy = new List<string>(this.SelectedItems);

                this.Items.SuspendNotification();

                foreach (string item in itemsCopy)
                {
                    this.Items.Remove(item);
                }

                this.Items.ResumeNotification();
            }
        }

        /// <summary>
        /// Display a user notification for invalid documents.
        /// </summary>
        string IFileValidator.ErrorMessage
        {
            get
            {
                // Returning null supplies no message text for rejected documents.
                return null;
            }
        }

        /// <summary>
        /// DMS documents are not supported and it is easy to exclude them using IsNew
        /// as a folder can't be local and still end up with a filename. All other
        /// validation to restrict document type is handled somewhere else for us, though.
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        bool IFileValidator.Validate(Document doc)
        {
            // Null, new and remote documents are rejected; every other document passes.
            if (doc == null || doc.IsNew || doc.IsRemote)
                return false;
            else
                return true;
        }
        #endregion
    }
}
