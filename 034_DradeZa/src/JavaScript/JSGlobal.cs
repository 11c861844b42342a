/*
 * Gives scripts a global object whose property values are kept in JavaScriptGlobalManager rather
 * than on the engine object. JSNewResolve and JSEnumerate define a property only when it is first
 * looked up or listed. Every defined name gets the shared getter and setter, which pass reads and
 * writes to the manager by name. m_oDefinedProps records which names are already defined, and this
 * state is shared by both paths. Deleting a property removes it from the manager, and
 * setPersistent passes a key and a flag to the manager.
 */
using System;
using System.Collections.Generic;

namespace DradeZa.JavaScript
{
    public class JSGlobal : JSObject
    {
        /// <summary>
        /// Names already defined on the engine object; JSEnumerate reads it to skip them and
        /// DefineProperty adds each new name.
        /// </summary>
        private HashSet<string> m_oDefinedProps;

        public JSGlobal() : base()
        {
            m_oDefinedProps = new HashSet<string>();
        }

        #region JSObject overrides

        protected override string ClassName
        {
            get { return "global"; }
        }

        protected override uint ClassFlags
        {
            get { return Mirilix.JavaScript.JavaScriptEngine.JSCLASS_NEW_RESOLVE; }
        }

        public override bool JSEnumerate(IntPtr cx, IntPtr obj)
        {
            foreach (string sKey in JavaScriptGlobalManager.GetAll())
            {
                if (!m_oDefinedProps.Contains(sKey))
                {
                    DefineProperty(cx, m_oPointer, sKey);
                }
            }

            return true;
        }

        public override bool JSDelProperty(IntPtr cx, IntPtr obj, IntPtr id, bool succeeded)
        {
            // The key is removed from the manager whatever the engine's succeeded argument says,
            // and true is returned either way.
            string sKey = Mirilix.JavaScript.JavaScriptEngine.ReadJSIdAsString(cx, id, true);
            JavaScriptGlobalManager.DeleteItem(sKey);
            return true;
        }

        protected override bool BuildMethods()
        {
            BuildMethod(new JSObject.JSNativeOld(SetPersistent), "setPersistent", 2);
            BuildMethodsFinalizer();

            return true;
        }

        #endregion JS object overrides

        #region Method callbacks

        /// <summary>
        /// Script form is setPersistent(key, persist). Any argument count but two raises
        /// NumberOfArgsError. The key goes through JS_ValueToString, so a non-string key such as 5
        /// is stored under its text "5".
        /// </summary>
        private bool SetPersistent(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            if (argc != 2)
            {
                ThrowError(cx, JSErrorEnum.NumberOfArgsError);
                return false;
            }

            IntPtr key = Mirilix.JavaScript.JavaScriptEngine.JS_ValueToString(cx, argv[0]);
            string sKey = Mirilix.JavaScript.JavaScriptEngine.JS_GetStringBytes(cx, key);
            bool persist = Mirilix.JavaScript.JavaScriptEngine.JSVAL_TO_BOOLEAN(argv[1]);

            // A false result from the manager, for whatever reason it gives one, is reported to
            // the script as GeneralError.
            if (!JavaScriptGlobalManager.SetPersistant(sKey, persist))
            {
                ThrowError(cx, JSErrorEnum.GeneralError);
                return false;
            }

            return true;
        }
        #endregion Method callbacks

        public override bool JSNewResolve(IntPtr cx, IntPtr obj, IntPtr id, uint flags, ref IntPtr vp)
        {
            string sProp = Mirilix.JavaScript.JavaScriptEngine.ReadJSIdAsString(cx, id, true);

            // These two names take the engine's default resolve and never become manager-backed
            // properties.
            if (sProp == "__iterator__" || sProp == "toSource")
            {
                return Mirilix.JavaScript.JavaScriptEngine.JS_ResolveStub(cx, obj, id);
            }

            // When the lowest bit of flags is set, the name is defined even though the manager has
            // no item for it yet.
            bool property = (flags & 1) == 1;

            if (JavaScriptGlobalManager.HasItem(sProp) || property)
            {
                // vp gets this object's pointer to report the name as resolved here; IntPtr.Zero
                // leaves it unresolved.
                vp = m_oPointer;
                DefineProperty(cx, m_oPointer, sProp);
            }
            else
            {
                vp = IntPtr.Zero;
            }

            return true;
        }

        private void DefineProperty(IntPtr cx, IntPtr obj, string pKey)
        {
            DefineProperty(cx, pKey, GetProperty, SetProperty, 1);

            if (!m_oDefinedProps.Contains(pKey))
            {
                m_oDefinedProps.Add(pKey);
            }
        }

        /// <summary>
        /// The id is read as a string, and the manager's GetItem fills vp. The result is always
        /// true, so a read of an unknown key fails only through the manager.
        /// </summary>
        private bool GetProperty(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            string sKey = Mirilix.JavaScript.JavaScriptEngine.ReadJSIdAsString(cx, id, false);
            JavaScriptGlobalManager.GetItem(cx, sKey, ref vp);

            return true;
        }

        private bool SetProperty(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            string sKey = Mirilix.JavaScript.JavaScriptEngine.ReadJSIdAsString(cx, id, false);
            JavaScriptGlobalManager.SetItem(cx, sKey, vp);

            return true;
        }
    }
}
