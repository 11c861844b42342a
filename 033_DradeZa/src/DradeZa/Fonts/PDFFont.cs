/*
 * Wraps one PDF font resource dictionary and turns it into a usable font. The constructor reads
 * the dictionary and its descriptor into fields, picks a matching system font when the font
 * program is not embedded, and, unless loading is delayed, calls BuildFont. BuildFont parses the
 * embedded Type 1, CFF, TrueType/OpenType, Type 3 or composite (Type0) program, or takes the
 * matched system font instead, then has the service provider build the encoding. Width, glyph and
 * Unicode queries then combine the PDF Widths array, the loaded font, the encoding and any
 * ToUnicode or predefined CMap. Static factories create Standard 14 or system-file fonts, and
 * Dispose releases the encoding and any owned font.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Mirilix.Fonts;
using Mirilix.Fonts.TrueType;
using Mirilix.Fonts.Type1;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.Type0;
using DradeZa.Fonts.Type0.CMap;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.Fonts.Type3;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using Mirilix.PostScript;
using Mirilix.Properties;

namespace DradeZa.Fonts
{
    /// <summary>
    /// Queries that use fEncoding (GetUnicode, EncodeUnicode, EncodeStringForContentStream,
    /// TestVariableByteCode) expect BuildFont to have run. With delayed loading, IsNotLoaded
    /// reports true until a caller invokes BuildFont.
    /// </summary>
    class PDFFont
    {
        private Document fDoc;
        private DocObject fDocObject;
        private FontServiceProvider fServicesProvider;
        private DradeZa.Fonts.Cache.FontCache fFontCache;
        private PDFDictionary fFontDict;

        private FontCatalog fFontCatalog;
        private Mirilix.Fonts.AFont fFont;

        /// <summary>
        /// FirstChar and LastChar from the font dictionary. Both stay 0 when absent, and
        /// IsStandardFontBuiltIn treats that pair as no declared range.
        /// </summary>
        private int fFirstChar = 0;
        private int fLastChar = 0;
        /// <summary>
        /// Widths from the dictionary, indexed by code minus fFirstChar. BuildFont rewrites each
        /// entry through the loaded font's AdjustWidth.
        /// </summary>
        private float[] fWidthArray = null;
        /// <summary>
        /// Descriptor MissingWidth divided by 1000. GetWidth returns it for codes outside the
        /// Widths range.
        /// </summary>
        private float fMissingWidth;

        private float fAvgWidth;
        /// <summary>
        /// The encoding object built by the service provider in BuildFont. fEncoding_obj below is
        /// the raw resolved Encoding entry from the dictionary.
        /// </summary>
        private AEncoding fEncoding;

        private string fFamilyName = null;
        private string fStretch;
        private int fWeight;

        /// <summary>
        /// Matched system font from the font cache. It is filled in GetProperties for non-embedded
        /// fonts, or lazily by MatchingFontItem.
        /// </summary>
        private DradeZa.Fonts.Cache.FontItem.AFontItem fMatchingFontItem = null;
        /// <summary>
        /// Score returned by the font cache through its out parameter for fMatchingFontItem.
        /// </summary>
        private float fMatchingFontItemVal = 0;

        private string fPostScriptName;

        private int fFlags;
        private bool fFixedPitch = false;
        private bool fSerif = false;
        /// <summary>
        /// Starts true, but the constructor resets it to false before GetProperties reads the
        /// descriptor Flags.
        /// </summary>
        private bool fSymbolicFlag = true;
        private bool fScriptFlag = false;
        private bool fItalicFlag = false;
        private bool fAllCapFlag = false;
        private bool fSmallCapFlag = false;
        private bool fForceBoldFlag = false;

        /// <summary>
        /// Encoding entry after resolving: a name, a dictionary or other object, or null when the
        /// dictionary has none.
        /// </summary>
        private PDFObject fEncoding_obj;
        private float fItalicAngle;
        private PDFDictionary fFontDescDict;
        /// <summary>
        /// Resolved DescendantFonts array of a Type0 font. Only its first element is read, into
        /// fCIDFontDict.
        /// </summary>
        private PDFArray fCIDFaceDict;
        private PDFDictionary fCIDFontDict;
        private string fResourceName;

        private float fBBoxLowerLeftX;
        private float fBBoxLowerLeftY;
        private float fBBoxUpperRightX;
        private float fBBoxUpperRightY;
        private float fStemV;

        private float fAscent;
        private float fDescent;

        private string fLang;
        private bool fIsEmbedded;

        /// <summary>
        /// Starts as Type1 and is set from the dictionary's Subtype in GetProperties.
        /// </summary>
        private FontTypeEnu fFontType;

        /// <summary>
        /// Holds the ToUnicode CMap. For a Type0 font without one, it holds a predefined UCS2 CMap
        /// chosen by language instead.
        /// </summary>
        private ACMap fCMap;
        /// <summary>
        /// Set only when fCMap is one of the predefined UCS2 maps. In that case, character codes
        /// must be converted to CIDs before lookup, and back after reverse lookup.
        /// </summary>
        private bool fUnicodeMap;
        /// <summary>
        /// True from construction until BuildFont runs.
        /// </summary>
        private bool fDelayLoad;
        /// <summary>
        /// True only when the font came from an MM font item; Dispose then releases it.
        /// </summary>
        private bool fDisposeFont;
        private WritingModeEnum fWritingMode;

        public enum CJKTypeEnum
        {
            Unknown,
            ChineseSimplified,
            ChineseTraditional,
            Japanese,
            Korean
        }

        public enum FontTypeEnu
        {
            Type1 = 0,
            MMType1 = 1,
            TrueType = 2,
            Type0 = 3,
            Type3 = 4
        }

        private long fHashcode;

        /// <summary>
        /// Reuses a font dictionary already registered on pDocObject under the Standard 14 resource
        /// name. Otherwise the overload below creates one and registers it under that name.
        /// </summary>
        public static PDFFont CreateStandard14Font(Document pDoc, DocObject pDocObject, Standard14.Standard14Enu pEnu)
        {
            string sname = Standard14.GetNameFromStandard(pEnu);
            string resourceName = Standard14.GetResourceNameFromStandard(pEnu);
            PDFObject obj = pDocObject.GetResource("Font", resourceName);
            if(null != obj && obj is PDFDictionary)
            {
                PDFFont tmp = new PDFFont(pDoc.FontCatalog, pDoc, pDocObject, obj as PDFDictionary, resourceName, false);
                return tmp;
            }
            return CreateStandard14Font(pDoc, pDocObject, pEnu, resourceName);
        }

        /// <summary>
        /// Builds a Type1 font dictionary naming a Standard 14 font and registers it as a Font
        /// resource on pDocObject under pResourceName. It then wraps the dictionary without delayed
        /// loading, so BuildFont runs at once. Symbol and Zapfdingbats get no Encoding entry and
        /// keep their built-in encodings.
        /// </summary>
        public static PDFFont CreateStandard14Font(Document pDoc, DocObject pDocObject, Standard14.Standard14Enu pEnu, string pResourceName)
        {
            string sname = Standard14.GetNameFromStandard(pEnu);

            PDFDictionary fontDoc = new PDFDictionary();
            fontDoc["Name"] = new PDFName(pResourceName);
            fontDoc["Type"] = new PDFName("Font");
            fontDoc["BaseFont"] = new PDFName(sname);
            fontDoc["Subtype"] = new PDFName("Type1");

            switch (pEnu)
            {
                case Standard14.Standard14Enu.Symbol:
                case Standard14.Standard14Enu.Zapfdingbats:
                    break;
                default:
                    {
                        PDFDictionary encoding = new PDFDictionary();
                        encoding["Type"] = new PDFName("Encoding");
                        // last holds the most recent code written to Differences. int.MinValue
                        // means nothing has been written yet; that keeps leading .notdef names out
                        // and forces the first code number into the array.
                        int last = int.MinValue;
                        PDFArray differences = new PDFArray();
                        for (int i = 0; i < 256; i++)
                        {
                            string name = CharCatalog.GetPdfCharName((byte)i);
                            if (name != ".notdef" || last >= 0)
                            {
                                int std = CharCatalog.GetStdCode(name);
                                // Only codes whose name sits at a different position in the
                                // standard encoding are listed. A code number is written only
                                // where a run of consecutive codes breaks, so differing codes 128,
                                // 129, 130 and 145 give [128 /n1 /n2 /n3 145 /n4].
                                if (std != i)
                                {
                                    if (i != last + 1)
                                    {
                                        differences.Add(i);
                                    }
                                    differences.Add(new PDFName(name));
                                    last = i;
                                }
                            }
                        }
                        encoding["Differences"] = differences;
                        fontDoc["Encoding"] = encoding;
                    }
                    break;
            }

            pDocObject.SetResource("Font", pResourceName, fontDoc);

            PDFFont pfont = new PDFFont(pDoc.FontCatalog, pDoc, pDocObject, fontDoc, pResourceName, false);
            return pfont;
        }

        /// <summary>
        /// Loads a .ttf file, or one face of a .ttc collection, from the item's path, and has a
        /// fresh FontServiceProvider build a PDF font from it for pCharSet. pStatus starts as
        /// Failure and is changed only by BuildFont. Other extensions, a missing file or any
        /// exception give null; exceptions are reported through PDFUtil.
        /// </summary>
        public static PDFFont CreateSystemFont(Document pDoc, DocObject pDocObject, SystemFontItem pFontItem, HashSet<char> pCharSet, out FontEmbedStatusEnu pStatus)
        {
            pStatus = FontEmbedStatusEnu.Failure;
            try
            {
                string path = pFontItem.GetPath();
                string lowerPath = path.ToLower();
                if (!File.Exists(lowerPath))
                    return null;
                var tmpServices = new FontServiceProvider();
                switch (Path.GetExtension(lowerPath))
                {
                    case ".ttf":
                        {
                            using (var fontStream = new FileStream(lowerPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                            {
                                var trueTypeFont = TTFont.FromStream(tmpServices, fontStream, false, false);
                                var ret1 = tmpServices.BuildFont(pDoc, trueTypeFont, pDocObject, true, pCharSet, out pStatus);
                                return ret1;
                            }
                        }
                    case ".ttc":
                        {
                            using (var mcpStream = new FileStream(lowerPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                            {
                                var ttc = TTCollection.FromStream(tmpServices, mcpStream);
                                // CollectionIndex selects which font of the collection is built.
                                var trueTypeFont = ttc[pFontItem.CollectionIndex];
                                var ret2 = tmpServices.BuildFont(pDoc, trueTypeFont, pDocObject, true, pCharSet, out pStatus);
                                return ret2;
                            }
                        }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error Creating SystemFont");
            }
            return null;
        }

        /// <summary>
        /// Create a PDF font based on an existing DocObject font. 
        /// </summary>
        /// <param name="pFontDict">The PDF font dictionary</param>
        public PDFFont(FontCatalog pFontCatalog, Document pDoc, DocObject pDocObject, PDFDictionary pFontDict, string pResourceName, bool pDelayLoad)
        {
            // The services provider is created before GetProperties, because the BuildFont call
            // that GetProperties may make uses it to build the encoding and load CMaps. Every
            // other field is reset here so GetProperties starts from known defaults.
            fFontCatalog = pFontCatalog;
            fDoc = pDoc;
            fDocObject = pDocObject;
            fFontCache = fDoc.Documents.FontCache;
            fServicesProvider = new PDFFontServiceProvider(this);

            fFontDict = pFontDict;

            fPostScriptName = null;

            fResourceName = pResourceName;
            fFontDescDict = null;
            fEncoding_obj = null;
            fCIDFaceDict = null;
            fCIDFontDict = null;
            fFirstChar = 0;
            fLastChar = 0;
            fWidthArray = null;
            fMissingWidth = 0;
            fAvgWidth = 0;
            fFlags = 0;
            fFixedPitch = false;
            fSerif = false;
            fSymbolicFlag = false;
            fScriptFlag = false;
            fItalicFlag = false;
            fAllCapFlag = false;
            fSmallCapFlag = false;
            fForceBoldFlag = false;
            fWeight = 0;
            fStretch = null;
            fItalicAngle = 0;
            fAscent = 0;
            fBBoxLowerLeftX = 0;
            fBBoxLowerLeftY = 0;
            fBBoxUpperRightX = 0;
            fBBoxUpperRightY = 0;
            fDescent = 0;
            fStemV = 0;
            fIsEmbedded = false;
            fHashcode = 0;
            fEncoding = null;
            fCMap = null;
            fUnicodeMap = false;
            fFontType = FontTypeEnu.Type1;
            fMatchingFontItem = null;
            fMatchingFontItemVal = 0;
            fDelayLoad = pDelayLoad;
            fDisposeFont = false;
            fWritingMode = WritingModeEnum.Horizontal;
            GetProperties();
        }

        public Document Document
        {
            get { return fDoc; }
        }

        public DocObject DocObject
        {
            get { return fDocObject; }
        }

        public PDFXRefPtr PDFXRefPtr
        {
            // Null when there is no font dictionary; otherwise the dictionary's indirect reference
            // as the dictionary reports it.
            get { return fFontDict == null ? null : fFontDict.Reference; }
        }

        public PDFObject Encoding
        {
            get { return fEncoding_obj; }
        }

        public string PostScriptName
        {
            get { return fPostScriptName; }
        }

        public bool Embedded { get { return fIsEmbedded; } }
        public bool IsMatchingFontItemLoaded { get { return fMatchingFontItem != null; } }

        /// <summary>
        /// Lazily asks the font cache for a matching system font, with the truncation-preserving
        /// flag set to false. GetProperties already fills this for non-embedded fonts, so the
        /// lookup here mainly runs for embedded ones. A null result is looked up again on the next
        /// access.
        /// </summary>
        public DradeZa.Fonts.Cache.FontItem.AFontItem MatchingFontItem
        {
            get
            {
                if (fMatchingFontItem == null)
                {
                    fMatchingFontItem = fDoc.Documents.FontCache.GetMatchingSystemFont(this, false, out fMatchingFontItemVal);
                }
                return fMatchingFontItem;
            }
        }

        /// <summary>
        /// Meaningful only after GetProperties or MatchingFontItem has filled the matching font
        /// item; otherwise it is 0.
        /// </summary>
        public float MatchingFontItemValue
        {
            get
            {
                return fMatchingFontItemVal;
            }
        }

        #region FLAGS
        // 0 flag
        public bool FixedPitch { get { return fFixedPitch; } }
        /// <summary>
        /// 1 flag
        /// </summary>
        public bool Serif { get { return fSerif; } }
        // 2 flag
        public bool SymbolicFlag { get { return fSymbolicFlag; } }
        // 3 flag
        public bool ScriptFlag { get { return fScriptFlag; } }
        // 6 flag
        public bool ItalicFlag { get { return fItalicFlag; } }
        // 16 flag
        public bool AllCapFlag { get { return fAllCapFlag; } }
        // 17 flag
        public bool SmallCapFlag { get { return fSmallCapFlag; } }
        // 18 flag
        public bool ForceBoldFlag { get { return fForceBoldFlag; } }

        #endregion

        /// <summary>
        /// Falls back to the BaseFont name, possibly with its subset prefix, when the descriptor
        /// had no FontFamily and no standard font item supplied one.
        /// </summary>
        public string FontFamily
        {
            get
            {
                if (fFamilyName == null)
                {
                    return PostScriptName;
                }
                return fFamilyName;
            }
        }

        /// <summary>
        /// A stored angle of 0 is treated as unknown, so the heuristic below runs. An upright font
        /// with the Italic flag set, or with an italic-looking name, reports -10.
        /// </summary>
        public float ItalicAngle { get { return (fItalicAngle == 0) ? GetItalicAngle() : fItalicAngle; } }

        private float GetItalicAngle()
        {
            if (ItalicFlag)
            {
                return -10f;
            }
            if (fPostScriptName != null)
            {
                var lowerName = fPostScriptName.ToLower();
                // The test is case-insensitive and substring-based. Names ending in 'Oblique' or
                // '-It' both give -10, as does any name that ends in 'it' or 'obl'.
                if (lowerName.Contains("italic") || lowerName.Contains("oblique") || lowerName.EndsWith("it") || lowerName.EndsWith("obl"))
                {
                    return -10f;
                }
            }
            return 0f;
        }

        /// <summary>
        /// Maps a descriptor FontStretch name to a number on separate serif and sans-serif scales:
        /// Condensed gives 200 for serif and 400 otherwise. An unrecognized name gets the Normal
        /// values, 450 or 500. With no FontStretch entry, the name-based guess in GetFontStretch is
        /// used.
        /// </summary>
        public int FontStretch
        {
            get
            {
                if (fStretch != null)
                {
                    switch (fStretch)
                    {
                        case "UltraCondensed":
                            if (!Serif)
                            {
                                return 100;
                            }
                            return 100;
                        case "ExtraCondensed":
                            if (!Serif)
                            {
                                return 200;
                            }
                            return 150;
                        case "Condensed":
                            if (!Serif)
                            {
                                return 400;
                            }
                            return 200;
                        case "SemiCondensed":
                            if (!Serif)
                            {
                                return 450;
                            }
                            return 300;
                        case "Normal":
                            if (!Serif)
                            {
                                return 500;
                            }
                            return 450;
                        case "SemiExpanded":
                            if (!Serif)
                            {
                                return 650;
                            }
                            return 500;
                        case "Expanded":
                            if (!Serif)
                            {
                                return 850;
                            }
                            return 600;
                        case "ExtraExpanded":
                            if (!Serif)
                            {
                                return 1000;
                            }
                            return 700;
                        case "UltraExpanded":
                            if (!Serif)
                            {
                                return 1450;
                            }
                            return 800;
                    }
                    if (!Serif)
                    {
                        return 500;
                    }
                    return 450;
                }
                else
                {
                    return GetFontStretch();
                }
            }
        }

        /// <summary>
        /// Starts from the normal value, lowers it for bold (or for italic when not bold), then
        /// lets name keywords override it. Trace for a serif font named 'Times-BoldCond' with no
        /// FontWeight: FontWeight guesses 350 from 'bold'. Since 350 &gt; 250 the font counts as
        /// bold, so stretch becomes 400, and 'cond' then sets it to 200.
        /// </summary>
        private int GetFontStretch()
        {
            var w = FontWeight;
            // The bold threshold follows the normal weight GetFontWeight uses for each class:
            // above 250 for serif, above 500 otherwise.
            var isBold = (Serif) ? w > 250 : w > 500;
            var isItalic = ItalicAngle != 0 ? true : false;
            var stretch = (Serif) ? 450 : 500;
            if (isBold)
            {
                stretch = (Serif) ? 400 : 500;
            }
            else if (isItalic)
            {
                stretch = (Serif) ? 300 : 500;
            }
            if (fPostScriptName != null)
            {
                var nameLower = fPostScriptName.ToLower();
                if (nameLower.Contains("cond"))
                {
                    stretch = (Serif) ? 200 : 400;
                }
                else if (nameLower.Contains("expanded"))
                {
                    stretch = (Serif) ? 600 : 800;
                }
                else if (nameLower.Contains("extended") || nameLower.EndsWith("ext"))
                {
                    stretch = (Serif) ? 700 : 1000;
                }
            }
            return stretch;
        }

        /// <summary>
        /// A descriptor FontWeight of 0 or less counts as missing, so the name-based guess is used
        /// instead.
        /// </summary>
        public int FontWeight
        {
            get { return (fWeight > 0) ? fWeight : GetFontWeight(); }
        }

        /// <summary>
        /// Guesses a weight from the PostScript name, on a serif scale (250 normal) and a larger
        /// sans-serif scale (500 normal). Names containing 'ext' are checked first and get raised
        /// values, so a sans-serif 'Foo-ExtraBold' gives 1000 where 'Foo-Bold' gives 700. Within
        /// each group the first matching keyword wins, so 'light' beats 'bold'.
        /// </summary>
        private int GetFontWeight()
        {
            int w = (Serif) ? 250 : 500;
            if (fPostScriptName != null)
            {
                var nameLower = fPostScriptName.ToLower();

                if (nameLower.Contains("ext"))
                {
                    if (nameLower.Contains("light"))
                    {
                        w = (Serif) ? 50 : 250;
                    }
                    else if (nameLower.Contains("bold") || nameLower.EndsWith("bd"))
                    {
                        w = (Serif) ? 700 : 1000;
                    }
                    else if (nameLower.Contains("heavy") || nameLower.EndsWith("hv"))
                    {
                        w = (Serif) ? 800 : 1200;
                    }
                    else if (nameLower.Contains("black") || nameLower.EndsWith("bk"))
                    {
                        w = (Serif) ? 900 : 1400;
                    }
                }

                else if (nameLower.Contains("light"))
                {
                    w = (Serif) ? 225 : 300;
                }
                else if (nameLower.Contains("medium"))
                {
                    w = (Serif) ? 300 : 600;
                }
                else if (nameLower.Contains("bold") || nameLower.EndsWith("bd"))
                {
                    w = (Serif) ? 350 : 700;
                }
                else if (nameLower.Contains("heavy") || nameLower.EndsWith("hv"))
                {
                    w = (Serif) ? 700 : 900;
                }
                else if (nameLower.Contains("black") || nameLower.EndsWith("bk"))
                {
                    w = (Serif) ? 800 : 1000;
                }
            }
            return w;
        }

        public FontTypeEnu FontType { get { return fFontType; } }

        public string Lang { get { return fLang; } }

        public float AverageWidth
        {
            get { return fAvgWidth; }
            internal set { fAvgWidth = value; }
        }

        public float MissingWidth { get { return fMissingWidth; } }

        public float BBoxLowerLeftX { get { return fBBoxLowerLeftX; } }

        public float BBoxLowerLeftY { get { return fBBoxLowerLeftY; } }

        public float BBoxUpperRightX { get { return fBBoxUpperRightX; } }

        public float BBoxUpperRightY { get { return fBBoxUpperRightY; } }

        public float StemV { get { return fStemV; } }

        /// <summary>
        /// Values within 0.003 of zero count as missing. The fallback is the bounding-box top, then
        /// 800, so Ascent 0 with a FontBBox top of 750 yields 750.
        /// </summary>
        public float Ascent
        {
            get
            {
                if (fAscent > 0.003f)
                {
                    return fAscent;
                }
                if (fBBoxUpperRightY > 0.003f)
                {
                    return fBBoxUpperRightY;
                }
                return 800f;
            }
        }

        /// <summary>
        /// Mirrors Ascent: a value must be below -0.003 to count. The fallback is the bounding-box
        /// bottom, then -200.
        /// </summary>
        public float Descent
        {
            get
            {
                if (fDescent < -0.003f)
                {
                    return fDescent;
                }
                if (fBBoxLowerLeftY < -0.003f)
                {
                    return fBBoxLowerLeftY;
                }
                return -200f;
            }
        }

        public int FirstChar { get { return fFirstChar; } }

        public int LastChar { get { return fLastChar; } }

        public string ResourceName { get { return fResourceName; } }

        public Int64 Hashcode
        {
            get { return fHashcode; }
            set { fHashcode = value; }
        }

        /// <summary>
        /// Code width reported by the encoding: one byte, two bytes, or variable-length codes.
        /// </summary>
        public enum FontByteStyleEnu
        {
            One,
            Two,
            Variable
        }
        /// <summary>
        /// Reports one byte when no encoding has been built yet, as for a delayed-load font before
        /// BuildFont.
        /// </summary>
        internal FontByteStyleEnu GetByteStyle()
        {
            return (fEncoding == null) ? FontByteStyleEnu.One : fEncoding.GetByteStyle();
        }

        public AFont AFont
        {
            get { return fFont; }
        }

        public WritingModeEnum WritingMode
        {
            get { return fWritingMode; }
        }

        /// <summary>
        /// Returns MissingWidth when no font is loaded. Composite fonts, and fonts without a Widths
        /// array, ask the font through the encoding. Otherwise codes in [FirstChar, LastChar] read
        /// Widths at code minus FirstChar (FirstChar 32 and code 65 read index 33), and other codes
        /// keep MissingWidth. A zero result becomes 0.001.
        /// </summary>
        public float GetWidth(int pCode)
        {
            float width = fMissingWidth;
            if (null == fFont)
            {
                return width;
            }
            bool widthsExist = fWidthArray != null && fWidthArray.Length > 0;
            if (!widthsExist || fFont is Type0.Type0Font)
            {
                width = fFont.GetWidth(fEncoding, pCode);
            }
            else
            {
                if (fFirstChar <= pCode && pCode <= fLastChar)
                {
                    width = fWidthArray[pCode - fFirstChar];
                }
            }
            if (width == 0)
            {
                width = .001f;
            }
            return width;
        }

        /// <summary>
        /// Gets the width from the font. This does not adjust from the fonts own dictionary.
        /// i.e. For Widths listed in the fonts dictionary, use get width.
        /// </summary>
        /// <returns></returns>
        public float GetFontInternalWidth(int pCode)
        {
            // Unlike GetWidth there is no null check here, so this needs BuildFont to have
            // produced a font.
            return fFont.GetWidth(fEncoding, pCode);
        }

        /// <summary>
        /// Returns EMPTY_GLYPH_BOX when no font is loaded. Only non-embedded fonts whose code falls
        /// in the Widths range pass a target width; all others pass 0.
        /// </summary>
        public Mirilix.Fonts.IGlyph GetGlyf(int pCode)
        {
            if (fFont != null)
            {
                bool widthsArrayExists = ( fWidthArray != null && fWidthArray.Length > 0 );
                
                if(fIsEmbedded == false)
                { 
                    if (widthsArrayExists == true && pCode >= fFirstChar && pCode <= fLastChar)
                    {
                        // A substitute font is used for a missing font: scale the glyph to the width from the PDF's Widths array
                        var index = pCode - fFirstChar;
                        float width = fWidthArray[index];
                        return fFont.GetGlyf(fEncoding, pCode, false, width);
                    }
                }

                return fFont.GetGlyf(fEncoding, pCode, false, 0);
            }
            
            return GPGlyph.EMPTY_GLYPH_BOX;
        }

        /// <summary>
        /// Get the Unicode string representation of the char or multiple chars.
        /// Or the string representation of the pCode after encoding has been applied.
        /// </summary>
        public string GetUnicode(int pCode)
        {
            // When fUnicodeMap is set, fCMap is a predefined CID-keyed UCS2 map, so the character
            // code is first turned into a CID through the Type0 encoding's own CMap. A null lookup
            // falls through to the encoding.
            if (fCMap != null)
            {
                if (fUnicodeMap)
                {
                    var t0enc = fEncoding as Type0Encoding;
                    if (t0enc != null)
                    {
                        pCode = t0enc.CMap.LookupCID(pCode);
                    }
                }
                var unicode = fCMap.LookupChar(pCode);
                if (unicode != null)
                {
                    return unicode;
                }
            }
            //else try fallback the to the encoding. 
            return fEncoding.GetUnicode(pCode);
        }

        public AEncoding FontEncoding
        {
            get { return fEncoding; }
        }

        //gets the char code from the unicode char (used for adding new chars to the font and font substitue errors)
        public int EncodeUnicode(char pChar)
        {
            // Reverse of GetUnicode: Unicode is mapped to a code through the CMap, and for
            // predefined UCS2 maps the CID is converted back to a character code via the Type0
            // encoding's CMap. Whatever the CMap path yields is returned; the encoding is
            // consulted only when there is no CMap.
            if (fCMap != null)
            {
                int tmp = fCMap.LookupUnicode(pChar);
                if (fUnicodeMap)
                {
                    var t0enc = fEncoding as Type0Encoding;
                    if (t0enc != null)
                    {
                        tmp = t0enc.CMap.LookupCharFromCID(tmp);
                    }
                }
                return tmp;
            }
            return fEncoding.EncodeUnicode(pChar);
        }

        /// <summary>
        /// Fonts with the Symbolic flag bypass the font's encoding and use CharCatalog's symbolic
        /// text encoding.
        /// </summary>
        public string EncodeStringForContentStream(string pText)
        {
            if (SymbolicFlag)
            {
                return CharCatalog.EncodeSymbolicText(pText);
            }
            return fEncoding.Encode(pText);
        }

        /// <summary>
        /// Delegates to the built encoding, so BuildFont must have run.
        /// </summary>
        public bool TestVariableByteCode(int pCode, int pLength)
        {
            return fEncoding.TestVariableByteCode(pCode, pLength);
        }

        /// <summary>
        /// Moves this font to another DocObject and resource name, and forwards the new owner to
        /// the loaded font when that font tracks its DocObject. Only fields change here; no
        /// resource entry is written.
        /// </summary>
        internal void NewDocObject(DocObject pNewDocObject, string pNewResourceName)
        {
            fDocObject = pNewDocObject;
            fResourceName = pNewResourceName;
            IDocObjectTrackable tmpTrackable = fFont as IDocObjectTrackable;
            if(tmpTrackable != null)
            {
                tmpTrackable.UpdateDocObject(pNewDocObject);
            }
        }

        /// <summary>
        /// True only when any declared code range covers space (32) through 'z' (122), and every
        /// width from code 32 up is nonzero. The loop starts at index 32 - FirstChar, floored at 0:
        /// FirstChar 0 starts at index 32, FirstChar 32 at index 0. With no range and no Widths,
        /// the result is true.
        /// </summary>
        internal bool IsStandardFontBuiltIn()
        {
            if (fFirstChar != 0 || fLastChar != 0)
            {
                if (fFirstChar > (int)' ' || fLastChar < (int)'z')
                {
                    return false;
                }
            }
            if (null != fWidthArray)
            {
                for (int i = Math.Max(32 - fFirstChar, 0); i < fWidthArray.Length; i++)
                {
                    float tmp = fWidthArray[i];
                    if (PDFNumber.CompareFloat(tmp, 0.0f) == 0)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// A '+' after the first character marks a prefixed name such as 'ABCDEF+Name'. A '+' at
        /// index 0 does not count.
        /// </summary>
        internal bool HasTruncatedName()
        {
            if (fPostScriptName != null)
            {
                int idx = fPostScriptName.IndexOf('+');
                if (idx > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Strips that prefix, so 'ABCDEF+Name' becomes 'Name'. Other names, and null, are returned
        /// unchanged.
        /// </summary>
        internal string GetNonTruncatedName()
        {
            string psname = fPostScriptName;
            if (psname != null)
            {
                int idx = psname.IndexOf('+');
                if (idx > 0)
                {
                    psname = psname.Substring(idx + 1);
                }
            }
            return psname;
        }

        //Used in FontInfo Console
        internal FontInfoItem GetFontInfoItem()
        {
            //1. Name
            string fontName = fPostScriptName != null ? fPostScriptName : "/" + fResourceName;
            // A prefixed name is split, so 'ABCDEF+Name' reports 'Name', with the truncation flag
            // set and 'ABCDEF' as the prefix.
            bool isTruncated = false;
            string truncName = null;
            if(fontName != null)
            {
                int idx = fontName.IndexOf('+');
                if(idx > 0)
                {
                    truncName = fontName.Substring(0, idx);
                    fontName = fontName.Substring(idx + 1);
                    isTruncated = true;
                }
            }

            //2. Type
            string type = "Unknown";
            // Type0 labels come from the descendant CIDFont's Subtype. Other descendant subtypes
            // leave the label 'Unknown'.
            switch (fFontType)
            {
                case FontTypeEnu.MMType1:
                    type = "MM Type 1";
                    break;
                case FontTypeEnu.TrueType:
                    type = "TrueType";
                    break;
                case FontTypeEnu.Type1:
                    type = "Type 1";
                    break;
                case FontTypeEnu.Type3:
                    type = "Type 3";
                    break;
                case FontTypeEnu.Type0:
                    {
                        PDFName cmSubType = fCIDFontDict["Subtype"] as PDFName;
                        switch (cmSubType.Value)
                        {
                            case "CIDFontType0":
                                type = "Type 1 (CID)";
                                break;
                            case "CIDFontType2":
                                type = "TrueType (CID)";
                                break;
                        }
                    }
                    break;
            }

            //3. Encoding
            string encName = "Unknown";
            // A named encoding gets a short label after normalization, and unlisted names are
            // shown as they are. A dictionary or any other object is 'Custom', and no Encoding
            // entry means the font's built-in encoding.
            if (fEncoding_obj != null)
            {
                if (fEncoding_obj is PDFName)
                {
                    string dictEncName = (fEncoding_obj as PDFName).Value;
                    switch (AEncoding.NormalizeEncoding(dictEncName))
                    {
                        case "StandardEncoding":
                            encName = "Standard";
                            break;
                        case "WinAnsiEncoding":
                            encName = "Ansi";
                            break;
                        case "MacRomanEncoding":
                            encName = "Roman";
                            break;
                        case "PDFDocEncoding":
                            encName = "PDF";
                            break;
                        default:
                            encName = dictEncName;
                            break;
                    }
                }
                else
                {
                    encName = "Custom";
                }
            }
            else
            {
                encName = "Built-in";
            }

            //4. Mapped Font
            string mappedFontName = null;
            string mappedFontType = null;
            // Reads the field rather than MatchingFontItem, so this never triggers a cache lookup.
            // Embedded and Type0 fonts report no mapped font.
            if (!fIsEmbedded && fFontType != FontTypeEnu.Type0 && fMatchingFontItem != null)
            {
                if(fMatchingFontItem is MMFontItem)
                {
                    mappedFontName = (fSerif) ? "MM Serif " : "MM Sans Serif";
                    mappedFontType = "MM Type 1";
                }
                else
                {
                    mappedFontName = fMatchingFontItem.PostscriptName;
                    mappedFontType = (fMatchingFontItem is StandardFontItem) ? "Type 1 (Standard 14)" : "TrueType";
                }
            }
            return new FontInfoItem(fontName, fIsEmbedded, isTruncated, truncName, type, encName, mappedFontName, mappedFontType);
        }

        /// <summary>
        /// Decides the flag passed to the cache's matching lookup. Type0 returns true only for
        /// CIDFontType0 descendants. TrueType returns false when the name starts with 'arial' in
        /// any case. Every other font, including TrueType with no name, returns true.
        /// </summary>
        private bool CheckNeedsTruncPreserved()
        {
            var needsPreserve = true;
            switch (fFontType)
            {
                case FontTypeEnu.Type0:
                    {
                        var cmSubType = fCIDFontDict["Subtype"] as PDFName;
                        return (cmSubType != null) && (cmSubType.Value == "CIDFontType0");
                    }
                case FontTypeEnu.TrueType:
                    if (fPostScriptName != null)
                    {
                        needsPreserve = !fPostScriptName.StartsWith("arial", StringComparison.OrdinalIgnoreCase);
                    }
                    break;
            }
            return needsPreserve;
        }

        /// <summary>
        /// Reads everything in a fixed order. The subtype comes first, since a Type0 font takes its
        /// descriptor from its descendant; then the code range, Encoding, ToUnicode, descriptor
        /// metrics and flags, BaseFont and Widths. For non-embedded fonts it then picks a matching
        /// system font, which needs those values, and finally builds the font unless loading is
        /// delayed.
        /// </summary>
        private void GetProperties()
        {
            if (fFontDict != null)
            {
                PDFName cmSubType = fFontDict["Subtype"] as PDFName;

                // MMType1, Type3, Type0 and TrueType are recognized, and every other subtype is
                // handled as Type1. Type3 glyph procedures live in the PDF itself, so the font is
                // marked embedded.
                switch (cmSubType.Value)
                {
                    case "MMType1":
                        fFontType = FontTypeEnu.MMType1;
                        break;
                    case "Type3":
                        fIsEmbedded = true;
                        fFontType = FontTypeEnu.Type3;
                        break;
                    case "Type0":
                        {
                            fFontType = FontTypeEnu.Type0;
                            // Only the first descendant font is used. Its FontDescriptor takes
                            // precedence over any on the Type0 dictionary.
                            fCIDFaceDict = fDoc.ResolveObject(fFontDict["DescendantFonts"]) as PDFArray;
                            fCIDFontDict = fDoc.ResolveObject(fCIDFaceDict[0]) as PDFDictionary;
                            fFontDescDict = fDoc.ResolveObject(fCIDFontDict["FontDescriptor"]) as PDFDictionary;
                        }
                        break;
                    case "TrueType":
                        fFontType = FontTypeEnu.TrueType;
                        break;
                    default:
                        fFontType = FontTypeEnu.Type1;
                        break;
                }

                if (fFontDescDict == null)
                {
                    // If Type 0, the descendant font's descriptor is used when present
                    fFontDescDict = fDoc.ResolveObject(fFontDict["FontDescriptor"]) as PDFDictionary;
                }

                PDFNumber pdfFirstChar, pdfLastChar;
                pdfFirstChar = fDoc.ResolveObject(fFontDict["FirstChar"]) as PDFNumber;
                if (pdfFirstChar != null)
                    fFirstChar = pdfFirstChar.ValueInt;
                pdfLastChar = fDoc.ResolveObject(fFontDict["LastChar"]) as PDFNumber;
                if (pdfLastChar != null)
                    fLastChar = pdfLastChar.ValueInt;

                //NOTE: Encoding is indirect reference
                fEncoding_obj = fDoc.ResolveObject(fFontDict["Encoding"]);

                // A ToUnicode CMap that fails to parse is reported and dropped. Unicode lookup
                // then falls to the encoding, or for Type0 to a predefined CMap chosen in
                // BuildType0Font.
                PDFObject toUnicodeObj = fDoc.ResolveObject(fFontDict["ToUnicode"]);
                if (toUnicodeObj != null)
                {
                    try
                    {
                        fCMap = ACMap.FromObject(fDoc, toUnicodeObj);
                    }
                    catch (Exception ex)
                    {
                        fCMap = null;
                        PDFUtil.Report.Err(ex, "Bad ToUnicode CMap");
                    }
                }

                if (fFontDescDict != null)
                {
                    PDFName pdfLang = fFontDescDict["Lang"] as PDFName;
                    if (pdfLang != null)
                    {
                        fLang = pdfLang.Value;
                    }
                    PDFString pdfFamilyName = fFontDescDict["FontFamily"] as PDFString;
                    if (pdfFamilyName != null)
                    {
                        fFamilyName = pdfFamilyName.Value;
                    }
                    PDFObject pdfMissingWidth = fFontDescDict["MissingWidth"];
                    if (pdfMissingWidth != null && pdfMissingWidth is PDFNumber)
                    {
                        // MissingWidth is divided by 1000, so 250 becomes 0.25. AvgWidth below is
                        // kept as given.
                        fMissingWidth = (pdfMissingWidth as PDFNumber).ValueFloat / 1000f;
                    }
                    PDFObject pdfAvgWidth = fFontDescDict["AvgWidth"];
                    if (pdfAvgWidth != null && pdfAvgWidth is PDFNumber)
                    {
                        fAvgWidth = (pdfAvgWidth as PDFNumber).ValueFloat;
                    }
                    PDFObject pdfFlags = fFontDescDict["Flags"];
                    if (pdfFlags != null && pdfFlags is PDFNumber)
                    {
                        // Bits follow the PDF font descriptor Flags. Flags 98 (0x62) sets Serif
                        // and Italic, and bit 0x20 is not read.
                        fFlags = (pdfFlags as PDFNumber).ValueInt;
                        fFixedPitch = (fFlags & 0x1) == 1;
                        fSerif = (fFlags & 0x2) == 2;
                        fSymbolicFlag = (fFlags & 0x4) == 4;
                        fScriptFlag = (fFlags & 0x8) == 8;
                        fItalicFlag = (fFlags & 0x40) == 64;
                        fAllCapFlag = (fFlags & 0x10000) == 65536;
                        fSmallCapFlag = (fFlags & 0x20000) == 131072;
                        fForceBoldFlag = (fFlags & 0x40000) == 262144;
                    }
                    PDFNumber pdfFontWeight = fFontDescDict["FontWeight"] as PDFNumber;
                    if (pdfFontWeight != null)
                    {
                        fWeight = pdfFontWeight.ValueInt;
                    }
                    PDFName pdfStretch = fFontDescDict["FontStretch"] as PDFName;
                    if (pdfStretch != null)
                    {
                        fStretch = pdfStretch.Value;
                    }

                    PDFObject pdfFontBBox = fDoc.ResolveObject(fFontDescDict["FontBBox"]);
                    if (pdfFontBBox != null && pdfFontBBox is PDFArray)
                    {
                        PDFArray bbox = pdfFontBBox as PDFArray;
                        // The four entries are read in PDF order: lower-left x, lower-left y,
                        // upper-right x, upper-right y.
                        fBBoxLowerLeftX = (bbox[0] as PDFNumber).ValueFloat;
                        fBBoxLowerLeftY = (bbox[1] as PDFNumber).ValueFloat;
                        fBBoxUpperRightX = (bbox[2] as PDFNumber).ValueFloat;
                        fBBoxUpperRightY = (bbox[3] as PDFNumber).ValueFloat;
                    }

                    PDFNumber pdfStemV = fFontDescDict["StemV"] as PDFNumber;
                    if (pdfStemV != null)
                    {
                        fStemV = pdfStemV.ValueFloat;
                    }
                    PDFNumber pdfItalicAngle = fFontDescDict["ItalicAngle"] as PDFNumber;
                    if (pdfItalicAngle != null)
                    {
                        fItalicAngle = pdfItalicAngle.ValueFloat;
                    }
                    PDFNumber pdfAscent = fFontDescDict["Ascent"] as PDFNumber;
                    if (pdfAscent != null)
                    {
                        fAscent = pdfAscent.ValueFloat;
                    }
                    PDFNumber pdfDescent = fFontDescDict["Descent"] as PDFNumber;
                    if (pdfDescent != null)
                    {
                        fDescent = pdfDescent.ValueFloat;
                    }

                    // Embedded means the descriptor has a FontFile, FontFile2 or FontFile3 entry
                    // that is neither null nor PDFNull. For a Type3 font with a descriptor, this
                    // reassigns the true set above.
                    fIsEmbedded = ContainsKey("FontFile") || ContainsKey("FontFile2") || ContainsKey("FontFile3");
                }
                PDFName baseFontName = fDoc.ResolveObject(fFontDict["BaseFont"]) as PDFName;
                if (baseFontName != null)
                {
                    fPostScriptName = baseFontName.Value;
                }
                else
                {
                    fPostScriptName = null;
                }

                // Widths may be a direct array or an indirect reference. The average counts only
                // positive widths, so [500, 0, 700] gives 1200 / 2 = 600. That average fills
                // AverageWidth only when the descriptor gave no nonzero AvgWidth.
                PDFArray pdfWidthArray = null;
                PDFObject pdfWidthsObj = fFontDict["Widths"];
                float avg = 0;
                double sum = 0;
                if (pdfWidthsObj != null)
                {
                    if (pdfWidthsObj is PDFXRefPtr)
                    {
                        pdfWidthArray = fDoc.ResolveXrefPtr(pdfWidthsObj as PDFXRefPtr) as PDFArray;
                    }
                    else if (pdfWidthsObj is PDFArray)
                    {
                        pdfWidthArray = pdfWidthsObj as PDFArray;
                    }
                    if (pdfWidthArray != null)
                    {
                        int warrayLen = pdfWidthArray.Length;
                        int avgLen = warrayLen;

                        fWidthArray = new float[warrayLen];
                        for (int i = 0; i < warrayLen; i++)
                        {
                            PDFNumber pdfNum = fDoc.ResolveObject(pdfWidthArray[i]) as PDFNumber;
                            float value = pdfNum.ValueFloat;
                            if (value > 0)
                            {
                                sum += value;
                            }
                            else
                            {
                                avgLen--;
                            }
                            fWidthArray[i] = value;
                        }
                        avg = avgLen > 0 ? (float)(sum / avgLen) : 0;
                    }
                }
                if (fAvgWidth == 0) { fAvgWidth = avg; }

                if (!fIsEmbedded)
                {
                    // For a non-embedded simple font, the Symbolic flag is cleared when the
                    // Encoding is a name, or a dictionary with a BaseEncoding name. Text is then
                    // encoded through that encoding rather than the symbolic path in
                    // EncodeStringForContentStream.
                    if (fSymbolicFlag && fEncoding_obj != null && fFontType != FontTypeEnu.Type0)
                    {
                        if (fEncoding_obj is PDFName)
                        {
                            fSymbolicFlag = false;
                        }
                        else if (fEncoding_obj is PDFDictionary)
                        {
                            PDFDictionary encDict = fEncoding_obj as PDFDictionary;

                            if (encDict["BaseEncoding"] is PDFName)
                            {
                                fSymbolicFlag = false;
                            }
                        }
                    }

                    // The cache receives this object, so the name, flags and metrics read above
                    // must already be set. The score lands in fMatchingFontItemVal.
                    fMatchingFontItem = fFontCache.GetMatchingSystemFont(this, CheckNeedsTruncPreserved(), out fMatchingFontItemVal);

                    //If it is a standard font, then the font item's settings are more accurate the the PDF's (scan collection's "leftovers")
                    if (fMatchingFontItem is StandardFontItem)
                    {
                        // Bold maps to weight 700 and regular to 400.
                        var stdItem = fMatchingFontItem as StandardFontItem;
                        fSymbolicFlag = Standard14.IsSymbolic(stdItem.Standard14Enu);

                        fFamilyName = stdItem.FamilyName;

                        fItalicFlag = stdItem.Italic;
                        fWeight = stdItem.Bold ? 700 : 400;

                        fAscent = stdItem.Ascent;
                        fDescent = stdItem.Descent;
                        fBBoxLowerLeftX = stdItem.BBoxLowerLeftX;
                        fBBoxLowerLeftY = stdItem.BBoxLowerLeftY;
                        fBBoxUpperRightX = stdItem.BBoxUpperRightX;
                        fBBoxUpperRightY = stdItem.BBoxUpperRightY;
                    }
                }
                // With delayed loading, a caller must call BuildFont later, and IsNotLoaded
                // reports true until then.
                if (!fDelayLoad)
                {
                    BuildFont();
                }
            }
        }

        /// <summary>
        /// Checks the descriptor, not the font dictionary; an entry that resolves to null or
        /// PDFNull counts as absent. It is called only while fFontDescDict is non-null.
        /// </summary>
        private bool ContainsKey(string pKey)
        {
            PDFObject data = fDoc.ResolveObject(fFontDescDict[pKey]);
            return (data != null && !(data is PDFNull));
        }

        internal bool IsNotLoaded()
        {
            return fDelayLoad;
        }

        internal void BuildFont()
        {
            //if the font is already built, no need to build it again
            if (fFont != null)
            {
                return;
            }

            // Cleared before loading, so IsNotLoaded reports false even when loading yields no
            // font.
            fDelayLoad = false;
            switch (fFontType)
            {
                case FontTypeEnu.TrueType:
                    fFont = BuildTrueTypeFont(false);
                    break;
                case FontTypeEnu.MMType1:
                    fFont = BuildType1Font(false);
                    break;
                case FontTypeEnu.Type1:
                default:
                    fFont = BuildType1Font(false);
                    break;
                case FontTypeEnu.Type3:
                    fFont = BuildType3Font();
                    break;
                case FontTypeEnu.Type0:
                    fFont = BuildType0Font();
                    break;
            }

            // For non-embedded simple fonts, whatever was parsed above is replaced by the matched
            // system font. fDisposeFont records that only MM items are owned and released by
            // Dispose.
            if (!fIsEmbedded && fFontType != FontTypeEnu.Type0)
            {
                fFont = fMatchingFontItem.Font;
                fDisposeFont = fMatchingFontItem is MMFontItem;
            }

            // Widths are adjusted only once, because any later call returns at the guard once
            // fFont is set.
            if (null != fWidthArray && null != fFont)
            {
                for (int i = 0; i < fWidthArray.Length; i++)
                {
                    fWidthArray[i] = fFont.AdjustWidth(fWidthArray[i]);
                }
            }

            // The encoding is built only when a font exists, and the writing mode is taken from
            // it, so a vertical encoding makes the font vertical.
            if (fFont != null)
            {
                fEncoding = fServicesProvider.BuildEncoding(fDoc, this);
                fWritingMode = fEncoding.WritingMode;
            }
        }

        public enum FontEmbedStatusEnu
        {
            Success,
            SuccessNoEmbedLicense, //Maintain Parameter Order
            Failure
        }

        #region Type 0 Load

        /// <summary>
        /// Loads the descendant font program: the matched system font when not embedded (no match
        /// reports an error and returns null), otherwise the embedded CFF or TrueType data. It then
        /// ensures a Unicode map, loads an optional CIDSet, and wraps everything in a Type0Font.
        /// </summary>
        private AFont BuildType0Font()
        {
            AFont font = null;
            var forceSubstituteCmap = false;
            if (!fIsEmbedded)
            {
                if (fMatchingFontItem != null)
                {
                    font = fMatchingFontItem.Font;
                    fDisposeFont = fMatchingFontItem is MMFontItem;
                }
                else
                {
                    PDFUtil.Report.Err(Resources.ErrMsgCouldNotLoadCJKFonts);
                    return null;
                }
            }
            else
            {
                var t = fCIDFontDict["Subtype"] as PDFName;
                var subType = t.Value;
                string file3SubType = null;

                // A CIDFontType2 descendant whose FontFile3 or FontFile2 stream has Subtype Type1C
                // is loaded as CIDFontType0, because Type1C data is CFF rather than TrueType.
                if (fFontDescDict["FontFile3"] != null)
                {
                    var tmpStream = fDoc.ResolveObject(fFontDescDict["FontFile3"]) as PDFStream;
                    if (tmpStream != null)
                    {
                        t = tmpStream["Subtype"] as PDFName;
                        if (t != null)
                        {
                            file3SubType = t.Value;
                            if (fCIDFontDict != null && subType == "CIDFontType2" && file3SubType == "Type1C")
                            {
                                subType = "CIDFontType0";
                            }
                        }
                    }
                }

                if (fFontDescDict["FontFile2"] != null)
                {
                    var tmpStream = fDoc.ResolveObject(fFontDescDict["FontFile2"]) as PDFStream;
                    if (tmpStream != null)
                    {
                        t = tmpStream["Subtype"] as PDFName;
                        if (t != null && fCIDFontDict != null && subType == "CIDFontType2" && t.Value == "Type1C")
                        {
                            subType = "CIDFontType0";
                        }
                    }
                }

                switch (subType)
                {
                    case "CIDFontType0":
                        font = BuildType1Font(true);
                        if (fCMap != null)
                        {
                            // With a ToUnicode map present, forceSubstituteCmap is set for Type1C
                            // data, or for CIDFontType0C data that parsed as a TrueType/OpenType
                            // font. Type0Font receives this flag.
                            forceSubstituteCmap = file3SubType == "Type1C" || (file3SubType == "CIDFontType0C" && font is TTFont);
                        }
                        if (forceSubstituteCmap)
                        {
                            PDFUtil.Report.MsgSilent("Forcing ToUnicode");
                        }
                        break;
                    case "CIDFontType2": //TrueType Inside of CID_FontType_2
                        font = BuildTrueTypeFont(true);
                        break;
                }
            }

            // Without a ToUnicode map, a predefined UCS2 CMap is chosen from the language found by
            // GetFontLanguage; Unknown loads nothing. A loaded map sets fUnicodeMap, so GetUnicode
            // and EncodeUnicode convert between codes and CIDs around it. The file is closed once
            // parsed.
            if (fCMap == null)
            {
                CJKTypeEnum cjkType = GetFontLanguage();

                string cmapName = null;
                switch (cjkType)
                {
                    case CJKTypeEnum.ChineseSimplified:
                        cmapName = @"Adobe-GB1-UCS2";
                        break;
                    case CJKTypeEnum.ChineseTraditional:
                        cmapName = @"Adobe-CNS1-UCS2";
                        break;
                    case CJKTypeEnum.Japanese:
                        cmapName = @"Adobe-Japan1-UCS2";
                        break;
                    case CJKTypeEnum.Korean:
                        cmapName = @"Adobe-Korea1-UCS2";
                        break;
                }

                if (null != cmapName)
                {
                    var cMapFile = fServicesProvider.LoadCMap(cmapName);
                    if (null != cMapFile)
                    {
                        fCMap = new CMapFile(cMapFile, cmapName);
                        cMapFile.Close();
                        fUnicodeMap = true;
                    }
                }
            }

            CIDSet cidSet = null;
            // The descriptor is dereferenced directly here, so a Type0 font reaching this point
            // needs one.
            PDFStream cidSetStream = fDoc.ResolveObject(fFontDescDict["CIDSet"]) as PDFStream;
            if (cidSetStream != null)
            {
                cidSet = new CIDSet(fDoc, cidSetStream);
            }

            return new Type0Font(fServicesProvider, fDoc, fCIDFontDict, font, fCMap, cidSet, fIsEmbedded, forceSubstituteCmap);
        }

        #endregion

        #region Type 3 Load

        /// <summary>
        /// The font's BBox is mapped through its FontMatrix, re-boxed around the four transformed
        /// corners, and scaled by 1000. A matrix scaling by 0.001 with BBox [0 0 750 750] gives
        /// corners up to (0.75, 0.75), and so a box from 0 to 750.
        /// </summary>
        private AFont BuildType3Font()
        {
            var font = new Type3Font(fDoc, fDocObject, fFontDict, fFontDescDict);
            PointF[] points = PDFRectangle.RectangleFToPointFArray(font.BBox);
            GraphicUtil.TransformPoints(font.Matrix, points);

            RectangleF r = PDFRectangle.FindBoundingBox(points);

            fBBoxLowerLeftX = r.Left * 1000;
            // RectangleF.Top is the smaller Y value, so it becomes the lower-left Y, and Bottom
            // becomes the upper-right Y.
            fBBoxLowerLeftY = r.Top * 1000;
            fBBoxUpperRightX = r.Right * 1000;
            fBBoxUpperRightY = r.Bottom * 1000;

            return font;
        }

        #endregion

        #region Type 1 Load

        // For Embedded Font Only
        private AFont BuildType1Font(bool pType0)
        {
            // Looks for FontFile, then FontFile3, then FontFile2, taking each only when it is an
            // indirect reference. Returns null when none is found or the reference does not
            // resolve to a stream.
            AFont font = null;
            if (fFontDescDict != null)
            {
                PDFXRefPtr filePtr = fFontDescDict["FontFile"] as PDFXRefPtr;
                var isNotType1 = false;
                if (filePtr == null)
                {
                    filePtr = fFontDescDict["FontFile3"] as PDFXRefPtr;
                    isNotType1 = true;
                }
                if (filePtr == null)
                {
                    filePtr = fFontDescDict["FontFile2"] as PDFXRefPtr; //TrueType Inside Type 1 envelope!
                    isNotType1 = true;
                }
                if (filePtr != null)
                {
                    var fl = fDoc.ResolveXrefPtr(filePtr) as PDFStream;
                    if (null == fl)
                    {
                        return null;
                    }
                    // The stream is trimmed, decompressed into memory in 4 KB chunks, then freed
                    // from the document, so parsing below works from the in-memory copy.
                    fl.TrimToLength(fDoc);
                    var flDecomp = fl.DeCompress(fDoc);
                    var bis = new MemoryStream();

                    var buf = new byte[1024 * 4];
                    var cnt = -1;
                    while (cnt != 0)
                    {
                        cnt = flDecomp.Read(buf, 0, 1024 * 4);
                        if (cnt != 0)
                        {
                            bis.Write(buf, 0, cnt);
                        }
                    }
                    flDecomp.Close();
                    bis.Position = 0;
                    fDoc.ForceFreeObject(fl);

                    PSInterpreter psinterpreter = null;
                    try
                    {
                        if (isNotType1)
                        {
                            // CFF mode starts from pType0 and is forced on by a CIDFontType0C
                            // subtype. An OpenType subtype goes to the TrueType parser.
                            var isCFF = pType0;
                            var isOTF = false;
                            var t = fl["Subtype"] as PDFName;
                            if (t != null)
                            {
                                switch (t.Value)
                                {
                                    case "CIDFontType0C":
                                        isCFF = true;
                                        break;
                                    case "OpenType":
                                        isOTF = true;
                                        break;
                                }
                            }
                            if (isOTF)
                            {
                                // A '+' at index 6 matches the six-letter subset tag form of PDF
                                // font names, and is passed to the TrueType parser as a flag.
                                var forceCIDSubstitute = fPostScriptName != null && fPostScriptName.IndexOf('+') == 6;
                                font = TTFont.FromStream(fServicesProvider, bis, forceCIDSubstitute, isCFF);
                            }
                            else if (Type1CFF.ValidateCFF(bis))
                            {
                                psinterpreter = new PSInterpreter();
                                var t1cff = new Type1CFF(fServicesProvider, psinterpreter, bis, isCFF);
                                t1cff.Parse();
                                font = t1cff[0];
                            }
                            else
                            {
                                // Data that is neither OpenType nor valid CFF is tried as Type 1,
                                // then as TrueType from the start. If both fail, the Type 1
                                // exception is rethrown.
                                try
                                {
                                    psinterpreter = new PSInterpreter();
                                    font = new Type1Font(fServicesProvider, psinterpreter, bis);
                                }
                                catch
                                {
                                    var doCheckTrueType = true;
                                    try
                                    {
                                        bis.Position = 0;
                                        var forceCIDSubstitute = fPostScriptName != null && fPostScriptName.IndexOf('+') == 6;
                                        font = TTFont.FromStream(fServicesProvider, bis, forceCIDSubstitute, isCFF);
                                        doCheckTrueType = false;
                                    }
                                    catch { }
                                    if (doCheckTrueType)
                                        throw;
                                }
                            }
                        }
                        else
                        {
                            // For plain FontFile data, header kinds 0 and 6 from
                            // Type1Font.ReadHeader go to the Type 1 parser. Anything else is tried
                            // as bare CFF, and otherwise leaves the font null.
                            var initialType = Type1Font.ReadHeader(bis);
                            bis.Position = 0;
                            switch (initialType)
                            {
                                case 0:
                                case 6:
                                    psinterpreter = new PSInterpreter();
                                    font = new Type1Font(fServicesProvider, psinterpreter, bis);
                                    break;

                                default:
                                    if (Type1CFF.ValidateCFF(bis))
                                    {
                                        psinterpreter = new PSInterpreter();
                                        var t1cff = new Type1CFF(fServicesProvider, psinterpreter, bis, pType0);
                                        t1cff.Parse();
                                        font = t1cff[0];
                                    }
                                    break;
                            }
                        }
                    }
                    finally
                    {
                        // The interpreter is reset whether parsing succeeds or throws.
                        if (psinterpreter != null) { psinterpreter.Reset(); }
                    }
                }
            }
            return font;
        }

        #endregion

        #region TrueType Load

        /// <summary>
        /// Searches FontFile2, then FontFile3, then FontFile as indirect references, decompresses
        /// the stream, and parses it as Type 1 or TrueType/OpenType according to its header.
        /// </summary>
        private AFont BuildTrueTypeFont(bool pType0)
        {
            AFont font = null;

            if (fFontDescDict != null)
            {
                PDFXRefPtr filePtr = fFontDescDict["FontFile2"] as PDFXRefPtr;
                if (filePtr == null)
                {
                    filePtr = fFontDescDict["FontFile3"] as PDFXRefPtr; //OpenType
                }
                if (filePtr == null)
                {
                    filePtr = fFontDescDict["FontFile"] as PDFXRefPtr; // Type 1 Inside TrueType...
                }
                if (filePtr != null)
                {
                    var fl = fDoc.ResolveXrefPtr(filePtr) as PDFStream;
                    if (fl != null)
                    {
                        var lenPtr = fDoc.ResolveObject(fl["Length"]) as PDFNumber;
                        var len = (lenPtr != null) ? lenPtr.ValueInt : -1;

                        var len1Ptr = fDoc.ResolveObject(fl["Length1"]) as PDFNumber;
                        var len1 = (len1Ptr != null) ? len1Ptr.ValueInt : -1;

                        // Length1 equal to Length is treated as unknown, so no truncation happens.
                        // A positive Length trims the raw stream first.
                        if (len1 == len)
                        {
                            len1 = -1;
                        }
                        if (len > 0)
                        {
                            fl.TrimToLength(fDoc);
                        }

                        var flDecomp = fl.DeCompress(fDoc);

                        var bis = new MemoryStream();
                        var buf = new byte[4096];
                        int cnt = -1;
                        int readCount = 0;
                        while (cnt != 0)
                        {
                            try
                            {
                                // The buffer is zeroed before each read, so that if decompression
                                // throws, trailing zeros mark where valid data ended. cnt then
                                // becomes the index of the last nonzero byte, and that many bytes
                                // are kept.
                                Array.Clear(buf, 0, buf.Length);
                                cnt = flDecomp.Read(buf, 0, 4096);
                            }
                            catch (ICSharpCode.SharpZipLib.SharpZipBaseException)
                            {
                                cnt = 4096;
                                while (cnt > 0 && buf[--cnt] == 0) { }
                            }
                            if (cnt != 0)
                            {
                                bis.Write(buf, 0, cnt);
                            }

                            readCount += cnt;
                            // Once Length1 bytes have been read, the copy is cut to exactly
                            // Length1. With Length1 10000, three 4096-byte reads give 12288, and
                            // the stream is set to 10000.
                            if ((len1 > 0) && (readCount >= len1))
                            {
                                bis.SetLength(len1);
                                break;
                            }
                        }
                        flDecomp.Close();
                        bis.Position = 0;
                        fDoc.ForceFreeObject(fl);
                        var type = Type1Font.ReadHeader(bis);
                        bis.Position = 0;
                        switch (type)
                        {
                            case 0:
                            case 6:
                                {
                                    var inter = new PSInterpreter();
                                    try { font = new Type1Font(fServicesProvider, inter, bis); }
                                    finally { inter.Reset(); }
                                }
                                break;
                            default:
                                {
                                    // Same six-letter subset tag test as in BuildType1Font. pType0
                                    // is passed in the position where BuildType1Font passes its
                                    // CFF flag.
                                    var isCIDSubstitution = fPostScriptName != null && fPostScriptName.IndexOf('+') == 6;
                                    font = TTFont.FromStream(fServicesProvider, bis, isCIDSubstitution, pType0);
                                }
                                break;
                        }
                    }
                }
            }
            return font;
        }

        #endregion

        /// <summary>
        /// Classifies a composite font by script from a named predefined CMap encoding. Any other
        /// name falls back first to the descriptor Lang, then to the descendant's CIDSystemInfo
        /// Ordering; an unrecognized value is logged and the next source is tried. When Encoding is
        /// not a name, or is absent, the result is Unknown without consulting Lang or Ordering.
        /// </summary>
        public CJKTypeEnum GetFontLanguage()
        {
            var lang = CJKTypeEnum.Unknown;
            var name = fEncoding_obj as PDFName;
            if (name != null)
            {
                switch (name.Value)
                {
                    //Chinese (simplified)
                    case "GB-EUC-H":
                    case "GB-EUC-V":
                    case "GBpc-EUC-H":
                    case "GBpc-EUC-V":
                    case "GBK-EUC-H":
                    case "GBK-EUC-V":
                    case "GBKp-EUC-H":
                    case "GBKp-EUC-V":
                    case "GBK2K-H":
                    case "GBK2K-V":
                    case "UniGB-UCS2-H":
                    case "UniGB-UCS2-V":
                    case "UniGB-UTF16-H":
                    case "UniGB-UTF16-V":
                        return CJKTypeEnum.ChineseSimplified;

                    //Chinese (traditional)
                    case "B5pc-H":
                    case "B5pc-V":
                    case "HKscs-B5-H":
                    case "HKscs-B5-V":
                    case "ETen-B5-H":
                    case "ETen-B5-V":
                    case "ETenms-B5-H":
                    case "ETenms-B5-V":
                    case "CNS-EUC-H":
                    case "CNS-EUC-V":
                    case "UniCNS-UCS2-H":
                    case "UniCNS-UCS2-V":
                    case "UniCNS-UTF16-H":
                    case "UniCNS-UTF16-V":
                        return CJKTypeEnum.ChineseTraditional;

                    //Japanese
                    case "83pv-RKSJ-H":
                    case "90ms-RKSJ-H":
                    case "90ms-RKSJ-V":
                    case "90msp-RKSJ-H":
                    case "90msp-RKSJ-V":
                    case "90pv-RKSJ-H":
                    case "Add-RKSJ-H":
                    case "Add-RKSJ-V":
                    case "EUC-H":
                    case "EUC-V":
                    case "Ext-RKSJ-H":
                    case "Ext-RKSJ-V":
                    case "H":
                    case "V":
                    case "UniJIS-UCS2-H":
                    case "UniJIS-UCS2-V":
                    case "UniJIS-UCS2-HW-H":
                    case "UniJIS-UCS2-HW-V":
                    case "UniJIS-UTF16-H":
                    case "UniJIS-UTF16-V":
                        return CJKTypeEnum.Japanese;

                    //Korean
                    case "KSC-EUC-H":
                    case "KSC-EUC-V":
                    case "KSCms-UHC-H":
                    case "KSCms-UHC-V":
                    case "KSCms-UHC-HW-H":
                    case "KSCms-UHC-HW-V":
                    case "KSCpc-EUC-H":
                    case "UniKS-UCS2-H":
                    case "UniKS-UCS2-V":
                    case "UniKS-UTF16-H":
                    case "UniKS-UTF16-V":
                        return CJKTypeEnum.Korean;

                    //Default: use the descriptor language, then the CID system info
                    default:
                        string langName = Lang;
                        if (langName != null)
                        {
                            switch (langName.ToLower())
                            {
                                case "ja":
                                case "ja-jp":
                                    return CJKTypeEnum.Japanese;
                                case "zh-tw":
                                case "zh-hk":
                                    return CJKTypeEnum.ChineseTraditional;
                                case "zh":
                                case "zh-cn":
                                case "zh-sg":
                                    return CJKTypeEnum.ChineseSimplified;
                                case "ko":
                                    return CJKTypeEnum.Korean;
                                default:
                                    PDFUtil.Report.MsgSilent("GetFontLanguage()", "Unrecognized Language: " + langName);
                                    break;
                            }
                        }

                        if (fCIDFontDict != null)
                        {
                            PDFDictionary dict1 = fCIDFontDict["CIDSystemInfo"] as PDFDictionary;
                            if (dict1 != null)
                            {
                                PDFString name1 = dict1["Ordering"] as PDFString;
                                if (name1 != null)
                                {
                                    switch (name1.Value.ToLower())
                                    {
                                        case "japan1":
                                            return CJKTypeEnum.Japanese;
                                        case "cns1":
                                            return CJKTypeEnum.ChineseTraditional;
                                        case "gb1":
                                            return CJKTypeEnum.ChineseSimplified;
                                        case "korea1":
                                            return CJKTypeEnum.Korean;
                                        // Identity orderings carry no script, so Unknown is
                                        // returned without further checks.
                                        case "identity":
                                        case "indentity0":
                                            return CJKTypeEnum.Unknown;
                                        default:
                                            PDFUtil.Report.MsgSilent("GetFontLanguage()", "Unrecognized Ordering: " + name1.Value);
                                            break;
                                    }
                                }
                            }
                        }
                        break;
                }
            }
            return lang;
        }

        /// <summary>
        /// Disposes the encoding and, when owned, the font loaded or mapped from the font cache.
        /// </summary>
        public void Dispose()
        {
            if (fEncoding != null)
            {
                fEncoding.Dispose();
                fEncoding = null;
            }
            // Fonts parsed from embedded data, or taken from non-MM cache items, are left alone,
            // because fDisposeFont is set only for MM items.
            if (fDisposeFont && fFont != null)
            {
                fFont.Dispose();
                fFont = null;
            }
        }

        /// <summary>
        /// Compares this font's dictionary structurally with a dictionary from another document or
        /// the same one.
        /// </summary>
        internal bool SameXRef(Document pCompareDoc, PDFDictionary pCompareDict)
        {
            return SameXRef(fFontDict, pCompareDoc, pCompareDict);
        }

        /// <summary>
        /// Indirect references are resolved and compared by content, so equal fonts stored under
        /// different object numbers match. Dictionaries need the same size and keys, and arrays the
        /// same length, with every value compared recursively; other objects use CompareData.
        /// </summary>
        private bool SameXRef(PDFObject pObj, Document pDoc, PDFObject pCompareObj)
        {
            if (pObj is PDFXRefPtr || pCompareObj is PDFXRefPtr)
            {
                // fDoc resolves this side and pDoc the compared side. A reference that resolves to
                // null on either side makes the whole comparison false.
                PDFObject obj = fDoc.ResolveObject(pObj);
                PDFObject compObj = pDoc.ResolveObject(pCompareObj);
                if (obj == null || compObj == null) { return false; }
                return SameXRef(obj, pDoc, compObj);
            }
            else if (pObj is PDFDictionary)
            {
                PDFDictionary dict = pObj as PDFDictionary;
                var cd = pCompareObj as PDFDictionary;
                if (cd == null) { return false; }
                if (dict.Size != cd.Size) { return false; }
                foreach (string key in dict.GetKeys())
                {
                    if (!cd.ContainsKey(key)) { return false; }
                    PDFObject obj = dict[key];
                    PDFObject compObj = cd[key];
                    if (!SameXRef(obj, pDoc, compObj)) { return false; }
                }
                return true;
            }
            else if (pObj is PDFArray)
            {
                PDFArray array = pObj as PDFArray;
                var ca = pCompareObj as PDFArray;
                if (ca == null) { return false; }
                int len = array.Length;
                if (ca.Length != len) { return false; }

                for (int i = 0; i < len; i++)
                {
                    PDFObject obj = array[i];
                    PDFObject compObj = ca[i];
                    if (!SameXRef(obj, pDoc, compObj)) { return false; }
                }
                return true;
            }
            else
            {
                return pObj.CompareData(pCompareObj);
            }
        }
    }
}
