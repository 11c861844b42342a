/*
 * Turns an integer index into a label made of a prefix followed by a decimal, Roman or letter
 * number. All settings live in a PDF dictionary under the keys S (style name), P (encoded prefix)
 * and St (start value). Either constructor fills or wraps that dictionary, and the Style, Prefix
 * and Start properties read and edit it in place. Format reads the dictionary afresh on each call,
 * so property changes show up in the next label. Format shifts the index by a base and the start
 * value, expands dynamic text in the prefix against the document when one is given, and appends
 * the number in the chosen style, using static helpers that convert between integers and Roman
 * numerals or repeated letters in both directions.
 */
using System;
using System.IO;
using System.Text;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using Mirilix.Types.Core;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Text;

namespace DradeZa.Util
{
    /// <summary>
    /// This builds the Sequence Numbers.
    /// </summary>
    public class SequenceBuilder
    {
        /// <summary>
        /// Symbol values used both to split a number into digits in IntToRoman and to parse
        /// lowercase numerals in TryRomanToInt.
        /// </summary>
        private const int ROMAN_I = 1;
        private const int ROMAN_V = 5;
        private const int ROMAN_X = 10;
        private const int ROMAN_L = 50;
        private const int ROMAN_C = 100;
        private const int ROMAN_D = 500;
        private const int ROMAN_M = 1000;

        /// <summary>
        /// Doc used for font lookups, can be null
        /// </summary>
        protected Document m_oDoc;
        /// <summary>
        /// Holds the live settings, which the properties and Format read and write. Dict hands out
        /// this same object without copying, so edits made through either route are seen by the
        /// other.
        /// </summary>
        internal PDFDictionary m_oDict;
        /// <summary>
        /// Offset subtracted from the index passed to Format, so an index equal to the base yields
        /// the start value; for example base 3, start 1 and index 5 give 3.
        /// </summary>
        private int m_iBase;

        /// <summary>
        /// Used to construct the SequenceBuilder for StampProperties
        /// </summary>
        /// <param name="pDict"></param>
        internal SequenceBuilder(Document pDoc, PDFDictionary pDict, int pBase)
        {
            // Keeps the caller's dictionary rather than a copy, so every later property set
            // changes that dictionary directly.
            m_oDoc = pDoc;
            m_oDict = pDict;
            m_iBase = pBase;
        }

        /// <summary>
        /// Initializes a sequence builder using the supplied properties
        /// </summary>
        /// <param name="pDoc">a document (For font checking), can be null for no font checking</param>
        /// <param name="pStyle"></param>
        /// <param name="pPrefix"></param>
        /// <param name="pStartAt"></param>
        internal SequenceBuilder(Document pDoc, SequenceStyle pStyle, string pPrefix, int pStartAt)
        {
            m_oDoc = pDoc;
            // A fresh dictionary is filled only with entries that differ from the defaults of no
            // style, no prefix and a start of 1.
            m_oDict = new PDFDictionary();

            switch (pStyle)
            {
                case SequenceStyle.Number:
                    m_oDict["S"] = new PDFName("D");
                    break;
                case SequenceStyle.RomanSmall:
                    m_oDict["S"] = new PDFName("r");
                    break;
                case SequenceStyle.RomanBig:
                    m_oDict["S"] = new PDFName("R");
                    break;
                case SequenceStyle.LetterSmall:
                    m_oDict["S"] = new PDFName("a");
                    break;
                case SequenceStyle.LetterBig:
                    m_oDict["S"] = new PDFName("A");
                    break;
                // With no S entry, Format writes only the prefix.
                case SequenceStyle.None:
                default:
                    break;
            }

            if (!string.IsNullOrEmpty(pPrefix))
            {
                PDFTextString sTemp = new PDFTextString(pPrefix);
                // The prefix is stored encoded as a PDF text string, and both Prefix and Format
                // decode it again on the way out.
                m_oDict["P"] = sTemp.Encode();
            }

            // A start of 1 or less leaves St out, because the Start getter and Format both treat a
            // missing St as 1.
            if (pStartAt > 1)
            {
                m_oDict["St"] = new PDFNumberInt(pStartAt);
            }

            // Labels built this way count from index 0, so Format(0) gives the start value.
            m_iBase = 0;
        }

        /// <summary>
        /// gets the sequence number dictionary
        /// </summary>
        internal PDFDictionary Dict
        {
            get { return m_oDict; }
        }

        /// <summary>
        /// Gets or sets the numbering style
        /// </summary>
        public SequenceStyle Style
        {
            get
            {
                // A missing S entry, one that is not a name and an unrecognised name all read as
                // None.
                PDFName nStyle = m_oDict["S"] as PDFName;
                string style = nStyle == null ? "" : nStyle.Value;

                switch (style)
                {
                    case "D":
                        return SequenceStyle.Number;
                    case "R":
                        return SequenceStyle.RomanBig;
                    case "r":
                        return SequenceStyle.RomanSmall;
                    case "A":
                        return SequenceStyle.LetterBig;
                    case "a":
                        return SequenceStyle.LetterSmall;
                    default:
                        return SequenceStyle.None;
                }
            }
            // None removes the S entry rather than storing an empty name, while an enum value not
            // listed leaves the dictionary unchanged.
            set
            {
                switch (value)
                {
                    case SequenceStyle.None:
                        m_oDict.Remove("S");
                        break;
                    case SequenceStyle.Number:
                        m_oDict["S"] = new PDFName("D");
                        break;
                    case SequenceStyle.RomanBig:
                        m_oDict["S"] = new PDFName("R");
                        break;
                    case SequenceStyle.RomanSmall:
                        m_oDict["S"] = new PDFName("r");
                        break;
                    case SequenceStyle.LetterBig:
                        m_oDict["S"] = new PDFName("A");
                        break;
                    case SequenceStyle.LetterSmall:
                        m_oDict["S"] = new PDFName("a");
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Gets or sets the prefix placed in front of the number
        /// </summary>
        public string Prefix
        {
            get
            {
                PDFString pString = m_oDict["P"] as PDFString;
                if (pString != null)
                {
                    // Decodes the stored string; unlike Format, this getter does not filter
                    // control characters.
                    return new PDFTextString(pString).Value;
                }
                return "";
            }
            set
            {
                // Null or empty removes P, so the getter then returns an empty string.
                if (string.IsNullOrEmpty(value))
                {
                    m_oDict.Remove("P");
                    return;
                }
                m_oDict["P"] = new PDFTextString(value).Encode();
            }
        }

        /// <summary>
        /// Gets or sets the value the sequence starts at
        /// </summary>
        public int Start
        {
            get
            {
                PDFNumber pStart = m_oDict["St"] as PDFNumber;
                if (pStart != null)
                {
                    // A stored start of zero or below is treated as absent and removed, so this
                    // getter can change the dictionary.
                    if (pStart.ValueInt <= 0)
                    {
                        m_oDict.Remove("St");
                        return 1;
                    }
                    return pStart.ValueInt;
                }
                return 1;
            }
            set
            {
                // Negative values are ignored and keep the current start, while 0 and 1 both
                // remove St to match the getter's default of 1.
                if (value < 0)
                {
                    return;
                }
                if (value <= 1)
                {
                    m_oDict.Remove("St");
                    return;
                }
                m_oDict["St"] = new PDFNumberInt(value);
            }
        }

        /// <summary>
        /// Takes and int and formats it using the current settings.
        /// </summary>
        /// <param name="pIndex"></param>
        /// <returns></returns>
        public string Format(int pIndex)
        {
            // Discards the computed numeric value and returns only the text.
            int temp;
            return Format(pIndex, out temp);
        }

        /// <summary>
        /// Returns the label and, through val, the number before styling. For example, style R,
        /// prefix "Page ", St 4, base 0, index 2 and no document give val 6 and "Page VI".
        /// </summary>
        public virtual string Format(int pIndex, out int val)
        {
            PDFName nStyle = m_oDict["S"] as PDFName;
            string style = nStyle == null ? "" : nStyle.Value;

            PDFString pString = m_oDict["P"] as PDFString;
            // Control characters are stripped from the decoded prefix before dynamic text is
            // expanded.
            string prefix = pString == null ? "" : PDFTextString.FilterCtrlChars(new PDFTextString(pString).Value);

            int startAt = 1;
            PDFNumber pStart = m_oDict["St"] as PDFNumber;
            if (pStart != null)
            {
                // Applies the same rule as the Start getter: a non-positive St is removed and 1 is
                // used instead.
                if (pStart.ValueInt <= 0)
                {
                    m_oDict.Remove("St");
                }
                else
                {
                    startAt = pStart.ValueInt;
                }
            }
            val = pIndex - m_iBase + startAt;
            //
            // taking the real index (in the Custom stamp list) and adding in the start value.
            //
            string ret;
            if (prefix != null)
            {
                // Dynamic text is expanded on every call, so the result can depend on the
                // document's current file name, path and info fields.
                ret = ProcessDynamicText(m_oDoc, prefix);
            }
            else
            {
                ret = string.Empty;
            }
            switch (style)
            {
                case "D":
                    ret = ret + val.ToString();
                    break;
                case "R":
                    ret = ret + SequenceBuilder.IntToRoman(true, val);
                    break;
                case "r":
                    ret = ret + SequenceBuilder.IntToRoman(false, val);
                    break;
                case "A":
                    ret = ret + SequenceBuilder.IntToLetter(true, val);
                    break;
                case "a":
                    ret = ret + SequenceBuilder.IntToLetter(false, val);
                    break;
                // A missing or unknown style leaves just the prefix.
                default:
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Find and replace any dynamic text within a given string and return the translated string
        /// </summary>
        /// <param name="pDoc">The document</param>
        /// <param name="pString">The string to translate</param>
        /// <returns>If the given string exists, is not empty, and the document contains dynamic text,
        /// then a translated string with dynamic text resolved is returned; otherwise, the given string
        /// is returned</returns>
        protected static string ProcessDynamicText(Document pDoc, string pString)
        {
            // Without a document there is nothing to resolve against, so the text is returned as
            // given, just as it is for null or empty text.
            if (pDoc == null)
            {
                return pString;
            }

            if (string.IsNullOrEmpty(pString))
            {
                return pString;
            }

            string fullFilename;
            string path;

            // Remote documents supply only a file name, so the translator gets an empty path.
            // Local ones give the bare file name plus the full path from the file source.
            if (pDoc.IsRemote)
            {
                fullFilename = pDoc.RemoteDocument.RemoteFileName;
                path = string.Empty;
            }
            else
            {
                fullFilename = Path.GetFileName(pDoc.LocalFileName);
                path = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pDoc.LocalFileName).GetFullPath();
            }

            // The translator keeps custom fields and the user override as shared static state.
            // Both are set just before Translate and cleared in finally, even if Translate throws,
            // so they do not carry over into the next translation.
            try
            {
                if (pDoc.DocumentInfo != null)
                {
                    DynamicTextTranslater.SetCustomFields(pDoc.DocumentInfo.GetBuiltAllInInfo());
                }

                DynamicTextTranslater.SetUserOverride(APreferences.Keg.UserName);
                return DynamicTextTranslater.Translate(pString, fullFilename, path);
            }
            finally
            {
                DynamicTextTranslater.ClearCustomFields();
                DynamicTextTranslater.ClearUserOverride();
            }
        }

        /// <summary>
        /// Repeats one letter, cycling through A to Z and adding one more copy per full pass: 1
        /// gives A, 26 gives Z, 27 gives AA, 29 gives CC and 53 gives AAA. Expects a val of at
        /// least 1.
        /// </summary>
        protected static string IntToLetter(bool pUpper, int val)
        {
            int start = pUpper ? 'A' : 'a';

            int numChars = (((val - 1) / 26) + 1);
            int zeroBased = (val - 1) % 26;

            return new string((char)(start + (zeroBased)), numChars);
        }
        /// <summary>
        /// Reverses IntToLetter for lowercase text. Every character must equal the first; the
        /// length gives the pass and the letter's offset from 'a' gives the position, so "cc"
        /// yields 26 + 3 = 29. Empty text fails.
        /// </summary>
        protected static bool TryLetterToInt(string pText, out int pVal)
        {
            pVal = 0;
            int a = 'a';
            int len = pText.Length;
            if (len == 0)
            {
                return false;
            }

            char first = pText[0];
            for (int i = 1; i < len; i++)
            {
                if (pText[i] != first)
                    return false;
            }

            int idx = first - a + 1;
            pVal = (len - 1) * 26 + idx;
            return true;          
        }

        
        /// <summary>
        /// Writes one decimal digit from 1 to 9 using the symbols for one, five and ten of that
        /// place. For example, 4 gives ones then fives (IV) and 8 gives fives then three ones
        /// (VIII); 0 or any other count writes nothing.
        /// </summary>
        protected static void BuildRome(StringBuilder sb, int pCount, char pOnes, char pFives, char pTens)
        {
            switch (pCount)
            {
                case 1:
                case 2:
                case 3:
                    sb.Append(pOnes, pCount);
                    break;
                case 4:
                    sb.Append(pOnes);
                    sb.Append(pFives);
                    break;
                case 5:
                    sb.Append(pFives);
                    break;
                case 6:
                case 7:
                case 8:
                    sb.Append(pFives);
                    sb.Append(pOnes, pCount - 5);
                    break;
                case 9:
                    sb.Append(pOnes);
                    sb.Append(pTens);
                    break;
                default:
                    break;
            }
        }

        protected static string IntToRoman(bool pUpper, int val)
        {
            StringBuilder sb = new StringBuilder();
            int Ms, Cs, Xs, Is;
            // Splits the value into thousands, hundreds, tens and units; 1994 gives 1, 9, 9, 4 and
            // so M, CM, XC, IV, which makes MCMXCIV. Thousands are written only as repeated M with
            // no upper bound, and 0 yields an empty string.
            Ms = val / ROMAN_M;
            Cs = (val % ROMAN_M) / ROMAN_C;
            Xs = (val % ROMAN_C) / ROMAN_X;
            Is = (val % ROMAN_X);
            if (pUpper)
            {
                if (Ms > 0)
                {
                    sb.Append('M', Ms);
                }
                BuildRome(sb, Cs, 'C', 'D', 'M');
                BuildRome(sb, Xs, 'X', 'L', 'C');
                BuildRome(sb, Is, 'I', 'V', 'X');
            }
            else
            {
                if (Ms > 0)
                {
                    sb.Append('m', Ms);
                }
                BuildRome(sb, Cs, 'c', 'd', 'm');
                BuildRome(sb, Xs, 'x', 'l', 'c');
                BuildRome(sb, Is, 'i', 'v', 'x');
            }
            return sb.ToString();
        }

        /// <summary>
        /// Parses lowercase numerals only. Any other character, including an uppercase one, returns
        /// false, while empty text succeeds with 0.
        /// </summary>
        protected static bool TryRomanToInt(string pRoman, out int pVal)
        {
            pVal = 0;
            int prev = -1;
            foreach (char c in pRoman)
            {
                int val;
                switch (c)
                {
                    case 'i':
                        val = ROMAN_I;
                        break;
                    case 'v':
                        val = ROMAN_V;
                        break;
                    case 'x':
                        val = ROMAN_X;
                        break;
                    case 'l':
                        val = ROMAN_L;
                        break;
                    case 'c':
                        val = ROMAN_C;
                        break;
                    case 'd':
                        val = ROMAN_D;
                        break;
                    case 'm':
                        val = ROMAN_M;
                        break;
                    default:
                        return false;
                }
                // When a smaller symbol precedes a larger one, the smaller was already added, so
                // it is taken back and the pair adds their difference. For "iv", i adds 1, then v
                // subtracts 1 and adds 4, giving 4; "mcmxciv" gives 1994.
                if (prev > 0 && prev < val)
                {
                    int more = prev;
                    pVal = pVal - more;
                    prev = val;
                    val -= more;
                }
                else prev = val;
                pVal = pVal + val;
            }
            return true;
        }
    }
}
