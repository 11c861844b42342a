using System.Collections.Generic;
using Mirilix.IFC.Base;

namespace Mirilix.IFC.Parser
{
	/// <summary>
	/// This delegate defines the signature of the event handler used for entity found.
	///
	/// When an entity is found and after it is constructed it might be added to object list or not, it is up to the user of this class.
	/// </summary>
	/// <param name="ifcEntity">IFC entity found.</param>
	/// <returns>IFCBasicObject constructed from an entity.</returns>
	public delegate IFCBasicObject EntityFoundHandler(IFCEntity ifcEntity);

	/// <summary>
	/// Delegates the signature of the event handler used to construct an IFC Object when it has been converted to an IFCEntity.
	/// </summary>
	/// <param name="ifcEntity">IFC entity found.</param>
	/// <returns>IFCBasicObject constructed from an entity.</returns>
	public delegate IFCBasicObject GetDataElementFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectList, int index = -1);
}
