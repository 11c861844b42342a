using System;

namespace DradeZa.Annotations
{
    /// <summary>
    /// The bits of an annotation's MeasurementTypes value, as the measure annotations test them
    /// (the same bits as Mirilix.Types.Core.Enums.MeasurementTypesEnu; the perimeter is the
    /// length bit and "enabled" the label bit).
    /// </summary>
    [Flags]
    public enum MeasurementTypeEnu : uint
    {
        None = 0,
        Area = 1 << 0,
        Length = 1 << 1,
        Perimeter = Length,
        Volume = 1 << 2,
        Depth = 1 << 3,
        WallArea = 1 << 4,
        Wall_Area = WallArea,
        Width = 1 << 5,
        Height = 1 << 6,
        Label = 1 << 7,
        Enabled = Label,
        Diameter = 1 << 8
    }
}
