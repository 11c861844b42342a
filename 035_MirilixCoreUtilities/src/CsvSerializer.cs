/*
 * Builds delimited text line by line in one buffer that can be saved to a file as UTF-8. The
 * constructor stores the separator and writes the optional column row first, then each
 * SerializeToCsv call appends lines. Every value passes through ObjectToCsvString for formatting,
 * quote escaping and truncation, then ObjectToCsvField for separator wrapping.
 */
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Extensions;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Mirilix.Core.Utilities
{
    /// <summary>
    /// Serializes values into delimited text with CSV style escaping.
    /// </summary>
    public class CsvSerializer
    {
        private const string QUOTE = "\"";
        private const string ESCAPED_QUOTE = "\"\"";
        /// <summary>
        /// The comma is listed whatever the separator, so with a tab or semicolon separator a value
        /// holding a comma is still quoted.
        /// </summary>
        private static char[] CHARACTERS_TO_ESCAPE =
            new char[] { ',', '\"', '\n', '\r' };
        private StringBuilder _content;
        private string _seperator;

        /// <summary>
        /// Null or empty pColumns adds no header line; otherwise the names form the first line,
        /// escaped like values.
        /// </summary>
        public CsvSerializer(string pSeperator, IList<string> pColumns = null)
        {
            _content = new StringBuilder();
            _seperator = pSeperator;
            SerializeToCsv(pColumns);
        }

        public void SerializeToCsv<TKey, TValue>(IEnumerable<KeyValuePair<TKey, TValue>> pDict)
        {

            if (pDict != null && pDict.Any())
            {
                foreach (var item in pDict)
                {
                    _content.AppendLine(String.Join(_seperator, ObjectToCsvField(item.Key), ObjectToCsvField(item.Value)));
                }
            }
        }

        public void SerializeToCsv<T>(IEnumerable<T> pList)
        {
            if (pList != null && pList.Any())
            {
                // Matches sequences of reference-type sequences, such as a list of string lists,
                // and writes one line per inner sequence; a list of int lists fails this test and
                // becomes one line.
                if (pList is IEnumerable<IEnumerable<object>>)
                {
                    foreach (T item in pList)
                    {
                        var temp = (IEnumerable<object>)item;
                        SerializeToCsv(temp);
                    }

                }
                else
                {
                    _content.AppendLine(String.Join(_seperator, pList.Select(x => ObjectToCsvField(x)).ToArray()));
                }
            }
        }

        private string ObjectToCsvField(object value)
        {
            var result = ObjectToCsvString(value);

            // Values already starting with a quote were wrapped by ObjectToCsvString, since any
            // quote in the text forces wrapping, so they are not wrapped twice.
            if (!String.IsNullOrEmpty(_seperator) && !result.StartsWith(QUOTE) && result.Contains(_seperator))
            {
                result = QUOTE + result + QUOTE;
            }

            return result;
        }

        private static string ObjectToCsvString(object value)
        {
            if (value == null)
            {
                return "";
            }

            // A DateTime at exactly midnight prints as yyyy-MM-dd only; any other time adds
            // HH:mm:ss in 24-hour form.
            if (value is System.DateTime)
            {
                // Only the date, don't bother with the time
                if (((System.DateTime)value).TimeOfDay.TotalSeconds == 0)
                {
                    return ((System.DateTime)value).ToString("yyyy-MM-dd");
                }

                return ((System.DateTime)value).ToString("yyyy-MM-dd HH:mm:ss");
            }

            var result = value.ToString();

            if (result.Contains(QUOTE))
            {

                result = result.Replace(QUOTE, ESCAPED_QUOTE);
            }

            // Wrapping here is triggered by a comma, a quote or a line break; ObjectToCsvField
            // also wraps a value that holds the configured separator.
            if (result.IndexOfAny(CHARACTERS_TO_ESCAPE) > -1)
            {
                result = QUOTE + result + QUOTE;
            }
             
            // Values are cut to 30000 characters. A wrapped value gets its closing quote added
            // back, less half of a doubled quote at the cut, so the result is at most 30001 characters.
            if (result.Length > 30000)
            {
                // Only wrapped values end in a quote, because any quote in the text forces
                // wrapping; the cut removes that closing quote and it is added back.
                if (result.EndsWith(QUOTE))
                {
                    // Example: if the 29999 inner characters end in three quotes, one is dropped
                    // so no doubled quote is split, giving 30000 characters; with two trailing
                    // quotes all stay.
                    var cut = result.Substring(1, 29999);
                    result = QUOTE + cut.Substring(0, cut.Length - (cut.Length - cut.TrimEnd('\"').Length) % 2) + QUOTE;
                }
                else
                {
                    result = result.Substring(0, 30000);
                }
            }

            return result;
        }

        public bool ExportToFile(string path)
        {
            try
            {
                // Any failure creating or writing the file returns false.
                UtilitiesFactory.Worker.CreateFileSourceFactory().Create(path, false).WriteAllText(_content.ToString(), Encoding.UTF8);
            }
            catch { return false; }
            return true;
        }

        public StringBuilder Content
        {
            get { return _content; }
        }
    }
}
