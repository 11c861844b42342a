using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Mirilix.Framework.Support.Security;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Framework.Dialogs.Signatures
{
    /// <summary>
    /// A dialog for managing digital IDs
    /// </summary>
    public class DialogManageDigitalIDs : Dialog
    {
        #region Private Attributes  
        /// <summary>
        /// The Digital ID manager.
        /// </summary>
        private DigitalIDManager mManager;
        /// <summary>
        /// Whether the user has been notified that the Digital ID manager could be not opened
        /// </summary>
        private bool mbHasBeenNotifiedManagerNotOpened;
        #endregion
        #region Private Controls
        /// <summary>
        /// The container for all the controls
        /// </summary>
        private IContainer components;
        /// <summary>
        /// The group box containing information about the certificates
        /// </summary>
        private GroupBox groupBoxIdentity;
        /// <summary>
        /// The list view containing the certificates.
        /// </summary>
        private ListView listView;
        /// <summary>
        /// The button to add a new certificate
        /// </summary>
        private Button buttonAdd;
        /// <summary>
        /// The button to display the properties of a certificate
        /// </summary>
        private Button buttonProperties;
        /// <summary>
        /// The button that saves a local copy of an ASFID certificate
        /// </summary>
        private Button buttonExport;
        /// <summary>
        /// The button that refreshes the list of available certificates
        /// </summary>
        private Button buttonRefresh;
        /// <summary>
        /// The button that deletes the current certificate
        /// </summary>
        private Button buttonDelete;
        /// <summary>
        /// The column header for the certificates' name
        /// </summary>
        private ColumnHeader columnHeaderName;
        /// <summary>
        /// The label containing the issuer's name
        /// </summary>
        private Label labelIssuedByValue;
        /// <summary>
        /// The label containing the X509 KeyUsage property
        /// </summary>
        private Label labelUsageValue;
        /// <summary>
        /// The label containing the X509 Subject's country/region property
        /// </summary>
        private Label labelCountryRegionValue;
        /// <summary>
        /// The label containing the X509 Subject's email address property
        /// </summary>
        private Label labelEmailAddressValue;
        /// <summary>
        /// The label containing the X509 Subject's organization name property
        /// </summary>
        private Label labelOrganizationNameValue;
        /// <summary>
        /// The label containing the X509 Subject's organizational unit property
        /// </summary>
        private Label labelOrganizationalUnitValue;
        /// <summary>
        /// The label containing the X509 Subject's common name property
        /// </summary>
        private Label labelNameValue;
        /// <summary>
        /// The label containing the valid to description
        /// </summary>
        private Label labelValidTo;
        /// <summary>
        /// The label containing the valid from description
        /// </summary>
        private Label labelValidFrom;
        /// <summary>
        /// The label containing the X509 Issuer's common name description
        /// </summary>
        private Label labelIssuedBy;
        /// <summary>
        /// The label containing the X509 KeyUsage description
        /// </summary>
        private Label labelUsage;
        /// <summary>
        /// The label containing the X509 Subject's country/region description
        /// </summary>
        private Label labelCountryRegion;
        /// <summary>
        /// The label containing X509 Subject's email address description
        /// </summary>
        private Label labelEmailAddress;
        /// <summary>
        /// The label containing the X509 Subject's organization name description
        /// </summary>
        private Label labelOrganizationName;
        /// <summary>
        /// The label containing the X509 Subject's organizational unit description
        /// </summary>
        private Label labelOrganizationalUnit;
        /// <summary>
        /// The label containing the X509 Subject's common name description
        /// </summary>
        private Label labelName;
        /// <summary>
        /// The label containing the valid to date
        /// </summary>
        private Label labelValidToValue;
        /// <summary>
        /// The label containing the valid from date
        /// </summary>
        private Label labelValidFromValue;
        /// <summary>
        /// The column header for the certificates' location
        /// </summary>
        private ColumnHeader columnHeaderLocation;
        /// <summary>
        /// The tooltip for the certificate list and the identity info labels
        /// </summary>
        private ToolTip toolTip;
        /// <summary>
        /// The column header for the certificates' status
        /// </summary>
        private ColumnHeader columnHeaderStatus;
        /// <summary>
        /// The button that opens the appearance manager
        /// </summary>
        private Button buttonManageAppearances;
        /// <summary>
        /// The context menu strip
        /// </summary>
        private ContextMenuStrip contextMenuStripPFX;
        /// <summary>
        /// The login menu item
        /// </summary>
        private ToolStripMenuItem loginToolStripMenuItem;
        /// <summary>
        /// The logout menu item
        /// </summary>
        private ToolStripMenuItem logoutToolStripMenuItem;
        /// <summary>
        /// The browse menu item
        /// </summary>
        private ToolStripMenuItem browseToolStripMenuItem;
        /// <summary>
        /// The change password menu item
        /// </summary>
        private ToolStripMenuItem changePasswordToolStripMenuItem;
        #endregion
        #region Public Method
        /// <summary>
        /// Constructor for managing digital IDs
        /// </summary>
        /// <param name="pDigitalIDManager">
        /// The DigitalIDManager
        /// </param>
        public DialogManageDigitalIDs(DigitalIDManager pDigitalIDManager)
        {
            InitializeComponent();
            // The manager has to be assigned before setIdentityInfo runs, because that method
            // reads mManager.OpenMode.
            mManager = pDigitalIDManager;
            mbHasBeenNotifiedManagerNotOpened = false;
            // Starts with every detail label empty and the selection-dependent buttons disabled,
            // because nothing is selected yet.
            setIdentityInfo(null);
        }
        #endregion
        #region Private Properties
        /// <summary>
        /// Gets the currently selected certificate.
        /// </summary>
        private DigitalIDManager.ADigitalID mSelectedCertDetail
        {
            get
            {
                // MultiSelect is off, so at most one item is selected and index 0 is the whole
                // selection.
                if (listView.SelectedItems.Count == 0)
                    return null;
                // Returns null when the Tag is not a digital ID.
                return listView.SelectedItems[0].Tag as DigitalIDManager.ADigitalID;
            }
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Updates the identity information
        /// </summary>
        /// <param name="pDigitalID">
        /// The new identity information
        /// </param>
        private void setIdentityInfo(DigitalIDManager.ADigitalID pDigitalID)
        {
            setIdentityInfoLabelValue(labelNameValue,              pDigitalID != null ? pDigitalID.Subject.CommonName : "");
            setIdentityInfoLabelValue(labelOrganizationalUnitValue, pDigitalID != null ? pDigitalID.Subject.OrganizationalUnit : "");
            setIdentityInfoLabelValue(labelOrganizationNameValue,  pDigitalID != null ? pDigitalID.Subject.OrganizationName : "");
            // The subject email is decoded before display, so the label shows the readable form
            // rather than the stored encoding.
            setIdentityInfoLabelValue(labelEmailAddressValue,      pDigitalID != null ? Mirilix.Core.Utilities.Email.EmailIdnEncoder.Decode(pDigitalID.Subject.Email) : "");
            setIdentityInfoLabelValue(labelCountryRegionValue,     pDigitalID != null ? pDigitalID.Subject.Country : "");
            setIdentityInfoLabelValue(labelUsageValue,             "");
            setIdentityInfoLabelValue(labelIssuedByValue,          pDigitalID != null ? pDigitalID.Issuer.CommonName : "");
            setIdentityInfoLabelValue(labelValidFromValue,         pDigitalID != null ? pDigitalID.ValidFrom.ToShortDateString() : "");
            setIdentityInfoLabelValue(labelValidToValue,           pDigitalID != null ? pDigitalID.ValidTo.ToShortDateString() : "");
            setIdentityInfoLabelValue(labelUsageValue,             pDigitalID != null ? pDigitalID.Usage : "");

            // In read-only mode, deleting and managing appearances are blocked. Viewing properties
            // and exporting are still allowed.
            bool ReadOnly = (mManager.OpenMode == DigitalIDManager.DigitalIDManagerOpenMode.ReadOnly);
            buttonProperties.Enabled = pDigitalID != null;
            // Only self-signed IDs can be deleted. ListView_KeyDown applies the same rule to the
            // Delete key, so the two conditions must be changed together.
            buttonDelete.Enabled = pDigitalID != null && pDigitalID.IsSelfSign && !ReadOnly;
            buttonExport.Enabled = pDigitalID != null;
            buttonManageAppearances.Enabled = pDigitalID != null && !ReadOnly;
        }
        /// <summary>
        /// Sets the value of one of the idenity info label controls
        /// </summary>
        /// <param name="pLabel">
        /// The label
        /// </param>
        /// <param name="pValue">
        /// The value to set
        /// </param>
        private void setIdentityInfoLabelValue(Label pLabel, string pValue)
        {
            // Empty or null values clear both the text and any tooltip left over from the
            // previously selected ID.
            if (string.IsNullOrEmpty(pValue))
            {
                pLabel.Text = "";
                toolTip.SetToolTip(pLabel, null);
                return;
            }

            pLabel.Text = pValue;
            // The value labels use AutoEllipsis. A tooltip is set only when the measured text is
            // wider than the label, so truncated values can still be read in full. For example,
            // 180 px of text in a 150 px label gets a tooltip, while 120 px does not.
            int ValueWidth = TextRenderer.MeasureText(pValue, pLabel.Font).Width;
            if (ValueWidth > pLabel.ClientRectangle.Width)
                toolTip.SetToolTip(pLabel, pValue);
            else
                toolTip.SetToolTip(pLabel, null);
        }
        /// <summary>
        /// Refreshes the list of available digital IDs
        /// </summary>
        private void refresh()
        {
            if (!mManager.Open())
            {
                // Setting this flag first stops closeManager from calling Close on a manager that
                // never opened. Close() on the next line raises FormClosing, which calls
                // closeManager, so the order matters.
                mbHasBeenNotifiedManagerNotOpened = true;
                Redline.Core.DoErrorMessage(Properties.Resources.ErrStrErrorLoadingDigitalIDs);
                // refresh runs from the Load handler, so a failed open closes the dialog before
                // the user sees it. Callers must expect the dialog to return without any
                // interaction.
                Close();
                return;
            }

            listView.Items.Clear();
            // Sub-item order is name, location, status, matching the three columns. Other code
            // writes the status at sub-item index 2 and the location at index 1.
            foreach (DigitalIDManager.ADigitalID Cert in mManager)
            {
                ListViewItem LVI = new ListViewItem(Cert.Subject.CommonName);
                LVI.SubItems.Add(Cert.Location);
                LVI.SubItems.Add(Cert.StatusDisplay);
                // The Tag holds the ID itself. The selection property and the context menu
                // handlers read it back from here.
                LVI.Tag = Cert;
                LVI.ToolTipText = Cert.ToolTipText;
                listView.Items.Add(LVI);
            }
        }
        /// <summary>
        /// Closes the DigitalIDManager
        /// </summary>
        private void closeManager()
        {
            if (mbHasBeenNotifiedManagerNotOpened == false)
                mManager.Close();
        }
        /// <summary>
        /// Displays the import certificate dialog and adds it to the list of digital IDs 
        /// if the import succeeds.
        /// </summary>
        private void addDigitalID()
        {
            DigitalIDManager.ADigitalID NewDigitalID;
            // A new ID is appended to the end of the list without reloading, so existing items
            // keep their state.
            if (mManager.TryProcessAdd(this, out NewDigitalID))
            {
                ListViewItem LVI = new ListViewItem(NewDigitalID.Subject.CommonName);
                LVI.SubItems.Add(NewDigitalID.Location);
                LVI.SubItems.Add(NewDigitalID.StatusDisplay);
                LVI.Tag = NewDigitalID;
                LVI.ToolTipText = NewDigitalID.ToolTipText;
                listView.Items.Add(LVI);
            }
        }
        /// <summary>
        /// Displays the native UI to show the properties of the currently selected certificate
        /// </summary>
        private void viewProperties()
        {
            DigitalIDManager.ADigitalID Cert = mSelectedCertDetail;
            if (Cert != null)
            {
                // IDs that already expose a certificate are shown directly. Otherwise only a
                // password-protected file can supply one, and only after login.
                if (Cert.Certificate != null)
                {
                    System.Security.Cryptography.X509Certificates.X509Certificate2UI.DisplayCertificate(Cert.Certificate, Handle);
                }
                else
                {
                    DigitalIDManager.DigitalIDPFX PFXCert = Cert as DigitalIDManager.DigitalIDPFX;
                    if (PFXCert != null)
                    {
                        // An unavailable file cannot be logged into, so the user is told and no
                        // login is attempted.
                        if (PFXCert.Status == DigitalIDManager.DigitalIDPFX.DigitalIDPFXStatusEnum.Unavailable)
                        {
                            Redline.Core.DoErrorMessage(Properties.Resources.ErrStrDigitalIDUnavailable);
                            return;
                        }

                        // A successful login changes the status, so the status column is refreshed
                        // before the certificate is shown.
                        if (PFXCert.Login(this))
                        {
                            // The selection still exists here because Cert came from it.
                            ListViewItem LVI = listView.SelectedItems[0];
                            LVI.SubItems[2] = new ListViewItem.ListViewSubItem(LVI, PFXCert.StatusDisplay);
                            System.Security.Cryptography.X509Certificates.X509Certificate2UI.DisplayCertificate(Cert.Certificate, Handle);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Refreshes the list of available digital IDs
        /// </summary>
        private void refreshList()
        {
            // Clearing the selection first raises SelectedIndexChanged, which blanks the details
            // and disables the buttons. Otherwise they would still describe an item that
            // Items.Clear is about to remove.
            listView.SelectedItems.Clear();
            // The manager is closed and reopened so the list reflects the current set of digital
            // IDs. If an earlier open failed, the flag means Close is skipped.
            closeManager();
            refresh();
        }
        /// <summary>
        /// Deletes a the selected certificate
        /// </summary>
        private void deleteDigitalID()
        {
            DigitalIDManager.ADigitalID Cert = mSelectedCertDetail;
            if (Cert != null)
            {
                DialogQuestion dlg = new DialogQuestion();
                dlg.DiaglogMsgType = DialogMessage.DialogMessageEnum.Warn;
                dlg.SetupQuestion(Properties.Resources.StrConfirmDelete,
                    string.Format(Properties.Resources.MsgStrConfirmDelete, Cert.Subject.CommonName),
                    DialogQuestion.DialogQuestionEnum.Yes_No);

                // Any answer other than Yes, including closing the question dialog, cancels the
                // delete.
                bool Confirmed = dlg.ShowDialog(this) == DialogResult.Yes;
                dlg.Dispose();
                if (!Confirmed)
                    return;

                // The row is removed only when the manager reports that the delete succeeded, so a
                // refused or failed delete leaves the list unchanged.
                if (mManager.Delete(this, Cert))
                {
                    ListViewItem LVI = listView.SelectedItems[0];
                    listView.Items.Remove(LVI);
                }
            }
        }
        /// <summary>
        /// Prompts the user for the export path and export format/encoding type and saves a local copy of the current certificate 
        /// </summary>
        /// <remarks>
        /// Although only self-signed certificates have an exportable method, if we can get the 
        /// certificates associated with other types of DigitalIDs it would probably make sense 
        /// to add a .p7b export option here as well.
        /// </remarks>
        private void exportDigitalID()
        {
            DigitalIDManager.ADigitalID Cert = mSelectedCertDetail;
            if (Cert != null)
            {
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.Filter = Properties.Resources.StrFilterCertificate;
                dlg.DefaultExt = "cer";
                dlg.FileName = Cert.Subject.CommonName + ".cer";

                // For a password-protected file the certificate may be unavailable until login.
                // Logging in here can change the item's status even if the user then cancels the
                // save.
                System.Security.Cryptography.X509Certificates.X509Certificate2 X509Cert = Cert.Certificate;
                if (X509Cert == null)
                {
                    DigitalIDManager.DigitalIDPFX PFXCert = Cert as DigitalIDManager.DigitalIDPFX;
                    if (PFXCert != null)
                    {
                        if (PFXCert.Status == DigitalIDManager.DigitalIDPFX.DigitalIDPFXStatusEnum.Unavailable)
                        {
                            Redline.Core.DoErrorMessage(Properties.Resources.ErrStrDigitalIDUnavailable);
                        }
                        else if (PFXCert.Login(this))
                        {
                            X509Cert = PFXCert.Certificate;
                        }
                    }
                }

                // The save dialog is shown only once a certificate has been obtained. An
                // unavailable file or a failed login ends with no file prompt.
                if (X509Cert != null && dlg.ShowDialog(this) == DialogResult.OK)
                {
                    // X509ContentType.Cert exports only the public certificate, not a private key,
                    // which matches the .cer extension offered.
                    byte[] bytes = X509Cert.Export(System.Security.Cryptography.X509Certificates.X509ContentType.Cert);
                    // FileMode.Create overwrites an existing file of the same name.
                    using System.IO.FileStream fs = new System.IO.FileStream(dlg.FileName, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read);
                    fs.Write(bytes, 0, bytes.Length);
                    fs.Close();
                }

                // The status column is refreshed whether or not a file was written, because the
                // login attempt above may have changed it.
                ListViewItem LVI = listView.SelectedItems[0];
                LVI.SubItems[2] = new ListViewItem.ListViewSubItem(LVI, Cert.StatusDisplay);
            }
        }
        /// <summary>
        /// Initializes the ui
        /// </summary>
        /// <param name="sender">
        /// The sender
        /// </param>
        /// <param name="e">
        /// The event arguments
        /// </param>
        private void DialogManageDigitalIDs_Load(object sender, EventArgs e)
        {
            refresh();
            // Layout is done after the list is filled, so column sizing can take the loaded rows
            // into account.
            FormsUtil.LayoutVerticalButtons(listView, new Button[] { buttonAdd, buttonProperties, buttonRefresh, buttonDelete });
            FormsUtil.LayoutListViewColumns(listView);
        }
        /// <summary>
        /// Handles the form closing event
        /// </summary>
        /// <param name="sender">
        /// The sender
        /// </param>
        /// <param name="e">
        /// The form closing event arguments
        /// </param>
        private void DialogManageDigitalIDs_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing through OK, Cancel or the window frame all go through here, so the manager
            // is closed exactly once unless it never opened.
            closeManager();
        }
        /// <summary>
        /// Handles the selected digital ID changed event
        /// </summary>
        /// <param name="sender">
        /// The sender
        /// </param>
        /// <param name="e">
        /// The event arguments
        /// </param>
        private void listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            setIdentityInfo(mSelectedCertDetail);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        private void ListView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                DigitalIDManager.ADigitalID Cert = mSelectedCertDetail;
                // This mirrors the enabled rule for buttonDelete in setIdentityInfo, so the Delete
                // key cannot delete something the button would refuse.
                if (Cert != null && Cert.IsSelfSign && mManager.OpenMode != DigitalIDManager.DigitalIDManagerOpenMode.ReadOnly)
                {
                    deleteDigitalID();
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        private void ListView_MouseDown(object sender, MouseEventArgs e)
        {
            // Clicks of 2 is a double-click. It only opens properties when the pointer is over an
            // item, so a double-click on empty space does nothing.
            if (e.Clicks == 2)
            {
                ListViewItem SelectedListViewItem = listView.GetItemAt(e.X, e.Y);
                if (SelectedListViewItem != null)
                {
                    viewProperties();
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        private void ListView_MouseUp(object sender, MouseEventArgs e)
        {
            // The context menu applies only to password-protected file IDs. Right-clicking any
            // other kind of ID shows nothing.
            if (e.Button == MouseButtons.Right)
            {
                ListViewItem SelectedListViewItem = listView.GetItemAt(e.X, e.Y);
                if (SelectedListViewItem != null)
                {
                    DigitalIDManager.DigitalIDPFX PFXCert = SelectedListViewItem.Tag as DigitalIDManager.DigitalIDPFX;
                    if (PFXCert != null)
                    {
                        // Login is offered only when logged out and logout only when logged in.
                        // Browse to relocate is offered only when the file is unavailable and the
                        // manager is writable. Change password is offered whenever the file is
                        // available.
                        loginToolStripMenuItem.Visible = PFXCert.Status == DigitalIDManager.DigitalIDPFX.DigitalIDPFXStatusEnum.LoggedOut;
                        logoutToolStripMenuItem.Visible = PFXCert.Status == DigitalIDManager.DigitalIDPFX.DigitalIDPFXStatusEnum.LoggedIn;
                        browseToolStripMenuItem.Visible = PFXCert.Status == DigitalIDManager.DigitalIDPFX.DigitalIDPFXStatusEnum.Unavailable && mManager.OpenMode != DigitalIDManager.DigitalIDManagerOpenMode.ReadOnly;
                        changePasswordToolStripMenuItem.Visible = PFXCert.Status != DigitalIDManager.DigitalIDPFX.DigitalIDPFXStatusEnum.Unavailable;

                        // The clicked row is stored on the menu because it is not necessarily the
                        // selected row. The menu handlers act on this item rather than on the
                        // selection.
                        contextMenuStripPFX.Tag = SelectedListViewItem;
                        contextMenuStripPFX.Show(listView, e.Location);
                    }
                }
            }
        }
        /// <summary>
        /// Handles the add button click
        /// </summary>
        /// <param name="sender">
        /// The sender
        /// </param>
        /// <param name="e">
        /// The event arguments
        /// </param>
        private void buttonAdd_Click(object sender, EventArgs e)
        {
            addDigitalID();
        }
        /// <summary>
        /// Handles the properties button click
        /// </summary>
        /// <param name="sender">
        /// The sender
        /// </param>
        /// <param name="e">
        /// The event arguments
        /// </param>
        private void buttonProperties_Click(object sender, EventArgs e)
        {
            viewProperties();
        }
        /// <summary>
        /// Handles the refresh button click
        /// </summary>
        /// <param name="sender">
        /// The sender
        /// </param>
        /// <param name="e">
        /// The event arguments
        /// </param>
        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            refreshList();
        }
        /// <summary>
        /// Handles the remove button click
        /// </summary>
        /// <param name="sender">
        /// The sender
        /// </param>
        /// <param name="e">
        /// The event arguments
        /// </param>
        private void buttonDelete_Click(object sender, EventArgs e)
        {
            deleteDigitalID();
        }
        /// <summary>
        /// Handles the export button click
        /// </summary>
        /// <param name="sender">
        /// The sender
        /// </param>
        /// <param name="e">
        /// The event arguments
        /// </param>
        private void buttonExport_Click(object sender, EventArgs e)
        {
            exportDigitalID();
        }
        /// <summary>
        /// Handles the appearances button click
        /// </summary>
        /// <param name="sender">
        /// The sender
        /// </param>
        /// <param name="e">
        /// The event arguments
        /// </param>
        private void buttonManageAppearances_Click(object sender, EventArgs e)
        {
            DigitalIDManager.ADigitalID SelectedCertDetail = mSelectedCertDetail;
            if (SelectedCertDetail != null)
            {
                // The appearance dialog is tied to the selected ID and is modal to this dialog.
                DialogManageAppearances dlg = new DialogManageAppearances();
                dlg.SetID(SelectedCertDetail);
                dlg.ShowDialog(this);
                dlg.Dispose();
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {

        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "3")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        private void loginToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The item comes from the menu's Tag, which is set just before the menu is shown.
            ListViewItem LVI = contextMenuStripPFX.Tag as ListViewItem;
            DigitalIDManager.DigitalIDPFX PFXCert = LVI.Tag as DigitalIDManager.DigitalIDPFX;
            // The status column is updated only when login succeeds. A cancelled or failed login
            // leaves the row as it was.
            if (PFXCert != null && PFXCert.Login(this))
            {
                LVI.SubItems[2] = new ListViewItem.ListViewSubItem(LVI, PFXCert.StatusDisplay);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "3")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        private void logoutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ListViewItem LVI = contextMenuStripPFX.Tag as ListViewItem;
            DigitalIDManager.DigitalIDPFX PFXCert = LVI.Tag as DigitalIDManager.DigitalIDPFX;
            if (PFXCert != null)
            {
                // Logging out changes the status shown, so the row is refreshed right away.
                PFXCert.Logout();
                LVI.SubItems[2] = new ListViewItem.ListViewSubItem(LVI, PFXCert.StatusDisplay);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "3")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        private void browseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ListViewItem LVI = contextMenuStripPFX.Tag as ListViewItem;
            DigitalIDManager.DigitalIDPFX PFXCert = LVI.Tag as DigitalIDManager.DigitalIDPFX;
            if (PFXCert != null)
            {
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.Filter = Properties.Resources.StrFilterPKCS12;
                // The dialog starts from the current path, and RestoreDirectory keeps the process
                // working directory unchanged after browsing.
                dlg.FileName = PFXCert.Path;
                dlg.RestoreDirectory = true;
                // UpdatePath runs only when the user confirms a file. Location, status and tooltip
                // are rewritten only if the manager accepts the new path.
                if (dlg.ShowDialog(this) == DialogResult.OK && PFXCert.ChangePath(this, dlg.FileName))
                {
                    LVI.SubItems[1] = new ListViewItem.ListViewSubItem(LVI, PFXCert.Path);
                    LVI.SubItems[2] = new ListViewItem.ListViewSubItem(LVI, PFXCert.StatusDisplay);
                    LVI.ToolTipText = PFXCert.ToolTipText;
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "3")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        private void changePasswordToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ListViewItem LVI = contextMenuStripPFX.Tag as ListViewItem;
            DigitalIDManager.DigitalIDPFX PFXCert = LVI.Tag as DigitalIDManager.DigitalIDPFX;
            if (PFXCert != null)
            {
                // A logged-in file is logged out before the password dialog opens, and the row
                // shows the logged-out status while the dialog is up.
                if (PFXCert.Status == DigitalIDManager.DigitalIDPFX.DigitalIDPFXStatusEnum.LoggedIn)
                {
                    PFXCert.Logout();
                    LVI.SubItems[2] = new ListViewItem.ListViewSubItem(LVI, PFXCert.StatusDisplay);
                }

                DialogChangePFXPassword dlg = new DialogChangePFXPassword();
                dlg.SetID(PFXCert);
                // The status is read again after a confirmed change because the dialog may have
                // changed it. A cancelled dialog leaves the logged-out status in place.
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    LVI.SubItems[2] = new ListViewItem.ListViewSubItem(LVI, PFXCert.StatusDisplay);
                }
                dlg.Dispose();
            }
        }
        #endregion
        #region Cleanup
        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// Whether or not managed resources should be disposed.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // components owns the tooltip and the context menu, so disposing it releases them
            // along with the form.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogManageDigitalIDs));
            groupBoxIdentity = new GroupBox();
            labelValidToValue = new Label();
            labelValidFromValue = new Label();
            labelIssuedByValue = new Label();
            labelUsageValue = new Label();
            labelCountryRegionValue = new Label();
            labelEmailAddressValue = new Label();
            labelOrganizationNameValue = new Label();
            labelOrganizationalUnitValue = new Label();
            labelNameValue = new Label();
            labelValidTo = new Label();
            labelValidFrom = new Label();
            labelIssuedBy = new Label();
            labelUsage = new Label();
            labelCountryRegion = new Label();
            labelEmailAddress = new Label();
            labelOrganizationName = new Label();
            labelOrganizationalUnit = new Label();
            labelName = new Label();
            listView = new ListView();
            columnHeaderName = new ColumnHeader();
            columnHeaderLocation = new ColumnHeader();
            columnHeaderStatus = new ColumnHeader();
            buttonAdd = new Button();
            buttonProperties = new Button();
            buttonRefresh = new Button();
            buttonDelete = new Button();
            buttonExport = new Button();
            buttonManageAppearances = new Button();
            toolTip = new ToolTip(components);
            contextMenuStripPFX = new ContextMenuStrip(components);
            loginToolStripMenuItem = new ToolStripMenuItem();
            logoutToolStripMenuItem = new ToolStripMenuItem();
            browseToolStripMenuItem = new ToolStripMenuItem();
            changePasswordToolStripMenuItem = new ToolStripMenuItem();
            groupBoxIdentity.SuspendLayout();
            contextMenuStripPFX.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(buttonOK, "buttonOK");
            buttonOK.Click += new EventHandler(buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(buttonCancel, "buttonCancel");
            // 
            // groupBoxIdentity
            // 
            resources.ApplyResources(groupBoxIdentity, "groupBoxIdentity");
            groupBoxIdentity.Controls.Add(this.labelValidToValue);
            groupBoxIdentity.Controls.Add(this.labelValidFromValue);
            groupBoxIdentity.Controls.Add(this.labelIssuedByValue);
            groupBoxIdentity.Controls.Add(this.labelUsageValue);
            groupBoxIdentity.Controls.Add(this.labelCountryRegionValue);
            groupBoxIdentity.Controls.Add(this.labelEmailAddressValue);
            groupBoxIdentity.Controls.Add(this.labelOrganizationNameValue);
            groupBoxIdentity.Controls.Add(this.labelOrganizationalUnitValue);
            groupBoxIdentity.Controls.Add(this.labelNameValue);
            groupBoxIdentity.Controls.Add(this.labelValidTo);
            groupBoxIdentity.Controls.Add(this.labelValidFrom);
            groupBoxIdentity.Controls.Add(this.labelIssuedBy);
            groupBoxIdentity.Controls.Add(this.labelUsage);
            groupBoxIdentity.Controls.Add(this.labelCountryRegion);
            groupBoxIdentity.Controls.Add(this.labelEmailAddress);
            groupBoxIdentity.Controls.Add(this.labelOrganizationName);
            groupBoxIdentity.Controls.Add(this.labelOrganizationalUnit);
            groupBoxIdentity.Controls.Add(this.labelName);
            groupBoxIdentity.Name = "groupBoxIdentity";
            groupBoxIdentity.TabStop = false;
            // 
            // labelValidToValue
            // 
            labelValidToValue.AutoEllipsis = true;
            resources.ApplyResources(labelValidToValue, "labelValidToValue");
            labelValidToValue.Name = "labelValidToValue";
            // 
            // labelValidFromValue
            // 
            labelValidFromValue.AutoEllipsis = true;
            resources.ApplyResources(labelValidFromValue, "labelValidFromValue");
            labelValidFromValue.Name = "labelValidFromValue";
            // 
            // labelIssuedByValue
            // 
            labelIssuedByValue.AutoEllipsis = true;
            resources.ApplyResources(labelIssuedByValue, "labelIssuedByValue");
            labelIssuedByValue.Name = "labelIssuedByValue";
            // 
            // labelUsageValue
            // 
            labelUsageValue.AutoEllipsis = true;
            resources.ApplyResources(labelUsageValue, "labelUsageValue");
            labelUsageValue.Name = "labelUsageValue";
            // 
            // labelCountryRegionValue
            // 
            labelCountryRegionValue.AutoEllipsis = true;
            resources.ApplyResources(labelCountryRegionValue, "labelCountryRegionValue");
            labelCountryRegionValue.Name = "labelCountryRegionValue";
            // 
            // labelEmailAddressValue
            // 
            labelEmailAddressValue.AutoEllipsis = true;
            resources.ApplyResources(labelEmailAddressValue, "labelEmailAddressValue");
            labelEmailAddressValue.Name = "labelEmailAddressValue";
            // 
            // labelOrganizationNameValue
            // 
            labelOrganizationNameValue.AutoEllipsis = true;
            resources.ApplyResources(labelOrganizationNameValue, "labelOrganizationNameValue");
            labelOrganizationNameValue.Name = "labelOrganizationNameValue";
            // 
            // labelOrganizationalUnitValue
            // 
            labelOrganizationalUnitValue.AutoEllipsis = true;
            resources.ApplyResources(labelOrganizationalUnitValue, "labelOrganizationalUnitValue");
            labelOrganizationalUnitValue.Name = "labelOrganizationalUnitValue";
            // 
            // labelNameValue
            // 
            labelNameValue.AutoEllipsis = true;
            resources.ApplyResources(labelNameValue, "labelNameValue");
            labelNameValue.Name = "labelNameValue";
            // 
            // labelValidTo
            // 
            resources.ApplyResources(labelValidTo, "labelValidTo");
            labelValidTo.Name = "labelValidTo";
            // 
            // labelValidFrom
            // 
            resources.ApplyResources(labelValidFrom, "labelValidFrom");
            labelValidFrom.Name = "labelValidFrom";
            // 
            // labelIssuedBy
            // 
            resources.ApplyResources(labelIssuedBy, "labelIssuedBy");
            labelIssuedBy.Name = "labelIssuedBy";
            // 
            // labelUsage
            // 
            resources.ApplyResources(labelUsage, "labelUsage");
            labelUsage.Name = "labelUsage";
            // 
            // labelCountryRegion
            // 
            resources.ApplyResources(labelCountryRegion, "labelCountryRegion");
            labelCountryRegion.Name = "labelCountryRegion";
            // 
            // labelEmailAddress
            // 
            resources.ApplyResources(labelEmailAddress, "labelEmailAddress");
            labelEmailAddress.Name = "labelEmailAddress";
            // 
            // labelOrganizationName
            // 
            resources.ApplyResources(labelOrganizationName, "labelOrganizationName");
            labelOrganizationName.Name = "labelOrganizationName";
            // 
            // labelOrganizationalUnit
            // 
            resources.ApplyResources(labelOrganizationalUnit, "labelOrganizationalUnit");
            labelOrganizationalUnit.Name = "labelOrganizationalUnit";
            // 
            // labelName
            // 
            resources.ApplyResources(labelName, "labelName");
            labelName.Name = "labelName";
            // 
            // listView
            // 
            resources.ApplyResources(listView, "listView");
            listView.Columns.AddRange(new ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeaderLocation,
            this.columnHeaderStatus});
            listView.FullRowSelect = true;
            listView.MultiSelect = false;
            listView.Name = "listView";
            listView.ShowItemToolTips = true;
            listView.UseCompatibleStateImageBehavior = false;
            listView.View = System.Windows.Forms.View.Details;
            listView.SelectedIndexChanged += new EventHandler(listView_SelectedIndexChanged);
            listView.MouseUp += new MouseEventHandler(ListView_MouseUp);
            listView.MouseDown += new MouseEventHandler(ListView_MouseDown);
            listView.KeyDown += new KeyEventHandler(ListView_KeyDown);
            // 
            // columnHeaderName
            // 
            resources.ApplyResources(columnHeaderName, "columnHeaderName");
            // 
            // columnHeaderLocation
            // 
            resources.ApplyResources(columnHeaderLocation, "columnHeaderLocation");
            // 
            // columnHeaderStatus
            // 
            resources.ApplyResources(columnHeaderStatus, "columnHeaderStatus");
            // 
            // buttonAdd
            // 
            resources.ApplyResources(buttonAdd, "buttonAdd");
            buttonAdd.Image = Properties.Resources.plus;
            buttonAdd.Name = "buttonAdd";
            toolTip.SetToolTip(buttonAdd, resources.GetString("buttonAdd.ToolTip"));
            buttonAdd.UseVisualStyleBackColor = true;
            buttonAdd.Click += new EventHandler(buttonAdd_Click);
            // 
            // buttonProperties
            // 
            resources.ApplyResources(buttonProperties, "buttonProperties");
            buttonProperties.Image = Properties.Resources.properties;
            buttonProperties.Name = "buttonProperties";
            toolTip.SetToolTip(buttonProperties, resources.GetString("buttonProperties.ToolTip"));
            buttonProperties.UseVisualStyleBackColor = true;
            buttonProperties.Click += new EventHandler(buttonProperties_Click);
            // 
            // buttonRefresh
            // 
            resources.ApplyResources(buttonRefresh, "buttonRefresh");
            buttonRefresh.Image = Properties.Resources.webtab_refresh;
            buttonRefresh.Name = "buttonRefresh";
            toolTip.SetToolTip(buttonRefresh, resources.GetString("buttonRefresh.ToolTip"));
            buttonRefresh.UseVisualStyleBackColor = true;
            buttonRefresh.Click += new EventHandler(buttonRefresh_Click);
            // 
            // buttonDelete
            // 
            resources.ApplyResources(buttonDelete, "buttonDelete");
            buttonDelete.Image = Properties.Resources.delete;
            buttonDelete.Name = "buttonDelete";
            toolTip.SetToolTip(buttonDelete, resources.GetString("buttonDelete.ToolTip"));
            buttonDelete.UseVisualStyleBackColor = true;
            buttonDelete.Click += new EventHandler(buttonDelete_Click);
            // 
            // buttonExport
            // 
            resources.ApplyResources(buttonExport, "buttonExport");
            buttonExport.Name = "buttonExport";
            buttonExport.UseVisualStyleBackColor = true;
            buttonExport.Click += new EventHandler(buttonExport_Click);
            // 
            // buttonManageAppearances
            // 
            resources.ApplyResources(buttonManageAppearances, "buttonManageAppearances");
            buttonManageAppearances.Name = "buttonManageAppearances";
            buttonManageAppearances.UseVisualStyleBackColor = true;
            buttonManageAppearances.Click += new EventHandler(buttonManageAppearances_Click);
            // 
            // contextMenuStripPFX
            // 
            contextMenuStripPFX.Items.AddRange(new ToolStripItem[] {
            loginToolStripMenuItem,
            logoutToolStripMenuItem,
            browseToolStripMenuItem,
            changePasswordToolStripMenuItem});
            contextMenuStripPFX.Name = "contextMenuStripPFX";
            resources.ApplyResources(contextMenuStripPFX, "contextMenuStripPFX");
            // 
            // loginToolStripMenuItem
            // 
            loginToolStripMenuItem.Name = "loginToolStripMenuItem";
            resources.ApplyResources(loginToolStripMenuItem, "loginToolStripMenuItem");
            loginToolStripMenuItem.Click += new EventHandler(loginToolStripMenuItem_Click);
            // 
            // logoutToolStripMenuItem
            // 
            logoutToolStripMenuItem.Name = "logoutToolStripMenuItem";
            resources.ApplyResources(logoutToolStripMenuItem, "logoutToolStripMenuItem");
            logoutToolStripMenuItem.Click += new EventHandler(logoutToolStripMenuItem_Click);
            // 
            // browseToolStripMenuItem
            // 
            browseToolStripMenuItem.Name = "browseToolStripMenuItem";
            resources.ApplyResources(browseToolStripMenuItem, "browseToolStripMenuItem");
            browseToolStripMenuItem.Click += new EventHandler(browseToolStripMenuItem_Click);
            // 
            // changePasswordToolStripMenuItem
            // 
            changePasswordToolStripMenuItem.Name = "changePasswordToolStripMenuItem";
            resources.ApplyResources(changePasswordToolStripMenuItem, "changePasswordToolStripMenuItem");
            changePasswordToolStripMenuItem.Click += new EventHandler(changePasswordToolStripMenuItem_Click);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.buttonDelete);
            this.Controls.Add(this.buttonRefresh);
            this.Controls.Add(this.groupBoxIdentity);
            this.Controls.Add(this.buttonProperties);
            this.Controls.Add(this.listView);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.buttonExport);
            this.Controls.Add(this.buttonManageAppearances);
            FormBorderStyle = FormBorderStyle.Sizable;
            Name = "DialogManageDigitalIDs";
            Load += new EventHandler(DialogManageDigitalIDs_Load);
            FormClosing += new FormClosingEventHandler(DialogManageDigitalIDs_FormClosing);
            this.Controls.SetChildIndex(this.buttonManageAppearances, 0);
            this.Controls.SetChildIndex(this.buttonExport, 0);
            this.Controls.SetChildIndex(this.buttonAdd, 0);
            this.Controls.SetChildIndex(this.listView, 0);
            this.Controls.SetChildIndex(this.buttonProperties, 0);
            this.Controls.SetChildIndex(this.groupBoxIdentity, 0);
            this.Controls.SetChildIndex(this.buttonRefresh, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonDelete, 0);
            groupBoxIdentity.ResumeLayout(false);
            contextMenuStripPFX.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion
    }
}
