/*
 * Wraps a named icon that belongs to a JSDoc, keeping the form object and name so the document can
 * drop the icon later through Close.
 */
namespace DradeZa.JavaScript
{
    public class JSIcon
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

        internal FormObject FormObject
        {
            get
            {
                return m_oFormObject;
            }
        }

        internal string Name
        {
            get
            {
                return m_sName;
            }
            set
            {
                m_sName = value;
            }
        }

        public string name
        {
            get
            {
                // A missing name is reported to scripts as an empty string.
                return Name ?? "";
            }
        }

        public void Close()
        {
            // An icon without a name is left alone; otherwise the document drops it under its
            // current name.
            if (m_sName != null)
            {
                m_oJSDoc.DropIcon(this, m_sName);
            }
        }
    }
}
