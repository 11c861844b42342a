using Mirilix.Utilities.GUI.TreeListView;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Windows.Tabs.Studio.Extensions
{
    public static class TLViewExtensions
    {
        # region Extension Method

        /// <summary>
        /// Returns every node in the view: all top-level nodes first, then each top node's
        /// descendants in turn. The order is not depth-first. For example, with roots A and B,
        /// where A has children A1 and A2 and A1 has child A1a, the result is A, B, A1, A2, A1a. An
        /// empty view gives an empty list.
        /// </summary>
        public static List<TLNode> GetFlatListOfNodes(this TLView pTLView)
        {
            // Initialize Variables
            List<TLNode> listOfNodes = new List<TLNode>();
            // Copied to a list so the walk works on a snapshot of the top level.
            List<TLNode> topNodes = pTLView.Nodes.ToList();

            // Add top nodes
            listOfNodes.AddRange(topNodes);

            // Loop through top nodes
            for (int i = 0; i < topNodes.Count(); i++)
            {
                // Variables
                List<TLNode> childNodes = GetAllChildNodes(topNodes[i]);

                // Add to the running list
                listOfNodes.AddRange(childNodes);
            }
            
            // Return
            return listOfNodes;
        }
        
        /// <summary>
        /// Returns all descendants of the node, with its direct children first and then each
        /// child's subtree. The recursion goes as deep as the tree, and a node with no children
        /// gives an empty list.
        /// </summary>
        private static List<TLNode> GetAllChildNodes(TLNode pTopNode)
        {
            // Initialize Variables
            List<TLNode> listOfNodes = new List<TLNode>();
            // The same snapshot approach is applied to this node's children.
            List<TLNode> topNodes = pTopNode.Children.ToList();

            // Add top nodes
            listOfNodes.AddRange(topNodes);

            // Loop through top nodes
            for (int i = 0; i < topNodes.Count(); i++)
            {
                // Variables
                List<TLNode> childNodes = GetAllChildNodes(topNodes[i]);

                // Add to the running list
                listOfNodes.AddRange(childNodes);
            }
            
            // Return
            return listOfNodes;
        }

        # endregion
    }
}
