/*
 * Builds CSV text in memory, one line per call or per inner sequence, and can write it to a file
 * as UTF-8. Every value goes through one escaping path: nulls become empty, dates get a fixed
 * format, quotes are doubled, and fields with commas, quotes, line breaks or the separator are
 * quoted. Fields are cut to about 30000 characters. The constructor writes the header row first,
 * so data rows follow it in call order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.Core.Utilities
{

    public class CsvSerializer
    {
        private const string QUOTE = "\"";
        private const string ESCAPED_QUOTE = "\"\"";
        /// <summary>
        /// A field with any of these characters, or with the separator passed in, is wrapped in quotes.
        /// </summary>
        private static char[] CHARACTERS_TO_ESCAPE = new[] { ',', '\"', '\n', '\r' };
        /// <summary>
        /// Only ever appended to; the Content property hands out this same builder.
        /// </summary>
        private StringBuilder _content;
        private String _seperator;

        /// <summary>
        /// A null or empty column list writes no header row.
        /// </summary>
        public CsvSerializer(String pSeperator, IList<string> pColumns = null)
        {
            //initial setup
            _content = new StringBuilder();
            _seperator = pSeperator;

            //headers
            this.SerializeToCsv<String>(pColumns);
        }

        public void SerializeToCsv<TKey, TValue>(IEnumerable<KeyValuePair<TKey, TValue>> pDict)
        {
            if (pDict != null && pDict.Any())
            {
                foreach (KeyValuePair<TKey, TValue> _item in pDict)
                {
                    // Each pair becomes one row of two fields, key then value.
                    _content.AppendLine(String.Join(_seperator, ObjectToCsvField(_item.Key), ObjectToCsvField(_item.Value)));
                }
            }
        }

        public void SerializeToCsv<T>(IEnumerable<T> pList)
        {
            if (pList != null && pList.Any())
            {
                // True for sequences of reference-type sequences, e.g. a List<List<string>>,
                // through covariance; each inner sequence then becomes its own row. Any other
                // sequence becomes a single row.
                if (pList is IEnumerable<IEnumerable<object>>)
                {
                    foreach (T _item in pList)
                    {
                        var _list = (IEnumerable<object>)_item;
                        this.SerializeToCsv<object>(_list);
                    }
                }
                else
                {
                    _content.AppendLine(String.Join(_seperator, pList.Select(x => { return ObjectToCsvField(x); }).ToArray()));
                }
            }
        }

        private String ObjectToCsvField(Object value)
        {
            var _str = ObjectToCsvString(value);

            // Quotes fields holding a custom separator such as ";", e.g. a;b becomes "a;b", unless
            // already quoted by the escaping step.
            if (!String.IsNullOrEmpty(_seperator) && !_str.StartsWith(QUOTE) && _str.Contains(_seperator))
            {
                _str = QUOTE + _str + QUOTE;
            }

            return _str;
        }

        private static String ObjectToCsvString(Object value)
        {
            if (value == null)
            {
                return "";
            }

            if (value is DateTime)
            {
                // A time of exactly midnight is written as the date alone.
                if (((DateTime)value).TimeOfDay.TotalSeconds == 0)
                {
                    return ((DateTime)value).ToString("yyyy-MM-dd");
                }

                return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss");
            }

            var _str = value.ToString();

            if (_str.Contains(QUOTE))
            {
                _str = _str.Replace(QUOTE, ESCAPED_QUOTE);
            }

            if(_str.IndexOfAny(CHARACTERS_TO_ESCAPE) > -1)
            {
                _str = QUOTE + _str + QUOTE;
            }

            // Fields longer than 30000 characters are cut; a closing quote is re-added only if the
            // field ended in one, and half of a doubled quote at the cut is dropped.
            if (_str.Length > 30000)
            {
                if (_str.EndsWith(QUOTE))
                {
                    // A field ending in a quote was wrapped, so the opening quote is skipped and
                    // 29999 inner characters kept; an odd count of trailing quotes loses one so no
                    // doubled quote is split, e.g. a cut ending x" becomes x before rewrapping.
                    var cut = _str.Substring(1, 29999);
                    _str = QUOTE + cut.Substring(0, cut.Length - (cut.Length - cut.TrimEnd('\"').Length) % 2) + QUOTE;
                }
                else
                {
                    _str = _str.Substring(0, 30000);
                }
            }

            return _str;
        }

        public Boolean ExportToFile(String path)
        {
            try
            {
                // Any failure while creating or writing the file is reported only as false.
                UtilitiesFactory.Worker.CreateFileSourceFactory().Create(path, false).WriteAllText(_content.ToString(), System.Text.Encoding.UTF8);
            }
            catch
            {
                return false;
            }

            return true;
        }

        public StringBuilder Content
        {
            get
            {
                return _content;
            }
        }
    }
}
