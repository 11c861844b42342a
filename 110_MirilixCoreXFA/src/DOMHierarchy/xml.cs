/*
 * An empty class that has only a parameterless constructor and holds no state.
 */
namespace Mirilix.Core.XFA.DOMHierarchy
{
	class Xml
	{
		#region constants
		#endregion
		#region backing store
		#endregion
		#region properties
		#endregion
		#region constructor
		public Xml ()
		{
		}
		#endregion
		#region methods
		#endregion
		#region nested types
		#endregion
	}
}
