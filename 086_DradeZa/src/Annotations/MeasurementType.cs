namespace DradeZa.Annotations
{
    /// <summary>
    /// Bits of AnnotationMarkup.MeasurementTypes as plain uint values, for code that masks the
    /// value directly (the same bits as Mirilix.Types.Core.Enums.MeasurementTypesEnu).
    /// </summary>
    internal static class MeasurementType
    {
        public const uint Distance = 1u << 1;
        public const uint RiseDrop = 1u << 9;
        public const uint Slope = 1u << 11;
    }
}
