/*
 * Builds an ellipse stamp as a move-to command followed by cubic Bezier curve commands, next to
 * pen, dash, stroke colour, fill colour and gradient commands, all held as TSCommand objects whose
 * Data strings are the real state. Properties and IncX/IncY parse and rewrite those strings in
 * place. XmlWrite and XmlRead store the commands under an Ellipse element: indices 0 to 5 go to
 * the six setting commands and any other index goes to the curve list. GDIWrite and PDFWriter
 * replay the commands in a fixed order and end with a fill or no-fill command. m_iStandInIndex is
 * the shared counter that gives each newly made command its index.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Xml;
namespace Mirilix.Brewery.Stamp
{
	public class TSEllipse : TSObject
	{
		/// <summary>
		/// The "m" command, index 0, holds the start point as Data[0] (x) and Data[1] (y); it must
		/// be replayed before the curves, which continue from it.
		/// </summary>
		private TSCommand m_oPath;

		private TSCommand m_oPenWidth;

		private TSCommand m_oDash;

		private TSCommand m_oStokeColor;

		private TSCommand m_oFillColor;

		private TSCommand m_oGradient;

		/// <summary>
		/// The "c" curve commands, each with six coordinates x1 y1 x2 y2 x3 y3 in Data[0..5], in
		/// the order they are drawn.
		/// </summary>
		private ArrayList m_aPathTail;

		private bool m_bFill;

		/// <summary>
		/// When true, the gradient command is replayed in GDIWrite and PDFWriter; it is written to
		/// XML either way.
		/// </summary>
		private bool m_bShadeFlag;

		/// <summary>
		/// Backs Outline; its "True"/"False" text also goes into gradient Data[10] and into the
		/// data of the fill command that ends each draw.
		/// </summary>
		private bool m_bEllipseFlag;

		/// <summary>
		/// The centre as passed in, shifted by IncX/IncY; it is used only by Description.
		/// </summary>
		private PointF m_ptStart;

		private float m_fA;

		private float m_fB;

		/// <summary>
		/// The next free command index. Indices 0 to 5 belong to the setting commands, so the
		/// counter starts at 6 after construction and after a complete XmlRead.
		/// </summary>
		private int m_iStandInIndex;

		/// <summary>
		/// Makes empty commands with the fixed indices 0 to 5, ready to be filled by XmlRead; the
		/// curve list starts empty.
		/// </summary>
		public TSEllipse(int pIndex) : base(pIndex)
		{
			this.m_oPath = new TSCommand(0);
			this.m_oPenWidth = new TSCommand(1);
			this.m_oDash = new TSCommand(2);
			this.m_oStokeColor = new TSCommand(3);
			this.m_oFillColor = new TSCommand(4);
			this.m_oGradient = new TSCommand(5);
			this.m_iStandInIndex = 6;
			this.m_aPathTail = new ArrayList();
			this.m_bFill = false;
			this.m_ptStart = new PointF(0f, 0f);
			this.m_fA = 0f;
			this.m_fB = 0f;
		}

		/// <summary>
		/// Approximates the ellipse with pN cubic segments: it builds them around the origin,
		/// rotates them by pAngle (radians, since Math.Cos is used), moves them to pCenter, and
		/// stores the result as one "m" command plus pN "c" commands.
		/// </summary>
		public TSEllipse(int pIndex, PointF pCenter, float pA, float pB, float pAngle, int pN, bool pFill) : base(pIndex)
		{
			this.m_ptStart = pCenter;
			this.m_fA = pA;
			this.m_fB = pB;
			this.m_iStandInIndex = 0;
			this.m_aPathTail = new ArrayList();
			this.m_oPenWidth = new TSCommand("pen", "1", 1);
			this.m_oDash = new TSCommand("dash", "1", 2);
			this.m_oStokeColor = new TSCommand("color", "0 0 0 1", 3);
			this.m_oFillColor = new TSCommand("fill", "1 0 0 0", 4);
			this.m_oGradient = new TSCommand("gradient", "0 0 100 100 0 0 0 0 1 0 0 0 0 0 0 1 true", 5);
			this.m_iStandInIndex = 6;
			// Each segment spans 2*halfSegment = 2π/pN. For pN = 4 that is π/2, so controlFactor =
			// 4/3·tan(π/8) ≈ 0.5523.
			double halfSegment = 3.1415926535897931 / (double)pN;
			// This factor depends on pN through the segment angle, so the control-arm length
			// matches the segment count.
			double controlFactor = 4.0 / 3.0 * Math.Tan(halfSegment / 2.0);
			// The layout is anchor, control after, control before the next anchor, repeated; the
			// last slot repeats point 0 to close the curve. For pN = 4 the length is 13, with
			// anchors at 0, 3, 6 and 9.
			PointF[] points = new PointF[pN * 3 + 1];
			PointF[] rotated = new PointF[pN * 3 + 1];
			for (int i = 0; i < pN; i++)
			{
				double angle = (double)i * (2.0 * halfSegment);
				double cos = Math.Cos(angle);
				double sin = Math.Sin(angle);
				int anchor = i * 3;
				// The control point before anchor 0 belongs to the last segment, so it wraps to
				// slot pN*3-1 (11 when pN = 4).
				int previous;
				if (anchor == 0)
				{
					previous = pN * 3 - 1;
				}
				else
				{
					previous = anchor - 1;
				}
				points[anchor] = new PointF(pA * (float)cos, pB * (float)sin);
				// sin and cos are reused here as the scaled tangent (-a·sin t, b·cos t) of x =
				// a·cos t, y = b·sin t.
				sin = controlFactor * pA * sin;
				cos = controlFactor * pB * cos;
				// The incoming control sits behind the anchor along the tangent and the outgoing
				// control sits ahead of it, so neighbouring segments join smoothly.
				points[previous] = new PointF(points[anchor].X + (float)sin, points[anchor].Y - (float)cos);
				points[anchor + 1] = new PointF(points[anchor].X - (float)sin, points[anchor].Y + (float)cos);
			}
			// Closes the last segment on the first anchor.
			points[pN * 3] = points[0];
			// The rotation is applied around the origin before the move to pCenter, so the ellipse
			// turns about its own centre.
			double cosRotation = Math.Cos((double)pAngle);
			double sinRotation = Math.Sin((double)pAngle);
			for (int j = 0; j < rotated.Length; j++)
			{
				rotated[j] = new PointF(points[j].X * (float)cosRotation - points[j].Y * (float)sinRotation + pCenter.X, points[j].X * (float)sinRotation + points[j].Y * (float)cosRotation + pCenter.Y);
			}
			// Coordinates are stored as text with at most three decimals, so every later edit
			// works on values rounded to 0.001.
			this.m_oPath = new TSCommand("m", rotated[0].X.ToString("0.###", TSAnnotation.NFI) + " " + rotated[0].Y.ToString("0.###", TSAnnotation.NFI), 0);
			// k takes the values 1, 4, 7, … and each step uses points k, k+1 and k+2 (two controls
			// and the end anchor), which gives exactly pN curve commands.
			for (int k = 1; k < rotated.Length; k += 3)
			{
				string pName = "c";
				string[] parts = new string[11];
				parts[0] = rotated[k].X.ToString("0.###", TSAnnotation.NFI);
				parts[1] = " ";
				parts[2] = rotated[k].Y.ToString("0.###", TSAnnotation.NFI);
				parts[3] = " ";
				parts[4] = rotated[k + 1].X.ToString("0.###", TSAnnotation.NFI);
				parts[5] = " ";
				parts[6] = rotated[k + 1].Y.ToString("0.###", TSAnnotation.NFI);
				parts[7] = " ";
				parts[8] = rotated[k + 2].X.ToString("0.###", TSAnnotation.NFI);
				parts[9] = " ";
				parts[10] = rotated[k + 2].Y.ToString("0.###", TSAnnotation.NFI);
				// Curves get indices 6, 7, … in drawing order; XmlRead sorts the curve list on
				// reload.
				TSCommand curve = new TSCommand(pName, string.Concat(parts), this.m_iStandInIndex++);
				this.m_aPathTail.Add(curve);
			}
			this.m_bFill = pFill;
			this.m_bShadeFlag = false;
			this.m_bEllipseFlag = false;
		}

		private TSCommand MyPathParser(PointF p1, double pAngle, PointF p2, PointF p3, PointF p4)
		{
			float cos = (float)Math.Cos(pAngle);
			float sin = (float)Math.Sin(pAngle);
			PointF first = new PointF(p2.X * cos - p2.Y * sin + p1.X, p2.X * sin + p2.Y * cos + p1.Y);
			PointF second = new PointF(p3.X * cos - p3.Y * sin + p1.X, p3.X * sin + p3.Y * cos + p1.Y);
			PointF third = new PointF(p4.X * cos - p4.Y * sin + p1.X, p4.X * sin + p4.Y * cos + p1.Y);
			string pName = "c";
			string[] parts = new string[11];
			parts[0] = first.X.ToString();
			parts[1] = " ";
			parts[2] = first.Y.ToString();
			parts[3] = " ";
			parts[4] = second.X.ToString();
			parts[5] = " ";
			parts[6] = second.Y.ToString();
			parts[7] = " ";
			parts[8] = third.X.ToString();
			parts[9] = " ";
			parts[10] = third.Y.ToString();
			TSCommand result = new TSCommand(pName, string.Concat(parts), this.m_iStandInIndex++);
			return result;
		}

		/// <summary>
		/// Rotates p1 by pAngle and moves it by p2; p1 and p2 play the opposite roles to those in
		/// MyPathParser.
		/// </summary>
		private PointF MyPointParser(PointF p1, PointF p2, double pAngle)
		{
			float cos = (float)Math.Cos(pAngle);
			float sin = (float)Math.Sin(pAngle);
			PointF point = new PointF(p1.X * cos - p1.Y * sin + p2.X, p1.X * sin + p1.Y * cos + p2.Y);
			return point;
		}

		/// <summary>
		/// Turns shading on and keeps whatever gradient data is already stored.
		/// </summary>
		public void SetGradient()
		{
			this.m_bShadeFlag = true;
		}

		/// <summary>
		/// Data[0..3] take the two gradient points and Data[4..9] take the RGB of c1 then c2 as
		/// 0..1 fractions; the alpha channels are ignored and Data[10] is left to Outline.
		/// </summary>
		public void SetGradient(PointF p1, PointF p2, Color c1, Color c2)
		{
			this.m_oGradient.Data[0] = (p1.X.ToString("0.###", TSAnnotation.NFI) as string);
			this.m_oGradient.Data[1] = (p1.Y.ToString("0.###", TSAnnotation.NFI) as string);
			this.m_oGradient.Data[2] = (p2.X.ToString("0.###", TSAnnotation.NFI) as string);
			this.m_oGradient.Data[3] = (p2.Y.ToString("0.###", TSAnnotation.NFI) as string);
			// For example, R = 128 gives 0.50196…, which is stored as "0.502".
			double red1 = (double)c1.R / 255.0;
			double green1 = (double)c1.G / 255.0;
			double blue1 = (double)c1.B / 255.0;
			double red2 = (double)c2.R / 255.0;
			double green2 = (double)c2.G / 255.0;
			double blue2 = (double)c2.B / 255.0;
			this.m_oGradient.Data[4] = (red1.ToString("0.###", TSAnnotation.NFI) as string);
			this.m_oGradient.Data[5] = (green1.ToString("0.###", TSAnnotation.NFI) as string);
			this.m_oGradient.Data[6] = (blue1.ToString("0.###", TSAnnotation.NFI) as string);
			this.m_oGradient.Data[7] = (red2.ToString("0.###", TSAnnotation.NFI) as string);
			this.m_oGradient.Data[8] = (green2.ToString("0.###", TSAnnotation.NFI) as string);
			this.m_oGradient.Data[9] = (blue2.ToString("0.###", TSAnnotation.NFI) as string);
			this.m_bShadeFlag = true;
		}

		public void ClearGradient()
		{
			this.m_bShadeFlag = false;
		}

		public bool Outline
		{
			get
			{
				return this.m_bEllipseFlag;
			}
			set
			{
				this.m_bEllipseFlag = value;
				// Writes "True" or "False" (bool.ToString), so the gradient data changes even when
				// shading is off.
				this.m_oGradient.Data[10] = this.m_bEllipseFlag.ToString();
			}
		}

		public bool Fill
		{
			get
			{
				return this.m_bFill;
			}
			set
			{
				this.m_bFill = value;
			}
		}

		public int PenWidth
		{
			get
			{
				// Throws if the stored text is not a whole number, for example a value loaded from
				// XML such as "1.5".
				return int.Parse(this.m_oPenWidth.Data[0], TSAnnotation.NFI);
			}
			set
			{
				this.m_oPenWidth.Data[0] = value.ToString(TSAnnotation.NFI);
			}
		}

		public Color StrokeColor
		{
			get
			{
				// Components are stored as 0..1 with three decimals, so reading them back
				// rounds. For example, 7 is stored as "0.027", which reads back as 6.885 and
				// gives 7.
				int red = (int)Math.Round(double.Parse(this.m_oStokeColor.Data[0], TSAnnotation.NFI) * 255.0);
				int green = (int)Math.Round(double.Parse(this.m_oStokeColor.Data[1], TSAnnotation.NFI) * 255.0);
				int blue = (int)Math.Round(double.Parse(this.m_oStokeColor.Data[2], TSAnnotation.NFI) * 255.0);
				return Color.FromArgb(red, green, blue);
			}
			set
			{
				Color color = value;
				double red = (double)color.R / 255.0;
				double green = (double)color.G / 255.0;
				double blue = (double)color.B / 255.0;
				this.m_oStokeColor.Data[0] = (red.ToString("0.###", TSAnnotation.NFI) as string);
				this.m_oStokeColor.Data[1] = (green.ToString("0.###", TSAnnotation.NFI) as string);
				this.m_oStokeColor.Data[2] = (blue.ToString("0.###", TSAnnotation.NFI) as string);
			}
		}

		/// <summary>
		/// Works like StrokeColor on the first three fill components; any further Data values are
		/// left unchanged.
		/// </summary>
		public Color FillColor
		{
			get
			{
				int red = (int)Math.Round(double.Parse(this.m_oFillColor.Data[0], TSAnnotation.NFI) * 255.0);
				int green = (int)Math.Round(double.Parse(this.m_oFillColor.Data[1], TSAnnotation.NFI) * 255.0);
				int blue = (int)Math.Round(double.Parse(this.m_oFillColor.Data[2], TSAnnotation.NFI) * 255.0);
				return Color.FromArgb(red, green, blue);
			}
			set
			{
				// The alpha channel of the value is dropped.
				Color color = value;
				double red = (double)color.R / 255.0;
				double green = (double)color.G / 255.0;
				double blue = (double)color.B / 255.0;
				this.m_oFillColor.Data[0] = (red.ToString("0.###", TSAnnotation.NFI) as string);
				this.m_oFillColor.Data[1] = (green.ToString("0.###", TSAnnotation.NFI) as string);
				this.m_oFillColor.Data[2] = (blue.ToString("0.###", TSAnnotation.NFI) as string);
			}
		}

		/// <summary>
		/// Shifts the whole shape horizontally by changing the text of every x coordinate: Data[0]
		/// of the start and Data[0], [2] and [4] of each curve. Each tail command must hold six
		/// values, or a parse throws.
		/// </summary>
		public override void IncX(int pInc)
		{
			float startX = float.Parse(this.m_oPath.Data[0], TSAnnotation.NFI);
			startX += (float)pInc;
			this.m_oPath.Data[0] = (startX.ToString("0.###", TSAnnotation.NFI) as string);
			this.m_ptStart.X += (float)pInc;
			// Each round trip through "0.###" rounds to 0.001, so repeated small moves can drift
			// slightly.
			foreach (TSCommand command in this.m_aPathTail)
			{
				float x1 = float.Parse(command.Data[0], TSAnnotation.NFI);
				float x2 = float.Parse(command.Data[2], TSAnnotation.NFI);
				float x3 = float.Parse(command.Data[4], TSAnnotation.NFI);
				x1 += (float)pInc;
				x2 += (float)pInc;
				x3 += (float)pInc;
				command.Data[0] = (x1.ToString("0.###", TSAnnotation.NFI) as string);
				command.Data[2] = (x2.ToString("0.###", TSAnnotation.NFI) as string);
				command.Data[4] = (x3.ToString("0.###", TSAnnotation.NFI) as string);
			}
		}

		/// <summary>
		/// Same as IncX for the y coordinates, which are Data[1] of the start and Data[1], [3] and
		/// [5] of each curve.
		/// </summary>
		public override void IncY(int pInc)
		{
			float startY = float.Parse(this.m_oPath.Data[1], TSAnnotation.NFI);
			startY += (float)pInc;
			this.m_oPath.Data[1] = (startY.ToString("0.###", TSAnnotation.NFI) as string);
			this.m_ptStart.Y += (float)pInc;
			foreach (TSCommand command in this.m_aPathTail)
			{
				float y1 = float.Parse(command.Data[1], TSAnnotation.NFI);
				float y2 = float.Parse(command.Data[3], TSAnnotation.NFI);
				float y3 = float.Parse(command.Data[5], TSAnnotation.NFI);
				y1 += (float)pInc;
				y2 += (float)pInc;
				y3 += (float)pInc;
				command.Data[1] = (y1.ToString("0.###", TSAnnotation.NFI) as string);
				command.Data[3] = (y2.ToString("0.###", TSAnnotation.NFI) as string);
				command.Data[5] = (y3.ToString("0.###", TSAnnotation.NFI) as string);
			}
		}

		/// <summary>
		/// Uses "#.#" with the current culture, so a value of 0 shows as an empty field. Centre and
		/// axes come from the constructor, as XmlRead does not restore them.
		/// </summary>
		public override string Description
		{
			get
			{
				return string.Concat(new string[]
				{
					"Ellipse[",
					this.m_ptStart.X.ToString("#.#"),
					",",
					this.m_ptStart.Y.ToString("#.#"),
					",",
					this.m_fA.ToString("#.#"),
					",",
					this.m_fB.ToString("#.#")
				});
			}
		}

		public override string TSType
		{
			get
			{
				return "Ellipse";
			}
		}

		/// <summary>
		/// Writes the three flags as "True"/"False", then the six setting commands, then the curves
		/// in list order. If an exception occurs it returns false and leaves what was already
		/// written in the writer.
		/// </summary>
		public override bool XmlWrite(XmlTextWriter pXml)
		{
			bool result;
			try
			{
				pXml.WriteStartElement("Ellipse");
				pXml.WriteAttributeString("Index", this.m_iIndex.ToString(TSAnnotation.NFI));
				pXml.WriteAttributeString("Fill", this.m_bFill.ToString());
				pXml.WriteAttributeString("Shading", this.m_bShadeFlag.ToString());
				pXml.WriteAttributeString("Outline", this.m_bEllipseFlag.ToString());
				this.m_oPath.XmlWrite(pXml);
				this.m_oPenWidth.XmlWrite(pXml);
				this.m_oDash.XmlWrite(pXml);
				this.m_oStokeColor.XmlWrite(pXml);
				this.m_oFillColor.XmlWrite(pXml);
				this.m_oGradient.XmlWrite(pXml);
				foreach (TSCommand command in this.m_aPathTail)
				{
					command.XmlWrite(pXml);
				}
				pXml.WriteEndElement();
				result = true;
			}
			catch (Exception)
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// A missing attribute or a malformed number throws and returns false, with the fields read
		/// up to that point already changed.
		/// </summary>
		public override bool XmlRead(XmlNode pNode)
		{
			bool result;
			try
			{
				this.m_aPathTail.Clear();
				// Counts only the setting commands read (indices 0 to 5), so after a complete
				// element the counter is 6 again.
				this.m_iStandInIndex = 0;
				this.m_iIndex = int.Parse(pNode.Attributes.GetNamedItem("Index").Value, TSAnnotation.NFI);
				this.m_bFill = bool.Parse(pNode.Attributes.GetNamedItem("Fill").Value);
				this.m_bShadeFlag = bool.Parse(pNode.Attributes.GetNamedItem("Shading").Value);
				this.m_bEllipseFlag = bool.Parse(pNode.Attributes.GetNamedItem("Outline").Value);
				XmlNodeList commandNodes = pNode.SelectNodes("TS_Command");
				foreach (XmlNode commandNode in commandNodes)
				{
					int commandIndex = int.Parse(commandNode.Attributes.GetNamedItem("Index").Value, TSAnnotation.NFI);
					// The index decides where each child goes: 0 to 5 go to the fixed setting
					// commands and any other value is appended to the curve list.
					if (commandIndex != 0)
					{
						if (commandIndex != 1)
						{
							if (commandIndex != 2)
							{
								if (commandIndex != 3)
								{
									if (commandIndex != 4)
									{
										if (commandIndex != 5)
										{
											// A curve keeps the index it was saved with; the
											// counter is not moved for it.
											TSCommand command = new TSCommand(commandIndex);
											command.XmlRead(commandNode);
											this.m_aPathTail.Add(command);
										}
										else
										{
											this.m_oGradient.XmlRead(commandNode);
											this.m_iStandInIndex++;
										}
									}
									else
									{
										this.m_oFillColor.XmlRead(commandNode);
										this.m_iStandInIndex++;
									}
								}
								else
								{
									this.m_oStokeColor.XmlRead(commandNode);
									this.m_iStandInIndex++;
								}
							}
							else
							{
								this.m_oDash.XmlRead(commandNode);
								this.m_iStandInIndex++;
							}
						}
						else
						{
							this.m_oPenWidth.XmlRead(commandNode);
							this.m_iStandInIndex++;
						}
					}
					else
					{
						this.m_oPath.XmlRead(commandNode);
						this.m_iStandInIndex++;
					}
				}
				// Uses the default comparer, so it relies on TSCommand's comparison to put the
				// curves back in index order; if the elements cannot be compared, the exception is
				// caught and false is returned.
				this.m_aPathTail.Sort();
				result = true;
			}
			catch (Exception)
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Replays the start point, pen, dash, stroke and fill colours, the gradient when shading
		/// is on and then the curves. It finishes with "fill" carrying "&lt;Outline&gt; g" when
		/// Fill is set, or "no f" otherwise.
		/// </summary>
		public override bool GDIWrite(Graphics pGraphics, CommandState pCommandState)
		{
			this.m_oPath.GDIWrite(pGraphics, pCommandState);
			this.m_oPenWidth.GDIWrite(pGraphics, pCommandState);
			this.m_oDash.GDIWrite(pGraphics, pCommandState);
			this.m_oStokeColor.GDIWrite(pGraphics, pCommandState);
			this.m_oFillColor.GDIWrite(pGraphics, pCommandState);
			if (this.m_bShadeFlag)
			{
				this.m_oGradient.GDIWrite(pGraphics, pCommandState);
			}
			foreach (TSCommand command in this.m_aPathTail)
			{
				command.GDIWrite(pGraphics, pCommandState);
			}
			// Highlighting is applied only to the finishing command and is cleared afterwards, so
			// later objects draw unhighlighted.
			pCommandState.HighLighted = this.HighLighted;
			// Each draw makes a new finishing command with the next index, so the counter grows by
			// one every time the object is drawn.
			if (this.m_bFill)
			{
				string pName = "fill";
				string pData = this.m_bEllipseFlag.ToString() + " g";
				TSCommand fillCommand = new TSCommand(pName, pData, this.m_iStandInIndex++);
				fillCommand.GDIWrite(pGraphics, pCommandState);
			}
			else
			{
				string pName = "no";
				string pData = "f";
				TSCommand strokeCommand = new TSCommand(pName, pData, this.m_iStandInIndex++);
				strokeCommand.GDIWrite(pGraphics, pCommandState);
			}
			pCommandState.HighLighted = false;
			return true;
		}

		/// <summary>
		/// Same order and finishing command as GDIWrite, but it does not touch the highlight state.
		/// </summary>
		public override bool PDFWriter(PDFMark.AppearanceStream pApStream, CommandState pCommandState)
		{
			this.m_oPath.PDFWriter(pApStream, pCommandState);
			this.m_oPenWidth.PDFWriter(pApStream, pCommandState);
			this.m_oDash.PDFWriter(pApStream, pCommandState);
			this.m_oStokeColor.PDFWriter(pApStream, pCommandState);
			this.m_oFillColor.PDFWriter(pApStream, pCommandState);
			if (this.m_bShadeFlag)
			{
				this.m_oGradient.PDFWriter(pApStream, pCommandState);
			}
			foreach (TSCommand command in this.m_aPathTail)
			{
				command.PDFWriter(pApStream, pCommandState);
			}
			if (this.m_bFill)
			{
				string pName = "fill";
				string pData = this.m_bEllipseFlag.ToString() + " g";
				TSCommand fillCommand = new TSCommand(pName, pData, this.m_iStandInIndex++);
				fillCommand.PDFWriter(pApStream, pCommandState);
			}
			else
			{
				string pName = "no";
				string pData = "f";
				TSCommand strokeCommand = new TSCommand(pName, pData, this.m_iStandInIndex++);
				strokeCommand.PDFWriter(pApStream, pCommandState);
			}
			return true;
		}
	}
}
