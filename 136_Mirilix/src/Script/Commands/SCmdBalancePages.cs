/*
 * Script command that pads the end of the active document with new pages so the page count becomes
 * even, odd, a multiple of n, or at least n. The new page size defaults to the last page's size in
 * inches, and either side may be given instead. An optional number picks the page style. The
 * number of pages to add is worked out from the current count, and a single insert call adds them
 * all after the last page.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Utilities;
using Mirilix.Windows;
using DradeZa;
using DradeZa.Util;
using DradeZa.Annotations;
using DradeZa.Columns;
using DradeZa.PDFGraphics;


namespace Mirilix.Script.Commands
{
    internal class SCmdBalancePages : ASCmd
    {
        #region Fields

        public const string NAME = "BalancePages";
        public const string NAME_LOWER = "balancepages";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;

        #endregion Fields

        #region Overrides
        
        public override ScriptCmdTypeEnum CmdType
        {
            get
            {
                return ScriptCmdTypeEnum.All;
            }
        }

        #endregion Overrides

        #region Internal Functions

        internal static HelpSCmd GetHelp()
        {
            HelpSCmd oHelpCmd = new HelpSCmd(
                SCmdBalancePages.NAME,
                ScriptCmdTypeEnum.All,
                "Inserts blank pages into active document to balance the total number of pages to an \r\n" +
                "odd, even, specific count, or specific page division");

            oHelpCmd.AddParam("pType", SCmdParamType.String, false, "even", 
                "Specifies how blank pages will be inserted at the end of the pdf file as follows:\r\n\r\n" +
                "  even = Inserts one page if needed to make count even\r\n" + 
                "  odd = Inserts one page if needed to make count odd\r\n" + 
                "  n = Inserts pages to make page count divisible by n, n is a number\r\n" +
                "  -n = Inserts pages to make page count at least n pages, n is a number\r\n\r\n");
            oHelpCmd.AddParam("pWidth", SCmdParamType.String, true, "last",
                "Width of page in inches, last means width of last page");
            oHelpCmd.AddParam("pHeight", SCmdParamType.String, true, "last",
                "Height of page in inches, last means height of last page");
            oHelpCmd.AddParam("pStyle", SCmdParamType.NumberInt, true, "0",
                "Page Style as follows:\r\n\r\n" +
                "  0 = Blank\r\n" +
                "  1 = Notebook\r\n" +
                "  2 = 1/8” Grid\r\n" +
                "  3 = ¼” Grid\r\n" +
                "  4 = Engineering Grid\r\n" +
                "  5 = 0.5 cm Grid\r\n" +
                "  6 = 1 cm Grid\r\n" +
                "  7 = ½” Isometric Grid\r\n" +
                "  8 = 0.5 cm Isometric Grid");

            oHelpCmd.AddExample(SCmdExampleType.Script, "BalancePages(\"even\")");
            oHelpCmd.AddExample(SCmdExampleType.Script, "BalancePages(4, 8.5, 11, 1)");

            return oHelpCmd;
        }

        #endregion Internal Functions

        #region Constructor

        public SCmdBalancePages(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        { }

        #endregion Constructor

        #region Overrides

        /// <summary>
        /// Accepts one to four arguments, in this order: type, width, height, style.
        /// </summary>
        public override bool Run()
        {
            ReportRun();

            //Parse parameters - pType, pWidth, pHeight, pStyle
            if (m_oParameters.Count < 1 || m_oParameters.Count > 4)
            {
                throw new Exception("Invalid Balance Pages Parameters");
            }

            string sType = m_oParameters[0];

            // Get document and count of pages
            Document oDoc = m_oScriptEngine.ActiveDocument;
            Pages oPages = oDoc.DocCatalog.Pages;
            // The last page sets the default size. Page sizes are in points, so dividing by 72
            // gives inches: 612 by 792 points becomes 8.5 by 11.
            Page oPage = oPages[this.m_oScriptEngine.ActiveDocument.DocCatalog.Pages.Count - 1];
            float fWidth = oPage.Width / 72f;
            float fHeight = oPage.Height / 72f;

            // Width or height is replaced only when it is given and is not "last" in any letter
            // case; the text is parsed with PDFUtil.NFI.
            if (m_oParameters.Count >= 2 && m_oParameters[1].ToLower() != "last")
            {
                fWidth = float.Parse(m_oParameters[1], PDFUtil.NFI);
            }
            if (m_oParameters.Count >= 3 && m_oParameters[2].ToLower() != "last")
            {
                fHeight = float.Parse(m_oParameters[2], PDFUtil.NFI);
            }

            // Make sure size is valid
            ValidatePDFPageSize(fWidth, fHeight);

            // Get page format of added pages
            Page.PageStyleEnum eStyle = Page.PageStyleEnum.Blank;

            if (m_oParameters.Count >= 4)
            {
                // The style number is cast straight to PageStyleEnum; the help text lists the
                // values 0 to 8.
                eStyle = (Page.PageStyleEnum)int.Parse(m_oParameters[3], PDFUtil.NFI);
            }

            // Determine the number of pages to add
            int iPages = 0;

            // Worked counts with 10 pages: even adds 10 % 2 = 0, and odd adds 11 % 2 = 1. 4 adds
            // (4 - 10 % 4) % 4 = 2 to reach 12, and -15 adds 15 - 10 = 5. The outer % i makes an
            // exact multiple add 0 instead of i. A negative n that is already met, or 0, adds
            // nothing. Text that is not even, odd or an integer throws from Int32.Parse.
            switch (sType.ToLower())
            {
                case "even":
                    iPages = oPages.Count % 2;
                    break;
                case "odd":
                    iPages = (oPages.Count + 1) % 2;
                    break;
                default:
                    int i = Int32.Parse(sType);

                    if (i > 0)
                    {
                        iPages = (i - (oPages.Count % i)) % i;
                    }
                    else if (oPages.Count < -i)
                    {
                        iPages = -i - oPages.Count;
                    }
                    break;
            }

            // Add pages
            if (iPages > 0)
            {
                // All pages are inserted at index Count, after the last page, with the same size
                // and style.
                oDoc.DocCatalog.Pages.Insert(oPages.Count, fWidth, fHeight, iPages, eStyle);
            }

            return true;
        }

        #endregion Overrides
    }
}
