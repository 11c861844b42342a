#region Using directives

using System;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Cryptography;
using Mirilix.Plugin.Localization;
using SelviDex;
using SelviDex.GUI;

#endregion

namespace Mirilix.Tab
{
	public partial class PDFSecurity2Tab : ATabin
	{
		private const int CHANGE_INDEX_FORMS_INCLUDE_SIGNING		= 0;
		private const int CHANGE_INDEX_FORMS_AND_COMMENTING		= 1;
		private const int CHANGE_INDEX_DOCUMENT_ASSEMBLY		= 2;
		private const int CHANGE_INDEX_ALL_OTHER_MODIFICATIONS	= 3;

		private const string ENCRIPTION_KEY_VALUE_DIVIDER = " %% ";

		#region Data members

		private bool						m_bLoading;
		private bool						m_bSaveAsReady;
		private bool						m_bBatch;
		private bool						m_bOpenPwCached;
		private bool						m_bMasterPwCached;

		private PasswordTextBox				m_oSelectAllTextBox;
		private Point						m_oSelectAllMousePos;
		private bool						m_bAllowSelectionAll;
		private string[]					m_aSecuritySettingsArr;

		#endregion

		#region Construction / destruction

		/// <summary>
		/// Initializes the tab.
		/// </summary>
		public PDFSecurity2Tab()
		{
			InitializeComponent();
			LocalizeTextContent();

			HelpContextID = 480;

			m_bLoading				= false;
			m_bSaveAsReady			= true;
			m_bBatch				= false;
			m_bOpenPwCached			= false;
			m_bMasterPwCached		= false;

			m_oSelectAllTextBox		= null;
			m_oSelectAllMousePos	= Point.Empty;
			m_bAllowSelectionAll	= false;
		}

		private void LocalizeTextContent()
		{
			Caption = CoreLoc.Translated.Caption_PDFSecurity2Tab;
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

		#endregion

		#region Plugin base methods

		/// <summary>
		/// Loads the permanent settings saved in the registry.
		/// </summary>
		public override void LoadSettings()
		{
			LoadSettingsFromFile(string.Empty);
		}

		/// <summary>
		/// Loads the permanent settings saved in the registry or from file
		/// if the path is specified.
		/// </summary>
		/// <param name="pathName">The path to the file.</param>
		public override void LoadSettingsFromFile(string pathName)
		{
			m_aSecuritySettingsArr = null;

			if (!string.IsNullOrEmpty(pathName))
			{
				m_aSecuritySettingsArr = m_oPlugin.GetActiveDoc().GetNativeDataFromFile("Encryption", pathName);
			}

			m_bLoading = true;
			m_bOpenPwCached = false;
			m_bMasterPwCached = false;

			bool require		= GetSetting("Owner",			false);
			bool permissions	= GetSetting("Permissions",		false);
			bool prompt			= GetSetting("Prompt",			false);
			bool printing		= GetSetting("EnablePrinting",	true);
			int printQuality	= Int32.Parse(GetSetting("PrintQuality", "1"));
			bool modifications  = GetSetting("Modify",			true);
			bool annotations	= GetSetting("Annotations",		true);
			bool signing		= GetSetting("Sign",			true);
			bool insertPages	= GetSetting("Insert",			false);
			bool copy			= GetSetting("Copy",			true);
			bool copyForAccess	= GetSetting("CopyForAccess",	true);

			//Set the checkboxes.
			checkBoxRequireOpenPassword.Checked		= require;
			checkBoxEnablePermissions.Checked		= permissions;
			checkBoxCopy.Checked					= false;
			checkBoxCopyForAccess.Checked			= false;

			if (prompt)
			{
				//If we prompt at creation, we should clear the password field and disable it.
				//The prompt at creation takes effect in OnSaveAsBegin.
				checkBoxPromptAtCreation.Checked = true;
				textBoxOpenPassword1.Text = textBoxOpenPassword2.Text = "";
				textBoxMasterPassword1.Text = textBoxMasterPassword2.Text = "";
				textBoxOpenPassword1.Enabled = textBoxOpenPassword2.Enabled = false;
				textBoxMasterPassword1.Enabled = textBoxMasterPassword2.Enabled = false;
			}
			else
			{
				checkBoxPromptAtCreation.Checked = false;
				if (require)
				{
					m_bOpenPwCached = true;
					textBoxOpenPassword1.Text = textBoxOpenPassword2.Text = "********";
				}
				else
				{
					textBoxOpenPassword1.Text = textBoxOpenPassword2.Text = "";
				}
				if (permissions)
				{
					m_bMasterPwCached = true;
					textBoxMasterPassword1.Text = textBoxMasterPassword2.Text = "********";
				}
				else
				{
					textBoxMasterPassword1.Text = textBoxMasterPassword2.Text = "";
				}
			}
			if (printing)
			{
				checkBoxAllowPrinting.Checked = true;
				comboBoxPrintQuality.SelectedIndex = printQuality;
			}
			else
			{
				checkBoxAllowPrinting.Checked = false;
				comboBoxPrintQuality.SelectedIndex = 0;
			}

			if (copy)
			{
				checkBoxCopy.Checked			= true;
				checkBoxCopyForAccess.Checked	= true;
			}
			else if (copyForAccess)
			{
				checkBoxCopyForAccess.Checked = true;
			}

			if (modifications)
			{
				//All other modifications
				checkBoxAllowChanges.Checked = true;
				comboBoxAllowChanges.SelectedIndex = CHANGE_INDEX_ALL_OTHER_MODIFICATIONS;
			}
			else if (annotations)
			{
				//Forms and Commenting
				checkBoxAllowChanges.Checked = true;
				comboBoxAllowChanges.SelectedIndex = CHANGE_INDEX_FORMS_AND_COMMENTING;
			} 
			else if (signing)
			{
				//Forms and digital signatures.
				checkBoxAllowChanges.Checked = true;
				comboBoxAllowChanges.SelectedIndex = CHANGE_INDEX_FORMS_INCLUDE_SIGNING;
			}
			else if (insertPages)
			{
				//Document assembly
				checkBoxAllowChanges.Checked = true;
				comboBoxAllowChanges.SelectedIndex = CHANGE_INDEX_DOCUMENT_ASSEMBLY;
			}
			else
			{
				//Allow changes unchecked
				checkBoxAllowChanges.Checked = false;
				comboBoxAllowChanges.SelectedIndex = CHANGE_INDEX_ALL_OTHER_MODIFICATIONS;
			}

			//Update the GUI.
			UpdateLogic();

			m_bLoading = false;
		}

		/// <summary>
		/// Updates the GUI enabled states and settings.
		/// </summary>
		private void UpdateLogic()
		{
			checkBoxPromptAtCreation.Enabled = checkBoxRequireOpenPassword.Checked ||
				checkBoxEnablePermissions.Checked;
			if (!checkBoxPromptAtCreation.Enabled)
				checkBoxPromptAtCreation.Checked = false;

			if (checkBoxRequireOpenPassword.Checked && !checkBoxPromptAtCreation.Checked)
			{
				textBoxOpenPassword1.Enabled = textBoxOpenPassword2.Enabled = true;
			}
			else
			{
				textBoxOpenPassword1.Text = textBoxOpenPassword2.Text = "";
				textBoxOpenPassword1.Enabled = textBoxOpenPassword2.Enabled = false;
				m_bOpenPwCached = false;
			}

			if (checkBoxEnablePermissions.Checked && !checkBoxPromptAtCreation.Checked)
			{
				textBoxMasterPassword1.Enabled = textBoxMasterPassword2.Enabled = true;
			}
			else
			{
				textBoxMasterPassword1.Text = textBoxMasterPassword2.Text = "";
				textBoxMasterPassword1.Enabled = textBoxMasterPassword2.Enabled = false;
				m_bMasterPwCached = false;
			}

			groupBoxSetPermissions.Enabled	= checkBoxEnablePermissions.Checked;
			comboBoxPrintQuality.Enabled	= checkBoxAllowPrinting.Checked;
			comboBoxAllowChanges.Enabled	= checkBoxAllowChanges.Checked;
		}

		/// <summary>
		/// Validates all fields and saves all settings if the
		/// fields are validated.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public override void OnOk(object sender, EventArgs e)
		{
			SaveSettings();
		}

		/// <summary>
		/// Validates all fields and saves all settings if the
		/// fields are validated.
		/// </summary>
		public override void SaveSettings()
		{
			System.Collections.ArrayList encryptionSettings = new System.Collections.ArrayList();

			//Save password settings first, in case we need to call 
			//save permanent settings with values other than the field values.
			if (!checkBoxPromptAtCreation.Checked)
			{
				if (checkBoxEnablePermissions.Checked || checkBoxRequireOpenPassword.Checked)
				{
					bool	bOpenErr		= false;
					bool	bMasterErr		= false;
					string	sOpenPw			= "";
					string	sMasterPw		= "";
					string	sErrTitle		= null;
					bool	bPwOk			= false;
					while(!bPwOk)
					{
						//Check each password error state and grab the text values.
						bOpenErr = bMasterErr = false;
						if (!m_bOpenPwCached && checkBoxRequireOpenPassword.Checked)
						{
							//Check for open password input error.
							if (textBoxOpenPassword1.Text.Length < 1)
							{
								bOpenErr = true;
								sOpenPw = textBoxOpenPassword1.Text;
								sErrTitle = CoreLoc.Translated.ErrTitlePasswordMustBeOneCharacterOrMore;
							}
							else if (textBoxOpenPassword1.Text != textBoxOpenPassword2.Text)
							{
								bOpenErr = true;
								sOpenPw = textBoxOpenPassword1.Text;
								sErrTitle = CoreLoc.Translated.ErrTitlePleaseConfirmPasswords;
							}
						}

						if (!m_bMasterPwCached && checkBoxEnablePermissions.Checked)
						{
							//Check for master password input error.
							if (textBoxMasterPassword1.Text.Length < 1)
							{
								bMasterErr = true;
								sMasterPw = textBoxMasterPassword1.Text;
								sErrTitle = CoreLoc.Translated.ErrTitlePasswordMustBeOneCharacterOrMore;
							}
							else if (textBoxMasterPassword1.Text == textBoxOpenPassword1.Text)
							{
								bOpenErr = true;
								bMasterErr = true;
								sOpenPw = textBoxOpenPassword1.Text;
								sMasterPw = textBoxMasterPassword1.Text;
								sErrTitle = CoreLoc.Translated.ErrTitlePasswordsMustDiffer;
							}
							else if (textBoxMasterPassword1.Text != textBoxMasterPassword2.Text)
							{
								bMasterErr = true;
								sMasterPw = textBoxMasterPassword1.Text;
								sErrTitle = CoreLoc.Translated.ErrTitlePleaseConfirmPasswords;
							}
						}

						if (!bOpenErr && !bMasterErr)
						{
							//All passwords are set correctly, so we are done.
							bPwOk = true;
						}
						else
						{
							//We need to show the dlg.

							using EnterPassword dlgPassword = new EnterPassword(bMasterErr, bOpenErr, sMasterPw, sOpenPw, false);
							dlgPassword.Text = sErrTitle;
							System.Windows.Forms.DialogResult dr = dlgPassword.ShowDialog(
								new WinWrapper(m_oPlugin.Hwnd));
							if (System.Windows.Forms.DialogResult.Cancel == dr)
							{
								//We don't want to cancel the parent dialog, so we explicitly
								//change the result state.
								base.FindForm().DialogResult = System.Windows.Forms.DialogResult.None;
								return;
							}

							if (bOpenErr)
								textBoxOpenPassword1.Text = textBoxOpenPassword2.Text = dlgPassword.OwnerPassword;
							if (bMasterErr)
								textBoxMasterPassword1.Text = textBoxMasterPassword2.Text = dlgPassword.PermissionsPassword;
						}

					} //while

					//Cache password value if not cached, we have already validated fields above.
					if (!m_bMasterPwCached)
					{
						if (checkBoxEnablePermissions.Checked)
						{
							SetSetting("PermissionsPW", BBEncryption.Encrypt(textBoxMasterPassword1.Text));
							encryptionSettings.Add("PermissionsPW" + ENCRIPTION_KEY_VALUE_DIVIDER + BBEncryption.Encrypt(textBoxMasterPassword1.Text));
						}
						else
						{
							SetSetting("PermissionsPW", "");
							encryptionSettings.Add("PermissionsPW" + ENCRIPTION_KEY_VALUE_DIVIDER);
						}
					}
					else
					{
						encryptionSettings.Add("PermissionsPW" + ENCRIPTION_KEY_VALUE_DIVIDER + GetSetting("PermissionsPW", ""));
					}

					if (!m_bOpenPwCached)
					{
						if (checkBoxRequireOpenPassword.Checked)
						{
							SetSetting("OwnerPW", BBEncryption.Encrypt(textBoxOpenPassword1.Text));
							encryptionSettings.Add("OwnerPW" + ENCRIPTION_KEY_VALUE_DIVIDER + BBEncryption.Encrypt(textBoxOpenPassword1.Text));
						}
						else
						{
							SetSetting("OwnerPW", "");
							encryptionSettings.Add("OwnerPW" + ENCRIPTION_KEY_VALUE_DIVIDER);
						}
					}
					else
					{
						encryptionSettings.Add("OwnerPW" + ENCRIPTION_KEY_VALUE_DIVIDER + GetSetting("OwnerPW", ""));
					}
				}
			}

			//The password values are now either cached or
			//updated from the GUI to the registry.
			//We need to save the settings off for permanent use.
			SetSetting("Prompt",		checkBoxPromptAtCreation.Checked);
			SetSetting("Permissions",	checkBoxEnablePermissions.Checked);
			SetSetting("Owner",			checkBoxRequireOpenPassword.Checked);

			encryptionSettings.Add("Prompt"		+ ENCRIPTION_KEY_VALUE_DIVIDER + (checkBoxPromptAtCreation.Checked		? "1" : "0"));
			encryptionSettings.Add("Permissions"+ ENCRIPTION_KEY_VALUE_DIVIDER + (checkBoxEnablePermissions.Checked		? "1" : "0"));
			encryptionSettings.Add("Owner"		+ ENCRIPTION_KEY_VALUE_DIVIDER + (checkBoxRequireOpenPassword.Checked	? "1" : "0"));

			//Permissions
			bool	bPrinting		= false;
			int		nPrintQuality	= 0;
			bool	bModifications	= false;
			bool	bAnnotations	= false;
			bool	bSign			= false;
			bool	bInsert			= false;
			bool	bCopy			= false;
			bool	bCopyForAccess	= false;

			if (checkBoxCopy.Checked)
			{
				bCopy			= true;
				bCopyForAccess	= true;
			}
			if (checkBoxCopyForAccess.Checked)
			{
				bCopyForAccess	= true;
			}

			if(checkBoxAllowChanges.Checked)
			{
				switch(comboBoxAllowChanges.SelectedIndex)
				{
					case CHANGE_INDEX_FORMS_INCLUDE_SIGNING:
						bSign			= true;
						break;
					case CHANGE_INDEX_FORMS_AND_COMMENTING:
						bAnnotations	= true;
						bSign			= true;
						break;
					case CHANGE_INDEX_DOCUMENT_ASSEMBLY:
						bInsert			= true;
						break;
					case CHANGE_INDEX_ALL_OTHER_MODIFICATIONS:
						bModifications	= true;
						bAnnotations	= true;
						bSign			= true;
						break;
					default:
						break;

				}
			}

			if(checkBoxAllowPrinting.Checked)
			{
				bPrinting		= true;
				nPrintQuality	= comboBoxPrintQuality.SelectedIndex;
			}

			SetSetting("EnablePrinting",	bPrinting);
			SetSetting("PrintQuality",		nPrintQuality.ToString());
			SetSetting("Modify",			bModifications);
			SetSetting("Annotations",		bAnnotations);
			SetSetting("Sign",				bSign);
			SetSetting("Insert",			bInsert);
			SetSetting("Copy",				bCopy);
			SetSetting("CopyForAccess",		bCopyForAccess);

			encryptionSettings.Add("EnablePrinting"	+ ENCRIPTION_KEY_VALUE_DIVIDER + (bPrinting		? "1" : "0"));
			encryptionSettings.Add("PrintQuality"	+ ENCRIPTION_KEY_VALUE_DIVIDER + nPrintQuality.ToString() );
			encryptionSettings.Add("Modify"			+ ENCRIPTION_KEY_VALUE_DIVIDER + (bModifications ? "1" : "0"));
			encryptionSettings.Add("Annotations"	+ ENCRIPTION_KEY_VALUE_DIVIDER + (bAnnotations	? "1" : "0"));
			encryptionSettings.Add("Sign"			+ ENCRIPTION_KEY_VALUE_DIVIDER + (bSign			? "1" : "0"));
			encryptionSettings.Add("Insert"			+ ENCRIPTION_KEY_VALUE_DIVIDER + (bInsert		? "1" : "0"));
			encryptionSettings.Add("Copy"			+ ENCRIPTION_KEY_VALUE_DIVIDER + (bCopy			? "1" : "0"));
			encryptionSettings.Add("CopyForAccess"	+ ENCRIPTION_KEY_VALUE_DIVIDER + (bCopyForAccess? "1" : "0"));

			if(m_oPlugin.PushbuttonPub.PluginName.Contains("Revit"))
			{
				m_oPlugin.GetActiveDoc().SetNativeData("Encryption", (string[])encryptionSettings.ToArray(typeof(string)));
			}
		}

		/// <summary>
		/// Prompts the user for password information if needed.
		/// </summary>
		/// <param name="pFileName"></param>
		public override void OnSaveAsBegin(string pFileName)
		{
			if ( m_bSaveAsReady )
			{
				if ( GetSetting("Prompt", true) )
				{
					if (Path.GetExtension(pFileName).ToLower() != ".pdf")
						return;

					bool bUsePermissions	= GetSetting("Permissions", false);
					bool bUseOpen			= GetSetting("Owner", false);

					if ( bUsePermissions | bUseOpen )
					{
						try
						{
							using EnterPassword	dlgPassword = new EnterPassword(bUsePermissions, bUseOpen, "", "", true);
							DialogResult	dr			= dlgPassword.ShowDialog(
								new WinWrapper(m_oPlugin.Hwnd));
							if (DialogResult.Cancel == dr)
							{
								//If the user hit cancel, just assume both boxes were unchecked.
								//This tells us not to prompt for creation, but use settings in
								//the document.
								bUsePermissions	= false;
								bUseOpen		= false;
							}

							//Cache passwords, we are saving as a new file, but the plugin
							//can't handle that, so we are not supporting it.
							if ( bUsePermissions ) 
							{
								SetSetting("PermissionsPW",	BBEncryption.Encrypt(dlgPassword.PermissionsPassword));
								SetSetting("Permissions",	true);
							}
							else
								SetSetting("Permissions",	false);

							if ( bUseOpen ) 
							{
								SetSetting("OwnerPW",	BBEncryption.Encrypt(dlgPassword.OwnerPassword));
								SetSetting("Owner",		true);
							}
							else
								SetSetting("Owner",		false);
						}
						catch(Exception ex)
						{
							PushbuttonPub.log.Err("Tab.PDFEncryptTab.OnAddPage()", null, ex);
						}
					}
				}

				m_bSaveAsReady = false;
			}
		}

		public override void OnSaveAsEnd(string pPdfFileName)
		{
			if (!m_bBatch)
				m_bSaveAsReady = true;
		}

		public override void OnBatchBegin()
		{
			m_bBatch = true;
		}

		public override void OnBatchEnd()
		{
			m_bBatch = false;
			m_bSaveAsReady = true;
		}

		#endregion

		#region Registry utilities

		private bool GetSetting(string pKey, bool pDefault)
		{
			string defStr = (pDefault) ? "1" : "0";
			string result = GetSetting(pKey, defStr);
			return (!result.Equals("0"));
		}

		private void SetSetting(string pKey, bool pValue)
		{
			string valueStr = (pValue) ? "1" : "0";
			SetSetting(pKey, valueStr);
		}

		private string GetSetting(string pKey, string pDefault)
		{
			if (m_aSecuritySettingsArr != null && m_aSecuritySettingsArr.Length > 0)
			{
				for (int i = 0; i < m_aSecuritySettingsArr.Length; i++)
				{
					if( m_aSecuritySettingsArr[i].StartsWith(pKey + ENCRIPTION_KEY_VALUE_DIVIDER))
					{
						return m_aSecuritySettingsArr[i].Substring(m_aSecuritySettingsArr[i].IndexOf(ENCRIPTION_KEY_VALUE_DIVIDER) + 4).Trim();
					}
				}
			}
			else
			{
				string result = "";
				string brewRegPath = ((DataHash)m_oPlugin.GlobalConversionSettings).GetString("BrewRegPath");
				IBBRegistryKey regKey = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(brewRegPath + @"\Encryption");

				if (regKey != null)
				{
					object obj = regKey.GetValue(pKey, pDefault);
					result = (obj == null) ? pDefault : (string)obj;
					regKey.Close();
					return result;
				}
			}

			return pDefault;
		}

		private void SetSetting(string pKey, string pValue)
		{
			string brewRegPath = ((DataHash)m_oPlugin.GlobalConversionSettings).GetString("BrewRegPath");
			IBBRegistryKey regKey = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(brewRegPath + @"\Encryption");

			if (regKey != null)
			{
				regKey.SetValue(pKey, pValue);
				regKey.Close();
			}
		}

		#endregion

		#region Control Handlers

		private void checkBoxPromptAtCreation_CheckedChanged(object sender, EventArgs e)
		{
			if ( !m_bLoading )
				UpdateLogic();
		}

		private void checkBoxRequireOpenPassword_CheckedChanged(object sender, EventArgs e)
		{
			if ( !m_bLoading )
				UpdateLogic();
		}

		private void checkBoxEnablePermissions_CheckedChanged(object sender, EventArgs e)
		{
			if ( !m_bLoading )
				UpdateLogic();
		}

		private void checkBoxAllowPrinting_CheckedChanged(object sender, EventArgs e)
		{
			if ( !m_bLoading )
				UpdateLogic();
		}

		private void checkBoxAllowChanges_CheckedChanged(object sender, EventArgs e)
		{
			if ( !m_bLoading )
				UpdateLogic();
		}

		private void checkBoxCopy_CheckedChanged(object sender, EventArgs e)
		{
			if (checkBoxCopy.Checked)
				checkBoxCopyForAccess.Checked = true;
		}

		private void checkBoxCopyForAccess_CheckedChanged(object sender, EventArgs e)
		{
			if (!checkBoxCopyForAccess.Checked)
				checkBoxCopy.Checked = false;			
	}

		private void textBoxOpenPassword1_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			//Now we are going to discard keystrokes that are not printable
			//ascii keys or backspace.
			//All printable ascii (from32(sp) to 126(~)) + 128(extended ascii)

			if (e.KeyChar == '\b')
			{
				//if backspace, allow this to proceed.
				e.Handled = false;
			}
			else if ( e.KeyChar < 32 || e.KeyChar > 128)
			{
				e.Handled = true;
			}

			//Clear any cached values.
			if (m_bOpenPwCached)
				textBoxOpenPassword1.Text = "";
			m_bOpenPwCached = false;
			textBoxOpenPassword2.Text = "";			
		}

		private void textBoxOpenPassword2_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			//Now we are going to discard keystrokes that are not printable
			//ascii keys or backspace.
			//All printable ascii (from32(sp) to 126(~)) + 128(extended ascii)

			if (e.KeyChar == '\b')
			{
				//if backspace, allow this to proceed.
				e.Handled = false;
			}
			else if ( e.KeyChar < 32 || e.KeyChar > 128)
			{
				e.Handled = true;
			}

			//Clear any cached values.
			if (m_bOpenPwCached)
			{
				textBoxOpenPassword1.Text = "";
				textBoxOpenPassword2.Text = "";
			}
			m_bOpenPwCached = false;
		}

		private void textBoxMasterPassword1_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			//Now we are going to discard keystrokes that are not printable
			//ascii keys or backspace.
			//All printable ascii (from32(sp) to 126(~)) + 128(extended ascii)

			if (e.KeyChar == '\b')
			{
				//if backspace, allow this to proceed.
				e.Handled = false;
			}
			else if ( e.KeyChar < 32 || e.KeyChar > 128)
			{
				e.Handled = true;
			}

			//Clear any cached values.
			if (m_bMasterPwCached)
				textBoxMasterPassword1.Text = "";
			m_bMasterPwCached = false;
			textBoxMasterPassword2.Text = "";			
		}

		private void textBoxMasterPassword2_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			//Now we are going to discard keystrokes that are not printable
			//ascii keys or backspace.
			//All printable ascii (from32(sp) to 126(~)) + 128(extended ascii)

			if (e.KeyChar == '\b')
			{
				//if backspace, allow this to proceed.
				e.Handled = false;
			}
			else if ( e.KeyChar < 32 || e.KeyChar > 128)
			{
				e.Handled = true;
			}

			//Clear any cached values.
			if (m_bMasterPwCached)
			{
				textBoxMasterPassword1.Text = "";
				textBoxMasterPassword2.Text = "";
			}
			m_bMasterPwCached = false;
		}

		private void textBox_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			m_oSelectAllTextBox = sender as PasswordTextBox;
			if (m_oSelectAllTextBox != null)
			{
				// Only care about the cached password fields
				if ((m_bOpenPwCached && (m_oSelectAllTextBox == textBoxOpenPassword1 || m_oSelectAllTextBox == textBoxOpenPassword2)) ||
					(m_bMasterPwCached && (m_oSelectAllTextBox == textBoxMasterPassword1 || m_oSelectAllTextBox == textBoxMasterPassword2)))
				{
					m_bAllowSelectionAll = true;
					m_oSelectAllMousePos = e.Location;
				}
				else
				{
					m_bAllowSelectionAll = false;
				}
			}
		}

		private void textBox_MouseMove(object sender, MouseEventArgs e)
		{
			// Mouse is being dragged so we don't want to do our select all logic
			if (m_bAllowSelectionAll)
			{
				if (Math.Abs(e.X - m_oSelectAllMousePos.X) > 4 || Math.Abs(e.Y - m_oSelectAllMousePos.Y) > 4)
				{
					m_bAllowSelectionAll = false;
				}
			}
		}

		private void textBox_MouseUp(object sender, MouseEventArgs e)
		{
			// Only do something if we didn't select anything and this still allowed to select the whole text
			if (m_bAllowSelectionAll && (m_oSelectAllTextBox.SelectionLength == 0))
			{
				m_oSelectAllTextBox.SelectAll();
			}
		}

		#endregion		
	}
}
