/*
 * Draws small icon buttons under markup annotations that a registered button supports, and drives
 * them from mouse events. The canvas forwards move, down, up and hover events with the page. Each
 * handler takes the page's AnnotationLock with Monitor.TryEnter, walks the page's annotations,
 * skips any with no supported button or not in view, and hit-tests the boxes from
 * GetAnnotionButtonBox. Hover and press state for each annotation lives in a MarkupButtonState
 * component that is attached to the annotation when first needed. A click is a press on a button
 * followed by a release inside that same box, which runs the button's Execute, while DrawButtons
 * paints each button in its current state on the active page.
 */
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;
using Mirilix.Utilities.GUI.Support;
using Redline.Core;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;

namespace Mirilix.Framework.View.MarkupButtons
{
    /// <summary>
    /// Holds the buttons for all supported annotations
    /// </summary>
    public static class MarkupButtonManager
    {
        /// <summary>
        /// Registered buttons in layout order. Among the buttons an annotation supports, the last
        /// one sits at the right edge of the row and earlier ones extend leftwards. Only the static
        /// constructor fills the list.
        /// </summary>
        private static List<AMarkupButton> _MarkupButtons;

        static MarkupButtonManager()
        {
            _MarkupButtons = new List<AMarkupButton>();

            _MarkupButtons.Add(new MarkupButtonPhoto());
            _MarkupButtons.Add(new MarkupButtonAction());
        }

        /// <summary>
        /// Returns true as soon as one registered button supports the annotation. Every mouse
        /// handler and DrawButtons uses this as its first filter, so an annotation that no button
        /// supports never gets a state component.
        /// </summary>
        public static bool HasButtons(AnnotationMarkup pAnnMarkup)
        {
            foreach(var aMarkupButton in _MarkupButtons)
            {
                if (aMarkupButton.IsSupported(pAnnMarkup))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the bounding box of a button in screen coordinates
        /// </summary>
        /// <param name="pDocumentCanvas">Document Canvas</param>
        /// <param name="pAnnMarkup">Markup annotation will the button will overlap</param>
        /// <param name="pButton">Button</param>
        /// <returns>Empty RectangleF if this button is not supported, otherwise the bounding box of the button</returns>
        public static RectangleF GetAnnotionButtonBox(DocumentCanvas pDocumentCanvas, AnnotationMarkup pAnnMarkup, AMarkupButton pButton)
        {
            // An unsupported button has no place in the row, so callers get an empty rectangle,
            // which contains no point and so never registers a hit.
            if(!pButton.IsSupported(pAnnMarkup))
            {
                return RectangleF.Empty;
            }

            // Get the sorted index of this button
            int i = 0;
            // Position of pButton among the supported buttons only, while i ends as the count of
            // supported buttons, so unsupported buttons leave no gap in the row.
            int? iButtonIndex = null;

            foreach (var aMarkupButton in _MarkupButtons)
            {
                if (aMarkupButton.IsSupported(pAnnMarkup))
                {
                    if (aMarkupButton == pButton)
                    {
                        iButtonIndex = i;
                    }

                    i++;
                }
            }

            // Reached only if pButton reports itself supported but is not an instance in
            // _MarkupButtons, since the match is by reference.
            if (!iButtonIndex.HasValue)
            {
                return RectangleF.Empty;
            }


            int iIconSize = 16.ScaleUIHiRes();
            // iHor, computed next, is the distance from the annotation's right edge back to the
            // button's left edge. Example with a size of 16, a gap of 4 and two supported buttons
            // (i = 2): index 0 gives 2*16 + 1*4 = 36 and spans right-36 to right-20, and index 1
            // gives 1*16 + 0*4 = 16 and spans right-16 to right, leaving a 4-pixel gap between
            // them.
            int iGap = 4.ScaleUIHiRes();

            //Work from right to left
            int iHor = (i - iButtonIndex.Value) * iIconSize + (i - iButtonIndex.Value - 1) * iGap;

            AnnotationFreeText aft = pAnnMarkup as AnnotationFreeText;

            // Ungrouped free-text callouts take their edge from the four corners of the annotation
            // rectangle, passed through ThroughTheAAMatrix and re-bounded, then converted with
            // PDFToScreen. All other markups use the draw buffer's exact screen bounds.
            if (aft != null
                && aft.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCallout
                && !aft.IsGrouped)
            {
                //This is a callout, we need to find the true edge

                var pdfRectangle = aft.RectangleF;
                PointF[] pPoints = pdfRectangle.RectangleFToPointFArray();
                aft.ThroughTheAAMatrix(pPoints);

                // The bounding box of the transformed corners stays axis-aligned even if the
                // matrix rotates or skews the corners.
                pdfRectangle = pPoints.FindBoundingBoxPoints();

                var bounds = pDocumentCanvas.PDFToScreen(pdfRectangle);
                
                // The box sits one gap below the bottom edge, with its left side iHor back from
                // the right edge.
                return new RectangleF(bounds.Right - iHor, bounds.Bottom + iGap, iIconSize, iIconSize);
            }

        RectangleF annBounds = pDocumentCanvas.DrawBuffer.ScreenBoundsExact(pAnnMarkup);

            return new RectangleF(annBounds.Right - iHor, annBounds.Bottom + iGap, iIconSize, iIconSize);
        }

        /// <summary>
        /// Called when the mouse is moved
        /// </summary>
        /// <param name="pDocumentCanvas">Document Canvas that is hosting this page</param>
        /// <param name="pPage">Current Page being viewed</param>
        /// <param name="pMousePoint">Mouse position</param>
        /// <returns>True if the action is supported by a button, false otherwise</returns>
        public static bool ProcessMouseMove(DocumentCanvas pDocumentCanvas, Page pPage, Point pMousePoint)
        {
            var drawBuffer = pDocumentCanvas.DrawBuffer;
            // Set when any annotation's button claims the mouse. The loop still goes on over later
            // annotations so their stale hover state is cleared.
            bool bHandled = false;

            // Returns false without touching any state when another thread holds the page's
            // AnnotationLock, because TryEnter does not wait.
            if (Monitor.TryEnter(pPage.AnnotationLock))
            {
                try
                {
                    foreach (var ann in pPage.AnnotationsWithRemote)
                    {
                        AnnotationMarkup aMarkup = ann as AnnotationMarkup;

                        if (aMarkup != null && HasButtons(aMarkup) && drawBuffer.IsInView(aMarkup))
                        {
                            bool bInvalidate = false;
                            bool bClaimed = false;

                            try
                            {
                                var mbs = aMarkup.GetComponent<MarkupButtonState>();

                                foreach (var aMarkupButton in _MarkupButtons)
                                {
                                    if (aMarkupButton.IsSupported(aMarkup))
                                    {
                                        bool bInBox = false;

                                        // State is attached on the first supported button, so
                                        // every annotation that reaches the reset below has one.
                                        if (mbs == null)
                                        {
                                            mbs = new MarkupButtonState();
                                            aMarkup.AttachComponent(mbs);
                                        }

                                        // Hit-test only when no button is active, or when this
                                        // button is active but not pressed. When a different
                                        // button is active, this one is skipped. A pressed active
                                        // button is claimed by the else branch wherever the mouse
                                        // is, so dragging off a pressed button keeps its cursor
                                        // and claim until release.
                                        if ((mbs.ActiveButton == aMarkupButton && mbs.ButtonState != ButtonStateEnu.MouseDown) || mbs.ActiveButton == null)
                                        {
                                            RectangleF buttonBounds = GetAnnotionButtonBox(pDocumentCanvas, aMarkup, aMarkupButton);

                                            if (buttonBounds.Contains(pMousePoint))
                                            {
                                                bInBox = true;
                                                mbs.ButtonState = ButtonStateEnu.MouseOver;
                                                mbs.ActiveButton = aMarkupButton;
                                                bInvalidate = true;
                                            }
                                        }
                                        else if (mbs.ActiveButton == aMarkupButton)
                                        {
                                            bInBox = true;
                                        }


                                        // The first claiming button sets the canvas cursor and
                                        // stops the scan for this annotation.
                                        if (bInBox)
                                        {
                                            InputManager.SetDocumentViewCursor(aMarkupButton.Cursor);
                                            bHandled = true;
                                            bClaimed = true;
                                            break;
                                        }
                                    }
                                }


                                // Nothing claimed, so the annotation drops back to Normal with no
                                // active button, repainting only if the state actually changed.
                                if (!bClaimed && mbs != null)
                                {
                                    if (mbs.ActiveButton != null || mbs.ButtonState != ButtonStateEnu.Normal)
                                    {
                                        mbs.ActiveButton = null;
                                        mbs.ButtonState = ButtonStateEnu.Normal;
                                        bInvalidate = true;
                                    }
                                }
                            }
                            finally
                            {
                                // Runs in finally, so the repaint also happens if a hit test
                                // throws. It invalidates every supported button of the annotation,
                                // inflated by 2 pixels to cover the outline, because the
                                // previously active and newly active buttons may differ.
                                if (bInvalidate)
                                {
                                    foreach (var aMarkupButton in _MarkupButtons)
                                    {
                                        if (aMarkupButton.IsSupported(aMarkup))
                                        {
                                            RectangleF buttonBounds = GetAnnotionButtonBox(pDocumentCanvas, aMarkup, aMarkupButton);
                                            buttonBounds.Inflate(2, 2);

                                            pDocumentCanvas.Invalidate(Rectangle.Round(buttonBounds));
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
                finally
                {
                    Monitor.Exit(pPage.AnnotationLock);
                }
            }

            return bHandled;
        }

        /// <summary>
        /// Called when the mouse button is down
        /// </summary>
        /// <param name="pDocumentCanvas">Document Canvas that is hosting this page</param>
        /// <param name="pPage">Current Page being viewed</param>
        /// <param name="pMousePoint">Mouse position</param>
        /// <returns>True if the action is supported by a button, false otherwise</returns>
        public static bool ProcessMouseDown(DocumentCanvas pDocumentCanvas, Page pPage, Point pMousePoint)
        {
            // The first annotation in page order whose supported button box contains the point
            // takes the press. That button becomes active in the MouseDown state and the method
            // returns true, while other annotations keep whatever state they had.
            if (Monitor.TryEnter(pPage.AnnotationLock))
            {
                try
                {
                    var drawBuffer = pDocumentCanvas.DrawBuffer;

                    foreach (var ann in pPage.AnnotationsWithRemote)
                    {
                        AnnotationMarkup aMarkup = ann as AnnotationMarkup;

                        if (aMarkup != null && HasButtons(aMarkup) && drawBuffer.IsInView(aMarkup))
                        {
                            bool bInvalidate = false;

                            try
                            {
                                foreach (var aMarkupButton in _MarkupButtons)
                                {
                                    if (aMarkupButton.IsSupported(aMarkup))
                                    {
                                        RectangleF buttonBounds = GetAnnotionButtonBox(pDocumentCanvas, aMarkup, aMarkupButton);

                                        if (buttonBounds.Contains(pMousePoint))
                                        {
                                            MarkupButtonState mbs = aMarkup.GetComponent<MarkupButtonState>();

                                            if (mbs == null)
                                            {
                                                mbs = new MarkupButtonState();
                                                aMarkup.AttachComponent(mbs);
                                            }

                                            mbs.ActiveButton = aMarkupButton;
                                            mbs.ButtonState = ButtonStateEnu.MouseDown;
                                            bInvalidate = true;
                                            // The finally block still runs on this return, so the
                                            // annotation's buttons are repainted in the pressed
                                            // state before the lock is released.
                                            return true;
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                if (bInvalidate)
                                {
                                    foreach (var aMarkupButton in _MarkupButtons)
                                    {
                                        if (aMarkupButton.IsSupported(aMarkup))
                                        {
                                            RectangleF buttonBounds = GetAnnotionButtonBox(pDocumentCanvas, aMarkup, aMarkupButton);
                                            buttonBounds.Inflate(2, 2);

                                            pDocumentCanvas.Invalidate(Rectangle.Round(buttonBounds));
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
                finally
                {
                    Monitor.Exit(pPage.AnnotationLock);
                }
            }

            // False when the lock was busy or when no button box contains the point.
            return false;
        }

        /// <summary>
        /// Called when the mouse button is up
        /// </summary>
        /// <param name="pDocumentCanvas">Document Canvas that is hosting this page</param>
        /// <param name="pPage">Current Page being viewed</param>
        /// <param name="pMousePoint">Mouse position</param>
        /// <returns>True if the action is supported by a button, false otherwise</returns>
        public static bool ProcessMouseUp(DocumentCanvas pDocumentCanvas, Page pPage, Point pMousePoint)
        {
            if (Monitor.TryEnter(pPage.AnnotationLock))
            {
                try
                {
                    var drawBuffer = pDocumentCanvas.DrawBuffer;

                    foreach (var ann in pPage.AnnotationsWithRemote)
                    {
                        AnnotationMarkup aMarkup = ann as AnnotationMarkup;

                        if (aMarkup != null && HasButtons(aMarkup) && drawBuffer.IsInView(aMarkup))
                        {
                            foreach (var aMarkupButton in _MarkupButtons)
                            {
                                if (aMarkupButton.IsSupported(aMarkup))
                                {
                                    MarkupButtonState mbs = aMarkup.GetComponent<MarkupButtonState>();

                                    // Creates state for annotations that were never hovered or
                                    // pressed, which then fail the active-button test below.
                                    if (mbs == null)
                                    {
                                        mbs = new MarkupButtonState();
                                        aMarkup.AttachComponent(mbs);
                                    }

                                    // Only the last hovered or pressed button is considered. Its
                                    // state resets to Normal and its box is repainted whether or
                                    // not the release falls inside it.
                                    if (mbs.ActiveButton == aMarkupButton)
                                    {
                                        RectangleF buttonBounds = GetAnnotionButtonBox(pDocumentCanvas, aMarkup, aMarkupButton);

                                        mbs.ActiveButton = null;
                                        mbs.ButtonState = ButtonStateEnu.Normal;

                                        RectangleF invalidate = buttonBounds;
                                        invalidate.Inflate(2, 2);

                                        pDocumentCanvas.Invalidate(Rectangle.Round(invalidate));

                                        // Releasing outside the box cancels the click. Inside it,
                                        // Execute runs while the page's AnnotationLock is still
                                        // held, and the search stops at this first executed
                                        // button.
                                        if (buttonBounds.Contains(pMousePoint))
                                        {
                                            aMarkupButton.Execute(pDocumentCanvas, aMarkup);
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(pPage.AnnotationLock);
                }
            }

            return false;
        }


        /// <summary>
        /// Returns true if a tooltip should be shown.
        /// </summary>
        /// <param name="pDocumentCanvas">Document Canvas that is hosting this page</param>
        /// <param name="pPage">Current Page being viewed</param>
        /// <param name="pMousePoint">Mouse position</param>
        /// <param name="pToolTip">Tooltip text to be shown</param>
        /// <returns>True if the tooltip should be shown, false otherwise</returns>
        public static bool TryProcessMouseHover(DocumentCanvas pDocumentCanvas, Page pPage, Point pMousePoint, out string pToolTip)
        {
            pToolTip = null;

            // Every supported button box that contains the point assigns its tooltip, so when
            // boxes of different annotations overlap, the last one in page and button order wins.
            if (Monitor.TryEnter(pPage.AnnotationLock))
            {
                try
                {
                    var drawBuffer = pDocumentCanvas.DrawBuffer;

                    foreach (var ann in pPage.AnnotationsWithRemote)
                    {
                        AnnotationMarkup aMarkup = ann as AnnotationMarkup;

                        if (aMarkup != null && HasButtons(aMarkup) && drawBuffer.IsInView(aMarkup))
                        {
                            foreach (var aMarkupButton in _MarkupButtons)
                            {
                                if (aMarkupButton.IsSupported(aMarkup))
                                {
                                    RectangleF buttonBounds = GetAnnotionButtonBox(pDocumentCanvas, aMarkup, aMarkupButton);

                                    if (buttonBounds.Contains(pMousePoint))
                                    {
                                        pToolTip = aMarkupButton.GetToolTip(aMarkup);
                                    }
                                }
                            }
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(pPage.AnnotationLock);
                }
            }

            // A busy lock, no hit, or a null or empty tooltip all return false.
            return !string.IsNullOrEmpty(pToolTip);
        }

        /// <summary>
        /// Called during the page renders to draws the buttons around the annotations with buttons.
        /// </summary>
        /// <param name="pDocumentCanvas">Document Canvas that is hosting this page</param>
        /// <param name="pPage">Current Page being viewed</param>
        /// <param name="pGraphics">Graphics context</param>
        public static void DrawButtons(DocumentCanvas pDocumentCanvas, Page pPage, APDFGraphics pGraphics)
        {
            // Buttons are drawn only for the canvas's active page; any other page rendered through
            // this method shows none.
            if (pPage == pDocumentCanvas.DocumentContext.ActivePage)
            {
                // The smoothing and pixel offset modes are saved here and restored after the loop,
                // so the caller's graphics settings are the same once drawing finishes.
                SmoothingMode eSmoothingMode = pGraphics.SmoothingMode;
                PixelOffsetMode ePixelOffMode = pGraphics.PixelOffsetMode;

                pGraphics.SmoothingMode = SmoothingMode.None;
                pGraphics.PixelOffsetMode = PixelOffsetMode.Default;

                foreach (var ann in pPage.AnnotationsWithRemote)
                {
                    AnnotationMarkup aMarkup = ann as AnnotationMarkup;

                    if (aMarkup != null && HasButtons(aMarkup) && pDocumentCanvas.DrawBuffer.IsInView(aMarkup))
                    {
                        var mbs = aMarkup.GetComponent<MarkupButtonState>();

                        // DrawButtons can run before any mouse event has reached this annotation,
                        // so it attaches the state component itself.
                        if (mbs == null)
                        {
                            mbs = new MarkupButtonState();
                            aMarkup.AttachComponent(mbs);
                        }

                        foreach (var aMarkupButton in _MarkupButtons)
                        {
                            if (aMarkupButton.IsSupported(aMarkup))
                            {
                                var bActive = aMarkup.Action;

                                // The box is rounded to whole pixels. The float copy is used for
                                // the background and outline, and the integer copy, shrunk by the
                                // scaled 2 pixels on each side, becomes the icon area handed to
                                // Paint.
                                var iButtonBounds = Rectangle.Round(GetAnnotionButtonBox(pDocumentCanvas, aMarkup, aMarkupButton));
                                var aButtonBounds = (RectangleF)iButtonBounds;

                                var iInflate = (-2).ScaleUIHiRes();
                                iButtonBounds.Inflate(iInflate, iInflate);

                                IPDFPen pOutlinePen = null;

                                ButtonStateEnu eState = ButtonStateEnu.Normal;

                                // Only the active button shows its stored state; every other
                                // button draws as Normal.
                                if (aMarkupButton == mbs.ActiveButton)
                                {
                                    eState = mbs.ButtonState;
                                }

                                // MouseOver and MouseDown share the same blue outline, while
                                // Normal and any other value use gray.
                                switch (eState)
                                {
                                    case ButtonStateEnu.Normal:
                                    default:
                                        pOutlinePen = pGraphics.CreatePen(PDFColors.Gray);
                                        break;

                                    case ButtonStateEnu.MouseOver:
                                        pOutlinePen = pGraphics.CreatePen(PDFColors.BB_BLUE10);
                                        break;

                                    case ButtonStateEnu.MouseDown:
                                        pOutlinePen = pGraphics.CreatePen(PDFColors.BB_BLUE10);
                                        break;
                                }


                                // The order matters: background first, then the icon, then the
                                // outline on top so the icon cannot cover it. Both the brush and
                                // the pen are disposed for each button.
                                using (IPDFBrush pBackBrush = pGraphics.CreateBrush(ColorUtil.BB_COLOR_TABLE.Control))
                                {
                                    pGraphics.FillRectangle(pBackBrush, aButtonBounds);
                                    aMarkupButton.Paint(pGraphics, pOutlinePen, iButtonBounds);
                                    pGraphics.DrawRectangle(pOutlinePen, aButtonBounds);
                                }
                                pOutlinePen.Dispose();
                            }
                        }
                    }
                }

                pGraphics.SmoothingMode = eSmoothingMode;
                pGraphics.PixelOffsetMode = ePixelOffMode;
            }
        }

        #region MarkupButtonState

        /// <summary>
        /// Hover and press state for one annotation, shared by the mouse handlers and DrawButtons
        /// through the annotation's components. ActiveButton is null when no button is hovered or
        /// pressed, and ButtonState is then Normal.
        /// </summary>
        private class MarkupButtonState : IAnnotationMarkupComponent
        {
            private ButtonStateEnu _Button;
            private AMarkupButton _ActiveButton;

            internal MarkupButtonState()
            {
                _Button = ButtonStateEnu.Normal;
                _ActiveButton = null;
            }

            public ButtonStateEnu ButtonState
            {
                get { return _Button; }
                set { _Button = value; }
            }

            public AMarkupButton ActiveButton
            {
                get { return _ActiveButton; }
                set { _ActiveButton = value; }
            }
        }

        #endregion MarkupButtonState
    }
}
