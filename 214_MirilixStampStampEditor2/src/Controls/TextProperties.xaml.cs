/*
 * Code-behind for a text-element property panel. It fills the font list with five standard fonts
 * followed by each installed system font, attaches the shared color drop-down to three color
 * buttons, and opens the dynamic-text dialog against the same data context. If that dialog is not
 * confirmed, the text is restored.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using Mirilix.Stamp.StampElements;

namespace Mirilix.Stamp.StampEditor2.Controls
{
    public partial class TextProperties : UserControl
    {
        public TextProperties()
        {
            // Required to initialize variables
            InitializeComponent();
            // Add the standard fonts to the font list.
            this.CB_Fonts.Items.Add(StandardFontFamily.FromStandard(Standard14FamilyEnu.Courier));
            this.CB_Fonts.Items.Add(StandardFontFamily.FromStandard(Standard14FamilyEnu.Times));
            this.CB_Fonts.Items.Add(StandardFontFamily.FromStandard(Standard14FamilyEnu.Symbol));
            this.CB_Fonts.Items.Add(StandardFontFamily.FromStandard(Standard14FamilyEnu.ZapfDingBats));
            this.CB_Fonts.Items.Add(StandardFontFamily.FromStandard(Standard14FamilyEnu.Helvetica));
            // Add system fonts as well.
            foreach (FontFamily family in System.Windows.Media.Fonts.SystemFontFamilies)
            {
                this.CB_Fonts.Items.Add(family);
            }

            // Only the background button allows transparency. None of the three passes a callback,
            // so a pick only repaints the button's shape.
            WPFColorDropDown.AttachButton(Btn_BackColor, true, true, true, null);
            WPFColorDropDown.AttachButton(Btn_FontColor, false, true, true, null);
            WPFColorDropDown.AttachButton(Btn_LineColor, false, true, true, null);
        }

        private void tb_KeyUp(object sender, KeyEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }

            // Return moves focus to txtBox1. Other keys, and senders that are not a TextBox, are
            // ignored.
            if (e.Key == Key.Return)
            {
                txtBox1.Focus();
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DynamicTextDialog dlg = new DynamicTextDialog();
            dlg.Owner = Window.GetWindow(this);
            dlg.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dlg.DataContext = this.DataContext;

            // The dialog edits the shared StampTextBox directly, so the text is saved first and
            // restored unless ShowDialog returns true. A DataContext that is not a StampTextBox
            // throws here.
            string text = (this.DataContext as StampTextBox).Text;
            if (dlg.ShowDialog() != true)
            {
                (this.DataContext as StampTextBox).Text = text;
            }
        }
    }
}
