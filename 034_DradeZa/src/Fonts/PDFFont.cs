/*
 * Wraps one PDF font dictionary so the rest of the library can measure, render, decode and encode
 * text with it. The constructor sets up state and calls Parse. Parse reads the subtype, font
 * descriptor, character range, encoding, ToUnicode CMap, flags, metrics, BaseFont and widths. For
 * non-embedded fonts, Parse also picks a substitute from the font cache. Unless loading is
 * delayed, LoadFont then parses the embedded program (or takes the substitute), adjusts the widths
 * and calls LoadEncoding; GetUnicode, EncodeUnicode, GetFontInternalWidth and the content-stream
 * encoder read m_oFont or m_oFontEncoding without null checks, so LoadFont must have run before
 * them. Static factories build Standard 14 and system fonts, and the name-based weight, stretch
 * and italic heuristics feed the font matcher.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;
using Mirilix.Fonts;
using DradeZa.Dependencies;
using DradeZa.Fonts.Cache;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.Type0;
using DradeZa.Fonts.Type0.CMap;
using DradeZa.Fonts.Type1;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.Fonts.Type3;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Properties;
using DradeZa.Util;
using Mirilix.PostScript;
using ICSharpCode.SharpZipLib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
/*
 * PDF Reference 1.4, Section 5.5.1
 * 
 * http://www.pdfa.org/wp-content/uploads/2011/08/pdfreference1.6.pdf
 */
namespace DradeZa.Fonts
{
    /// <summary>
    /// Implements IFontMatchable: Parse and MatchingFontItem hand this instance to the font cache's
    /// MatchFont, which reads its flags, weight, stretch, family and metrics to choose a
    /// substitute.
    /// </summary>
    public class PDFFont : IFontMatchable
    {
        // Generic Dictionary Keys
        internal const string KEY_TYPE = "Type";
        internal const string KEY_SUBTYPE = "Subtype";
        internal const string KEY_NAME = "Name";
        internal const string KEY_BASEFONT = "BaseFont";
        internal const string KEY_FIRSTCHAR = "FirstChar";
        internal const string KEY_LASTCHAR = "LastChar";
        internal const string KEY_WIDTHS = "Widths";
        internal const string KEY_FONTDESCRIPTOR = "FontDescriptor";
        internal const string KEY_ENCODING = "Encoding";
        internal const string KEY_TOUNICODE = "ToUnicode";

        // Font File Keys
        internal const string KEY_FONTFILE = "FontFile";
        internal const string KEY_FONTFILE2 = "FontFile2";
        internal const string KEY_FONTFILE3 = "FontFile3";
        internal const string KEY_LENGTH = "Length";
        internal const string KEY_LENGTH1 = "Length1";
        internal const string KEY_LENGTH2 = "Length2";
        internal const string KEY_LENGTH3 = "Length3";

        // Encoding Keys
        internal const string KEY_BASEENCODING = "BaseEncoding";
        internal const string KEY_DIFFERENCES = "Differences";

        // Font Descriptor Keys
        internal const string KEY_FONTNAME = "FontName";
        internal const string KEY_MISSINGWIDTH = "MissingWidth";
        internal const string KEY_AVERAGEWIDTH = "AvgWidth";
        internal const string KEY_FLAGS = "Flags";
        internal const string KEY_FONTBBOX = "FontBBox";
        internal const string KEY_ITALICANGLE = "ItalicAngle";
        internal const string KEY_ASCENT = "Ascent";
        internal const string KEY_DESCENT = "Descent";
        internal const string KEY_CAPHEIGHT = "CapHeight";
        internal const string KEY_STEMV = "StemV";
        internal const string KEY_FONTWEIGHT = "FontWeight";
        internal const string KEY_FONTSTRETCH = "FontStretch";
        internal const string KEY_FONTFAMILY = "FontFamily";
        internal const string KEY_CHARSET = "CharSet";
        internal const string KEY_CIDSET = "CIDSet";

        // Font Stretch Keys
        internal const string FONTSTRETCH_ULTRACONDENSED = "UltraCondensed";
        internal const string FONTSTRETCH_EXTRACONDENSED = "ExtraCondensed";
        internal const string FONTSTRETCH_CONDENSED = "Condensed";
        internal const string FONTSTRETCH_SEMICONDENSED = "SemiCondensed";
        internal const string FONTSTRETCH_NORMAL = "Normal";
        internal const string FONTSTRETCH_SEMIEXPANDED = "SemiExpanded";
        internal const string FONTSTRETCH_EXPANDED = "Expanded";
        internal const string FONTSTRETCH_EXTRAEXPANDED = "ExtraExpanded";
        internal const string FONTSTRETCH_ULTRAEXPANDED = "UltraExpanded";

        // SubTypes
        internal const string SUBTYPE_TYPE0 = "Type0";
        internal const string SUBTYPE_TYPE1 = "Type1";
        internal const string SUBTYPE_MMTYPE1 = "MMType1";
        internal const string SUBTYPE_TYPE3 = "Type3";
        internal const string SUBTYPE_TRUETYPE = "TrueType";
        internal const string SUBTYPE_CIDFONTTYPE0 = "CIDFontType0";
        internal const string SUBTYPE_CIDFONTTYPE2 = "CIDFontType2";
        internal const string SUBTYPE_CIDFONTTYPE0C = "CIDFontType0C";
        internal const string SUBTYPE_OPENTYPE = "OpenType";
        internal const string SUBTYPE_TYPE1C = "Type1C";

        // Composite Font Keys
        internal const string KEY_DESCENDANTFONTS = "DescendantFonts";
        internal const string KEY_LANG = "Lang";
        internal const string KEY_CIDSYSTEMINFO = "CIDSystemInfo";
        internal const string KEY_ORDERING = "Ordering";
        internal const string KEY_REGISTRY = "Registry";
        internal const string KEY_SUPPLEMENT = "Supplement";
        /// <summary>
        /// W and DW are the CID width array and default width; HasFixedPitchWidths reads them to
        /// decide fixed pitch for Type0 fonts.
        /// </summary>
        internal const string KEY_W = "W";
        internal const string KEY_DW = "DW";
        internal const string KEY_CIDTOGIDMAP = "CIDToGIDMap";

        /// <summary>
        /// Parse maps the dictionary's Subtype name onto these values, and any unrecognised subtype
        /// is treated as Type1.
        /// </summary>
        public enum FontTypeEnu
        {
            Type1 = 0,
            MMType1 = 1,
            TrueType = 2,
            Type0 = 3,
            Type3 = 4
        };

        /// <summary>
        /// Result of building a system font; CreateSystemFont starts from Failure and passes the
        /// value through to the TrueType builder.
        /// </summary>
        public enum FontEmbedStatusEnu
        {
            Success,
            SuccessNoEmbedLicense,
            Failure, 
            PartialSuccess
        }

        /// <summary>
        /// Width of the character codes the encoding expects; ByteStyle reports One while no
        /// encoding has been loaded yet.
        /// </summary>
        public enum FontByteStyleEnu
        {
            One,
            Two,
            Variable
        }

        /// <summary>
        /// Owning document, used for every GetXRefItem dereference and for encoding construction.
        /// </summary>
        private Document m_oDoc;
        private DocObject m_oDocObject;
        private FontCatalog m_oFontCatalog;
        /// <summary>
        /// Font cache obtained from PDFFactory in the constructor; MatchFont on it chooses
        /// substitutes for non-embedded fonts.
        /// </summary>
        private IFontCache m_oFontCache;
        /// <summary>
        /// Parsed font program or substitute font; stays null until LoadFont runs and stays null if
        /// parsing yields nothing.
        /// </summary>
        private Mirilix.Fonts.AFont m_oFont;
        /// <summary>
        /// Service provider built around this instance and passed into the font parsers and the
        /// CMap loader.
        /// </summary>
        private Mirilix.Fonts.IFontServiceProvider m_oServiceProvider;

        // BaseFont Data
        private string m_sBaseFontName;
        /// <summary>
        /// Source font dictionary that every Parse step reads from; for Type0 it is the outer
        /// composite dictionary.
        /// </summary>
        private PDFDictionary m_oFontDict;

        // Font Descriptor Data
        private PDFDictionary m_oFontDescriptor;

        // Encoding Data
        private PDFObject m_oEncoding;

        // CID Font Data
        private PDFArray m_oDecsendantFonts;
        /// <summary>
        /// First entry of DescendantFonts, set only for Type0 fonts; BuildFontInfoItem,
        /// AllowStandardSubtitution and IsBrokenCJK index into it for Type0 fonts.
        /// </summary>
        private PDFDictionary m_oCIDFontDict;

        // Font Identifiers
        private string m_sResourceName;
        
        // Character Widths
        private int m_iFirstChar;
        /// <summary>
        /// FirstChar and LastChar stay 0 when the dictionary lacks them; IsFull treats both being 0
        /// as no range given.
        /// </summary>
        private int m_iLastChar;
        /// <summary>
        /// Widths indexed by code minus FirstChar, copied raw from the Widths array and then passed
        /// through AFont.AdjustWidth once in LoadFont.
        /// </summary>
        private float[] m_fWidths;
        /// <summary>
        /// Descriptor MissingWidth divided by 1000 in Parse, so 250 becomes 0.25; GetWidth returns
        /// it when no other width applies.
        /// </summary>
        private float m_fMissingWidth;
        /// <summary>
        /// Descriptor AvgWidth, or the mean of positive Widths when the descriptor gives none.
        /// </summary>
        private float m_fAverageWidth;

        // Font Box
        private float m_fBBoxLowerLeftX;
        private float m_fBBoxLowerLeftY;
        private float m_fBBoxUpperRightX;
        private float m_fBBoxUpperRightY;
        private float m_fStemV;
        private float m_fAscent;
        private float m_fDescent;

        // Flags
        private int m_iFlags;
        /// <summary>
        /// Individual flag bits decoded from the descriptor Flags value in Parse; a Standard 14
        /// match can overwrite the symbolic and italic values.
        /// </summary>
        private bool m_bFixedPitch;
        private bool m_bSerif;
        private bool m_bSymbolic;
        private bool m_bScript;
        private bool m_bItalic;
        private bool m_bAllCap;
        private bool m_bSmallCap;
        private bool m_bForceBold;

        // Weight
        private int m_iFontWeight;
        private string m_sFontStretch;
        private float m_fItalicAngle;
        private string m_sFontFamily;

        // Embedding
        private bool m_bEmbedded;

        // Subset
        private bool? m_bIsSubset;

        // Hashing
        private long m_iHashCode;

        /// <summary>
        /// Defaults to Type1 and is overwritten by Parse from the Subtype name.
        /// </summary>
        private FontTypeEnu m_eFontType;

        /// <summary>
        /// Substitute chosen by the font cache; Parse fills it for non-embedded fonts,
        /// MatchingFontItem fills it lazily otherwise.
        /// </summary>
        private AFontItem m_oFontItem;
        /// <summary>
        /// Match score written by MatchFont together with the font item; ParseType0 compares it
        /// against 1.0.
        /// </summary>
        private float m_fFontItemMatchValue;

        /// <summary>
        /// Descriptor Lang value; GetFontLanguage uses it as a fallback when the encoding name
        /// gives no language.
        /// </summary>
        private string m_sLang;

        /// <summary>
        /// When true, the constructor skips LoadFont; LoadFont clears it once it runs.
        /// </summary>
        private bool m_bDelayLoad;
        /// <summary>
        /// True only when the font came from an MMFontItem; Dispose disposes m_oFont only in that
        /// case.
        /// </summary>
        private bool m_bDisposableFont;

        /// <summary>
        /// Encoding built by LoadEncoding; code-to-Unicode, Unicode-to-code and content-stream
        /// formatting all go through it.
        /// </summary>
        private AEncoding m_oFontEncoding;

        /// <summary>
        /// ToUnicode map from the dictionary, or an Adobe UCS2 CMap chosen by language in
        /// ParseType0 when the dictionary has none.
        /// </summary>
        private ACMap m_oToUnicode;
        /// <summary>
        /// When true, codes are translated to CIDs through the Type0 encoding's CMap before
        /// ToUnicode lookups, and CIDs back to codes after reverse lookups.
        /// </summary>
        private bool m_bToUnicodeMapCID;

        /// <summary>
        /// Copied from the encoding at the end of LoadEncoding; horizontal until then.
        /// </summary>
        private WritingModeEnum m_eWritingMode;

        /// <summary>
        /// File source factory created once in the static constructor.
        /// </summary>
        private static Mirilix.Core.Utilities.IO.IFileSourceFactory _fileFactory;

        /// <summary>
        /// Set from the constructor argument; when true Parse leaves m_oToUnicode null even if the
        /// dictionary has a ToUnicode entry.
        /// </summary>
        private bool m_bSkipLoadToUnicode;


        /// <summary>
        /// Returns a font for a Standard 14 face on the given page, reusing the page's own Font
        /// resource when one exists under the standard resource name, and otherwise building and
        /// registering a new dictionary.
        /// </summary>
        public static PDFFont CreateStandard14Font( Document pDoc, DocObject pDocObject, Standard14.Standard14Enu pEnu )
        {
            string sResourceName = Standard14.GetResourceNameFromStandard( pEnu );
            // A resource that is present but not a dictionary falls through to building a new one
            // under the same name.
            PDFObject oObj = pDocObject.GetResource( "Font", sResourceName );
            if( oObj != null && oObj is PDFDictionary )
            {
                // PDF contains the font entry, we use the PDF verion of the font 
                return new PDFFont( pDoc.FontCatalog, pDoc, pDocObject, oObj as PDFDictionary, sResourceName, false, false );
            }

            // The four-argument overload creates the dictionary, adds it to the page resources and
            // parses it.
            return PDFFont.CreateStandard14Font( pDoc, pDocObject, pEnu, sResourceName );
        }


        /// <summary>
        /// Builds a Type1 font dictionary for a Standard 14 face, adds it to the page's Font
        /// resources under the given name, and returns the parsed font.
        /// </summary>
        public static PDFFont CreateStandard14Font( Document pDoc, DocObject pDocObject, Standard14.Standard14Enu pEnu, string pResourceName )
        {
            string sFontName = Standard14.GetNameFromStandard( pEnu );

            // Builds Font Dictionary

            PDFDictionary oFontDict = new PDFDictionary();

            // Build Standard Resource Data
            // This isn't really Standard Compliant, but Acrobat checks this value
            oFontDict[KEY_NAME] = new PDFName( pResourceName, isRandAccessed: false );
            oFontDict[KEY_TYPE] = new PDFName( "Font", isRandAccessed: false );

            // BaseFont carries the standard PostScript name, which Parse later matches against the
            // cache to get a StandardFontItem.
            oFontDict[KEY_BASEFONT] = new PDFName( sFontName, isRandAccessed: false );
            
            oFontDict[KEY_SUBTYPE] = new PDFName( SUBTYPE_TYPE1, isRandAccessed: false );

            // Symbol and Zapfdingbats get no Encoding entry, so Parse finds no encoding and
            // LoadEncoding relies on the font's built-in one.
            if( pEnu != Standard14.Standard14Enu.Symbol && pEnu != Standard14.Standard14Enu.Zapfdingbats )
            {
                // If not Symbolic, include encoding

                PDFDictionary oEncodingDict = new PDFDictionary();
                oEncodingDict[KEY_TYPE] = new PDFName( KEY_ENCODING, isRandAccessed: false );

                // int.MinValue is a sentinel meaning no difference has been written yet;
                // afterwards it holds the last code that was written, so consecutive codes can
                // share one start number.
                int iNonAsciiRangeStart = int.MinValue;

                // Build the Differences for the Encoding
                PDFArray oDifferences = new PDFArray();
                // Each of the 256 single-byte codes is compared against the standard encoding;
                // only codes whose name differs go into Differences.
                for( int i = 0; i < 256; ++i )
                {
                    // Before the first difference, codes whose name is .notdef are skipped; after
                    // one has been recorded they are also compared.
                    string sCharName = CharCatalog.GetPdfCharName( (byte) i );

                    // Skip if ".notdef" and we don't need to start to adjust ranges
                    if( sCharName != ".notdef" || iNonAsciiRangeStart >= 0 )
                    {
                        // Skip if the Current ASCII Value matches the current StdCode

                        if( CharCatalog.GetStdCode( sCharName ) != i )
                        {
                            // A new start code is written only when the run breaks; for example,
                            // if codes 128 and 129 both differ and 130 does not, the array gets
                            // 128 followed by the two names, and the next difference starts a new
                            // number.
                            if( i != iNonAsciiRangeStart + 1 )
                            {
                                oDifferences.Add( i );
                            }
                            oDifferences.Add( new PDFName( sCharName, isRandAccessed: false ) );

                            // Mark End of non ascii range
                            iNonAsciiRangeStart = i;
                        }
                    }
                }

                // Differences is stored even if it ended up empty, in which case the encoding
                // dictionary holds only its Type.
                oEncodingDict[PDFFont.KEY_DIFFERENCES] = oDifferences;

                oFontDict[PDFFont.KEY_ENCODING] = oEncodingDict;
            }
            
            // When saving PDF/A, the font program is embedded into the dictionary; the empty
            // character-tracking map is passed in, and the embedded flag that comes back is not
            // read.
            if( pDoc.SavingPDFA )
            {
                // Embed if necessary
                Dictionary<int, PDFTextData.CharTrackItem> oBlank = new Dictionary<int, PDFTextData.CharTrackItem>();
                bool bEmbedded = false;
                Standard14.TryEmbedFont( pDoc, oFontDict, sFontName, oBlank, out bEmbedded );
            }


            // Add Dictionary to resources
            pDocObject.AddResource( "Font", pResourceName, oFontDict );
            
            // Delay load is false, so the constructor parses and loads the font immediately.
            return new PDFFont( pDoc.FontCatalog, pDoc, pDocObject, oFontDict, pResourceName, false, false );
        }


        /// <summary>
        /// Builds an embedded TrueType font for the given system font item and character set; any
        /// exception is reported and gives a null font with pStatus left at Failure.
        /// </summary>
        public static PDFFont CreateSystemFont( Document pDoc, DocObject pDocObject, SystemFontItem pFontItem, HashSet<char> pCharSet, out FontEmbedStatusEnu pStatus)
        {
            // Set before the call so the out value is defined even when the builder throws.
            pStatus = PDFFont.FontEmbedStatusEnu.Failure;
            try
            {
                return Builders.TTFontBuilder.BuildFont( pFontItem, pDoc, pDocObject, true, pCharSet, out pStatus );
            }
            catch ( Exception oEx )
            {
                PDFUtil.Report.Err( oEx, "Error Creating SystemFont" );
                return null;
            }
        }

        static PDFFont()
        {
            // Runs once per process before the first PDFFont is used.
            _fileFactory = UtilitiesFactory.Worker.CreateFileSourceFactory();
        }

        /// <summary>
        /// All fields are reset before Parse because Parse reads several of them, such as the
        /// cache, service provider and delay flag, and only overwrites values the dictionary
        /// supplies.
        /// </summary>
        public PDFFont( FontCatalog pFontCatalog, Document pDoc, DocObject pDocObject, PDFDictionary pFontDict, string pResourceName, bool pDelayLoad, bool pSkipLoadToUnicode = false)
        {
            m_oFontCatalog = pFontCatalog;
            m_oDoc = pDoc;
            m_oDocObject = pDocObject;
            // Must be assigned before Parse, which calls MatchFont for non-embedded fonts.
            m_oFontCache = PDFFactory.Worker.GetFontCache();

            // Created before Parse so that LoadFont, which Parse may call, can pass it to the font
            // parsers.
            m_oServiceProvider = new Dependencies.PDFFontServiceProvider( this );

            // BaseFont Data
            m_oFontDict = pFontDict;
            m_sBaseFontName = null;
            m_sResourceName = pResourceName;

            // Font Descriptor Data
            m_oFontDescriptor = null;

            // Encoding Data
            m_oEncoding = null;

            // CID Font Data
            m_oDecsendantFonts = null;
            m_oCIDFontDict = null;
            
            // Character Widths
            m_iFirstChar = 0;
            m_iLastChar = 0;
            m_fWidths = null;
            m_fMissingWidth = 0;
            // Goes through the property; Parse replaces the average width with the computed mean
            // only while it is still 0.
            AverageWidth = 0;

            // Flags
            m_iFlags = 0;
            m_bFixedPitch = false;
            m_bSerif = false;
            m_bSymbolic = false;
            m_bScript = false;
            m_bItalic = false;
            m_bAllCap = false;
            m_bSmallCap = false;
            m_bForceBold = false;

            // Weight
            m_iFontWeight = 0;
            m_sFontStretch = null;
            m_fItalicAngle = 0;

            // Font Box
            m_fBBoxLowerLeftX = 0;
            m_fBBoxLowerLeftY = 0;
            m_fBBoxUpperRightX = 0;
            m_fBBoxUpperRightY = 0;
            m_fStemV = 0;
            m_fAscent = 0;
            m_fDescent = 0;

            // Embedding
            m_bEmbedded = false;

            // Hashing
            m_iHashCode = 0;

            // Encoding Info
            m_oFontEncoding = null;

            // To Unicode
            m_oToUnicode = null;
            m_bToUnicodeMapCID = false;

            // Font Type
            m_eFontType = FontTypeEnu.Type1;

            // MM Font
            m_oFontItem = null;
            m_fFontItemMatchValue = 0;

            m_bDelayLoad = pDelayLoad;
            m_bSkipLoadToUnicode = pSkipLoadToUnicode;
            m_bDisposableFont = false;

            // Writing mode
            m_eWritingMode = WritingModeEnum.Horizontal;

            // Parse reads the dictionary and, unless pDelayLoad is true, also loads the font
            // program and encoding.
            Parse();
        }

        public Document Document { get { return m_oDoc; } }
        public DocObject DocObject { get { return m_oDocObject; } }
        /// <summary>
        /// Null when the instance has no dictionary; otherwise the dictionary's own cross-reference
        /// pointer.
        /// </summary>
        public PDFXRefPtr PDFXRefPtr {get { return m_oFontDict != null ? m_oFontDict.PDFXRefPtr : null; } }
        public PDFObject Encoding { get { return m_oEncoding; } }
        public string PostScriptName { get { return m_sBaseFontName; } }
        public bool Embedded { get { return m_bEmbedded; } }
        public bool IsMatchingFontItemLoaded { get { return m_oFontItem != null; } }

        /// <summary>
        /// Lazily matches a substitute when Parse did not set one, which happens for embedded
        /// fonts; this path passes false for standard substitution.
        /// </summary>
        public AFontItem MatchingFontItem
        {
            get
            {
                if ( m_oFontItem == null )
                {
                    // The match score is written into m_fFontItemMatchValue through the out
                    // parameter at the same time.
                    m_oFontItem = m_oFontCache.MatchFont( this, false, out m_fFontItemMatchValue );
                }

                return m_oFontItem;
            }
        }

        public float MatchingFontItemValue { get { return m_fFontItemMatchValue; } }

        public bool FixedPitch { get { return m_bFixedPitch; } }
        public bool Serif { get { return m_bSerif; } }
        public bool SymbolicFlag { get { return m_bSymbolic; } }
        public bool ScriptFlag { get { return m_bScript; } }
        public bool ItalicFlag { get { return m_bItalic; } }
        public bool AllCapFlag { get { return m_bAllCap; } }
        public bool SmallCapFlag { get { return m_bSmallCap; } }
        public bool ForceBoldFlag { get { return m_bForceBold; } }

        /// <summary>
        /// Falls back to the BaseFont name without its subset prefix when the descriptor had no
        /// usable FontFamily.
        /// </summary>
        public string FontFamily { get { return m_sFontFamily != null ? m_sFontFamily : PostscriptNameClean; } }
        /// <summary>
        /// An ItalicAngle of exactly 0 counts as unspecified, so the value is guessed from the
        /// flags and name instead.
        /// </summary>
        public float ItalicAngle { get { return m_fItalicAngle != 0 ? m_fItalicAngle : AlternateItalicAngle; } }
        /// <summary>
        /// Gives -10 when the italic flag is set or the lower-cased BaseFont contains "italic" or
        /// "oblique" or ends with "it" or "obl"; for example "Sans-Oblique" gives -10 and
        /// "Sans-Bold" gives 0.
        /// </summary>
        private float AlternateItalicAngle { get { return ItalicFlag  || (m_sBaseFontName != null && ( m_sBaseFontName.ToLower().Contains( "italic" ) 
                                                                                                                 || m_sBaseFontName.ToLower().Contains( "oblique" )
                                                                                                                 || m_sBaseFontName.ToLower().EndsWith( "it" )
                                                                                                                 || m_sBaseFontName.ToLower().EndsWith( "obl" ) ) ) ? -10 : 0; } }

        //100, 200, 300, 400, 450, 500, 600, 700, 800
        public int FontStretch 
        {
            // Maps the descriptor FontStretch name onto a numeric scale that differs for serif and
            // sans fonts; for example Condensed gives 200 for serif and 400 for sans.
            get
            { 
                if( m_sFontStretch != null )
                {
                    switch( m_sFontStretch )
                    {
                        case FONTSTRETCH_ULTRACONDENSED:
                            return 100;
                        case FONTSTRETCH_EXTRACONDENSED:
                            return Serif ? 150 : 200;
                        case FONTSTRETCH_CONDENSED:
                            return Serif ? 200 : 400;
                        case FONTSTRETCH_SEMICONDENSED:
                            return Serif ? 300 : 450;
                        case FONTSTRETCH_NORMAL:
                        // Normal and any unrecognised name share the default, 450 for serif and
                        // 500 for sans.
                        default:
                            return Serif ? 450 : 500;
                        case FONTSTRETCH_SEMIEXPANDED:
                            return Serif ? 500 : 650;
                        case FONTSTRETCH_EXPANDED:
                            return Serif ? 600 : 850;
                        case FONTSTRETCH_EXTRAEXPANDED:
                            return Serif ? 700 : 1000;
                        case FONTSTRETCH_ULTRAEXPANDED:
                            return Serif ? 800 : 1450;
                    }
                }

                // Without a FontStretch entry the value is derived from weight, slant and name.
                return AlternateFontStretch;
            }
        }

        //100, 200, 300, 400, 450, 500, 600, 700, 800
        private int AlternateFontStretch
        {
            get 
            {
                // FontWeight may itself be guessed from the name, so a name like "Sans-Bold"
                // affects stretch through this value.
                int iVal = this.FontWeight;

                // Serif fonts count as narrow above weight 250, sans fonts above 500.
                bool bNarrow = this.Serif ? iVal > 250 : iVal > 500;
                bool bSlant = this.ItalicAngle != 0;
                int iDefault = this.Serif ? 450 : 500;

                if( bNarrow )
                {
                    iDefault = this.Serif ? 400 : 500;
                }
                else if( bSlant )
                {
                    iDefault = this.Serif ? 300 : 500;
                }

                // Name keywords override the weight and slant defaults; for a sans font named
                // "Sans-BoldCondensed" with no weight entry, the weight guess is 700, bNarrow
                // gives 500, and "cond" then sets 400.
                if( m_sBaseFontName != null )
                {
                    string sLower = this.m_sBaseFontName.ToLower();
                    if( sLower.Contains( "cond" ) )
                    {
                        iDefault = this.Serif ? 200 : 400;
                    }
                    else if( sLower.Contains( "expanded" ) )
                    {
                        iDefault = this.Serif ? 600 : 800;
                    }
                    else if ( sLower.Contains( "extended" ) || sLower.EndsWith( "ext" ) )
                    {
                        iDefault = this.Serif ? 700 : 1000;
                    }
                }

                return iDefault;
            }
        }

        /// <summary>
        /// A weight of 0 or less counts as absent and is guessed from the name.
        /// </summary>
        public int FontWeight { get { return m_iFontWeight > 0 ? m_iFontWeight : AlternateFontWeight; } }

        //50, 250, 300, 350, 400, 500, 700, 800, 900
        private int AlternateFontWeight
        {
            // Starts from 250 for serif and 500 for sans, the same defaults AlternateFontStretch
            // compares against.
            get
            {
                int iVal = this.Serif ? 250 : 500;

                if ( m_sBaseFontName != null )
                {
                    string sLower = this.m_sBaseFontName.ToLower();
                    // Names containing "ext" use the larger scale; for example a serif
                    // "Face-ExtBold" gives 700 here rather than the 350 of the plain bold branch.
                    if ( sLower.Contains( "ext" ) )
                    {
                        if ( sLower.Contains( "light" ) )
                        {
                            iVal = this.Serif ? 50 : 250;
                        }
                        else if ( sLower.Contains( "bold" ) || sLower.EndsWith( "bd" ) )
                        {
                            iVal = this.Serif ? 700 : 1000;
                        }
                        else if ( sLower.Contains( "heavy" ) || sLower.EndsWith( "hv" ) )
                        {
                            iVal = this.Serif ? 800 : 1200;
                        }
                        else if ( sLower.Contains( "black" ) || sLower.EndsWith( "bk" ) )
                        {
                            iVal = this.Serif ? 900 : 1400;
                        }
                    }
                    else if( sLower.Contains( "light" ) )
                    {
                        iVal = this.Serif ? 225 : 300;
                    }
                    else if ( sLower.Contains( "medium" ) )
                    {
                        iVal = this.Serif ? 300 : 600;
                    }
                    else if ( sLower.Contains( "bold" ) || sLower.EndsWith( "bd" ) )
                    {
                        iVal = this.Serif ? 350 : 700;
                    }
                    else if ( sLower.Contains( "heavy" ) || sLower.EndsWith( "hv" ) )
                    {
                        iVal = this.Serif ? 700 : 900;
                    }
                    else if ( sLower.Contains( "black" ) || sLower.EndsWith( "bk" ) )
                    {
                        iVal = this.Serif ? 800 : 1000;
                    }
                }

                return iVal;
            }
        }

        public FontTypeEnu FontType { get { return m_eFontType; } }

        public string Lang { get { return m_sLang; } }

        public float AverageWidth 
        { 
            get { return m_fAverageWidth; }
            // Internal setter; Parse writes the descriptor value and may later replace a 0 with
            // the mean of the Widths array.
            internal set { m_fAverageWidth = value; }
        }

        public float MissingWidth { get { return m_fMissingWidth; } }

        public float BBoxLowerLeftX { get { return m_fBBoxLowerLeftX; } }

        public float BBoxLowerLeftY { get { return m_fBBoxLowerLeftY; } }

        public float BBoxUpperRightX { get { return m_fBBoxUpperRightX; } }

        public float BBoxUpperRightY { get { return m_fBBoxUpperRightY; } }

        public float StemV { get { return m_fStemV; }}

        public float Ascent
        {
            // Values at or below 0.003 count as missing; the order is descriptor Ascent, then
            // bounding-box top, then 800, so a font with neither gives 800.
            get { return m_fAscent > 0.003f ? m_fAscent : m_fBBoxUpperRightY > 0.003f ? m_fBBoxUpperRightY : 800f; }
        }

        public float Descent
        {
            // Same idea for the bottom: descriptor Descent if below -0.003, then the bounding-box
            // bottom, then -200.
            get { return m_fDescent < -0.003f ? m_fDescent : m_fBBoxLowerLeftY < -0.003f ? m_fBBoxLowerLeftY : -200f; }
        }

        public int FirstChar { get { return m_iFirstChar; } }
        public int LastChar { get { return m_iLastChar; } }

        public string ResourceName { get { return m_sResourceName; } }

        /// <summary>
        /// Plain stored value; nothing in this class computes it.
        /// </summary>
        public long Hashcode
        {
            get { return m_iHashCode; }
            set { m_iHashCode = value; }
        }

        public Mirilix.Fonts.AFont AFont { get { return m_oFont; } }

        /// <summary>
        /// Delegates to the encoding once it exists; before LoadEncoding every font reports
        /// one-byte codes.
        /// </summary>
        internal FontByteStyleEnu ByteStyle { get{ return null == m_oFontEncoding ? FontByteStyleEnu.One : m_oFontEncoding.GetByteStyle(); } }

        public WritingModeEnum WritingMode { get { return m_eWritingMode; } }

        /// <summary>
        /// Compares the font dictionary data against another font dictionary
        /// </summary>
        /// <param name="pFontDict"></param>
        /// <returns></returns>
        public bool IsSameFont( PDFDictionary pFontDict )
        {
            // Compares the stored dictionary's data with another dictionary, dereferencing within
            // this font's own document.
            return m_oFontDict.DeepCompareData( m_oDoc, pFontDict );
        }

        /// <summary>
        /// Returns the advance width for a character code; before the font is loaded it returns
        /// MissingWidth.
        /// </summary>
        public float GetWidth( int pCode )
        {
            float fVal = m_fMissingWidth;

            if ( m_oFont == null )
            {
                return fVal;
            }

            // Type0 fonts and fonts without a Widths array always ask the loaded font through the
            // encoding.
            if( null == m_fWidths || 0 == m_fWidths.Length || m_oFont is Type0.Type0Font )
            {
                fVal = m_oFont.GetWidth( m_oFontEncoding , pCode);
            }
            else if( pCode >= m_iFirstChar && pCode <= m_iLastChar && (long)pCode - m_iFirstChar < m_fWidths.Length )
            {
                // With FirstChar 32 and a 95-entry Widths array, code 65 reads index 33.
                int iOffset = pCode - m_iFirstChar;
                fVal = m_fWidths[iOffset];
            }

            // Zero is replaced only at the end, so a zero MissingWidth, a zero entry in Widths and
            // a zero from the font all come back as 0.001.
            if (fVal == 0) //widths of zero cause glyphs to go missing
            {
                fVal = 0.001f;  
            }
            return fVal;
        }

        /// <summary>
        /// Asks the loaded font directly without using Widths or MissingWidth, so LoadFont must
        /// already have set m_oFont.
        /// </summary>
        public float GetFontInternalWidth( int pCode )
        {
            return m_oFont.GetWidth( m_oFontEncoding, pCode );
        }

        // Code is the CID if CID Font
        public Mirilix.Fonts.IGlyph GetGlyf( int pCode )
        {
            // Non-embedded fonts pass the dictionary width for the code to the font's glyph
            // lookup; embedded fonts and codes outside the Widths range pass 0.
            if( m_oFont != null )
            {
                bool bValidWidth = m_fWidths != null && m_fWidths.Length > 0;
                if( !m_bEmbedded && bValidWidth && pCode >= m_iFirstChar && pCode <= m_iLastChar && (long)pCode - m_iFirstChar < m_fWidths.Length )
                {
                    int iOffset = pCode - m_iFirstChar;
                    float fCoordWidth = m_fWidths[iOffset];

                    return m_oFont.GetGlyf( m_oFontEncoding, pCode, false, fCoordWidth );
                }
                else
                {
                    return m_oFont.GetGlyf( m_oFontEncoding, pCode, false, 0 );
                }
            }

            // Before the font is loaded, every code gets the empty glyph box.
            return PDFGlyph.EmptyGlyphBox;
        }

        // Code is a Byte Code ( Meaning an Unmapped Code )
        public string GetUnicode( int pCode )
        {
            // Resolves a code to Unicode: through the ToUnicode map first, with a CID step when
            // m_bToUnicodeMapCID is set, and otherwise through the encoding.
            if ( m_oToUnicode != null )
            {
                string sMappedUnicode = null;

                // Set when an Adobe UCS2 CMap keyed by CID was chosen in ParseType0, so the raw
                // code must first become a CID.
                if (m_bToUnicodeMapCID)
                {
                    var encoding = m_oFontEncoding as Type0.Type0Encoding;
                    if (encoding != null)
                    {
                        // The CID replaces pCode, so the fallback LookupCharFromCID and the final
                        // encoding lookup also receive the CID when this branch runs.
                        int iCID = encoding.CMap.LookupCID(pCode);
                        pCode = iCID;
                    }
                }
                
                sMappedUnicode = m_oToUnicode.LookupChar( pCode );

                if (sMappedUnicode != null)
                {
                    return sMappedUnicode;
                }

                // If no mapped unicode, that means this is a CID in some strange CMap file          
                int bytecode = m_oToUnicode.LookupCharFromCID(pCode);

                // A result of 0 counts as not found and falls through to the encoding.
                if (bytecode != 0)
                {
                    return new string((char)bytecode, 1);
                }
            }

            // Uses the encoding without a null check, so this path needs LoadEncoding to have run.
            return m_oFontEncoding.GetUnicode( pCode );
        }

        // Gets the font encoding object
        internal AEncoding FontEncoding { get { return m_oFontEncoding; } }

        /// <summary>
        /// Turns one Unicode character into a character code, with three paths: reverse ToUnicode
        /// lookup with a CID-to-code step, language CMaps for CID fonts, or the encoding when there
        /// is no ToUnicode map.
        /// </summary>
        public int EncodeUnicode(char pChar)
        {
            if (m_oToUnicode != null)
            {
                //check for one-to-many collisions in Unicode value
                //otherwise, if both the main font and fallback have a low value collision
                //for example, 0020/00A0/2009 for Source Serif and Days/Lucida respectively
                //we might use the CID for the fallback character that doesn't same glyph

                int bytecode;
                // Reverse lookup in the ToUnicode map; with a CID-keyed map the out value is a
                // CID, otherwise it is a code.
                bool bValueFound = m_oToUnicode.TryLookupUnicode(pChar, out bytecode);              
                
                if (m_bToUnicodeMapCID)
                {
                    var encoding = m_oFontEncoding as Type0.Type0Encoding;
                    if (encoding != null)
                    {
                        // A found CID is turned back into a code through the Type0 encoding's
                        // CMap.
                        if (bValueFound)
                        {
                            int charBytecode = bytecode;
                            if (encoding != null) // get rid of the monodevelop warning
                                bytecode = encoding.CMap.LookupCharFromCID(charBytecode);
                        }
                        else
                        {
                            // For a character absent from the ToUnicode map, the Adobe CMap for
                            // the font's language supplies a CID; languages without a CMap give
                            // CID 0.
                            var lang = GetFontLanguage();
                            int cid;
                            switch (lang)
                            {
                                case FontLanguageEnu.Japanese:
                                    cid = FontCache.CMapJapan.LookupCID(pChar);
                                    break;
                                case FontLanguageEnu.Korean:
                                    cid = FontCache.CMapKorea.LookupCID(pChar);
                                    break;
                                case FontLanguageEnu.ChineseSimplified:
                                    cid = FontCache.CMapChina.LookupCID(pChar);
                                    break;
                                case FontLanguageEnu.ChineseTraditional:
                                    cid = FontCache.CMapChinaTraditional.LookupCID(pChar);
                                    break;
                                default:
                                    cid = 0;
                                    break;
                            }

                            bytecode = encoding.CMap.LookupCharFromCID(cid);

                            // Returns at once only when the CID is non-zero, the CMap gives a
                            // non-zero code and the font has a glyph for that CID.
                            if (cid != 0 && bytecode != 0 && m_oFont.CIDMapsToGlyf(cid))    //return early if op code references an actual glyph
                            {
                                return bytecode;
                            }
                            // Otherwise each CID that maps to this character is tried in order;
                            // the loop stops at the first with a non-zero code and a real glyph,
                            // else bytecode keeps the code of the last CID tried.
                            var arrCID = m_oToUnicode.LookupUnicodeCollisions(pChar);
                            if (arrCID != null)
                            {
                                foreach (int iCID in arrCID)
                                {
                                    bytecode = encoding.CMap.LookupCharFromCID(iCID);

                                    if (bytecode != 0 && m_oFont.CIDMapsToGlyf(iCID))
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Without the CID step, the first CID listed for the character is returned as
                    // the code.
                    var collisions = m_oToUnicode.LookupUnicodeCollisions(pChar);
                    if (collisions != null) //CMap is not CMapFile, so just return the CID
                    {
                        return collisions[0]; 
                    }
                }

                // Reached with whatever the branches above left; callers such as CanEncodeChar
                // read 0 as not encodable.
                return bytecode;
            }

            // Without a ToUnicode map the encoding does the reverse lookup and must already be
            // loaded.
            return m_oFontEncoding.EncodeUnicode( pChar );
        }

        /// <summary>
        /// Encodes a string into the form written inside a content stream; each code is packed into
        /// one UTF-16 char before the encoding formats it.
        /// </summary>
        public string EncodeStringForContentStream( string pText )
        {
            // Symbolic fonts should use 'raw' char text
            if ( SymbolicFlag && ByteStyle == FontByteStyleEnu.One )
            {
                // 4.2.1 The text-showing operators < >, and <<...>> can select characters from more than one font within a single context.
                // Glyphs that are otherwise known to be the same, but are selectable by different codes, shall be disambiguated in the text
                // in which they are displayed.
                return CharCatalog.EncodeSymbolicText( pText );
            }

            // Holds one char per code; any code above 0xFFFF is truncated by the cast.
            StringBuilder sb = new StringBuilder();

            // Encode the text into the 'hex char codex'
            if ( m_oFont is Type0.Type0Font )
            {
                // Type0 fonts go through EncodeUnicode so ToUnicode and CID mappings are used;
                // simple fonts go straight to the encoding.
                foreach ( char chr in pText )
                {
                    // this will consider toUnicode map for CID cmap
                    sb.Append( ( char ) EncodeUnicode( chr ) );
                }
            }
            else
            {
                foreach ( char chr in pText )
                {
                    sb.Append( ( char ) m_oFontEncoding.EncodeUnicode( chr ) );
                }
            }

            string sEncodedString = sb.ToString();

            // Format and encode for stream
            return m_oFontEncoding.FormatForContentStream( sEncodedString );
        }

        // Currently used for text extraction
        public bool TestVariableByteCode( int pCode, int pLength )
        {
            // Passes the code and byte length to the encoding unchanged; the encoding must be
            // loaded.
            return m_oFontEncoding.TestVariableByteCode( pCode, pLength );
        }

        // Updates the internal resource pointers, to reflect that this font is now applied to a new page
        // with a different resource name
        internal void UpdateDocObject(DocObject pDocObject, string pResourceName)
        {
            // Only the page and resource name change; the parsed font and encoding are kept.
            m_oDocObject = pDocObject;
            m_sResourceName = pResourceName;

            // Some fonts (i.e. Type 3) contain references to DocObject resource dictionaries
            IDocObjectTrackable oTrackable = m_oFont as IDocObjectTrackable;
            // Fonts that keep their own page reference are moved to the new page too.
            if (oTrackable != null)
            {
                oTrackable.UpdateDocObject(pDocObject);
            }
        }

        /// <summary>
        /// Decides whether the font covers the whole printable range; for FirstChar 32, LastChar
        /// 126, all-positive widths and no symbolic flag it returns true.
        /// </summary>
        internal bool IsFull 
        { 
            get 
            {
                //Sub-font must start at ASCII and end at ASCII 'z' to be counted as a full font
                if ( m_iFirstChar != 0 || m_iLastChar != 0 )
                {
                    // With FirstChar above 32, or LastChar below 'z' (122), the font cannot be
                    // full.
                    if( m_iFirstChar > 32 || m_iLastChar < (int)'z')
                    {
                        return false;
                    }
                }

                // For all characters that start at Ascii 32 (space) to the end must have widths that are non zero
                if ( m_fWidths != null )
                {
                    // Starts at the index of code 32; with FirstChar 0 that is index 32, and with
                    // FirstChar 40 the loop starts at index 0.
                    for( int i = Math.Max( 32 - m_iFirstChar, 0 ); i < m_fWidths.Length; ++i)
                    {
                        if ( BBMath.Compare( m_fWidths[i], 0 ) == 0 )
                        {
                            return false;
                        }
                    }
                }

                // Symbolic fonts are never full, this isn't a 100% for certian, 
                // but it's almost always the case that symbolic fonts are subsets of a larger file
                return !SymbolicFlag;
            } 
        }

        /// <summary>
        /// Cached after the first read; a missing BaseFont, a null regex or a regex timeout all
        /// count as not a subset.
        /// </summary>
        internal bool Subset 
        {
            get 
            {
                if (!m_bIsSubset.HasValue)
                {
                    m_bIsSubset = false;

                    if ( m_sBaseFontName != null )
                    {
                        try
                        {
                            m_bIsSubset = DradeZa.Util.RegexUtil.FontSubsetName?.IsMatch( m_sBaseFontName ) ?? false;
                        }
                        catch ( RegexMatchTimeoutException )
                        {
                            // Cannot perform required operation
                        }
                    }
                }

                return m_bIsSubset.Value; 
            } 
        }

        /// <summary>
        /// Removes a subset tag by cutting everything up to the first '+', unless '+' is the first
        /// character; for example "ABCDEF+FontName" becomes "FontName".
        /// </summary>
        public string PostscriptNameClean
        {
            get
            {
                string sName = m_sBaseFontName;
                if (sName != null)
                {
                    int iPlus = sName.IndexOf('+');
                    if (iPlus > 0)
                        sName = sName.Substring(iPlus + 1);
                }
                return sName;
            }
        }

        /// <summary>
        /// Collects display data for font listings: name, embedding, subset tag, type label,
        /// encoding label and, for substituted fonts, the substitute and its type.
        /// </summary>
        internal FontInfoItem BuildFontInfoItem() 
        {
            string sPostScriptName = m_sBaseFontName;
            bool bSubset = Subset;
            string sSubSetString = null;
            if ( bSubset )
            {
                // When Subset is true, the first six characters become the tag and the name starts
                // after the seventh, the separator.
                sSubSetString = sPostScriptName.Substring( 0, 6 );
                sPostScriptName = sPostScriptName.Substring( 7 );
            }

            FontLanguageEnu eLanguage;
            // The guessed CJK language is used only when the guess succeeds; otherwise the system
            // language is used to decode the name.
            bool bCJKLang = GuessCJKFontLanguage( out eLanguage );
            if ( FontLanguageEnu.Other == eLanguage || FontLanguageEnu.None == eLanguage || !bCJKLang)
            {
                eLanguage = FontCache.SystemLanguage;
            }

            if ( sPostScriptName != null && FontLanguageEnu.Other != eLanguage && FontLanguageEnu.None != eLanguage )
            {
                sPostScriptName = PDFUtil.DecodeString(sPostScriptName, eLanguage);
            }

            if ( sPostScriptName == null )
            {
                // Without a BaseFont the resource name with a leading slash stands in as the
                // display name.
                sPostScriptName = "/" + m_sResourceName;
            }

            string sType = "Unknown";
            switch ( m_eFontType )
            {
                case FontTypeEnu.MMType1:
                    sType = "MM Type 1";
                    break;
                case FontTypeEnu.TrueType:
                    sType = PDFFont.SUBTYPE_TRUETYPE;
                    break;
                case FontTypeEnu.Type1:
                    sType = "Type 1";
                    break;
                case FontTypeEnu.Type3:
                    sType = "Type 3";
                    break;
                case FontTypeEnu.Type0:
                {
                    // For Type0 fonts the label comes from the descendant's Subtype; other CID
                    // subtypes keep "Unknown".
                    String sSubType = (m_oCIDFontDict[PDFFont.KEY_SUBTYPE] as PDFName).Value;
                    switch ( sSubType )
                    {
                        case PDFFont.SUBTYPE_CIDFONTTYPE0:
                            sType = "Type 1 (CID)";
                            break;
                        case PDFFont.SUBTYPE_CIDFONTTYPE2:
                            sType = "TrueType (CID)";
                            break;
                    }
                }
                break;
            }

            string sEncoding = "Unknown";
            if ( m_oEncoding != null )
            {
                // A named encoding gets a short label; encoding dictionaries are reported as
                // Custom and a missing entry as Built-in.
                if ( m_oEncoding is PDFName )
                {
                    string sEncodingName = ((PDFName) m_oEncoding).Value;
                    switch ( AEncoding.NormalizeEncoding( sEncodingName ) ) 
                    {
                        case "StandardEncoding":
                            sEncoding = "Standard";
                            break;
                        case "WinAnsiEncoding":
                            sEncoding = "Ansi";
                            break;
                        case "MacRomanEncoding":
                            sEncoding = "Roman";
                            break;
                        case "PDFDocEncoding":
                            sEncoding = "PDF";
                            break;
                        default:
                            sEncoding = sEncodingName;
                            break;
                    }
                }
                else
                {
                    sEncoding = "Custom";
                }
            }
            else
            {
                sEncoding = "Built-in";
            }

            string sReplacedType = null;
            string sSystemFontName = null;
            // Substitute details are reported only for non-embedded fonts that already have a
            // matched item; embedded fonts leave both values null.
            if( !m_bEmbedded && m_oFontItem != null )
            {
                if( m_oFontItem is MMFontItem )
                {
                    sSystemFontName = this.Serif ? "MM Serif " : "MM Sans Serif";
                    sReplacedType = "MM Type 1";
                }
                else if( m_oFontItem is SystemFontItem )
                {
                    sSystemFontName = m_oFontItem.PostscriptName;
                    if (FontCache.SystemLanguage != FontLanguageEnu.None && FontCache.SystemLanguage != FontLanguageEnu.Other)
                    {
                        String sFamilyName = ((SystemFontItem)m_oFontItem).GetFamilyName( FontCache.SystemLanguage );
                        if (!string.IsNullOrEmpty( sFamilyName ))
                        {
                            sSystemFontName = sSystemFontName + " (" + sFamilyName + ")";
                        }
                    }
                    // For system fonts, a TrueType file containing CFF outlines is reported as
                    // OpenType and any other TrueType file as TrueType.
                    var ttFontSys = ((SystemFontItem)m_oFontItem).Font as Mirilix.Fonts.TrueType.TTFont;
                    if (null != ttFontSys)
                    {
                        if (ttFontSys.ContainsCFF)
                            sReplacedType = "OpenType (Type 1 Glyphs)";
                        else
                            sReplacedType = PDFFont.SUBTYPE_TRUETYPE;
                    }
                    
                }
                else if ( m_oFontItem is StandardFontItem )
                {
                    sSystemFontName = m_oFontItem.PostscriptName;
                    sReplacedType = "Type 1 (Standard 14)";
                }
            }

            return new FontInfoItem(sPostScriptName, Embedded, bSubset, sSubSetString, sType, sEncoding, sSystemFontName, sReplacedType);
        }

        /// <summary>
        /// Tells MatchFont whether a Standard 14 face may stand in; the font type decides whether
        /// it may.
        /// </summary>
        private bool AllowStandardSubtitution 
        { 
            get 
            {
                bool bAllow = true;

                // 9.5 FontFile3 must be embedded
                switch( m_eFontType )
                {
                    case FontTypeEnu.Type0:
                    {
                        var nameSubtype = m_oCIDFontDict[PDFFont.KEY_SUBTYPE] as PDFName;
                        // Special Case for CIDFontType2, Arial glyph issue. PDF Expert maps to ArialMT like other font producers,
                        // but ArialMT doesn't have Bold/Italic variants, so you end up with fake bolding, so just skip that.
                        // Otherwise the Original Arial Glyphs will render properly.
                        bAllow = nameSubtype != null && nameSubtype.Value == SUBTYPE_CIDFONTTYPE0;
                        break;
                    }
                    case FontTypeEnu.TrueType:
                    {
                        // Special Case for TrueType Arial
                        if ( m_sBaseFontName != null && m_sBaseFontName.StartsWith( "arial", StringComparison.OrdinalIgnoreCase ) )
                        {
                            bAllow = false;
                        }
                        break;
                    }
                }

                return bAllow;
            }
        }


#region Parse Functions
        /// <summary>
        /// Fills the fields from the dictionary; descriptor fields must be read before the embedded
        /// check and widths, and the substitute match must come before LoadFont.
        /// </summary>
        private void Parse()
        {
            if( m_oFontDict != null )
            {      
                // Subtype 
                string sSubType = ((PDFName)m_oFontDict[PDFFont.KEY_SUBTYPE]).Value;
                // The Subtype entry is cast to PDFName directly, so the dictionary must have a
                // name there.
                switch( sSubType )
                {
                    case PDFFont.SUBTYPE_TRUETYPE:
                        m_eFontType = FontTypeEnu.TrueType;
                        break;
                    case PDFFont.SUBTYPE_TYPE1:
                        m_eFontType = FontTypeEnu.Type1;
                        break;
                    case PDFFont.SUBTYPE_MMTYPE1:
                        m_eFontType = FontTypeEnu.MMType1;
                        break;
                    case PDFFont.SUBTYPE_TYPE3:
                        // Type3 glyphs are content streams inside the dictionary, so the embedded
                        // flag is set here and the descriptor check later is skipped.
                        m_bEmbedded = true;      // Type 3 Fonts are always embedded
                        m_eFontType = FontTypeEnu.Type3;
                        break;
                    case PDFFont.SUBTYPE_TYPE0:
                    {
                        m_eFontType = FontTypeEnu.Type0;
                        // Type0 metrics and font files live on the first descendant CIDFont, so
                        // the descriptor is taken from there.
                        m_oDecsendantFonts =  m_oDoc.GetXRefItem( m_oFontDict[PDFFont.KEY_DESCENDANTFONTS] ) as PDFArray;
                        m_oCIDFontDict = m_oDoc.GetXRefItem( m_oDecsendantFonts[0] ) as PDFDictionary;
                        m_oFontDescriptor = m_oDoc.GetXRefItem( m_oCIDFontDict[PDFFont.KEY_FONTDESCRIPTOR] ) as PDFDictionary;
                        break;
                    }
                    default:
                        m_eFontType = FontTypeEnu.Type1;
                        break;
                }

                // Data                
                if ( null == m_oFontDescriptor )
                {
                    // Simple fonts take the descriptor from the font dictionary, and Type0 fonts
                    // fall back to it when the descendant had none.
                    m_oFontDescriptor = m_oDoc.GetXRefItem( m_oFontDict[PDFFont.KEY_FONTDESCRIPTOR] ) as PDFDictionary;
                }
                

                // Char Range
                PDFNumber iFirstChar = m_oDoc.GetXRefItem( m_oFontDict[PDFFont.KEY_FIRSTCHAR] ) as PDFNumber;
                if( iFirstChar != null )
                {
                    m_iFirstChar = iFirstChar.ValueInt;
                }

                PDFNumber iLastChar = m_oDoc.GetXRefItem( m_oFontDict[PDFFont.KEY_LASTCHAR] ) as PDFNumber;
                if( iLastChar != null )
                {
                    m_iLastChar = iLastChar.ValueInt;
                }

                // Encoding
                m_oEncoding = m_oDoc.GetXRefItem( m_oFontDict[PDFFont.KEY_ENCODING] );

                // To Unicode CMap
                PDFObject oToUnicode = m_oDoc.GetXRefItem( m_oFontDict[KEY_TOUNICODE] );
                // A ToUnicode entry that fails to parse is reported and left null, which lets
                // ParseType0 choose a CMap by language later.
                if ( null != oToUnicode && !m_bSkipLoadToUnicode)
                {
                    try
                    {
                        m_oToUnicode = ACMap.FromObject( m_oDoc, oToUnicode );
                    }
                    catch ( Exception ex )
                    {
                        m_oToUnicode = null;
                        PDFUtil.Report.Err( ex, "Bad ToUnicode CMap" );
                    }
                }

                if ( m_oFontDescriptor != null )
                {
                    // Lang is read only as a direct name, without dereferencing.
                    PDFName nameLang = m_oFontDescriptor[KEY_LANG] as PDFName;
                    if (null != nameLang)
                    {
                        m_sLang = nameLang.Value;
                    }

                    // Font Family
                    PDFString strFF = m_oFontDescriptor[KEY_FONTFAMILY] as PDFString;

                    if (null != strFF)
                    {
                        // A FontFamily whose hex form starts with a byte-order mark is decoded
                        // from its bytes, big-endian for FEFF and little-endian for FFFE; any
                        // decoding error leaves the family null.
                        if ( strFF.EncodeHexValue.StartsWith( "<feff" ) || strFF.EncodeHexValue.StartsWith( "<fffe" ) )
                        {
                            // Unfortunatly due to the way ManagedWinapi handles invalid characters, just skip those that have a BOM
                            // '\uffff' is some kind of control charater, and this should have no effect on the 'display name'
                            try
                            {
                                byte[] arrUnsafeChars = this.HexStringToByteArray( strFF.EncodeHexValue.Trim( new char[] { '<', '>' } ) );

                                if( strFF.EncodeHexValue.StartsWith( "<fffe" ) )
                                {
                                    m_sFontFamily = System.Text.Encoding.Unicode.GetString( arrUnsafeChars );
                                }
                                else
                                {
                                    m_sFontFamily = System.Text.Encoding.BigEndianUnicode.GetString( arrUnsafeChars );
                                }
                            }
                            catch( Exception )
                            {

                            }
                        }
                        else
                        {
                            m_sFontFamily = strFF.Value;
                        }
                    }

                    // Font Box
                    PDFObject oOne = m_oFontDescriptor[PDFFont.KEY_MISSINGWIDTH];
                    if ( null != oOne && oOne is PDFNumber )
                    {
                        // MissingWidth is divided by 1000 here, unlike the Widths array; 250
                        // becomes 0.25.
                        m_fMissingWidth = ((PDFNumber)oOne).ValueFloat / 1000f;
                    }

                    PDFObject oTwo = m_oFontDescriptor[PDFFont.KEY_AVERAGEWIDTH];
                    if ( null != oTwo && oTwo is PDFNumber )
                    {
                        // AvgWidth is stored as given; a value here keeps Parse from replacing it
                        // with the computed mean.
                        AverageWidth = ((PDFNumber)oTwo).ValueFloat;
                    }

                    // Flags
                    PDFObject oThree = m_oFontDescriptor[KEY_FLAGS];
                    if ( null != oThree && oThree is PDFNumber )
                    {
                        // Flag bits are tested by value: 1, 2, 4, 8, 64, 65536, 131072 and 262144;
                        // for example Flags 34 sets only Serif here, because the 32 bit is not
                        // stored.
                        m_iFlags = ((PDFNumber)oThree).ValueInt;
                        m_bFixedPitch = ( m_iFlags & 1 ) == 1;
                        m_bSerif = ( m_iFlags & 2 ) == 2; 
                        m_bSymbolic = ( m_iFlags & 4 ) == 4; 
                        m_bScript = ( m_iFlags & 8 ) == 8; 
                        m_bItalic = ( m_iFlags & 64 ) == 64;
                        m_bAllCap = ( m_iFlags & 65536 ) == 65536 ;
                        m_bSmallCap = ( m_iFlags & 131072 ) == 131072;
                        m_bForceBold = ( m_iFlags & 262144  ) == 262144;

                        // 9.7.2:
                        // Fonts' glyph sets should match what its flags imply in accord with the requirements listed in Table 116.
                        // In this case, the AIIFontSizingInfo or GlyphInfo key entries should also be present when needed (as defined in PDF Reference 1.4 or TrueType reference).
                        // To output text for nonsymbolic fonts, the MacRomanEncoding or WinAnsiEncoding should be used.
                        // Note: This implicitly requires that the embedded glyph tables for nonsymbolic fonts map properly through MacRoman or StandardRoman or WinANSI encoding to the glyphs referenced.
                        
                        // Actually acrobat doesn't really enforce this, i.e "Zapfdingbats" has the symbolic flag, but doesn't enforce it
                        // so I cannot know for certain the font behavior
                    }

                    // Weight
                    PDFNumber oWeight = m_oFontDescriptor[KEY_FONTWEIGHT] as PDFNumber;
                    if (null != oWeight) 
                    {
                        m_iFontWeight = oWeight.ValueInt;
                    }

                    PDFName nameStretch = m_oFontDescriptor[KEY_FONTSTRETCH] as PDFName;
                    if (null != nameStretch)
                    {
                        m_sFontStretch = nameStretch.Value;
                    }

                    // Each bounding-box entry is dereferenced and cast to PDFNumber, so the array
                    // needs four numeric entries.
                    PDFObject oFour = m_oDoc.GetXRefItem( m_oFontDescriptor[KEY_FONTBBOX] );
                    if ( null != oFour && oFour is PDFArray )
                    {
                        PDFArray arrFourBox = (PDFArray)oFour;
                        m_fBBoxLowerLeftX = ((PDFNumber)m_oDoc.GetXRefItem( arrFourBox[0] )).ValueFloat;
                        m_fBBoxLowerLeftY = ((PDFNumber)m_oDoc.GetXRefItem( arrFourBox[1] )).ValueFloat;
                        m_fBBoxUpperRightX = ((PDFNumber)m_oDoc.GetXRefItem( arrFourBox[2] )).ValueFloat;
                        m_fBBoxUpperRightY = ((PDFNumber)m_oDoc.GetXRefItem( arrFourBox[3] )).ValueFloat;
                    }

                    PDFNumber oFive = m_oFontDescriptor[KEY_STEMV] as PDFNumber;
                    if (null != oFive)
                    {
                        m_fStemV = oFive.ValueFloat;
                    }

                    PDFNumber oSix = m_oFontDescriptor[KEY_ITALICANGLE] as PDFNumber;
                    if (null != oSix)
                    {
                        m_fItalicAngle = oSix.ValueFloat;
                    }

                    PDFNumber oSeven = m_oFontDescriptor[KEY_ASCENT] as PDFNumber;
                    if (null != oSeven)
                    {
                        m_fAscent = oSeven.ValueFloat;
                    }

                    PDFNumber oEight = m_oFontDescriptor[KEY_DESCENT] as PDFNumber;
                    if (null != oEight)
                    {
                        m_fDescent = oEight.ValueFloat;
                    }
                
                    // Embedded
                    if( m_eFontType != FontTypeEnu.Type3 )
                    {
                        // Any of the three font file keys, present and not a PDF null, marks the
                        // font embedded.
                        m_bEmbedded = FontFileExists( KEY_FONTFILE ) ||
                                      FontFileExists( KEY_FONTFILE2 ) ||
                                      FontFileExists( KEY_FONTFILE3 );
                    }
                }

                // Base Font
                PDFName nameFontName = m_oDoc.GetXRefItem( m_oFontDict[KEY_BASEFONT] ) as PDFName;
                if ( null != nameFontName )
                {
                    m_sBaseFontName = nameFontName.Value;
                }
                else
                {
                    m_sBaseFontName = null;
                }

                // Character Widths
                PDFArray arrWidth = null;
                // Widths may be inline or behind a reference; any other object type leaves
                // m_fWidths null.
                PDFObject oRawWidth = m_oFontDict[KEY_WIDTHS];
                float fAvgScalar = 0;

                double dTotalWidth = 0;

                if ( null != oRawWidth )
                {
                    if( oRawWidth is PDFXRefPtr)
                    {
                        arrWidth = m_oDoc.GetXRefItem( oRawWidth as PDFXRefPtr ) as PDFArray;
                    }
                    else if( oRawWidth is PDFArray )
                    {
                        arrWidth = oRawWidth as PDFArray;
                    }


                    if ( null != arrWidth )
                    {
                        int iWidthCount = arrWidth.Length;
                        int iValidWidthCount = iWidthCount;
                        m_fWidths = new float[iWidthCount];

                        for( int i = 0; i < iWidthCount; ++i )
                        {
                            float fWidth = ((PDFNumber)m_oDoc.GetXRefItem( arrWidth[i] )).ValueFloat;

                            // Only positive widths count toward the mean; for example widths 500,
                            // 0 and 300 give a total of 800 over 2 valid entries, so the mean is
                            // 400.
                            if( fWidth > 0 )
                            {
                                dTotalWidth += fWidth;
                            }
                            else
                            {
                                iValidWidthCount--;
                            }
                            m_fWidths[i] = fWidth;
                        }

                        //Adjust avg width according to # of non non-Zero items
                        fAvgScalar = iValidWidthCount > 0 ? (float)( dTotalWidth / iValidWidthCount ) : 0;
                    }
                }

                // Catalog Average Width overrides loaded data
                if (m_fAverageWidth == 0)
                {
                    // The mean is used only when the descriptor gave no AvgWidth; with no Widths
                    // array it stays 0.
                    AverageWidth = fAvgScalar;
                }
                
                // Type0 fonts without the flag are checked against their W and DW widths instead.
                if ( !m_bFixedPitch )
                {
                    if ( m_eFontType == FontTypeEnu.Type0 )
                    {
                        m_bFixedPitch = HasFixedPitchWidths();
                    }
                }

                // Non-embedded fonts must be matched to a substitute here, because LoadFont takes
                // the substitute's font for them.
                if ( !m_bEmbedded )
                {
                    // A non-embedded symbolic font with a named base encoding is treated as nonsymbolic
                    if ( m_bSymbolic && m_oEncoding != null && m_eFontType != FontTypeEnu.Type0 )
                    {
                        if ( m_oEncoding is PDFName )
                        {
                            m_bSymbolic = false;
                        }
                        else if ( m_oEncoding is PDFDictionary && ( (PDFDictionary)m_oEncoding )[KEY_BASEENCODING] is PDFName )
                        {
                            m_bSymbolic = false;
                        }
                    }

                    // Set the Item
                    m_oFontItem = m_oFontCache.MatchFont( this, AllowStandardSubtitution, out m_fFontItemMatchValue );

                    // Update 14 Info
                    if ( m_oFontItem is StandardFontItem )
                    {
                        StandardFontItem oStdItem = m_oFontItem as StandardFontItem;

                        this.m_bSymbolic = Standard14.IsSymbolic( oStdItem.Standard14Enu );
                        this.m_sFontFamily = oStdItem.FamilyName;
                        this.m_bItalic = oStdItem.Italic;
                        // The substitute's weight is set to 700 or 400, so FontWeight no longer
                        // guesses from the name.
                        this.m_iFontWeight = oStdItem.Bold ? 700 : 400;

                        this.m_fAscent = oStdItem.Ascent;
                        this.m_fDescent = oStdItem.Descent;
                        this.m_fBBoxLowerLeftX = oStdItem.BBoxLowerLeftX;
                        this.m_fBBoxLowerLeftY = oStdItem.BBoxLowerLeftY;
                        this.m_fBBoxUpperRightX = oStdItem.BBoxUpperRightX;
                        this.m_fBBoxUpperRightY = oStdItem.BBoxUpperRightY;
                    }
                }

                // I don't want to parse the font unless necessary, sometimes it's enough just to have the dictionary data
                if ( !m_bDelayLoad )
                {
                    // With delay load on, the font is parsed later by an explicit LoadFont call.
                    LoadFont();
                }
            }
        }

        /// <summary>
        /// Reads one font file key from the descriptor; Parse calls it only when the descriptor is
        /// non-null.
        /// </summary>
        private bool FontFileExists( string pFontFileKey )
        {
            PDFObject oFontFileCheck = m_oDoc.GetXRefItem( m_oFontDescriptor[pFontFileKey] );

            return null != oFontFileCheck && !( oFontFileCheck is PDFNull );
        }

        internal bool DelayLoad { get { return m_bDelayLoad; } }

        /// <summary>
        /// Attemps to load the parsing and internal representation of the Font
        /// Deffering the load call can save processing time and speed up common font paths
        /// Load call is made automaticaly when encoding/decoding is attempted
        /// </summary>
        internal void LoadFont()
        {
            // Runs only while no font is loaded, so repeated calls are cheap; if parsing yields
            // null, a later call tries again.
            if( m_oFont == null )
            {
                m_bDelayLoad = false;

                //Actually parse the font file
                switch( m_eFontType )
                {
                    case FontTypeEnu.TrueType:
                    {
                        m_oFont = this.ParseTrueType(false);
                        break;
                    }
                    case FontTypeEnu.Type1:
                    case FontTypeEnu.MMType1:
                    default:
                    {
                        m_oFont = this.ParseType1(false);
                        break;
                    }
                    case FontTypeEnu.Type3:
                    {
                        m_oFont = this.ParseType3();
                        break;
                    }
                    case FontTypeEnu.Type0:
                    {
                        m_oFont = this.ParseType0();
                        break;
                    }
                }

                // For non-embedded simple fonts the substitute's font replaces the parse result,
                // which requires the match made in Parse.
                if( !m_bEmbedded && m_eFontType != FontTypeEnu.Type0 )
                {
                    m_oFont = m_oFontItem.Font;
                    m_bDisposableFont = m_oFontItem is MMFontItem;
                }

                #region Custom Adjustments
                // Custom modify the internal widths
                if( null != m_fWidths && null != m_oFont )
                {
                    // Each width is passed through the font's adjustment once, inside this first
                    // load.
                    for( int i = 0; i < m_fWidths.Length; ++i )
                    {
                        m_fWidths[i] = m_oFont.AdjustWidth( m_fWidths[i] );
                    }
                }
                #endregion

                // Build our own Encoding, Now that the font has been loaded
                LoadEncoding();
            }
        }

        /// <summary>
        /// Builds m_oFontEncoding from the loaded font and copies its writing mode; it does nothing
        /// when no font is loaded.
        /// </summary>
        internal void LoadEncoding()
        {
            if (m_oFont != null)
            {
                // Build the font encoding, by defer to 'smart' encoding
                IFontEncoding oFontEncoding = m_oFont as IFontEncoding;
                // Fonts that can build their own encoding, such as Type0 fonts, do so; others get
                // an encoding matched to the class of their EncodingFont.
                if (oFontEncoding != null)
                {
                    m_oFontEncoding = oFontEncoding.BuildEncoding(m_oDoc, this);
                }
                else
                {
                    // Original Encoding is Based on The Original Font
                    AFont oEncodingFont = m_oFont.EncodingFont;

                    if (oEncodingFont is Mirilix.Fonts.Type1.Type1Font)
                    {
                        m_oFontEncoding = new Type1.Type1Encoding(m_oDoc, this, oEncodingFont as Mirilix.Fonts.Type1.Type1Font);
                    }
                    else if (oEncodingFont is Mirilix.Fonts.TrueType.TTFont)
                    {
                        m_oFontEncoding = new TrueType.TTEncoding(m_oDoc, this, oEncodingFont as Mirilix.Fonts.TrueType.TTFont);
                    }
                    else
                    {
                        // An EncodingFont that is neither Type1 nor TrueType has no encoding here,
                        // and the exception reaches LoadFont's caller.
                        throw new Exception("Cannot build encoding");
                    }
                }

                m_eWritingMode = m_oFontEncoding.WritingMode;
            }
        }

        /// <summary>
        /// Wraps the descendant CID font program, or a substitute, in a Type0Font, and also chooses
        /// the ToUnicode map and the CID mapping mode.
        /// </summary>
        private AFont ParseType0()
        {
            const bool c_isType1CCID = true;
            AFont oFont = null;

            bool bApplyUnicodeToCIDMap = false;

            if( !m_bEmbedded )
            {
                //Non-embedded
                if( m_oFontItem != null )
                {
                    // Non-embedded CID fonts use the substitute from Parse; without one an error
                    // is reported and no font is built.
                    oFont = m_oFontItem.Font;
                    m_bDisposableFont = m_oFontItem is MMFontItem;
                }
                else
                {
                    PDFUtil.Report.Err( Resources.ErrMsgCouldNotLoadCJKFonts );
                    return null;
                }
            }
            else
            {
                PDFName subType = m_oCIDFontDict[PDFFont.KEY_SUBTYPE] as PDFName;
                string sType = subType.Value;
                string sSubTypeExtra = null;

                // When the FontFile3 stream is Type1C but the descendant says CIDFontType2, the
                // font is parsed as CIDFontType0.
                if ( m_oFontDescriptor[KEY_FONTFILE3] != null )
                {
                    PDFStream oTestStream = m_oDoc.GetXRefItem( m_oFontDescriptor[KEY_FONTFILE3] ) as PDFStream;
                    if ( oTestStream != null )
                    {
                        subType = oTestStream[PDFFont.KEY_SUBTYPE] as PDFName;
                        if ( subType != null )
                        {
                            sSubTypeExtra = subType.Value;

                            //Types don't agree, prefer the FontFile3 over FontFile2 so create a new font and use that
                            if ( m_oCIDFontDict != null && sType == PDFFont.SUBTYPE_CIDFONTTYPE2 && sSubTypeExtra == PDFFont.SUBTYPE_TYPE1C )
                            {
                                sType = PDFFont.SUBTYPE_CIDFONTTYPE0;
                            }
                        }
                    }
                }

                if( m_oFontDescriptor[KEY_FONTFILE2] != null )
                {
                    PDFStream oTestStream = m_oDoc.GetXRefItem( m_oFontDescriptor[KEY_FONTFILE2] ) as PDFStream;
                    if( oTestStream != null )
                    {
                        subType = oTestStream[PDFFont.KEY_SUBTYPE] as PDFName;
                        if (subType != null)
                        {
                            string sFontFile2SubType = subType.Value;

                            //FontFile2 actually holds a Type1C program, so treat it as CIDFontType0
                            if ( m_oCIDFontDict != null && sType == PDFFont.SUBTYPE_CIDFONTTYPE2 && sFontFile2SubType == PDFFont.SUBTYPE_TYPE1C )
                            {
                                sType = PDFFont.SUBTYPE_CIDFONTTYPE0;
                            }

                        }
                    }
                }

                // Any other descendant subtype leaves the inner font null.
                if( sType == PDFFont.SUBTYPE_CIDFONTTYPE0 )
                {
                    oFont = ParseType1( c_isType1CCID );
                }
                else if( sType == PDFFont.SUBTYPE_CIDFONTTYPE2 )
                {
                    oFont = ParseTrueType( c_isType1CCID );
                }
            }

            // With no ToUnicode map, the Adobe UCS2 CMap for the font's language is used, taken
            // from the catalog cache or loaded and added to it; the CID flag is cleared again if
            // it cannot be loaded.
            if ( m_oToUnicode == null )
            {
                FontLanguageEnu eLang = this.GetFontLanguage();
                string sUniCid = null;
                switch( eLang )
                {
                    case FontLanguageEnu.ChineseSimplified:
                    {
                        sUniCid = "Adobe-GB1-UCS2";
                        break;
                    }
                    case FontLanguageEnu.ChineseTraditional:
                    {
                        sUniCid = "Adobe-CNS1-UCS2";
                        break;
                    }
                    case FontLanguageEnu.Japanese:
                    {
                        sUniCid = "Adobe-Japan1-UCS2";
                        break;
                    }
                    case FontLanguageEnu.Korean:
                    {
                        sUniCid = "Adobe-Korea1-UCS2";
                        break;
                    }
                }

                if ( sUniCid != null )
                {
                    m_bToUnicodeMapCID = true;
                    ACMap cachedCMap;
                    if( m_oFontCatalog.TryGetCMapFile( sUniCid, out cachedCMap ) )
                    {
                        m_oToUnicode = cachedCMap;
                    }
                    else
                    {
                        using( Stream oCMap = m_oServiceProvider.LoadCMap( sUniCid ) )
                        {
                            if( oCMap != null )
                            {
                                m_oToUnicode = new CMapFile( oCMap, sUniCid );
                                m_oFontCatalog.SetCMapFile( sUniCid, m_oToUnicode );
                            }
                            else
                            {
                                m_bToUnicodeMapCID = false;
                            }
                        }
                    }
                }
            }


            // CID Set
            Type0.CIDSet oCIDSet = null;
            // An optional CIDSet stream listing which CIDs the font contains.
            PDFStream oCIDSetStream = m_oDoc.GetXRefItem( m_oFontDescriptor[KEY_CIDSET] ) as PDFStream;
            if ( oCIDSetStream != null )
            {
                oCIDSet = new Type0.CIDSet( m_oDoc, oCIDSetStream );
            }

            
            // Non-embedded fonts with a ToUnicode map apply it through CIDs; a match score of 1.0
            // or more allows this only for TrueType fonts that are not CFF-based CID fonts.
            if (!m_bEmbedded && m_oToUnicode != null)
            {
                if (m_fFontItemMatchValue >= 1.0f)  //we don't actually know what the PDF is referencing, and we are overriding it
                {
                    //special case for embedded CFF fonts referenced with CID values, which won't line up unless it's
                    //an identity mapping
                    var tt = oFont as Mirilix.Fonts.TrueType.TTFont;
                    if (tt != null && !(tt.ContainsCFF && tt.EncodingFont.IsCIDFont))
                    {
                        bApplyUnicodeToCIDMap = true;
                    }
                }
                else
                {
                    bApplyUnicodeToCIDMap = true;
                }
            }

            // Whether the CMAP provides a way to go from Unicode->CID. We generally need to map from one end to the other
            // and for Adobe-provided CMAPs (which is what we use for unembedded) the specific mapping we use is 
            // in the opposite direction from what the font uses. (i.e. our CMAP goes Unicode->CID, and the font goes
            // CID->Unicode.
            // this however doesn't apply to the 'toUnicode' mappings, which are always in the correct direction.
            return new Type0.Type0Font( m_oServiceProvider,  m_oDoc, m_oCIDFontDict, oFont, m_oToUnicode, oCIDSet, bApplyUnicodeToCIDMap );
        }

        /// <summary>
        /// Builds the Type3 font from the dictionary and page resources, then replaces the bounding
        /// box with one computed from the font's BBox and matrix.
        /// </summary>
        private AFont ParseType3()
        {
            Type3.Type3Font oFont = new Type3.Type3Font( m_oDoc, m_oDocObject, m_oFontDict, m_oFontDescriptor );

            // BBox calculation is garbage in PDF 1.x, so we just calculate a bb.
            BBPointF[] aoPoints = PDFRectangle.RectangleFToPointFArray( oFont.BBox );
            GraphicUtil.TransformPoints( oFont.Matrix, aoPoints );

            // Scale Up Values, ( Because we `surface units` are scaled down by 1000 ( despite the package being TT first and Type1 second )
            BBRectangleF oBBox = PDFRectangle.FindBoundingBox( aoPoints );
            // Values are scaled by 1000; Top goes into lower-left Y and Bottom into upper-right Y.
            m_fBBoxLowerLeftX = oBBox.Left * 1000;
            m_fBBoxLowerLeftY = oBBox.Top * 1000;
            m_fBBoxUpperRightX = oBBox.Right * 1000;
            m_fBBoxUpperRightY = oBBox.Bottom * 1000;

            return oFont;
        }

        /// <summary>
        /// Finds the embedded program by trying FontFile, then FontFile3, then FontFile2, and
        /// parses it as CFF, OpenType, Type1 or TrueType by header and stream subtype.
        /// </summary>
        private AFont ParseType1( bool pCIDHint )
        {
            AFont oFont = null;
            if ( null != m_oFontDescriptor )
            {
                // Type1 or True Type Font
                PDFXRefPtr oFontFilePtr = m_oFontDescriptor[KEY_FONTFILE] as PDFXRefPtr;

                // Point to the file we use
                bool bCFFOrOpenType = false;
                if( null == oFontFilePtr )
                {
                    oFontFilePtr = m_oFontDescriptor[KEY_FONTFILE3] as PDFXRefPtr;
                    // FontFile3 and FontFile2 both take the CFF or OpenType path below.
                    bCFFOrOpenType = true;
                }
                if( null == oFontFilePtr )
                {
                    oFontFilePtr = m_oFontDescriptor[KEY_FONTFILE2] as PDFXRefPtr;
                    bCFFOrOpenType = true;
                }
                
                if( null != oFontFilePtr )
                {
                    PDFStream oFontFile = m_oDoc.GetXRefItem( oFontFilePtr ) as PDFStream;
                    if( null == oFontFile )
                    {
                        return null;
                    }
                   
                    // Clear Cache
                    oFontFile.TrimToLength( m_oDoc, false );

                    // Get Data
                    MemoryStream oFontStream = new MemoryStream();
                    // The decompressed program is copied in 4096-byte chunks into memory, because
                    // the parsers need a seekable stream.
                    using( Stream oDecompressedStream = oFontFile.DeCompress( m_oDoc ) )
                    {
                        byte[] arrTemp = new byte[4096];
                        int iReadLen = -1;
                        while( iReadLen != 0 )
                        {
                            iReadLen = oDecompressedStream.Read( arrTemp, 0, 4096 );
                            if( 0 != iReadLen )
                            {
                                oFontStream.Write( arrTemp, 0, iReadLen );
                            }
                        }
                    }
                    oFontStream.Position = 0;

                    // The stream object is released once its bytes are copied.
                    m_oDoc.ReleaseXRefItem(oFontFile);

                    /*
                     * Font programs are sometimes intentionally corrupted as an anti-piracy measure. As a result, processors may report font
                     * program errors that users should ignore.
                     */
                    // wrapped in try to catch corrupted fonts when possible
                    PSInterpreter oPSI = null;
                    try
                    {
                        if ( bCFFOrOpenType )
                        {
                            // The CID hint from ParseType0 can be raised by a CIDFontType0C stream
                            // subtype but never lowered.
                            bool bIsCIDSubtype = pCIDHint;
                            bool bIsOpenType = false;

                            PDFName oSubType = oFontFile[PDFFont.KEY_SUBTYPE] as PDFName;
                            if (oSubType != null)
                            {
                                switch (oSubType.Value)
                                {
                                    case SUBTYPE_CIDFONTTYPE0C:
                                        bIsCIDSubtype = true;
                                        break;
                                    case SUBTYPE_OPENTYPE:
                                        bIsOpenType = true;
                                        break;
                                }
                            }

                            // Encoding established by base font's encoding dictionary, or internal font encoding if none exists
                            // Means that the embedded CFF can be re-encoded to look like the externally defined one
                            bool bEncodingDict = m_oFontDict[KEY_ENCODING] != null;

                            // Subset
                            bool bSubset = m_sBaseFontName != null && m_sBaseFontName.IndexOf( '+' ) == 6;
                            
                            // Parse out the font data based on whether it is actually CFF, OpenType or Type1
                            if( Mirilix.Fonts.Type1.Type1CFF.ValidateCFF( oFontStream ) )
                            {
                                oPSI = new PSInterpreter();
                                Mirilix.Fonts.Type1.Type1CFF oCFFFont = new Mirilix.Fonts.Type1.Type1CFF( m_oServiceProvider, oPSI, oFontStream, bIsCIDSubtype );
                                oCFFFont.Parse();
                                oFont = oCFFFont[0];
                            }
                            else if( bIsOpenType )
                            {
                                oFont = Mirilix.Fonts.TrueType.TTFont.FromPDFStream( m_oServiceProvider, oFontStream, bSubset, bIsCIDSubtype, bEncodingDict, m_bSymbolic );
                            }
                            else
                            {
                                // If Type1 parsing throws, TrueType is tried from the start of the
                                // stream; when that also fails, the Type1 exception is rethrown.
                                try
                                {
                                    oPSI = new PSInterpreter();
                                    oFont = new Mirilix.Fonts.Type1.Type1Font( m_oServiceProvider, oPSI, oFontStream );
                                }
                                catch
                                {
                                    // Fall back to TrueType, rethrow the original error if that fails as well
                                    bool bFailed = true;
                                    try
                                    {
                                        oFontStream.Position = 0;
                                        oFont = Mirilix.Fonts.TrueType.TTFont.FromPDFStream( m_oServiceProvider, oFontStream, bSubset, bIsCIDSubtype, bEncodingDict, m_bSymbolic );
                                        bFailed = false;
                                    }
                                    catch
                                    {
                                    }

                                    if( bFailed )
                                    {
                                        throw;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Look into the header of the font stream to figure out its true type
                            int iHeader = Mirilix.Fonts.Type1.Type1Font.ReadHeader( oFontStream );
                            oFontStream.Position = 0; // Reset for later

                            if( iHeader == 0 || iHeader == 6 ) // Magical Val.
                            {
                                // It's a PostScript Type 1 font, we ignore the PDF font 
                                // descriptor and flags and rely on the embedded font data.
                                oPSI = new PSInterpreter();
                                oFont = new Mirilix.Fonts.Type1.Type1Font( m_oServiceProvider, oPSI, oFontStream );
                            }
                            else if( Mirilix.Fonts.Type1.Type1CFF.ValidateCFF( oFontStream ) )
                            {
                                oPSI = new PSInterpreter();
                                Mirilix.Fonts.Type1.Type1CFF oCFFFont = new Mirilix.Fonts.Type1.Type1CFF( m_oServiceProvider, oPSI, oFontStream, pCIDHint );
                                oCFFFont.Parse();
                                oFont = oCFFFont[0];
                            }
                        }
                    }
                    finally
                    {
                        // The interpreter is reset whether parsing succeeded or threw.
                        if( null != oPSI )
                        {
                            oPSI.Reset();
                        }
                    }
                }
            }

            return oFont;
        }

        /// <summary>
        /// Finds the program by trying FontFile2, then FontFile3, then FontFile, decompresses it up
        /// to Length1 when that differs from Length, and parses it as Type1 or TrueType by header.
        /// </summary>
        private AFont ParseTrueType( bool pCID )
        {
            AFont oFont = null;

            if( m_oFontDescriptor != null )
            {
                PDFXRefPtr oFontFilePtr = m_oFontDescriptor[KEY_FONTFILE2] as PDFXRefPtr;

                if( null == oFontFilePtr )
                {
                    oFontFilePtr = m_oFontDescriptor[KEY_FONTFILE3] as PDFXRefPtr;
                }

                if( null == oFontFilePtr )
                {
                    oFontFilePtr = m_oFontDescriptor[KEY_FONTFILE] as PDFXRefPtr;
                }

                if( null != oFontFilePtr )
                {
                    PDFStream oFontFile = m_oDoc.GetXRefItem( oFontFilePtr ) as PDFStream;
                    if( null != oFontFile )
                    {
                        // We must use the length value that is requested on the File, because many PDF files
                        // apply extra padding this results in very large filesizes, and strange font parsing situations
                        PDFNumber oLength = m_oDoc.GetXRefItem( oFontFile[KEY_LENGTH] ) as PDFNumber;
                        // Length and Length1 default to -1 when missing or not numbers.
                        int iLength = null != oLength ? oLength.ValueInt : -1;
                        PDFNumber oLength1 =  m_oDoc.GetXRefItem( oFontFile[KEY_LENGTH1] ) as PDFNumber;
                        int iLen1 = null != oLength1 ? oLength1.ValueInt : -1;

                        // The TrueType spec says that padding should be ignored, and the font tables
                        // are expected to be internally consistent.  However, because we've seen
                        // bad PDFs that contradict this, if Length1 and Length2 are present, we'll
                        // rely on them.
                        if( iLength == iLen1 )
                        {
                            // Single Length Key
                            iLen1 = -1;
                        }

                        // Trimming happens only when Length is positive.
                        if( iLength > 0 )
                        {
                            oFontFile.TrimToLength( m_oDoc, false );
                        }

                        MemoryStream oFontStream = new MemoryStream();

                        using( Stream oDecompStream = oFontFile.DeCompress( m_oDoc ) )
                        {
                            byte[] arrTemp = new byte[4096];
                            int iReadLen = -1;
                            int iTotalReadLen = 0;
                            while( iReadLen != 0 )
                            {
                                try
                                {
                                    // The buffer is zeroed before each read so the error path
                                    // below can find where real data ends.
                                    Array.Clear(arrTemp, 0, arrTemp.Length);
                                                                        
                                    // Each read is capped at the bytes left before Length1; with
                                    // Length1 10000 the reads are 4096, 4096 and 1808. Without
                                    // Length1 every read asks for 4096.
                                    int iWindow = iLen1 - iTotalReadLen > 0 ? iLen1 - iTotalReadLen : 4096;
                                    int iReadMax = iWindow < 4096 ? iWindow : 4096;

                                    iReadLen = oDecompStream.Read( arrTemp, 0, iReadMax );
                                }
                                catch ( ICSharpCode.SharpZipLib.SharpZipBaseException )
                                {
                                    // The CLR freaks out here, if the are any bad bytes in the zip encoding, we want to ignore those
                                    // and treat it as an EOF
                                    iReadLen = 4096;
                                    // After a decompression error the buffer is kept up to its
                                    // last non-zero byte; an all-zero buffer gives 0 and ends the
                                    // loop.
                                    while ( iReadLen > 0 && 0 == arrTemp[--iReadLen] )
                                    {
                                    }
                                }

                                if( 0 != iReadLen )
                                {
                                    oFontStream.Write( arrTemp, 0, iReadLen );
                                }

                                iTotalReadLen += iReadLen;
                                // Once Length1 bytes are collected the stream is cut to exactly
                                // that size and reading stops.
                                if( iLen1 > 0 && iTotalReadLen >= iLen1 )
                                {
                                    oFontStream.SetLength( iLen1 );
                                    break;
                                }
                            }
                        }
                        oFontStream.Position = 0;

                        m_oDoc.ReleaseXRefItem(oFontFile);

                        // To figure out the true type of the font stream, we must look into
                        // its header, which tells us the font type.
                        int iHeader = Mirilix.Fonts.Type1.Type1Font.ReadHeader( oFontStream );
                        oFontStream.Position = 0;

                        // Header values 0 and 6 are treated as Type1 programs even under a
                        // TrueType key.
                        if( iHeader == 0 || iHeader == 6 ) // Magical Val.
                        {
                            // It's a PostScript Type 1 font, wrapped in a FontFile2 descriptor,
                            // We just treat it like the orignal type
                            PSInterpreter oPSI = new PSInterpreter();
                            try
                            {
                                oFont = new Mirilix.Fonts.Type1.Type1Font( m_oServiceProvider, oPSI, oFontStream ); 
                            }
                            finally
                            {
                                oPSI.Reset();
                            }
                        }
                        else
                        {
                            // It's some form of TrueType primative
                            bool bIsSubType = DradeZa.Util.RegexUtil.FontSubsetName.IsMatch( m_sBaseFontName );
                            bool bManualEncoding = ( null != m_oFontDict[KEY_ENCODING] );

                            oFont = Mirilix.Fonts.TrueType.TTFont.FromPDFStream( m_oServiceProvider, oFontStream, bIsSubType, pCID, bManualEncoding, m_bSymbolic );
                        }
                    }
                }
            }

            return oFont;
        }
#endregion

        /// <summary>
        /// Only Type0 fonts are treated as Unicode.
        /// </summary>
        public bool IsUnicode { get { return this.FontType == FontTypeEnu.Type0; } }

        /// <summary>
        /// Get the enclosing font language for the font
        /// </summary>
        public FontLanguageEnu GetFontLanguage()
        {
            // Takes the language from a named CMap encoding, or from Lang, or from the
            // descendant's CIDSystemInfo ordering; a non-name or missing encoding returns None
            // without checking either.
            FontLanguageEnu eGuess = FontLanguageEnu.None;

            PDFName nameEncoding = m_oEncoding as PDFName;

            // Determine the language from the encoding, this is assumbed to be the most friendly
            if ( null != nameEncoding )
            {
                string sEncoding = nameEncoding.Value;

                switch( sEncoding )
                {
                    #region Chinese CMaps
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
                    {
                        eGuess = FontLanguageEnu.ChineseSimplified;
                        break;
                    }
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
                    {
                        eGuess = FontLanguageEnu.ChineseTraditional;
                        break;
                    }
                    #endregion
                    #region Japanese CMaps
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
                    {
                        eGuess = FontLanguageEnu.Japanese;
                        break;
                    }
                    #endregion
                    #region Korean CMaps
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
                    {
                        eGuess = FontLanguageEnu.Korean;
                        break;
                    }
                    #endregion
                    // A named encoding outside the lists goes on to Lang and then the descendant's
                    // ordering.
                    default:
                    {
                        string sLang = Lang;
                        if( sLang != null )
                        {
                            // Lang is compared in lower case and a match returns at once; an
                            // unmatched Lang is logged when extended logging is on.
                            switch( sLang.ToLower() )
                            {
                                case "ja":
                                case "ja-jp":
                                    return FontLanguageEnu.Japanese;
                                case "zh-tw":
                                case "zh-hk":
                                    return FontLanguageEnu.ChineseTraditional;
                                case "zh":
                                case "zh-cn":
                                case "zh-sg":
                                    return FontLanguageEnu.ChineseSimplified;
                                case "ko":
                                    return FontLanguageEnu.Korean;
                            }

                            if( APreferences.Keg.FontsExtendedLog )
                            {
                                PDFUtil.Report.DebugExtended( "PDF Font", "Unrecognized Language: " + sLang );
                            }
                        }

                        // Identity ( not a stream, but we have a CIDFontDict ) Type0Fonts
                        if ( null != m_oCIDFontDict )
                        {
                            // Use the Font Ordering
                            PDFDictionary oCIDSysDict = m_oDoc.GetXRefItem(m_oCIDFontDict[KEY_CIDSYSTEMINFO]) as PDFDictionary;

                            if ( null != oCIDSysDict )
                            {
                                PDFString strOrder = oCIDSysDict[KEY_ORDERING] as PDFString;

                                if ( null != strOrder )
                                {
                                    // Orderings are also compared in lower case; identity
                                    // orderings return None at once, and unknown ones fall through
                                    // to None.
                                    switch( strOrder.Value.ToLower() )
                                    {
                                        case "japan1":
                                            return FontLanguageEnu.Japanese;
                                        case "cns1":
                                            return FontLanguageEnu.ChineseTraditional;
                                        case "gb1":
                                            return FontLanguageEnu.ChineseSimplified;
                                        case "korea1":
                                            return FontLanguageEnu.Korean;
                                        case "identity":
                                        case "indentity0":
                                            return FontLanguageEnu.None;
                                    }

                                    if( APreferences.Keg.FontsExtendedLog )
                                    {
                                        PDFUtil.Report.DebugExtended( "PDF Font", "Unrecognized Ordering: " + strOrder.Value );
                                    }
                                }
                            }
                        }
                        break;
                    }
                }
            }

            return eGuess;
        }

        /// <summary>
        /// Guess the language associated with a font based on the cmaps found in the XidFontDict
        /// </summary>
        /// <param name="langGuess"></param>
        /// <returns></returns>
        public bool GuessCJKFontLanguage(out FontLanguageEnu langGuess)
        {
            // Returns true with a language when GetFontLanguage knows one; otherwise votes over
            // the ToUnicode values and succeeds only when Japanese is the sole winner.
            langGuess = FontLanguageEnu.None;

            //  langGuess == Fontlang.none && m_oToUnicode can be a CMAP & is of the CMapSubtype:ToUnicode
            //  OR
            //  langGuess == fontlang.none && there is a to unicode stream
            //  then:
            //  foreach unicode character mapped in the Tounicode map... 
            //  if that character is mapped in the CMAPChina chart then we add a count to its langGuess count.
            //  same thing for the other maps... 
            FontLanguageEnu lang = GetFontLanguage();
            if ( FontLanguageEnu.None != lang ) //the font language is known.
            {
                langGuess = lang;
                return true;
            }
            //if the font language is unknown then we want to guess it from the range of unicode characters that are mapped in the font
            //through the to unicode map, if there is one.
            else if (m_oToUnicode != null && m_oToUnicode is CMapFile )
            {
                // Vote slots: 0 Japanese, 1 Korean, 2 Simplified Chinese, 3 Traditional Chinese;
                // one character can vote for several.
                int[] langVotes = new int[4] { 0, 0, 0, 0};
                // for every character in this map, see if its in the japanese, korean, chinese or traditional chinese map.
                foreach ( var k in ( m_oToUnicode as CMapFile ).ToUnicode.Values )
                {
                    for (int i = 0; i < k.Length; i++)
                    {
                        char character = k[i];
                        if ( FontCache.CMapJapan.IsMapped( character ) )
                        {
                            langVotes[0]++;
                        }
                        if ( FontCache.CMapKorea.IsMapped( character ) )
                        {
                            langVotes[1]++;
                        }
                        if ( FontCache.CMapChina.IsMapped( character ) )
                        {
                            langVotes[2]++;
                        }
                        if ( FontCache.CMapChinaTraditional.IsMapped( character ) )
                        {
                            langVotes[3]++;
                        }
                    }
                }

                int biggestLangVote = 0;    //highest # of votes received
                int biggestLangCount = 0;   //how many people tied at the top
                int biggestLang = 0;        //what lang won
                //iterate through them to see which one has biggestVote, ie the language whose chart contains the most of the  unicodes mapped in the font.
                for (int i = 0; i < 4; ++i)
                {
                    // A tie counts how many share the top; for example votes 5, 3, 5, 0 give a top
                    // of 5 shared by two, so the method returns false.
                    if (langVotes[i] > biggestLangVote)
                    {
                        biggestLangVote = langVotes[i];
                        biggestLang = i;
                        biggestLangCount = 1;
                    }
                    else if (langVotes[i] == biggestLangVote)
                    {
                        // With all votes at 0, every slot ties at 0, so the count reaches 4 and
                        // the method returns false while langGuess is set to Japanese.
                        biggestLangCount++;
                    }
                }
                // now set the out guess parameters
                switch (biggestLang)
                {
                    case 0: //japanese
                        langGuess = FontLanguageEnu.Japanese;
                        break;
                    case 1: //korean
                        // Non-Japanese winners are set to None, so the return value is false for
                        // them.
                        langGuess = FontLanguageEnu.None;
                        break;
                    case 2: //chinese
                        langGuess = FontLanguageEnu.None;
                        break;
                    case 3: //traditional chinese
                        langGuess = FontLanguageEnu.None;
                        break;
                }

                return (biggestLangCount == 1) && (langGuess != FontLanguageEnu.None);
            }
            return false;
        }


        /// <summary>
        /// Get the unicode range of this font
        /// </summary>
        /// <returns></returns>
        public HashSet<UnicodeRangeEnu> GetUnicodeRanges()
        {
            // Only a loaded Type0 font can report ranges; any other font, or none, gives null.
            if (m_oFont is Type0.Type0Font)
            {
                return (m_oFont as Type0.Type0Font).GetUnicodeRanges();
            }

            return null;
        }


        /// <summary>
        /// The encoding is always disposed; the font is disposed only when it came from an
        /// MMFontItem, and fonts from any other source are left alone.
        /// </summary>
        public void Dispose()
        {
            if (m_oFontEncoding != null)
            {
                m_oFontEncoding.Dispose();
                m_oFontEncoding = null;
            }

            if (m_bDisposableFont && m_oFont != null)
            {
                m_oFont.Dispose();
                m_oFont = null;
            }
        }

        /// <summary>
        /// Compares this font's dictionary with one from another document, resolving references in
        /// each dictionary's own document.
        /// </summary>
        internal bool MatchRaw( Document pOtherDoc, PDFDictionary pFontDict )
        {
            return CompareDataDerefPointers(m_oFontDict, pOtherDoc, pFontDict);
        }

        /// <summary>
        /// Deep comparison: references are resolved in their own documents, dictionaries must have
        /// the same count and keys, arrays the same length and order, and other objects go to
        /// CompareData.
        /// </summary>
        private bool CompareDataDerefPointers(PDFObject pSourceObj, Document pDestDoc, PDFObject pDestObj)
        {
            if ((pSourceObj is PDFXRefPtr) || (pDestObj is PDFXRefPtr))
            {
                PDFObject oObjSourceLevelOne = m_oDoc.GetXRefItem(pSourceObj);
                PDFObject oObjDestLevelOne = pDestDoc.GetXRefItem(pDestObj);

                // A reference that resolves to nothing on either side makes the objects unequal.
                if (oObjSourceLevelOne == null || oObjDestLevelOne == null)
                    return false;

                return CompareDataDerefPointers(oObjSourceLevelOne, pDestDoc, oObjDestLevelOne);
            }

            if ( pSourceObj is PDFDictionary )
            {
                PDFDictionary oOneDict = (PDFDictionary)pSourceObj;

                PDFDictionary oTwoDict = pDestObj as PDFDictionary;
                if (null == oTwoDict)
                    return false;

                // Check count
                if ( oOneDict.Count != oTwoDict.Count )
                    return false;

                //crosscheck deep data
                foreach ( string sKey in oOneDict.GetKeys() )
                {
                    if ( !oTwoDict.ContainsKey( sKey ) )
                    {
                        return false;
                    }

                    PDFObject oOne = oOneDict[sKey];
                    PDFObject oTwo = oTwoDict[sKey];

                    if( !CompareDataDerefPointers( oOne, pDestDoc, oTwo ) )
                    {
                        return false;
                    }
                }

                return true;
            }

            if ( pSourceObj is PDFArray )
            {
                PDFArray arrOne = (PDFArray)pSourceObj;

                PDFArray arrTwo = pDestObj as PDFArray;
                if ( null == arrTwo )
                    return false;

                int iLength = arrOne.Length ;

                if ( arrTwo.Length != iLength )
                    return false;

                for ( int i = 0; i < iLength; ++i )
                {
                    PDFObject oOne = arrOne[i];
                    PDFObject oTwo = arrTwo[i];

                    if ( !CompareDataDerefPointers( oOne, pDestDoc, oTwo ) )
                    {
                        return false;
                    }
                }

                return true;
            }


            return pSourceObj.CompareData( pDestObj );
        }

        /// <summary>
        /// Turns pairs of hex digits into bytes, so "00ff" gives 0x00 and 0xFF; an odd length makes
        /// the last Substring throw, which the caller in Parse catches.
        /// </summary>
        private byte[] HexStringToByteArray(string pHex)
        {
            int iLen = pHex.Length;
            byte[] arrBytes = new byte[iLen / 2];
            for( int i = 0; i < iLen; i += 2 )
            {
                arrBytes[i / 2] = Convert.ToByte( pHex.Substring( i, 2 ), 16 );
            }
            
            return arrBytes;
        }

        /// <summary>
        /// if everything else fails
        /// </summary>
        /// <param name="pChar">The character to test</param>
        /// <returns>Returns false if the character can't possibly be encoded.</returns>
        public bool CanEncodeChar(char pChar)
        {
            // Code 0 from EncodeUnicode counts as not encodable.
            return EncodeUnicode(pChar) != 0;
        }

        /// <summary>
        /// Treats a Type0 font as fixed pitch when DW, if present, and every width in W are 1000 or
        /// 500; with no W array it returns false.
        /// </summary>
        private bool HasFixedPitchWidths()
        {
            if ( m_oCIDFontDict == null )
                return false;

            PDFNumber dw = m_oCIDFontDict[KEY_DW] as PDFNumber;
            if ( dw != null )
            {
                if ( ( dw.ValueFloat != 1000 ) && ( dw.ValueFloat != 500 ) )
                    return false;
            }

            PDFArray arrWidths = m_oDoc.GetXRefItem( m_oCIDFontDict[KEY_W] ) as PDFArray;
            if ( arrWidths != null )
            {
                int i = 0;
                while( i < arrWidths.Length )
                {
                    // W entries come in two forms: a start CID followed by an array of widths, or
                    // a first CID, last CID and one width.
                    int firstCid = ( (PDFNumber)m_oDoc.GetXRefItem( arrWidths[i++] ) ).ValueInt;

                    PDFObject obj = m_oDoc.GetXRefItem( arrWidths[i++] );
                    if ( obj is PDFArray )
                    {
                        PDFArray arr = obj as PDFArray;
                        for ( int j = 0; j < arr.Length; ++j )
                        {
                            float width = ( arr[j] as PDFNumber ).ValueFloat;
                            if ( ( width != 1000 ) && ( width != 500 ) )
                                return false;
                        }
                    }
                    else
                    {
                        // In the range form the object just read was the last CID, so the next
                        // entry is the width; for example [1 [500 1000] 10 20 500] passes.
                        float width = ( (PDFNumber)m_oDoc.GetXRefItem( arrWidths[i++] ) ).ValueFloat;

                        if ( ( width != 1000 ) && ( width != 500 ) )
                            return false;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// A Type0 (CIDFontType2) font dictionary with ToUnicode, flags set to nonembedded and nonsymbolic, and Encoding entry Identity-H "wherein the character codes are ignored and the entire string in shown using the font's default encoding."
        /// so we can draw the text like it did in CS and CID versions of acrobat, this way.
        /// </summary>
        /// <returns></returns>
        public bool IsBrokenCJK()
        {
            // Detects a non-embedded subset Type0 font whose ToUnicode is an identity map, with a
            // CIDFontType2 descendant that has a CIDToGIDMap stream, Identity-H encoding, and
            // Adobe-Identity-0 system info; every condition must hold.
            var subtype = m_oFontDict[PDFFont.KEY_SUBTYPE] as PDFName;
            if ( subtype != null && subtype.Value == SUBTYPE_TYPE0 )
            {
                if ( m_oToUnicode != null && m_oToUnicode is CMapFile && !Embedded && Subset)
                {                   
                    if ((m_oToUnicode as CMapFile).CMAPType != ACMap.CMAPTypeEnum.ToUnicode )
                    {
                        return false;
                    }

                    // Every ToUnicode entry must map a code to the single identical character; any
                    // null, multi-character or different value rules the font out.
                    if ((m_oToUnicode as CMapFile).ToUnicode.Any(kv => null == kv.Value || kv.Value.Length != 1 || kv.Key != kv.Value[0]))
                    {
                        return false;
                    }

                    var cidSubtype = m_oCIDFontDict[PDFFont.KEY_SUBTYPE] as PDFName;
                    if ( cidSubtype != null && cidSubtype.Value == SUBTYPE_CIDFONTTYPE2 )
                    {
                        if ( ! ( m_oDoc.GetXRefItem(m_oCIDFontDict[PDFFont.KEY_CIDTOGIDMAP]) is PDFStream ) )
                        {
                            return false;
                        }

                        if ( (m_oEncoding as PDFName)?.Value == "Identity-H" )
                        {
                            PDFDictionary pdictCIDSystemInfo = m_oDoc.GetXRefItem(m_oCIDFontDict[PDFFont.KEY_CIDSYSTEMINFO]) as PDFDictionary;
                            if ( pdictCIDSystemInfo != null )
                            {
                                if ( (pdictCIDSystemInfo[PDFFont.KEY_ORDERING] as PDFString)?.Value == "Identity" )
                                {
                                    if ( (pdictCIDSystemInfo[PDFFont.KEY_REGISTRY] as PDFString)?.Value == "Adobe" )
                                    {
                                        if ( (pdictCIDSystemInfo[PDFFont.KEY_SUPPLEMENT] as PDFNumber)?.ValueInt == 0 )
                                        {
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }


    }
}
