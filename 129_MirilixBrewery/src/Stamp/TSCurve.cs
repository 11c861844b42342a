/*
 * Stores a curve for a stamp as six TSCommands with indexes 0 to 5: pen width, line cap, stroke
 * color, start point, the curve segment and a highlight marker. Values live as strings in the
 * commands' Data arrays, so the properties parse them on read and format them on write. XmlWrite,
 * GDIWrite and PDFWriter pass the six commands in the same fixed order, and the two drawing
 * writers share one CommandState. IncX and IncY move every point of the curve together.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml;
using Mirilix.Utilities;

namespace Mirilix.Brewery.Stamp {
  //----------------------------------------------------------------
  public class TSCurve : TSObject {
    #region Member Variables
    /// <summary>
    /// Data[0] holds the pen width as an integer string; PenWidth parses it with Int32.Parse.
    /// </summary>
    TSCommand m_pnPenWidth;
    TSCommand m_pnLineCap;
    TSCommand m_pnStrokeColor;
    /// <summary>
    /// Data[0] and Data[1] hold the start point's x and y.
    /// </summary>
    TSCommand m_pnPoint1;
    /// <summary>
    /// Data holds six numbers in order: first control x, y, then second control x, y, then end
    /// point x, y. Control1, Control2 and Point2 each read and write one pair of these.
    /// </summary>
    TSCommand m_pnCurve;
    /// <summary>
    /// Holds "N" after the full constructor. GDIWrite sends it with the object's HighLighted flag
    /// set in the state.
    /// </summary>
    TSCommand m_pnHighLighter;
    #endregion

    #region Constructors

    /// <summary>
    /// Creates commands that carry only their indexes, for XmlRead to fill in from a saved Curve
    /// element.
    /// </summary>
    public TSCurve(int pIndex) : base(pIndex) {
      m_pnPenWidth = new TSCommand(0);
      m_pnLineCap = new TSCommand(1);
      m_pnStrokeColor = new TSCommand(2);
      m_pnPoint1 = new TSCommand(3);
      m_pnCurve = new TSCommand(4);
      m_pnHighLighter = new TSCommand(5);
    } // TSCurve.TSCurve()

    /// <summary>
    /// Defaults to pen width 2, line cap 1, a black stroke and not highlighted. The curve data is
    /// built as control1, control2, point2, which is not the parameter order.
    /// </summary>
    public TSCurve(int pIndex, PointF pPoint1, PointF pPoint2, PointF pControl1, PointF pControl2) : base(pIndex) {
      m_pnPenWidth = new TSCommand("PenWidth", "2", 0);
      m_pnLineCap = new TSCommand("LineCap", "1", 1);
      m_pnStrokeColor = new TSCommand("ColorStroke", "0.0000 0.0000 0.0000", 2);
      string sPt1X = pPoint1.X.ToString("0.0000", TSAnnotation.NFI);
      string sPt1Y = pPoint1.Y.ToString("0.0000", TSAnnotation.NFI);
      m_pnPoint1 = new TSCommand("Point1", sPt1X + " " + sPt1Y, 3);
      string str = pControl1.X.ToString("0.0000", TSAnnotation.NFI) + " " +
                   pControl1.Y.ToString("0.0000", TSAnnotation.NFI) + " " +
                   pControl2.X.ToString("0.0000", TSAnnotation.NFI) + " " +
                   pControl2.Y.ToString("0.0000", TSAnnotation.NFI) + " " +
                   pPoint2.X.ToString("0.0000", TSAnnotation.NFI) + " " +
                   pPoint2.Y.ToString("0.0000", TSAnnotation.NFI);

      m_pnCurve = new TSCommand("Control", str, 4);
      m_pnHighLighter = new TSCommand("HighLighted", "N", 5);
    } // TSCurve.TSCurve()

    #endregion

    #region Properties

    /// <summary>
    /// Int32.Parse throws if the stored width has decimals, such as "2.5".
    /// </summary>
    public int PenWidth {
      get { return Int32.Parse(m_pnPenWidth.Data[0], TSAnnotation.NFI); }
      set { m_pnPenWidth.Data[0] = value.ToString(TSAnnotation.NFI); }
    } // PenWidth

    public int LineCap {
      get { return Int32.Parse(m_pnLineCap.Data[0], TSAnnotation.NFI); }
      set { m_pnLineCap.Data[0] = value.ToString(TSAnnotation.NFI); }
    } // LineCap

    public Color StrokeColor {
      get {
        // Stored channels are 0..1 fractions, rounded back to the nearest step. A stored
        // value above 1 would give a channel over 255, which FromArgb rejects.
        int iR = (int)Math.Round(Double.Parse(m_pnStrokeColor.Data[0], TSAnnotation.NFI) * 255.0);
        int iG = (int)Math.Round(Double.Parse(m_pnStrokeColor.Data[1], TSAnnotation.NFI) * 255.0);
        int iB = (int)Math.Round(Double.Parse(m_pnStrokeColor.Data[2], TSAnnotation.NFI) * 255.0);

        return Color.FromArgb(iR, iG, iB);
      }
      set {
        Color cMyProp = value;
        // Four decimals are enough for the getter's rounding to give the same byte back: 2/255 is
        // stored as "0.0078", which reads back as 1.989 and gives 2.
        double R = cMyProp.R / 255.0;
        double G = cMyProp.G / 255.0;
        double B = cMyProp.B / 255.0;
        m_pnStrokeColor.Data[0] = R.ToString("0.0000", TSAnnotation.NFI);
        m_pnStrokeColor.Data[1] = G.ToString("0.0000", TSAnnotation.NFI);
        m_pnStrokeColor.Data[2] = B.ToString("0.0000", TSAnnotation.NFI);
      }
    } // StrokeColor

    /// <summary>
    /// Setting (10.5, 3) stores "10.5000" and "3.0000"; the getter parses them back as floats.
    /// </summary>
    public PointF Point1 {
      get {
        float iX = Single.Parse(m_pnPoint1.Data[0], TSAnnotation.NFI);
        float iY = Single.Parse(m_pnPoint1.Data[1], TSAnnotation.NFI);
        return new PointF(iX, iY);
      }
      set {
        PointF pMyProp = value;
        m_pnPoint1.Data[0] = pMyProp.X.ToString("0.0000", TSAnnotation.NFI);
        m_pnPoint1.Data[1] = pMyProp.Y.ToString("0.0000", TSAnnotation.NFI);
      }
    } // Point1

    public PointF Control1 {
      get {
        float iX = Single.Parse(m_pnCurve.Data[0], TSAnnotation.NFI);
        float iY = Single.Parse(m_pnCurve.Data[1], TSAnnotation.NFI);
        return new PointF(iX, iY);
      }
      set {
        PointF pMyProp = value;
        m_pnCurve.Data[0] = pMyProp.X.ToString("0.0000", TSAnnotation.NFI);
        m_pnCurve.Data[1] = pMyProp.Y.ToString("0.0000", TSAnnotation.NFI);
      }
    } // Control1

    public PointF Control2 {
      get {
        float iX = Single.Parse(m_pnCurve.Data[2], TSAnnotation.NFI);
        float iY = Single.Parse(m_pnCurve.Data[3], TSAnnotation.NFI);
        return new PointF(iX, iY);
      }
      set {
        PointF pMyProp = value;
        m_pnCurve.Data[2] = pMyProp.X.ToString("0.0000", TSAnnotation.NFI);
        m_pnCurve.Data[3] = pMyProp.Y.ToString("0.0000", TSAnnotation.NFI);
      }
    } // Control2

    public PointF Point2 {
      get {
        float iX = Single.Parse(m_pnCurve.Data[4], TSAnnotation.NFI);
        float iY = Single.Parse(m_pnCurve.Data[5], TSAnnotation.NFI);
        return new PointF(iX, iY);
      }
      set {
        PointF pMyProp = value;
        m_pnCurve.Data[4] = pMyProp.X.ToString("0.0000", TSAnnotation.NFI);
        m_pnCurve.Data[5] = pMyProp.Y.ToString("0.0000", TSAnnotation.NFI);
      }
    } // Point2

    #endregion

    #region Constructors and Read Only Properties
    public override string Description {
      get { return "Curve"; }
    }
    public override string TSType {
      get { return "Curve"; }
    }
    #endregion

    #region Member Function Overrides

    /// <summary>
    /// Adds pInc to the x of the start point, both control points and the end point, so the whole
    /// curve moves sideways. Each value is cut to an int before the add and written back without
    /// decimals: "10.7500" with pInc 5 becomes "15". Cutting goes toward zero, so "-2.5" becomes -2
    /// before the shift.
    /// </summary>
    public override void IncX(int pInc) {
      int X1 = (int)Double.Parse(m_pnPoint1.Data[0], TSAnnotation.NFI);
      X1 = X1 + pInc;
      m_pnPoint1.Data[0] = X1.ToString(TSAnnotation.NFI);

      int cpX1 = (int)Double.Parse(m_pnCurve.Data[0], TSAnnotation.NFI);
      int cpX2 = (int)Double.Parse(m_pnCurve.Data[2], TSAnnotation.NFI);
      int pt2x = (int)Double.Parse(m_pnCurve.Data[4], TSAnnotation.NFI);
      cpX1 = cpX1 + pInc;
      cpX2 = cpX2 + pInc;
      pt2x = pt2x + pInc;
      m_pnCurve.Data[0] = cpX1.ToString(TSAnnotation.NFI);
      m_pnCurve.Data[2] = cpX2.ToString(TSAnnotation.NFI);
      m_pnCurve.Data[4] = pt2x.ToString(TSAnnotation.NFI);
    } // TSCurve.IncX()

    /// <summary>
    /// Works like IncX on the y entries: Data[1] of the start point and Data[1], [3] and [5] of the
    /// curve, with the same cut to int.
    /// </summary>
    public override void IncY(int pInc) {
      int Y1 = (int)Double.Parse(m_pnPoint1.Data[1], TSAnnotation.NFI);
      Y1 = Y1 + pInc;
      m_pnPoint1.Data[1] = Y1.ToString(TSAnnotation.NFI);

      int cpY1 = (int)Double.Parse(m_pnCurve.Data[1], TSAnnotation.NFI);
      int cpY2 = (int)Double.Parse(m_pnCurve.Data[3], TSAnnotation.NFI);
      int pt2y = (int)Double.Parse(m_pnCurve.Data[5], TSAnnotation.NFI);
      cpY1 = cpY1 + pInc;
      cpY2 = cpY2 + pInc;
      pt2y = pt2y + pInc;
      m_pnCurve.Data[1] = cpY1.ToString(TSAnnotation.NFI);
      m_pnCurve.Data[3] = cpY2.ToString(TSAnnotation.NFI);
      m_pnCurve.Data[5] = pt2y.ToString(TSAnnotation.NFI);
    } // TSCurve.IncY()

    /// <summary>
    /// Writes a Curve element with its Index attribute and all six commands. Any exception,
    /// including one from a command, makes it return false.
    /// </summary>
    public override bool XmlWrite(XmlTextWriter pXml) {
      try {
        pXml.WriteStartElement("Curve");
        pXml.WriteAttributeString("Index", m_iIndex.ToString(TSAnnotation.NFI));
        m_pnPenWidth.XmlWrite(pXml);
        m_pnLineCap.XmlWrite(pXml);
        m_pnStrokeColor.XmlWrite(pXml);
        m_pnPoint1.XmlWrite(pXml);
        m_pnCurve.XmlWrite(pXml);
        m_pnHighLighter.XmlWrite(pXml);
        pXml.WriteEndElement();
        return true;
      }
      catch (Exception) { return false; }
    } // TSCurve.XmlWrite()

    /// <summary>
    /// Commands are matched by their Index attribute, not by position. Unknown indexes are skipped,
    /// and commands missing from the node keep their earlier values.
    /// </summary>
    public override bool XmlRead(XmlNode pNode) {
      try {
        m_iIndex = Int32.Parse(pNode.Attributes.GetNamedItem("Index").Value, TSAnnotation.NFI);
        XmlNodeList nList = pNode.SelectNodes("TS_Command");
        foreach (XmlNode cNode in nList) {
          int cIndex = Int32.Parse(cNode.Attributes.GetNamedItem("Index").Value, TSAnnotation.NFI);
          switch (cIndex) {
            case 0: m_pnPenWidth.XmlRead(cNode); break;
            case 1: m_pnLineCap.XmlRead(cNode); break;
            case 2: m_pnStrokeColor.XmlRead(cNode); break;
            case 3: m_pnPoint1.XmlRead(cNode); break;
            case 4: m_pnCurve.XmlRead(cNode); break;
            case 5: m_pnHighLighter.XmlRead(cNode); break;
          } // switch()
        } // foreach()

        return true;
      }
      catch (Exception) { return false; }
    } // TSCurve.XmlRead()

    public override bool GDIWrite(Graphics pGraphics, CommandState pCommandState) {
      m_pnPenWidth.GDIWrite(pGraphics, pCommandState);
      m_pnLineCap.GDIWrite(pGraphics, pCommandState);
      m_pnStrokeColor.GDIWrite(pGraphics, pCommandState);
      m_pnPoint1.GDIWrite(pGraphics, pCommandState);
      m_pnCurve.GDIWrite(pGraphics, pCommandState);

      // The flag is set only around the marker command and reset to false right after, so it does
      // not carry over to whatever is drawn next with this CommandState.
      pCommandState.HighLighted = this.HighLighted;
      m_pnHighLighter.GDIWrite(pGraphics, pCommandState);
      pCommandState.HighLighted = false;

      return true;
    } // TSCurve.GDIWrite()

    /// <summary>
    /// Emits the same six commands in the same order as GDIWrite but leaves
    /// pCommandState.HighLighted as it finds it.
    /// </summary>
    public override bool PDFWriter(Mirilix.Brewery.PDFMark.AppearanceStream pApStream,CommandState pCommandState) {
      m_pnPenWidth.PDFWriter(pApStream, pCommandState);
      m_pnLineCap.PDFWriter(pApStream, pCommandState);
      m_pnStrokeColor.PDFWriter(pApStream, pCommandState);
      m_pnPoint1.PDFWriter(pApStream, pCommandState);
      m_pnCurve.PDFWriter(pApStream, pCommandState);
      m_pnHighLighter.PDFWriter(pApStream,pCommandState);

      return true;
    } // TSCurve.PDFWriter()

    #endregion
  } // class TSCurve
} // namespace Mirilix.Brewery.Stamp
