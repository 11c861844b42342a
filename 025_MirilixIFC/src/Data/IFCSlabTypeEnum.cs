namespace Mirilix.IFC.Data
{
	/// <summary>
	/// Defines the enumaration which describes the IfcSlabType and used to restrict the values within the IfcSlabType. The valid values are FLOOR,ROOF,LANDING, BASESLAB, USERDEFINED, NOTDEFINED
	/// </summary>
	public enum IFCSlabTypeEnum
	{
		/// <summary>
		/// NULL is zero; an unset slab type differs from NOTDEFINED, which is 6.
		/// </summary>
		NULL = 0,
		FLOOR,
		ROOF,
		LANDING,
		BASESLAB,
		USERDEFINED,
		NOTDEFINED
	}
}
