using System.Drawing;
using System.Windows.Forms;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Studio.Client;
using static Mirilix.Windows.Tabs.Studio.Models.Abstractions.ProjectContextFileNodeExtensions;

namespace Mirilix.Windows.Tabs.Studio.Views.Components
{
    using IProjectContext = Mirilix.Studio.Client.IProjectContext;
    /// <summary>
    /// An embedded <see cref="TLNode"/> that stores project items.
    /// </summary>
    public class ProjectItemTLNode : TLNode
    {
        #region States

        /// <summary>
        /// States for <see cref="ProjectItemTLNode"/>s.
        /// </summary>
        public enum States
        {
            /// <summary>
            /// Normal state of a node
            /// </summary>
            NORMAL = 0,

            /// <summary>
            /// Node placed in the clipboard by the copy command
            /// </summary>
            COPIED = 1,

            /// <summary>
            /// Node placed in the clipboard by the cut command
            /// </summary>
            CUT = 2
        }
        #endregion States

        #region Instance Variables

        /// <summary>
        /// Stays null for root and folder nodes; only the file constructor assigns it, so callers
        /// must check for null before use.
        /// </summary>
        private ProjectBaseItem pItem;
        /// <summary>
        /// Plain flag with no locking or change notification; the node never reads it itself.
        /// </summary>
        private bool pBusy = false;

        #endregion Instance Variables

        #region Constructors

        /// <summary>
        /// Default contructor
        /// </summary>
        public ProjectItemTLNode(IProjectContext pProjectContext)
        {
            // store the root folder this node should represent
            Tag = pProjectContext.FindFolderByID(0);

            // add a project sub item
            AddSubItem(new ProjectTLSubItem(pProjectContext));

            // Root nodes start expanded, so their children show as soon as the node is added.
            SetCollapse(false);

            // Root nodes hold no base item, which is how they differ from file nodes that share
            // the same type.
            BaseItem = null;
        }

        /// <summary>
        /// Default contructor
        /// </summary>
        /// <param name="pProjectContext"></param>
        /// <param name="pProjectFolder"></param>
        public ProjectItemTLNode(IProjectContext pProjectContext, IStudioProjectFolder pProjectFolder)
        {
            // store the project folder this node should represent
            Tag = pProjectFolder;

            // add a folder sub item
            AddSubItem(new ProjectFolderTLSubItem(pProjectContext, pProjectFolder));

            // Folder nodes also start expanded; file nodes keep the default collapse state.
            SetCollapse(false);

            BaseItem = null;
        }

        /// <summary>
        /// Default contructor
        /// </summary>
        /// <param name="pProjectContext"></param>
        /// <param name="pProjectFile"></param>
        public ProjectItemTLNode(IProjectContext pProjectContext, IStudioProjectFile pProjectFile)
        {
            // store the project file this node should represent
            Tag = pProjectFile;

            // add a file sub item
            AddSubItem(new ProjectFileTLSubItem(pProjectContext, pProjectFile));

            // create the base item
            BaseItem = new ProjectBaseItem(StudioManager.Client.ActiveProject.FileFor(pProjectFile));
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// TLNode
        /// </summary>
        public ProjectBaseItem BaseItem
        {
            get { return pItem; }
            private set { this.pItem = value; }
        }

        /// <summary>
        /// Updates the project item manually.
        /// </summary>
        /// <param name="pProjectFile"></param>
        public void UpdateBaseItem(IStudioProjectFile pProjectFile)
        {
            // Replaces the item rather than changing it, so references to the old one go stale.
            this.BaseItem = new ProjectBaseItem(StudioManager.Client.ActiveProject.FileFor(pProjectFile));
            // A new item has no bounds yet, so it takes the node's current rectangle to draw in
            // the right place at once.
            this.BaseItem.UpdateBounds(Rectangle);
        }

        /// <summary>
        /// Determines if the node is busy
        /// </summary>
        public bool Busy
        {
            get{return pBusy;}
            set{pBusy = value;}
        }

        #endregion Public Methods
    }
}
