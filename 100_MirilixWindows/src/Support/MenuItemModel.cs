// Written for the build: MenuItemModel stands nowhere in the tree. Its callers (PreferencePanelJavaScriptViewModel,
// and, waiting, FileSelectorViewModel, DialogUploadFileSelectorViewModel, PrintViewModel, ActionsViewModel)
// build drop-down menus for their WPF pages from it: a header, the sub-items and the command run when it
// is chosen. Only what the built callers use (PrintViewModel's waiting call passes a fourth argument,
// always null, whose type the tree does not show).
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
