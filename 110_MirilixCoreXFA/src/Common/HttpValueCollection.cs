using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace Mirilix.Core.XFA.Common
{
    /// <summary>
    /// Collection of HTTP values (analagous to HTTP form encoded post request strings).
    /// </summary>
    public class HttpValueCollection : Collection<Tuple<string, string>>
    {
        public HttpValueCollection() { }

        public HttpValueCollection(string query)
            : this(query, true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the HttpValueCollection
        /// class from an HTTP form encoded post request string of the format
        /// param1=val1&param2=val2.
        /// </summary>
        /// <param name="query">HTTP form encoded post request string.</param>
        /// <param name="urlencoded">True to read a URL encoded post request string.</param>
        public HttpValueCollection(string query, bool urlencoded)
        {
            if (!string.IsNullOrEmpty(query))
            {
                FillFromString(query, urlencoded);
            }
        }

        /// <summary>
        /// Get value(s) by the specified key from the collection using a case insensitive 
        /// lookup.
        /// </summary>
        public string this[string key]
        {
            get
            {
                // A missing key gives an empty string, not null, so absence and an empty value
                // look the same here.
                if (!this.Any(x => String.Equals(x.Item1, key, StringComparison.OrdinalIgnoreCase)))
                {
                    return String.Empty;
                }

                // With duplicate keys only the first value is returned; use GetValues for all of
                // them.
                return this.First(x => String.Equals(x.Item1, key, StringComparison.OrdinalIgnoreCase)).Item2;
            }
        }

        /// <summary>
        /// Duplicate keys are kept, not replaced.
        /// </summary>
        public void Add(string key, string value)
        {
            this.Add(new Tuple<string, string>(key, value));
        }

        public bool ContainsKey(string key)
        {
            return this.Any(x => String.Equals(x.Item1, key, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Returns all of the values from the query which belong to the key.
        /// </summary>
        /// <param name="key">Key to search for</param>
        /// <returns></returns>
        public string[] GetValues(string key)
        {
            // Values come back in insertion order; the array is empty when the key is absent.
            return this.Where(x => String.Equals(x.Item1, key, StringComparison.OrdinalIgnoreCase)).Select(x => x.Item2).ToArray();
        }

        public void Remove(string key)
        {
            // Matches are copied into a list first, because removing while enumerating the
            // collection would throw.
            foreach (Tuple<string, string> item in this.Where(x => String.Equals(x.Item1, key, StringComparison.OrdinalIgnoreCase)).ToList())
            {
                this.Remove(item);
            }
        }

        /// <summary>
        /// Convert a collection of query values to a HTTP form encoded post request string 
        /// of the format param1=val1&param2=val2.
        /// </summary>
        /// <returns>HTTP form encoded post request string.</returns>
        public override string ToString()
        {
            return ToString(true);
        }

        /// <summary>
        /// Convert a collection of query values to a HTTP form encoded post request string 
        /// of the format param1=val1&param2=val2.
        /// </summary>
        /// <returns>HTTP form encoded post request string.</returns>
        public virtual string ToString(bool urlencoded)
        {
            return ToString(urlencoded, null);
        }

        /// <summary>
        /// Convert a collection of query values to a HTTP form encoded post request string 
        /// of the format param1=val1&param2=val2, excluding params specified in excluded 
        /// keys.
        /// </summary>
        /// <param name="urlencoded">True if output string should be url encoded.</param>
        /// <param name="excludeKeys">List of query param keys to exclude from string, may be null.</param>
        /// <returns>HTTP form encoded post request string.</returns>
        public virtual string ToString(bool urlencoded, IDictionary excludeKeys)
        {
            // An empty collection gives an empty string.
            if (this.Count == 0)
            {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder();

            foreach (Tuple<string, string> instance in this)
            {
                string key = instance.Item1;

                // excludeKeys is tested with Contains on the key, so matching there follows the
                // dictionary's own comparer.
                if (excludeKeys == null || !excludeKeys.Contains(key))
                {
                    string value = instance.Item2;

                    if (urlencoded)
                    {
                        // Keys are escaped here and values escaped below.
                        key = key != null ? Uri.EscapeDataString(key) : null;
                    }

                    if (sb.Length > 0)
                    {
                        sb.Append('&');
                    }

                    // A null key writes the value alone, without "key=".
                    sb.Append(key != null ? (key + "=") : string.Empty);

                    // Null or empty values write nothing after "key=", so "a=" comes out for an
                    // empty value.
                    if (value != null && value.Length > 0)
                    {
                        if (urlencoded)
                        {
                            value = Uri.EscapeDataString(value);
                        }

                        sb.Append(value);
                    }
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Splits on '&amp;'; only the first '=' in a segment divides key from value. For
        /// "a=1=2&amp;b", it adds ("a","1=2") and then (null,"b").
        /// </summary>
        private void FillFromString(string query, bool urlencoded)
        {
            int queryLength = query != null ? query.Length : 0;

            for (int i = 0; i < queryLength; i++)
            {
                int startIndex = i;
                // Position of the first '=' in this segment, or -1 when there is none.
                int equalsIndex = -1;

                while (i < queryLength)
                {
                    char ch = query[i];
                    if (ch == '=')
                    {
                        if (equalsIndex < 0)
                        {
                            equalsIndex = i;
                        }
                    }
                    else if (ch == '&')
                    {
                        // The outer loop's i++ then steps past the '&' to the start of the next
                        // segment.
                        break;
                    }
                    i++;
                }
                string key = null;
                string value = null;
                if (equalsIndex >= 0)
                {
                    key = query.Substring(startIndex, equalsIndex - startIndex);
                    value = query.Substring(equalsIndex + 1, (i - equalsIndex) - 1);
                }
                else
                {
                    // A segment with no '=' becomes a null key whose value is the whole segment.
                    value = query.Substring(startIndex, i - startIndex);
                }
                if (urlencoded)
                {
                    // UnescapeDataString does not turn '+' into a space.
                    this.Add(key != null ? Uri.UnescapeDataString(key) : null, Uri.UnescapeDataString(value));
                }
                else
                {
                    this.Add(key, value);
                }
                // A trailing '&' adds one final (null, empty) pair, so "a=1&" gives two entries.
                if ((i == (queryLength - 1)) && (query[i] == '&'))
                {
                    Add(null, string.Empty);
                }
            }
        }
    }
}
