/*
 * A plain message node with a type, a text and child messages; CheckForErrors searches the whole
 * tree for an error.
 */
using System;
using System.Collections.Generic;
using System.Collections.Generic;


namespace DradeZa.Dependencies
{
    public class MessageItemDefault : IMessageItem
    {
        private FormatterMessageType m_eType;
        private System.String m_sMessage;

        private List<IMessageItem> m_oChildren;

        public MessageItemDefault(FormatterMessageType pMessageType, string pMessage)
        {
            this.m_eType = pMessageType;
            this.m_sMessage = pMessage;

            this.m_oChildren = new List<IMessageItem>();
        }

        public FormatterMessageType MessageType { get { return m_eType; } }


        public void AddRange(List<IMessageItem> pMessages)
        {
            // Children are appended in order, and duplicates are kept.
            this.m_oChildren.AddRange(pMessages);
        }

        public System.Collections.Generic.IReadOnlyList<IMessageItem> Children
        {
            // Returns the live list as read-only, so later AddRange calls show through.
            get { return m_oChildren; }
        }

        public void Expand()
        {

        }

        public string ToFormattedString()
        {
            return this.m_sMessage;
        }

        /// <summary>
        /// Searches depth-first. A non-error item whose grandchild is an Error returns true, and
        /// the search stops at the first Error found.
        /// </summary>
        public bool CheckForErrors()
        {
            if (this.MessageType == FormatterMessageType.Error)
                return true;

            foreach (IMessageItem item in this.m_oChildren)
                if (item.CheckForErrors())
                    return true;

            return false;
        }
    }
}
