/*
 * Publishes one enumerable "name" property on the wrapped identity object. Its getter and setter
 * read and write PreferenceKeg.UserName directly, so script code and the stored preference share
 * the same value. BuildMethods adds nothing.
 */
using System;

using Mirilix.JavaScript;
using DradeZa;

using JSO = Mirilix.JavaScript.JSObject;
using JSE = Mirilix.JavaScript.JavaScriptEngine;

namespace Mirilix.Framework.JavaScript
{
    /// <summary>
    /// Extends the Identity object
    /// </summary>
    public class JSIdentityExtension : IJSExtender
    {
        #region Members

        /// <summary>
        /// The script object that receives the property; BuildProperties registers the callbacks on
        /// it.
        /// </summary>
        JSIdentity css;

        #endregion

        #region Constructor

        public JSIdentityExtension(JSIdentity pJSIdentity)
        {
            css = pJSIdentity;
        }

        #endregion

        #region IJSExtender Members

        /// <summary>
        /// Builds the paddle JSMethods.
        /// </summary>
        /// <remarks>Currently there are no methods in JSIdentity</remarks>
        public void BuildMethods()
        {
        }

        /// <summary>
        /// Builds the paddle JSProperties.
        /// </summary>
        public void BuildProperties()
        {
            css.BuildProperty(GetName, SetName,
                "name", JSE.JSPROP_ENUMERATE);
        }

        public bool GetName(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // A fresh script string is created on every read, so a change made elsewhere to
            // UserName shows on the next access.
            IntPtr str = JSE.JS_NewUCStringCopyZ(cx, PreferenceKeg.UserName);
            vp = JSE.STRING_TO_JSVAL(str);
            return true;
        }

        public bool SetName(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // Non-string values are rejected with a TypeError and not converted, so UserName only
            // ever receives strings from script.
            if (!JSE.JSVAL_IS_STRING(vp))
            {
                return JSO.ThrowError(cx, JSO.JSErrorEnum.TypeError);
            }

            IntPtr str = JSE.JS_ValueToString(cx, vp);
            string name = JSE.JS_GetStringBytes(str);
            PreferenceKeg.UserName = name;
            return true;
        }

        #endregion
    }
}
