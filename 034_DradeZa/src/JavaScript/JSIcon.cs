/*
 * Wraps a named form icon as a script object with a read-only name property. On Close it asks the
 * owning JSDoc to drop the icon by pointer and name, and then runs the base close.
 */
using System;
using DradeZa.Showroom;
using System.Diagnostics.Contracts;

namespace DradeZa.JavaScript
{
    public class JSIcon : JSObject
    {
        private JSDoc m_oJSDoc;
        private FormObject m_oFormObject;
        private string m_sName;

        internal JSIcon(JSDoc pDoc, FormObject pFormObject, string pName)
        {
            m_oJSDoc = pDoc;
            m_oFormObject = pFormObject;
            m_sName = pName;
        }

        #region Properties

        internal FormObject FormObject
        {
            get { return m_oFormObject; }
        }

        internal string Name
        {
            get { return m_sName; }
            set { m_sName = value; }
        }

        #endregion Properties

        public override void Close()
        {
            // An icon with a null name is not dropped from the document, but is still closed.
            if (m_sName != null)
            {
                m_oJSDoc.DropIcon(Pointer, m_sName);
            }
            base.Close();
        }

        #region JSObject Overrides

        protected override string ClassName
        {
            get { return "Icon"; }
        }

        protected override bool BuildProperties()
        {
            // The setter is null, so scripts can only read name.
            BuildProperty(GetName, null, "name", 3);
            BuildPropertiesFinalizer();
            return true;
        }

        public bool GetName(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            string sName;

            // A null name reads as the empty string, so scripts never get null here.
            if (String.IsNullOrEmpty(m_sName))
            {
                sName = "";
            }
            else
            {
                sName = m_sName;
            }

            Mirilix.JavaScript.JavaScriptEngine.SetStringRVal(cx, sName, ref vp);

            return true;
        }
        #endregion JSObject Overrides
    }
}
