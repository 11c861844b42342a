// The picture-clause parser: the grammar of the Parser module's FParsec forms (Parser.cs, Parser.StaticConstructor.cs,
// parser_pictureclause_CS.cs here, Parser.cs in 206_Mirilix), read with a plain backtracking reader:
//  - token tables, literal sets and predefined names as 206_Mirilix's Parser.cs sets them up (longer tokens first);
//  - shared tokens: a quoted comment ('text', '' for a quote), a global token (? * +), a literal of the category;
//  - a simple clause is tried as text, num, date, time, null, zero in that order and must take the whole input;
//  - keyword forms date{..} time{..} num{..} text{..} null{..} zero{..} (one category, literals between them),
//    mixed date{..}/time{..} compounds, predefined names (date.short{} ...), locale forms (date(fr_FR){..},
//    date.short(fr_FR){}), and alternates joined by "|"; pictureClause tries them in Parser.StaticConstructor.cs's order.
// Callers: PictureClauseParser (Parser.test with textPictureClause / numPictureClause / datePictureClause /
// timePictureClause / pictureClause), OutputFormatter, InputParser and TranslatePredefined (Parser.test(pictureClause)).
// A pattern that none of the forms accepts is a FormatException, which PictureClauseParser's callers treat as
// "cannot format / not valid".
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;

namespace Mirilix.Core.XFA.PictureClause
{
    public static partial class Parser
    {
        private const int Text = 0, Num = 1, Date = 2, Time = 3, Null = 4, Zero = 5;

        private static readonly string[] Keywords = { "text", "num", "date", "time", "null", "zero" };

        private static readonly Tuple<string, AST.commonToken>[] GlobalTokens =
        {
            Tuple.Create("?", AST.commonToken.NewGlobalToken(AST.globalToken.GLOBAL_QUESTIONMARK)),
            Tuple.Create("*", AST.commonToken.NewGlobalToken(AST.globalToken.GLOBAL_ASTERISC)),
            Tuple.Create("+", AST.commonToken.NewGlobalToken(AST.globalToken.GLOBAL_PLUS)),
        };

        private static readonly Tuple<string, AST.dateToken>[] DateTokens = Longest(
            Tuple.Create("D", AST.dateToken.DATE_D), Tuple.Create("DD", AST.dateToken.DATE_DD),
            Tuple.Create("J", AST.dateToken.DATE_J), Tuple.Create("JJJ", AST.dateToken.DATE_JJJ),
            Tuple.Create("M", AST.dateToken.DATE_M), Tuple.Create("MM", AST.dateToken.DATE_MM),
            Tuple.Create("MMM", AST.dateToken.DATE_MMM), Tuple.Create("MMMM", AST.dateToken.DATE_MMMM),
            Tuple.Create("E", AST.dateToken.DATE_E), Tuple.Create("EEE", AST.dateToken.DATE_EEE),
            Tuple.Create("EEEE", AST.dateToken.DATE_EEEE), Tuple.Create("e", AST.dateToken.DATE_e),
            Tuple.Create("G", AST.dateToken.DATE_G), Tuple.Create("YY", AST.dateToken.DATE_YY),
            Tuple.Create("YYYY", AST.dateToken.DATE_YYYY), Tuple.Create("w", AST.dateToken.DATE_w),
            Tuple.Create("WW", AST.dateToken.DATE_WW));

        private static readonly Tuple<string, AST.timeToken>[] TimeTokens = Longest(
            Tuple.Create("h", AST.timeToken.TIME_h), Tuple.Create("hh", AST.timeToken.TIME_hh),
            Tuple.Create("k", AST.timeToken.TIME_k), Tuple.Create("kk", AST.timeToken.TIME_kk),
            Tuple.Create("H", AST.timeToken.TIME_H), Tuple.Create("HH", AST.timeToken.TIME_HH),
            Tuple.Create("K", AST.timeToken.TIME_K), Tuple.Create("KK", AST.timeToken.TIME_KK),
            Tuple.Create("M", AST.timeToken.TIME_M), Tuple.Create("MM", AST.timeToken.TIME_MM),
            Tuple.Create("S", AST.timeToken.TIME_S), Tuple.Create("SS", AST.timeToken.TIME_SS),
            Tuple.Create("FFF", AST.timeToken.TIME_FFF), Tuple.Create("A", AST.timeToken.TIME_A),
            Tuple.Create("Z", AST.timeToken.TIME_Z), Tuple.Create("z", AST.timeToken.TIME_z),
            Tuple.Create("zz", AST.timeToken.TIME_zz));

        private static readonly Tuple<string, AST.numToken>[] NumTokens = Longest(
            Tuple.Create("8", AST.numToken.NUM_8), Tuple.Create("9", AST.numToken.NUM_9),
            Tuple.Create("z", AST.numToken.NUM_z), Tuple.Create("Z", AST.numToken.NUM_Z),
            Tuple.Create("S", AST.numToken.NUM_S), Tuple.Create("s", AST.numToken.NUM_s),
            Tuple.Create("E", AST.numToken.NUM_E), Tuple.Create("$", AST.numToken.NUM_DOLLAR),
            Tuple.Create("$$", AST.numToken.NUM_DOUBLEDOLLAR), Tuple.Create("CR", AST.numToken.NUM_CR),
            Tuple.Create("cr", AST.numToken.NUM_cr), Tuple.Create("DB", AST.numToken.NUM_DB),
            Tuple.Create("db", AST.numToken.NUM_db), Tuple.Create("(", AST.numToken.NUM_OpenPar),
            Tuple.Create(")", AST.numToken.NUM_ClosePar), Tuple.Create(".", AST.numToken.NUM_Period),
            Tuple.Create("V", AST.numToken.NUM_V), Tuple.Create("v", AST.numToken.NUM_v),
            Tuple.Create(",", AST.numToken.NUM_COMMA), Tuple.Create("%", AST.numToken.NUM_PERCENT));

        private static readonly Tuple<string, AST.textToken>[] TextTokens = Longest(
            Tuple.Create("A", AST.textToken.TEXT_A), Tuple.Create("X", AST.textToken.TEXT_X),
            Tuple.Create("O", AST.textToken.TEXT_O), Tuple.Create("0", AST.textToken.TEXT_0),
            Tuple.Create("9", AST.textToken.TEXT_9));

        private static readonly Tuple<string, AST.predefinedPictureClause>[] PredefinedNames = Longest(
            Tuple.Create("date.short", AST.predefinedPictureClause.DateShort),
            Tuple.Create("date.medium", AST.predefinedPictureClause.DateMedium),
            Tuple.Create("date.long", AST.predefinedPictureClause.DateLong),
            Tuple.Create("date.full", AST.predefinedPictureClause.DateFull),
            Tuple.Create("date.default", AST.predefinedPictureClause.DateDefault),
            Tuple.Create("time.short", AST.predefinedPictureClause.TimeShort),
            Tuple.Create("time.medium", AST.predefinedPictureClause.TimeMedium),
            Tuple.Create("time.long", AST.predefinedPictureClause.TimeLong),
            Tuple.Create("time.full", AST.predefinedPictureClause.TimeFull),
            Tuple.Create("time.default", AST.predefinedPictureClause.TimeDefault),
            Tuple.Create("num.integer", AST.predefinedPictureClause.NumInteger),
            Tuple.Create("num.decimal", AST.predefinedPictureClause.NumDecimal),
            Tuple.Create("num.currency", AST.predefinedPictureClause.NumCurrency),
            Tuple.Create("num.percent", AST.predefinedPictureClause.NumPercent),
            Tuple.Create("datetime.short", AST.predefinedPictureClause.DateTimeShort),
            Tuple.Create("datetime.medium", AST.predefinedPictureClause.DateTimeMedium),
            Tuple.Create("datetime.long", AST.predefinedPictureClause.DateTimeLong),
            Tuple.Create("datetime.full", AST.predefinedPictureClause.DateTimeFull),
            Tuple.Create("datetime.default", AST.predefinedPictureClause.DateTimeDefault));

        // Literals: date, time and num share one set; text has no comma and no period; between compound parts only blanks.
        private static readonly string[] CommonLiterals = { ",", "-", ":", "/", " ", "\t", "." };
        private static readonly string[] TextLiterals = { "-", "/", ":", " ", "\t" };
        private static readonly string[] CompoundPictureClauseLiterals = { " ", "\t" };

        /// <summary>A reader: the end position of what it read from pos, or -1.</summary>
        private delegate int Rule<T>(string s, int pos, out T value);

        public static readonly Func<string, AST.pictureClause> pictureClause = s => Whole<AST.pictureClause>(s, PictureClauseRule);
        public static readonly Func<string, AST.pictureClause> textPictureClause = s => Whole(s, (string t, int p, out AST.pictureClause v) => CategoryPictureClause(Text, t, p, out v));
        public static readonly Func<string, AST.pictureClause> numPictureClause = s => Whole(s, (string t, int p, out AST.pictureClause v) => CategoryPictureClause(Num, t, p, out v));
        public static readonly Func<string, AST.pictureClause> datePictureClause = s => Whole(s, (string t, int p, out AST.pictureClause v) => CategoryPictureClause(Date, t, p, out v));
        public static readonly Func<string, AST.pictureClause> timePictureClause = s => Whole(s, (string t, int p, out AST.pictureClause v) => CategoryPictureClause(Time, t, p, out v));

        /// <summary>Runs a parser on the pattern text; a pattern it does not accept is a FormatException.</summary>
        public static T test<T>(Func<string, T> parser, string text)
        {
            return parser(text ?? string.Empty);
        }

        private static Tuple<string, T>[] Longest<T>(params Tuple<string, T>[] table)
        {
            // A stable sort by length keeps the source order among equals and puts "MMMM" before "MM" before "M".
            var list = new List<Tuple<string, T>>(table);
            var sorted = new List<Tuple<string, T>>();
            for (int length = 32; length > 0; length--)
                foreach (Tuple<string, T> entry in list)
                    if (entry.Item1.Length == length)
                        sorted.Add(entry);
            return sorted.ToArray();
        }

        private static T Whole<T>(string s, Rule<T> rule)
        {
            T value;
            if (rule(s, 0, out value) == s.Length)
                return value;
            throw new FormatException("Not a picture clause: " + s);
        }

        private static int Lit(string s, int pos, string text)
        {
            return pos >= 0 && string.CompareOrdinal(s, pos, text, 0, text.Length) == 0 && pos + text.Length <= s.Length ? pos + text.Length : -1;
        }

        private static bool AtPartEnd(string s, int pos)
        {
            return pos == s.Length || s[pos] == '|';
        }

        private static int Table<T>(string s, int pos, Tuple<string, T>[] table, out T value)
        {
            foreach (Tuple<string, T> entry in table)
            {
                int end = Lit(s, pos, entry.Item1);
                if (end >= 0)
                {
                    value = entry.Item2;
                    return end;
                }
            }
            value = default(T);
            return -1;
        }

        /// <summary>A quoted comment: 'text', where '' stands for one quote.</summary>
        private static int Comment(string s, int pos, out string text)
        {
            text = null;
            if (pos >= s.Length || s[pos] != '\'')
                return -1;
            var sb = new System.Text.StringBuilder();
            for (int i = pos + 1; i < s.Length; i++)
            {
                if (s[i] != '\'')
                    sb.Append(s[i]);
                else if (i + 1 < s.Length && s[i + 1] == '\'')
                    sb.Append(s[++i]);
                else
                {
                    text = sb.ToString();
                    return i + 1;
                }
            }
            return -1;
        }

        /// <summary>The tokens every category shares: a comment, then a global token, then one of the category's literals.</summary>
        private static int CommonToken(string s, int pos, string[] literals, out AST.commonToken token)
        {
            string text;
            int end = Comment(s, pos, out text);
            if (end >= 0)
            {
                token = AST.commonToken.NewCOMMENT(text);
                return end;
            }
            end = Table(s, pos, GlobalTokens, out token);
            if (end >= 0)
                return end;
            foreach (string literal in literals)
            {
                end = Lit(s, pos, literal);
                if (end >= 0)
                {
                    token = AST.commonToken.NewLITERAL(literal);
                    return end;
                }
            }
            token = null;
            return -1;
        }

        /// <summary>The category's tokens and shared tokens, as many as stand there (at least one when many1).</summary>
        private static int Tokens<T>(string s, int pos, Tuple<string, T>[] table, string[] literals, Func<AST.commonToken, T> wrap, bool many1, List<T> into)
        {
            int start = into.Count;
            while (true)
            {
                T token;
                AST.commonToken common;
                int end = Table(s, pos, table, out token);
                if (end < 0)
                {
                    end = CommonToken(s, pos, literals, out common);
                    if (end < 0)
                        break;
                    token = wrap(common);
                }
                into.Add(token);
                pos = end;
            }
            return many1 && into.Count == start ? -1 : pos;
        }

        /// <summary>
        /// Reads the tokens of one category from pos. With keyword parts, reads date{..} parts of the category and the
        /// category's shared tokens between them (one or more items), joined into one token list.
        /// </summary>
        private static int CategoryTokens(int category, string s, int pos, bool keywordParts, out AST.simplePictureClause clause)
        {
            clause = null;
            switch (category)
            {
                case Text:
                {
                    var list = new List<AST.textToken>();
                    int end = keywordParts ? Parts(s, pos, Keywords[Text], TextTokens, TextLiterals, AST.textToken.NewTEXT_COMMON_TOKEN, list)
                                           : Tokens(s, pos, TextTokens, TextLiterals, AST.textToken.NewTEXT_COMMON_TOKEN, true, list);
                    if (end >= 0)
                        clause = AST.simplePictureClause.NewTextPictureClause(ListModule.OfSeq(list));
                    return end;
                }
                case Date:
                {
                    var list = new List<AST.dateToken>();
                    int end = keywordParts ? Parts(s, pos, Keywords[Date], DateTokens, CommonLiterals, AST.dateToken.NewDATE_COMMON_TOKEN, list)
                                           : Tokens(s, pos, DateTokens, CommonLiterals, AST.dateToken.NewDATE_COMMON_TOKEN, true, list);
                    if (end >= 0)
                        clause = AST.simplePictureClause.NewDatePictureClause(ListModule.OfSeq(list));
                    return end;
                }
                case Time:
                {
                    var list = new List<AST.timeToken>();
                    int end = keywordParts ? Parts(s, pos, Keywords[Time], TimeTokens, CommonLiterals, AST.timeToken.NewTIME_COMMON_TOKEN, list)
                                           : Tokens(s, pos, TimeTokens, CommonLiterals, AST.timeToken.NewTIME_COMMON_TOKEN, true, list);
                    if (end >= 0)
                        clause = AST.simplePictureClause.NewTimePictureClause(ListModule.OfSeq(list));
                    return end;
                }
                default:
                {
                    // num, null and zero read the same tokens and literals; the clause says which it is.
                    var list = new List<AST.numToken>();
                    int end = keywordParts ? Parts(s, pos, Keywords[category], NumTokens, CommonLiterals, AST.numToken.NewNUM_COMMON_TOKEN, list)
                                           : Tokens(s, pos, NumTokens, CommonLiterals, AST.numToken.NewNUM_COMMON_TOKEN, true, list);
                    if (end >= 0)
                    {
                        FSharpList<AST.numToken> tokens = ListModule.OfSeq(list);
                        clause = category == Num ? AST.simplePictureClause.NewNumericPictureClause(tokens)
                               : category == Null ? AST.simplePictureClause.NewNullPictureClause(tokens)
                               : AST.simplePictureClause.NewZeroPictureClause(tokens);
                    }
                    return end;
                }
            }
        }

        private static int Parts<T>(string s, int pos, string keyword, Tuple<string, T>[] table, string[] literals, Func<AST.commonToken, T> wrap, List<T> into)
        {
            int items = 0;
            while (true)
            {
                int open = Lit(s, Lit(s, pos, keyword), "{");
                if (open >= 0)
                {
                    int close = Lit(s, Tokens(s, open, table, literals, wrap, false, into), "}");
                    if (close < 0)
                        return -1;
                    pos = close;
                }
                else
                {
                    AST.commonToken common;
                    int end = CommonToken(s, pos, literals, out common);
                    if (end < 0)
                        break;
                    into.Add(wrap(common));
                    pos = end;
                }
                items++;
            }
            return items == 0 ? -1 : pos;
        }

        /// <summary>A bare pattern: the first category, in the order text, num, date, time, null, zero, whose tokens reach the end (or a "|").</summary>
        private static int SimpleClause(string s, int pos, bool alternatePart, out AST.simplePictureClause clause)
        {
            for (int category = Text; category <= Zero; category++)
            {
                int end = CategoryTokens(category, s, pos, false, out clause);
                if (end >= 0 && (alternatePart ? AtPartEnd(s, end) : end == s.Length))
                    return end;
            }
            clause = null;
            return -1;
        }

        private static int SingleTypeCompound(string s, int pos, bool alternatePart, out AST.simplePictureClause clause)
        {
            for (int category = Text; category <= Zero; category++)
            {
                int end = CategoryTokens(category, s, pos, true, out clause);
                if (end >= 0 && (alternatePart ? AtPartEnd(s, end) : end == s.Length))
                    return end;
            }
            clause = null;
            return -1;
        }

        private static int Predefined(string s, int pos, out AST.predefinedPictureClause clause)
        {
            return Lit(s, Table(s, pos, PredefinedNames, out clause), "{}");
        }

        /// <summary>One part of a mixed compound: date{..} or time{..} (one or more tokens), a quoted comment, or a blank.</summary>
        private static int CompoundPart(string s, int pos, out AST.simpleCompoundPictureClause part)
        {
            part = null;
            foreach (int category in new[] { Date, Time })
            {
                int open = Lit(s, Lit(s, pos, Keywords[category]), "{");
                if (open < 0)
                    continue;
                AST.simplePictureClause clause;
                int close = Lit(s, CategoryTokens(category, s, open, false, out clause), "}");
                if (close < 0)
                    continue;
                part = AST.simpleCompoundPictureClause.NewSimpleCompoundPictureClause(category == Date
                    ? AST.simpleCompoundPictureClausePart.NewDateCompoundPictureClause(((AST.simplePictureClause.DatePictureClause)clause).item)
                    : AST.simpleCompoundPictureClausePart.NewTimeCompoundPictureClause(((AST.simplePictureClause.TimePictureClause)clause).item));
                return close;
            }
            string text;
            int end = Comment(s, pos, out text);
            if (end >= 0)
            {
                part = AST.simpleCompoundPictureClause.NewSimpleCompoundPictureClauseComment(text);
                return end;
            }
            foreach (string literal in CompoundPictureClauseLiterals)
            {
                end = Lit(s, pos, literal);
                if (end >= 0)
                {
                    part = AST.simpleCompoundPictureClause.NewSimpleCompoundPictureClauseLiteral(literal);
                    return end;
                }
            }
            return -1;
        }

        private static int MultiTypeCompound(string s, int pos, List<AST.simpleCompoundPictureClause> parts)
        {
            AST.simpleCompoundPictureClause part;
            int end;
            while ((end = CompoundPart(s, pos, out part)) >= 0)
            {
                parts.Add(part);
                pos = end;
            }
            return pos;
        }

        /// <summary>date.short(fr_FR){} or date(fr_FR){DD MMMM YYYY}.</summary>
        private static int LocaleSpecific(string s, int pos, out AST.localeSpecificPictureClause clause)
        {
            clause = null;
            AST.predefinedPictureClause predefined;
            int end = Table(s, pos, PredefinedNames, out predefined);
            string locale;
            end = Locale(s, end, out locale);
            end = Lit(s, end, "{}");
            if (end >= 0)
            {
                clause = AST.localeSpecificPictureClause.NewLocaleSpecificPredefinedPictureClause(predefined, locale);
                return end;
            }
            for (int category = Text; category <= Zero; category++)
            {
                end = Locale(s, Lit(s, pos, Keywords[category]), out locale);
                end = Lit(s, end, "{");
                if (end < 0)
                    continue;
                AST.simplePictureClause simple;
                end = Lit(s, CategoryTokens(category, s, end, false, out simple), "}");
                if (end >= 0)
                {
                    clause = AST.localeSpecificPictureClause.NewLocaleSpecificSimplePictureClause(locale, simple);
                    return end;
                }
            }
            return -1;
        }

        private static int Locale(string s, int pos, out string locale)
        {
            locale = null;
            int start = Lit(s, pos, "(");
            if (start < 0)
                return -1;
            int close = s.IndexOfAny(new[] { '(', ')' }, start);
            if (close < 0 || s[close] != ')')
                return -1;
            locale = s.Substring(start, close - start);
            return close + 1;
        }

        private static int LocaleSpecificCompound(string s, int pos, List<AST.simpleLocaleSpecificCompoundPictureClause> parts)
        {
            while (true)
            {
                AST.localeSpecificPictureClause clause;
                string text;
                int end = LocaleSpecific(s, pos, out clause);
                if (end >= 0)
                    parts.Add(AST.simpleLocaleSpecificCompoundPictureClause.NewSimpleLocaleSpecificCompoundPictureClause(clause));
                else if ((end = Comment(s, pos, out text)) >= 0)
                    parts.Add(AST.simpleLocaleSpecificCompoundPictureClause.NewSimpleLocaleSpecificCompoundPictureClauseComment(text));
                else
                {
                    foreach (string literal in CompoundPictureClauseLiterals)
                        if ((end = Lit(s, pos, literal)) >= 0)
                        {
                            parts.Add(AST.simpleLocaleSpecificCompoundPictureClause.NewSimpleLocaleSpecificCompoundPictureClauseLiteral(literal));
                            break;
                        }
                    if (end < 0)
                        break;
                }
                pos = end;
            }
            return parts.Count == 0 ? -1 : pos;
        }

        /// <summary>One alternative: simple, one-category compound, mixed compound, locale-specific, then predefined.</summary>
        private static int AlternatePart(string s, int pos, out AST.simpleAlternatePictureClause part)
        {
            part = null;
            AST.simplePictureClause simple;
            int end = SimpleClause(s, pos, true, out simple);
            if (end < 0)
                end = SingleTypeCompound(s, pos, true, out simple);
            if (end >= 0)
            {
                part = AST.simpleAlternatePictureClause.NewSimpleAlternatePictureClause(simple);
                return end;
            }
            var parts = new List<AST.simpleCompoundPictureClause>();
            end = MultiTypeCompound(s, pos, parts);
            if (parts.Count > 0 && AtPartEnd(s, end))
            {
                part = AST.simpleAlternatePictureClause.NewSimpleAlternateCompoundPictureClause(ListModule.OfSeq(parts));
                return end;
            }
            AST.localeSpecificPictureClause locale;
            end = LocaleSpecific(s, pos, out locale);
            if (end >= 0)
            {
                part = AST.simpleAlternatePictureClause.NewSimpleAlternateLocaleSpecificPictureClause(locale);
                return end;
            }
            AST.predefinedPictureClause predefined;
            end = Predefined(s, pos, out predefined);
            if (end >= 0)
                part = AST.simpleAlternatePictureClause.NewSimpleAlternatePredefinedPictureClause(predefined);
            return end;
        }

        private static int Alternates(string s, int pos, out AST.pictureClause clause)
        {
            clause = null;
            var parts = new List<AST.simpleAlternatePictureClause>();
            while (true)
            {
                AST.simpleAlternatePictureClause part;
                pos = AlternatePart(s, pos, out part);
                if (pos < 0)
                    return -1;
                parts.Add(part);
                int next = Lit(s, pos, "|");
                if (next < 0)
                    break;
                pos = next;
            }
            clause = AST.pictureClause.NewAlternatePictureClause(ListModule.OfSeq(parts));
            return pos;
        }

        private static int PredefinedWhole(string s, int pos, out AST.pictureClause clause)
        {
            AST.predefinedPictureClause predefined;
            int end = Predefined(s, pos, out predefined);
            clause = end == s.Length ? AST.pictureClause.NewPredefinedPictureClause(predefined) : null;
            return end == s.Length ? end : -1;
        }

        private static int LocaleCompoundWhole(string s, int pos, out AST.pictureClause clause)
        {
            var parts = new List<AST.simpleLocaleSpecificCompoundPictureClause>();
            int end = LocaleSpecificCompound(s, pos, parts);
            clause = end == s.Length ? AST.pictureClause.NewLocaleSpecificCompoundPictureClause(ListModule.OfSeq(parts)) : null;
            return end == s.Length ? end : -1;
        }

        private static int PictureClauseRule(string s, int pos, out AST.pictureClause clause)
        {
            int end = PredefinedWhole(s, pos, out clause);
            if (end >= 0)
                return end;
            AST.simplePictureClause simple;
            if (SimpleClause(s, pos, false, out simple) >= 0 || SingleTypeCompound(s, pos, false, out simple) >= 0)
            {
                clause = AST.pictureClause.NewSimplePictureClause(simple);
                return s.Length;
            }
            var parts = new List<AST.simpleCompoundPictureClause>();
            if (MultiTypeCompound(s, pos, parts) == s.Length)
            {
                clause = AST.pictureClause.NewCompoundPictureClause(ListModule.OfSeq(parts));
                return s.Length;
            }
            end = LocaleCompoundWhole(s, pos, out clause);
            if (end >= 0)
                return end;
            return Alternates(s, pos, out clause);
        }

        /// <summary>The pattern read as one category (text, num, date or time): predefined, simple, keyword compound, locale-specific, alternates.</summary>
        private static int CategoryPictureClause(int category, string s, int pos, out AST.pictureClause clause)
        {
            int end = PredefinedWhole(s, pos, out clause);
            if (end >= 0)
                return end;
            AST.simplePictureClause simple;
            if (CategoryTokens(category, s, pos, false, out simple) == s.Length || CategoryTokens(category, s, pos, true, out simple) == s.Length)
            {
                clause = AST.pictureClause.NewSimplePictureClause(simple);
                return s.Length;
            }
            end = LocaleCompoundWhole(s, pos, out clause);
            if (end >= 0)
                return end;
            return Alternates(s, pos, out clause);
        }
    }
}
