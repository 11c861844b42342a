using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa.Forms;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;

namespace DradeZa.JavaScript
{
    /// <summary>
    /// JavaScript events for PDF files, mostly used with forms (AcroForm)
    /// </summary>
    public class JavaScriptEvent
    {
        private JSEvent m_oEvent;
        protected List<JavaScriptEventProcessedDocumentItem> m_oProcessedDocuments;

        internal JSEvent JSEvent
        { 
            get => m_oEvent; 
            set => m_oEvent = value; 
        }

        /// <summary>
        /// Provides information instructing action handlers to check and also update other values
        /// </summary>
        /// <param name="pType">Values to check</param>
        public void AddValueType(SetValuesEnum pType)
        {
            m_oEvent.AddValueType(pType);
        }

        public JavaScriptEvent(AJavaScriptContext pContext, EventTypeEnu pEventType)
        {
            m_oEvent = new JSEvent(pContext, pEventType);
            m_oProcessedDocuments = new List<JavaScriptEventProcessedDocumentItem>();
        }

        public JavaScriptEvent()
        {
        }

        /// <summary>
        ///The type of the event being fired
        /// </summary>
        public EventTypeEnu EventType => m_oEvent.EventType;

        /// <summary>
        /// The change in the text field
        /// </summary>
        public string Change { get => m_oEvent.Change; set => m_oEvent.Change = value; }

        /// <summary>
        /// The set of all characters that would result from the change in the text field
        /// </summary>
        public string ChangeEx { get => m_oEvent.ChangeEx; set => m_oEvent.ChangeEx = value; }

        /// <summary>
        /// The key entry type that would cause a commit
        /// </summary>
        public CommitKeyEnu CommitKey { get => m_oEvent.CommitKey; set => m_oEvent.CommitKey = value; }

        /// <summary>
        /// indicates whether the value of the field is full
        /// </summary>
        public bool FieldFull { get => m_oEvent.FieldFull; set => m_oEvent.FieldFull = value; }

        public bool KeyDown { get => m_oEvent.KeyDown; set => m_oEvent.KeyDown = value; }

        /// <summary>
        /// Indicates whether ta modifier was pressed on the mouse down
        /// </summary>
        public bool Modifier { get => m_oEvent.Modifier; set => m_oEvent.Modifier = value; }

        /// <summary>
        /// Indicates whether the event and associated change should be rejected.
        /// </summary>
        public bool RC { get => m_oEvent.RC; set => m_oEvent.RC = value; }

        /// <summary>
        /// Contains a string that corresponds to a portion of the rich value property of the field
        /// </summary>
        public object RichChange { get => m_oEvent.RichChange; set => m_oEvent.RichChange = value; }

        /// <summary>
        /// Rich text string corresponding to the set of all characters that could result from the
        /// proposed change
        /// </summary>
        public object RichChangeEx { get => m_oEvent.RichChangeEx; set => m_oEvent.RichChangeEx = value; }

        /// <summary>
        /// Represents the result of the user's interaction with a rich text string
        /// </summary>
        public object RichValue { get => m_oEvent.RichValue; set => m_oEvent.RichValue = value; }

        /// <summary>
        /// The ending index in the text field's value of the current selection
        /// </summary>
        public int SelEnd { get => m_oEvent.SelEnd; set => m_oEvent.SelEnd = value; }

        /// <summary>
        /// The starting index in the text field's value of the current selection
        /// </summary>
        public int SelStart { get => m_oEvent.SelStart; set => m_oEvent.SelStart = value; }

        /// <summary>
        /// Indicates whether the Shift key was pressed on the mouse down
        /// </summary>
        public bool Shift { get => m_oEvent.Shift; set => m_oEvent.Shift = value; }

        /// <summary>
        ///  Indicates the object that was the source of the event
        /// </summary>
        public object Source { get => m_oEvent.Source; set => m_oEvent.Source = value; }

        /// <summary>
        ///  Indicates the target Field object that triggered the action
        /// </summary>
        public object Target { get => m_oEvent.Target; set => m_oEvent.Target = value; }

        /// <summary>
        /// The fully qualified name of the field being acted upon.
        /// </summary>
        public string TargetName { get => m_oEvent.TargetName; set => m_oEvent.TargetName = value; }

        /// <summary>
        /// The value of the form field as it would be if the event is not rejected
        /// </summary>
        public string Value { get => m_oEvent.Value; set => m_oEvent.Value = value; }

        /// <summary>
        ///  Indicates whether indicates whether the value of this field would be committed without further user input
        /// </summary>
        public bool WillCommit { get => m_oEvent.WillCommit; set => m_oEvent.WillCommit = value; }

        /// <summary>
        /// When dynamam strings are used this flag will indicates whether changes should make the GUI to be refreshed.
        /// This setting only applies to the current event and it should be changed with any other event.
        /// </summary>
        public bool RefreshDocument { get => m_oEvent.RefreshDocument; set => m_oEvent.RefreshDocument = value; }

        /// <summary>
        /// When dynamam strings are used this flag will indicates whether changes should make the display be refreshed (Close this document tab and open it again)
        /// This setting only applies to the current event and it should be changed with any other event.
        /// </summary>
        public bool RefreshDisplay { get => m_oEvent.RefreshDisplay; set => m_oEvent.RefreshDisplay = value; }

        /// <summary>
        /// True if rich Change and rich value were updated in the last set
        /// </summary>
        public bool RichChangedUpdated => m_oEvent.RichChangedUpdated;

        internal void AddProcessedDocument(Document pDoc, bool pRefreshDocument, bool pRefreshDisplay)
        {
            m_oProcessedDocuments.Add(new JavaScriptEventProcessedDocumentItem(pDoc, pRefreshDocument, pRefreshDisplay));
        }

        public List<JavaScriptEventProcessedDocumentItem> ProcessedDocuments => m_oProcessedDocuments;
    }

    public class JavaScriptEventProcessedDocumentItem
    {
        public JavaScriptEventProcessedDocumentItem(Document pDocument, bool pRefreshDocument, bool pRefreshDisplay)
        {
            Document = pDocument;
            RefreshDocument = pRefreshDocument;
            RefreshDisplay = pRefreshDisplay;
        }

        public Document Document { get; private set; }

        public bool RefreshDocument { get; private set; }

        public bool RefreshDisplay { get; private set; }
    }

    public class GlobalVariableItem
    {
        private object m_oValue;

        public GlobalVariableItem(object pObject, bool pPersistent)
        {
            Value = pObject;
            Persistent = pPersistent;
        }

        public VarTypeEnum VarType { get; private set; }

        public object Value
        {
            get => m_oValue;
            set
            {
                m_oValue = value;
                if (m_oValue is string)
                    VarType = VarTypeEnum.String;
                else if (m_oValue is double || m_oValue is float || m_oValue is int || m_oValue is long)
                    VarType = VarTypeEnum.Number;
                else if (m_oValue is bool)
                    VarType = VarTypeEnum.Boolean;
                else
                    VarType = VarTypeEnum.Object;
            }
        }

        public bool Persistent { get; set; }

        public enum VarTypeEnum
        {
            Object,
            String,
            Number,
            Boolean
        }
    }
}
