using System;
using System.Xml;

using Mirilix.Brewery.PDFMark;
using System.Drawing;

namespace Mirilix.Brewery.Stamp
{
	/// <summary>
	/// TSGray definition, describes a Stamp Grayscale color
	/// </summary>
	public class TSGray
    : TSObject
	{
		#region Private attributes
        TSCommand m_CmdGrayStroke;
        TSCommand m_CmdGrayFill;
		#endregion

		#region Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="pIndex">Index of the object</param>
		public TSGray(int pIndex)
      : base(pIndex)
		{
			// Both commands may stay null. Every writer below skips a null command, so an unset
			// gray emits nothing.
			m_CmdGrayStroke = null;
			m_CmdGrayFill = null;
		}

		#endregion

		#region Methods
        /// <summary>
        /// Sets the color for the stroke
        /// </summary>
        /// <param name="gray"> the new color value</param>
        /// <returns>This object</returns>
        public TSGray SetGrayStroke(double gray)
        {
          // The stroke is stored as command index 0, and XmlRead maps that index back to this
          // field. "0.####" keeps up to four decimals with invariant-style separators, so 0.12345
          // becomes "0.1235" and 0.5 becomes "0.5".
          m_CmdGrayStroke = new TSCommand("G",
            gray.ToString("0.####", TSAnnotation.NFI), 0);
          
          return this;
        }

        /// <summary>
        /// Sets the color for the fill
        /// </summary>
        /// <param name="gray">The new color value</param>
        /// <returns>This object</returns>
        public TSGray SetGrayFill(double gray)
        {
          // The fill is stored as command index 1, the index XmlRead maps back to this field.
          // Calling this again replaces the earlier fill command instead of adding a second one.
          m_CmdGrayFill = new TSCommand("g",
            gray.ToString("0.####", TSAnnotation.NFI), 1);
          
          return this;
        }
        #endregion

#region TSObject Members
    /// <summary>
    /// Description for the GRAY
    /// </summary>
    public override string Description
    {
      get{ return ""; }
    }

    /// <summary>
    /// Type of the TSOBJECT
    /// </summary>
    public override string TSType
    {
      get{ return HL_GRAY; }
    }

    /// <summary>
    /// Increments the X value of the TSOBJECT
    /// </summary>
    /// <param name="pInc">The increment to add to the X value</param>
    public override void IncX(int pInc)
    {

    }

    /// <summary>
    /// Increments the Y value of the TSOBJECT
    /// </summary>
    /// <param name="pInc">The increment to add to the Y value</param>
    public override void IncY(int pInc)
    {

    }

    /// <summary>
    /// Write the TSOBJECT in a XML Form 
    /// </summary>
    /// <param name="pXml">The xml output to the TSOBJECT</param>
    /// <returns>True if the operation is successful, false otherwise</returns>
    public override bool XmlWrite(XmlTextWriter pXml)
    {
      try
      {
        pXml.WriteStartElement(TSType);

        pXml.WriteAttributeString("Index", m_iIndex.ToString(TSAnnotation.NFI));

        // Only the commands that were set are written, so the element may hold zero, one or two
        // entries.
        if (m_CmdGrayStroke != null) m_CmdGrayStroke.XmlWrite(pXml);
        if (m_CmdGrayFill != null) m_CmdGrayFill.XmlWrite(pXml);

        pXml.WriteEndElement();
        return true;
      }
      catch(Exception)
      {
        return false;
      }
    }

    /// <summary>
    /// Loads the TSOBJECT from a XML Source
    /// </summary>
    /// <param name="pNode">The xml source to the TSOBJECT</param>
    /// <returns>True if the operation is successful, false otherwise</returns>
    public override bool XmlRead(XmlNode pNode)
    {
      try
      {
        // A missing Index attribute throws here. The catch then turns that into a false return,
        // and the object may be left partly loaded.
        m_iIndex = Int32.Parse(pNode.Attributes.GetNamedItem("Index").Value, TSAnnotation.NFI);

        XmlNodeList aNodeList = pNode.SelectNodes(TSAnnotation.ST_COMMANDENTRY);
        foreach(XmlNode aNode in aNodeList)
        {
          int iCmd = Int32.Parse(aNode.Attributes.GetNamedItem("Index").Value);
          switch(iCmd)
          {
            case 0:
              // The command is created only when its entry appears. Index values other than 0 and
              // 1 are ignored silently.
              if (m_CmdGrayStroke == null) m_CmdGrayStroke = new TSCommand(0);
              m_CmdGrayStroke.XmlRead(aNode);
              break;
            case 1:
              if (m_CmdGrayFill == null) m_CmdGrayFill = new TSCommand(1);
              m_CmdGrayFill.XmlRead(aNode);
              break;
          }
        }

        return true;
      }
      catch(Exception)
      {
        return false;
      }
    }

    /// <summary>
    /// Publish the TSOBJECT to a GDI context
    /// </summary>
    /// <param name="pGraphics">The GDI graphic region where to draw</param>
    /// <param name="pCommandState">Various options for the drawing</param>
    /// <returns>True if the operation is successful, false otherwise</returns>
    public override bool GDIWrite(Graphics pGraphics, CommandState pCommandState)
    {
      // Stroke goes before fill. This matches the order of the command indexes.
      if ( m_CmdGrayStroke != null)
        m_CmdGrayStroke.GDIWrite(pGraphics, pCommandState);
      if ( m_CmdGrayFill != null)
        m_CmdGrayFill.GDIWrite(pGraphics, pCommandState);
      return true;
    }

    /// <summary>
    /// Publish the TSOBJECT to PDF as an AppearanceStream
    /// </summary>
    /// <param name="pApStream">The Appearance Stream where to draw</param>
    /// <param name="pCommandState">Various options for the drawing</param>
    public override bool PDFWriter(AppearanceStream pApStream, CommandState pCommandState)
    {
      if ( m_CmdGrayStroke != null)
        m_CmdGrayStroke.PDFWriter(pApStream, pCommandState);
      if ( m_CmdGrayFill != null)
        m_CmdGrayFill.PDFWriter(pApStream, pCommandState);
      return true;
    }
    #endregion
	}
}
