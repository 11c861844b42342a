/*
 * Represents a graphics matrix as a single "matrix" command: the identity value by default, or six
 * given numbers joined by spaces. XML writing wraps the command in a GraphicsMatrix element with
 * an Index attribute, XML reading restores both, and channel output is passed straight to the
 * command.
 */
using System;
using Mirilix.Brewery.V1;
using System.Xml;

namespace Mirilix.Utilities.Stamp
{
	public class TSGraphicsMatrix : TSObject
	{
		private TSCommand m_cmd;

		public TSGraphicsMatrix(int pIndex)
			: base(pIndex)
		{
			m_cmd = new TSCommand("matrix", "[1 0 0 1 0 0]", 0);
		}

		public TSGraphicsMatrix(int pIndex, double a, double b, double c, double d, double e, double f)
			: base(pIndex)
		{
			// Each value is written with up to six decimals and no trailing zeros, e.g. 2.0 gives
			// "2" and 0.1234567 gives "0.123457".
			m_cmd = new TSCommand("matrix", a.ToString("0.######", TSAnnotation.NFI) + " " +
												b.ToString("0.######", TSAnnotation.NFI) + " " +
												c.ToString("0.######", TSAnnotation.NFI) + " " +
												d.ToString("0.######", TSAnnotation.NFI) + " " +
												e.ToString("0.######", TSAnnotation.NFI) + " " +
												f.ToString("0.######", TSAnnotation.NFI), 0);
		}

		public override String Description
		{
			get { return ""; }
		}

		public override String TSType
		{
			get { return "GraphicsMatrix"; }
		}

		/// <summary>
		/// Shifting does nothing, so moves in X or Y leave the matrix unchanged.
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
				pXml.WriteStartElement("GraphicsMatrix");
				pXml.WriteAttributeString("Index", m_iIndex.ToString(TSAnnotation.NFI));
				m_cmd.XmlWrite(pXml);
				pXml.WriteEndElement();
				return true;
			}
			catch (Exception)
			{
				// Any writer exception is reported as false instead of being thrown.
				return false;
			}
		}

		public override bool XmlRead(XmlNode pNode)
		{
			try
			{
				m_iIndex = int.Parse(pNode.Attributes.GetNamedItem("Index").Value, TSAnnotation.NFI);
				// If the command fails to read, the Index parsed above stays changed.
				m_cmd.XmlRead(pNode.SelectSingleNode("Command"));
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public override bool TSChannelWrite(ATSChannel pChannel, CommandState pCommandState)
		{
			return m_cmd.TSChannelWrite(pChannel, pCommandState);
		}
	}
}
