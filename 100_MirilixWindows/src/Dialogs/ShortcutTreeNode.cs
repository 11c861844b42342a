using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media;
using Mirilix.Revu.Model.Core.KeyboardShortcuts;

namespace Mirilix.Windows.Dialogs
{
    /// <summary>
    /// A node of the pick trees of the dialogs (the custom formula column's variables, constants
    /// and functions, the keyboard shortcut editor's groups and actions): the text it shows and the
    /// nodes under it.
    /// </summary>
    public class ShortcutTreeNode : INotifyPropertyChanged
    {
        private DrawingImage _image;

        public ShortcutTreeNode(string pDisplay)
        {
            Display = pDisplay;
        }

        /// <summary>
        /// A node of an action whose shortcuts the keyboard shortcut editor shows.
        /// </summary>
        public ShortcutTreeNode(IShortcutAction pFeature) : this(pFeature.DisplayString)
        {
            Feature = pFeature;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Display { get; }

        public ObservableCollection<ShortcutTreeNode> Children { get; } = new ObservableCollection<ShortcutTreeNode>();

        public IShortcutAction Feature { get; }

        public bool IsFeature => Feature != null;

        /// <summary>
        /// The action's icon; the view sets it from its resources once it is loaded.
        /// </summary>
        public DrawingImage Image
        {
            get => _image;
            set
            {
                _image = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Image)));
            }
        }

        public override string ToString()
        {
            return Display;
        }
    }
}
