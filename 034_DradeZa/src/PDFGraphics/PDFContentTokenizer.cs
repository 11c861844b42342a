/*
 * Splits a PDF content stream into tokens, one token per call. GetToken skips whitespace and then
 * does one of two things: it returns a bare run of bytes such as a number, name or operator, or it
 * hands off to a helper that consumes a whole string, hex string or dictionary, array, or comment.
 * Each helper starts after its opening byte has been read and reads forward to the matching close,
 * so the block GetToken returns runs from that opening byte to wherever the helper stopped. All
 * readers report end of data through the shared pParseComplete flag, which also stops GetToken's
 * loop, and a truncated string, array, hex string or comment is logged as an error.
 */
using System.Runtime.CompilerServices;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa.PDFGraphics
{
    /// <summary>
    /// Helper Class for PDFContentTokenizer
    /// </summary>
    public static class PDFContentTokenizer
    {

        /// <summary>
        /// Consumes a literal string whose opening parenthesis has already been read, so parenLevel
        /// starts at 1. Nested parentheses raise and lower the level, and the method returns right
        /// after the ')' that brings it to 0. For example, (a(b)c) ends at its last byte after the
        /// level goes 1, 2, 1, 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void GetStringToken(PDFBlockStream pDataBlock, ref bool pParseComplete)
        {
            int c;
            int parenLevel = 1;
            bool processNextCharacter = false;
            while (true)
            {
                c = pDataBlock.ReadByte();
                if (c == -1)
                {
                    pParseComplete = true;
                    PDFUtil.Report.Err("Token", "GetStringToken Invalid Token!");
                    return;
                }

                // A backslash causes the following byte to be skipped without being examined, so
                // an escaped \( or \) does not change the nesting count.
                if (processNextCharacter)
                {
                    processNextCharacter = false;
                    continue;
                }

                switch (c)
                {
                    case 40:
                        parenLevel++;
                        break;

                    case 41:
                        parenLevel--;
                        if (parenLevel == 0)
                            return;

                        break;

                    case 92: // escape character
                        processNextCharacter = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Only logs an error and reads nothing, so the stream position stays just after the '{'.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void GetCurlyToken()
        {
            PDFUtil.Report.Err("Token", "Curly Token");
        }

        /// <summary>
        /// Entered after a '&lt;' has been read; the next byte tells a dictionary (&lt;&lt;) apart
        /// from a hex string.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void GetHexToken(PDFBlockStream pDataBlock, ref bool pParseComplete)
        {
            int c;
            c = pDataBlock.ReadByte();

            // Dictionary detected
            if (c == (int) '<')
            {
                // The dictionary reader takes over from the second '<', and this method returns
                // without its own '>' scan, leaving the stream wherever that reader stops.
                pDataBlock.ReadParsePDFDictionary();
                return;
            }

            while (true)
            {
                // The byte read before the loop is tested here too, so an empty hex string <> ends
                // at once.
                if (c == -1)
                {
                    pParseComplete = true;
                    PDFUtil.Report.Err("Token", "GetHexToken Invalid Token!");
                    return;
                }

                if (c == '>')
                    break;

                c = pDataBlock.ReadByte();
            }
        }

        /// <summary>
        /// Consumes an array after its '[' has been read, counting nested brackets. Strings, hex
        /// strings and dictionaries inside are skipped whole by their own readers, so a bracket
        /// inside (a]b) does not change arrayLevel.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void GetArrayToken(PDFBlockStream pDataBlock, ref bool pParseComplete)
        {
            int arrayLevel = 1;
            while (true)
            {
                int c = pDataBlock.ReadByte();
                switch (c)
                {
                    case -1:
                        pParseComplete = true;
                        PDFUtil.Report.Err("Token", "GetArrayToken Invalid Token!");
                        return;

                    case (int) '(':
                        GetStringToken(pDataBlock, ref pParseComplete);
                        break;

                    case (int) '<':
                        GetHexToken(pDataBlock, ref pParseComplete);
                        break;

                    case (int) '[':
                        arrayLevel++;
                        break;

                    case (int) ']':
                        arrayLevel--;
                        if (arrayLevel == 0)
                            return;

                        break;

                    case (int) '{':
                        GetCurlyToken();
                        break;
                }
            }
        }

        /// <summary>
        /// Skips a comment after its '%' up to and including the first LF or CR; a comment at the
        /// very end of the data with no line break is reported as an error.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void GetCommentToken(PDFBlockStream pDataBlock, ref bool pParseComplete)
        {
            while (true)
            {
                int c = pDataBlock.ReadByte();
                switch (c)
                {
                    case -1:
                        pParseComplete = true;
                        PDFUtil.Report.Err("Token", "GetCommentToken Invalid Token!");
                        return;
                    case 0x0a: //lf
                    case 0x0d: //cr
                        return;
                }
            }
        }

        /// <returns>An Immutable Array of Byte Data that Represents the Token.  This data can be mutable however subsequent calls to GetToken 
        /// will invalidate this data. i.e. consumers of the Token need to copy it if they want to retain it for more than super short period</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]        
        public static PDFBlock GetToken(PDFBlockStream pDataBlock, ref bool pParseComplete)
        {
            // tokenStart only marks a real token once a token's first byte is found; the
            // end-of-data check compares it with the position to tell whether any bytes were
            // collected.
            int tokenStart = pDataBlock.PositionInt;
            int c;
            // bNeedMore stays true while no token has begun, that is, while leading whitespace is
            // being skipped.
            bool bNeedMore = true;

            // If the flag is already set on entry, the loop never runs and an empty block is
            // returned.
            while (!pParseComplete)
            {

                c = pDataBlock.ReadByte();

                if (c == -1)
                {
                    pParseComplete = true;
                    // End of data ends a bare token that was still open; if no token was open,
                    // there is no token to return.
                    if (bNeedMore || tokenStart >= pDataBlock.PositionInt)
                    {
                        break;
                    }
                    else
                        return pDataBlock.SubBlockEndPos(tokenStart); // last token in content stream
                }
                if (bNeedMore)
                {
                    bNeedMore = false;
                    switch (c)
                    {
                        // '<' starts a hex string or dictionary; the returned block spans from the
                        // '<' through whatever the helper consumed.
                        case 0x3c:
                            tokenStart = pDataBlock.SubBlockBeginPos();
                            GetHexToken(pDataBlock, ref pParseComplete);
                            return pDataBlock.SubBlockEndPos(tokenStart);


                        case 0x28:
                            tokenStart = pDataBlock.SubBlockBeginPos();
                            GetStringToken(pDataBlock, ref pParseComplete);

                            return pDataBlock.SubBlockEndPos(tokenStart);

                        case 0x5b:
                            tokenStart = pDataBlock.SubBlockBeginPos();
                            GetArrayToken(pDataBlock, ref pParseComplete);

                            return pDataBlock.SubBlockEndPos(tokenStart);

                        case 0x7b:
                            tokenStart = pDataBlock.SubBlockBeginPos();
                            GetCurlyToken();
                            return pDataBlock.SubBlockEndPos(tokenStart);

                        case 0x25:
                            tokenStart = pDataBlock.SubBlockBeginPos();
                            GetCommentToken(pDataBlock, ref pParseComplete);
                            // Comments produce no token. An empty block is returned just as at end
                            // of data, and callers tell the two apart by pParseComplete.
                            return new PDFBlock(null, 0, 0);
                        case 0x71:
                            //q
                            // I do not tokenize this so that the count on the blocks works correctly 
                            tokenStart = pDataBlock.SubBlockBeginPos();
                            // Only the single byte is taken and the bytes after it are not
                            // examined, so the next call starts right after the q.
                            return pDataBlock.SubBlockEndPos(tokenStart);
                        case 0x51:
                            //Q
                            tokenStart = pDataBlock.SubBlockBeginPos();
                            return pDataBlock.SubBlockEndPos(tokenStart);                                                       
                        default:
                            // Space, any byte below 14 (this covers tab, LF, CR, FF and NUL) and
                            // any byte above 0x80 count as whitespace and are skipped. Any other
                            // byte starts a bare token such as a number, name or operator.
                            if ((c == 0x20) || (c < 14) || (c > 0x80))
                            {
                                bNeedMore = true;
                                continue;
                            }
                            else
                            {
                                tokenStart = pDataBlock.SubBlockBeginPos();
                                continue;
                            }
                    }
                }

                // Inside a bare token, a byte that opens a new token ends the current one. For
                // example, /A/B yields /A on this call: the second '/' is pushed back by stepping
                // Position back one, so the next call returns /B.
                switch (c)
                {
                    case 0x3c:
                    case 0x28:
                    case 0x5b:
                    case 0x7b:
                    case 0x2F:
                        pDataBlock.Position--;
                        return pDataBlock.SubBlockEndPos(tokenStart);
                    default:
                        // Whitespace also ends the token but is not pushed back, and
                        // SubBlockEndPos2 is used here in place of SubBlockEndPos.
                        if ((c == 0x20) || (c < 14) || (c > 0x80))
                        {
                            return pDataBlock.SubBlockEndPos2(tokenStart);
                        }
                        else
                            continue;
                }
            }
            // Reached when end of data arrives with no token open, for example after trailing
            // whitespace.
            return new PDFBlock(null, 0, 0);
        }




    }
}
