using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Windows.Tabs.Studio.ContextMenus.Abstractions;
using Mirilix.Windows.Tabs.Studio.DataTransferObjects;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Utilities;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.Tabs.Studio.ContextMenus;
using Mirilix.Utilities.GUI;
using Mirilix.Windows.Tabs.Studio.Views;
using Mirilix.Windows.Tabs.Studio.Services;
using Mirilix.Windows.Tabs.Studio.Views.Components;
using Mirilix.Windows.Tabs.FileManager;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using DradeZa;
using Mirilix.Windows.Tabs.Studio.Views.Controls;
using Mirilix.Utilities.GUI.Wizard;
using Mirilix.Windows.Tabs.Studio.UIModels;
using Mirilix.Utilities.Collaboration;
using Mirilix.Windows.Tabs.Studio.Models;
using System.IO;
using Mirilix.Windows.Tabs.Studio.Dialogs;
using Mirilix.Windows.Properties;
using Mirilix.Framework.Dialogs;
using Mirilix.Windows.Tabs.Studio.Workflows;
using Mirilix.Windows.Tabs.Studio.Views.Abstractions;
using Mirilix.Windows.Tabs.Studio.StudioEventArgs;
using Mirilix.Windows.Tabs.Studio.Models.Transitions.Abstractions;
using Mirilix.Windows.Tabs.Studio.Workflows.Abstractions;
using Mirilix.Windows.Tabs.Studio.Models.Transitions;
using Mirilix.Framework.DocComponents;
using Mirilix.Studio.Client;
using Mirilix.Windows.Tabs.Studio.Controllers;
using Mirilix.Windows.Tabs.Studio.Views.Services;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Core.Localization;

namespace Mirilix.Windows.Tabs.Studio
{
    using IContextMenuFactory = Mirilix.Windows.Tabs.Studio.ContextMenus.IContextMenuFactory;
    using IProjectViewContext = Mirilix.Windows.Tabs.Studio.Views.Abstractions.IProjectViewContext;
    using IProjectContext = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectContext;
    using CErrorCodes = Mirilix.Core.Utilities.Collaboration.CErrorCodes;
    using FinalizeProjectSessionFileEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.FinalizeProjectSessionFileEventArgs;
    using UpdatedProjectFolderEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.UpdatedProjectFolderEventArgs;
    using RenamedFolderEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.RenamedFolderEventArgs;
    using RemovedFolderFromHierarchyEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.RemovedFolderFromHierarchyEventArgs;
    using EditOfflineRequestedEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.EditOfflineRequestedEventArgs;
    using CheckedOutFileEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.CheckedOutFileEventArgs;
    using CheckedInFileEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.CheckedInFileEventArgs;
    using BatchUpdatedProjectFileEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.BatchUpdatedProjectFileEventArgs;
    using BatchRemovedFolderFromHierarchyEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.BatchRemovedFolderFromHierarchyEventArgs;
    using BatchRemovedFileFromHierarchyEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.BatchRemovedFileFromHierarchyEventArgs;
    using BatchAddedFileToHierarchyEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.BatchAddedFileToHierarchyEventArgs;
    using AddedFolderToHierarchyEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.AddedFolderToHierarchyEventArgs;
    using AddedFileToHierarchyEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.AddedFileToHierarchyEventArgs;
    using ProjectFileClosedEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.ProjectFileClosedEventArgs;
    using ProjectFileOpenedEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.ProjectFileOpenedEventArgs;
    using RemovedFileFromHierarchyEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.RemovedFileFromHierarchyEventArgs;
    using RenamedFileEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.RenamedFileEventArgs;
    using SentFileToSessionEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.SentFileToSessionEventArgs;
    using SessionDTO = Mirilix.Windows.Tabs.Studio.DataTransferObjects.SessionDTO;
    using UndoCheckOutFileEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.UndoCheckOutFileEventArgs;
    using UpdatedProjectEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.UpdatedProjectEventArgs;
    using IWorkflow = Mirilix.Windows.Tabs.Studio.Workflows.IWorkflow;
    using static Mirilix.Framework.Redline;
    /// <summary>
    /// Serves as the view, the project-item node repository and the node factory at once: the
    /// repository members forward to a private ProjectItemTLNodeRepository, and the factory members
    /// construct ProjectItemTLNode instances bound to the current ProjectContext. The controls it
    /// builds are not placed on StudioPanel until Show, ShowHierarchyView or ShowNewProjectView
    /// adds them.
    /// </summary>
    public class ProjectViewContext : IProjectViewContext, IView<IProjectViewController>, IView, IProjectItemTLNodeRepository, ITLNodeRepository<int, TLNode>, IProjectItemTLNodeFactory
    {
        /// <summary>
        /// These constants are matched against KeyEventArgs.KeyData in the tree's key handlers, so
        /// the modifiers must match exactly: Ctrl+Shift+C gives KeyData C|Control|Shift, which
        /// differs from CopyShortCut and is ignored. The empty-project panel instead switches on
        /// KeyCode, so F5 held together with any modifier still refreshes there.
        /// </summary>
        public const Keys CopyShortCut = Keys.C | Keys.Control;
        public const Keys CutShortCut = Keys.X | Keys.Control;
        public const Keys PasteShortCut = Keys.V | Keys.Control;
        /// <summary>
        /// F2 renames only when exactly one node is selected; see OnF2.
        /// </summary>
        public const Keys RenameShortCut = Keys.F2;
        /// <summary>
        /// Delete goes through the policy check and then the confirmation dialog in DeleteItems, so
        /// it never deletes without a Yes answer.
        /// </summary>
        public const Keys DeleteShortCut = Keys.Delete;
        /// <summary>
        /// F5 is handled on key up, while every other shortcut here is handled on key down.
        /// </summary>
        public const Keys RefreshShortCut = Keys.F5;
        /// <summary>
        /// Enter toggles or loads the selected folders and opens the selected files; see OnEnter.
        /// </summary>
        public const Keys OpenShortCut = Keys.Return;

        #region GUI Subcomponents Members

        /// <summary>
        /// Column-0 sub item that last received a mouse-enter in the tree; it gets leave, enter and
        /// move notifications and is set by MouseMove and MouseEnter. Only a move over the column
        /// header clears it; MouseLeave notifies it but keeps the reference.
        /// </summary>
        ATLSubItem m_oTLSubItemMouseOver;
        /// <summary>
        /// Same hover tracking as m_oTLSubItemMouseOver, but for the pending-changes list; the two
        /// lists keep separate state so leaving one does not disturb the other.
        /// </summary>
        ATLSubItem m_oTLSubItemPendingChangesMouseOver;

        /// <summary>
        /// Items marked for a move by Cut. Cut and Copy each clear whichever set is filled before
        /// filling their own, so starting from two empty sets at most one of the two holds items at
        /// any time, and Paste picks the operation from which one that is.
        /// </summary>
        HashSet<IProjectItem> m_setCutItems;
        /// <summary>
        /// Items marked for duplication by Copy; emptied in the finally block of CopyProjectItems,
        /// so a copied selection is pasted at most once.
        /// </summary>
        HashSet<IProjectItem> m_setCopiedItems;

        /// <summary>
        /// Header strip docked at the top in both the tree view and the empty-project view; it
        /// holds the project title label and the invite button.
        /// </summary>
        Panel m_pnlHierarchyTop;
        Label m_lblProjectTitle;
        ProjectButton m_btnInviteUsers;
        TLView m_DocumentHierarchy;
        /// <summary>
        /// One menu strip reused for every context menu in the pane: each opening clears its items
        /// and refills them from a factory before showing it.
        /// </summary>
        ContextMenuStrip m_ctmProject;
        /// <summary>
        /// Fill-docked panel shown instead of the tree while ProjectContext.IsEmpty() is true; the
        /// add and remove handlers swap between the two.
        /// </summary>
        NewProjectPanel m_pnlNewProject;

        // Pending changes.
        ResizableCollapsePanel resizableCollapsePanel1;
        TLView m_oPendingChangesList;

        #endregion

        #region IView Members

        public StudioPanel StudioPanel { get; private set; }
        /// <summary>
        /// Read from StudioManager.Client.ActiveProject on every access rather than cached, so
        /// every handler and action works on whichever project is active at that moment, and Leave
        /// detaches handlers from that same object; it can be null, which CanInvite checks.
        /// </summary>
        public IProjectContext ProjectContext { 
            get
            {
                return StudioManager.Client.ActiveProject;
            }
        }

        /// <summary>
        /// Toggled by the menu strip's Opened and Closed events; the left-click, double-click and
        /// hover handlers return early while it is true, so a click that only dismisses the menu
        /// does not also open or expand an item.
        /// </summary>
        public bool ShowingContextMenu { get; private set; }

        #endregion

        /// <summary>
        /// True only when a project is active, the project supports the invite feature and the
        /// current user's privileges allow inviting; the null check comes first so the later calls
        /// never run on a null context.
        /// </summary>
        private bool CanInvite => ProjectContext != null
            && ProjectContext.IsFeatureSupported( Mirilix.Studio.Client.Feature.ProjectInvite )
            && ProjectContext.Privileges.Invite;

        /// <summary>
        /// Pass-through to the collapse panel, letting a caller keep or restore how much of the
        /// parent's height the pending-changes list takes.
        /// </summary>
        public float PendingChangesHeightFactorRelativeToParent
        {
            get { return this.resizableCollapsePanel1.HeightFactorRelativeToParent; }
            set { this.resizableCollapsePanel1.HeightFactorRelativeToParent = value; }
        }

        /// <summary>
        /// Order matters here: StudioPanel is assigned first because the three Initialize methods
        /// read its Font, and the colour subscription comes last because Update touches the label,
        /// the tree and the pending list. Controller stays null until Join.
        /// </summary>
        public ProjectViewContext(StudioPanel pStudioPanel)
        {
            this.StudioPanel = pStudioPanel;
            this.ShowingContextMenu = false;
            m_setCutItems = new HashSet<IProjectItem>();
            m_setCopiedItems = new HashSet<IProjectItem>();

            // Builds the empty-project panel before anything else; its button handlers capture
            // nothing but call ProjectContext and the upload methods when clicked.
            InitializeEmptyProjectView();

            // View options panel
            this.m_ctmProject = FormsUtil.BuildContextMenu();
            ColorUtil.UpdateContextMenu( m_ctmProject );
            // Opened and Closed keep ShowingContextMenu in step with the menu's visibility so the
            // mouse handlers can ignore clicks made while it is open.
            this.m_ctmProject.Opened += ( sender, e ) =>
                                        {
                                            this.ShowingContextMenu = true;
                                        };
            this.m_ctmProject.Closed += ( sender, e ) =>
                                        {
                                            this.ShowingContextMenu = false;
                                        };

            InitializeHierarchyView();
            InitializePendingChangesView();

            // Update reapplies theme colours to controls created in this constructor, so it is
            // attached only after all of them exist.
            Core.OnColorUpdate += Update;
        }

        /// <summary>
        /// Reapplies the current colour table: the title's fore colour, the context menu styling
        /// and the background gradient of both lists, each drawn against StudioPanel.
        /// </summary>
        void Update()
        {
            this.m_lblProjectTitle.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;

            ColorUtil.UpdateContextMenu( this.m_ctmProject );
            this.m_DocumentHierarchy.SetBackgroundGradient( ColorUtil.BB_COLOR_TABLE.GradientBegin, ColorUtil.BB_COLOR_TABLE.GradientEnd, this.StudioPanel );
            this.m_oPendingChangesList.SetBackgroundGradient( ColorUtil.BB_COLOR_TABLE.GradientBegin, ColorUtil.BB_COLOR_TABLE.GradientEnd, this.StudioPanel );
        }

        /// <summary>
        /// The three buttons all target the folder with ID 0, which InitializeProject registers as
        /// the project root node, so files, imports and new folders from the empty panel land at
        /// the top level of the project.
        /// </summary>
        protected void InitializeEmptyProjectView()
        {
            m_pnlNewProject = new NewProjectPanel( StudioPanel.Font );
            m_pnlNewProject.Dock = DockStyle.Fill;
            m_pnlNewProject.MouseUpAddFileButtonEvent += () =>
                {
                    UploadFiles( ProjectContext.FindFolderByID( 0 ) );
                };
            m_pnlNewProject.MouseUpImportButtonEvent += () =>
                {
                    UploadFolder( ProjectContext.FindFolderByID( 0 ) );
                };
            m_pnlNewProject.MouseUpAddFolderButtonEvent += () =>
                {
                    NewFolder( ProjectContext.FindFolderByID( 0 ) );
                };

            // KeyUp on the empty panel only reacts to F5, which runs the same Refresh as the
            // tree's F5.
            m_pnlNewProject.KeyUp += ( sender, e ) =>
                                     {
                                         switch (e.KeyCode)
                                         {
                                             case RefreshShortCut:
                                                 Refresh();
                                                 break;
                                             default:
                                                 break;
                                         }
                                     };
        }

        /// <summary>
        /// Builds the header row and configures the project tree. The header height comes from the
        /// standard text height of StudioPanel's font, and both the label and the invite button are
        /// sized from that height, so a larger font grows the whole row.
        /// </summary>
        protected void InitializeHierarchyView()
        {
            this.m_pnlHierarchyTop = new Panel();
            this.m_pnlHierarchyTop.AutoSize = false;
            this.m_pnlHierarchyTop.Font = StudioPanel.Font;
            this.m_pnlHierarchyTop.Height = DrawingUtil.GetStandardTextHeight( StudioPanel.Font );
            this.m_pnlHierarchyTop.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            this.m_pnlHierarchyTop.BackColor = Color.Transparent;
            this.m_pnlHierarchyTop.Dock = DockStyle.Top;
            // Right padding keeps the right-docked invite button off the panel's edge.
            this.m_pnlHierarchyTop.Padding = new System.Windows.Forms.Padding( 0, 0, 5, 0 );

            this.m_lblProjectTitle = new Label();
            this.m_lblProjectTitle.Dock = DockStyle.Top;
            this.m_lblProjectTitle.AutoSize = false;
            // The label is Top-docked inside the header and given the header's full height, so it
            // occupies the row beside the button.
            this.m_lblProjectTitle.Height = this.m_pnlHierarchyTop.Height;
            this.m_lblProjectTitle.TextAlign = ContentAlignment.TopLeft;
            this.m_lblProjectTitle.Padding = new System.Windows.Forms.Padding( DrawingUtil.BUTTON_SPACER, 2, 0, 0 );
            this.m_lblProjectTitle.Font = StudioPanel.Font;

            // Text is cleared below, so the button shows only its icon; the resource string is
            // passed to the constructor together with the two icon images.
            this.m_btnInviteUsers = new ProjectButton(
                Resources.StrInvite,
                StudioIcons.Invite,
                StudioIcons.Invite );

            // A square one pixel smaller than the header height on each side; for a header 20
            // pixels high the button is 19 by 19.
            this.m_btnInviteUsers.Size = new Size( this.m_pnlHierarchyTop.Height - 1, this.m_pnlHierarchyTop.Height - 1 );
            this.m_btnInviteUsers.Text = String.Empty;
            this.m_btnInviteUsers.Dock = DockStyle.Right;
            this.m_btnInviteUsers.FlatStyle = FlatStyle.Flat;
            this.m_btnInviteUsers.BackColor = Color.Transparent;
            // Clicking opens the invite dialog; the button's visibility is managed by
            // OnClientUpdatedProjectEvent and HandleSignInEvent through CanInvite.
            this.m_btnInviteUsers.Click += new EventHandler( m_btnInviteUsers_Click );

            this.m_pnlHierarchyTop.Controls.Add( this.m_lblProjectTitle );
            this.m_pnlHierarchyTop.Controls.Add( this.m_btnInviteUsers );

            // The tree shows one unnamed column with no header and keeps folders with no loaded
            // children visible, so a folder whose contents were never fetched still appears and
            // can be expanded to load them.
            m_DocumentHierarchy = new TLView();
            m_DocumentHierarchy.HighlightOnMouseOver = true;
            m_DocumentHierarchy.Dock = DockStyle.Fill;
            m_DocumentHierarchy.AllowTreeRightClick = false;
            m_DocumentHierarchy.AllowTreeSelection = false;
            m_DocumentHierarchy.AllowDrop = false;
            m_DocumentHierarchy.GroupStyle = TLView.GroupStyleEnum.DirectoryTree;
            m_DocumentHierarchy.ShowHeader = false;
            m_DocumentHierarchy.ShowNodesWithNoChildren = true;
            m_DocumentHierarchy.ShowTotals = false;
            // Sorting stays on for normal use; the batch handlers turn both flags off while
            // inserting or removing many nodes and turn them back on before the single rebuild.
            m_DocumentHierarchy.SortItems = true;
            m_DocumentHierarchy.SortChildren = true;
            // Children are ordered by m_oDocumentHierarchy_ChildrenSortComparison rather than the
            // tree's default ordering: folders first, then files grouped by extension.
            m_DocumentHierarchy.ChildrenSortComparison = m_oDocumentHierarchy_ChildrenSortComparison;
            m_DocumentHierarchy.WordWrap = false;
            m_DocumentHierarchy.SetBackgroundGradient( ColorUtil.BB_COLOR_TABLE.GradientBegin, ColorUtil.BB_COLOR_TABLE.GradientEnd, this.StudioPanel );
            m_DocumentHierarchy.AddColumn( new TLColumn( "Name", 150, true, true ) );
            m_DocumentHierarchy.ActiveColumnIndex = 0;

            // Highlight, hover and mouse events feed the tooltip and sub-item hover logic; key
            // events feed the shortcut dispatch; OnBeforeMouseWheel decides whether the tree
            // itself handles a wheel turn.
            m_DocumentHierarchy.OnHighlightNode += new TLView.TLNodeHandler( m_DocumentHierarchy_OnHighlightNode );
            m_DocumentHierarchy.OnHighlightEmptySpace += new TLView.TLHandler( m_DocumentHierarchy_OnHighlightEmptySpace );
            m_DocumentHierarchy.MouseHover += new EventHandler( m_DocumentHierarchy_MouseHover );
            m_DocumentHierarchy.OnNodeCollapseChanged += new TLView.TLNodeHandler( m_DocumentHierarchy_OnNodeCollapseChanged );
            m_DocumentHierarchy.MouseClick += new MouseEventHandler( m_DocumentHierarchy_MouseClick );
            m_DocumentHierarchy.MouseDoubleClick += new MouseEventHandler( m_DocumentHierarchy_MouseDoubleClick );
            m_DocumentHierarchy.MouseEnter += new EventHandler( m_DocumentHierarchy_MouseEnter );
            m_DocumentHierarchy.MouseLeave += new EventHandler( m_DocumentHierarchy_MouseLeave );
            m_DocumentHierarchy.KeyDown += new KeyEventHandler( m_DocumentHierarchy_KeyDown );
            m_DocumentHierarchy.KeyUp += new KeyEventHandler( m_DocumentHierarchy_KeyUp );
            m_DocumentHierarchy.OnBeforeMouseWheel += new TLView.MouseEventBoolHandler( m_oDocumentHierarchy_OnBeforeMouseWheel );
            m_DocumentHierarchy.MouseMove += new MouseEventHandler( m_DocumentHierarchy_MouseMove );
        }

        /// <summary>
        /// Sort comparison for siblings. Folders come before files; files compare by lower-cased
        /// extension first and then by lower-cased name without extension; folders compare by their
        /// name with any extension-like suffix removed. Example: "b.pdf" and "A.txt" compare ".pdf"
        /// with ".txt", so b.pdf sorts first; "Plan.PDF" and "plan.pdf" compare equal.
        /// </summary>
        protected int m_oDocumentHierarchy_ChildrenSortComparison( ATLSubItem arg1, ATLSubItem arg2 )
        {
            // Both sub items are expected to belong to ProjectItemTLNode instances, since the tree
            // holds only nodes built by this class.
            ProjectItemTLNode node1 = arg1.Parent as ProjectItemTLNode;
            ProjectItemTLNode node2 = arg2.Parent as ProjectItemTLNode;

            if (node1.Tag is IProjectFile && node2.Tag is IProjectFile)
            {
                IProjectFile file1 = node1.Tag as IProjectFile;
                IProjectFile file2 = node2.Tag as IProjectFile;

                string name1 = Path.GetFileNameWithoutExtension( file1.Name );
                string name2 = Path.GetFileNameWithoutExtension( file2.Name );
                string ext1 = Path.GetExtension( file1.Name );
                string ext2 = Path.GetExtension( file2.Name );

                // ToLower and CompareTo both use the current culture, so the order follows that
                // culture's casing and collation rules.
                name1 = name1.ToLower();
                name2 = name2.ToLower();
                ext1 = ext1.ToLower();
                ext2 = ext2.ToLower();

                // Extension is the primary key, so all .dwg files group before all .pdf files
                // regardless of their names; the name is compared only when the extensions tie.
                int res = ext1.CompareTo( ext2 );

                if (res == 0)
                res = name1.CompareTo( name2 );

                return res;  
            } else if (node1.Tag is IProjectFolder && node2.Tag is IProjectFolder)
            {
                IProjectFolder folder1 = node1.Tag as IProjectFolder;
                IProjectFolder folder2 = node2.Tag as IProjectFolder;

                // Folder names go through GetFileNameWithoutExtension too, so "v1.2" and "v1.10"
                // both reduce to "v1" and compare equal.
                string name1 = Path.GetFileNameWithoutExtension( folder1.Name );
                string name2 = Path.GetFileNameWithoutExtension( folder2.Name );

                name1 = name1.ToLower();
                name2 = name2.ToLower();

                return name1.CompareTo( name2 );
            } else
            {
                // Mixed pair: a folder in the first position returns -1 so it sorts first; a file
                // in the first position, or any pair where neither is a folder, returns 1.
                if (node1.Tag is IProjectFolder)
                    return -1;
                else
                    return 1;
            }
        }

        /// <summary>
        /// Invite flow: the dialog collects addresses and a message; on OK a ProjectInviteModel
        /// runs inside a busy view, and the model's AllInvitationsSentSuccessfully flag picks
        /// between a show-again confirmation and an error message. Cancelling the dialog does
        /// nothing.
        /// </summary>
        private void m_btnInviteUsers_Click(object sender, EventArgs e)
        {
            using (DialogProjectInvite dialogProjectInvite = new DialogProjectInvite( StudioManager.Client ))
            {
                if( dialogProjectInvite.ShowDialog( Revu.Application ) == DialogResult.OK)
                {
                    var projectInviteModel = new ProjectInviteModel( ProjectContext,
                                                                     dialogProjectInvite.EmailAddresses,
                                                                     dialogProjectInvite.Message );

                    // BusyTaskView runs the model's work while showing a modal busy dialog; the
                    // StudioConfig delay is handed to its ShowDialog.
                    using (var busyView = new BusyTaskView( projectInviteModel ))
                    {
                        busyView.ShowDialog( Revu.Application, StudioConfig.Instance.ShowDialogDelay );
                    }
                    
                    if (projectInviteModel.AllInvitationsSentSuccessfully)
                    {
                        // The show-again manager keys the user's stored response under the given
                        // string, so renaming that key would discard previously saved choices.
                        Core.DialogShowAgainManager.ShowDialog(
                            DialogQuestion.DialogQuestionEnum.RECIPIENTS_CANT_BE_EMAILED_OUTSIDE_MIRILIX_REVU,
                            DialogMessage.DialogMessageEnum.Msg,
                            Resources.StrInvitationsHaveBeenSent,
                            "ProjectInvitationDialogResponse" );
                    }
                    else
                    {
                        Core.DoErrorMessage( Resources.ErrStrSomeInvitationsCouldNotBeSent );
                    }
                }
            }
        }

        /// <summary>
        /// Handles a batch of added files. Runs on the UI thread by re-posting itself with
        /// BeginInvoke when needed. Rebuilds and sorting are suspended so each insertion is cheap
        /// and the tree is sorted and rebuilt once at the end. For each file any existing node with
        /// the same ID is detached and dropped from the repository before a fresh node is added, so
        /// a re-announced file does not appear twice.
        /// </summary>
        void Client_AddedFileToHierarchyEvent( BatchAddedFileToHierarchyEventArgs e )
        {
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.BeginInvoke( new Action<BatchAddedFileToHierarchyEventArgs>( Client_AddedFileToHierarchyEvent ), new object[] { e } );
            }
            else
            {
                // SuspendRebuild must be paired with the ResumeRebuild below; the sort flags are
                // restored before the resume so the final rebuild sorts the new children.
                m_DocumentHierarchy.SuspendRebuild();
                m_DocumentHierarchy.SortItems = false;
                m_DocumentHierarchy.SortChildren = false;

                // Common values which will be reused in each iteration.
                TLNode parentNode = Find( e.Parent.ID );

                foreach (IProjectFile projectFile in e.AddedProjectFiles)
                {
                    TLNode staleNode = Find( projectFile.ID );

                    // A stale node with no parent is left in place and in the repository; only
                    // attached nodes are replaced.
                    if (staleNode != null)
                    {
                        TLNode staleParent = staleNode.Parent;
                        if (staleParent != null)
                        {
                            staleParent.RemoveChild( staleNode );
                            Remove( projectFile.ID );
                        }
                    }

                    // Need this check to ensure that newly created items hit the hierarchy.
                    if (parentNode != null)
                    {
                        // The project root, ID 0, is never collapsed here; any other parent is
                        // collapsed unless the event asks to show the new items.
                        if (e.Parent.ID != 0)
                        {
                            parentNode.Collapsed = !e.ShowByForce;
                        }

                        TLNode newNode = CreateProjectFileNode( projectFile );
                        parentNode.AddChild( newNode );
                        Add( projectFile.ID, newNode );
                    }
                }
                
                m_DocumentHierarchy.SortChildren = true;
                m_DocumentHierarchy.SortItems = true;
                m_DocumentHierarchy.ResumeRebuild();
                // Rebuild(true) makes the tree recompute its layout from the nodes now attached.
                m_DocumentHierarchy.Rebuild( true );

                // Handle if the project previously had no children and it had been showing the import view
                if (this.StudioPanel.Controls.Contains( m_pnlNewProject ))
                {
                    Hide();
                    ShowHierarchyView();
                }
            }
        }

        /// <summary>
        /// Edit-offline only changes an item's state, so the tree is repainted without touching its
        /// nodes.
        /// </summary>
        void Client_EditOfflineRequestedEvent( EditOfflineRequestedEventArgs e )
        {
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.BeginInvoke( new Action<EditOfflineRequestedEventArgs>( Client_EditOfflineRequestedEvent ), new object[] { e } );
            }
            else
            {
                m_DocumentHierarchy.Invalidate();   
            }
        }

        /// <summary>
        /// Single-file version of the batch handler: it replaces any stale node, then adds a new
        /// node under the folder named by ParentFolderID. Unlike the batch version it sets
        /// Collapsed on any parent including the root, does not suspend sorting, and rebuilds even
        /// when no node was added.
        /// </summary>
        void Client_AddedFileToHierarchyEvent( AddedFileToHierarchyEventArgs e )
        {
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.BeginInvoke( new Action<AddedFileToHierarchyEventArgs>( Client_AddedFileToHierarchyEvent ), new object[] { e } );
            }
            else
            {
                TLNode staleNode = Find( e.ProjectFile.ID );
                if (staleNode != null)
                {
                    TLNode staleParent = staleNode.Parent;
                    if (staleParent != null)
                    {
                        staleParent.RemoveChild( staleNode );
                        Remove( e.ProjectFile.ID );
                    }
                }

                TLNode parentNode = Find( e.ProjectFile.ParentFolderID );
                if (parentNode != null)
                {
                    TLNode newNode = CreateProjectFileNode( e.ProjectFile );
                    parentNode.AddChild( newNode );
                    // Collapsed is set after the child is attached; ShowByForce expands the parent
                    // so the new file is visible.
                    parentNode.Collapsed = !e.ShowByForce;
                    Add( e.ProjectFile.ID, newNode );
                }

                m_DocumentHierarchy.Rebuild( true );

                //If the import view is visible show the hierarchy instead
                if (this.StudioPanel.Controls.Contains( m_pnlNewProject ))
                {
                    Hide();
                    ShowHierarchyView();
                }
            }
        }

        /// <summary>
        /// A rename keeps the same item object on the node, so a repaint is all the handler does.
        /// </summary>
        void Client_RenamedFileEvent( RenamedFileEventArgs e )
        {
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.BeginInvoke( new Action<RenamedFileEventArgs>( Client_RenamedFileEvent ), new object[] { e } );
            }
            else
            {
                m_DocumentHierarchy.Invalidate();
            }
        }

        /// <summary>
        /// Handles a batch of deleted files with the same suspend, detach, restore and rebuild
        /// pattern as the batch add. Files whose node is missing or has no parent are ignored. When
        /// the deletion leaves the project empty the tree is swapped for the empty-project panel.
        /// </summary>
        void Client_RemovedFileFromHierarchyEvent( BatchRemovedFileFromHierarchyEventArgs e )
        {
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.BeginInvoke( new Action<BatchRemovedFileFromHierarchyEventArgs>( Client_RemovedFileFromHierarchyEvent ), new object[] { e } );
            }
            else
            {
                m_DocumentHierarchy.SuspendRebuild();
                m_DocumentHierarchy.SortItems = false;
                m_DocumentHierarchy.SortChildren = false;

                foreach (IProjectFile projectFile in e.DeletedProjectFiles)
                {
                    TLNode removingNode = Find( projectFile.ID );

                    if (removingNode != null)
                    {
                        TLNode holderNode = removingNode.Parent;
                        if (holderNode != null)
                        {
                            holderNode.RemoveChild( removingNode );
                            Remove( projectFile.ID );
                        }
                    }
                }

                m_DocumentHierarchy.SortChildren = true;
                m_DocumentHierarchy.SortItems = true;
                m_DocumentHierarchy.ResumeRebuild();
                m_DocumentHierarchy.Rebuild( true );

                // Handle if the deletion caused the last item in the Project to be removed.
                if (ProjectContext.IsEmpty())
                {
                    Hide();
                    ShowNewProjectView();
                }
            }
        }

        /// <summary>
        /// Single-file removal: detach the node and its repository entry if present, rebuild, then
        /// fall back to the empty-project panel when nothing is left.
        /// </summary>
        void Client_RemovedFileFromHierarchyEvent( RemovedFileFromHierarchyEventArgs e )
        {
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.BeginInvoke( new Action<RemovedFileFromHierarchyEventArgs>( Client_RemovedFileFromHierarchyEvent ), new object[] { e } );
            }
            else
            {
                TLNode removingNode = Find( e.ProjectFile.ID );

                if (removingNode != null)
                {
                    TLNode holderNode = removingNode.Parent;
                    if (holderNode != null)
                    {
                        holderNode.RemoveChild( removingNode );
                        Remove( e.ProjectFile.ID );
                    }
                }

                m_DocumentHierarchy.Rebuild( true );

                // Handle if the deletion caused the last item in the Project to be removed.
                if (ProjectContext.IsEmpty())
                {
                    Hide();
                    ShowNewProjectView();
                }
            }
        }

        /// <summary>
        /// Batch folder removal; each folder's own node and repository entry are removed, and the
        /// swap to the empty-project panel follows when the project has no items left.
        /// </summary>
        void Client_RemovedFolderFromHierarchyEvent( BatchRemovedFolderFromHierarchyEventArgs e )
        {
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.BeginInvoke( new Action<BatchRemovedFolderFromHierarchyEventArgs>( Client_RemovedFolderFromHierarchyEvent ), new object[] { e } );
            }
            else
            {
                m_DocumentHierarchy.SuspendRebuild();
                m_DocumentHierarchy.SortItems = false;
                m_DocumentHierarchy.SortChildren = false;

                foreach (IProjectFolder projectFolder in e.DeletedProjectFolders)
                {
                    TLNode removingNode = Find( projectFolder.ID );

                    if (removingNode != null)
                    {
                        TLNode holderNode = removingNode.Parent;
                        if (holderNode != null)
                        {
                            // Removing a folder node detaches its subtree from the tree; only the
                            // folder's own ID is passed to Remove here.
                            holderNode.RemoveChild( removingNode );
                            Remove( projectFolder.ID );
                        }
                    }
                }

                m_DocumentHierarchy.SortChildren = true;
                m_DocumentHierarchy.SortItems = true;
                m_DocumentHierarchy.ResumeRebuild();
                m_DocumentHierarchy.Rebuild( true );

                // Handle if the deletion caused the last item in the Project to be removed.
                if (ProjectContext.IsEmpty())
                {
                    Hide();
                    ShowNewProjectView();
                }
            }
        }

        /// <summary>
        /// Single-folder removal, same steps as the single-file version.
        /// </summary>
        private void Client_RemovedFolderFromHierarchyEvent( RemovedFolderFromHierarchyEventArgs e )
        {
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.BeginInvoke( new Action<RemovedFolderFromHierarchyEventArgs>( Client_RemovedFolderFromHierarchyEvent ), new object[] { e } );
            }
            else
            {
                TLNode removingNode = Find( e.ProjectFolder.ID );

                if (removingNode != null)
                {
                    TLNode holderNode = removingNode.Parent;
                    if (holderNode != null)
                    {
                        holderNode.RemoveChild( removingNode );
                        Remove( e.ProjectFolder.ID );
                    }
                }

                m_DocumentHierarchy.Rebuild( true );
            
                // Handle if the deletion caused the last item in the Project to be removed.
                if (ProjectContext.IsEmpty())
                {
                    Hide();
                    ShowNewProjectView();
                }
            }
        }

        /// <summary>
        /// Folder renames, like file renames, only repaint.
        /// </summary>
        void Client_RenamedFolderEvent( RenamedFolderEventArgs e )
        {
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.BeginInvoke( new Action<RenamedFolderEventArgs>( Client_RenamedFolderEvent ), new object[] { e } );
            }
            else
            {
                m_DocumentHierarchy.Invalidate();
            }
        }

        /// <summary>
        /// Adds a folder node under the folder named by ParentFolderID after dropping any stale
        /// node with the same ID, expands or collapses the parent according to ShowByForce,
        /// rebuilds, and swaps in the tree if the empty-project panel was showing.
        /// </summary>
        void Client_AddedFolderToHierarchyEvent( AddedFolderToHierarchyEventArgs e )
        {
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.BeginInvoke( new Action<AddedFolderToHierarchyEventArgs>( Client_AddedFolderToHierarchyEvent ), new object[] { e } );
            }
            else
            {
                TLNode staleNode = Find( e.ProjectFolder.ID );
                if (staleNode != null)
                {
                    TLNode staleParent = staleNode.Parent;
                    if (staleParent != null)
                    {
                        staleParent.RemoveChild( staleNode );
                        Remove( e.ProjectFolder.ID );
                    }
                }

                TLNode parentNode = Find( e.ProjectFolder.ParentFolderID );
                if (parentNode != null)
                {
                    TLNode newNode = CreateProjectFolderNode( e.ProjectFolder );

                    parentNode.AddChild( newNode );
                    parentNode.Collapsed = !e.ShowByForce;
                    Add( e.ProjectFolder.ID, newNode );
                }

                m_DocumentHierarchy.Rebuild( true );

                if (this.StudioPanel.Controls.Contains( m_pnlNewProject ))
                {
                    Hide();
                    ShowHierarchyView();
                }
            }
        }

        /// <summary>
        /// A closed file changes only how its node is drawn, so the handler repaints.
        /// </summary>
        void Client_ProjectFileClosedEvent( ProjectFileClosedEventArgs e )
        {
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.BeginInvoke( new Action<ProjectFileClosedEventArgs>( Client_ProjectFileClosedEvent ), new object[] { e } );
            }
            else
            {
                m_DocumentHierarchy.Invalidate();
            }
        }

        /// <summary>
        /// Uses Invoke rather than BeginInvoke, so the thread that raised the event is blocked
        /// until the repaint request has been made on the UI thread.
        /// </summary>
        void Client_FinalizeProjectSessionFileEvent( FinalizeProjectSessionFileEventArgs obj )
        {
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.Invoke(
                    new Action<FinalizeProjectSessionFileEventArgs>(
                        Client_FinalizeProjectSessionFileEvent ),
                    new object[] { obj } );
            }
            else
            {
                m_DocumentHierarchy.Invalidate();
            }
        }

        /// <summary>
        /// Also uses Invoke, so the raising thread waits until this handler, including any dialog
        /// it shows, has returned.
        /// </summary>
        void Client_ProjectFileOpenedEvent( ProjectFileOpenedEventArgs args )
        {
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.Invoke(
                    new Action<ProjectFileOpenedEventArgs>(
                        Client_ProjectFileOpenedEvent ),
                    new object[] { args } );
            }
            else
            {
                var state = args.ProjectFile.State;
                // The warning appears only for a file whose state is CheckedOutByMe while the
                // project context reports no pending change for it; the show-again key lets the
                // user silence it.
                if (state == ProjectFileState.CheckedOutByMe && !ProjectContext.HasPendingChange( args.ProjectFile ))
                {
                    Core.DialogShowAgainManager.ShowDialog(
                        DialogQuestion.DialogQuestionEnum.GENERIC_WARNING,
                        DialogMessage.DialogMessageEnum.OK,
                        string.Format( Properties.Resources.WarnStrTheFileXWasOriginallyCheckedOutOnADifferentMachine, args.ProjectFile.Name ),
                        "StudioMirroredCheckout" );
                }

                m_DocumentHierarchy.Invalidate();
            }
        }

        /// <summary>
        /// Undo-checkout, send-to-session, checkout and check-in events change only file state, so
        /// their handlers just repaint the tree.
        /// </summary>
        void Client_UndoCheckOutFileEvent( UndoCheckOutFileEventArgs obj )
        {
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.BeginInvoke( new Action<UndoCheckOutFileEventArgs>( Client_UndoCheckOutFileEvent ), new object[] { obj } );
            }
            else
            {
                m_DocumentHierarchy.Invalidate();
            }
        }

        private void Client_SentFileToSessionEvent( SentFileToSessionEventArgs obj )
        {
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.BeginInvoke( new Action<SentFileToSessionEventArgs>( Client_SentFileToSessionEvent ), new object[] { obj } );
            }
            else
            {
                m_DocumentHierarchy.Invalidate();
            }
        }

        void Client_CheckedOutFileEvent( CheckedOutFileEventArgs obj )
        {
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.BeginInvoke( new Action<CheckedOutFileEventArgs>( Client_CheckedOutFileEvent ), new object[] { obj } );
            }
            else
            {
                m_DocumentHierarchy.Invalidate();
            }
        }

        void Client_CheckedInFileEvent( CheckedInFileEventArgs obj )
        {
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.BeginInvoke( new Action<CheckedInFileEventArgs>( Client_CheckedInFileEvent ), new object[] { obj } );
            }
            else
            {
                m_DocumentHierarchy.Invalidate();
            }
        }

        #region Hierarchy View

        /// <summary>
        /// Tracks which column-0 sub item is under the mouse and forwards leave, enter and move to
        /// the ones that implement the matching interfaces. Over the column header the tracked item
        /// is left and cleared. Over empty space below the nodes nothing changes and the last item
        /// stays tracked. A repaint is requested only when the tracked item changed or the item's
        /// MouseMove returns true.
        /// </summary>
        void m_DocumentHierarchy_MouseMove( object sender, MouseEventArgs e )
        {
            bool bDoInvalidate = false;
            TLView.MouseNodePositionEnum position;
            TLNode ownerNode = m_DocumentHierarchy.FindNodeFromPoint( e.Location, out position );

            if (position != TLView.MouseNodePositionEnum.COL_HEADER)
            {
                if (ownerNode != null)
                {
                    ATLSubItem newItem = ownerNode.GetSubItem( 0 );

                    // Reference comparison: moving within the same node leaves the tracked item
                    // alone and only forwards the move.
                    if (this.m_oTLSubItemMouseOver != newItem)
                    {
                        bDoInvalidate = true;

                        // Handle a new mouse over item being hit, (the old one has been left).
                        if (newItem != null)
                        {
                            // Alert the old item that it has been left.
                            IATLSubItemMouseLeave leave = this.m_oTLSubItemMouseOver as IATLSubItemMouseLeave;
                            if (leave != null)
                                leave.MouseLeave( sender, EventArgs.Empty );

                            // Set the new item as the item being hovered over.
                            this.m_oTLSubItemMouseOver = newItem;

                            if (this.m_oTLSubItemMouseOver != null)
                            {
                                // Alert the new item that it has been entered.
                                IATLSubItemMouseEnter enter = this.m_oTLSubItemMouseOver as IATLSubItemMouseEnter;
                                if (enter != null)
                                    enter.MouseEnter( sender, EventArgs.Empty );
                            }
                        }
                    }

                    if (this.m_oTLSubItemMouseOver != null)
                    {
                        // Alert the item that a mouse event has occured.
                        IATLSubItemMouseMove move = this.m_oTLSubItemMouseOver as IATLSubItemMouseMove;
                        if (move != null)
                        {
                            if (move.MouseMove( sender, e ))
                            {
                                bDoInvalidate = true;
                            }
                        }
                    }
                }
            }
            else if (this.m_oTLSubItemMouseOver != null)
            {
                bDoInvalidate = true;

                IATLSubItemMouseLeave leave = this.m_oTLSubItemMouseOver as IATLSubItemMouseLeave;
                if (leave != null)
                    leave.MouseLeave( sender, EventArgs.Empty );

                this.m_oTLSubItemMouseOver = null;
            }

            // If the state of the item being hovered has changed, repaint the hierarchy.
            if (bDoInvalidate)
            {
                this.m_DocumentHierarchy.Invalidate();
            }
        }

        void m_DocumentHierarchy_MouseClick( object sender, MouseEventArgs e )
        {
            // Clearing the pending-changes selection keeps at most one of the two lists with a
            // selected node after a click.
            this.m_oPendingChangesList.SelectedNode = null;

            if (e.Button == MouseButtons.Right)
            {
                // Right click on empty space opens the project-level menu at the cursor; on a node
                // it opens the item menu just below the node's bottom-left corner.
                ProjectItemTLNode item = GetHierarchyNodeUnderCursor();
                if (item == null)
                {
                    Point mouseLocation = this.GetHierarchyCursorLocation();
                    OpenOptionsPanel( mouseLocation );
                }
                else
                {
                    // The node rectangle's location is its top-left corner, so offsetting by its
                    // height puts the menu under the row.
                    var loc = item.Rectangle.Location;
                    loc.Offset( 0, item.Rectangle.Height );
                    this.OnProjectContextMenu( item, loc );
                }
            }
            else if (e.Button == MouseButtons.Left)
            {
                // Left clicks are ignored while a menu is open, so the click that dismisses a menu
                // does not act on the item beneath it.
                if (this.ShowingContextMenu)
                {
                    return;
                }

                ProjectItemTLNode item = GetHierarchyNodeUnderCursor();
                if (item == null)
                    return;

                bool handled = false;

                IATLSubItemMouseDown mouseDown = item.GetSubItem( 0 ) as IATLSubItemMouseDown;
                if (mouseDown != null)
                {
                    // The sub item decides what a left click does; the returned flag is not used
                    // further in this handler.
                    handled = mouseDown.MouseDown( this, e );
                }
            }
        }

        /// <summary>
        /// Returns true when the cursor lies inside the tree's client area. Otherwise the wheel
        /// event goes to Core.InputManager with the tree as the target and the method returns
        /// false.
        /// </summary>
        private bool m_oDocumentHierarchy_OnBeforeMouseWheel( object sender, MouseEventArgs e )
        {
            Point point = this.GetHierarchyCursorLocation();

            if (this.m_DocumentHierarchy.ClientRectangle.Contains( point ))
            {
                return true;
            }

            Core.InputManager.MouseWheel( this.m_DocumentHierarchy, e );
            return false;
        }

        /// <summary>
        /// Only F5 is handled on key up; the remaining shortcuts act on key down so they fire once
        /// per press.
        /// </summary>
        void m_DocumentHierarchy_KeyUp( object sender, KeyEventArgs e )
        {
            switch (e.KeyData)
            {
                case RefreshShortCut:
                    OnF5();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Routes each exact key combination to its handler; anything else, including shortcuts
        /// with extra modifiers, falls through to default and is ignored.
        /// </summary>
        void m_DocumentHierarchy_KeyDown( object sender, KeyEventArgs e )
        {
            switch (e.KeyData)
            {
                case RenameShortCut:
                    OnF2();
                    break;
                case OpenShortCut:
                    OnEnter();
                    break;
                case DeleteShortCut:
                    OnDelete();
                    break;
                case CopyShortCut:
                    OnControlC();
                    break;
                case PasteShortCut:
                    OnControlV();
                    break;
                case CutShortCut:
                    OnControlX();
                    break;
                default:
                    break;
            }
        }

        void OnF5()
        {
            Refresh();
        }

        /// <summary>
        /// Cut works on the current tree selection; each node's Tag is cast with as, so a tag that
        /// is not an IProjectItem becomes null in the list the policy receives.
        /// </summary>
        void OnControlX()
        {
            IProjectItemContextMenuPolicy contextPolicy = new ProjectItemContextMenuPolicy(this.ProjectContext);
            var items = this.m_DocumentHierarchy.SelectedNodes
                                .Select( ( t ) => t.Tag as IProjectItem )
                                .ToList();

            if (contextPolicy.Cut( items ))
            {
                this.Cut( items );
            }
        }

        /// <summary>
        /// Paste targets the node under the mouse cursor, not the selection. Over a file the target
        /// is that file's parent folder, over a folder it is the folder itself, and over empty
        /// space nothing happens. Example: with the cursor on a file in folder "Specs", cut items
        /// are moved into "Specs".
        /// </summary>
        private void OnControlV()
        {
            ProjectItemTLNode item = GetHierarchyNodeUnderCursor();
            if (item == null)
                return;

            // Stays null when the node's Tag is neither a file nor a folder, and the policy's
            // Paste check receives that null.
            IProjectFolder targetFolder = null;
            IProjectItem targetItem = GetHierarchyNodeUnderCursor().Tag as IProjectItem;

            if (targetItem is IProjectFile)
                targetFolder = this.ProjectContext.FindParentOf( targetItem.ID );
            else if (targetItem is IProjectFolder)
                targetFolder = targetItem as IProjectFolder;

            IProjectItemContextMenuPolicy contextPolicy = new ProjectItemContextMenuPolicy(this.ProjectContext);

            if (contextPolicy.Paste( this, targetFolder ))
            {
                this.Paste( targetFolder );
            }
        }

        /// <summary>
        /// Copy marks the selected items only after the policy approves them; Copy itself then
        /// checks that they share one parent.
        /// </summary>
        private void OnControlC()
        {
            IProjectItemContextMenuPolicy contextPolicy = new ProjectItemContextMenuPolicy(this.ProjectContext);
            var items = this.m_DocumentHierarchy.SelectedNodes
                                .Select( ( t ) => t.Tag as IProjectItem )
                                .ToList();

            if (contextPolicy.Copy( items ))
            {
                this.Copy( items );
            }
        }

        /// <summary>
        /// Delete hands the whole selection to DeleteItems, which still asks for a Yes before
        /// calling the controller.
        /// </summary>
        private void OnDelete()
        {
            IProjectItemContextMenuPolicy contextPolicy = new ProjectItemContextMenuPolicy(this.ProjectContext);
            var items = this.m_DocumentHierarchy.SelectedNodes
                                .Select( ( t ) => t.Tag as IProjectItem )
                                .ToList();

            if (contextPolicy.Delete( items ))
            {
                this.DeleteItems( items );
            }
        }

        /// <summary>
        /// Enter first handles every selected folder, which loads it if it has no children or
        /// otherwise toggles it, then opens all selected files in one policy-checked batch.
        /// Example: two folders and three files selected → both folders toggle or load, then the
        /// three files open one after another.
        /// </summary>
        private void OnEnter()
        {
            for (int i = 0; i < this.m_DocumentHierarchy.SelectedNodes.Count; i++)
            {
                TLNode node = this.m_DocumentHierarchy.SelectedNodes[i];

                if (node.Tag is IProjectFolder)
                    OnTLNodeSecondaryClick( node );
            }

            IProjectItemContextMenuPolicy contextPolicy = new ProjectItemContextMenuPolicy(this.ProjectContext);
            // Only file tags reach the policy and Open; folders were already handled by the loop
            // above.
            var items = this.m_DocumentHierarchy.SelectedNodes
                                .Where( ( t ) => t.Tag is IProjectFile )
                                .Select( ( t ) => t.Tag as IProjectFile )
                                .ToList();

            if (contextPolicy.Open( items ))
            {
                this.Open( items );
            }
        }

        /// <summary>
        /// Rename needs exactly one selected node; with zero or several selected F2 does nothing.
        /// The node's tag decides between the file and folder rename dialogs, each gated by the
        /// policy.
        /// </summary>
        void OnF2()
        {
            IProjectItemContextMenuPolicy contextPolicy = new ProjectItemContextMenuPolicy(this.ProjectContext);
            var trimmedItems = this.m_DocumentHierarchy.SelectedNodes.ToList();

            if (trimmedItems.Count == 1)
            {
                ProjectItemTLNode node = trimmedItems.FirstOrDefault() as ProjectItemTLNode;
                if (node != null)
                {
                    if (node.Tag is IProjectFile)
                    {
                        IProjectFile file = node.Tag as IProjectFile;
                        if (contextPolicy.Rename( file ))
                        {
                            this.RenameFile( file );
                        }
                    }
                    else if (node.Tag is IProjectFolder)
                    {
                        IProjectFolder folder = node.Tag as IProjectFolder;
                        if (contextPolicy.Rename( folder ))
                        {
                            this.RenameFolder( folder );
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Hover shows tooltips for file nodes. Nothing happens while a menu is open or over empty
        /// space, and a sub item that handles the hover itself stops further processing. For files,
        /// a preview tooltip is shown for PDFs that have a local project copy, and a lock tooltip
        /// names the owner when someone else holds the lock.
        /// </summary>
        void m_DocumentHierarchy_MouseHover( object sender, EventArgs e )
        {
            if (this.ShowingContextMenu)
            {
                return;
            }

            Point location = this.GetHierarchyCursorLocation();
            ProjectItemTLNode node = this.GetHierarchyNodeUnderCursor();

            // Ensure we are hovering over an item.
            if (node == null)
                return;

            // Suppress any mouse over events if the one we are hovering over
            // handles it.
            IATLSubItemMouseHover tlSubItemMouseHover = node.GetSubItem( 0 ) as IATLSubItemMouseHover;
            if (tlSubItemMouseHover != null && tlSubItemMouseHover.MouseHover( sender, e ))
            {
                return;
            }

            if (node.Tag is IProjectFile)
            {
                // Tighten the bounds of our mouse hit region.
                IProjectFile file = node.Tag as IProjectFile;
                // The node's base item first gets the tree-relative bounds for the mouse-over
                // check against the tree-relative cursor position; the bounds are then shifted
                // down by the tree's Top so the tooltips are placed in StudioPanel coordinates,
                // the tree being a child of StudioPanel.
                Rectangle bounds = node.Rectangle;
                node.BaseItem.UpdateBounds( bounds );
                node.BaseItem.CheckMouseOverChanged( this.StudioPanel, location, 0 );
                bounds.Offset( 0, m_DocumentHierarchy.Top );
                node.BaseItem.UpdateBounds( bounds );


                // Do we need to show a tool tip?
                if (file.IsPDF)
                {
                    // Check to make sure there is one to show, otherwise its an empty preview panel.
                    string file_path = ProjectContext.GetProjectCopyPathFor( file );
                    // The preview tooltip is shown only when the project copy file exists on disk;
                    // without it the tooltip would have nothing to preview.
                    if (System.IO.File.Exists( file_path ))
                    {
                        node.BaseItem.ShowToolTip( this.StudioPanel, bounds.Location, 0, false );
                    }
                }
                // The lock tooltip needs a non-null, non-empty owner that differs from the
                // signed-in user's e-mail; != on strings is an exact, case-sensitive comparison.
                if (file.LockOwner != null)
                {
                    if (file.LockOwner != "")
                    {
                        if(file.LockOwner != StudioManager.Credentials.Email)
                        {
                            string toolTip = Resources.StrCheckedOutBy + " " + file.LockOwner;
                            ((IItemPreviewContainer)this.StudioPanel).ShowToolTip(
                                toolTip, 
                                new Point( node.BaseItem.Bounds.X + 2, node.BaseItem.Bounds.Y + 22 ) );
                        }
                        
                    }
                }
            }
        }

        /// <summary>
        /// Double click: right button and an open menu are ignored; the sub item's MouseDown gets
        /// the first chance and, when it returns true, nothing else happens. Otherwise a file is
        /// opened and a folder is loaded or toggled.
        /// </summary>
        void m_DocumentHierarchy_MouseDoubleClick( object sender, MouseEventArgs e )
        {
            if (e.Button == MouseButtons.Right)
            {
                return;
            }

            if (this.ShowingContextMenu)
            {
                return;
            }

            ProjectItemTLNode item = GetHierarchyNodeUnderCursor();
            if (item == null)
                return;

            bool handled = false;

            IATLSubItemMouseDown mouseDown = item.GetSubItem( 0 ) as IATLSubItemMouseDown;
            if (mouseDown != null)
            {
                handled = mouseDown.MouseDown( sender, e );
            }


            if (handled)
            {
                return;
            }
            else if (item.Tag is IProjectFile)
            {
                IProjectFile file = item.Tag as IProjectFile;

                // Busy is set for the duration of Open and reset in finally even when Open throws,
                // so a second double-click on the same node handled while Open is still running is
                // ignored.
                if (!item.Busy)
                {
                    try
                    {
                        item.Busy = true;
                        Open( file );
                    }
                    finally
                    {
                        item.Busy = false;
                    }
                }
            }
            else if (item.Tag is IProjectFolder)
            {
                OnTLNodeSecondaryClick( item );
            }
        }

        /// <summary>
        /// For a folder node with no children, asks the controller to refresh that folder under a
        /// wait cursor, reporting any exception instead of rethrowing; a folder that already has
        /// children is simply expanded or collapsed.
        /// </summary>
        private void OnTLNodeSecondaryClick( TLNode node )
        {
            // A folder with no child nodes is either empty or not yet loaded, so the refresh is
            // the only way to fill it; an empty folder is refreshed again on every activation.
            if (!node.Children.Any())
            {
                IProjectFolder folder = node.Tag as IProjectFolder;

                try
                {
                    Revu.Application.WaitCursor();
                    Controller.RefreshFolder( folder );
                }
                catch (Exception oEx)
                {
                    DradeZa.Util.PDFUtil.Report.Err( oEx );
                }
                finally
                {
                    Revu.Application.ResetCursorToDefault();
                }
            }
            else
            {
                node.Collapsed = !node.Collapsed;
            }
        }

        /// <summary>
        /// On entering the tree, switches tracking to the sub item under the cursor, telling the
        /// previous one it was left, and then raises MouseEnter on the tracked item even when it
        /// did not change.
        /// </summary>
        void m_DocumentHierarchy_MouseEnter( object sender, EventArgs e )
        {
            ProjectItemTLNode node = this.GetHierarchyNodeUnderCursor();

            if (node != null)
            {
                ATLSubItem newItem = node.GetSubItem( 0 );

                // Handle a new mouse over item being hit, (the old one has been left)
                if (this.m_oTLSubItemMouseOver != newItem)
                {
                    IATLSubItemMouseLeave leave = this.m_oTLSubItemMouseOver as IATLSubItemMouseLeave;
                    
                    if (leave != null)
                        leave.MouseLeave( sender, e );

                    this.m_oTLSubItemMouseOver = newItem;
                }

                IATLSubItemMouseEnter enter = this.m_oTLSubItemMouseOver as IATLSubItemMouseEnter;

                if (enter != null)
                    enter.MouseEnter( sender, e );
            }
        }

        /// <summary>
        /// Notifies the tracked sub item that the mouse left but keeps the reference, so a later
        /// MouseEnter over the same item raises only enter, not leave. Clearing HighlightNode and
        /// repainting removes the hover highlight.
        /// </summary>
        void m_DocumentHierarchy_MouseLeave( object sender, EventArgs e )
        {
            IATLSubItemMouseLeave leave = this.m_oTLSubItemMouseOver as IATLSubItemMouseLeave;
            if (leave != null)
                leave.MouseLeave( sender, e );

            this.m_DocumentHierarchy.HighlightNode = null;

            this.m_DocumentHierarchy.Invalidate();
        }

        /// <summary>
        /// Calls FormsUtil.ResetMouseHover on the tree's window handle and hides StudioPanel's
        /// tooltip, so a tooltip from the previous node disappears when the highlight moves.
        /// </summary>
        void ClearTooltip( ProjectItemTLNode item )
        {
            FormsUtil.ResetMouseHover( this.m_DocumentHierarchy.Handle );
            this.StudioPanel.HideToolTip();
        }

        /// <summary>
        /// Same two steps as ClearTooltip; used when the highlight moves onto a folder.
        /// </summary>
        private void OnProjectItemLeftMouseUp( ProjectItemTLNode item )
        {
            FormsUtil.ResetMouseHover( this.m_DocumentHierarchy.Handle );
            this.StudioPanel.HideToolTip();
        }

        /// <summary>
        /// Highlighting empty space clears hover state and tooltips just like moving onto a node.
        /// </summary>
        void m_DocumentHierarchy_OnHighlightEmptySpace()
        {
            OnCursorOffProjectItems();
        }

        private void OnCursorOffProjectItems()
        {
            FormsUtil.ResetMouseHover( this.m_DocumentHierarchy.Handle );
            this.StudioPanel.HideToolTip();
        }

        /// <summary>
        /// Expanding a folder asks the controller to refresh it so its contents are current;
        /// collapsing does nothing. Exceptions are reported rather than thrown, and the wait cursor
        /// is always reset.
        /// </summary>
        void m_DocumentHierarchy_OnNodeCollapseChanged( TLNode node )
        {
            if (node.Collapsed)
                return;

            IProjectFolder folder = node.Tag as IProjectFolder;

            try
            {
                Revu.Application.WaitCursor();
                Controller.RefreshFolder( folder );
            }
            catch (Exception oEx)
            {
                DradeZa.Util.PDFUtil.Report.Err( oEx );
            }
            finally
            {
                Revu.Application.ResetCursorToDefault();
            }
        }

        /// <summary>
        /// Whether the newly highlighted node is a folder or a file, the effect is the same reset
        /// of hover state and hiding of the tooltip; other tags are ignored.
        /// </summary>
        void m_DocumentHierarchy_OnHighlightNode( TLNode node )
        {
            if (node.Tag is IProjectFolder)
            {
                OnProjectItemLeftMouseUp( node as ProjectItemTLNode );
            }
            else if (node.Tag is IProjectFile)
            {
                ClearTooltip( node as ProjectItemTLNode );
            }
        }

        /// <summary>
        /// Reads Cursor.Position instead of event coordinates, so handlers whose arguments carry no
        /// location, such as MouseHover and MouseEnter, can still find the node under the mouse.
        /// </summary>
        private Point GetHierarchyCursorLocation()
        {
            return this.m_DocumentHierarchy.PointToClient( Cursor.Position );
        }

        private ProjectItemTLNode GetHierarchyNodeUnderCursor()
        {
            Point p = this.GetHierarchyCursorLocation();
            return this.GetHierarchyNodeAt( p );
        }

        /// <summary>
        /// The hit position is discarded; the result is null over empty space and for any node that
        /// is not a ProjectItemTLNode.
        /// </summary>
        private ProjectItemTLNode GetHierarchyNodeAt( Point location )
        {
            TLView.MouseNodePositionEnum position;
            ProjectItemTLNode item = this.m_DocumentHierarchy.FindNodeFromPoint( location, out position ) as ProjectItemTLNode;

            return item;
        }

        /// <summary>
        /// Creates the root node, registers it under ID 0, and attaches the root's direct children
        /// with folders added before files. Only this first level is built here; nodes below it are
        /// added only by the hierarchy event handlers in this class.
        /// </summary>
        private void InitializeProject()
        {
            ProjectItemTLNode projectNode = new ProjectItemTLNode( ProjectContext );

            m_DocumentHierarchy.AddManualNode( projectNode );
            // ID 0 is the key every root lookup in this class uses, such as FindFolderByID(0) and
            // the e.Parent.ID != 0 test in the batch add.
            this.Add( 0, projectNode );

            foreach (IProjectFolder folder in ProjectContext.GetFirstLevelOf( 0 ).OfType<IProjectFolder>())
            {
                ProjectItemTLNode folderNode = new ProjectItemTLNode( ProjectContext, folder );
                projectNode.AddChild( folderNode );
                this.Add( folder.ID, folderNode );
            }

            foreach (IProjectFile file in ProjectContext.GetFirstLevelOf( 0 ).OfType<IProjectFile>())
            {
                ProjectItemTLNode fileNode = new ProjectItemTLNode( ProjectContext, file );
                projectNode.AddChild( fileNode );
                this.Add( file.ID, fileNode );
            }
        }


        /// <summary>
        /// A folder node resolves to its own folder; any other node resolves to its parent node's
        /// tag when that tag is a folder, and to null otherwise.
        /// </summary>
        IProjectFolder GetParentOf( ProjectItemTLNode node )
        {
            IProjectFolder parentFolder = node.Tag as IProjectFolder;

            if (parentFolder == null)
                parentFolder = node.Parent.Tag as IProjectFolder;

            return parentFolder;
        }

        /// <summary>
        /// Rewrites the title as "&lt;label&gt;: &lt;public ID&gt;", for example "Project ID: 123",
        /// and recomputes the invite button's visibility from CanInvite.
        /// </summary>
        private void OnClientUpdatedProjectEvent( UpdatedProjectEventArgs e )
        {
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.BeginInvoke( new Action<UpdatedProjectEventArgs>( OnClientUpdatedProjectEvent ), new object[] { e } );
            }
            else
            {
                m_lblProjectTitle.Text = String.Format( "{0}: {1}", Resources.StrProjectID, ProjectContext.PublicID );
                this.m_btnInviteUsers.Visible = CanInvite;
            }
        }

        /// <summary>
        /// Builds the project-level menu on every right click in empty space. If building fails the
        /// error is reported and the menu is still shown with whatever items it holds at that
        /// point, possibly none; the wait cursor is reset in either case.
        /// </summary>
        private void OpenOptionsPanel( Point p )
        {
            try
            {
                Revu.Application.WaitCursor();
                IProjectItemContextMenuPolicy contextPolicy = new ProjectItemContextMenuPolicy(this.ProjectContext);

                IContextMenuFactory contextView = new ProjectContextMenuFactory( contextPolicy, this, ProjectContext );
                m_ctmProject.Items.Clear();
                m_ctmProject.Items.AddRange( contextView.GetContextMenu() );
            }
            catch (Exception oEx)
            {
                DradeZa.Util.PDFUtil.Report.Err( oEx );
            }
            finally
            {
                Revu.Application.ResetCursorToDefault();
            }

            m_ctmProject.Show( this.m_DocumentHierarchy, p );
        }

        /// <summary>
        /// The menu's contents come from the whole tree selection, not only the node that was
        /// clicked; the node supplies only the menu position.
        /// </summary>
        void OnProjectContextMenu( ProjectItemTLNode item, Point p )
        {
            try
            {
                Revu.Application.WaitCursor();

                List<TLNode> selectedNodes = m_DocumentHierarchy.SelectedNodes.ToList();
                List<IProjectItem> selectedItems = selectedNodes
                                                        .Select( ( t ) => t.Tag as IProjectItem )
                                                        .ToList();

                // Files whose state is CheckedOut or InSession are refreshed from the project
                // context before the menu is built, so the policy decides enablement from current
                // rather than cached state.
                var selectedFiles = selectedItems.OfType<IProjectFile>()
                                                            .Where(
                    @file => new List<ProjectFileState>()
                        {
                            ProjectFileState.CheckedOut,    
                            ProjectFileState.InSession,
                        }.Contains( @file.State ))
                                                            .ToList();

                selectedFiles.ForEach( ( f ) => { this.ProjectContext.UpdateProjectFileInfo( f ); } );

                IProjectItemContextMenuPolicy contextPolicy = new ProjectItemContextMenuPolicy(this.ProjectContext);

                IContextMenuFactory contextView = new ProjectItemContextMenuFactory( contextPolicy, this, ProjectContext, selectedItems );
                m_ctmProject.Items.Clear();
                m_ctmProject.Items.AddRange( contextView.GetContextMenu() );
            }
            catch (Exception oEx)
            {
                DradeZa.Util.PDFUtil.Report.Err( oEx );
            }
            finally
            {
                Revu.Application.ResetCursorToDefault();
            }

            m_ctmProject.Show( this.m_DocumentHierarchy, p );
        }

        /// <summary>
        /// Batch and single file updates, folder updates and completed downloads all only repaint;
        /// none of them adds or removes nodes.
        /// </summary>
        private void OnBatchUpdatedProjectFileEvent( BatchUpdatedProjectFileEventArgs args )
        {
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.BeginInvoke( new Action<BatchUpdatedProjectFileEventArgs>( OnBatchUpdatedProjectFileEvent ), new object[] { args } );
            }
            else
            {
                m_DocumentHierarchy.Invalidate();
            }
        }

        private void OnUpdatedProjectFileEvent( StudioEventArgs.UpdatedProjectFileEventArgs args )
        {
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.BeginInvoke( new Action<StudioEventArgs.UpdatedProjectFileEventArgs>( OnUpdatedProjectFileEvent ), new object[] { args } );
            }
            else
            {
                m_DocumentHierarchy.Invalidate();
            }
        }

        private void OnUpdatedProjectFolderEvent( UpdatedProjectFolderEventArgs args )
        {
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.BeginInvoke( new Action<UpdatedProjectFolderEventArgs>( OnUpdatedProjectFolderEvent ), new object[] { args } );
            }
            else
            {
                m_DocumentHierarchy.Invalidate();
            }
        }

        private void m_model_DownloadCompleteEvent( DownloadCompleteEventArgs args )
        {
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.BeginInvoke( new Action<DownloadCompleteEventArgs>( m_model_DownloadCompleteEvent ), new object[] { args } );
            }
            else
            {
                //Refresh the hierarchy to reflect any new files that exist.
                m_DocumentHierarchy.Invalidate();
            }
        }

        /// <summary>
        /// Lets a caller forward mouse moves from elsewhere: the coordinates are recomputed from
        /// the current cursor position relative to the tree, because e's location is relative to
        /// whichever control raised it.
        /// </summary>
        public void OnMouseMove( object sender, MouseEventArgs e )
        {
            Point p = this.GetHierarchyCursorLocation();

            m_DocumentHierarchy.DoMouseMove( this, new MouseEventArgs( e.Button, e.Clicks, p.X, p.Y, e.Delta ) );
        }

        /// <summary>
        /// Key events forwarded from outside are passed straight into the tree, where they reach
        /// the same KeyDown and KeyUp shortcut handlers.
        /// </summary>
        public void OnKeyDown( object sender, KeyEventArgs e )
        {
            this.m_DocumentHierarchy.DoKeyDown( sender, e );
        }

        public void OnKeyUp( object sender, KeyEventArgs e )
        {
            this.m_DocumentHierarchy.DoKeyUp( sender, e );
        }

        public void OnKeyPress( object sender, KeyPressEventArgs e )
        {
            this.m_DocumentHierarchy.DoKeyPress( sender, e );
        }

        /// <summary>
        /// Sends a forwarded wheel event to whichever list lies under the cursor, giving that list
        /// focus and translating the position into its client coordinates; the tree is checked
        /// first, and if neither list is under the cursor the event is dropped.
        /// </summary>
        public void DoMouseWheel( object sender, MouseEventArgs e )
        {
            Point location = Cursor.Position;
            Point localLocation = this.m_DocumentHierarchy.PointToClient( location );
            Point localLocation2 = this.m_oPendingChangesList.PointToClient( location );

            Rectangle clientRect = this.m_DocumentHierarchy.ClientRectangle;
            if (clientRect.Contains( localLocation ))
            {
                this.m_DocumentHierarchy.Focus();
                m_DocumentHierarchy.DoMouseWheel( this.m_DocumentHierarchy, new MouseEventArgs( e.Button, e.Clicks, localLocation.X, localLocation.Y, e.Delta ) );
            }
            else if (m_oPendingChangesList.ClientRectangle.Contains( localLocation2 ))
            {
                 m_oPendingChangesList.Focus();
                 m_oPendingChangesList.DoMouseWheel( this.m_oPendingChangesList , new MouseEventArgs( e.Button, e.Clicks, localLocation2.X, localLocation2.Y, e.Delta ) );
            }
        }
        #endregion Hierarchy View

        #region Pending Changes View

        /// <summary>
        /// Builds the pending-changes list inside the collapse panel. Sorting is off, so nodes keep
        /// the order in which the created-event handler appends them.
        /// </summary>
        protected void InitializePendingChangesView()
        {
            this.resizableCollapsePanel1 = new ResizableCollapsePanel();
            this.resizableCollapsePanel1.Text = Resources.StrPendingChanges;
            this.resizableCollapsePanel1.Dock = DockStyle.Bottom;

            this.m_oPendingChangesList = new TLView();
            this.m_oPendingChangesList.HighlightOnMouseOver = true;
            this.m_oPendingChangesList.Dock = DockStyle.Fill;
            this.m_oPendingChangesList.AllowTreeRightClick = false;
            this.m_oPendingChangesList.AllowTreeSelection = false;
            this.m_oPendingChangesList.AllowDrop = true;
            this.m_oPendingChangesList.GroupStyle = TLView.GroupStyleEnum.DirectoryTree;
            this.m_oPendingChangesList.ShowHeader = false;
            this.m_oPendingChangesList.ShowNodesWithNoChildren = true;
            this.m_oPendingChangesList.ShowTotals = false;
            this.m_oPendingChangesList.SortItems = false;
            this.m_oPendingChangesList.SortChildren = false;
            this.m_oPendingChangesList.WordWrap = false;
            this.m_oPendingChangesList.SetBackgroundGradient( ColorUtil.BB_COLOR_TABLE.GradientBegin, ColorUtil.BB_COLOR_TABLE.GradientEnd, this.StudioPanel );
            this.m_oPendingChangesList.AddColumn( new TLColumn( "Name", 150, true, true ) );
            this.m_oPendingChangesList.ActiveColumnIndex = 0;

            this.m_oPendingChangesList.KeyDown += new KeyEventHandler( m_oPendingChangesList_KeyDown );
            this.m_oPendingChangesList.KeyUp += new KeyEventHandler( m_oPendingChangesList_KeyUp );
            this.m_oPendingChangesList.MouseClick += new MouseEventHandler( m_oPendingChangesList_MouseClick );
            this.m_oPendingChangesList.MouseDoubleClick += new MouseEventHandler( m_oPendingChangesList_MouseDoubleClick );
            this.m_oPendingChangesList.MouseLeave += new EventHandler( m_oPendingChangesList_MouseLeave );
            this.m_oPendingChangesList.OnBeforeMouseWheel += new TLView.MouseEventBoolHandler( m_oPendingChangesList_OnBeforeMouseWheel );
            this.m_oPendingChangesList.MouseMove += new MouseEventHandler( m_oPendingChangesList_MouseMove );
            this.m_oPendingChangesList.MouseEnter += new EventHandler( m_oPendingChangesList_MouseEnter );
            this.m_oPendingChangesList.OnHighlightNode += new TLView.TLNodeHandler( m_oPendingChangesList_OnHighlightNode );
            this.m_oPendingChangesList.MouseHover += new EventHandler( m_oPendingChangesList_MouseHover );

            this.resizableCollapsePanel1.Controls.Add( this.m_oPendingChangesList );
        }

        /// <summary>
        /// Forwards hover to the node's column-0 sub item when it implements the hover interface;
        /// unlike the tree's hover handler it does not check ShowingContextMenu.
        /// </summary>
        void m_oPendingChangesList_MouseHover( object sender, EventArgs e )
        {
            PendingChangesTLNode item = GetPendingChangeNodeUnderCursor();

            if (item == null)
                return;

            IATLSubItemMouseHover tlSubItemMouseHover = item.GetSubItem( 0 ) as IATLSubItemMouseHover;
            if (tlSubItemMouseHover != null)
                tlSubItemMouseHover.MouseHover( sender, e );
        }

        /// <summary>
        /// A new highlight hides the list's tooltip and resets hover tracking on the list's window
        /// handle.
        /// </summary>
        void m_oPendingChangesList_OnHighlightNode( TLNode node )
        {
            this.m_oPendingChangesList.HideToolTip();
            FormsUtil.ResetMouseHover( this.m_oPendingChangesList.Handle );
        }

        /// <summary>
        /// Same hover-tracking logic as the tree's MouseMove, using
        /// m_oTLSubItemPendingChangesMouseOver so the two lists track independently.
        /// </summary>
        void m_oPendingChangesList_MouseMove( object sender, MouseEventArgs e )
        {
            bool bDoInvalidate = false;
            TLView.MouseNodePositionEnum position;
            TLNode ownerNode = this.m_oPendingChangesList.FindNodeFromPoint( e.Location, out position );

            if (position != TLView.MouseNodePositionEnum.COL_HEADER)
            {
                if (ownerNode != null)
                {
                    ATLSubItem newItem = ownerNode.GetSubItem( 0 );

                    if (this.m_oTLSubItemPendingChangesMouseOver != newItem)
                    {
                        bDoInvalidate = true;

                        // Handle a new mouse over item being hit, (the old one has been left).
                        if (newItem != null)
                        {
                            // Alert the old item that it has been left.
                            IATLSubItemMouseLeave leave = this.m_oTLSubItemPendingChangesMouseOver as IATLSubItemMouseLeave;
                            if (leave != null)
                                leave.MouseLeave( sender, EventArgs.Empty );

                            // Set the new item as the item being hovered over.
                            this.m_oTLSubItemPendingChangesMouseOver = newItem;

                            if (this.m_oTLSubItemPendingChangesMouseOver != null)
                            {
                                // Alert the new item that it has been entered.
                                IATLSubItemMouseEnter enter = this.m_oTLSubItemPendingChangesMouseOver as IATLSubItemMouseEnter;
                                if (enter != null)
                                    enter.MouseEnter( sender, EventArgs.Empty );
                            }
                        }
                    }

                    if (this.m_oTLSubItemPendingChangesMouseOver != null)
                    {
                        // Alert the item that a mouse event has occured.
                        IATLSubItemMouseMove move = this.m_oTLSubItemPendingChangesMouseOver as IATLSubItemMouseMove;
                        if (move != null)
                        {
                            if (move.MouseMove( sender, e ))
                            {
                                bDoInvalidate = true;
                            }
                        }
                    }
                }
            }
            else if (this.m_oTLSubItemPendingChangesMouseOver != null)
            {
                bDoInvalidate = true;

                // Alert the old item that it has been left.
                IATLSubItemMouseLeave leave = this.m_oTLSubItemPendingChangesMouseOver as IATLSubItemMouseLeave;
                if (leave != null)
                    leave.MouseLeave( sender, EventArgs.Empty );

                this.m_oTLSubItemPendingChangesMouseOver = null;
            }

            // If the state of the item being hovered has changed, repaint the pending-changes list.
            if (bDoInvalidate)
            {
                this.m_oPendingChangesList.Invalidate();
            }
        }

        /// <summary>
        /// Same enter logic as the tree, with the pending list's own tracking field.
        /// </summary>
        void m_oPendingChangesList_MouseEnter( object sender, EventArgs e )
        {
            PendingChangesTLNode item = this.GetPendingChangeNodeUnderCursor();

            if (item != null)
            {
                ATLSubItem newItem = item.GetSubItem( 0 );

                // Handle a new mouse over item being hit, (the old one has been left).
                if (this.m_oTLSubItemPendingChangesMouseOver != newItem)
                {
                    // Alert the old item that it has been left.
                    IATLSubItemMouseLeave leave = this.m_oTLSubItemPendingChangesMouseOver as IATLSubItemMouseLeave;
                    if (leave != null)
                        leave.MouseLeave( sender, e );

                    // Set the new item as the item being hovered over.
                    this.m_oTLSubItemPendingChangesMouseOver = newItem;
                }

                if (this.m_oTLSubItemPendingChangesMouseOver != null)
                {
                    // Alert the new item that it has been entered.
                    IATLSubItemMouseEnter enter = this.m_oTLSubItemPendingChangesMouseOver as IATLSubItemMouseEnter;
                    if (enter != null)
                        enter.MouseEnter( sender, e );
                }
            }
        }

        private Point GetPendingChangesCursorLocation()
        {
            return this.m_oPendingChangesList.PointToClient( Cursor.Position );
        }

        private PendingChangesTLNode GetPendingChangeNodeUnderCursor()
        {
            Point p = this.GetPendingChangesCursorLocation();
            return this.GetPendingChangeNodeAt( p );
        }

        private PendingChangesTLNode GetPendingChangeNodeAt( Point location )
        {
            TLView.MouseNodePositionEnum position;
            PendingChangesTLNode item = this.m_oPendingChangesList.FindNodeFromPoint( location, out position ) as PendingChangesTLNode;

            return item;
        }

        #endregion

        /// <summary>
        /// Returns true when the cursor is inside the pending list; otherwise the wheel event is
        /// passed to Core.InputManager with m_DocumentHierarchy as the control argument and false
        /// is returned.
        /// </summary>
        bool m_oPendingChangesList_OnBeforeMouseWheel( object sender, MouseEventArgs e )
        {
            Point point = this.GetPendingChangesCursorLocation();

            if (this.m_oPendingChangesList.ClientRectangle.Contains( point ))
            {
                return true;
            }

            Core.InputManager.MouseWheel( this.m_DocumentHierarchy, e );
            return false;
        }

        /// <summary>
        /// Clears only the highlight; the tracked sub item is neither notified nor cleared here.
        /// </summary>
        void m_oPendingChangesList_MouseLeave( object sender, EventArgs e )
        {
            // Reset who is selected so it will repaint for us
            this.m_oPendingChangesList.HighlightNode = null;
            this.m_oPendingChangesList.Invalidate();
        }

        void m_oPendingChangesList_MouseClick( object sender, MouseEventArgs e )
        {
            // Clearing the tree's selection keeps only one list selected, mirroring the tree's own
            // click handler.
            this.m_DocumentHierarchy.SelectedNode = null;

            if (e.Button == MouseButtons.Right)
            {
                Point p = this.GetPendingChangesCursorLocation();

                try
                {
                    Revu.Application.WaitCursor();

                    // The menu is built from the tags of the selected pending-change nodes; nodes
                    // of any other type are skipped by OfType.
                    var selectedNodes = this.m_oPendingChangesList.SelectedNodes
                                                .OfType<PendingChangesTLNode>()
                                                .Select( e2 => e2.GetTag<PendingChangeItem>() )
                                                .ToList();

                    IPendingChangesContextMenuPolicy contextPolicy = new PendingChangesContextMenuPolicy(this.ProjectContext);

                    IContextMenuFactory contextView = new PendingChangesContextMenuFactory( contextPolicy, this, this.ProjectContext, selectedNodes );
                    m_ctmProject.Items.Clear();
                    m_ctmProject.Items.AddRange( contextView.GetContextMenu() );
                }
                finally
                {
                    Revu.Application.ResetCursorToDefault();
                    m_ctmProject.Show( this.m_oPendingChangesList, p );
                }
            }
        }

        void m_oPendingChangesList_KeyDown( object sender, KeyEventArgs e )
        {
        }

        void m_oPendingChangesList_KeyUp( object sender, KeyEventArgs e )
        {
        }

        /// <summary>
        /// Double click opens the project file behind a pending change. Right button, an open menu,
        /// empty space and nodes that have children are all ignored, so only leaf entries open
        /// anything.
        /// </summary>
        void m_oPendingChangesList_MouseDoubleClick( object sender, MouseEventArgs e )
        {
            if (e.Button == MouseButtons.Right)
            {
                return;
            }

            if (this.ShowingContextMenu)
            {
                return;
            }

            PendingChangesTLNode item = GetPendingChangeNodeUnderCursor();
            if (item == null)
                return;

            if (item.Children.Any())
            {
                return;
            }

            if (item.Tag is PendingChangeItem)
            {
                var pendingChange = item.Tag as PendingChangeItem;
                // The file is resolved through the pending-changes menu factory's helper, so the
                // double click and the menu's open command find the same file.
                var file = PendingChangesContextMenuFactory.GetProjectFileFor( pendingChange, ProjectContext );
                Open( file );
            }
        }

        #region Context Menu Handling

        /// <summary>
        /// Appends a node for the new pending change and rebuilds the list; runs on the UI thread
        /// by re-posting itself.
        /// </summary>
        private void m_oPendingChangesList_CreatedPendingChangeEvent( PendingChangeItem obj )
        {
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.BeginInvoke(
                    new Action<PendingChangeItem>( this.m_oPendingChangesList_CreatedPendingChangeEvent ),
                    new object[] { obj } );
            }
            else
            {
                this.m_oPendingChangesList.AddManualNode(
                    new PendingChangesTLNode( obj ) );

                this.m_oPendingChangesList.Rebuild( true );
            }
        }

        /// <summary>
        /// Finds the list node whose pending change has the same ID and swaps in the new item
        /// object, which keeps the node and its selection. When the change is Completed, the
        /// project file with that ID has its working copy marked SYNCED and its document status
        /// refreshed, and the tree is repainted so the file's node shows the new state.
        /// </summary>
        private void m_oPendingChangesList_UpdatedPendingChangeEvent( PendingChangeItem pendingChangeItem )
        {
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.BeginInvoke(
                    new Action<PendingChangeItem>( this.m_oPendingChangesList_UpdatedPendingChangeEvent ),
                    new object[] { pendingChangeItem } );
            }
            else
            {
                var pendingChangesTLNodes = m_oPendingChangesList.Nodes.OfType<PendingChangesTLNode>();
                // Linear search over the list's nodes; an update for an ID with no node is
                // ignored.
                var targetTlNode = pendingChangesTLNodes.FirstOrDefault(
                    p => p.GetTag<PendingChangeItem>().ID == pendingChangeItem.ID );
                if (targetTlNode != null)
                {
                    //  Updates the item but retains selection.
                    targetTlNode.PendingChangeItem = pendingChangeItem;
                    this.m_oPendingChangesList.Invalidate();
                    if (pendingChangeItem.State == Mirilix.Studio.Client.Cache.Metadata.PendingChangeState.Completed)
                    {
                        // The lookup uses the pending change's ID as a file ID, so the two must
                        // share the same ID space; when no file matches, only the repaint happens.
                        IProjectFile pTarget = ProjectContext.FindFileByID( pendingChangeItem.ID );
                        if (pTarget != null)
                        {
                            // OpenFileTransition is used here only to get the file's working copy;
                            // SourceWorkingCopy may return null, in which case nothing is marked.
                            ITransition transition = new OpenFileTransition( this.ProjectContext, pTarget );
                            DMSStudioProjectDocument file = transition.SourceWorkingCopy();
                            if (file != null)
                            {
                                file.DocumentState = AStudioProjectDocComponent.DocType.SYNCED;
                                RevuIntegrationService revuInterface = new RevuIntegrationService();
                                revuInterface.RefreshDMSStatus( file );
                            }
                        }

                        this.m_DocumentHierarchy.Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Removes the node for the deleted pending change, rebuilds the list and repaints the tree
        /// so the file's node no longer shows a pending change; an unknown ID is ignored.
        /// </summary>
        private void m_oPendingChangesList_DeletedPendingChangeEvent( PendingChangeItem pendingChangeItem )
        {
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.BeginInvoke(
                    new Action<PendingChangeItem>( this.m_oPendingChangesList_DeletedPendingChangeEvent ),
                    new object[] { pendingChangeItem } );
            }
            else
            {
                var pendingChangesTLNodes = m_oPendingChangesList.Nodes.OfType<PendingChangesTLNode>();
                var targetTlNode = pendingChangesTLNodes.FirstOrDefault(
                    p => p.GetTag<PendingChangeItem>().ID == pendingChangeItem.ID );
                if (targetTlNode != null)
                {
                    this.m_oPendingChangesList.RemoveManualNode( targetTlNode, true );
                    this.m_oPendingChangesList.Rebuild( true );
                    this.m_DocumentHierarchy.Invalidate();
                }
            }
        }

        #endregion

        /// <summary>
        /// Adds the header and the empty-project panel to StudioPanel. It does not remove other
        /// controls, so callers run Hide first. The Fill panel is brought to the front last;
        /// WinForms docks controls from the back of the z-order forward, so the front Fill control
        /// takes the space left under the Top-docked header.
        /// </summary>
        private void ShowNewProjectView()
        {
            if (this.StudioPanel.InvokeRequired)
            {
                this.StudioPanel.BeginInvoke( new Action( ShowNewProjectView ) );
            }
            else
            {
                this.StudioPanel.SuspendLayout();
                this.StudioPanel.Controls.Add( this.m_pnlHierarchyTop );
                this.m_pnlHierarchyTop.BringToFront();
                this.StudioPanel.Controls.Add( this.m_pnlNewProject );
                this.m_pnlNewProject.BringToFront();
                this.StudioPanel.ResumeLayout();
                this.StudioPanel.Focus();
            }
        }

        /// <summary>
        /// Adds header, tree and pending-changes panel. The collapse panel is added without
        /// BringToFront, so it stays at the back, is docked first and claims the bottom; the header
        /// then takes the top, and the tree, brought to the front last, fills what remains between
        /// them.
        /// </summary>
        private void ShowHierarchyView()
        {
            if (this.StudioPanel.InvokeRequired)
            {
                this.StudioPanel.BeginInvoke( new Action( ShowHierarchyView ) );
            }
            else
            {
                this.StudioPanel.SuspendLayout();
                this.StudioPanel.Controls.Add( this.m_pnlHierarchyTop );
                this.m_pnlHierarchyTop.BringToFront();
                this.StudioPanel.Controls.Add( this.m_DocumentHierarchy );
                this.m_DocumentHierarchy.BringToFront();
                this.StudioPanel.Controls.Add( this.resizableCollapsePanel1 );
                this.StudioPanel.ResumeLayout();
                this.StudioPanel.Focus();
            }
        }

        /// <summary>
        /// Chooses the empty-project panel or the tree from the project context's IsEmpty; like the
        /// show methods, it only adds controls.
        /// </summary>
        public void Show()
        {
            if (this.ProjectContext.IsEmpty())
            {
                ShowNewProjectView();
            }
            else
            {
                ShowHierarchyView();
            }
        }

        /// <summary>
        /// Removes all four top-level controls, whichever view was showing; removing a control that
        /// is not in the collection does nothing. Off the UI thread the removal is posted and
        /// happens later, while the event handlers call it from the UI thread, where it runs at
        /// once.
        /// </summary>
        public void Hide()
        {
            if (this.StudioPanel.InvokeRequired)
            {
                this.StudioPanel.BeginInvoke( new Action( Hide ) );
            }
            else
            {
                this.StudioPanel.SuspendLayout();
                this.StudioPanel.Controls.Remove( this.m_pnlNewProject );
                this.StudioPanel.Controls.Remove( this.m_DocumentHierarchy );
                this.StudioPanel.Controls.Remove( this.m_pnlHierarchyTop );
                this.StudioPanel.Controls.Remove( this.resizableCollapsePanel1 );
                this.StudioPanel.ResumeLayout();
                this.StudioPanel.Focus();
            }
        }

        #region TL Functions

        #region Manager

        /// <summary>
        /// Reader mode gets an upgrade message instead of the dialog. Otherwise the chosen local
        /// folder is uploaded into targetFolder by an UploadProjectFolderModel run in a dual
        /// progress view; cancelling the browser does nothing.
        /// </summary>
        public void UploadFolder( IProjectFolder targetFolder )
        {
            if (Revu.Application.Reader)
            {
                Core.DoMessage( Resources.StrStudioUpgradeRequired );
                return;
            }

            using (BBFolderBrowserDialog folderBrowserDialog = new BBFolderBrowserDialog())
            {
                folderBrowserDialog.Description = Resources.StrSelectFolderToUpload;
                folderBrowserDialog.ShowNewFolderButton = false;
                if (folderBrowserDialog.ShowDialog( Revu.Application ) == DialogResult.OK)
                {
                    UploadProjectFolderModel process = new UploadProjectFolderModel(
                        this.ProjectContext,
                        folderBrowserDialog.SelectedPath,
                        targetFolder );

                    using (var taskView = new DualProgressTaskView( process ))
                    {
                        taskView.ShowDialog( Revu.Application );
                    }
                }
            }
        }

        /// <summary>
        /// Downloads targetFolder into a local folder the user picks, which may be newly created
        /// from the dialog; the work runs in a dual progress view.
        /// </summary>
        public void DownloadCopy( IProjectFolder targetFolder )
        {
            using (BBFolderBrowserDialog oFbd = new BBFolderBrowserDialog())
            {
                oFbd.Description = Resources.StrPleaseSelectADownloadFolder;
                oFbd.ShowNewFolderButton = true;

                if (oFbd.ShowDialog( Revu.Application ) == DialogResult.OK)
                {
                    DownloadProjectFolderCopyModel process = new DownloadProjectFolderCopyModel(
                        this.ProjectContext,
                        targetFolder,
                        oFbd.SelectedPath );

                    using (var taskView = new DualProgressTaskView( process ))
                    {
                        taskView.ShowDialog( Revu.Application );
                    }
                }
            }
        }

        /// <summary>
        /// Saves a copy of one project file to a local path. PDFs get a .pdf default extension and
        /// a PDF-plus-all filter, other files only the all-files filter; the suggested name is the
        /// project file's name and an existing file prompts before overwrite.
        /// </summary>
        public void DownloadCopy( IProjectFile targetFile )
        {
            using (SaveFileDialog oFbd = new SaveFileDialog())
            {
                oFbd.AddExtension = true;
                oFbd.ValidateNames = true;
                oFbd.Title = Resources.StrSaveAs;
                oFbd.OverwritePrompt = true;

                if (targetFile.IsPDF)
                {
                    oFbd.DefaultExt = ".pdf";
                    oFbd.Filter = Resources.StrPDFAndAllFilesFilter;
                }
                else
                {
                    oFbd.Filter = Resources.StrAllFilesFilter;
                }

                oFbd.FilterIndex = 0;
                oFbd.FileName = targetFile.Name;

                if (oFbd.ShowDialog( Revu.Application ) == DialogResult.OK)
                {
                    DownloadProjectFileCopyModel process = new DownloadProjectFileCopyModel(
                        this.ProjectContext,
                        targetFile,
                        oFbd.FileName );

                    using (var taskView = new ProgressTaskView( process ))
                    {
                        taskView.ShowDialog( Revu.Application );
                    }
                }
            }
        }

        /// <summary>
        /// Asks for a folder name and creates it under targetFolder through the controller. The
        /// dialog's Tag carries targetFolder so ValidateFolderName can check the name against that
        /// folder; controller exceptions are shown as error messages.
        /// </summary>
        public void NewFolder( IProjectFolder targetFolder )
        {
            using (DialogSpecifyText dialogSpecifyText = new DialogSpecifyText( Resources.StrNewFolder, Resources.StrName ))
            {
                dialogSpecifyText.Tag = targetFolder;   // Used for validation.
                dialogSpecifyText.ValidateInputEvent += Validations.ValidateFolderName;

                if (dialogSpecifyText.ShowDialog( Revu.Application ) == DialogResult.OK)
                {
                    try
                    {
                        Controller.AddFolderToFolder( dialogSpecifyText.InputText, targetFolder );
                    }
                    catch (Exception exception)
                    {
                        Core.DoErrorMessage( exception.Message );
                    }
                }

                dialogSpecifyText.ValidateInputEvent -= Validations.ValidateFolderName;
            }
        }

        /// <summary>
        /// Runs synchronously on the UI thread through Invoke. Every expanded folder that already
        /// has child nodes is refreshed through the controller, then project info is updated;
        /// collapsed or never-loaded folders are skipped. Errors are reported as text, and the wait
        /// cursor is reset in all cases.
        /// </summary>
        public void Refresh()
        {
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.Invoke( new Action( Refresh ) );
            }
            else
            {
                try
                {
                    Revu.Application.WaitCursor();

                    // The folder list is materialized before any refresh runs, so the set of
                    // folders to refresh is fixed even if refreshing changes the tree.
                    var folders = this.m_DocumentHierarchy
                        .GetDepthFirstIteratorForManualNodes()
                        .Where( n => n.Tag is IProjectFolder )
                        .Where( ( n => !n.Collapsed && n.ChildCount > 0 ) )
                        .Select( n => n.Tag as IProjectFolder )
                        .ToList();

                    foreach (var folder in folders)
                    {
                        Controller.RefreshFolder( folder );
                    }

                    Controller.UpdateProjectInfo();
                }
                catch (Exception oEx)
                {
                    DradeZa.Util.PDFUtil.Report.Err( oEx.ToString() );
                }
                finally
                {
                    Revu.Application.ResetCursorToDefault();
                }
            }
        }
        /// <summary>
        /// Reader mode shows the upgrade message. Otherwise the user picks one or more existing
        /// files and an UploadProjectFilesModel uploads them into targetFolder; more than one file
        /// gets the dual progress view and a single file the plain one. Example: three files →
        /// DualProgressTaskView.
        /// </summary>
        public void UploadFiles( IProjectFolder targetFolder )
        {
            if (Revu.Application.Reader)
            {
                Core.DoMessage( Resources.StrStudioUpgradeRequired );
                return;
            }

            using (var openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Multiselect = true;
                openFileDialog.RestoreDirectory = true;
                openFileDialog.CheckFileExists = true;
                openFileDialog.CheckPathExists = true;
                // The filter joins two resource strings with "|", so each resource must itself be
                // a complete description-and-pattern pair for the dialog to accept it.
                openFileDialog.Filter = String.Format( "{0}|{1}",
                                                        Resources.StrAllFiles,
                                                        Resources.StrFilterPDF );

                if (openFileDialog.ShowDialog( Revu.Application ) == DialogResult.OK)
                {
                    UploadProjectFilesModel process = new UploadProjectFilesModel(
                        this.ProjectContext,
                        targetFolder,
                        openFileDialog.FileNames.ToList() );

                    if (openFileDialog.FileNames.Count() > 1)
                    {
                        using (var taskView = new DualProgressTaskView( process ))
                        {
                            taskView.ShowDialog( Revu.Application );
                        }
                    }
                    else
                    {
                        using (var taskView = new ProgressTaskView( process ))
                        {
                            taskView.ShowDialog( Revu.Application );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Renames a folder through the controller. The dialog's Tag is the folder's parent, so the
        /// validator checks the new name among the folder's siblings; the current name is
        /// prefilled, and failures are shown as error messages with the wait cursor reset in
        /// finally.
        /// </summary>
        public void RenameFolder( IProjectFolder targetFolder )
        {
            using (DialogSpecifyText dialogSpecifyText = new DialogSpecifyText( Resources.StrRename, Resources.StrName ))
            {
                dialogSpecifyText.Tag = ProjectContext.FindParentOf( targetFolder.ID );
                dialogSpecifyText.InputText = targetFolder.Name;
                dialogSpecifyText.ValidateInputEvent += Validations.ValidateFolderName;

                if (dialogSpecifyText.ShowDialog( Revu.Application ) == DialogResult.OK)
                {
                    try
                    {
                        Revu.Application.WaitCursor();
                        Controller.RenameFolder( targetFolder, dialogSpecifyText.InputText );
                    }
                    catch (Exception exception)
                    {
                        Core.DoErrorMessage( exception.Message );
                    }
                    finally
                    {
                        Revu.Application.ResetCursorToDefault();
                    }
                }

                dialogSpecifyText.ValidateInputEvent -= Validations.ValidateFolderName;
            }
        }

        /// <summary>
        /// Confirms with a Yes/No question naming the folder, and only a Yes reaches the
        /// controller; exceptions become error messages.
        /// </summary>
        public void DeleteFolder( IProjectFolder targetFolder )
        {
            using (DialogQuestion dialogQuestion = new DialogQuestion())
            {
                dialogQuestion.SetupQuestion(
                    Resources.StrDeleteFilesAndFolders,
                    string.Format( Resources.StrAreYouSureYouWantToDelete, targetFolder.Name ),
                    DialogQuestion.DialogQuestionEnum.Yes_No );

                if (dialogQuestion.ShowDialog( Revu.Application ) == DialogResult.Yes)
                {
                    try
                    {
                        Controller.DeleteFolder( targetFolder );
                    }
                    catch (Exception exception)
                    {
                        Core.DoErrorMessage( exception.Message );
                    }
                }
            }
        }

        /// <summary>
        /// Shows the modal properties dialog for one folder.
        /// </summary>
        public void ShowProperties( IProjectFolder targetFolder )
        {
            using (var dialogProperties = new DialogProperties( targetFolder ))
            {
                dialogProperties.ShowDialog( Revu.Application );
            }
        }

        /// <summary>
        /// Deletes several folders after one confirmation that states their count. The list is
        /// reversed first, which puts children before parents only when the input lists parents
        /// before their children: [A, A/B] becomes [A/B, A].
        /// </summary>
        public void DeleteFolder( IEnumerable<IProjectFolder> targetFolders )
        {
            using (DialogQuestion dialogQuestion = new DialogQuestion())
            {
                //Delete in reverse order to ensure childs are deleted first before parents
                List<IProjectFolder> FoldersReverse = targetFolders.ToList();
                FoldersReverse.Reverse();

                dialogQuestion.SetupQuestion(
                    Resources.StrDeleteFilesAndFolders,
                    string.Format(
                        Resources.StrAreYouSureYouWantToDeleteItems, FoldersReverse.Count ),
                    DialogQuestion.DialogQuestionEnum.Yes_No );

                if (dialogQuestion.ShowDialog( Revu.Application ) == DialogResult.Yes)
                {
                    try
                    {
                        Controller.DeleteFolders( FoldersReverse );
                    }
                    catch (Exception exception)
                    {
                        Core.DoErrorMessage( exception.Message );
                    }
                }
            }
        }

        /// <summary>
        /// Deletes a mixed set of files and folders after one confirmation showing their count;
        /// targetItems is enumerated once for the count and again by the controller.
        /// </summary>
        public void DeleteItems( IEnumerable<IProjectItem> targetItems )
        {
            using (DialogQuestion dialogQuestion = new DialogQuestion())
            {
                dialogQuestion.SetupQuestion(
                    Resources.StrDeleteFilesAndFolders,
                    string.Format(
                        Resources.StrAreYouSureYouWantToDeleteItems, targetItems.Count() ),
                    DialogQuestion.DialogQuestionEnum.Yes_No );

                if (dialogQuestion.ShowDialog( Revu.Application ) == DialogResult.Yes)
                {
                    try
                    {
                        Controller.DeleteProjectItems( targetItems );
                    }
                    catch (Exception exception)
                    {
                        Core.DoErrorMessage( exception.Message );
                    }
                }
            }
        }

        #endregion

        #region Context

        /// <summary>
        /// Opens a file through OpenFileWorkflow, passing the user preference that decides whether
        /// opening also checks the file out. Like every workflow method here, it wraps the workflow
        /// in SafeWorkflowContext and executes it synchronously.
        /// </summary>
        public void Open( IProjectFile targetFile )
        {
            IWorkflow openFileWorkflow = new OpenFileWorkflow( StudioManager.Client.ActiveProject,
                                                                targetFile,
                                                                DradeZa.APreferences.Keg.DMSProjectsCheckoutOnOpen );
            // Each workflow method in this region builds its workflow, wraps it the same way and
            // calls Execute; only the workflow type and its arguments differ.
            openFileWorkflow = new SafeWorkflowContext( openFileWorkflow );
            openFileWorkflow.Execute();
        }

        public void CheckOut( IProjectFile targetFile )
        {
            IWorkflow checkoutWorkflow = new CheckoutWorkflow( ProjectContext, targetFile );
            checkoutWorkflow = new SafeWorkflowContext( checkoutWorkflow );
            checkoutWorkflow.Execute();
        }

        public void CheckIn( IProjectFile targetFile )
        {
            IWorkflow checkinWorkflow = new CheckinWorkflow( ProjectContext, targetFile );
            checkinWorkflow = new SafeWorkflowContext( checkinWorkflow );
            checkinWorkflow.Execute();
        }

        /// <summary>
        /// Joins the session the file currently belongs to, using the file's SessionID.
        /// </summary>
        public void JoinSession( IProjectFile targetFile )
        {
            JoinSession( targetFile.SessionID );
        }

        /// <summary>
        /// Joins publicSessionID when the client is in no session or in a different one; when it is
        /// already in that session the session panel is just brought up. Example: active session
        /// "A" and request "B" → join B; request "A" → show panel.
        /// </summary>
        public void JoinSession( string publicSessionID )
        {
            if (!StudioManager.Client.InSession)
            {
                this.StudioPanel.JoinSession( publicSessionID );
            }
            else if (StudioManager.Client.ActiveSession.SessionID != publicSessionID)
            {
                this.StudioPanel.JoinSession( publicSessionID );
            }
            else
            {
                this.StudioPanel.ShowSessionPanel();
            }
        }

        /// <summary>
        /// Updates project info first so the permission check sees current roles; without access to
        /// the folder the role error message is shown and the dialog is skipped. Any exception,
        /// including from the update, is shown as an error message.
        /// </summary>
        public void ShowCheckOutReview( IProjectFolder targetFolder )
        {
            try
            {
                Controller.UpdateProjectInfo();
                bool hasPermissionToSeeFolderContents = new ProjectItemContextMenuPolicy( ProjectContext ).ShowCheckOutReview( targetFolder );
                if (!hasPermissionToSeeFolderContents)
                {
                    Core.DoErrorMessage( CErrorCodes.Lookup( (int)CErrorCodes.MirilixErrors.ROLE_IS_NOT_IN_FOLDER ) );
                    return;
                }
                using (var dialogCheckoutReview = new DialogCheckoutReview( ProjectContext, targetFolder.ID ))
                {
                    dialogCheckoutReview.ShowDialog( Revu.Application );
                }
            }
            catch (Exception oEx)
            {
                Core.DoErrorMessage( oEx.Message );
            }
        }

        /// <summary>
        /// UndoCheckOut and RevokeCheckOut use the same workflow; the third argument is false here
        /// and true for a revoke.
        /// </summary>
        public void UndoCheckOut( IProjectFile targetFile )
        {
            IWorkflow undoCheckoutWorkflow = new UndoCheckoutWorkflow( ProjectContext, targetFile, false );
            undoCheckoutWorkflow = new SafeWorkflowContext( undoCheckoutWorkflow );
            undoCheckoutWorkflow.Execute();
        }

        public void RevokeCheckOut( IProjectFile targetFile )
        {
            IWorkflow revokeCheckOut = new UndoCheckoutWorkflow( ProjectContext, targetFile, true );
            revokeCheckOut = new SafeWorkflowContext( revokeCheckOut );
            revokeCheckOut.Execute();
        }

        public void ReplaceFile( IProjectFile targetFile )
        {
            IWorkflow replaceFileWorkflow = new ReplaceFileWorkflow( ProjectContext, targetFile );
            replaceFileWorkflow = new SafeWorkflowContext( replaceFileWorkflow );
            replaceFileWorkflow.Execute();
        }

        /// <summary>
        /// Renames a file through the controller. Tag carries the parent folder for
        /// ValidateFileName, and the current name is prefilled so the user edits it rather than
        /// retyping it.
        /// </summary>
        public void RenameFile( IProjectFile targetFile )
        {
            using (DialogSpecifyText dialogSpecifyText = new DialogSpecifyText( Resources.StrRename, Resources.StrName ))
            {
                dialogSpecifyText.Tag = ProjectContext.FindParentOf( targetFile.ID );
                dialogSpecifyText.ValidateInputEvent += Validations.ValidateFileName;
                dialogSpecifyText.InputText = targetFile.Name;

                if (dialogSpecifyText.ShowDialog( Revu.Application ) == DialogResult.OK)
                {
                    try
                    {
                        Revu.Application.WaitCursor();
                        Controller.RenameFile( targetFile, dialogSpecifyText.InputText );
                    }
                    catch (Exception exception)
                    {
                        Core.DoErrorMessage( exception.Message );
                    }
                    finally
                    {
                        Revu.Application.ResetCursorToDefault();
                    }
                }

                dialogSpecifyText.ValidateInputEvent -= Validations.ValidateFolderName;
            }
        }

        /// <summary>
        /// Deletes one file after a Yes answer to a question naming it; exceptions become error
        /// messages.
        /// </summary>
        public void DeleteFile( IProjectFile targetFile )
        {
            using (DialogQuestion dialogQuestion = new DialogQuestion())
            {
                dialogQuestion.SetupQuestion(
                    Resources.StrDeleteFilesAndFolders,
                    string.Format( Resources.StrAreYouSureYouWantToDelete, targetFile.Name ),
                    DialogQuestion.DialogQuestionEnum.Yes_No );

                if (dialogQuestion.ShowDialog( Revu.Application ) == DialogResult.Yes)
                {
                    try
                    {
                        Controller.DeleteFile( targetFile );
                    }
                    catch (Exception exception)
                    {
                        Core.DoErrorMessage( exception.Message );
                    }
                }
            }
        }

        /// <summary>
        /// Builds the history workflow from StudioManager.Client.ActiveProject directly, which is
        /// the same object ProjectContext returns.
        /// </summary>
        public void ShowHistory( IProjectFile targetFile )
        {
            IWorkflow showHistoryWorkflow = new ShowVersionHistoryWorkflow( StudioManager.Client.ActiveProject, targetFile );
            showHistoryWorkflow = new SafeWorkflowContext( showHistoryWorkflow );
            showHistoryWorkflow.Execute();
        }

        public void ShowProperties( IProjectFile targetFile )
        {
            IWorkflow showPropertiesWorkflow = new ShowPropertiesWorkflow( ProjectContext, targetFile );
            showPropertiesWorkflow = new SafeWorkflowContext( showPropertiesWorkflow );
            showPropertiesWorkflow.Execute();
        }

        /// <summary>
        /// Runs a separate open workflow per file, in order, unlike CheckOut and CheckIn below,
        /// which hand the whole set to one workflow.
        /// </summary>
        public void Open( IEnumerable<IProjectFile> targetFiles )
        {
            foreach (IProjectFile file in targetFiles)
            {
                Open( file );
            }
        }

        public void CheckOut( IEnumerable<IProjectFile> targetFiles )
        {
            IWorkflow checkoutWorkflow = new CheckoutWorkflow( ProjectContext, targetFiles );
            checkoutWorkflow = new SafeWorkflowContext( checkoutWorkflow );
            checkoutWorkflow.Execute();
        }

        /// <summary>
        /// The batch check-in uses BulkCheckinWorkflow rather than CheckinWorkflow.
        /// </summary>
        public void CheckIn( IEnumerable<IProjectFile> targetFiles )
        {
            IWorkflow checkinWorkflow = new BulkCheckinWorkflow( ProjectContext, targetFiles );
            checkinWorkflow = new SafeWorkflowContext( checkinWorkflow );
            checkinWorkflow.Execute();
        }

        public void UndoCheckOut( IEnumerable<IProjectFile> targetFiles )
        {
            IWorkflow undoCheckoutWorkflow = new UndoCheckoutWorkflow( ProjectContext, targetFiles );
            undoCheckoutWorkflow = new SafeWorkflowContext( undoCheckoutWorkflow );
            undoCheckoutWorkflow.Execute();
        }

        /// <summary>
        /// Multi-file delete: one question showing the count, then a single controller call for all
        /// files.
        /// </summary>
        public void DeleteFile( IEnumerable<IProjectFile> targetFiles )
        {
            using (DialogQuestion dialogQuestion = new DialogQuestion())
            {
                dialogQuestion.SetupQuestion(
                    Resources.StrDeleteFilesAndFolders,
                    string.Format(
                        Resources.StrAreYouSureYouWantToDeleteItems, targetFiles.Count() ),
                    DialogQuestion.DialogQuestionEnum.Yes_No );

                if (dialogQuestion.ShowDialog( Revu.Application ) == DialogResult.Yes)
                {
                    try
                    {
                        Controller.DeleteFiles( targetFiles );
                    }
                    catch (Exception exception)
                    {
                        Core.DoErrorMessage( exception.Message );
                    }
                }
            }
        }

        /// <summary>
        /// Creates a session named by the user and sends the files to it. Project info is updated
        /// before the policy checks that the role can use the files' folders, and a failure shows
        /// the role error and stops. The session is created and joined inside a progress dialog; if
        /// creation throws, the error is reported and publicSessionID stays null. The files are
        /// sent only when the client is actively in the returned session.
        /// </summary>
        public void SendToNewSession( IEnumerable<IProjectFile> targetFiles )
        {
            using (DialogSpecifyText dialog = new DialogSpecifyText( Resources.StrNewSession, Resources.StrName ))
            {
                dialog.ValidateInputEvent += Validations.ValidateSessionName;

                if (dialog.ShowDialog( Revu.Application ) == DialogResult.OK)
                {
                    Controller.UpdateProjectInfo();

                    var contextPolicy = new ProjectItemContextMenuPolicy( ProjectContext );
                    bool roleIsInFolder = contextPolicy.AddToNewSession( targetFiles );
                    if (roleIsInFolder == false)
                        {
                            Core.DoErrorMessage( CErrorCodes.Lookup((int)CErrorCodes.MirilixErrors.ROLE_IS_NOT_IN_FOLDER) );
                            return;
                        }

                    // Assigned inside the progress callback; it is read only after RunProgress
                    // returns, so the check below sees the callback's result.
                    string publicSessionID = null;
                    DialogStudioProgress.RunProgress(
                        Resources.StrCreatingSession,
                        false,
                        new Handler(
                            () =>
                            {
                                try
                                {
                                    publicSessionID = ProjectContext.CreateSessionAndJoin( dialog.InputText );
                                }
                                catch (Exception oEx)
                                {
                                    DradeZa.Util.PDFUtil.Report.Err( oEx );
                                }
                            } ),
                        2000 );
                    // Start downloading after creating the session and joining the session has been completed.
                    if (StudioManager.Client.ActivelyInSession( publicSessionID ))
                    {
                        SendToExistingSession( targetFiles, publicSessionID );
                    }
                }

                dialog.ValidateInputEvent -= Validations.ValidateSessionName;
            }
        }

        /// <summary>
        /// Sends files one by one; each send catches its own errors, so one failed file does not
        /// stop the rest.
        /// </summary>
        public void SendToExistingSession( IEnumerable<IProjectFile> targetFiles, string publicSessionID )
        {
            foreach (IProjectFile file in targetFiles)
            {
                SendToExistingSession( file, publicSessionID );
            }
        }

        /// <summary>
        /// Checks the file out to the session and turns known error codes into specific messages: a
        /// name clash in the session and a checkout held by another user get formatted messages
        /// with file and session, and any other StudioException or general exception shows its own
        /// message.
        /// </summary>
        public void SendToExistingSession( IProjectFile targetFile, string publicSessionID )
        {
            try
            {
                ProjectContext.CheckoutFileToSession( targetFile, publicSessionID );
            }
            catch (StudioException oEx)
            {
                switch (oEx.ErrorCode)
                {
                    case CErrorCodes.DOCUMENT_WITH_NAME_ALREADY_EXISTS_IN_SESSION:
                        Core.DoErrorMessage(
                            string.Format(
                                Properties.Resources.ErrStrCannotSendXToSessionYBecauseADocumentWithTheSameNameIsAlreadyAPartOfTheSession,
                                targetFile.Name,
                                publicSessionID ) );
                        break;

                    case CErrorCodes.DOCUMENT_IS_CHECKED_OUT_TO_A_DIFFERENT_USER:
                        Core.DoErrorMessage(
                            string.Format(
                                CoreLoc.Translated.ErrStrCannotSendXToSessionYBecauseItIsCurrentlyCheckedOutToADifferentUser,
                                targetFile.Name,
                                publicSessionID ) );
                        break;

                    default:
                        Core.DoErrorMessage( oEx.Message );
                        break;
                }
            }
            catch (Exception oEx)
            {
                Core.DoErrorMessage( oEx.Message );
            }
        }

        /// <summary>
        /// Lists the project's sessions and joins the one chosen; cancelling does nothing, and
        /// errors are shown as a plain message rather than an error.
        /// </summary>
        public void ShowSessions()
        {
            try
            {
                List<SessionDTO> sessions = ProjectContext.GetSessions();

                using (DialogSessionListing oDS = new DialogSessionListing( sessions ))
                {
                    if (oDS.ShowDialog( Revu.Application ) == DialogResult.OK)
                    {
                        SessionDTO sessionDTO = oDS.SelectedSession;

                        JoinSession( sessionDTO.PublicID );
                    }
                }
            }
            catch (Exception oEx)
            {
                Core.DoMessage( oEx.Message );
            }
        }

        #endregion

        /// <summary>
        /// Set only by Join and cleared by Leave, so every method that calls Controller expects to
        /// run between those two calls.
        /// </summary>
        IProjectViewController m_controller;
        public IProjectViewController Controller
        {
            get
            {
                return m_controller;
            }
            private set
            {
                m_controller = value;
            }
        }

        #endregion TL Functions

        /// <summary>
        /// Prepares the view for the active project. The controller is created first because the
        /// handlers and the final refresh use it. Nodes and the repository are cleared before
        /// subscribing, and all subscriptions are in place before LoadPendingChanges,
        /// InitializeProject and RefreshFolder run, so events those calls raise already reach the
        /// handlers. Handlers are added with +=, so a second Join without Leave would deliver every
        /// event twice.
        /// </summary>
        public void Join()
        {
            try
            {
                Revu.Application.WaitCursor();

                // Construct the necessary helpers and structures.
                this.Controller = new ProjectViewController( ProjectContext );

                // Clean up from the last visit if there was one.
                this.m_DocumentHierarchy.ClearManualNodes( pInvalidate: false );
                this.m_oPendingChangesList.ClearManualNodes( pInvalidate: false );
                Reset();

                ProjectContext.EditOfflineRequestedEvent += new Action<EditOfflineRequestedEventArgs>( Client_EditOfflineRequestedEvent );

                ProjectContext.AddedFileToHierarchyEvent += new Action<AddedFileToHierarchyEventArgs>( Client_AddedFileToHierarchyEvent );
                ProjectContext.BatchAddedFileToHierarchyEvent += new Action<BatchAddedFileToHierarchyEventArgs>( Client_AddedFileToHierarchyEvent );
                ProjectContext.RenamedFileEvent += new Action<RenamedFileEventArgs>( Client_RenamedFileEvent );
                ProjectContext.RemovedFileFromHierarchyEvent += new Action<RemovedFileFromHierarchyEventArgs>( Client_RemovedFileFromHierarchyEvent );
                ProjectContext.BatchRemovedFileFromHierarchyEvent += new Action<BatchRemovedFileFromHierarchyEventArgs>( Client_RemovedFileFromHierarchyEvent );
                ProjectContext.AddedFolderToHierarchyEvent += new Action<AddedFolderToHierarchyEventArgs>( Client_AddedFolderToHierarchyEvent );
                ProjectContext.RenamedFolderEvent += new Action<RenamedFolderEventArgs>( Client_RenamedFolderEvent );
                ProjectContext.RemovedFolderFromHierarchyEvent += new Action<RemovedFolderFromHierarchyEventArgs>( Client_RemovedFolderFromHierarchyEvent );
                ProjectContext.BatchRemovedFolderFromHierarchyEvent += new Action<BatchRemovedFolderFromHierarchyEventArgs>( Client_RemovedFolderFromHierarchyEvent );
                ProjectContext.CheckedInFileEvent += new Action<CheckedInFileEventArgs>(Client_CheckedInFileEvent);
                ProjectContext.CheckedOutFileEvent += new Action<CheckedOutFileEventArgs>(Client_CheckedOutFileEvent);
                ProjectContext.SentFileToSessionEvent += new Action<SentFileToSessionEventArgs>(Client_SentFileToSessionEvent);
                ProjectContext.UndoCheckOutFileEvent += new Action<UndoCheckOutFileEventArgs>( Client_UndoCheckOutFileEvent );
                ProjectContext.ProjectFileOpenedEvent += new Action<ProjectFileOpenedEventArgs>( Client_ProjectFileOpenedEvent );
                ProjectContext.FinalizeProjectSessionFileEvent += new Action<FinalizeProjectSessionFileEventArgs>( Client_FinalizeProjectSessionFileEvent );
                ProjectContext.ProjectFileClosedEvent += new Action<ProjectFileClosedEventArgs>( Client_ProjectFileClosedEvent );
                ProjectContext.UpdatedProjectEvent += new Action<UpdatedProjectEventArgs>( OnClientUpdatedProjectEvent );

                // indiv file update comes from comments, batches of files happen on other actions
                // need both events since some smaller file update can happen across several clients at the same time. 
                ProjectContext.UpdatedProjectFileEvent += new Action<StudioEventArgs.UpdatedProjectFileEventArgs>( this.OnUpdatedProjectFileEvent );
                ProjectContext.BatchUpdatedProjectFileEvent += new Action<BatchUpdatedProjectFileEventArgs>( this.OnBatchUpdatedProjectFileEvent );

                ProjectContext.UpdatedProjectFolderEvent += new Action<UpdatedProjectFolderEventArgs>( this.OnUpdatedProjectFolderEvent );

                ProjectContext.PendingChangesService.CreatedPendingChangeEvent += new Action<PendingChangeItem>( m_oPendingChangesList_CreatedPendingChangeEvent );
                ProjectContext.PendingChangesService.UpdatedPendingChangeEvent += new Action<PendingChangeItem>( this.m_oPendingChangesList_UpdatedPendingChangeEvent );
                ProjectContext.PendingChangesService.DeletedPendingChangeEvent += new Action<PendingChangeItem>( m_oPendingChangesList_DeletedPendingChangeEvent );

                // Initial population of pending changes menu.
                ProjectContext.PendingChangesService.LoadPendingChanges();

                // Initial population of project hierarchy.
                InitializeProject();

                // Other Misc book keeping features of the initial population of the hierarchy.
                Controller.UpdateProjectInfo();
                Controller.RefreshFolder( ProjectContext.FindFolderByID( 0 ) );
            }
            finally
            {
                Revu.Application.ResetCursorToDefault();
            }
        }

        /// <summary>
        /// Detaches every handler that Join attached. A new delegate instance unsubscribes the old
        /// one because delegates compare by target and method, but ProjectContext must still return
        /// the same project as at Join, or the handlers are removed from a different object.
        /// Afterwards the controller is dropped, both lists and both clipboard sets are emptied and
        /// the controls are hidden.
        /// </summary>
        public void Leave()
        {
            // Detach all Event Handlers
            ProjectContext.EditOfflineRequestedEvent -= new Action<EditOfflineRequestedEventArgs>( Client_EditOfflineRequestedEvent );

            ProjectContext.AddedFileToHierarchyEvent -= new Action<AddedFileToHierarchyEventArgs>( Client_AddedFileToHierarchyEvent );
            ProjectContext.BatchAddedFileToHierarchyEvent -= new Action<BatchAddedFileToHierarchyEventArgs>( Client_AddedFileToHierarchyEvent );
            ProjectContext.RenamedFileEvent -= new Action<RenamedFileEventArgs>( Client_RenamedFileEvent );
            ProjectContext.RemovedFileFromHierarchyEvent -= new Action<RemovedFileFromHierarchyEventArgs>( Client_RemovedFileFromHierarchyEvent );
            ProjectContext.BatchRemovedFileFromHierarchyEvent -= new Action<BatchRemovedFileFromHierarchyEventArgs>( Client_RemovedFileFromHierarchyEvent );
            ProjectContext.AddedFolderToHierarchyEvent -= new Action<AddedFolderToHierarchyEventArgs>( Client_AddedFolderToHierarchyEvent );
            ProjectContext.RenamedFolderEvent -= new Action<RenamedFolderEventArgs>( Client_RenamedFolderEvent );
            ProjectContext.RemovedFolderFromHierarchyEvent -= new Action<RemovedFolderFromHierarchyEventArgs>( Client_RemovedFolderFromHierarchyEvent );
            ProjectContext.BatchRemovedFolderFromHierarchyEvent -= new Action<BatchRemovedFolderFromHierarchyEventArgs>( Client_RemovedFolderFromHierarchyEvent );
            ProjectContext.CheckedInFileEvent -= new Action<CheckedInFileEventArgs>(Client_CheckedInFileEvent);
            ProjectContext.CheckedOutFileEvent -= new Action<CheckedOutFileEventArgs>(Client_CheckedOutFileEvent);
            ProjectContext.SentFileToSessionEvent -= new Action<SentFileToSessionEventArgs>(Client_SentFileToSessionEvent);
            ProjectContext.UndoCheckOutFileEvent -= new Action<UndoCheckOutFileEventArgs>( Client_UndoCheckOutFileEvent );
            ProjectContext.ProjectFileOpenedEvent -= new Action<ProjectFileOpenedEventArgs>( Client_ProjectFileOpenedEvent );
            ProjectContext.FinalizeProjectSessionFileEvent -= new Action<FinalizeProjectSessionFileEventArgs>( Client_FinalizeProjectSessionFileEvent );
            ProjectContext.ProjectFileClosedEvent -= new Action<ProjectFileClosedEventArgs>( Client_ProjectFileClosedEvent );
            ProjectContext.UpdatedProjectEvent -= new Action<UpdatedProjectEventArgs>( this.OnClientUpdatedProjectEvent );
            ProjectContext.BatchUpdatedProjectFileEvent -= new Action<BatchUpdatedProjectFileEventArgs>( this.OnBatchUpdatedProjectFileEvent );
            ProjectContext.UpdatedProjectFileEvent -= new Action<StudioEventArgs.UpdatedProjectFileEventArgs>( this.OnUpdatedProjectFileEvent );
            ProjectContext.UpdatedProjectFolderEvent -= new Action<UpdatedProjectFolderEventArgs>( this.OnUpdatedProjectFolderEvent );

            ProjectContext.PendingChangesService.CreatedPendingChangeEvent -= new Action<PendingChangeItem>( m_oPendingChangesList_CreatedPendingChangeEvent );
            ProjectContext.PendingChangesService.UpdatedPendingChangeEvent -= new Action<PendingChangeItem>( this.m_oPendingChangesList_UpdatedPendingChangeEvent );
            ProjectContext.PendingChangesService.DeletedPendingChangeEvent -= new Action<PendingChangeItem>( m_oPendingChangesList_DeletedPendingChangeEvent );

            Controller = null;

            this.m_DocumentHierarchy.Nodes.Clear();
            this.m_oPendingChangesList.Nodes.Clear();
            m_setCutItems.Clear();
            m_setCopiedItems.Clear();

            this.Hide();
        }

        /// <summary>
        /// True when a cut or copy is waiting to be pasted; Paste acts on whichever set is filled.
        /// </summary>
        public bool ReadyToPaste
        {
            get
            {
                return m_setCutItems.Any() || m_setCopiedItems.Any();
            }
        }


        #region Copy/Cut/Paste

        /// <summary>
        /// Returns true when the selection must be rejected, that is when the items do not all
        /// share one parent folder; Copy and Cut return early in that case. Example: files from "A"
        /// and "B" → false is computed, true is returned, nothing is marked. Callers must pass at
        /// least one item, because an empty sequence makes First throw InvalidOperationException.
        /// </summary>
        private bool IsValidForCopying( IEnumerable<IProjectItem> items )
        {
            bool valid = true;

            valid &= items.Any();
            int parentID = items.First().ParentFolderID;
            valid &= items.All( p => p.ParentFolderID == parentID );

            // Note: Validation of having the appropriate write privileges is don up the call-stack.
            return !valid;
        }

        /// <summary>
        /// Sets the display state of each item's node to NORMAL, CUT or COPIED. It runs
        /// synchronously on the UI thread, finds each node by matching item ID across all tree
        /// nodes, and repaints the tree in finally even if the loop throws. Items with no node are
        /// skipped.
        /// </summary>
        private void ChangeItemStates( IEnumerable<IProjectItem> items, ProjectItemTLNode.States state )
        {
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.Invoke(
                    new Action<IEnumerable<IProjectItem>, ProjectItemTLNode.States>(
                        this.ChangeItemStates ), new object[] { items, state } );
            }
            else
            {
                try
                {
                    var nodes = m_DocumentHierarchy.GetDepthFirstIteratorForManualNodes();
                    foreach (var targetItem in items)
                    {
                        var lambdaTargetItem = targetItem;

                        // Not exactly the most elegant solution however we only need a Reference Equal on the ID
                        // thus we use a closure over targetItem.
                        var highlighted = nodes.FirstOrDefault( p => ((IProjectItem)p.Tag).ID == lambdaTargetItem.ID );

                        if (highlighted != null)
                        {
                            var subitem = highlighted.GetSubItem( 0 );

                            // Only file and folder sub items carry a State; any other sub item
                            // type is left untouched.
                            if (subitem is ProjectFileTLSubItem)
                            {
                                var projectFile = subitem as ProjectFileTLSubItem;
                                projectFile.State = state;
                            }
                            else if (subitem is ProjectFolderTLSubItem)
                            {
                                var projectFolder = subitem as ProjectFolderTLSubItem;
                                projectFolder.State = state;
                            }
                        }
                    }
                }
                finally
                {
                    m_DocumentHierarchy.Invalidate();
                }
            }
        }

        /// <summary>
        /// Copy first restores the look of whatever was previously cut or copied, clears that set,
        /// then stores the new items and marks them COPIED. Example: cut {a}, then copy {b, c} → a
        /// returns to NORMAL, the cut set empties, and b and c show as copied.
        /// </summary>
        public void Copy(IEnumerable<IProjectItem> targetItems)
        {
            if (this.IsValidForCopying( targetItems ))
            {
                return;
            }

            if (m_setCutItems.Any())
            {
                ChangeItemStates( m_setCutItems, ProjectItemTLNode.States.NORMAL );
                m_setCutItems.Clear();
            }
            else if (m_setCopiedItems.Any())
            {
                ChangeItemStates( m_setCopiedItems, ProjectItemTLNode.States.NORMAL );
                m_setCopiedItems.Clear();
            }

            m_setCopiedItems.UnionWith( targetItems );
            this.ChangeItemStates( m_setCopiedItems, ProjectItemTLNode.States.COPIED );
        }

        /// <summary>
        /// Mirror of Copy for moves: clears the previous marking and stores the items as CUT.
        /// </summary>
        public void Cut(IEnumerable<IProjectItem> targetItems)
        {
            if (this.IsValidForCopying( targetItems ))
            {
                return;
            }

            // Reset the copied and cut items.
            if (m_setCutItems.Any())
            {
                ChangeItemStates( m_setCutItems, ProjectItemTLNode.States.NORMAL );
                m_setCutItems.Clear();
            }
            else if (m_setCopiedItems.Any())
            {
                ChangeItemStates( m_setCopiedItems, ProjectItemTLNode.States.NORMAL );
                m_setCopiedItems.Clear();
            }

            m_setCutItems.UnionWith( targetItems );
            this.ChangeItemStates( m_setCutItems, ProjectItemTLNode.States.CUT );
        }

        /// <summary>
        /// A filled cut set takes precedence and triggers a move; otherwise a filled copy set
        /// triggers a copy; with both empty nothing happens.
        /// </summary>
        public void Paste( IProjectFolder targetFolder )
        {
            if (m_setCutItems.Any())
            {
                this.MoveProjectItems( targetFolder );
            }
            else if (m_setCopiedItems.Any())
            {
                this.CopyProjectItems( targetFolder );
            }
        }

        /// <summary>
        /// Copies the marked items into pTargetFolder. The target may not be one of the copied
        /// folders or lie inside one, which would make the copy contain itself. Whether the copy
        /// runs, is rejected or throws, the finally block unmarks the items and empties the set, so
        /// the same copy cannot be pasted twice. Example: copying folder A into A/B is refused.
        /// </summary>
        private void CopyProjectItems( IProjectFolder pTargetFolder )
        {
            try
            {
                List<IProjectFolder> folders = m_setCopiedItems.OfType<IProjectFolder>().ToList();
                List<IProjectFile> files = m_setCopiedItems.OfType<IProjectFile>().ToList();

                Boolean isValid = true;

                isValid &= folders.All( p => p.ID != pTargetFolder.ID ); // Target folder is not on the list of elements to move.
                isValid &= !folders.Any( p => p.IsParentOf( pTargetFolder.ID ) ); // Target folder is not contained within a selected folder.

                if (!isValid)
                {
                    Core.DoErrorMessage( Properties.Resources.StrTheDestinationFolderIsASubfolderOfTheSourceFolder );
                    return;
                }

                UIModels.CopyProjectItemsModel process = new UIModels.CopyProjectItemsModel( this.ProjectContext, files, folders, pTargetFolder );
                using (var progressView = new ProgressTaskView( process ))
                {
                    progressView.ShowDialog( Revu.Application );
                }
            }
            finally
            {
                this.ChangeItemStates( m_setCopiedItems, ProjectItemTLNode.States.NORMAL );
                m_setCopiedItems.Clear();
            }
        }

        /// <summary>
        /// Moves the marked items into pTargetFolder after checks, any of which aborts the whole
        /// move: the target may not lie inside a moved folder, no moved file or folder may share a
        /// name with an item already in the target, and no folder may be moved into itself. The
        /// finally block always unmarks and clears the cut set.
        /// </summary>
        private void MoveProjectItems( IProjectFolder pTargetFolder )
        {
            try
            {
                List<IProjectFolder> folders = m_setCutItems.OfType<IProjectFolder>().ToList();
                List<IProjectFile> files = m_setCutItems.OfType<IProjectFile>().ToList();

                Boolean isValid = true;
                isValid &= folders.All( p => !p.IsParentOf( pTargetFolder.ID ) ); // Target folder is not contained within a selected folder.

                if (!isValid)
                {
                    Core.DoErrorMessage( Properties.Resources.StrTheDestinationFolderIsASubfolderOfTheSourceFolder );
                    return;
                }

                foreach (IProjectFile projectFile in files)
                {
                    isValid = true;
                    // HasItemWithName is checked per file against the target's current contents;
                    // the first clash shows its message and stops, so later files are not checked.
                    isValid = isValid && !this.ProjectContext.HasItemWithName( pTargetFolder.ID, projectFile.Name );

                    if (!isValid)
                    {
                        Core.DoErrorMessage(
                            string.Format( CoreLoc.Translated.ErrStrCannotMoveFileIntoFolder,
                                                  projectFile.Name,
                                                  pTargetFolder.Name ) );
                        return;
                    }
                }

                foreach (IProjectFolder projectFolder in folders)
                {
                    isValid = true;
                    isValid = isValid && !this.ProjectContext.HasItemWithName( pTargetFolder.ID, projectFolder.Name );
                    // Also refuses a folder as its own destination, which the containment check
                    // above does not cover.
                    isValid = isValid && projectFolder.ID != pTargetFolder.ID;

                    if (!isValid)
                    {
                        Core.DoErrorMessage( string.Format( CoreLoc.Translated.ErrStrCannotMoveFolderIntoFolder, projectFolder.Name, pTargetFolder.Name ) );
                        return;
                    }
                }
                UIModels.MoveProjectItemsModel process = new UIModels.MoveProjectItemsModel( this.ProjectContext, files, folders, pTargetFolder );
                using (var progressView = new ProgressTaskView( process ))
                {
                    progressView.ShowDialog( Revu.Application );
                }
            }
            finally
            {
                this.ChangeItemStates( m_setCutItems, ProjectItemTLNode.States.NORMAL );
                m_setCutItems.Clear();
            }
        }

        #endregion

        #region TL Creation Methods

        /// <summary>
        /// Factory methods used by the add handlers and InitializeProject's callers; each node is
        /// bound to the ProjectContext current at creation time.
        /// </summary>
        public TLNode CreateProjectFileNode( IProjectFile pTarget )
        {
            return new ProjectItemTLNode( this.ProjectContext, pTarget );
        }

        public TLNode CreateProjectFolderNode( IProjectFolder pTarget )
        {
            return new ProjectItemTLNode( this.ProjectContext, pTarget );
        }

        public TLNode CreateProjectNode()
        {
            return new ProjectItemTLNode( this.ProjectContext );
        }

        #endregion

        #region IProjectItemTLNodeRepository Members
        /// <summary>
        /// Maps item IDs to their tree nodes; the tree and this map are kept in step by hand, since
        /// every node attach or detach in this class is paired with an Add or Remove here.
        /// </summary>
        readonly IProjectItemTLNodeRepository repo = new ProjectItemTLNodeRepository();

        /// <summary>
        /// Reset, Add, Remove and the lookups all forward to the private repository, so the view
        /// can be passed wherever an IProjectItemTLNodeRepository is expected.
        /// </summary>
        public void Reset()
        {
            this.repo.Reset();
        }

        public void Add( int pId, TLNode pNode )
        {
            this.repo.Add( pId, pNode );
        }

        public void Remove( int pId )
        {
            this.repo.Remove( pId );
        }

        public TLNode Find( int pId )
        {
            return this.repo.Find( pId );
        }

        /// <summary>
        /// The params overload returns the nodes for several IDs at once; the single-ID Find
        /// returns one node.
        /// </summary>
        public IEnumerable<TLNode> Find( params int[] pIds )
        {
            return this.repo.Find( pIds );
        }

        public IEnumerable<TLNode> GetChildrenFor( int pId )
        {
            return this.repo.GetChildrenFor( pId );
        }

        public IEnumerable<TLNode> DepthFirstTraversal( TLNode root )
        {
            return this.repo.DepthFirstTraversal( root );
        }
        #endregion
        /// <summary>
        /// Runs the save-as workflow and then repaints both lists, since it can change a file's
        /// state and its pending changes.
        /// </summary>
        public void SaveAs( IProjectFile targetFile )
        {
            IWorkflow saveAsWorkflow = new SaveAsWorkflow( ProjectContext, targetFile );
            saveAsWorkflow = new SafeWorkflowContext( saveAsWorkflow );
            saveAsWorkflow.Execute();

            m_DocumentHierarchy.Invalidate();
            m_oPendingChangesList.Invalidate();
        }

        public void OpenProjectCopy( IProjectFile targetFile )
        {
            IWorkflow openProjectCopyFileWorkflow = new OpenProjectCopyFileWorkflow( this.ProjectContext, targetFile );
            openProjectCopyFileWorkflow = new SafeWorkflowContext( openProjectCopyFileWorkflow );
            openProjectCopyFileWorkflow.Execute();
        }

        public void EditOffline( IProjectFile targetFile )
        {
            IWorkflow editOfflineWorkflow = new EditOfflineWorkflow( ProjectContext, targetFile );
            editOfflineWorkflow = new SafeWorkflowContext( editOfflineWorkflow );
            editOfflineWorkflow.Execute();
        }

        public void RevertChanges( IProjectFile targetFile )
        {
            IWorkflow revertChangesWorkflow = new RevertChangesWorkflow( ProjectContext, targetFile );
            revertChangesWorkflow = new SafeWorkflowContext( revertChangesWorkflow );
            revertChangesWorkflow.Execute();
        }

        /// <summary>
        /// Reverts each file with its own workflow, one after another.
        /// </summary>
        public void RevertChanges( IEnumerable<IProjectFile> targetFiles )
        {
            foreach (IProjectFile file in targetFiles)
            {
                RevertChanges( file );
            }
        }

        public void OpenProjectCopy( IEnumerable<IProjectFile> targetFiles )
        {
            foreach (IProjectFile file in targetFiles)
            {
                OpenProjectCopy( file );
            }
        }

        /// <summary>
        /// Discarding several files uses one workflow for the whole set, unlike revert, open-copy
        /// and edit-offline, which loop per file.
        /// </summary>
        public void DiscardChanges( IEnumerable<IProjectFile> targetFiles )
        {
            IWorkflow discardChangesWorkflow = new DiscardChangesWorkflow( ProjectContext, targetFiles );
            discardChangesWorkflow = new SafeWorkflowContext( discardChangesWorkflow );
            discardChangesWorkflow.Execute();
        }

        public void EditOffline( IEnumerable<IProjectFile> targetFiles )
        {
            foreach (IProjectFile file in targetFiles)
            {
                EditOffline( file );
            }
        }

        public void DiscardChanges( IProjectFile targetFile )
        {
            IWorkflow discardChangesWorkflow = new DiscardChangesWorkflow( ProjectContext, targetFile );
            discardChangesWorkflow = new SafeWorkflowContext( discardChangesWorkflow );
            discardChangesWorkflow.Execute();
        }

        /// <summary>
        /// Online mode shows the invite button only when CanInvite allows it; offline and
        /// logged-off modes always hide it; other modes leave it as it is. Every mode then repaints
        /// the tree, the pending panel and the header parts so state-dependent drawing updates.
        /// </summary>
        public void HandleSignInEvent(StudioClientMode mode)
        {
            switch (mode)
            { 
                case StudioClientMode.OnlineMode:
                    m_btnInviteUsers.Visible = CanInvite;
                    break;
                case StudioClientMode.OfflineMode:
                case StudioClientMode.LoggedOffMode:
                    m_btnInviteUsers.Visible = false;
                    break;
                default:
                    break;
            }
            m_DocumentHierarchy.Invalidate();
            resizableCollapsePanel1.Invalidate();
            m_btnInviteUsers.Invalidate();
            m_pnlHierarchyTop.Invalidate();
            m_lblProjectTitle.Invalidate();
        }

        /// <summary>
        /// Updates the server copy of each file with its own workflow, in order.
        /// </summary>
        public void UpdateServerCopy( IEnumerable<IProjectFile> targetFiles )
        {
            foreach (IProjectFile file in targetFiles)
            {
                UpdateServerCopy( file );
            }
        }

        public void UpdateServerCopy( IProjectFile targetFile )
        {
            IWorkflow updateServerCopyWorkflow = new UpdateServerCopyWorkflow( ProjectContext, targetFile );
            updateServerCopyWorkflow = new SafeWorkflowContext( updateServerCopyWorkflow );
            updateServerCopyWorkflow.Execute();
        }
    }
}
