/*
 * Runs the SplitPages script command, which writes each selected page of the active document to
 * its own PDF file in a target directory. Run parses the page list, resolves and creates the
 * directory, and builds one output name per page, either from the page's label or from a numbering
 * format. It then passes the page list and the name list to ExtractPages. ExtractPages pairs the
 * two lists by position; for each page it creates a new document, copies the document data and
 * that one page into it, saves it and closes it. IsInsideFolder is used to keep label-based file
 * names inside the target directory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using DradeZa;
using Mirilix.Utilities;
using Mirilix.Core.Utilities;
using Mirilix.Core.Graphics;
using Mirilix.Core.NORTEVEX;
using DradeZa.Util;


namespace Mirilix.Script.Commands
{
    /// <summary>
    /// Script command SCmdSplitPages
    /// </summary>
    internal class SCmdSplitPages : ASCmd
    {
        //------ generic members ----------------------------------------------------------
    
        /// <summary>Name used from script editor</summary>
        public const String NAME = "SplitPages";

        /// <summary>lower case name to test when executing script. name should be unique in script context</summary>
        public const String NAME_LOWER = "splitpages";
    
            
        /// <summary>flags for this script command type</summary>
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;

        /// <summary>Help constructor.</summary>
        internal static HelpSCmd HELP()
        {
            HelpSCmd oSCmdHelp = new HelpSCmd(NAME, ScriptCmdTypeEnum.All, "Extracts all pages in page range to individual files.");

            oSCmdHelp.AddParam( "pPageRange",           SCmdParamType.String,    false,    "-1",       "List or range of pages to Extract, -1 will extract all pages, exp: 1,2,10-20" );
            oSCmdHelp.AddParam( "pDirectory",           SCmdParamType.String,    false,  "Directory to save the extracted pages to");
            oSCmdHelp.AddParam( "pUsePageLabels",       SCmdParamType.Bool,      true,     "false",       "Use page labels to name extracted pages as pdf files.");
            oSCmdHelp.AddParam( "pPageFormat",          SCmdParamType.String,    true,     " Page 001",   "Format to number files names for multiple pages, if pUsePageLables is true then this parameter will be ignored" );

            oSCmdHelp.AddExample( SCmdExampleType.Script, "SplitPages(“-1”, “c:\\Directory”)"   );
            oSCmdHelp.AddExample( SCmdExampleType.Script, "SplitPages(“1,5,10”, “c:\\Directory”, true )"   );
            oSCmdHelp.AddExample( SCmdExampleType.Script, "SplitPages(“1,5,10-20”, “c:\\Directory”, false, “ Page 001”)"   );
            return oSCmdHelp;
        }

        /// <summary>Constructor.</summary>
        public SCmdSplitPages(ScriptEngine pScriptEngine, String pCmd, List<String> pParms)
            : base(pScriptEngine, pCmd, pParms)
        { }

        /// <summary>CmdType accessor. Value of ScriptCmdTypeEnum.All.</summary>
        public override ScriptCmdTypeEnum CmdType        { get { return ScriptCmdTypeEnum.All; } }


        /// <summary>Run the command.</summary>
        public override Boolean Run()
        {
            ReportRun();

            // Two to four arguments are accepted: page range, directory, and optionally the
            // page-label flag and the number format.
            if( (m_oParameters.Count < 2) || (m_oParameters.Count > 4) )
                throw new Exception("Invalid SplitPages Parameters");

            DradeZa.Document oDoc = m_oScriptEngine.ActiveDocument;

            List<Int32> oPages = new List<Int32>();

            // The argument check guarantees at least two arguments, so the page range is always
            // parsed from the first one.
            if (m_oParameters.Count >= 1)
                ParsePageRange(oDoc, m_oParameters[0], oPages);
            else
                AllPages(oDoc, oPages);

            // A relative directory is placed under the active document's folder. For example,
            // "out" with the document "C:\docs\a.pdf" becomes "C:\docs\out".
            String oDir = m_oParameters[1];

            if (!Path.IsPathRooted(oDir))
                oDir = Path.Combine( Path.GetDirectoryName( oDoc.FileName), oDir);


            // Directory.CreateDirectory also creates any missing parent folders.
            if (!Directory.Exists(oDir))
                Directory.CreateDirectory(oDir);

            Boolean oUsePageLabels = false;

            // Boolean.Parse accepts only "true" or "false" (any letter case) and throws otherwise.
            if (m_oParameters.Count >= 3)
                oUsePageLabels = Boolean.Parse(m_oParameters[2]);
            


            // The default numbering format is used when no fourth argument is given. It is ignored
            // when page labels are used.
            String oPageFormat = " Page 001";

            if (m_oParameters.Count >= 4)
                oPageFormat = m_oParameters[3];


           

            List<String> oFileNames = new List<string>();
            // The base name is the active document's file name moved into the target directory.
            // PDFUtil.GetFileNameFormat builds each numbered name from it using the format, the
            // page list and the current index.
            String oFile            = Path.Combine( oDir, Path.GetFileName(oDoc.FileName) );

            for (Int32 oIndex = 0; oIndex < oPages.Count; oIndex++)
            {
                if (oUsePageLabels)
                {
                    // The page label text becomes the file name directly, so it can contain path
                    // pieces such as "..".
                    String oLabelFile = Path.Combine(oDir, oDoc.DocCatalog.Pages[oPages[oIndex]].PageLabel( true ) + ".pdf" );

                    // Every name is built and checked before ExtractPages runs. A label that
                    // resolves outside the target directory therefore stops the command before any
                    // file is written.
                    if (!IsInsideFolder(oDir, oLabelFile))
                        throw new Exception("Invalid page label for file name");

                    oFileNames.Add( oLabelFile );
                }
                else
                    oFileNames.Add( PDFUtil.GetFileNameFormat(oFile, oPageFormat, oPages, oIndex) );
            }


            // Both lists are filled once per page, so their counts always match here.
            return ExtractPages(oDoc, oPages, oFileNames);
        }

        /// <summary>Tests whether a path lies within the given folder.</summary>
        private static Boolean IsInsideFolder(String pFolder, String pPath)
        {
            // The trailing separator is added after trimming so that a folder "C:\out" does not
            // match a path under "C:\output".
            String oFolder = Path.GetFullPath(pFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // GetFullPath resolves "." and ".." segments, so a path that only looks as if it is
            // inside the folder is compared by where it really points.
            String oPath   = Path.GetFullPath(pPath);

            // The comparison ignores letter case, and only the start of the full path must match
            // the folder.
            return oPath.StartsWith(oFolder, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Saves a set of pages as individual pdf files. Each page is saved to the file at the same position in the file name list.
        /// </summary>
        /// <param name="pDoc">Document</param>
        /// <param name="pages">Collection pages to extract </param>
        /// <param name="filenames">Collection of output files, one per page.</param>
        /// <returns>False if the arguments are missing or their counts differ.</returns>
        public bool ExtractPages(DradeZa.Document pDoc, List<int> pages, List<string> filenames)
        {
            DradeZa.Document oExtractedPage = null;

            // The method returns false when any argument is null or there are no file names,
            // before any document is created.
            if (pDoc == null || pages == null || filenames == null || filenames.Count == 0)
                return false;

            // Pages and names are paired by index, so lists of different lengths are rejected and
            // nothing is written.
            if (filenames.Count != pages.Count)
                return false;

            for( Int32 oIndex = 0; oIndex < pages.Count; oIndex++)
            {
                String oFileName = filenames[oIndex];

                // Insert takes a list of page indices, so each page is wrapped in a one-element
                // list.
                List<Int32> oSinglePage = new List<Int32>();
                oSinglePage.Add(pages[oIndex]);

                oExtractedPage = m_oScriptEngine.GetDocuments().CreateNewDocument(oFileName, true);
                try
                {
                    // The document data is copied into the new document before the page is
                    // inserted.
                    oExtractedPage.CopyDocDataForExtract(pDoc, false);
                    // The page is inserted at position 0 of the new document.
                    oExtractedPage.DocCatalog.Pages.Insert(0, pDoc, oSinglePage, false, false, false, false, false);

                    // The save mode comes from the application preferences.
                    oExtractedPage.Save(APreferences.Keg.DocumentSaveMode);
                }
                finally
                {
                    // Each new document is closed even if copying or saving throws. The exception
                    // still ends the loop, and files saved in earlier passes remain on disk.
                    m_oScriptEngine.GetDocuments().Close(oExtractedPage, false);
                }
            }

            return true;
        }
    }
}
