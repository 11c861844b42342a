using System;
using Autodesk.AutoCAD.Interop;

namespace Mirilix.MilaVan
{
	/// <summary>
	/// AutoCAD 2021 specific Page Setup
	/// </summary>
	public class AcadPageSetup251 : AcadPageSetup
	{
		#region Consts

		/// <summary>
		/// These names repeat the ones returned by AcadPlugin251's PC3_ properties. Change both
		/// together so the page setup and the plugin pick the same printer configuration files.
		/// </summary>
		internal const String PC3_PS_PRINTER_HIGH = "Mirilix PS10 HighRes.pc3";
		internal const String PC3_PS_PRINTER_MED = "Mirilix PS10 MidRes.pc3";

		internal const String PC3_PDF_PRINTER_HIGH = "Mirilix PDF10 Printer HighRes.pc3";
		internal const String PC3_PDF_PRINTER_MED = "Mirilix PDF10 Printer MidRes.pc3";

		#endregion

		#region Overrides

		/// <summary>
		/// Post Script printer filename (High Resolution Rasters)
		/// </summary>
		internal override String Pc3PsPrinterHigh
		{
			get { return PC3_PS_PRINTER_HIGH; }
		}

		/// <summary>
		/// Post Script printer filename (Medium Resolution Rasters)
		/// </summary>
		internal override String Pc3PsPrinerMed
		{
			get { return PC3_PS_PRINTER_MED; }
		}

		/// <summary>
		/// PDF printer filename (High Resolution Rasters)
		/// </summary>
		internal override String Pc3PdfPrinterHigh
		{
			get { return PC3_PDF_PRINTER_HIGH; }
		}

		/// <summary>
		/// PDF printer filename (Medium Resolution Rasters)
		/// </summary>
		internal override String Pc3PdfPrinterMed
		{
			get { return PC3_PDF_PRINTER_MED; }
		}

		#endregion
	}
}
