using Mirilix.Core.Logger;
using System.Collections.Generic;

namespace DradeZa.JavaScript
{
	/// <summary>
	/// Form event that adds the text before and after a change, and the sender object, on top of
	/// the shared JSXFAEvent.
	/// </summary>
	public class XFAJavaScriptEvent : JavaScriptEvent
	{
		/// <summary> Main Field Constructor. Create a generic field event. This gets used a lot for Field level events,
		/// so we can set other method in it. 
		/// </summary>
		/// <param name="pContext">The JavaScript context this event belongs to</param>
		/// <param name="pEventType">The JS type we are creating</param>
		public XFAJavaScriptEvent(AJavaScriptContext pContext, EventTypeEnu pEventType)
		{
			// The properties below cast JSEvent to JSXFAEvent, so it must not be replaced with
			// another event type.
			JSEvent = new JSXFAEvent(pContext, pEventType);

			m_oProcessedDocuments = new List<JavaScriptEventProcessedDocumentItem>();
		}

		public string NewText
		{
			get =>((JSXFAEvent)JSEvent).NewText;
            set => ((JSXFAEvent)JSEvent).NewText = value;
		}

		public string PrevText
		{
			get => ((JSXFAEvent)JSEvent).PrevText;
            set => ((JSXFAEvent)JSEvent).PrevText = value;
		}

        /// <summary>
        /// Write-only: scripts set the sender, but this class never reads it back.
        /// </summary>
        public object SenderObj
		{
            set => ((JSXFAEvent)JSEvent).SenderObj = value;
		}


	}
}
