/*
 * Wraps a native Hunspell instance built from one dictionary's .aff and .dic files, and scans two
 * kinds of text for misspelled words. Words are passed to native code as zero-terminated byte
 * copies in the dictionary's own encoding. Spelling, suggestion and word-adding calls on that
 * instance are made under one lock. Two static scans split text into words: rich text, indexed by
 * position, and page text, a linked chain of characters. They skip tokens holding digits, symbols,
 * '@', a www or http prefix, or only capitals, and ask Redline.Core.SpellManager.Checker about the
 * rest. Each scan clears the caller's list and fills it with the words judged wrong, together with
 * their bounds.
 */
namespace Mirilix.Framework.Support.SpellCheck {
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Runtime.InteropServices;
    using DradeZa.Fonts.RichText;
    using DradeZa.Fonts.TextData;
    using DradeZa;
    using Mirilix.Fonts;

    /// <summary>
    /// A spell-check engine.
    /// </summary>
    public class SpellChecker {

        /// <summary>
        /// Represents a word that was marked as misspelled. Includes a begin and end position.
        /// </summary>
        public class RichTextSpellingWord : ASpellingWord {
            int mi_Begin;
            int mi_End;

            /// <summary>
            /// Begin is the index of the word's first character in the rich text; End is the index
            /// of the terminating space, CR or punctuation, or of a dropped trailing apostrophe, so
            /// the word covers [Begin, End).
            /// </summary>
            public RichTextSpellingWord(string pWord, int pBegin, int pEnd)
                : base(pWord) {
                this.mi_Begin = pBegin;
                this.mi_End = pEnd;
            }

            public int Begin {
                get { return this.mi_Begin; }
            }

            public int End {
                get { return this.mi_End; }
            }
        }

        /// <summary>
        /// Represents a word that was marked as misspelled. Includes the PDFTextChar objects that are used before and after the word.
        /// </summary>
        public class PDFTextDataSpellingWord : ASpellingWord {
            /// <summary>
            /// Begin is the word's first character node; End is the first node not in the word,
            /// usually the boundary character that ended it or the trailing apostrophe that was
            /// dropped.
            /// </summary>
            PDFTextChar mo_Begin;
            PDFTextChar mo_End;

            public PDFTextDataSpellingWord(string pWord, PDFTextChar pBegin, PDFTextChar pEnd)
                : base(pWord) {
                this.mo_Begin = pBegin;
                this.mo_End = pEnd;
            }

            public PDFTextChar Begin {
                get { return this.mo_Begin; }
            }

            public PDFTextChar End {
                get { return this.mo_End; }
            }

            /// <summary>
            /// True when the cursor is Begin, End or any node between them, so a cursor on the
            /// boundary character just after the word counts as inside it.
            /// </summary>
            public bool Contains(PDFTextChar pCursor) {
                return SpellChecker.IsNodeBetween(this.mo_Begin, this.mo_End, pCursor);
            }
        }

        /// <summary>
        /// Base of both word kinds; it holds only the text that was checked, after ’ was turned
        /// into ' and, for page text, ligatures were expanded.
        /// </summary>
        public abstract class ASpellingWord {
            protected string m_sWord;

            public ASpellingWord(string pWord) {
                this.m_sWord = pWord;
            }

            public string Word {
                get { return this.m_sWord; }
            }
        }


        #region Statics

        // PInvoke Calls
        [DllImport("Mirilix Spellcheck Library.dll")]
        static extern IntPtr hunspell_initialize(string aff_file_path, string dict_file_path);

        [DllImport("Mirilix Spellcheck Library.dll")]
        static extern void hunspell_uninitialize(IntPtr pInstance);

        /// <summary>
        /// Returns nonzero when the word is known; IsCorrect turns that into a bool.
        /// </summary>
        [DllImport("Mirilix Spellcheck Library.dll")]
        static extern int hunspell_spell(IntPtr pInstance, IntPtr pWord);

        /// <summary>
        /// As GetSuggestions reads it, this writes the address of an array of string pointers into
        /// the slot pWordList points to, and returns how many strings there are.
        /// </summary>
        [DllImport("Mirilix Spellcheck Library.dll")]
        static extern int hunspell_suggest(IntPtr pInstance, IntPtr pWord, IntPtr pWordList);

        [DllImport("Mirilix Spellcheck Library.dll")]
        static extern int hunspell_suggest_auto(IntPtr pInstance, IntPtr pWord, IntPtr pWordList);

        [DllImport("Mirilix Spellcheck Library.dll")]
        static extern void hunspell_free_list(IntPtr pInstance, IntPtr pWordList, int pCount);

        [DllImport("Mirilix Spellcheck Library.dll")]
        static extern void hunspell_suggest_free(IntPtr pInstance, IntPtr pWordList, int pCount);

        [DllImport("Mirilix Spellcheck Library.dll")]
        static extern IntPtr hunspell_get_dic_encoding(IntPtr pInstance);

        [DllImport("Mirilix Spellcheck Library.dll")]
        static extern int hunspell_add(IntPtr pInstance, IntPtr pWord);

        [DllImport("Mirilix Spellcheck Library.dll")]
        static extern int hunspell_add_with_affix(IntPtr pInstance, IntPtr pWord, string pExample);


        /// <summary>
        /// Tests whether a given cursor is between, or equal to, a given range.
        /// </summary>
        private static bool IsNodeBetween(PDFTextChar pStart, PDFTextChar pEnd, PDFTextChar pCursor) {
            // The start matches at once; otherwise the walk follows Next and compares each node
            // with the cursor before testing for the end, so pEnd is inclusive. pEnd must lie
            // after pStart along Next.
            if (pCursor == pStart) return true;

            PDFTextChar node = pStart;
            while (true) {
                node = node.Next;

                if (pCursor == node)
                    return true;
                if (node == pEnd)
                    return false;
            }
        }

        /// <summary>
        /// Word-break flags of a page character, from the types the text engine gives it: a
        /// phantom space or line end falls after the character (a soft boundary, the character
        /// stays in the word); a punctuation character ends the word before it (flagged UpperCase,
        /// so apostrophes and '@' can be let through); a space or tab ends it as punctuation
        /// does; ':' and '/' join the parts of a web address.
        /// </summary>
        private static PDFTextCharFlags GetTextCharFlags(PDFTextChar pChar) {
            PDFTextCharFlags flags = 0;
            if (pChar.IsEOL || pChar.IsPhantomSpace)
                flags |= PDFTextCharFlags.SoftWordBoundaryChar;
            if (pChar.IsPunctuation)
                flags |= PDFTextCharFlags.UpperCase;
            if (pChar.IsSpace || pChar.IsTab)
                flags |= PDFTextCharFlags.Punctuation;
            // These two get their flag even when the character also carries others; inside a web
            // address the page scan ignores this flag.
            if (pChar.Unicode == ":" || pChar.Unicode == "/")
                flags |= PDFTextCharFlags.HTTPChar;
            return flags;
        }

        /// <summary>
        /// Tests whether a given character lies in a symbol-like unicode range.
        /// </summary>
        private static bool IsCharUppercase(char a) {
            // Both scans treat a word holding a character from one of these ranges as not
            // checkable.
            UnicodeRangeEnu unicodeID = CharCatalog.LookupUnicodeRange(a);
            switch (unicodeID) {
                case UnicodeRangeEnu.SuperscriptsAndSubscripts:
                case UnicodeRangeEnu.LetterlikeSymbols:
                case UnicodeRangeEnu.NumberForms:
                case UnicodeRangeEnu.Arrows:
                case UnicodeRangeEnu.MathematicalOperators:
                    return true;
            }

            return false;
        }

        #endregion

        #region Private Variables

        SpellDictionary mo_Dictionary;
        /// <summary>
        /// Native instance handle; zero once the finalizer has released it.
        /// </summary>
        IntPtr portableObject; // native pointer
        /// <summary>
        /// Dictionary encoding, used both to send words and to read suggestions back.
        /// </summary>
        Encoding encoder;
        /// <summary>
        /// Serialises spelling, suggestion and add calls on the native instance.
        /// </summary>
        object portableObjectLock = new object();

        #endregion

        public SpellChecker(SpellDictionary pDictionary) {
            this.mo_Dictionary = pDictionary;
            // The native instance must exist first, because the encoding query and every word
            // added below need it.
            this.portableObject = SpellChecker.hunspell_initialize(pDictionary.AffPath, pDictionary.DictPath);

            // Native names may lack the hyphen .NET expects. For example, "ISO8859-1" has length
            // 9, starts with ISO and has '8' at index 3, so it becomes "ISO-8859-1".
            string encoding = GetDictionaryEncoding();
            if (encoding.Length > 4 && encoding.StartsWith("ISO") && encoding[3] != '-') {
                encoding = encoding.Insert(3, "-");
            }

            // An unknown name is reported and UTF-8 is used instead, so the encoder is set before
            // the words below are encoded.
            try {
                this.encoder = Encoding.GetEncoding(encoding);
            } catch (Exception objError) {
                DradeZa.Util.PDFUtil.Report.Err(objError);
                this.encoder = Encoding.UTF8;
            }

            //These are our custom words
            AddCustomWordInternal("Mirilix");
            AddCustomWordInternal("PDF");
            AddCustomWordInternal("Revu");
            AddCustomWordInternal("Vu");
            AddCustomWordInternal("FileNoExt");
            AddCustomWordInternal("mm");
            AddCustomWordInternal("mmm");
            AddCustomWordInternal("mmmm");
            AddCustomWordInternal("dd");
            AddCustomWordInternal("yy");
            AddCustomWordInternal("yyyy");
            AddCustomWordInternal("HH");
            AddCustomWordInternal("MM");
            AddCustomWordInternal("SS");

            // Add custom words based on the dictionary.
            switch (pDictionary.Name) {
                case "en-us":
                    //Custom English Word
                    AddCustomWordInternal("soffit");
                    break;
                default:
                    break;
            }

            //These are our user's additional words.
            string[] localCustomWords = DradeZa.APreferences.Keg.GetSpellingCustomWords(this.mo_Dictionary.Name);
            if (localCustomWords != null) {
                foreach (string word in localCustomWords) {
                    AddCustomWordInternal(word);
                }
            }
        }

        /// <summary>
        /// Adds a custom word for this dictionary to the save preferences and the dictionary.
        /// </summary>
        public void AddCustomWord(string pWord) {
            // Only the saved list is checked for duplicates; a built-in word is still saved and
            // added again.
            string[] localCustomWords = DradeZa.APreferences.Keg.GetSpellingCustomWords(this.mo_Dictionary.Name);
            if (localCustomWords != null && Array.IndexOf(localCustomWords, pWord) >= 0)
                return;

            // The word is saved first, then added to the live instance so it counts at once.
            DradeZa.APreferences.Keg.AddSpellingCustomWord(this.mo_Dictionary.Name, pWord);
            AddCustomWordInternal(pWord);
        }

        /// <summary>
        /// Adds a word to the dictionary without saving
        /// </summary>
        private void AddCustomWordInternal(string pWord) {
            // The copy is made outside the lock because it only uses the encoder; it is freed
            // after the lock is released.
            IntPtr wordPtr = AllocString(pWord);
            lock (this.portableObjectLock) {
                hunspell_add(this.portableObject, wordPtr);
            }
            FreeString(wordPtr);
        }

        /// <summary>
        /// The native instance is released only when the garbage collector finalizes this object;
        /// SpellManager just drops old checkers when it replaces or unloads them.
        /// </summary>
        ~SpellChecker() { 
            if (this.portableObject != IntPtr.Zero)
                SpellChecker.hunspell_uninitialize(this.portableObject);

            this.portableObject = IntPtr.Zero;
        }

        /// <summary>
        /// Copies a System String to unmanaged memory.
        /// </summary>
        private IntPtr AllocString(string pWord) {
            // Example: "dog" in UTF-8 gives 3 bytes, so 4 bytes are allocated and index 3 gets the
            // zero terminator. The caller must release the block with FreeString.
            byte[] data = this.encoder.GetBytes(pWord);

            int size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(byte)) * (data.Length + 1);
            IntPtr result = Marshal.AllocHGlobal(size);

            Marshal.Copy(data, 0, result, data.Length);
            Marshal.WriteByte(result, size - 1, 0);

            return result;
        }

        /// <summary>
        /// Frees a pointer copied to unmanaged memory.
        /// </summary>
        private void FreeString(IntPtr pWord) {
            Marshal.FreeHGlobal(pWord);
        }

        /// <summary>
        /// Returns a System.String from null terminated unmanaged memory.
        /// </summary>
        private string ToString(IntPtr pWord) {
            // Counts bytes through the zero terminator, copies that many and decodes them with the
            // dictionary encoding.
            int i = 0;

            while (Marshal.ReadByte(pWord, i++) != 0)
                ;

            byte[] objBytes = new byte[i];

            Marshal.Copy(pWord, objBytes, 0, i);
            return this.encoder.GetString(objBytes);
        }   
        
        /// <summary>
        /// Tests a given word to determine if it is spelled correctly.
        /// </summary>
        public bool IsCorrect(string pWord) {
            // The copy is allocated inside the lock and freed in finally, so it is released even
            // if the native call throws.
            lock (this.portableObjectLock) {
                IntPtr unmanagedWord = AllocString(pWord);
                try {
                    return (SpellChecker.hunspell_spell(this.portableObject, unmanagedWord) != 0);
                } finally {
                    FreeString(unmanagedWord);
                }
            }
        }

        /// <summary>
        /// Returns a list of suggested replacements for a given misspelled word.
        /// </summary>
        public string[] GetSuggestions(string pWord) {
            lock (this.portableObjectLock) {
                // Pointer-sized slot that the native call fills with the address of its suggestion
                // array.
                IntPtr resultsPtrPtr = Marshal.AllocHGlobal(IntPtr.Size);
                IntPtr unmanaged = AllocString(pWord);
                // The word copy is only needed for this call and is freed right after it.
                int count = hunspell_suggest(this.portableObject, unmanaged, resultsPtrPtr);
                FreeString(unmanaged);
                IntPtr resultsPtr = Marshal.ReadIntPtr(resultsPtrPtr);
                int size = IntPtr.Size;
                string[] array = new string[count];
                // Each element is a pointer to a zero-terminated string; its bytes are gathered up
                // to the terminator and decoded with the dictionary encoding.
                for (var i = 0; i < count; ++i) {
                    IntPtr strPtr = Marshal.ReadIntPtr(resultsPtr, i * size);
                    int cur = 0;
                    List<byte> list = new List<byte>();
                    byte current = Marshal.ReadByte(strPtr, cur++);
                    while (current != 0) {
                        list.Add(current);
                        current = Marshal.ReadByte(strPtr, cur++);
                    }
                    var bytes = list.ToArray();
                    array[i] = this.encoder.GetString(bytes);
                }
                // The native side is asked to release the suggestion list, and then the managed
                // slot is freed.
                SpellChecker.hunspell_free_list(this.portableObject, resultsPtrPtr, count);

				Marshal.FreeHGlobal (resultsPtrPtr);

				return array;
			}
		}

		/// <summary>
		/// Get the dictionary's name so we can map it to native .NET encoding.
		/// </summary>
        private string GetDictionaryEncoding() {
            // Each byte becomes one char, so the name is read as single-byte text.
            IntPtr ptr = SpellChecker.hunspell_get_dic_encoding(this.portableObject);
            int i = 0;
            byte obj = Marshal.ReadByte (ptr, i++);
            StringBuilder strName = new StringBuilder();
            while (obj != 0) {
                strName.Append((char)obj);
                obj = Marshal.ReadByte(ptr, i++);
            }

            return strName.ToString();
        }

        #region Static Methods

        /// <summary>
        /// Finds all replaceable words in a RichText
        /// </summary>
        public static void RichTextSpellCheck(List<RichTextSpellingWord> pWords, PDFRichText pRichText, int pSkipPosition) {
            // The caller's list is reused, so results never pile onto an earlier scan.
            if (pWords.Count > 0)
                pWords.Clear();

            // startPosition is the index where the current word began. foundChar marks the word as
            // not to be checked. foundUpper stays true only while every character so far is an
            // uppercase letter and uppercase checking is off.
            int startPosition = 0;
            bool foundChar = false;
            bool foundUpper = true;

            // When this preference is on, foundUpper drops at the first letter, so all-capital
            // words are checked too.
            bool uppercaseAllowed = DradeZa.APreferences.Keg.SpellingCheckUppercase;

            var charBuilder = new StringBuilder();
            for (int n = 0; n < pRichText.Count; n++) {
                var nextChar = pRichText[n];

                if (nextChar.Char == ' ' || nextChar.Char == '\r' ||
                    (!foundChar && Char.IsPunctuation(nextChar.Char) &&
                    nextChar.Char != '\'' && nextChar.Char != '’' && nextChar.Char != '@')) {
                    // An all-capital word, or the empty word between two separators in a row, is
                    // marked skipped here.
                    if (foundUpper)
                        foundChar = true;

                    string word = charBuilder.ToString();
                    int endPosition = n;

                    // A trailing apostrophe is dropped (’ was already stored as ') and End moves
                    // back onto it. For example, "dogs' " gives the word "dogs" with Begin 0 and
                    // End 4.
                    if (word.EndsWith("'")) {
                        word = word.Substring(0, word.Length - 1);
                        endPosition--;
                    }

                    if (!foundChar) {
                        // The word is checked unless pSkipPosition lies in [startPosition, n); a
                        // value of -1 checks every word.
                        if ((pSkipPosition == -1 || pSkipPosition < startPosition || pSkipPosition >= n)
                            && !Redline.Core.SpellManager.Checker.IsCorrect(word)) {
                            pWords.Add(new SpellChecker.RichTextSpellingWord(word, startPosition, endPosition));
                        }
                    }

                    startPosition = n + 1;
                    charBuilder.Length = 0;
                    foundChar = false;
                    foundUpper = true;
                } else {
                    char unicodeChar = nextChar.Char;
                    // The typographic apostrophe is stored as ' so the dictionary sees one form.
                    if (unicodeChar == '’')
                        unicodeChar = '\'';

                    charBuilder.Append(unicodeChar);

                    int stringLength = charBuilder.Length;

                    if (Char.IsNumber(unicodeChar)) foundChar = true;
                    if (Char.IsSymbol(unicodeChar)) foundChar = true;
                    if (SpellChecker.IsCharUppercase(unicodeChar)) foundChar = true;
                    if (unicodeChar == '@') foundChar = true;
                    if (stringLength == 4 && Char.ToLower(charBuilder[0]) == 'h' && Char.ToLower(charBuilder[1]) == 't' && Char.ToLower(charBuilder[2]) == 't' && Char.ToLower(charBuilder[3]) == 'p') foundChar = true;
                    if (stringLength == 3 && Char.ToLower(charBuilder[0]) == 'w' && Char.ToLower(charBuilder[1]) == 'w' && Char.ToLower(charBuilder[2]) == 'w') foundChar = true;

                    if (!Char.IsLetter(unicodeChar))
                        foundUpper = false;
                    // If a word is entirely uppercase, we assume it's for effect and
                    // don't typically mark it as a misspelling.
                    else if (uppercaseAllowed || !Char.IsUpper(unicodeChar))
                        foundUpper = false;
                }
            }

            // Final word?
            if (charBuilder.Length > 0) {
                // Text after the last separator is handled the same way, with the text's length as
                // End and as the upper bound of the skip range.
                if (foundUpper)
                    foundChar = true;

                string word = charBuilder.ToString();

                int endPosition = pRichText.Count;
                if (!foundChar) {
                    if ( (pSkipPosition == -1 || pSkipPosition < startPosition || pSkipPosition >= endPosition)
                        && !Redline.Core.SpellManager.Checker.IsCorrect(word) ) {
                        pWords.Add(new SpellChecker.RichTextSpellingWord(word, startPosition, endPosition));
                    }
                }
            }
        }

        /// <summary>
        /// Finds all replaceable words in a PDF Text Data
        /// </summary>
        public static void PDFTextDataSpellCheck(PDFTextData pTextData, List<PDFTextDataSpellingWord> pWords, PDFTextChar pSkipNode) {
            if (pWords.Count > 0)
                pWords.Clear();

            // startNode is the first node of the current word and endNode the node being examined;
            // a word is the nodes from startNode up to but not including endNode.
            PDFTextChar endNode;
            PDFTextChar startNode = endNode = pTextData.First;
            PDFTextChar currNode;

            // Counts nodes advanced since the word began, so a www or http prefix can be spotted;
            // foundHTTP then holds until the word ends.
            int stringLength = 0;

            bool foundChar, foundUpper, foundHTTP = false;
            bool uppercaseAllowed = DradeZa.APreferences.Keg.SpellingCheckUppercase;

            while (endNode != null) {
                PDFTextCharFlags specialChar = GetTextCharFlags(endNode);

                foundChar = ((specialChar & PDFTextCharFlags.SoftWordBoundaryChar) == PDFTextCharFlags.SoftWordBoundaryChar);
                // Punctuation other than apostrophes and '@' ends the word before this node,
                // except inside a web address.
                foundUpper = (((specialChar & PDFTextCharFlags.UpperCase) == PDFTextCharFlags.UpperCase) && endNode.Unicode != "'" && endNode.Unicode != "’" && endNode.Unicode != "@" && !foundHTTP);
                bool foundPunctuation = ((specialChar & PDFTextCharFlags.Punctuation) == PDFTextCharFlags.Punctuation);
                // ':' and '/' end a word like punctuation unless a www or http prefix was seen.
                bool foundHTTPChar = ((specialChar & PDFTextCharFlags.HTTPChar) == PDFTextCharFlags.HTTPChar && !foundHTTP);
                // foundEnd means a soft boundary on a node that is neither punctuation nor space,
                // so the node itself belongs to the word and endNode is moved past it before the
                // word is built.
                bool foundEnd = foundChar && (!foundUpper && !foundPunctuation);

                // Any flag ends the word, except a ':' or '/' that also sits at a soft boundary
                // while no web prefix was seen.
                if ((foundChar || foundUpper || foundPunctuation || foundHTTPChar) && !(foundChar && foundHTTPChar)) {
                    if (foundEnd) {
                        endNode = endNode.Next;
                    }

                    // Two boundaries in a row leave startNode equal to endNode, and no word is
                    // built.
                    if (endNode != startNode) {
                        var charBuilder = new StringBuilder();
                        for (currNode = startNode; currNode != endNode; currNode = currNode.Next) {
                            string strChar = currNode.Unicode;

                            if (strChar.Length == 1) {
                                if (strChar[0] == '’')
                                    strChar = "'";
                                if (strChar[0] == '\uFB00')
                                    strChar = "ff";
                                if (strChar[0] == '\uFB01')
                                    strChar = "fi";
                                if (strChar[0] == '\uFB03')
                                    strChar = "ffi";
                                if (strChar[0] == '\uFB04')
                                    strChar = "ffl";
                                if (strChar[0] == '\u0133')
                                    strChar = "ij";
                                if (strChar[0] == '\u01C9')
                                    strChar = "lj";
                            }

                            // A character is left out only when it is both a soft boundary and ':'
                            // or '/'.
                            if ((GetTextCharFlags(currNode) & PDFTextCharFlags.SoftWordBoundaryChar) != PDFTextCharFlags.SoftWordBoundaryChar ||
                                (GetTextCharFlags(currNode) & PDFTextCharFlags.HTTPChar) != PDFTextCharFlags.HTTPChar)
                                charBuilder.Append(strChar);
                        }

                        string word = charBuilder.ToString();
                        // A trailing apostrophe is dropped. At a hard boundary, endNode steps back
                        // onto it, so End is the apostrophe. The scan then resumes at the boundary
                        // node, which yields an empty token.
                        if (word.EndsWith("'")) {
                            word = word.Substring(0, word.Length - 1);
                            if (!foundEnd)
                                endNode = endNode.Previous;
                        }

                        // Words inside a web address and empty words are never checked.
                        bool ignoreWord = foundHTTP || String.IsNullOrEmpty(word);

                        if (!ignoreWord) {
                            bool allUppercase = true;

                            // Any digit, symbol, '@' or symbol-range character stops the loop and
                            // skips the word. allUppercase survives only a full pass over capital
                            // letters with uppercase checking off.
                            foreach (char c in word) {
                                if (!Char.IsLetter(c))
                                    allUppercase = false;
                                // If a word is entirely uppercase, we assume it's for
                                // effect and don't typically mark it as a misspelling.
                                else if (uppercaseAllowed || !Char.IsUpper(c))
                                    allUppercase = false;

                                if (Char.IsNumber(c)) {
                                    ignoreWord = true;
                                    break;
                                }
                                if (Char.IsSymbol(c)) {
                                    ignoreWord = true;
                                    break;
                                }
                                if (c == '@') {
                                    ignoreWord = true;
                                    break;
                                }
                                if (SpellChecker.IsCharUppercase(c)) {
                                    ignoreWord = true;
                                    break;
                                }
                            }

                            // All uppercase words are ignored
                            if (allUppercase) ignoreWord = true;
                        }

                        if (!ignoreWord) {
                            // The skip node is tested against startNode through endNode inclusive,
                            // so a skip node on the word's boundary character also leaves the word
                            // out.
                            if (pSkipNode == null || !SpellChecker.IsNodeBetween(startNode, endNode, pSkipNode)) {
                                if (!Redline.Core.SpellManager.Checker.IsCorrect(word)) {
                                    pWords.Add(new SpellChecker.PDFTextDataSpellingWord(word, startNode, endNode));
                                }
                            }
                        }
                    }

                    // At a hard boundary the boundary node is passed over; after foundEnd, endNode
                    // is already past the word.
                    if (!foundEnd)
                        endNode = endNode.Next;

                    startNode = endNode;
                    stringLength = 0;
                    // Resetting the length and foundHTTP means each word's prefix is judged on its
                    // own.
                    foundHTTP = false;
                } else {
                    endNode = endNode.Next;

                    if (endNode != null) {
                        stringLength++;

                        switch (stringLength) {
                            case 3:
                                // www
                                PDFTextChar currentChar = endNode.Previous, prev = currentChar.Previous, oldprev = prev.Previous;
                                if (oldprev.Unicode.ToLower() == "w" && prev.Unicode.ToLower() == "w" && currentChar.Unicode.ToLower() == "w")
                                    foundHTTP = true;
                                break;
                            case 4:
                                // http
                                PDFTextChar curr = endNode.Previous, prevobj = curr.Previous, prevprev = prevobj.Previous, prevprevprev = prevprev.Previous;
                                if (prevprevprev.Unicode.ToLower() == "h" && prevprev.Unicode.ToLower() == "t" && prevobj.Unicode.ToLower() == "t" && curr.Unicode.ToLower() == "p")
                                    foundHTTP = true;
                                break;
                        }
                    }
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Word-break flags of a page character, as the spell check of page text reads them.
    /// </summary>
    [Flags]
    public enum PDFTextCharFlags {
        SoftWordBoundaryChar = 0x1,
        UpperCase = 0x2,
        Punctuation = 0x4,
        HTTPChar = 0x8
    }
}
