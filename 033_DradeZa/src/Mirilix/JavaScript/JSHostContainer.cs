/*
 * Provides the hostContainer script object, which hands out a single messageHandler object and
 * forwards postMessage calls to that handler's onMessage function. The handler is created lazily
 * on the first read of the messageHandler property, so postMessage succeeds only after a script
 * has read that property at least once.
 */
using Mirilix.Framework.Forms.Interactive;
using JavaScriptEngine;
using System;
using System.Drawing.Design;

namespace Mirilix.JavaScript
{
    public class JSHostContainer : JSObject
    {
        #region members

        /// <summary>
        /// XFA root object that is passed on to the message handler when it is created.
        /// </summary>
        JSXFA m_pJSXFA;
        JSMessageHandler m_pMsgHandler;
        #endregion

        #region constructors
        public JSHostContainer(JSXFA pJSXFA)
        {
            m_pJSXFA = pJSXFA;
            m_pMsgHandler = null;
        }
        #endregion 

        #region methods
        protected override string ClassName
        {
            get { return "hostContainer"; }
        }

        #endregion

        #region properties
        protected override bool BuildProperties()
        {
            // PROTOTYPE
            BuildProperty(this.messageHandler, null, "messageHandler", 3);
            BuildPropertiesFinalizer();
            return true;
        }

        private bool messageHandler(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // The first read creates the handler and defines it as a child of obj; later reads
            // return the cached Pointer, so every read yields the same object.
            if (m_pMsgHandler == null)
            {
                m_pMsgHandler = new JSMessageHandler(m_pJSXFA);
                vp = m_pMsgHandler.JSDefineObject(cx, obj, IntPtr.Zero);
            }
            else
            {
                vp = m_pMsgHandler.Pointer;
            }

            return true;
        }

        #endregion

        #region methods
        protected override bool BuildMethods()
        {
            // PROTOTYPE
            BuildMethod(postMessage, "postMessage", 1);
            // Finalize
            BuildMethodsFinalizer();
            return true;
        }

        private bool postMessage(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            // One or two arguments are accepted, but only the first is forwarded.
            if (argc < 1 || argc > 2)
                return ThrowError(cx, JSErrorEnum.NumberOfArgsError);

            // ReferenceError here means messageHandler was never read, because that getter is the
            // only place the handler is created.
            if (m_pMsgHandler == null)
                return ThrowError(cx, JSErrorEnum.ReferenceError);

            IntPtr handlerPointer = m_pMsgHandler.Pointer;
            // Calls onMessage on the handler with one argument, and whatever it puts in rval
            // becomes the script's return value.
            return JS_CallFunctionName(cx,
                handlerPointer,
                "onMessage",
                1,
                argv[0],
                ref rval);
        }
        #endregion
    }
}
