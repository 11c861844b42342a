/*
 * Script command that copies a page range of the active document into a new PDF file. Run builds
 * the output path from the second argument, the optional prefix and suffix, and the source file
 * name, and steers away from the source's own path. It then creates the target directory if
 * needed. ExtractPages creates a new document through the document manager, copies document data
 * and the selected pages into it, saves it and always closes it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DradeZa;

namespace Mirilix.Script.Commands
{
    internal class SCmdPageExtract : ASCmd
    {
        public new const string NAME = "PageExtract";
        public new const string NAME_LOWER = "pageextract";
        public new const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.All; } }

        // create the HELP SCmd 
        internal static HelpSCmd createHelp()
        {
            HelpSCmd hscmd = new HelpSCmd(NAME, ScriptCmdTypeEnum.All, "Extracts pages from the currently active pdf document.");
            hscmd.AddParam("pPageRange", SCmdParamType.String, false, "1", "List or range of pages to Extract, -1 will extract all pages, exp: 1,2,10-20");
			hscmd.AddParam("pFileNameOrDirectory", SCmdParamType.String, false, "Filename or directory to save the extracted pages to");
			hscmd.AddParam("pPrefix", SCmdParamType.String, true, "A prefix that can be appended to the filename");
			hscmd.AddParam("pSuffix", SCmdParamType.String, true, "A suffix that can be appended to the filename");
			hscmd.AddExample(SCmdExampleType.Script, "PageExtract(“1-3”, “c:\\Directory\\file.pdf”)");
			hscmd.AddExample(SCmdExampleType.Script, "PageExtract(“1,5,10-20”, “c:\\Directory”)");
			hscmd.AddExample(SCmdExampleType.Script, "PageExtract(“1,5,10-20”, “filename.pdf”)");
			hscmd.AddExample(SCmdExampleType.Script, "PageExtract(“1,5,10-20”, “”, “prefix_”, “_suffix”)");
			
			return hscmd;
        }

        // constructor
        public SCmdPageExtract(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms) { }

        // Run
        public override bool Run()
        {
            //report the run to the listeners
            ReportRun();

            //check the parameters
            if (m_oParameters.Count < 2 || m_oParameters.Count > 4)
            {
                throw new Exception("Invalid Page Extract Parameters");
            }

            //Get the Document
            var doc = m_oScriptEngine.ActiveDocument;

            // Get the page range
            var pages = new List<int>();
            ParsePageRange(doc, m_oParameters[0], pages);

			// A ".pdf" argument goes to BuildPath; a rooted directory gets prefix + source name +
			// suffix + ".pdf" inside it; any other value is a directory under the source file's
			// folder. For the source C:\docs\report.pdf with prefix "p_" and suffix "_s", "out"
			// gives C:\docs\out\p_report_s.pdf, and "" gives C:\docs\p_report_s.pdf.
			string fileOrDir = m_oParameters[1];

            // Get the prefix
            var prefix = m_oParameters.Count >= 3 ? m_oParameters[2] : String.Empty;

            // Get the suffix
            var suffix = m_oParameters.Count >= 4 ? m_oParameters[3] : String.Empty;

            // Build the filename
			if (Path.GetExtension(fileOrDir).ToLower() == ".pdf")
				fileOrDir = ScriptUtilities.BuildPath(fileOrDir, doc, prefix, suffix);
			else if (Path.IsPathRooted(fileOrDir))
				fileOrDir = Path.Combine(fileOrDir, prefix + Path.GetFileNameWithoutExtension(doc.FileName) + suffix + ".pdf");
			else
				fileOrDir = Path.Combine(Path.GetDirectoryName(doc.FileName), Path.Combine(fileOrDir, prefix + Path.GetFileNameWithoutExtension(doc.FileName) + suffix + ".pdf"));
		
			// TFS#893665: Avoid overwriting original file
			if (String.Compare(fileOrDir, doc.FileName, true) == 0)
				fileOrDir = Path.Combine( Path.GetDirectoryName(fileOrDir), "Pages from " + Path.GetFileNameWithoutExtension(fileOrDir) + ".pdf" );

            // The target folder is created, including missing parents, before anything is saved
            // into it.
            string filepath = Path.GetDirectoryName(fileOrDir);
            if (!Directory.Exists(filepath))
            {
                Directory.CreateDirectory(filepath);
            }

            // Extract the pages
            return ExtractPages(doc, pages, fileOrDir);
        }

        /// <summary>
        /// Returns false without doing anything when the source document, the page list or the
        /// filename is missing; otherwise it returns true once the new document has been saved and
        /// closed.
        /// </summary>
        public bool ExtractPages(Document pDoc, List<int> pages, string filename)
        {
            Document newDoc = null;
            // Make sure we were given a document to work with
            if (pDoc == null || pages == null || String.IsNullOrEmpty(filename))
            {
                return false;
            }
            newDoc = m_oScriptEngine.GetDocumentManager().CreateNewDocument(filename, true);
            try
            {
            // The document data is copied before the pages are inserted at position 0, and the
            // save comes last.
            newDoc.CopyDocDataForExtract(pDoc, false);
            newDoc.DocCatalog.Pages.Insert(0, pDoc, pages, false, false, false, false, false, -1); // TFS 534734
            newDoc.Save(APreferences.Keg.DocumentSaveMode, -1);//TFS 555014
            }
            finally
            {
            // The new document is closed in finally, so it is released even when the copy, insert
            // or save throws.
            m_oScriptEngine.GetDocumentManager().Close(newDoc, false);
            }
            return true;
        }

    }
}
