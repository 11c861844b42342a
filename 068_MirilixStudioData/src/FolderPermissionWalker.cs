using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Thrown when the user's permission row for a folder in the project resolves to no permission.
    /// </summary>
    public class NoFolderPermissions : Exception
    {
    }

    class ItemPermission
    {
        public int projectitemid { get; set; }
        public int finalPerm { get; set; }
    }

    /// <summary>
    /// Builds a folder tree from the permission rows of one project and user. It then works out
    /// each folder's final permission from the bottom up.
    /// </summary>
    class FolderPermissionWalker
    {
        static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private List<ItemPermission> itemFinalPermissions;
        private Dictionary<int, Node> nodeTree;

        //Returns finalPerm for its folder and children folders with rwd files
        public List<ItemPermission> BubbleUpRWD(EntityModel.StudioDbContext dbContext, int projectID, int userID)
        {
            // These fields are reset on each call, so one instance must not run two walks at the
            // same time.
            itemFinalPermissions = new List<ItemPermission>();
            nodeTree = new Dictionary<int, Node>();

            List<EntityModel.uspGetProjectItemPermissions_Result> items = 
                dbContext.uspGetProjectItemPermissions(projectID, userID).ToList();

            int rootProjectItemID = -1;

            //Build node tree
            foreach (EntityModel.uspGetProjectItemPermissions_Result item in items)
            {
                if (item.projectitemid == null)
                {
                    //item.projectitemid is NULL because of the outer join.
                    //this means that the folder contained an rwd file with LEFT JOIN, but not in uspGetProjectItemPermissions
                    //because the folder did not have explicit folder permissions. 
                    throw new Exception("uspGetProjectItemPermissions_Result.projectitemid is null - FolderPermissionWalker.doWalk");
                }

                if (item.finalPerm == null)
                {
                    //If a subfolder has an rwd file but viewer cannot access it (no permissions given to user,
                    //or any group they belong to), throw an exception.
                    throw new NoFolderPermissions();
                }

                // A parent can be added as a placeholder with perm -1 before its own row is read.
                // That row then fills in the permission, and a second row for an already filled
                // node is rejected.
                if (nodeTree.Keys.Contains((int)item.projectitemid))
                {
                    if (nodeTree[(int)item.projectitemid].perm != -1)
                    {
                        //Did not expect more than one folder with folder permissions on it
                        throw new Exception("Multiple parents detected for folder permission entry. - FolderPermissionWalker.doWalk");
                    }
                    nodeTree[(int)item.projectitemid].perm = (int)item.finalPerm;
                }
                else
                {
                    nodeTree.Add((int)item.projectitemid, new Node((int)item.finalPerm));
                }

                // Exactly one row may have no parent. Zero or several such rows throw.
                if (item.parentfolderid == null)
                {
                    //This is the root folder
                    //There should only be one root folder:
                    if (rootProjectItemID != -1)
                    {
                        throw new Exception("Multiple root folders match user permissions and projectid - FolderPermissionWalker.doWalk");
                    }

                    rootProjectItemID = (int)item.projectitemid;
                }
                else if (nodeTree.Keys.Contains((int)item.parentfolderid))
                {
                    //Add child node to parent that was already created
                    nodeTree[(int)item.parentfolderid].children.Add((int)item.projectitemid);
                }
                else
                {
                    //Create and add child node to a parent that does not exist yet
                    nodeTree.Add((int)item.parentfolderid, new Node(-1, (int)item.projectitemid));
                }
            }

            if (rootProjectItemID == -1)
            {
                throw new Exception("No root folder detected. - FolderPermissionWalker.doWalk");
            }

            //Starting at the root folder, iterate down the tree, calculating final permissions.
            doWalk(rootProjectItemID, 0);

            //Return the list
            return itemFinalPermissions;
        }

        /// <summary>
        /// Runs depth first, so children are added to the result before their parent. The return
        /// value is true when this folder or any folder below it is not FULL_ACCESS.
        /// </summary>
        private bool doWalk(int currentNodePID, int walkDepth)
        {
            // Depth is capped at 100 levels, so a cycle or a very deep tree throws instead of
            // recursing without end.
            if (walkDepth > 100)
            {
                //Protect against cyclic folders
                throw new Exception("Cyclic folder tree production. - FolderPermissionWalker.doWalk");
            }

            //Default for a node's child - no RWD inside the child folder
            bool childHasRWD = false;

            //Iterate over each child
            //doWalk will add correct ItemPermission for each folder to itemFinalPermissions.
            foreach (int childPID in nodeTree[currentNodePID].children)
            {
                if (doWalk(childPID, walkDepth + 1) == true)
                {
                    //If the recursive call returned true, then child has RWD
                    childHasRWD = true;
                }
            }

            if (nodeTree[currentNodePID].perm == -1)
            {
                //If perm == -1, then datastructure was built incorrectly
                throw new Exception("Node not initialized correctly. - FolderPermissionWalker.doWalk");
            }

            //Upgrade Full Access to Read/Write, if there are RWD files inside children
            int finalPerm = ((nodeTree[currentNodePID].perm == (int)Mirilix.Core.Utilities.Collaboration.ProjectFolderPermissionLevel.ReadWriteDelete) && (childHasRWD == true)) ?
                (int)Mirilix.Core.Utilities.Collaboration.ProjectFolderPermissionLevel.ReadWrite :
                nodeTree[currentNodePID].perm;
            

            itemFinalPermissions.Add(new ItemPermission()
                {
                    projectitemid = currentNodePID,
                    finalPerm = finalPerm
                });

            //Return true if this folder has rwd or its folder perms allow it to have rwd
            return (childHasRWD == true || finalPerm != (int)Mirilix.Core.Utilities.Collaboration.ProjectFolderPermissionLevel.ReadWriteDelete);
        }

        private class Node
        {
            public Node(int pPerm, int FirstChild)
            {
                perm = pPerm;
                children = new List<int>() { FirstChild };
            }
            public Node(int pPerm)
            {
                perm = pPerm;
                children = new List<int>();
            }

            public int perm { get; set; }
            public List<int> children { get; set; }
        }
    }
}
