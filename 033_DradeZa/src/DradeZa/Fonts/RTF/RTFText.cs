/*
 * Holds one run of text plus the positions of its characters that are already Unicode; RTFReader
 * converts every other position from the current code page.
 */
using System.Collections.Generic;

namespace DradeZa.Fonts.RTF
{
    internal class RTFText : ARTFItem
    {
        private string m_Text;
        /// <summary>
        /// Character indices into Text; an empty set means the whole run is converted.
        /// </summary>
        private HashSet<int> m_UnicodeIndicies;

        public RTFText(string pText, HashSet<int> pUnicodeIndices)
        {
            Text = pText;
            UnicodeIndicies = pUnicodeIndices;
        }

        public string Text
        {
            get { return m_Text; }
            private set { m_Text = value; }
        }

        public HashSet<int> UnicodeIndicies
        {
            get { return m_UnicodeIndicies; }
            private set { m_UnicodeIndicies = value; }
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
