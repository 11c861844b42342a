using DradeZa;
using DradeZa.Util;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Windows.Controls;
using Studio = Mirilix.Windows.Tabs.Studio;
using Mirilix.Windows.Tabs.Studio.Models;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.Studio
{
    /// <summary>
    /// This class represents a node within the Treelistview for the Projects view.
    /// </summary>
    public class ProjectTLNode : TLNode
    {
        #region Member Variables

        //holds base item for each node
        private ProjectBaseItem mBaseItem;

        #endregion

        #region Class Definition

        #region Constructor

        /// <summary>
        /// Constructor for the ProjectTLNode folder
        /// </summary>
        /// <param name="pProjectFolder">The project folder shown by this node.</param>
        public ProjectTLNode(ProjectFolder pProjectFolder)
        {
            //store in the tag 
            Tag = pProjectFolder;

            //create a new column
            AddSubItem(new TLSubProjectFolderItem(pProjectFolder));

            // Folder nodes start expanded.
            SetCollapse(false);

            //not in use 
            BaseItem = null;

        }


        /// <summary>
        /// Constructor for the ProjectTLNode file
        /// </summary>
        /// <param name="pProjectFile">The project file shown by this node.</param>
        public ProjectTLNode(ProjectFile pProjectFile)
        {
            //store in the tag 
            Tag = pProjectFile;

            //create a new column
            AddSubItem(new TLSubProjectFileItem(pProjectFile));

            // Only file nodes carry a base item.
            BaseItem = new ProjectBaseItem(pProjectFile);

        }
        #endregion

        #region Properties
        /// <summary>
        /// Base Item for this node
        /// </summary>
        public ProjectBaseItem BaseItem
        {
            get { return mBaseItem; }
            private set { mBaseItem = value; }
        }

        #endregion

        /// <summary>
        /// When the contents on this node update this function will allow to update the BaseItem.
        /// </summary>
        public void UpdateBaseItem(ProjectFile pProjectFile)
        {
            // The base item is replaced rather than mutated. Its bounds are reset to the node's
            // current rectangle so its drawing area matches the node.
            BaseItem = new ProjectBaseItem(pProjectFile);
            BaseItem.UpdateBounds(Rectangle);
        }

        #endregion

    }
}
