/*
 * Sets the markup user name in the Keg preferences to the one script argument. Run accepts exactly
 * one argument and assigns it as given, with no trimming, to the same Keg.UserName property that
 * UserNameGet reads.
 */
using System;
using System.Collections.Generic;
using DradeZa;
using static DradeZa.APreferences;

namespace Mirilix.Script.Commands
{
    internal class SCmdUserNameSet : ASCmd
    {
        public const string NAME = "UserNameSet";
        public const string NAME_LOWER = "usernameset";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
        
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.Normal; } }

        /// <summary>
        /// Builds out the specific help for the class
        /// </summary>
        internal static HelpSCmd BuildHelp()
        {
            HelpSCmd cRetVal = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal,
                                            @"Sets the user name to use when adding or modifying markups");
            cRetVal.AddParam("pUserName", SCmdParamType.String, false, "", "User name");
            cRetVal.AddExample(SCmdExampleType.Script, @"UserNameSet(“Homer J. Simpson”)");
            return cRetVal;
        }

        public SCmdUserNameSet(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override bool Run()
        {
            ReportRun();
            
            // make sure we have the proper number of parameters
            if (m_oParameters.Count != 1)
            {
                // Zero or two or more arguments throw, so a name that contains commas must reach
                // the engine as a single argument.
                throw new Exception("Invalid UserNameSet Parameters");
            }

            // Only the number of arguments is validated; any text, including an empty one, is
            // stored.
            Keg.UserName = m_oParameters[0];

            return true;
        }
    }
}
