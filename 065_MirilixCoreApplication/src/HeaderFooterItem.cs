/*
 * Holds one named header/footer style: font, size, colour, underline, margins, a fit-in-margins
 * flag, and three header plus three footer PageHeaderFooter slots for left, center and right.
 * FromXML builds an item and fills it through LoadUserSettings. SaveUserSettings writes the same
 * element names back, and RefreshText reloads slot content for a given page. Property and template
 * setters raise a dirty flag that Save clears while recording the name. Every slot is built with a
 * document obtained from the TempDocumentGetter delegate, so that delegate must be callable
 * whenever settings load, templates are set or the item is cloned.
 */
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.HeaderFooter;
using DradeZa.Util;
using Mirilix.Core.Graphics;
using System;
using System.Xml;
using System.Xml.Linq;

namespace Mirilix.Core.Application
{
    public class HeaderFooterItem
    {
        /// <summary>
        /// Element names shared by LoadUserSettings and SaveUserSettings; renaming one stops
        /// existing saved settings from loading that value.
        /// </summary>
        private const string KEY_FONT = "Font";
        private const string KEY_FONTCOLOR = "FontColor";
        private const string KEY_FONTSIZE = "FontSize";
        private const string KEY_FONTITALIC = "FontItalic";
        private const string KEY_FONTUNDERLINE = "FontUnderline";
        private const string KEY_MARGIN_TOP = "MarginTop";
        private const string KEY_MARGIN_BOTTOM = "MarginBottom";
        private const string KEY_MARGIN_LEFT = "MarginLeft";
        private const string KEY_MARGIN_RIGHT = "MarginRight";
        private const string KEY_HEADER_LEFT = "HeaderLeft";
        private const string KEY_HEADER_CENTER = "HeaderCenter";
        private const string KEY_HEADER_RIGHT = "HeaderRight";
        private const string KEY_FOOTER_LEFT = "FooterLeft";
        private const string KEY_FOOTER_CENTER = "FooterCenter";
        private const string KEY_FOOTER_RIGHT = "FooterRight";
        private const string KEY_NAME = "HeaderFooterName";
        private const string KEY_FIT_CONTENT_IN_MARGINS = "FitContentInMargins";

        private string m_sName;
        /// <summary>
        /// Raised by the font, colour, underline, size and template setters and cleared by Save;
        /// IsDirty also folds in the margins' own flag.
        /// </summary>
        private bool m_bDirty;
        private AFontItem m_oFontItem;
        private float m_fFontSize;
        private BBColor m_oFontColor;
        private bool m_bFontUnderline;
        private readonly Margins m_oMargins;
        private bool m_bFitContentInMargins;
        /// <summary>
        /// Index 0, 1 and 2 map to left, center and right. Headers cast the index straight to the
        /// justification enum and footers add 3, which relies on the enum listing TopLeft..TopRight
        /// followed by BottomLeft..BottomRight.
        /// </summary>
        private readonly PageHeaderFooter[] m_oHeaderData;
        private readonly PageHeaderFooter[] m_oFooterData;

        /// <summary>
        /// Invoked once per PageHeaderFooter created, both while loading or setting templates and
        /// while cloning.
        /// </summary>
        private readonly TempDocumentGetter _tempDocGetter;

        public static HeaderFooterItem FromXML(XElement pXel, TempDocumentGetter pTempDocumentGetter)
        {
            HeaderFooterItem hfi = new HeaderFooterItem(pTempDocumentGetter);
            if (hfi.LoadUserSettings(pXel))
            {
                return hfi;
            }

            return null;
        }

        /// <summary>
        /// Starts with font size 8, black, no underline, fresh margins, a UnitScalar of 1 and all
        /// six slots null. The font stays null until LoadUserSettings or the FontItem getter fills
        /// it.
        /// </summary>
        public HeaderFooterItem(TempDocumentGetter pTempDocumentGetter)
        {
            this.m_sName = null;
            m_bDirty = false;

            m_oHeaderData = new PageHeaderFooter[3];
            m_oFooterData = new PageHeaderFooter[3];

            m_fFontSize = 8;
            m_oFontColor = BBColor.Black;
            m_bFontUnderline = false;

            m_oMargins = new Margins();

            this.m_oFontItem = null;
            UnitScalar = 1;

            _tempDocGetter = pTempDocumentGetter;
        }
        /// <summary>
        /// The copy gets its own PageHeaderFooter objects built from the source templates and its
        /// own margins clone; the font item is shared with the source.
        /// </summary>
        private HeaderFooterItem(HeaderFooterItem pCopy)
        {
            this.m_sName = pCopy.m_sName;
            m_bDirty = pCopy.m_bDirty;

            m_oHeaderData = new PageHeaderFooter[3];
            m_oFooterData = new PageHeaderFooter[3];
            for (int i = 0; i < 3; ++i)
            {
                // Null slots stay null; filled slots are rebuilt from the source template with the
                // same justification and a new temporary document, so edits to the copy's slots
                // don't reach the source.
                m_oHeaderData[i] = pCopy.m_oHeaderData[i] != null ? new PageHeaderFooter(pCopy._tempDocGetter.Invoke(), pCopy.m_oHeaderData[i].Template, (PageHeaderFooter.PageHeaderFooterJustificationEnum)i) : null;
                m_oFooterData[i] = pCopy.m_oFooterData[i] != null ? new PageHeaderFooter(pCopy._tempDocGetter.Invoke(), pCopy.m_oFooterData[i].Template, (PageHeaderFooter.PageHeaderFooterJustificationEnum)(i + 3)) : null;
            }

            this.m_oFontItem = pCopy.m_oFontItem;
            m_fFontSize = pCopy.m_fFontSize;
            m_oFontColor = pCopy.m_oFontColor;
            m_bFontUnderline = pCopy.m_bFontUnderline;
            m_oMargins = pCopy.m_oMargins.Clone();

            UnitScalar = pCopy.UnitScalar;

            m_bFitContentInMargins = pCopy.m_bFitContentInMargins;

            _tempDocGetter = pCopy._tempDocGetter;
        }
        public HeaderFooterItem Clone()
        {
            return new HeaderFooterItem(this);
        }
        /// <summary>
        /// For each position it visits the header and then the footer. It skips null slots and
        /// reloads a slot only when pRefreshAll is true or the slot's template is dynamic. Passing
        /// false on later pages therefore leaves static slots untouched.
        /// </summary>
        public void RefreshText(Document pDoc, Page pPage, bool pRefreshAll, int pPageNumber, int pPageTotal, int pPageProcessCount)
        {
            string sTextSetIgnoreText = "";
            for (int i = 0; i < 3; ++i)
            {
                if (m_oHeaderData[i] != null)
                {
                    if (pRefreshAll || m_oHeaderData[i].IsTemplateDynamic)
                    {
                        sTextSetIgnoreText += m_oHeaderData[i].LoadContentString(pDoc, pPage, pPageNumber, pPageTotal, pPageProcessCount);
                    }
                }
                if (m_oFooterData[i] != null)
                {
                    if (pRefreshAll || m_oFooterData[i].IsTemplateDynamic)
                    {
                        sTextSetIgnoreText += m_oFooterData[i].LoadContentString(pDoc, pPage, pPageNumber, pPageTotal, pPageProcessCount);
                    }
                }
            }
        }

        /// <summary>
        /// Every element is optional, and an absent one keeps the current value. A parse error
        /// jumps to the catch, so values read before the bad element stay loaded and later ones
        /// keep their defaults; the result is true in both cases.
        /// </summary>
        private bool LoadUserSettings(XElement pXel)
        {
            try
            {
                XElement xel;

                xel = pXel.Element(KEY_FONT);
                m_oFontItem = AFontItem.FromXML(xel);
                // Falls back to the cache's Helvetica when no font could be read.
                if (m_oFontItem == null)
                {
                    m_oFontItem = PDFFactory.Worker.GetFontCache().Helvetica;
                }

                xel = pXel.Element(KEY_FONTSIZE);
                // Uses the same PDFUtil.NFI format provider as the save path, so a number written
                // with it reads back the same regardless of the user's culture.
                m_fFontSize = xel != null ? float.Parse(xel.Value, PDFUtil.NFI) : m_fFontSize;

                xel = pXel.Element(KEY_FONTCOLOR);
                // Colour is stored as the ToArgb integer and parsed with the current culture,
                // matching how SaveUserSettings writes it.
                m_oFontColor = xel != null ? BBColor.FromArgb(int.Parse(xel.Value)) : m_oFontColor;

                xel = pXel.Element(KEY_FONTUNDERLINE);
                // Only "1" counts as underlined; any other integer is false and non-numeric text
                // throws into the catch.
                m_bFontUnderline = xel != null ? int.Parse(xel.Value) == 1 : m_bFontUnderline;

                xel = pXel.Element(KEY_MARGIN_TOP);
                m_oMargins.Top = xel != null ? float.Parse(xel.Value, PDFUtil.NFI) : m_oMargins.Top;

                xel = pXel.Element(KEY_MARGIN_BOTTOM);
                m_oMargins.Bottom = xel != null ? float.Parse(xel.Value, PDFUtil.NFI) : m_oMargins.Bottom;

                xel = pXel.Element(KEY_MARGIN_LEFT);
                m_oMargins.Left = xel != null ? float.Parse(xel.Value, PDFUtil.NFI) : m_oMargins.Left;

                xel = pXel.Element(KEY_MARGIN_RIGHT);
                m_oMargins.Right = xel != null ? float.Parse(xel.Value, PDFUtil.NFI) : m_oMargins.Right;

                xel = pXel.Element(KEY_HEADER_LEFT);
                // A present template element replaces the slot with a new PageHeaderFooter at a
                // fixed justification; an absent element leaves the slot as it was, which is null
                // on a fresh item.
                m_oHeaderData[0] = xel != null ? new PageHeaderFooter(_tempDocGetter.Invoke(), xel.Value, PageHeaderFooter.PageHeaderFooterJustificationEnum.TopLeft) : m_oHeaderData[0];

                xel = pXel.Element(KEY_HEADER_CENTER);
                m_oHeaderData[1] = xel != null ? new PageHeaderFooter(_tempDocGetter.Invoke(), xel.Value, PageHeaderFooter.PageHeaderFooterJustificationEnum.TopCenter) : m_oHeaderData[1];

                xel = pXel.Element(KEY_HEADER_RIGHT);
                m_oHeaderData[2] = xel != null ? new PageHeaderFooter(_tempDocGetter.Invoke(), xel.Value, PageHeaderFooter.PageHeaderFooterJustificationEnum.TopRight) : m_oHeaderData[2];

                xel = pXel.Element(KEY_FOOTER_LEFT);
                m_oFooterData[0] = xel != null ? new PageHeaderFooter(_tempDocGetter.Invoke(), xel.Value, PageHeaderFooter.PageHeaderFooterJustificationEnum.BottomLeft) : m_oFooterData[0];

                xel = pXel.Element(KEY_FOOTER_CENTER);
                m_oFooterData[1] = xel != null ? new PageHeaderFooter(_tempDocGetter.Invoke(), xel.Value, PageHeaderFooter.PageHeaderFooterJustificationEnum.BottomCenter) : m_oFooterData[1];

                xel = pXel.Element(KEY_FOOTER_RIGHT);
                m_oFooterData[2] = xel != null ? new PageHeaderFooter(_tempDocGetter.Invoke(), xel.Value, PageHeaderFooter.PageHeaderFooterJustificationEnum.BottomRight) : m_oFooterData[2];

                xel = pXel.Element(KEY_NAME);
                m_sName = xel != null ? xel.Value : m_sName;

                // The value is lowercased before comparing, so "True" and "TRUE" load as true and
                // any other text, such as "yes", as false.
                xel = pXel.Element(KEY_FIT_CONTENT_IN_MARGINS);
                // If the element doesn't exist, then set to false (previous code didn't have functionality)
                m_bFitContentInMargins = xel != null ? xel.Value.ToLower() == "true" ? true : false : false;

            }
            catch (Exception ex)
            {
                // The error is only reported, and loading still falls through to return true.
                PDFUtil.Report.Err(ex);
            }
            return true;
        }

        /// <summary>
        /// Writes elements with the same names LoadUserSettings reads. The font is written only
        /// when one is set, and a slot only when it exists with a non-empty template, so a slot
        /// cleared to "" is dropped and loads back as null. Errors are reported and stop writing
        /// partway, and the dirty flag is untouched.
        /// </summary>
        internal void SaveUserSettings(XmlWriter pXmlTextWriter)
        {
            try
            {
                if (m_oFontItem != null)
                {
                    pXmlTextWriter.WriteStartElement(KEY_FONT);
                    m_oFontItem.SaveSettings(pXmlTextWriter);
                    pXmlTextWriter.WriteEndElement();
                }
                pXmlTextWriter.WriteElementString(KEY_FONTSIZE, m_fFontSize.ToString(PDFUtil.NFI));

                // Written with the default ToString, matching the current-culture int.Parse on
                // load.
                pXmlTextWriter.WriteElementString(KEY_FONTCOLOR, m_oFontColor.ToArgb().ToString());

                pXmlTextWriter.WriteElementString(KEY_FONTUNDERLINE, m_bFontUnderline ? "1" : "0");

                pXmlTextWriter.WriteElementString(KEY_MARGIN_TOP, m_oMargins.Top.ToString(PDFUtil.NFI));

                pXmlTextWriter.WriteElementString(KEY_MARGIN_BOTTOM, m_oMargins.Bottom.ToString(PDFUtil.NFI));

                pXmlTextWriter.WriteElementString(KEY_MARGIN_LEFT, m_oMargins.Left.ToString(PDFUtil.NFI));

                pXmlTextWriter.WriteElementString(KEY_MARGIN_RIGHT, m_oMargins.Right.ToString(PDFUtil.NFI));

                if (m_oHeaderData[0] != null && !String.IsNullOrEmpty(m_oHeaderData[0].Template))
                {
                    pXmlTextWriter.WriteElementString(KEY_HEADER_LEFT, m_oHeaderData[0].Template);
                }

                if (m_oHeaderData[1] != null && !String.IsNullOrEmpty(m_oHeaderData[1].Template))
                {
                    pXmlTextWriter.WriteElementString(KEY_HEADER_CENTER, m_oHeaderData[1].Template);
                }

                if (m_oHeaderData[2] != null && !String.IsNullOrEmpty(m_oHeaderData[2].Template))
                {
                    pXmlTextWriter.WriteElementString(KEY_HEADER_RIGHT, m_oHeaderData[2].Template);
                }

                if (m_oFooterData[0] != null && !String.IsNullOrEmpty(m_oFooterData[0].Template))
                {
                    pXmlTextWriter.WriteElementString(KEY_FOOTER_LEFT, m_oFooterData[0].Template);
                }

                if (m_oFooterData[1] != null && !String.IsNullOrEmpty(m_oFooterData[1].Template))
                {
                    pXmlTextWriter.WriteElementString(KEY_FOOTER_CENTER, m_oFooterData[1].Template);
                }

                if (m_oFooterData[2] != null && !String.IsNullOrEmpty(m_oFooterData[2].Template))
                {
                    pXmlTextWriter.WriteElementString(KEY_FOOTER_RIGHT, m_oFooterData[2].Template);
                }

                pXmlTextWriter.WriteElementString(KEY_NAME, m_sName);

                pXmlTextWriter.WriteElementString(KEY_FIT_CONTENT_IN_MARGINS, m_bFitContentInMargins ? "true" : "false");
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Save resets only m_bDirty, so this stays true while the Margins object reports its own
        /// changes.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return m_bDirty || m_oMargins.IsDirty;
            }
        }
        public string Name
        {
            get
            {
                return m_sName;
            }
        }
        public bool FitContentInMargins
        {
            get
            {
                return m_bFitContentInMargins;
            }
            set
            {
                m_bFitContentInMargins = value;
            }
        }
        /// <summary>
        /// The getter stores the Helvetica fallback on first read without marking the item dirty.
        /// The setter marks it dirty only when != reports a different font item.
        /// </summary>
        public AFontItem FontItem
        {
            get
            {
                if (m_oFontItem == null)
                {
                    m_oFontItem = PDFFactory.Worker.GetFontCache().Helvetica;
                }
                return m_oFontItem;
            }
            set
            {
                if (m_oFontItem != value)
                {
                    m_oFontItem = value;
                    m_bDirty = true;
                }
            }
        }
        /// <summary>
        /// An identical value leaves the dirty flag unchanged, so re-applying the current size
        /// doesn't count as an edit.
        /// </summary>
        public float FontSize
        {
            get
            {
                return m_fFontSize;
            }
            set
            {
                if (m_fFontSize != value)
                {
                    m_fFontSize = value;
                    m_bDirty = true;
                }
            }
        }
        public BBColor FontColor
        {
            get
            {
                return m_oFontColor;
            }
            set
            {
                if (m_oFontColor != value)
                {
                    m_bDirty = true;
                    m_oFontColor = value;
                }
            }
        }
        public bool FontUnderline
        {
            get
            {
                return m_bFontUnderline;
            }
            set
            {
                if (m_bFontUnderline != value)
                {
                    m_bDirty = true;
                    m_bFontUnderline = value;
                }
            }

        }
        /// <summary>
        /// A conversion factor between stored margins and the values callers see; it is not saved
        /// to XML, and only the clone carries it over. With a stored Top of 72 and a UnitScalar of
        /// 1/72, GetMarginsTop returns 1 and SetMarginsTop(2) stores 144.
        /// </summary>
        public float UnitScalar { get; set; }

        /// <summary>
        /// Multiplies the stored value by UnitScalar; the pInches argument plays no part in the
        /// result.
        /// </summary>
        public float GetMarginsTop(bool pInches)
        {
            return m_oMargins.Top * UnitScalar;
        }
        public float GetMarginsBottom(bool pInches)
        {
            return m_oMargins.Bottom * UnitScalar;
        }
        public float GetMarginsLeft(bool pInches)
        {
            return m_oMargins.Left * UnitScalar;
        }
        public float GetMarginsRight(bool pInches)
        {
            return m_oMargins.Right * UnitScalar;
        }

        /// <summary>
        /// Divides by UnitScalar, so a scalar of 0 stores infinity, or NaN for a value of 0. These
        /// setters leave m_bDirty alone, so any change shows up in IsDirty only through the Margins
        /// object.
        /// </summary>
        public void SetMarginsTop(float pValue, bool pInches)
        {
            m_oMargins.Top = pValue / UnitScalar;
        }
        public void SetMarginsBottom(float pValue, bool pInches)
        {
            m_oMargins.Bottom = pValue / UnitScalar;
        }
        public void SetMarginsLeft(float pValue, bool pInches)
        {
            m_oMargins.Left = pValue / UnitScalar;
        }
        public void SetMarginsRight(float pValue, bool pInches)
        {
            m_oMargins.Right = pValue / UnitScalar;
        }
        /// <summary>
        /// Returns the live object, so changes made through it apply to this item directly.
        /// </summary>
        public Margins Margins
        {
            get
            {
                return m_oMargins;
            }
        }

        /// <summary>
        /// Returns the live array; writing a slot through it bypasses the dirty flag and the
        /// justification set by the template setters.
        /// </summary>
        public PageHeaderFooter[] PageHeaders
        {
            get
            {
                return m_oHeaderData;
            }
        }
        public PageHeaderFooter[] PageFooters
        {
            get
            {
                return m_oFooterData;
            }
        }

        /// <summary>
        /// An empty slot gets a new PageHeaderFooter only for a non-empty template. An existing
        /// slot is kept even when cleared: passing null or "" sets its template to "" and marks the
        /// item dirty. An index outside 0..2 throws IndexOutOfRangeException.
        /// </summary>
        public void SetPageHeadersTemplete(int pIndex, string pTemplate)
        {
            // Check to see if the item currently exists
            if (m_oHeaderData[pIndex] == null)
            {
                if (pTemplate != null && pTemplate.Length > 0)
                {
                    m_oHeaderData[pIndex] = new PageHeaderFooter(_tempDocGetter.Invoke(), pTemplate, ((PageHeaderFooter.PageHeaderFooterJustificationEnum)pIndex));
                    m_bDirty = true;
                }
            }
            else if (m_oHeaderData[pIndex].Template != pTemplate)
            {
                this.m_bDirty = true;
                if (string.IsNullOrEmpty(pTemplate))
                {
                    m_oHeaderData[pIndex].Template = "";
                }
                else
                {
                    m_oHeaderData[pIndex].Template = pTemplate;
                }
            }
        }

        public void SetPageFooterTemplete(int pIndex, string pTemplate)
        {
            // Check to see if the item currently exists
            if (m_oFooterData[pIndex] == null)
            {
                if (pTemplate != null && pTemplate.Length > 0)
                {
                    // The cast is applied before adding 3, so index 0 becomes TopLeft plus 3, the
                    // same justification LoadUserSettings gives the left footer.
                    m_oFooterData[pIndex] = new PageHeaderFooter(_tempDocGetter.Invoke(), pTemplate, ((PageHeaderFooter.PageHeaderFooterJustificationEnum)pIndex + 3));
                    m_bDirty = true;
                }
            }
            else if (m_oFooterData[pIndex].Template != pTemplate)
            {
                this.m_bDirty = true;
                if (string.IsNullOrEmpty(pTemplate))
                {
                    m_oFooterData[pIndex].Template = "";
                }
                else
                {
                    m_oFooterData[pIndex].Template = pTemplate;
                }
            }
        }
        /// <summary>
        /// Records the name and clears the local dirty flag only; no XML is written here, which is
        /// left to SaveUserSettings.
        /// </summary>
        public void Save(string pName)
        {
            this.m_sName = pName;
            m_bDirty = false;
        }
    }
}
