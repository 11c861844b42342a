/*
 * Code-behind for a WPF dock tab that exposes a PresetScales dependency property, defaulting to
 * the built-in preset scale list. It also lets Up and Down in the viewport name editor move the
 * viewport grid's selection by one row.
 */
using System.Collections.Generic;
using Mirilix.Types.Core.Measurements;
using Mirilix.Windows.Dock;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Mirilix.Revu.Model.Core.Measurements;

namespace Mirilix.Windows.Tabs
{
    public partial class DockTabMeasureView
    {
        public DockTabMeasureView()
        {
            InitializeComponent();
        }

        public IEnumerable<Scale> PresetScales
        {
            get { return (IEnumerable<Scale>)GetValue(PresetScalesProperty); }
            set { SetValue(PresetScalesProperty, value); }
        }

        /// <summary>
        /// The metadata default is a single object, shared by every instance that does not set its
        /// own value.
        /// </summary>
        public static readonly DependencyProperty PresetScalesProperty
        = DependencyProperty.Register("PresetScales", typeof(IEnumerable<Scale>), typeof(DockTabMeasureView), new PropertyMetadata(Mirilix.Revu.Model.Core.Measurements.PresetScales.Scales));

        #region

        /// <summary>
        /// Up and Down are marked handled even at the grid's edges, so the default handling never
        /// sees them, and an out-of-range move is simply skipped. Example: SelectedIndex 0 with Up
        /// gives -1, and nothing changes.
        /// </summary>
        private void ViewportName_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key != Key.Down) && (e.Key != Key.Up))
            {
                return;
            }

            e.Handled = true;

            var nextIndex = viewportGrid.SelectedIndex + ((e.Key == Key.Down) ? 1 : -1);
            if ((nextIndex < 0) || (nextIndex >= viewportGrid.Items.Count))
            {
                return;
            }

            // The current cell is placed on the target row's first column before the row is
            // selected.
            viewportGrid.CurrentCell = new DataGridCellInfo(viewportGrid.Items[nextIndex], viewportGrid.Columns[0]);
            viewportGrid.SelectedIndex = nextIndex;
        }

        #endregion
    }
}
