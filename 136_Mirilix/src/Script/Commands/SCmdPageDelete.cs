/*
 * Script command that deletes a list or range of pages from the active document. It takes exactly
 * one page-range argument, which ParsePageRange turns into page indexes before the document
 * catalog removes them.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Script.Commands
{
    internal class SCmdPageDelete : ASCmd
    {
        public new const string NAME = "PageDelete";
        public new const string NAME_LOWER = "pagedelete";
        public new const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.All; } }

        // create the HELP SCmd 
        internal static HelpSCmd createHelp()
        {
            HelpSCmd hscmd = new HelpSCmd(NAME, ScriptCmdTypeEnum.All, "Deletes pages from the current document.");
            hscmd.AddParam("pPageRange", SCmdParamType.String, false, "1", "List or range of pages to delete. Cannot delete all pages. exp: 1,2,10-20");
            hscmd.AddExample(SCmdExampleType.Script, "PageDelete(“1,2,10-20”)");
			
            return hscmd;
        }

        // constructor
        public SCmdPageDelete(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms) { }


        // Run
        public override bool Run()
        {
            //report the run to the listeners
            ReportRun();

            //check the parameters
            if (m_oParameters.Count != 1)
            {
                throw new Exception("Invalid Page Delete Parameters");
            }


            //Get the Document
            var doc = m_oScriptEngine.ActiveDocument;

            // Get the page range
            var pages = new List<int>();
            // The request is refused when the parsed list has as many entries as the document has
            // pages, or more, so a range naming every page never reaches PageDelete.
            ParsePageRange(doc, m_oParameters[0], pages);
            if (pages.Count >= doc.DocCatalog.Pages.Count)
                throw new Exception("Cannot delete all pages from a document");

            doc.DocCatalog.PageDelete(pages, false, true);

            return true;
        }

    }
}
