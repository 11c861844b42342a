/*
 * Two stamp shapes, a line and a box, keep all their drawing state as TSCommand objects whose Data
 * holds string tokens formatted with NFI. Properties parse those tokens and write them back in
 * place. The same commands are saved to XML, read back, painted through GDI and written to a PDF
 * appearance stream, each time in a fixed order. When XML is read back, each saved command finds
 * its field through its Index attribute, which matches the index given to that command at
 * construction.
 */
namespace Mirilix.Brewery.Stamp
{
    using System;
	using System.Drawing;
	using System.Xml;

	using Mirilix.Brewery.PDFMark;


	/// <summary>
	/// Creates and maintains properties for lines for stamp creation.
    /// </summary>
    public class TSLine : TSObject
    {
		 /// <summary>
		 /// The indexes 0 to 5 given to these commands are the values XmlRead switches on to send
		 /// each saved TS_Command back to its field.
		 /// </summary>
		 private TSCommand m_LineWidth;
		 private TSCommand m_LineCap;
		 private TSCommand m_Color;
		 private TSCommand m_Point1;
		 private TSCommand m_Point2;
		 private TSCommand m_HighlightColor;

#region Constructors
		 /// <summary>
		 /// Creates commands that carry only their indexes, so that XmlRead can fill them in later.
		 /// </summary>
		 public TSLine (int pIndex) : base (pIndex)
		 {

			 m_LineWidth     = new TSCommand (0);
			 m_LineCap       = new TSCommand (1);
			 m_Color         = new TSCommand (2);
			 m_Point1        = new TSCommand (3);
			 m_Point2        = new TSCommand (4);
			 m_HighlightColor= new TSCommand (5);
		 }


		 /// <summary>
		 /// Colour components go in as fractions from 0 to 1, because LineColor multiplies by 255
		 /// when reading. Coordinates keep five decimals, e.g. 12.5 is stored as "12.50000".
		 /// </summary>
		 public TSLine (int pIndex, PointF p1, PointF p2, int pPenWidth, double r, double g, double b, int pLineCap) : base(pIndex)
		 {
			 m_LineWidth     = new TSCommand (COMMAND.SET_LINEWIDTH, pPenWidth.ToString(NFI), 0);
			 m_LineCap       = new TSCommand (COMMAND.SET_LINECAP, pLineCap.ToString(NFI), 1);
			 m_Color         = new TSCommand (COMMAND.RGB_STROKE, r.ToString("0.00000", NFI) + " " + g.ToString("0.00000", NFI) + " " + b.ToString("0.00000", NFI), 2);
			 m_Point1        = new TSCommand (COMMAND.MOVETO, p1.X.ToString("0.00000", NFI) + " " + p1.Y.ToString("0.00000", NFI), 3);
			 m_Point2        = new TSCommand (COMMAND.LINETO, p2.X.ToString("0.00000", NFI) + " " + p2.Y.ToString("0.00000", NFI), 4);
			 m_HighlightColor= new TSCommand (COMMAND.HIGHLIGHT_STROKE_COLOR, "STROKE", 5);
		 }
#endregion

#region Public interface...
		 public int LineCap
		 {
			// Uses int.Parse, so this works only while Data[0] holds a whole number, as both the
			// constructor and the setter write it.
			get { return int.Parse(m_LineCap.Data[0], NFI); }
			set { m_LineCap.Data[0] = value.ToString(NFI); }
		 }

		public int PenWidth
		{
			get { return int.Parse(m_LineWidth.Data[0], NFI); }
			set { m_LineWidth.Data[0] = value.ToString(NFI);  }
		}

		public PointF Point1
		{
			get {
				// Data[0] and Data[1] of the move-to command are the x and y tokens.
				float fx = float.Parse(m_Point1.Data[0], NFI);
				float fy = float.Parse(m_Point1.Data[1], NFI);
				return new PointF(fx, fy);
			}
			set {
				PointF p = (PointF) value;
				// Five decimals round the value, e.g. 10.123456 is stored as "10.12346", so
				// reading Point1 back may not return the exact value set.
				m_Point1.Data[0] = p.X.ToString("0.00000", NFI);
				m_Point1.Data[1] = p.Y.ToString("0.00000", NFI);
			}
		}


		public PointF Point2
		{
			get {
				float fx = float.Parse(m_Point2.Data[0], NFI);
				float fy = float.Parse(m_Point2.Data[1], NFI);
				return new PointF(fx, fy);
			}
			set {
				PointF p = (PointF) value;
				m_Point2.Data[0] = p.X.ToString("0.00000", NFI);
				m_Point2.Data[1] = p.Y.ToString("0.00000", NFI);
			}	
		}

		public Color LineColor
		{
			get {
				// Stored components are fractions from 0 to 1; multiplying by 255 and rounding
				// restores the byte, e.g. 0.50196 * 255 = 127.9998 becomes 128.
				int r = (int) Math.Round(double.Parse(m_Color.Data[0], NFI) * 255);
				int g = (int) Math.Round(double.Parse(m_Color.Data[1], NFI) * 255);
				int b = (int) Math.Round(double.Parse(m_Color.Data[2], NFI) * 255);
				
				// Color.FromArgb throws if a stored fraction gives a value outside 0 to 255, e.g.
				// a component of 1.2 gives 306.
				return Color.FromArgb(r, g, b);
			}
			set {
				Color c  = value;
				// Converts each byte to a fraction, e.g. 128 / 255 = 0.501960…, which is written
				// as "0.50196".
				double r = (double)c.R / 255.0;
				double g = (double)c.G / 255.0;
				double b = (double)c.B / 255.0;

				m_Color.Data[0] = r.ToString("0.00000", NFI);
				m_Color.Data[1] = g.ToString("0.00000", NFI);
				m_Color.Data[2] = b.ToString("0.00000", NFI);
			}
		}
#endregion

#region Abstracts...
		public override string Description
		{
			 get { string Result, SP1, SP2;
				   // The int casts drop the fraction toward zero, e.g. a point at (10.9, -3.7) is
				   // shown as "(10,-3)".
				   SP1  = "("
					   + ((int) this.Point1.X).ToString()
					   + ","
					   + ((int) this.Point1.Y).ToString()
					   + ")";

				   SP2  = "("
					   + ((int) this.Point2.X).ToString()
					   + ","
					   + ((int) this.Point2.Y).ToString()
					   + ")";

				   Result = SP1 + " to " + SP2;

				   return Result;
			 }
		}


		 public override string TSType
		 {
			 get {return "Line";}
		 }


		 /// <summary>
		 /// Both endpoints move by the same amount, so the line keeps its length and slope. The y
		 /// tokens are left as they are.
		 /// </summary>
		 public override void IncX(int pInc)
		 {
			 float x1 = float.Parse(m_Point1.Data[0], NFI);
			 float x2 = float.Parse(m_Point2.Data[0], NFI);

			 x1 += pInc;
			 x2 += pInc;

			 m_Point1.Data[0] = x1.ToString("0.00000", NFI);
			 m_Point2.Data[0] = x2.ToString("0.00000", NFI);
		 }


		 public override void IncY(int pInc)
		 {
			 float y1 = float.Parse(m_Point1.Data[1], NFI);
			 float y2 = float.Parse(m_Point2.Data[1], NFI);

			 y1 += pInc;
			 y2 += pInc;

			 m_Point1.Data[1] = y1.ToString("0.00000", NFI);
			 m_Point2.Data[1] = y2.ToString("0.00000", NFI);
		 }


		 /// <summary>
		 /// Any exception is caught and reported as false instead of being thrown. The six commands
		 /// are written in index order.
		 /// </summary>
		 public override bool XmlWrite(XmlTextWriter pXml)
			{ try
				{ pXml.WriteStartElement("Line");
		          pXml.WriteAttributeString("Index", m_iIndex.ToString(NFI));

				  m_LineWidth.XmlWrite(pXml);
				  m_LineCap.XmlWrite(pXml);
		  		  m_Color.XmlWrite(pXml);
				  m_Point1.XmlWrite(pXml);
				  m_Point2.XmlWrite(pXml);
				  m_HighlightColor.XmlWrite (pXml);

				  pXml.WriteEndElement();
				  return true;
			} catch (Exception) { return false; }
		}
		
		
		public override bool XmlRead(XmlNode pNode)
			{ try
				{ m_iIndex = int.Parse(pNode.Attributes.GetNamedItem("Index").Value, NFI);
		          int iCommand;

				  // Only direct TS_Command children are read. An unknown Index is ignored, and a
				  // missing command leaves its field as it was built.
				  XmlNodeList CommandSet = pNode.SelectNodes("TS_Command");

                  foreach (XmlNode Node in CommandSet)
					{ iCommand = int.Parse(Node.Attributes.GetNamedItem("Index").Value, NFI);
						switch(iCommand)
							{ case (0): m_LineWidth.XmlRead(Node);      break;
							  case (1): m_LineCap.XmlRead(Node);        break;
							  case (2): m_Color.XmlRead(Node);          break;
							  case (3): m_Point1.XmlRead(Node);         break;
							  case (4): m_Point2.XmlRead(Node);         break;
							  case (5): m_HighlightColor.XmlRead(Node); break;
							}//end of switch ...
					}//end of foreach...
				  return true;
			} catch (Exception) { return false; }
		}


		public override bool GDIWrite(Graphics pGraphics, CommandState pCommandState)
			{
				m_LineWidth.GDIWrite      (pGraphics,pCommandState);
				m_LineCap.GDIWrite        (pGraphics,pCommandState);
				m_Color.GDIWrite          (pGraphics,pCommandState);
				m_Point1.GDIWrite         (pGraphics,pCommandState);
				m_Point2.GDIWrite         (pGraphics,pCommandState);
				
				// Only the highlight command sees the object's HighLighted flag. Resetting it to
				// false afterwards stops it from carrying over to later objects painted with the
				// same pCommandState.
				pCommandState.HighLighted = this.HighLighted;
				m_HighlightColor.GDIWrite (pGraphics,pCommandState);
				pCommandState.HighLighted = false;

				return true;
			}



		 public override bool PDFWriter(AppearanceStream pApStream, CommandState pCommandState)
			{
				  m_LineWidth.PDFWriter (pApStream, pCommandState);
				  m_LineCap.PDFWriter   (pApStream, pCommandState);
				  m_Color.PDFWriter     (pApStream, pCommandState);
				  m_Point1.PDFWriter    (pApStream, pCommandState);
				  m_Point2.PDFWriter    (pApStream, pCommandState);
				  // The highlight command gets pCommandState unchanged here, because no
				  // HighLighted flag is set before this call.
				  m_HighlightColor.PDFWriter (pApStream, pCommandState);
				  return true;
			}


#endregion
	}//End of TSLine...



	/// <summary>
	/// This class maintains the state for painting the box.
	/// </summary>
	public class TSBox : TSObject
    {
		 /// <summary>
		 /// Data holds x, y, width and height as tokens 0 to 3.
		 /// </summary>
		 private TSCommand m_Rectangle;

#region Constructors
		public TSBox (int pIndex) : base (pIndex)
		{
			m_Rectangle = new TSCommand (0);
		}


		public TSBox (int pIndex, RectangleF pRectangle) : base(pIndex)
		 {
			 m_Rectangle = new TSCommand (COMMAND.RECTANGLE,
			 pRectangle.Location.X.ToString("0.00000" , NFI) + " " +
			 pRectangle.Location.Y.ToString("0.00000" , NFI) + " " +
			 pRectangle.Size.Width.ToString("0.00000" , NFI) + " " +
			 pRectangle.Size.Height.ToString("0.00000", NFI), 0);		
		 }
#endregion

#region Public interface...
		public TSCommand Command
		{
			get { return m_Rectangle; }
		}


        /// <summary>Returns/sets the width of the box</summary>
		public int Width
		{
			// The token is parsed as a double and then cut to an int, because the constructor
			// stores five decimals, e.g. "40.75000" gives 40. The setter writes a plain integer
			// instead.
			get { return (int) double.Parse(m_Rectangle.Data[2], NFI); }
			set { m_Rectangle.Data[2] = value.ToString(NFI);}
		}


        /// <summary>Returns/sets the height of the box</summary>
		public int Height
		{
			get { return (int) double.Parse (m_Rectangle.Data[3], NFI); }
			set { m_Rectangle.Data[3] = value.ToString(NFI); }
        }
#endregion

#region Abstracts...
		public override string Description
		{
			get { return ""; }
		}

		 public override string TSType
		 {
			 get { return "Box";}
		 }


		 public override void IncX(int pInc)
		 {
		 }


		 public override void IncY(int pInc)
		 {
		 }


		 public override bool XmlWrite(XmlTextWriter pXml)
			{ try
				{ pXml.WriteStartElement ("Box");
		          pXml.WriteAttributeString("Index", m_iIndex.ToString(NFI));
				  m_Rectangle.XmlWrite(pXml);
				  pXml.WriteEndElement();
				  return true;
			} catch (Exception) { return false; }
		}
		
		
		public override bool XmlRead(XmlNode pNode)
			{ try
				{ m_iIndex = int.Parse(pNode.Attributes.GetNamedItem("Index").Value, NFI);
				  // Only the first TS_Command child is read, and its Index attribute is not
				  // checked.
				  m_Rectangle.XmlRead(pNode.SelectSingleNode("TS_Command"));
				  return true;
			} catch (Exception) { return false; }
		}


		public override bool GDIWrite(Graphics pGraphics, CommandState pCommandState)
		{
			m_Rectangle.GDIWrite (pGraphics,pCommandState);
			return true;
		}

		 public override bool PDFWriter(AppearanceStream pApStream, CommandState pCommandState)
			{
				  m_Rectangle.PDFWriter(pApStream, pCommandState);
				  return true;
			}

#endregion
	}
}
