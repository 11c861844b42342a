using System.Reflection;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;

namespace Mirilix.AcadAddin
{
	/// <summary>
	/// For better or worse AutoCAD can't seem to load types from Managed Referenced
	/// assemblies.  If you reference any of those types at load time, you get load
	/// errors and the plugin fails. We think there are some AEC objects that fall
	/// into the category of managed referenced objects... most notably IAecObjectBase.
	/// </summary>
	public interface IAECObjectHandler
	{
		/// <summary>
		/// Supplied at run time, so AEC types are reached through this assembly rather than
		/// referenced at load.
		/// </summary>
		Assembly AecBaseMgdAssembly
		{
			get;
			set;
		}

		AECObject Process(DBObject currentObj);
	}
}
