/*
 * Turns a user-entered addendum key into two regular expressions, then uses them to test page-set
 * items and pull a key string out of them. A key that starts with "**=" is taken as a raw regular
 * expression. Any other key is split by ParseAddendumKey on unescaped semicolons, and
 * WildcardToPattern turns each part into an anchored pattern, with the parts joined as
 * alternatives. RemoveWildcardAnchor builds the split pattern and records in _keyPhrase whether a
 * leading or a trailing wildcard anchor was removed. MatchToKey picks the text to test from the
 * sort mode, matches it and trims what is left into a key; Match calls it and passes the result to
 * the item.
 */
using System.Text;
using System;

namespace Mirilix.Framework.Tabs.PageSet
{
    public class PageSetAddendumKey
    {
        // Fields
        private string _addendumString;
        /// <summary>
        /// Read from the current culture so that '#' wildcards accept that culture's decimal
        /// separator.
        /// </summary>
        private string _decimalSeparator;
        /// <summary>
        /// The full anchored pattern. It stays null when the key produces an empty pattern, and
        /// then every match attempt returns false.
        /// </summary>
        private System.Text.RegularExpressions.Regex _matchRegex;
        /// <summary>
        /// The same pattern with "^.*" or ".*$" removed, used to split the input around the matched
        /// phrase.
        /// </summary>
        private System.Text.RegularExpressions.Regex _splitRegex;
        private KeyPhrase _keyPhrase;

        // Methods
        public PageSetAddendumKey(string pAddendumKey)
        {
            // Stays None unless RemoveWildcardAnchor removes an anchor from the split pattern.
            _keyPhrase = KeyPhrase.None;
            this._addendumString = pAddendumKey;
            // Has to be set before ParseAddendumKey, because WildcardToPattern reads it for '#'.
            // pAddendumKey must not be null, since StartsWith is called on it.
            _decimalSeparator = System.Windows.Forms.Application.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            string str = pAddendumKey;
            // A "**=" prefix means the rest is used unchanged as a regular expression, with no
            // wildcard translation.
            if (pAddendumKey.StartsWith("**="))
            {
                str = pAddendumKey.Substring(3);
            }
            else
            {
                str = ParseAddendumKey(pAddendumKey);
            }
            // An empty pattern, such as "**=" alone or a key made only of semicolons, leaves both
            // regexes null. An empty key instead becomes "^.*$" and matches everything.
            if (!string.IsNullOrEmpty(str))
            {
                this._matchRegex = new System.Text.RegularExpressions.Regex(str);
                // This call also sets _keyPhrase, which MatchToKey uses to decide which split
                // piece becomes the key.
                this._splitRegex = new System.Text.RegularExpressions.Regex(RemoveWildcardAnchor(str));
            }
        }

        /// <summary>
        /// Returns the input unchanged unless it contains ".*". If "^.*" is present, every
        /// occurrence is removed and the result is Start; only otherwise is ".*$" removed, giving
        /// End. For example, "^.*[aA]+$" becomes "[aA]+$" with Start.
        /// </summary>
        private string RemoveWildcardAnchor(string a)
        {
            if (a.Contains(".*"))
            {
                string str = a;
                if (a.Contains("^.*"))
                {
                    str = a.Replace("^.*", "");
                    _keyPhrase = KeyPhrase.Start;
                }
                else if (a.Contains(".*$"))
                {
                    str = a.Replace(".*$", "");
                    _keyPhrase = KeyPhrase.End;
                }
                return str;
            }
            return a;
        }

        private string ParseAddendumKey(string a)
        {
            string[] strArray = a.Split(new char[] { ';' });
            // Split never returns null. A key with no ';' gives one element and goes straight
            // through WildcardToPattern.
            if ((strArray == null) || (strArray.Length <= 1))
            {
                return WildcardToPattern(a);
            }
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>(strArray);
            // A part ending in a backslash marks an escaped semicolon. It is joined to the next
            // part with the ';' restored, and i is stepped back so that the merged part is checked
            // again. For example, "a\;b;c" gives "a\;b" and "c".
            for (int i = 0; i < (list.Count - 1); i++)
            {
                if (list[i].EndsWith(@"\"))
                {
                    list[i] = list[i] + ";" + list[i + 1];
                    list.RemoveAt(i + 1);
                    i--;
                }
            }
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            // Empty parts are skipped. Each other part becomes its own anchored group, and the
            // groups are joined by '|'. For example, "x;y" gives "(^.*[xX]+$)|(^.*[yY]+$)".
            for (int j = 0; j < list.Count; j++)
            {
                string str = list[j];
                if (!string.IsNullOrEmpty(str))
                {
                    if (builder.Length > 0)
                    {
                        builder.Append('|');
                    }
                    builder.Append('(');
                    builder.Append(WildcardToPattern(str));
                    builder.Append(')');
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Maps the wildcards: '*' to any run, '?' to one or more ASCII letters, '#' to a run of
        /// digits, signs and decimal separators, and letters to case-insensitive runs. Regex
        /// metacharacters are escaped, and '\' escapes the character after it.
        /// </summary>
        private string WildcardToPattern(string a)
        {
            if (string.IsNullOrEmpty(a))
            {
                return "^.*$";
            }
            // With no explicit '*', one is added at the front, so the text only has to match at
            // the end of the input. For example, "abc" becomes "^.*[aA]+[bB]+[cC]+$".
            if (!System.Linq.Enumerable.Contains(a, '*'))
            {
                a = "*" + a;
            }
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.Append("^");
            bool flag = false;
            foreach (char ch in a)
            {
                if (flag)
                {
                    flag = false;
                    builder.Append('\\');
                    builder.Append(ch);
                }
                else
                {
                    switch (ch)
                    {
                        case '?':
                            builder.Append("[A-Za-z]+");
                            break;

                        case '*':
                            builder.Append(".*");
                            break;

                        case '#':
                            // A '.' separator is written escaped; any other separator string is
                            // inserted into the class as it is.
                            if (_decimalSeparator == ".")
                            {
                                builder.Append("[0-9\\+\\-\\.]+");
                            }
                            else
                            {
                                builder.Append("[0-9\\+\\-" + _decimalSeparator + "]+");
                            }
                            break;

                        case '$':
                        case '(':
                        case ')':
                        case '+':
                        case '-':
                        case '.':
                        case '[':
                        case ']':
                        case '^':
                        case '{':
                        case '}':
                        case '|':
                            builder.Append('\\');
                            builder.Append(ch);
                            break;

                        case '"':
                            builder.Append('"');
                            break;

                        // The next character is written with a backslash in front of it, whatever
                        // that character is.
                        case '\\':
                            flag = true;
                            break;

                        default:
                            // Each letter becomes a class of both its cases with '+', so "a" turns
                            // into "[aA]+" and also matches "AA".
                            if (char.IsLetter(ch))
                            {
                                builder.Append('[');
                                builder.Append(char.ToLower(ch));
                                builder.Append(char.ToUpper(ch));
                                builder.Append("]+");
                            }
                            else
                            {
                                builder.Append(ch);
                            }
                            break;
                    }
                }
            }
            builder.Append("$");
            return builder.ToString();
        }

        /// <summary>
        /// The text tested is the page label for PageLabelOnly and for unknown modes, and the file
        /// name without extension for FileNamePageIndex. For FileNamePageLabel it is the file name,
        /// unless pAddendumField is PageLabel. With no regex the method returns false and pKey is
        /// null; otherwise pKey gets the trimmed text even when the match fails.
        /// </summary>
        public bool MatchToKey(PageSetBEXFile.PageSortBy pPageSortBy, PageSetBEXFile.AddendumFieldType pAddendumField, PageSetItem pPageSetItem, out string pKey)
        {
            pKey = null;
            if (_matchRegex == null)
            {
                return false;
            }
            string input;
            switch (pPageSortBy)
            {
                case PageSetBEXFile.PageSortBy.PageLabelOnly:
                    input = pPageSetItem.PageLabel;
                    break;

                case PageSetBEXFile.PageSortBy.FileNamePageLabel:
                    switch (pAddendumField)
                    {
                        case PageSetBEXFile.AddendumFieldType.FileName:
                            input = System.IO.Path.GetFileNameWithoutExtension(pPageSetItem.DocumentFileName);
                            break;

                        case PageSetBEXFile.AddendumFieldType.PageLabel:
                            input = pPageSetItem.PageLabel;
                            break;

                        default:
                            input = System.IO.Path.GetFileNameWithoutExtension(pPageSetItem.DocumentFileName);
                            break;
                    }
                    break;

                case PageSetBEXFile.PageSortBy.FileNamePageIndex:
                    input = System.IO.Path.GetFileNameWithoutExtension(pPageSetItem.DocumentFileName);
                    break;

                default:
                    input = pPageSetItem.PageLabel;
                    break;
            }
            bool flag = this._matchRegex.IsMatch(input);
            string str2 = input;
            if (flag)
            {
                // Regex.Split adds captured group text to its result. For that reason End reads
                // element 2 only when at least three pieces come back, while Start reads element
                // 0, which is the text before the phrase.
                string[] strArray = this._splitRegex.Split(input);
                if (strArray != null)
                {
                    switch (_keyPhrase)
                    {
                        case KeyPhrase.Start:
                            if ((strArray.Length > 1) && !string.IsNullOrEmpty(strArray[0]))
                            {
                                str2 = strArray[0];
                            }
                            else if (flag && ((strArray.Length > 1) && (string.IsNullOrEmpty(strArray[0]) && string.IsNullOrEmpty(strArray[1]))))
                            {
                                flag = false;
                            }
                            break;

                        case KeyPhrase.End:
                            if ((strArray.Length >= 3) && !string.IsNullOrEmpty(strArray[2]))
                            {
                                str2 = strArray[2];
                            }
                            else if (flag && ((strArray.Length > 1) && (string.IsNullOrEmpty(strArray[0]) && string.IsNullOrEmpty(strArray[1]))))
                            {
                                flag = false;
                            }
                            break;
                    }
                }
            }
            int index = 0;
            switch (_keyPhrase)
            {
                // Drops trailing characters that are not key characters. For example, key "abc" on
                // "x-abc" splits into "x-" and "", and "x-" is trimmed to "x". If no key character
                // is found, the text stays whole.
                case KeyPhrase.Start:
                    index = str2.Length - 1;
                    while (index >= 0)
                    {
                        if (IsKeyCharacter(str2[index]))
                        {
                            break;
                        }
                        index--;
                    }
                    if (index >= 0)
                    {
                        str2 = str2.Substring(0, index + 1);
                    }
                    break;

                // Drops leading characters that are not key characters, so "--12" becomes "12". If
                // none qualifies, the text stays whole.
                case KeyPhrase.End:
                    index = 0;
                    while (index < str2.Length)
                    {
                        if (IsKeyCharacter(str2[index]))
                        {
                            break;
                        }
                        index++;
                    }
                    if (index < str2.Length)
                    {
                        str2 = str2.Substring(index);
                    }
                    break;
            }
            pKey = str2;
            return flag;
        }

        /// <summary>
        /// With no regex it returns false without touching the item. Otherwise it passes
        /// pPageSetItem the flag, an original value and the key. The original value equals the key,
        /// except for FileNamePageLabel with the PageLabel field, where it is the file name without
        /// extension.
        /// </summary>
        public bool Match(PageSetBEXFile.PageSortBy pPageSortBy, PageSetBEXFile.AddendumFieldType pAddendumField, PageSetItem pPageSetItem)
        {
            if (_matchRegex == null)
            {
                return false;
            }
            string str;
            bool flag = MatchToKey(pPageSortBy, pAddendumField, pPageSetItem, out str);
            string pOriginalValue = str;
            if ((pPageSortBy == PageSetBEXFile.PageSortBy.FileNamePageLabel) && (pAddendumField == PageSetBEXFile.AddendumFieldType.PageLabel))
            {
                pOriginalValue = System.IO.Path.GetFileNameWithoutExtension(pPageSetItem.DocumentFileName);
            }
            pPageSetItem.ᐁ(flag, pOriginalValue, str);
            return flag;
        }

        /// <summary>
        /// Letters and digits count as key characters, as do the double quote, apostrophe,
        /// backtick, and parentheses, angle, square and curly brackets. All other characters are
        /// trimmed. The two switches split the range at '&gt;', and both fall back to
        /// char.IsLetterOrDigit.
        /// </summary>
        private bool IsKeyCharacter(char a)
        {
            char ch = a;
            if (ch <= '>')
            {
                switch (ch)
                {
                    case '"':
                    case '\'':
                    case '(':
                    case ')':
                    case '<':
                    case '>':
                        return true;
                }
                return char.IsLetterOrDigit(a);
            }
            switch (ch)
            {
                case '[':
                case ']':
                case '`':
                case '{':
                case '}':
                    return true;
            }
            return char.IsLetterOrDigit(a);
        }

        // Properties
        public string AddendumString
        {
            // The key exactly as passed in, including any "**=" prefix.
            get
            {
                return this._addendumString;
            }
        }

        // Nested Types
        private enum KeyPhrase
        {
            /// <summary>
            /// With None, MatchToKey neither splits nor trims, so the key is the whole tested text.
            /// </summary>
            None = 0,
            Start = 1,
            End = 2
        }
    }
}
