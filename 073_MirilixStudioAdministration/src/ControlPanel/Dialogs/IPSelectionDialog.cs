using System;
using System.Windows.Forms;
using Mirilix.Studio.Administration.Utilities;

namespace Mirilix.Studio.Administration.ControlPanel.Dialogs
{
    /// <summary>
    /// Dialog displayed to allow the user to select an IP address
    /// </summary>
    public partial class IPSelectionDialog : Form
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public IPSelectionDialog()
        {
            // Load components
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the pre-selected IP address
        /// </summary>
        public string PreselectedIPAddress { get; set; }

        /// <summary>
        /// Gets the selected IP address
        /// </summary>
        public string IPAddress { get; private set; }

        /// <summary>
        /// Gets the FQDN
        /// </summary>
        public string FullyQualifiedDomainName { get; private set; }

        /// <summary>
        /// Sets up the Form on Load
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">Any additional arguments</param>
        private void OnFormLoad(object sender, EventArgs e)
        {
            // Suspend layout
            SuspendLayout();

            // Setup columns
            MajorIPLv.SetDnsColumns();

            // Fill listview with the dns entries
            MajorIPLv.SetDnsRows();

            // Resize columns
            MajorIPLv.ResizeDnsColumns();

            // Update OK button
            UpdateOkButton();

            // Resume layout
            ResumeLayout();

            // Loop through items
            foreach (ListViewItem item in MajorIPLv.Items)
            {
                // Check if match
                if (item.SubItems[0].Text == PreselectedIPAddress)
                {
                    // Select
                    item.Selected = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Stops unselection of item
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">any additional arguments</param>
        private void OnItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Check if the item is not already selected
            if (!MajorIPLv.Items[e.Index].Selected && e.CurrentValue == CheckState.Unchecked)
                MajorIPLv.Items[e.Index].Selected = true;

            // Check state
            if (MajorIPLv.Items[e.Index].Selected)
                e.NewValue = CheckState.Checked;
            else
                e.NewValue = CheckState.Unchecked;
        }

        /// <summary>
        /// Handles Item Selection Change
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">any additional arguments</param>
        private void OnListViewItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // Set checked state
            e.Item.Checked = e.Item.Selected;
        }

        /// <summary>
        /// Handles item selection changed
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">any additional arguments</param>
        private void OnSelectedItemChanged(object sender, EventArgs e)
        {
            // Update OK button
            UpdateOkButton();
        }

        /// <summary>
        /// Updates the OK button
        /// </summary>
        private void UpdateOkButton()
        {
            // Default state
            _okButton.Enabled = MajorIPLv.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Handles the Ok Button press
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">any additional arguments</param>
        private void _okButton_Click(object sender, EventArgs e)
        {
            // Check for selection
            if (MajorIPLv.SelectedItems.Count == 1)
            {
                // Get ip address and dns name
                IPAddress = MajorIPLv.SelectedItems[0].SubItems[0].Text;
                FullyQualifiedDomainName = MajorIPLv.SelectedItems[0].SubItems[1].Text;

                // Set dialog result to OK
                DialogResult = DialogResult.OK;
            }
        }
    }
}
