/*
 * Splits each input line into colored runs, marking e-mail-like substrings by whether
 * EmailAddressAttribute accepts them and leaving the text between them default-colored. When the
 * args are EmailStylerEventArgs, it also records valid addresses and counts invalid ones; any
 * other args, or null, are ignored.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.ComponentModel.DataAnnotations;
using System;

namespace Mirilix.Revu.ViewModel.Core.Input
{
    public class TextEmailStyler : TextStylerBase
    {
        /// <summary>
        /// A loose candidate pattern; IgnoreCase lets it match uppercase too, and a lone "@" or
        /// "a@b@c" also match as single candidates for the attribute to judge.
        /// </summary>
        private const string EMAIL_CANDIDATE_REGEX = @"([0-9a-z'_.+%-]*@[0-9a-z_.+%@-]*)";
        private readonly Regex _emailCandidate;
        private readonly EmailAddressAttribute _emailAttribute;
        private readonly TextColorEnum _validColor;
        private readonly TextColorEnum _invalidColor;

        public TextEmailStyler(TextColorEnum pValidColor = TextColorEnum.Blue, TextColorEnum pInvalidColor = TextColorEnum.Red)
        {
            this._validColor = pValidColor;
            this._invalidColor = pInvalidColor;
            // Each match attempt is bounded by the timeout; if it is exceeded,
            // RegexMatchTimeoutException propagates out of StyleTextExecute.
            this._emailCandidate= new Regex(
                 EMAIL_CANDIDATE_REGEX, 
                 RegexOptions.IgnoreCase, 
                 TimeSpan.FromSeconds(5)); // give up after 5 seconds
            this._emailAttribute = new EmailAddressAttribute();
        }

        public override List<List<StyledTextRun>> StyleTextExecute(List<string> pInput, System.EventArgs pArgs)
        {
            // We cast the event args to the expected e-mail styler event args type.
            EmailStylerEventArgs eventArgs = pArgs as EmailStylerEventArgs; 
            List<List<StyledTextRun>> styledLines = new List<List<StyledTextRun>>();
            foreach (string line in pInput)
            {
                MatchCollection matches = _emailCandidate.Matches(line);
                List<StyledTextRun> styledRuns = new List<StyledTextRun>();
                // End of the previous match; matches come left to right without overlap, so the
                // gap from here to the next match is plain text, skipped when empty.
                int lastIndexEnd = 0;
                foreach (Match match in matches)
                {
                    if (lastIndexEnd != match.Index)
                    {
                        styledRuns.Add(new StyledTextRun(line.Substring(lastIndexEnd, match.Index - lastIndexEnd)));
                    }
                    bool isValid = _emailAttribute.IsValid(match.Value);
                    TextColorEnum color = isValid ? this._validColor : this._invalidColor;
                    styledRuns.Add(new StyledTextRun(match.Value, color));
                    // Results accumulate across lines and across calls that reuse the same args
                    // object.
                    if (eventArgs != null)
                    {
                        if (isValid)
                        {
                            eventArgs.ValidEmails.Add(match.Value);
                        }
                        else
                        {
                            eventArgs.InvalidCount++;
                        }
                    }
                    lastIndexEnd = match.Index + match.Length;
                }
                if (lastIndexEnd < line.Length)
                {
                    // If there's text after the last match, add it as a separate sstyle run
                    styledRuns.Add(new StyledTextRun(line.Substring(lastIndexEnd, line.Length - lastIndexEnd)));
                }
                // Only an empty line reaches this with no runs, so every line yields at least one
                // run.
                if (!styledRuns.Any())
                {
                    // If the line is empty or doesn't have any sstyled runs
                    styledRuns.Add(new StyledTextRun(string.Empty));
                }
                styledLines.Add(styledRuns);
            }
            return styledLines;
        }
    }
}
