/*
 * Publishes a picture-clause grammar as FParsec parsers, token tables and string lists, and each
 * property or internal method hands back a value held by PictureClauseParsers. Every parser takes
 * a CharStream with Unit user state and returns a Reply. Results climb from commonToken, through
 * lists of date, time, number and text tokens, to simplePictureClause, then to compound,
 * locale-specific and alternate clauses, and finally to pictureClause. The nested function classes
 * join these levels: folders turn patterns into exact-match parsers chained with <|>, mappers wrap
 * a result in an AST union case, joiners flatten token lists, and choosers forward a stream to a
 * parser fetched at call time. The only instance state in these types is a field filled by a
 * constructor, holding a wrapped parser, a parser builder or a token function.
 */
namespace Mirilix.XFA.PictureClause {
  using System;
  using Microsoft.FSharp.Collections;
  using Microsoft.FSharp.Core;
  
  using FParsec;
  [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
    public static partial class Parser
    {
        /// <summary>
        /// Table of (pattern, commonToken) pairs shared by every clause kind. A folder such as
        /// GlobalTokenFolder turns one pair into a parser that matches the pattern exactly and
        /// yields the token. The getter returns the reference held by
        /// PictureClauseParsers.CommonTokenTable on each read, so this class keeps no list of its
        /// own.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpList<Tuple<string, AST.commonToken>> globalTokens
        {
        get
        {
            return global::PictureClauseParsers.CommonTokenTable;
        }
        }
        
        /// <summary>
        /// Date-specific (pattern, dateToken) pairs, the shape DateTokenFolder consumes. When pairs
        /// are folded into one alternation, list order decides which pattern is tried first. For
        /// example, if "D" came before "DD", the input "DD" would match "D" and leave one "D" for
        /// the next step.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpList<Tuple<string, AST.dateToken>> DateTokens
        {
        get
        {
            return global::PictureClauseParsers.DateTokenTable;
        }
        }
        
        /// <summary>
        /// Time-specific (pattern, timeToken) pairs, the input shape of TimeTokenFolder. List order
        /// sets the order in which alternatives are tried.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpList<Tuple<string, AST.timeToken>> TimeTokens
        {
        get
        {
            return global::PictureClauseParsers.TimeTokenTable;
        }
        }
        
        /// <summary>
        /// Numeric (pattern, numToken) pairs. NumTokenFolder, NullTokenFolder and ZeroTokenFolder
        /// all accept this element type, so one table can feed any of them.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpList<Tuple<string, AST.numToken>> NumTokens
        {
        get
        {
            return global::PictureClauseParsers.NumberTokenTable;
        }
        }
        
        /// <summary>
        /// Text (pattern, textToken) pairs, consumed one at a time by TextTokenFolder to build
        /// exact-match parsers.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpList<Tuple<string, AST.textToken>> TextTokens
        {
        get
        {
            return global::PictureClauseParsers.TextTokenTable;
        }
        }
        
        /// <summary>
        /// Bare strings with no paired token. A fold over them needs a separate function that
        /// builds the result from the matched text, which is what LiteralFolder's token field
        /// supplies.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpList<string> commonLiterals
        {
        get
        {
            return global::PictureClauseParsers.KeywordList;
        }
        }
        
        /// <summary>
        /// Bare string list read from PictureClauseParsers.SeparatorList. Like the other literal
        /// lists, it carries no token.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpList<string> DateLiterals
        {
        get
        {
            return global::PictureClauseParsers.SeparatorList;
        }
        }
        
        /// <summary>
        /// Bare string list read from PictureClauseParsers.FillerList.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpList<string> TimeLiterals
        {
        get
        {
            return global::PictureClauseParsers.FillerList;
        }
        }
        
        /// <summary>
        /// Bare string list read from PictureClauseParsers.DigitList.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpList<string> TextLiterals
        {
        get
        {
            return global::PictureClauseParsers.DigitList;
        }
        }
        
        /// <summary>
        /// Bare string list read from PictureClauseParsers.LiteralList.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpList<string> NumLiterals
        {
        get
        {
            return global::PictureClauseParsers.LiteralList;
        }
        }
        
        /// <summary>
        /// Parser yielding a single commonToken. Run it by calling Invoke with a CharStream; the
        /// Reply it returns carries either the token or an error, and callers inspect its status
        /// before reading the result.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpFunc<CharStream<Unit>, Reply<AST.commonToken>> chooseGlobal
        {
        get
        {
            return global::PictureClauseParsers.CommonTokenParser;
        }
        }
        
        /// <summary>
        /// Parser for a whole simplePictureClause, read from SimpleDigitClauseParser. Like the
        /// parsers that follow, it produces a union value that the mapper classes can wrap further.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> chooseDate
        {
        get
        {
            return global::PictureClauseParsers.SimpleDigitClauseParser;
        }
        }
        
        /// <summary>
        /// Parser for a simplePictureClause, read from SimpleDateClauseParser.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> chooseTime
        {
        get
        {
            return global::PictureClauseParsers.SimpleDateClauseParser;
        }
        }
        
        /// <summary>
        /// Parser for a simplePictureClause, read from SimpleTimeClauseParser.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> chooseNum
        {
        get
        {
            return global::PictureClauseParsers.SimpleTimeClauseParser;
        }
        }
        
        /// <summary>
        /// Parser for a simplePictureClause, read from SimpleTextClauseParser.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> chooseText
        {
        get
        {
            return global::PictureClauseParsers.SimpleTextClauseParser;
        }
        }
        
        /// <summary>
        /// Parser for a simplePictureClause, read from SimpleNumberClauseParser.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> chooseNull
        {
        get
        {
            return global::PictureClauseParsers.SimpleNumberClauseParser;
        }
        }
        
        /// <summary>
        /// Parser for a simplePictureClause, read from SimpleSignClauseParser.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> chooseZero
        {
        get
        {
            return global::PictureClauseParsers.SimpleSignClauseParser;
        }
        }
        
        /// <summary>
        /// Parser for a simplePictureClause, read from SimpleSeparatorClauseParser.
        /// SimplePictureMapper and the other simple-to-picture mappers can lift its result into a
        /// pictureClause.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> simplePictureClause
        {
        get
        {
            return global::PictureClauseParsers.SimpleSeparatorClauseParser;
        }
        }
        
        /// <summary>
        /// Forwards each call to a wrapped char parser, passing the same stream through and
        /// returning the same Reply. The generic T0 lets it wrap a parser over any user-state type,
        /// not only Unit.
        /// </summary>
        [global::System.Serializable()]
        internal class CharParserClosure<T0> : FSharpFunc<CharStream<T0>, Reply<char>> {
            
            /// <summary>
            /// Set once by the constructor. Invoke dereferences it with no check, so it must not be
            /// null.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<CharStream<T0>, Reply<char>> inner;
            
            internal CharParserClosure(FSharpFunc<CharStream<T0>, Reply<char>> inner) {
                this.inner = inner;
            }
            override public Reply<char> Invoke(CharStream<T0> arg10) {
                return this.inner.Invoke(arg10);
            }
        }
        
        /// <summary>
        /// Exposed as a method rather than a property so that AlternateClauseParser can fetch it
        /// each time it parses instead of holding it in a field.
        /// </summary>
        internal static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> simpleLiteralClauseParser() {
            return global::PictureClauseParsers.SimpleLiteralClauseParser;
        }
        /// <summary>
        /// (name, predefinedPictureClause) pairs. PredefinedTokenFolder and PredefinedClauseFolder
        /// each turn one pair into a parser that matches the name exactly and returns the paired
        /// value.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpList<Tuple<string, AST.predefinedPictureClause>> PredefinedPictureClauseTokens
        {
        get
        {
            return global::PictureClauseParsers.PredefinedClauseTable;
        }
        }
        
        /// <summary>
        /// Parser yielding a predefinedPictureClause. PredefinedPictureMapper and its look-alikes
        /// lift that result into a pictureClause, and PredefinedAlternateMapper lifts it into an
        /// alternate clause.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpFunc<CharStream<Unit>, Reply<AST.predefinedPictureClause>> predefinedPictureClause
        {
        get
        {
            return global::PictureClauseParsers.PredefinedClauseParser;
        }
        }
        
        /// <summary>
        /// Bare string list read from PredefinedNameList; like the other literal lists, it has no
        /// paired token.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpList<string> CompoundPictureClauseLiterals
        {
        get
        {
            return global::PictureClauseParsers.PredefinedNameList;
        }
        }
        
        /// <summary>
        /// Pairs a category string with the parser for that category's simple clause.
        /// CategoryFolder passes each pair to localeSpecificPictureClauseBuilder, and
        /// CategoryMapper turns the resulting (category, clause) tuple into a
        /// LocaleSpecificSimplePictureClause.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpList<Tuple<string, FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>>>> PictureClauseCategories
        {
        get
        {
            return global::PictureClauseParsers.SimpleClauseTable;
        }
        }
        
        /// <summary>
        /// Yields a whole list of textToken rather than one token. TextPartMapper and
        /// TextClauseBuilder accept exactly that list type.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpFunc<CharStream<Unit>, Reply<FSharpList<AST.textToken>>> textPart
        {
        get
        {
            return global::PictureClauseParsers.TextTokensParser;
        }
        }
        
        /// <summary>
        /// List-of-textToken parser fetched on demand, read from TextTokensRepeatParser.
        /// </summary>
        internal static FSharpFunc<CharStream<Unit>, Reply<FSharpList<AST.textToken>>> textTokensRepeat() {
            return global::PictureClauseParsers.TextTokensRepeatParser;
        }
        
        /// <summary>
        /// A plain function, not a parser: it maps an already parsed commonToken into a textToken.
        /// It has the same signature as TextComponentBuilder, CommonToTextMapper and
        /// CompoundTextParser, each of which wraps the value in TEXT_COMMON_TOKEN.
        /// </summary>
        internal static FSharpFunc<AST.commonToken, AST.textToken> textTokenConverter() {
            return global::PictureClauseParsers.TextTokenConverter;
        }
        /// <summary>
        /// Parser for a simplePictureClause, read from SimpleClauseAltParser.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> parseCompoundText
        {
        get
        {
            return global::PictureClauseParsers.SimpleClauseAltParser;
        }
        }
        
        /// <summary>
        /// Yields a list of numToken. NumPartMapper, NumberClauseBuilder, NullPartMapper and
        /// ZeroPartMapper all accept this list type, so the same parsed list could become a
        /// numeric, null or zero clause depending on the mapper applied.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpFunc<CharStream<Unit>, Reply<FSharpList<AST.numToken>>> numPart
        {
        get
        {
            return global::PictureClauseParsers.NumTokensParser;
        }
        }
        
        /// <summary>
        /// List-of-numToken parser fetched on demand, read from NumTokensRepeatParser.
        /// </summary>
        internal static FSharpFunc<CharStream<Unit>, Reply<FSharpList<AST.numToken>>> numTokensRepeat() {
            return global::PictureClauseParsers.NumTokensRepeatParser;
        }
        
        /// <summary>
        /// Function lifting a commonToken into a numToken, the same signature as
        /// NumberComponentBuilder and CommonToNumMapper.
        /// </summary>
        internal static FSharpFunc<AST.commonToken, AST.numToken> numTokenConverter() {
            return global::PictureClauseParsers.NumTokenConverter;
        }
        /// <summary>
        /// Parser for a simplePictureClause, read from SimpleClauseOptionalParser.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> parseCompoundNumber
        {
        get
        {
            return global::PictureClauseParsers.SimpleClauseOptionalParser;
        }
        }
        
        /// <summary>
        /// Yields a list of dateToken, the input type of DatePartMapper, DateClauseBuilder and
        /// CompoundDatePartMapper.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpFunc<CharStream<Unit>, Reply<FSharpList<AST.dateToken>>> datePart
        {
        get
        {
            return global::PictureClauseParsers.DateTokensParser;
        }
        }
        
        /// <summary>
        /// List-of-dateToken parser fetched on demand, read from DateTokensRepeatParser.
        /// </summary>
        internal static FSharpFunc<CharStream<Unit>, Reply<FSharpList<AST.dateToken>>> dateTokensRepeat() {
            return global::PictureClauseParsers.DateTokensRepeatParser;
        }
        
        /// <summary>
        /// Function lifting a commonToken into a dateToken, the same signature as
        /// DateComponentBuilder, DatePartParser and CommonToDateMapper.
        /// </summary>
        internal static FSharpFunc<AST.commonToken, AST.dateToken> dateTokenConverter() {
            return global::PictureClauseParsers.DateTokenConverter;
        }
        /// <summary>
        /// Parser for a simplePictureClause, read from SimpleClauseSeqParser.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> parseCompoundDate
        {
        get
        {
            return global::PictureClauseParsers.SimpleClauseSeqParser;
        }
        }
        
        /// <summary>
        /// Yields a list of timeToken, the input type of TimePartMapper, TimeClauseBuilder and
        /// CompoundTimePartMapper.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpFunc<CharStream<Unit>, Reply<FSharpList<AST.timeToken>>> timePart
        {
        get
        {
            return global::PictureClauseParsers.TimeTokensParser;
        }
        }
        
        /// <summary>
        /// List-of-timeToken parser fetched on demand, read from TimeTokensRepeatParser.
        /// </summary>
        internal static FSharpFunc<CharStream<Unit>, Reply<FSharpList<AST.timeToken>>> timeTokensRepeat() {
            return global::PictureClauseParsers.TimeTokensRepeatParser;
        }
        
        /// <summary>
        /// Function lifting a commonToken into a timeToken, the same signature as
        /// TimeComponentBuilder, TimePartParser and CommonToTimeMapper.
        /// </summary>
        internal static FSharpFunc<AST.commonToken, AST.timeToken> timeTokenConverter() {
            return global::PictureClauseParsers.TimeTokenConverter;
        }
        /// <summary>
        /// Parser for a simplePictureClause, read from SimpleClauseSeqTwoParser.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> parseCompoundTime
        {
        get
        {
            return global::PictureClauseParsers.SimpleClauseSeqTwoParser;
        }
        }
        
        /// <summary>
        /// Yields a list of numToken, read from NumTokensAltParser. Its element type matches what
        /// NullPartMapper and FractionClauseBuilder wrap into a NullPictureClause.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpFunc<CharStream<Unit>, Reply<FSharpList<AST.numToken>>> nullPart
        {
        get
        {
            return global::PictureClauseParsers.NumTokensAltParser;
        }
        }
        
        /// <summary>
        /// List-of-numToken parser fetched on demand, read from NumTokensAltRepeatParser.
        /// </summary>
        internal static FSharpFunc<CharStream<Unit>, Reply<FSharpList<AST.numToken>>> nullTokensRepeat() {
            return global::PictureClauseParsers.NumTokensAltRepeatParser;
        }
        
        /// <summary>
        /// Function lifting a commonToken into a numToken, read from NumTokenConverterAlt.
        /// </summary>
        internal static FSharpFunc<AST.commonToken, AST.numToken> nullTokenConverter() {
            return global::PictureClauseParsers.NumTokenConverterAlt;
        }
        /// <summary>
        /// Parser for a simplePictureClause, read from SimpleClauseThreeParser.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> parseCompoundNull
        {
        get
        {
            return global::PictureClauseParsers.SimpleClauseThreeParser;
        }
        }
        
        /// <summary>
        /// Yields a list of numToken, read from NumTokensManyParser. Its element type matches what
        /// ZeroPartMapper and NumericZeroClause wrap into a ZeroPictureClause.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpFunc<CharStream<Unit>, Reply<FSharpList<AST.numToken>>> zeroPart
        {
        get
        {
            return global::PictureClauseParsers.NumTokensManyParser;
        }
        }
        
        /// <summary>
        /// List-of-numToken parser fetched on demand, read from NumTokensManyAltParser.
        /// </summary>
        internal static FSharpFunc<CharStream<Unit>, Reply<FSharpList<AST.numToken>>> zeroTokensRepeat() {
            return global::PictureClauseParsers.NumTokensManyAltParser;
        }
        
        /// <summary>
        /// Function lifting a commonToken into a numToken, read from NumTokenConverterMany.
        /// </summary>
        internal static FSharpFunc<AST.commonToken, AST.numToken> zeroTokenConverter() {
            return global::PictureClauseParsers.NumTokenConverterMany;
        }
        /// <summary>
        /// Parser for a simplePictureClause, read from SimpleClauseFourParser.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> parseCompoundZero
        {
        get
        {
            return global::PictureClauseParsers.SimpleClauseFourParser;
        }
        }
        
        /// <summary>
        /// Parser for a simplePictureClause, read from SimpleClauseFiveParser.
        /// SingleTypePictureMapper can lift its result into a pictureClause.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> parseSingleTypeCompoundPictureClause
        {
        get
        {
            return global::PictureClauseParsers.SimpleClauseFiveParser;
        }
        }
        
        /// <summary>
        /// Fetched on each call by CompoundParserSelector, so that wrapper never stores the parser
        /// it runs.
        /// </summary>
        internal static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> singleTypeCompoundClause() {
            return global::PictureClauseParsers.SimpleClauseSixParser;
        }
        
        /// <summary>
        /// Folds (o, p) pairs into one alternation. Each step takes the parser built so far, builds
        /// a new parser from the pair, and joins the two with &lt;|&gt;. For example, folding [(a1,
        /// b1); (a2, b2)] from a start parser s gives (s &lt;|&gt; build a1 b1) &lt;|&gt; build a2
        /// b2, so alternatives are tried in list order. FParsec's &lt;|&gt; moves to the next
        /// alternative only if the previous one failed without consuming input.
        /// </summary>
        [global::System.Serializable()]
        internal class AlternativeFolder<T0, T1, T2, T3> : OptimizedClosures.FSharpFunc<FSharpFunc<CharStream<T3>, Reply<T2>>, Tuple<T0, T1>, FSharpFunc<CharStream<T3>, Reply<T2>>> {
            
            /// <summary>
            /// Curried two-argument builder. InvokeFast applies it to both tuple items in one call,
            /// with the same result as applying it to o and then to p.
            /// </summary>
            public FSharpFunc<T0, FSharpFunc<T1, FSharpFunc<CharStream<T3>, Reply<T2>>>> parserBuilder;
            
            internal AlternativeFolder(FSharpFunc<T0, FSharpFunc<T1, FSharpFunc<CharStream<T3>, Reply<T2>>>> parserBuilder) {
                this.parserBuilder = parserBuilder;
            }
            /// <summary>
            /// state is the accumulated alternation and tupledArg is the next pair. The returned
            /// parser tries state first, so parsers from earlier pairs take precedence over later
            /// ones.
            /// </summary>
            override public FSharpFunc<CharStream<T3>, Reply<T2>> Invoke(FSharpFunc<CharStream<T3>, Reply<T2>> state, Tuple<T0, T1> tupledArg) {
                T0 o = tupledArg.Item1;
                T1 p = tupledArg.Item2;
                return FParsec.Primitives.op_LessBarGreater<T2, T3>(state, FSharpFunc<T0, T1>.InvokeFast<FSharpFunc<CharStream<T3>, Reply<T2>>>(this.parserBuilder, o,
                  p));
            }
        }
        
        /// <summary>
        /// Parser yielding one simpleCompoundPictureClausePart, read from SimpleCompoundPartParser.
        /// CompoundDateMapper and CompoundTimeMapper wrap such a part into a
        /// simpleCompoundPictureClause.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpFunc<CharStream<Unit>, Reply<AST.simpleCompoundPictureClausePart>> chooseCompoundDate
        {
        get
        {
            return global::PictureClauseParsers.SimpleCompoundPartParser;
        }
        }
        
        /// <summary>
        /// Parser yielding one simpleCompoundPictureClausePart, read from
        /// SimpleCompoundPartAltParser.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpFunc<CharStream<Unit>, Reply<AST.simpleCompoundPictureClausePart>> chooseCompoundTime
        {
        get
        {
            return global::PictureClauseParsers.SimpleCompoundPartAltParser;
        }
        }
        
        /// <summary>
        /// Yields a list of simpleCompoundPictureClause. MultiTypePictureMapper lifts that list
        /// into a CompoundPictureClause, and MultiTypeAlternateMapper lifts it into an alternate
        /// clause.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpFunc<CharStream<Unit>, Reply<FSharpList<AST.simpleCompoundPictureClause>>> parseMultiTypeCompoundPictureClause
        {
        get
        {
            return global::PictureClauseParsers.SimpleCompoundListParser;
        }
        }
        
        /// <summary>
        /// Fetched on each call by CompoundClauseMany, which runs one compound-clause element at a
        /// time.
        /// </summary>
        internal static FSharpFunc<CharStream<Unit>, Reply<AST.simpleCompoundPictureClause>> multiTypeCompoundClause() {
            return global::PictureClauseParsers.SimpleCompoundParser;
        }
        /// <summary>
        /// Parser yielding a localeSpecificPictureClause. LocaleCompoundMapper wraps it into a
        /// compound element, and LocaleAlternateMapper wraps it into an alternate clause.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpFunc<CharStream<Unit>, Reply<AST.localeSpecificPictureClause>> localeSpecificPictureClause
        {
        get
        {
            return global::PictureClauseParsers.LocaleSpecificClauseParser;
        }
        }
        
        /// <summary>
        /// Fetched on each call by LocaleCompoundParser.
        /// </summary>
        internal static FSharpFunc<CharStream<Unit>, Reply<AST.localeSpecificPictureClause>> localeSpecificClause() {
            return global::PictureClauseParsers.LocaleSpecificClauseAltParser;
        }
        
        /// <summary>
        /// Single-character parser, fetched on each call by CharReader.
        /// </summary>
        internal static FSharpFunc<CharStream<Unit>, Reply<char>> charParser() {
            return global::PictureClauseParsers.CharParser;
        }
        /// <summary>
        /// Yields a list of simpleLocaleSpecificCompoundPictureClause. LocaleCompoundPictureMapper
        /// and the other Locale*Mapper classes lift such a list into a pictureClause.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpFunc<CharStream<Unit>, Reply<FSharpList<AST.simpleLocaleSpecificCompoundPictureClause>>> localeSpecificCompoundPictureClause
        {
        get
        {
            return global::PictureClauseParsers.LocaleCompoundListParser;
        }
        }
        
        /// <summary>
        /// Fetched on each call by LocaleCompoundMany.
        /// </summary>
        internal static FSharpFunc<CharStream<Unit>, Reply<AST.simpleLocaleSpecificCompoundPictureClause>> localeSpecificCompoundClause() {
            return global::PictureClauseParsers.LocaleCompoundParser;
        }
        /// <summary>
        /// Parser for a simplePictureClause, read from SimpleClauseSevenParser.
        /// SimpleAlternateMapper can wrap its result as a SimpleAlternatePictureClause.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> simpleAlternatePictureClause
        {
        get
        {
            return global::PictureClauseParsers.SimpleClauseSevenParser;
        }
        }
        
        /// <summary>
        /// Fetched on each call by SimpleClauseChooser.
        /// </summary>
        internal static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> simpleAlternateClause() {
            return global::PictureClauseParsers.SimpleClauseEightParser;
        }
        /// <summary>
        /// Parser for a simplePictureClause, read from SimpleClauseNineParser.
        /// SingleTypeAlternateMapper can wrap its result as a SimpleAlternatePictureClause.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> parseSingleTypeAlternateCompoundPictureClause
        {
        get
        {
            return global::PictureClauseParsers.SimpleClauseNineParser;
        }
        }
        
        /// <summary>
        /// Fetched on each call by CompoundChooser.
        /// </summary>
        internal static FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> singleTypeAlternateCompoundClause() {
            return global::PictureClauseParsers.SimpleClauseTenParser;
        }
        /// <summary>
        /// Yields a list of simpleCompoundPictureClause, read from SimpleCompoundListAltParser.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpFunc<CharStream<Unit>, Reply<FSharpList<AST.simpleCompoundPictureClause>>> parseMultiTypeAlternateCompoundPictureClause
        {
        get
        {
            return global::PictureClauseParsers.SimpleCompoundListAltParser;
        }
        }
        
        /// <summary>
        /// Fetched on each call by CompoundClauseSeparator.
        /// </summary>
        internal static FSharpFunc<CharStream<Unit>, Reply<AST.simpleCompoundPictureClause>> multiTypeAlternateCompoundClause() {
            return global::PictureClauseParsers.SimpleCompoundAltParser;
        }
        /// <summary>
        /// Yields a list of simpleAlternatePictureClause. AlternatePictureMapper and the other
        /// Alternate*Mapper classes lift that list into an AlternatePictureClause.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpFunc<CharStream<Unit>, Reply<FSharpList<AST.simpleAlternatePictureClause>>> alternatePictureClause
        {
        get
        {
            return global::PictureClauseParsers.AlternateListParser;
        }
        }
        
        /// <summary>
        /// Fetched on each call by AlternateSeparator, which parses one alternate element at a
        /// time.
        /// </summary>
        internal static FSharpFunc<CharStream<Unit>, Reply<AST.simpleAlternatePictureClause>> alternateClause() {
            return global::PictureClauseParsers.AlternateClauseParser;
        }
        /// <summary>
        /// Top-level parser for a complete pictureClause, read from PictureClauseParser. Its result
        /// is one of the union cases built by the mapper classes below: predefined, simple,
        /// compound, locale-specific compound or alternate.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpFunc<CharStream<Unit>, Reply<AST.pictureClause>> pictureClause
        {
        get
        {
            return global::PictureClauseParsers.PictureClauseParser;
        }
        }
        
        /// <summary>
        /// Fetched on each call by PictureChooser.
        /// </summary>
        internal static FSharpFunc<CharStream<Unit>, Reply<AST.pictureClause>> pictureClauseChoice() {
            return global::PictureClauseParsers.PictureClauseOrParser;
        }
        /// <summary>
        /// pictureClause parser read from PictureClauseListParser. It returns the same result type
        /// as the top-level pictureClause parser.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpFunc<CharStream<Unit>, Reply<AST.pictureClause>> textPictureClause
        {
        get
        {
            return global::PictureClauseParsers.PictureClauseListParser;
        }
        }
        
        /// <summary>
        /// Fetched on each call by PictureAlternativeChooser.
        /// </summary>
        internal static FSharpFunc<CharStream<Unit>, Reply<AST.pictureClause>> textPictureClauseChoice() {
            return global::PictureClauseParsers.PictureClauseSeqParser;
        }
        /// <summary>
        /// pictureClause parser read from PictureClauseFirstParser.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpFunc<CharStream<Unit>, Reply<AST.pictureClause>> numPictureClause
        {
        get
        {
            return global::PictureClauseParsers.PictureClauseFirstParser;
        }
        }
        
        /// <summary>
        /// Fetched on each call by PictureEntryChooser.
        /// </summary>
        internal static FSharpFunc<CharStream<Unit>, Reply<AST.pictureClause>> numPictureClauseChoice() {
            return global::PictureClauseParsers.PictureClauseRepeatParser;
        }
        /// <summary>
        /// pictureClause parser read from PictureClauseFullParser.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpFunc<CharStream<Unit>, Reply<AST.pictureClause>> datePictureClause
        {
        get
        {
            return global::PictureClauseParsers.PictureClauseFullParser;
        }
        }
        
        /// <summary>
        /// Fetched on each call by PictureFinalChooser.
        /// </summary>
        internal static FSharpFunc<CharStream<Unit>, Reply<AST.pictureClause>> datePictureClauseChoice() {
            return global::PictureClauseParsers.PictureClauseWrapParser;
        }
        /// <summary>
        /// pictureClause parser read from PictureClauseTailParser.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static FSharpFunc<CharStream<Unit>, Reply<AST.pictureClause>> timePictureClause
        {
        get
        {
            return global::PictureClauseParsers.PictureClauseTailParser;
        }
        }
        
        /// <summary>
        /// Fetched on each call by PictureFinalChooserB.
        /// </summary>
        internal static FSharpFunc<CharStream<Unit>, Reply<AST.pictureClause>> timePictureClauseChoice() {
            return global::PictureClauseParsers.PictureClauseEndParser;
        }
        
        /// <summary>
        /// Folds a list of literal strings into one alternation. Each literal is matched exactly
        /// and its matched text is passed to the token function. For example, folding ["ab"; "a"]
        /// from a start parser s gives (s &lt;|&gt; (attempt (pstring "ab") |&gt;&gt; token))
        /// &lt;|&gt; (attempt (pstring "a") |&gt;&gt; token). On input "abc" the "ab" branch wins,
        /// because it comes earlier in the list.
        /// </summary>
        [global::System.Serializable()]
        internal class LiteralFolder<T0, T1> : OptimizedClosures.FSharpFunc<FSharpFunc<CharStream<T1>, Reply<T0>>, string, FSharpFunc<CharStream<T1>, Reply<T0>>> {
            
            /// <summary>
            /// Builds the result from the matched text. |&gt;&gt; passes it the string that pstring
            /// matched, which is the literal itself.
            /// </summary>
            public FSharpFunc<string, T0> token;
            
            internal LiteralFolder(FSharpFunc<string, T0> token) {
                this.token = token;
            }
            /// <summary>
            /// attempt restores the stream position if the literal fails to match. The failure then
            /// counts as consuming nothing, so &lt;|&gt; can go on to later literals.
            /// </summary>
            override public FSharpFunc<CharStream<T1>, Reply<T0>> Invoke(FSharpFunc<CharStream<T1>, Reply<T0>> state, string literal) {
                return FParsec.Primitives.op_LessBarGreater<T0, T1>(state, FParsec.Primitives.op_BarGreaterGreater<string, T1, T0>(FParsec.Primitives.attempt<
                  string, T1>(FParsec.CharParsers.pstring<T1>(literal)), this.token));
            }
        }
        
        /// <summary>
        /// Turns one (pattern, commonToken) pair into a parser. It matches the pattern exactly,
        /// discards the matched text and returns the fixed token through &gt;&gt;%.
        /// </summary>
        [global::System.Serializable()]
        internal class GlobalTokenFolder : OptimizedClosures.FSharpFunc<string, AST.commonToken, FSharpFunc<CharStream<Unit>, Reply<AST.commonToken>>> {
            
            internal GlobalTokenFolder() {
            }
            /// <summary>
            /// On input starting with the pattern, the reply holds token and the stream moves past
            /// the pattern. Otherwise attempt rewinds the stream, so an enclosing alternation can
            /// try its next branch.
            /// </summary>
            override public FSharpFunc<CharStream<Unit>, Reply<AST.commonToken>> Invoke(string pattern, AST.commonToken token) {
                return FParsec.Primitives.op_GreaterGreaterPercent<string, Unit, AST.commonToken>(FParsec.Primitives.attempt<string, Unit>(FParsec.CharParsers.pstring<
                  Unit>(pattern)), token);
            }
        }
        
        /// <summary>
        /// Adapts Parser.comment to the FSharpFunc parser shape with Unit state, calling it with
        /// the stream it is given each time.
        /// </summary>
        [global::System.Serializable()]
        internal class CommentReader : FSharpFunc<CharStream<Unit>, Reply<string>> {
            
            internal CommentReader() {
            }
            override public Reply<string> Invoke(CharStream<Unit> o) {
            return Parser.comment<Unit>(o);
            }
        }
        
        /// <summary>
        /// Wraps a parsed string as a COMMENT commonToken, typically applied with |&gt;&gt; after a
        /// string-yielding parser such as CommentReader.
        /// </summary>
        [global::System.Serializable()]
        internal class CommentTokenMapper : FSharpFunc<string, AST.commonToken> {
            
            internal CommentTokenMapper() {
            }
            override public AST.commonToken Invoke(string arg0) {
                return AST.commonToken.NewCOMMENT(arg0);
            }
        }
        
        /// <summary>
        /// Wraps a parsed string as a LITERAL commonToken. Apart from the case it builds, it is the
        /// same as CommentTokenMapper.
        /// </summary>
        [global::System.Serializable()]
        internal class LiteralTokenMapper : FSharpFunc<string, AST.commonToken> {
            
            internal LiteralTokenMapper() {
            }
            override public AST.commonToken Invoke(string arg0) {
                return AST.commonToken.NewLITERAL(arg0);
            }
        }
        
        /// <summary>
        /// Generic form of the exact-match folder: for any token type it turns (pattern, token)
        /// into attempt (pstring pattern) &gt;&gt;% token. The date, time, number, text and
        /// predefined folders build this same parser for their own token types.
        /// </summary>
        [global::System.Serializable()]
        internal class TokenFolder<TToken> : OptimizedClosures.FSharpFunc<string, TToken, FSharpFunc<CharStream<Unit>, Reply<TToken>>> {
            
            internal TokenFolder() {
            }
            override public FSharpFunc<CharStream<Unit>, Reply<TToken>> Invoke(string pattern, TToken token) {
            return FParsec.Primitives.op_GreaterGreaterPercent<string, Unit, TToken>(FParsec.Primitives.attempt<string, Unit>(FParsec.CharParsers.pstring<Unit>(pattern))
              , token);
            }
        }
        
        /// <summary>
        /// Lifts a commonToken into the date token type through DATE_COMMON_TOKEN, so tokens shared
        /// by every clause kind can appear inside a date token list.
        /// </summary>
        [global::System.Serializable()]
        internal class DateComponentBuilder : FSharpFunc<AST.commonToken, AST.dateToken> {
            
            internal DateComponentBuilder() {
            }
            override public AST.dateToken Invoke(AST.commonToken arg0) {
                return AST.dateToken.NewDATE_COMMON_TOKEN(arg0);
            }
        }
        
        /// <summary>
        /// Wraps a complete date token list as a DatePictureClause. The list is passed through as
        /// it is, so an empty list yields an empty date clause.
        /// </summary>
        [global::System.Serializable()]
        internal class DateClauseBuilder : FSharpFunc<FSharpList<AST.dateToken>, AST.simplePictureClause> {
            
            internal DateClauseBuilder() {
            }
            override public AST.simplePictureClause Invoke(FSharpList<AST.dateToken> arg0) {
                return AST.simplePictureClause.NewDatePictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Lifts a commonToken into the time token type through TIME_COMMON_TOKEN.
        /// </summary>
        [global::System.Serializable()]
        internal class TimeComponentBuilder : FSharpFunc<AST.commonToken, AST.timeToken> {
            
            internal TimeComponentBuilder() {
            }
            override public AST.timeToken Invoke(AST.commonToken arg0) {
                return AST.timeToken.NewTIME_COMMON_TOKEN(arg0);
            }
        }
        
        /// <summary>
        /// Wraps a complete time token list as a TimePictureClause.
        /// </summary>
        [global::System.Serializable()]
        internal class TimeClauseBuilder : FSharpFunc<FSharpList<AST.timeToken>, AST.simplePictureClause> {
            
            internal TimeClauseBuilder() {
            }
            override public AST.simplePictureClause Invoke(FSharpList<AST.timeToken> arg0) {
                return AST.simplePictureClause.NewTimePictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Lifts a commonToken into the numeric token type through NUM_COMMON_TOKEN.
        /// </summary>
        [global::System.Serializable()]
        internal class NumberComponentBuilder : FSharpFunc<AST.commonToken, AST.numToken> {
            
            internal NumberComponentBuilder() {
            }
            override public AST.numToken Invoke(AST.commonToken arg0) {
                return AST.numToken.NewNUM_COMMON_TOKEN(arg0);
            }
        }
        
        /// <summary>
        /// Wraps a numeric token list as a NumericPictureClause.
        /// </summary>
        [global::System.Serializable()]
        internal class NumberClauseBuilder : FSharpFunc<FSharpList<AST.numToken>, AST.simplePictureClause> {
            
            internal NumberClauseBuilder() {
            }
            override public AST.simplePictureClause Invoke(FSharpList<AST.numToken> arg0) {
                return AST.simplePictureClause.NewNumericPictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Lifts a commonToken into the text token type through TEXT_COMMON_TOKEN.
        /// </summary>
        [global::System.Serializable()]
        internal class TextComponentBuilder : FSharpFunc<AST.commonToken, AST.textToken> {
            
            internal TextComponentBuilder() {
            }
            override public AST.textToken Invoke(AST.commonToken arg0) {
                return AST.textToken.NewTEXT_COMMON_TOKEN(arg0);
            }
        }
        
        /// <summary>
        /// Wraps a text token list as a TextPictureClause.
        /// </summary>
        [global::System.Serializable()]
        internal class TextClauseBuilder : FSharpFunc<FSharpList<AST.textToken>, AST.simplePictureClause> {
            
            internal TextClauseBuilder() {
            }
            override public AST.simplePictureClause Invoke(FSharpList<AST.textToken> arg0) {
                return AST.simplePictureClause.NewTextPictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Lifts a commonToken into numToken through NUM_COMMON_TOKEN, the same case
        /// NumberComponentBuilder uses.
        /// </summary>
        [global::System.Serializable()]
        internal class FractionComponentBuilder : FSharpFunc<AST.commonToken, AST.numToken> {
            
            internal FractionComponentBuilder() {
            }
            override public AST.numToken Invoke(AST.commonToken arg0) {
                return AST.numToken.NewNUM_COMMON_TOKEN(arg0);
            }
        }
        
        /// <summary>
        /// Wraps a numeric token list as a NullPictureClause. It takes the same list type as
        /// NumberClauseBuilder, so only the mapper chosen decides between the numeric and null
        /// clause kinds.
        /// </summary>
        [global::System.Serializable()]
        internal class FractionClauseBuilder : FSharpFunc<FSharpList<AST.numToken>, AST.simplePictureClause> {
            
            internal FractionClauseBuilder() {
            }
            override public AST.simplePictureClause Invoke(FSharpList<AST.numToken> arg0) {
                return AST.simplePictureClause.NewNullPictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Lifts a commonToken into numToken through NUM_COMMON_TOKEN.
        /// </summary>
        [global::System.Serializable()]
        internal class ZeroComponentBuilder : FSharpFunc<AST.commonToken, AST.numToken> {
            
            internal ZeroComponentBuilder() {
            }
            override public AST.numToken Invoke(AST.commonToken arg0) {
                return AST.numToken.NewNUM_COMMON_TOKEN(arg0);
            }
        }
        
        /// <summary>
        /// Wraps a numeric token list as a ZeroPictureClause, the third clause kind built from
        /// numToken lists.
        /// </summary>
        [global::System.Serializable()]
        internal class NumericZeroClause : FSharpFunc<FSharpList<AST.numToken>, AST.simplePictureClause> {
            
            internal NumericZeroClause() {
            }
            override public AST.simplePictureClause Invoke(FSharpList<AST.numToken> arg0) {
                return AST.simplePictureClause.NewZeroPictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Runs the parser returned by simpleLiteralClauseParser. Because it looks the parser up on
        /// every Invoke instead of storing it, it always uses whatever that method returns at parse
        /// time.
        /// </summary>
        [global::System.Serializable()]
        internal class AlternateClauseParser : FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> {
            
            internal AlternateClauseParser() {
            }
            override public Reply<AST.simplePictureClause> Invoke(CharStream<Unit> arg10) {
                return Parser.simpleLiteralClauseParser().Invoke(arg10);
            }
        }
        
        /// <summary>
        /// Turns one (name, predefinedPictureClause) pair into attempt (pstring name) &gt;&gt;%
        /// clause. Folding the pairs with &lt;|&gt; tries the names in list order.
        /// </summary>
        [global::System.Serializable()]
        internal class PredefinedTokenFolder : OptimizedClosures.FSharpFunc<string, AST.predefinedPictureClause, FSharpFunc<CharStream<Unit>, Reply<AST.predefinedPictureClause>>> {
            
            internal PredefinedTokenFolder() {
            }
            override public FSharpFunc<CharStream<Unit>, Reply<AST.predefinedPictureClause>> Invoke(string pattern, AST.predefinedPictureClause token) {
            return FParsec.Primitives.op_GreaterGreaterPercent<string, Unit, AST.predefinedPictureClause>(FParsec.Primitives.attempt<string, Unit>(FParsec.CharParsers.pstring<
              Unit>(pattern)), token);
            }
        }
        
        /// <summary>
        /// Another generic exact-match folder; its Invoke body is the same as TokenFolder's.
        /// </summary>
        [global::System.Serializable()]
        internal class GenericTokenFolder<TToken> : OptimizedClosures.FSharpFunc<string, TToken, FSharpFunc<CharStream<Unit>, Reply<TToken>>> {
            
            internal GenericTokenFolder() {
            }
            override public FSharpFunc<CharStream<Unit>, Reply<TToken>> Invoke(string pattern, TToken token) {
            return FParsec.Primitives.op_GreaterGreaterPercent<string, Unit, TToken>(FParsec.Primitives.attempt<string, Unit>(FParsec.CharParsers.pstring<Unit>(pattern))
              , token);
            }
        }
        
        /// <summary>
        /// Lifts a commonToken into a textToken through TEXT_COMMON_TOKEN.
        /// </summary>
        [global::System.Serializable()]
        internal class CompoundTextParser : FSharpFunc<AST.commonToken, AST.textToken> {
            
            internal CompoundTextParser() {
            }
            override public AST.textToken Invoke(AST.commonToken arg0) {
                return AST.textToken.NewTEXT_COMMON_TOKEN(arg0);
            }
        }
        
        /// <summary>
        /// Exact-match folder for text tokens. A failed pattern is rewound by attempt so that the
        /// next text pattern can be tried.
        /// </summary>
        [global::System.Serializable()]
        internal class TextTokenFolder : OptimizedClosures.FSharpFunc<string, AST.textToken, FSharpFunc<CharStream<Unit>, Reply<AST.textToken>>> {
            
            internal TextTokenFolder() {
            }
            override public FSharpFunc<CharStream<Unit>, Reply<AST.textToken>> Invoke(string pattern, AST.textToken token) {
            return FParsec.Primitives.op_GreaterGreaterPercent<string, Unit, AST.textToken>(FParsec.Primitives.attempt<string, Unit>(FParsec.CharParsers.pstring<Unit>(pattern))
              , token);
            }
        }
        
        /// <summary>
        /// Lifts a commonToken into a textToken through TEXT_COMMON_TOKEN.
        /// </summary>
        [global::System.Serializable()]
        internal class CommonToTextMapper : FSharpFunc<AST.commonToken, AST.textToken> {
            
            internal CommonToTextMapper() {
            }
            override public AST.textToken Invoke(AST.commonToken arg0) {
                return AST.textToken.NewTEXT_COMMON_TOKEN(arg0);
            }
        }
        
        /// <summary>
        /// Flattens a list of textToken lists into one list, keeping their order. For example,
        /// [[t1; t2]; []; [t3]] becomes [t1; t2; t3], and an empty outer list gives an empty list.
        /// </summary>
        [global::System.Serializable()]
        internal class NumTokenJoiner : FSharpFunc<FSharpList<FSharpList<AST.textToken>>, FSharpList<AST.textToken>> {
            
            internal NumTokenJoiner() {
            }
            override public FSharpList<AST.textToken> Invoke(FSharpList<FSharpList<AST.textToken>> lists) {
                return ListModule.Concat<AST.textToken>(lists);
            }
        }
        
        /// <summary>
        /// Wraps a flattened text token list as a TextPictureClause.
        /// </summary>
        [global::System.Serializable()]
        internal class TextPartMapper : FSharpFunc<FSharpList<AST.textToken>, AST.simplePictureClause> {
            
            internal TextPartMapper() {
            }
            override public AST.simplePictureClause Invoke(FSharpList<AST.textToken> arg0) {
                return AST.simplePictureClause.NewTextPictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Lifts a commonToken into a numToken through NUM_COMMON_TOKEN.
        /// </summary>
        [global::System.Serializable()]
        internal class NumPartParser : FSharpFunc<AST.commonToken, AST.numToken> {
            
            internal NumPartParser() {
            }
            override public AST.numToken Invoke(AST.commonToken arg0) {
                return AST.numToken.NewNUM_COMMON_TOKEN(arg0);
            }
        }
        
        /// <summary>
        /// Exact-match folder for numeric tokens: attempt (pstring pattern) &gt;&gt;% token.
        /// </summary>
        [global::System.Serializable()]
        internal class NumTokenFolder : OptimizedClosures.FSharpFunc<string, AST.numToken, FSharpFunc<CharStream<Unit>, Reply<AST.numToken>>> {
            
            internal NumTokenFolder() {
            }
            override public FSharpFunc<CharStream<Unit>, Reply<AST.numToken>> Invoke(string pattern, AST.numToken token) {
            return FParsec.Primitives.op_GreaterGreaterPercent<string, Unit, AST.numToken>(FParsec.Primitives.attempt<string, Unit>(FParsec.CharParsers.pstring<Unit>(pattern))
              , token);
            }
        }
        
        /// <summary>
        /// Lifts a commonToken into a numToken through NUM_COMMON_TOKEN.
        /// </summary>
        [global::System.Serializable()]
        internal class CommonToNumMapper : FSharpFunc<AST.commonToken, AST.numToken> {
            
            internal CommonToNumMapper() {
            }
            override public AST.numToken Invoke(AST.commonToken arg0) {
                return AST.numToken.NewNUM_COMMON_TOKEN(arg0);
            }
        }
        
        /// <summary>
        /// Flattens a list of numToken lists in order. For example, [[n1]; [n2; n3]] becomes [n1;
        /// n2; n3].
        /// </summary>
        [global::System.Serializable()]
        internal class NumPartJoiner : FSharpFunc<FSharpList<FSharpList<AST.numToken>>, FSharpList<AST.numToken>> {
            
            internal NumPartJoiner() {
            }
            override public FSharpList<AST.numToken> Invoke(FSharpList<FSharpList<AST.numToken>> lists) {
                return ListModule.Concat<AST.numToken>(lists);
            }
        }
        
        /// <summary>
        /// Wraps a numeric token list as a NumericPictureClause.
        /// </summary>
        [global::System.Serializable()]
        internal class NumPartMapper : FSharpFunc<FSharpList<AST.numToken>, AST.simplePictureClause> {
            
            internal NumPartMapper() {
            }
            override public AST.simplePictureClause Invoke(FSharpList<AST.numToken> arg0) {
                return AST.simplePictureClause.NewNumericPictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Lifts a commonToken into a dateToken through DATE_COMMON_TOKEN.
        /// </summary>
        [global::System.Serializable()]
        internal class DatePartParser : FSharpFunc<AST.commonToken, AST.dateToken> {
            
            internal DatePartParser() {
            }
            override public AST.dateToken Invoke(AST.commonToken arg0) {
                return AST.dateToken.NewDATE_COMMON_TOKEN(arg0);
            }
        }
        
        /// <summary>
        /// Exact-match folder for date tokens: attempt (pstring pattern) &gt;&gt;% token.
        /// </summary>
        [global::System.Serializable()]
        internal class DateTokenFolder : OptimizedClosures.FSharpFunc<string, AST.dateToken, FSharpFunc<CharStream<Unit>, Reply<AST.dateToken>>> {
            
            internal DateTokenFolder() {
            }
            override public FSharpFunc<CharStream<Unit>, Reply<AST.dateToken>> Invoke(string pattern, AST.dateToken token) {
            return FParsec.Primitives.op_GreaterGreaterPercent<string, Unit, AST.dateToken>(FParsec.Primitives.attempt<string, Unit>(FParsec.CharParsers.pstring<
              Unit>(pattern)), token);
            }
        }
        
        /// <summary>
        /// Lifts a commonToken into a dateToken through DATE_COMMON_TOKEN.
        /// </summary>
        [global::System.Serializable()]
        internal class CommonToDateMapper : FSharpFunc<AST.commonToken, AST.dateToken> {
            
            internal CommonToDateMapper() {
            }
            override public AST.dateToken Invoke(AST.commonToken arg0) {
                return AST.dateToken.NewDATE_COMMON_TOKEN(arg0);
            }
        }
        
        /// <summary>
        /// Flattens a list of dateToken lists in order. An empty inner list adds nothing, so [[d1];
        /// []; [d2]] becomes [d1; d2].
        /// </summary>
        [global::System.Serializable()]
        internal class DatePartJoiner : FSharpFunc<FSharpList<FSharpList<AST.dateToken>>, FSharpList<AST.dateToken>> {
            
            internal DatePartJoiner() {
            }
            override public FSharpList<AST.dateToken> Invoke(FSharpList<FSharpList<AST.dateToken>> lists) {
                return ListModule.Concat<AST.dateToken>(lists);
            }
        }
        
        /// <summary>
        /// Wraps a date token list as a DatePictureClause.
        /// </summary>
        [global::System.Serializable()]
        internal class DatePartMapper : FSharpFunc<FSharpList<AST.dateToken>, AST.simplePictureClause> {
            
            internal DatePartMapper() {
            }
            override public AST.simplePictureClause Invoke(FSharpList<AST.dateToken> arg0) {
                return AST.simplePictureClause.NewDatePictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Lifts a commonToken into a timeToken through TIME_COMMON_TOKEN.
        /// </summary>
        [global::System.Serializable()]
        internal class TimePartParser : FSharpFunc<AST.commonToken, AST.timeToken> {
            
            internal TimePartParser() {
            }
            override public AST.timeToken Invoke(AST.commonToken arg0) {
                return AST.timeToken.NewTIME_COMMON_TOKEN(arg0);
            }
        }
        
        /// <summary>
        /// Exact-match folder for time tokens: attempt (pstring pattern) &gt;&gt;% token.
        /// </summary>
        [global::System.Serializable()]
        internal class TimeTokenFolder : OptimizedClosures.FSharpFunc<string, AST.timeToken, FSharpFunc<CharStream<Unit>, Reply<AST.timeToken>>> {
            
            internal TimeTokenFolder() {
            }
            override public FSharpFunc<CharStream<Unit>, Reply<AST.timeToken>> Invoke(string pattern, AST.timeToken token) {
            return FParsec.Primitives.op_GreaterGreaterPercent<string, Unit, AST.timeToken>(FParsec.Primitives.attempt<string, Unit>(FParsec.CharParsers.pstring<Unit>(pattern))
              , token);
            }
        }
        
        /// <summary>
        /// Lifts a commonToken into a timeToken through TIME_COMMON_TOKEN.
        /// </summary>
        [global::System.Serializable()]
        internal class CommonToTimeMapper : FSharpFunc<AST.commonToken, AST.timeToken> {
            
            internal CommonToTimeMapper() {
            }
            override public AST.timeToken Invoke(AST.commonToken arg0) {
                return AST.timeToken.NewTIME_COMMON_TOKEN(arg0);
            }
        }
        
        /// <summary>
        /// Flattens a list of timeToken lists in order, so [[a; b]; [c]] becomes [a; b; c].
        /// </summary>
        [global::System.Serializable()]
        internal class TimePartJoiner : FSharpFunc<FSharpList<FSharpList<AST.timeToken>>, FSharpList<AST.timeToken>> {
            
            internal TimePartJoiner() {
            }
            override public FSharpList<AST.timeToken> Invoke(FSharpList<FSharpList<AST.timeToken>> lists) {
                return ListModule.Concat<AST.timeToken>(lists);
            }
        }
        
        /// <summary>
        /// Wraps a time token list as a TimePictureClause.
        /// </summary>
        [global::System.Serializable()]
        internal class TimePartMapper : FSharpFunc<FSharpList<AST.timeToken>, AST.simplePictureClause> {
            
            internal TimePartMapper() {
            }
            override public AST.simplePictureClause Invoke(FSharpList<AST.timeToken> arg0) {
                return AST.simplePictureClause.NewTimePictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Lifts a commonToken into a numToken through NUM_COMMON_TOKEN, for the null clause kind.
        /// </summary>
        [global::System.Serializable()]
        internal class NullPartParser : FSharpFunc<AST.commonToken, AST.numToken> {
            
            internal NullPartParser() {
            }
            override public AST.numToken Invoke(AST.commonToken arg0) {
                return AST.numToken.NewNUM_COMMON_TOKEN(arg0);
            }
        }
        
        /// <summary>
        /// Exact-match folder over numToken, with the same body as NumTokenFolder.
        /// </summary>
        [global::System.Serializable()]
        internal class NullTokenFolder : OptimizedClosures.FSharpFunc<string, AST.numToken, FSharpFunc<CharStream<Unit>, Reply<AST.numToken>>> {
            
            internal NullTokenFolder() {
            }
            override public FSharpFunc<CharStream<Unit>, Reply<AST.numToken>> Invoke(string pattern, AST.numToken token) {
            return FParsec.Primitives.op_GreaterGreaterPercent<string, Unit, AST.numToken>(FParsec.Primitives.attempt<string, Unit>(FParsec.CharParsers.pstring<Unit>(pattern))
              , token);
            }
        }
        
        /// <summary>
        /// Lifts a commonToken into a numToken through NUM_COMMON_TOKEN.
        /// </summary>
        [global::System.Serializable()]
        internal class CommonToNullMapper : FSharpFunc<AST.commonToken, AST.numToken> {
            
            internal CommonToNullMapper() {
            }
            override public AST.numToken Invoke(AST.commonToken arg0) {
                return AST.numToken.NewNUM_COMMON_TOKEN(arg0);
            }
        }
        
        /// <summary>
        /// Flattens a list of numToken lists in order before NullPartMapper wraps the result.
        /// </summary>
        [global::System.Serializable()]
        internal class NullPartJoiner : FSharpFunc<FSharpList<FSharpList<AST.numToken>>, FSharpList<AST.numToken>> {
            
            internal NullPartJoiner() {
            }
            override public FSharpList<AST.numToken> Invoke(FSharpList<FSharpList<AST.numToken>> lists) {
                return ListModule.Concat<AST.numToken>(lists);
            }
        }
        
        /// <summary>
        /// Wraps a numeric token list as a NullPictureClause.
        /// </summary>
        [global::System.Serializable()]
        internal class NullPartMapper : FSharpFunc<FSharpList<AST.numToken>, AST.simplePictureClause> {
            
            internal NullPartMapper() {
            }
            override public AST.simplePictureClause Invoke(FSharpList<AST.numToken> arg0) {
                return AST.simplePictureClause.NewNullPictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Lifts a commonToken into a numToken through NUM_COMMON_TOKEN, for the zero clause kind.
        /// </summary>
        [global::System.Serializable()]
        internal class ZeroPartParser : FSharpFunc<AST.commonToken, AST.numToken> {
            
            internal ZeroPartParser() {
            }
            override public AST.numToken Invoke(AST.commonToken arg0) {
                return AST.numToken.NewNUM_COMMON_TOKEN(arg0);
            }
        }
        
        /// <summary>
        /// Exact-match folder over numToken, with the same body as NumTokenFolder and
        /// NullTokenFolder.
        /// </summary>
        [global::System.Serializable()]
        internal class ZeroTokenFolder : OptimizedClosures.FSharpFunc<string, AST.numToken, FSharpFunc<CharStream<Unit>, Reply<AST.numToken>>> {
            
            internal ZeroTokenFolder() {
            }
            override public FSharpFunc<CharStream<Unit>, Reply<AST.numToken>> Invoke(string pattern, AST.numToken token) {
            return FParsec.Primitives.op_GreaterGreaterPercent<string, Unit, AST.numToken>(FParsec.Primitives.attempt<string, Unit>(FParsec.CharParsers.pstring<Unit>(pattern))
              , token);
            }
        }
        
        /// <summary>
        /// Lifts a commonToken into a numToken through NUM_COMMON_TOKEN.
        /// </summary>
        [global::System.Serializable()]
        internal class CommonToZeroMapper : FSharpFunc<AST.commonToken, AST.numToken> {
            
            internal CommonToZeroMapper() {
            }
            override public AST.numToken Invoke(AST.commonToken arg0) {
                return AST.numToken.NewNUM_COMMON_TOKEN(arg0);
            }
        }
        
        /// <summary>
        /// Flattens a list of numToken lists in order before ZeroPartMapper wraps the result.
        /// </summary>
        [global::System.Serializable()]
        internal class ZeroPartJoiner : FSharpFunc<FSharpList<FSharpList<AST.numToken>>, FSharpList<AST.numToken>> {
            
            internal ZeroPartJoiner() {
            }
            override public FSharpList<AST.numToken> Invoke(FSharpList<FSharpList<AST.numToken>> lists) {
                return ListModule.Concat<AST.numToken>(lists);
            }
        }
        
        /// <summary>
        /// Wraps a numeric token list as a ZeroPictureClause.
        /// </summary>
        [global::System.Serializable()]
        internal class ZeroPartMapper : FSharpFunc<FSharpList<AST.numToken>, AST.simplePictureClause> {
            
            internal ZeroPartMapper() {
            }
            override public AST.simplePictureClause Invoke(FSharpList<AST.numToken> arg0) {
                return AST.simplePictureClause.NewZeroPictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Runs the parser returned by singleTypeCompoundClause, fetched again on every Invoke
        /// rather than stored.
        /// </summary>
        [global::System.Serializable()]
        internal class CompoundParserSelector : FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> {
            
            internal CompoundParserSelector() {
            }
            override public Reply<AST.simplePictureClause> Invoke(CharStream<Unit> arg10) {
                return Parser.singleTypeCompoundClause().Invoke(arg10);
            }
        }
        
        /// <summary>
        /// Lifts a commonToken into a dateToken for use inside a compound clause part.
        /// </summary>
        [global::System.Serializable()]
        internal class CompoundDatePartParser : FSharpFunc<AST.commonToken, AST.dateToken> {
            
            internal CompoundDatePartParser() {
            }
            override public AST.dateToken Invoke(AST.commonToken arg0) {
                return AST.dateToken.NewDATE_COMMON_TOKEN(arg0);
            }
        }
        
        /// <summary>
        /// Wraps a date token list as a DateCompoundPictureClause part. The part is one level below
        /// a full compound clause and still needs CompoundDateMapper or a similar mapper.
        /// </summary>
        [global::System.Serializable()]
        internal class CompoundDatePartMapper : FSharpFunc<FSharpList<AST.dateToken>, AST.simpleCompoundPictureClausePart> {
            
            internal CompoundDatePartMapper() {
            }
            override public AST.simpleCompoundPictureClausePart Invoke(FSharpList<AST.dateToken> arg0) {
                return AST.simpleCompoundPictureClausePart.NewDateCompoundPictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Lifts a commonToken into a timeToken for use inside a compound clause part.
        /// </summary>
        [global::System.Serializable()]
        internal class CompoundTimePartParser : FSharpFunc<AST.commonToken, AST.timeToken> {
            
            internal CompoundTimePartParser() {
            }
            override public AST.timeToken Invoke(AST.commonToken arg0) {
                return AST.timeToken.NewTIME_COMMON_TOKEN(arg0);
            }
        }
        
        /// <summary>
        /// Wraps a time token list as a TimeCompoundPictureClause part.
        /// </summary>
        [global::System.Serializable()]
        internal class CompoundTimePartMapper : FSharpFunc<FSharpList<AST.timeToken>, AST.simpleCompoundPictureClausePart> {
            
            internal CompoundTimePartMapper() {
            }
            override public AST.simpleCompoundPictureClausePart Invoke(FSharpList<AST.timeToken> arg0) {
                return AST.simpleCompoundPictureClausePart.NewTimeCompoundPictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Promotes a compound part, date or time, into a SimpleCompoundPictureClause element that
        /// can sit in the list MultiTypePictureMapper wraps.
        /// </summary>
        [global::System.Serializable()]
        internal class CompoundDateMapper : FSharpFunc<AST.simpleCompoundPictureClausePart, AST.simpleCompoundPictureClause> {
            
            internal CompoundDateMapper() {
            }
            override public AST.simpleCompoundPictureClause Invoke(AST.simpleCompoundPictureClausePart arg0) {
                return AST.simpleCompoundPictureClause.NewSimpleCompoundPictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Promotes a compound part into a SimpleCompoundPictureClause element. It builds the same
        /// case as CompoundDateMapper.
        /// </summary>
        [global::System.Serializable()]
        internal class CompoundTimeMapper : FSharpFunc<AST.simpleCompoundPictureClausePart, AST.simpleCompoundPictureClause> {
            
            internal CompoundTimeMapper() {
            }
            override public AST.simpleCompoundPictureClause Invoke(AST.simpleCompoundPictureClausePart arg0) {
                return AST.simpleCompoundPictureClause.NewSimpleCompoundPictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Adapts Parser.comment to the parser shape, calling it with each stream it receives.
        /// </summary>
        [global::System.Serializable()]
        internal class CompoundLiteralReader : FSharpFunc<CharStream<Unit>, Reply<string>> {
            
            internal CompoundLiteralReader() {
            }
            override public Reply<string> Invoke(CharStream<Unit> o) {
            return Parser.comment<Unit>(o);
            }
        }
        
        /// <summary>
        /// Wraps a parsed string as the comment case of simpleCompoundPictureClause, so comment
        /// text can sit between compound parts in the same list.
        /// </summary>
        [global::System.Serializable()]
        internal class CompoundLiteralMapper : FSharpFunc<string, AST.simpleCompoundPictureClause> {
            
            internal CompoundLiteralMapper() {
            }
            override public AST.simpleCompoundPictureClause Invoke(string arg0) {
                return AST.simpleCompoundPictureClause.NewSimpleCompoundPictureClauseComment(arg0);
            }
        }
        
        /// <summary>
        /// Wraps a parsed string as the literal case of simpleCompoundPictureClause.
        /// </summary>
        [global::System.Serializable()]
        internal class CompoundLiteralFolder : FSharpFunc<string, AST.simpleCompoundPictureClause> {
            
            internal CompoundLiteralFolder() {
            }
            override public AST.simpleCompoundPictureClause Invoke(string arg0) {
                return AST.simpleCompoundPictureClause.NewSimpleCompoundPictureClauseLiteral(arg0);
            }
        }
        
        /// <summary>
        /// Runs the parser returned by multiTypeCompoundClause, fetched on every Invoke. A
        /// repeating combinator can therefore hold this object while the parser it runs is read
        /// only at parse time.
        /// </summary>
        [global::System.Serializable()]
        internal class CompoundClauseMany : FSharpFunc<CharStream<Unit>, Reply<AST.simpleCompoundPictureClause>> {
            
            internal CompoundClauseMany() {
            }
            override public Reply<AST.simpleCompoundPictureClause> Invoke(CharStream<Unit> arg10) {
                return Parser.multiTypeCompoundClause().Invoke(arg10);
            }
        }
        
        /// <summary>
        /// Forwards each call to a wrapped char parser, passing the stream and Reply through
        /// unchanged; the body is the same as CharParserClosure's.
        /// </summary>
        [global::System.Serializable()]
        internal class CompoundCharParserClosure<T0> : FSharpFunc<CharStream<T0>, Reply<char>> {
            
            /// <summary>
            /// Set once by the constructor and dereferenced without a check, so it must not be
            /// null.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<CharStream<T0>, Reply<char>> inner;
            
            internal CompoundCharParserClosure(FSharpFunc<CharStream<T0>, Reply<char>> inner) {
                this.inner = inner;
            }
            override public Reply<char> Invoke(CharStream<T0> arg10) {
                return this.inner.Invoke(arg10);
            }
        }
        
        /// <summary>
        /// Turns one (name, predefinedPictureClause) pair into attempt (pstring name) &gt;&gt;%
        /// clause. The body is the same as PredefinedTokenFolder's.
        /// </summary>
        [global::System.Serializable()]
        internal class PredefinedClauseFolder : OptimizedClosures.FSharpFunc<string, AST.predefinedPictureClause, FSharpFunc<CharStream<Unit>, Reply<AST.predefinedPictureClause>>> {
            
            internal PredefinedClauseFolder() {
            }
            override public FSharpFunc<CharStream<Unit>, Reply<AST.predefinedPictureClause>> Invoke(string pattern, AST.predefinedPictureClause token) {
            return FParsec.Primitives.op_GreaterGreaterPercent<string, Unit, AST.predefinedPictureClause>(FParsec.Primitives.attempt<string, Unit>(FParsec.CharParsers.pstring<
              Unit>(pattern)), token);
            }
        }
        
        /// <summary>
        /// Runs the single-character parser returned by charParser, fetched on every Invoke.
        /// </summary>
        [global::System.Serializable()]
        internal class CharReader : FSharpFunc<CharStream<Unit>, Reply<char>> {
            
            internal CharReader() {
            }
            override public Reply<char> Invoke(CharStream<Unit> arg10) {
                return Parser.charParser().Invoke(arg10);
            }
        }
        
        /// <summary>
        /// Builds a LocaleSpecificPredefinedPictureClause from a (predefined clause, string) tuple,
        /// such as one produced by pairing two parsers in sequence. Item1 and Item2 keep their
        /// order in the case arguments.
        /// </summary>
        [global::System.Serializable()]
        internal class LocaleClauseMapper : FSharpFunc<Tuple<AST.predefinedPictureClause, string>, AST.localeSpecificPictureClause> {
            
            internal LocaleClauseMapper() {
            }
            override public AST.localeSpecificPictureClause Invoke(Tuple<AST.predefinedPictureClause, string> tupledArg) {
                AST.predefinedPictureClause o = tupledArg.Item1;
                string p = tupledArg.Item2;
                return AST.localeSpecificPictureClause.NewLocaleSpecificPredefinedPictureClause(o, p);
            }
        }
        
        /// <summary>
        /// Turns one (category, parser) pair from PictureClauseCategories into a parser yielding a
        /// (string, simplePictureClause) tuple. The work is done by
        /// localeSpecificPictureClauseBuilder, which gets the category string and the clause
        /// parser.
        /// </summary>
        [global::System.Serializable()]
        internal class CategoryFolder : OptimizedClosures.FSharpFunc<string, FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>>, FSharpFunc<CharStream<Unit
          >, Reply<Tuple<string, AST.simplePictureClause>>>> {
            
            internal CategoryFolder() {
            }
            override public FSharpFunc<CharStream<Unit>, Reply<Tuple<string, AST.simplePictureClause>>> Invoke(string category, FSharpFunc<CharStream<Unit>, 
              Reply<AST.simplePictureClause>> pictureClauseParser) {
            return Parser.localeSpecificPictureClauseBuilder<AST.simplePictureClause, Unit>(category, pictureClauseParser);
            }
        }
        
        /// <summary>
        /// Turns a (category, simple clause) tuple into a LocaleSpecificSimplePictureClause,
        /// keeping the category first and the clause second.
        /// </summary>
        [global::System.Serializable()]
        internal class CategoryMapper : FSharpFunc<Tuple<string, AST.simplePictureClause>, AST.localeSpecificPictureClause> {
            
            internal CategoryMapper() {
            }
            override public AST.localeSpecificPictureClause Invoke(Tuple<string, AST.simplePictureClause> tupledArg) {
                string o = tupledArg.Item1;
                AST.simplePictureClause p = tupledArg.Item2;
                return AST.localeSpecificPictureClause.NewLocaleSpecificSimplePictureClause(o, p);
            }
        }
        
        /// <summary>
        /// Runs the parser returned by localeSpecificClause, fetched on every Invoke.
        /// </summary>
        [global::System.Serializable()]
        internal class LocaleCompoundParser : FSharpFunc<CharStream<Unit>, Reply<AST.localeSpecificPictureClause>> {
            
            internal LocaleCompoundParser() {
            }
            override public Reply<AST.localeSpecificPictureClause> Invoke(CharStream<Unit> arg10) {
                return Parser.localeSpecificClause().Invoke(arg10);
            }
        }
        
        /// <summary>
        /// Wraps one localeSpecificPictureClause as an element of the locale-specific compound
        /// list.
        /// </summary>
        [global::System.Serializable()]
        internal class LocaleCompoundMapper : FSharpFunc<AST.localeSpecificPictureClause, AST.simpleLocaleSpecificCompoundPictureClause> {
            
            internal LocaleCompoundMapper() {
            }
            override public AST.simpleLocaleSpecificCompoundPictureClause Invoke(AST.localeSpecificPictureClause arg0) {
                return AST.simpleLocaleSpecificCompoundPictureClause.NewSimpleLocaleSpecificCompoundPictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Adapts Parser.comment to the parser shape for the locale-specific compound list.
        /// </summary>
        [global::System.Serializable()]
        internal class LocaleNameReader : FSharpFunc<CharStream<Unit>, Reply<string>> {
            
            internal LocaleNameReader() {
            }
            override public Reply<string> Invoke(CharStream<Unit> o) {
            return Parser.comment<Unit>(o);
            }
        }
        
        /// <summary>
        /// Wraps parsed comment text as the comment case of the locale-specific compound element
        /// type.
        /// </summary>
        [global::System.Serializable()]
        internal class LocaleNameMapper : FSharpFunc<string, AST.simpleLocaleSpecificCompoundPictureClause> {
            
            internal LocaleNameMapper() {
            }
            override public AST.simpleLocaleSpecificCompoundPictureClause Invoke(string arg0) {
                return AST.simpleLocaleSpecificCompoundPictureClause.NewSimpleLocaleSpecificCompoundPictureClauseComment(
                  arg0);
            }
        }
        
        /// <summary>
        /// Wraps parsed literal text as the literal case of the locale-specific compound element
        /// type.
        /// </summary>
        [global::System.Serializable()]
        internal class LocaleLiteralFolder : FSharpFunc<string, AST.simpleLocaleSpecificCompoundPictureClause> {
            
            internal LocaleLiteralFolder() {
            }
            override public AST.simpleLocaleSpecificCompoundPictureClause Invoke(string arg0) {
                return AST.simpleLocaleSpecificCompoundPictureClause.NewSimpleLocaleSpecificCompoundPictureClauseLiteral(
                  arg0);
            }
        }
        
        /// <summary>
        /// Runs the parser returned by localeSpecificCompoundClause, fetched on every Invoke, so
        /// one element of the locale list is parsed per call.
        /// </summary>
        [global::System.Serializable()]
        internal class LocaleCompoundMany : FSharpFunc<CharStream<Unit>, Reply<AST.simpleLocaleSpecificCompoundPictureClause>> {
            
            internal LocaleCompoundMany() {
            }
            override public Reply<AST.simpleLocaleSpecificCompoundPictureClause> Invoke(CharStream<Unit> arg10) {
                return Parser.localeSpecificCompoundClause().Invoke(arg10);
            }
        }
        
        /// <summary>
        /// Runs the parser returned by simpleAlternateClause, fetched on every Invoke.
        /// </summary>
        [global::System.Serializable()]
        internal class SimpleClauseChooser : FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> {
            
            internal SimpleClauseChooser() {
            }
            override public Reply<AST.simplePictureClause> Invoke(CharStream<Unit> arg10) {
                return Parser.simpleAlternateClause().Invoke(arg10);
            }
        }
        
        /// <summary>
        /// Runs the parser returned by singleTypeAlternateCompoundClause, fetched on every Invoke.
        /// </summary>
        [global::System.Serializable()]
        internal class CompoundChooser : FSharpFunc<CharStream<Unit>, Reply<AST.simplePictureClause>> {
            
            internal CompoundChooser() {
            }
            override public Reply<AST.simplePictureClause> Invoke(CharStream<Unit> arg10) {
                return Parser.singleTypeAlternateCompoundClause().Invoke(arg10);
            }
        }
        
        /// <summary>
        /// Promotes a compound part into a SimpleCompoundPictureClause element for the
        /// alternate-compound list.
        /// </summary>
        [global::System.Serializable()]
        internal class CompoundDateAlternateMapper : FSharpFunc<AST.simpleCompoundPictureClausePart, AST.simpleCompoundPictureClause> {
            
            internal CompoundDateAlternateMapper() {
            }
            override public AST.simpleCompoundPictureClause Invoke(AST.simpleCompoundPictureClausePart arg0) {
                return AST.simpleCompoundPictureClause.NewSimpleCompoundPictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Promotes a compound part into a SimpleCompoundPictureClause element; it builds the same
        /// case as CompoundDateAlternateMapper.
        /// </summary>
        [global::System.Serializable()]
        internal class CompoundTimeAlternateMapper : FSharpFunc<AST.simpleCompoundPictureClausePart, AST.simpleCompoundPictureClause> {
            
            internal CompoundTimeAlternateMapper() {
            }
            override public AST.simpleCompoundPictureClause Invoke(AST.simpleCompoundPictureClausePart arg0) {
                return AST.simpleCompoundPictureClause.NewSimpleCompoundPictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Adapts Parser.comment to the parser shape for the alternate-compound list.
        /// </summary>
        [global::System.Serializable()]
        internal class CompoundNameReader : FSharpFunc<CharStream<Unit>, Reply<string>> {
            
            internal CompoundNameReader() {
            }
            override public Reply<string> Invoke(CharStream<Unit> o) {
            return Parser.comment<Unit>(o);
            }
        }
        
        /// <summary>
        /// Wraps parsed comment text as the comment case of simpleCompoundPictureClause.
        /// </summary>
        [global::System.Serializable()]
        internal class CompoundNameMapper : FSharpFunc<string, AST.simpleCompoundPictureClause> {
            
            internal CompoundNameMapper() {
            }
            override public AST.simpleCompoundPictureClause Invoke(string arg0) {
                return AST.simpleCompoundPictureClause.NewSimpleCompoundPictureClauseComment(arg0);
            }
        }
        
        /// <summary>
        /// Wraps parsed literal text as the literal case of simpleCompoundPictureClause; it is the
        /// same as CompoundLiteralFolder.
        /// </summary>
        [global::System.Serializable()]
        internal class CompoundLiteralFolderB : FSharpFunc<string, AST.simpleCompoundPictureClause> {
            
            internal CompoundLiteralFolderB() {
            }
            override public AST.simpleCompoundPictureClause Invoke(string arg0) {
                return AST.simpleCompoundPictureClause.NewSimpleCompoundPictureClauseLiteral(arg0);
            }
        }
        
        /// <summary>
        /// Runs the parser returned by multiTypeAlternateCompoundClause, fetched on every Invoke.
        /// </summary>
        [global::System.Serializable()]
        internal class CompoundClauseSeparator : FSharpFunc<CharStream<Unit>, Reply<AST.simpleCompoundPictureClause>> {
            
            internal CompoundClauseSeparator() {
            }
            override public Reply<AST.simpleCompoundPictureClause> Invoke(CharStream<Unit> arg10) {
                return Parser.multiTypeAlternateCompoundClause().Invoke(arg10);
            }
        }
        
        /// <summary>
        /// Wraps a simple clause as a SimpleAlternatePictureClause, one element of an alternate
        /// list.
        /// </summary>
        [global::System.Serializable()]
        internal class SimpleAlternateMapper : FSharpFunc<AST.simplePictureClause, AST.simpleAlternatePictureClause> {
            
            internal SimpleAlternateMapper() {
            }
            override public AST.simpleAlternatePictureClause Invoke(AST.simplePictureClause arg0) {
                return AST.simpleAlternatePictureClause.NewSimpleAlternatePictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Wraps a single-type compound result, a simplePictureClause, as a
        /// SimpleAlternatePictureClause.
        /// </summary>
        [global::System.Serializable()]
        internal class SingleTypeAlternateMapper : FSharpFunc<AST.simplePictureClause, AST.simpleAlternatePictureClause> {
            
            internal SingleTypeAlternateMapper() {
            }
            override public AST.simpleAlternatePictureClause Invoke(AST.simplePictureClause arg0) {
                return AST.simpleAlternatePictureClause.NewSimpleAlternatePictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Wraps a whole list of compound elements as a single alternate,
        /// SimpleAlternateCompoundPictureClause. The list becomes one element of the alternate list
        /// rather than being spread into it.
        /// </summary>
        [global::System.Serializable()]
        internal class MultiTypeAlternateMapper : FSharpFunc<FSharpList<AST.simpleCompoundPictureClause>, AST.simpleAlternatePictureClause> {
            
            internal MultiTypeAlternateMapper() {
            }
            override public AST.simpleAlternatePictureClause Invoke(FSharpList<AST.simpleCompoundPictureClause> arg0) {
                return AST.simpleAlternatePictureClause.NewSimpleAlternateCompoundPictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Wraps a locale-specific clause as a SimpleAlternateLocaleSpecificPictureClause.
        /// </summary>
        [global::System.Serializable()]
        internal class LocaleAlternateMapper : FSharpFunc<AST.localeSpecificPictureClause, AST.simpleAlternatePictureClause> {
            
            internal LocaleAlternateMapper() {
            }
            override public AST.simpleAlternatePictureClause Invoke(AST.localeSpecificPictureClause arg0) {
                return AST.simpleAlternatePictureClause.NewSimpleAlternateLocaleSpecificPictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Wraps a predefined clause as a SimpleAlternatePredefinedPictureClause.
        /// </summary>
        [global::System.Serializable()]
        internal class PredefinedAlternateMapper : FSharpFunc<AST.predefinedPictureClause, AST.simpleAlternatePictureClause> {
            
            internal PredefinedAlternateMapper() {
            }
            override public AST.simpleAlternatePictureClause Invoke(AST.predefinedPictureClause arg0) {
                return AST.simpleAlternatePictureClause.NewSimpleAlternatePredefinedPictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Runs the parser returned by alternateClause, fetched on every Invoke, so each element of
        /// the alternate list is parsed through it.
        /// </summary>
        [global::System.Serializable()]
        internal class AlternateSeparator : FSharpFunc<CharStream<Unit>, Reply<AST.simpleAlternatePictureClause>> {
            
            internal AlternateSeparator() {
            }
            override public Reply<AST.simpleAlternatePictureClause> Invoke(CharStream<Unit> arg10) {
                return Parser.alternateClause().Invoke(arg10);
            }
        }
        
        /// <summary>
        /// Lifts a predefined clause to the top-level PredefinedPictureClause case.
        /// </summary>
        [global::System.Serializable()]
        internal class PredefinedPictureMapper : FSharpFunc<AST.predefinedPictureClause, AST.pictureClause> {
            
            internal PredefinedPictureMapper() {
            }
            override public AST.pictureClause Invoke(AST.predefinedPictureClause arg0) {
                return AST.pictureClause.NewPredefinedPictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Lifts a simple clause to the top-level SimplePictureClause case.
        /// </summary>
        [global::System.Serializable()]
        internal class SimplePictureMapper : FSharpFunc<AST.simplePictureClause, AST.pictureClause> {
            
            internal SimplePictureMapper() {
            }
            override public AST.pictureClause Invoke(AST.simplePictureClause arg0) {
                return AST.pictureClause.NewSimplePictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Lifts a single-type compound result, typed as simplePictureClause, to the
        /// SimplePictureClause case. It does not produce the CompoundPictureClause case.
        /// </summary>
        [global::System.Serializable()]
        internal class SingleTypePictureMapper : FSharpFunc<AST.simplePictureClause, AST.pictureClause> {
            
            internal SingleTypePictureMapper() {
            }
            override public AST.pictureClause Invoke(AST.simplePictureClause arg0) {
                return AST.pictureClause.NewSimplePictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Lifts a list of compound elements to the top-level CompoundPictureClause case.
        /// </summary>
        [global::System.Serializable()]
        internal class MultiTypePictureMapper : FSharpFunc<FSharpList<AST.simpleCompoundPictureClause>, AST.pictureClause> {
            
            internal MultiTypePictureMapper() {
            }
            override public AST.pictureClause Invoke(FSharpList<AST.simpleCompoundPictureClause> arg0) {
                return AST.pictureClause.NewCompoundPictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Lifts a list of locale-specific compound elements to the
        /// LocaleSpecificCompoundPictureClause case.
        /// </summary>
        [global::System.Serializable()]
        internal class LocaleCompoundPictureMapper : FSharpFunc<FSharpList<AST.simpleLocaleSpecificCompoundPictureClause>, AST.pictureClause> {
            
            internal LocaleCompoundPictureMapper() {
            }
            override public AST.pictureClause Invoke(FSharpList<AST.simpleLocaleSpecificCompoundPictureClause> arg0) {
                return AST.pictureClause.NewLocaleSpecificCompoundPictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Lifts a list of alternates to the top-level AlternatePictureClause case.
        /// </summary>
        [global::System.Serializable()]
        internal class AlternatePictureMapper : FSharpFunc<FSharpList<AST.simpleAlternatePictureClause>, AST.pictureClause> {
            
            internal AlternatePictureMapper() {
            }
            override public AST.pictureClause Invoke(FSharpList<AST.simpleAlternatePictureClause> arg0) {
                return AST.pictureClause.NewAlternatePictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Runs the parser returned by pictureClauseChoice, fetched on every Invoke.
        /// </summary>
        [global::System.Serializable()]
        internal class PictureChooser : FSharpFunc<CharStream<Unit>, Reply<AST.pictureClause>> {
            
            internal PictureChooser() {
            }
            override public Reply<AST.pictureClause> Invoke(CharStream<Unit> arg10) {
                return Parser.pictureClauseChoice().Invoke(arg10);
            }
        }
        
        /// <summary>
        /// Lifts a predefined clause to PredefinedPictureClause. It builds the same value as
        /// PredefinedPictureMapper.
        /// </summary>
        [global::System.Serializable()]
        internal class PredefinedEofMapper : FSharpFunc<AST.predefinedPictureClause, AST.pictureClause> {
            
            internal PredefinedEofMapper() {
            }
            override public AST.pictureClause Invoke(AST.predefinedPictureClause arg0) {
                return AST.pictureClause.NewPredefinedPictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Lifts a simple clause to the SimplePictureClause case.
        /// </summary>
        [global::System.Serializable()]
        internal class TextEofMapper : FSharpFunc<AST.simplePictureClause, AST.pictureClause> {
            
            internal TextEofMapper() {
            }
            override public AST.pictureClause Invoke(AST.simplePictureClause arg0) {
                return AST.pictureClause.NewSimplePictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Lifts a simple clause to the SimplePictureClause case; it is the same as TextEofMapper.
        /// </summary>
        [global::System.Serializable()]
        internal class CompoundTextEofMapper : FSharpFunc<AST.simplePictureClause, AST.pictureClause> {
            
            internal CompoundTextEofMapper() {
            }
            override public AST.pictureClause Invoke(AST.simplePictureClause arg0) {
                return AST.pictureClause.NewSimplePictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Lifts a locale-specific compound list to the LocaleSpecificCompoundPictureClause case.
        /// </summary>
        [global::System.Serializable()]
        internal class LocaleEofMapper : FSharpFunc<FSharpList<AST.simpleLocaleSpecificCompoundPictureClause>, AST.pictureClause> {
            
            internal LocaleEofMapper() {
            }
            override public AST.pictureClause Invoke(FSharpList<AST.simpleLocaleSpecificCompoundPictureClause> arg0) {
                return AST.pictureClause.NewLocaleSpecificCompoundPictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Lifts an alternate list to the AlternatePictureClause case.
        /// </summary>
        [global::System.Serializable()]
        internal class AlternateEofMapper : FSharpFunc<FSharpList<AST.simpleAlternatePictureClause>, AST.pictureClause> {
            
            internal AlternateEofMapper() {
            }
            override public AST.pictureClause Invoke(FSharpList<AST.simpleAlternatePictureClause> arg0) {
                return AST.pictureClause.NewAlternatePictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Runs the parser returned by textPictureClauseChoice, fetched on every Invoke.
        /// </summary>
        [global::System.Serializable()]
        internal class PictureAlternativeChooser : FSharpFunc<CharStream<Unit>, Reply<AST.pictureClause>> {
            
            internal PictureAlternativeChooser() {
            }
            override public Reply<AST.pictureClause> Invoke(CharStream<Unit> arg10) {
                return Parser.textPictureClauseChoice().Invoke(arg10);
            }
        }
        
        /// <summary>
        /// Lifts a predefined clause to the PredefinedPictureClause case.
        /// </summary>
        [global::System.Serializable()]
        internal class PredefinedAltMapper : FSharpFunc<AST.predefinedPictureClause, AST.pictureClause> {
            
            internal PredefinedAltMapper() {
            }
            override public AST.pictureClause Invoke(AST.predefinedPictureClause arg0) {
                return AST.pictureClause.NewPredefinedPictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Lifts a simple clause to the SimplePictureClause case.
        /// </summary>
        [global::System.Serializable()]
        internal class SimpleAltMapper : FSharpFunc<AST.simplePictureClause, AST.pictureClause> {
            
            internal SimpleAltMapper() {
            }
            override public AST.pictureClause Invoke(AST.simplePictureClause arg0) {
                return AST.pictureClause.NewSimplePictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Lifts a simple clause to the SimplePictureClause case; it is the same as
        /// SimpleAltMapper.
        /// </summary>
        [global::System.Serializable()]
        internal class SimpleAltNumMapper : FSharpFunc<AST.simplePictureClause, AST.pictureClause> {
            
            internal SimpleAltNumMapper() {
            }
            override public AST.pictureClause Invoke(AST.simplePictureClause arg0) {
                return AST.pictureClause.NewSimplePictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Lifts a locale-specific compound list to the LocaleSpecificCompoundPictureClause case.
        /// </summary>
        [global::System.Serializable()]
        internal class LocaleAltMapper : FSharpFunc<FSharpList<AST.simpleLocaleSpecificCompoundPictureClause>, AST.pictureClause> {
            
            internal LocaleAltMapper() {
            }
            override public AST.pictureClause Invoke(FSharpList<AST.simpleLocaleSpecificCompoundPictureClause> arg0) {
                return AST.pictureClause.NewLocaleSpecificCompoundPictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Lifts an alternate list to the AlternatePictureClause case.
        /// </summary>
        [global::System.Serializable()]
        internal class AlternateAltMapper : FSharpFunc<FSharpList<AST.simpleAlternatePictureClause>, AST.pictureClause> {
            
            internal AlternateAltMapper() {
            }
            override public AST.pictureClause Invoke(FSharpList<AST.simpleAlternatePictureClause> arg0) {
                return AST.pictureClause.NewAlternatePictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Runs the parser returned by numPictureClauseChoice, fetched on every Invoke.
        /// </summary>
        [global::System.Serializable()]
        internal class PictureEntryChooser : FSharpFunc<CharStream<Unit>, Reply<AST.pictureClause>> {
            
            internal PictureEntryChooser() {
            }
            override public Reply<AST.pictureClause> Invoke(CharStream<Unit> arg10) {
                return Parser.numPictureClauseChoice().Invoke(arg10);
            }
        }
        
        /// <summary>
        /// Lifts a predefined clause to the PredefinedPictureClause case.
        /// </summary>
        [global::System.Serializable()]
        internal class PredefinedEntryMapper : FSharpFunc<AST.predefinedPictureClause, AST.pictureClause> {
            
            internal PredefinedEntryMapper() {
            }
            override public AST.pictureClause Invoke(AST.predefinedPictureClause arg0) {
                return AST.pictureClause.NewPredefinedPictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Lifts a simple clause to the SimplePictureClause case.
        /// </summary>
        [global::System.Serializable()]
        internal class DateEntryMapper : FSharpFunc<AST.simplePictureClause, AST.pictureClause> {
            
            internal DateEntryMapper() {
            }
            override public AST.pictureClause Invoke(AST.simplePictureClause arg0) {
                return AST.pictureClause.NewSimplePictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Lifts a simple clause to the SimplePictureClause case; it is the same as
        /// DateEntryMapper.
        /// </summary>
        [global::System.Serializable()]
        internal class CompoundDateEntryMapper : FSharpFunc<AST.simplePictureClause, AST.pictureClause> {
            
            internal CompoundDateEntryMapper() {
            }
            override public AST.pictureClause Invoke(AST.simplePictureClause arg0) {
                return AST.pictureClause.NewSimplePictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Lifts a locale-specific compound list to the LocaleSpecificCompoundPictureClause case.
        /// </summary>
        [global::System.Serializable()]
        internal class LocaleEntryMapper : FSharpFunc<FSharpList<AST.simpleLocaleSpecificCompoundPictureClause>, AST.pictureClause> {
            
            internal LocaleEntryMapper() {
            }
            override public AST.pictureClause Invoke(FSharpList<AST.simpleLocaleSpecificCompoundPictureClause> arg0) {
                return AST.pictureClause.NewLocaleSpecificCompoundPictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Lifts an alternate list to the AlternatePictureClause case.
        /// </summary>
        [global::System.Serializable()]
        internal class AlternateEntryMapper : FSharpFunc<FSharpList<AST.simpleAlternatePictureClause>, AST.pictureClause> {
            
            internal AlternateEntryMapper() {
            }
            override public AST.pictureClause Invoke(FSharpList<AST.simpleAlternatePictureClause> arg0) {
                return AST.pictureClause.NewAlternatePictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Runs the parser returned by datePictureClauseChoice, fetched on every Invoke.
        /// </summary>
        [global::System.Serializable()]
        internal class PictureFinalChooser : FSharpFunc<CharStream<Unit>, Reply<AST.pictureClause>> {
            
            internal PictureFinalChooser() {
            }
            override public Reply<AST.pictureClause> Invoke(CharStream<Unit> arg10) {
                return Parser.datePictureClauseChoice().Invoke(arg10);
            }
        }
        
        /// <summary>
        /// Lifts a predefined clause to the PredefinedPictureClause case.
        /// </summary>
        [global::System.Serializable()]
        internal class PredefinedFinalMapper : FSharpFunc<AST.predefinedPictureClause, AST.pictureClause> {
            
            internal PredefinedFinalMapper() {
            }
            override public AST.pictureClause Invoke(AST.predefinedPictureClause arg0) {
                return AST.pictureClause.NewPredefinedPictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Lifts a simple clause to the SimplePictureClause case.
        /// </summary>
        [global::System.Serializable()]
        internal class TimeFinalMapper : FSharpFunc<AST.simplePictureClause, AST.pictureClause> {
            
            internal TimeFinalMapper() {
            }
            override public AST.pictureClause Invoke(AST.simplePictureClause arg0) {
                return AST.pictureClause.NewSimplePictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Lifts a simple clause to the SimplePictureClause case; it is the same as
        /// TimeFinalMapper.
        /// </summary>
        [global::System.Serializable()]
        internal class CompoundTimeFinalMapper : FSharpFunc<AST.simplePictureClause, AST.pictureClause> {
            
            internal CompoundTimeFinalMapper() {
            }
            override public AST.pictureClause Invoke(AST.simplePictureClause arg0) {
                return AST.pictureClause.NewSimplePictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Lifts a locale-specific compound list to the LocaleSpecificCompoundPictureClause case.
        /// </summary>
        [global::System.Serializable()]
        internal class LocaleFinalMapper : FSharpFunc<FSharpList<AST.simpleLocaleSpecificCompoundPictureClause>, AST.pictureClause> {
            
            internal LocaleFinalMapper() {
            }
            override public AST.pictureClause Invoke(FSharpList<AST.simpleLocaleSpecificCompoundPictureClause> arg0) {
                return AST.pictureClause.NewLocaleSpecificCompoundPictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Lifts an alternate list to the AlternatePictureClause case.
        /// </summary>
        [global::System.Serializable()]
        internal class AlternateFinalMapper : FSharpFunc<FSharpList<AST.simpleAlternatePictureClause>, AST.pictureClause> {
            
            internal AlternateFinalMapper() {
            }
            override public AST.pictureClause Invoke(FSharpList<AST.simpleAlternatePictureClause> arg0) {
                return AST.pictureClause.NewAlternatePictureClause(arg0);
            }
        }
        
        /// <summary>
        /// Runs the parser returned by timePictureClauseChoice, fetched on every Invoke rather than
        /// captured when the object is built.
        /// </summary>
        [global::System.Serializable()]
        internal class PictureFinalChooserB : FSharpFunc<CharStream<Unit>, Reply<AST.pictureClause>> {
            
            internal PictureFinalChooserB() {
            }
            override public Reply<AST.pictureClause> Invoke(CharStream<Unit> arg10) {
                return Parser.timePictureClauseChoice().Invoke(arg10);
            }
        }
    }
}
