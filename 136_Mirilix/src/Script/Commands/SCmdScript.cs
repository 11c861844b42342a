/*
 * Implements the Script script command, which reads another script file and runs it with a new
 * ScriptParser on the same engine. The first parameter is the file path, and every later parameter
 * becomes an argument for the nested script. Run brackets execution between IncScriptDepth and
 * DecScriptDepth on the engine. It returns false when the path is missing, the file doesn't exist
 * or the nested script returns nonzero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Mirilix.Script.Commands
{
    class SCmdScript : ASCmd
    {
        new public const String NAME = "Script";
        new public const String NAME_LOWER = "script";
        /// <summary>
        /// Only normal scripts may run this command.
        /// </summary>
        new public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
        public override ScriptCmdTypeEnum CmdType
        {
            get
            {
                return CMD_TYPE;
            }
        }

        internal static HelpSCmd CreateHelpObj()
        {
            HelpSCmd aHelpSCmd = new HelpSCmd(NAME, CMD_TYPE, @"Runs the script file specified as a parameter. Be careful to avoid infinite looping. 
Inside of a script file, arguments starting with arg0 ... can be used istead of fixed 
values. At run time, the arguments will be substitued with the passed in values. The 
%%Batch%% command relies on the arguments in order to dynamically run a script on a set of files. 
In older versions of the Script Engine, this command supported passing multiple scripts as 
parameters, that functionality no longer works in order to support the new argument functionality.");
            aHelpSCmd.AddParam("pScriptPath", SCmdParamType.String, "Filename of script to run");
            aHelpSCmd.AddParam("Arg0", SCmdParamType.String, true, "Argument parameter to pass to script, sets key arg0");
            aHelpSCmd.AddParam("ArgN", SCmdParamType.String, true, true, "Argument parameter to pass to script, sets key argN");
            aHelpSCmd.AddExample(SCmdExampleType.Script, "Script(“script1.bci”)");
            aHelpSCmd.AddExample(SCmdExampleType.Script, "Script(“script1.bci”, “arg0”, “arg1”, ...)");
            return aHelpSCmd;
        }

        public SCmdScript(ScriptEngine pScriptEngine, String pCmd, List<String> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override bool Run()
        {
            ReportRun();

            // With no path there is nothing to run, so the command returns false instead of
            // throwing.
            if (m_oParameters.Count < 1)
            {
                return false;
            }

            string sScriptFile = m_oParameters[0];
            if (File.Exists(sScriptFile))
            {
                // Depth goes up with the file's path before the file is read and comes down after
                // Execute returns, so each nested run is counted while it runs.
                m_oScriptEngine.IncScriptDepth(sScriptFile);

                // FileShare.Read lets other readers open the file at the same time; the whole text
                // is read into memory before parsing.
                FileStream aFSScript = new FileStream(sScriptFile, FileMode.Open, FileAccess.Read, FileShare.Read);
                StreamReader aReader = new StreamReader(aFSScript);
                String sScriptToRun = aReader.ReadToEnd();
                aFSScript.Close();

                // Arguments start after the path: Script("s.bci", "a", "b") passes ["a", "b"],
                // which per the help become arg0 and arg1.
                List<String> sScriptArgs = new List<string>(m_oParameters.Count - 1);
                for (int nIndex = 1; nIndex < m_oParameters.Count; nIndex++)
                {
                    sScriptArgs.Add(m_oParameters[nIndex]);
                }

                // Run the script
                ScriptParser aScriptParser = new ScriptParser(m_oScriptEngine, sScriptArgs);
                int nRetValue = aScriptParser.Execute(sScriptToRun);

                m_oScriptEngine.DecScriptDepth();

                // A nonzero result from Execute turns into false, after the depth has already been
                // lowered.
                if (nRetValue != 0)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            return true;
        }
    }
}
