/*
 * Turns an XFA picture clause into a regular expression, and hands validation, formatting and
 * parsing to PictureClauseParser. Translate2RegexPattern first checks a preset-name table, then
 * three preset regexes, then a category guess made from the clause's characters. It passes the
 * selected text to a number, time or date translator, which maps each character through lookup
 * tables between ^ and $ anchors. PictureClauseFormatter plugs OutputFormat into .NET composite
 * formatting.
 */
using Mirilix.XFA.PictureClause;
using Demeanor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Mirilix.XFA.Localization
{
    /// <summary>
    /// Encapsulation of Picture Clause & Picture Process Flow : XFA 2.8 Page 737
    /// </summary>
    class PictureClause
    {
        #region Constant
        /// <summary>
        /// Translate2RegexPattern tries these patterns in the order number, time, date. On a hit,
        /// the named group GROUP_PRESET_NAME supplies the inner clause that goes to the matching
        /// translator.
        /// </summary>
        private readonly Regex PATTERN_PRESET_DATE = new Regex(StringEncryptor.Decrypt("ᓇᒑᓍᓊᓝᓎᓅᓤᒑᒨᒥᒬᓕᓊᓞᓜᓎᒧᒗᒔᒒᓅᓦᒒᒍ"));
        private readonly Regex PATTERN_PRESET_TIME = new Regex(StringEncryptor.Decrypt("ᓇᒑᓝᓎᓡᓝᓅᓤᒑᒨᒥᒬᓕᓊᓞᓜᓎᒧᒗᒔᒒᓅᓦᒒᒍ"));
        private readonly Regex PATTERN_PRESET_NUM = new Regex(StringEncryptor.Decrypt("ᓇᒑᓗᓞᓖᓅᓤᒑᒨᒥᒬᓕᓊᓞᓜᓎᒧᒗᒔᒒᓅᓦᒒᒍ"));
        private readonly string GROUP_PRESET_NAME = StringEncryptor.Decrypt("ᒬᓕᓊᓞᓜᓎ");

        /// <summary>
        /// Maps preset clause names straight to a finished pattern. An entry with an empty value
        /// makes Translate2RegexPattern throw NotImplementedException instead of returning a blank
        /// pattern.
        /// </summary>
        private Dictionary<string, String> PRESET_PICTURE_CLAUSES = new Dictionary<string, string>
        {
            {StringEncryptor.Decrypt("ᓍᓊᓝᓊᒗᓜᓑᓘᓛᓝᓤᓦ"), ""},
            {StringEncryptor.Decrypt("ᓍᓊᓝᓊᒗᓖᓎᓍᓒᓞᓖᓤᓦ"), ""},
            {StringEncryptor.Decrypt("ᓍᓊᓝᓊᒗᓕᓘᓗᓐᓤᓦ"), ""},
            {StringEncryptor.Decrypt("ᓍᓊᓝᓊᒗᓏᓞᓕᓕᓤᓦ"), ""},
            {StringEncryptor.Decrypt("ᓍᓊᓝᓊᒗᓍᓎᓏᓊᓞᓕᓝᓤᓦ"), ""},
            {StringEncryptor.Decrypt("ᓝᓒᓖᓎᒗᓜᓑᓘᓛᓝᓤᓦ"), ""},
            {StringEncryptor.Decrypt("ᓝᓒᓖᓎᒗᓖᓎᓍᓒᓞᓖᓤᓦ"), ""},
            {StringEncryptor.Decrypt("ᓝᓒᓖᓎᒗᓕᓘᓗᓐᓤᓦ"), ""},
            {StringEncryptor.Decrypt("ᓝᓒᓖᓎᒗᓏᓞᓕᓕᓤᓦ"), ""},
            {StringEncryptor.Decrypt("ᓝᓒᓖᓎᒗᓍᓎᓏᓊᓞᓕᓝᓤᓦ"), ""},
            {StringEncryptor.Decrypt("ᓍᓊᓝᓎᓝᓒᓖᓎᒗᓜᓑᓘᓛᓝᓤᓦ"), ""},
            {StringEncryptor.Decrypt("ᓍᓊᓝᓎᓝᓒᓖᓎᒗᓖᓎᓍᓒᓞᓖᓤᓦ"), ""},
            {StringEncryptor.Decrypt("ᓍᓊᓝᓎᓝᓒᓖᓎᒗᓕᓘᓗᓐᓤᓦ"), ""},
            {StringEncryptor.Decrypt("ᓍᓊᓝᓎᓝᓒᓖᓎᒗᓏᓞᓕᓕᓤᓦ"), ""},
            {StringEncryptor.Decrypt("ᓍᓊᓝᓎᓝᓒᓖᓎᒗᓍᓎᓏᓊᓞᓕᓝᓤᓦ"), ""},
            {StringEncryptor.Decrypt("ᓗᓞᓖᒗᓒᓗᓝᓎᓐᓎᓛᓤᓦ"), StringEncryptor.Decrypt("ᓇᓅᓍᒓᒍ")},
            {StringEncryptor.Decrypt("ᓗᓞᓖᒗᓍᓎᓌᓒᓖᓊᓕᓤᓦ"), StringEncryptor.Decrypt("ᓇᓄᒔᒖᓆᒨᒑᒨᒣᓅᓍᒔᓅᒗᒨᓅᓍᒓᓥᓅᓍᒓᓅᒗᒨᓅᓍᒔᒒᓄᓅᓛᓅᓗᓆᒓᒍ")},
            {StringEncryptor.Decrypt("ᓗᓞᓖᒗᓌᓞᓛᓛᓎᓗᓌᓢᓤᓦ"), ""},
            {StringEncryptor.Decrypt("ᓗᓞᓖᒗᓙᓎᓛᓌᓎᓗᓝᓤᓦ"), ""},
        };
        #endregion

        #region PictureClause Translating Dictionaries
        /// <summary>
        /// Quantifier escapes used by the time and date translators after their other tables miss.
        /// </summary>
        private Dictionary<char, string> XML_REGEX_QUANTIFIER_TRANS_TBL = new Dictionary<char, string>
        {
            {'?', StringEncryptor.Decrypt("ᓅᒗ")},
            {'*', StringEncryptor.Decrypt("ᓅᓜᒓ") },
            {'+', StringEncryptor.Decrypt("ᓅᓜᒔ")}
        };

        private Dictionary<char, char> XML_REGEX_QUANTIFIER_SPECIFICATION_TRANS_TBL = new Dictionary<char, char>
        {
            {'?', ' '},
            {'*', ' '},
            {'+', ' '}
        };

        /// <summary>
        /// A number clause may contain only these keys; any other character makes
        /// TransNumberPictureClauses throw ArgumentException.
        /// </summary>
        private Dictionary<char, string> XML_SCHEMA_NUM_PATT_TRANS_TBL = new Dictionary<char, string>
        {
            {'Z', StringEncryptor.Decrypt("ᒑᓅᓍᓥᓅᓜᒒᒨ")},
            {'z', StringEncryptor.Decrypt("ᓅᓍᒨ")},
            {'9', StringEncryptor.Decrypt("ᓅᓍ")},
            {'.', StringEncryptor.Decrypt("ᓅᒗ")},
            {'$', StringEncryptor.Decrypt("ᓅᒍ")},
            {',', StringEncryptor.Decrypt("ᓅᒕᒨ")}
        };

        /// <summary>
        /// Time-clause character map. Its keys do not overlap the separator or quantifier tables,
        /// so each character is translated by at most one table.
        /// </summary>
        private Dictionary<char, string> XML_SCHEMA_DATE_PATT_TRANS_TBL = new Dictionary<char, string>
        {
            {'A', StringEncryptor.Decrypt("ᓄᓊᒖᓣᒪᒖᓃᓆ")},
            {'X', StringEncryptor.Decrypt("ᒗ")},
            {'O', StringEncryptor.Decrypt("ᓅᓠ") },
            {'0', StringEncryptor.Decrypt("ᓅᓠ") },
            {'9', StringEncryptor.Decrypt("ᓅᓍ") }
        };

        /// <summary>
        /// Substring replacements made before the per-character pass, so their outputs then go
        /// through that pass as well.
        /// </summary>
        private Dictionary<string, string> CLEAN_UP_TBL1 = new Dictionary<string, string>
        {
            {StringEncryptor.Decrypt("ᒐᒑᒐ"), StringEncryptor.Decrypt("ᓅᒑ") },
            {StringEncryptor.Decrypt("ᒐᒒᒐ"), StringEncryptor.Decrypt("ᓅᒒ")}
        };

        private Dictionary<char, string> CLEAN_UP_TBL2 = new Dictionary<char, string>
        {
            {',', StringEncryptor.Decrypt("ᓅᒕ")},
            {'-', StringEncryptor.Decrypt("ᓅᒖ")},
            {':', StringEncryptor.Decrypt("ᓅᒣ")},
            {'/', StringEncryptor.Decrypt("ᓅᒘ")},
            {'.', StringEncryptor.Decrypt("ᓅᒗ")},
            {' ', StringEncryptor.Decrypt("ᒉ")}
        };

        /// <summary>
        /// Replacements run over the whole date pattern after the per-character pass. The
        /// two-character key repeats the character of the three-character key above it, so the
        /// longer run must be rewritten first. This relies on enumeration following insertion
        /// order; swapping those entries would let the shorter key split a longer run.
        /// </summary>
        private Dictionary<string, string> CLEAN_UP_TBL3 = new Dictionary<string, string>
        {
            {StringEncryptor.Decrypt("ᒭᒭ"), StringEncryptor.Decrypt("ᒑᒨᒥᓍᓊᓢᒧᒙᓄᒚᒖᒢᓆᓥᓄᒚᒖᒛᓆᓄᒙᒖᒢᓆᓥᒜᓄᒙᒖᒚᓆᒒ")},
            {StringEncryptor.Decrypt("ᒶᒶᒶ"), StringEncryptor.Decrypt("ᒑᒨᒥᓖᓘᓗᓝᓑᒧᒳᓊᓗᓥᒯᓎᓋᓥᒶᓊᓛᓥᒪᓙᓛᓥᒶᓊᓢᓥᒳᓞᓗᓥᒳᓞᓕᓥᒪᓞᓐᓥᒼᓎᓙᓥᒸᓌᓝᓥᒷᓘᓟᓥᒭᓎᓌᒒ")},
            {StringEncryptor.Decrypt("ᒶᒶ"), StringEncryptor.Decrypt("ᒑᒨᒥᓖᓘᓗᓝᓑᒧᒙᓄᒚᒖᒢᓆᓥᒚᓄᒙᒖᒛᓆᒒ")},
            {StringEncryptor.Decrypt("ᓂᓂᓂᓂ"), StringEncryptor.Decrypt("ᒑᒨᒥᓢᓎᓊᓛᒧᓅᓍᓤᒝᓦᒒ")}
        };
#endregion

        private static IEnumerable<char> TEST_CHARACTER_LIST_FOR_QUANTIFIER = new List<char> { '?', '*', '+' };
        /// <summary>
        /// A category survives recognition only if every character of the clause is in its list, so
        /// an empty list means any character rules that category out. 'E' appears in both the date
        /// and number lists.
        /// </summary>
        private static IEnumerable<char> TEST_CHARACTER_LIST_FOR_DATE = new List<char> { 'D', 'J', 'M', 'E', 'e', 'G', 'Y', 'W', 'w', ',', '-', ':', '/', '.', ' ' };
        private static IEnumerable<char> TEST_CHARACTER_LIST_FOR_TIME = new List<char> {};
        private static IEnumerable<char> TEST_CHARACTER_LIST_FOR_NUM = new List<char> { '8', '9', 'z', 'Z', 'S', 's', 'E', '$', '(', ')', '.', 'V', 'v', ',', '%'};
        private static IEnumerable<char> TEST_CHARACTER_LIST_FOR_TEXT = new List<char> { };
        private static IEnumerable<char> TEST_CHARACTER_LIST_FOR_NULL_CATEGORY = new List<char> { };
        private static IEnumerable<char> TEST_CHARACTER_LIST_FOR_ZERO = new List<char> { };
          
        /// <summary>
        /// CategoryLowDown looks up lists here. A category with no entry would throw
        /// KeyNotFoundException as long as its bit is still set.
        /// </summary>
        private Dictionary<PictureClauseCategories, IEnumerable<Char>> TEST_CHARACTER_LIST_CLASS = new Dictionary<PictureClauseCategories, IEnumerable<char>>
        {
            {PictureClauseCategories.date, TEST_CHARACTER_LIST_FOR_DATE },
            {PictureClauseCategories.null_category, TEST_CHARACTER_LIST_FOR_NULL_CATEGORY },
            {PictureClauseCategories.num, TEST_CHARACTER_LIST_FOR_NUM },
            {PictureClauseCategories.text, TEST_CHARACTER_LIST_FOR_TEXT },
            {PictureClauseCategories.time, TEST_CHARACTER_LIST_FOR_TIME },
            {PictureClauseCategories.zero, TEST_CHARACTER_LIST_FOR_ZERO },
        };

        string clause;

        public string Clause
        {
            get
            {
                return clause;
            }

            // Set only by the constructor, so the clause stays fixed for the instance and every
            // parser built from it sees the same text.
            private set
            {
                clause = value;
            }
        }

        public PictureClause(string clause)
        {
            this.Clause = clause;
        }

        /// <summary>
        /// Like GetFormatString, OutputFormat and InputParse, this builds a fresh
        /// PictureClauseParser per call, so no parse state carries over. A null obj throws
        /// NullReferenceException at ToString.
        /// </summary>
        public bool Validate(object obj)
        {
            PictureClauseParser parser = new PictureClauseParser(Clause);

            return parser.Validate(obj.ToString());
        }

        private PictureClauseCategories Recongnition(string clause)
        {
            PictureClauseCategories result = PictureClauseCategories.date;

            // OR-ing every enum value into result starts with all categories possible; the
            // character loop then narrows them.
            IEnumerable<PictureClauseCategories> enums = Enum.GetValues(typeof(PictureClauseCategories)).Cast<PictureClauseCategories>();

            foreach(PictureClauseCategories each in enums)
            {
                result |= each;
            }

            // Each character removes every category whose list lacks it. For "99.99", the first
            // '9' removes date and all the empty-list categories, while '9' and '.' both keep num.
            foreach (char each in clause)
            {
                foreach (var member in enums)
                {
                    CategoryLowDown(member, each, ref result);
                }
            }

            // Succeeds only when the remaining bits equal a single enum member; a clause that fits
            // several categories or none reaches the exception.
            foreach (PictureClauseCategories each in enums)
            {
                if (result == each)
                {
                    return result;
                }
            }

            throw new ArgumentException(StringEncryptor.Decrypt("ᒬᓕᓊᓞᓜᓎ"));
        }

        private void CategoryLowDown(PictureClauseCategories category, char each, ref PictureClauseCategories result)
        {
            // Once result is 0 or this category is already cleared, the character changes nothing
            // and the list lookup is skipped.
            if ((result != 0)&&((result & category) != 0))
            {
                IEnumerable<char> characterList = TEST_CHARACTER_LIST_CLASS[category];

                if (characterList.Contains(each) == false)
                {
                    result = result & ~category;
                }
            }
        }

        internal string GetFormatString()
        {
            PictureClauseParser parser = new PictureClauseParser(Clause);

            return parser.GetFormatString();
        }

        internal string OutputFormat(string v)
        {
            PictureClauseParser parser = new PictureClauseParser(Clause);

            return parser.OutputFormat(v);
        }

        #region With Regex Object
        /// <summary>
        /// Blank clause gives an empty string; a known preset name gives its stored pattern or
        /// throws NotImplementedException if empty; then the preset regexes, then date or number
        /// recognition. Any other recognised category throws NotImplementedException.
        /// </summary>
        public string Translate2RegexPattern()
        {
            if (string.IsNullOrWhiteSpace(Clause))
                return string.Empty;

            if (PRESET_PICTURE_CLAUSES.ContainsKey(Clause))
            {
                if (string.IsNullOrWhiteSpace(PRESET_PICTURE_CLAUSES[Clause]))
                    throw new NotImplementedException();

                return PRESET_PICTURE_CLAUSES[Clause];
            }

            Match match = PATTERN_PRESET_NUM.Match(Clause);

            // Number is tested before time and date, so a clause matching several preset patterns
            // takes the number path.
            if ( (match != null) && (match.Captures.Count > 0))
                return TransNumberPictureClauses(match.Groups[GROUP_PRESET_NAME].Value);

            match = PATTERN_PRESET_TIME.Match(Clause);

            if ((match != null) && (match.Captures.Count > 0))
              return TransTimePictureClauses(match.Groups[GROUP_PRESET_NAME].Value);

            match = PATTERN_PRESET_DATE.Match(Clause);

            if ((match != null) && (match.Captures.Count > 0))
              return TransDatePictureClauses(match.Groups[GROUP_PRESET_NAME].Value);

            PictureClauseCategories category = Recongnition(Clause);

            if (PictureClauseCategories.date == category)
                return TransDatePictureClauses(Clause);

            if (PictureClauseCategories.num == category)
                return TransNumberPictureClauses(Clause);

            throw new NotImplementedException();
        }

        /// <summary>
        /// For "z9" the output is ^, the 'z' entry, the '9' entry, then $. An empty formula yields
        /// ^$.
        /// </summary>
        private string TransNumberPictureClauses(string preset_formula)
        {
            StringBuilder clause = new StringBuilder();

            // Regex line beginning.
            clause.Append("^");

            foreach (char each in preset_formula)
            {
                if (XML_SCHEMA_NUM_PATT_TRANS_TBL.ContainsKey(each))
                {
                    clause.Append(XML_SCHEMA_NUM_PATT_TRANS_TBL[each]);
                }
                else
                {
                    throw new ArgumentException();
                }
            }

            // Regex line ending.
            clause.Append("$");

            return clause.ToString();
        }

        private string TransTimePictureClauses(string preset_formula)
        {
            // The CLEAN_UP_TBL1 replacements run before the character pass; unmatched characters
            // are then copied literally.
            StringBuilder s = new StringBuilder(preset_formula);

            foreach(KeyValuePair<string, string> each in CLEAN_UP_TBL1)
            {
                s.Replace(each.Key, each.Value);
            }
            
            StringBuilder clause = new StringBuilder();

            // Regex line beginning.
            clause.Append("^");

            foreach (char each in s.ToString())
            {
                if (XML_SCHEMA_DATE_PATT_TRANS_TBL.ContainsKey(each))
                {
                    clause.Append(XML_SCHEMA_DATE_PATT_TRANS_TBL[each]);
                }
                else if (CLEAN_UP_TBL2.ContainsKey(each))
                {
                    clause.Append(CLEAN_UP_TBL2[each]);
                }
                else if (XML_REGEX_QUANTIFIER_TRANS_TBL.ContainsKey(each))
                {
                    clause.Append(XML_REGEX_QUANTIFIER_TRANS_TBL[each]);
                }
                else
                {
                    clause.Append(each);
                }
            }

            // Regex line ending.
            clause.Append("$");

            return clause.ToString();
        }

        private string TransDatePictureClauses(string preset_formula)
        {
            StringBuilder clause = new StringBuilder();
            clause.Append("^");

            foreach (char each in preset_formula.ToString())
            {
                if (CLEAN_UP_TBL2.ContainsKey(each))
                {
                    clause.Append(CLEAN_UP_TBL2[each]);
                }
                else if (XML_REGEX_QUANTIFIER_TRANS_TBL.ContainsKey(each))
                {
                    clause.Append(XML_REGEX_QUANTIFIER_TRANS_TBL[each]);
                }
                else
                {
                    clause.Append(each);
                }
            }

            // This runs before $ is appended, so the replacements see the leading ^ but not the
            // closing anchor.
            foreach (KeyValuePair<string, string> each in CLEAN_UP_TBL3)
            {
                clause.Replace(each.Key, each.Value);
            }

            clause.Append("$");

            return clause.ToString();
        }
        #endregion

        internal string InputParse(string v)
        {
            PictureClauseParser parser = new PictureClauseParser(Clause);

            return parser.InputParse(v);
        } 
    }

    #region PictureClauseFormatter Class
    /// <summary>
    /// With String.Format(new PictureClauseFormatter(), "{0:clause}", value), the text after the
    /// colon arrives as format and the value as arg.
    /// </summary>
    public class PictureClauseFormatter : IFormatProvider, ICustomFormatter
    {
        public object GetFormat(Type formatType)
        {
            // Returning this only for ICustomFormatter is what makes composite formatting call
            // Format; any other request gets null.
            if (formatType == typeof(ICustomFormatter))
                return this;
            else
                return null;
        }

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            PictureClause clause = new PictureClause(format);

            if (clause == null)
                throw new FormatException();
            
            // A null argument formats as an empty string. Otherwise the argument's ToString text,
            // which uses the current culture for numbers and dates, goes to OutputFormat.
            if (arg == null)
                return string.Empty;

            return clause.OutputFormat(arg.ToString());
        }
    }
    #endregion
}
