// FindAncestor<T>() on WPF elements: the nearest ancestor of type T; FindChild<T>() the first descendant of type T, FindChildren<T>() all of them. Its callers (BBWindow's closing command,
// ListBoxItemBehaviors, ItemsControlBehaviors and 100's tool chest) test the element itself before calling it, so
// the search starts at the parent.
using System.Collections.Generic;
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

        /// <summary>
        /// The first descendant of type T in the visual tree (depth first, the element itself not
        /// tested), or null when there is none.
        /// </summary>
        public static T FindChild<T>(this DependencyObject obj) where T : DependencyObject
        {
            int count = VisualTreeHelper.GetChildrenCount(obj);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child is T found)
                    return found;
                found = child.FindChild<T>();
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Every descendant of type T in the visual tree, depth first in tree order (the element
        /// itself not tested); empty when there is none.
        /// </summary>
        public static IEnumerable<T> FindChildren<T>(this DependencyObject obj) where T : DependencyObject
        {
            int count = VisualTreeHelper.GetChildrenCount(obj);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child is T found)
                    yield return found;
                foreach (T descendant in child.FindChildren<T>())
                    yield return descendant;
            }
        }

        private static DependencyObject Parent(DependencyObject obj)
        {
            if (obj is Visual || obj is Visual3D)
                return VisualTreeHelper.GetParent(obj) ?? LogicalTreeHelper.GetParent(obj);
            return LogicalTreeHelper.GetParent(obj);
        }
    }
}
