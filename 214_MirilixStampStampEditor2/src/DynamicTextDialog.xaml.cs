/*
 * Dialog for editing text, with buttons that insert their Tag text at the caret; Button_Click
 * closes it with a true result.
 */
using System.Windows;
using System.Windows.Controls;

namespace Mirilix.Stamp.StampEditor2
{
    /// <summary>
    /// Interaction logic for DynamicTextDialog.xaml
    /// </summary>
    public partial class DynamicTextDialog : Window
    {
        public DynamicTextDialog()
        {
            // Keeps keyboard input working when this WPF window is shown from a Windows Forms
            // host. The call is made before InitializeComponent.
            System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(this);
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            string text = (sender as FrameworkElement).Tag.ToString();
            int selectPos = textbox.SelectionStart;
            textbox.Text = textbox.Text.Insert(selectPos, text);
            textbox.Focus();
            // Assigning Text resets the caret, so it is placed after the inserted text: caret 3
            // with Tag "X" gives caret 4. Any selected text is kept rather than replaced.
            textbox.SelectionStart = selectPos + text.Length;
        }
    }
}
