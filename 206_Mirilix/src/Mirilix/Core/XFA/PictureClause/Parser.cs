/*
 * Builds the FParsec grammar for XFA picture clauses and stores each combinator in a static field
 * of the partial Parser class. Keyword tables for date, time, num and text, plus global and
 * predefined tokens, feed token folds. Those folds join literal lists to form simple clauses,
 * which then build into "kind{...}" compound parts, locale forms with a parenthesised name, and
 * "|"-separated alternates. Top-level parsers try these forms in a fixed order, wrapping branches
 * in attempt so a failed branch rewinds its input, and they require end of input. Later parsers
 * are composed from fields assigned earlier, so the order of assignments here matters.
 */
using System;
using System.Linq;
using FParsec;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Mirilix.Core.XFA.PictureClause.AST;
using static FParsec.Primitives;
using static FParsec.CharParsers;

namespace Mirilix.Core.XFA.PictureClause
{
	static partial class Parser
	{
		/// <summary>
		/// A static constructor runs once, before the first use of Parser, and an exception thrown
		/// here leaves the type unusable for the rest of the process. The global tokens are single
		/// characters that never start one another, so their table is used in the order written.
		/// </summary>
		static Parser() {
			// Tokens
			globalTokensField = ListModule.OfArray(new[] {
				Tuple.Create("?", commonToken.NewGlobalToken(globalToken.GLOBAL_QUESTIONMARK)),
				Tuple.Create("*", commonToken.NewGlobalToken(globalToken.GLOBAL_ASTERISC)),
				Tuple.Create("+", commonToken.NewGlobalToken(globalToken.GLOBAL_PLUS))
			});
			// Each category table is written shortest-first and then reversed, which puts every
			// token ahead of the shorter tokens it begins with. After reversal MMMM precedes MMM,
			// MM and M, and YYYY precedes YY. Letters such as M, S, E, z, Z, A and 9 also appear
			// in other tables, and their meaning depends on which category's parser is running.
			dateTokensField = ListModule.Reverse(ListModule.OfArray(new[] {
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
				Tuple.Create("WW", dateToken.DATE_WW)
			}));
			// The same reversal puts hh before h, kk before k, HH before H and zz before z. M and
			// MM here are time tokens, separate from the date M entries.
			timeTokensField = ListModule.Reverse(ListModule.OfArray(new[] {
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
				Tuple.Create("zz", timeToken.TIME_zz)
			}));
			// After reversal $$ comes before $. Upper- and lower-case pairs such as CR/cr, DB/db
			// and Z/z are separate entries with separate token values.
			numTokensField = ListModule.Reverse(ListModule.OfArray(new[] {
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
				Tuple.Create("%", numToken.NUM_PERCENT)
			}));
			textTokensField = ListModule.Reverse(ListModule.OfArray(new[] {
				Tuple.Create("A", textToken.TEXT_A),
				Tuple.Create("X", textToken.TEXT_X),
				Tuple.Create("O", textToken.TEXT_O),
				Tuple.Create("0", textToken.TEXT_0),
				Tuple.Create("9", textToken.TEXT_9)
			}));
			// Literals
			commonLiteralsField = ListModule.OfArray(new[] { ",", "-", ":", "/", " ", "\t", "." });
			// Date, time and num share one list instance; an F# list cannot be modified, so no
			// category can change another's literals through it.
			dateLiteralsField = commonLiterals;
			timeLiteralsField = commonLiterals;
			numLiteralsField = commonLiterals;
			// Text literals leave out the comma and the period that the other categories accept,
			// so inside a text picture those two characters match neither a token nor a literal.
			textLiteralsField = ListModule.OfArray(new[] { "-", "/", ":", " ", "\t" });
			// Simple picture clauses
			globalTokenParserField = parserFold<string, commonToken, commonToken, Unit>(new GlobalTokenFold(), globalTokens);
			// Each simple-clause parser is built from one token table and its literal list, plus
			// two function objects. The type arguments fix the token type and the
			// simplePictureClause result type.
			chooseDateField = simplePictureClauseParserBuilder<dateToken, simplePictureClause>(DateTokens, DateLiterals, new DateLiteralToken(), new DateClauseBuilder());
			chooseTimeField = simplePictureClauseParserBuilder<timeToken, simplePictureClause>(TimeTokens, TimeLiterals, new TimeLiteralToken(), new TimeClauseBuilder());
			chooseNumField = simplePictureClauseParserBuilder<numToken, simplePictureClause>(NumTokens, NumLiterals, new NumLiteralToken(), new NumClauseBuilder());
			chooseTextField = simplePictureClauseParserBuilder<textToken, simplePictureClause>(TextTokens, TextLiterals, new TextLiteralToken(), new TextClauseBuilder());
			// Null and zero reuse the num token table and num literal list. They differ from
			// chooseNum only in the two objects passed to the builder.
			chooseNullField = simplePictureClauseParserBuilder<numToken, simplePictureClause>(NumTokens, NumLiterals, new NullLiteralToken(), new NullClauseBuilder());
			chooseZeroField = simplePictureClauseParserBuilder<numToken, simplePictureClause>(NumTokens, NumLiterals, new ZeroLiteralToken(), new ZeroClauseBuilder());
			// A single eof parser is shared by every branch below that must consume the whole
			// input.
			var endOfInput = eof<Unit>();
			// choice tries the branches in order and the first success wins, so an input several
			// categories accept goes to the earliest: text, then num, date, time, null, zero.
			// attempt rewinds input after a failed branch; without it, a branch that consumed
			// characters before failing would end the choice with an error. The eof in each branch
			// stops a category that matches only a prefix from winning. For example, date reads
			// "DD/MM/YYYY " of "DD/MM/YYYY hh" but then fails at eof.
			simplePictureClauseField = choice(new[] {
				attempt(op_DotGreaterGreater(chooseText, endOfInput)),
				attempt(op_DotGreaterGreater(chooseNum, endOfInput)),
				attempt(op_DotGreaterGreater(chooseDate, endOfInput)),
				attempt(op_DotGreaterGreater(chooseTime, endOfInput)),
				attempt(op_DotGreaterGreater(chooseNull, endOfInput)),
				op_DotGreaterGreater(chooseZero, endOfInput)
			});
			runSimplePictureClauseField = new RunSimplePictureClause();
			// Predefined picture clauses
			predefinedPictureClauseTokensField = ListModule.OfArray(new[] {
				Tuple.Create("date.short", predefinedPictureClause.DateShort),
				Tuple.Create("date.medium", predefinedPictureClause.DateMedium),
				Tuple.Create("date.long", predefinedPictureClause.DateLong),
				Tuple.Create("date.full", predefinedPictureClause.DateFull),
				Tuple.Create("date.default", predefinedPictureClause.DateDefault),
				Tuple.Create("time.short", predefinedPictureClause.TimeShort),
				Tuple.Create("time.medium", predefinedPictureClause.TimeMedium),
				Tuple.Create("time.long", predefinedPictureClause.TimeLong),
				Tuple.Create("time.full", predefinedPictureClause.TimeFull),
				Tuple.Create("time.default", predefinedPictureClause.TimeDefault),
				Tuple.Create("num.integer", predefinedPictureClause.NumInteger),
				Tuple.Create("num.decimal", predefinedPictureClause.NumDecimal),
				Tuple.Create("num.currency", predefinedPictureClause.NumCurrency),
				Tuple.Create("num.percent", predefinedPictureClause.NumPercent),
				Tuple.Create("datetime.short", predefinedPictureClause.DateTimeShort),
				Tuple.Create("datetime.medium", predefinedPictureClause.DateTimeMedium),
				Tuple.Create("datetime.long", predefinedPictureClause.DateTimeLong),
				Tuple.Create("datetime.full", predefinedPictureClause.DateTimeFull),
				Tuple.Create("datetime.default", predefinedPictureClause.DateTimeDefault)
			});
			// Matches a keyword and then the literal {}, keeping only the keyword value. So
			// "num.integer{}" yields NumInteger, while "num.integer" without braces fails.
			predefinedPictureClauseField = op_DotGreaterGreater(parserFold<string, predefinedPictureClause, predefinedPictureClause, Unit>(new PredefinedTokenFold(), PredefinedPictureClauseTokens), pstring<Unit>("{}"));
			// Only space and tab may stand unquoted between the parts of a multi-type or locale
			// compound clause.
			compoundPictureClauseLiteralsField = ListModule.OfArray(new[] { " ", "\t" });
			// Maps each category keyword, including null and zero, to its simple-clause parser,
			// for the locale category branch further down.
			pictureClauseCategoriesField = ListModule.OfArray(new[] {
				Tuple.Create("date", chooseDate),
				Tuple.Create("time", chooseTime),
				Tuple.Create("num", chooseNum),
				Tuple.Create("text", chooseText),
				Tuple.Create("null", chooseNull),
				Tuple.Create("zero", chooseZero)
			});
			// Compound text
			textLiteralTokenField = new CommonToTextToken();
			// Content inside text{...} is a run of text tokens or text literals, with each literal
			// converted to a textToken so the list has one element type. many allows zero items,
			// so text{} parses to an empty list.
			textContentField = many(op_LessBarGreater(parserFold<string, textToken, textToken, Unit>(new TextTokenFold(), TextTokens), op_BarGreaterGreater(commonTokenParsers(TextLiterals), textLiteralToken)));
			// >>. drops the keyword and between drops the braces, leaving only the content list.
			textPartField = op_GreaterGreaterDot(pstring<Unit>("text"), between(pstring<Unit>("{"), pstring<Unit>("}"), textContent));
			// A single-type compound is one or more items, each either a text{...} part or a run
			// of bare text literals. The items are then concatenated and wrapped as a compound
			// text clause. notFollowedBy(textPart) is checked before each literal, so a literal is
			// taken only where no text part begins. Example: "text{AAA} text{999}" gives a part, a
			// space literal and a part.
			parseCompoundTextField = op_BarGreaterGreater(op_BarGreaterGreater(many1(op_LessBarGreater(textPart, many1(op_GreaterGreaterDot(notFollowedBy(textPart), op_BarGreaterGreater(commonTokenParsers(TextLiterals), new TextLiteralInPart()))))), new ConcatTextParts()), new ToCompoundText());
			// Compound num
			numLiteralTokenField = new CommonToNumToken();
			// The num, date, time, null and zero compounds follow the text pattern exactly. They
			// differ only in keyword, token table, literal list and conversion objects.
			numContentField = many(op_LessBarGreater(parserFold<string, numToken, numToken, Unit>(new NumTokenFold(), NumTokens), op_BarGreaterGreater(commonTokenParsers(NumLiterals), numLiteralToken)));
			numPartField = op_GreaterGreaterDot(pstring<Unit>("num"), between(pstring<Unit>("{"), pstring<Unit>("}"), numContent));
			parseCompoundNumberField = op_BarGreaterGreater(op_BarGreaterGreater(many1(op_LessBarGreater(numPart, many1(op_GreaterGreaterDot(notFollowedBy(numPart), op_BarGreaterGreater(commonTokenParsers(NumLiterals), new NumLiteralInPart()))))), new ConcatNumParts()), new ToCompoundNum());
			// Compound date
			dateLiteralTokenField = new CommonToDateToken();
			dateContentField = many(op_LessBarGreater(parserFold<string, dateToken, dateToken, Unit>(new DateTokenFold(), DateTokens), op_BarGreaterGreater(commonTokenParsers(DateLiterals), dateLiteralToken)));
			datePartField = op_GreaterGreaterDot(pstring<Unit>("date"), between(pstring<Unit>("{"), pstring<Unit>("}"), dateContent));
			parseCompoundDateField = op_BarGreaterGreater(op_BarGreaterGreater(many1(op_LessBarGreater(datePart, many1(op_GreaterGreaterDot(notFollowedBy(datePart), op_BarGreaterGreater(commonTokenParsers(DateLiterals), new DateLiteralInPart()))))), new ConcatDateParts()), new ToCompoundDate());
			// Compound time
			timeLiteralTokenField = new CommonToTimeToken();
			timeContentField = many(op_LessBarGreater(parserFold<string, timeToken, timeToken, Unit>(new TimeTokenFold(), TimeTokens), op_BarGreaterGreater(commonTokenParsers(TimeLiterals), timeLiteralToken)));
			timePartField = op_GreaterGreaterDot(pstring<Unit>("time"), between(pstring<Unit>("{"), pstring<Unit>("}"), timeContent));
			parseCompoundTimeField = op_BarGreaterGreater(op_BarGreaterGreater(many1(op_LessBarGreater(timePart, many1(op_GreaterGreaterDot(notFollowedBy(timePart), op_BarGreaterGreater(commonTokenParsers(TimeLiterals), new TimeLiteralInPart()))))), new ConcatTimeParts()), new ToCompoundTime());
			// Compound null
			nullLiteralTokenField = new CommonToNullToken();
			// Null uses the num token table and num literals under the keyword null; the zero
			// block below does the same under zero.
			nullContentField = many(op_LessBarGreater(parserFold<string, numToken, numToken, Unit>(new NullTokenFold(), NumTokens), op_BarGreaterGreater(commonTokenParsers(NumLiterals), nullLiteralToken)));
			nullPartField = op_GreaterGreaterDot(pstring<Unit>("null"), between(pstring<Unit>("{"), pstring<Unit>("}"), nullContent));
			parseCompoundNullField = op_BarGreaterGreater(op_BarGreaterGreater(many1(op_LessBarGreater(nullPart, many1(op_GreaterGreaterDot(notFollowedBy(nullPart), op_BarGreaterGreater(commonTokenParsers(NumLiterals), new NullLiteralInPart()))))), new ConcatNullParts()), new ToCompoundNull());
			// Compound zero
			zeroLiteralTokenField = new CommonToZeroToken();
			zeroContentField = many(op_LessBarGreater(parserFold<string, numToken, numToken, Unit>(new ZeroTokenFold(), NumTokens), op_BarGreaterGreater(commonTokenParsers(NumLiterals), zeroLiteralToken)));
			zeroPartField = op_GreaterGreaterDot(pstring<Unit>("zero"), between(pstring<Unit>("{"), pstring<Unit>("}"), zeroContent));
			parseCompoundZeroField = op_BarGreaterGreater(op_BarGreaterGreater(many1(op_LessBarGreater(zeroPart, many1(op_GreaterGreaterDot(notFollowedBy(zeroPart), op_BarGreaterGreater(commonTokenParsers(NumLiterals), new ZeroLiteralInPart()))))), new ConcatZeroParts()), new ToCompoundZero());
			// Compound picture clauses
			parseSingleTypeCompoundPictureClauseField = choice(new[] {
				attempt(parseCompoundText),
				attempt(parseCompoundNumber),
				attempt(parseCompoundDate),
				attempt(parseCompoundTime),
				attempt(parseCompoundNull),
				parseCompoundZero
			});
			// The choice above accepts compounds made from one kind of part, tried in the same
			// category order. For a mix such as "date{DD} time{hh}", the date branch stops at
			// "time{" with input left over. The eof required at the top level then fails, so
			// parsing moves on to the multi-type parser.
			runSingleTypeCompoundPictureClauseField = new RunSingleTypeCompoundPictureClause();
			// Date and time parts inside a multi-type compound use builders that produce
			// simpleCompoundPictureClausePart rather than simplePictureClause.
			chooseCompoundDateField = simplePictureClauseParserBuilder<dateToken, simpleCompoundPictureClausePart>(DateTokens, DateLiterals, new CompoundDateLiteralToken(), new CompoundDateBuilder());
			chooseCompoundTimeField = simplePictureClauseParserBuilder<timeToken, simpleCompoundPictureClausePart>(TimeTokens, TimeLiterals, new CompoundTimeLiteralToken(), new CompoundTimeBuilder());
			// A multi-type compound may hold date{...} and time{...} parts, quoted literals, and
			// unquoted space or tab. Each branch is mapped into the same
			// simpleCompoundPictureClause type so the parts can sit in one list.
			compoundPictureClausePartField = choice(new[] {
				op_BarGreaterGreater(attempt(op_GreaterGreaterDot(pstring<Unit>("date"), between(pstring<Unit>("{"), pstring<Unit>("}"), chooseCompoundDate))), new DatePartToCompound()),
				op_BarGreaterGreater(attempt(op_GreaterGreaterDot(pstring<Unit>("time"), between(pstring<Unit>("{"), pstring<Unit>("}"), chooseCompoundTime))), new TimePartToCompound()),
				op_BarGreaterGreater(attempt(new QuotedLiteral()), new LiteralToCompound()),
				literalFold<simpleCompoundPictureClause, Unit>(new CompoundLiteralFold(), CompoundPictureClauseLiterals)
			});
			// Uses many rather than many1, so this accepts a sequence of zero parts.
			parseMultiTypeCompoundPictureClauseField = many(new CompoundPartParser());
			// Locale specific picture clauses
			var predefinedToken = parserFold<string, predefinedPictureClause, predefinedPictureClause, Unit>(new LocalePredefinedTokenFold(), PredefinedPictureClauseTokens);
			var openParenthesis = pstring<Unit>("(");
			var closeParenthesis = pstring<Unit>(")");
			// A locale name is any run of characters other than the two parentheses; manyChars
			// also accepts zero characters, so "date.short(){}" has an empty name.
			localeNameCharField = noneOf<Unit>(ListModule.OfArray(new[] { '(', ')' }));
			// The first branch pairs a predefined keyword with a parenthesised locale name through
			// .>>., then requires {}. For example, "date.short(de_CH){}" pairs DateShort with
			// "de_CH". Its attempt covers the keyword and the name, so a keyword with no "("
			// rewinds to the second branch. That branch keeps a category keyword together with its
			// parsed simple clause.
			localeSpecificPictureClauseField = choice(new[] {
				op_BarGreaterGreater(op_DotGreaterGreater(attempt(op_DotGreaterGreaterDot(predefinedToken, between(openParenthesis, closeParenthesis, manyChars(new LocaleNameChar())))), pstring<Unit>("{}")), new ToLocalePredefined()),
				op_BarGreaterGreater(parserFold<string, FSharpFunc<CharStream<Unit>, Reply<simplePictureClause>>, Tuple<string, simplePictureClause>, Unit>(new CategoryFold(), PictureClauseCategories), new ToLocaleCategory())
			});
			runLocaleSpecificPictureClauseField = new RunLocaleSpecificPictureClause();
			// A part of a locale compound is a locale clause, a quoted literal, or an unquoted
			// space or tab, tried in that order.
			localeSpecificCompoundPartField = choice(new[] {
				op_BarGreaterGreater(attempt(localeSpecificPictureClause), new LocaleToCompound()),
				attempt(op_BarGreaterGreater(new LocaleQuotedLiteral(), new LocaleLiteralToCompound())),
				literalFold<simpleLocaleSpecificCompoundPictureClause, Unit>(new LocaleCompoundLiteralFold(), CompoundPictureClauseLiterals)
			});
			// many1 requires at least one part, unlike the multi-type compound above, which allows
			// none.
			localeSpecificCompoundPictureClauseField = many1(new LocaleCompoundPartParser());
			// Alternate picture clauses
			var alternativeOrEnd = op_LessBarGreater(followedBy(pstring<Unit>("|")), eof<Unit>());
			// Same category order as the simple clause, but each branch may end at "|" as well as
			// at end of input.
			simpleAlternatePictureClauseField = choice(new[] {
				attempt(op_DotGreaterGreater(chooseText, alternativeOrEnd)),
				attempt(op_DotGreaterGreater(chooseNum, alternativeOrEnd)),
				attempt(op_DotGreaterGreater(chooseDate, alternativeOrEnd)),
				attempt(op_DotGreaterGreater(chooseTime, alternativeOrEnd)),
				attempt(op_DotGreaterGreater(chooseNull, alternativeOrEnd)),
				op_DotGreaterGreater(chooseZero, alternativeOrEnd)
			});
			runSimpleAlternatePictureClauseField = new RunSimpleAlternatePictureClause();
			// Single-type compounds with the same boundary rule, so one compound can fill one
			// alternative.
			parseSingleTypeAlternateCompoundPictureClauseField = choice(new[] {
				attempt(op_DotGreaterGreater(parseCompoundText, alternativeOrEnd)),
				attempt(op_DotGreaterGreater(parseCompoundNumber, alternativeOrEnd)),
				attempt(op_DotGreaterGreater(parseCompoundDate, alternativeOrEnd)),
				attempt(op_DotGreaterGreater(parseCompoundTime, alternativeOrEnd)),
				attempt(op_DotGreaterGreater(parseCompoundNull, alternativeOrEnd)),
				op_DotGreaterGreater(parseCompoundZero, alternativeOrEnd)
			});
			runSingleTypeAlternateCompoundPictureClauseField = new RunSingleTypeAlternateCompoundPictureClause();
			// Mirrors compoundPictureClausePart, with separate objects mapping into the alternate
			// form.
			alternateCompoundPartField = choice(new[] {
				op_BarGreaterGreater(attempt(op_GreaterGreaterDot(pstring<Unit>("date"), between(pstring<Unit>("{"), pstring<Unit>("}"), chooseCompoundDate))), new AlternateDatePartToCompound()),
				op_BarGreaterGreater(attempt(op_GreaterGreaterDot(pstring<Unit>("time"), between(pstring<Unit>("{"), pstring<Unit>("}"), chooseCompoundTime))), new AlternateTimePartToCompound()),
				op_BarGreaterGreater(attempt(new AlternateQuotedLiteral()), new AlternateLiteralToCompound()),
				literalFold<simpleCompoundPictureClause, Unit>(new AlternateCompoundLiteralFold(), CompoundPictureClauseLiterals)
			});
			// At least one part is required, followed by the "|" or end-of-input boundary.
			parseMultiTypeAlternateCompoundPictureClauseField = op_DotGreaterGreater(many1(new AlternateCompoundPartParser()), alternativeOrEnd);
			// Within one alternative the order is simple, single-type compound, multi-type
			// compound, locale, then predefined. Predefined carries no boundary check, so after
			// its {} the next "|" is left for sepBy1 and the end for the top-level eof.
			alternatePictureClausePartField = choice(new[] {
				op_BarGreaterGreater(attempt(simpleAlternatePictureClause), new SimpleToAlternate()),
				op_BarGreaterGreater(attempt(parseSingleTypeAlternateCompoundPictureClause), new SingleTypeCompoundToAlternate()),
				op_BarGreaterGreater(attempt(parseMultiTypeAlternateCompoundPictureClause), new MultiTypeCompoundToAlternate()),
				op_BarGreaterGreater(attempt(localeSpecificPictureClause), new LocaleSpecificToAlternate()),
				op_BarGreaterGreater(predefinedPictureClause, new PredefinedToAlternate())
			});
			// Splits on "|" and needs at least one alternative. For example, "date{DD}|num{99}"
			// yields two alternatives, each read as a single-type compound ending at the boundary.
			alternatePictureClauseField = sepBy1(new AlternatePartParser(), pstring<Unit>("|"));
			// Picture clauses
			pictureClauseField = choice(new[] {
				op_BarGreaterGreater(attempt(op_DotGreaterGreater(predefinedPictureClause, endOfInput)), new PredefinedToPictureClause()),
				op_BarGreaterGreater(attempt(simplePictureClause), new SimpleToPictureClause()),
				op_BarGreaterGreater(attempt(op_DotGreaterGreater(parseSingleTypeCompoundPictureClause, endOfInput)), new SingleTypeCompoundToPictureClause()),
				op_BarGreaterGreater(attempt(op_DotGreaterGreater(parseMultiTypeCompoundPictureClause, endOfInput)), new MultiTypeCompoundToPictureClause()),
				op_BarGreaterGreater(attempt(op_DotGreaterGreater(localeSpecificCompoundPictureClause, endOfInput)), new LocaleSpecificCompoundToPictureClause()),
				op_BarGreaterGreater(op_DotGreaterGreater(alternatePictureClause, endOfInput), new AlternateToPictureClause())
			});
			// The choice above tries whole-input forms in turn: predefined, simple, single-type
			// compound, multi-type compound, locale compound, and finally alternates. The
			// alternates branch has no attempt because no branch follows it.
			runPictureClauseField = new RunPictureClause();
			// A text-only version of the same ladder. The simple and compound branches are limited
			// to text and no multi-type compound is tried, while the predefined, locale and
			// alternate branches are the shared general parsers.
			textPictureClauseField = choice(new[] {
				op_BarGreaterGreater(attempt(op_DotGreaterGreater(predefinedPictureClause, endOfInput)), new TextPredefinedToPictureClause()),
				op_BarGreaterGreater(attempt(op_DotGreaterGreater(chooseText, endOfInput)), new TextSimpleToPictureClause()),
				op_BarGreaterGreater(attempt(op_DotGreaterGreater(parseCompoundText, endOfInput)), new TextCompoundToPictureClause()),
				op_BarGreaterGreater(attempt(op_DotGreaterGreater(localeSpecificCompoundPictureClause, endOfInput)), new TextLocaleSpecificToPictureClause()),
				op_BarGreaterGreater(op_DotGreaterGreater(alternatePictureClause, endOfInput), new TextAlternateToPictureClause())
			});
			runTextPictureClauseField = new RunTextPictureClause();
			// The same ladder limited to num for the simple and compound branches; predefined,
			// locale and alternate branches stay shared.
			numPictureClauseField = choice(new[] {
				op_BarGreaterGreater(attempt(op_DotGreaterGreater(predefinedPictureClause, endOfInput)), new NumPredefinedToPictureClause()),
				op_BarGreaterGreater(attempt(op_DotGreaterGreater(chooseNum, endOfInput)), new NumSimpleToPictureClause()),
				op_BarGreaterGreater(attempt(op_DotGreaterGreater(parseCompoundNumber, endOfInput)), new NumCompoundToPictureClause()),
				op_BarGreaterGreater(attempt(op_DotGreaterGreater(localeSpecificCompoundPictureClause, endOfInput)), new NumLocaleSpecificToPictureClause()),
				op_BarGreaterGreater(op_DotGreaterGreater(alternatePictureClause, endOfInput), new NumAlternateToPictureClause())
			});
			runNumPictureClauseField = new RunNumPictureClause();
			// The same ladder limited to date for the simple and compound branches.
			datePictureClauseField = choice(new[] {
				op_BarGreaterGreater(attempt(op_DotGreaterGreater(predefinedPictureClause, endOfInput)), new DatePredefinedToPictureClause()),
				op_BarGreaterGreater(attempt(op_DotGreaterGreater(chooseDate, endOfInput)), new DateSimpleToPictureClause()),
				op_BarGreaterGreater(attempt(op_DotGreaterGreater(parseCompoundDate, endOfInput)), new DateCompoundToPictureClause()),
				op_BarGreaterGreater(attempt(op_DotGreaterGreater(localeSpecificCompoundPictureClause, endOfInput)), new DateLocaleSpecificToPictureClause()),
				op_BarGreaterGreater(op_DotGreaterGreater(alternatePictureClause, endOfInput), new DateAlternateToPictureClause())
			});
			runDatePictureClauseField = new RunDatePictureClause();
			// The same ladder limited to time for the simple and compound branches; this is the
			// last parser the constructor builds.
			timePictureClauseField = choice(new[] {
				op_BarGreaterGreater(attempt(op_DotGreaterGreater(predefinedPictureClause, endOfInput)), new TimePredefinedToPictureClause()),
				op_BarGreaterGreater(attempt(op_DotGreaterGreater(chooseTime, endOfInput)), new TimeSimpleToPictureClause()),
				op_BarGreaterGreater(attempt(op_DotGreaterGreater(parseCompoundTime, endOfInput)), new TimeCompoundToPictureClause()),
				op_BarGreaterGreater(attempt(op_DotGreaterGreater(localeSpecificCompoundPictureClause, endOfInput)), new TimeLocaleSpecificToPictureClause()),
				op_BarGreaterGreater(op_DotGreaterGreater(alternatePictureClause, endOfInput), new TimeAlternateToPictureClause())
			});
			runTimePictureClauseField = new RunTimePictureClause();
		}
	}
}
