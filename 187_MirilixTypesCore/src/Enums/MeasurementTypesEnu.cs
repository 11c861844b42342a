using System;

namespace Mirilix.Types.Core.Enums
{
    /// <summary>
    /// Enum of measurement types that we can determine the availability of
    /// </summary>
    /// <remarks>A value of 0 means unknown type; 1 shl 0 for Area; 1 shl 1 for Length, and so on</remarks>
    [Flags]
    public enum MeasurementTypesEnu
    {
        /// <summary>
        /// Value that indicates that the measurement type is unknown. Not an Area, Length, or selfExplanatory.
        /// </summary>
        /// <remarks>This should be 0</remarks>
        None = 0,

        /// <summary>
        /// The area
        /// </summary>
        Area = 1 << 0,

        /// <summary>
        /// The length
        /// </summary>
        Length = 1 << 1,

        /// <summary>
        /// The volume
        /// </summary>
        Volume = 1 << 2,

        /// <summary>
        /// The depth
        /// </summary>
        Depth = 1 << 3,

        /// <summary>
        /// The wall area
        /// </summary>
        WallArea = 1 << 4,

        /// <summary>
        /// The width
        /// </summary>
        Width = 1 << 5,

        /// <summary>
        /// The height
        /// </summary>
        Height = 1 << 6,

        /// <summary>
        /// The label
        /// </summary>
        Label = 1 << 7,

        /// <summary>
        /// The diameter
        /// </summary>
        Diameter = 1 << 8,

        /// <summary>
        /// The rise drop
        /// </summary>
        RiseDrop = 1 << 9,

        /// <summary>
        /// The angle
        /// </summary>
        Angle = 1 << 10,

        /// <summary>
        /// The slope
        /// </summary>
        Slope = 1 << 11,

        /// <summary>
        /// The arc
        /// </summary>
        Arc = 1 << 12,

        /// <summary>
        /// The count
        /// </summary>
        Count = 1 << 13,
        AlignmentAngle = 1 << 14,
        Custom = 1 << 15,
        DisplaySep = 1 << 16,
        Distance = 1 << 17,
        Elevation = 1 << 18,
        HorizontalEquivalent = 1 << 19,
        Perimeter = 1 << 20,
        PitchRise = 1 << 21,
        Ratio = 1 << 22,
        SectionArea = 1 << 23,
        SlopeDistance = 1 << 24,
        VerticalEquivalent = 1 << 25,
        Centroid = 1 << 26
    }
}
