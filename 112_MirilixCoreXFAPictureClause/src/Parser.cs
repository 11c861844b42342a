/*
 * Builds FParsec parsers that read picture-clause pattern strings into the types from the AST
 * namespace. Per-category tables of (pattern, token) pairs and literal lists are turned by
 * parserFold into ordered choices of exact string matches, and commonTokenParsers adds the
 * comment, global-token and literal alternatives that every category shares. These token parsers
 * are repeated with many or many1, and the resulting lists are wrapped step by step into
 * simplePictureClause, compound, locale-specific, alternate and finally pictureClause values. The
 * nested sealed classes are function objects handed to the combinators: some build a token parser
 * from a pattern and a token, some wrap a value in one AST union case, and the Forward ones read a
 * parser property at parse time. Most grammar values are static properties that return members of
 * StartupCode.Core.XFA.PictureClause.Parser, so the grammar values themselves live in that type.
 */
using System;
using System.Diagnostics;
using System.Linq;
using AST;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using FParsec;
using static FParsec.Primitives;
using static FParsec.CharParsers;
using Microsoft.FSharp.Core.CompilerServices;

namespace Mirilix.Core.XFA.PictureClause
{
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
  public static partial class Parser
  {
    /// <summary>
    /// Table of pattern strings paired with commonToken values, in the (pattern, token) shape that
    /// parserFold and the builder classes below take. When such a table is folded, the first pair
    /// whose pattern matches wins, so the order of its entries decides between patterns that share
    /// a prefix.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpList<Tuple<string, commonToken>> globalTokens
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.globalTokens;
      }
    }

    /// <summary>
    /// Date table of (pattern, dateToken) pairs, the same shape as globalTokens. If it is fed
    /// through one of the exact-match builders here, each pattern is compared by pstring, which is
    /// case-sensitive and matches only the whole pattern.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpList<Tuple<string, dateToken>> DateTokens
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.DateTokens;
      }
    }

    /// <summary>
    /// Time table of (pattern, timeToken) pairs; the entry order matters in the same way as for the
    /// other tables once they are folded into a choice.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpList<Tuple<string, timeToken>> TimeTokens
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.TimeTokens;
      }
    }

    /// <summary>
    /// Numeric table of (pattern, numToken) pairs. The null and zero categories also produce
    /// numToken values, so a numToken alone does not show which of those three categories it came
    /// from.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpList<Tuple<string, numToken>> NumTokens
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.NumTokens;
      }
    }

    /// <summary>
    /// Text table of (pattern, textToken) pairs, in the shape that simplePictureClauseParserBuilder
    /// and parseCompoundPart take as their token map.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpList<Tuple<string, textToken>> TextTokens
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.TextTokens;
      }
    }

    /// <summary>
    /// Literal strings of the shape commonTokenParsers takes as its literals argument; a string
    /// matched there comes back as a LITERAL commonToken through CommonLiteralToken.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpList<string> commonLiterals
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.commonLiterals;
      }
    }

    /// <summary>
    /// Date literal list, of the same shape as commonLiterals, suited to the pcLiterals argument of
    /// simplePictureClauseParserBuilder or the literals argument of parseCompoundPart.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpList<string> DateLiterals
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.DateLiterals;
      }
    }

    /// <summary>
    /// Time literal list; because it passes through commonTokenParsers, any match is still a
    /// commonToken until a time converter such as TimeCommonToken lifts it.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpList<string> TimeLiterals
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.TimeLiterals;
      }
    }

    /// <summary>
    /// Text literal list; once lifted, a match becomes a TEXT_COMMON_TOKEN that wraps a LITERAL
    /// commonToken.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpList<string> TextLiterals
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.TextLiterals;
      }
    }

    /// <summary>
    /// Numeric literal list; a match is lifted into a NUM_COMMON_TOKEN, the same wrapper the null
    /// and zero converters produce.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpList<string> NumLiterals
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.NumLiterals;
      }
    }

    /// <summary>
    /// Turns a non-empty list of (key, value) pairs into one parser. Each pair is given to
    /// parserBuilder, and the parsers are joined with FParsec's &lt;|&gt; in list order, so the
    /// earliest pair that matches wins. For example, with the pairs ("AB", t1) then ("A", t2) and
    /// an exact-match builder, input "AB" yields t1; with the pairs swapped it yields t2 and leaves
    /// "B" unread. An empty list throws instead of returning a parser.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new int[]{1, 1})]
    public static FSharpFunc<CharStream<d>, Reply<c>> parserFold<a, b, c, d>(FSharpFunc<a, FSharpFunc<b, FSharpFunc<CharStream<d>, Reply<c>>>> parserBuilder, FSharpList<Tuple<a, b>> _arg1)
    {
      // For an F# list, a null TailOrNull means the empty list, so only a list that has a head
      // gets past this check.
      if (_arg1.TailOrNull != null)
      {
        FSharpList<Tuple<a, b>> list = _arg1;
        // The tail is kept to feed the fold. The head is built on its own below, so it becomes the
        // first alternative instead of being joined to some empty starting parser.
        FSharpList<Tuple<a, b>> @as = list.TailOrNull;
        b p = list.HeadOrDefault.Item2;
        a x = list.HeadOrDefault.Item1;
        // When the tail is itself empty, the list has exactly one pair, and the single built
        // parser is returned with no extra <|> around it.
        if (list.TailOrNull.TailOrNull == null)
          return FSharpFunc<a, b>.InvokeFast<FSharpFunc<CharStream<d>, Reply<c>>>(parserBuilder, x, p);
        // Starts from the head's parser and, for each remaining pair in order, lets ParserFoldStep
        // add that pair's parser as the next alternative; the pairs p1, p2, p3 become (p1 <|> p2)
        // <|> p3.
        return ListModule.Fold<Tuple<a, b>, FSharpFunc<CharStream<d>, Reply<c>>>(new Parser.ParserFoldStep<a, b, c, d>(parserBuilder), FSharpFunc<a, b>.InvokeFast<FSharpFunc<CharStream<d>, Reply<c>>>(parserBuilder, x, p), @as);
      }
      // Reached only for an empty list. The exception is raised while the combined parser is being
      // built, before any input is read.
      throw new Exception("Invalid Argument");
    }

    /// <summary>
    /// Parser yielding a commonToken. commonTokenParsers tries it after a comment and before the
    /// literals, so a string that is both a global pattern and a literal is read as the global
    /// token.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<commonToken>> chooseGlobal
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.chooseGlobal;
      }
    }

    /// <summary>
    /// Builds the alternatives that any category accepts besides its own tokens: first a comment
    /// wrapped as COMMENT, then chooseGlobal, then a parser that literalFold builds from the given
    /// literals with CommonLiteralToken as the string-to-token function. FParsec's &lt;|&gt; tries
    /// a later alternative only when the earlier ones fail without consuming input, so this order
    /// also decides overlaps between comments, global tokens and literals.
    /// </summary>
    public static FSharpFunc<CharStream<Unit>, Reply<commonToken>> commonTokenParsers(FSharpList<string> literals)
    {
      return op_LessBarGreater<commonToken, Unit>(op_LessBarGreater<commonToken, Unit>(op_BarGreaterGreater<string, Unit, commonToken>(Parser.CommonCommentParser.Instance, Parser.CommonCommentToken.Instance), chooseGlobal), literalFold<commonToken, Unit>(Parser.CommonLiteralToken.Instance, literals));
    }

    /// <summary>
    /// Generic parser for one simple picture clause. It reads one or more items, each either a
    /// token from pcTokensMap matched exactly through SimpleTokenParserBuilder or a common token
    /// converted by common_token, then passes the whole list to pc to build the result. many1 turns
    /// empty input, or input whose first item neither alternative reads, into a parse error instead
    /// of an empty clause. Category tokens are tried first, so a pattern present both in
    /// pcTokensMap and among the common tokens is returned as the category token.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new int[]{1, 1, 1, 1})]
    public static FSharpFunc<CharStream<Unit>, Reply<b>> simplePictureClauseParserBuilder<a, b>(FSharpList<Tuple<string, a>> pcTokensMap, FSharpList<string> pcLiterals, FSharpFunc<commonToken, a> common_token, FSharpFunc<FSharpList<a>, b> pc)
    {
      // parserFold builds a new choice chain on each call of this method, and an empty pcTokensMap
      // makes it throw here, while the parser is being built.
      return op_BarGreaterGreater<FSharpList<a>, Unit, b>(many1<a, Unit>(op_LessBarGreater<a, Unit>(parserFold<string, a, a, Unit>(Parser.SimpleTokenParserBuilder<a>.Instance, pcTokensMap), op_BarGreaterGreater<commonToken, Unit, a>(commonTokenParsers(pcLiterals), common_token))), pc);
    }

    /// <summary>
    /// Parser for a date-only simple clause. Its type is what simplePictureClauseParserBuilder
    /// returns when pc wraps a dateToken list, as DatePictureClauseCase does, and common_token
    /// lifts common tokens, as DateCommonToken does.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<simplePictureClause>> chooseDate
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.chooseDate;
      }
    }

    /// <summary>
    /// Time counterpart of chooseDate; TimePictureClauseCase and TimeCommonToken have the shapes
    /// needed for the pc and common_token arguments.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<simplePictureClause>> chooseTime
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.chooseTime;
      }
    }

    /// <summary>
    /// Numeric counterpart; NumericPictureClauseCase wraps a numToken list and NumCommonToken lifts
    /// a commonToken into NUM_COMMON_TOKEN.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<simplePictureClause>> chooseNum
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.chooseNum;
      }
    }

    /// <summary>
    /// Text counterpart; TextPictureClauseCase builds the TextPictureClause case from a textToken
    /// list and TextCommonToken lifts commonToken values.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<simplePictureClause>> chooseText
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.chooseText;
      }
    }

    /// <summary>
    /// Null counterpart. It shares the numToken type with the numeric category, since
    /// NullCommonToken also produces NUM_COMMON_TOKEN, and differs only in the NullPictureClause
    /// case that NullPictureClauseCase builds.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<simplePictureClause>> chooseNull
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.chooseNull;
      }
    }

    /// <summary>
    /// Zero counterpart, again over numToken; ZeroPictureClauseCase gives the ZeroPictureClause
    /// case, which tells it apart from numeric and null clauses.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<simplePictureClause>> chooseZero
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.chooseZero;
      }
    }

    /// <summary>
    /// Public entry for a simple picture clause. SimplePictureClauseForward reads
    /// simplePictureClauseImpl on every call rather than once, so a parser that holds the forwarder
    /// uses whatever that property returns at parse time.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<simplePictureClause>> simplePictureClause
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.simplePictureClause;
      }
    }

    /// <summary>
    /// Value behind SimplePictureClauseForward; changing what it returns changes every parser that
    /// reaches this rule through that forwarder.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<simplePictureClause>> simplePictureClauseImpl
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.simplePictureClauseImpl;
      }
    }

    /// <summary>
    /// Pairs of pattern and predefinedPictureClause, in the shape taken by
    /// PredefinedPictureClauseParserBuilder and LocalePredefinedPictureClauseParserBuilder; both
    /// match the pattern exactly and return the paired value unchanged.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpList<Tuple<string, predefinedPictureClause>> PredefinedPictureClauseTokens
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.PredefinedPictureClauseTokens;
      }
    }

    /// <summary>
    /// Parser returning a predefinedPictureClause. The classes that accept its result are
    /// PictureClausePredefinedCase, the four category PredefinedCase classes,
    /// AlternatePredefinedPictureClauseCase and, paired with a locale string,
    /// LocaleSpecificPredefinedPictureClauseCase.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<predefinedPictureClause>> predefinedPictureClause
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.predefinedPictureClause;
      }
    }

    /// <summary>
    /// Literal strings of the shape that commonTokenParsers and parseCompoundPart take; in compound
    /// lists a matched literal string becomes a SimpleCompoundPictureClauseLiteral item through
    /// CompoundLiteralCase or AlternateCompoundLiteralCase.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpList<string> CompoundPictureClauseLiterals
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.CompoundPictureClauseLiterals;
      }
    }

    /// <summary>
    /// Pairs of a category string and that category's simple-clause parser. Their types match the
    /// arguments of LocaleSpecificCategoryParserBuilder, so parserFold can join this list with that
    /// builder into one parser of (string, simplePictureClause), with the list order deciding which
    /// category is tried first.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpList<Tuple<string, FSharpFunc<CharStream<Unit>, Reply<simplePictureClause>>>> PictureClauseCategories
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.PictureClauseCategories;
      }
    }

    /// <summary>
    /// Like simplePictureClauseParserBuilder but with many instead of many1 and no final mapping:
    /// it returns the raw token list, which may be empty. Reading stops at the first position where
    /// both alternatives fail without consuming input. For example, with tokens [("A", x)], and no
    /// common parser matching "B", input "AAB" gives [x; x] and leaves "B" for the next parser. An
    /// alternative that fails after consuming input fails the whole run.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new int[]{1, 1, 1})]
    public static FSharpFunc<CharStream<Unit>, Reply<FSharpList<a>>> parseCompoundPart<a>(FSharpList<Tuple<string, a>> tokens, FSharpList<string> literals, FSharpFunc<commonToken, a> commonTokens)
    {
      return many<a, Unit>(op_LessBarGreater<a, Unit>(parserFold<string, a, a, Unit>(Parser.CompoundPartTokenParserBuilder<a>.Instance, tokens), op_BarGreaterGreater<commonToken, Unit, a>(commonTokenParsers(literals), commonTokens)));
    }

    /// <summary>
    /// Parser for one run of text tokens inside a compound clause; TextPartTokenParserBuilder and
    /// TextPartCommonToken have the shapes parseCompoundPart needs for such a textToken run.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<FSharpList<textToken>>> textPart
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.textPart;
      }
    }

    /// <summary>
    /// Value behind textPart. Being a separate member, it can change what the text-part rule parses
    /// without changing the public property's type.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<FSharpList<textToken>>> textPartImpl
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.textPartImpl;
      }
    }

    /// <summary>
    /// Lifts a commonToken into a textToken with the TEXT_COMMON_TOKEN case, the same mapping as
    /// TextCommonToken, so comments and literals keep their original token inside the wrapper.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static FSharpFunc<commonToken, textToken> toTextToken
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.toTextToken;
      }
    }

    /// <summary>
    /// Parser for a text compound clause, giving a TextPictureClause. ConcatTextTokens can flatten
    /// several textToken runs into one list, and CompoundTextPictureClauseCase wraps it in the same
    /// case a simple text clause gets.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<simplePictureClause>> parseCompoundText
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.parseCompoundText;
      }
    }

    /// <summary>
    /// Parser for one run of numeric tokens in a compound clause; NumPartTokenParserBuilder and
    /// NumPartCommonToken give the exact-match and common-token alternatives for numToken.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<FSharpList<numToken>>> numPart
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.numPart;
      }
    }

    /// <summary>
    /// Value behind numPart, of the same type.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<FSharpList<numToken>>> numPartImpl
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.numPartImpl;
      }
    }

    /// <summary>
    /// Lifts a commonToken into NUM_COMMON_TOKEN; the null and zero converters below produce the
    /// same case.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static FSharpFunc<commonToken, numToken> toNumToken
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.toNumToken;
      }
    }

    /// <summary>
    /// Parser for a numeric compound clause, giving a NumericPictureClause; ConcatNumTokens
    /// flattens runs and CompoundNumericPictureClauseCase wraps the result.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<simplePictureClause>> parseCompoundNumber
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.parseCompoundNumber;
      }
    }

    /// <summary>
    /// Parser for one run of date tokens in a compound clause; its items are dateToken values, with
    /// common items wrapped as DATE_COMMON_TOKEN.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<FSharpList<dateToken>>> datePart
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.datePart;
      }
    }

    /// <summary>
    /// Value behind datePart, of the same type.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<FSharpList<dateToken>>> datePartImpl
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.datePartImpl;
      }
    }

    /// <summary>
    /// Lifts a commonToken into DATE_COMMON_TOKEN, the same mapping as DateCommonToken and
    /// DatePartCommonToken.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static FSharpFunc<commonToken, dateToken> toDateToken
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.toDateToken;
      }
    }

    /// <summary>
    /// Parser for a date compound clause, giving a DatePictureClause; ConcatDateTokens and
    /// CompoundDatePictureClauseCase have the matching flatten and wrap shapes.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<simplePictureClause>> parseCompoundDate
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.parseCompoundDate;
      }
    }

    /// <summary>
    /// Parser for one run of time tokens in a compound clause; common items are wrapped as
    /// TIME_COMMON_TOKEN.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<FSharpList<timeToken>>> timePart
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.timePart;
      }
    }

    /// <summary>
    /// Value behind timePart, of the same type.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<FSharpList<timeToken>>> timePartImpl
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.timePartImpl;
      }
    }

    /// <summary>
    /// Lifts a commonToken into TIME_COMMON_TOKEN, as TimeCommonToken does.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static FSharpFunc<commonToken, timeToken> toTimeToken
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.toTimeToken;
      }
    }

    /// <summary>
    /// Parser for a time compound clause, giving a TimePictureClause built from flattened timeToken
    /// runs.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<simplePictureClause>> parseCompoundTime
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.parseCompoundTime;
      }
    }

    /// <summary>
    /// Parser for one run of null-category tokens. The list holds numToken values, so a run from
    /// this rule and one from numPart differ only in which tokens could match, not in their type.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<FSharpList<numToken>>> nullPart
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.nullPart;
      }
    }

    /// <summary>
    /// Value behind nullPart, of the same type.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<FSharpList<numToken>>> nullPartImpl
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.nullPartImpl;
      }
    }

    /// <summary>
    /// Lifts a commonToken into NUM_COMMON_TOKEN for the null category; the numeric and zero
    /// converters give the same result.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static FSharpFunc<commonToken, numToken> toNullNumToken
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.toNullNumToken;
      }
    }

    /// <summary>
    /// Parser for a null compound clause; the NullPictureClause case, not the token type, is what
    /// marks the result as null-category.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<simplePictureClause>> parseCompoundNull
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.parseCompoundNull;
      }
    }

    /// <summary>
    /// Parser for one run of zero-category tokens, again as numToken values.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<FSharpList<numToken>>> zeroPart
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.zeroPart;
      }
    }

    /// <summary>
    /// Value behind zeroPart, of the same type.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<FSharpList<numToken>>> zeroPartImpl
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.zeroPartImpl;
      }
    }

    /// <summary>
    /// Lifts a commonToken into NUM_COMMON_TOKEN for the zero category.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static FSharpFunc<commonToken, numToken> toZeroNumToken
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.toZeroNumToken;
      }
    }

    /// <summary>
    /// Parser for a zero compound clause, giving the ZeroPictureClause case around the flattened
    /// numToken list.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<simplePictureClause>> parseCompoundZero
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.parseCompoundZero;
      }
    }

    /// <summary>
    /// Parser for a compound clause whose parts all belong to one category. The result is a plain
    /// simplePictureClause, and at top level PictureClauseSingleTypeCompoundCase stores it in the
    /// same SimplePictureClause case that a simple clause gets, so the two syntaxes share one
    /// representation.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<simplePictureClause>> parseSingleTypeCompoundPictureClause
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.parseSingleTypeCompoundPictureClause;
      }
    }

    /// <summary>
    /// Value that SingleTypeCompoundPictureClauseForward reads on every call.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<simplePictureClause>> singleTypeCompoundPictureClauseImpl
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.singleTypeCompoundPictureClauseImpl;
      }
    }

    /// <summary>
    /// Parser for one date part of a multi-type compound clause. DateCompoundPictureClauseCase
    /// wraps the dateToken list as a DateCompoundPictureClause part, and
    /// DateSimpleCompoundPictureClauseCase lifts such a part into a list item.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<simpleCompoundPictureClausePart>> chooseCompoundDate
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.chooseCompoundDate;
      }
    }

    /// <summary>
    /// Time counterpart of chooseCompoundDate, built on TimeCompoundPictureClauseCase and
    /// TimeSimpleCompoundPictureClauseCase.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<simpleCompoundPictureClausePart>> chooseCompoundTime
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.chooseCompoundTime;
      }
    }

    /// <summary>
    /// Parser for a compound clause that mixes categories, giving a list of items. The item cases
    /// available here are a date or time part, a comment and a literal, and
    /// PictureClauseCompoundCase wraps the whole list as a CompoundPictureClause.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<FSharpList<simpleCompoundPictureClause>>> parseMultiTypeCompoundPictureClause
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.parseMultiTypeCompoundPictureClause;
      }
    }

    /// <summary>
    /// Parser for a single item of that list, reached at parse time through
    /// SimpleCompoundPictureClauseForward.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<simpleCompoundPictureClause>> simpleCompoundPictureClauseImpl
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.simpleCompoundPictureClauseImpl;
      }
    }

    /// <summary>
    /// Parser for a clause tied to a locale string. The two result shapes are a predefined clause
    /// with its locale, built by LocaleSpecificPredefinedPictureClauseCase, and a locale with a
    /// category clause, built by LocaleSpecificSimplePictureClauseCase.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<localeSpecificPictureClause>> localeSpecificPictureClause
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.localeSpecificPictureClause;
      }
    }

    /// <summary>
    /// Value that LocaleSpecificPictureClauseForward reads on every call.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<localeSpecificPictureClause>> localeSpecificPictureClauseImpl
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.localeSpecificPictureClauseImpl;
      }
    }

    /// <summary>
    /// Single-character parser; LocaleDelimiterForward reads this property at parse time and
    /// returns its reply unchanged.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<char>> localeDelimiter
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.localeDelimiter;
      }
    }

    /// <summary>
    /// Parser for a list of locale-specific items, each a locale-specific clause, a comment or a
    /// literal; PictureClauseLocaleSpecificCompoundCase wraps the list.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<FSharpList<simpleLocaleSpecificCompoundPictureClause>>> localeSpecificCompoundPictureClause
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.localeSpecificCompoundPictureClause;
      }
    }

    /// <summary>
    /// Parser for one item of that list, reached through
    /// SimpleLocaleSpecificCompoundPictureClauseForward.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<simpleLocaleSpecificCompoundPictureClause>> simpleLocaleSpecificCompoundPictureClauseImpl
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.simpleLocaleSpecificCompoundPictureClauseImpl;
      }
    }

    /// <summary>
    /// Simple-clause parser used inside alternate clauses; its result is wrapped as
    /// SimpleAlternatePictureClause by AlternateSimplePictureClauseCase.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<simplePictureClause>> simpleAlternatePictureClause
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.simpleAlternatePictureClause;
      }
    }

    /// <summary>
    /// Value that SimpleAlternatePictureClauseForward reads on every call.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<simplePictureClause>> simpleAlternatePictureClauseImpl
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.simpleAlternatePictureClauseImpl;
      }
    }

    /// <summary>
    /// Single-type compound parser used inside alternate clauses, with the same result type as
    /// parseSingleTypeCompoundPictureClause.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<simplePictureClause>> parseSingleTypeAlternateCompoundPictureClause
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.parseSingleTypeAlternateCompoundPictureClause;
      }
    }

    /// <summary>
    /// Value that SingleTypeAlternateCompoundPictureClauseForward reads on every call.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<simplePictureClause>> singleTypeAlternateCompoundPictureClauseImpl
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.singleTypeAlternateCompoundPictureClauseImpl;
      }
    }

    /// <summary>
    /// Multi-type compound parser used inside alternate clauses; its item cases mirror the plain
    /// compound ones, built by the Alternate... classes.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<FSharpList<simpleCompoundPictureClause>>> parseMultiTypeAlternateCompoundPictureClause
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.parseMultiTypeAlternateCompoundPictureClause;
      }
    }

    /// <summary>
    /// Value that AlternateSimpleCompoundPictureClauseForward reads on every call.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<simpleCompoundPictureClause>> simpleAlternateCompoundPictureClauseImpl
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.simpleAlternateCompoundPictureClauseImpl;
      }
    }

    /// <summary>
    /// Parser for a list of alternatives. Each item is a simple, single-type compound, multi-type
    /// compound, locale-specific or predefined clause, one wrapper class per kind, and
    /// PictureClauseAlternateCase turns the list into an AlternatePictureClause.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<FSharpList<simpleAlternatePictureClause>>> alternatePictureClause
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.alternatePictureClause;
      }
    }

    /// <summary>
    /// Value that AlternatePictureClauseItemForward reads on every call, giving one list item.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<simpleAlternatePictureClause>> alternatePictureClauseItemImpl
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.alternatePictureClauseItemImpl;
      }
    }

    /// <summary>
    /// Top-level parser. Its result is one of five pictureClause cases: predefined, simple (used
    /// for both simple and single-type compound clauses), compound, locale-specific compound or
    /// alternate.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<pictureClause>> pictureClause
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.pictureClause;
      }
    }

    /// <summary>
    /// Value that PictureClauseForward reads on every call.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<pictureClause>> pictureClauseImpl
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.pictureClauseImpl;
      }
    }

    /// <summary>
    /// Top-level parser for a text-category picture clause, with the same five result cases, built
    /// by its own TextPictureClause...Case classes.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<pictureClause>> textPictureClause
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.textPictureClause;
      }
    }

    /// <summary>
    /// Value that TextPictureClauseForward reads on every call.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<pictureClause>> textPictureClauseImpl
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.textPictureClauseImpl;
      }
    }

    /// <summary>
    /// Top-level parser for a numeric picture clause, with the same five result cases through the
    /// NumPictureClause...Case classes.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<pictureClause>> numPictureClause
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.numPictureClause;
      }
    }

    /// <summary>
    /// Value that NumPictureClauseForward reads on every call.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<pictureClause>> numPictureClauseImpl
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.numPictureClauseImpl;
      }
    }

    /// <summary>
    /// Top-level parser for a date picture clause; the DatePictureClause...Case classes build the
    /// same five cases.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<pictureClause>> datePictureClause
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.datePictureClause;
      }
    }

    /// <summary>
    /// Value that DatePictureClauseForward reads on every call.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<pictureClause>> datePictureClauseImpl
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.datePictureClauseImpl;
      }
    }

    /// <summary>
    /// Top-level parser for a time picture clause; the TimePictureClause...Case classes build the
    /// same five cases.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<pictureClause>> timePictureClause
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.timePictureClause;
      }
    }

    /// <summary>
    /// Value that TimePictureClauseForward reads on every call.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<pictureClause>> timePictureClauseImpl
    {
      get
      {
        return StartupCode.Core.XFA.PictureClause.Parser.timePictureClauseImpl;
      }
    }

    [Serializable]
    internal sealed partial class CharParserClosure<a> : FSharpFunc<CharStream<a>, Reply<char>>
    {
      /// <summary>
      /// The char parser this closure wraps; the attribute only hides the field from the debugger's
      /// variable view and has no effect on parsing.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<CharStream<a>, Reply<char>> clo1;

      [DebuggerNonUserCode]
      internal CharParserClosure(FSharpFunc<CharStream<a>, Reply<char>> clo1)
      {
        this.clo1 = clo1;
      }
    }

    /// <summary>
    /// Step function for the fold in parserFold: given the parser built so far and the next (key,
    /// value) pair, it returns a parser that tries the old one first and the new pair's parser
    /// second.
    /// </summary>
    [Serializable]
    internal sealed class ParserFoldStep<a, b, c, d> : OptimizedClosures.FSharpFunc<FSharpFunc<CharStream<d>, Reply<c>>, Tuple<a, b>, FSharpFunc<CharStream<d>, Reply<c>>>
    {
      /// <summary>
      /// Builder applied to each pair; it is the parserBuilder given to parserFold, so the head and
      /// the remaining pairs are built the same way.
      /// </summary>
      public FSharpFunc<a, FSharpFunc<b, FSharpFunc<CharStream<d>, Reply<c>>>> parserBuilder;

      [DebuggerNonUserCode]
      internal ParserFoldStep(FSharpFunc<a, FSharpFunc<b, FSharpFunc<CharStream<d>, Reply<c>>>> parserBuilder)
      {
        this.parserBuilder = parserBuilder;
      }

      /// <summary>
      /// Keeps the fold order: state is on the left of &lt;|&gt;, so pairs that appear earlier in
      /// the list stay ahead of later ones.
      /// </summary>
      public override FSharpFunc<CharStream<d>, Reply<c>> Invoke(FSharpFunc<CharStream<d>, Reply<c>> state, Tuple<a, b> tupledArg)
      {
        a x = tupledArg.Item1;
        b p = tupledArg.Item2;
        // If state fails after consuming input, the new alternative is not tried; the exact-match
        // builders use attempt so that a partial match rewinds and the next pair still gets its
        // turn.
        return op_LessBarGreater<c, d>(state, FSharpFunc<a, b>.InvokeFast<FSharpFunc<CharStream<d>, Reply<c>>>(parserBuilder, x, p));
      }
    }

    [Serializable]
    internal sealed partial class LiteralFoldStep<a, b> : OptimizedClosures.FSharpFunc<FSharpFunc<CharStream<b>, Reply<a>>, string, FSharpFunc<CharStream<b>, Reply<a>>>
    {
      /// <summary>
      /// Function that turns a matched literal string into a token of type a; the base type is a
      /// fold step that takes the parser built so far and the next literal string.
      /// </summary>
      public FSharpFunc<string, a> token;

      [DebuggerNonUserCode]
      internal LiteralFoldStep(FSharpFunc<string, a> token)
      {
        this.token = token;
      }
    }

    /// <summary>
    /// Builds a parser for one (pattern, commonToken) pair that matches the pattern exactly and
    /// returns the paired token.
    /// </summary>
    [Serializable]
    internal sealed class GlobalTokenParserBuilder : OptimizedClosures.FSharpFunc<string, commonToken, FSharpFunc<CharStream<Unit>, Reply<commonToken>>>
    {
      [DebuggerNonUserCode]
      internal GlobalTokenParserBuilder()
      {
      }

      public override FSharpFunc<CharStream<Unit>, Reply<commonToken>> Invoke(string pattern, commonToken token)
      {
        // pstring matches the whole pattern case-sensitively; attempt rewinds the stream if it
        // fails part way, and >>% discards the matched text and returns the fixed token. For the
        // pattern "AB", input "AC" fails with the position back at "A", leaving the next
        // alternative free to try.
        return op_GreaterGreaterPercent<string, Unit, commonToken>(attempt<string, Unit>(pstring<Unit>(pattern)), token);
      }

      /// <summary>
      /// The class has no state, so one shared instance serves every use; most nested classes below
      /// follow the same single Instance pattern.
      /// </summary>
      internal static readonly Parser.GlobalTokenParserBuilder Instance = new Parser.GlobalTokenParserBuilder();
    }

    /// <summary>
    /// Function object that runs the comment parser on the stream; commonTokenParsers puts it first
    /// among the common alternatives.
    /// </summary>
    [Serializable]
    internal sealed class CommonCommentParser : FSharpFunc<CharStream<Unit>, Reply<string>>
    {
      [DebuggerNonUserCode]
      internal CommonCommentParser()
      {
      }

      public override Reply<string> Invoke(CharStream<Unit> stream)
      {
        return Parser.comment<Unit>(stream);
      }

      internal static readonly Parser.CommonCommentParser Instance = new Parser.CommonCommentParser();
    }

    /// <summary>
    /// Wraps the comment text from CommonCommentParser in the COMMENT case of commonToken.
    /// </summary>
    [Serializable]
    internal sealed class CommonCommentToken : FSharpFunc<string, commonToken>
    {
      [DebuggerNonUserCode]
      internal CommonCommentToken()
      {
      }

      public override commonToken Invoke(string Item)
      {
        return commonToken.NewCOMMENT(Item);
      }

      internal static readonly Parser.CommonCommentToken Instance = new Parser.CommonCommentToken();
    }

    /// <summary>
    /// Wraps a matched literal string in the LITERAL case of commonToken; commonTokenParsers gives
    /// it to literalFold as the string-to-token function.
    /// </summary>
    [Serializable]
    internal sealed class CommonLiteralToken : FSharpFunc<string, commonToken>
    {
      [DebuggerNonUserCode]
      internal CommonLiteralToken()
      {
      }

      public override commonToken Invoke(string Item)
      {
        return commonToken.NewLITERAL(Item);
      }

      internal static readonly Parser.CommonLiteralToken Instance = new Parser.CommonLiteralToken();
    }

    /// <summary>
    /// Exact-match builder used by simplePictureClauseParserBuilder. It is generic over the token
    /// type, and a static field in a generic class exists once per type argument, so each token
    /// type gets its own Instance.
    /// </summary>
    [Serializable]
    internal sealed class SimpleTokenParserBuilder<a> : OptimizedClosures.FSharpFunc<string, a, FSharpFunc<CharStream<Unit>, Reply<a>>>
    {
      [DebuggerNonUserCode]
      internal SimpleTokenParserBuilder()
      {
      }

      public override FSharpFunc<CharStream<Unit>, Reply<a>> Invoke(string pattern, a token)
      {
        return op_GreaterGreaterPercent<string, Unit, a>(attempt<string, Unit>(pstring<Unit>(pattern)), token);
      }

      internal static readonly Parser.SimpleTokenParserBuilder<a> Instance = new Parser.SimpleTokenParserBuilder<a>();
    }

    /// <summary>
    /// Lifts a commonToken into the DATE_COMMON_TOKEN case, so date token lists can hold comments,
    /// global tokens and literals next to date tokens.
    /// </summary>
    [Serializable]
    internal sealed class DateCommonToken : FSharpFunc<commonToken, dateToken>
    {
      [DebuggerNonUserCode]
      internal DateCommonToken()
      {
      }

      public override dateToken Invoke(commonToken Item)
      {
        return dateToken.NewDATE_COMMON_TOKEN(Item);
      }

      internal static readonly Parser.DateCommonToken Instance = new Parser.DateCommonToken();
    }

    /// <summary>
    /// Wraps a dateToken list in the DatePictureClause case of simplePictureClause, fitting the pc
    /// argument of simplePictureClauseParserBuilder.
    /// </summary>
    [Serializable]
    internal sealed class DatePictureClauseCase : FSharpFunc<FSharpList<dateToken>, simplePictureClause>
    {
      [DebuggerNonUserCode]
      internal DatePictureClauseCase()
      {
      }

      public override simplePictureClause Invoke(FSharpList<dateToken> Item)
      {
        return AST.simplePictureClause.NewDatePictureClause(Item);
      }

      internal static readonly Parser.DatePictureClauseCase Instance = new Parser.DatePictureClauseCase();
    }

    /// <summary>
    /// Lifts a commonToken into the TIME_COMMON_TOKEN case of timeToken.
    /// </summary>
    [Serializable]
    internal sealed class TimeCommonToken : FSharpFunc<commonToken, timeToken>
    {
      [DebuggerNonUserCode]
      internal TimeCommonToken()
      {
      }

      public override timeToken Invoke(commonToken Item)
      {
        return timeToken.NewTIME_COMMON_TOKEN(Item);
      }

      internal static readonly Parser.TimeCommonToken Instance = new Parser.TimeCommonToken();
    }

    /// <summary>
    /// Wraps a timeToken list in the TimePictureClause case.
    /// </summary>
    [Serializable]
    internal sealed class TimePictureClauseCase : FSharpFunc<FSharpList<timeToken>, simplePictureClause>
    {
      [DebuggerNonUserCode]
      internal TimePictureClauseCase()
      {
      }

      public override simplePictureClause Invoke(FSharpList<timeToken> Item)
      {
        return AST.simplePictureClause.NewTimePictureClause(Item);
      }

      internal static readonly Parser.TimePictureClauseCase Instance = new Parser.TimePictureClauseCase();
    }

    /// <summary>
    /// Lifts a commonToken into the NUM_COMMON_TOKEN case of numToken.
    /// </summary>
    [Serializable]
    internal sealed class NumCommonToken : FSharpFunc<commonToken, numToken>
    {
      [DebuggerNonUserCode]
      internal NumCommonToken()
      {
      }

      public override numToken Invoke(commonToken Item)
      {
        return numToken.NewNUM_COMMON_TOKEN(Item);
      }

      internal static readonly Parser.NumCommonToken Instance = new Parser.NumCommonToken();
    }

    /// <summary>
    /// Wraps a numToken list in the NumericPictureClause case.
    /// </summary>
    [Serializable]
    internal sealed class NumericPictureClauseCase : FSharpFunc<FSharpList<numToken>, simplePictureClause>
    {
      [DebuggerNonUserCode]
      internal NumericPictureClauseCase()
      {
      }

      public override simplePictureClause Invoke(FSharpList<numToken> Item)
      {
        return AST.simplePictureClause.NewNumericPictureClause(Item);
      }

      internal static readonly Parser.NumericPictureClauseCase Instance = new Parser.NumericPictureClauseCase();
    }

    /// <summary>
    /// Lifts a commonToken into the TEXT_COMMON_TOKEN case of textToken.
    /// </summary>
    [Serializable]
    internal sealed class TextCommonToken : FSharpFunc<commonToken, textToken>
    {
      [DebuggerNonUserCode]
      internal TextCommonToken()
      {
      }

      public override textToken Invoke(commonToken Item)
      {
        return textToken.NewTEXT_COMMON_TOKEN(Item);
      }

      internal static readonly Parser.TextCommonToken Instance = new Parser.TextCommonToken();
    }

    /// <summary>
    /// Wraps a textToken list in the TextPictureClause case.
    /// </summary>
    [Serializable]
    internal sealed class TextPictureClauseCase : FSharpFunc<FSharpList<textToken>, simplePictureClause>
    {
      [DebuggerNonUserCode]
      internal TextPictureClauseCase()
      {
      }

      public override simplePictureClause Invoke(FSharpList<textToken> Item)
      {
        return AST.simplePictureClause.NewTextPictureClause(Item);
      }

      internal static readonly Parser.TextPictureClauseCase Instance = new Parser.TextPictureClauseCase();
    }

    /// <summary>
    /// Null-category lifter; it produces the same NUM_COMMON_TOKEN case as NumCommonToken.
    /// </summary>
    [Serializable]
    internal sealed class NullCommonToken : FSharpFunc<commonToken, numToken>
    {
      [DebuggerNonUserCode]
      internal NullCommonToken()
      {
      }

      public override numToken Invoke(commonToken Item)
      {
        return numToken.NewNUM_COMMON_TOKEN(Item);
      }

      internal static readonly Parser.NullCommonToken Instance = new Parser.NullCommonToken();
    }

    /// <summary>
    /// Wraps a numToken list in the NullPictureClause case; this case is the only thing that
    /// separates a null clause from a numeric one holding the same tokens.
    /// </summary>
    [Serializable]
    internal sealed class NullPictureClauseCase : FSharpFunc<FSharpList<numToken>, simplePictureClause>
    {
      [DebuggerNonUserCode]
      internal NullPictureClauseCase()
      {
      }

      public override simplePictureClause Invoke(FSharpList<numToken> Item)
      {
        return AST.simplePictureClause.NewNullPictureClause(Item);
      }

      internal static readonly Parser.NullPictureClauseCase Instance = new Parser.NullPictureClauseCase();
    }

    /// <summary>
    /// Zero-category lifter, again producing NUM_COMMON_TOKEN.
    /// </summary>
    [Serializable]
    internal sealed class ZeroCommonToken : FSharpFunc<commonToken, numToken>
    {
      [DebuggerNonUserCode]
      internal ZeroCommonToken()
      {
      }

      public override numToken Invoke(commonToken Item)
      {
        return numToken.NewNUM_COMMON_TOKEN(Item);
      }

      internal static readonly Parser.ZeroCommonToken Instance = new Parser.ZeroCommonToken();
    }

    /// <summary>
    /// Wraps a numToken list in the ZeroPictureClause case.
    /// </summary>
    [Serializable]
    internal sealed class ZeroPictureClauseCase : FSharpFunc<FSharpList<numToken>, simplePictureClause>
    {
      [DebuggerNonUserCode]
      internal ZeroPictureClauseCase()
      {
      }

      public override simplePictureClause Invoke(FSharpList<numToken> Item)
      {
        return AST.simplePictureClause.NewZeroPictureClause(Item);
      }

      internal static readonly Parser.ZeroPictureClauseCase Instance = new Parser.ZeroPictureClauseCase();
    }

    /// <summary>
    /// Reads simplePictureClauseImpl on each call instead of capturing it once, so the value that
    /// property returns at parse time is the one used.
    /// </summary>
    [Serializable]
    internal sealed class SimplePictureClauseForward : FSharpFunc<CharStream<Unit>, Reply<simplePictureClause>>
    {
      [DebuggerNonUserCode]
      internal SimplePictureClauseForward()
      {
      }

      public override Reply<simplePictureClause> Invoke(CharStream<Unit> stream)
      {
        return Parser.simplePictureClauseImpl.Invoke(stream);
      }

      internal static readonly Parser.SimplePictureClauseForward Instance = new Parser.SimplePictureClauseForward();
    }

    /// <summary>
    /// Exact-match builder for (pattern, predefinedPictureClause) pairs, in the shape
    /// PredefinedPictureClauseTokens holds; the matched text is dropped and the paired value
    /// returned.
    /// </summary>
    [Serializable]
    internal sealed class PredefinedPictureClauseParserBuilder : OptimizedClosures.FSharpFunc<string, predefinedPictureClause, FSharpFunc<CharStream<Unit>, Reply<predefinedPictureClause>>>
    {
      [DebuggerNonUserCode]
      internal PredefinedPictureClauseParserBuilder()
      {
      }

      public override FSharpFunc<CharStream<Unit>, Reply<predefinedPictureClause>> Invoke(string pattern, predefinedPictureClause token)
      {
        return op_GreaterGreaterPercent<string, Unit, predefinedPictureClause>(attempt<string, Unit>(pstring<Unit>(pattern)), token);
      }

      internal static readonly Parser.PredefinedPictureClauseParserBuilder Instance = new Parser.PredefinedPictureClauseParserBuilder();
    }

    /// <summary>
    /// Exact-match builder used by parseCompoundPart; like SimpleTokenParserBuilder it keeps one
    /// Instance per token type.
    /// </summary>
    [Serializable]
    internal sealed class CompoundPartTokenParserBuilder<a> : OptimizedClosures.FSharpFunc<string, a, FSharpFunc<CharStream<Unit>, Reply<a>>>
    {
      [DebuggerNonUserCode]
      internal CompoundPartTokenParserBuilder()
      {
      }

      public override FSharpFunc<CharStream<Unit>, Reply<a>> Invoke(string pattern, a token)
      {
        return op_GreaterGreaterPercent<string, Unit, a>(attempt<string, Unit>(pstring<Unit>(pattern)), token);
      }

      internal static readonly Parser.CompoundPartTokenParserBuilder<a> Instance = new Parser.CompoundPartTokenParserBuilder<a>();
    }

    /// <summary>
    /// Lifts a commonToken into TEXT_COMMON_TOKEN for text runs inside compound clauses.
    /// </summary>
    [Serializable]
    internal sealed class TextPartCommonToken : FSharpFunc<commonToken, textToken>
    {
      [DebuggerNonUserCode]
      internal TextPartCommonToken()
      {
      }

      public override textToken Invoke(commonToken Item)
      {
        return textToken.NewTEXT_COMMON_TOKEN(Item);
      }

      internal static readonly Parser.TextPartCommonToken Instance = new Parser.TextPartCommonToken();
    }

    /// <summary>
    /// Exact-match builder for (pattern, textToken) pairs inside text runs; attempt lets a failed
    /// partial match fall through to the next pair.
    /// </summary>
    [Serializable]
    internal sealed class TextPartTokenParserBuilder : OptimizedClosures.FSharpFunc<string, textToken, FSharpFunc<CharStream<Unit>, Reply<textToken>>>
    {
      [DebuggerNonUserCode]
      internal TextPartTokenParserBuilder()
      {
      }

      public override FSharpFunc<CharStream<Unit>, Reply<textToken>> Invoke(string pattern, textToken token)
      {
        return op_GreaterGreaterPercent<string, Unit, textToken>(attempt<string, Unit>(pstring<Unit>(pattern)), token);
      }

      internal static readonly Parser.TextPartTokenParserBuilder Instance = new Parser.TextPartTokenParserBuilder();
    }

    /// <summary>
    /// Lifts a commonToken into TEXT_COMMON_TOKEN; its mapping is the same as TextCommonToken and
    /// TextPartCommonToken.
    /// </summary>
    [Serializable]
    internal sealed class CompoundTextCommonToken : FSharpFunc<commonToken, textToken>
    {
      [DebuggerNonUserCode]
      internal CompoundTextCommonToken()
      {
      }

      public override textToken Invoke(commonToken Item)
      {
        return textToken.NewTEXT_COMMON_TOKEN(Item);
      }

      internal static readonly Parser.CompoundTextCommonToken Instance = new Parser.CompoundTextCommonToken();
    }

    /// <summary>
    /// Flattens a list of textToken lists in order; empty inner lists vanish, so [[a; b]; []; [c]]
    /// becomes [a; b; c].
    /// </summary>
    [Serializable]
    internal sealed class ConcatTextTokens : FSharpFunc<FSharpList<FSharpList<textToken>>, FSharpList<textToken>>
    {
      [DebuggerNonUserCode]
      internal ConcatTextTokens()
      {
      }

      public override FSharpList<textToken> Invoke(FSharpList<FSharpList<textToken>> lists)
      {
        return ListModule.Concat<textToken>(lists);
      }

      internal static readonly Parser.ConcatTextTokens Instance = new Parser.ConcatTextTokens();
    }

    /// <summary>
    /// Wraps the flattened textToken list in the TextPictureClause case, the same case simple text
    /// clauses get.
    /// </summary>
    [Serializable]
    internal sealed class CompoundTextPictureClauseCase : FSharpFunc<FSharpList<textToken>, simplePictureClause>
    {
      [DebuggerNonUserCode]
      internal CompoundTextPictureClauseCase()
      {
      }

      public override simplePictureClause Invoke(FSharpList<textToken> Item)
      {
        return AST.simplePictureClause.NewTextPictureClause(Item);
      }

      internal static readonly Parser.CompoundTextPictureClauseCase Instance = new Parser.CompoundTextPictureClauseCase();
    }

    /// <summary>
    /// Lifts a commonToken into NUM_COMMON_TOKEN for numeric runs.
    /// </summary>
    [Serializable]
    internal sealed class NumPartCommonToken : FSharpFunc<commonToken, numToken>
    {
      [DebuggerNonUserCode]
      internal NumPartCommonToken()
      {
      }

      public override numToken Invoke(commonToken Item)
      {
        return numToken.NewNUM_COMMON_TOKEN(Item);
      }

      internal static readonly Parser.NumPartCommonToken Instance = new Parser.NumPartCommonToken();
    }

    /// <summary>
    /// Exact-match builder for (pattern, numToken) pairs inside numeric runs.
    /// </summary>
    [Serializable]
    internal sealed class NumPartTokenParserBuilder : OptimizedClosures.FSharpFunc<string, numToken, FSharpFunc<CharStream<Unit>, Reply<numToken>>>
    {
      [DebuggerNonUserCode]
      internal NumPartTokenParserBuilder()
      {
      }

      public override FSharpFunc<CharStream<Unit>, Reply<numToken>> Invoke(string pattern, numToken token)
      {
        return op_GreaterGreaterPercent<string, Unit, numToken>(attempt<string, Unit>(pstring<Unit>(pattern)), token);
      }

      internal static readonly Parser.NumPartTokenParserBuilder Instance = new Parser.NumPartTokenParserBuilder();
    }

    /// <summary>
    /// Lifts a commonToken into NUM_COMMON_TOKEN for numeric compound clauses.
    /// </summary>
    [Serializable]
    internal sealed class CompoundNumCommonToken : FSharpFunc<commonToken, numToken>
    {
      [DebuggerNonUserCode]
      internal CompoundNumCommonToken()
      {
      }

      public override numToken Invoke(commonToken Item)
      {
        return numToken.NewNUM_COMMON_TOKEN(Item);
      }

      internal static readonly Parser.CompoundNumCommonToken Instance = new Parser.CompoundNumCommonToken();
    }

    /// <summary>
    /// Flattens numToken runs in order; [[a]; [b; c]] becomes [a; b; c], and an all-empty input
    /// gives an empty list.
    /// </summary>
    [Serializable]
    internal sealed class ConcatNumTokens : FSharpFunc<FSharpList<FSharpList<numToken>>, FSharpList<numToken>>
    {
      [DebuggerNonUserCode]
      internal ConcatNumTokens()
      {
      }

      public override FSharpList<numToken> Invoke(FSharpList<FSharpList<numToken>> lists)
      {
        return ListModule.Concat<numToken>(lists);
      }

      internal static readonly Parser.ConcatNumTokens Instance = new Parser.ConcatNumTokens();
    }

    /// <summary>
    /// Wraps the flattened numToken list in the NumericPictureClause case.
    /// </summary>
    [Serializable]
    internal sealed class CompoundNumericPictureClauseCase : FSharpFunc<FSharpList<numToken>, simplePictureClause>
    {
      [DebuggerNonUserCode]
      internal CompoundNumericPictureClauseCase()
      {
      }

      public override simplePictureClause Invoke(FSharpList<numToken> Item)
      {
        return AST.simplePictureClause.NewNumericPictureClause(Item);
      }

      internal static readonly Parser.CompoundNumericPictureClauseCase Instance = new Parser.CompoundNumericPictureClauseCase();
    }

    /// <summary>
    /// Lifts a commonToken into DATE_COMMON_TOKEN for date runs.
    /// </summary>
    [Serializable]
    internal sealed class DatePartCommonToken : FSharpFunc<commonToken, dateToken>
    {
      [DebuggerNonUserCode]
      internal DatePartCommonToken()
      {
      }

      public override dateToken Invoke(commonToken Item)
      {
        return dateToken.NewDATE_COMMON_TOKEN(Item);
      }

      internal static readonly Parser.DatePartCommonToken Instance = new Parser.DatePartCommonToken();
    }

    /// <summary>
    /// Exact-match builder for (pattern, dateToken) pairs inside date runs.
    /// </summary>
    [Serializable]
    internal sealed class DatePartTokenParserBuilder : OptimizedClosures.FSharpFunc<string, dateToken, FSharpFunc<CharStream<Unit>, Reply<dateToken>>>
    {
      [DebuggerNonUserCode]
      internal DatePartTokenParserBuilder()
      {
      }

      public override FSharpFunc<CharStream<Unit>, Reply<dateToken>> Invoke(string pattern, dateToken token)
      {
        return op_GreaterGreaterPercent<string, Unit, dateToken>(attempt<string, Unit>(pstring<Unit>(pattern)), token);
      }

      internal static readonly Parser.DatePartTokenParserBuilder Instance = new Parser.DatePartTokenParserBuilder();
    }

    /// <summary>
    /// Lifts a commonToken into DATE_COMMON_TOKEN for date compound clauses.
    /// </summary>
    [Serializable]
    internal sealed class CompoundDateCommonToken : FSharpFunc<commonToken, dateToken>
    {
      [DebuggerNonUserCode]
      internal CompoundDateCommonToken()
      {
      }

      public override dateToken Invoke(commonToken Item)
      {
        return dateToken.NewDATE_COMMON_TOKEN(Item);
      }

      internal static readonly Parser.CompoundDateCommonToken Instance = new Parser.CompoundDateCommonToken();
    }

    /// <summary>
    /// Flattens dateToken runs in order, keeping each token's position relative to the others.
    /// </summary>
    [Serializable]
    internal sealed class ConcatDateTokens : FSharpFunc<FSharpList<FSharpList<dateToken>>, FSharpList<dateToken>>
    {
      [DebuggerNonUserCode]
      internal ConcatDateTokens()
      {
      }

      public override FSharpList<dateToken> Invoke(FSharpList<FSharpList<dateToken>> lists)
      {
        return ListModule.Concat<dateToken>(lists);
      }

      internal static readonly Parser.ConcatDateTokens Instance = new Parser.ConcatDateTokens();
    }

    /// <summary>
    /// Wraps the flattened dateToken list in the DatePictureClause case.
    /// </summary>
    [Serializable]
    internal sealed class CompoundDatePictureClauseCase : FSharpFunc<FSharpList<dateToken>, simplePictureClause>
    {
      [DebuggerNonUserCode]
      internal CompoundDatePictureClauseCase()
      {
      }

      public override simplePictureClause Invoke(FSharpList<dateToken> Item)
      {
        return AST.simplePictureClause.NewDatePictureClause(Item);
      }

      internal static readonly Parser.CompoundDatePictureClauseCase Instance = new Parser.CompoundDatePictureClauseCase();
    }

    /// <summary>
    /// Lifts a commonToken into TIME_COMMON_TOKEN for time runs.
    /// </summary>
    [Serializable]
    internal sealed class TimePartCommonToken : FSharpFunc<commonToken, timeToken>
    {
      [DebuggerNonUserCode]
      internal TimePartCommonToken()
      {
      }

      public override timeToken Invoke(commonToken Item)
      {
        return timeToken.NewTIME_COMMON_TOKEN(Item);
      }

      internal static readonly Parser.TimePartCommonToken Instance = new Parser.TimePartCommonToken();
    }

    /// <summary>
    /// Exact-match builder for (pattern, timeToken) pairs inside time runs.
    /// </summary>
    [Serializable]
    internal sealed class TimePartTokenParserBuilder : OptimizedClosures.FSharpFunc<string, timeToken, FSharpFunc<CharStream<Unit>, Reply<timeToken>>>
    {
      [DebuggerNonUserCode]
      internal TimePartTokenParserBuilder()
      {
      }

      public override FSharpFunc<CharStream<Unit>, Reply<timeToken>> Invoke(string pattern, timeToken token)
      {
        return op_GreaterGreaterPercent<string, Unit, timeToken>(attempt<string, Unit>(pstring<Unit>(pattern)), token);
      }

      internal static readonly Parser.TimePartTokenParserBuilder Instance = new Parser.TimePartTokenParserBuilder();
    }

    /// <summary>
    /// Lifts a commonToken into TIME_COMMON_TOKEN for time compound clauses.
    /// </summary>
    [Serializable]
    internal sealed class CompoundTimeCommonToken : FSharpFunc<commonToken, timeToken>
    {
      [DebuggerNonUserCode]
      internal CompoundTimeCommonToken()
      {
      }

      public override timeToken Invoke(commonToken Item)
      {
        return timeToken.NewTIME_COMMON_TOKEN(Item);
      }

      internal static readonly Parser.CompoundTimeCommonToken Instance = new Parser.CompoundTimeCommonToken();
    }

    /// <summary>
    /// Flattens timeToken runs in order.
    /// </summary>
    [Serializable]
    internal sealed class ConcatTimeTokens : FSharpFunc<FSharpList<FSharpList<timeToken>>, FSharpList<timeToken>>
    {
      [DebuggerNonUserCode]
      internal ConcatTimeTokens()
      {
      }

      public override FSharpList<timeToken> Invoke(FSharpList<FSharpList<timeToken>> lists)
      {
        return ListModule.Concat<timeToken>(lists);
      }

      internal static readonly Parser.ConcatTimeTokens Instance = new Parser.ConcatTimeTokens();
    }

    /// <summary>
    /// Wraps the flattened timeToken list in the TimePictureClause case.
    /// </summary>
    [Serializable]
    internal sealed class CompoundTimePictureClauseCase : FSharpFunc<FSharpList<timeToken>, simplePictureClause>
    {
      [DebuggerNonUserCode]
      internal CompoundTimePictureClauseCase()
      {
      }

      public override simplePictureClause Invoke(FSharpList<timeToken> Item)
      {
        return AST.simplePictureClause.NewTimePictureClause(Item);
      }

      internal static readonly Parser.CompoundTimePictureClauseCase Instance = new Parser.CompoundTimePictureClauseCase();
    }

    /// <summary>
    /// Null-category lifter for runs; it produces NUM_COMMON_TOKEN.
    /// </summary>
    [Serializable]
    internal sealed class NullPartCommonToken : FSharpFunc<commonToken, numToken>
    {
      [DebuggerNonUserCode]
      internal NullPartCommonToken()
      {
      }

      public override numToken Invoke(commonToken Item)
      {
        return numToken.NewNUM_COMMON_TOKEN(Item);
      }

      internal static readonly Parser.NullPartCommonToken Instance = new Parser.NullPartCommonToken();
    }

    /// <summary>
    /// Exact-match builder for (pattern, numToken) pairs inside null-category runs.
    /// </summary>
    [Serializable]
    internal sealed class NullPartTokenParserBuilder : OptimizedClosures.FSharpFunc<string, numToken, FSharpFunc<CharStream<Unit>, Reply<numToken>>>
    {
      [DebuggerNonUserCode]
      internal NullPartTokenParserBuilder()
      {
      }

      public override FSharpFunc<CharStream<Unit>, Reply<numToken>> Invoke(string pattern, numToken token)
      {
        return op_GreaterGreaterPercent<string, Unit, numToken>(attempt<string, Unit>(pstring<Unit>(pattern)), token);
      }

      internal static readonly Parser.NullPartTokenParserBuilder Instance = new Parser.NullPartTokenParserBuilder();
    }

    /// <summary>
    /// Lifts a commonToken into NUM_COMMON_TOKEN for null compound clauses.
    /// </summary>
    [Serializable]
    internal sealed class CompoundNullCommonToken : FSharpFunc<commonToken, numToken>
    {
      [DebuggerNonUserCode]
      internal CompoundNullCommonToken()
      {
      }

      public override numToken Invoke(commonToken Item)
      {
        return numToken.NewNUM_COMMON_TOKEN(Item);
      }

      internal static readonly Parser.CompoundNullCommonToken Instance = new Parser.CompoundNullCommonToken();
    }

    /// <summary>
    /// Flattens numToken runs for the null category.
    /// </summary>
    [Serializable]
    internal sealed class ConcatNullTokens : FSharpFunc<FSharpList<FSharpList<numToken>>, FSharpList<numToken>>
    {
      [DebuggerNonUserCode]
      internal ConcatNullTokens()
      {
      }

      public override FSharpList<numToken> Invoke(FSharpList<FSharpList<numToken>> lists)
      {
        return ListModule.Concat<numToken>(lists);
      }

      internal static readonly Parser.ConcatNullTokens Instance = new Parser.ConcatNullTokens();
    }

    /// <summary>
    /// Wraps the flattened list in the NullPictureClause case.
    /// </summary>
    [Serializable]
    internal sealed class CompoundNullPictureClauseCase : FSharpFunc<FSharpList<numToken>, simplePictureClause>
    {
      [DebuggerNonUserCode]
      internal CompoundNullPictureClauseCase()
      {
      }

      public override simplePictureClause Invoke(FSharpList<numToken> Item)
      {
        return AST.simplePictureClause.NewNullPictureClause(Item);
      }

      internal static readonly Parser.CompoundNullPictureClauseCase Instance = new Parser.CompoundNullPictureClauseCase();
    }

    /// <summary>
    /// Zero-category lifter for runs; it produces NUM_COMMON_TOKEN.
    /// </summary>
    [Serializable]
    internal sealed class ZeroPartCommonToken : FSharpFunc<commonToken, numToken>
    {
      [DebuggerNonUserCode]
      internal ZeroPartCommonToken()
      {
      }

      public override numToken Invoke(commonToken Item)
      {
        return numToken.NewNUM_COMMON_TOKEN(Item);
      }

      internal static readonly Parser.ZeroPartCommonToken Instance = new Parser.ZeroPartCommonToken();
    }

    /// <summary>
    /// Exact-match builder for (pattern, numToken) pairs inside zero-category runs.
    /// </summary>
    [Serializable]
    internal sealed class ZeroPartTokenParserBuilder : OptimizedClosures.FSharpFunc<string, numToken, FSharpFunc<CharStream<Unit>, Reply<numToken>>>
    {
      [DebuggerNonUserCode]
      internal ZeroPartTokenParserBuilder()
      {
      }

      public override FSharpFunc<CharStream<Unit>, Reply<numToken>> Invoke(string pattern, numToken token)
      {
        return op_GreaterGreaterPercent<string, Unit, numToken>(attempt<string, Unit>(pstring<Unit>(pattern)), token);
      }

      internal static readonly Parser.ZeroPartTokenParserBuilder Instance = new Parser.ZeroPartTokenParserBuilder();
    }

    /// <summary>
    /// Lifts a commonToken into NUM_COMMON_TOKEN for zero compound clauses.
    /// </summary>
    [Serializable]
    internal sealed class CompoundZeroCommonToken : FSharpFunc<commonToken, numToken>
    {
      [DebuggerNonUserCode]
      internal CompoundZeroCommonToken()
      {
      }

      public override numToken Invoke(commonToken Item)
      {
        return numToken.NewNUM_COMMON_TOKEN(Item);
      }

      internal static readonly Parser.CompoundZeroCommonToken Instance = new Parser.CompoundZeroCommonToken();
    }

    /// <summary>
    /// Flattens numToken runs for the zero category.
    /// </summary>
    [Serializable]
    internal sealed class ConcatZeroTokens : FSharpFunc<FSharpList<FSharpList<numToken>>, FSharpList<numToken>>
    {
      [DebuggerNonUserCode]
      internal ConcatZeroTokens()
      {
      }

      public override FSharpList<numToken> Invoke(FSharpList<FSharpList<numToken>> lists)
      {
        return ListModule.Concat<numToken>(lists);
      }

      internal static readonly Parser.ConcatZeroTokens Instance = new Parser.ConcatZeroTokens();
    }

    /// <summary>
    /// Wraps the flattened list in the ZeroPictureClause case.
    /// </summary>
    [Serializable]
    internal sealed class CompoundZeroPictureClauseCase : FSharpFunc<FSharpList<numToken>, simplePictureClause>
    {
      [DebuggerNonUserCode]
      internal CompoundZeroPictureClauseCase()
      {
      }

      public override simplePictureClause Invoke(FSharpList<numToken> Item)
      {
        return AST.simplePictureClause.NewZeroPictureClause(Item);
      }

      internal static readonly Parser.CompoundZeroPictureClauseCase Instance = new Parser.CompoundZeroPictureClauseCase();
    }

    /// <summary>
    /// Reads singleTypeCompoundPictureClauseImpl on each call, so the parser that property returns
    /// at parse time is the one used.
    /// </summary>
    [Serializable]
    internal sealed class SingleTypeCompoundPictureClauseForward : FSharpFunc<CharStream<Unit>, Reply<simplePictureClause>>
    {
      [DebuggerNonUserCode]
      internal SingleTypeCompoundPictureClauseForward()
      {
      }

      public override Reply<simplePictureClause> Invoke(CharStream<Unit> stream)
      {
        return Parser.singleTypeCompoundPictureClauseImpl.Invoke(stream);
      }

      internal static readonly Parser.SingleTypeCompoundPictureClauseForward Instance = new Parser.SingleTypeCompoundPictureClauseForward();
    }

    /// <summary>
    /// Lifts a commonToken into DATE_COMMON_TOKEN for date parts of multi-type compound clauses.
    /// </summary>
    [Serializable]
    internal sealed class CompoundDatePartCommonToken : FSharpFunc<commonToken, dateToken>
    {
      [DebuggerNonUserCode]
      internal CompoundDatePartCommonToken()
      {
      }

      public override dateToken Invoke(commonToken Item)
      {
        return dateToken.NewDATE_COMMON_TOKEN(Item);
      }

      internal static readonly Parser.CompoundDatePartCommonToken Instance = new Parser.CompoundDatePartCommonToken();
    }

    /// <summary>
    /// Wraps a dateToken list as the DateCompoundPictureClause part; the part, not the list item,
    /// carries the date or time distinction.
    /// </summary>
    [Serializable]
    internal sealed class DateCompoundPictureClauseCase : FSharpFunc<FSharpList<dateToken>, simpleCompoundPictureClausePart>
    {
      [DebuggerNonUserCode]
      internal DateCompoundPictureClauseCase()
      {
      }

      public override simpleCompoundPictureClausePart Invoke(FSharpList<dateToken> Item)
      {
        return simpleCompoundPictureClausePart.NewDateCompoundPictureClause(Item);
      }

      internal static readonly Parser.DateCompoundPictureClauseCase Instance = new Parser.DateCompoundPictureClauseCase();
    }

    /// <summary>
    /// Lifts a commonToken into TIME_COMMON_TOKEN for time parts of multi-type compound clauses.
    /// </summary>
    [Serializable]
    internal sealed class CompoundTimePartCommonToken : FSharpFunc<commonToken, timeToken>
    {
      [DebuggerNonUserCode]
      internal CompoundTimePartCommonToken()
      {
      }

      public override timeToken Invoke(commonToken Item)
      {
        return timeToken.NewTIME_COMMON_TOKEN(Item);
      }

      internal static readonly Parser.CompoundTimePartCommonToken Instance = new Parser.CompoundTimePartCommonToken();
    }

    /// <summary>
    /// Wraps a timeToken list as the TimeCompoundPictureClause part.
    /// </summary>
    [Serializable]
    internal sealed class TimeCompoundPictureClauseCase : FSharpFunc<FSharpList<timeToken>, simpleCompoundPictureClausePart>
    {
      [DebuggerNonUserCode]
      internal TimeCompoundPictureClauseCase()
      {
      }

      public override simpleCompoundPictureClausePart Invoke(FSharpList<timeToken> Item)
      {
        return simpleCompoundPictureClausePart.NewTimeCompoundPictureClause(Item);
      }

      internal static readonly Parser.TimeCompoundPictureClauseCase Instance = new Parser.TimeCompoundPictureClauseCase();
    }

    /// <summary>
    /// Lifts a date part into a SimpleCompoundPictureClause list item;
    /// TimeSimpleCompoundPictureClauseCase builds the same case, so the date or time distinction
    /// stays only in the inner part.
    /// </summary>
    [Serializable]
    internal sealed class DateSimpleCompoundPictureClauseCase : FSharpFunc<simpleCompoundPictureClausePart, simpleCompoundPictureClause>
    {
      [DebuggerNonUserCode]
      internal DateSimpleCompoundPictureClauseCase()
      {
      }

      public override simpleCompoundPictureClause Invoke(simpleCompoundPictureClausePart Item)
      {
        return simpleCompoundPictureClause.NewSimpleCompoundPictureClause(Item);
      }

      internal static readonly Parser.DateSimpleCompoundPictureClauseCase Instance = new Parser.DateSimpleCompoundPictureClauseCase();
    }

    /// <summary>
    /// Lifts a time part into the same SimpleCompoundPictureClause item case as the date wrapper.
    /// </summary>
    [Serializable]
    internal sealed class TimeSimpleCompoundPictureClauseCase : FSharpFunc<simpleCompoundPictureClausePart, simpleCompoundPictureClause>
    {
      [DebuggerNonUserCode]
      internal TimeSimpleCompoundPictureClauseCase()
      {
      }

      public override simpleCompoundPictureClause Invoke(simpleCompoundPictureClausePart Item)
      {
        return simpleCompoundPictureClause.NewSimpleCompoundPictureClause(Item);
      }

      internal static readonly Parser.TimeSimpleCompoundPictureClauseCase Instance = new Parser.TimeSimpleCompoundPictureClauseCase();
    }

    /// <summary>
    /// Runs the comment parser for items of a multi-type compound list.
    /// </summary>
    [Serializable]
    internal sealed class CompoundCommentParser : FSharpFunc<CharStream<Unit>, Reply<string>>
    {
      [DebuggerNonUserCode]
      internal CompoundCommentParser()
      {
      }

      public override Reply<string> Invoke(CharStream<Unit> stream)
      {
        return Parser.comment<Unit>(stream);
      }

      internal static readonly Parser.CompoundCommentParser Instance = new Parser.CompoundCommentParser();
    }

    /// <summary>
    /// Wraps comment text as a SimpleCompoundPictureClauseComment list item.
    /// </summary>
    [Serializable]
    internal sealed class CompoundCommentCase : FSharpFunc<string, simpleCompoundPictureClause>
    {
      [DebuggerNonUserCode]
      internal CompoundCommentCase()
      {
      }

      public override simpleCompoundPictureClause Invoke(string Item)
      {
        return simpleCompoundPictureClause.NewSimpleCompoundPictureClauseComment(Item);
      }

      internal static readonly Parser.CompoundCommentCase Instance = new Parser.CompoundCommentCase();
    }

    /// <summary>
    /// Wraps a matched literal string as a SimpleCompoundPictureClauseLiteral list item.
    /// </summary>
    [Serializable]
    internal sealed class CompoundLiteralCase : FSharpFunc<string, simpleCompoundPictureClause>
    {
      [DebuggerNonUserCode]
      internal CompoundLiteralCase()
      {
      }

      public override simpleCompoundPictureClause Invoke(string Item)
      {
        return simpleCompoundPictureClause.NewSimpleCompoundPictureClauseLiteral(Item);
      }

      internal static readonly Parser.CompoundLiteralCase Instance = new Parser.CompoundLiteralCase();
    }

    /// <summary>
    /// Reads simpleCompoundPictureClauseImpl on each call, so each list item is parsed by whatever
    /// that property returns at parse time.
    /// </summary>
    [Serializable]
    internal sealed class SimpleCompoundPictureClauseForward : FSharpFunc<CharStream<Unit>, Reply<simpleCompoundPictureClause>>
    {
      [DebuggerNonUserCode]
      internal SimpleCompoundPictureClauseForward()
      {
      }

      public override Reply<simpleCompoundPictureClause> Invoke(CharStream<Unit> stream)
      {
        return Parser.simpleCompoundPictureClauseImpl.Invoke(stream);
      }

      internal static readonly Parser.SimpleCompoundPictureClauseForward Instance = new Parser.SimpleCompoundPictureClauseForward();
    }

    [Serializable]
    internal sealed partial class LocaleCharParserClosure<b> : FSharpFunc<CharStream<b>, Reply<char>>
    {
      /// <summary>
      /// The char parser this locale closure wraps; hidden from the debugger's variable view only.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<CharStream<b>, Reply<char>> clo1;

      [DebuggerNonUserCode]
      internal LocaleCharParserClosure(FSharpFunc<CharStream<b>, Reply<char>> clo1)
      {
        this.clo1 = clo1;
      }
    }

    /// <summary>
    /// Exact-match builder for predefined clauses inside locale-specific clauses; it builds the
    /// same kind of parser as PredefinedPictureClauseParserBuilder.
    /// </summary>
    [Serializable]
    internal sealed class LocalePredefinedPictureClauseParserBuilder : OptimizedClosures.FSharpFunc<string, predefinedPictureClause, FSharpFunc<CharStream<Unit>, Reply<predefinedPictureClause>>>
    {
      [DebuggerNonUserCode]
      internal LocalePredefinedPictureClauseParserBuilder()
      {
      }

      public override FSharpFunc<CharStream<Unit>, Reply<predefinedPictureClause>> Invoke(string pattern, predefinedPictureClause token)
      {
        return op_GreaterGreaterPercent<string, Unit, predefinedPictureClause>(attempt<string, Unit>(pstring<Unit>(pattern)), token);
      }

      internal static readonly Parser.LocalePredefinedPictureClauseParserBuilder Instance = new Parser.LocalePredefinedPictureClauseParserBuilder();
    }

    /// <summary>
    /// Reads localeDelimiter on each call and returns its reply unchanged.
    /// </summary>
    [Serializable]
    internal sealed class LocaleDelimiterForward : FSharpFunc<CharStream<Unit>, Reply<char>>
    {
      [DebuggerNonUserCode]
      internal LocaleDelimiterForward()
      {
      }

      public override Reply<char> Invoke(CharStream<Unit> stream)
      {
        return Parser.localeDelimiter.Invoke(stream);
      }

      internal static readonly Parser.LocaleDelimiterForward Instance = new Parser.LocaleDelimiterForward();
    }

    /// <summary>
    /// Builds a LocaleSpecificPredefinedPictureClause from a (clause, locale) pair.
    /// </summary>
    [Serializable]
    internal sealed class LocaleSpecificPredefinedPictureClauseCase : FSharpFunc<Tuple<predefinedPictureClause, string>, localeSpecificPictureClause>
    {
      [DebuggerNonUserCode]
      internal LocaleSpecificPredefinedPictureClauseCase()
      {
      }

      public override localeSpecificPictureClause Invoke(Tuple<predefinedPictureClause, string> tupledArg)
      {
        // In this tuple the predefined clause comes first and the locale second, the opposite
        // order from LocaleSpecificSimplePictureClauseCase, so a parser feeding it must produce
        // the pair in this order.
        predefinedPictureClause clause = tupledArg.Item1;
        string locale = tupledArg.Item2;
        return AST.localeSpecificPictureClause.NewLocaleSpecificPredefinedPictureClause(clause, locale);
      }

      internal static readonly Parser.LocaleSpecificPredefinedPictureClauseCase Instance = new Parser.LocaleSpecificPredefinedPictureClauseCase();
    }

    /// <summary>
    /// Builder for the (category, parser) pairs of PictureClauseCategories; given to parserFold, it
    /// turns that list into one choice over categories.
    /// </summary>
    [Serializable]
    internal sealed class LocaleSpecificCategoryParserBuilder : OptimizedClosures.FSharpFunc<string, FSharpFunc<CharStream<Unit>, Reply<simplePictureClause>>, FSharpFunc<CharStream<Unit>, Reply<Tuple<string, simplePictureClause>>>>
    {
      [DebuggerNonUserCode]
      internal LocaleSpecificCategoryParserBuilder()
      {
      }

      public override FSharpFunc<CharStream<Unit>, Reply<Tuple<string, simplePictureClause>>> Invoke(string category, FSharpFunc<CharStream<Unit>, Reply<simplePictureClause>> pictureClauseParser)
      {
        // localeSpecificPictureClauseBuilder returns a parser of (string, simplePictureClause),
        // the locale-first pair that LocaleSpecificSimplePictureClauseCase takes apart.
        return Parser.localeSpecificPictureClauseBuilder<simplePictureClause, Unit>(category, pictureClauseParser);
      }

      internal static readonly Parser.LocaleSpecificCategoryParserBuilder Instance = new Parser.LocaleSpecificCategoryParserBuilder();
    }

    /// <summary>
    /// Builds a LocaleSpecificSimplePictureClause from a (locale, clause) pair.
    /// </summary>
    [Serializable]
    internal sealed class LocaleSpecificSimplePictureClauseCase : FSharpFunc<Tuple<string, simplePictureClause>, localeSpecificPictureClause>
    {
      [DebuggerNonUserCode]
      internal LocaleSpecificSimplePictureClauseCase()
      {
      }

      public override localeSpecificPictureClause Invoke(Tuple<string, simplePictureClause> tupledArg)
      {
        // Here the locale string is the first element and the clause the second, the reverse of
        // the predefined variant.
        string locale = tupledArg.Item1;
        simplePictureClause clause = tupledArg.Item2;
        return AST.localeSpecificPictureClause.NewLocaleSpecificSimplePictureClause(locale, clause);
      }

      internal static readonly Parser.LocaleSpecificSimplePictureClauseCase Instance = new Parser.LocaleSpecificSimplePictureClauseCase();
    }

    /// <summary>
    /// Reads localeSpecificPictureClauseImpl on each call.
    /// </summary>
    [Serializable]
    internal sealed class LocaleSpecificPictureClauseForward : FSharpFunc<CharStream<Unit>, Reply<localeSpecificPictureClause>>
    {
      [DebuggerNonUserCode]
      internal LocaleSpecificPictureClauseForward()
      {
      }

      public override Reply<localeSpecificPictureClause> Invoke(CharStream<Unit> stream)
      {
        return Parser.localeSpecificPictureClauseImpl.Invoke(stream);
      }

      internal static readonly Parser.LocaleSpecificPictureClauseForward Instance = new Parser.LocaleSpecificPictureClauseForward();
    }

    /// <summary>
    /// Lifts one locale-specific clause into a SimpleLocaleSpecificCompoundPictureClause list item.
    /// </summary>
    [Serializable]
    internal sealed class LocaleSpecificCompoundPictureClauseCase : FSharpFunc<localeSpecificPictureClause, simpleLocaleSpecificCompoundPictureClause>
    {
      [DebuggerNonUserCode]
      internal LocaleSpecificCompoundPictureClauseCase()
      {
      }

      public override simpleLocaleSpecificCompoundPictureClause Invoke(localeSpecificPictureClause Item)
      {
        return simpleLocaleSpecificCompoundPictureClause.NewSimpleLocaleSpecificCompoundPictureClause(Item);
      }

      internal static readonly Parser.LocaleSpecificCompoundPictureClauseCase Instance = new Parser.LocaleSpecificCompoundPictureClauseCase();
    }

    /// <summary>
    /// Runs the comment parser for items of a locale-specific compound list.
    /// </summary>
    [Serializable]
    internal sealed class LocaleCompoundCommentParser : FSharpFunc<CharStream<Unit>, Reply<string>>
    {
      [DebuggerNonUserCode]
      internal LocaleCompoundCommentParser()
      {
      }

      public override Reply<string> Invoke(CharStream<Unit> stream)
      {
        return Parser.comment<Unit>(stream);
      }

      internal static readonly Parser.LocaleCompoundCommentParser Instance = new Parser.LocaleCompoundCommentParser();
    }

    /// <summary>
    /// Wraps comment text as a SimpleLocaleSpecificCompoundPictureClauseComment item.
    /// </summary>
    [Serializable]
    internal sealed class LocaleCompoundCommentCase : FSharpFunc<string, simpleLocaleSpecificCompoundPictureClause>
    {
      [DebuggerNonUserCode]
      internal LocaleCompoundCommentCase()
      {
      }

      public override simpleLocaleSpecificCompoundPictureClause Invoke(string Item)
      {
        return simpleLocaleSpecificCompoundPictureClause.NewSimpleLocaleSpecificCompoundPictureClauseComment(Item);
      }

      internal static readonly Parser.LocaleCompoundCommentCase Instance = new Parser.LocaleCompoundCommentCase();
    }

    /// <summary>
    /// Wraps a literal string as a SimpleLocaleSpecificCompoundPictureClauseLiteral item.
    /// </summary>
    [Serializable]
    internal sealed class LocaleCompoundLiteralCase : FSharpFunc<string, simpleLocaleSpecificCompoundPictureClause>
    {
      [DebuggerNonUserCode]
      internal LocaleCompoundLiteralCase()
      {
      }

      public override simpleLocaleSpecificCompoundPictureClause Invoke(string Item)
      {
        return simpleLocaleSpecificCompoundPictureClause.NewSimpleLocaleSpecificCompoundPictureClauseLiteral(Item);
      }

      internal static readonly Parser.LocaleCompoundLiteralCase Instance = new Parser.LocaleCompoundLiteralCase();
    }

    /// <summary>
    /// Reads simpleLocaleSpecificCompoundPictureClauseImpl on each call, giving one list item.
    /// </summary>
    [Serializable]
    internal sealed class SimpleLocaleSpecificCompoundPictureClauseForward : FSharpFunc<CharStream<Unit>, Reply<simpleLocaleSpecificCompoundPictureClause>>
    {
      [DebuggerNonUserCode]
      internal SimpleLocaleSpecificCompoundPictureClauseForward()
      {
      }

      public override Reply<simpleLocaleSpecificCompoundPictureClause> Invoke(CharStream<Unit> stream)
      {
        return Parser.simpleLocaleSpecificCompoundPictureClauseImpl.Invoke(stream);
      }

      internal static readonly Parser.SimpleLocaleSpecificCompoundPictureClauseForward Instance = new Parser.SimpleLocaleSpecificCompoundPictureClauseForward();
    }

    /// <summary>
    /// Reads simpleAlternatePictureClauseImpl on each call.
    /// </summary>
    [Serializable]
    internal sealed class SimpleAlternatePictureClauseForward : FSharpFunc<CharStream<Unit>, Reply<simplePictureClause>>
    {
      [DebuggerNonUserCode]
      internal SimpleAlternatePictureClauseForward()
      {
      }

      public override Reply<simplePictureClause> Invoke(CharStream<Unit> stream)
      {
        return Parser.simpleAlternatePictureClauseImpl.Invoke(stream);
      }

      internal static readonly Parser.SimpleAlternatePictureClauseForward Instance = new Parser.SimpleAlternatePictureClauseForward();
    }

    /// <summary>
    /// Reads singleTypeAlternateCompoundPictureClauseImpl on each call.
    /// </summary>
    [Serializable]
    internal sealed class SingleTypeAlternateCompoundPictureClauseForward : FSharpFunc<CharStream<Unit>, Reply<simplePictureClause>>
    {
      [DebuggerNonUserCode]
      internal SingleTypeAlternateCompoundPictureClauseForward()
      {
      }

      public override Reply<simplePictureClause> Invoke(CharStream<Unit> stream)
      {
        return Parser.singleTypeAlternateCompoundPictureClauseImpl.Invoke(stream);
      }

      internal static readonly Parser.SingleTypeAlternateCompoundPictureClauseForward Instance = new Parser.SingleTypeAlternateCompoundPictureClauseForward();
    }

    /// <summary>
    /// Lifts a date part into a SimpleCompoundPictureClause item for compound clauses inside
    /// alternates; same case as the non-alternate wrapper.
    /// </summary>
    [Serializable]
    internal sealed class AlternateDateSimpleCompoundPictureClauseCase : FSharpFunc<simpleCompoundPictureClausePart, simpleCompoundPictureClause>
    {
      [DebuggerNonUserCode]
      internal AlternateDateSimpleCompoundPictureClauseCase()
      {
      }

      public override simpleCompoundPictureClause Invoke(simpleCompoundPictureClausePart Item)
      {
        return simpleCompoundPictureClause.NewSimpleCompoundPictureClause(Item);
      }

      internal static readonly Parser.AlternateDateSimpleCompoundPictureClauseCase Instance = new Parser.AlternateDateSimpleCompoundPictureClauseCase();
    }

    /// <summary>
    /// Lifts a time part into a SimpleCompoundPictureClause item for compound clauses inside
    /// alternates.
    /// </summary>
    [Serializable]
    internal sealed class AlternateTimeSimpleCompoundPictureClauseCase : FSharpFunc<simpleCompoundPictureClausePart, simpleCompoundPictureClause>
    {
      [DebuggerNonUserCode]
      internal AlternateTimeSimpleCompoundPictureClauseCase()
      {
      }

      public override simpleCompoundPictureClause Invoke(simpleCompoundPictureClausePart Item)
      {
        return simpleCompoundPictureClause.NewSimpleCompoundPictureClause(Item);
      }

      internal static readonly Parser.AlternateTimeSimpleCompoundPictureClauseCase Instance = new Parser.AlternateTimeSimpleCompoundPictureClauseCase();
    }

    /// <summary>
    /// Runs the comment parser for compound items inside alternate clauses.
    /// </summary>
    [Serializable]
    internal sealed class AlternateCompoundCommentParser : FSharpFunc<CharStream<Unit>, Reply<string>>
    {
      [DebuggerNonUserCode]
      internal AlternateCompoundCommentParser()
      {
      }

      public override Reply<string> Invoke(CharStream<Unit> stream)
      {
        return Parser.comment<Unit>(stream);
      }

      internal static readonly Parser.AlternateCompoundCommentParser Instance = new Parser.AlternateCompoundCommentParser();
    }

    /// <summary>
    /// Wraps comment text as a SimpleCompoundPictureClauseComment item inside alternate clauses.
    /// </summary>
    [Serializable]
    internal sealed class AlternateCompoundCommentCase : FSharpFunc<string, simpleCompoundPictureClause>
    {
      [DebuggerNonUserCode]
      internal AlternateCompoundCommentCase()
      {
      }

      public override simpleCompoundPictureClause Invoke(string Item)
      {
        return simpleCompoundPictureClause.NewSimpleCompoundPictureClauseComment(Item);
      }

      internal static readonly Parser.AlternateCompoundCommentCase Instance = new Parser.AlternateCompoundCommentCase();
    }

    /// <summary>
    /// Wraps a literal string as a SimpleCompoundPictureClauseLiteral item inside alternate
    /// clauses.
    /// </summary>
    [Serializable]
    internal sealed class AlternateCompoundLiteralCase : FSharpFunc<string, simpleCompoundPictureClause>
    {
      [DebuggerNonUserCode]
      internal AlternateCompoundLiteralCase()
      {
      }

      public override simpleCompoundPictureClause Invoke(string Item)
      {
        return simpleCompoundPictureClause.NewSimpleCompoundPictureClauseLiteral(Item);
      }

      internal static readonly Parser.AlternateCompoundLiteralCase Instance = new Parser.AlternateCompoundLiteralCase();
    }

    /// <summary>
    /// Reads simpleAlternateCompoundPictureClauseImpl on each call.
    /// </summary>
    [Serializable]
    internal sealed class AlternateSimpleCompoundPictureClauseForward : FSharpFunc<CharStream<Unit>, Reply<simpleCompoundPictureClause>>
    {
      [DebuggerNonUserCode]
      internal AlternateSimpleCompoundPictureClauseForward()
      {
      }

      public override Reply<simpleCompoundPictureClause> Invoke(CharStream<Unit> stream)
      {
        return Parser.simpleAlternateCompoundPictureClauseImpl.Invoke(stream);
      }

      internal static readonly Parser.AlternateSimpleCompoundPictureClauseForward Instance = new Parser.AlternateSimpleCompoundPictureClauseForward();
    }

    /// <summary>
    /// Wraps a simple clause as the SimpleAlternatePictureClause case of an alternate list item.
    /// </summary>
    [Serializable]
    internal sealed class AlternateSimplePictureClauseCase : FSharpFunc<simplePictureClause, simpleAlternatePictureClause>
    {
      [DebuggerNonUserCode]
      internal AlternateSimplePictureClauseCase()
      {
      }

      public override simpleAlternatePictureClause Invoke(simplePictureClause Item)
      {
        return AST.simpleAlternatePictureClause.NewSimpleAlternatePictureClause(Item);
      }

      internal static readonly Parser.AlternateSimplePictureClauseCase Instance = new Parser.AlternateSimplePictureClauseCase();
    }

    /// <summary>
    /// Wraps a single-type compound clause in the same SimpleAlternatePictureClause case as a
    /// simple one, so inside alternates the two are not told apart by case.
    /// </summary>
    [Serializable]
    internal sealed class AlternateSingleTypeCompoundPictureClauseCase : FSharpFunc<simplePictureClause, simpleAlternatePictureClause>
    {
      [DebuggerNonUserCode]
      internal AlternateSingleTypeCompoundPictureClauseCase()
      {
      }

      public override simpleAlternatePictureClause Invoke(simplePictureClause Item)
      {
        return AST.simpleAlternatePictureClause.NewSimpleAlternatePictureClause(Item);
      }

      internal static readonly Parser.AlternateSingleTypeCompoundPictureClauseCase Instance = new Parser.AlternateSingleTypeCompoundPictureClauseCase();
    }

    /// <summary>
    /// Wraps a multi-type compound item list as the SimpleAlternateCompoundPictureClause case.
    /// </summary>
    [Serializable]
    internal sealed class AlternateCompoundPictureClauseCase : FSharpFunc<FSharpList<simpleCompoundPictureClause>, simpleAlternatePictureClause>
    {
      [DebuggerNonUserCode]
      internal AlternateCompoundPictureClauseCase()
      {
      }

      public override simpleAlternatePictureClause Invoke(FSharpList<simpleCompoundPictureClause> Item)
      {
        return AST.simpleAlternatePictureClause.NewSimpleAlternateCompoundPictureClause(Item);
      }

      internal static readonly Parser.AlternateCompoundPictureClauseCase Instance = new Parser.AlternateCompoundPictureClauseCase();
    }

    /// <summary>
    /// Wraps a locale-specific clause as the SimpleAlternateLocaleSpecificPictureClause case.
    /// </summary>
    [Serializable]
    internal sealed class AlternateLocaleSpecificPictureClauseCase : FSharpFunc<localeSpecificPictureClause, simpleAlternatePictureClause>
    {
      [DebuggerNonUserCode]
      internal AlternateLocaleSpecificPictureClauseCase()
      {
      }

      public override simpleAlternatePictureClause Invoke(localeSpecificPictureClause Item)
      {
        return AST.simpleAlternatePictureClause.NewSimpleAlternateLocaleSpecificPictureClause(Item);
      }

      internal static readonly Parser.AlternateLocaleSpecificPictureClauseCase Instance = new Parser.AlternateLocaleSpecificPictureClauseCase();
    }

    /// <summary>
    /// Wraps a predefined clause as the SimpleAlternatePredefinedPictureClause case.
    /// </summary>
    [Serializable]
    internal sealed class AlternatePredefinedPictureClauseCase : FSharpFunc<predefinedPictureClause, simpleAlternatePictureClause>
    {
      [DebuggerNonUserCode]
      internal AlternatePredefinedPictureClauseCase()
      {
      }

      public override simpleAlternatePictureClause Invoke(predefinedPictureClause Item)
      {
        return AST.simpleAlternatePictureClause.NewSimpleAlternatePredefinedPictureClause(Item);
      }

      internal static readonly Parser.AlternatePredefinedPictureClauseCase Instance = new Parser.AlternatePredefinedPictureClauseCase();
    }

    /// <summary>
    /// Reads alternatePictureClauseItemImpl on each call, giving one alternate list item.
    /// </summary>
    [Serializable]
    internal sealed class AlternatePictureClauseItemForward : FSharpFunc<CharStream<Unit>, Reply<simpleAlternatePictureClause>>
    {
      [DebuggerNonUserCode]
      internal AlternatePictureClauseItemForward()
      {
      }

      public override Reply<simpleAlternatePictureClause> Invoke(CharStream<Unit> stream)
      {
        return Parser.alternatePictureClauseItemImpl.Invoke(stream);
      }

      internal static readonly Parser.AlternatePictureClauseItemForward Instance = new Parser.AlternatePictureClauseItemForward();
    }

    /// <summary>
    /// Wraps a predefined clause in the top-level PredefinedPictureClause case.
    /// </summary>
    [Serializable]
    internal sealed class PictureClausePredefinedCase : FSharpFunc<predefinedPictureClause, pictureClause>
    {
      [DebuggerNonUserCode]
      internal PictureClausePredefinedCase()
      {
      }

      public override pictureClause Invoke(predefinedPictureClause Item)
      {
        return AST.pictureClause.NewPredefinedPictureClause(Item);
      }

      internal static readonly Parser.PictureClausePredefinedCase Instance = new Parser.PictureClausePredefinedCase();
    }

    /// <summary>
    /// Wraps a simple clause in the top-level SimplePictureClause case.
    /// </summary>
    [Serializable]
    internal sealed class PictureClauseSimpleCase : FSharpFunc<simplePictureClause, pictureClause>
    {
      [DebuggerNonUserCode]
      internal PictureClauseSimpleCase()
      {
      }

      public override pictureClause Invoke(simplePictureClause Item)
      {
        return AST.pictureClause.NewSimplePictureClause(Item);
      }

      internal static readonly Parser.PictureClauseSimpleCase Instance = new Parser.PictureClauseSimpleCase();
    }

    /// <summary>
    /// Wraps a single-type compound clause in the same top-level SimplePictureClause case as
    /// PictureClauseSimpleCase.
    /// </summary>
    [Serializable]
    internal sealed class PictureClauseSingleTypeCompoundCase : FSharpFunc<simplePictureClause, pictureClause>
    {
      [DebuggerNonUserCode]
      internal PictureClauseSingleTypeCompoundCase()
      {
      }

      public override pictureClause Invoke(simplePictureClause Item)
      {
        return AST.pictureClause.NewSimplePictureClause(Item);
      }

      internal static readonly Parser.PictureClauseSingleTypeCompoundCase Instance = new Parser.PictureClauseSingleTypeCompoundCase();
    }

    /// <summary>
    /// Wraps a multi-type compound item list in the top-level CompoundPictureClause case.
    /// </summary>
    [Serializable]
    internal sealed class PictureClauseCompoundCase : FSharpFunc<FSharpList<simpleCompoundPictureClause>, pictureClause>
    {
      [DebuggerNonUserCode]
      internal PictureClauseCompoundCase()
      {
      }

      public override pictureClause Invoke(FSharpList<simpleCompoundPictureClause> Item)
      {
        return AST.pictureClause.NewCompoundPictureClause(Item);
      }

      internal static readonly Parser.PictureClauseCompoundCase Instance = new Parser.PictureClauseCompoundCase();
    }

    /// <summary>
    /// Wraps a locale-specific compound item list in the top-level
    /// LocaleSpecificCompoundPictureClause case.
    /// </summary>
    [Serializable]
    internal sealed class PictureClauseLocaleSpecificCompoundCase : FSharpFunc<FSharpList<simpleLocaleSpecificCompoundPictureClause>, pictureClause>
    {
      [DebuggerNonUserCode]
      internal PictureClauseLocaleSpecificCompoundCase()
      {
      }

      public override pictureClause Invoke(FSharpList<simpleLocaleSpecificCompoundPictureClause> Item)
      {
        return AST.pictureClause.NewLocaleSpecificCompoundPictureClause(Item);
      }

      internal static readonly Parser.PictureClauseLocaleSpecificCompoundCase Instance = new Parser.PictureClauseLocaleSpecificCompoundCase();
    }

    /// <summary>
    /// Wraps an alternate list in the top-level AlternatePictureClause case.
    /// </summary>
    [Serializable]
    internal sealed class PictureClauseAlternateCase : FSharpFunc<FSharpList<simpleAlternatePictureClause>, pictureClause>
    {
      [DebuggerNonUserCode]
      internal PictureClauseAlternateCase()
      {
      }

      public override pictureClause Invoke(FSharpList<simpleAlternatePictureClause> Item)
      {
        return AST.pictureClause.NewAlternatePictureClause(Item);
      }

      internal static readonly Parser.PictureClauseAlternateCase Instance = new Parser.PictureClauseAlternateCase();
    }

    /// <summary>
    /// Reads pictureClauseImpl on each call, so the top-level parser in effect at parse time is
    /// used.
    /// </summary>
    [Serializable]
    internal sealed class PictureClauseForward : FSharpFunc<CharStream<Unit>, Reply<pictureClause>>
    {
      [DebuggerNonUserCode]
      internal PictureClauseForward()
      {
      }

      public override Reply<pictureClause> Invoke(CharStream<Unit> stream)
      {
        return Parser.pictureClauseImpl.Invoke(stream);
      }

      internal static readonly Parser.PictureClauseForward Instance = new Parser.PictureClauseForward();
    }

    /// <summary>
    /// Text top-level wrapper for predefined clauses; it builds the same PredefinedPictureClause
    /// case as the general wrapper.
    /// </summary>
    [Serializable]
    internal sealed class TextPictureClausePredefinedCase : FSharpFunc<predefinedPictureClause, pictureClause>
    {
      [DebuggerNonUserCode]
      internal TextPictureClausePredefinedCase()
      {
      }

      public override pictureClause Invoke(predefinedPictureClause Item)
      {
        return AST.pictureClause.NewPredefinedPictureClause(Item);
      }

      internal static readonly Parser.TextPictureClausePredefinedCase Instance = new Parser.TextPictureClausePredefinedCase();
    }

    /// <summary>
    /// Text top-level wrapper for simple clauses, giving SimplePictureClause.
    /// </summary>
    [Serializable]
    internal sealed class TextPictureClauseSimpleCase : FSharpFunc<simplePictureClause, pictureClause>
    {
      [DebuggerNonUserCode]
      internal TextPictureClauseSimpleCase()
      {
      }

      public override pictureClause Invoke(simplePictureClause Item)
      {
        return AST.pictureClause.NewSimplePictureClause(Item);
      }

      internal static readonly Parser.TextPictureClauseSimpleCase Instance = new Parser.TextPictureClauseSimpleCase();
    }

    /// <summary>
    /// Text top-level wrapper for single-type compound clauses, also giving SimplePictureClause.
    /// </summary>
    [Serializable]
    internal sealed class TextPictureClauseSingleTypeCompoundCase : FSharpFunc<simplePictureClause, pictureClause>
    {
      [DebuggerNonUserCode]
      internal TextPictureClauseSingleTypeCompoundCase()
      {
      }

      public override pictureClause Invoke(simplePictureClause Item)
      {
        return AST.pictureClause.NewSimplePictureClause(Item);
      }

      internal static readonly Parser.TextPictureClauseSingleTypeCompoundCase Instance = new Parser.TextPictureClauseSingleTypeCompoundCase();
    }

    /// <summary>
    /// Text top-level wrapper for locale-specific compound lists.
    /// </summary>
    [Serializable]
    internal sealed class TextPictureClauseLocaleSpecificCompoundCase : FSharpFunc<FSharpList<simpleLocaleSpecificCompoundPictureClause>, pictureClause>
    {
      [DebuggerNonUserCode]
      internal TextPictureClauseLocaleSpecificCompoundCase()
      {
      }

      public override pictureClause Invoke(FSharpList<simpleLocaleSpecificCompoundPictureClause> Item)
      {
        return AST.pictureClause.NewLocaleSpecificCompoundPictureClause(Item);
      }

      internal static readonly Parser.TextPictureClauseLocaleSpecificCompoundCase Instance = new Parser.TextPictureClauseLocaleSpecificCompoundCase();
    }

    /// <summary>
    /// Text top-level wrapper for alternate lists.
    /// </summary>
    [Serializable]
    internal sealed class TextPictureClauseAlternateCase : FSharpFunc<FSharpList<simpleAlternatePictureClause>, pictureClause>
    {
      [DebuggerNonUserCode]
      internal TextPictureClauseAlternateCase()
      {
      }

      public override pictureClause Invoke(FSharpList<simpleAlternatePictureClause> Item)
      {
        return AST.pictureClause.NewAlternatePictureClause(Item);
      }

      internal static readonly Parser.TextPictureClauseAlternateCase Instance = new Parser.TextPictureClauseAlternateCase();
    }

    /// <summary>
    /// Reads textPictureClauseImpl on each call.
    /// </summary>
    [Serializable]
    internal sealed class TextPictureClauseForward : FSharpFunc<CharStream<Unit>, Reply<pictureClause>>
    {
      [DebuggerNonUserCode]
      internal TextPictureClauseForward()
      {
      }

      public override Reply<pictureClause> Invoke(CharStream<Unit> stream)
      {
        return Parser.textPictureClauseImpl.Invoke(stream);
      }

      internal static readonly Parser.TextPictureClauseForward Instance = new Parser.TextPictureClauseForward();
    }

    /// <summary>
    /// Numeric top-level wrapper for predefined clauses.
    /// </summary>
    [Serializable]
    internal sealed class NumPictureClausePredefinedCase : FSharpFunc<predefinedPictureClause, pictureClause>
    {
      [DebuggerNonUserCode]
      internal NumPictureClausePredefinedCase()
      {
      }

      public override pictureClause Invoke(predefinedPictureClause Item)
      {
        return AST.pictureClause.NewPredefinedPictureClause(Item);
      }

      internal static readonly Parser.NumPictureClausePredefinedCase Instance = new Parser.NumPictureClausePredefinedCase();
    }

    /// <summary>
    /// Numeric top-level wrapper for simple clauses, giving SimplePictureClause.
    /// </summary>
    [Serializable]
    internal sealed class NumPictureClauseSimpleCase : FSharpFunc<simplePictureClause, pictureClause>
    {
      [DebuggerNonUserCode]
      internal NumPictureClauseSimpleCase()
      {
      }

      public override pictureClause Invoke(simplePictureClause Item)
      {
        return AST.pictureClause.NewSimplePictureClause(Item);
      }

      internal static readonly Parser.NumPictureClauseSimpleCase Instance = new Parser.NumPictureClauseSimpleCase();
    }

    /// <summary>
    /// Numeric top-level wrapper for single-type compound clauses, sharing the SimplePictureClause
    /// case.
    /// </summary>
    [Serializable]
    internal sealed class NumPictureClauseSingleTypeCompoundCase : FSharpFunc<simplePictureClause, pictureClause>
    {
      [DebuggerNonUserCode]
      internal NumPictureClauseSingleTypeCompoundCase()
      {
      }

      public override pictureClause Invoke(simplePictureClause Item)
      {
        return AST.pictureClause.NewSimplePictureClause(Item);
      }

      internal static readonly Parser.NumPictureClauseSingleTypeCompoundCase Instance = new Parser.NumPictureClauseSingleTypeCompoundCase();
    }

    /// <summary>
    /// Numeric top-level wrapper for locale-specific compound lists.
    /// </summary>
    [Serializable]
    internal sealed class NumPictureClauseLocaleSpecificCompoundCase : FSharpFunc<FSharpList<simpleLocaleSpecificCompoundPictureClause>, pictureClause>
    {
      [DebuggerNonUserCode]
      internal NumPictureClauseLocaleSpecificCompoundCase()
      {
      }

      public override pictureClause Invoke(FSharpList<simpleLocaleSpecificCompoundPictureClause> Item)
      {
        return AST.pictureClause.NewLocaleSpecificCompoundPictureClause(Item);
      }

      internal static readonly Parser.NumPictureClauseLocaleSpecificCompoundCase Instance = new Parser.NumPictureClauseLocaleSpecificCompoundCase();
    }

    /// <summary>
    /// Numeric top-level wrapper for alternate lists.
    /// </summary>
    [Serializable]
    internal sealed class NumPictureClauseAlternateCase : FSharpFunc<FSharpList<simpleAlternatePictureClause>, pictureClause>
    {
      [DebuggerNonUserCode]
      internal NumPictureClauseAlternateCase()
      {
      }

      public override pictureClause Invoke(FSharpList<simpleAlternatePictureClause> Item)
      {
        return AST.pictureClause.NewAlternatePictureClause(Item);
      }

      internal static readonly Parser.NumPictureClauseAlternateCase Instance = new Parser.NumPictureClauseAlternateCase();
    }

    /// <summary>
    /// Reads numPictureClauseImpl on each call.
    /// </summary>
    [Serializable]
    internal sealed class NumPictureClauseForward : FSharpFunc<CharStream<Unit>, Reply<pictureClause>>
    {
      [DebuggerNonUserCode]
      internal NumPictureClauseForward()
      {
      }

      public override Reply<pictureClause> Invoke(CharStream<Unit> stream)
      {
        return Parser.numPictureClauseImpl.Invoke(stream);
      }

      internal static readonly Parser.NumPictureClauseForward Instance = new Parser.NumPictureClauseForward();
    }

    /// <summary>
    /// Date top-level wrapper for predefined clauses.
    /// </summary>
    [Serializable]
    internal sealed class DatePictureClausePredefinedCase : FSharpFunc<predefinedPictureClause, pictureClause>
    {
      [DebuggerNonUserCode]
      internal DatePictureClausePredefinedCase()
      {
      }

      public override pictureClause Invoke(predefinedPictureClause Item)
      {
        return AST.pictureClause.NewPredefinedPictureClause(Item);
      }

      internal static readonly Parser.DatePictureClausePredefinedCase Instance = new Parser.DatePictureClausePredefinedCase();
    }

    /// <summary>
    /// Date top-level wrapper for simple clauses, giving SimplePictureClause.
    /// </summary>
    [Serializable]
    internal sealed class DatePictureClauseSimpleCase : FSharpFunc<simplePictureClause, pictureClause>
    {
      [DebuggerNonUserCode]
      internal DatePictureClauseSimpleCase()
      {
      }

      public override pictureClause Invoke(simplePictureClause Item)
      {
        return AST.pictureClause.NewSimplePictureClause(Item);
      }

      internal static readonly Parser.DatePictureClauseSimpleCase Instance = new Parser.DatePictureClauseSimpleCase();
    }

    /// <summary>
    /// Date top-level wrapper for single-type compound clauses, sharing the SimplePictureClause
    /// case.
    /// </summary>
    [Serializable]
    internal sealed class DatePictureClauseSingleTypeCompoundCase : FSharpFunc<simplePictureClause, pictureClause>
    {
      [DebuggerNonUserCode]
      internal DatePictureClauseSingleTypeCompoundCase()
      {
      }

      public override pictureClause Invoke(simplePictureClause Item)
      {
        return AST.pictureClause.NewSimplePictureClause(Item);
      }

      internal static readonly Parser.DatePictureClauseSingleTypeCompoundCase Instance = new Parser.DatePictureClauseSingleTypeCompoundCase();
    }

    /// <summary>
    /// Date top-level wrapper for locale-specific compound lists.
    /// </summary>
    [Serializable]
    internal sealed class DatePictureClauseLocaleSpecificCompoundCase : FSharpFunc<FSharpList<simpleLocaleSpecificCompoundPictureClause>, pictureClause>
    {
      [DebuggerNonUserCode]
      internal DatePictureClauseLocaleSpecificCompoundCase()
      {
      }

      public override pictureClause Invoke(FSharpList<simpleLocaleSpecificCompoundPictureClause> Item)
      {
        return AST.pictureClause.NewLocaleSpecificCompoundPictureClause(Item);
      }

      internal static readonly Parser.DatePictureClauseLocaleSpecificCompoundCase Instance = new Parser.DatePictureClauseLocaleSpecificCompoundCase();
    }

    /// <summary>
    /// Date top-level wrapper for alternate lists.
    /// </summary>
    [Serializable]
    internal sealed class DatePictureClauseAlternateCase : FSharpFunc<FSharpList<simpleAlternatePictureClause>, pictureClause>
    {
      [DebuggerNonUserCode]
      internal DatePictureClauseAlternateCase()
      {
      }

      public override pictureClause Invoke(FSharpList<simpleAlternatePictureClause> Item)
      {
        return AST.pictureClause.NewAlternatePictureClause(Item);
      }

      internal static readonly Parser.DatePictureClauseAlternateCase Instance = new Parser.DatePictureClauseAlternateCase();
    }

    /// <summary>
    /// Reads datePictureClauseImpl on each call.
    /// </summary>
    [Serializable]
    internal sealed class DatePictureClauseForward : FSharpFunc<CharStream<Unit>, Reply<pictureClause>>
    {
      [DebuggerNonUserCode]
      internal DatePictureClauseForward()
      {
      }

      public override Reply<pictureClause> Invoke(CharStream<Unit> stream)
      {
        return Parser.datePictureClauseImpl.Invoke(stream);
      }

      internal static readonly Parser.DatePictureClauseForward Instance = new Parser.DatePictureClauseForward();
    }

    /// <summary>
    /// Time top-level wrapper for predefined clauses.
    /// </summary>
    [Serializable]
    internal sealed class TimePictureClausePredefinedCase : FSharpFunc<predefinedPictureClause, pictureClause>
    {
      [DebuggerNonUserCode]
      internal TimePictureClausePredefinedCase()
      {
      }

      public override pictureClause Invoke(predefinedPictureClause Item)
      {
        return AST.pictureClause.NewPredefinedPictureClause(Item);
      }

      internal static readonly Parser.TimePictureClausePredefinedCase Instance = new Parser.TimePictureClausePredefinedCase();
    }

    /// <summary>
    /// Time top-level wrapper for simple clauses, giving SimplePictureClause.
    /// </summary>
    [Serializable]
    internal sealed class TimePictureClauseSimpleCase : FSharpFunc<simplePictureClause, pictureClause>
    {
      [DebuggerNonUserCode]
      internal TimePictureClauseSimpleCase()
      {
      }

      public override pictureClause Invoke(simplePictureClause Item)
      {
        return AST.pictureClause.NewSimplePictureClause(Item);
      }

      internal static readonly Parser.TimePictureClauseSimpleCase Instance = new Parser.TimePictureClauseSimpleCase();
    }

    /// <summary>
    /// Time top-level wrapper for single-type compound clauses, sharing the SimplePictureClause
    /// case.
    /// </summary>
    [Serializable]
    internal sealed class TimePictureClauseSingleTypeCompoundCase : FSharpFunc<simplePictureClause, pictureClause>
    {
      [DebuggerNonUserCode]
      internal TimePictureClauseSingleTypeCompoundCase()
      {
      }

      public override pictureClause Invoke(simplePictureClause Item)
      {
        return AST.pictureClause.NewSimplePictureClause(Item);
      }

      internal static readonly Parser.TimePictureClauseSingleTypeCompoundCase Instance = new Parser.TimePictureClauseSingleTypeCompoundCase();
    }

    /// <summary>
    /// Time top-level wrapper for locale-specific compound lists.
    /// </summary>
    [Serializable]
    internal sealed class TimePictureClauseLocaleSpecificCompoundCase : FSharpFunc<FSharpList<simpleLocaleSpecificCompoundPictureClause>, pictureClause>
    {
      [DebuggerNonUserCode]
      internal TimePictureClauseLocaleSpecificCompoundCase()
      {
      }

      public override pictureClause Invoke(FSharpList<simpleLocaleSpecificCompoundPictureClause> Item)
      {
        return AST.pictureClause.NewLocaleSpecificCompoundPictureClause(Item);
      }

      internal static readonly Parser.TimePictureClauseLocaleSpecificCompoundCase Instance = new Parser.TimePictureClauseLocaleSpecificCompoundCase();
    }

    /// <summary>
    /// Time top-level wrapper for alternate lists.
    /// </summary>
    [Serializable]
    internal sealed class TimePictureClauseAlternateCase : FSharpFunc<FSharpList<simpleAlternatePictureClause>, pictureClause>
    {
      [DebuggerNonUserCode]
      internal TimePictureClauseAlternateCase()
      {
      }

      public override pictureClause Invoke(FSharpList<simpleAlternatePictureClause> Item)
      {
        return AST.pictureClause.NewAlternatePictureClause(Item);
      }

      internal static readonly Parser.TimePictureClauseAlternateCase Instance = new Parser.TimePictureClauseAlternateCase();
    }

    /// <summary>
    /// Reads timePictureClauseImpl on each call, so the time parser in effect at parse time is
    /// used.
    /// </summary>
    [Serializable]
    internal sealed class TimePictureClauseForward : FSharpFunc<CharStream<Unit>, Reply<pictureClause>>
    {
      [DebuggerNonUserCode]
      internal TimePictureClauseForward()
      {
      }

      public override Reply<pictureClause> Invoke(CharStream<Unit> stream)
      {
        return Parser.timePictureClauseImpl.Invoke(stream);
      }

      internal static readonly Parser.TimePictureClauseForward Instance = new Parser.TimePictureClauseForward();
    }
  }
}
