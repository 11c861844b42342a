/*
 * Lists markup subtype codes that are numbered afresh inside each group: Datum, Dimension, GDT,
 * Welding and Other. Several members therefore share a value, and a code picks out one member only
 * once its markup type is known.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Markup
{
	public enum KEPRCMarkupSubTypeEnum
	{
		Datum_Ident = 1,
		Datum_Target = 2,
		/// <summary>
		/// Restarts at 1, so Dimension_Distance equals Datum_Ident, GDT_FCF and Welding_Line, and
		/// ToString on such a value may give any of them.
		/// </summary>
		Dimension_Distance = 1,
		Dimension_Distance_Offset = 2,
		Dimension_Distance_Cumulate = 3,
		Dimension_Chamfer = 4,
		Dimension_Slope = 5,
		Dimension_Ordinate = 6,
		Dimension_Radius = 7,
		Dimension_Radius_Tangent = 8,
		Dimension_Radius_Cylinder = 9,
		Dimension_Radius_Edge = 10,
		Dimension_Diameter = 11,
		Dimension_Diameter_Tangent = 12,
		Dimension_Diameter_Cylinder = 13,
		Dimension_Diameter_Edge = 14,
		Dimension_Diameter_Cone = 15,
		Dimension_Length = 16,
		Dimension_Length_Curvilinear = 17,
		Dimension_Length_Circular = 18,
		Dimension_Angle = 19,
		GDT_FCF = 1,
		Welding_Line = 1,
		Welding_Spot = 2,
		Other_Symbol_User = 1,
		Other_Symbol_Utility = 2,
		Other_Symbol_Custom = 3,
		Other_GeometricReference = 4,
	}
}
