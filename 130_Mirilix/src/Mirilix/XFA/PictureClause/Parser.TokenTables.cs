/*
 * Builds, as static FParsec values, the tables and parsers that turn an XFA picture-clause pattern
 * string into AST values. Token tables pair pattern text with token cases, and literal tables list
 * plain strings that may appear in a pattern. Parsers for single clauses of each kind (date, time,
 * num, text, null, zero) are combined in a fixed order into the simple, compound, locale-specific
 * and alternate parsers, and pictureClauseChoiceParser then tries each clause shape in turn. Every
 * parser uses Unit as its FParsec user state, so none carries state between calls, and every field
 * is hidden from debugger variable views.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Diagnostics;
using System.Linq;

namespace Mirilix.XFA.PictureClause
{
  internal static partial class Parser
  {
    /// <summary>
    /// Global tokens, in the order "?", "*", "+", each wrapped by commonToken.NewGlobalToken. This
    /// list is built with Cons only and is not reversed, so the written order is the list order.
    /// DebuggerBrowsableState.Never keeps this field, like every other field here, out of the
    /// debugger's variable windows.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<Tuple<string, AST.commonToken>> globalTokenTable
             = FSharpList<Tuple<string, AST.commonToken>>.Cons(Tuple.Create("?", AST.commonToken.NewGlobalToken(AST.globalToken.GLOBAL_QUESTIONMARK)), FSharpList<Tuple<string, AST.commonToken>>.Cons(Tuple.Create("*", AST.commonToken.NewGlobalToken(AST.globalToken.GLOBAL_ASTERISC)), FSharpList<Tuple<string, AST.commonToken>>.Cons(Tuple.Create("+", AST.commonToken.NewGlobalToken(AST.globalToken.GLOBAL_PLUS)), FSharpList<Tuple<string, AST.commonToken>>.Empty)));
    /// <summary>
    /// Runs parserFold with the aq function over globalTokens and yields a commonToken. The Unit
    /// type argument matches the Unit user state used by every parser in this class.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.commonToken>> globalTokenParser
             = parserFold<string, AST.commonToken, AST.commonToken, Unit>(new Parser.aq(), globalTokens);
    /// <summary>
    /// Seventeen date tokens. ListModule.Reverse turns the written order around, so the list runs
    /// "WW", "w", "YYYY", "YY", "G", "e", "EEEE", "EEE", "E", "MMMM", "MMM", "MM", "M", "JJJ", "J",
    /// "DD", "D". In that order each longer run of a letter comes before its shorter prefix, so a
    /// scan that takes the first match reads "MMMM" as one token rather than as "M" four times.
    /// Case matters: "e" and "E", and "w" and "WW", are separate entries.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<Tuple<string, AST.dateToken>> dateTokenTable = ListModule.Reverse(FSharpList<Tuple<string, AST.dateToken>>.Cons(Tuple.Create("D", AST.dateToken.DATE_D), FSharpList<Tuple<string, AST.dateToken>>.Cons(Tuple.Create("DD", AST.dateToken.DATE_DD), FSharpList<Tuple<string, AST.dateToken>>.Cons(Tuple.Create("J", AST.dateToken.DATE_J), FSharpList<Tuple<string, AST.dateToken>>.Cons(Tuple.Create("JJJ", AST.dateToken.DATE_JJJ), FSharpList<Tuple<string, AST.dateToken>>.Cons(Tuple.Create("M", AST.dateToken.DATE_M), FSharpList<Tuple<string, AST.dateToken>>.Cons(Tuple.Create("MM", AST.dateToken.DATE_MM), FSharpList<Tuple<string, AST.dateToken>>.Cons(Tuple.Create("MMM", AST.dateToken.DATE_MMM), FSharpList<Tuple<string, AST.dateToken>>.Cons(Tuple.Create("MMMM", AST.dateToken.DATE_MMMM), FSharpList<Tuple<string, AST.dateToken>>.Cons(Tuple.Create("E", AST.dateToken.DATE_E), FSharpList<Tuple<string, AST.dateToken>>.Cons(Tuple.Create("EEE", AST.dateToken.DATE_EEE), FSharpList<Tuple<string, AST.dateToken>>.Cons(Tuple.Create("EEEE", AST.dateToken.DATE_EEEE), FSharpList<Tuple<string, AST.dateToken>>.Cons(Tuple.Create("e", AST.dateToken.DATE_e), FSharpList<Tuple<string, AST.dateToken>>.Cons(Tuple.Create("G", AST.dateToken.DATE_G), FSharpList<Tuple<string, AST.dateToken>>.Cons(Tuple.Create("YY", AST.dateToken.DATE_YY), FSharpList<Tuple<string, AST.dateToken>>.Cons(Tuple.Create("YYYY", AST.dateToken.DATE_YYYY), FSharpList<Tuple<string, AST.dateToken>>.Cons(Tuple.Create("w", AST.dateToken.DATE_w), FSharpList<Tuple<string, AST.dateToken>>.Cons(Tuple.Create("WW", AST.dateToken.DATE_WW), FSharpList<Tuple<string, AST.dateToken>>.Empty))))))))))))))))));
    /// <summary>
    /// Seventeen time tokens, reversed like the date table, so the list starts "zz", "z", "Z", "A",
    /// "FFF", "SS", "S" and ends "hh", "h". Each doubled letter again comes ahead of its single
    /// form, for example "KK" before "K". Upper and lower case name different tokens, as with "H"
    /// and "h", or "K" and "k".
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<Tuple<string, AST.timeToken>> timeTokenTable = ListModule.Reverse(FSharpList<Tuple<string, AST.timeToken>>.Cons(Tuple.Create("h", AST.timeToken.TIME_h), FSharpList<Tuple<string, AST.timeToken>>.Cons(Tuple.Create("hh", AST.timeToken.TIME_hh), FSharpList<Tuple<string, AST.timeToken>>.Cons(Tuple.Create("k", AST.timeToken.TIME_k), FSharpList<Tuple<string, AST.timeToken>>.Cons(Tuple.Create("kk", AST.timeToken.TIME_kk), FSharpList<Tuple<string, AST.timeToken>>.Cons(Tuple.Create("H", AST.timeToken.TIME_H), FSharpList<Tuple<string, AST.timeToken>>.Cons(Tuple.Create("HH", AST.timeToken.TIME_HH), FSharpList<Tuple<string, AST.timeToken>>.Cons(Tuple.Create("K", AST.timeToken.TIME_K), FSharpList<Tuple<string, AST.timeToken>>.Cons(Tuple.Create("KK", AST.timeToken.TIME_KK), FSharpList<Tuple<string, AST.timeToken>>.Cons(Tuple.Create("M", AST.timeToken.TIME_M), FSharpList<Tuple<string, AST.timeToken>>.Cons(Tuple.Create("MM", AST.timeToken.TIME_MM), FSharpList<Tuple<string, AST.timeToken>>.Cons(Tuple.Create("S", AST.timeToken.TIME_S), FSharpList<Tuple<string, AST.timeToken>>.Cons(Tuple.Create("SS", AST.timeToken.TIME_SS), FSharpList<Tuple<string, AST.timeToken>>.Cons(Tuple.Create("FFF", AST.timeToken.TIME_FFF), FSharpList<Tuple<string, AST.timeToken>>.Cons(Tuple.Create("A", AST.timeToken.TIME_A), FSharpList<Tuple<string, AST.timeToken>>.Cons(Tuple.Create("Z", AST.timeToken.TIME_Z), FSharpList<Tuple<string, AST.timeToken>>.Cons(Tuple.Create("z", AST.timeToken.TIME_z), FSharpList<Tuple<string, AST.timeToken>>.Cons(Tuple.Create("zz", AST.timeToken.TIME_zz), FSharpList<Tuple<string, AST.timeToken>>.Empty))))))))))))))))));
    /// <summary>
    /// Twenty number tokens, reversed so the list starts "%", ",", "v", "V", "." and ends "9", "8".
    /// The reversal puts "$$" ahead of "$", so "$$" is read as NUM_DOUBLEDOLLAR before the single
    /// "$" can match. "CR" and "cr", and "DB" and "db", are distinct cases, and "(" and ")" are
    /// tokens here rather than literals.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<Tuple<string, AST.numToken>> numTokenTable = ListModule.Reverse(FSharpList<Tuple<string, AST.numToken>>.Cons(Tuple.Create("8", AST.numToken.NUM_8), FSharpList<Tuple<string, AST.numToken>>.Cons(Tuple.Create("9", AST.numToken.NUM_9), FSharpList<Tuple<string, AST.numToken>>.Cons(Tuple.Create("z", AST.numToken.NUM_z), FSharpList<Tuple<string, AST.numToken>>.Cons(Tuple.Create("Z", AST.numToken.NUM_Z), FSharpList<Tuple<string, AST.numToken>>.Cons(Tuple.Create("S", AST.numToken.NUM_S), FSharpList<Tuple<string, AST.numToken>>.Cons(Tuple.Create("s", AST.numToken.NUM_s), FSharpList<Tuple<string, AST.numToken>>.Cons(Tuple.Create("E", AST.numToken.NUM_E), FSharpList<Tuple<string, AST.numToken>>.Cons(Tuple.Create("$", AST.numToken.NUM_DOLLAR), FSharpList<Tuple<string, AST.numToken>>.Cons(Tuple.Create("$$", AST.numToken.NUM_DOUBLEDOLLAR), FSharpList<Tuple<string, AST.numToken>>.Cons(Tuple.Create("CR", AST.numToken.NUM_CR), FSharpList<Tuple<string, AST.numToken>>.Cons(Tuple.Create("cr", AST.numToken.NUM_cr), FSharpList<Tuple<string, AST.numToken>>.Cons(Tuple.Create("DB", AST.numToken.NUM_DB), FSharpList<Tuple<string, AST.numToken>>.Cons(Tuple.Create("db", AST.numToken.NUM_db), FSharpList<Tuple<string, AST.numToken>>.Cons(Tuple.Create("(", AST.numToken.NUM_OpenPar), FSharpList<Tuple<string, AST.numToken>>.Cons(Tuple.Create(")", AST.numToken.NUM_ClosePar), FSharpList<Tuple<string, AST.numToken>>.Cons(Tuple.Create(".", AST.numToken.NUM_Period), FSharpList<Tuple<string, AST.numToken>>.Cons(Tuple.Create("V", AST.numToken.NUM_V), FSharpList<Tuple<string, AST.numToken>>.Cons(Tuple.Create("v", AST.numToken.NUM_v), FSharpList<Tuple<string, AST.numToken>>.Cons(Tuple.Create(",", AST.numToken.NUM_COMMA), FSharpList<Tuple<string, AST.numToken>>.Cons(Tuple.Create("%", AST.numToken.NUM_PERCENT), FSharpList<Tuple<string, AST.numToken>>.Empty)))))))))))))))))))));
    /// <summary>
    /// Five single-character text tokens, reversed to the order "9", "0", "O", "X", "A". Because
    /// every key is one character, the order decides no prefix conflicts. "9" and "A" also appear
    /// in the num and time tables, where they map to tokens of other enum types.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<Tuple<string, AST.textToken>> textTokenTable = ListModule.Reverse(FSharpList<Tuple<string, AST.textToken>>.Cons(Tuple.Create("A", AST.textToken.TEXT_A), FSharpList<Tuple<string, AST.textToken>>.Cons(Tuple.Create("X", AST.textToken.TEXT_X), FSharpList<Tuple<string, AST.textToken>>.Cons(Tuple.Create("O", AST.textToken.TEXT_O), FSharpList<Tuple<string, AST.textToken>>.Cons(Tuple.Create("0", AST.textToken.TEXT_0), FSharpList<Tuple<string, AST.textToken>>.Cons(Tuple.Create("9", AST.textToken.TEXT_9), FSharpList<Tuple<string, AST.textToken>>.Empty))))));
    /// <summary>
    /// Two entries, NullNA first and then NullEmpty, built with Cons only and not reversed.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<Tuple<string, AST.nullPictureClause>> nullPictureClauseTable
             = FSharpList<Tuple<string, AST.nullPictureClause>>.Cons(Tuple.Create("ٍٍٍٍٍٍٍٍٍ", AST.nullPictureClause.NullNA), FSharpList<Tuple<string, AST.nullPictureClause>>.Cons(Tuple.Create("ٍٍٍٍٍ", AST.nullPictureClause.NullEmpty), FSharpList<Tuple<string, AST.nullPictureClause>>.Empty));
    /// <summary>
    /// A single entry mapping its key to zeroPictureCluase.Zero9, so the zero table holds exactly
    /// one pattern.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<Tuple<string, AST.zeroPictureCluase>> zeroPictureClauseTable
          = FSharpList<Tuple<string, AST.zeroPictureCluase>>.Cons(Tuple.Create("ٍٍٍٍٍٍٍٍٍٍٍٍٍ", AST.zeroPictureCluase.Zero9), FSharpList<Tuple<string, AST.zeroPictureCluase>>.Empty);
    /// <summary>
    /// Seven literal strings in list order: "," first, then three further strings, then "-", "_"
    /// and ".". The list is not reversed.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<string> commonLiteralTable = FSharpList<string>.Cons(",", FSharpList<string>.Cons("ٍٍٍٍٍٍٍٍٍٍٍٍٍٍٍٍٍٍٍٍٍٍ", FSharpList<string>.Cons("ٍٍٍٍٍٍٍٍٍٍٍٍٍٍٍ", FSharpList<string>.Cons("ٍٍٍٍٍٍٍٍٍٍٍٍٍٍٍٍٍٍٍٍ", FSharpList<string>.Cons("-", FSharpList<string>.Cons("_", FSharpList<string>.Cons(".", FSharpList<string>.Empty)))))));
    /// <summary>
    /// Set from commonLiterals. A reference-type assignment, so this field holds the same immutable
    /// list instance as commonLiterals.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<string> dateLiteralTable = commonLiterals;
    /// <summary>
    /// Set from commonLiterals, the same list instance that dateLiteralTable holds.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<string> timeLiteralTable = commonLiterals;
    /// <summary>
    /// Set from commonLiterals, like dateLiteralTable and timeLiteralTable.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<string> numLiteralTable = commonLiterals;
    /// <summary>
    /// Five literal strings, three other strings followed by "-" and "_". Unlike
    /// commonLiteralTable, this list holds neither "," nor ".".
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<string> textLiteralTable
             = FSharpList<string>.Cons("ٍٍٍٍٍٍٍٍٍٍٍٍٍٍٍٍٍٍٍٍٍٍ", FSharpList<string>.Cons("ٍٍٍٍٍٍٍٍٍٍٍٍٍٍٍٍٍٍٍٍ", FSharpList<string>.Cons("ٍٍٍٍٍٍٍٍٍٍٍٍٍٍٍ", FSharpList<string>.Cons("-", FSharpList<string>.Cons("_", FSharpList<string>.Empty)))));
    /// <summary>
    /// Passes the DateTokens token set, the DateLiterals literal set and instances of aw and ax to
    /// simplePictureClauseParserBuilder. The builder returns a parser whose result is a
    /// simplePictureClause.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simplePictureClause>> dateParser
             = simplePictureClauseParserBuilder<AST.dateToken, AST.simplePictureClause>(DateTokens, DateLiterals, new Parser.aw(), new Parser.ax());
    /// <summary>
    /// Built the same way as dateParser, from TimeTokens, TimeLiterals, ay and az.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simplePictureClause>> timeParser
             = simplePictureClauseParserBuilder<AST.timeToken, AST.simplePictureClause>(TimeTokens, TimeLiterals, new Parser.ay(), new Parser.az());
    /// <summary>
    /// Built the same way as dateParser, from NumTokens, NumLiterals, ba and bb.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simplePictureClause>> numParser
             = simplePictureClauseParserBuilder<AST.numToken, AST.simplePictureClause>(NumTokens, NumLiterals, new Parser.ba(), new Parser.bb());
    /// <summary>
    /// Built the same way as dateParser, from TextTokens, TextLiterals, bc and bd.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simplePictureClause>> textParser
             = simplePictureClauseParserBuilder<AST.textToken, AST.simplePictureClause>(TextTokens, TextLiterals, new Parser.bc(), new Parser.bd());
    /// <summary>
    /// Runs parserFold with be over NullPictureClauses to get a nullPictureClause. The |&gt;&gt;
    /// operator then maps that value through bf into a simplePictureClause, so null patterns share
    /// the result type of the other kinds.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simplePictureClause>> nullParser
             = FParsec.Primitives.op_BarGreaterGreater(parserFold<string, AST.nullPictureClause, AST.nullPictureClause, Unit>(new Parser.be(), NullPictureClauses), (FSharpFunc<AST.nullPictureClause, AST.simplePictureClause>)new Parser.bf());
    /// <summary>
    /// Same shape as nullParser: parserFold with bg over ZeroPictureClauses, then |&gt;&gt; through
    /// bh to a simplePictureClause.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simplePictureClause>> zeroParser
             = FParsec.Primitives.op_BarGreaterGreater(parserFold<string, AST.zeroPictureCluase, AST.zeroPictureCluase, Unit>(new Parser.bg(), ZeroPictureClauses), (FSharpFunc<AST.zeroPictureCluase, AST.simplePictureClause>)new Parser.bh());
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simplePictureClause>> simplePictureClauseFunc
             = new Parser.bi();
    /// <summary>
    /// FParsec's choice tries text, num, date, time, null and zero in that order, and each branch
    /// must reach eof, so a branch wins only if it reads the entire input. Every branch but the
    /// last is wrapped in attempt, which rewinds the stream after a failure so the next branch
    /// starts at the same position. Without attempt, a branch that consumed input and then failed
    /// would stop choice at once. The first full match wins: a pattern that both chooseText and
    /// chooseNum read to the end is returned as the text result. The last branch has no attempt, so
    /// its error is what choice reports when all six fail.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simplePictureClause>> simplePictureClauseParser
             = FParsec.Primitives.choice(FSharpList<FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simplePictureClause>>>.Cons(FParsec.Primitives.attempt(FParsec.Primitives.op_DotGreaterGreater(chooseText, FParsec.CharParsers.eof<Unit>())), FSharpList<FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simplePictureClause>>>.Cons(FParsec.Primitives.attempt(FParsec.Primitives.op_DotGreaterGreater(chooseNum, FParsec.CharParsers.eof<Unit>())), FSharpList<FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simplePictureClause>>>.Cons(FParsec.Primitives.attempt(FParsec.Primitives.op_DotGreaterGreater(chooseDate, FParsec.CharParsers.eof<Unit>())), FSharpList<FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simplePictureClause>>>.Cons(FParsec.Primitives.attempt(FParsec.Primitives.op_DotGreaterGreater(chooseTime, FParsec.CharParsers.eof<Unit>())), FSharpList<FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simplePictureClause>>>.Cons(FParsec.Primitives.attempt(FParsec.Primitives.op_DotGreaterGreater(chooseNull, FParsec.CharParsers.eof<Unit>())), FSharpList<FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simplePictureClause>>>.Cons(FParsec.Primitives.op_DotGreaterGreater(chooseZero, FParsec.CharParsers.eof<Unit>()), FSharpList<FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simplePictureClause>>>.Empty)))))));
    /// <summary>
    /// Nineteen predefined keys: five each for date, time and datetime (short, medium, long, full,
    /// default) and four for num (integer, decimal, currency, percent). Each key is the full text
    /// with its category name and braces, as in "date{short}".
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<Tuple<string, AST.predefinedPictureClause>> predefinedPictureClauseTable = FSharpList<Tuple<string, AST.predefinedPictureClause>>.Cons(Tuple.Create("date{short}", AST.predefinedPictureClause.DateShort), FSharpList<Tuple<string, AST.predefinedPictureClause>>.Cons(Tuple.Create("date{medium}", AST.predefinedPictureClause.DateMedium), FSharpList<Tuple<string, AST.predefinedPictureClause>>.Cons(Tuple.Create("date{long}", AST.predefinedPictureClause.DateLong), FSharpList<Tuple<string, AST.predefinedPictureClause>>.Cons(Tuple.Create("date{full}", AST.predefinedPictureClause.DateFull), FSharpList<Tuple<string, AST.predefinedPictureClause>>.Cons(Tuple.Create("date{default}", AST.predefinedPictureClause.DateDefault), FSharpList<Tuple<string, AST.predefinedPictureClause>>.Cons(Tuple.Create("time{short}", AST.predefinedPictureClause.TimeShort), FSharpList<Tuple<string, AST.predefinedPictureClause>>.Cons(Tuple.Create("time{medium}", AST.predefinedPictureClause.TimeMedium), FSharpList<Tuple<string, AST.predefinedPictureClause>>.Cons(Tuple.Create("time{long}", AST.predefinedPictureClause.TimeLong), FSharpList<Tuple<string, AST.predefinedPictureClause>>.Cons(Tuple.Create("time{full}", AST.predefinedPictureClause.TimeFull), FSharpList<Tuple<string, AST.predefinedPictureClause>>.Cons(Tuple.Create("time{default}", AST.predefinedPictureClause.TimeDefault), FSharpList<Tuple<string, AST.predefinedPictureClause>>.Cons(Tuple.Create("num{integer}", AST.predefinedPictureClause.NumInteger), FSharpList<Tuple<string, AST.predefinedPictureClause>>.Cons(Tuple.Create("num{decimal}", AST.predefinedPictureClause.NumDecimal), FSharpList<Tuple<string, AST.predefinedPictureClause>>.Cons(Tuple.Create("num{currency}", AST.predefinedPictureClause.NumCurrency), FSharpList<Tuple<string, AST.predefinedPictureClause>>.Cons(Tuple.Create("num{percent}", AST.predefinedPictureClause.NumPercent), FSharpList<Tuple<string, AST.predefinedPictureClause>>.Cons(Tuple.Create("datetime{short}", AST.predefinedPictureClause.DateTimeShort), FSharpList<Tuple<string, AST.predefinedPictureClause>>.Cons(Tuple.Create("datetime{medium}", AST.predefinedPictureClause.DateTimeMedium), FSharpList<Tuple<string, AST.predefinedPictureClause>>.Cons(Tuple.Create("datetime{long}", AST.predefinedPictureClause.DateTimeLong), FSharpList<Tuple<string, AST.predefinedPictureClause>>.Cons(Tuple.Create("datetime{full}", AST.predefinedPictureClause.DateTimeFull), FSharpList<Tuple<string, AST.predefinedPictureClause>>.Cons(Tuple.Create("datetime{default}", AST.predefinedPictureClause.DateTimeDefault), FSharpList<Tuple<string, AST.predefinedPictureClause>>.Empty)))))))))))))))))));
    /// <summary>
    /// Runs parserFold with bj over PredefinedPictureClauseTokens and keeps that result. A literal
    /// "}" must then follow; .&gt;&gt; consumes it and discards it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.predefinedPictureClause>> predefinedPictureClauseParser
             = FParsec.Primitives.op_DotGreaterGreater(parserFold<string, AST.predefinedPictureClause, AST.predefinedPictureClause, Unit>(new Parser.bj(), PredefinedPictureClauseTokens), FParsec.CharParsers.pstring<Unit>("}"));
    /// <summary>
    /// Two separator strings, "-" and "_".
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<string> separatorTable = FSharpList<string>.Cons("-", FSharpList<string>.Cons("_", FSharpList<string>.Empty));
    /// <summary>
    /// Maps each category name, "date", "time", "num" and "text", to its chooser parser. Null and
    /// zero have no entry here, so they cannot be reached by a category name.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<Tuple<string, FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simplePictureClause>>>> pictureClauseCategoryTable
             = FSharpList<Tuple<string, FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simplePictureClause>>>>.Cons(Tuple.Create("date", chooseDate), FSharpList<Tuple<string, FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simplePictureClause>>>>.Cons(Tuple.Create("time", chooseTime), FSharpList<Tuple<string, FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simplePictureClause>>>>.Cons(Tuple.Create("num", chooseNum), FSharpList<Tuple<string, FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simplePictureClause>>>>.Cons(Tuple.Create("text", chooseText), FSharpList<Tuple<string, FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simplePictureClause>>>>.Empty))));
    /// <summary>
    /// FParsec many applies bp zero or more times, and eof then requires the whole input to be
    /// used. An input where bp fails at once without consuming gives an empty list, provided eof
    /// holds. By FParsec's rule, many raises an error if bp succeeds without consuming input,
    /// because the loop would never end.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<FSharpList<AST.simpleCompoundPictureClause>>> compoundPictureClauseParser
             = FParsec.Primitives.op_DotGreaterGreater(FParsec.Primitives.many((FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simpleCompoundPictureClause>>)new Parser.bp()), FParsec.CharParsers.eof<Unit>());
    /// <summary>
    /// Tries three shapes in order. First, a category-named clause found by parserFold with bk over
    /// PictureClauseCategories, mapped by bl. Second, the string parser bm mapped by bn. Third,
    /// literalFold with bo over CompoundPictureClauseLiterals. The first two are wrapped in
    /// attempt, so a partial match rewinds before the next shape is tried, while a failure in the
    /// literal branch is reported as it stands.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simpleCompoundPictureClause>> simpleCompoundPictureClauseParser
             = FParsec.Primitives.choice(FSharpList<FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simpleCompoundPictureClause>>>.Cons(FParsec.Primitives.op_BarGreaterGreater(FParsec.Primitives.attempt(parserFold<string, FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simplePictureClause>>, AST.simplePictureClause, Unit>(new Parser.bk(), PictureClauseCategories)), (FSharpFunc<AST.simplePictureClause, AST.simpleCompoundPictureClause>)new Parser.bl()), FSharpList<FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simpleCompoundPictureClause>>>.Cons(FParsec.Primitives.attempt(FParsec.Primitives.op_BarGreaterGreater<string, Unit, AST.simpleCompoundPictureClause>((FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<string>>)new Parser.bm(), (FSharpFunc<string, AST.simpleCompoundPictureClause>)new Parser.bn())), FSharpList<FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simpleCompoundPictureClause>>>.Cons(literalFold<AST.simpleCompoundPictureClause, Unit>(new Parser.bo(), CompoundPictureClauseLiterals), FSharpList<FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simpleCompoundPictureClause>>>.Empty))));
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.localeSpecificPictureClause>> localeSpecificPictureClauseFunc
             = new Parser.bw();
    /// <summary>
    /// The first branch reads a predefined clause via parserFold with br, then a locale name
    /// between "(" and ")" as zero or more characters from bs. It pairs the two with .&gt;&gt;.,
    /// requires "}", and maps the (predefinedPictureClause, string) tuple through bt. attempt wraps
    /// only that pair, so a missing "}" fails after input was consumed, and choice then reports
    /// that error instead of trying the second branch. The second branch folds bu over
    /// PictureClauseCategories into a (name, clause) tuple and maps it through bv.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.localeSpecificPictureClause>> localeSpecificPictureClauseParser
             = FParsec.Primitives.choice(FSharpList<FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.localeSpecificPictureClause>>>.Cons(FParsec.Primitives.op_BarGreaterGreater(FParsec.Primitives.op_DotGreaterGreater(FParsec.Primitives.attempt(FParsec.Primitives.op_DotGreaterGreaterDot(parserFold<string, AST.predefinedPictureClause, AST.predefinedPictureClause, Unit>(new Parser.br(), PredefinedPictureClauseTokens), FParsec.Primitives.between(FParsec.CharParsers.pstring<Unit>("("), FParsec.CharParsers.pstring<Unit>(")"), FParsec.CharParsers.manyChars<Unit>((FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<char>>)new Parser.bs())))), FParsec.CharParsers.pstring<Unit>("}")), (FSharpFunc<Tuple<AST.predefinedPictureClause, string>, AST.localeSpecificPictureClause>)new Parser.bt()), FSharpList<FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.localeSpecificPictureClause>>>.Cons(FParsec.Primitives.op_BarGreaterGreater(parserFold<string, FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simplePictureClause>>, Tuple<string, AST.simplePictureClause>, Unit>(new Parser.bu(), PictureClauseCategories), (FSharpFunc<Tuple<string, AST.simplePictureClause>, AST.localeSpecificPictureClause>)new Parser.bv()), FSharpList<FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.localeSpecificPictureClause>>>.Empty)));
    /// <summary>
    /// Accepts any single character other than "(" or ")". It fails on those two and at end of
    /// input, so a run of it stops at a parenthesis.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<char>> localeNameCharParser
             = FParsec.CharParsers.noneOf<Unit>("()");
    /// <summary>
    /// Same shape as compoundPictureClauseParser: zero or more results of cc, and then the input
    /// must be at its end.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<FSharpList<AST.simpleLocaleSpecificCompoundPictureClause>>> localeSpecificCompoundPictureClauseParser
             = FParsec.Primitives.op_DotGreaterGreater(FParsec.Primitives.many((FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simpleLocaleSpecificCompoundPictureClause>>)new Parser.cc()), FParsec.CharParsers.eof<Unit>());
    /// <summary>
    /// Mirrors simpleCompoundPictureClauseParser in three ordered shapes, except that the first
    /// shape is localeSpecificPictureClause mapped by bx. The second is bz mapped by ca, and the
    /// third is literalFold with cb over CompoundPictureClauseLiterals. The same literal set serves
    /// both compound parsers.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simpleLocaleSpecificCompoundPictureClause>> simpleLocaleSpecificCompoundPictureClauseParser
             = FParsec.Primitives.choice(FSharpList<FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simpleLocaleSpecificCompoundPictureClause>>>.Cons(FParsec.Primitives.op_BarGreaterGreater(FParsec.Primitives.attempt(localeSpecificPictureClause), (FSharpFunc<AST.localeSpecificPictureClause, AST.simpleLocaleSpecificCompoundPictureClause>)new Parser.bx()), FSharpList<FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simpleLocaleSpecificCompoundPictureClause>>>.Cons(FParsec.Primitives.attempt(FParsec.Primitives.op_BarGreaterGreater<string, Unit, AST.simpleLocaleSpecificCompoundPictureClause>((FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<string>>)new Parser.bz(), (FSharpFunc<string, AST.simpleLocaleSpecificCompoundPictureClause>)new Parser.ca())), FSharpList<FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simpleLocaleSpecificCompoundPictureClause>>>.Cons(literalFold<AST.simpleLocaleSpecificCompoundPictureClause, Unit>(new Parser.cb(), CompoundPictureClauseLiterals), FSharpList<FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simpleLocaleSpecificCompoundPictureClause>>>.Empty))));
    /// <summary>
    /// FParsec sepBy reads zero or more ck results separated by "|", and eof then requires the
    /// input to be used up. For example "A|B" gives two items if ck accepts "A" and "B", and empty
    /// input gives an empty list. "A|" fails, since sepBy needs an item after every separator it
    /// consumes.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<FSharpList<AST.simpleAlternatePictureClause>>> alternatePictureClauseParser
             = FParsec.Primitives.op_DotGreaterGreater((FParsec.Primitives.sepBy((FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simpleAlternatePictureClause>>)new Parser.ck(), FParsec.CharParsers.pstring<Unit>("|"))), FParsec.CharParsers.eof<Unit>());
    /// <summary>
    /// Tries five forms in order: null, zero, a category-named clause (parserFold with cf over
    /// PictureClauseCategories), a locale-specific clause, and finally a predefined clause. Null
    /// and zero come first, so they win over the later forms at the same position. Each result is
    /// mapped through its own function, cd, ce, cg, ci or cj, into a simpleAlternatePictureClause.
    /// Only the last branch lacks attempt, so its error is the one reported when all five fail.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simpleAlternatePictureClause>> simpleAlternatePictureClauseParser
             = FParsec.Primitives.choice(FSharpList<FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simpleAlternatePictureClause>>>.Cons(FParsec.Primitives.op_BarGreaterGreater(FParsec.Primitives.attempt(chooseNull), (FSharpFunc<AST.simplePictureClause, AST.simpleAlternatePictureClause>)new Parser.cd()), FSharpList<FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simpleAlternatePictureClause>>>.Cons(FParsec.Primitives.op_BarGreaterGreater(FParsec.Primitives.attempt(chooseZero), (FSharpFunc<AST.simplePictureClause, AST.simpleAlternatePictureClause>)new Parser.ce()), FSharpList<FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simpleAlternatePictureClause>>>.Cons(FParsec.Primitives.op_BarGreaterGreater(FParsec.Primitives.attempt(parserFold<string, FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simplePictureClause>>, AST.simplePictureClause, Unit>(new Parser.cf(), PictureClauseCategories)), (FSharpFunc<AST.simplePictureClause, AST.simpleAlternatePictureClause>)new Parser.cg()), FSharpList<FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simpleAlternatePictureClause>>>.Cons(FParsec.Primitives.op_BarGreaterGreater(FParsec.Primitives.attempt(localeSpecificPictureClause), (FSharpFunc<AST.localeSpecificPictureClause, AST.simpleAlternatePictureClause>)new Parser.ci()), FSharpList<FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simpleAlternatePictureClause>>>.Cons(FParsec.Primitives.op_BarGreaterGreater(predefinedPictureClause, (FSharpFunc<AST.predefinedPictureClause, AST.simpleAlternatePictureClause>)new Parser.cj()), FSharpList<FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.simpleAlternatePictureClause>>>.Empty))))));
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.pictureClause>> pictureClauseFunc
             = new Parser.cq();
    /// <summary>
    /// Tries five whole-pattern shapes in order: predefined, simple, compound, locale-specific
    /// compound and alternate. Each result is mapped through its own function, cl to cp, into an
    /// AST.pictureClause. In the predefined branch, attempt covers only predefinedPictureClause and
    /// not the eof after it. If a predefined clause matches but text remains, the failure comes
    /// after consumed input, so choice stops there and the later shapes are not tried. The
    /// alternate branch is last and lacks attempt, so its error is the one reported when nothing
    /// matches.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.pictureClause>> pictureClauseChoiceParser
             = FParsec.Primitives.choice(FSharpList<FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.pictureClause>>>.Cons(FParsec.Primitives.op_BarGreaterGreater(FParsec.Primitives.op_DotGreaterGreater(FParsec.Primitives.attempt(predefinedPictureClause), FParsec.CharParsers.eof<Unit>()), (FSharpFunc<AST.predefinedPictureClause, AST.pictureClause>)new Parser.cl()), FSharpList<FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.pictureClause>>>.Cons(FParsec.Primitives.op_BarGreaterGreater(FParsec.Primitives.attempt(simplePictureClause), (FSharpFunc<AST.simplePictureClause, AST.pictureClause>)new Parser.cm()), FSharpList<FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.pictureClause>>>.Cons(FParsec.Primitives.op_BarGreaterGreater(FParsec.Primitives.attempt(compoundPictureClause), (FSharpFunc<FSharpList<AST.simpleCompoundPictureClause>, AST.pictureClause>)new Parser.cn()), FSharpList<FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.pictureClause>>>.Cons(FParsec.Primitives.op_BarGreaterGreater(FParsec.Primitives.attempt(localeSpecificCompoundPictureClause), (FSharpFunc<FSharpList<AST.simpleLocaleSpecificCompoundPictureClause>, AST.pictureClause>)new Parser.co()), FSharpList<FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.pictureClause>>>.Cons(FParsec.Primitives.op_BarGreaterGreater(alternatePictureClause, (FSharpFunc<FSharpList<AST.simpleAlternatePictureClause>, AST.pictureClause>)new Parser.cp()), FSharpList<FSharpFunc<FParsec.CharStream<Unit>, FParsec.Reply<AST.pictureClause>>>.Empty))))));
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static int initState;
  }
}
