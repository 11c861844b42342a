using System;
using System.Drawing;
using System.IO;
using System.Web;
using System.Xml;

using Mirilix.Brewery.PDFMark;

namespace Mirilix.Brewery.Stamp
{
  /// <summary>
  /// TSImage describes an image that can be part of a stamp
  /// </summary>
  public class TSImage : TSObject
  {
    #region Private attributes
    /// <summary>
    /// The command indexes 0 to 5 here must match the switch in XmlRead.
    /// </summary>
    TSCommand m_CmdMatrix;      // Original matrix
    TSCommand m_CmdBox;         // Box
    TSCommand m_CmdBMatrix;     // Box matrix
    TSCommand m_CmdImgSize;     // Image size
    TSCommand m_CmdImage;       // imagefile
    TSCommand m_CmdFilter;      // filter
    // Local variables
    string m_LPath;           // path of the image
    string m_LBase;           // base path
    string m_RealImageName;
    #endregion

    #region Properties

    /// <summary>
    /// Returns the path to the image itself
    /// </summary>
    public string Image // this is a property to be able to access the local copy of value when saving.
    {
        get
        {
            return m_LPath;
        }
    }

    /// <summary>
    /// The name of the original image
    /// </summary>
    public string RealImageName 
    {
      get { return m_RealImageName;}
      set { m_RealImageName = value;}
    }

    #endregion

    #region Constructors
    // Default constructor
    public TSImage(int pIndex) : base(pIndex)
    {
      m_CmdMatrix = new TSCommand(0);
      m_CmdBox = new TSCommand(1);
      m_CmdBMatrix = new TSCommand(2);
      m_CmdImgSize = new TSCommand(3);
      m_CmdImage = new TSCommand(4);
      m_CmdFilter = new TSCommand(5);
      m_LPath = "";  
      m_LBase = "";
      m_RealImageName = "";
    }

    // Constructor from image file
    public TSImage(int pIndex, string pPath) : base(pIndex)
    {
      m_CmdMatrix = new TSCommand(0);
      m_CmdBox = new TSCommand(1);
      m_CmdBMatrix = new TSCommand(2);
      m_CmdImgSize = new TSCommand(3);
      m_CmdImage = new TSCommand(4);
      m_CmdFilter = new TSCommand(5);
      m_LPath = "";  
      m_LBase = pPath;
      m_RealImageName = "";
    }

    // Constructor from file, with position and size
    public TSImage(int pIndex, PointF pPoint, string pImage, Size pSize) : base(pIndex)
    {
      // Data[0] and Data[1] hold X and Y. The X, Y and Inc methods read and write these two slots.
      m_CmdMatrix = new TSCommand("cm", pPoint.X.ToString("0.####", TSAnnotation.NFI) + " " + pPoint.Y.ToString("0.####", TSAnnotation.NFI), 0);
      m_CmdBox = new TSCommand("q", "", 1);
      // Data[4] and Data[5] are the translation part of "1 0 0 1 x y". They must stay equal to the
      // matrix X and Y.
      m_CmdBMatrix = new TSCommand("cm", "1 0 0 1 " + pPoint.X.ToString("0.####", TSAnnotation.NFI) + " " + pPoint.Y.ToString("0.####", TSAnnotation.NFI), 2);
      // The file is opened only to check it loads as an image, and FromFile throws if it doesn't.
      // The given size is used, not the image's own size.
      System.Drawing.Image aImg = System.Drawing.Image.FromFile(pImage);
      // This is a scale matrix "w 0 0 h 0 0" that maps the unit image square onto the wanted size.
      m_CmdImgSize = new TSCommand("cm", pSize.Width.ToString(TSAnnotation.NFI) + " 0 0 " + pSize.Height.ToString(TSAnnotation.NFI) + " 0 0", 3);
      aImg.Dispose();                                                 // Free IMAGE Handle
      // The path is URL-encoded so that spaces and separators survive as a single command
      // argument.
      m_CmdImage = new TSCommand("im", HttpUtility.UrlEncode(pImage), 4);
      m_CmdFilter = new TSCommand("F", "", 5);

      m_LPath = pImage;
      m_LBase = "";
      m_RealImageName = "";
    }

    // Constructor from file, with position
    public TSImage(int pIndex, PointF pPoint, string pImage) : base(pIndex)
    {
      m_CmdMatrix = new TSCommand("cm", pPoint.X.ToString("0.####", TSAnnotation.NFI) + " " + pPoint.Y.ToString("0.####", TSAnnotation.NFI), 0);
      m_CmdBox = new TSCommand("q", "", 1);
      m_CmdBMatrix = new TSCommand("cm", "1 0 0 1 " + pPoint.X.ToString("0.####", TSAnnotation.NFI) + " " + pPoint.Y.ToString("0.####", TSAnnotation.NFI), 2);
      System.Drawing.Image aImg = System.Drawing.Image.FromFile(pImage);
      // Here the scale comes from the image's own pixel size.
      m_CmdImgSize = new TSCommand("cm", aImg.Width.ToString(TSAnnotation.NFI) + " 0 0 " + aImg.Height.ToString(TSAnnotation.NFI) + " 0 0", 3);
      aImg.Dispose();                                                 // Free IMAGE Handle
      m_CmdImage = new TSCommand("im", HttpUtility.UrlEncode(pImage), 4);
      m_CmdFilter = new TSCommand("F", "", 5);

      m_LPath = pImage;
      m_LBase = "";
      m_RealImageName = "";
    }
    #endregion

    #region Get X/Y

    public int X
    {
      get
      {
        // The value is parsed as a double and truncated, so a stored "12.7" reads back as 12.
        return (int) Double.Parse(m_CmdMatrix.Data[0], TSAnnotation.NFI);
      }

      set
      {
        // Both matrices are updated together to keep the stored position in sync.
        int iNewX = (int)value;
        m_CmdMatrix.Data[0] = iNewX.ToString(TSAnnotation.NFI);
        m_CmdBMatrix.Data[4] = iNewX.ToString(TSAnnotation.NFI);
      }
    }
  
    public int Y
    {
      get
      {
        return (int) Double.Parse(m_CmdMatrix.Data[1], TSAnnotation.NFI);
      }

      set
      {
        int iNewY = (int)value;
        m_CmdMatrix.Data[1] = iNewY.ToString(TSAnnotation.NFI);
        m_CmdBMatrix.Data[5] = iNewY.ToString(TSAnnotation.NFI);
      }
    }

    #endregion

#region TSObject members

    /// <summary>
    /// Description for the TSIMAGE
    /// </summary>
    public override string Description 
    {
      get{ return m_RealImageName; }
    }                             
  
    /// <summary>
    /// Type of the TSOBJECT
    /// </summary>
    public override string TSType
    {
      get{ return HL_IMAGE; }
    }

    /// <summary>
    /// Increments the X value of the TSOBJECT
    /// </summary>
    /// <param name="pInc">The increment to add to the X value</param>
    public override void IncX(int pInc)
    {
      // A fractional position is truncated before the increment is added, so 12.7 moved by 1
      // becomes 13.
      int iX = (int) Double.Parse(m_CmdMatrix.Data[0], TSAnnotation.NFI);
      iX += pInc;
      m_CmdMatrix.Data[0] = iX.ToString(TSAnnotation.NFI);
      m_CmdBMatrix.Data[4] = iX.ToString(TSAnnotation.NFI);
    }
                                      
    /// <summary>
    /// Increments the Y value of the TSOBJECT
    /// </summary>
    /// <param name="pInc">The increment to add to the Y value</param>
    public override void IncY(int pInc)
    {
      int iY = (int) Double.Parse(m_CmdMatrix.Data[1], TSAnnotation.NFI);
      iY += pInc;
      m_CmdMatrix.Data[1] = iY.ToString(TSAnnotation.NFI);
      m_CmdBMatrix.Data[5] = iY.ToString(TSAnnotation.NFI);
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
        pXml.WriteAttributeString("RealName", m_RealImageName);

        m_CmdMatrix.XmlWrite(pXml);
        m_CmdBox.XmlWrite(pXml);
        m_CmdBMatrix.XmlWrite(pXml);
        m_CmdImgSize.XmlWrite(pXml);
        m_CmdImage.XmlWrite(pXml);
        m_CmdFilter.XmlWrite(pXml);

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
        m_iIndex = Int32.Parse(pNode.Attributes.GetNamedItem("Index").Value, TSAnnotation.NFI);
        // RealName is optional, and a missing attribute becomes an empty description.
        XmlNode aName = pNode.Attributes.GetNamedItem("RealName");

        if (aName != null) m_RealImageName = aName.Value;
        else m_RealImageName = "";

        XmlNodeList aNodeList = pNode.SelectNodes(TSAnnotation.ST_COMMANDENTRY);
   
         foreach(XmlNode aNode in aNodeList)
        {
          int iCmd = Int32.Parse(aNode.Attributes.GetNamedItem("Index").Value, TSAnnotation.NFI);
          switch(iCmd)
          {
            case 0:
              m_CmdMatrix.XmlRead(aNode);
              break;
            case 1:
              m_CmdBox.XmlRead(aNode);
              break;
            case 2:
              m_CmdBMatrix.XmlRead(aNode);
              break;
            case 3:
              m_CmdImgSize.XmlRead(aNode);
              break;
            case 4:
              m_CmdImage.XmlRead(aNode);
              // Only the file name is kept from the stored path, and it is joined to m_LBase. For
              // example, a stored "C:\a\logo.png" with a base of "D:\imgs\" becomes
              // "D:\imgs\logo.png".
              m_LPath = m_LBase + Path.GetFileName(HttpUtility.UrlDecode(m_CmdImage.Data[0]));
              // The stored command is encoded again so it points at the resolved path.
              m_CmdImage.Data[0] = HttpUtility.UrlEncode(m_LPath);
           
              break;
            case 5:
              m_CmdFilter.XmlRead(aNode);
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
    public override bool GDIWrite(Graphics  pGraphics , CommandState pCommandState )
    {
      // Screen drawing skips the box and filter commands and uses only the position, size and
      // image.
      m_CmdMatrix.GDIWrite(pGraphics, pCommandState);
      m_CmdBMatrix.GDIWrite(pGraphics, pCommandState);
      m_CmdImgSize.GDIWrite(pGraphics, pCommandState);
      m_CmdImage.GDIWrite(pGraphics, pCommandState);
      return true;
    }

    /// <summary>
    /// Publish the TSOBJECT to PDF as an AppearanceStream
    /// </summary>
    /// <param name="pApStream">The Appearance Stream where to draw</param>
    /// <param name="pCommandState">Various options for the drawing</param>
    public override bool PDFWriter(AppearanceStream pApStream, CommandState pCommandState)
    {
      // The order matters, because each cm concatenates onto the current matrix. The box opens
      // first, then comes the translation, the size scale, the image, and finally the filter.
      m_CmdBox.PDFWriter(pApStream, pCommandState);
      m_CmdBMatrix.PDFWriter(pApStream, pCommandState);
      m_CmdImgSize.PDFWriter(pApStream, pCommandState);
      m_CmdImage.PDFWriter(pApStream, pCommandState);
	  m_CmdFilter.PDFWriter(pApStream, pCommandState);
      return true;
    }
#endregion
  }
}
