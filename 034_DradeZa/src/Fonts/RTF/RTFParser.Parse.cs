using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace DradeZa.Fonts.RTF
{
    internal class RTFParser
    {
        /// <summary>
        /// Must be seekable, because SkipEscapedCharControlWord rewinds Position after a failed
        /// look-ahead.
        /// </summary>
        Stream m_oStream;

        /// <summary>
        /// One-byte pushback slot, where -1 means empty. It holds only one byte, so each CacheByte
        /// follows a ReadByte that has just cleared it.
        /// </summary>
        int m_iCachedByte;

        internal RTFParser(Stream pStream)
        {
            m_oStream = pStream;
            m_iCachedByte = -1;
        }

        /// <summary>
        /// Leading CR, LF and spaces are allowed before the opening brace. Any other byte throws,
        /// and reaching the end of the stream first throws Invalid RTF. The root group starts with
        /// a fallback count of 1, and nothing after its closing brace is read.
        /// </summary>
        public RTFGroup Parse()
        {
            // Confirm valid header {\rtf
            bool open = false;
            int iByte = 0;
            while (!open && iByte >= 0)
            {
                iByte = ReadByte();
                if (iByte >= 0)
                {
                    char pChar = (char)iByte;

                    switch (pChar)
                    {
                        case '\n':
                        case '\r':
                        case ' ':
                            break;
                        case '{':
                            open = true;
                            break;
                        default:
                            throw new Exception("Invalid Token: " + pChar);
                    }
                }
            }
            if (!open)
            {
                throw new Exception("Invalid RTF");
            }

            return ParseGroup(1);
        }

        /// <summary>
        /// Returns the pushed-back byte if there is one, clearing the slot; otherwise it returns
        /// the stream's next byte. As with Stream.ReadByte, -1 means end of stream.
        /// </summary>
        private int ReadByte()
        {
            int iByte;
            if (m_iCachedByte >= 0)
            {
                iByte = m_iCachedByte;
                m_iCachedByte = -1;
            }
            else
            {
                iByte = m_oStream.ReadByte();
            }
            return iByte;
        }

        private void CacheByte(int pCachedByte)
        {
            m_iCachedByte = pCachedByte;
        }

        private bool SkipEscapedCharControlWord()
        {
            int iByte = m_iCachedByte;
            long lPos = m_oStream.Position;
            List<char> oChars = new List<char>();
            for (int i = 0; i < 4; i++)
            {
                int iNext = ReadByte();
                if (iNext < 0)
                {
                    break;
                }
                oChars.Add((char)iNext);
            }
            if (oChars.Count() != 4
                || oChars[0] != '\\' || oChars[1] != '\'')
            {
                m_iCachedByte = iByte;
                m_oStream.Position = lPos;
                return false;
            }

            return true;
        }

        private RTFGroup ParseGroup(int pUnicodeSkip)
        {
            // Each nested group is a recursive call, so very deep brace nesting throws
            // InsufficientExecutionStackException instead of overflowing the stack.
            RuntimeHelpers.EnsureSufficientExecutionStack();
            RTFGroup oGroup = new RTFGroup();
            StringBuilder oTextBuilder = new StringBuilder();

            HashSet<int> oUnicodeIndicies = new HashSet<int>();

            // -1 is EOF
            int iByte = 0;
            while (iByte >= 0)
            {
                iByte = ReadByte();

                if (iByte >= 0)
                {
                    // If the token matches a special char, skip to the next one
                    char pChar = (char)iByte;
                    switch (pChar)
                    {
                        // Line breaks in the source carry no text and are dropped, while spaces
                        // are kept as text.
                        case '\n':
                        case '\r':
                            continue;
                        // Pending text is flushed before the nested group is parsed, so the item
                        // order matches the source order.
                        case '{':
                            if(oTextBuilder.Length > 0)
                            {
                                oGroup.AddItem(new RTFText(oTextBuilder.ToString(), oUnicodeIndicies));
                                oTextBuilder.Length = 0;
                                oUnicodeIndicies = new HashSet<int>();
                            }
                            RTFGroup oNestedGroup = ParseGroup(pUnicodeSkip);
                            oGroup.AddItem(oNestedGroup);
                            continue;
                        case '}':
                            if (oTextBuilder.Length > 0)
                            {
                                oGroup.AddItem(new RTFText(oTextBuilder.ToString(), oUnicodeIndicies));
                                oTextBuilder.Length = 0;
                                oUnicodeIndicies = new HashSet<int>();
                            }
                            // The matching '}' ends the group; its closing brace is consumed here
                            // and not seen by the caller.
                            return oGroup;
                        case '\\':
                            // Handle the case of a control word
                            bool bIgnorbale;
                            RTFControlWord oControlWord;
                            if (TryParseControlWord(out bIgnorbale, out oControlWord))
                            {
                                // \* is accepted only as the group's first item: {\*\fldinst x} is
                                // accepted, but {\b \*\x} throws because \b is already in the
                                // group.
                                if(bIgnorbale && oGroup.Count > 0)
                                {
                                    throw new Exception("Ignorable token must be first item in group");
                                }

                                // Handle {\uc# because this affects how many chars to skip when
                                // encountering a {\u###` sequence
                                switch (oControlWord.Name)
                                {
                                    case "uc":
                                        pUnicodeSkip = oControlWord.Parameter.Value;
                                        break;
                                    case "u":
                                        oUnicodeIndicies.Add(oTextBuilder.Length);
                                        oTextBuilder.Append((char)oControlWord.Parameter.Value);
                                        // Skips up to pUnicodeSkip fallbacks, each a \'hh or a
                                        // plain character. It stops at a brace or other control
                                        // word.
                                        for (int i = 0; i < pUnicodeSkip; i++)
                                        {
                                            if (!SkipEscapedCharControlWord())
                                            {
                                                int iSkip = ReadByte();
                                                if (iSkip < 0 || iSkip == '\\' || iSkip == '{' || iSkip == '}')
                                                {
                                                    // The byte that ends the fallback early is pushed
                                                    // back, so the main loop handles it as usual.
                                                    CacheByte(iSkip);
                                                    break;
                                                }
                                            }
                                        }
                                        break;
                                    default:
                                        // Every other control word closes the current text run, so
                                        // the text on either side of, for example, \b ends up in
                                        // separate RTFText items.
                                        if (oTextBuilder.Length > 0)
                                        {
                                            oGroup.AddItem(new RTFText(oTextBuilder.ToString(), oUnicodeIndicies));
                                            oTextBuilder.Length = 0;
                                            oUnicodeIndicies = new HashSet<int>();
                                        }
                                        break;
                                }
                                // This can be a weird place to do this.
                                if (bIgnorbale && oGroup.Count == 0)
                                {
                                    oGroup.Ignorable = bIgnorbale;
                                }

                                oGroup.AddItem(oControlWord);
                                continue;
                            }
                            // TryParseControlWord returned false and pushed back the symbol after
                            // the backslash ({, }, \ or '), so this read gets that symbol again.
                            iByte = ReadByte();

                            // End of stream here leaves the loop, which then throws Unexpected
                            // EOF.
                            if (iByte < 0)
                            {
                                continue;
                            }
                            pChar = (char)iByte;

                            // A {} after a control word is just an escaped string
                            // {\ }
                            switch (pChar)
                            {
                                // \'hh: the two hex digits form one byte. For example, \'e9 gives
                                // (14 << 4) + 9 = 233, which is appended as char 233 for the
                                // reader to decode through the code page.
                                case '\'':
                                    int iByte1 = ReadByte();
                                    int iByte2 = ReadByte();
                                    if (iByte1 < 0 || iByte2 < 0)
                                    {
                                        throw new Exception("Unexpected EOF");
                                    }

                                    if (iByte1 >= '0' && iByte1 <= '9')
                                    {
                                        iByte1 -= '0';
                                    }
                                    else if (iByte1 >= 'A' && iByte1 <= 'F')
                                    {
                                        // 'A' - 10 is 55, so 'A' maps to 10 and 'F' to 15; the
                                        // lower-case branch works the same way.
                                        iByte1 -= 'A' - 10;
                                    }
                                    else if (iByte1 >= 'a' && iByte1 <= 'f')
                                    {
                                        iByte1 -= 'a' - 10;
                                    }
                                    else
                                    {
                                        throw new Exception("Invalid HEX token: " + (char)iByte1);
                                    }

                                    if (iByte2 >= '0' && iByte2 <= '9')
                                    {
                                        iByte2 -= '0';
                                    }
                                    else if (iByte2 >= 'A' && iByte2 <= 'F')
                                    {
                                        iByte2 -= 'A' - 10;
                                    }
                                    else if (iByte2 >= 'a' && iByte2 <= 'f')
                                    {
                                        iByte2 -= 'a' - 10;
                                    }
                                    else
                                    {
                                        throw new Exception("Invalid HEX token: " + (char)iByte2);
                                    }

                                    pChar = (char)((iByte1 << 4) + iByte2);
                                    oTextBuilder.Append(pChar);
                                    break;
                                default:
                                    // \{, \} and \\ append the brace or backslash literally.
                                    oTextBuilder.Append(pChar);
                                    break;
                            }
                            break;
                        default:
                            oTextBuilder.Append(pChar);
                            break;
                    }
                }
            }
            // Reached only when the stream ends before this group's closing brace.
            throw new Exception("Unexpected EOF");
        }

        /// <summary>
        /// Called just after a backslash has been read. It collects letters as the name, then an
        /// optional signed run of digits as the parameter. A space or line break that ends the word
        /// is consumed, while any other delimiter is pushed back. It returns false only for \{, \},
        /// \\ and \', leaving the symbol pushed back for ParseGroup. pIgnorable is set when the
        /// word is introduced by \*.
        /// </summary>
        private bool TryParseControlWord(out bool pIgnorable, out RTFControlWord pControlWord)
        {
            pIgnorable = false;
            pControlWord = null;
            StringBuilder oBuilder = new StringBuilder();
            int iByte = 0;
            bool bNegative = false;
            while (iByte >= 0)
            {
                iByte = ReadByte();
                if (iByte < 0)
                {
                    break;
                }
                char pChar = (char)iByte;

                // A cotrol word can only contain letters
                if (char.IsLetter(pChar))
                {
                    oBuilder.Append(pChar);
                    continue;
                }

                switch (pChar)
                {
                    case '\n':
                    case '\r':
                    case ' ':
                        // "\par " and "\par" followed by a newline both yield par with no
                        // parameter and consume the delimiter; "\ " yields a word with an empty
                        // name.
                        pControlWord = new RTFControlWord(oBuilder.ToString(), null);
                        return true;
                    case '*':
                        // \* must come straight after the backslash. The inner loop accepts only
                        // CR or LF until the next backslash, and the outer loop then reads the
                        // following word's name. So "\*\fldinst" returns fldinst with pIgnorable
                        // true, and any other byte in between throws.
                        if (oBuilder.Length == 0)
                        {
                            pIgnorable = true;
                            while (iByte >= 0 && pChar != '\\')
                            {
                                iByte = ReadByte();
                                if (iByte < 0)
                                {
                                    throw new Exception("Invalid RTF");
                                }
                                pChar = (char)iByte;
                                switch (pChar)
                                {
                                    case '\n':
                                    case '\r':
                                    case '\\':
                                        continue;
                                    default:
                                        throw new Exception("Invalid RTF");
                                }
                            }
                        }
                        else
                        {
                            throw new Exception("Invalid Token: " + pChar);
                        }
                        break;
                    case '{':
                    case '}':
                    case '\'':
                    case '\\':
                        // The byte is pushed back in both cases. With an empty name it is a
                        // control symbol, and false tells ParseGroup to handle it. Otherwise it
                        // just ends the word: "\b{" yields b and leaves '{' to be read next.
                        CacheByte(pChar);
                        if (oBuilder.Length == 0)
                        {
                            return false;
                        }
                        pControlWord = new RTFControlWord(oBuilder.ToString(), null);
                        return true;
                    // A minus right after the backslash is the optional hyphen \-. Otherwise only
                    // one minus sign is accepted, and it may appear anywhere before the digits.
                    case '-':
                        if (oBuilder.Length == 0)
                        {
                            pControlWord = new RTFControlWord("-", null);
                            return true;
                        }
                        if (bNegative)
                        {
                            throw new Exception("Invalid Token: " + pChar);
                        }
                        bNegative = true;
                        break;
                    default:
                        if (char.IsDigit(pChar))
                        {
                            // The name collected so far is kept and the builder is reused for the
                            // digits. "\fs24 " gives fs with 24 and consumes the space; "\li-360\"
                            // gives li with -360 and pushes back the backslash. int.Parse throws
                            // OverflowException if the digit run exceeds the int range.
                            string pControlName = oBuilder.ToString();
                            oBuilder.Length = 0;
                            oBuilder.Append(pChar);
                            while (iByte >= 0)
                            {
                                iByte = ReadByte();
                                if (iByte >= 0)
                                {
                                    pChar = (char)iByte;
                                    if (char.IsDigit(pChar))
                                    {
                                        oBuilder.Append(pChar);
                                        continue;
                                    }
                                    int pParam = int.Parse(oBuilder.ToString());
                                    if (bNegative)
                                    {
                                        pParam = -pParam;
                                    }

                                    // Only if not space.
                                    if (pChar != ' ')
                                    {
                                        CacheByte(pChar);
                                    }
                                    pControlWord = new RTFControlWord(pControlName, pParam);
                                    return true;
                                }
                                else
                                {
                                    // End of stream right after the digits still produces the word
                                    // with its parameter.
                                    int pParam = int.Parse(oBuilder.ToString());
                                    if (bNegative)
                                    {
                                        pParam = -pParam;
                                    }
                                    pControlWord = new RTFControlWord(pControlName, pParam);
                                    return true;
                                }
                            }
                        }
                        else
                        {
                            // Any other non-letter, such as ';' or '~', ends the word and is
                            // pushed back to be read as text. If no letters came before it, the
                            // word's name is empty.
                            CacheByte(iByte);
                            pControlWord = new RTFControlWord(oBuilder.ToString(), null);
                        }
                        return true;
                }
            }

            // End of stream inside a name still returns the partial word; ParseGroup then reaches
            // end of stream and throws.
            pControlWord = new RTFControlWord(oBuilder.ToString(), null);
            return true;
        }
    }
}
