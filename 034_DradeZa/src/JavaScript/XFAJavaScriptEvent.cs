using Mirilix.JavaScript;
using System.Collections.Generic;

namespace DradeZa.JavaScript
{
    /// <summary>
    /// Represents a single JavaScript event - see the JavaScriptEventType enum
    /// for more details. Generally, in order to evaluate a script, a 
    /// JavaScriptEvent object must be passed into AJavaScriptContext.Run().
    /// </summary>
    public class XFAJavaScriptEvent : JavaScriptEvent
    {
        /// <summary>
        /// The cast in each property below holds only because JSEvent is always made as a
        /// JSXFAEvent here.
        /// </summary>
        public XFAJavaScriptEvent(AJavaScriptContext pContext, EventTypeEnu pEventType)
        {
            this.JSEvent = new JSXFAEvent(pContext, pEventType);
            this.m_oProcessedDocuments = new List<JavaScriptEvent.JavaScriptEventProcessedDocumentItem>();
        }

        #region Public properties

        public string NewText
        {
            set
            {
                ((JSXFAEvent)this.JSEvent).NewText = value;
            }

            get
            {
                return ((JSXFAEvent)this.JSEvent).NewText;
            }
        }

        public string PrevText
        {
            set
            {
                ((JSXFAEvent)this.JSEvent).PrevText = value;
            }

            get
            {
                return ((JSXFAEvent)this.JSEvent).PrevText;
            }
        }

        /// <summary>
        /// Write-only to match JSXFAEvent.SenderObj, which has no getter.
        /// </summary>
        public object SenderObj
        {
            set
            {
                ((JSXFAEvent)this.JSEvent).SenderObj = value;
            }
        }

        #endregion
    }
}
