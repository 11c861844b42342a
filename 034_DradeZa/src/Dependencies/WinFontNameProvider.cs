using Mirilix.Core.Utilities;
using Mirilix;
using Mirilix.Fonts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DradeZa.Dependencies
{
	/// <summary>
	/// Supplies installed Windows font keys for fallback lookup. Every name it hands out is a
	/// lowercase key matching one of the WinDefaultFonts constants, such as "ms-gothic" or
	/// "timesnewromanpsmt", and not a display family name. The only exception is
	/// GetMonospaceFontName.
	/// </summary>
	public class WinFontNameProvider : IFontNameProvider
	{
		private const int LCID_English = 1033;

		/// <summary>
		/// Returned as-is by GetMonospaceFontName in display form ("MS Gothic"), not key form
		/// ("ms-gothic"). Callers of that method must accept family names spelled this way.
		/// </summary>
		private string _defaultJapaneseSansSerifFont = "MS Gothic";

		private string _defaultKoreanSansSerifFont = "Gulim";
		/// <summary>
		/// Catalogue of the Windows font keys this provider knows about. Every public string field
		/// declared here is picked up by reflection into DEFAULTLIST. Adding a constant therefore
		/// adds it to DefaultFontNames with no other change.
		/// </summary>
		private static class WinDefaultFonts
		{
			public const string aharoni_bold = "aharoni-bold";
			public const string andalus = "andalus";
			public const string angsananew = "angsananew";
			public const string angsanaupc = "angsanaupc";
			public const string aparajita = "aparajita";
			public const string arabictypesetting = "arabictypesetting";
			public const string arialmt = "arialmt";
			public const string arial_black = "arial-black";
			public const string batang = "batang";
			public const string batangche = "batangche";
			public const string bookantiqua = "bookantiqua";
			public const string browallianew = "browallianew";
			public const string browalliaupc = "browalliaupc";
			public const string calibri = "calibri";
			public const string calibri_light = "calibri-light";
			public const string calistomt = "calistomt";
			public const string cambria = "cambria";
			public const string cambriamath = "cambriamath";
			public const string candara = "candara";
			public const string centurygothic = "centurygothic";
			public const string comicsansms = "comicsansms";
			public const string consolas = "consolas";
			public const string constantia = "constantia";
			public const string copperplategothic_bold = "copperplategothic-bold";
			public const string copperplategothic_light = "copperplategothic-light";
			public const string corbel = "corbel";
			public const string cordianew = "cordianew";
			public const string cordiaupc = "cordiaupc";
			public const string couriernewpsmt = "couriernewpsmt";
			public const string daunpenh = "daunpenh";
			public const string david = "david";
			public const string dilleniaupc = "dilleniaupc";
			public const string dokchampa = "dokchampa";
			public const string dotum = "dotum";
			public const string dotumche = "dotumche";
			public const string ebrima = "ebrima";
			public const string estrangeloedessa = "estrangeloedessa";
			public const string eucrosiaupc = "eucrosiaupc";
			public const string euphemiacas = "euphemiacas";
			public const string fangsong = "fangsong";
			public const string franklingothic_medium = "franklingothic-medium";
			public const string frankruehl = "frankruehl";
			public const string freesiaupc = "freesiaupc";
			public const string gabriola = "gabriola";
			public const string gadugi = "gadugi";
			public const string gautami = "gautami";
			public const string georgia = "georgia";
			public const string gillsansmt = "gillsansmt";
			public const string gisha = "gisha";
			public const string gulim = "gulim";
			public const string gulimche = "gulimche";
			public const string gungsuh = "gungsuh";
			public const string gungsuhche = "gungsuhche";
			public const string impact = "impact";
			public const string irisupc = "irisupc";
			public const string iskoolapota = "iskoolapota";
			public const string jasmineupc = "jasmineupc";
			public const string kaiti = "kaiti";
			public const string kalinga = "kalinga";
			public const string kartika = "kartika";
			public const string khmerui = "khmerui";
			public const string kodchiangupc = "kodchiangupc";
			public const string kokila = "kokila";
			public const string laoui = "laoui";
			public const string latha = "latha";
			public const string leelawadee = "leelawadee";
			public const string levenimmt = "levenimmt";
			public const string lilyupc = "lilyupc";
			public const string lucidaconsole = "lucidaconsole";
			public const string lucidahandwriting_italic = "lucidahandwriting-italic";
			public const string lucidasansunicode = "lucidasansunicode";
			public const string malgungothic = "malgungothic";
			public const string malgungothicregular = "malgungothicregular";
			public const string mangal = "mangal";
			public const string marlett = "marlett";
			public const string meiryo = "meiryo";
			public const string meiryoui = "meiryoui";
			public const string microsofthimalaya = "microsofthimalaya";
			public const string microsoftjhengheiregular = "microsoftjhengheiregular";
			public const string microsoftjhengheiui = "microsoftjhengheiui";
			public const string microsoftnewtailue = "microsoftnewtailue";
			public const string microsoftphagspa = "microsoftphagspa";
			public const string microsoftsansserif = "microsoftsansserif";
			public const string microsofttaile = "microsofttaile";
			public const string microsoftuighur = "microsoftuighur";
			public const string microsoftyahei = "microsoftyahei";
			public const string microsoftyaheiui = "microsoftyaheiui";
			public const string microsoft_yi_baiti = "microsoft-yi-baiti";
			public const string mingliu = "mingliu";
			public const string pmingliu = "pmingliu";
			public const string mingliu_extb = "mingliu-extb";
			public const string pmingliu_extb = "pmingliu-extb";
			public const string miriam = "miriam";
			public const string miriamfixed = "miriamfixed";
			public const string mongolianbaiti = "mongolianbaiti";
			public const string moolboran = "moolboran";
			public const string ms_gothic = "ms-gothic";
			public const string ms_pgothic = "ms-pgothic";
			public const string ms_mincho = "ms-mincho";
			public const string ms_pmincho = "ms-pmincho";
			public const string ms_uigothic = "ms-uigothic";
			public const string mvboli = "mvboli";
			public const string narkisim = "narkisim";
			public const string nirmalaui = "nirmalaui";
			public const string nsimsun = "nsimsun";
			public const string nyala_regular = "nyala-regular";
			public const string palatinolinotype_roman = "palatinolinotype-roman";
			public const string raavi = "raavi";
			public const string rockwell = "rockwell";
			public const string rod = "rod";
			public const string sakkalmajalla = "sakkalmajalla";
			public const string segoeprint = "segoeprint";
			public const string segoescript = "segoescript";
			public const string segoeui = "segoeui";
			public const string segoeuisymbol = "segoeuisymbol";
			/// <summary>
			/// The value contains a space rather than a hyphen, unlike the other multi-word keys.
			/// Lookups that match on this key must use it exactly as written.
			/// </summary>
			public const string shonar_bangla = "shonar bangla";
			public const string shruti = "shruti";
			public const string simhei = "simhei";
			public const string simplifiedarabic = "simplifiedarabic";
			public const string simsun = "simsun";
			public const string simsun_extb = "simsun-extb";
			public const string sylfaen = "sylfaen";
			public const string symbolmt = "symbolmt";
			public const string tahoma = "tahoma";
			public const string timesnewromanpsmt = "timesnewromanpsmt";
			public const string traditionalarabic = "traditionalarabic";
			public const string trebuchetms = "trebuchetms";
			public const string tunga = "tunga";
			public const string utsaah = "utsaah";
			public const string vani = "vani";
			public const string verdana = "verdana";
			public const string vijaya = "vijaya";
			public const string vrinda = "vrinda";
			public const string webdings = "webdings";
			public const string wingdings_regular = "wingdings-regular";
			public const string yugothic = "yugothic";
			public const string yugothicui = "yu-gothic-ui";

			/// <summary>
			/// Built once in the static constructor and shared by every provider instance through
			/// DefaultFontNames.
			/// </summary>
			public static readonly IEnumerable<string> DEFAULTLIST;

			static WinDefaultFonts()
			{
				// GetFields() returns public fields only, and const fields count. The FieldType
				// filter keeps DEFAULTLIST itself out, because its type is IEnumerable<string>,
				// not string. ToList takes the snapshot once, so later enumerations do not repeat
				// the reflection. Cast only wraps that list lazily. The order follows whatever
				// GetFields returns, so callers should not rely on the declaration order.
				DEFAULTLIST = typeof(WinDefaultFonts).GetFields().Where((System.Reflection.FieldInfo f) => f.FieldType == typeof(string)).Select((System.Reflection.FieldInfo f) => f.GetValue(null))
					.ToList()
					.Cast<string>();
			}
		}

		/// <summary>
		/// Every call returns the same shared sequence.
		/// </summary>
		public IEnumerable<string> DefaultFontNames => WinDefaultFonts.DEFAULTLIST;

		public WinFontNameProvider()
		{
		}

		/// <summary>
		/// Gives the preferred font keys for a language, best choice first. This returns true with
		/// a non-empty array only for Simplified Chinese, Traditional Chinese, Japanese and Korean.
		/// For any other language it returns false and sets pFonts to null, so callers must check
		/// the result before using the array.
		/// </summary>
		public bool TryGetDefaultsForLanguage(FontLanguageEnu pLang, bool pSerif, bool pFixedWidth, out string[] pFonts)
		{
			switch (pLang)
			{
				// Both Chinese cases ignore pSerif and pFixedWidth and always give three keys.
				// Only the order differs: Simplified puts "nsimsun" first, and Traditional puts
				// "mingliu" first.
				case FontLanguageEnu.ChineseSimplified:
					pFonts = new string[3]
					{
						"nsimsun",
						"simsun",
						"mingliu"
					};
					return true;
				case FontLanguageEnu.ChineseTraditional:
					pFonts = new string[3]
					{
						"mingliu",
						"nsimsun",
						"simsun"
					};
					return true;
				case FontLanguageEnu.Japanese:
					// Only Japanese and Korean honour pFixedWidth. The fixed-width Japanese keys
					// "ms-mincho" and "ms-gothic" differ from the proportional "ms-pmincho" and
					// "ms-pgothic" only by the "p".
					if (pFixedWidth)
					{
						if (pSerif)
						{
							// "nsimsun" stays behind the Japanese face as a second choice, so a
							// serif request still has a candidate if "ms-mincho" is not installed.
							pFonts = new string[2]
							{
								"ms-mincho",
								"nsimsun"
							};
						}
						else
						{
							pFonts = new string[2]
							{
								"ms-gothic",
								"yu-gothic-ui"
							};
						}
					}
					else if (pSerif)
					{
						pFonts = new string[2]
						{
							"ms-pmincho",
							"nsimsun"
						};
					}
					else
					{
						pFonts = new string[2]
						{
							"ms-pgothic",
							"yu-gothic-ui"
						};
					}
					return true;
				case FontLanguageEnu.Korean:
					// For Korean, the fixed-width serif and sans lists use the "-che" faces
					// ("batangche", "gulimche", "dotumche"). The proportional lists use their
					// counterparts without the suffix.
					if (pFixedWidth)
					{
						if (pSerif)
						{
							pFonts = new string[1]
							{
								"batangche"
							};
						}
						else
						{
							// For the fixed-width sans list, "malgungothic" comes before
							// "malgungothicregular". The proportional list at the else branch uses
							// the opposite order, so the two lists are not interchangeable.
							pFonts = new string[4]
							{
								"malgungothic",
								"malgungothicregular",
								"gulimche",
								"dotumche"
							};
						}
					}
					else if (pSerif)
					{
						pFonts = new string[1]
						{
							"batang"
						};
					}
					else
					{
						pFonts = new string[4]
						{
							"malgungothicregular",
							"malgungothic",
							"gulim",
							"dotum"
						};
					}
					return true;
				default:
					pFonts = null;
					return false;
			}
		}
		/// <summary>
		/// Returns the field value, which is a display-style name ("MS Gothic"), not a catalogue
		/// key.
		/// </summary>
		private string JapaneseSansSerifFamilyName => _defaultJapaneseSansSerifFont;

		/// <summary>
		/// Unlike the Japanese and Korean properties, this one returns the lowercase key "nsimsun",
		/// not a display name.
		/// </summary>
		private string ChinesesSimplifiedPriorityFamilyName => "nsimsun";

		private string KoreanSansSerifFamilyName => _defaultKoreanSansSerifFont;

		/// <summary>
		/// Picks a monospace family name from the application's interface language, not from the
		/// document. Anything other than an exact match on the three names below yields "Courier
		/// New".
		/// </summary>
		public string GetMonospaceFontName()
		{
			// CultureInfo.EnglishName includes the region for specific cultures, for example
			// "Japanese (Japan)". Only neutral cultures whose EnglishName is exactly "Japanese",
			// "Chinese" or "Korean" reach the CJK branches. Every other culture falls through to
			// the default.
			switch (LocalizationUtil.CurrentLanguage.CultureInfo.EnglishName)
			{
				case "Japanese":
					return JapaneseSansSerifFamilyName;
				case "Chinese":
					return ChinesesSimplifiedPriorityFamilyName;
				case "Korean":
					return KoreanSansSerifFamilyName;
				default:
					return "Courier New";
			}
		}

		/// <summary>
		/// This is an explicit interface implementation, so it can only be reached through an
		/// IFontNameProvider reference. It collects fallback keys for the interface language and
		/// the thread culture. Only Japanese and Korean contribute any keys, so every other locale
		/// ends with false and null.
		/// </summary>
		bool IFontNameProvider.TryGetFontsForCurrentLocale(bool pSerif, out string[] pFontNames)
		{
			List<System.Globalization.CultureInfo> cultures = new List<System.Globalization.CultureInfo>();
			List<string> fontNames = new List<string>();
			// The application's language is added first, so its fonts lead the resulting array.
			// The null checks let a missing language or culture be skipped instead of throwing.
			if (LocalizationUtil.CurrentLanguage != null && LocalizationUtil.CurrentLanguage.CultureInfo != null)
			{
				cultures.Add(LocalizationUtil.CurrentLanguage.CultureInfo);
			}
			// The process-wide default culture is preferred, and CurrentCulture is used only when
			// no default has been set. At most two cultures are therefore examined.
			if (System.Globalization.CultureInfo.DefaultThreadCurrentCulture != null)
			{
				cultures.Add(System.Globalization.CultureInfo.DefaultThreadCurrentCulture);
			}
			else if (System.Globalization.CultureInfo.CurrentCulture != null)
			{
				cultures.Add(System.Globalization.CultureInfo.CurrentCulture);
			}
			// If both cultures map to the same language, its keys are still added only once. For
			// example, a Korean interface on a Korean thread gives two entries, not four.
			HashSet<FontLanguageEnu> seenLanguages = new HashSet<FontLanguageEnu>();
			foreach (System.Globalization.CultureInfo culture in cultures)
			{
				FontLanguageEnu fontLanguageEnu = FontUtil.GetFontLanguageEnu(culture);
				if (!seenLanguages.Contains(fontLanguageEnu))
				{
					seenLanguages.Add(fontLanguageEnu);
					// Languages other than Japanese and Korean fall through without adding
					// anything. A Chinese locale therefore contributes nothing here, even though
					// TryGetDefaultsForLanguage has Chinese lists.
					switch (fontLanguageEnu)
					{
						case FontLanguageEnu.Japanese:
							if (pSerif)
							{
								fontNames.Add("ms-mincho");
							}
							else
							{
								fontNames.Add("ms-gothic");
							}
							break;
						case FontLanguageEnu.Korean:
							if (pSerif)
							{
								fontNames.Add("batang");
							}
							else
							{
								fontNames.Add("malgungothicregular");
							}
							// "malgungothic" is added for both serif and sans. A Korean sans
							// request gives ["malgungothicregular", "malgungothic"], and a serif
							// request gives ["batang", "malgungothic"].
							fontNames.Add("malgungothic");
							break;
					}
				}
			}
			// An empty result is reported as null rather than an empty array, so the return value
			// and the null test always agree.
			pFontNames = ((fontNames.Count > 0) ? fontNames.ToArray() : null);
			return pFontNames != null;
		}

		/// <summary>
		/// Gives candidate font keys for a Unicode block, most preferred first. Each call builds a
		/// new list, so a caller may change it without affecting other calls. The result is never
		/// null. An empty list means no font is suggested for that block, and that includes any
		/// block not listed here.
		/// </summary>
		public IEnumerable<string> GetFontsForUnicodeRange(UnicodeRangeEnu pRange, bool pSerif)
		{
			switch (pRange)
			{
				// Latin, Greek and Cyrillic base blocks share a single candidate each. If the
				// serif or sans face lacks a glyph, this list offers nothing further.
				case UnicodeRangeEnu.BasicLatin:
				case UnicodeRangeEnu.Latin1Supplement:
				case UnicodeRangeEnu.LatinExtendedA:
				case UnicodeRangeEnu.LatinExtendedB:
				case UnicodeRangeEnu.IPAExtensions:
				case UnicodeRangeEnu.SpacingModifierLetters:
				case UnicodeRangeEnu.CombiningDiacriticalMarks:
				case UnicodeRangeEnu.GreekAndCoptic:
				case UnicodeRangeEnu.Cyrillic:
				case UnicodeRangeEnu.CyrillicSupplement:
					if (pSerif)
					{
						return new List<string>
						{
							"timesnewromanpsmt"
						};
					}
					return new List<string>
					{
						"arialmt"
					};
				case UnicodeRangeEnu.Armenian:
					if (pSerif)
					{
						return new List<string>
						{
							"sylfaen"
						};
					}
					return new List<string>
					{
						"tahoma"
					};
				case UnicodeRangeEnu.Hebrew:
					if (pSerif)
					{
						return new List<string>
						{
							"timesnewromanpsmt"
						};
					}
					return new List<string>
					{
						"arialmt"
					};
				// For Arabic, "microsoftuighur" follows the Latin base face in both the serif and
				// sans lists. That gives a second candidate when the base face has no glyph.
				case UnicodeRangeEnu.Arabic:
					if (pSerif)
					{
						return new List<string>
						{
							"timesnewromanpsmt",
							"arabictypesetting",
							"microsoftuighur"
						};
					}
					return new List<string>
					{
						"arialmt",
						"microsoftuighur"
					};
				// Ranges that return a single key regardless of pSerif have only one known face in
				// the catalogue for that script.
				case UnicodeRangeEnu.Syriac:
					return new List<string>
					{
						"estrangeloedessa"
					};
				case UnicodeRangeEnu.ArabicSupplement:
					if (pSerif)
					{
						return new List<string>
						{
							"timesnewromanpsmt",
							"arabictypesetting",
							"microsoftuighur"
						};
					}
					return new List<string>
					{
						"arialmt",
						"microsoftuighur"
					};
				case UnicodeRangeEnu.Thaana:
					return new List<string>
					{
						"mvboli"
					};
				case UnicodeRangeEnu.NKo:
					return new List<string>
					{
						"ebrima"
					};
				// Empty lists mark blocks for which the catalogue holds no suggested face. Callers
				// must handle an empty result rather than index into it.
				case UnicodeRangeEnu.Samaritan:
				case UnicodeRangeEnu.Mandaic:
				case UnicodeRangeEnu.ArabicExtendedA:
					return new List<string>();
				case UnicodeRangeEnu.Devanagari:
					if (pSerif)
					{
						return new List<string>
						{
							"aparajita",
							"kokila"
						};
					}
					return new List<string>
					{
						"nirmalaui",
						"mangal",
						"utsaah"
					};
				case UnicodeRangeEnu.Bengali:
					return new List<string>
					{
						"nirmalaui",
						"vrinda"
					};
				case UnicodeRangeEnu.Gurmukhi:
					return new List<string>
					{
						"nirmalaui",
						"raavi"
					};
				case UnicodeRangeEnu.Gujarati:
					return new List<string>
					{
						"nirmalaui",
						"shruti"
					};
				case UnicodeRangeEnu.Oriya:
					return new List<string>
					{
						"nirmalaui",
						"kalinga"
					};
				// For Tamil, the sans list reuses "kalinga", which is the face also listed for
				// Oriya.
				case UnicodeRangeEnu.Tamil:
					if (pSerif)
					{
						return new List<string>
						{
							"vijaya"
						};
					}
					return new List<string>
					{
						"nirmalaui",
						"kalinga"
					};
				case UnicodeRangeEnu.Telugu:
					if (pSerif)
					{
						return new List<string>
						{
							"vani"
						};
					}
					return new List<string>
					{
						"nirmalaui",
						"gautami"
					};
				case UnicodeRangeEnu.Kannada:
					return new List<string>
					{
						"nirmalaui",
						"tunga"
					};
				case UnicodeRangeEnu.Malayalam:
					return new List<string>
					{
						"nirmalaui",
						"kartika"
					};
				case UnicodeRangeEnu.Sinhala:
					if (pSerif)
					{
						return new List<string>
						{
							"iskoolapota"
						};
					}
					return new List<string>
					{
						"nirmalaui"
					};
				case UnicodeRangeEnu.Thai:
					if (pSerif)
					{
						return new List<string>
						{
							"angsananew",
							"eucrosiaupc"
						};
					}
					return new List<string>
					{
						"browallianew",
						"cordianew"
					};
				case UnicodeRangeEnu.Lao:
					return new List<string>
					{
						"laoui",
						"dokchampa"
					};
				case UnicodeRangeEnu.Tibetan:
					return new List<string>
					{
						"microsofthimalaya"
					};
				case UnicodeRangeEnu.Myanmar:
					return new List<string>();
				case UnicodeRangeEnu.Georgian:
					return new List<string>
					{
						"sylfaen"
					};
				case UnicodeRangeEnu.HangulJamo:
					if (pSerif)
					{
						return new List<string>
						{
							"batang",
							"gungsuh"
						};
					}
					// Hangul sans lists put "malgungothicregular" before "malgungothic". This
					// matches the proportional Korean order in TryGetDefaultsForLanguage.
					return new List<string>
					{
						"malgungothicregular",
						"malgungothic",
						"gulim"
					};
				case UnicodeRangeEnu.Ethiopic:
				case UnicodeRangeEnu.EthiopicSupplement:
					return new List<string>
					{
						"nyala-regular"
					};
				case UnicodeRangeEnu.Cherokee:
					return new List<string>
					{
						"gadugi"
					};
				case UnicodeRangeEnu.UnifiedCanadianAboriginalSyllabics:
					return new List<string>
					{
						"gadugi",
						"euphemiacas"
					};
				case UnicodeRangeEnu.Ogham:
				case UnicodeRangeEnu.Runic:
					return new List<string>
					{
						"segoeuisymbol"
					};
				case UnicodeRangeEnu.Tagalog:
				case UnicodeRangeEnu.Hanunoo:
				case UnicodeRangeEnu.Buhid:
				case UnicodeRangeEnu.Tagbanwa:
					return new List<string>();
				case UnicodeRangeEnu.Khmer:
					if (pSerif)
					{
						return new List<string>
						{
							"daunpenh"
						};
					}
					return new List<string>
					{
						"khmerui",
						"moolboran"
					};
				case UnicodeRangeEnu.Mongolian:
					return new List<string>
					{
						"mongolianbaiti"
					};
				case UnicodeRangeEnu.UnifiedCanadianAboriginalSyllabicsExtended:
					return new List<string>
					{
						"gadugi"
					};
				case UnicodeRangeEnu.Limbu:
					return new List<string>();
				case UnicodeRangeEnu.TaiLe:
					return new List<string>
					{
						"microsofttaile"
					};
				case UnicodeRangeEnu.NewTaiLue:
					return new List<string>
					{
						"microsoftnewtailue"
					};
				case UnicodeRangeEnu.KhmerSymbols:
					if (pSerif)
					{
						return new List<string>
						{
							"daunpenh"
						};
					}
					return new List<string>
					{
						"khmerui",
						"moolboran"
					};
				case UnicodeRangeEnu.Buginese:
				case UnicodeRangeEnu.TaiTham:
				case UnicodeRangeEnu.Balinese:
				case UnicodeRangeEnu.Sundanese:
				case UnicodeRangeEnu.Batak:
				case UnicodeRangeEnu.Lepcha:
				case UnicodeRangeEnu.OlChiki:
					return new List<string>();
				case UnicodeRangeEnu.VedicExtensions:
					return new List<string>
					{
						"nirmalaui"
					};
				case UnicodeRangeEnu.PhoneticExtensionsSupplement:
				case UnicodeRangeEnu.CombiningDiacriticalMarksSupplement:
					return new List<string>();
				case UnicodeRangeEnu.GeneralPunctuation:
				case UnicodeRangeEnu.SuperscriptsAndSubscripts:
				case UnicodeRangeEnu.CurrencySymbols:
				case UnicodeRangeEnu.CombiningDiacriticalMarksForSymbols:
				case UnicodeRangeEnu.LetterlikeSymbols:
					if (pSerif)
					{
						return new List<string>
						{
							"timesnewromanpsmt"
						};
					}
					return new List<string>
					{
						"arialmt"
					};
				case UnicodeRangeEnu.NumberForms:
					if (pSerif)
					{
						return new List<string>
						{
							"timesnewromanpsmt",
							"segoeuisymbol"
						};
					}
					return new List<string>
					{
						"arialmt",
						"segoeuisymbol"
					};
				case UnicodeRangeEnu.Arrows:
					if (pSerif)
					{
						return new List<string>
						{
							"timesnewromanpsmt",
							"cambria",
							"segoeuisymbol"
						};
					}
					return new List<string>
					{
						"arialmt",
						"segoeuisymbol"
					};
				case UnicodeRangeEnu.MathematicalOperators:
					if (pSerif)
					{
						return new List<string>
						{
							"timesnewromanpsmt"
						};
					}
					return new List<string>
					{
						"arialmt",
						"calibri"
					};
				case UnicodeRangeEnu.MiscellaneousTechnical:
					if (pSerif)
					{
						return new List<string>
						{
							"timesnewromanpsmt",
							"cambriamath"
						};
					}
					return new List<string>
					{
						"arialmt",
						"cambriamath"
					};
				case UnicodeRangeEnu.ControlPictures:
					if (pSerif)
					{
						return new List<string>
						{
							"timesnewromanpsmt",
							"cambriamath",
							"segoeuisymbol"
						};
					}
					return new List<string>
					{
						"arialmt",
						"cambriamath",
						"segoeuisymbol"
					};
				case UnicodeRangeEnu.OpticalCharacterRecognition:
					if (pSerif)
					{
						return new List<string>
						{
							"timesnewromanpsmt",
							"ms-mincho"
						};
					}
					return new List<string>
					{
						"arialmt",
						"ms-gothic"
					};
				// From this block onward, several symbol ranges lead with the Japanese faces
				// "ms-mincho" or "ms-gothic" and use "segoeuisymbol" or the Cambria faces as later
				// fallbacks.
				case UnicodeRangeEnu.EnclosedAlphanumerics:
					if (pSerif)
					{
						return new List<string>
						{
							"ms-mincho",
							"cambria"
						};
					}
					return new List<string>
					{
						"ms-gothic",
						"segoeuisymbol"
					};
				case UnicodeRangeEnu.BoxDrawing:
					if (pSerif)
					{
						return new List<string>
						{
							"ms-mincho",
							"cambriamath"
						};
					}
					return new List<string>
					{
						"ms-gothic",
						"segoeuisymbol"
					};
				case UnicodeRangeEnu.BlockElements:
					if (pSerif)
					{
						return new List<string>
						{
							"cambria",
							"cambriamath"
						};
					}
					return new List<string>
					{
						"segoeuisymbol"
					};
				case UnicodeRangeEnu.GeometricShapes:
					return new List<string>
					{
						"segoeuisymbol",
						"lucidasansunicode"
					};
				case UnicodeRangeEnu.MiscellaneousSymbols:
					return new List<string>
					{
						"segoeuisymbol"
					};
				case UnicodeRangeEnu.Dingbats:
				case UnicodeRangeEnu.MiscellaneousMathematicalSymbolsA:
					if (pSerif)
					{
						return new List<string>
						{
							"ms-mincho"
						};
					}
					return new List<string>
					{
						"ms-gothic"
					};
				case UnicodeRangeEnu.SupplementalArrowsA:
				case UnicodeRangeEnu.BraillePatterns:
				case UnicodeRangeEnu.SupplementalArrowsB:
				case UnicodeRangeEnu.MiscellaneousMathematicalSymbolsB:
					if (pSerif)
					{
						return new List<string>
						{
							"ms-mincho",
							"segoeuisymbol"
						};
					}
					return new List<string>
					{
						"ms-gothic",
						"segoeuisymbol"
					};
				case UnicodeRangeEnu.SupplementalMathematicalOperators:
					if (pSerif)
					{
						return new List<string>
						{
							"cambria",
							"segoeuisymbol"
						};
					}
					return new List<string>
					{
						"segoeuisymbol"
					};
				case UnicodeRangeEnu.MiscellaneousSymbolsAndArrows:
					if (pSerif)
					{
						return new List<string>
						{
							"cambria",
							"cambriamath",
							"segoeuisymbol"
						};
					}
					return new List<string>
					{
						"segoeuisymbol"
					};
				case UnicodeRangeEnu.Glagolitic:
					return new List<string>
					{
						"segoeuisymbol"
					};
				case UnicodeRangeEnu.LatinExtendedC:
				case UnicodeRangeEnu.Coptic:
				case UnicodeRangeEnu.GeorgianSupplement:
				case UnicodeRangeEnu.Tifinagh:
					if (pSerif)
					{
						return new List<string>
						{
							"cambria",
							"cambriamath",
							"segoeuisymbol"
						};
					}
					return new List<string>
					{
						"segoeuisymbol"
					};
				case UnicodeRangeEnu.EthiopicExtended:
					return new List<string>();
				case UnicodeRangeEnu.CyrillicExtendedA:
					if (pSerif)
					{
						return new List<string>
						{
							"timesnewromanpsmt",
							"cambria",
							"couriernewpsmt"
						};
					}
					return new List<string>
					{
						"arialmt",
						"microsoftsansserif",
						"calibri"
					};
				case UnicodeRangeEnu.SupplementalPunctuation:
				case UnicodeRangeEnu.Lisu:
					return new List<string>();
				case UnicodeRangeEnu.Vai:
					return new List<string>
					{
						"ebrima"
					};
				case UnicodeRangeEnu.EthiopicExtendedA:
					return new List<string>
					{
						"nyala-regular"
					};
				case UnicodeRangeEnu.Bamum:
					return new List<string>();
#if UNICODE_RANGES_PAST_024 // a block that Mirilix.Fonts.UnicodeRangeEnu (024, the BMP blocks it numbers) does not hold
				case UnicodeRangeEnu.OSMANYA:
					return new List<string>
					{
						"ebrima"
					};
#endif
				case UnicodeRangeEnu.CJKRadicalsSupplement:
					if (pSerif)
					{
						return new List<string>
						{
							"mingliu",
							"meiryo",
							"meiryoui"
						};
					}
					return new List<string>
					{
						"simsun",
						"microsoftjhengheiregular",
						"meiryo",
						"meiryoui"
					};
				case UnicodeRangeEnu.KangxiRadicals:
					return new List<string>
					{
						"meiryo",
						"meiryoui"
					};
				case UnicodeRangeEnu.IdeographicDescriptionCharacters:
					return new List<string>
					{
						"simsun",
						"microsoftyahei",
						"microsoftyaheiui",
						"simhei",
						"kaiti"
					};
				case UnicodeRangeEnu.CJKSymbolsAndPunctuation:
					return new List<string>
					{
						"simsun",
						"microsoftyahei",
						"microsoftyaheiui"
					};
				case UnicodeRangeEnu.Hiragana:
				case UnicodeRangeEnu.Katakana:
					if (pSerif)
					{
						return new List<string>
						{
							"ms-mincho"
						};
					}
					return new List<string>
					{
						"ms-gothic",
						"meiryo",
						"meiryoui"
					};
				case UnicodeRangeEnu.Bopomofo:
					if (pSerif)
					{
						return new List<string>
						{
							"mingliu",
							"simsun",
							"microsoftyahei",
							"microsoftyaheiui"
						};
					}
					return new List<string>
					{
						"simsun",
						"microsoftyahei",
						"microsoftyaheiui",
						"microsoftjhengheiregular"
					};
				case UnicodeRangeEnu.HangulCompatibilityJamo:
					if (pSerif)
					{
						return new List<string>
						{
							"batang",
							"gungsuh"
						};
					}
					return new List<string>
					{
						"malgungothicregular",
						"malgungothic",
						"gulim",
						"dotum"
					};
				case UnicodeRangeEnu.Kanbun:
					if (pSerif)
					{
						return new List<string>
						{
							"mingliu",
							"meiryo",
							"microsoftyahei",
							"microsoftyaheiui",
							"microsoftjhengheiregular"
						};
					}
					return new List<string>
					{
						"meiryo",
						"microsoftyahei",
						"microsoftyaheiui",
						"microsoftjhengheiregular"
					};
				case UnicodeRangeEnu.BopomofoExtended:
					return new List<string>
					{
						"microsoftyahei",
						"microsoftyaheiui",
						"microsoftjhengheiregular"
					};
				case UnicodeRangeEnu.CJKStrokes:
					if (pSerif)
					{
						return new List<string>
						{
							"mingliu"
						};
					}
					return new List<string>
					{
						"microsoftjhengheiregular",
						"mingliu"
					};
				case UnicodeRangeEnu.KatakanaPhoneticExtensions:
					if (pSerif)
					{
						return new List<string>
						{
							"ms-mincho"
						};
					}
					return new List<string>
					{
						"ms-gothic",
						"meiryo"
					};
				case UnicodeRangeEnu.EnclosedCJKLettersAndMonths:
				case UnicodeRangeEnu.CJKCompatibility:
					if (pSerif)
					{
						return new List<string>
						{
							"ms-mincho",
							"batang",
							"gungsuh"
						};
					}
					return new List<string>
					{
						"ms-gothic",
						"meiryo",
						"malgungothicregular",
						"malgungothic",
						"gulim",
						"dotum"
					};
				case UnicodeRangeEnu.CJKUnifiedIdeographsExtensionA:
					if (pSerif)
					{
						return new List<string>
						{
							"mingliu",
							"simsun"
						};
					}
					return new List<string>
					{
						"simsun",
						"microsoftyahei",
						"microsoftyaheiui",
						"microsoftjhengheiregular"
					};
				case UnicodeRangeEnu.YijingHexagramSymbols:
					return new List<string>
					{
						"segoeuisymbol"
					};
				// Each language's face comes first per style: the Traditional Chinese face for
				// serif, and the Simplified face for sans. Japanese and Korean faces follow as
				// fallbacks for ideographs the first face does not cover.
				case UnicodeRangeEnu.CJKUnifiedIdeographs:
					if (pSerif)
					{
						return new List<string>
						{
							"mingliu",
							"ms-mincho",
							"batang",
							"gungsuh"
						};
					}
					return new List<string>
					{
						"simsun",
						"ms-gothic",
						"gulim",
						"microsoftyahei",
						"microsoftyaheiui"
					};
				case UnicodeRangeEnu.YiSyllables:
				case UnicodeRangeEnu.YiRadicals:
					return new List<string>
					{
						"microsoft-yi-baiti"
					};
#if UNICODE_RANGES_PAST_024 // a block that Mirilix.Fonts.UnicodeRangeEnu (024, the BMP blocks it numbers) does not hold
				case UnicodeRangeEnu.MUSICAL_SYMBOLS:
					return new List<string>();
#endif
#if UNICODE_RANGES_PAST_024 // a block that Mirilix.Fonts.UnicodeRangeEnu (024, the BMP blocks it numbers) does not hold
				case UnicodeRangeEnu.ANCIENT_SYMBOLS:
					return new List<string>
					{
						"ebrima"
					};
#endif
#if UNICODE_RANGES_PAST_024 // a block that Mirilix.Fonts.UnicodeRangeEnu (024, the BMP blocks it numbers) does not hold
				case UnicodeRangeEnu.MATHEMATICAL_ALPHANUMERIC_SYMBOLS:
					return new List<string>
					{
						"cambria",
						"cambriamath"
					};
#endif
#if UNICODE_RANGES_PAST_024 // a block that Mirilix.Fonts.UnicodeRangeEnu (024, the BMP blocks it numbers) does not hold
				case UnicodeRangeEnu.MENDE_KIKAKUI:
					return new List<string>();
#endif
				case UnicodeRangeEnu.VerticalForms:
					if (pSerif)
					{
						return new List<string>
						{
							"timesnewromanpsmt",
							"couriernewpsmt"
						};
					}
					return new List<string>
					{
						"arialmt",
						"microsoftsansserif",
						"calibri"
					};
				case UnicodeRangeEnu.SmallFormVariants:
					if (pSerif)
					{
						return new List<string>
						{
							"timesnewromanpsmt",
							"couriernewpsmt"
						};
					}
					return new List<string>
					{
						"arialmt",
						"microsoftsansserif"
					};
#if UNICODE_RANGES_PAST_024 // a block that Mirilix.Fonts.UnicodeRangeEnu (024, the BMP blocks it numbers) does not hold
				case UnicodeRangeEnu.KANA_SUPPLEMENT:
					return new List<string>();
#endif
				case UnicodeRangeEnu.DevanagariExtended:
					return new List<string>
					{
						"nirmalaui"
					};
				case UnicodeRangeEnu.Phagspa:
					return new List<string>
					{
						"microsoftphagspa"
					};
				case UnicodeRangeEnu.Saurashtra:
				case UnicodeRangeEnu.KayahLi:
				case UnicodeRangeEnu.Rejang:
				case UnicodeRangeEnu.Javanese:
				case UnicodeRangeEnu.Cham:
				case UnicodeRangeEnu.MyanmarExtendedA:
				case UnicodeRangeEnu.TaiViet:
				case UnicodeRangeEnu.MeeteiMayek:
				case UnicodeRangeEnu.ModifierToneLetters:
				case UnicodeRangeEnu.LatinExtendedD:
				case UnicodeRangeEnu.SylotiNagri:
				case UnicodeRangeEnu.CommonIndicNumberForms:
				case UnicodeRangeEnu.MyanmarExtendedB:
				case UnicodeRangeEnu.LatinExtendedE:
				case UnicodeRangeEnu.CherokeeSupplement:
					return new List<string>();
				case UnicodeRangeEnu.HangulJamoExtendedA:
					if (pSerif)
					{
						return new List<string>
						{
							"batang",
							"gungsuh"
						};
					}
					return new List<string>
					{
						"malgungothicregular",
						"malgungothic",
						"gulim",
						"dotum"
					};
				case UnicodeRangeEnu.VariationSelectors:
				case UnicodeRangeEnu.Specials:
#if UNICODE_RANGES_PAST_024 // a block that Mirilix.Fonts.UnicodeRangeEnu (024, the BMP blocks it numbers) does not hold
				case UnicodeRangeEnu.TAGS:
#endif
				case UnicodeRangeEnu.PrivateUseArea:
				case UnicodeRangeEnu.AlphabeticPresentationForms:
					return new List<string>();
				case UnicodeRangeEnu.CJKCompatibilityIdeographs:
					if (pSerif)
					{
						return new List<string>
						{
							"batang",
							"gungsuh",
							"meiryo",
							"meiryoui"
						};
					}
					return new List<string>
					{
						"gulim",
						"meiryo",
						"meiryoui"
					};
				case UnicodeRangeEnu.CombiningHalfMarks:
					if (pSerif)
					{
						return new List<string>
						{
							"timesnewromanpsmt",
							"couriernewpsmt"
						};
					}
					return new List<string>
					{
						"arialmt",
						"microsoftsansserif"
					};
				case UnicodeRangeEnu.ArabicPresentationFormsA:
					if (pSerif)
					{
						return new List<string>
						{
							"timesnewromanpsmt",
							"arabictypesetting"
						};
					}
					return new List<string>
					{
						"arialmt",
						"arabictypesetting"
					};
#if UNICODE_RANGES_PAST_024 // a block that Mirilix.Fonts.UnicodeRangeEnu (024, the BMP blocks it numbers) does not hold
				case UnicodeRangeEnu.SYRIAC_SUPPLEMENT:
					return new List<string>
					{
						"arialmt",
						"arabictypesetting"
					};
#endif
				case UnicodeRangeEnu.CJKCompatibilityForms:
					return new List<string>
					{
						"simsun",
						"malgungothicregular",
						"malgungothic",
						"microsoftyahei",
						"microsoftyaheiui",
						"microsoftjhengheiregular"
					};
				case UnicodeRangeEnu.LatinExtendedAdditional:
					if (pSerif)
					{
						return new List<string>
						{
							"timesnewromanpsmt",
							"couriernewpsmt"
						};
					}
					return new List<string>
					{
						"arialmt",
						"microsoftsansserif"
					};
				// Extension B and C leave out "simsun" and the Japanese and Korean faces, so only
				// the listed Chinese faces are offered.
#if UNICODE_RANGES_PAST_024 // a block that Mirilix.Fonts.UnicodeRangeEnu (024, the BMP blocks it numbers) does not hold
				case UnicodeRangeEnu.CJK_UNIFIED_IDEOGRAPHS_EXTENSION_B:
				case UnicodeRangeEnu.CJK_UNIFIED_IDEOGRAPHS_EXTENSION_C:
					if (pSerif)
					{
						return new List<string>
						{
							"mingliu",
							"microsoftyahei",
							"microsoftyaheiui",
							"microsoftjhengheiregular"
						};
					}
					return new List<string>
					{
						"microsoftyahei",
						"microsoftyaheiui",
						"microsoftjhengheiregular"
					};
#endif
				case UnicodeRangeEnu.ArabicPresentationFormsB:
					if (pSerif)
					{
						return new List<string>
						{
							"timesnewromanpsmt",
							"arabictypesetting",
							"andalus",
							"traditionalarabic"
						};
					}
					return new List<string>
					{
						"arialmt",
						"arabictypesetting",
						"andalus",
						"traditionalarabic"
					};
				// Greek Extended returns the Courier key for both styles, so a serif or sans
				// request gets a fixed-width face for these characters.
				case UnicodeRangeEnu.GreekExtended:
					return new List<string>
					{
						"couriernewpsmt"
					};
#if UNICODE_RANGES_PAST_024 // a block that Mirilix.Fonts.UnicodeRangeEnu (024, the BMP blocks it numbers) does not hold
				case UnicodeRangeEnu.CJK_UNIFIED_IDEOGRAPHS_EXTENSION_D:
					if (pSerif)
					{
						return new List<string>
						{
							"ms-mincho",
							"batang",
							"microsoftyahei",
							"microsoftyaheiui",
							"microsoftjhengheiregular"
						};
					}
					return new List<string>
					{
						"ms-gothic",
						"meiryo",
						"malgungothicregular",
						"malgungothic",
						"gulim",
						"microsoftyahei",
						"microsoftyaheiui",
						"microsoftjhengheiregular"
					};
#endif
				// Blocks with no case here, including values added to UnicodeRangeEnu later, get
				// an empty list rather than an exception.
				default:
					return new List<string>();
			}
		}
	}
}
