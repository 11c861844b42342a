/*
 * Dialog base that draws a one-pixel separator line across the top edge of the button panel in the
 * theme's recessed color each time that panel paints.
 */
using System.Windows.Forms;
using Mirilix.Windows.UI.WinForms.Controls;

namespace Mirilix.Windows.UI.WinForms.Dialogs
{
    public partial class BaseButtonDialog : BaseDialog
    {
        public BaseButtonDialog()
        {
            InitializeComponent();

            buttonPanel.Paint += ButtonPanel_Paint;
        }

        private void ButtonPanel_Paint(object sender, PaintEventArgs e)
        {
            using (var pen = new System.Drawing.Pen(Theme.RecessedUIColor))
            {
                // The line ends at Width - 1 because x runs from 0 to Width - 1 across the panel.
                e.Graphics.DrawLine(pen, 0, 0, buttonPanel.Width - 1, 0);
            }
        }
    }
}
