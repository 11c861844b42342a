/*
 * Code-behind for the insert-blank-page window; InitializeComponent loads its XAML. State and
 * behaviour live in DialogInsertBlankPageViewModel.
 */
using System.Windows;


using Mirilix.Revu.ViewModel.Core;
using DradeZa;

using Mirilix.Core.Localization;
using System.Windows.Controls;


using Mirilix.Windows.View;
using Mirilix.Core.Utilities.GUI;
using System.Windows.Forms;
using DradeZa.Util;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Windows.UI.WPF.Controls;
using DradeZa.PDFGraphics;
using Mirilix.Core.Utilities;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    public partial class DialogInsertBlankPage : BBWindow
    {
        public DialogInsertBlankPage()
        {
            InitializeComponent();
        }
    }
}
