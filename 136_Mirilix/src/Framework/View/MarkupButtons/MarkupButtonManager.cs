/*
 * Provides the small clickable buttons drawn under markup annotations on a document canvas and
 * routes mouse input to them. A static, ordered list of button objects is filtered per annotation
 * with IsSupported. GetAnnotionButtonBox lays the supported buttons out right-aligned in a row
 * below the annotation's screen rectangle. Hover and press state for each annotation lives in a
 * MarkupButtonState component, attached to the annotation when first needed; the mouse-move,
 * mouse-down and mouse-up handlers update it and DrawButtons reads it to pick the outline colour.
 * A press becomes a click only when mouse-up finds the same button still active and the pointer
 * still inside its box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using System.Windows.Forms;

using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.PDF;
using DradeZa.PDFGraphicsWin.GDI;

namespace Mirilix.Framework.View.MarkupButtons
{
    /// <summary>
    /// Every method here walks the same static button list, so a button's position in that list
    /// fixes its layout slot and the order in which it is hit-tested and drawn.
    /// </summary>
    public static class MarkupButtonManager
    {
        #region MarkupButtonState...
        /// <summary>
        /// Interaction state for one annotation's buttons, stored on the annotation through
        /// AttachComponent so it persists between mouse events; a single ActiveButton field means
        /// at most one of that annotation's buttons is engaged at a time.
        /// </summary>
        private class MarkupButtonState : DradeZa.Annotations.IAnnotationMarkupComponent
        {            
            /// <summary>
            /// Normal, MouseOver or MouseDown; it only applies to the button held in
            /// _active_recurring_button, and DrawButtons paints every other button as Normal.
            /// </summary>
            private ButtonStateEnu _apply_to_recurring_options;
            /// <summary>
            /// The hovered or pressed button, compared by reference against the entries of
            /// _markup_buttons; null means none of this annotation's buttons is engaged.
            /// </summary>
            private AMarkupButton  _active_recurring_button;

            internal MarkupButtonState()
            {
                _apply_to_recurring_options = ButtonStateEnu.Normal;
                _active_recurring_button    = null;
            }
            public ButtonStateEnu ButtonState
            {
                get { return this._apply_to_recurring_options; }
                set { this._apply_to_recurring_options = value; }
            }

            public AMarkupButton ActiveButton
            {
                get { return this._active_recurring_button; }
                set { this._active_recurring_button = value; }
            }
        }
        #endregion

        #region Internals

        /// <summary>
        /// Filled once in the static constructor and not changed afterwards, so the same button
        /// objects serve all annotations and canvases.
        /// </summary>
        private static List<AMarkupButton> _markup_buttons; 

        static MarkupButtonManager()
        {
            _markup_buttons = new List<AMarkupButton>();

            // Order matters: a button earlier in the list is laid out further left, so the photo
            // button sits to the left of the action button when an annotation supports both.
            _markup_buttons.Add(new MarkupButtonPhoto());
            _markup_buttons.Add(new MarkupButtonAction());
        }
        #endregion

        #region Public...
        /// <summary>
        /// Returns true as soon as one registered button supports the annotation; the mouse and
        /// draw methods use it to skip annotations that would show nothing.
        /// </summary>
        public static bool HasButtons(DradeZa.Annotations.AnnotationMarkup pAnnMarkup)
        {
            foreach (AMarkupButton button in _markup_buttons)
            {
                if (button.IsSupported(pAnnMarkup))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gives the screen rectangle of one button for one annotation, or BBRectangleF.Empty when
        /// the button does not apply, so the callers' hit tests fail for it.
        /// </summary>
        public static BBRectangleF GetAnnotionButtonBox(DocumentCanvas pDocumentCanvas, DradeZa.Annotations.AnnotationMarkup pAnnMarkup, AMarkupButton pButton)
        {
            if (!pButton.IsSupported(pAnnMarkup))
            {
                return BBRectangleF.Empty;
            }

            // Counts the supported buttons and records the slot of pButton among them only, so
            // unsupported buttons leave no gaps in the row.
            int supported_count = 0;
            int? index          = null;
            foreach (AMarkupButton button in _markup_buttons)
            {
                if (button.IsSupported(pAnnMarkup))
                {
                    if (object.ReferenceEquals(button, pButton))
                    {
                        index = supported_count;
                    }
                    ++supported_count;
                }
            }
            if (!index.HasValue)
            {
                return BBRectangleF.Empty;
            }

            int box_width        = FormsUtil.ScaleUIHiRes(16);
            int inter_box_offset = FormsUtil.ScaleUIHiRes(4);
            // Distance from the annotation's right edge to the button's left edge. Example with a
            // scaled width of 16, a gap of 4 and two supported buttons: slot 0 gives 2*16 + 1*4 =
            // 36, spanning Right-36 to Right-20; slot 1 gives 1*16 + 0*4 = 16, spanning Right-16
            // to Right, so the last button ends flush with the edge and neighbours are 4 apart.
            int box_offset       = ((supported_count - index.Value) * box_width) + (((supported_count - index.Value) - 1) * inter_box_offset);

            DradeZa.Annotations.AnnotationFreeText cloud = pAnnMarkup as DradeZa.Annotations.AnnotationFreeText;
            // Because && binds tighter than ||, this matches a free-text annotation that is either
            // of type None and not grouped, or one for which IsValidCloud9 holds.
            if (cloud != null && (cloud.FreeTextType == DradeZa.Annotations.AnnotationFreeText.FreeTextTypeEnu.None && 
                !cloud.IsGrouped || cloud.IsValidCloud9()))
            {
                // For these free-text annotations the rectangle's four corners go through
                // ThroughTheAAMatrix and are re-bounded, so a transformed shape still yields an
                // axis-aligned box before conversion from PDF to screen space.
                BBRectangleF cloud_rect = cloud.RectangleF;
                BBPointF[] cloud_point = GraphicUtil.RectangleFToPointFArray(cloud_rect);
                cloud.ThroughTheAAMatrix(cloud_point);
                cloud_rect = GraphicUtil.FindBoundingBoxPoints(cloud_point);
                cloud_rect = pDocumentCanvas.PDFToScreen(cloud_rect);
                // The row is placed one gap past the Bottom edge of the converted rectangle, with
                // square boxes of the scaled width.
                return new BBRectangleF(cloud_rect.Right - box_offset, cloud_rect.Bottom + inter_box_offset, box_width, box_width);
            }

            // All other markups use the screen rectangle the draw buffer already holds.
            BBRectangleF rtn = pDocumentCanvas.DrawBuffer.GetAnnotationScreenRectangle(pAnnMarkup);
            return new BBRectangleF(rtn.Right - box_offset, rtn.Bottom + inter_box_offset, box_width, box_width);
        }
        /// <summary>
        /// Updates hover state as the pointer moves, sets the document view cursor for the button
        /// under or holding the pointer, and returns true when some button claimed the pointer.
        /// </summary>
        public static bool ProcessMouseMove(DocumentCanvas pDocumentCanvas, DradeZa.Page pPage, System.Drawing.Point pMousePoint)
        {                        
            DrawBuffer buffer = pDocumentCanvas.DrawBuffer;                                    

            // Stays false unless the handler given to TryLock runs and a button claims the
            // pointer; the lambda writes this captured local.
            bool rtn = false;
            pPage.TryLock(0, new DradeZa.Handler(() =>
            {                
                foreach (DradeZa.Annotations.Annotation iterator in pPage.Annotations.AnnotationsWithRemote)
                {
                    DradeZa.Annotations.AnnotationMarkup annotation = iterator as DradeZa.Annotations.AnnotationMarkup;
                    // Non-markups, markups without buttons and markups the draw buffer reports as
                    // not visible are skipped, matching what DrawButtons paints.
                    if (annotation != null && HasButtons(annotation) && buffer.IsMarkupVisible(annotation))
                    {
                        bool needs_update = false;
                        bool claimed = false;
                        try
                        {
                            MarkupButtonState state = annotation.GetComponent<MarkupButtonState>();

                            foreach (AMarkupButton button in _markup_buttons)
                            {
                                if (button.IsSupported(annotation))
                                {
                                    bool is_active = false;
                                    if (state == null)
                                    {
                                        state = new MarkupButtonState();
                                        annotation.AttachComponent(state);
                                    }

                                    // Hit testing happens when no button is engaged, or when this
                                    // button is engaged by hover only. A pressed button is not
                                    // re-tested, so it keeps its MouseDown state while the pointer
                                    // is dragged outside.
                                    if ((object.ReferenceEquals(state.ActiveButton, button) && (state.ButtonState != ButtonStateEnu.MouseDown)) || state.ActiveButton == null)
                                    {
                                        BBRectangleF box = GetAnnotionButtonBox(pDocumentCanvas, annotation, button);
                                        if (box.Contains(pMousePoint.ToBB()))
                                        {
                                            is_active = true;
                                            // Entering a box makes this button the annotation's
                                            // MouseOver button and flags a repaint.
                                            state.ButtonState = ButtonStateEnu.MouseOver;
                                            state.ActiveButton = button;
                                            needs_update = true;
                                        }
                                    }
                                    else if (object.ReferenceEquals(state.ActiveButton, button))
                                    {
                                        // The pressed button keeps the pointer, and its cursor,
                                        // even outside its box until ProcessMouseUp releases it.
                                        is_active = true;
                                    }

                                    if (is_active)
                                    {
                                        Redline.Core.InputManager.SetDocumentViewCursor(button.Cursor);
                                        rtn = true;
                                        claimed = true;
                                    }
                                }
                            }

                            // When no button on this annotation claimed the pointer, leftover
                            // hover state is cleared; a press cannot reach here because the
                            // pressed button always sets claimed.
                            if (!claimed && state != null)
                            {
                                if (state.ActiveButton!= null || state.ButtonState != ButtonStateEnu.Normal)
                                {
                                    state.ActiveButton = null;
                                    state.ButtonState = ButtonStateEnu.Normal;
                                    needs_update = true;
                                }
                            }
                        }
                        finally
                        {
                            // In finally so a state change is repainted even if hit testing
                            // throws; all supported boxes are invalidated because both the
                            // previous and the new active button may change colour.
                            if (needs_update)
                            {
                                foreach (AMarkupButton button in _markup_buttons)
                                {
                                    if (button.IsSupported(annotation))
                                    {
                                        BBRectangleF  old_box = GetAnnotionButtonBox(pDocumentCanvas, annotation, button);
                                        // Grows the box by 2 so the outline drawn on its border
                                        // lies inside the invalidated area.
                                        old_box.Inflate(2, 2);
                                        pDocumentCanvas.Invalidate(System.Drawing.Rectangle.Round(old_box.ToGDI()));
                                    }
                                }
                            }
                        }
                    }
                }
            }));
            // Any claiming annotation on the page sets rtn, so true means at least one button has
            // the pointer.
            return rtn;
        }
        /// <summary>
        /// Marks every supported button under the pointer as pressed, on each annotation where that
        /// holds, and returns true if any was hit; the click itself only runs in ProcessMouseUp.
        /// </summary>
        public static bool ProcessMouseDown(DocumentCanvas pDocumentCanvas, DradeZa.Page pPage, System.Drawing.Point pMousePoint)
        {
            bool rtn = false;
            pPage.TryLock(0, new DradeZa.Handler(() =>
            {
                DrawBuffer buffer = pDocumentCanvas.DrawBuffer;

                foreach (DradeZa.Annotations.Annotation iterator in pPage.Annotations.AnnotationsWithRemote)
                {
                    DradeZa.Annotations.AnnotationMarkup annotation = iterator as DradeZa.Annotations.AnnotationMarkup;
                    if (annotation != null && HasButtons(annotation) && buffer.IsMarkupVisible(annotation))
                    {
                        bool needs_update = false;
                        try
                        {
                            foreach (AMarkupButton button in _markup_buttons)
                            {
                                if (button.IsSupported(annotation))
                                {
                                    BBRectangleF box = GetAnnotionButtonBox(pDocumentCanvas, annotation, button);
                                    if (box.Contains(pMousePoint.ToBB()))
                                    {
                                        MarkupButtonState state = annotation.GetComponent<MarkupButtonState>();
                                        if (state == null)
                                        {
                                            state = new MarkupButtonState();
                                            annotation.AttachComponent(state);
                                        }

                                        // Pressing replaces any hovered button as the active one,
                                        // so ProcessMouseMove stops hit testing it until release.
                                        state.ActiveButton = button;
                                        state.ButtonState = ButtonStateEnu.MouseDown;
                                        needs_update = true;
                                        rtn = true;
                                    }
                                }
                            }
                        }
                        finally
                        {
                            // Repaints all of the annotation's button boxes so the pressed outline
                            // shows.
                            if (needs_update)
                            {
                                foreach (AMarkupButton button in _markup_buttons)
                                {
                                    if (button.IsSupported(annotation))
                                    {
                                        BBRectangleF old_box = GetAnnotionButtonBox(pDocumentCanvas, annotation, button);
                                        old_box.Inflate(2, 2);
                                        pDocumentCanvas.Invalidate(System.Drawing.Rectangle.Round(old_box.ToGDI()));
                                    }
                                }
                            }
                        }
                    }
                }
            }));
            return rtn;
        }
        /// <summary>
        /// Completes a click: each annotation's active button is released and, only if the pointer
        /// is still inside its box, executed. Returns true when some button ran.
        /// </summary>
        public static bool ProcessMouseUp(DocumentCanvas pDocumentCanvas, DradeZa.Page pPage, System.Drawing.Point pMousePoint)
        {
            bool rtn = false;
            pPage.TryLock(0, new DradeZa.Handler(() =>
            {
                DrawBuffer buffer = pDocumentCanvas.DrawBuffer;

                foreach (DradeZa.Annotations.Annotation iterator in pPage.Annotations.AnnotationsWithRemote)
                {
                    DradeZa.Annotations.AnnotationMarkup annotation = iterator as DradeZa.Annotations.AnnotationMarkup;
                    if (annotation != null && HasButtons(annotation) && buffer.IsMarkupVisible(annotation))
                    {
                        foreach (AMarkupButton button in _markup_buttons)
                        {
                            if (button.IsSupported(annotation))
                            {
                                MarkupButtonState state = annotation.GetComponent<MarkupButtonState>();
                                if (state == null)
                                {
                                    state = new MarkupButtonState();
                                    annotation.AttachComponent(state);
                                }
                                
                                // The match is on ActiveButton alone, whatever ButtonState holds,
                                // so a button made active by hover is also released here.
                                if (object.ReferenceEquals(state.ActiveButton, button))
                                {
                                    BBRectangleF box = GetAnnotionButtonBox(pDocumentCanvas, annotation, button);

                                    // State is reset and the box invalidated before Execute, so
                                    // the button repaints as Normal; Execute runs while still
                                    // inside the TryLock handler.
                                    state.ActiveButton = null;
                                    state.ButtonState = ButtonStateEnu.Normal;
                                    BBRectangleF old_box = box;
                                    old_box.Inflate(2, 2);
                                    pDocumentCanvas.Invalidate(System.Drawing.Rectangle.Round(old_box.ToGDI()));

                                    // Releasing outside the box drops the press without executing.
                                    if (box.Contains(pMousePoint.ToBB()))
                                    {
                                        button.Execute(pDocumentCanvas, annotation);
                                        rtn = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }));            
            return rtn;
        }

        /// <summary>
        /// Finds the tooltip of the button under the pointer; where several annotations or buttons
        /// overlap at the point, the last one checked wins. Returns false, with a null or empty
        /// pToolTip, when there is none.
        /// </summary>
        public static bool TryProcessMouseHover(DocumentCanvas pDocumentCanvas, 
                                                DradeZa.Page pPage, System.Drawing.Point pMousePoint, out string pToolTip)
        {
            string tool_tip = null;
            pPage.TryLock(0, new DradeZa.Handler(() =>
            {
                DrawBuffer buffer = pDocumentCanvas.DrawBuffer;

                foreach (DradeZa.Annotations.Annotation iterator in pPage.Annotations.AnnotationsWithRemote)
                {
                    DradeZa.Annotations.AnnotationMarkup annotation = iterator as DradeZa.Annotations.AnnotationMarkup;
                    if (annotation != null && HasButtons(annotation) && buffer.IsMarkupVisible(annotation))
                    {
                        foreach (AMarkupButton button in _markup_buttons)
                        {
                            if (button.IsSupported(annotation))
                            {
                                BBRectangleF box = GetAnnotionButtonBox(pDocumentCanvas, annotation, button);
                                if (box.Contains(pMousePoint.ToBB()))
                                {
                                    tool_tip = button.GetToolTip(annotation);
                                }
                            }
                        }
                    }
                }
            }));
            // Assigned outside the lambda because C# does not let a lambda capture an out
            // parameter.
            pToolTip = tool_tip;
            return !string.IsNullOrEmpty(pToolTip);
        }

        /// <summary>
        /// Paints the buttons of every visible markup, but only when pPage is the document
        /// context's active page.
        /// </summary>
        public static void DrawButtons(DocumentCanvas pDocumentCanvas, DradeZa.Page pPage, APDFGraphics pGraphics)
        {
            if (object.ReferenceEquals(pPage, pDocumentCanvas.DocumentContext.ActivePage))
            {
                // The graphics modes are saved here and restored after the loop, so drawing that
                // follows keeps the caller's settings.
                PDFSmoothingMode smooting_mode = pGraphics.SmoothingMode;
                PDFPixelOffsetMode pixel_offset_mode = pGraphics.PixelOffsetMode;

                pGraphics.SmoothingMode = PDFSmoothingMode.AntiAlias;
                pGraphics.PixelOffsetMode = PDFPixelOffsetMode.None;

                foreach (DradeZa.Annotations.Annotation iterator in pPage.Annotations.AnnotationsWithRemote)
                {
                    DradeZa.Annotations.AnnotationMarkup annotation = iterator as DradeZa.Annotations.AnnotationMarkup;
                    if (annotation != null && HasButtons(annotation) && pDocumentCanvas.DrawBuffer.IsMarkupVisible(annotation))
                    {
                        // Attaching empty state here as well means later mouse handlers find the
                        // component already in place.
                        MarkupButtonState state = annotation.GetComponent<MarkupButtonState>();
                        if (state == null)
                        {
                            state = new MarkupButtonState();
                            annotation.AttachComponent(state);
                        }
                        foreach (AMarkupButton button in _markup_buttons)
                        {
                            if (button.IsSupported(annotation))
                            {
                                DradeZa.Actions.BSIActionItem action_type = annotation.Action;
                                // The box is rounded to whole pixels; clip_rect keeps the full
                                // square for background and border, while box is shrunk by the
                                // scaled 2 to leave a margin around the icon.
                                BBRectangle box = BBRectangle.Round(GetAnnotionButtonBox(pDocumentCanvas, annotation, button));
                                BBRectangleF clip_rect = box;
                                box.Inflate(FormsUtil.ScaleUIHiRes(-2), FormsUtil.ScaleUIHiRes(-2));

                                DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFPen pen_outline = null;
                                // Only the annotation's active button shows its stored state;
                                // other buttons get the black Normal outline, while hover and
                                // press both use dark blue.
                                ButtonStateEnu state_to_paint = ButtonStateEnu.Normal;
                                if (object.ReferenceEquals(button, state.ActiveButton))
                                {
                                    state_to_paint = state.ButtonState;
                                }

                                switch (state_to_paint)
                                {
                                    case ButtonStateEnu.Normal:
                                        {
                                            pen_outline = pGraphics.CreatePen(DradeZa.PDFGraphics.Rendering.PDFColors.Black);
                                        }
                                        break;
                                    case ButtonStateEnu.MouseOver:
                                        {
                                            pen_outline = pGraphics.CreatePen(DradeZa.PDFGraphics.Rendering.PDFColors.DarkBlue);
                                        }
                                        break;
                                    case ButtonStateEnu.MouseDown:
                                        {
                                            pen_outline = pGraphics.CreatePen(DradeZa.PDFGraphics.Rendering.PDFColors.DarkBlue);
                                        }
                                        break;
                                }

                                // Drawing order is background fill, then the button's own icon in
                                // the inner box, then the outline on top so the icon cannot cover
                                // it.
                                using (var brush = pGraphics.CreateBrush(ColorUtil.BB_COLOR_TABLE.ControlLight.ToBBColor()))
                                {
                                    pGraphics.FillRectangle(brush, clip_rect);

                                    button.Paint(pGraphics, pen_outline, box);

                                    pGraphics.DrawRectangle(pen_outline, clip_rect);
                                }
                                // The pen is created for each button and released once that button
                                // is drawn.
                                pen_outline.Dispose();
                            }
                        }
                    }
                }

                pGraphics.SmoothingMode = smooting_mode;
                pGraphics.PixelOffsetMode = pixel_offset_mode;
            }
        }
        #endregion 
    }
}
