/*
 * Turns a zero-based index into label text from a PDF dictionary holding a style name, an optional
 * prefix and a start value, using the same keys and style codes as a PDF page-label dictionary.
 * The properties read and write those entries and drop any that equal a default, and Format
 * combines them with a base offset to produce the prefix plus a number. Static helpers convert
 * integers to and from Roman numerals and repeated-letter labels. They also expand dynamic text
 * through a shared translator whose state is set and cleared on each call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DradeZa;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using Mirilix.Utilities.Stamp;


namespace DradeZa.Util
{
    public class SequenceBuilder
    {
        /// <summary>
        /// Supplies the file name, path and document info for dynamic text; when it is null, text
        /// is left unchanged.
        /// </summary>
        protected Document m_oDoc;
        /// <summary>
        /// Backing store for all settings; BSISequenceItem adds its own keys to the same
        /// dictionary.
        /// </summary>
        internal PDFDictionary m_oDict;
        /// <summary>
        /// The index that formats as the start value; Format subtracts it from the index.
        /// </summary>
        private int m_iBase;

        /// <summary>
        /// Wraps an existing dictionary without checking its contents.
        /// </summary>
        internal SequenceBuilder(Document pDoc, PDFDictionary pDict, int pBase)
        {
            m_oDoc = pDoc;
            m_oDict = pDict;
            m_iBase = pBase;
        }
        /// <summary>
        /// Creates a dictionary holding only non-default entries: no S for style None, no P for an
        /// empty prefix and no St for a start of 1 or less.
        /// </summary>
        internal SequenceBuilder(Document pDoc, SequenceStyle pStyle, string pPrefix, int pStartAt)
        {
            m_oDoc = pDoc;
            m_oDict = new PDFDictionary();
            switch (pStyle) {
                case SequenceStyle.Number:
                    m_oDict["S"] = new PDFName("D", false);
                    break;
                case SequenceStyle.RomanSmall:
                    m_oDict["S"] = new PDFName("r", false);
                    break;
                case SequenceStyle.RomanBig:
                    m_oDict["S"] = new PDFName("R", false);
                    break;
                case SequenceStyle.LetterSmall:
                    m_oDict["S"] = new PDFName("a", false);
                    break;
                case SequenceStyle.LetterBig:
                    m_oDict["S"] = new PDFName("A", false);
                    break;
            }
            if (!string.IsNullOrEmpty(pPrefix)) {
                PDFTextString oTS = new PDFTextString(pPrefix);
                m_oDict["P"] = oTS.Encode();
            }
            if (pStartAt > 1) {
                m_oDict["St"] = new PDFNumber(pStartAt);
            }
            m_iBase = 0;
        }

        /// <summary>
        /// Returns the same dictionary the properties edit, not a copy.
        /// </summary>
        internal PDFDictionary GetDict()
        {
            return m_oDict;
        }

        /// <summary>
        /// Unknown or missing style names read as None; setting None removes the S entry.
        /// </summary>
        public SequenceStyle Style
        {
            get {
                PDFName oName = m_oDict["S"] as PDFName;
                string style = (oName == null) ? "" : oName.Value;
                if (style == null)
                    return SequenceStyle.None;
                switch (style) {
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
            set {
                switch (value) {
                    case SequenceStyle.None:
                        m_oDict.Remove("S");
                        break;
                    case SequenceStyle.Number:
                        m_oDict["S"] = new PDFName("D", false);
                        break;
                    case SequenceStyle.RomanBig:
                        m_oDict["S"] = new PDFName("R", false);
                        break;
                    case SequenceStyle.RomanSmall:
                        m_oDict["S"] = new PDFName("r", false);
                        break;
                    case SequenceStyle.LetterBig:
                        m_oDict["S"] = new PDFName("A", false);
                        break;
                    case SequenceStyle.LetterSmall:
                        m_oDict["S"] = new PDFName("a", false);
                        break;
                }
            }
        }
        /// <summary>
        /// Stored under P as an encoded PDF text string; empty when absent.
        /// </summary>
        public string Prefix
        {
            get {
                PDFString oPrefix = m_oDict["P"] as PDFString;
                return (oPrefix == null) ? "" : new PDFTextString(oPrefix).Value;
            }
            set {
                if (string.IsNullOrEmpty(value))
                    m_oDict.Remove("P");
                else
                    m_oDict["P"] = new PDFTextString(value).Encode();
            }
        }
        /// <summary>
        /// A stored start of 0 or less is removed from the dictionary on read and treated as 1, so
        /// reading this property can change the dictionary.
        /// </summary>
        public int Start
        {
            get {
                PDFNumber pdfNum = m_oDict["St"] as PDFNumber;
                if (pdfNum != null) {
                    if (pdfNum.ValueInt <= 0) {
                        m_oDict.Remove("St");
                        return 1;
                    }
                    return pdfNum.ValueInt;
                }
                return 1;
            }
            // Negative values are ignored; 0 and 1 both clear the entry, which then reads back as
            // 1.
            set {
                if (value < 0)
                    return;
                if (value <= 1)
                    m_oDict.Remove("St");
                else
                    m_oDict["St"] = new PDFNumber(value);
            }
        }
        /// <summary>
        /// Builds the prefix plus a number from the dictionary, where value = index - base + start.
        /// Example: index 0, base 0 and start 1 give 1, so style r yields "i" and style A yields
        /// "A". An unknown or missing style returns only the prefix.
        /// </summary>
        public virtual string Format(int pIndex)
        {
            PDFName oName = m_oDict["S"] as PDFName;
            string sStyle = (oName == null) ? "" : oName.Value;
            PDFString oPrefix = m_oDict["P"] as PDFString;
            // Control characters are filtered from the prefix before dynamic-text processing.
            string sPrefix = (oPrefix == null) ? "" : PDFTextString.FilterCtrlChars(new PDFTextString(oPrefix).Value);
            int iStart = 1;
            PDFNumber pdfNum = m_oDict["St"] as PDFNumber;
            if (pdfNum != null) {
                if (pdfNum.ValueInt <= 0)
                    m_oDict.Remove("St");
                else
                    iStart = pdfNum.ValueInt;
            }
            int iVal = pIndex - m_iBase + iStart;
            string sEnc;
            if (sPrefix != null)
                sEnc = ProcessDynamicText(m_oDoc, sPrefix);
            else
                sEnc = string.Empty;
            switch (sStyle) {
                case "D":
                    sEnc += iVal.ToString();
                    break;
                case "R":
                    sEnc += IntToRoman(true, iVal);
                    break;
                case "r":
                    sEnc += IntToRoman(false, iVal);
                    break;
                case "A":
                    sEnc += IntToLetter(true, iVal);
                    break;
                case "a":
                    sEnc += IntToLetter(false, iVal);
                    break;
            }
            return sEnc;
        }
        /// <summary>
        /// Returns the input unchanged for a null document or an empty string. Otherwise it loads
        /// the document's info fields and the user-name override into the static translator,
        /// translates, and clears both in finally, so they never carry over to a later call, even
        /// when translation throws.
        /// </summary>
        protected static string ProcessDynamicText(Document pDoc, string pString)
        {
            if (pDoc == null)
                return pString;
            if (string.IsNullOrEmpty(pString))
                return pString;
            string sFName;
            string sFPath;
            // Remote documents supply only a name; the path is empty.
            if (pDoc.IsRemote) {
                sFName = pDoc.RemoteDocument.RemoteFileName;
                sFPath = string.Empty;
            } else {
                sFName = System.IO.Path.GetFileName(pDoc.LocalFileName);
                sFPath = System.IO.Path.GetFullPath(pDoc.LocalFileName);
            }
            try {
                if (pDoc.DocumentInfo != null) {
                    var dictBuiltInCustomInfoFields = pDoc.DocumentInfo.GetBuiltAllInInfo();
                    DynamicTextTranslater.SetCustomFields(dictBuiltInCustomInfoFields);
                }
                DynamicTextTranslater.SetUserOverride(DradeZa.PreferenceKeg.UserName);
                return DynamicTextTranslater.Translate(pString, sFName, sFPath);
            } finally {
                DynamicTextTranslater.ClearCustomFields();
                DynamicTextTranslater.ClearUserOverride();
            }
        }
        /// <summary>
        /// Repeats one letter once for each completed run of 26: 1 gives A, 26 gives Z, 27 gives
        /// AA, 29 gives CC and 53 gives AAA.
        /// </summary>
        protected static string IntToLetter(bool pUpper, int val)
        {
            int iCase = pUpper ? 65 : 97;
            int iSeries = (val - 1) / 26 + 1;
            int iChar = (val - 1) % 26;
            string sEnc = new string((char)(iCase + iChar), iSeries);
            return sEnc;
        }
        /// <summary>
        /// Inverse of IntToLetter for lower-case text: every character must match the first, and
        /// the value is (length - 1) * 26 plus the letter's position. Example: "cc" gives 26 + 3 =
        /// 29. Empty text fails.
        /// </summary>
        protected static bool TryLetterToInt(string pText, out int pVal)
        {
            pVal = 0;
            int iCase = 97;
            int iLen = pText.Length;
            if (iLen == 0)
                return false;
            char cChar = pText[0];
            for (int idx = 1; idx < iLen; ++idx)
                if (pText[idx] != cChar)
                    return false;
            int iEnc = cChar - iCase + 1;
            pVal = (iLen - 1) * 26 + iEnc;
            return true;
        }


        /// <summary>
        /// None stores no S entry and formats with no number.
        /// </summary>
        public enum SequenceStyle
        {
            None = 0,
            Number = 1,
            RomanSmall = 2,
            RomanBig = 3,
            LetterSmall = 4,
            LetterBig = 5
        }


        /// <summary>
        /// Appends one decimal digit in Roman form using the ones, fives and tens characters of its
        /// place: 4 is ones then fives, 9 is ones then tens, and 6 to 8 are fives followed by ones.
        /// A digit of 0 appends nothing.
        /// </summary>
        protected static void BuildRome(System.Text.StringBuilder sb, int pCount, char pOnes, char pFives, char pTens)
        {
            switch (pCount) {
                case 0:
                    return;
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
            }

        }
        /// <summary>
        /// Splits the value into thousands, hundreds, tens and ones; thousands become repeated M,
        /// and each other digit goes through BuildRome with its place's characters. Example: 1994
        /// gives M, CM, XC and IV, so MCMXCIV.
        /// </summary>
        protected static string IntToRoman(bool pUpper, int val)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            int iTho = val / 1000;
            int iHun = (val % 1000) / 100;
            int iTen = (val % 100) / 10;
            int iOne = val % 10;
            if (pUpper) {
                if (iTho > 0)
                    sb.Append(new string('M', iTho));
                BuildRome(sb, iHun, 'C', 'D', 'M');
                BuildRome(sb, iTen, 'X', 'L', 'C');
                BuildRome(sb, iOne, 'I', 'V', 'X');
            } else {
                if (iTho > 0)
                    sb.Append(new string('m', iTho));
                BuildRome(sb, iHun, 'c', 'd', 'm');
                BuildRome(sb, iTen, 'x', 'l', 'c');
                BuildRome(sb, iOne, 'i', 'v', 'x');
            }
            return sb.ToString();
        }
        /// <summary>
        /// Reads lower-case Roman numerals left to right, adding each value; when a value exceeds
        /// the one before it, the earlier addition is undone and the difference is added instead.
        /// Example: "xiv" adds 10, then 1, then for v removes 1 and adds 5 - 1 = 4, giving 14. Any
        /// other character fails.
        /// </summary>
        protected static bool TryRomanToInt(string pRoman, out int pVal)
        {
            pVal = 0;
            int prevVal = -1;
            foreach (char ch in pRoman) {
                int curVal;
                switch (ch) {
                    case 'i':
                        curVal = 1;
                        break;
                    case 'v':
                        curVal = 5;
                        break;
                    case 'x':
                        curVal = 10;
                        break;
                    case 'l':
                        curVal = 50;
                        break;
                    case 'c':
                        curVal = 100;
                        break;
                    case 'd':
                        curVal = 500;
                        break;
                    case 'm':
                        curVal = 1000;
                        break;
                    default:
                        return false;
                }
                // prevVal takes the larger value, so the next character is compared against it.
                if (prevVal > 0 && prevVal < curVal) {
                    int temp = prevVal;
                    pVal -= temp;
                    prevVal = curVal;
                    curVal -= temp;
                } else
                    prevVal = curVal;
                pVal += curVal;
            }
            return true;
        }
    }
}
