/*
 * Holds a signature lock action and its field names, and converts between the enum and list used
 * by the host and the {action, fields} script object. It can be built from host values, where None
 * is rejected, or from a script object, whose values go through the same validating setters that
 * scripts use. ToScriptObject goes the other way, and the static helpers parse or print the action
 * names.
 */
using System;
using Mirilix.JavaScript;
using System.Collections.Generic;
using DradeZa.Forms;
using Microsoft.ClearScript;

namespace DradeZa.JavaScript
{
    /// <summary>
    /// Represents a lock action object.  A lock action is typically taken after
    /// a successful signature applicaiton.  If a lock has been taken on a document
    /// any modifications to the document will invalidate the signature
    /// The lock action determines which fields are locked:
    /// action = "All" - lock the entire document
    /// action = "Include" - lock the fields specified in fields array
    /// action = "Exclude" - Lock all fields except the ones in the fields array
    /// </summary>
    public class JSLock
    {
        /// <summary>
        /// These keys are shared by the script-object constructor and ToScriptObject, so both read
        /// and write the same property names.
        /// </summary>
        public const string KEY_ACTION = "action";
        public const string KEY_FIELDS = "fields";

        private AcroFormFieldSignature.LockActionEnum m_eLockAction;
        private List<string> m_oLockFields;

        private readonly JSDoc _doc;

        internal JSLock(JSDoc doc, AcroFormFieldSignature.LockActionEnum pLockAction, List<string> pLockFields)
        {
            if (pLockAction == AcroFormFieldSignature.LockActionEnum.None)
            {
                // None has no script-side name, and LockActionToString would print it as All.
                throw new Exception("None not supported for lock in JavaScript");
            }
            _doc = doc;
            m_eLockAction = pLockAction;
            m_oLockFields = pLockFields;
        }

        internal JSLock(JSDoc doc, ScriptObject so)
        {
            _doc = doc;
            // Both values go through the setters, so a missing or non-string action becomes null
            // and throws invalidArgument, while a missing fields value leaves the list null.
            action = so.GetProperty(KEY_ACTION) as string;
            fields = so.GetProperty(KEY_FIELDS) as ScriptObject;
        }

        public ScriptObject ToScriptObject()
        {
            // An empty or missing field list is written as null, because the fields getter returns
            // null in that case.
            ScriptObject so = _doc.CreateEmptyObject();
            so[KEY_ACTION] = action;
            so[KEY_FIELDS] = fields;
            return so;
        }

        [NoScriptAccess]
        public AcroFormFieldSignature.LockActionEnum LockAction
        {
            get
            {
                return m_eLockAction;
            }
        }

        [NoScriptAccess]
        public List<string> LockFields
        {
            get
            {
                return m_oLockFields;
            }
        }


        /// <summary>
        /// Returns or sets the lock action.
        /// </summary>
        public string action
        {
            get
            {
                return LockActionToString(m_eLockAction);
            }
            set
            {
                // Matching is exact and case-sensitive; for example, "all" throws invalidArgument
                // and leaves the current action unchanged.
                switch (value)
                {
                    case "All":
                        m_eLockAction = AcroFormFieldSignature.LockActionEnum.All;
                        break;
                    case "Include":
                        m_eLockAction = AcroFormFieldSignature.LockActionEnum.Include;
                        break;
                    case "Exclude":
                        m_eLockAction = AcroFormFieldSignature.LockActionEnum.Exclude;
                        break;
                    default:
                        throw new JSError(JSErrorEnum.invalidArgument);
                }
            }
        }

        public static string LockActionToString(AcroFormFieldSignature.LockActionEnum source)
        {
            switch (source)
            {
                // Any value other than Include or Exclude, None included, prints as All.
                case AcroFormFieldSignature.LockActionEnum.All:
                default:
                    return "All";
                case AcroFormFieldSignature.LockActionEnum.Include:
                    return "Include";
                case AcroFormFieldSignature.LockActionEnum.Exclude:
                    return "Exclude";
            }
        }

        /// <summary>
        /// This is the same mapping as the action setter, but it returns the value instead of
        /// storing it.
        /// </summary>
        public static AcroFormFieldSignature.LockActionEnum parseActionEnum(string action)
        {
            switch (action)
            {
                case "All":
                    return AcroFormFieldSignature.LockActionEnum.All;
                case "Include":
                    return AcroFormFieldSignature.LockActionEnum.Include;
                case "Exclude":
                    return AcroFormFieldSignature.LockActionEnum.Exclude;
                default:
                    throw new JSError(JSErrorEnum.invalidArgument);
            }
        }

        /// <summary>
        /// Returns or sets the lock field names
        /// </summary>
        public ScriptObject fields
        {
            get
            {
                // Null and empty both come back as null, so scripts cannot tell an empty list from
                // no list.
                if (m_oLockFields == null || m_oLockFields.Count == 0)
                {
                    return null;
                }

                return _doc.CreateArrayWrapper(m_oLockFields);
            }
            set
            {
                List<string> fields;
                // The list is replaced only when parsing succeeds; otherwise the previous fields
                // remain and invalidArgument is thrown.
                if (TryParseFields(value, out fields))
                {
                    m_oLockFields = fields;
                }
                else throw new JSError(JSErrorEnum.invalidArgument);
            }
        }

        public static bool TryParseFields(ScriptObject pVal, out List<string> pFields)
        {
            pFields = null;

            //undefined is the same as empty
            if (pVal == null)
            {
                // A null script value counts as success with a null list, so setting fields to
                // undefined clears them.
                return true;
            }

            bool isArray;
            // Array.isArray runs in the value's own engine, so only real script arrays pass and
            // plain objects with a length fail.
            var res = ((ScriptObject)pVal.Engine.Evaluate("(function (f) { return Array.isArray(f); })")).InvokeAsFunction(pVal);
            if (res is bool)
            {
                isArray = (bool)res;
                if (isArray)
                {
                    res = pVal["length"];
                    // The length must arrive as a .NET int; any other type makes the parse fail.
                    if (res is int)
                    {
                        int iLength = (int)res;
                        if (iLength >= 0)
                        {
                            pFields = new List<string>();
                            for (int i = 0; i < iLength; i++)
                            {
                                object value = pVal[i];
                                // Null elements are skipped, so ["a", null, "b"] yields two names,
                                // while a non-null element that is not a string throws
                                // invalidArgument at once.
                                if (value != null)
                                {
                                    string temp = value as string;
                                    if (temp == null)
                                    {
                                        throw new JSError(JSErrorEnum.invalidArgument);
                                    }
                                    pFields.Add(temp);
                                }
                            }
                            return true;
                        }
                    }
                }
            }

            // This is reached for non-arrays or an unusable length, and pFields is still null
            // here.
            return false;
        }
    }
}
