/*
 * Provides script-callable helpers for formatting and parsing dates, printf-style number
 * formatting, picture-mask text formatting, and moving text and file contents into and out of byte
 * streams. BuildMethods registers each public handler under its script name. Every handler
 * receives the engine context, the argument count and the argument values, writes its result
 * through rval, and returns true or the result of ThrowError. printd and scand share
 * DateFormatFixer and an invariant DateTimeFormatInfo with lower-case am/pm, so they read formats
 * the same way. printf splits its format into literal and % tokens and hands each to ProcessToken,
 * which consumes one argument per recognized conversion.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Mirilix.Core.SharedUtilities.IO;
using DradeZa.Dependencies;
using DradeZa.Util;

using Mirilix.JavaScript;
using Mirilix.JavaScript.Interfaces;

using Mirilix.Core.Utilities.Dependencies;

namespace DradeZa.JavaScript
{
    internal class JSUtil : JSObject
    {
        /// <summary>
        /// Script context given at construction. ReadFileIntoStream uses it to check privileges for
        /// an explicit path and to find the current document's folder for relative paths.
        /// </summary>
        AJavaScriptContext m_oContext;

        public JSUtil(AJavaScriptContext pContext)
        {
            m_oContext = pContext;
        }

        protected override String ClassName
        {
            get
            {
                return "util";
            }
        }

        /// <summary>
        /// Registers each handler with its script-visible name and a number passed to BuildMethod.
        /// The handlers still check argc themselves. All registrations come before the
        /// BuildMethodsFinalizer call.
        /// </summary>
        protected override Boolean BuildMethods()
        {
            BuildMethod(PrintD, "printd", 2);
            BuildMethod(ScanD, "scand", 2);
            BuildMethod(PrintF, "printf", 1);
            BuildMethod(PrintX, "printx", 2);

            BuildMethod(StreamFromString, "streamFromString", 1);
            BuildMethod(StringFromStream, "stringFromStream", 1);

            BuildMethod(ReadFileIntoStream, "readFileIntoStream", 0);

            BuildMethodsFinalizer();
            return true;
        }

        /// <summary>
        /// Formats a Date object with a format string and returns the text. Fewer than two
        /// arguments gives MissingArgError and more than three gives NumberOfArgsError.
        /// </summary>
        public Boolean PrintD(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (argc < 2)
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            if (argc > 3)
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);

            // Decode format
            IntPtr cxDateString = JavaScriptEngine.JS_ValueToString(cx, argv[0]);
            // The format passes through DateFormatFixer, so 'mm/dd/yyyy' becomes 'MM/dd/yyyy' and
            // month and minute letters follow .NET meaning.
            String strFormat = DateFormatFixer(JavaScriptEngine.JS_GetStringBytes(cx, cxDateString));

            // Get Date Object
            IntPtr cxTime = JavaScriptEngine.JSVAL_TO_OBJECT(argv[1]);
            // argv[1] is taken as an object with no type check, and its epoch milliseconds become
            // a TimeSpan. For example, 86400000 ms is one day, which gives 2 January 1970 00:00
            // UTC. The epoch DateTime built next has Unspecified kind, which ToLocalTime treats as
            // UTC, so the local offset is applied exactly once.
            TimeSpan ts = TimeSpan.FromMilliseconds(JavaScriptEngine.JS_DateGetMsecSinceEpoch(cx, cxTime));

            //UTC
            DateTime UTCTime = new DateTime(1970, 1, 1) + ts;

            //Local
            DateTime localTime = UTCTime.ToLocalTime();

            // A new DateTimeFormatInfo carries invariant-culture names. Only the AM/PM designators
            // change, to lower case, so 'tt' prints 'am' or 'pm'. ScanD builds the same object.
            DateTimeFormatInfo dtfInfo = new DateTimeFormatInfo();
            dtfInfo.AMDesignator = dtfInfo.AMDesignator.ToLower();
            dtfInfo.PMDesignator = dtfInfo.PMDesignator.ToLower();

            String newDate;
            // An invalid format string makes ToString throw. In that case the handler returns an
            // empty string instead of raising a script error.
            try
            {
                newDate = localTime.ToString(strFormat, dtfInfo);
            }
            catch (Exception)
            {
                newDate = "";
            }

            JavaScriptEngine.SetStringRVal(cx, newDate, ref rval);
            return true;
        }

        /// <summary>
        /// Implements printf, with argument 0 as the format and the rest as values taken in order.
        /// The format is first split into tokens. Each literal run is one token, and each % token
        /// runs from '%' through the first character that is not a space, flag, comma, dot or
        /// digit. ProcessToken then renders the tokens left to right. Example: 'Total: %,0+8.2d!'
        /// splits into 'Total: ', '%,0+8.2d' and '!'.
        /// </summary>
        public Boolean PrintF(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval) 
        {
            if (argc == 0)
                return ThrowError(cx, JSErrorEnum.MissingArgError);

            // Decode format and separate it into tokens
            IntPtr cxDateString = JavaScriptEngine.JS_ValueToString(cx, argv[0]);
            String strFormat = JavaScriptEngine.JS_GetStringBytes(cx, cxDateString);

            List<String> vTokens = new List<String>();
            StringBuilder sbCurrentToken = new StringBuilder();

            for (int i = 0; i < strFormat.Length; ++i)
            {
                char cCurrent = strFormat[i];
                // The inner scan appends every character it visits, including the terminating
                // conversion letter.
                if (cCurrent == '%')
                {
                    // Start of token
                    StringBuilder sbTmp = new StringBuilder();
                    sbTmp.Append('%');

                    Boolean bFoundFormatType = false;

                    int j;
                    // When the conversion letter is found, j-- offsets the loop's own ++j, so j
                    // ends on that letter. After i = j, the outer ++i resumes just past it. If the
                    // format ends first, j reaches the length and the token holds everything to
                    // the end, so a trailing '%' becomes the token '%'.
                    for (j = i + 1; j < strFormat.Length && !bFoundFormatType; ++j)
                    {
                        cCurrent = strFormat[j];

                        sbTmp.Append(cCurrent);

                        switch (cCurrent)
                        {
                            case ' ':
                            case '#':
                            case '+':
                            case ',':
                            case '.':
                                break;
                            default:
                                if (!Char.IsDigit(cCurrent))
                                {
                                    j--;
                                    bFoundFormatType = true;
                                }
                                break;
                        }
                    }

                    // Literal text collected before this '%' is flushed first, so the token order
                    // matches the format.
                    if (sbCurrentToken.Length > 0)
                    {
                        vTokens.Add(sbCurrentToken.ToString());
                        sbCurrentToken.Length = 0;
                    }

                    // sbTmp always holds at least the '%', so the outer index always jumps to j
                    // here.
                    if (sbTmp.Length > 0)
                    {
                        vTokens.Add(sbTmp.ToString());
                        i = j;
                    }
                }
                else
                {
                    sbCurrentToken.Append(cCurrent);
                }
            }

            // Flushes the literal text that follows the last % token.
            if (sbCurrentToken.Length > 0)
            {
                vTokens.Add(sbCurrentToken.ToString());
            }

            // Argument 0 is the format, so values start at index 1. ProcessToken returns true only
            // for tokens that consumed an argument, and only then does the index advance.
            Int32 nCurrentArg = 1;
            StringBuilder sbFormattedString = new StringBuilder();

            // Any exception from ProcessToken becomes a GeneralError after being reported through
            // PDFUtil.Report.Err, so no partial string is returned. Causes include a missing
            // value, a bad locale digit, an empty precision or an unparsable numeric string.
            try
            {
                foreach (String strToken in vTokens)
                {
                    if (ProcessToken(sbFormattedString, strToken, cx, obj, argv, nCurrentArg))
                        ++nCurrentArg;
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                return ThrowError(cx, JSErrorEnum.GeneralError);
            }

            JavaScriptEngine.SetStringRVal(cx, sbFormattedString.ToString(), ref rval);
            return true;
        }

        /// <summary>
        /// Flag characters read after '%' and the optional locale: '+' sets Signed, a space sets
        /// NoSignPrefixSpace, '0' sets PadZeros and '#' sets Alternate.
        /// </summary>
        [Flags]
        private enum PrintFcFlagsEnu {
            None                = 0,
            Signed              = 1 << 0,
            NoSignPrefixSpace   = 1 << 1,
            PadZeros            = 1 << 2,
            Alternate           = 1 << 3
        }

        /// <summary>
        /// Renders one token into pStringBuilder and returns true when it consumed
        /// argv[pCurrentArg]. These tokens are copied as they are and return false: literal tokens,
        /// tokens with a misplaced comma, tokens that end before a conversion letter, and unknown
        /// letters. A % token is parsed in this order: optional ',n' locale, flags, width digits,
        /// optional '.precision', then the letter s, d, f or x.
        /// </summary>
        private Boolean ProcessToken(StringBuilder pStringBuilder, String pToken, IntPtr cx, IntPtr obj, IntPtr[] argv, Int32 pCurrentArg)
        {
            if (!pToken.StartsWith("%"))
            {
                pStringBuilder.Append(pToken);
                return false;
            }

            Int32 nTokenLength = pToken.Length;
            if (nTokenLength < 2)
            {
                pStringBuilder.Append(pToken);
                return false;
            }

            Int32 nCurrentIndex = 1;
            Int32 nCurrencyLocale = 1;  // Allowed -> 0 to 4
            Int32 nFirstCommaIndex = pToken.IndexOf(',');
            // IndexOf gives -1 when there is no comma and 1 when the comma sits right after '%'.
            // Math.Abs accepts exactly those two values, so a comma elsewhere, as in '%8,2d',
            // leaves the whole token as literal text.
            if (Math.Abs(nFirstCommaIndex) != 1)
            {
                pStringBuilder.Append(pToken);
                return false;
            }

            // The digit after the comma selects the grouping and decimal separators used by d and
            // f. Any other character throws, which PrintF turns into GeneralError. Without a comma
            // the locale stays 1, meaning no grouping and '.' as the decimal separator.
            if (nFirstCommaIndex == 1)
            {
                ++nCurrentIndex;
                switch (pToken[nCurrentIndex])
                {
                    case '0':
                        nCurrencyLocale = 0;
                        break;
                    case '1':
                        nCurrencyLocale = 1;
                        break;
                    case '2':
                        nCurrencyLocale = 2;
                        break;
                    case '3':
                        nCurrencyLocale = 3;
                        break;
                    case '4':
                        nCurrencyLocale = 4;
                        break;
                    default:
                        throw new Exception("Invalid Arguments");
                }
                ++nCurrentIndex;
            }

            PrintFcFlagsEnu nFlags = PrintFcFlagsEnu.None;
            Boolean bFoundEndFlags = false;

            // Reads flag characters until the first other one. The --nCurrentIndex cancels the ++
            // at the loop end, so the index rests on that character. A '0' here is a flag, so in
            // '%08d' the width is 8, while in '%10d' the '1' ends the flags and the width is 10.
            while(!bFoundEndFlags)    
            {
                if (nCurrentIndex == nTokenLength)
                {
                    pStringBuilder.Append(pToken);
                    return false;
                }

                switch (pToken[nCurrentIndex])
                {
                    case '+':
                        nFlags |= PrintFcFlagsEnu.Signed;
                        break;
                    case ' ':
                        nFlags |= PrintFcFlagsEnu.NoSignPrefixSpace;
                        break;
                    case '0':
                        nFlags |= PrintFcFlagsEnu.PadZeros;
                        break;
                    case '#':
                        nFlags |= PrintFcFlagsEnu.Alternate;
                        break;
                    default:
                        --nCurrentIndex;
                        bFoundEndFlags = true;
                        break;
                }
                ++nCurrentIndex;
            }

            //Slurp width digits
            StringBuilder sbNum = new StringBuilder();
            // Collects width digits. Reaching the end of the token means there is no conversion
            // letter, so the token is emitted literally.
            while (true)
            {
                if (nCurrentIndex == nTokenLength)
                {
                    pStringBuilder.Append(pToken);
                    return false;                        
                }

                if (Char.IsDigit(pToken[nCurrentIndex]))
                {
                    sbNum.Append(pToken[nCurrentIndex++]);
                    continue;
                }

                break;
            }

            // -1 means no width. If the digits overflow Int32, TryParse leaves 0, and the later
            // checks treat that like no width.
            Int32 nWidth = -1;
            if (sbNum.Length > 0)
            {
                Int32.TryParse(sbNum.ToString(), out nWidth);
            }

            // -1 marks no precision. A '.' must be followed by at least one digit, otherwise an
            // exception is thrown. For f, '.0' gives precision 0, which prints no fraction and no
            // trailing separator.
            Int32 nPrecision = -1;
            if (pToken[nCurrentIndex] == '.')
            {
                StringBuilder sbPrecision = new StringBuilder();
                ++nCurrentIndex;
                while (true)
                {
                    if (nCurrentIndex == nTokenLength || !Char.IsDigit(pToken[nCurrentIndex]))
                    {
                        break;
                    }
                    sbPrecision.Append(pToken[nCurrentIndex++]);
                }

                if (sbPrecision.Length == 0)
                {
                    throw new Exception("Invalid Arguments");
                }

                Int32.TryParse(sbPrecision.ToString(), out nPrecision);
            }

            // A token can end right after its precision, as '%.2' at the end of the format does.
            // It is then emitted literally.
            if (nCurrentIndex == nTokenLength)
            {
                pStringBuilder.Append(pToken);
                return false;
            }

            switch (pToken[nCurrentIndex])
            {
                // %s converts the next argument to a string and appends it, ignoring flags, width
                // and precision. A missing value throws, which PrintF reports as GeneralError.
                case 's':
                    {
                        if (pCurrentArg >= argv.Length)
                            throw new Exception("Invalid Arguments");

                        IntPtr cxDateString = JavaScriptEngine.JS_ValueToString(cx, argv[pCurrentArg]);
                        String strArg = JavaScriptEngine.JS_GetStringBytes(cx, cxDateString);

                        pStringBuilder.Append(strArg);

                        return true;
                    }
                case 'f':
                case 'd':
                    {
                        // d and f share this code. d never shows a fraction, while f shows
                        // nPrecision fraction digits.
                        Boolean bPrintAsInteger = pToken[nCurrentIndex] == 'd';

                        if (pCurrentArg >= argv.Length)
                            throw new Exception("Invalid Arguments");

                        Decimal dArg = 0;
                        // Int32 and double values convert directly, and strings are parsed with
                        // PDFUtil.NFI. A value that is neither a number nor a string, such as a
                        // boolean, leaves bValidArg false. Nothing is then printed, yet the
                        // argument is still consumed. When no IJSValue is created, the raw value
                        // goes through ConvertIntPtrToDecimal.
                        IJSValue jsvaluePrintArg = JavaScriptEngine.CreateJSValue(argv[pCurrentArg]);

                        Boolean bValidArg = false;
                        //Convert the argument from js to decimal
                        if (jsvaluePrintArg != null)
                        {
                            bValidArg = jsvaluePrintArg.IsNumber || jsvaluePrintArg.IsString;
                            if (jsvaluePrintArg.IsInt32)
                            {
                                dArg = jsvaluePrintArg.ToInt32;
                            }
                            else if (jsvaluePrintArg.IsDouble)
                            {
                                dArg = Convert.ToDecimal(jsvaluePrintArg.ToDouble);
                            }
                            else if (jsvaluePrintArg.IsString)
                            {
                                dArg = Decimal.Parse(jsvaluePrintArg.ToString(cx), PDFUtil.NFI);
                            }
                        }
                        else
                        {
                            dArg = JavaScriptEngine.ConvertIntPtrToDecimal(argv[pCurrentArg]);
                            bValidArg = true;
                        }

                        if (bValidArg)
                        {
                            StringBuilder sbFormat = new StringBuilder();
                            NumberFormatInfo nfi = new NumberFormatInfo();
                            // Locale digit choices: 0 gives 1,234.56; 1 gives 1234.56; 2 gives
                            // 1.234,56; 3 gives 1234,56; and 4 gives 1'234.56, using an apostrophe
                            // for grouping.
                            switch (nCurrencyLocale)
                            {
                                case 0:
                                    sbFormat.Append("{0:#,0");
                                    nfi.NumberGroupSeparator = ",";
                                    nfi.NumberDecimalSeparator = ".";
                                    break;
                                case 2:
                                    sbFormat.Append("{0:#,0");
                                    nfi.NumberGroupSeparator = ".";
                                    nfi.NumberDecimalSeparator = ",";
                                    break;
                                case 1:
                                    sbFormat.Append("{0:0");
                                    nfi.NumberGroupSeparator = ",";
                                    nfi.NumberDecimalSeparator = ".";
                                    break;
                                case 3:
                                    sbFormat.Append("{0:0");
                                    nfi.NumberGroupSeparator = ".";
                                    nfi.NumberDecimalSeparator = ",";
                                    break;
                                case 4:
                                    sbFormat.Append("{0:#,0");
                                    nfi.NumberGroupSeparator = "'";
                                    nfi.NumberDecimalSeparator = ".";
                                    break;
                            }
                            
                            // Precision adds that many '0' placeholders, so '%.2f' of 3.14159
                            // gives '3.14'. For d, or for f without a positive precision, the
                            // number is rounded to a whole value.
                            if (!bPrintAsInteger && nPrecision > 0)
                            {
                                //print precision
                                sbFormat.Append('.');
                                sbFormat.Append(new String('0', nPrecision));
                            }

                            sbFormat.Append('}');

                            StringBuilder sbTmp = new StringBuilder();
                            sbTmp.AppendFormat(nfi, sbFormat.ToString(), dArg);
                            String strTmp = sbTmp.ToString();
                            sbTmp.Length = 0;
                            // A negative result has its leading '-' moved into sbTmp, so the sign
                            // stays to the left of any zero padding added next.
                            if (dArg < 0)
                            {
                                strTmp = strTmp.Substring(1);
                                sbTmp.Append('-');
                            }

                            // '+' wins over a space when both flags are set. Neither adds anything
                            // to a negative value, which already carries '-'.
                            if ((nFlags & PrintFcFlagsEnu.Signed) == PrintFcFlagsEnu.Signed && dArg >= 0)
                            {
                                sbTmp.Append('+');                                
                            }
                            else if ((nFlags & PrintFcFlagsEnu.NoSignPrefixSpace) == PrintFcFlagsEnu.NoSignPrefixSpace && dArg >= 0)
                            {
                                sbTmp.Append(' ');
                            }

                            //padding found and we need padding
                            if (nWidth - strTmp.Length - sbTmp.Length > 0 && (nFlags & PrintFcFlagsEnu.PadZeros) == PrintFcFlagsEnu.PadZeros)
                            {
                                sbTmp.Append(new string('0', nWidth - strTmp.Length - sbTmp.Length));                                
                            }

                            sbTmp.Append(strTmp);

                            // Example: '%+08d' with -42 formats '-42' and moves the sign, so sbTmp
                            // is '-' and strTmp is '42'. It then pads 8 - 2 - 1 = 5 zeros, giving
                            // '-0000042'. Without the 0 flag the width right-aligns with spaces:
                            // '%,0+8.2d' with 1234.4 gives '+1,234' and then '  +1,234'.
                            if (nWidth > 0)
                            {
                                pStringBuilder.AppendFormat("{0," + nWidth.ToString() + "}", sbTmp.ToString());                                
                            }
                            else
                            {
                                pStringBuilder.Append(sbTmp.ToString());
                            }

                            // For f with no precision given, the decimal separator is appended
                            // after the rounded number, so '%f' of 3.7 gives '4.'. The separator
                            // is added after width alignment, so it falls outside the padded
                            // field.
                            if (!bPrintAsInteger && nPrecision == -1)
                            {
                                pStringBuilder.Append(nfi.NumberDecimalSeparator);
                            }
                        }

                        // Returns true even when the value was not printable, so the next token
                        // uses the next argument.
                        return true;
                    }
                // %x converts the argument with the engine's number conversion, truncates it to
                // Int32 and prints upper-case hex with no flags or width. For example, 255 gives
                // 'FF' and -1 gives 'FFFFFFFF'. A failed conversion prints nothing but still
                // consumes the argument.
                case 'x':
                    {
                        if (pCurrentArg >= argv.Length)
                            throw new Exception("Invalid Arguments");

                        Double dblValue = 0;
                        Boolean bConvertStatus = JavaScriptEngine.JS_ValueToNumber(cx, argv[pCurrentArg], ref dblValue);
                        if (bConvertStatus)
                        {
                            Int32 nValue = (Int32)dblValue;
                            pStringBuilder.Append(Convert.ToString(nValue, 16).ToUpper());
                        }

                        return true;
                    }
                // Unknown letters, including the second '%' of '%%', copy the whole token through
                // unchanged.
                default:
                    {
                        pStringBuilder.Append(pToken);
                        return false;
                    }
            }
        }

        /// <summary>
        /// Case mode for printx. It is switched by '&gt;', '&lt;' and '=' in the format and applies
        /// to every character output after the switch.
        /// </summary>
        private enum PrintXCaseModeEnu {
            Preserve = 0,
            Upper = 1,
            Lower = 2
        }

        /// <summary>
        /// Builds a string by walking a picture format and pulling characters from a source text.
        /// Mask codes consume text characters, and other format characters are copied. Example:
        /// format '(999) 999-9999' with text '555.123.4567' gives '(555) 123-4567', because each
        /// '9' skips the dots to the next digit.
        /// </summary>
        public Boolean PrintX(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval) 
        {
            if (argc < 2)
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            if (argc > 2)
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);

            // Decode format
            IntPtr cxDateString = JavaScriptEngine.JS_ValueToString(cx, argv[0]);
            String strFormat = JavaScriptEngine.JS_GetStringBytes(cx, cxDateString);

            // Decode string
            IntPtr cxSourceString = JavaScriptEngine.JS_ValueToString(cx, argv[1]);
            String strText = JavaScriptEngine.JS_GetStringBytes(cx, cxSourceString);

            // Iterate format string 
            StringBuilder sbFormatted = new StringBuilder();
            // Set by a backslash so that the next format character is copied literally, though
            // still through the current case mode. A backslash at the very end of the format adds
            // nothing.
            Boolean bEscapeChar = false;
            PrintXCaseModeEnu nCaseMode = PrintXCaseModeEnu.Preserve;

            // Position in the source text. It only moves forward, and once it passes the end,
            // every code that reads text adds nothing.
            Int32 nTextIndex = 0;

            foreach(Char charFormat in strFormat) 
            {
                if (bEscapeChar)
                {
                    sbFormatted.Append(this.ProcessPrintXChar(charFormat, nCaseMode));
                    bEscapeChar = false;
                    continue;
                }

                switch (charFormat)
                {
                    case '?':   // copy one char from text string
                        if (nTextIndex < strText.Length)
                        {
                            sbFormatted.Append(this.ProcessPrintXChar(strText[nTextIndex], nCaseMode));
                            ++nTextIndex;
                        }
                        break;
                    case 'X':  // skip to the next alphanumeric char of the text string and copy it
                        while (nTextIndex < strText.Length && !Char.IsLetterOrDigit(strText[nTextIndex]))
                        {
                            ++nTextIndex;
                        }
                        if (nTextIndex < strText.Length)
                        {
                            sbFormatted.Append(this.ProcessPrintXChar(strText[nTextIndex], nCaseMode));
                            ++nTextIndex;
                        }
                        break;
                    case 'A': // skip to the next letter of the text string and copy it
                        while (nTextIndex < strText.Length && !Char.IsLetter(strText[nTextIndex]))
                        {
                            ++nTextIndex;
                        }
                        if (nTextIndex < strText.Length)
                        {
                            sbFormatted.Append(this.ProcessPrintXChar(strText[nTextIndex], nCaseMode));
                            ++nTextIndex;
                        }
                        break;
                    case '9': // skip to the next digit of the text string and copy it
                        while (nTextIndex < strText.Length && !Char.IsDigit(strText[nTextIndex]))
                        {
                            ++nTextIndex;
                        }
                        if (nTextIndex < strText.Length)
                        {
                            sbFormatted.Append(this.ProcessPrintXChar(strText[nTextIndex], nCaseMode));
                            ++nTextIndex;
                        }
                        break;
                    case '*': // copy rest of text string
                        while (nTextIndex < strText.Length)
                        {
                            sbFormatted.Append(this.ProcessPrintXChar(strText[nTextIndex], nCaseMode));
                            ++nTextIndex;
                        }
                        break;
                    case '\\': //prints next char
                        bEscapeChar = true;
                        break;
                    case '>':
                        nCaseMode = PrintXCaseModeEnu.Upper;
                        break;
                    case '<':
                        nCaseMode = PrintXCaseModeEnu.Lower;
                        break;
                    case '=':
                        nCaseMode = PrintXCaseModeEnu.Preserve;
                        break;
                    default: // copy the print format char to the output string filtered by case mode
                        sbFormatted.Append(this.ProcessPrintXChar(charFormat, nCaseMode));
                        break;
                }
            }

            JavaScriptEngine.SetStringRVal(cx, sbFormatted.ToString(), ref rval);
            return true;
        }

        /// <summary>
        /// Applies the case mode to one character using the current culture's ToUpper or ToLower.
        /// Any value outside the three modes leaves the character unchanged.
        /// </summary>
        private Char ProcessPrintXChar(Char pChar, PrintXCaseModeEnu pCaseMode)
        {
            switch(pCaseMode)
            {
                case PrintXCaseModeEnu.Preserve:
                    return pChar;
                case PrintXCaseModeEnu.Upper:
                    return Char.ToUpper(pChar);
                case PrintXCaseModeEnu.Lower:
                    return Char.ToLower(pChar);
            }

            return pChar;
        }

        /// <summary>
        /// Parses a date string against a format and returns a new Date object, or GeneralError
        /// when the string does not match. The format goes through DateFormatFixer and must match
        /// the whole string exactly. The parsed time is taken as local, converted to UTC and
        /// measured in milliseconds from the Unix epoch. Example: in a UTC+2 zone, '02/01/1970
        /// 02:00' with 'dd/mm/yyyy HH:MM' yields 86400000.
        /// </summary>
        public Boolean ScanD(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (argc < 2)
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            if (argc > 2)
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);

            // Decode format
            IntPtr cxDateString = JavaScriptEngine.JS_ValueToString(cx, argv[0]);
            String strFormat = DateFormatFixer(JavaScriptEngine.JS_GetStringBytes(cx, cxDateString));

            // Decode string date
            IntPtr cxSourceDate = JavaScriptEngine.JS_ValueToString(cx, argv[1]);
            String strDate= JavaScriptEngine.JS_GetStringBytes(cx, cxSourceDate);

            DateTimeFormatInfo dtfInfo = new DateTimeFormatInfo();
            dtfInfo.AMDesignator = dtfInfo.AMDesignator.ToLower();
            dtfInfo.PMDesignator = dtfInfo.PMDesignator.ToLower();

            // Parse date
            DateTime newDate;
            if (DateTime.TryParseExact(strDate, strFormat, dtfInfo, DateTimeStyles.AssumeLocal, out newDate))
            {
                // AssumeLocal gives the parsed value Local kind, so ToUniversalTime applies the
                // local offset before the epoch is subtracted.
                TimeSpan ts = newDate.ToUniversalTime() - new DateTime(1970, 1, 1);
                Double msec = ts.TotalMilliseconds;

                cxSourceDate = JavaScriptEngine.JS_NewDateObjectMsec(cx, msec);

                JavaScriptEngine.SetObjectRVal(cx, cxSourceDate, ref rval);
                
                return true;
            }

            return ThrowError(cx, JSErrorEnum.GeneralError);
        }

        /// <summary>
        /// Encodes a string with the chosen character set and returns the bytes as a new read
        /// stream object. Arguments are looked up by name in the dictionary that
        /// ProcessOptionalParameters returns. cString is required, and leaving it out gives
        /// MissingArgError; cCharSet is optional.
        /// </summary>
        public Boolean StreamFromString(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (argc < 1)
                return ThrowError(cx, JSErrorEnum.MissingArgError);

            Dictionary<String, IntPtr> dicParam = ProcessOptionalParameters(cx, argc, argv, new String[] { "cString", "cCharSet" });

            IntPtr value;

            if (!dicParam.TryGetValue("cString", out value))
            {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            }

            IntPtr cxString = JavaScriptEngine.JS_ValueToString(cx, value);
            String strString = JavaScriptEngine.JS_GetStringBytes(cx, cxString);

            // utf-8 is the default. Names are matched exactly and case-sensitively against the six
            // listed, so 'UTF-8' or any other spelling gives TypeError.
            String strCharSet = "utf-8";

            if (dicParam.TryGetValue("cCharSet", out value))
            {
                cxString = JavaScriptEngine.JS_ValueToString(cx, value);
                strCharSet = JavaScriptEngine.JS_GetStringBytes(cx, cxString);
            }

            Encoding encoding;
            // Encoding.UTF8.GetBytes writes no byte-order mark. utf-16 maps to the little-endian
            // Encoding.Unicode, so 'A' becomes the two bytes 41 00.
            switch(strCharSet)
            {
                case "utf-8":
                    encoding = Encoding.UTF8;
                    break;
                case "utf-16":
                    encoding = Encoding.Unicode;
                    break;
                case "Shift-JIS":
                    encoding = Encoding.GetEncoding("shift-jis");
                    break;
                case "BigFive":
                    encoding = Encoding.GetEncoding("big5");
                    break;
                case "GBK":
                    encoding = Encoding.GetEncoding("gb2312");
                    break;
                case "UHC":
                    encoding = Encoding.GetEncoding(949);
                    break;
                default:
                    return ThrowError(cx, JSErrorEnum.TypeError);
            }

            Byte[] abtString = encoding.GetBytes(strString);

            // The byte array backs a MemoryStream at position 0, wrapped in a JSReadStream. Its
            // script object becomes the return value.
            JSReadStream stream = new JSReadStream(new MemoryStream(abtString));

            IntPtr cxStream = stream.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
            
            JavaScriptEngine.SetObjectRVal(cx, cxStream, ref rval);
            
            return true;
        }

        /// <summary>
        /// Drains a stream object by calling its script method read repeatedly. It rebuilds bytes
        /// from the hexadecimal text each call returns and decodes them with the chosen character
        /// set. oStream is required, and a null pointer from JSVAL_TO_OBJECT gives ReferenceError.
        /// </summary>
        public Boolean StringFromStream(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (argc < 1)
                return ThrowError(cx, JSErrorEnum.MissingArgError);

            Dictionary<String, IntPtr> dicParam = ProcessOptionalParameters(cx, argc, argv, new String[] { "oStream", "cCharSet" });

            IntPtr value;

            if (!dicParam.TryGetValue("oStream", out value))
            {
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            }

            IntPtr cxString = IntPtr.Zero;

            IntPtr ptrStream = JavaScriptEngine.JSVAL_TO_OBJECT(value);

            if (ptrStream == IntPtr.Zero)
                return ThrowError(cx, JSErrorEnum.ReferenceError);

            MemoryStream ms = new MemoryStream();

            // Loops until read returns an empty string, with bytes from every chunk accumulating
            // in ms. A failing read call gives TypeError.
            while (true)
            {
                // One pointer-sized unmanaged slot receives each read result. The finally block
                // frees it on every path out of the iteration, including the early return and the
                // break.
                IntPtr ptrResult = Marshal.AllocHGlobal(IntPtr.Size);

                try
                {
                    IntPtr cxSize = JavaScriptEngine.INT_TO_JSVAL(1024); // read 1024 bytes

                    if (!JavaScriptEngine.JS_CallFunctionName(cx, ptrStream, "read", 1, cxSize, ptrResult))
                        return ThrowError(cx, JSErrorEnum.TypeError);

                    cxString = JavaScriptEngine.JS_ValueToString(cx, ptrResult);

                    String strString = JavaScriptEngine.JS_GetStringBytes(cx, cxString);

                    if (String.IsNullOrEmpty(strString))
                        break;

                    // Each pair of hex digits is one byte, so '414243' yields 0x41, 0x42 and 0x43,
                    // which utf-8 decodes as 'ABC'. The text must have an even length, because
                    // Substring(i, 2) throws on a single trailing digit.
                    for (Int32 i = 0; i < strString.Length; i += 2)
                    {
                        Byte bt = Convert.ToByte(strString.Substring(i, 2), 16);
                        ms.WriteByte(bt);
                    }
                } 
                finally 
                {
                    Marshal.FreeHGlobal(ptrResult);
                }
            }

            // The charset is read only after the whole stream has been consumed. An unknown name
            // therefore still drains the stream before TypeError is returned.
            String strCharSet = "utf-8";

            if (dicParam.TryGetValue("cCharSet", out value))
            {
                cxString = JavaScriptEngine.JS_ValueToString(cx, value);
                strCharSet = JavaScriptEngine.JS_GetStringBytes(cx, cxString);
            }

            Encoding encoding;

            switch(strCharSet)
            {
                case "utf-8":
                    encoding = Encoding.UTF8;
                    break;
                case "utf-16":
                    encoding = Encoding.Unicode;
                    break;
                case "Shift-JIS":
                    encoding = Encoding.GetEncoding("shift-jis");
                    break;
                case "BigFive":
                    encoding = Encoding.GetEncoding("big5");
                    break;
                case "GBK":
                    encoding = Encoding.GetEncoding("gb2312");
                    break;
                case "UHC":
                    encoding = Encoding.GetEncoding(949);
                    break;
                default:
                    return ThrowError(cx, JSErrorEnum.TypeError);
            }

            Byte[] abtString = ms.ToArray();

            // All bytes are decoded at once, so a multi-byte character split across two read
            // chunks still decodes as one character.
            String strString2 = encoding.GetString(abtString);

            JavaScriptEngine.SetStringRVal(cx, strString2, ref rval);

            return true;
        }

        /// <summary>
        /// Loads a whole file into memory and returns it as a read stream object. It returns
        /// undefined when no file is chosen or the file does not exist. Both arguments are
        /// optional: cDIPath must be a string and bEncodeBase64 a boolean. A wrong type gives
        /// TypeError, and more than two arguments gives NumberOfArgsError.
        /// </summary>
        public Boolean ReadFileIntoStream(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (argc > 2)
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);

            Dictionary<String, IntPtr> dicParam = ProcessOptionalParameters(cx, argc, argv, new String[] { "cDIPath", "bEncodeBase64" });

            String strFilePath = null;

            IntPtr value;
            
            if (dicParam.TryGetValue("cDIPath", out value))
            {
                if (JavaScriptEngine.JSVAL_IS_STRING(value))
                {
                    IntPtr cxPath = JavaScriptEngine.JS_ValueToString(cx, value);
                    strFilePath = JavaScriptEngine.JS_GetStringBytes(cx, cxPath);
                    // The script path is converted by DIPathToPlatform before it is resolved or
                    // checked.
                    strFilePath = this.DIPathToPlatform(strFilePath);
                }
                else
                {
                    return ThrowError(cx, JSErrorEnum.TypeError);
                }
            }

            Boolean bEncodeBase64 = false;

            if (dicParam.TryGetValue("bEncodeBase64", out value))
            {
                if (JavaScriptEngine.JSVAL_IS_BOOLEAN(value))
                {
                    bEncodeBase64 = JavaScriptEngine.JSVAL_TO_BOOLEAN(value);
                }
                else
                {
                    return ThrowError(cx, JSErrorEnum.TypeError);
                }
            }

            // Without a path, the user picks a file in a selection dialog, and a cancelled or
            // empty choice returns undefined. With an explicit path, m_oContext.HasPrivileges()
            // must be true, otherwise NotAllowedError is returned. That check applies only to the
            // explicit-path branch.
            if (strFilePath == null)
            {
                Documents docs = new Documents(null);

                String strPath = docs.DoSelectFile(Documents.SelectFileFilter.AllFiles);

                if (!String.IsNullOrEmpty(strPath))
                {
                    strFilePath = strPath;
                }
                else
                {
                    JavaScriptEngine.SetUndefinedRVal(cx, ref rval);
                    return true;
                }
            }
            else
            {
                if (!this.m_oContext.HasPrivileges())
                {
                    return ThrowError(cx, JSErrorEnum.NotAllowedError);
                }
            }

            // A relative path is joined to the folder of the current document's file, so
            // 'data.txt' with a document at /docs/a.pdf becomes /docs/data.txt. With no document
            // file name, the relative path is used as it is.
            IPDFPathResolver pdfPathResolver = PDFFactory.Worker.GetPDFPathResolver();

            String strDocumentPath = m_oContext?.JSDoc?.Document?.FileName;

            if (pdfPathResolver.IsRelative(strFilePath) && !String.IsNullOrEmpty(strDocumentPath))
            {
                strFilePath = Path.Combine(Path.GetDirectoryName(strDocumentPath) ?? "", strFilePath);
            }

            IFileSource f = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(strFilePath, false);

            // A file that does not exist yields undefined rather than a script error.
            if (!f.FileExists())
            {
                JavaScriptEngine.SetUndefinedRVal(cx, ref rval);
                return true;
            }

            // The file is opened read-only with read sharing and copied completely into memory.
            MemoryStream ms = new MemoryStream();

            using (var s = f.OpenFile(BBFileMode.Other, BBFileAccess.Read, BBFileShare.Read))
            {
                s.CopyTo(ms);
            }

            // GetBuffer can be longer than the data, so only ms.Length bytes are encoded. The
            // Base64 text is then written one byte per character into a new stream, so a 3-byte
            // file becomes a stream of 4 ASCII bytes.
            if (bEncodeBase64)
            {
                String strBase64 = Convert.ToBase64String(ms.GetBuffer(), 0, (Int32)ms.Length);

                ms = new MemoryStream();

                foreach (var c in strBase64)
                {
                    ms.WriteByte((Byte)c);
                }
            }

            // CopyTo and WriteByte both leave the position at the end. Rewinding lets the returned
            // stream be read from the first byte.
            ms.Position = 0;

            JSReadStream stream = new JSReadStream(ms);

            IntPtr cxStream = stream.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
            
            JavaScriptEngine.SetObjectRVal(cx, cxStream, ref rval);
            
            return true;
        }

        /// <summary>
        /// Converts the date format from PHP (as Acrobat implements it) to .NET
        /// </summary>
        private String DateFormatFixer(String pFormat)
        {
            // Swaps 'm' and 'M', so 'yyyy-mm-dd HH:MM' becomes 'yyyy-MM-dd HH:mm'. A character
            // after a backslash is skipped and left as it is, and the backslash itself stays,
            // since .NET also reads it as an escape, so a backslash followed by 'm' still prints a
            // literal 'm'.
            Boolean bEscapeChar = false;
            var pFormatAsArray = pFormat.ToCharArray();
            for (Int32 i = 0; i < pFormatAsArray.Length; i++)
            {
                if (bEscapeChar)
                {
                    bEscapeChar = false;
                    continue;
                } 

                char c = pFormatAsArray[i];

                switch (c)
                {
                    case '\\':
                        bEscapeChar = true;
                        break;
                    case 'm':
                        pFormatAsArray[i] = 'M';
                        break;
                    case 'M':
                        pFormatAsArray[i] = 'm';
                        break;
                }
            }

            // A one-letter format gets a leading "%", so .NET reads "d" as the day, not as the
            // short date pattern.
            return pFormatAsArray.Length == 1 ? "%" + new String(pFormatAsArray) : new String(pFormatAsArray);

        }
    }
}
