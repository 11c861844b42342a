using System;
using Mirilix.Core.Framework.DocumentView;
using DradeZa.Annotations;
using DradeZa.Util;
using Mirilix.Core.Localization;
using Mirilix.Core.Graphics;

namespace Mirilix.Core.Application
{
    public class PolylengthSplitter
    {
        #region Private Fields

        private const float SENSITIVITY = 10f;
        private readonly IDocumentContextCore _dc;
        private readonly float _baseScale;

        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="PolylengthSplitter"/> class.
        /// </summary>
        /// <param name="pDc">The document context.</param>
        /// <param name="pBaseScaleX">The base scale x.</param>
        public PolylengthSplitter(IDocumentContextCore pDc, float pBaseScaleX)
        {
            _dc = pDc;
            _baseScale = pBaseScaleX;
        }

        /// <summary>
        /// Determines whether this annotation can split at a ControlPoint.
        /// </summary>
        /// <param name="annotationMeasurePerimeter">The annotation measure perimeter</param>
        /// <param name="controlPoint">The control point used.</param>
        /// <returns>True if the perimeter can be split at the control point.</returns>
        public bool CanSplitAtControlPoint(AnnotationMeasurePerimeter annotationMeasurePerimeter, ControlPoint controlPoint)
        {
            return annotationMeasurePerimeter.CanSplitPoly(controlPoint, false);
        }

        /// <summary>
        /// Tries to split at a ControlPoint.
        /// </summary>
        /// <param name="annotationMeasurePerimeter">The annotation measure perimeter</param>
        /// <param name="controlPoint">The control point used.</param>
        public bool TrySplitAtControlPoint(AnnotationMeasurePerimeter annotationMeasurePerimeter, ControlPoint controlPoint)
        {
            // If the control point is found in the annotation's points then Split at the index
            int pointIndex = annotationMeasurePerimeter.PointIndex(controlPoint.PointF);
            
            if (pointIndex < 0)
            {
                return false;
            }

            Split(annotationMeasurePerimeter, pointIndex, true);
            return true;
        }

        /// <summary>
        /// Determines whether this annotation [can split at screen point].
        /// </summary>
        /// <param name="annotationMeasurePerimeter">The annotation measure perimeter</param>
        /// <param name="screenPoint">The screen point.</param>
        /// <returns>
        ///   <c>true</c> if this annotation [can split at screen point]; otherwise, <c>false</c>.
        /// </returns>
        public bool CanSplitAtScreenPoint(AnnotationMeasurePerimeter annotationMeasurePerimeter, BBPointF screenPoint)
        {
            return annotationMeasurePerimeter.Points.Count > 2 && GetPointIndex(annotationMeasurePerimeter, screenPoint) >= 0;
        }

        /// <summary>
        /// Tries to split at screen point.
        /// </summary>
        /// <param name="annotationMeasurePerimeter">The annotation measure perimeter</param>
        /// <param name="screenPoint">The screen point.</param>
        /// <returns>true if split</returns>
        public bool TrySplitAtScreenPoint(AnnotationMeasurePerimeter annotationMeasurePerimeter, BBPointF screenPoint)
        {
            int pointIndex = GetPointIndex(annotationMeasurePerimeter, screenPoint);
            
            if (pointIndex < 0)
            {
                return false;
            }

            Split(annotationMeasurePerimeter, pointIndex, false);
            return true;
        }

        /// <summary>
        /// Splits the specified point.
        /// </summary>
        /// <param name="annotationMeasurePerimeter">The annotation measure perimeter</param>
        /// <param name="pointIndex">The point index.</param>
        /// <param name="isControlPointSplit">True to split at ControlPoint</param>
        private void Split(AnnotationMeasurePerimeter annotationMeasurePerimeter, int pointIndex, bool isControlPointSplit)
        {
            try
            {
                String data = annotationMeasurePerimeter.GetData(GetDataFlgs.IncludeDrawingData | GetDataFlgs.IncludeCustomData);
                
                annotationMeasurePerimeter.Document.TransactionStart(CoreLoc.Translated.StrSplitPoly, DradeZa.DocTransRebuildEnum.annot, _dc.GetPagePosition());
                
                AnnotationMeasurePerimeter annotation = annotationMeasurePerimeter.Page.Annotations.Add(annotationMeasurePerimeter.GetType().FullName, data, true, true) as AnnotationMeasurePerimeter;
                annotationMeasurePerimeter.UpdateSplitMarkupReviewObjects(annotation);
                
                if (isControlPointSplit)
                {
                    UpdatePolyPoints(annotation, 0, pointIndex, true);

                    int count = annotationMeasurePerimeter.Points.Count - (pointIndex + 1);
                    UpdatePolyPoints(annotationMeasurePerimeter, pointIndex + 1, count, false);
                }
                else
                {
                    if (pointIndex == 0)
                    {
                        UpdatePolyPoints(annotation, 0, 1, true);
                        
                        UpdatePolyPoints(annotationMeasurePerimeter, 2, annotationMeasurePerimeter.Points.Count - 2, false);
                    }
                    else if (pointIndex == annotationMeasurePerimeter.Points.Count - 2)
                    {
                        UpdatePolyPoints(annotation, 0, annotationMeasurePerimeter.Points.Count - 2, true);
                        
                        UpdatePolyPoints(annotationMeasurePerimeter, annotationMeasurePerimeter.Points.Count - 1, 1, false);
                    }
                    else
                    {
                        //remove first half for first dupe annotation
                        annotation.Points.RemoveRange(0, pointIndex);
                        
                        //remove second half for first dupe annotation
                        annotation.Points.RemoveRange(2, annotation.Points.Count - 2);

                        // Update first dupe with changes
                        DoUpdatePolyPoints(annotation, true);

                        //add second annotation
                        annotation = annotationMeasurePerimeter.Page.Annotations.Add(annotationMeasurePerimeter.GetType().FullName, data, true, true) as AnnotationMeasurePerimeter;
                        annotationMeasurePerimeter.UpdateSplitMarkupReviewObjects(annotation);
                        
                        UpdatePolyPoints(annotation, 0, pointIndex + 1, true);
                        
                        int count = annotationMeasurePerimeter.Points.Count - (pointIndex + 1);
                        UpdatePolyPoints(annotationMeasurePerimeter, pointIndex + 1, count, false); 
                    }
                }
            }
            finally
            {
                annotationMeasurePerimeter.Document.TransactionEnd();
            }
        }

        /// <summary>
        /// Determines whether this annotation [can split all].
        /// </summary>
        /// <param name="annotationMeasurePerimeter">The annotation measure perimeter</param>
        /// <returns>
        ///   <c>true</c> if this annotation [can split all]; otherwise, <c>false</c>.
        /// </returns>
        public bool CanSplitAll(AnnotationMeasurePerimeter annotationMeasurePerimeter)
        {
            return annotationMeasurePerimeter.Points.Count > 2;
        }

        /// <summary>
        /// Splits all.
        /// </summary>
        /// <param name="annotationMeasurePerimeter">The annotation measure perimeter</param>
        public void SplitAll(AnnotationMeasurePerimeter annotationMeasurePerimeter)
        {
            try
            {
                String data = annotationMeasurePerimeter.GetData(GetDataFlgs.IncludeDrawingData | GetDataFlgs.IncludeCustomData);
                annotationMeasurePerimeter.Document.TransactionStart(CoreLoc.Translated.StrSplitPolyAll, DradeZa.DocTransRebuildEnum.annot, _dc.GetPagePosition());

                for (int i = 1; i < annotationMeasurePerimeter.Points.Count - 1; i++)
                {
                    AnnotationMeasurePerimeter annotation = annotationMeasurePerimeter.Page.Annotations.Add(annotationMeasurePerimeter.GetType().FullName, data, true, true) as AnnotationMeasurePerimeter;
                    annotationMeasurePerimeter.UpdateSplitMarkupReviewObjects(annotation);
                    
                    UpdateSplitAllPolyPoints(annotation, i, true);
                }

                //change current annotation last to prevent issues with annotation elsewhere in these changes (related to splitting in a loop)
                int lastIndex = annotationMeasurePerimeter.Points.Count - 2;
                UpdatePolyPoints(annotationMeasurePerimeter, 2, lastIndex, false);
            }
            finally
            {
                annotationMeasurePerimeter.Document.TransactionEnd();
            }
        }
        #endregion

        #region Private Methods

        public int GetPointIndex(AnnotationMeasurePerimeter pAnnotationMeasurePerimeter, BBPointF screenPoint)
        {
            int pointIndex = -1;
            float srcScale = _dc.Scale * _baseScale;
            BBPointF pdfPoint = _dc.DocumentCanvas.ScreenToPDF(screenPoint);
            float t;
            BBPointF reversedPoint = pAnnotationMeasurePerimeter.BackThroughTheAAMatrix(pdfPoint);
            int pointsCount = pAnnotationMeasurePerimeter.Points.Count;
            for (int i = 1; i < pointsCount; i++)
            {
                var startPoint = pAnnotationMeasurePerimeter.Points[i - 1];
                var endPoint = pAnnotationMeasurePerimeter.Points[i];
                if (GraphicUtil.TryFindNearestPointOnBezier(startPoint.Point, startPoint.ControlPointNext, endPoint.ControlPointPrev, endPoint.Point, reversedPoint, SENSITIVITY, srcScale, out t))
                {
                    pointIndex = i - 1;
                }
            }

            return pointIndex;
        }
        
        private int GetPointIndex(BBPointF pScreenPoint, AnnotationMeasurePerimeter pAnnotationMeasurePerimeter)
        {
            int pointIndex = -1;
            float srcScale = _dc.Scale * _baseScale;
            BBPointF pdfPoint = _dc.DocumentCanvas.ScreenToPDF(pScreenPoint);
            float t;
            BBPointF reversedPoint = pAnnotationMeasurePerimeter.BackThroughTheAAMatrix(pdfPoint);
            int pointsCount = pAnnotationMeasurePerimeter.Points.Count;
            for (int i = 1; i < pointsCount; i++)
            {
                var startPoint = pAnnotationMeasurePerimeter.Points[i - 1];
                var endPoint = pAnnotationMeasurePerimeter.Points[i];
                if (GraphicUtil.TryFindNearestPointOnBezier(startPoint.Point, startPoint.ControlPointNext, endPoint.ControlPointPrev, endPoint.Point, reversedPoint, SENSITIVITY, srcScale, out t))
                {
                    pointIndex = i - 1;
                }
            }

            return pointIndex;
        }

        private void UpdatePolyPoints(AnnotationMeasurePerimeter annotationMeasurePerimeterotationMeasurePerimeter, int pIndex, int pCount, bool pClearRiseDrop)
        {
            annotationMeasurePerimeterotationMeasurePerimeter.Points.RemoveRange(pIndex, pCount);

            DoUpdatePolyPoints(annotationMeasurePerimeterotationMeasurePerimeter, pClearRiseDrop);
        }

        private void DoUpdatePolyPoints(AnnotationMeasurePerimeter pAnnotationMeasurePerimeter, bool pClearRiseDrop)
        {
            //set the first point to the anchor point
            pAnnotationMeasurePerimeter.SetFirstControlPointAsAnchor();

            //clear rise drop
            if (pClearRiseDrop)
            {
                pAnnotationMeasurePerimeter.RiseDrop = 0;
            }
            
            pAnnotationMeasurePerimeter.ReformatMeasure(false, false);
            pAnnotationMeasurePerimeter.Edit();
            pAnnotationMeasurePerimeter.Rebuild();
        }
        
        private void UpdateSplitAllPolyPoints(AnnotationMeasurePerimeter pAnnotationMeasurePerimeter, int pIndex, bool pClearRiseDrop)
        {
            //update points
            pAnnotationMeasurePerimeter.Points.Add(pAnnotationMeasurePerimeter.Points[pIndex]);
            pAnnotationMeasurePerimeter.Points.Add(pAnnotationMeasurePerimeter.Points[pIndex + 1]);
            
            //remove existing points
            pAnnotationMeasurePerimeter.Points.RemoveRange(0, pAnnotationMeasurePerimeter.Points.Count - 2);
            
            DoUpdatePolyPoints(pAnnotationMeasurePerimeter, pClearRiseDrop);
        }
        #endregion
    }
}
