/*
 * Script object with one read-only property, loginName. It returns Environment.UserName, the user
 * name of the running process, and reads it again on every access instead of caching it.
 */
using System;
using DradeZa.Showroom;

namespace DradeZa.JavaScript
{
    public class JSIdentity : JSObject
    {
        protected override string ClassName
        {
            get { return "identity"; }
        }

        protected override bool BuildProperties()
        {
            BuildProperty(GetLoginName, null, "loginName", 3);
            BuildPropertiesFinalizer();
            return true;
        }

        public bool GetLoginName(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            Mirilix.JavaScript.JavaScriptEngine.SetStringRVal(cx, Environment.UserName, ref vp);
            return true;
        }
    }
}
