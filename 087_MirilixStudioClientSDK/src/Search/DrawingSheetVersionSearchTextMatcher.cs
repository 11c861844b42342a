using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Studio.Client.SDK.Search.Interfaces;
using Mirilix.Studio.Services.FilingCabinet;

namespace Mirilix.Studio.Client.SDK.Search
{
    /// <summary>
    /// Used to test our search engine filters to see if the current text being typed in a search
    /// criteria box would cause the DrawingSheetVersionInfo to be filtered out
    /// </summary>
    public class DrawingSheetVersionSearchTextMatcher:IMatcher<DrawingSheetVersionInfo>
    {
        /// <summary>
        /// Stores a copy of the parsed searchphrase - the 'words' we want to key on
        /// </summary>
        private readonly List<string> _searchTerms;
        /// <summary>
        /// The same parser splits both the search phrase and each item's fields, so both sides are
        /// tokenized alike.
        /// </summary>
        private readonly SearchTextParser _parser;

        /// <summary>
        /// ctor. Takes in the search phrase in order to make comparisons against it. This class breaks
        /// down the search phrase into words and parses out all undesired characters like commas.
        /// </summary>
        /// <param name="searchPhrase">the text in the search box</param>
        /// <param name="parser">actual parser - can be overriden to have different behavior for parsing</param>
        /// <exception cref="ArgumentException"></exception>
        public DrawingSheetVersionSearchTextMatcher(string searchPhrase, SearchTextParser parser)
        {
            if (searchPhrase == null) throw new ArgumentException(nameof(searchPhrase));
            // Either null argument throws ArgumentException; for the parser the message is
            // "_parser".
            if (parser == null) throw new ArgumentException(nameof(_parser));

            _parser = parser;

            // The phrase is parsed once here; an empty phrase gives no terms, so every item
            // matches.
            _searchTerms = _parser.GenerateWords(searchPhrase);
        }

        /// <summary>
        /// Determines if there would be any matches in a full text search of the DrawingSheetVersion
        /// against the inputted search phrase.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool IsMatch(DrawingSheetVersionInfo item)
        {
            // Title and drawing number are pooled, so one term can match in either field.
            List<string> words = _parser.GenerateWords(item.Title);
            words.AddRange(_parser.GenerateWords(item.DrawingNumber));

            // Each term must be a case-insensitive prefix of at least one word: e.g. "arch 101"
            // matches title "Architectural Plan" with number "A-101" only if the parser splits out
            // "101".
            foreach (var term in _searchTerms)
            {
                //terms are logically ANDed. Every term must be a match or we skip it.
                if (words.All(x => !x.StartsWith(term, StringComparison.OrdinalIgnoreCase)))
                    return false;
            }
            return true;
        }
    }
}
