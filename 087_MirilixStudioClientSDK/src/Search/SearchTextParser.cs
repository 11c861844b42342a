/*
 * Splits search text into words, keeping each double-quoted phrase together as one word.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Mirilix.Studio.Client.SDK.Search
{
    public class SearchTextParser
    {
        private readonly Regex _regex;

        public SearchTextParser()
        {
            // \G makes each match start where the last one ended; an unclosed quote takes the rest
            // of the text, so a "b c gives a and b c.
            _regex = new Regex("\\G(?:\"(?<1>[^\"]*)\"?|(?<1>[^ \"]+)|[ ]+)");
        }

        public List<string> GenerateWords(string text)
        {
            var matches = _regex.Matches(text);
            return matches.Cast<Match>().SelectMany( match =>  match.Groups[1].Captures.Cast<Capture>(), (match, capture) => capture.Value ).ToList();
        }
    }
}
