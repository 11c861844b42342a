namespace Mirilix.IFC.Data
{
	/// <summary>
	/// Enumeration defining the types of wall. Valid values are STANDARD, POLYGONAL, SHEAR, ELEMENTEDWALL, PLUMBINGWALL, USERDEFINED, NOTDEFINED
	/// </summary>
	public enum IFCWallTypeEnum
	{
		/// <summary>
		/// NULL is zero; an unset wall type differs from NOTDEFINED, which is 7.
		/// </summary>
		NULL = 0,
		STANDARD,
		POLYGONAL,
		SHEAR,
		ELEMENTEDWALL,
		PLUMBINGWALL,
		USERDEFINED,
		NOTDEFINED
	}
}
