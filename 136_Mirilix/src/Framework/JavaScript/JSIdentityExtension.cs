/*
 * Exposes one JavaScript property, name, on the identity object passed to the constructor.
 * BuildProperties registers GetName and SetName as its accessors, so script reads return the user
 * name stored in APreferences.Keg and script writes replace it.
 */
using System;
using DradeZa;
using PDFJavaScript = DradeZa.JavaScript;
using JSEngine = Mirilix.JavaScript.JavaScriptEngine;

namespace Mirilix.Framework.JavaScript
{
    public class JSIdentityExtension : DradeZa.JavaScript.IJSExtender
    {
        private PDFJavaScript.JSIdentity mJSObject;

        public JSIdentityExtension(PDFJavaScript.JSIdentity pJSIdentity)
        {
            mJSObject = pJSIdentity;
        }

        #region Methods

        /// <summary>
        /// Adds no methods, so name is the only member this extension gives the identity object.
        /// </summary>
        public void BuildMethods()
        {
            // Nothing to build.
        }

        #endregion //Methods

        #region Properties

        public void BuildProperties()
        {
            mJSObject.BuildProperty(GetName, SetName, "name", 1);
        }

        public bool GetName(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // Reads the preference fresh on every access, so a change made outside script shows on
            // the next read.
            JSEngine.SetStringRVal(cx, APreferences.Keg.UserName, ref vp);
            return true;
        }

        public bool SetName(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // A value that is not a string is refused with the read-only-property error and not
            // converted, so assigning a number leaves the user name unchanged.
            if (!JSEngine.JSVAL_IS_STRING(vp))
                return PDFJavaScript.JSObject.ThrowError(cx, PDFJavaScript.JSObject.JSErrorEnum.mErrReadOnlyProperty);

            IntPtr aString = JSEngine.JS_ValueToString(cx, vp);
            string aStringValue = JSEngine.JS_GetStringBytes(cx, aString);

            //Set Name
            APreferences.Keg.UserName = aStringValue;

            return true;
        }
        #endregion //Properties
    }
}
