/*
 * Maps between the fourteen standard PDF base-font names, their comma-style alternates, short
 * resource codes, display family names and style flags, and loads or embeds the matching Type1
 * font program from resources bundled into the assembly. Each mapping is a switch on exact strings
 * or enum members, and any input it does not recognise falls to a fixed answer, such as None,
 * null, false or Helvetica, depending on the method. LoadStandardFont and EmbedStandardFont both
 * reach the font bytes through LoadFontResource, which turns a FILE_ constant into a resource
 * path. EmbedStandardFont then parses the program to fill a width table and a font descriptor, and
 * stores the whole program compressed as the descriptor's font file. The only shared state is the
 * two static font items built once by the static constructor.
 */
using DradeZa.Fonts.Cache.FontItem;
using System;
using System.Collections.Generic;
namespace DradeZa.Fonts.Type1.Standard14
{
    /// <summary>
    /// Every member is static, so the class holds no per-document state; all the lookups below read
    /// only constants.
    /// </summary>
    public static class Standard14
    {
        /// <summary>
        /// Fourteen real faces plus None, which stands for a name that none of the lookups
        /// recognised.
        /// </summary>
        public enum Standard14Enu
        {
            Courier,
            CourierBold,
            CourierOblique,
            CourierBoldOblique,
            Helvetica,
            HelveticaBold,
            HelveticaOblique,
            HelveticaBoldOblique,
            Times,
            TimesBold,
            TimesOblique,
            TimesBoldOblique,
            Symbol,
            Zapfdingbats,
            /// <summary>
            /// None is returned for unknown names by GetStandardFromName and GetFontEnu;
            /// GetNameFromStandard, GetResourceNameFromStandard and GetFontDisplayName return null
            /// for it.
            /// </summary>
            None
        }

        /// <summary>
        /// The members are bit flags, so bold-italic is Bold | Italic, the value 3, as GetFontStyle
        /// returns for the bold-oblique faces.
        /// </summary>
        [Flags]
        public enum FontStyleEnu
        {
            None = 0x00,
            Bold = 0x01,
            Italic = 0x02
        }

        /// <summary>
        /// Display family names that GetFontDisplayName returns for each group of faces; GetFontEnu
        /// matches the Courier and Times constants, and literals equal to the other three, to go
        /// the other way.
        /// </summary>
        public const string FONT_DISPLAY_ARIAL = "Arial";
        public const string FONT_DISPLAY_COURIER = "Courier New";
        public const string FONT_DISPLAY_TIMES = "Times New Roman";
        public const string FONT_DISPLAY_SYMBOL = "Symbol";
        public const string FONT_DISPLAY_ZAPFDINGBATS = "ZapfDingbats";

        /// <summary>
        /// Each face has a PostScript name, an alternate name written as base name plus a comma and
        /// style, and a FILE_ constant naming the bundled resource; IsStandardFont,
        /// LoadStandardFont and EmbedStandardFont accept both name forms.
        /// </summary>
        public const string COURIER = "Courier";
        public const string COURIER_ALTERNATE = "CourierNew";
        /// <summary>
        /// FILE_ values are plain file names; LoadFontResource prefixes them with the namespace to
        /// form the embedded resource path.
        /// </summary>
        public const string FILE_COURIER = "cosh____.zip";

        public const string COURIER_BOLD = "Courier-Bold";
        public const string COURIER_BOLD_ALTERNATE = "CourierNew,Bold";
        public const string FILE_COURIER_BOLD = "cobsh___.zip";

        public const string COURIER_BOLDOBLIQUE = "Courier-BoldOblique";
        public const string COURIER_BOLDOBLIQUE_ALTERNATE = "CourierNew,BoldItalic";
        public const string FILE_COURIER_BOLDOBLIQUE = "cobosh__.zip";

        public const string COURIER_OBLIQUE = "Courier-Oblique";
        public const string COURIER_OBLIQUE_ALTERNATE = "CourierNew,Italic";
        public const string FILE_COURIER_OBLIQUE = "coosh___.zip";

        public const string HELVETICA = "Helvetica";
        public const string HELVETICA_ALTERNATE = "Arial";
        public const string FILE_HELVETICA = "hesh____.zip";

        public const string HELVETICA_BOLD = "Helvetica-Bold";
        public const string HELVETICA_BOLD_ALTERNATE = "Arial,Bold";
        public const string FILE_HELVETICA_BOLD = "hebsh___.zip";

        public const string HELVETICA_BOLDOBLIQUE = "Helvetica-BoldOblique";
        public const string HELVETICA_BOLDOBLIQUE_ALTERNATE = "Arial,BoldItalic";
        public const string FILE_HELVETICA_BOLDOBLIQUE = "hebosh__.zip";

        public const string HELVETICA_OBLIQUE = "Helvetica-Oblique";
        public const string HELVETICA_OBLIQUE_ALTERNATE = "Arial,Italic";
        public const string FILE_HELVETICA_OBLIQUE = "heosh___.zip";

        /// <summary>
        /// Symbol has no alternate form, so only this exact name reaches its cases in the switches
        /// below.
        /// </summary>
        public const string SYMBOL = "Symbol";
        public const string FILE_SYMBOL = "sysh____.zip";

        public const string TIMES = "Times-Roman";
        public const string TIMES_ALTERNATE = "TimesNewRoman";
        public const string FILE_TIMES = "tersh___.zip";

        public const string TIMES_BOLD = "Times-Bold";
        public const string TIMES_BOLD_ALTERNATE = "TimesNewRoman,Bold";
        public const string FILE_TIMES_BOLD = "tebsh___.zip";

        public const string TIMES_BOLDOBLIQUE = "Times-BoldItalic";
        public const string TIMES_BOLDOBLIQUE_ALTERNATE = "TimesNewRoman,BoldItalic";
        public const string FILE_TIMES_BOLDOBLIQUE = "tebish__.zip";

        public const string TIMES_OBLIQUE = "Times-Italic";
        public const string TIMES_OBLIQUE_ALTERNATE = "TimesNewRoman,Italic";
        public const string FILE_TIMES_OBLIQUE = "teish___.zip";

        /// <summary>
        /// Like Symbol, ZapfDingbats has a single accepted name and no comma-style alternate.
        /// </summary>
        public const string ZAPFDINGBATS = "ZapfDingbats";
        public const string FILE_ZAPFDINGBATS = "wibsh___.zip";
        
        /// <summary>
        /// Built once by the static constructor as a Helvetica item; nothing in this class
        /// reassigns it afterwards.
        /// </summary>
        internal static AFontItem DefaultFontItem = null;

        /// <summary>
        /// Built once by the static constructor for the Symbol face, alongside DefaultFontItem.
        /// </summary>
        internal static AFontItem SymbolFontItem = null;

        /// <summary>
        /// Runs once before the first use of the class; it sets PostscriptName explicitly on both
        /// items after constructing them from the enum value.
        /// </summary>
        static Standard14()
        {
            DefaultFontItem = new DradeZa.Fonts.Cache.FontItem.StandardFontItem(Standard14.Standard14Enu.Helvetica);
            DefaultFontItem.PostscriptName = Standard14.HELVETICA;
            SymbolFontItem = new DradeZa.Fonts.Cache.FontItem.StandardFontItem(Standard14.Standard14Enu.Symbol);
            SymbolFontItem.PostscriptName = "Symbol";
        }

        /// <summary>
        /// Exact, case-sensitive match on the PostScript names only; alternates such as
        /// "Arial,Bold" are not listed here, so they give None.
        /// </summary>
        public static Standard14Enu GetStandardFromName(string pName)
        {
            switch (pName)
            {
                case COURIER: return Standard14Enu.Courier;
                case COURIER_BOLD: return Standard14Enu.CourierBold;
                case COURIER_OBLIQUE: return Standard14Enu.CourierOblique;
                case COURIER_BOLDOBLIQUE: return Standard14Enu.CourierBoldOblique;
                case HELVETICA: return Standard14Enu.Helvetica;
                case HELVETICA_BOLD: return Standard14Enu.HelveticaBold;
                case HELVETICA_OBLIQUE: return Standard14Enu.HelveticaOblique;
                case HELVETICA_BOLDOBLIQUE: return Standard14Enu.HelveticaBoldOblique;
                case TIMES: return Standard14Enu.Times;
                case TIMES_BOLD: return Standard14Enu.TimesBold;
                case TIMES_OBLIQUE: return Standard14Enu.TimesOblique;
                case TIMES_BOLDOBLIQUE: return Standard14Enu.TimesBoldOblique;
                // SYMBOL shares its text with FONT_DISPLAY_SYMBOL, so the display name and the
                // base name both land here.
                case SYMBOL: return Standard14Enu.Symbol;
                case ZAPFDINGBATS: return Standard14Enu.Zapfdingbats;
                default: return Standard14Enu.None;
            }
        }

        /// <summary>
        /// Inverse of GetStandardFromName for the fourteen faces: each member maps back to the same
        /// constant that name lookup accepts, so a round trip returns the starting value.
        /// </summary>
        public static string GetNameFromStandard(Standard14Enu pEnu)
        {
            switch (pEnu)
            {
                case Standard14Enu.Courier: return COURIER;
                case Standard14Enu.CourierBold: return COURIER_BOLD;
                case Standard14Enu.CourierOblique: return COURIER_OBLIQUE;
                case Standard14Enu.CourierBoldOblique: return COURIER_BOLDOBLIQUE;
                case Standard14Enu.Helvetica: return HELVETICA;
                case Standard14Enu.HelveticaBold: return HELVETICA_BOLD;
                case Standard14Enu.HelveticaOblique: return HELVETICA_OBLIQUE;
                case Standard14Enu.HelveticaBoldOblique: return HELVETICA_BOLDOBLIQUE;
                case Standard14Enu.Times: return TIMES;
                case Standard14Enu.TimesBold: return TIMES_BOLD;
                case Standard14Enu.TimesOblique: return TIMES_OBLIQUE;
                case Standard14Enu.TimesBoldOblique: return TIMES_BOLDOBLIQUE;
                case Standard14Enu.Symbol: return SYMBOL;
                case Standard14Enu.Zapfdingbats: return ZAPFDINGBATS;
                // None, or any integer cast to the enum outside the fourteen faces, gives null, so
                // callers must handle a missing name.
                default: return null;
            }
        }

        /// <summary>
        /// Produces short resource codes; GetStandardFromResourceName accepts each of them back
        /// after lowercasing, for example "HelvBld" becomes "helvbld" and returns HelveticaBold.
        /// </summary>
        public static string GetResourceNameFromStandard(Standard14Enu pEnu)
        {
            switch (pEnu)
            {
                case Standard14Enu.Courier: return "Cour";
                case Standard14Enu.CourierBold: return "CourBld";
                case Standard14Enu.CourierOblique: return "CourObl";
                case Standard14Enu.CourierBoldOblique: return "CourBldObl";
                case Standard14Enu.Helvetica: return "Helv";
                case Standard14Enu.HelveticaBold: return "HelvBld";
                case Standard14Enu.HelveticaOblique: return "HelvObl";
                case Standard14Enu.HelveticaBoldOblique: return "HelvBldObl";
                case Standard14Enu.Times: return "Times";
                case Standard14Enu.TimesBold: return "TimesBld";
                case Standard14Enu.TimesOblique: return "TimesObl";
                case Standard14Enu.TimesBoldOblique: return "TimesBldObl";
                case Standard14Enu.Symbol: return "Symb";
                case Standard14Enu.Zapfdingbats: return "Zapf";
                default: return null;
            }
        }

        /// <summary>
        /// Unlike the other lookups, this one never returns None: a null or unrecognised code falls
        /// back to Helvetica.
        /// </summary>
        public static Standard14Enu GetStandardFromResourceName(string pResourceName)
        {
            // Handled first because ToLower on a null reference would throw.
            if (pResourceName == null)
            {
                return Standard14Enu.Helvetica;
            }

            // Lowercasing makes the match case-insensitive, so "HELV", "Helv" and "helv" all
            // select Helvetica.
            string loLower = pResourceName.ToLower();

            switch (loLower)
            {
                case "cour": return Standard14Enu.Courier;
                case "courbld": return Standard14Enu.CourierBold;
                case "courobl": return Standard14Enu.CourierOblique;
                case "courbldobl": return Standard14Enu.CourierBoldOblique;
                case "helv": return Standard14Enu.Helvetica;
                case "helvbld": return Standard14Enu.HelveticaBold;
                case "helvobl": return Standard14Enu.HelveticaOblique;
                case "helvbldobl": return Standard14Enu.HelveticaBoldOblique;
                // "tiro" is an extra code accepted for Times that GetResourceNameFromStandard
                // never produces; that method always gives "Times" for this face.
                case "tiro":
                case "times": return Standard14Enu.Times;
                case "timesbld": return Standard14Enu.TimesBold;
                case "timesobl": return Standard14Enu.TimesOblique;
                case "timesbldobl": return Standard14Enu.TimesBoldOblique;
                case "symb": return Standard14Enu.Symbol;
                case "zapf": return Standard14Enu.Zapfdingbats;
                // An unknown code such as "foo" returns Helvetica rather than None, matching the
                // null case above.
                default: return Standard14Enu.Helvetica;
            }
        }

        /// <summary>
        /// Collapses each four-face family to one display name; style is dropped here and recovered
        /// separately through GetFontStyle.
        /// </summary>
        public static string GetFontDisplayName(Standard14.Standard14Enu pEnu)
        {
            switch (pEnu)
            {
                case Standard14Enu.Helvetica:
                case Standard14Enu.HelveticaBold:
                case Standard14Enu.HelveticaOblique:
                case Standard14Enu.HelveticaBoldOblique:
                    return FONT_DISPLAY_ARIAL;
                case Standard14Enu.Courier:
                case Standard14Enu.CourierBold:
                case Standard14Enu.CourierOblique:
                case Standard14Enu.CourierBoldOblique:
                    return FONT_DISPLAY_COURIER;
                case Standard14Enu.Times:
                case Standard14Enu.TimesBold:
                case Standard14Enu.TimesOblique:
                case Standard14Enu.TimesBoldOblique:
                    return FONT_DISPLAY_TIMES;
                case Standard14Enu.Symbol:
                    return FONT_DISPLAY_SYMBOL;
                case Standard14Enu.Zapfdingbats:
                    return FONT_DISPLAY_ZAPFDINGBATS;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Only Symbol and ZapfDingbats count as symbolic; all other members, None included, give
        /// false.
        /// </summary>
        public static bool IsSymbolic(Standard14.Standard14Enu pEnu)
        {
            switch (pEnu)
            {
                case Standard14Enu.Symbol:
                case Standard14Enu.Zapfdingbats:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Compares ignoring case against SYMBOL, ZAPFDINGBATS and two further literal names; pName
        /// must not be null because it becomes the receiver of Equals in EqualsIgnoreCase.
        /// </summary>
        public static bool IsSymbolic(string pName)
        {
            if (Standard14.EqualsIgnoreCase(pName, SYMBOL) ||
                Standard14.EqualsIgnoreCase(pName, "SymbolSH") ||
                Standard14.EqualsIgnoreCase(pName, ZAPFDINGBATS) ||
                Standard14.EqualsIgnoreCase(pName, "WingedBatsSH"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Ordinal comparison that ignores case, so the result does not depend on the current
        /// culture.
        /// </summary>
        private static bool EqualsIgnoreCase(string pFirst, string pSecond)
        {
            return pFirst.Equals(pSecond, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Reads style from the enum member alone; the oblique faces report Italic, since the enum
        /// uses oblique where the flags use italic.
        /// </summary>
        public static FontStyleEnu GetFontStyle(Standard14Enu pEnu)
        {
            switch (pEnu)
            {
                case Standard14Enu.Courier:
                case Standard14Enu.Helvetica:
                case Standard14Enu.Times:
                case Standard14Enu.Symbol:
                case Standard14Enu.Zapfdingbats:
                // None and the default share the plain branch, so any unrecognised value reports
                // no style.
                case Standard14Enu.None:
                default:
                    return FontStyleEnu.None;
                case Standard14Enu.CourierOblique:
                case Standard14Enu.HelveticaOblique:
                case Standard14Enu.TimesOblique:
                    return FontStyleEnu.Italic;
                case Standard14Enu.CourierBold:
                case Standard14Enu.HelveticaBold:
                case Standard14Enu.TimesBold:
                    return FontStyleEnu.Bold;
                case Standard14Enu.CourierBoldOblique:
                case Standard14Enu.HelveticaBoldOblique:
                case Standard14Enu.TimesBoldOblique:
                    return FontStyleEnu.Bold | FontStyleEnu.Italic;
            }
        }

        /// <summary>
        /// Inverse of GetFontDisplayName combined with GetFontStyle: an exact, case-sensitive
        /// display family name plus style picks a face, e.g. ("Times New Roman", Bold) gives
        /// TimesBold.
        /// </summary>
        public static Standard14Enu GetFontEnu(string pFontName, FontStyleEnu pFontStyleEnu)
        {
            switch (pFontName)
            {
                // This literal has the same text as FONT_DISPLAY_ARIAL, so the Helvetica display
                // name returned by GetFontDisplayName matches here.
                case "Arial":
                    if (pFontStyleEnu == FontStyleEnu.None)
                    {
                        return Standard14Enu.Helvetica;
                    }
                    if (pFontStyleEnu == FontStyleEnu.Bold)
                    {
                        return Standard14Enu.HelveticaBold;
                    }
                    if (pFontStyleEnu == FontStyleEnu.Italic)
                    {
                        return Standard14Enu.HelveticaOblique;
                    }
                    // Only None, Bold and Italic are tested separately, so Bold | Italic, and any
                    // other flag value, ends on the bold-oblique face.
                    return Standard14Enu.HelveticaBoldOblique;
                case FONT_DISPLAY_COURIER:
                    if (pFontStyleEnu == FontStyleEnu.None)
                    {
                        return Standard14Enu.Courier;
                    }
                    if (pFontStyleEnu == FontStyleEnu.Bold)
                    {
                        return Standard14Enu.CourierBold;
                    }
                    if (pFontStyleEnu == FontStyleEnu.Italic)
                    {
                        return Standard14Enu.CourierOblique;
                    }
                    return Standard14Enu.CourierBoldOblique;
                case FONT_DISPLAY_TIMES:
                    if (pFontStyleEnu == FontStyleEnu.None)
                    {
                        return Standard14Enu.Times;
                    }
                    if (pFontStyleEnu == FontStyleEnu.Bold)
                    {
                        return Standard14Enu.TimesBold;
                    }
                    if (pFontStyleEnu == FontStyleEnu.Italic)
                    {
                        return Standard14Enu.TimesOblique;
                    }
                    return Standard14Enu.TimesBoldOblique;
                // Symbol and ZapfDingbats have one face each, so the style argument is ignored for
                // them.
                case "Symbol":
                    return Standard14Enu.Symbol;
                case "ZapfDingbats":
                    return Standard14Enu.Zapfdingbats;
                default:
                    return Standard14.Standard14Enu.None;
            }
        }

        /// <summary>
        /// Creates one StandardFontItem per enum value, taken in declaration order, so the list has
        /// fifteen items, None included, and a new list is built on each call.
        /// </summary>
        public static List<AFontItem> GetFontMatchItems()
        {
            System.Collections.Generic.List<DradeZa.Fonts.Cache.FontItem.AFontItem> list = new System.Collections.Generic.List<DradeZa.Fonts.Cache.FontItem.AFontItem>();
            // Enum.GetValues returns a plain Array, and the foreach below casts each element back
            // to the enum type.
            Array values = System.Enum.GetValues(typeof(DradeZa.Fonts.Type1.Standard14.Standard14.Standard14Enu));
            foreach (DradeZa.Fonts.Type1.Standard14.Standard14.Standard14Enu value in values)
            {
                list.Add(new DradeZa.Fonts.Cache.FontItem.StandardFontItem(value));
            }
            return list;
        }

        /// <summary>
        /// Accepts both the PostScript name and the comma-style alternate for each face, matching
        /// exactly and case-sensitively; pFamilyName receives the base family name, e.g.
        /// "Arial,Italic" gives true with family HELVETICA.
        /// </summary>
        public static bool IsStandardFont(string pFontName, out bool pSymbolic, out string pFamilyName)
        {
            // Outputs are set before the switch so that an unrecognised name returns false with
            // pSymbolic false and pFamilyName null.
            pSymbolic = false;
            pFamilyName = null;

            switch (pFontName)
            {
                case COURIER_ALTERNATE:
                case COURIER:
                case COURIER_BOLD_ALTERNATE:
                case COURIER_BOLD:
                case COURIER_BOLDOBLIQUE_ALTERNATE:
                case COURIER_BOLDOBLIQUE:
                case COURIER_OBLIQUE_ALTERNATE:
                case COURIER_OBLIQUE:
                    pFamilyName = COURIER;
                    return true;
                case HELVETICA_ALTERNATE:
                case HELVETICA:
                case HELVETICA_BOLD_ALTERNATE:
                case HELVETICA_BOLD:
                case HELVETICA_BOLDOBLIQUE_ALTERNATE:
                case HELVETICA_BOLDOBLIQUE:
                case HELVETICA_OBLIQUE_ALTERNATE:
                case HELVETICA_OBLIQUE:
                    pFamilyName = HELVETICA;
                    return true;
                case TIMES_ALTERNATE:
                case TIMES:
                case TIMES_BOLD_ALTERNATE:
                case TIMES_BOLD:
                case TIMES_BOLDOBLIQUE_ALTERNATE:
                case TIMES_BOLDOBLIQUE:
                case TIMES_OBLIQUE_ALTERNATE:
                case TIMES_OBLIQUE:
                    pFamilyName = TIMES;
                    return true;
                // The two symbolic faces are the only cases that set pSymbolic to true.
                case SYMBOL:
                    pFamilyName = SYMBOL;
                    pSymbolic = true;
                    return true;
                case ZAPFDINGBATS:
                    pFamilyName = SYMBOL;
                    pSymbolic = true;
                    return true;
            }

            // Reached for every name the switch does not list, including the display names
            // FONT_DISPLAY_COURIER and FONT_DISPLAY_TIMES.
            return false;
        }
        
        /// <summary>
        /// Picks the bundled resource for the name with the same case list as IsStandardFont and
        /// parses it into a Type1Font with a new provider and interpreter on each call; an
        /// unrecognised name returns null without opening any resource.
        /// </summary>
        public static Mirilix.Fonts.Type1.Type1Font LoadStandardFont(string pFontName)
        {
            // Both objects are local, so separate calls do not share interpreter state.
            FontServiceProvider loFontServiceProvider = new FontServiceProvider();
            Mirilix.PostScript.PSInterpreter loPSInterpreter = new Mirilix.PostScript.PSInterpreter();
            Mirilix.Fonts.Type1.Type1Font result;
            try
            {
                switch (pFontName)
                {
                    case COURIER_ALTERNATE:
                    case COURIER:
                        result = new Mirilix.Fonts.Type1.Type1Font(loFontServiceProvider, loPSInterpreter, LoadFontResource(Standard14.FILE_COURIER));
                        break;
                    case COURIER_BOLD_ALTERNATE:
                    case COURIER_BOLD:
                        result = new Mirilix.Fonts.Type1.Type1Font(loFontServiceProvider, loPSInterpreter, LoadFontResource(Standard14.FILE_COURIER_BOLD));
                        break;
                    case COURIER_BOLDOBLIQUE_ALTERNATE:
                    case COURIER_BOLDOBLIQUE:
                        result = new Mirilix.Fonts.Type1.Type1Font(loFontServiceProvider, loPSInterpreter, LoadFontResource(Standard14.FILE_COURIER_BOLDOBLIQUE));
                        break;
                    case COURIER_OBLIQUE_ALTERNATE:
                    case COURIER_OBLIQUE:
                        result = new Mirilix.Fonts.Type1.Type1Font(loFontServiceProvider, loPSInterpreter, LoadFontResource(Standard14.FILE_COURIER_OBLIQUE));
                        break;
                    case HELVETICA_ALTERNATE:
                    case HELVETICA:
                        result = new Mirilix.Fonts.Type1.Type1Font(loFontServiceProvider, loPSInterpreter, LoadFontResource(Standard14.FILE_HELVETICA));
                        break;
                    case HELVETICA_BOLD_ALTERNATE:
                    case HELVETICA_BOLD:
                        result = new Mirilix.Fonts.Type1.Type1Font(loFontServiceProvider, loPSInterpreter, LoadFontResource(Standard14.FILE_HELVETICA_BOLD));
                        break;
                    case HELVETICA_BOLDOBLIQUE_ALTERNATE:
                    case HELVETICA_BOLDOBLIQUE:
                        result = new Mirilix.Fonts.Type1.Type1Font(loFontServiceProvider, loPSInterpreter, LoadFontResource(Standard14.FILE_HELVETICA_BOLDOBLIQUE));
                        break;
                    case HELVETICA_OBLIQUE_ALTERNATE:
                    case HELVETICA_OBLIQUE:
                        result = new Mirilix.Fonts.Type1.Type1Font(loFontServiceProvider, loPSInterpreter, LoadFontResource(Standard14.FILE_HELVETICA_OBLIQUE));
                        break;
                    case SYMBOL:
                        result = new Mirilix.Fonts.Type1.Type1Font(loFontServiceProvider, loPSInterpreter, LoadFontResource(Standard14.FILE_SYMBOL));
                        break;
                    case TIMES_ALTERNATE:
                    case TIMES:
                        result = new Mirilix.Fonts.Type1.Type1Font(loFontServiceProvider, loPSInterpreter, LoadFontResource(Standard14.FILE_TIMES));
                        break;
                    case TIMES_BOLD_ALTERNATE:
                    case TIMES_BOLD:
                        result = new Mirilix.Fonts.Type1.Type1Font(loFontServiceProvider, loPSInterpreter, LoadFontResource(Standard14.FILE_TIMES_BOLD));
                        break;
                    case TIMES_BOLDOBLIQUE_ALTERNATE:
                    case TIMES_BOLDOBLIQUE:
                        result = new Mirilix.Fonts.Type1.Type1Font(loFontServiceProvider, loPSInterpreter, LoadFontResource(Standard14.FILE_TIMES_BOLDOBLIQUE));
                        break;
                    case TIMES_OBLIQUE_ALTERNATE:
                    case TIMES_OBLIQUE:
                        result = new Mirilix.Fonts.Type1.Type1Font(loFontServiceProvider, loPSInterpreter, LoadFontResource(Standard14.FILE_TIMES_OBLIQUE));
                        break;
                    case ZAPFDINGBATS:
                        result = new Mirilix.Fonts.Type1.Type1Font(loFontServiceProvider, loPSInterpreter, LoadFontResource(Standard14.FILE_ZAPFDINGBATS));
                        break;
                    // No resource is opened for an unknown name, so the default leaves nothing to
                    // clean up except the interpreter.
                    default:
                        result = null;
                        break;
                }
            }
            finally
            {

                // Runs after the font is built and also when construction throws, so the
                // interpreter is reset on every path out of the try.
                loPSInterpreter.Reset();
            }
            return result;
        }

        /// <summary>
        /// Builds the full resource path from the namespace prefix and the FILE_ name, then passes
        /// it to PDFUtil.LoadEmbeddedZipResource, whose stream the callers read from.
        /// </summary>
        internal static System.IO.Stream LoadFontResource(string pFileName)
        {
            // The prefix must match the namespace under which the resource files are embedded in
            // the assembly, or the lookup cannot find them.
            string fullResPath = "DradeZa.Fonts.Type1.Standard14." + pFileName;
            return DradeZa.Util.PDFUtil.LoadEmbeddedZipResource(fullResPath);
        }

        /// <summary>
        /// Embeds the standard font program for pFontName into pFontDict's descriptor and writes
        /// FirstChar, LastChar and Widths; it returns true only when this call performed the
        /// embedding, and pMissingGlyphs reports whether a character in pCharTrack has no glyph.
        /// </summary>
        internal static bool EmbedStandardFont(Document pDocument, 
                               DradeZa.PDFTypes.PDFDictionary pFontDict, 
                               string pFontName, 
                               System.Collections.Generic.Dictionary<int, 
                                        DradeZa.Fonts.TextData.PDFTextData.CharTrackItem> pCharTrack,
                                        out bool pMissingGlyphs)
        {
            pMissingGlyphs = false;
            bool loEmbedded  = false;


            // The FontDescriptor entry is passed through pDocument.ovo before the cast, and a
            // value that is not a PDFDictionary leaves loDescriptor null.
            DradeZa.PDFTypes.PDFDictionary loDescriptor = pDocument.ovo(pFontDict["FontDescriptor"]) as DradeZa.PDFTypes.PDFDictionary;

            // Without a descriptor one is created with its Type and FontName, and the font
            // dictionary's FontDescriptor entry is pointed at it through the pointer from
            // GetXRefPtr.
            if (loDescriptor == null)
            {
                pDocument.ᐁ(pFontDict);
                loDescriptor = new DradeZa.PDFTypes.PDFDictionary();
                // The dictionary holds the descriptor through the value of GetXRefPtr rather than
                // as a direct value.
                pFontDict["FontDescriptor"] = pDocument.ᐂ(loDescriptor).GetXRefPtr();
                loDescriptor["Type"] = new DradeZa.PDFTypes.PDFName("FontDescriptor", false);
                loDescriptor["FontName"] = new DradeZa.PDFTypes.PDFName(pFontName, false);
            }

            // The whole embedding branch depends on loDescriptor.ᐁ("FontFile") being false;
            // otherwise nothing is changed and the method returns false.
            if (!loDescriptor.ᐁ("FontFile"))
            {
                // Set before the name switch, but an unrecognised name returns false from the
                // default case, so this value is returned only after embedding completes.
                loEmbedded = true;

                // Both dictionaries are passed to pDocument.ᐁ before any of their entries are
                // changed below.
                pDocument.ᐁ(pFontDict);
                pDocument.ᐁ(loDescriptor);

                System.IO.Stream loFontStream = null;
                bool loSymbolic = false;
                bool loFixedPitch = false;
                bool loItalic = false;
                bool loSerif = false;
                float loCapHeight = 0f;
                float loAscent = 0f;
                float loDescent = 0f;
                float loBBoxLeft = 0f;
                float loBBoxBottom = 0f;
                float loBBoxRight = 0f;
                float loBBoxTop = 0f;

                // Same case list as LoadStandardFont; each case picks the resource and sets the
                // descriptor flags and fixed metrics for that face, while ItalicAngle and StemV
                // are read later from the parsed font.
                switch (pFontName)
                {
                    case Standard14.COURIER_ALTERNATE:
                    case Standard14.COURIER:
                        loFixedPitch = true;
                        loSerif = true;
                        loFontStream = LoadFontResource(Standard14.FILE_COURIER);
                        // Metrics are in thousandths of the em, the same unit as the Widths array
                        // built below; the Courier faces share CapHeight, Ascent and Descent and
                        // differ only in their bounding box.
                        loCapHeight = 562f;
                        loAscent = 629f;
                        loDescent = -157f;
                        loBBoxLeft = -23f;
                        loBBoxBottom = -250f;
                        loBBoxRight = 715f;
                        loBBoxTop = 805f;
                        break;
                    case Standard14.COURIER_BOLD_ALTERNATE:
                    case Standard14.COURIER_BOLD:
                        loFixedPitch = true;
                        loSerif = true;
                        loFontStream = LoadFontResource(Standard14.FILE_COURIER_BOLD);
                        loCapHeight = 562f;
                        loAscent = 629f;
                        loDescent = -157f;
                        loBBoxLeft = -113f;
                        loBBoxBottom = -250f;
                        loBBoxRight = 749f;
                        loBBoxTop = 801f;
                        break;
                    case Standard14.COURIER_BOLDOBLIQUE_ALTERNATE:
                    case Standard14.COURIER_BOLDOBLIQUE:
                        loFixedPitch = true;
                        loItalic = true;
                        loSerif = true;
                        loFontStream = LoadFontResource(Standard14.FILE_COURIER_BOLDOBLIQUE);
                        loCapHeight = 562f;
                        loAscent = 629f;
                        loDescent = -157f;
                        loBBoxLeft = -57f;
                        loBBoxBottom = -250f;
                        loBBoxRight = 869f;
                        loBBoxTop = 801f;
                        break;
                    case Standard14.COURIER_OBLIQUE_ALTERNATE:
                    case Standard14.COURIER_OBLIQUE:
                        loFixedPitch = true;
                        loItalic = true;
                        loSerif = true;
                        loFontStream = LoadFontResource(Standard14.FILE_COURIER_OBLIQUE);
                        loCapHeight = 562f;
                        loAscent = 629f;
                        loDescent = -157f;
                        loBBoxLeft = -27f;
                        loBBoxBottom = -250f;
                        loBBoxRight = 849f;
                        loBBoxTop = 805f;
                        break;
                    case Standard14.HELVETICA_ALTERNATE:
                    case Standard14.HELVETICA:
                        loFontStream = LoadFontResource(Standard14.FILE_HELVETICA);
                        loCapHeight = 718f;
                        loAscent = 718f;
                        loDescent = -207f;
                        loBBoxLeft = -166f;
                        loBBoxBottom = -225f;
                        loBBoxRight = 1000f;
                        loBBoxTop = 931f;
                        break;
                    case Standard14.HELVETICA_BOLD_ALTERNATE:
                    case Standard14.HELVETICA_BOLD:
                        loFontStream = LoadFontResource(Standard14.FILE_HELVETICA_BOLD);
                        loCapHeight = 718f;
                        loAscent = 718f;
                        loDescent = -207f;
                        loBBoxLeft = -170f;
                        loBBoxBottom = -228f;
                        loBBoxRight = 1003f;
                        loBBoxTop = 962f;
                        break;
                    case Standard14.HELVETICA_BOLDOBLIQUE_ALTERNATE:
                    case Standard14.HELVETICA_BOLDOBLIQUE:
                        loItalic = true;
                        loFontStream = LoadFontResource(Standard14.FILE_HELVETICA_BOLDOBLIQUE);
                        loCapHeight = 718f;
                        loAscent = 718f;
                        loDescent = -207f;
                        loBBoxLeft = -174f;
                        loBBoxBottom = -228f;
                        loBBoxRight = 1114f;
                        loBBoxTop = 962f;
                        break;
                    case Standard14.HELVETICA_OBLIQUE_ALTERNATE:
                    case Standard14.HELVETICA_OBLIQUE:
                        loItalic = true;
                        loFontStream = LoadFontResource(Standard14.FILE_HELVETICA_OBLIQUE);
                        loCapHeight = 718f;
                        loAscent = 718f;
                        loDescent = -207f;
                        loBBoxLeft = -170f;
                        loBBoxBottom = -225f;
                        loBBoxRight = 1116f;
                        loBBoxTop = 931f;
                        break;
                    case Standard14.SYMBOL:
                        loSymbolic = true;
                        loFontStream = LoadFontResource(Standard14.FILE_SYMBOL);
                        loCapHeight = 1010f;
                        loAscent = 1010f;
                        loDescent = -293f;
                        loBBoxLeft = -180f;
                        loBBoxBottom = -293f;
                        loBBoxRight = 1090f;
                        loBBoxTop = 1010f;
                        break;
                    case Standard14.TIMES_ALTERNATE:
                    case Standard14.TIMES:
                        loSerif = true;
                        loFontStream = LoadFontResource(Standard14.FILE_TIMES);
                        loCapHeight = 662f;
                        loAscent = 683f;
                        loDescent = -217f;
                        loBBoxLeft = -168f;
                        loBBoxBottom = -218f;
                        loBBoxRight = 1000f;
                        loBBoxTop = 898f;
                        break;
                    case Standard14.TIMES_BOLD_ALTERNATE:
                    case Standard14.TIMES_BOLD:
                        loSerif = true;
                        loFontStream = LoadFontResource(Standard14.FILE_TIMES_BOLD);
                        loCapHeight = 676f;
                        loAscent = 683f;
                        loDescent = -217f;
                        loBBoxLeft = -168f;
                        loBBoxBottom = -218f;
                        loBBoxRight = 1000f;
                        loBBoxTop = 935f;
                        break;
                    case Standard14.TIMES_BOLDOBLIQUE_ALTERNATE:
                    case Standard14.TIMES_BOLDOBLIQUE:
                        loItalic = true;
                        loSerif = true;
                        loFontStream = LoadFontResource(Standard14.FILE_TIMES_BOLDOBLIQUE);
                        loCapHeight = 669f;
                        loAscent = 683f;
                        loDescent = -217f;
                        loBBoxLeft = -200f;
                        loBBoxBottom = -218f;
                        loBBoxRight = 996f;
                        loBBoxTop = 921f;
                        break;
                    case Standard14.TIMES_OBLIQUE_ALTERNATE:
                    case Standard14.TIMES_OBLIQUE:
                        loItalic = true;
                        loSerif = true;
                        loFontStream = LoadFontResource(Standard14.FILE_TIMES_OBLIQUE);
                        loCapHeight = 653f;
                        loAscent = 683f;
                        loDescent = -217f;
                        loBBoxLeft = -169f;
                        loBBoxBottom = -217f;
                        loBBoxRight = 1010f;
                        loBBoxTop = 883f;
                        break;
                    case Standard14.ZAPFDINGBATS:
                        loSymbolic = true;
                        loFontStream = LoadFontResource(Standard14.FILE_ZAPFDINGBATS);
                        loCapHeight = 820f;
                        loAscent = 820f;
                        loDescent = -143f;
                        loBBoxLeft = -1f;
                        loBBoxBottom = -143f;
                        loBBoxRight = 981f;
                        loBBoxTop = 820f;
                        break;
                    // A name outside the fourteen standard names and their alternates returns
                    // false. A descriptor may already have been created.
                    default:
                        return false;
                }

                // Only one font program may be attached, so any earlier FontFile2 or FontFile3 is
                // removed before FontFile is written.
                loDescriptor.Remove("FontFile2");
                loDescriptor.Remove("FontFile3");

                // Bits follow the PDF font descriptor flags: 1 fixed pitch, 2 serif, 4 symbolic,
                // 32 nonsymbolic, 64 italic; Courier-Oblique gives 1 + 2 + 32 + 64 = 99,
                // Times-Bold 2 + 32 = 34, Helvetica 32 and Symbol 4.
                int loFlags = 0;

                if (loFixedPitch)
                    loFlags |= 1;

                if (loSerif)
                    loFlags |= 2;

                // Exactly one of the symbolic and nonsymbolic bits is set, never both and never
                // neither.
                if (loSymbolic)
                    loFlags |= 4;
                else
                    loFlags |= 32;

                if (loItalic)
                    loFlags |= 64;

                // Bold is not represented: no bit is set for it, so Helvetica and Helvetica-Bold
                // both end with Flags 32.
                loDescriptor["Flags"] = new DradeZa.PDFTypes.PDFNumber(loFlags);

                // A separate interpreter for this parse; it is reset once the metrics have been
                // read, before the stream is copied.
                Mirilix.PostScript.PSInterpreter loInterpreter = new Mirilix.PostScript.PSInterpreter();

                Mirilix.Fonts.Type1.Type1Font loFont = 
                    new Mirilix.Fonts.Type1.Type1Font(new FontServiceProvider(), loInterpreter, loFontStream);

                // The resulting array is indexed below by character codes 0 to 255, and each entry
                // is expected to be a PSName whose Name is a glyph name.
                Mirilix.PostScript.PSTypes.PSArray loEncoding = 
                    Type1Encoding.ᐁ(pDocument, pDocument.ovo(pFontDict["Encoding"]), loFont.Encodings, false, loSymbolic);

                DradeZa.PDFTypes.PDFArray loWidths = new DradeZa.PDFTypes.PDFArray();

                System.Collections.Generic.Dictionary<int, Mirilix.Fonts.IGlyph> loGlyphs = 
                    new System.Collections.Generic.Dictionary<int, Mirilix.Fonts.IGlyph>();

                System.Collections.Generic.Dictionary<int, float> loGlyphWidths = new System.Collections.Generic.Dictionary<int, float>();

                // Covers every single-byte code, which is why FirstChar is 0 and LastChar is 255
                // below and the Widths array always has 256 entries.
                for (int loCode = 0; loCode < 256; loCode++)
                {
                    int loWidth = 0;
                    string loGlyphName = (loEncoding[loCode] as Mirilix.PostScript.PSTypes.PSName).Name;

                    // A code the caller tracked that maps to .notdef has no glyph in this font, so
                    // pMissingGlyphs is set to true; other codes never clear it.
                    if (pCharTrack.ContainsKey(loCode) && loGlyphName == ".notdef")
                    {
                        pMissingGlyphs = true;
                    }

                    // Codes mapped to .notdef keep width 0 and are not looked up in the font.
                    if (loGlyphName != ".notdef")
                    {
                        loFont.GetGlyfHelper(loEncoding, loGlyphs, loGlyphWidths, loCode, 0f);
                        float loGlyphWidth;

                        if (loGlyphWidths.TryGetValue(loCode, out loGlyphWidth))
                        {
                            // Glyph widths come back in text-space units and are scaled to
                            // thousandths, truncated toward zero: a width of 0.6 becomes 600, and
                            // 0.2785 becomes 278.
                            loWidth = (int)(loGlyphWidth * 1000f);
                        }
                    }

                    // One entry is added for every code, including zeros, so the position of an
                    // entry in the array equals its character code.
                    loWidths.Add(loWidth);
                }

                // These three entries are written on the font dictionary itself, not the
                // descriptor, and replace any earlier values.
                pFontDict["FirstChar"] = new DradeZa.PDFTypes.PDFNumber(0);
                pFontDict["LastChar"] = new DradeZa.PDFTypes.PDFNumber(255);
                pFontDict["Widths"] = loWidths;

                DradeZa.PDFTypes.PDFArray loBBox = new DradeZa.PDFTypes.PDFArray();
                loBBox.Add(new DradeZa.PDFTypes.PDFNumber(loBBoxLeft));
                loBBox.Add(new DradeZa.PDFTypes.PDFNumber(loBBoxBottom));
                loBBox.Add(new DradeZa.PDFTypes.PDFNumber(loBBoxRight));
                loBBox.Add(new DradeZa.PDFTypes.PDFNumber(loBBoxTop));

                // The bounding box is stored in the order left, bottom, right, top from the
                // per-face values set in the switch.
                loDescriptor["FontBBox"] = loBBox;
                // Unlike the fixed metrics, ItalicAngle and StemV come from the parsed font, so
                // they must be read before the interpreter is reset below.
                loDescriptor["ItalicAngle"] = new DradeZa.PDFTypes.PDFNumber(loFont.ItalicAngle);
                loDescriptor["Ascent"] = new DradeZa.PDFTypes.PDFNumber(loAscent);
                loDescriptor["Descent"] = new DradeZa.PDFTypes.PDFNumber(loDescent);
                loDescriptor["CapHeight"] = new DradeZa.PDFTypes.PDFNumber(loCapHeight);
                loDescriptor["StemV"] = new DradeZa.PDFTypes.PDFNumber(loFont.StdVW);

                // Font is not used after this - Reset the Font Interpreter to pull out just a TINY bit of memory.
                loInterpreter.Reset();

                // Parsing the font advanced the stream, so it is rewound before the whole program
                // is copied into a buffer for measuring.
                loFontStream.Position = 0L;
                byte[] loBuffer = DradeZa.Util.PDFUtil.StreamToBuffer(loFontStream, 4096);
                var loBlock = new DradeZa.PDFTypes.PDFBlock(loBuffer);
                // A fixed five-byte marker; its first occurrence in the program ends the first of
                // the three segments measured below.
                byte[] loMarker = new byte[5]
                {
                   101, 101, 120, 101, 99
                };
                // Length1 counts every byte up to and including the marker, e.g. a marker starting
                // at index 1000 gives 1005.
                int loLength1 = loBlock.IndexOf(loMarker) + loMarker.Length;
                // The search for the end of the middle segment starts at the last byte with value
                // 48 in the buffer.
                int loEnd = loBlock.LastIndexOf((byte)48);

                // Steps backward over a run of bytes equal to 48 or 13 and stops at the first byte
                // with another value, which is the last byte of the middle segment.
                while (loBlock.ᐁ(loEnd) == 48 || loBlock.ᐁ(loEnd) == 13)
                {
                    loEnd--;
                }

                // Moves to the first byte of the trailing run, e.g. if the scan stops at index
                // 4400, loEnd becomes 4401.
                loEnd++;
                // With Length1 1005 and loEnd 4401, Length2 is 3396, the bytes between the marker
                // and the trailing run.
                int loLength2 = loEnd - loLength1;
                // Length3 is everything from loEnd to the end, so Length1 + Length2 + Length3
                // always equals the buffer length.
                int loLength3 = (int)loBlock.Length - loEnd;
                var loFontFile = new DradeZa.PDFTypes.PDFStream();
                // The stream carries the Flate filter, while the three lengths measured above are
                // taken from the uncompressed bytes, as the Length entries of a Type1 FontFile
                // stream are defined.
                loFontFile.SetFilter(DradeZa.PDFTypes.PDFStream.FilterEnum.FLATE_FULLNAME, null);
                // The copy into the buffer read the stream to its end, so it is rewound again
                // before compression reads it.
                loFontStream.Position = 0L;
                loFontFile.Compress(pDocument, loFontStream);
                // Disposed after Compress has read it; the stream is not used again in this
                // method.
                loFontStream.Dispose();
                // The lengths are added after Compress, directly on the stream dictionary, next to
                // the filter entry.
                loFontFile["Length1"] = new DradeZa.PDFTypes.PDFNumber(loLength1);
                loFontFile["Length2"] = new DradeZa.PDFTypes.PDFNumber(loLength2);
                loFontFile["Length3"] = new DradeZa.PDFTypes.PDFNumber(loLength3);
                // FontFile is stored through a pointer from GetXRefPtr, the same way as the
                // descriptor, and its presence is what the check on loDescriptor.ᐁ("FontFile")
                // tests.
                loDescriptor["FontFile"] = pDocument.ᐂ(loFontFile).GetXRefPtr();


            }

            // False means either the check on FontFile skipped embedding or the name was not
            // recognised; true means Widths, metrics and FontFile were all written by this call.
            return loEmbedded;
        }
    }
}
