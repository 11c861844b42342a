/*
 * Script command that saves the active document as PDF/A through the script engine, with an
 * optional output location.
 */
using System;

namespace DradeZa.Script.Commands
{
	internal class SCmdSaveAsPDFA : ASCmd
	{
		public override ScriptCmdTypeEnum CmdType
		{
			get
			{
				return SCmdSaveAsPDFA.CMD_TYPE;
			}
		}

		internal static HelpSCmd CmdHelpInfo()
		{
			HelpSCmd helpSCmd = new HelpSCmd(SCmdSaveAsPDFA.NAME, SCmdSaveAsPDFA.CMD_TYPE, "Converts the current PDF document into a PDF/A-1b document.");
			helpSCmd.AddParam("pFileName", SCmdParamType.String, true, "Full path or file name to the PDF/A-1b document being saved.");
			helpSCmd.AddExample(SCmdExampleType.Script, "SaveAsPDFA()");
			helpSCmd.AddExample(SCmdExampleType.Script, "SaveAsPDFA(“C:\\pdfa\\output.pdf”)");
			return helpSCmd;
		}

		public SCmdSaveAsPDFA(ScriptEngine pScriptEngine, string pCmd, System.Collections.Generic.List<string> pParms)
			: base(pScriptEngine, pCmd, pParms)
		{
		}

		public override bool Run()
		{
			this.ReportRun();
			// No argument, or an empty one, uses the engine's default save; a folder gets the
			// active document's file name appended; anything else is taken as the output file
			// path; two or more arguments throw.
			switch (this.m_oParameters.Count)
			{
			case 0:
				return this.m_oScriptEngine.SaveActiveDocumentAsPDFA();
			case 1:
			{
				string fileName = this.m_oParameters[0];
				if (string.IsNullOrEmpty(fileName))
				{
					return this.m_oScriptEngine.SaveActiveDocumentAsPDFA();
				}
				if (System.IO.Directory.Exists(fileName))
				{
					// Example: "C:\pdfa" with active file "D:\in\report.pdf" gives
					// "C:\pdfa\report.pdf".
					fileName = System.IO.Path.Combine(fileName, System.IO.Path.GetFileName(this.m_oScriptEngine.ActiveDocument.FileName));
					return this.m_oScriptEngine.SaveActiveDocumentAsPDFA(fileName);
				}
				return this.m_oScriptEngine.SaveActiveDocumentAsPDFA(fileName);
			}
			default:
				throw new System.Exception("Invalid Close Parameters");
			}
		}

		public const string NAME = "SaveAsPDFA";

		public const string NAME_LOWER = "saveaspdfa";

		/// <summary>
		/// Unlike the other commands in this set, limited to watched-folder and normal scripts.
		/// </summary>
		public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.WatchedFolder | ScriptCmdTypeEnum.Normal;
	}
}
