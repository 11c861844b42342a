/*
 * Queues text items by page, then writes their fragments into each page as invisible PDF text.
 * Process visits each queued page and loads its fonts. For every fragment, GetSHXFont turns the
 * fragment's SHX font file into an embedded PDF font and hands the matching SHXFont back through a
 * ref parameter. AddToPDFContent measures with that font and emits one text object into a single
 * builder per page, which is then appended to the page.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Plugin;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.SHX;
using DradeZa.PDFGraphics;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

namespace Mirilix.Brewery.PostProcess
{
    class SHXTask : APostProcessTask
    {
        /// <summary>
        /// Key is the 1-based page number passed to AddItem; each list keeps items in the order
        /// they were added, which is the order they are drawn.
        /// </summary>
        private Dictionary<int, List<SHXTaskItem>> m_oItems;

        public SHXTask()
        {
            m_oItems = new Dictionary<int, List<SHXTaskItem>>();
        }

        public void AddItem(string pSHXFont, string pText, int pPage, float pX, float pY, float pScale, TextData pData)
        {
            SHXTaskItem oItem = new SHXTaskItem(pSHXFont, pText, pPage, pX, pY, pScale, pData);

            List<SHXTaskItem> oItemList;
            if (!m_oItems.TryGetValue(pPage, out oItemList))
            {
                oItemList = new List<SHXTaskItem>();
                m_oItems.Add(pPage, oItemList);
            }

            oItemList.Add(oItem);
        }

        public override bool Process(PsDoc pPsDoc, Document pDoc, IProgressCallback pCallBack)
        {
            // Ratio of screen pixels to PDF points at 72 per inch; a width of 96 gives 1.333,
            // which scales every fragment height.
            float screenDPI = FormsUtil.ScreenDPI.Width / 72.0f;
            foreach (int iPage in m_oItems.Keys)
            {
                List<SHXTaskItem> oItemList = m_oItems[iPage];
                Page oPage = pDoc.DocCatalog.Pages[iPage - 1];

                oPage.LoadFonts(true, false);

                // These caches live for one page only, so a font used on several pages is built
                // and embedded again for each page.
                SHXFont shxFont = null;
                Dictionary<string, PDFFontItem> pdfFonts = new Dictionary<string, PDFFontItem>();
                Dictionary<string, SHXFont> shxFonts = new Dictionary<string, SHXFont>();
                PDFContentBuilder pcb = new PDFContentBuilder();

                foreach (SHXTaskItem oItem in oItemList)
                {
                    foreach (TextFragment fragment in oItem.Data.Fragments)
                    {
                        PDFFontItem pdfFontItem = GetSHXFont(oPage, pdfFonts, shxFonts, fragment, ref shxFont);
                        // The first font that cannot be built stops the whole task; pages already
                        // handled keep their appended text and the rest get nothing.
                        if (pdfFontItem == null)
                            return false;

                        AddToPDFContent(screenDPI, shxFont, pcb, oItem, fragment, pdfFontItem);
                    }
                }
                
                oPage.AppendPCB(pcb);
            } 
           
            return true;
        }

        /// <summary>
        /// Height starts as fragment height times the DPI ratio, then is rescaled so the measured
        /// string fills the bounding box width: height 10 at ratio 1.333 gives 13.33, and a
        /// measured width of 50 against a box of 100 doubles it to 26.67. A zero measured width
        /// skips the rescale and avoids a division by zero.
        /// </summary>
        private static void AddToPDFContent(float screenDPI, SHXFont shxFont, PDFContentBuilder pcb, SHXTaskItem item, TextFragment fragment, PDFFontItem pdfFontItem)
        {
            float height = fragment.Height * screenDPI;
            SizeF measure = shxFont.MeasureString(fragment.Text, fragment.Location, height, fragment.Rotation);
            if (measure.Width != 0.0)
            {
                float factor = fragment.BoundingBox.Width / measure.Width;
                height *= factor;
            }

            Matrix textMatrix = new Matrix(1, 0, 0, 1, fragment.Location.X, fragment.Location.Y);
            // Both angles arrive in radians and become degrees, so π/2 turns into 90; the viewport
            // rotation is added only for model-space text.
            float viewportRotation = item.Data.ViewportRotation * 180.0f / (float)Math.PI;
            float angle = fragment.Rotation * 180.0f / (float)Math.PI;
            if (item.Data.IsOnModelSpace)
            {
                angle += viewportRotation;
            }
            textMatrix.Rotate(angle);

            pcb.BeginText();
            // Mode 3 places the glyphs without filling or stroking them, so the text is in the
            // content but not visible.
            pcb.SetTextRenderMode(3);
            pcb.SetTextFont(pdfFontItem.ResourceName, height);
            pcb.TextMatrix(textMatrix.Elements[0], textMatrix.Elements[1], textMatrix.Elements[2], textMatrix.Elements[3], textMatrix.Elements[4], textMatrix.Elements[5]);
            pcb.TextShow(pdfFontItem.EncodeStringForContentStream(fragment.Text));
            pcb.EndText();
        }

        /// <summary>
        /// Keys are lower-cased, so names differing only in case share one entry. On a miss the
        /// SHXFont is cached before its real font is built; the path BuildRealFont reports is
        /// deleted in finally on success, null or exception, with delete errors ignored. A null
        /// real font yields null, which Process treats as failure.
        /// </summary>
        private static PDFFontItem GetSHXFont(Page page, Dictionary<string, PDFFontItem> pdfFonts, Dictionary<string, SHXFont> shxFonts, TextFragment fragment, ref SHXFont shxFont)
        {
            string fontFile = fragment.FontFile.ToLower();

            PDFFontItem pdfFontItem;
            if (!pdfFonts.TryGetValue(fontFile, out pdfFontItem))
            {
                shxFont = new SHXFont(fontFile);
                shxFonts.Add(fontFile, shxFont);
                string filepath = null;
                try
                {
                    AFontItem realFont = shxFont.BuildRealFont(out filepath);
                    if (realFont == null)
                        return null;

                    pdfFontItem = page.EmbedFont(realFont);
                    pdfFonts.Add(fontFile, pdfFontItem);
                }
                finally
                {
                    try
                    {
                        File.Delete(filepath);
                    }
                    catch { }
                }
            }
            // Read from the cache on hits and misses alike, so the ref value always belongs to
            // this fragment's font.
            shxFont = shxFonts[fontFile];

            return pdfFontItem;
        }

        class SHXTaskItem
        {
            public string SHXFont { get; private set; }
            public string Text { get; private set; }
            public int Page { get; private set; }
            public float X { get; private set; }
            public float Y { get; private set; }
            public float Scale { get; private set; }
            public TextData Data { get; private set; }

            public SHXTaskItem(string pSHXFont, string pText, int pPage, float pX, float pY, float pScale, TextData pData)
            {
                SHXFont = pSHXFont;
                Text = pText;
                Page = pPage;
                X = pX;
                Y = pY;
                Scale = pScale;
                Data = pData;
            }
        }
    }
}
