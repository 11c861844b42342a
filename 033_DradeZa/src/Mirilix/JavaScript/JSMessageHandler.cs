/*
 * Implements the messageHandler script object, whose onDisclose and onMessage methods share the
 * m_sMessage and m_sDisclosure fields. onDisclose reports whether the document's JavaScript
 * context is disclosed and, only when it is, stores the string forms of its two arguments.
 * onMessage depends on that earlier call: it fails until a non-empty message has been stored, then
 * treats its first argument as an array and returns the array's first readable element.
 */
using Mirilix.Forms;
using System;
using System.Drawing.Printing;
using System.Windows.Forms;
using JavaScriptEngine;
using Mirilix.Framework.Printing;
using Mirilix.Debugging.Logging;
using DradeZa.Printing;

namespace Mirilix.JavaScript
{
    public class JSMessageHandler : JSObject
    {
        #region members

        /// <summary>
        /// Root object used to reach the document's JavaScript context.
        /// </summary>
        JSXFA m_pJSXFA;
        /// <summary>
        /// Both strings stay null until onDisclose runs while the context is disclosed.
        /// </summary>
        string m_sMessage;
        string m_sDisclosure;
        #endregion

        #region constructors
        public JSMessageHandler(JSXFA pJSXFA)
        {
            m_pJSXFA = pJSXFA;
            m_sMessage = null;
            m_sDisclosure = null;
        }
        #endregion 

        #region methods
        protected override string ClassName
        {
            get { return "messageHandler"; }
        }

        protected override bool BuildMethods()
        {
            BuildMethod(disclose, "onDisclose", 2);
            BuildMethod(messageFunc, "onMessage", 1);
            // Finalize
            BuildMethodsFinalizer();
            return true;
        }

        private bool disclose(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (argc != 2)
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);

            // The disclosed flag is returned to the script whether or not the arguments get
            // stored.
            bool disclosed = m_pJSXFA.Document.JavaScriptContext.Disclosed;

            rval = JavaScriptEngine.BOOLEAN_TO_JSVAL(disclosed);

            if (disclosed == true)
            {
                IntPtr pIddleString = JavaScriptEngine.JS_ValueToString(cx, argv[0]);
                // A failed string conversion returns false without ThrowError, and rval already
                // holds the flag; if only the second conversion fails, m_sMessage has already been
                // replaced.
                if (pIddleString == IntPtr.Zero)
                    return false;
                m_sMessage = JavaScriptEngine.JS_GetStringBytes(pIddleString);

                IntPtr pIddleString2 = JavaScriptEngine.JS_ValueToString(cx, argv[1]);
                if (pIddleString2 == IntPtr.Zero)
                    return false;
                m_sDisclosure = JavaScriptEngine.JS_GetStringBytes(pIddleString2);
            }

            return true;
        }

        private bool messageFunc(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (argc < 1 || argc > 2)
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);

            // A null or empty message means onDisclose has not stored one yet, which includes a
            // call made with an empty first argument.
            if (string.IsNullOrEmpty(m_sMessage))
            {
                return ThrowError(cx, JSErrorEnum.GeneralError);
            }

            IntPtr arrayVal = argv[0];

            // ERROR CHECK: first element must be an array
            if (JavaScriptEngine.JSVAL_IS_OBJECT(arrayVal) == false)
            {
                return ThrowError(cx, JSErrorEnum.GeneralError);
            }

            // create the object
            IntPtr arrayobj = JavaScriptEngine.JSVAL_TO_OBJECT(arrayVal);
            if (arrayobj == IntPtr.Zero)
                return ThrowError(cx, JSErrorEnum.GeneralError);

            // check if it's an array
            bool IsArray = JavaScriptEngine.JS_IsArrayObject(cx, arrayobj);

            // Objects that are not arrays skip this block and end in the TypeError below.
            if (IsArray == true)
            {
                uint n = 0;
                if (JS_GetArrayLength(cx, arrayobj, ref n) == true)
                {
                    // The loop stops at the first element that JS_GetElement reads, so rval is
                    // element 0 for a normal array; an empty array, or one whose reads all fail,
                    // returns true with rval unchanged.
                    for (int i = 0; i < n; i++)
                    {
                        IntPtr element = IntPtr.Zero;
                        if (JS_GetElement(cx, arrayobj, i, ref element) == true)
                        {
                            rval = element;

                            // try to convert our node to a string
                            IntPtr elemStr = JavaScriptEngine.JS_ValueToString(cx, element);
                            // The element must convert to a string; otherwise TypeError is raised
                            // even though rval has already been set.
                            if (elemStr == IntPtr.Zero)
                                return ThrowError(cx, JSErrorEnum.TypeError);

                            string s = JavaScriptEngine.JS_GetStringBytes(elemStr);

                            break;
                        }
                    }
                }

                return true;
            }

            return ThrowError(cx, JSErrorEnum.TypeError);
        }

        #endregion
    }
}
