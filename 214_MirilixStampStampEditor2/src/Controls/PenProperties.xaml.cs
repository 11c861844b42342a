/*
 * Pen property panel that attaches a color drop-down to the line color button. Pressing Return in
 * any text box moves focus to txtBox1.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Mirilix.Stamp.StampEditor2.Controls
{
    public partial class PenProperties : UserControl
    {
        public PenProperties()
        {
            InitializeComponent();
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
    }
}
