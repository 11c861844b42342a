using System.Windows;
using System.Windows.Controls;
using Mirilix.Core.Localization;
using Mirilix.Types.Core;

namespace Mirilix.Windows.UI.WPF.Controls
{
    /// <summary>
    /// Interaction logic for BBMessageBox.xaml
    /// </summary>
    public partial class BBMessageBox : BBWindow
    {
        /// <summary>
        /// Interaction logic for BBMessageBox.xaml
        /// </summary>
        public BBMessageBox()
        {
            // Loads the markup and sets the MessageHeader and itemsControl fields; before this
            // call both are null.
            InitializeComponent();
        }
    }
}
