using System;
using System.Windows.Forms;
using Mirilix.Redline.Properties;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Redline.Dialogs.PagesManagement.HeaderFooter
{
    /// <summary>
    /// A dialog wherein user can define page number format
    /// </summary>
    public partial class DialogPageNumberFormat : Dialog
    {
        #region PageNumberFormatItem

        /// <summary>
        /// Represents page number format item
        /// </summary>
        private class PageNumberFormatItem
        {
            /// <summary>
            /// Key name
            /// </summary>
            private string key;

            /// <summary>
            /// Localized string
            /// </summary>
            private string displayString;

            /// <summary>
            /// Create the instance of this class
            /// </summary>
            /// <param name="pKey">Key</param>
            /// <param name="pDisplayString">Localized string</param>
            public PageNumberFormatItem(string pKey, string pDisplayString)
            {
                // The key is the format pattern returned to callers. The display string is the
                // localized text shown in the list.
                this.key = pKey;
                this.displayString = pDisplayString;
            }

            /// <summary>
            /// Get value of key
            /// </summary>
            public string Key
            {
                get
                {
                    return this.key;
                }
            }

            /// <summary>
            /// Get the value of the display string
            /// </summary>
            public string DisplayString
            {
                get
                {
                    return this.displayString;
                }
            }

            /// <summary>
            /// Handle the ToString function
            /// </summary>
            /// <returns>Return <b>this.displayString</b></returns>
            public override string ToString()
            {
                // The ListBox shows each item through ToString, so this string is the visible
                // label.
                return this.displayString;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initialize a new instance of the <see cref="DialogPageNumberFormat"/> class
        /// </summary>
        public DialogPageNumberFormat()
        {
            InitializeComponent();
            ResetForm();            
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Reset the dialog to its default state
        /// </summary>
        private void ResetForm()
        {
            // Cleared and refilled so the list always holds exactly these five formats, in this
            // order. SetPageNumberFormat matches the keys by exact string comparison.
            this.listBoxDateFormat.Items.Clear();
            this.listBoxDateFormat.BeginUpdate();
            this.listBoxDateFormat.Items.Add(new PageNumberFormatItem("1", Resources.zz_PageNumberSimpleFormat));
            this.listBoxDateFormat.Items.Add(new PageNumberFormatItem("1 of n", Resources.zz_PageNumberOfFormat));
            this.listBoxDateFormat.Items.Add(new PageNumberFormatItem("1/n", Resources.zz_PageNumberSlashFormat));
            this.listBoxDateFormat.Items.Add(new PageNumberFormatItem("Page 1", Resources.zz_PageNumberPageFormat));
            this.listBoxDateFormat.Items.Add(new PageNumberFormatItem("Page 1 of n", Resources.zz_PageNumberPageOfFormat));
            this.listBoxDateFormat.EndUpdate();
        }

        /// <summary>
        /// Click OK and close the dialog
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">ClickEventArgs</param>
        private void Do_Dialog_OK(object sender, System.EventArgs e)
        {
            // Also wired to the list's double-click, so double-clicking a format accepts the
            // dialog.
            DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Set the value of <b>this.numericUpDwonStartPageNumber.value</b> with pStartNumber
        /// </summary>
        /// <param name="pStartNumber">The value you want to set for <b>this.numericUpDwonStartPageNumber.value</b></param>
        public void SetStartPageNumber(int pStartNumber)
        {
            // Values outside the spinner range, 0 to 1,000,000,000, are ignored silently and the
            // previous value stays. For example, -1 leaves the default of 1 in place.
            if (pStartNumber >= this.numericUpDownStartPageNumber.Minimum && pStartNumber <= this.numericUpDownStartPageNumber.Maximum)
            {
                this.numericUpDownStartPageNumber.Value = pStartNumber;
            }
        }

        /// <summary>
        /// Select the element with key <b>pFormat</b>
        /// </summary>
        /// <param name="pFormat">The key of th emenu element you want to select</param>
        /// <returns>Return true if the element with key <b>pFormat</b> is found and selected</returns>
        public bool SetPageNumberFormat(string pFormat)
        {
            ////
            //// 1st attempt to set the value in case the the given key is valid
            ////
            this.listBoxDateFormat.SelectedValue = pFormat;

            ////
            //// 2nd attempt to set the value in case the the given key is not valid
            ////
            for (int i = this.listBoxDateFormat.Items.Count - 1; i >= 0; i--)
            {
                // Scans from the last item to the first. With duplicate keys the lowest index
                // would win, but the five keys set in ResetForm are distinct.
                PageNumberFormatItem sPageNumberFormatItem = this.listBoxDateFormat.Items[i] as PageNumberFormatItem;

                if (sPageNumberFormatItem != null && sPageNumberFormatItem.Key == pFormat)
                {
                    this.listBoxDateFormat.SelectedIndex = i;
                    return true;
                }
            }

            // No match, including a null format, leaves the current selection unchanged and
            // returns false.
            return false;
        }

        /// <summary>
        /// Get the value of <b>this.numericUpDownStartPageNumber.Value</b>
        /// </summary>
        /// <returns>Return <b>this.numericUpDownStartPageNumber.Value/></returns>
        public int GetStartPageNumber()
        {
            // The maximum of 1,000,000,000 fits in an int, and the spinner has no decimals, so
            // this cast neither overflows nor loses a fraction.
            return (int)this.numericUpDownStartPageNumber.Value;
        }

        /// <summary>
        /// Get the current page number format
        /// </summary>
        /// <returns>Return the key of the selected element if its type is PageNumberFormatItem</returns>
        public string GetPageNumberFormat()
        {
            PageNumberFormatItem sPageNumFormatItem = this.listBoxDateFormat.SelectedItem as PageNumberFormatItem;
            // Null when nothing is selected.
            return sPageNumFormatItem == null ? null : sPageNumFormatItem.Key;
        }

        #endregion
    }
}
