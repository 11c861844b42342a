/*
 * Converts script data to and from text and resolves colors and file paths for the script
 * commands. String dictionaries are written as {'key':'value',...}, with '|' escaping quotes,
 * pipes and line breaks. Nested dictionaries are stored by encoding each inner dictionary into a
 * string value of an outer one. Colors move between "#RRGGBB", integer and name forms, dates
 * become sortable UTC text, and output paths are resolved against the active document's folder.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
using DradeZa;
using Mirilix.Script.Commands;
using Mirilix.Windows.UI;
using Mirilix.Script.Properties;

#endregion

namespace Mirilix.Script
{
    public class ScriptUtilities
    {
        /// <summary>
        /// Each inner dictionary is encoded first, and its text becomes an escaped value of the
        /// outer dictionary. DecodeNestedDictionary undoes the two layers in reverse order.
        /// </summary>
        public static string EncodeNestedDictionary(Dictionary<string, Dictionary<string, string>> pDictionary)
        {
            Dictionary<string, string> encodedDictionary = new Dictionary<string, string>();
            foreach (string key in pDictionary.Keys)
            {
                Dictionary<string, string> dictionary = pDictionary[key];
                encodedDictionary[key] = EncodeDictionary(dictionary);
            }

            return EncodeDictionary(encodedDictionary);
        }

        public static Dictionary<string, Dictionary<string, string>> DecodeNestedDictionary(string pString)
        {
            Dictionary<string, Dictionary<string, string>> returnDictionary = new Dictionary<string, Dictionary<string, string>>();
            Dictionary<string, string> outerDictionary = DecodeDictionary(pString);
            foreach (string key in outerDictionary.Keys)
            {
                returnDictionary[key] = DecodeDictionary(outerDictionary[key]);
            }

            return returnDictionary;
        }
        /// <summary>
        /// Produces {'k':'v','k2':'v2'} and gives "{}" for an empty dictionary. For key "a" and
        /// value it's the output is {'a':'it|'s'}. Keys escape quotes and pipes but not line
        /// breaks. A null value throws at Replace.
        /// </summary>
        public static string EncodeDictionary(Dictionary<string, string> pDictionary)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append('{');
            foreach (string key in pDictionary.Keys)
            {
                // The opening brace alone makes the length 1, so a comma is written before every
                // entry except the first.
                if (sb.Length > 1)
                    sb.Append(',');

                string v = pDictionary[key];
                // Collapsing CRLF first makes the pair one "|r" instead of two. Since every line
                // break is written as "|r" and decodes as '\r', line breaks come back as "\r"
                // alone.
                v = v.Replace("\r\n", "\r");
                sb.Append('\'');
                // Keys and values both escape '\'', '"' and '|'.
                foreach (char c in key)
                {
                    if (c == '\'' || c == '"' || c == '|')
                        sb.Append('|');
                    sb.Append(c);
                }
                sb.Append('\'');

                sb.Append(':');
                sb.Append('\'');

                foreach (char c in v)
                {
                    switch (c)
                    {
                        case '\"':
                        case '\'':
                        case '|':
                            sb.Append('|');
                            break;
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
        /// <summary>
        /// Reads the format EncodeDictionary writes, one character at a time. quote marks text
        /// inside quotes and esc marks that the previous character was an unquoted-over '|'. Null
        /// or empty input gives an empty dictionary, duplicate keys keep the last value, and text
        /// after the closing brace is ignored. If the input ends without '}', it throws.
        /// </summary>
        public static Dictionary<string, string> DecodeDictionary(string pData)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();

            if (string.IsNullOrEmpty(pData))
            {
                return dictionary;
            }

            StringBuilder sb = new StringBuilder();
            bool quote = false;
            bool esc = false;
            string key = null;
            for (int i = 0; i < pData.Length; ++i)
            {
                char c = pData[i];
                switch (c)
                {
                    case '{':       // start of dictionary
                        if (quote)
                        {
                            sb.Append(c);
                        }
                        else if (sb.Length > 0)
                        {
                            // A brace outside quotes is accepted only before any text has been
                            // collected, which lets the opening '{' through.
                            throw new Exception("Invalid Token: " + c.ToString());
                        }
                        break;
                    case '}':       // End of dictionary
                        if (quote)
                        {
                            sb.Append(c);
                        }
                        else
                        {
                            // Stores the last pair only when a key was read, so "{}" gives an
                            // empty dictionary and a value without a key is dropped.
                            string value = sb.ToString();
                            if (key != null)
                            {
                                dictionary[key] = value;
                            }

                            key = null;
                            sb.Length = 0;

                            return dictionary;
                        }
                        break;
                    case '|':       // Escape character
                        if (quote)
                        {
                            if (esc)
                            {
                                sb.Append(c);
                            }
                            else
                            {
                                // The continue skips the esc reset at the end of the loop, so the
                                // flag reaches the next character. A pipe before an ordinary
                                // character such as "|x" is dropped and leaves just 'x'.
                                esc = true;
                                continue;
                            }
                        }
                        else
                        {
                            throw new Exception("Invalid Token: " + c.ToString());
                        }
                        break;

                    case '\"':       // Quote 
                    case '\'':       // Quote 
                        // A single or a double quote opens and closes quoted text. Escaped ones
                        // are kept as text.
                        if(quote)
                        {
                            if (esc)
                            {
                                sb.Append(c);
                            }
                            else
                            {
                                //end of quoted text
                                quote = false;
                            }
                        }
                        else
                        {
                            quote = true;
                        }
                        break;
                    case ',':       // End of value
                        if (quote)
                        {
                            sb.Append(c);
                        }
                        else
                        {
                            string sValue = sb.ToString();
                            // Needs a key read beforehand; with none, indexing with null throws
                            // ArgumentNullException.
                            dictionary[key] = sValue;

                            key = null;
                            sb.Length = 0;
                        }
                        break;
                    case ':':        // End of key
                        if (quote)
                        {
                            sb.Append(c);
                        }
                        else
                        {
                            key = sb.ToString();
                            if (string.IsNullOrEmpty(key))
                            {
                                throw new Exception("Missing Key");
                            }
                            sb.Length = 0;
                        }
                        break;

                    // Spaces outside quotes are skipped, so "{ 'a' : 'b' }" decodes the same as
                    // the compact form.
                    case ' ':                       // White space
                        if (!quote)
                        {
                            continue;
                        }
                        sb.Append(c);
                        break;
                    case 'r':
                        // "|r" inside quotes becomes a carriage return, while a plain 'r' inside
                        // quotes stays a letter.
                        if(quote & esc)
                        {
                            sb.Append('\r');
                        }
                        else if (quote)
                        {
                            sb.Append(c);
                        }
                        else
                        {
                            throw new Exception("Invalid Token: " + c.ToString());
                        }
                        break;
                    default:
                        if (quote)
                        {
                            sb.Append(c);
                        }
                        else
                        {
                            throw new Exception("Invalid Token: " + c.ToString());
                        }
                        break;
                }

                esc = false;
            }
            throw new Exception("Missing }");
        }
        /// <summary>
        /// Returns "transparent" only when the ARGB value equals Color.Transparent's. Any other
        /// color loses its alpha: Color.Red becomes "#FF0000", because BitConverter's "FF-00-00"
        /// has its dashes removed.
        /// </summary>
        public static string EncodeColor(Color pColor)
        {
            if(pColor.ToArgb() == Color.Transparent.ToArgb())
            {
                return "transparent";
            }
            return "#" + BitConverter.ToString(new byte[] { pColor.R, pColor.G, pColor.B }).Replace("-", "");
        }
        /// <summary>
        /// Accepts "#RRGGBB", a decimal integer, "transparent" in any case, or a color name. Any
        /// exception inside, including one from a null input, is rethrown as "Invalid Color".
        /// </summary>
        public static Color DecodeColor(string pColor)
        {
            try
            {
                Color color;
                if (pColor.StartsWith("#") && pColor.Length == 7)
                {
                    // Spaces inside the hex digits count as zeros, so "#  00FF" reads as
                    // "#0000FF".
                    pColor = pColor.Replace(' ', '0');
                    byte r = byte.Parse(pColor.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                    byte g = byte.Parse(pColor.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                    byte b = byte.Parse(pColor.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                    color = Color.FromArgb(r, g, b);
                }
                else
                {
                    int nColor = 0;
                    if (int.TryParse(pColor, out nColor))
                    {
                        // Uses the low 24 bits as RGB and forces full alpha. 16711680 gives R=255,
                        // G=0, B=0, and the byte casts discard any higher bits.
                        color = Color.FromArgb(255, (byte)(nColor>>16), (byte)(nColor >> 8), (byte)nColor);
                    }
                    else if(pColor.ToLower() == "transparent")
                    {
                        color = Color.Transparent;
                    }
                    else
                    {
                        // Color.FromName does not throw for an unknown name, so such input returns
                        // a color rather than reaching the catch.
                        color = Color.FromName(pColor);
                    }
                }

                return color;
            }
            catch
            {
                throw new Exception("Invalid Color: " + pColor);
            }
        }
        /// <summary>
        /// Converts to UTC and then formats with the sortable pattern yyyy-MM-ddTHH:mm:ss, which
        /// has no 'Z' suffix and no fraction. Unspecified times are treated as local by
        /// ToUniversalTime.
        /// </summary>
        public static string ToISO8601Date(DateTime pDateTime)
        {
            return pDateTime.ToUniversalTime().ToString("s", CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// With no prefix or suffix, a rooted name is returned as is. A relative name is placed in
        /// the active document's folder, or returned unchanged when there is no document. Otherwise
        /// the name becomes prefix + stem + suffix + extension, so "out\a.pdf" with "p_" and "_1"
        /// becomes "out\p_a_1.pdf". That path is placed under the document's folder when the name
        /// is relative and a document is open.
        /// </summary>
        public static string BuildPath(string pFileName, DradeZa.Document pActiveDoc, string pPrefix, string pSufix)
        {
            if (string.IsNullOrEmpty(pPrefix) && string.IsNullOrEmpty(pSufix))
            {
                if (Path.IsPathRooted(pFileName))
                    return pFileName;

                if (pActiveDoc != null)
                {
                    return Path.Combine(Path.GetDirectoryName(pActiveDoc.FileName), pFileName);
                }
                return pFileName;
            }
            else if (Path.IsPathRooted(pFileName))
            {
                return Path.Combine(Path.GetDirectoryName(pFileName), (pPrefix ?? string.Empty) + Path.GetFileNameWithoutExtension(pFileName) + (pSufix ?? string.Empty) + Path.GetExtension(pFileName));
            }
            else if (pActiveDoc != null)
            {
                return Path.Combine(Path.GetDirectoryName(pActiveDoc.FileName), Path.GetDirectoryName(pFileName), (pPrefix ?? string.Empty) + Path.GetFileNameWithoutExtension(pFileName) + (pSufix ?? string.Empty) + Path.GetExtension(pFileName));
            }
            else
            {
                return Path.Combine(Path.GetDirectoryName(pFileName), (pPrefix ?? string.Empty) + Path.GetFileNameWithoutExtension(pFileName) + (pSufix ?? string.Empty) + Path.GetExtension(pFileName));
            }
        }
    }
}
