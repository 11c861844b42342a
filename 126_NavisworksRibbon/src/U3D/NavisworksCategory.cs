/*
 * Holds records that tie a Navisworks model item to a parent name: one class with a constructor
 * and properties, the other with public fields only.
 */
namespace NavisworksRibbon.U3D
{
	public class NavisworksCategory
	{
		protected string m_sName = string.Empty;
		public string Name
		{
			get { return m_sName; }
			set { m_sName = value; }
		}

		protected string m_sParentName = string.Empty;
		public Autodesk.Navisworks.Api.ModelItem Item { get; set; }
		public string ParentName
		{
			get { return m_sParentName; }
			set { m_sParentName = value; }
		}

		/// <summary>
		/// Item stays null until it is set.
		/// </summary>
		public NavisworksCategory(string name, string parentName)
		{
			m_sName = name;
			m_sParentName = parentName;
		}
	}
	public class NavisworksElement
	{
		public string ParentName = string.Empty;
		public Autodesk.Navisworks.Api.ModelItem Item;
	}
}
