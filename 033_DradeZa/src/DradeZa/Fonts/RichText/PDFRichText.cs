/*
 * Holds an annotation's editable rich text in two views that are kept in step: a tree of elements
 * rooted at a BodyElement, built from or saved to an XML string of body, paragraph, span and
 * similar elements, and a flat list of RTChar entries in reading order, where each entry's Parent
 * is the TextElement holding it. Insert, Add, Delete, Paste and SetStyle change both views and
 * then call DoTextChanged, which raises the word-wrap event before the public text-changed event.
 * Default styles come from a semicolon-separated style string parsed into a dictionary that
 * GetStyle falls back on. For PDF output it decides which annotation fonts can be reused, embeds
 * substitutes for the rest, and then draws through a content-builder renderer.
 */
using System;
using System.Text;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using DradeZa.PDFTypes;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Annotations;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.Fonts.RichText.Elements;
using DradeZa.Fonts;
using DradeZa.Fonts.Type0;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.Util;
using Mirilix.Fonts;
using Mirilix.Utilities.Stamp;
namespace DradeZa.Fonts.RichText
{
	/// <summary>
	/// Enumerates as the flat character list and exposes index-based editing over it; every public
	/// edit keeps the element tree and mChars consistent, so callers should not change an element's
	/// characters without also updating this list.
	/// </summary>
	public class PDFRichText : IEnumerable<RTChar>, DynamicTextTranslater.IStringTranslatable
	{

        #region Fields & Constants

        /// <summary>
        /// Raised after OnWordWrapRequired by every DoTextChanged call; it receives one shared
        /// TextChangeArgs instance, so a handler that keeps the arguments must copy the values.
        /// </summary>
        public event HandlerTextChange OnTextChanged;
        /// <summary>
        /// Raised first on every text change, before OnTextChanged, so layout can be refreshed
        /// before public listeners read it.
        /// </summary>
        public event Handler OnWordWrapRequired;
        public const float TEXT_BORDER_FREE_TEXT = 5.0f;
        public const float TEXT_BORDER_LEADERLINE = 0.0f;
        public const float TEXT_BORDER_EDITOR = 2f;
        public const float MAXIMUM_FONT_SIZE = 144.0f;
        public const float MINIMUM_FONT_SIZE = 1.0f;
        public const float DEFAULT_FONT_SIZE = 8.0f;
		public const string ELEMENT_BODY		= "body";
		public const string ELEMENT_PARAGRAPH	= "p";
		public const string ELEMENT_ITALIC		= "i";
		public const string ELEMENT_BOLD		= "b";
		public const string ELEMENT_SPAN		= "span";

		/*
		 * STYLE Attributes
		 */
		public const string ATTRIBUTE_STYLE		= "style";
		/// <summary>
		/// These keys are what GetStyle matches and BuildXMLStyleString writes; ParseDefaultStyle
		/// lowercases keys, so they must stay lower case to be found.
		/// </summary>
		public const string STYLE_TEXT_ALIGN	= "text-align";
		public const string STYLE_TEXT_VALIGN	= "text-valign";
		public const string STYLE_LINE_HEIGHT	= "line-height";
		public const string STYLE_VERTICAL_ALIGN= "vertical-align";
		public const string STYLE_FONT_SIZE		= "font-size";
		public const string STYLE_FONT_STYLE	= "font-style";
		public const string STYLE_FONT_WEIGHT	= "font-weight";
		public const string STYLE_FONT_FAMILY	= "font-family";
		public const string STYLE_FONT_FONT		= "font";
		public const string STYLE_COLOR			= "color";
		public const string STYLE_TEXT_DECORATION = "text-decoration";
        public const string STYLE_FONT_STRETCH  = "font-stretch";
        public const string STYLE_MARGIN        = "margin";

        /// <summary>
        /// Source of the fonts in the resource dictionary, the owning document and font cache, the
        /// auto-size flag and the forced centre justification used during paste.
        /// </summary>
        private Annotation mAnnotation;
        private bool mEmbedFonts;
        private bool mMultiline;
        private bool mSupportRichText;
        private int mMaxLength;
        private bool mAutoFontSize;
        private bool mDoNotScroll;
        private bool mComb;
        private bool mPassword;
        private bool mDoNotSpellCheck;
        /// <summary>
        /// Document-level default styles parsed from the default style string; GetStyle reads it
        /// first, and the body element is initialised from it.
        /// </summary>
        private Dictionary<string, string> m_StyleDict = new Dictionary<string, string>();

        /*
         * Element Managment
         */
        private BodyElement mBody;

        /*
         * Fully decoded string
         */
        private List<RTChar> mChars;

        // Cache of already found fonts.
        List<AFontItem> mFoundFontItems;

        /// <summary>
        /// Created lazily on the first notification with a subscriber and then overwritten on each
        /// later one.
        /// </summary>
        private TextChangeArgs mTextChangeArgs;

        #endregion

        #region Constructor

        /// <summary>
        /// Builds the text from an XML string; pAnnotation must be set before ConstructFontItems,
        /// which reads its fonts, and pEmbedFonts decides whether any are read.
        /// </summary>
        public PDFRichText(Annotation pAnnotation, string pXmlString, string pDefaultStyle, bool pEmbedFonts)
        {
            mAnnotation = pAnnotation;
            mMultiline = true;
            mSupportRichText = true;
            mMaxLength = 0;
            mAutoFontSize = false;
            mDoNotScroll = false;
            mComb = false;
            mPassword = false;
            mDoNotSpellCheck = false;
            m_StyleDict = new Dictionary<string, string>();
            mBody = null;
            mChars = new List<RTChar>();

            // Build a list of all non-symbolic fonts to use while processing.
            mEmbedFonts = pEmbedFonts;
            mFoundFontItems = new List<AFontItem>();
            // mEmbedFonts and mAnnotation are assigned above because this call depends on both.
            ConstructFontItems();

            // Parse the string.
            ParseDefaultStyle(m_StyleDict, pDefaultStyle);
            // The default style dictionary is filled first so it is already present when ParseXML
            // builds the body; ParseXML throws an XmlException on malformed input, leaving the
            // object half built.
            ParseXML(pXmlString);

            // Turns auto size off on a free-text annotation; for any other annotation type nothing
            // happens.
            SetAutoSize(false);

            mTextChangeArgs = null;
        }

        /// <summary>
        /// Builds an empty text: no XML is parsed, so the body is a fresh element whose style comes
        /// only from the default style string.
        /// </summary>
        public PDFRichText(Annotation pAnnotation, string pDefaultStyle, bool pEmbedFonts)
		{
            mAnnotation = pAnnotation;
            mMultiline = true;
            mSupportRichText =true;
            mMaxLength = 0;
            mAutoFontSize =false;
            mDoNotScroll = false;
            mComb = false;
            mPassword = false;
            mChars = new List<RTChar>();

            // Build a list of all non-symbolic fonts to use while processing.
            mEmbedFonts = pEmbedFonts;
            mFoundFontItems = new List<AFontItem>();
            ConstructFontItems();

            // Build the rich text object.
            m_StyleDict = new Dictionary<string, string>();
            ParseDefaultStyle(m_StyleDict, pDefaultStyle);

            // The body must be created after ParseDefaultStyle so InitializeStyle sees the filled
            // dictionary.
            mBody = new BodyElement(this);
            mBody.InitializeStyle(m_StyleDict);
		}

        /// <summary>
        /// Copies the flags and default styles, then rebuilds the content by saving the source to
        /// XML and loading it back, so the tree and character list are new objects rather than
        /// shared ones.
        /// </summary>
        private PDFRichText(PDFRichText pRichText)
        {
            mAnnotation = pRichText.Annotation;
            mEmbedFonts = pRichText.mEmbedFonts;
            mMultiline = pRichText.Multiline;
            mSupportRichText = pRichText.SupportRichText;
            mMaxLength = pRichText.MaxLength;
            mAutoFontSize = pRichText.AutoFontSize;
            mDoNotScroll = pRichText.DoNotScroll;
            mComb = pRichText.Comb;
            mPassword = pRichText.Password;
            mDoNotSpellCheck = pRichText.DoNotSpellCheck;
            mChars = new List<RTChar>();

            // Build a list of all non-symbolic fonts to use while processing.
            mFoundFontItems = new List<AFontItem>();
            // mEmbedFonts is copied above before this call, because ConstructFontItems only reads
            // annotation fonts when it is true.
            ConstructFontItems();

            // Build the rich text object.
            m_StyleDict = new Dictionary<string, string>();

            // Entries are copied one by one so later style changes on either instance do not
            // affect the other's dictionary.
            foreach (string key in pRichText.m_StyleDict.Keys)
            {
                m_StyleDict.Add(key, pRichText.m_StyleDict[key]);
            }

            mBody = new BodyElement(this);
            mBody.InitializeStyle(m_StyleDict);

            // Load the xml into the object
            String xmlString = pRichText.SaveXML();
            // LoadXML raises a change notification, but the new instance has no subscribers yet,
            // so it reaches no handler.
            LoadXML(xmlString);

        }

        public PDFRichText Clone()
        {
            PDFRichText clone = new PDFRichText(this);
            return clone;
        }

        /// <summary>
        /// Apply default styling options to annotation. This does not set the text within 
        /// the annotaiton to the new defaults.
        /// </summary>
        /// <param name="pDefaultStyles">Styling</param>
        public void ApplyDefaultStlyles(string pDefaultStyles)
        {
            // A null string leaves everything unchanged; otherwise the dictionary is replaced
            // entirely rather than merged, and only the body style is reinitialised, existing
            // spans keep their own styles.
            if (pDefaultStyles != null)
            {
                m_StyleDict.Clear();
                ParseDefaultStyle(m_StyleDict, pDefaultStyles);
                mBody.InitializeStyle(m_StyleDict);
            }
        }

        #endregion Constructor

        #region Public Properties

        public Annotation Annotation
        {
            get
            {
                return mAnnotation;
            }
        }

        public BodyElement Body
        {
            get
            {
                return mBody;
            }
        }

        internal bool EmbedFonts()
        {
            return mEmbedFonts;
        }

        public bool Multiline
        {
            get
            {
                return mMultiline;
            }
            set
            {
                mMultiline = value;
            }
        }

        public bool SupportRichText
        {
            get
            {
                return mSupportRichText;
            }
            set
            {
                mSupportRichText = value;
            }
        }

        public int MaxLength
        {
            get
            {
                return mMaxLength;
            }
            set
            {
                mMaxLength = value;
            }
        }

        public bool AutoFontSize
        {
            get
            {
                return mAutoFontSize;
            }
            set
            {
                mAutoFontSize = value;
            }
        }

        public bool DoNotScroll
        {
            get
            {
                return mDoNotScroll;
            }
            set
            {
                mDoNotScroll = value;
            }
        }

        public bool Comb
        {
            get
            {
                return mComb;
            }
            set
            {
                mComb = value;
            }
        }

        public bool Password
        {
            get
            {
                return mPassword;
            }
            set
            {
                mPassword = value;
            }
        }

        public bool DoNotSpellCheck
        {
            get
            {
                return mDoNotSpellCheck;
            }
            set
            {
                mDoNotSpellCheck = value;
            }
        }

        /// <summary>
        /// True only when the annotation is a free-text annotation and that annotation reports auto
        /// size; every other annotation type gives false.
        /// </summary>
        internal bool AutoSize()
        {
            return mAnnotation is AnnotationFreeText &&
                   (mAnnotation as AnnotationFreeText).AutoSize();
        }

        internal void SetAutoSize(bool pAutoSize)
        {
            if (mAnnotation is AnnotationFreeText)
            {
                (mAnnotation as AnnotationFreeText).SetAutoSize(pAutoSize);
            }
        }

		/// <summary>
		/// Check if the text start with rtl text
		/// </summary>
		/// <returns>bool</returns>
		public bool RightToLeft
		{
			// Reports right-to-left only when the body has exactly one child and that child is a
			// paragraph; any other shape, including an empty body, gives false.
			get 
			{
				if (mBody.Children.Count == 1)
				{
					ParagraphElement pPara = mBody.Children[0] as ParagraphElement;
					if (pPara != null)
					{
						return pPara.RightToLeft;
					}
				}
				return false;
			}
			set
			{
				// If the text starts with a paragraph, set that
				// otherwise, move the children into a paragraph.
				// That's the only place RTL can live.
				if (mBody.Children.Count == 1)
				{
					// With a single paragraph child the flag is set on it directly and nothing is
					// restructured.
					ParagraphElement pPara = mBody.Children[0] as ParagraphElement;
					if (pPara != null)
					{
						pPara.RightToLeft = value;
						return;
					}
				}

				// no paragraph-- lets make one!
				if (value)
				{
					// Only a true value builds a wrapper paragraph; setting false on a body
					// without a single paragraph child changes nothing. All current body children
					// are moved under the new paragraph and reparented to it.
					ParagraphElement pPara = new ParagraphElement(this, mBody);
					pPara.RightToLeft = value;
					foreach (AElement aElement in mBody.Children)
					{
						pPara.AddChild(aElement);
						aElement.Parent = pPara;
					}
					// mBody must be cleared before mPara is added back in
					// this runs the Valid() check for mBody to make sure this para belongs in there.
					mBody.Clear();
					mBody.AddChild(pPara);
				}
			}
		}

        #endregion

        #region XML

		public void DoTextChanged(int pStart, int pEnd, int pOldEnd)
		{
			DoTextChanged(TextChangeSourceEnu.User, pStart, pEnd, pOldEnd);
		}

		/// <summary>
		/// Start is where the change begins, End is the new end of the changed range and OldEnd the
		/// end before it; for example inserting one character at 4 reports 4, 5, 4 and deleting it
		/// reports 4, 4, 5.
		/// </summary>
		public void DoTextChanged(TextChangeSourceEnu pSource, int pStart, int pEnd, int pOldEnd)
		{
            // The internal word-wrap text
            if (OnWordWrapRequired != null)
            {
                // Word wrap runs before listeners are told, so handlers of OnTextChanged see text
                // that is already laid out.
                OnWordWrapRequired();
            }

			// The public text changed event
			if (OnTextChanged != null)
			{
				// One args object is reused for all notifications to avoid allocating per
				// keystroke; its values are overwritten each time.
				if (mTextChangeArgs == null)
				{
					mTextChangeArgs = new TextChangeArgs(pSource, pStart, pEnd, pOldEnd);
				}
				else
				{
					mTextChangeArgs.Source = pSource;
					mTextChangeArgs.Start = pStart;
					mTextChangeArgs.End = pEnd;
					mTextChangeArgs.OldEnd = pOldEnd;
				}
				OnTextChanged(mTextChangeArgs);
            }
        }

        /// <summary>
        /// Appends the decoded characters to mChars without clearing it, so callers must clear the
        /// list first, as LoadXML does and as the constructor's fresh list ensures.
        /// </summary>
        private void ParseXML(string pXML)
        {
            XmlDocument d = new XmlDocument();
            // With no resolver, DTDs and external entities referenced by the XML are not fetched.
            d.XmlResolver = null;
            // Keeps spaces and line breaks inside the markup as text nodes, so they become
            // characters instead of being dropped.
            d.PreserveWhitespace = true;
            d.LoadXml(pXML);
            XmlNode root = d.DocumentElement;
            // A new body replaces the old tree; any element references held from before no longer
            // belong to this text.
            mBody = new BodyElement(this, root);
            mBody.BuildText(mChars);           
        }

        /// <summary>
        /// Replaces all content; the notification reports the full new range against the previous
        /// length, for example 0, 7, 12 when 12 characters become 7.
        /// </summary>
        public void LoadXML(string pXmlString)
        {
            int oldCount = mChars.Count;
            mChars.Clear();
            ParseXML(pXmlString);
            DoTextChanged(0, mChars.Count, oldCount);
        }

        /// <summary>
        /// Replaces the content with unstyled text placed under the existing, emptied body, so the
        /// body's own style carries over.
        /// </summary>
        public void LoadFlatText(String pFlatText)
        {
            int oldCount = mChars.Count;
            mChars.Clear();
            mBody.Clear();
            // Add raises its own notification with an old end of zero; the one below then reports
            // the replacement against the previous length.
            Add(pFlatText);
            DoTextChanged(0, mChars.Count, oldCount);
        }

        /// <summary>
        /// Save the text as XML.
        /// </summary>
        /// <returns>XML string representing the text structure.</returns>
        public string SaveXML()
        {
            // Produces the XML that ParseXML and LoadXML read back, so the copy constructor relies
            // on the two staying compatible.
            StringBuilder textXML = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = true;
            settings.Encoding = System.Text.Encoding.ASCII;
            // With Entitize, carriage returns inside text are written as character references, so
            // they survive reading back instead of being normalised away.
            settings.NewLineChars = "\r";
            settings.NewLineHandling = NewLineHandling.Entitize;
            settings.ConformanceLevel = ConformanceLevel.Auto;

            XmlWriter writer = XmlWriter.Create(textXML, settings);
            // The declaration is written by hand because OmitXmlDeclaration suppresses the
            // writer's own one.
            writer.WriteRaw("<?xml version=\"1.0\"?>");
            mBody.SaveXML(writer);
            writer.Flush();
            writer.Close();

            return textXML.ToString();
        }


        /// <summary>
        /// A new device renderer is built for every call, so no layout state is kept between
        /// renders.
        /// </summary>
        public void Render(APDFGraphics pGraphics, RectangleF pTextArea, ARTRenderer.RenderModeEnu pRenderMode, ARTRenderer.DisplayModeEnu pDisplayMode)
        {
            // Physical device renderer
            DeviceRTRenderer deviceRenderer = new DeviceRTRenderer(this, pTextArea, pDisplayMode, pGraphics);
            deviceRenderer.Render(pRenderMode);
        }

        /// <summary>
        /// Renders for one page: font objects are created first and cleaned up afterwards, and the
        /// font list that RenderOntoFormObject replaces is restored, so page-specific fonts do not
        /// stay in mFoundFontItems.
        /// </summary>
        public void RenderOntoPage(PCBRTRenderer pPCBRenderer, Page pPage, RectangleF pTextArea)
        {
            // Save off font list and build page specific list.
            List<AFontItem> savedFontList = mFoundFontItems;

            // Render the text onto the freetext
            mBody.InitializeFonts();

            // Resolves to the overload taking a PCBRTRenderer and DocObject, which picks, embeds
            // and applies fonts before drawing.
            RenderOntoFormObject(pPCBRenderer, pPage, pTextArea);

            // Clear the page specific fonts
            mBody.CleanupFontObjects();

            // Restore the fonts list.
            mFoundFontItems = savedFontList;
        }

        /// <summary>
        /// Wraps the content builder in a renderer in free-text display mode and hands off to the
        /// overload that resolves fonts.
        /// </summary>
        internal void RenderOntoFormObject(PDFContentBuilder pPCB, FormObject pFormObject, RectangleF pTextArea)
        {
            PCBRTRenderer pcbRenderer = 
                new PCBRTRenderer(this, pTextArea, pPCB, ARTRenderer.DisplayModeEnu.FreeText);

            RenderOntoFormObject(pcbRenderer, pFormObject, pTextArea);
        }

        /// <summary>
        /// Find matching fonts for text and render onto form object.
        /// </summary>
        /// <param name="pPCBRenderer"></param>
        /// <param name="pFormObject"></param>
        /// <param name="pTextArea"></param>
        internal void RenderOntoFormObject(PCBRTRenderer pPCBRenderer, DocObject pFormObject, RectangleF pTextArea)
        {
            // Find all unique font items.
            List<AFontItem> allUniqueFonts = new List<AFontItem>();
            // Maps each font in use to the set of characters drawn with it, so an embedded
            // substitute needs only those glyphs; for example text "Hi" in one font gives that
            // font the set H and i.
            Dictionary<AFontItem, HashSet<Char>> uniqueGlyphs = new Dictionary<AFontItem, HashSet<Char>>();
            AFontItem fontItem;
            HashSet<Char> glyphs;

            foreach (RTChar c in mChars)
            {
                // The font is read from the character's grandparent, the element that owns the
                // TextElement, not from the TextElement itself.
                fontItem = c.Parent.Parent.FontItem;

                if (!allUniqueFonts.Contains(fontItem))
                {
                    allUniqueFonts.Add(fontItem);
                }

                if (!uniqueGlyphs.TryGetValue(fontItem, out glyphs))
                {
                    glyphs = new HashSet<Char>();
                    uniqueGlyphs[fontItem] = glyphs;
                }

                char cc = c.Char;
                // Carriage returns are line breaks, not drawn glyphs, so they are left out of the
                // glyph sets.
                if (cc != '\r' && !glyphs.Contains(cc))
                {
                    glyphs.Add(cc);
                }
            }

            // Add the body font.
            if (allUniqueFonts.Contains(mBody.FontItem) == false)
            {
                // The body font is always included, with an empty glyph set when no character uses
                // it, so it still gets a font resource.
                allUniqueFonts.Add(mBody.FontItem);
                uniqueGlyphs[mBody.FontItem] = new HashSet<char>();
            }

            // Cross off all fonts with missing characters.
            Dictionary<AFontItem, AFontItem> realItems = new Dictionary<AFontItem, AFontItem>();
            // realItems maps each font that had to be replaced to its embedded substitute;
            // fontResourceNames collects every resource name kept in use.
            PDFFontItem unPDFfontItem;
            List<string> fontResourceNames = new List<string>();

            foreach (AFontItem fi in allUniqueFonts)
            {
                fontItem = fi;
                glyphs = uniqueGlyphs[fi];

                // Only fonts already loaded from the PDF can be reused; every other font item
                // falls through to embedding below.
                if (fi is PDFFontItem)
                {
                    PDFFontItem pdff = fi as PDFFontItem;
                    PDFFont pf = pdff.Font;

                    // Multi-byte fonts are checked glyph by glyph; single-byte PDF fonts are
                    // reused as they are.
                    if (pf.FontType == PDFFont.FontTypeEnu.Type0)
                    {
                        // If it's a CID font, look up the correct CMap then check 
                        // if the fonts CIDSet encapsulates the correct glyphs.
                        bool inCID = true;

                        // Without a CID set there is nothing to check, so inCID stays true and the
                        // existing font is reused.
                        if (pf.HasCIDSetEncoding())
                        {
                            Type0Encoding t0 = pf.FontEncoding as Type0Encoding;
                            Type0Font t0f = pf.AFont as Type0Font;

                            int cid;
                            foreach (char cc in glyphs)
                            {
                                // Each Unicode character is mapped through the font's CMap to a
                                // CID, and the first CID missing from the CID set stops the check.
                                cid = t0.CMap.LookupCID(cc);
                                if (t0f.LookupInCIDSet(cid) == false)
                                {
                                    // Required glyph is not there. Use substituted font.
                                    inCID = false;
                                    break;
                                }
                            }
                        }

                        if (inCID)
                        {
                            fontResourceNames.Add(pdff.ResourceName);
                            continue;
                        }
                        else
                        {
                            // One or more glyphs are missing. Use different font.
                            fontItem = pdff.Font.MatchingFontItem;
                        }                      
                    }
                    // One-byte fonts don't need checking. If not in Symbol, it'll take on standard encoding.
                    else
                    {
                        fontResourceNames.Add(pdff.ResourceName);
                        continue;
                    }
                }

                // Definitely didn't find PDFFontItem, get new PDFFontItem.
                unPDFfontItem = CreateEmbeddedFontItem(pFormObject, fontItem, glyphs);
                // Keyed by the original item so CascadeFontEmbedUpdate can swap it wherever it
                // appears in the tree.
                realItems.Add(fi, unPDFfontItem);
                fontResourceNames.Add(unPDFfontItem.ResourceName);
            }

            // Get rid of those PDFFontItems that we didn't use.
            if (pFormObject is Page &&
                pFormObject.Document == mAnnotation.Document &&
                mEmbedFonts)
            {
                // Only when drawing onto a page of the annotation's own document with embedding
                // enabled are annotation fonts left unused by this text removed from the page
                // resources and the font catalog.
                List<PDFFont> annotationFonts = mAnnotation.GetFonts();
                if (annotationFonts != null && mEmbedFonts)
                {
                    // Runs from the end so removals cannot shift entries not yet visited.
                    for (int i = annotationFonts.Count - 1; i >= 0; i--)
                    {
                        PDFFont af = annotationFonts[i];
                        if (fontResourceNames.Contains(af.ResourceName) == false)
                        {
                            pFormObject.SetResource("Font", af.ResourceName, null);
                            pFormObject.Document.FontCatalog.RemoveFont(af, pFormObject);
                        }
                    }
                }
            }

            // Apply our embedded fonts to the text.
            List<AFontItem> fontList = new List<AFontItem>();
            // Applies the substitutes through the tree and collects the fonts now in use, which
            // become the new mFoundFontItems.
            mBody.CascadeFontEmbedUpdate(realItems, fontList);
            mFoundFontItems = fontList;

            // Deal with word wrap stuff.
            pPCBRenderer.RectangleF = pTextArea;
            // The renderer is pointed at the requested area before drawing, since it may have been
            // built with a different rectangle.
            pPCBRenderer.Render(ARTRenderer.RenderModeEnu.Normal);
        }



        #endregion Render

        #region Style & Accessors

        /// <summary>
        /// The body's colour, even when characters carry their own colours.
        /// </summary>
        public Color DefaultColor
		{
			get
			{
                return mBody.Color;
			}
        }

        /// <summary>
        /// When the body has no child elements but characters exist, the first character's element
        /// decides; otherwise the body does. The substitution flag is discarded. The Default
        /// properties below follow the same rule.
        /// </summary>
        public AFontItem GetDefaultFontItem(bool pUsePDFFonts)
        {            
            bool substituted;

            if (mBody.Children.Count == 0 && mChars.Count > 0)
            {
                return mChars[0].Parent.GetApplicableAFontItem(pUsePDFFonts, false, out substituted);
            }
            else
            {
                return mBody.GetApplicableAFontItem(pUsePDFFonts, false, out substituted);
            }
        }

        public Standard14.FontStyleEnu DefaultFontStyle
        {
            get
            {
                if (mBody.Children.Count == 0 && mChars.Count > 0)
                {
                    return mChars[0].Parent.FontStyle;
                }
                else
                {
                    return mBody.FontStyle;
                }
            }
        }

		public float DefaultFontSize
		{
			get
			{
				if (mBody.Children.Count == 0 && mChars.Count > 0)
				{
					return mChars[0].Parent.FontSize;
				}
				else
				{
					return mBody.FontSize;
				}
			}
		}

        public bool DefaultUnderline
        {
            get
            {
                if (mBody.Children.Count == 0 && mChars.Count > 0)
                {
                    return mChars[0].Parent.Underline;
                }
                else
                {
                    return mBody.Underline;
                }
            }
        }

        public bool DefaultStrikeThrough
        {
            get
            {
                if (mBody.Children.Count == 0 && mChars.Count > 0)
                {
                    return mChars[0].Parent.LineThrough;
                }
                else
                {
                    return mBody.LineThrough;
                }
            }
        }

        public bool DefaultSubscript
        {
            get
            {
                if (mBody.Children.Count == 0 && mChars.Count > 0)
                {
                    return mChars[0].Parent.Subscript;
                }
                else
                {
                    return mBody.Subscript;
                }
            }
        }

        public bool DefaultSuperscript
        {
            get
            {
                if (mBody.Children.Count == 0 && mChars.Count > 0)
                {
                    return mChars[0].Parent.Superscript;
                }
                else
                {
                    return mBody.Superscript;
                }
            }
        }

        public Annotation.JustificationEnu DefaultJustification
        {
            get
            {
                if (mBody.Children.Count == 0 && mChars.Count > 0)
                {
                    return mChars[0].Parent.Justification;
                }
                else
                {
                    return mBody.Justification;
                }
            }
        }

        public float DefaultMargin
        {
            get
            {
                if (mBody.Children.Count == 0 && mChars.Count > 0)
                {
                    return mChars[0].Parent.Margin;
                }
                else
                {
                    return mBody.Margin;
                }
            }
        }

        public bool DefaultMarginSet
        {
            get
            {
                if (mBody.Children.Count == 0 && mChars.Count > 0)
                {
                    return mChars[0].Parent.MarginSet;
                }
                else
                {
                    return mBody.MarginSet;
                }
            }
        }

        public float DefaultLineHeight
        {
            get
            {
                if (mBody.Children.Count == 0 && mChars.Count > 0)
                {
                    return mChars[0].Parent.LineHeight;
                }
                else
                {
                    return mBody.LineHeight;
                }
            }
        }

        /// <summary>
        /// A null string matches only empty text. Otherwise lengths must match exactly and each
        /// character is compared using its PDF form rather than its stored char.
        /// </summary>
        public bool CompareToFlatText(string pText)
        {
            if (pText == null)
            {
                return (mChars.Count == 0);
            }

            int length = Count;
            if (length != pText.Length)
            {
                return false;
            }

            for(int i = 0; i < length; i++)
            {
                // GetPDFChar can differ from Char, so this comparison is against the PDF form of
                // each character.
                char rtc = mChars[i].GetPDFChar();
                if (pText[i] != rtc)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Built by walking the element tree, not from the character list.
        /// </summary>
        public string GetFlatText()
        {
            StringBuilder sb = new StringBuilder();
            mBody.GetFlatText(sb);
            return sb.ToString();
        }

        public int Count
        {
            get
            {
                return mChars.Count;
            }
        }

        /// <summary>
        /// Returns the stored char, not the PDF form used by CompareToFlatText and CopyPlainText.
        /// </summary>
        public char GetCharAt(int pIndex)
        {
            return mChars[pIndex].Char;
        }

        public RTChar this[int pIndex]
        {
            get
            {
                return mChars[pIndex];
            }
        }

        public int IndexOf(RTChar pChar)
        {
            return mChars.IndexOf(pChar);
        }

        /// <summary>
        /// Delete a character at an index
        /// </summary>
        /// <param name="pIndex">Index of char to delete</param>
        public void Delete(int pIndex, bool pTriggerEvent)
        {
            // Removes the character from its TextElement and from the flat list; an index outside
            // 0 to Count minus one throws IndexOutOfRangeException before anything changes.
            int l = mChars.Count;
            if (pIndex < l && pIndex >= 0)
            {
                RTChar c = mChars[pIndex];                
                TextElement ele = c.Parent;

                ele.RemoveChar(c);
                mChars.RemoveAt(pIndex);
            }
            else
            {
                throw new IndexOutOfRangeException();
            }

            if (pTriggerEvent)
            {
                // Reported as an empty new range ending at pIndex with the old range one longer.
                DoTextChanged(pIndex, pIndex, pIndex+1);
            }
        }

        public void Delete(int pIndex)
        {
            Delete(pIndex, true);
        }

        public void Delete(int pIndex, int pCount)
        {
            Delete(pIndex, pCount, true);
        }

        /// <summary>
        /// Delete a series of characters.
        /// </summary>
        /// <param name="pIndex">Starting index.</param>
        /// <param name="pCount">Number of characters to remove.</param>
        public void Delete(int pIndex, int pCount, bool pTriggerEvent)
        {
            // The whole range is checked first, so either every character is removed or none and
            // an exception is thrown.
            int l = mChars.Count;
            if (pIndex + pCount <= l && pIndex >= 0)
            {
                // start at the end and work back.
                int stop = pIndex + pCount - 1;
                // Deleting from the end backwards keeps the lower indices valid; for example
                // Delete(2, 3) removes 4, 3 and then 2 and reports 2, 2, 5.
                for (int i = stop; i >= pIndex; i--)
                {
                    // Single deletes stay silent so listeners get one notification for the whole
                    // range.
                    Delete(i, false);
                }
            }
            else
            {
                throw new IndexOutOfRangeException();
            }

            if (pTriggerEvent)
            {
                DoTextChanged(pIndex, pIndex, pIndex + pCount);
            }
        }

        public void InsertUnsafe(int pIndex, RTChar pChar)
        {
            InsertUnsafe(pIndex, pChar, true);
        }

        /// <summary>
        /// Insert a character not wrapped by an element.
        /// This should only be called once the character has
        /// been properly placed within the element structure.
        /// </summary>
        /// <param name="pIndex">Index in results list to insert at.</param>
        /// <param name="pChar">The character.</param>
        public void InsertUnsafe(int pIndex, RTChar pChar, bool pTriggerEvent)
        {
            // Only the flat list is updated; the caller must already have put pChar into the right
            // TextElement at the matching position.
            mChars.Insert(pIndex, pChar);

            if (pTriggerEvent)
            {
                DoTextChanged(pIndex, pIndex+1, pIndex);
            }
        }

        /// <summary>
        /// Insert a string of characters.
        /// </summary>
        /// <param name="pIndex">Index in del list to insert at.</param>
        /// <param name="pString">The string</param>
        public void Insert(int pIndex, string pString)
        {
            // The string goes in at pIndex with a single notification covering its whole length.
            Insert(pIndex, pString, true);
        }

        public void Insert(int pIndex, string pString, bool pTriggerEvent)
        {
            // Null and empty strings change nothing and raise no notification.
            if (pString == null)
            {
                return;
            }

            int length = pString.Length;
            if (length == 0)
            {
                return;
            }


            AFontItem lastNonSymbolicFont;

            // The font hint starts from the character currently at pIndex, or the body font at the
            // end; it is passed to each new character as the last non-symbolic font.
            if (pIndex < mChars.Count)
            {
                lastNonSymbolicFont = mChars[pIndex].Parent.FontItem;
            }
            else
            {
                lastNonSymbolicFont = mBody.FontItem;
            }

            RTChar newRTChar;
            AFontItem afi;

            // Characters go in from last to first, each at pIndex, so they end up in the original
            // order; for "ab" at 3, 'b' is inserted at 3 and then 'a' at 3 pushes it to 4.
            for (int i = length-1; i >= 0; i--)
            {
                char c = pString[i];

                newRTChar = Insert(pIndex, c, false, lastNonSymbolicFont);
                afi = newRTChar.Parent.FontItem;

                // A character that landed in a symbol font does not replace the hint, so later
                // characters keep the previous non-symbolic font.
                if (afi.Symbol == false)
                {
                    lastNonSymbolicFont = afi;
                }
            }

            if (pTriggerEvent)
            {
                DoTextChanged(pIndex, pIndex + pString.Length, pIndex);
            }
        }

        /// <summary>
        /// Insert a character.
        /// </summary>
        /// <param name="pIndex">Index in list to insert at.</param>
        /// <param name="pChar">Character to insert.</param>
        public RTChar Insert(int pIndex, char pChar)
        {
            // Inserts with notification and no font hint.
            return Insert(pIndex, pChar, true, null);
        }

        /// <summary>
        /// Insert a character.
        /// </summary>
        /// <param name="pIndex">Index in list to insert at.</param>
        /// <param name="pChar">Character to insert.</param>
        public RTChar Insert(int pIndex, char pChar, bool pTriggerEvent)
        {
            // Inserts with no font hint, leaving font choice to the element receiving the
            // character.
            return Insert(pIndex, pChar, pTriggerEvent, null);
        }

        /// <summary>
        /// Insert a character.
        /// </summary>
        /// <param name="pIndex">Index in list to insert at.</param>
        /// <param name="pChar">Character to insert.</param>
        public RTChar Insert(int pIndex, char pChar, bool pTriggerEvent, AFontItem pLastNonSymbolicFont)
        {
            // Places one character both in the tree and in the flat list and returns the new
            // RTChar; pIndex equal to Count appends, anything larger throws
            // IndexOutOfRangeException.
            RTChar newChar;
            int l = mChars.Count;

            if (pIndex < l)
            {
                RTChar c = mChars[pIndex];

                // Need to handle the case of character insertion before the return character at the beginning of a span.
                // In this case, it's unclear which span the character should belong, so default to the preceded span.
                newChar = null;
				bool charAdded = false;
                // Applies when the insertion point is a newline character and something precedes
                // it.
                if (c.CharType == RTChar.CharTypeEnu.NEWLINE && pIndex > 0)
                {
                    RTChar prevChar = mChars[pIndex-1];
                    // If the preceding character is also a carriage return, the new character goes
                    // before the newline instead, as in the general case.
                    if (prevChar.Char != '\r')
                    {
                        c = prevChar;
                        TextElement c_parent = c.Parent;
                        // Added to the element of the preceding character with Add, so the newline
                        // keeps its own element.
                        newChar = c_parent.Add(pChar, pLastNonSymbolicFont);
						charAdded = true;
                    }
                }

				if (!charAdded)
				{
					TextElement c_parent = c.Parent;
					newChar = c_parent.AddBefore(c, pChar, pLastNonSymbolicFont);
				}

                // The flat list gets the character at pIndex in both branches, matching where it
                // was placed in the tree.
                mChars.Insert(pIndex, newChar);
            }
            // If Index == length, we have an end of string insert.
            // Make a new one.
            else if (pIndex == l)
            {
                // Add updates the flat list itself, so it is not inserted again here.
                newChar = Add(pChar, false, pLastNonSymbolicFont);
            }
            else
            {
                throw new IndexOutOfRangeException();
            }

            if (pTriggerEvent)
            {
                DoTextChanged(pIndex, pIndex + 1, pIndex);
            }

            return newChar;
        }

        #endregion

        #region Addition

        /// <summary>
        /// Add a character at the end.
        /// </summary>
        /// <param name="pChar">The character.</param>
        private RTChar Add(char pChar, bool pTriggerEvent)
        {
            // Appends without a font hint.
            return Add(pChar, pTriggerEvent, null);
        }

        /// <summary>
        /// Appends one character at the end of the text, into the element of the current last
        /// character, or into a first text element when the text is empty.
        /// </summary>
        private RTChar Add(char pChar, bool pTriggerEvent, AFontItem pLastNonSymbolicFont)
        {
            int pStart = mChars.Count;
            RTChar newChar;

            if (pStart == 0)
            {
                // Add text element in.
                TextElement textElement = null;
                // With no characters yet, the container at the bottom of the first-child chain
                // receives the text.
                List<AElement> children = DeepestSingleChild(mBody).Children;

                foreach (AElement aElement in children)
                {
                    textElement = aElement as TextElement;
                    if (textElement != null)
                    {
                        break;
                    }
                }

                // No text element exists there yet, so one is created before the character is
                // added.
                if (textElement == null)
                {
                    textElement = DeepestSingleChild(mBody).AddTextElement();
                }

                newChar = textElement.Add(pChar, pLastNonSymbolicFont);
                mChars.Add(newChar);
            }
            else
            {
                // Appending to the last character's element keeps new text in the style of the
                // text before it.
                RTChar prevChar = mChars[pStart - 1];
                TextElement c_parent = prevChar.Parent;

                newChar = c_parent.Add(pChar, pLastNonSymbolicFont);
                mChars.Add(newChar);
            }


            if (pTriggerEvent)
            {
                DoTextChanged(pStart, pStart + 1, pStart);
            }

            return newChar;
        }

        /// <summary>
        /// Return Deepest single child.
        /// </summary>
        /// <param name="pElement"></param>
        /// <returns></returns>
        private AElement DeepestSingleChild(AElement pElement)
        {
            // Follows only the first child down and stops at the element whose first child is a
            // TextElement, or at a leaf; for body, span, text it returns the span.
            if (pElement.Children.Count > 0)
            {
                // only traverse into single children (all char are in one heirarchy path).
                AElement c = pElement.Children[0];

                if (c is TextElement)
                {
                    return pElement;
                }
                else
                {
                    // Single? Good.
                    return DeepestSingleChild(c);
                }
            }
            else
            {
                return pElement;
            }
        }

        private AElement GetFirstDeepElement()
        {
            return GetFirstDeepElement(mBody);
        }

        /// <summary>
        /// Follows first children down to a leaf and returns it.
        /// </summary>
        private AElement GetFirstDeepElement(AElement pElement)
        {
            List<AElement> children = pElement.Children;
            int c_l = children.Count;
            if (c_l > 0)
            {
                return GetFirstDeepElement(children[0]);
            } 
            else
            {
                return pElement;
            }
        }

        private AElement GetLastDeepElement()
        {
            return GetLastDeepElement(mBody);
        }

        /// <summary>
        /// Follows last children down to a leaf, which AddSpan uses as the end of the text.
        /// </summary>
        private AElement GetLastDeepElement(AElement pElement)
        {
            List<AElement> children = pElement.Children;
            int c_l = children.Count;
            if (c_l > 0)
            {
                return GetLastDeepElement(children[c_l-1]);
            }
            else
            {
                return pElement;
            }
        }

        /// <summary>
        /// Add a character at the end.
        /// </summary>
        /// <param name="pChar">The character.</param>
        public void Add(char pChar)
        {
            // Appends one character and raises a notification.
            Add(pChar, true);
        }

        public void Add(string pString)
        {
            if(pString == null){
                return;
            }

			// Windows line ends are reduced to a single carriage return so each line break is one
			// character; "a\r\nb" becomes three characters and the notification uses that shorter
			// length.
			pString = pString.Replace("\r\n", "\r");

            int pStart = mChars.Count;
            AFontItem lastNonSymbolicFont;

            // The hint comes from the last character's font, or the body font when the text is
            // empty.
            if (pStart > 0)
            {
                lastNonSymbolicFont = mChars[pStart-1].Parent.FontItem;
            }
            else
            {
                lastNonSymbolicFont = mBody.FontItem;
            }

            AFontItem afi;
            RTChar newChar;

            // Characters are appended silently and a single notification covers the whole string.
            foreach (char c in pString)
            {
                newChar = Add(c, false, lastNonSymbolicFont);
                afi = newChar.Parent.FontItem;
                if (!afi.Symbol)
                {
                    lastNonSymbolicFont = afi;
                }
            }

            DoTextChanged(pStart, pStart + pString.Length, pStart);
        }

        /// <summary>
        /// Add a span to the text.
        /// </summary>
        public SpanElement AddSpan()
        {
            // Starts from the deepest last element; a TextElement is replaced by its container so
            // the new span is placed beside that container.
            AElement jumpElement = GetLastDeepElement();
            if (jumpElement is TextElement)
            {
                jumpElement = jumpElement.Parent;
            }

            SpanElement newSpan = null;
            AElement prnt = jumpElement.Parent;

            // When the container has a parent, the span is added as its sibling and takes a copy
            // of its styles; when it is the body, the span becomes a child of the body with no
            // styles copied.
            if (prnt != null)
            {
                newSpan = new SpanElement(this, prnt);
                prnt.AddChild(newSpan);
                newSpan.InitializeStyle(jumpElement.GetStylesForCopy());
            }
            else
            {
                newSpan = new SpanElement(this, jumpElement);
                jumpElement.AddChild(newSpan);
            }

            // Every new span gets one TextElement, which Paste reads back as its first child.
            newSpan.AddTextElement();

            return newSpan;
        }


        #endregion

        #region Style Ops

        /// <summary>
        /// Each value selects a comparison and setter pair in SetStyle and GetRichTextStyleItem;
        /// the expected boxed value type differs per entry.
        /// </summary>
        public enum RichTextStyleSetEnu
        {
            TextColor,
            Font,
            FontStyle,
            FontSize,
            Underline,
            StrikeThrough,
            Subscript,
            Superscript,
            Justification,
            LineHeight,
        }

        /// <summary>
        /// Applies the style to the whole text, 0 to Count.
        /// </summary>
        public bool SetStyle(RichTextStyleSetEnu pStyle, object pStyleObj)
        {
            return SetStyle(pStyle, pStyleObj, 0, Count);
        }

        public bool SetStyle(RichTextStyleSetEnu pStyle, object pStyleObj, int pStartPosition, int pEndPosition)
        {
            // A negative start or an end past Count returns false and changes nothing; a start
            // after the end is swapped later in the private overload.
            if (pStartPosition < 0 || pEndPosition > Count)
            {
                return false;
            }

            switch (pStyle)
            {
                case RichTextStyleSetEnu.TextColor:
                    // Colours are compared and passed as ARGB integers, so two colours with the
                    // same components match even if they came from different names.
                    Color c = (Color)pStyleObj;
                    return SetStyle(delegate(AElement pElement, object pObj) {
                        int i = (int)pObj;
                        int d = pElement.Color.ToArgb();
                        return i == d;
                    }, delegate(AElement pElement, object pObj) {
                        Color c2 = Color.FromArgb((int)pObj);
                        pElement.Color = c2;
                    }, c.ToArgb(), pStartPosition, pEndPosition);
                // A value that is not an AFontItem never matches and the setter then does nothing,
                // yet the element still counts as changed.
                case RichTextStyleSetEnu.Font:
                    return SetStyle(delegate(AElement pElement, object pObj) {
                        AFontItem fi_2 = pObj as AFontItem;
                        if (fi_2 != null){
                            return pElement.FontItem == fi_2;
                        }
						return false;
                    }, delegate(AElement pElement, object pObj) {
                        AFontItem fi_3 = pObj as AFontItem;
                        if (fi_3 != null)
                        {
                            pElement.SetFontItem(fi_3);
                        }
                    }, pStyleObj, pStartPosition, pEndPosition);
                case RichTextStyleSetEnu.FontStyle:
                    return SetStyle(delegate(AElement pElement, object pObj) {
                        Standard14.FontStyleEnu fs = (Standard14.FontStyleEnu)pObj;
                        return pElement.FontStyle == fs;
                    }, delegate(AElement pElement, object pObj) {
                        Standard14.FontStyleEnu fs_2 = (Standard14.FontStyleEnu)pObj;
                        pElement.FontStyle = fs_2;
                    }, pStyleObj, pStartPosition, pEndPosition);
                // pStyleObj must be a boxed float; a boxed double or int makes the unboxing cast
                // throw InvalidCastException. The comparison is exact float equality.
                case RichTextStyleSetEnu.FontSize:
                    return SetStyle(delegate(AElement pElement, object pObj) {
                        float fSize = (float)pObj;
                        return pElement.FontSize == fSize;
                    }, delegate(AElement pElement, object pObj) {
                        float fSize = (float)pObj;
                        pElement.FontSize = fSize;
                    }, pStyleObj, pStartPosition, pEndPosition);
                // The boolean cases require a boxed bool; any other type throws on the cast.
                case RichTextStyleSetEnu.Underline:
                    return SetStyle(delegate(AElement pElement, object pObj) {
                        bool stl = (bool)pObj;
                        return pElement.Underline == stl;
                    }, delegate(AElement pElement, object pObj) {
                        bool stl = (bool)pObj;
                        pElement.Underline = stl;
                    }, pStyleObj, pStartPosition, pEndPosition);
                case RichTextStyleSetEnu.StrikeThrough:
                    return SetStyle(delegate(AElement pElement, object pObj) {
                        bool stl = (bool)pObj;
                        return pElement.LineThrough == stl;
                    }, delegate(AElement pElement, object pObj) {
                        bool stl = (bool)pObj;
                        pElement.LineThrough = stl;
                    }, pStyleObj, pStartPosition, pEndPosition);
                case RichTextStyleSetEnu.Subscript:
                    return SetStyle(delegate(AElement pElement, object pObj) {
                        bool stl = (bool)pObj;
                        return pElement.Subscript == stl;
                    }, delegate(AElement pElement, object pObj) {
                        bool stl = (bool)pObj;
                        pElement.Subscript = stl;
                    }, pStyleObj, pStartPosition, pEndPosition);
                case RichTextStyleSetEnu.Superscript:
                    return SetStyle(delegate(AElement pElement, object pObj) {
                        bool stl = (bool)pObj;
                        return pElement.Superscript == stl;
                    }, delegate(AElement pElement, object pObj) {
                        bool stl = (bool)pObj;
                        pElement.Superscript = stl;
                    }, pStyleObj, pStartPosition, pEndPosition);
                case RichTextStyleSetEnu.Justification:
                    return SetStyle(delegate(AElement pElement, object pObj) {
                        Annotation.JustificationEnu just = (Annotation.JustificationEnu)pObj;
                        return just == pElement.Justification;
                    }, delegate(AElement pElement, object pObj) {
                        Annotation.JustificationEnu just = (Annotation.JustificationEnu)pObj;
                        pElement.Justification = just;
                    }, pStyleObj, pStartPosition, pEndPosition);
                // Matches only when both the relative line height and the absolute one agree; for
                // lineHeight 1.0 and FontSize 10 the absolute value expected is 1.0 × 10 × 1.15 =
                // 11.5.
                case RichTextStyleSetEnu.LineHeight:
                    return SetStyle(delegate(AElement pElement, object pObj) {
                        float lineHeight = (float)pObj;
                        if (PDFNumber.ComparePDFNumbers(lineHeight * pElement.FontSize * 1.15f, pElement.LineHeightAbsolute) != 0)
                        {
                            return false;
                        }
                        return (PDFNumber.ComparePDFNumbers(lineHeight, pElement.LineHeight) == 0);
                    }, delegate(AElement pElement, object pObj) {
                        float lineHeight = (float)pObj;
                        pElement.LineHeight = lineHeight;
                    }, pStyleObj, pStartPosition, pEndPosition);
                // Unlisted values return false and change nothing.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Packages the same comparison and setter pairs as SetStyle into a RichTextStyleItem for
        /// later use; an unlisted style gives null.
        /// </summary>
        public RichTextStyleItem GetRichTextStyleItem(RichTextStyleSetEnu pStyle, object pStyleObj)
        {
            switch (pStyle)
            {
                // Stores the ARGB integer as the value, so the delegates work with it exactly as
                // in SetStyle.
                case RichTextStyleSetEnu.TextColor:
                    Color c = (Color)pStyleObj;
                    return new RichTextStyleItem(pStyle,
                            delegate(AElement pElement, object pObj) {
                                int i = (int)pObj;
                                int d = pElement.Color.ToArgb();
                                return i == d;
                            },
                            delegate(AElement pElement, object pObj) {
                                Color c2 = Color.FromArgb((int)pObj);
                                pElement.Color = c2;
                            }, c.ToArgb());
                case RichTextStyleSetEnu.Font:
                    return new RichTextStyleItem(pStyle,
                            delegate(AElement pElement, object pObj) {
                                AFontItem fi_2 = pObj as AFontItem;
                                if (fi_2 != null){
                                    return pElement.FontItem == fi_2;
                                }
                                return false;
                            },
                            delegate(AElement pElement, object pObj) {
                                AFontItem fi_3 = pObj as AFontItem;
                                if (fi_3 != null)
                                {
                                    pElement.SetFontItem(fi_3);
                                }
                            }, pStyleObj);
                case RichTextStyleSetEnu.FontStyle:
                    return new RichTextStyleItem(pStyle,
                        delegate(AElement pElement, object pObj) {
                            Standard14.FontStyleEnu fs = (Standard14.FontStyleEnu)pObj;
                            return pElement.FontStyle == fs;
                        },
                        delegate(AElement pElement, object pObj) {
                            Standard14.FontStyleEnu fs_2 = (Standard14.FontStyleEnu)pObj;
                            pElement.FontStyle = fs_2;
                        }, pStyleObj);
                case RichTextStyleSetEnu.FontSize:
                    return new RichTextStyleItem(pStyle,
                        delegate(AElement pElement, object pObj) {
                            float fSize = (float)pObj;
                            return pElement.FontSize == fSize;
                        },
                        delegate(AElement pElement, object pObj) {
                            float fSize = (float)pObj;
                            pElement.FontSize = fSize;
                        }, pStyleObj);
                case RichTextStyleSetEnu.Underline:
                    return new RichTextStyleItem(pStyle, 
                        delegate(AElement pElement, object pObj) {
                            bool stl = (bool)pObj;
                            return pElement.Underline == stl;
                        },
                        delegate(AElement pElement, object pObj) {
                            bool stl = (bool)pObj;
                            pElement.Underline = stl;
                        }, pStyleObj);
                case RichTextStyleSetEnu.StrikeThrough:
                    return new RichTextStyleItem(pStyle,
                        delegate(AElement pElement, object pObj) {
                            bool stl = (bool)pObj;
                            return pElement.LineThrough == stl;
                        },
                        delegate(AElement pElement, object pObj) {
                            bool stl = (bool)pObj;
                            pElement.LineThrough = stl;
                        }, pStyleObj);
                case RichTextStyleSetEnu.Subscript:
                    return new RichTextStyleItem(pStyle,
                        delegate(AElement pElement, object pObj) {
                            bool stl = (bool)pObj;
                            return pElement.Subscript == stl;
                        }, 
                        delegate(AElement pElement, object pObj) {
                            bool stl = (bool)pObj;
                            pElement.Subscript = stl;
                        }, pStyleObj);
                case RichTextStyleSetEnu.Superscript:
                    return new RichTextStyleItem(pStyle,
                        delegate(AElement pElement, object pObj) {
                            bool stl = (bool)pObj;
                            return pElement.Superscript == stl;
                        },
                        delegate(AElement pElement, object pObj) {
                            bool stl = (bool)pObj;
                            pElement.Superscript = stl;
                        }, pStyleObj);
                case RichTextStyleSetEnu.Justification:
                    return new RichTextStyleItem(pStyle,
                        delegate(AElement pElement, object pObj) {
                            Annotation.JustificationEnu just = (Annotation.JustificationEnu)pObj;
                            return just == pElement.Justification;
                        },
                        delegate(AElement pElement, object pObj) {
                            Annotation.JustificationEnu just = (Annotation.JustificationEnu)pObj;
                            pElement.Justification = just;
                        }, pStyleObj);
                case RichTextStyleSetEnu.LineHeight:
                    return new RichTextStyleItem(pStyle,
                        delegate(AElement pElement, object pObj) {
                            float lineHeight = (float)pObj;
                            if (PDFNumber.ComparePDFNumbers(lineHeight * pElement.FontSize * 1.15f, pElement.LineHeightAbsolute) != 0)
                            {
                                return false;
                            }
                            return (PDFNumber.ComparePDFNumbers(lineHeight, pElement.LineHeight) == 0);
                        },
                        delegate(AElement pElement, object pObj) {
                            float lineHeight = (float)pObj;
                            pElement.LineHeight = lineHeight;
                        }, pStyleObj);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Works for every style: the comparison decides whether an element already has the value,
        /// the setter applies it, and the result tells whether anything changed.
        /// </summary>
        private bool SetStyle(HandlerRichTextStyleComparison pComparisonDelegate, HandlerRichTextStyleSetter pSetterDelegate, object pCompareValue, int pStartIndex, int pEndIndex)
        {
            bool result = false;

            // Reversed bounds are swapped, so a selection made right to left works the same.
            if (pStartIndex > pEndIndex)
            {
                int c = pStartIndex;
                pStartIndex = pEndIndex;
                pEndIndex = c;
            }

            // short circuit on empty body
			if (Count == 0)
			{
				// With no characters only the body style can change, which sets the style new text
				// will start with.
				if (!pComparisonDelegate(mBody, pCompareValue))
				{
					pSetterDelegate(mBody, pCompareValue);
					result = true;
				}
			} 
			else 
			{
				// Characters are grouped by the TextElement holding them, so each group is styled
				// as one piece.
				if (pStartIndex >= 0)
				{
					// Split everything into elements
					List<List<RTChar>> pCL = SpaltElementen(pStartIndex, pEndIndex);

					foreach (List<RTChar> L in pCL)
					{
						TextElement pTE = L[0].Parent;

						// Groups already showing the value are left alone and do not count as a
						// change.
						if (!pComparisonDelegate(pTE, pCompareValue))
						{
							// Splits the element so only the characters from the group's first to
							// last get their own element; characters outside the range keep the
							// old style.
							AElement sLE = pTE.SplitSpan(L[0], L[L.Count - 1]);

							//set the format on this
							pSetterDelegate(sLE, pCompareValue);

							// Apply to all single-child parents...
							AElement parent = sLE.Parent;
							// Ancestors with a single child cover exactly the same text, so they
							// take the value too and do not override it when inherited.
							while (parent != null && parent.Children.Count == 1)
							{
								pSetterDelegate(parent, pCompareValue);
								parent = parent.Parent;
							}

							// And OR the result values
							result = true;
						}
					}
				}

				// Only a range spanning the whole text also changes the body, so new text typed
				// afterwards keeps the style.
				if (pStartIndex == 0 && pEndIndex == mChars.Count)
                {
                    if (!pComparisonDelegate(mBody, pCompareValue))
                    {
                        pSetterDelegate(mBody, pCompareValue);
                        result = true;
                    }
                }
            }

            // Reported as 0, 0, 0: the characters are unchanged, but listeners, including word
            // wrap, must redo layout.
            if (result)
            {
                DoTextChanged(0, 0, 0);
            }

            return result;
        }

        /// <summary>
        /// Breaks the range pStart to pEnd into runs of consecutive characters with the same
        /// Parent; for "ab" in one element and "c" in another it returns [a, b] and [c]. A parent
        /// that appears again later starts a new run.
        /// </summary>
        private List<List<RTChar>> SpaltElementen(int pStart, int pEnd)
        {
            List<List<RTChar>> LC = new List<List<RTChar>>();
            List<RTChar> L = new List<RTChar>();
            AElement le = null;

            for (int i = pStart; i < pEnd; i++)
            {
                RTChar c = this[i];
                // A run ends whenever the parent changes, so the first character never closes an
                // empty list.
                if (c.Parent != le && L.Count > 0)
                {
                    LC.Add(L);
                    L = new List<RTChar>();
                }
                L.Add(c);
                le = c.Parent;
            }

            // The final run is added here because the loop only adds a run when the next one
            // starts.
            if (L.Count > 0)
            {
                LC.Add(L);
            }
            return LC;
        }

        #endregion Style Ops

        #region Copy/Paste

        /// <summary>
        /// Copies the whole text; empty text still yields one group with no text and the body
        /// styles, so pasting it passes the style on.
        /// </summary>
        public RichTextCopyItem Copy()
        {
            RichTextCopyItem pRTCI = Copy(0, Count);
            if (pRTCI == null)
            {
				// Return the body style unless there IS something to copy.
                Dictionary<string, string> bodyStyle = mBody.GetStylesForCopy();
                RichTextCopyItem.RichTextCopyItemItem newGrouping = new RichTextCopyItem.RichTextCopyItemItem("");
                newGrouping.Styles = bodyStyle;
                pRTCI = new RichTextCopyItem();
                pRTCI.AddGroup(newGrouping);
            }
            return pRTCI;
        }

        /// <summary>
        /// Reversed bounds are swapped; an empty or out-of-range selection gives null rather than
        /// an empty item, and each run from SpaltElementen becomes one styled group.
        /// </summary>
        public RichTextCopyItem Copy(int pStartPosition, int pEndPosition){
            if (pStartPosition > pEndPosition)
            {
                int c = pStartPosition;
                pStartPosition = pEndPosition;
                pEndPosition = c;
            }

            if (pStartPosition == pEndPosition)
            {
                return null;
            }

            if (pStartPosition < 0 || pEndPosition > mChars.Count)
            {
                return null;
            }

            List<List<RTChar>> charGroups = SpaltElementen(pStartPosition, pEndPosition);
            RichTextCopyItem newCI = new RichTextCopyItem(charGroups);

            return newCI;
        }

        /// <summary>
        /// Same bound rules as Copy. Characters use their PDF form, and line breaks are widened
        /// back to carriage return plus line feed for the clipboard; for example "a\rb" becomes
        /// "a\r\nb".
        /// </summary>
        public string CopyPlainText(int pStartPosition, int pEndPosition)
        {
            if (pStartPosition > pEndPosition)
            {
                int c = pStartPosition;
                pStartPosition = pEndPosition;
                pEndPosition = c;
            }

            if (pStartPosition == pEndPosition)
            {
                return null;
            }

            if (pStartPosition < 0 || pEndPosition > mChars.Count)
            {
                return null;
            }

            StringBuilder sb = new StringBuilder();
    
            for(int i = pStartPosition; i < pEndPosition; i++)
            {
                sb.Append(mChars[i].GetPDFChar());
            }

            string plainText = sb.ToString();            
            plainText = plainText.Replace("\r", "\r\n");

            return plainText;
        }

        /// <summary>
        /// Replaces the content with the copied groups, pasted silently at 0, with one notification
        /// for the whole replacement.
        /// </summary>
        public void LoadCopyItem(RichTextCopyItem pCopyItem)
        {
            int oldCount = mChars.Count;
            mChars.Clear();
            mBody.Clear();
            Paste(pCopyItem, 0, false);
            DoTextChanged(0, mChars.Count, oldCount);
        }

        /// <summary>
        /// Paste text from clipboard, as well as styling info.
        /// </summary>
        /// <param name="pCopyItem">Copy item to paste, presumably from the clipboard, but 
        /// could be from a show properties dialog when the document is set up to do so.</param>
        /// <param name="pIndex">Cursor position.</param>
        public void Paste(RichTextCopyItem pCopyItem, int pIndex)
        {
            Paste(pCopyItem, pIndex, true);
        }

        /// <summary>
        /// Each copied group becomes its own span with the copied styles, placed before the
        /// character at the cursor or appended at the end.
        /// </summary>
        public void Paste(RichTextCopyItem pCopyItem, int pIndex, bool pTriggerEvent)
        {
            int length = mChars.Count;

            // These copywrite styles to the group of newly created text elements.
            List<RichTextCopyItem.RichTextCopyItemItem> groups = pCopyItem.RTCopyItemsList;

            int charCountNew = 0;

            // An index inside the text inserts before the character currently there; any other
            // index appends, while the notification still reports pIndex.
            if (pIndex < length)
            {
                // currentIndex moves past each inserted character, so mChars[currentIndex] stays
                // the original character at the cursor and the next group lands after the previous
                // one.
                int currentIndex = pIndex;
                foreach (RichTextCopyItem.RichTextCopyItemItem rtci in groups)
                {
                    RTChar chr = mChars[currentIndex];
                    TextElement textEle = chr.Parent;

                    // Create span before point of insertion.
                    SpanElement newSpan = textEle.InsertSpanBefore(chr);

                    // Exchange the new spans style with the copied style code.
                    newSpan.InitializeStyle(rtci.Styles);

                    // When the annotation forces centring, it overrides whatever justification the
                    // copied styles carried.
                    if (mAnnotation.RichTextForceCenterJustify)
                    {
                        newSpan.Justification = Annotation.JustificationEnu.Center;
                    }

                    // The new span's first child is the text element that receives the pasted
                    // characters.
                    TextElement t = newSpan.Children[0] as TextElement;

                    // Insert the copied text.
                    string toInsert = rtci.Text;
                    foreach (char c in toInsert)
                    {
                        RTChar newChar = t.Add(c);
                        // The flat list is updated alongside the tree so later indices stay in
                        // step.
                        mChars.Insert(currentIndex, newChar);
                        currentIndex++;
                        charCountNew++;
                    }
                }
            }
            else
            {
                // insertion at the end.
                foreach (RichTextCopyItem.RichTextCopyItemItem rtci in groups)
                {
                    // New span at end, inserted properly.
                    SpanElement span = AddSpan();

                    // Exchange the new spans style with the copied style code.
                    span.InitializeStyle(rtci.Styles);

                    if (mAnnotation.RichTextForceCenterJustify)
                    {
                        span.Justification = Annotation.JustificationEnu.Center;
                    }

                    // Retrieve the TextElement.
                    TextElement t = span.Children[0] as TextElement;           

                    // Insert the copied text.
                    string toInsert = rtci.Text;
                    foreach (char c in toInsert)
                    {
                        RTChar newChar = t.Add(c);
                        // Appending at the end keeps the flat list in the same order as the spans.
                        mChars.Add(newChar);
                        charCountNew++;
                    }
                }
            }

            if (pTriggerEvent)
            {
                DoTextChanged(pIndex, pIndex + charCountNew, pIndex);
            }
        }
		
        #endregion

        #region Styling & Parsing

        internal Dictionary<string, string> GetXMLStylingDictionary()
        {
            return m_StyleDict;
        }

        /// <summary>
        /// Splits on semicolons and then on the first colon, keys lowercased and trimmed, values
        /// trimmed; "font-size: 10pt; Color:#FF0000" gives font-size as 10pt and color as #FF0000.
        /// </summary>
        internal void ParseDefaultStyle(Dictionary<string, string> pDict, string pStyleDef)
        {
            if (pStyleDef != null)
            {
                string[] styles = pStyleDef.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (string style in styles)
                {
                    int index = style.IndexOf(':');
                    // Entries without a colon, or starting with one, are skipped.
                    if (index > 0)
                    {
                        string key = style.Substring(0, index).ToLower().Trim();
                        string value = style.Substring(index + 1).Trim();
                        // A repeated key keeps its last value.
                        pDict[key] = value;
                    }
                }
            }
        }

        /// <summary>
        /// Joins entries as key:value separated by "; " with no trailing separator, in the
        /// dictionary's enumeration order; an empty dictionary gives an empty string.
        /// </summary>
        internal string SaveStyle(Dictionary<string, string> pDict)
        {
            StringBuilder sb = new StringBuilder();

            List<string> styleKeys = new List<string>(pDict.Keys);
            int styleKeysCount = styleKeys.Count;
            for (int i = 0; i < styleKeysCount; i++)
            {
                string key = styleKeys[i];
                string val = pDict[key];

                sb.Append(key);
                sb.Append(":");
                sb.Append(val);
                if (i != styleKeysCount - 1)
                {   
                    sb.Append("; ");
                }
            }

            return sb.ToString();
        }

        internal void SaveStyle(Dictionary<string, string> pDict, XmlWriter pWriter)
        {
            // An empty dictionary writes no style attribute at all; otherwise the writer must be
            // inside an open start tag for WriteAttributeString to succeed.
            if (pDict.Count == 0)
            {
                return;
            }

            List<string> styleKeys = new List<string>(pDict.Keys);
            int styleKeysCount = styleKeys.Count;

            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < styleKeysCount; i++)
            {
                string key = styleKeys[i];
                string val = pDict[key];

                sb.Append(key);
                sb.Append(":");
                sb.Append(val);
                if (i != styleKeysCount - 1)
                {
                    sb.Append("; ");
                }
            }

            pWriter.WriteAttributeString(ATTRIBUTE_STYLE, sb.ToString());
        }

        /// <summary>
        /// The document default wins; otherwise built-in fallbacks are used, and a key with none,
        /// such as margin or text-valign, gives null.
        /// </summary>
        internal string GetStyle(string pKey)
        {
            string result = null;
            if (m_StyleDict.TryGetValue(pKey, out result))
            {
                return result;
            }


            switch (pKey)
            {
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
                    return "#000000"; //black
                case STYLE_TEXT_DECORATION:
                    return "";
                case STYLE_FONT_STRETCH:
                    return "normal";
            }

            return null;
        }

        /// <summary>
        /// Writes the body style as a CSS-like string; a bold, centred 10 point 'Times New Roman'
        /// body with line height 1 and black text gives "font: bold 'Times New Roman' 10pt;
        /// text-align:center; line-height:11.5pt; color:#000000". Returns null while no body
        /// exists.
        /// </summary>
        internal string BuildXMLStyleString()
        {
            if (mBody != null)
            {
                string fontF = mBody.FontFamily;
                bool italic = mBody.Italic;
                bool bold = mBody.Bold;
                float size = mBody.FontSize;
                Annotation.JustificationEnu justification = mBody.Justification;
                VJustificationEnu vjustification = mBody.VJustification;
                float lh = mBody.LineHeight;
                Color c = mBody.Color;

                StringBuilder sb = new StringBuilder();

                sb.Append(STYLE_FONT_FONT);
                sb.Append(": ");
                if (italic)
                {
                    sb.Append("italic ");
                }
                if (bold)
                {
                    sb.Append("bold ");
                }

                // Families with spaces are wrapped in single quotes unless they already start or
                // end with one.
                bool quote = (fontF.Contains(" ") && !fontF.StartsWith("'") && !fontF.EndsWith("'"));
                if (quote)
                {
                    sb.Append('\'');
                }

                sb.Append(fontF);

                if (quote)
                {
                    sb.Append('\'');
                }

                sb.Append(" ");				
				sb.Append(size.ToString(PDFUtil.NFI));
                sb.Append("pt; ");
                sb.Append(STYLE_TEXT_ALIGN);
                sb.Append(":");
                // A justification other than left, centre or right writes nothing after the
                // text-align key.
                switch (justification)
                {
                    case Annotation.JustificationEnu.Left:
                        sb.Append("left");
                        break;
                    case Annotation.JustificationEnu.Center:
                        sb.Append("center");
                        break;
                    case Annotation.JustificationEnu.Right:
                        sb.Append("right");
                        break;
                }
                sb.Append("; ");

                // Top alignment writes no text-valign entry at all, so the Top case in the switch
                // below is not reached from here.
                if (vjustification != VJustificationEnu.Top)
                {
                    sb.Append(STYLE_TEXT_VALIGN);
                    sb.Append(":");
                    switch (vjustification)
                    {
                        case VJustificationEnu.Top:
                            sb.Append("top");
                            break;
                        case VJustificationEnu.Middle:
                            sb.Append("middle");
                            break;
                        case VJustificationEnu.Bottom:
                            sb.Append("bottom");
                            break;
                    }
                    sb.Append("; ");
                }

                // Margin is written only when it has been set, so an unset margin does not appear.
                if (mBody.MarginSet)
                {
                    float margin = mBody.Margin;
                    sb.Append(STYLE_MARGIN);
                    sb.Append(":");
                    sb.Append(margin.ToString(PDFUtil.NFI) + "pt");
                    sb.Append("; ");
                }

                sb.Append(STYLE_LINE_HEIGHT);
                sb.Append(":");
                // The relative line height is written as an absolute point value, scaled as in the
                // LineHeight style comparison: line height × size × 1.15.
                sb.Append((lh * size * 1.15f).ToString(PDFUtil.NFI) + "pt");
                sb.Append("; ");
                sb.Append(STYLE_COLOR);
                sb.Append(":#");
                // Each of R, G and B becomes two upper-case hex digits with the dashes removed; R
                // 255, G 0, B 128 gives FF0080, and alpha is dropped.
                sb.Append(BitConverter.ToString(new byte[] { (byte)(c.R), (byte)(c.G), (byte)(c.B) }).Replace("-", ""));

                // Underline and line-through share one text-decoration entry, with underline first
                // when both are set.
                if (mBody.Underline || mBody.LineThrough)
                {
                    sb.Append("; ");
                    sb.Append(STYLE_TEXT_DECORATION);
                    sb.Append(":");

                    if (mBody.Underline)
                    {
                        sb.Append("underline");
                        if (mBody.LineThrough)
                        {
                            sb.Append(" line-through");
                        }
                    }
                    else if (mBody.LineThrough)
                    {
                        sb.Append("line-through");
                    }
                }

                // Only the sign of the text rise is written, as a fixed value, not its size.
                if (mBody.TextRise != 0.0f)
                {
                    sb.Append("; ");
                    sb.Append(STYLE_VERTICAL_ALIGN);
                    sb.Append(":");

                    // Append sub or super string.
                    if (mBody.TextRise < 0.0f)
                    {
                        sb.Append("-0.0pt");
                    }
                    else
                    {
                        sb.Append("+0.0pt");
                    }
                }
                return sb.ToString();
            }
            return null;
        }

        public enum VJustificationEnu
        {
            Top, Middle, Bottom
        }
        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Indexes the list directly and rereads Count each step, so changing the text while
        /// enumerating does not throw as a List enumerator would.
        /// </summary>
        public IEnumerator<RTChar> GetEnumerator()
        {
            for (int i = 0; i < mChars.Count; i++)
            {
                yield return mChars[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            for (int i = 0; i < mChars.Count; i++)
            {
                yield return mChars[i];
            }
        }
        #endregion

        #region Text Localization

        /// <summary>
        /// Empty text gets a font better suited to the language on the body; otherwise only the
        /// first character with no Windows code is looked at and then the loop stops, so at most
        /// one element changes font.
        /// </summary>
        public void MigrateToUnicode(Framework.Support.Annotations.RichText.TSF.LanguageID pLanguage)
        {
            // Fix up the font for empty text boxes.
            if (mChars.Count == 0)
            {
                AFontItem defaultFI = GetDefaultFontItem(true);
                AFontItem foundFI;

                // TryFindBetterFont leaves the body font as it is when no better font is found.
                if (mAnnotation.Document.Documents.FontCache.TryFindBetterFont(defaultFI, pLanguage, out foundFI))
                {
                    mBody.SetFontItem(foundFI, false);
                }
            }
            else
            {
                AFontItem foundFI, currentFI;

                // Run though all the text.
                foreach (RTChar c in this)
                {
                    // If the char is missing, find a new font.
                    if (CharCatalog.GetWinCodeNoFallback((int)c.Char) == 0)
                    {
                        currentFI = c.Parent.FontItem;
                        // When the font cache finds nothing the loop ends without changing any
                        // font.
                        if(mAnnotation.Document.Documents.FontCache.TryFindBetterFont(currentFI, c.Char, out foundFI) == false)
                        {
                            // nothing found anyway
                            break;
                        }
                        // The new font goes on the whole element holding the character, so its
                        // neighbours in that element change too.
                        c.Parent.SetFontItem(foundFI, false);
                        break;                      
                    }
                }
            }
        }

        /// <summary>
        /// Wraps each font from the annotation's resources as a PDFFontItem, but only when
        /// embedding is on; it appends, so it is called once on a fresh list.
        /// </summary>
        private void ConstructFontItems()
        {
            if (mEmbedFonts)
            {
                // Full fonts defined in the resource dictionary
                List<PDFFont> pdfFonts = mAnnotation.GetFonts();
                if (pdfFonts != null)
                {
                    foreach (PDFFont pdfFont in pdfFonts)
                    {
                        mFoundFontItems.Add(new PDFFontItem(pdfFont));
                    }
                }
            }
        }

        /// <summary>
        /// Returns the live list, which rendering may replace and font lookups may grow.
        /// </summary>
        public List<AFontItem> FontItems
        {
            get
            {
                return mFoundFontItems;
            }
        }

        /// <summary>
        /// Create a font within pFormObject with character requirements.
        /// </summary>
        /// <param name="pFormObject">Where to build the font.</param>
        /// <param name="pMatchedFI">The proposed replacement non-embedded font.</param>
        /// <returns>A special PDFFont Item that can point to new embedded font.</returns>
        internal PDFFontItem CreateEmbeddedFontItem(DocObject pFormObject, AFontItem pMatchedFI, HashSet<char> pGlyphSet)
        {
            // Obtain a new PDFFont object.
            Document doc = pFormObject.Document;
            PDFFont.FontEmbedStatusEnu embedStatus;
            // The embed status output is not passed on; the caller only gets the wrapped font.
            PDFFont pNewFont = doc.FontCatalog.CreateEmbeddedFontForDocObject(doc, pFormObject, pMatchedFI, pGlyphSet, out embedStatus);

            // Wrap it.
            PDFFontItem pFI = new PDFFontItem(pNewFont);

            return pFI;
        }

        /// <summary>
        /// Duplicates are skipped using the list's equality check.
        /// </summary>
        internal void AddToInstalledFonts(AFontItem pFI)
        {
            if (!mFoundFontItems.Contains(pFI))
            {
                mFoundFontItems.Add(pFI);
            }
        }

        /// <summary>
        /// The found fonts are offered to the cache only when pUsePDFFonts is true; the result is
        /// added to mFoundFontItems when pAddToCollection is set, even if PDF fonts were not
        /// searched.
        /// </summary>
        internal AFontItem GetFontItem(bool pUsePDFFonts, string pFont, string pStyle, string pSubstituteFont, bool pAddToCollection, out bool rNotFound, out bool rFontModified, out bool rExactStyleMatch)
        {
            List<AFontItem> list = null;

            if (pUsePDFFonts)
            {
                list = mFoundFontItems;
            }

            AFontItem pFI = mAnnotation.Document.Documents.FontCache.MatchFont(list, pFont, pStyle, pSubstituteFont, out rNotFound, out rFontModified, out rExactStyleMatch);

            if (pAddToCollection && !mFoundFontItems.Contains(pFI))
            {
                mFoundFontItems.Add(pFI);
            }

            return pFI;
        }

        #endregion

		#region TextChangeEvents

		/// <summary>
		/// The short DoTextChanged overload always reports User.
		/// </summary>
		public enum TextChangeSourceEnu {
			User,
			TSF
		}

		public delegate void HandlerTextChange(TextChangeArgs pArgs);

		/// <summary>
		/// The setters are internal so only this assembly can overwrite the values, which happens
		/// each time DoTextChanged reuses the instance.
		/// </summary>
		public class TextChangeArgs {

			private TextChangeSourceEnu mSource;
			private int mStart;
			private int mEnd;
			private int mOldEnd;

			internal TextChangeArgs(TextChangeSourceEnu pSource, int pStart, int pEnd, int pOldEnd)
			{
				this.Source	= pSource;
				this.Start	= pStart;
				this.End	= pEnd;
				this.OldEnd	= pOldEnd;
			}

			public TextChangeSourceEnu Source
			{
				internal set
				{
					mSource = value;
				}
				get
				{
					return mSource;
				}
			}

			public int Start
			{
				internal set
				{
					mStart =value;
				}
				get
				{
					return mStart;
				}
			}

			public int End
			{
				internal set
				{
					mEnd= value;
				}
				get
				{
					return mEnd;
				}
			}

			public int OldEnd
			{
				internal set
				{
					mOldEnd = value;
				}
				get
				{
					return mOldEnd;
				}
			}
		}

		#endregion TextChangeEvents
    }
}
