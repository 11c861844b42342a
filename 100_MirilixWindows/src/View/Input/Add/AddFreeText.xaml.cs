/*
 * Places free-text markups on a PDF page from mouse input: plain text boxes, callouts, cloud
 * callouts, typewriter text and flags. Typewriter and flag markups are made at a single left
 * click, while text boxes and callouts go through the inherited rectangle selection, which raises
 * OnSelectRectangle when the drag ends. Callouts take a second stage: a separate SelectRectangle,
 * held in m_oResizingSelector, measures how far the text box is widened, and its presence reroutes
 * mouse move and mouse up handling and defers creation until release. GetCalloutPoints turns the
 * dragged leg rectangle into three leg points and the final text box, and painting, invalidation
 * and creation all rely on it. Every creation path ends in CompleteCreation, which sizes and
 * rebuilds the annotation and switches to the rich-text editing interaction, using the shared temp
 * annotation that BuildTempAnnotation styles per type.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.RichText;
using DradeZa.Measurement.Vector;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Security;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.View.Input.Edit;
using Mirilix.Framework.View.Input.Select;
using RectangleF=Mirilix.Core.Graphics.BBRectangleF;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Windows.Helpers;

namespace Mirilix.Windows.View.Input.Add
{
    using Redline = Mirilix.Framework.Redline;
    public class AddFreeText : SelectRectangle, IAddAnnotation
    {
        /// <summary>
        /// The fifth base argument is true only for callout and cloud callout types, which are the
        /// types that later build a second selector with the same argument set to true.
        /// </summary>
        public AddFreeText(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, String pKey, AnnotationFreeText.FreeTextTypeEnu pFreeTextType)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey, pFreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCallout || pFreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9, false)
        {
            // Every later branch in this class reads this type, so it is set before any mouse
            // event can arrive.
            m_eFreeTextType = pFreeTextType;

            // The base raises this event when a rectangle selection finishes, which routes plain
            // text boxes and the first callout stage into AddRectangle_OnSelectRectangle.
            OnSelectRectangle += AddRectangle_OnSelectRectangle;
        }

        /// <summary>
        /// Gets called when base SelectRectangle has determined completion
        /// </summary>
        /// <param name="pRectangle">Selected Rectangle, which we should create a text box</param>
        /// <param name="pRightToLeft">Flag if selected right to left</param>
        private void AddRectangle_OnSelectRectangle(RectangleF pRectangle, Boolean pRightToLeft)
        {
            // During the callout resize stage the completed leg rectangle is only stored;
            // MouseUpLeft creates the callout from it once the text box width has been dragged
            // out.
            if (DoResizeTextbox)
            {
                m_oFirstRectangle = pRectangle;
                return;
            }

            // Plain text boxes, and callouts finished without a resize stage, are created straight
            // from the selected rectangle.
            CreateFreeText(pRectangle);
        }

        /// <summary>
        /// Returns false when no flags are given. Every type needs the commenting right; flags also
        /// need the remote document, when there is one, to support flag markups.
        /// </summary>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            if (m_eFreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextFlag)
            {
                // A flag passes when commenting is allowed and there is no document, no remote
                // document, or a remote document with SupportsFlagMarkups set.
                return pDocSecurityFlags != null && pDocSecurityFlags.CanComment && 
                    (pDocSecurityFlags.Document == null || 
                        pDocSecurityFlags.Document.RemoteDocument == null || 
                        pDocSecurityFlags.Document.RemoteDocument.SupportsFlagMarkups);
            }
            else
            {
                return pDocSecurityFlags != null && pDocSecurityFlags.CanComment;
            }
        }
        /// <summary>
        /// True only between the second callout click, which builds the resizing selector, and the
        /// next left mouse up, which clears it.
        /// </summary>
        public Boolean DoResizeTextbox
        {
            get
            {
                return m_oResizingSelector != null;
            }
        }

        /// <summary>
        /// Second selector for the callout text box; its drag vector from PDFRectangleMousePosition
        /// to PDFTempPoint widens the box in GetCalloutPoints. Null outside the resize stage.
        /// </summary>
        protected SelectRectangle m_oResizingSelector;
        /// <summary>
        /// Leg rectangle saved by AddRectangle_OnSelectRectangle during the resize stage, in the
        /// coordinates the base raises, which CreateFreeText converts from screen to PDF space.
        /// </summary>
        private RectangleF m_oFirstRectangle;

        #region Mouse
        /// <summary>
        /// Typewriter and flag markups are created on the press itself and never reach the base
        /// handler; callouts get a two-stage handling, and every other type uses the base rectangle
        /// selection.
        /// </summary>
        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            if (m_eFreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextTypewriter)
            {
                CreateTypewriter(new BBPointF(e.X, e.Y));
                return;
            }

            if (m_eFreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextFlag)
            {
                CreateFlag(new BBPointF(e.X, e.Y));
                return;
            }

            if (m_eFreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCallout || m_eFreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9)
            {
                //
                //Starting Rectangle detemination
                //The first time we get mouse down, we should start up the select callout rectangle.
                //
                if (m_bGettingRectangle)
                {
                    // The selector must exist before the base calls below: the base down and up
                    // finish the leg selection and raise OnSelectRectangle, and DoResizeTextbox
                    // must already be true so the leg rectangle is stored instead of being created
                    // at once.
                    m_oResizingSelector = new SelectRectangle(InputManager, UnitsManager, BatchAnnotationManager, Key, true, false);
                    // The same press becomes the starting point of the resize drag, so the box
                    // width grows from where the leg ended.
                    m_oResizingSelector.MouseDownLeft(e, pAnnotation);

                    // start up the normal process (fallthrough)
                    base.MouseDownLeft(e, pAnnotation);
                    // Calling the base up handler right after its down handler ends the leg
                    // selection on this click rather than waiting for a release.
                    base.MouseUpLeft(e, pAnnotation);
                }
                else
                {
                    // First callout click: the base starts selecting the leg rectangle, and
                    // m_bGettingRectangle will be set on the next press.
                    base.MouseDownLeft(e, pAnnotation);
                }
                // Callout presses never fall through to the shared base call below, which would
                // start a second selection.
                return;
            }

            // Plain text boxes use the base rectangle selection unchanged.
            base.MouseDownLeft(e, pAnnotation);
        }

        /// <summary>
        /// Callouts get a fixed high-DPI-scaled margin around their repaint area; every other type
        /// keeps the base value.
        /// </summary>
        protected override Int32 InvalidRectInflationValue
        {
            get
            {
                // in this case our edit box will actually extend outside of the render containers since our font
                // size is the same as the PDF.  once we fix the bounds checking, we can remove this and just use the
                // standard inflation.
                if (m_eFreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCallout || m_eFreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9)
                {
                    return FormsUtil.ScaleUIHiRes(32);
                }

                return base.InvalidRectInflationValue;
            }
        }

        /// <summary>
        /// For callouts, grows the base repaint area to cover the leg and the text box preview, so
        /// that no stale pixels remain when either one moves.
        /// </summary>
        protected override Mirilix.Core.Graphics.BBRectangle InvalidRectangle
        {
            get
            {
                Mirilix.Core.Graphics.BBRectangle lUpdateRect = base.InvalidRectangle;
                if (m_eFreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCallout || m_eFreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9)
                {
                    DocumentCanvas lDocumentCanvas = ActiveDocumentCanvas;

                    // Both ends are snapped in PDF space the same way Paint does it, so the
                    // repaint area matches what is drawn.
                    BBPointF lStartCalloutSnap = UnitsManager.GetSnapPointPDF(lDocumentCanvas, PDFRectangleMousePosition);
                    BBPointF lEndCalloutSnap = UnitsManager.GetSnapPointPDF(lDocumentCanvas, PDFTempPoint);
                    Single lWidth = 0;
                    Single lHeight = 0;
                    // The rectangle is normalized from the two snapped corners; for example, start
                    // (100,200) and current (60,250) give X 60, Y 200, width 40, height 50.
                    Single lX = Math.Min(lStartCalloutSnap.X, lEndCalloutSnap.X);
                    Single lY = Math.Min(lStartCalloutSnap.Y, lEndCalloutSnap.Y);
                    lWidth = Math.Abs(lStartCalloutSnap.X - lEndCalloutSnap.X);
                    lHeight = Math.Abs(lStartCalloutSnap.Y - lEndCalloutSnap.Y);
                    RectangleF lRect = new RectangleF(lX, lY, lWidth, lHeight);

                    Boolean lRightJustify;
                    AnnotationFreeText lTempFreeText = Redline.Core.TempAnnotation as AnnotationFreeText;

                    // GetCalloutPoints replaces lRect with the text box rectangle and returns the
                    // three leg points in PDF space.
                    List<BBPointF> lCalloutPoints = GetCalloutPoints(lTempFreeText, lStartCalloutSnap, ref lRect, out lRightJustify);

                    for (int i = 0; i < lCalloutPoints.Count; i++)
                    {
                        lCalloutPoints[i] = lDocumentCanvas.PDFToScreen(lCalloutPoints[i]);
                        // Each leg point is added as a zero-size rectangle, so the union stretches
                        // just far enough to include that point.
                        lUpdateRect = BBRectangle.Union(lUpdateRect, new BBRectangle(BBPoint.Round(lCalloutPoints[i]), BBSize.Empty));
                    }
                    // The text box is added after the leg points, in screen space like the base
                    // rectangle.
                    lUpdateRect = BBRectangle.Union(lUpdateRect, BBRectangle.Round(lDocumentCanvas.PDFToScreen(lRect)));

                    // Inflation comes last, so the margin applies to the combined area and not
                    // only to one part.
                    lUpdateRect.Inflate(this.InvalidRectInflationValue, this.InvalidRectInflationValue);
                }

                return lUpdateRect;
            }
        }

        /// <summary>
        /// Shares the preview geometry with InvalidRectangle and Paint: it builds the leg rectangle
        /// from the snapped start and current points, then lets GetCalloutPoints turn it into leg
        /// points and the text box. MouseMoveLeft calls it before and after a resize move.
        /// </summary>
        private void GetCalloutPointsRect(AnnotationFreeText pTempFreeText, out List<BBPointF> pCalloutPoints, out RectangleF pTextboxRect)
        {
            DocumentCanvas lDocumentCanvas = ActiveDocumentCanvas;

            BBPointF lStartCalloutSnap = UnitsManager.GetSnapPointPDF(lDocumentCanvas, PDFRectangleMousePosition);
            BBPointF lEndCalloutSnap = UnitsManager.GetSnapPointPDF(lDocumentCanvas, PDFTempPoint);
            Single lWidth = 0;
            Single lHeight = 0;
            Single lX = Math.Min(lStartCalloutSnap.X, lEndCalloutSnap.X);
            Single lY = Math.Min(lStartCalloutSnap.Y, lEndCalloutSnap.Y);
            lWidth = Math.Abs(lStartCalloutSnap.X - lEndCalloutSnap.X);
            lHeight = Math.Abs(lStartCalloutSnap.Y - lEndCalloutSnap.Y);
            pTextboxRect = new RectangleF(lX, lY, lWidth, lHeight);

            Boolean lRightJustify;
            pCalloutPoints = GetCalloutPoints(pTempFreeText, lStartCalloutSnap, ref pTextboxRect, out lRightJustify);
        }

        /// <summary>
        /// Takes the leg rectangle spanned by the drag and the snapped start point, and returns
        /// three leg points: the tip at the start corner, a knee and the attach point on the text
        /// box. pRect is replaced by the text box, sized from the default width and one text line
        /// and placed past the far end of the leg. pRightJustify is always false. Which corner
        /// holds the start is decided by comparing pStartPoint with pRect.X or pRect.Y, within one
        /// unit.
        /// </summary>
        public List<BBPointF> GetCalloutPoints(AnnotationFreeText pAnnFreeText, BBPointF pStartPoint, ref RectangleF pRect, out Boolean pRightJustify)
        {
            List<BBPointF> lCalloutPoints = new List<BBPointF>();
            pRightJustify = false;

            // The line height of the annotation's default font sets both the box height and the
            // knee offset, so a larger font gives a taller box and a longer horizontal leg
            // segment.
            var lLineHeight = pAnnFreeText.GetDefaultSingleLineHeight(); //this is the default text height for the font sure

            // The box starts at TEXT_BOX_WIDTH and is widened below by the resize drag, when there
            // is one.
            var lRectWidth = TEXT_BOX_WIDTH;
            var lRectHeight = lLineHeight;
            var lLegOffset = lLineHeight;

            // Stays at zero when there is no resizing selector, so the preview during the leg drag
            // shows the default width.
            System.Drawing.PointF lSnapDifference = new System.Drawing.PointF(0, 0);
            if (m_oResizingSelector != null)
            {
                // Drag vector of the resize stage in PDF space; only the component along the
                // page's visual horizontal is used below.
                lSnapDifference = new System.Drawing.PointF(m_oResizingSelector.PDFTempPoint.X - m_oResizingSelector.PDFRectangleMousePosition.X,
                    m_oResizingSelector.PDFTempPoint.Y - m_oResizingSelector.PDFRectangleMousePosition.Y);
            }

            // The returned side picks one of four leg shapes; each case below assumes a particular
            // corner for the start point.
            var lAnchorSide = CalloutLegs.CalculateAnchorSide(pRect, pStartPoint); //which side should we anchor to, for out little leg?
            // Any rotation other than 90 or 270 after the modulo, including 180, uses the
            // unrotated layout through the default label.
            int lVisualRotation = Redline.Core.ActivePage.Rotate % 360;
            switch (lVisualRotation)
            {
                case 0:
                case 180:
                default:
                    {
                        switch (lAnchorSide)
                        {
                            // The box opens rightward from pRect.Right, so only a positive X drag
                            // widens it; a negative drag is clamped to zero so the box never
                            // shrinks below the default width.
                            case AnchorSide.Bottom:
                                if (lSnapDifference.X < 0)
                                    lSnapDifference.X = 0;
                                lRectWidth += lSnapDifference.X;
                                // Start on the top edge: the tip is the top-left corner and the
                                // leg ends at the bottom-right. Example: pRect (100,200,40,50),
                                // line height 14, drag X 20 gives points (100,200), (126,250),
                                // (140,250) and box (140,243,146,14).
                                if (Math.Abs(pStartPoint.Y - pRect.Y) < 1f)
                                {
                                    lCalloutPoints.Add(new BBPointF(pRect.X, pRect.Y));
                                    lCalloutPoints.Add(new BBPointF(pRect.Right - lLegOffset, pRect.Y + pRect.Height));
                                    lCalloutPoints.Add(new BBPointF(pRect.Right, pRect.Y + pRect.Height));
                                    pRect = new RectangleF(pRect.Right, pRect.Y + pRect.Height - lRectHeight / 2, lRectWidth, lRectHeight);
                                }
                                else
                                {
                                    // Start on the bottom edge: the tip is the bottom-left corner,
                                    // the leg ends at the top-right, and the box is centred
                                    // vertically on pRect.Y.
                                    lCalloutPoints.Add(new BBPointF(pRect.X, pRect.Y + pRect.Height));
                                    lCalloutPoints.Add(new BBPointF(pRect.Right - lLegOffset, pRect.Y));
                                    lCalloutPoints.Add(new BBPointF(pRect.Right, pRect.Y));
                                    pRect = new RectangleF(pRect.Right, pRect.Y - lRectHeight / 2, lRectWidth, lRectHeight);
                                }
                                break;
                            case AnchorSide.Top:
                                // This box extends leftward from pRect.X, so only a negative X
                                // drag counts; subtracting it adds its size, so dragging 20 units
                                // left widens the box from 126 to 146.
                                if (lSnapDifference.X > 0)
                                    lSnapDifference.X = 0;
                                lRectWidth -= lSnapDifference.X;
                                // Mirror of the bottom case: the tip is a right-hand corner, the
                                // knee sits one line height in from pRect.X, and the box ends at
                                // pRect.X.
                                if (Math.Abs(pStartPoint.Y - pRect.Y) < 1f)
                                {
                                    lCalloutPoints.Add(new BBPointF(pRect.Right, pRect.Y));
                                    lCalloutPoints.Add(new BBPointF(pRect.X + lLegOffset, pRect.Y + pRect.Height));
                                    lCalloutPoints.Add(new BBPointF(pRect.X, pRect.Y + pRect.Height));
                                    pRect = new RectangleF(pRect.X - lRectWidth, pRect.Y + pRect.Height - lRectHeight / 2, lRectWidth, lRectHeight);
                                }
                                else
                                {
                                    lCalloutPoints.Add(new BBPointF(pRect.Right, pRect.Y + pRect.Height));
                                    lCalloutPoints.Add(new BBPointF(pRect.X + lLegOffset, pRect.Y));
                                    lCalloutPoints.Add(new BBPointF(pRect.X, pRect.Y));
                                    pRect = new RectangleF(pRect.X - lRectWidth, pRect.Y - lRectHeight / 2, lRectWidth, lRectHeight);
                                }
                                break;
                            case AnchorSide.Left:
                                // For left and right anchors the drag size counts in either
                                // direction, because the box is centred on the leg end and grows
                                // on both sides.
                                lRectWidth += Math.Abs(lSnapDifference.X);
                                // The knee is one line height along Y from the top edge; the box
                                // is centred horizontally on the leg end and placed one line
                                // height before pRect.Y.
                                if (Math.Abs(pStartPoint.X - pRect.X) < 1f)
                                {
                                    lCalloutPoints.Add(new BBPointF(pRect.X, pRect.Y + pRect.Height));
                                    lCalloutPoints.Add(new BBPointF(pRect.Right, pRect.Y + lLegOffset));
                                    lCalloutPoints.Add(new BBPointF(pRect.Right, pRect.Y));
                                    pRect = new RectangleF(pRect.Right - lRectWidth / 2, pRect.Y - lRectHeight, lRectWidth, lRectHeight);
                                }
                                else
                                {
                                    lCalloutPoints.Add(new BBPointF(pRect.Right, pRect.Y + pRect.Height));
                                    lCalloutPoints.Add(new BBPointF(pRect.X, pRect.Y + lLegOffset));
                                    lCalloutPoints.Add(new BBPointF(pRect.X, pRect.Y));
                                    pRect = new RectangleF(pRect.X - lRectWidth / 2, pRect.Y - lRectHeight, lRectWidth, lRectHeight);
                                }
                                break;
                            case AnchorSide.Right:
                                // Same widening rule as the left anchor, but the box is placed
                                // starting at pRect.Y plus pRect.Height.
                                lRectWidth += Math.Abs(lSnapDifference.X);
                                if (Math.Abs(pStartPoint.X - pRect.X) < 1f)
                                {
                                    lCalloutPoints.Add(new BBPointF(pRect.X, pRect.Y));
                                    // The knee sits one line height back from the far Y edge, so
                                    // the last leg segment runs straight along Y into the box.
                                    lCalloutPoints.Add(new BBPointF(pRect.Right, pRect.Y + pRect.Height - lLegOffset));
                                    lCalloutPoints.Add(new BBPointF(pRect.Right, pRect.Y + pRect.Height));
                                    pRect = new RectangleF(pRect.Right - lRectWidth / 2, pRect.Y + pRect.Height, lRectWidth, lRectHeight);
                                }
                                else
                                {
                                    lCalloutPoints.Add(new BBPointF(pRect.Right, pRect.Y));
                                    lCalloutPoints.Add(new BBPointF(pRect.X, pRect.Y + pRect.Height - lLegOffset));
                                    lCalloutPoints.Add(new BBPointF(pRect.X, pRect.Y + pRect.Height));
                                    pRect = new RectangleF(pRect.X - lRectWidth / 2, pRect.Y + pRect.Height, lRectWidth, lRectHeight);
                                }
                                break;
                        }
                        break;
                    }
                // For 90 and 270 degree pages the leg points match the unrotated layout, but the
                // box swaps width and height so that its text width runs along page Y, and the Y
                // component of the drag widens it.
                case 90:
                case 270:
                    {
                        switch (lAnchorSide)
                        {
                            case AnchorSide.Bottom:
                                // Both the bottom and top anchors here only widen for a positive Y
                                // drag; negative values are clamped to zero.
                                if (lSnapDifference.Y < 0)
                                    lSnapDifference.Y = 0;
                                lRectWidth += lSnapDifference.Y;
                                if (Math.Abs(pStartPoint.Y - pRect.Y) < 1f)
                                {
                                    lCalloutPoints.Add(new BBPointF(pRect.X, pRect.Y));
                                    lCalloutPoints.Add(new BBPointF(pRect.Right - lLegOffset, pRect.Y + pRect.Height));
                                    lCalloutPoints.Add(new BBPointF(pRect.Right, pRect.Y + pRect.Height));
                                    // The box width and height are swapped: the line height
                                    // becomes the PDF width, and the widened text width becomes
                                    // the PDF height, centred on the leg end.
                                    pRect = new RectangleF(pRect.Right, pRect.Y + pRect.Height - lRectWidth / 2, lRectHeight, lRectWidth);
                                }
                                else
                                {
                                    lCalloutPoints.Add(new BBPointF(pRect.X, pRect.Y + pRect.Height));
                                    lCalloutPoints.Add(new BBPointF(pRect.Right - lLegOffset, pRect.Y));
                                    lCalloutPoints.Add(new BBPointF(pRect.Right, pRect.Y));
                                    pRect = new RectangleF(pRect.Right, pRect.Y - lRectWidth / 2, lRectHeight, lRectWidth);
                                }
                                break;
                            case AnchorSide.Top:
                                if (lSnapDifference.Y < 0)
                                    lSnapDifference.Y = 0;
                                lRectWidth += lSnapDifference.Y;
                                if (Math.Abs(pStartPoint.Y - pRect.Y) < 1f)
                                {
                                    lCalloutPoints.Add(new BBPointF(pRect.Right, pRect.Y));
                                    lCalloutPoints.Add(new BBPointF(pRect.X + lLegOffset, pRect.Y + pRect.Height));
                                    lCalloutPoints.Add(new BBPointF(pRect.X, pRect.Y + pRect.Height));
                                    // The box ends at pRect.X, one line height wide, centred along
                                    // Y on the leg end.
                                    pRect = new RectangleF(pRect.X - lRectHeight, pRect.Y + pRect.Height - lRectWidth / 2, lRectHeight, lRectWidth);
                                }
                                else
                                {
                                    lCalloutPoints.Add(new BBPointF(pRect.Right, pRect.Y + pRect.Height));
                                    lCalloutPoints.Add(new BBPointF(pRect.X + lLegOffset, pRect.Y));
                                    lCalloutPoints.Add(new BBPointF(pRect.X, pRect.Y));
                                    pRect = new RectangleF(pRect.X - lRectHeight, pRect.Y - lRectWidth / 2, lRectHeight, lRectWidth);
                                }
                                break;
                            case AnchorSide.Left:
                                // The absolute Y drag widens the box in either direction, as the
                                // horizontal left and right anchors do with X.
                                lRectWidth += Math.Abs(lSnapDifference.Y);
                                if (Math.Abs(pStartPoint.X - pRect.X) < 1f)
                                {
                                    lCalloutPoints.Add(new BBPointF(pRect.X, pRect.Y + pRect.Height));
                                    lCalloutPoints.Add(new BBPointF(pRect.Right, pRect.Y + lLegOffset));
                                    lCalloutPoints.Add(new BBPointF(pRect.Right, pRect.Y));
                                    // The box is centred along X on the leg end and extends its
                                    // full text width before pRect.Y.
                                    pRect = new RectangleF(pRect.Right - lRectHeight / 2, pRect.Y - lRectWidth, lRectHeight, lRectWidth);
                                }
                                else
                                {
                                    lCalloutPoints.Add(new BBPointF(pRect.Right, pRect.Y + pRect.Height));
                                    lCalloutPoints.Add(new BBPointF(pRect.X, pRect.Y + lLegOffset));
                                    lCalloutPoints.Add(new BBPointF(pRect.X, pRect.Y));
                                    pRect = new RectangleF(pRect.X - lRectHeight / 2, pRect.Y - lRectWidth, lRectHeight, lRectWidth);
                                }
                                break;
                            case AnchorSide.Right:
                                lRectWidth += Math.Abs(lSnapDifference.Y);
                                if (Math.Abs(pStartPoint.X - pRect.X) < 1f)
                                {
                                    lCalloutPoints.Add(new BBPointF(pRect.X, pRect.Y));
                                    lCalloutPoints.Add(new BBPointF(pRect.Right, pRect.Y + pRect.Height - lLegOffset));
                                    lCalloutPoints.Add(new BBPointF(pRect.Right, pRect.Y + pRect.Height));
                                    // The box is centred along X on the leg end and begins at the
                                    // far Y edge of the leg rectangle.
                                    pRect = new RectangleF(pRect.Right - lRectHeight / 2, pRect.Y + pRect.Height, lRectHeight, lRectWidth);
                                }
                                else
                                {
                                    lCalloutPoints.Add(new BBPointF(pRect.Right, pRect.Y));
                                    lCalloutPoints.Add(new BBPointF(pRect.X, pRect.Y + pRect.Height - lLegOffset));
                                    lCalloutPoints.Add(new BBPointF(pRect.X, pRect.Y + pRect.Height));
                                    pRect = new RectangleF(pRect.X - lRectHeight / 2, pRect.Y + pRect.Height, lRectHeight, lRectWidth);
                                }
                                break;
                        }
                        break;
                    }
            }
            // Every anchor branch adds exactly three points; Paint indexes them as 0 for the tip,
            // 1 for the knee and 2 for the box end.
            return lCalloutPoints;
        }
        #endregion // Mouse

        #region Painting
        /// <summary>
        /// The snap widget is drawn on every call; the rubber-band preview is drawn only while a
        /// rectangle is being selected or a callout box is being resized.
        /// </summary>
        public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            this.UnitsManager.DrawSnapContentWidget(pDocumentCanvas, pGraphics);

            if (m_bGettingRectangle || DoResizeTextbox)
            {
                // Red is the fallback when no free-text temp annotation exists; otherwise the temp
                // annotation's line color is used.
                BBColor lPenColor = BBColor.Red;

                AnnotationFreeText lFreeText = Redline.Core.TempAnnotation as AnnotationFreeText;

                if (lFreeText != null)
                {
                    lPenColor = lFreeText.LineColor;
                }

                IPDFPen lPen = pGraphics.CreatePen(lPenColor, 1);

                if (lFreeText != null)
                {
                    if (m_eFreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCallout || m_eFreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9)
                    {
                        // Do not remove this.  last time we tried to draw the leg with a different pen width, this caused various attempts to work around the IPDFgraphics pen width as it actually seems to 
                        // handle windows in PDF space, but that's not how the rest of the LC code works.
                        float scale = pDocumentCanvas.DocumentContext.Scale * Redline.BaseScaleX;
                        IPDFPen legPen = lPen;
                        DocumentCanvas lDocumentCanvas = ActiveDocumentCanvas;
                        //
                        // FIT RECTANGLE
                        //
                        BBPointF lStartCalloutSnap = UnitsManager.GetSnapPointPDF(lDocumentCanvas, PDFRectangleMousePosition);
                        BBPointF lEndCalloutSnap = UnitsManager.GetSnapPointPDF(lDocumentCanvas, PDFTempPoint);
                        Single lWidth = 0;
                        Single lHeight = 0;
                        Single lX = Math.Min(lStartCalloutSnap.X, lEndCalloutSnap.X);
                        Single lY = Math.Min(lStartCalloutSnap.Y, lEndCalloutSnap.Y);
                        lWidth = Math.Abs(lStartCalloutSnap.X - lEndCalloutSnap.X);
                        lHeight = Math.Abs(lStartCalloutSnap.Y - lEndCalloutSnap.Y);
                        RectangleF lRect = new RectangleF(lX, lY, lWidth, lHeight);

                        Boolean lRightJustify;

                        List<BBPointF> lCalloutPoints = GetCalloutPoints(lFreeText, lStartCalloutSnap, ref lRect, out lRightJustify);

                        // The points are converted to screen space in place, because drawing
                        // happens in screen coordinates.
                        for (int i = 0; i < lCalloutPoints.Count; i++)
                        {
                            lCalloutPoints[i] = lDocumentCanvas.PDFToScreen(lCalloutPoints[i]);
                        }

                        // The leg is drawn from the box end to the knee and then from the knee to
                        // the tip.
                        pGraphics.DrawLine(legPen, lCalloutPoints[2], lCalloutPoints[1]);
                        pGraphics.DrawLine(legPen, lCalloutPoints[1], lCalloutPoints[0]);

                        // A borderless annotation still shows its box outline in red, so the
                        // preview stays visible.
                        if (lFreeText.BorderWidth > 0)
                        {
                            pGraphics.DrawRectangle(lPen, lDocumentCanvas.PDFToScreen(lRect));
                        }
                        else
                        {
                            pGraphics.DrawRectangle(pGraphics.CreatePen(PDFColors.Red), lDocumentCanvas.PDFToScreen(lRect));
                        }

                        // Draw line end for the first and second point
                        // build the path
                        float lBorderWidth = lFreeText.BorderWidth;
                        //Snap the border width to the narrowest possible line
                        if (BBMath.IsZero(lBorderWidth))
                        {
                            lBorderWidth = 1f;
                        }
                        // The line-end size falls back to the border width, which itself falls
                        // back to 1; for example border 0, line-end scale 0 and scale 1.5 give a
                        // size of 3 × 1 × 1.5 = 4.5.
                        float lLineEndScale = lFreeText.LineEndScale > 0.0f ? lFreeText.LineEndScale : lBorderWidth;

                        LineEndEnum lLineEnd = lFreeText.LineEnd;

                        // The line end sits at the tip and is oriented along the segment from the
                        // knee to the tip.
                        IPDFGraphicsPath lLeaderLineEnd = pGraphics.CreateGraphicsPathEndPoint(lCalloutPoints[0], lCalloutPoints[1], lLineEnd, 3 * lLineEndScale * scale);

                        //draw the path
                        pGraphics.DrawPath(lPen, lLeaderLineEnd);
                        // Only the listed line-end shapes are filled with the line-end color; any
                        // other shape is only stroked.
                        switch (lLineEnd)
                        {
                            case LineEndEnum.Halfthickarrow:
                            case LineEndEnum.Circle:
                            case LineEndEnum.Square:
                            case LineEndEnum.ROpenArrow:
                            case LineEndEnum.Diamond:
                                //Open arrow shouldn't be filled
                                IPDFBrush lBrush = pGraphics.CreateBrush(lFreeText.LineEndColor);
                                pGraphics.FillPath(lBrush, lLeaderLineEnd);
                                lBrush.Dispose();
                                break;
                        }

                        // The path is released after both the stroke and the optional fill have
                        // used it.
                        lLeaderLineEnd.Dispose();
                    }
                    else
                    {
                        // Non-callout types preview the plain selection rectangle supplied by the
                        // base.
                        pGraphics.DrawRectangle(lPen, GetRectangle());
                    }
                }
                else
                {
                    pGraphics.DrawRectangle(lPen, GetRectangle());
                }

                // Released after every drawing branch, since each one uses this pen.
                lPen.Dispose();
            }
        }
        #endregion // Painting

        #region Temp Brushes
        /// <summary>
        /// Prompt shown while the tool is active; flags, plain text and any unlisted type share the
        /// free-text prompt.
        /// </summary>
        public override string Message
        {
            get
            {
                switch (m_eFreeTextType)
                {
                    case AnnotationFreeText.FreeTextTypeEnu.None:
                        {
                            return CoreLoc.Translated.StrAddFreeTextMsg;
                        }
                    case AnnotationFreeText.FreeTextTypeEnu.FreeTextCallout:
                        {
                            return CoreLoc.Translated.StrAddCalloutMsg;
                        }
                    case AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9:
                        {
                            return CoreLoc.Translated.StrAddCloud9CalloutMsg;
                        }
                    case AnnotationFreeText.FreeTextTypeEnu.FreeTextTypewriter:
                        {
                            return CoreLoc.Translated.StrAddTypewriterMsg;
                        }
                    case AnnotationFreeText.FreeTextTypeEnu.FreeTextFlag:
                        {
                            return CoreLoc.Translated.StrAddFreeTextMsg;
                        }
                }

                return CoreLoc.Translated.StrAddFreeTextMsg;
            }
        }

        /// <summary>
        /// Reports true for any bounding box.
        /// </summary>
        public override Boolean IsMarkupIn3DContent(BBRectangleF pBBox)
        {
            return true;
        }

        /// <summary>
        /// The next three overrides always return true, marking this tool as a markup tool with
        /// snapping to content and to the grid.
        /// </summary>
        public override Boolean IsMarkup
        {
            get
            {
                return true;
            }
        }
        public override Boolean SupportSnapToContent
        {
            get
            {
                return true;
            }
        }
        public override Boolean SupportSnapToGrid
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Callouts and cloud callouts share a cursor, flags use a crosshair, and unlisted types
        /// fall back to the free-text cursor.
        /// </summary>
        public override Cursor Cursor
        {
            get
            {
                switch (m_eFreeTextType)
                {
                    case AnnotationFreeText.FreeTextTypeEnu.None:
                        {
                            return CursorManager.FreeText;
                        }
                    case AnnotationFreeText.FreeTextTypeEnu.FreeTextCallout:
                        {
                            return CursorManager.Callout;
                        }
                    case AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9:
                        {
                            return CursorManager.Callout;
                        }
                    case AnnotationFreeText.FreeTextTypeEnu.FreeTextTypewriter:
                        {
                            return CursorManager.Typewriter;
                        }
                    case AnnotationFreeText.FreeTextTypeEnu.FreeTextFlag:
                        {
                            return CursorManager.CrossHair;
                        }
                }

                return CursorManager.FreeText;
            }
        }

        /// <summary>
        /// Both overrides always return false, so existing annotations are neither selected nor
        /// shown as selected while this tool is active.
        /// </summary>
        public override Boolean AllowAnnotationSelection
        {
            get
            {
                return false;
            }
        }

        public override Boolean DrawAnnotationSelection
        {
            get
            {
                return false;
            }
        }

        #endregion

        #region Create
        /// <summary>
        /// Places a flag at a single click: it checks permissions, snaps the point, makes sure the
        /// flags tab is visible, adds the annotation, then positions a fixed-size box next to the
        /// point according to the page rotation and flag direction.
        /// </summary>
        private void CreateFlag(BBPointF pPoint)
        {
            DocumentCanvas lDocumentCanvas = ActiveDocumentCanvas;
            var lDocument = lDocumentCanvas.DocumentContext.Document;

            // Without permission the tool exits to the default interaction and nothing is added.
            if (!ValidateSecurity(lDocument.DocSecurityFlags))
            {
                this.InputManager.SetDefaultInteraction();
                return;
            }

            // The click arrives in screen space and is converted to PDF space before snapping,
            // since the box offsets below are in PDF units.
            pPoint = UnitsManager.GetSnapPointPDF(lDocumentCanvas, lDocumentCanvas.ScreenToPDF(pPoint));

            // The tab lookup tolerates a missing or non-flag tab; only an existing inactive tab is
            // shown, followed by a refresh.
            DockTabFlags lDockTabFlag = Redline.Core.DockTabs["Flags"] as DockTabFlags;
            if (lDockTabFlag != null && !lDockTabFlag.IsActive())
            {
                lDockTabFlag.ShowTab();
                ((IRefreshView)Redline.Core).DoViewRefresh(lDocument, GraphicsUtil.RefreshFlags.RenderExempt);
            }

            Page lPage = lDocumentCanvas.DocumentContext.ActivePage;
            AnnotationFreeText lAnnotationFreeText = lPage.Annotations.Add(AnnotationTypeEnu.Flag, Redline.Core.TempAnnotation as AnnotationFreeText) as AnnotationFreeText;

            // The modulo maps rotations such as 450 to 90; values outside the four right angles
            // keep the unrotated layout below.
            var visualRotation = lPage.Rotate % 360;
            // A right-pointing flag mirrors the layout by using the opposite rotation, so the box
            // lands on the other side of the point.
            if (lAnnotationFreeText.FlagDirection == FlagDirectionEnu.Right)
            {
                switch (visualRotation)
                {
                    case 0:
                        visualRotation = 180;
                        break;
                    case 180:
                        visualRotation = 0;
                        break;
                    case 90:
                        visualRotation = 270;
                        break;
                    case 270:
                        visualRotation = 90;
                        break;
                }
            }

            RectangleF textRect;
            switch (visualRotation)
            {
                case 0:
                default:
                    // The box starts 9 units past the point on both axes; for example point
                    // (300,400) gives (309,391,144,18).
                    textRect = new RectangleF(pPoint.X + 9f, pPoint.Y - 9f, FLAG_WIDTH, FLAG_HEIGHT);
                    break;

                case 180:
                    // Mirrored placement: with the same point (300,400) the box is
                    // (147,391,144,18) and ends 9 units before the point.
                    textRect = new RectangleF(pPoint.X - FLAG_WIDTH - 9f, pPoint.Y - 9f, FLAG_WIDTH, FLAG_HEIGHT);
                    break;

                case 90:
                    // On 90 and 270 degree pages the flag's width and height are swapped so it
                    // runs along page Y.
                    textRect = new RectangleF(pPoint.X - 9f, pPoint.Y + 9f, FLAG_HEIGHT, FLAG_WIDTH);
                    break;

                case 270:
                    textRect = new RectangleF(pPoint.X - 9f, pPoint.Y - FLAG_WIDTH - 9f, FLAG_HEIGHT, FLAG_WIDTH);
                    break;
            }

            // Sizing, rebuilding and the switch to text editing happen in the shared completion
            // step.
            CompleteCreation(lAnnotationFreeText, textRect);
            _analytics.EventTrack(AnalyticsCategory.Annotation, "LinkedFlagAdded");
        }

        /// <summary>
        /// Places a typewriter box at a single click, sized to one empty line plus margins and
        /// shifted so the click marks the text start, with the layout turned to match the page
        /// rotation.
        /// </summary>
        private void CreateTypewriter(BBPointF pPoint)
        {
            DocumentCanvas lDocumentCanvas = ActiveDocumentCanvas;

            pPoint = UnitsManager.GetSnapPointPDF(lDocumentCanvas, lDocumentCanvas.ScreenToPDF(pPoint));

            // A zero-size rectangle anchored at the snapped click; the switch below moves and
            // sizes it.
            RectangleF lRect = new RectangleF(pPoint, BBSizeF.Empty);

            // These defaults apply when the temp annotation is not a free-text annotation: no
            // border, 12 point font and no preset margin.
            float lBorderWidth = 0f;
            float lFontSize = 12f;

            bool lbDefaultMarginSet = false;
            float lDefaultMargin = 0f;

            Page lPage = lDocumentCanvas.DocumentContext.ActivePage;
            AnnotationFreeText lAnnotationFreeText = lPage.Annotations.Add(AnnotationTypeEnu.Typewriter, Redline.Core.TempAnnotation as AnnotationFreeText) as AnnotationFreeText;

            if (Redline.Core.TempAnnotation is AnnotationFreeText)
            {
                AnnotationFreeText tempAnnotationFreeText = Redline.Core.TempAnnotation as AnnotationFreeText;
                lBorderWidth = tempAnnotationFreeText.BorderWidth;
                lFontSize = tempAnnotationFreeText.RichText.DefaultFontSize;
                lbDefaultMarginSet = tempAnnotationFreeText.RichText.DefaultMarginSet;
                lDefaultMargin = tempAnnotationFreeText.RichText.DefaultMargin;
            }

            float lMargin;
            if (lbDefaultMarginSet)
            {
                // The margin includes the border width so that text clears the drawn border.
                lMargin = lDefaultMargin + lBorderWidth;
            }
            else
            {
                // Without a preset margin, 5 units plus the border is used.
                lMargin = 5 + lBorderWidth;
            }

            // One line is taken as 1.15 times the font size, and the extra 0.15 is added above the
            // margin. Defaults give a margin of 5, a top offset of 6.8, a width of 10 and a height
            // of 23.8.
            float lTopOffset = lMargin + (lFontSize * 1.15f - lFontSize);
            float lWidth = 2 * lMargin;
            float lHeight = 2 * lMargin + (lFontSize * 1.15f);

            int lVisualRotation = lPage.Rotate % 360;
            switch (lVisualRotation)
            {
                case 0:
                default:
                    // Unrotated: with the defaults, a click at (200,300) gives the box
                    // (195,293.2,10,23.8).
                    lRect.X -= lMargin;
                    lRect.Y -= lTopOffset;
                    lRect.Width = lWidth;
                    lRect.Height = lHeight;
                    break;

                case 180:
                    // At 180 degrees the offsets are measured from the opposite corner, so the
                    // click stays at the text start of the upside-down box.
                    lRect.X -= lWidth - lMargin;
                    lRect.Y -= lHeight - lTopOffset;
                    lRect.Width = lWidth;
                    lRect.Height = lHeight;
                    break;

                case 90:
                    // On 90 and 270 degree pages width and height are swapped, and the top offset
                    // moves to the X axis.
                    lRect.X -= lHeight - lTopOffset;
                    lRect.Y -= lMargin;
                    lRect.Width = lHeight;
                    lRect.Height = lWidth;
                    break;

                case 270:
                    lRect.X -= lTopOffset;
                    lRect.Y -= lWidth - lMargin;
                    lRect.Width = lHeight;
                    lRect.Height = lWidth;
                    break;
            }

            CompleteCreation(lAnnotationFreeText, lRect);
        }

        /// <summary>
        /// Builds a text box or callout from a completed selection. The rectangle is converted to
        /// PDF space and snapped; for callouts it is then reshaped into the text box while the leg
        /// points are stored on the annotation.
        /// </summary>
        private void CreateFreeText(RectangleF pRect)
        {
            AnnotationFreeText lFreeText = null;
            DocumentCanvas lDocCanvas = this.ActiveDocumentCanvas;
            pRect = this.UnitsManager.GetSnapRectanglePDF(lDocCanvas, lDocCanvas.ScreenToPDF(pRect));
            if (m_eFreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCallout || m_eFreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9)
            {
                if (m_eFreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9)
                {
                    lFreeText = lDocCanvas.DocumentContext.ActivePage.Annotations.Add(AnnotationTypeEnu.Cloud9Callout,
                        Redline.Core.TempAnnotation as AnnotationFreeText) as AnnotationFreeText;
                }
                else
                {
                    lFreeText = lDocCanvas.DocumentContext.ActivePage.Annotations.Add(AnnotationTypeEnu.Callout,
                        Redline.Core.TempAnnotation as AnnotationFreeText) as AnnotationFreeText;
                }

                // The leg tip comes from the same snapped start point the preview used, so the
                // created callout matches what was drawn.
                BBPointF lStartCalloutSnap = UnitsManager.GetSnapPointPDF(lDocCanvas, PDFRectangleMousePosition);
                bool pRightJustify;
                // For callouts, pRect changes here from the leg rectangle into the text box
                // rectangle that CompleteCreation applies.
                List<BBPointF> lCalloutPoints = GetCalloutPoints(lFreeText, lStartCalloutSnap, ref pRect, out pRightJustify);

                lFreeText.SetCallout(lCalloutPoints);
            }
            else
            {
                lFreeText = lDocCanvas.DocumentContext.ActivePage.Annotations.Add(AnnotationTypeEnu.FreeText,
                    Redline.Core.TempAnnotation as AnnotationFreeText) as AnnotationFreeText;
            }
            System.Diagnostics.Debug.Assert(lFreeText != null);

            CompleteCreation(lFreeText, pRect);
        }
        #endregion // Create Annotation type

        #region Process
        /// <summary>
        /// Invalidates the snap widget region before the base handles the move, so the widget is
        /// redrawn at its new place as the pointer moves.
        /// </summary>
        protected override Mirilix.Core.Graphics.BBRectangle ProcessMoveLeft(MouseEventArgs e, Annotation pAnnotation, Boolean pInvalidate)
        {
            var lMaskInvalidRegion = UnitsManager.GetSnapContentWidgetRegion(ActiveDocumentCanvas);
            ActiveDocumentCanvas.Invalidate(lMaskInvalidRegion);

            // Stores the event location, which is in the canvas's screen coordinates.
            lastKnownPosition = (BBPointF)e.Location.ToBB();

            return base.ProcessMoveLeft(e, pAnnotation, pInvalidate);
        }

        /// <summary>
        /// With the constraint key held, callout legs lock to horizontal, vertical or an exact 45
        /// degree diagonal; other types use the base constraint.
        /// </summary>
        public override BBPointF GetShiftPoint(BBPointF pPoint, BBPointF pStartPoint, out PDFVectorDataSnapAngle pSnapAngle)
        {
            if (m_eFreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCallout || m_eFreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9)
            {
                float lDeltaX = pPoint.X - pStartPoint.X;
                float lDeltaY = pPoint.Y - pStartPoint.Y;
                // A zero Y change is replaced by a tiny value to avoid dividing by zero; the ratio
                // becomes huge, so the leg locks horizontal. If both changes are zero, the ratio
                // is 0 and the leg locks vertical.
                float lAbsRatio = Math.Abs(lDeltaX / (lDeltaY == 0 ? 1e-9f : lDeltaY));

                // Below 0.5 the motion is mostly along Y, so X is pinned to the start; above 2 Y
                // is pinned instead.
                if (lAbsRatio < 0.5f) // Lock to vertical line
                {
                    pSnapAngle = PDFVectorDataSnapAngle.Degree90;
                    return new BBPointF(pStartPoint.X, pPoint.Y);
                }
                else if (lAbsRatio > 2f) // Lock to horizonal line
                {
                    pSnapAngle = PDFVectorDataSnapAngle.Degree0;
                    return new BBPointF(pPoint.X, pStartPoint.Y);
                }

                //will lock things to exactly a 45 degree angle in one of the 4 corners
                float lDeltaMove = 0f;

                // Between the two thresholds both changes are non-zero, so exactly one diagonal
                // branch applies. Example: change (30,20) gives a move of 25 and the point start
                // plus (25,25).
                if ((lDeltaX > 0) && (lDeltaY > 0)) // Down and right
                {
                    pSnapAngle = PDFVectorDataSnapAngle.Degree45;
                    lDeltaMove = (lDeltaX + lDeltaY) / 2;
                }
                else if ((lDeltaX < 0) && (lDeltaY > 0)) // Up And Right
                {
                    pSnapAngle = PDFVectorDataSnapAngle.DegreeMinus45;
                    // Opposite signs use the other diagonal; change (-30,20) gives a move of 25
                    // and the point start plus (-25,25).
                    lDeltaMove = (-lDeltaX + lDeltaY) / 2;
                    return new BBPointF(pStartPoint.X - lDeltaMove, pStartPoint.Y + lDeltaMove);
                }
                else if ((lDeltaX > 0) && (lDeltaY < 0)) // Down And Left
                {
                    pSnapAngle = PDFVectorDataSnapAngle.DegreeMinus45;
                    lDeltaMove = (lDeltaX - lDeltaY) / 2;
                    return new BBPointF(pStartPoint.X + lDeltaMove, pStartPoint.Y - lDeltaMove);
                }
                else // Up and Left
                {
                    pSnapAngle = PDFVectorDataSnapAngle.Degree45;
                    // Both changes are negative here, so the averaged move is negative; (-30,-20)
                    // gives start plus (-25,-25) through the shared return below.
                    lDeltaMove = (lDeltaX + lDeltaY) / 2;
                }
                //move the point to the snap angle location
                return new BBPointF(pStartPoint.X + lDeltaMove, pStartPoint.Y + lDeltaMove);
            }
            else
            {
                return base.GetShiftPoint(pPoint, pStartPoint, out pSnapAngle);
            }
        }

        #endregion // Process

        /// <summary>
        /// Prepares the shared temp annotation that creation uses for the current type. It runs
        /// only when CheckCleanTempAnnotation returns true, then styles a new annotation on the
        /// temp page, registers a second one from it as the temp annotation, and deletes the first.
        /// </summary>
        public void BuildTempAnnotation()
        {
            if (this.CheckCleanTempAnnotation<AnnotationFreeText>())
            {
                // Inner text padding applied to plain, callout, cloud and typewriter types; flags
                // keep their own margin.
                float lfBorderPadding = 3f; //pretty arbitrary
                AnnotationTypeEnu lType = AnnotationTypeEnu.FreeText;
                AnnotationFreeText lAnnotationTemp = null;

                AFontItem lDefaultFontBold = Revu.Application.AnnotationPropertyManager.LookupBestFontForCurrentLocale(true);
                AFontItem lDefaultFontNonBold = Revu.Application.AnnotationPropertyManager.LookupBestFontForCurrentLocale(false);

                switch (m_eFreeTextType)
                {
                    case AnnotationFreeText.FreeTextTypeEnu.None:
                        {
                            lType = AnnotationTypeEnu.FreeText;
                            lAnnotationTemp = Redline.Core.TempPage.Annotations.Add(lType) as AnnotationFreeText;
                            break;
                        }
                    case AnnotationFreeText.FreeTextTypeEnu.FreeTextCallout:
                        {
                            lType = AnnotationTypeEnu.Callout;
                            lAnnotationTemp = Redline.Core.TempPage.Annotations.Add(lType) as AnnotationFreeText;
                            // Callouts start with an open arrow line end and cloud callouts with a
                            // cloud line end; the shared block below sets the rest of their style.
                            lAnnotationTemp.LineEnd = LineEndEnum.OpenArrow;
                            break;
                        }
                    case AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9:
                        {
                            lType = AnnotationTypeEnu.Cloud9Callout;
                            lAnnotationTemp = Redline.Core.TempPage.Annotations.Add(lType) as AnnotationFreeText;
                            lAnnotationTemp.LineEnd = LineEndEnum.Cloud;
                            break;
                        }
                    case AnnotationFreeText.FreeTextTypeEnu.FreeTextTypewriter:
                        {
                            lType = AnnotationTypeEnu.Typewriter;
                            lAnnotationTemp = Redline.Core.TempPage.Annotations.Add(lType) as AnnotationFreeText;
                            // Typewriter text has no fill and no border, with 12 point bold black
                            // text.
                            lAnnotationTemp.Color = BBColor.Transparent;
                            lAnnotationTemp.BorderWidth = 0;
                            lAnnotationTemp.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.FontSize, 12f);
                            lAnnotationTemp.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.Font, lDefaultFontBold);
                            lAnnotationTemp.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.TextColor, BBColor.Black);
                            lAnnotationTemp.RichText.Body.Margin = lfBorderPadding;
                            break;
                        }
                    case AnnotationFreeText.FreeTextTypeEnu.FreeTextFlag:
                        {
                            lType = AnnotationTypeEnu.Flag;
                            lAnnotationTemp = Redline.Core.TempPage.Annotations.Add(lType) as AnnotationFreeText;
                            lAnnotationTemp.LineColor = BBColor.Black;
                            // Flags take the theme's red as fill at 60 percent fill opacity, with
                            // full stroke opacity and white non-bold text.
                            lAnnotationTemp.Color = BBTheme.Theme.RedColor.ToBBColor();
                            lAnnotationTemp.BorderWidth = 0;
                            lAnnotationTemp.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.TextColor, BBColor.White);
                            lAnnotationTemp.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.Font, lDefaultFontNonBold);
                            lAnnotationTemp.Opacity = 1.0f;
                            lAnnotationTemp.OpacityFill = 0.60f;
                            break;
                        }
                }

                // Plain text, callouts and cloud callouts share one style: red line and text, no
                // fill, no border, 12 point non-bold text.
                if (m_eFreeTextType == AnnotationFreeText.FreeTextTypeEnu.None ||
                    m_eFreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCallout ||
                    m_eFreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9)
                {
                    lAnnotationTemp.LineColor = BBColor.Red;
                    lAnnotationTemp.Color = BBColor.Transparent;
                    lAnnotationTemp.BorderWidth = 0;
                    lAnnotationTemp.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.FontSize, 12f);
                    lAnnotationTemp.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.Font, lDefaultFontNonBold);
                    lAnnotationTemp.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.TextColor, BBColor.Red);
                    lAnnotationTemp.RichText.Body.Margin = lfBorderPadding;
                }

                // The null-conditional calls only run when the switch produced an annotation of
                // the expected type.
                lAnnotationTemp?.SetSubject();
                lAnnotationTemp?.Rebuild();
                // The registered temp annotation is the one made from the styled intermediate; it
                // is rebuilt, and then the intermediate is removed from the temp page.
                Redline.Core.TempAnnotation = Redline.Core.TempPage.Annotations.Add(lType, lAnnotationTemp);
                Redline.Core.TempAnnotation.Rebuild();
                Redline.Core.TempPage.Annotations.Delete(lAnnotationTemp, false);
            }
        }

        /// <summary>
        /// Always true.
        /// </summary>
        public Boolean ShowTempAnnotationInProperties
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Ends the callout resize stage. The selector's final drag must be recorded before
        /// CreateFreeText runs, and the selector must be cleared only afterwards, because
        /// GetCalloutPoints reads its drag to widen the box.
        /// </summary>
        public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            if (m_oResizingSelector != null)
            {
                m_oResizingSelector.MouseUpLeft(e, pAnnotation);

                CreateFreeText(m_oFirstRectangle);
                m_oResizingSelector = null;
            }
            else
            {
                // Outside the resize stage the base completes the rectangle, which can raise
                // OnSelectRectangle.
                base.MouseUpLeft(e, pAnnotation);
            }
        }

        /// <summary>
        /// During the resize stage, moves go to the resizing selector, and the text box area before
        /// and after the move is repainted.
        /// </summary>
        public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            if (m_oResizingSelector != null)
            {
                DocumentCanvas lDocumentCanvas = ActiveDocumentCanvas;

                AnnotationFreeText lTempFreeText = Redline.Core.TempAnnotation as AnnotationFreeText;

                List<BBPointF> lCalloutPoints;
                RectangleF lTextBoxRect;
                // The box is measured before the selector moves, so the old area is part of the
                // repaint.
                GetCalloutPointsRect(lTempFreeText, out lCalloutPoints, out lTextBoxRect);

                //
                //Invalidate the movements
                //
                BBRectangle lInvalidationRect = BBRectangle.Round(lDocumentCanvas.PDFToScreen(lTextBoxRect));

                m_oResizingSelector.MouseMoveLeft(e, pAnnotation);

                // Measured again after the move; the union of the old and new boxes covers both
                // shrinking and growing.
                GetCalloutPointsRect(lTempFreeText, out lCalloutPoints, out lTextBoxRect);

                BBRectangle lNewRect = BBRectangle.Round(lDocumentCanvas.PDFToScreen(lTextBoxRect));

                lInvalidationRect = BBRectangle.Union(lInvalidationRect, lNewRect);

                // The same callout margin used by InvalidRectangle, to cover the edit box that
                // extends past the box's bounds.
                lInvalidationRect.Inflate(this.InvalidRectInflationValue, this.InvalidRectInflationValue);
                ActiveDocumentCanvas.Invalidate(lInvalidationRect.ToGDI());
            }
            else
            {
                base.MouseMoveLeft(e, pAnnotation);
            }
        }

        /// <summary>
        /// Shared last step of every creation path: it sizes and rebuilds the annotation, updates
        /// defaults, makes it active, and switches to the rich-text edit interaction, setting which
        /// tool to return to afterwards. OnCompleted is raised last.
        /// </summary>
        private void CompleteCreation(AnnotationFreeText pAnn, RectangleF pRect)
        {
            DocumentContext lDocContext = this.ActiveDocumentCanvas.DocumentContext;

            if (lDocContext == null)
            {
                // it is possible for the doc context to be null during save/close after user events detected. (likely due to apartment threading) - BB-61457
                return;
            }

            // The rectangle is applied before re-anchoring and rebuilding, since both work from
            // it.
            pAnn.RectangleF = pRect;

            //If text is a callout then we should rebuild the callout since we adjusted the rectangle
            if (m_eFreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCallout || m_eFreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9)
            {
                // Callout legs are re-anchored to the rectangle that was just set.
                pAnn.ReanchorCallout();
            }

            pAnn.Rebuild();

            // With dynamic defaults on, the new annotation's style becomes the default for later
            // annotations of its kind.
            if (Revu.Application.DynamicDefault)
            {
                Revu.Application.DefaultsManager.SetDefaultAnnotation(pAnn);
            }

            // Raised after the annotation is built and defaults are stored, but before the edit
            // interaction starts.
            if (this.BeforeSwitchToEditText != null)
            {
                this.BeforeSwitchToEditText();
            }

            // the default cloud brush is actually on the cloud brush
            if (m_eFreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9 && Revu.Application.DynamicDefault)
            {
                // The temp annotation list is reversed only for the duration of storing the cloud
                // part's default and then restored to its original order.
                Redline.Core.TempAnnotations.Reverse();
                Revu.Application.DefaultsManager.SetDefaultAnnotation(pAnn.Cloud9Friend);
                Redline.Core.TempAnnotations.Reverse();
            }

            lDocContext.ActiveAnnotation = pAnn;
            this.InputManager.CurrentInputAnnotation = pAnn;

            ((IRefreshView)Redline.Core).DoViewRefresh(lDocContext.Document, GraphicsUtil.RefreshFlags.RenderExempt);

            // The temporary sticky flag is read before the interaction switch and written back
            // after it, so its value carries over to the edit interaction.
            bool lbTemp = this.InputManager.TempStickyInteractionMode;
            this.InputManager.SetCurrentInteraction("EditFreeTextContent");
            this.InputManager.TempStickyInteractionMode = lbTemp;

            // The return mode can only be set when the new interaction is a rich-text editor;
            // otherwise this step is skipped.
            AEditRichText lEditRichText = this.InputManager.CurrentInteraction as AEditRichText;
            if (lEditRichText != null)
            {
                //
                // this is a symmetrical little pattern here.  we have done something similar with other tools.
                //

                if (this.InputManager.StickyInterractionMode)
                {
                    // In sticky mode editing returns to the same add tool; for example, a finished
                    // callout goes back to "AddCallout" so another can be placed.
                    switch (m_eFreeTextType)
                    {
                        case AnnotationFreeText.FreeTextTypeEnu.None:
                            lEditRichText.SetReturnInterractionMode("AddFreeText");
                            break;
                        case AnnotationFreeText.FreeTextTypeEnu.FreeTextCallout:
                            lEditRichText.SetReturnInterractionMode("AddCallout");
                            break;
                        case AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9:
                            lEditRichText.SetReturnInterractionMode("AddCloud9Callout");
                            break;
                        case AnnotationFreeText.FreeTextTypeEnu.FreeTextTypewriter:
                            lEditRichText.SetReturnInterractionMode("AddTypewriter");
                            break;
                        case AnnotationFreeText.FreeTextTypeEnu.FreeTextFlag:
                            lEditRichText.SetReturnInterractionMode("AddFlag");
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    // Without sticky mode, typewriter still returns to itself, and every other
                    // type returns to the default interaction.
                    lEditRichText.SetReturnInterractionMode(m_eFreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextTypewriter ? "AddTypewriter" : this.InputManager.DefaultInterractionMode);
                }
            }
            AnalyticsHelpers.TrackLineStyle(Revu.Application.LineSetManager.MatchStyleItem2(pAnn), pAnn, "AddMarkupWithLineStyle");

            OnCompleted?.Invoke();
        }

        /// <summary>
        /// Chosen once in the constructor; selects the creation path, preview, cursor, prompt and
        /// return mode.
        /// </summary>
        private AnnotationFreeText.FreeTextTypeEnu m_eFreeTextType;

        public event DradeZa.Handler BeforeSwitchToEditText; // This is fired when we are switching to the edit content interaction.
        public event DradeZa.Handler OnCompleted; // This is fired when we are done handling adding the freetext

        /// <summary>
        /// Starting width of a callout text box before the resize drag widens it.
        /// </summary>
        public const float TEXT_BOX_WIDTH = 126f;
        public const float TEXT_BOX_HEIGHT = 72f;
        /// <summary>
        /// Flag box size used by CreateFlag, with width and height swapped on 90 and 270 degree
        /// pages.
        /// </summary>
        public const float FLAG_HEIGHT = 18f;
        public const float FLAG_WIDTH = 144f;

        /// <summary>
        /// Latest left-drag location from ProcessMoveLeft, in screen coordinates.
        /// </summary>
        private BBPointF lastKnownPosition;
    }
}
