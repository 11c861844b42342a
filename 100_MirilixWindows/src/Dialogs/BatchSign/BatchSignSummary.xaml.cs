using Mirilix.Core.Localization.Revu;
using Mirilix.Types.Core;
using Mirilix.Types.Core.Constants;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Windows.UI.WPF.Controls;
using Mirilix.Windows.UI.WPF.Framework.ViewModelExtensions;
using System.Windows.Controls;

namespace Mirilix.Windows.Dialogs.BatchSign
{
    public partial class BatchSignSummary : BBWindow
    {
        public BatchSignSummary()
        {
            InitializeComponent();
        }
    }
}
