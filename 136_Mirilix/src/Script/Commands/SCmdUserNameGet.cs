/*
 * Script command UserNameGet takes no arguments and returns the current markup user name from
 * WinPreferences.Keg as its only return value. Help supplies the script help entry, and Run does
 * the work after ReportRun.
 */
using System;
using System.Collections.Generic;
using Mirilix.Framework;
using Mirilix.Framework.Dependencies;
using Mirilix.Utilities;
using Mirilix.Core.Utilities;

namespace Mirilix.Script.Commands
{
    internal class SCmdUserNameGet : ASCmd
    {
        #region Const

        public const string NAME = "UserNameGet";// Used for help topic title
        public const string NAME_LOWER = "usernameget"; // Used for partial matching
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;

        /// <summary>
        /// Reports the same kind as CMD_TYPE, for callers that hold an instance rather than the
        /// type.
        /// </summary>
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.Normal; } }

        #endregion Const

        #region Instance Fields


        #endregion Instance Fields

        #region Static Methods

        internal static HelpSCmd Help()
        {
            HelpSCmd help = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal, "Returns the user name to use when adding or modifying markups", SCmdReturnType.String);
            help.AddExample(SCmdExampleType.Script, "UserNameGet()");
            return help;
        }

        #endregion Static Methods

        #region Public Methods

        public SCmdUserNameGet(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        /// <summary>
        /// Any argument makes Run throw. On success the list holds exactly one string, the stored
        /// user name.
        /// </summary>
        public override bool Run(out List<string> pReturnValues)
        {
            ReportRun();
            pReturnValues = new List<string>();
            if (m_oParameters.Count != 0)
            {
                throw new Exception("Invalid UserNameGet Parameters");
            }
            pReturnValues.Add(WinPreferences.Keg.UserName);
            return true;
        }
        #endregion Public Methods
    }
}
