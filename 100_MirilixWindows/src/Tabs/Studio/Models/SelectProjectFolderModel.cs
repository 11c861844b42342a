/*
 * The model drives a two-level picker: a listing of the server's projects, and a listing of
 * folders inside one joined project. State holds either a ProjectListingState or a
 * FolderListingState, and Expand, Collapse, Load and GetCurrentFolder forward to it; each state
 * replaces State on the shared model and then calls back into it to raise events. The view
 * receives data only through events: ProjectListingEvent carries the server URL and projects, and
 * ProjectFolderListingEvent carries the remote path, an "up" flag and the child folders. Joining
 * and leaving projects is forwarded to the StudioManager. The constructor only picks the starting
 * state, and nothing is listed until Load is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.Windows.Tabs.Studio.Models.States;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Windows.Tabs.Studio.UIModels.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    public class SelectProjectFolderModel : ISelectProjectFolderModel, States.ISelectionContext, IModel
    {
        #region "Events"
        /// <summary>
        /// Each event starts with an empty delegate, so raising it needs no null check even when
        /// nothing has subscribed.
        /// </summary>
        public event EventHandler<EventArgs> ProjectListingDisplayEvent = delegate { };
        public event EventHandler<EventArgs> ProjectFolderListingDisplayEvent = delegate { };
        public event EventHandler<ProjectListingEventArgs> ProjectListingEvent = delegate { };
        public event EventHandler<ProjectFolderListingEventArgs> ProjectFolderListingEvent = delegate { };
        #endregion

        #region "Constructors"
        /// <summary>
        /// The manager's InProject decides the starting state: a folder listing when in a project,
        /// otherwise a project listing, in which case pInitialProjectFolder is ignored.
        /// </summary>
        public SelectProjectFolderModel(StudioManager pManager, IProjectFolderNode pInitialProjectFolder = null)
        {
            _manager = pManager;

            var projectId = string.Empty;
            if (pInitialProjectFolder != null)
            {
                // The null-conditional chain can yield null, and the IsNullOrEmpty check below
                // covers both null and empty.
                projectId = pInitialProjectFolder.ProjectFolder?.Info?.Id.ProjectId.Value;
            }

            if (!string.IsNullOrEmpty(projectId))
            {
                // If the lookup fails, _projectVM stays null and the fallback below picks a
                // project.
                pManager.StudioViewModel.ActiveProjects.TryGetValue(projectId, out _projectVM);
            }

            if (InProject)
            {
                // A given initial folder is shown directly, even when its project could not be
                // looked up.
                if (pInitialProjectFolder != null)
                {
                    State = new FolderListingState(this, pInitialProjectFolder);
                }
                else
                {
                    if (_projectVM == null)
                    {
                        // The fallback order is the active tab's project, then the first active
                        // project. The root lookup below needs at least one active project.
                        var activeTabProjectId = pManager.GetActiveTabProjectId();
                        if (string.IsNullOrEmpty(activeTabProjectId)
                            || !pManager.StudioViewModel.ActiveProjects.TryGetValue(activeTabProjectId, out _projectVM))
                        {
                            _projectVM = pManager.StudioViewModel.ActiveProjects.Values.FirstOrDefault();
                        }
                    }

                    var pRootFolderNode = _projectVM.FileTree.RootNode;
                    State = new FolderListingState(this, pRootFolderNode);
                }

                // Both branches set this to true, so EnableCollapse is true for every instance,
                // and ListFolderContentsFor always reports an "up" entry.
                m_bEnableCollapseToProjectListing = true;
            }
            else
            {
                State = new ProjectListingState(this);
                m_bEnableCollapseToProjectListing = true;
            }
        }
        #endregion
        #region "Properties"
        public bool EnableCollapse
        {
            get { return m_bEnableCollapseToProjectListing; }
        }
        public bool AllowMultiselect
        {
            get { return m_bAllowMultiselect; }
            set { m_bAllowMultiselect = value; }
        }
        /// <summary>
        /// The name can be set only once. Reading it while it is unset stores an empty string,
        /// which blocks any later set with InvalidOperationException. Setting null throws
        /// ArgumentNullException.
        /// </summary>
        public string SpecifiedSubFolderName
        {
            get
            {
                if (m_oSpecifiedFolderName == null)
                {
                    m_oSpecifiedFolderName = string.Empty;
                }
                return m_oSpecifiedFolderName;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                if (m_oSpecifiedFolderName != null)
                    throw new InvalidOperationException();

                m_oSpecifiedFolderName = value;
            }
        }
        /// <summary>
        /// Only the model and its nested state classes can replace the state, which is how
        /// transitions happen.
        /// </summary>
        public ISelectionState State
        {
            get;
            private set;
        }
        #endregion
        #region "Methods"
        /// <summary>
        /// This requires the manager to be actively in the given project and throws
        /// InvalidOperationException otherwise. The project's view model is then taken from
        /// ActiveProjects by id.
        /// </summary>
        public IProjectFolderNode GetRootFolderFor(StudioProjectInfo pProject)
        {
            if (!_manager.ActivelyInProject(pProject.Id.Value))
            {
                throw new InvalidOperationException();
            }

            var projectVm = _manager.StudioViewModel.ActiveProjects[pProject.Id.Value];
            var rootFolderNode = projectVm.FileTree.RootNode;

            return rootFolderNode;
        }

        public void ListFolderContentsFor(IProjectFolderNode pProjectFolder)
        {
            // A dummy child marks children that are not yet loaded, so the folder is expanded
            // once. If the dummy is still there afterwards, loading failed and the method throws
            // rather than list incomplete contents.
            if (pProjectFolder.HasDummyChild)
            {
                pProjectFolder.ViewModel.ExpandFolderAndUpdateUI(pProjectFolder, true);
            }
            if (pProjectFolder.HasDummyChild)
            {
                throw new InvalidOperationException();
            }

            var childFolders = pProjectFolder.ChildFolders;
            var remotePath = pProjectFolder.ViewModel.GetRemoteFolderPath(pProjectFolder);

            // Id 0 is treated as the project root, as in Collapse. For example, a root folder with
            // EnableCollapse false would get no "up" entry, but any subfolder always gets one.
            var includeUp = EnableCollapse || pProjectFolder.Id != 0;

            ProjectFolderListingEvent(this, new ProjectFolderListingEventArgs(remotePath, includeUp, childFolders));
        }

        public void ListProjects()
        {
            var projects = GetProjects();
            var serverUrl = _manager.ServerURL;

            ProjectListingEvent(this, new ProjectListingEventArgs(serverUrl, projects));
        }

        /// <summary>
        /// The cast yields null when the parent is null or is not a ProjectFolderNode.
        /// </summary>
        public IProjectFolderNode GetParentFor(IProjectFolderNode pChildFolder)
        {
            return pChildFolder.Parent as ProjectFolderNode;
        }

        /// <summary>
        /// The four calls below forward to the current state. A state that does not support the
        /// action throws NotSupportedException.
        /// </summary>
        public void Expand(StudioProjectInfo pProject)
        {
            State.Expand(pProject);
        }
        public void Expand(IProjectFolderNode pProjectFolder)
        {
            State.Expand(pProjectFolder);
        }
        public void Collapse()
        {
            State.Collapse();
        }
        public void Load()
        {
            State.Load();
        }

        /// <summary>
        /// The nested state classes call these to tell the view to switch panels before the
        /// matching listing event arrives.
        /// </summary>
        protected virtual void RaiseProjectListingDisplayEvent()
        {
            ProjectListingDisplayEvent(this, EventArgs.Empty);
        }
        protected virtual void RaiseProjectFolderListingDisplayEvent()
        {
            ProjectFolderListingDisplayEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// With no name specified, the current folder is returned. Otherwise the result is the
        /// first child whose label matches case-insensitively, or null if none matches. In project
        /// listing, GetCurrentFolder throws.
        /// </summary>
        public IProjectFolderNode GetUserSpecifiedFolder()
        {
            var currentFolderNode = GetCurrentFolder();
            var specifiedSubFolderName = SpecifiedSubFolderName;
            if (string.IsNullOrEmpty(specifiedSubFolderName))
            {
                return currentFolderNode;
            }
            return currentFolderNode.ChildFolders.FirstOrDefault(
                p => string.Equals(p.Label, specifiedSubFolderName, StringComparison.OrdinalIgnoreCase)
            );
        }
        public List<IProjectFolderNode> GetUserSpecifiedFolders()
        {
            var userSpecifiedFolders = new List<IProjectFolderNode>();
            var currentFolderNode = GetCurrentFolder();
            var specifiedSubFolderName = SpecifiedSubFolderName;
            if (string.IsNullOrEmpty(specifiedSubFolderName))
            {
                userSpecifiedFolders.Add(currentFolderNode);

                return userSpecifiedFolders;
            }

            // Names are separated by double quotes. For example, "A" "B" splits into "", "A", " ",
            // "B" and "", and the blank pieces are skipped, leaving A and B.
            const char splitDelimiter = '"';
            var subfolders = specifiedSubFolderName.Split(new[] { splitDelimiter });
            foreach (var specifiedSubFolderNameName in subfolders)
            {
                var selectedFolder = specifiedSubFolderNameName;
                if (string.IsNullOrEmpty(selectedFolder.Trim())) continue;
                // Pieces are compared untrimmed, and a name with no matching child adds a null
                // entry, so the list can hold nulls.
                var folder = currentFolderNode.ChildFolders.FirstOrDefault(
                    p => string.Equals(p.Label, selectedFolder, StringComparison.OrdinalIgnoreCase));
                userSpecifiedFolders.Add(folder);
            }

            return userSpecifiedFolders;
        }

        public IProjectFolderNode GetCurrentFolder()
        {
            return State.GetCurrentFolder();
        }
        #endregion
        #region "StudioManager Forwarders"
        public bool InProject
        {
            get { return _manager.InProject; }
        }
        public bool ActivelyInProject(string pProjectID)
        {
            return _manager.ActivelyInProject(pProjectID);
        }
        /// <summary>
        /// This returns false without contacting the manager when not in a project, and true after
        /// the manager has been told to leave.
        /// </summary>
        public bool LeaveProject()
        {
            if (!InProject)
                return false;

            _manager.LeaveProject();
            return true;
        }
        public void JoinProject(string pProjectID)
        {
            _manager.JoinProject(pProjectID);
        }
        #endregion
        #region "Private Fields"
        private readonly StudioManager _manager;
        /// <summary>
        /// The value is assigned only in the constructor, through the TryGetValue out arguments and
        /// the fallback.
        /// </summary>
        private readonly StudioProjectViewModel _projectVM;
        private bool m_bEnableCollapseToProjectListing;
        private bool m_bAllowMultiselect;
        private string m_oSpecifiedFolderName;
        #endregion
        #region "Callbacks"
        List<StudioProjectInfo> GetProjects()
        {
            return _manager.GetProjectInfos();
        }
        #endregion

        #region "State Classes"
        public class FolderListingState : ISelectionState
        {
            /// <summary>
            /// This is the folder whose contents this state shows and which GetCurrentFolder
            /// returns.
            /// </summary>
            private IProjectFolderNode _folderNode;
            private readonly SelectProjectFolderModel m_oSelectionContext;
            public FolderListingState(SelectProjectFolderModel pSelectionContext, IProjectFolderNode pCurrentFolder)
            {
                m_oSelectionContext = pSelectionContext;
                _folderNode = pCurrentFolder;
            }
            public void Expand(StudioProjectInfo pProject)
            { 
                throw new NotSupportedException();
            }
            public void Expand(IProjectFolderNode pProjectFolder)
            {
                // State is replaced before listing, so the new folder is current even if listing
                // throws.
                m_oSelectionContext.State = new FolderListingState(m_oSelectionContext, pProjectFolder);
                m_oSelectionContext.ListFolderContentsFor(pProjectFolder);
            }
            public void Collapse()
            {
                var parentFolder = _folderNode.Id;
                // Collapsing at the root leaves the project for the project listing, but only when
                // EnableCollapse allows it; otherwise collapsing at the root does nothing.
                if (parentFolder == 0)
                {
                    //check if selection context supports collapse to project listing
                    if (m_oSelectionContext.EnableCollapse)
                    {
                        // The steps run in order: leave the project, switch the view, install the
                        // project listing state, then send the projects.
                        m_oSelectionContext.LeaveProject();
                        m_oSelectionContext.RaiseProjectListingDisplayEvent();
                        m_oSelectionContext.State = new ProjectListingState(m_oSelectionContext);
                        m_oSelectionContext.ListProjects();
                    }
                }
                else
                {
                    // The parent is cast to ProjectFolderNode; a non-matching parent would give a
                    // null folder to the new state and the listing.
                    var pParentFolder = _folderNode.Parent as ProjectFolderNode;

                    m_oSelectionContext.State = new FolderListingState(m_oSelectionContext, pParentFolder);
                    m_oSelectionContext.ListFolderContentsFor(pParentFolder);
                }
            }
            /// <summary>
            /// The display event goes first so the view shows the folder panel before it receives
            /// the folder listing.
            /// </summary>
            public void Load()
            {
                m_oSelectionContext.RaiseProjectFolderListingDisplayEvent();
                m_oSelectionContext.ListFolderContentsFor(_folderNode);
            }
            public IProjectFolderNode GetCurrentFolder()
            {
                return _folderNode;
            }
        }
        public class ProjectListingState : ISelectionState
        {
            private readonly SelectProjectFolderModel m_oSelectionContext;
            public ProjectListingState(SelectProjectFolderModel pSelectionContext)
            {
                m_oSelectionContext = pSelectionContext;
            }
            /// <summary>
            /// The current project is left only when it is a different one. After joining, the
            /// project is checked again, so GetRootFolderFor's own check then passes.
            /// </summary>
            public void Expand(StudioProjectInfo pProject)
            {
                if (m_oSelectionContext.InProject && !m_oSelectionContext.ActivelyInProject(pProject.Id.Value))
                {
                    m_oSelectionContext.LeaveProject();
                }
                m_oSelectionContext.JoinProject(pProject.Id.Value);

                if (!m_oSelectionContext.ActivelyInProject(pProject.Id.Value))
                {
                    //Only happens if original project cannot be left
                    throw new InvalidOperationException();
                }

                // Once the join is confirmed, the view switches to folders, the root becomes the
                // current folder, and its contents are listed.
                m_oSelectionContext.RaiseProjectFolderListingDisplayEvent();

                var pRootFolderNode = m_oSelectionContext.GetRootFolderFor(pProject);
                m_oSelectionContext.State = new FolderListingState(m_oSelectionContext, pRootFolderNode);

                m_oSelectionContext.ListFolderContentsFor(pRootFolderNode);
            }
            public void Expand(IProjectFolderNode pProjectFolder)
            {
                throw new NotSupportedException();
            }
            public void Collapse()
            {
                throw new NotSupportedException();
            }
            /// <summary>
            /// The display event goes first so the view shows the project panel before it receives
            /// the project list.
            /// </summary>
            public void Load()
            {
                m_oSelectionContext.RaiseProjectListingDisplayEvent();
                m_oSelectionContext.ListProjects();
            }
            /// <summary>
            /// No folder is current while projects are listed, so GetUserSpecifiedFolder and
            /// GetUserSpecifiedFolders throw in this state.
            /// </summary>
            public IProjectFolderNode GetCurrentFolder()
            {
                throw new NotSupportedException();
            }
        }
        #endregion
    }
}
