// A drop-down menu item for WPF pages (PreferencePanelJavaScriptViewModel builds its menus from it): a header,
// the sub-items and the command run (with its parameter) when it is chosen.
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace Mirilix.Windows
{
    public class MenuItemModel
    {
        public MenuItemModel(string header, ObservableCollection<MenuItemModel> children = null, ICommand command = null, object commandParameter = null)
        {
            Header = header;
            Children = children;
            Command = command;
            CommandParameter = commandParameter;
        }

        public string Header { get; }

        public ObservableCollection<MenuItemModel> Children { get; }

        public ICommand Command { get; }

        public object CommandParameter { get; }
    }
}
