/*
 * Holds up to three optional pen settings (width, line cap and line join), each as its own command
 * that exists only while it is set. Fluent Set and Clear methods build or drop these commands, and
 * XML reading and writing keeps them apart by command index 0, 1 and 2. Both drawing paths replay
 * whichever commands are present, always in the order width, cap, join.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;

using Mirilix.Brewery.PDFMark;

namespace Mirilix.Brewery.Stamp
{
	public class TSPenStyle : TSObject
	{
		private TSCommand m_cPenStyle;
		private TSCommand m_caLineCap;
		private TSCommand m_cjLineJoin;

		/// <summary>
		/// All three commands start null, so a fresh style writes and draws nothing until a setter
		/// or XmlRead supplies them.
		/// </summary>
		public TSPenStyle(int pIndex) : base(pIndex)
		{
			m_cPenStyle = null;
			m_caLineCap = null;
			m_cjLineJoin = null;
		}

		/// <summary>
		/// Each setter replaces the whole command and returns this so calls can chain, as in
		/// SetPenWidth(1.5).SetLineCap(1). The width is stored with six decimals.
		/// </summary>
		public TSPenStyle SetPenWidth(double width)
		{
			m_cPenStyle = new TSCommand(CMD.PENWIDTH, width.ToString("0.000000", TSAnnotation.NFI), 0);
			return this;
		}

		public TSPenStyle ClearPenWidth()
		{
			m_cPenStyle = null;
			return this;
		}

		public TSPenStyle SetLineCap(int lineStyle)
		{
			m_caLineCap = new TSCommand(CMD.LINECAP, lineStyle.ToString(TSAnnotation.NFI), 1);
			return this;
		}

		public TSPenStyle ClearLineCap()
		{
			m_caLineCap = null;
			return this;
		}

		public TSPenStyle SetLineJoin(int lineJoin)
		{
			m_cjLineJoin = new TSCommand(CMD.LINEJOIN, lineJoin.ToString(TSAnnotation.NFI), 2);
			return this;
		}

		public TSPenStyle ClearLineJoin()
		{
			m_cjLineJoin = null;
			return this;
		}

		public override string Description
		{
			// use to create list of commands within scratch pad
			get
			{
				return "";
			}
		}
		public override string TSType
		{
			// used when writing xml to identify class type
			get
			{
				return TAGS.PENSTYLE;
			}
		}
		
		/// <summary>
		/// Pen settings have no position, so moves are ignored.
		/// </summary>
		public override void IncX(int pInc)
		{
		}
		public override void IncY(int pInc)
		{
		}

		public override bool XmlWrite(XmlTextWriter pXml)
		{
			try
			{
				pXml.WriteStartElement(TAGS.PENSTYLE);
				pXml.WriteAttributeString(TAGS.INDEX, m_iIndex.ToString(TSAnnotation.NFI));
				if (m_cPenStyle != null)
				{
					m_cPenStyle.XmlWrite(pXml);
				}
				if (m_caLineCap != null)
				{
					m_caLineCap.XmlWrite(pXml);
				}
				if (m_cjLineJoin != null)
				{
					m_cjLineJoin.XmlWrite(pXml);
				}
				pXml.WriteEndElement();
				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}
		public override bool XmlRead(XmlNode pNode)
		{
			try
			{
				m_iIndex = Int32.Parse(pNode.Attributes.GetNamedItem(TAGS.INDEX).Value, TSAnnotation.NFI);
				// Commands are matched by their index attribute, not by their order. A missing
				// command is created, a setting absent from the XML keeps its current value, and
				// unknown indexes are skipped.
				XmlNodeList nCommands = pNode.SelectNodes(TAGS.COMMAND);
				foreach (XmlNode nCommand in nCommands)
				{
					int index = Int32.Parse(nCommand.Attributes.GetNamedItem(TAGS.INDEX).Value, TSAnnotation.NFI);
					switch (index)
					{
						case 0:
							if (null == m_cPenStyle)
							{
								m_cPenStyle = new TSCommand(0);
							}
							m_cPenStyle.XmlRead(nCommand);
							break;
						case 1:
							if (null == m_caLineCap)
							{
								m_caLineCap = new TSCommand(1);
							}
							m_caLineCap.XmlRead(nCommand);
							break;
						case 2:
							if (null == m_cjLineJoin)
							{
								m_cjLineJoin = new TSCommand(2);
							}
							m_cjLineJoin.XmlRead(nCommand);
							break;
						default:
							break;
					}
				}
				return true;
			}
			catch(Exception)
			{
				// A parse error, such as a missing index attribute, returns false and leaves any
				// commands already read in place.
				return false;
			}
		}
		public override bool GDIWrite(Graphics pGraphics, CommandState pCommandState)
		{
			// The &= operator does not short-circuit, so every present command is still drawn
			// after one fails, and the result is false if any of them failed.
			bool bRet = true;
			if (m_cPenStyle != null)
			{
				bRet &= m_cPenStyle.GDIWrite(pGraphics, pCommandState);
			}
			if (m_caLineCap != null)
			{
				bRet &= m_caLineCap.GDIWrite(pGraphics, pCommandState);
			}
			if (m_cjLineJoin != null)
			{
				bRet &= m_cjLineJoin.GDIWrite(pGraphics, pCommandState);
			}
			return bRet;
		}
		public override bool PDFWriter(AppearanceStream pApStream, CommandState pCommandState)
		{
			// Uses the same combining rule as GDIWrite, but writes to the appearance stream.
			bool bRet = true;
			if (m_cPenStyle != null)
			{
				bRet &= m_cPenStyle.PDFWriter(pApStream, pCommandState);
			}
			if (m_caLineCap != null)
			{
				bRet &= m_caLineCap.PDFWriter(pApStream, pCommandState);
			}
			if (m_cjLineJoin != null)
			{
				bRet &= m_cjLineJoin.PDFWriter(pApStream, pCommandState);
			}
			return bRet;
		}
	}
}
