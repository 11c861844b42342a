using System.Collections.ObjectModel;

namespace Mirilix.Windows.UI.WPF.Controls
{
    /// <summary>
    /// Used for tree items
    /// </summary>
    public class TreeItem
    {
        /// <summary>
        /// The private setter keeps one collection instance, and bindings observe changes to it in
        /// place.
        /// </summary>
        public ObservableCollection<TreeItem> Children { get; private set; } = new ObservableCollection<TreeItem>();
    }
}
