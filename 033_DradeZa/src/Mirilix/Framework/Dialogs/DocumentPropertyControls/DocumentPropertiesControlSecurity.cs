/*
 * Summarises a document's permissions in a grid of "restricted"/"allowed" value labels, and offers
 * change-password and PDF/A-unlock buttons. On Load, the change-password button is made visible
 * for IDMSPlusOrBetter, and ShowSecurity runs. Both button handlers rerun ShowSecurity after
 * acting, so the grid reflects the changed document. ShowSecurity first resets every value label
 * to restricted, then raises some of them to allowed from DocSecurityFlags according to
 * SecurityLevel. The Document setter only stores the reference, so the display changes only when
 * ShowSecurity runs.
 */
namespace Mirilix.Framework.Dialogs.DocumentPropertyControls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using Mirilix.Framework.Dialogs;
    using Mirilix.Framework.Metadata;
    using Mirilix.Install;
    using DradeZa;
    using DradeZa.DocumentSecurity;
    using DradeZa.Util;
    using Mirilix.Tools;
    using Mirilix.Properties;
    using Mirilix.RegistrationEnterprise;

    using ProgressBarFormLib;

	public class DocumentPropertiesControlSecurity : UserControl
	{

        private Document _doc;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private Label labelPrinting;
        private Label labelCreationOfTemplatePages;
        private Label labelSigning;
        private Label labelFillingOfFormFields;
        private Label labelCommenting;
        private Label labelContentExtractionForAccessibility;
        private Label labelContentCopyingAndExtraction;
        private Label labelDocumentAssembly;
        private Label labelChangingTheDocument;
        private GroupBox groupBoxDocumentRestrictionSummary;
        private Button buttonChangePassword;
        private Label labelCreationOfTemplatePagesValue;
        private Label labelSigningValue;
        private Label labelFillingOfFormFieldsValue;
        private Label labelCommentingValue;
        private Label labelContentExtractionForAccessibilityValue;
        private Label labelContentCopyingAndExtractionValue;
        private Label labelDocumentAssemblyValue;
        private Label labelChangeTheDocumentValue;
        private Label labelPrintingValue;
        private Button buttonPDFAUnlock;
        private Label labelPDFA;
        

		public DocumentPropertiesControlSecurity()
		{
			InitializeComponent();
		}

        /// <summary>
        /// Assigning a document after Load leaves the labels describing the previous one until
        /// ShowSecurity is called.
        /// </summary>
        public Document Document
        {
            get
            {
                return _doc;
            }
            set
            {
                _doc = value;
            }
        }

        /// <summary>
        /// Wired to this control's Load event in InitializeComponent.
        /// </summary>
        private void DocumentPropertiesControlPrivacy_Load(object sender, EventArgs e)
        {
            // Only ever made visible here; otherwise its visibility comes from the designer
            // resources.
            if (Redline.Core.IDMSPlusOrBetter())
            {
                buttonChangePassword.Visible = true;
            }
            ShowSecurity();
        }

        public void ShowSecurity()
        {
            // The PDF/A label appears when the document declares any archive format, and the
            // unlock button only when that format is locked; both are hidden when there is no
            // document.
            labelPDFA.Visible = _doc != null && !String.IsNullOrEmpty(_doc.DocCatalog.PDFArchiveFormat);
            buttonPDFAUnlock.Visible = _doc != null && _doc.DocCatalog.PDFArchiveFormatIsLocked;

            // All nine value labels are reset first, because the switch below only ever raises
            // labels to allowed and never lowers them.
            labelChangeTheDocumentValue.Text = Resources.StrRestricted;
            labelSigningValue.Text = Resources.StrRestricted;
            labelCommentingValue.Text = Resources.StrRestricted;
            labelFillingOfFormFieldsValue.Text = Resources.StrRestricted;
            labelDocumentAssemblyValue.Text = Resources.StrRestricted;
            labelCreationOfTemplatePagesValue.Text = Resources.StrRestricted;
            labelContentCopyingAndExtractionValue.Text = Resources.StrRestricted;
            labelContentExtractionForAccessibilityValue.Text = Resources.StrRestricted;
            labelPrintingValue.Text = Resources.StrRestricted;
            if (_doc != null)
            {
                DocSecurityFlags docSecFlags = _doc.DocSecurityFlags;
                // Starts permissive; the package and DMS checks can only turn it off.
                bool saveState = true;
                // if it is an attachment, use the package state
                if (_doc.IsPackageAttachment)
                {
                    Document packageDoc = _doc.ParentPackageDocument.PackageDoc;
                    // An attachment is editable only if its package has security off or is
                    // owner-unlocked, whatever the attachment's own state.
                    saveState = ((!packageDoc.SecurityEnabled) || packageDoc.SecurityOwnerUnlocked);
                }
                // if a DMS doc, the repository does check
                if (_doc.DMSDocument != null)
                {
                    saveState &= _doc.DMSDocument.CanEdit(false);
                }
                // For example, a local attachment whose package has security enabled but not
                // owner-unlocked gets a disabled button even if the attachment itself is unlocked.
                this.buttonChangePassword.Enabled = saveState && !_doc.IsRemote && !_doc.DocCatalog.PDFArchiveFormatIsLocked;
                // Every case returns, which skips the disabling at the end, so the button state
                // set above survives. Level 0 and any unlisted level leave all labels restricted.
                switch (_doc.SecurityLevel)
                {
                    case 0:
                        return;
                    default:
                        return;
                    case -1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                        // Full mapping. For example, at level 3 with only FlagFillFormFields set
                        // on a static XFA document that is not an attachment, forms, templates and
                        // signing become allowed and everything else stays restricted.
                        if (docSecFlags.FlagAssembleDoc)
                        {
                            labelDocumentAssemblyValue.Text = Resources.StrAllowed;
                        }
                        if (docSecFlags.FlagCopyFrom)
                        {
                            labelContentCopyingAndExtractionValue.Text = Resources.StrAllowed;
                            labelContentExtractionForAccessibilityValue.Text = Resources.StrAllowed;
                        }
                        // This flag by itself opens only the accessibility extraction label, not
                        // general copying.
                        if (docSecFlags.FlagCopyFromWAccess)
                        {
                            labelContentExtractionForAccessibilityValue.Text = Resources.StrAllowed;
                        }
                        if (docSecFlags.FlagCommenting)
                        {
                            labelCommentingValue.Text = Resources.StrAllowed;
                            // Commenting implies signing, forms and templates only for non-XFA
                            // documents, static or dynamic; signing is never allowed for package
                            // attachments.
                            if (!docSecFlags.IsXFADocument)	// dynamic and static
                            {
                                if (!_doc.IsPackageAttachment)
                                {
                                    labelSigningValue.Text = Resources.StrAllowed;									// just an adobe thing
                                }
                                labelFillingOfFormFieldsValue.Text = Resources.StrAllowed;
                                labelCreationOfTemplatePagesValue.Text = Resources.StrAllowed;
                            }
                        }
                        if (docSecFlags.FlagFillFormFields)
                        {
                            labelFillingOfFormFieldsValue.Text = Resources.StrAllowed;
                            labelCreationOfTemplatePagesValue.Text = Resources.StrAllowed;	// just an adobe thing
                            // Unlike commenting, this excludes only dynamic XFA, so a static XFA
                            // form can still show signing as allowed.
                            if ((!docSecFlags.IsDynamicXFADocument) && (!_doc.IsPackageAttachment))
                            {
                                labelSigningValue.Text = Resources.StrAllowed;									// just an adobe thing
                            }
                        }
                        // Modifying also implies assembly, and implies signing, forms and
                        // templates unless the document is dynamic XFA.
                        if (docSecFlags.FlagModifyDoc)
                        {
                            labelChangeTheDocumentValue.Text = Resources.StrAllowed;
                            labelDocumentAssemblyValue.Text = Resources.StrAllowed;
                            if (!docSecFlags.IsDynamicXFADocument)
                            {
                                if (!_doc.IsPackageAttachment)
                                {
                                    labelSigningValue.Text = Resources.StrAllowed;								// just an adobe thing
                                }
                                labelFillingOfFormFieldsValue.Text = Resources.StrAllowed;
                                labelCreationOfTemplatePagesValue.Text = Resources.StrAllowed;				// just an adobe thing
                            }
                        }
                        if (docSecFlags.FlagPrintDoc)
                        {
                            labelPrintingValue.Text = Resources.StrAllowed;
                        }
                        return;
                    // Reduced mapping: no assembly, accessibility-only or form-fill flag is
                    // checked, and commenting opens only its own label. For example, level 1 with
                    // only FlagFillFormFields leaves every label restricted.
                    case 1:
                        if (docSecFlags.FlagCopyFrom)
                        {
                            labelContentCopyingAndExtractionValue.Text = Resources.StrAllowed;
                            labelContentExtractionForAccessibilityValue.Text = Resources.StrAllowed;
                        }
                        if (docSecFlags.FlagCommenting)
                        {
                            labelCommentingValue.Text = Resources.StrAllowed;
                        }
                        if (docSecFlags.FlagModifyDoc)
                        {
                            labelChangeTheDocumentValue.Text = Resources.StrAllowed;
                            labelDocumentAssemblyValue.Text = Resources.StrAllowed;
                            if (!docSecFlags.IsDynamicXFADocument)
                            {
                                if (!_doc.IsPackageAttachment)
                                {
                                    labelSigningValue.Text = Resources.StrAllowed;
                                }
                                labelFillingOfFormFieldsValue.Text = Resources.StrAllowed;
                                labelCreationOfTemplatePagesValue.Text = Resources.StrAllowed;
                            }
                        }
                        if (docSecFlags.FlagPrintDoc)
                        {
                            labelPrintingValue.Text = Resources.StrAllowed;
                        }
                        return;
                }
            }
            // Reached only when there is no document, because every switch branch returns.
            buttonChangePassword.Enabled = false;
            return;
        }

        private void _buttonChangePassword_Click(object sender, EventArgs e)
        {
            // The grid is refreshed afterwards so the new restrictions show at once.
            Redline.Core.Changepassword(_doc);
            ShowSecurity();
        }

        private void _buttonPDFAUnlock_Click(object sender, EventArgs e)
        {
            // The button is shown only for a document with a locked PDF/A format. After unlocking,
            // the refresh hides the button and can enable change-password.
            _doc.PDFAUnlock(true);
            Redline.Core.DoPDFARefresh(_doc);
            ShowSecurity();
        }

            /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // This control's InitializeComponent never assigns components, so it stays null and
            // only base.Dispose runs.
            if (disposing && (this.components != null)) 
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

          #region Component Designer generated code
         
            /// <summary>
            /// Required method for Designer support - do not modify 
            /// the contents of this method with the code editor.
            /// </summary>
            private void InitializeComponent()
            {
                System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentPropertiesControlSecurity));
                this.labelPrinting = new System.Windows.Forms.Label();
                this.labelCreationOfTemplatePages = new System.Windows.Forms.Label();
                this.labelSigning = new System.Windows.Forms.Label();
                this.labelFillingOfFormFields = new System.Windows.Forms.Label();
                this.labelCommenting = new System.Windows.Forms.Label();
                this.labelContentExtractionForAccessibility = new System.Windows.Forms.Label();
                this.labelContentCopyingAndExtraction = new System.Windows.Forms.Label();
                this.labelDocumentAssembly = new System.Windows.Forms.Label();
                this.labelChangingTheDocument = new System.Windows.Forms.Label();
                this.groupBoxDocumentRestrictionSummary = new System.Windows.Forms.GroupBox();
                this.labelCreationOfTemplatePagesValue = new System.Windows.Forms.Label();
                this.labelSigningValue = new System.Windows.Forms.Label();
                this.labelFillingOfFormFieldsValue = new System.Windows.Forms.Label();
                this.labelCommentingValue = new System.Windows.Forms.Label();
                this.labelContentExtractionForAccessibilityValue = new System.Windows.Forms.Label();
                this.labelContentCopyingAndExtractionValue = new System.Windows.Forms.Label();
                this.labelDocumentAssemblyValue = new System.Windows.Forms.Label();
                this.labelChangeTheDocumentValue = new System.Windows.Forms.Label();
                this.labelPrintingValue = new System.Windows.Forms.Label();
                this.buttonChangePassword = new System.Windows.Forms.Button();
                this.buttonPDFAUnlock = new System.Windows.Forms.Button();
                this.labelPDFA = new System.Windows.Forms.Label();
                this.groupBoxDocumentRestrictionSummary.SuspendLayout();
                this.SuspendLayout();
                // 
                // labelPrinting
                // 
                resources.ApplyResources(this.labelPrinting, "labelPrinting");
                this.labelPrinting.Name = "labelPrinting";
                // 
                // labelCreationOfTemplatePages
                // 
                resources.ApplyResources(this.labelCreationOfTemplatePages, "labelCreationOfTemplatePages");
                this.labelCreationOfTemplatePages.Name = "labelCreationOfTemplatePages";
                // 
                // labelSigning
                // 
                resources.ApplyResources(this.labelSigning, "labelSigning");
                this.labelSigning.Name = "labelSigning";
                // 
                // labelFillingOfFormFields
                // 
                resources.ApplyResources(this.labelFillingOfFormFields, "labelFillingOfFormFields");
                this.labelFillingOfFormFields.Name = "labelFillingOfFormFields";
                // 
                // labelCommenting
                // 
                resources.ApplyResources(this.labelCommenting, "labelCommenting");
                this.labelCommenting.Name = "labelCommenting";
                // 
                // labelContentExtractionForAccessibility
                // 
                resources.ApplyResources(this.labelContentExtractionForAccessibility, "labelContentExtractionForAccessibility");
                this.labelContentExtractionForAccessibility.Name = "labelContentExtractionForAccessibility";
                // 
                // labelContentCopyingAndExtraction
                // 
                resources.ApplyResources(this.labelContentCopyingAndExtraction, "labelContentCopyingAndExtraction");
                this.labelContentCopyingAndExtraction.Name = "labelContentCopyingAndExtraction";
                // 
                // labelDocumentAssembly
                // 
                resources.ApplyResources(this.labelDocumentAssembly, "labelDocumentAssembly");
                this.labelDocumentAssembly.Name = "labelDocumentAssembly";
                // 
                // labelChangingTheDocument
                // 
                resources.ApplyResources(this.labelChangingTheDocument, "labelChangingTheDocument");
                this.labelChangingTheDocument.Name = "labelChangingTheDocument";
                // 
                // groupBoxDocumentRestrictionSummary
                // 
                this.groupBoxDocumentRestrictionSummary.Controls.Add(this.labelCreationOfTemplatePagesValue);
                this.groupBoxDocumentRestrictionSummary.Controls.Add(this.labelSigningValue);
                this.groupBoxDocumentRestrictionSummary.Controls.Add(this.labelFillingOfFormFieldsValue);
                this.groupBoxDocumentRestrictionSummary.Controls.Add(this.labelCommentingValue);
                this.groupBoxDocumentRestrictionSummary.Controls.Add(this.labelContentExtractionForAccessibilityValue);
                this.groupBoxDocumentRestrictionSummary.Controls.Add(this.labelContentCopyingAndExtractionValue);
                this.groupBoxDocumentRestrictionSummary.Controls.Add(this.labelDocumentAssemblyValue);
                this.groupBoxDocumentRestrictionSummary.Controls.Add(this.labelChangeTheDocumentValue);
                this.groupBoxDocumentRestrictionSummary.Controls.Add(this.labelPrintingValue);
                this.groupBoxDocumentRestrictionSummary.Controls.Add(this.labelChangingTheDocument);
                this.groupBoxDocumentRestrictionSummary.Controls.Add(this.labelDocumentAssembly);
                this.groupBoxDocumentRestrictionSummary.Controls.Add(this.labelContentCopyingAndExtraction);
                this.groupBoxDocumentRestrictionSummary.Controls.Add(this.labelContentExtractionForAccessibility);
                this.groupBoxDocumentRestrictionSummary.Controls.Add(this.labelCommenting);
                this.groupBoxDocumentRestrictionSummary.Controls.Add(this.labelFillingOfFormFields);
                this.groupBoxDocumentRestrictionSummary.Controls.Add(this.labelSigning);
                this.groupBoxDocumentRestrictionSummary.Controls.Add(this.labelCreationOfTemplatePages);
                this.groupBoxDocumentRestrictionSummary.Controls.Add(this.labelPrinting);
                resources.ApplyResources(this.groupBoxDocumentRestrictionSummary, "groupBoxDocumentRestrictionSummary");
                this.groupBoxDocumentRestrictionSummary.Name = "groupBoxDocumentRestrictionSummary";
                this.groupBoxDocumentRestrictionSummary.TabStop = false;
                // 
                // labelCreationOfTemplatePagesValue
                // 
                resources.ApplyResources(this.labelCreationOfTemplatePagesValue, "labelCreationOfTemplatePagesValue");
                this.labelCreationOfTemplatePagesValue.Name = "labelCreationOfTemplatePagesValue";
                // 
                // labelSigningValue
                // 
                resources.ApplyResources(this.labelSigningValue, "labelSigningValue");
                this.labelSigningValue.Name = "labelSigningValue";
                // 
                // labelFillingOfFormFieldsValue
                // 
                resources.ApplyResources(this.labelFillingOfFormFieldsValue, "labelFillingOfFormFieldsValue");
                this.labelFillingOfFormFieldsValue.Name = "labelFillingOfFormFieldsValue";
                // 
                // labelCommentingValue
                // 
                resources.ApplyResources(this.labelCommentingValue, "labelCommentingValue");
                this.labelCommentingValue.Name = "labelCommentingValue";
                // 
                // labelContentExtractionForAccessibilityValue
                // 
                resources.ApplyResources(this.labelContentExtractionForAccessibilityValue, "labelContentExtractionForAccessibilityValue");
                this.labelContentExtractionForAccessibilityValue.Name = "labelContentExtractionForAccessibilityValue";
                // 
                // labelContentCopyingAndExtractionValue
                // 
                resources.ApplyResources(this.labelContentCopyingAndExtractionValue, "labelContentCopyingAndExtractionValue");
                this.labelContentCopyingAndExtractionValue.Name = "labelContentCopyingAndExtractionValue";
                // 
                // labelDocumentAssemblyValue
                // 
                resources.ApplyResources(this.labelDocumentAssemblyValue, "labelDocumentAssemblyValue");
                this.labelDocumentAssemblyValue.Name = "labelDocumentAssemblyValue";
                // 
                // labelChangeTheDocumentValue
                // 
                resources.ApplyResources(this.labelChangeTheDocumentValue, "labelChangeTheDocumentValue");
                this.labelChangeTheDocumentValue.Name = "labelChangeTheDocumentValue";
                // 
                // labelPrintingValue
                // 
                resources.ApplyResources(this.labelPrintingValue, "labelPrintingValue");
                this.labelPrintingValue.Name = "labelPrintingValue";
                // 
                // buttonChangePassword
                // 
                resources.ApplyResources(this.buttonChangePassword, "buttonChangePassword");
                this.buttonChangePassword.Name = "buttonChangePassword";
                this.buttonChangePassword.UseVisualStyleBackColor = true;
                this.buttonChangePassword.Click += new System.EventHandler(this._buttonChangePassword_Click);
                // 
                // buttonPDFAUnlock
                // 
                resources.ApplyResources(this.buttonPDFAUnlock, "buttonPDFAUnlock");
                this.buttonPDFAUnlock.Name = "buttonPDFAUnlock";
                this.buttonPDFAUnlock.UseVisualStyleBackColor = true;
                this.buttonPDFAUnlock.Click += new System.EventHandler(this._buttonPDFAUnlock_Click);
                // 
                // labelPDFA
                // 
                resources.ApplyResources(this.labelPDFA, "labelPDFA");
                this.labelPDFA.Name = "labelPDFA";
                // 
                // DocumentPropertiesControlSecurity
                // 
                resources.ApplyResources(this, "$this");
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                this.Controls.Add(this.labelPDFA);
                this.Controls.Add(this.buttonPDFAUnlock);
                this.Controls.Add(this.buttonChangePassword);
                this.Controls.Add(this.groupBoxDocumentRestrictionSummary);
                this.Name = "DocumentPropertiesControlSecurity";
                this.Load += new System.EventHandler(this.DocumentPropertiesControlPrivacy_Load);
                this.groupBoxDocumentRestrictionSummary.ResumeLayout(false);
                this.groupBoxDocumentRestrictionSummary.PerformLayout();
                this.ResumeLayout(false);
                this.PerformLayout();

            }

        #endregion
      }
}
