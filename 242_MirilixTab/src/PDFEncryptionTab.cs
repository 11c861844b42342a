/*
 * A settings tab for PDF security that lets the user require an open password, restrict printing
 * and editing behind a master password, or have both passwords asked for when a PDF is saved.
 * LoadSettings reads every choice from string values under an "Encryption" subkey of the current
 * user's registry path and fills the controls. OnOk checks the choices and writes them back.
 * CheckboxMechanics keeps enabled states and password boxes consistent after each change.
 * OnSaveAsBegin shows the password dialog when prompting is on, and the flags
 * m_bShowPasswordDialog and m_isBatching limit that to once per save, or once per batch.
 */
#region Using Statements
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using Microsoft.Win32;
using System.Drawing;
using SelviDex;
using SelviDex.GUI;
using Mirilix.Utilities;
#endregion Using Statements

namespace Mirilix.Tab
{
	public class PDFEncryptionTab : ATabin
	{
		#region Member Fields
		/// <summary>
		/// True while the next PDF save may show the password dialog; OnSaveAsBegin clears it after
		/// its first check, and OnSaveAsEnd or OnBatchEnd set it again.
		/// </summary>
		private bool m_bShowPasswordDialog;
		/// <summary>
		/// Set only for the span of LoadSettings, so that the owner, permissions and prompt
		/// CheckedChanged handlers skip their work while controls are filled from the registry.
		/// </summary>
		private bool m_isLoading;
		/// <summary>
		/// True between OnBatchBegin and OnBatchEnd; while set, OnSaveAsEnd leaves
		/// m_bShowPasswordDialog false so that a whole batch prompts only once.
		/// </summary>
		private bool m_isBatching;
		/// <summary>
		/// Maps resource keys to help texts with line breaks already converted; filled by
		/// LoadResourceStrings and read by the mouse handlers.
		/// </summary>
		private Hashtable m_htToolTips;
		private System.Windows.Forms.GroupBox groupBoxPDFEncryption;
		private System.Windows.Forms.GroupBox groupBoxEditPermissions;
		private System.Windows.Forms.CheckBox checkBoxEnablePrinting;
		private System.Windows.Forms.CheckBox checkBoxModify;
		private System.Windows.Forms.TextBox textBoxHelp;
		private System.Windows.Forms.CheckBox checkBoxPrompt;
		private System.Windows.Forms.ComboBox comboBoxPrintQuality;
		private System.Windows.Forms.CheckBox checkBoxCopy;
		private System.Windows.Forms.CheckBox checkBoxInsert;
		private System.Windows.Forms.CheckBox checkBoxSign;
		private System.Windows.Forms.CheckBox checkBoxAnnotations;
		private System.Windows.Forms.CheckBox checkBoxEnableOwner;
		private System.Windows.Forms.CheckBox checkBoxEnablePermissions;
		private System.Windows.Forms.Label labelOwnerPassword;
		private System.Windows.Forms.Label labelConfirmOwner;
		private System.Windows.Forms.Label labelPermissionsPassword;
		private System.Windows.Forms.Label labelPermissionsConfirm;
		private PasswordTextBox textBoxPermissionsConfirm;
		private PasswordTextBox textBoxOwnerConfirm;
		private PasswordTextBox textBoxPermissionsPassword;
		private PasswordTextBox textBoxOwnerPassword;
		private System.ComponentModel.Container m_pComponents;
		#endregion Member Fields

		#region Constructors
		public PDFEncryptionTab()
		{
			InitializeComponent();
			m_htToolTips = new Hashtable();
			
			Caption = "PDF Security";
			HelpContextID = 480;
			
			// Starts true so the first PDF save after construction can prompt.
			m_bShowPasswordDialog = true;
			m_isBatching = false;
		}
		#endregion Constructors

		#region Public Methods
		public override void LoadSettings()
		{
			m_isLoading = true; // Added to keep textbx/checkbx def. events from being fired prematurely causing save errors//

			if (GetValue("Owner", "0").Equals("1"))
			{
				checkBoxEnableOwner.Checked = true;
			}
			else
			{
				checkBoxEnableOwner.Checked = false;
			}
			if (GetValue("Permissions", "0").Equals("1"))
			{
				checkBoxEnablePermissions.Checked = true;
                // Set directly because checkBoxEnablePermissions_CheckedChanged, which normally
                // toggles the group, returns early while m_isLoading is true.
                this.groupBoxEditPermissions.Enabled = true;
			}
			else
			{
				checkBoxEnablePermissions.Checked = false;
                this.groupBoxEditPermissions.Enabled = false;
			}
			checkBoxEnablePrinting.Checked = GetValue("EnablePrinting", "0").Equals("1");
			// The stored value is the combo index, where 0 is "High" and 1 is "Low", so the
			// default "1" selects Low; a value that is not an integer makes int.Parse throw a
			// FormatException.
			comboBoxPrintQuality.SelectedIndex = int.Parse(GetValue("PrintQuality", "1"));
			checkBoxModify.Checked = GetValue("Modify", "0").Equals("1");
			checkBoxAnnotations.Checked = GetValue("Annotations", "0").Equals("1");
			checkBoxSign.Checked = GetValue("Sign", "0").Equals("1");
			checkBoxInsert.Checked = GetValue("Insert", "0").Equals("1");
			checkBoxCopy.Checked = GetValue("Copy", "0").Equals("1");
			// With prompting on, the password boxes are emptied and locked, since the passwords
			// are asked for at save time instead.
			if (GetValue("Prompt", "1").Equals("1"))
			{
				checkBoxPrompt.Checked = true;
				textBoxPermissionsConfirm.Text = "";
				textBoxOwnerConfirm.Text = "";
				textBoxPermissionsPassword.Text = "";
				textBoxOwnerPassword.Text = "";
				textBoxPermissionsConfirm.Enabled = false;
				textBoxOwnerConfirm.Enabled = false;
				textBoxPermissionsPassword.Enabled = false;
				textBoxOwnerPassword.Enabled = false;
			}
			else
			{
				checkBoxPrompt.Checked = false;
				// Password text is filled only after all checkboxes are set, so a
				// CheckboxMechanics call from the unguarded annotation, printing or modify
				// handlers during loading cannot wipe it afterwards. The same value goes into both
				// the password and confirm boxes, so OnOk's match check passes unchanged.
				if (checkBoxEnableOwner.Checked)
                {
					textBoxOwnerConfirm.Text = textBoxOwnerPassword.Text = Encryption.Decrypt(GetValue("OwnerPW", ""));
				}
				else
				{
					textBoxOwnerConfirm.Text = textBoxOwnerPassword.Text = "";
				}
				if (checkBoxEnablePermissions.Checked)
				{
                    textBoxPermissionsPassword.Text = textBoxPermissionsConfirm.Text = Encryption.Decrypt(GetValue("PermissionsPW", ""));
				}
				else
				{
					textBoxPermissionsPassword.Text = textBoxPermissionsConfirm.Text = "";
				}
			}
			// ContainsKey covers the case where LoadResourceStrings failed before adding the main
			// tip.
			if (m_htToolTips.ContainsKey("ENCRYPTION_MAIN_TIP"))
			{
				textBoxHelp.Text = (string)m_htToolTips["ENCRYPTION_MAIN_TIP"];
			}
			// Runs once at the end to apply the enable and clear rules that the guarded handlers
			// skipped during loading.
			CheckboxMechanics();
			m_isLoading = false;
		}

		public override void LoadResourceStrings()
		{
			PushbuttonPub.log.Log("Tab.PDFEncryptionTab.LoadResourceSettings()", "Loading...");
			
			try
			{
				// The resource strings hold literal backslash-n pairs, and Replace turns each pair
				// into CRLF for the multiline help box. Hashtable.Add throws on a key already
				// present, so a second call fails at the first entry and is only logged. A missing
				// resource makes Replace throw on null, which leaves the earlier entries in place.
				m_htToolTips.Add("ENCRYPTION_MAIN_TIP", m_ResourceManager.GetString("ENCRYPTION_MAIN_TIP").Replace("\\n", "\r\n"));
				m_htToolTips.Add("ENCRYPTION_PROMPT_FOR_PASSWORD_TIP", m_ResourceManager.GetString("ENCRYPTION_PROMPT_FOR_PASSWORD_TIP").Replace("\\n", "\r\n"));
				m_htToolTips.Add("ENCRYPTION_OWNER_PASSWORD_TIP", m_ResourceManager.GetString("ENCRYPTION_OWNER_PASSWORD_TIP").Replace("\\n", "\r\n"));
				m_htToolTips.Add("ENCRYPTION_PERMISSIONS_PASSWORD_TIP", m_ResourceManager.GetString("ENCRYPTION_PERMISSIONS_PASSWORD_TIP").Replace("\\n", "\r\n"));
				m_htToolTips.Add("ENCRYPTION_EDIT_PERMISSIONS_TIP", m_ResourceManager.GetString("ENCRYPTION_EDIT_PERMISSIONS_TIP").Replace("\\n", "\r\n"));
				m_htToolTips.Add("ENCRYPTION_PRINTING_TIP", m_ResourceManager.GetString("ENCRYPTION_PRINTING_TIP").Replace("\\n", "\r\n"));
				m_htToolTips.Add("ENCRYPTION_ANNOTATIONS_TIP", m_ResourceManager.GetString("ENCRYPTION_ANNOTATIONS_TIP").Replace("\\n", "\r\n"));
				m_htToolTips.Add("ENCRYPTION_SIGN_TIP", m_ResourceManager.GetString("ENCRYPTION_SIGN_TIP").Replace("\\n", "\r\n"));
				m_htToolTips.Add("ENCRYPTION_ADJUST_TIP", m_ResourceManager.GetString("ENCRYPTION_ADJUST_TIP").Replace("\\n", "\r\n"));
				m_htToolTips.Add("ENCRYPTION_COPY_TIP", m_ResourceManager.GetString("ENCRYPTION_COPY_TIP").Replace("\\n", "\r\n"));
				m_htToolTips.Add("ENCRYPTION_ALL_OTHER_MODIFICATIONS_TIP", m_ResourceManager.GetString("ENCRYPTION_ALL_OTHER_MODIFICATIONS_TIP").Replace("\\n", "\r\n"));
				textBoxHelp.Text = (string)m_htToolTips["ENCRYPTION_MAIN_TIP"];
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("Tab.PDFEncryptionTab.LoadResourceStrings()", "Loading Resource Strings Failed", ex);
			}
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_pComponents != null)
            {
                m_pComponents.Dispose();
            }
            base.Dispose(disposing);
        }



        #region Component Designer generated code
        /// <summary>
        /// All four password boxes are limited to 15 characters and masked with '*'. The print
        /// quality list holds only "High" at index 0 and "Low" at index 1, and that index is what
        /// OnOk stores.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBoxPDFEncryption = new System.Windows.Forms.GroupBox();
            this.textBoxOwnerPassword = new Mirilix.Tab.PasswordTextBox();
            this.labelConfirmOwner = new System.Windows.Forms.Label();
            this.labelOwnerPassword = new System.Windows.Forms.Label();
            this.textBoxOwnerConfirm = new Mirilix.Tab.PasswordTextBox();
            this.checkBoxEnablePermissions = new System.Windows.Forms.CheckBox();
            this.checkBoxPrompt = new System.Windows.Forms.CheckBox();
            this.textBoxHelp = new System.Windows.Forms.TextBox();
            this.groupBoxEditPermissions = new System.Windows.Forms.GroupBox();
            this.textBoxPermissionsPassword = new Mirilix.Tab.PasswordTextBox();
            this.textBoxPermissionsConfirm = new Mirilix.Tab.PasswordTextBox();
            this.labelPermissionsConfirm = new System.Windows.Forms.Label();
            this.labelPermissionsPassword = new System.Windows.Forms.Label();
            this.checkBoxCopy = new System.Windows.Forms.CheckBox();
            this.checkBoxInsert = new System.Windows.Forms.CheckBox();
            this.checkBoxSign = new System.Windows.Forms.CheckBox();
            this.checkBoxAnnotations = new System.Windows.Forms.CheckBox();
            this.checkBoxModify = new System.Windows.Forms.CheckBox();
            this.comboBoxPrintQuality = new System.Windows.Forms.ComboBox();
            this.checkBoxEnablePrinting = new System.Windows.Forms.CheckBox();
            this.checkBoxEnableOwner = new System.Windows.Forms.CheckBox();
            this.groupBoxPDFEncryption.SuspendLayout();
            this.groupBoxEditPermissions.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxPDFEncryption
            // 
            this.groupBoxPDFEncryption.Controls.Add(this.textBoxOwnerPassword);
            this.groupBoxPDFEncryption.Controls.Add(this.labelConfirmOwner);
            this.groupBoxPDFEncryption.Controls.Add(this.labelOwnerPassword);
            this.groupBoxPDFEncryption.Controls.Add(this.textBoxOwnerConfirm);
            this.groupBoxPDFEncryption.Controls.Add(this.checkBoxEnablePermissions);
            this.groupBoxPDFEncryption.Controls.Add(this.checkBoxPrompt);
            this.groupBoxPDFEncryption.Controls.Add(this.textBoxHelp);
            this.groupBoxPDFEncryption.Controls.Add(this.groupBoxEditPermissions);
            this.groupBoxPDFEncryption.Controls.Add(this.checkBoxEnableOwner);
            this.groupBoxPDFEncryption.Location = new System.Drawing.Point(16, 16);
            this.groupBoxPDFEncryption.Name = "groupBoxPDFEncryption";
            this.groupBoxPDFEncryption.Size = new System.Drawing.Size(688, 448);
            this.groupBoxPDFEncryption.TabIndex = 15;
            this.groupBoxPDFEncryption.TabStop = false;
            this.groupBoxPDFEncryption.Text = "PDF Security";
            this.groupBoxPDFEncryption.MouseHover += new System.EventHandler(this.groupBoxPDFEncryption_MouseHover);
            // 
            // textBoxOwnerPassword
            // 
            this.textBoxOwnerPassword.Location = new System.Drawing.Point(176, 64);
            this.textBoxOwnerPassword.MaxLength = 15;
            this.textBoxOwnerPassword.Name = "textBoxOwnerPassword";
            this.textBoxOwnerPassword.PasswordChar = '*';
            this.textBoxOwnerPassword.Size = new System.Drawing.Size(72, 25);
            this.textBoxOwnerPassword.TabIndex = 1;
            this.textBoxOwnerPassword.Text = "";
            this.textBoxOwnerPassword.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxOwnerPassword_KeyPress);
            // 
            // labelConfirmOwner
            // 
            this.labelConfirmOwner.Location = new System.Drawing.Point(264, 64);
            this.labelConfirmOwner.Name = "labelConfirmOwner";
            this.labelConfirmOwner.Size = new System.Drawing.Size(64, 24);
            this.labelConfirmOwner.TabIndex = 6;
            this.labelConfirmOwner.Text = "Confirm:";
            this.labelConfirmOwner.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelOwnerPassword
            // 
            this.labelOwnerPassword.Location = new System.Drawing.Point(40, 64);
            this.labelOwnerPassword.Name = "labelOwnerPassword";
            this.labelOwnerPassword.Size = new System.Drawing.Size(128, 24);
            this.labelOwnerPassword.TabIndex = 5;
            this.labelOwnerPassword.Text = "Open Password:";
            this.labelOwnerPassword.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBoxOwnerConfirm
            // 
            this.textBoxOwnerConfirm.Location = new System.Drawing.Point(336, 64);
            this.textBoxOwnerConfirm.MaxLength = 15;
            this.textBoxOwnerConfirm.Name = "textBoxOwnerConfirm";
            this.textBoxOwnerConfirm.PasswordChar = '*';
            this.textBoxOwnerConfirm.Size = new System.Drawing.Size(72, 25);
            this.textBoxOwnerConfirm.TabIndex = 2;
            this.textBoxOwnerConfirm.Text = "";
            this.textBoxOwnerConfirm.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxOwnerConfirm_KeyPress);
            // 
            // checkBoxEnablePermissions
            // 
            this.checkBoxEnablePermissions.Location = new System.Drawing.Point(24, 104);
            this.checkBoxEnablePermissions.Name = "checkBoxEnablePermissions";
            this.checkBoxEnablePermissions.Size = new System.Drawing.Size(376, 24);
            this.checkBoxEnablePermissions.TabIndex = 3;
            this.checkBoxEnablePermissions.Text = "Enable Permissions to Limit Printing and Editing";
            this.checkBoxEnablePermissions.MouseMove += new System.Windows.Forms.MouseEventHandler(this.checkBoxPermissionsPassword_MouseMove);
            this.checkBoxEnablePermissions.CheckedChanged += new System.EventHandler(this.checkBoxEnablePermissions_CheckedChanged);
            // 
            // checkBoxPrompt
            // 
            this.checkBoxPrompt.Location = new System.Drawing.Point(24, 416);
            this.checkBoxPrompt.Name = "checkBoxPrompt";
            this.checkBoxPrompt.Size = new System.Drawing.Size(264, 24);
            this.checkBoxPrompt.TabIndex = 4;
            this.checkBoxPrompt.Text = "Prompt for Passwords at Creation";
            this.checkBoxPrompt.MouseMove += new System.Windows.Forms.MouseEventHandler(this.checkBoxPrompt_MouseMove);
            this.checkBoxPrompt.CheckedChanged += new System.EventHandler(this.checkBoxPrompt_CheckedChanged);
            // 
            // textBoxHelp
            // 
            this.textBoxHelp.AcceptsReturn = true;
            this.textBoxHelp.BackColor = System.Drawing.SystemColors.Control;
            this.textBoxHelp.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxHelp.Cursor = System.Windows.Forms.Cursors.Default;
            this.textBoxHelp.Location = new System.Drawing.Point(448, 32);
            this.textBoxHelp.Multiline = true;
            this.textBoxHelp.Name = "textBoxHelp";
            this.textBoxHelp.ReadOnly = true;
            this.textBoxHelp.Size = new System.Drawing.Size(224, 400);
            this.textBoxHelp.TabIndex = 8;
            this.textBoxHelp.TabStop = false;
            this.textBoxHelp.Text = "";
            this.textBoxHelp.MouseMove += new System.Windows.Forms.MouseEventHandler(this.textBoxHelp_MouseMove);
            // 
            // groupBoxEditPermissions
            // 
            this.groupBoxEditPermissions.Controls.Add(this.textBoxPermissionsPassword);
            this.groupBoxEditPermissions.Controls.Add(this.textBoxPermissionsConfirm);
            this.groupBoxEditPermissions.Controls.Add(this.labelPermissionsConfirm);
            this.groupBoxEditPermissions.Controls.Add(this.labelPermissionsPassword);
            this.groupBoxEditPermissions.Controls.Add(this.checkBoxCopy);
            this.groupBoxEditPermissions.Controls.Add(this.checkBoxInsert);
            this.groupBoxEditPermissions.Controls.Add(this.checkBoxSign);
            this.groupBoxEditPermissions.Controls.Add(this.checkBoxAnnotations);
            this.groupBoxEditPermissions.Controls.Add(this.checkBoxModify);
            this.groupBoxEditPermissions.Controls.Add(this.comboBoxPrintQuality);
            this.groupBoxEditPermissions.Controls.Add(this.checkBoxEnablePrinting);
            this.groupBoxEditPermissions.Location = new System.Drawing.Point(16, 136);
            this.groupBoxEditPermissions.Name = "groupBoxEditPermissions";
            this.groupBoxEditPermissions.Size = new System.Drawing.Size(416, 264);
            this.groupBoxEditPermissions.TabIndex = 6;
            this.groupBoxEditPermissions.TabStop = false;
            this.groupBoxEditPermissions.Text = "Set Permissions";
            this.groupBoxEditPermissions.MouseHover += new System.EventHandler(this.textBoxHelp_MouseHover);
            // 
            // textBoxPermissionsPassword
            // 
            this.textBoxPermissionsPassword.Location = new System.Drawing.Point(160, 224);
            this.textBoxPermissionsPassword.MaxLength = 15;
            this.textBoxPermissionsPassword.Name = "textBoxPermissionsPassword";
            this.textBoxPermissionsPassword.PasswordChar = '*';
            this.textBoxPermissionsPassword.Size = new System.Drawing.Size(72, 25);
            this.textBoxPermissionsPassword.TabIndex = 0;
            this.textBoxPermissionsPassword.Text = "";
            this.textBoxPermissionsPassword.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxPermissionsPassword_KeyPress);
            // 
            // textBoxPermissionsConfirm
            // 
            this.textBoxPermissionsConfirm.Location = new System.Drawing.Point(320, 224);
            this.textBoxPermissionsConfirm.MaxLength = 15;
            this.textBoxPermissionsConfirm.Name = "textBoxPermissionsConfirm";
            this.textBoxPermissionsConfirm.PasswordChar = '*';
            this.textBoxPermissionsConfirm.Size = new System.Drawing.Size(72, 25);
            this.textBoxPermissionsConfirm.TabIndex = 1;
            this.textBoxPermissionsConfirm.Text = "";
            this.textBoxPermissionsConfirm.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxPermissionsConfirm_KeyPress);
            // 
            // labelPermissionsConfirm
            // 
            this.labelPermissionsConfirm.Location = new System.Drawing.Point(248, 224);
            this.labelPermissionsConfirm.Name = "labelPermissionsConfirm";
            this.labelPermissionsConfirm.Size = new System.Drawing.Size(64, 24);
            this.labelPermissionsConfirm.TabIndex = 10;
            this.labelPermissionsConfirm.Text = "Confirm:";
            this.labelPermissionsConfirm.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelPermissionsPassword
            // 
            this.labelPermissionsPassword.Location = new System.Drawing.Point(16, 224);
            this.labelPermissionsPassword.Name = "labelPermissionsPassword";
            this.labelPermissionsPassword.Size = new System.Drawing.Size(136, 24);
            this.labelPermissionsPassword.TabIndex = 9;
            this.labelPermissionsPassword.Text = "Master Password:";
            this.labelPermissionsPassword.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.labelPermissionsPassword.MouseMove += new System.Windows.Forms.MouseEventHandler(this.labelPermissionsPassword_MouseMove);
            // 
            // checkBoxCopy
            // 
            this.checkBoxCopy.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxCopy.Location = new System.Drawing.Point(16, 64);
            this.checkBoxCopy.Name = "checkBoxCopy";
            this.checkBoxCopy.Size = new System.Drawing.Size(384, 24);
            this.checkBoxCopy.TabIndex = 4;
            this.checkBoxCopy.Text = "Allow Copying Text or Graphics";
            this.checkBoxCopy.MouseMove += new System.Windows.Forms.MouseEventHandler(this.checkBoxCopy_MouseMove);
            // 
            // checkBoxInsert
            // 
            this.checkBoxInsert.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxInsert.Location = new System.Drawing.Point(16, 160);
            this.checkBoxInsert.Name = "checkBoxInsert";
            this.checkBoxInsert.Size = new System.Drawing.Size(384, 24);
            this.checkBoxInsert.TabIndex = 7;
            this.checkBoxInsert.Text = "Allow Manipulating Pages, Creating Bookmarks";
            this.checkBoxInsert.MouseMove += new System.Windows.Forms.MouseEventHandler(this.checkBoxInsert_MouseMove);
            // 
            // checkBoxSign
            // 
            this.checkBoxSign.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxSign.Location = new System.Drawing.Point(16, 128);
            this.checkBoxSign.Name = "checkBoxSign";
            this.checkBoxSign.Size = new System.Drawing.Size(384, 24);
            this.checkBoxSign.TabIndex = 6;
            this.checkBoxSign.Text = "Allow Filling in Form Fields (Including Signatures)";
            this.checkBoxSign.MouseMove += new System.Windows.Forms.MouseEventHandler(this.checkBoxSign_MouseMove);
            // 
            // checkBoxAnnotations
            // 
            this.checkBoxAnnotations.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxAnnotations.Location = new System.Drawing.Point(16, 96);
            this.checkBoxAnnotations.Name = "checkBoxAnnotations";
            this.checkBoxAnnotations.Size = new System.Drawing.Size(384, 24);
            this.checkBoxAnnotations.TabIndex = 5;
            this.checkBoxAnnotations.Text = "Allow Creating Form Fields and Annotations";
            this.checkBoxAnnotations.MouseMove += new System.Windows.Forms.MouseEventHandler(this.checkBoxAnnotations_MouseMove);
            this.checkBoxAnnotations.CheckedChanged += new System.EventHandler(this.checkBoxAnnotations_CheckedChanged);
            // 
            // checkBoxModify
            // 
            this.checkBoxModify.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxModify.Location = new System.Drawing.Point(16, 192);
            this.checkBoxModify.Name = "checkBoxModify";
            this.checkBoxModify.Size = new System.Drawing.Size(384, 24);
            this.checkBoxModify.TabIndex = 8;
            this.checkBoxModify.Text = "Allow All Other Modifications";
            this.checkBoxModify.MouseMove += new System.Windows.Forms.MouseEventHandler(this.checkBoxModify_MouseMove);
            this.checkBoxModify.CheckedChanged += new System.EventHandler(this.checkBoxModify_CheckedChanged);
            // 
            // comboBoxPrintQuality
            // 
            this.comboBoxPrintQuality.Items.AddRange(new object[] {
                                                                      "High",
                                                                      "Low"});
            this.comboBoxPrintQuality.Location = new System.Drawing.Point(256, 32);
            this.comboBoxPrintQuality.Name = "comboBoxPrintQuality";
            this.comboBoxPrintQuality.Size = new System.Drawing.Size(136, 25);
            this.comboBoxPrintQuality.TabIndex = 3;
            // 
            // checkBoxEnablePrinting
            // 
            this.checkBoxEnablePrinting.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxEnablePrinting.Location = new System.Drawing.Point(16, 32);
            this.checkBoxEnablePrinting.Name = "checkBoxEnablePrinting";
            this.checkBoxEnablePrinting.Size = new System.Drawing.Size(232, 24);
            this.checkBoxEnablePrinting.TabIndex = 2;
            this.checkBoxEnablePrinting.Text = "Allow Printing:     Print Quality";
            this.checkBoxEnablePrinting.MouseMove += new System.Windows.Forms.MouseEventHandler(this.checkBoxEnablePrinting_MouseMove);
            this.checkBoxEnablePrinting.CheckedChanged += new System.EventHandler(this.checkBoxEnablePrinting_CheckedChanged);
            // 
            // checkBoxEnableOwner
            // 
            this.checkBoxEnableOwner.Location = new System.Drawing.Point(24, 32);
            this.checkBoxEnableOwner.Name = "checkBoxEnableOwner";
            this.checkBoxEnableOwner.Size = new System.Drawing.Size(352, 24);
            this.checkBoxEnableOwner.TabIndex = 0;
            this.checkBoxEnableOwner.Text = "Require Password to Open the Document";
            this.checkBoxEnableOwner.MouseHover += new System.EventHandler(this.checkBoxOwnerPassword_MouseHover);
            this.checkBoxEnableOwner.MouseMove += new System.Windows.Forms.MouseEventHandler(this.checkBoxOwnerPassword_MouseMove);
            this.checkBoxEnableOwner.CheckedChanged += new System.EventHandler(this.checkBoxEnableOwner_CheckedChanged);
            // 
            // PDFEncryptionTab
            // 
            this.Controls.Add(this.groupBoxPDFEncryption);
            this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "PDFEncryptionTab";
            this.Move += new System.EventHandler(this.PDFEncryptionTab_Move);
            this.groupBoxPDFEncryption.ResumeLayout(false);
            this.groupBoxEditPermissions.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion Public Methods

        #region Private Methods

		/// <summary>
		/// Reads one setting from HKCU, under the path in the plugin's "BrewRegPath" conversion
		/// setting plus "\Encryption". CreateSubKey opens the key or creates it when missing, so a
		/// missing key still reads as defaults. An absent value yields pDefault. The cast expects a
		/// string, which matches how SetValue writes every value.
		/// </summary>
		private string GetValue(string pName, string pDefault)
		{
			string sValue = "";
			RegistryKey rkUnder;
			string sRegedit = ((DataHash)m_oPlugin.GlobalConversionSettings).GetString("BrewRegPath");
			rkUnder = Registry.CurrentUser.CreateSubKey(sRegedit + @"\" + "Encryption");
			if (rkUnder != null)
			{
				object oValue = rkUnder.GetValue(pName, pDefault);
                if (oValue != null)
                {
                    sValue = (string) oValue;
                }
                else
                {
                    sValue = pDefault;
                }
                rkUnder.Close();
				return sValue;
			}
			else
			{
				return pDefault;
			}
			
		}

		/// <summary>
		/// Writes pName as a string value under the same key GetValue reads, creating the key when
		/// needed; the key is closed after each write, so every call opens it anew.
		/// </summary>
		private void SetValue(string pName, string pValue)
		{
			RegistryKey rkUnder;
			string sRegedit = ((DataHash)m_oPlugin.GlobalConversionSettings).GetString("BrewRegPath");
			rkUnder = Registry.CurrentUser.CreateSubKey(sRegedit + @"\" + "Encryption");
			if (rkUnder != null)
			{
				rkUnder.SetValue(pName, pValue);
				rkUnder.Close();
			}
		}


        /// <summary>
        /// Handles logic for disabling controls when user requests it.
        /// </summary>
		private void CheckboxMechanics()
		{
            // Prompting only applies when at least one protection is on, so the prompt box is
            // disabled otherwise; OnOk reads this Enabled state to decide whether passwords are
            // stored.
            if(!checkBoxEnableOwner.Checked && !checkBoxEnablePermissions.Checked)
            {
                checkBoxPrompt.Enabled = false;
            }
            else
            {
                checkBoxPrompt.Enabled = true;
            }

			// Each password pair is editable only when its protection is on and prompting is off.
			// In every other case its text is cleared, so no stale password reaches OnOk.
			if (checkBoxEnableOwner.Checked && !checkBoxPrompt.Checked)
			{
				textBoxOwnerConfirm.Enabled = textBoxOwnerPassword.Enabled = true;
			}
			else
			{
				textBoxOwnerConfirm.Text = textBoxOwnerPassword.Text = "";
				textBoxOwnerConfirm.Enabled = textBoxOwnerPassword.Enabled = false;
			}
			if (checkBoxEnablePermissions.Checked && !checkBoxPrompt.Checked)
			{
				textBoxPermissionsConfirm.Enabled = textBoxPermissionsPassword.Enabled = true;
			}
			else
			{
				textBoxPermissionsConfirm.Text = textBoxPermissionsPassword.Text = "";
				textBoxPermissionsConfirm.Enabled = textBoxPermissionsPassword.Enabled = false;
			}
			// The print quality list is usable only while printing is allowed.
			comboBoxPrintQuality.Enabled = checkBoxEnablePrinting.Checked;
			// Annotations must be set before Sign //
			if (checkBoxAnnotations.Checked)
			{
				// Checking annotations forces sign on and locks it; unchecking annotations only
				// unlocks sign and leaves it checked. Sign has no CheckedChanged handler, so this
				// assignment does not call back into this method.
				checkBoxSign.Checked = true;
				checkBoxSign.Enabled = false;
			}
			else
			{
				checkBoxSign.Enabled = true;
			}
		}
		#endregion Private Methods

		#region Event Handlers

		#region Reactions to Control Changes
		public override void OnOk(object sender, EventArgs e)
		{
			// The detailed permissions are written only when permissions are on. When they are
			// off, only the flag is cleared, and the older detail values stay in the registry for
			// the next load.
			if (checkBoxEnablePermissions.Checked)
			{
				SetValue("Permissions", "1");
				SetValue("EnablePrinting", checkBoxEnablePrinting.Checked ? "1" : "0");
				SetValue("PrintQuality", comboBoxPrintQuality.SelectedIndex.ToString());
				SetValue("Modify", checkBoxModify.Checked ? "1" : "0");
				SetValue("Annotations", checkBoxAnnotations.Checked ? "1" : "0");
				SetValue("Sign", checkBoxSign.Checked ? "1" : "0");
				SetValue("Insert", checkBoxInsert.Checked ? "1" : "0");
				SetValue("Copy", checkBoxCopy.Checked ? "1" : "0");
			}
			else
			{
				SetValue("Permissions", "0");
			}
			if (checkBoxEnableOwner.Checked)
			{
				SetValue("Owner", "1");
			}
			else
			{
				SetValue("Owner", "0");
			}
			// This branch runs only when prompting is off and the prompt box is enabled, which by
			// CheckboxMechanics means at least one protection is on; otherwise Prompt is stored as
			// "1". The single & evaluates both operands, with the same result as &&.
			if (!checkBoxPrompt.Checked & checkBoxPrompt.Enabled)
			{
				bool bPermissions = false;
				bool bOwner = false;
				string sOwnerPassword = "";
				string sPermissionsPassword = "";
				string sErrorMessage = null;

				// Each failing check marks which password needs re-entry, and later checks
				// overwrite sErrorMessage, so the dialog title shows the last failure found. For
				// example, an empty open password plus a mismatched master password flags both and
				// titles the dialog "Please confirm passwords".
				if (checkBoxEnableOwner.Checked)
				{
					if (textBoxOwnerPassword.Text.Length < 1)
					{
						bOwner = true;
						sOwnerPassword = textBoxOwnerPassword.Text;
						sErrorMessage = "Passwords must be one character or more";
					}
					else if (textBoxOwnerPassword.Text != textBoxOwnerConfirm.Text)
					{
						bOwner = true;
						sOwnerPassword = textBoxOwnerPassword.Text;
						sErrorMessage = "Please confirm passwords";
					}
				}
				if (checkBoxEnablePermissions.Checked)
				{
					if (textBoxPermissionsPassword.Text.Length < 1)
					{
						bPermissions = true;
						sPermissionsPassword = textBoxPermissionsPassword.Text;
						sErrorMessage = "Passwords must be one character or more";
					}
					else if (textBoxPermissionsPassword.Text != textBoxPermissionsConfirm.Text)
					{
						bPermissions = true;
						sPermissionsPassword = textBoxPermissionsPassword.Text;
						sErrorMessage = "Please confirm passwords";
					}
					else if (textBoxPermissionsPassword.Text == textBoxOwnerPassword.Text)
					{
						// When the open password is off, CheckboxMechanics has emptied its box, so
						// equality here would need an empty master password, which the length
						// check above already catches. This case therefore fires only when both
						// protections use the same text.
						bOwner = true;
						bPermissions = true;
						sOwnerPassword = textBoxOwnerPassword.Text;
						sPermissionsPassword = textBoxPermissionsPassword.Text;
						sErrorMessage = "Permissions Password Must Differ from Open Password";
					}
				}
				if (bOwner || bPermissions)
				{
                    // Display the password dialog.
					using EnterPassword foEnterPassword = new EnterPassword(bPermissions, bOwner, sPermissionsPassword, sOwnerPassword);
					// The dialog title carries the error text, and the dialog is shown modally
					// over the plugin's window handle through WinWrapper.
					foEnterPassword.Text = sErrorMessage;
					DialogResult foResult = foEnterPassword.ShowDialog(new WinWrapper(m_oPlugin.Hwnd));
					if (foResult == DialogResult.Cancel)
					{
						// Cancelling turns both protections off and clears both stored passwords,
						// then returns before Prompt is written, so Prompt keeps its previous
						// value.
						SetValue("Owner", "0");
						SetValue("Permissions", "0");
						SetValue("OwnerPW", "");
						SetValue("PermissionsPW", "");
						return;
					}
                    
                    // Take the recently fixed strings and save them.
					if (bOwner)
					{
						// The dialog's answers go into both boxes of each flagged pair and are
						// stored below without being checked again here.
						textBoxOwnerConfirm.Text = textBoxOwnerPassword.Text = foEnterPassword.OwnerPassword;
					}
					if (bPermissions)
					{
						textBoxPermissionsConfirm.Text = textBoxPermissionsPassword.Text = foEnterPassword.PermissionsPassword;	
					}
				}
				// Now reset the registry for the final time.
				SetValue("Prompt", "0");
				// A password is stored encrypted only for a protection that is on; a protection
				// that is off has its stored password emptied.
				if (checkBoxEnablePermissions.Checked)
				{
					SetValue("PermissionsPW", Encryption.Encrypt(textBoxPermissionsPassword.Text));
				}
				else
				{
					SetValue("PermissionsPW", "");
				}
				if (checkBoxEnableOwner.Checked)
				{
					SetValue("OwnerPW", Encryption.Encrypt(textBoxOwnerPassword.Text));
				}
				else
				{
					SetValue("OwnerPW", "");
				}
			}
			else
			{
				SetValue("Prompt", "1");
			}
		}
		#endregion Reactions to Control Changes

		#region Reactions to Events
		public override void OnSaveAsBegin(string pFileName)
		{
			// Only the first save of a sequence gets past this check, because the flag is cleared
			// at the end of this block.
			if (m_bShowPasswordDialog)
			{
				if (GetValue("Prompt", "1").Equals("1"))
				{

					// A non-PDF file returns before the flag is cleared, so the next PDF save in
					// the same sequence can still prompt. The extension is compared in lowercase,
					// so ".PDF" also matches.
					if (Path.GetExtension(pFileName).ToLower() != ".pdf")
					{
						return;
					}

					bool bPermissions = GetValue("Permissions", "0").Equals("1");
					bool bOwner = GetValue("Owner", "0").Equals("1");
					if (bPermissions || bOwner)
					{
						try
						{
							// Display the password dialog.
							using EnterPassword foEnterPassword = new EnterPassword(bPermissions, bOwner, "", "");
							DialogResult foResult = foEnterPassword.ShowDialog(new WinWrapper(m_oPlugin.Hwnd));
							// Cancel turns both protections off and stores that, so protection
							// stays off in the registry for later saves until it is turned on
							// again; the passwords already stored are left as they were.
							if (foResult == DialogResult.Cancel)
							{
								bPermissions = false;
								bOwner = false;
							}

							// Take the recently fixed strings and save them.
							if (bPermissions)
							{
								SetValue("PermissionsPW", Encryption.Encrypt(foEnterPassword.PermissionsPassword));
								SetValue("Permissions", "1");
							}
							else
							{
								SetValue("Permissions", "0");
							}
							if (bOwner)
							{
								SetValue("OwnerPW", Encryption.Encrypt(foEnterPassword.OwnerPassword));
								SetValue("Owner", "1");
							}
							else
							{
								SetValue("Owner", "0");
							}
						}
						catch (Exception ex)
						{
							// A failure in the dialog or in the registry writes is only logged,
							// and the flag below is still cleared.
							PushbuttonPub.log.Err("Tab.PDFEncryptTab.OnAddPage()", null, ex);
						}
					}
				}
                // Reset the flag for this sequence of AddPage -> SaveAs hook //
				m_bShowPasswordDialog = false;
			}
		}
		/// <summary>
		/// Outside a batch, each save ends by re-arming the dialog, so every single save can
		/// prompt; inside a batch the flag stays false until OnBatchEnd.
		/// </summary>
		public override void OnSaveAsEnd(string pPdfFileName)
		{
            // Make sure we prompt in a batch if no one calls OnBatchEnd //
			if (!m_isBatching)
			{
				m_bShowPasswordDialog = true;
			}
		}
		public override void OnBatchBegin()
		{
			m_isBatching = true;
		}
		public override void OnBatchEnd()
		{
			m_isBatching = false;
            // Once we think we are done batching, reset for another batch //
			m_bShowPasswordDialog = true;
		}
		#endregion Reactions to Events

		#region Delegates
		
		private void checkBoxEnablePermissions_CheckedChanged(object sender, System.EventArgs e)
		{
			// The edit group's Enabled state follows this checkbox; during loading, LoadSettings
			// sets it instead.
			if (!m_isLoading)
			{
				if (checkBoxEnablePermissions.Checked)
				{
					groupBoxEditPermissions.Enabled = true;
				}
				else
				{
					groupBoxEditPermissions.Enabled = false;
				}
				CheckboxMechanics();
			}
		}
		
        private void checkBoxAnnotations_CheckedChanged(object sender, System.EventArgs e)
		{
			// Not guarded by m_isLoading, so this also runs while LoadSettings sets the annotation
			// box.
			CheckboxMechanics();
			return;
		}
		
        private void checkBoxPrompt_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!m_isLoading)
			{
				CheckboxMechanics();
			}
		}
		
        private void checkBoxEnableOwner_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!m_isLoading)
			{
				CheckboxMechanics();
			}
		}
		
        private void checkBoxEnablePrinting_CheckedChanged(object sender, System.EventArgs e)
		{
			CheckboxMechanics();
		}
		
        private void checkBoxModify_CheckedChanged(object sender, System.EventArgs e)
		{
			// Also unguarded during loading; CheckboxMechanics has no rule for this box, so the
			// call only reapplies the other rules.
			CheckboxMechanics();
		}
		
		
		private void groupBoxPDFEncryption_MouseHover(object sender, System.EventArgs e)
		{
			try
			{
				// Hashtable returns null for a missing key, so an absent tip shows an empty help
				// box instead of throwing; the same holds for each tip handler below.
				textBoxHelp.Text = (string)m_htToolTips["ENCRYPTION_MAIN_TIP"];
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("Tab.PDFEncryptTab.groupBoxPDFEncryption_MouseHover()", null, ex);
			}
		}
		
		
        private void textBoxHelp_MouseHover(object sender, System.EventArgs e)
        {
			return;
        }
		

		private void checkBoxOwnerPassword_MouseHover(object sender, System.EventArgs e)
		{
			try
			{
				// Hover and move over the open password checkbox both show this same tip.
				textBoxHelp.Text = (string)m_htToolTips["ENCRYPTION_OWNER_PASSWORD_TIP"];
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("Tab.PDFEncryptTab.checkBoxOwnerPassword_MouseHover()", null, ex);
			}
		}
		
		
		private void checkBoxOwnerPassword_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				textBoxHelp.Text = (string)m_htToolTips["ENCRYPTION_OWNER_PASSWORD_TIP"];
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("Tab.PDFEncryptTab.checkBoxOwnerPassword_MouseMove()", null, ex);
			}
		}
		
		
		private void checkBoxEnablePrinting_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				textBoxHelp.Text = (string)m_htToolTips["ENCRYPTION_PRINTING_TIP"];
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("Tab.PDFEncryptTab.checkBoxEnablePrinting_MouseMove()", null, ex);
			}
		}
		
		
		private void checkBoxAnnotations_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				textBoxHelp.Text = (string)m_htToolTips["ENCRYPTION_ANNOTATIONS_TIP"];
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("Tab.PDFEncryptTab.checkBoxAnnotations_MouseMove()", null, ex);
			}
		}
		
		
		private void checkBoxSign_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				textBoxHelp.Text = (string)m_htToolTips["ENCRYPTION_SIGN_TIP"];
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("Tab.PDFEncryptTab.checkBoxSign_MouseMove()", null, ex);
			}
		}
		
		
		private void checkBoxInsert_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				// The insert box shows the tip stored under the adjust key.
				textBoxHelp.Text = (string)m_htToolTips["ENCRYPTION_ADJUST_TIP"];
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("Tab.PDFEncryptTab.checkBoxInsert_MouseMove()", null, ex);
			}
		}
		
		
		private void checkBoxCopy_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				textBoxHelp.Text = (string)m_htToolTips["ENCRYPTION_COPY_TIP"];
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("Tab.PDFEncryptTab.checkBoxCopy_MouseMove()", null, ex);
			}
		}
		
		
		private void checkBoxModify_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				textBoxHelp.Text = (string)m_htToolTips["ENCRYPTION_ALL_OTHER_MODIFICATIONS_TIP"];
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("Tab.PDFEncryptTab.checkBoxAllOtherModifications_MouseMove()", null, ex);
			}
		}
		
		
		private void checkBoxPrompt_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				textBoxHelp.Text = (string)m_htToolTips["ENCRYPTION_PROMPT_FOR_PASSWORD_TIP"];
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("Tab.PDFEncryptTab.checkBoxPrompt_MouseMove()", null, ex);
			}
		}


        private void textBoxHelp_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                textBoxHelp.Text = (string)m_htToolTips["ENCRYPTION_MAIN_TIP"];
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("Tab.PDFEncryptTab.textBoxHelp_MouseMove()", null, ex);
            }
        }


		private void textBoxOwnerPassword_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Allow backspace and block wrong ASCII characters //
			if (e.KeyChar == (char)8)
			{
				e.Handled = false;
			}
			else if ((e.KeyChar < (char)32) || (e.KeyChar > (char)128))
			{
				// Blocks control characters below 32, such as Enter (13), and characters above
				// 128; code 128 itself and everything from 32 to 127 pass through.
				e.Handled = true;
			}

			// Runs on every key press, including blocked keys and backspace, so any edit to the
			// password forces the confirm box to be typed again.
			textBoxOwnerConfirm.Text = "";
		}
		
		
		private void textBoxOwnerConfirm_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Allow backspace and block wrong ASCII characters //
			if (e.KeyChar == (char)8)
			{
				e.Handled = false;
			}
			else if ((e.KeyChar < (char)32) || (e.KeyChar > (char)128))
			{
				e.Handled = true;
			}
		}
		
		
		private void textBoxPermissionsPassword_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Allow backspace and block wrong ASCII characters //
			if (e.KeyChar == (char)8)
			{
				e.Handled = false;
			}
			else if ((e.KeyChar < (char)32) || (e.KeyChar > (char)128))
			{
				e.Handled = true;
			}

			// Same rule as for the open password: any key pressed in the master password box
			// empties its confirm box.
			textBoxPermissionsConfirm.Text = "";
		}
		
		
		private void textBoxPermissionsConfirm_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Allow backspace and block wrong ASCII characters //
			if (e.KeyChar == (char)8)
			{
				e.Handled = false;
			}
			else if ((e.KeyChar < (char)32) || (e.KeyChar > (char)128))
			{
				e.Handled = true;
			}
		}


        private void checkBoxPermissionsPassword_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				// Shows the permissions password tip when the pointer moves over the permissions
				// checkbox.
				textBoxHelp.Text = (string)m_htToolTips["ENCRYPTION_PERMISSIONS_PASSWORD_TIP"];
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("Tab.PDFEncryptTab.checkBoxPermissionsPassword_MouseMove()", null, ex);
			}
		}

        private void PDFEncryptionTab_Move(object sender, EventArgs e)
        {
			try
			{
				// Moving the tab resets the help box to the main tip.
				textBoxHelp.Text = (string)m_htToolTips["ENCRYPTION_MAIN_TIP"];
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("Tab.PDFEncryptTab.checkBoxPermissionsPassword_MouseMove()", null, ex);
			}
		}
		
		private void labelPermissionsPassword_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				// The master password label shows the edit permissions tip, not the permissions
				// password tip that the permissions checkbox uses.
				textBoxHelp.Text = (string)m_htToolTips["ENCRYPTION_EDIT_PERMISSIONS_TIP"];
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("Tab.PDFEncryptTab.groupBoxEditPermissions_MouseHover()", null, ex);
			}
        }



        #endregion Delegates

        #endregion Event Handlers
    }
}
