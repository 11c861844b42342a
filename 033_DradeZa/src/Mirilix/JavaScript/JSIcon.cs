/*
 * Exposes one form icon to scripts as an object of class "Icon" with a single enumerable,
 * read-only "name" property. Each wrapper keeps the JSDoc that owns it and the FormObject it was
 * built for. Close asks that JSDoc to remove the icon by this object's Pointer and name, then
 * resets the base state.
 */
using System;
using DradeZa;
using DradeZa.Forms;

namespace Mirilix.JavaScript
{
    public class JSIcon : JSObject
    {
        private JSDoc m_parent;
        private FormObject m_formObject;
        private string m_name;

        /// <summary>
        /// Only code in this assembly creates the wrapper; a null pName here, or later through
        /// Name, makes Close skip the removal from the document.
        /// </summary>
        internal JSIcon(JSDoc pDoc, FormObject pFormObject, string pName)
        {
            m_parent = pDoc;
            m_formObject = pFormObject;
            m_name = pName;
        }

        public override void Close()
        {
            if (m_name != null)
            {
                // Remove this icon from the Form.
                m_parent.RemoveIcon(Pointer, m_name);
            }
            // Close/Reset status.
            base.Close();
        }

        #region "External"

        internal FormObject FormObject
        {
            get
            {
                return m_formObject;
            }
        }

        /// <summary>
        /// The value can change after construction, and the current value is both what Close
        /// removes by and what scripts read as "name".
        /// </summary>
        internal string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
            }
        }

        #endregion

        protected override string ClassName
        {
            get
            {
                return "Icon";
            }
        }

        protected override bool BuildProperties()
        {
            BuildProperty(GetName, null, "name", JavaScriptEngine.JSPROP_ENUMERATE | JavaScriptEngine.JSPROP_READONLY);
            BuildPropertiesFinalizer();
            return true;
        }

        /// <summary>
        /// Name of the icon.
        /// </summary>
        public bool GetName(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            string name;
            
            // A null name reaches scripts as an empty string, never as JS null or undefined.
            if (String.IsNullOrEmpty(m_name))
            {
                name = "";
            }
            else
            {
                name = m_name;
            }

            IntPtr propVal = JavaScriptEngine.JS_NewUCStringCopyZ(cx, name);
            vp = JavaScriptEngine.STRING_TO_JSVAL(propVal);
            return true;
        }
    }
}
