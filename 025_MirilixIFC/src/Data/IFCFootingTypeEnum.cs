namespace Mirilix.IFC.Data
{
	/// <summary>
	/// Constant enumeration defining the types of footing. Valid values are FOOTING_BEAM,PAD_FOOTING,PILE_CAP,STRIP_FOOTING,USERDEFINED,NOTDEFINED
	/// </summary>
	public enum IFCFootingTypeEnum
	{
		/// <summary>
		/// NULL is zero, so an unset footing type differs from NOTDEFINED, which is 6.
		/// </summary>
		NULL = 0,
		FOOTING_BEAM,
		PAD_FOOTING,
		PILE_CAP,
		STRIP_FOOTING,
		USERDEFINED,
		NOTDEFINED
	}
}
