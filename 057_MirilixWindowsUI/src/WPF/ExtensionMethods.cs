// FindAncestor<T>() on WPF elements: the nearest ancestor of type T. Its callers (BBWindow's closing command,
// ListBoxItemBehaviors, ItemsControlBehaviors and 100's tool chest) test the element itself before calling it, so
// the search starts at the parent.
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Mirilix.Windows.UI.WPF
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Makes the window owned by a Win32 window, such as a WinForms form, so it stays above it.
        /// </summary>
        public static void SetOwner(this Window pWindow, System.IntPtr pOwnerHandle)
        {
            new System.Windows.Interop.WindowInteropHelper(pWindow).Owner = pOwnerHandle;
        }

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
