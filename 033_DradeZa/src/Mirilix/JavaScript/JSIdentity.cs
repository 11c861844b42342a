/*
 * Gives scripts an "identity" object with one enumerable, read-only property, "loginName", which
 * returns Environment.UserName, the user name of the account running the process.
 */
using System;

namespace Mirilix.JavaScript
{
    public class JSIdentity : JSObject
    {
        protected override string ClassName
        {
            get
            {
                return "identity";
            }
        }

        protected override bool BuildProperties()
        {
            BuildProperty(GetLoginName, null, "loginName", JavaScriptEngine.JSPROP_ENUMERATE | JavaScriptEngine.JSPROP_READONLY);
            BuildPropertiesFinalizer();
            return true;
        }

        public bool GetLoginName(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // Nothing is cached, so each read builds a fresh JS string from the current value.
            IntPtr retVal = JavaScriptEngine.JS_NewUCStringCopyZ(cx, Environment.UserName);
            vp = JavaScriptEngine.STRING_TO_JSVAL(retVal);
            return true;
        }
    }
}
