/*
 * Opens a file in the operating system's viewer for its type: with no parameters the active
 * document's saved file, with one parameter the named file. Run reports itself and then dispatches
 * on the parameter count. It throws for an unsaved active document, a missing file, or more than
 * one parameter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using DradeZa.Util;

namespace DradeZa.Script.Commands
{
    class SCmdView : ASCmd
    {
        /// <summary>
        /// command text
        /// </summary>
        public const string NAME = "View";

        /// <summary>
        /// command text, lower case
        /// </summary>
        public const string NAME_LOWER = "view";

        /// <summary>
        /// command type
        /// </summary>
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
        /// <summary>
        /// command text
        /// </summary>
        public override ScriptCmdTypeEnum CmdType
        {
            get
            {
                return ScriptCmdTypeEnum.Normal;
            }
        }

        static internal HelpSCmd GetHelp()
        {
            HelpSCmd oHelp = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal, "Launches a file to be opened in the default viewing application. With no \r\n" +
                "parameters specified the active document will be viewed, dirty document must \r\n" +
                "be saved before calling view. Note that this is not limited to PDF files.");
            oHelp.AddParam("pFileName", SCmdParamType.String, true, "Filename of file to view");
            oHelp.AddExample(SCmdExampleType.Script, "View()");
            oHelp.AddExample(SCmdExampleType.Script, "View(“document.pdf”)");
            return oHelp;
        }

        public SCmdView(ScriptEngine pScriptEngine, string pCmd,
            List<string> pParms) : base(pScriptEngine, pCmd, pParms)
        {
        }

        /// <summary>
        /// Run this command
        /// </summary>
        /// <returns></returns>
        public override bool Run()
        {
            ReportRun();
            switch (m_oParameters.Count)
            {
                case 0:
                    // no parameters specified, view current PDF
                    Document oDoc = m_oScriptEngine.ActiveDocument;
                    // The viewer reads the file from disk, so a dirty document would appear
                    // without its unsaved changes; the script has to save first.
                    if (oDoc.IsDirty)
                    {
                        throw new Exception("Cannot view unsaved file");
                    }
                    // The document's full path is passed to Process.Start, so the launch does not
                    // depend on the current directory.
                    System.Diagnostics.Process.Start(oDoc.FullFileName);
                    break;

                case 1:
                    // filename given, view that PDF
                    string sDegugFile = m_oParameters[0];
                    // Existence is checked first so the script gets a clear error; a relative path
                    // is resolved against the process's current directory.
                    if (!File.Exists(sDegugFile))
                    {
                        throw new Exception("File not found");
                    }
                    System.Diagnostics.Process.Start(sDegugFile);
                    break;

                default:
                    // Two or more parameters are rejected.
                    throw new Exception("Invalid view Parameters");
            }
            return true;
        }
    }
}
