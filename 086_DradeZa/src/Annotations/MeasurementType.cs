namespace DradeZa.Annotations
{
    /// <summary>
    /// Bits of AnnotationMarkup.MeasurementTypes as plain uint values, for code that masks the
    /// value directly (taken from Mirilix.Types.Core.Enums.MeasurementTypesEnu).
    /// </summary>
    internal static class MeasurementType
    {
        public const uint Distance = (uint)Mirilix.Types.Core.Enums.MeasurementTypesEnu.Length;
        public const uint RiseDrop = (uint)Mirilix.Types.Core.Enums.MeasurementTypesEnu.RiseDrop;
        public const uint Slope = (uint)Mirilix.Types.Core.Enums.MeasurementTypesEnu.Slope;
        // The per-segment slope table takes the next bit after
        // MeasurementTypesEnu.Count, so that it never clears one of the known ones.
        public const uint EachSegmentSlopeTable = 1u << 14;
    }
}
