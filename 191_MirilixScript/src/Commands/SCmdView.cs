/*
 * Opens a file in the operating system's default application through Process.Start. With no
 * argument it opens the active document's full file name, but refuses when the document has
 * unsaved changes. With one argument it opens that path after checking that the file exists. Any
 * other count throws. The command only launches the process and returns true without waiting for
 * it to finish.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using DradeZa;

namespace Mirilix.Script.Commands
{
    internal class SCmdView : ASCmd
    {
        public const string NAME = "View";
        public const string NAME_LOWER = "view";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
        
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.Normal; } }

        /// <summary>
        /// Builds out the specific help for the class
        /// </summary>
        internal static HelpSCmd BuildHelp()
        {
            HelpSCmd cRetVal = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal,
                                            "Launches a file to be opened in the default viewing application. With no \r\n" +
                                            "parameters specified the active document will be viewed, dirty document must \r\n" +
                                            "be saved before calling view. Note that this is not limited to PDF files.");
            cRetVal.AddParam("pFileName", SCmdParamType.String, true,
                          "Filename of file to view");
            cRetVal.AddExample(SCmdExampleType.Script, @"View()");
            cRetVal.AddExample(SCmdExampleType.Script, @"View(“document.pdf”)");
           return cRetVal;
        }

        public SCmdView(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override bool Run()
        {
            ReportRun();

            switch( m_oParameters.Count )
            {
                case 0:
                    DradeZa.Document cViewDoc = this.m_oScriptEngine.ActiveDocument;
                    // The dirty check makes sure the launched application reads a file on disk
                    // that holds the document's current state.
                    if( cViewDoc.IsDirty )
                    {
                        throw new Exception("Cannot view unsaved file");
                    }
                    Process.Start( cViewDoc.FullFileName);
                    break;
                case 1:
                    string rFilename = m_oParameters[0];
                    // A relative name is resolved by File.Exists and Process.Start against the
                    // process's current directory, not the active document's folder.
                    if( !File.Exists(rFilename))
                    {
                        throw new Exception("File not found");
                    }
                    Process.Start( rFilename );
                    break;
                default:
                    throw new Exception("Invalid view Parameters");
            }
            return true;
        }
    }
}
