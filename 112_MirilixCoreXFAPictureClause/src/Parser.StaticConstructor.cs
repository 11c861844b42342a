/*
 * Builds the FParsec combinators for the picture-clause parser once, when the Parser class is
 * first used, and stores them in static fields. First come token tables that pair pattern strings
 * with AST tokens and the literal lists. Then come the parsers for each category's brace body, and
 * the compound, locale-specific and '|'-separated alternate forms built from those. Last come the
 * top-level choices, pictureClause_k and one choice each for text, num, date and time. These try
 * each shape in turn, and the first one that reaches the end of input decides which kind of clause
 * is returned. Each parser is assigned after the tables and parsers it is composed from.
 */
using System;
using FParsec;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using static FParsec.Primitives;
using static FParsec.CharParsers;
using Mirilix.Core.XFA.PictureClause.AST;
using GlobalTokenKind = Mirilix.Core.XFA.PictureClause.AST.globalToken;
using PredefinedClause = Mirilix.Core.XFA.PictureClause.AST.predefinedPictureClause;
using SimpleClauseParser = Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.Core.XFA.PictureClause.AST.simplePictureClause>>;

namespace Mirilix.Core.XFA.PictureClause
{
    internal static partial class Parser
    {
        /// <summary>
        /// Runs once, before the first access to any static member of Parser, as C# guarantees for
        /// static constructors; an exception thrown here surfaces as a TypeInitializationException
        /// on every later use of the type.
        /// </summary>
        static Parser()
        {
            // Turns the params array into an immutable F# list in argument order, which matters
            // for the choice lists below, where earlier entries are tried first.
            FSharpList<T> ListOf<T>(params T[] items) => ListModule.OfArray(items);
            // Succeeds without consuming anything when the next character is '|' (followedBy only
            // looks ahead) or at end of input, so an alternate part stops right before its
            // separator and leaves the '|' for sepBy1 to consume.
            FSharpFunc<CharStream<Unit>, Reply<Unit>> EndOfPart() => op_LessBarGreater(followedBy(pstring<Unit>("|")), eof<Unit>());

            // Pairs each single-character global marker with a commonToken wrapping its
            // globalToken kind.
            globalTokens_k = ListOf(
                Tuple.Create("?", commonToken.NewGlobalToken(GlobalTokenKind.GLOBAL_QUESTIONMARK)),
                Tuple.Create("*", commonToken.NewGlobalToken(GlobalTokenKind.GLOBAL_ASTERISC)),
                Tuple.Create("+", commonToken.NewGlobalToken(GlobalTokenKind.GLOBAL_PLUS)));

            // Written shortest-first and then reversed, so the stored list puts each longer
            // pattern ahead of the shorter ones it starts with: it begins "WW", "w", "YYYY", "YY",
            // and "MMMM" sits before "MMM", "MM" and "M", so a scan from the head meets "DD"
            // before "D".
            DateTokens_k = ListModule.Reverse(ListOf(
                Tuple.Create("D", dateToken.DATE_D),
                Tuple.Create("DD", dateToken.DATE_DD),
                Tuple.Create("J", dateToken.DATE_J),
                Tuple.Create("JJJ", dateToken.DATE_JJJ),
                Tuple.Create("M", dateToken.DATE_M),
                Tuple.Create("MM", dateToken.DATE_MM),
                Tuple.Create("MMM", dateToken.DATE_MMM),
                Tuple.Create("MMMM", dateToken.DATE_MMMM),
                Tuple.Create("E", dateToken.DATE_E),
                Tuple.Create("EEE", dateToken.DATE_EEE),
                Tuple.Create("EEEE", dateToken.DATE_EEEE),
                Tuple.Create("e", dateToken.DATE_e),
                Tuple.Create("G", dateToken.DATE_G),
                Tuple.Create("YY", dateToken.DATE_YY),
                Tuple.Create("YYYY", dateToken.DATE_YYYY),
                Tuple.Create("w", dateToken.DATE_w),
                Tuple.Create("WW", dateToken.DATE_WW)));

            // Same reversal as for dates: afterwards "zz" precedes "z", "SS" precedes "S" and "hh"
            // precedes "h"; "M" and "MM" also appear in the date table, but the two tables are
            // separate lists and never mixed.
            TimeTokens_k = ListModule.Reverse(ListOf(
                Tuple.Create("h", timeToken.TIME_h),
                Tuple.Create("hh", timeToken.TIME_hh),
                Tuple.Create("k", timeToken.TIME_k),
                Tuple.Create("kk", timeToken.TIME_kk),
                Tuple.Create("H", timeToken.TIME_H),
                Tuple.Create("HH", timeToken.TIME_HH),
                Tuple.Create("K", timeToken.TIME_K),
                Tuple.Create("KK", timeToken.TIME_KK),
                Tuple.Create("M", timeToken.TIME_M),
                Tuple.Create("MM", timeToken.TIME_MM),
                Tuple.Create("S", timeToken.TIME_S),
                Tuple.Create("SS", timeToken.TIME_SS),
                Tuple.Create("FFF", timeToken.TIME_FFF),
                Tuple.Create("A", timeToken.TIME_A),
                Tuple.Create("Z", timeToken.TIME_Z),
                Tuple.Create("z", timeToken.TIME_z),
                Tuple.Create("zz", timeToken.TIME_zz)));

            // Reversed too; the only prefix pair here is "$" and "$$", which end up as "$$" then
            // "$", while upper- and lower-case forms such as "CR" and "cr" are separate entries.
            NumTokens_k = ListModule.Reverse(ListOf(
                Tuple.Create("8", numToken.NUM_8),
                Tuple.Create("9", numToken.NUM_9),
                Tuple.Create("z", numToken.NUM_z),
                Tuple.Create("Z", numToken.NUM_Z),
                Tuple.Create("S", numToken.NUM_S),
                Tuple.Create("s", numToken.NUM_s),
                Tuple.Create("E", numToken.NUM_E),
                Tuple.Create("$", numToken.NUM_DOLLAR),
                Tuple.Create("$$", numToken.NUM_DOUBLEDOLLAR),
                Tuple.Create("CR", numToken.NUM_CR),
                Tuple.Create("cr", numToken.NUM_cr),
                Tuple.Create("DB", numToken.NUM_DB),
                Tuple.Create("db", numToken.NUM_db),
                Tuple.Create("(", numToken.NUM_OpenPar),
                Tuple.Create(")", numToken.NUM_ClosePar),
                Tuple.Create(".", numToken.NUM_Period),
                Tuple.Create("V", numToken.NUM_V),
                Tuple.Create("v", numToken.NUM_v),
                Tuple.Create(",", numToken.NUM_COMMA),
                Tuple.Create("%", numToken.NUM_PERCENT)));

            // All five patterns are one character long, so the reversal only changes the order,
            // putting "9" first and "A" last; no entry starts another.
            TextTokens_k = ListModule.Reverse(ListOf(
                Tuple.Create("A", textToken.TEXT_A),
                Tuple.Create("X", textToken.TEXT_X),
                Tuple.Create("O", textToken.TEXT_O),
                Tuple.Create("0", textToken.TEXT_0),
                Tuple.Create("9", textToken.TEXT_9)));

            // Literals
            DateLiterals_k = ListOf(",", "-", ":", "/", " ", "\t", ".");
            // Time, number and text patterns all use the one commonLiterals list; dates are the
            // only category given their own list here.
            TimeLiterals_k = commonLiterals;
            NumLiterals_k = commonLiterals;
            TextLiterals_k = commonLiterals;
            // Separators allowed between the pieces of a compound clause; unlike DateLiterals_k it
            // has no ',' or '.', and no '|', which stays reserved for alternates.
            CompoundPictureClauseLiterals_k = ListOf("-", "/", ":", " ", "\t");

            // Parsers
            globalTokenizer_k = parserFold<string, commonToken, commonToken, Unit>(globalTokenKey, globalTokens);

            // Each simple parser comes from the one builder, given a token table, a literal table
            // and a pair of functions for the global type and global token.
            simpleDateClauseParser_k = simplePictureClauseParserBuilder<dateToken, simplePictureClause>(DateTokens, DateLiterals, dateGlobalType, dateGlobalToken);
            simpleTimeClauseParser_k = simplePictureClauseParserBuilder<timeToken, simplePictureClause>(TimeTokens, TimeLiterals, timeGlobalType, timeGlobalToken);
            simpleNumClauseParser_k = simplePictureClauseParserBuilder<numToken, simplePictureClause>(NumTokens, NumLiterals, numGlobalType, numGlobalToken);
            simpleTextClauseParser_k = simplePictureClauseParserBuilder<textToken, simplePictureClause>(TextTokens, TextLiterals, textGlobalType, textGlobalToken);
            // The second and third number parsers reuse NumTokens and NumLiterals and differ from
            // simpleNumClauseParser_k only in the global type and global token functions passed.
            simpleNumClauseParser2_k = simplePictureClauseParserBuilder<numToken, simplePictureClause>(NumTokens, NumLiterals, num2GlobalType, num2GlobalToken);
            simpleNumClauseParser3_k = simplePictureClauseParserBuilder<numToken, simplePictureClause>(NumTokens, NumLiterals, num3GlobalType, num3GlobalToken);

            // Tries the six categories in order and accepts the first whose parse reaches end of
            // input. A branch that reads a valid prefix and then finds more characters has
            // consumed input, and attempt rewinds it so the next category starts from the same
            // position. chooseZero, the last branch, has no attempt, so a failure of it after
            // consuming input is reported as is.
            simplePictureClause_k = choice(ListOf(
                attempt(op_DotGreaterGreater(chooseText, eof<Unit>())),
                attempt(op_DotGreaterGreater(chooseNum, eof<Unit>())),
                attempt(op_DotGreaterGreater(chooseDate, eof<Unit>())),
                attempt(op_DotGreaterGreater(chooseTime, eof<Unit>())),
                attempt(op_DotGreaterGreater(chooseNull, eof<Unit>())),
                op_DotGreaterGreater(chooseZero, eof<Unit>())));
            simplePictureClauseFn_k = simplePictureClauseFn;

            // Nineteen names in category.style form; none is a prefix of another, since "date."
            // and "datet" already differ at the fifth character, so no entry can shadow a longer
            // one whatever order they are tried in.
            predefinedPictureClauseNames_k = ListOf(
                Tuple.Create("date.short", PredefinedClause.DateShort),
                Tuple.Create("date.medium", PredefinedClause.DateMedium),
                Tuple.Create("date.long", PredefinedClause.DateLong),
                Tuple.Create("date.full", PredefinedClause.DateFull),
                Tuple.Create("date.default", PredefinedClause.DateDefault),
                Tuple.Create("time.short", PredefinedClause.TimeShort),
                Tuple.Create("time.medium", PredefinedClause.TimeMedium),
                Tuple.Create("time.long", PredefinedClause.TimeLong),
                Tuple.Create("time.full", PredefinedClause.TimeFull),
                Tuple.Create("time.default", PredefinedClause.TimeDefault),
                Tuple.Create("num.integer", PredefinedClause.NumInteger),
                Tuple.Create("num.decimal", PredefinedClause.NumDecimal),
                Tuple.Create("num.currency", PredefinedClause.NumCurrency),
                Tuple.Create("num.percent", PredefinedClause.NumPercent),
                Tuple.Create("datetime.short", PredefinedClause.DateTimeShort),
                Tuple.Create("datetime.medium", PredefinedClause.DateTimeMedium),
                Tuple.Create("datetime.long", PredefinedClause.DateTimeLong),
                Tuple.Create("datetime.full", PredefinedClause.DateTimeFull),
                Tuple.Create("datetime.default", PredefinedClause.DateTimeDefault));

            // Reads a predefined name and then requires the literal "{}", keeping only the name's
            // value; the "{}" is consumed and dropped, and a bare name such as "num.percent"
            // without it fails.
            predefinedPictureClause_k = op_DotGreaterGreater(
                parserFold<string, PredefinedClause, PredefinedClause, Unit>(predefinedTokenKey, PredefinedPictureClauseTokens),
                pstring<Unit>("{}"));

            // Space and tab only.
            commonTokens_k = ListOf(" ", "\t");

            // Maps each category keyword to its simple parser; the locale-specific parser below
            // folds over PictureClauseCategories with categoryKey and yields a keyword and
            // simplePictureClause pair.
            PictureClauseCategories_k = ListOf(
                Tuple.Create<string, SimpleClauseParser>("date", chooseDate),
                Tuple.Create<string, SimpleClauseParser>("time", chooseTime),
                Tuple.Create<string, SimpleClauseParser>("num", chooseNum),
                Tuple.Create<string, SimpleClauseParser>("text", chooseText),
                Tuple.Create<string, SimpleClauseParser>("null", chooseNull),
                Tuple.Create<string, SimpleClauseParser>("zero", chooseZero));

            // text{...}
            textCommonToken_k = textCommonTokenFn;
            // Zero or more items, each a text token or a literal turned into a token by
            // textCommonToken; the token fold is tried first, so it gets the first chance at each
            // position, and because many accepts no items "text{}" yields an empty list.
            textTokenParser_k = many(op_LessBarGreater(
                parserFold<string, textToken, textToken, Unit>(textTokenKey, TextTokens),
                op_BarGreaterGreater(commonTokenParsers(TextLiterals), textCommonToken)));
            // Matches the keyword "text" and the braces and returns only the item list from inside
            // them; an opening brace with no closing one fails after input has been consumed, so
            // the surrounding <|> does not retry that spot as literals.
            textPart_k = op_GreaterGreaterDot(pstring<Unit>("text"), between(pstring<Unit>("{"), pstring<Unit>("}"), textTokenParser));
            // One or more pieces, each a text{...} part or a run of one or more literals; before
            // every literal notFollowedBy checks that no text part begins there, so a literal run
            // ends where the next part starts, and "text{A}text{9}" gives two parts. The list of
            // pieces goes through textPartsConcat and then textClause.
            parseCompoundText_k = op_BarGreaterGreater(
                op_BarGreaterGreater(
                    many1(op_LessBarGreater(textPart, many1(op_GreaterGreaterDot(notFollowedBy(textPart), op_BarGreaterGreater(commonTokenParsers(TextLiterals), textLiteralToken))))),
                    textPartsConcat),
                textClause);

            // num{...}
            numCommonToken_k = numCommonTokenFn;
            // Number items work like the text ones, with the number token table, number literals
            // and numCommonToken for literals.
            numTokenParser_k = many(op_LessBarGreater(
                parserFold<string, numToken, numToken, Unit>(numTokenKey, NumTokens),
                op_BarGreaterGreater(commonTokenParsers(NumLiterals), numCommonToken)));
            // pstring "num" fails without consuming on "null", so the two keywords sharing "nu" do
            // not block each other in a choice.
            numPart_k = op_GreaterGreaterDot(pstring<Unit>("num"), between(pstring<Unit>("{"), pstring<Unit>("}"), numTokenParser));
            // Number counterpart of parseCompoundText_k, ending in numPartsConcat and numClause.
            parseCompoundNumber_k = op_BarGreaterGreater(
                op_BarGreaterGreater(
                    many1(op_LessBarGreater(numPart, many1(op_GreaterGreaterDot(notFollowedBy(numPart), op_BarGreaterGreater(commonTokenParsers(NumLiterals), numLiteralToken))))),
                    numPartsConcat),
                numClause);

            // date{...}
            dateCommonToken_k = dateCommonTokenFn;
            // Date items use the reversed date table and the date literal list, the only category
            // here with its own literals.
            dateTokenParser_k = many(op_LessBarGreater(
                parserFold<string, dateToken, dateToken, Unit>(dateTokenKey, DateTokens),
                op_BarGreaterGreater(commonTokenParsers(DateLiterals), dateCommonToken)));
            datePart_k = op_GreaterGreaterDot(pstring<Unit>("date"), between(pstring<Unit>("{"), pstring<Unit>("}"), dateTokenParser));
            // Date counterpart of the compound text parser, finishing through datePartsConcat and
            // dateClause.
            parseCompoundDate_k = op_BarGreaterGreater(
                op_BarGreaterGreater(
                    many1(op_LessBarGreater(datePart, many1(op_GreaterGreaterDot(notFollowedBy(datePart), op_BarGreaterGreater(commonTokenParsers(DateLiterals), dateLiteralToken))))),
                    datePartsConcat),
                dateClause);

            // time{...}
            timeCommonToken_k = timeCommonTokenFn;
            // Time items, read with timeTokenKey and mapped through timeCommonToken.
            timeTokenParser_k = many(op_LessBarGreater(
                parserFold<string, timeToken, timeToken, Unit>(timeTokenKey, TimeTokens),
                op_BarGreaterGreater(commonTokenParsers(TimeLiterals), timeCommonToken)));
            timePart_k = op_GreaterGreaterDot(pstring<Unit>("time"), between(pstring<Unit>("{"), pstring<Unit>("}"), timeTokenParser));
            // Time pieces are collected the same way and end in timePartsConcat and timeClause.
            parseCompoundTime_k = op_BarGreaterGreater(
                op_BarGreaterGreater(
                    many1(op_LessBarGreater(timePart, many1(op_GreaterGreaterDot(notFollowedBy(timePart), op_BarGreaterGreater(commonTokenParsers(TimeLiterals), timeLiteralToken))))),
                    timePartsConcat),
                timeClause);

            // null{...}
            nullCommonToken_k = nullCommonTokenFn;
            // null{...} reads number tokens and number literals, but with its own key function
            // nullTokenKey and literal mapper nullCommonToken; zero{...} below is built the same
            // way with its own functions.
            nullTokenParser_k = many(op_LessBarGreater(
                parserFold<string, numToken, numToken, Unit>(nullTokenKey, NumTokens),
                op_BarGreaterGreater(commonTokenParsers(NumLiterals), nullCommonToken)));
            nullPart_k = op_GreaterGreaterDot(pstring<Unit>("null"), between(pstring<Unit>("{"), pstring<Unit>("}"), nullTokenParser));
            // Pieces of a null compound end in nullPartsConcat and nullClause.
            parseCompoundNull_k = op_BarGreaterGreater(
                op_BarGreaterGreater(
                    many1(op_LessBarGreater(nullPart, many1(op_GreaterGreaterDot(notFollowedBy(nullPart), op_BarGreaterGreater(commonTokenParsers(NumLiterals), nullLiteralToken))))),
                    nullPartsConcat),
                nullClause);

            // zero{...}
            zeroCommonToken_k = zeroCommonTokenFn;
            zeroTokenParser_k = many(op_LessBarGreater(
                parserFold<string, numToken, numToken, Unit>(zeroTokenKey, NumTokens),
                op_BarGreaterGreater(commonTokenParsers(NumLiterals), zeroCommonToken)));
            zeroPart_k = op_GreaterGreaterDot(pstring<Unit>("zero"), between(pstring<Unit>("{"), pstring<Unit>("}"), zeroTokenParser));
            // Pieces of a zero compound end in zeroPartsConcat and zeroClause.
            parseCompoundZero_k = op_BarGreaterGreater(
                op_BarGreaterGreater(
                    many1(op_LessBarGreater(zeroPart, many1(op_GreaterGreaterDot(notFollowedBy(zeroPart), op_BarGreaterGreater(commonTokenParsers(NumLiterals), zeroLiteralToken))))),
                    zeroPartsConcat),
                zeroClause);

            // Single-category compound form: tries text, number, date, time, null and then zero,
            // with attempt on all but the last so each branch restarts at the same position. No
            // branch checks for end of input here; pictureClause_k adds eof and the alternate
            // versions add EndOfPart.
            parseSingleTypeCompoundPictureClause_k = choice(ListOf(
                attempt(parseCompoundText),
                attempt(parseCompoundNumber),
                attempt(parseCompoundDate),
                attempt(parseCompoundTime),
                attempt(parseCompoundNull),
                parseCompoundZero));
            parseSingleTypeCompoundFn_k = parseSingleTypeCompoundFn;

            // compound picture clauses
            chooseCompoundDate_k = simplePictureClauseParserBuilder<dateToken, simpleCompoundPictureClausePart>(DateTokens, DateLiterals, compoundDateGlobalType, compoundDateGlobalToken);
            // Like the simple date and time parsers, but built with
            // simpleCompoundPictureClausePart as the result type and the compound global
            // functions, for use inside a mixed compound clause.
            chooseCompoundTime_k = simplePictureClauseParserBuilder<timeToken, simpleCompoundPictureClausePart>(TimeTokens, TimeLiterals, compoundTimeGlobalType, compoundTimeGlobalToken);

            // One piece of a mixed compound clause. date{...} and time{...} are each wrapped whole
            // in attempt, so a brace body that does not parse rewinds and lets the keyword parser
            // and then a single separator literal be tried. The literal fold is last and has no
            // attempt.
            parseCompoundClause_k = choice(ListOf(
                op_BarGreaterGreater(attempt(op_GreaterGreaterDot(pstring<Unit>("date"), between(pstring<Unit>("{"), pstring<Unit>("}"), chooseCompoundDate))), compoundDateClause),
                op_BarGreaterGreater(attempt(op_GreaterGreaterDot(pstring<Unit>("time"), between(pstring<Unit>("{"), pstring<Unit>("}"), chooseCompoundTime))), compoundTimeClause),
                op_BarGreaterGreater(attempt(compoundKeywordParser), compoundKeywordClause),
                literalFold<simpleCompoundPictureClause, Unit>(compoundLiteralClause, CompoundPictureClauseLiterals)));
            // Zero or more pieces read through parseCompoundClauseFn; leftover input is caught
            // only by the eof that pictureClause_k appends.
            parseMultiTypeCompoundPictureClause_k = many(parseCompoundClauseFn);

            // locale specific picture clauses
            var predefinedParser = parserFold<string, PredefinedClause, PredefinedClause, Unit>(predefinedLocaleTokenKey, PredefinedPictureClauseTokens);
            // predefinedParser uses predefinedLocaleTokenKey rather than predefinedTokenKey over
            // the same name tokens; the two paren parsers delimit the locale text.
            var openParen = pstring<Unit>("(");
            var closeParen = pstring<Unit>(")");
            // Matches any one character other than '(' or ')'.
            notParen_k = noneOf<Unit>(ListOf('(', ')'));
            // First branch: a predefined name, a parenthesised run read by notParenChar, then
            // "{}"; .>>. pairs the name's value with the text between the parentheses, and "()"
            // gives an empty string. attempt covers the name and parentheses but not the "{}", so
            // once "(...)" has been read a missing "{}" fails the whole choice instead of falling
            // through to the category branch. Second branch: a category keyword paired with its
            // simple clause.
            localeSpecificPictureClause_k = choice(ListOf(
                op_BarGreaterGreater(
                    op_DotGreaterGreater(
                        attempt(op_DotGreaterGreaterDot(predefinedParser, between(openParen, closeParen, manyChars(notParenChar)))),
                        pstring<Unit>("{}")),
                    localeSpecificPredefined),
                op_BarGreaterGreater(
                    parserFold<string, SimpleClauseParser, Tuple<string, simplePictureClause>, Unit>(categoryKey, PictureClauseCategories),
                    localeSpecificCategory)));
            localeSpecificPictureClauseFn_k = localeSpecificPictureClauseFn;

            // One piece of a locale-specific compound clause: a locale-specific clause, then a
            // keyword, then one separator literal, each tried in that order from the same
            // position.
            localeSpecificCompoundPart_k = choice(ListOf(
                op_BarGreaterGreater(attempt(localeSpecificPictureClause), localeSpecificCompoundClause),
                attempt(op_BarGreaterGreater(localeSpecificKeywordParser, localeSpecificKeywordClause)),
                literalFold<simpleLocaleSpecificCompoundPictureClause, Unit>(localeSpecificLiteralClause, CompoundPictureClauseLiterals)));
            // Needs at least one piece, unlike the zero-or-more mixed compound form.
            localeSpecificCompoundPictureClause_k = many1(localeSpecificCompoundPartFn);

            // alternative picture clauses
            simpleAlternatePictureClause_k = choice(ListOf(
                attempt(op_DotGreaterGreater(chooseText, EndOfPart())),
                attempt(op_DotGreaterGreater(chooseNum, EndOfPart())),
                attempt(op_DotGreaterGreater(chooseDate, EndOfPart())),
                attempt(op_DotGreaterGreater(chooseTime, EndOfPart())),
                attempt(op_DotGreaterGreater(chooseNull, EndOfPart())),
                op_DotGreaterGreater(chooseZero, EndOfPart())));
            // simpleAlternatePictureClause_k above keeps simplePictureClause_k's order but ends
            // each branch at EndOfPart instead of eof, so a simple clause may be followed by '|'.
            simpleAlternatePictureClauseFn_k = simpleAlternatePictureClauseFn;

            // Single-category compound clauses that end at EndOfPart; a compound part followed by
            // '|' matches here and leaves the '|' unread.
            parseSingleTypeAlternateCompoundPictureClause_k = choice(ListOf(
                attempt(op_DotGreaterGreater(parseCompoundText, EndOfPart())),
                attempt(op_DotGreaterGreater(parseCompoundNumber, EndOfPart())),
                attempt(op_DotGreaterGreater(parseCompoundDate, EndOfPart())),
                attempt(op_DotGreaterGreater(parseCompoundTime, EndOfPart())),
                attempt(op_DotGreaterGreater(parseCompoundNull, EndOfPart())),
                op_DotGreaterGreater(parseCompoundZero, EndOfPart())));
            singleTypeAlternateFn_k = singleTypeAlternateFn;

            // Mirrors parseCompoundClause_k with the alternate result mappers and the same literal
            // list; since '|' is not among those literals, a mixed piece cannot swallow the
            // separator.
            alternateCompoundClause_k = choice(ListOf(
                op_BarGreaterGreater(attempt(op_GreaterGreaterDot(pstring<Unit>("date"), between(pstring<Unit>("{"), pstring<Unit>("}"), chooseCompoundDate))), alternateDateClause),
                op_BarGreaterGreater(attempt(op_GreaterGreaterDot(pstring<Unit>("time"), between(pstring<Unit>("{"), pstring<Unit>("}"), chooseCompoundTime))), alternateTimeClause),
                op_BarGreaterGreater(attempt(alternateKeywordParser), alternateKeywordClause),
                literalFold<simpleCompoundPictureClause, Unit>(alternateLiteralClause, CompoundPictureClauseLiterals)));
            // Requires at least one piece, unlike the many in
            // parseMultiTypeCompoundPictureClause_k, and then the end of the part.
            parseMultiTypeAlternateCompoundPictureClause_k = op_DotGreaterGreater(many1(alternateCompoundClauseFn), EndOfPart());

            // Tries simple, single-type, mixed, locale-specific and then predefined forms. The
            // first three end with EndOfPart. The locale-specific and predefined branches have no
            // such check, so what follows them is left to sepBy1 looking for '|' and to the eof
            // each caller appends.
            alternatePart_k = choice(ListOf(
                op_BarGreaterGreater(attempt(simpleAlternatePictureClause), alternateFromSimple),
                op_BarGreaterGreater(attempt(parseSingleTypeAlternateCompoundPictureClause), alternateFromSingleType),
                op_BarGreaterGreater(attempt(parseMultiTypeAlternateCompoundPictureClause), alternateFromMultiType),
                op_BarGreaterGreater(attempt(localeSpecificPictureClause), alternateFromLocaleSpecific),
                op_BarGreaterGreater(predefinedPictureClause, alternateFromPredefined)));
            // One or more parts separated by '|', so "a|b|c" gives three parts; once a '|' has
            // been consumed another part must follow, so a trailing '|' fails the whole list.
            alternatePictureClause_k = sepBy1(alternatePartFn, pstring<Unit>("|"));

            // picture clauses
            pictureClause_k = choice(ListOf(
                op_BarGreaterGreater(attempt(op_DotGreaterGreater(predefinedPictureClause, eof<Unit>())), toPredefinedClause),
                op_BarGreaterGreater(attempt(simplePictureClause), toSimpleClause),
                op_BarGreaterGreater(attempt(op_DotGreaterGreater(parseSingleTypeCompoundPictureClause, eof<Unit>())), toSingleTypeCompoundClause),
                op_BarGreaterGreater(attempt(op_DotGreaterGreater(parseMultiTypeCompoundPictureClause, eof<Unit>())), toMultiTypeCompoundClause),
                op_BarGreaterGreater(attempt(op_DotGreaterGreater(localeSpecificCompoundPictureClause, eof<Unit>())), toLocaleSpecificCompoundClause),
                op_BarGreaterGreater(op_DotGreaterGreater(alternatePictureClause, eof<Unit>()), toAlternateClause)));
            // pictureClause_k above classifies a whole input by the first form that reaches end of
            // input: predefined, simple, single-type compound, mixed compound, locale-specific
            // compound, then alternate. simplePictureClause_k already carries its own eof. The
            // alternate branch is last and has no attempt, so its error is the one reported when
            // nothing fits. An input without '|' that fits an earlier form never reaches it.
            pictureClauseFn_k = pictureClauseFn;

            // Limits the simple and compound branches to text, but the predefined, locale-specific
            // and alternate branches are the shared ones, so a name such as "num.integer{}" is
            // still accepted and mapped by textToPredefinedClause; none of the category-specific
            // choices has a mixed compound branch.
            textPictureClause_k = choice(ListOf(
                op_BarGreaterGreater(attempt(op_DotGreaterGreater(predefinedPictureClause, eof<Unit>())), textToPredefinedClause),
                op_BarGreaterGreater(attempt(op_DotGreaterGreater(chooseText, eof<Unit>())), textToSimpleClause),
                op_BarGreaterGreater(attempt(op_DotGreaterGreater(parseCompoundText, eof<Unit>())), textToCompoundClause),
                op_BarGreaterGreater(attempt(op_DotGreaterGreater(localeSpecificCompoundPictureClause, eof<Unit>())), textToLocaleSpecificClause),
                op_BarGreaterGreater(op_DotGreaterGreater(alternatePictureClause, eof<Unit>()), textToAlternateClause)));
            textPictureClauseFn_k = textPictureClauseFn;

            // Number form; null and zero clauses have no branch of their own here, but the
            // alternate branch at the end can still read one as a single part.
            numPictureClause_k = choice(ListOf(
                op_BarGreaterGreater(attempt(op_DotGreaterGreater(predefinedPictureClause, eof<Unit>())), numToPredefinedClause),
                op_BarGreaterGreater(attempt(op_DotGreaterGreater(chooseNum, eof<Unit>())), numToSimpleClause),
                op_BarGreaterGreater(attempt(op_DotGreaterGreater(parseCompoundNumber, eof<Unit>())), numToCompoundClause),
                op_BarGreaterGreater(attempt(op_DotGreaterGreater(localeSpecificCompoundPictureClause, eof<Unit>())), numToLocaleSpecificClause),
                op_BarGreaterGreater(op_DotGreaterGreater(alternatePictureClause, eof<Unit>()), numToAlternateClause)));
            numPictureClauseFn_k = numPictureClauseFn;

            // Date form; since only the alternate branch lacks attempt, a date compound that fails
            // after consuming input falls through to the alternate parser, and the error reported
            // comes from there.
            datePictureClause_k = choice(ListOf(
                op_BarGreaterGreater(attempt(op_DotGreaterGreater(predefinedPictureClause, eof<Unit>())), dateToPredefinedClause),
                op_BarGreaterGreater(attempt(op_DotGreaterGreater(chooseDate, eof<Unit>())), dateToSimpleClause),
                op_BarGreaterGreater(attempt(op_DotGreaterGreater(parseCompoundDate, eof<Unit>())), dateToCompoundClause),
                op_BarGreaterGreater(attempt(op_DotGreaterGreater(localeSpecificCompoundPictureClause, eof<Unit>())), dateToLocaleSpecificClause),
                op_BarGreaterGreater(op_DotGreaterGreater(alternatePictureClause, eof<Unit>()), dateToAlternateClause)));
            datePictureClauseFn_k = datePictureClauseFn;

            // Time form, tried in the same order as the date one.
            timePictureClause_k = choice(ListOf(
                op_BarGreaterGreater(attempt(op_DotGreaterGreater(predefinedPictureClause, eof<Unit>())), timeToPredefinedClause),
                op_BarGreaterGreater(attempt(op_DotGreaterGreater(chooseTime, eof<Unit>())), timeToSimpleClause),
                op_BarGreaterGreater(attempt(op_DotGreaterGreater(parseCompoundTime, eof<Unit>())), timeToCompoundClause),
                op_BarGreaterGreater(attempt(op_DotGreaterGreater(localeSpecificCompoundPictureClause, eof<Unit>())), timeToLocaleSpecificClause),
                op_BarGreaterGreater(op_DotGreaterGreater(alternatePictureClause, eof<Unit>()), timeToAlternateClause)));
            timePictureClauseFn_k = timePictureClauseFn;
        }
    }
}
