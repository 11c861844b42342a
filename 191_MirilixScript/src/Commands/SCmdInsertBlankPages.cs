/*
 * Implements the InsertBlankPages script command. Run accepts three to five positional parameters
 * and parses the index, width and height in inches, count and style. It then checks the page size
 * and adds the pages with a single Insert call on the active document's page catalog. BuildHelp
 * documents the numeric style codes that Run casts directly to PageStyleEnum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa.Util;
using DradeZa.PDFTypes;
using PageStyleEnum = DradeZa.Page.PageStyleEnum;

namespace Mirilix.Script.Commands
{
    internal class SCmdInsertBlankPages : ASCmd
    {
        public const string NAME = "InsertBlankPages";

        public const string NAME_LOWER = "insertblankpages";

        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.All; } }

        internal new static HelpSCmd BuildHelp()
        {
            HelpSCmd scriptCmdHelp = new HelpSCmd(SCmdInsertBlankPages.NAME, ScriptCmdTypeEnum.All, "Inserts new blank pages into the active document using the specified parameters for \r\n" +
                "width, height, count and style. The default count is 1 and the default style is blank.");

            scriptCmdHelp.AddParam("pIndex", SCmdParamType.NumberInt, false, "1", "Page Index in the active document to insert pages after, 0 is before first page.");
            scriptCmdHelp.AddParam("pWidth", SCmdParamType.NumberFloat, false, "8.5", "Width of page in inches");
            scriptCmdHelp.AddParam("pHeight", SCmdParamType.NumberFloat, false, "11", "Height of page in inches");
            scriptCmdHelp.AddParam("pCount", SCmdParamType.NumberInt, true, "1", "Number of pages to insert");
            scriptCmdHelp.AddParam("pStyle", SCmdParamType.NumberInt, true, "0", "Page Style as follows:\r\n\r\n" +
                "  0 = Blank\r\n" +
                "  1 = Notebook\r\n" +
                "  2 = 1/8” Grid\r\n" +
                "  3 = ¼” Grid\r\n" +
                "  4 = Engineering Grid\r\n" +
                "  5 = 0.5 cm Grid\r\n" +
                "  6 = 1 cm Grid\r\n" +
                "  7 = ½” Isometric Grid\r\n" +
                "  8 = 0.5 cm Isometric Grid");

            scriptCmdHelp.AddExample(SCmdExampleType.Script, "InsertBlankPages(0, 8.5, 11)");
            scriptCmdHelp.AddExample(SCmdExampleType.Script, "InsertBlankPages(2, 8.5, 11, 10, 3)");

            return scriptCmdHelp;
        }

        public SCmdInsertBlankPages(ScriptEngine pScriptEngine, string pCmd, List<String> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override bool Run()
        {
            this.ReportRun();

            // Any count outside 3 to 5 throws before anything is parsed.
            if (base.m_oParameters.Count < 3 || base.m_oParameters.Count > 5)
            {
                throw new Exception("Invalid Insert Blank Pages Parameters");
            }

            // The index is parsed with the current culture, while the other numbers use
            // PDFUtil.NFI. Any unparsable value makes Parse throw, so the document is left
            // untouched. Per the help text, index 0 means before the first page.
            int index = Int32.Parse(base.m_oParameters[0]);
            float width = Single.Parse(base.m_oParameters[1], PDFUtil.NFI); // inches
            float height = Single.Parse(base.m_oParameters[2], PDFUtil.NFI); // inches

            // The size check runs before the insert, and before the count and style are parsed.
            this.ValidatePDFPageSize(width, height);

            int count = 1;
            if (base.m_oParameters.Count >= 4)
            {
                count = Int32.Parse(base.m_oParameters[3], PDFUtil.NFI);
            }
            // A zero or negative count is raised to 1. For example, InsertBlankPages(0, 8.5, 11,
            // 0) still adds one page.
            if (count <= 0)
            {
                count = 1;
            }

            PageStyleEnum style = PageStyleEnum.Blank;
            if (base.m_oParameters.Count >= 5)
            {
                // The integer is cast directly to PageStyleEnum with no range check. The help
                // table lists codes 0 (Blank) through 8.
                style = (PageStyleEnum)Int32.Parse(base.m_oParameters[4], PDFUtil.NFI);
            }

            // The last two arguments pass no image and the default ImageTypeEnum value.
            base.m_oScriptEngine.ActiveDocument.DocCatalog.Pages.Insert(index, width, height, count, style, null, default(ImageTypeEnum));

            return true;
        }
    }
}
