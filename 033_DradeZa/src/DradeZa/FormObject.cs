/*
 * Wraps a form XObject, a PDF stream whose content is drawn inside its bounding box and optionally
 * transformed by its Matrix. One constructor adopts an existing stream. The other creates a new
 * form dictionary with Type, Subtype, FormType and BBox, builds its resources, and leaves
 * SetContentStream to supply the compressed content. GetContentBuilder reads the decompressed
 * content back, and UpdateAnnotationMatrix works out the matrix that places the form in an
 * annotation's rectangle, together with its inverse.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DradeZa.Annotations;
using DradeZa.Fonts;
using DradeZa.Fonts.Type3;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using DradeZa.Util.GS;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DradeZa
{
	public class FormObject : DocObject
	{
		public const string KEY_TYPE = "Type";

		public const string KEY_SUBTYPE = "Subtype";

		public const string KEY_FORMTYPE = "FormType";

		public const string KEY_BBOX = "BBox";

		public const string KEY_MATRIX = "Matrix";

		public const string KEY_GROUP = "Group";

		public const string KEY_REF = "Ref";

		public const string KEY_METADATA = "Metadata";

		public const string KEY_PIECEINFO = "PieceInfo";

		public const string KEY_LASTMODIFIED = "LastModified";

		public new const string KEY_STRUCTPARENT = "StructParent";

		public new const string KEY_STRUCTPARENTS = "StructParents";

		public const string KEY_OPI = "OPI";

		public const string KEY_OC = "OC";

		public const string KEY_NAME = "Name";

		private PDFStream m_oStream;

		private Matrix m_oAnnotationMatrix;

		private Matrix m_oAnnotationMatrixInvert;

		internal FormObject(Document pDoc, DocObject pParent, PDFStream pStream) : base(pDoc, pParent, pStream)
		{
			this.m_oStream = pStream;
			this.m_oAnnotationMatrix = null;
			this.m_oAnnotationMatrixInvert = null;
			this.PDFObj_Copied();
		}

		internal FormObject(Document pDoc, DocObject pParent, PDFRectangle pBBox) : base(pDoc, pParent, new PDFStream())
		{
			this.m_oStream = (this.m_oDict as PDFStream);
			this.m_oAnnotationMatrix = null;
			this.m_oAnnotationMatrixInvert = null;
			this.m_oDict["Type"] = new PDFName(RES_KEY_XOBJECT, false);
			this.m_oDict["Subtype"] = new PDFName("Form", false);
			this.m_oDict["FormType"] = new PDFNumber(1);
			this.m_oDict["BBox"] = pBBox.PDFArray;
			base.BuildResources();
		}

		public void SetContentStream(Stream pStream)
		{
			this.m_oStream.Compress(this.m_oDoc, pStream);
		}

		internal PDFDictionary FormDict
		{
			get
			{
				return this.m_oDict;
			}
		}

		/// <summary>
		/// Each call builds a new one-element list around the single content stream.
		/// </summary>
		internal List<PDFStream> Streams
		{
			get
			{
				return new List<PDFStream>
				{
					this.m_oStream
				};
			}
		}

		/// <summary>
		/// Copies the decompressed content in 4096-byte chunks until Read returns 0, and num starts
		/// at -1 so the loop runs at least once. The buffer is cleared before each read. If a read
		/// throws, the catch writes the whole 4096-byte buffer, with zeros wherever nothing was
		/// read, and copying stops. The stream object is released after the copy.
		/// </summary>
		internal PDFContentBuilder GetContentBuilder()
		{
			PDFContentBuilder pDFContentBuilder = new PDFContentBuilder();
			Stream stream = this.m_oStream.DeCompress(this.m_oDoc);
			byte[] array = new byte[4096];
			int num = -1;
			while (num != 0)
			{
				try
				{
					Array.Clear(array, 0, 4096);
					num = stream.Read(array, 0, 4096);
				}
				catch (Exception ex)
				{
					PDFUtil.Report.Err(ex);
					pDFContentBuilder.Write(array, 0, 4096);
					break;
				}
				pDFContentBuilder.Write(array, 0, num);
			}
			this.m_oDoc.ReleaseObject(this.m_oStream);
			return pDFContentBuilder;
		}

		internal RectangleF BBox
		{
			get
			{
				// A form without its own BBox takes the Rect array of its parent object.
				PDFArray pDFArray = this.m_oDoc.Resolve(this.m_oDict["BBox"]) as PDFArray;
				if (pDFArray == null)
				{
					pDFArray = (this.m_oDoc.Resolve(this.m_oParent.Dict["Rect"]) as PDFArray);
				}
				return PDFRectangle.ArrayToRectangleF(pDFArray);
			}
		}

		/// <summary>
		/// Returns a new Matrix on each call, or the identity when Matrix is absent, and the caller
		/// must dispose it.
		/// </summary>
		internal Matrix FormMatrix
		{
			get
			{
				PDFArray pDFArray = this.m_oDoc.Resolve(this.m_oDict["Matrix"]) as PDFArray;
				if (pDFArray != null)
				{
					float pM = (pDFArray[0] as PDFNumber).ValueFloat;
					float pM2 = (pDFArray[1] as PDFNumber).ValueFloat;
					float pM3 = (pDFArray[2] as PDFNumber).ValueFloat;
					float pM4 = (pDFArray[3] as PDFNumber).ValueFloat;
					float pM5 = (pDFArray[4] as PDFNumber).ValueFloat;
					float pM6 = (pDFArray[5] as PDFNumber).ValueFloat;
					return new Matrix(pM, pM2, pM3, pM4, pM5, pM6);
				}
				return new Matrix();
			}
		}

		internal Matrix AnnotationMatrix
		{
			get
			{
				return this.m_oAnnotationMatrix;
			}
		}

		internal Matrix AnnotationMatrixInvert
		{
			get
			{
				return this.m_oAnnotationMatrixInvert;
			}
		}

		internal PDFStream ContentStream
		{
			get
			{
				return this.m_oStream;
			}
		}

		/// <summary>
		/// The BBox corners are transformed by the form Matrix, and their bounding box is mapped
		/// onto the annotation Rect. The form Matrix is then prepended, so points pass through it
		/// first. For BBox 0 0 100 50, an identity Matrix and a Rect of the same size at X 200, Y
		/// 300, the result is a translation by (200, 300). An empty Rect or an empty box gives the
		/// identity, and the inverse is rebuilt each time.
		/// </summary>
		internal void UpdateAnnotationMatrix(Annotation pAnnot)
		{
			RectangleF pRectangleF = this.BBox;
			PointF[] pointFArray = PDFRectangle.RectangleFToPointFArray(pRectangleF);
			Matrix pMatrix = this.FormMatrix;
			GraphicUtil.TransformPoints(pMatrix, pointFArray);
			RectangleF pRectangleF2 = PDFRectangle.FindBoundingBox(pointFArray);
			RectangleF rect = pAnnot.Rect;
			if (this.m_oAnnotationMatrix != null)
			{
				this.m_oAnnotationMatrix.Dispose();
			}
			if (this.m_oAnnotationMatrixInvert != null)
			{
				this.m_oAnnotationMatrixInvert.Dispose();
			}
			if (rect.IsEmpty || pRectangleF2.IsEmpty)
			{
				this.m_oAnnotationMatrix = new Matrix();
			}
			else
			{
				// The Matrix constructor needs the points where the box's top-left, top-right and
				// bottom-left corners should land.
				PointF[] array = new PointF[3];
				array[0] = new PointF(rect.Left, rect.Top);
				array[1] = new PointF(rect.Right, rect.Top);
				array[2] = new PointF(rect.Left, rect.Bottom);
				this.m_oAnnotationMatrix = new Matrix(pRectangleF2, array);
				this.m_oAnnotationMatrix.Multiply(pMatrix);
			}
			pMatrix.Dispose();
			this.m_oAnnotationMatrixInvert = this.m_oAnnotationMatrix.Clone();
			this.m_oAnnotationMatrixInvert.Invert();
		}
	}
}
