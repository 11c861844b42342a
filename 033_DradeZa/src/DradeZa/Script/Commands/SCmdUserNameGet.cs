/*
 * Script command UserNameGet: it takes no arguments and returns the current PreferenceKeg.UserName
 * as its single return value. GetHelp supplies the help entry with a usage example.
 */
using System;
using System.Collections.Generic;

namespace DradeZa.Script.Commands
{
  internal class SCmdUserNameGet : ASCmd
  {
    public const string NAME = "UserNameGet";
    public const string NAME_LOWER = "usernameget";
    public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;

    public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.Normal; } }

    internal static HelpSCmd GetHelp()
    {
      HelpSCmd lHelpSCmd = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal, "Returns the user name to use when adding or modifying markups", SCmdReturnType.String);
      lHelpSCmd.AddExample(SCmdExampleType.Script, "UserNameGet()");
      return lHelpSCmd;
    }

    public SCmdUserNameGet(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
      : base(pScriptEngine, pCmd, pParms)
    {
    }

    public override bool Run(out List<string> pReturnValues)
    {
      // This runs before the parameter check, so a call with arguments is reported and then
      // throws.
      ReportRun();
      pReturnValues = new List<string>();
      
      if (m_oParameters.Count != 0)
      {
        throw new Exception("Invalid UserNameGet Parameters");
      }

      // On success the list holds exactly one string.
      pReturnValues.Add(PreferenceKeg.UserName);

      return true;
    }
  }
}
