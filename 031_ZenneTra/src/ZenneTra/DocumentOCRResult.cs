using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace ZenneTra
{
	/// <summary>
	/// The recognition results of one generated PDF, one entry per page in the PDF's page order.
	/// The OCR module writes them next to the PDF, as "<pdf>.xml".
	/// </summary>
	public class DocumentOCRResult
	{
		public List<PageOCRResult> PagesOCRResult;

		/// <summary>
		/// Reads the results written at xmlFileName. A file that does not parse throws.
		/// </summary>
		public static DocumentOCRResult LoadFromXMLFile(string xmlFileName)
		{
			XmlSerializer ser = new XmlSerializer(typeof(DocumentOCRResult));
			using (StreamReader sr = new StreamReader(xmlFileName))
			{
				return (DocumentOCRResult)ser.Deserialize(sr);
			}
		}
	}

	/// <summary>
	/// One page's results: the skew angle found on the page and the orientation it was turned by,
	/// both in degrees.
	/// </summary>
	public class PageOCRResult
	{
		public double SkewAngle;
		public int OrientationAngle;
	}
}
