using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.UI.WPF.Controls;
using System.Windows;
using System.Windows.Controls;

namespace Mirilix.Windows.Dialogs.Measurements
{
    /// <summary>
    /// Dialog for adding a viewport.
    /// </summary>
    /// <seealso cref="Mirilix.Windows.UI.WPF.Controls.BBWindow" />
    public partial class AddViewportDialog : BBWindow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AddViewportDialog"/> class.
        /// </summary>
        public AddViewportDialog()
        {
            // Builds the window from its XAML markup.
            InitializeComponent();
        }
    }
}
