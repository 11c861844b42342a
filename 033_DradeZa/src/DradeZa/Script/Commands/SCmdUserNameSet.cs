/*
 * Script command UserNameSet: it takes exactly one argument and stores it in
 * PreferenceKeg.UserName, the value that UserNameGet returns. GetHelp supplies the help entry.
 */
using System;
using System.Collections.Generic;

namespace DradeZa.Script.Commands
{
  internal class SCmdUserNameSet : ASCmd
  {
    public const string NAME = "UserNameSet";
    public const string NAME_LOWER = "usernameset";
    public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;

    public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.Normal; } }

    internal static HelpSCmd GetHelp()
    {
      HelpSCmd lHelpSCmd = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal, "Sets the user name to use when adding or modifying markups");
      lHelpSCmd.AddParam("pUserName", SCmdParamType.String, false, "", "User name");
      lHelpSCmd.AddExample(SCmdExampleType.Script, "UserNameSet(“Homer J. Simpson”)");
      return lHelpSCmd;
    }

    public SCmdUserNameSet(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
      : base(pScriptEngine, pCmd, pParms)
    {
    }

    public override bool Run()
    {
      // This is reported before the count check, so a call with zero or several arguments is
      // reported and then throws.
      ReportRun();

      if (m_oParameters.Count != 1)
      {
        throw new Exception("Invalid UserNameSet Parameters");
      }

      // The argument is stored as given, with no check for empty text.
      PreferenceKeg.UserName = m_oParameters[0];

      return true;
    }
  }
}
