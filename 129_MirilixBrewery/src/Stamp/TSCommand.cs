using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Web;
using System.Xml;

using Mirilix.Brewery.PDFMark;

namespace Mirilix.Brewery.Stamp
{
	/// <summary>
	/// One drawing command of a stamp element: a name, its values (Data) and its index among the
	/// element's commands. In XML it is &lt;TS_Command Index=".." Name=".." Data=".."/&gt;; the
	/// values are separated by spaces or commas. The command draws itself: GDIWrite onto a
	/// Graphics (y counted up from the bottom of the stamp's box), PDFWriter into the PDFMark
	/// appearance stream.
	/// </summary>
	public class TSCommand : IComparable, ITSStream
	{
		private static readonly char[] SEPARATORS = new char[] { ' ', ',' };

		private string m_sName;
		private string[] m_aData;
		private int m_iIndex;

		public TSCommand(int pIndex)
		{
			m_sName = "";
			m_aData = new string[0];
			m_iIndex = pIndex;
		}

		public TSCommand(CommandType pIndex) : this((int)pIndex)
		{
		}

		public TSCommand(string pName, string pData, int pIndex)
		{
			m_sName = pName;
			m_aData = Split(pData);
			m_iIndex = pIndex;
		}

		public TSCommand(string pName, string pData, CommandType pIndex) : this(pName, pData, (int)pIndex)
		{
		}

		private static string[] Split(string pData)
		{
			return pData == null ? new string[0] : pData.Split(SEPARATORS, StringSplitOptions.RemoveEmptyEntries);
		}

		public string Name
		{
			get { return m_sName; }
		}

		public string[] Data
		{
			get { return m_aData; }
		}

		public int Index
		{
			get { return m_iIndex; }
			set { m_iIndex = value; }
		}

		/// <summary>
		/// Commands sort by their index, which is their drawing order.
		/// </summary>
		public int CompareTo(object obj)
		{
			return m_iIndex.CompareTo(((TSCommand)obj).m_iIndex);
		}

		public bool XmlWrite(XmlTextWriter pXml)
		{
			try
			{
				pXml.WriteStartElement(TSAnnotation.ST_COMMANDENTRY);
				pXml.WriteAttributeString("Index", m_iIndex.ToString(TSAnnotation.NFI));
				pXml.WriteAttributeString("Name", m_sName);
				pXml.WriteAttributeString("Data", string.Join(" ", m_aData));
				pXml.WriteEndElement();
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public bool XmlRead(XmlNode pNode)
		{
			try
			{
				m_iIndex = int.Parse(pNode.Attributes.GetNamedItem("Index").Value, TSAnnotation.NFI);
				m_sName = pNode.Attributes.GetNamedItem("Name").Value;
				XmlNode oData = pNode.Attributes.GetNamedItem("Data");
				m_aData = Split(oData == null ? null : oData.Value);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		private double D(int i)
		{
			return double.Parse(m_aData[i], TSAnnotation.NFI);
		}

		private float F(int i)
		{
			return (float)D(i);
		}

		/// <summary>
		/// A missing or non-boolean value counts as false.
		/// </summary>
		private bool B(int i)
		{
			bool b;
			return m_aData.Length > i && bool.TryParse(m_aData[i], out b) && b;
		}

		/// <summary>
		/// "fill" sets the fill colour when its first value is a number, and paints the path when
		/// it is a flag (the outline flag, as the ellipse writes it after its curves).
		/// </summary>
		private bool IsPaint()
		{
			bool b;
			return m_aData.Length > 0 && bool.TryParse(m_aData[0], out b);
		}

		/// <summary>
		/// RGB values 0..1 to a colour with the given alpha (0..255).
		/// </summary>
		private Color RGB(int i, int pAlpha)
		{
			return Color.FromArgb(pAlpha, Channel(D(i)), Channel(D(i + 1)), Channel(D(i + 2)));
		}

		private static int Channel(double pValue)
		{
			return Math.Max(0, Math.Min(255, (int)(pValue * 255)));
		}

		private string Text(int i)
		{
			return m_aData.Length > i ? HttpUtility.UrlDecode(m_aData[i]) : "";
		}

		/// <summary>
		/// A point of the stamp (y up from the bottom of its box) on the Graphics.
		/// </summary>
		private static PointF ToGDI(CommandState pCommandState, float pX, float pY)
		{
			return new PointF(pX, pCommandState.TranslateY(pY));
		}

		/// <summary>
		/// The PDF matrix a b c d e f as a GDI matrix on the flipped (y down) coordinates.
		/// </summary>
		private Matrix ToGDIMatrix(CommandState pCommandState)
		{
			float h = pCommandState.Height;
			return new Matrix(F(0), -F(1), -F(2), F(3), F(2) * h + F(4), h - F(3) * h - F(5));
		}

		public bool GDIWrite(Graphics pGraphics, CommandState pCommandState)
		{
			try
			{
				switch (m_sName)
				{
					case COMMAND.RECTANGLE:
						pCommandState.Width = F(2);
						pCommandState.Height = F(3);
						break;
					case "TSMatrix":
					case "Matrix":
						pGraphics.MultiplyTransform(ToGDIMatrix(pCommandState));
						break;
					case "cm":
						if (m_aData.Length < 6)
						{
							// The image's position.
							pCommandState.MoveTo = ToGDI(pCommandState, F(0), F(1));
						}
						else
						{
							pCommandState.ImageMatrix.Multiply(new Matrix(F(0), F(1), F(2), F(3), F(4), F(5)), MatrixOrder.Prepend);
						}
						break;
					case "im":
						DrawImage(pGraphics, pCommandState, Text(0));
						break;
					case CMD.GRAPHICSSTATE:
						pCommandState.StrokeAlpha = Channel(D(1));
						pCommandState.FillAlpha = Channel(D(2));
						pCommandState.StrokePen.Color = Color.FromArgb(pCommandState.StrokeAlpha, pCommandState.StrokePen.Color);
						if (pCommandState.FillBrush is SolidBrush)
						{
							pCommandState.FillBrush = new SolidBrush(Color.FromArgb(pCommandState.FillAlpha, ((SolidBrush)pCommandState.FillBrush).Color));
						}
						break;
					case "ColorStroke":
					case "color":
					case CMD.STROKECOLOR:
						pCommandState.StrokePen.Color = RGB(0, pCommandState.StrokeAlpha);
						break;
					case "ColorFill":
					case "SetColor":
					case CMD.FILLCOLOR:
						pCommandState.FillBrush = new SolidBrush(RGB(0, pCommandState.FillAlpha));
						break;
					case "G":
						pCommandState.StrokePen.Color = Color.FromArgb(pCommandState.StrokeAlpha, Channel(D(0)), Channel(D(0)), Channel(D(0)));
						break;
					case "g":
						pCommandState.FillBrush = new SolidBrush(Color.FromArgb(pCommandState.FillAlpha, Channel(D(0)), Channel(D(0)), Channel(D(0))));
						break;
					case CMD.PENWIDTH:
					case "pen":
						pCommandState.StrokePen.Width = F(0);
						break;
					case CMD.LINECAP:
						SetLineCap(pCommandState.StrokePen, (int)D(0));
						break;
					case CMD.LINEJOIN:
						SetLineJoin(pCommandState.StrokePen, (int)D(0));
						break;
					case "dash":
						// Fewer than two lengths draw a solid line.
						if (m_aData.Length < 2)
						{
							pCommandState.StrokePen.DashStyle = DashStyle.Solid;
						}
						else
						{
							float[] pattern = new float[m_aData.Length];
							for (int i = 0; i < pattern.Length; i++)
							{
								pattern[i] = Math.Max(0.1f, F(i));
							}
							pCommandState.StrokePen.DashPattern = pattern;
						}
						break;
					case CMD.GRADIENT:
					case "FillColor1":
						pCommandState.FillBrush = new LinearGradientBrush(ToGDI(pCommandState, F(0), F(1)), ToGDI(pCommandState, F(2), F(3)), RGB(4, pCommandState.FillAlpha), RGB(7, pCommandState.FillAlpha));
						break;
					case COMMAND.MOVETO:
					case CMD.DRAWRECTANGLE:
					case "m":
						pCommandState.MoveTo = ToGDI(pCommandState, F(0), F(1));
						break;
					case COMMAND.LINETO:
					{
						PointF to = ToGDI(pCommandState, F(0), F(1));
						pCommandState.GraphicsGraphicsPath.AddLine(pCommandState.MoveTo, to);
						pCommandState.MoveTo = to;
						break;
					}
					case "c":
					case "Control":
					{
						PointF to = ToGDI(pCommandState, F(4), F(5));
						pCommandState.GraphicsGraphicsPath.AddBezier(pCommandState.MoveTo, ToGDI(pCommandState, F(0), F(1)), ToGDI(pCommandState, F(2), F(3)), to);
						pCommandState.MoveTo = to;
						break;
					}
					case CMD.RECTANGLE2:
						// The corner (x, y) is the bottom left, so the top is y + height.
						pCommandState.GraphicsGraphicsPath.AddRectangle(new RectangleF(F(0), pCommandState.TranslateY(F(1)) - F(3), F(2), F(3)));
						break;
					case COMMAND.HIGHLIGHT_STROKE_COLOR:
					case "no":
						Stroke(pGraphics, pCommandState, false);
						break;
					case CMD.RECTOUTLINE:
						Stroke(pGraphics, pCommandState, B(0));
						break;
					case CMD.FILLRECTANGLE:
						Fill(pGraphics, pCommandState, B(0));
						break;
					case "fill":
						if (IsPaint())
						{
							Fill(pGraphics, pCommandState, B(0));
						}
						else
						{
							pCommandState.FillBrush = new SolidBrush(RGB(0, pCommandState.FillAlpha));
						}
						break;
					case "SetFont":
						pCommandState.TextFont = new Font(Text(2), F(3), GraphicsUnit.Pixel);
						// DrawString places text by its top, so the size is taken off the baseline.
						pCommandState.MoveToText = new PointF(F(0), pCommandState.TranslateY(F(1)) - pCommandState.TextFont.Size);
						break;
					case "TextLine":
						pGraphics.DrawString(Text(0), pCommandState.TextFont, pCommandState.FillBrush, pCommandState.MoveToText);
						break;
					case "SetEOL":
						pCommandState.MoveToText = new PointF(pCommandState.MoveToText.X, pCommandState.MoveToText.Y + pCommandState.TextFont.Height);
						break;
					case "q":
					case "F":
						break;
					default:
						return false;
				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		private static void SetLineCap(Pen pPen, int pLineCap)
		{
			switch (pLineCap)
			{
				case 0:
					pPen.StartCap = LineCap.Flat;
					pPen.EndCap = LineCap.Flat;
					break;
				case 1:
					pPen.StartCap = LineCap.Round;
					pPen.EndCap = LineCap.Round;
					break;
				case 2:
					pPen.StartCap = LineCap.Square;
					pPen.EndCap = LineCap.Square;
					break;
			}
		}

		private static void SetLineJoin(Pen pPen, int pLineJoin)
		{
			switch (pLineJoin)
			{
				case 0:
					pPen.LineJoin = LineJoin.MiterClipped;
					break;
				case 1:
					pPen.LineJoin = LineJoin.Round;
					break;
				case 2:
					pPen.LineJoin = LineJoin.Bevel;
					break;
			}
		}

		/// <summary>
		/// Strokes the path and starts a new one.
		/// </summary>
		private static void Stroke(Graphics pGraphics, CommandState pCommandState, bool pClosePath)
		{
			if (pClosePath)
			{
				pCommandState.GraphicsGraphicsPath.CloseFigure();
			}
			pGraphics.DrawPath(pCommandState.StrokePen, pCommandState.GraphicsGraphicsPath);
			HighLight(pGraphics, pCommandState);
			pCommandState.GraphicsGraphicsPath = new GraphicsPath();
		}

		/// <summary>
		/// Fills the path, strokes its closed outline when asked, and starts a new path.
		/// </summary>
		private static void Fill(Graphics pGraphics, CommandState pCommandState, bool pStroke)
		{
			pGraphics.FillPath(pCommandState.FillBrush, pCommandState.GraphicsGraphicsPath);
			if (pStroke)
			{
				pCommandState.GraphicsGraphicsPath.CloseFigure();
				pGraphics.DrawPath(pCommandState.StrokePen, pCommandState.GraphicsGraphicsPath);
			}
			HighLight(pGraphics, pCommandState);
			pCommandState.GraphicsGraphicsPath = new GraphicsPath();
		}

		/// <summary>
		/// A highlighted element gets a yellow mark on its path points (at most about ten).
		/// </summary>
		private static void HighLight(Graphics pGraphics, CommandState pCommandState)
		{
			if (!pCommandState.HighLighted || pCommandState.GraphicsGraphicsPath.PointCount == 0)
			{
				return;
			}
			PointF[] points = pCommandState.GraphicsGraphicsPath.PathPoints;
			int step = Math.Max(1, points.Length / 10);
			for (int i = 0; i < points.Length; i += step)
			{
				pGraphics.FillEllipse(Brushes.Yellow, points[i].X - 4, points[i].Y - 4, 8, 8);
				pGraphics.DrawEllipse(Pens.Black, points[i].X - 4, points[i].Y - 4, 8, 8);
			}
		}

		/// <summary>
		/// Draws the image file onto the unit square that the image matrix ("cm" commands since
		/// the last image) places, then resets that matrix. With a transparent colour set, that
		/// colour is left out.
		/// </summary>
		private static void DrawImage(Graphics pGraphics, CommandState pCommandState, string pFileName)
		{
			PointF[] corners = new PointF[] { new PointF(0, 1), new PointF(1, 1), new PointF(0, 0) };
			pCommandState.ImageMatrix.TransformPoints(corners);
			pCommandState.ImageMatrix = new Matrix();
			for (int i = 0; i < corners.Length; i++)
			{
				corners[i] = ToGDI(pCommandState, corners[i].X, corners[i].Y);
			}

			using (System.IO.FileStream stream = System.IO.File.OpenRead(pFileName))
			using (Image image = Image.FromStream(stream))
			{
				if (pCommandState.TransparentColorSet)
				{
					Color key = Color.FromArgb(pCommandState.TransparentColorR, pCommandState.TransparentColorG, pCommandState.TransparentColorB);
					using (ImageAttributes attributes = new ImageAttributes())
					{
						attributes.SetColorKey(key, key);
						pGraphics.DrawImage(image, corners, new RectangleF(0, 0, image.Width, image.Height), GraphicsUnit.Pixel, attributes);
					}
				}
				else
				{
					pGraphics.DrawImage(image, corners);
				}
			}
		}

		public bool PDFWriter(AppearanceStream pApStream, CommandState pCommandState)
		{
			try
			{
				switch (m_sName)
				{
					case COMMAND.RECTANGLE:
						pApStream.SetAPBox(D(0), D(1), D(0) + D(2), D(1) + D(3));
						break;
					case "TSMatrix":
						pApStream.SetAPMatrix(D(0), D(1), D(2), D(3), D(4), D(5));
						break;
					case "Matrix":
						pApStream.SetCM(D(0), D(1), D(2), D(3), D(4), D(5));
						break;
					case "cm":
						// The two-value form is the image's position, which the matrices that follow
						// carry to the page.
						if (m_aData.Length >= 6)
						{
							pApStream.SetCM(D(0), D(1), D(2), D(3), D(4), D(5));
						}
						break;
					case "q":
						pApStream.PushGraphicsState();
						break;
					case "im":
						pApStream.DoPutImage(Text(0));
						break;
					case "F":
						// The image's filter ends the image that "q" opened.
						pApStream.PopGraphicsState();
						break;
					case CMD.GRAPHICSSTATE:
						pApStream.SetGraphicsState((int)D(0), D(1), D(2), B(3));
						break;
					case "ColorStroke":
					case "color":
					case CMD.STROKECOLOR:
						pApStream.SetColorStroke(D(0), D(1), D(2));
						break;
					case "ColorFill":
					case "SetColor":
					case CMD.FILLCOLOR:
						pApStream.SetColorFill(D(0), D(1), D(2));
						break;
					case "G":
						pApStream.SetGrayStroke(D(0));
						break;
					case "g":
						pApStream.SetGrayFill(D(0));
						break;
					case CMD.PENWIDTH:
					case "pen":
						pApStream.SetPenWidth(D(0));
						break;
					case CMD.LINECAP:
						pApStream.SetLineCap((int)D(0));
						break;
					case CMD.LINEJOIN:
						pApStream.SetLineJoin((int)D(0));
						break;
					case "dash":
						pApStream.UserCommand((m_aData.Length < 2 ? "[]" : "[" + string.Join(" ", m_aData) + "]") + " 0 d");
						break;
					case CMD.GRADIENT:
					case "FillColor1":
						pApStream.SetAxialGradient(new PointF(F(0), F(1)), new PointF(F(2), F(3)), RGB(4, 255), RGB(7, 255), B(10));
						break;
					case COMMAND.MOVETO:
					case CMD.DRAWRECTANGLE:
					case "m":
						pApStream.DrawMoveTo(D(0), D(1));
						break;
					case COMMAND.LINETO:
						pApStream.DrawLineTo(D(0), D(1));
						break;
					case "c":
					case "Control":
						pApStream.DrawCurveTo(D(0), D(1), D(2), D(3), D(4), D(5));
						break;
					case CMD.RECTANGLE2:
						pApStream.DrawRect(D(0), D(1), D(2), D(3));
						break;
					case COMMAND.HIGHLIGHT_STROKE_COLOR:
					case "no":
						pApStream.Stroke(false);
						break;
					case CMD.RECTOUTLINE:
						pApStream.Stroke(B(0));
						break;
					case CMD.FILLRECTANGLE:
						pApStream.Fill(B(0), true);
						break;
					case "fill":
						if (IsPaint())
						{
							pApStream.Fill(B(0), true);
						}
						else
						{
							pApStream.SetColorFill(D(0), D(1), D(2));
						}
						break;
					case "SetFont":
						pApStream.TextBegin(D(0), D(1), Text(2), D(3));
						break;
					case "TextLine":
						pApStream.TextWrite(Text(0));
						break;
					case "SetEOL":
						pApStream.TextEnd();
						break;
					default:
						pApStream.UserCommand((m_sName + " " + string.Join(" ", m_aData)).Trim());
						break;
				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
