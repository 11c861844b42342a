/*
 * Shows a tabbed dialog for editing the properties of one Document, with one page each for
 * general, settings, security, fonts, custom and metadata properties. The Document setter hands
 * the same document to every page control, so Document must be set before the dialog is used. On
 * OK the settings page is validated first, then the General and Custom changes are applied in one
 * transaction and the initial view changes in a second one.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Mirilix.Framework.Dialogs.DocumentPropertyControls;

using DradeZa;

namespace Mirilix.Framework.Dialogs
{
    public class DialogDocumentProperties : Dialog
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPageGeneral;
        private System.Windows.Forms.TabPage tabPageFonts;
        private System.Windows.Forms.TabPage tabPageCustom;
        private System.Windows.Forms.TabPage tabPageSettings;
        private System.Windows.Forms.TabPage tabPageMetadata;
        private DocumentPropertiesControlGeneral documentPropertiesControlGeneral;
        private DocumentPropertiesControlFonts documentPropertiesControlFonts;
        private DocumentPropertiesControlInitialView documentPropertiesControlInitialValue;
        private DocumentPropertiesControlMetadata documentPropertiesControlMetadata;
        private DocumentPropertiesControlSecurity documentPropertiesControlSecurity;
        private System.Windows.Forms.TabPage tabPageSecurity;
        private DocumentPropertiesControlCustom documentPropertiesControlCustom;

        public DialogDocumentProperties()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The member order matches the order in which InitializeComponent adds the tab pages
        /// (General, Settings, Security, Fonts, Custom, Metadata), and CurrentTab casts between the
        /// two directly, so reordering either one breaks the mapping.
        /// </summary>
        public enum DialogDocumentPropertiesTab
        {
            general,
            settings,
            security,
            fonts,
            custom,
            metadata
        }

        /// <summary>
        /// Null until the Document property is set; buttonOK_Click uses it without a null check.
        /// </summary>
        private Document m_Document;


        #region Windows Form Designer generated code

        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogDocumentProperties));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageGeneral = new System.Windows.Forms.TabPage();
            this.documentPropertiesControlGeneral = new DocumentPropertiesControlGeneral();
            this.tabPageSettings = new System.Windows.Forms.TabPage();
            this.documentPropertiesControlInitialValue = new DocumentPropertiesControlInitialView();
            this.tabPageSecurity = new System.Windows.Forms.TabPage();
            this.documentPropertiesControlSecurity = new DocumentPropertiesControlSecurity();
            this.tabPageFonts = new System.Windows.Forms.TabPage();
            this.documentPropertiesControlFonts = new DocumentPropertiesControlFonts();
            this.tabPageCustom = new System.Windows.Forms.TabPage();
            this.documentPropertiesControlCustom = new DocumentPropertiesControlCustom();
            this.tabPageMetadata = new System.Windows.Forms.TabPage();
            this.documentPropertiesControlMetadata = new DocumentPropertiesControlMetadata();
            this.tabControl1.SuspendLayout();
            this.tabPageGeneral.SuspendLayout();
            this.tabPageSettings.SuspendLayout();
            this.tabPageSecurity.SuspendLayout();
            this.tabPageFonts.SuspendLayout();
            this.tabPageCustom.SuspendLayout();
            this.tabPageMetadata.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // tabControl1
            // 
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Controls.Add(this.tabPageGeneral);
            this.tabControl1.Controls.Add(this.tabPageSettings);
            this.tabControl1.Controls.Add(this.tabPageSecurity);
            this.tabControl1.Controls.Add(this.tabPageFonts);
            this.tabControl1.Controls.Add(this.tabPageCustom);
            this.tabControl1.Controls.Add(this.tabPageMetadata);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // tabPageGeneral
            // 
            this.tabPageGeneral.Controls.Add(this.documentPropertiesControlGeneral);
            resources.ApplyResources(this.tabPageGeneral, "tabPageGeneral");
            this.tabPageGeneral.Name = "tabPageGeneral";
            this.tabPageGeneral.UseVisualStyleBackColor = true;
            // 
            // documentPropertiesControlGeneral
            // 
            resources.ApplyResources(this.documentPropertiesControlGeneral, "documentPropertiesControlGeneral");
            this.documentPropertiesControlGeneral.Document = null;
            this.documentPropertiesControlGeneral.Name = "documentPropertiesControlGeneral";
            // 
            // tabPageSettings
            // 
            this.tabPageSettings.Controls.Add(this.documentPropertiesControlInitialValue);
            resources.ApplyResources(this.tabPageSettings, "tabPageSettings");
            this.tabPageSettings.Name = "tabPageSettings";
            this.tabPageSettings.UseVisualStyleBackColor = true;
            // 
            // documentPropertiesControlInitialValue
            // 
            resources.ApplyResources(this.documentPropertiesControlInitialValue, "documentPropertiesControlInitialValue");
            this.documentPropertiesControlInitialValue.Document = null;
            this.documentPropertiesControlInitialValue.Name = "documentPropertiesControlInitialValue";
            // 
            // tabPageSecurity
            // 
            this.tabPageSecurity.Controls.Add(this.documentPropertiesControlSecurity);
            resources.ApplyResources(this.tabPageSecurity, "tabPageSecurity");
            this.tabPageSecurity.Name = "tabPageSecurity";
            this.tabPageSecurity.UseVisualStyleBackColor = true;
            // 
            // documentPropertiesControlSecurity
            // 
            resources.ApplyResources(this.documentPropertiesControlSecurity, "documentPropertiesControlSecurity");
            this.documentPropertiesControlSecurity.Document = null;
            this.documentPropertiesControlSecurity.Name = "documentPropertiesControlSecurity";
            // 
            // tabPageFonts
            // 
            this.tabPageFonts.Controls.Add(this.documentPropertiesControlFonts);
            resources.ApplyResources(this.tabPageFonts, "tabPageFonts");
            this.tabPageFonts.Name = "tabPageFonts";
            this.tabPageFonts.UseVisualStyleBackColor = true;
            // 
            // documentPropertiesControlFonts
            // 
            resources.ApplyResources(this.documentPropertiesControlFonts, "documentPropertiesControlFonts");
            this.documentPropertiesControlFonts.Document = null;
            this.documentPropertiesControlFonts.Name = "documentPropertiesControlFonts";
            // 
            // tabPageCustom
            // 
            this.tabPageCustom.Controls.Add(this.documentPropertiesControlCustom);
            resources.ApplyResources(this.tabPageCustom, "tabPageCustom");
            this.tabPageCustom.Name = "tabPageCustom";
            this.tabPageCustom.UseVisualStyleBackColor = true;
            // 
            // documentPropertiesControlCustom
            // 
            resources.ApplyResources(this.documentPropertiesControlCustom, "documentPropertiesControlCustom");
            this.documentPropertiesControlCustom.Document = null;
            this.documentPropertiesControlCustom.Name = "documentPropertiesControlCustom";
            // 
            // tabPageMetadata
            // 
            this.tabPageMetadata.Controls.Add(this.documentPropertiesControlMetadata);
            resources.ApplyResources(this.tabPageMetadata, "tabPageMetadata");
            this.tabPageMetadata.Name = "tabPageMetadata";
            this.tabPageMetadata.UseVisualStyleBackColor = true;
            // 
            // documentPropertiesControlMetadata
            // 
            resources.ApplyResources(this.documentPropertiesControlMetadata, "documentPropertiesControlMetadata");
            this.documentPropertiesControlMetadata.Document = null;
            this.documentPropertiesControlMetadata.Name = "documentPropertiesControlMetadata";
            // 
            // DialogDocumentProperties
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tabControl1);
            this.Name = "DialogDocumentProperties";
            this.Controls.SetChildIndex(this.tabControl1, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.tabControl1.ResumeLayout(false);
            this.tabPageGeneral.ResumeLayout(false);
            this.tabPageSettings.ResumeLayout(false);
            this.tabPageSecurity.ResumeLayout(false);
            this.tabPageFonts.ResumeLayout(false);
            this.tabPageCustom.ResumeLayout(false);
            this.tabPageMetadata.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

        /// <summary>
        /// The cast is direct, so for example metadata (5) selects the sixth tab page and selecting
        /// the second page reads back as settings.
        /// </summary>
        public DialogDocumentPropertiesTab CurrentTab
        {
            get { return (DialogDocumentPropertiesTab)this.tabControl1.SelectedIndex; }
            set { this.tabControl1.SelectedIndex = (int)value; }
        }

        public Document Document
        {
            get
            {
                return this.m_Document;
            }
            set
            {
                // The stored reference and every page control get the same document, so all pages
                // edit and apply to one object.
                this.m_Document = value;
                documentPropertiesControlFonts.Document = value;
                documentPropertiesControlGeneral.Document = value;
                documentPropertiesControlInitialValue.Document = value;
                documentPropertiesControlMetadata.Document = value;
                documentPropertiesControlCustom.Document = value;
                documentPropertiesControlSecurity.Document = value;
            }
        }

        /// <summary>
        /// The file name the General tab shows; set after Document.
        /// </summary>
        public void SetFileName(string pFileName)
        {
            documentPropertiesControlGeneral.SetFileName(pFileName);
        }

        /// <summary>
        /// The location the General tab shows; set after Document.
        /// </summary>
        public void SetLocation(string pLocation)
        {
            documentPropertiesControlGeneral.SetLocation(pLocation);
        }

        /// <summary>
        /// Validation runs before anything is applied, so a rejected initial view leaves the
        /// document untouched.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // handle Initial View Tab validation
            if (!this.documentPropertiesControlInitialValue.ValidateChanges())
            {
                // Resetting DialogResult to None keeps the form open after the button click, so
                // the user can correct the input.
                this.DialogResult = DialogResult.None;
                return;
            }

            // General and custom property changes share one transaction, so they are grouped
            // together.
            try
            {
                // transaction 1
                this.m_Document.TransactionStart(Properties.Resources.TransactionSetCustomProperty);
                this.documentPropertiesControlGeneral.ApplyChanges();
                this.documentPropertiesControlCustom.ApplyChanges();
            }
            finally
            {
                // In a finally block, so the transaction is ended even if ApplyChanges throws; the
                // exception still propagates and the second transaction is then skipped.
                this.m_Document.TransactionEnd();
            }

            try
            {
                // This transaction is started with the page rebuild option, unlike the first one.
                this.m_Document.TransactionStart(Properties.Resources.TransactionSetInitialView, DocTransRebuildEnum.page, null);
                this.documentPropertiesControlInitialValue.ApplyChanges();
            }
            finally
            {
                this.m_Document.TransactionEnd();
            }
        }
    }
}
