/*
 * Holds an assembly string, a class name and an integer ID as read/write properties over protected
 * fields, with no checks or logic; a new instance has both strings empty and ID zero, and derived
 * classes can reach the fields directly.
 */
namespace Mirilix.Admin.Library.Plugin.RevitIniIO
{
    public class ExternalApplicationNode
    {
        #region FIELDS
        protected string m_sEAAssembly = string.Empty;
        protected string m_sEAClassName = string.Empty;
        protected int m_iID;
        #endregion FIELDS

        #region METHODS
        public ExternalApplicationNode()
        {

        }
        #endregion METHODS

        #region PROPERTIES
        public string EAAssembly
        {
            get
            {
                return m_sEAAssembly;
            }
            set
            {
                m_sEAAssembly = value;
            }
        }

        public string EAClassName
        {
            get
            {
                return m_sEAClassName;
            }
            set
            {
                m_sEAClassName = value;
            }
        }

        /// <summary>
        /// ID accepts any int, including zero and negatives; nothing here keeps IDs unique across
        /// nodes.
        /// </summary>
        public int ID
        {
            get
            {
                return m_iID;
            }
            set
            {
                m_iID = value;
            }
        }
        #endregion PROPERTIES
    }
}
