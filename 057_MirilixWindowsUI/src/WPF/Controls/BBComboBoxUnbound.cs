/*
 * Extends the content ComboBox with a second selected-item property that follows the last non-null
 * selection, plus a DataTemplate and a SolidColorBrush that this class stores but never reads.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Mirilix.Windows.UI.WPF.Controls
{
    public class BBComboBoxUnbound : BBContentComboBox
    {
        #region object SelectedItemUnbound

        /// <summary>
        /// It binds two-way by default, so a plain binding writes each selection back to its
        /// source.
        /// </summary>
        public static readonly DependencyProperty SelectedItemUnboundProperty
            = DependencyProperty.Register(nameof(SelectedItemUnbound),
                typeof(object),
                typeof(BBContentComboBox),
                new FrameworkPropertyMetadata
                {
                    BindsTwoWayByDefault = true
                });

        public object SelectedItemUnbound
        {
            get => GetValue(SelectedItemUnboundProperty);
            set => SetValue(SelectedItemUnboundProperty, value);
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);

            // A cleared selection leaves the last real choice in place, so picking A and then
            // clearing the box keeps A. The Equals check skips rewriting an equal value. Writing
            // SelectedItemUnbound from outside does not change SelectedItem.
            if (SelectedItem != null && !Equals(SelectedItemUnbound, SelectedItem))
            {
                SelectedItemUnbound = SelectedItem;
            }
        }
        #endregion

        #region DataTemplate UnboundItemTemplate

        public static readonly DependencyProperty UnboundItemTemplateProperty
            = DependencyProperty.Register(nameof(UnboundItemTemplate),
                typeof(DataTemplate),
                typeof(BBContentComboBox));

        public DataTemplate UnboundItemTemplate
        {
            get => GetValue(UnboundItemTemplateProperty) as DataTemplate;
            set => SetValue(UnboundItemTemplateProperty, value);
        }
        #endregion

        #region Focused BorderBrush

        public static readonly DependencyProperty FocusedBorderBrushProperty
            = DependencyProperty.Register(nameof(FocusedBorderBrush),
                typeof(SolidColorBrush),
                typeof(BBContentComboBox));


        public SolidColorBrush FocusedBorderBrush
        {
            get => (SolidColorBrush)GetValue(FocusedBorderBrushProperty);
            set => SetValue(FocusedBorderBrushProperty, value);
        }

        #endregion
    }
}
