using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.TextData;
using DradeZa;

namespace Mirilix.Redline.Support.SpellCheck
{
    /// <summary>
    /// Wrapper class for the Hunspell library,
    /// provides a static (non-member) interface
    /// that we can easily switch out for another, similar library
    /// </summary>
    public class SpellChecker
    {
        /// <summary>
        /// A misspelt word with its location, either as rich-text indices or as a range of PDF
        /// characters.
        /// </summary>
        internal abstract class ASpellingWord
        {
            protected String m_sWord;

            public ASpellingWord(String pWord)
            {
                m_sWord = pWord;
            }

            public String Word
            {
                get { return m_sWord; }
            }
        }

        internal class RichTextSpellingWord : ASpellingWord
        {
            /* Fields */
            private Int32 m_iBegin;
            /// <summary>
            /// End is exclusive: it is the index of the character that broke the word, or of a
            /// dropped trailing apostrophe.
            /// </summary>
            private Int32 m_iEnd;

            /* Constructors */
            public RichTextSpellingWord(String pWord, Int32 pBegin, Int32 pEnd)
                : base(pWord)
            {
                m_iBegin = pBegin;
                m_iEnd = pEnd;
            }

            /* Properties */
            public Int32 Begin
            {
                get { return m_iBegin; }
            }
            public Int32 End
            {
                get { return m_iEnd; }
            }
        }

        internal class PDFTextDataSpellingWord : ASpellingWord
        {
            /* Fields */
            private PDFTextChar m_Begin;
            private PDFTextChar m_End;

            /* Constructors */
            public PDFTextDataSpellingWord(String pWord, PDFTextChar pBegin, PDFTextChar pEnd)
                : base(pWord)
            {
                m_Begin = pBegin;
                m_End = pEnd;
            }

            /* Properties */
            public PDFTextChar Begin
            {
                get { return m_Begin; }
            }
            public PDFTextChar End
            {
                get { return m_End; }
            }

            public Boolean Contains(PDFTextChar pCursor)
            {
                return ContainsPCursor(m_Begin, m_End, pCursor);
            }
        }

        [DllImport("Mirilix Spellcheck Library.dll")]
        private static extern System.IntPtr hunspell_initialize(string aff, string dict);
        [DllImport("Mirilix Spellcheck Library.dll")]
        private static extern void hunspell_uninitialize(System.IntPtr pHandle);

        [DllImport("Mirilix Spellcheck Library.dll")]
        private static extern int hunspell_spell(System.IntPtr pHandle, string word);
        [DllImport("Mirilix Spellcheck Library.dll")]
        private static extern int hunspell_suggest(System.IntPtr pHandle, string word, IntPtr slst);
        [DllImport("Mirilix Spellcheck Library.dll")]
        private static extern int hunspell_suggest_auto(System.IntPtr pHandle, string word, IntPtr slst);
        [DllImport("Mirilix Spellcheck Library.dll")]
        private static extern void hunspell_free_list(System.IntPtr pHandle, IntPtr slst, int n);
        [DllImport("Mirilix Spellcheck Library.dll")]
        private static extern void hunspell_suggest_free(System.IntPtr pHandle, IntPtr slst, int n);
        [DllImport("Mirilix Spellcheck Library.dll")]
        private static extern System.IntPtr hunspell_get_dic_encoding(System.IntPtr pHandle);
        [DllImport("Mirilix Spellcheck Library.dll")]
        private static extern int hunspell_add(System.IntPtr pHandle, string word);
        [DllImport("Mirilix Spellcheck Library.dll")]
        private static extern int hunspell_add_with_affix(System.IntPtr pHandle, string word, string example);

        /* Fields */
        private SpellDictionary m_Dictionary;
        private IntPtr m_Handle;
        private Encoding m_Encoding;
        private object m_oLock;

        /// <summary>
        /// The dictionary encoding is read once here, because suggestion bytes from the native
        /// library are decoded with it.
        /// </summary>
        public SpellChecker(SpellDictionary pDictionary)
        {
            m_Dictionary = pDictionary;
            m_Handle = hunspell_initialize(pDictionary.AffPath, pDictionary.DictPath);
            m_Encoding = Encoding.GetEncoding(GetDicEncoding());
            m_oLock = new Object();

            //add some words that are often capitalized
            hunspell_add(m_Handle, "Mirilix");
            hunspell_add(m_Handle, "PDF");
            hunspell_add(m_Handle, "Revu");

            //add some words from the preferences
            var ssArray = DradeZa.PreferenceKeg.GetSpellingCustomWords(pDictionary.Name);
            if (ssArray != null)
            {
                foreach (var sWord in ssArray)
                {
                    hunspell_add(m_Handle, sWord);
                }
            }

        }

        public void AddCustomWord(String pWord)
        {
            String[] ssArray;
            
            //check whether we already have the word, don't add duplicates
            ssArray = DradeZa.PreferenceKeg.GetSpellingCustomWords(m_Dictionary.Name);
            // The word goes into the preferences only once; a duplicate returns without touching
            // Hunspell either.
            if (ssArray != null && Array.IndexOf(ssArray, pWord) >= 0)
                return;

            DradeZa.PreferenceKeg.AddSpellingCustomWord(m_Dictionary.Name, pWord);
            lock (m_oLock)
            {
                hunspell_add(m_Handle, pWord);
            }
        }

        /// <summary>
        /// The native handle is released only by the finalizer.
        /// </summary>
        ~SpellChecker()
        {
            if (m_Handle != IntPtr.Zero)
            {
                hunspell_uninitialize(m_Handle);
            }
            m_Handle = IntPtr.Zero;
        }

        /// <summary>
        /// Returns true if the given word is known to the spelling dictionaries
        /// </summary>
        /// <param name="pWord"></param>
        /// <returns></returns>
        public Boolean IsCorrect(String pWord)
        {
            Boolean bResult;

            // All calls on the shared native handle are made under one lock.
            lock (m_oLock)
            {
                bResult = (hunspell_spell(m_Handle, pWord) != 0);
            }

            return bResult;
        }

        /// <summary>
        /// Returns an array of words that are similar to the given word
        /// </summary>
        /// <param name="pWord"></param>
        /// <returns></returns>
        public String[] GetSuggestions(String pWord)
        {
            String[] ssResult;

            lock (m_oLock)
            {
                //allocate memory to hold the result of our query, will be updated by the unmanaged DLL
                IntPtr ipPtr = Marshal.AllocHGlobal(IntPtr.Size);
                //try to find suggestions
                int i = hunspell_suggest(m_Handle, pWord, ipPtr);

                //get the values out, piecewise
                IntPtr ipResults = Marshal.ReadIntPtr(ipPtr);
                int iPtrSize = IntPtr.Size;
                // The suggestion count returned by the native call sets the size of the array;
                // zero gives an empty array.
                String[] ssReturn = new String[i];
                for (int iSuggestion = 0; iSuggestion < i; ++iSuggestion)
                {
                    //go and retrieve the next string out of the unmanaged DLL
                    IntPtr ipSuggestion = Marshal.ReadIntPtr(ipResults, iSuggestion * iPtrSize);
                    //prepare a variable to hold the result
                    //for Unicode, we need to retrieve the bytes, then decode to UTF-16 in C#. 
                    //Hunspell can potentially also return 8-bit chars, but then we are out of luck
                    //since Hunspell does not know the underlying encoding format
                    int iSuggestionPos = 0;
                    List<byte> suggestionBytesList = new List<byte>();
                    //repeat until we have terminal zero
                    byte nextByte = Marshal.ReadByte(ipSuggestion, iSuggestionPos++);
                    while (nextByte != (byte)0)
                    {
                        suggestionBytesList.Add(nextByte);
                        nextByte = Marshal.ReadByte(ipSuggestion, iSuggestionPos++);
                    }
                    byte[] suggestionBytes = suggestionBytesList.ToArray();
                    //convert to a C# string
                    ssReturn[iSuggestion] = m_Encoding.GetString(suggestionBytes);
                }

                // The native list is freed before the managed holder for its pointer.
                hunspell_free_list(m_Handle, ipPtr, i);
                Marshal.FreeHGlobal(ipPtr);

                ssResult = ssReturn;
            }

            return ssResult;
        }

        private String GetDicEncoding()
        {
            IntPtr ipResult = hunspell_get_dic_encoding(m_Handle);
            int iByteRead = 0;
            byte nextByte = Marshal.ReadByte(ipResult, iByteRead++);
            StringBuilder sbText = new StringBuilder();
            while (nextByte != 0)
            {
                // The encoding name is read as single-byte characters, one byte per char.
                sbText.Append((char)nextByte);
                nextByte = Marshal.ReadByte(ipResult, iByteRead++);
            }
            return sbText.ToString();
        }

        /// <summary>
        /// The list is cleared and refilled with misspelt words; pCursorPosition -1 means no
        /// cursor, otherwise the word holding the cursor is skipped.
        /// </summary>
        internal static void GenerateSpellingWords(Redline pRedline, List<RichTextSpellingWord> pSpellingWords, PDFRichText pText, Int32 pCursorPosition)
        {
            if (pSpellingWords.Count > 0)
            {
                pSpellingWords.Clear();
            }

            Int32 iTextBeginPos = 0; //Points to the beginning of of the current word
            Boolean bHasDigit = false;              //We don't spellcheck words that have numerical digits
            Boolean bAllCaps = true;                //Does our word consist only of upper case letters
            Boolean bCheckUppercaseWords = DradeZa.PreferenceKeg.SpellingCheckUppercase;
            StringBuilder sbCurrentWord = new StringBuilder();

            for (int i = 0; i < pText.Count; ++i)
            {
                RTChar oChar = pText[i];
                // Space, carriage return and punctuation end a word, but apostrophe, right single
                // quote and '@' stay inside it, and once a digit is seen punctuation no longer
                // breaks it.
                if (oChar.Char == ' ' || oChar.Char == '\r' || (!bHasDigit && 
                    Char.IsPunctuation(oChar.Char) && 
                    oChar.Char != '\'' && oChar.Char != '\u2019' && oChar.Char != '@'))
                {
                    //this character is breaking a word

                    //We should never spellcheck a word that has all caps
                    if (bAllCaps)
                    {
                        // bHasDigit doubles as the "do not check" flag, so an all-caps word sets
                        // it too.
                        bHasDigit = true;
                    }

                    String sCurrentWord = sbCurrentWord.ToString();
                    Int32 iWordEndPos = i;
                    if (sCurrentWord.EndsWith("\'"))
                    {
                        // A trailing apostrophe is cut off before checking, e.g. "dogs'" is
                        // checked as "dogs".
                        sCurrentWord = sCurrentWord.Substring(0, sCurrentWord.Length - 1);
                        iWordEndPos -= 1;
                    }

                    if (!bHasDigit)
                    {
                        // Cursor inside the word means iTextBeginPos <= cursor < i, e.g. word at
                        // 4..8 with cursor 6 is skipped.
                        if ((pCursorPosition == -1) || !((pCursorPosition >= iTextBeginPos) && (pCursorPosition < i)))
                        {
                            if (!pRedline.ActiveTextEditor.Checker.IsCorrect(sCurrentWord))
                            {
                                RichTextSpellingWord oWord = new RichTextSpellingWord(sCurrentWord, iTextBeginPos, iWordEndPos);
                                pSpellingWords.Add(oWord); //Don't spellcheck the word if the cursor is inside it
                            }
                        }
                    }
                    // The next word starts after the breaking character.
                    iTextBeginPos = i + 1;

                    sbCurrentWord.Length = 0;
                    bHasDigit = false;
                    bAllCaps = true;
                }
                else
                {
                    Char cNextChar = oChar.Char;
                    //convert the right single quote into an apostrophe, because it will be passed to hunspell,
                    //and hunspell only understands apostrophes
                    if (cNextChar == '\u2019')
                    {
                        cNextChar = '\'';
                    }
                    //append to the current word
                    sbCurrentWord.Append(cNextChar);

                    Int32 iCurrentWordLen = sbCurrentWord.Length;

                    //We should never spellcheck a word that has a number or a symbol
                    if (Char.IsNumber(cNextChar))
                    {
                        bHasDigit = true;
                    }
                    if (Char.IsSymbol(cNextChar))
                    {
                        bHasDigit = true;
                    }
                    if (cNextChar == '@')
                    {
                        bHasDigit = true;
                    }

                    //We should never spellcheck a word if it contains four characters and consists of 'http'
                    if ((iCurrentWordLen == 4)
                        && ((Char.ToLower(sbCurrentWord[0]) == 'h')
                        && (Char.ToLower(sbCurrentWord[1]) == 't')
                        && (Char.ToLower(sbCurrentWord[2]) == 't')
                        && (Char.ToLower(sbCurrentWord[3]) == 'p')
                        ))
                    {
                        bHasDigit = true;
                    }
                    //We should never spellcheck a word if it contains three characters and consists of 'www'
                    if ((iCurrentWordLen == 3)
                        && ((Char.ToLower(sbCurrentWord[0]) == 'w')
                        && (Char.ToLower(sbCurrentWord[1]) == 'w')
                        && (Char.ToLower(sbCurrentWord[2]) == 'w')
                        ))
                    {
                        bHasDigit = true;
                    }

                    //Check if the word is all uppercase
                    if (!Char.IsLetter(cNextChar))
                    {
                        bAllCaps = false;
                    }
                    else if (bCheckUppercaseWords || !Char.IsUpper(cNextChar))
                    {
                        bAllCaps = false;
                    }
                }
            }

            // Text that does not end in a breaker leaves a last word, which ends at the text
            // length.
            if (sbCurrentWord.Length > 0)
            {
                // this is the last word in the text, so process the remaining bytes  
                if (bAllCaps)
                {
                    bHasDigit = true;
                }

                String sLastWord = sbCurrentWord.ToString();
                Int32 iTextEndPos = pText.Count;
                if (!bHasDigit)
                {
                    if ((pCursorPosition == -1) || !((pCursorPosition >= iTextBeginPos) && (pCursorPosition < iTextEndPos)))
                    {
                        if (!pRedline.ActiveTextEditor.Checker.IsCorrect(sLastWord))
                        {
                            RichTextSpellingWord oWord = new RichTextSpellingWord(sLastWord, iTextBeginPos, iTextEndPos);
                            pSpellingWords.Add(oWord); //Don't spellcheck the word if the cursor is inside it
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks the PDF character chain: oCur marks where the word starts and oNext scans ahead
        /// until a space, letter, number or symbol character closes it.
        /// </summary>
        internal static void GenerateSpellingWords(
            Redline pRedline,
            PDFTextData pText,
            List<PDFTextDataSpellingWord> pSpellingWords,
            PDFTextChar pCursor)
        {
            if (pSpellingWords.Count > 0)
            {
                pSpellingWords.Clear();
            }

            PDFTextChar oCurrentWord = null;

            PDFTextChar oCur = pText.First;
            PDFTextChar oNext = oCur;
            Int32 iWordChars = 0;               //How many letters in the current word?
            Boolean bCheckUppercaseWords = DradeZa.PreferenceKeg.SpellingCheckUppercase;

            Boolean bWebLink = false;           //Are we in the middle of processing web link?

            while (oNext != null)
            {
                Boolean bSpace = (oNext.SpecialType & SpecialCharType.Space) == SpecialCharType.Space;
                Boolean bLetter = ((oNext.SpecialType & SpecialCharType.Letter) == SpecialCharType.Letter) &&
                                   oNext.Unicode != "'" && oNext.Unicode != "’" && oNext.Unicode != "@" && !bWebLink;
                Boolean bNumber = (oNext.SpecialType & SpecialCharType.Number) == SpecialCharType.Number;
                Boolean bSymbol = ((oNext.SpecialType & SpecialCharType.Symbol) == SpecialCharType.Symbol) && !bWebLink;
                // This is set only for a character flagged as space and not letter, number or
                // symbol.
                Boolean bPunctuation = (bSpace && !bLetter && !bNumber && !bSymbol);

                if ((bSpace || bLetter || bNumber || bSymbol)
                    && (!bSpace || !bSymbol))  //When we reach a symbol and a space, don't treat that combination as a single word
                {
                    if (bPunctuation) //Punctuation is always end of word, so include the punctuation in the word
                    {
                        // Punctuation is stepped over first so it falls inside the range being
                        // built.
                        oNext = oNext.Next;
                    }

                    if (oNext != oCur)
                    {
                        //Let's generate a string out of the characters
                        StringBuilder oSB = new StringBuilder();
                        oCurrentWord = oCur;
                        while (oCurrentWord != oNext)
                        {
                            String sUnicode = oCurrentWord.Unicode;

                            // The single right quote and common ligatures are expanded to plain
                            // letters so Hunspell can match them, e.g. the fi ligature becomes
                            // "fi".
                            if (sUnicode.Length == 1)
                            {
                                if (sUnicode[0] == '\u2019')
                                {
                                    sUnicode = "'";
                                }
                                if (sUnicode[0] == '\uFB00')
                                {
                                    sUnicode = "ff";
                                }
                                if (sUnicode[0] == '\uFB01')
                                {
                                    sUnicode = "fi";
                                }
                                if (sUnicode[0] == '\uFB03')
                                {
                                    sUnicode = "ffi";
                                }
                                if (sUnicode[0] == '\uFB04')
                                {
                                    sUnicode = "ffl";
                                }
                                if (sUnicode[0] == '\u0133')
                                {
                                    sUnicode = "ij";
                                }
                                if (sUnicode[0] == '\u01C9')
                                {
                                    sUnicode = "lj";
                                }
                            }

                            if (((oCurrentWord.SpecialType & SpecialCharType.Space) != SpecialCharType.Space) 
                                || ((oCurrentWord.SpecialType & SpecialCharType.Symbol) != SpecialCharType.Symbol))
                            {
                                oSB.Append(sUnicode);
                            }
                            

                            oCurrentWord = oCurrentWord.Next;
                        }

                        String sCurrentWord = oSB.ToString();
                        if (sCurrentWord.EndsWith("'"))
                        {
                            sCurrentWord = sCurrentWord.Substring(0, sCurrentWord.Length - 1);
                            if (!bPunctuation)
                            {
                                // When the trailing apostrophe is cut, the end of the range moves
                                // back one character so it is left out of the word range.
                                oNext = oNext.Previous;
                            }
                        }

                        // A web link or an empty word is never checked.
                        Boolean bContainsDigits = ((bWebLink) || String.IsNullOrEmpty(sCurrentWord));
                        if (!bContainsDigits)
                        {
                            Boolean bAllCaps = true;
                            foreach (Char cChar in sCurrentWord)
                            {
                                if (!Char.IsLetter(cChar))
                                {
                                    bAllCaps = false;
                                }
                                else if (bCheckUppercaseWords || !Char.IsUpper(cChar))
                                {
                                    bAllCaps = false;
                                }

                                //We should never spellcheck a word that has a number
                                if (Char.IsNumber(cChar))
                                {
                                    bContainsDigits = true;
                                    break;
                                }
                                if (Char.IsSymbol(cChar))
                                {
                                    bContainsDigits = true;
                                    break;
                                }

                                if (cChar == '@')
                                {
                                    bContainsDigits = true;
                                    break;
                                }
                            }

                            if (bAllCaps)   //We should never spellcheck a word that has all caps
                            {
                                bContainsDigits = true;
                            }
                        }

                        if (!bContainsDigits)
                        {
                            if ((pCursor == null) || !ContainsPCursor(oCur, oNext, pCursor))
                            {
                                if (!pRedline.ActiveTextEditor.Checker.IsCorrect(sCurrentWord))
                                {
                                    pSpellingWords.Add(new PDFTextDataSpellingWord(sCurrentWord, oCur, oNext));
                                }
                            }
                        }
                    }

                    // Punctuation has already advanced oNext, so it is advanced here only in the
                    // other case.
                    if (!bPunctuation)
                    {
                        oNext = oNext.Next;
                    }

                    oCur = oNext;

                    iWordChars = 0;
                    bWebLink = false;
                }
                else
                {
                    PDFTextChar oLast = oNext;
                    oNext = oNext.Next;
                    ++iWordChars;
                    // Only the third and fourth characters of a run are looked at, for "www" and
                    // "http".
                    switch (iWordChars)
                    {
                        case 3:
                            {
                                PDFTextChar oCharW3 = oLast;
                                PDFTextChar oCharW2 = oCharW3.Previous;
                                PDFTextChar oCharW1 = oCharW2.Previous;
                                //We should never spellcheck a word if it contains three characters and consists of 'www'
                                if (oCharW1.Unicode.ToLower() == "w"
                                    && oCharW2.Unicode.ToLower() == "w"
                                    && oCharW3.Unicode.ToLower() == "w")
                                {
                                    bWebLink = true;
                                }
                            }
                            break;

                        case 4:
                            {
                                PDFTextChar oCharH3 = oLast;
                                PDFTextChar oCharH2 = oCharH3.Previous;
                                PDFTextChar oCharH1 = oCharH2.Previous;
                                PDFTextChar oCharH0 = oCharH1.Previous;
                                //We should never spellcheck a word if it contains four characters and consists of 'http'
                                if (oCharH0.Unicode.ToLower() == "h"
                                    && oCharH1.Unicode.ToLower() == "t"
                                    && oCharH2.Unicode.ToLower() == "t"
                                    && oCharH3.Unicode.ToLower() == "p"
                                    )
                                {
                                    bWebLink = true;
                                }
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Searches from pBegin forward by Next, pBegin and pEnd included; pEnd must be reachable
        /// from pBegin.
        /// </summary>
        private static Boolean ContainsPCursor(PDFTextChar pBegin, PDFTextChar pEnd, PDFTextChar pCursor)
        {
            if (pCursor == pBegin)
            {
                return true;
            }

            PDFTextChar oParse = pBegin;
            do
            {
                oParse = oParse.Next;
                if (pCursor == oParse)
                {
                    return true;
                }
            } while (oParse != pEnd);

            return false;
        }
    }
}
