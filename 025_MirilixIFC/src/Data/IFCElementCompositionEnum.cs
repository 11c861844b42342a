namespace Mirilix.IFC.Data
{
	/// <summary>
	/// The IFCElementCompositionEnum defines the Possible values COMPLEX,ELEMENT,PARTIAL  
	/// </summary>
	public enum IFCElementCompositionEnum
	{
		/// <summary>
		/// NULL is -1 and COMPLEX is pinned to 1, so zero is not a member and a default field is
		/// not NULL.
		/// </summary>
		NULL = -1,
		COMPLEX = 1,
		ELEMENT,
		PARTIAL
    }
}
