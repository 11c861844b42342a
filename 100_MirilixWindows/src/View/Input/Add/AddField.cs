/*
 * Base for tools that add or pick form fields on a PDF page, leaving subclasses to decide which
 * annotations count as fields and which interaction edits them. Each mouse event is first
 * hit-tested against the page's annotations. A hit on a field is handled here and the rest of that
 * press is swallowed. Misses fall through to text selection or rectangle selection, depending on
 * AllowTextSelect. A left press on a field can hand control to the edit interaction and replay the
 * press into it.
 */
using System;
using System.Drawing;
using Mirilix.Core.Graphics;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Framework.View.Input.Select;
using BBMouseButtons = DradeZa.Dependencies.BBMouseButtons;
using PDFPage = DradeZa.Page;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace Mirilix.Windows.View.Input.Add
{
    using System.Windows.Forms;
    using Redline = Mirilix.Framework.Redline;

    public abstract class AddField : SelectText
    {
        /// <summary>
        /// True between a left press and its release; Restore uses it to finish a press that never
        /// got its mouse-up.
        /// </summary>
        private bool m_bMouseDownLeft;
        /// <summary>
        /// Screen point of that press, compared with the cursor to tell a click from a drag.
        /// </summary>
        private Point m_oMouseDownPoint;
        /// <summary>
        /// Set when the left press landed on a field, so the matching drag and release are ignored.
        /// </summary>
        private bool m_bProcessTrigger;

        #region Abstract Properties

        protected abstract string EditMode { get; }
        /// <summary>
        /// Decides whether a hit-tested annotation is a field this tool handles; it is also called
        /// with null when nothing was hit.
        /// </summary>
        protected abstract bool ValidateFieldType(Annotation pAnnotation);

        #endregion

        #region IInteraction Overrides

        public AddField(InputManager pInputManager, UnitsManager pUnitsManager,
            BatchAnnotationManager pBatchAnnotationManager, string pKey) : base(pInputManager, pUnitsManager,
            pBatchAnnotationManager, pKey)
        {
            m_bMouseDownLeft = false;
            m_oMouseDownPoint = Point.Empty;
        }

        public override void Init()
        {
            base.Init();
            // EnterMode and ExitMode pair with Init and Reset, and each is followed by a full
            // refresh of all views.
            EnterMode();
            Redline.Core.DoViewRefreshAllViews(GraphicsUtil.RefreshFlags.All);
        }

        public override void Restore()
        {
            base.Restore();

            // If the interaction is restored with the left button still down, the missing release
            // is simulated. The flag is cleared even if that throws.
            try
            {
                if (m_bMouseDownLeft)
                    MouseUpLeftFake();
            }
            finally
            {
                m_bMouseDownLeft = false;
            }
        }

        public override void Reset()
        {
            base.Reset();
            ExitMode();
            Redline.Core.DoViewRefreshAllViews(GraphicsUtil.RefreshFlags.All);
        }

        #endregion

        #region Methods

        protected virtual bool AllowSelect(Annotation pAnn)
        {
            return true;
        }

        protected virtual bool AllowEditMode(Annotation pAnn)
        {
            return true;
        }

        #endregion

        #region Properties

        protected virtual bool AllowMultiSelect => false;
        protected virtual bool AllowTextSelect => false;

        /// <summary>
        /// Text box selection follows AllowTextSelect, the same switch that routes mouse events to
        /// text selection.
        /// </summary>
        protected override bool SupportTextBoxSelection
        {
            get { return AllowTextSelect; }
        }

        protected virtual void EnterMode()
        {
        }

        protected virtual void ExitMode()
        {
        }

        public override bool GenericSelectionSupported => true;
        public override bool UseTextBoxAsDefault => false;
        public override bool SupportSnapToGrid => true;
        public override bool InterceptShift => false;

        public override bool IsCursorSupported => false;

        protected override bool ClearAnnotationInInit => false;

        /// <summary>
        /// Crosshair unless text selection is allowed.
        /// </summary>
        public override Cursor Cursor
        {
            get
            {
                if (AllowTextSelect)
                    return base.Cursor;
                else
                    return CursorManager.CrossHair;
            }
        }

        public override bool AllowAnnotationSelection => false;

        #endregion

        /// <summary>
        /// Makes the field the input annotation and, unless Shift is held with multi-select
        /// allowed, the active one. If editing is allowed, it switches to the EditMode interaction
        /// and passes it this same press, so editing starts on the field at once.
        /// </summary>
        internal virtual void ProcessFieldSingleClick(MouseEventArgs e, DocumentContext pDocumentContext,
            Annotation pAnnotation)
        {
            if (AllowSelect(pAnnotation))
            {
                InputManager.CurrentInputAnnotation = pAnnotation;
                if (!SHIFTDown || !AllowMultiSelect)
                {
                    pDocumentContext.ActiveAnnotation = pAnnotation;
                }
                if (AllowEditMode(pAnnotation))
                {
                    InputManager.SetCurrentInteraction(EditMode, true);
                    InputManager.CurrentInteraction.MouseDownLeft(e, pAnnotation);
                }
            }
        }

        /// <summary>
        /// Double and right clicks only select the field; neither switches interaction.
        /// </summary>
        internal virtual void ProcessFieldDoubleClick(MouseEventArgs e, DocumentContext pDocumentContext,
            Annotation pAnnotation)
        {
            InputManager.CurrentInputAnnotation = pAnnotation;
            pDocumentContext.ActiveAnnotation = pAnnotation;
        }
        internal virtual void ProcessFieldRightClick(MouseEventArgs e, DocumentContext pDocumentContext,
            Annotation pAnnotation)
        {
            InputManager.CurrentInputAnnotation = pAnnotation;
            pDocumentContext.ActiveAnnotation = pAnnotation;
        }

        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            m_bMouseDownLeft = true;
            m_oMouseDownPoint = e.Location;

            DocumentCanvas documentCanvas = ActiveDocumentCanvas;
            DocumentContext documentContext = documentCanvas.DocumentContext;
            PDFPage curPage = documentContext.ActivePage;

            BBPointF point = documentCanvas.ScreenToPDF(e.Location.ToBB());

            // Cleared on every press, so a previous field hit cannot suppress this one.
            m_bProcessTrigger = false;

            if (curPage != null && documentContext != null)
            {
                BBMouseEventArgs pageMouseArgs = e.ToBB();
                TriggerItem triggerItem = new TriggerItem(point, TriggerItem.TriggerItemEnu.MouseDown, pageMouseArgs, false);
                // The hit test runs through the page's annotation trigger processing with the
                // current rotation, zoom, modifier keys and group selection.
                Annotation foundAnnotation = curPage.Annotations.ProcessTrigger(triggerItem, documentContext.Rotation,
                    documentContext.Scale * Redline.BaseScaleX, documentContext.Scale * Redline.BaseScaleY,
                    Redline.BaseScaleX, Redline.BaseScaleY, SHIFTDown, CTRLDown, ALTDown, documentContext.SelectedInGroupAnnotations);

                if (ValidateFieldType(foundAnnotation))
                {
                    m_bProcessTrigger = true;

                    // Only one and two clicks are dispatched. A triple click on a field does
                    // nothing but is still swallowed, because the method returns either way.
                    switch (e.Clicks)
                    {
                        case 1:
                            ProcessFieldSingleClick(e, documentContext, foundAnnotation);
                            break;
                        case 2:
                            ProcessFieldDoubleClick(e, documentContext, foundAnnotation);
                            break;
                    }
                    return;
                }
                else
                {
                    // A miss is passed to the draw buffer as a page click before the fallback
                    // selection below runs.
                    documentCanvas.DrawBuffer.PageClick(e);
                }
            }

            if (AllowTextSelect)
                base.MouseDownLeft(e, pAnnotation);
            else
                MouseDownLeftRectangle(e, pAnnotation);
        }

        /// <summary>
        /// Runs from Restore when no real release arrived, and acts only for a Shift multi-select
        /// click. If the cursor is still within the control point selection radius of the press on
        /// both axes, the annotation under it is hit-tested again with a synthetic left click and
        /// added to the multi-selection.
        /// </summary>
        private void MouseUpLeftFake()
        {
            DocumentCanvas documentCanvas = ActiveDocumentCanvas;
            DocumentContext documentContext = documentCanvas.DocumentContext;
            Point point = documentCanvas.PointToClient(Cursor.Position);

            if (SHIFTDown && AllowMultiSelect && Math.Abs(point.X - m_oMouseDownPoint.X) < ControlPoint.CONTROL_POINT_SELECTION_RADIUS &&
                Math.Abs(point.Y - m_oMouseDownPoint.Y) < ControlPoint.CONTROL_POINT_SELECTION_RADIUS)
            {
                BBPointF point2 = documentCanvas.ScreenToPDF(point.ToBB());
                BBMouseEventArgs e2 = new BBMouseEventArgs(BBMouseButtons.Left, 1, point.X, point.Y, 0);
                TriggerItem triggerItem2 = new TriggerItem(point2, TriggerItem.TriggerItemEnu.MouseDown, e2, false);
                Annotation annotation = documentContext.ActivePage.Annotations.ProcessTrigger(
                    triggerItem2, documentContext.Rotation, documentContext.Scale * Redline.BaseScaleX,
                    documentContext.Scale * Redline.BaseScaleY, Redline.BaseScaleX, Redline.BaseScaleY, SHIFTDown, CTRLDown, ALTDown, documentContext.SelectedInGroupAnnotations);
                if (annotation != null)
                {
                    documentContext.ProcessMultiSelectAnnotation(annotation);
                }
            }
        }

        public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            m_bMouseDownLeft = false;

            // A release that ends a field press is consumed once and the flag is reset, so the
            // next press starts clean.
            if (m_bProcessTrigger)
            {
                m_bProcessTrigger = false;
                return;
            }

            if (AllowTextSelect)
                base.MouseUpLeft(e, pAnnotation);
            else
                MouseUpLeftRectangle(e, pAnnotation);
        }

        public override void MouseDownRight(MouseEventArgs e, Annotation pAnnotation)
        {
            DocumentCanvas documentCanvas = ActiveDocumentCanvas;
            DocumentContext documentContext = documentCanvas.DocumentContext;
            PDFPage curPage = documentContext.ActivePage;

            BBPointF point = documentCanvas.ScreenToPDF(e.Location.ToBB());

            if (curPage != null && documentContext != null)
            {
                // Right clicks use a plain hover hit test instead of trigger processing.
                Annotation foundAnnotation = curPage.Annotations.OverAnnotation(point, documentContext.Rotation,
                    documentContext.Scale * Redline.BaseScaleX, Redline.BaseScaleX);

                if (ValidateFieldType(foundAnnotation))
                {
                    ProcessFieldRightClick(e, documentContext, foundAnnotation);
                }
                else
                {
                    // Right-clicking away from a field clears the active and focused annotation.
                    // In both cases the click then goes on to the fallback selection.
                    documentContext.ActiveAnnotation = null;
                    documentContext.ClearFocusedAnnotation();
                }
            }

            if (AllowTextSelect)
                base.MouseDownRight(e, pAnnotation);
            else
                MouseDownRightRectangle(e, pAnnotation);
        }

        public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
        {
            if (!m_bSingleClick) //Don't need to validate double click if that's what they are doing.
            {
                DocumentContext documentContext = pDocumentCanvas.DocumentContext;
                PDFPage curPage = documentContext.ActivePage;

                BBPointF point = pDocumentCanvas.ScreenToPDF(e.Location.ToBB());
                Annotation foundAnnotation = null;

                if (curPage != null && documentContext != null)
                {
                    BBMouseEventArgs pageMouseArgs = e.ToBB();
                    TriggerItem triggerItem = new TriggerItem(point, TriggerItem.TriggerItemEnu.MouseMove, pageMouseArgs, false);
                    foundAnnotation = curPage.Annotations.ProcessTrigger(triggerItem, documentContext.Rotation,
                        documentContext.Scale*Redline.BaseScaleX, documentContext.Scale*Redline.BaseScaleY,
                        Redline.BaseScaleX, Redline.BaseScaleY, SHIFTDown, CTRLDown, ALTDown, documentContext.SelectedInGroupAnnotations);
                    // Hovering a selectable field shows a control point cursor when one is under
                    // the mouse and the document's security flags allow it, otherwise the move
                    // cursor. Returning skips the fallback hover handling.
                    if (ValidateFieldType(foundAnnotation) && AllowSelect(foundAnnotation))
                    {
                        UnitsManager.Reset(pDocumentCanvas);
                        var cpt = TryGetControlPoint(foundAnnotation, e.Location.ToBB());
                        if (cpt != null && ValidateSecurity(foundAnnotation.Document.DocSecurityFlags))
                        {
                            Cursor cursor = Revu.Application.GetControlPointCursor(cpt);
                            InputManager.SetDocumentViewCursor(cursor);
                        }
                        else
                        {
                            InputManager.SetDocumentViewCursor(CursorManager.MovePointAll);
                        }
                        return;
                    }
                }
            }
            if (AllowTextSelect)
                base.MouseMove(pDocumentCanvas, e, pAnnotation);
            else
                MouseMoveRectangle(pDocumentCanvas, e, pAnnotation);
        }
        
        /// <summary>
        /// Drags that started on a field are ignored, since that press was already handed to the
        /// field logic.
        /// </summary>
        public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            if (m_bProcessTrigger)
                return;

            if (AllowTextSelect)
                base.MouseMoveLeft(e, pAnnotation);
            else
                MouseMoveLeftRectangle(e, pAnnotation);
        }

    }
}
