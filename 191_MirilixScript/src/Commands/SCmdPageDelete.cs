using DradeZa;
using DradeZa.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Script.Commands
{
    /// <summary>
    /// Deletes pages from the current document.
    /// </summary>
    internal class SCmdPageDelete : ASCmd
    {
        /// <summary>
        /// Common value for command name property, as well as used in class names and script command registration.
        /// </summary>
        public const String NAME = "PageDelete";

        /// <summary>
        /// Common value for command name property lower cased, as well as used in class names and script command registration.
        /// </summary>
        public const String NAME_LOWER = "pagedelete";

        /// <summary>
        /// Common value for command type used in class names and script command registration .
        /// </summary>
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;

        /// <summary>
        /// Override for the command type of this command, use const in this class for non overriden implementation.
        /// </summary>                                      
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.All; } }

        /// <summary>
        /// Gets the help for this command
        /// </summary>
        /// <returns></returns>
        internal static HelpSCmd BuildHelp()
        {
            var ret = new HelpSCmd(NAME, ScriptCmdTypeEnum.All, "Deletes pages from the current document.");
            // Deleting every page is refused by Run, so the range must leave at least one page.
            ret.AddParam("pPageRange", SCmdParamType.String, false, "1", "List or range of pages to delete. Cannot delete all pages. exp: 1,2,10-20");
            ret.AddExample(SCmdExampleType.Script, "PageDelete(“1,2,10-20”)");

            return ret;
        }

        /// <summary>
        /// Constructor for Script Command which includes the command, all parameters, as well as a reference to the Script Engine which is creating this command.
        /// </summary>
        /// <param name="pScriptEngine">The Script Engine which is creating this Script Command</param>
        /// <param name="pCmd">The actual script command string</param>
        /// <param name="pParms">The list of parameters for this script command</param>
        public SCmdPageDelete(ScriptEngine pScriptEngine, String pCmd, List<String> pParms) : base(pScriptEngine, pCmd, pParms) { }

        /// <summary>
        /// Runs the script command
        /// </summary>
        /// <returns>True if the script command ran successfully, False otherwise.</returns>
        public override bool Run()
        {
            ReportRun();

            // Exactly one parameter, the page range, is accepted.
            if (m_oParameters.Count != 1)
            {
                throw new Exception("Invalid Page Delete Parameters");
            }

            var doc = m_oScriptEngine.ActiveDocument;

            var pages = new List<int>();
            ParsePageRange(doc, m_oParameters[0], pages);

            // The comparison is on the count of parsed entries, so a range that repeats pages can
            // reach the page count and be refused even if some pages would remain.
            if (pages.Count >= doc.DocCatalog.Pages.Count)
            {
                throw new Exception("Cannot delete all pages from a document");
            }

            List<Int32> oDeletedPages = null;
            // Pages are deleted in place in the active document; the list of deleted pages is not
            // used afterwards.
            doc.DocCatalog.Pages.Delete(pages, false, out oDeletedPages, true, true, false);

            return true;
        }
    }

    /// <summary>
    /// Extracts pages from the current document.
    /// </summary>
    internal class SCmdPageExtract : ASCmd
    {
        /// <summary>
        /// Common value for command name property, as well as used in class names and script command registration.
        /// </summary>
        public const String NAME = "PageExtract";

        /// <summary>
        /// Common value for command name property lower cased, as well as used in class names and script command registration.
        /// </summary>
        public const String NAME_LOWER = "pageextract";

        /// <summary>
        /// Common value for command type used in class names and script command registration .
        /// </summary>
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;

        /// <summary>
        /// Override for the command type of this command, use const in this class for non overriden implementation.
        /// </summary>                                      
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.All; } }

        /// <summary>
        /// Gets the help for this command
        /// </summary>
        /// <returns></returns>
        internal static HelpSCmd BuildHelp()
        {
            var ret = new HelpSCmd(NAME, ScriptCmdTypeEnum.All, "Extracts pages from the currently active pdf document.");
            ret.AddParam("pPageRange", SCmdParamType.String, false, "1", "List or range of pages to Extract, -1 will extract all pages, exp: 1,2,10-20");
            ret.AddParam("pFileNameOrDirectory", SCmdParamType.String, false, "Filename or directory to save the extracted pages to");
            ret.AddParam("pPrefix", SCmdParamType.String, true, "A prefix that can be appended to the filename");
            ret.AddParam("pSuffix", SCmdParamType.String, true, "A suffix that can be appended to the filename");

            ret.AddExample(SCmdExampleType.Script, "PageExtract(“1-3”, “c:\\Directory\\file.pdf”)");
            ret.AddExample(SCmdExampleType.Script, "PageExtract(“1,5,10-20”, “c:\\Directory”)");
            ret.AddExample(SCmdExampleType.Script, "PageExtract(“1,5,10-20”, “filename.pdf”)");
            ret.AddExample(SCmdExampleType.Script, "PageExtract(“1,5,10-20”, “”, “prefix_”, “_suffix”)");

            return ret;
        }

        /// <summary>
        /// Constructor for Script Command which includes the command, all parameters, as well as a reference to the Script Engine which is creating this command.
        /// </summary>
        /// <param name="pScriptEngine">The Script Engine which is creating this Script Command</param>
        /// <param name="pCmd">The actual script command string</param>
        /// <param name="pParms">The list of parameters for this script command</param>
        public SCmdPageExtract(ScriptEngine pScriptEngine, String pCmd, List<String> pParms) : base(pScriptEngine, pCmd, pParms) { }

        /// <summary>
        /// Runs the script command
        /// </summary>
        /// <returns>True if the script command ran successfully, False otherwise.</returns>
        public override bool Run()
        {
            ReportRun();

            // Two to four parameters: range and target are required, prefix and suffix are
            // optional and fall back to empty strings.
            if (m_oParameters.Count < 2 || m_oParameters.Count > 4)
            {
                throw new Exception("Invalid Page Extract Parameters");
            }

            var doc = m_oScriptEngine.ActiveDocument;

            var pages = new List<int>();
            ParsePageRange(doc, m_oParameters[0], pages);

            var filenameOrDirectory = m_oParameters[1];
            var prefix = m_oParameters.Count >= 3 ? m_oParameters[2] : string.Empty;
            var suffix = m_oParameters.Count >= 4 ? m_oParameters[3] : string.Empty;

            // A target ending in .pdf is a file name; anything else is a directory, absolute if
            // rooted, otherwise taken relative to the source document's folder.
            if (System.IO.Path.GetExtension(filenameOrDirectory).ToLower() == ".pdf")
            {
                filenameOrDirectory = ScriptUtilities.BuildPath(filenameOrDirectory, doc, prefix, suffix); // this is a relative path
            }
            else if (System.IO.Path.IsPathRooted(filenameOrDirectory))
            {
                // For a directory target the file name comes from the source, e.g. "c:\\Out" with
                // prefix "p_" and source "a.pdf" gives "c:\\Out\\p_a.pdf".
                filenameOrDirectory = System.IO.Path.Combine(filenameOrDirectory, prefix + System.IO.Path.GetFileNameWithoutExtension(doc.FileName) + suffix + ".pdf"); // absolute path but no filename
            }
            else
            {
                filenameOrDirectory = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(doc.FileName), System.IO.Path.Combine(filenameOrDirectory, prefix + System.IO.Path.GetFileNameWithoutExtension(doc.FileName) + suffix + ".pdf")); // realitive directory no filename
            }

            // The comparison ignores case, so a target that names the source file in any case is
            // renamed to "Pages from <name>.pdf" in the same folder and the source is not
            // overwritten.
            if (string.Compare(filenameOrDirectory, doc.FileName, true) == 0)
            {
                filenameOrDirectory = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(filenameOrDirectory), "Pages from " + System.IO.Path.GetFileNameWithoutExtension(filenameOrDirectory) + ".pdf");
            }

            var dir = System.IO.Path.GetDirectoryName(filenameOrDirectory);
            // The target folder is created when missing so the save below does not fail on a new
            // path.
            if (!System.IO.Directory.Exists(dir))
            {
                System.IO.Directory.CreateDirectory(dir);
            }

            return ExtractPages(doc, pages, filenameOrDirectory);
        }

        /// <summary>
        /// This method is used to extract pages from an existing document and save them as a new document.
        /// </summary>
        /// <param name="pDoc">Original document</param>
        /// <param name="pages">Pages to be extracted</param>
        /// <param name="filename">File to save the extracted pages</param>
        /// <returns>True if extracting was successful</returns>
        public bool ExtractPages(Document pDoc, List<Int32> pages, String filename)
        {
            Document oExtractedPagesFileDoc = null;

            // Returns false without creating any document when an input is missing.
            if (pDoc == null || pages == null || String.IsNullOrEmpty(filename))
            {
                return false;
            }

            // The new document is closed at the end, so it never stays on the document stack and
            // the source remains active.
            oExtractedPagesFileDoc = m_oScriptEngine.Documents.CreateNewDocument(filename, true);
            try
            {
                // Initialize new document...copy attributes from source
                oExtractedPagesFileDoc.CopyDocDataForExtract(pDoc, false);

                // Add the extracted pages to the new file document
                oExtractedPagesFileDoc.DocCatalog.Pages.Insert(0, pDoc, pages, false, false, false, false, false, -1, true);

                // Save the new file
                oExtractedPagesFileDoc.Save(DradeZa.APreferences.Keg.DocumentSaveMode, -1);
            }
            finally
            {
                // Don't close the original document
                m_oScriptEngine.Documents.Close(oExtractedPagesFileDoc, false, false, false);
            }

            return true;
        }
    }

    /// <summary>
    /// Rotates the active pdf document pages.
    /// </summary>
    internal class SCmdPageRotation : ASCmd
    {
        /// <summary>
        /// Common value for command name property, as well as used in class names and script command registration.
        /// </summary>
        public const String NAME = "PageRotate";

        /// <summary>
        /// Common value for command name property lower cased, as well as used in class names and script command registration.
        /// </summary>
        public const String NAME_LOWER = "pagerotate";

        /// <summary>
        /// Common value for command type used in class names and script command registration .
        /// </summary>
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;

        /// <summary>
        /// Override for the command type of this command, use const in this class for non overriden implementation.
        /// </summary>                                      
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.All; } }

        /// <summary>
        /// Gets the help for this command
        /// </summary>
        /// <returns></returns>
        internal static HelpSCmd BuildHelp()
        {
            var ret = new HelpSCmd(NAME, ScriptCmdTypeEnum.All, "Rotates the active document pages by 90 degree increments.");
            ret.AddParam("pRotations", SCmdParamType.NumberInt, false, "90", "Degrees to rotate pages by, must be multiple of 90");
            ret.AddParam("pPortrait", SCmdParamType.Bool, true, "Include portrait pages, default is true");
            ret.AddParam("pLandscape", SCmdParamType.Bool, true, "Include landscape pages, default is true");
            ret.AddParam("pPageRange", SCmdParamType.String, true, "-1", "List or range of pages to be Rotated, -1 will rotate all pages, exp: 1,2,10-20");

            ret.AddExample(SCmdExampleType.Script, "PageRotate(90)");
            ret.AddExample(SCmdExampleType.Script, "PageRotate(-90, false, true, “10-20”)");

            return ret;
        }

        /// <summary>
        /// Constructor for Script Command which includes the command, all parameters, as well as a reference to the Script Engine which is creating this command.
        /// </summary>
        /// <param name="pScriptEngine">The Script Engine which is creating this Script Command</param>
        /// <param name="pCmd">The actual script command string</param>
        /// <param name="pParms">The list of parameters for this script command</param>
        public SCmdPageRotation(ScriptEngine pScriptEngine, String pCmd, List<String> pParms) : base(pScriptEngine, pCmd, pParms) { }

        /// <summary>
        /// Runs the script command
        /// </summary>
        /// <returns>True if the script command ran successfully, False otherwise.</returns>
        public override bool Run()
        {
            ReportRun();

            if (m_oParameters.Count == 0 || m_oParameters.Count > 4)
            {
                throw new Exception("Invalid Page Rotate Parameters");
            }

            int angle = 90;
            if (m_oParameters.Count >= 1 && !int.TryParse(m_oParameters[0], out angle))
            {
                throw new Exception("Invalid Page Rotate Angle");
            }
            // Negative multiples such as -90 pass, since the remainder is then 0.
            if ((angle % 90) != 0)
            {
                throw new Exception("Invalid Page Rotate Angle");
            }

            bool includePortrait = true;
            if (m_oParameters.Count >= 2 && !bool.TryParse(m_oParameters[1], out includePortrait))
            {
                throw new Exception("Invalid Page Rotate Parameters");
            }
            bool includeLandscape = true;
            if (m_oParameters.Count >= 3 && !bool.TryParse(m_oParameters[2], out includeLandscape))
            {
                throw new Exception("Invalid Page Rotate Parameters");
            }

            var doc = m_oScriptEngine.ActiveDocument;

            var pages = new List<int>();
            if (m_oParameters.Count >= 4)
            {
                ParsePageRange(doc, m_oParameters[3], pages);
            }
            else
            {
                AllPages(doc, pages);
            }

            // Pages with equal width and height count as portrait.
            foreach (var pageIndex in pages)
            {
                var page = doc.DocCatalog.Pages[pageIndex];
                if (page.Width > page.Height)
                {
                    // landscape
                    if (includeLandscape)
                    {
                        page.RotateBy(angle);
                    }
                }
                else
                {
                    // portrait
                    if (includePortrait)
                    {
                        page.RotateBy(angle);
                    }
                }
            }

            return true;
        }
    }

    /// <summary>
    /// This class has no summary; it returns one page's rotation in degrees.
    /// </summary>
    public class SCmdPageRotateGet : ASCmd
    {
        /// <summary>
        /// Common value for command name property, as well as used in class names and script command registration.
        /// </summary>
        public const String NAME = "PageRotateGet";

        /// <summary>
        /// Common value for command name property lower cased, as well as used in class names and script command registration.
        /// </summary>
        public const String NAME_LOWER = "pagerotateget";

        /// <summary>
        /// Common value for command type used in class names and script command registration .
        /// </summary>
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;

        /// <summary>
        /// Override for the command type of this command, use const in this class for non overriden implementation.
        /// </summary>                                      
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.Normal; } }

        /// <summary>
        /// Gets the help for this command
        /// </summary>
        /// <returns></returns>
        internal static HelpSCmd BuildHelp()
        {
            var ret = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal, "Returns the page rotation of the active document correspending to the index passed in as an integer in degrees.", SCmdReturnType.NumberInt);
            ret.AddParam("pIndex", SCmdParamType.NumberInt, "Page index to get the page rotation from");
            ret.AddExample(SCmdExampleType.Script, "PageRotateGet(1)");

            return ret;
        }

        /// <summary>
        /// Constructor for Script Command which includes the command, all parameters, as well as a reference to the Script Engine which is creating this command.
        /// </summary>
        /// <param name="pScriptEngine">The Script Engine which is creating this Script Command</param>
        /// <param name="pCmd">The actual script command string</param>
        /// <param name="pParms">The list of parameters for this script command</param>
        public SCmdPageRotateGet(ScriptEngine pScriptEngine, String pCmd, List<String> pParms) : base(pScriptEngine, pCmd, pParms) { }

        /// <summary>
        /// Runs the script command
        /// </summary>
        /// <returns>True if the script command ran successfully, False otherwise.</returns>
        public override bool Run(out List<String> pReturnValues)
        {
            ReportRun();

            pReturnValues = new List<String>();

            if (m_oParameters.Count != 1)
            {
                throw new Exception("Invalid PageRotateGet Parameters");
            }

            // The script index is 1-based and is turned into a 0-based index, e.g. 1 becomes 0;
            // text that does not parse becomes -1 and is refused below.
            int pageNumber = 0;
            if (Int32.TryParse(m_oParameters[0], out pageNumber))
            {
                pageNumber -= 1;
            }
            else
            {
                pageNumber = -1;
            }

            var doc = m_oScriptEngine.ActiveDocument;
            if (pageNumber < 0 || pageNumber >= doc.DocCatalog.Pages.Count)
            {
                throw new Exception("Invalid PageRotateGet PageIndex");
            }

            var page = doc.DocCatalog.Pages[pageNumber];

            pReturnValues.Add(page.Rotate.ToString());

            return true;
        }
    }

    /// <summary>
    /// Gets the page size.
    /// </summary>
    internal class SCmdPageSize : ASCmd
    {
        /// <summary>
        /// Common value for command name property, as well as used in class names and script command registration.
        /// </summary>
        public const String NAME = "PageSize";

        /// <summary>
        /// Common value for command name property lower cased, as well as used in class names and script command registration.
        /// </summary>
        public const String NAME_LOWER = "pagesize";

        /// <summary>
        /// Common value for command type used in class names and script command registration .
        /// </summary>
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;

        /// <summary>
        /// Override for the command type of this command, use const in this class for non overriden implementation.
        /// </summary>                                      
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.Normal; } }

        /// <summary>
        /// Gets the help for this command
        /// </summary>
        /// <returns></returns>
        internal static HelpSCmd BuildHelp()
        {
            var ret = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal, "Returns the page size of the active document corresponding to the index passed \r\nin as a parameter as a string list containing numbers formatted as strings. The \r\nfirst string is the page width, the second string is the page height. When not \r\nrunning in the interactive mode, this command will output the result straight to \r\nthe console without first outputting a count for backwards compatibility.", SCmdReturnType.StringList);
            ret.AddParam("pIndex", SCmdParamType.NumberInt, "Page index to get page size from");
            ret.AddExample(SCmdExampleType.Script, "PageSize(1)");

            return ret;
        }

        /// <summary>
        /// Constructor for Script Command which includes the command, all parameters, as well as a reference to the Script Engine which is creating this command.
        /// </summary>
        /// <param name="pScriptEngine">The Script Engine which is creating this Script Command</param>
        /// <param name="pCmd">The actual script command string</param>
        /// <param name="pParms">The list of parameters for this script command</param>
        public SCmdPageSize(ScriptEngine pScriptEngine, String pCmd, List<String> pParms) : base(pScriptEngine, pCmd, pParms) { }

        /// <summary>
        /// Runs the script command
        /// </summary>
        /// <returns>True if the script command ran successfully, False otherwise.</returns>
        public override bool Run(out List<String> pReturnValues)
        {
            ReportRun();

            pReturnValues = new List<String>();

            // Unlike PageRotateGet, the index may be left out, in which case the first page is
            // used.
            if (m_oParameters.Count > 1)
            {
                throw new Exception("Invalid PageSize Parameters");
            }

            int pageNumber = 0;
            if (m_oParameters.Count == 1)
            {
                if (Int32.TryParse(m_oParameters[0], out pageNumber))
                {
                    pageNumber -= 1;
                }
                else
                {
                    pageNumber = -1;
                }
            }

            var doc = m_oScriptEngine.ActiveDocument;
            if (pageNumber < 0 || pageNumber >= doc.DocCatalog.Pages.Count)
            {
                throw new Exception("Invalid PageSize PageIndex");
            }

            var page = doc.DocCatalog.Pages[pageNumber];

            // Sizes are formatted with PDFUtil.NFI so the number format does not depend on the
            // current culture.
            pReturnValues.Add(page.Width.ToString(PDFUtil.NFI));
            pReturnValues.Add(page.Height.ToString(PDFUtil.NFI));

            return true;
        }
    }
}
