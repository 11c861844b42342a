/*
 * Defines two plain data holders that link Navisworks model items to a parent by name. One is a
 * category with its own name and a parent name, the other an element with just an item and a
 * parent name. Neither class has logic, and Item stays null until the caller assigns it.
 */
using System;

using Autodesk.Navisworks.Api;

namespace NavisworksRibbon2014.U3D
{
    public class NavisworksCategory
    {
        #region Member variables

        protected String m_sName = String.Empty;
        protected String m_sParentName = String.Empty;
        #endregion

        /// <summary>
        /// Both arguments are stored as given, so a null argument replaces the String.Empty default
        /// with null.
        /// </summary>
        public NavisworksCategory(String name, String parentName)
        {
            m_sName = name;
            m_sParentName = parentName;
        }

        #region Public Properties

        public String Name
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

        public ModelItem Item { get; set; }

        public String ParentName
        {
            get
            {
                return m_sParentName;
            }
            set
            {
                m_sParentName = value;
            }
        }

        #endregion
    }

    public class NavisworksElement
    {
        #region Public Member Variables

        public ModelItem Item = null;
        public String ParentName = String.Empty;

        #endregion


    }
}
