/*
 * Lets the user pick a date format from a fixed list of resource strings. SetDateFormat preselects
 * an entry before the dialog is shown, a double-click closes it with OK, and GetDateFormat reads
 * the chosen entry's text afterwards.
 */
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Redline.Dialogs.PagesManagement.HeaderFooter
{
    public partial class DialogDateFormat : Dialog
    {
        public DialogDateFormat()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Double-clicking an entry accepts it at once, the same as pressing OK.
        /// </summary>
        private void listBoxDateFormat_DoubleClick(object pSender, System.EventArgs pEventArgs)
        {
            this.DialogResult = DialogResult.OK;
        }

        public bool SetDateFormat(string pFormat)
        {
            this.listBoxDateFormat.SelectedValue = pFormat;
            // Matches on each item's displayed text and scans from the end, so if two entries
            // share a text the last one is selected; returns false when none match.
            for (int i = this.listBoxDateFormat.Items.Count - 1; i >= 0; --i)
            {
                if (this.listBoxDateFormat.Items[i].ToString() == pFormat)
                {
                    this.listBoxDateFormat.SelectedIndex = i;
                    return true;
                }
            }

            return false;
        }

        public string GetDateFormat()
        {
            // Returns null when nothing is selected.
            return this.listBoxDateFormat.SelectedItem == null ? null : listBoxDateFormat.SelectedItem.ToString();
        }
    }
}
