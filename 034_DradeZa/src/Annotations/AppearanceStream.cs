using System;
using DradeZa.PDFTypes;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;

namespace DradeZa.Annotations
{
    /// <summary>
    /// Wraps one appearance form of an annotation and caches the matrices that map it onto the
    /// annotation's page rectangle and back.
    /// </summary>
    public class AppearanceStream
    {
        private Annotation _annotation;

        private FormObject _formObject;

        private FormObject _innerFormObject;

        private PDFContentStream _contentStream;

        private BBMatrix m_oAAMatrix;

        private BBMatrix m_oAAMatrixInvert;
        /// <summary> A unit-rectangle to shape-rectangle matrix- how the AP is transformed into position on the page. </summary>
        public BBMatrix AAMatrix
        {
            get
            {
                return m_oAAMatrix;
            }
        }
        /// <summary> A shape-rectangle to unit-rectangle matrix with which the AP is untransformed. </summary>
        internal BBMatrix AAMatrixInvert
        {
            get
            {
                return m_oAAMatrixInvert;
            }
        }

        private object _pdfContentSyncRoot = new object();

        public AppearanceStream(Annotation annotation, FormObject formObject)
        {
            _annotation = annotation;
            _formObject = formObject;

            // Resolved before the matrix is cached; the inner form is only found when there is
            // exactly one ExtGState and one XObject keyed "MWFOForm".
            _innerFormObject = GetInnerFormObject(_formObject);

            // Must run after the form object is set, since the matrix is built from its BBox and
            // Matrix.
            CacheAnnotationAAMatrix(_annotation);

            _contentStream = new PDFContentStream(_formObject, _formObject.StreamList, false);
        }

        public event Action<AppearanceStream> Disposed;

        public Annotation Annotation
        {
            get
            {
                return _annotation;
            }
        }

        public FormObject FormObject
        {
            get
            {
                return _formObject;
            }
        }

        public FormObject InnerFormObject
        {
            get
            {
                return _innerFormObject;
            }
        }

        public PDFContentStream BaseStream
        {
            get
            {
                return _contentStream;
            }
        }

        /// <summary>
        /// Only raises Disposed so owners can drop references; no resources are released here.
        /// </summary>
        public void Dispose()
        {
            if (Disposed != null)
            {
                Disposed(this);
            }
        }

        /// <summary>
        /// Clouds authored by this application avoid using any Padding. As a result the underlying geometry
        /// is offset- this function returns this offset's shape onto a group- if it exists
        /// </summary>
        private static FormObject GetInnerFormObject(FormObject formObject)
        {
            if (formObject == null)
            {
                return null;
            }

            var gsDict = formObject.GetResources("ExtGState");
            if (gsDict == null || gsDict.Count != 1)
            {
                return null;
            }
            var formDict = formObject.GetResources("XObject");
            if (formDict == null || formDict.Count != 1)
            {
                return null;
            }
            // The XObject count was checked to be exactly one above, so index 0 is the only key.
            var lstKey = new System.Collections.Generic.List<string>(formDict.GetKeys());
            string key = lstKey[0];
            if (key != "MWFOForm")
            {
                return null;
            }
            var dic = formObject.Document.GetXRefItem(formDict[key]) as PDFDictionary;
            if (dic == null)
            {
                return null;
            }
            if (dic is PDFStream)   // stream
            {
                PDFStream pdfStream = dic as PDFStream;
                string type = (pdfStream["Subtype"] as PDFName).Value;
                if (type == "Form")
                {
                    // Trimmed before the inner form object is built so it reads the stream at its
                    // declared length.
                    pdfStream.TrimToLength(formObject.Document, false);
                    FormObject innerFormObject = new FormObject(formObject, pdfStream);
                    return innerFormObject;
                }
            }
            return null;
        }

        private void CacheAnnotationAAMatrix(Annotation pAnnotation)
        {
            //matrix ordering can be confusing.  they are simply doing forward or reverse associative property of multiplication
            //pdf transformations are done in the opposite direction than one might think
            //the resulting matrix will transform points going in the normal direction

            var lstPt1 = PDFRectangle.RectangleFToPointFArray(_formObject.BBox);	//returns point array starting at top-left and clockwise
            // The form matrix is applied to the BBox corners so bounds are in the form's
            // transformed space, not raw BBox space.
            var mtx = _formObject.Matrix;
            GraphicUtil.TransformPoints(mtx, lstPt1);
            var bounds = PDFRectangle.FindBoundingBox(lstPt1);

            BBRectangleF rectAP = pAnnotation.Rect;// will return rect based on path if available
            // An empty rect or bounds would give a degenerate mapping, so identity is used and the
            // inverse stays valid.
            if (rectAP.IsEmpty || bounds.IsEmpty)
            {
                m_oAAMatrix = BBMatrix.Identity;
            }
            else
            {
                //our transformed AP coordinates are all zero based.
                var lstPt2 = new BBPointF[3];
                lstPt2[0] = new BBPointF(rectAP.Left, rectAP.Top);      //top left
                lstPt2[1] = new BBPointF(rectAP.Right, rectAP.Top);     //top right
                lstPt2[2] = new BBPointF(rectAP.Left, rectAP.Bottom);   //bottom left

                // Maps the transformed bounds onto the rect's top-left, top-right and bottom-left
                // corners; a 10x10 bounds onto a 20x10 rect scales X by 2.
                m_oAAMatrix = new BBMatrix(bounds, lstPt2);
                // Prepending the form matrix lets the result take raw form coordinates straight to
                // page coordinates.
                m_oAAMatrix.MultiplyPrepend(mtx);
            }

            // The inverse is always derived from the forward matrix, so both stay in step
            // whichever branch ran.
            m_oAAMatrixInvert = m_oAAMatrix.Clone();
            m_oAAMatrixInvert.Invert();
        }
    }
}
