using System;
using System.Collections.Generic;
using Mirilix.Core;

namespace DradeZa.JavaScript
{
    /// <summary>
    /// Class for XFA Script event
    /// </summary>
    public class XFAJavaScriptEvent : JavaScriptEvent
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="XFAJavaScriptEvent"/> class.
        /// </summary>
        /// <param name="pContext">The AJavaScriptContext.</param>
        /// <param name="pEventType">The Event Type.</param>
        public XFAJavaScriptEvent( AJavaScriptContext pContext, EventTypeEnu pEventType )
        {
            // Every text accessor below casts JSEvent to JSXFAEvent, so they throw
            // InvalidCastException if JSEvent is replaced with another event type.
            this.JSEvent = new JSXFAEvent( pContext, pEventType );
            m_oProcessedDocuments = new List<JavaScriptEventProcessedDocumentItem>();
        }
        #endregion

        #region Public functions

        #region public string NewText {get; set;}
        /// <summary>
        /// Gets or sets the new text.
        /// </summary>
        /// <value>The new text.</value>
        public string NewText
        {
            get
            {
                // Reads through to the wrapped JSXFAEvent; no copy is kept here.
                return ( (JSXFAEvent)JSEvent ).NewText;
            }
            set
            {
                ( (JSXFAEvent)JSEvent ).NewText = value;
            }
        }
        #endregion

        #region public string PrevText {get; set;}
        /// <summary>
        /// Gets or sets the prev text.
        /// </summary>
        /// <value>The prev text.</value>
        public string PrevText
        {
            get
            {
                return ( (JSXFAEvent)JSEvent ).PrevText;
            }
            set
            {
                ( (JSXFAEvent)JSEvent ).PrevText = value;
            }
        }
        /// <summary>
        /// Sets the sender obj.
        /// </summary>
        /// <value>The sender obj.</value>
        public object SenderObj
        {
            // Write-only here and in JSXFAEvent; neither class exposes a getter.
            set
            {
                ((JSXFAEvent)JSEvent).SenderObj = value;
            }
        }
        #endregion
        #endregion
    }
}
