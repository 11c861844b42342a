using System;
using System.IO;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using DradeZa.PDFTypes;
using DradeZa.PDFGraphics;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;

namespace DradeZa
{
	/// <summary> Representation of a PDF FormObject.
	/// </summary>
	public class FormObject : DocObject
	{
    #region Construction
		internal FormObject(Document pDoc, PDFStream pStream) : base(pDoc, pStream)
    {
      m_oStream = pStream;
  	  m_oAAMatrix = BBMatrix.Identity;
  	  m_oAAMatrixInvert = BBMatrix.Identity;
      LoadResources();
    }

		internal FormObject(DocObject pParent, PDFStream pStream) : base(pParent, pStream)
    {
      m_oStream = pStream;
      m_oAAMatrix = BBMatrix.Identity;
      m_oAAMatrixInvert = BBMatrix.Identity;
      LoadResources();
    }

    internal FormObject(Document pDoc, PDFRectangle pBBox) : base(pDoc, new PDFStream())
		{
			m_oStream = m_oDict as PDFStream;
			m_oAAMatrix = BBMatrix.Identity;
			m_oAAMatrixInvert = BBMatrix.Identity;
			m_oDict[KEY_TYPE] = new PDFName(RES_KEY_XOBJECT, false);
			m_oDict[KEY_SUBTYPE] = new PDFName(RES_KEY_XOBJECT_FORM, false);
			m_oDict[KEY_FORMTYPE] = new PDFNumberInt(1); //reserved by Adobe
			m_oDict[KEY_BBOX] = pBBox.PDFArray;
			BuildResources();
		}

		internal FormObject(DocObject pParent, PDFRectangle pBBox) : base(pParent, new PDFStream())
		{
			m_oStream = m_oDict as PDFStream;
			m_oAAMatrix = BBMatrix.Identity;
			m_oAAMatrixInvert = BBMatrix.Identity;
			m_oDict[KEY_TYPE] = new PDFName(RES_KEY_XOBJECT, false);
			m_oDict[KEY_SUBTYPE] = new PDFName(RES_KEY_XOBJECT_FORM, false);
			m_oDict[KEY_FORMTYPE] = new PDFNumberInt(1); //reserved by Adobe
			m_oDict[KEY_BBOX] = pBBox.PDFArray;
			BuildResources();
		}
    #endregion

    #region Content Setting
		public void SetContentStream(Stream pStream)
    {
			m_oStream.Compress(m_oDoc, pStream);
		}
    #endregion

    #region Internal Properties and Methods
		internal PDFDictionary PDFDict
    {
      get { return m_oDict; }
    }

		internal List<PDFStream> StreamList
		{
			get { return new List<PDFStream>() { m_oStream }; }
		}

    internal PDFContentBuilder ContentToPCB()
    {
      PDFContentBuilder oBuilder = new PDFContentBuilder();
      Stream oXObj = m_oStream.DeCompress(m_oDoc);
      byte[] pBuf = new byte[4096];
      int iRead = -1;
      while (iRead != 0)
      {
        try
        {
          Array.Clear(pBuf, 0, 4096);
          iRead = oXObj.Read(pBuf, 0, 4096);
        }
        catch (System.Exception e)
        {
          PDFUtil.Report.Err(e);
          oBuilder.Write(pBuf, 0, 4096);
          break;
        }
        oBuilder.Write(pBuf, 0, iRead);
      }
      m_oDoc.ReleaseXRefItem(m_oStream);
      return oBuilder;
    }

    internal BBRectangleF BBox
    {
      // ISO 32000-1:2008 12.5.5 Appearance Streams

      get
      {
        PDFArray oBBox = m_oDoc.GetXRefItem(m_oDict[KEY_BBOX]) as PDFArray;
        // if BBox is missing look in parent Rect, still a Normal Appearance Stream as in 8.4.4 Appearance States
        if (oBBox == null)
        {
          oBBox = m_oDoc.GetXRefItem(m_oParent.Dict[@"Rect"]) as PDFArray;
        }
        return PDFRectangle.ArrayToRectangleF(m_oDoc, oBBox);
      }
    }

    internal BBMatrix Matrix
    {
      get
      {
        BBMatrix matrix = BBMatrix.Identity;
        PDFArray oArray = m_oDoc.GetXRefItem(m_oDict[KEY_MATRIX]) as PDFArray;
        if (oArray != null)
        {
          float fm0 = (oArray[0] as PDFNumber).ValueFloat;
          float fm1 = (oArray[1] as PDFNumber).ValueFloat;
          float fm2 = (oArray[2] as PDFNumber).ValueFloat;
          float fm3 = (oArray[3] as PDFNumber).ValueFloat;
          float fm4 = (oArray[4] as PDFNumber).ValueFloat;
          float fm5 = (oArray[5] as PDFNumber).ValueFloat;
          matrix = new BBMatrix(fm0, fm1, fm2, fm3, fm4, fm5);
        }
        return matrix;
      }
    }

    internal PDFStream PDFStream
    {
      get { return m_oStream; }
    }
    #endregion

    #region Key Definition
		//Form DictKeys
		public const string KEY_TYPE = @"Type"; //(Required) The type of PDF object that this dictionary describes; must be XObject for a form XObject
		public const string KEY_SUBTYPE = @"Subtype"; //(Required) The type of XObject that this dictionary describes; must be Form for a form XObject
		public const string KEY_FORMTYPE = @"FormType"; //integer) A code identifying the type of form XObject that this dictionary describes. It is reserved by Adobe - currently this key is always present. The value intended to be specified for this key is 1
		public const string KEY_BBOX = @"BBox"; //(Required) An array of four numbers in the formxobject's coordinate system giving the coordinates of the left, bottom, right, and top edges, respectively, of the form XObject’s bounding box
		public const string KEY_MATRIX = @"Matrix"; //(Optional) An array of six numbers specifying the form matrix, which maps form space into user space
		public const string KEY_GROUP = @"Group"; //(Optional; PDF 1.4) A group attributes dictionary indicating that the contents of the form XObject are to be treated as a group and specifying the attributes of that group (see “Group XObjects")
		public const string KEY_REF = @"Ref"; //(Optional; PDF 1.4) A reference dictionary identifying a page and associated file containing reference Xobject
		public const string KEY_METADATA = @"Metadata"; //(Optional; PDF 1.4) A metadata stream that shall contain metadata for the form XObject
		public const string KEY_PIECEINFO = @"PieceInfo"; //(Optional; PDF 1.3) A page-piece dictionary associated with the form XObject
		public const string KEY_LASTMODIFIED = @"LastModified"; //(Required if PieceInfo is present; optional otherwise; PDF 1.3) The date and time (see “Dates”) when the form XObject's contents were most recently modified. If a page-piece dictionary (PieceInfo) is present, the modification date shall be used to ascertain which of the application data dictionaries that it contains is most up-to-date
		public const string KEY_STRUCTPARENT = @"StructParent"; //(Required if the form XObject is a structural content item; PDF 1.3) The integer key of the form XObject’s entry in the structural parent tree
		public const string KEY_STRUCTPARENTS = @"StructParents"; //(Required if the form XObject contains marked-content sequences that are structural content items; PDF 1.3) The integer key of the form XObject’s entry in the structural parent tree
		public const string KEY_OPI = @"OPI"; //(Optional; PDF 1.2) An OPI version dictionary for the form XObject
		public const string KEY_OC = @"OC"; //(Optional; PDF 1.5) An optional content group or optional content membership dictionary specifying the optional content properties for this form XObject; if present all other entries in the dictionary shall be ignored
    public const string KEY_NAME = @"Name";
    #endregion

    #region Variables
		private PDFStream m_oStream;
		private BBMatrix m_oAAMatrix;
		private BBMatrix m_oAAMatrixInvert;
    #endregion
	}
}
