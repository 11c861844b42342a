/*
 * Exposes a JSEvent through a public wrapper. The constructor creates the JSEvent for the given
 * event type, and every property reads or writes the matching member of that wrapped instance, so
 * the wrapper keeps no event state of its own. The internal JSEvent property can replace the
 * wrapped instance. After that, reads come from the new object, and settings made earlier through
 * this wrapper stay with the old one.
 */
namespace DradeZa.JavaScript
{
    using System;

    /// <summary>
    /// The JavaScript event object.
    /// </summary>
    public class JavaScriptEvent
    {
        /// <summary>
        /// The only field. Every member dereferences it, so it has to stay non-null for any
        /// property access to work.
        /// </summary>
        private JSEvent m_oJSEvent;

        public JavaScriptEvent(EventTypeEnu pEventType)
        {
            m_oJSEvent = new JSEvent(pEventType);
        }

        /// <summary>
        /// Setting this repoints every forwarding property at the new instance at once.
        /// </summary>
        internal JSEvent JSEvent { get { return m_oJSEvent; } set { m_oJSEvent = value; } }

        /// <summary>
        /// Passes the value type straight to the wrapped event; what gets recorded is decided
        /// there.
        /// </summary>
        public void AddValueType(SetValuesEnum pType)
        {
            m_oJSEvent.AddValueType(pType);
        }

        /// <summary>
        /// The event type
        /// </summary>
        public EventTypeEnu EventType { get { return m_oJSEvent.EventType; } }

        public string Change
        {
            get { return m_oJSEvent.Change; }
            set { m_oJSEvent.Change = value; }
        }

        public string ChangeEx
        {
            get { return m_oJSEvent.ChangeEx; }
            set { m_oJSEvent.ChangeEx = value; }
        }

        public CommitKeyEnu CommitKey
        {
            get { return m_oJSEvent.CommitKey; }
            set { m_oJSEvent.CommitKey = value; }
        }

        public bool FieldFull
        {
            get { return m_oJSEvent.FieldFull; }
            set { m_oJSEvent.FieldFull = value; }
        }

        public bool KeyDown
        {
            get { return m_oJSEvent.KeyDown; }
            set { m_oJSEvent.KeyDown = value; }
        }

        public bool Modifier
        {
            get { return m_oJSEvent.Modifier; }
            set { m_oJSEvent.Modifier = value; }
        }

        public bool RC
        {
            get { return m_oJSEvent.RC; }
            set { m_oJSEvent.RC = value; }
        }

        /// <summary>
        /// RichChange, RichChangeEx and RichValue, like Source and Target, are raw IntPtr handles
        /// that pass through unchanged. The wrapper neither checks them nor frees them.
        /// </summary>
        public IntPtr RichChange
        {
            get { return m_oJSEvent.RichChange; }
            set { m_oJSEvent.RichChange = value; }
        }

        public IntPtr RichChangeEx
        {
            get { return m_oJSEvent.RichChangeEx; }
            set { m_oJSEvent.RichChangeEx = value; }
        }

        public IntPtr RichValue
        {
            get { return m_oJSEvent.RichValue; }
            set { m_oJSEvent.RichValue = value; }
        }

        public int SelEnd
        {
            get { return m_oJSEvent.SelEnd; }
            set { m_oJSEvent.SelEnd = value; }
        }

        public int SelStart
        {
            get { return m_oJSEvent.SelStart; }
            set { m_oJSEvent.SelStart = value; }
        }

        public bool Shift
        {
            get { return m_oJSEvent.Shift; }
            set { m_oJSEvent.Shift = value; }
        }

        public IntPtr Source
        {
            get { return m_oJSEvent.Source; }
            set { m_oJSEvent.Source = value; }
        }

        public IntPtr Target
        {
            get { return m_oJSEvent.Target; }
            set { m_oJSEvent.Target = value; }
        }

        public string TargetName
        {
            get { return m_oJSEvent.TargetName; }
            set { m_oJSEvent.TargetName = value; }
        }

        public string Value
        {
            get { return m_oJSEvent.Value; }
            set { m_oJSEvent.Value = value; }
        }

        public bool WillCommit
        {
            get { return m_oJSEvent.WillCommit; }
            set { m_oJSEvent.WillCommit = value; }
        }

        public bool RefreshDocument
        {
            get { return m_oJSEvent.RefreshDocument; }
            set { m_oJSEvent.RefreshDocument = value; }
        }

        public bool RefreshDisplay
        {
            get { return m_oJSEvent.RefreshDisplay; }
            set { m_oJSEvent.RefreshDisplay = value; }
        }

        /// <summary>
        /// Exposes only a getter, so this flag can be observed here but changes only through the
        /// wrapped JSEvent.
        /// </summary>
        public bool RichChangedUpdated
        {
            get { return m_oJSEvent.RichChangedUpdated; }
        }
    }
}
