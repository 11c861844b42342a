/*
 * Declares the roof type enumeration; each member after NULL counts up by one, so FLAT_ROOF is 1
 * and NOTDEFINED is 14.
 */
namespace Mirilix.IFC.Data
{
	/// <summary>
	/// Defines possible values within the IfcRoofTypeEnum FLAT_ROOF,SHED_ROOF,GABLE_ROOF,HIP_ROOF,HIPPED_GABLE_ROOF,GAMBREL_ROOF,MANSARD_ROOF,BARREL_ROOF,RAINBOW_ROOF,BUTTERFLY_ROOF,PAVILION_ROOF,DOME_ROOF,FREEFORM,NOTDEFINED  
	/// </summary>
	public enum IFCRoofTypeEnum
	{
		/// <summary>
		/// NULL is zero, the default of an unassigned enum field, so an unset roof type reads as
		/// NULL rather than FLAT_ROOF.
		/// </summary>
		NULL = 0,
		FLAT_ROOF,
		SHED_ROOF,
		GABLE_ROOF,
		HIP_ROOF,
		HIPPED_GABLE_ROOF,
		GAMBREL_ROOF,
		MANSARD_ROOF,
		BARREL_ROOF,
		RAINBOW_ROOF,
		BUTTERFLY_ROOF,
		PAVILION_ROOF,
		DOME_ROOF,
		FREEFORM,
		/// <summary>
		/// Inserting a member above this one shifts its value and those of the members between.
		/// </summary>
		NOTDEFINED
	}
}
