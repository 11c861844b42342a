using System;
using System.Collections.Generic;
using Mirilix.Registration;
using DradeZa.Acro;
using DradeZa.Forms;

namespace DradeZa.JavaScript
{
	/// <summary>
	/// Wraps a signature-field lock as a JavaScript "Lock" object with two writeable properties,
	/// action and fields, whose getters and setters convert between the stored enum or list and
	/// engine values.
	/// </summary>
	public class JSLock : JSObject
	{
		/// <summary>
		/// These constants are the property names that script code sees.
		/// </summary>
		public const string KEY_ACTION = "action";
		public const string KEY_FIELDS = "fields";

		protected override string ClassName { get { return "Lock"; } }

		private DradeZa.Forms.AcroFormFieldSignature.LockActionEnum mLockAction;
		public DradeZa.Forms.AcroFormFieldSignature.LockActionEnum LockAction { get { return mLockAction; } }

		private List<string> mLockFields;
		public List<string> LockFields { get { return mLockFields; } }

		#region Construction
		/// <summary>
		/// None is rejected here, and SetAction can't bring it back because TryParseAction only
		/// yields All, Include or Exclude. The list is stored by reference, so later changes the
		/// caller makes to it show through LockFields.
		/// </summary>
		internal JSLock(DradeZa.Forms.AcroFormFieldSignature.LockActionEnum pLockAction, List<string> pLockFields)
		{
			if (pLockAction == DradeZa.Forms.AcroFormFieldSignature.LockActionEnum.None)
			{
				// None is not a valid supported type in PDF
				// Use exclude with no fields instead to retain a blank lock
				throw new Exception("None not supported for lock in JavaScript");
			}
			mLockAction = pLockAction;
			mLockFields = pLockFields;
		}

		#region Build Properties
		protected override bool BuildProperties()
		{
			BuildProperty(GetAction, SetAction, KEY_ACTION, JSPropertyAttributes.Writeable);
			BuildProperty(GetFields, SetFields, KEY_FIELDS, JSPropertyAttributes.Writeable);
			BuildPropertiesFinalizer();
			return true;
		}

		public bool GetAction(System.IntPtr cx, System.IntPtr obj, int id, ref int vp)
		{
			// Starts as "All", so All and any unmatched enum value read back as "All"; for
			// example, Include yields "Include".
			string sAction = "All";
			switch (mLockAction)
			{
				case DradeZa.Forms.AcroFormFieldSignature.LockActionEnum.All:
					break;
				case DradeZa.Forms.AcroFormFieldSignature.LockActionEnum.Include:
					sAction = "Include";
					break;
				case DradeZa.Forms.AcroFormFieldSignature.LockActionEnum.Exclude:
					sAction = "Exclude";
					break;
			}
			// The managed string is copied into a new engine string and handed back to script
			// through vp.
			System.IntPtr jsStr = JavaScriptEngine.JS_NewStringCopyZ(cx, sAction);
			vp = JavaScriptEngine.STRING_TO_JSVAL(jsStr);
			return true;
		}

		/// <summary>
		/// A non-string or unrecognized name leaves mLockAction unchanged and reports a TypeError.
		/// </summary>
		public bool SetAction(System.IntPtr cx, System.IntPtr obj, int id, ref int vp)
		{
			DradeZa.Forms.AcroFormFieldSignature.LockActionEnum lockAction;
			if (TryParseAction(cx, vp, out lockAction))
			{
				mLockAction = lockAction;
				return true;
			}

			return ThrowError(cx, JSErrorEnum.TypeError);
		}

		/// <summary>
		/// Matching is exact and case-sensitive, so "include" or "None" return false with pAction
		/// left as None.
		/// </summary>
		public static bool TryParseAction(System.IntPtr cx, int pVal, out DradeZa.Forms.AcroFormFieldSignature.LockActionEnum pAction)
		{
			pAction = DradeZa.Forms.AcroFormFieldSignature.LockActionEnum.None;
			if (!JavaScriptEngine.JSVAL_IS_STRING(pVal))
				return false;
			System.IntPtr jsStr = JavaScriptEngine.JS_ValueToString(cx, pVal);
			string sAction = JavaScriptEngine.JS_GetStringBytes(jsStr);
			switch (sAction)
			{
				case "All":
					pAction = DradeZa.Forms.AcroFormFieldSignature.LockActionEnum.All;
					break;
				case "Include":
					pAction = DradeZa.Forms.AcroFormFieldSignature.LockActionEnum.Include;
					break;
				case "Exclude":
					pAction = DradeZa.Forms.AcroFormFieldSignature.LockActionEnum.Exclude;
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// A null or empty list reads back as null in script, not as an empty array; because
		/// SetFields stores null as a null list, both cases read back the same way.
		/// </summary>
		public bool GetFields(System.IntPtr cx, System.IntPtr obj, int id, ref int vp)
		{
			if (mLockFields == null || mLockFields.Count == 0)
			{
				// vp = JSVAL_NULL
				vp = 0;
			}
			else
			{
				// vp points at the array before it is filled. Each field string is copied into the
				// engine at the same index, so ["A","B"] becomes elements 0 and 1.
				System.IntPtr newArrayObject = JavaScriptEngine.JS_NewArrayObject(cx, 0, System.IntPtr.Zero);

				vp = JavaScriptEngine.OBJECT_TO_JSVAL(newArrayObject);
				
				System.IntPtr jsobj = System.IntPtr.Zero;
				int jsval = 0;
				for (int i = 0; i < mLockFields.Count; ++i)
				{
					string value = mLockFields[i];
					jsobj = JavaScriptEngine.JS_NewStringCopyZ(cx, value);
					jsval = JavaScriptEngine.STRING_TO_JSVAL(jsobj);
					JavaScriptEngine.JS_SetElement(cx, newArrayObject, i, ref jsval);
				}
			}
			return true;
		}

		/// <summary>
		/// Accepts null or an array of strings; on success the parsed list replaces mLockFields
		/// entirely.
		/// </summary>
		public bool SetFields(System.IntPtr cx, System.IntPtr obj, int id, ref int vp)
		{
			System.Collections.Generic.List<string> fields;
			if (TryParseFields(cx, vp, out fields))
			{
				mLockFields = fields;
				return true;
			}

			return ThrowError(cx, JSErrorEnum.TypeError);
		}

		public static bool TryParseFields(System.IntPtr cx, int pVal, out System.Collections.Generic.List<string> pFields)
		{
			pFields = null;
			// Null counts as success, with pFields left null to mean no fields.
			if (JavaScriptEngine.JSVAL_IS_NULL(pVal))
			{
				return true;
			}

			if (!JavaScriptEngine.JSVAL_IS_OBJECT(pVal))
				return false;
			System.IntPtr obj = JavaScriptEngine.JSVAL_TO_OBJECT(pVal);
   	        if (JavaScriptEngine.JS_IsArrayObject(cx, obj))
            {
                uint arrayLength = 0;
                if (JavaScriptEngine.JS_GetArrayLength(cx, obj, ref arrayLength) && arrayLength >= 0)
                {
                    pFields = new System.Collections.Generic.List<string>();
					// An element whose fetch fails is skipped, so the list can be shorter than the
					// array. A non-string element stops parsing and returns ThrowError's result
					// instead.
					for (int i = 0; i < arrayLength; ++i)
                    {
						int jsVal = 0;
						if (JavaScriptEngine.JS_GetElement(cx, obj, i, ref jsVal))
                        {
							if (!JavaScriptEngine.JSVAL_IS_STRING(jsVal))
							{
								return ThrowError(cx, JSErrorEnum.TypeError);
							}
							IntPtr jsStr = JavaScriptEngine.JS_ValueToString(cx, jsVal);
							string sField = JavaScriptEngine.JS_GetStringBytes(jsStr);
							pFields.Add(sField);
                        }
                        
                    }
                    return true;
                }
            }

			// Non-array objects, and arrays whose length can't be read, fail with pFields null.
			return false;
		}
		#endregion
		#endregion
	}
}
