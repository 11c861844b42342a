/*
 * Handles mouse interaction and preview painting while free text annotations, including callout
 * and Cloud9 variants, are edited. A left-button drag on a callout body can move only the text
 * box: MouseDownLeft snapshots the legs and per-side leg lengths, MouseMoveLeft builds a temporary
 * rectangle and rerouted legs, Paint draws that preview, and MouseUpLeft commits the move inside a
 * batch. Control point drags resize the box or move leader starts and knees; MouseMoveControlPoint
 * builds the preview and MouseUpControlPoint applies the change. The fields m_rTempRect, _tempLegs
 * and _tempLegLengths carry the preview state between these calls, and SHIFT-clicks on control
 * points add or delete leaders.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using DradeZa.Annotations;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.Measurement.Vector;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;

namespace Mirilix.Windows.View.Input.Edit;

using Redline = Mirilix.Framework.Redline;

/// <summary>
/// Provides behavior for free text and callout annotations.
/// </summary>
public class EditFreeTextBox : EditMarkup
{
    private const float INVALID_BUFFER = 5f;

    //This is used for resizing
    private BBRectangleF? m_rTempRect = null;
    /// <summary>
    /// Set to true by every MouseMoveLeft and to false by Reset. Paint draws the move preview only
    /// while it is true, so a press without any drag draws no preview outline.
    /// </summary>
    private bool m_bAllowPaint;

    //This is for callouts
    CalloutLegs _tempLegs = null;
    /// <summary>
    /// Length from knee to end for every AnchorSide, captured in MouseDownLeft. It lets a leg that
    /// moves to another side keep its length. Sides with no joint get the shortest existing length.
    /// For example, joints on Left (length 20) and Top (length 12) give Right and Bottom a length
    /// of 12. Lookups by side in the move handlers rely on this map having been filled.
    /// </summary>
    Dictionary<AnchorSide, float> _tempLegLengths = null;

    /// <summary>
    /// True when a body drag moves only the text box and the leader start points stay where they
    /// are. MouseDownLeft sets it from the modifier keys, and MultiSelect reads it to decide
    /// whether a single straight callout counts as a multi-selection.
    /// </summary>
    bool m_bMovePartialCallout = true;
    /// <summary>
    /// The free text annotation pressed in MouseDownLeft, or null when the pressed annotation is of
    /// another type. MouseUpLeft clears it before committing, and CreateInvalidRect and
    /// PaintControlPoint read it without a null check.
    /// </summary>
    AnnotationFreeText m_oAnnotationFreeText = null;

    /// <summary>
    /// Initializes a new instance of the <see cref="EditFreeTextBox"/> class.
    /// </summary>
    /// <param name="pInputManager">Input manager.</param>
    /// <param name="pUnitsManager">Units manager.</param>
    /// <param name="pBatchAnnotationManager">Batch annotation manager.</param>
    /// <param name="pKey">Key.</param>
    public EditFreeTextBox(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey)
        : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
    {
        // Starts in the same state that Reset restores; m_bAllowPaint already defaults to false.
        _tempLegs = null;
        m_rTempRect = null;
        m_bMovePartialCallout = true;
    }

    /// <summary>
    /// Determines if the user has enough permissions.
    /// </summary>
    /// <param name="pDocSecurityFlags">Document's security flags.</param>
    /// <returns>True if the user has enough permissions.</returns>
    public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
    {
        // Missing security flags deny editing instead of throwing.
        if (pDocSecurityFlags == null)
        {
            return false;
        }

        // Editing free text only needs the comment permission.
        return pDocSecurityFlags.CanComment;
    }

    /// <summary>
    /// Resets the annotation free text box.
    /// </summary>
    public override void Reset()
    {
        // Drops the preview state before the base reset runs. _tempLegLengths is left as it is and
        // is overwritten on the next press on a callout.
        m_oAnnotationFreeText = null;
        m_rTempRect = null;
        _tempLegs = null;
        m_bAllowPaint = false;
        m_bMovePartialCallout = true;

        base.Reset();
    }

    /// <summary>
    /// Handles the MouseDown event when the left button is pressed.
    /// </summary>
    /// <param name="e">Mouse event arguments.</param>
    /// <param name="pAnnotation">Annotation.</param>
    public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
    {
        // The `as` cast yields null for any other annotation type. The callout snapshot is then
        // skipped, and MouseMoveLeft ignores the drag entirely.
        m_oAnnotationFreeText = pAnnotation as AnnotationFreeText;
        
        if (m_oAnnotationFreeText?.HasCallout is true)
        {
            // The preview edits _tempLegs, which holds what Clone returns, so the move handlers
            // can clear and rebuild it on every move.
            _tempLegs = m_oAnnotationFreeText.CalloutLegs.Clone();
            _tempLegLengths = new Dictionary<AnchorSide, float>();
            // Shortest knee-to-end length among the existing joints, used as the length for sides
            // that have no joint. Min needs at least one joint, so an empty Joints sequence makes
            // it throw.
            float min = _tempLegs.Joints.Select(x => GraphicUtil.LineLength(x.KneePoint, x.EndPoint)).Min();
            // Every AnchorSide value gets an entry, so later lookups by a newly chosen side always
            // find a length.
            foreach (AnchorSide side in Enum.GetValues(typeof(AnchorSide)).Cast<AnchorSide>())
            {
                CalloutJoint joint = _tempLegs.FindJoint(side);
                _tempLegLengths[side] = (joint is not null) ? GraphicUtil.LineLength(joint.KneePoint, joint.EndPoint) : min;
            }
        }

        // Only Cloud9 annotations keep the partial move while ALT is held.
        bool allowMove = m_oAnnotationFreeText != null && m_oAnnotationFreeText.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9;
        // CTRL always turns off the partial move. ALT turns it off for everything except Cloud9.
        // No modifier keys give true, ALT on a plain callout gives false, ALT on Cloud9 gives
        // true, and CTRL with any annotation gives false.
        m_bMovePartialCallout = (!InputManager.ALTDown || allowMove) && !InputManager.CTRLDown;
        
        // The base press runs after the callout state is prepared, so the base sees the press with
        // these fields already set.
        base.MouseDownLeft(e, pAnnotation);
    }

    /// <summary>
    /// Handles the MouseMove event when the left button is pressed.
    /// </summary>
    /// <param name="e">Mouse event arguments.</param>
    /// <param name="pAnnotation">Annotation.</param>
    public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
    {
        // Set before any checks, so Paint may draw the preview from the first move on.
        m_bAllowPaint = true;
        // When the press was not on a free text annotation, the move is ignored completely, and
        // the base handler is not called either.
        if (m_oAnnotationFreeText is not null)
        {
            // && binds tighter than ||. A partial move applies to a straight callout with exactly
            // one active annotation, or to a Cloud9 with one or two active annotations. All other
            // cases go to the base move handling.
            if (m_bMovePartialCallout && (m_oAnnotationFreeText.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCallout && m_oActiveAnnotations.Count == 1 ||
                m_oAnnotationFreeText.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9 &&
                (
                    m_oActiveAnnotations.Count == 2 ||
                    m_oActiveAnnotations.Count == 1)))
            {
                // A grabbed control point is forwarded with the stored control point offsets added
                // to the mouse position, truncated to whole pixels.
                if (m_oControlPoint is not null)
                {
                    EndPoint = e.Location.ToBB();
                    MouseMoveControlPointHandler(m_oControlPoint, new BBPoint((int)(e.Location.X + m_fControlPointOffsetX), (int)(e.Location.Y + m_fControlPointOffsetY)));
                }
                else
                {
                    m_oAnnotationFreeText.Moving = true;
                    DocumentCanvas documentCanvas = ActiveDocumentCanvas;

                    BBPointF startPoint = StartPoint;
                    BBPointF endPoint = EndPoint;
                    // Covers the area drawn by the previous frame. It is taken before EndPoint and
                    // the legs change, so it can be merged with the new area later.
                    BBRectangleF invalidRect = CreateInvalidRect(m_oStartPointPDF, m_oEndPointPDF);

                    BBPointF screenEndPoint = e.Location.ToBB();
                    // The annotation's control point nearest to the press point, in screen
                    // coordinates. Snapping is applied to this point rather than to the cursor.
                    BBPointF currentPointScreen = documentCanvas.PDFToScreen(m_oAnnotationFreeText.GetNearestControlPoint(m_oStartPointPDF).PointF);
                    // Offset from that control point to the press point. For example, a press at
                    // (100,100) with the nearest control point at (90,95) gives an offset of
                    // (10,5).
                    float offX = startPoint.X - currentPointScreen.X;
                    float offY = startPoint.Y - currentPointScreen.Y;
                    screenEndPoint.X -= offX;
                    // Moves the cursor back by that offset, so the candidate point is where the
                    // control point would land. With the example offset, a cursor at (150,120)
                    // gives (140,115).
                    screenEndPoint.Y -= offY;

                    BBPointF snapPDF;
                    // With SHIFT held, the cursor is constrained relative to the first leader's
                    // start point in PDF space. The snap then follows the returned angle, and the
                    // control point offset is not added back.
                    if (SHIFTDown)
                    {
                        BBPointF p1 = documentCanvas.ScreenToPDF(e.Location.ToBB());
                        // This needs _tempLegs from MouseDownLeft and at least one leader.
                        BBPointF p2 = _tempLegs.Leaders[0].StartPoint;

                        PDFVectorDataSnapAngle vectorDir;
                        BBPointF newScreenPoint = GetShiftPoint(p1, p2, out vectorDir);

                        newScreenPoint = documentCanvas.PDFToScreen(this.UnitsManager.GetSnapPointPDF(documentCanvas, newScreenPoint, vectorDir, base.SupportSnapToContent, base.SupportSnapToMarkup, true));
                        screenEndPoint = newScreenPoint;
                    }
                    else
                    {
                        // The snapped candidate is shifted back by the offset, so the cursor keeps
                        // its distance to the control point. With the example, a snap to (140,115)
                        // becomes (150,120).
                        screenEndPoint = UnitsManager.GetSnapPointScreen(documentCanvas, screenEndPoint, true, true, true);
                        screenEndPoint.X += offX;
                        screenEndPoint.Y += offY;
                    }

                    this.EndPoint = screenEndPoint;

                    // Preview rectangle: the annotation rectangle shifted by the drag distance,
                    // measured in the annotation's unrotated space through BackThroughTheAAMatrix.
                    BBRectangleF tempRect = m_oAnnotationFreeText.RectangleF;
                    BBPointF txtStart = m_oAnnotationFreeText.BackThroughTheAAMatrix(m_oStartPointPDF);
                    BBPointF txtEnd = m_oAnnotationFreeText.BackThroughTheAAMatrix(m_oEndPointPDF);
                    // For example, a rectangle at X=50 with txtStart.X=70 and txtEnd.X=90 gives
                    // textOffX=-20, and the preview ends up at X=70.
                    float textOffX = txtStart.X - txtEnd.X;
                    float textOffY = txtStart.Y - txtEnd.Y;

                    // With SHIFT held, the rectangle centre is placed on the constrained end point
                    // instead of following the drag distance.
                    if (SHIFTDown)
                    {
                        textOffX = tempRect.CenterPoint.X - txtEnd.X;
                        textOffY = tempRect.CenterPoint.Y - txtEnd.Y;
                    }

                    tempRect.X -= textOffX;
                    tempRect.Y -= textOffY;
                    m_rTempRect = tempRect;

                    // The legs are rebuilt from scratch on every move, so no part of an earlier
                    // frame stays in the preview.
                    _tempLegs.Clear();
                    // A Cloud9 gets a single leg. The cloud dot computed from the rectangle centre
                    // picks the anchor side. Knee and end then take the stored length for that
                    // side, and the dot is computed again from the knee so the leader starts in
                    // line with it.
                    if (m_oAnnotationFreeText.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9)
                    {
                        BBPointF cloudDot = m_oAnnotationFreeText.CalculateCloud9Start(m_rTempRect.Value.CenterPoint, false);
                        AnchorSide side = CalloutLegs.CalculateAnchorSide(m_rTempRect.Value, cloudDot);
                        CalloutLegs.CalculateKneeAndEnd(m_rTempRect.Value, _tempLegLengths[side], side, out BBPointF knee, out BBPointF end);
                        cloudDot = m_oAnnotationFreeText.CalculateCloud9Start(knee, false);
                        _tempLegs.AddLeg(side, end, knee, new List<BBPointF> { cloudDot });
                    }
                    else
                    {
                        // Each original leader keeps its start point but is re-anchored on the
                        // side of the moved rectangle that faces it. Each side gets one joint,
                        // which uses that side's stored length.
                        foreach (CalloutLeader leader in m_oAnnotationFreeText.CalloutLegs.Leaders)
                        {
                            AnchorSide side = CalloutLegs.CalculateAnchorSide(m_rTempRect.Value, leader.StartPoint);
                            _tempLegs.AddLeader(side, leader.StartPoint);
                            if (!_tempLegs.Joints.Any(x => x.Side == side))
                            {
                                CalloutLegs.CalculateKneeAndEnd(m_rTempRect.Value, _tempLegLengths[side], side, out BBPointF knee, out BBPointF end);
                                _tempLegs.AddJoint(side, end, knee);
                            }
                        }
                    }

                    //Calculate new invalid rect
                    BBRectangleF newInvalidRect = CreateInvalidRect(m_oStartPointPDF, m_oEndPointPDF);
                    // Merging the old and new areas erases the previous frame and draws the new
                    // one.
                    BBRectangleF combinedRect = BBRectangleF.Union(invalidRect, newInvalidRect);
                    // Grows the merged area by 100 in each direction before it is rounded to whole
                    // pixels and invalidated.
                    combinedRect.Inflate(100, 100);
                    documentCanvas.Invalidate(Rectangle.Round(combinedRect.ToGDI()));
                }
            }
            else
            {
                // Full moves, and moves of multiple selections, use the base behaviour.
                base.MouseMoveLeft(e, pAnnotation);
            }
        }
    }

    /// <summary>
    /// Handles the MouseUp event when the left button is pressed.
    /// </summary>
    /// <param name="e">Mouse event arguments.</param>
    /// <param name="pAnnotation">Annotation.</param>
    public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
    {
        var documentCanvas = ActiveDocumentCanvas;
        var documentContext = documentCanvas.DocumentContext;
        // Without a document context the release is dropped: the pressed annotation stays set and
        // the base handler is not called.
        if (documentContext is null)
        {
            return;
        }

        AnnotationFreeText freeText = m_oAnnotationFreeText;
        // Cleared before any commit work, so Paint stops drawing the move preview even when an
        // early exit follows.
        m_oAnnotationFreeText = null;

        // A partial move applies only to a body drag. A grabbed control point is handled by
        // MouseUpControlPoint through the base.
        bool isPartialMove = m_bMovePartialCallout && m_oControlPoint is null && freeText is not null;

        if (isPartialMove)
        {
            bool validStraightCallout = freeText.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCallout && m_oActiveAnnotations.Count == 1;
            bool validCloud9 = freeText.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9 &&
                (m_oActiveAnnotations.Count == 2 || m_oActiveAnnotations.Count == 1);
            if (validStraightCallout || validCloud9)
            {
                // Check for item copied - if so then return base
                if (!m_bItemCopied)
                {
                    freeText.Moving = false;

                    // The raw release point, not snapped. A release at the press position
                    // therefore counts as a zero drag.
                    EndPoint = e.Location.ToBB();

                    BBPointF startPoint = StartPoint;
                    BBPointF endPoint = EndPoint;

                    // The undo step name is "Move" for callouts and "Edit" for Cloud9, followed by
                    // the annotation's display text.
                    string name = CoreLoc.Translated.StrMove + " " + freeText.DisplayText;
                    if (freeText.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9)
                    {
                        name = CoreLoc.Translated.StrEdit + " " + freeText.DisplayText;
                    }

                    // A zero drag skips the batch but still resets the interaction and refreshes
                    // the view.
                    if (!(BBMath.IsZero(startPoint.X - endPoint.X) && BBMath.IsZero(startPoint.Y - endPoint.Y)))
                    {
                        try
                        {
                            // Cleared before the batch starts and again in finally, so the active
                            // set is empty after the commit whether or not it succeeded.
                            m_oActiveAnnotations = null;
                            // Begin and End are paired through finally, so End runs even when
                            // MoveTo throws.
                            this.BatchAnnotationManager.Begin(documentContext.Document, name, documentContext.GetPagePosition());
                            BBPointF downPoint = freeText.BackThroughTheAAMatrix(freeText.GetNearestControlPoint(m_oStartPointPDF).PointF);
                            BBPointF txtStart = freeText.BackThroughTheAAMatrix(m_oStartPointPDF);
                            BBPointF txtEnd = freeText.BackThroughTheAAMatrix(m_oEndPointPDF);
                            // Offset from the nearest control point to the press point, in
                            // annotation space. Subtracting it from txtEnd gives where the control
                            // point lands, so the snap acts on the control point, as in the
                            // preview.
                            float textOffX = txtStart.X - downPoint.X;
                            float textOffY = txtStart.Y - downPoint.Y;

                            txtEnd.X -= textOffX;
                            txtEnd.Y -= textOffY;

                            // With SHIFT held, the end is constrained relative to the first
                            // leader's start point, which matches the preview.
                            if (SHIFTDown)
                            {
                                BBPointF p1 = documentCanvas.ScreenToPDF(e.Location.ToBB());
                                p1 = freeText.BackThroughTheAAMatrix(p1);
                                BBPointF p2 = _tempLegs.Leaders[0].StartPoint;
                                txtEnd = GetShiftPoint(p1, p2);
                            }

                            txtEnd = UnitsManager.GetSnapPointPDF(documentCanvas, txtEnd, true, true, false);
                            // Move distance, with the control point offset added back. For
                            // example, txtStart (100,100), offset (10,5) and a snapped txtEnd of
                            // (150,125) give (-60,-30), and the destination lies 60 to the right
                            // and 30 down.
                            float moveOffX = txtStart.X - (txtEnd.X + textOffX);
                            float moveOffY = txtStart.Y - (txtEnd.Y + textOffY);

                            // With SHIFT held, the move places the rectangle centre on the
                            // constrained point, as in the preview.
                            if (SHIFTDown)
                            {
                                moveOffX = freeText.RectangleF.CenterPoint.X - txtEnd.X;
                                moveOffY = freeText.RectangleF.CenterPoint.Y - txtEnd.Y;
                            }

                            BBRectangleF screenRect = documentContext.GetAnnotationRect(freeText);
                            // The destination is the annotation's current rectangle from the
                            // document context, shifted by the move distance.
                            BBPointF screenPointDest = new BBPointF(screenRect.X - moveOffX, screenRect.Y - moveOffY);

                            freeText.MoveTo(screenPointDest, false, true);
                            // A valid Cloud9 gets its leader start recomputed after the move, so
                            // the cloud follows the box.
                            if (freeText.IsValidCloud9())
                            {
                                freeText.UpdateCloud9Start();
                            }
                        }
                        finally
                        {
                            this.BatchAnnotationManager.End(documentContext.Document);
                            m_oActiveAnnotations = null;
                        }
                    }

                    // After the commit, the default interaction is restored and a simulated mouse
                    // move updates the hover state before the view refresh.
                    this.InputManager.SetDefaultInteraction(false);
                    this.InputManager.SimulateMouseMove();
                    Redline.Core.DoViewRefresh(documentContext.Document);
                    return;
                }
            }
        }

        // All other releases, including full moves and control point releases, go to the base
        // handler.
        base.MouseUpLeft(e, pAnnotation);
    }

    /// <summary>
    /// Gets a value indicating whether the annotation has multiple annotations.
    /// </summary>
    protected override bool MultiSelect
    {
        get
        {
            // The override applies only when exactly one active annotation exists and it is a
            // straight callout; Cloud9 and everything else use the base value.
            AnnotationFreeText oFreeText = (m_oActiveAnnotations != null && m_oActiveAnnotations.Count == 1) ? m_oActiveAnnotations[0] as AnnotationFreeText : null;

            if (oFreeText != null && oFreeText.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCallout)
            {
                // With the partial move on, a single callout is not treated as multi-select. ALT
                // or CTRL presses make it one, so the base moves the whole annotation.
                return !m_bMovePartialCallout;
            }
            else
            {
                return base.MultiSelect;
            }
        }
    }

    public override void ControlPointInit()
    {
        // Starts control point drags with empty legs. MouseMoveControlPoint seeds the leaders from
        // the annotation on the first start point move, and it rebuilds everything for knee moves.
        _tempLegs = new CalloutLegs();
    }

    /// <summary>
    /// Handles control point mouse moves for free text annotations.
    /// </summary>
    /// <param name="pControlPoint">Control point that the mouse is over.</param>
    /// <param name="pScreenPoint">The mouse point in screen coordinates.</param>
    public override void MouseMoveControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint)
    {
        DocumentCanvas documentCanvas = ActiveDocumentCanvas;

        if (IsTextControlPoint(pControlPoint))
        {
            // Cannot assume that m_rTempRect is set because we may have started from the knee point. 
            Region invalid = new Region(CreateInvalidRect(pControlPoint).ToGDI());

            AnnotationFreeText annotation = pControlPoint.Annotation as AnnotationFreeText;
            BBPointF screenPoint = documentCanvas.ScreenToPDF(pScreenPoint);
            // The new point is snapped in page space before it reaches CalculateNewRectangle, so
            // the preview box matches the snapped resize that MouseUpControlPoint applies.
            screenPoint = this.UnitsManager.GetSnapPointPDF(documentCanvas, screenPoint, true, true, true);
            m_rTempRect = annotation.CalculateNewRectangle(pControlPoint, screenPoint);

            // fixes a bug where the opposite control point would not invalidate properly the first time it is
            // used to resize the annotation.
            invalid.Union(CreateInvalidRect(pControlPoint).ToGDI());

            // The region holds the old and new boxes together, so a single invalidation erases the
            // previous box and draws the new one.
            documentCanvas.Invalidate(invalid);
            invalid.Dispose();
        }
        else // Callout control point
        {
            AnnotationFreeText annotation = pControlPoint.Annotation as AnnotationFreeText;
            const float multiplier = 2;
            float buffWidth = 1;
            // The border width sets the invalidation margin, with a minimum of 1. The margin is 16
            // × 2 × width per side, so a border of 3 gives 96 pixels.
            if (annotation.BorderWidth >= 1) { buffWidth = annotation.BorderWidth; }

            Region invalid = GetRegionBoundByPoints(annotation);
            // First pass: covers the legs as they stood before this move, so the old lines are
            // erased.
            foreach(var joint in _tempLegs.Joints)
            {
                foreach(var leader in _tempLegs.Leaders.Where(x=>x.Side == joint.Side))
                {
                    var start = annotation.ApplyRotation(leader.StartPoint);
                    var knee = annotation.ApplyRotation(joint.KneePoint);
                    var end = annotation.ApplyRotation(joint.EndPoint);

                    BBRectangleF temp = documentCanvas.PDFToScreen(GetBoundingBox(start, knee, end));
                    temp.Inflate(16 * multiplier * buffWidth, 16 * multiplier * buffWidth);
                    invalid.Union(temp.ToGDI());
                }
            }

            int leaderIndex = annotation.ControlPointsCalloutStart.IndexOf(pControlPoint);
            if (leaderIndex >= 0)
            {
                // After ControlPointInit the preview has no leaders. The first start point move
                // copies them from the annotation, so the index lookups below line up with
                // ControlPointsCalloutStart.
                if(_tempLegs.Leaders.Count == 0)
                {
                    annotation.CalloutLegs.Leaders.ForEach(x => _tempLegs.AddLeader(x.Side, x.StartPoint));
                }

                BBPointF screenPoint = documentCanvas.ScreenToPDF(pScreenPoint);
                screenPoint = this.UnitsManager.GetSnapPointPDF(documentCanvas, screenPoint, true, true, true);
                screenPoint = annotation.BackThroughTheAAMatrix(screenPoint);
                // The side is chosen from where the snapped point lies relative to the unrotated
                // annotation rectangle.
                var newSide = CalloutLegs.CalculateAnchorSide(annotation.RectangleF, screenPoint);

                // When the new side has no joint yet, one is created using the stored length for
                // that side. _tempLegLengths must have been filled by MouseDownLeft.
                CalloutJoint knee = _tempLegs?.FindJoint(newSide);
                if (knee == null)
                {
                    CalloutLegs.CalculateKneeAndEnd(annotation.RectangleF, _tempLegLengths[newSide], newSide, out BBPointF kneePoint, out BBPointF endPoint);
                    _tempLegs.AddJoint(newSide, endPoint, kneePoint);
                    knee = _tempLegs.FindJoint(newSide);
                }

                // With SHIFT held, the start point is constrained relative to that side's knee.
                if (SHIFTDown)
                {
                    screenPoint = GetShiftPoint(screenPoint, knee.KneePoint);
                }

                //Keep the leg with its new side
                var previousSide = _tempLegs.Leaders[leaderIndex].Side;
                // The dragged leader moves to the new side and the snapped point.
                _tempLegs.Leaders[leaderIndex].Side = newSide;
                _tempLegs.Leaders[leaderIndex].StartPoint = screenPoint;

                //If previous side is not needed anymore, remove its joint
                int leaderCount = _tempLegs.Leaders.Count(x => x.Side == previousSide);
                // A joint that no longer has any leader is removed. For example, when the only
                // Left leader is dragged to the Top, the Left joint disappears from the preview.
                if (leaderCount == 0)
                {
                    _tempLegs.RemoveJoint(previousSide);
                }
            }
            else if(annotation.ControlPointsCalloutKnee.ContainsValue(pControlPoint))
            {
                //Knee needs to flip when cross the center point.
                _tempLegs.Clear();

                BBPointF currentPoint = annotation.BackThroughTheAAMatrix(pControlPoint.PointF);
                BBPointF screenPoint = documentCanvas.ScreenToPDF(pScreenPoint);
                screenPoint = annotation.BackThroughTheAAMatrix(screenPoint);

                var oldSide = CalloutLegs.CalculateAnchorSide(annotation.RectangleF, currentPoint);
                var newSide = CalloutLegs.CalculateAnchorSide(annotation.RectangleF, screenPoint);

                AnnotationFreeText.CalculateKnee(annotation, screenPoint, out BBPointF newKnee, out BBPointF endKnee);
                _tempLegs.AddJoint(newSide, endKnee, newKnee);

                foreach(var leader in annotation.CalloutLegs.Leaders)
                {
                    if(leader.Side == oldSide || leader.Side == newSide)
                    {
                        _tempLegs.AddLeader(newSide, leader.StartPoint);
                    }
                }

                // A Cloud9 leader start is recomputed from the new knee. This reads
                // m_oAnnotationFreeText, so it needs the press to have been on this annotation.
                if (m_oAnnotationFreeText.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9)
                {
                    _tempLegs.Leaders[0].StartPoint = m_oAnnotationFreeText.CalculateCloud9Start(_tempLegs.Joints[0].KneePoint, true);
                }
            }

            // Second pass: covers the new legs. They are added to the same region as the old legs,
            // and that region is then merged into this one.
            Region currentInvalid = GetRegionBoundByPoints(annotation);
            foreach (var joint in _tempLegs.Joints)
            {
                foreach (var leader in _tempLegs.Leaders.Where(x => x.Side == joint.Side))
                {
                    BBRectangleF temp = documentCanvas.PDFToScreen(GetBoundingBox(annotation.ApplyRotation(leader.StartPoint), annotation.ApplyRotation(joint.KneePoint), annotation.ApplyRotation(joint.EndPoint)));
                    temp.Inflate(16 * multiplier * buffWidth, 16 * multiplier * buffWidth);
                    invalid.Union(temp.ToGDI());
                }
            }

            // The merged region is invalidated once, and both regions are disposed after use.
            if(invalid != null && currentInvalid != null)
            {
                currentInvalid.Union(invalid);
                invalid.Dispose();
            }
            if (currentInvalid != null)
            {
                documentCanvas.Invalidate(currentInvalid);
                currentInvalid.Dispose();
            }
        }
    }

    /// <summary>
    /// Bounding region in screen space for points given in annotation space. Each point goes
    /// through the annotation matrix and then to the screen, and every bound moves 1 pixel outward
    /// when it is updated. For example, x values of 10 and 20 give minX 9 and maxX 21.
    /// </summary>
    private Region GetRegionBoundByPoints(AnnotationFreeText pAnnotation, params BBPointF[] pPoints)
    {
        float minX = float.MaxValue;
        float minY = float.MaxValue;
        float maxX = float.MinValue;
        float maxY = float.MinValue;

        DocumentCanvas documentCanvas = ActiveDocumentCanvas;

        foreach(BBPointF point in pPoints)
        {
            BBPointF temp = point;
            temp = pAnnotation.ThroughTheAAMatrix(temp);
            temp = documentCanvas.PDFToScreen(temp);
            if (temp.X < minX) { minX = temp.X - 1; }
            if (temp.Y < minY) { minY = temp.Y - 1; }
            if(temp.X > maxX) { maxX = temp.X + 1; }
            if(temp.Y > maxY) { maxY = temp.Y + 1; }
        }

        return new Region(new RectangleF(minX, minY, maxX - minX, maxY - minY));
    }

    /// <summary>
    /// Eight box handles, four corners and four edge stretches, count as text control points. Every
    /// other control point is handled as a callout start or knee.
    /// </summary>
    private bool IsTextControlPoint(ControlPoint pControlPoint)
    {
        Annotation annotation = pControlPoint.Annotation;
        return pControlPoint == annotation.ControlPointLowerLeft ||
            pControlPoint == annotation.ControlPointLowerRight ||
            pControlPoint == annotation.ControlPointUpperLeft ||
            pControlPoint == annotation.ControlPointUpperRight ||
            pControlPoint == annotation.ControlPointStretchLeft ||
            pControlPoint == annotation.ControlPointStretchRight ||
            pControlPoint == annotation.ControlPointStretchTop ||
            pControlPoint == annotation.ControlPointStretchBottom;
    }

    /// <summary>
    /// Screen area of the preview box, rotated onto the page and grown by 2 on each side. It is
    /// empty until a resize preview exists.
    /// </summary>
    private BBRectangleF CreateInvalidRect(ControlPoint pControlPoint)
    {
        if (!m_rTempRect.HasValue)
        {
            return BBRectangleF.Empty;
        }

        DocumentCanvas documentCanvas = ActiveDocumentCanvas;

        BBRectangleF pdfRectangle = pControlPoint.Annotation.ThroughTheAAMatrixBounding(m_rTempRect.Value);
        var screenRect = documentCanvas.PDFToScreen(pdfRectangle);
        screenRect.Inflate(2, 2);

        return screenRect;
    }

    /// <summary>
    /// Screen area for a body move. The rectangle is shifted by the drag in annotation space and
    /// widened to the bounds of its shape. It is then merged with every joint segment and with each
    /// leader from start to knee, and finally transformed to page and screen space. It reads
    /// m_oAnnotationFreeText and _tempLegs, so both must be set.
    /// </summary>
    private BBRectangleF CreateInvalidRect(BBPointF pStartPointPDF, BBPointF pEndPointPDF)
    {
        BBPointF startPoint = m_oAnnotationFreeText.BackThroughTheAAMatrix(pStartPointPDF);
        BBPointF endPoint = m_oAnnotationFreeText.BackThroughTheAAMatrix(pEndPointPDF);
        float offX = startPoint.X - endPoint.X;
        float offY = startPoint.Y - endPoint.Y;
        BBRectangleF result = m_oAnnotationFreeText.RectangleF;
        result.X = result.X - offX;
        result.Y = result.Y - offY;

        // Circles, triangles and hexagons are drawn around the rectangle and can reach past it, so
        // their bounding boxes are used. Rectangle and any other shape keep the shifted rectangle.
        switch (m_oAnnotationFreeText.Shape)
        {
            case FreeTextShapeEnu.Circle:
                result = GraphicUtil.GetBoundingCircle(result);
                break;
            case FreeTextShapeEnu.Triangle:
                result = GraphicUtil.FindBoundingBoxPoints(GraphicUtil.GetBoundingTriangle(result, true));
                break;
            case FreeTextShapeEnu.Hexagon:
                result = GraphicUtil.FindBoundingBoxPoints(GraphicUtil.GetBoundingHexagon(result));
                break;
            default:
                break;
        }

        // Since free text annotation can have multiple legs, covering the shape is not enough.
        foreach (var joint in _tempLegs.Joints)
        {
            var jointRect = GraphicUtil.FindBoundingBoxPoints(joint.EndPoint, joint.KneePoint);
            result = BBRectangleF.Union(result, jointRect);

            foreach(var leader in _tempLegs.Leaders.Where(x=>x.Side == joint.Side))
            {
                var leaderRect = GraphicUtil.FindBoundingBoxPoints(joint.KneePoint, leader.StartPoint);
                result = BBRectangleF.Union(result, leaderRect);
            }
        }

        result = m_oAnnotationFreeText.ThroughTheAAMatrixBounding(result);
        BBRectangleF screen = ActiveDocumentCanvas.PDFToScreen(result);
        return screen;
    }

    /// <summary>
    /// Handles the callout rotation control point MouseUp event.
    /// </summary>
    /// <param name="pControlPoint">Control point.</param>
    /// <param name="pScreenPoint">Screen point.</param>
    public override void MouseUpControlPointRotation(ControlPoint pControlPoint, BBPointF pScreenPoint)
    {
        // A Cloud9 rotation runs inside a batch named "Edit". After the base rotation, the leader
        // start is recomputed from the first knee and the first start control point is moved
        // there. The union of the rectangle before and after that move is then invalidated. Other
        // types only use the base rotation.
        AnnotationFreeText annotationFreeText = pControlPoint.Annotation as AnnotationFreeText;

        if (annotationFreeText.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9)
        {
            DocumentContext oDocumentContext = ActiveDocumentCanvas.DocumentContext;
            if (oDocumentContext != null)
            {
                try
                {
                    this.BatchAnnotationManager.Begin(annotationFreeText.Document, CoreLoc.Translated.StrEdit + " " + annotationFreeText.DisplayText, oDocumentContext.GetPagePosition());
                    base.MouseUpControlPointRotation(pControlPoint, pScreenPoint);

                    //Recalculate new start point
                    var start = annotationFreeText.CalculateCloud9Start(annotationFreeText.CalloutLegs.Joints[0].KneePoint, true);

                    // Captured after the rotation but before the start point moves, so the
                    // invalidated area covers the change caused by moving the start.
                    var oldRect = annotationFreeText.Rect;
                    annotationFreeText.MoveControlPoint(annotationFreeText.ControlPointsCalloutStart[0], annotationFreeText.ThroughTheAAMatrix(start));

                    var newRect = annotationFreeText.Rect;
                    var rect = BBRectangle.Round(BBRectangleF.Union(oldRect, newRect));
                    ActiveDocumentCanvas.Invalidate(rect.ToGDI());
                }
                finally
                {
                    this.BatchAnnotationManager.End(annotationFreeText.Document);
                }
            }
        }
        else
        {
            base.MouseUpControlPointRotation(pControlPoint, pScreenPoint);
        }
    }


    /// <summary>
    /// Handles the MouseUp event when the left button is pressed on a control point.
    /// </summary>
    /// <param name="pControlPoint">Control point.</param>
    /// <param name="pScreenPoint">Screen point.</param>
    public override void MouseUpControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint)
    {
        DocumentCanvas documentCanvas = ActiveDocumentCanvas;
        DocumentContext documentContext = documentCanvas.DocumentContext;
        // Without a document context the release changes nothing.
        if (documentContext is null)
        {
            return;
        }

        //Adjust ControlPoint based on which one is being moved
        AnnotationFreeText annotationFreeText = pControlPoint.Annotation as AnnotationFreeText;
        BBPointF screenPoint = BBPointF.Empty;

        // A box handle release uses the snapped page point directly. When
        // GraphicUtil.CompareWidthOrHeight reports true for that point and the opposite handle,
        // nothing is moved and the view is not refreshed.
        if (IsTextControlPoint(pControlPoint))
        {
            screenPoint = documentCanvas.ScreenToPDF(pScreenPoint);
            screenPoint = UnitsManager.GetSnapPointPDF(documentCanvas, screenPoint, true, true, false);

            ControlPoint oControlPointOpposite = pControlPoint.Annotation.GetOppositeControlPoint(pControlPoint);

            bool returnNoAnnotationChange = GraphicUtil.CompareWidthOrHeight(screenPoint, oControlPointOpposite.PointF);

            if (returnNoAnnotationChange)
            {
                return;
            }
        }
        else
        {
            //Handle the knee or the joint based on the one being moved
            if (annotationFreeText.ControlPointsCalloutStart.Contains(pControlPoint))
            {
                pScreenPoint = documentCanvas.ScreenToPDF(pScreenPoint);
                screenPoint = UnitsManager.GetSnapPointPDF(documentCanvas, pScreenPoint, true, true, false);
                screenPoint = annotationFreeText.BackThroughTheAAMatrix(screenPoint);
                if (SHIFTDown)
                {
                    int index = annotationFreeText.ControlPointsCalloutStart.IndexOf(pControlPoint);

                    var side = annotationFreeText.CalloutLegs.Leaders[index].Side;
                    screenPoint = GetShiftPoint(screenPoint, annotationFreeText.BackThroughTheAAMatrix(annotationFreeText.ControlPointsCalloutKnee[side].PointF));
                }
            }
            else if (annotationFreeText.ControlPointsCalloutKnee.ContainsValue(pControlPoint))
            {
                screenPoint = documentCanvas.ScreenToPDF(pScreenPoint);
                screenPoint = annotationFreeText.BackThroughTheAAMatrix(screenPoint);
                AnnotationFreeText.CalculateKnee(annotationFreeText, screenPoint, out BBPointF newKnee, out BBPointF endKnee);
                screenPoint = newKnee;
            }

            // Callout points are converted back to page space before the move, whereas box handle
            // points are already in page space.
            screenPoint = annotationFreeText.ThroughTheAAMatrix(screenPoint);
        }

        annotationFreeText.MoveControlPoint(pControlPoint, screenPoint);
        Redline.Core.DoViewRefresh(documentContext.Document);
    }

    /// <summary>
    /// Draws the control point on the document canvas.
    /// </summary>
    /// <param name="pGraphics">PDF graphics.</param>
    /// <param name="pControlPoint">Control point.</param>
    public override void PaintControlPoint(APDFGraphics pGraphics, ControlPoint pControlPoint)
    {
        // The snap widget is drawn first, so the preview below is drawn over it.
        UnitsManager.DrawSnapContentWidget(ActiveDocumentCanvas, pGraphics);

        AnnotationFreeText oAnnot = pControlPoint.Annotation as AnnotationFreeText;
        if (oAnnot != null)
        {
            DocumentCanvas canvas = ActiveDocumentCanvas;
            ControlPoint oControlPointOpposite = null;
            CalloutLeader originalLeader = null;

            // The same eight handles that IsTextControlPoint checks.
            bool isRectControlPoint = pControlPoint == oAnnot.ControlPointLowerLeft ||
                        pControlPoint == oAnnot.ControlPointLowerRight ||
                        pControlPoint == oAnnot.ControlPointUpperLeft ||
                        pControlPoint == oAnnot.ControlPointUpperRight ||
                        pControlPoint == oAnnot.ControlPointStretchLeft ||
                        pControlPoint == oAnnot.ControlPointStretchRight ||
                        pControlPoint == oAnnot.ControlPointStretchTop ||
                        pControlPoint == oAnnot.ControlPointStretchBottom;

            // The reference point passed to SetupGraphicsForAnnotationRotation is the opposite
            // handle for box handles, the knee of the leader's side for start points, and the
            // first start point for knees.
            if (isRectControlPoint)
            {
                oControlPointOpposite = oAnnot.GetOppositeControlPoint(pControlPoint);
            }
            else if (oAnnot.ControlPointsCalloutStart.Contains(pControlPoint))
            {
                int index = oAnnot.ControlPointsCalloutStart.IndexOf(pControlPoint);
                originalLeader = oAnnot.CalloutLegs.Leaders[index];
                AnchorSide side = originalLeader.Side;
                oControlPointOpposite = oAnnot.ControlPointsCalloutKnee[side];
            }
            else
            {
                oControlPointOpposite = oAnnot.ControlPointsCalloutStart[0];
            }

            canvas.SetupGraphicsForAnnotationRotation(pGraphics, oAnnot, oControlPointOpposite, 1, 1, false);

            // Cannot assume that m_rTempRect is set because we may have started from the knee point.
            if (m_rTempRect.HasValue && isRectControlPoint)
            {
                BBRectangleF updatedScreenRect = canvas.PDFToScreen(this.m_rTempRect.Value);

                // The fill is translucent white with alpha 200. A non-white interior colour is
                // used instead, with alpha 160.
                BBColor fillColor = BBColor.FromArgb(200, 255, 255, 255);
                BBColor fillColorRaw = oAnnot.InteriorColor;
                if (fillColorRaw.ToArgb() != Color.White.ToArgb())
                {
                    fillColor = BBColor.FromArgb(160, fillColorRaw.R, fillColorRaw.G, fillColorRaw.B);
                }

                // The graphics state is pushed so the clip and the text transform below can be
                // undone by PopGS.
                pGraphics.PushGS(GSCloneEnum.FullwText);

                using (IPDFBrush pdfBrush = pGraphics.CreateBrush(fillColor))
                {
                    pGraphics.FillRectangle(pdfBrush, updatedScreenRect);
                }

                using (IPDFPen rectPen = pGraphics.CreatePen(PDFColors.Green))
                {
                    pGraphics.DrawRectangle(rectPen, updatedScreenRect);
                }
                pGraphics.IntersectClip(updatedScreenRect);

                DocumentContext dc = canvas.DocumentContext;
                if (dc is null)
                {
                    return;
                }

                // Zoom factors are the document scale times the base scale, and the same factors
                // are used for the pen widths below.
                float xFactor = dc.Scale * Redline.BaseScaleX;
                float yFactor = dc.Scale * Redline.BaseScaleY;

                // The size of the preview box with the annotation's rotation applied. It sizes the
                // text layout and the offsets used for page rotation.
                BBRectangleF tempRotation = oAnnot.RotateRectangle(new BBRectangleF(0f, 0f, m_rTempRect.Value.Width, m_rTempRect.Value.Height));

                BBMatrix mTempTransform = BBMatrix.Identity;
                mTempTransform.Translate(updatedScreenRect.X, updatedScreenRect.Y);
                mTempTransform.Scale(xFactor, yFactor);

                // Before the page rotation is applied, the origin is shifted to the far corner of
                // the rotated box. For 90 degrees the shift is the height along x, for 180 it is
                // both sizes, and for 270 it is the width along y. Other values get no shift.
                switch (dc.Rotation)
                {
                    case 90:
                        mTempTransform.Translate(tempRotation.Height, 0);
                        break;
                    case 180:
                        mTempTransform.Translate(tempRotation.Width, tempRotation.Height);
                        break;
                    case 270:
                        mTempTransform.Translate(0, tempRotation.Width);
                        break;
                    case 0:
                        break;
                    default:
                        break;
                }

                mTempTransform.Rotate(dc.Rotation);

                pGraphics.MultiplyTransform(mTempTransform);

                var richText = oAnnot.RichText;
                if(richText is not null)
                {
                    // Rich text is laid out in the rotated size and clipped to the preview box.
                    richText.Render(pGraphics, tempRotation, ARTRenderer.RenderModeEnu.Normal, ARTRenderer.DisplayModeEnu.FreeText);
                }

                pGraphics.PopGS();
            }

            // Zoom used to scale the pen widths and line end sizes.
            float assumedZoom = this.ActiveDocumentCanvas.DocumentContext.Scale * Redline.BaseScaleX;

            //Draw Origin Leader Leg (Marked as original)
            if(originalLeader != null)
            {
                CalloutJoint originalJoint = oAnnot.CalloutLegs.Joints.FirstOrDefault(x => x.Side == originalLeader.Side);
                BBPointF screenPointEnd = canvas.PDFToScreen(originalJoint.EndPoint);
                BBPointF screenPointKnee = canvas.PDFToScreen(originalJoint.KneePoint);
                BBPointF screenPointStart = canvas.PDFToScreen(originalLeader.StartPoint);
                float buffWidth = m_oAnnotationFreeText.BorderWidth;
                if (buffWidth.IsZero()) { buffWidth = 1; }
                using (IPDFPen callout = pGraphics.CreatePen(BBColor.DarkGray, assumedZoom * buffWidth))
                {
                    pGraphics.DrawLine(callout, screenPointEnd.X, screenPointEnd.Y, screenPointKnee.X, screenPointKnee.Y);
                    LineEndEnum lineEnd = m_oAnnotationFreeText.LineEnd;
                    if (lineEnd != LineEndEnum.None)
                    {
                        // Line ends use LineEndScale when it is positive and the border width
                        // otherwise. The path size is 3 × zoom × scale, so a zoom of 1.5 and a
                        // border of 2 give 9.
                        float endScale = m_oAnnotationFreeText.LineEndScale > 0 ? m_oAnnotationFreeText.LineEndScale : buffWidth;
                        IPDFGraphicsPath pdfPathLineEnd = pGraphics.CreateGraphicsPathEndPoint(screenPointStart, screenPointKnee, lineEnd, 3 * assumedZoom * endScale);
                        // Closed line end shapes are filled before their outline is drawn, and the
                        // other line end shapes are only stroked.
                        switch (lineEnd)
                        {
                            case LineEndEnum.Square:
                            case LineEndEnum.Circle:
                            case LineEndEnum.Diamond:
                            case LineEndEnum.ClosedArrow:
                            case LineEndEnum.RClosedArrow:
                                using (IPDFBrush pdfBrush = pGraphics.CreateBrush(BBColor.DarkGray))
                                {
                                    pGraphics.FillPath(pdfBrush, pdfPathLineEnd);
                                }
                                break;
                            default:
                                break;
                        }

                        pGraphics.DrawPath(callout, pdfPathLineEnd);
                        pdfPathLineEnd.Dispose();
                    }
                    pGraphics.DrawLine(callout, screenPointKnee.X, screenPointKnee.Y, screenPointStart.X, screenPointStart.Y);
                }
            }

            //Draw temporary legs
            foreach (var joint in _tempLegs.Joints)
            {
                BBPointF screenPointEnd = canvas.PDFToScreen(joint.EndPoint);
                BBPointF screenPointKnee = canvas.PDFToScreen(joint.KneePoint);

                float buffWidth = m_oAnnotationFreeText.BorderWidth;
                if (buffWidth.IsZero()) { buffWidth = 1; }
                using (IPDFPen callout = pGraphics.CreatePen(m_oAnnotationFreeText.LineColor, assumedZoom * buffWidth))
                {
                    var lineEnd = m_oAnnotationFreeText.LineEnd;
                    pGraphics.DrawLine(callout, screenPointEnd.X, screenPointEnd.Y, screenPointKnee.X, screenPointKnee.Y);
                    foreach(var leader in _tempLegs.Leaders.Where(x=>x.Side == joint.Side))
                    {
                        BBPointF screenPointStart = canvas.PDFToScreen(leader.StartPoint);
                        if (lineEnd != LineEndEnum.None)
                        {
                            float endScale = m_oAnnotationFreeText.LineEndScale > 0 ? m_oAnnotationFreeText.LineEndScale : buffWidth;
                            IPDFGraphicsPath pdfPathLineEnd = pGraphics.CreateGraphicsPathEndPoint(screenPointStart, screenPointKnee, lineEnd, 3 * assumedZoom * endScale);
                            switch (lineEnd)
                            {
                                case LineEndEnum.Square:
                                case LineEndEnum.Circle:
                                case LineEndEnum.Diamond:
                                case LineEndEnum.ClosedArrow:
                                case LineEndEnum.RClosedArrow:
                                    using (IPDFBrush pdfBrush = pGraphics.CreateBrush(m_oAnnotationFreeText.LineEndColor))
                                    {
                                        pGraphics.FillPath(pdfBrush, pdfPathLineEnd);
                                    }
                                    break;
                                default:
                                    break;
                            }

                            pGraphics.DrawPath(callout, pdfPathLineEnd);
                            pdfPathLineEnd.Dispose();
                        }
                        pGraphics.DrawLine(callout, screenPointKnee.X, screenPointKnee.Y, screenPointStart.X, screenPointStart.Y);
                    }
                }
            }
        }
    }


    /// <summary>
    /// Draws the active annotations on the document canvas.
    /// </summary>
    /// <param name="pDocumentCanvas">Document canvas.</param>
    /// <param name="pGraphics">PDF graphics.</param>
    public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
    {
        UnitsManager.DrawSnapContentWidget(pDocumentCanvas, pGraphics);

        //Save before drawing annotation adjustments
        BBMatrix mTempSave = pGraphics.Transform;

        try
        {
            if (m_oAnnotationFreeText is not null)
            {
                // The same partial move condition as in MouseMoveLeft, so the painted preview
                // matches the move being tracked.
                if (m_bMovePartialCallout && (m_oAnnotationFreeText.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCallout && m_oActiveAnnotations.Count == 1 ||
                    (m_oAnnotationFreeText.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9 &&
                    (
                        m_oActiveAnnotations.Count == 2 ||
                        m_oActiveAnnotations.Count == 1))))
                {
                    if (m_oControlPoint is null)
                    {
                        // A body move preview needs at least one mouse move. Until then nothing is
                        // drawn, and the base paint is not called either.
                        if (m_bAllowPaint)
                        {
                            pDocumentCanvas.SetupGraphicsForAnnotationRotation(pGraphics, m_oAnnotationFreeText);

                            using (IPDFPen pen = pGraphics.CreatePen(PDFColors.Green))
                            {
                                foreach(var joint in _tempLegs.Joints)
                                {
                                    // Needs m_rTempRect, which is first set by a body move in
                                    // MouseMoveLeft.
                                    BBRectangleF screenRect = pDocumentCanvas.PDFToScreen(m_rTempRect.Value);
                                    BBPointF knee = pDocumentCanvas.PDFToScreen(joint.KneePoint);
                                    BBPointF end = pDocumentCanvas.PDFToScreen(joint.EndPoint);

                                    BBPointF[] start = _tempLegs.Leaders.Where(x => x.Side == joint.Side).Select(x => pDocumentCanvas.PDFToScreen(x.StartPoint)).ToArray();

                                    using (IPDFGraphicsPath pdfPath = pGraphics.CreateGraphicsPath())
                                    {
                                        switch (m_oAnnotationFreeText.Shape)
                                        {
                                            case FreeTextShapeEnu.Rectangle:
                                                pdfPath.AddRectangle(screenRect);
                                                break;
                                            // For circles, the radius runs from the centre to a
                                            // corner of the rectangle. When the end lies inside
                                            // that circle and the knee outside it, the end is
                                            // pushed outward by the missing distance. For example,
                                            // a radius of 50 and an end at 30 give a push of 20.
                                            case FreeTextShapeEnu.Circle:
                                                BBRectangleF circle = GraphicUtil.GetBoundingCircle(screenRect);
                                                pdfPath.AddEllipse(circle);

                                                BBPointF center = GraphicUtil.FindCenter(screenRect);

                                                float radius = GraphicUtil.LineLength(center.X, center.Y, screenRect.X, screenRect.Y);
                                                float radLen1 = GraphicUtil.LineLength(center.X, center.Y, end.X, end.Y);
                                                float radLen2 = GraphicUtil.LineLength(center.X, center.Y, knee.X, knee.Y);

                                                if (radLen1 < radius && radLen2 > radius)
                                                {
                                                    end = GraphicUtil.GetLineIndent(end, center, radius - radLen1);
                                                }
                                                break;
                                            case FreeTextShapeEnu.Triangle:
                                                BBPointF[] triangle = GraphicUtil.GetBoundingTriangle(screenRect, false);
                                                pdfPath.AddLines(triangle);
                                                pdfPath.CloseFigure();

                                                // For triangles and hexagons, the first edge that
                                                // crosses the knee-to-end segment supplies the new
                                                // end. The edges are visited in order, and the last
                                                // one wraps back to the first vertex.
                                                for (int i = 0; i < triangle.Length; i++)
                                                {
                                                    BBPointF p1 = triangle[i];
                                                    BBPointF p2 = triangle[(i + 1) % triangle.Length];

                                                    if(GraphicUtil.LinesCross(p1, p2, end, knee, out BBPointF point))
                                                    {
                                                        end = point;
                                                        break;
                                                    }
                                                }

                                                break;
                                            case FreeTextShapeEnu.Hexagon:
                                                BBPointF[] hex = GraphicUtil.GetBoundingHexagon(screenRect);
                                                pdfPath.AddLines(hex);
                                                pdfPath.CloseFigure();

                                                for (int i = 0; i < hex.Length; i++)
                                                {
                                                    BBPointF p1 = hex[i];
                                                    BBPointF p2 = hex[(i + 1) % hex.Length];

                                                    if (GraphicUtil.LinesCross(p1, p2, end, knee, out BBPointF point))
                                                    {
                                                        end = point;
                                                        break;
                                                    }
                                                }
                                                break;
                                            default:
                                                break;
                                        }

                                        pGraphics.DrawPath(pen, pdfPath);
                                    }

                                    // Each leader on this joint's side is drawn from its start to
                                    // the knee, followed by one segment from the knee to the
                                    // clipped end.
                                    for (int i = 0; i < start.Length; i++)
                                    {
                                        BBPointF s = start[i];
                                        pGraphics.DrawLine(pen, s.X, s.Y, knee.X, knee.Y);
                                    }
                                    pGraphics.DrawLine(pen, knee.X, knee.Y, end.X, end.Y);
                                }
                            }

                            // The preview replaces the normal paint completely.
                            return;
                        }
                    }
                    else if (m_oControlPoint.BallType != ControlPoint.TypeEnum.Rotation)
                    {
                        if (m_oControlPoint.Group)
                        {
                            PaintControlPointGroup(pGraphics, m_oControlPoint);
                        }
                        else
                        {
                            PaintControlPoint(pGraphics, m_oControlPoint);
                        }
                    }
                    else
                    {
                        PaintControlPointRotation(pGraphics, m_oControlPoint);
                    }
                }
                else
                {
                    // Full moves and multiple selections use the normal paint.
                    base.Paint(pDocumentCanvas, pGraphics);
                }
            }
        }
        finally
        {
            pGraphics.Transform = mTempSave;
        }
    }

    /// <summary>
    /// Checks if the control point passed can add leaders.
    /// </summary>
    /// <param name="pControlPoint">Control point.</param>
    /// <param name="pSHIFTDown">Determines if the SHIFT key is pressed.</param>
    /// <returns>True if the control point passed can add leaders, false otherwise.</returns>
    public static bool CanAddLeader(ControlPoint pControlPoint, bool pSHIFTDown)
    {
        // Adding leaders requires SHIFT, an editable callout and the comment permission. Cloud9
        // annotations are excluded, and the point must be one of the knees.
        if (!pSHIFTDown) { return false; }

        var freeText = pControlPoint.Annotation as AnnotationFreeText;
        if (freeText is null) { return false; }

        if (!ValidateFreeTextForCalloutSecurity(freeText)) { return false; }

        if (freeText.IsValidCloud9())
        {
            return false;
        }

        if (freeText.ControlPointsCalloutKnee.ContainsValue(pControlPoint))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Checks if the control point passed can remove leaders.
    /// </summary>
    /// <param name="pControlPoint">Control point.</param>
    /// <param name="pSHIFTDown">Determines if the SHIFT key is pressed.</param>
    /// <returns>True if the control point passed can remove leaders, false otherwise.</returns>
    public static bool CanSubtractLeader(ControlPoint pControlPoint, bool pSHIFTDown)
    {
        // Removing a leader requires SHIFT, an editable callout and the comment permission, and
        // the point must be a leader start. Unlike CanAddLeader, this check does not exclude
        // Cloud9.
        if (!pSHIFTDown) { return false; }

        var freeText = pControlPoint.Annotation as AnnotationFreeText;
        if (freeText is null) { return false; }

        if (!ValidateFreeTextForCalloutSecurity(freeText)) { return false; }

        int leaderIndex = freeText.ControlPointsCalloutStart.IndexOf(pControlPoint);
        if (freeText.ControlPointsCalloutStart.Count > 0 && leaderIndex >= 0)
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Method to validate Free Text for leader tool security
    /// Note: This does not check all permissions
    /// </summary>
    /// <param name="pAnnFreeText">Free Text</param>
    /// <returns>True if free text passes</returns>
    private static bool ValidateFreeTextForCalloutSecurity(AnnotationFreeText pAnnFreeText)
    {
        // Locked or read-only annotations cannot have their leaders edited.
        if (pAnnFreeText.Locked || pAnnFreeText.ReadOnly)
        {
            return false;
        }

        if (!pAnnFreeText.HasCallout)
        {
            return false;
        }

        // Only the comment permission is checked here.
        if (!pAnnFreeText.Document.DocSecurityFlags.CanComment)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Handles the control's point MouseClick event.
    /// </summary>
    /// <param name="pControlPoint">Control point</param>
    protected override bool SingleClickControlPoint(ControlPoint pControlPoint)
    {
        // Only SHIFT-clicks are handled. Returning false leaves the click to normal handling.
        if (!this.SHIFTDown)
        {
            return false;
        }

        AnnotationFreeText freeText = pControlPoint.Annotation as AnnotationFreeText;
        if (freeText is null) { return false; }

        if (!ValidateFreeTextForCalloutSecurity(freeText)) { return false; }

        // Leaders on a Cloud9 cannot be added or deleted by clicking.
        if (freeText.IsValidCloud9())
        {
            return false;
        }

        int leaderIndex = freeText.ControlPointsCalloutStart.IndexOf(pControlPoint);
        // A SHIFT-click on a start point deletes that leader as one undo step named after the
        // delete-leader text.
        if (freeText.ControlPointsCalloutStart.Count > 0 && leaderIndex >= 0)
        {
            // start point, delete the leader
            try
            {
                this.BatchAnnotationManager.Begin(freeText.Document, CoreLoc.Translated.StrDeleteLeader, this.ActiveDocumentCanvas.DocumentContext.GetPagePosition());
                freeText.DeleteLeader(leaderIndex);
            }
            finally
            {
                this.BatchAnnotationManager.End(freeText.Document);
            }

            return true;
        }
        else if (freeText.ControlPointsCalloutKnee.ContainsValue(pControlPoint))
        {
            // A SHIFT-click on a knee makes the annotation active when it belongs to the active
            // document. It then switches to the "AddLeader" interaction, where the new leader is
            // placed.
            DocumentContext dc = Redline.Core.ActiveDocumentContext;

            if (dc.Document == freeText.Document)
            {
                dc.ActiveAnnotation = freeText; // set as active annotation without switching to the edit tool
            }

            this.InputManager.SetCurrentInteraction("AddLeader", true);
            return true;
        }

        return false;
    }
}
