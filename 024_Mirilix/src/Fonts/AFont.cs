/*
 * Abstract base for fonts: subclasses must supply widths, glyph coverage, CID-to-glyph mapping,
 * width adjustment and closing, while the remaining virtual members return fixed defaults. The
 * service provider passed to the constructor is kept for the font's lifetime and exposed
 * read-only. The string constants name per-font attributes such as metrics, bounding box, style
 * flags and coverage data. The Windows-named members forward to their plain counterparts unless a
 * subclass overrides them.
 */
using System;

namespace Mirilix.Fonts {
  public abstract class AFont {
    public const string FONT_CACHE_TYPE = "Type";
    public const string FONT_CACHE_POSTSCRIPTNAME = "PostscriptName";
    public const string FONT_CACHE_FAMILYNAME = "FamilyName";
    public const string FONT_CACHE_SUBFAMILYNAME = "SubFamilyName";
    public const string FONT_CACHE_AVERAGEWIDTH = "AverageWidth";
    public const string FONT_CACHE_CORRUPT = "Corrupt";
    public const string FONT_CACHE_STANDARD = "Standard";
    public const string FONT_CACHE_BBOXLOWERLEFTX = "BBoxLowerLeftX";
    public const string FONT_CACHE_BBOXLOWERLEFTY = "BBoxLowerLeftY";
    public const string FONT_CACHE_BBOXUPPERRIGHTX = "BBoxUpperRightX";
    public const string FONT_CACHE_BBOXUPPERRIGHTY = "BBoxUpperRightY";
    public const string FONT_CACHE_ASCENT = "Ascent";
    public const string FONT_CACHE_DESCENT = "Descent";
    public const string FONT_CACHE_STEMV = "StemV";
    public const string FONT_CACHE_BOLD = "Bold";
    public const string FONT_CACHE_ITALIC = "Italic";
    public const string FONT_CACHE_SYMBOL = "Symbol";
    public const string FONT_CACHE_LATIN = "Latin";
    public const string FONT_CACHE_COLLECTION_INDEX = "CollectionIndex";
    public const string FONT_CACHE_COVERAGE_UNICODE_RANGES = "CoverageUnicodeRanges";
    public const string FONT_CACHE_COVERAGE_MAP_INCLUDES = "CoverageMapIncludes";
    public const string FONT_CACHE_COVERAGE_MAP_EXCLUDES = "CoverageMapExcludes";
    public const string FONT_CACHE_COVERAGE_MAP_RANGES = "CoverageMapRanges";
    public const string FONT_CACHE_PREFIX_CMAP = "CMapCoverage";
    public const string FONT_CACHE_SUFFIX_HEX = "HEX";

    /// <summary>
    /// Protected so subclasses can reach the provider directly; in this class it is assigned only
    /// by the constructor.
    /// </summary>
    protected IFontServiceProvider m_oServiceProvider;

    public abstract float GetWidth(int pCode);
    /// <summary>
    /// Unlike GetWidth(int), this overload also takes an encoding to interpret pCode against.
    /// </summary>
    public abstract float GetWidth(IEncoding pEncoding, int pCode);
    public abstract bool HasGlyf(char unicode);
    public abstract bool CIDMapsToGlyf(int pCID);
    public abstract void Close();
    public abstract float AdjustWidth(float pWidth);

    /// <summary>
    /// The provider is stored as given with no null check, so ServiceProvider may return null.
    /// </summary>
    public AFont(IFontServiceProvider pServiceProvider) {
      m_oServiceProvider = pServiceProvider;
    }

    public IFontServiceProvider ServiceProvider {
      get { return m_oServiceProvider; }
    }

    #region old_implementation

#pragma warning disable 1591

    /// <summary>
    /// The default forwards to GetWidth(pCode); override only when the Windows path must differ.
    /// </summary>
    public virtual float GetWidthFromWindows(int pCode) {
      return GetWidth(pCode);
    }

    /// <summary>
    /// If this font supports CIDToGIDMap.
    /// </summary>
    public virtual bool SupportsCIDToGID {
      get { return false; }
    }

    /// <summary>
    /// Get whether this font is a CIDFont or not.
    /// </summary>
    public virtual bool IsCIDFont {
      get { return false; }
    }

    /// <summary>
    /// Returns null by default, so callers must treat null as no glyph available.
    /// </summary>
    public virtual IGlyph GetGlyf(int pCode, bool pCID = false, float pDesiredWidth = 0, bool pIsVertical = false) {
      return null;
    }

    public virtual IGlyph GetGlyf(IEncoding pEncoding, int pCode, bool pCID = false, float pDesiredWidth = 0) {
      return null;
    }

    /// <summary>
    /// Calls GetGlyf(pCode) with that overload's defaults (not CID, width 0, horizontal);
    /// pIsVertical is not passed on.
    /// </summary>
    public virtual IGlyph GetGlyfFromWindows(int pCode, bool pIsVertical = false) {
      return GetGlyf(pCode);
    }

    /// <summary>
    /// If this font can be embedded as Subset when Save As for Editable PDF.
    /// </summary>
    public virtual bool CanEditableEmbed {
      get { return false; }
    }

    /// <summary>
    /// Returns this font by default; a subclass can return a different font to handle encoding.
    /// </summary>
    public virtual AFont EncodingFont {
      get { return this; }
    }

    /// <summary>
    /// A fixed default independent of the font's own metrics; subclasses override it for a
    /// font-specific value.
    /// </summary>
    public virtual float UnderlinePosition {
      get { return -0.15f; }
    }

#pragma warning restore 1591

    #endregion

    /// <summary>
    /// A no-op that is separate from the abstract Close(); the class as declared does not implement
    /// IDisposable.
    /// </summary>
    public virtual void Dispose() { }
  }
}
