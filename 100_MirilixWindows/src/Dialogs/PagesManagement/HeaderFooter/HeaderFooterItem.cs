using System;
using Mirilix.Core.Graphics;
using Mirilix.Framework;
using DradeZa;
using DradeZa.HeaderFooter;
using DradeZa.Util;
using System.Xml;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Dependencies;

namespace Mirilix.Windows.Dialogs.PagesManagement.HeaderFooter
{
    using PDF = DradeZa;
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Header/Footer item class contains all necessary information about how to apply headers and footers
    /// on pages. The headers and footer content may contain replaceable variables which will be evaluated
    /// when this item is applied to pages.
    /// </summary>
    public class HeaderFooterItem
    {
        /// <summary>
        /// Name of this HeaderFooterItem
        /// </summary>
        private string m_Name;

        /// <summary>
        /// IsDirty is true if this item has been edited since last save, or false if it has not.
        /// </summary>
        private bool m_IsDirty;

        /// <summary>
        /// Font item
        /// </summary>
        private AFontItem m_FontItem;

        /// <summary>
        /// Font size
        /// </summary>
        private float m_FontSize;

        /// <summary>
        /// Font color
        /// </summary>
        private BBColor m_FontColor;

        /// <summary>
        /// Font underline option
        /// </summary>
        private bool m_FontUnderline;

        /// <summary>
        /// The margin settings for this item
        /// </summary>
        private Margins m_Margins;

        /// <summary>
        /// The fit content option indicate wether content of headers and footer must fit
        /// into header and footer block between page margins.
        /// </summary>
        private bool m_FitContent;

        /// <summary>
        /// Collection of Page header templates. Index 0, 1 and 2 stores the template for left, center and right header respectively. null represents no content for the specified header.
        /// </summary>
        private PageHeaderFooter[] m_PageHeaders;

        /// <summary>
        /// Collection of Page footer templates. Index 0, 1 and 2 stores the template for left, center and right footer respectively. null represents no content for the specified footer.
        /// </summary>
        private PageHeaderFooter[] m_PageFooters;

        /// <summary>
        /// Creates an instance of <see cref="HeaderFooterItem"/> by reading xml.
        /// </summary>
        /// <param name="pNode"></param>
        /// <returns></returns>
        static internal HeaderFooterItem CreateFromXml(XmlNode pNode)
        {
            // LoadSettings fills this new item over the defaults set by the constructor.
            HeaderFooterItem item = new HeaderFooterItem();
            if (item.LoadSettings(pNode))
            {
                return item;
            }
            return null;
        }

        /// <summary>
        /// Constructor of a header footer item initialized to all default values
        /// </summary>
        public HeaderFooterItem()
        {
            m_Name = null;
            m_IsDirty = false;
            m_PageHeaders = new PageHeaderFooter[3];
            m_PageFooters = new PageHeaderFooter[3];
            // A new item defaults to 8 point black, with no underline, no font chosen yet and all
            // six slots empty.
            m_FontSize = 8;
            m_FontColor = BBColor.Black;
            m_FontUnderline = false;
            m_Margins = new Margins();
            m_FontItem = null;
        }

        /// <summary>
        /// Creates a copy of the given HeaderFooterItem
        /// </summary>
        /// <param name="pCopy">the HeaderFooterItem to copy</param>
        private HeaderFooterItem(HeaderFooterItem pCopy)
        {
            m_Name = pCopy.m_Name;
            // The copy starts with the same dirty state as the source.
            m_IsDirty = pCopy.m_IsDirty;
            // New arrays are made, with template objects of their own built from the source's
            // templates.
            m_PageHeaders = new PageHeaderFooter[3];
            m_PageFooters = new PageHeaderFooter[3];
            for (int i = 0; i < 3; i++)
            {
                m_PageHeaders[i] = pCopy.m_PageHeaders[i] != null ? new PageHeaderFooter(Redline.Core.TempDocument, pCopy.m_PageHeaders[i].Template, (PageHeaderFooter.PageHeaderFooterJustificationEnum)i) : null;
                m_PageFooters[i] = pCopy.m_PageFooters[i] != null ? new PageHeaderFooter(Redline.Core.TempDocument, pCopy.m_PageFooters[i].Template, (PageHeaderFooter.PageHeaderFooterJustificationEnum)(i + 3)) : null;
            }
            // The font item is shared, while the margins are cloned so margin edits on the
            // copy stay separate.
            m_FontItem = pCopy.m_FontItem;
            m_FontSize = pCopy.m_FontSize;
            m_FontColor = pCopy.m_FontColor;
            m_FontUnderline = pCopy.m_FontUnderline;
            m_Margins = pCopy.m_Margins.Clone();
            m_FitContent = pCopy.m_FitContent;
        }

        /// <summary>
        /// Makes a copy of this HeaderFooterItem
        /// </summary>
        /// <returns>a copy of this HeaderFooterItem</returns>
        public HeaderFooterItem Clone()
        {
            return new HeaderFooterItem(this);
        }

        /// <summary>
        /// Refresh the text of each header and footer content.  This method performs the evaluation
        /// of replaceable variables on non persisting PDF object so that the generation of preview
        /// could be fast.
        /// </summary>
        /// <param name="pDoc">A persisting PDF document (Page might be connected to a non peristing HiRes)</param>
        /// <param name="pPage">A non persisting PDF page</param>
        /// <param name="pRefreshAll">True force all header footer text to be refreshed.  False only
        /// refreshes the text of header footers which contain replaceable variable.</param>
        /// <param name="pPageNumber">The current page number of this processing page.</param>
        /// <param name="pPageTotal">The total pages number being processed</param>
        /// <param name="pPageProcessCount">The total number of pages processed so far (to calc temp doc filesize)</param>
        public void RefreshText(PDF.Document pDoc, PDF.Page pPage, bool pRefreshAll, int pPageNumber, int pPageTotal, int pPageProcessCount)
        {
            // The three header slots and three footer slots are visited in the same pass, left to
            // right, so each template is evaluated once per call for this page.
            string s = "";

            for (int i = 0; i < 3; i++)
            {
                if (m_PageHeaders[i] != null)
                {
                    // With pRefreshAll false, only templates marked dynamic are evaluated again;
                    // static text keeps whatever it held from an earlier refresh, which keeps the
                    // per-page preview cheap.
                    if (pRefreshAll || m_PageHeaders[i].IsTemplateDynamic)
                    {
                        s += m_PageHeaders[i].LoadContentString(pDoc, pPage, pPageNumber, pPageTotal, pPageProcessCount);
                    }
                }
                if (m_PageFooters[i] != null)
                {
                    if (pRefreshAll || m_PageFooters[i].IsTemplateDynamic)
                    {
                        s += m_PageFooters[i].LoadContentString(pDoc, pPage, pPageNumber, pPageTotal, pPageProcessCount);
                    }
                }
            }
        }

        /// <summary>
        /// Loads the properties of this HeaderFooterItem from an XML node
        /// </summary>
        /// <param name="pNode">the XML node to load</param>
        /// <returns>always true; errors while reading are reported</returns>
        private bool LoadSettings(XmlNode pNode)
        {
            try
            {
                XmlNode node = pNode.SelectSingleNode("Font");
                // Font settings are stored as a nested Font element written by
                // AFontItem.SaveSettings, so the same element name must be kept on both sides.
                m_FontItem = node != null ? DradeZa.Fonts.Cache.FontItem.AFontItem.FromXML(System.Xml.Linq.XElement.Parse(node.OuterXml)) : null;
                if (m_FontItem == null)
                {
                    // If no font can be rebuilt from the XML, Helvetica from the font cache is
                    // used, so a loaded item always ends up with a font.
                    m_FontItem = Factory.Worker.GetFontCache().Helvetica;
                }

                node = pNode.SelectSingleNode("FontSize");
                // Numbers are read with PDFUtil.NFI, the same format used when saving, so a value
                // such as 8.5 round-trips the same way whatever the machine's culture is.
                m_FontSize = node != null ? float.Parse(node.FirstChild.Value, PDFUtil.NFI) : m_FontSize;

                node = pNode.SelectSingleNode("FontColor");
                // The colour is stored as a single ARGB integer and rebuilt with BBColor.FromArgb.
                m_FontColor = node != null ? BBColor.FromArgb(int.Parse(node.FirstChild.Value)) : m_FontColor;

                node = pNode.SelectSingleNode("FontUnderline");
                // Only the text "1" turns underline on; any other number turns it off.
                m_FontUnderline = node != null ? int.Parse(node.FirstChild.Value) == 1 : m_FontUnderline;

                node = pNode.SelectSingleNode("MarginTop");
                // Each margin element that is missing keeps the current value, which is the
                // default from the Margins constructor when loading through CreateFromXml.
                m_Margins.Top = node != null ? float.Parse(node.FirstChild.Value, PDFUtil.NFI) : m_Margins.Top;

                node = pNode.SelectSingleNode("MarginBottom");
                m_Margins.Bottom = node != null ? float.Parse(node.FirstChild.Value, PDFUtil.NFI) : m_Margins.Bottom;

                node = pNode.SelectSingleNode("MarginLeft");
                m_Margins.Left = node != null ? float.Parse(node.FirstChild.Value, PDFUtil.NFI) : m_Margins.Left;

                node = pNode.SelectSingleNode("MarginRight");
                m_Margins.Right = node != null ? float.Parse(node.FirstChild.Value, PDFUtil.NFI) : m_Margins.Right;

                node = pNode.SelectSingleNode("HeaderLeft");
                // A missing template element keeps the slot as it was, which is null for a new
                // item, meaning no header or footer at that position. Empty templates are never
                // written by SaveSettings, so they load back as null slots.
                m_PageHeaders[0] = node != null ? new PageHeaderFooter(Redline.Core.TempDocument, node.FirstChild.Value, PageHeaderFooter.PageHeaderFooterJustificationEnum.TopLeft) : m_PageHeaders[0];

                node = pNode.SelectSingleNode("HeaderCenter");
                m_PageHeaders[1] = node != null ? new PageHeaderFooter(Redline.Core.TempDocument, node.FirstChild.Value, PageHeaderFooter.PageHeaderFooterJustificationEnum.TopCenter) : m_PageHeaders[1];

                node = pNode.SelectSingleNode("HeaderRight");
                m_PageHeaders[2] = node != null ? new PageHeaderFooter(Redline.Core.TempDocument, node.FirstChild.Value, PageHeaderFooter.PageHeaderFooterJustificationEnum.TopRight) : m_PageHeaders[2];

                node = pNode.SelectSingleNode("FooterLeft");
                m_PageFooters[0] = node != null ? new PageHeaderFooter(Redline.Core.TempDocument, node.FirstChild.Value, PageHeaderFooter.PageHeaderFooterJustificationEnum.BottomLeft) : m_PageFooters[0];

                node = pNode.SelectSingleNode("FooterCenter");
                m_PageFooters[1] = node != null ? new PageHeaderFooter(Redline.Core.TempDocument, node.FirstChild.Value, PageHeaderFooter.PageHeaderFooterJustificationEnum.BottomCenter) : m_PageFooters[1];

                node = pNode.SelectSingleNode("FooterRight");
                m_PageFooters[2] = node != null ? new PageHeaderFooter(Redline.Core.TempDocument, node.FirstChild.Value, PageHeaderFooter.PageHeaderFooterJustificationEnum.BottomRight) : m_PageFooters[2];

                node = pNode.SelectSingleNode("HeaderFooterName");
                m_Name = node != null ? node.FirstChild.Value : m_Name;

                node = pNode.SelectSingleNode("FitContentInMargins");
                // Unlike the other settings, a missing FitContentInMargins element resets the
                // option to false rather than keeping the current value. The comparison ignores
                // case, so "True" and "TRUE" also count.
                m_FitContent = (node != null) ? (node.FirstChild.Value.ToLower() == "true") : false;
            }
            catch (Exception e)
            {
                // Any read or parse error stops loading at that element: settings read before it
                // keep their loaded values and those after it keep their defaults. The error is
                // reported, not thrown.
                PDFUtil.Report.Err(e);
            }

            // This is reached on every path, so CreateFromXml never returns null for an item
            // created here.
            return true;
        }

        /// <summary>
        /// Saves the settings of the HeaderFooterItem to an XML text writer
        /// </summary>
        /// <param name="pWriter">the XML text writer</param>
        internal void SaveSettings(XmlTextWriter pWriter)
        {
            try
            {
                // The Font element is written only when a font has been set; the getter's
                // Helvetica fallback is not used here.
                if (m_FontItem != null)
                {
                    pWriter.WriteStartElement("Font");
                    m_FontItem.SaveSettings(pWriter);
                    pWriter.WriteEndElement();
                }

                // Sizes and margins are written with PDFUtil.NFI to match the parsing in
                // LoadSettings.
                pWriter.WriteElementString("FontSize", m_FontSize.ToString(PDFUtil.NFI));
                pWriter.WriteElementString("FontColor", m_FontColor.ToArgb().ToString());
                pWriter.WriteElementString("FontUnderline", m_FontUnderline ? "1" : "0");
                pWriter.WriteElementString("MarginTop", m_Margins.Top.ToString(PDFUtil.NFI));
                pWriter.WriteElementString("MarginBottom", m_Margins.Bottom.ToString(PDFUtil.NFI));
                pWriter.WriteElementString("MarginLeft", m_Margins.Left.ToString(PDFUtil.NFI));
                pWriter.WriteElementString("MarginRight", m_Margins.Right.ToString(PDFUtil.NFI));

                // A slot is saved only if it exists and its template is not empty, since setting
                // empty content keeps the object with an empty template instead of removing it.
                if (m_PageHeaders[0] != null && !string.IsNullOrEmpty(m_PageHeaders[0].Template))
                {
                    pWriter.WriteElementString("HeaderLeft", m_PageHeaders[0].Template);
                }
                if (m_PageHeaders[1] != null && !string.IsNullOrEmpty(m_PageHeaders[1].Template))
                {
                    pWriter.WriteElementString("HeaderCenter", m_PageHeaders[1].Template);
                }
                if (m_PageHeaders[2] != null && !string.IsNullOrEmpty(m_PageHeaders[2].Template))
                {
                    pWriter.WriteElementString("HeaderRight", m_PageHeaders[2].Template);
                }

                if (m_PageFooters[0] != null && !string.IsNullOrEmpty(m_PageFooters[0].Template))
                {
                    pWriter.WriteElementString("FooterLeft", m_PageFooters[0].Template);
                }
                if (m_PageFooters[1] != null && !string.IsNullOrEmpty(m_PageFooters[1].Template))
                {
                    pWriter.WriteElementString("FooterCenter", m_PageFooters[1].Template);
                }
                if (m_PageFooters[2] != null && !string.IsNullOrEmpty(m_PageFooters[2].Template))
                {
                    pWriter.WriteElementString("FooterRight", m_PageFooters[2].Template);
                }

                pWriter.WriteElementString("HeaderFooterName", m_Name);

                pWriter.WriteElementString("FitContentInMargins", (m_FitContent ? "true" : "false"));
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }

        /// <summary>
        /// Gets the value of the dirty flag on this HeaderFooterItem
        /// The dirty flag is true if the values of this item have been changed since the last time the values were saved.
        /// </summary>
        public bool IsDirty
        {
            // Margin changes are tracked by the Margins object itself, because the margin setters
            // below do not touch m_IsDirty.
            get { return m_IsDirty || m_Margins.IsDirty; }
        }

        /// <summary>
        /// Gets the name of this header footer item
        /// </summary>
        public string Name
        {
            get { return m_Name; }
        }

        /// <summary>
        /// Gets or sets the fit content property for this header footer.
        /// </summary>
        public bool FitContentInMargins
        {
            get { return m_FitContent; }
            set { m_FitContent = value; }
        }

        /// <summary>
        /// Gets or sets the font item of this HeaderFooterItem.
        /// The font item determines the font face used in this HeaderFooterItem.
        /// </summary>
        public AFontItem FontItem
        {
            get
            {
                // A missing font is filled with Helvetica on first read without marking the item
                // dirty, so simply reading this property never counts as an edit.
                if (m_FontItem == null)
                {
                    m_FontItem = Factory.Worker.GetFontCache().Helvetica;
                }
                return m_FontItem;
            }
            set
            {
                // Reassigning the same font item leaves the dirty flag unchanged.
                if (m_FontItem != value)
                {
                    m_FontItem = value;
                    m_IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the font size of this HeaderFooterItem.
        /// The font size detemines the font size of the text in this HeaderFooterItem.
        /// </summary>
        public float FontSize
        {
            get { return m_FontSize; }
            set
            {
                if (m_FontSize != value)
                {
                    m_FontSize = value;
                    m_IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the font color of this HeaderFooterItem.
        /// The font color determines the font color used in this HeaderFooterItem.
        /// </summary>
        public BBColor FontColor
        {
            get { return m_FontColor; }
            set
            {
                if (m_FontColor != value)
                {
                    m_IsDirty = true;
                    m_FontColor = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the font underline option for this HeaderFooterItem.
        /// The font underline determines whether to underline the text in this HeaderFooterItem.
        /// </summary>
        public bool FontUnderline
        {
            get { return m_FontUnderline; }
            set
            {
                if (m_FontUnderline != value)
                {
                    m_IsDirty = true;
                    m_FontUnderline = value;
                }
            }
        }

        /// <summary>
        /// Gets a margin of this HeaderFooterItem.
        /// The margins determine where this HeaderFooterItem is placed on the page.
        /// </summary>
        /// <param name="pInches">true to get the margin value in inches, false to get it in centimeters</param>
        /// <returns>the margin value in the requested unit</returns>
        public float GetMarginsTop(bool pInches)
        {
            // Margins are kept in points, 72 per inch. For example, 36 points gives 36 / 72 = 0.5
            // inches, or 0.5 * 2.54 = 1.27 centimetres.
            return m_Margins.Top / 72.0f * (pInches ? 1 : 2.54f);
        }
        public float GetMarginsBottom(bool pInches)
        {
            return m_Margins.Bottom / 72.0f * (pInches ? 1 : 2.54f);
        }
        public float GetMarginsLeft(bool pInches)
        {
            return m_Margins.Left / 72.0f * (pInches ? 1 : 2.54f);
        }
        public float GetMarginsRight(bool pInches)
        {
            return m_Margins.Right / 72.0f * (pInches ? 1 : 2.54f);
        }

        /// <summary>
        /// Sets a margin of this HeaderFooterItem.
        /// The margins determine where this HeaderFooterItem is placed on the page.
        /// </summary>
        /// <param name="pValue">the margin value</param>
        /// <param name="pInches">true if the margin value is in inches, false if it is in centimeters</param>
        public void SetMarginsTop(float pValue, bool pInches)
        {
            // Converts inches or centimetres to points. For example, 1 inch gives 72 points and
            // 2.54 centimetres gives 2.54 * 72 / 2.54 = 72 points.
            m_Margins.Top = pValue * 72 / (pInches ? 1 : 2.54f);
        }

        public void SetMarginsBottom(float pValue, bool pInches)
        {
            m_Margins.Bottom = pValue * 72 / (pInches ? 1 : 2.54f);
        }

        public void SetMarginsLeft(float pValue, bool pInches)
        {
            m_Margins.Left = pValue * 72 / (pInches ? 1 : 2.54f);
        }

        public void SetMarginsRight(float pValue, bool pInches)
        {
            m_Margins.Right = pValue * 72 / (pInches ? 1 : 2.54f);
        }

        /// <summary>
        /// Gets the margins for this HeaderFooterItem
        /// The margins determine where this HeaderFooterItem is placed on the page.
        /// </summary>
        /// <returns>the margins object of this item</returns>
        internal Margins GetMargins()
        {
            // The live Margins object is returned, so edits made through it change this item and
            // are seen by IsDirty.
            return m_Margins;
        }


        /// <summary>
        /// Gets the page headers property of this <see cref="HeaderFooterItem"/>.  This array has three type of items with indices,
        /// 0, 1 and 2 which determines left, center and right header respectively. Null represents that there's no
        /// header at the specified location.
        /// </summary>
        public PageHeaderFooter[] PageHeaders
        {
            // The array itself is returned, so callers can replace slots directly without the
            // dirty flag being set.
            get { return m_PageHeaders; }
        }

        /// <summary>
        /// Gets the page footers property of this <see cref="HeaderFooterItem"/>.  This array has three type of items with indices,
        /// 0, 1 and 2 which determines left, center and right footer respectively. Null represents that there's no
        /// footer at the specified location.
        /// </summary>
        public PageHeaderFooter[] PageFooters
        {
            get { return m_PageFooters; }
        }

        /// <summary>
        /// Sets header content value.
        /// </summary>
        /// <param name="pIndex">0, 1 and 2 which determines left, center and right header respectively.</param>
        /// <param name="pContent">The content of the header. Can be null to indicate that this header does not exist.</param>
        internal void SetPageHeaderContent(int pIndex, string pContent)
        {
            // A new template object is created only for non-empty content; null or empty content
            // on an empty slot leaves it null and the item clean.
            if (m_PageHeaders[pIndex] == null)
            {
                if (pContent != null && pContent.Length > 0)
                {
                    // The slot index is cast directly to the justification value, so the header
                    // justifications must keep the values 0, 1 and 2 for left, centre and right.
                    m_PageHeaders[pIndex] = new PageHeaderFooter(Redline.Core.TempDocument, pContent, (PageHeaderFooter.PageHeaderFooterJustificationEnum)pIndex);
                    m_IsDirty = true;
                }
            }
            else if (m_PageHeaders[pIndex].Template != pContent)
            {
                m_IsDirty = true;
                // Null or empty content empties the existing template but keeps the object in its
                // slot; SaveSettings then skips it.
                if (string.IsNullOrEmpty(pContent))
                {
                    m_PageHeaders[pIndex].Template = "";
                }
                else
                {
                    m_PageHeaders[pIndex].Template = pContent;
                }
            }
        }

        /// <summary>
        /// Sets footer content value.
        /// </summary>
        /// <param name="pIndex">0, 1 and 2 which determines left, center and right footer respectively.</param>
        /// <param name="pContent">The content of the footer. Can be null to indicate that this footer does not exist.</param>
        internal void SetPageFooterContent(int pIndex, string pContent)
        {
            if (m_PageFooters[pIndex] == null)
            {
                if (pContent != null && pContent.Length > 0)
                {
                    // Footer justifications follow the headers, so index 0, 1 or 2 maps to values
                    // 3, 4 or 5. For example, the right footer is (2 + 3) = 5.
                    m_PageFooters[pIndex] = new PageHeaderFooter(Redline.Core.TempDocument, pContent, (PageHeaderFooter.PageHeaderFooterJustificationEnum)(pIndex + 3));
                    m_IsDirty = true;
                }
            }
            else if (m_PageFooters[pIndex].Template != pContent)
            {
                m_IsDirty = true;
                if (string.IsNullOrEmpty(pContent))
                {
                    m_PageFooters[pIndex].Template = "";
                }
                else
                {
                    m_PageFooters[pIndex].Template = pContent;
                }
            }
        }

        /// <summary>
        /// Sets the name of this <see cref="HeaderFooterItem"/>.
        /// </summary>
        /// <param name="pName">The name of this <see cref="HeaderFooterItem"/></param>
        internal void SetName(string pName)
        {
            // Setting the name counts as a save point and clears the item's own dirty flag, but a
            // changed Margins object still makes IsDirty true.
            m_Name = pName;
            m_IsDirty = false;
        }
    }
}
