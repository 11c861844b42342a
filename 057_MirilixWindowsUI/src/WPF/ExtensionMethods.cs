// Written for the build: a FindAncestor<T>() extension on WPF elements stands nowhere in the tree (066 has one only
// for IStudioItemViewModel). Its callers: BBWindow's closing command (the Window holding the element), ListBoxItemBehaviors
// (the ListBox of an item), ItemsControlBehaviors (as ExtensionMethods.FindAncestor) and 100's tool chest. They test the
// element itself before calling it, so the search starts at the parent. Only FindAncestor, which those callers use.
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Mirilix.Windows.UI.WPF
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// The nearest parent of type T (visual tree, else logical tree), or null when there is none.
        /// </summary>
        public static T FindAncestor<T>(this DependencyObject obj) where T : DependencyObject
        {
            var current = Parent(obj);
            while (current != null)
            {
                if (current is T found)
                    return found;
                current = Parent(current);
            }
            return null;
        }

        private static DependencyObject Parent(DependencyObject obj)
        {
            if (obj is Visual || obj is Visual3D)
                return VisualTreeHelper.GetParent(obj) ?? LogicalTreeHelper.GetParent(obj);
            return LogicalTreeHelper.GetParent(obj);
        }
    }
}
