/*
 * Wraps a sequence of static XFA form fields as a script list object with an item method and a
 * length property. Both members enumerate the sequence again on each call, and item wraps the
 * chosen field in a new JSNode created in the context given to the constructor.
 */
using DradeZa.XFA.StaticXFA;
using Mirilix.XFA.SOM;
using JavaScriptEngine;
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Linq;

namespace Mirilix.JavaScript
{
    public class JSNodeList : JSObject
    {
        #region members
        /// <summary>
        /// Context used to create item objects, rather than the cx passed to each call.
        /// </summary>
        IntPtr m_pContext;
        JSXFA m_pJSXFA;
        /// <summary>
        /// The sequence is enumerated again by Count and ToList on every call and is not copied
        /// here.
        /// </summary>
        IEnumerable<IStaticXFAFormField> m_pXFANodeList;
        #endregion 

        #region constructors
        public JSNodeList(IntPtr pContext, JSXFA pJSXFA, IEnumerable<IStaticXFAFormField> pNodeList)
        {
            m_pContext = pContext;
            m_pJSXFA = pJSXFA;
            m_pXFANodeList = pNodeList;
        }
        #endregion

        #region properties

        protected override string ClassName
        {
            get { return "list"; }
        }

        #endregion

        #region methods
        protected override bool BuildMethods()
        {
            BuildMethod(GetItem, "item", 1);
            // Finalize
            BuildMethodsFinalizer();
            return true;
        }

        public bool GetItem(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            // A valid call passes one or two arguments, and only the first is used.
            if (argc < 1)
                return ThrowError(cx, JSErrorEnum.MissingArgError);

            if (argc > 2)
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);

            IntPtr arg1 = argv[0];

            // The index must already be an integer value, so a string such as "1" raises
            // TypeError.
            if (JSVAL_IS_INT(arg1) == false)
                return ThrowError(cx, JSErrorEnum.TypeError);

            int intIndex = JavaScriptEngine.JSVAL_TO_INT(arg1);

            // The valid range is 0 to count minus 1; with three fields, item(3) or item(-1) raises
            // RangeError.
            if (intIndex < 0 || intIndex >= m_pXFANodeList.Count())
                return ThrowError(cx, JSErrorEnum.RangeError);

            IStaticXFAFormField pXFAField = m_pXFANodeList.ToList()[intIndex];

            // A new wrapper is built on every call with no caching, so two calls with the same
            // index return separate script objects over the same field.
            JSNode pJSNode = new JSNode(m_pContext, m_pJSXFA, pXFAField, pXFAField.FieldName);
            rval = pJSNode.JSNewObject(m_pContext, IntPtr.Zero, IntPtr.Zero);

            return true;
        }


        protected override bool BuildProperties()
        {
            // PROTOTYPE
            BuildProperty(this.GetLength, null, "length", 3);            
            // Finalize
            BuildPropertiesFinalizer();

            return true;
        }

        #endregion

        #region

        public bool GetLength(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // The length is recounted on each read.
            int count = m_pXFANodeList.Count();
            vp = JavaScriptEngine.INT_TO_JSVAL(count);

            return true;
        }
        #endregion
    }
}
