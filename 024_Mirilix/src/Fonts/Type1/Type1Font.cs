/*
 * Loads a PostScript font program through a PostScript interpreter, builds and caches glyph
 * outlines and advance widths from its charstrings, and can write a subsetted CID-keyed CFF font.
 * A font comes either from a stream, whose header line is read before the interpreter runs the
 * rest of the program, or from a font dictionary the interpreter has already decoded; both paths
 * end in ParseDictionary, which copies encodings, charstrings, the FDArray and FontInfo values
 * into fields. Glyph requests go through GetGlyfHelper, which picks a Type1Dict, drives
 * BuildCharType1 or BuildCharType2 against an IGlyph builder and fills a glyph/width cache pair
 * held by the font or by a caller's encoding, all under one shared lock. The width getters depend
 * on that side effect. SaveAsSubsetCIDCFF inlines subroutines into each charstring with
 * FlattenCharStringSubrs, encodes DICT entries and INDEX structures, and backpatches fixed
 * five-byte offset placeholders once each section's position is known.
 */
namespace Mirilix.Fonts.Type1
{
	using Mirilix.Fonts.Type1.BuildChar;
	using Mirilix.Fonts.Type1.CFF;
	using Mirilix.PostScript;
	using Mirilix.PostScript.PSTypes;
	using Mirilix.PostScript.Resources.PSFiles;
	using Mirilix.PostScript.Streams;
	using Mirilix.PostScript.Support;
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Text;

	public class Type1Font : AFont
	{
		#region members
		/// <summary>
		/// Keys looked up in the PostScript font, FontInfo and Private dictionaries; many of them
		/// also serve as operator names that GetOperatorValue and the Encode methods turn into CFF
		/// DICT operators.
		/// </summary>
		internal const string KEY_FONTINFO = "FontInfo";
		internal const string KEY_FONTNAME = "FontName";
		internal const string KEY_ENCODING = "Encoding";
		internal const string KEY_PAINTTYPE = "PaintType";
		internal const string KEY_FONTTYPE = "FontType";
		internal const string KEY_FONTMATRIX = "FontMatrix";
		internal const string KEY_FONTBBOX = "FontBBox";
		internal const string KEY_UNIQUEID = "UniqueID";
		internal const string KEY_METRICS = "Metrics";
		internal const string KEY_STROKEWIDTH = "StrokeWidth";
		internal const string KEY_PRIVATE = "Private";
		internal const string KEY_CHARSTRINGS = "CharStrings";
		internal const string KEY_CHARSTRINGTYPE = "CharstringType";
		internal const string KEY_REGISTRY = "Registry";
		internal const string KEY_ORDERING = "Ordering";
		internal const string KEY_SUPPLEMENT = "Supplement";
		private const string KEY_FULLNAME = "FullName";
		private const string KEY_BASEFONTNAME = "BaseFontName";
		private const string KEY_UNDERLINEPOSITION = "UnderlinePosition";
		private const string KEY_ITALICANGLE = "ItalicAngle";
		internal const string KEY_SUBRS = "Subrs";
		internal const string KEY_LENIV = "lenIV";
		private const string KEY_OTHER_SUBRS = "OtherSubrs";
		internal const string KEY_DEFAULTWIDTHX = "defaultWidthX";
		internal const string KEY_NOMINALWIDTHX = "nominalWidthX";
		private const string KEY_GLOBALSUBRS = "GlobalSubrs";
		private const string KEY_FDARRAY = "FDArray";
		private const string KEY_FDSELECT = "FDSelect";
		private const string KEY_STDVW = "StdVW";
		/// <summary>
		/// CharStringList, CharSetCIDs and FDSelectList name arrays indexed by GID in the decoded
		/// font dictionary; GIDMapsToGlyf, GetType1DictFromGID and SaveAsSubsetCIDCFF read them by
		/// GID.
		/// </summary>
		private const string KEY_CHARSTRINGLIST = "CharStringList";
		internal const string KEY_CHARSETCIDS = "CharSetCIDs";
		internal const string KEY_FDSELECTLIST = "FDSelectList";

		/// <summary>
		/// Stays 0 until ReadHeader finds the level before the colon; the header loop only scans
		/// while it is still 0. The dictionary constructor sets it to 1.0.
		/// </summary>
		private float m_fSpecVersion;
		private string m_sFontName;
		private string m_sFontVersion;
		/// <summary>
		/// Shared with every instance made by GenerateMultipleMasterInstance, so each font's init
		/// program and any findfont it runs go through the same interpreter.
		/// </summary>
		private PSInterpreter m_oInterpreter;
		/// <summary>
		/// Null for fonts built from a dictionary, which is why Close and Dispose check it before
		/// closing.
		/// </summary>
		private Stream m_oBaseStream;
		private PSReadStream m_oPSReadStream;
		/// <summary>
		/// The decoded font dictionary that every later lookup reads; set by Parse or passed to the
		/// dictionary constructor.
		/// </summary>
		private PSDictionary m_oFont;
		private PSArray m_oEncodings;
		/// <summary>
		/// Built lazily on the first non-symbol Windows lookup: 256 names taken from CharCatalog,
		/// one per byte value.
		/// </summary>
		private PSArray m_oEncodingsWindows;
		private PSArray m_oGlobalSubrs;
		private PSDictionary m_oCharStrings;
		private PSArray m_oCharStringList;
		private PSArray m_oCharSetCIDs;
		private PSArray m_oFDSelectList;
		/// <summary>
		/// Glyph and width cache for the font's built-in encoding, keyed by character code;
		/// GetWidth reads the width side after GetGlyf has filled it.
		/// </summary>
		private Dictionary<int, IGlyph> m_oGlyphHash;
		private Dictionary<int, float> m_oWidthHash;
		/// <summary>
		/// Cache pair for the Windows mapping, keyed by the code returned by
		/// CharCatalog.GetPdfCode, not by the caller's code.
		/// </summary>
		private Dictionary<int, IGlyph> m_oGlyphHashWindows;
		private Dictionary<int, float> m_oWidthHashWindows;
		/// <summary>
		/// Cache pair for glyphs reached by GID through GetGlyfFromIndex; keys are GIDs.
		/// </summary>
		private Dictionary<int, IGlyph> m_oGlyphHashGIDToGlyf;
		private Dictionary<int, float> m_oWidthHashGIDToGlyf;
		/// <summary>
		/// True for fonts parsed from a stream and false for dictionary-built fonts, unless
		/// GenerateMultipleMasterInstance copies the parent's value.
		/// </summary>
		private bool m_bDecryptCharStrings;
		/// <summary>
		/// Built from the top-level font dictionary; it is the fallback whenever no FDArray entry
		/// applies.
		/// </summary>
		private Type1Dict m_oBaseDict;
		/// <summary>
		/// Only set when the font dictionary holds an FDArray; each entry gets m_oBaseDict as its
		/// parent.
		/// </summary>
		private List<Type1Dict> m_oFDArray;
		/// <summary>
		/// When nonzero, GetGlyfHelper passes it to IGlyphBuilder.Build so every newly built glyph
		/// is slanted; glyphs already cached keep the angle they were built with.
		/// </summary>
		private float m_fForcedItalicAngle;

		/// <summary>
		/// Guards all glyph and width caches; Monitor locks are reentrant, so GetWidth can call
		/// GetGlyf, which locks again in GetGlyfHelper without deadlocking.
		/// </summary>
		private object m_oSyncRoot = new object();
		private float m_fUnderlinePosition;
		private float m_fItalicAngle;
		private float m_fStdVW;
		private bool m_bIsCIDFont;
		private PSString m_oRegistry;
		private PSString m_oOrdering;
		private PSNumber m_oSupplement;
		#endregion

		#region constructors
		/// <summary>
		/// Builds a font from a raw font program: the interpreter is prepared first, the caches are
		/// created, and Parse runs last because it needs the read stream and the interpreter to be
		/// ready.
		/// </summary>
		public Type1Font(IFontServiceProvider pServiceProvider, PSInterpreter pInterpreter, Stream pStream) : base(pServiceProvider)
		{
			m_oInterpreter = pInterpreter;
			m_oBaseStream = pStream;
			m_oPSReadStream = new PSReadStream(m_oBaseStream);
			m_oEncodingsWindows = null;

			// The init program must run before Parse so the interpreter is set up before the font
			// program is executed.
			this.InitInterpreter();

			m_oGlyphHash = new Dictionary<int, IGlyph>();
			m_oWidthHash = new Dictionary<int, float>();
			m_oGlyphHashWindows = new Dictionary<int, IGlyph>();
			m_oWidthHashWindows = new Dictionary<int, float>();
			m_oGlyphHashGIDToGlyf = new Dictionary<int, IGlyph>();
			m_oWidthHashGIDToGlyf = new Dictionary<int, float>();

			m_bDecryptCharStrings = true;

			m_oBaseDict = null;
			m_oFDArray = null;

			m_fForcedItalicAngle = 0;
			m_fUnderlinePosition = 0;

			m_fItalicAngle = 0;

			m_fStdVW = 0;

			// Parse reads the header, runs the program and fills every field derived from the
			// dictionary, so it has to follow the field defaults above.
			this.Parse();
		}

		/// <summary>
		/// Wraps a dictionary the interpreter already decoded, as for a multiple master instance;
		/// there is no stream, so no header is read and the version fields get fixed values.
		/// </summary>
		internal Type1Font(IFontServiceProvider pServiceProvider, PSInterpreter pInterpreter, PSDictionary pFontDict) : base(pServiceProvider)
		{
			m_oInterpreter = pInterpreter;
			m_oFont = pFontDict;

			m_oEncodingsWindows = null;

			this.InitInterpreter();

			m_oBaseStream = null;
			m_oPSReadStream = null;

			m_oGlyphHash = new Dictionary<int, IGlyph>();
			m_oWidthHash = new Dictionary<int, float>();
			m_oGlyphHashWindows = new Dictionary<int, IGlyph>();
			m_oWidthHashWindows = new Dictionary<int, float>();
			m_oGlyphHashGIDToGlyf = new Dictionary<int, IGlyph>();
			m_oWidthHashGIDToGlyf = new Dictionary<int, float>();

			m_fSpecVersion = 1.0f;
			// The name comes from a FontName entry when it is a PSName; otherwise FontInfo's
			// FullName, then BaseFontName, and null when neither is a string.
			if ((pFontDict[KEY_FONTNAME] as PSName) != null)
			{
				m_sFontName = ((PSName)pFontDict[KEY_FONTNAME]).Name;
			}
			else
			{
				PSString pPSString = (PSString)(((PSDictionary)pFontDict[KEY_FONTINFO])[KEY_FULLNAME]);
				if (pPSString == null)
				{
					pPSString = (PSString)(((PSDictionary)pFontDict[KEY_FONTINFO])[KEY_BASEFONTNAME]);
				}
				if (pPSString != null)
				{
					m_sFontName = pPSString.Decoded;
				}
				else
				{
					m_sFontName = null;
				}
			}
			m_sFontVersion = "1.0";

			// Dictionary-built fonts start without charstring decryption;
			// GenerateMultipleMasterInstance overrides this through the private setter.
			m_bDecryptCharStrings = false;

			m_oBaseDict = null;
			m_oFDArray = null;

			// The header-derived fields are already set here, so only the dictionary contents
			// remain to be read.
			this.ParseDictionary();
		}
		#endregion

		#region methods
		/// <summary>
		/// Runs the bundled Type1FontInit PostScript resource on the interpreter; both constructors
		/// call it before any font dictionary is used.
		/// </summary>
		private void InitInterpreter()
		{
			PSReadStream pPSReadStream = PSFilesManager.GetPSFile(PSFilesManager.PSFileEnum.Type1FontInit);
			m_oInterpreter.Run(pPSReadStream, true);
		}

		/// <summary>
		/// Only releases the underlying stream through the service provider; the caches and
		/// dictionaries stay usable.
		/// </summary>
		public override void Close()
		{
			if (m_oBaseStream != null) m_oServiceProvider.CloseStream(m_oBaseStream);
		}
		#endregion

		#region properties
		public float SpecVersion
		{
			get { return m_fSpecVersion; }
		}

		public string FontName
		{
			get { return m_sFontName; }
		}

		public string FontVersion
		{
			get { return m_sFontVersion; }
		}

		public float ForcedItalicAngle
		{
			get { return m_fForcedItalicAngle; }
			set { m_fForcedItalicAngle = value; }
		}

		/// <summary>
		/// A font with a $Blend entry counts as a master only while its name has no underscore, so
		/// the instances requested by GenerateMultipleMasterInstance, whose names carry
		/// underscores, do not count.
		/// </summary>
		public bool IsMultipleMaster
		{
			get { return m_oFont.ContainsKey("$Blend") && !m_sFontName.Contains("_"); }
		}

		/// <summary>
		/// Asks the interpreter for a named instance and wraps the dictionary it decodes. For name
		/// "MyMM" and parameters 300 and 600 the program run is "/MyMM_300_600_ findfont ". Returns
		/// null when the font is not a master or no dictionary was decoded.
		/// </summary>
		public Type1Font GenerateMultipleMasterInstance(float pItalicAngle, params int[] pParams)
		{
			if (!this.IsMultipleMaster) return null;
			StringBuilder sbInstance = new StringBuilder();
			sbInstance.Append("/");
			sbInstance.Append(m_sFontName);
			for (int i = 0; i < pParams.Length; ++i)
			{
				sbInstance.Append("_");
				sbInstance.Append(pParams[i]);
			}
			// Every parameter is preceded by an underscore and one more underscore closes the name
			// before findfont.
			sbInstance.Append("_ findfont ");
			string sInstance = sbInstance.ToString();
			m_oInterpreter.Run(sInstance, false);
			// The instance is read from LastDecodedFont, so it reflects whatever font the
			// interpreter decoded last after running the findfont program.
			PSDictionary pDict = m_oInterpreter.LastDecodedFont;
			if (pDict != null)
			{
				Type1Font pType1Font = new Type1Font(m_oServiceProvider, m_oInterpreter, pDict);
				// The instance inherits the parent's decryption setting and gets the requested
				// italic angle as its forced slant.
				pType1Font.DecryptCharStrings = this.DecryptCharStrings;
				pType1Font.ForcedItalicAngle = pItalicAngle;
				return pType1Font;
			}
			return null;
		}

		public PSReadStream ReadStream
		{
			get { return m_oPSReadStream; }
		}

		public PSInterpreter Interpreter
		{
			get { return m_oInterpreter; }
		}

		public PSArray Encodings
		{
			get { return m_oEncodings; }
		}

		public PSDictionary CharStrings
		{
			get { return m_oCharStrings; }
		}

		public PSArray CharStringList
		{
			get { return m_oCharStringList; }
		}

		public PSArray CharSetCIDs
		{
			get { return m_oCharSetCIDs; }
		}

		public PSArray GlobalSubrs
		{
			get { return m_oGlobalSubrs; }
		}

		public bool DecryptCharStrings
		{
			get { return m_bDecryptCharStrings; }
			private set { m_bDecryptCharStrings = value; }
		}

		public void AddTreeNodes(ITreeNodeFactory pFactory, ITreeNode pTreeNode)
		{
			if (m_oFont != null) m_oFont.AddTreeNodes(pFactory, pTreeNode);
		}

		/// <summary>
		/// Picks the Type1Dict for a character code. With an FDArray, FDSelect is read as a
		/// dictionary whose keys are the decimal form of the code; a missing key, a non-number or
		/// an index outside the FDArray falls back to the base dictionary.
		/// </summary>
		internal Type1Dict GetType1Dict(int pCode)
		{
			if (m_oFDArray == null)
			{
				return m_oBaseDict;
			}
			else
			{
				PSDictionary pDict = m_oFont[KEY_FDSELECT] as PSDictionary;
				if (pDict != null)
				{
					// For code 65 the key looked up is "65".
					PSNumber pNum = pDict[pCode.ToString()] as PSNumber;
					if (pNum != null)
					{
						int iArrayPos = pNum.ValueInt;
						if (iArrayPos >= 0 && iArrayPos < m_oFDArray.Count)
						{
							return m_oFDArray[iArrayPos];
						}
					}
				}
			}
			return m_oBaseDict;
		}

		/// <summary>
		/// Same choice as GetType1Dict but keyed by GID through the FDSelectList array; a GID
		/// outside that array also falls back to the base dictionary.
		/// </summary>
		internal Type1Dict GetType1DictFromGID(int pGID)
		{
			if (m_oFDArray == null)
			{
				return m_oBaseDict;
			}
			else
			{
				PSArray pArr = m_oFont[KEY_FDSELECTLIST] as PSArray;
				if (pArr != null && pGID >= 0 && pGID < pArr.Count)
				{
					PSNumber pNum = pArr[pGID] as PSNumber;
					if (pNum != null)
					{
						int iArrayPos = pNum.ValueInt;
						if (iArrayPos >= 0 && iArrayPos < m_oFDArray.Count)
						{
							return m_oFDArray[iArrayPos];
						}
					}
				}
			}
			return m_oBaseDict;
		}

		public override bool IsCIDFont
		{
			get { return m_bIsCIDFont; }
		}

		public PSString Registry
		{
			get { return m_oRegistry; }
		}

		public PSString Ordering
		{
			get { return m_oOrdering; }
		}

		public PSNumber Supplement
		{
			get { return m_oSupplement; }
		}

		public override float UnderlinePosition
		{
			get { return m_fUnderlinePosition; }
		}

		public float ItalicAngle
		{
			get { return m_fItalicAngle; }
		}

		public float StdVW
		{
			get { return m_fStdVW; }
		}

		/// <summary>
		/// Widths are only produced as a side effect of building a glyph, so a cache miss builds
		/// the glyph first. If no glyph is built because the charstring type is neither 1 nor 2,
		/// the width lookup throws KeyNotFoundException.
		/// </summary>
		public override float GetWidth(int pCode)
		{
			float ret;
			lock (m_oSyncRoot)
			{
				if (m_oWidthHash.ContainsKey(pCode))
				{
					ret = m_oWidthHash[pCode];
				}
				else
				{
					// need this to  build the width hash
					this.GetGlyf(pCode);
					// GetGlyf has just stored the width under pCode in m_oWidthHash via
					// GetGlyfHelper.
					ret = m_oWidthHash[pCode];
				}
			}
			return ret;
		}

		/// <summary>
		/// Same scheme as GetWidth, but the widths and glyphs live in the caches owned by the
		/// caller's encoding.
		/// </summary>
		public override float GetWidth(IEncoding pEncoding, int pCode)
		{
			float ret;
			lock (m_oSyncRoot)
			{
				// The encoding must implement IType1Encoding; any other type gives null and the
				// next line throws.
				IType1Encoding pBaseEncoding = pEncoding as IType1Encoding;

				if (pBaseEncoding.WidthHash.ContainsKey(pCode))
				{
					ret = pBaseEncoding.WidthHash[pCode];
				}
				else
				{
					// need this to  build the width hash
					this.GetGlyf(pBaseEncoding, pCode);
					ret = pBaseEncoding.WidthHash[pCode];
				}
			}
			return ret;
		}

		/// <summary>
		/// Widths for text in the Windows encoding: the code is mapped with CharCatalog.GetPdfCode
		/// and cached under the mapped code, matching the key that GetGlyfFromWindows uses.
		/// </summary>
		public override float GetWidthFromWindows(int pCode)
		{
			float ret;
			lock (m_oSyncRoot)
			{
				if (this.IsSymbol)
				{
					// this has no effect on symbol fonts according to the pdf reference.
					ret = GetWidth(pCode);
				}
				else
				{
					// The mapped code is the cache key; GetGlyfFromWindows receives the unmapped
					// code because it maps it again itself.
					int pdfCode = CharCatalog.GetPdfCode(pCode);
					if (m_oWidthHashWindows.ContainsKey(pdfCode))
					{
						ret = m_oWidthHashWindows[pdfCode];
					}
					else
					{
						GetGlyfFromWindows(pCode);
						ret = m_oWidthHashWindows[pdfCode];
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Compares the lowercased font name with four fixed names; a null name is never a symbol
		/// font.
		/// </summary>
		private bool IsSymbol
		{
			get
			{
				if (m_sFontName != null)
				{
					switch (m_sFontName.ToLower())
					{
						case "symbol":
						case "symbolsh":
						case "zapfdingbats":
						case "wingedbatssh":
							return true;
						default:
							return false;
					}
				}
				else
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Checks the built-in encoding: the code's glyph name must be a key in CharStrings. A
		/// .notdef slot falls back to the standard glyph name CharCatalog knows for the character,
		/// so a font with an empty encoding can still report glyphs it has by name.
		/// </summary>
		public override bool HasGlyf(char code)
		{
			int iCode = code;

			// don't allow then characters which are platform/encoding specific
			if (iCode > 255)
			{
				return false;
			}

			// Each entry must be a PSName; any other type in the encoding makes this cast throw.
			PSName pKey = (PSName)m_oEncodings[iCode];
			if (pKey.Name == ".notdef")
			{
				string pGlyphName;
				// No catalog name means no glyph can be found by name either.
				if (!CharCatalog.TryLookupGlyph(code, out pGlyphName))
				{
					return false;
				}
				else
				{
					pKey = new PSName(pGlyphName);
				}
			}

			return this.CharStrings.ContainsKey(pKey);
		}

		/// <summary>
		/// Looks the code up in a caller's encoding. A missing encoding, or an entry that is not a
		/// PSName, falls back to the built-in encoding, while an explicit .notdef counts as no
		/// glyph.
		/// </summary>
		public bool HasGlyf(int pCode, IType1Encoding pEncoding)
		{
			if (pEncoding == null || pEncoding.Encodings == null)
			{
				return this.HasGlyf((char)pCode);
			}

			if (pCode < 0 || pCode > pEncoding.Encodings.Count) return false;

			PSName pKey = pEncoding.Encodings[pCode] as PSName;
			if (pKey == null)
			{
				// lets check builtin encoding if it exists
				return this.HasGlyf((char)pCode);
			}
			else
			{
				if (pKey.Name == ".notdef") return false;
				return this.CharStrings.ContainsKey(pKey);
			}
		}

		/// <summary>
		/// GID 0 is the .notdef glyph, so it never counts as mapped, and any other GID whose
		/// charstring text equals that of GID 0 is treated as unmapped too.
		/// </summary>
		public bool GIDMapsToGlyf(int pGID)
		{
			return m_oCharStringList != null && pGID > 0 && pGID < m_oCharStringList.Count && m_oCharStringList[pGID].ToString() != m_oCharStringList[0].ToString();
		}

		/// <summary>
		/// With an encoding, a CID past its end or naming .notdef is unmapped; without one, every
		/// CID is reported as mapped.
		/// </summary>
		public override bool CIDMapsToGlyf(int pCID)
		{
			if (m_oEncodings != null)
			{
				if (pCID >= m_oEncodings.Count)
				{
					return false;
				}
				PSName pKey = (PSName)m_oEncodings[pCID];
				if (pKey.Name == ".notdef")
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// When a CID is requested from a font that is not CID-keyed but has a CharStringList, the
		/// code is used directly as a GID; otherwise the built-in encoding and its caches are used.
		/// This overload uses the caller's builder instead of asking the service provider for one.
		/// </summary>
		public IGlyph GetGlyf(IGlyphBuilder builder, int pCode, bool pCID = false, float pDesiredWidth = 0, bool pIsVertical = false)
		{
			if (pCID && !this.IsCIDFont && CharStringList != null)
			{
				return GetGlyfFromIndex(builder, pCode);
			}
			return GetGlyfHelper(builder, m_oEncodings, m_oGlyphHash, m_oWidthHash, pCode, pDesiredWidth);
		}

		public override IGlyph GetGlyf(int pCode, bool pCID = false, float pDesiredWidth = 0, bool pIsVertical = false)
		{
			IGlyphBuilder builder = m_oServiceProvider.GetGlyphBuilder();
			if (pCID && !this.IsCIDFont && CharStringList != null)
			{
				return GetGlyfFromIndex(builder, pCode);
			}
			return GetGlyfHelper(builder, m_oEncodings, m_oGlyphHash, m_oWidthHash, pCode, pDesiredWidth);
		}

		public override IGlyph GetGlyf(IEncoding pEncoding, int pCode, bool pCID = false, float pDesiredWidth = 0)
		{
			IGlyphBuilder builder = m_oServiceProvider.GetGlyphBuilder();
			if (pCID && !this.IsCIDFont && CharStringList != null)
			{
				return GetGlyfFromIndex(builder, pCode);
			}
			IType1Encoding pBaseEncoding = pEncoding as IType1Encoding;
			return GetGlyfHelper(builder, pBaseEncoding.Encodings, pBaseEncoding.GlyphHash, pBaseEncoding.WidthHash, pCode, pDesiredWidth);
		}

		/// <summary>
		/// Symbol fonts use their built-in encoding unchanged; others go through a 256-entry
		/// encoding of standard names, with caches keyed by the mapped code.
		/// </summary>
		public override IGlyph GetGlyfFromWindows(int pCode, bool pIsVertical = false)
		{
			IGlyph ret;
			lock (m_oSyncRoot)
			{
				if (this.IsSymbol)
				{
					// we don't need to do any more mapping on symbol fonts per section 5.5.5 of the pdf reference
					ret = GetGlyf(pCode);
				}
				else
				{
					// Creating the array lazily under the lock means it is built once, even with
					// concurrent callers.
					if (m_oEncodingsWindows == null)
					{
						m_oEncodingsWindows = new PSArray(256);
						for (int i = 0; i < 256; ++i)
						{
							m_oEncodingsWindows.Add(new PSName(CharCatalog.GetPdfCharName((byte)i)));
						}
					}

					// The mapped code both indexes m_oEncodingsWindows and keys the Windows
					// caches.
					int iPdfCode = CharCatalog.GetPdfCode(pCode);
					IGlyphBuilder builder = this.m_oServiceProvider.GetGlyphBuilder();
					ret = GetGlyfHelper(builder, m_oEncodingsWindows, m_oGlyphHashWindows, m_oWidthHashWindows, iPdfCode, 0);
				}
			}
			return ret;
		}

		/// <summary>
		/// A null encoding tells the BuildChar classes to treat pIndex as a GID rather than a
		/// character code; results go to the GID caches.
		/// </summary>
		public IGlyph GetGlyfFromIndex(IGlyphBuilder builder, int pIndex)
		{
			return GetGlyfHelper(builder, null, m_oGlyphHashGIDToGlyf, m_oWidthHashGIDToGlyf, pIndex, 0);
		}

		/// <summary>
		/// Core of every glyph lookup. It returns a cached glyph when the builder still accepts it;
		/// otherwise it builds the glyph with the charstring interpreter that matches the
		/// dictionary's CharStringType and stores both glyph and scaled width in the caches passed
		/// in. Types other than 1 and 2 return null and cache nothing.
		/// </summary>
		public IGlyph GetGlyfHelper(IGlyphBuilder builder, PSArray pEncodings, Dictionary<int, IGlyph> pGlyphHash, Dictionary<int, float> pWidthHash, int pCode, float pDesiredWidth)
		{
			IGlyph ret;
			lock (m_oSyncRoot)
			{
				// The dictionary is chosen from pCode through GetType1Dict, whichever cache set is
				// in use.
				Type1Dict cur = this.GetType1Dict(pCode);

				// if we can, avoid creating another IGlyph and just use the one we already have
				IGlyph pValue;
				// Validate lets the builder reject a glyph made by another builder, in which case
				// it is rebuilt and overwrites the cache entry.
				if (pGlyphHash.TryGetValue(pCode, out pValue) && builder.Validate(pValue))
				{
					ret = pValue;
				}
				else
				{
					bool bBuilderExists = false;
					ABuildChar cur_buildChar = null;

					// ahh, just make it thread safe
					lock (builder)
					{
						// CID fonts don't seem to initialize the builder even if you re-build the same glyph a second time.
						builder.Initialize();
						// The BuildChar object is constructed against the builder; its Width and
						// the builder's accumulated outline are read right afterwards.
						if (cur.CharStringType == 1)
						{
							bBuilderExists = true;
							cur_buildChar = new BuildCharType1(this, pEncodings, builder, pCode);
						}
						else if (cur.CharStringType == 2)
						{
							bBuilderExists = true;
							cur_buildChar = new BuildCharType2(this, pEncodings, builder, pCode);
						}

						if (bBuilderExists)
						{
							pValue = null;
							bool bCenterGlyph = false;
							// Charstring widths are in character space; FontMatrix[0] scales them,
							// so a width of 500 with a matrix value of 0.001 becomes 0.5.
							float fWidth = cur_buildChar.Width * cur.FontMatrix[0];
							float fHeight = 1;
							// Centering is flagged only for blended fonts when a desired width was
							// requested and the glyph has a nonzero width.
							if (pDesiredWidth != 0.0f && fWidth != 0.0f && m_oFont.ContainsKey("$Blend"))
							{
								bCenterGlyph = true;
							}

							// With fHeight at 1 this is the identity matrix.
							builder.Transform(fHeight, 0.0f, 0.0f, 1.0f, 0.0f, 0.0f);

							if (m_fForcedItalicAngle == 0)
							{
								pValue = builder.Build();
							}
							else
							{
								pValue = builder.Build(m_fForcedItalicAngle);
							}

							pValue.CenterGlyph = bCenterGlyph;

							// Width and glyph are stored under the same key so the width getters
							// find the width after calling GetGlyf.
							pGlyphHash[pCode] = pValue;

							pWidthHash[pCode] = fWidth;
							ret = pValue;
						}
						else
						{
							ret = null;
						}
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Converts from the 1000-unit glyph space: 500 becomes 0.5.
		/// </summary>
		public override float AdjustWidth(float pWidth)
		{
			return pWidth / 1000;
		}

		/// <summary>
		/// Runs entry pSubr of the Private dictionary's OtherSubrs array on the interpreter with
		/// the integer arguments wrapped as PSNumbers. Without an OtherSubrs array a null procedure
		/// is passed and the interpreter decides what happens.
		/// </summary>
		internal void CallOtherSubr(Type1Dict pType1Dict, int pSubr, bool pRun, params int[] pArgs)
		{
			PSArray pOtherSubrs = (PSArray)((pType1Dict.Private[KEY_OTHER_SUBRS]));
			PSObject pObj = null;
			if (pOtherSubrs != null) pObj = pOtherSubrs[pSubr];

			PSObject[] pPSArgs = new PSObject[pArgs.Length];
			for (int i = 0; i < pArgs.Length; ++i)
			{
				pPSArgs[i] = new PSNumber(pArgs[i]);
			}

			// The font dictionary of the chosen Type1Dict is handed over so the procedure runs
			// against the right font.
			m_oInterpreter.CallOtherSubr(pObj, pType1Dict.FontDict, pRun, pPSArgs);
		}

		/// <summary>
		/// Reads the result an OtherSubr left on the interpreter's operand stack; anything that is
		/// not a PSNumber yields 3.
		/// </summary>
		internal int Pop()
		{
			// default value required if OtherSubr throws an exception
			PSObject pObj = m_oInterpreter.Pop();
			int iRet = 3;
			if (pObj is PSNumber)
			{
				iRet = ((PSNumber)pObj).ValueInt;
			}

			return iRet;
		}

		/// <summary>
		/// Copies the decoded dictionary into fields. A font counts as CID-keyed only when
		/// Registry, Ordering and Supplement are all present.
		/// </summary>
		private void ParseDictionary()
		{
			if (m_oFont.ContainsKey(KEY_REGISTRY) && m_oFont.ContainsKey(KEY_ORDERING) && m_oFont.ContainsKey(KEY_SUPPLEMENT))
			{
				m_bIsCIDFont = true;
				m_oRegistry = (PSString)m_oFont[KEY_REGISTRY];
				m_oOrdering = (PSString)m_oFont[KEY_ORDERING];
				m_oSupplement = (PSNumber)m_oFont[KEY_SUPPLEMENT];
			}

			m_oEncodings = (PSArray)m_oFont[KEY_ENCODING];
			m_oCharStrings = (PSDictionary)m_oFont[KEY_CHARSTRINGS];
			m_oCharStringList = (PSArray)m_oFont[KEY_CHARSTRINGLIST];
			m_oFDSelectList = (PSArray)m_oFont[KEY_FDSELECTLIST];

			m_oCharSetCIDs = (PSArray)m_oFont[KEY_CHARSETCIDS];

			m_oGlobalSubrs = m_oFont[KEY_GLOBALSUBRS] as PSArray;

			// The base Type1Dict has no parent, and each FDArray entry uses it as a parent.
			m_oBaseDict = new Type1Dict(m_oFont, null);
			PSArray pFDArray = m_oFont[KEY_FDARRAY] as PSArray;
			if (pFDArray != null)
			{
				m_oFDArray = new List<Type1Dict>();
				for (int i = 0; i < pFDArray.Count; ++i)
				{
					// An entry that is not a dictionary is passed as null.
					m_oFDArray.Add(new Type1Dict(pFDArray[i] as PSDictionary, m_oBaseDict));
				}
			}

			// extract data from FontInfo dictionary

			PSDictionary pFontInfo = m_oFont[KEY_FONTINFO] as PSDictionary;
			PSNumber pUnderlinePosition = pFontInfo != null ? pFontInfo[KEY_UNDERLINEPOSITION] as PSNumber : null;
			if (pUnderlinePosition != null)
			{
				float fUnderlinePosition = pUnderlinePosition.ValueFloat;
				// this value is in character space and we need it to be glyph space
				m_fUnderlinePosition = m_oBaseDict.FontMatrix[3] * fUnderlinePosition;
			}
			else
			{
				// Without a FontInfo UnderlinePosition a fixed glyph-space default is used; with
				// one, -100 and a FontMatrix[3] of 0.001 give -0.1.
				m_fUnderlinePosition = -0.15f;
			}

			PSNumber pItalicAngle = pFontInfo != null ? pFontInfo[KEY_ITALICANGLE] as PSNumber : null;
			m_fItalicAngle = pItalicAngle != null ? pItalicAngle.ValueFloat : 0;

			// extract data from Private dictionary
			PSDictionary pPrivate = m_oFont[KEY_PRIVATE] as PSDictionary;
			PSArray pStdVW = (pPrivate != null) ? pPrivate[KEY_STDVW] as PSArray : null;
			// StdVW is used only when it is an array of exactly one number; any other shape leaves
			// 0.
			if (pStdVW != null && pStdVW.Count == 1)
			{
				m_fStdVW = (pStdVW[0] as PSNumber).ValueFloat;
			}
			else
			{
				m_fStdVW = 0;
			}
		}

		/// <summary>
		/// Order matters: the header must be consumed from the stream before the interpreter runs
		/// the rest of the font program, and the dictionary can only be read after the interpreter
		/// has decoded it.
		/// </summary>
		private void Parse()
		{
			this.ReadHeader();
			m_oInterpreter.Run(m_oPSReadStream, false);
			m_oFont = m_oInterpreter.LastDecodedFont;
			this.ParseDictionary();
		}

		/// <summary>
		/// Scans at most the first seven bytes for "%!" and returns the position of the '%'. "%!"
		/// at the start gives 0, and six bytes ahead of it give 6. Without it -1 is returned; on
		/// success the stream is left just after the '!'.
		/// </summary>
		public static int ReadHeader(Stream pStream)
		{
			int iRet = 0;

			int iChar = 0;
			int iNextChar = 0;
			bool bReuseChar = false;
			do
			{
				if (bReuseChar)
				{
					iChar = iNextChar;
					bReuseChar = false;
				}
				else
				{
					iChar = pStream.ReadByte();
				}
				// After a '%' the next byte is read ahead; if it is not '!', it is reused on the
				// next pass instead of being read again, so a "%%!" sequence is still found.
				if (iChar == '%')
				{
					iNextChar = pStream.ReadByte();
					if (iNextChar == '!')
					{
						return iRet;
					}
					else
					{
						bReuseChar = true;
					}
				}
				// iRet counts the bytes consumed before the current one, so it equals the position
				// of the '%' that starts "%!".
				++iRet;
			} while (iRet <= 6);
			iRet = -1;

			return iRet;
		}

		/// <summary>
		/// Parses the header line. For "FontType1-1.0: Foo 001.001" it sets the spec version to
		/// 1.0, the font name to "Foo" and the version to "001.001". Only offsets 0 and 6 for "%!"
		/// are accepted.
		/// </summary>
		private void ReadHeader()
		{
			int iHeaderStart = ReadHeader(m_oPSReadStream.Stream);

			// An offset of 6 is recorded on the interpreter as a six-byte header ahead of the
			// program text; any other nonzero result, including -1, throws.
			if (iHeaderStart != 0)
			{
				if (iHeaderStart == 6)
				{
					m_oInterpreter.Uses6ByteHeader = true;
				}
				else
				{
					throw new Exception(Errors.INVALID_EXCEPTION_TEXT);
				}
			}

			// read next line
			string sLine = m_oPSReadStream.ReadLine();
			int iLinePos = 0;
			// The line must start with one of the two tags; a line shorter than HEADER_TAG_1 makes
			// Substring throw before the second tag is tried.
			if (sLine.Substring(iLinePos, HEADER_TAG_1.Length).Equals(HEADER_TAG_1))
			{
				iLinePos += HEADER_TAG_1.Length;
			}
			else if (sLine.Substring(iLinePos, HEADER_TAG_2.Length).Equals(HEADER_TAG_2))
			{
				iLinePos += HEADER_TAG_2.Length;
			}
			else
			{
				throw new Exception(Errors.INVALID_EXCEPTION_TEXT);
			}

			// read the language level
			string sLevel = "";
			// Everything up to the first colon is parsed as the level with the interpreter's
			// number format; without a colon the version stays 0.
			while (m_fSpecVersion == 0 && iLinePos < sLine.Length)
			{
				char ch = sLine[iLinePos];
				++iLinePos;
				if (ch == ':')
				{
					m_fSpecVersion = float.Parse(sLevel, PSInterpreter.NFI);
					break;
				}
				else
				{
					sLevel += ch;
				}
			}
			// Skips the character after the colon, expected to be a space.
			++iLinePos;

			// read the font name
			m_sFontName = "";
			// The font name runs up to the next space.
			while (iLinePos < sLine.Length)
			{
				char ch = sLine[iLinePos];
				++iLinePos;
				if (ch == ' ') break;
				else m_sFontName += ch;
			}

			// read the version string
			m_sFontVersion = "";
			// The rest of the line, trimmed, is the font version.
			while (iLinePos < sLine.Length)
			{
				char ch = sLine[iLinePos];
				++iLinePos;
				m_sFontVersion += ch;
			}
			m_sFontVersion = m_sFontVersion.Trim();
		}

		/// <summary>
		/// The base stream is closed here as well as in Close. Glyphs in the main and Windows caches
		/// are disposed, not those in the GID cache.
		/// </summary>
		public override void Dispose()
		{
			if (m_oBaseStream != null)
			{
				m_oServiceProvider.CloseStream(m_oBaseStream);
			}
			if (m_oBaseDict != null)
			{
				m_oBaseDict.Dispose();
			}

			if (m_oFDArray != null)
			{
				foreach (Type1Dict pType1Dict in m_oFDArray)
				{
					pType1Dict.Dispose();
				}
			}
			foreach (int iCode in m_oGlyphHash.Keys)
			{
				IGlyph pGlyph = m_oGlyphHash[iCode];
				pGlyph.Dispose();
				pGlyph = null;
			}
			foreach (IGlyph pGlyph in m_oGlyphHashWindows.Values)
			{
				pGlyph.Dispose();
			}
			base.Dispose();
		}

		#region CFF methods
		/// <summary>
		/// Returns the flattened body of a local or global subroutine for inlining. Local
		/// subroutines come from the Private Subrs of the FD chosen by GID. A missing array or an
		/// index out of range returns an empty string, and a null entry returns null, which the
		/// caller skips.
		/// </summary>
		private string GetFlattenSubr(int pGID, int pSubrIndex, bool pGlobal, bool pIsCharType2, ref int pHintCount, Stack<double> stack)
		{
			Type1Dict Type1Dict = GetType1DictFromGID(pGID);

			var pArr = (PSArray)null;
			if (pGlobal)
			{
				pArr = this.GlobalSubrs;
			}
			else
			{
				var pPrivate = Type1Dict.Private;
				if (pPrivate == null)
				{
					return string.Empty;
				}
				else
				{
					pArr = (PSArray)pPrivate[KEY_SUBRS];
				}
			}
			if (pArr == null) return string.Empty;

			var iSubrIndex = pSubrIndex;
			// Type 2 subroutine numbers are biased by the array size: under 1240 entries the bias
			// is 107, under 33900 it is 1131, otherwise 32768. With 10 subroutines, operand -107
			// selects entry 0.
			if (pIsCharType2)
			{
				var iArrLength = pArr.Count;
				if (iArrLength < 1240)
				{
					iSubrIndex = pSubrIndex + 107;
				}
				else if (iArrLength < 33900)
				{
					iSubrIndex = pSubrIndex + 1131;
				}
				else
				{
					iSubrIndex = pSubrIndex + 32768;
				}
			}

			// now, find it in the current dictionary
			if (iSubrIndex >= 0 && iSubrIndex < pArr.Count)
			{
				var pData = (PSString)pArr[iSubrIndex];
				if (pData == null) return null;

				// When charstrings are marked for decryption and LenIV is zero or more, the
				// subroutine contributes nothing.
				if (m_bDecryptCharStrings && Type1Dict.LenIV >= 0) return string.Empty;

				// Nesting beyond MAX_SUBR_DEPTH levels drops the call, which stops subroutines
				// that call each other in a cycle from recursing without end.
				if (s_iSubrDepth >= MAX_SUBR_DEPTH) return string.Empty;

				// The depth counter is thread-static, and the finally block restores it even when
				// flattening throws.
				++s_iSubrDepth;
				try
				{
					if (pIsCharType2)
					{
						return this.FlattenCharStringSubrs(pGID, pData.Decoded, true, ref pHintCount, stack);
					}
					else
					{
						return this.FlattenCharStringSubrs(pGID, pData.Decoded, false, ref pHintCount, stack);
					}
				}
				finally
				{
					--s_iSubrDepth;
				}
			}

			return string.Empty;
		}


		/// <summary>
		/// Walks a charstring one byte per char, copying it into the output while mirroring its
		/// numeric operands on a shared stack. Subroutine calls are replaced by the flattened
		/// subroutine body, and return operators are removed. Stem operators are counted so
		/// hintmask and cntrmask know how many mask bytes follow. The stack and hint count are
		/// shared across nested calls, so subroutines see the operands and stems of their caller.
		/// </summary>
		private string FlattenCharStringSubrs(int pGID, string pCharString, bool pIsCharType2, ref int pHintCount, Stack<double> stack)
		{
			// Byte length of the last operand written, so a call can remove the subroutine
			// number's bytes along with the operator.
			int iPrevOperands = 0;
			var sb = new StringBuilder();
			for (int i = 0; i < pCharString.Length; ++i)
			{
				var ch = pCharString[i];
				byte bCh = (byte)ch;
				// One-byte operands: 139 means 0, 32 means -107 and 246 means 107.
				if (32 <= bCh && bCh <= 246)
				{
					var value = bCh - 139;
					stack.Push(value);
					sb.Append(ch);

					iPrevOperands = 1;
				}
				else if (bCh >= 247 && bCh <= 250)
				{
					// A truncated operand at the end of the charstring stops the walk.
					if (i + 1 >= pCharString.Length) break;
					var bCh2 = (byte)pCharString[++i];
					// 247 followed by 0 gives 108; 250 followed by 255 gives 1131.
					var value = ((bCh - 247) * 256) + bCh2 + 108;
					stack.Push(value);
					sb.Append(ch);
					sb.Append((char)bCh2);
					iPrevOperands = 2;
				}
				else if (bCh >= 251 && bCh <= 254)
				{
					if (i + 1 >= pCharString.Length) break;
					var bCh2 = (byte)pCharString[++i];
					// 251 followed by 0 gives -108; 254 followed by 255 gives -1131.
					var value = -((bCh - 251) * 256) - bCh2 - 108;
					stack.Push(value);
					sb.Append(ch);
					sb.Append((char)bCh2);
					iPrevOperands = 2;
				}
				else if (bCh == 0xff)
				{
					if (i + 4 >= pCharString.Length) break;
					var bCh2 = pCharString[++i];
					var bCh3 = pCharString[++i];
					var bCh4 = pCharString[++i];
					var bCh5 = pCharString[++i];
					sb.Append(ch);
					sb.Append((char)bCh2);
					sb.Append((char)bCh3);
					sb.Append((char)bCh4);
					sb.Append((char)bCh5);
					iPrevOperands = 5;

					if (pIsCharType2)
					{
						short iInteger = 0;
						ushort iFraction = 0;
						iInteger += (short)(bCh2 << 8);
						iInteger += (short)bCh3;
						iFraction += (ushort)(bCh4 << 8);
						iFraction += (ushort)bCh5;
						// The integer part is signed and the fraction is divided by 65536;
						// 0x0001,0x8000 gives 1.5.
						var value = iInteger + (iFraction / 65536.0);
						stack.Push(value);
					}
					else
					{
						// Type 1 charstrings use these four bytes as a big-endian 32-bit integer.
						var value = 0;
						value += bCh2 << 24;
						value += bCh3 << 16;
						value += bCh4 << 8;
						value += bCh5;
						stack.Push(value);
					}
				}
				else if (bCh == 28)
				{
					// A shortint: two bytes forming a signed 16-bit value, so 0xFF 0xFE gives -2.
					if (i + 2 >= pCharString.Length) break;
					short value = 0;
					var bCh2 = pCharString[++i];
					var bCh3 = pCharString[++i];
					value += (short)(bCh2 << 8);
					value += (short)bCh3;
					stack.Push(value);
					sb.Append(ch);
					sb.Append((char)bCh2);
					sb.Append((char)bCh3);
					iPrevOperands = 3;
				}
				else
				{
					// process command
					sb.Append(ch);
					var sSubrString = "";
					switch ((byte)ch)
					{
						// callsubr and callgsubr
						case 10:
							// The operator and the number operand just before it are removed; for
							// "139 10", a call to subroutine 0, both bytes go.
							sb.Remove(sb.Length - 1 - iPrevOperands, iPrevOperands + 1);
							if (stack.Count == 0) break;
							sSubrString = this.GetFlattenSubr(pGID, (int)stack.Pop(), false, true, ref pHintCount, stack);
							if (sSubrString != null) sb.Append(sSubrString);
							break;
						case 29:
							sb.Remove(sb.Length - 1 - iPrevOperands, iPrevOperands + 1);
							if (stack.Count == 0) break;
							sSubrString = this.GetFlattenSubr(pGID, (int)stack.Pop(), true, true, ref pHintCount, stack);
							if (sSubrString != null) sb.Append(sSubrString);
							break;
						// Return is dropped because the subroutine body is spliced in directly.
						case 11:
							sb.Remove(sb.Length - 1, 1);
							break;
						// hints
						case HSTEM:
							// An odd count means an extra leading value is present; one value is
							// discarded so the rest pair up, and each pair is one stem.
							if (stack.Count % 2 != 0) stack.Pop();
							stack.Pop();
							stack.Pop();
							++pHintCount;
							while (stack.Count > 0)
							{
								stack.Pop();
								stack.Pop();
								++pHintCount;
							}
							break;
						case VSTEM:
							if (stack.Count % 2 != 0) stack.Pop();
							stack.Pop();
							stack.Pop();
							++pHintCount;
							while (stack.Count > 0)
							{
								stack.Pop();
								stack.Pop();
								++pHintCount;
							}
							break;
						case HSTEMHM:
							if (stack.Count % 2 != 0) stack.Pop();
							stack.Pop();
							stack.Pop();
							++pHintCount;
							while (stack.Count > 0)
							{
								stack.Pop();
								stack.Pop();
								++pHintCount;
							}
							// Counts one stem per pair. The HINTMASK/CNTRMASK byte count depends
							// on this total.
							break;
						case VSTEMHM:
							if (stack.Count % 2 != 0) stack.Pop();
							stack.Pop();
							stack.Pop();
							++pHintCount;
							while (stack.Count > 0)
							{
								stack.Pop();
								stack.Pop();
								++pHintCount;
							}
							break;
						// Pairs still on the stack before hintmask are implicit vstem hints and
						// are counted first, because the mask length depends on the total.
						case HINTMASK:
							if (stack.Count % 2 != 0) stack.Pop();
							while (stack.Count > 0)
							{
								stack.Pop();
								stack.Pop();
								++pHintCount;
							}
							// The mask takes one bit per stem, rounded up to whole bytes: 10 stems
							// need (10+7)/8 = 2 bytes, which are copied unchanged.
							for (int j = 0, iMask = (pHintCount + 7) / 8; j < iMask && i + 1 < pCharString.Length; ++j)
							{
								char tempChar = pCharString[++i];
								sb.Append(tempChar);
							}
							break;
						case CNTRMASK:
							if (stack.Count % 2 != 0) stack.Pop();
							while (stack.Count > 0)
							{
								stack.Pop();
								stack.Pop();
								++pHintCount;
							}
							for (int j = 0, iMask = (pHintCount + 7) / 8; j < iMask && i + 1 < pCharString.Length; ++j)
							{
								char tempChar = pCharString[++i];
								sb.Append(tempChar);
							}
							break;
						// two-byte commands
						case 12:
							// Escape operators take a second byte. Not replaces the top of the
							// stack with 1 when it is zero and 0 otherwise, dotsection leaves the
							// stack alone, and any other escape consumes all operands.
							if (i + 1 >= pCharString.Length) break;
							byte bCh2 = (byte)pCharString[++i];
							sb.Append((char)bCh2);
							if (bCh2 == NOT12)
							{
								float fIsZero = (float)stack.Pop();
								if (fIsZero != 0.0f)
								{
									stack.Push(0);
								}
								else
								{
									stack.Push(1);
								}
							}
							else if (bCh2 != DOTSECTION12)
							{
								stack.Clear();
							}
							break;
						default:
							// Any other operator consumes its operands, so the stack is emptied.
							stack.Clear();
							break;
					}
				}
			}

			var s = sb.ToString();
			return s;
		}

		/// <summary>
		/// Entry point for one glyph: each charstring starts with a hint count of 0 and an empty
		/// stack.
		/// </summary>
		private string FlattenCharStringSubrs(int pGID, string pCharString, bool pIsCharType2)
		{
			int iHintCount = 0;
			Stack<double> stack = new Stack<double>();
			return this.FlattenCharStringSubrs(pGID, pCharString, pIsCharType2, ref iHintCount, stack);
		}

		/// <summary>
		/// Maps dictionary keys to CFF DICT operator codes. Two-byte operators are 12 × 256 plus
		/// the second byte, so ItalicAngle's 3074 is written as 12, 2; unknown keys give -1.
		/// </summary>
		private static int GetOperatorValue(string pOperator)
		{
			switch (pOperator)
			{
				case "version":
					return 0;
				case "Notice":
					return 1;
				case KEY_FULLNAME:
					return 2;
				case FONT_CACHE_FAMILYNAME:
					return 3;
				case "Weight":
					return 4;
				case KEY_FONTBBOX:
					return 5;
				case "BlueValues":
					return 6;
				case "OtherBlues":
					return 7;
				case "FamilyBlues":
					return 8;
				case "FamilyOtherBlues":
					return 9;
				case "StdHW":
					return 10;
				case KEY_STDVW:
					return 11;
				case KEY_UNIQUEID:
					return 13;
				case "XUID":
					return 14;
				case "charset":
					return 15;
				case KEY_ENCODING:
					return 16;
				case KEY_CHARSTRINGS:
					return 17;
				case KEY_PRIVATE:
					return 18;
				case KEY_SUBRS:
					return 19;
				case KEY_DEFAULTWIDTHX:
					return 20;
				case KEY_NOMINALWIDTHX:
					return 21;
				case "Copyright":
					return 3072;
				case "isFixedPitch":
					return 3073;
				case KEY_ITALICANGLE:
					return 3074;
				case KEY_UNDERLINEPOSITION:
					return 3075;
				case "UnderlineThickness":
					return 3076;
				case KEY_PAINTTYPE:
					return 3077;
				case KEY_CHARSTRINGTYPE:
					return 3078;
				case KEY_FONTMATRIX:
					return 3079;
				case KEY_STROKEWIDTH:
					return 3080;
				case "BlueScale":
					return 3081;
				case "BlueShift":
					return 3082;
				case "BlueFuzz":
					return 3083;
				case "StemSnapH":
					return 3084;
				case "StemSnapV":
					return 3085;
				case "ForceBold":
					return 3086;
				case "LanguageGroup":
					return 3089;
				case "ExpansionFactor":
					return 3090;
				case "InitialRandomSeed":
					return 3091;
				case "SyntheticBase":
					return 3092;
				case "PostScript":
					return 3093;
				case KEY_BASEFONTNAME:
					return 3094;
				case "BaseFontBlend":
					return 3095;
				case KEY_REGISTRY:
					return 3102;
				case "CIDFontVersion":
					return 3103;
				case "CIDFontRevision":
					return 3104;
				case "CIDFontType":
					return 3105;
				case "CIDCount":
					return 3106;
				case "UIDBase":
					return 3107;
				case KEY_FDARRAY:
					return 3108;
				case KEY_FDSELECT:
					return 3109;
				case KEY_FONTNAME:
					return 3110;
				default:
					return -1;
			}
		}

		/// <summary>
		/// Builds a CFF INDEX from byte arrays: a 2-byte big-endian count, the offset size, count +
		/// 1 offsets starting at 1, then the concatenated data. For items "ab" and "c" this is 0 2,
		/// 1, 1 3 4, then the three data bytes. An empty list gives count 0, offset size 1 and one
		/// offset of 1.
		/// </summary>
		private List<byte> SaveCFFIndex(List<List<Byte>> pObjectData)
		{
			int iCount = pObjectData.Count;
			var final_data = new List<byte>();
			var content = new List<byte>();
			var offsets = new List<long>();
			offsets.Add(1);
			foreach (var object_data in pObjectData)
			{
				foreach (var data in object_data)
				{
					content.Add(data);
				}
				offsets.Add(offsets[offsets.Count - 1] + object_data.Count);
			}
			byte offsetSize = 0;
			// The last offset is the content length + 1, so content under 255 bytes still fits
			// offsets of one byte.
			if (content.Count < 255)
			{
				offsetSize = 1;
			}
			else if (content.Count <= 65535)
			{
				offsetSize = 2;
			}
			else if (content.Count <= 16777215)
			{
				offsetSize = 3;
			}
			else
			{
				offsetSize = 4;
			}

			// The count occupies two bytes, so only its low 16 bits are written.
			final_data.Add((byte)(iCount >> 8));
			final_data.Add((byte)(iCount));
			final_data.Add(offsetSize);
			foreach (var offset in offsets)
			{
				if (offsetSize == 1)
				{
					final_data.Add((byte)(offset));
				}
				else if (offsetSize == 2)
				{
					final_data.Add((byte)(offset >> 8));
					final_data.Add((byte)(offset));
				}
				else if (offsetSize == 3)
				{
					final_data.Add((byte)(offset >> 16));
					final_data.Add((byte)(offset >> 8));
					final_data.Add((byte)(offset));
				}
				else if (offsetSize == 4)
				{
					final_data.Add((byte)(offset >> 24));
					final_data.Add((byte)(offset >> 16));
					final_data.Add((byte)(offset >> 8));
					final_data.Add((byte)(offset));
				}
			}
			final_data.AddRange(content);

			return final_data;
		}

		/// <summary>
		/// Same INDEX layout for strings whose chars each hold one byte value, such as flattened
		/// charstrings and the string table.
		/// </summary>
		private List<byte> SaveCFFIndex(List<String> pObjectData)
		{
			int iCount = pObjectData.Count;
			var final_data = new List<byte>();
			var content = new List<byte>();
			var offsets = new List<long>();
			offsets.Add(1);
			foreach (var object_data in pObjectData)
			{
				foreach (var data in object_data)
				{
					// Only the low 8 bits of each char are kept.
					byte maskedBytes = (byte)data;
					content.Add(maskedBytes);
				}
				offsets.Add(offsets[offsets.Count - 1] + object_data.Length);
			}
			byte offsetSize = 0;
			if (content.Count < 255)
			{
				offsetSize = 1;
			}
			else if (content.Count <= 65535)
			{
				offsetSize = 2;
			}
			else if (content.Count <= 16777215)
			{
				offsetSize = 3;
			}
			else
			{
				offsetSize = 4;
			}

			final_data.Add((byte)(iCount >> 8));
			final_data.Add((byte)(iCount));
			final_data.Add(offsetSize);
			foreach (var offset in offsets)
			{
				if (offsetSize == 1)
				{
					final_data.Add((byte)(offset));
				}
				else if (offsetSize == 2)
				{
					final_data.Add((byte)(offset >> 8));
					final_data.Add((byte)(offset));
				}
				else if (offsetSize == 3)
				{
					final_data.Add((byte)(offset >> 16));
					final_data.Add((byte)(offset >> 8));
					final_data.Add((byte)(offset));
				}
				else if (offsetSize == 4)
				{
					final_data.Add((byte)(offset >> 24));
					final_data.Add((byte)(offset >> 16));
					final_data.Add((byte)(offset >> 8));
					final_data.Add((byte)(offset));
				}
			}
			final_data.AddRange(content);
			return final_data;
		}

		/// <summary>
		/// Encodes an integer in the shortest CFF DICT form: one byte for -107..107, two bytes for
		/// up to ±1131, three bytes after 28 for 16-bit values, and five bytes after 29 otherwise.
		/// </summary>
		public byte[] EncodeCFFInteger(int pInteger)
		{
			byte[] final_array = null;
			if (pInteger >= -107 && pInteger <= 107)
			{
				final_array = new byte[1];
				// -107 becomes 32, 0 becomes 139 and 107 becomes 246.
				final_array[0] = (byte)(pInteger + 139);
			}
			else if (pInteger >= 108 && pInteger <= 1131)
			{
				final_array = new byte[2];
				// The first byte selects a block of 256 values starting at 108: 200 gives 247, 92,
				// and 500 gives 248, 136.
				if (pInteger >= 108 && pInteger <= 363)
				{
					final_array[0] = 247;
					final_array[1] = (byte)(pInteger - 108);
				}
				else if (pInteger >= 364 && pInteger <= 619)
				{
					final_array[0] = 248;
					final_array[1] = (byte)(pInteger - 256 - 108);
				}
				else if (pInteger >= 620 && pInteger <= 875)
				{
					final_array[0] = 249;
					final_array[1] = (byte)(pInteger - 512 - 108);
				}
				else
				{
					final_array[0] = 250;
					final_array[1] = (byte)(pInteger - 768 - 108);
				}
			}
			else if (pInteger <= -108 && pInteger >= -1131)
			{
				final_array = new byte[2];
				if (pInteger >= -363 && pInteger <= -108)
				{
					final_array[0] = 251;
					// Mirror image for negatives: -200 gives 251, 92.
					final_array[1] = (byte)(-1 * (pInteger + 108));
				}
				else if (pInteger >= -619 && pInteger <= -364)
				{
					final_array[0] = 252;
					final_array[1] = (byte)(-1 * (pInteger + 256 + 108));
				}
				else if (pInteger >= -875 && pInteger <= -620)
				{
					final_array[0] = 253;
					final_array[1] = (byte)(-1 * (pInteger + 512 + 108));
				}
				else
				{
					final_array[0] = 254;
					final_array[1] = (byte)(-1 * (pInteger + 768 + 108));
				}
			}
			else if (pInteger >= -32768 && pInteger <= 32767)
			{
				// 1000 gives 28, 0x03, 0xE8.
				final_array = new byte[3];
				final_array[0] = 28;
				final_array[1] = (byte)(pInteger >> 8);
				final_array[2] = (byte)pInteger;
			}
			else
			{
				final_array = new byte[5];
				final_array[0] = 29;
				final_array[1] = (byte)(pInteger >> 24);
				final_array[2] = (byte)(pInteger >> 16);
				final_array[3] = (byte)(pInteger >> 8);
				final_array[4] = (byte)pInteger;

			}
			return final_array;
		}

		/// <summary>
		/// Writes a CFF real: 30 followed by nibbles for the invariant-culture text of the number,
		/// two per byte, ending with the 0xf terminator. The constants are reused as nibble values:
		/// 10 for the point, 11 for E and 12 for E-, with 0xe for minus. For 1.5 the result is 30,
		/// 0x1a, 0x5f.
		/// </summary>
		public byte[] EncodeCFFRealNumber(double pReal)
		{
			byte bTempValue = 0;
			List<byte> final_data = new List<byte>();
			// The invariant culture guarantees '.' as the decimal point whatever the current
			// culture.
			string pString = Convert.ToString(pReal, CultureInfo.InvariantCulture);
			final_data.Add(30);
			int iCounter = -1;
			int iNibbles = 0;
			while (++iCounter < pString.Length)
			{
				if (pString[iCounter] >= '0' && pString[iCounter] <= '9')
				{
					bTempValue = (byte)(bTempValue | (byte)Char.GetNumericValue(pString[iCounter]));
				}
				else if (pString[iCounter] == '.')
				{
					bTempValue = (byte)(bTempValue | CALLSUBR);
				}
				else if (pString[iCounter] == 'E')
				{
					if (iCounter + 1 < pString.Length && pString[iCounter + 1] == '-')
					{
						bTempValue = (byte)(bTempValue | SECONDBYTE);
						++iCounter;
					}
					else
					{
						bTempValue = (byte)(bTempValue | RETURN);
					}
				}
				else if (pString[iCounter] == '-')
				{
					bTempValue = (byte)(bTempValue | 0xE);
				}
				else
				{
					// Any other character, such as the '+' in "1E+20", yields 30 followed by 15.
					return new byte[] { 30, 15 };
				}
				// An even nibble is moved to the high half and waits; an odd one completes the
				// byte, which is written out.
				if (iNibbles++ % 2 == 0)
				{
					bTempValue <<= 4;
				}
				else
				{
					final_data.Add((byte)bTempValue);
					bTempValue = 0;
				}
			}

			// With an even count every byte is complete, so a whole 0xff byte ends the number;
			// with an odd count the terminator fills the low half of the pending byte.
			if (iNibbles % 2 == 0)
			{
				final_data.Add((byte)(0xff));
			}
			else
			{
				final_data.Add((byte)(bTempValue | 15));
			}

			return final_data.ToArray();
		}

		/// <summary>
		/// Encodes one Top DICT entry as operands followed by the operator, or returns null for an
		/// absent or unsupported key. String values become SIDs added to pStringIndexList, which
		/// later becomes the String INDEX. Offset entries get a five-byte placeholder and set
		/// pOffset so the caller can record where to backpatch.
		/// </summary>
		private List<byte> EncodeTopDictEntry(PSDictionary pDict, string pOperator, List<string> pStringIndexList, out bool pOffset)
		{
			pOffset = false;
			if (!pDict.ContainsKey(pOperator)) return null;
			int iOperatorValue = -1;
			var final_data = new List<byte>();
			byte[] temp_array = null;
			switch (pOperator)
			{
				// sid fields
				case "version":
				case "Notice":
				case "Weight":
				case "Copyright":
				case KEY_FULLNAME:
				case KEY_FONTNAME:
				case FONT_CACHE_FAMILYNAME:
				case "PostScript":
				case KEY_BASEFONTNAME:
					var pStr = (PSString)(pDict[pOperator] as PSString);
					string sStr = (pStr != null) ? pStr.Decoded : ((PSName)pDict[pOperator]).Name;
					// every sid gets encoded as a nonstandard index where the first standard index is 391 (since 391 exist in the standard stringlist)
					if (pStringIndexList.Contains(sStr))
					{
						final_data.AddRange(this.EncodeCFFInteger(CFFStringIndex.NSTDSTRINGS + (pStringIndexList.IndexOf(sStr))));
					}
					else
					{
						// A new string is appended and gets the next SID; repeated strings reuse
						// the SID of their first occurrence, so the first new string gets
						// NSTDSTRINGS + 0.
						pStringIndexList.Add(sStr);
						final_data.AddRange(this.EncodeCFFInteger(CFFStringIndex.NSTDSTRINGS + pStringIndexList.Count - 1));
					}
					break;
				case "UIDBase":
				case KEY_PAINTTYPE:
				case KEY_UNIQUEID:
				case "CIDCount":
				case KEY_ITALICANGLE:
				case KEY_STROKEWIDTH:
				case "CIDFontType":
				case KEY_UNDERLINEPOSITION:
				case "UnderlineThickness":
				case KEY_CHARSTRINGTYPE:
				case "CIDFontVersion":
				case "SyntheticBase":
				case "CIDFontRevision":
					var pNum = (PSNumber)(pDict[pOperator] as PSNumber);
					if (pNum.IsInteger)
					{
						final_data.AddRange(this.EncodeCFFInteger(pNum.ValueInt));
					}
					else
					{
						final_data.AddRange(this.EncodeCFFRealNumber(pNum.ValueDouble));
					}
					break;
				case "charset":
				case KEY_FDARRAY:
				case KEY_FDSELECT:
				case KEY_CHARSTRINGS:
				case KEY_SUBRS:
					// The placeholder is 29 followed by four zero bytes; keeping the width fixed
					// lets FillOffset patch in the real offset later without moving any bytes.
					pOffset = true;
					this.FillOffset(final_data, final_data.Count, 0);
					break;
				case "isFixedPitch":
					var pBool = (PSBool)(pDict[pOperator] as PSBool);
					if (pBool.Value)
					{
						final_data.AddRange(this.EncodeCFFInteger(1));
					}
					else
					{
						final_data.AddRange(this.EncodeCFFInteger(0));
					}
					break;
				// font bbox, font matrix, or xuid
				case KEY_FONTBBOX:
				case KEY_FONTMATRIX:
				case "XUID":
					// Elements that are not numbers are skipped silently.
					var pArr = (PSArray)(pDict[pOperator] as PSArray);
					for (int iPos = 0; iPos < pArr.Count; ++iPos)
					{
						if ((pArr[iPos]) is PSNumber)
						{
							var pNum2 = (PSNumber)pArr[iPos];
							if (pNum2.IsInteger)
							{
								final_data.AddRange(this.EncodeCFFInteger(pNum2.ValueInt));
							}
							else
							{
								final_data.AddRange(this.EncodeCFFRealNumber(pNum2.ValueDouble));
							}
						}
					}
					break;
				case "BaseFontBlend":
					// these are deltas of neighboring values
					var pArr2 = (PSArray)(pDict[pOperator] as PSArray);
					var pValue = (PSNumber)(pArr2[0]);
					if (pValue.IsInteger)
					{
						final_data.AddRange(this.EncodeCFFInteger(pValue.ValueInt));
					}
					else
					{
						final_data.AddRange(this.EncodeCFFRealNumber(pValue.ValueDouble));
					}
					// For [100, 150, 175] the written operands are 100, 50 and 25, each relative
					// to the previous element.
					for (int iIndex = 1; iIndex < pArr2.Count; ++iIndex)
					{
						double fValue = ((PSNumber)pArr2[iIndex]).ValueDouble - pValue.ValueDouble;
						if (fValue % 1 == 0) // the delta is an integer
						{
							final_data.AddRange(this.EncodeCFFInteger((int)fValue));
						}
						else
						{
							final_data.AddRange(this.EncodeCFFRealNumber(fValue));
						}
						pValue = (PSNumber)pArr2[iIndex];
					}
					break;
				// The ROS operator takes three operands: the Registry SID, the Ordering SID and
				// the Supplement number.
				case KEY_REGISTRY:
					var pNum3 = (PSString)(pDict[KEY_REGISTRY] as PSString);
					var pNum4 = (PSString)(pDict[KEY_ORDERING] as PSString);
					var pNum5 = (PSNumber)(pDict[KEY_SUPPLEMENT] as PSNumber);
					if (pStringIndexList.Contains(pNum3.Decoded))
					{
						final_data.AddRange(this.EncodeCFFInteger(CFFStringIndex.NSTDSTRINGS + pStringIndexList.IndexOf(pNum3.Decoded)));
					}
					else
					{
						pStringIndexList.Add(pNum3.Decoded);
						final_data.AddRange(this.EncodeCFFInteger(CFFStringIndex.NSTDSTRINGS + pStringIndexList.Count - 1));
					}
					if (pStringIndexList.Contains(pNum4.Decoded))
					{
						final_data.AddRange(this.EncodeCFFInteger(CFFStringIndex.NSTDSTRINGS + pStringIndexList.IndexOf(pNum4.Decoded)));
					}
					else
					{
						pStringIndexList.Add(pNum4.Decoded);
						final_data.AddRange(this.EncodeCFFInteger(CFFStringIndex.NSTDSTRINGS + pStringIndexList.Count - 1));
					}
					if (pNum5.IsInteger)
					{
						final_data.AddRange(this.EncodeCFFInteger(pNum5.ValueInt));
					}
					else
					{
						final_data.AddRange(this.EncodeCFFRealNumber(pNum5.ValueDouble));
					}
					break;
				default:
					return null;
			}
			// On a little-endian platform element 0 is the low byte; a zero high byte means a
			// one-byte operator, otherwise 12 is written first and then the second byte.
			iOperatorValue = GetOperatorValue(pOperator);
			temp_array = BitConverter.GetBytes((short)iOperatorValue);
			if (temp_array[1] == 0)
			{
				final_data.Add(temp_array[0]);
			}
			else
			{
				final_data.Add(temp_array[1]);
				final_data.Add(temp_array[0]);
			}

			return final_data;
		}

		/// <summary>
		/// Encodes one Private DICT entry the same way as the Top DICT entries. Keys such as Subrs
		/// are not listed and return null, which fits flattened charstrings that no longer call
		/// subroutines.
		/// </summary>
		private List<byte> EncodePrivateDictEntry(PSDictionary pDict, string pOperator, out bool pHasSubrs)
		{
			pHasSubrs = false;
			if (!pDict.ContainsKey(pOperator)) return null;
			int iOperatorValue = -1;
			var final_data = new List<byte>();
			byte[] temp_array = null;
			switch (pOperator)
			{
				case "BlueScale":
				case "BlueShift":
				case "BlueFuzz":
				case "StdHW":
				case KEY_STDVW:
				case "LanguageGroup":
				case KEY_DEFAULTWIDTHX:
				case KEY_NOMINALWIDTHX:
				case "ExpansionFactor":
				case "InitialRandomSeed":
					var pNum = (PSNumber)(pDict[pOperator] as PSNumber);
					// Values such as StdVW are stored as one-element arrays; the first element is
					// used.
					if (pNum == null && pDict[pOperator] is PSArray)
					{
						pNum = ((PSArray)pDict[pOperator])[0] as PSNumber;
					}
					if (pNum.IsInteger)
					{
						final_data.AddRange(this.EncodeCFFInteger(pNum.ValueInt));
					}
					else
					{
						final_data.AddRange(this.EncodeCFFRealNumber(pNum.ValueDouble));
					}
					break;
				case "ForceBold":
					var pBool = (PSBool)(pDict[pOperator] as PSBool);
					if (pBool.Value)
					{
						final_data.AddRange(this.EncodeCFFInteger(1));
					}
					else
					{
						final_data.AddRange(this.EncodeCFFInteger(0));
					}
					break;
				case "StemSnapH":
				case "StemSnapV":
				case "BlueValues":
				case "OtherBlues":
				case "FamilyBlues":
				case "FamilyOtherBlues":
					var pArr = (PSArray)(pDict[pOperator] as PSArray);
					// Blue zones and stem snaps are written as deltas: the first value absolute,
					// each later one relative to its predecessor.
					var pValue = (PSNumber)pArr[0];
					if (pValue.IsInteger)
					{
						final_data.AddRange(this.EncodeCFFInteger(pValue.ValueInt));
					}
					else
					{
						final_data.AddRange(this.EncodeCFFRealNumber(pValue.ValueDouble));
					}
					// inc by 1 because the first one is unencoded
					for (int iPos = 1; iPos < pArr.Count; ++iPos)
					{
						double fValue = ((PSNumber)pArr[iPos]).ValueDouble - pValue.ValueDouble;
						if (fValue % 1 == 0) // the delta is an integer
						{
							final_data.AddRange(this.EncodeCFFInteger((int)fValue));
						}
						else
						{
							final_data.AddRange(this.EncodeCFFRealNumber(fValue));
						}
						pValue = (PSNumber)pArr[iPos];
					}
					break;
				default:
					return null;
			}

			iOperatorValue = GetOperatorValue(pOperator);
			temp_array = BitConverter.GetBytes((short)iOperatorValue);
			if (temp_array[1] == 0)
			{
				final_data.Add(temp_array[0]);
			}
			else
			{
				final_data.Add(temp_array[1]);
				final_data.Add(temp_array[0]);
			}

			return final_data;
		}

		/// <summary>
		/// Writes pValue as the five-byte form (29 plus a big-endian 32-bit value) at pOff, first
		/// appending five zero bytes when pOff is the end of the buffer. A value of 300 gives 29,
		/// 0, 0, 1, 44.
		/// </summary>
		private void FillOffset(List<byte> pBuffer, int pOff, int pValue)
		{
			if (pBuffer.Count == pOff)
			{
				pBuffer.AddRange(new List<byte> { 0, 0, 0, 0, 0 });
			}
			pBuffer[pOff] = 29;
			pBuffer[pOff + 1] = (byte)(pValue >> 24);
			pBuffer[pOff + 2] = (byte)(pValue >> 16);
			pBuffer[pOff + 3] = (byte)(pValue >> 8);
			pBuffer[pOff + 4] = (byte)pValue;
		}
		#endregion
		/// <summary>
		/// Writes a CID-keyed CFF holding .notdef plus one glyph per entry of pCIDToGID, in
		/// ascending CID order. Sections are written in sequence and each offset placeholder in the
		/// Top DICT or FDArray is backpatched with the section's position counted from the start of
		/// the output. Because subroutines are inlined, an empty Global Subr INDEX is written and
		/// no Subrs are emitted.
		/// </summary>
		public byte[] SaveAsSubsetCIDCFF(SortedDictionary<int, int> pCIDToGID, string pPostScriptName)
		{
			// The clone lets the ROS and CIDCount changes below stay out of the font's own
			// dictionary.
			PSDictionary pFont = m_oFont.Clone() as PSDictionary;
			var retData = new List<byte>();
			// write header
			retData.Add(1);
			retData.Add(0);
			retData.Add(4);
			retData.Add(0);

			// write name index
			List<String> pNameIndexData = new List<string>(1) { pPostScriptName };
			// The Name INDEX holds the single PostScript name given by the caller.
			var nameIndex = this.SaveCFFIndex(pNameIndexData);
			retData.AddRange(nameIndex);

			// write top dict index (which can only be one for CID fonts)

			List<String> pTopDictIndexData = new List<string>();
			int iPrivateLengthOffset = -1;
			int iCharsetOff = -1;
			int iCharStringsOff = -1;
			int iFDArrayOff = -1;
			int iFDSelectOff = -1;
			int iTopdictDataLengthOffset = -1;
			// Hand-written Top DICT INDEX with one entry and four-byte offsets; the first offset
			// is 1 and the second is filled in once the dictionary length is known.
			retData.Add(0);
			retData.Add(1);
			retData.Add(4);
			retData.Add(0);
			retData.Add(0);
			retData.Add(0);
			retData.Add(1);
			iTopdictDataLengthOffset = retData.Count;
			retData.Add(0);
			retData.Add(0);
			retData.Add(0);
			retData.Add(0);
			int iTopDictStart = retData.Count;

			// The subset is always declared Adobe-Identity-0 with CIDCount equal to the number of
			// CIDs kept.
			pFont[KEY_REGISTRY] = new PSString("Adobe");
			pFont[KEY_ORDERING] = new PSString("Identity");
			pFont[KEY_SUPPLEMENT] = new PSNumber(0);
			pFont["CIDCount"] = new PSNumber(pCIDToGID.Count);

			// These entries are forced in so that their offset placeholders are always emitted and
			// the FDSelect and FDArray sections below are always written.
			if (!pFont.ContainsKey(KEY_FDSELECT))
			{
				pFont[KEY_FDSELECT] = new PSDictionary();
			}

			if (!pFont.ContainsKey(KEY_FDARRAY))
			{
				pFont[KEY_FDARRAY] = new PSArray();
				// some fonts don't include a FDArray in the font dict
				// so to avoid breaking the fonts, just add an empty array
			}

			// Top DICT entries follow the key order of the dictionary; FontInfo keys are encoded
			// inline rather than as a nested dictionary.
			foreach (var operand in pFont.Keys)
			{
				bool bOffset = false;
				List<byte> pTopDictEntry = null;
				if (operand is PSName)
				{
					if (((PSName)operand).Name.Equals(Type1Font.KEY_FONTINFO))
					{
						PSDictionary pFontInfo = (PSDictionary)pFont[KEY_FONTINFO];
						foreach (PSObject pPSObj in pFontInfo.Keys)
						{
							string pOperator = ((PSName)pPSObj).Name;
							bOffset = false;
							pTopDictEntry = this.EncodeTopDictEntry(pFontInfo, pOperator, pTopDictIndexData, out bOffset);
							if (pTopDictEntry != null)
							{
								retData.AddRange(pTopDictEntry);
							}
						}
					}
					else
					{
						var pOperator = ((PSName)operand).Name;
						bOffset = false;
						pTopDictEntry = this.EncodeTopDictEntry(pFont, pOperator, pTopDictIndexData, out bOffset);
						if (pTopDictEntry != null)
						{
							if (bOffset)
							{
								// The position recorded is where the placeholder will start, which
								// is exactly the start of this entry because the placeholder is
								// its first bytes.
								if (pOperator.Equals("charset"))
								{
									iCharsetOff = retData.Count;
								}
								if (pOperator.Equals(KEY_CHARSTRINGS))
								{
									iCharStringsOff = retData.Count;
								}
								if (pOperator.Equals(KEY_FDARRAY))
								{
									iFDArrayOff = retData.Count;
								}
								if (pOperator.Equals(KEY_FDSELECT))
								{
									iFDSelectOff = retData.Count;
								}
							}
							retData.AddRange(pTopDictEntry);
						}
					}
				}
			}

			// The second INDEX offset is the dictionary length plus 1, because INDEX offsets start
			// at 1.
			int iLength = retData.Count - iTopDictStart + 1;
			retData[iTopdictDataLengthOffset] = (byte)(iLength >> 24);
			retData[iTopdictDataLengthOffset + 1] = (byte)(iLength >> 16);
			retData[iTopdictDataLengthOffset + 2] = (byte)(iLength >> 8);
			retData[iTopdictDataLengthOffset + 3] = (byte)(iLength);

			// The keys come sorted, so the i-th CID here becomes GID i + 1 in the subset, just
			// after .notdef.
			List<int> charMap = pCIDToGID.Keys.ToList();

			// build the flattened charstrings
			List<string> pCharStrings = new List<string>(charMap.Count);
			// .notdef is copied unflattened from CharStrings and becomes GID 0.
			pCharStrings.Add((CharStrings[".notdef"] as PSString).Decoded);
			foreach (int iCID in charMap)
			{
				int gid = pCIDToGID[iCID];
				var pCharStr = this.CharStringList[gid] as PSString;
				// Each glyph is flattened with its original GID so local subroutines come from
				// that glyph's own FD.
				pCharStrings.Add(this.FlattenCharStringSubrs(gid, pCharStr.Decoded, true));
			}

			// write fdselectmap and fdselect
			List<int> pFDSelectPos = null;
			List<int> pFDSelectMap = null;
			if (pFont.ContainsKey(KEY_FDSELECT) && pFont.ContainsKey(KEY_FDARRAY))
			{
				pFDSelectPos = new List<int>();
				pFDSelectMap = new List<int>();
				// Without an FDSelectList every glyph uses FD 0.
				var pFDSelect = pFont[KEY_FDSELECTLIST] as PSArray;
				if (pFDSelect == null || pFDSelect.Count == 0)
				{
					// gids map onto 0..0, so just map them that way
					for (int i = 0; i < charMap.Count; ++i) pFDSelectMap.Add(0);
					pFDSelectPos.Add(0);
				}
				else
				{
					// copy the fdselect for the needed charstrings and rewrite the gids
					var pCounter = ((PSNumber)pFDSelect[0]).ValueInt;
					// The first entry is the FD of original GID 0, for the .notdef glyph.
					pFDSelectMap.Add(pCounter);
					pFDSelectPos.Add(pCounter);
					foreach (var cid in charMap)
					{
						var gid = pCIDToGID[cid];
						// Only GIDs above 0 and inside FDSelectList are added, so pFDSelectMap
						// follows glyph order only when every kept GID passes this test.
						if (gid > 0 && gid < pFDSelect.Count)
						{
							pCounter = ((PSNumber)pFDSelect[gid]).ValueInt;
							pFDSelectMap.Add(pCounter);

							// get the unique fd position
							if (!pFDSelectPos.Contains(pCounter))
								pFDSelectPos.Add(pCounter);
						}
					}
				}
				// IMPORTANT: the positions need to be sorted
				pFDSelectPos.Sort();
				// Each old FD index is replaced by its rank among the FDs in use: with FDs 3 and 1
				// in use, 1 becomes 0 and 3 becomes 1. Ascending order keeps each new rank no
				// larger than its old index and below every later one, so an entry already
				// rewritten is never matched again.
				var tempCounter = 0;
				// we now have a sorted list of fd selections that must get mapped from 0..x
				// the following loop replaces the old position with the newly sorted position
				foreach (var position in pFDSelectPos)
				{
					for (int i = 0; i < pFDSelectMap.Count; ++i)
					{
						if (pFDSelectMap[i] == position)
						{
							pFDSelectMap[i] = tempCounter;
						}
					}
					++tempCounter;
				}
			}

			// place the string index in
			if (pTopDictIndexData != null)
			{
				// The String INDEX can only be written now because the Top DICT encoding above
				// filled pTopDictIndexData.
				retData.AddRange(this.SaveCFFIndex(pTopDictIndexData));
			}
			// global subrs
			retData.Add(0);
			// Together with the previous byte this is a Global Subr INDEX with count 0.
			retData.Add(0);

			// charsets
			// charset is 0 cause we are mapping out sequential GIDS starting at 0
			if (iCharsetOff != -1 && charMap != null)
			{
				// iPrivateLengthOffset serves here only as the current output position that the
				// placeholder is patched with.
				iPrivateLengthOffset = retData.Count;
				this.FillOffset(retData, iCharsetOff, iPrivateLengthOffset);
				// Charset format 0: after the format byte, each glyph after .notdef gets its
				// two-byte CID.
				retData.Add(0);
				foreach (int i in charMap)
				{
					retData.Add((byte)(i >> 8));
					retData.Add((byte)i);
				}
			}

			// fd select field (CID only)
			if (iFDSelectOff != -1 && pFDSelectMap != null && pFDSelectPos != null)
			{
				iPrivateLengthOffset = retData.Count;
				this.FillOffset(retData, iFDSelectOff, iPrivateLengthOffset);
				// we are constructing a format 0 fdselect field
				retData.Add((byte)0);
				// Format 0 FDSelect stores one byte per entry of pFDSelectMap, holding the
				// remapped FD index.
				foreach (int i in pFDSelectMap)
				{
					retData.Add((byte)i);
				}
			}

			if (iCharStringsOff != -1 && pCharStrings != null)
			{
				// The CharStrings INDEX holds .notdef followed by the flattened charstrings.
				iPrivateLengthOffset = retData.Count;
				this.FillOffset(retData, iCharStringsOff, iPrivateLengthOffset);
				// charstrings index
				retData.AddRange(this.SaveCFFIndex(pCharStrings));
			}

			// fd array
			List<int> pLocalSubrOffsets = null;
			List<int> pPrivateLength = null;
			// An FDArray INDEX with one font dictionary per FD in use, each exactly 11 bytes: two
			// five-byte placeholders for the Private size and offset, then operator 18. So the
			// offsets run 1, 12, 23 and on.
			if (iFDArrayOff != -1)
			{
				iPrivateLengthOffset = retData.Count;
				this.FillOffset(retData, iFDArrayOff, iPrivateLengthOffset);
				// count
				retData.Add((byte)(pFDSelectPos.Count >> 8));
				retData.Add((byte)(pFDSelectPos.Count));
				// off size is 1 here
				retData.Add(1);
				// offsets
				int counter = 1;
				retData.Add((byte)(counter));
				for (int j = 0; j < pFDSelectPos.Count; ++j)
				{
					counter += 11;
					retData.Add((byte)(counter));
				}

				// data
				pLocalSubrOffsets = new List<int>(pFDSelectPos.Count);
				pPrivateLength = new List<int>(pFDSelectPos.Count);
				// Both placeholder positions are kept so the matching Private DICT can patch its
				// size and offset into them afterwards.
				for (int i = 0; i < pFDSelectPos.Count; ++i)
				{
					pPrivateLength.Add(retData.Count);
					this.FillOffset(retData, retData.Count, 0);
					pLocalSubrOffsets.Add(retData.Count);
					this.FillOffset(retData, retData.Count, 0);
					retData.Add((byte)(18));
				}

			}
			if (pLocalSubrOffsets != null && pPrivateLength != null)
			{
				for (int i = 0; i < pLocalSubrOffsets.Count && i < pPrivateLength.Count; ++i)
				{
					iPrivateLengthOffset = retData.Count;
					// The Private DICT starts at the current position, which becomes its offset in
					// the FD dictionary.
					this.FillOffset(retData, pLocalSubrOffsets[i], iPrivateLengthOffset);
					var iPrivateLengthStart = retData.Count;
					PSArray pArr = (PSArray)pFont[KEY_FDARRAY];
					PSDictionary pFDict = null;
					// An FD index beyond the font's FDArray, as with the empty array added above,
					// uses the top-level font dictionary instead.
					if (pFDSelectPos[i] < pArr.Count)
					{
						pFDict = (PSDictionary)(pArr[pFDSelectPos[i]]);
					}
					else
					{
						pFDict = pFont;
					}
					if (pFDict.ContainsKey(KEY_PRIVATE))
					{
						PSDictionary pPrivate = (PSDictionary)(pFDict[KEY_PRIVATE]);
						foreach (PSObject pPSObject in pPrivate.Keys)
						{
							if (pPSObject is PSName)
							{
								var pOperator = ((PSName)pPSObject).Name;
								bool bOffset = false;
								var pPrivateDictEntry = this.EncodePrivateDictEntry(pPrivate, pOperator, out bOffset);
								if (pPrivateDictEntry != null)
								{
									retData.AddRange(pPrivateDictEntry);
								}
							}
						}
					}
					else
					{
						// A dictionary without Private still gets one zero byte, so its recorded
						// size is 1.
						retData.Add((byte)(0));
					}

					// write size of private dict
					var iFinalPrivateLength = retData.Count - iPrivateLengthStart;
					// The size is patched in only after all entries are written, because their
					// encoded length is not known earlier.
					this.FillOffset(retData, pPrivateLength[i], iFinalPrivateLength);
				}
			}

			return retData.ToArray();
		}
		#endregion

		#region static fields
		/// <summary>
		/// Header tags accepted right after "%!" by ReadHeader.
		/// </summary>
		private static string HEADER_TAG_1 = "FontType1-";
		private static string HEADER_TAG_2 = "PS-AdobeFont-";
		/// <summary>
		/// Thread-static, so each thread keeps its own count of nested subroutine calls during
		/// flattening.
		/// </summary>
		[ThreadStatic]
		private static int s_iSubrDepth;
		#endregion

		#region constants
		private const int DOTSECTION12 = 0;
		/// <summary>
		/// Limit on nested subroutine inlining in GetFlattenSubr.
		/// </summary>
		private const int MAX_SUBR_DEPTH = 10;
		/// <summary>
		/// CALLSUBR, RETURN and SECONDBYTE also serve as the nibble values 10, 11 and 12 in
		/// EncodeCFFRealNumber.
		/// </summary>
		private const int CALLSUBR = 10;
		private const int CALLGSUBR = 29;
		private const int CALLOTHERSUBR12 = 16;
		private const int RETURN = 11;
		private const int SECONDBYTE = 12;
		private const int HINTMASK = 19;
		private const int CNTRMASK = 20;

		private const int NOT12 = 0x5;
		private const int HSTEM = 0x1;
		private const int VSTEM = 0x3;
		/// <summary>
		/// Type 2 operator codes 18 (hstemhm) and 23 (vstemhm), written in hex.
		/// </summary>
		private const int HSTEMHM = 0x12;
		private const int VSTEMHM = 0x17;
		#endregion
	}
}
