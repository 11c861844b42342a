/*
 * Holds an optional stroke color and an optional fill color for a stamp and passes them to the
 * XML, GDI and PDF writers. Each color is a TSCommand whose data is three channel values written
 * with four decimals. The stroke uses command index 0 and the fill uses index 1, and XmlRead
 * routes saved commands back by those indexes. A command that is still null is skipped by
 * XmlWrite, GDIWrite and PDFWriter.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using Mirilix.Utilities;


namespace Mirilix.Brewery.Stamp {
  //-----------------------------------------------------------------------------------------------
  public class TSColor : TSObject {
    #region Member Variables
    /// <summary>
    /// Stroke command, index 0. It stays null until SetColorStroke or XmlRead supplies it.
    /// m_tsCommand2 is the fill, index 1.
    /// </summary>
    TSCommand m_tsCommand1;
    TSCommand m_tsCommand2;
    #endregion

    #region Constructors

    public TSColor(int pIndex) : base(pIndex) {
      m_tsCommand1 = null;
      m_tsCommand2 = null;
    }

    /// <summary>
    /// Returns this so calls can chain: new TSColor(i).SetColorStroke(1, 0.5, 0) stores "1.0000
    /// 0.5000 0.0000". Calling it again replaces the earlier stroke command.
    /// </summary>
    public TSColor SetColorStroke(double red, double green, double blue) {
      m_tsCommand1 = new TSCommand("ColorStroke",
                           red.ToString("0.0000", TSAnnotation.NFI) + " " +
                           green.ToString("0.0000", TSAnnotation.NFI) + " " +
                           blue.ToString("0.0000", TSAnnotation.NFI), 0);
      return this;
    }

    public TSColor SetColorFill(double red, double green, double blue) {
      m_tsCommand2 = new TSCommand("ColorFill",
                           red.ToString("0.0000", TSAnnotation.NFI) + " " +
                           green.ToString("0.0000", TSAnnotation.NFI) + " " +
                           blue.ToString("0.0000", TSAnnotation.NFI), 1);
      return this;
    }

    #endregion

    #region Constructors and Read Only Properties

    public override string Description {
      get { return ""; }
    }
    public override string TSType {
      get { return "Color"; }
    }

    #endregion

    #region Member Function Overrides

    /// <summary>
    /// A color has no position, so shifts in x or y do nothing.
    /// </summary>
    public override void IncX(int pInc) {
    } // TSColor.IncX()

    public override void IncY(int pInc) {
    } // TSColor.IncY()

    public override bool XmlWrite(XmlTextWriter pXml) {
      try {
        pXml.WriteStartElement("Color");
        pXml.WriteAttributeString("Index", m_iIndex.ToString(TSAnnotation.NFI));
        if (m_tsCommand1 != null) m_tsCommand1.XmlWrite(pXml);
        if (m_tsCommand2 != null) m_tsCommand2.XmlWrite(pXml);
        pXml.WriteEndElement();
        return true;
      }
      catch (Exception) { return false; }
    } // TSColor.XmlWrite()

    public override bool XmlRead(XmlNode pNode) {
      try {
        // If the Index attribute is missing, GetNamedItem returns null and the .Value access
        // throws. That, or a bad number, lands in the catch and returns false, possibly after some
        // commands were already read.
        m_iIndex = Int32.Parse(pNode.Attributes.GetNamedItem("Index").Value, TSAnnotation.NFI);
        XmlNodeList nList = pNode.SelectNodes("TS_Command");
        // Only indexes 0 and 1 are used and others are ignored. A command is created only when its
        // index appears, and an existing one is re-read in place.
        foreach (XmlNode cNode in nList) {
          int cIndex = Int32.Parse(cNode.Attributes.GetNamedItem("Index").Value, TSAnnotation.NFI);
          switch (cIndex) {
            case 0:
              if (m_tsCommand1 == null) m_tsCommand1 = new TSCommand(0);
              m_tsCommand1.XmlRead(cNode);
              break;
            case 1:
              if (m_tsCommand2 == null) m_tsCommand2 = new TSCommand(1);
              m_tsCommand2.XmlRead(cNode);
              break;
          }
        }
        return true;
      }
      catch (Exception) { return false; }
    } // TSColor.XmlRead()

    /// <summary>
    /// Stroke is applied before fill through the shared CommandState. Returns true whatever the
    /// commands return.
    /// </summary>
    public override bool GDIWrite(Graphics pGraphics, CommandState pCommandState) {
      if (m_tsCommand1 != null) m_tsCommand1.GDIWrite(pGraphics, pCommandState);
      if (m_tsCommand2 != null) m_tsCommand2.GDIWrite(pGraphics, pCommandState);
      return true;
    } // TSColor.GDIWrite()

    public override bool PDFWriter(Mirilix.Brewery.PDFMark.AppearanceStream pApStream, CommandState pCommandState) {
      if (m_tsCommand1 != null) m_tsCommand1.PDFWriter(pApStream, pCommandState);
      if (m_tsCommand2 != null) m_tsCommand2.PDFWriter(pApStream, pCommandState);
      return true;
    } // TSColor.PDFWriter()

    #endregion

  } // class TSColor
} // namespace Mirilix.Brewery.Stamp
