using System;
using CoreEnums = Mirilix.Types.Core.Enums;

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
        Area = (uint)CoreEnums.MeasurementTypesEnu.Area,
        Length = (uint)CoreEnums.MeasurementTypesEnu.Length,
        Perimeter = Length,
        Volume = (uint)CoreEnums.MeasurementTypesEnu.Volume,
        Depth = (uint)CoreEnums.MeasurementTypesEnu.Depth,
        WallArea = (uint)CoreEnums.MeasurementTypesEnu.WallArea,
        Wall_Area = WallArea,
        Width = (uint)CoreEnums.MeasurementTypesEnu.Width,
        Height = (uint)CoreEnums.MeasurementTypesEnu.Height,
        Label = (uint)CoreEnums.MeasurementTypesEnu.Label,
        Enabled = Label,
        Diameter = (uint)CoreEnums.MeasurementTypesEnu.Diameter
    }
}
