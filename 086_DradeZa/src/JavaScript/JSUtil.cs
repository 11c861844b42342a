using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;
using Mirilix.JavaScript;
using static Mirilix.JavaScript.JavaScriptEngine;
using Mirilix.Types.Core;
using Microsoft.ClearScript;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Path = System.IO.Path;
using DradeZa.Util;
using DradeZa.Dependencies;

namespace DradeZa.JavaScript
{
    public class JSUtil
    {
        [Flags]
        private enum PrintFcFlagsEnu
        {
            None = 0x00,
            Signed = 0x01,
            NoSignPrefixSpace = 0x02,
            PadZeros = 0x04,
            Alternate = 0x08,
        }

        private enum PrintXCaseModeEnu
        {
            Preserve = 0,
            Upper = 1,
            Lower = 2,
        }

        private AJavaScriptContext m_oContext;

        public JSUtil(AJavaScriptContext pContext)
        {
            m_oContext = pContext;
        }

        /// <summary>
        /// Converts a JavaScript string into a stream. The character set specifies the encoding of the returned stream.
        /// </summary>
        /// <param name="so"></param>
        /// <returns></returns>
        public JSReadStream streamFromString(ScriptObject so)
        {
            // A missing cString makes the cast yield null, which GetBytes then rejects.
            return streamFromString(
                (string)so.GetProperty("cString"),
                so.GetOptional("cCharSet", "utf-8"));
        }

        public JSReadStream streamFromString(string cString,
            string charSet = "utf-8")
        {
            System.Text.Encoding l_Encoding;

            // Names are matched exactly and case-sensitively; any other name, including "UTF-8",
            // is reported as unsupported.
            switch (charSet)
            {
                case "utf-8":
                    l_Encoding = System.Text.Encoding.UTF8;
                    break;
                case "utf-16":
                    l_Encoding = System.Text.Encoding.Unicode;
                    break;
                case "Shift-JIS":
                    l_Encoding = System.Text.Encoding.GetEncoding("shift-jis");
                    break;
                case "BigFive":
                    l_Encoding = System.Text.Encoding.GetEncoding("big5");
                    break;
                case "GBK":
                    l_Encoding = System.Text.Encoding.GetEncoding("gb2312");
                    break;
                case "UHC":
                    // Windows code page 949, used for "UHC".
                    l_Encoding = System.Text.Encoding.GetEncoding(949);
                    break;
                default:
                    throw new JSError(JSErrorEnum.ERR_B_UNSUPPORTED);
            }

            // The stream holds no byte order mark, since GetBytes never writes one.
            return new JSReadStream(new MemoryStream(l_Encoding.GetBytes(cString)));
        }

        /// <summary>
        /// Converts a stream into a JavaScript string. The character set specifies 
        /// how the stream should be decoded. The following values can be used:
        /// "utf-8" or "utf-16" for Unicode and "GBK", "BigFive", "Shift-JIS" or "UHC" for Chinese, Japanese and Korean. If no character set is provided, "utf-8" will be used.
        /// </summary>
        /// <param name="so"></param>
        /// <returns></returns>
        public String stringFromStream(ScriptObject so)
        {
            return stringFromStream(
                so.GetProperty("oStream") as JSReadStream,
                so.GetOptional("cCharSet", "utf-8"));
        }

        public String stringFromStream(JSReadStream stream, String charSet = "utf-8")
        {
            System.Text.Encoding l_Encoding;

            // Keep these names in step with streamFromString so that text written by one reads
            // back through the other.
            switch (charSet)
            {
                case "utf-8":
                    l_Encoding = System.Text.Encoding.UTF8;
                    break;
                case "utf-16":
                    l_Encoding = System.Text.Encoding.Unicode;
                    break;
                case "Shift-JIS":
                    l_Encoding = System.Text.Encoding.GetEncoding("shift-jis");
                    break;
                case "BigFive":
                    l_Encoding = System.Text.Encoding.GetEncoding("big5");
                    break;
                case "GBK":
                    l_Encoding = System.Text.Encoding.GetEncoding("gb2312");
                    break;
                case "UHC":
                    l_Encoding = System.Text.Encoding.GetEncoding(949);
                    break;
                default:
                    throw new JSError(JSErrorEnum.ERR_B_UNSUPPORTED);
            }

            // A null stream, such as a non-stream oStream, throws here.
            return l_Encoding.GetString(stream.GetBytes());
        }

        /// <summary>
        /// Opens a file into a stream. If no path is given, the user is asked to select a file.
        /// A given path requires privileges, otherwise a JSError with an errornum of ERR_C_NOT_ALLOWED is thrown.
        /// A relative path is resolved against the folder of the document.
        /// If bEncodeBase64 is true, the content is encoded with base64 before being passed back.
        /// If the file does not exist or the selection is canceled, null is returned.
        /// </summary>
        /// <param name="so"></param>
        /// <returns></returns>
        public JSReadStream readFileIntoStream(ScriptObject so)
        {
            return readFileIntoStream(so.GetOptional<string>("cDIPath", null),
                so.GetOptional("bEncodeBase64", false));
        }

        public JSReadStream readFileIntoStream(String fileName = null,
            Boolean encodeBase64 = false)
        {
            // Asking the user needs no privileges; only an explicit path does.
            if (fileName == null)
            {
                // no file name was given, so the user should be asked for the file.
                var selectFile = new Documents(null);
                var path = selectFile.DoSelectFile(Documents.SelectFileFilter.AllFiles);
                if (!String.IsNullOrEmpty(path))
                {
                    fileName = path;
                }
                else
                {
                    // user canceled the dialog.
                    return null;
                }
            }
            else if (!m_oContext.HasPrivileges())
            {
                throw new JSError(JSErrorEnum.ERR_C_NOT_ALLOWED);
            }

            IPDFPathResolver pdfPathResolver = PDFFactory.Worker.GetPDFPathResolver();
            String DocumentFile = m_oContext?.JSDoc?.Document?.FileName;
            // Relative paths are left as they are when the document has no file name.
            if ((pdfPathResolver.IsRelative(fileName)) && (!String.IsNullOrEmpty(DocumentFile)))
            {
                fileName = Path.Combine(Path.GetDirectoryName(DocumentFile) ?? "", fileName);
            }

            var fileReader = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(fileName, false);

            if (!fileReader.FileExists())
            {
                return null;
            }

            var readStream = new MemoryStream();

            // OpenOrCreate with read access; the existence check above is what stops a missing
            // file from being created.
            using (var fileStream = fileReader.OpenFile(BBFileMode.OpenOrCreate, BBFileAccess.Read, BBFileShare.Read))
            {
                fileStream.CopyTo(readStream);
            }

            if (encodeBase64)
            {
                // GetBuffer may be longer than the data, so the length is limited to the bytes
                // written.
                var base64 = Convert.ToBase64String(readStream.GetBuffer(), 0, (int)readStream.Length);
                readStream = new MemoryStream();
                foreach (char item in base64)
                {
                    // Base64 output is pure ASCII, so a byte cast per char is lossless.
                    readStream.WriteByte((byte)item);
                }
            }

            // Rewind so the reader starts at the first byte.
            readStream.Position = 0;
 
            return new JSReadStream(readStream);
        }

        /// <summary>
        /// Converts a JavaScript date value into a string using the specified format string.
        /// The \ character escapes the next character, the letter m represents months 
        /// and the letter M represents minutes.
        /// </summary>
        /// <param name="so"></param>
        /// <returns></returns>
        public String printd(ScriptObject so)
        {
            var date = so.GetProperty("oDate");
            var format = so.GetProperty("cFormat") as String;
            DateTime oDate;
            // Only a value that arrives as a DateTime is accepted; anything else is ERR_D_INVALID.
            if (date is DateTime)
            {
                oDate = (DateTime) date;
            }
            else
            {
                throw new JSError(JSErrorEnum.ERR_D_INVALID);
            }
            return printd(format, oDate,
                so.GetOptional("bXFAPicture", false));
        }

        public String printd(string cFormat,
            DateTime oDate,
            Boolean bXFAPicture = false)
        {
            // Swaps m and M into .NET meaning; for example "mm/dd/yyyy HH:MM" becomes "MM/dd/yyyy
            // HH:mm".
            var l_sDateFormat = DateFormatFixer(cFormat);

            // Convert date time into local time
            DateTime l_DateTime = oDate.ToLocalTime();
            // A fresh invariant-style format info with lower-case designators, so "tt" prints "am"
            // or "pm" whatever the machine culture.
            System.Globalization.DateTimeFormatInfo dom_us = new System.Globalization.DateTimeFormatInfo();
            dom_us.AMDesignator = dom_us.AMDesignator.ToLower();
            dom_us.PMDesignator = dom_us.PMDesignator.ToLower();
            try
            {
                var l_r = l_DateTime.ToString(l_sDateFormat, dom_us);
                return l_r;
            }
            catch (Exception)
            {
                // A format that .NET rejects yields an empty string rather than a script error.
                return "";
            }
        }

        /// <summary>
        /// Parses cDate as a local date that must exactly match the format string cFormat,
        /// in which the letter m represents months and the letter M represents minutes.
        /// If the string does not match, a JSError with an errornum of ERR_D_INVALID is thrown.
        /// </summary>
        /// <param name="cFormat"></param>
        /// <param name="cDate"></param>
        /// <returns></returns>
        public System.Object scand(string cFormat,
            string cDate)
        {
            // Make sure that "month" is "MM" and "minutes" is "mm"
            string l_sFormat = DateFormatFixer(cFormat);
            string DateToUse = cDate;
            System.Globalization.DateTimeFormatInfo dom_us = new System.Globalization.DateTimeFormatInfo();
            dom_us.AMDesignator = dom_us.AMDesignator.ToLower();
            dom_us.PMDesignator = dom_us.PMDesignator.ToLower();
            DateTime result;
            // AssumeLocal reads the text as local time, and ToUniversalTime then shifts it before
            // the epoch offset is taken.
            if (DateTime.TryParseExact(DateToUse, l_sFormat,
                  dom_us, DateTimeStyles.AssumeLocal, out result))
            {
                // Milliseconds since 1970-01-01 UTC; for example 1970-01-02 00:00 UTC gives
                // 86400000.
                var span = result.ToUniversalTime() - new DateTime(1970, 1, 1);
                var millis = span.TotalMilliseconds;
                return m_oContext.BuildDate((long)millis);
            }
            else
            {
                throw new JSError(JSErrorEnum.ERR_D_INVALID);
            }
        }

        /// <summary>
        /// Swaps m and M so scripts use m for months and M for minutes; a backslash leaves the next
        /// character unswapped and stays in the output as a .NET escape.
        /// </summary>
        private String DateFormatFixer(String pFormat)
        {
            Boolean l_bNoChange = false;
            char[] l_aCharacters = pFormat.ToCharArray();
            for (int i = 0; i < l_aCharacters.Length; i++)
            {
                if (l_bNoChange)
                {
                    l_bNoChange = false;
                    continue;
                }

                switch (l_aCharacters[i])
                {
                    case '\\':
                        l_bNoChange = true;
                        break;
                    case 'm':
                        l_aCharacters[i] = 'M';
                        break;
                    case 'M':
                        l_aCharacters[i] = 'm';
                        break;
                    default:
                        break;

                };
            }

            // A one-letter format gets a leading "%", so .NET reads "d" as the day, not as the
            // short date pattern.
            return l_aCharacters.Length == 1 ? "%" + new String(l_aCharacters) : new String(l_aCharacters);
        }

        /// <summary>
        /// Round-trips through JSON.stringify and drops the surrounding quotes, so escape sequences
        /// stay in their JSON form, for example a newline comes back as the two characters
        /// backslash and n.
        /// </summary>
        private String ScriptObjectStringToString(ScriptObject so)
        {
            // Just using so.ToString() would be easier but then "Special Characters" would not be handled
            // so we use JSON.stringify to get the serialized value of the 
            // Script Object, then hack off the ends.

            string cWorkingValue = (so.Engine.Evaluate(@"(function(s) { return JSON.stringify(s); })")
                as ScriptObject)
                .InvokeAsFunction(so) as string;

            // A non-string value such as a number has no quotes and is returned as its JSON text.
            if (cWorkingValue.StartsWith("\""))
            {
                cWorkingValue = cWorkingValue.Substring(1);
            }
            if (cWorkingValue.EndsWith("\""))
            {
                cWorkingValue = cWorkingValue.Substring(0, cWorkingValue.Length - 1);
            }
            return cWorkingValue;
        }

        /// <summary>
        /// Entry point for scripts: the first argument is the format, and script objects are turned
        /// into strings first.
        /// </summary>
        public string printf(params object[] arguments)
        {
            IEnumerable<object> Args = arguments.Select(a =>
            {
                ScriptObject so = a as ScriptObject;
                if (null != so)
                {
                    return ScriptObjectStringToString(so);
                }
                return a;
            }
            );

            // With no arguments at all, First throws.
            return printf(Args.First().ToString(), Args.Skip(1).ToArray());
        }

        /// <summary>
        /// Converts arguments to a string based on a format string. A conversion specifier has the form
        /// %[,c][flags][width][.precision]conv where
        /// c selects the number style:
        ///      0 comma as grouping and dot as decimal
        ///      1 no grouping and dot as decimal
        ///      2 dot as grouping and comma as decimal
        ///      3 no grouping and comma as decimal
        ///      4 apostrophe as grouping and dot as decimal
        /// flags can be any combination of the following, in any order:
        ///      +     Forces the result to be signed. Applies to d and f types only.
        ///      blank Forces a blank to be left before a positive number; overridden if "+" is also specified. Applies to d and f types only.
        ///      0     Forces zero padding up to the width. Applies to d and f types only.
        /// width is the minimum width of the output for d and f types, padded with spaces.
        /// precision is the number of digits to be printed after the decimal point for the f type.
        /// conv is one of the following:
        ///      s String The argument is copied into the output.
        ///      d Integer Output is a decimal number rounded to the nearest integer value.
        ///      f Float Output is a floating point number.
        ///      x Integer Output is an upper case hexadecimal number.
        /// </summary>
        /// <param name="format"></param>
        /// <param name="arguments"></param>
        /// <returns></returns>
        public string printf(string format, params object[] arguments)
        {
            List<string> TokenList = new List<string>();
            StringBuilder CurrentToken = new StringBuilder();
            for (int i = 0; i < format.Length; i++)
            {
                char c = format[i];
                if (c == '%')
                {
                    StringBuilder SpecialToken = new StringBuilder();
                    SpecialToken.Append('%');
                    bool bDone = false;

                    // Build a single token.
                    int j = i + 1;
                    // Collects characters up to and including the first one that is not a flag,
                    // digit, comma or dot; that character closes the token even when it is not a
                    // conversion, so "%q" is a token.
                    for (; ((j < format.Length) && (!bDone)); j++)
                    {
                        char cNext = format[j];
                        SpecialToken.Append(cNext);
                        switch (cNext)
                        {
                            case 'x':
                            case 'd':
                            case 'f':
                            case 's':
                                // Step back because the loop increment runs once more; i = j then
                                // lands on the closing character.
                                --j;
                                bDone = true;
                                break;
                            case '0':
                            case ',':
                            case '#':
                            case '+':
                            case ' ':
                            case '.':
                                break;
                            default:
                                if (Char.IsDigit(cNext))
                                {
                                    break;
                                }
                                --j;
                                bDone = true;
                                break;
                        }
                    }

                    if (CurrentToken.Length > 0)
                    {
                        TokenList.Add(CurrentToken.ToString());
                        CurrentToken.Length = 0;
                    }

                    // A lone trailing "%" also becomes a token of its own and is later copied
                    // through as it is.
                    if (SpecialToken.Length > 0)
                    {
                        TokenList.Add(SpecialToken.ToString());
                        i = j;
                    }
                }
                else
                {
                    CurrentToken.Append(c);
                }
            }
            if (CurrentToken.Length > 0)
            {
                TokenList.Add(CurrentToken.ToString());
            }

            int CurrentArg = 0;
            StringBuilder StringBuilder = new StringBuilder();
            try
            {
                foreach (var pToken in TokenList)
                {
                    // The argument index only advances when a token actually consumes an argument.
                    if (ProcessToken(StringBuilder, pToken, arguments, CurrentArg))
                    {
                        ++CurrentArg;
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                throw new JSError(JSErrorEnum.ERR_D_INVALID);
            }
            return StringBuilder.ToString();
        }

        /// <summary>
        /// Appends one token's output; returns true only when an argument was consumed.
        /// </summary>
        private bool ProcessToken(StringBuilder pStringBuilder, String pToken, object[] arguments, int pCurrentArg)
        {
            if (!pToken.StartsWith("%"))
            {
                pStringBuilder.Append(pToken);
                return false;
            }
            int iLength = pToken.Length;
            if (iLength < 2)
            {
                pStringBuilder.Append(pToken);
                return false;
            }
            int iPos = 1;
            int iMode = 1;
            var iStyleIndex = pToken.IndexOf(',');
            // A comma is allowed only right after "%"; IndexOf gives -1 when there is none, so Abs
            // accepts both, and a comma anywhere else copies the token literally.
            if (Math.Abs(iStyleIndex) != 1)
            {
                pStringBuilder.Append(pToken);
                return false;
            }
            if (iStyleIndex == 1)
            {
                ++iPos;
                switch (pToken[iPos])
                {
                    case '0':
                        iMode = 0;
                        break;
                    case '1':
                        iMode = 1;
                        break;
                    case '2':
                        iMode = 2;
                        break;
                    case '3':
                        iMode = 3;
                        break;
                    case '4':
                        iMode = 4;
                        break;
                    default:
                        throw new Exception("Invalid Arguments");
                }
                ++iPos;
            }
            PrintFcFlagsEnu ePrintFlags = PrintFcFlagsEnu.None;
            var bFinishedPrintFlags = false;
            // On exit the loop increment undoes the --iPos, leaving iPos on the first non-flag
            // character.
            for (; !bFinishedPrintFlags; ++iPos)
            {
                if (iPos == iLength)
                {
                    pStringBuilder.Append(pToken);
                    return false;
                }
                switch (pToken[iPos])
                {
                    case '+':
                        ePrintFlags |= PrintFcFlagsEnu.Signed;
                        break;
                    case ' ':
                        ePrintFlags |= PrintFcFlagsEnu.NoSignPrefixSpace;
                        break;
                    case '0':
                        ePrintFlags |= PrintFcFlagsEnu.PadZeros;
                        break;
                    case '#':
                        ePrintFlags |= PrintFcFlagsEnu.Alternate;
                        break;
                    default:
                        --iPos;
                        bFinishedPrintFlags = true;
                        break;
                }
            }
            StringBuilder SBMinumPull = new StringBuilder();
            for (; ; )
            {
                if (iPos == iLength)
                {
                    pStringBuilder.Append(pToken);
                    return false;
                }
                if (!Char.IsDigit(pToken[iPos]))
                {
                    break;
                }
                SBMinumPull.Append(pToken[iPos++]);
            }
            var iMinimumPull = -1;
            if (SBMinumPull.Length > 0)
            {
                // A failed parse leaves 0, which means no padding, just as -1 does.
                Int32.TryParse(SBMinumPull.ToString(), out iMinimumPull);
            }
            var iPrecision = -1;
            // No end check is needed here, because a token that ends at the width was already
            // copied through above.
            if (pToken[iPos] == '.')
            {
                StringBuilder SBPrecisonPull = new StringBuilder();
                iPos++;
                for (; ; )
                {
                    if (iPos == iLength)
                    {
                        break;
                    }
                    if (!Char.IsDigit(pToken[iPos]))
                    {
                        break;
                    }
                    SBPrecisonPull.Append(pToken[iPos++]);
                }

                // A dot must be followed by digits, so "%.f" is an error rather than a literal.
                if (SBPrecisonPull.Length == 0)
                {
                    throw new Exception("Invalid Arguments");
                }
                Int32.TryParse(SBPrecisonPull.ToString(), out iPrecision);
            }
            if (iPos == iLength)
            {
                pStringBuilder.Append(pToken);
                return false;
            }
            switch (pToken[iPos])
            {
                case 's':
                    {
                        if (pCurrentArg >= arguments.Length)
                        {
                            throw new Exception("Invalid Arguments");
                        }
                        object oArg = arguments[pCurrentArg];
                        // Types not listed here, including null, consume the argument but print
                        // nothing.
                        switch (oArg)
                        {
                            case String s:
                                pStringBuilder.Append(s);
                                break;
                            case Int32 i:
                                pStringBuilder.Append(i.ToString());
                                break;
                            case Double d:
                                pStringBuilder.Append(d.ToString());
                                break;
                            case Single f:
                                pStringBuilder.Append(f.ToString());
                                break;
                            default:
                                break;
                        }
                        return true;
                    }
                case 'd':
                case 'f':
                    bool bIsDecimal = pToken[iPos] == 'd';
                    if (pCurrentArg >= arguments.Length)
                    {
                        throw new Exception("Invalid Arguments");
                    }
                    decimal dValue = 0.0m;
                    object oArgument = arguments[pCurrentArg];
                    bool bDoOut = true;
                    switch (oArgument)
                    {
                        case null:
                            break;
                        case Int32 i:
                            dValue = i;
                            break;
                        case Int64 l:
                            dValue = l;
                            break;
                        case Double d:
                            dValue = (decimal)d;
                            break;
                        case Single f:
                            dValue = (decimal)f;
                            break;
                        case String s:
                            // Strings are parsed with the library's own number format and may
                            // throw for text that is not a number.
                            dValue = decimal.Parse(s, PDFUtil.NFI);
                            break;
                        // Other types consume the argument but produce no output.
                        default:
                            bDoOut = false;
                            break;
                    }
                    if (bDoOut)
                    {
                        StringBuilder SBFormat = new StringBuilder();
                        NumberFormatInfo nfi = new NumberFormatInfo();
                        switch (iMode)
                        {
                            case 0:
                                {
                                    SBFormat.Append("{0:#,0");
                                    nfi.NumberGroupSeparator = ",";
                                    nfi.NumberDecimalSeparator = ".";
                                    break;
                                }
                            case 2:
                                {
                                    SBFormat.Append("{0:#,0");
                                    nfi.NumberGroupSeparator = ".";
                                    nfi.NumberDecimalSeparator = ",";
                                    break;
                                }
                            case 1:
                                {
                                    // Styles 1 and 3 leave out the "#,0" grouping pattern, so
                                    // their group separators are never used.
                                    SBFormat.Append("{0:0");
                                    nfi.NumberGroupSeparator = ",";
                                    nfi.NumberDecimalSeparator = ".";
                                    break;
                                }
                            case 3:
                                {
                                    SBFormat.Append("{0:0");
                                    nfi.NumberGroupSeparator = ".";
                                    nfi.NumberDecimalSeparator = ",";
                                    break;
                                }
                            case 4:
                                {
                                    SBFormat.Append("{0:#,0");
                                    nfi.NumberGroupSeparator = "'";
                                    nfi.NumberDecimalSeparator = ".";
                                    break;
                                }
                        }
                        // With no precision, or precision 0, "f" has no fraction digits, and the
                        // value is rounded by the format.
                        if ((!bIsDecimal) && (iPrecision > 0))
                        {
                            SBFormat.Append('.');
                            SBFormat.Append(new String('0', iPrecision));
                        }
                        SBFormat.Append('}');
                        StringBuilder SBArg = new StringBuilder();
                        SBArg.AppendFormat(nfi, SBFormat.ToString(), dValue);
                        var outText = SBArg.ToString();
                        SBArg.Length = 0;
                        // The sign is taken off the formatted text so that zero padding can go
                        // between the sign and the digits.
                        if (dValue < 0.0m)
                        {
                            outText = outText.Substring(1);
                            SBArg.Append('-');
                        }
                        if ((ePrintFlags & PrintFcFlagsEnu.Signed) == PrintFcFlagsEnu.Signed && dValue >= 0.0m)
                        {
                            SBArg.Append('+');
                        }
                        else if ((ePrintFlags & PrintFcFlagsEnu.NoSignPrefixSpace) == PrintFcFlagsEnu.NoSignPrefixSpace && dValue >= 0.0m)
                        {
                            SBArg.Append(' ');
                        }
                        // Zero padding fills the width left after the sign, so "%+05d" with 42 gives
                        // "+0042".
                        if (iMinimumPull - outText.Length - SBArg.Length > 0 && (ePrintFlags & PrintFcFlagsEnu.PadZeros) == PrintFcFlagsEnu.PadZeros)
                        {
                            SBArg.Append(new String('0', iMinimumPull - outText.Length - SBArg.Length));
                        }
                        SBArg.Append(outText);
                        if (iMinimumPull > 0)
                        {
                            // Space padding uses a right-aligned composite field; for example
                            // width 5 and "42" give "   42".
                            pStringBuilder.AppendFormat("{0," + iMinimumPull.ToString() + "}", SBArg.ToString());
                        }
                        else
                        {
                            pStringBuilder.Append(SBArg.ToString());
                        }
                        // With no precision, "f" ends in a bare decimal separator, for example 3.7
                        // gives "4.".
                        if (!bIsDecimal && iPrecision == -1)
                        {
                            pStringBuilder.Append(nfi.NumberDecimalSeparator);
                        }
                    }
                    return true;
                case 'x':
                    // Hex value
                    {
                        if (pCurrentArg >= arguments.Length)
                        {
                            throw new Exception("Invalid Arguments");
                        }
                        object oArg = arguments[pCurrentArg];
                        try
                        {
                            // Values that cannot convert to Int32 are skipped silently, yet still
                            // consume the argument.
                            Int32 i = Convert.ToInt32(oArg);
                            pStringBuilder.Append(Convert.ToString(i, 16).ToUpper());
                        }
                        catch
                        {
                        }
                        return true;
                    }
            }
            // An unknown conversion character is copied through literally and consumes no
            // argument.
            pStringBuilder.Append(pToken);

            return false;
        }

        /// <summary>
        /// Converts the string source to a format based on the format string specified in format. 
        /// No localization is used in the conversion. The format string supports the following syntax:
        ///   ?  optional any character (or end of source)
        ///   X  next alphanumeric character, skipping others
        ///   A  next alphabetic character, skipping others
        ///   9  next digit, skipping others
        ///   *  use all remaining source characters
        ///   \  escape sequence for the next character, use the character itself
        ///   &gt;  source should be displayed as all upper case
        ///   &lt;  source should be displayed as all lower case
        ///   =  source should be displayed as-is (default)
        /// </summary>
        /// <param name="format"></param>
        /// <param name="source"></param>
        /// <returns></returns>
        public String printx(string format, string source)
        {
            StringBuilder StringBuilder = new StringBuilder();
            bool bEscape = false;
            PrintXCaseModeEnu eMode = PrintXCaseModeEnu.Preserve;
            int iSourcePos = 0;
            // Each mask character consumes at most one source character, except "*"; source left
            // over after the mask is dropped.
            foreach (char c in format)
            {
                if (bEscape)
                {
                    StringBuilder.Append(ProcessPrintXChar(c, eMode));
                    bEscape = false;
                    continue;
                }
                switch (c)
                {
                    case '?':
                        if (iSourcePos < source.Length)
                        {
                            StringBuilder.Append(ProcessPrintXChar(source[iSourcePos++], eMode));
                        }
                        // When the source is used up, "?" and the other placeholders print nothing
                        // rather than padding.
                        continue;
                    case 'X':
                        while ((iSourcePos < source.Length) && !Char.IsLetterOrDigit(source[iSourcePos])) {
                            ++iSourcePos;
                        }
                        if (iSourcePos < source.Length)
                        {
                            StringBuilder.Append(ProcessPrintXChar(source[iSourcePos++], eMode));
                        }
                        continue;
                    case 'A':
                        while ((iSourcePos < source.Length) && !Char.IsLetter(source[iSourcePos]))
                        {
                            ++iSourcePos;
                        }
                        if (iSourcePos < source.Length)
                        {
                            StringBuilder.Append(ProcessPrintXChar(source[iSourcePos++], eMode));
                        }
                        continue;
                    case '9':
                        while ((iSourcePos < source.Length) && !Char.IsDigit(source[iSourcePos]))
                        {
                            ++iSourcePos;
                        }
                        if (iSourcePos < source.Length)
                        {
                            StringBuilder.Append(ProcessPrintXChar(source[iSourcePos++], eMode));
                        }
                        continue;
                    case '*':
                        while (iSourcePos < source.Length)
                        {
                            StringBuilder.Append(ProcessPrintXChar(source[iSourcePos], eMode));
                            ++iSourcePos;
                        }
                        continue;
                    case '\\':
                        bEscape = true;
                        continue;
                    case '>':
                        eMode = PrintXCaseModeEnu.Upper;
                        continue;
                    case '<':
                        eMode = PrintXCaseModeEnu.Lower;
                        continue;
                    case '=':
                        eMode = PrintXCaseModeEnu.Preserve;
                        continue;
                }
                // Any other character is a literal and is also subject to the current case mode.
                StringBuilder.Append(ProcessPrintXChar(c, eMode));
            }
            return StringBuilder.ToString();
        }

        private Char ProcessPrintXChar(Char pChar, PrintXCaseModeEnu pCaseMode)
        {
            switch (pCaseMode)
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
    }
}
