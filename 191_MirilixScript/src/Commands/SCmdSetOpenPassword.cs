/*
 * Runs the SetOpenPassword script command, which sets the password needed to open the active
 * document at a chosen encryption level. It keeps the document's existing permission flags and
 * passes null for the owner password argument. The change is allowed only when the document has no
 * owner password, or its owner password was unlocked.
 */
using System;
using System.Collections.Generic;

using DradeZa;
using DradeZa.Security;

namespace Mirilix.Script.Commands
{
	internal class SCmdSetOpenPassword : ASCmd
	{
		public const string NAME = "SetOpenPassword";
		public const string NAME_LOWER = "setopenpassword";
		public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
		#region Properties
		public override ScriptCmdTypeEnum CmdType
		{
			get { return ScriptCmdTypeEnum.All; }
		}
		internal static HelpSCmd BuildHelp()
		{
			HelpSCmd cmd = new HelpSCmd(NAME, ScriptCmdTypeEnum.All, "Sets open password on active document.");
			cmd.AddParam("pOpenPassword", SCmdParamType.String, "The open password need to open PDF");
			cmd.AddParam("pEncryptionLevel", SCmdParamType.String, true, "AES128", "Encryption Level to use. Values can be RC4, AES128 or AES256.");
			cmd.AddExample(SCmdExampleType.Script, "SetOpenPassword(“abacadabra”)");

			return (cmd);
		}
		#endregion

		#region Constructor
		public SCmdSetOpenPassword(ScriptEngine pScriptEngine, string pCmd, List<string> pParms) :
			base(pScriptEngine, pCmd, pParms)
		{
		}
		#endregion

		#region Methods
		public override bool Run()
		{
			ReportRun();
			if (m_oParameters.Count < 1 || m_oParameters.Count > 2)
			{
				throw new System.Exception("Invalid SetOpenPassword Parameters");
			}

			Document pdfDocument = m_oScriptEngine.ActiveDocument;
			string openPassword = m_oParameters[0];
			// AES128 applies when the second parameter is omitted.
			EncryptionLevelEnum encryptLevel = EncryptionLevelEnum.AES128;

			// This will throw out exceptions when it can't convert 
			// the argument into an EncryptionLevelEnum 
			if (m_oParameters.Count >= 2)
			{
				// Matching is case-sensitive, so "aes128" throws.
				switch (m_oParameters[1])
				{
					case "RC4":
						encryptLevel = EncryptionLevelEnum.RC4;
						break;
					case "AES128":
						encryptLevel = EncryptionLevelEnum.AES128;
						break;
					case "AES256":
						encryptLevel = EncryptionLevelEnum.AES256;
						break;
					default:
						throw new System.Exception("Invalid SetOpenPassword Encryption Level");
				}
			}

			// This condition is equivalent to: no owner password is set, or the owner password is
			// unlocked.
			if (pdfDocument.SecurityOwnerPasswordSet == false ||
				(pdfDocument.SecurityOwnerPasswordSet == true && pdfDocument.SecurityOwnerUnlocked == true))
			{
				// Passing the current DocSecurityFlags.FileFlags back in keeps the existing
				// permissions unchanged.
				pdfDocument.SetSecurityPrivilegeFlags(encryptLevel,
					null, openPassword, pdfDocument.DocSecurityFlags.FileFlags);
			}
			else
			{
				throw new System.Exception("To change security, this document must have been opened with the owner password");
			}

			return true;
		}
		#endregion
	}
}
