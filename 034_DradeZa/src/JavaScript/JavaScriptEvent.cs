/*
 * Wraps a JSEvent built from a script context and event type, and forwards each event property to
 * it, so callers read and write the wrapped event's state through this object. Alongside that, it
 * keeps its own list of documents, each recorded by AddProcessedDocument with refresh-document and
 * refresh-display flags and read back through ProcessedDocuments.
 */
using System;
using System.Collections.Generic;

using Mirilix.JavaScript;

namespace DradeZa.JavaScript
{
	public class JavaScriptEvent
	{
		#region Members
		/// <summary>
		/// Every property except ProcessedDocuments, and AddValueType too, forwards to this event,
		/// so it must be non-null before any of them is used.
		/// </summary>
		private JSEvent m_oEvent;
		/// <summary>
		/// Filled only by AddProcessedDocument.
		/// </summary>
		protected List<JavaScriptEventProcessedDocumentItem> m_oProcessedDocuments;

        #endregion

        /// <summary>
        /// Creates the wrapped event and an empty document list, so an object built this way is
        /// ready for use.
        /// </summary>
        public JavaScriptEvent(AJavaScriptContext pContext, EventTypeEnu pEventType)
        {
            m_oEvent = new JSEvent(pContext, pEventType);
            m_oProcessedDocuments = new List<JavaScriptEventProcessedDocumentItem>();
        }

        /// <summary>
        /// Leaves both fields null: the JSEvent setter must assign an event before any forwarding
        /// member is called, and ProcessedDocuments stays null, so AddProcessedDocument would
        /// throw.
        /// </summary>
        public JavaScriptEvent()
        {
        }

        /// <summary>
        /// Swapping the event redirects every forwarding property to the new instance, while the
        /// processed-document list is left as it is.
        /// </summary>
        internal JSEvent JSEvent
        {
            get { return m_oEvent; }
            set { m_oEvent = value; }
        }
        #region Methods

        public void AddValueType(SetValuesEnum pType)
		{
			m_oEvent.AddValueType(pType);
		}

		#endregion


        /// <summary>
        /// Read-only through this wrapper; no setter forwards to the event.
        /// </summary>
        public EventTypeEnu EventType
		{
			get { return m_oEvent.EventType; }
		}

		public string Change
		{
			get { return m_oEvent.Change; }
			set { m_oEvent.Change = value; }
		}
		public string ChangeEx
		{
			get { return m_oEvent.ChangeEx; }
			set { m_oEvent.ChangeEx = value; }
		}
		public CommitKeyEnu CommitKey
		{
			get { return m_oEvent.CommitKey; }
			set { m_oEvent.CommitKey = value; }
		}
		public bool FieldFull
		{
			get { return m_oEvent.FieldFull; }
			set { m_oEvent.FieldFull = value; }
		}
		public bool KeyDown
		{
			get { return m_oEvent.KeyDown; }
			set { m_oEvent.KeyDown = value; }
		}
		public bool Modifier
		{
			get { return m_oEvent.Modifier; }
			set { m_oEvent.Modifier = value; }
		}
		public bool RC
		{
			get { return m_oEvent.RC; }
			set { m_oEvent.RC = value; }
		}
		public IntPtr RichChange
		{
			get { return m_oEvent.RichChange; }
			set { m_oEvent.RichChange = value; }
		}
		public IntPtr RichChangeEx
		{
			get { return m_oEvent.RichChangeEx; }
			set { m_oEvent.RichChangeEx = value; }
		}
		public IntPtr RichValue
		{
			get { return m_oEvent.RichValue; }
			set { m_oEvent.RichValue = value; }
		}
		public int SelEnd
		{
			get { return m_oEvent.SelEnd; }
			set { m_oEvent.SelEnd = value; }
		}
		public int SelStart
		{
			get { return m_oEvent.SelStart; }
			set { m_oEvent.SelStart = value; }
		}
		public bool Shift
		{
			get { return m_oEvent.Shift; }
			set { m_oEvent.Shift = value; }
		}
		public IntPtr Source
		{
			get { return m_oEvent.Source; }
			set { m_oEvent.Source = value; }
		}
		public IntPtr Target
		{
			get { return m_oEvent.Target; }
			set { m_oEvent.Target = value; }
		}
		public string TargetName
		{
			get { return m_oEvent.TargetName; }
			set { m_oEvent.TargetName = value; }
		}
		public string Value
		{
			get { return m_oEvent.Value; }
			set { m_oEvent.Value = value; }
		}
		public bool WillCommit
		{
			get { return m_oEvent.WillCommit; }
			set { m_oEvent.WillCommit = value; }
		}

		public bool RefreshDocument
		{
			get { return m_oEvent.RefreshDocument; }
			set { m_oEvent.RefreshDocument = value; }
		}
		public bool RefreshDisplay
		{
			get { return m_oEvent.RefreshDisplay; }
			set { m_oEvent.RefreshDisplay = value; }
		}
		public bool RichChangedUpdated
		{
			get { return m_oEvent.RichChangedUpdated; }
		}
        /// <summary>
        /// Appends without a duplicate check, so one document may appear several times with
        /// different flags; these per-entry flags are separate from the event's own RefreshDocument
        /// and RefreshDisplay.
        /// </summary>
        internal void AddProcessedDocument(Document pDoc, bool pRefreshDocument, bool pRefreshDisplay)
        {
            m_oProcessedDocuments.Add(new JavaScriptEventProcessedDocumentItem(pDoc, pRefreshDocument, pRefreshDisplay));
        }
        /// <summary>
        /// Returns the list itself rather than a copy, so callers see later additions and may
        /// change it directly.
        /// </summary>
        public List<JavaScriptEventProcessedDocumentItem> ProcessedDocuments
        {
            get { return m_oProcessedDocuments; }
        }
    }
}
