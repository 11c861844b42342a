/*
 * Runs the Script command. It reads a script file in full, hands the remaining parameters as an
 * argument list to a new ScriptParser bound to the same engine, and executes the text. The script
 * path is pushed onto the engine before reading and popped in a finally block. The command returns
 * true only when Execute returns 0; a missing path or file returns false without throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Mirilix.Script.Commands
{
	internal class SCmdScript : ASCmd
	{
		public const string NAME = "Script";
		public const string NAME_LOWER = "script";
		public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
		#region Properties
		public override ScriptCmdTypeEnum CmdType
		{
			get { return CMD_TYPE; }
		}
		#endregion

		#region Methods
		internal static HelpSCmd BuildHelp()
		{
			HelpSCmd cmd = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal,
				"Runs the script file specified as a parameter. Be careful to avoid infinite looping. \r\nInside of a script file, arguments starting with arg0 ... can be used istead of fixed \r\nvalues. At run time, the arguments will be substitued with the passed in values. The \r\n%%Batch%% command relies on the arguments in order to dynamically run a script on a set of files. \r\nIn older versions of the Script Engine, this command supported passing multiple scripts as \r\nparameters, that functionality no longer works in order to support the new argument functionality.");
			cmd.AddParam("pScriptPath", SCmdParamType.String, "Filename of script to run");
			cmd.AddParam("Arg0", SCmdParamType.String, true, "Argument parameter to pass to script, sets key arg0");
			// This entry stands for any number of further arguments after Arg0.
			cmd.AddParam("ArgN", SCmdParamType.String, true, true, "Argument parameter to pass to script, sets key argN");
			cmd.AddExample(SCmdExampleType.Script, "Script(“script1.bci”)");
			cmd.AddExample(SCmdExampleType.Script, "Script(“script1.bci”, “arg0”, “arg1”, ...)");

			return (cmd);
		}
		#endregion

		#region Constructor
		public SCmdScript(ScriptEngine pScriptEngine, string pCmd, List<string> pParms) :
			base(pScriptEngine, pCmd, pParms)
		{
		}
		#endregion

		#region Methods
		public override bool Run()
		{
			ReportRun();

			// Unlike most commands, a bad call here returns false instead of throwing.
			if (m_oParameters.Count < 1)
			{
				return false;
			}

			string scriptPath = m_oParameters[0];

			if (!File.Exists(scriptPath))
			{
				return false;
			}

			// The push comes only after both early returns, so those exits need no matching pop.
			m_oScriptEngine.PushScriptName(scriptPath);

			int nRetVal;
			try
			{
				FileStream fileStream = new FileStream(scriptPath, FileMode.Open, FileAccess.Read, FileShare.Read);
				StreamReader sr = new StreamReader(fileStream);
				string sScript = sr.ReadToEnd();
				// The stream is closed before execution, so the file is not held open while the
				// script runs, including by nested Script calls.
				fileStream.Close();

				// List position i holds parameter i + 1; for example, Script("a.bci", "x", "y")
				// passes ["x", "y"]. The capacity is never negative because Count is at least 1
				// here.
				List<string> scriptArgs = new List<string>(m_oParameters.Count - 1);
				for (int i = 1; i < m_oParameters.Count; ++i)
				{
					scriptArgs.Add(m_oParameters[i]);
				}

				ScriptParser sp = new ScriptParser(m_oScriptEngine, scriptArgs);

				// Push and Pop must stay paired, so the pop runs even if Execute or reading the
				// file throws.
				nRetVal = sp.Execute(sScript);
			}
			finally
			{
				m_oScriptEngine.PopScriptName();
			}

			// Any nonzero result from Execute makes the command report failure.
			if (nRetVal != 0)
			{
				return false;
			}

			return true;
		}
		#endregion
	}
}
