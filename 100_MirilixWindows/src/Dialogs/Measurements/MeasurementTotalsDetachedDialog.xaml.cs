/*
 * A window class derived from BBWindow whose constructor only loads the layout defined in its XAML
 * markup through InitializeComponent.
 */
using Mirilix.Core.Localization;
using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.Measurements
{
    /// <summary>
    /// Interaction logic for MeasurementTotalsDetachedDialog.xaml
    /// </summary>
    public partial class MeasurementTotalsDetachedDialog : BBWindow
    {
        public MeasurementTotalsDetachedDialog()
        {
            InitializeComponent();
        }
    }
}
