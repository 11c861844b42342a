using System;
using System.Collections.Generic;


namespace DradeZa.Script.Commands
{
	/// <summary>
	/// Command: 
	/// open
	///     <filename>[<password>]
	/// 
	/// Parameters:
	///     <filename> - Full path and filename of PDF file
	///     <password> - Password of PDF file to open
	/// 
	/// Opens the specified PDF file and pushes it to the top of the document stack thus 
	/// making it active.
	/// </summary>
	internal class SCmdOpen : ASCmd
	{
		public const string NAME = "Open";
		public const string NAME_LOWER = "open";
		/// <summary>
		/// Open is also allowed in watched-folder scripts, unlike most Normal commands.
		/// </summary>
		public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal | ScriptCmdTypeEnum.WatchedFolder;

		public override ScriptCmdTypeEnum CmdType
		{
			get
			{
				return ScriptCmdTypeEnum.Normal | ScriptCmdTypeEnum.WatchedFolder;
			}
		}

		#region Help Information
		internal static HelpSCmd GetStaticHelpSCmd()
		{
			HelpSCmd oHelp = new HelpSCmd(NAME, 
				ScriptCmdTypeEnum.Normal | ScriptCmdTypeEnum.WatchedFolder,
				"Opens the specified PDF file and pushes it to the top of the document stack \r\n" +
				"thus making it active. If a password is required to open the PDF file, the \r\n" +
				"password can be passed as the second parameter.");
			oHelp.AddParam("pFilename", SCmdParamType.String, false,
				"Filename of PDF file to open");
			oHelp.AddParam("pPassword", SCmdParamType.String, true,
				"Password to open PDF file");
			oHelp.AddExample(SCmdExampleType.Script, "Open(“document.pdf”)");
			oHelp.AddExample(SCmdExampleType.Script, "Open(“document.pdf”, “abacadabra”)");

			return oHelp;
		}
		#endregion

		#region Constructors
		public SCmdOpen(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
			: base(pScriptEngine, pCmd, pParms)
		{
		}
		#endregion

		public override bool Run()
		{
			ReportRun();

			if (1 == m_oParameters.Count)
			{
				// One parameter opens without a password, two passes the password, and any other
				// count throws.
				m_oScriptEngine.Open(m_oParameters[0]);
			}
			else if (2 == m_oParameters.Count)
			{
				m_oScriptEngine.Open(m_oParameters[0], m_oParameters[1]);
			}
			else
			{
				throw new Exception("Invalid Open Parameters");
			}

			return true;
		}
	}
}
