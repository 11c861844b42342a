namespace Mirilix.JavaScript
{
	//Summary:
	//     A Class that repesents an XFA JavaScript Event Object.
	public class XFAJavaScriptEvent : JavaScriptEvent
	{

		//Summary:
		//     Initializes a new instance of the XFAJavaScriptEvent class.
		public XFAJavaScriptEvent(EventTypeEnu pEventType)
		{
			// Runs after the base parameterless constructor, which sets nothing, so this
			// constructor must fill in both the inner event and the list.
			Eventz = new JSXFAEvent(pEventType);
			m_oProcessedDocuments = new System.Collections.Generic.List<JavaScriptEventProcessedDocumentItem>();
		}
		//Summary:
		//     Gets or sets the NewText property.
		public string NewText
		{
			// The cast only holds while Eventz is the XFA event set in the constructor; if Eventz
			// is replaced with another type, these accessors throw InvalidCastException.
			get	{ return ((JSXFAEvent)this.Eventz).NewText; }
			set	{ ((JSXFAEvent)this.Eventz).NewText = value; }
		}
		//Summary:
		//     Gets or sets the PrevText property.
		public string PrevText
		{
			get	{ return ((JSXFAEvent)this.Eventz).PrevText; }
			set	{ ((JSXFAEvent)this.Eventz).PrevText = value; }
		}
		/// <summary>
		/// Write-only: a value can be handed to the inner event, but it cannot be read back through
		/// this class.
		/// </summary>
		public object SenderObj
		{
			set	{ ((JSXFAEvent)this.Eventz).SenderObj = value; }
		}
	}
}
