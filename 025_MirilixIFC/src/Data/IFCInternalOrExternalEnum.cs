namespace Mirilix.IFC.Data
{
	/// <summary>
	/// The IFCInteralExternal specifies values to describe internal/external state of building elements. Allowed Values INTERNAL,EXTERNAL,NOTDEFINED   
	/// </summary>
	public enum IFCInternalOrExternalEnum
	{
		/// <summary>
		/// NULL is zero; an unset value differs from NOTDEFINED, which is 3.
		/// </summary>
		NULL = 0,
		INTERNAL,
		EXTERNAL,
		NOTDEFINED
	}
}
