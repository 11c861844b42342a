using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Xml;
using System.Web;


namespace Mirilix.Brewery.Stamp
{
	/// <summary>
	/// ITSStream interface used for polymorphic methods used during generation of the ITSStream
	/// </summary>
	public interface ITSStream
	{
        /// <summary>
        /// Each stamp element implements all four methods, so callers can save, load and render
        /// elements without knowing their concrete type.
        /// </summary>
        bool XmlWrite(XmlTextWriter pXml);
		bool XmlRead(XmlNode pNode);
        bool GDIWrite(Graphics pGraphics, CommandState pCommandState);
		bool PDFWriter(Mirilix.Brewery.PDFMark.AppearanceStream pApStream, CommandState pCommandState);
	}

}
