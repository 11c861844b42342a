/*
 * Implements the Open script command, which passes a filename, and optionally a password, to the
 * script engine's Open. Its type flags allow it in normal scripts and in watched folder
 * processing.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Script.Commands
{
	internal class SCmdOpen : ASCmd
	{
		public const string NAME = "Open";
		public const string NAME_LOWER = "open";

		/// <summary>
		/// The constant and the CmdType override carry the same two flags and must stay identical.
		/// </summary>
		public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal | ScriptCmdTypeEnum.WatchedFolder;
		public override ScriptCmdTypeEnum CmdType => ScriptCmdTypeEnum.Normal | ScriptCmdTypeEnum.WatchedFolder;

		internal static HelpSCmd BuildHelp()
		{
			HelpSCmd cmd = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal | ScriptCmdTypeEnum.WatchedFolder, 
					"Opens the specified PDF file and pushes it to the top of the document stack \r\nthus making it active. If a password is required to open the PDF file, the \r\npassword can be passed as the second parameter.");
			cmd.AddParam("pFilename", SCmdParamType.String, false, "Filename of PDF file to open");
			cmd.AddParam("pPassword", SCmdParamType.String, true, "Password to open PDF file");
			cmd.AddExample(SCmdExampleType.Script, "Open(“document.pdf”)");
			cmd.AddExample(SCmdExampleType.Script, "Open(“document.pdf”, “abacadabra”)");
			return cmd;
		}

		public SCmdOpen(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
				: base(pScriptEngine, pCmd, pParms)
		{
		}

		public override bool Run()
		{
			ReportRun();

			// The second argument, when present, is the password; any count other than one or two
			// throws before the engine is called.
			if (m_oParameters.Count == 1)
				m_oScriptEngine.Open(m_oParameters[0]);
			else if (m_oParameters.Count == 2)
				m_oScriptEngine.Open(m_oParameters[0], m_oParameters[1]);
			else
				throw new Exception("Invalid Open Parameters");
			
			return true;
		}
	}
}
