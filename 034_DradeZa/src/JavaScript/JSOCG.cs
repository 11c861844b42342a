/*
 * Exposes an optional-content group to scripts as a JavaScript object of class "OCG", with the
 * methods getIntent and setIntent and the properties initState, locked, name and state, each read
 * from or written to the wrapped group and its owning document. Initialize attaches a constants
 * object to the native script object held in m_oPointer. Every setter except state first checks
 * the document's edit permission, then makes its change inside a document transaction and marks
 * the document for rebuild. The state setter skips both steps and instead raises an
 * optional-content change notification with a full refresh.
 */
using System;
using Mirilix.JavaScript;
using DradeZa.JavaScript;
using DradeZa.OptionalContent;

namespace DradeZa.JavaScript
{
    public class JSOCG : JSObject
    {
        /// <summary>
        /// Owning document, used for the edit-permission check, transactions and refresh
        /// notifications.
        /// </summary>
        private readonly Document m_oDoc;
        /// <summary>
        /// Group whose intent, name, lock and visibility the script members read and write.
        /// </summary>
        private OCGroup m_oOCGroup;

        public JSOCG(Document pDoc, OCGroup pGroup)
        {
            m_oDoc = pDoc;
            m_oOCGroup = pGroup;
        }

        protected override string ClassName => "OCG";

        public override void Close()
        {
            base.Close();
        }

        /// <summary>
        /// Builds constants.intents.design = "Design", constants.intents.view = "View",
        /// constants.states.on = true and constants.states.off = false on the script object. val1
        /// is reused for each value in turn, and each new object is first stored under its parent
        /// before its own members are set.
        /// </summary>
        internal void Initialize(IntPtr cx)
        {
            var val1 = IntPtr.Zero;
            var jsobject1 = JavaScriptEngine.JS_NewObject(cx, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            val1 = JavaScriptEngine.OBJECT_TO_JSVAL(jsobject1);
            JavaScriptEngine.JS_SetUCProperty(cx, m_oPointer, "constants", val1);
            var jsobject2 = JavaScriptEngine.JS_NewObject(cx, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            val1 = JavaScriptEngine.OBJECT_TO_JSVAL(jsobject2);
            JavaScriptEngine.JS_SetUCProperty(cx, jsobject1, "intents", val1);
            val1 = JavaScriptEngine.STRING_TO_JSVAL(JavaScriptEngine.JS_NewUCStringCopyZ(cx, "Design"));
            JavaScriptEngine.JS_SetUCProperty(cx, jsobject2, "design", val1);
            val1 = JavaScriptEngine.STRING_TO_JSVAL(JavaScriptEngine.JS_NewUCStringCopyZ(cx, "View"));
            JavaScriptEngine.JS_SetUCProperty(cx, jsobject2, "view", val1);
            var jsobject3 = JavaScriptEngine.JS_NewObject(cx, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            val1 = JavaScriptEngine.OBJECT_TO_JSVAL(jsobject3);
            JavaScriptEngine.JS_SetUCProperty(cx, jsobject1, "states", val1);
            val1 = JavaScriptEngine.BOOLEAN_TO_JSVAL(true);
            JavaScriptEngine.JS_SetUCProperty(cx, jsobject3, "on", val1);
            val1 = JavaScriptEngine.BOOLEAN_TO_JSVAL(false);
            JavaScriptEngine.JS_SetUCProperty(cx, jsobject3, "off", val1);
        }

        /// <summary>
        /// The number after each name is the argument count registered for that method, and the
        /// finalizer runs only after both registrations.
        /// </summary>
        protected override bool BuildMethods()
        {
            BuildMethod(GetIntent, "getIntent", 0);
            BuildMethod(SetIntent, "setIntent", 1);
            BuildMethodsFinalizer();
            return true;
        }

        /// <summary>
        /// The result array is set as the return value first and then filled, so a group with no
        /// intent flags returns an empty array.
        /// </summary>
        public bool GetIntent(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            var val1 = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
            JavaScriptEngine.SetObjectRVal(cx, val1, ref rval);
            // Advances only when a flag matches, so Design alone gives ["Design"], View alone
            // gives ["View"], and both give ["Design","View"].
            var num = 0;
            if ((m_oOCGroup.Intent & OCIntentEnum.Design) == OCIntentEnum.Design)
            {
                IntPtr val2 = JavaScriptEngine.STRING_TO_JSVAL(JavaScriptEngine.JS_NewUCStringCopyZ(cx, "Design"));
                JavaScriptEngine.JS_SetElement(cx, val1, num++, ref val2);
            }

            if ((m_oOCGroup.Intent & OCIntentEnum.View) == OCIntentEnum.View)
            {
                IntPtr val2 = JavaScriptEngine.STRING_TO_JSVAL(JavaScriptEngine.JS_NewUCStringCopyZ(cx, "View"));
                JavaScriptEngine.JS_SetElement(cx, val1, num++, ref val2);
            }

            return true;
        }

        public bool SetIntent(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            // The checks run in a fixed order: permission first, then the argument count, which
            // must be exactly one.
            if (!m_oDoc.DocSecurityFlags.CanEdit)
                return ThrowError(cx, JSErrorEnum.NotAllowedError);
            if (argc < 1U)
                return ThrowError(cx, JSErrorEnum.MissingArgError);
            if (argc > 1U)
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);
            var val1 = argv[0];
            // A non-object argument returns false without raising a script error, unlike the other
            // rejected inputs.
            if (!JavaScriptEngine.JSVAL_IS_OBJECT(val1))
                return false;
            var jsobject = JavaScriptEngine.JSVAL_TO_OBJECT(val1);
            if (JavaScriptEngine.JS_IsArrayObject(cx, jsobject))
            {
                // Starts from None and ORs in each recognised entry, so an empty array clears
                // every intent.
                var num1 = OCIntentEnum.None;
                uint length = 0;
                if (JavaScriptEngine.JS_GetArrayLength(cx, jsobject, ref length) && length >= 0L)
                    for (var index = 0; index < length; ++index)
                    {
                        var val2 = IntPtr.Zero;
                        // Elements that cannot be read are skipped, while an element that cannot
                        // be converted to a string aborts with TypeError before the group is
                        // touched.
                        if (JavaScriptEngine.JS_GetElement(cx, jsobject, index, ref val2))
                        {
                            var zero = JavaScriptEngine.JS_ValueToString(cx, val2);
                            if (zero == IntPtr.Zero)
                                return ThrowError(cx, JSErrorEnum.TypeError);
                            var jsStringBytes = JavaScriptEngine.JS_GetStringBytes(cx, zero);
                            if (jsStringBytes != null)
                            {
                                // Matching is exact and case-sensitive, and other strings are
                                // ignored, so ["View","Other"] sets View only.
                                switch (jsStringBytes)
                                {
                                    case "Design":
                                        num1 |= OCIntentEnum.Design;
                                        break;
                                    case "View":
                                        num1 |= OCIntentEnum.View;
                                        break;
                                }
                            }
                        }
                    }

                // The group is opened with Edit, assigned, then rebuilt, all within one
                // transaction, before the document is marked for rebuild.
                m_oDoc.TransactionStart("*");
                m_oOCGroup.Edit();
                m_oOCGroup.Intent = num1;
                m_oOCGroup.Rebuild();
                m_oDoc.TransactionEnd();
                m_oDoc.TransactionSetRebuildDoc();
                return true;
            }

            // Reached for objects that are not arrays.
            return ThrowError(cx, JSErrorEnum.TypeError);
        }

        /// <summary>
        /// Each property pairs a getter and a setter under its script name.
        /// </summary>
        protected override bool BuildProperties()
        {
            BuildProperty(GetInitState, SetInitState, "initState", 1);
            BuildProperty(GetLocked, SetLocked, "locked", 1);
            BuildProperty(GetName, SetName, "name", 1);
            BuildProperty(GetState, SetState, "state", 1);
            BuildPropertiesFinalizer();
            return true;
        }

        /// <summary>
        /// Returns true for any default state in the active configuration other than OFF.
        /// </summary>
        public bool GetInitState(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            JavaScriptEngine.SetBoolRVal(cx,
                m_oOCGroup.OCProperties.ActiveConfiguration.GetDefaultState(m_oOCGroup) != OCStateEnum.OFF, ref vp);
            return true;
        }

        public bool SetInitState(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            if (!m_oDoc.DocSecurityFlags.CanEdit)
                return ThrowError(cx, JSErrorEnum.NotAllowedError);
            // The assigned value is read directly as a boolean and is not converted first.
            var rtnValue = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
            m_oDoc.TransactionStart("*");
            // Changes the group's default state in the active configuration rather than on the
            // group itself, so the whole optional-content properties object is rebuilt instead of
            // the group.
            m_oOCGroup.OCProperties.ActiveConfiguration.SetDefaultState(m_oOCGroup,
                rtnValue ? OCStateEnum.ON : OCStateEnum.OFF);
            m_oOCGroup.OCProperties.Rebuild();
            m_oDoc.TransactionEnd();
            m_oDoc.TransactionSetRebuildDoc();
            return true;
        }

        public bool GetLocked(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            JavaScriptEngine.SetBoolRVal(cx, m_oOCGroup.Locked, ref vp);
            return true;
        }

        public bool SetLocked(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            if (!m_oDoc.DocSecurityFlags.CanEdit)
                return ThrowError(cx, JSErrorEnum.NotAllowedError);
            var rtnValue = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
            m_oDoc.TransactionStart("*");
            // The lock is recorded in the active configuration and also applied to the group's own
            // state. After the rebuild, RefreshDocument is set so the change becomes visible.
            m_oOCGroup.OCProperties.ActiveConfiguration.SetLocked(m_oOCGroup, rtnValue);
            m_oOCGroup.SetLockedState(rtnValue);
            m_oOCGroup.OCProperties.Rebuild();
            m_oDoc.TransactionEnd();
            m_oDoc.TransactionSetRebuildDoc();
            m_oDoc.JavaScriptContext.RefreshDocument = true;
            return true;
        }

        public bool GetName(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            JavaScriptEngine.SetStringRVal(cx, m_oOCGroup.Name, ref vp);
            return true;
        }

        public bool SetName(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            if (!m_oDoc.DocSecurityFlags.CanEdit)
                return ThrowError(cx, JSErrorEnum.NotAllowedError);
            // Any value is converted to a string, so assigning a number stores its string form. A
            // failed conversion throws TypeError before the transaction starts.
            var zero = JavaScriptEngine.JS_ValueToString(cx, vp);
            if (zero == IntPtr.Zero)
                return ThrowError(cx, JSErrorEnum.TypeError);
            var jsStringBytes = JavaScriptEngine.JS_GetStringBytes(cx, zero);
            m_oDoc.TransactionStart("*");
            m_oOCGroup.Edit();
            m_oOCGroup.Name = jsStringBytes;
            m_oOCGroup.Rebuild();
            m_oDoc.TransactionEnd();
            m_oDoc.TransactionSetRebuildDoc();
            m_oDoc.JavaScriptContext.RefreshDocument = true;
            return true;
        }

        public bool GetState(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            JavaScriptEngine.SetBoolRVal(cx, m_oOCGroup.On, ref vp);
            return true;
        }

        /// <summary>
        /// Changes only the current visibility. It has no edit-permission check and no transaction,
        /// and it notifies the document collection with a full refresh so that views redraw.
        /// </summary>
        public bool SetState(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            var rtnValue = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
            m_oOCGroup.SetOnState(rtnValue);
            m_oDoc.Documents.DoOptionalContentChanged(m_oDoc, OCChangedModeEnum.FullRefresh);
            return true;
        }
    }
}
