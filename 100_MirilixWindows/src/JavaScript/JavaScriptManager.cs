using DradeZa;
using DradeZa.JavaScript;
using Mirilix.JavaScript;
using DradeZa.APreferences;
using Mirilix.Windows.View.Input;
using System;
using System.Collections.Generic;

namespace Mirilix.Windows.JavaScript
{
    public class JavaScriptManager
    {
        // Track JavaScript objects:
        //   -Since the JS objects don't have back pointers to us we must allocate them.
        List<JSObject> m_oObjects;
        private readonly InputManager _inputManager;

        public JavaScriptManager(InputManager inputManager)
        {
            m_oObjects = new List<JSObject>();
            _inputManager = inputManager;
            // The handler stays subscribed to the static event for the lifetime of the process and
            // keeps this manager alive.
            Documents.OnConstructJSExtender += new HandlerConstructJSExtender(Documents_OnConstructJSExtender);
        }

        // Referenced by the core via OnConstructJSExtender delegate
        //   -Called to allow the client to choose which objects get extended and to create those extenders
        private IJSExtender Documents_OnConstructJSExtender(JSObject pObject)
        {
            // Only document and identity objects are extended; returning null leaves every other
            // script object as it is.
            if (pObject is JSDoc)
                return new JSDocExtension(pObject as JSDoc, _inputManager);
            if (pObject is JSIdentity)
                return new JSIdentityExtension(pObject as JSIdentity);

            return null;
        }
    }


    public class JSIdentityExtension : IJSExtender
    {
        JSIdentity m_oJSIdentity;

        // Construction
        public JSIdentityExtension(JSIdentity pJSIdentity)
        {
            m_oJSIdentity = pJSIdentity;
        }

        // Feature Support
        public void BuildMethods()
        {
        }
        public void BuildProperties()
        {
            // Exposes a readable and writable "name" property on the identity object given to
            // scripts.
            m_oJSIdentity.BuildProperty(GetName, SetName, "name", 1);
        }

        // getter: obj.identity.name
        public bool GetName(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // Reads the current user name from Keg each time, so scripts always see the latest
            // value.
            JavaScriptEngine.SetStringRVal(cx, Keg.UserName, ref vp);
            return true;
        }

        // setter: obj.identity.name = value;
        public bool SetName(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // A non-string value raises a script TypeError and leaves the stored name unchanged.
            if (!JavaScriptEngine.JSVAL_IS_STRING(vp))
                return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);

            IntPtr pString = JavaScriptEngine.JS_ValueToString(cx, vp);
            string sValue = JavaScriptEngine.JS_GetStringBytes(cx, pString);

            // The assignment changes the shared user name that the rest of the application reads,
            // not just a copy held by the script.
            Keg.UserName = sValue;

            return true;
        }
    }
}
