/*
 * Carries a signature field lock, an action plus a list of field names, and exposes both to
 * scripts as the writable properties "action" and "fields". Reads turn the stored enum and list
 * into a JS string and a JS array. Writes go through the static TryParseAction and TryParseFields,
 * and the stored value changes only when parsing succeeds. A failed write raises a TypeError in
 * the script context instead.
 */
using System;
using System.Collections.Generic;
using DradeZa.Forms;

namespace Mirilix.JavaScript
{
    public class JSLock : JSObject
    {
        /**************************
         * Corresponds to LockInfo.cs values
         * 
         * Action: JSString, One of:
            "All"
                All of the document’s field names are to be locked.
            "Include"
                All of the field names specified in Fields are to be locked.
            "Exclude"
                All of the document’s fields names except those specified in Fields are to be locked.
         * 
         **************************/
        public const string KEY_ACTION = "action";

        /**************************
         * Corresponds to LockInfo.cs values
         * 
         * Fields: JSArray
            An array of strings giving the exact names of fields to be locked.
            The array shall not be empty.
         * 
         **************************/
        public const string KEY_FIELDS = "fields";

        #region "Class Variables"
        /// <summary>
        /// Never None, because the constructor rejects it and SetAction stores only what
        /// TryParseAction accepted: All, Include or Exclude.
        /// </summary>
        private AcroFormFieldSignature.LockActionEnum m_Action;
        /// <summary>
        /// May be null, either from the constructor or after a script assigns null to "fields"; the
        /// reference passed in is stored as is.
        /// </summary>
        private List<string> m_Fields;
        #endregion

        /// <summary>
        /// Throws a plain Exception for None, so no lock without an action reaches scripts; any
        /// field list, including null or empty, is accepted.
        /// </summary>
        internal JSLock(AcroFormFieldSignature.LockActionEnum pLockAction, List<string> pLockFields)
        {
            if (pLockAction == AcroFormFieldSignature.LockActionEnum.None)
            {
                throw new Exception("None not supported for lock in JavaScript");
            }
            m_Action = pLockAction;
            m_Fields = pLockFields;
        }
        public AcroFormFieldSignature.LockActionEnum LockAction
        {
            get
            {
                return m_Action;
            }
        }

        /// <summary>
        /// Returns the stored list itself, so changes made through it show up in the "fields"
        /// property.
        /// </summary>
        public List<string> LockFields
        {
            get
            {
                return m_Fields;
            }
        }

        protected override string ClassName
        {
            get
            {
                return "Lock";
            }
        }

        protected override bool BuildProperties()
        {
            // Unlike the read-only properties of the icon and identity objects, both lock
            // properties can be assigned by scripts.
            BuildProperty(GetAction, SetAction, KEY_ACTION, JavaScriptEngine.JSPROP_ENUMERATE);
            BuildProperty(GetFields, SetFields, KEY_FIELDS, JavaScriptEngine.JSPROP_ENUMERATE);
            BuildPropertiesFinalizer();
            return true;
        }

        public bool GetAction(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            string strAction;
            // Produces exactly the strings TryParseAction accepts, so a script can write back a
            // value it read; the default branch reports "All".
            switch (m_Action)
            {
                case AcroFormFieldSignature.LockActionEnum.All:
                    strAction = "All";
                    break;
                case AcroFormFieldSignature.LockActionEnum.Include:
                    strAction = "Include";
                    break;
                case AcroFormFieldSignature.LockActionEnum.Exclude:
                    strAction = "Exclude";
                    break;
                default:
                    strAction = "All";
                    break;
            }
            IntPtr propVal = JavaScriptEngine.JS_NewUCStringCopyZ(cx, strAction);
            vp = JavaScriptEngine.STRING_TO_JSVAL(propVal);
            return true;
        }

        public bool SetAction(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            AcroFormFieldSignature.LockActionEnum tmp;
            // On a bad value m_Action keeps its old value.
            if (TryParseAction(cx, vp, out tmp))
            {
                m_Action = tmp;
                return true;
            }
            else
            {
                return ThrowError(cx, JSErrorEnum.TypeError);
            }
        }

        /// <summary>
        /// Accepts only a JS string that matches "All", "Include" or "Exclude" exactly, case
        /// included; for example "include" or the number 1 returns false. pAction is None whenever
        /// false is returned.
        /// </summary>
        public static bool TryParseAction(IntPtr cx, IntPtr pVal, out AcroFormFieldSignature.LockActionEnum pAction)
        {
            pAction = AcroFormFieldSignature.LockActionEnum.None;
            if (!JavaScriptEngine.JSVAL_IS_STRING(pVal))
            {
                return false;
            }
            else
            {
                IntPtr pStrVal = JavaScriptEngine.JS_ValueToString(cx, pVal);
                string strAction = JavaScriptEngine.JS_GetStringBytes(pStrVal);
                switch (strAction)
                {
                    case "All":
                        pAction = AcroFormFieldSignature.LockActionEnum.All;
                        break;
                    case "Include":
                        pAction = AcroFormFieldSignature.LockActionEnum.Include;
                        break;
                    case "Exclude":
                        pAction = AcroFormFieldSignature.LockActionEnum.Exclude;
                        break;
                    default:
                        return false;
                }
            }
            return true;
        }

        public bool GetFields(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // A null list and an empty list both read as JS null, not as an empty array, so a
            // script cannot tell them apart.
            if ((m_Fields == null) || (m_Fields.Count == 0))
            {
                vp = JavaScriptEngine.JSVAL_NULL;
                return true;
            }
            IntPtr arrayObj = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
            vp = JavaScriptEngine.OBJECT_TO_JSVAL(arrayObj);
            // Each name is stored at its own index, so a list of "A" and "B" reads as ["A", "B"].
            for (int i = 0; i < m_Fields.Count; i++)
            {
                string fieldName = m_Fields[i];
                IntPtr valRef = JavaScriptEngine.JS_NewUCStringCopyZ(cx, fieldName);
                IntPtr tmp = JavaScriptEngine.STRING_TO_JSVAL(valRef);
                JavaScriptEngine.JS_SetElement(cx, arrayObj, i, ref tmp);
            }
            return true;
        }

        public bool SetFields(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            List<string> tmp;
            // A failed parse leaves m_Fields unchanged, while a successful parse of JS null stores
            // null.
            if (TryParseFields(cx, vp, out tmp))
            {
                m_Fields = tmp;
                return true;
            }
            else
            {
                return ThrowError(cx, JSErrorEnum.TypeError);
            }
        }

        /// <summary>
        /// Returns true with a null list for JS null and true with a new list for an array. An
        /// empty array gives an empty list, which GetFields then reports as null. Any other value
        /// returns false.
        /// </summary>
        public static bool TryParseFields(IntPtr cx, IntPtr pVal, out List<string> pFields)
        {
            pFields = null;
            // treat NULL as an acceptable value and leave the list unset
            if (JavaScriptEngine.JSVAL_IS_NULL(pVal))
            {
                return true;
            }

            if (!JavaScriptEngine.JSVAL_IS_OBJECT(pVal))
            {
                return false;
            }

            IntPtr arrayObj = JavaScriptEngine.JSVAL_TO_OBJECT(pVal);
            // Make sure this is an array object
            if (JavaScriptEngine.JS_IsArrayObject(cx, arrayObj))
            {
                uint ulArrayLength = 0;
                // Get the array length
                if (JavaScriptEngine.JS_GetArrayLength(cx, arrayObj, ref ulArrayLength))
                {
                    pFields = new List<string>();
                    // loop through the array and pull out each element making sure they are all strings.
                    for (int i = 0; (long)i < ulArrayLength; i++)
                    {
                        IntPtr vp = IntPtr.Zero;
                        // get the array entry
                        if (JavaScriptEngine.JS_GetElement(cx, arrayObj, i, ref vp))
                        {

                            if (!JavaScriptEngine.JSVAL_IS_STRING(vp))
                            {
                                // A non-string element ends the loop; the method returns what
                                // ThrowError returns, and pFields keeps the names read before that
                                // element.
                                return ThrowError(cx, JSErrorEnum.TypeError);
                            }
                            IntPtr pStrVal = JavaScriptEngine.JS_ValueToString(cx, vp);
                            string strField = JavaScriptEngine.JS_GetStringBytes(pStrVal);
                            pFields.Add(strField);
                        }
                    }
                    // return true since we created a new array
                    return true;
                }
            }
            // Reached for objects that are not arrays and when the array length cannot be read;
            // pFields is still null here.
            return false;
        }
    }
}
