using Mirilix.Utilities.GUI.TreeListView;

namespace Mirilix.Windows.Tabs.Studio.Views.Components.Abstractions
{
    /// <summary>
    /// TLNode that places a Tag in the Studio object
    /// </summary>
    public class GenericTLNode : TLNode
    {
        /// <summary>
        /// Gets the object in the Tag field, as T or null if it's not valid
        /// </summary>
        public T GetTag<T>() where T : class
        {
            // Returns null both when Tag is null and when it holds some other type.
            return Tag as T;
        }
    }
}
