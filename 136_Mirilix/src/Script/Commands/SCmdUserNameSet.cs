/*
 * Script command UserNameSet stores its single argument as the markup user name in
 * WinPreferences.Keg. Help registers one string parameter and an example, and Run checks the
 * argument count before writing the preference.
 */
using System;
using System.Collections.Generic;
using Mirilix.Framework;
using Mirilix.Framework.Dependencies;
using Mirilix.Core.Utilities;
using Mirilix.Utilities;

namespace Mirilix.Script.Commands
{
    internal class SCmdUserNameSet : ASCmd
    {
        #region Const

        public const string NAME = "UserNameSet";// Used for help topic title
        public const string NAME_LOWER = "usernameset"; // Used for partial matching
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;

        /// <summary>
        /// Same value as CMD_TYPE, exposed through the instance.
        /// </summary>
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.Normal; } }

        #endregion Const

        #region Instance Fields


        #endregion Instance Fields

        #region Static Methods

        internal static HelpSCmd Help()
        {
            HelpSCmd help = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal, "Sets the user name to use when adding or modifying markups");
            help.AddParam("pUserName", SCmdParamType.String, false, "", "User name");
            help.AddExample(SCmdExampleType.Script, "UserNameSet(“Homer J. Simpson”)");
            return help;
        }

        #endregion Static Methods

        #region Public Methods

        public SCmdUserNameSet(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        /// <summary>
        /// Exactly one parameter is required. Zero or several throw before anything is stored, and
        /// the one value is passed to the setter unchanged.
        /// </summary>
        public override bool Run()
        {
            ReportRun();
            if (m_oParameters.Count != 1)
            {
                throw new Exception("Invalid UserNameSet Parameters");
            }
            WinPreferences.Keg.UserName = m_oParameters[0];
            return true;
        }
        #endregion Public Methods
    }
}
