/*
 * Builds a multi-page PDF report by laying out text, hyperlinks and rules from the top of blank
 * pages in a new document. The cursor is made of CurrentYOffset and a horizontal offset, and it
 * moves down the page as writes happen. Each line advance goes through FlushPageCheck. Once the
 * cursor drops below the bottom margin, FlushPageCheck writes the footer, attaches the pending
 * content builder to the page and starts a fresh page. WriteText measures text against the width
 * left on the line, splits it and recurses for the rest, and GetFont embeds a suitable font on the
 * current page, embedding again after each page change. EndContent must be called last to finish
 * the final page and save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Text.RegularExpressions;
using Mirilix.Core.Graphics;
using Mirilix.Fonts;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.Util;
using static DradeZa.APreferences;

namespace DradeZa
{
    public class PDFReport
    {
        /// <summary>
        /// Page size from the report preferences. PDF y coordinates count up from the bottom edge,
        /// so writing moves CurrentYOffset downward from _height minus the top margin.
        /// </summary>
        private readonly float _width;
        private readonly float _height;

        private readonly PDFReportMargins _margin;
        /// <summary>
        /// Document collection the report document is created in; a new one is made when the caller
        /// passes none.
        /// </summary>
        private readonly Documents _reportDocList;

        public Document ReportDoc { get; private set; }
        public Page ReportPage { get; private set; }

        /// <summary>
        /// Pending drawing operations for the current page only. FlushPageCheck or EndContent
        /// attaches it to the page, and a new builder is used for each page.
        /// </summary>
        private PDFContentBuilder _content;
        /// <summary>
        /// Null when neither timestamps nor datestamps are enabled, in which case footers get only
        /// the rule.
        /// </summary>
        private readonly string _footerText;

        /// <summary>
        /// Baseline y of the cursor; each line advance lowers it, and it is reset near the top on a
        /// page change.
        /// </summary>
        public float CurrentYOffset { get; set; }
        public float LineSpacing { get; set; }

        /// <summary>
        /// Start x for the next write; each new line resets it to the left margin.
        /// </summary>
        private float _horizontalOffset;
        public float HorizontalSpacing { get; set; }
        /// <summary>
        /// When true, ShiftHorizontal ignores the text width and places every next item at the left
        /// margin plus HorizontalSpacing.
        /// </summary>
        public bool FixedHorizontalSpacing { get; set; }

        private const float SOLID_LINE_WIDTH = 1.6f;
        private const float DASHED_LINE_WIDTH = 2f;
        /// <summary>
        /// Padding subtracted from the link rectangle origin, so the clickable area starts slightly
        /// left of and below the text baseline.
        /// </summary>
        private const float HYPERLINK_BUFFER = 2f;
        
        /// <summary>
        /// Font items keyed by family-style-weight, e.g. "Helvetica-Normal-Bold". The dictionary is
        /// cleared on each page change, so fonts are looked up and embedded again for the new page.
        /// </summary>
        private Dictionary<string, PDFFontItem> _fontsDict = new Dictionary<string, PDFFontItem>();
        /// <summary>
        /// Resource name under which each font item was registered; unlike the other two font
        /// collections, it is not cleared on page change.
        /// </summary>
        private Dictionary<PDFFontItem, string> _fontsResNamesDict = new Dictionary<PDFFontItem, string>();
        /// <summary>
        /// Font items already embedded or reused on the current page; cleared on page change.
        /// </summary>
        private HashSet<PDFFontItem> _loadedFonts = new HashSet<PDFFontItem>();
       
        
        /// <summary>
        /// Creates the report document at pFilepath with one blank page and places the cursor at
        /// the top-left margin. The overwrite preference is negated before it is passed to
        /// CreateNewDocument.
        /// </summary>
        public PDFReport(string pFilepath, Documents pDocList = null, PDFReportMargins pCustomMargins = null)
        {
            // Setup page size
            APreferences.Keg.GetReportPageDimensions(Keg.CompareReportPageSize, Keg.CompareReportOrientation, out _width, out _height);

            _margin = pCustomMargins ?? new PDFReportMargins();
            _content = new PDFContentBuilder();

            _reportDocList = pDocList ?? new Documents(null);
            ReportDoc = _reportDocList.CreateNewDocument(pFilepath, !Keg.CompareReportOverwrite);
            // Page sizes are passed divided by 72, the number of PDF points per inch.
            ReportDoc.DocCatalog.Pages.Insert(0, _width / 72f, _height / 72f, 1, Page.PageStyleEnum.Blank);

            ReportPage = ReportDoc.DocCatalog.Pages[0];
            PDFFactory.Worker.GetFontCache();
            _horizontalOffset = _margin.Left;
            LineSpacing = 5;
            HorizontalSpacing = 5;
            CurrentYOffset = _height - _margin.Top;

            // We only want to calculate this once per report generation (not every page).
            _footerText = GetFooterText();
        }

        /// <summary>
        /// Ends the current line: lowers the cursor by LineSpacing plus pTextHeight and returns x
        /// to the left margin. For example, spacing 5 and height 12 move it down 17. This may start
        /// a new page.
        /// </summary>
        public void MoveToNextLine(float pTextHeight = 0)
        {
            CurrentYOffset -= LineSpacing + pTextHeight;
            _horizontalOffset = _margin.Left;

            FlushPageCheck(pTextHeight);
        }
        /// <summary>
        /// Same vertical drop as MoveToNextLine, but it keeps the current x, so wrapped text
        /// continues under the column where it started.
        /// </summary>
        public void ShiftVertical(float pTextHeight = 0)
        {
            CurrentYOffset -= LineSpacing + pTextHeight;

            FlushPageCheck(pTextHeight);
        }

        /// <summary>
        /// Advances x after a write. With spacing 5, x 36 and width 50 the next x is 91, while
        /// fixed spacing puts every next item at the same x.
        /// </summary>
        private void ShiftHorizontal(float pTextWidth)
        {
            if (FixedHorizontalSpacing)
            {
                _horizontalOffset = _margin.Left + HorizontalSpacing;
            }
            else
            {
                _horizontalOffset += HorizontalSpacing + pTextWidth;
            }
        }

        public string ObjectToString(object value)
        {
            // Null becomes an empty string, so the result can always be passed to WriteText.
            return (value ?? "").ToString();
        }

        /// <summary>
        /// Draws pText at the cursor and returns the area it covers, which is used as a link
        /// rectangle. Text that overflows the line is cut after the last character that fits, the
        /// rest is written by a recursive call below, and the returned rectangles are unioned. A
        /// null pText draws nothing and yields a zero-size rectangle at the cursor.
        /// </summary>
        public BBRectangleF WriteText(string pText, float pTextHeight, BBColor pColorMain, bool pIsBold, string pTextPrefix = null, string pTextSuffix = null)
        {
            BBRectangleF result = new BBRectangleF(_horizontalOffset, CurrentYOffset, 0, 0);
            if (pText != null)
            {
                //replace special char with spaces to avoid broken rendering
                pText = Regex.Replace(pText, "[\\u0000-\\u001F]|\\u00A0", " ");

                string resourceName;
                PDFFontItem font = GetFont("Helvetica", "Normal", pIsBold ? "Bold" : "Normal", pText, out resourceName);

                int cutIndex = 0;
                float textWidth = 0;

                string remainingText = null;
                Page page = ReportPage;
                // IsTextWidthTooLong may itself move to a new line or page when almost no width is
                // left, which is why the page is saved first.
                if (IsTextWidthTooLong(pText, font, pTextHeight, ref cutIndex, ref textWidth))
                {
                    // Nothing fit after earlier items on this line, so retry from the left margin
                    // before cutting.
                    if (cutIndex == 0 && _horizontalOffset > _margin.Left)
                    {
                        MoveToNextLine(pTextHeight);
                        IsTextWidthTooLong(pText, font, pTextHeight, ref cutIndex, ref textWidth);
                    }
                    // At least one character is kept per line so the recursion always shortens the
                    // text, even when a single glyph is wider than the line.
                    cutIndex = Math.Max(cutIndex, 1);
                    remainingText = pText.Substring(cutIndex).Trim();
                    pText = pText.Substring(0, cutIndex).Trim();
                }

                // A page change clears the font caches, so the font must be embedded again on the
                // new page before its resource name is used.
                if (ReportPage != page)
                {
                    font = GetFont("Helvetica", "Normal", pIsBold ? "Bold" : "Normal", pText, out resourceName);
                }

                // for now w/h based on pdf space, but what about draw app resolution
                result = new BBRectangleF(_horizontalOffset - HYPERLINK_BUFFER, CurrentYOffset - HYPERLINK_BUFFER, textWidth, pTextHeight);

                _content.BeginText();
                _content.SetTextFont(resourceName, pTextHeight);
                _content.TextStartLine(_horizontalOffset, CurrentYOffset);

                // The prefix is shown before the fill colour is set, so it uses whatever fill
                // earlier operations left; only pText gets pColorMain.
                if (!String.IsNullOrEmpty(pTextPrefix))
                {
                    _content.TextShow(font.EncodeStringForContentStream(pTextPrefix));
                }

                _content.SetFillRGB(pColorMain);
                _content.TextShow(font.EncodeStringForContentStream(pText));

                // Fill goes back to black, so the suffix and later text are not drawn in
                // pColorMain.
                _content.SetFillRGB(BBColor.Black);
                if (!String.IsNullOrEmpty(pTextSuffix))
                {
                    _content.TextShow(font.EncodeStringForContentStream(pTextSuffix));
                }

                _content.EndText();

                if (!string.IsNullOrEmpty(remainingText))
                {
                    // The remainder is written one line lower at the same x, and it may wrap
                    // again.
                    ShiftVertical(pTextHeight);

                    result = BBRectangleF.Union(result, WriteText(remainingText, pTextHeight, pColorMain, pIsBold, null, null));
                }

                // This advance uses only the width of the piece drawn here; for wrapped text it is
                // applied after the remainder's own advance.
                ShiftHorizontal(GetPDFTextWidth(pText, font, pTextHeight));
            }

            return result;
        }

        /// <summary>
        /// Returns a font for pText embedded on the current page, plus its resource name. The
        /// family-style-weight font is matched through the cache, falling back to standard
        /// Helvetica, and is reused from _fontsDict once embedded on this page. If any character
        /// lacks a glyph, a replacement font is searched per distinct character and embedded with
        /// only those characters. Such fonts are not cached, so they are embedded on every call.
        /// </summary>
        private PDFFontItem GetFont(string pFamily, string pStyle, string pWeight, string pText, out string pResourceName)
        {
            IFontCache cache = PDFFactory.Worker.GetFontCache();

            AFontItem item = null;

            string key = pFamily + "-" + pStyle + "-" + pWeight;

            pResourceName = null;
            PDFFontItem pdfItem;
            if (_fontsDict.TryGetValue(key, out pdfItem))
            {
                pResourceName = _fontsResNamesDict[pdfItem];
                item = pdfItem;
            }
            else
            {
                bool away, via, accept;
                item = cache.MatchFont(null, pStyle, pWeight, pFamily, out away, out via, out accept);

                if (item == null)
                {
                    item = cache.Standard14Fonts["Helvetica"];
                }
            }
            
            //See if we really need a unicode font
            bool standardFont = true;
            // One missing glyph is enough to start the replacement font search.
            foreach (char c in pText)
            {
                if (!item.HasGlyph(c))
                {
                    standardFont = false;
                    break;
                }
            }

            AFontItem uniFont = null;
            HashSet<char> usedChars = new HashSet<char>();

            if (!standardFont)
            {
                //need a unicode font
                foreach (char c in pText)
                {
                    if (usedChars.Contains(c))
                        continue;

                    usedChars.Add(c);

                    // A new font is searched only when the current choice lacks this character; if
                    // none is found, the previous choice stays.
                    if (uniFont == null || !uniFont.HasGlyph(c))
                    {
                        AFontItem betterFont;
                        if (cache.TryFindBetterFont(item, c, out betterFont))
                        {
                            uniFont = betterFont;
                        }
                    }
                }

                // Space and period are always included in the embedded subset.
                usedChars.Add(' ');
                usedChars.Add('.');
            }
            
            
            // The replacement font takes precedence and is embedded as a subset of the collected
            // characters.
            if (uniFont != null)
            {
                pdfItem = ReportPage.EmbedFont(uniFont, usedChars);
                pResourceName = pdfItem.ResourceName;
            }
            else if (pdfItem == null)
            {
                pdfItem = ReportPage.EmbedFont(item);
                pResourceName = pdfItem.ResourceName;

                _fontsDict[key] = pdfItem;
                _fontsResNamesDict[pdfItem] = pResourceName;
                _loadedFonts.Add(pdfItem);
            }
            else if (!_loadedFonts.Contains(pdfItem))
            {
                ReportPage.ReuseFont(pdfItem, out pResourceName);
                _fontsResNamesDict[pdfItem] = pResourceName;
                _loadedFonts.Add(pdfItem);
            }

            return pdfItem;
        }

        public void WriteLine(string pText, float pTextHeight, BBColor pColorMain, bool pIsBold)
        {
            // The line break comes first, so the text sits one line below the previous cursor.
            MoveToNextLine(pTextHeight);
            WriteText(pText, pTextHeight, pColorMain, pIsBold);
        }

        /// <summary>
        /// Writes the title, draws a full-width rule under it, then adds a further line break.
        /// </summary>
        public void WriteTitle(string pText, float pTextHeight, BBColor pColorMain, bool pIsBold)
        {
            WriteLine(pText, pTextHeight, pColorMain, pIsBold);
            DrawSolidLine();
            MoveToNextLine(pTextHeight);
        }

        /// <summary>
        /// Write a sequence of items int the line in a linear fashion.
        /// </summary>
        /// <param name="pSequence">The sequence of items to write.</param>
        /// <param name="pTextHeight">The height of the text that will be output.</param>
        /// <param name="pColorMain">The color of the text that will be output.</param>
        /// <param name="pIsBold">True if the text should be bolded.</param>
        public void WriteSequence(IEnumerable pSequence, float pTextHeight, BBColor pColorMain, bool pIsBold)
        {
            // A null sequence writes nothing and does not break the line.
            if (pSequence != null)
            {
                foreach (var item in pSequence)
                {
                    // Strings are enumerable as characters, so they are excluded from recursion;
                    // each nested sequence ends with its own line break.
                    if (item is IEnumerable && !(item is string))
                    {
                        WriteSequence(item as IEnumerable, pTextHeight, pColorMain, pIsBold);
                    }
                    else
                    {
                        WriteText(ObjectToString(item), pTextHeight, pColorMain, pIsBold);
                    }
                }

                MoveToNextLine(pTextHeight);
            }
        }

        /// <summary>
        /// Writes each row of pSequence on its own line. Every item in row i uses pActionList[i],
        /// or, when that is null, a go-to action built from pDestinationList[i]. Both lists need at
        /// least as many entries as there are rows, and pDestinationList is read only for rows
        /// without an action. Items left without any action are written as plain text.
        /// </summary>
        public void WriteSequenceHyperlinked(IList<List<string>> pSequence, float pTextHeight, BBColor pColorMain, bool pIsBold, IList<AAction> pActionList, IList<Destination> pDestinationList)
        {
            if (pSequence != null)
            {
                for (int i = 0; i < pSequence.Count; i++)
                {
                    foreach (var item in pSequence[i])
                    {
                        AAction action = pActionList[i];

                        if (action == null) 
                        {
                            Destination destination = pDestinationList[i];

                            if (destination != null && destination.Page != null)
                            {
                                // A new action is built for each item of the row.
                                action = new ActionGoToR(ReportDoc);

                                // Default (for page without any destination params)
                                float destX = destination.Page.CropBox.Left;
                                float destY = destination.Page.CropBox.Bottom;
                                float destZoom = 1;

                                // XYZ destinations with at least three parameters supply x, y and
                                // zoom; any other destination opens at the crop box's bottom-left
                                // at zoom 1.
                                if (destination.DesintationType == Destination.DestinationTypeEnu.XYZ && destination.Params != null && destination.Params.Length >= 3)
                                {
                                    destX = destination.Params[0];
                                    destY = destination.Params[1];
                                    destZoom = destination.Params[2];
                                }

                                ((ActionGoToR)action).EditXYZ(destination.Page, new BBPointF(destX, destY), destZoom, true);
                            }
                        }

                        if (action == null)
                        {
                            WriteText(ObjectToString(item), pTextHeight, pColorMain, pIsBold);
                        }
                        else
                        {
                            WriteHyperlinkedText(ObjectToString(item), pTextHeight, action);
                        }
                    }
                    
                    MoveToNextLine(pTextHeight);
                }
            }
        }

        /// <summary>
        /// Write a single string, and hook it up as a hyperlink to the given count.
        /// </summary>
        /// <param name="pTextMain">Text to be displayed.</param>
        /// <param name="pTextHeight">The height of the text that will be output.</param>
        /// <param name="pAction">The action that the hyperlink will perform.</param>
        public void WriteHyperlinkedText(string pTextMain, float pTextHeight, AAction pAction)
        {
            // Bolding is not needed here.
            var rectangleF = WriteText(pTextMain, pTextHeight, BBColor.Blue, pIsBold: false);

            // Empty text yields a zero-width rectangle, so no link is added for it.
            if (rectangleF.Height > 1 && rectangleF.Width > 1)
            {
                CreateHyperlink(rectangleF, pAction);
            }
        }

        /// <summary>
        /// Create a hyperlink annotation with the given action and dimensions of a previously written text.
        /// </summary>
        /// <param name="pRect">The dimension of the written text.</param>
        /// <param name="pAction">The action to attach to the link.</param>
        private void CreateHyperlink(BBRectangleF pRect, AAction pAction)
        {
            // Draw the link under the written text to make it clickable.
            var linkAnnotation = ReportPage.Annotations.Add(AnnotationTypeEnu.Link, null) as AnnotationHyperlink;
            // The ReportPage is not rotated
            linkAnnotation.RectangleF = pRect;
            // Zero border keeps the link area invisible over the text.
            linkAnnotation.BorderWidth = 0;
            // The action is copied into the report document before it is attached.
            linkAnnotation.ActionClick = pAction.Copy(ReportDoc);
            linkAnnotation.Rebuild();
        }

        /// <summary>
        /// Lowers the cursor by LineSpacing plus the line width, then draws a rule across the
        /// printable width; it does not check for a page break. Push and Pop keep the line width
        /// from affecting later drawing.
        /// </summary>
        public void DrawSolidLine()
        {
            CurrentYOffset -= LineSpacing + SOLID_LINE_WIDTH;
            _content.Push();
            _content.SetLineWidth(SOLID_LINE_WIDTH);
            _content.MoveTo(_margin.Left, CurrentYOffset);
            _content.LineTo(_width - _margin.Right, CurrentYOffset);
            _content.Stroke();
            _content.Pop();
        }

        public void DrawDashedLine()
        {
            // Unlike DrawSolidLine, this lowers the cursor through MoveToNextLine, so it can start
            // a new page; the stroke uses whatever line width is current.
            MoveToNextLine(DASHED_LINE_WIDTH);

            // Dash of 2 units on and 2 off; the empty array afterwards restores solid strokes.
            _content.SetDashPattern(new float[] { DASHED_LINE_WIDTH, DASHED_LINE_WIDTH }, 0);
            _content.MoveTo(_margin.Left, CurrentYOffset);
            _content.LineTo(_width - _margin.Right, CurrentYOffset);
            _content.Stroke();
            _content.SetDashPattern(new float[] { }, 0);
        }

        /// <summary>
        /// Ensure that we worry about page cross-overs and maintain everything.
        /// </summary>
        private void FlushPageCheck(float pTextHeight)
        {
            if (CurrentYOffset < _margin.Bottom)
            {
                WriteFooter(pTextHeight);

                // This must happen before _content is replaced, or the page's drawing would be
                // lost.
                ReportPage.SetContentStream(_content);
                int index = ReportPage.Index + 1;
                ReportDoc.DocCatalog.Pages.Insert(index, _width / 72f, _height / 72, 1, Page.PageStyleEnum.Blank);
                ReportPage = ReportDoc.DocCatalog.Pages[index];

                _content = new PDFContentBuilder();
                // Fonts are embedded per page, so the new page must embed them again.
                _fontsDict.Clear();
                _loadedFonts.Clear();

                CurrentYOffset = _height - _margin.Top - pTextHeight;
            }
        }

        /// <summary>
        /// Public width measurement that picks the font the same way WriteText does; null counts as
        /// empty.
        /// </summary>
        public float GetPDFTextWidth(string pText, bool pIsBold, float pTextHeight)
        {
            pText = pText ?? string.Empty;

            string resourceName;
            PDFFontItem font = GetFont("Helvetica", "Normal", pIsBold ? "Bold" : "Normal", pText, out resourceName);
            return GetPDFTextWidth(pText, font, pTextHeight);
            
        }

        /// <summary>
        /// Sums per-character widths scaled by the text height; e.g. three glyphs of width 0.5 at
        /// height 10 give 15.
        /// </summary>
        private float GetPDFTextWidth(string pText, PDFFontItem pFontItem, float pTextHeight)
        {
            pText = pText ?? string.Empty;

            float textWidth = 0;

            foreach (char c in pText)
            {
                textWidth += (pFontItem.GetWidth(c)) * pTextHeight;
            }

            return textWidth;
        }

        /// <summary>
        /// Find the length of pText that fits on a line
        /// </summary>
        /// <param name="pText">String to check</param>
        /// <param name="pFontItem">font used</param>
        /// <param name="pTextHeight">size of string</param>
        /// <param name="cutIndexRef">index otherwise</param>
        /// <returns>True if the text does not fit on the line</returns>
        private bool IsTextWidthTooLong(string pText, PDFFontItem pFontItem, float pTextHeight, ref int cutIndexRef, ref float textWidthRef)
        {
            float reportWidth = _width - _horizontalOffset - _margin.Right;

            // With at most 4 units left and more than 4 characters, it moves to a new line,
            // possibly a new page, and measures against the full printable width instead.
            if (pText.Length > 4 && reportWidth <= 4)
            {
                MoveToNextLine(pTextHeight);
                reportWidth = _width - _margin.Left - _margin.Right;
            }

            float textWidth = 0;
            cutIndexRef = 0;

            foreach (char c in pText)
            {
                textWidth += (pFontItem.GetWidth(c)) * pTextHeight;

                // E.g. with 100 units free and glyphs 30 wide, the fourth glyph reaches 120, so 3
                // characters fit with width 90.
                if (textWidth > reportWidth)
                {
                    return true;
                }

                cutIndexRef++;
                textWidthRef = textWidth;
            }

            return false;
        }

        /// <summary>
        /// Builds the footer stamp from the current time in the culture's short date "d" and short
        /// time "t" formats. Both preferences give date and time separated by two spaces, either
        /// one alone gives that part only, and neither gives null.
        /// </summary>
        public string GetFooterText()
        {
            string footer = null;

            var currentDateTime = DateTime.Now;

            if (APreferences.Keg.CompareReportCreateTimestamps)
            {
                if (APreferences.Keg.CompareReportCreateDatestamps)
                {
                    footer = String.Format("{0}  {1}", currentDateTime.ToString("d"), currentDateTime.ToString("t"));
                }
                else
                {
                    footer = currentDateTime.ToString("t");
                }
            }
            else if (APreferences.Keg.CompareReportCreateDatestamps)
            {
                footer = currentDateTime.ToString("d");
            }

            return footer;
        }

        /// <summary>
        /// Places the cursor below the bottom margin and writes the footer text at the left margin
        /// while keeping the caller's x, then draws a rule below it. With bottom margin 36, height
        /// 12 and spacing 5, the text baseline is 36 − 12 − 1.6 − 10 = 12.4 and the rule is at 12.4
        /// − 6.6 = 5.8.
        /// </summary>
        public void WriteFooter(float pTextHeight = 12)
        {
            // Add the footer at the bottom left of the page
            CurrentYOffset = _margin.Bottom - pTextHeight - SOLID_LINE_WIDTH - LineSpacing * 2;

            if (!string.IsNullOrEmpty(_footerText))
            {
                var currentHorizontalOffset = _horizontalOffset;

                _horizontalOffset = _margin.Left;
                WriteText(_footerText, pTextHeight, BBColor.Black, pIsBold: false);

                _horizontalOffset = currentHorizontalOffset;
            }

            DrawSolidLine();
        }

        /// <summary>
        /// Finishes the last page and saves. It must be called after all writes, since the final
        /// page's content is attached only here. A false result from Save is reported through
        /// PDFUtil.Report.Err.
        /// </summary>
        public void EndContent()
        {
            WriteFooter();
            
            ReportPage.SetContentStream(_content);
            // we should save the current changes. according to the preferences
            if (!(ReportDoc.Save(Keg.DocumentSaveMode, -1)))
            {
                PDFUtil.Report.Err(string.Format("Error saving Bookmark Summary: {0}", ReportDoc.FileName));
            }
        }
    }
}
