namespace Mirilix.Brewery {
	/// <summary>
	/// Enumeration of Mirilix PDF converter tasks
	/// </summary>
	public enum pbConverterEnu {
		/// <summary>
		/// Converts Mirilix PDF's converted PostScript file into PDF
		/// </summary>
		MirilixConverter,
		/// <summary>
		/// No converter chosen: the save picks it
		/// </summary>
		NotSet
	}
}
