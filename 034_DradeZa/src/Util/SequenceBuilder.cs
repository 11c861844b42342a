/*
 * SequenceBuilder keeps a PDF number style dictionary with the keys S (style name), P (prefix
 * text) and St (start value). It turns an index into a display label such as "A-vii" or "BB".
 * Every property and Format call reads the dictionary again instead of caching, so later edits to
 * the dictionary show up at once. Format maps the index through the base and start, expands
 * dynamic text in the prefix, and then appends the number in decimal, Roman or letter form. The
 * private static helpers do the conversions in both directions.
 */
using System;
using System.IO;
using System.Text;

namespace DradeZa.Util
{

    /// <summary>
    /// SequenceBuilder represents a PDF number style dictionary and lets one get the display format of a particular
    /// number in the sequence. The SequenceBuilder remains valid and reflects further changes to the underlying dictionary.
    /// If the underlying dictionary is removed or "corrupted", the methods will do the best thing possible.
    /// </summary>
    public class SequenceBuilder
    {
        #region Static Helpers

        /// <summary>
        /// These are the Roman symbol values. IntToRoman uses M, C and X to split a number into
        /// decimal places, and TryRomanToInt uses all seven to score each letter.
        /// </summary>
        const int ROMAN_I = 1;
        const int ROMAN_V = 5;
        const int ROMAN_X = 10;
        const int ROMAN_L = 50;
        const int ROMAN_C = 100;
        const int ROMAN_D = 500;
        const int ROMAN_M = 1000;

        /// <summary>
        /// Builds the label by repeating one letter, so it expects val of 1 or more. For example,
        /// 28 gives colDist = 27/26+1 = 2 and curLetter = 27%26 = 1, which yields "BB" (or "bb"
        /// when pUpper is false).
        /// </summary>
        protected static string IntToLetter(bool pUpper, int val)
        {
            int letterCh = ((pUpper) ? 'A' : 'a');
            int colDist = ((val - 1) / 26) + 1;
            int curLetter = ((val - 1) % 26);

            return (new string((char)(letterCh + curLetter), colDist));
        }

        /// <summary>
        /// Reverses IntToLetter for lowercase text only. The offset is measured from 'a', and the
        /// length counts the completed 26-letter rounds. For example, "bb" gives (2-1)*26 + 2 = 28.
        /// Empty text fails with pVal left at 0.
        /// </summary>
        protected static bool TryLetterToInt(string pText, out int pVal)
        {
            pVal = 0;
            const int ashii_a = 'a';
            int ashii_digitwidth = 26;
            int len = pText.Length;
            if (len == 0)
                return false;

            // The text must be a single character repeated, so "ab" is rejected.
            char ch = pText[0];
            for (int i = 1; i < len; i++)
            {
                if (pText[i] != ch)
                    return false;
            }

            int charOffset = ch - ashii_a + 1;
            pVal = (len - 1) * ashii_digitwidth + charOffset;

            return true;
        }

        /// <summary>
        /// Appends one decimal digit (0 to 9) using the ones, fives and tens symbols of its place.
        /// For example, 7 with I/V/X gives "VII" and 4 gives "IV". A count of 0, or anything
        /// outside 1 to 9, appends nothing.
        /// </summary>
        protected static void BuildRome(System.Text.StringBuilder sb, int pCount, char pOnes, char pFives, char pTens)
        {
            switch (pCount)
            {
                case 1:
                case 2:
                case 3:
                    sb.Append(new string(pOnes, pCount));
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
                    sb.Append(new string(pOnes, pCount - 5));
                    break;
                case 9:
                    sb.Append(pOnes);
                    sb.Append(pTens);
                    break;
                default:
                    break;		// no-op
            }
        }

        /// <summary>
        /// Splits val into decimal places and renders each place with BuildRome. Thousands are
        /// written as plain repeated M with no upper limit. For example, 1994 gives 1, 9, 9 and 4,
        /// which becomes "MCMXCIV". Zero gives an empty string.
        /// </summary>
        protected static string IntToRoman(bool pUpper, int val)
        {
            StringBuilder sb = new StringBuilder();
            int thousands = (val / ROMAN_M);
            int hundreds = ((val % ROMAN_M) / ROMAN_C);
            int tens = ((val % ROMAN_C) / ROMAN_X);
            int ones = (val % ROMAN_X);

            if (pUpper)
            {
                if (thousands > 0) sb.Append(new string('M', thousands));
                BuildRome(sb, hundreds, 'C', 'D', 'M');
                BuildRome(sb, tens, 'X', 'L', 'C');
                BuildRome(sb, ones, 'I', 'V', 'X');
            }
            else
            {
                if (thousands > 0) sb.Append(new string('m', thousands));
                BuildRome(sb, hundreds, 'c', 'd', 'm');
                BuildRome(sb, tens, 'x', 'l', 'c');
                BuildRome(sb, ones, 'i', 'v', 'x');
            }

            return sb.ToString();
        }

        /// <summary>
        /// Parses lowercase Roman numerals only, and any other character fails. When a smaller
        /// value comes before a larger one, the smaller value already added is taken back out and
        /// the difference is added instead. For example, "xiv" runs 10, then 11, then 11-1+4 = 14.
        /// An empty string succeeds with 0.
        /// </summary>
        protected static bool TryRomanToInt(string pRoman, out int pVal)
        {
            pVal = 0;
            int prev = -1;

            foreach (char ch in pRoman)
            {
                int baseVal;
                switch (ch)
                {
                    case 'i': baseVal = ROMAN_I; break;
                    case 'v': baseVal = ROMAN_V; break;
                    case 'x': baseVal = ROMAN_X; break;
                    case 'l': baseVal = ROMAN_L; break;
                    case 'c': baseVal = ROMAN_C; break;
                    case 'd': baseVal = ROMAN_D; break;
                    case 'm': baseVal = ROMAN_M; break;
                    default: return false;
                }

                if (prev > 0 && prev < baseVal)
                {
                    int oldPrev = prev;
                    pVal -= oldPrev;
                    prev = baseVal;
                    baseVal -= oldPrev;
                }
                else
                {
                    prev = baseVal;
                }

                pVal += baseVal;
            }
            return true;
        }

        #endregion


        /// <summary>
        /// Supplies the file name and path used to expand dynamic text in the prefix. It may be
        /// null, and then the prefix is used as is.
        /// </summary>
        protected Document m_oDoc;
        internal DradeZa.PDFTypes.PDFDictionary m_oDict;	// this is allowed to be null; we create one later if we need to.
        /// <summary>
        /// The index that maps to the Start value. Format subtracts it from the index before adding
        /// Start.
        /// </summary>
        private int m_iBase;

        /// <summary>
        /// Wraps an existing number style dictionary. The stored reference is read and written by
        /// every later call, so changes made through the dictionary and through this object stay in
        /// step.
        /// </summary>
        internal SequenceBuilder(Document pDoc, DradeZa.PDFTypes.PDFDictionary pDict, int pBase)
        {
            m_oDoc = pDoc;
            m_oDict = pDict;
            m_iBase = pBase;
        }

        /// <summary>
        /// Builds a new dictionary from the given settings. None and unknown styles leave S absent,
        /// an empty prefix leaves P absent, and St is written only above 1 because a missing St
        /// already reads as 1. With base 0, Format(0) yields the start value.
        /// </summary>
        internal SequenceBuilder(Document pDoc, Mirilix.Types.Core.SequenceStyle pStyle, string pPrefix, int pStartAt)
        {
            m_oDoc = pDoc;
            m_oDict = new DradeZa.PDFTypes.PDFDictionary();
            switch (pStyle)
            {
                case Mirilix.Types.Core.SequenceStyle.Decimal:
                    m_oDict["S"] = new DradeZa.PDFTypes.PDFName("D", false);
                    break;
                case Mirilix.Types.Core.SequenceStyle.RomanLower:
                    m_oDict["S"] = new DradeZa.PDFTypes.PDFName("r", false);
                    break;
                case Mirilix.Types.Core.SequenceStyle.RomanUpper:
                    m_oDict["S"] = new DradeZa.PDFTypes.PDFName("R", false);
                    break;
                case Mirilix.Types.Core.SequenceStyle.AlphaLower:
                    m_oDict["S"] = new DradeZa.PDFTypes.PDFName("a", false);
                    break;
                case Mirilix.Types.Core.SequenceStyle.AlphaUpper:
                    m_oDict["S"] = new DradeZa.PDFTypes.PDFName("A", false);
                    break;
                default:
                    break;
            }

            if (!string.IsNullOrEmpty(pPrefix))
            {
                DradeZa.PDFTypes.Extended.PDFTextString s = new DradeZa.PDFTypes.Extended.PDFTextString(pPrefix);
                m_oDict["P"] = s.Encode();
            }

            if (pStartAt > 1) m_oDict["St"] = new DradeZa.PDFTypes.PDFNumberInt(pStartAt);
            m_iBase = 0;
        }

        internal DradeZa.PDFTypes.PDFDictionary Dict { get { return m_oDict; } }

        public Mirilix.Types.Core.SequenceStyle Style
        {
            get
            {
                // A missing or non-name S entry is treated as an empty string, so it reads as
                // None.
                DradeZa.PDFTypes.PDFName s = m_oDict["S"] as DradeZa.PDFTypes.PDFName;
                string sval = (s == null) ? "" : s.Value;
                switch (sval)
                {
                    default:
                    case "":
                        return Mirilix.Types.Core.SequenceStyle.None;
                    case "D":
                        return Mirilix.Types.Core.SequenceStyle.Decimal;
                    case "R":
                        return Mirilix.Types.Core.SequenceStyle.RomanUpper;
                    case "r":
                        return Mirilix.Types.Core.SequenceStyle.RomanLower;
                    case "A":
                        return Mirilix.Types.Core.SequenceStyle.AlphaUpper;
                    case "a":
                        return Mirilix.Types.Core.SequenceStyle.AlphaLower;
                }
            }
            set
            {
                // None removes S, and any style value not listed here leaves the dictionary
                // unchanged.
                switch (value)
                {
                    default: break;
                    case Mirilix.Types.Core.SequenceStyle.None: m_oDict.Remove("S"); break;
                    case Mirilix.Types.Core.SequenceStyle.Decimal: m_oDict["S"] = new DradeZa.PDFTypes.PDFName("D", false); break;
                    case Mirilix.Types.Core.SequenceStyle.RomanUpper: m_oDict["S"] = new DradeZa.PDFTypes.PDFName("R", false); break;
                    case Mirilix.Types.Core.SequenceStyle.RomanLower: m_oDict["S"] = new DradeZa.PDFTypes.PDFName("r", false); break;
                    case Mirilix.Types.Core.SequenceStyle.AlphaUpper: m_oDict["S"] = new DradeZa.PDFTypes.PDFName("A", false); break;
                    case Mirilix.Types.Core.SequenceStyle.AlphaLower: m_oDict["S"] = new DradeZa.PDFTypes.PDFName("a", false); break;
                }
            }
        }

        public string Prefix
        {
            get
            {
                // P is read only when it is a PDF string, and it is decoded as text. Any other
                // entry reads as an empty prefix.
                DradeZa.PDFTypes.PDFString s = m_oDict["P"] as DradeZa.PDFTypes.PDFString;
                if (s != null)
                {
                    DradeZa.PDFTypes.Extended.PDFTextString ts = new DradeZa.PDFTypes.Extended.PDFTextString(s);
                    return ts.Value;
                }
                return "";
            }
            set
            {
                // An empty or null prefix removes the key instead of storing an empty string.
                if (string.IsNullOrEmpty(value))
                    m_oDict.Remove("P");
                else
                    m_oDict["P"] = new DradeZa.PDFTypes.Extended.PDFTextString(value).Encode();
            }
        }

        public int Start
        {
            get
            {
                // A zero or negative St counts as invalid. Reading it deletes the entry and
                // returns 1, so this getter can change the dictionary.
                DradeZa.PDFTypes.PDFNumber n = m_oDict["St"] as DradeZa.PDFTypes.PDFNumber;
                if (n != null)
                {
                    if (n.ValueInt <= 0)
                    {
                        m_oDict.Remove("St");
                        return 1;
                    }
                    return n.ValueInt;
                }
                return 1;
            }

            set
            {
                // Negative values are ignored. 0 and 1 both remove St, so a stored 0 can never
                // come from this setter.
                if (value < 0)
                    return;

                if (value <= 1)
                    m_oDict.Remove("St");
                else
                    m_oDict["St"] = new DradeZa.PDFTypes.PDFNumberInt(value);
            }
        }

        public string Format(int pIndex)
        {
            int val;
            return Format(pIndex, out val);
        }

        /// <summary>
        /// Label example: with base 0, St 5, S "r" and P "A-", index 2 gives val = 2-0+5 = 7 and
        /// the label "A-vii". When S is missing or unknown, only the expanded prefix is returned.
        /// The out parameter receives the computed number whatever the style.
        /// </summary>
        public virtual string Format(int pIndex, out int val)
        {
            // Remove control characters for now
            DradeZa.PDFTypes.PDFName s = m_oDict["S"] as DradeZa.PDFTypes.PDFName;
            string sval = (s == null) ? "" : s.Value;
            DradeZa.PDFTypes.PDFString p = m_oDict["P"] as DradeZa.PDFTypes.PDFString;
            // Control characters are removed from the prefix before dynamic text expansion.
            string pval = (p == null) ? "" : DradeZa.PDFTypes.Extended.PDFTextString.FilterCtrlChars(new DradeZa.PDFTypes.Extended.PDFTextString(p).Value);
            int st = 1;
            DradeZa.PDFTypes.PDFNumber n = m_oDict["St"] as DradeZa.PDFTypes.PDFNumber;
            // This repeats the Start getter's rule: a non-positive St is deleted and the start
            // stays 1.
            if (n != null)
            {
                if (n.ValueInt <= 0)
                    m_oDict.Remove("St");
                else
                    st = n.ValueInt;
            }

            // The index is shifted so that m_iBase lands on st.
            val = pIndex - m_iBase + st;
            string vs;

            if (pval != null)
                vs = ProcessDynamicText(m_oDoc, pval);
            else
                vs = string.Empty;

            switch (sval)
            {
                case "D":
                    vs += val.ToString();
                    break;
                case "R":
                    vs += IntToRoman(true, val);
                    break;
                case "r":
                    vs += IntToRoman(false, val);
                    break;
                case "A":
                    vs += IntToLetter(true, val);
                    break;
                case "a":
                    vs += IntToLetter(false, val);
                    break;

            }

            return vs;
        }

        /// <summary>
        /// Expands dynamic text in the prefix using the document's name, path and info fields. A
        /// null document or empty text is returned unchanged.
        /// </summary>
        protected static string ProcessDynamicText(Document pDoc, string pString)
        {
            if (pDoc == null)
                return pString;

            if (string.IsNullOrEmpty(pString))
                return pString;

            string docName, docPath;
            // A remote document supplies its remote file name and an empty path. A local one
            // supplies its file name and the full path from the file source factory.
            if (pDoc.IsRemote)
            {
                docName = pDoc.RemoteDocument.RemoteFileName;
                docPath = string.Empty;
            }
            else
            {
                docName = Path.GetFileName(pDoc.LocalFileName);
                docPath = Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker
                                .CreateFileSourceFactory().Create(pDoc.LocalFileName, false).GetFullPath();
            }

            // The translator's custom fields and user override are static settings. They are set
            // just before Translate and cleared in finally, even when Translate throws, so one
            // document's values are never left behind for the next call.
            try
            {

                if (pDoc.DocumentInfo != null)
                    Mirilix.Core.Utilities.Text.DynamicTextTranslater
                        .SetCustomFields(pDoc.DocumentInfo.GetBuiltAllInInfo());

                Mirilix.Core.Utilities.Text.DynamicTextTranslater
                    .SetUserOverride(APreferences.Keg.UserName);

                return Mirilix.Core.Utilities.Text.DynamicTextTranslater
                    .Translate(pString, docName, docPath);
            }
            finally
            {
                Mirilix.Core.Utilities.Text.DynamicTextTranslater.ClearCustomFields();
                Mirilix.Core.Utilities.Text.DynamicTextTranslater.ClearUserOverride();
            }
        }
    }
}
