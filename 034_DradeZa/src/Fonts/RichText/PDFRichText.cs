using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Text;
using DradeZa.Dependencies;
using DradeZa.Fonts.Cache;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.Type0;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Elements;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics;
using DradeZa.PDFTypes;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;

namespace DradeZa.Fonts.RichText {
    /// <summary>
    /// Provides rich text functionality with a simple and logical API
    /// </summary>
    public class PDFRichText : IEnumerable<RTChar>, DynamicTextTranslater.IStringTranslatable {
        /// <summary>
        /// Represents the space left out on each side of annotation's text when the user presses the TAB
        /// key and edits the annotation's text.  The value is in text (not device) coordinates.
        /// </summary>
        public const float TEXT_BORDER_FREE_TEXT = 5f;
        /// <summary>
        /// Represents the space left out on each side of annotation's text when the user presses the TAB
        /// key and edits the annotation's text.  The value is in text (not device) coordinates.
        /// </summary>
        public const float TEXT_BORDER_LEADERLINE = 0f; // we don't want to leave a border for callout text to
                                                   // fit on only one line. To do that, this can be 2*TEXT_BORDER
        /// <summary>
        /// Represents the space left out on each side of annotation's text when the user presses the TAB
        /// key and edits the annotation's text.  The value is in text (not device) coordinates.
        /// </summary>
        public const float TEXT_BORDER_EDITOR = 2f;


        /// <summary>
        /// The event is fired when any changes are made to the PDF RichText
        /// </summary>
        /// <param name="pArgs"></param>
        public delegate void HandlerTextChange(TextChangeArgs pArgs);

        /// <summary>
        /// The event is fired when style item is added/re-entered in the same location
        /// </summary>
        /// <param name="pStyleItem"></param>
        public delegate void RichTextStyleHandler(RichTextStyleItem pStyleItem);

        /// <summary>
        /// Where a text change originated from
        /// </summary>
        public enum TextChangeSourceEnu {
            User,
            TSF
        }

        /// <summary>
        /// Describes a change made to the text
        /// </summary>
        public class TextChangeArgs {
            internal TextChangeArgs(TextChangeSourceEnu pSource, int pStart, int pEnd, int pOldEnd) {
                Source = pSource;
                Start = pStart;
                End = pEnd;
                OldEnd = pOldEnd;
            }

            public TextChangeSourceEnu Source { get; }

            public int Start { get; }

            public int End { get; }

            public int OldEnd { get; }

            public override bool Equals(object obj) {
                if (obj == null) {
                    return false;
                }
                if (ReferenceEquals(this, obj)) {
                    return true;
                }
                if (obj.GetType() != GetType()) {
                    return false;
                }
                return Equals((TextChangeArgs)obj);
            }

            protected bool Equals(TextChangeArgs other) {
                return Source == other.Source && Start == other.Start && End == other.End && OldEnd == other.OldEnd;
            }

            public override int GetHashCode() {
                // Combines all four fields with the usual 397 multiplier, matching the fields
                // Equals compares.
                return (((int)Source * 397 ^ Start) * 397 ^ End) * 397 ^ OldEnd;
            }

            /// <summary>
            /// A shared "refresh everything" marker, used when style changes affect the layout as a
            /// whole.
            /// </summary>
            public static TextChangeArgs RefreshAllArgs = new TextChangeArgs(TextChangeSourceEnu.User, 0, 0, 0);
        }

        #region shorthand element tag names

        // for using with <element>
        /// <summary>
        /// The body element
        /// </summary>
        public const string ELEMENT_BODY = "body";
        /// <summary>
        /// The paragraph element
        /// </summary>
        public const string ELEMENT_PARAGRAPH = "p";
        /// <summary>
        /// The italic element
        /// </summary>
        public const string ELEMENT_ITALIC = "i";
        /// <summary>
        /// The bold element
        /// </summary>
        public const string ELEMENT_BOLD = "b";
        /// <summary>
        /// The span element
        /// </summary>
        public const string ELEMENT_SPAN = "span";

        // for using with <element attributename="attributevalue">
        /// <summary>
        /// The style attribute
        /// </summary>
        public const string ATTRIBUTE_STYLE = "style";
        #endregion

        #region style shorthand
        // select style directives
        /// <summary>
        /// The text alignment directive
        /// </summary>
        public const string STYLE_TEXT_ALIGN = "text-align";
		/// <summary>
		/// The maximum number of characters that can be entered. Only used with combed fields.
		/// </summary>
		public const string STYLE_TAB_COUNT = "xfa-tab-count";
        /// <summary>
        /// The text vertical alignment directive
        /// </summary>
        public const string STYLE_TEXT_VALIGN = "text-valign";
        /// <summary>
        /// The line height directive
        /// </summary>
        public const string STYLE_LINE_HEIGHT = "line-height";
        /// <summary>
        /// The vertical alignment directive
        /// </summary>
        public const string STYLE_VERTICAL_ALIGN = "vertical-align";
        /// <summary>
        /// The font size directive
        /// </summary>
        public const string STYLE_FONT_SIZE = "font-size";
        /// <summary>
        /// The font style directive
        /// </summary>
        public const string STYLE_FONT_STYLE = "font-style";
        /// <summary>
        /// The font weight directive
        /// </summary>
        public const string STYLE_FONT_WEIGHT = "font-weight";
        /// <summary>
        /// The font family directive
        /// </summary>
        public const string STYLE_FONT_FAMILY = "font-family";
        /// <summary>
        /// The font directive
        /// </summary>
        public const string STYLE_FONT_FONT = "font";
        /// <summary>
        /// The color directive
        /// </summary>
        public const string STYLE_COLOR = "color";
        /// <summary>
        /// The text decoration directive
        /// </summary>
        public const string STYLE_TEXT_DECORATION = "text-decoration";
        /// <summary>
        /// The text indent directive
        /// </summary>
        public const string STYLE_TEXT_INDENT = "text-indent";
        /// <summary>
        /// The font stretch directive
        /// </summary>
        public const string STYLE_FONT_STRETCH = "font-stretch";
        /// <summary>
        /// The margin directive
        /// </summary>
        public const string STYLE_MARGIN = "margin";
        /// <summary>
        /// The margin-left directive
        /// </summary>
        public const string STYLE_MARGIN_LEFT = "margin-left";
        /// <summary>
        /// The margin-right directive
        /// </summary>
        public const string STYLE_MARGIN_RIGHT = "margin-right";
        /// <summary>
        /// The margin-top directive
        /// </summary>
        public const string STYLE_MARGIN_TOP = "margin-top";
        /// <summary>
        /// The margin-bottom directive
        /// </summary>
        public const string STYLE_MARGIN_BOTTOM = "margin-bottom";
        /// <summary>
        /// The tab-interval directive
        /// </summary>
        public const string STYLE_TAB_INTERVAL = "tab-interval";
        /// <summary>
        /// The tab-stops directive
        /// </summary>
        public const string STYLE_TAB_STOPS = "tab-stops";
        #endregion


        private IPDFRichTextHost m_oHost;

        private Dictionary<string, string> m_oDefaultStyles;
        private BodyElement m_oBody;
        private List<RTChar> m_oText;
        private List<AFontItem> m_oFontItems; // the fontItems, just so that the comparer can use this in hashing
        private bool m_bEmbedFonts;
        private bool m_bMultiline;
        private bool m_bSupportRichText;
        private int m_iMaxLength;
        private bool m_bAutoFontSize;
        private bool m_bDoNotScroll;
        private bool m_bComb;
        private bool m_bPassword;
        private bool m_bDoNotSpellCheck;

        public event Handler OnWordWrapRequired;
        public event HandlerTextChange OnTextChanged;
        public event RichTextStyleHandler OnStyleAdded;
        private TextChangeArgs m_oTextChangeArgs;

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="pHost">reference to entity that hosts this annot (annot or a formfield)</param>
        /// <param name="pXmlString">the well-formed string that has the XML content</param>
        /// <param name="pDefaultStyle">the default style
        /// which has to match the pStyleString param (in 1 format section, can define multiple styles). Ex:
        /// <code>font-size: 12pt; color:red;</code>
        /// implies that all characters will be red and 12pt
        /// unless over-ridden by a custom style in one of the xml elements
        /// </param>
        /// <param name="pEmbedFonts">set to true to have the fonts be embedded into the appearance stream</param>
        public PDFRichText(IPDFRichTextHost pHost, string pXmlString, string pDefaultStyle, bool pEmbedFonts) {
            this.m_oHost = pHost;
            this.m_bEmbedFonts = pEmbedFonts;

            this.m_bMultiline = true;
            this.m_bSupportRichText = true;
            this.m_iMaxLength = 0;
            this.m_bAutoFontSize = false;
            this.m_bDoNotScroll = false;
            this.m_bComb = false;
            this.m_bPassword = false;
            this.m_bDoNotSpellCheck = false;
            this.m_oDefaultStyles = new Dictionary<string, string>();
            this.m_oBody = null;
            this.m_oText = new List<RTChar>();
            this.m_oFontItems = new List<AFontItem>();

            LoadFonts();
            ParseStyles(this.m_oDefaultStyles, pDefaultStyle);
            Parse(pXmlString);

            // Set after parsing so that fonts resolved while loading are not forced to Helvetica.
            ForceHelvetica = false; // all new simple annots, that had their appearance generated, are STICTLY (forced) Helvetica for greatest compatibility

            m_oTextChangeArgs = null;
        }

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="pHost">reference to entity that hosts this annot (annot or a formfield)</param>
        /// <param name="pDefaultStyle">the default style
        /// which has to match the pStyleString param (in 1 format section, can define multiple styles). Ex:
        /// <code>font-size: 12pt; color:red;</code>
        /// implies that all characters will be red and 12pt
        /// unless over-ridden by a custom style in one of the xml elements
        /// </param>
        /// <param name="pEmbedFonts">set to true to have the fonts be embedded into the appearance stream</param>
        public PDFRichText(IPDFRichTextHost pHost, string pDefaultStyle, bool pEmbedFonts, bool pSupportRichText = true) {
            this.m_oHost = pHost;
            this.m_bEmbedFonts = pEmbedFonts;

            this.m_bMultiline = true;
            this.m_bSupportRichText = pSupportRichText;
            this.m_iMaxLength = 0;
            this.m_bAutoFontSize = false;
            this.m_bDoNotScroll = false;
            this.m_bComb = false;
            this.m_bPassword = false;
            this.m_oText = new List<RTChar>();
            this.m_oFontItems = new List<AFontItem>();

            LoadFonts();
            this.m_oDefaultStyles = new Dictionary<string, string>();
            ParseStyles(this.m_oDefaultStyles, pDefaultStyle);
            this.m_oBody = new BodyElement(this);
            m_oBody.TransferStylesWithoutInheritance(m_oDefaultStyles);
            // Plain-text mode starts with no paragraph element, since '\r' is then stored as an
            // ordinary character.
            if (this.m_bSupportRichText) {
                m_oBody.Add(new ParagraphElement(this, this.m_oBody));
            }
        }

        /// <summary>
        /// The copy is built by writing the source to XML and loading it back, so it shares no
        /// elements or RTChars with the source.
        /// </summary>
        private PDFRichText(PDFRichText pRichText) {
            this.m_oHost = pRichText.Host;
            this.m_bEmbedFonts = pRichText.EmbedFonts;

            this.m_bMultiline = pRichText.Multiline;
            this.m_bSupportRichText = pRichText.SupportRichText;
            this.m_iMaxLength = pRichText.MaxLength;
            this.m_bAutoFontSize = pRichText.AutoFontSize;
            this.m_bDoNotScroll = pRichText.DoNotScroll;
            this.m_bComb = pRichText.Comb;
            this.m_bPassword = pRichText.Password;
            this.m_bDoNotSpellCheck = pRichText.DoNotSpellCheck;
            this.m_oText = new List<RTChar>();
            this.m_oFontItems = new List<AFontItem>();

            LoadFonts();
            this.m_oDefaultStyles = new Dictionary<string, string>();
            // Default styles are copied entry by entry, so later changes to either object do not
            // affect the other.
            foreach (string key in pRichText.m_oDefaultStyles.Keys) {
                m_oDefaultStyles.Add(key, pRichText.m_oDefaultStyles[key]);
            }

            this.m_oBody = new BodyElement(this);
            m_oBody.TransferStylesWithoutInheritance(m_oDefaultStyles);
            string xml = pRichText.SaveXML();
            this.LoadXML(xml);
        }

        /// <summary>
        /// Creates a deep copy of a PDFRichText object
        /// </summary>
        /// <returns>A deep copy</returns>
        public PDFRichText Clone() {
            return new PDFRichText(this);
        }

        #region deep properties
        /// <summary>
        /// Applies a new set of default styles
        /// </summary>
        /// <param name="pDefaultStyles">The string denoting the default styles</param>
        public void ApplyDefaultStlyles(string pDefaultStyles) {
            if (pDefaultStyles != null) {
                m_oDefaultStyles.Clear();
                ParseStyles(m_oDefaultStyles, pDefaultStyles);
                m_oBody.TransferStylesWithoutInheritance(this.m_oDefaultStyles);
            }
        }

        /// <summary>
        /// The entity (either an annotation or a form field) that hosts this RichText
        /// </summary>
        public IPDFRichTextHost Host {
            get { return m_oHost;  }
        }

        /// <summary>
        /// Returns the body element
        /// </summary>
        public BodyElement Body {
            get { return m_oBody; }
        }

        /// <summary>
        /// If true, embeds the referenced fonts into the PDF
        /// </summary>
        internal bool EmbedFonts {
            get { return m_bEmbedFonts; }
        }

        /// <summary>
        /// True if multiple lines are allowed
        /// </summary>
        public bool Multiline {
            get { return m_bMultiline; }
            set { m_bMultiline = value; }
        }

        /// <summary>
        /// True if styling should be processed, otherwise all XML is ignored
        /// </summary>
        public bool SupportRichText {
            get { return m_bSupportRichText; }
            set { m_bSupportRichText = value; }
        }

        /// <summary>
        /// Number of characters allowed in the field
        /// </summary>
        public int MaxLength {
            get { return m_iMaxLength; }
            set { m_iMaxLength = value; }
        }


        /// <summary>
        /// True if the text should auto size to fit in the provided bounding box
        /// </summary>
        public bool AutoFontSize {
            get { return m_bAutoFontSize; }
            set { m_bAutoFontSize = value; }
        }

        /// <summary>
        /// True if the text should not scroll
        /// set to true if no field has focus
        /// </summary>
        public bool DoNotScroll {
            get { return m_bDoNotScroll; }
            set { m_bDoNotScroll = value; }
        }

        /// <summary>
        /// True if the field is comb (only used by text fields)
        /// </summary>
        public bool Comb {
            get { return m_bComb; }
            set { m_bComb = value; }
        }

        /// <summary>
        /// True if the field is a password field
        /// </summary>
        public bool Password {
            get { return m_bPassword; }
            set { m_bPassword = value; }
        }

        /// <summary>
        /// True if the field should not be spell-checked
        /// </summary>
        public bool DoNotSpellCheck {
            get { return m_bDoNotSpellCheck; }
            set { m_bDoNotSpellCheck = value; }
        }

        /// <summary>
        /// Use internal graphics rendering, only valid for Helvetica fonts
        /// Will force Helvetica to be used when match support needed
        /// </summary>
        internal Boolean ForceHelvetica {
            get { return m_oHost.DeprecatedForceHelvetica; }
            set { m_oHost.DeprecatedForceHelvetica = value; }
        }

        public bool RightToLeft {
            get {
                if (m_oBody.Children.Count == 1) {
                    var para = m_oBody.Children[0] as ParagraphElement;

                    if (para != null) {
                        return para.RightToLeft;
                    }
                }
                return false;
            }
            set {
                if (m_oBody.Children.Count == 1) {
                    var para = m_oBody.Children[0] as ParagraphElement;

                    if (para != null) {
                        para.RightToLeft = value;
                        return;
                    }
                }

                // Setting right-to-left on multi-paragraph or paragraph-less text wraps all body
                // children in one new paragraph. Clearing the flag in that case does nothing.
                if (value) {
                    var newPara = new ParagraphElement(this, this.m_oBody);
                    newPara.RightToLeft = value;
                    foreach (var child in m_oBody.Children) {
                        newPara.Add(child);
                        // Children are re-parented as they move, so that the tree stays consistent
                        // after the body is cleared.
                        child.Parent = newPara;
                    }
                    m_oBody.Clear();
                    m_oBody.Add(newPara);
                }
            }
        }

        #endregion deep properties

        /// <summary>
        /// Performs a text changed event, given a start position, end position, and position of the old end.
        /// If there is no start and end position, then pass in 0 for all three
        /// </summary>
        /// <param name="pStart">The start index</param>
        /// <param name="pEnd">The end index</param>
        /// <param name="pOldEnd">The previous end index</param>
        public void DoTextChanged(int pStart, int pEnd, int pOldEnd) {
            DoTextChanged(TextChangeSourceEnu.User, pStart, pEnd, pOldEnd);
        }

        /// <summary>
        /// Raised the text changed event
        /// </summary>
        /// /// <param name="pArgs"></param>
        public void DoTextChanged(TextChangeArgs pArgs) {
            if (OnTextChanged != null) {
                OnTextChanged(pArgs);
            }
        }

        /// <summary>
        /// Performs a text changed event, given a start position, end position, and position of the old end.
        /// If there is no start and end position, then pass in 0 for all three
        /// </summary>
        /// <param name="pSource">Where this change originated from</param>
        /// <param name="pStart">The start index</param>
        /// <param name="pEnd">The end index</param>
        /// <param name="pOldEnd">The previous end index</param>
        public void DoTextChanged(TextChangeSourceEnu pSource, int pStart, int pEnd, int pOldEnd) {
            if (OnWordWrapRequired != null) {
                OnWordWrapRequired();
            }
            if (OnTextChanged != null) {
                m_oTextChangeArgs = new TextChangeArgs(pSource, pStart, pEnd, pOldEnd);
                OnTextChanged(m_oTextChangeArgs);
            }
        }

        /// <summary>
        /// Raises the rich text style added/re-entered event
        /// </summary>
        /// <param name="pItem">The style added/re-entered</param>
        public void DoRichTextStyleAdded(RichTextStyleItem pItem) {
            if (OnStyleAdded != null) {
                OnStyleAdded(pItem);
            }
        }

        #region loading and saving

        private void Parse(string pXmlString) {
            // Whitespace is preserved because every character, spaces and line breaks included,
            // becomes an RTChar; dropping whitespace here would shift every text index.
            XElement rootElement = XDocument.Parse(pXmlString, LoadOptions.PreserveWhitespace).Root;
            m_oBody = new BodyElement(this, rootElement);
            this.m_oBody.BuildText(m_oText);

            if (this.m_bSupportRichText) {
                ConvertMidtextNewlinesToParagraphTags();
                if (m_oBody.Children != null && m_oBody.Children.Count > 0) {
                    AElement firstElem = m_oBody.Children.First();
                    if (!(firstElem is ParagraphElement)) {
                        // Collects every leading non-paragraph child up to the first paragraph so
                        // that the body always starts with a paragraph once rich text is
                        // supported.
                        List<AElement> childern = m_oBody.Children.TakeWhile(elem => !(elem is ParagraphElement)).ToList();
                        var newPara = new ParagraphElement(this, m_oBody);
                        m_oBody.InsertBefore(firstElem, newPara);
                        foreach (var child in childern) {
                            m_oBody.Children.Remove(child);
                            child.Parent = newPara;
                            newPara.Add(child);
                        }
                    }
                }
            }
        }

        private void ConvertMidtextNewlinesToParagraphTags() {
            // Walks backwards so that deleting the '\r' at i and inserting a paragraph break at i
            // (a net change of zero) never moves the characters still to be visited, which all sit
            // at lower indices.
            for (int i = m_oText.Count - 1; i >= 0; i--) {
                RTChar rtChar = m_oText[i];
                if (rtChar.Char == '\r') {
                    var paraElem = GetContainingParagraphElement(rtChar);
                    RTChar firstChar = null;
                    if (paraElem != null) {
                        var firstElem = FindFirstElementHelper(paraElem) as TextElement;
                        if (firstElem != null && !firstElem.IsEmpty) {
                            firstChar = firstElem[0];
                        }
                    }
                    // A '\r' that is the first character of its own paragraph is that paragraph's
                    // marker and is kept. Any other '\r' lies in the middle of a paragraph and is
                    // replaced by a real paragraph break.
                    if (firstChar == null || firstChar != rtChar) {
                        // Deletes without newline processing so that the removal does not merge
                        // paragraphs before the break is rebuilt at the same index.
                        Delete(i, pTriggerEvent: false, pProcessNewlines: false);
                        InsertParagraphBreak(i, pTriggerEvent: false);
                    }
                }
            }
        }

        /// <summary>
        /// Loads an XML style formatted string into it's internal representation
        /// </summary>
        /// <param name="pXmlString">The flat text with XML formatting</param>
        public void LoadXML(String pXmlString) {
            // The count is taken before clearing so that the change event reports the old extent
            // as OldEnd.
            int previousCount = m_oText.Count;

            m_oText.Clear();
            Parse(pXmlString);

            DoTextChanged(0, m_oText.Count, previousCount);
        }

        /// <summary>
        /// Loads flat text into a rich text object
        /// </summary>
        /// <param name="pFlatText">Flat text</param>
        public void LoadFlatText(string pFlatText) {
			int previousCount = m_oText.Count;

            m_oText.Clear();
            // The element tree is cleared together with the character list. The two must always
            // describe the same text.
            m_oBody.Clear();
            Add(pFlatText);

	        DoTextChanged(0, m_oText.Count, previousCount);
        }

        /// <summary>
        /// Produces a XML style formatted string of the rich text
        /// </summary>
        /// <returns>A 'well-formed' XML string</returns>
        public String SaveXML() {
            StringBuilder stringBuilder = new StringBuilder();
            // Line breaks are written as entities so that '\r' survives a round trip through XML.
            // ASCII output forces non-ASCII characters to be written as character references.
            XmlWriterSettings writerSettings = new XmlWriterSettings() {
                OmitXmlDeclaration = true,
                Encoding = Encoding.ASCII,
                NewLineChars = "\r",
                NewLineHandling = NewLineHandling.Entitize,
                ConformanceLevel = ConformanceLevel.Auto
            };
            using (XmlWriter xmlWriter = XmlWriter.Create(stringBuilder, writerSettings)) {
                // The declaration is written raw because OmitXmlDeclaration suppresses the
                // writer's own.
                xmlWriter.WriteRaw("<?xml version=\"1.0\"?>");
                m_oBody.SaveXML(xmlWriter);
                xmlWriter.Flush();
            }

            return stringBuilder.ToString();
        }
        #endregion

        /// <summary>
        /// Render LibPDFRichText.  This will generate the content for the Normal appearance
        /// </summary>
        /// <param name="pGraphics">The graphics object to render on</param>
        /// <param name="pTextArea">The area to render into</param>
        /// <param name="pRenderMode">Normal, Normal offscreen, or Simple render modes</param>
        /// <param name="pDisplayMode">Free Text, Editor, or Leaderline display modes</param>
        public void Render(APDFGraphics pGraphics, BBRectangleF pTextArea, ARTRenderer.RenderModeEnu pRenderMode, ARTRenderer.DisplayModeEnu pDisplayMode) {
            DeviceRTRenderer lRenderer = new DeviceRTRenderer(this, pTextArea, pDisplayMode, pGraphics);
            lRenderer.Render(pRenderMode);
        }

        public void RenderOntoPage(PCBRTRenderer pPCBRenderer, Page pPage, BBRectangleF pTextArea) {
            // Render replaces m_oFontItems with the fonts it embedded for this page. The previous
            // list is restored afterwards so that page rendering does not change the editing font
            // set.
            var fontItems = m_oFontItems;
            // Fonts are reloaded for the page before rendering and reset after; these two calls
            // must bracket Render.
            m_oBody.CascadeReloadFontForPageRender();
            Render(pPCBRenderer, pPage, pTextArea, doCleanupUnusedFonts: true);
            m_oBody.ResetFontAfterPageRender();

            // Stash the embedded fonts (since they needed a def at the time of rendering)
            this.m_oFontItems = fontItems;
        }

        /// <summary>
        /// Render LibPDFRichText.  This will generate the content for the Normal appearance
        /// </summary>
        /// <param name="pPCB">The PCB object to render into</param>
        /// <param name="pFormObject">What type of form object to render into</param>
        /// <param name="pTextArea">The area to render into</param>
        internal void Render(PDFContentBuilder pPCB, FormObject pFormObject, BBRectangleF pTextArea) {
            PCBRTRenderer pcbRenderer = new PCBRTRenderer(this, pTextArea, pPCB, ARTRenderer.DisplayModeEnu.FreeText);
            Render(pcbRenderer, pFormObject, pTextArea);
        }


        /// <summary>
        /// Renders RichText into the PCB of a DocObject
        /// </summary>
        /// <param name="pPCBRenderer">The PCB renderer</param>
        /// <param name="pDocObject">The doc object (may be a page)</param>
        /// <param name="pTextArea">The text area to render into</param>
        /// <param name="doCleanupUnusedFonts"></param>
        internal void Render(PCBRTRenderer pPCBRenderer, DocObject pDocObject, BBRectangleF pTextArea, bool doCleanupUnusedFonts = true) {
            // Find out all the font items being used
            var usedFontItems = new List<AFontItem>();
            // Collects, per font, the characters it must draw, so that subsets and coverage checks
            // use only those glyphs.
            var charSetMap = new Dictionary<AFontItem, HashSet<char>>();
            foreach (RTChar c in m_oText) {
                var fontItem = c.RenderingFont;
                if (!usedFontItems.Contains(fontItem)) {
                    usedFontItems.Add(fontItem);
                }

                HashSet<char> charSet;
                if (!charSetMap.TryGetValue(fontItem, out charSet)) {
                    charSet = new HashSet<char>();
                    charSetMap[fontItem] = charSet;
                }
                var inChar = c.Char;
                // '\r' is a paragraph marker and is never drawn, so it is left out of the glyph
                // set.
                if (inChar != '\r' && !charSet.Contains(inChar)) {
                    charSet.Add(inChar);
                }
            }
            // The body font is always included, even with no characters using it, so that a
            // default font resource exists (for example for empty text). Its glyph set is empty.
            if (!usedFontItems.Contains(m_oBody.FontItem)) {
                usedFontItems.Add(m_oBody.FontItem);
                charSetMap[m_oBody.FontItem] = new HashSet<char>();
            }

            // Embed them all into the appearance
            var newFontItemMap = new Dictionary<AFontItem, AFontItem>();
            var resourceNames = new List<string>();
            foreach (AFontItem usedFontItem in usedFontItems) {
                AFontItem fontItem = usedFontItem;
                HashSet<char> charSet = charSetMap[usedFontItem];

                var pdfFontItem = fontItem as PDFFontItem;
                if (pdfFontItem != null) {
                    var pdfFont = pdfFontItem.PDFFont;
                    if (pdfFont.FontType == PDFFont.FontTypeEnu.Type0) {
                        // Only reuse PDF fonts if they cover all glyphs in the text segment
                        bool goodMatch = true;
                        // A subset Type0 font is reused only if every needed character maps to a
                        // CID present in its CIDSet. Otherwise the font's matching font item is
                        // embedded instead.
                        if (pdfFont.Subset) {
                            var encoding = pdfFont.FontEncoding as Type0Encoding;
                            var font = pdfFont.AFont as Type0Font;
                            foreach (char ch in charSet) {
                                var cid = encoding.CMap.LookupCID(ch);
                                if (!font.LookupInCIDSet(cid)) {
                                    goodMatch = false;
                                    break;
                                }
                            }
                        }
                        if (goodMatch) {
                            resourceNames.Add(pdfFontItem.ResourceName);
                            continue;
                        } else {
                            // Map the font item to a different system font to the same item, it will be embedded anyways in the subsequent code block
                            fontItem = pdfFontItem.PDFFont.MatchingFontItem;
                        }
                    } else {
						// if it is a symbolic font always reuse
						resourceNames.Add(pdfFontItem.ResourceName);
						continue; // no need to embed again
                    }
                }

                var pdfFontItemForCurrentPage = EmbedFont(pDocObject, fontItem, charSet);
                // Records old-to-new font items so that CascadeFontEmbedUpdate can point elements
                // at the fonts just embedded.
                newFontItemMap.Add(usedFontItem, pdfFontItemForCurrentPage);
                resourceNames.Add(pdfFontItemForCurrentPage.ResourceName);
            }

            // Cleanup now inaccessible fonts
            if (doCleanupUnusedFonts && pDocObject.Document == this.m_oHost.Document && !pDocObject.IsResourcesInherited) {
                IReadOnlyList<PDFFont> EmbeddedFonts = this.m_oHost.Fonts;
                if (EmbeddedFonts != null && this.m_bEmbedFonts) {
                    // Walks backwards over the host's font list while resources are dropped.
                    for (int i = EmbeddedFonts.Count - 1; i >= 0; i--) {
                        PDFFont usedFont = EmbeddedFonts[i];
                        if (!resourceNames.Contains(usedFont.ResourceName)) {
                            pDocObject.SetResourcePtr("Font", usedFont.ResourceName, null);
                            pDocObject.Document.FontCatalog.TryDropFont(usedFont, pDocObject);
                        }
                    }
                }
            }

            var fontResources = pDocObject.GetResources("Font");
            if (fontResources != null) {
                var mapping = new Dictionary<PDFFont, string>();
                // Iterates over a copy of the keys, not the live collection.
                foreach (string resourceName in new List<string>(fontResources.GetKeys())) {
                    var f = pDocObject.Document.FontCatalog.Load(pDocObject, resourceName);
                    // When one font is listed under several resource names, only the first name is
                    // kept.
                    if (f != null && !mapping.ContainsKey(f)) {
                        mapping.Add(f, resourceName);
                    }
                }
                pPCBRenderer.FontResourceMap = mapping;
            }

            usedFontItems.Clear();
            // Rebuilds m_oFontItems from the fonts the elements actually use after embedding.
            m_oBody.CascadeFontEmbedUpdate(newFontItemMap, usedFontItems);
            this.m_oFontItems = usedFontItems;

            pPCBRenderer.RectangleF = pTextArea;
            // A partial render requested through SetPartialRender forces a word wrap once and is
            // then cleared.
            if (_isSplit) {
                pPCBRenderer.ForceWordWrap();
                _isSplit = false;
            }
            pPCBRenderer.Render(ARTRenderer.RenderModeEnu.Normal);
        }

        /// <summary>
        /// Find the Color of the text of the annotation.  If the annotation has no rich text, then
        /// it will take the color from DA.  Otherwise, it takes from the default supplied in DS,
        /// based on the position of the cursor as well
        /// </summary>
        public BBColor DefaultColor {
            get {
                return m_oBody.Color;
            }
        }

        public AFontItem GetDefaultFontItem(bool pUsePDFFonts) {
            bool goodMatch;
            // When the body carries no explicit styles, the defaults follow the first character's
            // element instead of the body.
            if (m_oBody.Styles.Count == 0 && m_oText.Count > 0) {
                return m_oText[0].Parent.ParseFont(pUsePDFFonts, false, out goodMatch);
            }
            return m_oBody.ParseFont(pUsePDFFonts, false, out goodMatch);
        }

        public string DefaultFontFamily {
            get {
                if (m_oBody.Styles.Count == 0 && m_oText.Count > 0) {
                    return m_oText[0].Parent.FontFamily;
                }
                return m_oBody.FontFamily;
            }
        }

        public Standard14.FontStyleEnu DefaultFontStyle {
            get {
                if (m_oBody.Styles.Count == 0 && m_oText.Count > 0) {
                    return m_oText[0].Parent.FontStyle;
                }
                return m_oBody.FontStyle;
            }
        }

        public float DefaultFontSize {
            get {
                if (m_oBody.Styles.Count == 0 && m_oText.Count > 0) {
                    return m_oText[0].Parent.FontSize;
                }
                return m_oBody.FontSize;
            }
        }

        public bool DefaultUnderline {
            get {
                if (m_oBody.Styles.Count == 0 && m_oText.Count > 0) {
                    return m_oText[0].Parent.Underline;
                }
                return m_oBody.Underline;
            }
        }

        public bool DefaultStrikeThrough {
            get {
                if (m_oBody.Styles.Count == 0 && m_oText.Count > 0) {
                    return m_oText[0].Parent.LineThrough;
                }
                return m_oBody.LineThrough;
            }
        }

        public bool DefaultSubscript {
            get {
                if (m_oBody.Styles.Count == 0 && m_oText.Count > 0) {
                    return m_oText[0].Parent.Subscript;
                }
                return m_oBody.Subscript;
            }
        }

        public bool DefaultSuperscript {
            get {
                if (m_oBody.Styles.Count == 0 && m_oText.Count > 0) {
                    return m_oText[0].Parent.Superscript;
                }
                return m_oBody.Superscript;
            }
        }

        public HorizontalAlignmentEnum DefaultJustification {
            get {
                if (m_oBody.Styles.Count == 0 && m_oText.Count > 0) {
                    return m_oText[0].Parent.Justification;
                }
                return m_oBody.Justification;
            }
        }

        public float DefaultMargin {
            get {
                if (m_oBody.Styles.Count == 0 && m_oText.Count > 0) {
                    return m_oText[0].Parent.Margin;
                }
                return m_oBody.Margin;
            }
        }

        public bool DefaultMarginSet {
            get {
                if (m_oBody.Styles.Count == 0 && m_oText.Count > 0) {
                    return m_oText[0].Parent.MarginSet;
                }
                return m_oBody.MarginSet;
            }
        }

        public float DefaultLineHeight {
            get {
                if (m_oBody.Styles.Count == 0 && m_oText.Count > 0) {
                    return m_oText[0].Parent.LineHeight;
                }
                return m_oBody.LineHeight;
            }
        }

        /// <summary>
        /// The default line leading ratio based on the Annotation Object
        /// </summary>
        public float DefaultLeadingRatio {
            get { return m_oHost.LineLeadingRatio; }
        }

        public enum RichTextStyleSetEnu {
            TextColor,
            Font,
            FontStyle,
            FontSize,
            Underline,
            StrikeThrough,
            Subscript,
            Superscript,
            Justification,
            LineHeight
        }

        /// <summary>
        /// Sets the style for any text within the text range that is passed (inclusive of the start, not including the end)
        /// </summary>
        /// <param name="pStyle">the style to set</param>
        /// <param name="pStyleObj">the item that contains information for a style to apply</param>
        /// <returns>false if there was nothing to change</returns>
        public bool SetStyle(RichTextStyleSetEnu pStyle, Object pStyleObj) {
            return SetStyle(pStyle, pStyleObj, 0, Count);
        }

        /// <summary>
        /// Sets the style for any text within the text range that is passed (inclusive of the start, not including the end)
        /// </summary>
        /// <param name="pStyle">the style to set</param>
        /// <param name="pStyleObj">the item that contains information for a style to apply</param>
        /// <param name="pStartPosition">The begin position</param>
        /// <param name="pEndPosition">The end position</param>
        /// <returns>false if there was nothing to change</returns>
        public bool SetStyle(RichTextStyleSetEnu pStyle, Object pStyleObj, int pStartPosition, int pEndPosition) {
            // Range is out of bounds
            if (pStartPosition < 0 || pEndPosition > Count) {
                return false;
            }

            // A style applied at the caret past the last character has no text to hold it. It is
            // reported as a pending style item through OnStyleAdded and counts as no change.
            if (Count > 0 && pStartPosition == Count) {
                DoRichTextStyleAdded(GetRichTextStyleItem(pStyle, pStyleObj));
                return false;
            }

            switch (pStyle) {
                case RichTextStyleSetEnu.TextColor: {
                        BBColor value = (BBColor)pStyleObj;
                        return BuildElementsForStyles(TextColorComparer, TextColorSetter, value.ToArgb(), pStartPosition, pEndPosition, pSetBodyStyle: false);
                    }
                case RichTextStyleSetEnu.Font:
                    AFontItem fontItem = pStyleObj as AFontItem;
                    // Warns once per PostScript name (do-not-show-again key) when a system font
                    // cannot be embedded for editing. The style is still applied.
                    if (fontItem is SystemFontItem && EmbedFonts && !fontItem.Font.CanEditableEmbed) {
                        string message = string.Format(Properties.Resources.ErrMsgFontNotEmbeddedDueToLicLimit, fontItem.PostscriptName);
                        Host.Document.Documents.DoWarningDoNotShowAgain("FontLicenseWarning_" + fontItem.PostscriptName, message);
                    }
                    return BuildElementsForFontStyles(fontItem, pStartPosition, pEndPosition);
                case RichTextStyleSetEnu.FontStyle:
                    return BuildElementsForStyles(FontStyleComparer, FontStyleSetter, pStyleObj, pStartPosition, pEndPosition, pSetBodyStyle: false);
                case RichTextStyleSetEnu.FontSize:
                    return BuildElementsForStyles(FontSizeComparer, FontSizeSetter, pStyleObj, pStartPosition, pEndPosition, pSetBodyStyle: false);
                case RichTextStyleSetEnu.Underline:
                    return BuildElementsForStyles(FontUnderlineComparer, FontUnderlineSetter, pStyleObj, pStartPosition, pEndPosition, pSetBodyStyle: false);
                case RichTextStyleSetEnu.StrikeThrough:
                    return BuildElementsForStyles(FontStrikeThroughComparer, FontStrikeThroughSetter, pStyleObj, pStartPosition, pEndPosition, pSetBodyStyle: false);
                case RichTextStyleSetEnu.Subscript:
                    return BuildElementsForStyles(SubscriptComparer, SubscriptSetter, pStyleObj, pStartPosition, pEndPosition, pSetBodyStyle: false);
                case RichTextStyleSetEnu.Superscript:
                    return BuildElementsForStyles(SuperscriptComparer, SuperscriptSetter, pStyleObj, pStartPosition, pEndPosition, pSetBodyStyle: false);
                case RichTextStyleSetEnu.Justification:
                    return BuildElementsForStyles(JustificationComparer, JustificationSetter, pStyleObj, pStartPosition, pEndPosition, pSetBodyStyle: false);
                case RichTextStyleSetEnu.LineHeight:
                    return BuildElementsForStyles(LineHeightComparer, LineHeightSetter, pStyleObj, pStartPosition, pEndPosition, pSetBodyStyle: false);
                default:
                    return false;
            }
        }

        public RichTextStyleItem GetRichTextStyleItem(RichTextStyleSetEnu pStyle, Object pStyleObj) {
            switch (pStyle) {
                case RichTextStyleSetEnu.TextColor: {
                        BBColor value = (BBColor)pStyleObj;
                        return new RichTextStyleItem(pStyle, TextColorComparer, TextColorSetter, value.ToArgb());
                    }
                case RichTextStyleSetEnu.Font:
                    return new RichTextStyleItem(pStyle, FontComparer, FontSetter, pStyleObj);
                case RichTextStyleSetEnu.FontStyle:
                    return new RichTextStyleItem(pStyle, FontStyleComparer, FontStyleSetter, pStyleObj);
                case RichTextStyleSetEnu.FontSize:
                    return new RichTextStyleItem(pStyle, FontSizeComparer, FontSizeSetter, pStyleObj);
                case RichTextStyleSetEnu.Underline:
                    return new RichTextStyleItem(pStyle, FontUnderlineComparer, FontUnderlineSetter, pStyleObj);
                case RichTextStyleSetEnu.StrikeThrough:
                    return new RichTextStyleItem(pStyle, FontStrikeThroughComparer, FontStrikeThroughSetter, pStyleObj);
                case RichTextStyleSetEnu.Subscript:
                    return new RichTextStyleItem(pStyle, SubscriptComparer, SubscriptSetter, pStyleObj);
                case RichTextStyleSetEnu.Superscript:
                    return new RichTextStyleItem(pStyle, SuperscriptComparer, SuperscriptSetter, pStyleObj);
                case RichTextStyleSetEnu.Justification:
                    return new RichTextStyleItem(pStyle, JustificationComparer, JustificationSetter, pStyleObj);
                case RichTextStyleSetEnu.LineHeight:
                    return new RichTextStyleItem(pStyle, LineHeightComparer, LineHeightSetter, pStyleObj);
                default:
                    return null;
            }
        }

        #region style builders
        private bool TextColorComparer(AElement pElement, Object pStyle) {
            Int32 intToBeApplied = (Int32)pStyle;
            // Colours are compared by their packed ARGB int, so alpha differences count as a
            // mismatch.
            Int32 existingIntValue = pElement.Color.ToArgb();

            return intToBeApplied == existingIntValue;
        }

        private void TextColorSetter(AElement pElement, Object pStyle) {
            BBColor value = BBColor.FromArgb((Int32)pStyle);
            pElement.Color = value;
        }

        private bool FontComparer(AElement pElement, Object pStyle) {
            AFontItem otherFontItem = pStyle as AFontItem;

            return otherFontItem != null && pElement.FontItem == otherFontItem;
        }

        private void FontSetter(AElement pElement, Object pStyle) {
            AFontItem otherFontItem = pStyle as AFontItem;

            if (otherFontItem != null) {
                pElement.SetFontItem(otherFontItem);
            }
        }

        private bool FontStyleComparer(AElement pElement, Object pStyle) {
            Standard14.FontStyleEnu pElementFontStyle = (Standard14.FontStyleEnu)pStyle;

            return pElement.FontStyle == pElementFontStyle;
        }

        private void FontStyleSetter(AElement pElement, Object pStyle) {
            Standard14.FontStyleEnu elementFontStyle = (Standard14.FontStyleEnu)pStyle;
            pElement.FontStyle = elementFontStyle;
        }

        private bool FontSizeComparer(AElement pElement, Object pStyle) {
            float otherFontSize = (float)pStyle;
            return pElement.FontSize == otherFontSize;
        }

        private void FontSizeSetter(AElement pElement, Object pStyle) {
            float fontSize = (float)pStyle;
            pElement.FontSize = fontSize;
        }

        private bool FontUnderlineComparer(AElement pElement, Object pStyle) {
            bool otherBool = (bool)pStyle;
            return pElement.Underline == otherBool;
        }

        private void FontUnderlineSetter(AElement pElement, Object pStyle) {
            bool underline = (bool)pStyle;
            pElement.Underline = underline;
        }

        private bool FontStrikeThroughComparer(AElement pElement, Object pStyle) {
            bool otherBool = (bool)pStyle;
            return pElement.LineThrough == otherBool;
        }

        private void FontStrikeThroughSetter(AElement pElement, Object pStyle) {
            bool lineThrough = (bool)pStyle;
            pElement.LineThrough = lineThrough;
        }

        private bool SubscriptComparer(AElement pElement, Object pStyle) {
            bool otherBool = (bool)pStyle;
            return pElement.Subscript == otherBool;
        }

        private void SubscriptSetter(AElement pElement, Object pStyle) {
            bool subscript = (bool)pStyle;
            pElement.Subscript = subscript;
        }

        private bool SuperscriptComparer(AElement pElement, Object pStyle) {
            bool otherBool = (bool)pStyle;
            return pElement.Superscript == otherBool;
        }

        private void SuperscriptSetter(AElement pElement, Object pStyle) {
            bool superscript = (bool)pStyle;
            pElement.Superscript = superscript;
        }

        private bool JustificationComparer(AElement pElement, Object pStyle) {
            return (HorizontalAlignmentEnum)pStyle == pElement.Justification;
        }

        private void JustificationSetter(AElement pElement, Object pStyle) {
            HorizontalAlignmentEnum justification = (HorizontalAlignmentEnum)pStyle;
            pElement.Justification = justification;
        }

        private bool LineHeightComparer(AElement pElement, Object pStyle) {
            float lineHeight = (float)pStyle;

            // Both the absolute line height (relative × font size × leading ratio) and the
            // relative value must match. Example: 1.2 × 12pt × 1.0 = 14.4pt.
            return BBMath.Compare(lineHeight * pElement.FontSize * DefaultLeadingRatio, pElement.LineHeightAbsolute) == 0
                && BBMath.Compare(lineHeight, pElement.LineHeight) == 0;
        }

        private void LineHeightSetter(AElement pElement, Object pStyle) {
            float lineHeight = (float)pStyle;
            pElement.LineHeight = lineHeight;
        }
        #endregion

        private List<Tuple<int, int>> GetValidSpansForFont(AFontItem pFontItem, string text) {
            if (text == null) {
                return new List<Tuple<int, int>> { new Tuple<int, int>(0, 0) };
            }
            var ret = new List<Tuple<int, int>>();
            // Set up bits
            var lastSpanState = pFontItem.HasGlyph(text[0]);
            int spanStart = 0, spanEnd = 0;

            // Forward scan
            while (spanStart < text.Length) {
                spanEnd = spanStart;
                while (spanEnd < text.Length) {
                    if (char.IsWhiteSpace(text[spanEnd])) {
                        // This character is whitespace, ignore it to extend what we deem spannable
                    } else if (pFontItem.HasGlyph(text[spanEnd]) != lastSpanState) {
                        break;
                    }
                    spanEnd++;
                }
                if (lastSpanState) {
                    ret.Add(new Tuple<int, int>(spanStart, spanEnd));
                }
                spanStart = spanEnd;
                // Runs strictly alternate, so the state flips after each one. The loop does not
                // recheck the glyph at the start of the new run.
                lastSpanState = !lastSpanState;
            }
            return ret;
        }

        private bool BuildElementsForFontStyles(AFontItem pFontItem, int pStartPosition, int pEndPosition) {
            // The body style may follow only when the whole text is restyled. It is applied at
            // most once, through the first span that changes, because of the !changed guard below.
            var setBodyStyle = pStartPosition == 0 && pEndPosition == m_oText.Count;

            // We have to split up selections with new styling item for styles with
            // valid spans under control. (If control is not there we will not select them at all)
            var spans = GetValidSpansForFont(pFontItem,
                CopyPlainText(pStartPosition, pEndPosition, pNormalizeEndOfLines: false))
                .Select(span =>
                    new Tuple<int, int>(span.Item1 + pStartPosition, span.Item2 + pStartPosition))
                .ToList();

            bool changed = false;
            foreach (var span in spans) {
                // Let's first try to do with as little repeated recursive calls as possible.
                if (BuildElementsForStyles(FontComparer, FontSetter, pFontItem, span.Item1, span.Item2,
                    pSetBodyStyle: setBodyStyle && !changed, pDoTextChanged: false)) {
                    changed = true;
                }
            }

            // Each span call suppresses its own event, so exactly one change event is raised for
            // the whole font change.
            if (changed) {
                DoTextChanged(0, 0, 0);
            }

            return changed;
        }

        private void SetAllChildrenElements(AElement element, HandlerRichTextStyleComparison comparer, HandlerRichTextStyleSetter setter, Object style) {
            // Try to descend into as few subelements to change their styles.
            // BFS is therefore good for us since we break at the first mismatch and dont recurse down further.
            // The original style setting function would, when the element didnt match, descend.
            // This bad approach would go so far as descending into itself and then causing other recursive
            // calls further down to then no-op back up the stack.
            var q = new Queue<AElement>();
            q.Enqueue(element);
            while (q.Any()) {
                var ele = q.Dequeue();
                // An element that already matches is neither set nor descended into, because its
                // subtree inherits the matching value.
                if (!comparer(ele, style)) {
                    setter(ele, style);
                    foreach (var child in ele.Children) {
                        q.Enqueue(child);
                    }
                }
            }
        }

        private bool BuildElementsForStyles(HandlerRichTextStyleComparison pComparer, HandlerRichTextStyleSetter pSetter, Object pStyle,
            int pStartPosition, int pEndPosition, bool pSetBodyStyle, bool pDoTextChanged = true) {
            bool changed = false;
            //compare to check if the current element styles are the same as the requested set styles
            // if they are the same nothing needs to be done. if they are different then we either do
            // the whole element or we split the element into 2 or 3 elements if requested style is
            // for a certain character rather than to change the whole element

            // Make pStartPosition always be less than pEndPosition by swapping them
            if (pStartPosition > pEndPosition) {
                int temp = pStartPosition;
                pStartPosition = pEndPosition;
                pEndPosition = temp;
            }

            // Range is within bounds
            if (Count == 0) {
                if (!pComparer(m_oBody, pStyle)) {
                    SetAllChildrenElements(m_oBody, pComparer, pSetter, pStyle);
                    changed = true;
                }
            } else {
                if (pStartPosition >= 0) {
                    // divide the positions into groups based on parent. we do not group across parent so that
                    // we can set the style on the parent element (if desired) if it equals the style already
                    // this is to try and minimize the amount of elements for TextElements in the heirarchy
                    var positionLists = GroupCharsByParent(pStartPosition, pEndPosition);
                    foreach (List<RTChar> chars in positionLists) {
                        TextElement parent = chars[0].Parent;

                        if (!pComparer(parent, pStyle)) {
                            // Splits the parent so that only the chars in this group get the new
                            // style. The split-off element is what receives it.
                            AElement newElement = parent.SplitSpan(chars[0], chars[chars.Count - 1]);
                            pSetter(newElement, pStyle);

                            // if this is the only child in the element, we should change element style as well
                            // merge everything up the chain that has only one child into this new element (if there are a lot).
                            for (AElement ele = newElement.Parent; ele != null && ele.Children.Count == 1; ele = ele.Parent) {
                                pSetter(ele, pStyle);
                            }

                            changed = true;
                        }
                    }
                }
                // the full element may require a style change as well (for example if merger of elements can be done
                // or if all of the characters needed the style change
                if (pStartPosition == 0 && pEndPosition == m_oText.Count) {
                    if (!pComparer(m_oBody, pStyle)) {
                        SetAllChildrenElements(m_oBody, pComparer, pSetter, pStyle);
                        changed = true;
                    }
                } else if (pSetBodyStyle) {
                    // For a partial range that the caller marks as body-wide, only the body itself
                    // is set. Descendants keep their own values, and no change is reported for
                    // this.
                    if (!pComparer(m_oBody, pStyle)) {
                        pSetter(m_oBody, pStyle);
                    }
                }
            }

            // Non-short-circuit '&' on two bools; both are already evaluated, so the result is the
            // same as '&&'.
            if (changed & pDoTextChanged) {
                DoTextChanged(TextChangeArgs.RefreshAllArgs);
            }

            return changed;
        }

        private List<List<RTChar>> GroupCharsByParent(int pStartPosition, int pEndPosition) {
            var returnList = new List<List<RTChar>>();
            var charSubList = new List<RTChar>();
            AElement lastParent = null;

            for (int i = pStartPosition; i < pEndPosition; i++) {
                RTChar cur = this[i];

                // A new group starts whenever the parent changes, even if an earlier group had the
                // same parent. Non-contiguous runs stay separate.
                if (cur.Parent != lastParent) {
                    if (charSubList.Count > 0) {
                        returnList.Add(charSubList);
                        charSubList = new List<RTChar>();
                    }
                }
                charSubList.Add(cur);
                lastParent = cur.Parent;
            }

            // add the chars not yet added
            if (charSubList.Count > 0) {
                returnList.Add(charSubList);
            }

            return returnList;
        }

        /// <summary>
        /// Copies text from start to the end, including the end character, returning a copy item if there
        /// is something to copy that is not just text
        /// </summary>
        /// <returns>the copy item if there is things to copy that are not just text, null if there is only text to be copied</returns>
        public IRichTextCopyItem Copy() {
            IRichTextCopyItem item = Copy(0, Count);
            if (item == null) {
                // return an object with just the global attributes
                Dictionary<string, string> stylesForCopy = m_oBody.GetStylesForCopy();
                // Whole-text copy of plain text still returns an item. It holds one empty group
                // with the body's styles so that a paste keeps the formatting.
                IRichTextCopyItemItem copyItem = PDFFactory.Internal.CreateRichTextCopyItemItem("");
                copyItem.Styles = stylesForCopy;
                item = PDFFactory.Internal.CreateRichTextCopyItem(null);
                item.AddGroup(copyItem);
            }

            return item;
        }

        /// <summary>
        /// Copies text from startPosition to endPosition, not including the end character, returning a copy item if there
        /// is something to copy that is not just text
        /// </summary>
        /// <param name="pStartPosition">the position to copy from</param>
        /// <param name="pEndPosition">the position to step back from (non-inclusive)</param>
        /// <returns>the copy item if there is things to copy that are not just text, null if there is only text to be copied</returns>
        public IRichTextCopyItem Copy(int pStartPosition, int pEndPosition) {
            // Make pStartPosition always be less than pEndPosition by swapping them
            if (pStartPosition > pEndPosition) {
                int temp = pStartPosition;
                pStartPosition = pEndPosition;
                pEndPosition = temp;
            }

            // An empty range returns null, as does a range out of bounds.
            if (pStartPosition == pEndPosition) {
                return null;
            }

            // Range is out of bounds
            if (pStartPosition < 0 || pEndPosition > m_oText.Count) {
                return null;
            }

            // divide the positions into groups based on parent. we do not group across parent so that
            // we can set the style on the parent element (if desired) if it equals the style already
            // this is to try and minimize the amount of elements for TextElements in the heirarchy
            var positionLists = GroupCharsByParent(pStartPosition, pEndPosition);
            return PDFFactory.Internal.CreateRichTextCopyItem(positionLists);
        }

        /// <summary>
        /// Copies only the text from startPosition to endPosition, not including the end character
        /// </summary>
        /// <param name="pStartPosition">the position to copy from</param>
        /// <param name="pEndPosition">the position to step back from (non-inclusive)</param>
        /// <param name="pNormalizeEndOfLines">normalize \r to \r\n</param>
        /// <returns>the copied text</returns>
        public string CopyPlainText(int pStartPosition, int pEndPosition, bool pNormalizeEndOfLines = true) {
            // Make pStartPosition always be less than pEndPosition by swapping them
            if (pStartPosition > pEndPosition) {
                int temp = pStartPosition;
                pStartPosition = pEndPosition;
                pEndPosition = temp;
            }

            if (pStartPosition == pEndPosition) {
                return null;
            }

            // Range is out of bounds
            if (pStartPosition < 0 || pEndPosition > m_oText.Count) {
                return null;
            }

            StringBuilder sb = new StringBuilder();
            for (int i = pStartPosition; i < pEndPosition; i++) {
                sb.Append(m_oText[i].CharRaw);
            }
            string str = sb.ToString();
            // Paragraph markers are stored as a single '\r'; they are expanded to "\r\n" only for
            // output. Example: "a\rb" becomes "a\r\nb".
            if (pNormalizeEndOfLines) {
                // Normalize \r -> \r\n to represent a paragraph return with carriage return in a format String
                str = str.Replace("\r", "\r\n");
            }
            return str;
        }

        /// <summary>
        /// Loads a <see cref="IRichTextCopyItem"/> to the rich text
        /// </summary>
        /// <param name="pCopyItem">The item to load</param>
        public void LoadCopyItem(IRichTextCopyItem pCopyItem) {
            int previousCount = m_oText.Count;
            this.m_oText.Clear();
            this.m_oBody.Clear();
            Paste(pCopyItem, 0, false);
            DoTextChanged(0, m_oText.Count, previousCount);
        }

        /// <summary>
        /// Pastes an IRichTextCopyItem to a specifalized index
        /// </summary>
        /// <param name="pCopyItem">the copy item to paste</param>
        /// <param name="pIndex">the location to paste the item</param>
        public void Paste(IRichTextCopyItem pCopyItem, int pIndex) {
            Paste(pCopyItem, pIndex, true);
        }

        /// <summary>
        /// Pastes an IRichTextCopyItem to a specifalized index
        /// </summary>
        /// <param name="pCopyItem">the copy item to paste</param>
        /// <param name="pIndex">the location to paste the item</param>
        /// <param name="pTriggerEvent">if the paste should trigger an event</param>
        public void Paste(IRichTextCopyItem pCopyItem, int pIndex, bool pTriggerEvent) {
            int length = m_oText.Count;
            List<IRichTextCopyItemItem> items = pCopyItem.Groups;
            int delta = 0;
            // When pasting into the middle, each group gets a new span before the character now at
            // pasteIndex. pasteIndex moves past the inserted characters, so the groups stay in
            // order.
            if (pIndex < length) {
                int pasteIndex = pIndex;

                foreach (var item in items) {
                    // Insert a new span if the text element is in the middle of the text
                    RTChar inChar = m_oText[pasteIndex];
                    var inCharParent = inChar.Parent;
                    var parent = inCharParent.InsertSpanBefore(inChar);
                    parent.TransferStyles(item.Styles);
		            // if force center justified, then the pasted elements will become center
		            if (m_oHost.RichTextForceCenterJustify) {
			            parent.Justification = HorizontalAlignmentEnum.Center;
		            }
                    TextElement textElement = parent.Children[0] as TextElement;

                    String text = item.Text;
                    for (int i = 0; i < text.Length; i++) {
                        char c = text[i];
                        RTChar rtChar = textElement.Add(c);
                        m_oText.Insert(pasteIndex, rtChar);
                        pasteIndex++;
                        delta++;
                    }
                }
            }else {
                foreach(var item in items) {
                    SpanElement parent = AddSpan();
                    parent.TransferStyles(item.Styles);
		            // if force center justified, then the pasted elements will become center
		            if (m_oHost.RichTextForceCenterJustify) {
			            parent.Justification = HorizontalAlignmentEnum.Center;
		            }
                    TextElement textElement = parent.Children[0] as TextElement;

                    String text = item.Text;
                    for (int i = 0; i < text.Length; i++) {
                        char c = text[i];
                        RTChar rtChar = textElement.Add(c);
                        m_oText.Add(rtChar);
                        delta++;
                    }
                }
            }

            // In rich-text mode, pasted text may contain raw '\r', which is turned into paragraph
            // breaks only after all groups are in place.
            if (m_bSupportRichText) {
                ConvertMidtextNewlinesToParagraphTags();
            }

            if (pTriggerEvent) {
                // The event reports the inserted range [pIndex, pIndex + delta) with the old end
                // at pIndex.
                DoTextChanged(pIndex, pIndex + delta, pIndex);
            }
        }

        internal Dictionary<string, string> DefaultStyles {
            get {
                return m_oDefaultStyles;
            }
        }

        internal void ParseStyles(Dictionary<string, string> pStyleDict, string pStyles) {
            if (pStyles != null) {
                // Entries are separated by ';' and split at the first ':'. Keys are lower-cased
                // and trimmed. A later duplicate key overwrites an earlier one. Entries with no
                // colon, or with nothing before it, are skipped. Example: "Font-Size: 12pt;
                // color:red" gives {font-size: 12pt, color: red}.
                string[] stylesKeyValue = pStyles.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < stylesKeyValue.Length; i++) {
                    string styleKeyValue = stylesKeyValue[i];
                    int colonPos = styleKeyValue.IndexOf(':');
                    if (colonPos > 0) {
                        string key = styleKeyValue.Substring(0, colonPos).ToLower().Trim();
                        string value = styleKeyValue.Substring(colonPos + 1).Trim();
                        pStyleDict[key] = value;
                    }
                }
            }
        }

        internal string BuildStyles(Dictionary<string, string> pStyleDict) {
            StringBuilder sb = new StringBuilder();
            List<string> keys = new List<string>(pStyleDict.Keys);
            int size = keys.Count;
            for (int i = 0; i < size; i++) {
                string key = keys[i];
                string val = pStyleDict[key];

                sb.Append(key);
                sb.Append(":");
                sb.Append(val);
                if (i != size - 1) {
                    // Entries are joined by "; " with no trailing separator.
                    sb.Append("; ");
                }
            }
            return sb.ToString();
        }

        internal void SaveXMLStyles(Dictionary<string, string> pStyleDict, XmlWriter pWriter) {
            if (pStyleDict.Count == 0) {
                return;
            }

            // save in same order as it is in Acrobat DLG so that it is easier to compare
            List<string> keys = new List<string>(pStyleDict.Keys);
            int size = keys.Count;

            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < size; i++) {
                string key = keys[i];
                string val = pStyleDict[key];

                sb.Append(key);
                sb.Append(":");
                sb.Append(val);
                if (i != size - 1) {
                    sb.Append("; ");
                }
            }
            pWriter.WriteAttributeString(ATTRIBUTE_STYLE, sb.ToString());
        }

        /// <summary>
        /// Gets the default value of a style directive
        /// </summary>
        /// <param name="pKey">The style directive</param>
        /// <returns>The default value, or null if there is none</returns>
        internal string GetDefaultStyle(string pKey) {
            string value = null;
            // An explicit default style wins. The switch supplies fixed fallbacks; unknown keys
            // give null.
            if (m_oDefaultStyles.TryGetValue(pKey, out value)) {
                return value;
            }

            switch (pKey) {
                case STYLE_TEXT_ALIGN:
                    return "left";
                case STYLE_LINE_HEIGHT:
                    return "";
                case STYLE_VERTICAL_ALIGN:
                    return "0pt";
                case STYLE_FONT_SIZE:
                    return "12pt";
                case STYLE_FONT_STYLE:
                    return "normal";
                case STYLE_FONT_WEIGHT:
                    return "normal";
                case STYLE_FONT_FAMILY:
                    return "Helvetica";
                case STYLE_FONT_FONT:
                    return "Helvetica";
                case STYLE_COLOR:
                    return "#000000";
                case STYLE_TEXT_DECORATION:
                    return "";
                case STYLE_FONT_STRETCH:
                    return "normal";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Builds the default style string from the body element
        /// </summary>
        /// <returns>The default style string, or null if there is no body</returns>
        internal string BuildDefaultStyle() {
            if (m_oBody != null) {
                string fontFamily = m_oBody.FontFamily;
                bool italic = m_oBody.Italic;
                bool bold = m_oBody.Bold;
                float fontSize = m_oBody.FontSize;
                HorizontalAlignmentEnum justification = m_oBody.Justification;
                VerticalAlignmentEnum vJustification = m_oBody.VJustification;
                float lineHeight = m_oBody.LineHeight;
                BBColor color = m_oBody.Color;

                StringBuilder sb = new StringBuilder();
                sb.Append(STYLE_FONT_FONT);
                sb.Append(": ");
                if (italic) {
                    sb.Append("italic ");
                }
                if (bold) {
                    sb.Append("bold ");
                }
                // Family names with spaces are single-quoted unless they already start or end with
                // a quote. Example: Times New Roman becomes 'Times New Roman'.
                bool quoteFamily = fontFamily.Contains(" ") && !fontFamily.StartsWith("'") && !fontFamily.EndsWith("'");
                if (quoteFamily) {
                    sb.Append('\'');
                }
                sb.Append(fontFamily);
                if (quoteFamily) {
                    sb.Append('\'');
                }
                sb.Append(" ");
                sb.Append(fontSize.ToString(PDFUtil.NFI));
                sb.Append("pt; ");

                sb.Append(STYLE_TEXT_ALIGN);
                sb.Append(":");
                switch (justification) {
                    case HorizontalAlignmentEnum.Left:
                        sb.Append("left");
                        break;
                    case HorizontalAlignmentEnum.Center:
                        sb.Append("center");
                        break;
                    case HorizontalAlignmentEnum.Right:
                        sb.Append("right");
                        break;
                }
                sb.Append("; ");

                // Top is the default vertical alignment and is omitted.
                if (vJustification != VerticalAlignmentEnum.Top) {
                    sb.Append(STYLE_TEXT_VALIGN);
                    sb.Append(":");
                    switch (vJustification) {
                        case VerticalAlignmentEnum.Middle:
                            sb.Append("middle");
                            break;
                        case VerticalAlignmentEnum.Bottom:
                            sb.Append("bottom");
                            break;
                    }
                    sb.Append("; ");
                }

                if (m_oBody.MarginSet) {
                    float margin = m_oBody.Margin;
                    sb.Append(STYLE_MARGIN);
                    sb.Append(":");
                    sb.Append(margin.ToString(PDFUtil.NFI) + "pt");
                    sb.Append("; ");
                }

                sb.Append(STYLE_LINE_HEIGHT);
                sb.Append(":");
                // The line height is written as an absolute value. Example: 1.2 × 12pt × 1.0 gives
                // "14.4pt".
                sb.Append((lineHeight * fontSize * DefaultLeadingRatio).ToString(PDFUtil.NFI) + "pt");
                sb.Append("; ");

                sb.Append(STYLE_COLOR);
                sb.Append(":#");
                // The colour is written as six hex digits. Example: R=255, G=0, B=128 gives
                // "#FF0080".
                sb.Append(BitConverter.ToString(new byte[] { color.R, color.G, color.B }).Replace("-", ""));

                if (m_oBody.Underline || m_oBody.LineThrough) {
                    sb.Append("; ");
                    sb.Append(STYLE_TEXT_DECORATION);
                    sb.Append(":");
                    if (m_oBody.Underline) {
                        sb.Append("underline");
                        if (m_oBody.LineThrough) {
                            sb.Append(" line-through");
                        }
                    } else if (m_oBody.LineThrough) {
                        sb.Append("line-through");
                    }
                }

                if (m_oBody.TextRise != 0f) {
                    sb.Append("; ");
                    sb.Append(STYLE_VERTICAL_ALIGN);
                    sb.Append(":");
                    if (m_oBody.TextRise < 0f) {
                        // Only the sign of the text rise is written, as "-0.0pt" or "+0.0pt".
                        sb.Append("-0.0pt");
                    } else {
                        sb.Append("+0.0pt");
                    }
                }

                return sb.ToString();
            }
            return null;
        }

        /// <summary>
        /// Compares the characters of the rich text with the given flat text
        /// </summary>
        /// <param name="pText">The flat text to compare with</param>
        /// <returns>true if the characters are the same</returns>
        public bool CompareToFlatText(string pText) {
            if (pText == null) {
                return m_oText.Count == 0;
            }

            int length = Count;
            if (length != pText.Length) {
                return false;
            }

            for (int i = 0; i < length; i++) {
                char c = m_oText[i].CharRaw;
                if (pText[i] != c) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Gets the text without any formatting
        /// </summary>
        /// <returns>The flat text</returns>
        public string GetFlatText() {
            StringBuilder sb = new StringBuilder();
            m_oBody.GetFlatText(sb);
            return sb.ToString();
        }

        private void LoadFonts() {
            if (m_bEmbedFonts) {
                var fonts = this.m_oHost.Fonts;
                if (fonts != null) {
                    foreach (PDFFont font in fonts) {
                        m_oFontItems.Add(new PDFFontItem(font));
                    }
                }
            }
        }

        /// <summary>
        /// Gets the declared font families used in the format section of the XML string
        /// </summary>
        public List<AFontItem> FontItems {
            get {
                return this.m_oFontItems;
            }
        }

        internal PDFFontItem EmbedFont(DocObject pDocObject, AFontItem pFontItem, HashSet<Char> pCharSet) {
            Document document = pDocObject.Document;
            PDFFont.FontEmbedStatusEnu fontEmbedStatus;
            PDFFont font = document.FontCatalog.CreateFontFromItem(document, pDocObject, pFontItem, pCharSet, out fontEmbedStatus);
            return new PDFFontItem(font);
        }

        internal void AddFont(AFontItem pFontItem) {
            if (!this.m_oFontItems.Contains(pFontItem)) {
                this.m_oFontItems.Add(pFontItem);
            }
        }

        internal AFontItem MatchFont(bool pUseStoredFontItems, HashSet<Char> pCharSet, string pStyle, string pWeight, string pFamily, bool pSaveResult, out bool pForceStyle, out bool pForceWeight, out bool pGoodMatch) {
            IFontCache fontCache = PDFFactory.Worker.GetFontCache();
            List<AFontItem> fontItems = null;
            if (pUseStoredFontItems) {
                fontItems = this.m_oFontItems;
            }
            // Stored font items take part in matching only when requested; otherwise the cache
            // searches without them.
            AFontItem result = fontCache.MatchFont((fontItems != null) ? fontItems : null, pStyle, pWeight, pFamily, out pForceStyle, out pForceWeight, out pGoodMatch);
            // This ensures that something is reported back
            if (result == null) {
                // Falls back to Helvetica, so callers always get a font.
                result = fontCache.Helvetica;
            }
            if (pSaveResult && !this.m_oFontItems.Contains(result)) {
                this.m_oFontItems.Add(result);
            }
            return result;
        }

        /// <summary>
        /// Returns a list of all <c>AElements</c> containing one or more <see cref="RTChar"/>s between the given positions,
        /// corresponding to text positions.
        /// </summary>
        /// <param name="pStart">the start position (inclusive)</param>
        /// <param name="pEnd">the end position (exclusive)</param>
        /// <returns>a list of all elements containing text in the range [start, end), or a list containing the preceding
        /// element if <c>start == end</c>.</returns>
        public List<AElement> GetElementsInRange(int pStart, int pEnd) {
            List<AElement> returnList = new List<AElement>();

            int length = this.Count;

            // If the rich text has no characters, then simply return an empty List, as there
            // are no <AElements>.
            if (length == 0) {
                return returnList;
            }
            // A negative start or an empty range returns the single element at the caret, taken at
            // pEnd or, at the end of the text, at the last character.
            if (pStart < 0 || pStart == pEnd) {
                RTChar rtChar = null;
                if (pEnd < length) {
                    rtChar = this[pEnd];
                } else if (length > 0) {
                    rtChar = this[pEnd - 1];
                }
                // At a span boundary the caret belongs to the previous character's element unless
                // that character ends a paragraph.
                if (rtChar.CharType == RTChar.CharTypeEnu.InterstitialSpan) {
                    if (pEnd > 0) {
                        var prevChar = this[pEnd - 1];
                        if (prevChar.Char != '\r') {
                            rtChar = prevChar;
                        }
                    }
                }
                returnList.Add(rtChar.Parent);
                return returnList;
            }

            int startInt  = pStart;
            int endInt = pEnd;
            if (endInt < startInt) {
                int temp = startInt;
                startInt = endInt;
                endInt = temp;
            }

            // The dictionary de-duplicates elements. The per-element counts are collected but only
            // the keys are returned, in no guaranteed order.
            Dictionary<AElement, int> paras = new Dictionary<AElement, int>();

            for (int i = startInt; i < endInt; i++) {
                RTChar rtChar = this[i];

                int parentCount;
                if (paras.TryGetValue(rtChar.Parent, out parentCount)) {
                    paras[rtChar.Parent] = parentCount + 1;
                } else {
                    paras.Add(rtChar.Parent, 1);
                }
            }

            foreach (AElement key in paras.Keys) {
                returnList.Add (key);
            }

            return returnList;
        }

        public void SetPartialRender(int pStartChar, int pStopChar) {
            this._startChar   = pStartChar;
            this._stopChar    = pStopChar;
            this._isSplit     = true;
        }

        public int RenderStartChar
        {
            get { return _startChar; }
        }

        public int RenderStopChar
        {
            get { return _stopChar; }
        }

        protected bool _isSplit = false;
        protected int _startChar = 0;
        protected int _stopChar = -1;

        public IEnumerator<RTChar> GetEnumerator() {
            for (int i = 0; i < m_oText.Count; i++) {
                yield return m_oText[i];
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            for (int i = 0; i < m_oText.Count; i++) {
                yield return m_oText[i];
            }
        }

        // Convenience methods
        /// <summary>
        /// The character count
        /// </summary>
        public int Count {
            get {
                return m_oText.Count;
            }
        }

        /// <summary>
        /// Gets the character at a specifalized index
        /// </summary>
        /// <param name="pIndex">The index of the character to find</param>
        /// <returns>The <see cref="char"/> found at the index</returns>
        public char GetCharAt(int pIndex) {
            return m_oText[pIndex].Char;
        }

        /// <summary>
        /// Gets the <see cref="RTChar"/> at a specifalized index
        /// </summary>
        /// <param name="pIndex">the index</param>
        /// <returns><see cref="RTChar"/> found at the given location</returns>
        public RTChar this[int pIndex] {
            get { return m_oText[pIndex]; }
        }

        /// <summary>
        /// Locates the index of the given rich text character
        /// </summary>
        /// <param name="pChar">The rich text character to find</param>
        /// <returns>The index of the rich text character</returns>
        public int IndexOf(RTChar pChar) {
            return m_oText.IndexOf(pChar);
        }

        /// <summary>
        /// Deletes a character and sets annotation Dirty flags, allowing an index out of bounds exception to be thrown
        /// </summary>
        /// <param name="pIndex">the index to delete at</param>
        public void Delete(int pIndex) {
            Delete(pIndex, pTriggerEvent: true, pProcessNewlines: true);
        }

        /// <summary>
        /// Deletes a character and sets annotation Dirty flags, allowing an index out of bounds exception to be thrown
        /// </summary>
        /// <param name="pIndex">the index to delete at</param>
        /// <param name="pTriggerEvent">if the delete should trigger an event</param>
        /// <param name="pProcessNewlines">If true, newlines will be processed along the way</param>
        public void Delete(int pIndex, bool pTriggerEvent, bool pProcessNewlines = true) {
            int length = m_oText.Count;
            if (pIndex < length && pIndex >= 0) {
                RTChar charToDelete = m_oText[pIndex];
                // The character is first removed from its element. The text list is updated only
                // after any paragraph merge, so that indices used below still refer to the old
                // layout.
                charToDelete.Parent.Delete(charToDelete);

                if (pProcessNewlines) {
                    if (charToDelete.Char == '\r' && m_bSupportRichText) {
                        var para = GetContainingParagraphElement(charToDelete);
                        if (para != null) {
                            if (pIndex > 0) {
                                // to properly reset the position, we must merge this paragraph
                                // into the next one
                                ParagraphElement newPara = null;
                                // Deleting a paragraph marker joins this paragraph onto the
                                // previous one. Its styles move into a new span so that the joined
                                // text keeps its look.
                                if (para.HasText) {
                                    RTChar nextChar = m_oText[pIndex - 1];
                                    newPara = GetContainingParagraphElement(nextChar);
                                    if (newPara != null) {
                                        var surrogatePara = new SpanElement(this, newPara);
                                        // on paragraph join, move char formatting to what was the
                                        // paragraph formatting; paragraph formatting is moved down too
                                        surrogatePara.TransferStyles(para.GetAllStyles());

                                        // first move those characters into the new paragraph
                                        newPara.Add(surrogatePara);
                                        // at this point, court the old parent no longer needed, so just delete it                                   
                                        para.Parent.Children.Remove(para);
                                        // now move any characters to the old paragraph, to delete characters properly

                                        foreach (var elem in para.Children) {
                                            elem.Parent = surrogatePara;
                                            surrogatePara.Add(elem);
                                        }

                                    }
                                }
                                para.Parent.Children.Remove(para);
                            } else {
                                // Deleting the marker at index 0 drops the first paragraph only if
                                // it has no text left.
                                var firstPara = m_oBody.Children.First() as ParagraphElement;
                                if (firstPara != null && !firstPara.HasText) {
                                    m_oBody.Children.Remove(firstPara);
                                }
                            }
                        }
                    }
                }
                m_oText.RemoveAt(pIndex);
            } else {
                throw new IndexOutOfRangeException();
            }

            if (pTriggerEvent) {
                DoTextChanged(pIndex, pIndex, pIndex + 1);
            }
        }

        /// <summary>
        /// Deletes characters and sets annotation Dirty flags, allowing an index out of bounds exception to be thrown
        /// </summary>
        /// <param name="pIndex">the starting location for the delete</param>
        /// <param name="pCount">the number of characters to remove</param>
        public void Delete(int pIndex, int pCount) {
            Delete(pIndex, pCount, true);
        }

        /// <summary>
        /// Deletes characters and sets annotation Dirty flags, allowing an index out of bounds exception to be thrown
        /// </summary>
        /// <param name="pIndex">the starting location for the delete</param>
        /// <param name="pCount">the number of characters to remove</param>
        /// <param name="pTriggerEvent">if the delete should trigger an event</param>
        public void Delete(int pIndex, int pCount, bool pTriggerEvent) {
            int length = m_oText.Count;
            if (pIndex + pCount <= length && pIndex >= 0) {
                // Deletes from the last index down, so that each removal leaves the remaining
                // indices valid.
                for (int i = pIndex + pCount - 1; i >= pIndex; i--) {
                    Delete(i, pTriggerEvent: false, pProcessNewlines: true);
                }
            } else {
                throw new IndexOutOfRangeException();
            }

            if (pTriggerEvent) {
                // One event covers the whole removal, with OldEnd = pIndex + pCount.
                DoTextChanged(pIndex, pIndex, pIndex + pCount);
            }
        }

        /// <summary>
        /// Inserts the given <paramref name="pChar"/> at specifalized index.
        /// <see cref="Annotation.Dirty" /> and <see cref="FormField.Dirty" /> flags not set 
        /// with this method; will have to set manually.
        /// Precautions with this method: there's no checking whether anything falls out of bounds, and font embedding,
        /// encoding etc, as well as all RTChar methods are not done from this method.  It only inserts the String
        /// into the XML representation, and also there's no error checking, after LoadXML().
        /// </summary>
        /// <param name="pIndex">Index to insert the character at.  Always overshifts characters out of the current range over to the right one (anything after the index is whifted right).</param>
        /// <param name="pChar">The char to insert.</param>
        public void InsertUnsafe(int pIndex, RTChar pChar) {
            InsertUnsafe(pIndex, pChar, true);
        }

        /// <summary>
        /// Inserts the given <paramref name="pChar"/> at specifalized index.
        /// <see cref="Annotation.Dirty" /> and <see cref="FormField.Dirty" /> flags not set 
        /// with this method; will have to set manually.
        /// Precautions with this method: there's no checking whether anything falls out of bounds, and font embedding,
        /// encoding etc, as well as all RTChar methods are not done from this method.  It only inserts the String
        /// into the XML representation, and also there's no error checking, after LoadXML().
        /// </summary>
        /// <param name="pIndex">Index to insert the character at.  Always overshifts characters out of the current range over to the right one (anything after the index is whifted right).</param>
        /// <param name="pChar">The char to insert.</param>
        /// <param name="pTriggerEvent">if the insert should trigger an event</param>
        public void InsertUnsafe(int pIndex, RTChar pChar, bool pTriggerEvent) {
            // Touches only the character list; the element tree is left unchanged.
            m_oText.Insert(pIndex, pChar);

            if (pTriggerEvent) {
                DoTextChanged(pIndex, pIndex + 1, pIndex);
            }
        }

        /// <summary>
        /// Inserts the given <paramref name="pString"/> at specifalized index.
        /// if "HCC" goes in at index 0, and then "XIP" goes to index 1 to make "HXIPCC"
        /// <see cref="Annotation.Dirty" /> and <see cref="FormField.Dirty" /> flags not set 
        /// with this method; will have to set manually.
        /// Precautions with this method: there's no checking whether anything falls out of bounds, and font embedding,
        /// encoding etc, as well as all RTChar methods are not done from this method.  It only inserts the String
        /// into the XML representation, and also there's no error checking, after LoadXML().
        /// </summary>
        /// <param name="pIndex">Index to insert the character at.  Always overshifts characters out of the current range over to the right one (anything after the index is whifted right).</param>
        /// <param name="pString">The String to insert.</param>
        public void Insert(int pIndex, String pString) {
            Insert(pIndex, pString, true);
        }

        /// <summary>
        /// Inserts the given <paramref name="pString"/> at specifalized index.
        /// if "HCC" goes in at index 0, and then "XIP" goes to index 1 to make "HXIPCC"
        /// <see cref="Annotation.Dirty" /> and <see cref="FormField.Dirty" /> flags not set 
        /// with this method; will have to set manually.
        /// Precautions with this method: there's no checking whether anything falls out of bounds, and font embedding,
        /// encoding etc, as well as all RTChar methods are not done from this method.  It only inserts the String
        /// into the XML representation, and also there's no error checking, after LoadXML().
        /// </summary>
        /// <param name="pIndex">Index to insert the character at.  Always overshifts characters out of the current range over to the right one (anything after the index is whifted right).</param>
        /// <param name="pString">The String to insert.</param>
        /// <param name="pTriggerEvent">if the insert should trigger an event</param>
        public void Insert(int pIndex, String pString, bool pTriggerEvent) {
            if (pString == null)
                return;

            int length = pString.Length;
            if (length == 0)
                return;

            AFontItem lastNonSymbolicFont;
            if (pIndex < m_oText.Count) {
                lastNonSymbolicFont = m_oText[pIndex].Parent.FontItem;
            } else {
                lastNonSymbolicFont = m_oBody.FontItem;
            }

            // Each character goes in at the same index in reverse order, so the string ends up in
            // order. Example: "XIP" at 1 in "HCC" gives "HXIPCC".
            for (int i = length - 1; i >= 0; i--) {
                AFontItem thisFont = Insert(pIndex, pString[i], false, lastNonSymbolicFont).Parent.FontItem;
                // Symbol fonts are never carried forward as the fallback for later characters.
                if (!thisFont.IsSymbol) {
                    lastNonSymbolicFont = thisFont;
                }
            }

            if (pTriggerEvent) {
                DoTextChanged(pIndex, pIndex + pString.Length, pIndex);
            }
        }

        /// <summary>
        /// Inserts the given <paramref name="pChar"/> at specifalized index.
        /// <see cref="Annotation.Dirty" /> and <see cref="FormField.Dirty" /> flags set with this method.
        /// </summary>
        /// <param name="pIndex">Index to insert the character at.  Always overshifts characters out of the current range over to the right one (anything after the index is whifted right).</param>
        /// <param name="pChar">The char to insert.</param>
        public RTChar Insert(int pIndex, char pChar) {
            return Insert(pIndex, pChar, true);
        }

        /// <summary>
        /// Inserts the given <paramref name="pChar"/> at specifalized index.
        /// <see cref="Annotation.Dirty" /> and <see cref="FormField.Dirty" /> flags set with this method.
        /// </summary>
        /// <param name="pIndex">Index to insert the character at.  Always overshifts characters out of the current range over to the right one (anything after the index is whifted right).</param>
        /// <param name="pChar">The char to insert.</param>
        /// <param name="pTriggerEvent">if the insert should trigger an event</param>
        public RTChar Insert(int pIndex, char pChar, bool pTriggerEvent) {
            return Insert(pIndex, pChar, pTriggerEvent, null);
        }

        /// <summary>
        /// Inserts the given <paramref name="pChar"/> at specifalized index.
        /// <see cref="Annotation.Dirty" /> and <see cref="FormField.Dirty" /> flags set with this method.
        /// </summary>
        /// <param name="pIndex">Index to insert the character at.  Always overshifts characters out of the current range over to the right one (anything after the index is whifted right).</param>
        /// <param name="pChar">The char to insert.</param>
        /// <param name="pTriggerEvent">if the insert should trigger an event</param>
        public RTChar Insert(int pIndex, char pChar, bool pTriggerEvent, AFontItem pLastNonSymbolicFont) {
            // In rich-text mode '\r' always becomes a paragraph break rather than a plain
            // character.
            if (pChar == '\r' && m_bSupportRichText) {
                return InsertParagraphBreak(pIndex, pTriggerEvent);
            } else {
                RTChar lNewChar;

                int length = m_oText.Count;
                if (pIndex < length) {
                    RTChar lInChar = m_oText[pIndex];
                    lNewChar = null;

                    bool append = false;
                    // A span-boundary placeholder takes no character. The new one joins the
                    // previous character's element or, at index 0, the first text element.
                    if (lInChar.CharType == RTChar.CharTypeEnu.InterstitialSpan) {
                        if (pIndex > 0) {
                            lInChar = m_oText[pIndex - 1];
                            lNewChar = lInChar.Parent.Add(pChar, pLastNonSymbolicFont);
                        } else {
                            AElement topElement = FindFirstElement();
                            TextElement te = topElement as TextElement ?? topElement.AddTextElement();

                            if (te.Count == 0) {
                                //special case. no text exists inside XML yet
                                lNewChar = te.Add(pChar, pLastNonSymbolicFont);
                            } else {
                                lNewChar = te.Insert(te[0], pChar, pLastNonSymbolicFont);
                            }
                        }
                        append = true;
                    }

                    if (!append) {
                        lNewChar = lInChar.Parent.Insert(lInChar, pChar, pLastNonSymbolicFont);
                    }

                    m_oText.Insert(pIndex, lNewChar);
                } else {
                    // Inserting at Count appends; any larger index throws.
                    if (pIndex == length) {
                        lNewChar = Add(pChar, false, pLastNonSymbolicFont);
                    } else {
                        throw new IndexOutOfRangeException();
                    }
                }

                if (pTriggerEvent) {
                    DoTextChanged(pIndex, pIndex + 1, pIndex);
                }

                return lNewChar;
            }
        }

        private ParagraphElement GetContainingParagraphElement(RTChar pChar) {
            ParagraphElement returnValue = null;
            AElement curParent = pChar.Parent;

            // Walks up to the nearest paragraph ancestor and returns null if there is none.
            do {
                returnValue = curParent as ParagraphElement;
                curParent = curParent.Parent;
            } while (returnValue == null && curParent != null);

            return returnValue;
        }

        private AElement GetTopLevelElement(RTChar pChar) {
            AElement curParent = pChar.Parent;

            // this will only happen if there is only one text element
            while (curParent.Parent != m_oBody) {
                curParent = curParent.Parent;
            }
            return curParent;
        }

        private int FindLastBeforeParagraph(int pStartIndex) {
            RTChar inChar = m_oText[pStartIndex];
            ParagraphElement paraParent = GetContainingParagraphElement(inChar);

            int length = m_oText.Count;
            int i;
            // Returns the last index before a span boundary that belongs to a different paragraph,
            // or the last index of the text.
            for (i = pStartIndex; i < length; i++) {
                RTChar nextChar = m_oText[i];
                // also any span element can be interrupted by a paragraph element,
                // so consider this as wel
                if (nextChar.CharType == RTChar.CharTypeEnu.InterstitialSpan) {
                    if (paraParent != GetContainingParagraphElement(nextChar)) {
                        return i - 1;
                    }
                }
            }
            return i - 1;
        }

        private AElement CloneElement(AElement pElement, AElement pNewParent) {
            AElement retElement;
            // Only italic, bold, span and paragraph elements can be cloned. Anything else throws.
            if (pElement is ItalicElement) {
                retElement = new ItalicElement(this, pNewParent);
            } else if (pElement is BoldElement) {
                retElement = new BoldElement(this, pNewParent);
            } else if (pElement is SpanElement) {
                retElement = new SpanElement(this, pNewParent);
            } else if (pElement is ParagraphElement) {
                retElement = new ParagraphElement(this, pNewParent);
            } else {
                throw new ArgumentException("pElement not of known type");
            }
            retElement.TransferStyles(pElement.GetAllStyles());
            return retElement;
        }

        private RTChar ExtractNewParagraph(int pStartIndex, int pEndIndex) {
            RTChar inChar = m_oText[pStartIndex];
            var refTopLevelEle = GetTopLevelElement(inChar);
            AFontItem beforeFontItem = refTopLevelEle.FontItem;

            ParagraphElement newParaElement = new ParagraphElement(this, m_oBody);

            //Not used anywhere else, so no merging of styles here.
            //This just transfers all the styles that the AElement has, to the new element for PDF>25 support
            newParaElement.TransferStyles(refTopLevelEle.Styles);

            TextElement refParent = inChar.Parent;
            // prepare for bulding the full element heirachy
            // d like every nested element inbetween, use a stack
            AElement refHeirarchyParent = refParent.Parent;
            var stack = new Stack<AElement>();
            // Records the chain of elements between the text element and the top level, so that
            // the same nesting is rebuilt in the new paragraph.
            while (refHeirarchyParent != m_oBody && refHeirarchyParent != refTopLevelEle) {
                stack.Push(refHeirarchyParent);
                refHeirarchyParent = refHeirarchyParent.Parent;
            }

            // now reconstruct the heirarchy for the new paragraph object
            AElement newParentIter = newParaElement;
            while (stack.Any()) {
                var clonedElem = CloneElement(stack.Pop(), newParentIter);
                newParentIter.Add(clonedElem);
                newParentIter = clonedElem;
            }

            // we inserted a new character--a '\r', so make it a child element
            // of the new paragraph element
            RTChar newChar = newParaElement.AppendNewlineChar();

            // Outside of just recreating the tree heirarchy for the new paragraph object,
            // this code also adds the cloned text characters into the new element outside
            // of the paragraph element.
            // Think of this as restructuring the tree to do a O(n) 'move' for Nodes in the
            // tree rather than having the client pull them out of the old paragraph object
            // and having to insert them backwards into the new object...
            TextElement newParent = new TextElement(this, newParentIter);
            newParentIter.Add(newParent);

            refHeirarchyParent = refParent.Parent;
            newParentIter = newParent.Parent;
            for (int i = pStartIndex; i <= pEndIndex; i++) {
                RTChar curChar = m_oText[i];
                TextElement curParent = curChar.Parent;

                // When the moved characters reach another text element, the code climbs to the
                // shared ancestor and clones the missing levels, so each character keeps its
                // nesting.
                if (curParent != refParent) {
                    AElement tempRef = curParent;
                    AElement heirachyRef = refHeirarchyParent;
                    AElement newParentRef = newParentIter;
                    while (!ElementContainsElement(heirachyRef, curParent)) {
                        heirachyRef = heirachyRef.Parent;
                        if (newParentRef.Parent != m_oBody) {
                            newParentRef = newParentRef.Parent;
                        }
                    }
                    stack = new Stack<AElement>();
                    while (tempRef.Parent != heirachyRef) {
                        stack.Push(tempRef.Parent);
                        tempRef = tempRef.Parent;
                    }

                    newParentIter = newParentRef;
                    while (stack.Any()) {
                        var clonedElem = CloneElement(stack.Pop(), newParentIter);
                        newParentIter.Add(clonedElem);
                        newParentIter = clonedElem;
                    }

                    newParent = new TextElement(this, newParentIter);
                    newParentIter.Add(newParent);

                    refParent = curParent;
                    refHeirarchyParent = refParent.Parent;
                }

                // Characters are moved rather than copied, so the RTChar instances in m_oText stay
                // valid.
                refParent.Delete(curChar);
                newParent.Add(curChar);
            }

            // The marker is created with the paragraph's default font. The previous top-level font
            // is reapplied so that the moved text keeps it.
            if (beforeFontItem != null && beforeFontItem != newParaElement.FontItem) {
                newParaElement.SetFontItem(beforeFontItem); // this fixes up fontitem stuff for TextElements so they arent reset to Helvetica (since '\r' has to be Helvetica)
            }
            m_oBody.InsertAfter(refTopLevelEle, newParaElement);

            return newChar;
        }

        public RTChar InsertParagraphBreak(int pIndex, bool pTriggerEvent = true) {
            RTChar newChar = null;
            int length = m_oText.Count;

            // Index 0 before a leading paragraph (or in an empty body) adds a paragraph after the
            // first one and moves the first one's text into it. The first paragraph is left
            // holding only the new marker.
            if (pIndex == 0 && (m_oBody.Children.Count == 0 || m_oBody.Children[0] is ParagraphElement)) {
                // insert paragraph at the beginning
                AElement refTopLevelEle = FindFirstElement();
                if (refTopLevelEle is TextElement) {
                    refTopLevelEle = refTopLevelEle.Parent;
                }
                var resultPara = BuildNewParagraph(0, refTopLevelEle, out newChar);
                if (m_oBody.Children.Count == 0) {
                    m_oBody.Add(resultPara);
                } else {
                    var topElem = m_oBody.Children[0];
                    m_oBody.InsertAfter(topElem, resultPara);
                    foreach (var child in topElem.Children.Where(child => child.HasText)) {
                        resultPara.Add(child);
                        child.Parent = resultPara;
                    }
                    topElem.Children.Clear();
                    if (topElem.FontItem != null && topElem.FontItem != resultPara.FontItem) {
                        resultPara.SetFontItem(topElem.FontItem);
                    }
                }
            } else if (pIndex < length) {
                RTChar inChar = m_oText[pIndex];
                // Breaking just before an existing marker adds an empty paragraph in front of that
                // marker's paragraph, styled like the preceding text.
                if (inChar.Char == '\r' && pIndex > 0) {
                    TextElement pWantedParent = m_oText[pIndex - 1].Parent;
                    ParagraphElement newChildEle = BuildNewParagraph(pIndex, pWantedParent, out newChar);
                    m_oBody.InsertBefore(GetContainingParagraphElement(inChar), newChildEle);
                } else {
                    // Otherwise the text from pIndex to the end of its paragraph moves into a new
                    // paragraph.
                    int endIndex = FindLastBeforeParagraph(pIndex);
                    newChar = ExtractNewParagraph(pIndex, endIndex);

                    m_oText.Insert(pIndex, newChar);
                }
            } else {
                if (pIndex == length) {
                    AElement refTopLevelEle = FindLastElement();
                    if (refTopLevelEle is TextElement) {
                        refTopLevelEle = refTopLevelEle.Parent;
                    }

                    ParagraphElement newChildEle = BuildNewParagraph(pIndex, refTopLevelEle, out newChar);

                    m_oBody.Add(newChildEle);
                } else {
                    throw new IndexOutOfRangeException();
                }
            }

            if (pTriggerEvent) {
                DoTextChanged(pIndex, pIndex + 1, pIndex);
            }

            return newChar;
        }

        /// <summary>
        /// Also inserts the new marker into m_oText at pIndex, so callers must not insert it again.
        /// </summary>
        private ParagraphElement BuildNewParagraph(int pIndex, AElement pPreviousElement, out RTChar newChar) {
            ParagraphElement newParaElement = new ParagraphElement(this, m_oBody);
            newParaElement.TransferStyles(pPreviousElement.GetAllStyles());

            TextElement newTextElement = newParaElement.AddTextElement();
            newChar = newTextElement.Add('\r');

            m_oText.Insert(pIndex, newChar);

            return newParaElement;
        }

        private RTChar Add(char pChar, bool pTriggerEvent) {
            return Add(pChar, pTriggerEvent, null);
        }

        private RTChar Add(char pChar, bool pTriggerEvent, AFontItem pLastNonSymbolicFont) {
            RTChar newChar;
            int length = m_oText.Count;
            if (length == 0) {
                // On empty text the character goes into the first text element under the deepest
                // first-child chain, which is created if it is missing.
                if (pChar == '\r' && m_bSupportRichText) {
                    return InsertParagraphBreak(0, pTriggerEvent);
                } else {
                    TextElement existingTextElement = null;
                    AElement root = FindRoot(m_oBody);

                    foreach (var element in root.Children) {
                        existingTextElement = element as TextElement;
                        if (existingTextElement != null) {
                            break;
                        }
                    }

                    if (existingTextElement == null) {
                        existingTextElement = root.AddTextElement();
                    }

                    newChar = existingTextElement.Add(pChar, pLastNonSymbolicFont);
                    m_oText.Add(newChar);
                }
            } else {
                if (pChar == '\r' && m_bSupportRichText) {
                    return InsertParagraphBreak(length, pTriggerEvent);
                }
                newChar = m_oText[length - 1].Parent.Add(pChar, pLastNonSymbolicFont);
                m_oText.Add(newChar);
            }

            if (pTriggerEvent) {
                DoTextChanged(length, length + 1, length);
            }

            return newChar;
        }

        internal static AElement FindRoot(AElement pParent) {
            // Follows first children down to the element that directly holds text, or to the
            // deepest element.
            if (pParent.Children.Count > 0) {
                AElement child = pParent.Children[0];
                if (child is TextElement) {
                    return pParent;
                } else {
                    return FindRoot(child);
                }
            }
            return pParent;
        }

        private bool ElementContainsElement(AElement pParent, AElement pElement) {
            if(pParent == null || pElement == null) {
                return false;
            }
            return pParent.Children.Any(child => child == pElement || ElementContainsElement(child, pElement)
            );
        }

        private AElement FindFirstElement() {
            return FindFirstElementHelper(m_oBody);
        }


        internal static AElement FindFirstElementHelper(AElement pElement) {
            var children = pElement.Children;
            if (children.Count > 0) {
                return FindFirstElementHelper(children[0]);
            }
            return pElement;
        }

        private AElement FindLastElement() {
            return FindLastElementHelper(m_oBody);
        }

        internal static AElement FindLastElementHelper(AElement pElement) {
            var children = pElement.Children;
            int length = children.Count;
            if (length > 0) {
                return FindLastElementHelper(children[length - 1]);
            }
            return pElement;
        }

        /// <summary>
        /// Appends the given <paramref name="pChar"/> to the end.
        /// <see cref="Annotation.Dirty" /> and <see cref="FormField.Dirty" /> flags not set
        /// with this method; will have to set manually.
        /// Precautions with this method: there's no checking whether anything falls out of bounds, and font embedding,
        /// encoding etc, as well as all RTChar methods are not done from this method.  It only inserts the String
        /// into the XML representation, and also there's no error checking, after LoadXML().
        /// </summary>
        /// <param name="pChar">The char to add.</param>
        public void Add(char pChar) {
            Add(pChar, true);
        }

        /// <summary>
        /// Appends the given <paramref name="pString"/> to the end.
        /// if "HCC" goes in at index 0, and then "XIP" goes to index 1 to make "HCCXIP".
        /// <see cref="Annotation.Dirty" /> and <see cref="FormField.Dirty" /> flags not set
        /// with this method; will have to set manually.
        /// Precautions with this method: there's no checking whether anything falls out of bounds, and font embedding,
        /// encoding etc, as well as all RTChar methods are not done from this method.  It only inserts the String
        /// into the XML representation, and also there's no error checking, after LoadXML().
        /// </summary>
        /// <param name="pString">The String to add.</param>
        public void Add(String pString) {
            if (pString == null)
                return;

            // CRLF collapses to a single '\r' before counting, so the event length matches the
            // characters actually added.
            pString = pString.Replace("\r\n", "\r");

            int length = m_oText.Count;

            AFontItem lastNonSymbolicFont;
            if (length > 0) {
                lastNonSymbolicFont = m_oText[length - 1].Parent.FontItem;
            } else {
                lastNonSymbolicFont = m_oBody.FontItem;
            }

            foreach (char c in pString) {
                AFontItem thisFont = Add(c, false, lastNonSymbolicFont).Parent.FontItem;
                if (!thisFont.IsSymbol) {
                    lastNonSymbolicFont = thisFont;
                }
            }

            DoTextChanged(length, length + pString.Length, length);
        }

        /// <summary>
        /// This function adds a new <see cref="SpanElement"/> to the end of the current RichText.
        /// <see cref="Annotation.Dirty" /> and <see cref="FormField.Dirty" /> flags not set
        /// with this method; will have to set manually.
        /// </summary>
        /// <returns>A reference to the <see cref="SpanElement"/> that was added</returns>
        public SpanElement AddSpan() {
            var pTopLevelElement = FindLastElement();
            if (pTopLevelElement is TextElement) {
                pTopLevelElement = pTopLevelElement.Parent;
            }
            bool isParagraph = pTopLevelElement is ParagraphElement;
            SpanElement spanElement = null;
            AElement pNewParent = pTopLevelElement.Parent;

            // this may look odd, but think about removing the last item from a paragraph--the character goes to the
            // containing parent
            // also a blank paragraph where '\r' is the char exists as well
            if (!isParagraph && pNewParent != null) {
                spanElement = new SpanElement(this, pNewParent);
                pNewParent.Add(spanElement);
                spanElement.TransferStyles(pTopLevelElement.Styles);
            } else {
                spanElement = new SpanElement(this, pTopLevelElement);
                pTopLevelElement.Add(spanElement);
            }

            spanElement.AddTextElement();  // need the wrapping TextElement to work with standard classes to work with
            // text (rather than assuming the last elements parent and all that

            return spanElement;
        }

        /// <summary>
        /// Inserts a new <see cref="SpanElement"/> at the position given by the user.
        /// <see cref="Annotation.Dirty" /> and <see cref="FormField.Dirty" /> flags not set
        /// with this method; will have to set manually.
        /// </summary>
        /// <param name="pCursorPos">the cursor position to add a new <see cref="SpanElement"/> at</param>
        /// <returns>the inserted element</returns>
        public AElement InsertSpanAt(int pCursorPos) {
            // Only a negative position returns null; a position past the end throws from the list
            // indexer.
            if (pCursorPos < 0) {
                return null;
            }

            RTChar inChar = m_oText[pCursorPos];
            TextElement parent = inChar.Parent;

            // At a paragraph marker the span goes after the previous character. At index 0 in a
            // paragraph other than the first, it goes at the end of the first top-level element.
            if (inChar.Char == '\r') {
                // If the '\r' is at the very end of the text, then we must
                // insert a new element after the '\r'.  One might note that this
                // bit of code does not exist in AddSpan().  This is because the char
                // we check against, a '\r', is a paragraph char, so the span will
                // automatically be inserted after the '\r'.  Inserting a new element
                // before the '\r' would be unnnecessary, and also difficult (in the
                // case of AddSpan().
                if (pCursorPos > 0) {
                    inChar = m_oText[pCursorPos - 1];
                    parent = inChar.Parent;
                    return parent.InsertSpanAfter(inChar);
                } else {
                    var paraElem = GetContainingParagraphElement(inChar);
                    AElement firstElem = this.m_oBody.Children[0];
                    if (paraElem != firstElem) {
                        // backtrack a bit to find the closest element that isnt an inexplicit standard ELEMENT_PARAGRAPH...
                        AElement lastElem = FindLastElementHelper(firstElem);
                        if (lastElem is TextElement) {
                            lastElem = lastElem.Parent;
                        }
                        var newSpan = new SpanElement(this, lastElem);
                        newSpan.AddTextElement();
                        lastElem.Add(newSpan);
                        return newSpan;
                    }
                }
            }

            return parent.InsertSpanBefore(inChar);
        }
    }
}
