namespace DradeZa.PDFGraphics
{
    /// <summary>
    /// The values are implicit, from None = 0 to FullwText = 6.
    /// </summary>
    public enum GSCloneEnum
    {
        None,
        Value,
        Matrix,
        MatrixValue,
        MatrixwText,
        Full,
        FullwText
    }
}
