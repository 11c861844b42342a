/*
 * Implements the HeaderAndFooter script command. BuildHelp lists the positional parameters, and
 * Run reads up to twenty of them in that order. Run builds text items for three top and three
 * bottom positions, parses margins, font, colour and Bates options, and applies everything with a
 * single AddHeaderFooters call on the active document. An optional parameter is read only when the
 * parameter count reaches its position. When a Bates key is given, a value under the current
 * user's registry hive sets the starting number and is then advanced by the number of selected
 * pages, so later runs with the same key continue the sequence.
 */
using PDF = DradeZa;
using FontItem = DradeZa.Fonts.Cache.FontItem;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.HeaderFooter;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache;
using DradeZa.Dependencies;

namespace Mirilix.Script.Commands
{
    /// <summary>
    /// Gets the parameter list (m_oParameters) and the engine reference (m_oScriptEngine) from
    /// ASCmd and reads both only inside Run.
    /// </summary>
    internal class SCmdHeaderAndFooter : ASCmd
    {
        public const string NAME = "HeaderAndFooter";

        public const string NAME_LOWER = "headerandfooter";

        private const string BATES_DICTIONARY_KEY = "Software\\Mirilix Software\\Script\\BatesNumbers";

        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.All; } }

        /// <summary>
        /// Hides the base BuildHelp with new. The order of the AddParam calls below must match the
        /// positions Run reads: 0–5 text, 6–9 margins, 10 font, 11 size, 12–14 bold, italic and
        /// underline, 15 colour, 16 fit, 17 offset, 18 key and 19 page range.
        /// </summary>
        internal new static HelpSCmd BuildHelp()
        {
            HelpSCmd scriptCmdHelp = new HelpSCmd(SCmdHeaderAndFooter.NAME, ScriptCmdTypeEnum.All, "Applies headers and footers to the active document.\r\n" +
                "\r\n" +
                "There are many codes that can be passed in as part of the header or footer text \r\n" +
                "that will be dynamically substituted when the text is applied to the document.\\r\r\n" +
                "\\r\r\n" +
                "Page Index Codes\\r\r\n" +
                "<<1>>, <<1 of n>>, <<1/n>>, <<Page 1>>, <<Page 1 of n>>\\r\r\n" +
                "\\r\r\n" +
                "Date Codes\\r\r\n" +
                "<<M/d>>, <<M/d/yy>>, <<M/d/yyyy>>, <<MM/dd/yy>>, <<MM/dd/yyyy>>, <<d/M/yy>>, <<d/M/yyyy>>, \r\n" +
                "<<dd/MM/yy>>, <<dd/MM/yyyy>>, <<MM/yy>>, <<MM/yyyy>>, <<ddd MMM d, yyyy>>, \r\n" +
                "<<dddd MMMM d, yyyy>>, <<MM/dd/yyyy h:mm tt>>, <<dd/MM/yyyy HH:mm>>\\r\r\n" +
                "\\r\r\n" +
                "Bates Numbering\\r\r\n" +
                "<<Bates Number#Digits#Start#Prefix#Suffix>>\\r\r\n" +
                "\\r\r\n" +
                "Examples:\\r\r\n" +
                "<<Bates Number#6#1#_Prefix#_Suffix>>, <<Bates Number#6#1>>\\r\r\n" +
                "\\r\r\n" +
                "File Properties\\r\r\n" +
                "Headers and Footers also support pulling file property data from the PDF, any file property key can be used such as:\\r\r\n" +
                "<<Title>>, <<Author>>, <<Client>> ...\\r\r\n" +
                "\\r\r\n" +
                "These are additional special codes:\\r\r\n" +
                "<<FileName>>, <<Path>>, <<PageLabel>>"
            );

            scriptCmdHelp.AddParam("pTopLeft", SCmdParamType.String, false, "<<FileName>>", "Header text for top left of page");
            scriptCmdHelp.AddParam("pTopCenter", SCmdParamType.String, false, "<<ddd MMM d, yyyy>>", "Header text for top center of page");
            scriptCmdHelp.AddParam("pTopRight", SCmdParamType.String, false, "<<Page 1 of n>>", "Header text for top right of page");
            scriptCmdHelp.AddParam("pBottomLeft", SCmdParamType.String, false, "<<Bates Number#6#1#Predix-#-Sufix>>", "Footer text for bottom left of page");
            scriptCmdHelp.AddParam("pBottomCenter", SCmdParamType.String, false, "<<dd/MM/yyyy HH:mm>>", "Footer text for bottom center of page");
            scriptCmdHelp.AddParam("pBottomRight", SCmdParamType.String, false, "<<1 of n>>", "Footer text for bottom right of page.");
            scriptCmdHelp.AddParam("pMarginLeft", SCmdParamType.NumberFloat, true, "72", "Left margin in points (72 points per inch)");
            scriptCmdHelp.AddParam("pMarginTop", SCmdParamType.NumberFloat, true, "36", "Top margin in points (72 points per inch)");
            scriptCmdHelp.AddParam("pMarginRight", SCmdParamType.NumberFloat, true, "72", "Right margin in points (72 points per inch)");
            scriptCmdHelp.AddParam("pMarginBottom", SCmdParamType.NumberFloat, true, "36", "Bottom margin in points (72 points per inch)");
            scriptCmdHelp.AddParam("pFont", SCmdParamType.String, true, "Helvetica", "Name of font to use with header and footer");
            scriptCmdHelp.AddParam("pSize", SCmdParamType.NumberFloat, true, "8", "Size of font");
            scriptCmdHelp.AddParam("pBold", SCmdParamType.Bool, true, "false", "Emboldens font");
            scriptCmdHelp.AddParam("pItalic", SCmdParamType.Bool, true, "false", "Italicizes font");
            scriptCmdHelp.AddParam("pUnderline", SCmdParamType.Bool, true, "false", "Underlines text");
            scriptCmdHelp.AddParam("pColor", SCmdParamType.Color, true, "Black", "Font color");
            scriptCmdHelp.AddParam("pFitToContent", SCmdParamType.Bool, true, "false", "Make content of page fit inside margins");
            scriptCmdHelp.AddParam("pBatesOffset", SCmdParamType.NumberInt, true, "0", "The offset of the bates numbering");
            scriptCmdHelp.AddParam("pBatesKey", SCmdParamType.String, true, "bkey", "The unique key used to persistantly store the last used Bates offset. Use this key to ensure that \r\n" +
                    "every bates number will be uniqiue across documents.");
            scriptCmdHelp.AddParam("pPageRange", SCmdParamType.String, true, "-1", "List or range of pages to apply the header and footer to, -1 will apply to all pages, exp: 1,2,10-20");

            // Positions 6 through 9 are the four margin parameters, which Run reads only as a
            // complete set.
            scriptCmdHelp.AddGroup(6, 9);

            scriptCmdHelp.AddExample(SCmdExampleType.Script, "HeaderAndFooter(\"\", \"<<dddd MMMM d, yyyy>>\",\"<<h:mm ss tt>>\",\"<<Author>>\",\"\",\"<<Page 1 of n>>\",\r\n" +
                " 108, 28.8, 108, 48, \"Blackadder ITC\", 10.0, false, false, false, \"Red\"\r\n" +
                " ,false, 93, \"1,3,5,10-20\")");

            return scriptCmdHelp;
        }

        public SCmdHeaderAndFooter(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override bool Run()
        {
            ReportRun();

            PDF.Document doc = base.m_oScriptEngine.ActiveDocument;

            int count = base.m_oParameters.Count;
            // The only accepted counts are exactly 6 (text only) or 10 through 20. For example, 8
            // parameters throws because a partial margin set is rejected, while 10 parameters give
            // the text plus all four margins and leave the font and later options at their
            // defaults.
            if (count != 6 && (count < 10 || count > 20))
            {
                throw new Exception("Invalid headerandfooter Parameters");
            }


            // Slots 0, 1 and 2 are left, center and right. A null or empty text leaves its slot
            // null instead of creating an item for that position.
            PageHeaderFooter[] topLineHF = new PageHeaderFooter[3];
            if (!string.IsNullOrEmpty(base.m_oParameters[0]))
            {
                topLineHF[0] = new PageHeaderFooter(doc, m_oParameters[0], PageHeaderFooter.PageHeaderFooterJustificationEnum.TopLeft);
            }
            if (!String.IsNullOrEmpty(base.m_oParameters[1]))
            {
                topLineHF[1] = new PageHeaderFooter(doc, m_oParameters[1], PageHeaderFooter.PageHeaderFooterJustificationEnum.TopCenter);
            }
            if (!String.IsNullOrEmpty(base.m_oParameters[2]))
            {
                topLineHF[2] = new PageHeaderFooter(doc, m_oParameters[2], PageHeaderFooter.PageHeaderFooterJustificationEnum.TopRight);
            }

            PageHeaderFooter[] bottomLineHF = new PageHeaderFooter[3];
            if (!string.IsNullOrEmpty(base.m_oParameters[3]))
            {
                bottomLineHF[0] = new PageHeaderFooter(doc, m_oParameters[3], PageHeaderFooter.PageHeaderFooterJustificationEnum.BottomLeft);
            }
            if (!String.IsNullOrEmpty(base.m_oParameters[4]))
            {
                bottomLineHF[1] = new PageHeaderFooter(doc, m_oParameters[4], PageHeaderFooter.PageHeaderFooterJustificationEnum.BottomCenter);
            }
            if (!String.IsNullOrEmpty(base.m_oParameters[5]))
            {
                bottomLineHF[2] = new PageHeaderFooter(doc, m_oParameters[5], PageHeaderFooter.PageHeaderFooterJustificationEnum.BottomRight);
            }


            // Margins are read only when all four are present. A side whose text float.TryParse
            // rejects keeps whatever the new Margins instance already holds. Parsing uses the
            // current culture.
            Margins margins = new Margins();
            if (base.m_oParameters.Count >= 10)
            {
                float margin;
                if (float.TryParse(base.m_oParameters[6], out margin))
                {
                    margins.Left = margin;
                }
                if (float.TryParse(base.m_oParameters[7], out margin))
                {
                    margins.Top = margin;
                }
                if (float.TryParse(base.m_oParameters[8], out margin))
                {
                    margins.Right = margin;
                }
                if (float.TryParse(base.m_oParameters[9], out margin))
                {
                    margins.Bottom = margin;
                }
            }


            // These defaults apply when the matching parameter is absent. TryParse writes false or
            // 0 on failure, so a present but unreadable flag gives false; an unreadable size keeps
            // the default.
            string fontname = "Helvetica";
            float fontsize = 8.0f;
            bool bold = false;
            bool italic = false;
            bool underline = false;
            Color color = Color.Black;
            if (base.m_oParameters.Count >= 11)
            {
                // The font name is taken as given. Only font matching decides what an unknown or
                // empty name resolves to.
                fontname = base.m_oParameters[10];
            }
            if (base.m_oParameters.Count >= 12)
            {
                if (float.TryParse(base.m_oParameters[11], out float size))
                {
                    fontsize = size;
                }
            }
            if (base.m_oParameters.Count >= 13)
            {
                bool.TryParse(base.m_oParameters[12], out bold);
            }
            if (base.m_oParameters.Count >= 14)
            {
                bool.TryParse(base.m_oParameters[13], out italic);
            }
            if (base.m_oParameters.Count >= 15)
            {
                bool.TryParse(base.m_oParameters[14], out underline);
            }
            if (base.m_oParameters.Count >= 16)
            {
                // The colour text is decoded by ScriptUtilities.DecodeColor. The help lists names
                // such as Black and Red.
                color = ScriptUtilities.DecodeColor(base.m_oParameters[15]);
            }


            // Italic and bold become the style and weight strings that the font cache matches on.
            // The three out values are discarded, so only the returned font item is used.
            String style = italic ? "italic" : "normal";
            String wieght = bold ? "bold" : "normal";
            FontItem.AFontItem font = PDFFactory.Worker.GetFontCache().MatchFont(null, style, wieght, fontname, out _, out _, out _);


            bool fitContent = false;
            if (base.m_oParameters.Count >= 17)
            {
                bool.TryParse(base.m_oParameters[16], out fitContent);
            }


            int numPages = doc.DocCatalog.Pages.Count;

            int offset = 0;
            // A present but unreadable offset becomes 0 because int.TryParse writes 0 on failure.
            // When a Bates key is given, the registry step below replaces this value anyway.
            if (base.m_oParameters.Count >= 18)
            {
                int.TryParse(base.m_oParameters[17], out offset);
            }

            // An empty key skips the registry step, so the offset parameter is used as given. The
            // key is also empty when fewer than 19 parameters are supplied.
            string key = string.Empty;
            if (base.m_oParameters.Count >= 19)
            {
                key = base.m_oParameters[18];
            }

            // With 20 parameters, ParsePageRange turns the text into a page list; otherwise
            // AllPages fills it. The list's count also sets how far the stored Bates number
            // advances.
            List<int> pageRange = new List<int>();
            if (base.m_oParameters.Count >= 20)
            {
                this.ParsePageRange(doc, base.m_oParameters[19], pageRange);
            }
            else
            {
                this.AllPages(doc, pageRange);
            }



            if (!string.IsNullOrEmpty(key))
            {
                // The registry read-and-advance is tried up to three times, one second apart. The
                // third failure rethrows the exception, and the command ends before any header or
                // footer is added.
                int attemptsLeft = 3;
                while (attemptsLeft > 0)
                {
                    try
                    {
                        // The lock keeps commands that share this engine object from reading the
                        // same stored value at the same time. It is an in-process lock, so it does
                        // not coordinate separate processes.
                        lock (base.m_oScriptEngine)
                        {
                            using (Microsoft.Win32.RegistryKey subKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Mirilix Software\\Script\\BatesNumbers"))
                            if (subKey != null)
                            {
                                // The stored value replaces the offset parameter, and a missing
                                // value reads as 0. Example: a stored value of 100 and a 5-page
                                // range give offset 100 for this document and write 105, so the
                                // next document with the same key starts at 105. A stored value
                                // that is not an int makes the cast throw, which counts as a
                                // failed attempt. If CreateSubKey returns null, the offset
                                // parameter is kept.
                                offset = (int)subKey.GetValue(key, 0);
                                subKey.SetValue(key, offset + pageRange.Count);
                            }
                        }
                        // Success clears the attempt count, which ends the loop.
                        attemptsLeft = 0;
                    }
                    catch (Exception)
                    {
                        attemptsLeft--;
                        if (attemptsLeft <= 0)
                        {
                            throw;
                        }
                        System.Threading.Thread.Sleep(1000);
                    }
                }
            }


            HeaderFooterDefaults defaults = new HeaderFooterDefaults();
            // The library call receives the text arrays with their null slots, the margins, the
            // matched font with size, colour and underline, the fit flag, and the Bates offset
            // together with the selected page list.
            doc.Pages.AddHeaderFooters(topLineHF, bottomLineHF, defaults, PageRangeData.BuildDefault(), margins, font,
                fontsize, color.ToBBColor(), underline, fitContent, offset, pageRange, null, null); // no cancel check, no progress
            return true;
        }

    }
}
