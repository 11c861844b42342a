namespace Mirilix.Brewery {
	/// <summary>
	/// Enumeration to identify the Mirilix PDF installed printers
	/// </summary>
	public enum pbPrinterEnu {
		/// Generates a PostScript file from Word or PDFMax
		MirilixPrinter
	}
}
