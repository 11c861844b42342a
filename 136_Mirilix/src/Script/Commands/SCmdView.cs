/*
 * Opens a file in the default application for its type. With no parameter it launches the active
 * document's full file name, and it refuses if that document has unsaved changes. With one
 * parameter it launches the given path after checking that the file exists. Any other count is an
 * error.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using DradeZa;

namespace Mirilix.Script.Commands
{
   internal class SCmdView : ASCmd
   {
      public const string NAME = "View";
      public const string NAME_LOWER = "view";
      public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;

      public override ScriptCmdTypeEnum CmdType
      {
         get { return ScriptCmdTypeEnum.Normal; }
      }

      internal static HelpSCmd GetHelp()
      {
         HelpSCmd help = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal,
                                      "Launches a file to be opened in the default viewing application. With no \r\nparameters specified the active document will be viewed, dirty document must \r\nbe saved before calling view. Note that this is not limited to PDF files.");
         help.AddParam("pFileName", SCmdParamType.String, true, "Filename of file to view");

         help.AddExample(SCmdExampleType.Script, "View()");
         help.AddExample(SCmdExampleType.Script, "View(“document.pdf”)");
         return help;
      }

      public SCmdView(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
         : base(pScriptEngine, pCmd, pParms) {}

      public override bool Run()
      {
         ReportRun();
         switch (m_oParameters.Count)
         {
            case 0:
               // ActiveDocument throws when no document is active, so this case also fails without
               // one.
               Document document = m_oScriptEngine.ActiveDocument;
               // The launched program reads the file from disk and would not see unsaved changes,
               // so a dirty document is refused rather than shown out of date.
               if (document.IsDirty)
               {
                  throw new Exception("Cannot view unsaved file");
               }
               Process.Start(document.FullFileName);
               break;
            case 1:
               string fileName = m_oParameters[0];
               // Existence is checked first, so a missing path gives this script error instead of
               // a failure from Process.Start.
               if (!File.Exists(fileName))
               {
                  throw new Exception("File not found");
               }
               Process.Start(fileName);
               break;
            default:
               throw new Exception("Invalid view Parameters");
         }

         return true;
      }
   }
}
