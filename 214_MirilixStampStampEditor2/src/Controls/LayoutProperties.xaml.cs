/*
 * Panel for layout settings with a Units dependency property that defaults to inches. When Units
 * changes, the static callback passes the old and new values to an instance handler. That handler
 * copies the new units into the PixelsToUnitsConverter resource found from testPropertyPanel.
 * Pressing Return in a text box moves focus to txtBox1.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Mirilix.Stamp.StampEditor2.Controls
{
    public partial class LayoutProperties : UserControl
    {
        public static DependencyProperty UnitsProperty =
            DependencyProperty.Register("Units", typeof(UnitsEnum), typeof(LayoutProperties),
            new FrameworkPropertyMetadata(UnitsEnum.inches, OnUnitsPropertyChanged));
        public UnitsEnum Units
        {
            get { return (UnitsEnum)GetValue(UnitsProperty); }
            set { SetValue(UnitsProperty, value); }
        }
        public static void OnUnitsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is shared by every instance, so it casts the sender back to this panel
            // and ignores any other object.
            var propertyPanel = d as LayoutProperties;
            if (propertyPanel != null)
            {
                propertyPanel.OnUnitsPropertyChanged((UnitsEnum)(e.OldValue), (UnitsEnum)e.NewValue);
            }
        }
        private void OnUnitsPropertyChanged(UnitsEnum pOldVal, UnitsEnum pNewVal)
        {
            // TryFindResource returns null when the key is not found, and the cast gives null for
            // another type; in both cases the units change leaves no converter updated.
            var converter = testPropertyPanel.TryFindResource("unitsConverter") as PixelsToUnitsConverter;
            if (converter != null)
            {
                converter.Units = pNewVal;
            }
        }

        public LayoutProperties()
        {
            InitializeComponent();
        }

        private void tb_KeyUp(object sender, KeyEventArgs e)
        {
            var tb = sender as TextBox;
            if (tb == null)
                return;
            // Only Return is handled, and only for text boxes; when the box is txtBox1 itself,
            // focus stays where it is.
            if (e.Key == Key.Return)
            {
                txtBox1.Focus();
            }
        }
    }
}
