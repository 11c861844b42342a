namespace Mirilix.Redline.Dialogs.DocumentPropertyControls
{
    partial class DocumentPropertiesControlSecurity
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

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
            this.buttonChangePassword.Click += new System.EventHandler(this.InternalOnChangePasswordClicked);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonChangePassword);
            this.Controls.Add(this.groupBoxDocumentRestrictionSummary);
            this.Name = "DocumentPropertiesControlSecurity";
            this.Load += new System.EventHandler(this.InternalLoad);
            this.groupBoxDocumentRestrictionSummary.ResumeLayout(false);
            this.groupBoxDocumentRestrictionSummary.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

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
        private System.Windows.Forms.Button buttonChangePassword;
        private System.Windows.Forms.Label labelCreationOfTemplatePagesValue;
        private System.Windows.Forms.Label labelSigningValue;
        private System.Windows.Forms.Label labelFillingOfFormFieldsValue;
        private System.Windows.Forms.Label labelCommentingValue;
        private System.Windows.Forms.Label labelContentExtractionForAccessibilityValue;
        private System.Windows.Forms.Label labelContentCopyingAndExtractionValue;
        private System.Windows.Forms.Label labelDocumentAssemblyValue;
        private System.Windows.Forms.Label labelChangeTheDocumentValue;
        private System.Windows.Forms.Label labelPrintingValue;
    }
}
