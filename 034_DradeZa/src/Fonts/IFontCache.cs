using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.Type1.Standard14;
using System.Collections.Generic;

namespace DradeZa.Fonts
{
	/// <summary>
	/// Lookup tables for system and Standard 14 fonts, plus matching from font metrics to a cached
	/// font item.
	/// </summary>
	public interface IFontCache
	{
		/// <summary>
		/// The fallback font item, used when no better match is found.
		/// </summary>
		AFontItem Helvetica { get; }

		IEnumerable<SystemFontItem> AllSystemFonts { get; }
		IReadOnlyDictionary<string, SystemFontItem> SystemFonts { get; }
		IReadOnlyDictionary<string, StandardFontItem> Standard14Fonts { get; }
		IReadOnlyDictionary<string, SystemFontItemCollection> SystemFontCollections { get; }

		string FontPreviewPath { get; }
		string FontLocationPath { get; }

		/// <summary>
		/// Keyed by font name, like SystemFonts.
		/// </summary>
		IReadOnlyDictionary<string, SystemFontItem> GetSystemFontCollections();

		StandardFontItem FindStandard(Standard14.Standard14Enu pStandard);

		/// <summary>
		/// Return the Font Descriptor of a Standard 14 Font using Acrobat's 'Deprecated' style names when available
		///
		/// If those are not available [because no AFM data is available], try to match the requested style.
		///
		/// Finally default to Helvetica if all else fails.
		///
		/// </summary>
		AFontItem GetStandard14FromDeprecatedResourceName(string pResourceName);

		/// <summary>
		/// This is the cache for fonts, but it is a value cache. We need to be able to match a font from one usage to another--allows us
		/// to reuse resources.
		/// </summary>
		/// <returns></returns>
		AFontItem MatchFont(string pFontName, float pAverageWidth, float pBBoxLowerLeftX, float pBBoxLowerLeftY, float pBBoxUpperRightX, float pBBoxUpperRightY);
		/// <summary>
		/// pUseStandard allows a Standard 14 font to be returned as the match.
		/// </summary>
		AFontItem MatchFont(string pFontName, float pAverageWidth, float pBBoxLowerLeftX, float pBBoxLowerLeftY, float pBBoxUpperRightX, float pBBoxUpperRightY, bool pUseStandard);

		/// <summary>
		/// The out flags report whether style or weight had to be forced on the match, and whether
		/// the match is good.
		/// </summary>
		AFontItem MatchFont(IEnumerable<AFontItem> pFonts, string pStyle, string pWeight, string pFamily, out bool pForceStyle, out bool pForceWeight, out bool pGoodMatch);

		SystemFontItem MatchSystemFont(bool bold, bool italic, string family);

		AFontItem MatchFont(bool bold, bool italic, string family);

		/// <summary>
		/// Returns true with a font that covers more of pChars than pFontItem does; otherwise
		/// returns false.
		/// </summary>
		bool TryFindBestFont(AFontItem pFontItem, HashSet<char> pChars, out AFontItem pBetterFont);
		bool TryFindFont(AFontItem pFontItem, FontLanguageEnu pLanguage, out AFontItem pBetterFont);
		/// <summary>
		/// Looks for a font that can render pChar when the current one cannot.
		/// </summary>
		bool TryFindBetterFont(AFontItem pFontItem, char pChar, out AFontItem pBetterFont);

		/// <summary>
		/// pAllowArialFallback and pAllowType0 widen which candidates may be accepted when the
		/// exact name is missing.
		/// </summary>
		AFontItem MatchFontByNameExactly(IEnumerable<AFontItem> pLookup, AFontItem pFontItem, HashSet<char> pCharSet, bool pAllowArialFallback, bool pAllowType0);

		/// <summary>
		/// pMatchFactor reports how close the chosen font is, so callers can compare candidates.
		/// </summary>
		AFontItem MatchFont(IFontMatchable pFont, bool pUseStandard, out float pMatchFactor);

		AFontItem GetDefaultFontForLanguage(FontLanguageEnu pLanguage, bool pSerif, bool pFixedPitch);

		/// <summary>
		/// Rebuilds the system font tables, for example after fonts are installed.
		/// </summary>
		void ReloadSystemFonts();
	}
}
