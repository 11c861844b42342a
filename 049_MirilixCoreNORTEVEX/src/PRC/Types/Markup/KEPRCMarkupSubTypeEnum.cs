namespace Mirilix.Core.NORTEVEX.PRC.Types.Markup
{
    /// <summary>
    /// Values overlap between groups. For instance, Dimension_Distance and Welding_Line are both stored as 0x00000001,
    /// because each of the structures (KEPRCMarkupSubTypeDimension and KEPRCMarkupSubTypeWelding) has a different base class
    /// (KEPRCMarkupSubTypeDistance and KEPRCMarkupSubTypeElement), so there is only a conflict when the classes are doing casting.
    /// </summary>
    public enum KEPRCMarkupSubTypeEnum
    {
        // Datum
        Datum_Ident = 0x00000001,
        /// <summary>
        /// Values restart at 1 in every group, so a stored number only means something together
        /// with the markup type it belongs to.
        /// </summary>
        Datum_Target = 0x00000002,

        // Dimension
        Dimension_Distance = 0x00000001,
        /// <summary>
        /// Dimension values run without gaps from 1 to 0x13; keep them contiguous because they are
        /// stored as raw numbers.
        /// </summary>
        Dimension_Distance_Offset = 0x00000002,
        Dimension_Distance_Cumulate = 0x00000003,
        Dimension_Chamfer = 0x00000004,
        Dimension_Slope = 0x00000005,
        Dimension_Ordinate = 0x00000006,
        Dimension_Radius = 0x00000007,
        Dimension_Radius_Tangent = 0x00000008,
        Dimension_Radius_Cylinder = 0x00000009,
        Dimension_Radius_Edge = 0x0000000A,
        Dimension_Diameter = 0x0000000B,
        Dimension_Diameter_Tangent = 0x0000000C,
        Dimension_Diameter_Cylinder = 0x0000000D,
        Dimension_Diameter_Edge = 0x0000000E,
        Dimension_Diameter_Cone = 0x0000000F,
        Dimension_Length = 0x00000010,
        Dimension_Length_Curvilinear = 0x00000011,
        Dimension_Length_Circular = 0x00000012,
        Dimension_Angle = 0x00000013,

        // GDT
        GDT_FCF = 0x00000001,

        // Welding
        Welding_Line = 0x00000001,
        /// <summary>
        /// Equal to Datum_Target and Other_Symbol_Utility as a number, so a switch on this enum
        /// cannot tell them apart.
        /// </summary>
        Welding_Spot = 0x00000002,

        // Other
        Other_Symbol_User = 0x00000001,
        Other_Symbol_Utility = 0x00000002,
        Other_Symbol_Custom = 0x00000003,
        Other_GeometricReference = 0x00000004
    }
}
