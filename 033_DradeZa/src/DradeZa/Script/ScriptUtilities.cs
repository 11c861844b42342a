/*
 * Static helpers for a quoted key–value text format with a matching encoder and decoder, for
 * colour conversion to and from text, for a UTC time stamp, and for building file paths relative
 * to the active document. The dictionary pair round-trips keys and values, except that LF and CRLF
 * both come back as CR. Colours are written as #RRGGBB or transparent, and are read from that
 * form, from a packed integer or from a colour name. The helpers share no state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using DradeZa.Annotations;
using DradeZa.AnnotHandlers;
using DradeZa.ContentModel;
using DradeZa.Forms;
using DradeZa.PDFTypes;
using System.Drawing;

namespace DradeZa.Script
{
    public class ScriptUtilities
    {
        #region Name Values Utilities

        /// <summary>
        /// Writes {'key':'value',...}. In values, quotes and | are prefixed with |, and CR or LF
        /// becomes |r. For example, key a with value x'y gives {'a':'x|'y'}. Keys escape quotes and
        /// | too.
        /// </summary>
        public static string EncodeDictionary(Dictionary<string, string> pDictionary)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append('{');

            foreach (var key in pDictionary.Keys)
            {
                // The builder holds only the opening brace until the first pair is written, so a
                // comma goes before every pair but the first.
                if (sb.Length > 1)
                {
                    sb.Append(',');
                }

                // A CRLF pair is turned into one CR first, so it encodes as a single |r instead of
                // two.
                var value = pDictionary[key];
                
                // Normalize
                value = value.Replace("\r\n", "\r");

                // Open Quote
                sb.Append('\'');

                // Encode Key
                foreach (var c in key)
                {
                    // Keys escape quote characters and | but not line breaks, which stay as they
                    // are inside the quotes.
                    if (c == '\'' || c == '"' || c == '|')
                    {
                        sb.Append('|');
                    }
                    sb.Append(c);
                }

                // Close Quote
                sb.Append('\'');

                // Colon
                sb.Append(':');

                // Open Quote
                sb.Append('\'');

                // Encode Value
                foreach (char c in value)
                {
                    switch (c)
                    {
                        case '"':
                        case '\'':
                        case '|':
                            sb.Append('|');
                            sb.Append(c);
                            break;

                        case '\n':
                        case '\r':
                            sb.Append('|');
                            sb.Append('r');
                            break;

                        default:
                            sb.Append(c);
                            break;
                    }
                }

                // Close Quote
                sb.Append('\'');
            }

            sb.Append('}');

            return sb.ToString();
        }

        /// <summary>
        /// Reads the format written by EncodeDictionary in one pass, character by character.
        /// Outside quotes only braces, colon, comma and spaces are allowed, and spaces there are
        /// skipped. Null or empty input gives an empty dictionary, text after the closing brace is
        /// ignored, and a later duplicate key overwrites an earlier one. Example: {'a':'x|'y',
        /// 'b':'1'} gives a = x'y and b = 1.
        /// </summary>
        public static Dictionary<string, string> DecodeDictionary(string pData)
        {
            Dictionary<string, string> lDictionary = new Dictionary<string, string>();

            if (string.IsNullOrEmpty(pData))
                return lDictionary;

            StringBuilder sb = new StringBuilder();

            bool lInQuote = false;
            // Set by a | inside quotes and kept for exactly one following character, which is then
            // taken literally, or as CR when it is r.
            bool lTranslate = false;
            string lCurrentKey = null;

            for (int i = 0; i < pData.Length;++i )
            {
                var c = pData[i];

                switch (c)
                {
                    case '"':
                    case '\'':
                        // Either quote character opens or closes a quoted run, so 'a" is read as
                        // a.
                        if (lInQuote)
                        {
                            if (lTranslate)
                            {
                                sb.Append(c);
                            }
                            else
                            {
                                lInQuote = false;
                            }
                        }
                        else
                        {
                            lInQuote = true;
                        }
                        break;

                    case '{':
                        // Outside quotes a brace is accepted only while the buffer is empty, so a
                        // brace after collected text throws.
                        if (lInQuote)
                        {
                            sb.Append(c);
                        }
                        else if (sb.Length != 0)
                        {
                            throw new Exception("Invalid Token: " + c);
                        }
                        break;

                    case '}':
                        if (lInQuote)
                        {
                            sb.Append(c);
                        }
                        else
                        {
                            var lValue = sb.ToString();
                            // Empty braces leave no key here, so {} returns an empty dictionary.
                            if (lCurrentKey != null)
                            {
                                lDictionary[lCurrentKey] = lValue;
                            }
                            lCurrentKey = null;
                            sb.Length = 0;
                            return lDictionary;
                        }
                        break;

                    case '|':
                        if (lInQuote)
                        {
                            if (lTranslate)
                            {
                                sb.Append(c);
                            }
                            else
                            {
                                lTranslate = true;
                                // The continue skips the reset at the end of the loop, so the flag
                                // carries over to the next character.
                                continue;
                            }
                        }
                        else
                        {
                            throw new Exception("Invalid Token: " + c);
                        }
                        break;

                    case ':':
                        if (lInQuote)
                        {
                            sb.Append(c);
                        }
                        else
                        {
                            // The text collected so far, which is the key without its quotes,
                            // becomes the key, and an empty key throws.
                            lCurrentKey = sb.ToString();
                            if (string.IsNullOrEmpty(lCurrentKey))
                            {
                                throw new Exception("Missing Key");
                            }
                            sb.Length = 0;
                        }
                        break;

                    case ' ':
                        if (lInQuote)
                        {
                            sb.Append(c);
                        }
                        break;

                    // Only |r is special. An r outside quotes falls to the default case and
                    // throws, and a plain r inside quotes is kept.
                    case 'r':
                        if (lInQuote && lTranslate)
                        {
                            sb.Append('\r');
                        }
                        else
                        {
                            goto default;
                        }
                        break;

                    case ',':
                        if (lInQuote)
                        {
                            sb.Append(c);
                        }
                        else
                        {
                            var lValue = sb.ToString();
                            lDictionary[lCurrentKey] = lValue;
                            lCurrentKey = null;
                            sb.Length = 0;
                        }
                        break;


                    // Inside quotes any other character is kept, including one that follows |, so
                    // |x gives x.
                    default:
                        if (lInQuote)
                        {
                            sb.Append(c);
                        }
                        else
                        {
                            throw new Exception("Invalid Token: " + c);
                        }
                        break;
                }

                lTranslate = false;
            }

            // Reached when the text ends before a closing brace outside quotes.
            throw new Exception("Missing }");
        }

        #endregion

        #region Color

        /// <summary>
        /// Writes # and the upper-case hex of R, G and B, dropping alpha; for example R 255, G 128,
        /// B 0 gives #FF8000. Any colour with Transparent's ARGB value gives transparent.
        /// </summary>
        public static string EncodeColor(System.Drawing.Color pColor)
        {
            if (pColor.ToArgb() == Color.Transparent.ToArgb())
            {
                return "transparent";
            }
            else
            {
                byte[] lBytes = new byte[] { pColor.R, pColor.G, pColor.B };
                return "#" + BitConverter.ToString(lBytes).Replace("-", "");
            }
        }

        /// <summary>
        /// Accepts #RRGGBB, a decimal integer holding 0xRRGGBB, the word transparent in any case,
        /// or a colour name. Any exception while parsing is replaced by one that names the input.
        /// </summary>
        public static System.Drawing.Color DecodeColor(string pColor)
        {
            System.Drawing.Color lColor;

            try
            {
                if (pColor.StartsWith("#") && pColor.Length == 7)
                {
                    // Spaces become zeros before the hex is read, so #FF8 00 reads as #FF8000. The
                    // result is opaque, since FromArgb with three values sets alpha to 255.
                    pColor = pColor.Replace(' ', '0');
                    var lRed = byte.Parse(pColor.Substring(1, 2), NumberStyles.HexNumber);
                    var lGreen = byte.Parse(pColor.Substring(3, 2), NumberStyles.HexNumber);
                    var lBlue = byte.Parse(pColor.Substring(5, 2), NumberStyles.HexNumber);
                    lColor = Color.FromArgb(lRed, lGreen, lBlue);
                }
                else
                {
                    int lColorVal = 0;
                    if (int.TryParse(pColor, out lColorVal))
                    {
                        // Only the low 24 bits are used and alpha is set to 255; for example
                        // 16744448 (0xFF8000) gives R 255, G 128, B 0.
                        byte r = (byte)(lColorVal >> 16);
                        byte g = (byte)(lColorVal >> 8);
                        byte b = (byte)(lColorVal);
                        lColor = Color.FromArgb(255, r, g, b);
                    }
                    else
                    {
                        switch (pColor.ToLower())
                        {
                            case "transparent":
                                lColor = Color.Transparent;
                                break;

                            default:
                                lColor = Color.FromName(pColor);
                                break;
                        }
                    }
                }
            }
            catch
            {
                throw new Exception("Invalid Color: " + pColor);
            }
            return lColor;
        }
        #endregion

        #region Time

        public static string ToISO8601Date(DateTime pDateTime)
        {
            // The value is converted to UTC first, with Unspecified kind counted as local, and
            // written as yyyy-MM-ddTHH:mm:ss with no zone suffix.
            return pDateTime.ToUniversalTime().ToString("s", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// With no prefix and no suffix the name is kept, and a relative path is only moved under
        /// the folder of the active document's file. Otherwise the file name becomes prefix + name
        /// + suffix + extension, with null counting as empty; for example C:\in\a.pdf with prefix
        /// x_ and suffix _1 gives C:\in\x_a_1.pdf. Without an active document a relative path stays
        /// relative.
        /// </summary>
        public static string BuildPath(string pFileName, Document pActiveDoc, string pPrefix, string pSufix)
        {
            if (string.IsNullOrEmpty(pPrefix) && string.IsNullOrEmpty(pSufix))
            {
                // no changes to the filename, so just return it as is
                if (Path.IsPathRooted(pFileName))
                {
                    return pFileName;
                }
                else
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

            if (Path.IsPathRooted(pFileName))
            {
                return Path.Combine(Path.GetDirectoryName(pFileName), (pPrefix != null ? pPrefix : string.Empty) + Path.GetFileNameWithoutExtension(pFileName) + (pSufix != null ? pSufix : string.Empty) + Path.GetExtension(pFileName));
            }
            else
            {
                // For example, sub\a.pdf with the document at C:\docs\d.pdf, prefix x_ and suffix
                // _1 gives C:\docs\sub\x_a_1.pdf.
                if (pActiveDoc != null)
                {
                    // Folders inside a relative pFileName are kept, as in the no-prefix branch
                    // above.
                    return Path.Combine(Path.Combine(Path.GetDirectoryName(pActiveDoc.FileName), Path.GetDirectoryName(pFileName)), (pPrefix != null ? pPrefix : string.Empty) + Path.GetFileNameWithoutExtension(pFileName) + (pSufix != null ? pSufix : string.Empty) + Path.GetExtension(pFileName));
                }
                else
                {
                    return Path.Combine(Path.GetDirectoryName(pFileName), (pPrefix != null ? pPrefix : string.Empty) + Path.GetFileNameWithoutExtension(pFileName) + (pSufix != null ? pSufix : string.Empty) + Path.GetExtension(pFileName));
                }
            }
        }

        #endregion
    }

}
