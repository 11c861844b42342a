/*
 * Pairs a category name and its parent's name with a Navisworks ModelItem. The constructor stores
 * both names exactly as passed, null included, and Item stays null until it is assigned.
 */
using Mirilix.Core.NORTEVEX.U3D;

namespace Mirilix.NavisworksPlugin2011.U3D
{
    public class NavisworksCategory
    {
		public string Name
		{
			set	{ m_sName = value;		}
			get { return m_sName;		}
		}

		public string ParentName
		{
			set { m_sParentName = value; }
			get { return m_sParentName;  }
		}

		public Autodesk.Navisworks.Api.ModelItem Item { get; set; }

        protected string m_sName        = string.Empty;
        protected string m_sParentName  = string.Empty;

        public NavisworksCategory(string name, string parentName)
        {
            m_sName         = name;
            m_sParentName   = parentName;
        }
    }
}
