namespace Mirilix.JavaScript
{
	//Summary:
	//     A Class that repesents an Acrobat JavaScript Event Object.
	public class JavaScriptEvent
	{
		/// <summary>
		/// All public properties forward to this inner event, so it must be set before any of them
		/// is read or written.
		/// </summary>
		private JSEvent m_oEvent;
		/// <summary>
		/// Protected so a derived event can build the list itself when it does not run the typed
		/// constructor.
		/// </summary>
		protected System.Collections.Generic.List<JavaScriptEventProcessedDocumentItem> m_oProcessedDocuments;

		//Summary:
		//     Initializes a new instance of the JavaScriptEvent class.
		public JavaScriptEvent(EventTypeEnu pEventType)
		{
			// The inner event fixes the event type, and EventType has no setter, so the type
			// cannot change afterwards.
			m_oEvent = new JSEvent(pEventType);
			m_oProcessedDocuments = new System.Collections.Generic.List<JavaScriptEventProcessedDocumentItem>();
		}

		//Summary:
		//     Initializes a new instance of the JavaScriptEvent class.
		public JavaScriptEvent()
		{
		}

		/// <summary>
		/// Settable so a derived class can put in a more specific inner event than the one the
		/// typed constructor makes.
		/// </summary>
		internal JSEvent Eventz
		{
			get	{ return m_oEvent; }
			set	{ m_oEvent = value; }
		}

		public void AddValueType(SetValuesEnum pType)
		{
			m_oEvent.AddValueType(pType);
		}

		//Summary:
		//     The type of Event raised.
		public EventTypeEnu EventType
		{
			get	{ return m_oEvent.EventType; }
		}
		//Summary:
		//     Gets or sets the Change property.
		public string Change
		{
			get { return m_oEvent.Change; }
			set { m_oEvent.Change = value; }
		}
		//Summary:
		//     Gets or sets the ChangeEx property.
		public string ChangeEx
		{
			get { return m_oEvent.ChangeEx; }
			set { m_oEvent.ChangeEx = value; }
		}
		//Summary:
		//     Gets or sets the CommitKey property.
		public CommitKeyEnu CommitKey
		{
			get	{ return m_oEvent.CommitKey; }
			set	{ m_oEvent.CommitKey = value; }
		}
		//Summary:
		//     Gets or sets the FieldFull property.
		public bool FieldFull
		{
			get	{ return m_oEvent.FieldFull; }
			set	{ m_oEvent.FieldFull = value; }
		}
		//Summary:
		//     Gets or sets the KeyDown property.
		public bool KeyDown
		{
			get	{ return m_oEvent.KeyDown; }
			set	{ m_oEvent.KeyDown = value; }
		}
		//Summary:
		//     Gets or sets the Modifier property.
		public bool Modifier
		{
			get	{ return m_oEvent.Modifier; }
			set	{ m_oEvent.Modifier = value; }
		}
		//Summary:
		//     Gets or sets the RC property.
		public bool RC
		{
			get	{ return m_oEvent.RC; }
			set	{ m_oEvent.RC = value; }
		}
		//Summary:
		//     Gets or sets the RichChange property.
		public System.IntPtr RichChange
		{
			// IntPtr values are passed through as they are; this class neither allocates nor frees
			// what they point to.
			get	{ return m_oEvent.RichChange; }
			set	{ m_oEvent.RichChange = value; }
		}
		//Summary:
		//     Gets or sets the RichChangeEx property.
		public System.IntPtr RichChangeEx
		{
			get	{ return m_oEvent.RichChangeEx; }
			set	{ m_oEvent.RichChangeEx = value; }
		}
		//Summary:
		//     Gets or sets the RichValue property.
		public System.IntPtr RichValue
		{
			get	{ return m_oEvent.RichValue; }
			set	{ m_oEvent.RichValue = value; }
		}
		//Summary:
		//     Gets or sets the SelEnd property.
		public int SelEnd
		{
			get	{ return m_oEvent.SelEnd; }
			set	{ m_oEvent.SelEnd = value; }
		}
		//Summary:
		//     Gets or sets the SelStart property.
		public int SelStart
		{
			get	{ return m_oEvent.SelStart; }
			set	{ m_oEvent.SelStart = value; }
		}
		//Summary:
		//     Gets or sets the Shift property.
		public bool Shift
		{
			get	{ return m_oEvent.Shift; }
			set	{ m_oEvent.Shift = value; }
		}
		//Summary:
		//     Gets or sets the Source property - field widget.
		public System.IntPtr Source
		{
			get { return m_oEvent.Source; }
			set { m_oEvent.Source = value; }
		}
		//Summary:
		//     Gets or sets the Target property.
		public System.IntPtr Target
		{
			get { return m_oEvent.Target; }
			set { m_oEvent.Target = value; }
		}
		//Summary:
		//     Gets or sets the TargetName property.
		public string TargetName
		{
			get	{ return m_oEvent.TargetName; }
			set	{ m_oEvent.TargetName = value; }
		}
		//Summary:
		//     Gets or sets the Value property.
		public string Value
		{
			get	{ return m_oEvent.Value; }
			set	{ m_oEvent.Value = value; }
		}
		//Summary:
		//     Gets or sets the WillCommit property.
		public bool WillCommit
		{
			get	{ return m_oEvent.WillCommit; }
			set	{ m_oEvent.WillCommit = value; }
		}
		//Summary:
		//     Gets or sets the RefreshDocument property.
		public bool RefreshDocument
		{
			get	{ return m_oEvent.RefreshDocument; }
			set	{ m_oEvent.RefreshDocument = value; }
		}
		//Summary:
		//     Gets or sets the RefreshDisplay property.
		public bool RefreshDisplay
		{
			get	{ return m_oEvent.RefreshDisplay; }
			set	{ m_oEvent.RefreshDisplay = value; }
		}
		//Summary:
		//     Gets the RichChangedUpdated property.
		public bool RichChangedUpdated
		{
			// Read-only here because the inner event alone decides when the rich change counts as
			// updated.
			get	{ return m_oEvent.RichChangedUpdated; }
		}

		internal void AddProcessedDocument(DradeZa.Document pDoc, bool pAlertIfModified, bool pForceClose)
		{
			// Each call adds a new entry even if the same document is already in the list.
			m_oProcessedDocuments.Add(new JavaScriptEventProcessedDocumentItem(pDoc, pAlertIfModified, pForceClose));
		}

		/// <summary>
		/// Returns the live list, so changes made by a caller show up in this event.
		/// </summary>
		public System.Collections.Generic.List<JavaScriptEventProcessedDocumentItem> ProcessedDocuments
		{
			get	{ return m_oProcessedDocuments; }
		}
	}
}
