// A drop-down menu item for WPF pages (PreferencePanelJavaScriptViewModel builds its menus from it): a header,
// the sub-items and the command run when it is chosen.
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace Mirilix.Windows
{
    public class MenuItemModel
    {
        public MenuItemModel(string header, ObservableCollection<MenuItemModel> children = null, ICommand command = null)
        {
            Header = header;
            Children = children;
            Command = command;
        }

        public string Header { get; }

        public ObservableCollection<MenuItemModel> Children { get; }

        public ICommand Command { get; }
    }
}
