namespace Mirilix.IFC.Data.Common
{
	/// <summary>
	/// Defines the IFCAddressType. Allowed Values: DISTRIBUTIONPOINT,HOME,OFFICE,SITE,USERDEFINED  
	/// </summary>
	public enum IFCAddressTypeEnum
	{
		/// <summary>
		/// NULL is zero, so a default-initialised field reads as no address type given; OFFICE
		/// follows as 1.
		/// </summary>
		NULL = 0,
		OFFICE,
		SITE,
		HOME,
		DISTRIBUTIONPOINT,
		USERDEFINED
	}

	/// <summary>
	/// Defines the IFCChangeActionEnum. Allowed Values: NOCHANGE,MODIFIED,ADDED,DELETED,MODIFIEDADDED,MODIFIEDDELETED
	/// </summary>
	public enum IFCChangeActionEnum
	{
		/// <summary>
		/// NULL sits at -1 and NOCHANGE is pinned to 1, so zero is not a member and a default field
		/// is not NULL.
		/// </summary>
		NULL = -1,
		NOCHANGE = 1,
		MODIFIED,
		ADDED,
		DELETED,
		MODIFIEDADDED,
		MODIFIEDDELETED
	}

	/// <summary>
	/// Defines the IFCProfileType Allowed Values CURVE,AREA
	/// </summary>
	public enum IFCProfileTypeEnum
	{
		/// <summary>
		/// NULL is zero, giving CURVE the value 1 and AREA the value 2.
		/// </summary>
		NULL = 0,
		CURVE,
		AREA,
	}

	/// <summary>
	/// Defines IFC Role. Allowed Values SUPPLIER,MANUFACTURER,CONTRACTOR,SUBCONTRACTOR,ARCHITECT,STRUCTURALENGINEER,COSTENGINEER,CLIENT,BUILDINGOWNER,BUILDINGOPERATOR,MECHANICALENGINEER,ELECTRICALENGINEER,PROJECTMANAGER,FACILITIESMANAGER,CIVILENGINEER,COMISSIONINGENGINEER,ENGINEER,OWNER,CONSULTANT,CONSTRUCTIONMANAGER,FIELDCONSTRUCTIONMANAGER,RESELLER,USERDEFINED
	/// </summary>
	public enum IFCRoleEnum
	{
		/// <summary>
		/// No NULL member here, so zero, the default of a new field, matches no role; SUPPLIER
		/// starts at 1 and USERDEFINED ends at 23.
		/// </summary>
		SUPPLIER = 1,
		MANUFACTURER,
		CONTRACTOR,
		SUBCONTRACTOR,
		ARCHITECT,
		STRUCTURALENGINEER,
		COSTENGINEER,
		CLIENT,
		BUILDINGOWNER,
		BUILDINGOPERATOR,
		MECHANICALENGINEER,
		ELECTRICALENGINEER,
		PROJECTMANAGER,
		FACILITIESMANAGER,
		CIVILENGINEER,
		COMISSIONINGENGINEER,
		ENGINEER,
		OWNER,
		CONSULTANT,
		CONSTRUCTIONMANAGER,
		FIELDCONSTRUCTIONMANAGER,
		RESELLER,
		USERDEFINED
	}

	/// <summary>
	/// Defines IFCState enum Possible values READWRITE,READONLY,LOCKED,READWRITELOCKED,READONLYLOCKED
	/// </summary>
	public enum IFCStateEnum
	{
		/// <summary>
		/// As in the change enum, NULL is -1 and zero names no state; READWRITE starts at 1.
		/// </summary>
		NULL = -1,
		READWRITE = 1,
		READONLY,
		LOCKED,
		READWRITELOCKED,
		READONLYLOCKED
    }
}
