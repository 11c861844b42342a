using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Tabs.PageSet
{
    /// <summary>
    /// The view of DialogNewCategoryViewModel: a sets template's category and its filter.
    /// </summary>
    public partial class DialogNewCategory : BBWindow
    {
        public DialogNewCategory()
        {
            InitializeComponent();
        }
    }
}
