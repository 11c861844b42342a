/*
 * Holds the lookup tables and FParsec parsers for picture clauses as static read-only fields of
 * one shared class. Each parser is typed as a function from a CharStream<Unit> to a Reply of its
 * result. The result types form a ladder: token tables and token-list parsers for each category
 * feed simple clause parsers, which feed compound parts, compound clauses, locale-specific
 * clauses, alternate clauses and finally pictureClause. Converter functions turn a commonToken
 * into a text, number, date or time token, so one token type can serve every category. The fields
 * are readonly, so they are fixed once the type is initialized and all callers share the same
 * instances; initCounter is the one field that stays writable.
 */
using System;
using System.Diagnostics;
using FParsec;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace e.f.Core.XFA.PictureClause
{
    internal static partial class Parser
    {
        /// <summary>
        /// Ordered, immutable F# list pairing a string with the commonToken it maps to. Its values
        /// have the commonToken type that toTextToken, toNumToken1 to toNumToken3, toDateToken and
        /// toTimeToken accept.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpList<Tuple<string, Mirilix.Core.XFA.PictureClause.AST.commonToken>> commonTokens;

        /// <summary>
        /// The same string-to-token pairing as commonTokens, but holding dateToken values, the
        /// element type that dateTokensParser1 and dateTokensParser2 return in their lists.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpList<Tuple<string, Mirilix.Core.XFA.PictureClause.AST.dateToken>> dateTokens;

        /// <summary>
        /// String-to-timeToken table; timeToken is also the element type of the lists built by
        /// timeTokensParser1 and timeTokensParser2.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpList<Tuple<string, Mirilix.Core.XFA.PictureClause.AST.timeToken>> timeTokens;

        /// <summary>
        /// String-to-numToken table; numToken is the element type returned by all six
        /// numTokensParser fields.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpList<Tuple<string, Mirilix.Core.XFA.PictureClause.AST.numToken>> numTokens;

        /// <summary>
        /// String-to-textToken table, matching the element type of textTokensParser1 and
        /// textTokensParser2.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpList<Tuple<string, Mirilix.Core.XFA.PictureClause.AST.textToken>> textTokens;

        /// <summary>
        /// A plain string list with no token attached, unlike the tuple tables above. As an
        /// immutable F# list, it cannot be changed in place after the type is initialized.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpList<string> keywordList1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpList<string> keywordList2;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpList<string> keywordList3;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpList<string> keywordList4;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpList<string> keywordList5;

        /// <summary>
        /// Yields a single commonToken rather than a list. As with every FParsec parser here, the
        /// outcome is reported through the Reply's Status, and its Result should only be read when
        /// Status is Ok.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.commonToken>> commonTokenParser;

        /// <summary>
        /// First of a numbered set of parsers that all produce simplePictureClause. Because they
        /// share this exact function type, any of them fits the parser slot of a categoryParsers
        /// entry.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.simplePictureClause>> simpleClauseParser1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.simplePictureClause>> simpleClauseParser2;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.simplePictureClause>> simpleClauseParser3;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.simplePictureClause>> simpleClauseParser4;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.simplePictureClause>> simpleClauseParser5;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.simplePictureClause>> simpleClauseParser6;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.simplePictureClause>> simpleClauseParser7;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.simplePictureClause>> simpleClauseParser8;

        /// <summary>
        /// Pairs a string with a ready-made predefinedPictureClause value, the same result type
        /// that predefinedClauseParser returns.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpList<Tuple<string, Mirilix.Core.XFA.PictureClause.AST.predefinedPictureClause>> predefinedClauses;

        /// <summary>
        /// Produces a predefinedPictureClause, a separate branch of the AST from the
        /// simplePictureClause parsers.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.predefinedPictureClause>> predefinedClauseParser;

        /// <summary>
        /// Holds bare names, while categoryParsers pairs each name with a simplePictureClause
        /// parser, so a name can be matched to the parser stored beside it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpList<string> categoryNames;

        /// <summary>
        /// A list of tuples, so lookups walk it in order; when strings repeat, the first match
        /// found by such a walk wins.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpList<Tuple<string, FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.simplePictureClause>>>> categoryParsers;

        /// <summary>
        /// Returns the whole run of text tokens as one F# list in a single Reply, not one token per
        /// call.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<FSharpList<Mirilix.Core.XFA.PictureClause.AST.textToken>>> textTokensParser1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<FSharpList<Mirilix.Core.XFA.PictureClause.AST.textToken>>> textTokensParser2;

        /// <summary>
        /// A plain function, not a parser: it maps a commonToken to a textToken, so a parser whose
        /// result is a commonToken can be mapped into the textToken type and joined with other text
        /// tokens.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<Mirilix.Core.XFA.PictureClause.AST.commonToken, Mirilix.Core.XFA.PictureClause.AST.textToken> toTextToken;

        /// <summary>
        /// The text-category parser of simplePictureClause. It sits one level above the text
        /// token-list parsers in the type ladder.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.simplePictureClause>> textClauseParser;

        /// <summary>
        /// Produces a list of numToken values. Its companion numTokensParser2 has the same type, so
        /// the two can be swapped or combined without any conversion.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<FSharpList<Mirilix.Core.XFA.PictureClause.AST.numToken>>> numTokensParser1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<FSharpList<Mirilix.Core.XFA.PictureClause.AST.numToken>>> numTokensParser2;

        /// <summary>
        /// One of three separate commonToken-to-numToken converters. Each is declared beside its
        /// own pair of numToken list parsers and numeric clause parser, and a change to one does
        /// not touch the others.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<Mirilix.Core.XFA.PictureClause.AST.commonToken, Mirilix.Core.XFA.PictureClause.AST.numToken> toNumToken1;

        /// <summary>
        /// Numeric-category simplePictureClause parser, grouped with numTokensParser1,
        /// numTokensParser2 and toNumToken1.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.simplePictureClause>> numClauseParser1;

        /// <summary>
        /// Yields the full list of dateToken values parsed in one run, ready to become the body of
        /// a date clause.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<FSharpList<Mirilix.Core.XFA.PictureClause.AST.dateToken>>> dateTokensParser1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<FSharpList<Mirilix.Core.XFA.PictureClause.AST.dateToken>>> dateTokensParser2;

        /// <summary>
        /// Maps a commonToken to a dateToken, so that tokens shared across categories can appear
        /// inside date lists.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<Mirilix.Core.XFA.PictureClause.AST.commonToken, Mirilix.Core.XFA.PictureClause.AST.dateToken> toDateToken;

        /// <summary>
        /// Date-category simplePictureClause parser, the level above dateTokensParser1 and
        /// dateTokensParser2.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.simplePictureClause>> dateClauseParser;

        /// <summary>
        /// Yields a list of timeToken values in one Reply; an empty list is a valid value of this
        /// result type.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<FSharpList<Mirilix.Core.XFA.PictureClause.AST.timeToken>>> timeTokensParser1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<FSharpList<Mirilix.Core.XFA.PictureClause.AST.timeToken>>> timeTokensParser2;

        /// <summary>
        /// Maps a commonToken to a timeToken, the time counterpart of toDateToken and toTextToken.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<Mirilix.Core.XFA.PictureClause.AST.commonToken, Mirilix.Core.XFA.PictureClause.AST.timeToken> toTimeToken;

        /// <summary>
        /// Time-category simplePictureClause parser, grouped with the time token-list parsers and
        /// toTimeToken.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.simplePictureClause>> timeClauseParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<FSharpList<Mirilix.Core.XFA.PictureClause.AST.numToken>>> numTokensParser3;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<FSharpList<Mirilix.Core.XFA.PictureClause.AST.numToken>>> numTokensParser4;

        /// <summary>
        /// The second numeric converter group: it pairs with numTokensParser3, numTokensParser4 and
        /// numClauseParser2.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<Mirilix.Core.XFA.PictureClause.AST.commonToken, Mirilix.Core.XFA.PictureClause.AST.numToken> toNumToken2;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.simplePictureClause>> numClauseParser2;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<FSharpList<Mirilix.Core.XFA.PictureClause.AST.numToken>>> numTokensParser5;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<FSharpList<Mirilix.Core.XFA.PictureClause.AST.numToken>>> numTokensParser6;

        /// <summary>
        /// The third numeric converter group: it pairs with numTokensParser5, numTokensParser6 and
        /// numClauseParser3.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<Mirilix.Core.XFA.PictureClause.AST.commonToken, Mirilix.Core.XFA.PictureClause.AST.numToken> toNumToken3;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.simplePictureClause>> numClauseParser3;

        /// <summary>
        /// Further simplePictureClause parsers. They have the same type as simpleClauseParser1 to
        /// 8, so they can be used wherever those are.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.simplePictureClause>> simpleClauseParser9;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.simplePictureClause>> simpleClauseParser10;

        /// <summary>
        /// Yields one simpleCompoundPictureClausePart, the unit from which the compound clause
        /// parsers build whole simpleCompoundPictureClause values.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.simpleCompoundPictureClausePart>> compoundPartParser1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.simpleCompoundPictureClausePart>> compoundPartParser2;

        /// <summary>
        /// Returns an F# list of simpleCompoundPictureClause values, while compoundClauseParser1
        /// returns a single one.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<FSharpList<Mirilix.Core.XFA.PictureClause.AST.simpleCompoundPictureClause>>> compoundClausesParser1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.simpleCompoundPictureClause>> compoundClauseParser1;

        /// <summary>
        /// Produces a localeSpecificPictureClause, a separate AST node type from the simple and
        /// compound clauses.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.localeSpecificPictureClause>> localeClauseParser1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.localeSpecificPictureClause>> localeClauseParser2;

        /// <summary>
        /// Returns only the char it matched, not an AST node, so what it reads carries no structure
        /// beyond that character.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<char>> separatorParser;

        /// <summary>
        /// Builds a list of simpleLocaleSpecificCompoundPictureClause values, while
        /// localeCompoundClauseParser yields one item of that type.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<FSharpList<Mirilix.Core.XFA.PictureClause.AST.simpleLocaleSpecificCompoundPictureClause>>> localeCompoundClausesParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.simpleLocaleSpecificCompoundPictureClause>> localeCompoundClauseParser;

        /// <summary>
        /// Another group of simplePictureClause parsers, declared among the locale and compound
        /// parsers rather than with the first ten.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.simplePictureClause>> simpleClauseParser11;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.simplePictureClause>> simpleClauseParser12;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.simplePictureClause>> simpleClauseParser13;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.simplePictureClause>> simpleClauseParser14;

        /// <summary>
        /// A second list-level compound clause parser with the same result type as
        /// compoundClausesParser1.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<FSharpList<Mirilix.Core.XFA.PictureClause.AST.simpleCompoundPictureClause>>> compoundClausesParser2;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.simpleCompoundPictureClause>> compoundClauseParser2;

        /// <summary>
        /// Collects simpleAlternatePictureClause values into an F# list; alternateClauseParser
        /// yields a single one.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<FSharpList<Mirilix.Core.XFA.PictureClause.AST.simpleAlternatePictureClause>>> alternateClausesParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.simpleAlternatePictureClause>> alternateClauseParser;

        /// <summary>
        /// Top of the type ladder: this and the other pictureClause parsers, numbered up to 10, all
        /// produce pictureClause, the broadest result type in the class.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.pictureClause>> pictureClauseParser1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.pictureClause>> pictureClauseParser2;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.pictureClause>> pictureClauseParser3;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.pictureClause>> pictureClauseParser4;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.pictureClause>> pictureClauseParser5;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.pictureClause>> pictureClauseParser6;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.pictureClause>> pictureClauseParser7;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.pictureClause>> pictureClauseParser8;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.pictureClause>> pictureClauseParser9;

        /// <summary>
        /// The last pictureClause parser. Like the others, it is readonly and shared by every
        /// caller once the type is initialized.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<Mirilix.Core.XFA.PictureClause.AST.pictureClause>> pictureClauseParser10;

        /// <summary>
        /// The only field here that is not readonly, so its value can change after type
        /// initialization, and all threads share this single static value.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int initCounter;
    }
}
