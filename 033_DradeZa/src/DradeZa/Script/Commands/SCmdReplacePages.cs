/*
 * Script command that takes pages from another PDF on disk and puts them into the active document
 * in place of chosen pages. Run resolves and checks the source path, parses the target page list
 * against the active document, opens the source in its own Documents collection, and parses the
 * source page list against that document. It then either swaps page content in place or deletes
 * the targets and inserts the source pages. The source document is closed in a finally block, so
 * once opened it is closed on every path, including the early false return and any thrown error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mirilix.Utilities;
using DradeZa.Util;

namespace DradeZa.Script.Commands
{
    class SCmdReplacePages : ASCmd
    {
        
#region Static Memebers

        public const string NAME = "ReplacePages";
        public const string NAME_LOWER = "replacepages";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;

        public override ScriptCmdTypeEnum CmdType
        {
            get { return ScriptCmdTypeEnum.All; }
        }

        /// <summary>
        /// Help entry with three required string parameters and an optional bool; page lists accept
        /// single pages, ranges and -1.
        /// </summary>
        internal static HelpSCmd CmdHelpInfo()
        {
            HelpSCmd hcmd = new HelpSCmd(NAME, ScriptCmdTypeEnum.All, "Replaces pages in the current document with pages from the source document.");

            hcmd.AddParam("pSourceFileName", SCmdParamType.String, false, "PDF document to get pages from");
            hcmd.AddParam("pSourcePages", SCmdParamType.String, false, "1", "List or range of all source pages to use, -1 will use all pages, exp: 1,2,10-20");
            hcmd.AddParam("pPagesToReplace", SCmdParamType.String, false, "1", "List or range of pages to replace, -1 will replace all pages, exp: 1,2,10-20");
            hcmd.AddParam("pContentOnly", SCmdParamType.Bool, true, "false", "If true only the page content witll be replaced leaving markups and hyperlinks");
            
            hcmd.AddExample(SCmdExampleType.Script, "ReplacePages(“c:\\Directory\\test.pdf”, “1”, “1”)");
            hcmd.AddExample(SCmdExampleType.Script, "ReplacePages(“c:\\Directory\\test.pdf”, “3,6”, “4,7”, true)");
            return hcmd;
        }

#endregion // Static Memebers

        public SCmdReplacePages(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }      
 
        public override bool Run()
        {
            ReportRun();

            // Three or four arguments: source file, source pages, target pages and an optional
            // content-only flag.
            if (m_oParameters.Count < 3 || m_oParameters.Count > 4)
            {
                throw new System.Exception("Invalid Replace Pages Parameters");
            }

            Document doc = m_oScriptEngine.ActiveDocument;
            
            // get the document name to bring in.
            string sDoc1Name = ScriptUtilities.BuildPath(m_oParameters[0], doc, string.Empty, string.Empty);            
         
            // make sure the file name was legit -- if not punt off with an error.
            if (!File.Exists(sDoc1Name))
            {
                throw new System.Exception("Source file not found");
            }

            // get the list of pages to replace in the active document.
            List<int> listPagesReplaceTo = new List<int>();
            if (m_oParameters.Count >= 3)
            {
                // Target pages are parsed against the active document, so -1 expands to that
                // document's pages.
                ParsePageRange(doc, m_oParameters[2], listPagesReplaceTo);
            }
            else
            {
                AllPages(doc, listPagesReplaceTo);
            }

            // get if just the content will be replaced;
            bool bContentOnly = false;
            if (m_oParameters.Count >= 4)
            {
                // bool.Parse accepts "true" or "false" in any case and throws FormatException on
                // anything else.
                bContentOnly = bool.Parse(m_oParameters[3]);
            }

            Documents docs = new Documents();
            Document newDoc = null;

            try
            {
                Documents.DocumentOpenResultEnu openResults;
                newDoc = docs.Open(sDoc1Name, out openResults);

                // Only these three results throw; any other result carries on with newDoc.
                switch (openResults)
                {
                    case Documents.DocumentOpenResultEnu.FileLocked:
                        throw new System.Exception("Cannot insert file, File locked");
                    case Documents.DocumentOpenResultEnu.FileNotFound:
                        throw new System.Exception("Cannot insert file, File Not Found");
                    case Documents.DocumentOpenResultEnu.PasswordFailure:
                        throw new System.Exception("Cannot insert file, Password Failed");
                }

                // get the list of pages to get from the new document.
                List<int> listPagesReplaceFrom = new List<int>();
                if (m_oParameters.Count >= 3)
                {
                    // Parsed against the opened source document, so -1 here means all of the
                    // source's pages.
                    ParsePageRange(newDoc, m_oParameters[1], listPagesReplaceFrom);
                }
                else
                {
                    AllPages(doc, listPagesReplaceFrom);
                }

                // if there are no pages in the page replace vector, report an error.
                if (doc == null || listPagesReplaceTo == null || listPagesReplaceTo.Count == 0 || 
                    newDoc == null || listPagesReplaceFrom == null || listPagesReplaceFrom.Count == 0)
                {
                    // Returning false here still runs the finally block, which closes the source
                    // document.
                    return false;            
                }           

                // Captured before the delete below, because after removal this first target entry
                // is where the source pages go in. Example: targets "2,5" with sources "1-3"
                // remove both target pages, then insert all three source pages together at the
                // index held by the first target entry.
                int nPageNum = listPagesReplaceTo[0];

                if (bContentOnly)
                {
                    // Content-only mode keeps the target pages themselves and hands both page
                    // lists to the catalog together.
                    doc.DocCatalog.PageReplaceContent(listPagesReplaceTo, newDoc, listPagesReplaceFrom, -1);
                }
                else
                {
                    // remove the pages that are going to be replaced.
                    doc.DocCatalog.PageCloneDelete(listPagesReplaceTo, false, true);
                    doc.DocCatalog.PageInsert(nPageNum, newDoc, listPagesReplaceFrom, false, false, false, false, false, -1);
                }                
            } 
            finally  
            { 
                if (newDoc != null)
                {
                    docs.Close(newDoc, false);
                }
            }

            return true;
        }
    }
}
