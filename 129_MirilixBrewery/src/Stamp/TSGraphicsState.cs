/*
 * Wraps one graphics-state command, which carries a blend mode, pen and brush alpha and a text
 * knockout flag, as a stamp object. The object writes that command to XML, reads it back, and
 * hands screen and PDF drawing to it. It has no position, so moves do nothing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;

using Mirilix.Brewery.PDFMark;

namespace Mirilix.Brewery.Stamp
{
	public class TSGraphicsState : TSObject
	{
		private TSCommand m_graphicsState;
		/// <summary>
		/// Used before XmlRead: the empty command is filled later from the element's Command child.
		/// </summary>
		public TSGraphicsState(int pIndex) : base(pIndex)
		{
			m_graphicsState = new TSCommand(0);
		}
		/// <summary>
		/// The four values become one comma-joined argument. For example, (1, 0.5, 0.25, true)
		/// gives 1, then 0.500000 and 0.250000 to six places with NFI's decimal mark, then True.
		/// </summary>
		public TSGraphicsState(int pIndex, int pBlendMode, double pPenAlpha, double pBrushAlpha, bool pTextKnockout) : base(pIndex)
		{
			m_graphicsState = new TSCommand(CMD.GRAPHICSSTATE, pBlendMode.ToString() + "," + pPenAlpha.ToString("0.000000", TSAnnotation.NFI) + 
				"," + pBrushAlpha.ToString("0.000000", TSAnnotation.NFI) + "," + pTextKnockout.ToString(), 0);
		}

		public string[] Data
		{
			get
			{
				return m_graphicsState.Data;
			}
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
				return TAGS.GRAPHICSSTATE;
			}
		}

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
				pXml.WriteStartElement(TAGS.GRAPHICSSTATE);
				pXml.WriteAttributeString(TAGS.INDEX, m_iIndex.ToString(TSAnnotation.NFI));
				if(m_graphicsState != null)
				{
					m_graphicsState.XmlWrite(pXml);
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
				// Only the first Command child is read. Any exception, such as a missing index
				// attribute, makes this return false.
				m_iIndex = Int32.Parse(pNode.Attributes.GetNamedItem(TAGS.INDEX).Value, TSAnnotation.NFI);
				m_graphicsState.XmlRead(pNode.SelectSingleNode(TAGS.COMMAND));
				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}
		public override bool GDIWrite(Graphics pGraphics, CommandState pCommandState)
		{
			return m_graphicsState.GDIWrite(pGraphics, pCommandState);
		}
		public override bool PDFWriter(AppearanceStream pApStream, CommandState pCommandState)
		{
			return m_graphicsState.PDFWriter(pApStream, pCommandState);
		}
	}
}
