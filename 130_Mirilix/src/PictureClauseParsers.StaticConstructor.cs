/*
 * Builds the lookup tables and FParsec parser values for picture clauses once, in the static
 * constructor, before any static member of PictureClauseParsers is first used. The tables pair
 * decoded key strings with AST token values. The parsers are layered: token-run parsers for each
 * category feed keyword-prefixed braced parsers, then compound and locale-specific parsers, then
 * alternate lists, and finally top-level choices that each require end of input. The locals eof,
 * openBrace, closeBrace, separator and separatorOrEnd are the only pieces shared between
 * assignments, and no assignment reads a field set earlier here, so reordering the field
 * assignments does not change what they hold.
 */
using System;
using FParsec;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using AST = Mirilix.XFA.PictureClause.AST;
using Parser = Mirilix.XFA.PictureClause.Parser;

internal static partial class PictureClauseParsers {
    /// <summary>
    /// The runtime calls this exactly once, before the first access to any static member. An
    /// exception from any decode call or constructor here surfaces as TypeInitializationException,
    /// and every later use of the class fails the same way.
    /// </summary>
    static PictureClauseParsers() {
        // eof consumes nothing and succeeds only at the end of input. Appending it with .>> makes
        // an alternative fail when it matches only a prefix; under attempt, that failure rewinds
        // so the next alternative can run.
        var eof = CharParsers.eof<Unit>();
        // These brace parsers frame every keyword-prefixed between(...) body below, so changing
        // one changes the delimiters of all of those bodies at once.
        var openBrace = CharParsers.pstring<Unit>(StringDecoder.Decode("ᓤ"));
        var closeBrace = CharParsers.pstring<Unit>(StringDecoder.Decode("ᓦ"));
        // separator is used twice: by AlternateListParser's sepBy1 as the element separator, and
        // inside separatorOrEnd as a lookahead.
        var separator = CharParsers.pstring<Unit>(StringDecoder.Decode("ᓥ"));
        // followedBy only peeks. When a separator comes next, this succeeds without consuming it
        // and leaves it for the enclosing list parser; otherwise <|> falls back to eof. For
        // example, a clause followed by the separator passes, a clause at end of input passes, and
        // a clause followed by anything else fails here.
        var separatorOrEnd = Primitives.op_LessBarGreater(Primitives.followedBy(separator), eof);

        // This table keeps its written order, unlike the tables that follow, which are reversed.
        // Each entry wraps a globalToken in a commonToken, so the result type is commonToken
        // rather than a per-category token.
        CommonTokenTable = ListModule.OfArray(new[] {
            Tuple.Create(StringDecoder.Decode("ᒨ"), AST.commonToken.NewGlobalToken(AST.globalToken.GLOBAL_QUESTIONMARK)),
            Tuple.Create(StringDecoder.Decode("ᒓ"), AST.commonToken.NewGlobalToken(AST.globalToken.GLOBAL_ASTERISC)),
            Tuple.Create(StringDecoder.Decode("ᒔ"), AST.commonToken.NewGlobalToken(AST.globalToken.GLOBAL_PLUS))
        });
        // OfArray keeps the written order and Reverse then flips it. The resulting list starts
        // with the DATE_WW entry and ends with the DATE_D entry, so any front-to-back scan meets
        // the entries last-written first.
        DateTokenTable = ListModule.Reverse(ListModule.OfArray(new[] {
            Tuple.Create(StringDecoder.Decode("ᒭ"), AST.dateToken.DATE_D),
            Tuple.Create(StringDecoder.Decode("ᒭᒭ"), AST.dateToken.DATE_DD),
            Tuple.Create(StringDecoder.Decode("ᒳ"), AST.dateToken.DATE_J),
            Tuple.Create(StringDecoder.Decode("ᒳᒳᒳ"), AST.dateToken.DATE_JJJ),
            Tuple.Create(StringDecoder.Decode("ᒶ"), AST.dateToken.DATE_M),
            Tuple.Create(StringDecoder.Decode("ᒶᒶ"), AST.dateToken.DATE_MM),
            Tuple.Create(StringDecoder.Decode("ᒶᒶᒶ"), AST.dateToken.DATE_MMM),
            Tuple.Create(StringDecoder.Decode("ᒶᒶᒶᒶ"), AST.dateToken.DATE_MMMM),
            Tuple.Create(StringDecoder.Decode("ᒮ"), AST.dateToken.DATE_E),
            Tuple.Create(StringDecoder.Decode("ᒮᒮᒮ"), AST.dateToken.DATE_EEE),
            Tuple.Create(StringDecoder.Decode("ᒮᒮᒮᒮ"), AST.dateToken.DATE_EEEE),
            Tuple.Create(StringDecoder.Decode("ᓎ"), AST.dateToken.DATE_e),
            Tuple.Create(StringDecoder.Decode("ᒰ"), AST.dateToken.DATE_G),
            Tuple.Create(StringDecoder.Decode("ᓂᓂ"), AST.dateToken.DATE_YY),
            Tuple.Create(StringDecoder.Decode("ᓂᓂᓂᓂ"), AST.dateToken.DATE_YYYY),
            Tuple.Create(StringDecoder.Decode("ᓠ"), AST.dateToken.DATE_w),
            Tuple.Create(StringDecoder.Decode("ᓀᓀ"), AST.dateToken.DATE_WW)
        }));
        // The same reversal applies here: the list starts with the TIME_zz entry and ends with the
        // TIME_h entry. Keys here map to timeToken values, so an entry never mixes with the date
        // table even where the token names look alike.
        TimeTokenTable = ListModule.Reverse(ListModule.OfArray(new[] {
            Tuple.Create(StringDecoder.Decode("ᓑ"), AST.timeToken.TIME_h),
            Tuple.Create(StringDecoder.Decode("ᓑᓑ"), AST.timeToken.TIME_hh),
            Tuple.Create(StringDecoder.Decode("ᓔ"), AST.timeToken.TIME_k),
            Tuple.Create(StringDecoder.Decode("ᓔᓔ"), AST.timeToken.TIME_kk),
            Tuple.Create(StringDecoder.Decode("ᒱ"), AST.timeToken.TIME_H),
            Tuple.Create(StringDecoder.Decode("ᒱᒱ"), AST.timeToken.TIME_HH),
            Tuple.Create(StringDecoder.Decode("ᒴ"), AST.timeToken.TIME_K),
            Tuple.Create(StringDecoder.Decode("ᒴᒴ"), AST.timeToken.TIME_KK),
            Tuple.Create(StringDecoder.Decode("ᒶ"), AST.timeToken.TIME_M),
            Tuple.Create(StringDecoder.Decode("ᒶᒶ"), AST.timeToken.TIME_MM),
            Tuple.Create(StringDecoder.Decode("ᒼ"), AST.timeToken.TIME_S),
            Tuple.Create(StringDecoder.Decode("ᒼᒼ"), AST.timeToken.TIME_SS),
            Tuple.Create(StringDecoder.Decode("ᒯᒯᒯ"), AST.timeToken.TIME_FFF),
            Tuple.Create(StringDecoder.Decode("ᒪ"), AST.timeToken.TIME_A),
            Tuple.Create(StringDecoder.Decode("ᓃ"), AST.timeToken.TIME_Z),
            Tuple.Create(StringDecoder.Decode("ᓣ"), AST.timeToken.TIME_z),
            Tuple.Create(StringDecoder.Decode("ᓣᓣ"), AST.timeToken.TIME_zz)
        }));
        // This table is reversed like the date and time tables, so NUM_PERCENT comes first and
        // NUM_8 last. It holds twenty entries, all typed as numToken.
        NumberTokenTable = ListModule.Reverse(ListModule.OfArray(new[] {
            Tuple.Create(StringDecoder.Decode("ᒡ"), AST.numToken.NUM_8),
            Tuple.Create(StringDecoder.Decode("ᒢ"), AST.numToken.NUM_9),
            Tuple.Create(StringDecoder.Decode("ᓣ"), AST.numToken.NUM_z),
            Tuple.Create(StringDecoder.Decode("ᓃ"), AST.numToken.NUM_Z),
            Tuple.Create(StringDecoder.Decode("ᒼ"), AST.numToken.NUM_S),
            Tuple.Create(StringDecoder.Decode("ᓜ"), AST.numToken.NUM_s),
            Tuple.Create(StringDecoder.Decode("ᒮ"), AST.numToken.NUM_E),
            Tuple.Create(StringDecoder.Decode("ᒍ"), AST.numToken.NUM_DOLLAR),
            Tuple.Create(StringDecoder.Decode("ᒍᒍ"), AST.numToken.NUM_DOUBLEDOLLAR),
            Tuple.Create(StringDecoder.Decode("ᒬᒻ"), AST.numToken.NUM_CR),
            Tuple.Create(StringDecoder.Decode("ᓌᓛ"), AST.numToken.NUM_cr),
            Tuple.Create(StringDecoder.Decode("ᒭᒫ"), AST.numToken.NUM_DB),
            Tuple.Create(StringDecoder.Decode("ᓍᓋ"), AST.numToken.NUM_db),
            Tuple.Create(StringDecoder.Decode("ᒑ"), AST.numToken.NUM_OpenPar),
            Tuple.Create(StringDecoder.Decode("ᒒ"), AST.numToken.NUM_ClosePar),
            Tuple.Create(StringDecoder.Decode("ᒗ"), AST.numToken.NUM_Period),
            Tuple.Create(StringDecoder.Decode("ᒿ"), AST.numToken.NUM_V),
            Tuple.Create(StringDecoder.Decode("ᓟ"), AST.numToken.NUM_v),
            Tuple.Create(StringDecoder.Decode("ᒕ"), AST.numToken.NUM_COMMA),
            Tuple.Create(StringDecoder.Decode("ᒎ"), AST.numToken.NUM_PERCENT)
        }));
        // The reversed text table has five entries: TEXT_9 comes first and TEXT_A last.
        TextTokenTable = ListModule.Reverse(ListModule.OfArray(new[] {
            Tuple.Create(StringDecoder.Decode("ᒪ"), AST.textToken.TEXT_A),
            Tuple.Create(StringDecoder.Decode("ᓁ"), AST.textToken.TEXT_X),
            Tuple.Create(StringDecoder.Decode("ᒸ"), AST.textToken.TEXT_O),
            Tuple.Create(StringDecoder.Decode("ᒙ"), AST.textToken.TEXT_0),
            Tuple.Create(StringDecoder.Decode("ᒢ"), AST.textToken.TEXT_9)
        }));
        // This keyword list is not reversed and holds seven decoded strings in written order.
        KeywordList = ListModule.OfArray(new[] {
            StringDecoder.Decode("ᒕ"), StringDecoder.Decode("ᒖ"), StringDecoder.Decode("ᒣ"), StringDecoder.Decode("ᒘ"),
            StringDecoder.Decode("ᒉ"), StringDecoder.Decode("ᑲ"), StringDecoder.Decode("ᒗ")
        });
        SeparatorList = Parser.commonLiterals;
        FillerList = Parser.commonLiterals;
        DigitList = Parser.commonLiterals;
        // This literal list is also kept in written order and holds five decoded strings.
        LiteralList = ListModule.OfArray(new[] {
            StringDecoder.Decode("ᒖ"), StringDecoder.Decode("ᒘ"), StringDecoder.Decode("ᒣ"), StringDecoder.Decode("ᒉ"), StringDecoder.Decode("ᑲ")
        });
        // The three type arguments after string fix what the fold yields: here it yields
        // commonToken values, driven by GlobalTokenFolder over Parser.globalTokens.
        CommonTokenParser = Parser.parserFold<string, AST.commonToken, AST.commonToken, Unit>(new Parser.GlobalTokenFolder(), Parser.globalTokens);
        // The builder calls differ only in their arguments: a token table, a literal list, a
        // component builder and a clause builder. This call and the next two read the Date, Time
        // and Num tables in that order, the fourth reads Text, and the last two reuse the Num
        // tables with the Fraction and Zero builders. Go by the arguments rather than the field
        // names when changing one of them.
        SimpleDigitClauseParser = Parser.simplePictureClauseParserBuilder<AST.dateToken, AST.simplePictureClause>(Parser.DateTokens, Parser.DateLiterals, new Parser.DateComponentBuilder(), new Parser.DateClauseBuilder());
        SimpleDateClauseParser = Parser.simplePictureClauseParserBuilder<AST.timeToken, AST.simplePictureClause>(Parser.TimeTokens, Parser.TimeLiterals, new Parser.TimeComponentBuilder(), new Parser.TimeClauseBuilder());
        SimpleTimeClauseParser = Parser.simplePictureClauseParserBuilder<AST.numToken, AST.simplePictureClause>(Parser.NumTokens, Parser.NumLiterals, new Parser.NumberComponentBuilder(), new Parser.NumberClauseBuilder());
        SimpleTextClauseParser = Parser.simplePictureClauseParserBuilder<AST.textToken, AST.simplePictureClause>(Parser.TextTokens, Parser.TextLiterals, new Parser.TextComponentBuilder(), new Parser.TextClauseBuilder());
        SimpleNumberClauseParser = Parser.simplePictureClauseParserBuilder<AST.numToken, AST.simplePictureClause>(Parser.NumTokens, Parser.NumLiterals, new Parser.FractionComponentBuilder(), new Parser.FractionClauseBuilder());
        SimpleSignClauseParser = Parser.simplePictureClauseParserBuilder<AST.numToken, AST.simplePictureClause>(Parser.NumTokens, Parser.NumLiterals, new Parser.ZeroComponentBuilder(), new Parser.NumericZeroClause());
        // choice tries the branches in order and keeps the first success. Each branch ends in eof,
        // so only a reading that covers the whole input counts, and attempt rewinds a failed
        // branch so the next can run. Input accepted by both chooseText and chooseNum therefore
        // becomes text. The final chooseZero branch has no attempt, so its error is the one
        // reported when every branch fails.
        SimpleLiteralClauseParser = Primitives.choice(new[] {
            Primitives.attempt(Primitives.op_DotGreaterGreater(Parser.chooseText, eof)),
            Primitives.attempt(Primitives.op_DotGreaterGreater(Parser.chooseNum, eof)),
            Primitives.attempt(Primitives.op_DotGreaterGreater(Parser.chooseDate, eof)),
            Primitives.attempt(Primitives.op_DotGreaterGreater(Parser.chooseTime, eof)),
            Primitives.attempt(Primitives.op_DotGreaterGreater(Parser.chooseNull, eof)),
            Primitives.op_DotGreaterGreater(Parser.chooseZero, eof)
        });
        SimpleSeparatorClauseParser = new Parser.AlternateClauseParser();
        // The table holds nineteen entries in written order: five date, five time, four number and
        // five date-time predefined clauses. It maps decoded names onto predefinedPictureClause
        // values.
        PredefinedClauseTable = ListModule.OfArray(new[] {
            Tuple.Create(StringDecoder.Decode("ᓍᓊᓝᓎᒗᓜᓑᓘᓛᓝ"), AST.predefinedPictureClause.DateShort),
            Tuple.Create(StringDecoder.Decode("ᓍᓊᓝᓎᒗᓖᓎᓍᓒᓞᓖ"), AST.predefinedPictureClause.DateMedium),
            Tuple.Create(StringDecoder.Decode("ᓍᓊᓝᓎᒗᓕᓘᓗᓐ"), AST.predefinedPictureClause.DateLong),
            Tuple.Create(StringDecoder.Decode("ᓍᓊᓝᓎᒗᓏᓞᓕᓕ"), AST.predefinedPictureClause.DateFull),
            Tuple.Create(StringDecoder.Decode("ᓍᓊᓝᓎᒗᓍᓎᓏᓊᓞᓕᓝ"), AST.predefinedPictureClause.DateDefault),
            Tuple.Create(StringDecoder.Decode("ᓝᓒᓖᓎᒗᓜᓑᓘᓛᓝ"), AST.predefinedPictureClause.TimeShort),
            Tuple.Create(StringDecoder.Decode("ᓝᓒᓖᓎᒗᓖᓎᓍᓒᓞᓖ"), AST.predefinedPictureClause.TimeMedium),
            Tuple.Create(StringDecoder.Decode("ᓝᓒᓖᓎᒗᓕᓘᓗᓐ"), AST.predefinedPictureClause.TimeLong),
            Tuple.Create(StringDecoder.Decode("ᓝᓒᓖᓎᒗᓏᓞᓕᓕ"), AST.predefinedPictureClause.TimeFull),
            Tuple.Create(StringDecoder.Decode("ᓝᓒᓖᓎᒗᓍᓎᓏᓊᓞᓕᓝ"), AST.predefinedPictureClause.TimeDefault),
            Tuple.Create(StringDecoder.Decode("ᓗᓞᓖᒗᓒᓗᓝᓎᓐᓎᓛ"), AST.predefinedPictureClause.NumInteger),
            Tuple.Create(StringDecoder.Decode("ᓗᓞᓖᒗᓍᓎᓌᓒᓖᓊᓕ"), AST.predefinedPictureClause.NumDecimal),
            Tuple.Create(StringDecoder.Decode("ᓗᓞᓖᒗᓌᓞᓛᓛᓎᓗᓌᓢ"), AST.predefinedPictureClause.NumCurrency),
            Tuple.Create(StringDecoder.Decode("ᓗᓞᓖᒗᓙᓎᓛᓌᓎᓗᓝ"), AST.predefinedPictureClause.NumPercent),
            Tuple.Create(StringDecoder.Decode("ᓍᓊᓝᓎᓝᓒᓖᓎᒗᓜᓑᓘᓛᓝ"), AST.predefinedPictureClause.DateTimeShort),
            Tuple.Create(StringDecoder.Decode("ᓍᓊᓝᓎᓝᓒᓖᓎᒗᓖᓎᓍᓒᓞᓖ"), AST.predefinedPictureClause.DateTimeMedium),
            Tuple.Create(StringDecoder.Decode("ᓍᓊᓝᓎᓝᓒᓖᓎᒗᓕᓘᓗᓐ"), AST.predefinedPictureClause.DateTimeLong),
            Tuple.Create(StringDecoder.Decode("ᓍᓊᓝᓎᓝᓒᓖᓎᒗᓏᓞᓕᓕ"), AST.predefinedPictureClause.DateTimeFull),
            Tuple.Create(StringDecoder.Decode("ᓍᓊᓝᓎᓝᓒᓖᓎᒗᓍᓎᓏᓊᓞᓕᓝ"), AST.predefinedPictureClause.DateTimeDefault)
        });
        // The fold over Parser.PredefinedPictureClauseTokens must succeed first, and then the
        // trailing literal must match. .>> keeps only the folded predefinedPictureClause, so the
        // literal is required but dropped from the result.
        PredefinedClauseParser = Primitives.op_DotGreaterGreater(
            Parser.parserFold<string, AST.predefinedPictureClause, AST.predefinedPictureClause, Unit>(new Parser.PredefinedTokenFolder(), Parser.PredefinedPictureClauseTokens),
            CharParsers.pstring<Unit>(StringDecoder.Decode("ᓤᓦ")));
        // This list holds two decoded names, in written order.
        PredefinedNameList = ListModule.OfArray(new[] { StringDecoder.Decode("ᒉ"), StringDecoder.Decode("ᑲ") });
        // These six pairs run date, time, num, text, null, zero. That is a different order from
        // the choice lists below, which try text first, so the order of this table says nothing
        // about parse priority there.
        SimpleClauseTable = ListModule.OfArray(new[] {
            Tuple.Create(StringDecoder.Decode("ᓍᓊᓝᓎ"), Parser.chooseDate),
            Tuple.Create(StringDecoder.Decode("ᓝᓒᓖᓎ"), Parser.chooseTime),
            Tuple.Create(StringDecoder.Decode("ᓗᓞᓖ"), Parser.chooseNum),
            Tuple.Create(StringDecoder.Decode("ᓝᓎᓡᓝ"), Parser.chooseText),
            Tuple.Create(StringDecoder.Decode("ᓗᓞᓕᓕ"), Parser.chooseNull),
            Tuple.Create(StringDecoder.Decode("ᓣᓎᓛᓘ"), Parser.chooseZero)
        });

        TextTokenConverter = new Parser.CompoundTextParser();
        // many returns an empty list when nothing matches. Each item is tried first as a folded
        // text token; the common-token branch runs only when the fold fails without consuming
        // input. Common tokens are then converted through Parser.textTokenConverter, so the list
        // holds textToken values only.
        TextTokensRepeatParser = Primitives.many(Primitives.op_LessBarGreater(
            Parser.parserFold<string, AST.textToken, AST.textToken, Unit>(new Parser.TextTokenFolder(), Parser.TextTokens),
            Primitives.op_BarGreaterGreater(Parser.commonTokenParsers(Parser.TextLiterals), Parser.textTokenConverter)));
        // The keyword must match first, and >>. drops it. between then requires both braces and
        // returns only the inner result, so empty braces yield an empty token list rather than a
        // failure.
        TextTokensParser = Primitives.op_GreaterGreaterDot(CharParsers.pstring<Unit>(StringDecoder.Decode("ᓝᓎᓡᓝ")), Primitives.between(openBrace, closeBrace, Parser.textTokensRepeatParser));
        // Each outer item is either a textPart or a run of one or more common tokens.
        // notFollowedBy stops a common-token run wherever a textPart could begin, so the part
        // parser always gets that input. For example, part P1, two common tokens and part P2 give
        // the runs [P1; [c1; c2]; P2]. NumTokenJoiner must reduce that list of runs to one
        // textToken list, which TextPartMapper then turns into a simplePictureClause. many1 fails
        // on input that starts with neither form.
        SimpleClauseAltParser = Primitives.op_BarGreaterGreater(
            Primitives.op_BarGreaterGreater(
                Primitives.many1(Primitives.op_LessBarGreater(
                    Parser.textPart,
                    Primitives.many1(Primitives.op_GreaterGreaterDot(
                        Primitives.notFollowedBy(Parser.textPart),
                        Primitives.op_BarGreaterGreater(Parser.commonTokenParsers(Parser.TextLiterals), (FSharpFunc<AST.commonToken, AST.textToken>)new Parser.CommonToTextMapper()))))),
                (FSharpFunc<FSharpList<FSharpList<AST.textToken>>, FSharpList<AST.textToken>>)new Parser.NumTokenJoiner()),
            (FSharpFunc<FSharpList<AST.textToken>, AST.simplePictureClause>)new Parser.TextPartMapper());

        NumTokenConverter = new Parser.NumPartParser();
        // This has the same shape as the text repeat parser, but over the Num tables. The fold
        // uses NumTokenFolder and common tokens go through Parser.numTokenConverter, so every item
        // is a numToken.
        NumTokensRepeatParser = Primitives.many(Primitives.op_LessBarGreater(
            Parser.parserFold<string, AST.numToken, AST.numToken, Unit>(new Parser.NumTokenFolder(), Parser.NumTokens),
            Primitives.op_BarGreaterGreater(Parser.commonTokenParsers(Parser.NumLiterals), Parser.numTokenConverter)));
        // This is the numeric counterpart of TextTokensParser: a keyword, then braces around
        // Parser.numTokensRepeatParser. Only the inner token list is kept.
        NumTokensParser = Primitives.op_GreaterGreaterDot(CharParsers.pstring<Unit>(StringDecoder.Decode("ᓗᓞᓖ")), Primitives.between(openBrace, closeBrace, Parser.numTokensRepeatParser));
        // This mirrors the text run parser with numPart, CommonToNumMapper, NumPartJoiner and
        // NumPartMapper. The notFollowedBy guard again ends a common-token run where a numPart
        // could start.
        SimpleClauseOptionalParser = Primitives.op_BarGreaterGreater(
            Primitives.op_BarGreaterGreater(
                Primitives.many1(Primitives.op_LessBarGreater(
                    Parser.numPart,
                    Primitives.many1(Primitives.op_GreaterGreaterDot(
                        Primitives.notFollowedBy(Parser.numPart),
                        Primitives.op_BarGreaterGreater(Parser.commonTokenParsers(Parser.NumLiterals), (FSharpFunc<AST.commonToken, AST.numToken>)new Parser.CommonToNumMapper()))))),
                (FSharpFunc<FSharpList<FSharpList<AST.numToken>>, FSharpList<AST.numToken>>)new Parser.NumPartJoiner()),
            (FSharpFunc<FSharpList<AST.numToken>, AST.simplePictureClause>)new Parser.NumPartMapper());

        DateTokenConverter = new Parser.DatePartParser();
        // These are the date-typed counterparts: DateTokenFolder over Parser.DateTokens, with
        // common tokens from Parser.DateLiterals converted by Parser.dateTokenConverter.
        DateTokensRepeatParser = Primitives.many(Primitives.op_LessBarGreater(
            Parser.parserFold<string, AST.dateToken, AST.dateToken, Unit>(new Parser.DateTokenFolder(), Parser.DateTokens),
            Primitives.op_BarGreaterGreater(Parser.commonTokenParsers(Parser.DateLiterals), Parser.dateTokenConverter)));
        // The date keyword is followed by a braced body read by Parser.dateTokensRepeatParser. If
        // the keyword matches but the braces do not, the parser fails after consuming the keyword.
        DateTokensParser = Primitives.op_GreaterGreaterDot(CharParsers.pstring<Unit>(StringDecoder.Decode("ᓍᓊᓝᓎ")), Primitives.between(openBrace, closeBrace, Parser.dateTokensRepeatParser));
        // Date runs alternate between datePart and guarded common-token runs. DatePartJoiner
        // reduces the runs to one dateToken list, and DatePartMapper builds the clause from it.
        SimpleClauseSeqParser = Primitives.op_BarGreaterGreater(
            Primitives.op_BarGreaterGreater(
                Primitives.many1(Primitives.op_LessBarGreater(
                    Parser.datePart,
                    Primitives.many1(Primitives.op_GreaterGreaterDot(
                        Primitives.notFollowedBy(Parser.datePart),
                        Primitives.op_BarGreaterGreater(Parser.commonTokenParsers(Parser.DateLiterals), (FSharpFunc<AST.commonToken, AST.dateToken>)new Parser.CommonToDateMapper()))))),
                (FSharpFunc<FSharpList<FSharpList<AST.dateToken>>, FSharpList<AST.dateToken>>)new Parser.DatePartJoiner()),
            (FSharpFunc<FSharpList<AST.dateToken>, AST.simplePictureClause>)new Parser.DatePartMapper());

        TimeTokenConverter = new Parser.TimePartParser();
        // The time-typed repeat parser uses TimeTokenFolder over Parser.TimeTokens, with
        // Parser.timeTokenConverter for common tokens.
        TimeTokensRepeatParser = Primitives.many(Primitives.op_LessBarGreater(
            Parser.parserFold<string, AST.timeToken, AST.timeToken, Unit>(new Parser.TimeTokenFolder(), Parser.TimeTokens),
            Primitives.op_BarGreaterGreater(Parser.commonTokenParsers(Parser.TimeLiterals), Parser.timeTokenConverter)));
        // The time keyword is followed by a braced body parsed by Parser.timeTokensRepeatParser.
        // The result is the inner list only.
        TimeTokensParser = Primitives.op_GreaterGreaterDot(CharParsers.pstring<Unit>(StringDecoder.Decode("ᓝᓒᓖᓎ")), Primitives.between(openBrace, closeBrace, Parser.timeTokensRepeatParser));
        // This applies the same run pattern with timePart and the time mappers. A run of common
        // tokens must contain at least one token, so an empty run never appears in the joined
        // list.
        SimpleClauseSeqTwoParser = Primitives.op_BarGreaterGreater(
            Primitives.op_BarGreaterGreater(
                Primitives.many1(Primitives.op_LessBarGreater(
                    Parser.timePart,
                    Primitives.many1(Primitives.op_GreaterGreaterDot(
                        Primitives.notFollowedBy(Parser.timePart),
                        Primitives.op_BarGreaterGreater(Parser.commonTokenParsers(Parser.TimeLiterals), (FSharpFunc<AST.commonToken, AST.timeToken>)new Parser.CommonToTimeMapper()))))),
                (FSharpFunc<FSharpList<FSharpList<AST.timeToken>>, FSharpList<AST.timeToken>>)new Parser.TimePartJoiner()),
            (FSharpFunc<FSharpList<AST.timeToken>, AST.simplePictureClause>)new Parser.TimePartMapper());

        // The null family reuses the numeric token tables and the numToken type. It differs from
        // the number family only in its folder, converter, part parser, mappers and keyword.
        NumTokenConverterAlt = new Parser.NullPartParser();
        NumTokensAltRepeatParser = Primitives.many(Primitives.op_LessBarGreater(
            Parser.parserFold<string, AST.numToken, AST.numToken, Unit>(new Parser.NullTokenFolder(), Parser.NumTokens),
            Primitives.op_BarGreaterGreater(Parser.commonTokenParsers(Parser.NumLiterals), Parser.numTokenConverterAlt)));
        // The keyword here is a separate decoded string from the numeric one, so the same braced
        // numeric body is reachable under two keywords with different folders.
        NumTokensAltParser = Primitives.op_GreaterGreaterDot(CharParsers.pstring<Unit>(StringDecoder.Decode("ᓗᓞᓕᓕ")), Primitives.between(openBrace, closeBrace, Parser.numTokensAltRepeatParser));
        // Null runs use nullPart, CommonToNullMapper, NullPartJoiner and NullPartMapper. Their
        // shape matches the other run parsers.
        SimpleClauseThreeParser = Primitives.op_BarGreaterGreater(
            Primitives.op_BarGreaterGreater(
                Primitives.many1(Primitives.op_LessBarGreater(
                    Parser.nullPart,
                    Primitives.many1(Primitives.op_GreaterGreaterDot(
                        Primitives.notFollowedBy(Parser.nullPart),
                        Primitives.op_BarGreaterGreater(Parser.commonTokenParsers(Parser.NumLiterals), (FSharpFunc<AST.commonToken, AST.numToken>)new Parser.CommonToNullMapper()))))),
                (FSharpFunc<FSharpList<FSharpList<AST.numToken>>, FSharpList<AST.numToken>>)new Parser.NullPartJoiner()),
            (FSharpFunc<FSharpList<AST.numToken>, AST.simplePictureClause>)new Parser.NullPartMapper());

        // The zero family is a third numeric variant, built from ZeroPartParser, ZeroTokenFolder
        // and the Num tables.
        NumTokenConverterMany = new Parser.ZeroPartParser();
        NumTokensManyAltParser = Primitives.many(Primitives.op_LessBarGreater(
            Parser.parserFold<string, AST.numToken, AST.numToken, Unit>(new Parser.ZeroTokenFolder(), Parser.NumTokens),
            Primitives.op_BarGreaterGreater(Parser.commonTokenParsers(Parser.NumLiterals), Parser.numTokenConverterMany)));
        // The zero keyword is followed by braces around Parser.numTokensManyAltParser. Empty
        // braces give an empty numToken list.
        NumTokensManyParser = Primitives.op_GreaterGreaterDot(CharParsers.pstring<Unit>(StringDecoder.Decode("ᓣᓎᓛᓘ")), Primitives.between(openBrace, closeBrace, Parser.numTokensManyAltParser));
        // Zero runs use zeroPart and the zero mappers, with the same guarded alternation as the
        // other families.
        SimpleClauseFourParser = Primitives.op_BarGreaterGreater(
            Primitives.op_BarGreaterGreater(
                Primitives.many1(Primitives.op_LessBarGreater(
                    Parser.zeroPart,
                    Primitives.many1(Primitives.op_GreaterGreaterDot(
                        Primitives.notFollowedBy(Parser.zeroPart),
                        Primitives.op_BarGreaterGreater(Parser.commonTokenParsers(Parser.NumLiterals), (FSharpFunc<AST.commonToken, AST.numToken>)new Parser.CommonToZeroMapper()))))),
                (FSharpFunc<FSharpList<FSharpList<AST.numToken>>, FSharpList<AST.numToken>>)new Parser.ZeroPartJoiner()),
            (FSharpFunc<FSharpList<AST.numToken>, AST.simplePictureClause>)new Parser.ZeroPartMapper());

        // The compound parsers are tried in the order text, number, date, time, null, zero. There
        // is no eof here, so a branch that matches a prefix wins and the leftover input is left to
        // the caller.
        SimpleClauseSixParser = Primitives.choice(new[] {
            Primitives.attempt(Parser.parseCompoundText),
            Primitives.attempt(Parser.parseCompoundNumber),
            Primitives.attempt(Parser.parseCompoundDate),
            Primitives.attempt(Parser.parseCompoundTime),
            Primitives.attempt(Parser.parseCompoundNull),
            Parser.parseCompoundZero
        });
        SimpleClauseFiveParser = new Parser.CompoundParserSelector();
        // Only date and time have compound-part builders; both produce
        // simpleCompoundPictureClausePart rather than simplePictureClause.
        SimpleCompoundPartParser = Parser.simplePictureClauseParserBuilder<AST.dateToken, AST.simpleCompoundPictureClausePart>(Parser.DateTokens, Parser.DateLiterals, new Parser.CompoundDatePartParser(), new Parser.CompoundDatePartMapper());
        SimpleCompoundPartAltParser = Parser.simplePictureClauseParserBuilder<AST.timeToken, AST.simpleCompoundPictureClausePart>(Parser.TimeTokens, Parser.TimeLiterals, new Parser.CompoundTimePartParser(), new Parser.CompoundTimePartMapper());
        // The choice has four branches: a date keyword with braces, a time keyword with braces, a
        // literal read by CompoundLiteralReader, and finally a literal fold. attempt wraps the
        // keyword and the whole braced body, so a failure inside the braces rewinds to before the
        // keyword. The keyword forms are tried before the reader.
        SimpleCompoundParser = Primitives.choice(new[] {
            Primitives.op_BarGreaterGreater(
                Primitives.attempt(Primitives.op_GreaterGreaterDot(CharParsers.pstring<Unit>(StringDecoder.Decode("ᓍᓊᓝᓎ")), Primitives.between(openBrace, closeBrace, Parser.chooseCompoundDate))),
                (FSharpFunc<AST.simpleCompoundPictureClausePart, AST.simpleCompoundPictureClause>)new Parser.CompoundDateMapper()),
            Primitives.op_BarGreaterGreater(
                Primitives.attempt(Primitives.op_GreaterGreaterDot(CharParsers.pstring<Unit>(StringDecoder.Decode("ᓝᓒᓖᓎ")), Primitives.between(openBrace, closeBrace, Parser.chooseCompoundTime))),
                (FSharpFunc<AST.simpleCompoundPictureClausePart, AST.simpleCompoundPictureClause>)new Parser.CompoundTimeMapper()),
            Primitives.op_BarGreaterGreater(
                Primitives.attempt((FSharpFunc<CharStream<Unit>, Reply<string>>)new Parser.CompoundLiteralReader()),
                (FSharpFunc<string, AST.simpleCompoundPictureClause>)new Parser.CompoundLiteralMapper()),
            Parser.literalFold<AST.simpleCompoundPictureClause, Unit>(new Parser.CompoundLiteralFolder(), Parser.CompoundPictureClauseLiterals)
        });
        // many yields an empty list when the first CompoundClauseMany call fails without consuming
        // input. A failure after consuming input makes the whole list parser fail.
        SimpleCompoundListParser = Primitives.many((FSharpFunc<CharStream<Unit>, Reply<AST.simpleCompoundPictureClause>>)new Parser.CompoundClauseMany());

        // This local fold uses PredefinedClauseFolder, which is a different folder from the
        // PredefinedTokenFolder used in PredefinedClauseParser, although both read
        // Parser.PredefinedPictureClauseTokens.
        var predefinedFold = Parser.parserFold<string, AST.predefinedPictureClause, AST.predefinedPictureClause, Unit>(new Parser.PredefinedClauseFolder(), Parser.PredefinedPictureClauseTokens);
        var openParen = CharParsers.pstring<Unit>(StringDecoder.Decode("ᒑ"));
        var closeParen = CharParsers.pstring<Unit>(StringDecoder.Decode("ᒒ"));
        // CharParser accepts any single character outside the decoded set. The parenthesised
        // reader below uses Parser.CharReader rather than this field.
        CharParser = CharParsers.noneOf<Unit>(StringDecoder.Decode("ᒑᒒ"));
        // The first branch reads a predefined fold, then a parenthesised string that may be empty
        // because manyChars accepts zero characters, then a trailing literal. LocaleClauseMapper
        // receives the (clause, string) tuple. The trailing literal sits outside attempt, so if it
        // fails after the parentheses were consumed, the category branch is not tried. The second
        // branch folds over Parser.PictureClauseCategories and maps the (name, clause) pair.
        LocaleSpecificClauseAltParser = Primitives.choice(new[] {
            Primitives.op_BarGreaterGreater(
                Primitives.op_DotGreaterGreater(
                    Primitives.attempt(Primitives.op_DotGreaterGreaterDot(predefinedFold, Primitives.between(openParen, closeParen, CharParsers.manyChars((FSharpFunc<CharStream<Unit>, Reply<char>>)new Parser.CharReader())))),
                    CharParsers.pstring<Unit>(StringDecoder.Decode("ᓤᓦ"))),
                (FSharpFunc<Tuple<AST.predefinedPictureClause, string>, AST.localeSpecificPictureClause>)new Parser.LocaleClauseMapper()),
            Primitives.op_BarGreaterGreater(
                Parser.parserFold<string, FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>>, Tuple<string, AST.simplePictureClause>, Unit>(new Parser.CategoryFolder(), Parser.PictureClauseCategories),
                (FSharpFunc<Tuple<string, AST.simplePictureClause>, AST.localeSpecificPictureClause>)new Parser.CategoryMapper())
        });
        LocaleSpecificClauseParser = new Parser.LocaleCompoundParser();
        // A locale-specific clause is tried first, then a name read by LocaleNameReader, and
        // finally the literal fold without attempt. The fold uses the same
        // Parser.CompoundPictureClauseLiterals as the compound parsers, but a separate folder.
        LocaleCompoundParser = Primitives.choice(new[] {
            Primitives.op_BarGreaterGreater(
                Primitives.attempt(Parser.localeSpecificPictureClause),
                (FSharpFunc<AST.localeSpecificPictureClause, AST.simpleLocaleSpecificCompoundPictureClause>)new Parser.LocaleCompoundMapper()),
            Primitives.attempt(Primitives.op_BarGreaterGreater(
                (FSharpFunc<CharStream<Unit>, Reply<string>>)new Parser.LocaleNameReader(),
                (FSharpFunc<string, AST.simpleLocaleSpecificCompoundPictureClause>)new Parser.LocaleNameMapper())),
            Parser.literalFold<AST.simpleLocaleSpecificCompoundPictureClause, Unit>(new Parser.LocaleLiteralFolder(), Parser.CompoundPictureClauseLiterals)
        });
        // many1 requires at least one locale compound item. Empty input fails here, unlike
        // SimpleCompoundListParser, which accepts zero items.
        LocaleCompoundListParser = Primitives.many1((FSharpFunc<CharStream<Unit>, Reply<AST.simpleLocaleSpecificCompoundPictureClause>>)new Parser.LocaleCompoundMany());
        // This uses the same branch order as SimpleLiteralClauseParser, but each branch ends in
        // separatorOrEnd instead of eof. A clause may therefore stop just before a separator. For
        // example, text, then the separator, then more input succeeds and leaves the separator
        // unconsumed.
        SimpleClauseEightParser = Primitives.choice(new[] {
            Primitives.attempt(Primitives.op_DotGreaterGreater(Parser.chooseText, separatorOrEnd)),
            Primitives.attempt(Primitives.op_DotGreaterGreater(Parser.chooseNum, separatorOrEnd)),
            Primitives.attempt(Primitives.op_DotGreaterGreater(Parser.chooseDate, separatorOrEnd)),
            Primitives.attempt(Primitives.op_DotGreaterGreater(Parser.chooseTime, separatorOrEnd)),
            Primitives.attempt(Primitives.op_DotGreaterGreater(Parser.chooseNull, separatorOrEnd)),
            Primitives.op_DotGreaterGreater(Parser.chooseZero, separatorOrEnd)
        });
        SimpleClauseSevenParser = new Parser.SimpleClauseChooser();
        // This is the compound counterpart of the separator-aware choice: each parseCompound
        // branch must be followed by a separator or end of input, and only the zero branch lacks
        // attempt.
        SimpleClauseTenParser = Primitives.choice(new[] {
            Primitives.attempt(Primitives.op_DotGreaterGreater(Parser.parseCompoundText, separatorOrEnd)),
            Primitives.attempt(Primitives.op_DotGreaterGreater(Parser.parseCompoundNumber, separatorOrEnd)),
            Primitives.attempt(Primitives.op_DotGreaterGreater(Parser.parseCompoundDate, separatorOrEnd)),
            Primitives.attempt(Primitives.op_DotGreaterGreater(Parser.parseCompoundTime, separatorOrEnd)),
            Primitives.attempt(Primitives.op_DotGreaterGreater(Parser.parseCompoundNull, separatorOrEnd)),
            Primitives.op_DotGreaterGreater(Parser.parseCompoundZero, separatorOrEnd)
        });
        SimpleClauseNineParser = new Parser.CompoundChooser();
        // Its structure matches SimpleCompoundParser, but it uses the Alternate mappers,
        // CompoundNameReader and CompoundLiteralFolderB. That keeps results built for alternate
        // lists separate from the plain compound results.
        SimpleCompoundAltParser = Primitives.choice(new[] {
            Primitives.op_BarGreaterGreater(
                Primitives.attempt(Primitives.op_GreaterGreaterDot(CharParsers.pstring<Unit>(StringDecoder.Decode("ᓍᓊᓝᓎ")), Primitives.between(openBrace, closeBrace, Parser.chooseCompoundDate))),
                (FSharpFunc<AST.simpleCompoundPictureClausePart, AST.simpleCompoundPictureClause>)new Parser.CompoundDateAlternateMapper()),
            Primitives.op_BarGreaterGreater(
                Primitives.attempt(Primitives.op_GreaterGreaterDot(CharParsers.pstring<Unit>(StringDecoder.Decode("ᓝᓒᓖᓎ")), Primitives.between(openBrace, closeBrace, Parser.chooseCompoundTime))),
                (FSharpFunc<AST.simpleCompoundPictureClausePart, AST.simpleCompoundPictureClause>)new Parser.CompoundTimeAlternateMapper()),
            Primitives.op_BarGreaterGreater(
                Primitives.attempt((FSharpFunc<CharStream<Unit>, Reply<string>>)new Parser.CompoundNameReader()),
                (FSharpFunc<string, AST.simpleCompoundPictureClause>)new Parser.CompoundNameMapper()),
            Parser.literalFold<AST.simpleCompoundPictureClause, Unit>(new Parser.CompoundLiteralFolderB(), Parser.CompoundPictureClauseLiterals)
        });
        // At least one compound clause must be read, and then the stream must sit at a separator
        // or at the end. The separator is not consumed, so a sepBy1 above can still take it.
        SimpleCompoundListAltParser = Primitives.op_DotGreaterGreater(
            Primitives.many1((FSharpFunc<CharStream<Unit>, Reply<AST.simpleCompoundPictureClause>>)new Parser.CompoundClauseSeparator()),
            separatorOrEnd);
        // The priority is simple, then single-type compound, then multi-type compound, then
        // locale-specific, and finally predefined. Only the last branch lacks attempt. Each
        // branch's mapper lifts its own result type into simpleAlternatePictureClause, so every
        // branch returns the same type.
        AlternateClauseParser = Primitives.choice(new[] {
            Primitives.op_BarGreaterGreater(
                Primitives.attempt(Parser.simpleAlternatePictureClause),
                (FSharpFunc<AST.simplePictureClause, AST.simpleAlternatePictureClause>)new Parser.SimpleAlternateMapper()),
            Primitives.op_BarGreaterGreater(
                Primitives.attempt(Parser.parseSingleTypeAlternateCompoundPictureClause),
                (FSharpFunc<AST.simplePictureClause, AST.simpleAlternatePictureClause>)new Parser.SingleTypeAlternateMapper()),
            Primitives.op_BarGreaterGreater(
                Primitives.attempt(Parser.parseMultiTypeAlternateCompoundPictureClause),
                (FSharpFunc<FSharpList<AST.simpleCompoundPictureClause>, AST.simpleAlternatePictureClause>)new Parser.MultiTypeAlternateMapper()),
            Primitives.op_BarGreaterGreater(
                Primitives.attempt(Parser.localeSpecificPictureClause),
                (FSharpFunc<AST.localeSpecificPictureClause, AST.simpleAlternatePictureClause>)new Parser.LocaleAlternateMapper()),
            Primitives.op_BarGreaterGreater(
                Parser.predefinedPictureClause,
                (FSharpFunc<AST.predefinedPictureClause, AST.simpleAlternatePictureClause>)new Parser.PredefinedAlternateMapper())
        });
        // sepBy1 needs one element and then reads more while separators follow: one clause gives a
        // one-item list, and two clauses with a separator between them give two items. A trailing
        // separator with no clause after it makes the parse fail, because the separator was
        // consumed.
        AlternateListParser = Primitives.sepBy1((FSharpFunc<CharStream<Unit>, Reply<AST.simpleAlternatePictureClause>>)new Parser.AlternateSeparator(), separator);

        // Branches run from most specific to most general, and all but the second end in eof. The
        // simplePictureClause branch has no eof check, so any success there ends the choice even
        // if input remains. The alternate list comes last without attempt, so its error is what a
        // caller sees when nothing matches.
        PictureClauseOrParser = Primitives.choice(new[] {
            Primitives.op_BarGreaterGreater(
                Primitives.attempt(Primitives.op_DotGreaterGreater(Parser.predefinedPictureClause, eof)),
                (FSharpFunc<AST.predefinedPictureClause, AST.pictureClause>)new Parser.PredefinedPictureMapper()),
            Primitives.op_BarGreaterGreater(
                Primitives.attempt(Parser.simplePictureClause),
                (FSharpFunc<AST.simplePictureClause, AST.pictureClause>)new Parser.SimplePictureMapper()),
            Primitives.op_BarGreaterGreater(
                Primitives.attempt(Primitives.op_DotGreaterGreater(Parser.parseSingleTypeCompoundPictureClause, eof)),
                (FSharpFunc<AST.simplePictureClause, AST.pictureClause>)new Parser.SingleTypePictureMapper()),
            Primitives.op_BarGreaterGreater(
                Primitives.attempt(Primitives.op_DotGreaterGreater(Parser.parseMultiTypeCompoundPictureClause, eof)),
                (FSharpFunc<FSharpList<AST.simpleCompoundPictureClause>, AST.pictureClause>)new Parser.MultiTypePictureMapper()),
            Primitives.op_BarGreaterGreater(
                Primitives.attempt(Primitives.op_DotGreaterGreater(Parser.localeSpecificCompoundPictureClause, eof)),
                (FSharpFunc<FSharpList<AST.simpleLocaleSpecificCompoundPictureClause>, AST.pictureClause>)new Parser.LocaleCompoundPictureMapper()),
            Primitives.op_BarGreaterGreater(
                Primitives.op_DotGreaterGreater(Parser.alternatePictureClause, eof),
                (FSharpFunc<FSharpList<AST.simpleAlternatePictureClause>, AST.pictureClause>)new Parser.AlternatePictureMapper())
        });
        PictureClauseParser = new Parser.PictureChooser();
        // This choice covers the text category. After the predefined check it accepts only
        // chooseText or parseCompoundText before the locale and alternate fallbacks, and every
        // branch must reach end of input.
        PictureClauseSeqParser = Primitives.choice(new[] {
            Primitives.op_BarGreaterGreater(
                Primitives.attempt(Primitives.op_DotGreaterGreater(Parser.predefinedPictureClause, eof)),
                (FSharpFunc<AST.predefinedPictureClause, AST.pictureClause>)new Parser.PredefinedEofMapper()),
            Primitives.op_BarGreaterGreater(
                Primitives.attempt(Primitives.op_DotGreaterGreater(Parser.chooseText, eof)),
                (FSharpFunc<AST.simplePictureClause, AST.pictureClause>)new Parser.TextEofMapper()),
            Primitives.op_BarGreaterGreater(
                Primitives.attempt(Primitives.op_DotGreaterGreater(Parser.parseCompoundText, eof)),
                (FSharpFunc<AST.simplePictureClause, AST.pictureClause>)new Parser.CompoundTextEofMapper()),
            Primitives.op_BarGreaterGreater(
                Primitives.attempt(Primitives.op_DotGreaterGreater(Parser.localeSpecificCompoundPictureClause, eof)),
                (FSharpFunc<FSharpList<AST.simpleLocaleSpecificCompoundPictureClause>, AST.pictureClause>)new Parser.LocaleEofMapper()),
            Primitives.op_BarGreaterGreater(
                Primitives.op_DotGreaterGreater(Parser.alternatePictureClause, eof),
                (FSharpFunc<FSharpList<AST.simpleAlternatePictureClause>, AST.pictureClause>)new Parser.AlternateEofMapper())
        });
        PictureClauseListParser = new Parser.PictureAlternativeChooser();
        // This is the number counterpart of the text-only choice: after predefined, it accepts
        // only chooseNum or parseCompoundNumber, each anchored with eof.
        PictureClauseRepeatParser = Primitives.choice(new[] {
            Primitives.op_BarGreaterGreater(
                Primitives.attempt(Primitives.op_DotGreaterGreater(Parser.predefinedPictureClause, eof)),
                (FSharpFunc<AST.predefinedPictureClause, AST.pictureClause>)new Parser.PredefinedAltMapper()),
            Primitives.op_BarGreaterGreater(
                Primitives.attempt(Primitives.op_DotGreaterGreater(Parser.chooseNum, eof)),
                (FSharpFunc<AST.simplePictureClause, AST.pictureClause>)new Parser.SimpleAltMapper()),
            Primitives.op_BarGreaterGreater(
                Primitives.attempt(Primitives.op_DotGreaterGreater(Parser.parseCompoundNumber, eof)),
                (FSharpFunc<AST.simplePictureClause, AST.pictureClause>)new Parser.SimpleAltNumMapper()),
            Primitives.op_BarGreaterGreater(
                Primitives.attempt(Primitives.op_DotGreaterGreater(Parser.localeSpecificCompoundPictureClause, eof)),
                (FSharpFunc<FSharpList<AST.simpleLocaleSpecificCompoundPictureClause>, AST.pictureClause>)new Parser.LocaleAltMapper()),
            Primitives.op_BarGreaterGreater(
                Primitives.op_DotGreaterGreater(Parser.alternatePictureClause, eof),
                (FSharpFunc<FSharpList<AST.simpleAlternatePictureClause>, AST.pictureClause>)new Parser.AlternateAltMapper())
        });
        PictureClauseFirstParser = new Parser.PictureEntryChooser();
        // This is the date counterpart: chooseDate and then parseCompoundDate are tried between
        // the predefined check and the locale and alternate fallbacks.
        PictureClauseWrapParser = Primitives.choice(new[] {
            Primitives.op_BarGreaterGreater(
                Primitives.attempt(Primitives.op_DotGreaterGreater(Parser.predefinedPictureClause, eof)),
                (FSharpFunc<AST.predefinedPictureClause, AST.pictureClause>)new Parser.PredefinedEntryMapper()),
            Primitives.op_BarGreaterGreater(
                Primitives.attempt(Primitives.op_DotGreaterGreater(Parser.chooseDate, eof)),
                (FSharpFunc<AST.simplePictureClause, AST.pictureClause>)new Parser.DateEntryMapper()),
            Primitives.op_BarGreaterGreater(
                Primitives.attempt(Primitives.op_DotGreaterGreater(Parser.parseCompoundDate, eof)),
                (FSharpFunc<AST.simplePictureClause, AST.pictureClause>)new Parser.CompoundDateEntryMapper()),
            Primitives.op_BarGreaterGreater(
                Primitives.attempt(Primitives.op_DotGreaterGreater(Parser.localeSpecificCompoundPictureClause, eof)),
                (FSharpFunc<FSharpList<AST.simpleLocaleSpecificCompoundPictureClause>, AST.pictureClause>)new Parser.LocaleEntryMapper()),
            Primitives.op_BarGreaterGreater(
                Primitives.op_DotGreaterGreater(Parser.alternatePictureClause, eof),
                (FSharpFunc<FSharpList<AST.simpleAlternatePictureClause>, AST.pictureClause>)new Parser.AlternateEntryMapper())
        });
        PictureClauseFullParser = new Parser.PictureFinalChooser();
        // This is the time counterpart and the last of the category choices. It has the same
        // five-branch shape, with chooseTime and parseCompoundTime in the middle.
        PictureClauseEndParser = Primitives.choice(new[] {
            Primitives.op_BarGreaterGreater(
                Primitives.attempt(Primitives.op_DotGreaterGreater(Parser.predefinedPictureClause, eof)),
                (FSharpFunc<AST.predefinedPictureClause, AST.pictureClause>)new Parser.PredefinedFinalMapper()),
            Primitives.op_BarGreaterGreater(
                Primitives.attempt(Primitives.op_DotGreaterGreater(Parser.chooseTime, eof)),
                (FSharpFunc<AST.simplePictureClause, AST.pictureClause>)new Parser.TimeFinalMapper()),
            Primitives.op_BarGreaterGreater(
                Primitives.attempt(Primitives.op_DotGreaterGreater(Parser.parseCompoundTime, eof)),
                (FSharpFunc<AST.simplePictureClause, AST.pictureClause>)new Parser.CompoundTimeFinalMapper()),
            Primitives.op_BarGreaterGreater(
                Primitives.attempt(Primitives.op_DotGreaterGreater(Parser.localeSpecificCompoundPictureClause, eof)),
                (FSharpFunc<FSharpList<AST.simpleLocaleSpecificCompoundPictureClause>, AST.pictureClause>)new Parser.LocaleFinalMapper()),
            Primitives.op_BarGreaterGreater(
                Primitives.op_DotGreaterGreater(Parser.alternatePictureClause, eof),
                (FSharpFunc<FSharpList<AST.simpleAlternatePictureClause>, AST.pictureClause>)new Parser.AlternateFinalMapper())
        });
        // This is the last assignment; once it completes, every field has its value and the
        // constructor's exception window has closed.
        PictureClauseTailParser = new Parser.PictureFinalChooserB();
    }
}
