namespace DradeZa.PDFGraphicsWin.Skia
{
    /// <summary>
	/// Indicates what kind of mask data is available for 
	/// composition at draw time.
	/// </summary>
	public enum MaskType
	{
		/// <summary>
		/// One kind of mask per image; the values are not combined.
		/// </summary>
		None = 0,
		ColorMask = 1,
		Stencil = 2,
		SMask = 3
	};
}
