/*
 * Runs another script file from within a script, passing any extra parameters along as that
 * script's arguments. Run first checks that a path was given and the file exists, returning false
 * rather than throwing if not. It then marks the file as current on the engine, reads the whole
 * file, and hands its text to a new ScriptParser built with the remaining parameters. A non-zero
 * code from Execute also gives false.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace DradeZa.Script.Commands
{
  /// <summary>
  /// A command to run a script file with optional arguments
  /// </summary>
  internal class SCmdScript : ASCmd
  {
    #region Static Variables

    public const String NAME = "Script";
    public const String NAME_LOWER = "script";
    public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;

    #endregion

    #region Properties

    public override ScriptCmdTypeEnum CmdType => CMD_TYPE;

    #endregion

    #region Public Methods

    internal static HelpSCmd GetHelp()
    {
      HelpSCmd helpSCmd = new HelpSCmd(NAME, CMD_TYPE, @"Runs the script file specified as a parameter. Be careful to avoid infinite looping. 
Inside of a script file, arguments starting with arg0 ... can be used istead of fixed 
values. At run time, the arguments will be substitued with the passed in values. The 
%%Batch%% command relies on the arguments in order to dynamically run a script on a set of files. 
In older versions of the Script Engine, this command supported passing multiple scripts as 
parameters, that functionality no longer works in order to support the new argument functionality.");

      helpSCmd.AddParam("pScriptPath", SCmdParamType.String, "Filename of script to run");
      helpSCmd.AddParam("Arg0", SCmdParamType.String, true, "Argument parameter to pass to script, sets key arg0");
      helpSCmd.AddParam("ArgN", SCmdParamType.String, true, true, "Argument parameter to pass to script, sets key argN");
      helpSCmd.AddExample(SCmdExampleType.Script, @"Script(“script1.bci”)");
      helpSCmd.AddExample(SCmdExampleType.Script, @"Script(“script1.bci”, “arg0”, “arg1”, ...)");

      return helpSCmd;
    }

    #endregion

    #region Constructors

    public SCmdScript(ScriptEngine pScriptEngine, String pCmd, List<String> pParms)
      : base(pScriptEngine, pCmd, pParms)
    {
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Runs the script file with the remaining parameters as arguments
    /// </summary>
    public override Boolean Run()
    {
      ReportRun();

      // Both early exits happen before SetCurrentScriptFile, so there is no current file to reset
      // on these paths.
      if(m_oParameters.Count < 1)
        return false;

      String scriptName = m_oParameters[0];
      if(!File.Exists(scriptName))
        return false;

      // The current script file is set before parsing and reset after, even when reading the
      // file or Execute throws.
      m_oScriptEngine.SetCurrentScriptFile(scriptName);

      int errorCode;
      try
      {
        // FileShare.Read lets other readers open the file while it is read here.
        FileStream fStream = new FileStream(scriptName, FileMode.Open, FileAccess.Read, FileShare.Read);
        StreamReader rReader = new StreamReader(fStream);

        String text = rReader.ReadToEnd();

        fStream.Close();

        // Parameters after the path become the argument list, in order. For example,
        // Script("a.bci", "x", "y") passes ["x", "y"], and a path alone passes an empty list. The
        // capacity is at least zero because the count was checked above.
        List<String> currArgs = new List<String>(m_oParameters.Count - 1);
        for(int ii = 1; ii < m_oParameters.Count; ii++)
          currArgs.Add(m_oParameters[ii]);

        ScriptParser parser = new ScriptParser(m_oScriptEngine, currArgs);
        errorCode = parser.Execute(text);
      }
      finally
      {
        m_oScriptEngine.ResetCurrentScriptFile();  // done
      }

      // errorCode is always set when this line is reached, because a throw inside the try skips
      // past it.
      if(errorCode != 0)
        return false;

      return true;
    }
    #endregion
  }
}
