/*
 * Script command that puts an open password on the active document, keeping its current permission
 * flags and taking the encryption level from an optional second argument.
 */
using System;
using System.Collections.Generic;

namespace DradeZa.Script.Commands
{
	internal class SCmdSetOpenPassword : ASCmd
	{
		public override ScriptCmdTypeEnum CmdType
		{
			get
			{
				return SCmdSetOpenPassword.CMD_TYPE;
			}
		}

		internal static HelpSCmd CmdHelpInfo()
		{
			HelpSCmd helpSCmd = new HelpSCmd(SCmdSetOpenPassword.NAME, SCmdSetOpenPassword.CMD_TYPE, "Sets open password on active document.");
			helpSCmd.AddParam("pOpenPassword", SCmdParamType.String, "The open password need to open PDF");
			helpSCmd.AddParam("pEncryptionLevel", SCmdParamType.String, true, "AES128", "Encryption Level to use. Values can be RC4, AES128 or AES256.");
			helpSCmd.AddExample(SCmdExampleType.Script, "SetOpenPassword(“abacadabra”)");
			return helpSCmd;
		}

		public SCmdSetOpenPassword(ScriptEngine pScriptEngine, string pCmd, System.Collections.Generic.List<string> pParms)
			: base(pScriptEngine, pCmd, pParms)
		{
		}

		public override bool Run()
		{
			this.ReportRun();
			// One or two arguments: the password and an optional encryption level.
			if (this.m_oParameters.Count < 1 || this.m_oParameters.Count > 2)
			{
				throw new System.Exception("Invalid SetOpenPassword Parameters");
			}
			Document activeDocument = this.m_oScriptEngine.ActiveDocument;
			string newPassword = this.m_oParameters[0];
			EncryptionLevelEnum encryptionLevel = EncryptionLevelEnum.AES128;
			if (this.m_oParameters.Count >= 2)
			{
				// Matching is exact and case-sensitive, so "aes128" throws; without the argument
				// AES128 is used.
				switch (this.m_oParameters[1])
				{
				case "RC4":
					encryptionLevel = EncryptionLevelEnum.RC4;
					break;
				case "AES128":
					encryptionLevel = EncryptionLevelEnum.AES128;
					break;
				case "AES256":
					encryptionLevel = EncryptionLevelEnum.AES256;
					break;
				default:
					throw new System.Exception("Invalid SetOpenPassword Encryption Level");
				}
			}
			// Checked after argument parsing but before any change, so a document whose owner
			// password is set but was not unlocked is never modified.
			if (activeDocument.SecurityOwnerPasswordSet && !activeDocument.SecurityOwnerUnlocked)
			{
				throw new System.Exception("To change security, this document must have been opened with the owner password");
			}
			// Passes null where SetPDFSecurity passes the permission password, and reuses the
			// document's existing FileFlags rather than building new ones.
			activeDocument.SetSecurityPrivilegeFlags(encryptionLevel, null, newPassword, activeDocument.DocSecurityFlags.FileFlags);
			return true;
		}

		public const string NAME = "SetOpenPassword";

		public const string NAME_LOWER = "setopenpassword";

		public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
	}
}
