/*
 * Shape property panel that attaches color drop-downs to the fill and line buttons, and moves
 * focus to txtBox1 on Return. Its button finds the enclosing StampControl by walking up the visual
 * tree from the DataContext, then opens a GradientDialog on that control's selected element.
 * StampElementData.ShouldIgnoreChange stays true while the dialog edits the background. On
 * acceptance the old brush is put back, the flag is cleared, and the new brush is set again, so
 * the change from old to new happens once with the flag off.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Mirilix.Stamp.StampElements;
using Mirilix.Stamp.StampEditor2.Properties;

namespace Mirilix.Stamp.StampEditor2.Controls
{
    public partial class ShapeProperties
    {
        public ShapeProperties()
        {
            InitializeComponent();
            WPFColorDropDown.AttachButton(Btn_FillColor, true, true, true, null);
            WPFColorDropDown.AttachButton(Btn_LineColor, false, true, true, null);
        }
        private void tb_KeyUp(object sender, KeyEventArgs e)
        {
            var tb = sender as TextBox;
            if (tb == null)
                return;
            if (e.Key == Key.Return)
            {
                txtBox1.Focus();
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {

            // Just in case we are a property page for a stamp max size
            DependencyObject temp = DataContext as DependencyObject;
            // The DataContext itself is never tested, only its ancestors; if no ancestor is a
            // StampControl, temp ends as null and the click does nothing.
            while (temp != null)
            {
                temp = VisualTreeHelper.GetParent(temp);
                if (temp is StampControl)
                    break;
            }

            StampControl stampControl = temp as StampControl;
            if (stampControl != null)
            {
                // Should give us the shape element
                StampElementData shapeElement = stampControl.SelectedItem as StampElementData;
                if (shapeElement != null)
                {
                    // Get the current brush and reset them when dialog closes
                    StampElementData.ShouldIgnoreChange = true;
                    Brush shapeBrush = shapeElement.Background;
                    Transform st = stampControl.RenderTransform;
                    // The control's transform is swapped for an identity scale while the dialog is
                    // open and put back at 164 whatever the result.
                    stampControl.RenderTransform = new ScaleTransform(1, 1);

                    GradientDialog dlg = new GradientDialog(stampControl);
                    dlg.Owner = Window.GetWindow(this);
                    bool? result = dlg.ShowDialog();

                    stampControl.RenderTransform = st;

                    // Cancel, or closing with no result, puts back the original brush while the
                    // flag is still set.
                    if (result == false || result == null)
                    {
                        shapeElement.Background = shapeBrush;
                    }
                    else
                    {
                        // The flag is set during this swap back to the old brush and cleared only
                        // for the final assignment.
                        Brush newShapeBrush = shapeElement.Background;
                        shapeElement.Background = shapeBrush;
                        StampElementData.ShouldIgnoreChange = false;
                        shapeElement.Background = newShapeBrush;
                    }
                    // Cleared again for the cancel path so later changes are no longer ignored.
                    StampElementData.ShouldIgnoreChange = false;
                }

            }
        }
    }
}
