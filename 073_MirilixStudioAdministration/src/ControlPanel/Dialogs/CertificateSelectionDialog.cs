using System;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Mirilix.Studio.Administration.Utilities;

namespace Mirilix.Studio.Administration.ControlPanel.Dialogs
{
    /// <summary>
    /// Dialog displayed to allow the user to select a certificate of the local machine's personal
    /// store
    /// </summary>
    public class CertificateSelectionDialog : Form
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CertificateSelectionDialog()
        {
            // Load components
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the pre-selected certificate hash
        /// </summary>
        public string PreselectedCertificateHash { get; set; }

        /// <summary>
        /// Gets the hash of the selected certificate
        /// </summary>
        public string CertificateHash { get; private set; }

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
            _certificatesLv.SetColumns();

            // Fill listview with the certificates of the local machine's personal store
            X509Store store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
            store.Open(OpenFlags.ReadOnly);
            try
            {
                store.Certificates.Populate(_certificatesLv);
            }
            finally
            {
                store.Close();
            }

            // Resize columns
            _certificatesLv.ResizeColumns();

            // Update OK button
            UpdateOkButton();

            // Resume layout
            ResumeLayout();

            // Loop through items; the hash is compared without regard to case, as the model does
            foreach (ListViewItem item in _certificatesLv.Items)
            {
                if (string.Equals(item.SubItems[3].Text, PreselectedCertificateHash, StringComparison.OrdinalIgnoreCase))
                {
                    // Select
                    item.Selected = true;
                    break;
                }
            }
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
            _okButton.Enabled = _certificatesLv.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Handles the Ok Button press
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">any additional arguments</param>
        private void _okButton_Click(object sender, EventArgs e)
        {
            // Check for selection
            if (_certificatesLv.SelectedItems.Count == 1)
            {
                // Get the hash column
                CertificateHash = _certificatesLv.SelectedItems[0].SubItems[3].Text;

                // Set dialog result to OK
                DialogResult = DialogResult.OK;
            }
        }

        private void InitializeComponent()
        {
            this._bottomPanel = new System.Windows.Forms.Panel();
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._certificatesLv = new System.Windows.Forms.ListView();
            this._bottomPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _bottomPanel
            // 
            this._bottomPanel.Controls.Add(this._okButton);
            this._bottomPanel.Controls.Add(this._cancelButton);
            this._bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._bottomPanel.Size = new System.Drawing.Size(594, 40);
            // 
            // _okButton
            // 
            this._okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._okButton.Location = new System.Drawing.Point(432, 6);
            this._okButton.Size = new System.Drawing.Size(75, 28);
            this._okButton.Text = "OK";
            this._okButton.Click += new System.EventHandler(this._okButton_Click);
            // 
            // _cancelButton
            // 
            this._cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Location = new System.Drawing.Point(513, 6);
            this._cancelButton.Size = new System.Drawing.Size(75, 28);
            this._cancelButton.Text = "Cancel";
            // 
            // _certificatesLv
            // 
            this._certificatesLv.Dock = System.Windows.Forms.DockStyle.Fill;
            this._certificatesLv.FullRowSelect = true;
            this._certificatesLv.GridLines = true;
            this._certificatesLv.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._certificatesLv.HideSelection = false;
            this._certificatesLv.MultiSelect = false;
            this._certificatesLv.View = System.Windows.Forms.View.Details;
            this._certificatesLv.SelectedIndexChanged += new System.EventHandler(this.OnSelectedItemChanged);
            // 
            // CertificateSelectionDialog
            // 
            this.AcceptButton = this._okButton;
            this.CancelButton = this._cancelButton;
            this.ClientSize = new System.Drawing.Size(594, 447);
            this.Controls.Add(this._certificatesLv);
            this.Controls.Add(this._bottomPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Certificate Selection Dialog";
            this.Load += new System.EventHandler(this.OnFormLoad);
            this._bottomPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel _bottomPanel;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.ListView _certificatesLv;
    }
}
