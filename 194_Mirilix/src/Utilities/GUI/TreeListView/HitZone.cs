// What TLTree.HitTest returns: where a point falls on a tree: outside it, on its header row (the
// collapse button), or on its child rows below.
namespace Mirilix.Utilities.GUI.TreeListView
{
    internal enum HitZone
    {
        None,
        Button,
        Child
    }
}
