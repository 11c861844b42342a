// AFontItem is the base of the font cache's items (StandardFontItem, PDFFontItem, MMFontItem,
// MissingFontItem, SystemFontItem): the names, style flags and metrics a font is matched by, and
// the font itself, loaded on first use through LoadAFont. It is the engine's
// Mirilix.Fonts.IFontItem. Members are those of IFontItem and those the subclasses and the engine's
// callers use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using DradeZa.Dependencies;
using Mirilix.Fonts;

namespace DradeZa.Fonts.Cache.FontItem
{
    public abstract class AFontItem : IFontItem
    {
        #region Class members
        protected string m_sPostscriptName = string.Empty;
        protected string m_sAlternateName = string.Empty;
        protected string m_sFamilyName = string.Empty;
        protected string m_sSubFamilyName = string.Empty;

        protected bool m_bBold;
        protected bool m_bItalic;
        protected bool m_bForceBold;
        protected bool m_bForceItalic;
        protected bool m_bSymbol;
        protected bool m_bLatin = true;
        protected int m_iStemV;
        protected SerifFamilyEnu m_eSerifFamily;

        protected float m_fBBoxLowerLeftX;
        protected float m_fBBoxLowerLeftY;
        protected float m_fBBoxUpperRightX;
        protected float m_fBBoxUpperRightY;
        protected float m_fAscent;
        protected float m_fDescent;
        protected float m_fAverageWidth;

        /// <summary>
        /// Lower-case words of the names, used by the cache's fuzzy name matching.
        /// </summary>
        protected HashSet<string> m_oKeywords = new HashSet<string>();

        private AFont m_oFont;
        private AFont m_oPreviewFont;
        private readonly object m_oFontLock = new object();
        #endregion

        #region Names and metrics
        public string PostscriptName { get { return m_sPostscriptName; } set { m_sPostscriptName = value; } }
        public string AlternateName { get { return m_sAlternateName; } set { m_sAlternateName = value; } }
        public string FamilyName { get { return m_sFamilyName; } set { m_sFamilyName = value; } }
        public string SubFamilyName { get { return m_sSubFamilyName; } set { m_sSubFamilyName = value; } }

        public bool Bold { get { return m_bBold; } set { m_bBold = value; } }
        public bool Italic { get { return m_bItalic; } set { m_bItalic = value; } }
        public bool ForceBold { get { return m_bForceBold; } set { m_bForceBold = value; } }
        public bool ForceItalic { get { return m_bForceItalic; } set { m_bForceItalic = value; } }
        public bool IsSymbol { get { return m_bSymbol; } set { m_bSymbol = value; } }
        public bool Symbol { get { return m_bSymbol; } }
        public bool IsLatin { get { return m_bLatin; } set { m_bLatin = value; } }
        public int StemV { get { return m_iStemV; } set { m_iStemV = value; } }
        public SerifFamilyEnu SerifFamily { get { return m_eSerifFamily; } set { m_eSerifFamily = value; } }

        public float BBoxLowerLeftX { get { return m_fBBoxLowerLeftX; } set { m_fBBoxLowerLeftX = value; } }
        public float BBoxLowerLeftY { get { return m_fBBoxLowerLeftY; } set { m_fBBoxLowerLeftY = value; } }
        public float BBoxUpperRightX { get { return m_fBBoxUpperRightX; } set { m_fBBoxUpperRightX = value; } }
        public float BBoxUpperRightY { get { return m_fBBoxUpperRightY; } set { m_fBBoxUpperRightY = value; } }
        public float Ascent { get { return m_fAscent; } set { m_fAscent = value; } }
        public float Descent { get { return m_fDescent; } set { m_fDescent = value; } }
        public float AverageWidth { get { return m_fAverageWidth; } set { m_fAverageWidth = value; } }

        public IEnumerable<string> Keywords { get { return m_oKeywords; } }

        /// <summary>
        /// Splits the PostScript, alternate, family and subfamily names into lower-case words
        /// (at separators and at lower-to-upper case changes) for name matching.
        /// </summary>
        public virtual void BuildKeywords()
        {
            m_oKeywords.Clear();
            foreach (string sName in new[] { m_sPostscriptName, m_sAlternateName, m_sFamilyName, m_sSubFamilyName })
            {
                if (string.IsNullOrEmpty(sName))
                    continue;
                var oWord = new System.Text.StringBuilder();
                for (int i = 0; i < sName.Length; i++)
                {
                    char c = sName[i];
                    bool bSeparator = !char.IsLetterOrDigit(c);
                    bool bCaseBreak = i > 0 && char.IsUpper(c) && char.IsLower(sName[i - 1]);
                    if ((bSeparator || bCaseBreak) && oWord.Length > 0)
                    {
                        m_oKeywords.Add(oWord.ToString().ToLowerInvariant());
                        oWord.Clear();
                    }
                    if (!bSeparator)
                        oWord.Append(c);
                }
                if (oWord.Length > 0)
                    m_oKeywords.Add(oWord.ToString().ToLowerInvariant());
            }
        }

        /// <summary>
        /// Height of the font's ascent-to-descent span in text space units (1000 glyph units per em).
        /// </summary>
        public float GetHeight()
        {
            return (m_fAscent - m_fDescent) / 1000f;
        }
        #endregion

        #region The font
        /// <summary>
        /// Loads the font this item describes.
        /// </summary>
        protected internal abstract AFont LoadAFont();

        /// <summary>
        /// The font, loaded on the first request and kept.
        /// </summary>
        public AFont Font
        {
            get
            {
                lock (m_oFontLock)
                {
                    if (m_oFont == null)
                        m_oFont = LoadAFont();
                    return m_oFont;
                }
            }
        }

        public bool HasFontLoaded { get { return m_oFont != null; } }

        /// <summary>
        /// Drops the loaded font; the next use of Font loads it again.
        /// </summary>
        public void UnloadFont()
        {
            lock (m_oFontLock)
                m_oFont = null;
        }

        /// <summary>
        /// The font for a preview: the loaded font if there is one, else a font loaded and kept
        /// apart from Font until UnloadFontForPreview.
        /// </summary>
        public AFont LoadFontForPreview()
        {
            lock (m_oFontLock)
            {
                if (m_oFont != null)
                    return m_oFont;
                if (m_oPreviewFont == null)
                    m_oPreviewFont = LoadAFont();
                return m_oPreviewFont;
            }
        }

        public void UnloadFontForPreview()
        {
            lock (m_oFontLock)
                m_oPreviewFont = null;
        }

        public bool IsPDFFontItem { get { return this is PDFFontItem; } }

        public virtual WritingModeEnum WritingMode { get { return WritingModeEnum.Horizontal; } }

        Mirilix.Fonts.WritingModeEnum IFontItem.WritingMode
        {
            get { return WritingMode == WritingModeEnum.Vertical ? Mirilix.Fonts.WritingModeEnum.Vertical : Mirilix.Fonts.WritingModeEnum.Horizontal; }
        }

        /// <summary>
        /// The text of a character code. Codes of a non-PDF item are WinAnsi codes.
        /// </summary>
        public virtual string GetUnicode(int pCode)
        {
            if (pCode >= 0 && pCode < 256)
            {
                string sName = CharCatalog.GetWinCharName((byte)pCode);
                int iUnicode = sName != null ? CharCatalog.LookupGlyph(sName) : -1;
                if (iUnicode > 0)
                    return char.ConvertFromUtf32(iUnicode);
            }
            return ((char)pCode).ToString();
        }

        /// <summary>
        /// The character code of a Unicode character. Codes of a non-PDF item are WinAnsi codes.
        /// </summary>
        public virtual int EncodeUnicode(char pChar)
        {
            return m_bSymbol ? CharCatalog.EncodeSymbolicChar(pChar) : CharCatalog.GetWinCode(pChar);
        }

        /// <summary>
        /// Width of a character code in glyph units (1000 per em).
        /// </summary>
        public virtual float GetWidth(int pCode)
        {
            AFont oFont = Font;
            return oFont != null ? oFont.GetWidthFromWindows(pCode) : m_fAverageWidth;
        }

        public float GetWidthFromUnicode(char pChar)
        {
            return GetWidth(EncodeUnicode(pChar));
        }

        internal virtual IGlyph GetGlyf(int pCode)
        {
            AFont oFont = Font;
            return oFont != null ? oFont.GetGlyfFromWindows(pCode, WritingMode == WritingModeEnum.Vertical) : null;
        }

        internal IGlyph GetGlyfFromUnicode(char pChar)
        {
            return GetGlyf(EncodeUnicode(pChar));
        }

        public bool HasGlyph(char pChar)
        {
            AFont oFont = Font;
            return oFont != null && oFont.HasGlyf(pChar);
        }

        internal virtual PDFFont.FontByteStyleEnu ByteStyle { get { return PDFFont.FontByteStyleEnu.One; } }

        /// <summary>
        /// Tests if a code of pLength bytes is a whole code of a variable-byte encoding.
        /// </summary>
        internal virtual bool TestVariableByteCode(int pCode, int pLength)
        {
            return pLength == 1 && pCode >= 0 && pCode < 256;
        }

        /// <summary>
        /// Number of bytes a character code takes in a content stream string.
        /// </summary>
        public int GetByteLength(int pCode)
        {
            switch (ByteStyle)
            {
                case PDFFont.FontByteStyleEnu.Two:
                    return 2;
                case PDFFont.FontByteStyleEnu.Variable:
                    for (int iLength = 1; iLength < 4; iLength++)
                    {
                        if (pCode < (1 << (8 * iLength)) && TestVariableByteCode(pCode, iLength))
                            return iLength;
                    }
                    return 4;
                default:
                    return 1;
            }
        }

        public int GetByteLengthFromUnicode(char pChar)
        {
            return GetByteLength(EncodeUnicode(pChar));
        }
        #endregion

        #region Matching
        /// <summary>
        /// Whether the glyphs all have one width.
        /// </summary>
        public enum FontPitchEnum
        {
            Unknown,
            Fixed,
            Variable
        }

        protected FontPitchEnum m_ePitch = FontPitchEnum.Unknown;

        public FontPitchEnum Pitch { get { return m_ePitch; } set { m_ePitch = value; } }

        /// <summary>
        /// How well a font name fits this item, 0 (not at all) to 1 (same PostScript or alternate
        /// name, ignoring a subset prefix, case, spaces and punctuation). With pNameFlag, a partial
        /// fit scores by the words the name shares with the item's keywords.
        /// </summary>
        public float MatchName(string pFontName, bool pNameFlag)
        {
            string sName = CleanName(pFontName);
            if (sName.Length == 0)
                return 0f;
            if (sName == CleanName(m_sPostscriptName) || sName == CleanName(m_sAlternateName))
                return 1f;
            if (!pNameFlag || m_oKeywords.Count == 0)
                return 0f;

            string sRaw = pFontName;
            int iPlus = sRaw.IndexOf('+');
            if (iPlus == 6)
                sRaw = sRaw.Substring(iPlus + 1);
            var oWords = new HashSet<string>();
            var oWord = new System.Text.StringBuilder();
            for (int i = 0; i <= sRaw.Length; i++)
            {
                char c = i < sRaw.Length ? sRaw[i] : ' ';
                bool bSeparator = !char.IsLetterOrDigit(c);
                bool bCaseBreak = i > 0 && i < sRaw.Length && char.IsUpper(c) && char.IsLower(sRaw[i - 1]);
                if ((bSeparator || bCaseBreak) && oWord.Length > 0)
                {
                    oWords.Add(oWord.ToString().ToLowerInvariant());
                    oWord.Clear();
                }
                if (!bSeparator)
                    oWord.Append(c);
            }
            if (oWords.Count == 0)
                return 0f;
            int iShared = oWords.Count(w => m_oKeywords.Contains(w));
            // Dice coefficient of the two word sets; below 1 since the names differ.
            return Math.Min(0.99f, 2f * iShared / (oWords.Count + m_oKeywords.Count));
        }

        /// <summary>
        /// How close the given average width and bounding box are to this item's, 0 to 1 (1 when
        /// all are equal). An item without metrics scores 0.
        /// </summary>
        public float MatchMetrics(float pAverageWidth, float pBBoxLowerLeftX, float pBBoxLowerLeftY, float pBBoxUpperRightX, float pBBoxUpperRightY)
        {
            if (m_fAverageWidth == 0f && m_fBBoxUpperRightX == 0f && m_fBBoxUpperRightY == 0f)
                return 0f;
            // The average width counts twice: it is the best sign of how text will run.
            float fDiff = 2f * RelativeDifference(pAverageWidth, m_fAverageWidth)
                + RelativeDifference(pBBoxLowerLeftX, m_fBBoxLowerLeftX)
                + RelativeDifference(pBBoxLowerLeftY, m_fBBoxLowerLeftY)
                + RelativeDifference(pBBoxUpperRightX, m_fBBoxUpperRightX)
                + RelativeDifference(pBBoxUpperRightY, m_fBBoxUpperRightY);
            return Math.Max(0f, 1f - fDiff / 6f);
        }

        private static float RelativeDifference(float pA, float pB)
        {
            float fScale = Math.Max(Math.Max(Math.Abs(pA), Math.Abs(pB)), 1f);
            return Math.Min(1f, Math.Abs(pA - pB) / fScale);
        }

        /// <summary>
        /// A name without a subset prefix ("ABCDEF+"), in lower case, letters and digits only.
        /// </summary>
        private static string CleanName(string pName)
        {
            if (string.IsNullOrEmpty(pName))
                return "";
            int iPlus = pName.IndexOf('+');
            if (iPlus == 6)
                pName = pName.Substring(iPlus + 1);
            var sb = new System.Text.StringBuilder(pName.Length);
            foreach (char c in pName)
            {
                if (char.IsLetterOrDigit(c))
                    sb.Append(char.ToLowerInvariant(c));
            }
            return sb.ToString();
        }

        /// <summary>
        /// True when the item fits a CSS-like weight ("normal", "bold" or a number).
        /// </summary>
        internal virtual bool MatchWeight(string pWeight)
        {
            string sWeight = (pWeight ?? "normal").ToLowerInvariant();
            int iWeight;
            bool bWantBold = sWeight == "bold" || (int.TryParse(sWeight, out iWeight) && iWeight >= 600);
            return bWantBold == m_bBold;
        }

        /// <summary>
        /// True when the item fits a CSS-like style ("normal", "italic" or "oblique").
        /// </summary>
        internal virtual bool MatchStyle(string pStyle)
        {
            string sStyle = (pStyle ?? "normal").ToLowerInvariant();
            bool bWantItalic = sStyle == "italic" || sStyle == "oblique";
            return bWantItalic == m_bItalic;
        }
        #endregion

        #region Settings
        /// <summary>
        /// Writes what is needed to find this font again (see FromXML) as attributes of the open element.
        /// </summary>
        public void SaveSettings(XmlWriter pWriter)
        {
            pWriter.WriteAttributeString("PostscriptName", m_sPostscriptName ?? "");
            pWriter.WriteAttributeString("FamilyName", m_sFamilyName ?? "");
            pWriter.WriteAttributeString("Bold", m_bBold.ToString(CultureInfo.InvariantCulture));
            pWriter.WriteAttributeString("Italic", m_bItalic.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Finds the font that SaveSettings described in the font cache: a Standard 14 or system
        /// font of that PostScript name, else the best match of family and style, else Helvetica.
        /// </summary>
        public static AFontItem FromXML(XElement pElement)
        {
            IFontCache oCache = PDFFactory.Worker.GetFontCache();
            string sPostscriptName = (string)pElement.Attribute("PostscriptName");
            string sFamilyName = (string)pElement.Attribute("FamilyName");
            bool bBold = string.Equals((string)pElement.Attribute("Bold"), bool.TrueString, StringComparison.OrdinalIgnoreCase);
            bool bItalic = string.Equals((string)pElement.Attribute("Italic"), bool.TrueString, StringComparison.OrdinalIgnoreCase);

            if (!string.IsNullOrEmpty(sPostscriptName))
            {
                StandardFontItem oStandard;
                if (oCache.Standard14Fonts.TryGetValue(sPostscriptName, out oStandard))
                    return oStandard;
                SystemFontItem oSystem = oCache.AllSystemFonts.FirstOrDefault(f => f.PostscriptName == sPostscriptName);
                if (oSystem != null)
                    return oSystem;
            }
            if (!string.IsNullOrEmpty(sFamilyName))
            {
                AFontItem oMatch = oCache.MatchFont(bBold, bItalic, sFamilyName);
                if (oMatch != null)
                    return oMatch;
            }
            return oCache.Helvetica;
        }
        #endregion

        public override string ToString()
        {
            return m_sPostscriptName ?? m_sFamilyName ?? base.ToString();
        }
    }
}
