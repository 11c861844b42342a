/*
 * Runs a modal dialog that signs or certifies a document: the user picks a digital ID, unlocks it
 * with a password if needed, chooses the signature type, an appearance and the reason, location
 * and contact text, then picks an output file. Load opens the DigitalIDManager and fills the ID
 * list; LoadPreferences then restores the last choices from PreferenceKeg, and SavePreferences
 * writes them back on OK. Choosing an ID refills the appearance list, and edits to the text fields
 * or the appearance restart a 250 ms timer whose tick redraws the SignaturePreview. OK signs
 * inside a document transaction, and FormClosed closes the manager unless opening it failed.
 */
using System;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Forms;
using DradeZa.Forms.Signature;
using Mirilix.Redline;
using Mirilix.Redline.Properties;
using Mirilix.Redline.Support.Security.DigitalIDManager;
using System.Security.Cryptography.X509Certificates;

namespace Mirilix.Redline.Dialogs.Signatures
{
    /// <summary>
    /// Modal signing form built on the shared Dialog base, whose buttonOK, buttonCancel and
    /// m_oRedline members it uses.
    /// </summary>
    public class DialogSign : Dialog
    {
        private System.Windows.Forms.GroupBox groupBoxOptions;
        private System.Windows.Forms.TextBox textBoxContactInfo;
        private System.Windows.Forms.TextBox textBoxLocation;
        private System.Windows.Forms.ComboBox comboBoxReason;
        private System.Windows.Forms.Label labelContactInfo;
        private System.Windows.Forms.Label labelLocation;
        private System.Windows.Forms.Label labelReason;
        private System.Windows.Forms.GroupBox groupBoxAppearance;
        private System.Windows.Forms.Button buttonNewAppearance;
        private System.Windows.Forms.Button buttonEditAppearance;
        private System.Windows.Forms.ComboBox comboBoxAppearances;
        private System.Windows.Forms.ComboBox comboBoxDigitalID;
        private System.Windows.Forms.Button buttonViewDigitalID;
        private System.Windows.Forms.Button buttonNewDigitalID;
        private System.Windows.Forms.Label labelDigitalID;
        private System.Windows.Forms.Label labelPassword;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.GroupBox groupBoxSignatureType;
        private System.Windows.Forms.RadioButton radioButtonTypeDocumentCertification;
        private System.Windows.Forms.RadioButton radioButtonTypeDigitalSignature;
        private System.Windows.Forms.ComboBox comboBoxCertifyPermissions;
        private System.Windows.Forms.Label labelCertifyPermissions;
        private Mirilix.Redline.Dialogs.Signatures.SignaturePreview signaturePreview;
        /// <summary>
        /// Source of the selectable IDs; it is opened in Load and closed in FormClosed.
        /// </summary>
        private DigitalIDManager digitalIDManager;
        /// <summary>
        /// Document being signed; with a field it comes from that field's Doc.
        /// </summary>
        private Document document;
        /// <summary>
        /// Field to sign. Null means the caller passed only a document, so OK creates a document
        /// signature field and the form runs in certification-only mode.
        /// </summary>
        private AcroFormFieldSignature signatureField;
        /// <summary>
        /// Set when Open fails in Load, so FormClosed does not call Close on a manager that never
        /// opened.
        /// </summary>
        private bool managerOpenFailed;
        /// <summary>
        /// One-shot delay timer for the preview. It is created in InitializeDialog rather than by
        /// the designer, so it is not in components and is disposed on its own.
        /// </summary>
        private System.Windows.Forms.Timer previewTimer;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the designer container and the preview timer separately, because the timer is
        /// not held by components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                this.components.Dispose();
            }
            if (disposing && (this.previewTimer != null))
            {
                this.previewTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated layout. It wires every change and click handler used below, marks the
        /// plain signature radio button as checked and masks the password box. Resource keys must
        /// match the names passed to ApplyResources.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogSign));
            this.groupBoxOptions = new System.Windows.Forms.GroupBox();
            this.textBoxContactInfo = new System.Windows.Forms.TextBox();
            this.textBoxLocation = new System.Windows.Forms.TextBox();
            this.comboBoxReason = new System.Windows.Forms.ComboBox();
            this.labelContactInfo = new System.Windows.Forms.Label();
            this.labelLocation = new System.Windows.Forms.Label();
            this.labelReason = new System.Windows.Forms.Label();
            this.groupBoxAppearance = new System.Windows.Forms.GroupBox();
            this.signaturePreview = new Mirilix.Redline.Dialogs.Signatures.SignaturePreview();
            this.buttonNewAppearance = new System.Windows.Forms.Button();
            this.buttonEditAppearance = new System.Windows.Forms.Button();
            this.comboBoxAppearances = new System.Windows.Forms.ComboBox();
            this.comboBoxDigitalID = new System.Windows.Forms.ComboBox();
            this.buttonViewDigitalID = new System.Windows.Forms.Button();
            this.buttonNewDigitalID = new System.Windows.Forms.Button();
            this.labelDigitalID = new System.Windows.Forms.Label();
            this.labelPassword = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.groupBoxSignatureType = new System.Windows.Forms.GroupBox();
            this.comboBoxCertifyPermissions = new System.Windows.Forms.ComboBox();
            this.labelCertifyPermissions = new System.Windows.Forms.Label();
            this.radioButtonTypeDocumentCertification = new System.Windows.Forms.RadioButton();
            this.radioButtonTypeDigitalSignature = new System.Windows.Forms.RadioButton();
            this.groupBoxOptions.SuspendLayout();
            this.groupBoxAppearance.SuspendLayout();
            this.groupBoxSignatureType.SuspendLayout();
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
            // groupBoxOptions
            // 
            resources.ApplyResources(this.groupBoxOptions, "groupBoxOptions");
            this.groupBoxOptions.Controls.Add(this.textBoxContactInfo);
            this.groupBoxOptions.Controls.Add(this.textBoxLocation);
            this.groupBoxOptions.Controls.Add(this.comboBoxReason);
            this.groupBoxOptions.Controls.Add(this.labelContactInfo);
            this.groupBoxOptions.Controls.Add(this.labelLocation);
            this.groupBoxOptions.Controls.Add(this.labelReason);
            this.groupBoxOptions.Name = "groupBoxOptions";
            this.groupBoxOptions.TabStop = false;
            // 
            // textBoxContactInfo
            // 
            resources.ApplyResources(this.textBoxContactInfo, "textBoxContactInfo");
            this.textBoxContactInfo.Name = "textBoxContactInfo";
            this.textBoxContactInfo.TextChanged += new System.EventHandler(this.textBoxContactInfo_TextChanged);
            // 
            // textBoxLocation
            // 
            resources.ApplyResources(this.textBoxLocation, "textBoxLocation");
            this.textBoxLocation.Name = "textBoxLocation";
            this.textBoxLocation.TextChanged += new System.EventHandler(this.textBoxLocation_TextChanged);
            // 
            // comboBoxReason
            // 
            this.comboBoxReason.DropDownWidth = 500;
            this.comboBoxReason.FormattingEnabled = true;
            this.comboBoxReason.Items.AddRange(new object[] {
            resources.GetString("comboBoxReason.Items"),
            resources.GetString("comboBoxReason.Items1"),
            resources.GetString("comboBoxReason.Items2"),
            resources.GetString("comboBoxReason.Items3"),
            resources.GetString("comboBoxReason.Items4"),
            resources.GetString("comboBoxReason.Items5")});
            resources.ApplyResources(this.comboBoxReason, "comboBoxReason");
            this.comboBoxReason.Name = "comboBoxReason";
            this.comboBoxReason.TextChanged += new System.EventHandler(this.comboBoxReason_TextChanged);
            // 
            // labelContactInfo
            // 
            resources.ApplyResources(this.labelContactInfo, "labelContactInfo");
            this.labelContactInfo.Name = "labelContactInfo";
            // 
            // labelLocation
            // 
            resources.ApplyResources(this.labelLocation, "labelLocation");
            this.labelLocation.Name = "labelLocation";
            // 
            // labelReason
            // 
            resources.ApplyResources(this.labelReason, "labelReason");
            this.labelReason.Name = "labelReason";
            // 
            // groupBoxAppearance
            // 
            resources.ApplyResources(this.groupBoxAppearance, "groupBoxAppearance");
            this.groupBoxAppearance.Controls.Add(this.signaturePreview);
            this.groupBoxAppearance.Controls.Add(this.buttonNewAppearance);
            this.groupBoxAppearance.Controls.Add(this.buttonEditAppearance);
            this.groupBoxAppearance.Controls.Add(this.comboBoxAppearances);
            this.groupBoxAppearance.Name = "groupBoxAppearance";
            this.groupBoxAppearance.TabStop = false;
            // 
            // signaturePreview
            // 
            this.signaturePreview.Appearance = null;
            this.signaturePreview.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.signaturePreview, "signaturePreview");
            this.signaturePreview.Name = "signaturePreview";
            // 
            // buttonNewAppearance
            // 
            resources.ApplyResources(this.buttonNewAppearance, "buttonNewAppearance");
            this.buttonNewAppearance.Name = "buttonNewAppearance";
            this.buttonNewAppearance.UseVisualStyleBackColor = true;
            this.buttonNewAppearance.Click += new System.EventHandler(this.buttonNewAppearance_Click);
            // 
            // buttonEditAppearance
            // 
            resources.ApplyResources(this.buttonEditAppearance, "buttonEditAppearance");
            this.buttonEditAppearance.Name = "buttonEditAppearance";
            this.buttonEditAppearance.UseVisualStyleBackColor = true;
            this.buttonEditAppearance.Click += new System.EventHandler(this.buttonEditAppearance_Click);
            // 
            // comboBoxAppearances
            // 
            this.comboBoxAppearances.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxAppearances.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxAppearances, "comboBoxAppearances");
            this.comboBoxAppearances.Name = "comboBoxAppearances";
            this.comboBoxAppearances.SelectedIndexChanged += new System.EventHandler(this.comboBoxAppearances_SelectedIndexChanged);
            // 
            // comboBoxDigitalID
            // 
            resources.ApplyResources(this.comboBoxDigitalID, "comboBoxDigitalID");
            this.comboBoxDigitalID.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDigitalID.FormattingEnabled = true;
            this.comboBoxDigitalID.Name = "comboBoxDigitalID";
            this.comboBoxDigitalID.SelectedIndexChanged += new System.EventHandler(this.comboBoxDigitalID_SelectedIndexChanged);
            // 
            // buttonViewDigitalID
            // 
            resources.ApplyResources(this.buttonViewDigitalID, "buttonViewDigitalID");
            this.buttonViewDigitalID.Name = "buttonViewDigitalID";
            this.buttonViewDigitalID.UseVisualStyleBackColor = true;
            this.buttonViewDigitalID.Click += new System.EventHandler(this.buttonViewDigitalID_Click);
            // 
            // buttonNewDigitalID
            // 
            resources.ApplyResources(this.buttonNewDigitalID, "buttonNewDigitalID");
            this.buttonNewDigitalID.Name = "buttonNewDigitalID";
            this.buttonNewDigitalID.UseVisualStyleBackColor = true;
            this.buttonNewDigitalID.Click += new System.EventHandler(this.buttonNewDigitalID_Click);
            // 
            // labelDigitalID
            // 
            resources.ApplyResources(this.labelDigitalID, "labelDigitalID");
            this.labelDigitalID.Name = "labelDigitalID";
            // 
            // labelPassword
            // 
            resources.ApplyResources(this.labelPassword, "labelPassword");
            this.labelPassword.Name = "labelPassword";
            // 
            // textBoxPassword
            // 
            resources.ApplyResources(this.textBoxPassword, "textBoxPassword");
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.UseSystemPasswordChar = true;
            // 
            // groupBoxSignatureType
            // 
            resources.ApplyResources(this.groupBoxSignatureType, "groupBoxSignatureType");
            this.groupBoxSignatureType.Controls.Add(this.comboBoxCertifyPermissions);
            this.groupBoxSignatureType.Controls.Add(this.labelCertifyPermissions);
            this.groupBoxSignatureType.Controls.Add(this.radioButtonTypeDocumentCertification);
            this.groupBoxSignatureType.Controls.Add(this.radioButtonTypeDigitalSignature);
            this.groupBoxSignatureType.Name = "groupBoxSignatureType";
            this.groupBoxSignatureType.TabStop = false;
            // 
            // comboBoxCertifyPermissions
            // 
            this.comboBoxCertifyPermissions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCertifyPermissions.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxCertifyPermissions, "comboBoxCertifyPermissions");
            this.comboBoxCertifyPermissions.Name = "comboBoxCertifyPermissions";
            // 
            // labelCertifyPermissions
            // 
            resources.ApplyResources(this.labelCertifyPermissions, "labelCertifyPermissions");
            this.labelCertifyPermissions.Name = "labelCertifyPermissions";
            // 
            // radioButtonTypeDocumentCertification
            // 
            resources.ApplyResources(this.radioButtonTypeDocumentCertification, "radioButtonTypeDocumentCertification");
            this.radioButtonTypeDocumentCertification.Name = "radioButtonTypeDocumentCertification";
            this.radioButtonTypeDocumentCertification.UseVisualStyleBackColor = true;
            this.radioButtonTypeDocumentCertification.CheckedChanged += new System.EventHandler(this.radioButtonTypeDocumentCertification_CheckedChanged);
            // 
            // radioButtonTypeDigitalSignature
            // 
            resources.ApplyResources(this.radioButtonTypeDigitalSignature, "radioButtonTypeDigitalSignature");
            this.radioButtonTypeDigitalSignature.Checked = true;
            this.radioButtonTypeDigitalSignature.Name = "radioButtonTypeDigitalSignature";
            this.radioButtonTypeDigitalSignature.TabStop = true;
            this.radioButtonTypeDigitalSignature.UseVisualStyleBackColor = true;
            this.radioButtonTypeDigitalSignature.CheckedChanged += new System.EventHandler(this.radioButtonTypeDigitalSignature_CheckedChanged);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxOptions);
            this.Controls.Add(this.groupBoxSignatureType);
            this.Controls.Add(this.labelDigitalID);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.comboBoxDigitalID);
            this.Controls.Add(this.groupBoxAppearance);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.buttonViewDigitalID);
            this.Controls.Add(this.buttonNewDigitalID);
            this.Name = "DialogSign";
            this.Load += new System.EventHandler(this.DialogSign_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DialogSign_FormClosed);
            this.Controls.SetChildIndex(this.buttonNewDigitalID, 0);
            this.Controls.SetChildIndex(this.buttonViewDigitalID, 0);
            this.Controls.SetChildIndex(this.labelPassword, 0);
            this.Controls.SetChildIndex(this.groupBoxAppearance, 0);
            this.Controls.SetChildIndex(this.comboBoxDigitalID, 0);
            this.Controls.SetChildIndex(this.textBoxPassword, 0);
            this.Controls.SetChildIndex(this.labelDigitalID, 0);
            this.Controls.SetChildIndex(this.groupBoxSignatureType, 0);
            this.Controls.SetChildIndex(this.groupBoxOptions, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.groupBoxOptions.ResumeLayout(false);
            this.groupBoxOptions.PerformLayout();
            this.groupBoxAppearance.ResumeLayout(false);
            this.groupBoxSignatureType.ResumeLayout(false);
            this.groupBoxSignatureType.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Signs an existing signature field; the target document is taken from the field itself.
        /// </summary>
        public DialogSign(Redline pRedline, AcroFormFieldSignature pField)
        {
            InitializeComponent();
            this.document = pField.Doc;
            this.signatureField = pField;

            InitializeDialog(pRedline);
        }
        /// <summary>
        /// Opens the dialog for a document with no field; signatureField stays null, which later
        /// forces certification and hides the appearance group.
        /// </summary>
        public DialogSign(Redline pRedline, Document pDoc)
        {
            InitializeComponent();
            this.document = pDoc;
            this.signatureField = null;

            InitializeDialog(pRedline);
        }

        /// <summary>
        /// Shared setup for both constructors. It runs after InitializeComponent because it changes
        /// the designer-created controls.
        /// </summary>
        private void InitializeDialog(Redline pRedline)
        {
            // Starts false; only a failed Open in Load sets it.
            this.managerOpenFailed = false;

            // Stays disabled until an ID that needs a password is selected.
            this.textBoxPassword.Enabled = false;
            // Adds the three certification levels in order, so list indexes 0, 1 and 2 mean levels
            // 1, 2 and 3. LoadPreferences and SavePreferences store the index, so changing this
            // order changes the meaning of saved values.
            this.comboBoxCertifyPermissions.Items.Add(new CertifyPermissionItem(DigitalSignatureType.CertificationDocMDPLevel1));
            this.comboBoxCertifyPermissions.Items.Add(new CertifyPermissionItem(DigitalSignatureType.CertificationDocMDPLevel2));
            this.comboBoxCertifyPermissions.Items.Add(new CertifyPermissionItem(DigitalSignatureType.CertificationDocMDPLevel3));
            // Defaults to the second level, index 1, until LoadPreferences applies the stored
            // index.
            this.comboBoxCertifyPermissions.SelectedIndex = 1;

            // A plain signature needs an existing field, and certification is offered only while
            // the document carries no signature yet. When both are disabled, LoadPreferences still
            // sets which one is checked.
            this.radioButtonTypeDigitalSignature.Enabled = (this.signatureField != null);
            this.radioButtonTypeDocumentCertification.Enabled = !this.document.IsSigned;

            this.previewTimer = new Timer();
            // 250 ms pause after the last edit before the preview is redrawn.
            this.previewTimer.Interval = 250;
            this.previewTimer.Tick += new System.EventHandler(this.previewTimer_Tick);

            this.signaturePreview.SetRedline(pRedline);

            this.digitalIDManager = pRedline.GetDigitalIDManager();
        }

        /// <summary>
        /// Syncs enabled states. The permissions list and its label follow the certification radio
        /// button, and both appearance buttons are disabled when the manager was opened ReadOnly,
        /// since new or edited appearances could not be stored.
        /// </summary>
        internal void UpdateSignatureTypeControls()
        {
            this.labelCertifyPermissions.Enabled = this.comboBoxCertifyPermissions.Enabled = this.radioButtonTypeDocumentCertification.Checked;

            DigitalIDManagerOpenMode openMode = this.digitalIDManager.OpenMode;

            bool readOnly = openMode == DigitalIDManagerOpenMode.ReadOnly;

            this.buttonNewAppearance.Enabled = !readOnly;
            this.buttonEditAppearance.Enabled = !readOnly;
        }

        /// <summary>
        /// Reacts to a new ID choice by setting the password box and rebuilding the appearance list
        /// for that ID.
        /// </summary>
        private void comboBoxDigitalID_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            ADigitalID aDigitalID = this.comboBoxDigitalID.SelectedItem as ADigitalID;
            Mirilix.Redline.Support.Security.DigitalIDManager.DigitalIDPFX digitalIDPFX;
            digitalIDPFX = aDigitalID as Mirilix.Redline.Support.Security.DigitalIDManager.DigitalIDPFX;
            // Only the DigitalIDPFX type is given a password box here; any other ID kind leaves it
            // empty and disabled.
            if (digitalIDPFX != null)
            {
                // An ID that is already logged in needs no password, so the box gets some text and
                // is locked.
                if (digitalIDPFX.Status == Mirilix.Redline.Support.Security.DigitalIDManager.DigitalIDPFX.DigitalIDPFXStatusEnum.LoggedIn)
                {
                    this.textBoxPassword.Text = "dummy";
                    this.textBoxPassword.Enabled = false;
                }
                else
                {
                    this.textBoxPassword.Text = "";
                    this.textBoxPassword.Enabled = true;
                }
            }
            else
            {
                this.textBoxPassword.Text = "";
                this.textBoxPassword.Enabled = false;
            }
            this.comboBoxAppearances.Items.Clear();
            // An ID without appearances gets a default SignatureAppearance added to its own list,
            // so the list is never empty and index 0 below is always valid.
            if (aDigitalID.Appearances.Count == 0)
            {
                aDigitalID.Appearances.Add(new SignatureAppearance());
            }
            this.comboBoxAppearances.Items.AddRange(aDigitalID.Appearances.ToArray());
            // Selecting index 0 fires comboBoxAppearances_SelectedIndexChanged, which restarts the
            // preview timer.
            this.comboBoxAppearances.SelectedIndex = 0;
        }

        /// <summary>
        /// Validates the ID, saves preferences, asks for an output path, then signs. Each early
        /// exit sets DialogResult to None, which keeps the dialog open so the user can correct the
        /// input.
        /// </summary>
        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            ADigitalID aDigitalID = this.comboBoxDigitalID.SelectedItem as ADigitalID;
            if (aDigitalID == null)
            {
                this.DialogResult = System.Windows.Forms.DialogResult.None;
                this.m_oRedline.DoErrorMessage(Resources.ErrorNoDigitalIDSelected);
                return;
            }
            else
            {
                // A null certificate is handled as a DigitalIDPFX that still has to be unlocked.
                if (aDigitalID.Certificate == null)
                {
                    Mirilix.Redline.Support.Security.DigitalIDManager.DigitalIDPFX digitalIDPFX;
                    digitalIDPFX = aDigitalID as Mirilix.Redline.Support.Security.DigitalIDManager.DigitalIDPFX;
                    switch (digitalIDPFX.Status)
                    {

                        case Mirilix.Redline.Support.Security.DigitalIDManager.DigitalIDPFX.DigitalIDPFXStatusEnum.Unavailable:
                            this.DialogResult = System.Windows.Forms.DialogResult.None;
                            this.m_oRedline.DoErrorMessage(Resources.ErrorDigitalIDUnavailable);
                            return;
                        default:
                            {
                                // Any status other than Unavailable is a login attempt with the
                                // typed password. For example, a wrong password shows
                                // ErrorInvalidPassword and leaves the dialog open.
                                if (!digitalIDPFX.Login(this.textBoxPassword.Text))
                                {
                                    this.DialogResult = System.Windows.Forms.DialogResult.None;
                                    this.m_oRedline.DoErrorMessage(Resources.ErrorInvalidPassword);
                                    return;
                                }
                                break;
                            }
                    }
                }
                // Preferences are saved before the file prompt, so they are kept even if the user
                // then cancels the save.
                this.SavePreferences();
                System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
                saveFileDialog.FileName = this.document.FileName;
                saveFileDialog.Filter = Resources.FilterPdf;
                saveFileDialog.DefaultExt = "pdf";
                saveFileDialog.RestoreDirectory = true;
                if (saveFileDialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    // Every change made by signing happens inside this transaction; success ends
                    // it and failure cancels it.
                    this.document.TransactionStart(Resources.TransactionSign, DocTransRebuildEnum.Doc_RebuildNone, null);
                    SignatureAppearance signatureAppearance = null;
                    // With no field, a document signature field is created and stored in
                    // signatureField, and no appearance is passed, which matches the hidden
                    // appearance group.
                    if (this.signatureField == null)
                    {
                        this.signatureField = this.document.DocCatalog.CreateAcroForm().AddDocumentSignatureField();
                    }
                    else
                    {
                        signatureAppearance = (this.comboBoxAppearances.SelectedItem as SignatureAppearance);
                    }
                    // SignAs receives the chosen path, the type from GetSignatureType and the
                    // three text fields. Only its boolean result decides between the two branches
                    // below.
                    if (this.signatureField.SignAs(aDigitalID.Certificate, this.GetSignatureType(), signatureAppearance, saveFileDialog.FileName, this.textBoxLocation.Text, this.comboBoxReason.Text, this.textBoxContactInfo.Text, -1))
                    {
                        this.m_oRedline.OnDocumentSigned();
                        this.document.TransactionEnd();
                        this.m_oRedline.GetRecentFiles().Add(saveFileDialog.FileName);
                        saveFileDialog.Dispose();
                        return;
                    }
                    else
                    {
                        // On failure the transaction is rolled back, the field is told the sign
                        // was canceled, and the document's dirty state is refreshed.
                        this.document.TransactionCancel(true);
                        this.signatureField.CanceledSign();
                        this.document.DoDirtyUpdate(false);
                        saveFileDialog.Dispose();
                        return;
                    }
                }
                else
                {
                    // Canceling the file prompt keeps the signing dialog open.
                    this.DialogResult = System.Windows.Forms.DialogResult.None;
                    saveFileDialog.Dispose();
                    return;
                }

            }
        }

        /// <summary>
        /// Shows the selected ID's certificate, first unlocking a locked DigitalIDPFX through the
        /// Login overload that takes this form.
        /// </summary>
        private void buttonViewDigitalID_Click(object sender, System.EventArgs e)
        {
            ADigitalID aDigitalID = this.comboBoxDigitalID.SelectedItem as ADigitalID;
            if (aDigitalID != null)
            {
                if (aDigitalID.Certificate == null)
                {
                    Mirilix.Redline.Support.Security.DigitalIDManager.DigitalIDPFX digitalIDPFX;
                    digitalIDPFX = aDigitalID as Mirilix.Redline.Support.Security.DigitalIDManager.DigitalIDPFX;
                    // An Unavailable ID cannot be unlocked, so an error is shown instead of the
                    // certificate.
                    if (digitalIDPFX.Status == Mirilix.Redline.Support.Security.DigitalIDManager.DigitalIDPFX.DigitalIDPFXStatusEnum.Unavailable)
                    {
                        this.m_oRedline.DoErrorMessage(Resources.ErrorDigitalIDUnavailable);
                        return;
                    }
                    if (!digitalIDPFX.Login(this))
                    {
                        return;
                    }
                    // After this login the password box is set the same way as for a logged-in ID
                    // in comboBoxDigitalID_SelectedIndexChanged.
                    this.textBoxPassword.Text = "dummy";
                    this.textBoxPassword.Enabled = false;
                }
                // Shows the standard certificate viewer, owned by this window's handle.
                X509Certificate2UI.DisplayCertificate(aDigitalID.Certificate, base.Handle);
            }
        }

        /// <summary>
        /// Creates a new appearance for the selected ID. It is added to the ID and to the list only
        /// if the editor returns OK, so canceling leaves no trace.
        /// </summary>
        private void buttonNewAppearance_Click(object sender, System.EventArgs e)
        {
            ADigitalID aDigitalID = this.comboBoxDigitalID.SelectedItem as ADigitalID;
            if (aDigitalID != null)
            {
                SignatureAppearance signatureAppearance = new SignatureAppearance();
                DialogSignatureAppearance dialogSignatureAppearance = new DialogSignatureAppearance(aDigitalID, signatureAppearance);
                dialogSignatureAppearance.SetRedline(this.m_oRedline);
                if (dialogSignatureAppearance.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    aDigitalID.Appearances.Add(signatureAppearance);
                    this.comboBoxAppearances.Items.Add(signatureAppearance);
                    // Selecting the new item restarts the preview timer through
                    // SelectedIndexChanged.
                    this.comboBoxAppearances.SelectedItem = signatureAppearance;
                }
                dialogSignatureAppearance.Dispose();
            }
        }

        /// <summary>
        /// Lets the manager run its add process; only a returned ID is added to the list and
        /// selected, which also refills the appearance list.
        /// </summary>
        private void buttonNewDigitalID_Click(object sender, System.EventArgs e)
        {
            ADigitalID aDigitalID = default(ADigitalID);
            if (this.digitalIDManager.TryProcessAdd(this, out aDigitalID))
            {
                this.comboBoxDigitalID.Items.Add(aDigitalID);
                this.comboBoxDigitalID.SelectedItem = aDigitalID;
            }
        }

        /// <summary>
        /// Edits the selected appearance object in place through the appearance editor.
        /// </summary>
        private void buttonEditAppearance_Click(object sender, System.EventArgs e)
        {
            SignatureAppearance signatureAppearance = this.comboBoxAppearances.SelectedItem as SignatureAppearance;
            if (signatureAppearance != null)
            {
                DialogSignatureAppearance dialogSignatureAppearance = new DialogSignatureAppearance(this.comboBoxDigitalID.SelectedItem as ADigitalID, signatureAppearance);
                dialogSignatureAppearance.SetRedline(this.m_oRedline);
                if (dialogSignatureAppearance.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    // The same object is removed and reinserted at its old index so the list shows
                    // its possibly changed text. The preview is then refreshed directly, because
                    // reselecting the same object may not restart the timer.
                    int index = this.comboBoxAppearances.Items.IndexOf(signatureAppearance);
                    this.comboBoxAppearances.Items.RemoveAt(index);
                    this.comboBoxAppearances.Items.Insert(index, signatureAppearance);
                    this.comboBoxAppearances.SelectedItem = signatureAppearance;
                    this.signaturePreview.StartRefreshPreview();
                }
                dialogSignatureAppearance.Dispose();
            }
        }

        /// <summary>
        /// Stops the timer so it cannot tick on a closed form, and closes the manager only if Load
        /// opened it.
        /// </summary>
        private void DialogSign_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            this.previewTimer.Enabled = false;
            if (!this.managerOpenFailed)
            {
                this.digitalIDManager.Close();
            }
        }

        /// <summary>
        /// Runs at show time: shrinks the form when there is no field, opens the manager, makes
        /// sure at least one ID exists, then fills the list and restores preferences.
        /// </summary>
        private void DialogSign_Load(object sender, System.EventArgs e)
        {
            if (this.signatureField == null)
            {
                // Removes the appearance group and the gap below it. For example, a group 120 high
                // whose bottom is at 280, with OK at top 300, gives a gap of 20, so the form
                // shrinks by 140.
                int num = this.buttonOK.Top - this.groupBoxAppearance.Bottom;
                base.Height -= this.groupBoxAppearance.Height + num;
                this.groupBoxAppearance.Visible = false;
            }
            // If the manager cannot be opened the form closes at once, and managerOpenFailed stops
            // FormClosed from closing the manager.
            if (!this.digitalIDManager.Open())
            {
                this.managerOpenFailed = true;
                this.m_oRedline.DoErrorMessage(Resources.ErrorOpenDigitalIDManager);
                this.Close();
                return;
            }
            this.UpdateSignatureTypeControls();
            ADigitalID aDigitalID;
            // With no IDs at all the user is asked to add one; declining closes the dialog. The
            // loop below then fills the list from the manager's contents.
            if (this.digitalIDManager.Count == 0 && !this.digitalIDManager.TryProcessAdd(this, out aDigitalID))
            {
                this.Close();
                return;
            }
            foreach (ADigitalID item in this.digitalIDManager)
            {
                this.comboBoxDigitalID.Items.Add(item);
            }
            // Must run after the ID list is filled, because it selects among those items.
            this.LoadPreferences();
        }

        /// <summary>
        /// The handlers in this group only restart the debounce timer, so fast typing leads to one
        /// redraw. For example, three keys 100 ms apart give a single tick 250 ms after the last
        /// key.
        /// </summary>
        private void comboBoxAppearances_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.RestartPreviewTimer();
        }

        private void textBoxLocation_TextChanged(object sender, System.EventArgs e)
        {
            this.RestartPreviewTimer();
        }

        /// <summary>
        /// Both radio handlers refresh the enabled states, because checking one button unchecks the
        /// other.
        /// </summary>
        private void radioButtonTypeDocumentCertification_CheckedChanged(object sender, System.EventArgs e)
        {
            this.UpdateSignatureTypeControls();
        }

        private void radioButtonTypeDigitalSignature_CheckedChanged(object sender, System.EventArgs e)
        {
            this.UpdateSignatureTypeControls();
        }

        private void comboBoxReason_TextChanged(object sender, System.EventArgs e)
        {
            this.RestartPreviewTimer();
        }

        private void textBoxContactInfo_TextChanged(object sender, System.EventArgs e)
        {
            this.RestartPreviewTimer();
        }

        /// <summary>
        /// One-shot tick: the timer is stopped first, so it fires once per burst of edits.
        /// </summary>
        private void previewTimer_Tick(object sender, System.EventArgs e)
        {
            this.previewTimer.Enabled = false;
            X509Certificate2 x509Certificate = null;
            ADigitalID aDigitalID = this.comboBoxDigitalID.SelectedItem as ADigitalID;
            if (aDigitalID != null)
            {
                x509Certificate = aDigitalID.Certificate;
            }
            // With a certificate the preview also shows the signer data and the three text fields;
            // without one it shows only the appearance.
            if (x509Certificate != null)
            {
                this.signaturePreview.SetAppearance(this.comboBoxAppearances.SelectedItem as SignatureAppearance, x509Certificate, this.textBoxContactInfo.Text, this.textBoxLocation.Text, this.comboBoxReason.Text);
            }
            else
            {
                this.signaturePreview.Appearance = (this.comboBoxAppearances.SelectedItem as SignatureAppearance);
            }
        }

        /// <summary>
        /// Turning the timer off and on again restarts its full 250 ms countdown.
        /// </summary>
        private void RestartPreviewTimer()
        {
            this.previewTimer.Enabled = false;
            this.previewTimer.Enabled = true;
        }

        /// <summary>
        /// Restores the last used choices from PreferenceKeg. The ID is selected first because that
        /// fills the appearance list that the stored appearance title is matched against.
        /// </summary>
        private void LoadPreferences()
        {
            string signDigitalID = DradeZa.PreferenceKeg.SignDigitalID;
            // When a stored thumbprint exists but matches no listed ID, no ID is selected; the
            // first item is chosen only when nothing was stored.
            if (signDigitalID != null)
            {
                foreach (ADigitalID current in this.digitalIDManager)
                {
                    if (current.Thumbprint == signDigitalID)
                    {
                        this.comboBoxDigitalID.SelectedItem = current;
                        break;
                    }
                }
            }
            else
            {
                if (this.comboBoxDigitalID.Items.Count > 0)
                {
                    this.comboBoxDigitalID.SelectedIndex = 0;
                }
            }
            string signAppearance = DradeZa.PreferenceKeg.SignAppearance;
            if (signAppearance != null)
            {
                foreach (SignatureAppearance signatureAppearance in this.comboBoxAppearances.Items)
                {
                    if (signatureAppearance.Title == signAppearance)
                    {
                        this.comboBoxAppearances.SelectedItem = signatureAppearance;
                        break;
                    }
                }
            }
            bool signCertificate = DradeZa.PreferenceKeg.SignCertificate;
            int signCertificateOptions = DradeZa.PreferenceKeg.SignCertificateOptions;
            // The stored value is used as an index into the three certification levels added in
            // InitializeDialog.
            this.comboBoxCertifyPermissions.SelectedIndex = signCertificateOptions;
            // No field forces certification; a signed document forces a plain signature; otherwise
            // the stored choice applies. This matches the enabled states set in InitializeDialog.
            if (this.signatureField == null)
            {
                this.radioButtonTypeDigitalSignature.Checked = false;
                this.radioButtonTypeDocumentCertification.Checked = true;
            }
            else
            {
                if (!this.document.IsSigned)
                {
                    this.radioButtonTypeDigitalSignature.Checked = !signCertificate;
                    this.radioButtonTypeDocumentCertification.Checked = signCertificate;
                }
                else
                {
                    this.radioButtonTypeDigitalSignature.Checked = true;
                    this.radioButtonTypeDocumentCertification.Checked = false;
                }
            }
            string signReason = DradeZa.PreferenceKeg.SignReason;
            // Null means no stored value, so the control keeps its designer text.
            if (signReason != null)
            {
                this.comboBoxReason.Text = signReason;
            }
            string signLocation = DradeZa.PreferenceKeg.SignLocation;
            if (signLocation != null)
            {
                this.textBoxLocation.Text = signLocation;
            }
            string signContactInfo = DradeZa.PreferenceKeg.SignContactInfo;
            if (signContactInfo != null)
            {
                this.textBoxContactInfo.Text = signContactInfo;
            }
        }

        /// <summary>
        /// Writes the current choices to PreferenceKeg for LoadPreferences to restore next time.
        /// </summary>
        private void SavePreferences()
        {
            ADigitalID aDigitalID = this.comboBoxDigitalID.SelectedItem as ADigitalID;
            if (aDigitalID != null)
            {
                DradeZa.PreferenceKeg.SignDigitalID = aDigitalID.Thumbprint;
            }
            SignatureAppearance signatureAppearance = this.comboBoxAppearances.SelectedItem as SignatureAppearance;
            if (signatureAppearance != null)
            {
                DradeZa.PreferenceKeg.SignAppearance = signatureAppearance.Title;
            }
            // The type and permission level are stored only when both radio buttons were enabled,
            // so a forced choice does not replace the user's stored preference.
            if (!this.document.IsSigned && (this.signatureField != null))
            {
                DradeZa.PreferenceKeg.SignCertificate = this.radioButtonTypeDocumentCertification.Checked;
                DradeZa.PreferenceKeg.SignCertificateOptions = this.comboBoxCertifyPermissions.SelectedIndex;
            }
            DradeZa.PreferenceKeg.SignReason = this.comboBoxReason.Text;
            DradeZa.PreferenceKeg.SignLocation = this.textBoxLocation.Text;
            DradeZa.PreferenceKeg.SignContactInfo = this.textBoxContactInfo.Text;
        }

        /// <summary>
        /// Maps the radio choice to the type passed to SignAs: a plain Signature, or the
        /// certification level held by the selected permission item.
        /// </summary>
        private DigitalSignatureType GetSignatureType()
        {
            if (this.radioButtonTypeDigitalSignature.Checked)
            {
                return DradeZa.Forms.Signature.DigitalSignatureType.Signature;
            }
            return (this.comboBoxCertifyPermissions.SelectedItem as CertifyPermissionItem).SignatureType;
        }

        /// <summary>
        /// Pairs a certification level with its display text for comboBoxCertifyPermissions.
        /// </summary>
        private class CertifyPermissionItem
        {
            private DigitalSignatureType signatureType;
            public DigitalSignatureType SignatureType
            {
                get
                {
                    return this.signatureType;
                }
            }

            public CertifyPermissionItem(DigitalSignatureType pSignatureType)
            {
                this.signatureType = pSignatureType;
            }

            /// <summary>
            /// Supplies the list text. Signature and any value without its own case fall through to
            /// CertifyPermissionNone.
            /// </summary>
            public override string ToString()
            {
                switch (this.SignatureType)
                {
                    case DradeZa.Forms.Signature.DigitalSignatureType.Signature:
                        break;
                    case DradeZa.Forms.Signature.DigitalSignatureType.CertificationDocMDPLevel1:
                        return Resources.CertifyPermissionNoChanges;
                    case DradeZa.Forms.Signature.DigitalSignatureType.CertificationDocMDPLevel2:
                        return Resources.CertifyPermissionFormFill;
                    case DradeZa.Forms.Signature.DigitalSignatureType.CertificationDocMDPLevel3:
                        return Resources.CertifyPermissionFormFillAndComments;
                }
                return Resources.CertifyPermissionNone;
            }
        }
    }
}
