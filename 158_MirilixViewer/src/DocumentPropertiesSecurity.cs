/*
 * Shows a fixed table of document permissions, marking each one Restricted or Allowed from the
 * assigned document's security level and permission flags. The Document property only stores the
 * document, and the work is done by ShowSecurity, which runs on Load. A document assigned
 * afterwards therefore needs another ShowSecurity call. Every value label is reset to Restricted
 * first and is only ever raised to Allowed, so any flag that grants a permission wins and the
 * order of the checks does not change the result.
 */
using System;
using System.Windows.Forms;
using DradeZa;

namespace Mirilix.Viewer
{
    public class DocumentPropertiesSecurity : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// The document being summarized. While it is null, every permission is shown as
        /// Restricted.
        /// </summary>
        private Document m_oDocument;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelPrinting;
        private System.Windows.Forms.Label labelCreationOfTemplatePages;
        private System.Windows.Forms.Label labelSigning;
        private System.Windows.Forms.Label labelFillingOfFormFields;
        private System.Windows.Forms.Label labelCommenting;
        private System.Windows.Forms.Label labelContentExtractionForAccessibility;
        private System.Windows.Forms.Label labelContentCopyingAndExtraction;
        private System.Windows.Forms.Label labelDocumentAssembly;
        private System.Windows.Forms.Label labelChangingTheDocument;
        private System.Windows.Forms.GroupBox groupBoxDocumentRestrictionSummary;
        private System.Windows.Forms.Label labelCreationOfTemplatePagesValue;
        private System.Windows.Forms.Label labelSigningValue;
        private System.Windows.Forms.Label labelFillingOfFormFieldsValue;
        private System.Windows.Forms.Label labelCommentingValue;
        private System.Windows.Forms.Label labelContentExtractionForAccessibilityValue;
        private System.Windows.Forms.Label labelContentCopyingAndExtractionValue;
        private System.Windows.Forms.Label labelDocumentAssemblyValue;
        private System.Windows.Forms.Label labelChangeTheDocumentValue;
        private System.Windows.Forms.Label labelPrintingValue;

        public DocumentPropertiesSecurity()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting this does not refresh the labels, so call ShowSecurity after changing it.
        /// </summary>
        public DradeZa.Document Document
        {
            get
            {
                return this.m_oDocument;
            }
            set  
            {
                this.m_oDocument = value;
            }
        }

        /// <summary>
        /// Runs when the control loads, so Document should be set before the control is shown.
        /// </summary>
        private void DocumentPropertiesControlSecurity_Load(object sender, EventArgs e)
        {            
            this.ShowSecurity();
        }

        /// <summary>
        /// Resetting every label first means a repeated call does not keep Allowed values from an
        /// earlier document.
        /// </summary>
        public void ShowSecurity()
        {
            this.labelChangeTheDocumentValue.Text = Viewer.Properties.Resources.StrRestricted;
            this.labelCommentingValue.Text = Viewer.Properties.Resources.StrRestricted;
            this.labelContentCopyingAndExtractionValue.Text = Viewer.Properties.Resources.StrRestricted;
            this.labelContentExtractionForAccessibilityValue.Text = Viewer.Properties.Resources.StrRestricted;
            this.labelCreationOfTemplatePagesValue.Text = Viewer.Properties.Resources.StrRestricted;
            this.labelDocumentAssemblyValue.Text = Viewer.Properties.Resources.StrRestricted;
            this.labelFillingOfFormFieldsValue.Text = Viewer.Properties.Resources.StrRestricted;
            this.labelSigningValue.Text = Viewer.Properties.Resources.StrRestricted;
            this.labelPrintingValue.Text = Viewer.Properties.Resources.StrRestricted;

            if (this.m_oDocument != null)
            {
                DradeZa.Security.DocSecurityFlags docSecurityFlags = this.m_oDocument.DocSecurityFlags;

                // editor gates only the modify flag. A package attachment counts as editable only
                // when its package has no security or is owner-unlocked. A document with a DMS
                // document must also pass CanEdit(false), and both conditions must hold.
                bool editor = true;

                if (this.m_oDocument.IsPackageAttachment)
                {
                    DradeZa.Document packageDoc = this.m_oDocument.ParentPackageDocument.PackageDoc;

                    editor = !packageDoc.SecurityEnabled || packageDoc.SecurityOwnerUnlocked;
                }

                if (this.m_oDocument.DMSDocument != null)
                {
                    editor &= this.m_oDocument.DMSDocument.CanEdit(false);
                }

                // Level 0 and any level not listed leave everything Restricted. In every case,
                // creation of template pages is never allowed for a package attachment.
                switch (this.m_oDocument.SecurityLevel)
                {
                    case 0:
                        break;
                    // This level reads only the copy, commenting, modify and print flags. The
                    // modify flag grants changing, assembly and, outside XFA documents, form
                    // filling and signing, when the document may be edited.
                    case 1:
                        if (docSecurityFlags.FlagCopyFrom)
                        {
                            this.labelContentCopyingAndExtractionValue.Text = Viewer.Properties.Resources.StrAllowed;
                            this.labelContentExtractionForAccessibilityValue.Text = Viewer.Properties.Resources.StrAllowed;
                        }
                        if (docSecurityFlags.FlagCommenting)
                        {
                            this.labelCommentingValue.Text = Viewer.Properties.Resources.StrAllowed;
                        }
                        if (docSecurityFlags.FlagModifyDoc && editor)
                        {
                            this.labelChangeTheDocumentValue.Text = Viewer.Properties.Resources.StrAllowed;
                            this.labelDocumentAssemblyValue.Text = Viewer.Properties.Resources.StrAllowed;

                            if (!docSecurityFlags.IsXFADocument)
                            {
                                if (!this.m_oDocument.IsPackageAttachment)
                                {
                                    this.labelCreationOfTemplatePagesValue.Text = Viewer.Properties.Resources.StrAllowed;
                                }
                                this.labelFillingOfFormFieldsValue.Text = Viewer.Properties.Resources.StrAllowed;
                                this.labelSigningValue.Text = Viewer.Properties.Resources.StrAllowed;
                            }
                        }
                        if (docSecurityFlags.FlagPrintDoc)
                        {
                            this.labelPrintingValue.Text = Viewer.Properties.Resources.StrAllowed;
                        }
                        break;
                    // These levels read the full set of flags. Example: with only
                    // FlagFillFormFields on a non-XFA document that is not an attachment, form
                    // filling, signing and template pages show Allowed and everything else stays
                    // Restricted.
                    case -1:
                    case 2:
                    case 3:
                    case 4:
                        // Assembly is granted here by its own flag, and also by the modify flag
                        // further down.
                        if (docSecurityFlags.FlagAssembleDoc)
                        {
                            this.labelDocumentAssemblyValue.Text = Viewer.Properties.Resources.StrAllowed;
                        }

                        if (docSecurityFlags.FlagCopyFrom)
                        {
                            this.labelContentCopyingAndExtractionValue.Text = Viewer.Properties.Resources.StrAllowed;
                            this.labelContentExtractionForAccessibilityValue.Text = Viewer.Properties.Resources.StrAllowed;
                        }
                        // Extraction for accessibility is allowed by either copy flag, while
                        // copying itself needs FlagCopyFrom.
                        if (docSecurityFlags.FlagCopyFromWAccess)
                        {
                            this.labelContentExtractionForAccessibilityValue.Text = Viewer.Properties.Resources.StrAllowed;
                        }
                        // Outside XFA documents, commenting also grants form filling, signing and
                        // template pages.
                        if (docSecurityFlags.FlagCommenting)
                        {
                            this.labelCommentingValue.Text = Viewer.Properties.Resources.StrAllowed;

                            if (!docSecurityFlags.IsXFADocument)
                            {
                                if (!this.m_oDocument.IsPackageAttachment)
                                {
                                    this.labelCreationOfTemplatePagesValue.Text = Viewer.Properties.Resources.StrAllowed;
                                }

                                this.labelFillingOfFormFieldsValue.Text = Viewer.Properties.Resources.StrAllowed;

                                this.labelSigningValue.Text = Viewer.Properties.Resources.StrAllowed;
                            }
                        }
                        // Form filling always grants signing too. Here template pages are withheld
                        // only for dynamic XFA documents, not for every XFA document.
                        if (docSecurityFlags.FlagFillFormFields)
                        {
                            this.labelFillingOfFormFieldsValue.Text = Viewer.Properties.Resources.StrAllowed;
                            this.labelSigningValue.Text = Viewer.Properties.Resources.StrAllowed;

                            if (!docSecurityFlags.IsDynamicXFADocument && !this.m_oDocument.IsPackageAttachment)
                            {
                                this.labelCreationOfTemplatePagesValue.Text = Viewer.Properties.Resources.StrAllowed;
                            }
                        }
                        // As in level 1, modification also needs editor, and outside XFA documents
                        // it grants template pages, form filling and signing.
                        if (docSecurityFlags.FlagModifyDoc && editor)
                        {
                            this.labelChangeTheDocumentValue.Text = Viewer.Properties.Resources.StrAllowed;
                            this.labelDocumentAssemblyValue.Text = Viewer.Properties.Resources.StrAllowed;

                            if (!docSecurityFlags.IsXFADocument)
                            {
                                if (!this.m_oDocument.IsPackageAttachment)
                                {
                                    this.labelCreationOfTemplatePagesValue.Text = Viewer.Properties.Resources.StrAllowed;
                                }

                                this.labelFillingOfFormFieldsValue.Text = Viewer.Properties.Resources.StrAllowed;
                                this.labelSigningValue.Text = Viewer.Properties.Resources.StrAllowed;
                            }
                        }
                        if (docSecurityFlags.FlagPrintDoc)
                        {
                            this.labelPrintingValue.Text = Viewer.Properties.Resources.StrAllowed;
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup: label text, positions and sizes come from the resource file, and each
        /// value label keeps its resource text until ShowSecurity replaces it.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentPropertiesSecurity));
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
            // DocumentPropertiesSecurity
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxDocumentRestrictionSummary);
            this.Name = "DocumentPropertiesSecurity";
            this.Load += new System.EventHandler(this.DocumentPropertiesControlSecurity_Load);
            this.groupBoxDocumentRestrictionSummary.ResumeLayout(false);
            this.groupBoxDocumentRestrictionSummary.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
