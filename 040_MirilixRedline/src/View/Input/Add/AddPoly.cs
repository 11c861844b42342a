/*
 * Interaction mode for drawing a line, polygon or cloud on the active page and turning the
 * finished outline into a page annotation. The constructor stores the shape kind, resets the base
 * drawing state and subscribes to the base polygon-selected event. When that event fires,
 * AddPoly_OnSelectPolygon creates the annotation on the active page, carries over matching
 * temporary-annotation data, snaps the points and then either selects the result or calls
 * RedlineOnce. BuildTempAnnotation keeps a temporary annotation of the matching kind on the
 * measure layer, and CreatePen takes its color for the preview stroke. The overridden properties
 * allow open outlines only for lines, and turn on self-intersection and both kinds of snapping.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Redline.View.Input.Select;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using DradeZa.Annotations;
using DradeZa.Util;
using DradeZa;
using DradeZa.Redline;
using DradeZa.Redline.Util;
using DradeZa.Util.Communication;
using DradeZa.Rendering;
using DradeZa.Design;
using DradeZa.Page;
using DradeZa.Util.Html;
using DradeZa.Annotations.Data;

namespace Mirilix.Redline.View.Input.Add
{
    public class AddPoly : SelectPolyOrRectangle, IAddAnnotation
    {
        /// <summary>
        /// Shape kind fixed at construction; it picks the message, cursor, annotation type and
        /// whether an outline may stay open.
        /// </summary>
        private PolyTypeEnum mePolyType;
        
        // cursors
        private static Cursor oPolygonCursor = DefaultInteraction.LoadCursor("Polygon.cur");
        private static Cursor oCloudCursor = DefaultInteraction.LoadCursor("Cloud.cur");

        /// <summary>
        /// Constructor.
        /// </summary>

        public AddPoly(Redline pRedline, PolyTypeEnum pPolyType) : base(pRedline)
        {
            mePolyType = pPolyType;
            // Starts from an empty base drawing state before the handler is attached.
            Reset();
            OnSelectPolygon += new SelectPolyOrRectangle.SelectPolygonHandler(AddPoly_OnSelectPolygon);
        }

        /// <summary>
        /// AllowAnnotationSelection.
        /// </summary>
        public override bool AllowAnnotationSelection
        {
            // Returning false keeps existing annotations from being picked while this mode is
            // active.
            get { return false; }
        }

        /// <summary>
        /// AllowSelfIntersection.
        /// </summary>
        protected override bool AllowSelfIntersection
        {
            get { return true; }
        }

        /// <summary>
        /// AllowUnclosed.
        /// </summary>

        protected override bool AllowUnclosed
        {
            // Only Line may be left open; Polygon and Cloud outlines must be closed.
            get { return (mePolyType == PolyTypeEnum.Line); }
        }

        /// <summary>
        /// SupportSnapToContent.
        /// </summary>

        protected override bool SupportSnapToContent
        {
            get { return true; }
        }

        /// <summary>
        /// SupportSnapToGrid.
        /// </summary>

        protected override bool SupportSnapToGrid
        {
            get { return true; }
        }

        /// <summary>
        /// Message.
        /// </summary>

        public override string Message
        {
            get
            {
                switch (mePolyType)
                {
                    case PolyTypeEnum.Line:
                        return Properties.Resources.AddLinePageMessage;
                    case PolyTypeEnum.Polygon:
                        return Properties.Resources.AddPolygonPageMessage;
                    default:
                        // The default branch covers Cloud and any other value.
                        return Properties.Resources.AddCloudPageMessage;
                }
            }
        }

        /// <summary>
        /// Cursor.
        /// </summary>

        public override Cursor Cursor
        {
            get
            {
                switch (mePolyType)
                {
                    case PolyTypeEnum.Polygon:
                        return oPolygonCursor;
                    case PolyTypeEnum.Cloud:
                        return oCloudCursor;
                    default:
                        // The default branch covers Line.
                        return DefaultInteraction.LineCursor;
                }
            }
        }

        /// <summary>
        /// AddPoly_OnSelectPolygon.
        /// </summary>

        private void AddPoly_OnSelectPolygon(List<PolyPointItem> pPolyPoints)
        {
            DocumentView oDocView = ActiveDocumentView;
            PDFDocumentTab oTab = oDocView.DocumentTab as PDFDocumentTab;

            // For a tab that is not a PDF tab, nothing is created, and Reset and Refresh are not
            // called either.
            if (oTab == null)
            {
                return;
            }

            AnnotationPolyBase oPolyAnnot = null;

            switch (mePolyType)
            {
                case PolyTypeEnum.Line:
                    oPolyAnnot = m_oRedline.ActivePage.AddAnnotation(AnnotationTypeEnu.eLine) as AnnotationPolyline;
                    // The temporary annotation's data is copied only when its type fits the new
                    // annotation.
                    if (m_oRedline.TempAnnotation is AnnotationPolyline)
                    {
                        oPolyAnnot.SetData(m_oRedline.TempAnnotation.GetData(false), false);
                    }
                    break;

                case PolyTypeEnum.Polygon:
                    oPolyAnnot = m_oRedline.ActivePage.AddAnnotation(AnnotationTypeEnu.ePolygon) as AnnotationPolygon;
                    if (m_oRedline.TempAnnotation is AnnotationPolygon)
                    {
                        oPolyAnnot.SetData(m_oRedline.TempAnnotation.GetData(false), false);
                    }
                    break;

                case PolyTypeEnum.Cloud:
                    oPolyAnnot = m_oRedline.ActivePage.AddAnnotation(AnnotationTypeEnu.eCloud) as AnnotationPolygon;
                    // The check is on AnnotationPolygon, so a temporary normal polygon also passes
                    // it when a cloud is placed.
                    if (m_oRedline.TempAnnotation is AnnotationPolygon)
                    {
                        oPolyAnnot.SetData(m_oRedline.TempAnnotation.GetData(false), false);
                    }
                    break;
            }

            // The snap handler is built lazily on the first point, so an empty list never creates
            // one; it queries the redline snap settings for this document view in PDF coordinates.
            GraphicUtil.PointFHandler oSnapPoint = null;

            foreach (PolyPointItem oPoint in pPolyPoints)
            {
                if (oSnapPoint == null)
                {
                    PointF x(PointF pPoint)
                    {
                        return m_oRedline.GetSnapSettings().GetSnapPointPDF(oDocView, pPoint);
                    }
                    oSnapPoint = new GraphicUtil.PointFHandler(x);
                }

                // Each point item gets the snap handler, so snapping is applied before the list is
                // assigned to the annotation.
                oPoint.ProcessPoints(oSnapPoint);
            }

            // The points are assigned before Rebuild so that the rebuild works on the snapped
            // outline.
            oPolyAnnot.Points = pPolyPoints;
            oPolyAnnot.Rebuild();

            // The current ink settings are applied after the geometry is built.
            if (m_oRedline.UseCurrentInkAnnotationSettings())
            {
                m_oRedline.GetCurrentInkSettings().SetDefaultAnnotation(oPolyAnnot);
            }

            // In normal mode the new annotation becomes active and the default interaction mode is
            // restored; in force-fill mode RedlineOnce is called instead.
            if (!m_oRedline.IsForceFillPage())
            {
                oTab.GetRedlineView().ActiveAnnotation = oPolyAnnot;
                m_oRedline.CurrentInteractionMode = m_oRedline.GetApplicationSettings().DefaultInterractionMode;
            }
            else
            {
                m_oRedline.RedlineOnce();
            }

            // Clears the captured outline for the next shape, then repaints the view.
            Reset();
            oDocView.Refresh();
        }

        /// <summary>
        /// Creates the pen.
        /// </summary>
        /// <returns>The pen.</returns>

        protected override Pen CreatePen()
        {
            // Red is the fallback when there is no poly temporary annotation.
            Color oColor = Color.Red;
            AnnotationPolyBase oPolyAnnot = m_oRedline.TempAnnotation as AnnotationPolyBase;
            if (oPolyAnnot != null)
            {
                oColor = oPolyAnnot.Color;
            }

            // One-pixel pen; the base releases it through DisposePen.
            return new Pen(oColor, 1.0f);
        }

        /// <summary>
        /// Disposes the pen.
        /// </summary>
        /// <param name="pPen"></param>

        protected override void DisposePen(Pen pPen)
        {
            pPen.Dispose();
        }

        #region IAddAnnotation Members

        /// <summary>
        /// A new temporary annotation is created on the measure layer only when the current one
        /// does not match the mode. Polygon needs PolygonType Normal, Cloud needs PolygonType
        /// Cloud, and Line accepts any AnnotationPolyline. For example, if the temporary annotation
        /// is a cloud and the mode is Polygon, a new polygon is created.
        /// </summary>
        public void BuildTempAnnotation()
        {
            AnnotationPolyBase oPolyAnnot = m_oRedline.TempAnnotation as AnnotationPolyBase;
            bool bShouldBuild = false;

            switch (mePolyType)
            {
                case PolyTypeEnum.Polygon:
                    if (m_oRedline.TempAnnotation == null ||
                        !(m_oRedline.TempAnnotation is AnnotationPolygon) ||
                        ((AnnotationPolygon)m_oRedline.TempAnnotation).PolygonType != AnnotationPolygon.PolygonTypeEnum.Normal)
                    {
                        oPolyAnnot = m_oRedline.GetMeasureLayer().AddAnnotation(AnnotationTypeEnu.ePolygon) as AnnotationPolygon;
                        bShouldBuild = true;
                    }
                    break;

                case PolyTypeEnum.Cloud:
                    if (m_oRedline.TempAnnotation == null ||
                        !(m_oRedline.TempAnnotation is AnnotationPolygon) ||
                        ((AnnotationPolygon)m_oRedline.TempAnnotation).PolygonType != AnnotationPolygon.PolygonTypeEnum.Cloud)
                    {
                        oPolyAnnot = m_oRedline.GetMeasureLayer().AddAnnotation(AnnotationTypeEnu.eCloud) as AnnotationPolygon;
                        bShouldBuild = true;
                    }
                    break;

                case PolyTypeEnum.Line:
                    if (!(m_oRedline.TempAnnotation is AnnotationPolyline))
                    {
                        oPolyAnnot = m_oRedline.GetMeasureLayer().AddAnnotation(AnnotationTypeEnu.eLine) as AnnotationPolyline;
                        // A newly created temporary line gets a red interior color.
                        oPolyAnnot.InteriorColor = Color.Red;
                        bShouldBuild = true;
                    }
                    break;
            }

            // Application settings are applied on every call, to either the reused or the new
            // annotation.
            m_oRedline.ApplyApplicationSettingsToTempAnnotation(oPolyAnnot);

            if (oPolyAnnot != null)
            {
                // Subject and Rebuild run only when a new temporary annotation was created; a
                // reused one keeps its current state apart from the settings above.
                if (bShouldBuild)
                {
                    oPolyAnnot.SetSubject();
                    m_oRedline.TempAnnotation.Rebuild();
                }
            }
        }
        #endregion
    }}
