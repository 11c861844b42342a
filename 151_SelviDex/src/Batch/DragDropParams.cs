/*
 * Groups a point, lists of tree-list trees and nodes, and an array of file names into one
 * value-type record.
 */
using System.Drawing;
using System.Collections.Generic;
using Mirilix.Plugins.UI.WinForms.TreeListView;

namespace SelviDex.Batch
{
    internal struct DragDropParams
    {
        public Point point;
        public List<TLTree> TreeList;
        public List<TLNode> NodeList;
        public string[] FileList;
    }

#pragma warning restore CS1591
}
