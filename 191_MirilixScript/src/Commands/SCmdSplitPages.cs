using System;
using System.Collections.Generic;
using System.IO;
using DradeZa;
using DradeZa.Util;
using static DradeZa.APreferences;

namespace Mirilix.Script.Commands
{
    /// <summary>
    /// Script command that writes each page of the chosen range of the active document to its own
    /// PDF file, one file per page.
    /// </summary>
    internal class SCmdSplitPages : ASCmd
    {
        public const string NAME = "SplitPages";
        public const string NAME_LOWER = "splitpages";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
        
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.All; } }

        internal static HelpSCmd BuildHelp()
        {
            HelpSCmd cRetVal = new HelpSCmd(NAME, ScriptCmdTypeEnum.All,
                                            @"Extracts all pages in page range to individual files.");
            cRetVal.AddParam("pPageRange", SCmdParamType.String, false, "-1", "List or range of pages to Extract, " +
                @"-1 will extract all pages, exp: 1,2,10-20");
            cRetVal.AddParam("pDirectory", SCmdParamType.String, false, "Directory to save the extracted pages to");
            cRetVal.AddParam("pUsePageLabels", SCmdParamType.Bool, true, "false", "Use page labels to name extracted pages as pdf files.");
            cRetVal.AddParam("pPageFormat", SCmdParamType.String, true, " Page 001", "Format to number files names for multiple pages, if" +
                                             " pUsePageLables is true then this parameter will be ignored");
            cRetVal.AddExample(SCmdExampleType.Script, "SplitPages(“-1”, “c:\\Directory”)");
            cRetVal.AddExample(SCmdExampleType.Script, "SplitPages(“1,5,10”, “c:\\Directory”, true )");
            cRetVal.AddExample(SCmdExampleType.Script, "SplitPages(“1,5,10-20”, “c:\\Directory”, false, “ Page 001”)");
            return cRetVal;
        }

        public SCmdSplitPages(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {}

        public override bool Run()
        {
            ReportRun();
            
            // make sure we have the proper number of parameters
            if (m_oParameters.Count < 2 || m_oParameters.Count > 4)
            {
                throw new Exception("Invalid SplitPages Parameters");
            }

            //extract parameters
            DradeZa.Document cDoc = m_oScriptEngine.ActiveDocument;
            List<int> cPages = new List<int>();
            ParsePageRange( cDoc, m_oParameters[0], cPages );
            // A relative directory is resolved against the folder of the active document, so an
            // unsaved document without a file name cannot take a relative path.
            string rPath = m_oParameters[1];
            if ( !Path.IsPathRooted(rPath) )
            {
                // create the new document
                rPath = Path.Combine( Path.GetDirectoryName(cDoc.FileName), rPath);
            }
            // The target directory is created when missing, so a script may name a folder that
            // does not exist yet.
            if ( !Directory.Exists(rPath) )
            {
                Directory.CreateDirectory(rPath);
            }

            // Use the page label for the filename of the pdf?
            bool pUsePageLabels = false;
            if (m_oParameters.Count >= 3)
            {
                // Boolean.Parse throws on anything other than "true" or "false" in any letter
                // case, so a misspelt flag stops the command.
                pUsePageLabels = Boolean.Parse(m_oParameters[2]);
            }
                       
            // get the page format
            string rPageFormat = " Page 001";
            if ( m_oParameters.Count >= 4 )
            {
                rPageFormat = m_oParameters[3];
            }

            // list of new files
            List<string> cNewFilenames = new List<string>();
            // The source file name is the base that the page format suffix is applied to for each
            // output file.
            string rBaseFile = Path.Combine(rPath, Path.GetFileName(cDoc.FileName));
            for (int i = 0; i < cPages.Count; i++)
            {
                // With page labels, two pages sharing a label map to the same file name and the
                // later page overwrites the earlier file.
                if (pUsePageLabels)
                {
                    // Use page labels
                    cNewFilenames.Add(Path.Combine(rPath, cDoc.DocCatalog.Pages[cPages[i]].PageLabel(true) + ".pdf"));
                }
                else
                {
                    // Use page format
                    cNewFilenames.Add(PDFUtil.GetFileNameFormat(rBaseFile, rPageFormat, cPages, i));
                }
            }

            // extract the pages
            return ExtractPages(cDoc, cPages, cNewFilenames);
        }

        /// <summary>
        /// Returns false without writing anything when an argument is null, the name list is empty,
        /// or the page and name counts differ; otherwise every page is written.
        /// </summary>
        public bool ExtractPages(Document pDoc, List<int> pages, List<string> filenames)
        {
            DradeZa.Document cSearchPDF = null;
            
            // check the input
            if (   pDoc == null
                || pages == null || filenames == null || filenames.Count == 0 )
            {
                return false;
            }
            // page count must match
            if (filenames.Count != pages.Count)
            {
                return false;
            }
                      
            // iterate through each page and create a new file
            for (int i = 0; i < pages.Count; i++)
            {
                // create a new file name
                string rNewFile = filenames[i];
                // Insert takes a page list, so each single page is wrapped in a one-item list.
                List<int> tmpPages = new List<int>();
                tmpPages.Add(pages[i]);
                
                // create a new document without one page insertion
                cSearchPDF = this.m_oScriptEngine.Documents.CreateNewDocument(rNewFile, true);

                try
                {
                    // make sure we copy all document preferences (such as PDF/A info)
                    cSearchPDF.CopyDocDataForExtract(pDoc, false);  

                    // insert the pages to this document
                    cSearchPDF.DocCatalog.Pages.Insert(0, pDoc, 
                                                       tmpPages, 
                                                       /*All Links*/         false, 
                                                       /*Preserve Title*/    false, 
                                                       /*All Bookmarks*/     false, 
                                                       /*Crop From orig*/    false,
                                                       /*Destinations*/      false,
                                                       /*Insert into page*/  -1,
                                                       /*Insert U3d Redact*/ true);

                    // save the new document and close it.
                    cSearchPDF.Save( Keg.DocumentSaveMode, -1);
                }
                finally
                {
                    // Each new document is closed after saving, or when a step above fails, so only
                    // one output document is open at a time.
                    this.m_oScriptEngine.Documents.Close(cSearchPDF, false, false, false);
                }
            }

            // return 
            return true;
        }
    }
}
