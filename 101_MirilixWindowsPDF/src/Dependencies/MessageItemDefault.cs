using System.Collections.Generic;

using DradeZa.Dependencies;

namespace Mirilix.Windows.PDF.Dependencies
{
    ///<summary>
    ///A basic message that can be used in the PDF Core. 
    ///</summary>
    public class MessageItemDefault : IMessageItem
    {
        /////////////////////////////////////////////
        /// Members

        private FormatterMessageType    m_MessageType;
        private string                  m_Message;
        /// <summary>
        /// Child messages added through AddRange. Children exposes them read-only and
        /// CheckForErrors walks them.
        /// </summary>
        private List<IMessageItem>      m_Children;

        /////////////////////////////////////////////
        /// Properties

        public FormatterMessageType MessageType { get { return m_MessageType; } }

        /////////////////////////////////////////////
        /// Class

        public MessageItemDefault(FormatterMessageType pMessageType, string pMessage)
        {
            m_MessageType = pMessageType;
            m_Message = pMessage;
            m_Children = new List<IMessageItem>();
        }

        /////////////////////////////////////////////
        /// Methods

        public void AddRange(List<IMessageItem> pMessages)
        {
            // Appends in the given order and keeps duplicates. Only the elements are taken, so
            // later changes to the passed list are not seen here.
            m_Children.AddRange(pMessages);
        }

        ///<summary>
        ///No Need to facilitate expandable view
        ///</summary>
        public void Expand() { }

        ///<summary>
        ///Return the original message
        ///</summary>
        public string ToFormattedString() { return m_Message; }

        ///<summary>
        ///If the current message is an error return true. If the current message is not an error then loop through
        ///the children messages to check if any of them are errors.
        ///</summary>
        ///<returns></returns> 
        public bool CheckForErrors()
        {
            // An error on this item returns at once, before any child is visited.
            if(MessageType == FormatterMessageType.Error) { return true; }

            // Depth-first search that stops at the first error at any depth. A tree with no Error
            // items is walked in full.
            foreach(var message in m_Children)
            {
                if(message.CheckForErrors()) { return true; }
            }

            return false;
        }

        /////////////////////////////////////////////
        /// Interface

        public IReadOnlyList<IMessageItem> Children { get { return m_Children; } }
    }
}
