/*
 * Runs the SaveAsPDFA script command. With no parameter or an empty one, it calls the engine's
 * path-less SaveAsPDFA. With an existing directory, it appends the active document's file name.
 * Any other value is passed through as the target path. The engine's Boolean result becomes the
 * command's result.
 */
using System;
using System.Collections.Generic;
using System.IO;

using DradeZa;

namespace Mirilix.Script.Commands
{
	internal class SCmdSaveAsPDFA : ASCmd
	{
		public const string NAME = "SaveAsPDFA";
		public const string NAME_LOWER = "saveaspdfa";
		public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal | ScriptCmdTypeEnum.WatchedFolder;

		public override ScriptCmdTypeEnum CmdType
		{
			get { return CMD_TYPE; }
		}

		#region Methods
		internal static HelpSCmd BuildHelp()
		{
			HelpSCmd cmd = new HelpSCmd(NAME,
				ScriptCmdTypeEnum.Normal | ScriptCmdTypeEnum.WatchedFolder, 
				"Converts the current PDF document into a PDF/A-1b document.");
			cmd.AddParam("pFileName", SCmdParamType.String, true, "Full path or file name to the PDF/A-1b document being saved.");
			cmd.AddExample(SCmdExampleType.Script, "SaveAsPDFA()");
			cmd.AddExample(SCmdExampleType.Script, "SaveAsPDFA(“C:\\pdfa\\output.pdf”)");

			return (cmd);
		}
		#endregion

		#region Constructor
		public SCmdSaveAsPDFA(ScriptEngine pScriptEngine, string pCmd, List<string> pParms) :
			base(pScriptEngine, pCmd, pParms)
		{
		}
		#endregion

		#region Methods
		public override bool Run()
		{
			ReportRun();

			switch (m_oParameters.Count)
			{
				case 0:
					{
						// Returning the engine's result means a failed conversion reports false
						// instead of throwing.
						return m_oScriptEngine.SaveAsPDFA();
					}
				case 1:
					{
						string filePath = m_oParameters[0];
						if (String.IsNullOrEmpty(filePath))
						{
							return m_oScriptEngine.SaveAsPDFA();
						}
						else if (Directory.Exists(filePath))
						{
							// For example, the directory "C:\pdfa" and active file "D:\x\in.pdf"
							// give "C:\pdfa\in.pdf".
							filePath = Path.Combine(filePath, Path.GetFileName(m_oScriptEngine.ActiveDocument.FileName));
							return m_oScriptEngine.SaveAsPDFA(filePath);
						}
						else
						{
							return m_oScriptEngine.SaveAsPDFA(filePath);
						}
					}
				default:
					{
						// Two or more parameters throw.
						throw new System.Exception("Invalid Close Parameters");
					}
			}
		}
		#endregion
	}
}
