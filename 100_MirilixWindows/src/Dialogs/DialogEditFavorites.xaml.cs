/*
 * Code-behind for the favorites editing window; it only loads the window's XAML through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using Mirilix.Core.Localization;
using Mirilix.Core.PDF;
using Mirilix.Core.Utilities.Eventing;
using DradeZa;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows;
using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs
{
    /// <summary>
    /// Interaction logic for DialogEditFavorites.xaml
    /// </summary>
    public partial class DialogEditFavorites : BBWindow
    {
        /// <summary>
        /// InitializeComponent builds the named elements from the XAML.
        /// </summary>
        public DialogEditFavorites()
        {
            InitializeComponent();
        }
    }
}
