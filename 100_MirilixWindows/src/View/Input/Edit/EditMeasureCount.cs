/*
 * Drives interactive editing of measure-count markers on a document canvas: dragging their control
 * points, Shift-dragging their captions, and regrouping counts after a move. While control points
 * are dragged, their new PDF positions are kept in a per-control-point dictionary, or in a single
 * fallback point. Both the invalidation helper and the control-point painter read these positions,
 * and both mouse-up paths clear the dictionary. A caption drag starts with a Shift-click on a
 * caption's text region, is previewed by Paint for every count in the active subgroup, and is
 * committed on left mouse up as one caption offset for the subgroup. Left mouse up wraps its work
 * in a batch transaction, then moves counts that landed on another page and can split them by
 * space.
 */
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.Measurement;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Security;
using Mirilix.Core.Localization;
using System.Drawing;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using MeasureCountStyleEnum = DradeZa.Annotations.MeasureCountStyleEnum;
using DradeZa.PDFGraphics;
using Mirilix.Core.Application.Rendering;
using AnnotationRenderServiceRequest = Mirilix.Core.Application.Rendering.RenderServices.AnnotationRenderServiceRequest;

namespace Mirilix.Windows.View.Input.Edit
{
    using Redline = Mirilix.Framework.Redline;
    /// <summary>
    /// The left-button handlers and Paint fall through to the base class unless a caption drag is
    /// in progress; MouseDownLeft first does its count-specific preparation.
    /// </summary>
    public class EditMeasureCount : EditCount
    {
        /// <summary>
        /// PDF-space position of the control point in a single-point drag. InvalidatePoint uses it
        /// whenever the dictionary has no entry for the annotation's first control point.
        /// </summary>
        private BBPointF m_oPDFPoint;
        /// <summary>
        /// Count clicked by the latest left mouse down. During a caption drag it is the count whose
        /// caption is grabbed, and it is set to null when that drag ends.
        /// </summary>
        private AnnotationMeasureCount _CaptionAnnCount;
        /// <summary>
        /// Latest PDF position of each control point during a multi-point drag.
        /// MouseMoveControlPoints fills it, and both mouse-up paths empty it so a later drag starts
        /// without stale positions.
        /// </summary>
        private Dictionary<ControlPoint, BBPointF> m_oCtrlPointPDFDict;
        /// <summary>
        /// True from a Shift-click that grabs a caption until the next left mouse up. It diverts
        /// MouseMoveLeft, MouseUpLeft and Paint to caption handling.
        /// </summary>
        private bool m_bMovingCaption;

        /// <summary>
        /// Rotation used for the dragged caption preview. For example, a segment-text command
        /// rotated 90 gives 270.
        /// </summary>
        private float DragCaptionRotation
        {
            get
            {
                return IsDraggingSegmentText ? 360f - m_oMouseTextCommand.Rotation : _CaptionAnnCount.CaptionRotation;
            }
        }

        public EditMeasureCount(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            m_oCtrlPointPDFDict = new Dictionary<ControlPoint, BBPointF>();
        }

        /// <summary>
        /// For a non-custom count, the marker area at the old point is invalidated, the new PDF
        /// point is recorded, and the new area is invalidated, so both the vacated and the new area
        /// repaint. Custom counts are ignored here.
        /// </summary>
        public override void MouseMoveControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint)
        {
            var oMeasureCount = pControlPoint.Annotation as AnnotationMeasureCount;
            if (oMeasureCount != null && !oMeasureCount.IsCustom)
            {
                InvalidatePoint(oMeasureCount);
                m_oPDFPoint = ActiveDocumentCanvas.ScreenToPDF(pScreenPoint);
                InvalidatePoint(oMeasureCount);
            }
        }

        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            var oDocCanvas = ActiveDocumentCanvas;
            var oDocContext = oDocCanvas.DocumentContext;

            // Without a document context no point can be converted or edited, so the click is
            // dropped.
            if (oDocContext == null)
                return;

            _CaptionAnnCount = pAnnotation as AnnotationMeasureCount;
            // A Shift-click on a count that misses every control point may start a caption drag.
            // Without comment permission, or on a read-only or locked count, the default
            // interaction is restored and the click ends.
            if (SHIFTDown && TryGetControlPoint(pAnnotation, e.Location.ToBB()) == null && _CaptionAnnCount != null)
            {
                if (!_CaptionAnnCount.Document.DocSecurityFlags.CanComment)
                {
                    InputManager.SetDefaultInteraction(false);
                    return;
                }
                if (_CaptionAnnCount.ReadOnly || _CaptionAnnCount.Locked)
                {
                    InputManager.SetDefaultInteraction(false);
                    return;
                }
                var pPosScreen = e.Location.ToBB();
                var pPosPDF = oDocCanvas.ScreenToPDF(pPosScreen);

                // Only a hit inside the caption's text region grabs it; any other Shift-click
                // continues as a normal edit.
                if ((_CaptionAnnCount.TextRegion != null) && (_CaptionAnnCount.TextRegion.HitTest(pPosPDF)))
                {
                    _CaptionAnnCount.UpdateMouseText(pPosPDF);
                    m_oDragRichText = _CaptionAnnCount.DragRichText;
                    // Resolves the text command and segment index under the mouse, filled by
                    // reference for the later rotation and offset handling.
                    MeasurementHelpers.UpdateDragCommand(pPosPDF, _CaptionAnnCount.RichText, _CaptionAnnCount.TextData, _CaptionAnnCount, null, ref m_oMouseTextCommand, ref m_iMouseSegmentIndex);

                    // The caption drag starts only when a drag text exists; otherwise control
                    // falls through to the normal click handling below.
                    if (m_oDragRichText != null)
                    {
                        m_bMovingCaption = true;
                        _CaptionAnnCount.Moving = true;
                        // An effectively unbounded wrap rectangle lets the preferred size follow
                        // the text's natural lines; Paint uses this size to center the preview.
                        BBRectangleF oWordWrapRect = new BBRectangleF(float.MinValue, float.MinValue, float.MaxValue, float.MaxValue);
                        var oRenderer = new DeviceRTRenderer(
                            m_oDragRichText,
                            oWordWrapRect,
                            ARTRenderer.DisplayModeEnu.LeaderLine,
                            ARTRenderer.WordWrapModeEnu.Normal);
                        m_oCaptionSize = oRenderer.GetPreferredSize(ARTRenderer.WordWrapModeEnu.Normal);

                        var captionPos = MeasurementHelpers.GetDragCaptionPosition(m_iMouseSegmentIndex, _CaptionAnnCount, _CaptionAnnCount.CaptionPosition, m_oMouseTextCommand);

                        // Click minus caption position in PDF units, so the caption keeps its
                        // place under the cursor instead of jumping. Example: a click at (120,80)
                        // on a caption at (100,70) gives a grab offset of (20,10).
                        m_oCaptionGrabOffset = new BBPointF(pPosPDF.X - captionPos.X, pPosPDF.Y - captionPos.Y);

                        // Start and end both begin at the click. The return skips the base
                        // handler, so no normal move starts.
                        StartPoint = pPosScreen;
                        EndPoint = pPosScreen;

                        return;
                    }
                }
            }

            // If the clicked count has no measure, each count among the active annotations gets a
            // measure built from the embedded measure found at its center, all in one transaction.
            // Counts with no embedded measure there are still edited and rebuilt.
            if (_CaptionAnnCount != null && _CaptionAnnCount.Measure == null)
            {
                // Count annotations that are missing their embedded measures get one assigned
                BatchAnnotationManager.Begin(oDocContext.Document, Mirilix.Core.Localization.CoreLoc.Translated.StrTransactionAssignMeasureToCount, true, oDocContext.GetPagePosition());
                foreach (var oTempAnnotation in oDocContext.ActiveAnnotations)
                {
                    var oMeasureCount = oTempAnnotation as AnnotationMeasureCount;
                    if (oMeasureCount != null)
                    {
                        oMeasureCount.Edit();
                        var oCountMeasure = oDocCanvas.DocumentContext.ActivePage.FindEmbeddedMeasure(oMeasureCount.Center);
                        if (oCountMeasure != null)
                        {
                            oMeasureCount.Measure = new Measure(oDocContext.Document, oCountMeasure);
                        }
                        oMeasureCount.Rebuild();
                    }
                }
                BatchAnnotationManager.End(oDocCanvas.DocumentContext.Document);
            }
            foreach (var oTempAnnotation in oDocContext.ActiveSubGroup)
            {
                var oTempCount = oTempAnnotation as AnnotationMeasureCount;
                if (oTempCount != null)
                {
                    // Stores each subgroup count's current space before the edit proceeds.
                    oTempCount.PreviousSpace = oTempCount.Space;

                    //fix persisted countgroup with missing children on each grouping change.
                    if (oTempCount.SavedBeforeMajorVersion("2017"))
                    {
                        // For a matching count with a count parent, NumCounts becomes the parent's
                        // child count plus one. Example: a parent with 4 children gives 5.
                        AnnotationMeasureCount oParentCount = oTempCount.GetParent() as AnnotationMeasureCount;
                        if (oParentCount != null)
                        {
                            oTempCount.Edit();
                            oTempCount.NumCounts = oParentCount.GroupChildrenCount + 1;
                            oTempCount.Rebuild();
                        }
                    }
                }
            }

            // With Ctrl held, the selection is copied first, and the outcome is kept in
            // m_bItemCopied.
            if (InputManager.CTRLDown)
            {
                m_bItemCopied = Revu.Application.ClipboardManager.CopyItem(false, true, false, false, false, false);
            }
            base.MouseDownLeft(e, pAnnotation);
        }

        public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            // Evaluated up front, before the caption commit and the page split run.
            Boolean splitBySpace = APreferences.Keg.SplitCountBySpace && (InputManager.CurrentInputAnnotation as AnnotationMeasureCount) != null;
            var oDocContext = Redline.Core.ActiveDocumentContext;
            // One batch transaction spans the caption commit or base handling, the page split and
            // the space split, and it is closed near the end.
            BatchAnnotationManager.Begin(oDocContext.Document, Mirilix.Core.Localization.CoreLoc.Translated.StrTransactionEditCount, false, oDocContext.GetPagePosition());

            if (m_bMovingCaption)
            {
                EndPoint = e.Location.ToBB();
                m_bMovingCaption = false;
                _CaptionAnnCount.Moving = false;

                // Determine caption offset
                var pCaptionOffset = GetCaptionOffset(_CaptionAnnCount, _CaptionAnnCount.CaptionPositionDefault, false);

                // This method drags a count caption to an arbitrary position, namely the position of the mouse, so we need to make 
                // adjustments for the offset of where the grab point was on the caption, otherwise all captions move as though you have grabbed them
                // at the upper right hand corner. 
                if (_CaptionAnnCount.CountStyle == MeasureCountStyleEnum.Custom)
                {
                    // For custom counts the offset is recomputed from the drop point: mouse
                    // position in PDF units, minus the grab offset, minus the default caption
                    // position. Example: mouse (150,90), grab offset (20,10) and default (100,70)
                    // give an offset of (30,10).
                    var ptCaption = ActiveDocumentCanvas.ScreenToPDF(EndPoint);
                    var captionCenterUpperRight = new BBPointF(ptCaption.X - m_oCaptionGrabOffset.X, ptCaption.Y - m_oCaptionGrabOffset.Y);
                    BBPointF captionPos = _CaptionAnnCount.CaptionPositionDefault;
                    pCaptionOffset = new BBPointF(captionCenterUpperRight.X - captionPos.X, captionCenterUpperRight.Y - captionPos.Y);
                }

                // A change of 0.01 units or less on both axes counts as no move, so a plain click
                // on a caption does not edit the subgroup.
                var deltaOffsetX = Math.Abs(pCaptionOffset.X - _CaptionAnnCount.CaptionOffset.X);
                var deltaOffsetY = Math.Abs(pCaptionOffset.Y - _CaptionAnnCount.CaptionOffset.Y);

                // The same offset goes to every count in the active subgroup. The foreach casts
                // each member, so the subgroup must hold only counts.
                foreach (AnnotationMeasureCount oMeasureCount in oDocContext.ActiveSubGroup)
                {
                    if (deltaOffsetX > 0.01f || deltaOffsetY > 0.01f)
                    {
                        oMeasureCount.Edit();
                        oMeasureCount.UpdateTextOffset(pCaptionOffset, IsDraggingSegmentText, m_iMouseSegmentIndex);
                        oMeasureCount.Rebuild();
                    }
                }

                // Ends the caption drag: clears the grabbed count, restores the cursor, pops the
                // interaction and resets units.
                _CaptionAnnCount.EndMove();
                _CaptionAnnCount = null;
                InputManager.SetDocumentViewCursor(DefaultCursor);
                InputManager.PopInteraction();
                UnitsManager.Reset(ActiveDocumentCanvas);

                ((IRefreshView)Redline.Core).DoViewRefresh(oDocContext.Document, GraphicsUtil.RefreshFlags.OnlyRefreshView);
            }
            else
            {
                base.MouseUpLeft(e, pAnnotation);
            }
            _ = InputManager.CurrentInputAnnotation;
            // Runs after either branch, still inside the batch transaction.
            SplitByPage(e);
            // With more than one count in the subgroup, the whole subgroup is split by space;
            // otherwise only the current input annotation is.
            if (splitBySpace)
            {
                if (oDocContext.ActiveSubGroup.Count > 1)
                {
                    SplitCountBySpace(oDocContext.ActiveSubGroup);
                }
                else
                {
                    SplitCountBySpace(new List<Annotation>() { InputManager.CurrentInputAnnotation as AnnotationMarkup });
                }
            }

            BatchAnnotationManager.End(oDocContext.Document);
            // Discards the stored control point positions so the next drag starts empty.
            m_oCtrlPointPDFDict.Clear();

            ((IRefreshView)Redline.Core).DoViewRefresh(oDocContext.Document, GraphicsUtil.RefreshFlags.OnlyRefreshView);
        }

        /// <summary>
        /// During a caption drag only the area from GetMouseMoveLeftInvalidRect is invalidated; the
        /// preview itself is drawn in Paint.
        /// </summary>
        public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            if (m_bMovingCaption)
            {
                var rect = GetMouseMoveLeftInvalidRect(e, BBPointF.Empty);
                ActiveDocumentCanvas.Invalidate(rect.ToGDI());

                return;
            }
            base.MouseMoveLeft(e, pAnnotation);
        }

        /// <summary>
        /// For each count control point, the old area is invalidated, the point's new PDF position
        /// is stored or replaced, and the new area is invalidated. InvalidatePoint reads only the
        /// entry of the count's first control point, so only that entry moves the invalidated area.
        /// </summary>
        public override void MouseMoveControlPoints(Dictionary<ControlPoint, BBPointF> pControlScreenPoints)
        {
            foreach (var oControlPoint in pControlScreenPoints)
            {
                var oMeasureCount = oControlPoint.Key.Annotation as AnnotationMeasureCount;
                if (oMeasureCount != null)
                {
                    InvalidatePoint(oMeasureCount);
                    BBPointF pPoint;
                    if (m_oCtrlPointPDFDict.TryGetValue(oControlPoint.Key, out pPoint))
                    {
                        m_oCtrlPointPDFDict[oControlPoint.Key] = ActiveDocumentCanvas.ScreenToPDF(oControlPoint.Value);
                    }
                    else
                    {
                        m_oCtrlPointPDFDict.Add(oControlPoint.Key, ActiveDocumentCanvas.ScreenToPDF(oControlPoint.Value));
                    }
                    InvalidatePoint(oMeasureCount);
                }
            }
        }

        //before moving the point invalidate were the item was.
        private void InvalidatePoint(AnnotationMeasureCount pAnnotation)
        {
            // Invalidates the screen area covered by the count's marker at its pending point: the
            // stored position of its first control point if there is one, otherwise m_oPDFPoint.
            var oDocCanvas = ActiveDocumentCanvas;
            var oDocContext = oDocCanvas.DocumentContext;
            BBPointF oPoint;
            if (!m_oCtrlPointPDFDict.TryGetValue(pAnnotation.ControlPoints[0], out oPoint))
            {
                oPoint = m_oPDFPoint;
            }
            if (!pAnnotation.IsCustom)
            {
                // A non-custom marker is rebuilt as a point list at the pending point with the
                // count's style, scale and page rotation. Its bounding box is converted to screen
                // and grown by 2 pixels on each side.
                BBRectangleF oBBRect = GraphicUtil.FindBoundingBoxPoints(AnnotationMeasureCount.BuildPoints(pAnnotation.CountStyle, oPoint, pAnnotation.Scale, pAnnotation.Page.Rotate, null));
                BBRectangleF oBB = oDocCanvas.PDFToScreen(oBBRect);
                oBB.Inflate(2, 2);
                oDocCanvas.Invalidate(Rectangle.Round(oBB.ToGDI()));
            }
            else //custom
            {
                //adjusted to a new point passed in
                var oPointDelta = oPoint - pAnnotation.StampRectangle.CenterPoint;

                // A custom count's display-path bounding box is shifted by the delta from its
                // stamp rectangle's center to the pending point. Example: a center at (50,50) and
                // a point at (60,45) move the box by (10,-5).
                var oPDFRect = GraphicUtil.FindBoundingBoxPoints(oDocContext.GetAnnotationDisplayPath(pAnnotation));
                oPDFRect.Location += oPointDelta;
                var oRect = oDocCanvas.PDFToScreen(oPDFRect);

                oRect.Inflate(2, 2);
                oDocCanvas.Invalidate(Rectangle.Round(oRect.ToGDI()));
            }
        }

        /// <summary>
        /// The control point must belong to a count, because the cast result is used without a null
        /// check. The drop sets the count's center to the release point in PDF units.
        /// </summary>
        public override void MouseUpControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint)
        {
            var oMeasureCount = pControlPoint.Annotation as AnnotationMeasureCount;

            oMeasureCount.Edit();
            oMeasureCount.Center = ActiveDocumentCanvas.ScreenToPDF(pScreenPoint);
            oMeasureCount.Rebuild();

            //Measure count: adding to group work, reformatting count
            //this fixes groups from jumping around when dragging items on linked counts
            if (!oMeasureCount.IsGrouped || oMeasureCount.IsGroupedParent) 
            {
                // Only an ungrouped count or a group parent reformats its measure, then each group
                // child does the same, each inside its own Edit and Rebuild pair.
                oMeasureCount.Edit();
                oMeasureCount.ReformatMeasure(false);
                oMeasureCount.Rebuild();
                foreach (Annotation oEditAnn in (oMeasureCount.GetGroupChildren()))
                {
                    oEditAnn.Edit();
                    oEditAnn.ReformatMeasure(false);
                    oEditAnn.Rebuild();
                }
            }
            ((IRefreshView)Redline.Core).DoViewRefresh(oMeasureCount.Document, GraphicsUtil.RefreshFlags.OnlyRefreshView);
            m_oCtrlPointPDFDict.Clear();
        }

        public override void PaintControlPoint(APDFGraphics pGraphics, ControlPoint pControlPoint)
        {
            var oDocCanvas = ActiveDocumentCanvas;
            var oDocContext = oDocCanvas.DocumentContext;
            var oMeasureCount = pControlPoint.Annotation as AnnotationMeasureCount;

            if (oMeasureCount != null)
            {
                if (!oMeasureCount.IsCustom)
                {
                    BBPointF pPoint;
                    // A non-custom marker is drawn only when a PDF position is stored for this
                    // control point. The marker polygon is built there, mapped to screen and
                    // filled with the interior color, and the brush and path are disposed after
                    // use.
                    if (m_oCtrlPointPDFDict.TryGetValue(pControlPoint, out pPoint))
                    {
                        var oPoints = AnnotationMeasureCount.BuildPoints(oMeasureCount.CountStyle, pPoint, oMeasureCount.Scale, oMeasureCount.Page.Rotate, null);
                        for (int i = 0; i < oPoints.Count; i++)
                        {
                            oPoints[i] = oDocCanvas.PDFToScreen(oPoints[i]);
                        }
                        IPDFGraphicsPath oPath = pGraphics.CreateGraphicsPath();
                        oPath.AddLines(oPoints.ToArray());
                        var oBrush = pGraphics.CreateBrush(oMeasureCount.InteriorColor);
                        pGraphics.FillPath(oBrush, oPath);
                        oBrush.Dispose();
                        oPath.Dispose();
                    }
                }
                else //custom
                {
                    // Custom counts are rendered at once through the render service in page space,
                    // at base X scale times zoom and with the view rotation, without drawing the
                    // page.
                    var fPDFToScreenScale = Redline.BaseScaleX * oDocContext.Scale;
                    var iDisplayRotation = oDocContext.Rotation;

                    var startP = StartPoint;
                    var endP = EndPoint;

                    // The offset is start minus end, so translating by its negation shifts the
                    // drawing by the drag delta. Example: start (100,100) and end (130,90)
                    // translate by (30,-10).
                    float offsetX = startP.X - endP.X;
                    float offsetY = startP.Y - endP.Y;

                    pGraphics.TranslateTransform(-offsetX, -offsetY);

                    // Adds the document's screen offset so that page-space drawing lands at the
                    // right place on the canvas.
                    pGraphics.TranslateTransform(oDocContext.ScreenOffset.X, oDocContext.ScreenOffset.Y);

                    var request = new AnnotationRenderServiceRequest
                    {
                        Graphics = pGraphics,
                        DrawInPageSpace = true,
                        Annotation = oMeasureCount,
                        Scale = fPDFToScreenScale,
                        BaseScale = Redline.BaseScaleX,
                        DrawParams = new DrawParams { DrawPage = false, DocRotation = iDisplayRotation },
                        RequestType = RenderRequestType.Markups,
                    };
                    Revu.Application.RenderService.ProcessAnnotationRenderRequestImmediately(request);
                }
            }
        }

        public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            // While a caption is dragged, Paint draws only the caption previews and skips base
            // painting.
            if (m_bMovingCaption)
            {
                var passedDocContext = pDocumentCanvas.DocumentContext;
                if (passedDocContext == null)
                {
                    return;
                }

                // The saved transform is restored before each other caption is drawn and again at
                // the end.
                var oOriginalMatrix = pGraphics.Transform;
                pDocumentCanvas.SetupGraphicsForAnnotationRotation(pGraphics, _CaptionAnnCount);

                if (m_oDragRichText != null)
                {
                    // The preview sits at the cursor less the grab offset, computed in PDF units
                    // and mapped back to screen.
                    var pPosPDF = pDocumentCanvas.ScreenToPDF(EndPoint);
                    var pTempCaptionPos = pDocumentCanvas.PDFToScreen(new BBPointF(
                        pPosPDF.X - m_oCaptionGrabOffset.X,
                        pPosPDF.Y - m_oCaptionGrabOffset.Y));

                    var oTransform = BBMatrix.Identity;
                    var fAnnRotation = _CaptionAnnCount.Rotation;
                    // Only the adjusted caption position is kept from this call.
                    UpdateMatrixAndCaptionPos(pDocumentCanvas, fAnnRotation, _CaptionAnnCount.Rect, ref oTransform, ref pTempCaptionPos);

                    float fPDFToScreenScaleX = passedDocContext.Scale * Redline.BaseScaleX;
                    float fPDFToScreenScaleY = passedDocContext.Scale * Redline.BaseScaleY;

                    //fix the matrix to not include body rotation as if the caption is rotated
                    oTransform = BBMatrix.Identity;
                    // Turns the preview about its position by the caption rotation net of the
                    // annotation rotation. This is skipped for segment text and when
                    // DragCaptionRotation equals 9999. Example: annotation rotation 90 with
                    // caption rotation 0 gives 270.
                    if (DragCaptionRotation != 9999f && !IsDraggingSegmentText)
                    {
                        oTransform.RotateAt(360f - fAnnRotation + DragCaptionRotation, pTempCaptionPos);
                    }

                    MeasurementHelpers.UpdateDraggingMatrixWithRotation(pTempCaptionPos, IsDraggingSegmentText, m_oMouseTextCommand, _CaptionAnnCount.Page, oTransform);

                    
                    // Centers the caption on its position by subtracting half its PDF size scaled
                    // to screen. Example: size 40 by 10 at scale 2 shifts by (40,10). The matrix
                    // then scales PDF units to screen and applies the view rotation.
                    oTransform.Translate(pTempCaptionPos.X - m_oCaptionSize.Width / 2 * fPDFToScreenScaleX, pTempCaptionPos.Y - m_oCaptionSize.Height / 2 * fPDFToScreenScaleY);
                    oTransform.Scale(fPDFToScreenScaleX, fPDFToScreenScaleY);
                    oTransform.Rotate(passedDocContext.Rotation);

                    pGraphics.MultiplyTransform(oTransform);

                    var wordWrapRect = new BBRectangleF(0, 0, m_oCaptionSize.Width, m_oCaptionSize.Height);
                    m_oDragRichText.Render(
                        pGraphics,
                        wordWrapRect,
                        ARTRenderer.RenderModeEnu.Normal,
                        ARTRenderer.DisplayModeEnu.LeaderLine);

                    //move captions in other masurements in a group:
                    foreach (AnnotationMeasureCount oTempCaptionAnn in passedDocContext.ActiveSubGroup)
                    {
                        // Each other count's preview goes to its own default caption position plus
                        // the screen distance the grabbed caption has moved from its default.
                        // These previews get no caption rotation and use the grabbed caption's
                        // text and size.
                        if (oTempCaptionAnn != _CaptionAnnCount)
                        {
                            // Restoring the original transform also drops the annotation rotation
                            // setup.
                            pGraphics.Transform = oOriginalMatrix;

                            BBPointF pTempPointPDF = pDocumentCanvas.PDFToScreen(_CaptionAnnCount.CaptionPositionDefault);
                            BBPointF pTempPoint = pTempCaptionPos - pTempPointPDF;

                            pTempPointPDF = pDocumentCanvas.PDFToScreen(oTempCaptionAnn.CaptionPositionDefault);
                            BBPointF pTempCaptionPos2 = pTempPointPDF + pTempPoint;
                            oTransform = BBMatrix.Identity;
                            oTransform.Translate(pTempCaptionPos2.X - m_oCaptionSize.Width / 2 * fPDFToScreenScaleX, pTempCaptionPos2.Y - m_oCaptionSize.Height / 2 * fPDFToScreenScaleY);
                            oTransform.Scale(fPDFToScreenScaleX, fPDFToScreenScaleY);
                            oTransform.Rotate(passedDocContext.Rotation);

                            pGraphics.MultiplyTransform(oTransform);

                            // The rectangle at the translated origin, sized to the scaled caption
                            // and grown by 4 pixels, is invalidated so that area repaints.
                            var invRect = new BBRectangleF(
                                    oTransform.OffsetX, oTransform.OffsetY,
                                    m_oCaptionSize.Width * fPDFToScreenScaleX, m_oCaptionSize.Height * fPDFToScreenScaleY);
                            invRect.Inflate(4, 4);

                            ActiveDocumentCanvas.Invalidate(BBRectangle.Round(invRect).ToGDI());

                            m_oDragRichText.Render(
                                pGraphics,
                                wordWrapRect,
                                ARTRenderer.RenderModeEnu.Normal,
                                ARTRenderer.DisplayModeEnu.LeaderLine);
                        }
                    }
                }

                pGraphics.Transform = oOriginalMatrix;
                return;
            }
            base.Paint(pDocumentCanvas, pGraphics);
        }

        /// <summary>
        /// Moves subgroup counts whose location now falls on a page other than the active one.
        /// Returns true only when such counts were found, cut and pasted.
        /// </summary>
        private bool SplitByPage(MouseEventArgs e)
        {
            var oDocCanvas = ActiveDocumentCanvas;
            var oDocContext = oDocCanvas.DocumentContext;
            var allAnns = oDocContext.ActiveAnnotations;
            var collapsedAnns = oDocContext.ActiveSubGroup;

            var anns = new List<Annotation>();
            BBPointF ptTopLeft;
            Page newPage;
            Page docStartPage = oDocContext.ActivePage;
            // Find ann's that may have moved to new page
            foreach (AnnotationMarkup ann in collapsedAnns)
            {
                var ptBegcenter = ann.Location;
                if (oDocContext.TryFindPage(ptBegcenter, out newPage, out ptTopLeft) && docStartPage != newPage)
                {
                    anns.Add(ann);
                    // After this loop the active annotations hold only the counts that stayed on
                    // the starting page.
                    allAnns.Remove(ann);
                }
            }

            if (anns.Count > 0)
            {
                // Opens a transaction nested inside the caller's batch; both exits below close it.
                BatchAnnotationManager.Begin(oDocContext.Document, Mirilix.Core.Localization.CoreLoc.Translated.StrTransactionCountSplitByPage, true, oDocContext.GetPagePosition());
                // Determine which ann's didn't move then group them together
                var oParentCount = (anns[0] as AnnotationMeasureCount).GetParent() as AnnotationMarkup;
                // If the first moved count has a parent, it is ungrouped. The moved counts and the
                // remaining counts then each form their own group, and the remaining group's total
                // is updated.
                if (oParentCount != null)
                {
                    oParentCount.UngroupAnnotations();
                }

                Annotation.GroupAnnotations(anns);
                Annotation.GroupAnnotations(allAnns);
                UpdateCountTotal(allAnns, oParentCount);

                // The active annotations are replaced by the moved counts so that the cut acts on
                // them.
                oDocContext.ActiveAnnotations.Clear();
                oDocContext.ActiveAnnotations.AddRange(anns);

                var pMousePDF = oDocCanvas.ScreenToPDF(e.Location.ToBB());
                // The paste anchor is the top-left of the bounding box of the moved counts'
                // control points.
                var pOriginPDF = Annotation.FindBoundingBoxControlPoints(anns, null, false).Location;
                // The moved counts are cut and pasted onto the page under the mouse. If the cut
                // fails the batch is ended and the method returns false.
                if (!Revu.Application.ClipboardManager.CutItem(false))
                {
                    BatchAnnotationManager.End(oDocContext.Document);
                    return false;
                }

                // The anchor is held in screen coordinates across the synthetic click at the mouse
                // position and then read back into PDF units, so it uses the page coordinates in
                // effect after the click.
                var pOriginScreen = oDocCanvas.PDFToScreen(pOriginPDF);
                var pMouseScreen = BBPoint.Round(oDocCanvas.PDFToScreen(pMousePDF));
                oDocCanvas.DrawBuffer.PageClick(new MouseEventArgs(MouseButtons.Left, 1, pMouseScreen.X, pMouseScreen.Y, 0));
                pOriginPDF = oDocCanvas.ScreenToPDF(pOriginScreen);

                var pSnappedPointPDF = pOriginPDF;
                m_oActiveAnnotations = null;
                Revu.Application.ClipboardManager.PasteItem(pSnappedPointPDF, false);
                // The pasted counts, now the active annotations, get their total updated against
                // the same parent.
                UpdateCountTotal(oDocContext.ActiveAnnotations, oParentCount);
                BatchAnnotationManager.End(oDocContext.Document);
                Redline.Core.RebuildMarkupList(null);
                return true;
            }
            return false;
        }
    }
}
