/*
 * Holds, as static readonly fields, a family of FParsec parsers, lookup tables and converter
 * functions whose results are types from the Mirilix.XFA.PictureClause.AST namespace, ranging from
 * string-keyed token tables up to parsers that yield a whole pictureClause. Each parser field has
 * FParsec's function shape, a CharStream with unit user state in and a Reply out, so a caller runs
 * one by invoking it on a stream and reading the Reply's status, result and error. The tables pair
 * strings with token, clause or parser values, the string lists hold bare strings, and the
 * converter fields map a commonToken into a date, time, number or text token. Every field is
 * readonly except ParseCounter, and every field is hidden from debugger variable views.
 */
using System;

using FSharp = Microsoft.FSharp.Core;
using FParsec;

using Mirilix.XFA.PictureClause.AST;


internal static partial class PictureClauseParsers {
    /// <summary>
    /// Each entry pairs a string with a commonToken. The list is an immutable F# list, so once type
    /// initialization sets the field, neither the reference nor the entries or their order can
    /// change. The attribute only hides the field from debugger variable windows and has no effect
    /// on run-time behaviour.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Collections.FSharpList<System.Tuple<string, Mirilix.XFA.PictureClause.AST.commonToken>> CommonTokenTable;

    /// <summary>
    /// Same shape as CommonTokenTable, but each entry carries a dateToken. An F# list keeps its
    /// entries in the order they were built, so a first-match scan over it is decided by that order
    /// when two strings overlap.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Collections.FSharpList<System.Tuple<string, Mirilix.XFA.PictureClause.AST.dateToken>> DateTokenTable;

    /// <summary>
    /// Same pairing shape, with timeToken values; lookups by string walk the list, so their cost
    /// grows linearly with its length.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Collections.FSharpList<System.Tuple<string, Mirilix.XFA.PictureClause.AST.timeToken>> TimeTokenTable;

    /// <summary>
    /// Same pairing shape, with numToken values.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Collections.FSharpList<System.Tuple<string, Mirilix.XFA.PictureClause.AST.numToken>> NumberTokenTable;

    /// <summary>
    /// Same pairing shape, with textToken values.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Collections.FSharpList<System.Tuple<string, Mirilix.XFA.PictureClause.AST.textToken>> TextTokenTable;

    /// <summary>
    /// A bare immutable list of strings with no token attached; a membership test such as
    /// List.contains walks it element by element and compares with ordinal string equality.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Collections.FSharpList<string> KeywordList;

    /// <summary>
    /// Bare string list with the same shape and lookup cost as KeywordList.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Collections.FSharpList<string> SeparatorList;

    /// <summary>
    /// Bare string list with the same shape as KeywordList.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Collections.FSharpList<string> FillerList;

    /// <summary>
    /// Bare string list; its elements are strings, not chars, so an entry may hold more than one
    /// character.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Collections.FSharpList<string> DigitList;

    /// <summary>
    /// Bare string list with the same shape as KeywordList.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Collections.FSharpList<string> LiteralList;

    /// <summary>
    /// Parser yielding one commonToken. Invoking it on a CharStream&lt;unit&gt; returns a Reply
    /// whose Status is Ok with the token in Result, or Error or FatalError with details in Error;
    /// on failure the Result field should not be read.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.commonToken>> CommonTokenParser;

    /// <summary>
    /// Parser yielding a simplePictureClause. This field and the six below share that result type,
    /// so any of them can be tried as alternatives with FParsec's choice or the &lt;|&gt; operator.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.simplePictureClause>> SimpleDigitClauseParser;

    /// <summary>
    /// Same result type as SimpleDigitClauseParser; with &lt;|&gt;, a later alternative runs only
    /// if an earlier one fails without consuming input.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.simplePictureClause>> SimpleDateClauseParser;

    /// <summary>
    /// Parser yielding a simplePictureClause, interchangeable in type with the other simple clause
    /// parsers.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.simplePictureClause>> SimpleTimeClauseParser;

    /// <summary>
    /// Parser yielding a simplePictureClause, interchangeable in type with the other simple clause
    /// parsers.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.simplePictureClause>> SimpleTextClauseParser;

    /// <summary>
    /// Parser yielding a simplePictureClause, interchangeable in type with the other simple clause
    /// parsers.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.simplePictureClause>> SimpleNumberClauseParser;

    /// <summary>
    /// Parser yielding a simplePictureClause, interchangeable in type with the other simple clause
    /// parsers.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.simplePictureClause>> SimpleSignClauseParser;

    /// <summary>
    /// Parser yielding a simplePictureClause, interchangeable in type with the other simple clause
    /// parsers.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.simplePictureClause>> SimpleSeparatorClauseParser;

    /// <summary>
    /// Parser yielding a simplePictureClause, interchangeable in type with the other simple clause
    /// parsers.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.simplePictureClause>> SimpleLiteralClauseParser;

    /// <summary>
    /// Each entry pairs a string with a predefinedPictureClause value, the same string-to-value
    /// layout as the token tables.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Collections.FSharpList<System.Tuple<string, Mirilix.XFA.PictureClause.AST.predefinedPictureClause>> PredefinedClauseTable;

    /// <summary>
    /// Parser yielding a predefinedPictureClause, the type stored in PredefinedClauseTable; it
    /// reports failure through the Reply status rather than by throwing.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.predefinedPictureClause>> PredefinedClauseParser;

    /// <summary>
    /// Bare string list alongside PredefinedClauseTable; nothing in the types ties the two lists
    /// together, so changing one does not change the other.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Collections.FSharpList<string> PredefinedNameList;

    /// <summary>
    /// Each entry pairs a string with a parser function rather than a parsed result. A caller can
    /// select a parser by string and then invoke it on the stream; no parsing happens when the
    /// table itself is read.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Collections.FSharpList<System.Tuple<string, Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.simplePictureClause>>>> SimpleClauseTable;

    /// <summary>
    /// Parser yielding an F# list of textToken; the result type allows an Ok reply that carries the
    /// empty list.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Microsoft.FSharp.Collections.FSharpList<Mirilix.XFA.PictureClause.AST.textToken>>> TextTokensParser;

    /// <summary>
    /// Same signature as TextTokensParser; callers must not assume the two accept the same input.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Microsoft.FSharp.Collections.FSharpList<Mirilix.XFA.PictureClause.AST.textToken>>> TextTokensRepeatParser;

    /// <summary>
    /// Function from commonToken to textToken, called through Invoke; its type lets a parser built
    /// from common tokens produce text tokens.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<Mirilix.XFA.PictureClause.AST.commonToken, Mirilix.XFA.PictureClause.AST.textToken> TextTokenConverter;

    /// <summary>
    /// Parser yielding a simplePictureClause, in the same type family as the other simple clause
    /// parsers.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.simplePictureClause>> SimpleClauseAltParser;

    /// <summary>
    /// Parser yielding an F# list of numToken; an empty list is a valid result value for this type.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Microsoft.FSharp.Collections.FSharpList<Mirilix.XFA.PictureClause.AST.numToken>>> NumTokensParser;

    /// <summary>
    /// Same signature as NumTokensParser.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Microsoft.FSharp.Collections.FSharpList<Mirilix.XFA.PictureClause.AST.numToken>>> NumTokensRepeatParser;

    /// <summary>
    /// Maps a commonToken to a numToken. It has the same type as NumTokenConverterAlt and
    /// NumTokenConverterMany, but the three are separate values, so they need not map a token the
    /// same way.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<Mirilix.XFA.PictureClause.AST.commonToken, Mirilix.XFA.PictureClause.AST.numToken> NumTokenConverter;

    /// <summary>
    /// Parser yielding a simplePictureClause, in the same type family as the other simple clause
    /// parsers.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.simplePictureClause>> SimpleClauseOptionalParser;

    /// <summary>
    /// Parser yielding an F# list of dateToken.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Microsoft.FSharp.Collections.FSharpList<Mirilix.XFA.PictureClause.AST.dateToken>>> DateTokensParser;

    /// <summary>
    /// Same signature as DateTokensParser.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Microsoft.FSharp.Collections.FSharpList<Mirilix.XFA.PictureClause.AST.dateToken>>> DateTokensRepeatParser;

    /// <summary>
    /// Maps a commonToken to a dateToken, so common tokens can be reused inside date token lists.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<Mirilix.XFA.PictureClause.AST.commonToken, Mirilix.XFA.PictureClause.AST.dateToken> DateTokenConverter;

    /// <summary>
    /// Parser yielding a simplePictureClause, in the same type family as the other simple clause
    /// parsers.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.simplePictureClause>> SimpleClauseSeqParser;

    /// <summary>
    /// Parser yielding an F# list of timeToken.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Microsoft.FSharp.Collections.FSharpList<Mirilix.XFA.PictureClause.AST.timeToken>>> TimeTokensParser;

    /// <summary>
    /// Same signature as TimeTokensParser.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Microsoft.FSharp.Collections.FSharpList<Mirilix.XFA.PictureClause.AST.timeToken>>> TimeTokensRepeatParser;

    /// <summary>
    /// Maps a commonToken to a timeToken, so common tokens can be reused inside time token lists.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<Mirilix.XFA.PictureClause.AST.commonToken, Mirilix.XFA.PictureClause.AST.timeToken> TimeTokenConverter;

    /// <summary>
    /// Parser yielding a simplePictureClause, in the same type family as the other simple clause
    /// parsers.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.simplePictureClause>> SimpleClauseSeqTwoParser;

    /// <summary>
    /// Parser yielding an F# list of numToken, with the same signature as NumTokensParser.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Microsoft.FSharp.Collections.FSharpList<Mirilix.XFA.PictureClause.AST.numToken>>> NumTokensAltParser;

    /// <summary>
    /// Same signature as NumTokensAltParser.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Microsoft.FSharp.Collections.FSharpList<Mirilix.XFA.PictureClause.AST.numToken>>> NumTokensAltRepeatParser;

    /// <summary>
    /// A commonToken-to-numToken function, kept as its own value apart from NumTokenConverter.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<Mirilix.XFA.PictureClause.AST.commonToken, Mirilix.XFA.PictureClause.AST.numToken> NumTokenConverterAlt;

    /// <summary>
    /// Parser yielding a simplePictureClause, in the same type family as the other simple clause
    /// parsers.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.simplePictureClause>> SimpleClauseThreeParser;

    /// <summary>
    /// Parser yielding an F# list of numToken, a third parser with this signature next to the plain
    /// and Alt variants.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Microsoft.FSharp.Collections.FSharpList<Mirilix.XFA.PictureClause.AST.numToken>>> NumTokensManyParser;

    /// <summary>
    /// Same signature as NumTokensManyParser.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Microsoft.FSharp.Collections.FSharpList<Mirilix.XFA.PictureClause.AST.numToken>>> NumTokensManyAltParser;

    /// <summary>
    /// A third commonToken-to-numToken function, kept as its own value apart from the two above.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<Mirilix.XFA.PictureClause.AST.commonToken, Mirilix.XFA.PictureClause.AST.numToken> NumTokenConverterMany;

    /// <summary>
    /// Parser yielding a simplePictureClause, in the same type family as the other simple clause
    /// parsers.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.simplePictureClause>> SimpleClauseFourParser;

    /// <summary>
    /// Parser yielding a simplePictureClause, in the same type family as the other simple clause
    /// parsers.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.simplePictureClause>> SimpleClauseFiveParser;

    /// <summary>
    /// Parser yielding a simplePictureClause, in the same type family as the other simple clause
    /// parsers.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.simplePictureClause>> SimpleClauseSixParser;

    /// <summary>
    /// Parser yielding one simpleCompoundPictureClausePart, a different result type from the simple
    /// clause parsers, so it cannot be mixed with them in a &lt;|&gt; without mapping one side.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.simpleCompoundPictureClausePart>> SimpleCompoundPartParser;

    /// <summary>
    /// Same result type as SimpleCompoundPartParser.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.simpleCompoundPictureClausePart>> SimpleCompoundPartAltParser;

    /// <summary>
    /// Parser yielding an F# list of simpleCompoundPictureClause, whole compound clauses rather
    /// than parts.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Microsoft.FSharp.Collections.FSharpList<Mirilix.XFA.PictureClause.AST.simpleCompoundPictureClause>>> SimpleCompoundListParser;

    /// <summary>
    /// Parser yielding a single simpleCompoundPictureClause.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.simpleCompoundPictureClause>> SimpleCompoundParser;

    /// <summary>
    /// Parser yielding a localeSpecificPictureClause.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.localeSpecificPictureClause>> LocaleSpecificClauseParser;

    /// <summary>
    /// Same result type as LocaleSpecificClauseParser.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.localeSpecificPictureClause>> LocaleSpecificClauseAltParser;

    /// <summary>
    /// Parser yielding one char. An F# char is a UTF-16 code unit, so a character outside the Basic
    /// Multilingual Plane arrives as two separate results.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<char>> CharParser;

    /// <summary>
    /// Parser yielding an F# list of simpleLocaleSpecificCompoundPictureClause.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Microsoft.FSharp.Collections.FSharpList<Mirilix.XFA.PictureClause.AST.simpleLocaleSpecificCompoundPictureClause>>> LocaleCompoundListParser;

    /// <summary>
    /// Parser yielding a single simpleLocaleSpecificCompoundPictureClause.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.simpleLocaleSpecificCompoundPictureClause>> LocaleCompoundParser;

    /// <summary>
    /// Parser yielding a simplePictureClause, in the same type family as the other simple clause
    /// parsers.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.simplePictureClause>> SimpleClauseSevenParser;

    /// <summary>
    /// Parser yielding a simplePictureClause, in the same type family as the other simple clause
    /// parsers.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.simplePictureClause>> SimpleClauseEightParser;

    /// <summary>
    /// Parser yielding a simplePictureClause, in the same type family as the other simple clause
    /// parsers.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.simplePictureClause>> SimpleClauseNineParser;

    /// <summary>
    /// Parser yielding a simplePictureClause, in the same type family as the other simple clause
    /// parsers.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.simplePictureClause>> SimpleClauseTenParser;

    /// <summary>
    /// Same signature as SimpleCompoundListParser.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Microsoft.FSharp.Collections.FSharpList<Mirilix.XFA.PictureClause.AST.simpleCompoundPictureClause>>> SimpleCompoundListAltParser;

    /// <summary>
    /// Same result type as SimpleCompoundParser.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.simpleCompoundPictureClause>> SimpleCompoundAltParser;

    /// <summary>
    /// Parser yielding an F# list of simpleAlternatePictureClause.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Microsoft.FSharp.Collections.FSharpList<Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause>>> AlternateListParser;

    /// <summary>
    /// Parser yielding a single simpleAlternatePictureClause.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.simpleAlternatePictureClause>> AlternateClauseParser;

    /// <summary>
    /// Parser yielding the top-level pictureClause. FParsec reports success even when input is left
    /// over, unless the parser itself requires end of input, so a caller that needs the whole
    /// string consumed must check for that.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.pictureClause>> PictureClauseParser;

    /// <summary>
    /// Same top-level result type as PictureClauseParser; with &lt;|&gt;, this and its siblings
    /// combine only under FParsec's no-input-consumed rule.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.pictureClause>> PictureClauseOrParser;

    /// <summary>
    /// Parser yielding a pictureClause.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.pictureClause>> PictureClauseListParser;

    /// <summary>
    /// Parser yielding a pictureClause.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.pictureClause>> PictureClauseSeqParser;

    /// <summary>
    /// Parser yielding a pictureClause.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.pictureClause>> PictureClauseFirstParser;

    /// <summary>
    /// Parser yielding a pictureClause.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.pictureClause>> PictureClauseRepeatParser;

    /// <summary>
    /// Parser yielding a pictureClause.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.pictureClause>> PictureClauseFullParser;

    /// <summary>
    /// Parser yielding a pictureClause.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.pictureClause>> PictureClauseWrapParser;

    /// <summary>
    /// Parser yielding a pictureClause.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.pictureClause>> PictureClauseTailParser;

    /// <summary>
    /// Parser yielding a pictureClause, the last of the parsers with the top-level result type.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<FParsec.CharStream<Microsoft.FSharp.Core.Unit>, FParsec.Reply<Mirilix.XFA.PictureClause.AST.pictureClause>> PictureClauseEndParser;

    /// <summary>
    /// The only field that is not readonly. As a static int it starts at 0, every caller on every
    /// thread shares it, and in C#'s default unchecked context incrementing it past int.MaxValue
    /// wraps to int.MinValue.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static int ParseCounter;
}
