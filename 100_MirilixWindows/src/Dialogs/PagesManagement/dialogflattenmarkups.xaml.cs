using Mirilix.Core.Utilities.GUI;
using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    /// <summary>
    /// Interaction logic for DialogFlattenMarkups.xaml
    /// </summary>
    public partial class DialogFlattenMarkups : BBWindow
    {
        /// <summary>
        /// Creates a new instance of <see cref="DialogFlattenMarkups"/>
        /// </summary>
        public DialogFlattenMarkups()
        {
            InitializeComponent();
        }
    }
}
