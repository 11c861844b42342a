using System;
using System.Xml;
using System.Xml.XPath;
using System.Drawing;
using System.Drawing.Text;
using System.Globalization;

using Mirilix.Brewery.PDFMark;

namespace Mirilix.Brewery.Stamp
{
  /// <summary>
  /// TSObject is the abstract class defining what all stamp
  /// objects must have in common
  /// </summary>
  public abstract class TSObject : IComparable, ITSStream
  {

#region Constants
    // Literal string constants for each stamp object type
    // These MUST correspond to the "HowTo" constants!!!
    public const string HL_MATRIX        = "Matrix";

    /// <summary>
    /// Each of these values must equal the HowTo tag the type's TSType returns, because XmlWrite
    /// uses TSType as the element name.
    /// </summary>
    public const string HL_BOX           = "Box";
    public const string HL_GRAPHICSMATRIX= "GraphicsMatrix";
    public const string HL_COLOR         = "Color";
    /// <summary>
    /// Represents the HowTo tag associated with a GRAY object
    /// </summary>
    public const string HL_GRAY          = "Gray";
    public const string HL_PENSTYLE      = "PenStyle";
    public const string HL_GRAPHICSSTATE = "GraphicsState";
    /// <summary>
    /// Represents the HowTo tag associated with a LINE object
    /// </summary>
    public const string HL_LINE          = "Line";
    /// <summary>
    /// Represents the HowTo tag associated with a RECTANGLE object
    /// </summary>
    public const string HL_RECTANGLE     = "Rectangle";
    /// <summary>
    /// Represents the HowTo tag associated with a ELLIPSE object
    /// </summary>
    public const string HL_ELLIPSE       = "Ellipse";
    public const string HL_CURVE         = "Curve";
    /// <summary>
    /// Represents the HowTo tag associated with a LINEPATH object
    /// </summary>
    public const string HL_LINEPATH      = "LinePath";
    /// <summary>
    /// Represents the HowTo tag associated with a TEXT object
    /// </summary>
    public const string HL_TEXT          = "Text";
    /// <summary>
    /// Represents the HowTo tag associated with a IMAGE object
    /// </summary>
    public const string HL_IMAGE         = "Image";
#endregion


/************************* TSOBJECT *******************************/
    /// <summary>
    /// The number format of the saved values (en-US, whatever the machine's culture).
    /// </summary>
    protected static readonly NumberFormatInfo NFI = TSAnnotation.NFI;

    protected int m_iIndex;           // Index of the object
    /// <summary>
    /// This is for display only. It is never written to XML or drawn.
    /// </summary>
    bool m_bHighLighted;              // object highlighted (only for UI purpose)
    
    /// <summary>
    /// Description of the TSOBJECT
    /// </summary>
    public abstract string Description { get; }

    /// <summary>
    /// Type of the TSOBJECT
    /// </summary>
    public abstract string TSType { get; }

    /// <summary>
    /// Increments the X value of the TSOBJECT
    /// </summary>
    /// <param name="pInc">The increment to add to the X value</param>
    public abstract void IncX(int pInc);

    /// <summary>
    /// Increments the Y value of the TSOBJECT
    /// </summary>
    /// <param name="pInc">The increment to add to the Y value</param>
    public abstract void IncY(int pInc);

    /// <summary>
    /// Write the TSOBJECT in a XML Form 
    /// </summary>
    /// <param name="pXml">The xml output to the TSOBJECT</param>
    /// <returns>True if the operation is successful, false otherwise</returns>
    public abstract bool XmlWrite(XmlTextWriter pXml);

    /// <summary>
    /// Loads the TSOBJECT from a XML Source
    /// </summary>
    /// <param name="pNode">The xml source to the TSOBJECT</param>
    /// <returns>True if the operation is successful, false otherwise</returns>
    public abstract bool XmlRead(XmlNode pNode);

    /// <summary>
    /// Publish the TSOBJECT to a GDI context
    /// </summary>
    /// <param name="pGraphics">The GDI graphic region where to draw</param>
    /// <param name="pCommandState">Various options for the drawing</param>
    /// <returns>True if the operation is successful, false otherwise</returns>
    public abstract bool GDIWrite(Graphics  pGraphics , CommandState pCommandState );

    /// <summary>
    /// Publish the TSOBJECT to PDF as an AppearanceStream
    /// </summary>
    /// <param name="pApStream">The Appearance Stream where to draw</param>
    /// <param name="pCommandState">Various options for the drawing</param>
    public abstract bool PDFWriter(AppearanceStream pApStream, CommandState pCommandState );

    #region Constructor
    /// <summary>
    /// Constructor of TSOBJECT
    /// </summary>
    /// <param name="pIndex">Index of the TSOBJECT</param>
    public TSObject(int pIndex)
    {
      // A new object always starts unhighlighted. The index is the only state that other objects
      // compare on.
      m_iIndex = pIndex;
      m_bHighLighted = false;
    }
    #endregion

/******************* PROPERTIES OF TSOBJECT **********************/
    
    #region HighLighted
    /// <summary>
    /// Wether the TSOBJECT is highlighted (only for UI purpose)
    /// </summary>
    public bool HighLighted  
    {
      get{ return m_bHighLighted;}
      set{ m_bHighLighted = value;}
    }
    #endregion
 
    #region CompareTo
    /// <summary>
    /// Comparison of TSOBJECTS using their Indexes
    /// </summary>
    /// <param name="obj">The TSOBJECT to compare with</param>
    public int CompareTo(Object obj)
    {
      // A non-TSObject argument throws InvalidCastException, and null throws
      // NullReferenceException. Objects with equal indexes compare as 0, so a sort keeps no
      // defined order between them.
      TSObject t = (TSObject) obj;
      return Index.CompareTo(t.Index);
    }
    #endregion


    #region  Index
    /// <summary>
    /// The index of the TSOBJECT
    /// </summary>
    public int Index  
    {
      get{ return m_iIndex;}
      set{ m_iIndex = value;}
    }
    #endregion

  }
}
