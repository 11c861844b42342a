/*
 * Returns the markup user name held in the Keg preferences as the single result of a command that
 * yields values. It overrides the Run overload that has an out list, and its help marks the return
 * as SCmdReturnType.String.
 */
using System;
using System.Collections.Generic;
using DradeZa;
using static DradeZa.APreferences;

namespace Mirilix.Script.Commands
{
    internal class SCmdUserNameGet : ASCmd
    {
        public const string NAME = "UserNameGet";
        public const string NAME_LOWER = "usernameget";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
        
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.Normal; } }

        /// <summary>
        /// Builds out the specific help for the class
        /// </summary>
        internal static HelpSCmd BuildHelp()
        {
            HelpSCmd cRetVal = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal,
                                            @"Returns the user name to use when adding or modifying markups", SCmdReturnType.String);
            cRetVal.AddExample(SCmdExampleType.Script, @"UserNameGet()");
            return cRetVal;
        }

        public SCmdUserNameGet(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override bool Run(out List<string> pReturnValues )
        {
            ReportRun();

            // The list is created before the argument check, and after a successful run it holds
            // exactly one entry, the user name.
            pReturnValues = new List<string>();
            
            // make sure we have the proper number of parameters
            if (m_oParameters.Count != 0)
            {
                // Any argument at all is rejected, because this command only reads the name.
                throw new Exception("Invalid UserNameGet Parameters");
            }
            pReturnValues.Add(Keg.UserName);
            return true;
        }
    }
}
