/*
 * Turns a query-style string of key=value pairs joined by '&' into an ordered list of
 * OpenParameter entries, which the parser then enumerates. The constructor only stores the input,
 * so Parse must run before enumeration, and each Parse call appends to the same list. When the
 * input is not from a URL, it must end with =openactions (in any case), and that suffix is
 * stripped first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Mirilix.Windows.Support.OpenParameters
{
    class OpenParameter
    {
        public string Key { get; set; }
        public string Value { get; set; }
        public override string ToString()
        {
            return Key + "=" + Value;
        }
    }

    class OpenParameterParser : IEnumerable<OpenParameter>
    {
        private string m_sData;
        private bool m_bFromURL;
        private List<OpenParameter> m_oParameters;

        public OpenParameterParser(string pData, bool pFromURL)
        {
            m_sData = pData;
            m_bFromURL = pFromURL;
            m_oParameters = new List<OpenParameter>();
        }

        /// <summary>
        /// Reads one character at a time: '=' closes a key, '&amp;' closes a pair, and any other
        /// character is buffered. For "a=1&amp;b=2" this yields a=1 and then b=2. A trailing
        /// "&amp;" leaves the buffer empty, so no extra pair is added.
        /// </summary>
        public void Parse()
        {
            string sData = m_sData;

            if (!m_bFromURL)
            {
                if (!sData.EndsWith("=openactions", StringComparison.OrdinalIgnoreCase))
                {
                    throw new Exception("Missing =OpenActions");
                }
                // 12 is the length of "=openactions", and sData is a prefix of m_sData, so
                // indexing m_sData below reads the same characters.
                sData = m_sData.Substring(0, m_sData.Length - 12);
            }

            StringBuilder oStringBuilder = new StringBuilder();
            string sKey = null;
            for (int i = 0; i < sData.Length; ++i)
            {
                char cNext = m_sData[i];

                if (cNext == '&')
                {
                    AddParameter(sKey, oStringBuilder.ToString());
                    oStringBuilder.Length = 0;
                    sKey = null;
                }
                else if (cNext == '=')
                {
                    // A second '=' in one pair replaces the key with the text since the previous
                    // '=', so "a=b=c" gives key b and value c.
                    sKey = oStringBuilder.ToString();
                    oStringBuilder.Length = 0;
                }
                else
                {
                    oStringBuilder.Append(cNext);
                }
            }

            if (oStringBuilder.Length > 0)
            {
                AddParameter(sKey, oStringBuilder.ToString());
            }
        }

        /// <summary>
        /// Throws when the key or value is null or empty, so "a=&amp;b=2" fails at the '&amp;' and
        /// "=1" fails at the end. Pairs added before the throw stay in the list.
        /// </summary>
        private void AddParameter(string pKey, string pVal)
        {
            if (String.IsNullOrEmpty(pKey))
            {
                throw new Exception("Missing Key");
            }

            if (String.IsNullOrEmpty(pVal))
            {
                throw new Exception("Missing Value");
            }

            m_oParameters.Add(new OpenParameter { Key = pKey, Value = pVal });
        }

        public IEnumerator<OpenParameter> GetEnumerator()
        {
            foreach (OpenParameter oParameter in m_oParameters)
            {
                yield return oParameter;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (OpenParameter oParameter in m_oParameters)
            {
                yield return oParameter;
            }
        }

    }
}
