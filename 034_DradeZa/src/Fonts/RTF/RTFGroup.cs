/*
 * Represents one brace-delimited RTF group as an ordered list of child items: control words, text
 * runs and nested groups. RTFParser fills it through AddItem, and RTFReader reads it back by index
 * or enumeration. Ignorable marks a group that began with \*, and the reader skips such groups.
 * ToString renders a readable tree for inspection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DradeZa.Fonts.RTF
{
    internal class RTFGroup : ARTFItem, IEnumerable<ARTFItem>
    {
        private List<ARTFItem> m_oItems;

        private bool m_bIgnorable;

        public RTFGroup()
        {
            m_bIgnorable = false;
            m_oItems = new List<ARTFItem>();
        }

        public bool Ignorable
        {
            get { return m_bIgnorable; }
            set { m_bIgnorable = value; }
        }

        public void AddItem(ARTFItem pItem)
        {
            m_oItems.Add(pItem);
        }

        public int Count
        {
            get { return m_oItems.Count; }
        }

        public ARTFItem this[int pIndex]
        {
            get { return m_oItems[pIndex]; }
        }

        public IEnumerator<ARTFItem> GetEnumerator()
        {
            foreach (var item in m_oItems)
            {
                yield return item;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (var item in m_oItems)
            {
                yield return item;
            }
        }

        public override string ToString()
        {   
            var oResult = new StringBuilder();
            if(Ignorable)
            {
                oResult.AppendLine("{ *IGNORABLE");
            }
            else
            {
                oResult.AppendLine("{");
            }
            foreach (var item in m_oItems)
            {
                // Splitting each child's text on CR/LF and dropping empty pieces makes nesting
                // indent recursively: a grandchild line already carries two spaces from its own
                // group and gets two more here.
                foreach(var token in item.ToString().Split(new char[]{'\r', '\n'}, StringSplitOptions.RemoveEmptyEntries))
                {
                    oResult.Append("  ");
                    oResult.AppendLine(token);
                }
            }
            oResult.Append('}');

            return oResult.ToString();
        }
    }
}
