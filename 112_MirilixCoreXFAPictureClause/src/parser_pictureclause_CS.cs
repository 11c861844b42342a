/*
 * Builds FParsec parsers that read a picture-clause string and produce AST values for date, time,
 * numeric, text, null and zero clauses, and for their compound, locale-specific, alternate and
 * predefined forms. Every static property returns a value held in ParserStartup, so all callers
 * share the same token tables, literal lists and parser instances. parserFold turns an ordered
 * list of (pattern, token) pairs into one left-to-right choice. The builder methods try category
 * tokens before comments, global tokens and literals, then wrap the token list into a clause. The
 * nested function classes supply string matchers, token converters, list flatteners, AST
 * constructors and forwarders that look up a parser only when input arrives.
 */
namespace Mirilix.Core.XFA.PictureClause {
  using Microsoft.FSharp.Core;
  using Microsoft.FSharp.Collections;
  using System;
  using System.Diagnostics;
  using FParsec;
  [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
  public static partial class Parser {
    /// <summary>
    /// Ordered (pattern, token) pairs for date symbols, read from ParserStartup on each access. If
    /// this list is passed to parserFold, the first pair whose pattern matches wins. A pattern must
    /// therefore come before any shorter pattern that is its prefix. With ("YY", b) ahead of
    /// ("YYYY", a), the input "YYYY" would give b twice instead of a once.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpList<Tuple<string, AST.dateToken>> DateTokens { get {
        return ParserStartup.DateTokens;
    }}
    
    /// <summary>
    /// Ordered (pattern, token) pairs for time symbols, shared through ParserStartup. The same
    /// ordering rule as for DateTokens applies: if these pairs go through parserFold, earlier
    /// entries are tried first and a shorter prefix placed first would shadow a longer pattern.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpList<Tuple<string, AST.timeToken>> TimeTokens { get {
        return ParserStartup.TimeTokens;
    }}
    
    /// <summary>
    /// Ordered (pattern, token) pairs for numeric symbols, shared through ParserStartup. The
    /// element type is numToken, which the null and zero categories below also use for their token
    /// lists.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpList<Tuple<string, AST.numToken>> NumTokens { get {
        return ParserStartup.NumTokens;
    }}
    
    /// <summary>
    /// Ordered (pattern, token) pairs for text symbols, shared through ParserStartup. If folded
    /// with parserFold, list order decides which pattern wins when two patterns could match at the
    /// same position.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpList<Tuple<string, AST.textToken>> TextTokens { get {
        return ParserStartup.TextTokens;
    }}
    
    /// <summary>
    /// Pairs of pattern and commonToken for symbols that no single category owns. Their element
    /// type matches the two parameters of GlobalTokenParserBuilder, which turns one pair into an
    /// exact string match that returns that token.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpList<Tuple<string, AST.commonToken>> globalTokens { get {
        return ParserStartup.globalTokens;
    }}
    
    /// <summary>
    /// Literal strings accepted by every category, shared through ParserStartup. Lists of this type
    /// are what commonTokenParsers hands to literalFold as its last alternative.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpList<string> commonLiterals { get {
        return ParserStartup.commonLiterals;
    }}
    
    /// <summary>
    /// Literal strings for the date category, returned from ParserStartup. A list like this is the
    /// pcLiterals argument that simplePictureClauseParserBuilder passes on to commonTokenParsers.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpList<string> DateLiterals { get {
        return ParserStartup.DateLiterals;
    }}
    
    /// <summary>
    /// Literal strings for the time category, returned from ParserStartup. The list is shared, so
    /// it is not rebuilt on each read.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpList<string> TimeLiterals { get {
        return ParserStartup.TimeLiterals;
    }}
    
    /// <summary>
    /// Literal strings for the text category, returned from ParserStartup.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpList<string> TextLiterals { get {
        return ParserStartup.TextLiterals;
    }}
    
    /// <summary>
    /// Literal strings for the numeric category, returned from ParserStartup.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpList<string> NumLiterals { get {
        return ParserStartup.NumLiterals;
    }}
    
    /// <summary>
    /// Combines an ordered list of (pattern, token) pairs into one parser. parserBuilder turns each
    /// pair into a parser, and the results are chained with &lt;|&gt;: for three pairs the result
    /// is ((b p1 t1 &lt;|&gt; b p2 t2) &lt;|&gt; b p3 t3). Alternatives run in list order and the
    /// first success wins. A later alternative runs only if every earlier one failed without
    /// consuming input. The chain is built once, when parserFold is called, and is not rebuilt for
    /// each parse.
    /// </summary>
    [CompilationArgumentCounts(new int[] { 1, 1 })]
    public static FSharpFunc<CharStream<TUserState>, Reply<TOut>> parserFold<T1, T2, TOut, TUserState>(FSharpFunc<T1, FSharpFunc<T2, FSharpFunc<CharStream<TUserState>, Reply<TOut>>>> parserBuilder, FSharpList<Tuple<T1, T2>> _arg1) {
      // An empty F# list has a null TailOrNull. This test therefore separates the empty case,
      // which falls to the exception below, from lists holding at least one pair.
      if ((!object.ReferenceEquals(_arg1.TailOrNull, null))) {
        FSharpList<Tuple<T1, T2>> tokens = _arg1;
        // A list with exactly one pair has the empty list as its tail, and that tail's own
        // TailOrNull is null. Such a list needs no <|>, so the single parser is returned directly.
        if (((!object.ReferenceEquals(tokens.TailOrNull, null)) && object.ReferenceEquals(tokens.TailOrNull.TailOrNull, null))) {
          T2 token;
          
            T1 pattern;
            token = tokens.HeadOrDefault.Item2;
            pattern = tokens.HeadOrDefault.Item1;

            // InvokeFast applies the curried builder to both arguments in one call, giving the
            // parser for this one pattern.
            return FSharpFunc<T1, T2>.InvokeFast<FSharpFunc<CharStream<TUserState>, Reply<TOut>>>(parserBuilder, pattern, token);
        }
        else {
          FSharpList<Tuple<T1, T2>> rest;
          T2 firstToken;
          T1 firstPattern;
          // With two or more pairs, the first pair's parser seeds the fold and the remaining pairs
          // are added one at a time. For three pairs the fold runs twice, and each step makes the
          // choice built so far the left side of a new <|>.
          rest = tokens.TailOrNull;
          firstToken = tokens.HeadOrDefault.Item2;
          firstPattern = tokens.HeadOrDefault.Item1;

          // FParserCollectionOfTuples is the folder. It takes the choice built so far and the next
          // pair, and returns that choice <|> builder(pattern, token), which preserves the
          // original list order in the final parser.
          return ListModule.Fold<Tuple<T1, T2>, FSharpFunc<CharStream<TUserState>, Reply<TOut>>>(new FParserCollectionOfTuples<T1, T2, TOut, TUserState>(parserBuilder), FSharpFunc<T1, T2>.InvokeFast<FSharpFunc<CharStream<TUserState>, Reply<TOut>>>(parserBuilder, firstPattern, firstToken), rest);
        }
      }
      else {
        // An empty list offers no alternative to build, so construction stops with a plain
        // Exception. This happens when the grammar is assembled, not while input is being parsed.
        throw new Exception("Invalid Argument");
      }
    }
    
    /// <summary>
    /// Builds the parser for tokens that every category accepts, trying three sources in fixed
    /// order. First comes a comment read by Parser.comment and wrapped as a COMMENT token, then
    /// chooseGlobal, then the given literals folded by literalFold with CommonTokenparserBuilder.
    /// Because &lt;|&gt; stops at the first success, comments take priority over global tokens and
    /// global tokens over literals. A new chain is built on every call.
    /// </summary>
    public static FSharpFunc<CharStream<Unit>, Reply<AST.commonToken>> commonTokenParsers(FSharpList<string> literals) {
      return Primitives.op_LessBarGreater<AST.commonToken, Unit>(Primitives.op_LessBarGreater<AST.commonToken, Unit>(Primitives.op_BarGreaterGreater<string, Unit, AST.commonToken>(new CommentParser(), new ToCommentToken()), Parser.chooseGlobal), Parser.literalFold<AST.commonToken, Unit>(new CommonTokenparserBuilder(), literals));
    }
    /// <summary>
    /// Assembles the parser for one category of simple clause. It takes the category's (pattern,
    /// token) table, its literal list, a converter from commonToken into the category token type,
    /// and a constructor for the finished token list. Each step tries the table folded with
    /// SimpleTokenParserBuilder first, and only on failure the common-token parser mapped through
    /// common_token. many1 repeats this step and needs at least one token, so if nothing matches at
    /// the start the whole parser fails. An empty pcTokensMap throws inside parserFold while the
    /// parser is being built.
    /// </summary>
    [CompilationArgumentCounts(new int[] { 1, 1, 1, 1 })]
    public static FSharpFunc<CharStream<Unit>, Reply<TOut>> simplePictureClauseParserBuilder<TToken, TOut>(FSharpList<Tuple<string, TToken>> pcTokensMap, FSharpList<string> pcLiterals, FSharpFunc<AST.commonToken, TToken> common_token, FSharpFunc<FSharpList<TToken>, TOut> pc) {
      return Primitives.op_BarGreaterGreater<FSharpList<TToken>, Unit, TOut>(Primitives.many1<TToken, Unit>(Primitives.op_LessBarGreater<TToken, Unit>(Parser.parserFold<string, TToken, TToken, Unit>(new SimpleTokenParserBuilder<TToken>(), pcTokensMap), Primitives.op_BarGreaterGreater<AST.commonToken, Unit, TToken>(Parser.commonTokenParsers(pcLiterals), common_token))), pc);
    }
    /// <summary>
    /// Parses a run of tokens inside a compound clause. It has the same two-way choice as
    /// simplePictureClauseParserBuilder, but the category patterns go through
    /// CompoundTokenParserBuilder. Because many accepts zero repetitions, the parser succeeds with
    /// an empty list and consumes nothing when no token matches. It returns the bare token list
    /// without wrapping it. A list of such results has the shape that the Concat classes below
    /// flatten.
    /// </summary>
    [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
    public static FSharpFunc<CharStream<Unit>, Reply<FSharpList<TToken>>> parseCompoundPart<TToken>(FSharpList<Tuple<string, TToken>> tokens, FSharpList<string> literals, FSharpFunc<AST.commonToken, TToken> commonTokens) {
      return Primitives.many<TToken, Unit>(Primitives.op_LessBarGreater<TToken, Unit>(Parser.parserFold<string, TToken, TToken, Unit>(new CompoundTokenParserBuilder<TToken>(), tokens), Primitives.op_BarGreaterGreater<AST.commonToken, Unit, TToken>(Parser.commonTokenParsers(literals), commonTokens)));
    }
    /// <summary>
    /// Shared parser for a run of text tokens. It yields a bare token list, like parseCompoundPart,
    /// rather than a finished clause, so a caller still has to wrap the result.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<FSharpList<AST.textToken>>> textPart { get {
        return ParserStartup.textPart;
    }}
    
    /// <summary>
    /// Shared parser for a run of numeric tokens, returning the bare token list.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<FSharpList<AST.numToken>>> numPart { get {
        return ParserStartup.numPart;
    }}
    
    /// <summary>
    /// Shared parser for a run of date tokens, returning the bare token list.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<FSharpList<AST.dateToken>>> datePart { get {
        return ParserStartup.datePart;
    }}
    
    /// <summary>
    /// Shared parser for a run of time tokens, returning the bare token list.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<FSharpList<AST.timeToken>>> timePart { get {
        return ParserStartup.timePart;
    }}
    
    /// <summary>
    /// Shared parser for a run of null-clause tokens. The element type is numToken, so the list
    /// looks the same as a numeric list until NullPictureClauseBuilder or
    /// CompoundNullPictureClauseBuilder wraps it.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<FSharpList<AST.numToken>>> nullPart { get {
        return ParserStartup.nullPart;
    }}
    
    /// <summary>
    /// Shared parser for a run of zero-clause tokens. These are also numToken lists, and only
    /// ZeroPictureClauseBuilder or CompoundZeroPictureClauseBuilder marks them as zero clauses.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<FSharpList<AST.numToken>>> zeroPart { get {
        return ParserStartup.zeroPart;
    }}
    
    /// <summary>
    /// Parser for one commonToken from the global table. commonTokenParsers tries it after a
    /// comment and before any literal.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<AST.commonToken>> chooseGlobal { get {
        return ParserStartup.chooseGlobal;
    }}
    
    /// <summary>
    /// Shared parser that yields a complete simplePictureClause for the date category.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> chooseDate { get {
        return ParserStartup.chooseDate;
    }}
    
    /// <summary>
    /// Shared parser that yields a complete simplePictureClause for the time category.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> chooseTime { get {
        return ParserStartup.chooseTime;
    }}
    
    /// <summary>
    /// Shared parser that yields a complete simplePictureClause for the numeric category.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> chooseNum { get {
        return ParserStartup.chooseNum;
    }}
    
    /// <summary>
    /// Shared parser that yields a complete simplePictureClause for the text category.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> chooseText { get {
        return ParserStartup.chooseText;
    }}
    
    /// <summary>
    /// Shared parser for a null clause. Its result is a simplePictureClause even though its tokens
    /// are numToken values.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> chooseNull { get {
        return ParserStartup.chooseNull;
    }}
    
    /// <summary>
    /// Shared parser for a zero clause. Its result is a simplePictureClause built from numToken
    /// values.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> chooseZero { get {
        return ParserStartup.chooseZero;
    }}
    
    /// <summary>
    /// Public shared parser for one simple clause of any category. The separate internal
    /// simplePictureClauseImpl is what SimplePictureClauseForwarder reads on each call.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> simplePictureClause { get {
        return ParserStartup.simplePictureClause;
    }}
    
    /// <summary>
    /// Shared parser that produces a simpleCompoundPictureClausePart for dates, one level below a
    /// full compound clause. Date and time are the only categories in this class with a parser of
    /// this result type.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<AST.simpleCompoundPictureClausePart>> chooseCompoundDate { get {
        return ParserStartup.chooseCompoundDate;
    }}
    
    /// <summary>
    /// Shared parser that produces a simpleCompoundPictureClausePart for times.
    /// CompoundFromTimePart shows how such a part is lifted into a simpleCompoundPictureClause.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<AST.simpleCompoundPictureClausePart>> chooseCompoundTime { get {
        return ParserStartup.chooseCompoundTime;
    }}
    
    /// <summary>
    /// Shared parser for a compound clause whose parts all belong to one category. It yields a
    /// single simplePictureClause, not a list.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> parseSingleTypeCompoundPictureClause { get {
        return ParserStartup.parseSingleTypeCompoundPictureClause;
    }}
    
    /// <summary>
    /// Shared parser for a compound clause that mixes categories. It yields a list of
    /// simpleCompoundPictureClause items, which may be clause parts, comments or literals.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<FSharpList<AST.simpleCompoundPictureClause>>> parseMultiTypeCompoundPictureClause { get {
        return ParserStartup.parseMultiTypeCompoundPictureClause;
    }}
    
    /// <summary>
    /// Shared parser for one clause tied to a locale, either a predefined clause or a simple clause
    /// paired with a locale string.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<AST.localeSpecificPictureClause>> localeSpecificPictureClause { get {
        return ParserStartup.localeSpecificPictureClause;
    }}
    
    /// <summary>
    /// Shared parser for a compound sequence of locale-specific clauses, comments and literals,
    /// returned as a list.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<FSharpList<AST.simpleLocaleSpecificCompoundPictureClause>>> localeSpecificCompoundPictureClause { get {
        return ParserStartup.localeSpecificCompoundPictureClause;
    }}
    
    /// <summary>
    /// Shared parser for a simple clause in the position of an alternate. The internal
    /// simpleAlternatePictureClauseImpl is what SimpleAlternatePictureClauseForwarder reads.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> simpleAlternatePictureClause { get {
        return ParserStartup.simpleAlternatePictureClause;
    }}
    
    /// <summary>
    /// Shared parser for a single-category compound clause used as an alternate, returning one
    /// simplePictureClause.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> parseSingleTypeAlternateCompoundPictureClause { get {
        return ParserStartup.parseSingleTypeAlternateCompoundPictureClause;
    }}
    
    /// <summary>
    /// Shared parser for a mixed-category compound clause used as an alternate, returning its list
    /// of items.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<FSharpList<AST.simpleCompoundPictureClause>>> parseMultiTypeAlternateCompoundPictureClause { get {
        return ParserStartup.parseMultiTypeAlternateCompoundPictureClause;
    }}
    
    /// <summary>
    /// Shared parser for a set of alternates, returned as a list of simpleAlternatePictureClause
    /// values in input order.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<FSharpList<AST.simpleAlternatePictureClause>>> alternatePictureClause { get {
        return ParserStartup.alternatePictureClause;
    }}
    
    /// <summary>
    /// Top-level shared parser that yields an AST.pictureClause. The category-specific parsers
    /// below produce the same result type.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<AST.pictureClause>> pictureClause { get {
        return ParserStartup.pictureClause;
    }}
    
    /// <summary>
    /// Shared top-level parser for text picture clauses, returning the general pictureClause type.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<AST.pictureClause>> textPictureClause { get {
        return ParserStartup.textPictureClause;
    }}
    
    /// <summary>
    /// Shared top-level parser for numeric picture clauses.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<AST.pictureClause>> numPictureClause { get {
        return ParserStartup.numPictureClause;
    }}
    
    /// <summary>
    /// Shared top-level parser for date picture clauses.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<AST.pictureClause>> datePictureClause { get {
        return ParserStartup.datePictureClause;
    }}
    
    /// <summary>
    /// Shared top-level parser for time picture clauses.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<AST.pictureClause>> timePictureClause { get {
        return ParserStartup.timePictureClause;
    }}
    
    /// <summary>
    /// Internal shared parser for a simple clause. SimplePictureClauseForwarder fetches it through
    /// this property each time the forwarder runs.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> simplePictureClauseImpl { get {
        return ParserStartup.simplePictureClauseImpl;
    }}
    
    /// <summary>
    /// Pairs of pattern and predefined clause. Their element type matches the parameters of
    /// PredefinedPictureClauseParserBuilder and LocalePredefinedParserBuilder, each of which maps
    /// one pair to an exact string match.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpList<Tuple<string, AST.predefinedPictureClause>> PredefinedPictureClauseTokens { get {
        return ParserStartup.PredefinedPictureClauseTokens;
    }}
    
    /// <summary>
    /// Shared parser that recognises one predefined clause and returns its AST value.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<AST.predefinedPictureClause>> predefinedPictureClause { get {
        return ParserStartup.predefinedPictureClause;
    }}
    
    /// <summary>
    /// Literal strings accepted between the parts of a compound clause, shared through
    /// ParserStartup.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpList<string> CompoundPictureClauseLiterals { get {
        return ParserStartup.CompoundPictureClauseLiterals;
    }}
    
    /// <summary>
    /// Pairs of a category name and the parser for that category's simple clause. This element type
    /// matches the two parameters of LocaleSpecificPictureClauseBuilderClosure, so each pair can
    /// become a locale-aware parser.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpList<Tuple<string, FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>>>> PictureClauseCategories { get {
        return ParserStartup.PictureClauseCategories;
    }}
    
    /// <summary>
    /// Internal shared parser for a run of text tokens.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<FSharpList<AST.textToken>>> textPartImpl { get {
        return ParserStartup.textPartImpl;
    }}
    
    /// <summary>
    /// Internal shared function that lifts a commonToken into a textToken. It has the shape of the
    /// common_token argument that the builder methods expect.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpFunc<AST.commonToken, AST.textToken> textCommonToken { get {
        return ParserStartup.textCommonToken;
    }}
    
    /// <summary>
    /// Shared parser for a compound text clause, returning one simplePictureClause.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> parseCompoundText { get {
        return ParserStartup.parseCompoundText;
    }}
    
    /// <summary>
    /// Internal shared parser for a run of numeric tokens.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<FSharpList<AST.numToken>>> numPartImpl { get {
        return ParserStartup.numPartImpl;
    }}
    
    /// <summary>
    /// Internal shared function that lifts a commonToken into a numToken.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpFunc<AST.commonToken, AST.numToken> numCommonToken { get {
        return ParserStartup.numCommonToken;
    }}
    
    /// <summary>
    /// Shared parser for a compound numeric clause.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> parseCompoundNumber { get {
        return ParserStartup.parseCompoundNumber;
    }}
    
    /// <summary>
    /// Internal shared parser for a run of date tokens.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<FSharpList<AST.dateToken>>> datePartImpl { get {
        return ParserStartup.datePartImpl;
    }}
    
    /// <summary>
    /// Internal shared function that lifts a commonToken into a dateToken.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpFunc<AST.commonToken, AST.dateToken> dateCommonToken { get {
        return ParserStartup.dateCommonToken;
    }}
    
    /// <summary>
    /// Shared parser for a compound date clause.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> parseCompoundDate { get {
        return ParserStartup.parseCompoundDate;
    }}
    
    /// <summary>
    /// Internal shared parser for a run of time tokens.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<FSharpList<AST.timeToken>>> timePartImpl { get {
        return ParserStartup.timePartImpl;
    }}
    
    /// <summary>
    /// Internal shared function that lifts a commonToken into a timeToken.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpFunc<AST.commonToken, AST.timeToken> timeCommonToken { get {
        return ParserStartup.timeCommonToken;
    }}
    
    /// <summary>
    /// Shared parser for a compound time clause.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> parseCompoundTime { get {
        return ParserStartup.parseCompoundTime;
    }}
    
    /// <summary>
    /// Internal shared parser for a run of null-clause tokens, typed as numToken.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<FSharpList<AST.numToken>>> nullPartImpl { get {
        return ParserStartup.nullPartImpl;
    }}
    
    /// <summary>
    /// Internal shared function that lifts a commonToken into a numToken for null clauses.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpFunc<AST.commonToken, AST.numToken> nullCommonToken { get {
        return ParserStartup.nullCommonToken;
    }}
    
    /// <summary>
    /// Shared parser for a compound null clause.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> parseCompoundNull { get {
        return ParserStartup.parseCompoundNull;
    }}
    
    /// <summary>
    /// Internal shared parser for a run of zero-clause tokens, typed as numToken.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<FSharpList<AST.numToken>>> zeroPartImpl { get {
        return ParserStartup.zeroPartImpl;
    }}
    
    /// <summary>
    /// Internal shared function that lifts a commonToken into a numToken for zero clauses.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpFunc<AST.commonToken, AST.numToken> zeroCommonToken { get {
        return ParserStartup.zeroCommonToken;
    }}
    
    /// <summary>
    /// Shared parser for a compound zero clause.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> parseCompoundZero { get {
        return ParserStartup.parseCompoundZero;
    }}
    
    /// <summary>
    /// Internal parser that SingleTypeCompoundForwarder reads on each call.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> singleTypeCompoundPictureClauseImpl { get {
        return ParserStartup.singleTypeCompoundPictureClauseImpl;
    }}
    
    /// <summary>
    /// Internal parser for one item of a mixed-category compound. MultiTypeCompoundForwarder reads
    /// it on each call.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<AST.simpleCompoundPictureClause>> multiTypeCompoundPictureClauseItem { get {
        return ParserStartup.multiTypeCompoundPictureClauseItem;
    }}
    
    /// <summary>
    /// Internal parser that LocaleSpecificPictureClauseForwarder reads on each call.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<AST.localeSpecificPictureClause>> localeSpecificPictureClauseImpl { get {
        return ParserStartup.localeSpecificPictureClauseImpl;
    }}
    
    /// <summary>
    /// Internal parser for a single character, returned as a char. LocaleCharForwarder reads it on
    /// each call.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<char>> localeCharParser { get {
        return ParserStartup.localeCharParser;
    }}
    
    /// <summary>
    /// Internal parser for one item of a locale-specific compound. LocaleSpecificCompoundForwarder
    /// reads it on each call.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<AST.simpleLocaleSpecificCompoundPictureClause>> localeSpecificCompoundPictureClauseItem { get {
        return ParserStartup.localeSpecificCompoundPictureClauseItem;
    }}
    
    /// <summary>
    /// Internal parser that SimpleAlternatePictureClauseForwarder reads on each call.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> simpleAlternatePictureClauseImpl { get {
        return ParserStartup.simpleAlternatePictureClauseImpl;
    }}
    
    /// <summary>
    /// Internal parser that SingleTypeAlternateCompoundForwarder reads on each call.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> singleTypeAlternateCompoundPictureClauseImpl { get {
        return ParserStartup.singleTypeAlternateCompoundPictureClauseImpl;
    }}
    
    /// <summary>
    /// Internal parser for one item of a mixed-category compound used as an alternate.
    /// MultiTypeAlternateCompoundForwarder reads it.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<AST.simpleCompoundPictureClause>> multiTypeAlternateCompoundPictureClauseItem { get {
        return ParserStartup.multiTypeAlternateCompoundPictureClauseItem;
    }}
    
    /// <summary>
    /// Internal parser for one alternate. AlternatePictureClauseForwarder reads it on each call.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<AST.simpleAlternatePictureClause>> alternatePictureClauseItem { get {
        return ParserStartup.alternatePictureClauseItem;
    }}
    
    /// <summary>
    /// Internal top-level parser. PictureClauseForwarder reads it on each call.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<AST.pictureClause>> pictureClauseImpl { get {
        return ParserStartup.pictureClauseImpl;
    }}
    
    /// <summary>
    /// Internal top-level text parser. TextPictureClauseForwarder reads it.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<AST.pictureClause>> textPictureClauseImpl { get {
        return ParserStartup.textPictureClauseImpl;
    }}
    
    /// <summary>
    /// Internal top-level numeric parser. NumPictureClauseForwarder reads it.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<AST.pictureClause>> numPictureClauseImpl { get {
        return ParserStartup.numPictureClauseImpl;
    }}
    
    /// <summary>
    /// Internal top-level date parser. DatePictureClauseForwarder reads it.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<AST.pictureClause>> datePictureClauseImpl { get {
        return ParserStartup.datePictureClauseImpl;
    }}
    
    /// <summary>
    /// Internal top-level time parser. TimePictureClauseForwarder reads it.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpFunc<CharStream<Unit>, Reply<AST.pictureClause>> timePictureClauseImpl { get {
        return ParserStartup.timePictureClauseImpl;
    }}
    
    /// <summary>
    /// Two-argument folder that parserFold hands to ListModule.Fold. It holds the pair-to-parser
    /// builder and extends an existing choice by one more alternative on each call.
    /// </summary>
    [Serializable()]
    internal sealed class FParserCollectionOfTuples<T1, T2, TOut, TUserState> : OptimizedClosures.FSharpFunc<FSharpFunc<CharStream<TUserState>, Reply<TOut>>, Tuple<T1, T2>, FSharpFunc<CharStream<TUserState>, Reply<TOut>>> {
      /// <summary>
      /// The builder used for every pair in the fold. It is set once in the constructor and never
      /// changed afterwards.
      /// </summary>
      public FSharpFunc<T1, FSharpFunc<T2, FSharpFunc<CharStream<TUserState>, Reply<TOut>>>> parserBuilder;
      
      [DebuggerNonUserCode()]
      internal FParserCollectionOfTuples(FSharpFunc<T1, FSharpFunc<T2, FSharpFunc<CharStream<TUserState>, Reply<TOut>>>> parserBuilder) {
        this.parserBuilder = parserBuilder;
      }
      
      /// <summary>
      /// Receives the choice built so far and the next pair. It returns the old choice &lt;|&gt;
      /// the new pattern's parser, so the earlier pairs stay first in line.
      /// </summary>
      public override FSharpFunc<CharStream<TUserState>, Reply<TOut>> Invoke(FSharpFunc<CharStream<TUserState>, Reply<TOut>> state, Tuple<T1, T2> tupledArg) {
        T1 pattern = tupledArg.Item1;
        T2 token = tupledArg.Item2;
        return Primitives.op_LessBarGreater<TOut, TUserState>(state, FSharpFunc<T1, T2>.InvokeFast<FSharpFunc<CharStream<TUserState>, Reply<TOut>>>(parserBuilder, pattern, token));
      }
    }
    
    /// <summary>
    /// Turns a (pattern, commonToken) pair into a parser that matches the pattern exactly and
    /// returns the fixed token. The matched text itself is dropped.
    /// </summary>
    [Serializable()]
    internal sealed class GlobalTokenParserBuilder : OptimizedClosures.FSharpFunc<string, AST.commonToken, FSharpFunc<CharStream<Unit>, Reply<AST.commonToken>>> {
      [DebuggerNonUserCode()]
      internal GlobalTokenParserBuilder() {
      }
      
      /// <summary>
      /// attempt makes a failed match leave the stream position unchanged, so the next alternative
      /// in a &lt;|&gt; chain still runs. &gt;&gt;% replaces the matched string with the token.
      /// </summary>
      public override FSharpFunc<CharStream<Unit>, Reply<AST.commonToken>> Invoke(string pattern, AST.commonToken token) {
        return Primitives.op_GreaterGreaterPercent<string, Unit, AST.commonToken>(Primitives.attempt<string, Unit>(CharParsers.pstring<Unit>(pattern)), token);
      }
    }
    
    /// <summary>
    /// Function object that runs Parser.comment on the stream and returns the comment text as a
    /// string.
    /// </summary>
    [Serializable()]
    internal sealed class CommentParser : FSharpFunc<CharStream<Unit>, Reply<string>> {
      [DebuggerNonUserCode()]
      internal CommentParser() {
      }
      
      public override Reply<string> Invoke(CharStream<Unit> stream) {
        return Parser.comment<Unit>(stream);
      }
    }
    
    /// <summary>
    /// Wraps comment text into a COMMENT commonToken. commonTokenParsers applies it to
    /// CommentParser's result.
    /// </summary>
    [Serializable()]
    internal sealed class ToCommentToken : FSharpFunc<string, AST.commonToken> {
      [DebuggerNonUserCode()]
      internal ToCommentToken() {
      }
      
      public override AST.commonToken Invoke(string text) {
        return AST.commonToken.NewCOMMENT(text);
      }
    }
    
    /// <summary>
    /// Lifts a commonToken into the date token type, so common tokens can sit in the same list as
    /// date-specific ones.
    /// </summary>
    [Serializable()]
    internal sealed class ToDateToken : FSharpFunc<AST.commonToken, AST.dateToken> {
      [DebuggerNonUserCode()]
      internal ToDateToken() {
      }
      
      public override AST.dateToken Invoke(AST.commonToken token) {
        return AST.dateToken.NewDATE_COMMON_TOKEN(token);
      }
    }
    
    /// <summary>
    /// Wraps a list of date tokens into a DatePictureClause. This has the shape of the pc argument
    /// of simplePictureClauseParserBuilder.
    /// </summary>
    [Serializable()]
    internal sealed class DatePictureClauseBuilder : FSharpFunc<FSharpList<AST.dateToken>, AST.simplePictureClause> {
      [DebuggerNonUserCode()]
      internal DatePictureClauseBuilder() {
      }
      
      public override AST.simplePictureClause Invoke(FSharpList<AST.dateToken> tokens) {
        return AST.simplePictureClause.NewDatePictureClause(tokens);
      }
    }
    
    /// <summary>
    /// Lifts a commonToken into the time token type.
    /// </summary>
    [Serializable()]
    internal sealed class ToTimeToken : FSharpFunc<AST.commonToken, AST.timeToken> {
      [DebuggerNonUserCode()]
      internal ToTimeToken() {
      }
      
      public override AST.timeToken Invoke(AST.commonToken token) {
        return AST.timeToken.NewTIME_COMMON_TOKEN(token);
      }
    }
    
    /// <summary>
    /// Wraps a list of time tokens into a TimePictureClause.
    /// </summary>
    [Serializable()]
    internal sealed class TimePictureClauseBuilder : FSharpFunc<FSharpList<AST.timeToken>, AST.simplePictureClause> {
      [DebuggerNonUserCode()]
      internal TimePictureClauseBuilder() {
      }
      
      public override AST.simplePictureClause Invoke(FSharpList<AST.timeToken> tokens) {
        return AST.simplePictureClause.NewTimePictureClause(tokens);
      }
    }
    
    /// <summary>
    /// Lifts a commonToken into the numeric token type.
    /// </summary>
    [Serializable()]
    internal sealed class ToNumToken : FSharpFunc<AST.commonToken, AST.numToken> {
      [DebuggerNonUserCode()]
      internal ToNumToken() {
      }
      
      public override AST.numToken Invoke(AST.commonToken token) {
        return AST.numToken.NewNUM_COMMON_TOKEN(token);
      }
    }
    
    /// <summary>
    /// Wraps a list of numeric tokens into a NumericPictureClause.
    /// </summary>
    [Serializable()]
    internal sealed class NumericPictureClauseBuilder : FSharpFunc<FSharpList<AST.numToken>, AST.simplePictureClause> {
      [DebuggerNonUserCode()]
      internal NumericPictureClauseBuilder() {
      }
      
      public override AST.simplePictureClause Invoke(FSharpList<AST.numToken> tokens) {
        return AST.simplePictureClause.NewNumericPictureClause(tokens);
      }
    }
    
    /// <summary>
    /// Lifts a commonToken into the text token type.
    /// </summary>
    [Serializable()]
    internal sealed class ToTextToken : FSharpFunc<AST.commonToken, AST.textToken> {
      [DebuggerNonUserCode()]
      internal ToTextToken() {
      }
      
      public override AST.textToken Invoke(AST.commonToken token) {
        return AST.textToken.NewTEXT_COMMON_TOKEN(token);
      }
    }
    
    /// <summary>
    /// Wraps a list of text tokens into a TextPictureClause.
    /// </summary>
    [Serializable()]
    internal sealed class TextPictureClauseBuilder : FSharpFunc<FSharpList<AST.textToken>, AST.simplePictureClause> {
      [DebuggerNonUserCode()]
      internal TextPictureClauseBuilder() {
      }
      
      public override AST.simplePictureClause Invoke(FSharpList<AST.textToken> tokens) {
        return AST.simplePictureClause.NewTextPictureClause(tokens);
      }
    }
    
    /// <summary>
    /// Does the same mapping as ToNumToken. Null clauses keep numToken elements, so only
    /// NullPictureClauseBuilder marks the list as a null clause.
    /// </summary>
    [Serializable()]
    internal sealed class ToNullToken : FSharpFunc<AST.commonToken, AST.numToken> {
      [DebuggerNonUserCode()]
      internal ToNullToken() {
      }
      
      public override AST.numToken Invoke(AST.commonToken token) {
        return AST.numToken.NewNUM_COMMON_TOKEN(token);
      }
    }
    
    /// <summary>
    /// Wraps a numToken list into a NullPictureClause.
    /// </summary>
    [Serializable()]
    internal sealed class NullPictureClauseBuilder : FSharpFunc<FSharpList<AST.numToken>, AST.simplePictureClause> {
      [DebuggerNonUserCode()]
      internal NullPictureClauseBuilder() {
      }
      
      public override AST.simplePictureClause Invoke(FSharpList<AST.numToken> tokens) {
        return AST.simplePictureClause.NewNullPictureClause(tokens);
      }
    }
    
    /// <summary>
    /// Does the same mapping as ToNumToken. Only ZeroPictureClauseBuilder marks the list as a zero
    /// clause.
    /// </summary>
    [Serializable()]
    internal sealed class ToZeroToken : FSharpFunc<AST.commonToken, AST.numToken> {
      [DebuggerNonUserCode()]
      internal ToZeroToken() {
      }
      
      public override AST.numToken Invoke(AST.commonToken token) {
        return AST.numToken.NewNUM_COMMON_TOKEN(token);
      }
    }
    
    /// <summary>
    /// Wraps a numToken list into a ZeroPictureClause.
    /// </summary>
    [Serializable()]
    internal sealed class ZeroPictureClauseBuilder : FSharpFunc<FSharpList<AST.numToken>, AST.simplePictureClause> {
      [DebuggerNonUserCode()]
      internal ZeroPictureClauseBuilder() {
      }
      
      public override AST.simplePictureClause Invoke(FSharpList<AST.numToken> tokens) {
        return AST.simplePictureClause.NewZeroPictureClause(tokens);
      }
    }
    
    /// <summary>
    /// Parser that reads Parser.simplePictureClauseImpl each time it runs instead of storing it.
    /// The lookup therefore happens at parse time, not when this object is created. A grammar rule
    /// can hold this forwarder even if ParserStartup had not yet assigned the target when the rule
    /// was built, and a rule can refer to itself.
    /// </summary>
    [Serializable()]
    internal sealed class SimplePictureClauseForwarder : FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> {
      [DebuggerNonUserCode()]
      internal SimplePictureClauseForwarder() {
      }
      
      /// <summary>
      /// Gets the current parser through the property and applies it to the same stream. The reply,
      /// including any failure, is returned unchanged.
      /// </summary>
      public override Reply<AST.simplePictureClause> Invoke(CharStream<Unit> stream) {
        return Parser.simplePictureClauseImpl.Invoke(stream);
      }
    }
    
    /// <summary>
    /// Turns a (pattern, predefinedPictureClause) pair into an exact, backtracking string match
    /// that returns the predefined value. Its parameters match the element type of
    /// PredefinedPictureClauseTokens.
    /// </summary>
    [Serializable()]
    internal sealed class PredefinedPictureClauseParserBuilder : OptimizedClosures.FSharpFunc<string, AST.predefinedPictureClause, FSharpFunc<CharStream<Unit>, Reply<AST.predefinedPictureClause>>> {
      [DebuggerNonUserCode()]
      internal PredefinedPictureClauseParserBuilder() {
      }
      
      public override FSharpFunc<CharStream<Unit>, Reply<AST.predefinedPictureClause>> Invoke(string pattern, AST.predefinedPictureClause token) {
        return Primitives.op_GreaterGreaterPercent<string, Unit, AST.predefinedPictureClause>(Primitives.attempt<string, Unit>(CharParsers.pstring<Unit>(pattern)), token);
      }
    }
    
    /// <summary>
    /// Lifts a commonToken into a textToken for text parts.
    /// </summary>
    [Serializable()]
    internal sealed class ToTextPartToken : FSharpFunc<AST.commonToken, AST.textToken> {
      [DebuggerNonUserCode()]
      internal ToTextPartToken() {
      }
      
      public override AST.textToken Invoke(AST.commonToken token) {
        return AST.textToken.NewTEXT_COMMON_TOKEN(token);
      }
    }
    
    /// <summary>
    /// Turns a (pattern, textToken) pair into an exact string match that returns the token. attempt
    /// leaves the stream position unchanged when the match fails.
    /// </summary>
    [Serializable()]
    internal sealed class TextPartParserBuilder : OptimizedClosures.FSharpFunc<string, AST.textToken, FSharpFunc<CharStream<Unit>, Reply<AST.textToken>>> {
      [DebuggerNonUserCode()]
      internal TextPartParserBuilder() {
      }
      
      public override FSharpFunc<CharStream<Unit>, Reply<AST.textToken>> Invoke(string pattern, AST.textToken token) {
        return Primitives.op_GreaterGreaterPercent<string, Unit, AST.textToken>(Primitives.attempt<string, Unit>(CharParsers.pstring<Unit>(pattern)), token);
      }
    }
    
    /// <summary>
    /// Lifts a commonToken into a textToken inside compound text clauses.
    /// </summary>
    [Serializable()]
    internal sealed class ToCompoundTextToken : FSharpFunc<AST.commonToken, AST.textToken> {
      [DebuggerNonUserCode()]
      internal ToCompoundTextToken() {
      }
      
      public override AST.textToken Invoke(AST.commonToken token) {
        return AST.textToken.NewTEXT_COMMON_TOKEN(token);
      }
    }
    
    /// <summary>
    /// Flattens a list of text-token lists into one list while keeping order. For example, [[a; b];
    /// []; [c]] becomes [a; b; c], so empty runs leave nothing behind.
    /// </summary>
    [Serializable()]
    internal sealed class ConcatTextTokens : FSharpFunc<FSharpList<FSharpList<AST.textToken>>, FSharpList<AST.textToken>> {
      [DebuggerNonUserCode()]
      internal ConcatTextTokens() {
      }
      
      public override FSharpList<AST.textToken> Invoke(FSharpList<FSharpList<AST.textToken>> lists) {
        return ListModule.Concat<AST.textToken>(lists);
      }
    }
    
    /// <summary>
    /// Wraps the flattened text tokens of a compound into a TextPictureClause, the same case a
    /// simple text clause uses.
    /// </summary>
    [Serializable()]
    internal sealed class CompoundTextPictureClauseBuilder : FSharpFunc<FSharpList<AST.textToken>, AST.simplePictureClause> {
      [DebuggerNonUserCode()]
      internal CompoundTextPictureClauseBuilder() {
      }
      
      public override AST.simplePictureClause Invoke(FSharpList<AST.textToken> tokens) {
        return AST.simplePictureClause.NewTextPictureClause(tokens);
      }
    }
    
    /// <summary>
    /// Lifts a commonToken into a numToken for numeric parts.
    /// </summary>
    [Serializable()]
    internal sealed class ToNumPartToken : FSharpFunc<AST.commonToken, AST.numToken> {
      [DebuggerNonUserCode()]
      internal ToNumPartToken() {
      }
      
      public override AST.numToken Invoke(AST.commonToken token) {
        return AST.numToken.NewNUM_COMMON_TOKEN(token);
      }
    }
    
    /// <summary>
    /// Turns a (pattern, numToken) pair into an exact, backtracking string match that returns the
    /// token.
    /// </summary>
    [Serializable()]
    internal sealed class NumPartParserBuilder : OptimizedClosures.FSharpFunc<string, AST.numToken, FSharpFunc<CharStream<Unit>, Reply<AST.numToken>>> {
      [DebuggerNonUserCode()]
      internal NumPartParserBuilder() {
      }
      
      public override FSharpFunc<CharStream<Unit>, Reply<AST.numToken>> Invoke(string pattern, AST.numToken token) {
        return Primitives.op_GreaterGreaterPercent<string, Unit, AST.numToken>(Primitives.attempt<string, Unit>(CharParsers.pstring<Unit>(pattern)), token);
      }
    }
    
    /// <summary>
    /// Lifts a commonToken into a numToken inside compound numeric clauses.
    /// </summary>
    [Serializable()]
    internal sealed class ToCompoundNumToken : FSharpFunc<AST.commonToken, AST.numToken> {
      [DebuggerNonUserCode()]
      internal ToCompoundNumToken() {
      }
      
      public override AST.numToken Invoke(AST.commonToken token) {
        return AST.numToken.NewNUM_COMMON_TOKEN(token);
      }
    }
    
    /// <summary>
    /// Concatenates numeric token lists in order. [[x]; [y; z]] gives [x; y; z].
    /// </summary>
    [Serializable()]
    internal sealed class ConcatNumTokens : FSharpFunc<FSharpList<FSharpList<AST.numToken>>, FSharpList<AST.numToken>> {
      [DebuggerNonUserCode()]
      internal ConcatNumTokens() {
      }
      
      public override FSharpList<AST.numToken> Invoke(FSharpList<FSharpList<AST.numToken>> lists) {
        return ListModule.Concat<AST.numToken>(lists);
      }
    }
    
    /// <summary>
    /// Wraps flattened numeric tokens into a NumericPictureClause.
    /// </summary>
    [Serializable()]
    internal sealed class CompoundNumericPictureClauseBuilder : FSharpFunc<FSharpList<AST.numToken>, AST.simplePictureClause> {
      [DebuggerNonUserCode()]
      internal CompoundNumericPictureClauseBuilder() {
      }
      
      public override AST.simplePictureClause Invoke(FSharpList<AST.numToken> tokens) {
        return AST.simplePictureClause.NewNumericPictureClause(tokens);
      }
    }
    
    /// <summary>
    /// Lifts a commonToken into a dateToken for date parts.
    /// </summary>
    [Serializable()]
    internal sealed class ToDatePartToken : FSharpFunc<AST.commonToken, AST.dateToken> {
      [DebuggerNonUserCode()]
      internal ToDatePartToken() {
      }
      
      public override AST.dateToken Invoke(AST.commonToken token) {
        return AST.dateToken.NewDATE_COMMON_TOKEN(token);
      }
    }
    
    /// <summary>
    /// Turns a (pattern, dateToken) pair into an exact, backtracking string match that returns the
    /// token.
    /// </summary>
    [Serializable()]
    internal sealed class DatePartParserBuilder : OptimizedClosures.FSharpFunc<string, AST.dateToken, FSharpFunc<CharStream<Unit>, Reply<AST.dateToken>>> {
      [DebuggerNonUserCode()]
      internal DatePartParserBuilder() {
      }
      
      public override FSharpFunc<CharStream<Unit>, Reply<AST.dateToken>> Invoke(string pattern, AST.dateToken token) {
        return Primitives.op_GreaterGreaterPercent<string, Unit, AST.dateToken>(Primitives.attempt<string, Unit>(CharParsers.pstring<Unit>(pattern)), token);
      }
    }
    
    /// <summary>
    /// Lifts a commonToken into a dateToken inside compound date clauses.
    /// </summary>
    [Serializable()]
    internal sealed class ToCompoundDateToken : FSharpFunc<AST.commonToken, AST.dateToken> {
      [DebuggerNonUserCode()]
      internal ToCompoundDateToken() {
      }
      
      public override AST.dateToken Invoke(AST.commonToken token) {
        return AST.dateToken.NewDATE_COMMON_TOKEN(token);
      }
    }
    
    /// <summary>
    /// Concatenates date token lists in order, dropping empty inner lists by construction.
    /// </summary>
    [Serializable()]
    internal sealed class ConcatDateTokens : FSharpFunc<FSharpList<FSharpList<AST.dateToken>>, FSharpList<AST.dateToken>> {
      [DebuggerNonUserCode()]
      internal ConcatDateTokens() {
      }
      
      public override FSharpList<AST.dateToken> Invoke(FSharpList<FSharpList<AST.dateToken>> lists) {
        return ListModule.Concat<AST.dateToken>(lists);
      }
    }
    
    /// <summary>
    /// Wraps flattened date tokens into a DatePictureClause.
    /// </summary>
    [Serializable()]
    internal sealed class CompoundDatePictureClauseBuilder : FSharpFunc<FSharpList<AST.dateToken>, AST.simplePictureClause> {
      [DebuggerNonUserCode()]
      internal CompoundDatePictureClauseBuilder() {
      }
      
      public override AST.simplePictureClause Invoke(FSharpList<AST.dateToken> tokens) {
        return AST.simplePictureClause.NewDatePictureClause(tokens);
      }
    }
    
    /// <summary>
    /// Lifts a commonToken into a timeToken for time parts.
    /// </summary>
    [Serializable()]
    internal sealed class ToTimePartToken : FSharpFunc<AST.commonToken, AST.timeToken> {
      [DebuggerNonUserCode()]
      internal ToTimePartToken() {
      }
      
      public override AST.timeToken Invoke(AST.commonToken token) {
        return AST.timeToken.NewTIME_COMMON_TOKEN(token);
      }
    }
    
    /// <summary>
    /// Turns a (pattern, timeToken) pair into an exact, backtracking string match that returns the
    /// token.
    /// </summary>
    [Serializable()]
    internal sealed class TimePartParserBuilder : OptimizedClosures.FSharpFunc<string, AST.timeToken, FSharpFunc<CharStream<Unit>, Reply<AST.timeToken>>> {
      [DebuggerNonUserCode()]
      internal TimePartParserBuilder() {
      }
      
      public override FSharpFunc<CharStream<Unit>, Reply<AST.timeToken>> Invoke(string pattern, AST.timeToken token) {
        return Primitives.op_GreaterGreaterPercent<string, Unit, AST.timeToken>(Primitives.attempt<string, Unit>(CharParsers.pstring<Unit>(pattern)), token);
      }
    }
    
    /// <summary>
    /// Lifts a commonToken into a timeToken inside compound time clauses.
    /// </summary>
    [Serializable()]
    internal sealed class ToCompoundTimeToken : FSharpFunc<AST.commonToken, AST.timeToken> {
      [DebuggerNonUserCode()]
      internal ToCompoundTimeToken() {
      }
      
      public override AST.timeToken Invoke(AST.commonToken token) {
        return AST.timeToken.NewTIME_COMMON_TOKEN(token);
      }
    }
    
    /// <summary>
    /// Concatenates time token lists in order.
    /// </summary>
    [Serializable()]
    internal sealed class ConcatTimeTokens : FSharpFunc<FSharpList<FSharpList<AST.timeToken>>, FSharpList<AST.timeToken>> {
      [DebuggerNonUserCode()]
      internal ConcatTimeTokens() {
      }
      
      public override FSharpList<AST.timeToken> Invoke(FSharpList<FSharpList<AST.timeToken>> lists) {
        return ListModule.Concat<AST.timeToken>(lists);
      }
    }
    
    /// <summary>
    /// Wraps flattened time tokens into a TimePictureClause.
    /// </summary>
    [Serializable()]
    internal sealed class CompoundTimePictureClauseBuilder : FSharpFunc<FSharpList<AST.timeToken>, AST.simplePictureClause> {
      [DebuggerNonUserCode()]
      internal CompoundTimePictureClauseBuilder() {
      }
      
      public override AST.simplePictureClause Invoke(FSharpList<AST.timeToken> tokens) {
        return AST.simplePictureClause.NewTimePictureClause(tokens);
      }
    }
    
    /// <summary>
    /// Lifts a commonToken into a numToken for null parts.
    /// </summary>
    [Serializable()]
    internal sealed class ToNullPartToken : FSharpFunc<AST.commonToken, AST.numToken> {
      [DebuggerNonUserCode()]
      internal ToNullPartToken() {
      }
      
      public override AST.numToken Invoke(AST.commonToken token) {
        return AST.numToken.NewNUM_COMMON_TOKEN(token);
      }
    }
    
    /// <summary>
    /// Turns a (pattern, numToken) pair into an exact, backtracking string match for null parts.
    /// </summary>
    [Serializable()]
    internal sealed class NullPartParserBuilder : OptimizedClosures.FSharpFunc<string, AST.numToken, FSharpFunc<CharStream<Unit>, Reply<AST.numToken>>> {
      [DebuggerNonUserCode()]
      internal NullPartParserBuilder() {
      }
      
      public override FSharpFunc<CharStream<Unit>, Reply<AST.numToken>> Invoke(string pattern, AST.numToken token) {
        return Primitives.op_GreaterGreaterPercent<string, Unit, AST.numToken>(Primitives.attempt<string, Unit>(CharParsers.pstring<Unit>(pattern)), token);
      }
    }
    
    /// <summary>
    /// Lifts a commonToken into a numToken inside compound null clauses.
    /// </summary>
    [Serializable()]
    internal sealed class ToCompoundNullToken : FSharpFunc<AST.commonToken, AST.numToken> {
      [DebuggerNonUserCode()]
      internal ToCompoundNullToken() {
      }
      
      public override AST.numToken Invoke(AST.commonToken token) {
        return AST.numToken.NewNUM_COMMON_TOKEN(token);
      }
    }
    
    /// <summary>
    /// Concatenates null-clause token lists, which are numToken lists, in order.
    /// </summary>
    [Serializable()]
    internal sealed class ConcatNullTokens : FSharpFunc<FSharpList<FSharpList<AST.numToken>>, FSharpList<AST.numToken>> {
      [DebuggerNonUserCode()]
      internal ConcatNullTokens() {
      }
      
      public override FSharpList<AST.numToken> Invoke(FSharpList<FSharpList<AST.numToken>> lists) {
        return ListModule.Concat<AST.numToken>(lists);
      }
    }
    
    /// <summary>
    /// Wraps flattened tokens into a NullPictureClause. This is the only place in the compound path
    /// where the null meaning is attached.
    /// </summary>
    [Serializable()]
    internal sealed class CompoundNullPictureClauseBuilder : FSharpFunc<FSharpList<AST.numToken>, AST.simplePictureClause> {
      [DebuggerNonUserCode()]
      internal CompoundNullPictureClauseBuilder() {
      }
      
      public override AST.simplePictureClause Invoke(FSharpList<AST.numToken> tokens) {
        return AST.simplePictureClause.NewNullPictureClause(tokens);
      }
    }
    
    /// <summary>
    /// Lifts a commonToken into a numToken for zero parts.
    /// </summary>
    [Serializable()]
    internal sealed class ToZeroPartToken : FSharpFunc<AST.commonToken, AST.numToken> {
      [DebuggerNonUserCode()]
      internal ToZeroPartToken() {
      }
      
      public override AST.numToken Invoke(AST.commonToken token) {
        return AST.numToken.NewNUM_COMMON_TOKEN(token);
      }
    }
    
    /// <summary>
    /// Turns a (pattern, numToken) pair into an exact, backtracking string match for zero parts.
    /// </summary>
    [Serializable()]
    internal sealed class ZeroPartParserBuilder : OptimizedClosures.FSharpFunc<string, AST.numToken, FSharpFunc<CharStream<Unit>, Reply<AST.numToken>>> {
      [DebuggerNonUserCode()]
      internal ZeroPartParserBuilder() {
      }
      
      public override FSharpFunc<CharStream<Unit>, Reply<AST.numToken>> Invoke(string pattern, AST.numToken token) {
        return Primitives.op_GreaterGreaterPercent<string, Unit, AST.numToken>(Primitives.attempt<string, Unit>(CharParsers.pstring<Unit>(pattern)), token);
      }
    }
    
    /// <summary>
    /// Lifts a commonToken into a numToken inside compound zero clauses.
    /// </summary>
    [Serializable()]
    internal sealed class ToCompoundZeroToken : FSharpFunc<AST.commonToken, AST.numToken> {
      [DebuggerNonUserCode()]
      internal ToCompoundZeroToken() {
      }
      
      public override AST.numToken Invoke(AST.commonToken token) {
        return AST.numToken.NewNUM_COMMON_TOKEN(token);
      }
    }
    
    /// <summary>
    /// Concatenates zero-clause token lists in order.
    /// </summary>
    [Serializable()]
    internal sealed class ConcatZeroTokens : FSharpFunc<FSharpList<FSharpList<AST.numToken>>, FSharpList<AST.numToken>> {
      [DebuggerNonUserCode()]
      internal ConcatZeroTokens() {
      }
      
      public override FSharpList<AST.numToken> Invoke(FSharpList<FSharpList<AST.numToken>> lists) {
        return ListModule.Concat<AST.numToken>(lists);
      }
    }
    
    /// <summary>
    /// Wraps flattened tokens into a ZeroPictureClause.
    /// </summary>
    [Serializable()]
    internal sealed class CompoundZeroPictureClauseBuilder : FSharpFunc<FSharpList<AST.numToken>, AST.simplePictureClause> {
      [DebuggerNonUserCode()]
      internal CompoundZeroPictureClauseBuilder() {
      }
      
      public override AST.simplePictureClause Invoke(FSharpList<AST.numToken> tokens) {
        return AST.simplePictureClause.NewZeroPictureClause(tokens);
      }
    }
    
    /// <summary>
    /// Reads Parser.singleTypeCompoundPictureClauseImpl on every call, so the target parser is
    /// looked up at parse time rather than when this forwarder is created.
    /// </summary>
    [Serializable()]
    internal sealed class SingleTypeCompoundForwarder : FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> {
      [DebuggerNonUserCode()]
      internal SingleTypeCompoundForwarder() {
      }
      
      public override Reply<AST.simplePictureClause> Invoke(CharStream<Unit> stream) {
        return Parser.singleTypeCompoundPictureClauseImpl.Invoke(stream);
      }
    }
    
    /// <summary>
    /// Lifts a commonToken into a dateToken for a date part of a mixed compound.
    /// </summary>
    [Serializable()]
    internal sealed class ToCompoundDatePartToken : FSharpFunc<AST.commonToken, AST.dateToken> {
      [DebuggerNonUserCode()]
      internal ToCompoundDatePartToken() {
      }
      
      public override AST.dateToken Invoke(AST.commonToken token) {
        return AST.dateToken.NewDATE_COMMON_TOKEN(token);
      }
    }
    
    /// <summary>
    /// Wraps date tokens as the date case of simpleCompoundPictureClausePart, the level below a
    /// compound item.
    /// </summary>
    [Serializable()]
    internal sealed class DateCompoundPartBuilder : FSharpFunc<FSharpList<AST.dateToken>, AST.simpleCompoundPictureClausePart> {
      [DebuggerNonUserCode()]
      internal DateCompoundPartBuilder() {
      }
      
      public override AST.simpleCompoundPictureClausePart Invoke(FSharpList<AST.dateToken> tokens) {
        return AST.simpleCompoundPictureClausePart.NewDateCompoundPictureClause(tokens);
      }
    }
    
    /// <summary>
    /// Lifts a commonToken into a timeToken for a time part of a mixed compound.
    /// </summary>
    [Serializable()]
    internal sealed class ToCompoundTimePartToken : FSharpFunc<AST.commonToken, AST.timeToken> {
      [DebuggerNonUserCode()]
      internal ToCompoundTimePartToken() {
      }
      
      public override AST.timeToken Invoke(AST.commonToken token) {
        return AST.timeToken.NewTIME_COMMON_TOKEN(token);
      }
    }
    
    /// <summary>
    /// Wraps time tokens as the time case of simpleCompoundPictureClausePart.
    /// </summary>
    [Serializable()]
    internal sealed class TimeCompoundPartBuilder : FSharpFunc<FSharpList<AST.timeToken>, AST.simpleCompoundPictureClausePart> {
      [DebuggerNonUserCode()]
      internal TimeCompoundPartBuilder() {
      }
      
      public override AST.simpleCompoundPictureClausePart Invoke(FSharpList<AST.timeToken> tokens) {
        return AST.simpleCompoundPictureClausePart.NewTimeCompoundPictureClause(tokens);
      }
    }
    
    /// <summary>
    /// Lifts a compound part into a compound item. This wrapping is the same as in
    /// CompoundFromTimePart; the part's own case is what keeps date and time apart.
    /// </summary>
    [Serializable()]
    internal sealed class CompoundFromDatePart : FSharpFunc<AST.simpleCompoundPictureClausePart, AST.simpleCompoundPictureClause> {
      [DebuggerNonUserCode()]
      internal CompoundFromDatePart() {
      }
      
      public override AST.simpleCompoundPictureClause Invoke(AST.simpleCompoundPictureClausePart part) {
        return AST.simpleCompoundPictureClause.NewSimpleCompoundPictureClause(part);
      }
    }
    
    /// <summary>
    /// Lifts a time part into a compound item, in the same way CompoundFromDatePart lifts a date
    /// part.
    /// </summary>
    [Serializable()]
    internal sealed class CompoundFromTimePart : FSharpFunc<AST.simpleCompoundPictureClausePart, AST.simpleCompoundPictureClause> {
      [DebuggerNonUserCode()]
      internal CompoundFromTimePart() {
      }
      
      public override AST.simpleCompoundPictureClause Invoke(AST.simpleCompoundPictureClausePart part) {
        return AST.simpleCompoundPictureClause.NewSimpleCompoundPictureClause(part);
      }
    }
    
    /// <summary>
    /// Runs Parser.comment so that comments can appear as items between the parts of a mixed
    /// compound.
    /// </summary>
    [Serializable()]
    internal sealed class CompoundCommentParser : FSharpFunc<CharStream<Unit>, Reply<string>> {
      [DebuggerNonUserCode()]
      internal CompoundCommentParser() {
      }
      
      public override Reply<string> Invoke(CharStream<Unit> stream) {
        return Parser.comment<Unit>(stream);
      }
    }
    
    /// <summary>
    /// Stores comment text as a comment item of a compound clause, keeping it apart from clause
    /// parts and literals.
    /// </summary>
    [Serializable()]
    internal sealed class CompoundFromComment : FSharpFunc<string, AST.simpleCompoundPictureClause> {
      [DebuggerNonUserCode()]
      internal CompoundFromComment() {
      }
      
      public override AST.simpleCompoundPictureClause Invoke(string text) {
        return AST.simpleCompoundPictureClause.NewSimpleCompoundPictureClauseComment(text);
      }
    }
    
    /// <summary>
    /// Stores matched literal text unchanged as a literal item of a compound clause.
    /// </summary>
    [Serializable()]
    internal sealed class CompoundFromLiteral : FSharpFunc<string, AST.simpleCompoundPictureClause> {
      [DebuggerNonUserCode()]
      internal CompoundFromLiteral() {
      }
      
      public override AST.simpleCompoundPictureClause Invoke(string text) {
        return AST.simpleCompoundPictureClause.NewSimpleCompoundPictureClauseLiteral(text);
      }
    }
    
    /// <summary>
    /// Reads Parser.multiTypeCompoundPictureClauseItem on each call, so repetition over compound
    /// items can refer to the item parser before ParserStartup assigns it.
    /// </summary>
    [Serializable()]
    internal sealed class MultiTypeCompoundForwarder : FSharpFunc<CharStream<Unit>, Reply<AST.simpleCompoundPictureClause>> {
      [DebuggerNonUserCode()]
      internal MultiTypeCompoundForwarder() {
      }
      
      public override Reply<AST.simpleCompoundPictureClause> Invoke(CharStream<Unit> stream) {
        return Parser.multiTypeCompoundPictureClauseItem.Invoke(stream);
      }
    }
    
    /// <summary>
    /// Turns a (pattern, predefinedPictureClause) pair into an exact, backtracking match for use in
    /// locale-specific clauses. It behaves like PredefinedPictureClauseParserBuilder.
    /// </summary>
    [Serializable()]
    internal sealed class LocalePredefinedParserBuilder : OptimizedClosures.FSharpFunc<string, AST.predefinedPictureClause, FSharpFunc<CharStream<Unit>, Reply<AST.predefinedPictureClause>>> {
      [DebuggerNonUserCode()]
      internal LocalePredefinedParserBuilder() {
      }
      
      public override FSharpFunc<CharStream<Unit>, Reply<AST.predefinedPictureClause>> Invoke(string pattern, AST.predefinedPictureClause token) {
        return Primitives.op_GreaterGreaterPercent<string, Unit, AST.predefinedPictureClause>(Primitives.attempt<string, Unit>(CharParsers.pstring<Unit>(pattern)), token);
      }
    }
    
    /// <summary>
    /// Reads Parser.localeCharParser on each call and returns the single char it parses.
    /// </summary>
    [Serializable()]
    internal sealed class LocaleCharForwarder : FSharpFunc<CharStream<Unit>, Reply<char>> {
      [DebuggerNonUserCode()]
      internal LocaleCharForwarder() {
      }
      
      public override Reply<char> Invoke(CharStream<Unit> stream) {
        return Parser.localeCharParser.Invoke(stream);
      }
    }
    
    /// <summary>
    /// Builds a locale-specific predefined clause from a tuple whose first item is the predefined
    /// clause and whose second is the locale string. The order differs from
    /// LocaleSpecificFromSimple, where the string comes first.
    /// </summary>
    [Serializable()]
    internal sealed class LocaleSpecificFromPredefined : FSharpFunc<Tuple<AST.predefinedPictureClause, string>, AST.localeSpecificPictureClause> {
      [DebuggerNonUserCode()]
      internal LocaleSpecificFromPredefined() {
      }
      
      public override AST.localeSpecificPictureClause Invoke(Tuple<AST.predefinedPictureClause, string> tupledArg) {
        AST.predefinedPictureClause clause = tupledArg.Item1;
        string locale = tupledArg.Item2;
        return AST.localeSpecificPictureClause.NewLocaleSpecificPredefinedPictureClause(clause, locale);
      }
    }
    
    /// <summary>
    /// Adapts a (category, parser) pair into a parser of (string, simplePictureClause) tuples by
    /// calling Parser.localeSpecificPictureClauseBuilder. The output type matches the input of
    /// LocaleSpecificFromSimple.
    /// </summary>
    [Serializable()]
    internal sealed class LocaleSpecificPictureClauseBuilderClosure : OptimizedClosures.FSharpFunc<string, FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>>, FSharpFunc<CharStream<Unit>, Reply<Tuple<string, AST.simplePictureClause>>>> {
      [DebuggerNonUserCode()]
      internal LocaleSpecificPictureClauseBuilderClosure() {
      }
      
      public override FSharpFunc<CharStream<Unit>, Reply<Tuple<string, AST.simplePictureClause>>> Invoke(string category, FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> pictureClauseParser) {
        return Parser.localeSpecificPictureClauseBuilder<AST.simplePictureClause, Unit>(category, pictureClauseParser);
      }
    }
    
    /// <summary>
    /// Builds a locale-specific simple clause from a tuple whose first item is the locale string
    /// and whose second is the clause.
    /// </summary>
    [Serializable()]
    internal sealed class LocaleSpecificFromSimple : FSharpFunc<Tuple<string, AST.simplePictureClause>, AST.localeSpecificPictureClause> {
      [DebuggerNonUserCode()]
      internal LocaleSpecificFromSimple() {
      }
      
      public override AST.localeSpecificPictureClause Invoke(Tuple<string, AST.simplePictureClause> tupledArg) {
        string locale = tupledArg.Item1;
        AST.simplePictureClause clause = tupledArg.Item2;
        return AST.localeSpecificPictureClause.NewLocaleSpecificSimplePictureClause(locale, clause);
      }
    }
    
    /// <summary>
    /// Reads Parser.localeSpecificPictureClauseImpl on each call, deferring the lookup until input
    /// is parsed.
    /// </summary>
    [Serializable()]
    internal sealed class LocaleSpecificPictureClauseForwarder : FSharpFunc<CharStream<Unit>, Reply<AST.localeSpecificPictureClause>> {
      [DebuggerNonUserCode()]
      internal LocaleSpecificPictureClauseForwarder() {
      }
      
      public override Reply<AST.localeSpecificPictureClause> Invoke(CharStream<Unit> stream) {
        return Parser.localeSpecificPictureClauseImpl.Invoke(stream);
      }
    }
    
    /// <summary>
    /// Lifts one locale-specific clause into an item of a locale-specific compound list.
    /// </summary>
    [Serializable()]
    internal sealed class LocaleCompoundFromLocaleSpecific : FSharpFunc<AST.localeSpecificPictureClause, AST.simpleLocaleSpecificCompoundPictureClause> {
      [DebuggerNonUserCode()]
      internal LocaleCompoundFromLocaleSpecific() {
      }
      
      public override AST.simpleLocaleSpecificCompoundPictureClause Invoke(AST.localeSpecificPictureClause clause) {
        return AST.simpleLocaleSpecificCompoundPictureClause.NewSimpleLocaleSpecificCompoundPictureClause(clause);
      }
    }
    
    /// <summary>
    /// Runs Parser.comment so that comments can sit between the items of a locale-specific
    /// compound.
    /// </summary>
    [Serializable()]
    internal sealed class LocaleCompoundCommentParser : FSharpFunc<CharStream<Unit>, Reply<string>> {
      [DebuggerNonUserCode()]
      internal LocaleCompoundCommentParser() {
      }
      
      public override Reply<string> Invoke(CharStream<Unit> stream) {
        return Parser.comment<Unit>(stream);
      }
    }
    
    /// <summary>
    /// Stores comment text as a comment item of a locale-specific compound.
    /// </summary>
    [Serializable()]
    internal sealed class LocaleCompoundFromComment : FSharpFunc<string, AST.simpleLocaleSpecificCompoundPictureClause> {
      [DebuggerNonUserCode()]
      internal LocaleCompoundFromComment() {
      }
      
      public override AST.simpleLocaleSpecificCompoundPictureClause Invoke(string text) {
        return AST.simpleLocaleSpecificCompoundPictureClause.NewSimpleLocaleSpecificCompoundPictureClauseComment(text);
      }
    }
    
    /// <summary>
    /// Stores literal text unchanged as a literal item of a locale-specific compound.
    /// </summary>
    [Serializable()]
    internal sealed class LocaleCompoundFromLiteral : FSharpFunc<string, AST.simpleLocaleSpecificCompoundPictureClause> {
      [DebuggerNonUserCode()]
      internal LocaleCompoundFromLiteral() {
      }
      
      public override AST.simpleLocaleSpecificCompoundPictureClause Invoke(string text) {
        return AST.simpleLocaleSpecificCompoundPictureClause.NewSimpleLocaleSpecificCompoundPictureClauseLiteral(text);
      }
    }
    
    /// <summary>
    /// Reads Parser.localeSpecificCompoundPictureClauseItem on each call, deferring the lookup
    /// until input is parsed.
    /// </summary>
    [Serializable()]
    internal sealed class LocaleSpecificCompoundForwarder : FSharpFunc<CharStream<Unit>, Reply<AST.simpleLocaleSpecificCompoundPictureClause>> {
      [DebuggerNonUserCode()]
      internal LocaleSpecificCompoundForwarder() {
      }
      
      public override Reply<AST.simpleLocaleSpecificCompoundPictureClause> Invoke(CharStream<Unit> stream) {
        return Parser.localeSpecificCompoundPictureClauseItem.Invoke(stream);
      }
    }
    
    /// <summary>
    /// Reads Parser.simpleAlternatePictureClauseImpl on each call, deferring the lookup until input
    /// is parsed.
    /// </summary>
    [Serializable()]
    internal sealed class SimpleAlternatePictureClauseForwarder : FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> {
      [DebuggerNonUserCode()]
      internal SimpleAlternatePictureClauseForwarder() {
      }
      
      public override Reply<AST.simplePictureClause> Invoke(CharStream<Unit> stream) {
        return Parser.simpleAlternatePictureClauseImpl.Invoke(stream);
      }
    }
    
    /// <summary>
    /// Reads Parser.singleTypeAlternateCompoundPictureClauseImpl on each call.
    /// </summary>
    [Serializable()]
    internal sealed class SingleTypeAlternateCompoundForwarder : FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> {
      [DebuggerNonUserCode()]
      internal SingleTypeAlternateCompoundForwarder() {
      }
      
      public override Reply<AST.simplePictureClause> Invoke(CharStream<Unit> stream) {
        return Parser.singleTypeAlternateCompoundPictureClauseImpl.Invoke(stream);
      }
    }
    
    /// <summary>
    /// Lifts a compound part into a compound item inside an alternate. The wrapping is the same as
    /// AlternateCompoundFromTimePart's.
    /// </summary>
    [Serializable()]
    internal sealed class AlternateCompoundFromDatePart : FSharpFunc<AST.simpleCompoundPictureClausePart, AST.simpleCompoundPictureClause> {
      [DebuggerNonUserCode()]
      internal AlternateCompoundFromDatePart() {
      }
      
      public override AST.simpleCompoundPictureClause Invoke(AST.simpleCompoundPictureClausePart part) {
        return AST.simpleCompoundPictureClause.NewSimpleCompoundPictureClause(part);
      }
    }
    
    /// <summary>
    /// Lifts a time part into a compound item inside an alternate.
    /// </summary>
    [Serializable()]
    internal sealed class AlternateCompoundFromTimePart : FSharpFunc<AST.simpleCompoundPictureClausePart, AST.simpleCompoundPictureClause> {
      [DebuggerNonUserCode()]
      internal AlternateCompoundFromTimePart() {
      }
      
      public override AST.simpleCompoundPictureClause Invoke(AST.simpleCompoundPictureClausePart part) {
        return AST.simpleCompoundPictureClause.NewSimpleCompoundPictureClause(part);
      }
    }
    
    /// <summary>
    /// Runs Parser.comment so that comments can appear inside a compound used as an alternate.
    /// </summary>
    [Serializable()]
    internal sealed class AlternateCompoundCommentParser : FSharpFunc<CharStream<Unit>, Reply<string>> {
      [DebuggerNonUserCode()]
      internal AlternateCompoundCommentParser() {
      }
      
      public override Reply<string> Invoke(CharStream<Unit> stream) {
        return Parser.comment<Unit>(stream);
      }
    }
    
    /// <summary>
    /// Stores comment text as a comment item of a compound inside an alternate.
    /// </summary>
    [Serializable()]
    internal sealed class AlternateCompoundFromComment : FSharpFunc<string, AST.simpleCompoundPictureClause> {
      [DebuggerNonUserCode()]
      internal AlternateCompoundFromComment() {
      }
      
      public override AST.simpleCompoundPictureClause Invoke(string text) {
        return AST.simpleCompoundPictureClause.NewSimpleCompoundPictureClauseComment(text);
      }
    }
    
    /// <summary>
    /// Stores literal text unchanged as a literal item of a compound inside an alternate.
    /// </summary>
    [Serializable()]
    internal sealed class AlternateCompoundFromLiteral : FSharpFunc<string, AST.simpleCompoundPictureClause> {
      [DebuggerNonUserCode()]
      internal AlternateCompoundFromLiteral() {
      }
      
      public override AST.simpleCompoundPictureClause Invoke(string text) {
        return AST.simpleCompoundPictureClause.NewSimpleCompoundPictureClauseLiteral(text);
      }
    }
    
    /// <summary>
    /// Reads Parser.multiTypeAlternateCompoundPictureClauseItem on each call.
    /// </summary>
    [Serializable()]
    internal sealed class MultiTypeAlternateCompoundForwarder : FSharpFunc<CharStream<Unit>, Reply<AST.simpleCompoundPictureClause>> {
      [DebuggerNonUserCode()]
      internal MultiTypeAlternateCompoundForwarder() {
      }
      
      public override Reply<AST.simpleCompoundPictureClause> Invoke(CharStream<Unit> stream) {
        return Parser.multiTypeAlternateCompoundPictureClauseItem.Invoke(stream);
      }
    }
    
    /// <summary>
    /// Wraps a simple clause as one alternate. AlternateFromCompoundSimple gives the same result,
    /// because a single-category compound is itself a simplePictureClause.
    /// </summary>
    [Serializable()]
    internal sealed class AlternateFromSimple : FSharpFunc<AST.simplePictureClause, AST.simpleAlternatePictureClause> {
      [DebuggerNonUserCode()]
      internal AlternateFromSimple() {
      }
      
      public override AST.simpleAlternatePictureClause Invoke(AST.simplePictureClause clause) {
        return AST.simpleAlternatePictureClause.NewSimpleAlternatePictureClause(clause);
      }
    }
    
    /// <summary>
    /// Wraps a simplePictureClause that came from a single-category compound as one alternate. It
    /// uses the same case as AlternateFromSimple.
    /// </summary>
    [Serializable()]
    internal sealed class AlternateFromCompoundSimple : FSharpFunc<AST.simplePictureClause, AST.simpleAlternatePictureClause> {
      [DebuggerNonUserCode()]
      internal AlternateFromCompoundSimple() {
      }
      
      public override AST.simpleAlternatePictureClause Invoke(AST.simplePictureClause clause) {
        return AST.simpleAlternatePictureClause.NewSimpleAlternatePictureClause(clause);
      }
    }
    
    /// <summary>
    /// Wraps a list of mixed-category compound items as one alternate, keeping the list in input
    /// order.
    /// </summary>
    [Serializable()]
    internal sealed class AlternateFromCompound : FSharpFunc<FSharpList<AST.simpleCompoundPictureClause>, AST.simpleAlternatePictureClause> {
      [DebuggerNonUserCode()]
      internal AlternateFromCompound() {
      }
      
      public override AST.simpleAlternatePictureClause Invoke(FSharpList<AST.simpleCompoundPictureClause> clauses) {
        return AST.simpleAlternatePictureClause.NewSimpleAlternateCompoundPictureClause(clauses);
      }
    }
    
    /// <summary>
    /// Wraps a locale-specific clause as one alternate.
    /// </summary>
    [Serializable()]
    internal sealed class AlternateFromLocaleSpecific : FSharpFunc<AST.localeSpecificPictureClause, AST.simpleAlternatePictureClause> {
      [DebuggerNonUserCode()]
      internal AlternateFromLocaleSpecific() {
      }
      
      public override AST.simpleAlternatePictureClause Invoke(AST.localeSpecificPictureClause clause) {
        return AST.simpleAlternatePictureClause.NewSimpleAlternateLocaleSpecificPictureClause(clause);
      }
    }
    
    /// <summary>
    /// Wraps a predefined clause as one alternate.
    /// </summary>
    [Serializable()]
    internal sealed class AlternateFromPredefined : FSharpFunc<AST.predefinedPictureClause, AST.simpleAlternatePictureClause> {
      [DebuggerNonUserCode()]
      internal AlternateFromPredefined() {
      }
      
      public override AST.simpleAlternatePictureClause Invoke(AST.predefinedPictureClause clause) {
        return AST.simpleAlternatePictureClause.NewSimpleAlternatePredefinedPictureClause(clause);
      }
    }
    
    /// <summary>
    /// Reads Parser.alternatePictureClauseItem on each call, so the list parser for alternates can
    /// refer to the single-item parser lazily.
    /// </summary>
    [Serializable()]
    internal sealed class AlternatePictureClauseForwarder : FSharpFunc<CharStream<Unit>, Reply<AST.simpleAlternatePictureClause>> {
      [DebuggerNonUserCode()]
      internal AlternatePictureClauseForwarder() {
      }
      
      public override Reply<AST.simpleAlternatePictureClause> Invoke(CharStream<Unit> stream) {
        return Parser.alternatePictureClauseItem.Invoke(stream);
      }
    }
    
    /// <summary>
    /// Lifts a predefined clause into the top-level pictureClause type.
    /// </summary>
    [Serializable()]
    internal sealed class PictureClauseFromPredefined : FSharpFunc<AST.predefinedPictureClause, AST.pictureClause> {
      [DebuggerNonUserCode()]
      internal PictureClauseFromPredefined() {
      }
      
      public override AST.pictureClause Invoke(AST.predefinedPictureClause clause) {
        return AST.pictureClause.NewPredefinedPictureClause(clause);
      }
    }
    
    /// <summary>
    /// Lifts a simple clause into the top-level type. PictureClauseFromCompoundSimple produces the
    /// same case.
    /// </summary>
    [Serializable()]
    internal sealed class PictureClauseFromSimple : FSharpFunc<AST.simplePictureClause, AST.pictureClause> {
      [DebuggerNonUserCode()]
      internal PictureClauseFromSimple() {
      }
      
      public override AST.pictureClause Invoke(AST.simplePictureClause clause) {
        return AST.pictureClause.NewSimplePictureClause(clause);
      }
    }
    
    /// <summary>
    /// Lifts a single-category compound, which is already a simplePictureClause, into the same
    /// top-level case as a plain simple clause.
    /// </summary>
    [Serializable()]
    internal sealed class PictureClauseFromCompoundSimple : FSharpFunc<AST.simplePictureClause, AST.pictureClause> {
      [DebuggerNonUserCode()]
      internal PictureClauseFromCompoundSimple() {
      }
      
      public override AST.pictureClause Invoke(AST.simplePictureClause clause) {
        return AST.pictureClause.NewSimplePictureClause(clause);
      }
    }
    
    /// <summary>
    /// Lifts a list of mixed-category compound items into the top-level compound case.
    /// </summary>
    [Serializable()]
    internal sealed class PictureClauseFromCompound : FSharpFunc<FSharpList<AST.simpleCompoundPictureClause>, AST.pictureClause> {
      [DebuggerNonUserCode()]
      internal PictureClauseFromCompound() {
      }
      
      public override AST.pictureClause Invoke(FSharpList<AST.simpleCompoundPictureClause> clauses) {
        return AST.pictureClause.NewCompoundPictureClause(clauses);
      }
    }
    
    /// <summary>
    /// Lifts a list of locale-specific compound items into the top-level locale-specific compound
    /// case.
    /// </summary>
    [Serializable()]
    internal sealed class PictureClauseFromLocaleCompound : FSharpFunc<FSharpList<AST.simpleLocaleSpecificCompoundPictureClause>, AST.pictureClause> {
      [DebuggerNonUserCode()]
      internal PictureClauseFromLocaleCompound() {
      }
      
      public override AST.pictureClause Invoke(FSharpList<AST.simpleLocaleSpecificCompoundPictureClause> clauses) {
        return AST.pictureClause.NewLocaleSpecificCompoundPictureClause(clauses);
      }
    }
    
    /// <summary>
    /// Lifts a list of alternates into the top-level alternate case, keeping their order.
    /// </summary>
    [Serializable()]
    internal sealed class PictureClauseFromAlternate : FSharpFunc<FSharpList<AST.simpleAlternatePictureClause>, AST.pictureClause> {
      [DebuggerNonUserCode()]
      internal PictureClauseFromAlternate() {
      }
      
      public override AST.pictureClause Invoke(FSharpList<AST.simpleAlternatePictureClause> clauses) {
        return AST.pictureClause.NewAlternatePictureClause(clauses);
      }
    }
    
    /// <summary>
    /// Reads Parser.pictureClauseImpl on each call, deferring the lookup of the top-level parser
    /// until input is parsed.
    /// </summary>
    [Serializable()]
    internal sealed class PictureClauseForwarder : FSharpFunc<CharStream<Unit>, Reply<AST.pictureClause>> {
      [DebuggerNonUserCode()]
      internal PictureClauseForwarder() {
      }
      
      public override Reply<AST.pictureClause> Invoke(CharStream<Unit> stream) {
        return Parser.pictureClauseImpl.Invoke(stream);
      }
    }
    
    /// <summary>
    /// Lifts a predefined clause into pictureClause for the text entry point. The text set has no
    /// wrapper for a mixed-category compound list, unlike the PictureClauseFrom group.
    /// </summary>
    [Serializable()]
    internal sealed class TextPictureClauseFromPredefined : FSharpFunc<AST.predefinedPictureClause, AST.pictureClause> {
      [DebuggerNonUserCode()]
      internal TextPictureClauseFromPredefined() {
      }
      
      public override AST.pictureClause Invoke(AST.predefinedPictureClause clause) {
        return AST.pictureClause.NewPredefinedPictureClause(clause);
      }
    }
    
    /// <summary>
    /// Lifts a simple clause into pictureClause for the text entry point.
    /// </summary>
    [Serializable()]
    internal sealed class TextPictureClauseFromSimple : FSharpFunc<AST.simplePictureClause, AST.pictureClause> {
      [DebuggerNonUserCode()]
      internal TextPictureClauseFromSimple() {
      }
      
      public override AST.pictureClause Invoke(AST.simplePictureClause clause) {
        return AST.pictureClause.NewSimplePictureClause(clause);
      }
    }
    
    /// <summary>
    /// Lifts a single-category compound into the same top-level case as a simple text clause.
    /// </summary>
    [Serializable()]
    internal sealed class TextPictureClauseFromCompoundSimple : FSharpFunc<AST.simplePictureClause, AST.pictureClause> {
      [DebuggerNonUserCode()]
      internal TextPictureClauseFromCompoundSimple() {
      }
      
      public override AST.pictureClause Invoke(AST.simplePictureClause clause) {
        return AST.pictureClause.NewSimplePictureClause(clause);
      }
    }
    
    /// <summary>
    /// Lifts locale-specific compound items into pictureClause for the text entry point.
    /// </summary>
    [Serializable()]
    internal sealed class TextPictureClauseFromLocaleCompound : FSharpFunc<FSharpList<AST.simpleLocaleSpecificCompoundPictureClause>, AST.pictureClause> {
      [DebuggerNonUserCode()]
      internal TextPictureClauseFromLocaleCompound() {
      }
      
      public override AST.pictureClause Invoke(FSharpList<AST.simpleLocaleSpecificCompoundPictureClause> clauses) {
        return AST.pictureClause.NewLocaleSpecificCompoundPictureClause(clauses);
      }
    }
    
    /// <summary>
    /// Lifts a list of alternates into pictureClause for the text entry point.
    /// </summary>
    [Serializable()]
    internal sealed class TextPictureClauseFromAlternate : FSharpFunc<FSharpList<AST.simpleAlternatePictureClause>, AST.pictureClause> {
      [DebuggerNonUserCode()]
      internal TextPictureClauseFromAlternate() {
      }
      
      public override AST.pictureClause Invoke(FSharpList<AST.simpleAlternatePictureClause> clauses) {
        return AST.pictureClause.NewAlternatePictureClause(clauses);
      }
    }
    
    /// <summary>
    /// Reads Parser.textPictureClauseImpl on each call.
    /// </summary>
    [Serializable()]
    internal sealed class TextPictureClauseForwarder : FSharpFunc<CharStream<Unit>, Reply<AST.pictureClause>> {
      [DebuggerNonUserCode()]
      internal TextPictureClauseForwarder() {
      }
      
      public override Reply<AST.pictureClause> Invoke(CharStream<Unit> stream) {
        return Parser.textPictureClauseImpl.Invoke(stream);
      }
    }
    
    /// <summary>
    /// Lifts a predefined clause into pictureClause for the numeric entry point. Like the text set,
    /// this set has no wrapper for a mixed-category compound list.
    /// </summary>
    [Serializable()]
    internal sealed class NumPictureClauseFromPredefined : FSharpFunc<AST.predefinedPictureClause, AST.pictureClause> {
      [DebuggerNonUserCode()]
      internal NumPictureClauseFromPredefined() {
      }
      
      public override AST.pictureClause Invoke(AST.predefinedPictureClause clause) {
        return AST.pictureClause.NewPredefinedPictureClause(clause);
      }
    }
    
    /// <summary>
    /// Lifts a simple clause into pictureClause for the numeric entry point.
    /// </summary>
    [Serializable()]
    internal sealed class NumPictureClauseFromSimple : FSharpFunc<AST.simplePictureClause, AST.pictureClause> {
      [DebuggerNonUserCode()]
      internal NumPictureClauseFromSimple() {
      }
      
      public override AST.pictureClause Invoke(AST.simplePictureClause clause) {
        return AST.pictureClause.NewSimplePictureClause(clause);
      }
    }
    
    /// <summary>
    /// Lifts a single-category compound into the simple case for the numeric entry point.
    /// </summary>
    [Serializable()]
    internal sealed class NumPictureClauseFromCompoundSimple : FSharpFunc<AST.simplePictureClause, AST.pictureClause> {
      [DebuggerNonUserCode()]
      internal NumPictureClauseFromCompoundSimple() {
      }
      
      public override AST.pictureClause Invoke(AST.simplePictureClause clause) {
        return AST.pictureClause.NewSimplePictureClause(clause);
      }
    }
    
    /// <summary>
    /// Lifts locale-specific compound items into pictureClause for the numeric entry point.
    /// </summary>
    [Serializable()]
    internal sealed class NumPictureClauseFromLocaleCompound : FSharpFunc<FSharpList<AST.simpleLocaleSpecificCompoundPictureClause>, AST.pictureClause> {
      [DebuggerNonUserCode()]
      internal NumPictureClauseFromLocaleCompound() {
      }
      
      public override AST.pictureClause Invoke(FSharpList<AST.simpleLocaleSpecificCompoundPictureClause> clauses) {
        return AST.pictureClause.NewLocaleSpecificCompoundPictureClause(clauses);
      }
    }
    
    /// <summary>
    /// Lifts a list of alternates into pictureClause for the numeric entry point.
    /// </summary>
    [Serializable()]
    internal sealed class NumPictureClauseFromAlternate : FSharpFunc<FSharpList<AST.simpleAlternatePictureClause>, AST.pictureClause> {
      [DebuggerNonUserCode()]
      internal NumPictureClauseFromAlternate() {
      }
      
      public override AST.pictureClause Invoke(FSharpList<AST.simpleAlternatePictureClause> clauses) {
        return AST.pictureClause.NewAlternatePictureClause(clauses);
      }
    }
    
    /// <summary>
    /// Reads Parser.numPictureClauseImpl on each call.
    /// </summary>
    [Serializable()]
    internal sealed class NumPictureClauseForwarder : FSharpFunc<CharStream<Unit>, Reply<AST.pictureClause>> {
      [DebuggerNonUserCode()]
      internal NumPictureClauseForwarder() {
      }
      
      public override Reply<AST.pictureClause> Invoke(CharStream<Unit> stream) {
        return Parser.numPictureClauseImpl.Invoke(stream);
      }
    }
    
    /// <summary>
    /// Lifts a predefined clause into pictureClause for the date entry point. The date set has the
    /// same five wrappers as the text and numeric sets.
    /// </summary>
    [Serializable()]
    internal sealed class DatePictureClauseFromPredefined : FSharpFunc<AST.predefinedPictureClause, AST.pictureClause> {
      [DebuggerNonUserCode()]
      internal DatePictureClauseFromPredefined() {
      }
      
      public override AST.pictureClause Invoke(AST.predefinedPictureClause clause) {
        return AST.pictureClause.NewPredefinedPictureClause(clause);
      }
    }
    
    /// <summary>
    /// Lifts a simple clause into pictureClause for the date entry point.
    /// </summary>
    [Serializable()]
    internal sealed class DatePictureClauseFromSimple : FSharpFunc<AST.simplePictureClause, AST.pictureClause> {
      [DebuggerNonUserCode()]
      internal DatePictureClauseFromSimple() {
      }
      
      public override AST.pictureClause Invoke(AST.simplePictureClause clause) {
        return AST.pictureClause.NewSimplePictureClause(clause);
      }
    }
    
    /// <summary>
    /// Lifts a single-category compound into the simple case for the date entry point.
    /// </summary>
    [Serializable()]
    internal sealed class DatePictureClauseFromCompoundSimple : FSharpFunc<AST.simplePictureClause, AST.pictureClause> {
      [DebuggerNonUserCode()]
      internal DatePictureClauseFromCompoundSimple() {
      }
      
      public override AST.pictureClause Invoke(AST.simplePictureClause clause) {
        return AST.pictureClause.NewSimplePictureClause(clause);
      }
    }
    
    /// <summary>
    /// Lifts locale-specific compound items into pictureClause for the date entry point.
    /// </summary>
    [Serializable()]
    internal sealed class DatePictureClauseFromLocaleCompound : FSharpFunc<FSharpList<AST.simpleLocaleSpecificCompoundPictureClause>, AST.pictureClause> {
      [DebuggerNonUserCode()]
      internal DatePictureClauseFromLocaleCompound() {
      }
      
      public override AST.pictureClause Invoke(FSharpList<AST.simpleLocaleSpecificCompoundPictureClause> clauses) {
        return AST.pictureClause.NewLocaleSpecificCompoundPictureClause(clauses);
      }
    }
    
    /// <summary>
    /// Lifts a list of alternates into pictureClause for the date entry point.
    /// </summary>
    [Serializable()]
    internal sealed class DatePictureClauseFromAlternate : FSharpFunc<FSharpList<AST.simpleAlternatePictureClause>, AST.pictureClause> {
      [DebuggerNonUserCode()]
      internal DatePictureClauseFromAlternate() {
      }
      
      public override AST.pictureClause Invoke(FSharpList<AST.simpleAlternatePictureClause> clauses) {
        return AST.pictureClause.NewAlternatePictureClause(clauses);
      }
    }
    
    /// <summary>
    /// Reads Parser.datePictureClauseImpl on each call.
    /// </summary>
    [Serializable()]
    internal sealed class DatePictureClauseForwarder : FSharpFunc<CharStream<Unit>, Reply<AST.pictureClause>> {
      [DebuggerNonUserCode()]
      internal DatePictureClauseForwarder() {
      }
      
      public override Reply<AST.pictureClause> Invoke(CharStream<Unit> stream) {
        return Parser.datePictureClauseImpl.Invoke(stream);
      }
    }
    
    /// <summary>
    /// Lifts a predefined clause into pictureClause for the time entry point. The time set has the
    /// same five wrappers as the date set.
    /// </summary>
    [Serializable()]
    internal sealed class TimePictureClauseFromPredefined : FSharpFunc<AST.predefinedPictureClause, AST.pictureClause> {
      [DebuggerNonUserCode()]
      internal TimePictureClauseFromPredefined() {
      }
      
      public override AST.pictureClause Invoke(AST.predefinedPictureClause clause) {
        return AST.pictureClause.NewPredefinedPictureClause(clause);
      }
    }
    
    /// <summary>
    /// Lifts a simple clause into pictureClause for the time entry point.
    /// </summary>
    [Serializable()]
    internal sealed class TimePictureClauseFromSimple : FSharpFunc<AST.simplePictureClause, AST.pictureClause> {
      [DebuggerNonUserCode()]
      internal TimePictureClauseFromSimple() {
      }
      
      public override AST.pictureClause Invoke(AST.simplePictureClause clause) {
        return AST.pictureClause.NewSimplePictureClause(clause);
      }
    }
    
    /// <summary>
    /// Lifts a single-category compound into the simple case for the time entry point.
    /// </summary>
    [Serializable()]
    internal sealed class TimePictureClauseFromCompoundSimple : FSharpFunc<AST.simplePictureClause, AST.pictureClause> {
      [DebuggerNonUserCode()]
      internal TimePictureClauseFromCompoundSimple() {
      }
      
      public override AST.pictureClause Invoke(AST.simplePictureClause clause) {
        return AST.pictureClause.NewSimplePictureClause(clause);
      }
    }
    
    /// <summary>
    /// Lifts locale-specific compound items into pictureClause for the time entry point.
    /// </summary>
    [Serializable()]
    internal sealed class TimePictureClauseFromLocaleCompound : FSharpFunc<FSharpList<AST.simpleLocaleSpecificCompoundPictureClause>, AST.pictureClause> {
      [DebuggerNonUserCode()]
      internal TimePictureClauseFromLocaleCompound() {
      }
      
      public override AST.pictureClause Invoke(FSharpList<AST.simpleLocaleSpecificCompoundPictureClause> clauses) {
        return AST.pictureClause.NewLocaleSpecificCompoundPictureClause(clauses);
      }
    }
    
    /// <summary>
    /// Lifts a list of alternates into pictureClause for the time entry point.
    /// </summary>
    [Serializable()]
    internal sealed class TimePictureClauseFromAlternate : FSharpFunc<FSharpList<AST.simpleAlternatePictureClause>, AST.pictureClause> {
      [DebuggerNonUserCode()]
      internal TimePictureClauseFromAlternate() {
      }
      
      public override AST.pictureClause Invoke(FSharpList<AST.simpleAlternatePictureClause> clauses) {
        return AST.pictureClause.NewAlternatePictureClause(clauses);
      }
    }
    
    /// <summary>
    /// Reads Parser.timePictureClauseImpl on each call, so the time entry point is looked up when
    /// input is parsed.
    /// </summary>
    [Serializable()]
    internal sealed class TimePictureClauseForwarder : FSharpFunc<CharStream<Unit>, Reply<AST.pictureClause>> {
      [DebuggerNonUserCode()]
      internal TimePictureClauseForwarder() {
      }
      
      public override Reply<AST.pictureClause> Invoke(CharStream<Unit> stream) {
        return Parser.timePictureClauseImpl.Invoke(stream);
      }
    }
  }
}
