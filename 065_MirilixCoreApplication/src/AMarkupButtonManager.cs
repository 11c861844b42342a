/*
 * Draws a row of square buttons just past the bottom-right corner of each markup annotation on a
 * page, and hit-tests clicks and mouse moves against those buttons. DrawButtons, ButtonPressed and
 * ProcessMouseMove each walk the page's AnnotationsWithRemote, keep the markups for which at least
 * one button IsSupported, and get each button's screen rectangle from GetAnnotationButtonBox.
 * GetAnnotationButtonBox in turn builds on FindAnnotationBoundingBox. Subclasses do the painting
 * and may override the no-op hooks, which run around drawing and before box calculation.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Application;
using System.Collections.Generic;
using Mirilix.Core.Framework.DocumentView;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using System;
using System.Linq;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// A class to manage drawing a button on annotations, handling drawing/cursor events, etc.
    /// </summary>
    public abstract class AMarkupButtonManager
    {
        // ================================================================================================================
        #region Public Enums

        public enum ButtonStateEnu
        {
            Normal,
            MouseOver,
            MouseDown
        }
        #endregion

        // ================================================================================================================
        #region Public Methods

        /// <summary>
        /// constructor to set number of buttons, size of buttons, and button padding
        /// </summary>
        protected AMarkupButtonManager(List<AMarkupButton> pButtons, int pButtonSize, int pButtonPadding)
        {
            // The list is stored by reference, so later changes made by the caller change the
            // layout. Its order sets placement: earlier supported buttons sit further left.
            Buttons = pButtons;
            ButtonSize = pButtonSize;
            ButtonPadding = pButtonPadding;
        }

        /// <summary>
        /// method to check whether this annotation has any buttons
        /// </summary>
        public bool HasButtons(AnnotationMarkup pAnnMarkup)
        {
            // Returns at the first supported button; an empty Buttons list gives false.
            foreach (AMarkupButton oButton in Buttons)
            {
                if (oButton.IsSupported(pAnnMarkup))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// For markup, the box bounds the display path, taken from the group parent when the markup
        /// is a grouped child. Other annotations use their rect. Either result is converted from
        /// PDF to screen coordinates.
        /// </summary>
        protected BBRectangleF FindAnnotationBoundingBox(Annotation pAnnotation, IDocumentContextCore pActiveDocumentContext)
        {
            AnnotationMarkup annotationMarkup = pAnnotation as AnnotationMarkup;
            BBRectangleF annotBoundingBox = BBRectangleF.Empty;
            if (annotationMarkup != null)
            {
                // If it is a grouped child, we want to draw the button corresponding
                // to its parent annotation.
                if (annotationMarkup.IsGroupedChild)
                {
                    annotationMarkup = annotationMarkup.GroupParent as AnnotationMarkup;
                }

                BBPointF[] path = pActiveDocumentContext.GetAnnotationDisplayPath(annotationMarkup);
                annotBoundingBox = GraphicUtil.FindBoundingBoxPoints(path);
            }
            else
            {
                annotBoundingBox = pActiveDocumentContext.GetAnnotationRect(pAnnotation);
            }
            return pActiveDocumentContext.DocumentCanvas.PDFToScreen(annotBoundingBox);
        }
        
        public BBRectangleF GetAnnotationButtonBox(IDocumentContextCore pActiveDocumentContext, AnnotationMarkup pAnnMarkup, AMarkupButton pButton)
        {
            // An unsupported button gets an empty rectangle, so its hit tests never match.
            if (!pButton.IsSupported(pAnnMarkup))
            {
                return BBRectangleF.Empty;
            }

            // Iterate over the buttons supported by the annotation so that we can draw them all tucked into the bottom
            // right corner
            int nButtonNumber = 0;
            int? nButtonIndex = null;
            foreach (AMarkupButton button in Buttons)
            {
                if (button.IsSupported(pAnnMarkup))
                {
                    if (button == pButton)
                    {
                        nButtonIndex = nButtonNumber;
                    }
                    nButtonNumber++;
                }
            }

            // Covers a button that reports support but is not in Buttons, so it has no slot.
            if (!nButtonIndex.HasValue)
            {
                return BBRectangleF.Empty;
            }

            // Where we start drawing the button box
            int nSize = ButtonSize;
            int nPadding = ButtonPadding;
            // Distance from the annotation's right edge back to this button's left edge. For
            // example, with 3 supported buttons, size 20 and padding 4: index 0 gives 3*20+2*4=68,
            // index 1 gives 2*20+1*4=44, and index 2 gives 1*20+0=20. The last button's right side
            // therefore lines up with the right edge.
            int nXOffset = ((nButtonNumber - nButtonIndex.Value) * nSize) + ((nButtonNumber - nButtonIndex.Value - 1) * nPadding);

            //Special case for FreeText endings so that the buttons can go to the right of the annotation.
            AnnotationFreeText oFreeText = pAnnMarkup as AnnotationFreeText;
            // An ungrouped right-ending FreeText takes its rectangle corners through its AA
            // matrix, which updates the point array in place. It then bounds those points and
            // converts them to screen space, instead of using the display path.
            if (oFreeText != null && oFreeText.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.RightEnding &&
                !pAnnMarkup.IsGrouped)
            {
                BBRectangleF oFreeTextRectangleF = oFreeText.RectangleF;
                BBPointF[] oPathPoints = GraphicUtil.RectangleFToPointFArray(oFreeTextRectangleF);
                oFreeText.ThroughTheAAMatrix(oPathPoints);
                oFreeTextRectangleF = GraphicUtil.FindBoundingBoxPoints(oPathPoints);
                oFreeTextRectangleF = pActiveDocumentContext.DocumentCanvas.PDFToScreen(oFreeTextRectangleF);
                // The button is placed the padding distance past the Bottom edge, with equal width
                // and height.
                return new BBRectangleF(oFreeTextRectangleF.Right - nXOffset, oFreeTextRectangleF.Bottom + nPadding, nSize, nSize);
            }
            BBRectangleF annotBoundingBox = FindAnnotationBoundingBox(pAnnMarkup, pActiveDocumentContext);
            return new BBRectangleF(annotBoundingBox.Right - nXOffset, annotBoundingBox.Bottom + nPadding, nSize, nSize);
        }

        /// <summary>
        /// Determines whether a point was pressed on a button by checking the annotation rect of the annotation.
        /// Executes the button if it is.
        /// </summary>
        /// <param name="pActiveDocumentContext">The active document context.</param>
        /// <param name="pActivePage">The active page.</param>
        /// <param name="pPoint">The point.</param>
        public bool ButtonPressed(IDocumentContextCore pActiveDocumentContext, Page pActivePage, BBPointF pPoint)
        {
            // The first hit wins, in annotation order and then button order. Execution happens
            // here, so overlapping buttons on later annotations never run.
            foreach (Annotation oAnnotation in pActivePage.Annotations.AnnotationsWithRemote)
            {
                AnnotationMarkup annotationMarkup = oAnnotation as AnnotationMarkup;
                if (annotationMarkup != null && HasButtons(annotationMarkup))
                {
                    // Determine where the button should be.
                    foreach (AMarkupButton button in Buttons)
                    {
                        if (button.IsSupported(annotationMarkup))
                        {
                            // The hook runs before each box is measured, so subclass state for
                            // this markup is set during hit tests as well as drawing.
                            AttachButtonStateToMarkup(annotationMarkup);
                            if (GetAnnotationButtonBox(pActiveDocumentContext, annotationMarkup, button).Contains(pPoint))
                            {
                                button.Execute(pActiveDocumentContext.DocumentCanvas, annotationMarkup);
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// method to draw each button
        /// </summary>
        public void DrawButtons(IDocumentContextCore pActiveDocumentContext, Page pActivePage, APDFGraphics pGraphics)
        {
            // The cache and restore hooks bracket the whole paint pass, so subclasses can change
            // graphics settings once per call rather than once per button.
            CacheSmoothingModeAndPixelOffset();

            foreach (Annotation oAnnotation in pActivePage.Annotations.AnnotationsWithRemote)
            {
                AnnotationMarkup annotationMarkup = oAnnotation as AnnotationMarkup;
                if (annotationMarkup != null && HasButtons(annotationMarkup))
                {
                    // Here the hook runs once per annotation, not once per button as in the hit
                    // tests.
                    AttachButtonStateToMarkup(annotationMarkup);
                    foreach (AMarkupButton button in Buttons)
                    {
                        if (button.IsSupported(annotationMarkup))
                        {
                            // The box is rounded to whole pixels before painting; the hit tests
                            // use the unrounded box.
                            BBRectangle rect = BBRectangle.Round(GetAnnotationButtonBox(pActiveDocumentContext, annotationMarkup, button));
                            PaintButton(button, rect, pGraphics);
                        }
                    }
                }
            }

            RestoreSmoothingAndPixelOffset();
        }

        /// <summary>
        /// Processes mouse move for document model relating to app specific stuff.
        /// </summary>
        public bool ProcessMouseMove(IDocumentContextCore pActiveDocumentContext, BBPointF pPoint)
        {
            // The flag is captured by the lambda and set only inside it. It means the point lies
            // over some button box, and it stays false whenever TryLock does not run the handler.
            bool stateChanged = false;
            Page activePage = pActiveDocumentContext.ActivePage;
            Handler doLock = () => { 
                foreach (Annotation oAnnotation in activePage.Annotations.AnnotationsWithRemote)
                {
                    AnnotationMarkup annotationMarkup = oAnnotation as AnnotationMarkup;
                    if (annotationMarkup != null && HasButtons(annotationMarkup))
                    {
                        // Determine where the button should be.
                        foreach (AMarkupButton button in Buttons)
                        {
                            if (button.IsSupported(annotationMarkup))
                            {
                                AttachButtonStateToMarkup(annotationMarkup);
                                if (GetAnnotationButtonBox(pActiveDocumentContext, annotationMarkup, button).Contains(pPoint))
                                {
                                    // There is no early exit, so every supported button is still
                                    // measured after a hit. The result is the same either way.
                                    stateChanged = true;
                                }
                            }
                        }
                    }
                }
            };
            activePage.TryLock(0, doLock);

            return stateChanged;
        }
        #endregion
        #region Protected Properties

        /// <summary>
        /// Buttons, ButtonSize and ButtonPadding are assigned only in the constructor; subclasses
        /// can read them but not replace them.
        /// </summary>
        protected List<AMarkupButton> Buttons
        {
            get;
            private set;
        }

        protected int ButtonSize
        {
            get;
            private set;
        }

        protected int ButtonPadding
        {
            get;
            private set;
        }
        #endregion

        // ================================================================================================================
        #region Protected Methods

        /// <summary>
        /// method to paint in painted action
        /// </summary>
        protected abstract void PaintButton(AMarkupButton pButton, BBRectangleF pButtonOutline, APDFGraphics pGraphics);

        /// <summary>
        /// The default is a no-op. It is called once at the start of DrawButtons, paired with
        /// RestoreSmoothingAndPixelOffset at the end.
        /// </summary>
        protected virtual void CacheSmoothingModeAndPixelOffset()
        {
        }

        /// <summary>
        /// The default is a no-op. It is called before button boxes are computed for a markup, so
        /// overrides may run many times per event.
        /// </summary>
        protected virtual void AttachButtonStateToMarkup(AnnotationMarkup pAnnMarkup)
        {
        }

        /// <summary>
        /// The default is a no-op. It is called after every button on the page has been painted.
        /// </summary>
        protected virtual void RestoreSmoothingAndPixelOffset()
        {
        }
        #endregion
    }

}
