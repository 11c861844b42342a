using System.Windows.Forms;

namespace Mirilix.Studio.Administration.Controls
{
    // For some reason setting fields to empty forces the value back
    // to the Minimum even when the value is valid, so prevent empties
    public class PersistentNumericUpDown : NumericUpDown
    {
        /// <summary>
        /// Pressing Tab away from a blank box rewrites the text from Value. The cast truncates any
        /// fractional part, so the display always shows a whole number.
        /// </summary>
        public PersistentNumericUpDown()
        {
            // Make sure that we don't allow empty
            this.LostFocus += (p, e) => { this.Text = ((int)this.Value).ToString(); };

        }
    }
}
