using System.Collections.Generic;
using System.Dynamic;
using DradeZa.Dependencies;
using DradeZa.Forms.Signature;
using Microsoft.ClearScript;

namespace DradeZa.JavaScript
{
    //Define a fore-runner for a page/field/screen specific event object for JavaScript
    [NoDefaultScriptAccess]
    public class JSEvent : DynamicHostObject
    {
        #region Data member(s)

        /// <summary>
        /// Event object passed to scripts. Members are resolved through TryGetMember and
        /// TrySetMember rather than exposed directly, and the m_eSetValues flags decide which event
        /// properties script can enumerate.
        /// </summary>
        protected AJavaScriptContext m_oContext;
        protected EventTypeEnu m_eEventType;
        protected SetValuesEnum m_eSetValues;

        protected string m_sChange;
        protected string m_sChangeEx;
        protected CommitKeyEnu m_eCommitKey;
        protected bool m_bFieldFull;
        protected bool m_bKeyDown;
        protected bool m_bModifier;
        protected bool m_bRC;
        protected object m_oRichChange;
        protected object m_oRichChangeEx;
        protected object m_oRichValue;
        protected int m_iSelEnd;
        protected int m_iSelStart;
        protected bool m_bShift;
        protected object m_oSource;

        protected object m_oTarget;
        protected string m_sTargetName;
        protected string m_sValue;
        protected bool m_bWillCommit;

        protected bool m_bRefreshDocument;

        protected bool m_bRefreshDisplay;
        protected bool m_bRichChangeUpdated;

        private bool _inTransaction;

        // extraObjects is a collection of objects not included in global object 
        // that are user defined, or just plain loose JavaScript.
        private readonly Dictionary<string,object> _extraObjects = new Dictionary<string, object>();


        #endregion Data member(s)

        #region Constructor(s)

        internal JSEvent(AJavaScriptContext pContext, EventTypeEnu pEventType)
        {
            m_oContext = pContext;
            m_bRefreshDocument = false;
            m_bRefreshDisplay = false;
            // RC starts out flagged, so "rc" is enumerable on every event even when no code has
            // assigned it.
            m_eSetValues = SetValuesEnum.RC;
            m_eEventType = pEventType;
            m_bRichChangeUpdated = false;
        }

        protected JSEvent(
            JSEvent pCloneSource)
        {
            m_oContext = pCloneSource.m_oContext;
            m_eSetValues = pCloneSource.m_eSetValues;
            m_eEventType = pCloneSource.m_eEventType;
            m_sChange = pCloneSource.m_sChange;
            m_sChangeEx = pCloneSource.m_sChangeEx;
            m_eCommitKey = pCloneSource.m_eCommitKey;
            m_bFieldFull = pCloneSource.m_bFieldFull;
            m_bKeyDown = pCloneSource.m_bKeyDown;
            m_bModifier = pCloneSource.m_bModifier;
            m_bRC = pCloneSource.m_bRC;
            m_oRichChange = pCloneSource.m_oRichChange;
            m_oRichChangeEx = pCloneSource.m_oRichChangeEx;
            m_oRichValue = pCloneSource.m_oRichValue;
            m_iSelEnd = pCloneSource.m_iSelEnd;
            m_iSelStart = pCloneSource.m_iSelStart;
            m_bShift = pCloneSource.m_bShift;
            m_oSource = pCloneSource.m_oSource;
            m_oTarget = pCloneSource.m_oTarget;
            m_sTargetName = pCloneSource.m_sTargetName;
            m_sValue = pCloneSource.m_sValue;
            m_bWillCommit = pCloneSource.m_bWillCommit;
            m_bRefreshDocument = pCloneSource.m_bRefreshDocument;
            m_bRefreshDisplay = pCloneSource.m_bRefreshDisplay;
            m_bRichChangeUpdated = pCloneSource.m_bRichChangeUpdated;
            // The clone shares the same dictionary instance as its source, so extra members that
            // script sets on either object are seen by both.
            _extraObjects = pCloneSource._extraObjects;
        }

        public virtual JSEvent Clone()
        {
            return new JSEvent(this);
        }

        #endregion Constructor(s)

        #region Method(s)

        public void AddValueType(SetValuesEnum pType)
        {
            // Flags are only ever OR-ed in. Nothing in this class clears a flag once it is set.
            m_eSetValues |= pType;
        }

        #endregion Method(s)

        #region Property/ies

        public EventTypeEnu EventType { get { return m_eEventType; } }

        /// <summary>
        /// The text that the user entered in the form field or an object
        /// that the numberEx properties are based upon if no other action
        /// has occurred.
        /// </summary>
        public string Change
        {
            get { return m_sChange; }
            set
            {
                m_sChange = value;
                m_eSetValues |= SetValuesEnum.Change;
            }
        }

        /// <summary>
        /// Provides the new field value(s). For a multiple selection list box may contain multiple strings.
        /// </summary>
        public string ChangeEx
        {
            get
            {
                return m_sChangeEx;
            }
            set
            {
                m_sChangeEx = value;
                m_eSetValues |= SetValuesEnum.ChangeEx;
            }
        }

        /// <summary>
        /// It is meant to return how a field was committed. The following list describes the defined return values for event.commitKey
        /// 0    the Commit was not caused by either of <Enter> or <Tab> keys, for example the field may just have lost focus.
        /// 1	Return true if the text field’s commit action was caused by hitting the <Enter> key( but not if the key followed  an < Esc> key).
        /// 2	The text field’s commit action was triggered by hitting the <Tab> key.There are no events associated with the shift or control key being depressed.
        /// </summary>
        public CommitKeyEnu CommitKey
        {
            get { return m_eCommitKey; }
            set
            {
                m_eCommitKey = value;
                m_eSetValues |= SetValuesEnum.CommitKey;
            }
        }

        /// <summary>
        /// for validation
        /// </summary>
        public bool FieldFull
        {
            get
            {
                return m_bFieldFull;
            }
            set
            {
                m_bFieldFull = value;
                m_eSetValues |= SetValuesEnum.FieldFull;
            }
        }

        /// <summary>
        /// KeyDown
        /// </summary>
        public bool KeyDown
        {
            get
            {
                return m_bKeyDown;
            }
            set
            {
                m_bKeyDown = value;
                m_eSetValues |= SetValuesEnum.KeyDown;
            }
        }


        /// <summary>
        /// was a modifer key down when event happened
        /// </summary>
        public bool Modifier
        {
            get
            {
                return m_bModifier;
            }
            set
            {
                m_bModifier = value;
                m_eSetValues |= SetValuesEnum.Modifier;
            }
        }

        /// <summary>
        /// Enables you to cancel the action associated with this event(mouse-up only). If your function sets event.rc = false,
        /// then the actions on mouse - down and mouse - up are not executed. This can only be used with mouse - up
        /// </summary>
        public bool RC
        {
            get
            {
                return m_bRC;
            }
            set
            {
                m_bRC = value;
                m_eSetValues |= SetValuesEnum.RC;
            }
        }

        /// <summary>
        /// Provides the text that the user is trying to enter, but only for those fields that support rich text.  
        /// The text is represented in XHTML and consists of the contents of the XML body element.
        /// </summary>
        public object RichChange
        {
            get
            {
                return m_oRichChange;
            }
            set
            {
                m_oRichChange = value;
                m_eSetValues |= SetValuesEnum.RichChange;
            }
        }

        /// <summary>
        /// Provides the rich text appearance that will result if the field’s content is
        /// updated to include the current change being examined.
        /// </summary>
        public object RichChangeEx
        {
            get
            {
                return m_oRichChangeEx;
            }
            set
            {
                m_oRichChangeEx = value;
                m_eSetValues |= SetValuesEnum.RichChangeEx;
            }
        }

        /// <summary>
        /// Provides the representation of the complete rich text value for the field,
        /// if the field is fully commited. it is represented in XHMTL.
        /// </summary>
        public object RichValue
        {
            get
            {
                return m_oRichValue;
            }
            set
            {
                m_oRichValue = value;
                m_eSetValues |= SetValuesEnum.RichValue;
            }
        }

        /// <summary>
        /// (0-based) index of the possible last character in the text field that needs to be preserved if event.rc = false
        /// </summary>
        public int SelEnd
        {
            get
            {
                return m_iSelEnd;
            }
            set
            {
                m_iSelEnd = value;
                m_eSetValues |= SetValuesEnum.SelEnd;
            }
        }

        /// <summary>
        /// (0-based) index of the first character in the text field that needs to be preserved if event.rc = false
        /// </summary>
        public int SelStart
        {
            get
            {
                return m_iSelStart;
            }
            set
            {
                m_iSelStart = value;
                m_eSetValues |= SetValuesEnum.SelStart;
            }
        }


        /// <summary>
        /// If true, then the Shift is down when the event occurred.
        /// </summary>
        public bool Shift
        {
            get
            {
                return m_bShift;
            }
            set
            {
                m_bShift = value;
                m_eSetValues |= SetValuesEnum.Shift;
            }
        }

        /// <summary>
        /// field, document, or link which dispatched this event to the JavaScript slots
        /// </summary>
        public object Source
        {
            get
            {
                return m_oSource;
            }
            set
            {
                m_oSource = value;
                m_eSetValues |= SetValuesEnum.Source;
            }
        }

        /// <summary>
        /// Screen, Form/Field,...
        /// </summary>
        public object Target
        {
            get
            {
                return m_oTarget;
            }
            set
            {
                m_oTarget = value;
                m_eSetValues |= SetValuesEnum.Target;
            }
        }


        /// <summary>
        /// name of the target of the event
        /// </summary>
        public string TargetName
        {
            get { return m_sTargetName; }
            set
            {
                m_sTargetName = value;
                m_eSetValues |= SetValuesEnum.TargetName;
            }
        }

        public string Value
        {
            get { return m_sValue; }
            set
            {
                m_sValue = value;
                m_eSetValues |= SetValuesEnum.Value;
            }
        }


        /// <summary>
        /// commit of a text value
        /// </summary>
        public bool WillCommit
        {
            get
            {
                return m_bWillCommit;
            }
            set
            {
                m_bWillCommit = value;
                m_eSetValues |= SetValuesEnum.WillCommit;
            }
        }


        /// <summary>
        /// this is not part of Acrobat defined event.  This flags the UI to refresh
        /// the document after this event finishes running
        /// </summary>
        public bool RefreshDocument
        {
            get { return m_bRefreshDocument; }
            set { m_bRefreshDocument = value; }
        }

        public bool RefreshDisplay
        {
            get { return m_bRefreshDisplay; }
            set { m_bRefreshDisplay = value; }
        }

        /// <summary>
        /// This is true only after a script assignment to "richChange" through TrySetMember.
        /// Setting the RichChange property from .NET does not set it.
        /// </summary>
        public bool RichChangedUpdated { get { return m_bRichChangeUpdated; } }

        #endregion Property/ies

        public bool HasPrivileges()
        {
            return HasPrivileges(false);
        }

        /// <summary>
        /// pAllowOpen lets Doc_Open and Page_Open count as privileged. When pAppBatchConsoleOnly is
        /// true, only App_Init, Batch_Exec and Console_Exec can grant privileges, and the trust,
        /// certification and location checks are skipped.
        /// </summary>
        public bool HasPrivileges(bool pAllowOpen, bool pAppBatchConsoleOnly = false)
        {
            // DocOpen, and PageOpen are allowed, trusted, or interactive
            // All others except Field are allowed if is trusted or TrustedCertification
            var bPrivileges = false;
            switch (m_eEventType)
            {
                case EventTypeEnu.App_Init:
                case EventTypeEnu.Batch_Exec:
                case EventTypeEnu.Console_Exec:
                    //Init and Exec
                    bPrivileges = true;
                    break;

                // Open events are privileged only when the caller allows it through pAllowOpen.
                case EventTypeEnu.Doc_Open:
                case EventTypeEnu.Page_Open:
                    // Open events get no privilege of their own unless the caller passes
                    // pAllowOpen. Without it they still fall through to the trust checks below.
                    bPrivileges = pAllowOpen;
                    break;
            }
            if (!bPrivileges && !pAppBatchConsoleOnly)
            {
                if (m_oContext.IsTrusted())
                {
                    bPrivileges = true;
                }
                else
                {
                    if (m_oContext.JSDoc != null)
                    {
                        var oDoc = m_oContext.JSDoc.Document;
                        // A certified document grants privileges only when the preference allows
                        // it and the certification signature validates as ValidCertification.
                        if (APreferences.Keg.JavaScriptTrustCertified)
                        {
                            var oSig = oDoc.DocCatalog.Certification;
                            if (oSig != null && oSig.IsCertification)
                            {
                                if (oSig.Validation == DigitalSignature.ValidationEnum.ValidCertification)
                                {
                                    bPrivileges = true;
                                }
                            }
                        }
                        // Trusted locations are consulted only when neither context trust nor
                        // certification granted privileges. When JSDoc is null, none of these
                        // document checks run and the result stays false.
                        if (!bPrivileges)
                        {
                            //Check the file against the trusted locations
                            //for backwards compatability we can't change doc path to use
                            //the file system uri
                            var sPath = oDoc.BaseFileName.ToLower();

                            // For a DMS doc use the remote file path instead of the local base file name.
                            if (oDoc.DMSDocument != null) 
                            {
                                sPath = oDoc.DMSDocument.RemoteFilePath;
                                // For a DMS document the remote path is mapped through the path
                                // resolver, and that resolved URI is what the patterns are matched
                                // against.
                                sPath = PDFFactory.Worker.GetPDFPathResolver().GetURIForStamp(oDoc, sPath).ToLower();
                            }

                            var sTrustedPaths = APreferences.Keg.JavaScriptTrustedLocations;
                            if (sTrustedPaths != null)
                            {
                                foreach (var sPattern in sTrustedPaths)
                                {
                                    // This is a string prefix test that must end on a path-segment
                                    // boundary. A pattern "c:\trusted" does not match
                                    // "c:\trustedother\x.pdf".
                                    var sTrusted = sPattern.ToLower();
                                    if (sPath.StartsWith(sTrusted) &&
                                        (sPath.Length == sTrusted.Length || sTrusted.EndsWith("\\") || sTrusted.EndsWith("/") ||
                                         sPath[sTrusted.Length] == '\\' || sPath[sTrusted.Length] == '/'))
                                    {
                                        bPrivileges = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return bPrivileges;
        }


         /// <summary>
        /// Represents the event category as a string: “App”, “Batch”, “Console”, “Doc”, “External”, “Field”, “Menu”, “Page”, or “Screen”.
        /// </summary>
        public string type
        {
            get
            {
                // Event types with no case here return null, and the "type" member then reads as
                // null in script.
                switch (m_eEventType)
                {
                    case EventTypeEnu.App_Init:
                        return "App";
                    case EventTypeEnu.Batch_Exec:
                        return "Batch";
                    case EventTypeEnu.Bookmark_MouseUp:
                        return "Bookmark";
                    case EventTypeEnu.Console_Exec:
                        return "Console";
                    case EventTypeEnu.Doc_DidPrint:
                    case EventTypeEnu.Doc_DidSave:
                    case EventTypeEnu.Doc_Exec:
                    case EventTypeEnu.Doc_Open:
                    case EventTypeEnu.Doc_WillClose:
                    case EventTypeEnu.Doc_WillPrint:
                    case EventTypeEnu.Doc_WillSave:
                        return "Doc";
                    case EventTypeEnu.External_Exec:
                        return "External";
                    case EventTypeEnu.Field_Blur:
                    case EventTypeEnu.Field_Calculate:
                    case EventTypeEnu.Field_Focus:
                    case EventTypeEnu.Field_Format:
                    case EventTypeEnu.Field_Keystroke:
                    case EventTypeEnu.Field_MouseDown:
                    case EventTypeEnu.Field_MouseEnter:
                    case EventTypeEnu.Field_MouseExit:
                    case EventTypeEnu.Field_MouseUp:
                    case EventTypeEnu.Field_Validate:
                        return "Field";
                    case EventTypeEnu.Link_MouseUp:
                        return "Link";
                    case EventTypeEnu.Menu_Exec:
                        return "Menu";
                    case EventTypeEnu.Page_Open:
                    case EventTypeEnu.Page_Close:
                        return "Page";
                    case EventTypeEnu.Screen_Blur:
                    case EventTypeEnu.Screen_Close:
                    case EventTypeEnu.Screen_Focus:
                    case EventTypeEnu.Screen_InView:
                    case EventTypeEnu.Screen_MouseDown:
                    case EventTypeEnu.Screen_MouseEnter:
                    case EventTypeEnu.Screen_MouseExit:
                    case EventTypeEnu.Screen_MouseUp:
                    case EventTypeEnu.Screen_Open:
                    case EventTypeEnu.Screen_OutView:
                        return "Screen";
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Represents the specific event.type as a string: “Blur”, “Close”, “Exec”, “Focus”, “InView”, “Init”, “Keystroke”, “Mouse Down”, “Mouse Enter”, “Mouse Exit”, “Mouse Up”, “Open”, or “OutView”
        /// “Mouse Exit” or ”mouse exit”
        /// “Mouse Up” or “mouse up”
        /// “Will Close”
        /// “Will Print”
        /// </summary>
        public string name
        {
            get
            {
                // Several unrelated event types share a name. For example, Batch, Console,
                // External, Menu and Doc exec events all report "Exec", so script needs "type" as
                // well to tell them apart.
                switch (m_eEventType)
                {
                    case EventTypeEnu.App_Init:
                        return "Init";
                    case EventTypeEnu.Batch_Exec:
                    case EventTypeEnu.Console_Exec:
                    case EventTypeEnu.External_Exec:
                    case EventTypeEnu.Menu_Exec:
                        return "Exec";
                    case EventTypeEnu.Bookmark_MouseUp:
                    case EventTypeEnu.Field_MouseUp:
                    case EventTypeEnu.Link_MouseUp:
                    case EventTypeEnu.Screen_MouseUp:
                        return "Mouse Up";
                    case EventTypeEnu.Doc_DidPrint:
                        return "DidPrint";
                    case EventTypeEnu.Doc_DidSave:
                        return "DidSave";
                    case EventTypeEnu.Doc_Exec:
                        return "Exec";
                    case EventTypeEnu.Doc_Open:
                    case EventTypeEnu.Page_Open:
                    case EventTypeEnu.Screen_Open:
                        return "Open";
                    case EventTypeEnu.Doc_WillClose:
                        return "WillClose";
                    case EventTypeEnu.Doc_WillPrint:
                        return "WillPrint";
                    case EventTypeEnu.Doc_WillSave:
                        return "WillSave";
                    case EventTypeEnu.Field_Blur:
                    case EventTypeEnu.Screen_Blur:
                        return "Blur";
                    case EventTypeEnu.Field_Calculate:
                        return "Calculate";
                    case EventTypeEnu.Field_Focus:
                    case EventTypeEnu.Screen_Focus:
                        return "Focus";
                    case EventTypeEnu.Field_Format:
                        return "Format";
                    case EventTypeEnu.Field_Keystroke:
                        return "Keystroke";
                    case EventTypeEnu.Field_MouseDown:
                    case EventTypeEnu.Screen_MouseDown:
                        return "Mouse Down";
                    case EventTypeEnu.Field_MouseEnter:
                    case EventTypeEnu.Screen_MouseEnter:
                        return "Mouse Enter";
                    case EventTypeEnu.Field_MouseExit:
                    case EventTypeEnu.Screen_MouseExit:
                        return "Mouse Exit";
                    case EventTypeEnu.Field_Validate:
                        return "Validate";
                    case EventTypeEnu.Page_Close:
                    case EventTypeEnu.Screen_Close:
                        return "Close";
                    case EventTypeEnu.Screen_InView:
                        return "InView";
                    case EventTypeEnu.Screen_OutView:
                        return "OutView";
                    default:
                        return null;
                }
            }
        }

        IEnumerable<string> GetPropertyNames()
        {
            // "type", "name" and "silenceErrors" are always listed. The other built-in names
            // appear only once their flag has been set.
            yield return "type";
            yield return "name";
            if ((m_eSetValues & SetValuesEnum.Change) == SetValuesEnum.Change) yield return "change";
            if ((m_eSetValues & SetValuesEnum.ChangeEx) == SetValuesEnum.ChangeEx) yield return "changeEx";
            if ((m_eSetValues & SetValuesEnum.CommitKey) == SetValuesEnum.CommitKey) yield return "commitKey";
            if ((m_eSetValues & SetValuesEnum.FieldFull) == SetValuesEnum.FieldFull) yield return "fieldFull";
            if ((m_eSetValues & SetValuesEnum.KeyDown) == SetValuesEnum.KeyDown) yield return "keyDown";
            if ((m_eSetValues & SetValuesEnum.Modifier) == SetValuesEnum.Modifier) yield return "modifier";
            if ((m_eSetValues & SetValuesEnum.RC) == SetValuesEnum.RC) yield return "rc";
            if ((m_eSetValues & SetValuesEnum.RichChange) == SetValuesEnum.RichChange) yield return "richChange";
            if ((m_eSetValues & SetValuesEnum.RichChangeEx) == SetValuesEnum.RichChangeEx) yield return "richChangeEx";
            if ((m_eSetValues & SetValuesEnum.RichValue) == SetValuesEnum.RichValue) yield return "richValue";
            if ((m_eSetValues & SetValuesEnum.SelEnd) == SetValuesEnum.SelEnd) yield return "selEnd";
            if ((m_eSetValues & SetValuesEnum.SelStart) == SetValuesEnum.SelStart) yield return "selStart";
            if ((m_eSetValues & SetValuesEnum.Shift) == SetValuesEnum.Shift) yield return "shift";
            if ((m_eSetValues & SetValuesEnum.Source) == SetValuesEnum.Source) yield return "source";
            if ((m_eSetValues & SetValuesEnum.Target) == SetValuesEnum.Target) yield return "target";
            if ((m_eSetValues & SetValuesEnum.TargetName) == SetValuesEnum.TargetName) yield return "targetName";
            if ((m_eSetValues & SetValuesEnum.Value) == SetValuesEnum.Value) yield return "value";
            if ((m_eSetValues & SetValuesEnum.WillCommit) == SetValuesEnum.WillCommit) yield return "willCommit";
            yield return "silenceErrors";

            // Extra names follow the built-ins. A script that assigns "type" or "commitKey" stores
            // it in _extraObjects, so that name can be listed twice.
            foreach (var obj in _extraObjects.Keys)
            {
                yield return obj;
            }
        }

        public override IEnumerable<string> GetDynamicMemberNames()
        {
            return GetPropertyNames();
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            switch (binder.Name)
            {
                case "name":
                    result = name;
                    return true;
                case "type":
                    result = type;
                    return true;
                case "silenceErrors":
                    // silenceErrors always reads false. A script assignment to it goes into
                    // _extraObjects and is never read back, because this case is matched first.
                    result = false;
                    return true;

                //Overrideables
                case "change":
                    result = m_sChange;
                    return true;
                case "changeEx":
                    result = m_sChangeEx;
                    return true;
                case "commitKey":
                    // The enum is returned as its int value, following the 0/1/2 meaning described
                    // on CommitKey.
                    result = (int)m_eCommitKey;
                    return true;
                case "fieldFull":
                    result = m_bFieldFull;
                    return true;
                case "keyDown":
                    result = m_bKeyDown;
                    return true;
                case "modifier":
                    result = m_bModifier;
                    return true;
                case "rc":
                    result = m_bRC;
                    return true;
                case "richChange":
                    result = m_oRichChange;
                    return true;
                case "richChangeEx":
                    result = m_oRichChangeEx;
                    return true;
                case "richValue":
                    result = m_oRichValue;
                    return true;
                case "selEnd":
                    result = m_iSelEnd;
                    return true;
                case "selStart":
                    result = m_iSelStart;
                    return true;
                case "shift":
                    result = m_bShift;
                    return true;
                case "source":
                    result = m_oSource;
                    return true;
                case "target":
                    result = m_oTarget;
                    return true;
                case "targetName":
                    result = m_sTargetName;
                    return true;
                case "value":
                    result = m_sValue;
                    return true;
                case "willCommit":
                    result = m_bWillCommit;
                    return true;
                default:
                    // Built-in cases are matched before this lookup, so an extra member stored
                    // under a built-in name is never returned.
                    if (_extraObjects.ContainsKey(binder.Name))
                    {
                        result =_extraObjects[binder.Name];
                        return true;

                    }
                    result = null;
                    // Returning false reports the member as undefined to the script engine.
                    return false;
            
            }
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            switch (binder.Name)
            {
                //Overrideables
                case "change":
                    // Any value is stored through ToString, so a number 5 becomes "5" and the flag
                    // for "change" is set.
                    Change = value?.ToString();
                    return true;
                case "value":
                    Value = value?.ToString();
                    return true;
                case "rc":
                    // A non-bool goes through Convert.ToBoolean. Strings other than "True" or
                    // "False" (in any case) throw FormatException.
                    RC = value is bool ? (bool)value : System.Convert.ToBoolean(value);
                    return true;
                case "selEnd":
                    // Script numbers usually arrive as double, and Convert.ToInt32 rounds halves
                    // to even, so 2.5 becomes 2 and 3.5 becomes 4.
                    SelEnd = value is int ? (int)value : System.Convert.ToInt32(value);
                    return true;
                case "selStart":
                    SelStart = value is int ? (int)value : System.Convert.ToInt32(value);
                    return true;
                case "richChange":
                    RichChange = value;
                    // This is the only place the rich-change flag is set, so it records script
                    // edits of richChange only.
                    m_bRichChangeUpdated = true;
                    return true;
                case "richChangeEx":
                    RichChangeEx = value;
                    return true;
                case "richValue":
                    RichValue = value;
                    return true;
            }
           // Names without a case above, including read-only ones such as changeEx, commitKey and
           // type, are stored here and always accepted. Reads of the built-in names still return
           // the field, not the stored value.
           _extraObjects[binder.Name] = value;

            return true;
        }

        [ScriptMember(ScriptAccess.None)]
        public void StartTransaction()
        {
            // Repeated starts are ignored, so calls do not nest. A single CompleteTransaction ends
            // the update no matter how many starts came before it.
            if (_inTransaction)
                return;
            _inTransaction = true;

            Document currentDoc = m_oContext.JSDoc.Document;
            // The last argument is true only for Doc_Exec events.
            currentDoc.Documents.DoFormFieldBeforeUpdate(currentDoc, "JavaScript", EventType == EventTypeEnu.Doc_Exec);
        }

        [ScriptMember(ScriptAccess.None)]
        public void CompleteTransaction()
        {
            // Completing without a matching start does nothing, so DoFormFieldUpdate runs at most
            // once per started transaction.
            if (!_inTransaction)
                return;

            // The flag is cleared before the update runs, so a start issued during
            // DoFormFieldUpdate is not swallowed.
            _inTransaction = false;
            Document currentDoc = m_oContext.JSDoc.Document;
            currentDoc.Documents.DoFormFieldUpdate(currentDoc);
        }
    } // class JSEvent
} // Namespace
