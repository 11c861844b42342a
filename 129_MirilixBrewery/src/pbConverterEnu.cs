namespace Mirilix.Brewery {
	/// <summary>
	/// Enumeration of Mirilix PDF converter tasks
	/// </summary>
	public enum pbConverterEnu {
		/// <summary>
		/// Converts Mirilix PDF's converted PostScript file into PDF
		/// </summary>
		MirilixConverter
	}
}
