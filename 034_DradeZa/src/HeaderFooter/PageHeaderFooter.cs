/*
 * Builds, reads and previews a page header or footer that is stored as a form object.
 * GetContentString expands a template by replacing each <<...>> item with a date, page number,
 * Bates number, file detail or document-info value, and caches the result for later calls.
 * ProcessRender lays that text out line by line through callbacks. RebuildPrivate uses those
 * callbacks to write PDF text operators into a new form, and PreviewDraw uses them to paint the
 * same layout on a graphics surface. RebuildInternal then tags the form with a PieceInfo
 * dictionary holding compressed settings XML, which is the structure IsHeaderFooter detects and
 * GetHeaderFooterXML reads back.
 */
using Mirilix.Core;
using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace DradeZa.HeaderFooter
{
    public class PageHeaderFooter
    {
        /// <summary>
        /// Six placements. GetOffset reads the Top or Bottom half to choose the vertical position,
        /// and ProcessRender reads the Left, Center or Right half to align the lines.
        /// </summary>
        public enum PageHeaderFooterJustificationEnum
        {
            TopLeft,
            TopCenter,
            TopRight,
            BottomLeft,
            BottomCenter,
            BottomRight
        }

        /// <summary>
        /// These keys name the nested PieceInfo, ADBE_CompoundType and Private entries.
        /// RebuildInternal writes them and IsHeaderFooter and GetHeaderFooterXML look them up, so
        /// the three methods must keep using the same keys.
        /// </summary>
        private const string KEY_PIECEINFO = "PieceInfo";
        private const string KEY_ADBE_COMPOUNDTYPE = "ADBE_CompoundType";
        private const string KEY_ADBE_PRIVATE = "Private";
        private const string KEY_ADBE_LASTMODIFIED = "LastModified";
        private const string KEY_ADBE_VALUE_HEADER = "Header";
        private const string KEY_ADBE_DOCSETTINGS = "DocSettings";

        /// <summary>
        /// The distance between baselines as a multiple of the font size. With size 10, lines are
        /// 12.105 units apart.
        /// </summary>
        private const float LEADING = 1.2105f;

        private Document m_oDoc;
        private Page m_oPage;
        private FormObject m_oFormObject;
        private HeaderFooterXml m_oHeaderFooterXml;
        private PageHeaderFooterJustificationEnum m_eJustification = PageHeaderFooterJustificationEnum.TopLeft;
        /// <summary>
        /// The raw template, with &lt;&lt;...&gt;&gt; items still unexpanded.
        /// </summary>
        private String m_sItemTemplate;
        /// <summary>
        /// Set to true only while expanding an item whose text depends on the page: a Bates number,
        /// a page label or a page number.
        /// </summary>
        private Boolean m_bDynamicTemplate;
        /// <summary>
        /// The last expanded text. GetBBox and PreviewDraw read it, so GetContentString must run
        /// before them.
        /// </summary>
        private String m_sContentString;

        /// <summary>
        /// Follows PieceInfo to ADBE_CompoundType to Private and returns true only when Private is
        /// the name Header. A missing or mistyped entry at any level gives false instead of an
        /// exception.
        /// </summary>
        internal static bool IsHeaderFooter(PDFStream pdfStream)
        {
            if (pdfStream != null && pdfStream.ContainsKey(KEY_PIECEINFO))
            {
                PDFDictionary pieceInfo = pdfStream[KEY_PIECEINFO] as PDFDictionary;
                if (pieceInfo != null && pieceInfo.ContainsKey(KEY_ADBE_COMPOUNDTYPE))
                {
                    pieceInfo = pieceInfo[KEY_ADBE_COMPOUNDTYPE] as PDFDictionary;
                    if (pieceInfo != null && pieceInfo.ContainsKey(KEY_ADBE_PRIVATE))
                    {
                        PDFName privateElem = pieceInfo[KEY_ADBE_PRIVATE] as PDFName;
                        return privateElem != null && privateElem.Value == KEY_ADBE_VALUE_HEADER;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the settings XML that AddDocSettings stored for the page's header or footer. It
        /// returns an empty string when the page or document is null, when the page has no header
        /// or footer stream, or when the DocSettings reference does not resolve to a stream. The
        /// document's read lock is held for the whole lookup.
        /// </summary>
        public static String GetHeaderFooterXML(Page pPage, Document pDocument)
        {
            if (pPage == null || pDocument == null) return String.Empty;
            pDocument.EnterReadLock();
            try
            {
                PDFStream hfStream = pPage.HeaderFooterStream;
                if (hfStream == null) return String.Empty;

                // Follows the same nesting that RebuildInternal writes, down to the indirect
                // reference of the DocSettings stream.
                PDFXRefPtr docSetRef = (((hfStream[KEY_PIECEINFO] as PDFDictionary)[KEY_ADBE_COMPOUNDTYPE] as PDFDictionary)[KEY_ADBE_DOCSETTINGS]
                    as PDFXRefPtr);
                PDFStream docSetStream = pDocument.GetXRefItem(docSetRef) as PDFStream;
                if (docSetStream == null) return String.Empty;

                String xml = null;

                docSetStream.TrimToLength(pDocument, false);
                try
                {
                using (Stream stream = docSetStream.DeCompress(pDocument))
                {
                    MemoryStream memstream = new MemoryStream();
                    byte[] buffer = new byte[4096];
                    int bytesread = -1;

                    // Copies the decompressed stream in 4096-byte chunks until Read returns 0, so
                    // the memory stream holds the whole XML before it is decoded.
                    while (bytesread != 0)
                    {
                        bytesread = stream.Read(buffer, 0, 4096);
                        if (bytesread != 0) memstream.Write(buffer, 0, bytesread);
                    }

                    // Rewinds the stream so the reader starts at the first byte rather than at the
                    // end just written.
                    memstream.Position = 0;

                    using (var sr = new StreamReader(memstream, Encoding.UTF8))
                    {
                        xml = sr.ReadToEnd();
                    }
                }
                }
                finally
                {
                // Released after reading, also when reading throws.
                pDocument.ReleaseXRefItem(docSetStream);
                }
                return xml;
            }
            finally
            {
                pDocument.ExitReadLock();
            }
        }

        /// <summary>
        /// Returns true when at least one page reports a header or footer. It returns false when
        /// the document or its page list is null.
        /// </summary>
        public static bool CanEnableEditHeadersAndFooters(Document pDocument)
        {
            if (pDocument?.Pages != null)
            {
                return pDocument.Pages.Any(page => page.HasHeaderFooter);
            }
            return false;
        }

        /// <summary>
        /// Wraps a form object that already exists on a page. The template and justification keep
        /// their defaults, TopLeft and null.
        /// </summary>
        internal PageHeaderFooter(Document pDoc, Page pPage, FormObject pHeaderFooterObj)
        {
            m_oDoc = pDoc;
            m_oPage = pPage;
            m_oFormObject = pHeaderFooterObj;
            m_oHeaderFooterXml = new HeaderFooterXml();
            m_bDynamicTemplate = false;
            m_sContentString = null;
        }

        /// <summary>
        /// Creates a header or footer from a template and a placement only. The page and form
        /// object stay null until RebuildInternal supplies a page.
        /// </summary>
        public PageHeaderFooter(Document pDoc, String pTemplate, PageHeaderFooterJustificationEnum pJustification)
        {
            m_oDoc = pDoc;
            m_oPage = null;
            m_oFormObject = null;
            m_oHeaderFooterXml = new HeaderFooterXml();
            m_eJustification = pJustification;
            m_sItemTemplate = pTemplate;
            m_sContentString = null;
        }

        /// <summary>
        /// Stays null until a form object exists, which happens through the internal constructor or
        /// RebuildPrivate.
        /// </summary>
        internal PDFXRefPtr PDFXRefPtr
        {
            get { return m_oFormObject != null ? m_oFormObject.PDFXRefPtr : null; }
        }

        public String Template
        {
            get { return m_sItemTemplate; }
            set { m_sItemTemplate = value; }
        }

        /// <summary>
        /// Only meaningful after GetContentString has run, because that method resets the flag and
        /// sets it again from the items it finds.
        /// </summary>
        public Boolean IsTemplateDynamic
        {
            get { return m_bDynamicTemplate; }
        }

        public void Parse()
        {
        }

        public String LoadContentString(Document pDoc, Page pPage, int pPageNumber, int pPageTotal, int pPageProcessCount)
        {
            return GetContentString(pDoc, pPage, pPageNumber, pPageTotal, pPageProcessCount);
        }

        /// <summary>
        /// Expands the template and caches the result. Literal '|' characters are first hidden as
        /// \x0001 so that splitting on '|' only cuts at the item boundaries. For example, "A|B
        /// &lt;&lt;d&gt;&gt; x" splits into "A\x0001B ", "&lt;&lt;d&gt;&gt;" and " x", and the
        /// middle piece is expanded. A template without "&lt;&lt;" is copied unchanged.
        /// </summary>
        private String GetContentString(Document pDoc, Page pPage, int pPageNumber, int pPageTotal, int pPageProcessCount)
        {
            StringBuilder builder = new StringBuilder();

            m_bDynamicTemplate = false;

            if (m_sItemTemplate.Contains("<<"))
            {
                String[] template = m_sItemTemplate.Replace('|', '\x0001').Replace("<<", "|<<").Replace(">>", ">>|")
                        .Split(new Char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (String piece in template)
                {
                    if (piece.StartsWith("<<"))
                    {
                        // A piece with "<<" but no closing ">>" goes to ProcessItem too, which
                        // returns it unchanged.
                        builder.Append(ProcessItem(pDoc, pPage, piece, pPageNumber, pPageTotal, pPageProcessCount));
                    }
                    else
                    {
                        builder.Append(piece.Replace('\x0001', '|'));
                    }
                }
            }
            else
            {
                builder.Append(m_sItemTemplate);
            }
            return m_sContentString = builder.ToString();
        }

        /// <summary>
        /// Turns one &lt;&lt;...&gt;&gt; piece into text. The inner text is tried in this order: a
        /// date format, a Bates number, a fixed keyword, a page-number pattern, and finally a
        /// document-info key. Anything unresolved gives an empty string, while a piece that is not
        /// fully enclosed in &lt;&lt; and &gt;&gt; is returned as it is.
        /// </summary>
        private String ProcessItem(Document pDoc, Page pPage, String item, int pPageNumber, int pPageTotal, int pPageProcessCount)
        {
            if (item.StartsWith("<<") && item.EndsWith(">>"))
            {
                item = item.Substring(2, item.Length - 4);

                // The item is treated as a date format only when every character comes from this
                // set of format letters and separators. "MM/dd/yyyy" therefore becomes the current
                // date, while "1 of n" and "Bates Number" are rejected by '1' and 'B'.
                bool isDate = true;
                foreach (char c in item)
                {
                    switch (c)
                    {
                        case 'M':
                        case 'd':
                        case 'H':
                        case 'h':
                        case 'm':
                        case 's':
                        case 't':
                        case 'y':
                        case '/':
                        case '-':
                        case ' ':
                        case ',':
                        case '\\':
                        case ':':
                            continue;
                    }
                    isDate = false;
                    break;
                }
                if (isDate)
                {
                    // A lone letter that is no standard format, such as "h", is retried as a
                    // custom format.
                    try
                    {
                        return DateTime.Now.ToString(item);
                    }
                    catch (FormatException) when (item.Length == 1)
                    {
                        return DateTime.Now.ToString("%" + item);
                    }
                }
                else if (item.StartsWith("Bates Number"))
                {
                    // At least a width and a start number are needed, for example "Bates
                    // Number#6#1#PRE#SUF". The optional third and fourth parameters are a prefix
                    // and a suffix.
                    String[] parms = GetParameters(ref item);
                    if (parms != null && parms.Length > 1)
                    {
                        m_bDynamicTemplate = true;

                        StringBuilder sb = new StringBuilder();
                        if (parms.Length > 2)
                        {
                            sb.Append(parms[2]);
                        }
                        long pagenum = 0;

                        // A start number that fails to parse stays 0. With start 1 and a process
                        // count of 3, the number becomes 4.
                        long.TryParse(parms[1], out pagenum);
                        pagenum = pPageProcessCount + pagenum;

                        int width = 0;
                        int.TryParse(parms[0], out width);
                        // The value is right-aligned in a field of the given width, and the
                        // padding spaces become zeros. Width 6 and number 4 give "000004".
                        String paddedPageNum = String.Format("{0," + width.ToString() + "}", pagenum).Replace(' ', '0');
                        sb.AppendFormat(paddedPageNum);
                        if (parms.Length > 3)
                        {
                            sb.Append(parms[3]);
                        }
                        return sb.ToString();
                    }
                    else
                    {
                        return "";
                    }
                }
                else
                {
                    // The keywords are matched without regard to case. A pagelabel whose page
                    // index is outside the catalog's page count falls through to the checks below.
                    switch (item.ToLower())
                    {
                        case "filename":
                            return Path.GetFileName(pDoc.FileName);
                        case "path":
                            return pDoc.FileSource.GetFullPath();
                        case "username":
                            return Environment.UserName;
                        case "pagelabel":
                            if (pPage.Index >= 0 && pDoc.DocCatalog.Pages.Count > pPage.Index)
                            {
                                m_bDynamicTemplate = true;
                                return pPage.PageLabel(true);
                            }
                            break;
                    }

                    string tmpItem = item;
                    // A trailing "#" followed by nothing or by an integer is stripped before
                    // matching the page patterns. "1 of n#5" is therefore matched as "1 of n". A
                    // non-numeric suffix keeps the hash, so the item falls through to the
                    // document-info lookup.
                    int hashLocation = tmpItem.IndexOf('#');
                    if (hashLocation > -1)
                    {
                        string trimmedItem = tmpItem.Substring(0, hashLocation);
                        string after = tmpItem.Substring(hashLocation + 1);
                        if (string.IsNullOrEmpty(after) || int.TryParse(after, out int isPageNumber))
                        {
                            tmpItem = trimmedItem;
                        }
                    }

                    // The page patterns are compared exactly and with case. "page 1" does not
                    // match and is looked up as document info.
                    if (tmpItem == "1" || tmpItem == "1/n" || tmpItem == "1 of n" || tmpItem == "Page 1" || tmpItem == "Page 1 of n")
                    {
                        String[] parms = GetParameters(ref item);
                        int startOver = 0;
                        if (parms != null && parms.Length > 0)
                        {
                            int.TryParse(parms[0], out startOver);
                            // The parameter is the number to show on the first page. A parameter
                            // of 5 adds 4, so page 1 of 10 becomes "5 of 14". Without a parameter
                            // nothing is added.
                            startOver--;
                        }
                        m_bDynamicTemplate = true;
                        // The numbers are substituted before the localized words. That way an 'n'
                        // or a '1' inside a translated word is never replaced, and since the 'n'
                        // replacement runs after the '1' replacement, the substituted digits are
                        // never changed again.
                        item = item.Replace("1", (pPageNumber + startOver).ToString());
                        item = item.Replace("n", (pPageTotal + startOver).ToString());

                        String page = DradeZa.Properties.Resources.StrPage;
                        String of = DradeZa.Properties.Resources.StrOf;
                        // Replaces the English words only when the resource strings differ from
                        // them.
                        if (page != "Page" || of != "of")
                        {
                            item = item.Replace("Page", page);
                            item = item.Replace("of", of);
                        }

                        return item;
                    }
                    else
                    {
                        // The item text, including any '#' suffix that was not stripped, is used
                        // as the key into the document information.
                        String info = pDoc.DocumentInfo.GetInfo(item);
                        if (!string.IsNullOrEmpty(info))
                        {
                            return info;
                        }
                    }
                }
                return "";
            }
            return item;
        }

        /// <summary>
        /// Splits an item at its first unescaped '#'. The item keeps the text before it, and the
        /// method returns the rest split on '#'. An escaped "\#" is hidden as \x0001 during the
        /// split and restored in each parameter. The method returns null when no '#' is present.
        /// Empty segments are dropped, so "6##PRE" yields "6" and "PRE".
        /// </summary>
        private String[] GetParameters(ref String item)
        {
            item = item.Replace("\\#", "\x0001");
            int location = item.IndexOf("#");
            if (location > -1)
            {
                String afterTemp = item.Substring(location + 1);
                item = item.Substring(0, location);
                String[] parms = afterTemp.Split(new Char[] { '#' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < parms.Length; ++i)
                {
                    parms[i] = parms[i].Replace("\x0001", "\\#");
                }
                return parms;
            }
            else
            {
                item = item.Replace("\x0001", "\\#");
            }
            return null;
        }

        /// <summary>
        /// Computes where the origin of the text box goes on the page. The box runs from y =
        /// -height up to 0, so the origin marks its top edge. Top placements put the bottom of the
        /// text on the top margin line. For example, page height 792, top margin 36 and box height
        /// 12 give y = 768, and the text spans 756 to 768. Bottom placements put the top of the
        /// text on the bottom margin line.
        /// </summary>
        public BBPointF GetOffset(Page pPage, Margins pMargins, Boolean pUsePageOffset, AFontItem pFontItem, float pFontSize)
        {
            BBRectangleF bbox = GetBBox(pFontItem, pFontSize);
            float height = bbox.Height;
            float width = bbox.Width;
            BBPointF boundOffset = pUsePageOffset ? pPage.PageOffset : BBPointF.Empty;
            float offsetX = boundOffset.X;
            float offsetY = boundOffset.Y;

            switch (m_eJustification)
            {
                case PageHeaderFooterJustificationEnum.TopLeft:
                    offsetX += pMargins.Left;
                    offsetY += pPage.Height - pMargins.Top + height;
                    break;
                case PageHeaderFooterJustificationEnum.TopCenter:
                    // Centered placements ignore the left and right margins and center on the full
                    // page width.
                    offsetX += (pPage.Width - width) / 2;
                    offsetY += pPage.Height - pMargins.Top + height;
                    break;
                case PageHeaderFooterJustificationEnum.TopRight:
                    offsetX += pPage.Width - pMargins.Right - width;
                    offsetY += pPage.Height - pMargins.Top + height;
                    break;
                case PageHeaderFooterJustificationEnum.BottomLeft:
                    offsetX += pMargins.Left;
                    offsetY += pMargins.Bottom;
                    break;
                case PageHeaderFooterJustificationEnum.BottomCenter:
                    offsetX += (pPage.Width - width) / 2;
                    offsetY += pMargins.Bottom;
                    break;
                case PageHeaderFooterJustificationEnum.BottomRight:
                    offsetX += pPage.Width - pMargins.Right - width;
                    offsetY += pMargins.Bottom;
                    break;
                default:
                    offsetX += pMargins.Left;
                    offsetY += pPage.Height - pMargins.Top + height;
                    break;
            }

            return new BBPointF(offsetX, offsetY);
        }

        /// <summary>
        /// Paints the cached content string on a graphics surface using the same layout as the PDF
        /// output. Nothing is drawn when the string is null or empty. Each line is drawn under its
        /// own transform, and the saved matrix is restored with PopGS at the end.
        /// </summary>
        public void PreviewDraw(APDFGraphics pGraphics, Page pPage, float pScale, Margins pMargins, AFontItem pFontItem, float pFontSize, BBColor pFontColor, Boolean pUnderline)
        {
            if (!String.IsNullOrEmpty(m_sContentString))
            {
                pGraphics.SmoothingMode = PDFSmoothingMode.AntiAlias;
                pGraphics.PushGS(GSCloneEnum.Matrix);

                BBPointF offset = GetOffset(pPage, pMargins, false, pFontItem, pFontSize);
                pGraphics.TranslateTransform(offset.X, offset.Y);

                var brush = pGraphics.CreateBrush(pFontColor);
                var pen = pGraphics.CreatePen(pFontColor);

                float offsetX = 0;
                float offsetY = 0;

                IFontCache cache = PDFFactory.Worker.GetFontCache();

                // The font mapping is computed once for the whole string, so every line can reuse
                // the same font list.
                List<AFontItem> fonts = new FontMappedString(m_sContentString, cache, null, pFontItem).Fonts;

                // ProcessRender passes each line's position relative to the start of the previous
                // line, as the PDF Td operator expects. This handler adds those steps into running
                // totals to get the absolute position.
                HandlerPointFString drawText = (BBPointF pLocation, String pText) =>
                {
                    BBMatrix matrix = pGraphics.Transform;

                    offsetX += pLocation.X;
                    offsetY += pLocation.Y;

                    // Scales glyph space by the font size and flips y, placing the line at the
                    // accumulated position. The saved matrix is restored below, so the next line
                    // does not inherit this scaling.
                    pGraphics.MultiplyTransform(new BBMatrix(pFontSize, 0, 0, pFontSize * -1, offsetX, offsetY));

                    FontMappedString fms = new FontMappedString(pText, cache, fonts, pFontItem);
                    FontRenderer.DrawString(pGraphics, brush, fms, (int)pFontSize);

                    pGraphics.Transform = matrix;
                };

                HandlerPointFPointF drawLine = (BBPointF pPoint1, BBPointF pPoint2) =>
                {
                    pGraphics.DrawLine(pen, pPoint1, pPoint2);
                };

                // No begin or end text callbacks are needed here, because a graphics surface has
                // no text object to open or close.
                ProcessRender(m_sContentString, pFontItem, fonts, pFontSize, pUnderline, null, drawText, null, drawLine);

                brush.Dispose();
                pen.Dispose();
                pGraphics.PopGS();
            }
        }

        /// <summary>
        /// Stores the settings XML as a new Flate-compressed stream in the document. It then
        /// records the stream's indirect reference under DocSettings in the given dictionary.
        /// </summary>
        private void AddDocSettings(PDFDictionary pAdbeCompoundType, String pDocSettingsXML)
        {
            PDFStream stream = new PDFStream(new PDFBlockStream(pDocSettingsXML, Encoding.UTF8));

            PDFXRef xRef = m_oDoc.Add(stream);

            stream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, null);
            stream.Compress(m_oDoc);

            pAdbeCompoundType[KEY_ADBE_DOCSETTINGS] = xRef.GetXRefPtr();
        }

        /// <summary>
        /// Rebuilds the form for the given page and then attaches the PieceInfo marker. The
        /// resulting form is one that IsHeaderFooter recognizes and whose settings
        /// GetHeaderFooterXML can read back.
        /// </summary>
        internal void RebuildInternal(
            Page page,
            AFontItem pFontItem,
            List<AFontItem> fonts,
            List<HashSet<char>> sets,
            float pFontSize,
            BBColor pFontColor,
            Boolean pUnderline,
            int pPageNumber,
            int pPageTotal,
            List<int> pPages,
            int pTotalPagesInDoc,
            int pPageProcessCount,
            Margins pMargins,
            PageRangeData pPageRange,
            List<PageHeaderFooter> pPageHeadFoot,
            HeaderFooterDefaults pHeaderFooterDefaults)
        {
            m_oPage = page;
            m_oDoc = page.Document;
            RebuildPrivate(m_oPage, pFontItem, fonts, sets, pFontSize, pFontColor, pUnderline, pPageNumber, pPageTotal, pPageProcessCount);

            m_oDoc.Add(m_oFormObject.PDFStream);

            PDFDictionary props = new PDFDictionary();

            String xml = m_oHeaderFooterXml.GetDocSettingsXML(
            pFontItem,
            pFontSize,
            pMargins,
            pFontColor,
            pUnderline,
            pPageRange,
            pPageHeadFoot,
            pHeaderFooterDefaults,
            pPages,
            pTotalPagesInDoc);

            AddDocSettings(props, xml);

            // The Private value Header is the exact name that IsHeaderFooter checks for.
            props[KEY_ADBE_PRIVATE] = new PDFName(KEY_ADBE_VALUE_HEADER, false);

            props[KEY_ADBE_LASTMODIFIED] = new PDFDate(DateTime.Now).DateString;

            PDFDictionary pieceInfo = new PDFDictionary();

            pieceInfo[KEY_ADBE_COMPOUNDTYPE] = props;

            m_oFormObject.Dict[KEY_PIECEINFO] = pieceInfo;
        }

        /// <summary>
        /// Measures the cached content string using only the given font's per-character widths, so
        /// a character that ProcessRender would map to another font is still counted at this font's
        /// width. When pFontItem is null every width is 0, and only the height is meaningful.
        /// </summary>
        public BBRectangleF GetBBox(AFontItem pFontItem, float pFontSize)
        {
            // Remove any line termination characters
            string[] items = m_sContentString
                .Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

            int lines = items.Length;
            // The height counts full leading for every line but the last. Two lines at size 10
            // give 24.21 minus 2.105, which is 22.105.
            float height = lines * pFontSize * LEADING - (LEADING - 1) * pFontSize;
            float[] widths = new float[lines];
            float maxWidth = 0;

            for (int i = 0; i < lines; ++i)
            {
                String item = items[i];

                float extent = 0;
                float charWidth = 0;
                foreach (Char ch in item)
                {
                    if (pFontItem != null)
                    {
                        charWidth = pFontItem.Font.GetWidthFromWindows((int)ch) * pFontSize;
                    }
                    extent += charWidth;
                }
                // An italic line is widened by a quarter of its last character's width to allow
                // for the slant.
                if (pFontItem != null && pFontItem.Italic)
                {
                    extent += charWidth * 0.25f;
                }
                widths[i] = extent;
                if (extent > maxWidth)
                {
                    maxWidth = extent;
                }
            }

            return new BBRectangleF(0, -height, maxWidth, height);
        }

        /// <summary>
        /// Creates a fresh form object and fills its content stream with the expanded template. The
        /// fonts in fontsUnembedded are embedded with the character sets at the same index in sets,
        /// so the two lists must be parallel. Nothing is rebuilt when the template is null.
        /// </summary>
        private void RebuildPrivate(Page pPage, AFontItem pFontItem, List<AFontItem> fontsUnembedded, List<HashSet<char>> sets, float pFontSize,
            BBColor pFontColor, Boolean pUnderline,
            int pPageNumber, int pPageTotal, int pPageProcessCount)
        {
            if (m_sItemTemplate == null) return;
            m_oPage = pPage;
            m_oDoc = pPage.Document;
            m_oFormObject = new FormObject(pPage, new PDFRectangle(BBRectangleF.Empty));
            List<AFontItem> fonts = fontsUnembedded.Select((font, i) => m_oFormObject.EmbedFont(font, sets[i])).ToList<AFontItem>();
            String[] rsrcs = fonts.Select((font) => ((PDFFontItem)font).ResourceName).ToArray();
            PDFContentBuilder pcb = new PDFContentBuilder();

            String contentString = GetContentString(m_oDoc, pPage, pPageNumber, pPageTotal, pPageProcessCount);

            // Runs once, before any line. It sets the form's bounding box to the measured text
            // box, sets the colours, and opens the text object with the first embedded font, so at
            // least one font must be supplied.
            HandlerRectangleF beginText = (BBRectangleF pRect) =>
            {
                m_oFormObject.Dict["BBox"] = PDFRectangle.RectangleFToArray(pRect);
                pcb.SetFillRGB(pFontColor);
                pcb.SetStrokeRGB(pFontColor);
                pcb.BeginText();
                pcb.SetTextFont(rsrcs[0], pFontSize);
            };

            // Moves to the next line relative to the previous one and maps the line's characters
            // to fonts. Any font the mapping added beyond the embedded ones is embedded now, using
            // only the characters of the runs that use it. Each run is then shown with its own
            // font resource.
            HandlerPointFString drawText = (BBPointF pLocation, String pText) =>
            {
                pcb.TextStartLine(pLocation.X, pLocation.Y);

                FontMappedString fms = new FontMappedString(pText, PDFFactory.Worker.GetFontCache(), fonts, pFontItem);

                if (fms.Fonts.Count >= rsrcs.Length)
                {
                    var rs = rsrcs.ToList();
                    for (int i = rsrcs.Length; i < fms.Fonts.Count; ++i)
                    {
                        AFontItem font = fms.Fonts[i];

                        var set = fms.FontRuns != null
                            ? fms.FontRuns.Where((x) => x.FontIndex == i && x.Text != null)
                            .SelectMany((x) => x.Text.ToCharArray())
                            : new List<Char>();
                        PDFFontItem tmpFontItem = m_oFormObject.EmbedFont(font, new HashSet<char>(set));
                        fms.Fonts[i] = tmpFontItem;
                        rs.Add(tmpFontItem.ResourceName);
                    }
                    // The captured array is replaced, so later lines reuse the fonts embedded here
                    // instead of embedding them again.
                    rsrcs = rs.ToArray();
                }

                foreach (var fr in fms.FontRuns)
                {
                    pcb.SetTextFont(rsrcs[fr.FontIndex], pFontSize);
                    var fm = fr.Font as Fonts.Cache.FontItem.PDFFontItem;
                    pcb.TextShow(fm.EncodeStringForContentStream(fr.Text));
                }
            };

            Handler endText = () =>
            {
                pcb.EndText();
            };

            HandlerPointFPointF drawLine = (BBPointF pPoint1, BBPointF pPoint2) =>
            {
                pcb.MoveTo(pPoint1);
                pcb.LineTo(pPoint2);
                pcb.Stroke();
            };

            // The content stream is set only after the layout has finished writing operators into
            // the builder.
            ProcessRender(contentString, pFontItem, fonts, pFontSize, pUnderline, beginText, drawText, endText, drawLine);
            m_oFormObject.SetContentStream(pcb);
        }

        /// <summary>
        /// Lays out the text that is shared by the PDF and preview paths. It first measures every
        /// line with font mapping to find the widest one and reports the box to pBeginText. It then
        /// reports each line to pDrawText as a step relative to the previous line. Underlines are
        /// collected with absolute coordinates and drawn only after pEndText. Any callback may be
        /// null, but pFontItem must not be.
        /// </summary>
        private void ProcessRender(String pContents, AFontItem pFontItem, List<AFontItem> fonts, float pFontSize, Boolean pUnderline,
            HandlerRectangleF pBeginText, HandlerPointFString pDrawText, Handler pEndText, HandlerPointFPointF pDrawLine)
        {
            // Remove any line termination characters
            string[] items = pContents
                .Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

            int lines = items.Length;
            float height = lines * pFontSize * LEADING - (LEADING - 1) * pFontSize;
            float[] widths = new float[lines];
            float maxWidth = 0;

            for (int i = 0; i < lines; ++i)
            {
                String item = items[i];

                float extent = new FontMappedString(item, PDFFactory.Worker.GetFontCache(), fonts, pFontItem).MeasureWidth() * pFontSize;

                // Mapping the characters to fonts cannot yield an empty line, because
                // RemoveEmptyEntries has already removed empty lines.
                if (pFontItem.Italic)
                {
                    FontMappedString fms = new FontMappedString(item, PDFFactory.Worker.GetFontCache(), fonts, pFontItem);
                    var chwidth = fms.GetCharacterWidth(fms.Text.Length - 1);
                    extent += chwidth * 0.25f * pFontSize;
                }

                widths[i] = extent;
                if (extent > maxWidth)
                {
                    maxWidth = extent;
                }
            }
            BBRectangleF bBox = new BBRectangleF(0, -height, maxWidth, height);
            if (pBeginText != null)
            {  
                pBeginText(bBox);
            }

            float diff = 0;
            float offset = 0;
            float offsetY = 0;
            float spacing = 0;
            List<BBPointF[]> underlines = new List<BBPointF[]>();
            for (int i = 0; i < lines; ++i)
            {
                float realWidth = widths[i];
                // The first step lowers the baseline by the font size minus the extra leading, and
                // later steps lower it by a full leading. At size 10 the baselines fall at -7.895
                // and then -20.
                if (i == 0)
                {
                    spacing = -(pFontSize - (LEADING - 1) * pFontSize);
                }
                else
                {
                    spacing = -pFontSize * LEADING;
                }

                offsetY += spacing;

                // The variable offset holds the current line's absolute x shift within the box,
                // and diff holds its change from the previous line. With a box width of 100,
                // centered lines of width 100 and then 60 give diffs of 0 and then 20. Left
                // placements keep both at 0.
                switch (m_eJustification)
                {
                    case PageHeaderFooterJustificationEnum.TopCenter:
                    case PageHeaderFooterJustificationEnum.BottomCenter:
                        float centeredOffset = (maxWidth - realWidth) / 2;
                        diff = centeredOffset - offset;
                        offset = centeredOffset;
                        break;
                    case PageHeaderFooterJustificationEnum.TopRight:
                    case PageHeaderFooterJustificationEnum.BottomRight:
                        float rightOffset = (maxWidth - realWidth);
                        diff = rightOffset - offset;
                        offset = rightOffset;
                        break;
                    case PageHeaderFooterJustificationEnum.TopLeft:
                    case PageHeaderFooterJustificationEnum.BottomLeft:
                    default:
                        break;
                }

                if (pUnderline)
                {
                    // The underline sits at the font's underline position below the baseline and
                    // spans the line's measured width.
                    float u = offsetY + pFontItem.Font.UnderlinePosition * pFontSize;
                    BBPointF first = new BBPointF(offset, u);
                    BBPointF second = new BBPointF(offset + realWidth, u);
                    underlines.Add(new BBPointF[] { first, second });
                }

                String item = items[i];


                if (pDrawText != null)
                {
                    pDrawText(new BBPointF(diff, spacing), item);
                }
            }

            if (pEndText != null)
            {
                pEndText();
            }

            // Lines are stroked after the text object has closed, because PDF path operators are
            // not allowed between BT and ET.
            if (pUnderline)
            {
                foreach (BBPointF[] underline in underlines)
                {
                    if (pDrawLine != null)
                    {
                        pDrawLine(underline[0], underline[1]);
                    }
                }
            }
        }
    }
}
