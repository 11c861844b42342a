using System.Collections.ObjectModel;

namespace Mirilix.Windows.Dialogs
{
    /// <summary>
    /// A node of the pick trees of the dialogs (the custom formula column's variables, constants
    /// and functions): the text it shows and the nodes under it.
    /// </summary>
    public class ShortcutTreeNode
    {
        public ShortcutTreeNode(string pDisplay)
        {
            Display = pDisplay;
        }

        public string Display { get; }

        public ObservableCollection<ShortcutTreeNode> Children { get; } = new ObservableCollection<ShortcutTreeNode>();

        public override string ToString()
        {
            return Display;
        }
    }
}
