/*
 * Shows a document's permission summary as a column of "allowed" or "restricted" value labels, and
 * offers buttons to change the password and to reset a PDF/A lock. Document must be assigned
 * before Load, because the Load handler calls ShowSecurity, which reads _pDoc and the flags of its
 * security handler. ShowSecurity first sets every value label to restricted. It then turns labels
 * to allowed according to SecurityLevel and DocSecurityFlags, and enables the change-password
 * button only for a local, editable, unlocked document. Both button handlers call into
 * Redline.Core and then call ShowSecurity again, so the labels and buttons match the document's
 * new state.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Properties;
using DradeZa;

namespace Mirilix.Framework.Dialogs.DocumentPropertyControls
{
	public class DocumentPropertiesControlSecurity : UserControl
	{
		/// <summary>
		/// May be null; ShowSecurity then leaves every label restricted, hides both PDF/A controls
		/// and disables the change-password button.
		/// </summary>
		private Document _pDoc;
		private IContainer components;

		/// <summary>
		/// The change-password button is only ever made visible here, when
		/// Redline.Core.IsPlotGDIAnnotHandled returns true; nothing in this class hides it again.
		/// </summary>
		private void DocumentPropertiesControlSecurity_Load(object sender, EventArgs e)
		{
			if (Redline.Core.IsPlotGDIAnnotHandled())
			{
				m_changePasswd.Visible = true;
			}
			ShowSecurity();
		}

		public DocumentPropertiesControlSecurity()
		{
			InitializeComponent();
		}

		public Document Document
		{
			get
			{
				return _pDoc;
			}
			set
			{
				_pDoc = value;
			}
		}

		// Shows the security values that the document is currently set to.
		public void ShowSecurity()
		{
			this.m_pdfaFormat.Visible = _pDoc != null && !String.IsNullOrEmpty(_pDoc.DocCatalog.PDFArchiveFormat);
			this.m_resetPDFA.Visible = _pDoc != null && _pDoc.DocCatalog.PDFArchiveFormatIsLocked;
			this.m_modifyLbl.Text = Mirilix.Properties.Resources.StrRestricted;
			this.m_commentingLbl1.Text = Mirilix.Properties.Resources.StrRestricted;
			this.m_copyLbl.Text = Mirilix.Properties.Resources.StrRestricted;
			this.m_extractLbl.Text = Mirilix.Properties.Resources.StrRestricted;
			this.m_TemplateLbl1.Text = Mirilix.Properties.Resources.StrRestricted;
			this.m_assembleLbl.Text = Mirilix.Properties.Resources.StrRestricted;
			this.m_form_fillingLbl1.Text = Mirilix.Properties.Resources.StrRestricted;
			this.m_signingLbl1.Text = Mirilix.Properties.Resources.StrRestricted;
			this.m_printLbl.Text = Mirilix.Properties.Resources.StrRestricted;

			// Starts true for any document and is narrowed by each container check below. An
			// attachment whose package is secured but not owner-unlocked cannot change its
			// password, and neither can a DMS document that CanEdit(false) refuses.
			bool showChangePasswd = _pDoc != null;

			if (_pDoc != null)
			{
				DradeZa.Security.DocSecurityFlags flags = _pDoc.DocSecurityFlags;
				if (_pDoc.IsPackageAttachment)
				{
					Document packageDoc = _pDoc.ParentPackageDocument.PackageDoc;
					showChangePasswd &= !packageDoc.SecurityEnabled || packageDoc.SecurityOwnerUnlocked;
				}
				if (_pDoc.DMSDocument != null)
				{
					showChangePasswd &= _pDoc.DMSDocument.CanEdit(false);
				}
				if (_pDoc.IsRemote || !showChangePasswd || _pDoc.DocCatalog.PDFArchiveFormatIsLocked)
				{
					m_changePasswd.Enabled = false;
				}
				else
				{
					m_changePasswd.Enabled = true;
				}

				// Level 0 returns at once, and any level not listed falls out of the switch, so
				// both leave every label restricted. For example, level 3 with only FlagCommenting
				// set, on a non-XFA document that is not an attachment, marks commenting,
				// template, form filling and signing as allowed.
				switch (_pDoc.SecurityLevel)
				{
					case -1:
					case 2:
					case 3:
					case 4:
					case 5:
					case 6:
						if (flags.FlagAssembleDoc)
						{
							m_assembleLbl.Text = Mirilix.Properties.Resources.StrAllowed;
						}
						if (flags.FlagCopyFrom)
						{
							m_copyLbl.Text = Mirilix.Properties.Resources.StrAllowed;
							m_extractLbl.Text = Mirilix.Properties.Resources.StrAllowed;
						}
						// Accessibility extraction is allowed by either FlagCopyFrom above or this
						// narrower flag.
						if (flags.FlagCopyFromWAccess)
						{
							m_extractLbl.Text = Mirilix.Properties.Resources.StrAllowed;
						}
						if (flags.FlagCommenting)
						{
							m_commentingLbl1.Text = Mirilix.Properties.Resources.StrAllowed;
							// This branch tests IsXFADocument, while the fill-form and modify
							// branches test IsDynamicXFADocument. Template creation is never
							// allowed for package attachments.
							if (!flags.IsXFADocument)
							{
								if (!_pDoc.IsPackageAttachment)
								{
									m_TemplateLbl1.Text = Mirilix.Properties.Resources.StrAllowed;
								}
								m_form_fillingLbl1.Text = Mirilix.Properties.Resources.StrAllowed;
								m_signingLbl1.Text = Mirilix.Properties.Resources.StrAllowed;
							}
						}
						if (flags.FlagFillFormFields)
						{
							m_form_fillingLbl1.Text = Mirilix.Properties.Resources.StrAllowed;
							m_signingLbl1.Text = Mirilix.Properties.Resources.StrAllowed;
							if (!flags.IsDynamicXFADocument && !_pDoc.IsPackageAttachment)
							{
								m_TemplateLbl1.Text = Mirilix.Properties.Resources.StrAllowed;
							}
						}
						if (flags.FlagModifyDoc)
						{
							m_modifyLbl.Text = Mirilix.Properties.Resources.StrAllowed;
							m_assembleLbl.Text = Mirilix.Properties.Resources.StrAllowed;
							if (!flags.IsDynamicXFADocument)
							{
								if (!_pDoc.IsPackageAttachment)
								{
									m_TemplateLbl1.Text = Mirilix.Properties.Resources.StrAllowed;
								}
								m_form_fillingLbl1.Text = Mirilix.Properties.Resources.StrAllowed;
								m_signingLbl1.Text = Mirilix.Properties.Resources.StrAllowed;
							}
						}
						if (flags.FlagPrintDoc)
						{
							m_printLbl.Text = Mirilix.Properties.Resources.StrAllowed;
						}
						break;
					case 0:
						return;
					// Level 1 consults only the copy, commenting, modify and print flags.
					// FlagAssembleDoc, FlagFillFormFields and FlagCopyFromWAccess are ignored
					// here, and commenting alone unlocks no form, sign or template labels.
					case 1:
						if (flags.FlagCopyFrom)
						{
							m_copyLbl.Text = Mirilix.Properties.Resources.StrAllowed;
							m_extractLbl.Text = Mirilix.Properties.Resources.StrAllowed;
						}
						if (flags.FlagCommenting)
						{
							m_commentingLbl1.Text = Mirilix.Properties.Resources.StrAllowed;
						}
						if (flags.FlagModifyDoc)
						{
							m_modifyLbl.Text = Mirilix.Properties.Resources.StrAllowed;
							m_assembleLbl.Text = Mirilix.Properties.Resources.StrAllowed;
							if (!flags.IsDynamicXFADocument)
							{
								if (!_pDoc.IsPackageAttachment)
								{
									m_TemplateLbl1.Text = Mirilix.Properties.Resources.StrAllowed;
								}
								m_form_fillingLbl1.Text = Mirilix.Properties.Resources.StrAllowed;
								m_signingLbl1.Text = Mirilix.Properties.Resources.StrAllowed;
							}
						}
						if (flags.FlagPrintDoc)
						{
							m_printLbl.Text = Mirilix.Properties.Resources.StrAllowed;
						}
						break;
				}
				return;
			}
			m_changePasswd.Enabled = false;
		}

		/// <summary>
		/// After the Redline.Core call, ShowSecurity re-reads the flags so the summary and the
		/// button state follow whatever that call changed.
		/// </summary>
		private void ChangePasswdButtonPress(object pSender, EventArgs pEvent)
		{
			Redline.Core.DoPlotGDIAnnot(_pDoc);
			ShowSecurity();
		}

		/// <summary>
		/// The ShowSecurity call at the end hides the reset button again once
		/// PDFArchiveFormatIsLocked is false, and may then enable change-password.
		/// </summary>
		private void ResetPDFAButtonPress(object pSender, EventArgs pEvent)
		{
			Redline.Core.PDFAUnlock(_pDoc, true);
			Redline.Core.DoPDFARefresh(_pDoc);
			ShowSecurity();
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
        /// Caption labels and their matching value labels (the m_*Lbl1, m_copyLbl, m_extractLbl and
        /// similar fields) are placed together in PermissionSummaryBox. Only the value labels are
        /// rewritten at run time.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentPropertiesControlSecurity));
            this.m_printingLbl = new System.Windows.Forms.Label();
            this.m_templateLbl = new System.Windows.Forms.Label();
            this.m_signingLbl = new System.Windows.Forms.Label();
            this.m_form_fillingLbl = new System.Windows.Forms.Label();
            this.m_commentingLbl = new System.Windows.Forms.Label();
            this.m_accCopyLbl = new System.Windows.Forms.Label();
            this.m_copyingExtractingLbl = new System.Windows.Forms.Label();
            this.m_assemblingLbl = new System.Windows.Forms.Label();
            this.m_modifyingLbl = new System.Windows.Forms.Label();
            this.PermissionSummaryBox = new System.Windows.Forms.GroupBox();
            this.m_TemplateLbl1 = new System.Windows.Forms.Label();
            this.m_signingLbl1 = new System.Windows.Forms.Label();
            this.m_form_fillingLbl1 = new System.Windows.Forms.Label();
            this.m_commentingLbl1 = new System.Windows.Forms.Label();
            this.m_extractLbl = new System.Windows.Forms.Label();
            this.m_copyLbl = new System.Windows.Forms.Label();
            this.m_assembleLbl = new System.Windows.Forms.Label();
            this.m_modifyLbl = new System.Windows.Forms.Label();
            this.m_printLbl = new System.Windows.Forms.Label();
            this.m_changePasswd = new System.Windows.Forms.Button();
            this.m_resetPDFA = new System.Windows.Forms.Button();
            this.m_pdfaFormat = new System.Windows.Forms.Label();
            this.PermissionSummaryBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_printingLbl
            // 
            resources.ApplyResources(this.m_printingLbl, "labelPrinting");
            this.m_printingLbl.Name = "labelPrinting";
            // 
            // m_templateLbl
            // 
            resources.ApplyResources(this.m_templateLbl, "labelCreationOfTemplatePages");
            this.m_templateLbl.Name = "labelCreationOfTemplatePages";
            // 
            // m_signingLbl
            // 
            resources.ApplyResources(this.m_signingLbl, "labelSigning");
            this.m_signingLbl.Name = "labelSigning";
            // 
            // m_form_fillingLbl
            // 
            resources.ApplyResources(this.m_form_fillingLbl, "labelFillingOfFormFields");
            this.m_form_fillingLbl.Name = "labelFillingOfFormFields";
            // 
            // m_commentingLbl
            // 
            resources.ApplyResources(this.m_commentingLbl, "labelCommenting");
            this.m_commentingLbl.Name = "labelCommenting";
            // 
            // m_accCopyLbl
            // 
            resources.ApplyResources(this.m_accCopyLbl, "labelContentExtractionForAccessibility");
            this.m_accCopyLbl.Name = "labelContentExtractionForAccessibility";
            // 
            // m_copyingExtractingLbl
            // 
            resources.ApplyResources(this.m_copyingExtractingLbl, "labelContentCopyingAndExtraction");
            this.m_copyingExtractingLbl.Name = "labelContentCopyingAndExtraction";
            // 
            // m_assemblingLbl
            // 
            resources.ApplyResources(this.m_assemblingLbl, "labelDocumentAssembly");
            this.m_assemblingLbl.Name = "labelDocumentAssembly";
            // 
            // m_modifyingLbl
            // 
            resources.ApplyResources(this.m_modifyingLbl, "labelChangingTheDocument");
            this.m_modifyingLbl.Name = "labelChangingTheDocument";
            // 
            // PermissionSummaryBox
            // 
            this.PermissionSummaryBox.Controls.Add(this.m_TemplateLbl1);
            this.PermissionSummaryBox.Controls.Add(this.m_signingLbl1);
            this.PermissionSummaryBox.Controls.Add(this.m_form_fillingLbl1);
            this.PermissionSummaryBox.Controls.Add(this.m_commentingLbl1);
            this.PermissionSummaryBox.Controls.Add(this.m_extractLbl);
            this.PermissionSummaryBox.Controls.Add(this.m_copyLbl);
            this.PermissionSummaryBox.Controls.Add(this.m_assembleLbl);
            this.PermissionSummaryBox.Controls.Add(this.m_modifyLbl);
            this.PermissionSummaryBox.Controls.Add(this.m_printLbl);
            this.PermissionSummaryBox.Controls.Add(this.m_modifyingLbl);
            this.PermissionSummaryBox.Controls.Add(this.m_assemblingLbl);
            this.PermissionSummaryBox.Controls.Add(this.m_copyingExtractingLbl);
            this.PermissionSummaryBox.Controls.Add(this.m_accCopyLbl);
            this.PermissionSummaryBox.Controls.Add(this.m_commentingLbl);
            this.PermissionSummaryBox.Controls.Add(this.m_form_fillingLbl);
            this.PermissionSummaryBox.Controls.Add(this.m_signingLbl);
            this.PermissionSummaryBox.Controls.Add(this.m_templateLbl);
            this.PermissionSummaryBox.Controls.Add(this.m_printingLbl);
            resources.ApplyResources(this.PermissionSummaryBox, "groupBoxDocumentRestrictionSummary");
            this.PermissionSummaryBox.Name = "groupBoxDocumentRestrictionSummary";
            this.PermissionSummaryBox.TabStop = false;
            // 
            // m_TemplateLbl1
            // 
            resources.ApplyResources(this.m_TemplateLbl1, "labelCreationOfTemplatePagesValue");
            this.m_TemplateLbl1.Name = "labelCreationOfTemplatePagesValue";
            // 
            // m_signingLbl1
            // 
            resources.ApplyResources(this.m_signingLbl1, "labelSigningValue");
            this.m_signingLbl1.Name = "labelSigningValue";
            // 
            // m_form_fillingLbl1
            // 
            resources.ApplyResources(this.m_form_fillingLbl1, "labelFillingOfFormFieldsValue");
            this.m_form_fillingLbl1.Name = "labelFillingOfFormFieldsValue";
            // 
            // m_commentingLbl1
            // 
            resources.ApplyResources(this.m_commentingLbl1, "labelCommentingValue");
            this.m_commentingLbl1.Name = "labelCommentingValue";
            // 
            // m_extractLbl
            // 
            resources.ApplyResources(this.m_extractLbl, "labelContentExtractionForAccessibilityValue");
            this.m_extractLbl.Name = "labelContentExtractionForAccessibilityValue";
            // 
            // m_copyLbl
            // 
            resources.ApplyResources(this.m_copyLbl, "labelContentCopyingAndExtractionValue");
            this.m_copyLbl.Name = "labelContentCopyingAndExtractionValue";
            // 
            // m_assembleLbl
            // 
            resources.ApplyResources(this.m_assembleLbl, "labelDocumentAssemblyValue");
            this.m_assembleLbl.Name = "labelDocumentAssemblyValue";
            // 
            // m_modifyLbl
            // 
            resources.ApplyResources(this.m_modifyLbl, "labelChangeTheDocumentValue");
            this.m_modifyLbl.Name = "labelChangeTheDocumentValue";
            // 
            // m_printLbl
            // 
            resources.ApplyResources(this.m_printLbl, "labelPrintingValue");
            this.m_printLbl.Name = "labelPrintingValue";
            // 
            // m_changePasswd
            // 
            resources.ApplyResources(this.m_changePasswd, "buttonChangePassword");
            this.m_changePasswd.Name = "buttonChangePassword";
            this.m_changePasswd.UseVisualStyleBackColor = true;
            this.m_changePasswd.Click += new System.EventHandler(this.ChangePasswdButtonPress);
            // 
            // m_resetPDFA
            // 
            resources.ApplyResources(this.m_resetPDFA, "buttonPDFAUnlock");
            this.m_resetPDFA.Name = "buttonPDFAUnlock";
            this.m_resetPDFA.UseVisualStyleBackColor = true;
            this.m_resetPDFA.Click += new System.EventHandler(this.ResetPDFAButtonPress);
            // 
            // m_pdfaFormat
            // 
            resources.ApplyResources(this.m_pdfaFormat, "labelPDFA");
            this.m_pdfaFormat.Name = "labelPDFA";
            // 
            // DocumentPropertiesControlSecurity
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_pdfaFormat);
            this.Controls.Add(this.m_resetPDFA);
            this.Controls.Add(this.m_changePasswd);
            this.Controls.Add(this.PermissionSummaryBox);
            this.Name = "DocumentPropertiesControlSecurity";
            this.Load += new System.EventHandler(this.DocumentPropertiesControlSecurity_Load);
            this.PermissionSummaryBox.ResumeLayout(false);
            this.PermissionSummaryBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Caption labels whose text comes only from resources; ShowSecurity never touches them.
        /// </summary>
        private Label m_printingLbl;
        private Label m_templateLbl;
        private Label m_signingLbl;
        private Label m_form_fillingLbl;
        private Label m_commentingLbl;
        private Label m_accCopyLbl;
        private Label m_copyingExtractingLbl;
        private Label m_assemblingLbl;
        private Label m_modifyingLbl;
        private GroupBox PermissionSummaryBox;
        /// <summary>
        /// Value labels whose Text ShowSecurity sets to StrAllowed or StrRestricted.
        /// </summary>
        private Label m_TemplateLbl1;
        private Label m_signingLbl1;
        private Label m_form_fillingLbl1;
        private Label m_commentingLbl1;
        private Label m_extractLbl;
        private Label m_copyLbl;
        private Label m_assembleLbl;
        private Label m_modifyLbl;
        private Label m_printLbl;
        private Button m_changePasswd;
        private Button m_resetPDFA;
        private Label m_pdfaFormat;
    }
}
