/*
 * Builds a new PDF from the pages of two or more files and makes it the active document. Run
 * creates an empty target document. It then opens each input in turn, appends all of its pages and
 * closes it again without saving. The target is activated only after every input has been merged.
 * If any step fails, the target is closed and the exception is passed on, so no partial result
 * becomes active.
 */
using System;
using System.Collections.Generic;
using DradeZa;

namespace Mirilix.Script.Commands
{
    internal class SCmdCombine : ASCmd
    {
        public const string NAME = "Combine";
        public const string NAME_LOWER = "combine";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
        public override ScriptCmdTypeEnum CmdType => SCmdCombine.CMD_TYPE;

        /// <summary>
        /// Build Detailed Help for this command
        /// </summary>
        internal static HelpSCmd BuildHelp()
        {
            HelpSCmd help = new HelpSCmd(SCmdCombine.NAME, SCmdCombine.CMD_TYPE, "Takes each file specified as a parameter and combines them into a new PDF file \r\nthat becomes the active document. The save command as seen in the example would \r\nsave the newly combined PDF file.");
            help.AddParam("pFile1", SCmdParamType.String, "Filename of the first pdf file to combine");
            help.AddParam("pFile2", SCmdParamType.String, "Filename of the second pdf file to combine");
            help.AddParam("pFileN", SCmdParamType.String, true, true, "Filename of additional pdf files to combine.");
            help.AddExample(SCmdExampleType.Script, "Combine(“document1.pdf”, “document2.pdf”, “document3.pdf” …)\r\nSave(“output.pdf”)");
            return help;
        }

        public SCmdCombine(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
          : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override bool Run()
        {
            this.ReportRun();
            if (this.m_oParameters.Count < 2)
                throw new Exception("Invalid Combine Parameters");
            // The target is created before any input is opened, so the catch below has something
            // to close if an input fails.
            Document _pDoc1 = this.m_oScriptEngine.Documents.CreateNewDocument("DocumentCombine.pdf", true);
            try
            {
            for (int index = 0; index < this.m_oParameters.Count; ++index)
            {
                Document document = this.m_oScriptEngine.Open(this.m_oParameters[index]);
                try
                {
                    // Pages are inserted at -1 for each file in parameter order, so the output
                    // follows the order of the arguments.
                    _pDoc1.DocCatalog.Pages.Insert(-1, document, false, false, false, false, false, -1, true);
                }
                finally
                {
                    // Each input is closed without saving, even when the insert fails. A document
                    // that has a DMS counterpart is checked in first.
                    if (document != null)
                    {
                        if (document.DMSDocument != null)
                            document.DMSDocument.AutomatedCheckin(-1, null);
                        this.m_oScriptEngine.Documents.Close(document, false, false, false);
                    }
                }
            }
            }
            catch
            {
                // Closes the half-built combined document so that a failed merge leaves no extra
                // open document. The rethrow keeps the original error.
                this.m_oScriptEngine.Documents.Close(_pDoc1, false, false, false);
                throw;
            }
            this.m_oScriptEngine.Documents.ActivateNewDocument(_pDoc1);
            return true;
        }
    }
}
