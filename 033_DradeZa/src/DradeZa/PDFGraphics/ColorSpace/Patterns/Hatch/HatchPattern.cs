/*
 * A named hatch pattern: a list of line and dot elements laid out in a unit cell, whose side in
 * points comes from HatchSize and the per-axis scales. BuildTCB turns the elements into a PDF
 * tiling cell, and BuildPreviewTextureBrush paints the same cell into a GDI+ bitmap brush.
 * DrawItem and DrawNone owner-draw list entries, using that brush as a swatch. Preview brushes are
 * cached per foreground colour and dropped when the elements, the scale or the loaded content
 * change. Save and Load write and read the settings as child elements, followed by one Element per
 * shape.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Collections;

using DradeZa.Util;
using DradeZa.Forms;
using DradeZa.Annotations;

namespace DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch
{
    public partial class HatchPattern : IEnumerable<HatchPattern.HatchElement>
    {
        #region Enumerations

        /// <summary>
        /// These are the cell side choices; the HatchSize setter turns each one into points.
        /// </summary>
        public enum HatchSizeEnu { QuarterInch, HalfInch, Inch, Centimeter }
        public enum DotSizeEnum { Small, Large }

        #endregion

        #region Fields

        private string m_sName;
        private string m_sDescription;
        private List<HatchElement> m_oElements;
        private HatchSizeEnu m_eHatchSize;
        /// <summary>
        /// Cell side in points at scale 1, kept in step with m_eHatchSize by the HatchSize setter.
        /// </summary>
        private float m_fHatchPoints;
        private float m_fLineWidth;
        private float m_fScaleX;
        private float m_fScaleY;

        // This is used by the UI to drawing hatch patterns
        private Dictionary<int, System.Drawing.Brush> m_dictBrushCache;

        #endregion
        #region Constructors

        public HatchPattern(string pName, string pDescription)
        {
            m_sName = pName;
            m_sDescription = pDescription;

            m_oElements = new List<HatchElement>();

            // Set through the property so that m_fHatchPoints becomes 18.
            HatchSize = HatchSizeEnu.QuarterInch;

            m_fLineWidth = 1.0f;
            m_fScaleX = 1.0f;
            m_fScaleY = 1.0f;

            m_dictBrushCache = new Dictionary<int, System.Drawing.Brush>();
        }

        public HatchPattern(XmlNode pNode)
        {
            // The cache must exist before Load runs, since Load starts by clearing it.
            m_dictBrushCache = new Dictionary<int, System.Drawing.Brush>();
            Load(pNode);
        }

        #endregion
        #region Properties

        public string Name
        {
            get
            {
                return m_sName;
            }
            set
            {
                m_sName = value;
            }
        }

        public string Description
        {
            get
            {
                return m_sDescription;
            }
            set
            {
                m_sDescription = value;
            }
        }

        public HatchSizeEnu HatchSize
        {
            get
            {
                return m_eHatchSize;
            }
            set
            {
                m_eHatchSize = value;
                // At 72 points per inch, a quarter inch is 18, a half inch 36 and an inch 72; a
                // centimetre is 72 / 2.54 = 28.346457. A value outside the enum leaves
                // m_fHatchPoints unchanged.
                switch (m_eHatchSize)
                {
                    case HatchSizeEnu.QuarterInch:
                        m_fHatchPoints = 18;
                        break;
                    case HatchSizeEnu.HalfInch:
                        m_fHatchPoints = 36;
                        break;
                    case HatchSizeEnu.Inch:
                        m_fHatchPoints = 72;
                        break;
                    case HatchSizeEnu.Centimeter:
                        m_fHatchPoints = 28.346457f;
                        break;
                }
            }
        }

        public float LineWidth
        {
            get
            {
                return m_fLineWidth;
            }
            set
            {
                m_fLineWidth = value;
            }
        }

        /// <summary>
        /// The scales are not clamped. The cached preview brushes are cleared here, so list
        /// swatches are rebuilt at the new tile size.
        /// </summary>
        public void SetScale(float pScaleX, float pScaleY)
        {
            m_fScaleX = pScaleX;
            m_fScaleY = pScaleY;
            ClearBrushCache();
        }

        public float ScaleX
        {
            get
            {
                return m_fScaleX;
            }
        }

        public float ScaleY
        {
            get
            {
                return m_fScaleY;
            }
        }

        public float HatchPoints
        {
            get
            {
                return m_fHatchPoints;
            }
        }

        #endregion
        #region BuildPCB

        /// <summary>
        /// Builds one tile of the PDF pattern. The cell is HatchPoints times the scales; a
        /// quarter-inch cell at ScaleX 2 is 18 * 2 = 36 points wide. Each element is drawn into
        /// that cell, and pRotation and pScale are then applied through the pattern matrix instead
        /// of changing the content.
        /// </summary>
        internal void BuildTCB(TilingCellBuilder pTCB, System.Drawing.Color pStrokeColor, System.Drawing.Color pFillColor, float pRotation, float pScale)
        {
            float width = m_fHatchPoints * ScaleX;
            float height = m_fHatchPoints * ScaleY;

            PDFContentBuilder pcb = new PDFContentBuilder();

            // We can save thousands of operations by filling the background with a rect.
            // E.G. for the Grid hatch.
            if (!Annotation.IsColorTransparent(pFillColor))
            {
                // This leaves the fill colour set to pFillColor, which is why the dot groups below
                // switch it to the stroke colour.
                pcb.SetFillRGB(pFillColor);
                pcb.Rectangle(0, 0, width, height);
                pcb.Fill();
            }

            pcb.SetStrokeRGB(pStrokeColor);
            pcb.SetLineWidth(m_fLineWidth);

            // Consecutive elements of one draw type share one path and one paint operator. For
            // Line, Line, Dot, Line the output is two segments then Stroke, an ellipse then Fill,
            // and one segment then Stroke.
            bool strokeColorSet = false;
            bool lastItemSet = false;
            HatchElement.DrawTypeEnum lastItem = HatchElement.DrawTypeEnum.Fill;

            foreach (HatchElement he in m_oElements)
            {
                HatchElement.DrawTypeEnum curItem = he.DrawType;
                // The first element only records its type; nothing is painted before it.
                if (!lastItemSet)
                {
                    lastItem = curItem;
                    lastItemSet = true;
                }
                
                // switching types, save off the current content
                else if (curItem != lastItem)
                {
                    switch (lastItem)
                    {
                        case HatchElement.DrawTypeEnum.Fill:
                            // Dots are filled in the stroke colour; the fill colour is set once
                            // and then reused by later fill groups.
                            if (!strokeColorSet)
                            {
                                pcb.SetFillRGB(pStrokeColor);
                                strokeColorSet = true;
                            }
                            pcb.Fill();
                            break;

                        case HatchElement.DrawTypeEnum.Stroke:
                            pcb.Stroke();
                            break;
                    }
                    lastItem = curItem;
                }
                he.BuildPCB(pcb, width, height);
            }

            // Paints the last open group. With no elements, lastItem keeps its initial Fill, so a
            // fill colour and a Fill operator are still written.
            switch (lastItem)
            {
                case HatchElement.DrawTypeEnum.Fill:
                    if (!strokeColorSet)
                    {
                        pcb.SetFillRGB(pStrokeColor);
                    }
                    pcb.Fill();
                    break;

                case HatchElement.DrawTypeEnum.Stroke:
                    pcb.Stroke();
                    break;
            }


            // Rewinds the builder before it is handed to the tiling cell.
            pcb.Position = 0;
            pTCB.SetContentStream(pcb);

            using (System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix())
            {
                // Rotate and then Scale both prepend, and Elements is ordered [m11, m12, m21, m22,
                // dx, dy], the same a b c d e f order as a PDF matrix. For 90 degrees and scale 2
                // the result is about [0, 2, -2, 0, 0, 0].
                m.Rotate(pRotation);
                m.Scale(pScale, pScale);
                float[] elements = m.Elements;

                pTCB.SetMatrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
                // The bounding box stays in unscaled cell units, because the matrix applies
                // pScale.
                pTCB.SetBBox(width, height);
            }
        }

        #endregion

        #region AddElement / Delete

        /// <summary>
        /// Every change to the elements clears the cached brushes, so the next DrawItem builds
        /// fresh swatches.
        /// </summary>
        public void AddLine(System.Drawing.PointF pStart, System.Drawing.PointF pEnd)
        {
            m_oElements.Add(new HatchLine(pStart, pEnd));

            ClearBrushCache();
        }

        public void AddDot(System.Drawing.PointF pLocation, DotSizeEnum pSize)
        {
            m_oElements.Add(new HatchDot(pLocation, pSize));
            ClearBrushCache();
        }

        public void Clear()
        {
            m_oElements.Clear();
            ClearBrushCache();
        }

        public void Delete(HatchElement pElement)
        {
            // Removing an element that is not in the list does nothing and keeps the cache.
            if (m_oElements.Contains(pElement))
            {
                m_oElements.Remove(pElement);
                ClearBrushCache();
            }
        }

        #endregion
        #region TextureBrush for Drawing

        /// <summary>
        /// Renders one cell into a bitmap for use as a GDI+ texture. Casting to int truncates:
        /// 28.35 becomes 28, so a Centimeter cell repeats every 28 pixels. A size under 1 pixel
        /// makes the Bitmap constructor throw. The caller owns the brush, which keeps its own copy
        /// of the bitmap.
        /// </summary>
        public System.Drawing.TextureBrush BuildPreviewTextureBrush(System.Drawing.Color pForeColor)
        {
            int width = (int)(m_fHatchPoints * m_fScaleX);
            int height = (int)(m_fHatchPoints * m_fScaleY);
            System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(width, height);

            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            System.Drawing.Pen p = new System.Drawing.Pen(pForeColor, m_fLineWidth);

            foreach (HatchElement he in m_oElements)
            {
                // Elements receive the unrounded cell size and scale their 0 to 1 coordinates by
                // it.
                he.Draw(g, p, m_fHatchPoints * m_fScaleX, m_fHatchPoints * m_fScaleY);
            }

            p.Dispose();
            g.Dispose();

            System.Drawing.TextureBrush tb = new System.Drawing.TextureBrush(bmp);
            bmp.Dispose();
            return tb;
        }

        #endregion

        #region Save / Load

        public void Save(XmlTextWriter pXmlWriter)
        {
            // Name goes in as an attribute before any child element, because XmlTextWriter accepts
            // attributes only ahead of content. The caller opens and closes the pattern's own
            // element.
            pXmlWriter.WriteAttributeString("Name", m_sName);
            // A null description is left out, and Load reads a missing Description back as null.
            if (m_sDescription != null)
            {
                pXmlWriter.WriteElementString("Description", m_sDescription);
            }
            pXmlWriter.WriteElementString("ScaleX", m_fScaleX.ToString(PDFUtil.NFI));
            pXmlWriter.WriteElementString("ScaleY", m_fScaleY.ToString(PDFUtil.NFI));
            pXmlWriter.WriteElementString("Size", m_eHatchSize.ToString());
            pXmlWriter.WriteElementString("LineWidth", m_fLineWidth.ToString(PDFUtil.NFI));

            // Each shape gets its own Element wrapper, and HatchElement.Save fills in its
            // attributes.
            foreach (HatchElement he in m_oElements)
            {
                pXmlWriter.WriteStartElement("Element");
                he.Save(pXmlWriter);
                pXmlWriter.WriteEndElement();
            }
        }

        public void Load(XmlNode pNode)
        {
            // Name, ScaleX, ScaleY and Size are required and throw when absent. Description and
            // LineWidth are optional, with LineWidth defaulting to 1.
            ClearBrushCache();

            XmlNode node = pNode.Attributes.GetNamedItem("Name");
            m_sName = node.Value;

            node = pNode.SelectSingleNode("Description");
            m_sDescription = node != null ? node.InnerText : null;

            node = pNode.SelectSingleNode("ScaleX");
            // The scales are set directly rather than through SetScale, because the cache was
            // already cleared above.
            m_fScaleX = float.Parse(node.FirstChild.Value, PDFUtil.NFI);

            node = pNode.SelectSingleNode("ScaleY");
            m_fScaleY = float.Parse(node.FirstChild.Value, PDFUtil.NFI);

            node = pNode.SelectSingleNode("Size");
            // Going through the property recomputes m_fHatchPoints from the stored size.
            this.HatchSize = (HatchSizeEnu)Enum.Parse(typeof(HatchSizeEnu), node.FirstChild.Value);

            node = pNode.SelectSingleNode("LineWidth");
            m_fLineWidth = node != null ? float.Parse(node.FirstChild.Value, PDFUtil.NFI) : 1.0f;

            // A new list replaces the old one, so nothing from an earlier load is kept. Elements
            // are rebuilt in file order, which is also the order BuildTCB paints them.
            m_oElements = new List<HatchElement>();
            XmlNodeList nodeList = pNode.SelectNodes("Element");
            foreach (XmlNode n in nodeList)
            {
                m_oElements.Add(HatchElement.FromXml(n));
            }
        }

        #endregion
        #region ToString

        /// <summary>
        /// List and combo controls that fall back to ToString show the pattern's name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        #endregion
        #region DrawItem/DrawNone -- UI Drawing Commands

        /// <summary>
        /// The cache owns its brushes, so each one is disposed before the entries are dropped.
        /// </summary>
        private void ClearBrushCache()
        {
            foreach (System.Drawing.Brush b in m_dictBrushCache.Values)
            {
                b.Dispose();
            }
            m_dictBrushCache.Clear();
        }

        /// <summary>
        /// Owner-draws one list or combo entry: a swatch at the right, the name in the top half and
        /// the description in the bottom half. In a combo box's edit area no swatch is drawn and
        /// the name gets the full bounds.
        /// </summary>
        public void DrawItem(DrawItemEventArgs e, System.Drawing.Font pFont, System.Drawing.Font pFontItalic, bool pDrawBackground)
        {
            if (pDrawBackground)
            {
                if ((e.State & DrawItemState.Disabled) == DrawItemState.Disabled)
                {
                    e.Graphics.FillRectangle(System.Drawing.SystemBrushes.Control, e.Bounds);
                }
                else
                {
                    e.DrawBackground();
                }
            }

            int width = e.Bounds.Width;
            int height = e.Bounds.Height;

            if ((e.State & DrawItemState.ComboBoxEdit) != DrawItemState.ComboBoxEdit)
            {
                int foreArgb = e.ForeColor.ToArgb();

                System.Drawing.Brush b;
                // The cache is keyed by the ARGB of the foreground colour, so selected and normal
                // rows, which differ in colour, each get their own brush.
                if (!m_dictBrushCache.TryGetValue(foreArgb, out b))
                {
                    b = this.BuildPreviewTextureBrush(e.ForeColor);
                    m_dictBrushCache[foreArgb] = b;
                }

                // For a 30-pixel row, sampleHeight is 30 - 6 = 24 and sampleWidth is 48, and the
                // swatch starts 51 pixels from the right edge. The rectangle is one pixel smaller
                // so its outline stays inside the sample area.
                int margin = 3;

                int sampleHeight = e.Bounds.Height - (margin * 2);
                int sampleWidth = sampleHeight * 2;

                System.Drawing.Rectangle rect = new System.Drawing.Rectangle(e.Bounds.X + e.Bounds.Width - sampleWidth - margin, e.Bounds.Y + margin, sampleWidth - 1, sampleHeight - 1);
                e.Graphics.FillRectangle(b, rect);
                System.Drawing.Pen p = new System.Drawing.Pen(e.ForeColor);
                e.Graphics.DrawRectangle(p, rect);
                p.Dispose();

                // The text keeps clear of the swatch and both margins: a 30-pixel row in a
                // 200-pixel list gives width 200 - 48 - 6 = 146 and height 15.
                width = e.Bounds.Width - sampleWidth - (margin * 2);
                height = e.Bounds.Height / 2;
            }

            System.Drawing.Color textColor = e.ForeColor;
            // Selected rows use the highlight text colour and disabled rows grey; other rows keep
            // e.ForeColor.
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                textColor = System.Drawing.SystemColors.HighlightText;
            }
            else if ((e.State & DrawItemState.Disabled) == DrawItemState.Disabled)
            {
                textColor = System.Drawing.SystemColors.GrayText;
            }

            TextRenderer.DrawText(e.Graphics, this.Name, pFont,
                new System.Drawing.Rectangle(e.Bounds.X, e.Bounds.Y, width, height),
                textColor, TextFormatFlags.EndEllipsis);

            if (m_sDescription != null)
            {
                // Height is below the bounds only when the swatch branch halved it, so the edit
                // area never shows the description.
                if (height < e.Bounds.Height)
                {
                    textColor = System.Drawing.Color.Gray;
                    if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                    {
                        textColor = System.Drawing.SystemColors.HighlightText;
                    }

                    TextRenderer.DrawText(e.Graphics, m_sDescription, pFontItalic,
                    new System.Drawing.Rectangle(e.Bounds.X, e.Bounds.Y + height, width, height),
                    textColor, TextFormatFlags.EndEllipsis);
                }
            }
        }

        /// <summary>
        /// Draws a "no pattern" entry with the same layout as DrawItem. It shows pText and an empty
        /// outlined box in place of the swatch, with no description line.
        /// </summary>
        public static void DrawNone(DrawItemEventArgs e, System.Drawing.Font pFont, string pText, bool pDrawBackground)
        {
            if (pDrawBackground)
            {
                if ((e.State & DrawItemState.Disabled) == DrawItemState.Disabled)
                {
                    e.Graphics.FillRectangle(System.Drawing.SystemBrushes.Control, e.Bounds);
                }
                else
                {
                    e.DrawBackground();
                }
            }

            System.Drawing.Color textColor = e.ForeColor;
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                textColor = System.Drawing.SystemColors.HighlightText;
            }
            else if ((e.State & DrawItemState.Disabled) == DrawItemState.Disabled)
            {
                textColor = System.Drawing.SystemColors.GrayText;
            }

            int width = e.Bounds.Width;
            int height = e.Bounds.Height;

            if ((e.State & DrawItemState.ComboBoxEdit) != DrawItemState.ComboBoxEdit)
            {
                int margin = 3;

                int sampleHeight = e.Bounds.Height - (margin * 2);
                int sampleWidth = sampleHeight * 2;

                System.Drawing.Rectangle rect = new System.Drawing.Rectangle(e.Bounds.X + e.Bounds.Width - sampleWidth - margin, e.Bounds.Y + margin, sampleWidth - 1, sampleHeight - 1);
                System.Drawing.Pen p = new System.Drawing.Pen(e.ForeColor);
                e.Graphics.DrawRectangle(p, rect);
                p.Dispose();

                width = e.Bounds.Width - sampleWidth - (margin * 2);
                height = e.Bounds.Height / 2;
            }

            TextRenderer.DrawText(e.Graphics, pText, pFont,
                new System.Drawing.Rectangle(e.Bounds.X, e.Bounds.Y, width, height),
                textColor, TextFormatFlags.EndEllipsis);

        }

        #endregion
        #region Enumerator Code

        /// <summary>
        /// Iterates the live list, so adding or removing elements during a foreach makes
        /// List&lt;T&gt; throw.
        /// </summary>
        public IEnumerator<HatchElement> GetEnumerator()
        {
            foreach (HatchElement he in m_oElements)
            {
                yield return he;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (HatchElement he in m_oElements)
            {
                yield return he;
            }
        }

        #endregion
    }
}
