using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Text.RegularExpressions;


namespace Mirilix.IFC
{
    /// <summary>
    /// Provide functions that can process data in IFC read in file to be used to represent the IFC object
    /// </summary>
    public partial class IFCDataTransformation
    {
        /// <summary>
        /// Used to tell what the floating point decimal separator is so that conversion can be proper
        /// </summary>
        public static NumberFormatInfo NFI = new CultureInfo("en-US", false).NumberFormat;

        /// <summary>
        /// Magnitudes below this are snapped to zero by Convert2Double; while it stays at its
        /// default of 0 nothing is snapped, since no absolute value is below 0.
        /// </summary>
        public static double epsilon;

        /// <summary>
        /// Reads one token and advances position past it. Only the exact text ".T." gives true, so
        /// ".F.", ".U." and anything else give false.
        /// </summary>
        public static bool Convert2Bool(List<IFCEntityToken> entityTokens, ref int position)
        {
            // Make sure conditions are right
            if ((null == entityTokens) || (position >= entityTokens.Count))
            {
                // Position is left unchanged when the list is null or exhausted, so callers see no
                // token consumed.
                return false;
            }

            bool val = false;
            // Get the token
            if (entityTokens[position++].EntityTokenBuffer == ".T.")
            {
                val = true;
            }

            return val;
        }

        /// <summary>
        /// Reads one token as an integer and advances position even when the text does not parse.
        /// </summary>
        public static int Convert2Int(List<IFCEntityToken> entityTokens, ref int position)
        {
            // Make sure conditions are right
            if ((null == entityTokens) || (position >= entityTokens.Count))
            {
                return 0;
            }

            // TryParse writes 0 on failure, so unparsable or overflowing text such as "3.5" or
            // "99999999999" yields 0.
            int val = 0;
            // Get the token
            Int32.TryParse(entityTokens[position++].EntityTokenBuffer, out val);
            return val;
        }

        /// <summary>
        /// Reads one token as a double using en-US number formatting, so "1.5" parses the same on
        /// every machine culture.
        /// </summary>
        public static double Convert2Double(List<IFCEntityToken> entityTokens, ref int position)
        {
            // Make sure conditions are right
            if ((null == entityTokens) || (position >= entityTokens.Count))
            {
                return 0;
            }

            // On parse failure TryParse leaves 0; the token is still consumed.
            double val = 0;
            // Get the token
            Double.TryParse(entityTokens[position++].EntityTokenBuffer, NumberStyles.Any, NFI, out val);

            // With epsilon set to 1e-9, a value of 3e-12 becomes 0 while 2e-9 is kept.
            if (Math.Abs(val) < epsilon)
            {
                val = 0;
            }
            return val;
        }

        /// <summary>
        /// Returns the raw token text as stored, without trimming or unquoting, and advances
        /// position.
        /// </summary>
        public static string Convert2String(List<IFCEntityToken> entityTokens, ref int position)
        {
            // Make sure conditions are right
            if (null == entityTokens || (position >= entityTokens.Count))
            {
                return string.Empty;
            }

            return entityTokens[position++].EntityTokenBuffer;
        }

        /// <summary>
        /// Parse the string buffer to figure out what IFC type this definition is
        /// Currently this function only deals with formats of the following type:
        ///     #100 = IfcWall(....)
        /// 
        /// </summary>
        public static string GetType(string buffer)
        {
            // Null or empty input returns an empty type so callers fall through to the reference
            // check.
            if (String.IsNullOrEmpty(buffer))
            {
                return string.Empty;
            }

            // Get the type string
            string typestring = string.Empty;

            // Every part before the type group is optional, so a bare name like "IfcWall" also
            // matches, with an empty index. The type group captures the rest of the buffer,
            // newlines included through Singleline.
            Regex r = new Regex(@"[ \r\n]*#?[ \r\n]*(?<index>([0-9]*))[ \r\n]*=?[ \r\n]*(?<type>.*)", RegexOptions.Singleline);
            Match m = r.Match(buffer);
            if (m.Success)
            {
                Group gp = m.Groups["type"];
                // The result is whatever follows the optional "#n =" prefix, for example "#100 =
                // IfcWall" gives "IFCWALL".
                typestring = gp.Value;
                if (String.IsNullOrEmpty(typestring))
                {
                    return string.Empty;
                }
            }
            // Upper-casing lets callers compare against names such as "IFCACTOR" regardless of the
            // case in the file.
            return typestring.ToUpper();
        }

        /// <summary>
        /// Returns the number after the first '#', or -1 when there is none, so a result of -1
        /// means the token is not a reference.
        /// </summary>
        public static int GetReferenceIndex(string buffer)
        {
            // Get the reference index
            int index = -1;

            if (String.IsNullOrEmpty(buffer))
            {
                return index;
            }
            // The pattern is unanchored, so "#12" is found anywhere in the buffer; "x#12" also
            // gives 12.
            Regex r = new Regex(@"[ \r\n]*#[ \r\n]*(?<index>([0-9]+))");
            Match m = r.Match(buffer);
            if (m.Success)
            {
                Group gp = m.Groups["index"];
                var val = gp.Value;
                // Digits too large for an int make TryParse write 0, so an overflowing reference
                // resolves to index 0 rather than -1.
                Int32.TryParse(val, out index);
            }

            return index;
        }
    }   //  End of class IFCDataTransformation
}   //  End of namespace Mirilix
