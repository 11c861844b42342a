namespace DradeZa.PDFGraphics
{
    /// <summary>
    /// None is 0, so default(ClippingEnum) means no clipping.
    /// </summary>
    internal enum ClippingEnum
    {
        /// <summary>
        /// No clipping
        /// </summary>
        None,
        /// <summary>
        /// Clip according to the non-zero winding rule
        /// </summary>
        NonZeroWinding,
        /// <summary>
        /// Clip according to the even-odd rule
        /// </summary>
        OddEven
    }
}
