using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Studio.Administration.ControlPanel.Dialogs;
using Mirilix.Studio.Administration.Models;
using Mirilix.Utilities.GUI.Preferences;

namespace Mirilix.Studio.Administration.ControlPanel.Pages
{
    /// <summary>
    /// A configuration page that is used to specify the certificate chosen from the
    /// local certificate store for use by Studio that can be used to verify communications
    /// between the client and the server.
    /// </summary>
    public class CertificateConfigPage : UserControl, IPreferencePageEx
    {
        private bool m_bIsDirty;
        private IContainer components;
        private Label m_lblCertificateHash;
        private TextBox m_txtCertificateHash;
        private Button m_btnChangeCertificate;
        private Button m_btnViewCertificate;
        private GroupBox m_grpBox;
        private Models.CertificateConfigModel m_model;

        private string m_sTitle;
        private IPreferences m_pPreferences;


        /// <summary>
        /// Initializes a new instance of the CertificateConfigPage class.
        /// </summary>
        public CertificateConfigPage()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Initializes a new instance of the CertificateConfigPage class.
        /// </summary>
        /// <param name="pPreferences"></param>
        /// <param name="pModel"></param>
        public CertificateConfigPage(IPreferences pPreferences, Models.CertificateConfigModel pModel)
            : this()
        {
            Preferences = pPreferences;
            Title = "Certificate Configuration";
            Model = pModel;
            m_bIsDirty = false;
        }


        /// <summary>
        /// Gets or sets the ViewModel
        /// </summary>
        private Models.CertificateConfigModel Model
        {
            get { return m_model; }
            set { m_model = value; }
        }

        #region IPreferencePage Members

        /// <summary>
        /// Gets the title that will display in the lower left corner of the
        /// control panel when this configuration page is active.
        /// </summary>
        public string Title
        {
            get { return m_sTitle; }
            set { m_sTitle = value; }
        }


        /// <summary>
        /// Gets or sets a Boolean indicating whether the contents 
        /// of this configuration page have changed since the page was last 
        /// applied.
        /// </summary>
        public bool Dirty
        {
            get { return m_bIsDirty; }
            set
            {
                m_bIsDirty = value;
                if (m_bIsDirty)
                {
                    // The setter only ever enables the Apply button; clearing Dirty leaves the
                    // button state to the preferences host.
                    Preferences.PreferencesApplyButton.Enabled = true;
                }
            }
        }

        #endregion

        #region IPreferencePageEx Members

        /// <summary>
        /// Gets the preferences page for which this page is a part.
        /// </summary>
        public IPreferences Preferences
        {
            get { return m_pPreferences; }
            private set { m_pPreferences = value; }
        }

        /// <summary>
        /// Retrieve a UserControl for the control panel to add to its preferences panel.
        /// </summary>
        /// <returns></returns>
        public UserControl GetUserControl()
        {
            return this;
        }

        public void OnSetup()
        {
            // A null hash in the model is shown as an empty box, so the Change dialog is opened
            // with an empty preselection rather than null.
            m_txtCertificateHash.Text = Model.CertificateHash != null ? Model.CertificateHash : string.Empty;
            // Filling the text box here is not a user change, so the page starts clean.
            Dirty = false;
        }

        public void OnActivate()
        {
        }

        public void OnShow()
        {
        }

        public void OnHide()
        {
        }

        /// <summary>
        /// Cancel changes to the preferences.
        /// </summary>
        public bool OnCancel()
        {
            // Nothing is written until Apply, so cancelling has nothing to undo.
            return true;
        }

        /// <summary>
        /// Save user preferences.
        /// </summary>
        public bool OnApply()
        {
            // The read-only text box holds the chosen hash, so it is copied into the model before
            // the settings file is written; changing the order would save the previous hash.
            Model.CertificateHash = m_txtCertificateHash.Text;

            // The whole settings file is reloaded and only the certificate hash is replaced, so
            // other settings on disk are kept.
            var settings = Settings.ReadFromXML();
            settings.StudioService.CertificateHash = Model.CertificateHash;

            Settings.SaveToXML(settings);
            // Cleared only once the file is saved, so a failed read or save leaves the page dirty.
            Dirty = false;

            return true;
        }

        private void ViewCert_OnClick(object sender, EventArgs e)
        {
            // The model is synced from the text box first so the viewer shows the hash currently
            // displayed, even before Apply.
            Model.CertificateHash = m_txtCertificateHash.Text;
            Model.DisplayCertificate(Handle); 
        }

        private void ChangeCertButton_OnClick(object sender, EventArgs e)
        {
            using (var certDialog = new CertificateSelectionDialog {PreselectedCertificateHash = m_txtCertificateHash.Text})
            {
                // Only an OK result changes the hash and marks the page dirty; cancelling leaves both
                // untouched.
                if (certDialog.ShowDialog() == DialogResult.OK)
                {
                    m_txtCertificateHash.Text = certDialog.CertificateHash;
                    Dirty = true;
                }
            }
        }

        /// <summary>
        /// The server reads the certificate hash from the settings file, so a saved change only
        /// takes effect after a restart.
        /// </summary>
        public bool RequiresRestart
        {
            get { return true; }
        }

        public bool RequiresJobQueueRestart
        {
            get { return true; }
        }

        public void OnAppliedChanges()
        {
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            m_lblCertificateHash = new Label();
            m_txtCertificateHash = new TextBox();
            m_btnChangeCertificate = new Button();
            m_btnViewCertificate = new Button();
            m_grpBox = new GroupBox();
            m_grpBox.SuspendLayout();
            SuspendLayout();
            // 
            // m_lblCertificateHash
            // 
            m_lblCertificateHash.Location = new Point(6, 25);
            m_lblCertificateHash.Name = "m_lblCertificateHash";
            m_lblCertificateHash.Size = new Size(244, 23);
            m_lblCertificateHash.TabIndex = 0;
            m_lblCertificateHash.Text = "Certificate Hash:";
            m_lblCertificateHash.TextAlign = ContentAlignment.TopRight;
            // 
            // m_txtCertificateHash
            // 
            m_txtCertificateHash.Location = new Point(254, 23);
            m_txtCertificateHash.Name = "m_txtCertificateHash";
            m_txtCertificateHash.ReadOnly = true;
            m_txtCertificateHash.Size = new Size(185, 22);
            m_txtCertificateHash.TabIndex = 1;
            // 
            // m_btnChangeCertificate
            // 
            m_btnChangeCertificate.AutoSize = true;
            m_btnChangeCertificate.Location = new Point(254, 51);
            m_btnChangeCertificate.Name = "m_btnChangeCertificate";
            m_btnChangeCertificate.Size = new Size(185, 28);
            m_btnChangeCertificate.TabIndex = 2;
            m_btnChangeCertificate.Text = "Change Certificate";
            m_btnChangeCertificate.UseVisualStyleBackColor = true;
            m_btnChangeCertificate.Click += new EventHandler(ChangeCertButton_OnClick);
            // 
            // m_btnViewCertificate
            // 
            m_btnViewCertificate.AutoSize = true;
            m_btnViewCertificate.Location = new Point(254, 85);
            m_btnViewCertificate.Name = "m_btnViewCertificate";
            m_btnViewCertificate.Size = new Size(185, 28);
            m_btnViewCertificate.TabIndex = 3;
            m_btnViewCertificate.Text = "View Certificate";
            m_btnViewCertificate.UseVisualStyleBackColor = true;
            m_btnViewCertificate.Click += new EventHandler(ViewCert_OnClick);
            // 
            // m_grpBox
            // 
            m_grpBox.Controls.Add(m_btnViewCertificate);
            m_grpBox.Controls.Add(m_lblCertificateHash);
            m_grpBox.Controls.Add(m_btnChangeCertificate);
            m_grpBox.Controls.Add(m_txtCertificateHash);
            m_grpBox.Dock = DockStyle.Fill;
            m_grpBox.Location = new Point(0, 0);
            m_grpBox.Name = "m_grpBox";
            m_grpBox.Padding = new Padding(3, 10, 3, 3);
            m_grpBox.Size = new Size(500, 387);
            m_grpBox.TabIndex = 4;
            m_grpBox.TabStop = false;
            m_grpBox.Text = "Certificate Configuration";
            // 
            // CertificateConfigPage
            // 
            AutoScaleDimensions = new SizeF(8F, 16F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(m_grpBox);
            Name = "CertificateConfigPage";
            Size = new Size(500, 387);
            m_grpBox.ResumeLayout(false);
            m_grpBox.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
    }
}
