/*
 * Stamp property panel that attaches a color drop-down to the background button. A text box
 * selects all its text on focus, and Return moves focus to txtBox1.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Mirilix.Stamp.StampEditor2.Controls
{
    public partial class StampProperties : UserControl
    {
        public StampProperties()
        {
            InitializeComponent();
            WPFColorDropDown.AttachButton(Btn_Background, true, true, true, null);
        }
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox box = sender as TextBox;
            if (box == null)
                return;
            // Selecting all on focus lets typing replace the whole value.
            box.SelectAll();
        }


        private void tb_KeyUp(object sender, KeyEventArgs e)
        {
            // Cast to Control rather than TextBox, so any control wired to this handler can send
            // focus to txtBox1 on Return.
            var tb = sender as Control;
            if (tb == null)
                return;
            if (e.Key == Key.Return)
            {
                txtBox1.Focus();
            }
        }
    }
}
