/*
 * Holds one transformation matrix for a stamp, stored as six numbers a b c d e f with four
 * decimals, and hands it to the XML, GDI and PDF writers. Built from an index alone, it holds "1 0
 * 0 1 0 0", the identity transform, which leaves coordinates unchanged. The matrix is written
 * inside a GraphicsMatrix element and read back from that element's first TS_Command child.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using Mirilix.Utilities;


namespace Mirilix.Brewery.Stamp {
  public class TSGraphicsMatrix : TSObject {
    #region Member Variables
    /// <summary>
    /// Both constructors create it, so the writers use it without a null check.
    /// </summary>
    TSCommand m_tsCommand1;
    #endregion

    #region Constructors

    public TSGraphicsMatrix(int pIndex) : base(pIndex) {
      m_tsCommand1 = new TSCommand("Matrix", "1 0 0 1 0 0", 0);
    }

    /// <summary>
    /// For example, (2, 0, 0, 2, 10, 20) stores "2.0000 0.0000 0.0000 2.0000 10.0000 20.0000",
    /// which scales by 2 and then moves by (10, 20).
    /// </summary>
    public TSGraphicsMatrix(int pIndex, double a, double b, double c, double d, double e, double f) : base(pIndex) {
      m_tsCommand1 = new TSCommand("Matrix",
                           a.ToString("0.0000", TSAnnotation.NFI) + " " +
                           b.ToString("0.0000", TSAnnotation.NFI) + " " +
                           c.ToString("0.0000", TSAnnotation.NFI) + " " +
                           d.ToString("0.0000", TSAnnotation.NFI) + " " +
                           e.ToString("0.0000", TSAnnotation.NFI) + " " +
                           f.ToString("0.0000", TSAnnotation.NFI), 0);
    }

    #endregion

    #region Constructors and Read Only Properties

    public override string Description {
      get { return ""; }
    }
    public override string TSType {
      get { return "Graphics Matrix"; }
    }

    #endregion

    #region Member Function Overrides

    /// <summary>
    /// Shifts are ignored, so moving a stamp's objects leaves the matrix as it is.
    /// </summary>
    public override void IncX(int pInc) {
    } // TSGraphicsMatrix.IncX()

    public override void IncY(int pInc) {
    } // TSGraphicsMatrix.IncY()

    public override bool XmlWrite(XmlTextWriter pXml) {
      try {
        pXml.WriteStartElement("GraphicsMatrix");
        pXml.WriteAttributeString("Index", m_iIndex.ToString(TSAnnotation.NFI));
        m_tsCommand1.XmlWrite(pXml);
        pXml.WriteEndElement();
        return true;
      }
      catch (Exception) { return false; }
    } // TSGraphicsMatrix.XmlWrite()

    /// <summary>
    /// Only the first TS_Command child is read, whatever its Index; any further ones are ignored.
    /// </summary>
    public override bool XmlRead(XmlNode pNode) {
      try {
        m_iIndex = Int32.Parse(pNode.Attributes.GetNamedItem("Index").Value, TSAnnotation.NFI);
        m_tsCommand1.XmlRead(pNode.SelectSingleNode("TS_Command"));
        return true;
      }
      catch (Exception) { return false; }
    } // TSGraphicsMatrix.XmlRead()

    /// <summary>
    /// Unlike TSColor and TSCurve, this passes on the command's own success value instead of always
    /// returning true.
    /// </summary>
    public override bool GDIWrite(Graphics pGraphics, CommandState pCommandState) {
      return m_tsCommand1.GDIWrite(pGraphics, pCommandState);
    } // TSGraphicsMatrix.GDIWrite()

    public override bool PDFWriter(Mirilix.Brewery.PDFMark.AppearanceStream pApStream, CommandState pCommandState) {
      return m_tsCommand1.PDFWriter(pApStream, pCommandState);
    } // TSGraphicsMatrix.PDFWriter()

    #endregion

  } // class TSGraphicsMatrix
} // namespace Mirilix.Brewery.Stamp
