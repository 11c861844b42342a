using Mirilix.Windows.UI.WPF.Controls;
using System.Windows;
using System.Windows.Controls;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    /// <summary>
    /// Interaction logic for DialogSplitDocuments.xaml
    /// </summary>
    public partial class DialogSplitDocuments : BBWindow
    {
        #region Constructor

        // Initializes a new instance of the <see cref="DialogSplitDocuments"/> class.
        public DialogSplitDocuments()
        {
            // This window has no logic of its own; all of it comes from the XAML.
            this.InitializeComponent();
        }
        #endregion
    }
}
