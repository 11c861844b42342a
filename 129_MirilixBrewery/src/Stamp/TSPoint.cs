using System.Drawing;
using System.Xml;

using Mirilix.Brewery.PDFMark;

namespace Mirilix.Brewery.Stamp
{
	/// <summary>
	/// One point of a line path: a line from the current point to (x, y). In XML it is
	/// &lt;TSPoint Index=".."&gt; holding its one command.
	/// </summary>
	public class TSPoint
	{
		public TSCommand m_cPath;
		private int m_iIndex;

		public TSPoint(int pIndex)
		{
			m_iIndex = pIndex;
			m_cPath = new TSCommand(CommandType.Point0);
		}

		public TSPoint(float pX, float pY, int pIndex)
		{
			m_iIndex = pIndex;
			m_cPath = new TSCommand(COMMAND.LINETO, pX.ToString("0.000000", TSAnnotation.NFI) + "," + pY.ToString("0.000000", TSAnnotation.NFI), CommandType.Point0);
		}

		public bool XmlWrite(XmlTextWriter pXml)
		{
			try
			{
				pXml.WriteStartElement("TSPoint");
				pXml.WriteAttributeString("Index", m_iIndex.ToString(TSAnnotation.NFI));
				m_cPath.XmlWrite(pXml);
				pXml.WriteEndElement();
				return true;
			}
			catch (System.Exception)
			{
				return false;
			}
		}

		public bool GDIWrite(Graphics pGraphics, CommandState pCommandState)
		{
			return m_cPath.GDIWrite(pGraphics, pCommandState);
		}

		public bool PDFWriter(AppearanceStream pApStream, CommandState pCommandState)
		{
			return m_cPath.PDFWriter(pApStream, pCommandState);
		}
	}
}
