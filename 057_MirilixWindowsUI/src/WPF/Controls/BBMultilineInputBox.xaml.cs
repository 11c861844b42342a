using Mirilix.Core.Localization;
using Mirilix.Types.Core;
using System.Windows;
using System.Windows.Controls;

namespace Mirilix.Windows.UI.WPF.Controls
{
    /// <summary>
    /// Interaction logic for BBMultilineInputBox.xaml
    /// </summary>
    public partial class BBMultilineInputBox : BBWindow
    {
        /// <summary>
        /// Interaction logic for BBMultilineInputBox.xaml
        /// </summary>
        public BBMultilineInputBox()
        {
            // Loads the markup and sets the mainGrid field, which stays empty until content is
            // added after construction.
            InitializeComponent();
        }
    }
}
