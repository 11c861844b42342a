namespace Mirilix.IFC.Data
{
	/// <summary>
	/// Defines the Railing Type enumeration. The valid values are HANDRAIL, GUARDRAIL, BALUSTRADE, USERDEFINED, NOTDEFINED
	/// </summary>
	public enum IFCRailingTypeEnum
	{
		/// <summary>
		/// NULL is zero; an unset value differs from NOTDEFINED, which is 5.
		/// </summary>
		NULL = 0,
		HANDRAIL,
		GUARDRAIL,
		BALUSTRADE,
		USERDEFINED,
		NOTDEFINED
	}
}
