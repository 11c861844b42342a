namespace DradeZa.PDFGraphics
{
    /// <summary>
    /// Byte-backed, with explicit values 0 to 7; default(DimType) is None.
    /// </summary>
    public enum DimType : byte
    {
        None = 0,
        ValueBased = 1,
        BlackAndWhite = 2,
        ColorBased = 3,
        Transparent = 4,
        Inverted = 5,
        InvertedValueBased = 6,
        Dim50 = 7
    }
}
