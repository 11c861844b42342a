/*
 * Edits a PDF security policy (open password, permission password, printing, copying and change
 * rights) and applies it on OK, either to one document or to each document in the batch list. Init
 * copies the open document's existing passwords and permission flags into the policy manager's
 * CurrentPolicy, and RefreshDisplay then mirrors that policy into the controls. Control change
 * handlers write into the same CurrentPolicy and call RefreshDisplay, which validates the
 * passwords and enables OK and Save. m_settingsViaUI stops RefreshDisplay from re-entering when
 * its own control writes raise change events. CanChangeSecurity must pass before
 * ShowChangeSecurity creates the dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Mirilix.Redline.Dialogs.DocumentSecurity;
using Mirilix.Redline.Properties;

namespace Mirilix.Redline.Dialogs
{
	public class DialogChangeSecurity : DialogBatchDocumentBase
	{
		private IContainer components;
		private ComboBox comboBoxPrintQuality;
		private TextBox textBoxOpenPassword2;
		private Label labelConfirm2;
		private TextBox textBoxMasterPassword1;
		private TextBox textBoxMasterPassword2;
		private GroupBox groupBoxPDFSecurity;
		private TextBox textBoxOpenPassword1;
		private Label labelMasterPassword;
		private CheckBox checkBoxRequireOpenPassword;
		private CheckBox checkBoxEnablePermissions;
		private Label labelOpenPassword;
		private Label labelConfirmOpen;
		private CheckBox checkBoxCopy;
		private GroupBox groupBoxSetPermissions;
		private CheckBox checkBoxAllowPrinting;
		private CheckBox checkBoxCopyForAccess;
		private Label labelPasswordError;
		private ComboBox comboBoxAllowChanges;
		private CheckBox checkBoxAllowChanges;
		private Button buttonDeleteSettings;
		private Button buttonSaveSettings;
		private ComboBox comboBoxSavedSettings;
		private Label labelSaveSettings;
		/// <summary>
		/// Policy manager taken from m_oRedline in Init. Its CurrentPolicy is the object that every
		/// handler reads and writes, so it is null until Init runs.
		/// </summary>
		private DocSecurityPolicyManager m_pDocPolMgr;
		/// <summary>
		/// True only while RefreshDisplay is writing to controls. The change events those writes
		/// raise still update the policy, but their RefreshDisplay calls return at once.
		/// </summary>
		private bool m_settingsViaUI;
		/// <summary>
		/// True only during Init, so comboBoxSavedSettings_SelectedIndexChanged ignores the
		/// SelectedIndex = 0 that Init sets.
		/// </summary>
		private bool m_uiInit;

		public DialogChangeSecurity()
		{
			this.m_settingsViaUI = false;
			this.m_uiInit = false;
			this.m_pDocPolMgr = null;
			this.InitializeComponent();
		}

		/// <summary>
		/// pDoc is null in batch mode (see ShowBatchChangeSecurity). The return is false when the
		/// manager has no current policy, and both Show methods then skip ShowDialog. m_uiInit is
		/// cleared in finally even if base.Init throws.
		/// </summary>
		public bool Init(Redline pRedline, DradeZa.Document pDoc)
		{
			this.m_uiInit = true;
			bool flag;
			try
			{
				base.Init(pRedline, pDoc, true);
				base.DisplayPrefixSuffix(false);
				this.m_pDocPolMgr = base.m_oRedline.SecurityPolicy;
				this.buttonDeleteSettings.Enabled = false;
				this.buttonSaveSettings.Enabled = false;
				// Index 0 with no name matches the saved-settings combo's first, designer-added
				// item, which the save and delete handlers treat as not being a saved name.
				this.m_pDocPolMgr.SelectDocumentPolicy(0, null);
				foreach (string docSecurityPolicyName in this.m_pDocPolMgr.DocSecurityPolicyNames)
				{
					if (string.IsNullOrEmpty(docSecurityPolicyName))
					{
						continue;
					}
					this.comboBoxSavedSettings.Items.Add(docSecurityPolicyName);
				}
				// The designer always adds one item, so the list is never empty here and index 0
				// becomes selected.
				if (this.comboBoxSavedSettings.Items.Count > 0)
				{
					this.comboBoxSavedSettings.SelectedIndex = 0;
				}
				if (this.m_pDocPolMgr == null || this.m_pDocPolMgr.CurrentPolicy == null)
				{
					flag = false;
				}
				else
				{
					DocSecurityPolicyItem currentPolicy = this.m_pDocPolMgr.CurrentPolicy;
					// The box text is chosen from HasOpenPassword as it stood before this branch
					// sets it to true. Assigning the boxes raises textBox_TextChanged, which
					// leaves the policy's password untouched only when the text is the "********"
					// mask.
					if (base.m_oDocument != null && base.m_oDocument.SecurityUserPasswordSet)
					{
						this.checkBoxRequireOpenPassword.Checked = true;
						currentPolicy.OpenPassword = base.m_oDocument.SecurityUserPasswordEntered;
						this.textBoxOpenPassword1.Text = this.textBoxOpenPassword2.Text = (currentPolicy.HasOpenPassword ? "********" : "");
						currentPolicy.HasOpenPassword = true;
					}
					else
					{
						// The designer starts this box checked, so unchecking it raises
						// checkBoxRequireOpenPassword_CheckedChanged, which also clears
						// HasOpenPassword.
						this.checkBoxRequireOpenPassword.Checked = false;
						currentPolicy.HasOpenPassword = false;
						this.textBoxOpenPassword1.Text = this.textBoxOpenPassword2.Text = "";
					}
					if (base.m_oDocument != null && base.m_oDocument.SecurityOwnerPasswordSet)
					{
						this.checkBoxEnablePermissions.Checked = true;
						currentPolicy.MasterPassword = base.m_oDocument.SecurityOwnerPasswordEntered;
						this.textBoxMasterPassword1.Text = this.textBoxMasterPassword2.Text = (currentPolicy.HasMasterPassword ? "********" : "");
						currentPolicy.HasMasterPassword = true;
					}
					else
					{
						this.checkBoxEnablePermissions.Checked = false;
						currentPolicy.HasMasterPassword = false;
						this.textBoxMasterPassword1.Text = this.textBoxMasterPassword2.Text = "";
					}
					if (base.m_oDocument != null)
					{
						// These branches translate the file's permission flags into policy values.
						// Printing: no print flag gives NoPrinting, print plus high gives HighQty,
						// and anything else gives LowQty. FlagCopyFrom grants both copying and
						// accessibility, while FlagCopyFromWAccess alone grants only
						// accessibility.
						PDF.DocSecurityFlags fileDocSecurityFlags = base.m_oDocument.DocSecurityFlagsUpdated.FileDocSecurityFlags;
						if (!fileDocSecurityFlags.FlagPrintDoc)
						{
							currentPolicy.AllowPrinting = DocSecurityPolicyItem.AllowPringingEnum.NoPrinting;
						}
						else if (fileDocSecurityFlags.FlagPrintDocHigh)
						{
							currentPolicy.AllowPrinting = DocSecurityPolicyItem.AllowPringingEnum.HighQty;
						}
						else
						{
							currentPolicy.AllowPrinting = DocSecurityPolicyItem.AllowPringingEnum.LowQty;
						}
						currentPolicy.AllowCopyingTextGraphics = false;
						currentPolicy.AllowAccessibility = false;
						if (fileDocSecurityFlags.FlagCopyFrom)
						{
							currentPolicy.AllowCopyingTextGraphics = true;
							currentPolicy.AllowAccessibility = true;
						}
						else if (fileDocSecurityFlags.FlagCopyFromWAccess)
						{
							currentPolicy.AllowAccessibility = true;
						}
						// Changes are tested in priority order: Modify, then Commenting, then
						// FillFormFields, then AssembleDoc. For example, with Modify, Commenting
						// and FillFormFields off and AssembleDoc on, the result is
						// InsertReorderDeletePages.
						if (fileDocSecurityFlags.FlagModifyDoc)
						{
							currentPolicy.AllowChanges = DocSecurityPolicyItem.AllowChangesEnum.AllModificationsExceptExtractingPages;
						}
						else if (!fileDocSecurityFlags.FlagCommenting)
						{
							currentPolicy.AllowChanges = (fileDocSecurityFlags.FlagFillFormFields ? DocSecurityPolicyItem.AllowChangesEnum.FillInFormFields : (fileDocSecurityFlags.FlagAssembleDoc ? DocSecurityPolicyItem.AllowChangesEnum.InsertReorderDeletePages : DocSecurityPolicyItem.AllowChangesEnum.None));
						}
						else
						{
							currentPolicy.AllowChanges = DocSecurityPolicyItem.AllowChangesEnum.FillInFormFieldsAndAddMarkup;
						}
					}
					this.RefreshDisplay();
					flag = true;
				}
			}
			finally
			{
				this.m_uiInit = false;
			}
			return flag;
		}

		/// <summary>
		/// Does nothing while it is already running or when there is no policy. Password checks run
		/// in order and the first failure wins: open mismatch, permission mismatch, empty open
		/// password, empty permission password, then identical passwords. Each failure disables
		/// Save and OK and shows its message.
		/// </summary>
		protected override void RefreshDisplay()
		{
			if (this.m_settingsViaUI || this.m_pDocPolMgr == null || this.m_pDocPolMgr.CurrentPolicy == null)
			{
				return;
			}
			try
			{
				this.m_settingsViaUI = true;
				base.RefreshDisplay();
				DocSecurityPolicyItem currentPolicy = this.m_pDocPolMgr.CurrentPolicy;
				this.checkBoxRequireOpenPassword.Checked = currentPolicy.HasOpenPassword;
				this.checkBoxEnablePermissions.Checked = currentPolicy.HasMasterPassword;
				if (this.checkBoxRequireOpenPassword.Checked && this.textBoxOpenPassword1.Text != this.textBoxOpenPassword2.Text)
				{
					this.buttonSaveSettings.Enabled = false;
					this.buttonOK.Enabled = false;
					this.labelPasswordError.Text = Resources.DialogChangeSecurity_RefreshDisplay_OpenDifferent;
				}
				else if (this.checkBoxEnablePermissions.Checked && this.textBoxMasterPassword1.Text != this.textBoxMasterPassword2.Text)
				{
					this.buttonSaveSettings.Enabled = false;
					this.buttonOK.Enabled = false;
					this.labelPasswordError.Text = Resources.DialogChangeSecurity_RefreshDisplay_PermissionsDifferent;
				}
				else if (this.checkBoxRequireOpenPassword.Checked && this.textBoxOpenPassword1.Text == "")
				{
					this.buttonSaveSettings.Enabled = false;
					this.buttonOK.Enabled = false;
					this.labelPasswordError.Text = Resources.DialogChangeSecurity_RefreshDisplay_OpenEmpty;
				}
				else if (this.checkBoxEnablePermissions.Checked && this.textBoxMasterPassword1.Text == "")
				{
					this.buttonSaveSettings.Enabled = false;
					this.buttonOK.Enabled = false;
					this.labelPasswordError.Text = Resources.DialogChangeSecurity_RefreshDisplay_PermissionsEmpty;
				}
				else if (!this.checkBoxRequireOpenPassword.Checked || !this.checkBoxEnablePermissions.Checked || !(this.textBoxOpenPassword1.Text == this.textBoxMasterPassword1.Text) || !(this.textBoxMasterPassword1.Text != "********"))
				{
					// Save needs unsaved policy changes and at least one password turned on. OK
					// needs either a single document or a non-empty batch list.
					this.buttonSaveSettings.Enabled = currentPolicy.IsDirty && (this.checkBoxEnablePermissions.Checked || this.checkBoxRequireOpenPassword.Checked);
					this.buttonOK.Enabled = (base.m_oDocument != null || base.BatchDocumentList.Count > 0);
					this.labelPasswordError.Text = "";
				}
				else
				{
					this.buttonSaveSettings.Enabled = false;
					this.buttonOK.Enabled = false;
					this.labelPasswordError.Text = Resources.DialogChangeSecurity_RefreshDisplay_OpenMatchesPermissions;
				}
				// A policy without a Name cannot be deleted.
				this.buttonDeleteSettings.Enabled = (currentPolicy.Name != null);
				// Clearing the boxes raises textBox_TextChanged, which writes "" into OpenPassword
				// because "" is not the mask.
				if (!currentPolicy.HasOpenPassword)
				{
					this.textBoxOpenPassword1.Text = this.textBoxOpenPassword2.Text = "";
				}
				// Every permission control follows HasMasterPassword, so permissions can only be
				// edited once a permission password is on.
				bool hasMasterPassword = currentPolicy.HasMasterPassword;
				this.checkBoxCopy.Enabled = hasMasterPassword;
				this.checkBoxCopyForAccess.Enabled = hasMasterPassword;
				this.checkBoxAllowChanges.Enabled = hasMasterPassword;
				this.comboBoxAllowChanges.Enabled = hasMasterPassword;
				this.checkBoxAllowPrinting.Enabled = hasMasterPassword;
				this.comboBoxPrintQuality.Enabled = hasMasterPassword;
				if (!hasMasterPassword)
				{
					this.textBoxMasterPassword1.Text = this.textBoxMasterPassword2.Text = "";
				}
				switch (currentPolicy.AllowPrinting)
				{
					case DocSecurityPolicyItem.AllowPringingEnum.HighQty:
					case DocSecurityPolicyItem.AllowPringingEnum.LowQty:
					{
						this.checkBoxAllowPrinting.Checked = true;
						// The designer already adds two items, so the list is empty only after a
						// NoPrinting pass cleared it. Low at index 0 and High at index 1 match the
						// AllowPrinting handler's mapping.
						if (this.comboBoxPrintQuality.Items.Count == 0)
						{
							this.comboBoxPrintQuality.Items.Add(Resources.DialogChangeSecurity_USER_RefreshDisplay_Low);
							this.comboBoxPrintQuality.Items.Add(Resources.DialogChangeSecurity_USER_RefreshDisplay__High);
						}
						this.comboBoxPrintQuality.SelectedIndex = (currentPolicy.AllowPrinting == DocSecurityPolicyItem.AllowPringingEnum.HighQty ? 1 : 0);
						this.comboBoxPrintQuality.Enabled = this.checkBoxAllowPrinting.Enabled;
						break;
					}
					case DocSecurityPolicyItem.AllowPringingEnum.NoPrinting:
					{
						this.checkBoxAllowPrinting.Checked = false;
						this.comboBoxPrintQuality.Enabled = false;
						this.comboBoxPrintQuality.Items.Clear();
						break;
					}
				}
				this.checkBoxCopy.Checked = currentPolicy.AllowCopyingTextGraphics;
				this.checkBoxCopyForAccess.Checked = currentPolicy.AllowAccessibility;
				// This first switch fills or clears the change-level combo. The second switch then
				// selects the index matching AllowType's 0–3 mapping. Its returns still run the
				// finally block that clears m_settingsViaUI.
				DocSecurityPolicyItem.AllowChangesEnum allowChanges = currentPolicy.AllowChanges;
				switch (allowChanges)
				{
					case DocSecurityPolicyItem.AllowChangesEnum.FillInFormFields:
					case DocSecurityPolicyItem.AllowChangesEnum.FillInFormFieldsAndAddMarkup:
					case DocSecurityPolicyItem.AllowChangesEnum.InsertReorderDeletePages:
					case DocSecurityPolicyItem.AllowChangesEnum.AllModificationsExceptExtractingPages:
					{
						this.comboBoxAllowChanges.Enabled = this.checkBoxAllowChanges.Enabled;
						// The designer adds no items to this combo, so it is filled on first use
						// and again after None has cleared it.
						if (this.comboBoxAllowChanges.Items.Count == 0)
						{
							this.comboBoxAllowChanges.Items.AddRange(new object[] { Resources.DialogChangeSecurity_USER_RefreshDisplay_FillInFormFills, Resources.DialogChangeSecurity_USER_RefreshDisplay_FillInFormAndComments, Resources.DialogChangeSecurity_USER_RefreshDisplay_Assemble, Resources.DialogChangeSecurity_USER_RefreshDisplay_Change });
						}
						break;
					}
					case DocSecurityPolicyItem.AllowChangesEnum.None:
					{
						this.comboBoxAllowChanges.Items.Clear();
						this.comboBoxAllowChanges.Enabled = false;
						break;
					}
				}
				switch (currentPolicy.AllowChanges)
				{
					case DocSecurityPolicyItem.AllowChangesEnum.FillInFormFields:
					{
						this.checkBoxAllowChanges.Checked = true;
						this.comboBoxAllowChanges.SelectedIndex = 0;
						return;
					}
					case DocSecurityPolicyItem.AllowChangesEnum.FillInFormFieldsAndAddMarkup:
					{
						this.checkBoxAllowChanges.Checked = true;
						this.comboBoxAllowChanges.SelectedIndex = 1;
						return;
					}
					case DocSecurityPolicyItem.AllowChangesEnum.InsertReorderDeletePages:
					{
						this.checkBoxAllowChanges.Checked = true;
						this.comboBoxAllowChanges.SelectedIndex = 2;
						return;
					}
					case DocSecurityPolicyItem.AllowChangesEnum.AllModificationsExceptExtractingPages:
					{
						this.checkBoxAllowChanges.Checked = true;
						this.comboBoxAllowChanges.SelectedIndex = 3;
						return;
					}
					case DocSecurityPolicyItem.AllowChangesEnum.None:
					{
						this.checkBoxAllowChanges.Checked = false;
						return;
					}
					default:
					{
						return;
					}
				}
			}
			finally
			{
				this.m_settingsViaUI = false;
			}
		}

		/// <summary>
		/// Ticking chooses the broadest level, which is combo index 3. Unticking chooses None,
		/// which makes RefreshDisplay clear and disable the combo.
		/// </summary>
		private void AllowChanged(object sender, EventArgs e)
		{
			this.m_pDocPolMgr.CurrentPolicy.AllowChanges = (this.checkBoxAllowChanges.Checked ? DocSecurityPolicyItem.AllowChangesEnum.AllModificationsExceptExtractingPages : DocSecurityPolicyItem.AllowChangesEnum.None);
			this.RefreshDisplay();
		}

		private void AllowCopyingTextGraphics(object sender, EventArgs e)
		{
			this.m_pDocPolMgr.CurrentPolicy.AllowCopyingTextGraphics = this.checkBoxCopy.Checked;
			this.RefreshDisplay();
		}

		private void AllowCopyingTextGraphicsForAccessibility(object sender, EventArgs e)
		{
			this.m_pDocPolMgr.CurrentPolicy.AllowAccessibility = this.checkBoxCopyForAccess.Checked;
			this.RefreshDisplay();
		}

		/// <summary>
		/// Indexes other than 0 and 1, such as -1 after the list is cleared, leave the policy
		/// unchanged but still refresh.
		/// </summary>
		private void AllowPrinting(object sender, EventArgs e)
		{
			switch (this.comboBoxPrintQuality.SelectedIndex)
			{
				case 0:
				{
					this.m_pDocPolMgr.CurrentPolicy.AllowPrinting = DocSecurityPolicyItem.AllowPringingEnum.LowQty;
					break;
				}
				case 1:
				{
					this.m_pDocPolMgr.CurrentPolicy.AllowPrinting = DocSecurityPolicyItem.AllowPringingEnum.HighQty;
					break;
				}
			}
			this.RefreshDisplay();
		}

		/// <summary>
		/// Ticking printing defaults to high quality. The quality combo can then lower it.
		/// </summary>
		private void AllowPrintingChanged(object sender, EventArgs e)
		{
			this.m_pDocPolMgr.CurrentPolicy.AllowPrinting = (this.checkBoxAllowPrinting.Checked ? DocSecurityPolicyItem.AllowPringingEnum.HighQty : DocSecurityPolicyItem.AllowPringingEnum.NoPrinting);
			this.RefreshDisplay();
		}

		private void AllowType(object sender, EventArgs e)
		{
			switch (this.comboBoxAllowChanges.SelectedIndex)
			{
				case 0:
				{
					this.m_pDocPolMgr.CurrentPolicy.AllowChanges = DocSecurityPolicyItem.AllowChangesEnum.FillInFormFields;
					break;
				}
				case 1:
				{
					this.m_pDocPolMgr.CurrentPolicy.AllowChanges = DocSecurityPolicyItem.AllowChangesEnum.FillInFormFieldsAndAddMarkup;
					break;
				}
				case 2:
				{
					this.m_pDocPolMgr.CurrentPolicy.AllowChanges = DocSecurityPolicyItem.AllowChangesEnum.InsertReorderDeletePages;
					break;
				}
				case 3:
				{
					this.m_pDocPolMgr.CurrentPolicy.AllowChanges = DocSecurityPolicyItem.AllowChangesEnum.AllModificationsExceptExtractingPages;
					break;
				}
			}
			this.RefreshDisplay();
		}

		private void buttonSaveSettings_Click(object sender, EventArgs e)
		{
			// Index 0 is the designer item, so it is passed as an empty name. The manager gets
			// this dialog as owner and reports through the first out value whether a new name must
			// be added to the combo and the navigation bar refreshed.
			string str = (this.comboBoxSavedSettings.SelectedIndex == 0 ? "" : this.comboBoxSavedSettings.Text);
			bool flag = false;
			string selectedDocSecurityPolicyName = "";
			if (this.m_pDocPolMgr.SaveDocumentPolicy(this, str, out flag, out selectedDocSecurityPolicyName))
			{
				if (flag)
				{
					this.comboBoxSavedSettings.Items.Add(selectedDocSecurityPolicyName);
					this.comboBoxSavedSettings.Text = selectedDocSecurityPolicyName;
					base.m_oRedline.DockContainer.DocumentManager.PDFNavBar.RefreshData();
				}
				return;
			}
		}

		/// <summary>
		/// For a single document, a failed update sets DialogResult to None so the form stays open.
		/// In batch mode each document is updated with the last argument false. Documents outside
		/// the application's open Documents collection are saved and closed, while those already
		/// open there are left unsaved. A failure keeps the dialog open but does not stop the loop.
		/// The first box of each pair is passed as it stands, which may be the mask.
		/// </summary>
		private void ChangeSecurity_OK(object sender, EventArgs e)
		{

			if (base.m_oDocument != null)
			{
				if (this.m_pDocPolMgr.CurrentPolicy.PerformSecurityUpdate(base.m_oDocument, this.textBoxMasterPassword1.Text, this.textBoxOpenPassword1.Text, true))
				{
					return;
				}

				base.DialogResult = DialogResult.None;
				return;
			}
			foreach (BatchDocumentItem batchDocumentList in base.BatchDocumentList)
			{
				if (this.m_pDocPolMgr.CurrentPolicy.PerformSecurityUpdate(batchDocumentList.Document, this.textBoxMasterPassword1.Text, this.textBoxOpenPassword1.Text, false))
				{
					if (batchDocumentList.Document.Documents == base.m_oRedline.Documents)
					{
						continue;
					}
					batchDocumentList.Document.Save(PDF.PreferenceKeg.DocumentSaveMode, -1);
					batchDocumentList.Document.Documents.Close(batchDocumentList.Document, false);
				}
				else
				{
					base.DialogResult = DialogResult.None;
				}
			}
		}

		/// <summary>
		/// Loads the chosen policy's passwords into both boxes of each pair. These writes raise the
		/// TextChanged handlers, which store the same values back.
		/// </summary>
		private void comboBoxSavedSettings_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!this.m_uiInit)
			{
				this.m_pDocPolMgr.SelectDocumentPolicy(this.comboBoxSavedSettings.SelectedIndex, this.comboBoxSavedSettings.Text);
				this.textBoxMasterPassword2.Text = (this.textBoxMasterPassword1.Text = this.m_pDocPolMgr.CurrentPolicy.MasterPassword);
				this.textBoxOpenPassword2.Text = (this.textBoxOpenPassword1.Text = this.m_pDocPolMgr.CurrentPolicy.OpenPassword);
				this.RefreshDisplay();
			}
		}

		/// <summary>
		/// Index 0 can never be deleted. Resetting to index 0 afterwards raises
		/// comboBoxSavedSettings_SelectedIndexChanged, which loads that entry.
		/// </summary>
		private void DeleteSettings(object sender, EventArgs e)
		{
			if (this.comboBoxSavedSettings.SelectedIndex != 0)
			{
				DialogQuestion _DialogQuestion = new DialogQuestion();
				_DialogQuestion.SetupQuestion(Resources.DialogChangeSecurity_USER_DeleteSettings_Title, Resources.DialogChangeSecurity_USER_DeleteSettings_Delete, DialogQuestion.DialogQuestionEnum.Yes_No);
				if (_DialogQuestion.ShowDialog(this) == DialogResult.Yes)
				{
					string str = this.comboBoxSavedSettings.Text;
					this.m_pDocPolMgr.DeleteDocumentPolicy(str);
					this.comboBoxSavedSettings.Items.Remove(str);
					this.comboBoxSavedSettings.SelectedIndex = 0;
					base.m_oRedline.DockContainer.DocumentManager.PDFNavBar.RefreshData();
				}
			}
		}

		/// <summary>
		/// Always returns true. A null document puts Init into batch mode, and the menu is updated
		/// whether or not the dialog was shown.
		/// </summary>
		public static bool ShowBatchChangeSecurity(Redline pRedline)
		{
			DialogChangeSecurity _DialogChangeSecurity = new DialogChangeSecurity();
			if (_DialogChangeSecurity.Init(pRedline, null))
			{
				_DialogChangeSecurity.ShowDialog(pRedline);
			}
			pRedline.mainMenu1_UpdateFormItems();
			return true;
		}

		/// <summary>
		/// Returns false only when CanChangeSecurity refuses, for example for an XFA or signed
		/// document or a wrong permission password.
		/// </summary>
		public static bool ShowChangeSecurity(Redline pRedline, DradeZa.Document pDocument)
		{
			if (!DialogChangeSecurity.CanChangeSecurity(pRedline, pDocument))
			{
				pRedline.mainMenu1_UpdateFormItems();
				return false;
			}
			DialogChangeSecurity _DialogChangeSecurity = new DialogChangeSecurity();
			if (_DialogChangeSecurity.Init(pRedline, pDocument))
			{
				_DialogChangeSecurity.ShowDialog(pRedline);
			}
			pRedline.mainMenu1_UpdateFormItems();
			return true;
		}

		protected override bool CanChange(DradeZa.Document pDoc)
		{
			return DialogChangeSecurity.CanChangeSecurity(base.m_oRedline, pDoc);
		}

		/// <summary>
		/// Null arguments, XFA documents and signed documents are refused, the latter two with a
		/// warning. A secured document with no owner password entered is first tried with an empty
		/// password. After that, access is granted when there is no security, no owner password, or
		/// an owner password already entered. Otherwise the user is prompted.
		/// </summary>
		public static bool CanChangeSecurity(Redline pRedline, DradeZa.Document pDocument)
		{
			if (pRedline != null && pDocument != null)
			{
				if (pDocument.DocSecurityFlags.IsXFADocument)
				{
					(new DialogMessage(pRedline, DialogMessage.DialogMessageEnum.Warn, Resources.BatchChangeSecurityString_XFA)).ShowDialog(pRedline);
					return false;
				}
				if (pDocument.IsSigned)
				{
                    (new DialogMessage(pRedline, DialogMessage.DialogMessageEnum.Warn, Resources.BatchChangeSecurityString_DigitallySigned)).ShowDialog(pRedline);
                    return false;
				}
				if (pDocument.SecurityEnabled && pDocument.SecurityOwnerPasswordEntered == null)
				{
					pDocument.Authenticate("");
				}
				if (!pDocument.SecurityEnabled || !pDocument.SecurityOwnerPasswordSet || pDocument.SecurityOwnerPasswordEntered != null)
				{
					return true;
				}
				DialogInputBox dialogInputBox = new DialogInputBox(pRedline, Resources.PropertiesItem_ChangeSecurity_Title, string.Concat(Path.GetFileName(pDocument.FileName), " ", Resources.PropertiesItem_ChangeSecurity_Msg.Replace("\\n", "\r\n")), string.Concat(Resources.PropertiesItem_Security_PermissionPassword, ":"), true)
				{
					Image = Mirilix.Redline.Dialogs.Dialog.DialogBoxImageEnu.Warning
				};
				if (dialogInputBox.ShowDialog() == DialogResult.OK)
				{
					pDocument.Authenticate(dialogInputBox.Value);
					if (pDocument.SecurityOwnerPasswordEntered != null)
					{
						return true;
					}
					// A wrong password or a cancelled prompt calls ReAuthorizeUser and returns
					// false. Only the wrong-password case shows an error.
					pDocument.ReAuthorizeUser();
					(new DialogMessage(pRedline, DialogMessage.DialogMessageEnum.Err, Resources.PropertiesItem_Security_IncorrectPermissionPassword)).ShowDialog(pRedline);
					return false;
				}
				pDocument.ReAuthorizeUser();
			}
			return false;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer wiring. The two open-password boxes share textBox_TextChanged and the two
		/// permission boxes share textBoxMasterPassword_TextChanged. Both password checkboxes start
		/// checked, so only unchecking them in Init raises CheckedChanged.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(DialogChangeSecurity));
			this.comboBoxPrintQuality = new ComboBox();
			this.textBoxOpenPassword2 = new TextBox();
			this.labelConfirm2 = new Label();
			this.textBoxMasterPassword1 = new TextBox();
			this.textBoxMasterPassword2 = new TextBox();
			this.groupBoxPDFSecurity = new GroupBox();
			this.labelPasswordError = new Label();
			this.textBoxOpenPassword1 = new TextBox();
			this.labelMasterPassword = new Label();
			this.checkBoxRequireOpenPassword = new CheckBox();
			this.checkBoxEnablePermissions = new CheckBox();
			this.labelOpenPassword = new Label();
			this.labelConfirmOpen = new Label();
			this.checkBoxCopy = new CheckBox();
			this.groupBoxSetPermissions = new GroupBox();
			this.comboBoxAllowChanges = new ComboBox();
			this.checkBoxAllowChanges = new CheckBox();
			this.checkBoxCopyForAccess = new CheckBox();
			this.checkBoxAllowPrinting = new CheckBox();
			this.buttonDeleteSettings = new Button();
			this.buttonSaveSettings = new Button();
			this.comboBoxSavedSettings = new ComboBox();
			this.labelSaveSettings = new Label();
			this.groupBoxBatchFileList.SuspendLayout();
			this.groupBoxPDFSecurity.SuspendLayout();
			this.groupBoxSetPermissions.SuspendLayout();
			this.SuspendLayout();
			componentResourceManager.ApplyResources(this.groupBoxBatchFileList, "groupBoxBatchFileList");
			componentResourceManager.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Click += new EventHandler(this.ChangeSecurity_OK);
			componentResourceManager.ApplyResources(this.buttonCancel, "buttonCancel");
			this.comboBoxPrintQuality.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxPrintQuality.FormattingEnabled = true;
			this.comboBoxPrintQuality.Items.AddRange(new object[] { componentResourceManager.GetString("comboBoxPrintQuality.Items"), componentResourceManager.GetString("comboBoxPrintQuality.Items1") });
			componentResourceManager.ApplyResources(this.comboBoxPrintQuality, "comboBoxPrintQuality");
			this.comboBoxPrintQuality.Name = "comboBoxPrintQuality";
			this.comboBoxPrintQuality.SelectedIndexChanged += new EventHandler(this.AllowPrinting);
			componentResourceManager.ApplyResources(this.textBoxOpenPassword2, "textBoxOpenPassword2");
			this.textBoxOpenPassword2.Name = "textBoxOpenPassword2";
			this.textBoxOpenPassword2.UseSystemPasswordChar = true;
			this.textBoxOpenPassword2.TextChanged += new EventHandler(this.textBox_TextChanged);
			componentResourceManager.ApplyResources(this.labelConfirm2, "labelConfirm2");
			this.labelConfirm2.Name = "labelConfirm2";
			componentResourceManager.ApplyResources(this.textBoxMasterPassword1, "textBoxMasterPassword1");
			this.textBoxMasterPassword1.Name = "textBoxMasterPassword1";
			this.textBoxMasterPassword1.UseSystemPasswordChar = true;
			this.textBoxMasterPassword1.TextChanged += new EventHandler(this.textBoxMasterPassword_TextChanged);
			componentResourceManager.ApplyResources(this.textBoxMasterPassword2, "textBoxMasterPassword2");
			this.textBoxMasterPassword2.Name = "textBoxMasterPassword2";
			this.textBoxMasterPassword2.UseSystemPasswordChar = true;
			this.textBoxMasterPassword2.TextChanged += new EventHandler(this.textBoxMasterPassword_TextChanged);
			componentResourceManager.ApplyResources(this.groupBoxPDFSecurity, "groupBoxPDFSecurity");
			this.groupBoxPDFSecurity.Controls.Add(this.labelPasswordError);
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
			this.groupBoxPDFSecurity.Name = "groupBoxPDFSecurity";
			this.groupBoxPDFSecurity.TabStop = false;
			componentResourceManager.ApplyResources(this.labelPasswordError, "labelPasswordError");
			this.labelPasswordError.Name = "labelPasswordError";
			componentResourceManager.ApplyResources(this.textBoxOpenPassword1, "textBoxOpenPassword1");
			this.textBoxOpenPassword1.Name = "textBoxOpenPassword1";
			this.textBoxOpenPassword1.UseSystemPasswordChar = true;
			this.textBoxOpenPassword1.TextChanged += new EventHandler(this.textBox_TextChanged);
			componentResourceManager.ApplyResources(this.labelMasterPassword, "labelMasterPassword");
			this.labelMasterPassword.Name = "labelMasterPassword";
			componentResourceManager.ApplyResources(this.checkBoxRequireOpenPassword, "checkBoxRequireOpenPassword");
			this.checkBoxRequireOpenPassword.Checked = true;
			this.checkBoxRequireOpenPassword.CheckState = CheckState.Checked;
			this.checkBoxRequireOpenPassword.Name = "checkBoxRequireOpenPassword";
			this.checkBoxRequireOpenPassword.UseVisualStyleBackColor = true;
			this.checkBoxRequireOpenPassword.CheckedChanged += new EventHandler(this.checkBoxRequireOpenPassword_CheckedChanged);
			componentResourceManager.ApplyResources(this.checkBoxEnablePermissions, "checkBoxEnablePermissions");
			this.checkBoxEnablePermissions.Checked = true;
			this.checkBoxEnablePermissions.CheckState = CheckState.Checked;
			this.checkBoxEnablePermissions.Name = "checkBoxEnablePermissions";
			this.checkBoxEnablePermissions.UseVisualStyleBackColor = true;
			this.checkBoxEnablePermissions.CheckedChanged += new EventHandler(this.checkBoxEnablePermissions_CheckedChanged);
			componentResourceManager.ApplyResources(this.labelOpenPassword, "labelOpenPassword");
			this.labelOpenPassword.Name = "labelOpenPassword";
			componentResourceManager.ApplyResources(this.labelConfirmOpen, "labelConfirmOpen");
			this.labelConfirmOpen.Name = "labelConfirmOpen";
			componentResourceManager.ApplyResources(this.checkBoxCopy, "checkBoxCopy");
			this.checkBoxCopy.Name = "checkBoxCopy";
			this.checkBoxCopy.UseVisualStyleBackColor = true;
			this.checkBoxCopy.CheckedChanged += new EventHandler(this.AllowCopyingTextGraphics);
			componentResourceManager.ApplyResources(this.groupBoxSetPermissions, "groupBoxSetPermissions");
			this.groupBoxSetPermissions.Controls.Add(this.comboBoxAllowChanges);
			this.groupBoxSetPermissions.Controls.Add(this.checkBoxAllowChanges);
			this.groupBoxSetPermissions.Controls.Add(this.checkBoxCopyForAccess);
			this.groupBoxSetPermissions.Controls.Add(this.comboBoxPrintQuality);
			this.groupBoxSetPermissions.Controls.Add(this.checkBoxCopy);
			this.groupBoxSetPermissions.Controls.Add(this.checkBoxAllowPrinting);
			this.groupBoxSetPermissions.Name = "groupBoxSetPermissions";
			this.groupBoxSetPermissions.TabStop = false;
			this.comboBoxAllowChanges.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxAllowChanges.FormattingEnabled = true;
			componentResourceManager.ApplyResources(this.comboBoxAllowChanges, "comboBoxAllowChanges");
			this.comboBoxAllowChanges.Name = "comboBoxAllowChanges";
			this.comboBoxAllowChanges.SelectedIndexChanged += new EventHandler(this.AllowType);
			componentResourceManager.ApplyResources(this.checkBoxAllowChanges, "checkBoxAllowChanges");
			this.checkBoxAllowChanges.Name = "checkBoxAllowChanges";
			this.checkBoxAllowChanges.UseVisualStyleBackColor = true;
			this.checkBoxAllowChanges.CheckedChanged += new EventHandler(this.AllowChanged);
			componentResourceManager.ApplyResources(this.checkBoxCopyForAccess, "checkBoxCopyForAccess");
			this.checkBoxCopyForAccess.Name = "checkBoxCopyForAccess";
			this.checkBoxCopyForAccess.UseVisualStyleBackColor = true;
			this.checkBoxCopyForAccess.CheckedChanged += new EventHandler(this.AllowCopyingTextGraphicsForAccessibility);
			componentResourceManager.ApplyResources(this.checkBoxAllowPrinting, "checkBoxAllowPrinting");
			this.checkBoxAllowPrinting.Name = "checkBoxAllowPrinting";
			this.checkBoxAllowPrinting.UseVisualStyleBackColor = true;
			this.checkBoxAllowPrinting.CheckedChanged += new EventHandler(this.AllowPrintingChanged);
			componentResourceManager.ApplyResources(this.buttonDeleteSettings, "buttonDeleteSettings");
			this.buttonDeleteSettings.Name = "buttonDeleteSettings";
			this.buttonDeleteSettings.UseVisualStyleBackColor = true;
			this.buttonDeleteSettings.Click += new EventHandler(this.DeleteSettings);
			componentResourceManager.ApplyResources(this.buttonSaveSettings, "buttonSaveSettings");
			this.buttonSaveSettings.Name = "buttonSaveSettings";
			this.buttonSaveSettings.UseVisualStyleBackColor = true;
			this.buttonSaveSettings.Click += new EventHandler(this.buttonSaveSettings_Click);
			this.comboBoxSavedSettings.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxSavedSettings.FormattingEnabled = true;
			this.comboBoxSavedSettings.Items.AddRange(new object[] { componentResourceManager.GetString("comboBoxSavedSettings.Items") });
			componentResourceManager.ApplyResources(this.comboBoxSavedSettings, "comboBoxSavedSettings");
			this.comboBoxSavedSettings.Name = "comboBoxSavedSettings";
			this.comboBoxSavedSettings.SelectedIndexChanged += new EventHandler(this.comboBoxSavedSettings_SelectedIndexChanged);
			componentResourceManager.ApplyResources(this.labelSaveSettings, "labelSaveSettings");
			this.labelSaveSettings.Name = "labelSaveSettings";
			componentResourceManager.ApplyResources(this, "$this");
			this.Controls.Add(this.buttonDeleteSettings);
			this.Controls.Add(this.buttonSaveSettings);
			this.Controls.Add(this.comboBoxSavedSettings);
			this.Controls.Add(this.labelSaveSettings);
			this.Controls.Add(this.groupBoxPDFSecurity);
			this.Controls.Add(this.groupBoxSetPermissions);
			this.Name = "DialogChangeSecurity";
			this.Controls.SetChildIndex(this.groupBoxBatchFileList, 0);
			this.Controls.SetChildIndex(this.groupBoxSetPermissions, 0);
			this.Controls.SetChildIndex(this.groupBoxPDFSecurity, 0);
			this.Controls.SetChildIndex(this.buttonOK, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.Controls.SetChildIndex(this.labelSaveSettings, 0);
			this.Controls.SetChildIndex(this.comboBoxSavedSettings, 0);
			this.Controls.SetChildIndex(this.buttonSaveSettings, 0);
			this.Controls.SetChildIndex(this.buttonDeleteSettings, 0);
			this.groupBoxBatchFileList.ResumeLayout(false);
			this.groupBoxBatchFileList.PerformLayout();
			this.groupBoxPDFSecurity.ResumeLayout(false);
			this.groupBoxPDFSecurity.PerformLayout();
			this.groupBoxSetPermissions.ResumeLayout(false);
			this.groupBoxSetPermissions.PerformLayout();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Whichever box changed writes its text into MasterPassword unless it holds the mask, so
		/// the last-edited box wins. RefreshDisplay's mismatch check blocks OK until both boxes
		/// agree.
		/// </summary>
		private void textBoxMasterPassword_TextChanged(object sender, EventArgs e)
		{
			TextBox textBox = sender as TextBox;
			if (textBox.Text != "********")
			{
				this.m_pDocPolMgr.CurrentPolicy.MasterPassword = textBox.Text;
			}
			this.RefreshDisplay();
		}

		/// <summary>
		/// Mirrors textBoxMasterPassword_TextChanged for the open password. Masked text from Init
		/// does not overwrite the password copied from the document.
		/// </summary>
		private void textBox_TextChanged(object sender, EventArgs e)
		{
			TextBox textBox = sender as TextBox;
			if (textBox.Text != "********")
			{
				this.m_pDocPolMgr.CurrentPolicy.OpenPassword = textBox.Text;
			}
			else if (textBox.Text.Length == 0)
			{
				this.m_pDocPolMgr.CurrentPolicy.HasOpenPassword = false;
			}
			this.RefreshDisplay();
		}

		/// <summary>
		/// Toggling writes HasOpenPassword. RefreshDisplay then clears the boxes when it is off.
		/// </summary>
		private void checkBoxRequireOpenPassword_CheckedChanged(object sender, EventArgs e)
		{
			this.m_pDocPolMgr.CurrentPolicy.HasOpenPassword = this.checkBoxRequireOpenPassword.Checked;
			this.RefreshDisplay();
		}

		/// <summary>
		/// Toggling writes HasMasterPassword, which RefreshDisplay uses to enable or disable every
		/// permission control.
		/// </summary>
		private void checkBoxEnablePermissions_CheckedChanged(object sender, EventArgs e)
		{
			this.m_pDocPolMgr.CurrentPolicy.HasMasterPassword = this.checkBoxEnablePermissions.Checked;
			this.RefreshDisplay();
		}
	}
}
