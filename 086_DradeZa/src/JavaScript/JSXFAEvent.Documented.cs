using System;

namespace DradeZa.JavaScript
{
    /// <summary>
    /// JSXFAEvent, inherits from JSEvent
    /// </summary>
    internal class JSXFAEvent : JSEvent
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pContext">Context that created the Event</param>
        /// <param name="pEventType">Event Type</param>
        internal JSXFAEvent(AJavaScriptContext pContext, EventTypeEnu pEventType) :
            base(pContext, pEventType)
        {

        }

        /// <summary>
        /// Both text fields stay null until assigned, so handlers reading NewText or PrevText must
        /// allow for null on an event that never had them set.
        /// </summary>
        private string m_sNewText;
        private string m_sPrevText;
        private object m_oSenderObj;

        /// <summary>
        /// The copy constructor is currently used during event processing to copy the state of certain properties.
        /// </summary>
        /// <param name="pCloneSource">Source to copy from</param>
        protected JSXFAEvent(JSXFAEvent pCloneSource) : base(pCloneSource)
        {
            // Strings are immutable in .NET, so the clone can share these references; a later
            // change to NewText or PrevText on either event replaces the reference and never
            // affects the other.
            m_sNewText = pCloneSource.m_sNewText;
            m_sPrevText = pCloneSource.m_sPrevText;
        }

        /// <summary>
        /// Performs a copy of the JSEvent for Event Form Level Processing
        /// </summary>
        /// <returns>Clone of this instance</returns>
        public override JSEvent Clone() { return new JSXFAEvent(this); }

        /// <summary>
        /// NewText property
        /// </summary>
        public string NewText
        {
            get { return m_sNewText; }
            set { m_sNewText = value; }
        }

        /// <summary>
        /// PrevText property
        /// </summary>
        public string PrevText
        {
            get { return m_sPrevText; }
            set { m_sPrevText = value; }
        }

        /// <summary>
        /// The object that the XFA event originally occurred
        /// </summary>
        public object SenderObj
        {
            set { m_oSenderObj = value; }
        }
    }
}
