/*
 * Turns an addendum key string into regular expressions, then uses them to test a page's file name
 * or page label and extract a sort key from it. The constructor either takes the text after a
 * "**=" prefix as a raw regex or converts a semicolon list of wildcards. It then builds a match
 * regex, plus a split regex with one edge wildcard removed, and records which edge that was.
 * MatchToKey tests the chosen field, splits it around the fixed phrase, picks the remaining piece
 * and trims stray punctuation from its far side. Match stores that outcome on the PageSetItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;

namespace Mirilix.Framework.Tabs.PageSet
{
    public class PageSetAddendumKey
    {
        /// <summary>
        /// Records which edge wildcard was stripped: Start when "^.*" was removed, End when ".*$"
        /// was removed, None otherwise. MatchToKey uses it to pick the split piece and the side to
        /// trim.
        /// </summary>
        enum KeyPhrase
        {
            None,
            Start,
            End
        }

        public PageSetAddendumKey(string pAddendumKey)
        {
            keyPhrase = KeyPhrase.None;

            // Captured once here, so a later culture change does not alter how '#' is translated.
            decimalSeparator = System.Windows.Forms.Application.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            addendumString = pAddendumKey;

            string wcText = pAddendumKey;
            
            // The "**=" prefix bypasses wildcard translation, and the remainder is used verbatim
            // as a regex. An invalid remainder makes the Regex constructor throw.
            if (pAddendumKey.StartsWith("**="))
            {
                wcText = pAddendumKey.Substring(3);                
            }
            else
            {
                wcText = WildcardListToRegex(pAddendumKey);
            }

            // An empty result, such as "**=" alone or a list of only semicolons, leaves both
            // regexes null. MatchToKey and Match then return false for every item.
            if (!string.IsNullOrEmpty(wcText))
            {
                matchRegex = new Regex(wcText);
                // ExtractKeyPhrase also sets keyPhrase, so it must run here before any matching.
                // The split regex is null exactly when the match regex is.
                splitRegex = new Regex(ExtractKeyPhrase(wcText));
            }
        }

        /// <summary>
        /// Removes every "^.*" if any is present, otherwise every ".*$", leaving the fixed phrase
        /// to split on. Only one kind is removed: "121;7*" translates to "(^.*121$)|(^7.*$)", which
        /// becomes "(121$)|(^7.*$)" with Start. Text with neither form is returned unchanged and
        /// keyPhrase stays None.
        /// </summary>
        private string ExtractKeyPhrase(string wcText)
        {
            if (wcText.Contains(".*"))
            {
                string wcNewPhrase = wcText;

                if (wcText.Contains("^.*"))
                {
                    wcNewPhrase = wcText.Replace("^.*", "");
                    keyPhrase = KeyPhrase.Start;
                }
                else if (wcText.Contains(".*$"))
                {
                    wcNewPhrase = wcText.Replace(".*$", "");
                    keyPhrase = KeyPhrase.End;
                }

                return wcNewPhrase;
            }
            else
            {
                return wcText;
            }
        }

        // pText is a semicolon-delimited wildcard string
        private string WildcardListToRegex(string pText)
        {           
            // Convert each wildcard pattern into a regular expression pattern
            // eg. 121;123;7*;!*/P??;

            // Split by semi-colon
            string[] wcPatterns = pText.Split(';');
                        
            // Split never returns null, so this branch means there is no semicolon at all. The
            // single pattern is converted without group wrapping.
            if (wcPatterns == null || wcPatterns.Length <= 1)
            {
                // No semi-colons, but could have escaped semi-colons
                return WildcardToRegex(pText);
            }

            // Remove escaped semicolons
            List<string> patterns = new List<string>(wcPatterns);
            int i;

            // A piece ending in a backslash was cut at an escaped semicolon, so it is rejoined
            // with the next piece. The backslash is kept so that WildcardToRegex escapes the ';'.
            // Decrementing i rechecks the merged piece, so "a\;b\;c" collapses into one pattern.
            for (i = 0; i < patterns.Count - 1; i++)            
            {
                if (patterns[i].EndsWith("\\"))
                {
                    // The slash had an escaped semicolon
                    patterns[i] = patterns[i] + ";" + patterns[i + 1];
                    patterns.RemoveAt(i + 1);
                    --i;
                }
            }

            StringBuilder ret = new StringBuilder();

            for (int j = 0; j < patterns.Count; j++)
            {
                string item = patterns[j];

                // Empty pieces, as from a trailing semicolon, are skipped, since WildcardToRegex
                // would turn them into "^.*$" and match everything.
                if (string.IsNullOrEmpty(item))
                    continue;
                                
                if (ret.Length > 0)
                {
                    // Delimiter
                    ret.Append('|');
                }
                // Each pattern becomes an anchored group joined by '|', so the whole regex matches
                // when any one pattern matches the entire field.
                ret.Append('(');
                ret.Append(WildcardToRegex(item));
                ret.Append(')');
            }
                        
            return ret.ToString();
        }

        /// <summary>
        /// Builds a regex anchored at both ends from a single wildcard. '*' becomes ".*", '?' one
        /// or more ASCII letters, and '#' a run of digits, signs and the decimal separator. A
        /// letter becomes one or more of itself in either case, regex metacharacters are escaped,
        /// and other characters are copied.
        /// </summary>
        private string WildcardToRegex(string wcWildcard)
        {
            if (string.IsNullOrEmpty(wcWildcard))
            {
                return "^.*$";
            }
            // A pattern without '*' gets a leading one, so it matches as a suffix: "121" becomes
            // "^.*121$", which ExtractKeyPhrase then marks Start. An escaped "\*" still counts as
            // containing '*'.
            if (!wcWildcard.Contains('*'))
            {
                wcWildcard = "*" + wcWildcard;
            }

            StringBuilder ret = new StringBuilder();
            ret.Append("^");

            bool escaped = false;
            char c;

            foreach (char item in wcWildcard)
            {
                c = item;

                // First handle escape characters
                if (escaped)
                {
                    // The character after a backslash is emitted escaped and never treated as a
                    // wildcard. A trailing lone backslash produces nothing.
                    escaped = false;
                    ret.Append('\\');
                    ret.Append(c);
                    continue;
                }

                switch (c)
                {
                    case '\\':
                        // Escape the next character:
                        escaped = true;
                        break;

                    case '#':
                        // A '.' separator must be escaped inside the character class, while other
                        // separators such as ',' are inserted as they are.
                        if (decimalSeparator == ".")
                        {
                            ret.Append("[0-9\\+\\-\\.]+");
                        }
                        else
                        {
                            ret.Append("[0-9\\+\\-"+ decimalSeparator + "]+");
                        }
                        
                        break;

                    case '*':
                        ret.Append(".*");
                        break;

                    case '?':
                        ret.Append("[A-Za-z]+");
                        break;

                    // Escape any special regex chars
                    case '$':
                    case '(':
                    case ')':
                    case '[':
                    case ']':
                    case '+':
                    case '-':
                    case '.':
                    case '^':
                    case '{':
                    case '}':
                    case '|':
                        ret.Append('\\');
                        ret.Append(c);
                        break;

                    default:
                        // Each letter matches a run of itself, so "P" becomes "[pP]+" and also
                        // matches "pp".
                        if (char.IsLetter(c))
                        {
                            // Single letter wildcard, make case insensitive
                            ret.Append('[');
                            ret.Append(char.ToLower(c));
                            ret.Append(char.ToUpper(c));
                            ret.Append("]+");
                        }
                        else
                        {
                            ret.Append(c);
                        }
                        break;
                }
            }
                        
            ret.Append("$");
            
            return ret.ToString();
        }

        // Matchs and inits search keys
        public bool MatchToKey(PageSetBEXFile.PageSortBy pPageSortBy, PageSetBEXFile.AddendumFieldType pAddendumField, PageSetItem pPageSetItem, out string pKey)
        {
            // Uses the item's document file name and page label as the two candidate fields.
            return MatchToKey(pPageSortBy, pAddendumField, pPageSetItem.DocumentFileName, pPageSetItem.PageLabel, out pKey);
        }

        /// <summary>
        /// Returns whether the field matches and outputs the derived key, which is set even when
        /// the result is false. Example with key "P12": the split regex is "[pP]+12$" and keyPhrase
        /// is Start. Label "A-P12" splits into "A-" and "", so the key is "A-", trimmed to "A".
        /// </summary>
        public bool MatchToKey(PageSetBEXFile.PageSortBy pPageSortBy, PageSetBEXFile.AddendumFieldType pAddendumField, string pFilename, string pPageLabel, out string pKey)
        {            
            pKey = null;

            if (matchRegex == null)
            {
                return false;
            }

            string matchStr;

            // Unknown field types fall through to the page label. File names are compared without
            // directory or extension.
            switch (pAddendumField)
            {
                case PageSetBEXFile.AddendumFieldType.FileName:
                    matchStr = Path.GetFileNameWithoutExtension(pFilename);
                    break;

                default:
                case PageSetBEXFile.AddendumFieldType.PageLabel:
                    matchStr = pPageLabel;
                    break;                
            }

            bool retValue = matchRegex.IsMatch(matchStr);

            // Starts as the whole field and stays so when keyPhrase is None or no split piece
            // qualifies.
            string wcKey = matchStr;
            
            if (retValue)
            {
                string[] keys = splitRegex.Split(matchStr);

                if (keys != null)
                {
                    switch (keyPhrase)
                    {
                        default:
                            break;

                        // If the split leaves both first pieces empty, as for the label "P12"
                        // itself, the match is turned into a failure because nothing remains for a
                        // key.
                        case KeyPhrase.Start:
                            // new key should begin at back end

                            // Split should have returned something non empty in 0 to signify the key was at the back end
                            if (keys.Length > 1 && !string.IsNullOrEmpty(keys[0]))
                            {                               
                                wcKey = keys[0];
                            }
                            else if (retValue && keys.Length > 1 && string.IsNullOrEmpty(keys[0]) && string.IsNullOrEmpty(keys[1]))
                            {
                                // The keyphrase was match, but the keys were empty.
                                retValue = false;
                            }
                            break;

                        // keys[2] exists only when the split gives three or more pieces, which
                        // Regex.Split does when the pattern has capture groups, because it
                        // includes captured text in its output. For "7*" the split regex is "^7",
                        // so "7AB" gives "" and "AB", and the key stays "7AB".
                        case KeyPhrase.End:
                            // New key should begin at front
                            if (keys.Length >= 3 && !string.IsNullOrEmpty(keys[2]))
                            {
                                // effective key is everything after the wildcard
                                wcKey = keys[2];
                            }
                            else if (retValue && keys.Length > 1 && string.IsNullOrEmpty(keys[0]) && string.IsNullOrEmpty(keys[1]))
                            {
                                // The keyphrase was match, but the keys were empty.
                                retValue = false;
                            }
                            break;
                    }
                }
            }

            //Adjust key to exclude lead or tail non-alphanumerics 
            int i = 0;
            
            // Trimming runs whatever retValue is, and only on the side away from the phrase. A key
            // with no key characters at all is left untouched.
            switch(keyPhrase)
            {
                case KeyPhrase.Start:
                    // As keyphrase is at front, the key is at the end. Trim strange suffix chars
                    i = wcKey.Length-1;
                    // Scans back to the last key character; for example, "A-" stops at 'A' and is
                    // cut to "A".
                    for (; i >= 0; i--)
                    {
                        if (IsKeyChar(wcKey[i]))
                        {
                            // Found a good char
                            break;
                        }
                    }                    
                    // i is now at the last valid char
                    if (i >= 0)
                    {
                        wcKey = wcKey.Substring(0, i + 1);
                    }                   
                    break;

                case KeyPhrase.End:
                    // The keyphrase is at the rear, so the key is at the front. Trim strange prefix chars
                    i = 0;
                    // Scans forward to the first key character and drops everything before it, so
                    // "--7AB" becomes "7AB".
                    for (; i < wcKey.Length; i++)
                    {
                        if (IsKeyChar(wcKey[i]))
                        {
                            break;
                        }
                    }
                    if (i < wcKey.Length)
                    {
                        wcKey = wcKey.Substring(i);
                    }
                    break;
            }
            
            pKey = wcKey;

            return retValue;
        }        

        // Matches the item and inits PageSetItem stuff
        public bool Match(PageSetBEXFile.PageSortBy pPageSortBy, PageSetBEXFile.AddendumFieldType pAddendumField, PageSetItem pPageSetItem)
        {
            // Checked here as well so that SetAddendumInfo is not called at all when no regex was
            // built.
            if (matchRegex == null)            
            {
                return false;
            }

            string actualKey;

            bool retValue = MatchToKey(pPageSortBy, pAddendumField, pPageSetItem, out actualKey);

            string origField = actualKey;

            // When sorting by file name then page label and matching on the label, the stored
            // original field is the file name without extension instead of the key.
            if (pPageSortBy == PageSetBEXFile.PageSortBy.FileNamePageLabel && pAddendumField == PageSetBEXFile.AddendumFieldType.PageLabel)
            {
                origField = Path.GetFileNameWithoutExtension(pPageSetItem.DocumentFileName);
            }

            pPageSetItem.SetAddendumInfo(retValue, origField, actualKey);

            return retValue;
        }
            
        /// <summary>
        /// Letters, digits, parentheses, brackets, braces, quotes, backtick and angle brackets
        /// count as key characters. A key like "(A)" therefore keeps its wrapping, while dashes,
        /// spaces and dots are trimmed.
        /// </summary>
        private bool IsKeyChar(char pChar)
        {
            switch (pChar)
            {
                case '[':
                case ']':
                case '(':
                case ')':
                case '{':
                case '}':
                case '`':
                case '"':
                case '\'':
                case '>':
                case '<':
                    return true;
                default:
                    return char.IsLetterOrDigit(pChar);                    
            }            
        }

        
        public string AddendumString
        {
            get { return addendumString; }
        }

        /// <summary>
        /// The key text as passed in, before any translation.
        /// </summary>
        private string addendumString;
        /// <summary>
        /// Tests the whole field; it is null when the translated pattern is empty.
        /// </summary>
        private Regex matchRegex;
        /// <summary>
        /// Holds the fixed phrase with the edge wildcard removed, used to cut the key out of a
        /// matched field.
        /// </summary>
        private Regex splitRegex;
        /// <summary>
        /// Set only by ExtractKeyPhrase during construction.
        /// </summary>
        private KeyPhrase keyPhrase;
        private string decimalSeparator;
    }
}
