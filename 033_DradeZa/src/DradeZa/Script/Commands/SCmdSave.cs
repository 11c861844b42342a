/*
 * Saves the active document for the Save script command, either over itself or to another path,
 * with an optional save mode. Run chooses by parameter count: none saves in place as Publish, one
 * gives a target path, and two give a path and a mode number. A path that names an existing
 * directory is joined with the active document's file name. Three or more parameters throw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DradeZa;

namespace DradeZa.Script.Commands
{
  internal class SCmdSave : ASCmd
  {
    #region Static Variables

    public const String NAME = "Save";
    public const String NAME_LOWER = "save";
    /// <summary>
    /// Two flags are combined here, unlike the single All used by Print.
    /// </summary>
    public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal | ScriptCmdTypeEnum.WatchedFolder;

    #endregion

    #region Properties

    public override ScriptCmdTypeEnum CmdType => CMD_TYPE;

    #endregion

    #region Public Methods

    internal static HelpSCmd GetHelp()
    {
      HelpSCmd helpSCmd = new HelpSCmd(NAME, CMD_TYPE, @"If no parameters are specified it will save the file over itself. Otherwise it 
will save the file to the specified file location without changing the source file.");

      helpSCmd.AddParam("pFileName", SCmdParamType.String, true, "Filename to save the file or directory to save file to using same filename.");
      helpSCmd.AddParam("pSaveMode", SCmdParamType.NumberInt, true, "1", @"Save Mode as Follows:

  0 = Incremental Updates
  1 = Publish
  2 = Publish Compressed");

      helpSCmd.AddExample(SCmdExampleType.Script, @"Save()");
      helpSCmd.AddExample(SCmdExampleType.Script, @"Save(“output.pdf”)");
      helpSCmd.AddExample(SCmdExampleType.Script, @"Save(“output.pdf”, 1)");

      return helpSCmd;
    }

    #endregion

    #region Constructors

    public SCmdSave(ScriptEngine pScriptEngine, String pCmd, List<String> pParms)
      : base(pScriptEngine, pCmd, pParms)
    {
    }

    #endregion

    #region Public Methods

    public override bool Run()
    {
      ReportRun();

      switch(m_oParameters.Count)
      {
        case 0:
          m_oScriptEngine.Save(Document.SaveTypeEnum.Publish);
          break;
        case 1:
          // A directory keeps the source file name, as with a mode.
          string savePath = m_oParameters[0];
          // Directory.Exists is false for a folder that does not exist yet, so such a path is
          // saved as a file of that name. For example, an existing "out" folder with source
          // "a.pdf" gives "out\a.pdf".
          if( Directory.Exists(savePath) )
            savePath = Path.Combine( savePath, Path.GetFileName(m_oScriptEngine.ActiveDocument.FileName) );
          m_oScriptEngine.Save(savePath, Document.SaveTypeEnum.Publish);
          break;
        case 2:
          string fileName = m_oParameters[0];
          // Modes 0, 1 and 2 map to incremental update, Publish and PublishCompressed. Any other
          // number throws before anything is saved, and text that is not a number fails in
          // Int32.Parse.
          int saveMode = Int32.Parse(m_oParameters[1]);
          Document.SaveTypeEnum lType = Document.SaveTypeEnum.Publish;
          switch(saveMode)
          {
            case 0:
              lType = Document.SaveTypeEnum.IncrimentalUpdate;
              break;
            case 1:
              lType = Document.SaveTypeEnum.Publish;
              break;
            case 2:
              lType = Document.SaveTypeEnum.PublishCompressed;
              break;
            default:
              throw new Exception("Invalid Save Mode");
          }

          // An empty name with a mode saves in place, e.g. Save("", 2) rewrites the source
          // compressed.
          if( String.IsNullOrEmpty( fileName ) )
          {
            m_oScriptEngine.Save(lType);
            break;
          }

          if( Directory.Exists(fileName) )
          {
            string destFile = Path.Combine( fileName, Path.GetFileName(m_oScriptEngine.ActiveDocument.FileName) );
            m_oScriptEngine.Save(destFile, lType);
          }
          else
          {
            m_oScriptEngine.Save(fileName, lType);
          }

          break;

        default:
          throw new Exception("Invalid Close Parameters");
      }
      return true;
    }
    #endregion
  }
}
