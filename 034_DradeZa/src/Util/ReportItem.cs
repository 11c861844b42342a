/*
 * Counts how often each message text is reported under one category and formats the tally as text.
 * The constructor records the first message and Add records each later one. ToString(category)
 * prints a header line with the total, then one line per distinct message with its count.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace DradeZa.Util
{
    internal class ReportItem
    {
        /// <summary>
        /// Total of all messages added, duplicates included, so it equals the sum of the
        /// dictionary's values.
        /// </summary>
        private int m_iCount;
        private Dictionary<String, int> m_oMessages;

        public ReportItem(String pMsg)
        {
            m_oMessages = new Dictionary<string, int>();
            // A null message is counted under the key "<null>", since a Dictionary key cannot be
            // null.
            if (pMsg == null)
            {
                pMsg = "<null>";
            }
            m_oMessages.Add(pMsg, 1);
            m_iCount = 1;
        }

        public void Add(String pMsg)
        {
            if (pMsg == null)
            {
                pMsg = "<null>";
            }
            if (m_oMessages.ContainsKey(pMsg))
            {
                int iCount = m_oMessages[pMsg];
                iCount++;
                m_oMessages[pMsg] = iCount;
            }
            else
            {
                m_oMessages.Add(pMsg, 1);
            }
            m_iCount++;
        }
        
        public String ToString(string pCategory)
        {
            StringBuilder oSB = new StringBuilder();

            oSB.AppendFormat("{0,-5},{1}\r\n", m_iCount, pCategory);
            foreach(String sKey in m_oMessages.Keys)
            {
                if (sKey == null)
                {
                    oSB.AppendFormat("{0,8} {1}\r\n", -1, "NULL-Invalid Message");
                }
                else
                {
                    int iVal = m_oMessages[sKey];
                    // Continuation lines of a multi-line message are indented by eleven spaces so
                    // they sit under the message text. Example: count 3 with "a\r\nb" gives "
                    // 3  a" and then "b" on an indented line.
                    oSB.AppendFormat("{0,8}  {1}\r\n", iVal, sKey.Replace("\r\n", "\r\n           "));
                }
            }

            return oSB.ToString();
        }
    }
}
