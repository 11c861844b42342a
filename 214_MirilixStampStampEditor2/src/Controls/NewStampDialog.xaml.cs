/*
 * Window with an OK button that sets DialogResult to true, which closes a window opened with
 * ShowDialog. It enables keyboard interop so a Windows Forms host passes keyboard input to it.
 */
using System.Windows;
using System.Windows.Forms.Integration;

namespace Mirilix.Stamp.StampEditor2.Controls
{
    /// <summary>
    /// Interaction logic for NewStampDialog.xaml
    /// </summary>
    public partial class NewStampDialog : Window
    {
        public NewStampDialog()
        {
            ElementHost.EnableModelessKeyboardInterop(this);
            InitializeComponent();
        }

        private void Btn_OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
        }
    }
}
