/*
 * Drives the studio panel's project browser. The top part is a sorted tree of the active project's
 * folders and files, or a placeholder panel when the project has no items, and below it is a
 * collapsible list of pending changes. Join builds a controller, subscribes to the project
 * context's hierarchy, file-state and pending-change events, and seeds the tree from the root
 * folder, which this code looks up as ID 0; Leave unsubscribes and clears it all, so the two must
 * be paired on the same active project. Handlers raised off the UI thread re-post themselves to
 * it, then patch the tree and an ID-to-node repository together and fold redraws into a delayed
 * rebuild. Mouse, key and context-menu actions pass a ProjectItemContextMenuPolicy check before
 * reaching controller calls, dialogs or workflows, and cut and copy fill an in-memory clipboard
 * that a later paste consumes and clears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Framework;
using Mirilix.Framework.DocComponents;
using Mirilix.Framework.Dialogs;
using DradeZa;
using DradeZa.Util;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Studio.Client.Utilities;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.FileManager;
using Mirilix.Windows.Tabs.Studio.Controllers;
using Mirilix.Windows.Tabs.Studio.Dialogs;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.Tabs.Studio.Projects.FileTransitions;
using Mirilix.Windows.Tabs.Studio.Services;
using Mirilix.Windows.Tabs.Studio.ContextMenus;
using Mirilix.Windows.Tabs.Studio.Workflows;
using Mirilix.Windows.Tabs.Studio.Views.Services;
using Mirilix.Windows.Tabs.Studio.Views.Components;
using Mirilix.Windows.Tabs.Studio.Views.Controls;

namespace Mirilix.Windows.Tabs.Studio.Views {
    using Redline = Mirilix.Framework.Redline;
    using CErrorCodes = Mirilix.Core.Utilities.Collaboration.CErrorCodes;
    using ProjectFileState = Mirilix.Studio.Client.ProjectFileState;
    using IProjectItemContextMenuPolicy = Mirilix.Windows.Tabs.Studio.ContextMenus.Abstractions.IProjectItemContextMenuPolicy;
    using IPendingChangesContextMenuPolicy = Mirilix.Windows.Tabs.Studio.ContextMenus.Abstractions.IPendingChangesContextMenuPolicy;
    using IProjectViewController = Mirilix.Windows.Tabs.Studio.Controllers.IProjectViewController;
    using ProjectViewController = Mirilix.Windows.Tabs.Studio.Controllers.ProjectViewController;
    using UpdatedProjectFileEventArgs = Mirilix.Studio.Client.UpdatedProjectFileEventArgs;
    /// <summary>
    /// Serves as the view context and also as the node repository and node factory for the tree.
    /// The repository part forwards to a private ProjectItemTLNodeRepository. The factory part
    /// builds ProjectItemTLNode instances bound to the current ProjectContext.
    /// </summary>
    public class ProjectViewContext
        : IProjectViewContext, IProjectItemTLNodeRepository, IProjectItemTLNodeFactory {

        #region Constants

        /// <summary>
        /// The hierarchy view compares these constants with KeyEventArgs.KeyData, which includes
        /// modifier bits. So Ctrl+C matches CopyShortCut but Ctrl+Shift+C matches nothing. The
        /// empty-project panel compares F5 with KeyCode instead, where modifiers are ignored.
        /// </summary>
        public const Keys CopyShortCut = Keys.Control | Keys.C;
        public const Keys CutShortCut = Keys.Control | Keys.X;
        public const Keys PasteShortCut = Keys.Control | Keys.V;
        public const Keys RenameShortCut = Keys.F2;
        public const Keys DeleteShortCut = Keys.Delete;
        public const Keys RefreshShortCut = Keys.F5;
        public const Keys OpenShortCut = Keys.Return;

        #endregion

        #region Fields

        /// <summary>
        /// Tail of the chain of delayed rebuilds that backgroundRebuild starts. It stays null until
        /// the first hierarchy change after construction, and backgroundRebuild only reads its
        /// status to decide whether to chain another rebuild.
        /// </summary>
        private Task backgroundTask;

        /// <summary>
        /// Sub-item last seen under the mouse in the hierarchy view. It lets MouseMove and
        /// MouseEnter send a MouseLeave to the old sub-item and a MouseEnter to the new one when
        /// the pointer crosses from node to node.
        /// </summary>
        private ATLSubItem currentSubItem;
        /// <summary>
        /// Same role as currentSubItem, but for the pending-changes view, so hover tracking in one
        /// view never disturbs the other.
        /// </summary>
        private ATLSubItem currentPendingChangesSubItem;

        /// <summary>
        /// Clipboard for copy and cut. Copy and Cut each empty whichever set was filled before
        /// filling their own, and paste clears the set it used. So at most one of the two holds
        /// items at a time.
        /// </summary>
        private HashSet<IStudioProjectItem> copiedItems;
        private HashSet<IStudioProjectItem> cutItems;

        private Panel hierarchyHeader;
        private Label projectID;
        private ProjectButton inviteButton;
        private TLView hierarchyView;
        private ContextMenuStrip clickContextMenu;
        private NewProjectPanel emptyProjectPanel;
        private ResizableCollapsePanel pendingChangesPanel;
        private TLView pendingChangesView;
        /// <summary>
        /// Maps project item IDs to tree nodes. The handlers in this class keep it in step with the
        /// tree: a node detached from its parent has its ID removed, and a newly attached node is
        /// added under its item ID.
        /// </summary>
        private readonly IProjectItemTLNodeRepository itemRepository;

        private StudioPanel studioPanel;

        /// <summary>
        /// True between the context menu's Opened and Closed events. While it is set, hierarchy
        /// left clicks, hover tooltips and double clicks in both views are ignored, so picking a
        /// menu entry does not also act on the node beneath it.
        /// </summary>
        private bool showingContextMenu;

        /// <summary>
        /// Assigned in Join and set to null in Leave. Refresh checks it for null, but most other
        /// methods call it directly, so they need a joined project.
        /// </summary>
        private IProjectViewController controller;

        #endregion

        #region Empty Project View

        /// <summary>
        /// Builds the placeholder shown for a project with no items. It reads StudioPanel.Font, so
        /// StudioPanel must be assigned before this runs, which the constructor does.
        /// </summary>
        protected void InitializeEmptyProjectView() {
            emptyProjectPanel = new NewProjectPanel(StudioPanel.Font);
            emptyProjectPanel.Dock = DockStyle.Fill;

            // FindFolderByID(0) is evaluated inside the lambda at click time, so each button acts
            // on the root of the project that is active when it is pressed, not when the panel was
            // built.
            emptyProjectPanel.MouseUpAddFileButtonEvent += (a, b) => UploadFiles(ProjectContext.FindFolderByID(0));
            emptyProjectPanel.MouseUpAddFolderButtonEvent += (a, b) => NewFolder(ProjectContext.FindFolderByID(0));
            emptyProjectPanel.MouseUpImportButtonEvent += (a, b) => UploadFolder(ProjectContext.FindFolderByID(0));
            // Only F5 is handled here, and it is compared by KeyCode, so F5 pressed with Ctrl or
            // Shift held also refreshes.
            emptyProjectPanel.KeyUp += (a, b) => {
                switch (b.KeyCode) {
                case RefreshShortCut:
                    Refresh();
                    break;
                }
            };
        }

        #endregion


        #region Hierarchy View

        /// <summary>
        /// Builds the header strip, which holds the project ID label and the invite button, and the
        /// tree view with its event wiring. Both read StudioPanel.Font, so this must run after
        /// StudioPanel is set.
        /// </summary>
        protected void InitializeHierarchyView() {
            hierarchyHeader = new Panel();
            hierarchyHeader.AutoSize = false;
            hierarchyHeader.Font = StudioPanel.Font;
            // The header height comes from the panel font's standard text height, and the label
            // and invite button derive their sizes from it. A font change therefore resizes the
            // whole header consistently.
            hierarchyHeader.Height = DrawingUtil.GetStandardTextHeight(StudioPanel.Font);
            hierarchyHeader.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            hierarchyHeader.BackColor = Color.Transparent;
            hierarchyHeader.Dock = DockStyle.Top;
            hierarchyHeader.Padding = new Padding(0, 0, 5, 0);

            projectID = new Label();
            projectID.Dock = DockStyle.Top;
            projectID.AutoSize = false;
            projectID.Height = hierarchyHeader.Height;
            projectID.TextAlign = ContentAlignment.TopLeft;
            projectID.Padding = new Padding(DrawingUtil.BUTTON_SPACER, 2, 0, 0);
            projectID.Font = StudioPanel.Font;

            inviteButton = new ProjectButton(Resources.StrInvite, StudioIcons.Invite, StudioIcons.Invite);
            inviteButton.Dock = DockStyle.Right;
            inviteButton.Size
            = new Size(hierarchyHeader.Height - 1 /* just in case so it doesn't stretch beyond the border */,
                hierarchyHeader.Height - 1);
            // The button shows only its icon. The text set in the constructor call is cleared
            // here.
            inviteButton.Text = string.Empty;
            inviteButton.FlatStyle = FlatStyle.Flat;
            inviteButton.BackColor = Color.Transparent;
            inviteButton.Click += InviteButton_Click;

            hierarchyHeader.Controls.Add(projectID);
            hierarchyHeader.Controls.Add(inviteButton);

            // The tree turns off its own right-click and tree selection behaviour. Right clicks
            // are handled in hierarchyView_MouseClick, which builds this class's context menus.
            hierarchyView = new TLView();
            hierarchyView.HighlightOnMouseOver = true;
            hierarchyView.Dock = DockStyle.Fill;
            hierarchyView.AllowTreeRightClick = false;
            hierarchyView.AllowTreeSelection = false;
            hierarchyView.AllowDrop = false;
            hierarchyView.GroupStyle = TLView.GroupStyleEnum.NONE;
            hierarchyView.ShowHeader = false;
            hierarchyView.ShowNodesWithNoChildren = true;
            hierarchyView.ShowTotals = false;
            // Sorting stays on for normal use. The batch handlers switch both sort flags off while
            // they insert or remove many nodes, then switch them back on before resuming rebuilds.
            hierarchyView.SortItems = true;
            hierarchyView.SortChildren = true;
            // Children are ordered by m_oDocumentHierarchy_ChildrenSortComparison: folders before
            // files, folders by name, and files by extension first, then by name.
            hierarchyView.ChildrenSortComparison = m_oDocumentHierarchy_ChildrenSortComparison;
            hierarchyView.WordWrap = false;
            hierarchyView.UpdateUITheme();

            // The tree has a single column, so sub-item index 0 is the only one. That is why every
            // handler asks nodes for GetSubItem(0).
            hierarchyView.AddColumn(new TLColumn("Name", 150, true, true));
            hierarchyView.ActiveColumnIndex = 0;
            hierarchyView.OnHighlightNode += OnHighlightNode;
            hierarchyView.OnHighlightEmptySpace += hierarchyView_OnHighlightEmptySpace;
            hierarchyView.MouseHover += hierarchyView_MouseHover;
            hierarchyView.OnNodeCollapseChanged += hierarchyView_OnNodeCollapseChanged;
            hierarchyView.MouseClick += hierarchyView_MouseClick;
            hierarchyView.MouseDoubleClick += hierarchyView_MouseDoubleClick;
            hierarchyView.MouseEnter += hierarchyView_MouseEnter;
            hierarchyView.MouseLeave += hierarchyView_MouseLeave;
            hierarchyView.KeyDown += hierarchyView_KeyDown;
            hierarchyView.KeyUp += hierarchyView_KeyUp;
            hierarchyView.OnBeforeMouseWheel += hierarchyView_OnBeforeMouseWheel;
            hierarchyView.MouseMove += hierarchyView_MouseMove;
        }


        /// <summary>
        /// Compares two tree rows through the nodes that own their sub-items. Both nodes must be
        /// ProjectItemTLNode. Names are lowercased, so ordering ignores case, and then compared
        /// with FileSort.CompareNatural.
        /// </summary>
        protected int m_oDocumentHierarchy_ChildrenSortComparison(ATLSubItem arg1, ATLSubItem arg2) {
            var node1 = arg1.Parent as ProjectItemTLNode;
            var node2 = arg2.Parent as ProjectItemTLNode;

            if (node1.Tag is IStudioProjectFile && node2.Tag is IStudioProjectFile) {
                var file1 = node1.Tag as IStudioProjectFile;
                var file2 = node2.Tag as IStudioProjectFile;

                var n1 = Path.GetFileNameWithoutExtension(file1.Name);
                var n2 = Path.GetFileNameWithoutExtension(file2.Name);

                var e1 = Path.GetExtension(file1.Name);
                var e2 = Path.GetExtension(file2.Name);

                n1 = n1.ToLower();
                n2 = n2.ToLower();

                e1 = e1.ToLower();
                e2 = e2.ToLower();

                // Extension is the primary key and the base name breaks ties. For example, "b.pdf"
                // sorts before "a.txt" because ".pdf" precedes ".txt", while "B.pdf" and "a.pdf"
                // fall back to comparing "b" with "a".
                int result = FileSort.CompareNatural(e1, e2);

                if (result == 0) {
                    result = FileSort.CompareNatural(n1, n2);
                }

                return result;
            }
            else if (node1.Tag is IStudioProjectFolder && node2.Tag is IStudioProjectFolder) {
                var folder1 = node1.Tag as IStudioProjectFolder;
                var folder2 = node2.Tag as IStudioProjectFolder;

                // Folders compare by whole lowercased name. Path helpers are not used, so a dot in
                // a folder name is treated as part of the name.
                var n1 = folder1.Name.ToLower();
                var n2 = folder2.Name.ToLower();

                return FileSort.CompareNatural(n1, n2);
            }
            else if (node1.Tag is IStudioProjectFolder) {
                return -1;
            }

            return 1;
        }

        /// <summary>
        /// Invite flow: the dialog collects addresses and a message, then a ProjectInviteModel runs
        /// inside a modal BusyTaskView. A cancelled dialog does nothing.
        /// </summary>
        private void InviteButton_Click(object sender, EventArgs e) {
            using (var dialog = new DialogProjectInvite(StudioManager.Client)) {
                var result = dialog.ShowDialog(Mirilix.Framework.Redline.Core.DMSManager.ParentForm);
                if (result == DialogResult.OK) {

                    var model = new ProjectInviteModel(ProjectContext, dialog.EmailAddresses, dialog.Message);
                    using (var busyTaskView = new BusyTaskView(model)) {
                        // ShowDialog receives StudioConfig's ShowDialogDelay along with the parent
                        // form, and the model's outcome is read only after the busy view closes.
                        busyTaskView.ShowDialog(Mirilix.Framework.Redline.Core.DMSManager.ParentForm, StudioConfig.Instance.ShowDialogDelay);
                    }

                    // Success is judged across the whole batch. If any single invitation fails,
                    // the error message appears instead of the confirmation.
                    if (model.AllInvitationsSentSuccessfully) {
                        Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK, DialogMessage.DialogMessageEnum.Question, Resources.StrInvitationsHaveBeenSent, "ProjectInvitationDialogResponse");
                    }
                    else {
                        Redline.Core.DoErrorMessage(Resources.ErrStrSomeInvitationsCouldNotBeSent);
                    }
                }
            }
        }

        /// <summary>
        /// Places a batch of files under one parent folder. Each file's old node is detached first,
        /// so a file announced again moves instead of appearing twice.
        /// </summary>
        private void OnBatchAddedFileToHierarchy(object sender, BatchAddedFileToHierarchyEventArgs e) {
            // BeginInvoke returns at once, so the raising thread is not blocked. The handler then
            // runs again on the UI thread with the same sender and arguments, and this call
            // returns.
            if (Revu.Application.GetInvoker().InvokeRequired) {
                Revu.Application.GetInvoker().BeginInvoke(new EventHandler<BatchAddedFileToHierarchyEventArgs>(OnBatchAddedFileToHierarchy), sender, e);
                return;
            }

            // Rebuilds are suspended and sorting is switched off while nodes are inserted one by
            // one, so the view does not rebuild or resort after every AddChild.
            this.hierarchyView.SuspendRebuild();
            this.hierarchyView.SortItems = false;
            this.hierarchyView.SortChildren = false;
            // The parent is looked up once for the whole batch. If it is not in the repository,
            // the loop still detaches old nodes but adds no new ones.
            var parent = this.Find(e.Parent.ID);

            foreach (var file in e.AddedProjectFiles) {
                var previousNode = Find(file.ID);
                // A node whose Parent is null is left registered; only attached nodes are detached
                // and dropped from the repository here.
                if (previousNode != null) {
                    var previousParent = previousNode.Parent;
                    if (previousParent != null) {
                        previousParent.RemoveChild(previousNode);
                        this.Remove(file.ID);
                    }
                }

                if (parent != null) {
                    // The root (ID 0) is never collapsed by a batch. Any other parent is collapsed
                    // unless ShowByForce is set, so files added in the background do not expand
                    // folders unasked.
                    if (e.Parent.ID != 0) {
                        parent.Collapsed = !e.ShowByForce;
                    }

                    var newNode = this.CreateProjectFileNode(file);
                    parent.AddChild(newNode);
                    this.Add(file.ID, newNode);
                }
            }

            // Sorting is restored before ResumeRebuild, and backgroundRebuild then queues a full
            // rebuild 250 ms later, so nodes inserted unsorted end up in comparison order.
            this.hierarchyView.SortChildren = true;
            this.hierarchyView.SortItems = true;
            this.hierarchyView.ResumeRebuild();

            this.backgroundRebuild();

            // If the placeholder was showing because the project was empty, the first added file
            // switches the panel to the tree. Hide runs first so the placeholder is removed before
            // the tree is added.
            if (StudioPanel.Controls.Contains(emptyProjectPanel)) {
                Hide(); ShowHierarchyView();
            }
        }

        /// <summary>
        /// Combines bursts of hierarchy changes into delayed rebuilds. Example: a first event
        /// starts a task that sleeps 250 ms. A second event while it sleeps sees Running and chains
        /// one continuation. A third event sees that continuation still waiting, below Running, and
        /// adds nothing. So at most one rebuild waits behind the one in progress.
        /// </summary>
        private Task backgroundRebuild() {
            if (this.backgroundTask == null) {
                this.backgroundTask = Task.Run(delegate {
                    // The sleep runs on a pool thread. finishRebuild touches the TLView, so it is
                    // posted to the UI thread through the application invoker instead of being
                    // called here.
                    Thread.Sleep(250);
                    Revu.Application.GetInvoker().BeginInvoke(new System.Action(finishRebuild));
                });
            }
            else if (this.backgroundTask.Status >= TaskStatus.Running) {
                this.backgroundTask = this.backgroundTask.ContinueWith((t) => {
                    Thread.Sleep(250);
                    Revu.Application.GetInvoker().BeginInvoke(new System.Action(finishRebuild));
                });
            }

            return this.backgroundTask;
        }

        /// <summary>
        /// Edit-offline requests change no tree structure, so this handler only repaints the
        /// hierarchy.
        /// </summary>
        private void OnEditOfflineRequested(object sender, EditOfflineRequestedEventArgs e) {
            if (Revu.Application.GetInvoker().InvokeRequired) {
                Revu.Application.GetInvoker().BeginInvoke(new EventHandler<EditOfflineRequestedEventArgs>(OnEditOfflineRequested), sender, e);
                return;
            }
            this.hierarchyView.Invalidate();
        }

        /// <summary>
        /// Adds or moves one file. Unlike the batch handler, it takes the parent from the file's
        /// ParentFolderID and applies the collapse rule to the root as well.
        /// </summary>
        private void OnAddedFileToHierarchy(object sender, AddedFileToHierarchyEventArgs e) {
            if (Revu.Application.GetInvoker().InvokeRequired) {
                Revu.Application.GetInvoker().BeginInvoke(new EventHandler<AddedFileToHierarchyEventArgs>(OnAddedFileToHierarchy), sender, e);
                return;
            }

            var previousNode = Find(e.ProjectFile.ID);
            if (previousNode != null) {
                var previousParent = previousNode.Parent;
                if (previousParent != null) {
                    previousParent.RemoveChild(previousNode);
                    this.Remove(e.ProjectFile.ID);
                }
            }

            // If the parent folder has no node yet, the file is not shown. Its old node, if it had
            // one, has already been detached, so the file disappears until its folder is loaded.
            var parent = Find(e.ProjectFile.ParentFolderID);
            if (parent != null) {
                var newNode = this.CreateProjectFileNode(e.ProjectFile);
                parent.AddChild(newNode);
                // Collapsed is set after AddChild and is driven only by ShowByForce: true expands
                // the parent to reveal the new file, and false collapses it.
                parent.Collapsed = !e.ShowByForce;
                this.Add(e.ProjectFile.ID, newNode);
            }

            backgroundRebuild();

            if (StudioPanel.Controls.Contains(emptyProjectPanel)) {
                Hide(); ShowHierarchyView();
            }
        }

        /// <summary>
        /// Renames only repaint; this handler schedules no rebuild.
        /// </summary>
        private void OnProjectFileRenamed(object sender, RenamedFileEventArgs e) {
            if (Revu.Application.GetInvoker().InvokeRequired) {
                Revu.Application.GetInvoker().BeginInvoke(new EventHandler<RenamedFileEventArgs>(OnProjectFileRenamed), sender, e);
                return;
            }

            this.hierarchyView.Invalidate();
        }

        /// <summary>
        /// Removes many files under one suspended rebuild with sorting off, as in the batch add.
        /// IDs without a node are skipped.
        /// </summary>
        private void OnBatchProjectFileRemovedFromHierarchy(object sender, BatchRemovedFileFromHierarchyEventArgs e) {
            if (Revu.Application.GetInvoker().InvokeRequired) {
                Revu.Application.GetInvoker().BeginInvoke(new EventHandler<BatchRemovedFileFromHierarchyEventArgs>(OnBatchProjectFileRemovedFromHierarchy), sender, e);
                return;
            }

            this.hierarchyView.SuspendRebuild();
            this.hierarchyView.SortItems = false;
            this.hierarchyView.SortChildren = false;
            foreach (var file in e.DeletedProjectFiles) {
                var node = this.Find(file.ID);
                if (node == null) {
                    continue;
                }

                var parent = node.Parent;
                // A node with no parent stays in the repository; only attached nodes are detached
                // and forgotten.
                if (parent != null) {
                    parent.RemoveChild(node);
                    this.Remove(file.ID);
                }
            }

            this.hierarchyView.SortChildren = true;
            this.hierarchyView.SortItems = true;
            this.hierarchyView.ResumeRebuild();

            backgroundRebuild();

            // After the removals, an empty project swaps the tree for the placeholder, the reverse
            // of the swap the add handlers do.
            if (this.ProjectContext.IsEmpty()) {
                Hide(); ShowEmptyProjectView();
            }
        }

        /// <summary>
        /// Single-file counterpart of the batch removal: detach the node and forget its ID, queue a
        /// rebuild, then fall back to the placeholder if nothing is left.
        /// </summary>
        private void OnProjectFileRemovedFromHierarchy(object sender, RemovedFileFromHierarchyEventArgs e) {
            if (Revu.Application.GetInvoker().InvokeRequired) {
                Revu.Application.GetInvoker().BeginInvoke(new EventHandler<RemovedFileFromHierarchyEventArgs>(OnProjectFileRemovedFromHierarchy), sender, e);
                return;
            }

            //remove node from hierarchy
            var node = this.Find(e.ProjectFile.ID);
            if (node != null) {
                var parent = node.Parent;
                if (parent != null) {
                    parent.RemoveChild(node);
                    this.Remove(e.ProjectFile.ID);
                }
            }

            backgroundRebuild();

            if (this.ProjectContext.IsEmpty()) {
                Hide(); ShowEmptyProjectView();
            }
        }

        /// <summary>
        /// Batch folder removal. Only each folder's own node and ID are handled here; its
        /// children's nodes leave the tree along with the detached folder node.
        /// </summary>
        private void OnBatchProjectFolderRemovedFromHierarchy(object sender, BatchRemovedFolderFromHierarchyEventArgs e) {
            if (Revu.Application.GetInvoker().InvokeRequired) {
                Revu.Application.GetInvoker().BeginInvoke(new EventHandler<BatchRemovedFolderFromHierarchyEventArgs>(OnBatchProjectFolderRemovedFromHierarchy), sender, e);
                return;
            }

            this.hierarchyView.SuspendRebuild();
            this.hierarchyView.SortItems = false;
            this.hierarchyView.SortChildren = false;
            foreach (var folder in e.DeletedProjectFolders) {
                var node = this.Find(folder.ID);
                if (node == null) {
                    continue;
                }

                var parent = node.Parent;
                if (parent != null) {
                    parent.RemoveChild(node);
                    this.Remove(folder.ID);
                }
            }

            this.hierarchyView.SortChildren = true;
            this.hierarchyView.SortItems = true;
            this.hierarchyView.ResumeRebuild();


            backgroundRebuild();

            if (this.ProjectContext.IsEmpty()) {
                Hide(); ShowEmptyProjectView();
            }
        }

        /// <summary>
        /// Single-folder counterpart of the batch removal, with the same empty-project fallback.
        /// </summary>
        private void OnProjectFolderRemovedFromHierarchy(object sender, RemovedFolderFromHierarchyEventArgs e) {
            if (Revu.Application.GetInvoker().InvokeRequired) {
                Revu.Application.GetInvoker().BeginInvoke(new EventHandler<RemovedFolderFromHierarchyEventArgs>(OnProjectFolderRemovedFromHierarchy), sender, e);
                return;
            }

            //remove node from hierarchy
            var node = this.Find(e.ProjectFolder.ID);
            if (node != null) {
                var parent = node.Parent;
                if (parent != null) {
                    parent.RemoveChild(node);
                    this.Remove(e.ProjectFolder.ID);
                }
            }

            backgroundRebuild();

            if (this.ProjectContext.IsEmpty()) {
                Hide(); ShowEmptyProjectView();
            }
        }

        /// <summary>
        /// Folder renames only repaint, like file renames.
        /// </summary>
        private void OnProjectFolderRenamed(object sender, RenamedFolderEventArgs e) {
            if (Revu.Application.GetInvoker().InvokeRequired) {
                Revu.Application.GetInvoker().BeginInvoke(new EventHandler<RenamedFolderEventArgs>(OnProjectFolderRenamed), sender, e);
                return;
            }

            this.hierarchyView.Invalidate();
        }

        /// <summary>
        /// Adds or moves one folder using the same steps as OnAddedFileToHierarchy: detach any old
        /// node, attach a new folder node under ParentFolderID, apply ShowByForce to the parent,
        /// queue a rebuild, and leave the placeholder if it was showing.
        /// </summary>
        private void OnProjectFolderAddedToHierarchy(object sender, AddedFolderToHierarchyEventArgs e) {
            if (Revu.Application.GetInvoker().InvokeRequired) {
                Revu.Application.GetInvoker().BeginInvoke(new EventHandler<AddedFolderToHierarchyEventArgs>(OnProjectFolderAddedToHierarchy), sender, e);
                return;
            }

            var previousNode = Find(e.ProjectFolder.ID);
            if (previousNode != null) {
                var previousParent = previousNode.Parent;
                if (previousParent != null) {
                    previousParent.RemoveChild(previousNode);
                    this.Remove(e.ProjectFolder.ID);
                }
            }

            var parent = Find(e.ProjectFolder.ParentFolderID);
            if (parent != null) {
                var newNode = this.CreateProjectFolderNode(e.ProjectFolder);
                parent.AddChild(newNode);
                parent.Collapsed = !e.ShowByForce;
                this.Add(e.ProjectFolder.ID, newNode);
            }

            backgroundRebuild();

            if (StudioPanel.Controls.Contains(emptyProjectPanel)) {
                Hide(); ShowHierarchyView();
            }
        }

        /// <summary>
        /// Closing a project file changes no tree structure, so this handler only repaints.
        /// </summary>
        private void OnProjectFileClosed(object sender, ProjectFileClosedEventArgs e) {
            if (Revu.Application.GetInvoker().InvokeRequired) {
                Revu.Application.GetInvoker().BeginInvoke(new EventHandler<ProjectFileClosedEventArgs>(OnProjectFileClosed), sender, e);
                return;
            }

            this.hierarchyView.Invalidate();
        }

        /// <summary>
        /// Uses Invoke rather than BeginInvoke, so the raising thread blocks until the repaint has
        /// been requested on the UI thread.
        /// </summary>
        private void OnFinalizeProjectSessionFile(object sender, FinalizeProjectSessionFileEventArgs e) {
            if (Revu.Application.GetInvoker().InvokeRequired) {
                Revu.Application.GetInvoker().Invoke(new EventHandler<FinalizeProjectSessionFileEventArgs>(OnFinalizeProjectSessionFile), sender, e);
                return;
            }

            this.hierarchyView.Invalidate();
        }

        /// <summary>
        /// Invoke blocks the raising thread until the warning dialog is dismissed, so the operation
        /// that raised the event resumes only after the user has seen it. The
        /// "StudioMirroredCheckout" key is passed to DialogShowAgainManager with the message.
        /// </summary>
        private void OnDetectedMissingFileOnUploadStarted(object sender, DetectedMissingPendingChangeEventArgs e) {
            if (Revu.Application.GetInvoker().InvokeRequired) {
                Revu.Application.GetInvoker().Invoke(new EventHandler<DetectedMissingPendingChangeEventArgs>(OnDetectedMissingFileOnUploadStarted), sender, e);
                return;
            }

            Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK, 
                DialogMessage.DialogMessageEnum.Warn,
                String.Format(Resources.WarnStrTheFileXWasOriginallyCheckedOutOnADifferentMachine, e.ProjectFile.Name),
                "StudioMirroredCheckout"
            );

            this.hierarchyView.Invalidate();
        }
          
        /// <summary>
        /// The undo-checkout, send-to-session, check-out and check-in handlers that follow change
        /// no tree structure; each only marshals to the UI thread and repaints.
        /// </summary>
        private void OnProjectFileUndoCheckout(object sender, UndoCheckOutFileEventArgs e) {
            if (Revu.Application.GetInvoker().InvokeRequired) {
                Revu.Application.GetInvoker().BeginInvoke(new EventHandler<UndoCheckOutFileEventArgs>(OnProjectFileUndoCheckout), sender, e);
                return;
            }

            this.hierarchyView.Invalidate();
        }

        private void OnProjectFileSentToSession(object sender, SentFileToSessionEventArgs e) {
            if (Revu.Application.GetInvoker().InvokeRequired) {
                Revu.Application.GetInvoker().BeginInvoke(new EventHandler<SentFileToSessionEventArgs>(OnProjectFileSentToSession), sender, e);
                return;
            }

            this.hierarchyView.Invalidate();
        }

        private void OnProjectFileCheckedOut(object sender, CheckedOutFileEventArgs e) {
            if (Revu.Application.GetInvoker().InvokeRequired) {
                Revu.Application.GetInvoker().BeginInvoke(new EventHandler<CheckedOutFileEventArgs>(OnProjectFileCheckedOut), sender, e);
                return;
            }

            this.hierarchyView.Invalidate();
        }

        private void OnProjectFileCheckedIn(object sender, CheckedInFileEventArgs e) {
            if (Revu.Application.GetInvoker().InvokeRequired) {
                Revu.Application.GetInvoker().BeginInvoke(new EventHandler<CheckedInFileEventArgs>(OnProjectFileCheckedIn), sender, e);
                return;
            }

            this.hierarchyView.Invalidate();
        }

        /// <summary>
        /// Emulates per-sub-item enter, leave and move events for the tree, which only raises them
        /// for the whole control. Repainting is deferred to one Invalidate at the end, and only
        /// when something reported a change.
        /// </summary>
        private void hierarchyView_MouseMove(object sender, MouseEventArgs e) {
            bool refreshView = false;

            TLView.MouseNodePositionEnum position;
            var node = hierarchyView.FindNodeFromPoint(e.Location, out position);
            // ResizeZone means the pointer is on a column border. In that case hover tracking is
            // dropped instead of moved to a node.
            if (position != TLView.MouseNodePositionEnum.ResizeZone) {
                if (node != null) {
                    var subItem = node.GetSubItem(0);

                    // A different sub-item is under the pointer: the old one gets MouseLeave, the
                    // new one becomes current and gets MouseEnter. Moving over empty space leaves
                    // currentSubItem unchanged.
                    if (this.currentSubItem != subItem) {
                        refreshView = true;

                        // MouseLeave event
                        if (subItem != null) {
                            (this.currentSubItem as IATLSubItemMouseLeave)?.MouseLeave(sender, EventArgs.Empty);
                            this.currentSubItem = subItem;

                            // MouseEnter event
                            (this.currentSubItem as IATLSubItemMouseEnter)?.MouseEnter(sender, EventArgs.Empty);
                        }
                    }

                    if (this.currentSubItem != null) {
                        var mouseMoveSubItem = this.currentSubItem as IATLSubItemMouseMove;

                        // MouseMove event
                        if (mouseMoveSubItem != null) {
                            // A sub-item returns true from MouseMove when it needs a repaint, for
                            // example to redraw something hovered inside the node.
                            if (mouseMoveSubItem.MouseMove(sender, e)) {
                                refreshView = true;
                            }
                        }
                    }
                }
            }
            // Mouse is on the vertical border
            else if (this.currentSubItem != null) {
                // On the border the current sub-item gets MouseLeave and tracking is reset, so the
                // next node entered receives a fresh MouseEnter.
                refreshView = true;

                // MouseLeave event
                (this.currentSubItem as IATLSubItemMouseLeave)?.MouseLeave(sender, EventArgs.Empty);

                this.currentSubItem = null;
            }

            if (refreshView) {
                this.hierarchyView.Invalidate();
            }
        }

        /// <summary>
        /// A click here deselects the pending-changes list, so only one of the two views holds a
        /// selection at a time.
        /// </summary>
        private void hierarchyView_MouseClick(object sender, MouseEventArgs e) {
            this.pendingChangesView.SelectedNode = null;

            if (e.Button == MouseButtons.Right) {
                var clickNode = GetHierarchyNodeAtMousePosition();
                if (clickNode == null) {
                    var clickPoint = GetAdjustedMousePosition();
                    ShowClickContextMenuForEmptySpace(clickPoint);
                    return;
                }

                // The menu for a node opens at the node's bottom-left corner, not at the cursor.
                // The empty-space menu opens at the cursor.
                var standardPosition = clickNode.Rectangle.Location;
                standardPosition.Offset(0, clickNode.Rectangle.Height);

                ShowClickContextMenu(clickNode, standardPosition);
            }
            else if (e.Button == MouseButtons.Left) {
                // Prevent MouseClick from showing context menu
                if (ShowingContextMenu) {
                    return;
                }

                // A left click is passed to the sub-item's MouseDown, which lets the node handle
                // clicks on its own parts. The view itself takes no action.
                var clickNode = GetHierarchyNodeAtMousePosition();
                if (clickNode == null) {
                    return;
                }

                // Send the MouseClick event to the item section
                var mouseDownSubItem = clickNode.GetSubItem(0) as IATLSubItemMouseDown;
                if (mouseDownSubItem != null) {
                    mouseDownSubItem.MouseDown(this, e);
                }
            }
        }

        // Used to enforce smooth scrolling for TLView controls
        private bool hierarchyView_OnBeforeMouseWheel(object sender, MouseEventArgs e) {
            // Returns true to let the tree scroll itself when the cursor is over it. Otherwise the
            // wheel event is passed to Redline.Core.InputManager with the tree as target, and
            // false blocks the default handling.
            var pos = GetAdjustedMousePosition();
            if (this.hierarchyView.ClientRectangle.Contains(pos)) {
                return true;
            }

            Redline.Core.InputManager.MouseWheel(this.hierarchyView, e);

            // Do not let the MouseWheel event through
            return false;
        }

        /// <summary>
        /// Copy, cut, paste, rename, delete and open act on KeyDown; refresh waits for KeyUp in
        /// hierarchyView_KeyUp. Keys are compared with KeyData, modifiers included.
        /// </summary>
        private void hierarchyView_KeyDown(object sender, KeyEventArgs e) {
            switch (e.KeyData) {
            case RenameShortCut:
                RenameHierarchyItem();
                break;
            case OpenShortCut:
                OpenHierarchyFile();
                break;
            case DeleteShortCut:
                DeleteHierarchyItems();
                break;
            case CopyShortCut:
                CopyHierarchyView();
                break;
            case PasteShortCut:
                PasteHierarchyView();
                break;
            case CutShortCut:
                CutHierarchyView();
                break;
            }
        }

        private void hierarchyView_KeyUp(object sender, KeyEventArgs e) {
            switch (e.KeyData) {
            case RefreshShortCut:
                RefreshHierarchyView();
                break;
            }
        }

        private void RefreshHierarchyView() {
            this.Refresh();
        }

        /// <summary>
        /// Cut, copy and delete all take the Tags of the selected nodes as project items and act
        /// only if the policy approves that list.
        /// </summary>
        private void CutHierarchyView() {
            var policy = new ProjectItemContextMenuPolicy(ProjectContext);

            var selectedItems = hierarchyView.SelectedNodes;
            var validItems = selectedItems.Select(p => p.Tag as IStudioProjectItem).ToList();
            if (policy.Cut(validItems)) {
                this.Cut(validItems);
            }
        }

        /// <summary>
        /// Paste targets the node under the mouse, not the selection. A file resolves to its parent
        /// folder and a folder to itself. With the mouse over empty space nothing is pasted.
        /// </summary>
        private void PasteHierarchyView() {
            var tlNode = GetHierarchyNodeAtMousePosition();
            if (tlNode == null) {
                return;
            }

            IStudioProjectFolder parentFolder = null;
            var node = GetHierarchyNodeAtMousePosition().Tag as IStudioProjectItem;
            if (node is IStudioProjectFile) {
                parentFolder = ProjectContext.FindParentOf(node.ID);
            }
            else if (node is IStudioProjectFolder) {
                parentFolder = node as IStudioProjectFolder;
            }

            var policy = new ProjectItemContextMenuPolicy(ProjectContext);
            if (policy.Paste(this, parentFolder)) {
                this.Paste(parentFolder);
            }
        }

        private void CopyHierarchyView() {
            var policy = new ProjectItemContextMenuPolicy(ProjectContext);

            var selectedItems = hierarchyView.SelectedNodes;
            var validItems = selectedItems.Select(p => p.Tag as IStudioProjectItem).ToList();
            if (policy.Copy(validItems)) {
                this.Copy(validItems);
            }
        }

        private void DeleteHierarchyItems() {
            var policy = new ProjectItemContextMenuPolicy(ProjectContext);

            var selectedItems = hierarchyView.SelectedNodes;
            var validItems = selectedItems.Select(p => p.Tag as IStudioProjectItem).ToList();

            if (policy.Delete(validItems)) {
                this.DeleteItems(validItems);
            }
        }

        private void OpenHierarchyFile() {
            // Folders in the selection are entered first, which either loads their children or
            // toggles their expansion. Files are then opened together through the policy.
            for (int i = 0; i < hierarchyView.SelectedNodes.Count; i++) {
                var tlNode = hierarchyView.SelectedNodes[i];

                if (tlNode.Tag is IStudioProjectFolder) {
                    EnterProjectFolderTLNode(tlNode);
                }
            }

            var policy = new ProjectItemContextMenuPolicy(ProjectContext);

            //grab anything that's a file...
            var selectedItems = hierarchyView.SelectedNodes.Where(p => p.Tag is IStudioProjectFile).Select(p => p.Tag as IStudioProjectFile).ToList();
            // Only the file part of the selection is handed to the policy, so a selection of
            // folders alone passes an empty list.
            if (policy.Open(selectedItems)) {
                this.Open(selectedItems);
            }
        }

        private void RenameHierarchyItem() {
            var policy = new ProjectItemContextMenuPolicy(ProjectContext);

            var selectedItems = hierarchyView.SelectedNodes.ToList();
            // Rename needs exactly one selected node. A multi-selection or an empty one does
            // nothing.
            if (selectedItems.Count == 1) {
                var tlNode = selectedItems.FirstOrDefault() as ProjectItemTLNode;
                if (tlNode != null) { 
                    if (tlNode.Tag is IStudioProjectFile) {
                        var targetItem = tlNode.Tag as IStudioProjectFile;
                        if (policy.Rename(targetItem)) {
                            this.RenameFile(targetItem);
                        }
                    }
                    else if (tlNode.Tag is IStudioProjectFolder) {
                        var targetItem = tlNode.Tag as IStudioProjectFolder;
                        if (policy.Rename(targetItem)) {
                            this.RenameFolder(targetItem);
                        }
                    }
                }
            }
        }

        // Used to prevent mouse up events inside the list when hovering over the context menu
        private void clickContextMenu_Opened(object sender, EventArgs e) {
            // Cleared again in clickContextMenu_Closed. The pair brackets the time the menu is on
            // screen.
            ShowingContextMenu = true;
        }

        /// <summary>
        /// The sub-item gets the first chance to show its own tooltip. If it declines, a file node
        /// gets the built-in preview tooltip and, if needed, a checked-out-by tooltip.
        /// </summary>
        private void hierarchyView_MouseHover(object sender, EventArgs e) {
            if (ShowingContextMenu) {
                return;
            }

            var mousePos = GetAdjustedMousePosition();

            var node = GetHierarchyNodeAtMousePosition();
            if (node == null) {
                return;
            }

            // Let the children show their tool tip
            var subItem = node.GetSubItem(0) as IATLSubItemMouseHover;
            if (subItem != null && subItem.MouseHover(sender, e)) {
                return;
            }

            // If the child did not handle the event, then handle tool tip here
            if (node.Tag is IStudioProjectFile) {
                var targetfile = node.Tag as IStudioProjectFile;
                var nodeRect = node.Rectangle;

                // Bounds are set twice. First they are set in view coordinates for the mouse-over
                // check against the panel, then shifted down by the tree's Top so the tooltip is
                // placed in StudioPanel coordinates.
                node.BaseItem.UpdateBounds(nodeRect);
                node.BaseItem.CheckMouseOverChanged(this.StudioPanel, mousePos, 0);

                nodeRect.Offset(0, hierarchyView.Top);
                node.BaseItem.UpdateBounds(nodeRect);

                // The preview tooltip is shown only for PDFs whose project copy the file system
                // reports as ready.
                if (targetfile.IsPDF) {
                    var fileSystem = ProjectContext.GetFileSystem();
                    if (fileSystem.IsProjectCopyReady(targetfile)) {
                        node.BaseItem.ShowToolTip(this.StudioPanel, nodeRect.Location, 0, false);
                    }
                }

                // The lock tooltip appears only when another user holds the lock: LockOwner is
                // non-null, non-empty and differs from the signed-in user's email.
                if (targetfile.LockOwner != null && targetfile.LockOwner != "" && targetfile.LockOwner != StudioManager.Credentials.Email) {
                    ((IItemPreviewContainer)this.StudioPanel).ShowToolTip(Resources.StrCheckedOutBy + ' ' + targetfile.LockOwner, new Point(node.BaseItem.Bounds.X + 2, node.BaseItem.Bounds.Y + 22));
                }
            }
        }

        /// <summary>
        /// Double clicks go first to the sub-item's MouseDown. Only when it returns false does the
        /// node act: a file opens, and a folder is entered.
        /// </summary>
        private void hierarchyView_MouseDoubleClick(object sender, MouseEventArgs e) {
            // Do not process this event when right-clicking
            if (e.Button == MouseButtons.Right) {
                return;
            }

            // Prevent MouseClick from showing context menu
            if (ShowingContextMenu) {
                return;
            }

            var doubleClickNode = GetHierarchyNodeAtMousePosition();
            if (doubleClickNode == null) {
                return;
            }

            // Try to handle the action in the item class first
            bool handledByDefault = false;
            var mouseDownSubItem = doubleClickNode.GetSubItem(0) as IATLSubItemMouseDown;
            if (mouseDownSubItem != null) {
                handledByDefault = mouseDownSubItem.MouseDown(sender, e);
            }

            if (handledByDefault) {
                return;
            }

            // MouseDoubleClick
            if (doubleClickNode.Tag is IStudioProjectFile) {
                var targetFile = doubleClickNode.Tag as IStudioProjectFile;
                // Busy guards against opening the same file again while Open is still running. The
                // finally block clears the flag even if Open throws.
                if (!doubleClickNode.Busy) {
                    try {
                        doubleClickNode.Busy = true;
                        Open(targetFile);
                    }
                    finally {
                        doubleClickNode.Busy = false;
                    }
                }
            }
            else if (doubleClickNode.Tag is IStudioProjectFolder) {
                EnterProjectFolderTLNode(doubleClickNode);
            }
        }

        /// <summary>
        /// Method used to "enter" a folder item. Either by refreshing the folder, or just collapse / open.
        /// </summary>
        /// <param name="folderTLNode"></param>
        private void EnterProjectFolderTLNode(TLNode folderTLNode) {
            // Errors while loading a folder are reported through PDFUtil rather than thrown, and
            // the cursor is restored either way.
            if (!folderTLNode.Children.Any()) { // Refresh if there are no children
                var folder = folderTLNode.Tag as IStudioProjectFolder;
                try {
                    Revu.Application.RevuControl.WaitCursor();
                    Controller.RefreshFolder(folder);
                }
                catch(Exception error) {
                    PDFUtil.Report.Err(error);
                }
                finally {
                    Revu.Application.RevuControl.ResetCursorToDefault();
                }
            }
            else {
                // Once a folder has children, entering it only toggles expansion, with no server
                // round trip.
                folderTLNode.Collapsed = !folderTLNode.Collapsed;
            }
        }

        /// <summary>
        /// Syncs hover tracking when the pointer enters the tree over a node. MouseEnter is sent
        /// even if the node is already current, because a MouseLeave went out when the pointer
        /// left.
        /// </summary>
        private void hierarchyView_MouseEnter(object sender, EventArgs e) {
            var hoveredNode = GetHierarchyNodeAtMousePosition();
            if (hoveredNode != null) {
                var subItem = hoveredNode.GetSubItem(0);

                if (this.currentSubItem != subItem) {
                    (this.currentSubItem as IATLSubItemMouseLeave)?.MouseLeave(sender, e);
                    this.currentSubItem = subItem;
                }

                (this.currentSubItem as IATLSubItemMouseEnter)?.MouseEnter(sender, e);
            }
        }

        /// <summary>
        /// Sends MouseLeave and clears the highlight, but keeps currentSubItem, so
        /// hierarchyView_MouseEnter can tell whether the pointer came back to the same sub-item.
        /// </summary>
        private void hierarchyView_MouseLeave(object sender, EventArgs e) {
            (this.currentSubItem as IATLSubItemMouseLeave)?.MouseLeave(sender, e);

            this.hierarchyView.HighlightNode = null;
            this.hierarchyView.Invalidate();
        }

        /// <summary>
        /// Each of these resets calls FormsUtil.ResetMouseHover on the tree's handle and hides the
        /// panel's tooltip, so a tooltip from the previously highlighted node does not linger. The
        /// node argument is not read.
        /// </summary>
        private void ResetMouseHoverForFile(ProjectItemTLNode tlNode) {
            FormsUtil.ResetMouseHover(this.hierarchyView.Handle);
            StudioPanel.HideToolTip();
        }

        private void ResetMouseHoverForFolder(ProjectItemTLNode tlNode) {
            FormsUtil.ResetMouseHover(this.hierarchyView.Handle);
            StudioPanel.HideToolTip();
        }

        private void ResetMouseHover() {
            FormsUtil.ResetMouseHover(this.hierarchyView.Handle);
            StudioPanel.HideToolTip();
        }

        /// <summary>
        /// Expanding a folder reloads its contents through the controller. Collapsing does nothing,
        /// and errors are reported instead of thrown.
        /// </summary>
        private void hierarchyView_OnNodeCollapseChanged(TLNode tlNode) {
            // don't do anything if we are collapsed
            if (tlNode.Collapsed) {
                return;
            }

            var folder = tlNode.Tag as IStudioProjectFolder;
            try {
                Revu.Application.RevuControl.WaitCursor();
                Controller.RefreshFolder(folder);
            }
            catch(Exception error) {
                PDFUtil.Report.Err(error);
            }
            finally {
                Revu.Application.RevuControl.ResetCursorToDefault();
            }
        }

        /// <summary>
        /// Highlight changes on folder or file nodes reset hover and tooltips. Nodes whose Tag is
        /// neither are left alone.
        /// </summary>
        private void OnHighlightNode(TLNode tlNode) {
            if (tlNode.Tag is IStudioProjectFolder) {
                ResetMouseHoverForFolder(tlNode as ProjectItemTLNode);
            }
            else if (tlNode.Tag is IStudioProjectFile) {
                ResetMouseHoverForFile(tlNode as ProjectItemTLNode);
            }
        }

        private void hierarchyView_OnHighlightEmptySpace() {
            ResetMouseHover();
        }

        /// <summary>
        /// Converts the screen cursor to tree client coordinates. Handlers such as paste and hover
        /// use this instead of event coordinates because some of their events carry no position.
        /// </summary>
        private Point GetAdjustedMousePosition() {
            return hierarchyView.PointToClient(Cursor.Position);
        }

        private ProjectItemTLNode GetHierarchyNodeAtMousePosition() {
            var adjustedMousePosition = GetAdjustedMousePosition();
            return GetHierarchyNodeAtMousePosition(adjustedMousePosition);
        }

        /// <summary>
        /// The position enum is discarded, so a point on a column border still returns the node
        /// under it.
        /// </summary>
        private ProjectItemTLNode GetHierarchyNodeAtMousePosition(Point position) {
            TLView.MouseNodePositionEnum mousePosition;
            var node = hierarchyView.FindNodeFromPoint(position, out mousePosition) as ProjectItemTLNode;
            return node;
        }

        /// <summary>
        /// Builds the empty-space menu from ProjectContextMenuFactory. The old items are cleared
        /// first, so no entries linger from the previous menu.
        /// </summary>
        private void ShowClickContextMenuForEmptySpace(Point clickPoint) {
            try {
                Revu.Application.RevuControl.WaitCursor();
                IProjectItemContextMenuPolicy policy = new ProjectItemContextMenuPolicy(ProjectContext);
                IContextMenuFactory factory = new ProjectContextMenuFactory(policy, this, ProjectContext);
                clickContextMenu.Items.Clear();
                clickContextMenu.Items.AddRange(factory.GetContextMenu());
            }
            catch (Exception error) {
                PDFUtil.Report.Err(error);
            }
            finally {
                Revu.Application.RevuControl.ResetCursorToDefault();
            }

            // The menu is shown after the try block, so it still appears when building its items
            // failed and the error was only reported.
            clickContextMenu.Show(this.hierarchyView, clickPoint);
        }

        private void ShowClickContextMenu(ProjectItemTLNode clickNode, Point position) {
            try {
                Revu.Application.RevuControl.WaitCursor();
                // The menu acts on the whole selection. The clicked node only decides where the
                // menu appears.
                var selectedItems = hierarchyView.SelectedNodes.ToList().Select(p => p.Tag as IStudioProjectItem).ToList();

                // Refresh the info of files whose state may have changed on the server
                var validStates = new List<ProjectFileState>();
                // Selected files that are checked out or in a session get their info refreshed
                // before the menu is built, so the policy decides on current state rather than
                // cached state.
                validStates.Add(ProjectFileState.CheckedOut);
                validStates.Add(ProjectFileState.InSession);
                selectedItems.OfType<IStudioProjectFile>()
                             .Where(file => validStates.Contains(file.State))
                             .ToList()
                             .ForEach(UpdateProjectFileInfo);

                IProjectItemContextMenuPolicy policy = new ProjectItemContextMenuPolicy(ProjectContext);
                var factory = new ProjectItemContextMenuFactory(policy, this, ProjectContext, selectedItems);
                clickContextMenu.Items.Clear();
                clickContextMenu.Items.AddRange(factory.GetContextMenu());
            }
            catch (Exception error) {
                PDFUtil.Report.Err(error);
            }
            finally {
                Revu.Application.RevuControl.ResetCursorToDefault();
            }

            clickContextMenu.Show(this.hierarchyView, position);
        }

        #endregion

        public StudioPanel StudioPanel {
            get { return studioPanel; }
            private set { studioPanel = value; }
        }

        /// <summary>
        /// Reads StudioManager.Client.ActiveProject on every access. Leave therefore unsubscribes
        /// from whatever project is active at that moment, and must run before the active project
        /// changes.
        /// </summary>
        public IProjectContext ProjectContext {
            get { return StudioManager.Client.ActiveProject; }
        }

        /// <summary>
        /// Inviting needs an active project, server support for the ProjectInvite feature, and the
        /// user's Invite privilege; any false condition hides the button.
        /// </summary>
        private bool CanInvite => ProjectContext != null && ProjectContext.IsFeatureSupported(Feature.ProjectInvite) && ProjectContext.Privileges.Invite;

        public bool ShowingContextMenu {
            get { return showingContextMenu; }
            private set { showingContextMenu = value; }
        }

        /// <summary>
        /// Passes through to the pending-changes panel, so the caller can save and restore the
        /// split between the tree and the list.
        /// </summary>
        public float PendingChangesHeightFactorRelativeToParent {
            get { return pendingChangesPanel.HeightFactorRelativeToParent; }
            set { pendingChangesPanel.HeightFactorRelativeToParent = value; }
        }

        #region Constructor / Init

        /// <summary>
        /// Order matters here. StudioPanel is assigned before the views are initialised because
        /// they read its font, and the clipboard sets exist before anything can call Copy or Cut.
        /// </summary>
        public ProjectViewContext(StudioPanel pStudioPanel) {
            this.itemRepository = new ProjectItemTLNodeRepository();
            this.StudioPanel = pStudioPanel;
            this.ShowingContextMenu = false;
            copiedItems = new HashSet<IStudioProjectItem>();
            cutItems = new HashSet<IStudioProjectItem>();

            InitializeEmptyProjectView();

            clickContextMenu = FormsUtil.BuildContextMenu();
            ColorUtil.UpdateContextMenu(clickContextMenu);
            clickContextMenu.Opened += clickContextMenu_Opened;
            // The Opened and Closed handlers maintain ShowingContextMenu for the single shared
            // menu, which serves both the tree and the pending-changes list.
            clickContextMenu.Closed += clickContextMenu_Closed;

            InitializeHierarchyView();
            InitializePendingChangesView();

            Redline.Core.OnColorUpdate += RevuColorUpdated;
        }

        private void clickContextMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e) {
            ShowingContextMenu = false;
        }

        /// <summary>
        /// Reapplies theme colours when Redline reports a colour change: the label's fore colour,
        /// the shared menu, and both TLViews.
        /// </summary>
        private void RevuColorUpdated() {
            this.projectID.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;

            ColorUtil.UpdateContextMenu(this.clickContextMenu);
            this.hierarchyView.UpdateUITheme();
            this.pendingChangesView.UpdateUITheme();
        }

        #endregion

        #region Show / Hide

        /// <summary>
        /// Adds the header, placeholder and pending-changes panel, and re-posts itself if called
        /// off the UI thread. WinForms docks controls from back to front, so the bottom panel at
        /// the back docks first and the Fill placeholder brought to the front gets the leftover
        /// space.
        /// </summary>
        private void ShowEmptyProjectView() {
            if (StudioPanel.InvokeRequired) {
                StudioPanel.BeginInvoke(new Action(ShowEmptyProjectView));
                return;
            }

            StudioPanel.SuspendLayout();
            {
                StudioPanel.Controls.Add(hierarchyHeader);
                hierarchyHeader.BringToFront();

                StudioPanel.Controls.Add(emptyProjectPanel);
                StudioPanel.Controls.Add(pendingChangesPanel);
                emptyProjectPanel.BringToFront();
            }
            StudioPanel.ResumeLayout();
            StudioPanel.Focus();
        }

        /// <summary>
        /// Same layout as the placeholder view, but with the Fill tree brought to the front after
        /// the Top header, so it takes the space between the header and the bottom panel.
        /// </summary>
        private void ShowHierarchyView() {
            if (StudioPanel.InvokeRequired) {
                StudioPanel.BeginInvoke(new Action(ShowHierarchyView));
                return;
            }

            StudioPanel.SuspendLayout();
            {
                StudioPanel.Controls.Add(hierarchyHeader);
                hierarchyHeader.BringToFront();

                StudioPanel.Controls.Add(hierarchyView);
                hierarchyView.BringToFront();

                StudioPanel.Controls.Add(pendingChangesPanel);
            }
            StudioPanel.ResumeLayout();
            StudioPanel.Focus();
        }

        /// <summary>
        /// Chooses which layout to show from ProjectContext.IsEmpty(). The add and remove handlers
        /// later switch between the two layouts through Hide plus one of the Show methods.
        /// </summary>
        public void Show() {
            if(ProjectContext.IsEmpty()) {
                ShowEmptyProjectView();
            }
            else {
                ShowHierarchyView();
            }
        }

        /// <summary>
        /// Removes all four possible children, whichever are present, so Hide followed by either
        /// Show method never leaves the tree and the placeholder showing together.
        /// </summary>
        public void Hide() {
            if (StudioPanel.InvokeRequired) {
                StudioPanel.BeginInvoke(new Action(Hide));
                return;
            }

            StudioPanel.SuspendLayout();
            {
                StudioPanel.Controls.Remove(emptyProjectPanel);
                StudioPanel.Controls.Remove(hierarchyView);
                StudioPanel.Controls.Remove(hierarchyHeader);
                StudioPanel.Controls.Remove(pendingChangesPanel);
            }
            StudioPanel.ResumeLayout();
            StudioPanel.Focus();
        }

        #endregion

        #region ProjectView Methods

        /// <summary>
        /// Reader mode stops uploads with an upgrade message before any dialog opens. A chosen
        /// folder is uploaded into targetFolder by UploadProjectFolderModel under a dual progress
        /// view.
        /// </summary>
        public void UploadFolder(IStudioProjectFolder targetFolder) {
            if (Revu.Application.Reader) {
                Redline.Core.DoMessage(Resources.StrStudioUpgradeRequired);
                return;
            }

            using (var folderBrowser = new BBFolderBrowserDialog()) {
                folderBrowser.Description = Resources.StrSelectFolderToUpload;
                folderBrowser.ShowNewFolderButton = false;

                var result = folderBrowser.ShowDialog(Redline.Core.DMSManager.ParentForm);
                if (result == DialogResult.OK) {

                    var model = new UploadProjectFolderModel(ProjectContext, folderBrowser.SelectedPath, targetFolder);
                    using (var progressView = new DualProgressTaskView(model)) {
                        progressView.ShowDialog(Redline.Core.DMSManager.ParentForm);
                    }
                }
            }
        }

        /// <summary>
        /// Downloads a project folder into a local folder the user picks. The browser allows
        /// creating a new folder, unlike the upload browser.
        /// </summary>
        public void DownloadCopy(IStudioProjectFolder targetFolder) {
            using (var folderBrowser = new BBFolderBrowserDialog()) {
                folderBrowser.Description = Resources.StrPleaseSelectADownloadFolder;
                folderBrowser.ShowNewFolderButton = true;

                var result = folderBrowser.ShowDialog(Redline.Core.DMSManager.ParentForm);
                if (result == DialogResult.OK) {

                    var model = new DownloadProjectFolderCopyModel(ProjectContext, targetFolder, folderBrowser.SelectedPath);
                    using (var progressView = new DualProgressTaskView(model)) {
                        progressView.ShowDialog(Redline.Core.DMSManager.ParentForm);
                    }
                }
            }
        }

        /// <summary>
        /// Saves one file under a path from a save dialog, which prompts before overwriting. PDFs
        /// get ".pdf" as default extension and a PDF filter; other files get an all-files filter.
        /// </summary>
        public void DownloadCopy(IStudioProjectFile targetFile) {
            using (var saveDialog = new SaveFileDialog()) {
                saveDialog.AddExtension = true;
                saveDialog.ValidateNames = true;
                saveDialog.Title = Resources.StrSaveAs;
                saveDialog.OverwritePrompt = true;
                if (targetFile.IsPDF) {
                    saveDialog.DefaultExt = ".pdf";
                    saveDialog.Filter = Resources.StrPDFAndAllFilesFilter;
                }
                else {
                    saveDialog.Filter = Resources.StrAllFilesFilter;
                }

                saveDialog.FilterIndex = 0;
                saveDialog.FileName = targetFile.Name;

                if (saveDialog.ShowDialog(Redline.Core.DMSManager.ParentForm) == DialogResult.OK) {
                    var model = new DownloadProjectFileCopyModel(ProjectContext, targetFile, saveDialog.FileName);
                    using (var progressView = new ProgressTaskView(model)) {
                        progressView.ShowDialog(Redline.Core.DMSManager.ParentForm);
                    }
                }
            }
        }

        /// <summary>
        /// Asks for a folder name and creates it in targetFolder through the controller. The
        /// dialog's Tag holds the parent folder, and controller errors are shown as messages.
        /// </summary>
        public void NewFolder(IStudioProjectFolder targetFolder) {
            using (var nameTargetFolderDialog = new DialogSpecifyText(Resources.StrNewFolder, Resources.StrName, -1)) {
                nameTargetFolderDialog.Tag = targetFolder;
                nameTargetFolderDialog.ValidateInputEvent += Validations.ValidateFolderName;

                if (nameTargetFolderDialog.ShowDialog(Redline.Core.DMSManager.ParentForm) == DialogResult.OK) {
                    try {
                        Controller.AddFolderToFolder(nameTargetFolderDialog.InputText, targetFolder);
                    } catch(Exception error) {
                        Redline.Core.DoErrorMessage(error.Message);
                    }
                }

                // The validator is detached before the dialog is disposed, so no handler stays
                // attached to the dialog.
                nameTargetFolderDialog.ValidateInputEvent -= Validations.ValidateFolderName;
            }
        }

        /// <summary>
        /// Reloads every expanded folder that already has children, or only the root when none
        /// qualify. It then updates project info, queues a rebuild, and starts conflict detection.
        /// </summary>
        public void Refresh() {
            if (Revu.Application.GetInvoker().InvokeRequired) {
                // Invoke, not BeginInvoke, so a caller on another thread returns only after the
                // refresh has finished on the UI thread.
                Revu.Application.GetInvoker().Invoke(new Action(this.Refresh));
                return;
            }

            try {
                Revu.Application.RevuControl.WaitCursor();
                // Refreshes all nodes that should be expanded, or, the ones that we know are expanded
                var items
                    = hierarchyView.GetDepthFirstIteratorForManualNodes()
                                    .Where(p => p.Tag is IStudioProjectFolder)
                                    .Where(p => p.Collapsed == false && p.ChildCount > 0)
                                    .ToList();

                // Folders collected here are expanded and already have children. A collapsed
                // folder or one never loaded is not refreshed, which keeps the reload limited to
                // what the user can see.
                var folders = items.Select(p => p.Tag as IStudioProjectFolder).ToList();

                if (Controller != null) {
                    if (folders.Count() > 0) {
                        foreach (IStudioProjectFolder folder in folders) {
                            Controller.RefreshFolder(folder);
                        }
                    }
                    else {
                        Controller.RefreshRoot();
                    }

                    Controller.UpdateProjectInfo();

                    this.backgroundRebuild();
                }
            }
            catch (Exception error) {
                PDFUtil.Report.Err(error.ToString());
            }

            // Conflict detection sits in its own try block, so it still starts when the refresh
            // above failed. This finally block also clears the wait cursor that the first block
            // set.
            try {
                if (ProjectContext != null) {
                    ProjectContext.StartDetectingConflicts();
                }
            } catch (Exception e) {
                PDFUtil.Report.Err(e.ToString());
            } finally {
                // Regardless of success or failure, we try to reset the cursor
                Revu.Application.RevuControl.ResetCursorToDefault();
            }
        }

        /// <summary>
        /// Reader mode stops uploads with the same upgrade message as UploadFolder. The open dialog
        /// allows several files, all of which must exist.
        /// </summary>
        public void UploadFiles(IStudioProjectFolder targetFolder) {
            if (Revu.Application.Reader) {
                Redline.Core.DoMessage(Resources.StrStudioUpgradeRequired);
                return;
            }

            using (var openDialog = new OpenFileDialog()) {
                openDialog.Multiselect = true;
                openDialog.RestoreDirectory = true;
                openDialog.CheckFileExists = true;
                openDialog.CheckPathExists = true;
                openDialog.Filter = String.Format("{0}|{1}", Resources.StrAllFiles, Resources.StrFilterPDF);

                var result = openDialog.ShowDialog(Redline.Core.DMSManager.ParentForm);
                if (result == DialogResult.OK) {
                    var files = openDialog.FileNames.ToList();
                    var model = new UploadProjectFilesModel(ProjectContext, targetFolder, files);
                    // One file gets a single progress view; two or more get the dual view, which
                    // fits a per-file plus overall display.
                    if (openDialog.FileNames.Count() > 1) {
                        using (var progressView = new DualProgressTaskView(model)) {
                            progressView.ShowDialog(Redline.Core.DMSManager.ParentForm);
                        }
                    }
                    else {
                        using (var progressView = new ProgressTaskView(model)) {
                            progressView.ShowDialog(Redline.Core.DMSManager.ParentForm);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the rename dialog prefilled with the current name. The Tag holds the folder's
        /// parent, used during validation. An IOException from the controller becomes an
        /// access-denied message naming the folder.
        /// </summary>
        public void RenameFolder(IStudioProjectFolder targetFolder) {
            using (var nameTargetFolderDialog = new DialogSpecifyText(Resources.StrRename, Resources.StrName, -1)) {
                nameTargetFolderDialog.Tag = ProjectContext.FindParentOf(targetFolder.ID);
                nameTargetFolderDialog.InputText = targetFolder.Name;
                nameTargetFolderDialog.ValidateInputEvent += Validations.ValidateFolderName;

                if (nameTargetFolderDialog.ShowDialog(Redline.Core.DMSManager.ParentForm) == DialogResult.OK) {
                    try {
                        Revu.Application.RevuControl.WaitCursor();
                        Controller.RenameFolder(targetFolder, nameTargetFolderDialog.InputText);
                    }
                    catch(System.IO.IOException) {
                        Redline.Core.DoErrorMessage(string.Format(Resources.ErrAccessToFolderXIsDenied, targetFolder.Name));
                    }
                    catch(Exception error) {
                        Redline.Core.DoErrorMessage(error.Message);
                    }
                    finally {
                        Revu.Application.RevuControl.ResetCursorToDefault();
                    }
                }

                nameTargetFolderDialog.ValidateInputEvent -= Validations.ValidateFolderName;
            }
        }

        /// <summary>
        /// Asks Yes/No before deleting one folder. Only Yes reaches the controller, and its errors
        /// are shown as messages.
        /// </summary>
        public void DeleteFolder(IStudioProjectFolder targetFolder) {
            using (var confirmDeleteDialog = new DialogQuestion()) {
                confirmDeleteDialog.SetupQuestion(Resources.StrDeleteFilesAndFolders,
                    string.Format(Resources.StrAreYouSureYouWantToDelete, targetFolder.Name),
                    DialogQuestion.DialogQuestionEnum.Yes_No);

                if (confirmDeleteDialog.ShowDialog(Redline.Core.DMSManager.ParentForm) == DialogResult.Yes) {
                    try {
                        Controller.DeleteFolder(targetFolder);
                    } catch(Exception error) {
                        Redline.Core.DoErrorMessage(error.Message);
                    }
                }
            }
        }

        public void ShowProperties(IStudioProjectFolder targetFolder) {
            using (var dialog = new DialogProperties(targetFolder)) {
                dialog.ShowDialog(Redline.Core.DMSManager.ParentForm);
            }
        }

        /// <summary>
        /// The count in the confirmation comes from a list copied from targetFolders. That list,
        /// reversed from the given order, is what goes to Controller.DeleteFolders.
        /// </summary>
        public void DeleteFolder(IEnumerable<IStudioProjectFolder> targetFolders) {
            using (var confirmDeleteDialog = new DialogQuestion()) {
                var folders = targetFolders.ToList();
                folders.Reverse();
                confirmDeleteDialog.SetupQuestion(Resources.StrDeleteFilesAndFolders,
                    String.Format(Resources.StrAreYouSureYouWantToDeleteItems, folders.Count),
                    DialogQuestion.DialogQuestionEnum.Yes_No);

                if (confirmDeleteDialog.ShowDialog(Redline.Core.DMSManager.ParentForm) == DialogResult.Yes) {
                    try {
                        Controller.DeleteFolders(folders);
                    } catch(Exception error) {
                        Redline.Core.DoErrorMessage(error.Message);
                    }
                }
            }
        }

        /// <summary>
        /// targetItems is enumerated once for the count in the message and again by the controller,
        /// so a lazily built sequence is evaluated twice.
        /// </summary>
        public void DeleteItems(IEnumerable<IStudioProjectItem> targetItems) {
            using (var confirmDeleteDialog = new DialogQuestion()) {
                confirmDeleteDialog.SetupQuestion(Resources.StrDeleteFilesAndFolders,
                    String.Format(Resources.StrAreYouSureYouWantToDeleteItems, targetItems.Count()),
                    DialogQuestion.DialogQuestionEnum.Yes_No);

                if (confirmDeleteDialog.ShowDialog(Redline.Core.DMSManager.ParentForm) == DialogResult.Yes) {
                    try {
                        Controller.DeleteProjectItems(targetItems);
                    } catch(Exception error) {
                        Redline.Core.DoErrorMessage(error.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Each file action follows the same pattern: build a workflow, wrap it in
        /// SafeWorkflowContext, and Execute it on the calling thread. Opening also passes the
        /// DMSProjectsCheckoutOnOpen preference.
        /// </summary>
        public void Open(IStudioProjectFile targetFile) {
            IWorkflow workflow
                = new OpenFileWorkflow(StudioManager.Client.ActiveProject,
                                            targetFile, APreferences.Keg.DMSProjectsCheckoutOnOpen, null);
            workflow = new SafeWorkflowContext(workflow);
            workflow.Execute();
        }

        public void CheckOut(IStudioProjectFile targetFile) {
            IWorkflow workflow = new CheckoutWorkflow(ProjectContext, new IStudioProjectFile[] { targetFile });
            workflow = new SafeWorkflowContext(workflow);
            workflow.Execute();
        }

        /// <summary>
        /// Calls InputManager.SetDefaultInteraction before the check-in workflow runs; the bulk
        /// CheckIn and UpdateServerCopy do the same.
        /// </summary>
        public void CheckIn(IStudioProjectFile targetFile) {
            Redline.Core.InputManager.SetDefaultInteraction();
            IWorkflow workflow = new CheckinWorkflow(ProjectContext, targetFile, true, null, null);
            workflow = new SafeWorkflowContext(workflow);
            workflow.Execute();
        }

        public void JoinSession(IStudioProjectFile targetFile) {
            JoinSession(targetFile.SessionID);
        }

        /// <summary>
        /// Joins through StudioPanel when the client is in no session or in a different one. If
        /// already in this session, it just shows the session panel.
        /// </summary>
        public void JoinSession(string publicSessionID) {
            if(!StudioManager.Client.InSession) {
                StudioPanel.JoinSession(publicSessionID);
                return;
            }

            if(StudioManager.Client.ActiveSession.SessionID != publicSessionID) {
                StudioPanel.JoinSession(publicSessionID);
                return;
            }

            StudioPanel.ShowSessionPanel();
        }

        /// <summary>
        /// Project info is updated first so the policy check sees current state. If the policy
        /// refuses, error code 16000 is looked up and shown instead of the dialog; other errors are
        /// shown as messages.
        /// </summary>
        public void ShowCheckOutReview(IStudioProjectFolder targetFolder) {
            try {
                Controller.UpdateProjectInfo();

                var policy = new ProjectItemContextMenuPolicy(ProjectContext);
                if (!policy.ShowCheckOutReview(targetFolder)) {
                    Redline.Core.DoErrorMessage(CErrorCodes.Lookup(16000));
                }
                else {
                    using (var dialog = new DialogCheckoutReview(ProjectContext, targetFolder.ID)) {
                        dialog.ShowDialog(Redline.Core.DMSManager.ParentForm);
                    }
                }
            }
            catch (Exception error) {
                Redline.Core.DoErrorMessage(error.Message);
            }
        }

        /// <summary>
        /// Undo and revoke use the same workflow and differ only in the boolean passed to
        /// UndoCheckoutWorkflow: false here and true in RevokeCheckOut.
        /// </summary>
        public void UndoCheckOut(IStudioProjectFile targetFile) {
            IWorkflow workflow = new UndoCheckoutWorkflow(ProjectContext, false, new IStudioProjectFile[] { targetFile });
            workflow = new SafeWorkflowContext(workflow);
            workflow.Execute();
        }

        public void RevokeCheckOut(IStudioProjectFile targetFile) {
            IWorkflow workflow = new UndoCheckoutWorkflow(ProjectContext, true, new IStudioProjectFile[] { targetFile });
            workflow = new SafeWorkflowContext(workflow);
            workflow.Execute();
        }

        public void ReplaceFile(IStudioProjectFile targetFile) {
            IWorkflow workflow 
                = new ReplaceFileWorkflow(ProjectContext, targetFile);
            workflow = new SafeWorkflowContext(workflow);
            workflow.Execute();
        }

        /// <summary>
        /// File rename works like folder rename, but validates with ValidateFileName, and every
        /// controller error is shown as its own message.
        /// </summary>
        public void RenameFile(IStudioProjectFile targetFile) {
            using (var nameTargetFolderDialog = new DialogSpecifyText(Resources.StrRename, Resources.StrName, -1)) {
                nameTargetFolderDialog.Tag 
                    = ProjectContext.FindParentOf(targetFile.ID);
                nameTargetFolderDialog.ValidateInputEvent += Validations.ValidateFileName;
                nameTargetFolderDialog.InputText = targetFile.Name;

                if (nameTargetFolderDialog.ShowDialog(Redline.Core.DMSManager.ParentForm) == DialogResult.OK) {
                    try {
                        Revu.Application.RevuControl.WaitCursor();
                        Controller.RenameFile(targetFile, nameTargetFolderDialog.InputText);
                    }
                    catch(Exception error) {
                        Redline.Core.DoErrorMessage(error.Message);
                    }
                    finally {
                        Revu.Application.RevuControl.ResetCursorToDefault();
                    }
                }

                nameTargetFolderDialog.ValidateInputEvent -= Validations.ValidateFolderName;
            }
        }

        public void DeleteFile(IStudioProjectFile targetFile) {
            using (var confirmDeleteDialog = new DialogQuestion()) {
                confirmDeleteDialog.SetupQuestion(Resources.StrDeleteFilesAndFolders,
                    string.Format(Resources.StrAreYouSureYouWantToDelete, targetFile.Name),
                    DialogQuestion.DialogQuestionEnum.Yes_No);

                if (confirmDeleteDialog.ShowDialog(Redline.Core.DMSManager.ParentForm) == DialogResult.Yes) {
                    try {
                        Controller.DeleteFile(targetFile);
                    } catch(Exception error) {
                        Redline.Core.DoErrorMessage(error.Message);
                    }
                }
            }
        }
        /// <summary>
        /// A blank link from the first dialog is reported as permission denied. A usable link is
        /// passed to a second dialog that shows the result.
        /// </summary>
        public void ShowShareLink(IStudioProjectFile targetFile) {
            try {
                var dialog = new DialogProjectShareLink(targetFile);
                var dialogResult = dialog.ShowDialog();
                if (dialogResult == DialogResult.OK) {
                    var url = dialog.LinkURL;
                    if (String.IsNullOrWhiteSpace(url)) {
                        Redline.Core.DoErrorMessage(Resources.StrPermissionDenied);
                        return;
                    }

                    var dialog2 = new DialogProjectLinkResult(targetFile, url);
                    dialog2.ShowDialog();
                }
            }
            catch (Exception error) {
                Redline.Core.DoErrorMessage(error.Message);
            }
        }

        public void ShowHistory(IStudioProjectFile targetFile) {
            IWorkflow workflow 
            = new ShowVersionHistoryWorkflow(StudioManager.Client.ActiveProject, targetFile);
            workflow = new SafeWorkflowContext(workflow);
            workflow.Execute();
        }

        public void ShowProperties(IStudioProjectFile targetFile) {
            IWorkflow workflow 
                = new ShowPropertiesWorkflow(ProjectContext, targetFile);
            workflow = new SafeWorkflowContext(workflow);
            workflow.Execute();
        }

        /// <summary>
        /// The list versions of open, revert, open-project-copy, edit-offline and
        /// update-server-copy run one workflow per file. Check-out, bulk check-in, undo and discard
        /// build one workflow for the whole list.
        /// </summary>
        public void Open(IEnumerable<IStudioProjectFile> targetFiles) {
            foreach (var file in targetFiles) {
                Open(file);
            }
        }

        public void CheckOut(IEnumerable<IStudioProjectFile> targetFiles) {
            IWorkflow workflow 
                = new CheckoutWorkflow(ProjectContext, targetFiles.ToArray());
            workflow = new SafeWorkflowContext(workflow);
            workflow.Execute();
        }

        /// <summary>
        /// The bulk workflow needs the concrete Models.ProjectContext, so the active context is
        /// cast to that type.
        /// </summary>
        public void CheckIn(IEnumerable<IStudioProjectFile> targetFiles) {
            Redline.Core.InputManager.SetDefaultInteraction();
            IWorkflow workflow 
                = new BulkCheckinWorkflow(ProjectContext as Models.ProjectContext, targetFiles);
            workflow = new SafeWorkflowContext(workflow);
            workflow.Execute();
        }

        public void UndoCheckOut(IEnumerable<IStudioProjectFile> targetFiles) {
            IWorkflow workflow 
                = new UndoCheckoutWorkflow(ProjectContext, false, targetFiles.ToArray());
            workflow = new SafeWorkflowContext(workflow);
            workflow.Execute();
        }

        public void DeleteFile(IEnumerable<IStudioProjectFile> targetFiles) {
            using (var confirmDeleteDialog = new DialogQuestion()) {
                confirmDeleteDialog.SetupQuestion(Resources.StrDeleteFilesAndFolders,
                    String.Format(Resources.StrAreYouSureYouWantToDeleteItems, targetFiles.Count()),
                    DialogQuestion.DialogQuestionEnum.Yes_No);
                if (confirmDeleteDialog.ShowDialog(Redline.Core.DMSManager.ParentForm) == DialogResult.Yes) {
                    try {
                        Controller.DeleteFiles(targetFiles);
                    } catch(Exception error) {
                        Redline.Core.DoErrorMessage(error.Message);
                    }
                }
            }
        }

        /// <summary>
        /// The session name is limited to 60 characters by the dialog argument. Project info is
        /// refreshed before the policy decides whether the files may go to a new session.
        /// </summary>
        public void SendToNewSession(IEnumerable<IStudioProjectFile> targetFiles) {
            using (var dialog = new DialogSpecifyText(Resources.StrNewSession, Resources.StrName, 60)) {
                dialog.ValidateInputEvent += Validations.ValidateSessionName;

                if (dialog.ShowDialog(Redline.Core.DMSManager.ParentForm) == DialogResult.OK) {
                    Controller.UpdateProjectInfo();

                    var policy = new ProjectItemContextMenuPolicy(ProjectContext);
                    if (!policy.AddToNewSession(targetFiles)) {
                        Redline.Core.DoErrorMessage(CErrorCodes.Lookup(16000));
                        return;
                    }

                    // sessionID stays null if creating or joining the session throws. The error is
                    // shown and reported inside the progress callback, not rethrown.
                    string sessionID = null;
                    DialogStudioProgress.RunProgress(Resources.StrCreatingSession, false, delegate
                    {
                        try {
                            sessionID = ProjectContext.CreateSessionAndJoin(dialog.InputText);
                        }
                        catch(Exception error) {
                            Redline.Core.DoErrorMessage(error.Message);
                            PDFUtil.Report.Err(error);
                        }
                    },
                    2000.0);

                    // Files are sent only when the client reports being actively in the returned
                    // session, so a failed creation sends nothing.
                    if (StudioManager.Client.ActivelyInSession(sessionID)) {
                        SendToExistingSession(targetFiles, sessionID);
                    }
                }

                dialog.ValidateInputEvent -= Validations.ValidateSessionName;
            }
        }

        /// <summary>
        /// Sends each file separately, so one failure shows its message and the rest are still
        /// tried.
        /// </summary>
        public void SendToExistingSession(IEnumerable<IStudioProjectFile> targetFiles, string publicSessionID) {
            foreach (var targetFile in targetFiles) {
                SendToExistingSession(targetFile, publicSessionID);
            }
        }

        public void SendToExistingSession(IStudioProjectFile targetFile, string publicSessionID) {
            try {
                ProjectContext.CheckoutFileToSession(
                    targetFile, 
                    publicSessionID);
            }
            catch (StudioException errorException) {
                // Two server error codes get dedicated messages that name the file and the
                // session. Any other StudioException or general exception shows its own message.
                switch (errorException.ErrorCode) {
                    case 14000:
                        Redline.Core.DoErrorMessage(String.Format(Resources.ErrStrCannotSendXToSessionYBecauseADocumentWithTheSameNameIsAlreadyAPartOfTheSession, targetFile.Name, publicSessionID));
                        break;
                    case 22003:
                        Redline.Core.DoErrorMessage(String.Format(Resources.ErrStrCannotSendXToSessionYBecauseItIsCurrentlyCheckedOutToADifferentUser, targetFile.Name, publicSessionID));
                        break;
                    default:
                        Redline.Core.DoErrorMessage(errorException.Message);
                        break;
                }
            }
            catch (Exception err) {
                Redline.Core.DoErrorMessage(err.Message);
            }
        }

        /// <summary>
        /// Session data is copied into SessionDTOs for the listing dialog. Joining the picked
        /// session goes through JoinSession, and errors appear as plain messages.
        /// </summary>
        public void ShowSessions() {
            try {
                List<SessionDTO> sessions = ProjectContext.GetSessions()
                    .Select(s => new SessionDTO { Name = s.Name, PublicID = s.PublicID, OwnerEmail = s.OwnerEmail }).ToList();
                using (DialogSessionListing dialog = new DialogSessionListing(sessions)) {
                    if (dialog.ShowDialog(Redline.Core.DMSManager.ParentForm) == DialogResult.OK) {
                        SessionDTO selectedSession = dialog.SelectedSession;
                        JoinSession(selectedSession.PublicID);
                    }
                }
            } catch (Exception error) {
                Redline.Core.DoMessage(error.Message);
            }
        }

        /// <summary>
        /// Sets up the view for the active project. The order matters: a new controller and empty
        /// views and repository come first, then event subscriptions, then pending changes load,
        /// and only then is the tree seeded and refreshed.
        /// </summary>
        public void Join() {
            try {
                Revu.Application.RevuControl.WaitCursor();
                var model = new ProjectViewModel(ProjectContext);
                Controller = new ProjectViewController(model) as IProjectViewController;

                hierarchyView.ClearManualNodes(false);
                pendingChangesView.ClearManualNodes(false);

                // Clears the ID-to-node map. Nodes from a previous project are gone from the
                // views, and their IDs must not resolve any more.
                Reset();

                this.ProjectContext.EditOfflineRequestedEvent += OnEditOfflineRequested;
                this.ProjectContext.AddedFileToHierarchyEvent += OnAddedFileToHierarchy;
                this.ProjectContext.BatchAddedFileToHierarchyEvent += OnBatchAddedFileToHierarchy;
                this.ProjectContext.RenamedFileEvent += OnProjectFileRenamed;
                this.ProjectContext.RemovedFileFromHierarchyEvent += OnProjectFileRemovedFromHierarchy;
                this.ProjectContext.BatchRemovedFileFromHierarchyEvent += OnBatchProjectFileRemovedFromHierarchy;
                this.ProjectContext.AddedFolderToHierarchyEvent += OnProjectFolderAddedToHierarchy;
                this.ProjectContext.RenamedFolderEvent += OnProjectFolderRenamed;
                this.ProjectContext.RemovedFolderFromHierarchyEvent += OnProjectFolderRemovedFromHierarchy;
                this.ProjectContext.BatchRemovedFolderFromHierarchyEvent += OnBatchProjectFolderRemovedFromHierarchy;
                this.ProjectContext.CheckedInFileEvent += OnProjectFileCheckedIn;
                this.ProjectContext.CheckedOutFileEvent += OnProjectFileCheckedOut;
                this.ProjectContext.SentFileToSessionEvent += OnProjectFileSentToSession;
                this.ProjectContext.UndoCheckOutFileEvent += OnProjectFileUndoCheckout;
                this.ProjectContext.DetectedMissingPendingChangeEvent += OnDetectedMissingFileOnUploadStarted;
                this.ProjectContext.FinalizeProjectSessionFileEvent += OnFinalizeProjectSessionFile;
                this.ProjectContext.ProjectFileClosedEvent += OnProjectFileClosed;

                this.ProjectContext.UpdatedProjectEvent += OnProjectUpdated;
                this.ProjectContext.UpdatedProjectFileEvent += OnProjectFileUpdated;
                this.ProjectContext.BatchUpdatedProjectFileEvent += OnBatchUpdatedProjectFileEvent;
                this.ProjectContext.UpdatedProjectFolderEvent += OnProjectFolderUpdatedEvent;

                this.ProjectContext.PendingChangesService.PendingChangeCreatedEvent += OnPendingChangeCreatedEvent;
                this.ProjectContext.PendingChangesService.PendingChangeUpdatedEvent += OnPendingChangeUpdatedEvent;
                this.ProjectContext.PendingChangesService.PendingChangeDeletedEvent += OnPendingChangeDeletedEvent;
                // Loading comes after the three subscriptions, so any PendingChangeCreatedEvent
                // raised while loading is handled and adds its node to the list.
                this.ProjectContext.PendingChangesService.LoadPendingChanges();

                // Builds the root and its first level from data the context already holds. The
                // controller then updates project info and refreshes the root folder (ID 0) to
                // fill in the rest.
                InitializeHierarchyForNewProject();
                Controller.UpdateProjectInfo();
                Controller.RefreshFolder(ProjectContext.FindFolderByID(0));
            }
            finally {
                Revu.Application.RevuControl.ResetCursorToDefault();
            }
        }

        /// <summary>
        /// Mirror of Join. Every handler added there is removed here from the same ProjectContext,
        /// and then the controller, both views and the clipboard are cleared. The repository is
        /// cleared on the next Join.
        /// </summary>
        public void Leave() {
            this.ProjectContext.EditOfflineRequestedEvent -= OnEditOfflineRequested;
            this.ProjectContext.AddedFileToHierarchyEvent -= OnAddedFileToHierarchy;
            this.ProjectContext.BatchAddedFileToHierarchyEvent -= OnBatchAddedFileToHierarchy;
            this.ProjectContext.RenamedFileEvent -= OnProjectFileRenamed;
            this.ProjectContext.RemovedFileFromHierarchyEvent -= OnProjectFileRemovedFromHierarchy;
            this.ProjectContext.BatchRemovedFileFromHierarchyEvent -= OnBatchProjectFileRemovedFromHierarchy;
            this.ProjectContext.AddedFolderToHierarchyEvent -= OnProjectFolderAddedToHierarchy;
            this.ProjectContext.RenamedFolderEvent -= OnProjectFolderRenamed;
            this.ProjectContext.RemovedFolderFromHierarchyEvent -= OnProjectFolderRemovedFromHierarchy;
            this.ProjectContext.BatchRemovedFolderFromHierarchyEvent -= OnBatchProjectFolderRemovedFromHierarchy;
            this.ProjectContext.CheckedInFileEvent -= OnProjectFileCheckedIn;
            this.ProjectContext.CheckedOutFileEvent -= OnProjectFileCheckedOut;
            this.ProjectContext.SentFileToSessionEvent -= OnProjectFileSentToSession;
            this.ProjectContext.UndoCheckOutFileEvent -= OnProjectFileUndoCheckout;
            this.ProjectContext.DetectedMissingPendingChangeEvent -= OnDetectedMissingFileOnUploadStarted;
            this.ProjectContext.FinalizeProjectSessionFileEvent -= OnFinalizeProjectSessionFile;
            this.ProjectContext.ProjectFileClosedEvent -= OnProjectFileClosed;

            this.ProjectContext.UpdatedProjectEvent -= OnProjectUpdated;
            this.ProjectContext.BatchUpdatedProjectFileEvent -= OnBatchUpdatedProjectFileEvent;
            this.ProjectContext.UpdatedProjectFileEvent -= OnProjectFileUpdated;
            this.ProjectContext.UpdatedProjectFolderEvent -= OnProjectFolderUpdatedEvent;

            this.ProjectContext.PendingChangesService.PendingChangeCreatedEvent -= OnPendingChangeCreatedEvent;
            this.ProjectContext.PendingChangesService.PendingChangeUpdatedEvent -= OnPendingChangeUpdatedEvent;
            this.ProjectContext.PendingChangesService.PendingChangeDeletedEvent -= OnPendingChangeDeletedEvent;

            Controller = null;
            hierarchyView.Nodes.Clear();
            pendingChangesView.Nodes.Clear();
            copiedItems.Clear();
            cutItems.Clear();

            Hide();
        }

        public IProjectViewController Controller {
            get { return controller; }
            private set { controller = value; }
        }

        #endregion

        /// <summary>
        /// True while either clipboard set holds items; the cut and copy handlers keep at most one
        /// of the two filled.
        /// </summary>
        public bool ReadyToPaste {
            get { return copiedItems.Any() || cutItems.Any(); }
        }

        #region Copy / Cut / Paste Methods

        /// <summary>
        /// Returns true when the items should be refused and false when they may be used. An empty
        /// sequence returns true; otherwise the result is true when the items come from more than
        /// one parent folder. Copy and Cut return early on true, so only non-empty selections from
        /// a single folder fill the clipboard.
        /// </summary>
        private bool IsValid(IEnumerable<IStudioProjectItem> items) {
            bool isValid = true;
            isValid &= items.Any();
            if (!isValid) {
                return true;
            }

            var parentId = items.First().ParentFolderID;
            isValid &= items.All(p => p.ParentFolderID == parentId);

            return !isValid;
        }

        /// <summary>
        /// Sets the drawn state of the nodes for the given items and re-posts itself synchronously
        /// if called off the UI thread. The finally block repaints even if a lookup throws partway.
        /// </summary>
        private void UpdateListViewItemState(IEnumerable<IStudioProjectItem> targetItems, ProjectItemTLNode.States state) {
            if (Revu.Application.GetInvoker().InvokeRequired) {
                Revu.Application.GetInvoker().Invoke(new Action<IEnumerable<IStudioProjectItem>, ProjectItemTLNode.States>(UpdateListViewItemState), targetItems, state);
                return;
            }

            try {
                var items = hierarchyView.GetDepthFirstIteratorForManualNodes();
                foreach (var targetItem in targetItems) {
                    // Each target item is found by a linear search over a depth-first walk of the
                    // tree. Items with no node are skipped silently, and only file and folder
                    // sub-items take the state.
                    var tlNode
                        = items.FirstOrDefault(p => (p.Tag as IStudioProjectItem).ID == targetItem.ID);
                    if (tlNode != null) {
                        var item = tlNode.GetSubItem(0);

                        if (item is ProjectFileTLSubItem) {
                            var fileTLSubItem = item as ProjectFileTLSubItem;
                            fileTLSubItem.State = state;
                        }
                        else if (item is ProjectFolderTLSubItem) {
                            var folderTLSubItem = item as ProjectFolderTLSubItem;
                            folderTLSubItem.State = state;
                        }
                    }
                }
            }
            finally {
                this.hierarchyView.Invalidate();
            }
        }

        /// <summary>
        /// Clears the markers on the previous clipboard contents, empties that set, then stores the
        /// new items and marks them COPIED. Items already present are stored once, because the set
        /// ignores duplicates.
        /// </summary>
        public void Copy(IEnumerable<IStudioProjectItem> targetItems) {
            if (IsValid(targetItems)) {
                return;
            }

            if (copiedItems.Any()) {
                UpdateListViewItemState(copiedItems.ToList(), ProjectItemTLNode.States.NORMAL);
                copiedItems.Clear();
            }
            else if (cutItems.Any()) {
                UpdateListViewItemState(cutItems.ToList(), ProjectItemTLNode.States.NORMAL);
                cutItems.Clear();
            }

            copiedItems.UnionWith(targetItems);
            UpdateListViewItemState(copiedItems.ToList(), ProjectItemTLNode.States.COPIED);
        }

        /// <summary>
        /// Same steps as Copy, but fills cutItems and marks the nodes CUT, so a later paste moves
        /// the items instead of copying them.
        /// </summary>
        public void Cut(IEnumerable<IStudioProjectItem> targetItems) {
            if (IsValid(targetItems)) {
                return;
            }

            if (copiedItems.Any()) {
                UpdateListViewItemState(copiedItems.ToList(), ProjectItemTLNode.States.NORMAL);
                copiedItems.Clear();
            }
            else if (cutItems.Any()) {
                UpdateListViewItemState(cutItems.ToList(), ProjectItemTLNode.States.NORMAL);
                cutItems.Clear();
            }

            cutItems.UnionWith(targetItems);
            UpdateListViewItemState(cutItems.ToList(), ProjectItemTLNode.States.CUT);
        }

        /// <summary>
        /// Copied items win over cut items. With an empty clipboard, pasting does nothing.
        /// </summary>
        public void Paste(IStudioProjectFolder targetFolder) {
            if (copiedItems.Any()) {
                RoutePaste(targetFolder);
            }
            else if (cutItems.Any()) {
                RouteMove(targetFolder);
            }
        }

        /// <summary>
        /// A folder cannot be pasted into itself or into any folder below it. Both checks run
        /// before the copy model starts, and either one failing shows the subfolder error.
        /// </summary>
        private void RoutePaste(IStudioProjectFolder targetFolder) {
            try {
                var copiedFolders = copiedItems.OfType<IStudioProjectFolder>().ToList();
                var copiedFiles = copiedItems.OfType<IStudioProjectFile>().ToList();

                bool isValid = true;
                isValid = isValid && !copiedFolders.Any(p => p.ID == targetFolder.ID);
                isValid = isValid && !copiedFolders.Any(p => p.IsParentOf(targetFolder.ID));
                if (!isValid) {
                    Redline.Core.DoErrorMessage(Resources.StrTheDestinationFolderIsASubfolderOfTheSourceFolder);
                    return;
                }

                var model = new CopyProjectItemsModel(ProjectContext, copiedFiles, copiedFolders, targetFolder);
                using (var progressView = new ProgressTaskView(model)) {
                    progressView.ShowDialog(Redline.Core.DMSManager.ParentForm);
                }
            }
            finally {
                // The clipboard is cleared and its markers reset even when validation fails or the
                // copy throws, so each paste attempt uses up the copied set.
                UpdateListViewItemState(copiedItems.ToList(), ProjectItemTLNode.States.NORMAL);
                copiedItems.Clear();
            }
        }

        /// <summary>
        /// Before any move, checks that no cut folder contains the target, that no cut item's name
        /// already exists in the target, and that no folder is moved into itself. The first failure
        /// shows a message and cancels the whole move.
        /// </summary>
        private void RouteMove(IStudioProjectFolder pTargetFolder) {
            try {
                var cutFolders = cutItems.OfType<IStudioProjectFolder>().ToList();
                var cutFiles = cutItems.OfType<IStudioProjectFile>().ToList();

                bool isValid = true;
                isValid = isValid && !cutFolders.Any(p => p.IsParentOf(pTargetFolder.ID));
                if (!isValid) {
                    Redline.Core.DoErrorMessage(Resources.StrTheDestinationFolderIsASubfolderOfTheSourceFolder);
                    return;
                }

                foreach (var file in cutFiles) {
                    var canPaste = true;
                    // One name collision stops the whole batch. For example, cutting "a.pdf" and
                    // "b.pdf" into a folder that already holds "b.pdf" moves neither file.
                    canPaste = canPaste && !ProjectContext.HasItemWithName(pTargetFolder.ID, file.Name);
                    if (!canPaste) {
                        Redline.Core.DoErrorMessage(string.Format(Resources.ErrStrCannotMoveFileIntoFolder, file.Name, pTargetFolder.Name));
                        return;
                    }
                }

                foreach (var folder in cutFolders) {
                    var canPaste = true;
                    canPaste = canPaste && !ProjectContext.HasItemWithName(pTargetFolder.ID, folder.Name);
                    canPaste = canPaste && folder.ID != pTargetFolder.ID;
                    if (!canPaste) {
                        Redline.Core.DoErrorMessage(string.Format(Resources.ErrStrCannotMoveFolderIntoFolder, folder.Name, pTargetFolder.Name));
                        return;
                    }
                }

                var model = new MoveProjectItemsModel(ProjectContext, cutFiles, cutFolders, pTargetFolder);
                using (var progressView = new ProgressTaskView(model)) {
                    progressView.ShowDialog(Redline.Core.DMSManager.ParentForm);
                }
            }
            finally {
                // As with copy, the cut set is cleared and its markers reset whatever the outcome,
                // so a refused move also forgets the cut.
                UpdateListViewItemState(cutItems.ToList(), ProjectItemTLNode.States.NORMAL);
                cutItems.Clear();
            }
        }

        #endregion

        /// <summary>
        /// Save-as ends by repainting both views, because the workflow can change both the file's
        /// tree node and its pending-change entry.
        /// </summary>
        public void SaveAs(IStudioProjectFile targetFile) {
            IWorkflow workflow 
                = new SaveAsWorkflow(ProjectContext, targetFile);
            workflow = new SafeWorkflowContext(workflow);
            workflow.Execute();

            hierarchyView.Invalidate();
            pendingChangesView.Invalidate();
        }

        /// <summary>
        /// Opens a file's project copy through its own workflow. The list version below runs this
        /// once per file.
        /// </summary>
        public void OpenProjectCopy(IStudioProjectFile targetFile) {
            IWorkflow workflow 
                = new OpenProjectCopyFileWorkflow(ProjectContext, targetFile);
            workflow = new SafeWorkflowContext(workflow);
            workflow.Execute();
        }

        /// <summary>
        /// Edit-offline for one file. OnEditOfflineRequested repaints the tree when the context
        /// raises that event.
        /// </summary>
        public void EditOffline(IStudioProjectFile targetFile) {
            IWorkflow workflow 
                = new EditOfflineWorkflow(ProjectContext, targetFile);
            workflow = new SafeWorkflowContext(workflow);
            workflow.Execute();
        }

        /// <summary>
        /// Revert runs one workflow per file, while DiscardChanges wraps any number of files in a
        /// single workflow.
        /// </summary>
        public void RevertChanges(IStudioProjectFile targetFile) {
            IWorkflow workflow 
                = new RevertChangesWorkflow(ProjectContext, targetFile);
            workflow = new SafeWorkflowContext(workflow);
            workflow.Execute();
        }

        public void RevertChanges(IEnumerable<IStudioProjectFile> targetFiles) {
            foreach (var file in targetFiles) {
                RevertChanges(file);
            }
        }

        public void OpenProjectCopy(IEnumerable<IStudioProjectFile> targetFiles) {
            foreach (var file in targetFiles) {
                OpenProjectCopy(file);
            }
        }

        public void DiscardChanges(IEnumerable<IStudioProjectFile> targetFiles) {
            IWorkflow workflow 
                = new DiscardChangesWorkflow(ProjectContext, targetFiles.ToArray());
            workflow = new SafeWorkflowContext(workflow);
            workflow.Execute();
        }

        public void EditOffline(IEnumerable<IStudioProjectFile> targetFiles) {
            foreach (var file in targetFiles) {
                EditOffline(file);
            }
        }

        public void DiscardChanges(IStudioProjectFile targetFile) {
            IWorkflow workflow 
                = new DiscardChangesWorkflow(ProjectContext, new IStudioProjectFile[] { targetFile });
            workflow = new SafeWorkflowContext(workflow);
            workflow.Execute();
        }

        /// <summary>
        /// The invite button is hidden offline and in GODMODE. Online it shows when the server
        /// supports invites and the user holds the invite privilege. Any other mode leaves its
        /// visibility unchanged.
        /// </summary>
        public void HandleSignInEvent(StudioClientMode mode) {
            switch (mode) {
            case StudioClientMode.GODMODE:
            case StudioClientMode.OfflineMode:
                this.inviteButton.Visible = false;
                break;
            case StudioClientMode.OnlineMode:
                this.inviteButton.Visible = CanInvite;
                break;
            }

            // Every header element and both views are repainted after the mode change, whether or
            // not the button's visibility changed.
            this.hierarchyView.Invalidate();

            this.pendingChangesPanel.Invalidate();
            this.inviteButton.Invalidate();
            this.hierarchyHeader.Invalidate();
            this.projectID.Invalidate();
        }

        #region Pending Changes Methods


        public void UpdateServerCopy(IEnumerable<IStudioProjectFile> targetFiles) {
            foreach (var file in targetFiles) {
                UpdateServerCopy(file);
            }
        }

        /// <summary>
        /// Starts the workflow that updates a file's server copy, called once per file by the list
        /// version above.
        /// </summary>
        public void UpdateServerCopy(IStudioProjectFile targetFile) {
            Redline.Core.InputManager.SetDefaultInteraction();
            IWorkflow workflow 
                = new UpdateServerCopyWorkflow(ProjectContext, targetFile, true, string.Empty, false);
            workflow = new SafeWorkflowContext(workflow);
            workflow.Execute();
        }

        #endregion

        #region TLView Hierarchy Methods

        /// <summary>
        /// The file and folder factory methods both create a ProjectItemTLNode bound to the current
        /// ProjectContext. The caller must register it in the repository and attach it to a parent.
        /// </summary>
        public TLNode CreateProjectFileNode(IStudioProjectFile pTarget) {
            TLNode node 
                = new ProjectItemTLNode(ProjectContext, pTarget);
            return node;
        }

        public TLNode CreateProjectFolderNode(IStudioProjectFolder pTarget) {
            TLNode node 
                = new ProjectItemTLNode(ProjectContext, pTarget);
            return node;
        }

        /// <summary>
        /// A node of the project tree stands for the context's item with the same ID.
        /// </summary>
        public TLNode CreateProjectFileNode(Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents.IProjectFileNode pTarget) {
            // The node takes the file the context finds by ID, so it is bound to the context's own
            // item rather than to the view-model object passed in.
            return CreateProjectFileNode(ProjectContext.FindFileByID(pTarget.Id));
        }

        public TLNode CreateProjectFolderNode(Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents.IProjectFolderNode pTarget) {
            return CreateProjectFolderNode(ProjectContext.FindFolderByID(pTarget.Id));
        }

        /// <summary>
        /// Creates a node bound to the project itself, with no item;
        /// InitializeHierarchyForNewProject builds the root the same way.
        /// </summary>
        public TLNode CreateProjectNode() {
            TLNode node = new ProjectItemTLNode(ProjectContext);
            return node;
        }

        #endregion
        #region ProjectItemTLNodeRepository

        /// <summary>
        /// The repository members forward directly to itemRepository, so this class can be passed
        /// wherever an IProjectItemTLNodeRepository is expected.
        /// </summary>
        public void Reset() {
            this.itemRepository.Reset();
        }

        public void Add(int pId, TLNode pNode) {
            this.itemRepository.Add(pId, pNode);
        }

        public void Remove(int pId) {
            this.itemRepository.Remove(pId);
        }

        public TLNode Find(int pId) {
            return this.itemRepository.Find(pId);
        }

        /// <summary>
        /// Looks up several IDs in one call through the params array.
        /// </summary>
        public IEnumerable<TLNode> Find(params int[] pIds) {
            return this.itemRepository.Find(pIds);
        }

        public IEnumerable<TLNode> GetChildrenFor(int pId) {
            return this.itemRepository.GetChildrenFor(pId);
        }

        public IEnumerable<TLNode> DepthFirstTraversal(TLNode root) {
            return this.itemRepository.DepthFirstTraversal(root);
        }

        #endregion

        /// <summary>
        /// Target of the delayed rebuilds queued by backgroundRebuild. It always arrives on the UI
        /// thread through BeginInvoke, because it rebuilds the control.
        /// </summary>
        private void finishRebuild() {
            this.hierarchyView.Rebuild(true);
        }

        /// <summary>
        /// Updates the header when project data changes: the label shows the public project ID, and
        /// the invite button follows CanInvite again.
        /// </summary>
        private void OnProjectUpdated(object sender, UpdatedProjectEventArgs e) {
            if (Revu.Application.GetInvoker().InvokeRequired) {
                Revu.Application.GetInvoker().BeginInvoke(new EventHandler<UpdatedProjectEventArgs>(OnProjectUpdated), sender, e);
                return;
            }

            this.projectID.Text = string.Format("{0}: {1}", Resources.StrProjectID, ProjectContext.PublicID);
            this.inviteButton.Visible = CanInvite;
        }

        /// <summary>
        /// If the updated file is open, the matching document is found by comparing its project
        /// file ID with the event's file ID. That document's checkout state and tab are refreshed,
        /// then the tree is repainted.
        /// </summary>
        private void OnProjectFileUpdated(object sender, UpdatedProjectFileEventArgs e) {
            if (Revu.Application.GetInvoker().InvokeRequired) {
                Revu.Application.GetInvoker().BeginInvoke(new EventHandler<UpdatedProjectFileEventArgs>(OnProjectFileUpdated), sender, e);
                return;
            }

            if (e.ProjectFile.IsOpen) {
                var documents = Revu.Application.GetDocuments();
                var foundDocument = documents.Where(
                    p => p.DMSDocument != null && p.DMSDocument is DMSStudioProjectDocument
                        && (p.DMSDocument as DMSStudioProjectDocument).ProjectFile.Id == e.ProjectFile.ID)
                        .FirstOrDefault();
                if (foundDocument != null) {
                    var dmsDocument = foundDocument.DMSDocument as DMSStudioProjectDocument;
                    dmsDocument.RefreshCheckOutState();
                    Revu.Application.UpdateTabs(foundDocument);
                }
            }

            this.hierarchyView.Invalidate();
        }
        
        /// <summary>
        /// Refreshes one file's cached info from the server. ShowClickContextMenu calls it for
        /// checked-out or in-session files before building a menu.
        /// </summary>
        private void UpdateProjectFileInfo(IStudioProjectFile pFile) {
            ProjectContext.UpdateProjectFileInfo(pFile);
        }
            
        /// <summary>
        /// Batch form of OnProjectFileUpdated. The query over open documents is lazy, so the
        /// document list is filtered again for each updated file that is open.
        /// </summary>
        private void OnBatchUpdatedProjectFileEvent(object sender, BatchUpdatedProjectFileEventArgs e) {
            if (Revu.Application.GetInvoker().InvokeRequired) {
                Revu.Application.GetInvoker().BeginInvoke(new EventHandler<BatchUpdatedProjectFileEventArgs>(OnBatchUpdatedProjectFileEvent), sender, e);
                return;
            }

            var documents = Revu.Application.GetDocuments();
            var documentsWithDMSDocument =
                documents.Where(
                    p => p.DMSDocument != null && p.DMSDocument is DMSStudioProjectDocument);

            foreach (var file in e.UpdatedProjectFiles) {
                if (file.IsOpen) {
                    var foundDocument = documentsWithDMSDocument.Where(
                        p => (p.DMSDocument as DMSStudioProjectDocument).ProjectFile
                                .Id == file.ID).FirstOrDefault();
                    if (foundDocument != null) {
                        var dmsDocument = foundDocument.DMSDocument as DMSStudioProjectDocument;
                        dmsDocument.RefreshCheckOutState();
                        Revu.Application.UpdateTabs(foundDocument);
                    }
                }
            }

            this.hierarchyView.Invalidate();
        }

        /// <summary>
        /// Folder updates change no tree structure, so this handler only repaints.
        /// </summary>
        private void OnProjectFolderUpdatedEvent(object sender, UpdatedProjectFolderEventArgs e) {
            if (Revu.Application.GetInvoker().InvokeRequired) {
                Revu.Application.GetInvoker().BeginInvoke(new EventHandler<UpdatedProjectFolderEventArgs>(OnProjectFolderUpdatedEvent), sender, e);
                return;
            }

            this.hierarchyView.Invalidate();
        }

        /// <summary>
        /// Receives mouse moves from outside the tree and passes them on with the position
        /// converted to tree client coordinates. Buttons, clicks and wheel delta are kept.
        /// </summary>
        public void OnMouseMove(object sender, MouseEventArgs e) {
            var pos = GetAdjustedMousePosition();
            hierarchyView.DoMouseMove(this, new MouseEventArgs(e.Button, e.Clicks, pos.X, pos.Y, e.Delta));
        }

        /// <summary>
        /// The key handlers pass events straight to the tree, so the shortcuts in
        /// hierarchyView_KeyDown and KeyUp also work when the keys reach the panel first.
        /// </summary>
        public void OnKeyDown(object sender, KeyEventArgs e) {
            hierarchyView.DoKeyDown(sender, e);
        }

        public void OnKeyUp(object sender, KeyEventArgs e) {
            hierarchyView.DoKeyUp(sender, e);
        }

        public void OnKeyPress(object sender, KeyPressEventArgs e) {
            hierarchyView.DoKeyPress(sender, e);
        }

        /// <summary>
        /// Sends the wheel to whichever view contains the cursor, focuses it, and converts the
        /// coordinates to that view's client space. Outside both views the wheel does nothing.
        /// </summary>
        public void DoMouseWheel(object sender, MouseEventArgs e) {
            var p = Cursor.Position;
            var q = this.hierarchyView.PointToClient(p);
            var r = this.pendingChangesView.PointToClient(p);
            if (this.hierarchyView.ClientRectangle.Contains(q)) {
                this.hierarchyView.Focus();
                hierarchyView.DoMouseWheel(this.hierarchyView, new MouseEventArgs(e.Button, e.Clicks, q.X, q.Y, e.Delta));
            }
            else if (this.pendingChangesView.ClientRectangle.Contains(r)) {
                this.pendingChangesView.Focus();
                this.pendingChangesView.DoMouseWheel(this.pendingChangesView, new MouseEventArgs(e.Button, e.Clicks, r.X, r.Y, e.Delta));
            }
        }

        #region Pending Changes


        /// <summary>
        /// The pending-changes list lives inside a resizable, collapsible panel docked at the
        /// bottom. Unlike the tree, it accepts drops and keeps nodes in insertion order.
        /// </summary>
        protected void InitializePendingChangesView() {
            this.pendingChangesPanel = new ResizableCollapsePanel();
            this.pendingChangesPanel.Text = Resources.StrPendingChanges;
            this.pendingChangesPanel.Dock = DockStyle.Bottom;

            this.pendingChangesView = new TLView();
            this.pendingChangesView.HighlightOnMouseOver = true;
            this.pendingChangesView.Dock = DockStyle.Fill;
            this.pendingChangesView.AllowTreeRightClick = false;
            this.pendingChangesView.AllowTreeSelection = false;
            this.pendingChangesView.AllowDrop = true;
            this.pendingChangesView.GroupStyle = TLView.GroupStyleEnum.NONE;
            this.pendingChangesView.ShowHeader = false;
            this.pendingChangesView.ShowNodesWithNoChildren = true;
            this.pendingChangesView.ShowTotals = false;
            // Sorting is off, so pending changes appear in the order OnPendingChangeCreatedEvent
            // added them.
            this.pendingChangesView.SortItems = false;
            this.pendingChangesView.SortChildren = false;
            this.pendingChangesView.WordWrap = false;
            this.pendingChangesView.UpdateUITheme();

            this.pendingChangesView.AddColumn(new TLColumn("Name", 150, true, true));
            this.pendingChangesView.ActiveColumnIndex = 0;
            this.pendingChangesView.KeyDown += pendingChanges_KeyDown;
            this.pendingChangesView.KeyUp += pendingChanges_KeyUp;
            this.pendingChangesView.MouseClick += pendingChanges_MouseClick;
            this.pendingChangesView.MouseDoubleClick += pendingChanges_MouseDoubleClick;
            this.pendingChangesView.MouseLeave += pendingChanges_MouseLeave;
            this.pendingChangesView.OnBeforeMouseWheel += PendingChangesView_OnBeforeMouseWheel;
            this.pendingChangesView.MouseMove += pendingChanges_MouseMove;
            this.pendingChangesView.MouseEnter += pendingChanges_MouseEnter;
            this.pendingChangesView.OnHighlightNode += pendingChanges_OnHighlightNode;
            this.pendingChangesView.MouseHover += pendingChanges_MouseHover;

            this.pendingChangesPanel.Controls.Add(this.pendingChangesView);
        }

        /// <summary>
        /// Only the sub-item gets a chance to show a tooltip here; the list has no fallback tooltip
        /// of its own.
        /// </summary>
        private void pendingChanges_MouseHover(object sender, EventArgs e) {
            var tlNode = GetPendingChangesNodeAtMousePosition();
            if (tlNode == null) {
                return;
            }

            var subItem = tlNode.GetSubItem(0) as IATLSubItemMouseHover;
            if (subItem != null) {
                subItem.MouseHover(sender, e);
            }
        }

        /// <summary>
        /// Each highlight change hides the list's tooltip and resets hover tracking on the list's
        /// handle, so a tooltip from the previous row does not linger.
        /// </summary>
        private void pendingChanges_OnHighlightNode(TLNode node) {
            this.pendingChangesView.HideToolTip();
            FormsUtil.ResetMouseHover(this.pendingChangesView.Handle);
        }
        
        /// <summary>
        /// Same enter, leave and move tracking as hierarchyView_MouseMove, but it keeps its own
        /// current sub-item and repaints only the pending-changes view.
        /// </summary>
        private void pendingChanges_MouseMove(object sender, MouseEventArgs e) {
            bool refreshView = false;

            TLView.MouseNodePositionEnum position;
            var node = pendingChangesView.FindNodeFromPoint(e.Location, out position);
            if (position != TLView.MouseNodePositionEnum.ResizeZone) {
                if (node != null) {
                    var subItem = node.GetSubItem(0);

                    if (this.currentPendingChangesSubItem != subItem) {
                        refreshView = true;

                        // MouseLeave event
                        if (subItem != null) {
                            (this.currentPendingChangesSubItem as IATLSubItemMouseLeave)?.MouseLeave(sender, EventArgs.Empty);
                            this.currentPendingChangesSubItem = subItem;

                            // MouseEnter event
                            (this.currentPendingChangesSubItem as IATLSubItemMouseEnter)?.MouseEnter(sender, EventArgs.Empty);
                        }
                    }

                    if (this.currentPendingChangesSubItem != null) {
                        var mouseMove = currentPendingChangesSubItem as IATLSubItemMouseMove;

                        // MouseMove event
                        if (mouseMove != null) {
                            if (mouseMove.MouseMove(sender, e)) {
                                refreshView = true;
                            }
                        }
                    }
                }
            }
            // Mouse is on the vertical border
            else if (this.currentPendingChangesSubItem != null) {
                refreshView = true;

                // MouseLeave event
                (this.currentPendingChangesSubItem as IATLSubItemMouseLeave)?.MouseLeave(sender, EventArgs.Empty);

                this.currentPendingChangesSubItem = null;
            }

            if (refreshView) {
                this.pendingChangesView.Invalidate();
            }
        }


        /// <summary>
        /// Syncs hover tracking when the pointer enters the list over a node, as
        /// hierarchyView_MouseEnter does for the tree.
        /// </summary>
        private void pendingChanges_MouseEnter(object sender, EventArgs e) {
            var node = GetPendingChangesNodeAtMousePosition();
            if (node != null) {
                var subItem = node.GetSubItem(0);

                if (this.currentPendingChangesSubItem != subItem) {
                    (this.currentPendingChangesSubItem as IATLSubItemMouseLeave)?.MouseLeave(sender, e);
                    this.currentPendingChangesSubItem = subItem;
                }

                (this.currentPendingChangesSubItem as IATLSubItemMouseEnter)?.MouseEnter(sender, e);
            }
        }

        private Point GetPendingChangesAdjustedMousePosition() {
            return pendingChangesView.PointToClient(Cursor.Position);
        }

        /// <summary>
        /// Returns null for rows that are not PendingChangesTLNode, as well as for empty space.
        /// </summary>
        private PendingChangesTLNode GetPendingChangesNodeAtMousePosition() {
            var adjustedMousePosition = GetPendingChangesAdjustedMousePosition();
            return GetPendingChangesNodeAtMousePosition(adjustedMousePosition);
        }

        private PendingChangesTLNode GetPendingChangesNodeAtMousePosition(Point position) {
            TLView.MouseNodePositionEnum mousePosition;
            var node = pendingChangesView.FindNodeFromPoint(position, out mousePosition) as PendingChangesTLNode;
            return node;
        }


        /// <summary>
        /// Returns true to let the list scroll itself when the cursor is over it. Otherwise the
        /// wheel is passed to InputManager, with the tree named as target.
        /// </summary>
        private bool PendingChangesView_OnBeforeMouseWheel(object sender, MouseEventArgs e) {
            var pos = GetPendingChangesAdjustedMousePosition();
            if (this.pendingChangesView.ClientRectangle.Contains(pos)) {
                return true;
            }

            Redline.Core.InputManager.MouseWheel(this.hierarchyView, e);

            // Do not let the MouseWheel event through
            return false;
        }

        /// <summary>
        /// Clears the list's highlight when the pointer leaves. Unlike the tree's handler, it sends
        /// no MouseLeave to the current sub-item.
        /// </summary>
        private void pendingChanges_MouseLeave(object sender, EventArgs e) {
            this.pendingChangesView.HighlightNode = null;
            this.pendingChangesView.Invalidate();
        }

        /// <summary>
        /// A click here deselects the tree. A right click builds a menu for the selected pending
        /// changes, opened at the cursor.
        /// </summary>
        private void pendingChanges_MouseClick(object sender, MouseEventArgs e) {
            this.hierarchyView.SelectedNode = null;

            if (e.Button == MouseButtons.Right) {
                var clickPoint = GetPendingChangesAdjustedMousePosition();

                try {
                    Revu.Application.RevuControl.WaitCursor();
                    // Selected rows are converted to their PendingChangeItem tags. The menu
                    // factory and its policy decide which actions those items allow.
                    var targetFiles = this.pendingChangesView.SelectedNodes.OfType<PendingChangesTLNode>()
                        .Select(p => p.GetTag<PendingChangeItem>())
                        .ToList();

                    IPendingChangesContextMenuPolicy policy = new PendingChangesContextMenuPolicy(ProjectContext);

                    IContextMenuFactory factory
                        = new PendingChangesContextMenuFactory(policy, this, ProjectContext, targetFiles);
                    clickContextMenu.Items.Clear();
                    clickContextMenu.Items.AddRange(factory.GetContextMenu());
                }
                finally {
                    Revu.Application.RevuControl.ResetCursorToDefault();
                    // The menu is shown inside the finally block, so it appears even when building
                    // its items throws. The exception then continues to propagate.
                    clickContextMenu.Show(this.pendingChangesView, clickPoint);
                }
            }
        }

        private void pendingChanges_KeyUp(object sender, KeyEventArgs e) {
        }

        private void pendingChanges_KeyDown(object sender, KeyEventArgs e) {
        }

        /// <summary>
        /// Double-clicking a row with children does nothing. A leaf row opens the project file that
        /// PendingChangesContextMenuFactory resolves for its pending change.
        /// </summary>
        private void pendingChanges_MouseDoubleClick(object sender, MouseEventArgs e) {
            // Do not process this event when right-clicking
            if (e.Button == MouseButtons.Right) {
                return;
            }

            // Prevent MouseClick from showing context menu
            if (ShowingContextMenu) {
                return;
            }

            var toNode = GetPendingChangesNodeAtMousePosition();
            if (toNode == null) {
                return;
            }

            if (toNode.Children.Any()) {
                return;
            }

            if (toNode.Tag is PendingChangeItem) {
                var pendingChange = toNode.Tag as PendingChangeItem;
                var targetFile = PendingChangesContextMenuFactory.GetProjectFileFor(pendingChange, ProjectContext);
                Open(targetFile);
            }
        }

        #endregion

        /// <summary>
        /// Removes the row whose pending-change ID matches the event and rebuilds the list, then
        /// repaints the tree. Only top-level rows of the list are searched.
        /// </summary>
        private void OnPendingChangeDeletedEvent(object sender, PendingChangeDeletedEventArgs e) {
            if (Revu.Application.GetInvoker().InvokeRequired) {
                Revu.Application.GetInvoker().BeginInvoke(new EventHandler<PendingChangeDeletedEventArgs>(OnPendingChangeDeletedEvent), sender, e);
                return;
            }

            var pendingChanges = pendingChangesView.Nodes.OfType<PendingChangesTLNode>();
            var found = pendingChanges.FirstOrDefault(p => p.GetTag<PendingChangeItem>().ID == e.PendingChangeItem.ID);

            if (found != null) {
                pendingChangesView.RemoveManualNode(found, true);
                pendingChangesView.Rebuild(true);

                this.hierarchyView.Invalidate();
            }
        }

        /// <summary>
        /// Swaps the matching row's item for the updated one. When the change reaches FINISHED, the
        /// open working copy is marked as the current published version and its DMS status
        /// refreshed.
        /// </summary>
        private void OnPendingChangeUpdatedEvent(object sender, PendingChangeUpdatedEventArgs e) {
            if (Revu.Application.GetInvoker().InvokeRequired) {
                Revu.Application.GetInvoker().BeginInvoke(new EventHandler<PendingChangeUpdatedEventArgs>(OnPendingChangeUpdatedEvent), sender, e);
                return;
            }

            var pendingChanges = this.pendingChangesView.Nodes.OfType<PendingChangesTLNode>();
            var found = pendingChanges.FirstOrDefault(p => p.GetTag<PendingChangeItem>().ID == e.PendingChangeItem.ID);
            if (found != null) {
                found.PendingChangeItem = e.PendingChangeItem;

                this.pendingChangesView.Invalidate();

                if (e.PendingChangeItem.State == PendingChangeState.FINISHED) {
                    // The file is looked up by the pending change's ID. If no file has that ID, or
                    // no working copy is open for it, only the tree repaint follows.
                    var targetFile
                        = ProjectContext.FindFileByID(e.PendingChangeItem.ID);

                    if (targetFile != null) {
                        var transition = new OpenFileTransition(targetFile.FileNode());
                        DMSStudioProjectDocument dmsDoc = transition.SourceWorkingCopy();
                        if (dmsDoc != null) {
                            dmsDoc.DocumentState = DMSStudioProjectDocument.DocType.CURRENT_PUBLISHED_VERSION;

                            RevuIntegrationService svc = new RevuIntegrationService();
                            svc.RefreshDMSStatus(dmsDoc);
                        }
                    }

                    this.hierarchyView.Invalidate();
                }
            }
        }

        /// <summary>
        /// Each created pending change gets a new row at the end, since the list is not sorted, and
        /// the list is rebuilt at once.
        /// </summary>
        private void OnPendingChangeCreatedEvent(object sender, PendingChangeCreatedEventArgs e) {
            if (Revu.Application.GetInvoker().InvokeRequired) {
                Revu.Application.GetInvoker().BeginInvoke(new EventHandler<PendingChangeCreatedEventArgs>(OnPendingChangeCreatedEvent), sender, e);
                return;
            }

            pendingChangesView.AddManualNode(
                new PendingChangesTLNode(e.PendingChangeItem));
            pendingChangesView.Rebuild(true);
        }

        #region Misc

        /// <summary>
        /// Seeds the tree for a newly joined project. A project node is registered under ID 0, then
        /// the root's first-level folders and files are attached and registered under their own
        /// IDs. Deeper levels wait until a folder is entered or expanded.
        /// </summary>
        private void InitializeHierarchyForNewProject() {
            var rootNode = new ProjectItemTLNode(ProjectContext);
            hierarchyView.AddManualNode(rootNode);
            Add(0, rootNode);

            // Folders are added before files. The sort comparison also puts folders first, so the
            // first rebuild does not move them.
            foreach (var folder in ProjectContext.GetFirstLevelOf(0).OfType<IStudioProjectFolder>()) {
                var folderNode = new ProjectItemTLNode(ProjectContext, folder);
                rootNode.AddChild(folderNode);
                Add(folder.ID, folderNode);
            }

            foreach (var file in ProjectContext.GetFirstLevelOf(0).OfType<IStudioProjectFile>()) {
                var fileNode = new ProjectItemTLNode(ProjectContext, file);
                rootNode.AddChild(fileNode);
                Add(file.ID, fileNode);
            }
        }


        #endregion
    }
}
