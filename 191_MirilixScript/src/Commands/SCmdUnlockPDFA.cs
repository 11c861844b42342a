/*
 * Exposes a script command that calls the script engine's UnlockPDFA and returns its result as the
 * command's success value. Run never reads its parameters. The AllWQ type adds Q to All, so this
 * command is also listed for quiet scripts, unlike the All commands beside it.
 */
using System.Collections.Generic;
using DradeZa;

namespace Mirilix.Script.Commands
{
    internal class SCmdUnlockPDFA : ASCmd
    {
        public const string NAME = "UnlockPDFA";
        public const string NAME_LOWER = "unlockpdfa";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.AllWQ;
        
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.AllWQ; } }

        /// <summary>
        /// Builds out the specific help for the class
        /// </summary>
        internal static HelpSCmd BuildHelp()
        {
            HelpSCmd cRetVal = new HelpSCmd(NAME, ScriptCmdTypeEnum.AllWQ,
                                            @"Unlocks the current PDF/A-1b document for editing.");
            cRetVal.AddExample(SCmdExampleType.Script, @"UnlockPDFA()");
            return cRetVal;
        }

        public SCmdUnlockPDFA(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override bool Run()
        {
            ReportRun();
            return this.m_oScriptEngine.UnlockPDFA();
        }
    }
}
