/*
 * Builds FParsec parsers that read picture-clause text into AST values, from tokens up through
 * category clauses, compound, locale-specific and alternate clauses to pictureClause. parserFold
 * turns a non-empty table of (string, token) pairs into one parser by chaining a builder's output
 * for each pair with <|>, so earlier pairs win, and the builder methods repeat such chains
 * alongside comments, shared tokens and literals. Internal Impl parsers are reached through small
 * function objects that read the property on every call. The other nested classes match a fixed
 * string, flatten token lists, or lift a result into the next AST case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
namespace Mirilix.Core.XFA.PictureClause {
  /// <summary>The Picture Clause Parser implementation as a type</summary>
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
  public static partial class Parser {
    /// <summary>
    /// Table of (pattern, commonToken) pairs. Its element type is the (key, value) shape parserFold
    /// consumes, and chooseGlobalClass1 is a builder of the matching (string, commonToken) shape.
    /// When such a list is folded, pairs nearer the front are tried first, so entry order decides
    /// which pattern wins when two could match at the same position.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string,global::AST.commonToken>> globalTokens {
      // Hands back the stored list itself; an FSharpList is immutable, so no caller can reorder or
      // extend the table through this getter.
      get { return e.f.Core.XFA.PictureClause.Parser.kg; }
    }
    
    /// <summary>
    /// Pairs of pattern text and dateToken, typed to fit parserFold together with a (string,
    /// dateToken) builder such as datePartClass2, which turns one pair into an exact-match parser
    /// returning that token.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string,global::AST.dateToken>> DateTokens {
      get { return e.f.Core.XFA.PictureClause.Parser.kh; }
    }
    
    /// <summary>
    /// Time counterpart of DateTokens: pattern text paired with timeToken, matching the builder
    /// shape of timePartClass2.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string,global::AST.timeToken>> TimeTokens {
      get { return e.f.Core.XFA.PictureClause.Parser.ki; }
    }
    
    /// <summary>
    /// Pattern text paired with numToken. The numeric, null and zero parsers in this file all
    /// produce numToken values, so a table of this type fits any of their (string, numToken)
    /// builders.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string,global::AST.numToken>> NumTokens {
      get { return e.f.Core.XFA.PictureClause.Parser.kj; }
    }
    
    /// <summary>
    /// Pattern text paired with textToken; textPartClass2 is a builder of the matching shape.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string,global::AST.textToken>> TextTokens {
      get { return e.f.Core.XFA.PictureClause.Parser.kk; }
    }
    
    /// <summary>
    /// Plain strings with no token attached, typed for the literals parameter of commonTokenParsers
    /// and parseCompoundPart, where the list is handed to literalFold and tried after the comment
    /// parser and chooseGlobal.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Collections.FSharpList<string> commonLiterals {
      get { return e.f.Core.XFA.PictureClause.Parser.kl; }
    }
    
    /// <summary>
    /// DateLiterals, TimeLiterals, TextLiterals and NumLiterals all share the type of
    /// commonLiterals, so the compiler cannot tell one from another; whichever list a parser is
    /// given decides which literal strings it accepts.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Collections.FSharpList<string> DateLiterals {
      get { return e.f.Core.XFA.PictureClause.Parser.km; }
    }
    
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Collections.FSharpList<string> TimeLiterals {
      get { return e.f.Core.XFA.PictureClause.Parser.kn; }
    }
    
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Collections.FSharpList<string> TextLiterals {
      get { return e.f.Core.XFA.PictureClause.Parser.ko; }
    }
    
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Collections.FSharpList<string> NumLiterals {
      get { return e.f.Core.XFA.PictureClause.Parser.kp; }
    }
    
    /// <summary>
    /// Turns a non-empty list of (key, value) pairs into one parser by applying parserBuilder to
    /// every pair and joining the results with FParsec's &lt;|&gt;, left to right. At parse time
    /// the first pair's parser runs first, and a later one runs only if every earlier one failed
    /// without consuming input. All the per-pair parsers are built during this call, so an empty
    /// list fails while the parser is being assembled, not while text is parsed.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] {1, 1})]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<d>,global::FParsec.Reply<c>> parserFold<a,b,c,d>(global::Microsoft.FSharp.Core.FSharpFunc<a,global::Microsoft.FSharp.Core.FSharpFunc<b,global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<d>,global::FParsec.Reply<c>>>> parserBuilder, global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<a,b>> _arg1) {
      // An F# list is empty exactly when its TailOrNull is null, so this branch requires at least
      // one pair; the empty case falls through to the throw below.
      if ((object)_arg1.TailOrNull != null) {
        global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<a,b>> tokens = _arg1;
        b value;
        a key;
        // A null tail on the tail means exactly one pair; the result is that pair's parser alone,
        // with no <|> around it.
        if ((object)tokens.TailOrNull.TailOrNull == null) {
          value = tokens.HeadOrDefault.Item2;
          key = tokens.HeadOrDefault.Item1;
          // InvokeFast applies the curried builder to key and value in one call instead of two
          // separate partial applications.
          return global::Microsoft.FSharp.Core.FSharpFunc<a,b>.InvokeFast<global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<d>,global::FParsec.Reply<c>>>(parserBuilder, key, value);
        }
        else {
          // Two or more pairs: the head's parser seeds the fold and the remaining pairs are
          // appended one at a time by parserFoldClass1.
          global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<a,b>> rest = tokens.TailOrNull;
          value = tokens.HeadOrDefault.Item2;
          key = tokens.HeadOrDefault.Item1;
          // Trace for [(k1,v1); (k2,v2); (k3,v3)] with builder B: the seed is B k1 v1, step one
          // gives (B k1 v1 <|> B k2 v2), step two gives ((B k1 v1 <|> B k2 v2) <|> B k3 v3), so
          // input is offered to k1's parser first and to k3's last.
          return global::Microsoft.FSharp.Collections.ListModule.Fold<global::System.Tuple<a,b>,global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<d>,global::FParsec.Reply<c>>>((new parserFoldClass1<a,b,c,d>(parserBuilder)), global::Microsoft.FSharp.Core.FSharpFunc<a,b>.InvokeFast<global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<d>,global::FParsec.Reply<c>>>(parserBuilder, key, value), rest);
        }
      }
      else {
        // An empty table has no parser to return, so a plain System.Exception is thrown; callers
        // that fold their tables while assembling parsers see it at that point.
        throw new global::System.Exception("Invalid Argument");
      }
    }
    
    /// <summary>
    /// Parser yielding a commonToken; commonTokenParsers places it second in its chain, after the
    /// comment parser and before the literal strings.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.commonToken>> chooseGlobal {
      get { return e.f.Core.XFA.PictureClause.Parser.kq; }
    }
    
    /// <summary>
    /// Builds the shared-token parser for one set of literals: comment text wrapped as
    /// commonToken.COMMENT, then chooseGlobal, then whatever literalFold makes from the given
    /// strings with commonTokenParsersClass3 as converter. A new chain is built on every call, so
    /// each caller gets one bound to its own literal list.
    /// </summary>
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.commonToken>> commonTokenParsers(global::Microsoft.FSharp.Collections.FSharpList<string> literals) {
      // Alternatives run in that order and the first success wins; a literal is reached only after
      // both the comment parser and chooseGlobal fail without consuming input, so text that
      // chooseGlobal can match comes back as its global token even if it also appears in the
      // literal list.
      return global::FParsec.Primitives.op_LessBarGreater<global::AST.commonToken,global::Microsoft.FSharp.Core.Unit>(global::FParsec.Primitives.op_LessBarGreater<global::AST.commonToken,global::Microsoft.FSharp.Core.Unit>(global::FParsec.Primitives.op_BarGreaterGreater<string,global::Microsoft.FSharp.Core.Unit,global::AST.commonToken>(new commonTokenParsersClass1(), new commonTokenParsersClass2()), chooseGlobal), literalFold<global::AST.commonToken,global::Microsoft.FSharp.Core.Unit>(new commonTokenParsersClass3(), literals));
    }
    
    /// <summary>
    /// Generic recipe for a one-category clause: pcTokensMap gives the category's own patterns,
    /// pcLiterals its literal strings, common_token lifts a shared commonToken into the category's
    /// token type, and pc wraps the finished token list into the result. Date, time, numeric, text,
    /// null and zero each have a converter pair of exactly the common_token and pc shapes further
    /// down.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] {1, 1, 1, 1})]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<b>> simplePictureClauseParserBuilder<a,b>(global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string,a>> pcTokensMap, global::Microsoft.FSharp.Collections.FSharpList<string> pcLiterals, global::Microsoft.FSharp.Core.FSharpFunc<global::AST.commonToken,a> common_token, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<a>,b> pc) {
      // Each loop step tries the category patterns first and the common-token chain second, so a
      // table entry outranks a literal with the same text. many1 repeats until neither alternative
      // matches and fails if not even one token matches, so empty input is rejected; the tokens,
      // in input order, are then passed to pc. The table is folded during this call, so an empty
      // pcTokensMap throws here.
      return global::FParsec.Primitives.op_BarGreaterGreater<global::Microsoft.FSharp.Collections.FSharpList<a>,global::Microsoft.FSharp.Core.Unit,b>(global::FParsec.Primitives.many1<a,global::Microsoft.FSharp.Core.Unit>(global::FParsec.Primitives.op_LessBarGreater<a,global::Microsoft.FSharp.Core.Unit>(parserFold<string,a,a,global::Microsoft.FSharp.Core.Unit>(new simplePictureClauseParserBuilderClass1<a>(), pcTokensMap), global::FParsec.Primitives.op_BarGreaterGreater<global::AST.commonToken,global::Microsoft.FSharp.Core.Unit,a>(commonTokenParsers(pcLiterals), common_token))), pc);
    }
    
    /// <summary>
    /// Parser producing a simplePictureClause. simplePictureClauseParserBuilderClass2 and Class3
    /// are the date-shaped common_token and pc arguments, mapping a commonToken to
    /// DATE_COMMON_TOKEN and a dateToken list to DatePictureClause.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.simplePictureClause>> chooseDate {
      get { return e.f.Core.XFA.PictureClause.Parser.kr; }
    }
    
    /// <summary>
    /// Time counterpart of chooseDate; simplePictureClauseParserBuilderClass4 and Class5 supply
    /// TIME_COMMON_TOKEN and TimePictureClause.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.simplePictureClause>> chooseTime {
      get { return e.f.Core.XFA.PictureClause.Parser.ks; }
    }
    
    /// <summary>
    /// Numeric counterpart; simplePictureClauseParserBuilderClass6 and Class7 supply
    /// NUM_COMMON_TOKEN and NumericPictureClause.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.simplePictureClause>> chooseNum {
      get { return e.f.Core.XFA.PictureClause.Parser.kt; }
    }
    
    /// <summary>
    /// Text counterpart; simplePictureClauseParserBuilderClass8 and Class9 supply TEXT_COMMON_TOKEN
    /// and TextPictureClause.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.simplePictureClause>> chooseText {
      get { return e.f.Core.XFA.PictureClause.Parser.ku; }
    }
    
    /// <summary>
    /// The null result carries numToken values just like the numeric one;
    /// simplePictureClauseParserBuilderClass10 and Class11 differ from the numeric pair only in
    /// wrapping the list as NullPictureClause, so the same token list can end up as either case
    /// depending on which parser read it.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.simplePictureClause>> chooseNull {
      get { return e.f.Core.XFA.PictureClause.Parser.kv; }
    }
    
    /// <summary>
    /// Zero counterpart built on numToken as well; simplePictureClauseParserBuilderClass12 and
    /// Class13 wrap the list as ZeroPictureClause.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.simplePictureClause>> chooseZero {
      get { return e.f.Core.XFA.PictureClause.Parser.kw; }
    }
    
    /// <summary>
    /// Public single-category clause parser. simplePictureClauseParserBuilderClass14 defers to the
    /// internal simplePictureClauseImpl on each call, so anything holding that wrapper runs
    /// whatever Impl holds at parse time.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.simplePictureClause>> simplePictureClause {
      get { return e.f.Core.XFA.PictureClause.Parser.kx; }
    }
    
    /// <summary>
    /// Value read by the forwarding wrapper on every invocation; a parser built before this value
    /// is in place can still hold the wrapper, provided the value is set before the first parse.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.simplePictureClause>> simplePictureClauseImpl {
      get { return e.f.Core.XFA.PictureClause.Parser.ky; }
    }
    
    /// <summary>
    /// Pattern text paired with predefinedPictureClause values. predefinedPictureClauseClass1 and
    /// localeSpecificPictureClauseClass2 both have the matching builder shape, each turning one
    /// pair into an exact-match parser that returns the paired clause.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string,global::AST.predefinedPictureClause>> PredefinedPictureClauseTokens {
      get { return e.f.Core.XFA.PictureClause.Parser.kz; }
    }
    
    /// <summary>
    /// Parser yielding a predefinedPictureClause; pictureClauseClass1 and Class1 of each category
    /// wrapper group lift such a result into pictureClause.PredefinedPictureClause.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.predefinedPictureClause>> predefinedPictureClause {
      get { return e.f.Core.XFA.PictureClause.Parser.la; }
    }
    
    /// <summary>
    /// Plain string list of the same type as the category literal lists. At compound level,
    /// simpleCompoundPictureClausePartClass9, simpleCompoundPictureClauseClass3 and
    /// localeSpecificCompoundPictureClauseClass4 turn a literal string directly into its own AST
    /// node instead of a commonToken.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Collections.FSharpList<string> CompoundPictureClauseLiterals {
      get { return e.f.Core.XFA.PictureClause.Parser.lb; }
    }
    
    /// <summary>
    /// Pairs of a category string and the simplePictureClause parser for it.
    /// localeSpecificPictureClauseBuilderClass1 takes exactly such a pair, and
    /// localeSpecificPictureClauseClass5 keeps the category string next to the parsed clause; when
    /// the list is folded with &lt;|&gt;, its order sets which category is tried first.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string,global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.simplePictureClause>>>> PictureClauseCategories {
      get { return e.f.Core.XFA.PictureClause.Parser.lc; }
    }
    
    /// <summary>
    /// Same token loop as simplePictureClauseParserBuilder but without a final wrapper and with
    /// many instead of many1: it returns the raw token list and succeeds with an empty list when
    /// nothing matches, leaving the caller to decide whether an empty part is acceptable.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] {1, 1, 1})]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::Microsoft.FSharp.Collections.FSharpList<a>>> parseCompoundPart<a>(global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string,a>> tokens, global::Microsoft.FSharp.Collections.FSharpList<string> literals, global::Microsoft.FSharp.Core.FSharpFunc<global::AST.commonToken,a> commonTokens) {
      // Category patterns are tried before comments, global tokens and literals at every step, and
      // the table is folded during this call, so an empty tokens list throws here. Example: two
      // matching tokens followed by a character nothing accepts yield a two-element list, with the
      // stream left at that character.
      return global::FParsec.Primitives.many<a,global::Microsoft.FSharp.Core.Unit>(global::FParsec.Primitives.op_LessBarGreater<a,global::Microsoft.FSharp.Core.Unit>(parserFold<string,a,a,global::Microsoft.FSharp.Core.Unit>(new parseCompoundPartClass1<a>(), tokens), global::FParsec.Primitives.op_BarGreaterGreater<global::AST.commonToken,global::Microsoft.FSharp.Core.Unit,a>(commonTokenParsers(literals), commonTokens)));
    }
    
    /// <summary>
    /// Parser for a list of textToken. textPartClass4 flattens a list of token lists, so pieces
    /// gathered separately come out as one list in input order.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::Microsoft.FSharp.Collections.FSharpList<global::AST.textToken>>> textPart {
      get { return e.f.Core.XFA.PictureClause.Parser.ld; }
    }
    
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::Microsoft.FSharp.Collections.FSharpList<global::AST.textToken>>> textPartImpl {
      get { return e.f.Core.XFA.PictureClause.Parser.le; }
    }
    
    /// <summary>
    /// Lifts a commonToken into textToken via TEXT_COMMON_TOKEN, the same mapping textPartClass1
    /// and textPartClass3 perform, and the shape parseCompoundPart expects for its commonTokens
    /// argument.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static global::Microsoft.FSharp.Core.FSharpFunc<global::AST.commonToken,global::AST.textToken> textCommonToken {
      get { return e.f.Core.XFA.PictureClause.Parser.lf; }
    }
    
    /// <summary>
    /// Yields a simplePictureClause; parseCompoundTextClass1 wraps a textToken list as
    /// TextPictureClause, the same case chooseText's pc converter produces, so both routes end in
    /// one AST shape.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.simplePictureClause>> parseCompoundText {
      get { return e.f.Core.XFA.PictureClause.Parser.lg; }
    }
    
    /// <summary>
    /// Parser for a list of numToken. numPartClass4 flattens nested lists, for example [[n1; n2];
    /// []; [n3]] becomes [n1; n2; n3], so empty pieces simply vanish.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::Microsoft.FSharp.Collections.FSharpList<global::AST.numToken>>> numPart {
      get { return e.f.Core.XFA.PictureClause.Parser.lh; }
    }
    
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::Microsoft.FSharp.Collections.FSharpList<global::AST.numToken>>> numPartImpl {
      get { return e.f.Core.XFA.PictureClause.Parser.li; }
    }
    
    /// <summary>
    /// Lifts a commonToken into numToken via NUM_COMMON_TOKEN, as numPartClass1 and numPartClass3
    /// do.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static global::Microsoft.FSharp.Core.FSharpFunc<global::AST.commonToken,global::AST.numToken> numCommonToken {
      get { return e.f.Core.XFA.PictureClause.Parser.lj; }
    }
    
    /// <summary>
    /// Yields a simplePictureClause; parseCompoundNumberClass1 wraps a numToken list as
    /// NumericPictureClause.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.simplePictureClause>> parseCompoundNumber {
      get { return e.f.Core.XFA.PictureClause.Parser.lk; }
    }
    
    /// <summary>
    /// Parser for a list of dateToken; datePartClass4 flattens a list of dateToken lists in order.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::Microsoft.FSharp.Collections.FSharpList<global::AST.dateToken>>> datePart {
      get { return e.f.Core.XFA.PictureClause.Parser.ll; }
    }
    
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::Microsoft.FSharp.Collections.FSharpList<global::AST.dateToken>>> datePartImpl {
      get { return e.f.Core.XFA.PictureClause.Parser.lm; }
    }
    
    /// <summary>
    /// Lifts a commonToken into dateToken via DATE_COMMON_TOKEN, as datePartClass1 and
    /// datePartClass3 do.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static global::Microsoft.FSharp.Core.FSharpFunc<global::AST.commonToken,global::AST.dateToken> dateCommonToken {
      get { return e.f.Core.XFA.PictureClause.Parser.ln; }
    }
    
    /// <summary>
    /// Yields a simplePictureClause; parseCompoundDateClass1 wraps a dateToken list as
    /// DatePictureClause.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.simplePictureClause>> parseCompoundDate {
      get { return e.f.Core.XFA.PictureClause.Parser.lo; }
    }
    
    /// <summary>
    /// Parser for a list of timeToken; timePartClass4 flattens a list of timeToken lists in order.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::Microsoft.FSharp.Collections.FSharpList<global::AST.timeToken>>> timePart {
      get { return e.f.Core.XFA.PictureClause.Parser.lp; }
    }
    
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::Microsoft.FSharp.Collections.FSharpList<global::AST.timeToken>>> timePartImpl {
      get { return e.f.Core.XFA.PictureClause.Parser.lq; }
    }
    
    /// <summary>
    /// Lifts a commonToken into timeToken via TIME_COMMON_TOKEN, as timePartClass1 and
    /// timePartClass3 do.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static global::Microsoft.FSharp.Core.FSharpFunc<global::AST.commonToken,global::AST.timeToken> timeCommonToken {
      get { return e.f.Core.XFA.PictureClause.Parser.lr; }
    }
    
    /// <summary>
    /// Yields a simplePictureClause; parseCompoundTimeClass1 wraps a timeToken list as
    /// TimePictureClause.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.simplePictureClause>> parseCompoundTime {
      get { return e.f.Core.XFA.PictureClause.Parser.ls; }
    }
    
    /// <summary>
    /// Produces numToken lists rather than a separate token type; only the final wrapper,
    /// parseCompoundNullClass1, tells a null clause from a numeric one.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::Microsoft.FSharp.Collections.FSharpList<global::AST.numToken>>> nullPart {
      get { return e.f.Core.XFA.PictureClause.Parser.lt; }
    }
    
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::Microsoft.FSharp.Collections.FSharpList<global::AST.numToken>>> nullPartImpl {
      get { return e.f.Core.XFA.PictureClause.Parser.lu; }
    }
    
    /// <summary>
    /// Same NUM_COMMON_TOKEN lift as numCommonToken, kept as its own value for the null part.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static global::Microsoft.FSharp.Core.FSharpFunc<global::AST.commonToken,global::AST.numToken> nullCommonToken {
      get { return e.f.Core.XFA.PictureClause.Parser.lv; }
    }
    
    /// <summary>
    /// Yields a simplePictureClause; parseCompoundNullClass1 wraps the numToken list as
    /// NullPictureClause.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.simplePictureClause>> parseCompoundNull {
      get { return e.f.Core.XFA.PictureClause.Parser.lw; }
    }
    
    /// <summary>
    /// Also produces numToken lists; parseCompoundZeroClass1 is what makes the result a zero
    /// clause.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::Microsoft.FSharp.Collections.FSharpList<global::AST.numToken>>> zeroPart {
      get { return e.f.Core.XFA.PictureClause.Parser.lx; }
    }
    
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::Microsoft.FSharp.Collections.FSharpList<global::AST.numToken>>> zeroPartImpl {
      get { return e.f.Core.XFA.PictureClause.Parser.ly; }
    }
    
    /// <summary>
    /// Same NUM_COMMON_TOKEN lift again, kept as its own value for the zero part.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static global::Microsoft.FSharp.Core.FSharpFunc<global::AST.commonToken,global::AST.numToken> zeroCommonToken {
      get { return e.f.Core.XFA.PictureClause.Parser.lz; }
    }
    
    /// <summary>
    /// Yields a simplePictureClause; parseCompoundZeroClass1 wraps the numToken list as
    /// ZeroPictureClause.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.simplePictureClause>> parseCompoundZero {
      get { return e.f.Core.XFA.PictureClause.Parser.ma; }
    }
    
    /// <summary>
    /// Public parser returning one simplePictureClause from compound syntax;
    /// parseSingleTypeCompoundPictureClauseClass1 forwards to the internal Impl on each call.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.simplePictureClause>> parseSingleTypeCompoundPictureClause {
      get { return e.f.Core.XFA.PictureClause.Parser.mb; }
    }
    
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.simplePictureClause>> parseSingleTypeCompoundPictureClauseImpl {
      get { return e.f.Core.XFA.PictureClause.Parser.mc; }
    }
    
    /// <summary>
    /// Yields a simpleCompoundPictureClausePart; simpleCompoundPictureClausePartClass1 and Class2
    /// map a commonToken to DATE_COMMON_TOKEN and a dateToken list to DateCompoundPictureClause.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.simpleCompoundPictureClausePart>> chooseCompoundDate {
      get { return e.f.Core.XFA.PictureClause.Parser.md; }
    }
    
    /// <summary>
    /// Time counterpart of chooseCompoundDate; simpleCompoundPictureClausePartClass3 and Class4
    /// supply TIME_COMMON_TOKEN and TimeCompoundPictureClause.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.simpleCompoundPictureClausePart>> chooseCompoundTime {
      get { return e.f.Core.XFA.PictureClause.Parser.me; }
    }
    
    /// <summary>
    /// Produces a list of simpleCompoundPictureClause nodes. An element can be a clause part
    /// (wrapped by simpleCompoundPictureClausePartClass5 or Class6), a comment (Class8) or a
    /// literal (Class9); Class10 reaches the per-element parser below on each call.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::Microsoft.FSharp.Collections.FSharpList<global::AST.simpleCompoundPictureClause>>> parseMultiTypeCompoundPictureClause {
      get { return e.f.Core.XFA.PictureClause.Parser.mf; }
    }
    
    /// <summary>
    /// Per-element parser for the multi-type list, read at call time by
    /// simpleCompoundPictureClausePartClass10.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.simpleCompoundPictureClause>> multiTypeCompoundPictureClausePart {
      get { return e.f.Core.XFA.PictureClause.Parser.mg; }
    }
    
    /// <summary>
    /// Parser for a localeSpecificPictureClause in one of two shapes: a predefined clause with a
    /// locale string (built by localeSpecificPictureClauseClass4) or a category string with a
    /// simple clause (Class5). localeSpecificPictureClauseClass6 forwards to the internal Impl.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.localeSpecificPictureClause>> localeSpecificPictureClause {
      get { return e.f.Core.XFA.PictureClause.Parser.mh; }
    }
    
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.localeSpecificPictureClause>> localeSpecificPictureClauseImpl {
      get { return e.f.Core.XFA.PictureClause.Parser.mi; }
    }
    
    /// <summary>
    /// Single-character parser; localeSpecificPictureClauseClass3 calls it afresh on each
    /// invocation.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<char>> localeChar {
      get { return e.f.Core.XFA.PictureClause.Parser.mj; }
    }
    
    /// <summary>
    /// Produces a list of simpleLocaleSpecificCompoundPictureClause nodes: wrapped locale-specific
    /// clauses (localeSpecificCompoundPictureClauseClass1), comments (Class3) and literals
    /// (Class4). Class5 forwards to the per-element parser below.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::Microsoft.FSharp.Collections.FSharpList<global::AST.simpleLocaleSpecificCompoundPictureClause>>> localeSpecificCompoundPictureClause {
      get { return e.f.Core.XFA.PictureClause.Parser.mk; }
    }
    
    /// <summary>
    /// Per-element parser for the locale-specific compound list, read at call time by
    /// localeSpecificCompoundPictureClauseClass5.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.simpleLocaleSpecificCompoundPictureClause>> localeSpecificCompoundPictureClausePart {
      get { return e.f.Core.XFA.PictureClause.Parser.ml; }
    }
    
    /// <summary>
    /// Public parser for one simplePictureClause in alternate form;
    /// simpleAlternatePictureClauseClass1 forwards to the internal Impl on each call.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.simplePictureClause>> simpleAlternatePictureClause {
      get { return e.f.Core.XFA.PictureClause.Parser.mm; }
    }
    
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.simplePictureClause>> simpleAlternatePictureClauseImpl {
      get { return e.f.Core.XFA.PictureClause.Parser.mn; }
    }
    
    /// <summary>
    /// Public parser for a single-type compound clause in alternate form;
    /// parseSingleTypeAlternateCompoundPictureClauseClass1 forwards to the internal Impl.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.simplePictureClause>> parseSingleTypeAlternateCompoundPictureClause {
      get { return e.f.Core.XFA.PictureClause.Parser.mo; }
    }
    
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.simplePictureClause>> parseSingleTypeAlternateCompoundPictureClauseImpl {
      get { return e.f.Core.XFA.PictureClause.Parser.mp; }
    }
    
    /// <summary>
    /// Produces the same simpleCompoundPictureClause node type as
    /// parseMultiTypeCompoundPictureClause, so downstream code cannot tell from the nodes which of
    /// the two read them; parseMultiTypeAlternateCompoundPictureClauseClass1 and Class2 plus
    /// simpleCompoundPictureClauseClass1 to Class4 do the wrapping.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::Microsoft.FSharp.Collections.FSharpList<global::AST.simpleCompoundPictureClause>>> parseMultiTypeAlternateCompoundPictureClause {
      get { return e.f.Core.XFA.PictureClause.Parser.mq; }
    }
    
    /// <summary>
    /// Per-element parser for the alternate multi-type list, read at call time by
    /// simpleCompoundPictureClauseClass4.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.simpleCompoundPictureClause>> multiTypeAlternateCompoundPictureClausePart {
      get { return e.f.Core.XFA.PictureClause.Parser.mr; }
    }
    
    /// <summary>
    /// Produces a list of simpleAlternatePictureClause elements; simpleAlternatePictureClauseClass2
    /// to Class6 build the element cases, from a plain clause, a compound list, a locale-specific
    /// clause or a predefined clause.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::Microsoft.FSharp.Collections.FSharpList<global::AST.simpleAlternatePictureClause>>> alternatePictureClause {
      get { return e.f.Core.XFA.PictureClause.Parser.ms; }
    }
    
    /// <summary>
    /// Per-element parser for the alternate list, read at call time by
    /// simpleAlternatePictureClauseClass7.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.simpleAlternatePictureClause>> alternatePictureClausePart {
      get { return e.f.Core.XFA.PictureClause.Parser.mt; }
    }
    
    /// <summary>
    /// Top-level parser yielding a pictureClause. pictureClauseClass1 to Class6 lift each lower
    /// result into its case: predefined, simple, compound, locale-specific compound and alternate;
    /// Class7 forwards to the internal Impl.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.pictureClause>> pictureClause {
      get { return e.f.Core.XFA.PictureClause.Parser.mu; }
    }
    
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.pictureClause>> pictureClauseImpl {
      get { return e.f.Core.XFA.PictureClause.Parser.mv; }
    }
    
    /// <summary>
    /// Top-level parser with the same pictureClause result type. Its wrapper group,
    /// textPictureClauseClass1 to Class5, has predefined, simple, locale-specific compound and
    /// alternate mappers but nothing that builds CompoundPictureClause, unlike pictureClauseClass4.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.pictureClause>> textPictureClause {
      get { return e.f.Core.XFA.PictureClause.Parser.mw; }
    }
    
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.pictureClause>> textPictureClauseImpl {
      get { return e.f.Core.XFA.PictureClause.Parser.mx; }
    }
    
    /// <summary>
    /// Numeric counterpart of textPictureClause; numPictureClauseClass1 to Class5 cover the same
    /// four pictureClause cases and Class6 forwards to the internal Impl.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.pictureClause>> numPictureClause {
      get { return e.f.Core.XFA.PictureClause.Parser.my; }
    }
    
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.pictureClause>> numPictureClauseImpl {
      get { return e.f.Core.XFA.PictureClause.Parser.mz; }
    }
    
    /// <summary>
    /// Date counterpart; datePictureClauseClass1 to Class5 cover the same four pictureClause cases
    /// and Class6 forwards to the internal Impl.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.pictureClause>> datePictureClause {
      get { return e.f.Core.XFA.PictureClause.Parser.na; }
    }
    
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.pictureClause>> datePictureClauseImpl {
      get { return e.f.Core.XFA.PictureClause.Parser.nb; }
    }
    
    /// <summary>
    /// Time counterpart; timePictureClauseClass1 to Class5 cover the same four pictureClause cases
    /// and Class6 forwards to the internal Impl.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.pictureClause>> timePictureClause {
      get { return e.f.Core.XFA.PictureClause.Parser.nc; }
    }
    
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.pictureClause>> timePictureClauseImpl {
      get { return e.f.Core.XFA.PictureClause.Parser.nd; }
    }
    
    internal partial class commentClass1<a> : global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<a>,global::FParsec.Reply<char>> {
      
      /// <summary>
      /// Stored char parser; DebuggerBrowsable(Never) hides this field from debugger variable
      /// windows.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]public global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<a>,global::FParsec.Reply<char>> clo1;
      
      internal commentClass1(global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<a>,global::FParsec.Reply<char>> clo1) {
        this.clo1 = clo1;
      }
    }
    
    /// <summary>
    /// Fold step for parserFold: given the parser built so far and the next (key, value) pair,
    /// returns the old parser &lt;|&gt; the new pair's parser. Deriving from the two-argument
    /// OptimizedClosures form lets ListModule.Fold pass state and pair in a single Invoke call.
    /// </summary>
    internal class parserFoldClass1<a,b,c,d> : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<d>,global::FParsec.Reply<c>>,global::System.Tuple<a,b>,global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<d>,global::FParsec.Reply<c>>> {
      
      /// <summary>
      /// Builder captured from parserFold's argument and shared by every step of one fold.
      /// </summary>
      public global::Microsoft.FSharp.Core.FSharpFunc<a,global::Microsoft.FSharp.Core.FSharpFunc<b,global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<d>,global::FParsec.Reply<c>>>> parserBuilder;
      
      internal parserFoldClass1(global::Microsoft.FSharp.Core.FSharpFunc<a,global::Microsoft.FSharp.Core.FSharpFunc<b,global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<d>,global::FParsec.Reply<c>>>> parserBuilder) {
        this.parserBuilder = parserBuilder;
      }
      
      /// <summary>
      /// state is the chain built so far; parserFold seeds it with the first pair's parser, so it
      /// is never empty here.
      /// </summary>
      public override global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<d>,global::FParsec.Reply<c>> Invoke(global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<d>,global::FParsec.Reply<c>> state, global::System.Tuple<a,b> tupledArg) {
        a key = tupledArg.Item1;
        b value = tupledArg.Item2;
        // state stays on the left of <|>, so pairs added earlier keep priority over this one.
        return global::FParsec.Primitives.op_LessBarGreater<c,d>(state, global::Microsoft.FSharp.Core.FSharpFunc<a,b>.InvokeFast<global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<d>,global::FParsec.Reply<c>>>(parserBuilder, key, value));
      }
    }
    
    internal partial class literalFoldClass1<a,b> : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<b>,global::FParsec.Reply<a>>,string,global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<b>,global::FParsec.Reply<a>>> {
      
      /// <summary>
      /// Converter from a matched literal string to the result type; this step has the same
      /// two-argument fold shape as parserFoldClass1 but walks plain strings instead of pairs.
      /// </summary>
      public global::Microsoft.FSharp.Core.FSharpFunc<string,a> token;
      
      internal literalFoldClass1(global::Microsoft.FSharp.Core.FSharpFunc<string,a> token) {
        this.token = token;
      }
    }
    
    /// <summary>
    /// Builder for (pattern, commonToken) pairs in parserFold form: matches the pattern text
    /// exactly and returns the paired token.
    /// </summary>
    internal class chooseGlobalClass1 : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<string,global::AST.commonToken,global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.commonToken>>> {
      
      internal chooseGlobalClass1() {
      }
      
      public override global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.commonToken>> Invoke(string pattern, global::AST.commonToken token) {
        // pstring compares characters exactly, attempt makes a failed match report no consumed
        // input so the next <|> alternative still runs, and >>% replaces the matched text with the
        // token. Example: pattern "ab" on input "abc" returns the token and leaves "c"; on "ax" it
        // fails with the position unchanged.
        return global::FParsec.Primitives.op_GreaterGreaterPercent<string,global::Microsoft.FSharp.Core.Unit,global::AST.commonToken>(global::FParsec.Primitives.attempt<string,global::Microsoft.FSharp.Core.Unit>(global::FParsec.CharParsers.pstring<global::Microsoft.FSharp.Core.Unit>(pattern)), token);
      }
    }
    
    /// <summary>
    /// Adapter that gives the generic comment parser the FSharpFunc form FParsec's |&gt;&gt; takes,
    /// fixed to the Unit user-state type.
    /// </summary>
    internal class commonTokenParsersClass1 : global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<string>> {
      
      internal commonTokenParsersClass1() {
      }
      
      public override global::FParsec.Reply<string> Invoke(global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit> stream) {
        return comment<global::Microsoft.FSharp.Core.Unit>(stream);
      }
    }
    
    /// <summary>
    /// Wraps the string returned by the comment parser in commonToken.COMMENT, so a comment can sit
    /// in any category's token list through that category's common-token lift.
    /// </summary>
    internal class commonTokenParsersClass2 : global::Microsoft.FSharp.Core.FSharpFunc<string,global::AST.commonToken> {
      
      internal commonTokenParsersClass2() {
      }
      
      public override global::AST.commonToken Invoke(string arg0) {
        return global::AST.commonToken.NewCOMMENT(arg0);
      }
    }
    
    internal partial class commonTokenParsersClass3 : global::Microsoft.FSharp.Core.FSharpFunc<string,global::AST.commonToken> {
      
      /// <summary>
      /// Stateless string-to-commonToken converter that commonTokenParsers hands to literalFold; a
      /// new instance is created on every commonTokenParsers call.
      /// </summary>
      internal commonTokenParsersClass3() {
      }
    }
    
    internal partial class simplePictureClauseParserBuilderClass1<a> : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<string,a,global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<a>>> {
      
      /// <summary>
      /// Stateless pattern builder that simplePictureClauseParserBuilder passes to parserFold for
      /// pcTokensMap; one instance per builder call.
      /// </summary>
      internal simplePictureClauseParserBuilderClass1() {
      }
    }
    
    /// <summary>
    /// DATE_COMMON_TOKEN lift, letting a shared commonToken sit among dateToken values in one list.
    /// </summary>
    internal class simplePictureClauseParserBuilderClass2 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.commonToken,global::AST.dateToken> {
      
      internal simplePictureClauseParserBuilderClass2() {
      }
      
      public override global::AST.dateToken Invoke(global::AST.commonToken arg0) {
        return global::AST.dateToken.NewDATE_COMMON_TOKEN(arg0);
      }
    }
    
    /// <summary>
    /// Date pc converter: the whole dateToken list, in input order, becomes one DatePictureClause.
    /// </summary>
    internal class simplePictureClauseParserBuilderClass3 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::AST.dateToken>,global::AST.simplePictureClause> {
      
      internal simplePictureClauseParserBuilderClass3() {
      }
      
      public override global::AST.simplePictureClause Invoke(global::Microsoft.FSharp.Collections.FSharpList<global::AST.dateToken> arg0) {
        return global::AST.simplePictureClause.NewDatePictureClause(arg0);
      }
    }
    
    /// <summary>
    /// TIME_COMMON_TOKEN lift for the time converter pair.
    /// </summary>
    internal class simplePictureClauseParserBuilderClass4 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.commonToken,global::AST.timeToken> {
      
      internal simplePictureClauseParserBuilderClass4() {
      }
      
      public override global::AST.timeToken Invoke(global::AST.commonToken arg0) {
        return global::AST.timeToken.NewTIME_COMMON_TOKEN(arg0);
      }
    }
    
    /// <summary>
    /// Time pc converter: wraps the collected timeToken list as TimePictureClause.
    /// </summary>
    internal class simplePictureClauseParserBuilderClass5 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::AST.timeToken>,global::AST.simplePictureClause> {
      
      internal simplePictureClauseParserBuilderClass5() {
      }
      
      public override global::AST.simplePictureClause Invoke(global::Microsoft.FSharp.Collections.FSharpList<global::AST.timeToken> arg0) {
        return global::AST.simplePictureClause.NewTimePictureClause(arg0);
      }
    }
    
    /// <summary>
    /// NUM_COMMON_TOKEN lift for the numeric converter pair.
    /// </summary>
    internal class simplePictureClauseParserBuilderClass6 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.commonToken,global::AST.numToken> {
      
      internal simplePictureClauseParserBuilderClass6() {
      }
      
      public override global::AST.numToken Invoke(global::AST.commonToken arg0) {
        return global::AST.numToken.NewNUM_COMMON_TOKEN(arg0);
      }
    }
    
    /// <summary>
    /// Numeric pc converter: wraps the numToken list as NumericPictureClause.
    /// </summary>
    internal class simplePictureClauseParserBuilderClass7 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::AST.numToken>,global::AST.simplePictureClause> {
      
      internal simplePictureClauseParserBuilderClass7() {
      }
      
      public override global::AST.simplePictureClause Invoke(global::Microsoft.FSharp.Collections.FSharpList<global::AST.numToken> arg0) {
        return global::AST.simplePictureClause.NewNumericPictureClause(arg0);
      }
    }
    
    /// <summary>
    /// TEXT_COMMON_TOKEN lift for the text converter pair.
    /// </summary>
    internal class simplePictureClauseParserBuilderClass8 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.commonToken,global::AST.textToken> {
      
      internal simplePictureClauseParserBuilderClass8() {
      }
      
      public override global::AST.textToken Invoke(global::AST.commonToken arg0) {
        return global::AST.textToken.NewTEXT_COMMON_TOKEN(arg0);
      }
    }
    
    /// <summary>
    /// Text pc converter: wraps the textToken list as TextPictureClause.
    /// </summary>
    internal class simplePictureClauseParserBuilderClass9 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::AST.textToken>,global::AST.simplePictureClause> {
      
      internal simplePictureClauseParserBuilderClass9() {
      }
      
      public override global::AST.simplePictureClause Invoke(global::Microsoft.FSharp.Collections.FSharpList<global::AST.textToken> arg0) {
        return global::AST.simplePictureClause.NewTextPictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Same NUM_COMMON_TOKEN lift as Class6, used in the null converter pair.
    /// </summary>
    internal class simplePictureClauseParserBuilderClass10 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.commonToken,global::AST.numToken> {
      
      internal simplePictureClauseParserBuilderClass10() {
      }
      
      public override global::AST.numToken Invoke(global::AST.commonToken arg0) {
        return global::AST.numToken.NewNUM_COMMON_TOKEN(arg0);
      }
    }
    
    /// <summary>
    /// Null pc converter: the numToken list becomes NullPictureClause rather than
    /// NumericPictureClause.
    /// </summary>
    internal class simplePictureClauseParserBuilderClass11 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::AST.numToken>,global::AST.simplePictureClause> {
      
      internal simplePictureClauseParserBuilderClass11() {
      }
      
      public override global::AST.simplePictureClause Invoke(global::Microsoft.FSharp.Collections.FSharpList<global::AST.numToken> arg0) {
        return global::AST.simplePictureClause.NewNullPictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Same NUM_COMMON_TOKEN lift, used in the zero converter pair.
    /// </summary>
    internal class simplePictureClauseParserBuilderClass12 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.commonToken,global::AST.numToken> {
      
      internal simplePictureClauseParserBuilderClass12() {
      }
      
      public override global::AST.numToken Invoke(global::AST.commonToken arg0) {
        return global::AST.numToken.NewNUM_COMMON_TOKEN(arg0);
      }
    }
    
    /// <summary>
    /// Zero pc converter: the numToken list becomes ZeroPictureClause.
    /// </summary>
    internal class simplePictureClauseParserBuilderClass13 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::AST.numToken>,global::AST.simplePictureClause> {
      
      internal simplePictureClauseParserBuilderClass13() {
      }
      
      public override global::AST.simplePictureClause Invoke(global::Microsoft.FSharp.Collections.FSharpList<global::AST.numToken> arg0) {
        return global::AST.simplePictureClause.NewZeroPictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Forwarder that reads simplePictureClauseImpl on every call instead of capturing it, so the
    /// parser run is whichever value the property returns at parse time.
    /// </summary>
    internal class simplePictureClauseParserBuilderClass14 : global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.simplePictureClause>> {
      
      internal simplePictureClauseParserBuilderClass14() {
      }
      
      public override global::FParsec.Reply<global::AST.simplePictureClause> Invoke(global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit> arg10) {
        return simplePictureClauseImpl.Invoke(arg10);
      }
    }
    
    /// <summary>
    /// Exact-match builder for predefined-clause pairs: succeeds with the paired
    /// predefinedPictureClause when the text matches, e.g. pattern "ab" on "abx" returns the clause
    /// and leaves "x", and otherwise fails without moving the position.
    /// </summary>
    internal class predefinedPictureClauseClass1 : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<string,global::AST.predefinedPictureClause,global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.predefinedPictureClause>>> {
      
      internal predefinedPictureClauseClass1() {
      }
      
      public override global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.predefinedPictureClause>> Invoke(string pattern, global::AST.predefinedPictureClause token) {
        return global::FParsec.Primitives.op_GreaterGreaterPercent<string,global::Microsoft.FSharp.Core.Unit,global::AST.predefinedPictureClause>(global::FParsec.Primitives.attempt<string,global::Microsoft.FSharp.Core.Unit>(global::FParsec.CharParsers.pstring<global::Microsoft.FSharp.Core.Unit>(pattern)), token);
      }
    }
    
    internal partial class parseCompoundPartClass1<a> : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<string,a,global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<a>>> {
      
      /// <summary>
      /// Stateless builder that parseCompoundPart passes to parserFold for its tokens table; a
      /// fresh instance per call.
      /// </summary>
      internal parseCompoundPartClass1() {
      }
    }
    
    /// <summary>
    /// TEXT_COMMON_TOKEN lift with the commonToken-to-textToken shape parseCompoundPart takes.
    /// </summary>
    internal class textPartClass1 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.commonToken,global::AST.textToken> {
      
      internal textPartClass1() {
      }
      
      public override global::AST.textToken Invoke(global::AST.commonToken arg0) {
        return global::AST.textToken.NewTEXT_COMMON_TOKEN(arg0);
      }
    }
    
    /// <summary>
    /// Exact-match builder for textToken pairs; the attempt wrapper keeps a failed pattern from
    /// blocking the patterns after it in the fold.
    /// </summary>
    internal class textPartClass2 : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<string,global::AST.textToken,global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.textToken>>> {
      
      internal textPartClass2() {
      }
      
      /// <summary>
      /// Example: pattern "ab" against "abab" succeeds once, returning the token and leaving "ab"
      /// for the next loop step.
      /// </summary>
      public override Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.textToken>> Invoke(string pattern, global::AST.textToken token) {
        return global::FParsec.Primitives.op_GreaterGreaterPercent<string,global::Microsoft.FSharp.Core.Unit,global::AST.textToken>(global::FParsec.Primitives.attempt<string,global::Microsoft.FSharp.Core.Unit>(global::FParsec.CharParsers.pstring<global::Microsoft.FSharp.Core.Unit>(pattern)), token);
      }
    }
    
    /// <summary>
    /// Same mapping as textPartClass1, kept as a separate instance.
    /// </summary>
    internal class textPartClass3 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.commonToken,global::AST.textToken> {
      
      internal textPartClass3() {
      }
      
      public override global::AST.textToken Invoke(global::AST.commonToken arg0) {
        return global::AST.textToken.NewTEXT_COMMON_TOKEN(arg0);
      }
    }
    
    /// <summary>
    /// Flattens a list of textToken lists, preserving order: [[t1]; [t2; t3]] gives [t1; t2; t3].
    /// </summary>
    internal class textPartClass4 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::Microsoft.FSharp.Collections.FSharpList<global::AST.textToken>>,global::Microsoft.FSharp.Collections.FSharpList<global::AST.textToken>> {
      
      internal textPartClass4() {
      }
      
      public override global::Microsoft.FSharp.Collections.FSharpList<global::AST.textToken> Invoke(global::Microsoft.FSharp.Collections.FSharpList<global::Microsoft.FSharp.Collections.FSharpList<global::AST.textToken>> lists) {
        return global::Microsoft.FSharp.Collections.ListModule.Concat<global::AST.textToken>(((global::System.Collections.Generic.IEnumerable<global::Microsoft.FSharp.Collections.FSharpList<global::AST.textToken>>)lists));
      }
    }
    
    /// <summary>
    /// Wraps a flat textToken list as TextPictureClause; an empty list is passed through unchanged.
    /// </summary>
    internal class parseCompoundTextClass1 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::AST.textToken>,global::AST.simplePictureClause> {
      
      internal parseCompoundTextClass1() {
      }
      
      public override global::AST.simplePictureClause Invoke(global::Microsoft.FSharp.Collections.FSharpList<global::AST.textToken> arg0) {
        return global::AST.simplePictureClause.NewTextPictureClause(arg0);
      }
    }
    
    /// <summary>
    /// NUM_COMMON_TOKEN lift with the shape parseCompoundPart takes for numeric parts.
    /// </summary>
    internal class numPartClass1 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.commonToken,global::AST.numToken> {
      
      internal numPartClass1() {
      }
      
      public override global::AST.numToken Invoke(global::AST.commonToken arg0) {
        return global::AST.numToken.NewNUM_COMMON_TOKEN(arg0);
      }
    }
    
    /// <summary>
    /// Exact-match builder for numToken pairs; returns the paired token and discards the matched
    /// text.
    /// </summary>
    internal class numPartClass2 : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<string,global::AST.numToken,global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.numToken>>> {
      
      internal numPartClass2() {
      }
      
      public override Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.numToken>> Invoke(string pattern, global::AST.numToken token) {
        return global::FParsec.Primitives.op_GreaterGreaterPercent<string,global::Microsoft.FSharp.Core.Unit,global::AST.numToken>(global::FParsec.Primitives.attempt<string,global::Microsoft.FSharp.Core.Unit>(global::FParsec.CharParsers.pstring<global::Microsoft.FSharp.Core.Unit>(pattern)), token);
      }
    }
    
    /// <summary>
    /// Same mapping as numPartClass1, kept as a separate instance.
    /// </summary>
    internal class numPartClass3 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.commonToken,global::AST.numToken> {
      
      internal numPartClass3() {
      }
      
      public override global::AST.numToken Invoke(global::AST.commonToken arg0) {
        return global::AST.numToken.NewNUM_COMMON_TOKEN(arg0);
      }
    }
    
    /// <summary>
    /// Flattens a list of numToken lists in order; an outer empty list gives an empty result.
    /// </summary>
    internal class numPartClass4 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::Microsoft.FSharp.Collections.FSharpList<global::AST.numToken>>,global::Microsoft.FSharp.Collections.FSharpList<global::AST.numToken>> {
      
      internal numPartClass4() {
      }
      
      public override global::Microsoft.FSharp.Collections.FSharpList<global::AST.numToken> Invoke(global::Microsoft.FSharp.Collections.FSharpList<global::Microsoft.FSharp.Collections.FSharpList<global::AST.numToken>> lists) {
        return global::Microsoft.FSharp.Collections.ListModule.Concat<global::AST.numToken>(((global::System.Collections.Generic.IEnumerable<global::Microsoft.FSharp.Collections.FSharpList<global::AST.numToken>>)lists));
      }
    }
    
    /// <summary>
    /// Wraps a flat numToken list as NumericPictureClause.
    /// </summary>
    internal class parseCompoundNumberClass1 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::AST.numToken>,global::AST.simplePictureClause> {
      
      internal parseCompoundNumberClass1() {
      }
      
      public override global::AST.simplePictureClause Invoke(global::Microsoft.FSharp.Collections.FSharpList<global::AST.numToken> arg0) {
        return global::AST.simplePictureClause.NewNumericPictureClause(arg0);
      }
    }
    
    /// <summary>
    /// DATE_COMMON_TOKEN lift with the shape parseCompoundPart takes for date parts.
    /// </summary>
    internal class datePartClass1 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.commonToken,global::AST.dateToken> {
      
      internal datePartClass1() {
      }
      
      public override global::AST.dateToken Invoke(global::AST.commonToken arg0) {
        return global::AST.dateToken.NewDATE_COMMON_TOKEN(arg0);
      }
    }
    
    /// <summary>
    /// Exact-match builder for dateToken pairs; attempt keeps the stream position unchanged when
    /// the pattern does not match.
    /// </summary>
    internal class datePartClass2 : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<string,global::AST.dateToken,global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.dateToken>>> {
      
      internal datePartClass2() {
      }
      
      public override Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.dateToken>> Invoke(string pattern, global::AST.dateToken token) {
        return global::FParsec.Primitives.op_GreaterGreaterPercent<string,global::Microsoft.FSharp.Core.Unit,global::AST.dateToken>(global::FParsec.Primitives.attempt<string,global::Microsoft.FSharp.Core.Unit>(global::FParsec.CharParsers.pstring<global::Microsoft.FSharp.Core.Unit>(pattern)), token);
      }
    }
    
    /// <summary>
    /// Same mapping as datePartClass1, kept as a separate instance.
    /// </summary>
    internal class datePartClass3 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.commonToken,global::AST.dateToken> {
      
      internal datePartClass3() {
      }
      
      public override global::AST.dateToken Invoke(global::AST.commonToken arg0) {
        return global::AST.dateToken.NewDATE_COMMON_TOKEN(arg0);
      }
    }
    
    /// <summary>
    /// Flattens a list of dateToken lists in order, dropping the inner list boundaries.
    /// </summary>
    internal class datePartClass4 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::Microsoft.FSharp.Collections.FSharpList<global::AST.dateToken>>,global::Microsoft.FSharp.Collections.FSharpList<global::AST.dateToken>> {
      
      internal datePartClass4() {
      }
      
      public override global::Microsoft.FSharp.Collections.FSharpList<global::AST.dateToken> Invoke(global::Microsoft.FSharp.Collections.FSharpList<global::Microsoft.FSharp.Collections.FSharpList<global::AST.dateToken>> lists) {
        return global::Microsoft.FSharp.Collections.ListModule.Concat<global::AST.dateToken>(((global::System.Collections.Generic.IEnumerable<global::Microsoft.FSharp.Collections.FSharpList<global::AST.dateToken>>)lists));
      }
    }
    
    /// <summary>
    /// Wraps a flat dateToken list as DatePictureClause.
    /// </summary>
    internal class parseCompoundDateClass1 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::AST.dateToken>,global::AST.simplePictureClause> {
      
      internal parseCompoundDateClass1() {
      }
      
      public override global::AST.simplePictureClause Invoke(global::Microsoft.FSharp.Collections.FSharpList<global::AST.dateToken> arg0) {
        return global::AST.simplePictureClause.NewDatePictureClause(arg0);
      }
    }
    
    /// <summary>
    /// TIME_COMMON_TOKEN lift with the shape parseCompoundPart takes for time parts.
    /// </summary>
    internal class timePartClass1 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.commonToken,global::AST.timeToken> {
      
      internal timePartClass1() {
      }
      
      public override global::AST.timeToken Invoke(global::AST.commonToken arg0) {
        return global::AST.timeToken.NewTIME_COMMON_TOKEN(arg0);
      }
    }
    
    /// <summary>
    /// Exact-match builder for timeToken pairs; returns the paired token on an exact text match.
    /// </summary>
    internal class timePartClass2 : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<string,global::AST.timeToken,global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.timeToken>>> {
      
      internal timePartClass2() {
      }
      
      public override Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.timeToken>> Invoke(string pattern, global::AST.timeToken token) {
        return global::FParsec.Primitives.op_GreaterGreaterPercent<string,global::Microsoft.FSharp.Core.Unit,global::AST.timeToken>(global::FParsec.Primitives.attempt<string,global::Microsoft.FSharp.Core.Unit>(global::FParsec.CharParsers.pstring<global::Microsoft.FSharp.Core.Unit>(pattern)), token);
      }
    }
    
    /// <summary>
    /// Same mapping as timePartClass1, kept as a separate instance.
    /// </summary>
    internal class timePartClass3 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.commonToken,global::AST.timeToken> {
      
      internal timePartClass3() {
      }
      
      public override global::AST.timeToken Invoke(global::AST.commonToken arg0) {
        return global::AST.timeToken.NewTIME_COMMON_TOKEN(arg0);
      }
    }
    
    /// <summary>
    /// Flattens a list of timeToken lists in order.
    /// </summary>
    internal class timePartClass4 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::Microsoft.FSharp.Collections.FSharpList<global::AST.timeToken>>,global::Microsoft.FSharp.Collections.FSharpList<global::AST.timeToken>> {
      
      internal timePartClass4() {
      }
      
      public override global::Microsoft.FSharp.Collections.FSharpList<global::AST.timeToken> Invoke(global::Microsoft.FSharp.Collections.FSharpList<global::Microsoft.FSharp.Collections.FSharpList<global::AST.timeToken>> lists) {
        return global::Microsoft.FSharp.Collections.ListModule.Concat<global::AST.timeToken>(((global::System.Collections.Generic.IEnumerable<global::Microsoft.FSharp.Collections.FSharpList<global::AST.timeToken>>)lists));
      }
    }
    
    /// <summary>
    /// Wraps a flat timeToken list as TimePictureClause.
    /// </summary>
    internal class parseCompoundTimeClass1 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::AST.timeToken>,global::AST.simplePictureClause> {
      
      internal parseCompoundTimeClass1() {
      }
      
      public override global::AST.simplePictureClause Invoke(global::Microsoft.FSharp.Collections.FSharpList<global::AST.timeToken> arg0) {
        return global::AST.simplePictureClause.NewTimePictureClause(arg0);
      }
    }
    
    /// <summary>
    /// NUM_COMMON_TOKEN lift for the null part, identical in effect to the numeric one.
    /// </summary>
    internal class nullPartClass1 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.commonToken,global::AST.numToken> {
      
      internal nullPartClass1() {
      }
      
      public override global::AST.numToken Invoke(global::AST.commonToken arg0) {
        return global::AST.numToken.NewNUM_COMMON_TOKEN(arg0);
      }
    }
    
    /// <summary>
    /// Exact-match builder producing numToken values for the null part.
    /// </summary>
    internal class nullPartClass2 : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<string,global::AST.numToken,global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.numToken>>> {
      
      internal nullPartClass2() {
      }
      
      public override Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.numToken>> Invoke(string pattern, global::AST.numToken token) {
        return global::FParsec.Primitives.op_GreaterGreaterPercent<string,global::Microsoft.FSharp.Core.Unit,global::AST.numToken>(global::FParsec.Primitives.attempt<string,global::Microsoft.FSharp.Core.Unit>(global::FParsec.CharParsers.pstring<global::Microsoft.FSharp.Core.Unit>(pattern)), token);
      }
    }
    
    /// <summary>
    /// Same mapping as nullPartClass1, kept as a separate instance.
    /// </summary>
    internal class nullPartClass3 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.commonToken,global::AST.numToken> {
      
      internal nullPartClass3() {
      }
      
      public override global::AST.numToken Invoke(global::AST.commonToken arg0) {
        return global::AST.numToken.NewNUM_COMMON_TOKEN(arg0);
      }
    }
    
    /// <summary>
    /// Flattens nested numToken lists for the null part.
    /// </summary>
    internal class nullPartClass4 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::Microsoft.FSharp.Collections.FSharpList<global::AST.numToken>>,global::Microsoft.FSharp.Collections.FSharpList<global::AST.numToken>> {
      
      internal nullPartClass4() {
      }
      
      public override global::Microsoft.FSharp.Collections.FSharpList<global::AST.numToken> Invoke(global::Microsoft.FSharp.Collections.FSharpList<global::Microsoft.FSharp.Collections.FSharpList<global::AST.numToken>> lists) {
        return global::Microsoft.FSharp.Collections.ListModule.Concat<global::AST.numToken>(((global::System.Collections.Generic.IEnumerable<global::Microsoft.FSharp.Collections.FSharpList<global::AST.numToken>>)lists));
      }
    }
    
    /// <summary>
    /// Wraps the numToken list as NullPictureClause; this wrapper is the only step that makes the
    /// result a null clause rather than a numeric one.
    /// </summary>
    internal class parseCompoundNullClass1 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::AST.numToken>,global::AST.simplePictureClause> {
      
      internal parseCompoundNullClass1() {
      }
      
      public override global::AST.simplePictureClause Invoke(global::Microsoft.FSharp.Collections.FSharpList<global::AST.numToken> arg0) {
        return global::AST.simplePictureClause.NewNullPictureClause(arg0);
      }
    }
    
    /// <summary>
    /// NUM_COMMON_TOKEN lift for the zero part.
    /// </summary>
    internal class zeroPartClass1 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.commonToken,global::AST.numToken> {
      
      internal zeroPartClass1() {
      }
      
      public override global::AST.numToken Invoke(global::AST.commonToken arg0) {
        return global::AST.numToken.NewNUM_COMMON_TOKEN(arg0);
      }
    }
    
    /// <summary>
    /// Exact-match builder producing numToken values for the zero part.
    /// </summary>
    internal class zeroPartClass2 : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<string,global::AST.numToken,global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.numToken>>> {
      
      internal zeroPartClass2() {
      }
      
      public override Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.numToken>> Invoke(string pattern, global::AST.numToken token) {
        return global::FParsec.Primitives.op_GreaterGreaterPercent<string,global::Microsoft.FSharp.Core.Unit,global::AST.numToken>(global::FParsec.Primitives.attempt<string,global::Microsoft.FSharp.Core.Unit>(global::FParsec.CharParsers.pstring<global::Microsoft.FSharp.Core.Unit>(pattern)), token);
      }
    }
    
    /// <summary>
    /// Same mapping as zeroPartClass1, kept as a separate instance.
    /// </summary>
    internal class zeroPartClass3 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.commonToken,global::AST.numToken> {
      
      internal zeroPartClass3() {
      }
      
      public override global::AST.numToken Invoke(global::AST.commonToken arg0) {
        return global::AST.numToken.NewNUM_COMMON_TOKEN(arg0);
      }
    }
    
    /// <summary>
    /// Flattens nested numToken lists for the zero part.
    /// </summary>
    internal class zeroPartClass4 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::Microsoft.FSharp.Collections.FSharpList<global::AST.numToken>>,global::Microsoft.FSharp.Collections.FSharpList<global::AST.numToken>> {
      
      internal zeroPartClass4() {
      }
      
      public override global::Microsoft.FSharp.Collections.FSharpList<global::AST.numToken> Invoke(global::Microsoft.FSharp.Collections.FSharpList<global::Microsoft.FSharp.Collections.FSharpList<global::AST.numToken>> lists) {
        return global::Microsoft.FSharp.Collections.ListModule.Concat<global::AST.numToken>(((global::System.Collections.Generic.IEnumerable<global::Microsoft.FSharp.Collections.FSharpList<global::AST.numToken>>)lists));
      }
    }
    
    /// <summary>
    /// Wraps the numToken list as ZeroPictureClause.
    /// </summary>
    internal class parseCompoundZeroClass1 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::AST.numToken>,global::AST.simplePictureClause> {
      
      internal parseCompoundZeroClass1() {
      }
      
      public override global::AST.simplePictureClause Invoke(global::Microsoft.FSharp.Collections.FSharpList<global::AST.numToken> arg0) {
        return global::AST.simplePictureClause.NewZeroPictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Forwarder that reads parseSingleTypeCompoundPictureClauseImpl on each call, so the parser
    /// run is the value held at parse time.
    /// </summary>
    internal class parseSingleTypeCompoundPictureClauseClass1 : global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.simplePictureClause>> {
      
      internal parseSingleTypeCompoundPictureClauseClass1() {
      }
      
      public override global::FParsec.Reply<global::AST.simplePictureClause> Invoke(global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit> arg10) {
        return parseSingleTypeCompoundPictureClauseImpl.Invoke(arg10);
      }
    }
    
    /// <summary>
    /// DATE_COMMON_TOKEN lift for the date side of a compound part.
    /// </summary>
    internal class simpleCompoundPictureClausePartClass1 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.commonToken,global::AST.dateToken> {
      
      internal simpleCompoundPictureClausePartClass1() {
      }
      
      public override global::AST.dateToken Invoke(global::AST.commonToken arg0) {
        return global::AST.dateToken.NewDATE_COMMON_TOKEN(arg0);
      }
    }
    
    /// <summary>
    /// Wraps a dateToken list as DateCompoundPictureClause, a compound-part case distinct from
    /// DatePictureClause.
    /// </summary>
    internal class simpleCompoundPictureClausePartClass2 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::AST.dateToken>,global::AST.simpleCompoundPictureClausePart> {
      
      internal simpleCompoundPictureClausePartClass2() {
      }
      
      public override global::AST.simpleCompoundPictureClausePart Invoke(global::Microsoft.FSharp.Collections.FSharpList<global::AST.dateToken> arg0) {
        return global::AST.simpleCompoundPictureClausePart.NewDateCompoundPictureClause(arg0);
      }
    }
    
    /// <summary>
    /// TIME_COMMON_TOKEN lift for the time side of a compound part.
    /// </summary>
    internal class simpleCompoundPictureClausePartClass3 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.commonToken,global::AST.timeToken> {
      
      internal simpleCompoundPictureClausePartClass3() {
      }
      
      public override global::AST.timeToken Invoke(global::AST.commonToken arg0) {
        return global::AST.timeToken.NewTIME_COMMON_TOKEN(arg0);
      }
    }
    
    /// <summary>
    /// Wraps a timeToken list as TimeCompoundPictureClause.
    /// </summary>
    internal class simpleCompoundPictureClausePartClass4 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::AST.timeToken>,global::AST.simpleCompoundPictureClausePart> {
      
      internal simpleCompoundPictureClausePartClass4() {
      }
      
      public override global::AST.simpleCompoundPictureClausePart Invoke(global::Microsoft.FSharp.Collections.FSharpList<global::AST.timeToken> arg0) {
        return global::AST.simpleCompoundPictureClausePart.NewTimeCompoundPictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Lifts a compound part into simpleCompoundPictureClause so parts can share a list with
    /// comment and literal nodes.
    /// </summary>
    internal class simpleCompoundPictureClausePartClass5 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.simpleCompoundPictureClausePart,global::AST.simpleCompoundPictureClause> {
      
      internal simpleCompoundPictureClausePartClass5() {
      }
      
      public override global::AST.simpleCompoundPictureClause Invoke(global::AST.simpleCompoundPictureClausePart arg0) {
        return global::AST.simpleCompoundPictureClause.NewSimpleCompoundPictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Same lift as Class5, kept as a separate instance.
    /// </summary>
    internal class simpleCompoundPictureClausePartClass6 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.simpleCompoundPictureClausePart,global::AST.simpleCompoundPictureClause> {
      
      internal simpleCompoundPictureClausePartClass6() {
      }
      
      public override global::AST.simpleCompoundPictureClause Invoke(global::AST.simpleCompoundPictureClausePart arg0) {
        return global::AST.simpleCompoundPictureClause.NewSimpleCompoundPictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Comment-parser adapter fixed to the Unit user state, for use in the compound element list.
    /// </summary>
    internal class simpleCompoundPictureClausePartClass7 : global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<string>> {
      
      internal simpleCompoundPictureClausePartClass7() {
      }
      
      public override global::FParsec.Reply<string> Invoke(global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit> stream) {
        return comment<global::Microsoft.FSharp.Core.Unit>(stream);
      }
    }
    
    /// <summary>
    /// Wraps comment text as SimpleCompoundPictureClauseComment, keeping the comment as its own
    /// list element instead of folding it into a part's tokens.
    /// </summary>
    internal class simpleCompoundPictureClausePartClass8 : global::Microsoft.FSharp.Core.FSharpFunc<string,global::AST.simpleCompoundPictureClause> {
      
      internal simpleCompoundPictureClausePartClass8() {
      }
      
      public override global::AST.simpleCompoundPictureClause Invoke(string arg0) {
        return global::AST.simpleCompoundPictureClause.NewSimpleCompoundPictureClauseComment(arg0);
      }
    }
    
    /// <summary>
    /// Wraps a literal string as SimpleCompoundPictureClauseLiteral, again as its own list element.
    /// </summary>
    internal class simpleCompoundPictureClausePartClass9 : global::Microsoft.FSharp.Core.FSharpFunc<string,global::AST.simpleCompoundPictureClause> {
      
      internal simpleCompoundPictureClausePartClass9() {
      }
      
      public override global::AST.simpleCompoundPictureClause Invoke(string arg0) {
        return global::AST.simpleCompoundPictureClause.NewSimpleCompoundPictureClauseLiteral(arg0);
      }
    }
    
    /// <summary>
    /// Forwarder that reads multiTypeCompoundPictureClausePart on every call.
    /// </summary>
    internal class simpleCompoundPictureClausePartClass10 : global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.simpleCompoundPictureClause>> {
      
      internal simpleCompoundPictureClausePartClass10() {
      }
      
      public override global::FParsec.Reply<global::AST.simpleCompoundPictureClause> Invoke(global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit> arg10) {
        return multiTypeCompoundPictureClausePart.Invoke(arg10);
      }
    }
    
    internal partial class localeSpecificPictureClauseClass1<b> : global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<b>,global::FParsec.Reply<char>> {
      
      /// <summary>
      /// Stored char parser, hidden from debugger variable windows by DebuggerBrowsable(Never).
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]public global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<b>,global::FParsec.Reply<char>> clo1;
      
      internal localeSpecificPictureClauseClass1(global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<b>,global::FParsec.Reply<char>> clo1) {
        this.clo1 = clo1;
      }
    }
    
    /// <summary>
    /// Exact-match builder for predefined-clause pairs, with the same behaviour as
    /// predefinedPictureClauseClass1 but a separate instance for the locale-specific parser.
    /// </summary>
    internal class localeSpecificPictureClauseClass2 : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<string,global::AST.predefinedPictureClause,global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.predefinedPictureClause>>> {
      
      internal localeSpecificPictureClauseClass2() {
      }
      
      public override global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.predefinedPictureClause>> Invoke(string pattern, global::AST.predefinedPictureClause token) {
        return global::FParsec.Primitives.op_GreaterGreaterPercent<string,global::Microsoft.FSharp.Core.Unit,global::AST.predefinedPictureClause>(global::FParsec.Primitives.attempt<string,global::Microsoft.FSharp.Core.Unit>(global::FParsec.CharParsers.pstring<global::Microsoft.FSharp.Core.Unit>(pattern)), token);
      }
    }
    
    /// <summary>
    /// Forwarder that reads localeChar on each call, so the char parser run is the one held at
    /// parse time.
    /// </summary>
    internal class localeSpecificPictureClauseClass3 : global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<char>> {
      
      internal localeSpecificPictureClauseClass3() {
      }
      
      public override global::FParsec.Reply<char> Invoke(global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit> arg10) {
        return localeChar.Invoke(arg10);
      }
    }
    
    /// <summary>
    /// Builds LocaleSpecificPredefinedPictureClause from a (clause, locale) tuple; the tuple order
    /// must be clause first, locale second.
    /// </summary>
    internal class localeSpecificPictureClauseClass4 : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<global::AST.predefinedPictureClause,string>,global::AST.localeSpecificPictureClause> {
      
      internal localeSpecificPictureClauseClass4() {
      }
      
      public override global::AST.localeSpecificPictureClause Invoke(global::System.Tuple<global::AST.predefinedPictureClause,string> tupledArg) {
        global::AST.predefinedPictureClause clause = tupledArg.Item1;
        string locale = tupledArg.Item2;
        return global::AST.localeSpecificPictureClause.NewLocaleSpecificPredefinedPictureClause(clause, locale);
      }
    }
    
    /// <summary>
    /// Adapter with the (string, parser) two-argument shape of PictureClauseCategories entries, so
    /// the category table can be turned into parsers pair by pair.
    /// </summary>
    internal class localeSpecificPictureClauseBuilderClass1 : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<string,global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.simplePictureClause>>,global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::System.Tuple<string,global::AST.simplePictureClause>>>> {
      
      internal localeSpecificPictureClauseBuilderClass1() {
      }
      
      public override global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::System.Tuple<string,global::AST.simplePictureClause>>> Invoke(string category, global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.simplePictureClause>> pictureClauseParser) {
        // Fixes the generic builder to simplePictureClause results and Unit user state; the
        // returned parser yields the (category, clause) tuple that
        // localeSpecificPictureClauseClass5 unpacks.
        return localeSpecificPictureClauseBuilder<global::AST.simplePictureClause,global::Microsoft.FSharp.Core.Unit>(category, pictureClauseParser);
      }
    }
    
    /// <summary>
    /// Builds LocaleSpecificSimplePictureClause from a (category, clause) tuple, keeping the
    /// category string so later stages know which kind of clause was read.
    /// </summary>
    internal class localeSpecificPictureClauseClass5 : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<string,global::AST.simplePictureClause>,global::AST.localeSpecificPictureClause> {
      
      internal localeSpecificPictureClauseClass5() {
      }
      
      public override global::AST.localeSpecificPictureClause Invoke(global::System.Tuple<string,global::AST.simplePictureClause> tupledArg) {
        string category = tupledArg.Item1;
        global::AST.simplePictureClause clause = tupledArg.Item2;
        return global::AST.localeSpecificPictureClause.NewLocaleSpecificSimplePictureClause(category, clause);
      }
    }
    
    /// <summary>
    /// Forwarder that reads localeSpecificPictureClauseImpl on every call.
    /// </summary>
    internal class localeSpecificPictureClauseClass6 : global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.localeSpecificPictureClause>> {
      
      internal localeSpecificPictureClauseClass6() {
      }
      
      public override global::FParsec.Reply<global::AST.localeSpecificPictureClause> Invoke(global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit> arg10) {
        return localeSpecificPictureClauseImpl.Invoke(arg10);
      }
    }
    
    /// <summary>
    /// Lifts a localeSpecificPictureClause into the compound element type so it can share a list
    /// with comment and literal nodes.
    /// </summary>
    internal class localeSpecificCompoundPictureClauseClass1 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.localeSpecificPictureClause,global::AST.simpleLocaleSpecificCompoundPictureClause> {
      
      internal localeSpecificCompoundPictureClauseClass1() {
      }
      
      public override global::AST.simpleLocaleSpecificCompoundPictureClause Invoke(global::AST.localeSpecificPictureClause arg0) {
        return global::AST.simpleLocaleSpecificCompoundPictureClause.NewSimpleLocaleSpecificCompoundPictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Comment-parser adapter fixed to the Unit user state, for the locale-specific compound list.
    /// </summary>
    internal class localeSpecificCompoundPictureClauseClass2 : global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<string>> {
      
      internal localeSpecificCompoundPictureClauseClass2() {
      }
      
      public override global::FParsec.Reply<string> Invoke(global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit> stream) {
        return comment<global::Microsoft.FSharp.Core.Unit>(stream);
      }
    }
    
    /// <summary>
    /// Wraps comment text as SimpleLocaleSpecificCompoundPictureClauseComment.
    /// </summary>
    internal class localeSpecificCompoundPictureClauseClass3 : global::Microsoft.FSharp.Core.FSharpFunc<string,global::AST.simpleLocaleSpecificCompoundPictureClause> {
      
      internal localeSpecificCompoundPictureClauseClass3() {
      }
      
      public override global::AST.simpleLocaleSpecificCompoundPictureClause Invoke(string arg0) {
        return global::AST.simpleLocaleSpecificCompoundPictureClause.NewSimpleLocaleSpecificCompoundPictureClauseComment(arg0);
      }
    }
    
    /// <summary>
    /// Wraps a literal string as SimpleLocaleSpecificCompoundPictureClauseLiteral.
    /// </summary>
    internal class localeSpecificCompoundPictureClauseClass4 : global::Microsoft.FSharp.Core.FSharpFunc<string,global::AST.simpleLocaleSpecificCompoundPictureClause> {
      
      internal localeSpecificCompoundPictureClauseClass4() {
      }
      
      public override global::AST.simpleLocaleSpecificCompoundPictureClause Invoke(string arg0) {
        return global::AST.simpleLocaleSpecificCompoundPictureClause.NewSimpleLocaleSpecificCompoundPictureClauseLiteral(arg0);
      }
    }
    
    /// <summary>
    /// Forwarder that reads localeSpecificCompoundPictureClausePart on every call.
    /// </summary>
    internal class localeSpecificCompoundPictureClauseClass5 : global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.simpleLocaleSpecificCompoundPictureClause>> {
      
      internal localeSpecificCompoundPictureClauseClass5() {
      }
      
      public override global::FParsec.Reply<global::AST.simpleLocaleSpecificCompoundPictureClause> Invoke(global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit> arg10) {
        return localeSpecificCompoundPictureClausePart.Invoke(arg10);
      }
    }
    
    /// <summary>
    /// Forwarder that reads simpleAlternatePictureClauseImpl on every call.
    /// </summary>
    internal class simpleAlternatePictureClauseClass1 : global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.simplePictureClause>> {
      
      internal simpleAlternatePictureClauseClass1() {
      }
      
      public override global::FParsec.Reply<global::AST.simplePictureClause> Invoke(global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit> arg10) {
        return simpleAlternatePictureClauseImpl.Invoke(arg10);
      }
    }
    
    /// <summary>
    /// Forwarder that reads parseSingleTypeAlternateCompoundPictureClauseImpl on every call.
    /// </summary>
    internal class parseSingleTypeAlternateCompoundPictureClauseClass1 : global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.simplePictureClause>> {
      
      internal parseSingleTypeAlternateCompoundPictureClauseClass1() {
      }
      
      public override global::FParsec.Reply<global::AST.simplePictureClause> Invoke(global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit> arg10) {
        return parseSingleTypeAlternateCompoundPictureClauseImpl.Invoke(arg10);
      }
    }
    
    /// <summary>
    /// Lifts a compound part into simpleCompoundPictureClause for the alternate multi-type list.
    /// </summary>
    internal class parseMultiTypeAlternateCompoundPictureClauseClass1 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.simpleCompoundPictureClausePart,global::AST.simpleCompoundPictureClause> {
      
      internal parseMultiTypeAlternateCompoundPictureClauseClass1() {
      }
      
      public override global::AST.simpleCompoundPictureClause Invoke(global::AST.simpleCompoundPictureClausePart arg0) {
        return global::AST.simpleCompoundPictureClause.NewSimpleCompoundPictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Same lift as Class1, kept as a separate instance.
    /// </summary>
    internal class parseMultiTypeAlternateCompoundPictureClauseClass2 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.simpleCompoundPictureClausePart,global::AST.simpleCompoundPictureClause> {
      
      internal parseMultiTypeAlternateCompoundPictureClauseClass2() {
      }
      
      public override global::AST.simpleCompoundPictureClause Invoke(global::AST.simpleCompoundPictureClausePart arg0) {
        return global::AST.simpleCompoundPictureClause.NewSimpleCompoundPictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Comment-parser adapter fixed to the Unit user state, for the alternate multi-type list.
    /// </summary>
    internal class simpleCompoundPictureClauseClass1 : global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<string>> {
      
      internal simpleCompoundPictureClauseClass1() {
      }
      
      public override global::FParsec.Reply<string> Invoke(global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit> stream) {
        return comment<global::Microsoft.FSharp.Core.Unit>(stream);
      }
    }
    
    /// <summary>
    /// Wraps comment text as SimpleCompoundPictureClauseComment, the same node the non-alternate
    /// list uses.
    /// </summary>
    internal class simpleCompoundPictureClauseClass2 : global::Microsoft.FSharp.Core.FSharpFunc<string,global::AST.simpleCompoundPictureClause> {
      
      internal simpleCompoundPictureClauseClass2() {
      }
      
      public override global::AST.simpleCompoundPictureClause Invoke(string arg0) {
        return global::AST.simpleCompoundPictureClause.NewSimpleCompoundPictureClauseComment(arg0);
      }
    }
    
    /// <summary>
    /// Wraps a literal string as SimpleCompoundPictureClauseLiteral.
    /// </summary>
    internal class simpleCompoundPictureClauseClass3 : global::Microsoft.FSharp.Core.FSharpFunc<string,global::AST.simpleCompoundPictureClause> {
      
      internal simpleCompoundPictureClauseClass3() {
      }
      
      public override global::AST.simpleCompoundPictureClause Invoke(string arg0) {
        return global::AST.simpleCompoundPictureClause.NewSimpleCompoundPictureClauseLiteral(arg0);
      }
    }
    
    /// <summary>
    /// Forwarder that reads multiTypeAlternateCompoundPictureClausePart on every call.
    /// </summary>
    internal class simpleCompoundPictureClauseClass4 : global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.simpleCompoundPictureClause>> {
      
      internal simpleCompoundPictureClauseClass4() {
      }
      
      public override global::FParsec.Reply<global::AST.simpleCompoundPictureClause> Invoke(global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit> arg10) {
        return multiTypeAlternateCompoundPictureClausePart.Invoke(arg10);
      }
    }
    
    /// <summary>
    /// Wraps a plain simplePictureClause as a SimpleAlternatePictureClause element.
    /// </summary>
    internal class simpleAlternatePictureClauseClass2 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.simplePictureClause,global::AST.simpleAlternatePictureClause> {
      
      internal simpleAlternatePictureClauseClass2() {
      }
      
      public override global::AST.simpleAlternatePictureClause Invoke(global::AST.simplePictureClause arg0) {
        return global::AST.simpleAlternatePictureClause.NewSimpleAlternatePictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Same wrapping as Class2, kept as a separate instance.
    /// </summary>
    internal class simpleAlternatePictureClauseClass3 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.simplePictureClause,global::AST.simpleAlternatePictureClause> {
      
      internal simpleAlternatePictureClauseClass3() {
      }
      
      public override global::AST.simpleAlternatePictureClause Invoke(global::AST.simplePictureClause arg0) {
        return global::AST.simpleAlternatePictureClause.NewSimpleAlternatePictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Wraps a whole list of compound nodes as one SimpleAlternateCompoundPictureClause element, so
    /// a compound alternative counts as a single entry.
    /// </summary>
    internal class simpleAlternatePictureClauseClass4 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::AST.simpleCompoundPictureClause>,global::AST.simpleAlternatePictureClause> {
      
      internal simpleAlternatePictureClauseClass4() {
      }
      
      public override global::AST.simpleAlternatePictureClause Invoke(global::Microsoft.FSharp.Collections.FSharpList<global::AST.simpleCompoundPictureClause> arg0) {
        return global::AST.simpleAlternatePictureClause.NewSimpleAlternateCompoundPictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Wraps a localeSpecificPictureClause as a SimpleAlternateLocaleSpecificPictureClause element.
    /// </summary>
    internal class simpleAlternatePictureClauseClass5 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.localeSpecificPictureClause,global::AST.simpleAlternatePictureClause> {
      
      internal simpleAlternatePictureClauseClass5() {
      }
      
      public override global::AST.simpleAlternatePictureClause Invoke(global::AST.localeSpecificPictureClause arg0) {
        return global::AST.simpleAlternatePictureClause.NewSimpleAlternateLocaleSpecificPictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Wraps a predefinedPictureClause as a SimpleAlternatePredefinedPictureClause element.
    /// </summary>
    internal class simpleAlternatePictureClauseClass6 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.predefinedPictureClause,global::AST.simpleAlternatePictureClause> {
      
      internal simpleAlternatePictureClauseClass6() {
      }
      
      public override global::AST.simpleAlternatePictureClause Invoke(global::AST.predefinedPictureClause arg0) {
        return global::AST.simpleAlternatePictureClause.NewSimpleAlternatePredefinedPictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Forwarder that reads alternatePictureClausePart on every call.
    /// </summary>
    internal class simpleAlternatePictureClauseClass7 : global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.simpleAlternatePictureClause>> {
      
      internal simpleAlternatePictureClauseClass7() {
      }
      
      public override global::FParsec.Reply<global::AST.simpleAlternatePictureClause> Invoke(global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit> arg10) {
        return alternatePictureClausePart.Invoke(arg10);
      }
    }
    
    /// <summary>
    /// Lifts a predefinedPictureClause into the top-level pictureClause.PredefinedPictureClause
    /// case.
    /// </summary>
    internal class pictureClauseClass1 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.predefinedPictureClause,global::AST.pictureClause> {
      
      internal pictureClauseClass1() {
      }
      
      public override global::AST.pictureClause Invoke(global::AST.predefinedPictureClause arg0) {
        return global::AST.pictureClause.NewPredefinedPictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Lifts a simplePictureClause into pictureClause.SimplePictureClause.
    /// </summary>
    internal class pictureClauseClass2 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.simplePictureClause,global::AST.pictureClause> {
      
      internal pictureClauseClass2() {
      }
      
      public override global::AST.pictureClause Invoke(global::AST.simplePictureClause arg0) {
        return global::AST.pictureClause.NewSimplePictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Same lift as Class2; both a plain and a compound-read simple clause can end up in this one
    /// case.
    /// </summary>
    internal class pictureClauseClass3 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.simplePictureClause,global::AST.pictureClause> {
      
      internal pictureClauseClass3() {
      }
      
      public override global::AST.pictureClause Invoke(global::AST.simplePictureClause arg0) {
        return global::AST.pictureClause.NewSimplePictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Lifts a list of compound nodes into pictureClause.CompoundPictureClause.
    /// </summary>
    internal class pictureClauseClass4 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::AST.simpleCompoundPictureClause>,global::AST.pictureClause> {
      
      internal pictureClauseClass4() {
      }
      
      public override global::AST.pictureClause Invoke(global::Microsoft.FSharp.Collections.FSharpList<global::AST.simpleCompoundPictureClause> arg0) {
        return global::AST.pictureClause.NewCompoundPictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Lifts a list of locale-specific compound nodes into
    /// pictureClause.LocaleSpecificCompoundPictureClause.
    /// </summary>
    internal class pictureClauseClass5 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::AST.simpleLocaleSpecificCompoundPictureClause>,global::AST.pictureClause> {
      
      internal pictureClauseClass5() {
      }
      
      public override global::AST.pictureClause Invoke(global::Microsoft.FSharp.Collections.FSharpList<global::AST.simpleLocaleSpecificCompoundPictureClause> arg0) {
        return global::AST.pictureClause.NewLocaleSpecificCompoundPictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Lifts a list of alternate elements into pictureClause.AlternatePictureClause.
    /// </summary>
    internal class pictureClauseClass6 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::AST.simpleAlternatePictureClause>,global::AST.pictureClause> {
      
      internal pictureClauseClass6() {
      }
      
      public override global::AST.pictureClause Invoke(global::Microsoft.FSharp.Collections.FSharpList<global::AST.simpleAlternatePictureClause> arg0) {
        return global::AST.pictureClause.NewAlternatePictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Forwarder that reads pictureClauseImpl on every call.
    /// </summary>
    internal class pictureClauseClass7 : global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.pictureClause>> {
      
      internal pictureClauseClass7() {
      }
      
      public override global::FParsec.Reply<global::AST.pictureClause> Invoke(global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit> arg10) {
        return pictureClauseImpl.Invoke(arg10);
      }
    }
    
    /// <summary>
    /// Predefined-clause lift for the text wrapper group.
    /// </summary>
    internal class textPictureClauseClass1 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.predefinedPictureClause,global::AST.pictureClause> {
      
      internal textPictureClauseClass1() {
      }
      
      public override global::AST.pictureClause Invoke(global::AST.predefinedPictureClause arg0) {
        return global::AST.pictureClause.NewPredefinedPictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Simple-clause lift for the text wrapper group.
    /// </summary>
    internal class textPictureClauseClass2 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.simplePictureClause,global::AST.pictureClause> {
      
      internal textPictureClauseClass2() {
      }
      
      public override global::AST.pictureClause Invoke(global::AST.simplePictureClause arg0) {
        return global::AST.pictureClause.NewSimplePictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Same lift as textPictureClauseClass2, kept as a separate instance.
    /// </summary>
    internal class textPictureClauseClass3 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.simplePictureClause,global::AST.pictureClause> {
      
      internal textPictureClauseClass3() {
      }
      
      public override global::AST.pictureClause Invoke(global::AST.simplePictureClause arg0) {
        return global::AST.pictureClause.NewSimplePictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Locale-specific compound lift for the text wrapper group.
    /// </summary>
    internal class textPictureClauseClass4 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::AST.simpleLocaleSpecificCompoundPictureClause>,global::AST.pictureClause> {
      
      internal textPictureClauseClass4() {
      }
      
      public override global::AST.pictureClause Invoke(global::Microsoft.FSharp.Collections.FSharpList<global::AST.simpleLocaleSpecificCompoundPictureClause> arg0) {
        return global::AST.pictureClause.NewLocaleSpecificCompoundPictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Alternate-list lift for the text wrapper group.
    /// </summary>
    internal class textPictureClauseClass5 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::AST.simpleAlternatePictureClause>,global::AST.pictureClause> {
      
      internal textPictureClauseClass5() {
      }
      
      public override global::AST.pictureClause Invoke(global::Microsoft.FSharp.Collections.FSharpList<global::AST.simpleAlternatePictureClause> arg0) {
        return global::AST.pictureClause.NewAlternatePictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Forwarder that reads textPictureClauseImpl on every call.
    /// </summary>
    internal class textPictureClauseClass6 : global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.pictureClause>> {
      
      internal textPictureClauseClass6() {
      }
      
      public override global::FParsec.Reply<global::AST.pictureClause> Invoke(global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit> arg10) {
        return textPictureClauseImpl.Invoke(arg10);
      }
    }
    
    /// <summary>
    /// Predefined-clause lift for the numeric wrapper group.
    /// </summary>
    internal class numPictureClauseClass1 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.predefinedPictureClause,global::AST.pictureClause> {
      
      internal numPictureClauseClass1() {
      }
      
      public override global::AST.pictureClause Invoke(global::AST.predefinedPictureClause arg0) {
        return global::AST.pictureClause.NewPredefinedPictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Simple-clause lift for the numeric wrapper group.
    /// </summary>
    internal class numPictureClauseClass2 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.simplePictureClause,global::AST.pictureClause> {
      
      internal numPictureClauseClass2() {
      }
      
      public override global::AST.pictureClause Invoke(global::AST.simplePictureClause arg0) {
        return global::AST.pictureClause.NewSimplePictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Same lift as numPictureClauseClass2, kept as a separate instance.
    /// </summary>
    internal class numPictureClauseClass3 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.simplePictureClause,global::AST.pictureClause> {
      
      internal numPictureClauseClass3() {
      }
      
      public override global::AST.pictureClause Invoke(global::AST.simplePictureClause arg0) {
        return global::AST.pictureClause.NewSimplePictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Locale-specific compound lift for the numeric wrapper group.
    /// </summary>
    internal class numPictureClauseClass4 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::AST.simpleLocaleSpecificCompoundPictureClause>,global::AST.pictureClause> {
      
      internal numPictureClauseClass4() {
      }
      
      public override global::AST.pictureClause Invoke(global::Microsoft.FSharp.Collections.FSharpList<global::AST.simpleLocaleSpecificCompoundPictureClause> arg0) {
        return global::AST.pictureClause.NewLocaleSpecificCompoundPictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Alternate-list lift for the numeric wrapper group.
    /// </summary>
    internal class numPictureClauseClass5 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::AST.simpleAlternatePictureClause>,global::AST.pictureClause> {
      
      internal numPictureClauseClass5() {
      }
      
      public override global::AST.pictureClause Invoke(global::Microsoft.FSharp.Collections.FSharpList<global::AST.simpleAlternatePictureClause> arg0) {
        return global::AST.pictureClause.NewAlternatePictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Forwarder that reads numPictureClauseImpl on every call.
    /// </summary>
    internal class numPictureClauseClass6 : global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.pictureClause>> {
      
      internal numPictureClauseClass6() {
      }
      
      public override global::FParsec.Reply<global::AST.pictureClause> Invoke(global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit> arg10) {
        return numPictureClauseImpl.Invoke(arg10);
      }
    }
    
    /// <summary>
    /// Predefined-clause lift for the date wrapper group.
    /// </summary>
    internal class datePictureClauseClass1 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.predefinedPictureClause,global::AST.pictureClause> {
      
      internal datePictureClauseClass1() {
      }
      
      public override global::AST.pictureClause Invoke(global::AST.predefinedPictureClause arg0) {
        return global::AST.pictureClause.NewPredefinedPictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Simple-clause lift for the date wrapper group.
    /// </summary>
    internal class datePictureClauseClass2 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.simplePictureClause,global::AST.pictureClause> {
      
      internal datePictureClauseClass2() {
      }
      
      public override global::AST.pictureClause Invoke(global::AST.simplePictureClause arg0) {
        return global::AST.pictureClause.NewSimplePictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Same lift as datePictureClauseClass2, kept as a separate instance.
    /// </summary>
    internal class datePictureClauseClass3 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.simplePictureClause,global::AST.pictureClause> {
      
      internal datePictureClauseClass3() {
      }
      
      public override global::AST.pictureClause Invoke(global::AST.simplePictureClause arg0) {
        return global::AST.pictureClause.NewSimplePictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Locale-specific compound lift for the date wrapper group.
    /// </summary>
    internal class datePictureClauseClass4 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::AST.simpleLocaleSpecificCompoundPictureClause>,global::AST.pictureClause> {
      
      internal datePictureClauseClass4() {
      }
      
      public override global::AST.pictureClause Invoke(global::Microsoft.FSharp.Collections.FSharpList<global::AST.simpleLocaleSpecificCompoundPictureClause> arg0) {
        return global::AST.pictureClause.NewLocaleSpecificCompoundPictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Alternate-list lift for the date wrapper group.
    /// </summary>
    internal class datePictureClauseClass5 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::AST.simpleAlternatePictureClause>,global::AST.pictureClause> {
      
      internal datePictureClauseClass5() {
      }
      
      public override global::AST.pictureClause Invoke(global::Microsoft.FSharp.Collections.FSharpList<global::AST.simpleAlternatePictureClause> arg0) {
        return global::AST.pictureClause.NewAlternatePictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Forwarder that reads datePictureClauseImpl on every call.
    /// </summary>
    internal class datePictureClauseClass6 : global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.pictureClause>> {
      
      internal datePictureClauseClass6() {
      }
      
      public override global::FParsec.Reply<global::AST.pictureClause> Invoke(global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit> arg10) {
        return datePictureClauseImpl.Invoke(arg10);
      }
    }
    
    /// <summary>
    /// Predefined-clause lift for the time wrapper group.
    /// </summary>
    internal class timePictureClauseClass1 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.predefinedPictureClause,global::AST.pictureClause> {
      
      internal timePictureClauseClass1() {
      }
      
      public override global::AST.pictureClause Invoke(global::AST.predefinedPictureClause arg0) {
        return global::AST.pictureClause.NewPredefinedPictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Simple-clause lift for the time wrapper group.
    /// </summary>
    internal class timePictureClauseClass2 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.simplePictureClause,global::AST.pictureClause> {
      
      internal timePictureClauseClass2() {
      }
      
      public override global::AST.pictureClause Invoke(global::AST.simplePictureClause arg0) {
        return global::AST.pictureClause.NewSimplePictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Same lift as timePictureClauseClass2, kept as a separate instance.
    /// </summary>
    internal class timePictureClauseClass3 : global::Microsoft.FSharp.Core.FSharpFunc<global::AST.simplePictureClause,global::AST.pictureClause> {
      
      internal timePictureClauseClass3() {
      }
      
      public override global::AST.pictureClause Invoke(global::AST.simplePictureClause arg0) {
        return global::AST.pictureClause.NewSimplePictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Locale-specific compound lift for the time wrapper group.
    /// </summary>
    internal class timePictureClauseClass4 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::AST.simpleLocaleSpecificCompoundPictureClause>,global::AST.pictureClause> {
      
      internal timePictureClauseClass4() {
      }
      
      public override global::AST.pictureClause Invoke(global::Microsoft.FSharp.Collections.FSharpList<global::AST.simpleLocaleSpecificCompoundPictureClause> arg0) {
        return global::AST.pictureClause.NewLocaleSpecificCompoundPictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Alternate-list lift for the time wrapper group.
    /// </summary>
    internal class timePictureClauseClass5 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::AST.simpleAlternatePictureClause>,global::AST.pictureClause> {
      
      internal timePictureClauseClass5() {
      }
      
      public override global::AST.pictureClause Invoke(global::Microsoft.FSharp.Collections.FSharpList<global::AST.simpleAlternatePictureClause> arg0) {
        return global::AST.pictureClause.NewAlternatePictureClause(arg0);
      }
    }
    
    /// <summary>
    /// Forwarder that reads timePictureClauseImpl on every call.
    /// </summary>
    internal class timePictureClauseClass6 : global::Microsoft.FSharp.Core.FSharpFunc<global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit>,global::FParsec.Reply<global::AST.pictureClause>> {
      
      internal timePictureClauseClass6() {
      }
      
      public override global::FParsec.Reply<global::AST.pictureClause> Invoke(global::FParsec.CharStream<global::Microsoft.FSharp.Core.Unit> arg10) {
        return timePictureClauseImpl.Invoke(arg10);
      }
    }
  }
}
