/*
 * Code-behind for the bookmark-creation window. Its constructor only builds the XAML-defined
 * content through InitializeComponent and adds no logic of its own.
 */
using Mirilix.Windows.UI.WPF.Controls;
using System.Windows;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Interaction logic for DialogCreateBookmarks.xaml
    /// </summary>
    public partial class DialogCreateBookmarks : BBWindow
    {
        public DialogCreateBookmarks()
        {
            InitializeComponent();
        }
    }
}
