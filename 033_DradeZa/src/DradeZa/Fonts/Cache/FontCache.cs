/*
 * Keeps one process-wide catalogue of fonts for matching. It holds the TrueType files and
 * collections found in the system font folder, cached as XML under the program data folder, plus
 * the standard 14 fonts. Create builds the single instance, whose constructor loads or rebuilds
 * the cache under a named mutex, then loads the standard 14 fonts and flattens single fonts and
 * collection members into one list. Name and metric matching runs through FindBestMatch, and
 * callers accept a result only at a score of 0.7 or more, trying the standard 14, then single
 * system fonts, then collection members. Per-character fallback picks a Latin, CJK or
 * wide-coverage font by Unicode range and by lazily loaded UTF-16 CMaps, and the IFontCache
 * members wrap all of this for the interface.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;
using Mirilix.Fonts.TrueType;
using Mirilix.Fonts;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.Type0;
using DradeZa.Fonts.Type0.CMap;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.Util;
using DradeZa.Dependencies;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Utilities;
using Mirilix.Core.Utilities.Interop;
using Mirilix.Core.Utilities.Redline;
using Mirilix.Properties;

namespace DradeZa.Fonts.Cache
{
	public class FontCache : IFontCache
	{
		/// <summary>
		/// The single instance handed out by Create; it is set once and nothing here clears it.
		/// </summary>
		private static FontCache _instance;

		/// <summary>
		/// Message raised through FontCacheEvents.OnError whenever the cache file cannot be read
		/// and is rebuilt instead.
		/// </summary>
		private static readonly string ERR_MSG_FONT_CACHE_CORRUPT;

		/// <summary>
		/// Full path of the XML cache file; FontPreviewPath is derived from the folder that holds
		/// it.
		/// </summary>
		public static readonly string FONT_CACHE_LOCATION;

		/// <summary>
		/// Named mutex held around each LoadCache call, so every process that opens the same name
		/// waits on the same lock; it is null when creating it threw, and loading then runs without
		/// it.
		/// </summary>
		private static System.Threading.Mutex _fontMutex;

		/// <summary>
		/// Single-font system entries keyed by full file path; items that parse as corrupt are kept
		/// in mMissingFonts instead.
		/// </summary>
		private Dictionary<string, AFontItem> mSystemFonts;

		/// <summary>
		/// Entries for .ttc files keyed by file path; each value is a SystemFontItemCollection
		/// whose members reach matching through GetSystemFontCollections and the flat list.
		/// </summary>
		private Dictionary<string, AFontItem> mSystemFontCollections;

		/// <summary>
		/// Standard 14 items keyed by PostScript name, so the Helvetica property reads the key
		/// "Helvetica".
		/// </summary>
		private Dictionary<string, AFontItem> mStandard14Fonts;

		/// <summary>
		/// Cached entries whose file parsed as corrupt, keyed by file path. They are saved with the
		/// others, so an unchanged file is not parsed again on the next start, but they are never
		/// offered for matching.
		/// </summary>
		private Dictionary<string, AFontItem> mMissingFonts;

		/// <summary>
		/// Flat list of single system fonts followed by every collection member, built by the
		/// constructor and by ReloadSystemFonts; style-based matching and AllSystemFonts read it.
		/// </summary>
		private List<AFontItem> mAllSystemFontItemList;

		/// <summary>
		/// Values of mStandard14Fonts as a list, read by FilterByFamily and
		/// FindStandardByResourceName.
		/// </summary>
		private List<AFontItem> mAllStandard14FontItemList;

		/// <summary>
		/// These CMaps are created on first use by the CMap properties and kept for the life of the
		/// process. A nonzero CID from one is taken to mean the character belongs to that script.
		/// </summary>
		private static CMapFile sHorizJapanese;

		private static CMapFile sHorizChineseSimplified;

		private static CMapFile sHorizKorean;

		private static CMapFile sHorizChineseTraditional;

		/// <summary>
		/// Pairs a pointer-sized count with a single byte, both set by the constructor.
		/// </summary>
		internal struct SH_ITEMID
		{
			public nint cb;
			public byte abID;

			public SH_ITEMID(nint pCB, byte pABID)
			{
				this.cb = pCB;
				this.abID = pABID;
			}
		}

		/// <summary>
		/// Returns the path of a shell special folder by id, or an empty string when either shell
		/// call fails. An exception is reported through PDFUtil.Report.Err and not rethrown, so the
		/// caller always gets a string.
		/// </summary>
		internal static string GetFolderPath(int pFolder)
		{
			// SHGetPathFromIDList writes up to MAX_PATH (260) characters into the buffer.
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(260);
			try
			{
				Shell32.ITEMIDLIST idList;
				// Both calls must succeed: the first returns 0 on success and fills the item list,
				// and the second writes the path into the builder and returns true.
				if (Shell32.SHGetSpecialFolderLocation(System.IntPtr.Zero, pFolder, out idList) == 0 && Shell32.SHGetPathFromIDList(idList.mkid.cb, stringBuilder))
				{
					return stringBuilder.ToString();
				}
			}
			catch (System.Exception exc)
			{
				DradeZa.Util.PDFUtil.Report.Err(exc);
			}
			return "";
		}

		/// <summary>
		/// The static constructor runs before the first use of the class, so the mutex and the
		/// cache path exist before Create and LoadCache read them.
		/// </summary>
		static FontCache()
		{
			ERR_MSG_FONT_CACHE_CORRUPT = DradeZa.Properties.Resources.ErrMsgFontCacheCorrupt;
			FontCache.sHorizJapanese = null;
			FontCache.sHorizChineseSimplified = null;
			FontCache.sHorizKorean = null;

			try
			{
				// Not owned at creation: LoadCache takes it with WaitOne and releases it in its
				// finally block, so each load holds it only while it runs.
				FontCache._fontMutex = new System.Threading.Mutex(initiallyOwned: false, name: "FontCacheMutex");
			}
			catch
			{
				// Any failure to create the mutex leaves it null; LoadCache then skips both the
				// wait and the release.
				FontCache._fontMutex = null;
			}

			// The file name is appended after a backslash, so the cache file always sits directly
			// inside the program data folder.
			FontCache.FONT_CACHE_LOCATION = PreferenceCan.PROGRAMDATA_FILES_LOCATION + "\\FontCache.xml";
		}

		/// <summary>
		/// The first call decides pRebuild; later calls return the same instance and ignore their
		/// argument, so ReloadSystemFonts is the way to rescan afterwards.
		/// </summary>
		public static DradeZa.Fonts.Cache.FontCache Create(bool pRebuild = false)
		{
			if (DradeZa.Fonts.Cache.FontCache._instance == null)
			{
				DradeZa.Fonts.Cache.FontCache._instance = new DradeZa.Fonts.Cache.FontCache(pRebuild);
			}
			return DradeZa.Fonts.Cache.FontCache._instance;
		}

		/// <summary>
		/// Order matters: LoadCache fills the three system dictionaries that the flat list copies,
		/// and LoadStandard14Fonts must run before mAllStandard14FontItemList is taken from
		/// mStandard14Fonts.
		/// </summary>
		protected FontCache(bool pRebuild)
		{
			this.LoadCache(pRebuild);
			this.LoadStandard14Fonts();
			// Single fonts come first, then the members of each collection in dictionary order.
			// SelectStyleMatch falls back to the first item of a filtered list, so this order
			// decides that pick.
			this.mAllSystemFontItemList = new List<AFontItem>(this.mSystemFonts.Values);
			foreach (string key in this.mSystemFontCollections.Keys)
			{
				// Values that are not SystemFontItemCollection drop out through the as-cast and
				// add nothing.
				DradeZa.Fonts.Cache.FontItem.SystemFontItemCollection systemFontItemCollection = this.mSystemFontCollections[key] as DradeZa.Fonts.Cache.FontItem.SystemFontItemCollection;
				if (systemFontItemCollection != null)
				{
					var fontItems = systemFontItemCollection.FontItems;
					foreach (DradeZa.Fonts.Cache.FontItem.AFontItem fontItem in fontItems)
					{
						this.mAllSystemFontItemList.Add(fontItem);
					}
				}
			}
			this.mAllStandard14FontItemList = new List<AFontItem>(this.mStandard14Fonts.Values);
		}

		/// <summary>
		/// Returns the live dictionary, not a copy, so changes made by a caller show up in later
		/// matching.
		/// </summary>
		public System.Collections.Generic.Dictionary<string, DradeZa.Fonts.Cache.FontItem.AFontItem> SystemFonts
		{
			get
			{
				return this.mSystemFonts;
			}
		}

		public System.Collections.Generic.Dictionary<string, DradeZa.Fonts.Cache.FontItem.AFontItem> Standard14Fonts
		{
			get
			{
				return this.mStandard14Fonts;
			}
		}

		public System.Collections.Generic.Dictionary<string, DradeZa.Fonts.Cache.FontItem.AFontItem> SystemFontCollections
		{
			get
			{
				return this.mSystemFontCollections;
			}
		}

		/// <summary>
		/// Flattens collection members into a new dictionary keyed by file path plus PostScript
		/// name: a file path ending "cjk.ttc" with member "Name-Regular" gives a key ending
		/// "cjk.ttcName-Regular". It is rebuilt on every call, and Add throws if one file holds two
		/// members with the same PostScript name.
		/// </summary>
		public System.Collections.Generic.Dictionary<string, DradeZa.Fonts.Cache.FontItem.AFontItem> GetSystemFontCollections()
		{
			System.Collections.Generic.Dictionary<string, DradeZa.Fonts.Cache.FontItem.AFontItem> dictionary = new System.Collections.Generic.Dictionary<string, DradeZa.Fonts.Cache.FontItem.AFontItem>();
			foreach (string key in this.mSystemFontCollections.Keys)
			{
				DradeZa.Fonts.Cache.FontItem.SystemFontItemCollection systemFontItemCollection = this.mSystemFontCollections[key] as DradeZa.Fonts.Cache.FontItem.SystemFontItemCollection;
				if (systemFontItemCollection != null)
				{
					var fontItems = systemFontItemCollection.FontItems;
					foreach (DradeZa.Fonts.Cache.FontItem.AFontItem fontItem in fontItems)
					{
						dictionary.Add(key + fontItem.PostscriptName, fontItem);
					}
				}
			}
			return dictionary;
		}

		/// <summary>
		/// The indexer throws KeyNotFoundException if the standard 14 list has no "Helvetica"
		/// entry; the wide-coverage fallbacks in TryFindBetterFont read its metrics from here.
		/// </summary>
		public DradeZa.Fonts.Cache.FontItem.AFontItem Helvetica
		{
			get
			{
				return this.mStandard14Fonts["Helvetica"];
			}
		}

		/// <summary>
		/// Linear search over the standard 14 values for the given enum value; returns null when
		/// none has it.
		/// </summary>
		public DradeZa.Fonts.Cache.FontItem.StandardFontItem FindStandard(Standard14.Standard14Enu pStandard)
		{
			foreach (DradeZa.Fonts.Cache.FontItem.AFontItem fontItem in this.mStandard14Fonts.Values)
			{
				DradeZa.Fonts.Cache.FontItem.StandardFontItem standardFontItem = fontItem as DradeZa.Fonts.Cache.FontItem.StandardFontItem;
				if (standardFontItem.Standard14Enu == pStandard)
				{
					return standardFontItem;
				}
			}
			return null;
		}

		/// <summary>
		/// Recreates the dictionary on each call; Add throws if two standard items share a
		/// PostScript name.
		/// </summary>
		private void LoadStandard14Fonts()
		{
			this.mStandard14Fonts = new System.Collections.Generic.Dictionary<string, DradeZa.Fonts.Cache.FontItem.AFontItem>();
			var fontMatchItems = Standard14.GetFontMatchItems();
			foreach (DradeZa.Fonts.Cache.FontItem.AFontItem fontItem in fontMatchItems)
			{
				this.mStandard14Fonts.Add(fontItem.PostscriptName, fontItem);
			}
		}

		/// <summary>
		/// Maps the resource name to a standard 14 enum value and returns the first list item
		/// carrying it, or null. Items that are not StandardFontItem are skipped by the null check.
		/// </summary>
		internal DradeZa.Fonts.Cache.FontItem.AFontItem FindStandardByResourceName(string pResourceName)
		{
			Standard14.Standard14Enu standard14Enu = Standard14.GetStandardFromResourceName(pResourceName);
			foreach (DradeZa.Fonts.Cache.FontItem.AFontItem fontItem in this.mAllStandard14FontItemList)
			{
				DradeZa.Fonts.Cache.FontItem.StandardFontItem standardFontItem = fontItem as DradeZa.Fonts.Cache.FontItem.StandardFontItem;
				if (standardFontItem != null && standardFontItem.Standard14Enu == standard14Enu)
				{
					return standardFontItem;
				}
			}
			return null;
		}

		/// <summary>
		/// Convenience overload that always tries the standard 14 fonts first.
		/// </summary>
		public DradeZa.Fonts.Cache.FontItem.AFontItem MatchFont(string pFontName, float pAverageWidth, float pBBoxLowerLeftX, float pBBoxLowerLeftY, float pBBoxUpperRightX, float pBBoxUpperRightY)
		{
			return this.MatchFont(pFontName, pAverageWidth, pBBoxLowerLeftX, pBBoxLowerLeftY, pBBoxUpperRightX, pBBoxUpperRightY, true);
		}

		/// <summary>
		/// There are three tiers, each accepted only at a score of 0.7 or more: the standard 14
		/// (when pUseStandard is set), single system fonts, then collection members. Pitch is
		/// Unknown, so metric matching ignores pitch. FindBestMatch returns results from 0.25 up,
		/// so a standard item scoring 0.6 is dropped here and the system tier is tried. The method
		/// returns null when no tier reaches 0.7.
		/// </summary>
		public DradeZa.Fonts.Cache.FontItem.AFontItem MatchFont(string pFontName, float pAverageWidth, float pBBoxLowerLeftX, float pBBoxLowerLeftY, float pBBoxUpperRightX, float pBBoxUpperRightY, bool pUseStandard)
		{
			if (pUseStandard)
			{
				float standardScore;
				DradeZa.Fonts.Cache.FontItem.AFontItem standardItem = this.FindBestMatch(pFontName, pAverageWidth, pBBoxLowerLeftX, pBBoxLowerLeftY, pBBoxUpperRightX, pBBoxUpperRightY, this.mStandard14Fonts, null, DradeZa.Fonts.Cache.FontItem.AFontItem.FontPitchEnum.Unknown, true, false, out standardScore);
				if (standardScore >= 0.7f && standardItem != null)
				{
					return standardItem;
				}
			}
			float systemScore;
			DradeZa.Fonts.Cache.FontItem.AFontItem systemItem = this.FindBestMatch(pFontName, pAverageWidth, pBBoxLowerLeftX, pBBoxLowerLeftY, pBBoxUpperRightX, pBBoxUpperRightY, this.mSystemFonts, null, DradeZa.Fonts.Cache.FontItem.AFontItem.FontPitchEnum.Unknown, true, false, out systemScore);
			if (systemScore >= 0.7f && systemItem != null)
			{
				return systemItem;
			}

			float collectionScore;
			DradeZa.Fonts.Cache.FontItem.AFontItem collectionItem = this.FindBestMatch(pFontName, pAverageWidth, pBBoxLowerLeftX, pBBoxLowerLeftY, pBBoxUpperRightX, pBBoxUpperRightY, this.GetSystemFontCollections(), null, DradeZa.Fonts.Cache.FontItem.AFontItem.FontPitchEnum.Unknown, true, false, out collectionScore);
			if (collectionScore >= 0.7f && collectionItem != null)
			{
				return collectionItem;
			}
			return null;
		}

		/// <summary>
		/// Keeps the fonts whose lower-cased family name, or PostScript name when the family is
		/// null, equals one of pFamilies. Only if that fails does it retry with the subfamily
		/// appended after a space, so family "name" plus subfamily "Bold" gives "name bold". A null
		/// pFonts gives an empty list, input order is kept, and each font is added at most once.
		/// </summary>
		private List<DradeZa.Fonts.Cache.FontItem.AFontItem> FilterByFamily(System.Collections.Generic.List<DradeZa.Fonts.Cache.FontItem.AFontItem> pFonts, string[] pFamilies)
		{
			System.Collections.Generic.List<DradeZa.Fonts.Cache.FontItem.AFontItem> matches = new System.Collections.Generic.List<DradeZa.Fonts.Cache.FontItem.AFontItem>();
			if (pFonts != null)
			{
				foreach (DradeZa.Fonts.Cache.FontItem.AFontItem fontItem in pFonts)
				{
					string fontFamily = fontItem.FamilyName;
					string fontText = null;
					if (fontFamily != null)
					{
						fontText = fontFamily.ToLower();
					}
					else
					{
						fontText = fontItem.PostscriptName.ToLower();
					}
					bool matched = false;
					foreach (string pFont in pFamilies)
					{
						if (this.FamilyNameMatches(fontText, pFont))
						{
							matches.Add(fontItem);
							matched = true;
							break;
						}
					}
					// The subfamily retry runs only when the family text alone matched no
					// requested family.
					if (!matched && !string.IsNullOrEmpty(fontItem.SubFamilyName))
					{
						fontText = fontText + " " + fontItem.SubFamilyName.ToLower();
						foreach (string pFont in pFamilies)
						{
							if (this.FamilyNameMatches(fontText, pFont))
							{
								matches.Add(fontItem);
								break;
							}
						}
					}
				}
			}
			return matches;
		}

		/// <summary>
		/// Tries three font sources in turn: pFonts, the standard 14, then all system fonts. The
		/// first full style and weight match wins, with both force flags cleared. Failing that, the
		/// first partial result in the same order is returned. If no family matches anywhere, the
		/// Helvetica variant for the style is wrapped in a MissingFontItem. pFamily must not be
		/// null, because it is split directly.
		/// </summary>
		public DradeZa.Fonts.Cache.FontItem.AFontItem MatchFont(System.Collections.Generic.List<DradeZa.Fonts.Cache.FontItem.AFontItem> pFonts, string pStyle, string pWeight, string pFamily, out bool pForceStyle, out bool pForceWeight, out bool pGoodMatch)
		{
			pGoodMatch = false;
			pForceStyle = false;
			pForceWeight = false;
			// Splits on commas and drops empty entries, so "A,,B" yields two family names.
			string[] families = pFamily.Split(new char[]
			{
				','
			}, System.StringSplitOptions.RemoveEmptyEntries);
			System.Collections.Generic.List<DradeZa.Fonts.Cache.FontItem.AFontItem> fonts = this.FilterByFamily(pFonts, families);
			DradeZa.Fonts.Cache.FontItem.AFontItem aFontItem = this.SelectStyleMatch(fonts, pStyle, pWeight, out pForceStyle, out pForceWeight, out pGoodMatch);
			if (pGoodMatch)
			{
				return aFontItem;
			}
			// The standard 14 tier uses its own flag variables, so a partial result from pFonts
			// keeps the flags written by the first call.
			System.Collections.Generic.List<DradeZa.Fonts.Cache.FontItem.AFontItem> fonts2 = this.FilterByFamily(this.mAllStandard14FontItemList, families);
			bool standardForceStyle;
			bool standardForceWeight;
			bool standardGoodMatch;
			DradeZa.Fonts.Cache.FontItem.AFontItem aFontItem2 = this.SelectStyleMatch(fonts2, pStyle, pWeight, out standardForceStyle, out standardForceWeight, out standardGoodMatch);
			if (standardGoodMatch)
			{
				pForceStyle = false;
				pForceWeight = false;
				pGoodMatch = standardGoodMatch;
				return aFontItem2;
			}
			System.Collections.Generic.List<DradeZa.Fonts.Cache.FontItem.AFontItem> fonts3 = this.FilterByFamily(this.mAllSystemFontItemList, families);
			bool systemGoodMatch;
			bool systemForceStyle;
			bool systemForceWeight;
			DradeZa.Fonts.Cache.FontItem.AFontItem aFontItem3 = this.SelectStyleMatch(fonts3, pStyle, pWeight, out systemForceStyle, out systemForceWeight, out systemGoodMatch);
			if (systemGoodMatch)
			{
				pForceStyle = false;
				pForceWeight = false;
				pGoodMatch = systemGoodMatch;
				return aFontItem3;
			}
			// Partial results are tried in source order. A pFonts result keeps the flags already
			// written into the out parameters, while the later tiers copy their own flags over.
			if (aFontItem != null)
			{
				return aFontItem;
			}
			if (aFontItem2 != null)
			{
				pForceWeight = standardForceWeight;
				pForceStyle = standardForceStyle;
				return aFontItem2;
			}
			if (aFontItem3 != null)
			{
				pForceWeight = systemForceWeight;
				pForceStyle = systemForceStyle;
				return aFontItem3;
			}
			// This step is reached only when no source has any font of the requested families.
			System.Collections.Generic.List<DradeZa.Fonts.Cache.FontItem.AFontItem> fonts4 = this.FilterByFamily(this.mAllStandard14FontItemList, new string[]
			{
				"Helvetica"
			});
			bool fallbackGoodMatch;
			// Cleared first; SelectStyleMatch then overwrites both force flags with those of the
			// Helvetica variant it picks.
			pForceStyle = false;
			pForceWeight = false;
			pGoodMatch = false;
			DradeZa.Fonts.Cache.FontItem.AFontItem aFontItem4 = this.SelectStyleMatch(fonts4, pStyle, pWeight, out pForceStyle, out pForceWeight, out fallbackGoodMatch);
			// The result carries the requested family text and the Helvetica variant, and
			// pGoodMatch stays false.
			return new DradeZa.Fonts.Cache.FontItem.MissingFontItem(pFamily, aFontItem4);
		}

		/// <summary>
		/// Runs four passes and the first hit wins. If weight and style both match, it is a good
		/// match with no forcing. If only the style matches, pForceWeight is set when the font is
		/// not bold. If only the weight matches, pForceStyle is set when it is not italic.
		/// Otherwise it takes the first font and forces whatever it lacks. The flags come from the
		/// font's own Bold and Italic, not from the request. For example, a request for bold italic
		/// with only a regular font available returns that font with both flags true.
		/// </summary>
		private DradeZa.Fonts.Cache.FontItem.AFontItem SelectStyleMatch(System.Collections.Generic.List<DradeZa.Fonts.Cache.FontItem.AFontItem> pFonts, string pStyle, string pWeight, out bool pForceStyle, out bool pForceWeight, out bool pGoodMatch)
		{
			pGoodMatch = false;
			pForceStyle = false;
			pForceWeight = false;

			// An empty list returns null with every flag false; callers use that null to move on
			// to the next source.
			if (pFonts.Count == 0)
			{
				return null;
			}
			foreach (DradeZa.Fonts.Cache.FontItem.AFontItem fontItem in pFonts)
			{
				bool weightMatches = fontItem.MatchWeight(pWeight);
				bool styleMatches = fontItem.MatchStyle(pStyle);
				if (weightMatches && styleMatches)
				{
					pForceStyle = false;
					pForceWeight = false;
					pGoodMatch = true;
					return fontItem;
				}
			}

			foreach (DradeZa.Fonts.Cache.FontItem.AFontItem fontItem in pFonts)
			{
				bool styleMatches = fontItem.MatchStyle(pStyle);
				if (styleMatches)
				{
					pForceStyle = false;
					pForceWeight = !fontItem.Bold;
					pGoodMatch = false;
					return fontItem;
				}
			}
			
			foreach (DradeZa.Fonts.Cache.FontItem.AFontItem fontItem in pFonts)
			{
				bool weightMatches = fontItem.MatchWeight(pWeight);
				if (weightMatches)
				{
					pForceStyle = !fontItem.Italic;
					pForceWeight = false;
					pGoodMatch = false;
					return fontItem;
				}
			}

			DradeZa.Fonts.Cache.FontItem.AFontItem aFontItem = pFonts[0];
			pForceStyle = !aFontItem.Italic;
			pForceWeight = !aFontItem.Bold;
			return aFontItem;
		}

		/// <summary>
		/// Case-insensitive equality, plus one hard-coded alias by which a compact-named font also
		/// answers to its shorter family name.
		/// </summary>
		private bool FamilyNameMatches(string pFontName, string pFamily)
		{
			string fontName = pFontName.ToLower();
			string family = pFamily.ToLower();
			if (fontName.Equals(family))
			{
				return true;
			}
			if (fontName == "antigone-compact" && family.Equals("antigone"))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Maps "normal" to the set {"300", "400"}, "bold" to {"700"} and any other value to
		/// itself, and returns true when the two sets share an entry. So "normal" against "400" is
		/// true, "bold" against "400" is false, and "600" against "600" is true.
		/// </summary>
		private bool WeightMatches(string pStyle, string pWeight)
		{
			string style = pStyle.ToLower();
			string weight = pWeight.ToLower();

            var pStyleAry = style switch
            {
                "normal" => new[] { "300", "400" },
                "bold" => new[] { "700" },
                _ => null
            } ?? new[] { style };

            var pWeightAry = weight switch
            {
                "normal" => new[] { "300", "400" },
                "bold" => new[] { "700" },
                _ => null
            } ?? new[] { weight };

            foreach (var styleValue in pStyleAry)
            {
                foreach (var weightValue in pWeightAry)
                {
                    if (styleValue.Equals(weightValue))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Runs one FindBestMatch over pFonts using pFontItem's PostScript name and metrics, and
        /// passes pChars, pNameFlag and pAllowType0 through. The result is accepted only at a score
        /// of 0.7 or more, otherwise the method returns null.
        /// </summary>
        internal DradeZa.Fonts.Cache.FontItem.AFontItem MatchFontItem(System.Collections.Generic.Dictionary<string, DradeZa.Fonts.Cache.FontItem.AFontItem> pFonts, DradeZa.Fonts.Cache.FontItem.AFontItem pFontItem, System.Collections.Generic.HashSet<char> pChars, bool pNameFlag, bool pAllowType0)
		{
			float score = 0f;
			DradeZa.Fonts.Cache.FontItem.AFontItem result = null;
			result = this.FindBestMatch(pFontItem.PostscriptName, pFontItem.AverageWidth, pFontItem.BBoxLowerLeftX, pFontItem.BBoxLowerLeftY, pFontItem.BBoxUpperRightX, pFontItem.BBoxUpperRightY, pFonts, pChars, DradeZa.Fonts.Cache.FontItem.AFontItem.FontPitchEnum.Unknown, pNameFlag, pAllowType0, out score);
			if (score >= 0.7f && result != null)
			{
				return result;
			}
			return null;
		}

		/// <summary>
		/// Uses the same three tiers as MatchFont, but narrows metric matching by the PDF font's
		/// pitch and reports the winning score. After that, a Type0 font gets a CJK system font
		/// with score 1. A Type0 font whose language is known but has no such font gets null. A
		/// symbolic font gets the standard symbol item, and anything else gets a new MMFontItem
		/// built from the PDF font. Every return after the tiers leaves pScore at 0 except the CJK
		/// one.
		/// </summary>
		internal DradeZa.Fonts.Cache.FontItem.AFontItem MatchPDFFont(PDFFont pFont, bool pUseStandard, out float pScore)
		{
			pScore = 0f;
			DradeZa.Fonts.Cache.FontItem.AFontItem.FontPitchEnum pFontPitchEnum = pFont.FixedPitch ? DradeZa.Fonts.Cache.FontItem.AFontItem.FontPitchEnum.Fixed : DradeZa.Fonts.Cache.FontItem.AFontItem.FontPitchEnum.Variable;
			float standardScore = 0f;
			// When pUseStandard is false, the call is skipped and standardScore stays 0, so the
			// check below fails and the system tier runs.
			DradeZa.Fonts.Cache.FontItem.AFontItem aFontItem = pUseStandard ? this.FindBestMatch(pFont.PostscriptNameClean, pFont.AverageWidth, pFont.BBoxLowerLeftX, pFont.BBoxLowerLeftY, pFont.BBoxUpperRightX, pFont.BBoxUpperRightY, this.mStandard14Fonts, null, pFontPitchEnum, true, false, out standardScore) : null;
			if (standardScore >= 0.7f && aFontItem != null)
			{
				pScore = standardScore;
				return aFontItem;
			}
			float systemScore;
			DradeZa.Fonts.Cache.FontItem.AFontItem aFontItem2 = this.FindBestMatch(pFont.PostscriptNameClean, pFont.AverageWidth, pFont.BBoxLowerLeftX, pFont.BBoxLowerLeftY, pFont.BBoxUpperRightX, pFont.BBoxUpperRightY, this.mSystemFonts, null, pFontPitchEnum, true, false, out systemScore);
			if (systemScore >= 0.7f && aFontItem2 != null)
			{
				pScore = systemScore;
				return aFontItem2;
			}
			float collectionScore;
			DradeZa.Fonts.Cache.FontItem.AFontItem aFontItem3 = this.FindBestMatch(pFont.PostscriptNameClean, pFont.AverageWidth, pFont.BBoxLowerLeftX, pFont.BBoxLowerLeftY, pFont.BBoxUpperRightX, pFont.BBoxUpperRightY, this.GetSystemFontCollections(), null, pFontPitchEnum, true, false, out collectionScore);
			if (collectionScore >= 0.7f && aFontItem3 != null)
			{
				pScore = collectionScore;
				return aFontItem3;
			}
			if (pFont.FontType == PDFFont.FontTypeEnu.Type0)
			{
				DradeZa.Fonts.Cache.FontItem.AFontItem aFontItem4 = null;
				if (this.TryMatchCJKFont(pFont, out aFontItem4))
				{
					pScore = 1f;
					return aFontItem4;
				}
				// A known language with no installed CJK font returns null here instead of falling
				// through to the symbol or MMFontItem results.
				if (pFont.GetFontLanguage() != FontLanguageEnu.Unknown)
				{
					return null;
				}
			}
			if (pFont.SymbolicFlag)
			{
				return DradeZa.Fonts.Type1.Standard14.Standard14.SYMBOL_MATCH_ITEM;
			}
			return new DradeZa.Fonts.Cache.FontItem.MMFontItem(pFont);
		}

		/// <summary>
		/// Passes false for the monospace argument, so the Korean names reserved for monospace are
		/// never picked on this path.
		/// </summary>
		private bool TryMatchCJKFont(PDFFont pFont, out DradeZa.Fonts.Cache.FontItem.AFontItem pFontItem)
		{
			pFontItem = null;
			FontLanguageEnu fontLanguage = pFont.GetFontLanguage();
			bool serif = pFont.Serif;
			bool fixedPitch = pFont.FixedPitch;
			pFontItem = this.FindCJKSystemFont(fontLanguage, serif, fixedPitch, false);
			return pFontItem != null;
		}

		/// <summary>
		/// Each CMap property creates its CMapFile from the named CMap on first read and reuses it
		/// afterwards.
		/// </summary>
		internal static DradeZa.Fonts.Type0.CMap.CMapFile CMapJapan
		{
			get
			{
				if (DradeZa.Fonts.Cache.FontCache.sHorizJapanese == null)
				{
					DradeZa.Fonts.Cache.FontCache.sHorizJapanese = new DradeZa.Fonts.Type0.CMap.CMapFile("UniJIS-UTF16-H");
				}
				return DradeZa.Fonts.Cache.FontCache.sHorizJapanese;
			}
		}

		internal static DradeZa.Fonts.Type0.CMap.CMapFile CMapChina
		{
			get
			{
				if (DradeZa.Fonts.Cache.FontCache.sHorizChineseSimplified == null)
				{
					DradeZa.Fonts.Cache.FontCache.sHorizChineseSimplified = new DradeZa.Fonts.Type0.CMap.CMapFile("UniGB-UTF16-H");
				}
				return DradeZa.Fonts.Cache.FontCache.sHorizChineseSimplified;
			}
		}

		internal static DradeZa.Fonts.Type0.CMap.CMapFile CMapKorea
		{
			get
			{
				if (DradeZa.Fonts.Cache.FontCache.sHorizKorean == null)
				{
					DradeZa.Fonts.Cache.FontCache.sHorizKorean = new DradeZa.Fonts.Type0.CMap.CMapFile("UniKS-UTF16-H");
				}
				return DradeZa.Fonts.Cache.FontCache.sHorizKorean;
			}
		}

		/// <summary>
		/// Walks the members of each collection in dictionary order, comparing lower-cased
		/// PostScript names, and returns the first member that fits the language, serif and
		/// monospace flags. For Simplified Chinese, the preferred name returns at once, while the
		/// other name is kept and returned only after its whole collection is scanned. So the
		/// preferred name wins inside one collection, but an earlier collection's alternative beats
		/// a later collection's preferred name. Only collection members are searched, not single
		/// fonts.
		/// </summary>
		private DradeZa.Fonts.Cache.FontItem.AFontItem FindCJKSystemFont(FontLanguageEnu pLanguage, bool pSerif, bool pFixedPitch, bool pMonospace)
		{
			foreach (string key in this.mSystemFontCollections.Keys)
			{
				// Reset for each collection, so a remembered Simplified Chinese alternative never
				// carries over to the next file.
				DradeZa.Fonts.Cache.FontItem.AFontItem simSunItem = null;
				DradeZa.Fonts.Cache.FontItem.SystemFontItemCollection systemFontItemCollection = this.mSystemFontCollections[key] as DradeZa.Fonts.Cache.FontItem.SystemFontItemCollection;
				var fontItems = systemFontItemCollection.FontItems;
				foreach (DradeZa.Fonts.Cache.FontItem.AFontItem fontItem in fontItems)
				{
					switch (fontItem.PostscriptName.ToLower())
					{
					case "ms-mincho":
						if (pLanguage == FontLanguageEnu.Japanese && pSerif)
						{
							return fontItem;
						}
						break;
					case "ms-gothic":
						if (pLanguage == FontLanguageEnu.Japanese && !pSerif)
						{
							return fontItem;
						}
						break;
					case "simsun":
						if (pLanguage == FontLanguageEnu.ChineseSimplified)
						{
							simSunItem = fontItem;
						}
						break;
					case "nsimsun":
						if (pLanguage == FontLanguageEnu.ChineseSimplified)
						{
							return fontItem;
						}
						break;
					case "mingliu":
						if (pLanguage == FontLanguageEnu.ChineseTraditional)
						{
							return fontItem;
						}
						break;
					case "batang":
						if (pLanguage == FontLanguageEnu.Korean && pSerif && !pMonospace)
						{
							return fontItem;
						}
						break;
					case "batangche":
						if (pLanguage == FontLanguageEnu.Korean && pSerif && pMonospace)
						{
							return fontItem;
						}
						break;
					case "gulim":
						if (pLanguage == FontLanguageEnu.Korean && !pSerif && !pMonospace)
						{
							return fontItem;
						}
						break;
					case "gulimche":
						if (pLanguage == FontLanguageEnu.Korean && !pSerif && pMonospace)
						{
							return fontItem;
						}
						break;
					}
				}
				if (simSunItem != null)
				{
					return simSunItem;
				}
			}
			return null;
		}

		/// <summary>
		/// Runs two passes. The name pass scores eligible items with MatchName and keeps the best
		/// score above 0.25. If none is above 0.25, a metric pass keeps the best MatchMetrics score
		/// of 0.25 or more among items of Unknown or equal pitch. Ties keep the first item seen. A
		/// name score of 0.3 is returned here, so the metric pass never runs, yet callers requiring
		/// 0.7 then reject it.
		/// </summary>
		private DradeZa.Fonts.Cache.FontItem.AFontItem FindBestMatch(string pFontName, float pAverageWidth, float pBBoxLowerLeftX, float pBBoxLowerLeftY, float pBBoxUpperRightX, float pBBoxUpperRightY, System.Collections.Generic.Dictionary<string, DradeZa.Fonts.Cache.FontItem.AFontItem> pFonts, System.Collections.Generic.HashSet<char> pChars, DradeZa.Fonts.Cache.FontItem.AFontItem.FontPitchEnum pPitch, bool pNameFlag, bool pAllowType0, out float pScore)
		{
			DradeZa.Fonts.Cache.FontItem.AFontItem bestItem = null;
			float bestScore = 0f;
			foreach (string key in pFonts.Keys)
			{
				DradeZa.Fonts.Cache.FontItem.AFontItem fontItem = pFonts[key];
				if (fontItem != null)
				{
					// Only PDFFontItem candidates are filtered; any other item type is always
					// eligible for scoring.
					DradeZa.Fonts.Cache.FontItem.PDFFontItem pdfFontItem = fontItem as DradeZa.Fonts.Cache.FontItem.PDFFontItem;
					if (pdfFontItem != null)
					{
						PDFFont pDFFont = pdfFontItem.PDFFont;
						if (pDFFont.FontType == PDFFont.FontTypeEnu.Type0)
						{
							if (!pAllowType0)
							{
								continue;
							}
							// A subset Type0 font is eligible only when pChars is given and every
							// character maps through its CMap to a CID present in its CID set.
							if (pDFFont.Subset)
							{
								if (pChars == null)
								{
									continue;
								}
								DradeZa.Fonts.Type0.Type0Encoding type0Encoding = pDFFont.FontEncoding as DradeZa.Fonts.Type0.Type0Encoding;
								DradeZa.Fonts.Type0.Type0Font type0Font = pDFFont.AFont as DradeZa.Fonts.Type0.Type0Font;
								bool allCharsPresent = true;
								foreach (char ch in pChars)
								{
									int pCID = type0Encoding.CMap.LookupCID(ch);
									if (!type0Font.LookupInCIDSet(pCID))
									{
										allCharsPresent = false;
										break;
									}
								}
								if (!allCharsPresent)
								{
									continue;
								}
							}
							else if (!pDFFont.Embedded)
							{
								continue;
							}
						}
						else if (pDFFont.Subset || !pDFFont.Embedded)
						{
							continue;
						}
					}
					float score = fontItem.MatchName(pFontName, pNameFlag);
					if (score > bestScore)
					{
						bestItem = fontItem;
						bestScore = score;
					}
				}
			}
			if (bestScore > 0.25f)
			{
				pScore = bestScore;
				return bestItem;
			}
			// The item from the name pass stays in bestItem, but with the score reset to 0 it is
			// returned only if a metric score replaces it.
			bestScore = 0f;
			foreach (string key in pFonts.Keys)
			{
				DradeZa.Fonts.Cache.FontItem.AFontItem fontItem = pFonts[key];
				if (fontItem != null)
				{
					DradeZa.Fonts.Cache.FontItem.PDFFontItem pdfFontItem = fontItem as DradeZa.Fonts.Cache.FontItem.PDFFontItem;
					if (pdfFontItem != null)
					{
						PDFFont pDFFont = pdfFontItem.PDFFont;
						// The metric pass drops every subset or unembedded PDF font, and drops
						// Type0 fonts when they are not allowed; unlike the name pass, it does not
						// check characters.
						if (pDFFont.Subset || !pDFFont.Embedded || (!pAllowType0 && pDFFont.AFont as DradeZa.Fonts.Type0.Type0Font != null))
						{
							continue;
						}
					}
					if (fontItem.Pitch == DradeZa.Fonts.Cache.FontItem.AFontItem.FontPitchEnum.Unknown || fontItem.Pitch == pPitch)
					{
						float score = fontItem.MatchMetrics(pAverageWidth, pBBoxLowerLeftX, pBBoxLowerLeftY, pBBoxUpperRightX, pBBoxUpperRightY);
						if (score > bestScore)
						{
							bestItem = fontItem;
							bestScore = score;
						}
					}
				}
			}
			if (bestScore >= 0.25f)
			{
				pScore = bestScore;
				return bestItem;
			}
			pScore = 0f;
			return null;
		}

		/// <summary>
		/// Returns false for English and for fonts with no standard 14 base. The base is the PDF
		/// item's loaded matching item when that is a standard 14 font, else pFontItem itself.
		/// Helvetica variants count as sans serif, and Times, Courier and the rest as serif. Both
		/// Chinese languages go to the same function, and any other language returns false.
		/// </summary>
		public bool TryFindFont(DradeZa.Fonts.Cache.FontItem.AFontItem pFontItem, FontLanguageEnu pLanguage, out DradeZa.Fonts.Cache.FontItem.AFontItem pBetterFont)
		{
			pBetterFont = null;
			if (pLanguage == FontLanguageEnu.English)
			{
				return false;
			}
			DradeZa.Fonts.Cache.FontItem.PDFFontItem pDFFontItem = pFontItem as DradeZa.Fonts.Cache.FontItem.PDFFontItem;
			DradeZa.Fonts.Cache.FontItem.StandardFontItem standardFontItem = null;
			if (pDFFontItem != null && pDFFontItem.PDFFont.IsMatchingFontItemLoaded)
			{
				standardFontItem = (pDFFontItem.PDFFont.MatchingFontItem as DradeZa.Fonts.Cache.FontItem.StandardFontItem);
			}
			if (standardFontItem == null)
			{
				standardFontItem = (pFontItem as DradeZa.Fonts.Cache.FontItem.StandardFontItem);
			}
			if (standardFontItem != null)
			{
				bool serif = true;
				switch (standardFontItem.Standard14Enu)
				{
				case DradeZa.Fonts.Type1.Standard14.Standard14.Standard14Enu.Helvetica:
				case DradeZa.Fonts.Type1.Standard14.Standard14.Standard14Enu.HelveticaBold:
				case DradeZa.Fonts.Type1.Standard14.Standard14.Standard14Enu.HelveticaOblique:
				case DradeZa.Fonts.Type1.Standard14.Standard14.Standard14Enu.HelveticaBoldOblique:
					serif = false;
					break;
				}
				switch (pLanguage)
				{
				case FontLanguageEnu.Japanese:
					return this.TryGetJapaneseFont(serif, out pBetterFont);
				case FontLanguageEnu.Korean:
					return this.TryGetKoreanFont(serif, out pBetterFont);
				case FontLanguageEnu.ChineseTraditional:
				case FontLanguageEnu.ChineseSimplified:
					return this.TryGetChineseFont(out pBetterFont);
				}
			}
			return false;
		}

		/// <summary>
		/// Looks for a font that can draw pChar in place of pFontItem. A carriage return never
		/// needs one. The code branches on the base: a standard 14 font, a PDF font item, or a
		/// system font item. Each branch returns false when the base already covers the character
		/// and picks a replacement by Unicode range. The result is true only when a replacement was
		/// found, except one PDF branch that returns the font's own matching item.
		/// </summary>
		public bool TryFindBetterFont(DradeZa.Fonts.Cache.FontItem.AFontItem pFontItem, char pChar, out DradeZa.Fonts.Cache.FontItem.AFontItem pBetterFont)
		{
			pBetterFont = null;
			if (pChar == '\r')
			{
				return false;
			}
			int charCode = (int)pChar;
			// Codes from 61440 up to 61694 go to a fixed symbol font found by name only: the
			// metrics are zero and the standard tier is skipped.
			if (charCode >= 61440 && charCode < 61695)
			{
				pBetterFont = this.MatchFont("Wingdings", 0f, 0f, 0f, 0f, 0f, false);
				return pBetterFont != null;
			}
			DradeZa.Fonts.Cache.FontItem.PDFFontItem pDFFontItem = pFontItem as DradeZa.Fonts.Cache.FontItem.PDFFontItem;

			DradeZa.Fonts.Cache.FontItem.StandardFontItem standardFontItem = null;
			if (pDFFontItem != null && pDFFontItem.PDFFont.IsMatchingFontItemLoaded)
			{
				standardFontItem = (pDFFontItem.PDFFont.MatchingFontItem as DradeZa.Fonts.Cache.FontItem.StandardFontItem);
			}
			if (standardFontItem == null)
			{
				standardFontItem = (pFontItem as DradeZa.Fonts.Cache.FontItem.StandardFontItem);
			}

			if (standardFontItem != null)
			{
				// A character CharCatalog gives a nonzero PDF code for already works with the
				// standard font, so no replacement is sought.
				if (CharCatalog.GetPdfCodeNoFallback((int)pChar) != 0)
				{
					return false;
				}
				bool serif = true;
				switch (standardFontItem.Standard14Enu)
				{
				case Standard14.Standard14Enu.Helvetica:
				case Standard14.Standard14Enu.HelveticaBold:
				case Standard14.Standard14Enu.HelveticaOblique:
				case Standard14.Standard14Enu.HelveticaBoldOblique:
					serif = false;
					break;
				}
				Mirilix.Fonts.UnicodeRangeEnu unicodeRangeEnu = CharCatalog.LookupUnicodeRange(pChar);
				// For the first group of ranges, each standard 14 variant maps to a TrueType
				// PostScript name of the same style, matched with the standard font's metrics. Any
				// variant outside the twelve listed returns false.
				switch (unicodeRangeEnu)
				{
				case (Mirilix.Fonts.UnicodeRangeEnu)1:
				case (Mirilix.Fonts.UnicodeRangeEnu)2:
				case (Mirilix.Fonts.UnicodeRangeEnu)3:
				case (Mirilix.Fonts.UnicodeRangeEnu)4:
				case (Mirilix.Fonts.UnicodeRangeEnu)9:
				case (Mirilix.Fonts.UnicodeRangeEnu)10:
				case (Mirilix.Fonts.UnicodeRangeEnu)12:
				case (Mirilix.Fonts.UnicodeRangeEnu)46:
					{
						string fontName = string.Empty;
						switch (standardFontItem.Standard14Enu)
						{
						case Standard14.Standard14Enu.Helvetica:
							fontName = "ArialMT";
							break;
						case Standard14.Standard14Enu.HelveticaBold:
							fontName = "Arial-BoldMT";
							break;
						case Standard14.Standard14Enu.HelveticaBoldOblique:
							fontName = "Arial-BoldItalicMT";
							break;
						case Standard14.Standard14Enu.HelveticaOblique:
							fontName = "Arial-ItalicMT";
							break;
						case Standard14.Standard14Enu.Times:
							fontName = "TimesNewRomanPSMT";
							break;
						case Standard14.Standard14Enu.TimesBold:
							fontName = "TimesNewRomanPS-BoldMT";
							break;
						case Standard14.Standard14Enu.TimesBoldOblique:
							fontName = "TimesNewRomanPS-BoldItalicMT";
							break;
						case Standard14.Standard14Enu.TimesOblique:
							fontName = "TimesNewRomanPS-ItalicMT";
							break;
						case Standard14.Standard14Enu.Courier:
							fontName = "CourierNewPSMT";
							break;
						case Standard14.Standard14Enu.CourierBold:
							fontName = "CourierNewPS-BoldMT";
							break;
						case Standard14.Standard14Enu.CourierBoldOblique:
							fontName = "CourierNewPS-BoldItalicMT";
							break;
						case Standard14.Standard14Enu.CourierOblique:
							fontName = "CourierNewPS-ItalicMT";
							break;
						default:
							return false;
						}
						pBetterFont = this.MatchFont(fontName, standardFontItem.AverageWidth, standardFontItem.BBoxLowerLeftX, standardFontItem.BBoxLowerLeftY, standardFontItem.BBoxUpperRightX, standardFontItem.BBoxUpperRightY, false);
						return pBetterFont != null;
					}
				// The Japanese CMap is tried first, then the Simplified Chinese one, so a
				// character both map always goes Japanese. Korean is the final choice without
				// checking the Korean CMap.
				case (Mirilix.Fonts.UnicodeRangeEnu)66:
				case (Mirilix.Fonts.UnicodeRangeEnu)67:
				case (Mirilix.Fonts.UnicodeRangeEnu)68:
				case (Mirilix.Fonts.UnicodeRangeEnu)76:
					if (DradeZa.Fonts.Cache.FontCache.CMapJapan.LookupCID(pChar) != 0)
					{
						return this.TryGetJapaneseFont(serif, out pBetterFont);
					}
					if (DradeZa.Fonts.Cache.FontCache.CMapChina.LookupCID(pChar) != 0)
					{
						return this.TryGetChineseFont(out pBetterFont);
					}
					return this.TryGetKoreanFont(serif, out pBetterFont);
				// This range skips the Japanese check: it tries the Simplified Chinese CMap, then
				// falls back to Korean.
				case (Mirilix.Fonts.UnicodeRangeEnu)93:
					if (DradeZa.Fonts.Cache.FontCache.CMapChina.LookupCID(pChar) != 0)
					{
						return this.TryGetChineseFont(out pBetterFont);
					}
					return this.TryGetKoreanFont(serif, out pBetterFont);
				case (Mirilix.Fonts.UnicodeRangeEnu)31:
				case (Mirilix.Fonts.UnicodeRangeEnu)70:
				case (Mirilix.Fonts.UnicodeRangeEnu)80:
					return this.TryGetKoreanFont(serif, out pBetterFont);
				// Any other range gets a wide-coverage font matched by name, with Helvetica's
				// metrics.
				default:
				{
					DradeZa.Fonts.Cache.FontItem.AFontItem helvetica = this.Helvetica;
					pBetterFont = this.MatchFont("ArialUnicodeMS", helvetica.AverageWidth, helvetica.BBoxLowerLeftX, helvetica.BBoxLowerLeftY, helvetica.BBoxUpperRightX, helvetica.BBoxUpperRightY, false);
					return pBetterFont != null;
				}
				}
			}
			else
			{
				// For a base that is not a standard 14 font, a character with a nonzero Windows
				// code needs no replacement.
				if (Mirilix.Fonts.CharCatalog.GetWinCodeNoFallback((int)pChar) != 0)
				{
					return false;
				}
				if (pDFFontItem != null)
				{
					PDFFont pDFFont = pDFFontItem.PDFFont;
					Mirilix.Fonts.UnicodeRangeEnu unicodeRangeEnu;
					// For a Type0 PDF font, only the CJK ranges continue and every other range
					// returns false. The font's own CMap is checked first, and only a CID of 0
					// starts the Japanese, Chinese and Korean search, always with serif true.
					if (pDFFont.FontType == PDFFont.FontTypeEnu.Type0)
					{
						unicodeRangeEnu = Mirilix.Fonts.CharCatalog.LookupUnicodeRange(pChar);
						switch (unicodeRangeEnu)
						{
						case (Mirilix.Fonts.UnicodeRangeEnu)31:
						case (Mirilix.Fonts.UnicodeRangeEnu)66:
						case (Mirilix.Fonts.UnicodeRangeEnu)67:
						case (Mirilix.Fonts.UnicodeRangeEnu)68:
						case (Mirilix.Fonts.UnicodeRangeEnu)70:
						case (Mirilix.Fonts.UnicodeRangeEnu)76:
						case (Mirilix.Fonts.UnicodeRangeEnu)80:
						case (Mirilix.Fonts.UnicodeRangeEnu)93:
							break;
						default:
							return false;
						}
						// Starts as missing, so a font whose encoding or CMap is not a CMapFile is
						// treated as lacking the character.
						bool missing = true;
						DradeZa.Fonts.Type0.Type0Encoding type0Encoding = pDFFont.FontEncoding as DradeZa.Fonts.Type0.Type0Encoding;
						if (type0Encoding != null)
						{
							DradeZa.Fonts.Type0.CMap.CMapFile cMapFile = type0Encoding.CMap as DradeZa.Fonts.Type0.CMap.CMapFile;
							if (cMapFile != null)
							{
								missing = (cMapFile.LookupCID(pChar) == 0);
							}
						}
						if (missing)
						{
							if (DradeZa.Fonts.Cache.FontCache.CMapJapan.LookupCID(pChar) != 0)
							{
								return this.TryGetJapaneseFont(true, out pBetterFont);
							}
							if (DradeZa.Fonts.Cache.FontCache.CMapChina.LookupCID(pChar) != 0)
							{
								return this.TryGetChineseFont(out pBetterFont);
							}
							if (DradeZa.Fonts.Cache.FontCache.CMapKorea.LookupCID(pChar) != 0)
							{
								return this.TryGetKoreanFont(true, out pBetterFont);
							}
						}
					}
					else
					{
						// For other PDF fonts, the Latin ranges return the PDF font's own matching
						// item with true.
						unicodeRangeEnu = Mirilix.Fonts.CharCatalog.LookupUnicodeRange(pChar);
						switch (unicodeRangeEnu)
						{
						case (Mirilix.Fonts.UnicodeRangeEnu)1:
						case (Mirilix.Fonts.UnicodeRangeEnu)2:
						case (Mirilix.Fonts.UnicodeRangeEnu)3:
						case (Mirilix.Fonts.UnicodeRangeEnu)4:
						case (Mirilix.Fonts.UnicodeRangeEnu)9:
						case (Mirilix.Fonts.UnicodeRangeEnu)10:
						case (Mirilix.Fonts.UnicodeRangeEnu)12:
							pBetterFont = pDFFont.MatchingFontItem;
							return true;
						case (Mirilix.Fonts.UnicodeRangeEnu)31:
						case (Mirilix.Fonts.UnicodeRangeEnu)66:
						case (Mirilix.Fonts.UnicodeRangeEnu)67:
						case (Mirilix.Fonts.UnicodeRangeEnu)68:
						case (Mirilix.Fonts.UnicodeRangeEnu)70:
						case (Mirilix.Fonts.UnicodeRangeEnu)76:
						case (Mirilix.Fonts.UnicodeRangeEnu)80:
						case (Mirilix.Fonts.UnicodeRangeEnu)93:
							{
								// The matching item is reused when it is TrueType and its OS/2
								// table claims the range. Otherwise the three CMaps are tried in
								// turn, and if none maps the character the method falls out to
								// false.
								DradeZa.Fonts.Cache.FontItem.AFontItem matchingFontItem = pDFFont.MatchingFontItem;
								if (matchingFontItem != null)
								{
									Mirilix.Fonts.TrueType.TTFont tTFont = matchingFontItem.Font as Mirilix.Fonts.TrueType.TTFont;
									if (tTFont != null && tTFont.OS_2Table.IsRangeSupported(unicodeRangeEnu))
									{
										pBetterFont = matchingFontItem;
										return true;
									}
								}
								if (DradeZa.Fonts.Cache.FontCache.CMapJapan.LookupCID(pChar) != 0)
								{
									return this.TryGetJapaneseFont(true, out pBetterFont);
								}
								if (DradeZa.Fonts.Cache.FontCache.CMapChina.LookupCID(pChar) != 0)
								{
									return this.TryGetChineseFont(out pBetterFont);
								}
								if (DradeZa.Fonts.Cache.FontCache.CMapKorea.LookupCID(pChar) != 0)
								{
									return this.TryGetKoreanFont(true, out pBetterFont);
								}
								break;
							}
						default:
						{
							DradeZa.Fonts.Cache.FontItem.AFontItem helvetica = this.Helvetica;
							pBetterFont = this.MatchFont("ArialUnicodeMS", helvetica.AverageWidth, helvetica.BBoxLowerLeftX, helvetica.BBoxLowerLeftY, helvetica.BBoxUpperRightX, helvetica.BBoxUpperRightY, false);
							return pBetterFont != null;
						}
						}
					}
				}
				else
				{
					// For a system font, the serif flag is false only for one exact PostScript
					// name. The TrueType cmap for the font's current platform decides coverage,
					// and a glyph index of 0 means no glyph. Only then is a replacement sought:
					// false for Latin ranges, the CMap search for CJK, and the wide-coverage font
					// otherwise.
					DradeZa.Fonts.Cache.FontItem.SystemFontItem systemFontItem = pFontItem as DradeZa.Fonts.Cache.FontItem.SystemFontItem;
					if (systemFontItem != null)
					{
						bool serif = true;
						if (systemFontItem.PostscriptName.ToLower() == "arialmt")
						{
							serif = false;
						}
						Mirilix.Fonts.TrueType.TTFont tTFont2 = systemFontItem.Font as Mirilix.Fonts.TrueType.TTFont;
						if (tTFont2 != null)
						{
							Mirilix.Fonts.UnicodeRangeEnu unicodeRangeEnu = Mirilix.Fonts.CharCatalog.LookupUnicodeRange(pChar);
							int index = tTFont2.CmapTable.GetIndex((int)pChar, tTFont2.CurrentPlatformID, tTFont2.CurrentPlatformSpecificID);
							if (index == 0)
							{
								switch (unicodeRangeEnu)
								{
								case (Mirilix.Fonts.UnicodeRangeEnu)1:
								case (Mirilix.Fonts.UnicodeRangeEnu)2:
								case (Mirilix.Fonts.UnicodeRangeEnu)3:
								case (Mirilix.Fonts.UnicodeRangeEnu)4:
								case (Mirilix.Fonts.UnicodeRangeEnu)9:
								case (Mirilix.Fonts.UnicodeRangeEnu)10:
								case (Mirilix.Fonts.UnicodeRangeEnu)12:
									return false;
								case (Mirilix.Fonts.UnicodeRangeEnu)31:
								case (Mirilix.Fonts.UnicodeRangeEnu)66:
								case (Mirilix.Fonts.UnicodeRangeEnu)67:
								case (Mirilix.Fonts.UnicodeRangeEnu)68:
								case (Mirilix.Fonts.UnicodeRangeEnu)70:
								case (Mirilix.Fonts.UnicodeRangeEnu)76:
								case (Mirilix.Fonts.UnicodeRangeEnu)80:
								case (Mirilix.Fonts.UnicodeRangeEnu)93:
									if (DradeZa.Fonts.Cache.FontCache.CMapJapan.LookupCID(pChar) != 0)
									{
										return this.TryGetJapaneseFont(serif, out pBetterFont);
									}
									if (DradeZa.Fonts.Cache.FontCache.CMapChina.LookupCID(pChar) != 0)
									{
										return this.TryGetChineseFont(out pBetterFont);
									}
									if (DradeZa.Fonts.Cache.FontCache.CMapKorea.LookupCID(pChar) != 0)
									{
										return this.TryGetKoreanFont(serif, out pBetterFont);
									}
									break;
								default:
								{
									DradeZa.Fonts.Cache.FontItem.AFontItem helvetica = this.Helvetica;
									pBetterFont = this.MatchFont("ArialUnicodeMS", helvetica.AverageWidth, helvetica.BBoxLowerLeftX, helvetica.BBoxLowerLeftY, helvetica.BBoxUpperRightX, helvetica.BBoxUpperRightY, false);
									return pBetterFont != null;
								}
								}
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Uses fixed names and fixed metrics per style. The call goes through the six-argument
		/// MatchFont, so the standard 14 fonts are scored first and every tier needs 0.7.
		/// </summary>
		private bool TryGetJapaneseFont(bool pSerif, out DradeZa.Fonts.Cache.FontItem.AFontItem pFontItem)
		{
			if (pSerif)
			{
				pFontItem = this.MatchFont("MS-Mincho", 500f, -82f, -137f, 996f, 859f);
				return pFontItem != null;
			}
			pFontItem = this.MatchFont("MS-Gothic", 500f, -121f, -137f, 996f, 859f);
			return pFontItem != null;
		}

		/// <summary>
		/// Prefers the first name and tries the second only when the first finds nothing at 0.7;
		/// both use the same metrics.
		/// </summary>
		private bool TryGetChineseFont(out DradeZa.Fonts.Cache.FontItem.AFontItem pFontItem)
		{
			pFontItem = this.MatchFont("NSimSun", 500f, -8f, -145f, 1000f, 859f);
			if (pFontItem != null)
			{
				return true;
			}
			pFontItem = this.MatchFont("SimSun", 500f, -8f, -145f, 1000f, 859f);
			return pFontItem != null;
		}

		/// <summary>
		/// Serif and sans serif each use their own name and bounding box; both use an average width
		/// of 500.
		/// </summary>
		private bool TryGetKoreanFont(bool pSerif, out DradeZa.Fonts.Cache.FontItem.AFontItem pFontItem)
		{
			if (pSerif)
			{
				pFontItem = this.MatchFont("Batang", 500f, 0f, -154f, 1000f, 861f);
				return pFontItem != null;
			}
			pFontItem = this.MatchFont("Gulim", 500f, 0f, -150f, 1000f, 863f);
			return pFontItem != null;
		}

		/// <summary>
		/// Holds the mutex for the whole load. The cache is rebuilt when the file is absent or
		/// pRebuild is set. Otherwise the XML is read into the three dictionaries, synced with the
		/// font folder and saved back. Any exception is reported, raises the error event and
		/// triggers a rebuild, all inside the try, so the rebuild also runs under the mutex before
		/// finally releases it.
		/// </summary>
		private void LoadCache(bool pRebuild)
		{
			if (DradeZa.Fonts.Cache.FontCache._fontMutex != null && !DradeZa.Fonts.Cache.FontCache._fontMutex.WaitOne())
			{
				return;
			}
			try
			{
				// Creates the program data folder when needed, so SaveCache can open the file for
				// writing.
				if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(DradeZa.Fonts.Cache.FontCache.FONT_CACHE_LOCATION)))
				{
					System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(DradeZa.Fonts.Cache.FontCache.FONT_CACHE_LOCATION));
				}
				if (!System.IO.File.Exists(DradeZa.Fonts.Cache.FontCache.FONT_CACHE_LOCATION) || pRebuild)
				{
					this.RebuildCache();
				}
				else
				{
					// The dictionaries are created before parsing. If parsing throws partway,
					// RebuildCache replaces them through ScanSystemFonts.
					this.mSystemFonts = new System.Collections.Generic.Dictionary<string, DradeZa.Fonts.Cache.FontItem.AFontItem>();
					this.mSystemFontCollections = new System.Collections.Generic.Dictionary<string, DradeZa.Fonts.Cache.FontItem.AFontItem>();
					this.mMissingFonts = new System.Collections.Generic.Dictionary<string, DradeZa.Fonts.Cache.FontItem.AFontItem>();
					System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
					// With no resolver, loading does not fetch external resources such as DTDs
					// named by the file.
					xmlDocument.XmlResolver = null;
					xmlDocument.Load(DradeZa.Fonts.Cache.FontCache.FONT_CACHE_LOCATION);
					System.Xml.XmlNode rootNode = xmlDocument.SelectSingleNode("MirilixFontCache");
					if (rootNode == null)
					{
						FontCacheEvents.OnError?.Invoke(DradeZa.Fonts.Cache.FontCache.ERR_MSG_FONT_CACHE_CORRUPT);
						this.RebuildCache();
					}
					else
					{
						System.Xml.XmlNode versionNode = rootNode.Attributes.GetNamedItem("Version");
						// A missing Version attribute leaves versionNode null and the read throws,
						// which the catch turns into a rebuild.
						double version = double.Parse(versionNode.Value, DradeZa.Util.PDFUtil.NFI);
						// Compared with the same 1.9 literal SaveCache writes through the same
						// number format, so a file written here reads back equal. Any other
						// version rebuilds without raising the error event.
						if (version != 1.9)
						{
							this.RebuildCache();
						}
						else
						{
							System.Xml.XmlNodeList xmlNodeList = rootNode.SelectNodes("Record");
							if (xmlNodeList == null)
							{
								FontCacheEvents.OnError?.Invoke(DradeZa.Fonts.Cache.FontCache.ERR_MSG_FONT_CACHE_CORRUPT);
								this.RebuildCache();
							}
							else
							{
								foreach (System.Xml.XmlNode recordNode in xmlNodeList)
								{
									// Each record is parsed again as an XElement for the item
									// constructor. Two records with the same FileName make Add
									// throw, which ends in a rebuild.
									DradeZa.Fonts.Cache.FontItem.SystemFontItem systemFontItem = new DradeZa.Fonts.Cache.FontItem.SystemFontItem(XElement.Parse(recordNode.OuterXml));
									if (systemFontItem.Corrupt)
									{
										this.mMissingFonts.Add(systemFontItem.FileName, systemFontItem);
									}
									else
									{
										this.mSystemFonts.Add(systemFontItem.FileName, systemFontItem);
									}
								}
								xmlNodeList = rootNode.SelectNodes("RecordCollection");
								if (xmlNodeList != null)
								{
									foreach (System.Xml.XmlNode collectionNode in xmlNodeList)
									{
										DradeZa.Fonts.Cache.FontItem.SystemFontItemCollection systemFontItemCollection = new DradeZa.Fonts.Cache.FontItem.SystemFontItemCollection(XElement.Parse(collectionNode.OuterXml));
										if (systemFontItemCollection.Corrupt)
										{
											this.mMissingFonts.Add(systemFontItemCollection.FileName, systemFontItemCollection);
										}
										else
										{
											this.mSystemFontCollections.Add(systemFontItemCollection.FileName, systemFontItemCollection);
										}
									}
								}
								// Syncing runs before saving, so the file written back reflects
								// the folder as it is now.
								this.SyncWithFontFolder();
								this.SaveCache();
							}
						}
					}
				}
			}
			catch (System.Exception exc)
			{
				DradeZa.Util.PDFUtil.Report.Err(exc);
				FontCacheEvents.OnError?.Invoke(DradeZa.Fonts.Cache.FontCache.ERR_MSG_FONT_CACHE_CORRUPT);
				this.RebuildCache();
			}
			finally
			{
				if (DradeZa.Fonts.Cache.FontCache._fontMutex != null)
				{
					DradeZa.Fonts.Cache.FontCache._fontMutex.ReleaseMutex();
				}
			}
		}

		/// <summary>
		/// Deletes the old file, ignoring any failure to do so, then scans every font, syncs and
		/// saves. Any other exception is reported and the method returns false.
		/// </summary>
		private bool RebuildCache()
		{
			try
			{
				if (System.IO.File.Exists(DradeZa.Fonts.Cache.FontCache.FONT_CACHE_LOCATION))
				{
					try
					{
						System.IO.File.Delete(DradeZa.Fonts.Cache.FontCache.FONT_CACHE_LOCATION);
					}
					catch
					{
					}
				}
				this.ScanSystemFonts();
				// Syncing after a full scan marks each entry whose stored timestamp still agrees
				// with the file as Found; without this, RemoveMissingFonts would drop those
				// entries.
				this.SyncWithFontFolder();
				this.SaveCache();
			}
			catch (System.Exception exc)
			{
				DradeZa.Util.PDFUtil.Report.Err(exc);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Checks each font file in the folder against the single, collection and missing
		/// dictionaries, in that order. A known file whose timestamp still agrees is marked Found;
		/// an unknown or changed file is parsed again and stored by indexer, with corrupt results
		/// going to mMissingFonts. Finally every entry not marked Found is dropped from all three
		/// dictionaries. That also removes fonts deleted from the folder, and old entries for files
		/// whose reparse failed.
		/// </summary>
		private void SyncWithFontFolder()
		{
			string[] fontFiles = this.GetSystemFontFiles();
			foreach (string fontFile in fontFiles)
			{
				bool reload = false;
				DradeZa.Fonts.Cache.FontItem.SystemFontItem systemFontItem = null;
				if (this.mSystemFonts.ContainsKey(fontFile))
				{
					systemFontItem = (this.mSystemFonts[fontFile] as DradeZa.Fonts.Cache.FontItem.SystemFontItem);
				}
				else
				{
					if (this.mSystemFontCollections.ContainsKey(fontFile))
					{
						systemFontItem = (this.mSystemFontCollections[fontFile] as DradeZa.Fonts.Cache.FontItem.SystemFontItem);
					}
					else
					{
						if (this.mMissingFonts.ContainsKey(fontFile))
						{
							systemFontItem = (this.mMissingFonts[fontFile] as DradeZa.Fonts.Cache.FontItem.SystemFontItem);
						}
					}
				}
				if (systemFontItem != null)
				{
					System.DateTime lastWriteTime = System.IO.File.GetLastWriteTime(fontFile);
					// One tick is 100 nanoseconds, so the 100,000,000-tick tolerance is ten
					// seconds. A file rewritten five seconds after caching differs by 50,000,000
					// ticks and is kept; one rewritten eleven seconds after is parsed again.
					long tickDifference = lastWriteTime.Ticks - systemFontItem.TimeStamp.Ticks;
					if (System.Math.Abs(tickDifference) > 100000000L)
					{
						reload = true;
					}
					else
					{
						systemFontItem.Found = true;
					}
				}
				else
				{
					reload = true;
				}
				if (reload)
				{
					DradeZa.Util.PDFUtil.Report.Msg("FontCatalog\\Sync", "Reloading: " + fontFile);
					try
					{
						switch (System.IO.Path.GetExtension(fontFile).ToLower())
						{
						case ".ttf":
							{
								System.IO.FileStream pStream = new System.IO.FileStream(fontFile, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
								Mirilix.Fonts.TrueType.TTFont tTFont = Mirilix.Fonts.TrueType.TTFont.FromStream(new FontServiceProvider(), pStream, false, false);
								DradeZa.Fonts.Cache.FontItem.SystemFontItem reloadedItem = tTFont.GetFontMatchItem(new DradeZa.Fonts.Cache.FontItem.SystemFontItem(fontFile, System.IO.File.GetLastWriteTime(fontFile))) as DradeZa.Fonts.Cache.FontItem.SystemFontItem;
								if (reloadedItem != null)
								{
									reloadedItem.Found = true;
									if (reloadedItem.Corrupt)
									{
										// When a file now parses as corrupt, the old good entry is
										// not marked Found and is removed at the end. The same
										// holds the other way round, for an old corrupt entry in
										// mMissingFonts when the file now parses as good.
										this.mMissingFonts[fontFile] = reloadedItem;
									}
									else
									{
										this.mSystemFonts[fontFile] = reloadedItem;
									}
								}
								break;
							}
						case ".ttc":
							{
								System.IO.FileStream pStream = new System.IO.FileStream(fontFile, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
								Mirilix.Fonts.TrueType.TTCollection tTCollection = Mirilix.Fonts.TrueType.TTCollection.FromStream(new FontServiceProvider(), pStream);
								DradeZa.Fonts.Cache.FontItem.SystemFontItemCollection systemFontItemCollection = tTCollection.GetFontMatchItem(new DradeZa.Fonts.Cache.FontItem.SystemFontItemCollection(fontFile, System.IO.File.GetLastWriteTime(fontFile))) as DradeZa.Fonts.Cache.FontItem.SystemFontItemCollection;
								if (systemFontItemCollection != null)
								{
									systemFontItemCollection.Found = true;
									if (systemFontItemCollection.Corrupt)
									{
										this.mMissingFonts[fontFile] = systemFontItemCollection;
									}
									else
									{
										this.mSystemFontCollections[fontFile] = systemFontItemCollection;
									}
								}
								break;
							}
						}
					}
					catch (System.Exception exc)
					{
						// A file that fails to parse is reported without further notice and
						// skipped.
						DradeZa.Util.PDFUtil.Report.ErrSilent(exc);
					}
				}
			}
			this.RemoveMissingFonts(this.mSystemFonts);
			this.RemoveMissingFonts(this.mSystemFontCollections);
			this.RemoveMissingFonts(this.mMissingFonts);
		}

		/// <summary>
		/// Copies the keys first, because removing entries while enumerating Keys would throw.
		/// Every value must be a SystemFontItem, since its Found flag is read through the as-cast.
		/// </summary>
		private void RemoveMissingFonts(System.Collections.Generic.Dictionary<string, DradeZa.Fonts.Cache.FontItem.AFontItem> pFonts)
		{
			if (pFonts != null)
			{
				string[] keys = new string[pFonts.Keys.Count];
				int count = 0;
				foreach (string key in pFonts.Keys)
				{
					keys[count++] = key;
				}
				foreach (string key in keys)
				{
					if (!(pFonts[key] as DradeZa.Fonts.Cache.FontItem.SystemFontItem).Found)
					{
						DradeZa.Util.PDFUtil.Report.Msg("FontCatalog\\Sync", "Removing: " + key);
						pFonts.Remove(key);
					}
				}
			}
		}

		/// <summary>
		/// Overwrites the file while allowing others to read it. It writes the root element with
		/// version 1.9, then single fonts, collections and corrupt entries; writing the corrupt
		/// ones lets LoadCache sort them back into mMissingFonts. Exceptions are not caught here
		/// and go to the catch of LoadCache or RebuildCache. Closing the writer ends the document.
		/// </summary>
		private void SaveCache()
		{
			System.IO.FileStream fileStream = new System.IO.FileStream(DradeZa.Fonts.Cache.FontCache.FONT_CACHE_LOCATION, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read);
			System.Xml.XmlTextWriter w = new System.Xml.XmlTextWriter(fileStream, System.Text.Encoding.UTF8);
			w.Formatting = System.Xml.Formatting.Indented;
			w.Indentation = 2;
			w.WriteStartDocument();
			w.WriteStartElement("MirilixFontCache");
			w.WriteAttributeString("Version", 1.9.ToString(DradeZa.Util.PDFUtil.NFI));
			foreach (string key in this.mSystemFonts.Keys)
			{
				DradeZa.Fonts.Cache.FontItem.SystemFontItem systemFontItem = this.mSystemFonts[key] as DradeZa.Fonts.Cache.FontItem.SystemFontItem;
				systemFontItem.WriteXml(w);
			}
			foreach (string key in this.mSystemFontCollections.Keys)
			{
				DradeZa.Fonts.Cache.FontItem.SystemFontItemCollection systemFontItemCollection = this.mSystemFontCollections[key] as DradeZa.Fonts.Cache.FontItem.SystemFontItemCollection;
				systemFontItemCollection.WriteXml(w);
			}
			foreach (string key in this.mMissingFonts.Keys)
			{
				DradeZa.Fonts.Cache.FontItem.SystemFontItem missingFontItem = this.mMissingFonts[key] as DradeZa.Fonts.Cache.FontItem.SystemFontItem;
				missingFontItem.WriteXml(w);
			}
			w.WriteEndElement();
			w.WriteEndDocument();
			w.Close();
		}

		/// <summary>
		/// Replaces all three dictionaries, then parses every .ttf and .ttc file, closing each
		/// after its match item is taken. A file that throws is reported and left out, so one bad
		/// file does not stop the scan.
		/// </summary>
		private void ScanSystemFonts()
		{
			this.mSystemFonts = new System.Collections.Generic.Dictionary<string, DradeZa.Fonts.Cache.FontItem.AFontItem>();
			this.mSystemFontCollections = new System.Collections.Generic.Dictionary<string, DradeZa.Fonts.Cache.FontItem.AFontItem>();
			this.mMissingFonts = new System.Collections.Generic.Dictionary<string, DradeZa.Fonts.Cache.FontItem.AFontItem>();
			string[] fontFiles = this.GetSystemFontFiles();
			foreach (string fontFile in fontFiles)
			{
				try
				{
					switch (System.IO.Path.GetExtension(fontFile).ToLower())
					{
					case ".ttf":
						{
							System.IO.FileStream pStream = new System.IO.FileStream(fontFile, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
							Mirilix.Fonts.TrueType.TTFont tTFont = Mirilix.Fonts.TrueType.TTFont.FromStream(new FontServiceProvider(), pStream, false, false);
							DradeZa.Fonts.Cache.FontItem.AFontItem fontMatchItem = tTFont.GetFontMatchItem(new DradeZa.Fonts.Cache.FontItem.SystemFontItem(fontFile, System.IO.File.GetLastWriteTime(fontFile))) as DradeZa.Fonts.Cache.FontItem.AFontItem;
							if (fontMatchItem != null)
							{
								this.mSystemFonts.Add(fontFile, fontMatchItem);
							}
							tTFont.Close();
							break;
						}
					case ".ttc":
						{
							System.IO.FileStream pStream = new System.IO.FileStream(fontFile, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
							Mirilix.Fonts.TrueType.TTCollection tTCollection = Mirilix.Fonts.TrueType.TTCollection.FromStream(new FontServiceProvider(), pStream);
							DradeZa.Fonts.Cache.FontItem.SystemFontItemCollection systemFontItemCollection = tTCollection.GetFontMatchItem(new DradeZa.Fonts.Cache.FontItem.SystemFontItemCollection(fontFile, System.IO.File.GetLastWriteTime(fontFile))) as DradeZa.Fonts.Cache.FontItem.SystemFontItemCollection;
							if (systemFontItemCollection != null)
							{
								this.mSystemFontCollections.Add(fontFile, systemFontItemCollection);
							}
							tTCollection.Close();
							break;
						}
					}
				}
				catch (System.Exception exc)
				{
					DradeZa.Util.PDFUtil.Report.Err(exc);
				}
			}
		}

		/// <summary>
		/// Virtual, so a derived cache can supply another file list; it returns the .ttf files
		/// first, then the .ttc files, from folder id 20.
		/// </summary>
		protected virtual string[] GetSystemFontFiles()
		{
			string folderPath = DradeZa.Fonts.Cache.FontCache.GetFolderPath(20);
			System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
			list.AddRange(System.IO.Directory.GetFiles(folderPath, "*.ttf"));
			list.AddRange(System.IO.Directory.GetFiles(folderPath, "*.ttc"));
			return list.ToArray();
		}
			#region IFontCache (the new generation's interface, over the members above)

		/// <summary>
		/// The font language of the user interface culture.
		/// </summary>
		public static FontLanguageEnu SystemLanguage
		{
			// Evaluated on each read, so it follows the culture current at the time of the call.
			get { return FontUtil.GetFontLanguageEnu(System.Globalization.CultureInfo.CurrentUICulture); }
		}

		/// <summary>
		/// Created from its named CMap on first read and reused afterwards, like the other CMap
		/// properties.
		/// </summary>
		internal static DradeZa.Fonts.Type0.CMap.CMapFile CMapChinaTraditional
		{
			get
			{
				if (DradeZa.Fonts.Cache.FontCache.sHorizChineseTraditional == null)
				{
					DradeZa.Fonts.Cache.FontCache.sHorizChineseTraditional = new DradeZa.Fonts.Type0.CMap.CMapFile("UniCNS-UTF16-H");
				}
				return DradeZa.Fonts.Cache.FontCache.sHorizChineseTraditional;
			}
		}

		IReadOnlyDictionary<string, SystemFontItem> IFontCache.SystemFonts
		{
			// Builds a new dictionary on every read, keeping only the entries of the right type; a
			// snapshot taken earlier does not see later reloads.
			get { return this.mSystemFonts.Where(kv => kv.Value is SystemFontItem).ToDictionary(kv => kv.Key, kv => (SystemFontItem)kv.Value); }
		}

		IReadOnlyDictionary<string, StandardFontItem> IFontCache.Standard14Fonts
		{
			get { return this.mStandard14Fonts.Where(kv => kv.Value is StandardFontItem).ToDictionary(kv => kv.Key, kv => (StandardFontItem)kv.Value); }
		}

		IReadOnlyDictionary<string, SystemFontItemCollection> IFontCache.SystemFontCollections
		{
			get { return this.mSystemFontCollections.Where(kv => kv.Value is SystemFontItemCollection).ToDictionary(kv => kv.Key, kv => (SystemFontItemCollection)kv.Value); }
		}

		IEnumerable<SystemFontItem> IFontCache.GetSystemFontCollections()
		{
			// Yields only those collection members that are SystemFontItem.
			return this.GetSystemFontCollections().Values.OfType<SystemFontItem>();
		}

		/// <summary>
		/// Every single system font and every member of a system font collection.
		/// </summary>
		public IEnumerable<SystemFontItem> AllSystemFonts
		{
			// Evaluated lazily over the flat list, so enumerating after ReloadSystemFonts sees the
			// new list.
			get { return this.mAllSystemFontItemList.OfType<SystemFontItem>(); }
		}

		/// <summary>
		/// The folder the system fonts are read from.
		/// </summary>
		public string FontLocationPath
		{
			// Calls the shell on every read.
			get { return DradeZa.Fonts.Cache.FontCache.GetFolderPath(20); }
		}

		/// <summary>
		/// The folder for font preview files, beside the cache file.
		/// </summary>
		public string FontPreviewPath
		{
			get { return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(DradeZa.Fonts.Cache.FontCache.FONT_CACHE_LOCATION), "FontPreviews"); }
		}

		AFontItem IFontCache.MatchFont(IEnumerable<AFontItem> pFonts, string pStyle, string pWeight, string pFamily, out bool pForceStyle, out bool pForceWeight, out bool pGoodMatch)
		{
			// Copies the sequence into a list; null stays null, which FilterByFamily treats as an
			// empty list.
			return this.MatchFont(pFonts == null ? null : pFonts.ToList(), pStyle, pWeight, pFamily, out pForceStyle, out pForceWeight, out pGoodMatch);
		}

		/// <summary>
		/// The given font list, then the standard 14, then the system fonts, by family and style;
		/// Helvetica (as a MissingFontItem of the family) when no family matches.
		/// </summary>
		public AFontItem MatchFont(bool bold, bool italic, string family)
		{
			bool forceStyle, forceWeight, goodMatch;
			// The flags become the style strings that SelectStyleMatch receives. The null list
			// makes the first source empty, so the standard 14 fonts are tried first.
			return this.MatchFont((List<AFontItem>)null, italic ? "italic" : "normal", bold ? "bold" : "normal", family ?? "Helvetica", out forceStyle, out forceWeight, out goodMatch);
		}

		/// <summary>
		/// The system font of a family (family or PostScript name), preferring the requested bold and
		/// italic; null when the family is not installed.
		/// </summary>
		public SystemFontItem MatchSystemFont(bool bold, bool italic, string family)
		{
			if (string.IsNullOrEmpty(family))
			{
				return null;
			}
			// Compares the family or PostScript name by ordinal case-insensitive comparison,
			// ignoring subfamilies.
			List<SystemFontItem> fonts = this.AllSystemFonts.Where(f => string.Equals(f.FamilyName, family, StringComparison.OrdinalIgnoreCase)
				|| string.Equals(f.PostscriptName, family, StringComparison.OrdinalIgnoreCase)).ToList();
			// Preference runs bold and italic, then italic alone, then bold alone, then the first
			// found. So a bold italic request with only regular and italic fonts present gets the
			// italic one.
			return fonts.FirstOrDefault(f => f.Bold == bold && f.Italic == italic)
				?? fonts.FirstOrDefault(f => f.Italic == italic)
				?? fonts.FirstOrDefault(f => f.Bold == bold)
				?? fonts.FirstOrDefault();
		}

		public AFontItem GetStandard14FromDeprecatedResourceName(string pResourceName)
		{
			// Wraps FindStandardByResourceName unchanged.
			return this.FindStandardByResourceName(pResourceName);
		}

		/// <summary>
		/// A font for a set of characters: the better font found for one of them that has glyphs
		/// for all of them, else the first better font found.
		/// </summary>
		public bool TryFindBestFont(AFontItem pFontItem, HashSet<char> pChars, out AFontItem pBetterFont)
		{
			pBetterFont = null;
			if (pChars == null)
			{
				return false;
			}
			AFontItem firstFound = null;
			// Characters are tried in HashSet order. A candidate counts as complete when it has a
			// glyph for every non-control character in the set. Each candidate is checked against
			// the whole set, so the work grows with the square of the set size. An empty set
			// returns false.
			foreach (char ch in pChars)
			{
				AFontItem candidate;
				if (!this.TryFindBetterFont(pFontItem, ch, out candidate) || candidate == null)
				{
					continue;
				}
				if (firstFound == null)
				{
					firstFound = candidate;
				}
				if (pChars.All(c => char.IsControl(c) || candidate.HasGlyph(c)))
				{
					pBetterFont = candidate;
					return true;
				}
			}
			pBetterFont = firstFound;
			return pBetterFont != null;
		}

		/// <summary>
		/// The font of the list whose name is that of pFontItem (else, if allowed, the Arial match).
		/// </summary>
		public AFontItem MatchFontByNameExactly(IEnumerable<AFontItem> pLookup, AFontItem pFontItem, HashSet<char> pCharSet, bool pAllowArialFallback, bool pAllowType0)
		{
			Dictionary<string, AFontItem> fonts = new Dictionary<string, AFontItem>();
			if (pLookup != null)
			{
				foreach (AFontItem item in pLookup)
				{
					if (item != null)
					{
						// Keys are running counters "0", "1" and so on, so equal items can both be
						// listed and null items are skipped.
						fonts[fonts.Count.ToString(PDFUtil.NFI)] = item;
					}
				}
			}
			// Passes false as the name flag to MatchName, and the 0.7 threshold in MatchFontItem
			// still applies.
			AFontItem result = this.MatchFontItem(fonts, pFontItem, pCharSet, false, pAllowType0);
			if (result == null && pAllowArialFallback)
			{
				// ARIAL_MATCH_ITEM is returned only when nothing scored 0.7 and the caller allowed
				// the fallback.
				result = Standard14.ARIAL_MATCH_ITEM;
			}
			return result;
		}

		AFontItem IFontCache.MatchFont(IFontMatchable pFont, bool pUseStandard, out float pMatchFactor)
		{
			// The cast throws InvalidCastException when pFont is not a PDFFont.
			return this.MatchPDFFont((PDFFont)pFont, pUseStandard, out pMatchFactor);
		}

		/// <summary>
		/// The system font for a CJK language, else the standard 14 font of the pitch and serif style.
		/// </summary>
		public AFontItem GetDefaultFontForLanguage(FontLanguageEnu pLanguage, bool pSerif, bool pFixedPitch)
		{
			// pFixedPitch is also passed as the monospace flag, so a fixed-pitch Korean request
			// gets the monospace variants.
			AFontItem result = this.FindCJKSystemFont(pLanguage, pSerif, pFixedPitch, pFixedPitch);
			if (result != null)
			{
				return result;
			}
			// With no CJK font, fixed pitch maps to Courier, then serif to Times, then Helvetica.
			return this.FindStandard(pFixedPitch ? Standard14.Standard14Enu.Courier : (pSerif ? Standard14.Standard14Enu.Times : Standard14.Standard14Enu.Helvetica));
		}

		/// <summary>
		/// Scans the font folder again and rebuilds the cache file and the lists.
		/// </summary>
		public void ReloadSystemFonts()
		{
			// Forces a rebuild under the mutex, then rebuilds the flat list in the same order as
			// the constructor; the standard 14 data is left as it was.
			this.LoadCache(true);
			this.mAllSystemFontItemList = new List<AFontItem>(this.mSystemFonts.Values);
			foreach (AFontItem item in this.mSystemFontCollections.Values)
			{
				SystemFontItemCollection collection = item as SystemFontItemCollection;
				if (collection != null)
				{
					this.mAllSystemFontItemList.AddRange(collection.FontItems);
				}
			}
		}

		#endregion

		/// <summary>
		/// The font languages in the order fonts are offered to the user: the program's language,
		/// then the user interface and formatting cultures, each once.
		/// </summary>
		public static List<FontLanguageEnu> FontDisplayPriority
		{
			// Delegates on every read, so callers get whatever list the localization utility
			// returns at that moment.
			get { return Mirilix.Windows.Utilities.LocalizationUtil.FontDisplayPriority; }
		}
	}
}
