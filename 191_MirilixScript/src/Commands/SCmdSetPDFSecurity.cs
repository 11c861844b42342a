/*
 * Runs the SetPDFSecurity script command. It parses an integer of script-level permission bits,
 * translates each set bit into the engine's PrivilegesFlags, and applies the result with the owner
 * password, an optional open password and an encryption level. The base privilege value is built
 * first, and then one independent test per bit ORs in the matching privilege. As with
 * SetOpenPassword, changes are refused when an owner password is set but not unlocked.
 */
using System;
using System.Collections.Generic;

using DradeZa;
using DradeZa.Security;

namespace Mirilix.Script.Commands
{
	internal class SCmdSetPDFSecurity : ASCmd
	{
		/// <summary>
		/// These bit values match the pFlags table in BuildHelp (1 through 128), and the two must
		/// stay in step.
		/// </summary>
		private enum PDFSecurityFlags
		{
			Print = 1 << 0,
			PrintLowOnly = 1 << 1,
			FillForms = 1 << 2,
			EditMarkups = 1 << 3,
			EditDocument = 1 << 4,
			PageManipulation = 1 << 5,
			CopyContent = 1 << 6,
			Accessibility = 1 << 7
		}

		public const string NAME = "SetPDFSecurity";
		public const string NAME_LOWER = "setpdfsecurity";
		public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
		#region Properties
		public override ScriptCmdTypeEnum CmdType
		{
			get { return ScriptCmdTypeEnum.All; }
		}
		internal static HelpSCmd BuildHelp()
		{
			HelpSCmd cmd = new HelpSCmd(NAME, ScriptCmdTypeEnum.All, "Applies security permissions to the active document.");
			cmd.AddParam("pPermissionPassword", SCmdParamType.String, "Password to lock pdf permissions");
			cmd.AddParam("pFlags", SCmdParamType.NumberInt, "Specifies what permission are allowed\r\n\r\n  Print = 1\r\n  PrintLowOnly = 2\r\n  FillForms = 4\r\n  EditMarkups = 8\r\n  EditDocument = 16\r\n  PageManipulation = 32\r\n  CopyContent = 64\r\n  Accessibility = 128\r\n\r\nAdd together values to set permissions\r\n\r\n");
			cmd.AddParam("pOpenPassword", SCmdParamType.String, true, "Password used to open the pdf file");
			cmd.AddParam("pEncryptionLevel", SCmdParamType.String, true, "AES128", "Encryption Level to use. Values can be RC4, AES128 or AES256.");

			cmd.AddExample(SCmdExampleType.Script, "SetPDFSecurity(“master”, 1)");
			cmd.AddExample(SCmdExampleType.Script, "SetPDFSecurity(“master”, 13, “open”)");

			return (cmd);
		}
		#endregion

		#region Constructor
		public SCmdSetPDFSecurity(ScriptEngine pScriptEngine, string pCmd, List<string> pParms) :
			base(pScriptEngine, pCmd, pParms)
		{
		}
		#endregion

		#region Methods
		public override bool Run()
		{
			ReportRun();

			if (m_oParameters.Count < 2 || m_oParameters.Count > 4)
			{
				throw new System.Exception("Invalid PDFSecurity Parameters");
			}

			Document pdfDocument = m_oScriptEngine.ActiveDocument;
			string ownerPassword = m_oParameters[0];
			// Int32.Parse throws on non-numeric input. Bits above 128 have no test below and are
			// ignored. For example, 13 = 1 + 4 + 8 grants Print, FillForms and EditMarkups.
			PDFSecurityFlags localPDFSecurityFlags = (PDFSecurityFlags)Int32.Parse(m_oParameters[1]);

			PrivilegesFlags pdfPrivileges = PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8 | PrivilegesFlags._Reserved13to32; // no privileges (the engine's own value for that)

			// Print always adds PrintDoc, and PrintDocHigh is added only when PrintLowOnly is
			// clear. So 1 grants both, 3 grants PrintDoc only, and 2 alone grants no printing.
			if ((localPDFSecurityFlags & PDFSecurityFlags.Print) ==
				PDFSecurityFlags.Print)
			{
				if ((localPDFSecurityFlags & PDFSecurityFlags.PrintLowOnly) !=
					PDFSecurityFlags.PrintLowOnly)
				{
					pdfPrivileges |= PrivilegesFlags.PrintDocHigh;
				}

				pdfPrivileges |= PrivilegesFlags.PrintDoc;
			}

			if ((localPDFSecurityFlags & PDFSecurityFlags.CopyContent) ==
				PDFSecurityFlags.CopyContent)
			{
				pdfPrivileges |= PrivilegesFlags.CopyFrom;
			}

			if ((localPDFSecurityFlags & PDFSecurityFlags.Accessibility) ==
				PDFSecurityFlags.Accessibility)
			{
				// Accessibility maps to its own privilege, independent of the CopyContent bit.
				pdfPrivileges |= PrivilegesFlags.CopyFromWAccess;
			}

			if ((localPDFSecurityFlags & PDFSecurityFlags.FillForms) ==
				PDFSecurityFlags.FillForms)
			{
				pdfPrivileges |= PrivilegesFlags.FillFormFields;
			}

			if ((localPDFSecurityFlags & PDFSecurityFlags.PageManipulation) ==
				PDFSecurityFlags.PageManipulation)
			{
				pdfPrivileges |= PrivilegesFlags.AssembleDoc;
			}

			if ((localPDFSecurityFlags & PDFSecurityFlags.EditMarkups) ==
				PDFSecurityFlags.EditMarkups)
			{
				pdfPrivileges |= PrivilegesFlags.Commenting;
			}

			if ((localPDFSecurityFlags & PDFSecurityFlags.EditDocument) ==
				PDFSecurityFlags.EditDocument)
			{
				pdfPrivileges |= PrivilegesFlags.ModifyDoc;
			}

			// By default, the open password argument is null when the document already has a user
			// password and an empty string otherwise; a third parameter replaces either.
			string userPassWord = pdfDocument.SecurityUserPasswordSet ? null : "";
			if (m_oParameters.Count >= 3)
			{
				userPassWord = m_oParameters[2];
			}

			EncryptionLevelEnum encryptionLevel = EncryptionLevelEnum.AES128;

			if (m_oParameters.Count >= 4)
			{
				// This will throw out exceptions when it can't convert 
				// the argument into an EncryptionLevelEnum 
				switch (m_oParameters[3])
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

			// This is the same gate as in SetOpenPassword: no owner password, or an unlocked one.
			if (pdfDocument.SecurityOwnerPasswordSet == false ||
				(pdfDocument.SecurityOwnerPasswordSet == true &&
				pdfDocument.SecurityOwnerUnlocked == true))
			{
				pdfDocument.SetSecurityPrivilegeFlags(encryptionLevel,
					ownerPassword, userPassWord, pdfPrivileges);
			}
			else
			{
				throw new System.Exception("Did not open file with owner password!");
			}

			// Returns true on every path that reaches here; failures surface as exceptions.
			return (true);
		}
		#endregion
	}
}
