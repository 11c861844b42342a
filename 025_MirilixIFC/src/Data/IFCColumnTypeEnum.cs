namespace Mirilix.IFC.Data
{
	/// <summary>
	/// Defines the IFCColumnTypeEnum. Allowed Values: COLUMN,USERDEFINED,NOTDEFINED
	/// </summary>
	public enum IFCColumnTypeEnum
	{
		/// <summary>
		/// NULL is zero; COLUMN is 1 and NOTDEFINED is 3.
		/// </summary>
		NULL = 0,
		COLUMN,
		USERDEFINED,
		NOTDEFINED
	}
}
