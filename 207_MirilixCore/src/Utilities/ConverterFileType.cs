/*
 * Numbers output file types from PDF (0) to RTF (27); no member takes 13, so GIF follows DWF at
 * 14.
 */
namespace Mirilix.Core.Utilities
{
	public enum ConverterFileType
	{
		PDF = 0,
		TIFF = 1,
		JPEG = 2,
		PNG = 3,
		PNM = 4,
		BMP = 5,
		PCX = 6,
		Postscript = 7,
		EPS = 8,
		PCLXL = 9,
		HPGL = 10,
		PSD = 11,
		DWF = 12,
		GIF = 14,
		EMF = 15,
		EXIF = 16,
		WMF = 17,
		TARGA = 18,
		PPTX = 19,
		PPT = 20,
		TXT = 21,
		CSV = 22,
		XLS = 23,
		XLSX = 24,
		DOCX = 25,
		PDFA = 26,
		RTF = 27,
	}
}
