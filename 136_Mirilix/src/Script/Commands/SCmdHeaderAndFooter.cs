/*
 * Applies one set of headers and footers to the active document from script arguments. Run reads
 * the arguments by position. Slots 0–5 become up to three header texts and three footer texts, and
 * slots 6–9 become the margins. After those come font, size, style flags, color, fit-to-content,
 * Bates offset, Bates key and page range, and each later slot is used only when the argument count
 * reaches it. When a Bates key is given, a per-user registry value supplies the starting Bates
 * number and is then advanced by the number of target pages, so a later run with the same key
 * continues the sequence. All settings reach the document in a single AddHeaderFooters call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Mirilix.Framework.Dialogs.PagesManagement;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.HeaderFooter;
using DradeZa.Util;
using Mirilix.Utilities;
using Microsoft.Win32;

namespace Mirilix.Script.Commands
{
    internal class SCmdHeaderAndFooter : ASCmd
    {
        public const String NAME = "HeaderAndFooter";
        public const String NAME_LOWER = "headerandfooter";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;

        override public ScriptCmdTypeEnum CmdType { get { return CMD_TYPE; } }

        /// <summary>
        /// The order of the AddParam calls below matches the positions Run reads, so a parameter
        /// added or moved here must also be moved in Run's index checks.
        /// </summary>
        static internal HelpSCmd GetHelp()
        {
            HelpSCmd hCmd = new HelpSCmd(SCmdHeaderAndFooter.NAME, ScriptCmdTypeEnum.All, 
@"Applies headers and footers to the active document.

There are many codes that can be passed in as part of the header or footer text 
that will be dynamically substituted when the text is applied to the document.\r
\r
Page Index Codes\r
<<1>>, <<1 of n>>, <<1/n>>, <<Page 1>>, <<Page 1 of n>>\r
\r
Date Codes\r
<<M/d>>, <<M/d/yy>>, <<M/d/yyyy>>, <<MM/dd/yy>>, <<MM/dd/yyyy>>, <<d/M/yy>>, <<d/M/yyyy>>, 
<<dd/MM/yy>>, <<dd/MM/yyyy>>, <<MM/yy>>, <<MM/yyyy>>, <<ddd MMM d, yyyy>>, 
<<dddd MMMM d, yyyy>>, <<MM/dd/yyyy h:mm tt>>, <<dd/MM/yyyy HH:mm>>\r
\r
Bates Numbering\r
<<Bates Number#Digits#Start#Prefix#Suffix>>\r
\r
Examples:\r
<<Bates Number#6#1#_Prefix#_Suffix>>, <<Bates Number#6#1>>\r
\r
File Properties\r
Headers and Footers also support pulling file property data from the PDF, any file property key can be used such as:\r
<<Title>>, <<Author>>, <<Client>> ...\r
\r
These are additional special codes:\r
<<FileName>>, <<Path>>, <<PageLabel>>");
            hCmd.AddParam("pTopLeft", SCmdParamType.String, false, "<<FileName>>", "Header text for top left of page");
            hCmd.AddParam("pTopCenter", SCmdParamType.String, false, "<<ddd MMM d, yyyy>>", "Header text for top center of page");
            hCmd.AddParam("pTopRight", SCmdParamType.String, false, "<<Page 1 of n>>", "Header text for top right of page");
            hCmd.AddParam("pBottomLeft", SCmdParamType.String, false, "<<Bates Number#6#1#Predix-#-Sufix>>", "Footer text for bottom left of page");
            hCmd.AddParam("pBottomCenter", SCmdParamType.String, false, "<<dd/MM/yyyy HH:mm>>", "Footer text for bottom center of page");
            hCmd.AddParam("pBottomRight", SCmdParamType.String, false, "<<1 of n>>", "Footer text for bottom right of page.");
            hCmd.AddParam("pMarginLeft", SCmdParamType.NumberFloat, true, "72", "Left margin in points (72 points per inch)");
            hCmd.AddParam("pMarginTop", SCmdParamType.NumberFloat, true, "36", "Top margin in points (72 points per inch)");
            hCmd.AddParam("pMarginRight", SCmdParamType.NumberFloat, true, "72", "Right margin in points (72 points per inch)");
            hCmd.AddParam("pMarginBottom", SCmdParamType.NumberFloat, true, "36", "Bottom margin in points (72 points per inch)");
            hCmd.AddParam("pFont", SCmdParamType.String, true, "Helvetica", "Name of font to use with header and footer");
            hCmd.AddParam("pSize", SCmdParamType.NumberFloat, true, "8", "Size of font");
            hCmd.AddParam("pBold", SCmdParamType.Bool, true, "false", "Emboldens font");
            hCmd.AddParam("pItalic", SCmdParamType.Bool, true, "false", "Italicizes font");
            hCmd.AddParam("pUnderline", SCmdParamType.Bool, true, "false", "Underlines text");
            hCmd.AddParam("pColor", SCmdParamType.Color, true, "Black", "Font color");
            hCmd.AddParam("pFitToContent", SCmdParamType.Bool, true, "false", "Make content of page fit inside margins");
            hCmd.AddParam("pBatesOffset", SCmdParamType.NumberInt, true, "0", "The offset of the bates numbering");
            hCmd.AddParam("pBatesKey", SCmdParamType.String, true, "bkey", "The unique key used to persistantly store the last used Bates offset. Use this key to ensure that \r\nevery bates number will be uniqiue across documents.");
            hCmd.AddParam("pPageRange", SCmdParamType.String, true, "-1", "List or range of pages to apply the header and footer to, -1 will apply to all pages, exp: 1,2,10-20");

            // AddGroup is given positions 6 and 9, which are the first and last margin parameters.
            // Run likewise accepts the margins only as a set of four.
            hCmd.AddGroup(6, 9);
            hCmd.AddExample(SCmdExampleType.Script, "HeaderAndFooter(\"\", \"<<dddd MMMM d, yyyy>>\",\"<<h:mm ss tt>>\",\"<<Author>>\",\"\",\"<<Page 1 of n>>\",\r\n" +
                " 108, 28.8, 108, 48, \"Blackadder ITC\", 10.0, false, false, false, \"Red\"\r\n" +
                " ,false, 93, \"1,3,5,10-20\")");
            return hCmd;
        }

        public SCmdHeaderAndFooter(ScriptEngine pScriptEngine, String pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {

        }

        override public bool Run()
        {
            ReportRun();
            Document doc = m_oScriptEngine.ActiveDocument;
            // The accepted counts are 6 and 10 through 20. Counts of 7, 8 and 9 are rejected, so
            // the margins come as all four or not at all. For example, 12 arguments supply the
            // texts, margins, font and size, and leave bold through page range at their defaults.
            switch (m_oParameters.Count)
            {
                case 6:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 19:
                case 20:
                    break;
                default:
                    throw new Exception("Invalid headerandfooter Parameters");
            }
            // Index 0, 1 and 2 hold the left, center and right positions. An empty or null text
            // leaves its slot null, so passing "" suppresses that position while the other slots
            // still apply.
            PageHeaderFooter[] hLeftHeaders = new PageHeaderFooter[3];
            if (!String.IsNullOrEmpty(m_oParameters[0])) 
            {
                hLeftHeaders[0] = new PageHeaderFooter(doc,
                                                       m_oParameters[0], 
                                                       PageHeaderFooter.PageHeaderFooterJustificationEnum.TopLeft);
            }
            if (!String.IsNullOrEmpty(m_oParameters[1])) 
            {
                hLeftHeaders[1] = new PageHeaderFooter(doc,
                                                       m_oParameters[1],
                                                       PageHeaderFooter.PageHeaderFooterJustificationEnum.TopCenter);
            }
            if (!String.IsNullOrEmpty(m_oParameters[2])) 
            {
                hLeftHeaders[2] = new PageHeaderFooter(doc,
                                                       m_oParameters[2],
                                                       PageHeaderFooter.PageHeaderFooterJustificationEnum.TopRight);
            }
            // Footers are built the same way from arguments 3 to 5, again leaving a null slot for
            // each empty text.
            PageHeaderFooter[] hLeftFooters = new PageHeaderFooter[3];
            if (!String.IsNullOrEmpty(m_oParameters[3])) 
            {
                hLeftFooters[0] = new PageHeaderFooter(doc,
                                                       m_oParameters[3],
                                                       PageHeaderFooter.PageHeaderFooterJustificationEnum.BottomLeft);
            }
            if (!String.IsNullOrEmpty(m_oParameters[4])) 
            {
                hLeftFooters[1] = new PageHeaderFooter(doc,
                                                       m_oParameters[4],
                                                       PageHeaderFooter.PageHeaderFooterJustificationEnum.BottomCenter);
            }
            if (!String.IsNullOrEmpty(m_oParameters[5])) 
            {
                hLeftFooters[2] = new PageHeaderFooter(doc,
                                                       m_oParameters[5],
                                                       PageHeaderFooter.PageHeaderFooterJustificationEnum.BottomRight);
            }
            // Each side is parsed on its own with the current culture's number format. A side
            // whose text fails to parse keeps the value the Margins constructor gave it, and the
            // other sides are still applied.
            Margins hMargins = new Margins();
            Single fMargin;
            if (m_oParameters.Count >= 10)
            {
                if (Single.TryParse(m_oParameters[6], out fMargin))
                {
                    hMargins.Left = fMargin;
                }
                if (Single.TryParse(m_oParameters[7], out fMargin))
                {
                    hMargins.Top = fMargin;
                }
                if (Single.TryParse(m_oParameters[8], out fMargin))
                {
                    hMargins.Right = fMargin;
                }
                if (Single.TryParse(m_oParameters[9], out fMargin))
                {
                    hMargins.Bottom = fMargin;
                }
            }
            // The font name is taken verbatim, even when empty. It is only used to match a font in
            // the cache below.
            String sFont = "Helvetica";
            if (m_oParameters.Count >= 11)
            {
                sFont = m_oParameters[10];
            }
            float fSize = 8.0F;
            if (m_oParameters.Count >= 12)
            {
                // If parsing fails, TryParse sets its out value to 0 or false, not to the default
                // assigned above. This applies to the style flags, fit-to-content and the Bates
                // offset. A size that does not parse keeps the default.
                Single fParsedSize;
                if (Single.TryParse(m_oParameters[11], out fParsedSize))
                {
                    fSize = fParsedSize;
                }
            }
            Boolean bBold = false;
            if (m_oParameters.Count >= 13)
            {
                Boolean.TryParse(m_oParameters[12], out bBold);
            }
            Boolean bItalic = false;
            if (m_oParameters.Count >= 14)
            {
                Boolean.TryParse(m_oParameters[13], out bItalic);
            }
            Boolean bUnderline = false;
            if (m_oParameters.Count >= 15)
            {
                Boolean.TryParse(m_oParameters[14], out bUnderline);
            }
            // Without argument 15 the color stays black. Otherwise ScriptUtilities.DecodeColor
            // turns the text, such as "Red", into a Color.
            Color colorHF = Color.Black;
            if (m_oParameters.Count >= 16)
            {
                colorHF = ScriptUtilities.DecodeColor(m_oParameters[15]);
            }
            // The font cache is searched by family name plus style and weight strings, so bold and
            // italic are carried by the matched font item. Underline is not part of the font and
            // is passed separately to AddHeaderFooters.
            String hFontStyle = bItalic ? "italic" : "normal";
            String hFontWeight = bBold ? "bold" : "normal";
            bool bMatched;
            bool bExact;
            bool bFromCache;
            AFontItem hFontItem =
                Factory.Worker.GetFontCache().MatchFont(null, hFontStyle, hFontWeight, sFont, out bMatched, out bExact, out bFromCache);

            Boolean bFitToContent = false;
            if (m_oParameters.Count >= 17)
            {
                Boolean.TryParse(m_oParameters[16], out bFitToContent);
            }
            int iPageCount = doc.DocCatalog.Pages.Count;
            // The offset from argument 17 is used only when no Bates key is given. When a key is
            // present, the registry value read below replaces it.
            int iBatesOffset = 0;
            if (m_oParameters.Count >= 18)
            {
                Int32.TryParse(m_oParameters[17], out iBatesOffset);
            }
            // Without argument 18 the key stays empty and the registry is never read or written.
            String sBatesKey = String.Empty;
            if (m_oParameters.Count >= 19)
            {
                sBatesKey = m_oParameters[18];
            }

            // The list passed here holds the pages to stamp. Its Count is also the amount by which
            // the stored Bates value advances.
            List<int> li_RangedPages = new List<int>();
            if (m_oParameters.Count >= 20)
            {
                ParsePageRange(doc, m_oParameters[19], li_RangedPages);
            }
            else
            {
                AllPages(doc, li_RangedPages);
            }

            // Reads the last stored value for this key (0 if absent), uses it as this run's
            // offset, and stores the offset plus the page count. Example: with 100 stored and a
            // range of 5 pages, this document is numbered from offset 100 and the key then holds
            // 105.
            if (!String.IsNullOrEmpty(sBatesKey))
            {
                // The read-and-store is tried up to three times, one second apart. The third
                // failure rethrows the exception, so the command fails before any header is
                // applied.
                int iCountTryCreate = 3;
                while (iCountTryCreate > 0)
                {
                    try
                    {
                        // The lock serializes the read and increment among threads that share this
                        // script engine, so they cannot read the same stored value. It does not
                        // coordinate separate processes.
                        lock (m_oScriptEngine)
                        {
                            // CreateSubKey opens the key, or creates it on first use, under the
                            // current user's hive.
                            using (RegistryKey hKeyBate = Registry.CurrentUser.CreateSubKey(@"Software\Mirilix Software\Script\BatesNumbers"))
                            if (hKeyBate != null)
                            {
                                // GetValue returns the supplied 0 when the name is absent. The int
                                // cast expects the DWORD kind of value that SetValue writes for an
                                // int.
                                iBatesOffset = (int)hKeyBate.GetValue(sBatesKey, 0);
                                hKeyBate.SetValue(sBatesKey, iBatesOffset + li_RangedPages.Count);
                                hKeyBate.Close();
                            }
                        }
                        // A successful pass sets the counter to zero, which ends the retry loop.
                        iCountTryCreate = 0;
                    }
                    catch (Exception pE)
                    {
                        iCountTryCreate--;
                        if (iCountTryCreate <= 0)
                        {
                            throw pE;
                        }
                        System.Threading.Thread.Sleep(1000);
                    }
                }              
            }

            // Everything gathered above goes to the document in one call. hFontItem carries
            // family, bold and italic, while size, color, underline, fit-to-content, Bates offset
            // and the page list travel as separate arguments.
            HeaderFooterDefaults oHeaderFooterDefaults = new HeaderFooterDefaults();
            PageRangeDocItem pageRange = new PageRangeDocItem(doc, null, 0);
            doc.AddHeaderFooters(hLeftHeaders, hLeftFooters, oHeaderFooterDefaults, pageRange.GetPageRangeData(), hMargins, hFontItem, 
                fSize, colorHF.ToBBColor(), bUnderline, bFitToContent, iBatesOffset,
                li_RangedPages, null, null);

            return true;
        }
    }
}
