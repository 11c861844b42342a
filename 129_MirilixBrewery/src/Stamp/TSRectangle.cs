/*
 * Models a rectangle stamp as nine fixed commands: pen width, line join, stroke and fill colors, a
 * gradient, a draw origin, the rectangle itself, and two finishing commands for a filled or an
 * outlined shape. Properties edit the commands' text in place, storing colors as 0 to 1 fractions
 * and coordinates with six decimals. A cached RectangleF is kept for the description. Three flags
 * choose what gets replayed: the gradient is emitted only when enabled, and the fill flag picks
 * either the fill command or the outline command as the last step. XML saves the flags as
 * attributes and the commands by their index.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;

using Mirilix.Brewery;
using Mirilix.Brewery.PDFMark;

namespace Mirilix.Brewery.Stamp
{
	public class TSRectangle : TSObject
	{
		/// <summary>
		/// The command indexes 0 to 8 given in the constructors are what XmlRead matches against,
		/// so both constructors and the switch there must agree.
		/// </summary>
		private TSCommand m_penWidth;
		private TSCommand m_lineJoin;
		private TSCommand m_strokeColor;
		private TSCommand m_fillColor;
		private TSCommand m_gradient;
		private TSCommand m_rectangle;
		private TSCommand m_drawRectangle;
		private TSCommand m_fillRectangle;
		private TSCommand m_outline;
		/// <summary>
		/// The fill flag picks the finishing command, the outline flag is stored and copied into
		/// command text, and the gradient flag gates the gradient command.
		/// </summary>
		private bool m_bFill;
		private bool m_bOutline;
		private bool m_bGradient;
		/// <summary>
		/// A cached copy of the rectangle, used by Description; the Rect setter, IncX, IncY and
		/// XmlRead keep it updated.
		/// </summary>
		private RectangleF m_rectangle2;	

		/// <summary>
		/// Blank form used before XmlRead: every command is empty but carries its index, outline is
		/// on, and fill and gradient are off.
		/// </summary>
		public TSRectangle(int pIndex) : base(pIndex)
		{
			m_penWidth = new TSCommand(0);
			m_lineJoin = new TSCommand(1);
			m_strokeColor = new TSCommand(2);
			m_fillColor = new TSCommand(3);
			m_gradient = new TSCommand(4);
			m_drawRectangle = new TSCommand(5);
			m_rectangle = new TSCommand(6);
			m_outline = new TSCommand(7);
			m_fillRectangle = new TSCommand(8);

			m_bFill = false;
			m_bOutline = true;
			m_bGradient = false;
			m_rectangle2 = new RectangleF(0, 0, 0, 0);
		}

		public TSRectangle(int pIndex, RectangleF pRectangle, bool pFill) : base(pIndex)
		{
			m_rectangle2 = pRectangle;

			// Defaults are pen width 3, line join 0, and black stroke and fill.
			m_penWidth = new TSCommand(CMD.PENWIDTH, "3", 0);
			m_lineJoin = new TSCommand(CMD.LINEJOIN, "0", 1);
			m_strokeColor = new TSCommand(CMD.STROKECOLOR, "0.000,0.000,0.000", 2);
			m_fillColor = new TSCommand(CMD.FILLCOLOR, "0.000,0.000,0.000", 3);
			string x;
			string y;
			string w;
			string h;

			// Here w and h hold the right and bottom edges, not sizes. A rectangle at (10,20) of
			// size 30x40 gives 10, 20, 40, 60 as the gradient's first four values, followed by
			// fixed placeholder pairs.
			x = pRectangle.Location.X.ToString("0.000000", TSAnnotation.NFI);
			y = pRectangle.Location.Y.ToString("0.000000", TSAnnotation.NFI);
			w = (pRectangle.Location.X + pRectangle.Width).ToString("0.000000", TSAnnotation.NFI);
			h = (pRectangle.Location.Y + pRectangle.Height).ToString("0.000000", TSAnnotation.NFI);

			m_gradient = new TSCommand(CMD.GRADIENT, x + "," + y + "," + w + "," + h
				+ ",ax,0.000000,0.000000,ay,0.000000,0.000000,bx,1.000000,1.000000,by,1.000000,1.000000", 4);
			// The draw command carries only the origin, while the rectangle command carries both
			// origin and size.
			m_drawRectangle = new TSCommand(CMD.DRAWRECTANGLE, pRectangle.Location.X.ToString("0.000000", TSAnnotation.NFI) + 
				"," + pRectangle.Location.Y.ToString("0.000000", TSAnnotation.NFI), 5);
			m_rectangle = new TSCommand(CMD.RECTANGLE2, pRectangle.Location.X.ToString("0.000000", TSAnnotation.NFI) + "," + pRectangle.Location.Y.ToString("0.000000", TSAnnotation.NFI) + 
				"," + pRectangle.Width.ToString("0.000000", TSAnnotation.NFI) + "," + pRectangle.Height.ToString("0.000000", TSAnnotation.NFI), 6);
			// The outline command starts as false and the fill command as true,false. The Outline
			// setter later rewrites the first value of the fill command.
			m_outline = new TSCommand(CMD.RECTOUTLINE, "false", 7);
			m_fillRectangle = new TSCommand(CMD.FILLRECTANGLE, "true,false", 8);

			m_bFill = pFill;
			m_bOutline = true;
			m_bGradient = false;
		}

		/// <summary>
		/// Turns the gradient on with whatever values the gradient command already holds.
		/// </summary>
		public void SetGradient()
		{
			m_bGradient = true;
		}
		/// <summary>
		/// Overwrites the first ten values of the gradient command: two endpoints, then each
		/// color's RGB as fractions of 255, so a channel of 255 becomes 1.000000 and 51 becomes
		/// 0.200000. Alpha is not stored, and the gradient is switched on.
		/// </summary>
		public void SetGradient(PointF p1, PointF p2, Color c1, Color c2)
		{
			m_gradient.Data[0] = p1.X.ToString("0.000000", TSAnnotation.NFI);
			m_gradient.Data[1] = p1.Y.ToString("0.000000", TSAnnotation.NFI);
			m_gradient.Data[2] = p2.X.ToString("0.000000", TSAnnotation.NFI);
			m_gradient.Data[3] = p2.Y.ToString("0.000000", TSAnnotation.NFI);
			double r1 = (double)(c1.R) / (double)(255);
			double g1 = (double)(c1.G) / (double)(255);
			double b1 = (double)(c1.B) / (double)(255);
			double r2 = (double)(c2.R) / (double)(255);
			double g2 = (double)(c2.G) / (double)(255);
			double b2 = (double)(c2.B) / (double)(255);
			// Color1
			m_gradient.Data[4] = r1.ToString("0.000000", TSAnnotation.NFI);
			m_gradient.Data[5] = g1.ToString("0.000000", TSAnnotation.NFI);
			m_gradient.Data[6] = b1.ToString("0.000000", TSAnnotation.NFI);
			// Color2
			m_gradient.Data[7] = r2.ToString("0.000000", TSAnnotation.NFI);
			m_gradient.Data[8] = g2.ToString("0.000000", TSAnnotation.NFI);
			m_gradient.Data[9] = b2.ToString("0.000000", TSAnnotation.NFI);
			m_bGradient = true;
		}
		/// <summary>
		/// Keeps the gradient values and only stops them from being replayed.
		/// </summary>
		public void ClearGradient()
		{
			m_bGradient = false;
		}
		public bool Outline
		{
			// Besides setting the flag, writes True or False into the fill command's first value
			// and the gradient command's eleventh value, so both commands must hold at least that
			// many values.
			set
			{
				m_bOutline = value;
				m_fillRectangle.Data[0] = m_bOutline.ToString();
				m_gradient.Data[10] = m_bOutline.ToString();
			}
			get
			{
				return m_bOutline;
			}
		}
		/// <summary>
		/// Stored as text and parsed with Int32.Parse on every read, so the getter throws if the
		/// text is not a whole number.
		/// </summary>
		public int LineJoin
		{
			set
			{
				m_lineJoin.Data[0] = value.ToString(TSAnnotation.NFI);
			}
			get
			{
				return Int32.Parse(m_lineJoin.Data[0], TSAnnotation.NFI);
			}
		}
		/// <summary>
		/// Uses the same text round trip as LineJoin; the constructor's "3" reads back as 3.
		/// </summary>
		public int PenWidth
		{
			set
			{
				m_penWidth.Data[0] = value.ToString(TSAnnotation.NFI);
			}
			get
			{
				return Int32.Parse(m_penWidth.Data[0], TSAnnotation.NFI);
			}
		}
		/// <summary>
		/// The setter updates the cached m_rectangle2 and both commands, but the getter rebuilds
		/// the value only from the m_rectangle text. XmlRead refreshes m_rectangle2 from that
		/// text when it reads the rectangle command.
		/// </summary>
		public RectangleF Rect
		{
			set
			{
				RectangleF r = value;
				m_rectangle2 = r;
				m_drawRectangle.Data[0] = r.X.ToString("0.000000", TSAnnotation.NFI);
				m_drawRectangle.Data[1] = r.Y.ToString("0.000000", TSAnnotation.NFI);
				m_rectangle.Data[0] = r.X.ToString("0.000000", TSAnnotation.NFI);
				m_rectangle.Data[1] = r.Y.ToString("0.000000", TSAnnotation.NFI);
				m_rectangle.Data[2] = r.Width.ToString("0.000000", TSAnnotation.NFI);
				m_rectangle.Data[3] = r.Height.ToString("0.000000", TSAnnotation.NFI);
			}
			get
			{
				float x = Single.Parse(m_rectangle.Data[0], TSAnnotation.NFI);
				float y = Single.Parse(m_rectangle.Data[1], TSAnnotation.NFI);
				float w = Single.Parse(m_rectangle.Data[2], TSAnnotation.NFI);
				float h = Single.Parse(m_rectangle.Data[3], TSAnnotation.NFI);
				return new RectangleF(x, y, w, h);
			}
		}
		public Color StrokeColor
		{
			set
			{
				// Each channel becomes a fraction of 255 with six decimals, so 128 gives 0.501961.
				// Alpha is dropped.
				Color c = value;
				double r = (double)(c.R) / (double)(255);
				double g = (double)(c.G) / (double)(255);
				double b = (double)(c.B) / (double)(255);
				m_strokeColor.Data[0] = r.ToString("0.000000", TSAnnotation.NFI);
				m_strokeColor.Data[1] = g.ToString("0.000000", TSAnnotation.NFI);
				m_strokeColor.Data[2] = b.ToString("0.000000", TSAnnotation.NFI);
			}
			// Each channel is rounded to the nearest step. For example, 0.007843 * 255 = 1.99996
			// gives 2. A stored value above 1 makes Color.FromArgb throw.
			get
			{
				int r = (int)Math.Round(Double.Parse(m_strokeColor.Data[0], TSAnnotation.NFI) * 255);
				int g = (int)Math.Round(Double.Parse(m_strokeColor.Data[1], TSAnnotation.NFI) * 255);
				int b = (int)Math.Round(Double.Parse(m_strokeColor.Data[2], TSAnnotation.NFI) * 255);
				return Color.FromArgb(r, g, b);
			}
		}
		public Color FillColor
		{
			set
			{
				// Uses the same conversion as StrokeColor, and the getter rounds back the same
				// way: 0.501961 * 255 = 128.00006, which rounds to 128, so the value survives the
				// round trip.
				Color c = value;
				double r = (double)(c.R) / (double)(255);
				double g = (double)(c.G) / (double)(255);
				double b = (double)(c.B) / (double)(255);
				m_fillColor.Data[0] = r.ToString("0.000000", TSAnnotation.NFI);
				m_fillColor.Data[1] = g.ToString("0.000000", TSAnnotation.NFI);
				m_fillColor.Data[2] = b.ToString("0.000000", TSAnnotation.NFI);
			}
			get
			{
				int r = (int)Math.Round(Double.Parse(m_fillColor.Data[0], TSAnnotation.NFI) * 255);
				int g = (int)Math.Round(Double.Parse(m_fillColor.Data[1], TSAnnotation.NFI) * 255);
				int b = (int)Math.Round(Double.Parse(m_fillColor.Data[2], TSAnnotation.NFI) * 255);
				return Color.FromArgb(r, g, b);
			}
		}
		/// <summary>
		/// Only changes which finishing command GDIWrite and PDFWriter replay; no command text
		/// changes.
		/// </summary>
		public bool Fill
		{
			set
			{
				m_bFill = value;
			}
			get
			{
				return m_bFill;
			}
		}
		public override string Description // use to create list of commands within scratch pad
		{
			get
			{
				// Built from the cached rectangle using the current culture's two-decimal format,
				// not from the command text.
				string desc;
				desc = "Rect=(" + m_rectangle2.X.ToString("0.00") + "," +
					m_rectangle2.Y.ToString("0.00") + "," +
					m_rectangle2.Width.ToString("0.00") + "," +
					m_rectangle2.Height.ToString("0.00");
				return desc;
			}
		}
		public override string TSType
		{
			// used when writing xml to identify class type
			get
			{
				return TAGS.RECTANGLE;
			}
		}

		public override void IncX(int pInc)
		{
			// should parse double but will round to int. If move by a 0.5 then the float and text values will be off. So here to avoid
			// drift just round to int for now. Not a very powerful approach since it won't work with zoom nor resolution
			int x = (int)(Double.Parse(m_drawRectangle.Data[0], TSAnnotation.NFI));
			x = x + pInc;
			m_rectangle2.X = m_rectangle2.X + pInc;
			m_drawRectangle.Data[0] = x.ToString(TSAnnotation.NFI);
			m_rectangle.Data[0] = x.ToString(TSAnnotation.NFI);
		}
		public override void IncY(int pInc)
		{
			// should parse double but will round to int. If move by a 0.5 then the float and text values will be off. So here to avoid
			// drift just round to int for now. Not a very powerful approach since it won't work with zoom nor resolution
			int y = (int)(Double.Parse(m_drawRectangle.Data[1], TSAnnotation.NFI));
			y = y + pInc;
			m_rectangle2.Y = m_rectangle2.Y + pInc;
			m_drawRectangle.Data[1] = y.ToString(TSAnnotation.NFI);
			m_rectangle.Data[1] = y.ToString(TSAnnotation.NFI);
		}
		public override bool XmlWrite(XmlTextWriter pXml)
		{
			try
			{
				pXml.WriteStartElement(TAGS.RECTANGLE);
				pXml.WriteAttributeString(TAGS.INDEX, m_iIndex.ToString(TSAnnotation.NFI));
				// The flags are written as True or False attributes, which Boolean.Parse in
				// XmlRead accepts.
				pXml.WriteAttributeString(TAGS.FILL, m_bFill.ToString());
				pXml.WriteAttributeString(TAGS.OUTLINE, m_bOutline.ToString());
				pXml.WriteAttributeString(TAGS.GRADIENT, m_bGradient.ToString());
				// The write order differs from index order for the last commands; XmlRead does not
				// depend on position because it dispatches on each command's index.
				m_penWidth.XmlWrite(pXml);
				m_lineJoin.XmlWrite(pXml);
				m_strokeColor.XmlWrite(pXml);
				m_fillColor.XmlWrite(pXml);
				m_gradient.XmlWrite(pXml);
				m_drawRectangle.XmlWrite(pXml);
				m_rectangle.XmlWrite(pXml);
				m_fillRectangle.XmlWrite(pXml);
				m_outline.XmlWrite(pXml);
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
			bool b;
			try
			{
				// A missing attribute makes GetNamedItem return null, so the read fails and
				// returns false. Fields set before the failure keep their new values.
				m_iIndex = Int32.Parse(pNode.Attributes.GetNamedItem(TAGS.INDEX).Value, TSAnnotation.NFI);
				m_bFill = Boolean.Parse(pNode.Attributes.GetNamedItem(TAGS.FILL).Value);
				m_bOutline = Boolean.Parse(pNode.Attributes.GetNamedItem(TAGS.OUTLINE).Value);
				m_bGradient = Boolean.Parse(pNode.Attributes.GetNamedItem(TAGS.GRADIENT).Value);

				XmlNodeList nCommands = pNode.SelectNodes(TAGS.COMMAND);
				foreach (XmlNode nCommand in nCommands)
				{
					int index = Int32.Parse(nCommand.Attributes.GetNamedItem(TAGS.INDEX).Value, TSAnnotation.NFI);
					switch (index)
					{
						case 0:
							m_penWidth.XmlRead(nCommand);
							break;
						case 1:
							m_lineJoin.XmlRead(nCommand);
							break;
						case 2:
							m_strokeColor.XmlRead(nCommand);
							break;
						case 3:
							m_fillColor.XmlRead(nCommand);
							break;
						case 4:
							m_gradient.XmlRead(nCommand);
							break;
						case 5:
							m_drawRectangle.XmlRead(nCommand);
							break;
						case 6:
							m_rectangle.XmlRead(nCommand);
							// Refreshes the cache from the text just read so that Description
							// matches the loaded rectangle.
							m_rectangle2 = Rect;
							break;
						case 7:
							m_outline.XmlRead(nCommand);
							break;
						case 8:
							m_fillRectangle.XmlRead(nCommand);
							break;
						// Unknown indexes are ignored.
						default:
							break;
					}
				}
				b = true;
			}
			catch (Exception)
			{
				b = false;
			}

			return b;
		}
		public override bool GDIWrite(Graphics pGraphics, CommandState pCommandState)
		{
			// State commands run before the shape commands, and PDFWriter keeps this same order.
			m_penWidth.GDIWrite(pGraphics, pCommandState);
			m_lineJoin.GDIWrite(pGraphics, pCommandState);
			m_strokeColor.GDIWrite(pGraphics, pCommandState);
			m_fillColor.GDIWrite(pGraphics, pCommandState);
			if(m_bGradient)
			{
				m_gradient.GDIWrite(pGraphics, pCommandState);
			}
			m_drawRectangle.GDIWrite(pGraphics, pCommandState);
			m_rectangle.GDIWrite(pGraphics, pCommandState);
			// The finishing command runs with this object's own highlight flag. The flag is reset
			// to false afterwards, so the shared command state does not carry it on to later
			// drawing.
			pCommandState.HighLighted = HighLighted; // normal setting

			if(m_bFill)
			{
				m_fillRectangle.GDIWrite(pGraphics, pCommandState);
			}
			else
			{
				m_outline.GDIWrite(pGraphics, pCommandState);
			}

			pCommandState.HighLighted = false;
			// The results of the individual commands are not checked; this always returns true.
			return true;
		}
		public override bool PDFWriter(AppearanceStream pApStream, CommandState pCommandState)
		{
			// Follows the same sequence as GDIWrite without the highlight handling, and also
			// returns true whatever the commands return.
			m_penWidth.PDFWriter(pApStream, pCommandState);
			m_lineJoin.PDFWriter(pApStream, pCommandState);
			m_strokeColor.PDFWriter(pApStream, pCommandState);
			m_fillColor.PDFWriter(pApStream, pCommandState);
			if(m_bGradient)
			{
				m_gradient.PDFWriter(pApStream, pCommandState);
			}
			m_drawRectangle.PDFWriter(pApStream, pCommandState);
			m_rectangle.PDFWriter(pApStream, pCommandState);

			if(m_bFill)
			{
				m_fillRectangle.PDFWriter(pApStream, pCommandState);
			}
			else
			{
				m_outline.PDFWriter(pApStream, pCommandState);
			}
			return true;
		}
	}
}
