/*
 * Translates parsed picture-clause syntax trees back into pattern text, expanding predefined and
 * locale-qualified clauses into explicit token patterns. Token translators map each union case tag
 * to a fixed string. Folder classes run whole token lists through those translators with
 * ListModule.Fold, starting from an empty string. Clause-level methods wrap the folded text in
 * category prefixes. Predefined clauses are resolved through a two-level map from locale name to
 * pattern keys, with LocaleInfo.DEFAULT_LOCALE_INFO as the fallback. translateClause is the entry
 * point: it rebuilds text for predefined, locale-specific compound and alternate clauses and
 * reparses it with Parser.pictureClause, so its result is again an AST.pictureClause.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Mirilix.XFA.PictureClause {
/// <summary>
/// Module holding all the translators. Every method is static and reads no shared state, so the
/// only inputs are the node, the locale name and the locale map passed in.
/// </summary>
[CompilationMapping(SourceConstructFlags.Module)]
public static class TranslatePredefined {
/// <summary>
/// Tags 1 and 2 each have their own string, and tag 0 or any other tag falls to the default string.
/// translateCommonToken repeats this mapping for its global-token case, so a change here has to be
/// made there too.
/// </summary>
public static string translateGlobalToken(AST.globalToken gt) {
    switch (gt.Tag) {
      case 1:
        return StringDecoder.Decode("ᒓ");
      case 2:
        return StringDecoder.Decode("ᒔ");
      default:
        return StringDecoder.Decode("ᒨ");
    };
  }
/// <summary>
/// Handles the three common-token shapes by runtime type test rather than by tag. Anything that is
/// neither a comment nor a literal is cast to the global-token case, and that cast throws
/// InvalidCastException for a node of any other type.
/// </summary>
public static string translateCommonToken(AST.commonToken ct) {
    // The comment text goes out between an opening and a closing delimiter, both decoded from the
    // same literal.
    if (ct is AST.commonToken.COMMENT) {
      var wct = (AST.commonToken.COMMENT)ct;
      return StringDecoder.Decode("ᒐ") + wct.Item + StringDecoder.Decode("ᒐ");
    }
    if (ct is AST.commonToken.LITERAL) {
      var wct1 = (AST.commonToken.LITERAL)ct;
      // Literal text is emitted as it is, with no escaping applied here.
      return wct1.Item;
    }
    var wct2 = (AST.commonToken.GlobalToken)ct;
    // Same three-way mapping as translateGlobalToken, written inline rather than called.
    switch (wct2.Item.Tag) {
      case 1:
        return StringDecoder.Decode("ᒓ");
      case 2:
        return StringDecoder.Decode("ᒔ");
      default:
        return StringDecoder.Decode("ᒨ");
    };
  }
/// <summary>
/// Tags 0 through 16 each map to one fixed pattern string. Some of these literals are identical to
/// ones used by other token kinds: tag 8 matches date tag 4, tags 14 and 15 match numeric tags 3
/// and 2, and tag 13 matches text tag 0. So the same output text can come from different token
/// types.
/// </summary>
public static string translateTimeToken(AST.timeToken tt) {
    switch (tt.Tag) {
      case 0:
        return StringDecoder.Decode("ᓑ");
      case 1:
        return StringDecoder.Decode("ᓑᓑ");
      case 2:
        return StringDecoder.Decode("ᓔ");
      case 3:
        return StringDecoder.Decode("ᓔᓔ");
      case 4:
        return StringDecoder.Decode("ᒱ");
      case 5:
        return StringDecoder.Decode("ᒱᒱ");
      case 6:
        return StringDecoder.Decode("ᒴ");
      case 7:
        return StringDecoder.Decode("ᒴᒴ");
      case 8:
        return StringDecoder.Decode("ᒶ");
      case 9:
        return StringDecoder.Decode("ᒶᒶ");
      case 10:
        return StringDecoder.Decode("ᒼ");
      case 11:
        return StringDecoder.Decode("ᒼᒼ");
      case 12:
        return StringDecoder.Decode("ᒯᒯᒯ");
      case 13:
        return StringDecoder.Decode("ᒪ");
      case 14:
        return StringDecoder.Decode("ᓃ");
      case 15:
        return StringDecoder.Decode("ᓣ");
      case 16:
        return StringDecoder.Decode("ᓣᓣ");
      default:
        // Reached for every tag above 16. The cast requires the node to be the time common-token
        // wrapper, whose inner token then goes through translateCommonToken.
        var wtt = (AST.timeToken.TIME_COMMON_TOKEN)tt;
        var ct = wtt.Item;
        return translateCommonToken(ct);
    };
  }
/// <summary>
/// Tags 0 through 16 map to fixed strings, and the remaining case goes through translateCommonToken
/// via the DATE_COMMON_TOKEN wrapper.
/// </summary>
public static string translateDateToken(AST.dateToken dt) {
    switch (dt.Tag) {
      case 0:
        return StringDecoder.Decode("ᒭ");
      case 1:
        return StringDecoder.Decode("ᒭᒭ");
      case 2:
        return StringDecoder.Decode("ᒳ");
      case 3:
        return StringDecoder.Decode("ᒳᒳᒳ");
      case 4:
        return StringDecoder.Decode("ᒶ");
      case 5:
        return StringDecoder.Decode("ᒶᒶ");
      case 6:
        return StringDecoder.Decode("ᒶᒶᒶ");
      case 7:
        return StringDecoder.Decode("ᒶᒶᒶᒶ");
      case 8:
        return StringDecoder.Decode("ᒮ");
      case 9:
        return StringDecoder.Decode("ᒮᒮᒮ");
      case 10:
        return StringDecoder.Decode("ᒮᒮᒮᒮ");
      case 11:
        return StringDecoder.Decode("ᓎ");
      case 12:
        return StringDecoder.Decode("ᒰ");
      case 13:
        return StringDecoder.Decode("ᓂᓂ");
      case 14:
        return StringDecoder.Decode("ᓂᓂᓂᓂ");
      case 15:
        return StringDecoder.Decode("ᓠ");
      case 16:
        return StringDecoder.Decode("ᓀᓀ");
      default:
        // Reached for every tag above 16. The cast requires the date common-token wrapper.
        var wdt = (AST.dateToken.DATE_COMMON_TOKEN)dt;
        var ct = wdt.Item;
        return translateCommonToken(ct);
    };
  }
/// <summary>
/// Tags 0 through 19 map to fixed strings. This translator is also used for null and zero picture
/// clauses, because their lists hold the same numeric token type.
/// </summary>
public static string translateNumericToken(AST.numToken nt) {
    switch (nt.Tag) {
      case 0:
        return StringDecoder.Decode("ᒡ");
      case 1:
        return StringDecoder.Decode("ᒢ");
      case 2:
        return StringDecoder.Decode("ᓣ");
      case 3:
        return StringDecoder.Decode("ᓃ");
      case 4:
        return StringDecoder.Decode("ᒼ");
      case 5:
        return StringDecoder.Decode("ᓜ");
      case 6:
        return StringDecoder.Decode("ᒮ");
      case 7:
        return StringDecoder.Decode("ᒍ");
      case 8:
        return StringDecoder.Decode("ᒍᒍ");
      case 9:
        return StringDecoder.Decode("ᒬᒻ");
      case 10:
        return StringDecoder.Decode("ᓌᓛ");
      case 11:
        return StringDecoder.Decode("ᒭᒫ");
      case 12:
        return StringDecoder.Decode("ᓍᓋ");
      case 13:
        return StringDecoder.Decode("ᒑ");
      case 14:
        return StringDecoder.Decode("ᒒ");
      case 15:
        return StringDecoder.Decode("ᒗ");
      case 16:
        return StringDecoder.Decode("ᒿ");
      case 17:
        return StringDecoder.Decode("ᓟ");
      case 18:
        return StringDecoder.Decode("ᒕ");
      case 19:
        return StringDecoder.Decode("ᒎ");
      default:
        // Reached for every tag above 19. The cast requires the numeric common-token wrapper.
        var wnt = (AST.numToken.NUM_COMMON_TOKEN)nt;
        var ct = wnt.Item;
        return translateCommonToken(ct);
    };
  }
/// <summary>
/// Only tags 0 to 4 are fixed strings, and any other tag must be the text common-token wrapper.
/// </summary>
public static string translateTextToken(AST.textToken tt) {
    switch (tt.Tag) {
      case 0:
        return StringDecoder.Decode("ᒪ");
      case 1:
        return StringDecoder.Decode("ᓁ");
      case 2:
        return StringDecoder.Decode("ᒸ");
      case 3:
        return StringDecoder.Decode("ᒙ");
      case 4:
        return StringDecoder.Decode("ᒢ");
      default:
        var wnt = (AST.textToken.TEXT_COMMON_TOKEN)tt;
        var ct = wnt.Item;
        return translateCommonToken(ct);
    };
  }
/// <summary>
/// Left fold over the date tokens. Each step combines the text so far with the next token's
/// translation through DateTokenFolder, so tokens appear in list order and an empty list yields
/// string.Empty.
/// </summary>
public static string translateDate(FSharpList<AST.dateToken> dpc) {
    return ListModule.Fold<AST.dateToken, string>(new TranslatePredefined.DateTokenFolder(), string.Empty, dpc);
  }
/// <summary>
/// Same fold as translateDate, for time tokens through TimeTokenFolder.
/// </summary>
public static string translateTime(FSharpList<AST.timeToken> tpc) {
    return ListModule.Fold<AST.timeToken, string>(new TranslatePredefined.TimeTokenFolder(), string.Empty, tpc);
  }
/// <summary>
/// Dispatches on the clause kind: tag 0 date, 1 time, 2 numeric, 3 text, 4 null, and anything else
/// zero. Only the token text is produced here. The category prefix is added by callers such as
/// translateLocaleClause and translateAlternateClause.
/// </summary>
public static string translateSimplePictureClause(AST.simplePictureClause spc) {
    switch (spc.Tag) {
      case 0:
        {
          var wspc = (AST.simplePictureClause.DatePictureClause)spc;
          var c = wspc.Item;
          return translateDate(c);
        }
      case 1:
        {
          var wspc1 = (AST.simplePictureClause.TimePictureClause)spc;
          var c1 = wspc1.Item;
          return translateTime(c1);
        }
      case 2:
        {
          var wspc2 = (AST.simplePictureClause.NumericPictureClause)spc;
          var c2 = wspc2.Item;
          // Numeric tokens are folded with NumericPictureFolder, starting from an empty string.
          return ListModule.Fold<AST.numToken, string>(new TranslatePredefined.NumericPictureFolder(), string.Empty, c2);
        }
      case 3:
        {
          var wspc3 = (AST.simplePictureClause.TextPictureClause)spc;
          var c3 = wspc3.Item;
          return ListModule.Fold<AST.textToken, string>(new TranslatePredefined.TextTokenFolder(), string.Empty, c3);
        }
      case 4:
        {
          var wspc4 = (AST.simplePictureClause.NullPictureClause)spc;
          var c4 = wspc4.Item;
          // Null clauses carry numeric tokens, so their folder also translates them with
          // translateNumericToken.
          return ListModule.Fold<AST.numToken, string>(new TranslatePredefined.NullPictureFolder(), string.Empty, c4);
        }
      default:
        {
          var wspc5 = (AST.simplePictureClause.ZeroPictureClause)spc;
          var c5 = wspc5.Item;
          // The default branch casts to the zero clause, so it is the only kind left after tags 0
          // to 4.
          return ListModule.Fold<AST.numToken, string>(new TranslatePredefined.ZeroPictureFolder(), string.Empty, c5);
        };
    };
  }
/// <summary>
/// Resolves a predefined clause to a pattern string. The locale's entry in localeMap is looked up
/// once. For each handled tag, a fixed key is read from that entry when both the locale and the key
/// exist, and otherwise from LocaleInfo.DEFAULT_LOCALE_INFO. Tags 0 to 9 and 15 to 18 are handled.
/// Tags 10 to 14 reach the MatchFailureException, which is why every caller splits those into a
/// date part and a time part before calling here.
/// </summary>
[CompilationArgumentCounts(new int[]{1, 1, 1})]
public static string translatePredefinedClause(AST.predefinedPictureClause pdpc, string locale, Dictionary<string, Dictionary<string, string>> localeMap) {
    // Stays null when the locale is missing. The isExist check in each case keeps localeInfo from
    // being read in that state.
    Dictionary<string, string> localeInfo = null;
    // An unknown locale is not an error here: isExist is false and every case reads the default
    // table instead. That table's indexer throws KeyNotFoundException if it lacks the key.
    var isExist = localeMap.TryGetValue(locale, out localeInfo);
    switch (pdpc.Tag) {
      case 0:
        return (isExist && localeInfo.ContainsKey(StringDecoder.Decode("ᒭᒪᒽᒮᓈᒼᒱᒸᒻᒽ")))?localeInfo[StringDecoder.Decode("ᒭᒪᒽᒮᓈᒼᒱᒸᒻᒽ")]:LocaleInfo.DEFAULT_LOCALE_INFO[StringDecoder.Decode("ᒭᒪᒽᒮᓈᒼᒱᒸᒻᒽ")];
      case 1:
        return (isExist && localeInfo.ContainsKey(StringDecoder.Decode("ᒭᒪᒽᒮᓈᒶᒮᒭ")))?localeInfo[StringDecoder.Decode("ᒭᒪᒽᒮᓈᒶᒮᒭ")]:LocaleInfo.DEFAULT_LOCALE_INFO[StringDecoder.Decode("ᒭᒪᒽᒮᓈᒶᒮᒭ")];
      case 2:
        return (isExist && localeInfo.ContainsKey(StringDecoder.Decode("ᒭᒪᒽᒮᓈᒵᒸᒷᒰ")))?localeInfo[StringDecoder.Decode("ᒭᒪᒽᒮᓈᒵᒸᒷᒰ")]:LocaleInfo.DEFAULT_LOCALE_INFO[StringDecoder.Decode("ᒭᒪᒽᒮᓈᒵᒸᒷᒰ")];
      case 3:
        return (isExist && localeInfo.ContainsKey(StringDecoder.Decode("ᒭᒪᒽᒮᓈᒯᒾᒵᒵ")))?localeInfo[StringDecoder.Decode("ᒭᒪᒽᒮᓈᒯᒾᒵᒵ")]:LocaleInfo.DEFAULT_LOCALE_INFO[StringDecoder.Decode("ᒭᒪᒽᒮᓈᒯᒾᒵᒵ")];
      // Tag 4 reads the same key as tag 1, so both give identical patterns.
      case 4:
        return (isExist && localeInfo.ContainsKey(StringDecoder.Decode("ᒭᒪᒽᒮᓈᒶᒮᒭ")))?localeInfo[StringDecoder.Decode("ᒭᒪᒽᒮᓈᒶᒮᒭ")]:LocaleInfo.DEFAULT_LOCALE_INFO[StringDecoder.Decode("ᒭᒪᒽᒮᓈᒶᒮᒭ")];
      case 5:
        return (isExist && localeInfo.ContainsKey(StringDecoder.Decode("ᒽᒲᒶᒮᓈᒼᒱᒸᒻᒽ")))?localeInfo[StringDecoder.Decode("ᒽᒲᒶᒮᓈᒼᒱᒸᒻᒽ")]:LocaleInfo.DEFAULT_LOCALE_INFO[StringDecoder.Decode("ᒽᒲᒶᒮᓈᒼᒱᒸᒻᒽ")];
      case 6:
        return (isExist && localeInfo.ContainsKey(StringDecoder.Decode("ᒽᒲᒶᒮᓈᒶᒮᒭ")))?localeInfo[StringDecoder.Decode("ᒽᒲᒶᒮᓈᒶᒮᒭ")]:LocaleInfo.DEFAULT_LOCALE_INFO[StringDecoder.Decode("ᒽᒲᒶᒮᓈᒶᒮᒭ")];
      case 7:
        return (isExist && localeInfo.ContainsKey(StringDecoder.Decode("ᒽᒲᒶᒮᓈᒵᒸᒷᒰ")))?localeInfo[StringDecoder.Decode("ᒽᒲᒶᒮᓈᒵᒸᒷᒰ")]:LocaleInfo.DEFAULT_LOCALE_INFO[StringDecoder.Decode("ᒽᒲᒶᒮᓈᒵᒸᒷᒰ")];
      case 8:
        return (isExist && localeInfo.ContainsKey(StringDecoder.Decode("ᒽᒲᒶᒮᓈᒯᒾᒵᒵ")))?localeInfo[StringDecoder.Decode("ᒽᒲᒶᒮᓈᒯᒾᒵᒵ")]:LocaleInfo.DEFAULT_LOCALE_INFO[StringDecoder.Decode("ᒽᒲᒶᒮᓈᒯᒾᒵᒵ")];
      // Tag 9 reads the same key as tag 6, so both give identical patterns.
      case 9:
        return (isExist && localeInfo.ContainsKey(StringDecoder.Decode("ᒽᒲᒶᒮᓈᒶᒮᒭ")))?localeInfo[StringDecoder.Decode("ᒽᒲᒶᒮᓈᒶᒮᒭ")]:LocaleInfo.DEFAULT_LOCALE_INFO[StringDecoder.Decode("ᒽᒲᒶᒮᓈᒶᒮᒭ")];
      // Tags 15 to 18 read four separate keys whose literals share a common leading part.
      case 15:
        return (isExist && localeInfo.ContainsKey(StringDecoder.Decode("ᒷᒾᒶᓈᒹᒪᒽᓈᒲᒷᒽᒮᒰᒮᒻ")))?localeInfo[StringDecoder.Decode("ᒷᒾᒶᓈᒹᒪᒽᓈᒲᒷᒽᒮᒰᒮᒻ")]:LocaleInfo.DEFAULT_LOCALE_INFO[StringDecoder.Decode("ᒷᒾᒶᓈᒹᒪᒽᓈᒲᒷᒽᒮᒰᒮᒻ")];
      case 16:
        return (isExist && localeInfo.ContainsKey(StringDecoder.Decode("ᒷᒾᒶᓈᒹᒪᒽᓈᒷᒾᒶᒮᒻᒲᒬ")))?localeInfo[StringDecoder.Decode("ᒷᒾᒶᓈᒹᒪᒽᓈᒷᒾᒶᒮᒻᒲᒬ")]:LocaleInfo.DEFAULT_LOCALE_INFO[StringDecoder.Decode("ᒷᒾᒶᓈᒹᒪᒽᓈᒷᒾᒶᒮᒻᒲᒬ")];
      case 17:
        return (isExist && localeInfo.ContainsKey(StringDecoder.Decode("ᒷᒾᒶᓈᒹᒪᒽᓈᒬᒾᒻᒻᒮᒷᒬᓂ")))?localeInfo[StringDecoder.Decode("ᒷᒾᒶᓈᒹᒪᒽᓈᒬᒾᒻᒻᒮᒷᒬᓂ")]:LocaleInfo.DEFAULT_LOCALE_INFO[StringDecoder.Decode("ᒷᒾᒶᓈᒹᒪᒽᓈᒬᒾᒻᒻᒮᒷᒬᓂ")];
      case 18:
        return (isExist && localeInfo.ContainsKey(StringDecoder.Decode("ᒷᒾᒶᓈᒹᒪᒽᓈᒹᒮᒻᒬᒮᒷᒽ")))?localeInfo[StringDecoder.Decode("ᒷᒾᒶᓈᒹᒪᒽᓈᒹᒮᒻᒬᒮᒷᒽ")]:LocaleInfo.DEFAULT_LOCALE_INFO[StringDecoder.Decode("ᒷᒾᒶᓈᒹᒪᒽᓈᒹᒮᒻᒬᒮᒷᒽ")];
      // Tags 10 to 14, and any tag outside the handled ranges, end up here.
      default:
        throw new MatchFailureException(StringDecoder.Decode("ᒬᒣᓅᒫᓞᓒᓕᓍᒪᓐᓎᓗᓝᓅᓠᓘᓛᓔᓅᒡᓌᓍᒝᓍᒙᒛᒠᒟᓊᒜᒜᒡᓎᒢᒡᓅᒼᓘᓞᓛᓌᓎᓅᒫᓕᓞᓎᓋᓎᓊᓖᒉᒼᓘᓏᓝᓠᓊᓛᓎᒗᒷᒮᒽᓅᒫᓕᓞᓎᓋᓎᓊᓖᒉᓁᒯᒪᓅᒫᓕᓞᓎᓋᓎᓊᓖᒗᓁᒯᒪᒗᒹᓒᓌᓝᓞᓛᓎᒬᓕᓊᓞᓜᓎᒹᓊᓛᓜᓎᓛᓅᒽᓛᓊᓗᓜᓕᓊᓝᓎᒹᓛᓎᓍᓎᓏᓒᓗᓎᓍᒗᓏᓜ"), 111, 10);
    };
  }
/// <summary>
/// Expands a locale-qualified predefined clause into explicit pattern text tagged with that
/// clause's own locale. The groups reuse the prefix literals that translateLocaleClause uses for
/// simple clauses. Tags 1 to 4 and any unlisted tag take the date prefix, tags 5 to 9 the time
/// prefix, and tags 15 to 18 the numeric prefix. Tags 10 to 14 produce a date section followed by a
/// time section, each carrying the locale.
/// </summary>
internal static string TranslateLocalePredefinedClause(AST.localeSpecificPictureClause lpc, string locale, Dictionary<string, Dictionary<string, string>> localeMap, Unit unit) {
    // The cast requires the predefined variant, and translateLocaleClause checks for it before
    // calling.
    var wlpc = (AST.localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause)lpc;
    var loc = wlpc.Item2;
    var pdpc = wlpc.Item1;
    // The clause's own locale (Item2) replaces the locale passed in, so translatePredefinedClause
    // looks it up instead. For example, a clause qualified with locale X under a current locale Y
    // reads X's entry from localeMap, or the defaults if X is absent.
    locale = loc;
    switch (pdpc.Tag) {
      case 1:
      case 2:
      case 3:
      case 4:
        return StringDecoder.Decode("ᓍᓊᓝᓎᒑ") + loc + StringDecoder.Decode("ᒒᓤ") + translatePredefinedClause(pdpc, locale, localeMap) + StringDecoder.Decode("ᓦ");
      case 5:
      case 6:
      case 7:
      case 8:
      case 9:
        return StringDecoder.Decode("ᓝᓒᓖᓎᒑ") + loc + StringDecoder.Decode("ᒒᓤ") + translatePredefinedClause(pdpc, locale, localeMap) + StringDecoder.Decode("ᓦ");
      // Tag 10 pairs DateShort with TimeShort. pdpc1 becomes the date section and pdpc2 the time
      // section, joined by one literal.
      case 10:
        {
          var pdpc1 = translatePredefinedClause(AST.predefinedPictureClause.DateShort, locale, localeMap);
          var pdpc2 = translatePredefinedClause(AST.predefinedPictureClause.TimeShort, locale, localeMap);
          return StringDecoder.Decode("ᓍᓊᓝᓎᒑ") + loc + StringDecoder.Decode("ᒒᓤ") + pdpc1 + StringDecoder.Decode("ᓦᒉᓝᓒᓖᓎᒑ") + loc + StringDecoder.Decode("ᒒᓤ") + pdpc2 + StringDecoder.Decode("ᓦ");
        }
      // Tag 11 pairs the medium date pattern with the medium time pattern.
      case 11:
        {
          var pdpc1 = translatePredefinedClause(AST.predefinedPictureClause.DateMedium, locale, localeMap);
          var pdpc2 = translatePredefinedClause(AST.predefinedPictureClause.TimeMedium, locale, localeMap);
          return StringDecoder.Decode("ᓍᓊᓝᓎᒑ") + loc + StringDecoder.Decode("ᒒᓤ") + pdpc1 + StringDecoder.Decode("ᓦᒉᓝᓒᓖᓎᒑ") + loc + StringDecoder.Decode("ᒒᓤ") + pdpc2 + StringDecoder.Decode("ᓦ");
        }
      // Tag 12 pairs the long date pattern with the long time pattern.
      case 12:
        {
          var pdpc1 = translatePredefinedClause(AST.predefinedPictureClause.DateLong, locale, localeMap);
          var pdpc2 = translatePredefinedClause(AST.predefinedPictureClause.TimeLong, locale, localeMap);
          return StringDecoder.Decode("ᓍᓊᓝᓎᒑ") + loc + StringDecoder.Decode("ᒒᓤ") + pdpc1 + StringDecoder.Decode("ᓦᒉᓝᓒᓖᓎᒑ") + loc + StringDecoder.Decode("ᒒᓤ") + pdpc2 + StringDecoder.Decode("ᓦ");
        }
      // Tag 13 pairs the full date pattern with the full time pattern.
      case 13:
        {
          var pdpc1 = translatePredefinedClause(AST.predefinedPictureClause.DateFull, locale, localeMap);
          var pdpc2 = translatePredefinedClause(AST.predefinedPictureClause.TimeFull, locale, localeMap);
          return StringDecoder.Decode("ᓍᓊᓝᓎᒑ") + loc + StringDecoder.Decode("ᒒᓤ") + pdpc1 + StringDecoder.Decode("ᓦᒉᓝᓒᓖᓎᒑ") + loc + StringDecoder.Decode("ᒒᓤ") + pdpc2 + StringDecoder.Decode("ᓦ");
        }
      // Tag 14 produces exactly the same output as tag 11, a medium date followed by a medium
      // time.
      case 14:
        {
          var pdpc1 = translatePredefinedClause(AST.predefinedPictureClause.DateMedium, locale, localeMap);
          var pdpc2 = translatePredefinedClause(AST.predefinedPictureClause.TimeMedium, locale, localeMap);
          return StringDecoder.Decode("ᓍᓊᓝᓎᒑ") + loc + StringDecoder.Decode("ᒒᓤ") + pdpc1 + StringDecoder.Decode("ᓦᒉᓝᓒᓖᓎᒑ") + loc + StringDecoder.Decode("ᒒᓤ") + pdpc2 + StringDecoder.Decode("ᓦ");
        }
      // Tags 15 to 18 get the same prefix that translateLocaleClause uses for numeric clauses.
      case 15:
      case 16:
      case 17:
      case 18:
        return StringDecoder.Decode("ᓗᓞᓖᒑ") + loc + StringDecoder.Decode("ᒒᓤ") + translatePredefinedClause(pdpc, locale, localeMap) + StringDecoder.Decode("ᓦ");
      // Tag 0 and any unlisted tag fall here and get the date prefix. translatePredefinedClause
      // still throws for any tag it does not handle.
      default:
        return StringDecoder.Decode("ᓍᓊᓝᓎᒑ") + loc + StringDecoder.Decode("ᒒᓤ") + translatePredefinedClause(pdpc, locale, localeMap) + StringDecoder.Decode("ᓦ");
    }
  }
/// <summary>
/// Translates a locale-qualified clause. Predefined variants go to TranslateLocalePredefinedClause.
/// Simple variants are built from a category prefix, the clause's locale, a delimiter, the token
/// text and a closing literal. The locale parameters matter only for the predefined case, because
/// simple clauses need no lookup.
/// </summary>
[CompilationArgumentCounts(new int[]{1, 1, 1})]
public static string translateLocaleClause(AST.localeSpecificPictureClause lpc, string locale, Dictionary<string, Dictionary<string, string>> localeMap) {
    if (lpc is AST.localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause) {
      return TranslateLocalePredefinedClause(lpc, locale, localeMap, null);
    }
    // In the simple variant the locale is Item1 and the clause is Item2, the reverse of the
    // predefined variant's field order.
    var wlpc1 = (AST.localeSpecificPictureClause.LocaleSpecificSimplePictureClause)lpc;
    var loc = wlpc1.Item1;
    var spc = wlpc1.Item2;
    // The prefix is chosen by simple-clause tag, matching translateSimplePictureClause's dispatch:
    // 0 date, 1 time, 2 numeric, 3 text, 4 null, any other zero.
    switch (spc.Tag) {
      case 0:
        return StringDecoder.Decode("ᓍᓊᓝᓎᒑ") + loc + StringDecoder.Decode("ᒒᓤ") + translateSimplePictureClause(spc) + StringDecoder.Decode("ᓦ");
      case 1:
        return StringDecoder.Decode("ᓝᓒᓖᓎᒑ") + loc + StringDecoder.Decode("ᒒᓤ") + translateSimplePictureClause(spc) + StringDecoder.Decode("ᓦ");
      case 2:
        return StringDecoder.Decode("ᓗᓞᓖᒑ") + loc + StringDecoder.Decode("ᒒᓤ") + translateSimplePictureClause(spc) + StringDecoder.Decode("ᓦ");
      case 3:
        return StringDecoder.Decode("ᓝᓎᓡᓝᒑ") + loc + StringDecoder.Decode("ᒒᓤ") + translateSimplePictureClause(spc) + StringDecoder.Decode("ᓦ");
      case 4:
        return StringDecoder.Decode("ᓗᓞᓕᓕᒑ") + loc + StringDecoder.Decode("ᒒᓤ") + translateSimplePictureClause(spc) + StringDecoder.Decode("ᓦ");
      default:
        return StringDecoder.Decode("ᓣᓎᓛᓘᒑ") + loc + StringDecoder.Decode("ᒒᓤ") + translateSimplePictureClause(spc) + StringDecoder.Decode("ᓦ");
    }
  }
/// <summary>
/// Translates one element of a locale-specific compound list. A comment is re-enclosed in
/// delimiters, a literal passes through, and a clause goes to translateLocaleClause with the
/// caller's locale and map.
/// </summary>
[CompilationArgumentCounts(new int[]{1, 1, 1})]
public static string translateLocaleCompoundClause(AST.simpleLocaleSpecificCompoundPictureClause pdpc, string locale, Dictionary<string, Dictionary<string, string>> localeMap) {
    if (pdpc is AST.simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseComment) {
      var wpdpc = (AST.simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseComment)pdpc;
      var c = wpdpc.commentText;
      return StringDecoder.Decode("ᒐ") + c + StringDecoder.Decode("ᒐ");
    }
    if (pdpc is AST.simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseLiteral) {
      var wpdpc1 = (AST.simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseLiteral)pdpc;
      var c1 = wpdpc1.Item;
      return c1;
    }
    var wpdpc2 = (AST.simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClause)pdpc;
    var c2 = wpdpc2.localeSpecificClause;
    return translateLocaleClause(c2, locale, localeMap);
  }
/// <summary>
/// Translates one element of a compound list inside an alternate clause. Comments and literals
/// behave as in translateLocaleCompoundClause. A clause part is wrapped with the time or date
/// prefix, with no locale segment.
/// </summary>
[CompilationArgumentCounts(new int[]{1, 1, 1})]
public static string translateCompoundClause<TLocale, TLocaleMap>(AST.simpleCompoundPictureClause cdc, TLocale locale, TLocaleMap localeMap) {
    if (cdc is AST.simpleCompoundPictureClause.SimpleCompoundPictureClauseComment) {
      var wcdc = (AST.simpleCompoundPictureClause.SimpleCompoundPictureClauseComment)cdc;
      var c = wcdc.Item;
      return StringDecoder.Decode("ᒐ") + c + StringDecoder.Decode("ᒐ");
    }
    if (cdc is AST.simpleCompoundPictureClause.SimpleCompoundPictureClauseLiteral) {
      var wcdc1 = (AST.simpleCompoundPictureClause.SimpleCompoundPictureClauseLiteral)cdc;
      var c1 = wcdc1.Item;
      return c1;
    }
    var wcdc2 = (AST.simpleCompoundPictureClause.SimpleCompoundPictureClause)cdc;
    var part = wcdc2.Item;
    // Only the time case is type-tested, and every other part is cast to the date case.
    if (part is AST.simpleCompoundPictureClausePart.TimeCompoundPictureClause) {
      var wc = (AST.simpleCompoundPictureClausePart.TimeCompoundPictureClause)part;
      var c = wc.Item;
      return StringDecoder.Decode("ᓝᓒᓖᓎᓤ") + translateTime(c) + StringDecoder.Decode("ᓦ");
    } else {
      var wc1 = (AST.simpleCompoundPictureClausePart.DateCompoundPictureClause)part;
      var c1 = wc1.Item;
      return StringDecoder.Decode("ᓍᓊᓝᓎᓤ") + translateDate(c1) + StringDecoder.Decode("ᓦ");
    };
  }
/// <summary>
/// Uses the same grouping of predefined tags as TranslateLocalePredefinedClause. Here the prefixes
/// carry no locale segment, and lookups use the locale passed in by the caller.
/// </summary>
internal static string TranslateAlternatePredefinedClause(AST.simpleAlternatePictureClause pdpc, string locale, Dictionary<string, Dictionary<string, string>> localeMap, Unit unit) {
    // The cast requires the predefined variant, and translateAlternateClause calls this only for
    // tag 2.
    var wpdpc = (AST.simpleAlternatePictureClause.SimpleAlternatePredefinedPictureClause)pdpc;
    var c = wpdpc.predefinedItem;
    switch (c.Tag) {
      case 1:
      case 2:
      case 3:
      case 4:
        return StringDecoder.Decode("ᓍᓊᓝᓎᓤ") + translatePredefinedClause(c, locale, localeMap) + StringDecoder.Decode("ᓦ");
      case 5:
      case 6:
      case 7:
      case 8:
      case 9:
        return StringDecoder.Decode("ᓝᓒᓖᓎᓤ") + translatePredefinedClause(c, locale, localeMap) + StringDecoder.Decode("ᓦ");
      // Tag 10 gives a short date section followed by a short time section.
      case 10:
        {
          var pdpc1 = translatePredefinedClause(AST.predefinedPictureClause.DateShort, locale, localeMap);
          var pdpc2 = translatePredefinedClause(AST.predefinedPictureClause.TimeShort, locale, localeMap);
          return StringDecoder.Decode("ᓍᓊᓝᓎᓤ") + pdpc1 + StringDecoder.Decode("ᓦᒉᓝᓒᓖᓎᓤ") + pdpc2 + StringDecoder.Decode("ᓦ");
        }
      case 11:
        {
          var pdpc1 = translatePredefinedClause(AST.predefinedPictureClause.DateMedium, locale, localeMap);
          var pdpc2 = translatePredefinedClause(AST.predefinedPictureClause.TimeMedium, locale, localeMap);
          return StringDecoder.Decode("ᓍᓊᓝᓎᓤ") + pdpc1 + StringDecoder.Decode("ᓦᒉᓝᓒᓖᓎᓤ") + pdpc2 + StringDecoder.Decode("ᓦ");
        }
      case 12:
        {
          var pdpc1 = translatePredefinedClause(AST.predefinedPictureClause.DateLong, locale, localeMap);
          var pdpc2 = translatePredefinedClause(AST.predefinedPictureClause.TimeLong, locale, localeMap);
          return StringDecoder.Decode("ᓍᓊᓝᓎᓤ") + pdpc1 + StringDecoder.Decode("ᓦᒉᓝᓒᓖᓎᓤ") + pdpc2 + StringDecoder.Decode("ᓦ");
        }
      case 13:
        {
          var pdpc1 = translatePredefinedClause(AST.predefinedPictureClause.DateFull, locale, localeMap);
          var pdpc2 = translatePredefinedClause(AST.predefinedPictureClause.TimeFull, locale, localeMap);
          return StringDecoder.Decode("ᓍᓊᓝᓎᓤ") + pdpc1 + StringDecoder.Decode("ᓦᒉᓝᓒᓖᓎᓤ") + pdpc2 + StringDecoder.Decode("ᓦ");
        }
      // Tag 14 expands to the same medium date and time pair as tag 11.
      case 14:
        {
          var pdpc1 = translatePredefinedClause(AST.predefinedPictureClause.DateMedium, locale, localeMap);
          var pdpc2 = translatePredefinedClause(AST.predefinedPictureClause.TimeMedium, locale, localeMap);
          return StringDecoder.Decode("ᓍᓊᓝᓎᓤ") + pdpc1 + StringDecoder.Decode("ᓦᒉᓝᓒᓖᓎᓤ") + pdpc2 + StringDecoder.Decode("ᓦ");
        }
      // Tags 15 to 18 take the locale-free numeric prefix.
      case 15:
      case 16:
      case 17:
      case 18:
        return StringDecoder.Decode("ᓗᓞᓖᓤ") + translatePredefinedClause(c, locale, localeMap) + StringDecoder.Decode("ᓦ");
      // Tag 0 and any unlisted tag take the locale-free date prefix.
      default:
        return StringDecoder.Decode("ᓍᓊᓝᓎᓤ") + translatePredefinedClause(c, locale, localeMap) + StringDecoder.Decode("ᓦ");
    }
  }
/// <summary>
/// Translates one alternative. Tag 1 folds its compound items, tag 2 expands a predefined clause,
/// and tag 3 goes to translateLocaleClause. Any other tag is treated as a simple clause and wrapped
/// by category, without a locale.
/// </summary>
[CompilationArgumentCounts(new int[]{1, 1, 1})]
public static string translateAlternateClause(AST.simpleAlternatePictureClause pdpc, string locale, Dictionary<string, Dictionary<string, string>> localeMap) {
    switch (pdpc.Tag) {
      case 1:
        {
          var wpdpc1 = (AST.simpleAlternatePictureClause.SimpleAlternateCompoundPictureClause)pdpc;
          var wp = wpdpc1.compoundItems;
          // Compound items are combined in list order through CompoundClauseFolder, which captures
          // locale and localeMap for every step.
          return ListModule.Fold<AST.simpleCompoundPictureClause, string>(new TranslatePredefined.CompoundClauseFolder(locale, localeMap), string.Empty, wp);
        }
      case 2:
        return TranslateAlternatePredefinedClause(pdpc, locale, localeMap, null);
      case 3:
        {
          var wpdpc2 = (AST.simpleAlternatePictureClause.SimpleAlternateLocaleSpecificPictureClause)pdpc;
          var c = wpdpc2.localeItem;
          return translateLocaleClause(c, locale, localeMap);
        }
      default:
        {
          var wpdpc = (AST.simpleAlternatePictureClause.SimpleAlternatePictureClause)pdpc;
          var c = wpdpc.simpleItem;
          // Same category choice as translateLocaleClause, using the locale-free prefix literals.
          switch (c.Tag) {
            case 0:
              return StringDecoder.Decode("ᓍᓊᓝᓎᓤ") + translateSimplePictureClause(c) + StringDecoder.Decode("ᓦ");
            case 1:
              return StringDecoder.Decode("ᓝᓒᓖᓎᓤ") + translateSimplePictureClause(c) + StringDecoder.Decode("ᓦ");
            case 2:
              return StringDecoder.Decode("ᓗᓞᓖᓤ") + translateSimplePictureClause(c) + StringDecoder.Decode("ᓦ");
            case 3:
              return StringDecoder.Decode("ᓝᓎᓡᓝᓤ") + translateSimplePictureClause(c) + StringDecoder.Decode("ᓦ");
            case 4:
              return StringDecoder.Decode("ᓗᓞᓕᓕᓤ") + translateSimplePictureClause(c) + StringDecoder.Decode("ᓦ");
            default:
              return StringDecoder.Decode("ᓣᓎᓛᓘᓤ") + translateSimplePictureClause(c) + StringDecoder.Decode("ᓦ");
          }
        }
    };
  }
/// <summary>
/// Expands a top-level predefined clause into pattern text and parses that text back into an AST
/// with Parser.test. Tags 10 to 14 become a date section followed by a time section. Other tags
/// give the pattern from translatePredefinedClause with no category prefix, and it is parsed as it
/// comes from the locale table.
/// </summary>
internal static AST.pictureClause TranslatePredefinedPictureClause(AST.pictureClause pc, string locale, Dictionary<string, Dictionary<string, string>> localeMap, Unit unit) {
    // The cast requires the predefined variant, and translateClause calls this only for tag 1.
    var wpc = (AST.pictureClause.PredefinedPictureClause)pc;
    var pdpc = wpc.Item;
    switch (pdpc.Tag) {
      case 10:
        return Parser.test<AST.pictureClause>(Parser.pictureClause, StringDecoder.Decode("ᓍᓊᓝᓎᓤ") + translatePredefinedClause(AST.predefinedPictureClause.DateShort, locale, localeMap) + StringDecoder.Decode("ᓦᒉᓝᓒᓖᓎᓤ") + translatePredefinedClause(AST.predefinedPictureClause.TimeShort, locale, localeMap) + StringDecoder.Decode("ᓦ"));
      case 11:
        return Parser.test<AST.pictureClause>(Parser.pictureClause, StringDecoder.Decode("ᓍᓊᓝᓎᓤ") + translatePredefinedClause(AST.predefinedPictureClause.DateMedium, locale, localeMap) + StringDecoder.Decode("ᓦᒉᓝᓒᓖᓎᓤ") + translatePredefinedClause(AST.predefinedPictureClause.TimeMedium, locale, localeMap) + StringDecoder.Decode("ᓦ"));
      case 12:
        return Parser.test<AST.pictureClause>(Parser.pictureClause, StringDecoder.Decode("ᓍᓊᓝᓎᓤ") + translatePredefinedClause(AST.predefinedPictureClause.DateLong, locale, localeMap) + StringDecoder.Decode("ᓦᒉᓝᓒᓖᓎᓤ") + translatePredefinedClause(AST.predefinedPictureClause.TimeLong, locale, localeMap) + StringDecoder.Decode("ᓦ"));
      case 13:
        return Parser.test<AST.pictureClause>(Parser.pictureClause, StringDecoder.Decode("ᓍᓊᓝᓎᓤ") + translatePredefinedClause(AST.predefinedPictureClause.DateFull, locale, localeMap) + StringDecoder.Decode("ᓦᒉᓝᓒᓖᓎᓤ") + translatePredefinedClause(AST.predefinedPictureClause.TimeFull, locale, localeMap) + StringDecoder.Decode("ᓦ"));
      case 14:
        return Parser.test<AST.pictureClause>(Parser.pictureClause, StringDecoder.Decode("ᓍᓊᓝᓎᓤ") + translatePredefinedClause(AST.predefinedPictureClause.DateMedium, locale, localeMap) + StringDecoder.Decode("ᓦᒉᓝᓒᓖᓎᓤ") + translatePredefinedClause(AST.predefinedPictureClause.TimeMedium, locale, localeMap) + StringDecoder.Decode("ᓦ"));
      default:
        // Tags 10 to 14 never reach this branch, so translatePredefinedClause only gets tags it
        // may handle.
        return Parser.test<AST.pictureClause>(Parser.pictureClause, translatePredefinedClause(pdpc, locale, localeMap));
    }
  }
/// <summary>
/// Entry point. Tag 1 (predefined) is expanded and reparsed. Tag 3 folds its locale-specific
/// compound elements into one string and reparses it. Tag 4 folds its alternatives, drops a leading
/// character when it matches one decoded literal, and reparses. Any other tag is returned as the
/// same instance, untouched.
/// </summary>
[CompilationArgumentCounts(new int[]{1, 1, 1})]
public static AST.pictureClause translateClause(AST.pictureClause pc, string locale, Dictionary<string, Dictionary<string, string>> localeMap) {
    switch (pc.Tag) {
      case 1:
        return TranslatePredefinedPictureClause(pc, locale, localeMap, null);
      case 3:
        {
          var wpc1 = (AST.pictureClause.LocaleSpecificCompoundPictureClause)pc;
          var wp = wpc1.Item;
          // The caller's locale here is only a fallback, because locale-qualified predefined parts
          // override it with their own.
          var msd = ListModule.Fold<AST.simpleLocaleSpecificCompoundPictureClause, string>(new TranslatePredefined.LocaleCompoundFolder(locale, localeMap), string.Empty, wp);
          return Parser.test<AST.pictureClause>(Parser.pictureClause, msd);
        }
      case 4:
        {
          var wpc2 = (AST.pictureClause.AlternatePictureClause)pc;
          var p = wpc2.Item;
          // Each alternative is added through AlternateClauseFolder, whose format literal differs
          // from the other folders'.
          var msd1 = ListModule.Fold<AST.simpleAlternatePictureClause, string>(new TranslatePredefined.AlternateClauseFolder(locale, localeMap), string.Empty, p);
          // Substring(1) removes exactly one character, so this relies on the decoded prefix being
          // one character long. A result that does not start with it is parsed unchanged.
          var trimmed = msd1.StartsWith(StringDecoder.Decode("ᓥ")) ? msd1.Substring(1) : msd1;
          return Parser.test<AST.pictureClause>(Parser.pictureClause, trimmed);
        }
      default:
        // Other clause kinds need no translation and come back as the same object.
        return pc;
    };
  }
/// <summary>
/// Fold step for date tokens. It formats the text accumulated so far (argument 0) and the next
/// token's translation (argument 1) into one string, and keeps no state beyond its arguments.
/// </summary>
internal class DateTokenFolder : OptimizedClosures.FSharpFunc<string, AST.dateToken, string> {
  internal DateTokenFolder() {
  }
  public override string Invoke(string state, AST.dateToken token) {
    return string.Format(StringDecoder.Decode("ᓤᒙᓦᓤᒚᓦ"), state, TranslatePredefined.translateDateToken(token));
  }
}
/// <summary>
/// Fold step for time tokens, using the same format literal as DateTokenFolder.
/// </summary>
internal class TimeTokenFolder : OptimizedClosures.FSharpFunc<string, AST.timeToken, string> {
  internal TimeTokenFolder() {
  }
  public override string Invoke(string state, AST.timeToken token) {
    return string.Format(StringDecoder.Decode("ᓤᒙᓦᓤᒚᓦ"), state, TranslatePredefined.translateTimeToken(token));
  }
}
/// <summary>
/// Fold step for numeric tokens, using the same format literal as the date and time folders.
/// </summary>
internal class NumericPictureFolder : OptimizedClosures.FSharpFunc<string, AST.numToken, string> {
  internal NumericPictureFolder() {
  }
  public override string Invoke(string state, AST.numToken token) {
    return string.Format(StringDecoder.Decode("ᓤᒙᓦᓤᒚᓦ"), state, TranslatePredefined.translateNumericToken(token));
  }
}
/// <summary>
/// Fold step for text tokens, delegating each token to translateTextToken.
/// </summary>
internal class TextTokenFolder : OptimizedClosures.FSharpFunc<string, AST.textToken, string> {
  internal TextTokenFolder() {
  }
  public override string Invoke(string state, AST.textToken token) {
    return string.Format(StringDecoder.Decode("ᓤᒙᓦᓤᒚᓦ"), state, TranslatePredefined.translateTextToken(token));
  }
}
/// <summary>
/// Behaves the same as NumericPictureFolder and is used for null picture clauses.
/// </summary>
internal class NullPictureFolder : OptimizedClosures.FSharpFunc<string, AST.numToken, string> {
  internal NullPictureFolder() {
  }
  public override string Invoke(string state, AST.numToken token) {
    return string.Format(StringDecoder.Decode("ᓤᒙᓦᓤᒚᓦ"), state, TranslatePredefined.translateNumericToken(token));
  }
}
/// <summary>
/// Behaves the same as NumericPictureFolder and is used for zero picture clauses.
/// </summary>
internal class ZeroPictureFolder : OptimizedClosures.FSharpFunc<string, AST.numToken, string> {
  internal ZeroPictureFolder() {
  }
  public override string Invoke(string state, AST.numToken token) {
    return string.Format(StringDecoder.Decode("ᓤᒙᓦᓤᒚᓦ"), state, TranslatePredefined.translateNumericToken(token));
  }
}
/// <summary>
/// Fold step for compound items inside an alternate clause. The locale and map are captured at
/// construction, because Invoke receives only the state and the item. The fields are public and
/// writable, so changing them after construction affects later steps.
/// </summary>
internal class CompoundClauseFolder : OptimizedClosures.FSharpFunc<string, AST.simpleCompoundPictureClause, string> {
  public string Locale;
  public Dictionary<string, Dictionary<string, string>> LocaleMap;
  internal CompoundClauseFolder(string locale, Dictionary<string, Dictionary<string, string>> localeMap) {
    this.Locale = locale;
    this.LocaleMap = localeMap;
  }
  public override string Invoke(string state, AST.simpleCompoundPictureClause token) {
    return string.Format(StringDecoder.Decode("ᓤᒙᓦᓤᒚᓦ"), state, TranslatePredefined.translateCompoundClause<string, Dictionary<string, Dictionary<string, string>>>(token, this.Locale, this.LocaleMap));
  }
}
/// <summary>
/// Fold step for locale-specific compound elements. It captures the caller's locale and map for
/// translateLocaleCompoundClause, and the same public-field caveat as CompoundClauseFolder applies.
/// </summary>
internal class LocaleCompoundFolder : OptimizedClosures.FSharpFunc<string, AST.simpleLocaleSpecificCompoundPictureClause, string> {
  public string Locale;
  public Dictionary<string, Dictionary<string, string>> LocaleMap;
  internal LocaleCompoundFolder(string locale, Dictionary<string, Dictionary<string, string>> localeMap) {
    this.Locale = locale;
    this.LocaleMap = localeMap;
  }
  public override string Invoke(string state, AST.simpleLocaleSpecificCompoundPictureClause token) {
    return string.Format(StringDecoder.Decode("ᓤᒙᓦᓤᒚᓦ"), state, TranslatePredefined.translateLocaleCompoundClause(token, this.Locale, this.LocaleMap));
  }
}
/// <summary>
/// Fold step for alternatives. Its format literal differs from the other folders' by one extra
/// encoded character, the same character translateClause checks for at the start of the folded
/// result.
/// </summary>
internal class AlternateClauseFolder : OptimizedClosures.FSharpFunc<string, AST.simpleAlternatePictureClause, string> {
  public string Locale;
  public Dictionary<string, Dictionary<string, string>> LocaleMap;
  internal AlternateClauseFolder(string locale, Dictionary<string, Dictionary<string, string>> localeMap) {
    this.Locale = locale;
    this.LocaleMap = localeMap;
  }
  public override string Invoke(string state, AST.simpleAlternatePictureClause token) {
    return string.Format(StringDecoder.Decode("ᓤᒙᓦᓥᓤᒚᓦ"), state, TranslatePredefined.translateAlternateClause(token, this.Locale, this.LocaleMap));
  }
}
}
}
