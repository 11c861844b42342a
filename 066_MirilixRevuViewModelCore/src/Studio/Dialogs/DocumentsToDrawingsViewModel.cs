/*
 * Backs a dialog that collects project files to add to drawings, flagging files beyond 5000 files
 * or beyond 50 distinct folders rather than refusing them. Files come in through the constructor
 * or the Add command and leave through the Remove command or by being replaced. AddDocument and
 * RemoveDocument keep the file count, the per-folder counts and the over-limit folder set in step
 * with the keyed item list, and each item carries warning flags. TryGetFileNodes then refreshes
 * every involved folder from the project, marks vanished files unavailable and returns only nodes
 * with no warning.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Revu.ViewModel.Core.Threading;
using Mirilix.Studio.API.Client;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Mirilix.Revu.ViewModel.Core.Studio.Dialogs
{
    public class DocumentsToDrawingsViewModel : StudioWindowViewModel
    {
        public DocumentsToDrawingsViewModel(IStudioProjectViewModel pSpvm, IEnumerable<IProjectFileNode> pItemNodes)
            : base(pSpvm)
        {
            _logger = pSpvm.Project.Logger.GetSubsystemLogger("DocumentsToDrawings");
            AddCommand = new RelayCommand<object>(OnAddExecute, OnAddCanExecute);
            RemoveCommand = new RelayCommand<object>(OnRemoveExecute, OnRemoveCanExecute);

            // The counters must exist before AddDocuments runs, because AddDocument updates them
            // for every initial node.
            _docsCount = 0;
            _foldersAll = new Dictionary<int, int>();
            _foldersOverLimit = new HashSet<int>();
            AddDocuments(pItemNodes);
        }

        public override string Title => CoreLoc.Translated.StrAddToDrawings;
        public string TableHeaderText => CoreLoc.Translated.StrFiles;
        public string AddText => CoreLoc.Translated.StrAdd;
        public string RemoveText => CoreLoc.Translated.StrRemove;

        /// <summary>
        /// Reset at the start of each TryGetFileNodes call and set when a file that was available
        /// is now found missing.
        /// </summary>
        public bool HasNewWarnings { get; private set; }

        public IReadOnlyList<ProjectFileNodeItem> Items => _items;

        public IBBCommand AddCommand { get; }

        public IBBCommand RemoveCommand { get; }

        /// <summary>
        /// Gives null rather than text when nothing is flagged; otherwise the flagged count is
        /// formatted into the localized message.
        /// </summary>
        public string WarningMessage => WarningsCount != 0 ? string.Format(CoreLoc.Translated.StrFilesWillNotBeAdded, WarningsCount) : null;

        public bool HasWarningMessage => WarningsCount > 0;

        public IReadOnlyList<object> SelectedObjects
        {
            get { return _selectedObjects; }
            set
            {
                if (_selectedObjects != value)
                {
                    // Null is stored as the shared empty array so that OnRemoveCanExecute can call
                    // Any() without a null check.
                    _selectedObjects = value ?? _emptySelection;
                    RaisePropertyChanged(nameof(SelectedObjects));

                    OnSelectedObjectsChanged();
                }
            }
        }

        private int WarningsCount
        {
            get { return _warningsCount; }
            set
            {
                // The two dependent properties are announced only when the count really changes.
                if (value != _warningsCount)
                {
                    _warningsCount = value;
                    RaisePropertyChanged(nameof(HasWarningMessage));
                    RaisePropertyChanged(nameof(WarningMessage));
                }
            }
        }

        /// <summary>
        /// The test is strictly greater: 5000 files are within the cap and the 5001st puts the list
        /// over it.
        /// </summary>
        private bool HasDocsOverLimit => _docsCount > _docsCountMax;

        private bool HasFoldersOverLimit => _foldersAll.Count > _foldersCountMax;

        private void UpdateWarningMessage()
        {
            // Counts items with any warning flag, so unavailable files count as well as files over
            // a cap.
            WarningsCount = _items.Count(x => x.HasWarnings);
        }

        /// <summary>
        /// Refreshes each folder that holds a listed item, then rebuilds availability from that
        /// folder's current children. It returns the nodes that are available and within both caps.
        /// </summary>
        public async Task<IList<IProjectFileNode>> TryGetFileNodes()
        {
            HasNewWarnings = false;
            var result = new List<IProjectFileNode>();
            var byFolder = new Dictionary<int, IList<ProjectFileNodeItem>>();
            var isFolderUpdated = new Dictionary<int, Task<bool>>();

            // Groups items by folder id and starts one refresh per folder from the first item's
            // parent, so the refreshes run concurrently.
            foreach (var item in _items)
            {
                if (!byFolder.ContainsKey(item.FolderId))
                {
                    byFolder[item.FolderId] = new List<ProjectFileNodeItem>();
                    isFolderUpdated[item.FolderId] = TryUpdateFolderContents(item.Node.Parent);
                }

                byFolder[item.FolderId].Add(item);
            }

            // TryUpdateFolderContents catches only ProjectDoesNotContainFileException, so any
            // other failure of a refresh is rethrown by this await.
            await Task.WhenAll(isFolderUpdated.Values);

            foreach (var kvp in byFolder)
            {
                if (!isFolderUpdated.ContainsKey(kvp.Key) || !isFolderUpdated[kvp.Key].Result)
                {
                    _logger.Error($"Unable to updte folder with id {kvp.Key}");
                    // For now until we know why we get in this situation all we can
                    // do is mark them all to be not available
                    foreach (var item in kvp.Value)
                    {
                        if (item.IsAvailable)
                        {
                            HasNewWarnings = true;
                        }
                        item.IsAvailable = false;
                    }
                }
                else
                {
                    // All the items should have a parent, but just in case
                    // we found a way for parent to be null, check all
                    if (kvp.Value.FirstOrDefault(item => item.Node.Parent is IProjectFolderNode)?.Node.Parent is IProjectFolderNode folder)
                    {
                        // Indexes the refreshed children by id; ToDictionary throws if two
                        // children share an id.
                        var availableChildren = folder.ChildFiles.ToDictionary(x => x.Id);
                        foreach (var item in kvp.Value)
                        {
                            var available = availableChildren.ContainsKey(item.Id);
                            if (!available && item.IsAvailable)
                            {
                                HasNewWarnings = true;
                            }
                            else if (available && !item.IsAvailable)
                            {
                                _logger.Info("File that was not available became available and will be included in documents to drawings");
                            }
                            // Availability is reassigned in both directions, so a file that
                            // reappears loses its NotAvailable flag.
                            item.IsAvailable = available;

                            if (item.IsAvailable && !item.IsOverDocLimit && !item.IsOverFolderLimit)
                            {
                                // A null child entry yields -1. A changed revision is only logged,
                                // and the node captured when the item was created is still
                                // returned.
                                var revisionId = availableChildren[item.Id]?.ProjectFile.Info.RevisionID ?? -1;
                                if (item.RevisionID != revisionId)
                                {
                                    _logger.Warn($"File with id {item.Id} was updated from revision {item.RevisionID} to {revisionId}");
                                }
                                result.Add(item.Node);
                            }
                        }
                    }
                }
            }

            // Recounted because the availability flags above may have changed.
            UpdateWarningMessage();
            return result;
        }

        public Dictionary<int, int> GetDocRevisionIDs()
        {
            // Maps file id to the revision captured when the item was created; ToDictionary throws
            // if two items share an id.
            return _items.ToDictionary(x => x.Id, x => x.RevisionID);
        }

        /// <summary>
        /// Returns true only when the node is a folder whose first-time expansion completes. A
        /// non-folder parent or a ProjectDoesNotContainFileException gives false, and other
        /// exceptions reach the caller.
        /// </summary>
        private async Task<bool> TryUpdateFolderContents(IProjectItemNode pItemNode)
        {
            var isUpdated = false;
            if (pItemNode is IProjectFolderNode folderNode)
            {
                try
                {
                    await folderNode.ExpandFolderFirstTime();
                    isUpdated = true;
                }
                catch (ProjectDoesNotContainFileException)
                {
                    // Ignored; the folder is reported as not updated.
                }
            }

            return isUpdated;
        }

        private void AddDocuments(IEnumerable<IProjectFileNode> pNodes)
        {
            var replaced = false;
            using (_items.SuspendNotification())
            {
                foreach (var node in pNodes)
                {
                    var item = new ProjectFileNodeItem(node);
                    // An item whose key is already listed is replaced only when its path or
                    // revision differs. A re-selection with the same path and revision is ignored
                    // and leaves the counts unchanged.
                    if (!_items.Contains(item))
                    {
                        AddDocument(item);
                    }
                    else
                    {
                        var existing = _items[item.Key];
                        if (!string.Equals(existing.DocPath, item.DocPath) || existing.RevisionID != item.RevisionID)
                        {
                            RemoveDocument(existing);
                            AddDocument(item);
                            replaced = true;
                        }
                    }
                }
            }

            // Warnings are only recounted when a cap is exceeded or an item was replaced, since
            // adding new items within the caps sets no flags.
            if (replaced || HasDocsOverLimit || HasFoldersOverLimit)
            {
                UpdateWarningMessage();
            }

            // Adding can reach the 5000 cap, and OK depends on the item and warning counts, so
            // both commands re-query their state.
            AddCommand.RaiseCanExecuteChanged();
            OkCommand.RaiseCanExecuteChanged();
        }

        private void RemoveDocuments(IEnumerable<ProjectFileNodeItem> pItems)
        {
            // Read before removal, because stale flags on the remaining items are possible only if
            // a cap was exceeded.
            var hadWarnings = HasDocsOverLimit || HasFoldersOverLimit;
            using (_items.SuspendNotification())
            {
                foreach (var item in pItems)
                {
                    RemoveDocument(item);
                }
            }

            if (hadWarnings)
            {
                RecountDocsAndFolders();
            }

            UpdateWarningMessage();
            AddCommand.RaiseCanExecuteChanged();
            OkCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Always adds the item, even over a cap; a cap only sets warning flags. The count goes up
        /// first, so the 5001st file sees HasDocsOverLimit as true. A folder joins
        /// _foldersOverLimit only when it is new and pushes the distinct count past 50, so the 51st
        /// folder and all of its later files are flagged, while files added to the first 50 folders
        /// never are.
        /// </summary>
        private void AddDocument(ProjectFileNodeItem pItem)
        {
            // Add the count even if we later have to remove it bc we are over the maximum
            _docsCount++;
            var folderId = pItem.FolderId;
            if (_foldersAll.TryGetValue(folderId, out var count))
            {
                _foldersAll[folderId] = count + 1;
            }
            else
            {
                _foldersAll[folderId] = 1;
                if (_foldersAll.Count > _foldersCountMax && !_foldersOverLimit.Contains(folderId))
                {
                    _foldersOverLimit.Add(folderId);
                }
            }

            pItem.IsOverDocLimit = HasDocsOverLimit;
            pItem.IsOverFolderLimit = _foldersOverLimit.Contains(folderId);
            _items.Add(pItem);
        }

        /// <summary>
        /// Mirrors AddDocument but leaves the flags of other items alone. When a folder's last file
        /// goes, the folder leaves both the counts and the over-limit set; stale flags are cleared
        /// only by RecountDocsAndFolders.
        /// </summary>
        private void RemoveDocument(ProjectFileNodeItem pItem)
        {
            _docsCount--;
            var folderId = pItem.FolderId;
            if (_foldersAll.TryGetValue(folderId, out var count))
            {
                if (count > 1)
                {
                    _foldersAll[folderId] = count - 1;
                }
                else
                {
                    _foldersAll.Remove(folderId);
                    if (_foldersOverLimit.Contains(folderId))
                    {
                        _foldersOverLimit.Remove(folderId);
                    }
                }
            }

            _items.Remove(pItem);
        }

        /// <summary>
        /// Walks the items in list order, admits the first 50 distinct folders and removes each of
        /// them from _foldersOverLimit, and flags every item after the 5000th by position. It never
        /// adds a folder to the set. For example, after every file of one folder is removed from a
        /// list of 51 folders, the 51st folder is admitted and its files lose the folder flag.
        /// </summary>
        private void RecountDocsAndFolders()
        {
            var tempFolders = new HashSet<int>();
            var itemCount = 0;
            foreach (var item in _items)
            {
                itemCount++;
                if (!tempFolders.Contains(item.FolderId) && tempFolders.Count < _foldersCountMax)
                {
                    tempFolders.Add(item.FolderId);
                    if (_foldersOverLimit.Contains(item.FolderId))
                    {
                        _foldersOverLimit.Remove(item.FolderId);
                    }
                }

                item.IsOverDocLimit = itemCount > _docsCountMax;
                item.IsOverFolderLimit = _foldersOverLimit.Contains(item.FolderId);
            }
        }

        protected void OnSelectedObjectsChanged()
        {
            RemoveCommand.RaiseCanExecuteChanged();
        }

        protected bool OnAddCanExecute(object obj)
        {
            // Add is disabled once 5000 files are listed, but a batch chosen below that can still
            // push the list past the cap.
            return _docsCount < _docsCountMax;
        }

        protected void OnAddExecute(object obj)
        {
            // The selection dialog runs inside GoOnlineAndExecute; a cancelled dialog or an empty
            // selection leaves the list untouched.
            ProjectViewModel.GoOnlineAndExecute(() =>
            {
                var e = ProjectViewModel.SelectProjectDocumentsToDrawings();
                if (e.Result == BBDialogResult.OK && !e.FileNodes.IsNullOrEmpty())
                {
                    AddDocuments(e.FileNodes);
                }

                return _completedTask;
            });
        }

        protected virtual bool OnRemoveCanExecute(object obj)
        {
            return SelectedObjects.Any();
        }

        protected virtual void OnRemoveExecute(object obj)
        {
            var itemsToRemove = SelectedObjects
                .OfType<ProjectFileNodeItem>();
            RemoveDocuments(itemsToRemove);
        }

        protected override bool OnOkCanExecute(object arg)
        {
            // OK needs at least one item without a warning: with 3 items that are all flagged, 3 >
            // 3 is false and OK stays disabled.
            return _items.Count > WarningsCount;
        }

        private static readonly IReadOnlyList<object> _emptySelection = new object[0];

        private readonly IStudioLogger _logger;
        private readonly RangeObservableCollectionKeyed<ProjectFileNodeItem> _items = new RangeObservableCollectionKeyed<ProjectFileNodeItem>();
        private IReadOnlyList<object> _selectedObjects = _emptySelection;
        private int _warningsCount;
        /// <summary>
        /// Cap on distinct folders; the 51st folder and any later ones are flagged.
        /// </summary>
        private readonly int _foldersCountMax = 50;
        /// <summary>
        /// Cap on files; the 5001st file and any later ones are flagged.
        /// </summary>
        private readonly int _docsCountMax = 5000;
        // Count of all docs
        private int _docsCount;
        // Dictionaries of count of files per folder
        private readonly Dictionary<int, int> _foldersAll;
        /// <summary>
        /// Holds folders whose first file arrived after 50 distinct folders already existed; their
        /// files carry the folder-limit flag until removal or a recount clears them.
        /// </summary>
        private readonly HashSet<int> _foldersOverLimit;

        /// <summary>
        /// Wraps one project file node with the id, revision, parent folder id and path read at
        /// construction, plus the warning flags that the owning view model sets.
        /// </summary>
        public class ProjectFileNodeItem : ViewModel, IKeyed
        {
            /// <summary>
            /// The bits combine, so one item can carry several warnings at once.
            /// </summary>
            [Flags]
            private enum WarningFlags
            {
                None = 0,
                DocumentLimit = 1,
                FolderLimit = 1 << 1,
                NotAvailable = 1 << 2
            }

            public ProjectFileNodeItem(IProjectFileNode pNode)
            {
                // The values read here stay fixed for the item's lifetime, so a later revision of
                // the file does not change RevisionID.
                Node = pNode ?? throw new ArgumentNullException(nameof(pNode));
                Id = Node.ProjectFile.Info.Id.Value;
                RevisionID = Node.ProjectFile.Info.RevisionID;
                FolderId = Node.ProjectFile.Info.ParentFolderId.Value;
                DocPath = Node.ProjectRelativePath;
                _flags = WarningFlags.None;
            }

            /// <summary>
            /// Built lazily from the file id and cached, so it equals Id as a string.
            /// </summary>
            public string Key => _key ?? (_key = Node.ProjectFile.Info.Id.Value.ToString());

            public IProjectFileNode Node { get; }

            public int Id { get; }

            public int RevisionID { get; }

            public int FolderId { get; }

            public string DocPath { get; }

            public bool HasWarnings => _flags != WarningFlags.None;

            public INotifyTask<string> ToolTip
            {
                get
                {
                    if (_toolTip == null)
                    {
                        // Created on the first read and cached, so the history lookup runs at most
                        // once per item.
                        _toolTip = NotifyTask.Create(CreateToolTip(), null as string);
                    }

                    return _toolTip;
                }
            }

            public bool IsOverDocLimit
            {
                get => IsFlagSet(WarningFlags.DocumentLimit);
                set
                {
                    // The property, HasWarnings and WarningToolTip are announced only on a real
                    // change; the other two flag setters follow the same pattern.
                    if (value != IsOverDocLimit)
                    {
                        SetFlag(WarningFlags.DocumentLimit, value);
                        RaisePropertyChanged(nameof(IsOverDocLimit));
                        RaisePropertyChanged(nameof(HasWarnings));
                        RaisePropertyChanged(nameof(WarningToolTip));
                    }
                }
            }

            public bool IsOverFolderLimit
            {
                get => IsFlagSet(WarningFlags.FolderLimit);
                set
                {
                    if (value != IsOverFolderLimit)
                    {
                        SetFlag(WarningFlags.FolderLimit, value);
                        RaisePropertyChanged(nameof(IsOverFolderLimit));
                        RaisePropertyChanged(nameof(HasWarnings));
                        RaisePropertyChanged(nameof(WarningToolTip));
                    }
                }
            }

            public bool IsAvailable
            {
                // Stored inverted as NotAvailable so that a new item with no flags counts as
                // available.
                get => !IsFlagSet(WarningFlags.NotAvailable);
                set
                {
                    if (value != IsAvailable)
                    {
                        SetFlag(WarningFlags.NotAvailable, !value);
                        RaisePropertyChanged(nameof(IsAvailable));
                        RaisePropertyChanged(nameof(HasWarnings));
                        RaisePropertyChanged(nameof(WarningToolTip));
                    }
                }
            }

            /// <summary>
            /// Joins the active warnings one per line in a fixed order: unavailable, document
            /// limit, folder limit; empty when there are none.
            /// </summary>
            public string WarningToolTip
            {
                get
                {
                    if (!HasWarnings)
                    {
                        return string.Empty;
                    }

                    var sb = new StringBuilder();
                    if (!IsAvailable)
                    {
                        sb.Append(CoreLoc.Translated.StrDocumentWasMovedOrDeleted);
                    }

                    if (IsOverDocLimit)
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append(Environment.NewLine);
                        }
                        sb.Append(CoreLoc.Translated.StrFileExceedsAllowedLimit);
                    }

                    if (IsOverFolderLimit)
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append(Environment.NewLine);
                        }
                        sb.Append(CoreLoc.Translated.StrFolderExceedsAllowedLimit);
                    }

                    return sb.ToString();
                }
            }

            /// <summary>
            /// Fetches the file history on the thread pool and falls back to the path alone when
            /// there is no studio connection or the history is null. Otherwise it adds the
            /// last-modified time in the UI culture and the email of the last history entry.
            /// </summary>
            private async Task<string> CreateToolTip()
            {
                if (Node?.ProjectFile?.Connection is IStudioProjectConnection connection)
                {
                    var history = await Task.Run(() => connection.GetProjectItemHistory(Node.ProjectFile.Info.Id));
                    if (history != null)
                    {
                        var viewModel = new FileHistoryViewModel(history);
                        return $"{DocPath}{Environment.NewLine}" +
                            $"{CoreLoc.Translated.StrLastModifiedColon} {viewModel.LastModified?.ToString(CultureInfo.CurrentUICulture)}{Environment.NewLine}" +
                            $"{CoreLoc.Translated.StrModifiedBy} {history.LastOrDefault()?.UserEmail}";
                    }
                }

                return DocPath;
            }

            private bool IsFlagSet(WarningFlags pFlag)
            {
                // True only when every bit of pFlag is set.
                return (_flags & pFlag) == pFlag;
            }

            private void SetFlag(WarningFlags pFlag, bool pValue)
            {
                // Sets or clears only the bits of pFlag and leaves other warnings as they are.
                _flags = pValue ? _flags | pFlag : _flags & ~pFlag;
            }

            private string _key;
            private INotifyTask<string> _toolTip;
            private WarningFlags _flags;
        }
    }
}
