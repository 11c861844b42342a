using Mirilix.Core.Localization;
using Mirilix.Types.Core;
using System.Windows;
using System.Windows.Controls;

namespace Mirilix.Windows.UI.WPF.Controls
{
    /// <summary>
    /// Interaction logic for BBInputBox.xaml
    /// </summary>
    public partial class BBInputBox : BBWindow
    {
        /// <summary>
        /// Interaction logic for BBInputBox.xaml
        /// </summary>
        public BBInputBox()
        {
            // Loads the markup, which holds only an empty Grid, so nothing appears until content
            // is added to it after construction.
            InitializeComponent();
        }
    }
}
