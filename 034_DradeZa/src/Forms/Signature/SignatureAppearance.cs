/*
 * Holds the settings for how a signature field looks (a graphic that is the signer's name, a file
 * or nothing; a logo; and an ordered list of text lines) and turns them into PDF content. Settings
 * are read from XML by the XElement constructor, written back by SaveXml, and copied by Populate
 * and Clone. BuildAppearanceStream writes the logo, the graphic and the word-wrapped text into a
 * form XObject's content builder. GetContentPage wraps that form in a one-page temporary document
 * kept in m_oPreviewDoc, and DrawAppearance paints that page fitted into a graphics surface.
 * Setters that change what is drawn clear m_bPreviewValid, so the next GetContentPage rebuilds the
 * page instead of reusing it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;

using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Cryptography;
using Mirilix.Core.Utilities.IO;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Forms.Signature;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphicsWin.GDI;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Stamp;
using DradeZa.Util;

namespace DradeZa.Forms.Signature
{
    /// <summary>
    /// Enumerating yields the text items in drawing order, the same order used by the indexer,
    /// Count, MoveUp and MoveDown.
    /// </summary>
    public class SignatureAppearance : IEnumerable<SignatureAppearance.SignatureAppearanceTextItem>
    {
        /// <summary>
        /// Selects what fills the graphic area: nothing, the signer's name drawn large on one line,
        /// or the contents of m_sGraphicFile. For a file, a .pdf or .brx stamp is drawn from its
        /// first page and any other extension is loaded as an image.
        /// </summary>
        public enum SignatureGraphicEnu
        {
            None, Name, File
        }

        /// <summary>
        /// Left and Right split the inner box into two equal halves, with the graphic on that side
        /// and the text on the other. Background gives both the whole box, so text is drawn over
        /// the graphic. The position is only consulted when both a graphic and text are drawn.
        /// </summary>
        public enum SignatureGraphicPositionEnu
        {
            Left, Right, Background
        }

        /// <summary>
        /// The vertical part (top, middle, bottom) places the text block within its rectangle. The
        /// horizontal part sets whether each line starts at the left edge, is centred, or ends at
        /// the right edge.
        /// </summary>
        public enum SignatureTextAlignmentEnu
        {
            TopLeft, TopCenter, TopRight, Left, Center, Right, BottomLeft, BottomCenter, BottomRight
        }

        /// <summary>
        /// One value per possible text line. m_oTextValues is keyed by it, and each
        /// SignatureAppearanceTextItem refers to one.
        /// </summary>
        public enum SignatureTextItemEnu
        {
            Name, DistinguishedName, Location, Reason, ContactInfo, Date
        }

        /// <summary>
        /// Element names used by LoadXml and SaveXml; the last three are attribute names on each
        /// TextItem element. Renaming any of them stops LoadXml from reading settings already saved
        /// under the old names.
        /// </summary>
        private const string PREFERENCE_TITLE = "Title";
        private const string PREFERENCE_GRAPHIC = "Graphic";
        private const string PREFERENCE_GRAPHICFILE = "GraphicFile";
        private const string PREFEFENCE_GRAPHICPOSITION = "GraphicPosition";
        private const string PREFERENCE_LOGO = "Logo";
        private const string PREFERENCE_LABELS = "Labels";
        private const string PREFERENCE_AUTOSIZE = "AutoSize";
        private const string PREFERENCE_FONTSIZE = "FontSize";
        private const string PREFERENCE_ALIGNMENT = "Alignment";
        private const string PREFERENCE_TEXTITEM = "TextItem";
        private const string PREFERENCE_TEXTITEMKEY = "Key";
        private const string PREFERENCE_TEXTITEMSHOW = "Show";
        private const string PREFERENCE_TEXTITEMINDEX = "Index";

        /// <summary>
        /// Display name returned by ToString and saved to XML; BuildAppearanceStream does not draw
        /// it.
        /// </summary>
        private string m_sTitle;
        private SignatureGraphicEnu m_eGraphic;
        private string m_sGraphicFile;
        private SignatureGraphicPositionEnu m_eGraphicPosition;
        private bool m_bLogo;
        private bool m_bLabels;
        private bool m_bAutoSize;
        /// <summary>
        /// Font size used when m_bAutoSize is false. With auto size, WordWrap derives the size from
        /// the text rectangle and ignores this value.
        /// </summary>
        private float m_fFontSize;
        private SignatureTextAlignmentEnu m_eAlignment;
        /// <summary>
        /// Text lines in drawing order; only items whose Show is set are drawn. Each item holds a
        /// reference back to this instance.
        /// </summary>
        private List<SignatureAppearanceTextItem> m_oTextItems;
        /// <summary>
        /// Real values per item, used only for non-preview output. A shown item with no entry is
        /// drawn as its enum name; one whose entry is null or empty is left out.
        /// </summary>
        private Dictionary<SignatureTextItemEnu, string> m_oTextValues;

        /// <summary>
        /// Temporary one-page document, created by the first GetContentPage call and reused
        /// afterwards. m_bPreviewValid tells whether its page already holds the current appearance.
        /// </summary>
        private Document m_oPreviewDoc;
        private bool m_bPreviewValid;

        /// <summary>
        /// Defaults: the name graphic on the left, logo and labels on, auto-sized text with font
        /// size 9, left alignment, and all six text items shown in enum order.
        /// </summary>
        public SignatureAppearance()
        {
            m_sTitle = Properties.Resources.StrStandardText;
            m_eGraphic = SignatureGraphicEnu.Name;
            m_sGraphicFile = null;
            m_eGraphicPosition = SignatureGraphicPositionEnu.Left;
            m_bLogo = true;
            m_bLabels = true;
            m_bAutoSize = true;
            m_fFontSize = 9f;
            m_eAlignment = SignatureTextAlignmentEnu.Left;

            m_oTextItems = new List<SignatureAppearanceTextItem>();
            m_oTextItems.Add(new SignatureAppearanceTextItem(this, SignatureTextItemEnu.Name, true));
            m_oTextItems.Add(new SignatureAppearanceTextItem(this, SignatureTextItemEnu.DistinguishedName, true));
            m_oTextItems.Add(new SignatureAppearanceTextItem(this, SignatureTextItemEnu.Location, true));
            m_oTextItems.Add(new SignatureAppearanceTextItem(this, SignatureTextItemEnu.Reason, true));
            m_oTextItems.Add(new SignatureAppearanceTextItem(this, SignatureTextItemEnu.ContactInfo, true));
            m_oTextItems.Add(new SignatureAppearanceTextItem(this, SignatureTextItemEnu.Date, true));
            m_oTextValues = new Dictionary<SignatureTextItemEnu, string>();

            m_oPreviewDoc = null;
            m_bPreviewValid = false;
        }

        /// <summary>
        /// The lists must exist before LoadXml runs, because LoadXml appends the text items rather
        /// than creating the list.
        /// </summary>
        public SignatureAppearance(XElement pXel)
        {
            m_oTextItems = new List<SignatureAppearanceTextItem>();
            m_oTextValues = new Dictionary<SignatureTextItemEnu, string>();

            LoadXml(pXel);

            m_oPreviewDoc = null;
            m_bPreviewValid = false;
        }

        /// <summary>
        /// Used by Clone. Populate copies settings and items but not text values, so the clone
        /// starts with no values and no preview document.
        /// </summary>
        private SignatureAppearance(SignatureAppearance pCloneSource)
        {
            m_oTextItems = new List<SignatureAppearanceTextItem>();
            m_oTextValues = new Dictionary<SignatureTextItemEnu, string>();

            Populate(pCloneSource);

            m_oPreviewDoc = null;
            m_bPreviewValid = false;
        }

        public SignatureAppearance Clone()
        {
            return new SignatureAppearance(this);
        }

        /// <summary>
        /// Copies every setting and rebuilds the text items as new items owned by this instance,
        /// keeping their order and Show flags. Moving or hiding an item in one appearance therefore
        /// does not affect the other. m_oTextValues and the preview document are left as they are.
        /// </summary>
        public void Populate(SignatureAppearance pAppearance)
        {
            m_sTitle = pAppearance.Title;
            m_eGraphic = pAppearance.Graphic;
            m_sGraphicFile = pAppearance.GraphicFile;
            m_eGraphicPosition = pAppearance.GraphicPosition;
            m_bLogo = pAppearance.Logo;
            m_bLabels = pAppearance.Labels;
            m_bAutoSize = pAppearance.AutoSize;
            m_fFontSize = pAppearance.FontSize;
            m_eAlignment = pAppearance.Alignment;

            m_oTextItems.Clear();
            foreach (SignatureAppearanceTextItem lItem in pAppearance.m_oTextItems)
                m_oTextItems.Add(new SignatureAppearanceTextItem(this, lItem.Item, lItem.Show));

            m_bPreviewValid = false;
        }

        /// <summary>
        /// Title and GraphicFile are optional and become null when absent. Every other element, and
        /// both the Key and Show attributes, must be present: a missing one makes .Value throw a
        /// NullReferenceException. Enum.Parse throws on an unknown name, and bool.Parse or
        /// float.Parse on bad text, so one bad entry makes the constructor throw.
        /// </summary>
        private void LoadXml(XElement pXel)
        {
            XElement lXel = pXel.Element(PREFERENCE_TITLE);
            m_sTitle = lXel != null ? lXel.Value : null;
            m_eGraphic = (SignatureGraphicEnu)Enum.Parse(typeof(SignatureGraphicEnu), pXel.Element(PREFERENCE_GRAPHIC).Value);
            lXel = pXel.Element(PREFERENCE_GRAPHICFILE);
            m_sGraphicFile = lXel != null ? lXel.Value : null;
            m_eGraphicPosition = (SignatureGraphicPositionEnu)Enum.Parse(typeof(SignatureGraphicPositionEnu), pXel.Element(PREFEFENCE_GRAPHICPOSITION).Value);
            m_bLogo = bool.Parse(pXel.Element(PREFERENCE_LOGO).Value);
            m_bLabels = bool.Parse(pXel.Element(PREFERENCE_LABELS).Value);
            m_bAutoSize = bool.Parse(pXel.Element(PREFERENCE_AUTOSIZE).Value);
            // Parsed with the same PDFUtil.NFI format that SaveXml writes with, so the text read
            // back matches what was written.
            m_fFontSize = float.Parse(pXel.Element(PREFERENCE_FONTSIZE).Value, PDFUtil.NFI);
            m_eAlignment = (SignatureTextAlignmentEnu)Enum.Parse(typeof(SignatureTextAlignmentEnu), pXel.Element(PREFERENCE_ALIGNMENT).Value);

            // Items are appended in element order, which becomes the drawing order; the Index
            // attribute written by SaveXml is not read here. Only the listed items exist
            // afterwards, and a key listed twice gives two items.
            foreach (XElement lTextElement in pXel.Elements(PREFERENCE_TEXTITEM))
            {
                SignatureTextItemEnu lKey = (SignatureTextItemEnu)Enum.Parse(typeof(SignatureTextItemEnu), lTextElement.Attribute(PREFERENCE_TEXTITEMKEY).Value);
                bool lShow = bool.Parse(lTextElement.Attribute(PREFERENCE_TEXTITEMSHOW).Value);
                m_oTextItems.Add(new SignatureAppearanceTextItem(this, lKey, lShow));
            }
        }

        /// <summary>
        /// Writes the settings as child elements into whatever element the caller has open on the
        /// writer, using the names LoadXml looks for. A null or empty Title or GraphicFile is left
        /// out, which LoadXml reads back as null.
        /// </summary>
        public void SaveXml(System.Xml.XmlWriter pXmlTextWriter)
        {
            if (!string.IsNullOrEmpty(m_sTitle))
                pXmlTextWriter.WriteElementString(PREFERENCE_TITLE, m_sTitle);
            pXmlTextWriter.WriteElementString(PREFERENCE_GRAPHIC, m_eGraphic.ToString());
            if (!string.IsNullOrEmpty(m_sGraphicFile))
                pXmlTextWriter.WriteElementString(PREFERENCE_GRAPHICFILE, m_sGraphicFile);
            pXmlTextWriter.WriteElementString(PREFEFENCE_GRAPHICPOSITION, m_eGraphicPosition.ToString());
            // bool.ToString writes True or False, which bool.Parse in LoadXml accepts.
            pXmlTextWriter.WriteElementString(PREFERENCE_LOGO, m_bLogo.ToString());
            pXmlTextWriter.WriteElementString(PREFERENCE_LABELS, m_bLabels.ToString());
            pXmlTextWriter.WriteElementString(PREFERENCE_AUTOSIZE, m_bAutoSize.ToString());
            pXmlTextWriter.WriteElementString(PREFERENCE_FONTSIZE, m_fFontSize.ToString(PDFUtil.NFI));
            pXmlTextWriter.WriteElementString(PREFERENCE_ALIGNMENT, m_eAlignment.ToString());

            // Writes one TextItem element per item, in drawing order, with Key and Show as
            // attributes and the list position as Index.
            for (int lIndex = 0; lIndex < m_oTextItems.Count; lIndex++)
            {
                SignatureAppearanceTextItem lItem = m_oTextItems[lIndex];

                pXmlTextWriter.WriteStartElement(PREFERENCE_TEXTITEM);
                pXmlTextWriter.WriteAttributeString(PREFERENCE_TEXTITEMKEY, lItem.Item.ToString());
                pXmlTextWriter.WriteAttributeString(PREFERENCE_TEXTITEMSHOW, lItem.Show.ToString());
                pXmlTextWriter.WriteAttributeString(PREFERENCE_TEXTITEMINDEX, lIndex.ToString());
                pXmlTextWriter.WriteEndElement();
            }
        }

        #region Properties
        /// <summary>
        /// Changing the title does not clear PreviewValid, because the title is not part of the
        /// drawn appearance.
        /// </summary>
        public string Title
        {
            set { m_sTitle = value; }
            get { return m_sTitle; }
        }

        /// <summary>
        /// This setter and the ones below clear PreviewValid only when the value actually changes,
        /// so assigning the same value keeps the cached preview page.
        /// </summary>
        public SignatureGraphicEnu Graphic
        {
            set { if (m_eGraphic != value) { m_eGraphic = value; m_bPreviewValid = false; } }
            get { return m_eGraphic; }
        }

        public string GraphicFile
        {
            set { if (m_sGraphicFile != value) { m_sGraphicFile = value; m_bPreviewValid = false; } }
            get { return m_sGraphicFile; }
        }

        public SignatureGraphicPositionEnu GraphicPosition
        {
            set { if (m_eGraphicPosition != value) { m_eGraphicPosition = value; m_bPreviewValid = false; } }
            get { return m_eGraphicPosition; }
        }

        public bool Logo
        {
            set { if (m_bLogo != value) { m_bLogo = value; m_bPreviewValid = false; } }
            get { return m_bLogo; }
        }

        public bool Labels
        {
            set { if (m_bLabels != value) { m_bLabels = value; m_bPreviewValid = false; } }
            get { return m_bLabels; }
        }

        public bool AutoSize
        {
            set { if (m_bAutoSize != value) { m_bAutoSize = value; m_bPreviewValid = false; } }
            get { return m_bAutoSize; }
        }

        public float FontSize
        {
            set { if (m_fFontSize != value) { m_fFontSize = value; m_bPreviewValid = false; } }
            get { return m_fFontSize; }
        }

        public SignatureTextAlignmentEnu Alignment
        {
            set { if (m_eAlignment != value) { m_eAlignment = value; m_bPreviewValid = false; } }
            get { return m_eAlignment; }
        }

        /// <summary>If the next output to GetContentPage will match what was previously outputted.</summary>
        public bool PreviewValid
        {
            // Setting false forces the next GetContentPage to rebuild the page. Setting true makes
            // it reuse whatever the page currently holds.
            set { m_bPreviewValid = value; }
            get { return m_bPreviewValid; }
        }

        /// <summary>
        /// Null until the first GetContentPage call.
        /// </summary>
        public Document PreviewDoc { get { return m_oPreviewDoc; } }

        /// <summary>
        /// Gives the display text, for example in a list; null when no title was loaded.
        /// </summary>
        public override string ToString()
        {
            return m_sTitle;
        }

        #endregion

        #region TextItems

        /// <summary>Check if any items are currently shown.</summary>
        public bool HasTextShown
        {
            // Returns at the first shown item; false for an empty list.
            get
            {
                foreach (SignatureAppearanceTextItem lItem in m_oTextItems)
                    if (lItem.Show)
                        return true;
                return false;
            }
        }

        public int Count { get { return m_oTextItems.Count; } }
        public SignatureAppearanceTextItem this[int pIndex] { get { return m_oTextItems[pIndex]; } }

        public IEnumerator<SignatureAppearanceTextItem> GetEnumerator()
        {
            foreach (SignatureAppearanceTextItem lItem in m_oTextItems)
                yield return lItem;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (SignatureAppearanceTextItem lItem in m_oTextItems)
                yield return lItem;
        }

        /// <summary>
        /// Moves the item one place earlier by removing it and reinserting it before its neighbour.
        /// Returns false, with no change, for the first item or for an item not in the list
        /// (IndexOf gives -1).
        /// </summary>
        internal bool MoveUp(SignatureAppearanceTextItem pItem)
        {
            int lIndex = m_oTextItems.IndexOf(pItem);
            if (lIndex > 0)
            {
                m_oTextItems.RemoveAt(lIndex);
                m_oTextItems.Insert(lIndex - 1, pItem);
                m_bPreviewValid = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Moves the item one place later by removing it and reinserting it; returns false, with no
        /// change, for the last item.
        /// </summary>
        internal bool MoveDown(SignatureAppearanceTextItem pItem)
        {
            int lIndex = m_oTextItems.IndexOf(pItem);
            if (lIndex < m_oTextItems.Count - 1)
            {
                m_oTextItems.RemoveAt(lIndex);
                m_oTextItems.Insert(lIndex + 1, pItem);
                m_bPreviewValid = false;
                return true;
            }
            return false;
        }
        #endregion

        #region Output

        /// <summary>
        /// Fills all six values at signing time. The date is taken at this call, so an appearance
        /// built later still shows this moment. The distinguished-name line is pCertSubject
        /// decoded, and the name line is only the common name taken from pCertSubjectName.
        /// </summary>
        public void SetData(string pCertSubject, string pCertSubjectName, string pContactInfo, string pLocation, string pReason)
        {
            SetTextValue(SignatureTextItemEnu.ContactInfo, pContactInfo);
            SetTextValue(SignatureTextItemEnu.Date, new PDFDate(DateTime.Now).ToDigitalSignatureFormat());
            SetTextValue(SignatureTextItemEnu.DistinguishedName, DistinguishedName.DecodeDistinguishedName(pCertSubject));
            SetTextValue(SignatureTextItemEnu.Location, pLocation);
            SetTextValue(SignatureTextItemEnu.Name, new DistinguishedName(pCertSubjectName).CommonName);
            SetTextValue(SignatureTextItemEnu.Reason, pReason);
            m_bPreviewValid = false;
        }

        /// <summary>
        /// Replaces any existing value for the key. A null or empty value hides that line in
        /// non-preview output while the item stays shown.
        /// </summary>
        public void SetTextValue(SignatureTextItemEnu pKey, string pValue)
        {
            m_oTextValues[pKey] = pValue;
            m_bPreviewValid = false;
        }

        /// <summary>
        /// Afterwards, non-preview output draws each shown item as its bare enum name, since no
        /// values remain.
        /// </summary>
        public void ClearTextValues()
        {
            m_oTextValues.Clear();
            m_bPreviewValid = false;
        }

        /// <summary>
        /// Draws the appearance (its content page, built by GetContentPage) fitted and centred in
        /// the graphics' background rectangle, keeping its aspect ratio.
        /// </summary>
        /// <returns>false if the draw was aborted or failed</returns>
        public bool DrawAppearance(Documents pDocuments, APDFGraphics pGraphics, BBSizeF pSize, float pBaseScale, bool pPreview, int pProgressID)
        {
            // GetContentPage rebuilds its cached page only when the preview is invalid or pSize
            // has changed, so repeated draws reuse the same page.
            Page contentPage = GetContentPage(pDocuments, pSize, pPreview, pProgressID);
            float width = pGraphics.BackgroundRectangle.Width;
            float height = pGraphics.BackgroundRectangle.Height;
            BBRectangleF cropBox = contentPage.CropBox;
            // Example: a 200 x 100 background and a 100 x 100 crop box give scale min(2, 1) = 1.
            // The translation below then becomes (50, 0), which centres the square horizontally.
            float scale = Math.Min(width / cropBox.Width, height / cropBox.Height);

            // center the appearance
            pGraphics.TranslateTransform((width - cropBox.Width * scale) / 2, (height - cropBox.Height * scale) / 2);
            pGraphics.ScaleTransform(scale, scale);

            // Page backgrounds are drawn transparent, so only the appearance itself covers what is
            // already on the surface.
            var drawParams = new DrawParams { DrawPageBackgroundsTransparent = true };
            return contentPage.Draw(pGraphics, cropBox, pProgressID, 0, 1f, pBaseScale, true, true, false, false, drawParams, false);
        }

        /// <summary>
        /// The size of a signature box of pSize cropped to what the appearance draws in it. An
        /// appearance that shows only a graphic from a PDF or image file (no text, no logo) draws it
        /// fitted in the box keeping its aspect ratio, so the box is cropped to that fitted size; any
        /// other appearance fills the box, which keeps pSize.
        /// </summary>
        public BBSize CropSize(BBSize pSize)
        {
            // Text, the logo, a graphic other than File, or an empty box all keep the requested
            // size.
            if (m_eGraphic != SignatureGraphicEnu.File || HasTextShown || m_bLogo || pSize.Width <= 0 || pSize.Height <= 0)
                return pSize;

            BBSizeF lGraphicSize;
            // If the graphic's size cannot be read (a .brx stamp, a missing file, or a read
            // error), the box keeps its size.
            if (!TryGetGraphicFileSize(out lGraphicSize) || lGraphicSize.Width <= 0 || lGraphicSize.Height <= 0)
                return pSize;

            // Example: a 200 x 100 box and a 400 x 100 graphic give scale min(0.5, 1) = 0.5 and a
            // 200 x 50 result. This is the size at which BuildAppearanceStream fits the graphic
            // into the box.
            float lScale = Math.Min(pSize.Width / lGraphicSize.Width, pSize.Height / lGraphicSize.Height);
            return new BBSize((int)Math.Round(lGraphicSize.Width * lScale), (int)Math.Round(lGraphicSize.Height * lScale));
        }

        /// <summary>
        /// The size of the graphic file: its first page for a PDF, its pixels for an image. False for
        /// a missing or unreadable file and for a stamp (.brx), which opens only with its document's
        /// information.
        /// </summary>
        private bool TryGetGraphicFileSize(out BBSizeF pSize)
        {
            pSize = BBSizeF.Empty;
            if (String.IsNullOrEmpty(m_sGraphicFile) || !File.Exists(m_sGraphicFile))
                return false;
            try
            {
                // The extension is compared lower-cased, so .PDF and .pdf take the same branch;
                // any extension other than .pdf and .brx is read as an image.
                switch (Path.GetExtension(m_sGraphicFile).ToLower())
                {
                    case ".pdf":
                        {
                            // The file is opened in its own Documents collection and closed again
                            // once the first page's size has been read.
                            Documents lDocs = new Documents(null);
                            Documents.DocumentOpenResultEnu lResult;
                            Document lTempDoc = lDocs.Open(m_sGraphicFile, out lResult);
                            if (lResult != Documents.DocumentOpenResultEnu.Success)
                                return false;
                            Page lPage = lTempDoc.DocCatalog.Pages[0];
                            pSize = new BBSizeF(lPage.Width, lPage.Height);
                            lDocs.Close(lTempDoc, false, false, false);
                            return true;
                        }
                    case ".brx":
                        return false;
                    default:
                        // The stream and the image are disposed before returning, so the file is
                        // not held open.
                        using (FileStream lStream = new FileStream(m_sGraphicFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                        using (System.Drawing.Image lImage = System.Drawing.Image.FromStream(lStream, false, false))
                        {
                            pSize = new BBSizeF(lImage.Width, lImage.Height);
                        }
                        return true;
                }
            }
            catch (Exception pEx)
            {
                // Any failure is reported through PDFUtil.Report and treated as an unknown size.
                PDFUtil.Report.Err(pEx);
                return false;
            }
        }

        /// <summary>Only use this method if it is known the returned page will be unloaded.</summary>
        public Page GetContentPage(Documents pDocuments, BBSizeF pSize, bool pPreview, int pProgressID)
        {
            Page lReturnPage = null;
            // The page is created once, at pSize. Pages.Insert is given the size divided by 72,
            // while the check below compares the page's Width and Height directly against pSize.
            if (m_oPreviewDoc == null)
            {
                m_bPreviewValid = false;
                m_oPreviewDoc = pDocuments.CreateTempDocument("Filename.pdf");
                m_oPreviewDoc.DocCatalog.Pages.Insert(0, pSize.Width / 72f, pSize.Height / 72f, 1, Page.PageStyleEnum.Blank, null, ImageTypeEnum.None);
            }

            lReturnPage = m_oPreviewDoc.DocCatalog.Pages[0];

            // A different size replaces the page rather than resizing it: the single page is
            // deleted, a blank one is inserted at the new size, and a rebuild is forced.
            if (!BBMath.Equals(lReturnPage.Width, pSize.Width) || !BBMath.Equals(lReturnPage.Height, pSize.Height))
            { // Resize the page
                List<int> lDeleteList = new List<int>();
                lDeleteList.Add(0);
                List<int> lOutDeletedAnnots;
                m_oPreviewDoc.DocCatalog.Pages.Delete(lDeleteList, false, out lOutDeletedAnnots);

                m_oPreviewDoc.DocCatalog.Pages.Insert(0, pSize.Width / 72f, pSize.Height / 72f, 1, Page.PageStyleEnum.Blank, null, ImageTypeEnum.None);
                lReturnPage = m_oPreviewDoc.DocCatalog.Pages[0];
                m_bPreviewValid = false;
            }

            // To rebuild, the page is unloaded first so its old content is dropped. The whole
            // appearance is then written into a new form XObject covering 0,0 to pSize.
            if (!m_bPreviewValid)
            {
                lReturnPage.UnloadPage(true);
                BBRectangleF lRect = new BBRectangleF(0, 0, pSize.Width, pSize.Height);
                FormObject lFormObject = new FormObject(lReturnPage, new PDFRectangle(lRect));
                PDFContentBuilder lPCB = new PDFContentBuilder();

                // No widget is passed, so no border inset is applied and text is drawn in black.
                this.BuildAppearanceStream(m_oPreviewDoc, lFormObject, lPCB, lRect, 0, pPreview, pProgressID);

                // This is required if the Matrix value is not default.
                PDFArray lMatrix = new PDFArray();
                lMatrix.Add(1);
                lMatrix.Add(0);
                lMatrix.Add(0);
                lMatrix.Add(1);
                lMatrix.Add(0);
                lMatrix.Add(0);
                lFormObject.PDFDict["Matrix"] = lMatrix;

                // BBox is the full rectangle, so nothing the builder draws inside pSize is clipped
                // away.
                lFormObject.PDFDict["BBox"] = PDFRectangle.RectangleFToArray(lRect);
                lFormObject.SetContentStream(lPCB);
                // The form is added to the preview document and exposed in the page's resources
                // under the name Form, which the page's own content then paints.
                PDFXRef lFormXRef = m_oPreviewDoc.Add(lFormObject.PDFStream);
                lReturnPage.SetResourcePtr("XObject", "Form", lFormXRef.GetXRefPtr());

                // The page content is only the operator that paints Form. It is Flate-compressed
                // and replaces any earlier Contents entry.
                lPCB = new PDFContentBuilder();
                lPCB.Do("Form");
                PDFStream lNewStream = new PDFStream();
                lNewStream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, null);
                lNewStream.Compress(m_oPreviewDoc, lPCB);
                lReturnPage.Dict["Contents"] = m_oPreviewDoc.Add(lNewStream).GetXRefPtr();

                m_bPreviewValid = true;
            }
            // The page is loaded on every call, whether rebuilt or cached, which is why the caller
            // must unload the page it gets back.
            lReturnPage.LoadPage(pProgressID);
            return lReturnPage;
        }

        /// <summary>
        /// Overload for content without a widget: zero border and black text.
        /// </summary>
        internal BBRectangleF BuildAppearanceStream(Document pDoc, FormObject pFormObject, PDFContentBuilder pPCB, BBRectangleF pRect, int pRotation, bool pPreview, int pProgressID)
        {
            return BuildAppearanceStream(pDoc, null, pFormObject, pPCB, pRect, pRotation, pPreview, pProgressID);
        }

        /// <summary>
        /// Draws three layers into pPCB in order (logo, then graphic, then text), so later layers
        /// cover earlier ones. Positions are measured from 0,0 using the box's width and height.
        /// Returns pBBox as given.
        /// </summary>
        internal BBRectangleF BuildAppearanceStream(Document pDoc, AnnotationWidget pWidget, FormObject pFormObject, PDFContentBuilder pPCB, BBRectangleF pBBox, int pRotation, bool pPreview, int pProgressID)
        {
            BBPointF lPoint = new BBPointF(pBBox.Width / 2f, pBBox.Height / 2f);
            float lBorder = 0;

            // A widget's border width shrinks the inner box on every side, and beveled and inset
            // borders count twice their width.
            if (pWidget != null)
            {
                lBorder = pWidget.BorderWidth;
                switch (pWidget.BorderStyle)
                {
                    case Annotation.BorderStyleEnu.Beveled:
                    case Annotation.BorderStyleEnu.Inset:
                        lBorder *= 2f;
                        break;
                }
            }

            // The logo is a filled outline path plus a filled square at its centre, in a fixed RGB
            // colour, centred and sized to 90% of the smaller inner dimension. Example: a 120 x 60
            // box with no border gives lSize 54 and lRectSize 9, so the logo spans x 33 to 87 and
            // y 3 to 57.
            if (m_bLogo)
            {
                pPCB.SetFillRGB(178f / 255f, 206f / 255f, 231f / 255f);
                float lSize = Math.Min(pBBox.Width - lBorder * 2, pBBox.Height - lBorder * 2) * 0.9f;
                float lRectSize = lSize / 6;
                BBRectangleF lLogoBox = new BBRectangleF(lPoint.X - lSize / 2f, lPoint.Y - lSize / 2f, lSize, lSize);
                BBPointF lLogoCenter = new BBPointF(lLogoBox.X + lLogoBox.Width / 2, lLogoBox.Y + lLogoBox.Height / 2);
                pPCB.MoveTo(lLogoBox.X, lLogoBox.Y + lSize);
                pPCB.LineTo(lLogoBox.X + lRectSize, lLogoBox.Y + lSize);
                pPCB.LineTo(lLogoBox.X + lRectSize, lLogoBox.Y + lRectSize);
                pPCB.LineTo(lLogoBox.X + 5 * lRectSize, lLogoBox.Y + lRectSize);
                pPCB.LineTo(lLogoBox.X + 5 * lRectSize, lLogoBox.Y + 5 * lRectSize);
                pPCB.LineTo(lLogoBox.X + 2 * lRectSize, lLogoBox.Y + 5 * lRectSize);
                pPCB.LineTo(lLogoBox.X + 2 * lRectSize, lLogoBox.Y + lSize);
                pPCB.LineTo(lLogoBox.X + lSize, lLogoBox.Y + lSize);
                pPCB.LineTo(lLogoBox.X + lSize, lLogoBox.Y);
                pPCB.LineTo(lLogoBox.X, lLogoBox.Y);
                pPCB.ClosePath();
                pPCB.Fill();

                // The centre square has side 2 * lRectSize and is centred on the logo box; with
                // lRectSize 9 it is 18 x 18.
                pPCB.Rectangle(lLogoCenter.X - lRectSize, lLogoCenter.Y - lRectSize, lRectSize * 2, lRectSize * 2);
                pPCB.Fill();
            }

            // A graphic area is laid out whenever the graphic is not None, even if a File
            // graphic's file then proves absent; in that case the area stays blank.
            bool lDrawingGraphic = m_eGraphic != SignatureGraphicEnu.None;
            bool lDrawingText = HasTextShown;

            BBRectangleF lTEXT = pBBox;
            float lWidth = pBBox.Width, lHeight = pBBox.Height;

            // The inner box is the full box inset by lBorder on each side; for example, 120 x 60
            // with border 2 gives x 2, y 2, size 116 x 56.
            lTEXT = new BBRectangleF(lPoint.X - lWidth / 2f + lBorder, lPoint.Y - lHeight / 2f + lBorder, lWidth - lBorder * 2, lHeight - lBorder * 2);

            BBRectangleF lGraphicRect = BBRectangleF.Empty, lTextRect = BBRectangleF.Empty;
            // With both a graphic and text, the inner box is shared according to GraphicPosition.
            // With only one of them, that one gets the whole inner box; with neither, both
            // rectangles stay empty.
            if (lDrawingGraphic)
            {
                if (lDrawingText)
                {
                    switch (m_eGraphicPosition)
                    {
                        case SignatureGraphicPositionEnu.Left:
                            lGraphicRect = new BBRectangleF(lTEXT.X, lTEXT.Y, lTEXT.Width / 2f, lTEXT.Height);
                            lTextRect = new BBRectangleF(lTEXT.X + lTEXT.Width / 2f, lTEXT.Y, lTEXT.Width / 2f, lTEXT.Height);
                            break;
                        case SignatureGraphicPositionEnu.Right:
                            lGraphicRect = new BBRectangleF(lTEXT.X + lTEXT.Width / 2f, lTEXT.Y, lTEXT.Width / 2f, lTEXT.Height);
                            lTextRect = new BBRectangleF(lTEXT.X, lTEXT.Y, lTEXT.Width / 2f, lTEXT.Height);
                            break;
                        case SignatureGraphicPositionEnu.Background:
                            lGraphicRect = lTEXT;
                            lTextRect = lTEXT;
                            break;
                    }
                }
                else
                    lGraphicRect = lTEXT;
            }
            else if (lDrawingText)
                lTextRect = lTEXT;

            #region BuilderFormObject

            // Font state is shared between the graphic and text sections: a font embedded for the
            // name graphic can be reused for the text lines.
            AFontItem lFontForm = null;
            PDFFontItem lFormFont = null;
            string lResourceName = null;
            float lTextOffset = 0.0f;
            BBColor lColor = BBColor.Black;
            // A widget's own text colour is used for both the name graphic and the text lines.
            if (pWidget != null)
                lColor = pWidget.TextColor;

            if (lDrawingGraphic)
            {
                try
                {
                    // lFile is only used to check the File graphic's existence and extension; the
                    // Name branch does not read it.
                    IFileSource lFile = String.IsNullOrEmpty(m_sGraphicFile) ? null : Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.CreateFileSourceFactory().Create(m_sGraphicFile, false);
                    // The name graphic is the stored Name value, or the Name label in angle
                    // brackets when no value was set. It is drawn on one line, as large as the
                    // graphic rectangle allows.
                    if (m_eGraphic == SignatureGraphicEnu.Name)
                    {
                        lFontForm = PDFFactory.Worker.GetFontCache().Standard14Fonts["Helvetica"];

                        string lStr;
                        if (!m_oTextValues.TryGetValue(SignatureTextItemEnu.Name, out lStr))
                            lStr = string.Format("<{0}>", Properties.Resources.StrName);

                        AFontItem lReplacementFont = null;

                        // Embed the needed characters
                        HashSet<char> lNeededChars = new HashSet<char>();
                        foreach (char lChar in lStr)
                        {
                            if (lNeededChars.Contains(lChar))
                                continue;
                            lNeededChars.Add(lChar);
                            AFontItem lIterFontItem;
                            // Only the first better font reported for any character is kept; later
                            // characters do not change it. With a replacement font, only the
                            // distinct characters of the string are embedded; otherwise the whole
                            // standard font is.
                            if (lReplacementFont == null && PDFFactory.Worker.GetFontCache().TryFindBetterFont(lFontForm, lChar, out lIterFontItem))
                                lReplacementFont = lIterFontItem;
                        }
                        if (lReplacementFont != null)
                        {
                            lFormFont = pFormObject.EmbedFont(lReplacementFont, lNeededChars);
                            lResourceName = lFormFont.ResourceName;
                        }
                        else
                        {
                            lFormFont = pFormObject.EmbedFont(lFontForm); // Embed the entire font since we don't know what it is
                            lResourceName = lFormFont.ResourceName;
                        }

                        // Render the text
                        if (!String.IsNullOrEmpty(lStr))
                        {
                            // The width is measured at font size 1, so the ratio below is directly
                            // the font size that fills the width. Example: a 100 x 40 rectangle
                            // and a width of 5 give min((100 - 4.5) / 5, 40 - 4.5) = min(19.1,
                            // 35.5) = 19.1.
                            float lTextWidth = GetStringWidth(lFormFont, 1, lStr);
                            float lPadding = 2.25f;
                            float lTextScaleXY = (lGraphicRect.Width - lPadding * 2) / lTextWidth;
                            float lTextScaleY = lGraphicRect.Height - lPadding * 2;
                            float lMinScale = Math.Min(lTextScaleXY, lTextScaleY);
                            // The block height allows 1.15 times the font size for the line, plus
                            // padding above and below. The block is then centred in the graphic
                            // rectangle both ways.
                            float lOutputHeight = lMinScale * 1.15f + 2 * lPadding;
                            lTextWidth *= lMinScale;

                            BBRectangleF lPaddedRect = new BBRectangleF(lGraphicRect.X + (lGraphicRect.Width - lTextWidth) / 2, lGraphicRect.Y + (lGraphicRect.Height - lOutputHeight) / 2
                                                                  , lTextWidth, lOutputHeight);

                            pPCB.SetFillRGB(lColor);
                            pPCB.BeginText();
                            pPCB.SetTextFont(lResourceName, lMinScale);
                            // The baseline sits one font size, plus the padding, below the top of
                            // the centred block.
                            float lTranslateX = lPaddedRect.X, lTranslateY = lPaddedRect.Y + lPaddedRect.Height - lPadding - lMinScale;
                            pPCB.TextStartLine(lTranslateX, lTranslateY);
                            pPCB.TextShow(lFormFont.EncodeStringForContentStream(lStr));
                            pPCB.EndText();
                        }
                    }
                    else if (lFile != null && lFile.FileExists()) // Load the file up
                    {
                        // Branch on the lower-cased extension: .pdf and .brx are drawn as vector
                        // forms made from their first page, and anything else is loaded as a
                        // bitmap.
                        switch (lFile.GetFileExtension().ToLower())
                        {
                            case ".pdf":
                                {
                                    #region .pdf

                                    Document lTempDoc;
                                    // The file is opened in its own Documents collection and
                                    // closed after its page has been copied into pDoc.
                                    Documents lDocs = new Documents(null);
                                    Documents.DocumentOpenResultEnu lResult;
                                    lTempDoc = lDocs.Open(m_sGraphicFile, out lResult);
                                    if (lResult == Documents.DocumentOpenResultEnu.Success)
                                    {
                                        Page lStampPage = lTempDoc.DocCatalog.Pages[0];
                                        float lFormWidth = lStampPage.Width;
                                        float lFormHeight = lStampPage.Height;
                                        // Annotations are loaded and, when present, flattened into
                                        // the page content, so they appear in the copied form.
                                        lStampPage.Annotations.Load(false);

                                        if (lStampPage.Annotations.Count > 0)
                                            lStampPage.FlattenMarkups(new FlattenMarkupOptions(lDocs, false), true, -1, false, null);

                                        // PageToForm copies page 0 of the temporary document into
                                        // pDoc as a form XObject, which is then registered in
                                        // pFormObject under the name Form.
                                        FormObject lForm = pDoc.DocCatalog.PageToForm(lTempDoc, 0, BBRectangleF.Empty, null, pProgressID, true);

                                        pFormObject.SetResourcePtr("XObject", "Form", lForm.PDFXRefPtr);

                                        pPCB.Push();

                                        // The page is fitted uniformly and centred. Example: a 600
                                        // x 300 page in a 100 x 100 rectangle gives scale
                                        // min(0.167, 0.333) = 0.167, a 100 x 50 area, and a
                                        // vertical offset of 25.
                                        float lScaleX = lGraphicRect.Width / lFormWidth;
                                        float lScaleY = lGraphicRect.Height / lFormHeight;
                                        float lScale = Math.Min(lScaleX, lScaleY);

                                        lFormWidth *= lScale;
                                        lFormHeight *= lScale;

                                        BBRectangleF lErrorBox = new BBRectangleF(lGraphicRect.X + (lGraphicRect.Width - lFormWidth) / 2, lGraphicRect.Y + (lGraphicRect.Height - lFormHeight) / 2, lFormWidth, lFormHeight);

                                        // The transform translates, then scales. It sits between
                                        // Push and Pop, so it applies only to this one Do.
                                        BBMatrix lMatrix = BBMatrix.Identity;
                                        lMatrix.Translate(lErrorBox.Left, lErrorBox.Top);
                                        lMatrix.Scale(lScale, lScale);
                                        pPCB.TransformMatrix(lMatrix);
                                        pPCB.Do("Form");
                                        pPCB.Pop();

                                        lDocs.Close(lTempDoc, false, false, false);
                                    }
                                    break;

                                    #endregion
                                }
                            case ".brx":
                                {
                                    #region .brx

                                    // A stamp is opened with the signed document's file name, its
                                    // folder path (empty for a remote document), the user name,
                                    // and the document's info entries (an empty dictionary when
                                    // there are none).
                                    string lsFileName = pDoc.IsRemote ? pDoc.RemoteDocument.RemoteFileName : Path.GetFileName(pDoc.FileName);
                                    string lsFilePath = pDoc.IsRemote ? "" : pDoc.FileSource.GetFullPath();

                                    // Load Stamp PDF
                                    using (StampWrapper lWrapper = new StampWrapper(m_sGraphicFile)) // Don't care which image type
                                    {
                                        Documents.DocumentOpenResultEnu lDocumentResult;
                                        if (lWrapper.Open(lsFileName, lsFilePath, APreferences.Keg.UserName, pDoc.DocumentInfo != null ? pDoc.DocumentInfo.GetBuiltAllInInfo() : new Dictionary<string, string>(), out lDocumentResult))
                                        {
                                            _ = lWrapper.StampWidth;
                                            _ = lWrapper.StampHeight;

                                            // From here the stamp's first page is handled like a
                                            // PDF graphic: flattened if it has annotations, copied
                                            // into pDoc as the form Form, and fitted centred in
                                            // the graphic rectangle.
                                            Document lTempDoc = lWrapper.Document;
                                            Page lStampPage = lTempDoc.DocCatalog.Pages[0];

                                            float lPgWidth = lStampPage.Width, lPgHeight = lStampPage.Height; // page size for the toolset

                                            lStampPage.Annotations.Load(false);

                                            if (lStampPage.Annotations.Count > 0)
                                                lStampPage.FlattenMarkups(new FlattenMarkupOptions(lWrapper.Documents, false), true, -1, false, null);

                                            FormObject lForm = pDoc.DocCatalog.PageToForm(lTempDoc, 0, BBRectangleF.Empty, null, pProgressID, true);
                                            pFormObject.SetResourcePtr("XObject", "Form", lForm.PDFXRefPtr);

                                            pPCB.Push();

                                            float lScaleX = lGraphicRect.Width / lPgWidth;
                                            float lScaleY = lGraphicRect.Height / lPgHeight;
                                            float lScale = Math.Min(lScaleX, lScaleY);

                                            lPgWidth *= lScale;
                                            lPgHeight *= lScale;

                                            BBRectangleF lErrorBox = new BBRectangleF(lGraphicRect.X + (lGraphicRect.Width - lPgWidth) / 2, lGraphicRect.Y + (lGraphicRect.Height - lPgHeight) / 2, lPgWidth, lPgHeight);

                                            BBMatrix lMatrix = BBMatrix.Identity;
                                            lMatrix.Translate(lErrorBox.Left, lErrorBox.Top);
                                            lMatrix.Scale(lScale, lScale);
                                            pPCB.TransformMatrix(lMatrix);

                                            pPCB.Do("Form");

                                            pPCB.Pop();
                                        }

                                        break;
                                    }

                                    #endregion
                                }
                            default:
                                {
                                    // Image
                                    PDFBitmapGDI lBitmap = new PDFBitmapGDI(System.Drawing.Image.FromFile(m_sGraphicFile) as System.Drawing.Bitmap);
                                    if (lBitmap != null)
                                    {
                                        float lImageWidth = lBitmap.Width;
                                        float lImageHeight = lBitmap.Height;
                                        float lScaleX = lGraphicRect.Width / lImageWidth;
                                        float lScaleY = lGraphicRect.Height / lImageHeight;
                                        // The image is fitted uniformly and centred, the same as
                                        // the PDF case; for example, 400 x 200 pixels in a 100 x
                                        // 100 rectangle give scale 0.25 and a 100 x 50 area.
                                        float lScale = Math.Min(lScaleX, lScaleY);

                                        lImageWidth *= lScale;
                                        lImageHeight *= lScale;

                                        BBRectangleF lErrorBox = new BBRectangleF(lGraphicRect.X + (lGraphicRect.Width - lImageWidth) / 2, lGraphicRect.Y + (lGraphicRect.Height - lImageHeight) / 2, lImageWidth, lImageHeight);

                                        // The bitmap is added to pDoc as an image XObject, under a
                                        // name made unique within pFormObject's resources.
                                        pFormObject.AddProcsetItem("ImageC");
                                        string lImageResName = pFormObject.GenerateUniqueResourceName("XObject", "Image");
                                        pDoc.AddImage(pFormObject, lBitmap.GetPDFBitmap(), lImageResName, ImageTypeEnum.Bitmap);

                                        pPCB.Push();
                                        pPCB.Push();
                                        // An image XObject fills the unit square, so the matrix
                                        // scales by the fitted width and height themselves rather
                                        // than by a ratio.
                                        BBMatrix lMatrix = BBMatrix.Identity;
                                        lMatrix.Translate(lErrorBox.Left, lErrorBox.Top);
                                        lMatrix.Scale(lErrorBox.Width, lErrorBox.Height);
                                        pPCB.TransformMatrix(lMatrix);
                                        pPCB.Do(lImageResName);
                                        pPCB.Pop();
                                        pPCB.Pop();
                                    }
                                    break;
                                }
                        }
                    }
                }
                catch (Exception pEx)
                {
                    // Any failure while drawing the graphic is reported and dropped; the logo
                    // already drawn stays, and the text is still drawn.
                    PDFUtil.Report.Err(pEx);
                }
            }

            if (lDrawingText)
            {
                // Create the text lines we need based off alignment and whatnot
                List<string> lLines = new List<string>();
                // Builds one line per shown item, in drawing order. In preview each line is the
                // item's label in angle brackets, prefixed by BuildValue when Labels is on.
                // Otherwise a line is the stored value with its prefix, nothing for a null or
                // empty value, or the bare enum name when no value exists.
                foreach (SignatureAppearanceTextItem lItem in m_oTextItems)
                    if (lItem.Show)
                    {
                        string lText;
                        if (pPreview)
                        {
                            switch (lItem.Item)
                            {
                                case SignatureTextItemEnu.ContactInfo:
                                    lLines.Add(lItem.BuildValue(m_bLabels, "<" + Properties.Resources.StrContactInfo + ">")); break;
                                case SignatureTextItemEnu.Date:
                                    lLines.Add(lItem.BuildValue(m_bLabels, "<" + Properties.Resources.StrDate + ">")); break;
                                case SignatureTextItemEnu.DistinguishedName:
                                    lLines.Add(lItem.BuildValue(m_bLabels, "<" + Properties.Resources.StrDistinguishedName + ">")); break;
                                case SignatureTextItemEnu.Location:
                                    lLines.Add(lItem.BuildValue(m_bLabels, "<" + Properties.Resources.StrLocation + ">")); break;
                                case SignatureTextItemEnu.Name:
                                    lLines.Add(lItem.BuildValue(m_bLabels, "<" + Properties.Resources.StrName + ">")); break;
                                case SignatureTextItemEnu.Reason:
                                    lLines.Add(lItem.BuildValue(m_bLabels, "<" + Properties.Resources.StrReason + ">")); break;
                            }
                        }
                        else if (m_oTextValues.TryGetValue(lItem.Item, out lText))
                        {
                            if (!String.IsNullOrEmpty(lText))
                                lLines.Add(lItem.BuildValue(m_bLabels, lText));
                        }
                        else
                            lLines.Add(lItem.Item.ToString());
                    }

                // With no lines, for example when every shown value is empty, no text operators
                // are written.
                if (lLines.Count > 0)
                {
                    pPCB.SetFillRGB(lColor);

                    // One font is used for every line: the font chosen for the name graphic,
                    // otherwise the standard Helvetica.
                    AFontItem lFont = lFontForm ?? PDFFactory.Worker.GetFontCache().Standard14Fonts["Helvetica"];

                    AFontItem lNewFontItem = null;

                    // Embed the needed characters
                    HashSet<char> lNeededChars = new HashSet<char>();
                    foreach (string lLine in lLines)
                        foreach (char lChar in lLine)
                        {
                            if (lNeededChars.Contains(lChar))
                                continue;
                            lNeededChars.Add(lChar);
                            AFontItem lIterFont;
                            // As with the name, the first better font found for any character is
                            // embedded, as a subset of the distinct characters of all the lines.
                            if (lNewFontItem == null && PDFFactory.Worker.GetFontCache().TryFindBetterFont(lFont, lChar, out lIterFont))
                                lNewFontItem = lIterFont;
                        }
                    if (lNewFontItem != null)
                    {
                        lFormFont = pFormObject.EmbedFont(lNewFontItem, lNeededChars);
                        lResourceName = lFormFont.ResourceName;
                    }
                    else if (lFormFont == null || lResourceName == null)
                    {
                        lFormFont = pFormObject.EmbedFont(lFont); // Embed the entire font since we don't know what it is
                        lResourceName = lFormFont.ResourceName;
                    }

                    // Render the text
                    pPCB.BeginText();

                    {
                        float lRetFontSize;
                        List<string> lNewLines;
                        // WordWrap returns the font size to use and the lines after breaking. With
                        // AutoSize the size is derived from the rectangle; otherwise it is
                        // m_fFontSize.
                        WordWrap(lFormFont, m_fFontSize, m_bAutoSize, lTextRect.Width - lTextOffset * 2, lTextRect.Height - lTextOffset * 2, lLines, out lRetFontSize, out lNewLines);
                        lLines = lNewLines;
                        float lLineHeight = lRetFontSize;
                        // The line pitch is 1.15 times the font size. The switch places a block of
                        // this total height at the top, middle or bottom of lTextRect, and Left,
                        // Center and Right count as middle.
                        float lTotalHeight = lLines.Count * lLineHeight * 1.15f + 2 * lTextOffset;
                        bool lLeft = false, lCenter = false, lRight = false;
                        BBRectangleF lPaddedRect = lTextRect;

                        switch (m_eAlignment)
                        {
                            case SignatureTextAlignmentEnu.Left:
                                lPaddedRect = new BBRectangleF(lTextRect.X, lTextRect.Y + (lTextRect.Height - lTotalHeight) / 2f, lTextRect.Width, lTotalHeight);
                                lLeft = true;
                                break;
                            case SignatureTextAlignmentEnu.Center:
                                lPaddedRect = new BBRectangleF(lTextRect.X, lTextRect.Y + (lTextRect.Height - lTotalHeight) / 2f, lTextRect.Width, lTotalHeight);
                                lCenter = true;
                                break;
                            case SignatureTextAlignmentEnu.Right:
                                lPaddedRect = new BBRectangleF(lTextRect.X, lTextRect.Y + (lTextRect.Height - lTotalHeight) / 2f, lTextRect.Width, lTotalHeight);
                                lRight = true;
                                break;
                            case SignatureTextAlignmentEnu.TopLeft:
                                lPaddedRect = new BBRectangleF(lTextRect.X, lTextRect.Y + (lTextRect.Height - lTotalHeight), lTextRect.Width, lTotalHeight);
                                lLeft = true;
                                break;
                            case SignatureTextAlignmentEnu.TopCenter:
                                lPaddedRect = new BBRectangleF(lTextRect.X, lTextRect.Y + (lTextRect.Height - lTotalHeight), lTextRect.Width, lTotalHeight);
                                lCenter = true;
                                break;
                            case SignatureTextAlignmentEnu.TopRight:
                                lPaddedRect = new BBRectangleF(lTextRect.X, lTextRect.Y + (lTextRect.Height - lTotalHeight), lTextRect.Width, lTotalHeight);
                                lRight = true;
                                break;
                            case SignatureTextAlignmentEnu.BottomLeft:
                                lPaddedRect = new BBRectangleF(lTextRect.X, lTextRect.Y, lTextRect.Width, lTotalHeight);
                                lLeft = true;
                                break;
                            case SignatureTextAlignmentEnu.BottomCenter:
                                lPaddedRect = new BBRectangleF(lTextRect.X, lTextRect.Y, lTextRect.Width, lTotalHeight);
                                lCenter = true;
                                break;
                            case SignatureTextAlignmentEnu.BottomRight:
                                lPaddedRect = new BBRectangleF(lTextRect.X, lTextRect.Y, lTextRect.Width, lTotalHeight);
                                lRight = true;
                                break;
                        }

                        pPCB.SetTextFont(lResourceName, lLineHeight);
                        // The first baseline lies one line height below the top of the block.
                        // lTranslateX is the left edge, centre or right edge that the lines align
                        // to.
                        float lTranslateY = lPaddedRect.Y + lPaddedRect.Height - lTextOffset - lLineHeight, lTranslateX = 0;
                        if (lLeft)
                            lTranslateX = lPaddedRect.X + lTextOffset;
                        else if (lCenter)
                            lTranslateX = lPaddedRect.X + lPaddedRect.Width / 2;
                        else if (lRight)
                            lTranslateX = lPaddedRect.X + lPaddedRect.Width - lTextOffset;
                        bool lFirstLine = true;
                        float lRealX = 0;
                        // Text positioning is relative after the first line: each TextStartLine
                        // moves from the previous line's start, so lRealX tracks the absolute
                        // start and each move is the difference. Example, centred on x 50: a
                        // 40-wide first line starts at 30, and a 20-wide second line needs 40, so
                        // it moves by 50 - 10 - 30 = 10 and lRealX becomes 40.
                        foreach (string lLine in lLines)
                        {
                            float lLineWidth = GetStringWidth(lFormFont, lLineHeight, lLine);
                            float lValue = 0f;

                            if (lFirstLine)
                            {
                                if (lLeft)
                                    lRealX = lTranslateX;
                                else if (lCenter)
                                    lRealX = lTranslateX - lLineWidth / 2;
                                else if (lRight)
                                    lRealX = lTranslateX - lLineWidth;
                                pPCB.TextStartLine(lRealX, lTranslateY);
                                lFirstLine = false;
                            }
                            else
                            {
                                // Left-aligned lines share the same start x, so their move is only
                                // downward, by one line pitch.
                                if (lLeft)
                                    lValue = 0;
                                else if (lCenter)
                                    lValue = lTranslateX - lLineWidth / 2 - lRealX;
                                else if (lRight)
                                    lValue = lTranslateX - lLineWidth - lRealX;
                                pPCB.TextStartLine(lValue, -lLineHeight * 1.15f);
                                lRealX += lValue;
                            }

                            pPCB.TextShow(lFormFont.EncodeStringForContentStream(lLine));
                        }

                        pPCB.EndText();
                    }
                }
            }

            #endregion

            return pBBox;
        }

        /// <summary>
        /// Breaks each input line at spaces so that it fits pWidth. With pAutoFontSize it searches
        /// for a line count and font size that also fit pHeight. Without it the font size stays
        /// fixed, words too long for a line are split by character, and the height is not checked.
        /// </summary>
        private void WordWrap(PDFFontItem pFont, float pFontSize, bool pAutoFontSize, float pWidth, float pHeight, List<string> pLines, out float pRetFontSize, out List<string> pNewLines)
        {
            pRetFontSize = pFontSize;

            #region AutoFontSize

            if (pAutoFontSize)
            {
                float lAvgCharWidth = 0;
                int lTotalCharCount = 0;

                foreach (string lString in pLines)
                    for (int i = 0; i < lString.Length; i++)
                    {
                        char lChar = lString[i];
                        lAvgCharWidth += pFont.GetWidth(lChar);
                        lTotalCharCount++;
                    }
                // This gives the average width per character at font size 1, across all the lines.
                lAvgCharWidth /= lTotalCharCount;

                int lPageMultiplier = 0;
                while (true)
                {
                    // Estimated line count: the square root of height/width times the total text
                    // width at size 1, truncated, plus lPageMultiplier - 1, and never fewer than
                    // the number of input lines. Example: height 50, width 100 and 200 characters
                    // averaging 0.5 give sqrt(0.5 * 200 * 0.5) = 7.07, so 7 - 1 = 6 lines on the
                    // first pass.
                    int lSize = (int)Math.Sqrt((double)(pHeight / pWidth * lTotalCharCount / (1f / lAvgCharWidth))) + lPageMultiplier - 1;
                    if (lSize < pLines.Count)
                        lSize = pLines.Count;

                    pNewLines = new List<string>();
                    // This font size makes lSize lines at 1.15 pitch exactly fill the height; for
                    // example, 50 / (6 * 1.15) = 7.25.
                    pRetFontSize = pHeight / (lSize * 1.15f);
                    bool lIllegalHeightResult = false;

                    foreach (string lLine in pLines)
                    {
                        float lLineWidth = 0;
                        List<string> lTokenLines = TokenizeString(lLine);
                        StringBuilder lSubString = new StringBuilder();

                        for (int j = 0; j < lTokenLines.Count; j++)
                        {
                            string lTokenStr = lTokenLines[j];
                            float lTokenWidth = GetStringWidth(pFont, pRetFontSize, lTokenStr);

                            // A token that does not fit starts a new wrapped line; if even that
                            // token alone is wider than pWidth, this size is rejected.
                            if (lLineWidth + lTokenWidth > pWidth)
                            {
                                if (lSubString.Length > 0)
                                    pNewLines.Add(lSubString.ToString());
                                lSubString.Length = 0;
                                lSubString.Append(lTokenStr);
                                lLineWidth = lTokenWidth;

                                if (lLineWidth <= pWidth)
                                    continue;

                                lIllegalHeightResult = true;
                                break;
                            }
                            else
                            {
                                lLineWidth += lTokenWidth;
                                lSubString.Append(lTokenStr);
                            }
                        }

                        if (lIllegalHeightResult)
                            break;
                        if (lSubString.Length > 0)
                        {
                            if (lLineWidth > pWidth)
                            {
                                lIllegalHeightResult = true;
                                break;
                            }
                            pNewLines.Add(lSubString.ToString());
                        }
                    }

                    // A pass is accepted once every token fits and the wrapped lines number no
                    // more than lSize. Otherwise one more line is allowed, which lowers the font
                    // size, and the pass repeats.
                    if (lIllegalHeightResult == false && pNewLines.Count <= lSize)
                        break;

                    lPageMultiplier++;
                }
            }

            #endregion
            #region NoBlockWordWrap

            else
            {
                // In fixed-size mode the wrapped lines simply grow in number; nothing here
                // compares them with pHeight.
                pNewLines = new List<string>();

                for (int i = 0; i < pLines.Count; i++)
                {
                    string lLine = pLines[i];
                    float lLineWidth = 0;
                    StringBuilder lSubString = new StringBuilder();
                    List<string> lTokenLines = TokenizeString(lLine);

                    for (int j = 0; j < lTokenLines.Count; j++)
                    {
                        string lTokenStr = lTokenLines[j];
                        float lTokenWidth = GetStringWidth(pFont, pFontSize, lTokenStr);

                        if (lLineWidth + lTokenWidth > pWidth)
                        {
                            if (lSubString.Length > 0)
                                pNewLines.Add(lSubString.ToString());

                            lSubString.Length = 0;
                            lLineWidth = 0;
                            bool lBreak = false;

                            // A single token wider than pWidth is cut before the first character
                            // that would overflow. The part before goes out as its own line, the
                            // rest replaces the token, and j-- retries it, so a long word is
                            // spread over as many lines as it needs.
                            if (lTokenWidth > pWidth)
                            {
                                for (int k = 0; k < lTokenStr.Length; k++)
                                {
                                    char lChar = lTokenStr[k];
                                    float lCharWidth = pFont.GetWidth(lChar) * pFontSize;
                                    if (lLineWidth + lCharWidth > pWidth)
                                    {
                                        // Trim drops the trailing space that TokenizeString keeps
                                        // on the token.
                                        string lTokenLine = lTokenStr.Substring(0, k).Trim();
                                        string lNextLine = lTokenStr.Substring(k).Trim();
                                        pNewLines.Add(lTokenLine);
                                        lTokenLines[j] = lNextLine;
                                        j--;
                                        lBreak = true;
                                        lLineWidth = 0;
                                        break;
                                    }
                                    else
                                    {
                                        lLineWidth += lCharWidth;
                                    }
                                }

                                if (lBreak)
                                    continue;
                            }
                            else
                            {
                                // A token that fits on its own starts the new wrapped line.
                                lSubString.Append(lTokenStr);
                                lLineWidth += lTokenWidth;
                            }
                        }
                        else
                        {
                            lSubString.Append(lTokenStr);
                            lLineWidth += lTokenWidth;
                        }
                    }

                    // Whatever remains of each input line is always emitted, so separate input
                    // lines are never merged into one.
                    if (lSubString.Length > 0)
                        pNewLines.Add(lSubString.ToString());
                }
            }

            #endregion
        }

        // Split based off spaces
        private List<string> TokenizeString(string pLine)
        {
            // Each space stays at the end of the token before it, so widths include it and joining
            // the tokens gives the line back. For example, "a bc d" gives "a ", "bc " and "d", and
            // two spaces in a row yield a token that is a single space.
            List<string> lReturnList = new List<string>();
            StringBuilder lBuilder = new StringBuilder();

            foreach (char lChar in pLine)
            {
                if (lChar == ' ')
                {
                    lBuilder.Append(lChar);
                    lReturnList.Add(lBuilder.ToString());
                    lBuilder.Length = 0;
                }
                else
                    lBuilder.Append(lChar);
            }

            if (lBuilder.Length > 0)
                lReturnList.Add(lBuilder.ToString());

            return lReturnList;
        }

        /// <summary>
        /// Sums the per-character widths scaled by pFontSize, with no kerning; GetWidth is per unit
        /// of font size, as the scaling here shows.
        /// </summary>
        private float GetStringWidth(PDFFontItem pFont, float pFontSize, string pLine)
        {
            float lWidth = 0;
            
            for (int j = 0; j < pLine.Length; j++)
            {
                char lChar = pLine[j];
                float lCharWidth = pFont.GetWidth(lChar) * pFontSize;
                
                lWidth += lCharWidth;
            }

            return lWidth;
        }
        #endregion

        /// <summary>
        /// One text-line setting: which value it shows and whether it is shown. It keeps its owning
        /// appearance so Show can clear the owner's PreviewValid, and so MoveUp and MoveDown can
        /// reorder it in the owner's list.
        /// </summary>
        public class SignatureAppearanceTextItem
        {
            private SignatureAppearance m_oAppearance;
            private SignatureTextItemEnu m_eItem;
            private bool m_bShow;


            /// <summary>
            /// Internal, so items are only created by an appearance, which adds them to its own
            /// list.
            /// </summary>
            internal SignatureAppearanceTextItem(SignatureAppearance pAppearance, SignatureTextItemEnu pItem, bool pShow)
            {
                m_oAppearance = pAppearance;
                m_eItem = pItem;
                m_bShow = pShow;
            }

            public SignatureTextItemEnu Item
            {
                get { return m_eItem; }
            }

            public bool Show
            {
                set { if (m_bShow != value) { m_bShow = value; m_oAppearance.PreviewValid = false; } }
                get { return m_bShow; }
            }

            /// <summary>
            /// With labels off the value is returned unchanged. Name is prefixed with the
            /// digitally-signed-by text and a space; every other item with its label and a colon.
            /// Example with labels: a Reason value comes out as the Reason label, then ": ", then
            /// the value.
            /// </summary>
            public string BuildValue(bool pShowLabels, string pValue)
            {
                if (!pShowLabels)
                    return pValue;
                StringBuilder lBuilder = new StringBuilder();

                switch (m_eItem)
                {
                    case SignatureTextItemEnu.ContactInfo:
                        lBuilder.Append(Properties.Resources.StrContactInfo + ": "); break;
                    case SignatureTextItemEnu.Date:
                        lBuilder.Append(Properties.Resources.StrDate + ": "); break;
                    case SignatureTextItemEnu.DistinguishedName:
                        lBuilder.Append(Properties.Resources.StrDN + ": "); break;
                    case SignatureTextItemEnu.Location:
                        lBuilder.Append(Properties.Resources.StrLocation + ": "); break;
                    case SignatureTextItemEnu.Name:
                        lBuilder.Append(Properties.Resources.StrDigitallySignedBy + " "); break;
                    case SignatureTextItemEnu.Reason:
                        lBuilder.Append(Properties.Resources.StrReason + ": "); break;
                }
                lBuilder.Append(pValue);
                return lBuilder.ToString();
            }

            public bool MoveUp()
            {
                return m_oAppearance.MoveUp(this);
            }

            public bool MoveDown()
            {
                return m_oAppearance.MoveDown(this);
            }

            /// <summary>
            /// Label shown for the item in lists. DistinguishedName uses the full label here, while
            /// BuildValue uses the short StrDN.
            /// </summary>
            public override string ToString()
            {
                switch (m_eItem)
                {
                    case SignatureTextItemEnu.ContactInfo:
                        return Properties.Resources.StrContactInfo;
                    case SignatureTextItemEnu.Date:
                        return Properties.Resources.StrDate;
                    case SignatureTextItemEnu.DistinguishedName:
                        return Properties.Resources.StrDistinguishedName;
                    case SignatureTextItemEnu.Location:
                        return Properties.Resources.StrLocation;
                    case SignatureTextItemEnu.Name:
                        return Properties.Resources.StrName;
                    case SignatureTextItemEnu.Reason:
                        return Properties.Resources.StrReason;
                }
                return Properties.Resources.StrName;
            }
        }
    }
}
