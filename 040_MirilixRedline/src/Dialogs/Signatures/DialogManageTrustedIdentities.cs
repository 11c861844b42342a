/*
 * Lets the user browse, add, inspect and delete certificates in the trusted identity store reached
 * through the static Identities. On Load the store is opened read-write, or read-only as a
 * fallback with Add and Delete disabled. If both fail, the dialog reports an error and closes, and
 * m_load_error stops FormClosed from calling Identities.Close. Each identity becomes a list row of
 * subject name, issuer name and expiry date. The TrustedID is kept in the row's Tag so the
 * selection and button handlers can get it back. Additions and deletions go straight to the store
 * through TryAdd and Delete.
 */
using System;

namespace Mirilix.Framework.Dialogs.Signatures
{
    using DradeZa.Forms.Signature;
    using static DradeZa.Forms.Signature.TrustedIdentities;
    using DradeZa.Util;
    using Mirilix.Properties;
    using Mirilix.Utilities.GUI.Support;
    using System.ComponentModel;
    using System.Drawing;
    using System.Security.Cryptography.X509Certificates;
    using System.Windows.Forms;

    public class DialogManageTrustedIdentities : Dialog
    {
        /// <summary>
        /// Set only when neither open mode succeeds; read by FormClosed.
        /// </summary>
        private bool m_load_error;
        private IContainer components;
        private Button buttonExport;
        private ListView listView;
        private Button buttonAdd;
        private Button buttonProperties;
        private Button buttonDelete;
        private ToolTip toolTip1;
        private ColumnHeader columnHeaderName;
        private ColumnHeader columnHeaderIssuer;
        private ColumnHeader columnHeaderExpires;

        public DialogManageTrustedIdentities()
        {
            InitializeComponent();

            m_load_error = false;

            // Disables Properties and Delete until a row is selected.
            updateForSelection(null);
        }

        /// <summary>
        /// Returns the first selected row's TrustedID. It is null when there is no selection or
        /// when the Tag is not a TrustedID. MultiSelect is off, so there is at most one selected
        /// row.
        /// </summary>
        private TrustedID selectedTrustedID
        {
            get
            {
                if (listView.SelectedItems.Count > 0)
                {
                    return listView.SelectedItems[0].Tag as TrustedID;
                }
                return null;
            }
        }

        private void updateForSelection(TrustedID id)
        {
            bool edit = false;
            if (id != null)
            {
                // Delete needs both a selected identity and a store not opened read-only;
                // Properties needs only the selection.
                edit = (Identities.OpenMode == TrustedIdentityOpenMode.ReadOnly) ? false : true;
            }

            this.buttonProperties.Enabled = id != null;
            this.buttonDelete.Enabled = edit;
        }

        private void AddIdentity()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = Resources.StrFilterCertificate;
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                try
                {
                    // Loading the file and adding it share one try, so an exception from either is
                    // reported through PDFUtil.Report.Err and leaves the list unchanged.
                    X509Certificate2 cert = new X509Certificate2(dialog.FileName);

                    TrustedID id;
                    // A row is added only when TryAdd reports success; otherwise nothing is shown.
                    if (Identities.TryAdd(cert, out id))
                    {
                        System.Windows.Forms.ListViewItem item =
                            new System.Windows.Forms.ListViewItem(id.Subject.CommonName);
                        
                        item.SubItems.Add(id.Issuer.CommonName);
                        
                        item.SubItems.Add(id.ValidTo.ToShortDateString());
                        
                        item.Tag = id;

                        listView.Items.Add(item);
                    }
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                }
            }
        }

        private void ShowProperties()
        {
            TrustedID selectedID = selectedTrustedID;
            if (selectedID != null)
            {
                X509Certificate2 cert = selectedID.LoadCertificate();
                // Shows the standard certificate dialog owned by this form; Reset then releases
                // the loaded certificate.
                X509Certificate2UI.DisplayCertificate(cert, this.Handle);
                cert.Reset();
            }
        }

        private void DeleteIdentity()
        {
            TrustedID selectedID = selectedTrustedID;
            if (selectedID != null)
            {
                DialogQuestion dq = new DialogQuestion();
                dq.DiaglogMsgType = DialogMessage.DialogMessageEnum.Warn;
                dq.SetupQuestion(Resources.StrConfirmDelete, string.Format(
                    Resources.MsgStrConfirmDelete, selectedID.Subject.CommonName),
                    DialogQuestion.DialogQuestionEnum.Yes_No);
                // Any answer other than Yes returns before anything is removed.
                if (dq.ShowDialog(this) != DialogResult.Yes)
                {
                    return;
                }
                // The row is taken from the selection before Identities.Delete runs, then removed
                // from the list once the store has deleted the identity.
                ListViewItem item = listView.SelectedItems[0];

                Identities.Delete(selectedID);

                listView.Items.Remove(item);
            }
        }

        private void ManageTrustedIdentities_Load(object sender, EventArgs e)
        {
            // Read-write is tried first. Read-only still lets the user view and inspect
            // identities.
            if (!Identities.Open(TrustedIdentityOpenMode.ReadWrite))
            {
                if (!Identities.Open(TrustedIdentityOpenMode.ReadOnly))
                {
                    m_load_error = true;
                    Redline.Core.DoErrorMessage(Resources.ErrStrErrorLoadingTrustedIDs);
                    base.Close();
                    return;
                }
                else
                {
                    // Later selection changes re-check Delete against OpenMode, so it stays off in
                    // read-only mode. Add is never re-enabled here.
                    this.buttonAdd.Enabled = false;
                    this.buttonDelete.Enabled = false;
                }
            }
            foreach (TrustedID id in Identities)
            {
                ListViewItem item =
                    new System.Windows.Forms.ListViewItem(id.Subject.CommonName);
                item.SubItems.Add(id.Issuer.CommonName);
                item.SubItems.Add(id.ValidTo.ToShortDateString());
                item.Tag = id;
                listView.Items.Add(item);
            }

            // Stacks Add, Properties and Delete vertically beside the list.
            FormsUtil.LayoutVerticalButtons(this.listView, new Button[] {
                buttonAdd,
                buttonProperties,
                buttonDelete});
        }

        private void ManageTrustedIdentities_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (!m_load_error)
            {
                Identities.Close();
            }
        }

        private void listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            updateForSelection(selectedTrustedID);
        }

        #region Windows Designer Generated Code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogManageTrustedIdentities));
            this.buttonExport = new System.Windows.Forms.Button();
            this.listView = new System.Windows.Forms.ListView();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderIssuer = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderExpires = new System.Windows.Forms.ColumnHeader();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.buttonProperties = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // buttonExport
            // 
            resources.ApplyResources(this.buttonExport, "buttonExport");
            this.buttonExport.Name = "buttonExport";
            this.buttonExport.UseVisualStyleBackColor = true;
            this.buttonExport.Click += new System.EventHandler(this.buttonExport_Click);
            // 
            // listView
            // 
            resources.ApplyResources(this.listView, "listView");
            this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeaderIssuer,
            this.columnHeaderExpires});
            this.listView.FullRowSelect = true;
            this.listView.MultiSelect = false;
            this.listView.Name = "listView";
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
            this.listView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listView_MouseDown);
            this.listView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView_KeyDown);
            // 
            // columnHeaderName
            // 
            resources.ApplyResources(this.columnHeaderName, "columnHeaderName");
            // 
            // columnHeaderIssuer
            // 
            resources.ApplyResources(this.columnHeaderIssuer, "columnHeaderIssuer");
            // 
            // columnHeaderExpires
            // 
            resources.ApplyResources(this.columnHeaderExpires, "columnHeaderExpires");
            // 
            // buttonAdd
            // 
            resources.ApplyResources(this.buttonAdd, "buttonAdd");
            this.buttonAdd.Image = global::Mirilix.Properties.Resources.plus;
            this.buttonAdd.Name = "buttonAdd";
            this.toolTip1.SetToolTip(this.buttonAdd, resources.GetString("buttonAdd.ToolTip"));
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // buttonProperties
            // 
            resources.ApplyResources(this.buttonProperties, "buttonProperties");
            this.buttonProperties.Image = global::Mirilix.Properties.Resources.properties;
            this.buttonProperties.Name = "buttonProperties";
            this.toolTip1.SetToolTip(this.buttonProperties, resources.GetString("buttonProperties.ToolTip"));
            this.buttonProperties.UseVisualStyleBackColor = true;
            this.buttonProperties.Click += new System.EventHandler(this.buttonProperties_Click);
            // 
            // buttonDelete
            // 
            resources.ApplyResources(this.buttonDelete, "buttonDelete");
            this.buttonDelete.Image = global::Mirilix.Properties.Resources.delete;
            this.buttonDelete.Name = "buttonDelete";
            this.toolTip1.SetToolTip(this.buttonDelete, resources.GetString("buttonDelete.ToolTip"));
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // DialogManageTrustedIdentities
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.listView);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.buttonExport);
            this.Controls.Add(this.buttonProperties);
            this.Controls.Add(this.buttonDelete);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Name = "DialogManageTrustedIdentities";
            this.Load += new System.EventHandler(this.ManageTrustedIdentities_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ManageTrustedIdentities_FormClosed);
            this.Controls.SetChildIndex(this.buttonDelete, 0);
            this.Controls.SetChildIndex(this.buttonProperties, 0);
            this.Controls.SetChildIndex(this.buttonExport, 0);
            this.Controls.SetChildIndex(this.buttonAdd, 0);
            this.Controls.SetChildIndex(this.listView, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Event Handlers

        private void buttonOK_Click(object sender, EventArgs e)
        {
        }

        private void buttonExport_Click(object sender, EventArgs e)
        {
        }

        private void listView_MouseDown(object sender, MouseEventArgs e)
        {
            // Only a double click that lands on a row, not empty space, opens properties.
            if (e.Clicks == 2)
            {
                ListViewItem item = listView.GetItemAt(e.X, e.Y);
                if (item != null)
                {
                    ShowProperties();
                }
            }
        }

        private void listView_KeyDown(object sender, KeyEventArgs e)
        {
            // Checking the Delete button's state applies the same selection and read-only rules to
            // the keyboard.
            if (e.KeyCode == Keys.Delete && this.buttonDelete.Enabled)
            {
                DeleteIdentity();
            }
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            AddIdentity();
        }

        private void buttonProperties_Click(object sender, EventArgs e)
        {
            ShowProperties();
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            DeleteIdentity();
        }

        #endregion
    }
}
