/*
 * Turns parsed picture-clause trees back into picture-clause text. For predefined clauses, it
 * swaps the predefined name for pattern text taken from a per-locale table, or from
 * LocaleInfo.DEFAULT_LOCALE_INFO when that table has no entry. Per-token methods map each token
 * case to fixed pattern letters. The nested folder classes concatenate a token or part list
 * through ListModule.Fold, starting from the empty string. The clause methods wrap the result in
 * date{...}, time{...}, num{...}, text{...}, null{...} or zero{...} braces, adding a (locale) part
 * when the clause names one. translateClause sits at the top of the chain: it either returns a
 * tree unchanged or rebuilds its text and reparses it with Parser.test, and the locale map is
 * consulted only in translatePredefinedClause.
 */
using FParsec;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System;
using System.Collections.Generic;
namespace Mirilix.Core.XFA.PictureClause
{
    /// <summary>
    /// The module holds no static state, so each result depends only on the arguments, the locale
    /// map and LocaleInfo.DEFAULT_LOCALE_INFO.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class TranslatePredefined
    {
        /// <summary>
        /// Maps a global token by its case tag: tag 0 gives "?", tag 1 gives "*", and every other
        /// tag gives "+". A case added to the token type would therefore also come out as "+".
        /// </summary>
        public static string translateGlobalToken(AST.globalToken gt)
        {
            AST.globalToken obj = gt;
            switch (obj.Tag)
            {
                case 0:
                    return "?";
                case 1:
                    return "*";
                default:
                    return "+";
            }
        }

        public static string translateCommonToken(AST.commonToken ct)
        {
            AST.commonToken obj = ct;
            if (obj is AST.commonToken.COMMENT)
            {
                AST.commonToken.COMMENT commentToken = (AST.commonToken.COMMENT)obj;
                return "\'" + commentToken.item + "\'";
            }
            if (obj is AST.commonToken.LITERAL)
            {
                return ((AST.commonToken.LITERAL)obj).item;
            }
            // Any subtype that is neither COMMENT, LITERAL nor GlobalToken fails this cast with
            // InvalidCastException.
            AST.commonToken.GlobalToken globalToken = (AST.commonToken.GlobalToken)obj;
            switch (globalToken.item.Tag)
            {
                case 0:
                    return "?";
                case 1:
                    return "*";
                default:
                    return "+";
            }
        }

        /// <summary>
        /// Tags 0 to 16 each map to a fixed letter run, for example tag 3 to "kk" and tag 12 to
        /// "FFF". Case is significant: "H" and "K" are different outputs from "h" and "k". Any
        /// higher tag is taken to wrap a common token.
        /// </summary>
        public static string translateTimeToken(AST.timeToken tt)
        {
            AST.timeToken obj = tt;
            switch (obj.Tag) {
                case 0:
                    return "h";
                case 1:
                    return "hh";
                case 2:
                    return "k";
                case 3:
                    return "kk";
                case 4:
                    return "H";
                case 5:
                    return "HH";
                case 6:
                    return "K";
                case 7:
                    return "KK";
                case 8:
                    return "M";
                case 9:
                    return "MM";
                case 10:
                    return "S";
                case 11:
                    return "SS";
                case 12:
                    return "FFF";
                case 13:
                    return "A";
                case 14:
                    return "Z";
                case 15:
                    return "z";
                case 16:
                    return "zz";
                default:
                    // A tag past 16 whose object is not TIME_COMMON_TOKEN fails this cast with
                    // InvalidCastException.
                    AST.timeToken.TIME_COMMON_TOKEN commonToken = (AST.timeToken.TIME_COMMON_TOKEN)obj;
                    return translateCommonToken(commonToken.item);
            }
        }

        /// <summary>
        /// Tags 0 to 16 map to fixed letter runs. Tags 4 and 5 yield "M" and "MM", the same text
        /// that translateTimeToken gives for its tags 8 and 9. Only the surrounding date or time
        /// keyword tells those runs apart in the output.
        /// </summary>
        public static string translateDateToken(AST.dateToken dt)
        {
            AST.dateToken obj = dt;
            switch (obj.Tag) {
                case 0:
                    return "D";
                case 1:
                    return "DD";
                case 2:
                    return "J";
                case 3:
                    return "JJJ";
                case 4:
                    return "M";
                case 5:
                    return "MM";
                case 6:
                    return "MMM";
                case 7:
                    return "MMMM";
                case 8:
                    return "E";
                case 9:
                    return "EEE";
                case 10:
                    return "EEEE";
                case 11:
                    return "e";
                case 12:
                    return "G";
                case 13:
                    return "YY";
                case 14:
                    return "YYYY";
                case 15:
                    return "w";
                case 16:
                    return "WW";
                default:
                    // A tag past 16 whose object is not DATE_COMMON_TOKEN fails this cast with
                    // InvalidCastException.
                    AST.dateToken.DATE_COMMON_TOKEN commonToken = (AST.dateToken.DATE_COMMON_TOKEN)obj;
                    return translateCommonToken(commonToken.item);
            }
        }

        /// <summary>
        /// Tags 0 to 19 map to fixed strings; tag 8 gives "$$" and tags 9 to 12 give the two-letter
        /// runs "CR", "cr", "DB" and "db". Null and zero clauses also carry this token type and are
        /// rendered through this same table.
        /// </summary>
        public static string translateNumericToken(AST.numToken nt)
        {
            AST.numToken obj = nt;
            switch (obj.Tag) {
                case 0:
                    return "8";
                case 1:
                    return "9";
                case 2:
                    return "z";
                case 3:
                    return "Z";
                case 4:
                    return "S";
                case 5:
                    return "s";
                case 6:
                    return "E";
                case 7:
                    return "$";
                case 8:
                    return "$$";
                case 9:
                    return "CR";
                case 10:
                    return "cr";
                case 11:
                    return "DB";
                case 12:
                    return "db";
                case 13:
                    return "(";
                case 14:
                    return ")";
                case 15:
                    return ".";
                case 16:
                    return "V";
                case 17:
                    return "v";
                case 18:
                    return ",";
                case 19:
                    return "%";
                default:
                    // A tag past 19 whose object is not NUM_COMMON_TOKEN fails this cast with
                    // InvalidCastException.
                    AST.numToken.NUM_COMMON_TOKEN commonToken = (AST.numToken.NUM_COMMON_TOKEN)obj;
                    return translateCommonToken(commonToken.item);
            }
        }

        /// <summary>
        /// Only tags 0 to 4 have their own output, and tag 3 yields the digit "0" while tag 2
        /// yields the letter "O". Any higher tag must be a wrapped common token.
        /// </summary>
        public static string translateTextToken(AST.textToken tt)
        {
            AST.textToken obj = tt;
            switch (obj.Tag)
            {
                case 0:
                    return "A";
                case 1:
                    return "X";
                case 2:
                    return "O";
                case 3:
                    return "0";
                case 4:
                    return "9";
                default:
                    AST.textToken.TEXT_COMMON_TOKEN commonToken = (AST.textToken.TEXT_COMMON_TOKEN)obj;
                    return translateCommonToken(commonToken.item);
            }
        }

        /// <summary>
        /// Concatenates the letter runs of the tokens in list order with no separator, so any
        /// separator has to be present as a common token in the list. An empty list yields the
        /// empty string. For example, tags 14, 5 and 1 fold as "" -&gt; "YYYY" -&gt; "YYYYMM" -&gt;
        /// "YYYYMMDD".
        /// </summary>
        public static string translateDate(FSharpList<AST.dateToken> dpc)
        {
            return ListModule.Fold(new TranslatePredefined.DateTokenFolder(), string.Empty, dpc);
        }

        /// <summary>
        /// Works the same way as translateDate, using the time table. For example, tags 5, then a
        /// common literal ":", then 9 fold as "" -&gt; "HH" -&gt; "HH:" -&gt; "HH:MM".
        /// </summary>
        public static string translateTime(FSharpList<AST.timeToken> tpc)
        {
            return ListModule.Fold(new TranslatePredefined.TimeTokenFolder(), string.Empty, tpc);
        }

        /// <summary>
        /// Returns only the body of a simple clause, with no category keyword or braces; the
        /// calling methods add those around it. Null and zero clauses are rendered with the numeric
        /// table, so their text is indistinguishable from a numeric clause with the same tokens.
        /// </summary>
        public static string translateSimplePictureClause(AST.simplePictureClause spc)
        {
            AST.simplePictureClause obj = spc;
            if (obj is AST.simplePictureClause.DatePictureClause)
            {
                AST.simplePictureClause.DatePictureClause datePictureClause = (AST.simplePictureClause.DatePictureClause)obj;
                return translateDate(datePictureClause.item);
            }
            if (obj is AST.simplePictureClause.TimePictureClause)
            {
                AST.simplePictureClause.TimePictureClause timePictureClause = (AST.simplePictureClause.TimePictureClause)obj;
                return translateTime(timePictureClause.item);
            }
            if (obj is AST.simplePictureClause.NumericPictureClause)
            {
                AST.simplePictureClause.NumericPictureClause numericPictureClause = (AST.simplePictureClause.NumericPictureClause)obj;
                FSharpList<AST.numToken> pc = numericPictureClause.item;
                return ListModule.Fold(new TranslatePredefined.NumericTokenFolder(), string.Empty, pc);
            }
            if (obj is AST.simplePictureClause.TextPictureClause)
            {
                AST.simplePictureClause.TextPictureClause textPictureClause = (AST.simplePictureClause.TextPictureClause)obj;
                FSharpList<AST.textToken> pc = textPictureClause.item;
                return ListModule.Fold(new TranslatePredefined.TextTokenFolder(), string.Empty, pc);
            }
            if (obj is AST.simplePictureClause.NullPictureClause)
            {
                AST.simplePictureClause.NullPictureClause nullPictureClause = (AST.simplePictureClause.NullPictureClause)obj;
                FSharpList<AST.numToken> pc = nullPictureClause.item;
                return ListModule.Fold(new TranslatePredefined.NullTokenFolder(), string.Empty, pc);
            }
            // Any subtype other than the five tested above fails this cast with
            // InvalidCastException.
            AST.simplePictureClause.ZeroPictureClause zeroPictureClause = (AST.simplePictureClause.ZeroPictureClause)obj;
            FSharpList<AST.numToken> zeroTokens = zeroPictureClause.item;
            return ListModule.Fold(new TranslatePredefined.ZeroTokenFolder(), string.Empty, zeroTokens);
        }

        /// <summary>
        /// Finds the pattern text for a predefined clause in the caller's locale table. It falls
        /// back to LocaleInfo.DEFAULT_LOCALE_INFO when the locale is absent from localeMap or its
        /// table lacks the key. Tags 0 to 4 read date keys, tags 5 to 9 read time keys and tags 15
        /// to 18 read number keys. Tags 1 and 4 both read DATE_MED, and tags 6 and 9 both read
        /// TIME_MED.
        /// </summary>
        public static string translatePredefinedClause(AST.predefinedPictureClause pdpc, string locale, Dictionary<string, Dictionary<string, string>> localeMap)
        {
            Dictionary<string, string> localeTable = null;
            // localeTable stays null when the locale is not in the map, and every branch below
            // tests flag first, so localeDict is never indexed in that case. A null locale makes
            // Dictionary.TryGetValue throw ArgumentNullException.
            bool flag = localeMap.TryGetValue(locale, out localeTable);
            Dictionary<string, string> localeDict = localeTable;
            switch (pdpc.Tag)
            {
                case 0:
                    // For example, if localeMap maps "xx" to a table holding DATE_SHORT, that
                    // entry is returned. If "xx" is not in localeMap, or its table has no
                    // DATE_SHORT, the default table's DATE_SHORT entry is returned instead.
                    if (flag && localeDict.ContainsKey("DATE_SHORT"))
                    {
                        return localeDict["DATE_SHORT"];
                    }
                    return LocaleInfo.DEFAULT_LOCALE_INFO["DATE_SHORT"];
                case 1:
                    if (flag && localeDict.ContainsKey("DATE_MED"))
                    {
                        return localeDict["DATE_MED"];
                    }
                    return LocaleInfo.DEFAULT_LOCALE_INFO["DATE_MED"];
                case 2:
                    if (flag && localeDict.ContainsKey("DATE_LONG"))
                    {
                        return localeDict["DATE_LONG"];
                    }
                    return LocaleInfo.DEFAULT_LOCALE_INFO["DATE_LONG"];
                case 3:
                    if (flag && localeDict.ContainsKey("DATE_FULL"))
                    {
                        return localeDict["DATE_FULL"];
                    }
                    return LocaleInfo.DEFAULT_LOCALE_INFO["DATE_FULL"];
                case 4:
                    if (flag && localeDict.ContainsKey("DATE_MED"))
                    {
                        return localeDict["DATE_MED"];
                    }
                    return LocaleInfo.DEFAULT_LOCALE_INFO["DATE_MED"];
                case 5:
                    if (flag && localeDict.ContainsKey("TIME_SHORT"))
                    {
                        return localeDict["TIME_SHORT"];
                    }
                    return LocaleInfo.DEFAULT_LOCALE_INFO["TIME_SHORT"];
                case 6:
                    if (flag && localeDict.ContainsKey("TIME_MED"))
                    {
                        return localeDict["TIME_MED"];
                    }
                    return LocaleInfo.DEFAULT_LOCALE_INFO["TIME_MED"];
                case 7:
                    if (flag && localeDict.ContainsKey("TIME_LONG"))
                    {
                        return localeDict["TIME_LONG"];
                    }
                    return LocaleInfo.DEFAULT_LOCALE_INFO["TIME_LONG"];
                case 8:
                    if (flag && localeDict.ContainsKey("TIME_FULL"))
                    {
                        return localeDict["TIME_FULL"];
                    }
                    return LocaleInfo.DEFAULT_LOCALE_INFO["TIME_FULL"];
                case 9:
                    if (flag && localeDict.ContainsKey("TIME_MED"))
                    {
                        return localeDict["TIME_MED"];
                    }
                    return LocaleInfo.DEFAULT_LOCALE_INFO["TIME_MED"];
                // The calling methods expand tags 10 to 14 into one date lookup and one time
                // lookup. Passing one of these tags here directly ends in the
                // NotSupportedException below.
                case 10:
                    break;
                case 11:
                    break;
                case 12:
                    break;
                case 13:
                    break;
                case 14:
                    break;
                case 15:
                    if (flag && localeDict.ContainsKey("NUM_PAT_INTEGER"))
                    {
                        return localeDict["NUM_PAT_INTEGER"];
                    }
                    return LocaleInfo.DEFAULT_LOCALE_INFO["NUM_PAT_INTEGER"];
                case 16:
                    if (flag && localeDict.ContainsKey("NUM_PAT_NUMERIC"))
                    {
                        return localeDict["NUM_PAT_NUMERIC"];
                    }
                    return LocaleInfo.DEFAULT_LOCALE_INFO["NUM_PAT_NUMERIC"];
                case 17:
                    if (flag && localeDict.ContainsKey("NUM_PAT_CURRENCY"))
                    {
                        return localeDict["NUM_PAT_CURRENCY"];
                    }
                    return LocaleInfo.DEFAULT_LOCALE_INFO["NUM_PAT_CURRENCY"];
                case 18:
                    if (flag && localeDict.ContainsKey("NUM_PAT_PERCENT"))
                    {
                        return localeDict["NUM_PAT_PERCENT"];
                    }
                    return LocaleInfo.DEFAULT_LOCALE_INFO["NUM_PAT_PERCENT"];
            }
            // Reached by tags 10 to 14 and by any tag above 18.
            throw new NotSupportedException();
        }


        /// <summary>
        /// Wraps the expanded pattern in the category keyword and the clause's own locale name, for
        /// example "date(xx){pattern}". The pattern itself is taken from the table for the clause's
        /// locale. Throws InvalidCastException for any other clause case.
        /// </summary>
        internal static string translateLocalePredefinedClause(AST.localeSpecificPictureClause lpc, string locale, Dictionary<string, Dictionary<string, string>> localeMap, Unit unitVar)
        {
            AST.localeSpecificPictureClause obj = lpc;
            AST.localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause predefinedPictureClause = (AST.localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause)obj;
            string clauseLocale = predefinedPictureClause.item2;
            // The caller's locale is discarded here, so a clause naming a locale that is absent
            // from localeMap gets the default patterns rather than the caller's.
            locale = clauseLocale;
            AST.predefinedPictureClause predefinedClause = predefinedPictureClause.item1;
            switch (predefinedClause.Tag)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                    return "date(" + clauseLocale + "){" + translatePredefinedClause(predefinedClause, locale, localeMap) + "}";
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                    return "time(" + clauseLocale + "){" + translatePredefinedClause(predefinedClause, locale, localeMap) + "}";
                // Tags 10 to 14 cannot be looked up in one step. Each becomes a date part and a
                // time part joined by one space, and both parts carry the clause's locale name.
                // Tags 11 and 14 expand to the same text.
                case 10:
                    return "date(" + clauseLocale + "){" + translatePredefinedClause(AST.predefinedPictureClause.DateShort, locale, localeMap) + "} time(" + clauseLocale + "){" + translatePredefinedClause(AST.predefinedPictureClause.TimeShort, locale, localeMap) + "}";
                case 11:
                    return "date(" + clauseLocale + "){" + translatePredefinedClause(AST.predefinedPictureClause.DateMedium, locale, localeMap) + "} time(" + clauseLocale + "){" + translatePredefinedClause(AST.predefinedPictureClause.TimeMedium, locale, localeMap) + "}";
                case 12:
                    return "date(" + clauseLocale + "){" + translatePredefinedClause(AST.predefinedPictureClause.DateLong, locale, localeMap) + "} time(" + clauseLocale + "){" + translatePredefinedClause(AST.predefinedPictureClause.TimeLong, locale, localeMap) + "}";
                case 13:
                    return "date(" + clauseLocale + "){" + translatePredefinedClause(AST.predefinedPictureClause.DateFull, locale, localeMap) + "} time(" + clauseLocale + "){" + translatePredefinedClause(AST.predefinedPictureClause.TimeFull, locale, localeMap) + "}";
                case 14:
                    return "date(" + clauseLocale + "){" + translatePredefinedClause(AST.predefinedPictureClause.DateMedium, locale, localeMap) + "} time(" + clauseLocale + "){" + translatePredefinedClause(AST.predefinedPictureClause.TimeMedium, locale, localeMap) + "}";
                case 15:
                    return "num(" + clauseLocale + "){" + translatePredefinedClause(predefinedClause, locale, localeMap) + "}";
                case 16:
                    return "num(" + clauseLocale + "){" + translatePredefinedClause(predefinedClause, locale, localeMap) + "}";
                case 17:
                    return "num(" + clauseLocale + "){" + translatePredefinedClause(predefinedClause, locale, localeMap) + "}";
                case 18:
                    return "num(" + clauseLocale + "){" + translatePredefinedClause(predefinedClause, locale, localeMap) + "}";
                // A tag above 18 reaches this branch and then throws NotSupportedException inside
                // translatePredefinedClause.
                default:
                    return "date(" + clauseLocale + "){" + translatePredefinedClause(predefinedClause, locale, localeMap) + "}";
            }
        }

        /// <summary>
        /// Predefined clauses are delegated with the caller's locale and map. Every other clause is
        /// cast to LocaleSpecificSimplePictureClause and written as keyword(locale){body}, using
        /// the clause's own locale name. For example, locale name "xx" with a tag-1 clause whose
        /// body renders as "HHMM" gives "time(xx){HHMM}".
        /// </summary>
        public static string translateLocaleClause(AST.localeSpecificPictureClause lpc, string locale, Dictionary<string, Dictionary<string, string>> localeMap)
        {
            if (lpc is AST.localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause)
            {
                return translateLocalePredefinedClause(lpc, locale, localeMap, null);
            }
            AST.localeSpecificPictureClause.LocaleSpecificSimplePictureClause simplePictureClause = (AST.localeSpecificPictureClause.LocaleSpecificSimplePictureClause)lpc;
            string localeName = simplePictureClause.item1;
            AST.simplePictureClause simpleClause = simplePictureClause.item2;
            switch (simpleClause.Tag)
            {
                case 0:
                    return "date(" + localeName + "){" + translateSimplePictureClause(simpleClause) + "}";
                case 1:
                    return "time(" + localeName + "){" + translateSimplePictureClause(simpleClause) + "}";
                case 2:
                    return "num(" + localeName + "){" + translateSimplePictureClause(simpleClause) + "}";
                case 3:
                    return "text(" + localeName + "){" + translateSimplePictureClause(simpleClause) + "}";
                case 4:
                    return "null(" + localeName + "){" + translateSimplePictureClause(simpleClause) + "}";
                case 5:
                    return "zero(" + localeName + "){" + translateSimplePictureClause(simpleClause) + "}";
                // Any tag above 5 is written with the date keyword.
                default:
                    return "date(" + localeName + "){" + translateSimplePictureClause(simpleClause) + "}";
            }
        }

        /// <summary>
        /// Renders one part of a locale-specific compound clause: a comment in single quotes, a
        /// literal verbatim, or a clause through translateLocaleClause. LocaleCompoundClauseFolder
        /// joins the parts with nothing in between, so any spacing must come from literal parts.
        /// </summary>
        public static string translateLocaleCompoundClause(AST.simpleLocaleSpecificCompoundPictureClause pdpc, string locale, Dictionary<string, Dictionary<string, string>> localeMap)
        {
            AST.simpleLocaleSpecificCompoundPictureClause obj = pdpc;
            if (obj is AST.simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseComment)
            {
                AST.simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseComment commentPictureClause = (AST.simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseComment)obj;
                return "\'" + commentPictureClause.item + "\'";
            }
            if (obj is AST.simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseLiteral)
            {
                return ((AST.simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseLiteral)obj).item;
            }
            // A subtype other than the comment, literal and clause cases fails this cast with
            // InvalidCastException.
            AST.simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClause compoundPictureClause = (AST.simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClause)obj;
            return translateLocaleClause(compoundPictureClause.item, locale, localeMap);
        }

        /// <summary>
        /// Renders one part of a compound clause. A comment goes in single quotes and a literal is
        /// returned verbatim. A time part becomes time{...}, and every other part, which must be a
        /// DateCompoundPictureClause, becomes date{...}. No predefined lookup happens here, so the
        /// text depends only on the tokens.
        /// </summary>
        public static string translateCompoundClause<TLocale, TLocaleMap>(AST.simpleCompoundPictureClause cdc, TLocale locale, TLocaleMap localeMap)
        {
            AST.simpleCompoundPictureClause obj = cdc;
            if (obj is AST.simpleCompoundPictureClause.SimpleCompoundPictureClauseComment)
            {
                AST.simpleCompoundPictureClause.SimpleCompoundPictureClauseComment commentPictureClause = (AST.simpleCompoundPictureClause.SimpleCompoundPictureClauseComment)obj;
                return "\'" + commentPictureClause.item + "\'";
            }
            if (obj is AST.simpleCompoundPictureClause.SimpleCompoundPictureClauseLiteral)
            {
                return ((AST.simpleCompoundPictureClause.SimpleCompoundPictureClauseLiteral)obj).item;
            }
            AST.simpleCompoundPictureClause.SimpleCompoundPictureClause compoundPictureClause = (AST.simpleCompoundPictureClause.SimpleCompoundPictureClause)obj;
            AST.simpleCompoundPictureClausePart item = compoundPictureClause.item;
            if (item is AST.simpleCompoundPictureClausePart.TimeCompoundPictureClause)
            {
                AST.simpleCompoundPictureClausePart.TimeCompoundPictureClause timeCompoundPictureClause = (AST.simpleCompoundPictureClausePart.TimeCompoundPictureClause)item;
                FSharpList<AST.timeToken> timeTokens = timeCompoundPictureClause.item;
                return "time{" + translateTime(timeTokens) + "}";
            }
            AST.simpleCompoundPictureClausePart.DateCompoundPictureClause dateCompoundPictureClause = (AST.simpleCompoundPictureClausePart.DateCompoundPictureClause)item;
            FSharpList<AST.dateToken> dateTokens = dateCompoundPictureClause.item;
            return "date{" + translateDate(dateTokens) + "}";
        }

        /// <summary>
        /// Uses the same tag grouping as translateLocalePredefinedClause, but writes no locale name
        /// in the keyword and looks patterns up under the caller's locale. For example, tag 12
        /// yields "date{" + DateLong lookup + "} time{" + TimeLong lookup + "}". Any subtype other
        /// than SimpleAlternatePredefinedPictureClause throws InvalidCastException at the cast
        /// below.
        /// </summary>
        internal static string translateAlternatePredefinedClause(AST.simpleAlternatePictureClause pdpc, string locale, Dictionary<string, Dictionary<string, string>> localeMap, Unit unitVar)
        {
            AST.simpleAlternatePictureClause obj = pdpc;
            AST.simpleAlternatePictureClause.SimpleAlternatePredefinedPictureClause predefinedPictureClause = (AST.simpleAlternatePictureClause.SimpleAlternatePredefinedPictureClause)obj;
            AST.predefinedPictureClause item = predefinedPictureClause.item;
            switch (item.Tag)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                    return "date{" + translatePredefinedClause(item, locale, localeMap) + "}";
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                    return "time{" + translatePredefinedClause(item, locale, localeMap) + "}";
                case 10:
                    return "date{" + translatePredefinedClause(AST.predefinedPictureClause.DateShort, locale, localeMap) + "} time{" + translatePredefinedClause(AST.predefinedPictureClause.TimeShort, locale, localeMap) + "}";
                case 11:
                    return "date{" + translatePredefinedClause(AST.predefinedPictureClause.DateMedium, locale, localeMap) + "} time{" + translatePredefinedClause(AST.predefinedPictureClause.TimeMedium, locale, localeMap) + "}";
                case 12:
                    return "date{" + translatePredefinedClause(AST.predefinedPictureClause.DateLong, locale, localeMap) + "} time{" + translatePredefinedClause(AST.predefinedPictureClause.TimeLong, locale, localeMap) + "}";
                case 13:
                    return "date{" + translatePredefinedClause(AST.predefinedPictureClause.DateFull, locale, localeMap) + "} time{" + translatePredefinedClause(AST.predefinedPictureClause.TimeFull, locale, localeMap) + "}";
                case 14:
                    return "date{" + translatePredefinedClause(AST.predefinedPictureClause.DateMedium, locale, localeMap) + "} time{" + translatePredefinedClause(AST.predefinedPictureClause.TimeMedium, locale, localeMap) + "}";
                case 15:
                    return "num{" + translatePredefinedClause(item, locale, localeMap) + "}";
                case 16:
                    return "num{" + translatePredefinedClause(item, locale, localeMap) + "}";
                case 17:
                    return "num{" + translatePredefinedClause(item, locale, localeMap) + "}";
                case 18:
                    return "num{" + translatePredefinedClause(item, locale, localeMap) + "}";
                // A tag above 18 reaches this branch and then throws NotSupportedException inside
                // translatePredefinedClause.
                default:
                    return "date{" + translatePredefinedClause(item, locale, localeMap) + "}";
            }
        }

        /// <summary>
        /// Renders one alternative of an alternate clause. A compound alternative is the
        /// concatenation of its parts, and a predefined one is expanded with the caller's locale. A
        /// locale-specific one keeps its own locale name, and a remaining simple clause is wrapped
        /// by its tag. The "|" separators between alternatives are added by AlternateClauseFolder,
        /// not here.
        /// </summary>
        public static string translateAlternateClause(AST.simpleAlternatePictureClause pdpc, string locale, Dictionary<string, Dictionary<string, string>> localeMap)
        {
            AST.simpleAlternatePictureClause obj = pdpc;
            if (obj is AST.simpleAlternatePictureClause.SimpleAlternateCompoundPictureClause)
            {
                AST.simpleAlternatePictureClause.SimpleAlternateCompoundPictureClause compoundPictureClause = (AST.simpleAlternatePictureClause.SimpleAlternateCompoundPictureClause)obj;
                FSharpList<AST.simpleCompoundPictureClause> pc = compoundPictureClause.item;
                // For example, a date part "YYYY", a literal " " and a time part "HH" fold to
                // "date{YYYY} time{HH}".
                return ListModule.Fold(new TranslatePredefined.CompoundClauseFolder(locale, localeMap), string.Empty, pc);
            }
            if (obj is AST.simpleAlternatePictureClause.SimpleAlternatePredefinedPictureClause)
            {
                return translateAlternatePredefinedClause(pdpc, locale, localeMap, null);
            }
            if (obj is AST.simpleAlternatePictureClause.SimpleAlternateLocaleSpecificPictureClause)
            {
                AST.simpleAlternatePictureClause.SimpleAlternateLocaleSpecificPictureClause localeSpecificPictureClause = (AST.simpleAlternatePictureClause.SimpleAlternateLocaleSpecificPictureClause)obj;
                return translateLocaleClause(localeSpecificPictureClause.item, locale, localeMap);
            }
            AST.simpleAlternatePictureClause.SimpleAlternatePictureClause simplePictureClause = (AST.simpleAlternatePictureClause.SimpleAlternatePictureClause)obj;
            AST.simplePictureClause item = simplePictureClause.item;
            switch (item.Tag)
            {
                case 0:
                    return "date{" + translateSimplePictureClause(item) + "}";
                case 1:
                    return "time{" + translateSimplePictureClause(item) + "}";
                case 2:
                    return "num{" + translateSimplePictureClause(item) + "}";
                case 3:
                    return "text{" + translateSimplePictureClause(item) + "}";
                case 4:
                    return "null{" + translateSimplePictureClause(item) + "}";
                case 5:
                    return "zero{" + translateSimplePictureClause(item) + "}";
                // Any tag above 5 is written with the date keyword.
                default:
                    return "date{" + translateSimplePictureClause(item) + "}";
            }
        }

        /// <summary>
        /// Replaces a predefined picture clause with the tree parsed from its expanded text.
        /// Because translatePredefinedClause throws NotSupportedException for tags 10 to 14, those
        /// are built here as "date{...} time{...}" from two separate lookups before parsing. Any
        /// subtype other than PredefinedPictureClause throws InvalidCastException at the cast
        /// below.
        /// </summary>
        internal static AST.pictureClause translatePredefinedPictureClause(AST.pictureClause pc, string locale, Dictionary<string, Dictionary<string, string>> localeMap, Unit unitVar)
        {
            AST.pictureClause obj = pc;
            AST.pictureClause.PredefinedPictureClause predefinedPictureClause = (AST.pictureClause.PredefinedPictureClause)obj;
            AST.predefinedPictureClause item = predefinedPictureClause.item;
            switch (item.Tag)
            {
                case 10:
                    return Parser.test(Parser.pictureClause, "date{" + translatePredefinedClause(AST.predefinedPictureClause.DateShort, locale, localeMap) + "} time{" + translatePredefinedClause(AST.predefinedPictureClause.TimeShort, locale, localeMap) + "}");
                case 11:
                    return Parser.test(Parser.pictureClause, "date{" + translatePredefinedClause(AST.predefinedPictureClause.DateMedium, locale, localeMap) + "} time{" + translatePredefinedClause(AST.predefinedPictureClause.TimeMedium, locale, localeMap) + "}");
                case 12:
                    return Parser.test(Parser.pictureClause, "date{" + translatePredefinedClause(AST.predefinedPictureClause.DateLong, locale, localeMap) + "} time{" + translatePredefinedClause(AST.predefinedPictureClause.TimeLong, locale, localeMap) + "}");
                case 13:
                    return Parser.test(Parser.pictureClause, "date{" + translatePredefinedClause(AST.predefinedPictureClause.DateFull, locale, localeMap) + "} time{" + translatePredefinedClause(AST.predefinedPictureClause.TimeFull, locale, localeMap) + "}");
                case 14:
                    return Parser.test(Parser.pictureClause, "date{" + translatePredefinedClause(AST.predefinedPictureClause.DateMedium, locale, localeMap) + "} time{" + translatePredefinedClause(AST.predefinedPictureClause.TimeMedium, locale, localeMap) + "}");
                default:
                    // Every other tag parses the bare looked-up pattern, with no date{ } or time{
                    // } wrapper around it. That table entry must therefore be text that
                    // Parser.pictureClause accepts on its own.
                    return Parser.test(Parser.pictureClause, translatePredefinedClause(item, locale, localeMap));
            }
        }

        /// <summary>
        /// Chooses by clause tag. Tag 1 is expanded through the locale table and reparsed, and tags
        /// 3 and 4 are rendered back to text and reparsed. Tags 0 and 2, and any tag without its
        /// own case, are returned as the same object that was passed in.
        /// </summary>
        public static AST.pictureClause translateClause(AST.pictureClause pc, string locale, Dictionary<string, Dictionary<string, string>> localeMap)
        {
            AST.pictureClause obj = pc;
            switch (obj.Tag)
            {
                case 1:
                    return translatePredefinedPictureClause(pc, locale, localeMap, null);
                case 0:
                case 2:
                default:
                    return pc;
                case 3:
                    AST.pictureClause.LocaleSpecificCompoundPictureClause compoundPictureClause = (AST.pictureClause.LocaleSpecificCompoundPictureClause)obj;
                    FSharpList<AST.simpleLocaleSpecificCompoundPictureClause> compoundParts = compoundPictureClause.item;
                    // The locale-specific compound parts are concatenated with nothing between
                    // them before parsing.
                    return Parser.test(Parser.pictureClause, ListModule.Fold(new TranslatePredefined.LocaleCompoundClauseFolder(locale, localeMap), string.Empty, compoundParts));
                case 4:
                    AST.pictureClause.AlternatePictureClause alternatePictureClause = (AST.pictureClause.AlternatePictureClause)obj;
                    FSharpList<AST.simpleAlternatePictureClause> alternativeClauses = alternatePictureClause.item;
                    // Each fold step writes "|" before an alternative, so the joined text starts
                    // with a separator. For example, alternatives rendering as "num{9}" and
                    // "text{A}" fold as "" -> "|num{9}" -> "|num{9}|text{A}". Stripping the first
                    // character then leaves "num{9}|text{A}". An empty list folds to "", which is
                    // parsed as it is.
                    string combined = ListModule.Fold(new TranslatePredefined.AlternateClauseFolder(locale, localeMap), string.Empty, alternativeClauses);
                    return Parser.test(Parser.pictureClause, combined.StartsWith("|") ? combined.Substring(1) : combined);
            }
        }

        /// <summary>
        /// Lets ListModule.Fold call Invoke(state, token) with both arguments at once. Each call
        /// appends one token's letters to the accumulated string, so the result follows list order
        /// from left to right.
        /// </summary>
        internal class DateTokenFolder : OptimizedClosures.FSharpFunc<string, AST.dateToken, string>
        {
            internal DateTokenFolder()
            {
            }

            public override string Invoke(string state, AST.dateToken token)
            {
                return string.Format("{0}{1}", state, TranslatePredefined.translateDateToken(token));
            }
        }

        /// <summary>
        /// Time counterpart of DateTokenFolder; it adds nothing between tokens, so the output is
        /// the plain concatenation of the letter runs.
        /// </summary>
        internal class TimeTokenFolder : OptimizedClosures.FSharpFunc<string, AST.timeToken, string>
        {
            internal TimeTokenFolder()
            {
            }

            public override string Invoke(string state, AST.timeToken token)
            {
                return string.Format("{0}{1}", state, TranslatePredefined.translateTimeToken(token));
            }
        }

        /// <summary>
        /// Numeric counterpart. NullTokenFolder and ZeroTokenFolder below call the same
        /// translateNumericToken, so all three produce identical text for the same token list.
        /// </summary>
        internal class NumericTokenFolder : OptimizedClosures.FSharpFunc<string, AST.numToken, string>
        {
            internal NumericTokenFolder()
            {
            }

            public override string Invoke(string state, AST.numToken token)
            {
                return string.Format("{0}{1}", state, TranslatePredefined.translateNumericToken(token));
            }
        }

        /// <summary>
        /// Text counterpart; every token, including wrapped common tokens, is appended in list
        /// order with no separator.
        /// </summary>
        internal class TextTokenFolder : OptimizedClosures.FSharpFunc<string, AST.textToken, string>
        {
            internal TextTokenFolder()
            {
            }

            public override string Invoke(string state, AST.textToken token)
            {
                return string.Format("{0}{1}", state, TranslatePredefined.translateTextToken(token));
            }
        }

        /// <summary>
        /// Renders null-clause tokens with the numeric table.
        /// </summary>
        internal class NullTokenFolder : OptimizedClosures.FSharpFunc<string, AST.numToken, string>
        {
            internal NullTokenFolder()
            {
            }

            public override string Invoke(string state, AST.numToken token)
            {
                return string.Format("{0}{1}", state, TranslatePredefined.translateNumericToken(token));
            }
        }

        /// <summary>
        /// Renders zero-clause tokens with the numeric table.
        /// </summary>
        internal class ZeroTokenFolder : OptimizedClosures.FSharpFunc<string, AST.numToken, string>
        {
            internal ZeroTokenFolder()
            {
            }

            public override string Invoke(string state, AST.numToken token)
            {
                return string.Format("{0}{1}", state, TranslatePredefined.translateNumericToken(token));
            }
        }

        /// <summary>
        /// Stores locale and localeMap in fields because ListModule.Fold passes only the state and
        /// the item to Invoke. Every part of one compound list is therefore rendered with the same
        /// values, and parts are appended with no separator.
        /// </summary>
        internal class CompoundClauseFolder : OptimizedClosures.FSharpFunc<string, AST.simpleCompoundPictureClause, string>
        {
            /// <summary>
            /// Set once by the constructor and read on every Invoke.
            /// </summary>
            public string locale;

            public Dictionary<string, Dictionary<string, string>> localeMap;

            internal CompoundClauseFolder(string locale, Dictionary<string, Dictionary<string, string>> localeMap)
            {
                this.locale = locale;
                this.localeMap = localeMap;
            }

            public override string Invoke(string state, AST.simpleCompoundPictureClause token)
            {
                return string.Format("{0}{1}", state, TranslatePredefined.translateCompoundClause(token, locale, localeMap));
            }
        }

        /// <summary>
        /// Captures locale and localeMap so that each part of a locale-specific compound list is
        /// rendered through translateLocaleCompoundClause with the same values. The parts are
        /// concatenated with no separator.
        /// </summary>
        internal class LocaleCompoundClauseFolder : OptimizedClosures.FSharpFunc<string, AST.simpleLocaleSpecificCompoundPictureClause, string>
        {
            /// <summary>
            /// Set once by the constructor and read on every Invoke.
            /// </summary>
            public string locale;

            public Dictionary<string, Dictionary<string, string>> localeMap;

            internal LocaleCompoundClauseFolder(string locale, Dictionary<string, Dictionary<string, string>> localeMap)
            {
                this.locale = locale;
                this.localeMap = localeMap;
            }

            public override string Invoke(string state, AST.simpleLocaleSpecificCompoundPictureClause token)
            {
                return string.Format("{0}{1}", state, TranslatePredefined.translateLocaleCompoundClause(token, locale, localeMap));
            }
        }

        /// <summary>
        /// Unlike the other folders, it writes "|" before every rendered alternative, including the
        /// first one. translateClause removes that leading separator before parsing.
        /// </summary>
        internal class AlternateClauseFolder : OptimizedClosures.FSharpFunc<string, AST.simpleAlternatePictureClause, string>
        {
            /// <summary>
            /// Set once by the constructor and passed unchanged to translateAlternateClause for
            /// every alternative.
            /// </summary>
            public string locale;

            public Dictionary<string, Dictionary<string, string>> localeMap;

            internal AlternateClauseFolder(string locale, Dictionary<string, Dictionary<string, string>> localeMap)
            {
                this.locale = locale;
                this.localeMap = localeMap;
            }

            public override string Invoke(string state, AST.simpleAlternatePictureClause token)
            {
                return string.Format("{0}|{1}", state, TranslatePredefined.translateAlternateClause(token, locale, localeMap));
            }
        }
    }
}
