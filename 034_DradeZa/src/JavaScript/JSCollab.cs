/*
 * Exposes a "Collab" scripting object tied to one Document, with a read/write "user" property and
 * the methods addStateModel and removeStateModel. Each method gets its arguments from
 * ProcessOptionalParameters as a dictionary keyed by the names in its ParamOrder array. It
 * converts those values to .NET strings or booleans and passes them to the document's StateModels
 * collection. addStateModel walks the enumerated ids of the oStates object and keeps only entries
 * whose value is an object with a string cUIName, so the state list and the UI-name map always
 * hold the same keys.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Mirilix.JavaScript;

namespace DradeZa.JavaScript
{
    public class JSCollab : JSObject
    {
        /// <summary>
        /// Set once in the constructor. Its StateModels collection receives every add and remove
        /// made by script.
        /// </summary>
        private Document m_oDoc;
        /// <summary>
        /// Starts as the operating-system user name. After that it is changed only by SetUser and
        /// never written back to the environment.
        /// </summary>
        private string   m_sUser;

        internal JSCollab(Document pDoc)
        {
            m_oDoc   = pDoc;
            m_sUser = System.Environment.UserName;
        }

        internal Document Doc
        {
            get
            {
                    return (m_oDoc);
            }
        }

        #region Overrides

        protected override string ClassName
        {
            get
            {
                    return ("Collab"); 
            }
        }

        /// <summary>
        /// BuildPropertiesFinalizer is called after the last BuildProperty, so "user" is registered
        /// before the property set is closed.
        /// </summary>
        protected override bool BuildProperties()
        {
            BuildProperty(GetUser, SetUser, "user");
            BuildPropertiesFinalizer();
            return (true);
        }

        private bool GetUser(IntPtr cx, IntPtr obj,IntPtr id,ref IntPtr vp)
        {
            Mirilix.JavaScript.JavaScriptEngine.SetStringRVal(cx, m_sUser, ref vp);
            return (true);
        }

        /// <summary>
        /// A non-string value such as 5 raises TypeError and leaves m_sUser unchanged. A string
        /// such as "editor" replaces it for later reads of "user".
        /// </summary>
        private bool SetUser(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            if (!Mirilix.JavaScript.JavaScriptEngine.JSVAL_IS_STRING(vp))
                return(ThrowError(cx, JSErrorEnum.TypeError));
            
            IntPtr strPtr = JavaScriptEngine.JS_ValueToString(cx, vp);
            m_sUser = JavaScriptEngine.JS_GetStringBytes(cx, strPtr);

            return (true);
        }

        /// <summary>
        /// The numbers are the declared argument counts: three for addStateModel and one for
        /// removeStateModel.
        /// </summary>
        protected override bool BuildMethods()
        {
            BuildMethod(AddStateModel, "addStateModel", 3);
            BuildMethod(RemoveStateModel, "removeStateModel", 1);

            BuildMethodsFinalizer();
            return (true);
        }

        /// <summary>
        /// cName, cUIName and oStates are required, and if any is absent the script gets
        /// MissingArgError. Example: oStates {a:{cUIName:"A"}, b:{cUIName:"B"}, c:5} gives states
        /// ["a","b"] and uiStates {a:"A", b:"B"}. Entry c is skipped because its value is not an
        /// object.
        /// </summary>
        private bool AddStateModel(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            // The index of each name here is the index read below: 0 is cName, 2 is oStates and 6
            // is IsSavedInProfile. Reordering the array changes which argument each read picks up.
            string[] ParamOrder = { "cName", "cUIName", "oStates", "cDefault", "bHidden", "bHistory", "IsSavedInProfile" };
            Dictionary <string,IntPtr> oParams = ProcessOptionalParameters(cx, argc, argv, ParamOrder);
            IntPtr p;
            string cName = null;
            string cUIName = null;
            List <string> states = new List<string>();
            Dictionary <string, string> uiStates = new Dictionary<string, string>();
            string cDefault = null;

            bool IsSavedInProfile = false;

            if (oParams.TryGetValue(ParamOrder[0], out p))
            {
                cName = JavaScriptEngine.JS_GetStringBytes(cx, JavaScriptEngine.JS_ValueToString(cx, p));
            }
            else
                return (ThrowError(cx, JSObject.JSErrorEnum.MissingArgError));

            if (oParams.TryGetValue(ParamOrder[1], out p))
            {
                cUIName = JavaScriptEngine.JS_GetStringBytes(cx, JavaScriptEngine.JS_ValueToString(cx, p));
            }
            else
                return (ThrowError(cx, JSObject.JSErrorEnum.MissingArgError));

            if (oParams.TryGetValue(ParamOrder[2], out p))
            {
                if (!JavaScriptEngine.JSVAL_IS_OBJECT(p))
                    return (false);
                IntPtr obj2 = JavaScriptEngine.JSVAL_TO_OBJECT(p);
                IntPtr idArray = JavaScriptEngine.JS_Enumerate(cx, obj2);

                // The id array begins with an Int32 count, and the ids follow in pointer-sized
                // slots starting one slot in. On a 64-bit process, id 0 is read at byte 8 and id 1
                // at byte 16.
                int enumLength = Marshal.ReadInt32(idArray);

                for (int i = 0; i < enumLength; i++)
                {
                    IntPtr idPtr = Marshal.ReadIntPtr(idArray, IntPtr.Size * (i + 1));
                    // This buffer receives the id's value; it is allocated on every pass of the
                    // loop and freed at its end.
                    IntPtr vp = Marshal.AllocHGlobal(IntPtr.Size);

                    if (JavaScriptEngine.JS_IdToValue(cx, idPtr, vp))
                    {
                        // If the id is neither a string nor an int, prop stays empty and the
                        // lookup below uses an empty property name.
                        string prop = string.Empty;
                        if (JavaScriptEngine.JSVAL_IS_STRING(vp))
                        {
                            IntPtr strPtr = JavaScriptEngine.JSVAL_TO_STRING(vp);
                            prop = JavaScriptEngine.JS_GetStringBytes(cx, strPtr);
                        }
                        else if (JavaScriptEngine.JSVAL_IS_INT(vp))
                        {
                            prop = JavaScriptEngine.JSVAL_TO_INT(vp).ToString();
                        }

                        // p is reused as the output slot for the lookup, so it is cleared first
                        // rather than keeping the oStates value.
                        p = IntPtr.Zero;
                        JavaScriptEngine.JS_LookupUCProperty(cx, obj2, prop, ref p);

                        if (!JavaScriptEngine.JSVAL_IS_VOID(p))
                        {
                            if (JavaScriptEngine.JSVAL_IS_OBJECT(p))
                            {
                                IntPtr tmp = JavaScriptEngine.JSVAL_TO_OBJECT(p);
                                // p is overwritten with the entry's cUIName value. Only entries
                                // where that value is a string are added, to both collections at
                                // once.
                                JavaScriptEngine.JS_LookupUCProperty(cx, tmp, "cUIName", ref p);
                                if (!JavaScriptEngine.JSVAL_IS_VOID(p))
                                {
                                    if (JavaScriptEngine.JSVAL_IS_STRING(p))
                                    {
                                        IntPtr strPtr2 = JavaScriptEngine.JS_ValueToString(cx, p);
                                        string ui = JavaScriptEngine.JS_GetStringBytes(cx, strPtr2);

                                        states.Add(prop);
                                        uiStates[prop] = ui;
                                    }
                                }
                            }
                        }
                    }
                    Marshal.FreeHGlobal(vp);
                }
                // The enumerated id array is released once, after every id has been read.
                JavaScriptEngine.JS_DestroyIdArray(cx, idArray);
            }
            else
                return (ThrowError(cx, JSObject.JSErrorEnum.MissingArgError));

            // When cDefault is not supplied it stays null and is passed to StateModels.Add as
            // null.
            cDefault = null;
            if (oParams.TryGetValue(ParamOrder[3], out p))
            {
                cDefault = JavaScriptEngine.JS_GetStringBytes(cx, JavaScriptEngine.JS_ValueToString(cx, p));
            }

            if (oParams.TryGetValue(ParamOrder[4], out p))
            {
                bool bHidden = JavaScriptEngine.JSVAL_TO_BOOLEAN(p);
            }

            if (oParams.TryGetValue(ParamOrder[5], out p))
            {
                bool bHistory = JavaScriptEngine.JSVAL_TO_BOOLEAN(p);
            }

            if (oParams.TryGetValue(ParamOrder[6], out p))
            {
                IsSavedInProfile = JavaScriptEngine.JSVAL_TO_BOOLEAN(p);
            }



            // rval is never set, and the method returns true once the model has been handed to the
            // document.
            m_oDoc.StateModels.Add(cName, cUIName, states.ToArray(), uiStates, cDefault, IsSavedInProfile);

            return (true);
        }

        /// <summary>
        /// The only argument is cName; if it is absent the method raises MissingArgError and
        /// nothing is removed. The name is converted with JS_ValueToString, so a number is passed
        /// on as its string form.
        /// </summary>
        private bool RemoveStateModel(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            string[] ParamOrder = { "cName" };
            Dictionary<string, IntPtr> oParams = ProcessOptionalParameters(cx, argc, argv, ParamOrder);
            IntPtr p;
            string cName = null;
            if (oParams.TryGetValue(ParamOrder[0], out p))
            {
                cName = JavaScriptEngine.JS_GetStringBytes(cx, JavaScriptEngine.JS_ValueToString(cx, p));
            }
            else
                return (ThrowError(cx, JSObject.JSErrorEnum.MissingArgError));

            m_oDoc.StateModels.Remove(cName);
            return (true);
        }
        #endregion
    }
}
