namespace Mirilix.IFC.Data
{
	/// <summary>
	/// Defines the IFCBeamTypeEnum. Allowed Values: BEAM,JOIST,LINTEL,T_BEAM,USERDEFINED,NOTDEFINED
	/// </summary>
	public enum IFCBeamTypeEnum
	{
		/// <summary>
		/// NULL is zero, so an unset beam type differs from NOTDEFINED, which is 6.
		/// </summary>
		NULL = 0,
		BEAM,
		JOIST,
		LINTEL,
		T_BEAM,
		USERDEFINED,
		NOTDEFINED
	}
}
