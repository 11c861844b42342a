/*
 * Edits PDF password and permission settings in a tab and stores them as string values under an
 * Encryption registry subkey, or reads them from a per-document string array when loading from a
 * file. LoadSettingsFromFile fills the controls while m_bLoading silences the checkbox handlers,
 * then UpdateLogic works out which controls are enabled. SaveSettings checks the typed passwords,
 * looping through an EnterPassword dialog until they pass or the user cancels, encrypts them with
 * BBEncryption, and writes every flag to the registry and to a key-divider-value list that goes to
 * the active document for one plugin name. The save-as and batch callbacks share m_bSaveAsReady,
 * so the prompt-at-creation dialog appears at most once per save, or once per batch.
 */
namespace Mirilix.Tab
{
	using Mirilix.Core.Utilities;
	using Mirilix.Core.Utilities.Cryptography;
	using Mirilix.Plugin.Localization;
	using SelviDex;
	using SelviDex.GUI;

	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.IO;
	using System.Windows.Forms;

	using PushbuttonPub = SelviDex.PushbuttonPub;

	public class PDFSecurity2Tab : ATabin
	{
		/// <summary>
		/// Positions in comboBoxAllowChanges. SaveSettings turns each position into permission
		/// flags, and LoadSettingsFromFile turns the flags back into these same positions, so the
		/// item order added in InitializeComponent must match them.
		/// </summary>
		const int CHANGE_INDEX_FORMS_INCLUDE_SIGNING = 0;
		const int CHANGE_INDEX_FORMS_AND_COMMENTING = 1;
		const int CHANGE_INDEX_DOCUMENT_ASSEMBLY = 2;
		const int CHANGE_INDEX_ALL_OTHER_MODIFICATIONS = 3;
		/// <summary>
		/// Separates key from value in each entry of the settings array, e.g. "Copy %% 1".
		/// GetSetting skips it with a literal 4, so a divider of another length needs that offset
		/// changed too.
		/// </summary>
		const string ENCRIPTION_KEY_VALUE_DIVIDER = " %% ";

		/// <summary>
		/// True while LoadSettingsFromFile sets the controls, so the CheckedChanged handlers skip
		/// UpdateLogic until the whole state is in place.
		/// </summary>
		private bool m_bLoading = false;
		/// <summary>
		/// Cleared once OnSaveAsBegin has handled a save. OnSaveAsEnd sets it again outside a batch
		/// and OnBatchEnd sets it after a batch, so a batch prompts at most once.
		/// </summary>
		private bool m_bSaveAsReady;
		private bool m_bBatch;
		/// <summary>
		/// True while the open-password boxes show asterisks for a stored password rather than
		/// typed text. SaveSettings then skips checking that password and reuses the stored
		/// encrypted value.
		/// </summary>
		private bool m_bOpenPwCached;
		private bool m_bMasterPwCached;
		/// <summary>
		/// Track a press on a box showing stored-password asterisks. The mouse-up handler selects
		/// all of its text if the pointer stayed within four pixels and nothing was selected.
		/// </summary>
		private PasswordTextBox m_oSelectAllTextBox;
		private Point m_oSelectAllMousePos;
		private bool m_bAllowSelectionAll;
		/// <summary>
		/// Key-divider-value entries read from a file. While this is non-null and non-empty,
		/// GetSetting reads from it instead of the registry, but SetSetting still writes to the
		/// registry.
		/// </summary>
		private string[] m_aSecuritySettingsArr;

		private IContainer components;
		private GroupBox groupBoxPDFSecurity;
		private PasswordTextBox textBoxMasterPassword2;
		private PasswordTextBox textBoxMasterPassword1;
		private PasswordTextBox textBoxOpenPassword2;
		private PasswordTextBox textBoxOpenPassword1;
		private Label labelConfirm2;
		private Label labelMasterPassword;
		private CheckBox checkBoxRequireOpenPassword;
		private CheckBox checkBoxEnablePermissions;
		private Label labelOpenPassword;
		private Label labelConfirmOpen;
		private GroupBox groupBoxSetPermissions;
		private ComboBox comboBoxAllowChanges;
		private CheckBox checkBoxAllowChanges;
		private CheckBox checkBoxCopyForAccess;
		private ComboBox comboBoxPrintQuality;
		private CheckBox checkBoxCopy;
		private CheckBox checkBoxAllowPrinting;
		private CheckBox checkBoxPromptAtCreation;

		/// <summary>
		/// Builds and localizes the controls, then sets m_bSaveAsReady true so the first save-as
		/// can prompt. The cache and selection fields start cleared.
		/// </summary>
		public PDFSecurity2Tab()
		{
			this.InitializeComponent();
			this.LocalizeTextContent();
			this.HelpContextID = 480;
			this.m_bLoading = false;
			this.m_bSaveAsReady = true;
			this.m_bBatch = false;
			this.m_bOpenPwCached = false;
			this.m_bMasterPwCached = false;
			this.m_oSelectAllTextBox = null;
			this.m_oSelectAllMousePos = Point.Empty;
			this.m_bAllowSelectionAll = false;
		}

		/// <summary>
		/// Replaces the designer's resource texts and combo item strings with translated ones by
		/// position. The item order must stay as the CHANGE_INDEX constants and the print-quality
		/// indexes expect.
		/// </summary>
		private void LocalizeTextContent()
		{
			// Tab captions
			this.Caption = CoreLoc.Translated.Caption_PDFSecurity2Tab;

			// Child controls
			this.checkBoxAllowChanges.Text = CoreLoc.Translated.CheckBoxAllowChanges;
			this.checkBoxAllowPrinting.Text = CoreLoc.Translated.CheckBoxAllowPrinting;
			this.checkBoxCopy.Text = CoreLoc.Translated.CheckBoxCopy;
			this.checkBoxCopyForAccess.Text = CoreLoc.Translated.CheckBoxCopyForAccess;
			this.checkBoxEnablePermissions.Text = CoreLoc.Translated.CheckBoxEnablePermissions;
			this.checkBoxPromptAtCreation.Text = CoreLoc.Translated.CheckBoxPromptAtCreation;
			this.checkBoxRequireOpenPassword.Text = CoreLoc.Translated.CheckBoxRequireOpenPassword;
			this.comboBoxAllowChanges.Items[0] = CoreLoc.Translated.ComboBoxAllowChangesItems;
			this.comboBoxAllowChanges.Items[1] = CoreLoc.Translated.ComboBoxAllowChangesItems1;
			this.comboBoxAllowChanges.Items[2] = CoreLoc.Translated.ComboBoxAllowChangesItems2;
			this.comboBoxAllowChanges.Items[3] = CoreLoc.Translated.ComboBoxAllowChangesItems3;
			this.comboBoxPrintQuality.Items[0] = CoreLoc.Translated.ComboBoxPrintQualityItems;
			this.comboBoxPrintQuality.Items[1] = CoreLoc.Translated.ComboBoxPrintQualityItems1;
			this.groupBoxPDFSecurity.Text = CoreLoc.Translated.GroupBoxPDFSecurity;
			this.groupBoxSetPermissions.Text = CoreLoc.Translated.GroupBoxSetPermissions;
			this.labelConfirm2.Text = CoreLoc.Translated.LabelConfirmOpen;
			this.labelConfirmOpen.Text = CoreLoc.Translated.LabelConfirmOpen;
			this.labelMasterPassword.Text = CoreLoc.Translated.LabelMasterPassword;
			this.labelOpenPassword.Text = CoreLoc.Translated.LabelOpenPassword;
		}

		/// <summary>
		/// The settings that we want persisted.
		/// </summary>
		public override void LoadSettings()
		{
			// An empty path leaves m_aSecuritySettingsArr null, so every GetSetting below reads
			// from the registry.
			LoadSettingsFromFile(string.Empty);
		}

		public override void LoadSettingsFromFile(string pathName)
		{
			// Cleared first so entries from an earlier file load never mix into a registry load.
			m_aSecuritySettingsArr = null;
			if (!string.IsNullOrEmpty(pathName))
			{
				// The returned entries are expected in the same key-divider-value form that
				// SaveSettings builds.
				m_aSecuritySettingsArr = m_oPlugin.GetActiveDoc().GetNativeDataFromFile("Encryption", pathName);
			}

			// Set before any control changes, so the CheckedChanged handlers do nothing until
			// UpdateLogic runs once at the end.
			this.m_bLoading = true;
			m_bOpenPwCached = false;
			m_bMasterPwCached = false;

			bool bOwnerPWExists = this.GetSetting("Owner", false);
			bool bPermissionPWExists = this.GetSetting("Permissions", false);
			bool bPromptAndForget = this.GetSetting("Prompt", false);
			bool bEnablePrintingPermission = this.GetSetting("EnablePrinting", true);
			// int.Parse throws on a non-numeric value. The result becomes comboBoxPrintQuality's
			// SelectedIndex below, so it must be a position in that two-item list.
			int iPrintQuality = int.Parse(this.GetSetting("PrintQuality", "1"));
			bool bModify = this.GetSetting("Modify", true);
			bool bAnnotations = this.GetSetting("Annotations", true);
			bool bSign = this.GetSetting("Sign", true);
			bool bInsert = this.GetSetting("Insert", false);
			bool bCopy = this.GetSetting("Copy", true);
			bool bCopyForAccess = this.GetSetting("CopyForAccess", true);

			this.checkBoxRequireOpenPassword.Checked = bOwnerPWExists;
			this.checkBoxEnablePermissions.Checked = bPermissionPWExists;

			// Can't Have Copy Without Copy for Access
			this.checkBoxCopy.Checked = false;
			this.checkBoxCopyForAccess.Checked = false;

			// Inner Logic nightmare.
			if (bPromptAndForget)
			{
				// Prompt mode keeps no passwords in the tab, so both pairs of boxes are emptied
				// and disabled. UpdateLogic keeps them that way while the prompt box stays
				// checked.
				this.checkBoxPromptAtCreation.Checked = true;

				this.textBoxOpenPassword1.Text = this.textBoxOpenPassword2.Text = "";
				this.textBoxMasterPassword1.Text = this.textBoxMasterPassword2.Text = "";
				this.textBoxOpenPassword1.Enabled = this.textBoxOpenPassword2.Enabled = false;
				this.textBoxMasterPassword1.Enabled = this.textBoxMasterPassword2.Enabled = false;
			}
			else
			{
				this.checkBoxPromptAtCreation.Checked = false;

				if (bOwnerPWExists)
				{
					// The box shows eight asterisks instead of the stored password. The cached
					// flag tells SaveSettings to keep the stored encrypted value unless the user
					// types over it.
					this.m_bOpenPwCached = true;
					this.textBoxOpenPassword1.Text = this.textBoxOpenPassword2.Text = "********";
				}
				else
				{
					this.textBoxOpenPassword1.Text = this.textBoxOpenPassword2.Text = "";
				}
				if (bPermissionPWExists)
				{
					this.m_bMasterPwCached = true;
					this.textBoxMasterPassword1.Text = this.textBoxMasterPassword2.Text = "********";
				}
				else
				{
					this.textBoxMasterPassword1.Text = this.textBoxMasterPassword2.Text = "";
				}
			}

			if (bEnablePrintingPermission)
			{
				this.checkBoxAllowPrinting.Checked = true;

				this.comboBoxPrintQuality.SelectedIndex = iPrintQuality;
			}
			else
			{
				this.checkBoxAllowPrinting.Checked = false;
				this.comboBoxPrintQuality.SelectedIndex = 0;
			}

			// Copy implies copy for access, matching the checkbox handlers. With copy off, copy
			// for access follows its own flag. Otherwise both stay cleared from above.
			if (bCopy)
			{
				this.checkBoxCopy.Checked = true;
				this.checkBoxCopyForAccess.Checked = true;
			}
			else if (bCopyForAccess)
			{
				this.checkBoxCopyForAccess.Checked = true;
			}

			// The four change flags collapse into one combo choice, tested from the broadest. E.g.
			// Modify false and Annotations true picks index 1. Stored Sign and Insert both true
			// reads back as index 0, because Sign is tested first.
			if (bModify)
			{
				this.checkBoxAllowChanges.Checked = true;
				this.comboBoxAllowChanges.SelectedIndex = 3;
			}
			else if (bAnnotations)
			{
				this.checkBoxAllowChanges.Checked = true;
				this.comboBoxAllowChanges.SelectedIndex = 1;
			}
			else if (bSign)
			{
				this.checkBoxAllowChanges.Checked = true;
				this.comboBoxAllowChanges.SelectedIndex = 0;
			}
			else if (bInsert)
			{
				this.checkBoxAllowChanges.Checked = true;
				this.comboBoxAllowChanges.SelectedIndex = 2;
			}
			else
			{
				// With no changes allowed the combo still shows index 3, so ticking the box later
				// starts there. UpdateLogic disables the combo until then.
				this.checkBoxAllowChanges.Checked = false;
				this.comboBoxAllowChanges.SelectedIndex = 3;
			}

			// This one pass can still clear the asterisk text and the cached flags, when prompt
			// mode is on or a password checkbox is unchecked.
			this.UpdateLogic();
			this.m_bLoading = false;
		}

		/// <summary>
		/// Works out enabled states from the checkboxes. Turning prompt-at-creation on, or
		/// unticking a password requirement, empties that pair of boxes and drops its cached flag,
		/// so a later save treats that password as new input.
		/// </summary>
		private void UpdateLogic()
		{
			// Tab logic

			//Can't prompt at start if nothing would be prompted at start.
			this.checkBoxPromptAtCreation.Enabled = (this.checkBoxRequireOpenPassword.Checked ||
													this.checkBoxEnablePermissions.Checked);

			// A disabled prompt box must not stay checked; otherwise SaveSettings would store
			// Prompt as 1 with no password required.
			if (!this.checkBoxPromptAtCreation.Enabled)
			{
				this.checkBoxPromptAtCreation.Checked = false;
			}

			//Set PW's based on 'prompt to enter', required stuffs
			if (this.checkBoxRequireOpenPassword.Checked && !this.checkBoxPromptAtCreation.Checked)
			{
				this.textBoxOpenPassword1.Enabled = this.textBoxOpenPassword2.Enabled = true;
			}
			else
			{
				this.textBoxOpenPassword1.Text = this.textBoxOpenPassword2.Text = "";
				this.textBoxOpenPassword1.Enabled = this.textBoxOpenPassword2.Enabled = false;
				m_bOpenPwCached = false;
			}

			if (this.checkBoxEnablePermissions.Checked && !this.checkBoxPromptAtCreation.Checked)
			{
				this.textBoxMasterPassword1.Enabled = this.textBoxMasterPassword2.Enabled = true;
			}
			else
			{
				this.textBoxMasterPassword1.Text = this.textBoxMasterPassword2.Text = "";
				this.textBoxMasterPassword1.Enabled = this.textBoxMasterPassword2.Enabled = false;
				m_bMasterPwCached = false;
			}

			// The whole permissions group depends on the permissions-password checkbox. Each combo
			// depends only on its own checkbox.
			this.groupBoxSetPermissions.Enabled = this.checkBoxEnablePermissions.Checked;
			this.comboBoxPrintQuality.Enabled = this.checkBoxAllowPrinting.Checked;
			this.comboBoxAllowChanges.Enabled = this.checkBoxAllowChanges.Checked;
		}

		public override void OnOk(object sender, EventArgs e)
		{
			this.SaveSettings(); // All we really want to do is save the settings to the internal config.
		}

		/// <summary>
		/// Before the tab is closed.
		/// </summary>
		public override void SaveSettings()
		{
			// Collects the key-divider-value entries for the document. Password entries are added
			// only in some cases, but every flag entry below is always added.
			ArrayList oSettingsArr = new ArrayList();

			// In prompt mode, or with neither password required, this block writes no password
			// entries and leaves any stored encrypted values in the registry as they are.
			if (!this.checkBoxPromptAtCreation.Checked)
			{
				if (this.checkBoxEnablePermissions.Checked || this.checkBoxRequireOpenPassword.Checked)
				{
					bool bOwnerDiff = false;
					bool bPermissionDiff = false;
					string ownerPW = "";
					string permissionPW = "";
					string errorMessage = null;

					// Repeats until the checks pass. Each failure opens EnterPassword for the
					// failing password or passwords, copies what it returns into both boxes of
					// that pair, and checks again.
					bool bLoop = false;
					while (!bLoop)
					{
						bOwnerDiff = false;
						bPermissionDiff = false;

						// A requirement of PDF tools is that owner and permissions passwords differ when both are present.	
						if (!m_bOpenPwCached && this.checkBoxRequireOpenPassword.Checked)
						{
							// An empty open password fails first. The confirm box is compared only
							// when the first box has text.
							if (textBoxOpenPassword1.Text.Length < 1)
							{
								bOwnerDiff = true;
								ownerPW = textBoxOpenPassword1.Text;
								errorMessage = CoreLoc.Translated.ErrTitlePasswordMustBeOneCharacterOrMore;
							}
							else if (textBoxOpenPassword1.Text != textBoxOpenPassword2.Text)
							{
								bOwnerDiff = true;
								ownerPW = textBoxOpenPassword1.Text;
								errorMessage = CoreLoc.Translated.ErrTitlePleaseConfirmPasswords;
							}
						}
						// The permissions checks run after the open checks and can overwrite
						// errorMessage, so when both fail the dialog title shows the permissions
						// error.
						if (!m_bMasterPwCached && this.checkBoxEnablePermissions.Checked)
						{
							if (textBoxMasterPassword1.Text.Length < 1)
							{
								bPermissionDiff = true;
								permissionPW = textBoxMasterPassword1.Text;
								errorMessage = CoreLoc.Translated.ErrTitlePasswordMustBeOneCharacterOrMore;
							}
							else if (textBoxMasterPassword1.Text == textBoxOpenPassword1.Text)
							{
								// Equal passwords mark both as failing, e.g. open "abc" and
								// permissions "abc" asks for both again. When the open password is
								// not required, UpdateLogic has emptied its box, and an empty
								// permissions password is already caught by the length check.
								bOwnerDiff = true;
								bPermissionDiff = true;
								ownerPW = textBoxOpenPassword1.Text;
								permissionPW = textBoxMasterPassword1.Text;
								errorMessage = CoreLoc.Translated.ErrTitlePasswordsMustDiffer;
							}
							else if (textBoxMasterPassword1.Text != textBoxMasterPassword2.Text)
							{
								bPermissionDiff = true;
								permissionPW = textBoxMasterPassword1.Text;
								errorMessage = CoreLoc.Translated.ErrTitlePleaseConfirmPasswords;
							}
						}

						if (!bOwnerDiff && !bPermissionDiff)
						{
							bLoop = true;
						}
						else
						{
							using EnterPassword epw = new EnterPassword(bPermissionDiff, bOwnerDiff, permissionPW, ownerPW, false);
							// The dialog title carries the last error message set in this pass.
							epw.Text = errorMessage;
							DialogResult result = epw.ShowDialog(new WinWrapper(this.m_oPlugin.Hwnd));
							if (result == DialogResult.Cancel)
							{
								// Cancel clears the host form's DialogResult so the OK press does
								// not close the form, and returns before any setting is written.
								FindForm().DialogResult = DialogResult.None;
								return;
							}

							if (bOwnerDiff)
							{
								textBoxOpenPassword1.Text = textBoxOpenPassword2.Text = epw.OwnerPassword;
							}
							if (bPermissionDiff)
							{
								textBoxMasterPassword1.Text = textBoxMasterPassword2.Text = epw.PermissionsPassword;
							}
						}
					}

					// A cached permissions password is copied from the registry into the entries
					// unchanged. A new one is encrypted for the registry and again for the entry.
					if (!m_bMasterPwCached)
					{
						if (this.checkBoxEnablePermissions.Checked)
						{
							this.SetSetting("PermissionsPW", BBEncryption.Encrypt(textBoxMasterPassword1.Text));
							oSettingsArr.Add("PermissionsPW" + ENCRIPTION_KEY_VALUE_DIVIDER + BBEncryption.Encrypt(textBoxMasterPassword1.Text));
						}
						else
						{
							// Reached only when the open password is required and permissions are
							// not, so the stored permissions value is blanked.
							this.SetSetting("PermissionsPW", "");
							oSettingsArr.Add("PermissionsPW" + ENCRIPTION_KEY_VALUE_DIVIDER);
						}
					}
					else
					{
						oSettingsArr.Add("PermissionsPW" + ENCRIPTION_KEY_VALUE_DIVIDER + this.GetSetting("PermissionsPW", ""));
					}

					if (!m_bOpenPwCached)
					{
						if (this.checkBoxRequireOpenPassword.Checked)
						{
							this.SetSetting("OwnerPW", BBEncryption.Encrypt(textBoxOpenPassword1.Text));
							oSettingsArr.Add("OwnerPW" + ENCRIPTION_KEY_VALUE_DIVIDER + BBEncryption.Encrypt(textBoxOpenPassword1.Text));
						}
						else
						{
							this.SetSetting("OwnerPW", "");
							oSettingsArr.Add("OwnerPW" + ENCRIPTION_KEY_VALUE_DIVIDER);
						}
					}
					else
					{
						oSettingsArr.Add("OwnerPW" + ENCRIPTION_KEY_VALUE_DIVIDER + this.GetSetting("OwnerPW", ""));
					}
				}
			}
			// These flags are written even when the password block was skipped. Prompt,
			// Permissions and Owner are what OnSaveAsBegin and the next load read.
			this.SetSetting("Prompt", checkBoxPromptAtCreation.Checked);
			this.SetSetting("Permissions", this.checkBoxEnablePermissions.Checked);
			this.SetSetting("Owner", this.checkBoxRequireOpenPassword.Checked);
			// Boolean entries use "1" and "0", the form that GetSetting(bool) decodes, where any
			// value other than "0" reads as true.
			oSettingsArr.Add("Prompt" + ENCRIPTION_KEY_VALUE_DIVIDER + (checkBoxPromptAtCreation.Checked ? "1" : "0"));
			oSettingsArr.Add("Permissions" + ENCRIPTION_KEY_VALUE_DIVIDER + (checkBoxEnablePermissions.Checked ? "1" : "0"));
			oSettingsArr.Add("Owner" + ENCRIPTION_KEY_VALUE_DIVIDER + (checkBoxRequireOpenPassword.Checked ? "1" : "0"));

			// Determine state of password security methods

			bool enablePrinting = false;
			int printQuality = 0;
			bool modify = false;
			bool annotations = false;
			bool sign = false;
			bool insert = false;
			bool copy = false;
			bool copyforaccess = false;
			// Copy implies copy for access here too, whatever the checkbox handlers did.
			if (this.checkBoxCopy.Checked)
			{
				copy = true;
				copyforaccess = true;
			}
			if (this.checkBoxCopyForAccess.Checked)
			{
				copyforaccess = true;
			}
			// Each combo choice sets a fixed group of flags, e.g. index 1 gives Annotations and
			// Sign, while index 2 sets only Insert. An unchecked box leaves all four false, which
			// loading maps back to an unchecked box.
			if (this.checkBoxAllowChanges.Checked)
			{
				switch (this.comboBoxAllowChanges.SelectedIndex)
				{
					case CHANGE_INDEX_FORMS_INCLUDE_SIGNING:
						sign = true;
						break;
					case CHANGE_INDEX_FORMS_AND_COMMENTING:
						annotations = true;
						sign = true;
						break;
					case CHANGE_INDEX_DOCUMENT_ASSEMBLY:
						insert = true;
						break;
					case CHANGE_INDEX_ALL_OTHER_MODIFICATIONS:
						modify = true;
						annotations = true;
						sign = true;
						break;
				}
			}
			// Print quality is saved as 0 when printing is off, the same index the loader sets in
			// that case.
			if (this.checkBoxAllowPrinting.Checked)
			{
				enablePrinting = true;
				printQuality = comboBoxPrintQuality.SelectedIndex;
			}

			// Save settings
			SetSetting("EnablePrinting", enablePrinting);
			SetSetting("PrintQuality", printQuality.ToString());
			SetSetting("Modify", modify);
			SetSetting("Annotations", annotations);
			SetSetting("Sign", sign);
			SetSetting("Insert", insert);
			SetSetting("Copy", copy);
			SetSetting("CopyForAccess", copyforaccess);

			oSettingsArr.Add("EnablePrinting" + ENCRIPTION_KEY_VALUE_DIVIDER + (enablePrinting ? "1" : "0"));
			oSettingsArr.Add("PrintQuality" + ENCRIPTION_KEY_VALUE_DIVIDER + printQuality.ToString());
			oSettingsArr.Add("Modify" + ENCRIPTION_KEY_VALUE_DIVIDER + (modify ? "1" : "0"));
			oSettingsArr.Add("Annotations" + ENCRIPTION_KEY_VALUE_DIVIDER + (annotations ? "1" : "0"));
			oSettingsArr.Add("Sign" + ENCRIPTION_KEY_VALUE_DIVIDER + (sign ? "1" : "0"));
			oSettingsArr.Add("Insert" + ENCRIPTION_KEY_VALUE_DIVIDER + (insert ? "1" : "0"));
			oSettingsArr.Add("Copy" + ENCRIPTION_KEY_VALUE_DIVIDER + (copy ? "1" : "0"));
			oSettingsArr.Add("CopyForAccess" + ENCRIPTION_KEY_VALUE_DIVIDER + (copyforaccess ? "1" : "0"));

			// The entries reach the document only when the plugin name contains this substring.
			// The registry writes above happen for every plugin.
			if (m_oPlugin.PushbuttonPub.PluginName.Contains("Revit"))
			{
				m_oPlugin.GetActiveDoc().SetNativeData("Encryption", (string[])oSettingsArr.ToArray(typeof(string)));
			}
		}

		/// <summary>
		/// Runs before output is written. In prompt mode and for a .pdf target, it asks for the
		/// passwords now and writes them encrypted to the registry, along with updated Permissions
		/// and Owner flags.
		/// </summary>
		public override void OnSaveAsBegin(string pFileName)
		{
			if (m_bSaveAsReady)
			{
				// The default here is true, while LoadSettingsFromFile defaults Prompt to false.
				// Even with no stored value, nothing is asked unless Permissions or Owner is set.
				if (this.GetSetting("Prompt", true))
				{
					// Returning here leaves m_bSaveAsReady true, so a later .pdf save in the same
					// batch can still prompt.
					if (Path.GetExtension(pFileName).ToLower() != ".pdf") return;

					bool bPermissions = this.GetSetting("Permissions", false);
					bool bOwner = this.GetSetting("Owner", false);

					if (bPermissions || bOwner)
					{
						try
						{
							using EnterPassword epwForm = new EnterPassword(bPermissions, bOwner, "", "", true);
							DialogResult result = epwForm.ShowDialog(new WinWrapper(this.m_oPlugin.Hwnd));
							// Cancel writes both flags as 0, which also changes what the tab shows
							// when it next loads.
							if (result == DialogResult.Cancel)
							{
								bPermissions = false;
								bOwner = false;
							}

							if (bPermissions)
							{
								this.SetSetting("PermissionsPW", BBEncryption.Encrypt(epwForm.PermissionsPassword));
								this.SetSetting("Permissions", true);
							}
							else
							{
								this.SetSetting("Permissions", false);
							}

							if (bOwner)
							{
								this.SetSetting("OwnerPW", BBEncryption.Encrypt(epwForm.OwnerPassword));
								this.SetSetting("Owner", true);
							}
							else
							{
								this.SetSetting("Owner", false);
							}
						}
						catch (Exception ex)
						{
							PushbuttonPub.log.Err("Tab.PDFEncryptTab.OnAddPage()", null, ex);
						}
					}
				}
				this.m_bSaveAsReady = false;
			}
		}

		/// <summary>
		/// Outside a batch, each save ends by re-arming the prompt. Inside one, only OnBatchEnd
		/// re-arms it.
		/// </summary>
		public override void OnSaveAsEnd(string pPdfFileName)
		{
			if (!this.m_bBatch)
				this.m_bSaveAsReady = true;
		}

		public override void OnBatchBegin()
		{
			this.m_bBatch = true;
		}

		public override void OnBatchEnd()
		{
			this.m_bBatch = false;
			this.m_bSaveAsReady = true;
		}

		/// <summary>
		/// Any stored value other than "0" reads as true.
		/// </summary>
		private bool GetSetting(string pKey, bool pDefault)
		{
			string def = pDefault ? "1" : "0";
			var result = this.GetSetting(pKey, def);
			return result != "0";
		}

		private void SetSetting(string pKey, bool pValue)
		{
			string strValue = pValue ? "1" : "0";
			this.SetSetting(pKey, strValue);
		}

		/// <summary>
		/// Reads from the file entries when there are any. The first entry starting with the key
		/// plus divider wins, and its value is the trimmed text after the divider, e.g.
		/// "PrintQuality %% 1" gives "1". A key missing from a non-empty array returns the default
		/// without asking the registry.
		/// </summary>
		private string GetSetting(string pKey, string pDefault)
		{
			if (m_aSecuritySettingsArr != null && m_aSecuritySettingsArr.Length > 0)
			{
				for (int i=0; i< m_aSecuritySettingsArr.Length; i++)
				{
					if (m_aSecuritySettingsArr[i].StartsWith(pKey + ENCRIPTION_KEY_VALUE_DIVIDER))
					{
						// The added 4 skips the four characters of the divider.
						return (m_aSecuritySettingsArr[i].Substring(m_aSecuritySettingsArr[i].IndexOf(ENCRIPTION_KEY_VALUE_DIVIDER) + 4)).Trim();
					}
				}
			}
			else
			{

				string strValue = "";
				string path = this.m_oPlugin.GlobalConversionSettings.GetString("BrewRegPath");
				// Uses the same subkey under BrewRegPath that SetSetting writes.
				IBBRegistryKey key = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(path + "\\Encryption");
				if (key != null)
				{
					var value = key.GetValue(pKey, pDefault);
					// A null value falls back to the default, and a value that is not a string
					// fails the cast.
					strValue = (value != null) ? (string)value : pDefault;
					key.Close();
					return strValue;
				}
			}
			return pDefault;
		}

		/// <summary>
		/// Always writes to the registry, even after a file load, so saving then changes the user's
		/// stored settings.
		/// </summary>
		private void SetSetting(string pKey, string pValue)
		{
			IBBRegistryKey key;
			string path = this.m_oPlugin.GlobalConversionSettings.GetString("BrewRegPath");
			key = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(path + "\\Encryption");
			if (key != null)
			{
				key.SetValue(pKey, pValue);
				key.Close();
			}
		}

		#region Logic for Dependent Checkboxes
		/// <summary>
		/// These five handlers only rerun UpdateLogic, and do nothing while loading so a half-set
		/// state is not acted on.
		/// </summary>
		private void checkBoxPromptAtCreation_CheckedChanged(object sender, EventArgs e)
		{
			if (this.m_bLoading)
				return;

			this.UpdateLogic();
		}

		private void checkBoxRequireOpenPassword_CheckedChanged(object sender, EventArgs e)
		{
			if (this.m_bLoading)
				return;

			this.UpdateLogic();
		}

		private void checkBoxEnablePermissions_CheckedChanged(object sender, EventArgs e)
		{
			if (this.m_bLoading)
				return;

			this.UpdateLogic();
		}

		private void checkBoxAllowPrinting_CheckedChanged(object sender, EventArgs e)
		{
			if (this.m_bLoading)
				return;

			this.UpdateLogic();
		}

		private void checkBoxAllowChanges_CheckedChanged(object sender, EventArgs e)
		{
			if (this.m_bLoading)
				return;

			this.UpdateLogic();
		}

		/// <summary>
		/// Not gated by m_bLoading. Checking copy forces copy for access on, and the next handler
		/// forces copy off when copy for access clears, so copy never shows without copy for
		/// access.
		/// </summary>
		private void checkBoxCopy_CheckedChanged(object sender, EventArgs e)
		{
			if (this.checkBoxCopy.Checked)
				this.checkBoxCopyForAccess.Checked = true;
		}

		private void checkBoxCopyForAccess_CheckedChanged(object sender, EventArgs e)
		{
			if (!this.checkBoxCopyForAccess.Checked)
				this.checkBoxCopy.Checked = false;
		}

		/// <summary>
		/// Control characters other than backspace, and codes above 128, are swallowed. Any key
		/// first wipes the asterisks and drops the cached flag, then always empties the confirm
		/// box, so the typed character starts a new password that must be confirmed again.
		/// </summary>
		private void textBoxOpenPassword1_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Passwords can use extended ASCII, but Enter Password dialog can't so that should be OK.
			if (e.KeyChar == 8) // Backspace
			{
				e.Handled = false;
			}
			else if (e.KeyChar < 32 || e.KeyChar > 128)
			{
				e.Handled = true;
			}

			if (m_bOpenPwCached)
			{
				textBoxOpenPassword1.Text = "";
			}
			m_bOpenPwCached = false;
			textBoxOpenPassword2.Text = "";
		}

		/// <summary>
		/// Typing in the confirm box clears both boxes only when they show asterisks. Otherwise the
		/// first box keeps its text.
		/// </summary>
		private void textBoxOpenPassword2_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Passwords can use extended ASCII, but Enter Password dialog can't so that should be OK.
			if (e.KeyChar == 8) // Backspace
			{
				e.Handled = false;
			}
			else if (e.KeyChar < 32 || e.KeyChar > 128)
			{
				e.Handled = true;
			}

			if (m_bOpenPwCached)
			{
				textBoxOpenPassword1.Text = "";
				textBoxOpenPassword2.Text = "";
			}
			m_bOpenPwCached = false;
		}
		/// <summary>
		/// Same rules as the open-password pair, applied to the permissions boxes and
		/// m_bMasterPwCached.
		/// </summary>
		private void textBoxMasterPassword1_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Passwords can use extended ASCII, but Enter Password dialog can't so that should be OK.
			if (e.KeyChar == 8) // Backspace
			{
				e.Handled = false;
			}
			else if (e.KeyChar < 32 || e.KeyChar > 128)
			{
				e.Handled = true;
			}

			if (m_bMasterPwCached)
			{
				textBoxMasterPassword1.Text = "";
			}
			m_bMasterPwCached = false;
			textBoxMasterPassword2.Text = "";
		}
		/// <summary>
		/// Same rules as the open-password confirm box, applied to the permissions pair.
		/// </summary>
		private void textBoxMasterPassword2_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Passwords can use extended ASCII, but Enter Password dialog can't so that should be OK.
			if (e.KeyChar == 8) // Backspace
			{
				e.Handled = false;
			}
			else if (e.KeyChar < 32 || e.KeyChar > 128)
			{
				e.Handled = true;
			}

			if (m_bMasterPwCached)
			{
				textBoxMasterPassword1.Text = "";
				textBoxMasterPassword2.Text = "";
			}
			m_bMasterPwCached = false;
		}
		#endregion

		/// <summary>
		/// Select-all on click is armed only for a box whose pair shows asterisks for a stored
		/// password.
		/// </summary>
		private void textBox_MouseDown(object sender, MouseEventArgs e)
		{
			m_bAllowSelectionAll = false;
			m_oSelectAllTextBox = sender as PasswordTextBox;
			if (m_oSelectAllTextBox != null)
			{
				// Should only allow select all if there is a (hidden) password present
				if ((m_bOpenPwCached && (m_oSelectAllTextBox == textBoxOpenPassword1 || m_oSelectAllTextBox == textBoxOpenPassword2)) ||
					(m_bMasterPwCached && (m_oSelectAllTextBox == textBoxMasterPassword1 || m_oSelectAllTextBox == textBoxMasterPassword2)))
				{
					m_bAllowSelectionAll = true;
					m_oSelectAllMousePos = e.Location;
				}
			}
		}

		private void textBox_MouseMove(object sender, MouseEventArgs e)
		{
			if (m_bAllowSelectionAll)
			{
				// Moving more than four pixels on either axis counts as a drag, so normal drag
				// selection is left alone.
				if (Math.Abs(e.X - m_oSelectAllMousePos.X) > 4 || Math.Abs(e.Y - m_oSelectAllMousePos.Y) > 4)
				{
					m_bAllowSelectionAll = false;
				}
			}
		}

		private void textBox_MouseUp(object sender, MouseEventArgs e)
		{
			// A SelectionLength of zero means the click made no selection of its own.
			// m_oSelectAllTextBox is non-null whenever the flag is set, because MouseDown sets
			// both together.
			if (m_bAllowSelectionAll && m_oSelectAllTextBox.SelectionLength == 0)
			{
				m_oSelectAllTextBox.SelectAll();
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(PDFSecurity2Tab));
			this.groupBoxPDFSecurity = new GroupBox();
			this.checkBoxPromptAtCreation = new CheckBox();
			this.textBoxMasterPassword2 = new PasswordTextBox();
			this.textBoxMasterPassword1 = new PasswordTextBox();
			this.textBoxOpenPassword2 = new PasswordTextBox();
			this.textBoxOpenPassword1 = new PasswordTextBox();
			this.labelConfirm2 = new Label();
			this.labelMasterPassword = new Label();
			this.checkBoxRequireOpenPassword = new CheckBox();
			this.checkBoxEnablePermissions = new CheckBox();
			this.labelOpenPassword = new Label();
			this.labelConfirmOpen = new Label();
			this.groupBoxSetPermissions = new GroupBox();
			this.comboBoxAllowChanges = new ComboBox();
			this.checkBoxAllowChanges = new CheckBox();
			this.checkBoxCopyForAccess = new CheckBox();
			this.comboBoxPrintQuality = new ComboBox();
			this.checkBoxCopy = new CheckBox();
			this.checkBoxAllowPrinting = new CheckBox();
			this.groupBoxPDFSecurity.SuspendLayout();
			this.groupBoxSetPermissions.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxPDFSecurity
			// 
			this.groupBoxPDFSecurity.Controls.Add(this.checkBoxPromptAtCreation);
			this.groupBoxPDFSecurity.Controls.Add(this.textBoxMasterPassword2);
			this.groupBoxPDFSecurity.Controls.Add(this.textBoxMasterPassword1);
			this.groupBoxPDFSecurity.Controls.Add(this.textBoxOpenPassword2);
			this.groupBoxPDFSecurity.Controls.Add(this.textBoxOpenPassword1);
			this.groupBoxPDFSecurity.Controls.Add(this.labelConfirm2);
			this.groupBoxPDFSecurity.Controls.Add(this.labelMasterPassword);
			this.groupBoxPDFSecurity.Controls.Add(this.checkBoxRequireOpenPassword);
			this.groupBoxPDFSecurity.Controls.Add(this.checkBoxEnablePermissions);
			this.groupBoxPDFSecurity.Controls.Add(this.labelOpenPassword);
			this.groupBoxPDFSecurity.Controls.Add(this.labelConfirmOpen);
			resources.ApplyResources(this.groupBoxPDFSecurity, "groupBoxPDFSecurity");
			this.groupBoxPDFSecurity.Name = "groupBoxPDFSecurity";
			this.groupBoxPDFSecurity.TabStop = false;
			// 
			// checkBoxPromptAtCreation
			// 
			resources.ApplyResources(this.checkBoxPromptAtCreation, "checkBoxPromptAtCreation");
			this.checkBoxPromptAtCreation.Name = "checkBoxPromptAtCreation";
			this.checkBoxPromptAtCreation.UseVisualStyleBackColor = true;
			this.checkBoxPromptAtCreation.CheckedChanged += new EventHandler(this.checkBoxPromptAtCreation_CheckedChanged);
			// 
			// textBoxMasterPassword2
			// 
			resources.ApplyResources(this.textBoxMasterPassword2, "textBoxMasterPassword2");
			this.textBoxMasterPassword2.Name = "textBoxMasterPassword2";
			this.textBoxMasterPassword2.UseSystemPasswordChar = true;
			this.textBoxMasterPassword2.MouseMove += new MouseEventHandler(this.textBox_MouseMove);
			this.textBoxMasterPassword2.MouseDown += new MouseEventHandler(this.textBox_MouseDown);
			this.textBoxMasterPassword2.KeyPress += new KeyPressEventHandler(this.textBoxMasterPassword2_KeyPress);
			this.textBoxMasterPassword2.MouseUp += new MouseEventHandler(this.textBox_MouseUp);
			// 
			// textBoxMasterPassword1
			// 
			resources.ApplyResources(this.textBoxMasterPassword1, "textBoxMasterPassword1");
			this.textBoxMasterPassword1.Name = "textBoxMasterPassword1";
			this.textBoxMasterPassword1.UseSystemPasswordChar = true;
			this.textBoxMasterPassword1.MouseMove += new MouseEventHandler(this.textBox_MouseMove);
			this.textBoxMasterPassword1.MouseDown += new MouseEventHandler(this.textBox_MouseDown);
			this.textBoxMasterPassword1.KeyPress += new KeyPressEventHandler(this.textBoxMasterPassword1_KeyPress);
			this.textBoxMasterPassword1.MouseUp += new MouseEventHandler(this.textBox_MouseUp);
			// 
			// textBoxOpenPassword2
			// 
			resources.ApplyResources(this.textBoxOpenPassword2, "textBoxOpenPassword2");
			this.textBoxOpenPassword2.Name = "textBoxOpenPassword2";
			this.textBoxOpenPassword2.UseSystemPasswordChar = true;
			this.textBoxOpenPassword2.MouseMove += new MouseEventHandler(this.textBox_MouseMove);
			this.textBoxOpenPassword2.MouseDown += new MouseEventHandler(this.textBox_MouseDown);
			this.textBoxOpenPassword2.KeyPress += new KeyPressEventHandler(this.textBoxOpenPassword2_KeyPress);
			this.textBoxOpenPassword2.MouseUp += new MouseEventHandler(this.textBox_MouseUp);
			// 
			// textBoxOpenPassword1
			// 
			resources.ApplyResources(this.textBoxOpenPassword1, "textBoxOpenPassword1");
			this.textBoxOpenPassword1.Name = "textBoxOpenPassword1";
			this.textBoxOpenPassword1.UseSystemPasswordChar = true;
			this.textBoxOpenPassword1.MouseMove += new MouseEventHandler(this.textBox_MouseMove);
			this.textBoxOpenPassword1.MouseDown += new MouseEventHandler(this.textBox_MouseDown);
			this.textBoxOpenPassword1.KeyPress += new KeyPressEventHandler(this.textBoxOpenPassword1_KeyPress);
			this.textBoxOpenPassword1.MouseUp += new MouseEventHandler(this.textBox_MouseUp);
			// 
			// labelConfirm2
			// 
			resources.ApplyResources(this.labelConfirm2, "labelConfirm2");
			this.labelConfirm2.Name = "labelConfirm2";
			// 
			// labelMasterPassword
			// 
			resources.ApplyResources(this.labelMasterPassword, "labelMasterPassword");
			this.labelMasterPassword.Name = "labelMasterPassword";
			// 
			// checkBoxRequireOpenPassword
			// 
			resources.ApplyResources(this.checkBoxRequireOpenPassword, "checkBoxRequireOpenPassword");
			this.checkBoxRequireOpenPassword.Name = "checkBoxRequireOpenPassword";
			this.checkBoxRequireOpenPassword.UseVisualStyleBackColor = true;
			this.checkBoxRequireOpenPassword.CheckedChanged += new EventHandler(this.checkBoxRequireOpenPassword_CheckedChanged);
			// 
			// checkBoxEnablePermissions
			// 
			resources.ApplyResources(this.checkBoxEnablePermissions, "checkBoxEnablePermissions");
			this.checkBoxEnablePermissions.Name = "checkBoxEnablePermissions";
			this.checkBoxEnablePermissions.UseVisualStyleBackColor = true;
			this.checkBoxEnablePermissions.CheckedChanged += new EventHandler(this.checkBoxEnablePermissions_CheckedChanged);
			// 
			// labelOpenPassword
			// 
			resources.ApplyResources(this.labelOpenPassword, "labelOpenPassword");
			this.labelOpenPassword.Name = "labelOpenPassword";
			// 
			// labelConfirmOpen
			// 
			resources.ApplyResources(this.labelConfirmOpen, "labelConfirmOpen");
			this.labelConfirmOpen.Name = "labelConfirmOpen";
			// 
			// groupBoxSetPermissions
			// 
			this.groupBoxSetPermissions.Controls.Add(this.comboBoxAllowChanges);
			this.groupBoxSetPermissions.Controls.Add(this.checkBoxAllowChanges);
			this.groupBoxSetPermissions.Controls.Add(this.checkBoxCopyForAccess);
			this.groupBoxSetPermissions.Controls.Add(this.comboBoxPrintQuality);
			this.groupBoxSetPermissions.Controls.Add(this.checkBoxCopy);
			this.groupBoxSetPermissions.Controls.Add(this.checkBoxAllowPrinting);
			resources.ApplyResources(this.groupBoxSetPermissions, "groupBoxSetPermissions");
			this.groupBoxSetPermissions.Name = "groupBoxSetPermissions";
			this.groupBoxSetPermissions.TabStop = false;
			// 
			// comboBoxAllowChanges
			// 
			this.comboBoxAllowChanges.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxAllowChanges.FormattingEnabled = true;
			this.comboBoxAllowChanges.Items.AddRange(new object[] {
            "comboBoxAllowChanges.Items",
            "comboBoxAllowChanges.Items1",
            "comboBoxAllowChanges.Items2",
            "comboBoxAllowChanges.Items3"});
			resources.ApplyResources(this.comboBoxAllowChanges, "comboBoxAllowChanges");
			this.comboBoxAllowChanges.Name = "comboBoxAllowChanges";
			// 
			// checkBoxAllowChanges
			// 
			resources.ApplyResources(this.checkBoxAllowChanges, "checkBoxAllowChanges");
			this.checkBoxAllowChanges.Name = "checkBoxAllowChanges";
			this.checkBoxAllowChanges.UseVisualStyleBackColor = true;
			this.checkBoxAllowChanges.CheckedChanged += new EventHandler(this.checkBoxAllowChanges_CheckedChanged);
			// 
			// checkBoxCopyForAccess
			// 
			resources.ApplyResources(this.checkBoxCopyForAccess, "checkBoxCopyForAccess");
			this.checkBoxCopyForAccess.Name = "checkBoxCopyForAccess";
			this.checkBoxCopyForAccess.UseVisualStyleBackColor = true;
			this.checkBoxCopyForAccess.CheckedChanged += new EventHandler(this.checkBoxCopyForAccess_CheckedChanged);
			// 
			// comboBoxPrintQuality
			// 
			this.comboBoxPrintQuality.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxPrintQuality.FormattingEnabled = true;
			this.comboBoxPrintQuality.Items.AddRange(new object[] {
            "comboBoxPrintQuality.Items",
            "comboBoxPrintQuality.Items1"});
			resources.ApplyResources(this.comboBoxPrintQuality, "comboBoxPrintQuality");
			this.comboBoxPrintQuality.Name = "comboBoxPrintQuality";
			// 
			// checkBoxCopy
			// 
			resources.ApplyResources(this.checkBoxCopy, "checkBoxCopy");
			this.checkBoxCopy.Name = "checkBoxCopy";
			this.checkBoxCopy.UseVisualStyleBackColor = true;
			this.checkBoxCopy.CheckedChanged += new EventHandler(this.checkBoxCopy_CheckedChanged);
			// 
			// checkBoxAllowPrinting
			// 
			resources.ApplyResources(this.checkBoxAllowPrinting, "checkBoxAllowPrinting");
			this.checkBoxAllowPrinting.Name = "checkBoxAllowPrinting";
			this.checkBoxAllowPrinting.UseVisualStyleBackColor = true;
			this.checkBoxAllowPrinting.CheckedChanged += new EventHandler(this.checkBoxAllowPrinting_CheckedChanged);
			// 
			// PDFSecurity2Tab
			// 
			this.AutoScaleMode = AutoScaleMode.Inherit;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.groupBoxPDFSecurity);
			this.Controls.Add(this.groupBoxSetPermissions);
			this.Name = "PDFSecurity2Tab";
			this.groupBoxPDFSecurity.ResumeLayout(false);
			this.groupBoxPDFSecurity.PerformLayout();
			this.groupBoxSetPermissions.ResumeLayout(false);
			this.groupBoxSetPermissions.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
