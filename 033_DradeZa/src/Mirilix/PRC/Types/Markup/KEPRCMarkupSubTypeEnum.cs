/*
 * Lists markup subtypes in groups whose numbering restarts at 1, so members of different groups
 * share values: for example, Datum_Target and Dimension_Distance_Offset both equal 2, so a value
 * alone does not pick out one member.
 */
namespace Mirilix.PRC.Types.Markup
{
	public enum KEPRCMarkupSubTypeEnum
	{
		Datum_Ident = 1,
		Datum_Target,
		Dimension_Distance = 1,
		Dimension_Distance_Offset,
		Dimension_Distance_Cumulate,
		Dimension_Chamfer,
		Dimension_Slope,
		Dimension_Ordinate,
		Dimension_Radius,
		Dimension_Radius_Tangent,
		Dimension_Radius_Cylinder,
		Dimension_Radius_Edge,
		Dimension_Diameter,
		Dimension_Diameter_Tangent,
		Dimension_Diameter_Cylinder,
		Dimension_Diameter_Edge,
		Dimension_Diameter_Cone,
		Dimension_Length,
		Dimension_Length_Curvilinear,
		Dimension_Length_Circular,
		Dimension_Angle,
		/// <summary>
		/// Dimension_Angle above is 19, and each later group restarts its numbering at 1.
		/// </summary>
		GDT_FCF = 1,
		Welding_Line = 1,
		Welding_Spot,
		Other_Symbol_User = 1,
		Other_Symbol_Utility,
		Other_Symbol_Custom,
		Other_GeometricReference
	}
}
