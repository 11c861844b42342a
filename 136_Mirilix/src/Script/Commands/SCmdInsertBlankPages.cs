/*
 * Inserts one or more blank or ruled pages of a given size at a position in the active document.
 * Run accepts 3 to 5 positional arguments: index, width, height, and optionally count and style.
 * It parses them with Parse, so malformed text throws instead of falling back to a default. It
 * checks the size, then hands everything to the page collection's Insert in one call.
 */
using System;
using System.Collections.Generic;
using DradeZa;
using DradeZa.Util;

namespace Mirilix.Script.Commands
{
    class SCmdInsertBlankPages : ASCmd
    {
        public const String NAME = "InsertBlankPages";
        public const String NAME_LOWER = "insertblankpages";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;

        override public ScriptCmdTypeEnum CmdType { get { return CMD_TYPE; } }

        static internal HelpSCmd GetHelp()
        {
            HelpSCmd hCmd = new HelpSCmd(SCmdInsertBlankPages.NAME, ScriptCmdTypeEnum.All, "Inserts new blank pages into the active document using the specified parameters for \r\n" +
                                                                                            "width, height, count and style. The default count is 1 and the default style is blank.");
            hCmd.AddParam("pIndex", SCmdParamType.NumberInt, false, "1", "Page Index in the active document to insert pages after, 0 is before first page.");
            hCmd.AddParam("pWidth", SCmdParamType.NumberFloat, false, "8.5", "Width of page in inches");
            hCmd.AddParam("pHeight", SCmdParamType.NumberFloat, false, "11", "Height of page in inches");
            hCmd.AddParam("pCount", SCmdParamType.NumberInt, true, "1", "Number of pages to insert");
            hCmd.AddParam("pStyle", SCmdParamType.NumberInt, true, "0", "Page Style as follows:\r\n\r\n  0 = Blank\r\n  1 = Notebook\r\n  2 = 1/8” Grid\r\n  3 = ¼” Grid\r\n  4 = Engineering Grid\r\n  5 = 0.5 cm Grid\r\n  6 = 1 cm Grid\r\n  7 = ½” Isometric Grid\r\n  8 = 0.5 cm Isometric Grid");
            
            hCmd.AddExample(SCmdExampleType.Script, "InsertBlankPages(0, 8.5, 11)");
            hCmd.AddExample(SCmdExampleType.Script, "InsertBlankPages(2, 8.5, 11, 10, 3)");
            return hCmd;
        }

        public SCmdInsertBlankPages(ScriptEngine pScriptEngine, String pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {

        }

        override public bool Run()
        {
            ReportRun();
            // Fewer than three or more than five arguments is an error. With exactly three, the
            // count defaults to 1 and the style to blank.
            if ((m_oParameters.Count < 3) || (m_oParameters.Count > 5))
            {
                throw new Exception("Invalid Insert Blank Pages Parameters");
            }

            // The index is parsed with the current culture, while width, height, count and style
            // use PDFUtil.NFI.
            int iPageIndex = Int32.Parse(m_oParameters[0]);
            float fWidth = Single.Parse(m_oParameters[1], PDFUtil.NFI);
            float fHeight = Single.Parse(m_oParameters[2], PDFUtil.NFI);
            // The size is checked before the document is touched, so no pages are inserted ahead
            // of this check.
            ValidatePDFPageSize(fWidth, fHeight);
            int iAddCount = 1;
            if (m_oParameters.Count >= 4)
            {
                iAddCount = Int32.Parse(m_oParameters[3], PDFUtil.NFI);
            }
            // A count of zero or below is raised to 1, so Insert is never asked for fewer than one
            // page. For example, InsertBlankPages(2, 8.5, 11, -3) inserts a single page.
            if (iAddCount <= 0)
            {
                iAddCount = 1;
            }
            Page.PageStyleEnum ePageStyle = Page.PageStyleEnum.Blank;
            if (m_oParameters.Count >= 5)
            {
                // The number is cast straight to the page style enum. The help text lists styles 0
                // to 8.
                ePageStyle = (Page.PageStyleEnum)Int32.Parse(m_oParameters[4], PDFUtil.NFI);
            }
            Document oScriptDoc = m_oScriptEngine.ActiveDocument;
            oScriptDoc.DocCatalog.Pages.Insert(iPageIndex, fWidth, fHeight, iAddCount, ePageStyle);            
            return true;
        }
    }
}
