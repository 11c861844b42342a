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
        FullwText,
        MatrixRenderMode, MatrixBrushMode, MatrixFontStyle // the matrix with one more part of the state (the GDI state copies the matrix for them)
    }
}
