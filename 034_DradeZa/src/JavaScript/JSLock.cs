/*
 * Holds a signature lock action and a list of field names, and gives scripts both as the
 * read-write properties action and fields. The action is stored as
 * AcroFormFieldSignature.LockActionEnum, and scripts see it as one of the strings All, Include or
 * Exclude. Fields are shown as an array of strings, or as null when there are none. Both setters
 * validate through the public static TryParseAction and TryParseFields, which parse script values
 * without needing an instance. An invalid value raises TypeError and leaves the stored value as it
 * was.
 */
using System;
using System.Collections.Generic;
using DradeZa.Forms;
using DradeZa.Showroom;

namespace DradeZa.JavaScript
{
    public class JSLock : JSObject
    {
        #region Public Constants

        public const string KEY_ACTION = "action";
        public const string KEY_FIELDS = "fields";

        #endregion Public Constants

        #region Constructors

        /// <summary>
        /// None is rejected with an exception, and the setter cannot store it either. The field
        /// list is stored by reference, so later changes to it show through LockFields.
        /// </summary>
        internal JSLock(AcroFormFieldSignature.LockActionEnum pLockAction, List<string> pLockFields)
        {
            if (pLockAction == AcroFormFieldSignature.LockActionEnum.None)
            {
                throw new Exception("None not supported for lock in JavaScript");
            }

            m_eLockAction = pLockAction;
            m_oLockFields = pLockFields;
        }

        #endregion Constructors

        #region Properties

        public AcroFormFieldSignature.LockActionEnum LockAction
        {
            get { return m_eLockAction; }
        }

        public List<string> LockFields
        {
            get { return m_oLockFields; }
        }

        #endregion Properties

        #region Private Members

        private AcroFormFieldSignature.LockActionEnum m_eLockAction;
        private List<string> m_oLockFields;

        #endregion Private Members

        #region JS Object Overrides

        protected override string ClassName
        {
            get { return "Lock"; }
        }

        protected override bool BuildProperties()
        {
            BuildProperty(GetAction, SetAction, KEY_ACTION, 1);
            BuildProperty(GetFields, SetFields, KEY_FIELDS, 1);
            BuildPropertiesFinalizer();
            return true;
        }

        public bool GetAction(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            string sAction;

            // The default branch maps any other enum value to "All".
            switch (m_eLockAction)
            {

                case AcroFormFieldSignature.LockActionEnum.All:
                    sAction = "All";
                    break;

                case AcroFormFieldSignature.LockActionEnum.Include:
                    sAction = "Include";
                    break;

                case AcroFormFieldSignature.LockActionEnum.Exclude:
                    sAction = "Exclude";
                    break;

                default:
                    sAction = "All";
                    break;
            }

            Mirilix.JavaScript.JavaScriptEngine.SetStringRVal(cx, sAction, ref vp);
            return true;
        }

        public bool SetAction(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            AcroFormFieldSignature.LockActionEnum eAction;

            if (TryParseAction(cx, vp, out eAction))
            {
                m_eLockAction = eAction;
                return true;
            }
            else
            {
                return ThrowError(cx, JSErrorEnum.TypeError);
            }
        }

        /// <summary>
        /// Only a string exactly equal to "All", "Include" or "Exclude" succeeds. Any other string
        /// or non-string returns false and leaves pAction as None.
        /// </summary>
        public static bool TryParseAction(IntPtr cx, IntPtr pVal, out AcroFormFieldSignature.LockActionEnum pAction)
        {
            pAction = AcroFormFieldSignature.LockActionEnum.None;

            if (Mirilix.JavaScript.JavaScriptEngine.JSVAL_IS_STRING(pVal))
            {
                IntPtr pJSStr = Mirilix.JavaScript.JavaScriptEngine.JS_ValueToString(cx, pVal);
                string sAction = Mirilix.JavaScript.JavaScriptEngine.JS_GetStringBytes(cx, pJSStr);

                switch (sAction)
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

                return true;
            }
            else
            {
                return false;
            }
        }

        public bool GetFields(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // An empty list and a null list both read as null in script.
            if (m_oLockFields == null || m_oLockFields.Count == 0)
            {
                Mirilix.JavaScript.JavaScriptEngine.SetNullRVal(cx, ref vp);
                return true;
            }

            // The empty array is placed in vp first and then filled, so vp already refers to the
            // same array the loop fills. For ["a","b"], the elements go in at indices 0 and 1.
            IntPtr array = Mirilix.JavaScript.JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
            Mirilix.JavaScript.JavaScriptEngine.SetObjectRVal(cx, array, ref vp);

            for (int i = 0; i < m_oLockFields.Count; i++)
            {
                string sField = m_oLockFields[i];

                IntPtr sFieldPointer = Mirilix.JavaScript.JavaScriptEngine.JS_NewUCStringCopyZ(cx, sField);
                IntPtr sFieldPointerVal = Mirilix.JavaScript.JavaScriptEngine.STRING_TO_JSVAL(sFieldPointer);
                Mirilix.JavaScript.JavaScriptEngine.JS_SetElement(cx, array, i, ref sFieldPointerVal);
            }

            return true;
        }

        public bool SetFields(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            List<string> lFields;

            if (TryParseFields(cx, vp, out lFields))
            {
                // A successful parse replaces the whole list. Assigning null clears it, and
                // GetFields then returns null.
                m_oLockFields = lFields;
                return true;
            }
            else
            {
                return ThrowError(cx, JSErrorEnum.TypeError);
            }
        }

        /// <summary>
        /// A null value succeeds with pFields null. Any other non-object value, and any object that
        /// is not an array, returns false.
        /// </summary>
        public static bool TryParseFields(IntPtr cx, IntPtr pVal, out List<string> pFields)
        {
            pFields = null;

            if (Mirilix.JavaScript.JavaScriptEngine.JSVAL_IS_NULL(pVal))
            {
                return true;
            }

            if (!Mirilix.JavaScript.JavaScriptEngine.JSVAL_IS_OBJECT(pVal))
            {
                return false;
            }

            IntPtr pObj = Mirilix.JavaScript.JavaScriptEngine.JSVAL_TO_OBJECT(pVal);

            if (Mirilix.JavaScript.JavaScriptEngine.JS_IsArrayObject(cx, pObj))
            {
                uint nLength = 0;

                if (Mirilix.JavaScript.JavaScriptEngine.JS_GetArrayLength(cx, pObj, ref nLength) && nLength >= 0)
                {
                    // An empty array gives an empty list, which GetFields later reads back as
                    // null.
                    pFields = new List<string>();

                    for (int i = 0; i < nLength; i++)
                    {
                        IntPtr pFieldVal = IntPtr.Zero;

                        // An element whose read fails is skipped, so the list can be shorter than
                        // the array. A non-string element goes through ThrowError, and its result
                        // is returned.
                        if (Mirilix.JavaScript.JavaScriptEngine.JS_GetElement(cx, pObj, i, ref pFieldVal))
                        {
                            if (!Mirilix.JavaScript.JavaScriptEngine.JSVAL_IS_STRING(pFieldVal))
                            {
                                return ThrowError(cx, JSObject.JSErrorEnum.TypeError);
                            }

                            IntPtr pJSStr = Mirilix.JavaScript.JavaScriptEngine.JS_ValueToString(cx, pFieldVal);
                            string sStr = Mirilix.JavaScript.JavaScriptEngine.JS_GetStringBytes(cx, pJSStr);

                            pFields.Add(sStr);
                        }
                    }

                    return true;
                }
            }

            return false;
        }

        #endregion JSObject Overrides
    }
}
