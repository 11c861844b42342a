/*
 * Shows which operations a document's security settings allow, as nine Allowed/Not Allowed value
 * labels, and offers a button that opens the change-security dialog. The caller sets Document and
 * calls SetRedline; the Load event then runs ShowSecurity once. ShowSecurity resets every label to
 * Not Allowed, picks a branch from the document's SecurityLevel, and sets a label to Allowed for
 * each matching permission flag. After the change-security dialog returns, the click handler calls
 * ShowSecurity again so the labels follow any new settings. ApplyChanges and the user-settings
 * methods have empty bodies, so this control writes nothing back.
 */
namespace Mirilix.Redline.Dialogs.DocumentPropertyControls
{
    using DradeZa;
    using Properties;
    using System;
    using System.Windows.Forms;
    using System.Xml;

    /// <summary>
    /// The Document Properties Control Security class
    /// </summary>
    public partial class DocumentPropertiesControlSecurity : UserControl, IRedlineControl
    {
        // Fields
        private Redline documentRedline = null;
        /// <summary>
        /// When this stays null, ShowSecurity leaves all nine labels at Not Allowed and does not
        /// touch the button's Enabled state.
        /// </summary>
        private Document document = null;

        /// <summary>
        /// Setting this does not refresh the labels; call ShowSecurity afterwards if the control is
        /// already loaded.
        /// </summary>
        public Document Document { get { return this.document; } set { this.document = value; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentPropertiesControlSecurity"/> class.
        /// </summary>
        public DocumentPropertiesControlSecurity()
        {
            // The designer code wires Load to InternalLoad and the button's Click to
            // InternalOnChangePasswordClicked.
            this.InitializeComponent();
        }

        /// <summary>
        /// Occurs when the control is loaded.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void InternalLoad(object sender, System.EventArgs e)
        {
            // Runs only when the control first loads, so Document should already be set by then.
            this.ShowSecurity();
        }

        /// <summary>
        /// Shows the security level.
        /// </summary>
        public void ShowSecurity()
        {
            //default all to Not Allowed
            this.labelPrintingValue.Text = Resources.NotAllowed;
            // Every label starts at Not Allowed, and the branches below only ever switch labels to
            // Allowed. This lets the flags be tested in any order and lets a later flag add rights
            // without removing any.
            this.labelCreationOfTemplatePagesValue.Text = Resources.NotAllowed;
            this.labelSigningValue.Text = Resources.NotAllowed;
            this.labelFillingOfFormFieldsValue.Text = Resources.NotAllowed;
            this.labelCommentingValue.Text = Resources.NotAllowed;
            this.labelDocumentAssemblyValue.Text = Resources.NotAllowed;
            this.labelContentCopyingAndExtractionValue.Text = Resources.NotAllowed;
            this.labelContentExtractionForAccessibilityValue.Text = Resources.NotAllowed;
            this.labelChangeTheDocumentValue.Text = Resources.NotAllowed;

            if (this.document != null)
            {
                DocSecurityFlags secFlags = this.document.DocSecurityFlags;

                bool isHigherLevel = true;
                // For an attachment inside a package, the button depends on the parent package
                // document. It is enabled only if that package has no security or its owner
                // password is unlocked.
                if (this.document.IsPackageAttachment)
                {
                    Document packageDoc = this.document.ParentPackageDocument.PackageDoc;
                    isHigherLevel = !packageDoc.SecurityEnabled || packageDoc.SecurityOwnerUnlocked;
                }

                // A remote document never gets an enabled button, whatever the package state.
                this.buttonChangePassword.Enabled = (this.document.IsRemote) ? false : isHigherLevel;
                // Any SecurityLevel value without a case here matches nothing, so all labels stay
                // Not Allowed.
                switch (this.document.SecurityLevel)
                {
                    case 0:
                        //All is set to Not Allowed
                        break;
                    case -1:
                    case 2:
                    case 3:
                    case 4: //Full rights, allow everything that flags have
                        // Several flags grant the same rows. For example, with FlagFillFormFields
                        // on an XFA document, filling and signing become Allowed but creation of
                        // template pages stays Not Allowed.
                        if (secFlags.FlagAssembleDoc)
                        {
                            this.labelDocumentAssemblyValue.Text = Resources.Allowed;
                        }
                        // The copy flag also implies extraction for accessibility.
                        // FlagCopyFromWAccess can grant that row on its own.
                        if (secFlags.FlagCopyFrom)
                        {
                            this.labelContentCopyingAndExtractionValue.Text = Resources.Allowed;
                            this.labelContentExtractionForAccessibilityValue.Text = Resources.Allowed;
                        }
                        if (secFlags.FlagCopyFromWAccess)
                        {
                            this.labelContentExtractionForAccessibilityValue.Text = Resources.Allowed;
                        }
                        if (secFlags.FlagCommenting)
                        {
                            this.labelCommentingValue.Text = Resources.Allowed;
                            //Other commenting based items
                            if (!secFlags.IsXFADocument)
                            {
                                // Creation of template pages is never granted for a package
                                // attachment, in any branch.
                                if (!this.document.IsPackageAttachment)
                                {
                                    this.labelCreationOfTemplatePagesValue.Text = Resources.Allowed;
                                }
                                this.labelFillingOfFormFieldsValue.Text = Resources.Allowed;
                                this.labelSigningValue.Text = Resources.Allowed;
                            }

                        }
                        if (secFlags.FlagFillFormFields)
                        {
                            this.labelFillingOfFormFieldsValue.Text = Resources.Allowed;
                            this.labelSigningValue.Text = Resources.Allowed;
                            if (!secFlags.IsXFADocument && !this.document.IsPackageAttachment)
                            {
                                this.labelCreationOfTemplatePagesValue.Text = Resources.Allowed;
                            }
                        }
                        if (secFlags.FlagModifyDoc)
                        {
                            this.labelChangeTheDocumentValue.Text = Resources.Allowed;
                            this.labelDocumentAssemblyValue.Text = Resources.Allowed;
                            if (!secFlags.IsXFADocument)
                            {
                                if (!this.document.IsPackageAttachment)
                                {
                                    this.labelCreationOfTemplatePagesValue.Text = Resources.Allowed;
                                }
                                this.labelFillingOfFormFieldsValue.Text = Resources.Allowed;
                                this.labelSigningValue.Text = Resources.Allowed;
                            }
                        }
                        if (secFlags.FlagPrintDoc)
                        {
                            this.labelPrintingValue.Text = Resources.Allowed;
                        }
                        break;
                    // This level honours fewer flags than the branch above. It ignores
                    // FlagAssembleDoc, FlagCopyFromWAccess and FlagFillFormFields, and here
                    // commenting does not grant filling or signing.
                    case 1:
                        if (secFlags.FlagCopyFrom)
                        {
                            this.labelContentCopyingAndExtractionValue.Text = Resources.Allowed;
                            this.labelContentExtractionForAccessibilityValue.Text = Resources.Allowed;
                        }
                        if (secFlags.FlagCommenting)
                        {
                            this.labelCommentingValue.Text = Resources.Allowed;
                        }
                        if (secFlags.FlagModifyDoc)
                        {
                            this.labelChangeTheDocumentValue.Text = Resources.Allowed;
                            this.labelDocumentAssemblyValue.Text = Resources.Allowed;
                            if (!secFlags.IsXFADocument)
                            {
                                if (!this.document.IsPackageAttachment)
                                {
                                    this.labelCreationOfTemplatePagesValue.Text = Resources.Allowed;
                                }
                                this.labelFillingOfFormFieldsValue.Text = Resources.Allowed;
                                this.labelSigningValue.Text = Resources.Allowed;

                            }
                        }
                        if (secFlags.FlagPrintDoc)
                        {
                            this.labelPrintingValue.Text = Resources.Allowed;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Change the security
        /// </summary>
        public void ApplyChanges()
        {
        }

        /// <summary>
        /// When the Change Password button is clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void InternalOnChangePasswordClicked(object sender, System.EventArgs e)
        {
            // Passes the Redline set by SetRedline, or null if it was never called. The refresh
            // afterwards redraws the labels and the button from the document's current state.
            DialogChangeSecurity.ShowChangeSecurity(this.documentRedline, this.document);
            this.ShowSecurity();
        }

        /// <summary>
        /// Sets the redline.
        /// </summary>
        /// <param name="pRedline">The p redline.</param>
        public void SetRedline(Redline pRedline)
        {
            // Kept only to pass it on to the change-security dialog.
            this.documentRedline = pRedline;
        }

        public void LoadUserSettings(XmlNode pXmlNode)
        {
        }

        public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
        }
    }
}
