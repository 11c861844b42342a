using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Media;

namespace Mirilix.Windows.UI.Command
{
    /// <summary>
    /// One command as a command bar button or menu item shows it: its text, shortcut text and icon.
    /// Visible and Enabled are bound by name, so an implementation raises PropertyChanged for them.
    /// </summary>
    public interface ICommandContainer : INotifyPropertyChanged
    {
        ICommand Command { get; }

        string DisplayString { get; }

        string ShortcutString { get; }

        ImageSource Icon { get; }

        bool Visible { get; }

        bool Enabled { get; }
    }

    /// <summary>
    /// The command containers of one drop-down or submenu; a separator goes before each index in
    /// SeparatorLocations.
    /// </summary>
    public interface ICommandContainerGroup
    {
        IList<ICommandContainer> CommandContainers { get; }

        int[] SeparatorLocations { get; }
    }
}
