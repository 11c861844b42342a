/*
 * Converts values used by script commands to and from text. Flat and one-level nested string
 * dictionaries use a quoted, pipe-escaped brace format. Colors use #RRGGBB, integers, names or
 * transparent, and dates use UTC sortable timestamps. File names are turned into full paths
 * relative to an active document. The nested pair encodes each inner dictionary to a string and
 * then encodes the outer dictionary with those strings as values, so decoding runs in the reverse
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Web;
using Mirilix.Core.Utilities;
using Mirilix.Core.Graphics;
using System.Globalization;
using System.IO;
using Mirilix.Framework;
using DradeZa.Util;
using DradeZa;
using Mirilix.Utilities;
using DradeZa.Fonts;

namespace Mirilix.Script
{
    /// <summary>
    /// Utility functions for scripting
    /// </summary>
    public class ScriptUtilities
    {
        #region Static Methods

        #region Encode/Decode Dictionary

        /// <summary>
        /// Example: an inner k→v under key a first becomes {'k':'v'}. As an outer value its quotes
        /// are escaped, giving {'a':'{|'k|':|'v|'}'}. Any | already in an inner string gains
        /// another | at the outer level.
        /// </summary>
        public static string EncodeNestedDictionary(Dictionary<string, Dictionary<string, string>> pDictionary)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            foreach (string key in pDictionary.Keys)
            {
                Dictionary<string, string> val = pDictionary[key];
                dict[key] = EncodeDictionary(val);
            }

            return EncodeDictionary(dict);
        }

        /// <summary>
        /// Decoding the outer level strips one level of | escapes, then each value is parsed as an
        /// inner dictionary. A non-empty value that is not in brace form makes the inner decode
        /// throw, while an empty value gives an empty inner dictionary.
        /// </summary>
        public static Dictionary<string, Dictionary<string, string>> DecodeNestedDictionary(string pString)
        {
            Dictionary<string, Dictionary<string, string>> dict = new Dictionary<string, Dictionary<string, string>>();
            Dictionary<string, string> dictTemp = DecodeDictionary(pString);
            foreach (string key in dictTemp.Keys)
            {
                dict[key] = DecodeDictionary(dictTemp[key]);
            }

            return dict;
        }
        
        /// <summary>
        /// Dictionaries are encoded inside of strings 
        /// {
        ///     Key:Value, 
        ///     Key2 : Value2
        /// }
        /// 
        /// Key and Value must be enclosed by quotes, if they contain special characters
        /// Special Characters: ,|:{}\r\n
        /// 
        /// Special characters are escaped with | 
        /// \ is not a special character. |n is used to encode newline
        /// </summary>
        /// <param name="pDictionary"></param>
        /// <returns></returns>
        public static string EncodeDictionary(Dictionary<string, string> pDictionary)
        {
            // Keys and values escape ', " and |. Values also encode line breaks. A null value
            // throws here.
            StringBuilder sb = new StringBuilder();
            // Example: key a with value x'y encodes to {'a':'x|'y'}.
            sb.Append('{');
            foreach (string key in pDictionary.Keys)
            {
                // Only the opening brace is in the buffer before the first entry, so a length
                // above 1 means an earlier entry exists and needs a comma separator.
                if (sb.Length > 1)
                {
                    sb.Append(',');
                }
                string val = pDictionary[key];
                // Collapses CRLF first, so a Windows line break becomes a single |r rather than
                // two.
                val = val.Replace("\r\n", "\r");

                sb.Append('\'');
                foreach (char c in key)
                {
                    if (c == '\'' || c == '"' || c == '|')
                    {
                        sb.Append('|');
                    }
                    sb.Append(c);
                }
                sb.Append('\'');
                sb.Append(':');
                sb.Append('\'');
                foreach (char c in val)
                {
                    switch (c)
                    {
                        case '\'':
                        case '"':
                        case '|':
                            sb.Append('|');
                            break;
                        // Both \r and \n become |r, and continue skips the raw character. The
                        // decoder turns |r back into \r, so every line break returns as \r.
                        case '\r':
                        case '\n':
                            sb.Append('|');
                            sb.Append('r');
                            continue;
                    }
                    sb.Append(c);
                }
                sb.Append('\'');
            }
            sb.Append('}');

            return sb.ToString();
        }

        public static Dictionary<string, string> DecodeDictionary(string pData)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            // Null or empty input yields an empty dictionary rather than an error.
            if (string.IsNullOrEmpty(pData))
            {
                return dict;
            }

            StringBuilder sb = new StringBuilder();
            // Parser state: quoted is true between quote characters, escaped is true only for the
            // one character after a | inside quotes, and propName holds the key read before the
            // last unquoted colon.
            bool quoted = false;
            bool escaped = false;
            string propName = null;
            // Trace of {'a':'x|'y'}: a quote opens and a is buffered; the quote closes and the
            // colon makes a the key. The next quote opens and x is buffered, | sets escaped, the
            // escaped quote is buffered and y follows. The quote closes and } stores a = x'y.
            for (int i = 0; i < pData.Length; i++)
            {
                char c = pData[i];
                switch (c)
                {
                    // Either quote character opens or closes a quoted run, so a run opened with '
                    // can be closed by ". An escaped quote inside a run is kept as text.
                    case '\'':
                    case '"':
                        if (quoted)
                        {
                            if (escaped)
                            {
                                sb.Append(c);
                            }
                            else
                            {
                                quoted = false;
                            }
                        }
                        else
                        {
                            quoted = true;
                        }
                        break;
                    // An unquoted comma stores the buffer under the current key. A repeated key
                    // overwrites the earlier value, and a comma with no key before it throws from
                    // the dictionary indexer because the key is null.
                    case ',':
                        if (quoted)
                        {
                            sb.Append(c);
                        }
                        else
                        {
                            string value = sb.ToString();
                            dict[propName] = value;
                            propName = null;
                            sb.Length = 0;
                        }
                        break;
                    case ':':
                        if (quoted)
                        {
                            sb.Append(c);
                        }
                        else
                        {
                            // The buffer becomes the key, and an empty key such as '' throws.
                            propName = sb.ToString();
                            if (string.IsNullOrEmpty(propName))
                            {
                                throw new Exception("Missing Key");
                            }
                            sb.Length = 0;
                        }
                        break;
                    // An unquoted { is accepted only while the buffer is empty, which lets the
                    // leading brace through and rejects one that follows text.
                    case '{':
                        if (quoted)
                        {
                            sb.Append(c);
                        }
                        else if(sb.Length > 0)
                        {
                            throw new Exception("Invalid Token: " + c);
                        }
                        break;
                    // The first unquoted } ends parsing: a pending key gets its value and anything
                    // after the brace is ignored. An input of {} returns an empty dictionary.
                    case '}':
                        if (quoted)
                        {
                            sb.Append(c);
                        }
                        else
                        {
                            string value = sb.ToString();
                            if (propName != null)
                            {
                                dict[propName] = value;
                            }
                            propName = null;
                            sb.Length = 0;
                            // end of string
                            return dict;
                        }
                        break;
                    case '|': //escape character
                        if (quoted)
                        {
                            if (escaped)
                            {
                                sb.Append(c);
                            }
                            else
                            {
                                escaped = true;
                                // continue skips the reset at the end of the loop, so the escaped
                                // flag carries into the next character.
                                continue;//skip set to false at end
                            }
                        }
                        else
                        {
                            throw new Exception("Invalid Token: " + c);
                        }
                        break;
                    // Only the escaped pair |r inside quotes becomes a carriage return. A plain r
                    // inside quotes is kept, and outside quotes it is invalid like any other
                    // letter.
                    case 'r':
                        if (quoted && escaped)
                        {
                            sb.Append('\r');//convert to \r
                        }
                        else
                        {
                            if (quoted)
                            {
                                sb.Append(c);
                            }
                            else
                            {
                                throw new Exception("Invalid Token: " + c);
                            }
                        }
                        break;
                    // Spaces between tokens are ignored; other unquoted characters, raw line
                    // breaks included, throw.
                    case ' ': // whitespace not in ' | "
                        if (quoted)
                        {
                            sb.Append(c);
                        }
                        break;
                    // Inside quotes, an escaped character with no special meaning is kept and its
                    // | is dropped, so |x decodes to x.
                    default:
                        if (quoted)
                        {
                            sb.Append(c);
                        }
                        else
                        {
                            throw new Exception("Invalid Token: " + c);
                        }
                        break;
                }

                // Clears escaped after every character that did not just set it.
                escaped = false; //reset escape character
            }
            // end character not found
            throw new Exception("Missing }");
        }
        #endregion Encode/Decode Dictionary

        #region Encode/Decode Colors

        /// <summary>
        /// Encode to #RGB or transparent. No RGBA
        /// </summary>
        /// <param name="pColor"></param>
        /// <returns></returns>
        public static String EncodeColor(Color pColor)
        {
            // Compares full ARGB values, so only a color equal to Transparent, with alpha 0 and
            // white components, maps to transparent. Every other color loses its alpha in the
            // output.
            if (pColor.ToArgb() == Color.Transparent.ToArgb())
            {
                return "transparent";
            }
            
            // BitConverter writes the bytes as uppercase hex pairs joined by dashes. With the
            // dashes removed, R=10, G=200, B=255 becomes #0AC8FF.
            return "#" + BitConverter.ToString(new byte[] 
            {
                (byte)pColor.R,
                (byte)pColor.G,
                (byte)pColor.B
            }).Replace("-", ""); ;
        }

        /// <summary>
        /// Decode color from RGB, RGBA, Color Name, #RGB[A],
        /// 
        /// Color names are woking only on Windows
        /// </summary>
        /// <param name="pColor"></param>
        /// <returns></returns>
        public static Color DecodeColor(String pColor)
        {
            Color decoded;
            try
            {
                //RGB - #FFFFFF
                if (pColor.StartsWith("#") && pColor.Length == 7)
                {
                    // Spaces in a seven-character # value are read as zeros, so "#FF 0 0" becomes
                    // #FF0000.
                    pColor = pColor.Replace(' ', '0');

                    // byte.Parse throws on non-hex text, and the catch below turns that into an
                    // Invalid Color error.
                    byte r = byte.Parse(pColor.Substring(1, 2), NumberStyles.HexNumber);
                    byte g = byte.Parse(pColor.Substring(3, 2), NumberStyles.HexNumber);
                    byte b = byte.Parse(pColor.Substring(5, 2), NumberStyles.HexNumber);
                    decoded = Color.FromArgb(r, g, b);
                }
                else
                {
                    // Int 24 bit RGB
                    int colorTest = 0;
                    // A plain integer is read as 0xRRGGBB, with the top byte ignored and alpha
                    // forced to 255. For example, 16711680 is 0xFF0000, which is red, and -1 gives
                    // white.
                    if (Int32.TryParse(pColor, out colorTest))
                    {
                        byte r = (byte)((colorTest >> 16) & 0xff);
                        byte g = (byte)((colorTest >> 8) & 0xff);
                        byte b = (byte)((colorTest >> 0) & 0xff);
                        decoded = Color.FromArgb(255, r, g, b);
                    }
                    else
                    {
                        switch (pColor.ToLower())
                        {
                            case "transparent":
                                decoded = Color.Transparent;
                                break;
                            default: //Color Name
                                // Any other text goes to Color.FromName. An unknown name does not
                                // throw there, so it comes back as a color rather than as an
                                // Invalid Color error.
                                decoded = Color.FromName(pColor);
                                break;
                        }
                    }
                }
            }
            catch
            {
                // Every failure, a null argument included, is rethrown with the same Invalid Color
                // message, and the original exception is not attached.
                throw new Exception("Invalid Color: " + pColor);
            }

            return decoded;
        }

        #endregion Encode/Decode Colors

        #region ISO8601 Format Date String

        public static string ToISO8601Date(DateTime pDateTime)
        {
            // Converts to UTC first. The invariant "s" pattern then gives yyyy-MM-ddTHH:mm:ss with
            // no zone suffix and no fractional seconds, and ToUniversalTime treats a value of
            // Unspecified kind as local time.
            return pDateTime.ToUniversalTime().ToString("s", CultureInfo.InvariantCulture);
        }

        #endregion ISO8601 Format Date String

        #region Build fully qualified path from relative path

        /// <summary>
        /// If the file path is relative and the document has been saved this method will
        /// determine the fully qualified path for the saved file.
        /// </summary>
        /// <param name="pFileName"></param>
        public static string BuildPath(string pFileName, Document pActiveDoc ,string pPrefix, string pSufix)
        {
            // Without a prefix or suffix the name is only resolved. Rooted paths pass through
            // unchanged, and relative ones are joined to the active document's folder when a
            // document exists.
            if (string.IsNullOrEmpty(pPrefix) && string.IsNullOrEmpty(pSufix))
            {
                if (Path.IsPathRooted(pFileName)) // Fully qualified path
                {
                    return pFileName;
                }
                else // Is relative or is just a file name.
                {
                    if (pActiveDoc != null)
                    {
                        return Path.Combine(Path.GetDirectoryName(pActiveDoc.FileName), pFileName);
                    }
                    else
                    {
                        return pFileName;
                    }
                }
            }
            else
            {
                // With a prefix or suffix, either of which may be null, they wrap the file name
                // before its extension: C:\out\plan.pdf with A_ and _v2 becomes
                // C:\out\A_plan_v2.pdf.
                if (Path.IsPathRooted(pFileName)) // Fully qualified path
                {
                    return Path.Combine(Path.GetDirectoryName(pFileName), (pPrefix ?? string.Empty) +
                        Path.GetFileNameWithoutExtension(pFileName) + (pSufix ?? string.Empty) +
                        Path.GetExtension(pFileName));
                }
                else // Is relative or is just a file name.
                {
                    if (pActiveDoc != null)
                    {
                        // A relative name keeps its own subfolder under the document's folder:
                        // sub\plan.pdf with the same prefix and suffix becomes sub\A_plan_v2.pdf
                        // inside that folder.
                        return Path.Combine(Path.GetDirectoryName(pActiveDoc.FileName), Path.GetDirectoryName(pFileName) ?? string.Empty,
                            (pPrefix ?? string.Empty) + Path.GetFileNameWithoutExtension(pFileName) + (pSufix ?? string.Empty) +
                            Path.GetExtension(pFileName));
                    }
                    else
                    {
                        // Without a document the result stays relative. For a bare name,
                        // GetDirectoryName returns an empty string, so only the renamed file name
                        // is returned.
                        return Path.Combine(Path.GetDirectoryName(pFileName), (pPrefix ?? string.Empty) +
                        Path.GetFileNameWithoutExtension(pFileName) + (pSufix ?? string.Empty) +
                        Path.GetExtension(pFileName));
                    }
                }
            }
        }
        #endregion Build fully qualified path from relative path

        #endregion Static Methods
    }
}
