/*
 * Drives the drawing of a polyline, polygon, cloud or Cloud9 markup, with the shape kind fixed at
 * construction in m_ePolyType. When a shape is finished, SelectPolygon receives its vertices. It
 * adds a real annotation of the matching kind to the active page, using the temporary annotation
 * as the template, snaps every vertex and rebuilds the annotation. It then either returns to the
 * default interaction or keeps this one active. BuildTempAnnotation keeps a temporary annotation
 * of the right kind on the scratch page, and that annotation's colour sets the preview pen
 * returned by CreatePen.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Windows;
using Mirilix.Windows.View.Input;
using Mirilix.Framework.View.Input.Select;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Security;
using static DradeZa.Util.GraphicUtil;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization; 
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
using Mirilix.Revu.ViewModel.Core.Measurements;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.Tabs.Measurement;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.Helpers;

namespace Mirilix.Windows.View.Input.Add
{
    using Redline = Mirilix.Framework.Redline;
    public class AddPoly : SelectPolyOrRectangle, IAddAnnotation
    {
        /// <summary>
        /// Raised at the very start of SelectPolygon, before the document context is checked, so it
        /// fires even when no annotation ends up being added.
        /// </summary>
        public event Handler OnBeforeAddAnnotation;
        /// <summary>
        /// Raised last in SelectPolygon with the new annotation, after Reset and the canvas
        /// refresh.
        /// </summary>
        public event HandlerAnnotation OnAddAnnotation;
        /// <summary>
        /// Picks the prompt, the cursor, the annotation type that is created, and whether an
        /// unclosed path is accepted.
        /// </summary>
        private PolyTypeEnum m_ePolyType;

        public AddPoly(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, String pKey, PolyTypeEnum pPolyType)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            // Defaults to true, so a new markup becomes active and, outside sticky mode, input
            // returns to the default interaction.
            SwitchToDefaultInteractionOnSelectPolygon = true;
            m_ePolyType = pPolyType;
            Reset();
        }

        /// <summary>
        /// When false, SelectPolygon neither activates the new annotation nor switches interaction,
        /// even outside sticky mode; it only refreshes the view.
        /// </summary>
        public bool SwitchToDefaultInteractionOnSelectPolygon { get; set; }

        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            // A null flags object denies drawing; otherwise drawing is allowed only where the
            // document permits commenting.
            return pDocSecurityFlags != null && pDocSecurityFlags.CanComment;
        }

        public override bool AllowAnnotationSelection
        {
            get { return false; }
        }

        protected override bool AllowSelfIntersection
        {
            get { return true; }
        }

        /// <summary>
        /// Only polylines may be finished without closing the path; polygons and both cloud kinds
        /// must close.
        /// </summary>
        protected override bool AllowUnclosed
        {
            get { return (m_ePolyType == PolyTypeEnum.Line); }
        }

        protected override bool AllowSnapVerts
        {
            get { return true; }
        }


        public override bool IsMarkupIn3DContent(BBRectangleF pBBox)
        {
            return true;
        }

        public override bool IsMarkup
        {
            get { return true; }
        }

        public override bool SupportSnapToContent => true;
        public override bool SupportSnapToGrid => true;

        public override String Message
        {
            get
            {
                // Cloud, Cloud9 and any kind not listed share the cloud prompt.
                switch (m_ePolyType)
                {
                    case PolyTypeEnum.Line:
                        return CoreLoc.Translated.StrAddPolylineMsg;
                    case PolyTypeEnum.Polygon:
                        return CoreLoc.Translated.StrAddPolygonMsg;
                    case PolyTypeEnum.Cloud:
                    case PolyTypeEnum.Cloud9:
                    default:
                        return CoreLoc.Translated.StrAddCloudMsg;
                }
            }
        }

        public override Cursor Cursor
        {
            get
            {
                switch (m_ePolyType)
                {
                    case PolyTypeEnum.Line:
                        return CursorManager.CrossHair;
                    case PolyTypeEnum.Polygon:
                        return CursorManager.Polygon;
                    case PolyTypeEnum.Cloud:
                        return CursorManager.Cloud;
                    case PolyTypeEnum.Cloud9:
                        // Cloud9 takes its cursor from AddCloud9 instead of CursorManager; any
                        // kind not listed falls back to the crosshair.
                        return AddCloud9.CURSOR_CLOUD9;
                    default:
                        return CursorManager.CrossHair;
                }
            }
        }

        protected override void SelectPolygon(List<PolyPointItem> pPDFPoints)
        {
            // Copying the event to a local means a handler removed between the null check and the
            // call cannot cause a null invocation.
            var del = OnBeforeAddAnnotation;
            del?.Invoke();

            DocumentCanvas canvas = ActiveDocumentCanvas;
            DocumentContext context = canvas.DocumentContext;
            // With no document context there is no page to add to, so nothing is created, although
            // OnBeforeAddAnnotation has already fired.
            if (context == null) return;

            AnnotationPolyBase anno = null;
            switch (m_ePolyType)
            {
                // The default label shares the Line branch, so any kind not listed is created as a
                // polyline. The template is passed through an as-cast, so a temporary annotation
                // of a different type reaches Add as null.
                default:
                case PolyTypeEnum.Line:
                    anno = (context.ActivePage.Annotations.Add(AnnotationTypeEnu.Polyline, TempAnnotation as AnnotationPolyline)) as AnnotationPolyline;
                    break;
                case PolyTypeEnum.Polygon:
                    anno = (context.ActivePage.Annotations.Add(AnnotationTypeEnu.Polygon, TempAnnotation as AnnotationPolygon)) as AnnotationPolygon;
                    break;
                case PolyTypeEnum.Cloud:
                    anno = (context.ActivePage.Annotations.Add(AnnotationTypeEnu.Cloud, TempAnnotation as AnnotationPolygon)) as AnnotationPolygon;
                    break;
                case PolyTypeEnum.Cloud9:
                    anno = (context.ActivePage.Annotations.Add(AnnotationTypeEnu.Cloud9Cloud, TempAnnotation as AnnotationPolygon)) as AnnotationPolygon;
                    break;
            }

            // Each vertex is mapped through GetSnapPointPDF by the delegate given to
            // ProcessPoints, so the stored geometry is in snapped PDF coordinates.
            foreach (PolyPointItem item in pPDFPoints)
            {
                item.ProcessPoints(delegate(BBPointF pPoint)
                    {
                        return UnitsManager.GetSnapPointPDF(canvas, pPoint, true, true, false); 
                    });
            }
            // The points are assigned before Rebuild so the annotation's appearance reflects the
            // new geometry.
            anno.Points = pPDFPoints;
            anno.Rebuild();

            // With dynamic defaults on, the new annotation is handed to the defaults manager as
            // the default annotation.
            if (Revu.Application.DynamicDefault)
                Revu.Application.DefaultsManager.SetDefaultAnnotation(anno);
            if (!InputManager.StickyInterractionMode && SwitchToDefaultInteractionOnSelectPolygon)
            {
                context.ActiveAnnotation = anno;
                InputManager.SetDefaultInteraction(false);
            }
            else
            {
                if (SwitchToDefaultInteractionOnSelectPolygon)
                    context.ActiveAnnotation = anno;
                Redline.Core.DoViewRefresh(context.Document);
            }

            // Reset runs before the canvas repaint and before OnAddAnnotation, so both see the
            // interaction after it has been cleared for the next shape.
            Reset();
            canvas.Refresh();
            AnalyticsHelpers.TrackLineStyle(Revu.Application.LineSetManager.MatchStyleItem2(anno), anno, "AddMarkupWithLineStyle");
            OnAddAnnotation?.Invoke(anno);
        }

        protected override IPDFPen CreatePen(APDFGraphics pPDFGraphics)
        {
            // Red is used when the temporary annotation is missing or is not a poly annotation.
            BBColor color = BBColor.Red;
            AnnotationPolyBase poly = TempAnnotation as AnnotationPolyBase;
            if (poly != null)
                color = poly.Color;

            return pPDFGraphics.CreatePen(color, 1.0f);
        }

        protected override void DisposePen(IPDFPen pPen)
        {
            // Disposes the pen created by CreatePen; the two are used as a pair.
            pPen.Dispose();
        }

        public void BuildTempAnnotation()
        {
            CheckCleanTempAnnotation<AnnotationPolyBase>();

            // The current temporary annotation is kept unless a case below finds it to be the
            // wrong kind.
            var tempPoly = TempAnnotation as AnnotationPolyBase;
            bool cleaned = false;
            switch (m_ePolyType)
            {
                case PolyTypeEnum.Polygon:
                    // A plain polygon is needed. A new one is added when the temporary annotation
                    // is null, is not a polygon, or has a PolygonType other than None. For
                    // example, after drawing clouds its PolygonType is PolygonCloud, so a fresh
                    // polygon replaces it.
                    if (TempAnnotation == null || (!(TempAnnotation is AnnotationPolygon) || (TempAnnotation as AnnotationPolygon).PolygonType != AnnotationPolygon.PolygonTypeEnum.None))
                    {
                        tempPoly = TempPage.Annotations.Add(AnnotationTypeEnu.Polygon, null) as AnnotationPolygon;
                        cleaned = true;
                    }
                    break;
                case PolyTypeEnum.Cloud:
                    if (TempAnnotation == null || (!(TempAnnotation is AnnotationPolygon) || (TempAnnotation as AnnotationPolygon).PolygonType != AnnotationPolygon.PolygonTypeEnum.PolygonCloud))
                    {
                        tempPoly = TempPage.Annotations.Add(AnnotationTypeEnu.Cloud, null) as AnnotationPolygon;
                        cleaned = true;
                    }
                    break;
                case PolyTypeEnum.Cloud9:
                    if (TempAnnotation == null || (!(TempAnnotation is AnnotationPolygon) || (TempAnnotation as AnnotationPolygon).PolygonType != AnnotationPolygon.PolygonTypeEnum.PolygonCloud9))
                    {
                        tempPoly = TempPage.Annotations.Add(AnnotationTypeEnu.Cloud9Cloud, null) as AnnotationPolygon;
                        cleaned = true;
                    }
                    break;
                case PolyTypeEnum.Line:
                    // Polylines are checked only by type; because is returns false for null, a
                    // missing temporary annotation is also replaced.
                    if (!(TempAnnotation is AnnotationPolyline))
                    {
                        tempPoly = TempPage.Annotations.Add(AnnotationTypeEnu.Polyline, null) as AnnotationPolyline;
                        // A newly created polyline gets a red interior colour.
                        tempPoly.InteriorColor = BBColor.Red;
                        cleaned = true;
                    }
                    break;
            }

            TempAnnotation = tempPoly;
            // SetSubject and Rebuild run only on a newly created annotation, so a reused one keeps
            // its current settings.
            if (tempPoly != null && cleaned)
            {
                tempPoly.SetSubject();
                TempAnnotation.Rebuild();
            }
        }

        public bool ShowTempAnnotationInProperties => true;
    }
}
