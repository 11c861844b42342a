/*
 * Inserts one or more blank pages into the active document from a script call. getSCHelp describes
 * the call for the script help system. Run reads up to five positional string parameters: insert
 * index, width, height, then an optional count and an optional style. It checks the page size,
 * applies defaults for any missing optional values, and passes everything to the active document's
 * catalog PageInsert in a single call.
 */
namespace DradeZa.Script.Commands
{
    using DradeZa.Util;
    using Mirilix.Framework;
    using System;
    using System.Collections.Generic;

   /// <summary>
    /// Script command to Insert blank pages
    /// </summary>
    internal class SCmdInsertBlankPages : ASCmd
    {
        /// <summary>
        /// Name of the Script Command
        /// </summary>
        public const string NAME = "InsertBlankPages";

        /// <summary>
        /// Name of the Script Command in lower case
        /// </summary>
        public const string NAME_LOWER = "insertblankpages";

        /// <summary>
        /// Script Engine Command Type
        /// </summary>
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;

        /// <summary>
        /// Gets the Script Command type for this command
        /// </summary>
        public override ScriptCmdTypeEnum CmdType
        {
            get
            {
                return CMD_TYPE;
            }
        }

        /// <summary>
        /// Builds the help entry for this command. The boolean argument is true only for pCount and
        /// pStyle, which are the two parameters Run treats as optional.
        /// </summary>
        internal static HelpSCmd getSCHelp()
        {
            HelpSCmd lHelp = new HelpSCmd(SCmdInsertBlankPages.NAME, SCmdInsertBlankPages.CMD_TYPE, "Inserts new blank pages into the active document using the specified parameters for \r\n" +
                "width, height, count and style. The default count is 1 and the default style is blank.");

            lHelp.AddParam("pIndex",       SCmdParamType.NumberInt,   false, "1",    "Page Index in the active document to insert pages after, 0 is before first page.");
            lHelp.AddParam("pWidth",       SCmdParamType.NumberFloat, false, "8.5",  "Width of page in inches");
            lHelp.AddParam("pHeight",      SCmdParamType.NumberFloat, false, "11",   "Height of page in inches");
            lHelp.AddParam("pCount",       SCmdParamType.NumberInt,    true, "1",      "Number of pages to insert");
            // Run casts the fifth parameter straight to Page.PageStyleEnum, so the numbers listed
            // here must match that enum's values for the help to be accurate.
            lHelp.AddParam("pStyle",       SCmdParamType.NumberInt,    true, "0",      "Page Style as follows:\r\n\r\n" +
                                                             "  0 = Blank\r\n" +
                                                             "  1 = Notebook\r\n" +
                                                             "  2 = 1/8” Grid\r\n" +
                                                             "  3 = ¼” Grid\r\n" +
                                                             "  4 = Engineering Grid\r\n" +
                                                             "  5 = 0.5 cm Grid\r\n" +
                                                             "  6 = 1 cm Grid\r\n" +
                                                             "  7 = ½” Isometric Grid\r\n" +
                                                             "  8 = 0.5 cm Isometric Grid");

            lHelp.AddExample(SCmdExampleType.Script, "InsertBlankPages(0, 8.5, 11)");
            lHelp.AddExample(SCmdExampleType.Script, "InsertBlankPages(2, 8.5, 11, 10, 3)");
            return lHelp;
        }

        /// <summary>
        /// Initializes a new instance of the SCmdInsertBlankPages class.
        /// </summary> 
        /// <param name="pScriptEngine">Script Engine creating this command.</param>
        /// <param name="pCmd">Command raw text.</param>
        /// <param name="pParms">Command parameters.</param>
        public SCmdInsertBlankPages(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        /// <summary>
        /// Run the Scrip Command.
        /// </summary>
        public override bool Run()
        {
            // Called before any parameter checks, so it runs even when the call then throws for
            // bad parameters.
            ReportRun();

            // Index, width and height are required, and count and style are optional. For example,
            // InsertBlankPages(0, 8.5, 11) has three parameters and InsertBlankPages(2, 8.5, 11,
            // 10, 3) has five.
            if (m_oParameters.Count < 3 || m_oParameters.Count > 5)
            {
                throw new Exception("Invalid Insert Blank Pages Parameters");
            }

            // The index goes to PageInsert without a one-based to zero-based decrement. Per the
            // help text, 0 means before the first page.
            int lPageIndex = int.Parse(m_oParameters[0]);
            float lWidth = float.Parse(m_oParameters[1], PDFUtil.NFI);
            float lHeight = float.Parse(m_oParameters[2], PDFUtil.NFI);
            // The size is checked before the optional parameters are read and before anything is
            // inserted.
            ValidatePDFPageSize(lWidth, lHeight);

            int lCount = 1;
            if (m_oParameters.Count >= 4)
            {
                lCount = int.Parse(m_oParameters[3], PDFUtil.NFI);
            }
            // A count of zero or less becomes 1, and so does a missing fourth parameter. For
            // example, a count of "-3" inserts one page.
            if (lCount <= 0)
            {
                lCount = 1;
            }

            Page.PageStyleEnum lStyle = Page.PageStyleEnum.Blank;
            if (m_oParameters.Count >= 5)
            {
                // The parsed integer is cast without a range check. For example, 3 picks whichever
                // enum member has the value 3.
                lStyle = (Page.PageStyleEnum)(int.Parse(m_oParameters[4], PDFUtil.NFI));
            }
            
            Document lDoc = m_oScriptEngine.ActiveDocument;
            // Width and height are passed in the units the caller supplied, which the help
            // describes as inches.
            lDoc.DocCatalog.PageInsert(lPageIndex, lWidth, lHeight, lCount, lStyle);
            return true;
        }
    }
}
