/*
 * Models one curved stroke as six drawing commands: line width, line cap, RGB stroke colour, a
 * move to the start point, a curve through two control points to the end point, and a stroke. Each
 * command is a TSCommand that holds text operands. The typed properties and IncX/IncY read and
 * rewrite those operands in place, using the shared TSAnnotation.NFI number format, so the
 * commands are the only stored state. XmlWrite and XmlRead persist the commands under one curve
 * element, matched by command index 0–5. TSChannelWrite emits the commands in the same order to a
 * channel.
 */
using System;
using Mirilix.Brewery.V1;
using System.Drawing;
using System.Xml;


namespace Mirilix.Utilities.Stamp
{
	public class TSCurve : TSObject
	{
		/// <summary>
		/// The indexes 0–5 given to these commands are what XmlRead's switch matches on, and they
		/// also set the write order in XmlWrite and TSChannelWrite.
		/// </summary>
		private TSCommand m_cmdPenWidth;
		private TSCommand m_cmdLineCap;
		private TSCommand m_cmdStrokeColor;
		private TSCommand m_cmdMoveTo;
		private TSCommand m_cmdCurveTo;
		private TSCommand m_cmdStroke;


		/// <summary>
		/// Only the command indexes are set here; XmlRead later routes Command nodes to these
		/// commands by the same numbers.
		/// </summary>
		public TSCurve(int pIndex)
			: base(pIndex)
		{
			m_cmdPenWidth = new TSCommand(0);
			m_cmdLineCap = new TSCommand(1);
			m_cmdStrokeColor = new TSCommand(2);
			m_cmdMoveTo = new TSCommand(3);
			m_cmdCurveTo = new TSCommand(4);
			m_cmdStroke = new TSCommand(5);
		}

		/// <summary>
		/// Defaults are pen width 1, cap 0 and colour 0.5 0.4 0.7. Coordinates get four decimals,
		/// and CurveTo lists Control1, Control2 and then Point2, which is the operand layout the
		/// point properties index into.
		/// </summary>
		public TSCurve(int pIndex, System.Drawing.PointF pPoint1, System.Drawing.PointF pPoint2, System.Drawing.PointF pControl1, System.Drawing.PointF pControl2)
			: base(pIndex)
		{
			m_cmdPenWidth = new TSCommand("SetLineWidth", "1", 0);
			m_cmdLineCap = new TSCommand("SetLineCap", "0", 1);
			m_cmdStrokeColor = new TSCommand("SetRGBStrokeColor", "0.5 0.4 0.7", 2);
			m_cmdMoveTo = new TSCommand("MoveTo", pPoint1.X.ToString("F4", TSAnnotation.NFI) + " " + pPoint1.Y.ToString("F4", TSAnnotation.NFI), 3);
			m_cmdCurveTo = new TSCommand("CurveTo", pControl1.X.ToString("F4", TSAnnotation.NFI) + " " + pControl1.Y.ToString("F4", TSAnnotation.NFI) + " " + pControl2.X.ToString("F4", TSAnnotation.NFI) + " " + pControl2.Y.ToString("F4", TSAnnotation.NFI) + " " + pPoint2.X.ToString("F4", TSAnnotation.NFI) + " " + pPoint2.Y.ToString("F4", TSAnnotation.NFI), 4);
			m_cmdStroke = new TSCommand("Stroke", "#", 5);
		}

		/// <summary>
		/// Shifts every X operand (MoveTo Data[0] and CurveTo Data[0], [2], [4]) by pInc. Each
		/// value is parsed as a double, cast to int and written back as a whole number, so
		/// "12.7500" moved by 3 becomes 12 + 3, stored as "15".
		/// </summary>
		public override void IncX(int pInc)
		{
			int iVal = (int)double.Parse(m_cmdMoveTo.Data[0], TSAnnotation.NFI);
			iVal += pInc;
			m_cmdMoveTo.Data[0] = iVal.ToString(TSAnnotation.NFI);

			int iVal2 = (int)double.Parse(m_cmdCurveTo.Data[0], TSAnnotation.NFI);
			int iVal3 = (int)double.Parse(m_cmdCurveTo.Data[2], TSAnnotation.NFI);
			int iVal4 = (int)double.Parse(m_cmdCurveTo.Data[4], TSAnnotation.NFI);
			iVal2 += pInc;
			iVal3 += pInc;
			iVal4 += pInc;
			m_cmdCurveTo.Data[0] = iVal2.ToString(TSAnnotation.NFI);
			m_cmdCurveTo.Data[2] = iVal3.ToString(TSAnnotation.NFI);
			m_cmdCurveTo.Data[4] = iVal4.ToString(TSAnnotation.NFI);
		}

		/// <summary>
		/// Mirrors IncX for the Y operands at the odd positions: MoveTo Data[1] and CurveTo
		/// Data[1], [3], [5].
		/// </summary>
		public override void IncY(int pInc)
		{
			int iVal = (int)double.Parse(m_cmdMoveTo.Data[1], TSAnnotation.NFI);
			iVal += pInc;
			m_cmdMoveTo.Data[1] = iVal.ToString(TSAnnotation.NFI);

			int iVal2 = (int)double.Parse(m_cmdCurveTo.Data[1], TSAnnotation.NFI);
			int iVal3 = (int)double.Parse(m_cmdCurveTo.Data[3], TSAnnotation.NFI);
			int iVal4 = (int)double.Parse(m_cmdCurveTo.Data[5], TSAnnotation.NFI);
			iVal2 += pInc;
			iVal3 += pInc;
			iVal4 += pInc;
			m_cmdCurveTo.Data[1] = iVal2.ToString(TSAnnotation.NFI);
			m_cmdCurveTo.Data[3] = iVal3.ToString(TSAnnotation.NFI);
			m_cmdCurveTo.Data[5] = iVal4.ToString(TSAnnotation.NFI);
		}

		public int PenWidth
		{
			set { m_cmdPenWidth.Data[0] = value.ToString(TSAnnotation.NFI); }
			// The getter uses int.Parse, so the operand must be whole-number text like the default
			// "1"; a decimal such as "1.5" would throw.
			get { return int.Parse(m_cmdPenWidth.Data[0], TSAnnotation.NFI); }
		}

		public int LineCap
		{
			set { m_cmdLineCap.Data[0] = value.ToString(TSAnnotation.NFI); }
			get { return int.Parse(m_cmdLineCap.Data[0], TSAnnotation.NFI); }
		}

		public System.Drawing.Color StrokeColor
		{
			set
			{
				System.Drawing.Color oColor = value;
				// Maps each 0–255 channel to 0–1 with four decimals; for example, R 128 becomes
				// "0.5020". Alpha is not stored.
				double fRed = ((double)oColor.R) / 255.0;
				double fGreen = ((double)oColor.G) / 255.0;
				double fBlue = ((double)oColor.B) / 255.0;
				m_cmdStrokeColor.Data[0] = fRed.ToString("F4", TSAnnotation.NFI);
				m_cmdStrokeColor.Data[1] = fGreen.ToString("F4", TSAnnotation.NFI);
				m_cmdStrokeColor.Data[2] = fBlue.ToString("F4", TSAnnotation.NFI);
			}
			get
			{
				// Reverses the mapping by multiplying by 255 and truncating: "0.5020" gives
				// 128.01, which becomes 128. FromArgb with three arguments returns an opaque
				// colour.
				int iRed = (int)(double.Parse(m_cmdStrokeColor.Data[0], TSAnnotation.NFI) * (double)255.0);
				int iGreen = (int)(double.Parse(m_cmdStrokeColor.Data[1], TSAnnotation.NFI) * (double)255.0);
				int iBlue = (int)(double.Parse(m_cmdStrokeColor.Data[2], TSAnnotation.NFI) * (double)255.0);
				return System.Drawing.Color.FromArgb(iRed, iGreen, iBlue);
			}
		}

		public System.Drawing.PointF Point1
		{
			set
			{
				System.Drawing.PointF oPoint = value;
				m_cmdMoveTo.Data[0] = oPoint.X.ToString("F4", TSAnnotation.NFI);
				m_cmdMoveTo.Data[1] = oPoint.Y.ToString("F4", TSAnnotation.NFI);
			}
			get
			{
				// Point1 is kept in MoveTo, while Control1, Control2 and Point2 are the CurveTo
				// operand pairs 0–1, 2–3 and 4–5.
				float pX = float.Parse(m_cmdMoveTo.Data[0], TSAnnotation.NFI);
				float pY = float.Parse(m_cmdMoveTo.Data[1], TSAnnotation.NFI);
				return new System.Drawing.PointF(pX, pY);
			}
		}

		public System.Drawing.PointF Control1
		{
			set
			{
				System.Drawing.PointF oPoint = value;
				m_cmdCurveTo.Data[0] = oPoint.X.ToString("F4", TSAnnotation.NFI);
				m_cmdCurveTo.Data[1] = oPoint.Y.ToString("F4", TSAnnotation.NFI);
			}
			get
			{
				float pX = float.Parse(m_cmdCurveTo.Data[0], TSAnnotation.NFI);
				float pY = float.Parse(m_cmdCurveTo.Data[1], TSAnnotation.NFI);
				return new System.Drawing.PointF(pX, pY);
			}
		}

		public System.Drawing.PointF Control2
		{
			set
			{
				System.Drawing.PointF oPoint = value;
				m_cmdCurveTo.Data[2] = oPoint.X.ToString("F4", TSAnnotation.NFI);
				m_cmdCurveTo.Data[3] = oPoint.Y.ToString("F4", TSAnnotation.NFI);
			}
			get
			{
				float pX = float.Parse(m_cmdCurveTo.Data[2], TSAnnotation.NFI);
				float pY = float.Parse(m_cmdCurveTo.Data[3], TSAnnotation.NFI);
				return new System.Drawing.PointF(pX, pY);
			}
		}

		public System.Drawing.PointF Point2
		{
			set
			{
				System.Drawing.PointF oPoint = value;
				m_cmdCurveTo.Data[4] = oPoint.X.ToString("F4", TSAnnotation.NFI);
				m_cmdCurveTo.Data[5] = oPoint.Y.ToString("F4", TSAnnotation.NFI);
			}
			get
			{
				float pX = float.Parse(m_cmdCurveTo.Data[4], TSAnnotation.NFI);
				float pY = float.Parse(m_cmdCurveTo.Data[5], TSAnnotation.NFI);
				return new System.Drawing.PointF(pX, pY);
			}
		}

		///////////////////////
		// TSObject Overrides

		public override bool XmlWrite(XmlTextWriter pXml)
		{
			try
			{
				// Any exception from the writer is caught and reported as false rather than
				// thrown.
				pXml.WriteStartElement(HL_CURVE);
				// The "Index" attribute carries the index that XmlRead parses back into m_iIndex.
				pXml.WriteAttributeString("Index", m_iIndex.ToString(TSAnnotation.NFI));
				m_cmdPenWidth.XmlWrite(pXml);
				m_cmdLineCap.XmlWrite(pXml);
				m_cmdStrokeColor.XmlWrite(pXml);
				m_cmdMoveTo.XmlWrite(pXml);
				m_cmdCurveTo.XmlWrite(pXml);
				m_cmdStroke.XmlWrite(pXml);
				pXml.WriteEndElement();
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public override bool XmlRead(XmlNode pNode)
		{
			try
			{
				// If the Index attribute is missing, GetNamedItem returns null and the dereference
				// throws, which the catch turns into false. Commands read before the failure keep
				// their new values.
				m_iIndex = int.Parse(pNode.Attributes.GetNamedItem("Index").Value, TSAnnotation.NFI);
				XmlNodeList oList = pNode.SelectNodes("Command");
				foreach (XmlNode oNode in oList)
				{
					int iCommand = int.Parse(oNode.Attributes.GetNamedItem("Index").Value, TSAnnotation.NFI);
					// A Command index outside 0–5 is skipped without error. A duplicate index is
					// read into the same command a second time.
					switch (iCommand)
					{
						case 0:
							m_cmdPenWidth.XmlRead(oNode);
							break;
						case 1:
							m_cmdLineCap.XmlRead(oNode);
							break;
						case 2:
							m_cmdStrokeColor.XmlRead(oNode);
							break;
						case 3:
							m_cmdMoveTo.XmlRead(oNode);
							break;
						case 4:
							m_cmdCurveTo.XmlRead(oNode);
							break;
						case 5:
							m_cmdStroke.XmlRead(oNode);
							break;
					}
				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public override bool TSChannelWrite(ATSChannel pChannel, CommandState pCommandState)
		{
			m_cmdPenWidth.TSChannelWrite(pChannel, pCommandState);
			m_cmdLineCap.TSChannelWrite(pChannel, pCommandState);
			m_cmdStrokeColor.TSChannelWrite(pChannel, pCommandState);
			m_cmdMoveTo.TSChannelWrite(pChannel, pCommandState);
			m_cmdCurveTo.TSChannelWrite(pChannel, pCommandState);
			// Only the Stroke command is written with this object's highlight flag. The flag is
			// cleared afterwards so it does not carry over to later objects that share
			// pCommandState. The method returns true in every case.
			pCommandState.HighLighted = HighLighted;
			m_cmdStroke.TSChannelWrite(pChannel, pCommandState);
			pCommandState.HighLighted = false;
			return true;
		}

		public override string Description { get { return "TSCURVE"; } }
		public override string TSType { get { return "TSCURVE"; } }
	}
}
