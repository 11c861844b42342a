#region Using Directives

using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using DradeZa.Annotations;
using DradeZa.Measurement.Vector;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.UI.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

#endregion

namespace Mirilix.Windows.View.Input.Add
{
    using Redline = Mirilix.Framework.Redline;
    using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

    /// <summary>
    /// The interaction mode for adding leaders to <see cref="AnnotationFreeText"/> annotations.
    /// </summary>
    public class AddLeader : AInteraction
    {
        #region private fields

        /// <summary>
        /// The free text annotation that just received a leader.
        /// </summary>
        private AnnotationFreeText m_oAnnotationFreeText;

        /// <summary>
        /// The PDF point of the mouse during moving, in document coordinates.
        /// </summary>
        private BBPointF m_oMousePointPDF;

        /// <summary>
        /// The proposed joint given the mouse point.
        /// </summary>
        private CalloutJoint _tempJoint;

        /// <summary>
        /// Given the annotation, cached leg lengths.
        /// </summary>
        private Dictionary<AnchorSide, float> _tempLegLengths;

        #endregion

        #region constructors

        /// <summary>
        /// Create a new <see cref="AddLeader"/> interaction mode.
        /// </summary>
        public AddLeader (InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey) : base (pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets if the current mode allows annotation selection.
        /// </summary>
        public override bool AllowAnnotationSelection
        {
            get { return false; }
        }

        /// <summary>
        /// Gets if the current mode supports snap to space features.
        /// </summary>
        public override bool SupportSnapToContent
        {
            get { return true; }
        }

        /// <summary>
        /// Gets if the current mode supports snap to grid features.
        /// </summary>
        public override bool SupportSnapToGrid
        {
            get { return true; }
        }

        #endregion

        #region methods

        /// <summary>
        /// Validates the security requirements to enable this input mode.
        /// </summary>
        /// <param name="pDocSecurityFlags"></param>
        /// <returns></returns>
        public override bool ValidateSecurity (DocSecurityFlags pDocSecurityFlags)
        {
            return pDocSecurityFlags.CanComment;
        }

        /// <summary>
        /// Gets the cursor to use while in this input mode.
        /// </summary>
        public override Cursor Cursor
        {
            get { return CursorManager.CrossHair; }
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public override void Init ()
        {
            // The annotation is read from the active annotation when the mode starts, so this mode
            // only works on a free text note that is already active.
            base.Init ();
            DocumentContext oDocumentContext = Redline.Core.ActiveDocumentContext;
            if (oDocumentContext != null)
            {
                m_oAnnotationFreeText = oDocumentContext.ActiveAnnotation as AnnotationFreeText;
            }

            if (m_oAnnotationFreeText != null)
            {
                InitializeKneePoint ();
            }

            if (oDocumentContext != null)
            {
                // Seeding the mouse point from the mouse-down position lets the preview show
                // before the first move.
                m_oMousePointPDF = oDocumentContext.DocumentCanvas.ScreenToPDF (this.InputManager.MouseDownPoint);
            }

            this.InputManager.SetDocumentViewCursor (Cursor);
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public override void Reset ()
        {
            base.Reset ();
            m_oAnnotationFreeText = null;
            m_oMousePointPDF = BBPointF.Empty;
            _tempJoint = null;
        }

        /// <summary>
        /// Initializes the varible controlling the location of knee point.
        /// </summary>
        private void InitializeKneePoint ()
        {
            _tempLegLengths = new Dictionary<AnchorSide, float>();
            // The shortest existing leg, from knee to end, becomes the default length for sides
            // that have no joint yet. With no joints at all it is -1, a marker passed on to
            // CalculateKneeAndEnd.
            float defaultLength = (m_oAnnotationFreeText.CalloutLegs?.Joints?.Count > 0) ? m_oAnnotationFreeText.CalloutLegs.Joints.Select (x => GraphicUtil.LineLength (x.KneePoint, x.EndPoint)).Min () : -1f;
            // Every AnchorSide gets an entry, so the lookup in MovePoint never misses, whichever
            // side the pointer picks.
            foreach (var side in Enum.GetValues (typeof (AnchorSide)).Cast<AnchorSide> ())
            {
                var joint = m_oAnnotationFreeText.CalloutLegs?.FindJoint (side);
                _tempLegLengths[side] = joint != null ? GraphicUtil.LineLength (joint.KneePoint, joint.EndPoint) : defaultLength;
            }

            // Only true callouts are forced to an open arrow; other free text types keep their own
            // line end.
            if (m_oAnnotationFreeText.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCallout)
            {
                m_oAnnotationFreeText.LineEnd = LineEndEnum.OpenArrow;
            }
        }

        /// <inheritdoc/>
        public override void OnMouseLeave (Control pControl)
        {
            base.OnMouseLeave (pControl);
            // Leaving the canvas clears the preview so no stale leader stays painted.
            ResetMovePoint (pControl as DocumentCanvas);
        }

        /// <inheritdoc/>
        public override void MouseMove (DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
        {
            MovePoint (pDocumentCanvas, e.Location.ToBB ());
        }

        /// <inheritdoc/>
        public override void OnDocumentContextPageSwitch (DocumentContext pDocumentContext)
        {
            if (m_oAnnotationFreeText?.Document != pDocumentContext.Document)
            {
                ((IRefreshView)Redline.Core).DoViewRefresh (m_oAnnotationFreeText?.Document, GraphicsUtil.RefreshFlags.AllViews);
                this.InputManager.SetDefaultInteraction ();
            }
        }

        /// <inheritdoc/>
        public override void OnDocumentContextSwitch (DocumentContext pDocumentContext)
        {
            // Changing documents kills the annotation being edited.
            if (m_oAnnotationFreeText?.Document != pDocumentContext.Document)
            {
                ((IRefreshView)Redline.Core).DoViewRefresh (m_oAnnotationFreeText?.Document, GraphicsUtil.RefreshFlags.AllViews);
                this.InputManager.SetDefaultInteraction ();
            }
        }

        /// <summary>
        /// Resets the movepoint specified. Valid only this annotation is the master on the given canvas.
        /// </summary>
        /// <param name="pDocumentCanvas"></param>
        private void ResetMovePoint (DocumentCanvas pDocumentCanvas)
        {
            // If not on the same document, return.
            if (ActiveDocumentCanvas != pDocumentCanvas) { return; }

            // The repaint margin grows with the border width, but never below 1, so thin borders
            // still get the base 32 pixel margin.
            float unit = 1f;
            if (m_oAnnotationFreeText != null && m_oAnnotationFreeText.BorderWidth >= 1f)
            {
                unit = m_oAnnotationFreeText.BorderWidth;
            }

            // The old preview area is captured before the state is cleared; afterwards the joint
            // is gone and the area could not be computed.
            Region oRegion = null;
            if (!m_oMousePointPDF.IsEmpty && _tempJoint != null && m_oAnnotationFreeText != null)
            {
                var knee = m_oAnnotationFreeText.ApplyRotation (_tempJoint.KneePoint);
                var end = m_oAnnotationFreeText.ApplyRotation (_tempJoint.EndPoint);
                BBRectangleF rc = pDocumentCanvas.PDFToScreen (GetBoundingBox (m_oMousePointPDF, knee, end));
                // The inflation covers the pen width and the arrow head, which extend past the
                // bounding box of the three points. A 2pt border gives 64 screen pixels on every
                // side.
                rc.Inflate (32f * unit, 32f * unit);
                oRegion = new Region (rc.ToGDI ());
            }

            m_oMousePointPDF = BBPointF.Empty;
            _tempJoint = null;

            if (oRegion != null)
            {
                pDocumentCanvas.Invalidate (oRegion);
                oRegion.Dispose ();
            }
        }

        /// <summary>
        /// Moves the point to the location. Use only this annotation is the master on the given canvas.
        /// </summary>
        /// <param name="pDocumentCanvas"></param>
        /// <param name="pLocation"></param>
        private void MovePoint (DocumentCanvas pDocumentCanvas, BBPoint pLocation)
        {
            // If not on the same document, or annotation, then return
            if (ActiveDocumentCanvas != pDocumentCanvas || m_oAnnotationFreeText == null) { return; }
            
            float unit = 1f;
            if (m_oAnnotationFreeText.BorderWidth >= 1f)
            {
                unit = m_oAnnotationFreeText.BorderWidth;
            }

            // Clear out anything that we need to remove
            Region oRegion = null;
            // The old preview area is captured before the joint is replaced, so the union below
            // erases the previous leader as well as drawing the new one.
            if (!m_oMousePointPDF.IsEmpty && _tempJoint != null)
            {
                var knee = m_oAnnotationFreeText.ApplyRotation (_tempJoint.KneePoint);
                var end = m_oAnnotationFreeText.ApplyRotation (_tempJoint.EndPoint);
                BBRectangleF rc = pDocumentCanvas.PDFToScreen (GetBoundingBox (m_oMousePointPDF, knee, end));
                rc.Inflate (32f * unit, 32f * unit);
                oRegion = new Region (rc.ToGDI ());
            }

            // Compute a new point.
            DocumentCanvas documentCanvas = ActiveDocumentCanvas;
            BBPointF pagePt = documentCanvas.ScreenToPDF (pLocation);
            // The snapped point is mapped back through the annotation matrix so the side test
            // works in the annotation's own, unrotated space.
            pagePt = UnitsManager.GetSnapPointPDF (documentCanvas, pagePt, true, true, true);
            pagePt = m_oAnnotationFreeText.BackThroughTheAAMatrix (pagePt);

            // find the anchor side given the point
            var anchor = CalloutLegs.CalculateAnchorSide (m_oAnnotationFreeText.RectangleF, pagePt);

            // find the proposed joint position. Since we don't have one, let's make one.
            _tempJoint = m_oAnnotationFreeText.CalloutLegs?.FindJoint (anchor);
            // With no joint on that side, a temporary one is built from the cached leg length.
            // Nothing is added to the annotation until the click.
            if (_tempJoint == null)
            {
                CalloutLegs.CalculateKneeAndEnd (m_oAnnotationFreeText.RectangleF, _tempLegLengths[anchor], anchor, out var knee, out var end);
                _tempJoint = new CalloutJoint (anchor, end, knee);
            }

            // Knee rotation
            var kneeRotated = m_oAnnotationFreeText.ApplyRotation (_tempJoint.KneePoint);
            var endRotated = m_oAnnotationFreeText.ApplyRotation (_tempJoint.EndPoint);

            // Setup the leader line points
            if (SHIFTDown)
            {
                // With Shift held, the pointer is constrained by angle from the knee point before
                // it is snapped again.
                pagePt = GetShiftPoint (pagePt, _tempJoint.KneePoint, out PDFVectorDataSnapAngle angle);
                m_oMousePointPDF = UnitsManager.GetSnapPointPDF (documentCanvas, pagePt, angle, SupportSnapToContent, SupportSnapToMarkup, true);
            }
            else
            {
                // Without Shift, the preview point is snapped again from the raw screen position;
                // the rotated point above was only used to choose the side.
                m_oMousePointPDF = UnitsManager.GetSnapPointPDF (documentCanvas, documentCanvas.ScreenToPDF (pLocation), true, true, false);
            }

            // invalidate the proposed leader
            var rc2 = pDocumentCanvas.PDFToScreen (GetBoundingBox (m_oMousePointPDF, kneeRotated, endRotated));
            rc2.Inflate (32f * unit, 32f * unit);
            if (oRegion != null)
            {
                // The old and new areas are joined into one invalidation so moving causes a single
                // repaint.
                oRegion.Union (rc2.ToGDI ());
            }
            else
            {
                oRegion = new Region (rc2.ToGDI ());
            }

            pDocumentCanvas.Invalidate (oRegion);
            oRegion.Dispose ();
        }

        /// <inheritdoc/>
        public override void MouseDownLeft (MouseEventArgs e, Annotation pAnnotation)
        {
            DocumentCanvas documentCanvas = ActiveDocumentCanvas;
            // A click on another document's canvas adds nothing, but the mode still exits below.
            if (m_oAnnotationFreeText != null && documentCanvas != null)
            {
                if (m_oAnnotationFreeText.Document == documentCanvas.DocumentContext?.Document)
                {
                    m_oMousePointPDF = UnitsManager.GetSnapPointPDF (documentCanvas, documentCanvas.ScreenToPDF (e.Location.ToBB ()), true, true, false);
                    if (m_oAnnotationFreeText != null)
                    {
                        try
                        {
                            // Begin and End are paired in try/finally so the undo batch is closed
                            // even if AddLeader throws.
                            BatchAnnotationManager.Begin (m_oAnnotationFreeText.Document, CoreLoc.Translated.StrAddLeader, documentCanvas.DocumentContext.GetPagePosition ());
                            // AddLeader receives the point in the annotation's unrotated space, as
                            // in MovePoint.
                            var free = m_oAnnotationFreeText.BackThroughTheAAMatrix (m_oMousePointPDF);
                            m_oAnnotationFreeText.AddLeader (free);
                        }
                        finally
                        {
                            BatchAnnotationManager.End (m_oAnnotationFreeText.Document);
                        }
                    }
                }
            }

            ((IRefreshView)Redline.Core).DoViewRefresh (m_oAnnotationFreeText?.Document, GraphicsUtil.RefreshFlags.AllViews);
            // One click adds at most one leader, then the mode hands control back to the default
            // interaction.
            this.InputManager.SetDefaultInteraction ();
        }

        /// <inheritdoc/>
        public override void Paint (DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            UnitsManager.DrawSnapContentWidget (pDocumentCanvas, pGraphics);

            float pageZoom = pDocumentCanvas.DocumentContext.Scale * Redline.BaseScaleX;

            if (!m_oMousePointPDF.IsEmpty && m_oAnnotationFreeText != null && _tempJoint != null)
            {
                float unit = m_oAnnotationFreeText.BorderWidth;
                // A zero border would give a zero-width pen and arrow, so 1 is used instead.
                if (BBMath.IsZero (unit))
                {
                    unit = 1f;
                }

                // Setup the colors etc.
                var pen = pGraphics.CreatePen (m_oAnnotationFreeText.LineColor, pageZoom * unit);
                var lineEnd = m_oAnnotationFreeText.LineEnd;

                // Setup the leader line points
                var end = pDocumentCanvas.PDFToScreen (m_oAnnotationFreeText.ApplyRotation (_tempJoint.EndPoint));
                var knee = pDocumentCanvas.PDFToScreen (m_oAnnotationFreeText.ApplyRotation (_tempJoint.KneePoint));
                var mouse = pDocumentCanvas.PDFToScreen (m_oMousePointPDF);
                pGraphics.DrawLine (pen, knee, end);
                pGraphics.DrawLine (pen, knee, mouse);

                // Draw arrow head
                if (lineEnd != LineEndEnum.None)
                {
                    // An explicit line end scale wins; otherwise the arrow size follows the border
                    // width.
                    float scale = m_oAnnotationFreeText.LineEndScale > 0 ? m_oAnnotationFreeText.LineEndScale : unit;

                    // The head sits at the mouse end, oriented along the knee-to-mouse segment,
                    // sized at three times the scale in screen units.
                    IPDFGraphicsPath arrowHead = pGraphics.CreateGraphicsPathEndPoint (mouse, knee, lineEnd, 3f * pageZoom * scale);

                    // Determine the color of the arrow head
                    switch (lineEnd)
                    {
                        // Only closed shapes are filled with the line end color; the outline is
                        // drawn for every style.
                        case LineEndEnum.Square:
                        case LineEndEnum.Circle:
                        case LineEndEnum.Diamond:
                        case LineEndEnum.ClosedArrow:
                        case LineEndEnum.RClosedArrow:
                        {
                            var arrowFill = pGraphics.CreateBrush (m_oAnnotationFreeText.LineEndColor);
                            pGraphics.FillPath (arrowFill, arrowHead);
                            arrowFill.Dispose ();
                            break;
                        }
                    }

                    pGraphics.DrawPath (pen, arrowHead);
                }

                pen.Dispose ();
            }
        }

        #endregion

        #region static methods

        /// <summary>
        /// Test if the point is over a given leader annotation, false if not.
        /// </summary>
        /// <param name="pDocumentCanvas"></param>
        /// <param name="pAnnFreeText"></param>
        /// <param name="pScreenPoint"></param>
        /// <returns></returns>
        public static bool CanDeleteLeader (DocumentCanvas pDocumentCanvas, AnnotationFreeText pAnnFreeText, BBPointF pScreenPoint)
        {
            int unused;
            return CanDeleteLeader (pDocumentCanvas, pAnnFreeText, pScreenPoint, out unused);
        }

        /// <summary>
        /// Test if the point is over a given leader annotation, false if not.
        /// </summary>
        /// <param name="pDocumentCanvas"></param>
        /// <param name="pAnnFreeText"></param>
        /// <param name="pScreenPoint"></param>
        /// <param name="pIndex"></param>
        /// <returns></returns>
        private static bool CanDeleteLeader (DocumentCanvas pDocumentCanvas, AnnotationFreeText pAnnFreeText, BBPointF pScreenPoint, out int pIndex)
        {
            pIndex = -1;
            
            // Not available cases
            if (pAnnFreeText.Locked || pAnnFreeText.ReadOnly) { return false; }
            if (!pAnnFreeText.Document.DocSecurityFlags.CanComment) { return false; }
            if (!pAnnFreeText.HasCallout) { return false; }
            
            
            DocumentContext documentContext = pDocumentCanvas.DocumentContext;
            if(documentContext == null) { return false; }
            
            // Otherwise determine if the current substate is relative
            float unit = documentContext.Scale * Redline.BaseScaleX;
            var pdfPt = pDocumentCanvas.ScreenToPDF (pScreenPoint);
            
            // With a single leader, any point counts as a hit, so that leader is always the one
            // deleted.
            if (pAnnFreeText.CalloutLegs.Leaders.Count == 0) { return false; }
            if (pAnnFreeText.CalloutLegs.Leaders.Count == 1)
            {
                pIndex = 0;
                return true;
            }

            // Loop through all leaders
            for (int leaderIndex = 0; leaderIndex < pAnnFreeText.CalloutLegs.Leaders.Count; leaderIndex++)
            {
                CalloutLeader leader = pAnnFreeText.CalloutLegs.Leaders [leaderIndex];
                var joint = pAnnFreeText.CalloutLegs.FindJoint (leader.Side);
                var start = pAnnFreeText.ApplyRotation (leader.StartPoint);
                // This assumes each leader's side has a joint; FindJoint returning null here would
                // throw.
                var knee = pAnnFreeText.ApplyRotation (joint.KneePoint);

                // The straight segment from start to knee is tested as a degenerate Bezier, with
                // the tolerance scaled by zoom.
                if (GraphicUtil.TryFindNearestPointOnBezier(start, start, knee, knee, pdfPt, 10, unit, out float _))
                {
                    pIndex = leaderIndex;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Deletes the leader underneath the specified point.
        /// </summary>
        /// <param name="pAnnFreeText"></param>
        /// <param name="pScreenPoint"></param>
        /// <returns></returns>
        public bool DeleteLeader (AnnotationFreeText pAnnFreeText, BBPointF pScreenPoint)
        {
            DocumentCanvas canvas = Redline.Core.ActiveDocumentCanvas;
            // The check is repeated so the index it finds is the one deleted.
            if (!CanDeleteLeader (canvas, pAnnFreeText, pScreenPoint, out int index)) { return false; }
            DocumentContext context = canvas.DocumentContext;
            
            try
            {
                // The deletion runs inside one undo batch, closed in finally even on failure.
                BatchAnnotationManager.Begin (pAnnFreeText.Document, CoreLoc.Translated.StrDeleteLeader, context.GetPagePosition ());
                pAnnFreeText.DeleteLeader (index);
            }
            finally
            {
                BatchAnnotationManager.End (pAnnFreeText.Document);
            }

            ((IRefreshView)Redline.Core).DoViewRefresh (pAnnFreeText.Document, GraphicsUtil.RefreshFlags.AllViews);
            return true;
        }
        #endregion
    }
}
