/*
 * Runs the ReplacePages script command, which swaps pages of the active document for pages taken
 * from another PDF file. Run checks the argument count, resolves and checks the source path, and
 * parses the target page list against the active document. It then opens the source through its
 * own Documents collection and parses the source page list against that source. Depending on the
 * optional flag, it either replaces only the content of the target pages or deletes them and
 * inserts the source pages in their place. The source is closed in a finally block whether or not
 * the replacement succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using DradeZa;
using Mirilix.Utilities;
using Mirilix.Core.Utilities;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.Graphics;


namespace Mirilix.Script.Commands
{
    /// <summary>
    /// Script command SCmdReplacePages
    /// </summary>
    internal class SCmdReplacePages : ASCmd
    {
        //------ generic members ----------------------------------------------------------
    
        /// <summary>Name used from script editor</summary>
        public const String NAME = "ReplacePages";

        /// <summary>lower case name to test when executing script. name should be unique in script context</summary>
        public const String NAME_LOWER = "replacepages";

        /// <summary>flags for this script command type</summary>
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;

        /// <summary>Help constructor.</summary>
        internal static HelpSCmd HELP()
        {
            // The help entry documents the argument order that Run reads by index: source file
            // [0], source pages [1], pages to replace [2] and the optional content-only flag [3].
            HelpSCmd oSCmdHelp = new HelpSCmd( NAME, ScriptCmdTypeEnum.All, "Replaces pages in the current document with pages from the source document." );
            oSCmdHelp.AddParam("pSourceFileName",       SCmdParamType.String,   false,   "PDF document to get pages from");
            oSCmdHelp.AddParam("pSourcePages",          SCmdParamType.String,   false,   "1",           "List or range of all source pages to use, -1 will use all pages, exp: 1,2,10-20" );
            oSCmdHelp.AddParam("pPagesToReplace",       SCmdParamType.String,   false,   "1",           "List or range of pages to replace, -1 will replace all pages, exp: 1,2,10-20" );
            oSCmdHelp.AddParam("pContentOnly",          SCmdParamType.Bool,     true,    "false",       "If true only the page content witll be replaced leaving markups and hyperlinks" );

            oSCmdHelp.AddExample( SCmdExampleType.Script, "ReplacePages(“c:\\Directory\\test.pdf”, “1”, “1”)"   );
            oSCmdHelp.AddExample( SCmdExampleType.Script, "ReplacePages(“c:\\Directory\\test.pdf”, “3,6”, “4,7”, true)"   );
            return oSCmdHelp;
        }

        /// <summary>Constructor.</summary>
        public SCmdReplacePages(ScriptEngine pScriptEngine, String pCmd, List<String> pParms)
            : base(pScriptEngine, pCmd, pParms)
        { }

        /// <summary>CmdType accessor. Value of ScriptCmdTypeEnum.All.</summary>
        public override ScriptCmdTypeEnum CmdType        { get { return ScriptCmdTypeEnum.All; } }


        /// <summary>Run the command.</summary>
        public override Boolean Run()
        {
            ReportRun();

            DradeZa.Documents.DocumentOpenResultEnu oResult;
            
            // Only three or four arguments are accepted, so the source file, source pages and
            // target pages must always be supplied.
            if( (m_oParameters.Count < 3) ||
                (m_oParameters.Count > 4) )
                throw new Exception("Invalid Replace Pages Parameters");

            DradeZa.Document oDoc = m_oScriptEngine.ActiveDocument;

            // The script argument is resolved through ScriptUtilities.BuildPath with the active
            // document passed in, so a path given in the script may be turned into a full path
            // before the existence check.
            String oFile            = ScriptUtilities.BuildPath( m_oParameters[0], oDoc, String.Empty, String.Empty);

            if (!File.Exists(oFile))
                throw new Exception("Source file not found");

            // These are the pages to remove or overwrite in the active document, parsed from the
            // third argument against the active document's pages.
            List<Int32> oPages      = new List<Int32>();

            if (m_oParameters.Count >= 3)
                ParsePageRange(oDoc, m_oParameters[2], oPages);
            else
                AllPages(oDoc, oPages);

            // The default is false, so unless the fourth argument says otherwise, the target pages
            // are deleted and the source pages are inserted as whole pages.
            Boolean oReplaceContent = false;

            if (m_oParameters.Count >= 4)
                oReplaceContent = Boolean.Parse(m_oParameters[3]);


            // A separate Documents collection is created here only to open the source file, and it
            // is also used to close that file in the finally block.
            DradeZa.Documents oDocs = new Documents();

            DradeZa.Document oSourceDoc = null;

            try
            {
                // Open reports its status through oResult, and the switch below turns the locked,
                // not-found and password results into exceptions; any other result goes on to the
                // replacement.
                oSourceDoc              = oDocs.Open(oFile,out oResult);

                switch (oResult)
                {
                case DradeZa.Documents.DocumentOpenResultEnu.FileLocked:
                        throw new Exception("Cannot insert file, File locked");
                case DradeZa.Documents.DocumentOpenResultEnu.FileNotFound:
                        throw new Exception("Cannot insert file, File Not Found");
                case DradeZa.Documents.DocumentOpenResultEnu.PasswordFailure:
                        throw new Exception("Cannot insert file, Password Failed");
                default:
                       
                        // The source page list is parsed against the source document, so a range
                        // such as "-1" is read against the source document's pages rather than the
                        // active document's.
                        List<Int32> oSourcePageIndices  = new List<Int32>();
                        
                        if(m_oParameters.Count >= 3)
                            ParsePageRange(oSourceDoc, m_oParameters[1], oSourcePageIndices);
                        else
                            AllPages(oDoc, oSourcePageIndices);

                        // If either page list comes out empty, the command returns false and
                        // nothing is changed; the finally block still closes the source.
                        if (oDoc == null || oPages == null || oPages.Count == 0 || oSourceDoc == null || oSourcePageIndices == null || oSourcePageIndices.Count == 0)
                            return false;

                        // The insert position is read before PageDelete runs, and all the source
                        // pages go in together at that one position. For example, replacing "4,7"
                        // puts every source page at the position of page 4 and none at the
                        // position of page 7.
                        Int32 oInsertLocation = oPages[0];

                        if (oReplaceContent)
                        {
                            // In content-only mode the target pages themselves stay in place,
                            // which is how the help text describes markups and hyperlinks being
                            // left on them.
                            oDoc.DocCatalog.PageReplaceContent(oPages, oSourceDoc, oSourcePageIndices);
                        }
                        else
                        {
                            oDoc.DocCatalog.PageDelete(oPages, false, true);
                            oDoc.DocCatalog.Pages.Insert(oInsertLocation, oSourceDoc, oSourcePageIndices, false, false, false, false, false);
                        }
                        break;
                }
            }
            finally
            {
                // The null check covers the case where Open throws before oSourceDoc is assigned;
                // otherwise the source is closed on both success and failure.
                if (oSourceDoc != null)
                    oDocs.Close( oSourceDoc, false );
            }

            return true;
        }

    }
}
