/*
 * Builds a tree of dialog elements from a JavaScript description object, then moves values between
 * that tree and result dictionaries. Parse reads the shared properties (name, width, height and
 * align_children) and walks the "elements" array. For each entry, TryMakeElement picks a concrete
 * element class from its "type" string and runs that element's own Parse, which recurses further.
 * After parsing, ApplyDialogEnables, SetFromResults and PopulateResults walk the same tree depth
 * first, treating childless elements with a non-empty ID as leaves keyed by that ID.
 * TryExecuteFunction calls a function by name on the object passed as pMonObject, giving it the
 * dialog object as its single argument.
 */
using System;
using System.Collections.Generic;

using Mirilix.JavaScript;
using Mirilix.JavaScript.Interfaces;
using DradeZa.JavaScript;
using System.Windows.Forms;

namespace Mirilix.Framework.JavaScript.ExecDialog
{
    internal abstract class ADialogElement
    {
        #region Static
        /// <summary>
        /// When true, cluster elements draw single-line cell borders on their layout tables, which
        /// makes it easier to see how children are arranged.
        /// </summary>
        protected static bool SHOW_DEBUG_GUIDLINES = false;

        /// <summary>
        /// Enum.Parse matches member names exactly against the "alignment" and "align_children"
        /// strings, so renaming a member changes which script strings are accepted. Enum.Parse also
        /// accepts a numeric string such as "3", which maps to align_top here.
        /// </summary>
        public enum DialogAlignmentEnum : byte
        {
            align_left,
            align_center,
            align_right,
            align_top,
            align_fill,
            align_distribute,
            align_row,
            align_offscreen,
        }

        /// <summary>
        /// Reads the entry's "type" property, which must be a string, and maps it to a concrete
        /// element by exact, case-sensitive match; the three "ok" variants share
        /// DialogResultButtonElement with different button sets. A non-string or unrecognised type
        /// returns the result of JSObject.ThrowError with AllocationFailed. Otherwise the new
        /// element's Parse result is returned, with pParentAlignment passed on as the inherited
        /// alignment; pDiaElement stays set even when that Parse returns false.
        /// </summary>
        private static bool TryMakeElement(IntPtr cx, IntPtr pMonObject, JSDialog pDialog,
            IntPtr pObjPtr, DialogAlignmentEnum? pParentAlignment,
            out DialogControlElement pDiaElement)
        {
            pDiaElement = null;

            IntPtr objValue = IntPtr.Zero;
            JavaScriptEngine.JS_LookupUCProperty(cx, pObjPtr, "type", ref objValue);
            if (JavaScriptEngine.JSVAL_IS_STRING(objValue) == false)
                return JSObject.ThrowError(cx, JSObject.JSErrorEnum.AllocationFailed);

            IntPtr labelJSStr = JavaScriptEngine.JS_ValueToString(cx, objValue);
            string label = JavaScriptEngine.JS_GetStringBytes(cx, labelJSStr);

            switch (label)
            {
                case "button":
                    pDiaElement = new DialogButtonElement(cx, pMonObject, pDialog);
                    break;

                case "check_box":
                    pDiaElement = new DialogCheckBoxElement(cx, pMonObject, pDialog);
                    break;

                case "cluster":
                    pDiaElement = new DialogClusterElement(cx, pMonObject, pDialog);
                    break;

                case "edit_text":
                    pDiaElement = new DialogEditTextElement(cx, pMonObject, pDialog);
                    break;

                case "gap":
                    pDiaElement = new DialogGapElement(cx, pMonObject, pDialog);
                    break;

                case "hier_list_box":
                    pDiaElement = new DialogHierListBoxElement(cx, pMonObject, pDialog);
                    break;

                case "image":
                    pDiaElement = new DialogImageElement(cx, pMonObject, pDialog);
                    break;

                case "list_box":
                    pDiaElement = new DialogListBoxElement(cx, pMonObject, pDialog);
                    break;

                case "ok":
                    pDiaElement = new DialogResultButtonElement(
                        cx,
                        pMonObject,
                        pDialog,
                        DialogResultButtonElement.DialogResultButtonTypes.OK);
                    break;

                case "ok_cancel":
                    pDiaElement = new DialogResultButtonElement(
                        cx,
                        pMonObject,
                        pDialog,
                        DialogResultButtonElement.DialogResultButtonTypes.OK_Cancel);
                    break;

                case "ok_cancel_other":
                    pDiaElement = new DialogResultButtonElement(
                        cx,
                        pMonObject,
                        pDialog,
                        DialogResultButtonElement.DialogResultButtonTypes.OK_Cancel_Other);
                    break;

                case "popup":
                    pDiaElement = new DialogPopupElement(cx, pMonObject, pDialog);
                    break;

                case "radio":
                    pDiaElement = new DialogRadioElement(cx, pMonObject, pDialog);
                    break;

                case "static_text":
                    pDiaElement = new DialogStaticTextElement(cx, pMonObject, pDialog);
                    break;

                case "view":
                    pDiaElement = new DialogViewElement(cx, pMonObject, pDialog);
                    break;
            }

            // pDiaElement is still null here only when no case matched.
            if (pDiaElement != null)
                return pDiaElement.Parse(pObjPtr, pParentAlignment);

            return JSObject.ThrowError(cx, JSObject.JSErrorEnum.AllocationFailed);
        }

        #endregion

        #region Members

        /// <summary>
        /// Caption text from the "name" property; null when that property is absent, null or
        /// undefined.
        /// </summary>
        protected string m_sName;
        /// <summary>
        /// Parsed child elements in array order; created empty in the constructor and filled only
        /// by Parse.
        /// </summary>
        protected List<DialogControlElement> m_oChildren;
        /// <summary>
        /// JavaScript context used for every engine call this element makes.
        /// </summary>
        protected IntPtr m_iCx;
        /// <summary>
        /// Object on which TryExecuteFunction looks up and calls functions by name.
        /// </summary>
        protected IntPtr m_iMonPtr;
        protected JSDialog m_oDialog;
        /// <summary>
        /// Width and height in pixels after DPI scaling; 0 means the property was not given, and
        /// DialogControlElement applies these values only when they are greater than 0.
        /// </summary>
        protected int m_iWidth = 0;
        protected int m_iHeight = 0;
        /// <summary>
        /// Alignment handed to each child's Parse: taken from "align_children", else from the
        /// alignment this element received, else null.
        /// </summary>
        protected DialogAlignmentEnum? m_eAlignChildren = null;

        #endregion

        #region Constructor

        /// <summary>
        /// Stores the shared context, the object used for function calls and the owning dialog;
        /// Parse must run afterwards to fill in the name, size and children.
        /// </summary>
        public ADialogElement(IntPtr cx, IntPtr pMonObject, JSDialog pDialog)
        {
            m_iCx = cx;
            m_iMonPtr = pMonObject;
            m_oDialog = pDialog;
            m_oChildren = new List<DialogControlElement>();
        }

        #endregion

        #region Properties

        public string Name
        {
            get { return m_sName; }
        }

        public List<DialogControlElement> Children
        {
            get { return m_oChildren; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the common properties in the order name, width, height, align_children, elements,
        /// and stops at the first problem. Some failures return the result of JSObject.ThrowError
        /// with AllocationFailed, while others return false directly; in both cases any children
        /// added before the failure stay in Children.
        /// </summary>
        public virtual bool Parse(IntPtr pObjPtr, DialogAlignmentEnum? pParentAlignment)
        {
            IntPtr objValue = IntPtr.Zero;

            // Detect and parse "name" property
            JavaScriptEngine.JS_LookupUCProperty(m_iCx, pObjPtr, "name", ref objValue);
            // A missing, null or undefined name is allowed and clears m_sName; any other
            // non-string value is rejected.
            if (JavaScriptEngine.JSVAL_IS_NULL(objValue) || JavaScriptEngine.JSVAL_IS_VOID(objValue))
            {
                m_sName = null;
            }
            else
            {
                if (JavaScriptEngine.JSVAL_IS_STRING(objValue) == false)
                    return JSObject.ThrowError(m_iCx, JSObject.JSErrorEnum.AllocationFailed);

                IntPtr nameJSStr = JavaScriptEngine.JS_ValueToString(m_iCx, objValue);
                m_sName = JavaScriptEngine.JS_GetStringBytes(m_iCx, nameJSStr);
            }

            // Detect and parse "width" property
            objValue = IntPtr.Zero;
            JavaScriptEngine.JS_LookupUCProperty(m_iCx, pObjPtr, "width", ref objValue);
            if (!JavaScriptEngine.JSVAL_IS_NULL(objValue) && !JavaScriptEngine.JSVAL_IS_VOID(objValue))
            {
                if (JavaScriptEngine.JSVAL_IS_INT(objValue) == false)
                    return false;

                // The script value is multiplied by 120 divided by the horizontal screen DPI and
                // then truncated. For example, 100 at a DPI of 96 becomes 125, and at a DPI of 120
                // it stays 100. Only integer values pass the check above, so a fractional value
                // such as 100.5 fails the parse.
                m_iWidth = (int)(JavaScriptEngine.JSVAL_TO_INT(objValue) * (120.0f / Mirilix.Utilities.GUI.Support.FormsUtil.ScreenDPI.Width));
            }

            // Detect and parse "height" property
            objValue = IntPtr.Zero;
            JavaScriptEngine.JS_LookupUCProperty(m_iCx, pObjPtr, "height", ref objValue);
            if (!JavaScriptEngine.JSVAL_IS_NULL(objValue) && !JavaScriptEngine.JSVAL_IS_VOID(objValue))
            {
                if (JavaScriptEngine.JSVAL_IS_INT(objValue) == false)
                    return false;

                // Uses the same scaling as width, but against the vertical DPI.
                m_iHeight = (int)(JavaScriptEngine.JSVAL_TO_INT(objValue) * (120.0f / Mirilix.Utilities.GUI.Support.FormsUtil.ScreenDPI.Height));
            }

            // Default parse children alignment
            m_eAlignChildren = pParentAlignment;

            // Detect and parse "align_children" proprty
            objValue = IntPtr.Zero;
            JavaScriptEngine.JS_LookupUCProperty(m_iCx, pObjPtr, "align_children", ref objValue);
            if (!JavaScriptEngine.JSVAL_IS_NULL(objValue) && !JavaScriptEngine.JSVAL_IS_VOID(objValue))
            {
                if (JavaScriptEngine.JSVAL_IS_STRING(objValue) == false)
                    return false;

                var jsStr = JavaScriptEngine.JS_ValueToString(m_iCx, objValue);
                var alignStr = JavaScriptEngine.JS_GetStringBytes(m_iCx, jsStr);
                try
                {
                    // The string must match a DialogAlignmentEnum member name exactly; an unknown
                    // string makes Enum.Parse throw, and the catch turns that into a false return.
                    m_eAlignChildren = (DialogAlignmentEnum)Enum.Parse(typeof(DialogAlignmentEnum), alignStr);
                }
                catch
                {
                    return false;
                }
            }

            // Detect and parse "elements" property
            objValue = IntPtr.Zero;
            // When present, "elements" must be a JavaScript array. Each entry must be an object
            // and becomes one child, built and parsed through TryMakeElement with this element's
            // child alignment, so nested containers recurse.
            JavaScriptEngine.JS_LookupUCProperty(m_iCx, pObjPtr, "elements", ref objValue);
            if (!JavaScriptEngine.JSVAL_IS_NULL(objValue) && !JavaScriptEngine.JSVAL_IS_VOID(objValue))
            {
                if (JavaScriptEngine.JSVAL_IS_OBJECT(objValue) == false)
                    return JSObject.ThrowError(m_iCx, JSObject.JSErrorEnum.AllocationFailed);

                IntPtr objArrPtr = JavaScriptEngine.JSVAL_TO_OBJECT(objValue);
                if (JavaScriptEngine.JS_IsArrayObject(m_iCx, objArrPtr) == false)
                    return JSObject.ThrowError(m_iCx, JSObject.JSErrorEnum.AllocationFailed);

                uint arrLen = 0;
                JavaScriptEngine.JS_GetArrayLength(m_iCx, objArrPtr, ref arrLen);
                for (int idx = 0; idx < arrLen; idx++)
                {
                    objValue = IntPtr.Zero;
                    // A failed element read returns false without calling ThrowError.
                    if (JavaScriptEngine.JS_GetElement(m_iCx, objArrPtr, idx, ref objValue) == false)
                        return false;

                    if (JavaScriptEngine.JSVAL_IS_OBJECT(objValue) == false)
                        return JSObject.ThrowError(m_iCx, JSObject.JSErrorEnum.AllocationFailed);

                    IntPtr chile = JavaScriptEngine.JSVAL_TO_OBJECT(objValue);
                    DialogControlElement cEle;
                    if (TryMakeElement(m_iCx, m_iMonPtr, m_oDialog,
                        chile, m_eAlignChildren,
                        out cEle) == false)
                        return false;

                    // The child is added only after its own Parse returned true.
                    m_oChildren.Add(cEle);
                }
            }

            return true;
        }

        /// <summary>
        /// Leaves pValue null and returns true when the property is absent, null or undefined. A
        /// JavaScript boolean is used directly. A string is accepted if bool.TryParse takes it;
        /// that check ignores case, so "True" and "false" work but "yes" does not. Any other type,
        /// or a string that does not parse, returns the ThrowError result with AllocationFailed.
        /// </summary>
        protected bool TryParseBool(IntPtr pObjPtr, string pProperty, out bool? pValue)
        {
            pValue = null;
            IntPtr objValue = IntPtr.Zero;
            JavaScriptEngine.JS_LookupUCProperty(m_iCx, pObjPtr, pProperty, ref objValue);
            if (!JavaScriptEngine.JSVAL_IS_NULL(objValue) && !JavaScriptEngine.JSVAL_IS_VOID(objValue))
            {
                if (JavaScriptEngine.JSVAL_IS_STRING(objValue))
                {
                    // strings are also converted to JS "true" or "false"
                    var str = JavaScriptEngine.JSVAL_TO_STRING(objValue);
                    var rstr = JavaScriptEngine.JS_GetStringBytes(m_iCx, str);

                    bool val;
                    if (bool.TryParse(rstr, out val) == false)
                        return JSObject.ThrowError(m_iCx, JSObject.JSErrorEnum.AllocationFailed);

                    pValue = val;
                }
                else if (JavaScriptEngine.JSVAL_IS_BOOLEAN(objValue) == false)
                {
                    return JSObject.ThrowError(m_iCx, JSObject.JSErrorEnum.AllocationFailed);
                }
                else
                {
                    pValue = JavaScriptEngine.JSVAL_TO_BOOLEAN(objValue);
                }
            }
            return true;
        }

        /// <summary>
        /// Overload for callers that ignore whether a function ran and what it returned.
        /// </summary>
        protected bool TryExecuteFunction(string pFuncName)
        {
            IJSValue dummRval;
            bool dummExec;
            return TryExecuteFunction(pFuncName, out dummExec, out dummRval);
        }

        /// <summary>
        /// Looks up pFuncName as a property of the pMonObject object. If the property is absent,
        /// null or undefined, there is nothing to call, so it returns true with pExecuted false; a
        /// non-object value returns false. Otherwise the function is called by name with the dialog
        /// object as its only argument. pExecuted becomes true even if the call fails, and the
        /// call's success is returned.
        /// </summary>
        protected bool TryExecuteFunction(string pFuncName, out bool pExecuted, out IJSValue pRval)
        {
            pExecuted = false;
            // pRval is assigned on every path, including when no function runs.
            pRval = JavaScriptEngine.CopyJSValue(IntPtr.Zero);

            IntPtr funcValue = IntPtr.Zero;
            JavaScriptEngine.JS_LookupUCProperty(m_iCx, m_iMonPtr, pFuncName, ref funcValue);
            if (!JavaScriptEngine.JSVAL_IS_NULL(funcValue) && !JavaScriptEngine.JSVAL_IS_VOID(funcValue))
            {
                if (JavaScriptEngine.JSVAL_IS_OBJECT(funcValue) == false)
                    return false;

                pExecuted = true;

                IntPtr funcArg0 = JavaScriptEngine.OBJECT_TO_JSVAL(m_oDialog.Pointer);
                // An unmanaged slot the size of one pointer receives the call's return value.
                // CreateJSValue reads the slot before FreeHGlobal releases it, so the read must
                // stay before the free.
                IntPtr funcRval = System.Runtime.InteropServices.Marshal.AllocHGlobal(IntPtr.Size);
                var pass = JavaScriptEngine.JS_CallFunctionName(m_iCx, m_iMonPtr, pFuncName, 1, funcArg0, funcRval);
                pRval = JavaScriptEngine.CreateJSValue(funcRval);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(funcRval);

                return pass;
            }

            return true;
        }

        /// <summary>
        /// Sets Control.Enabled on each leaf whose ID is a key in pEnabledStates and leaves other
        /// leaves unchanged. A leaf is a child with no children and a non-empty ID. Any other child
        /// is recursed into, so the ID of a child that has children is never looked up.
        /// </summary>
        internal bool ApplyDialogEnables(Dictionary<string, bool> pEnabledStates)
        {
            foreach (var ele in m_oChildren)
            {
                var id = ele.ID;
                if (ele.Children.Count == 0 && !String.IsNullOrEmpty(id))
                {
                    bool enabled;
                    if (pEnabledStates.TryGetValue(id, out enabled))
                        ele.Control.Enabled = enabled;
                }
                else
                {
                    if (ele.ApplyDialogEnables(pEnabledStates) == false)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Loads values from pResults into leaves by ID, using the same leaf rule as
        /// ApplyDialogEnables; leaves whose IDs are missing from the dictionary keep their current
        /// state. The first Load that returns false stops the walk and returns false, so later
        /// elements are not loaded.
        /// </summary>
        internal bool SetFromResults(Dictionary<string, IntPtr> pResults)
        {
            foreach (var ele in m_oChildren)
            {
                var id = ele.ID;
                if (ele.Children.Count == 0 && !String.IsNullOrEmpty(id))
                {
                    IntPtr pVal;
                    if (pResults.TryGetValue(id, out pVal))
                    {
                        try
                        {
                            // StartLoad sets the loading flag so change handlers, such as the
                            // check box's, skip their callbacks while the value is being set. The
                            // finally block clears the flag even when Load returns false or
                            // throws.
                            ele.StartLoad();
                            if (ele.Load(pVal) == false)
                                return false;
                        }
                        finally
                        {
                            ele.StopLoad();
                        }
                    }
                }
                else
                {
                    if (ele.SetFromResults(pResults) == false)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Writes each leaf's TryStore value into pResults under its ID, overwriting any existing
        /// key, so with duplicate IDs the later element in depth-first order wins. Leaves that do
        /// not override TryStore store JSVAL_VOID. A failing TryStore or nested call returns false,
        /// and entries written before it stay in the dictionary.
        /// </summary>
        internal bool PopulateResults(Dictionary<string, IntPtr> pResults)
        {
            foreach (var ele in m_oChildren)
            {
                var id = ele.ID;
                if (ele.Children.Count == 0 && !String.IsNullOrEmpty(id))
                {
                    IntPtr pVal;
                    if (ele.TryStore(out pVal) == false)
                        return false;

                    pResults[id] = pVal;
                }
                else
                {
                    if (ele.PopulateResults(pResults) == false)
                        return false;
                }
            }
            return true;
        }

        #endregion
    }
}
