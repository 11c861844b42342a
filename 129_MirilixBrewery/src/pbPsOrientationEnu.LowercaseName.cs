namespace Mirilix.Brewery {
	/// <summary>
	/// Specifies how your PostScript file's pages are to be rotated
	/// </summary>
	public enum pbPsOrientationEnu {
		/// <summary>
		/// Specifies that the default behavior should be attempted.  This is to rotate
		/// your pages 0 degrees if they are portrait or 90 degrees if they are landscape.
		/// </summary>
		Default = -1,
		/// <summary>
		/// Specify pages are to be rotated 0 degrees (not at all)
		/// </summary>
		Orientation0 = 0,
		/// <summary>
		/// Specify pages are to be rotated 90 degrees clockwise
		/// </summary>
		Orientation90 = 1,
		/// <summary>
		/// Specify pages are to be rotated 180 degrees clockwise
		/// </summary>
		Orientation180 = 2,
		/// <summary>
		/// Specify pages are to be rotated 270 degrees clockwise
		/// </summary>
		Orientation270 = 3,
		/// <summary>
		/// Specify that the engine should detect "landscape" pages, instead of "portrait"
		/// pages, and rotate those pages 90 degrees clockwise
		/// </summary>
		Auto = 4
	}
}
