/*
 * Script command that turns a user-facing permission bitmask into PDF permission bits and applies
 * them with a permission password, an optional open password and an optional encryption level. Run
 * checks the argument count, builds the privilege flags, picks the open password and level, then
 * refuses to go on if the owner password is set but not unlocked.
 */
using System;
using System.Collections.Generic;

namespace DradeZa.Script.Commands
{
	internal class SCmdSetPDFSecurity : ASCmd
	{
		public override ScriptCmdTypeEnum CmdType
		{
			get
			{
				return SCmdSetPDFSecurity.CMD_TYPE;
			}
		}

		internal static HelpSCmd CmdHelpInfo()
		{
			HelpSCmd helpSCmd = new HelpSCmd(SCmdSetPDFSecurity.NAME, SCmdSetPDFSecurity.CMD_TYPE, "Applies security permissions to the active document.");
			helpSCmd.AddParam("pPermissionPassword", SCmdParamType.String, "Password to lock pdf permissions");
			helpSCmd.AddParam("pFlags", SCmdParamType.NumberInt, "Specifies what permission are allowed\r\n\r\n  Print = 1\r\n  PrintLowOnly = 2\r\n  FillForms = 4\r\n  EditMarkups = 8\r\n  EditDocument = 16\r\n  PageManipulation = 32\r\n  CopyContent = 64\r\n  Accessibility = 128\r\n\r\nAdd together values to set permissions\r\n\r\n");
			helpSCmd.AddParam("pOpenPassword", SCmdParamType.String, true, "Password used to open the pdf file");
			helpSCmd.AddParam("pEncryptionLevel", SCmdParamType.String, true, "AES128", "Encryption Level to use. Values can be RC4, AES128 or AES256.");
			helpSCmd.AddExample(SCmdExampleType.Script, "SetPDFSecurity(“master”, 1)");
			helpSCmd.AddExample(SCmdExampleType.Script, "SetPDFSecurity(“master”, 13, “open”)");
			return helpSCmd;
		}

		public SCmdSetPDFSecurity(ScriptEngine pScriptEngine, string pCmd, System.Collections.Generic.List<string> pParms)
			: base(pScriptEngine, pCmd, pParms)
		{
		}

		public override bool Run()
		{
			this.ReportRun();
			if (this.m_oParameters.Count < 2 || this.m_oParameters.Count > 4)
			{
				throw new System.Exception("Invalid PDFSecurity Parameters");
			}
			Document activeDocument = this.m_oScriptEngine.ActiveDocument;
			string permissionPassword = this.m_oParameters[0];
			// int.Parse throws on non-numeric text; bits outside the eight listed values are never
			// tested, so they have no effect.
			SCmdSetPDFSecurity.PDFSecurityFlags securityFlags = (SCmdSetPDFSecurity.PDFSecurityFlags)int.Parse(this.m_oParameters[1]);
			// The reserved bits are always set; each allowed permission then adds its own bit.
			PrivilegesFlags privilegesFlags = PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8 | PrivilegesFlags._Reserved13to32;
			if ((securityFlags & SCmdSetPDFSecurity.PDFSecurityFlags.Print) == SCmdSetPDFSecurity.PDFSecurityFlags.Print)
			{
				// Print alone (1) also grants Bit12, full-quality printing in the PDF bit layout;
				// Print plus PrintLowOnly (3) gives Bit3 only; PrintLowOnly without Print grants
				// nothing. Example: 13 = Print + FillForms + EditMarkups yields Bit3, Bit12, Bit9
				// and Bit6.
				if ((securityFlags & SCmdSetPDFSecurity.PDFSecurityFlags.PrintLowOnly) != SCmdSetPDFSecurity.PDFSecurityFlags.PrintLowOnly)
				{
					privilegesFlags |= PrivilegesFlags.Bit12;
				}
				privilegesFlags |= PrivilegesFlags.Bit3;
			}
			if ((securityFlags & SCmdSetPDFSecurity.PDFSecurityFlags.CopyContent) == SCmdSetPDFSecurity.PDFSecurityFlags.CopyContent)
			{
				privilegesFlags |= PrivilegesFlags.Bit5;
			}
			if ((securityFlags & SCmdSetPDFSecurity.PDFSecurityFlags.Accessibility) == SCmdSetPDFSecurity.PDFSecurityFlags.Accessibility)
			{
				privilegesFlags |= PrivilegesFlags.Bit10;
			}
			if ((securityFlags & SCmdSetPDFSecurity.PDFSecurityFlags.FillForms) == SCmdSetPDFSecurity.PDFSecurityFlags.FillForms)
			{
				privilegesFlags |= PrivilegesFlags.Bit9;
			}
			if ((securityFlags & SCmdSetPDFSecurity.PDFSecurityFlags.PageManipulation) == SCmdSetPDFSecurity.PDFSecurityFlags.PageManipulation)
			{
				privilegesFlags |= PrivilegesFlags.Bit11;
			}
			if ((securityFlags & SCmdSetPDFSecurity.PDFSecurityFlags.EditMarkups) == SCmdSetPDFSecurity.PDFSecurityFlags.EditMarkups)
			{
				privilegesFlags |= PrivilegesFlags.Bit6;
			}
			if ((securityFlags & SCmdSetPDFSecurity.PDFSecurityFlags.EditDocument) == SCmdSetPDFSecurity.PDFSecurityFlags.EditDocument)
			{
				privilegesFlags |= PrivilegesFlags.Bit4;
			}
			string openPassword;
			// Default open password is null if the document already has a user password and an
			// empty string otherwise; a third argument replaces either.
			if (activeDocument.SecurityUserPasswordSet)
			{
				openPassword = null;
			}
			else
			{
				openPassword = "";
			}
			if (this.m_oParameters.Count >= 3)
			{
				openPassword = this.m_oParameters[2];
			}
			EncryptionLevelEnum encryptionLevel = EncryptionLevelEnum.AES128;
			if (this.m_oParameters.Count >= 4)
			{
				// Exact, case-sensitive match; AES128 when omitted.
				switch (this.m_oParameters[3])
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
			// Checked last, after all parsing, so argument errors are reported even for a locked
			// document.
			if (activeDocument.SecurityOwnerPasswordSet && !activeDocument.SecurityOwnerUnlocked)
			{
				throw new System.Exception("Did not open file with owner password!");
			}
			activeDocument.SetSecurityPrivilegeFlags(encryptionLevel, permissionPassword, openPassword, privilegesFlags);
			return true;
		}

		public const string NAME = "SetPDFSecurity";

		public const string NAME_LOWER = "setpdfsecurity";

		public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;

		/// <summary>
		/// Input bits as listed in the help text; PrintLowOnly takes the implicit value 2.
		/// </summary>
		private enum PDFSecurityFlags
		{
			Print = 1,
			PrintLowOnly,
			FillForms = 4,
			EditMarkups = 8,
			EditDocument = 16,
			PageManipulation = 32,
			CopyContent = 64,
			Accessibility = 128
		}
	}
}
