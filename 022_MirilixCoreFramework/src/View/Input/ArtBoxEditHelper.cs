using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Types.Core.Enums;
using System;
using System.Collections.Generic;
using System.Text;

namespace Mirilix.Core.Framework.View.Input
{
    /// <summary>
    /// Tracks one corner-grip drag of the active page's art box. While _artBoxEditIndex is -1 no
    /// drag is in progress, the move and mouse-up handlers return false and painting uses the
    /// page's stored art box. Mouse down on a grip starts a drag, move updates the preview, and
    /// mouse up commits it and resets the index.
    /// </summary>
    public class ArtBoxEditHelper
    {
        #region Class Variables

        private int _artBoxEditIndex;								// Index of box editing.
        private BBRectangleF _tempArtBox;							// Rectangle of box drawn.
        private BBPointF _mouseDownArtBoxOffset;                    // The offset (screen) point of where rect will be drawn knowing the grip clicked.

        private AFontItem _cachedFont;                              // Cached font to avoid an extensive search of fonts every render.

        private IAppUnitConverter _unitConverter;                   // The unit converter. Used for rendering text in the current app units.
        private IGridSnapper _gridSnapper;                          // Used for snapping behaviour.

        #endregion

        #region Constructor

        public ArtBoxEditHelper(IAppUnitConverter pConverter, IGridSnapper pGridSnapper)
        {
            if (pConverter == null || pGridSnapper == null)
            {
                throw new ArgumentNullException();
            }

            // -1 means no grip is held. The move, mouse-up and paint paths all test for a negative
            // index, so any other starting value would make them act as if a drag were already in
            // progress.
            _artBoxEditIndex = -1;
            _tempArtBox = BBRectangleF.Empty;
            _mouseDownArtBoxOffset = BBPointF.Empty;

            _unitConverter = pConverter;
            _gridSnapper = pGridSnapper;

            InitFont(pConverter);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Initializes the font that will be used to display the width and height of the new art box.
        /// </summary>
        private void InitFont(IAppUnitConverter pConverter)
        {
            // Picks the font once here rather than on each paint. Every unit name that could be
            // shown is passed through TryFindBetterFont, so the label can display any unit symbol
            // the converter may return.
            IFontCache cache = PDFFactory.Worker.GetFontCache();

            //Building a string/char array of all unit names and symbols that may be used for the conversion display.
            StringBuilder sb = new StringBuilder();
            foreach (UnitsEnu unit in Enum.GetValues(typeof(UnitsEnu)))
            {
                sb.Append(pConverter.GetApplicationUnitName(unit));
            }

            AFontItem font = cache.Helvetica;
            // The HashSet removes repeated characters so each distinct character is checked only
            // once. Each better match replaces the running font, so later characters are checked
            // against the font chosen so far.
            foreach (char c in new HashSet<char>(sb.ToString()))
            {
                AFontItem better;
                if (cache.TryFindBetterFont(font, c, out better))
                {
                    font = better;
                }
            }

            _cachedFont = font;
        }

        #endregion

        #region Public Methods

        #region Input Methods

        /// <summary>
        /// Processes the mouse down event given a mouse point on the document canvas.
        /// </summary>
        public bool ProcessMouseDownLeft(IDocumentCanvasCore pDocCanvas, BBPointF pPt)
        {
            //Check active document.
            if (pDocCanvas?.DocumentContext?.ActivePage?.ArtBox == null)
            {
                return false;
            }

            Page activePage = pDocCanvas.DocumentContext.ActivePage;

            BBRectangleF pageArtBox = activePage.ArtBox;

            BBRectangleF screenArtBox = pDocCanvas.PDFToScreen(pageArtBox);
            // Grips are drawn outside the art box, offset by twice the display radius; see
            // ProcessPaint. Hit testing has to use the same inflated corners, or clicks on the
            // drawn grips would miss.
            screenArtBox.Inflate(ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2, ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2);

            // Converts back to PDF space because the loop below takes each corner back to screen
            // space one point at a time.
            BBRectangleF tmpScreenArtBox = pDocCanvas.ScreenToPDF(screenArtBox);

            BBPointF[] pageArtBoxPts = GraphicUtil.RectangleFToPointFArray(pageArtBox);
            BBPointF[] pageArtBoxScreenPts = GraphicUtil.RectangleFToPointFArray(tmpScreenArtBox);

            for (int i = 0; i < pageArtBoxPts.Length; i++)
            {
                BBPointF ptScreen = pDocCanvas.PDFToScreen(pageArtBoxScreenPts[i]);
                BBRectangleF rcHandle = new BBRectangleF(ptScreen.X - ControlPoint.CONTROL_POINT_SELECTION_RADIUS, ptScreen.Y - ControlPoint.CONTROL_POINT_SELECTION_RADIUS, ControlPoint.CONTROL_POINT_SELECTION_RADIUS * 2, ControlPoint.CONTROL_POINT_SELECTION_RADIUS * 2);
                if (rcHandle.Contains(pPt))
                {
                    BBPointF pageArtBoxPt = pDocCanvas.PDFToScreen(pageArtBoxPts[i]);
                    // Stores how far the click is from the real (non-inflated) corner. Later moves
                    // subtract this offset, so the corner does not jump by the grip offset when
                    // the drag starts.
                    _mouseDownArtBoxOffset = new BBPointF(pPt.X - pageArtBoxPt.X, pPt.Y - pageArtBoxPt.Y);                  

                    _artBoxEditIndex = i;
                    // Seeds the preview with the current art box so a paint before the first move
                    // still draws the unchanged box.
                    _tempArtBox = new BBRectangleF(activePage.ArtBox.X, activePage.ArtBox.Y, activePage.ArtBox.Width, activePage.ArtBox.Height);

                    return true;
                }
            }

            // A click that misses every grip clears any earlier selection, so later moves and
            // mouse-ups do nothing.
            _artBoxEditIndex = -1;
            return false;
        }

        /// <summary>
        /// Processes the mouse move event given a mouse point on the document canvas.
        /// </summary>
        /// <returns>Returns true if art box is within proximity of the mouse.</returns>
        public bool ProcessMouseMove(IDocumentCanvasCore pDocCanvas, BBPointF pPt)
        {
            //Check active document.
            if (pDocCanvas?.DocumentContext?.ActivePage?.ArtBox == null)
            {
                return false;
            }

            Page activePage = pDocCanvas.DocumentContext.ActivePage;

            BBRectangleF screenArtBox = pDocCanvas.PDFToScreen(activePage.ArtBox);
            screenArtBox.Inflate(ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2, ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2);

            BBPointF[] ptArrays = GraphicUtil.RectangleFToPointFArray(screenArtBox);

            foreach (BBPointF pDisplayArtBox in ptArrays)
            {
                // The hover area is 2 pixels larger on each side than the click area in
                // ProcessMouseDownLeft. Example: with a selection radius of 4 the click square is
                // 8 wide and the hover square is 12 wide.
                BBRectangleF rcHandle = new BBRectangleF(pDisplayArtBox.X - ControlPoint.CONTROL_POINT_SELECTION_RADIUS - 2, pDisplayArtBox.Y - ControlPoint.CONTROL_POINT_SELECTION_RADIUS - 2,
                    (ControlPoint.CONTROL_POINT_SELECTION_RADIUS * 2) + 4, (ControlPoint.CONTROL_POINT_SELECTION_RADIUS * 2) + 4);
                if (rcHandle.Contains(pPt))
                {
                    return true;
                }
            }

            return false;
        }


        public bool ProcessMouseUpLeft(IDocumentCanvasCore pDocCanvas, BBPoint pPt)
        {
            //Check active document.
            if (pDocCanvas?.DocumentContext?.ActivePage?.ArtBox == null || _artBoxEditIndex < 0)
            {
                return false;
            }

            Page activePage = pDocCanvas.DocumentContext.ActivePage;

            //Get the art box as an array of points.
            BBPointF[] ptArray = GraphicUtil.RectangleFToPointFArray(activePage.ArtBox);

            //Offset the point being considered knowing where the cursor is in it.
            BBPointF ptPageBoundingBox = new BBPointF(pPt.X - _mouseDownArtBoxOffset.X, pPt.Y - _mouseDownArtBoxOffset.Y);

            //Check if grid snapping point.
            BBPointF startPt = _gridSnapper.GetGridSnapPointPDF(pDocCanvas, pDocCanvas.ScreenToPDF(ptPageBoundingBox));

            //The other point of the art box to calculate against.
            BBPointF endPt;
            // Indices 0↔2 and 1↔3 are opposite corners of the array from RectangleFToPointFArray.
            // The opposite corner stays fixed while the dragged corner follows the snapped cursor.
            switch (_artBoxEditIndex)
            {
                case 0:
                    endPt = ptArray[2];
                    break;
                case 1:
                    endPt = ptArray[3];
                    break;
                case 2:
                    endPt = ptArray[0];
                    break;
                case 3:
                    endPt = ptArray[1];
                    break;
                default:
                    endPt = ptArray[2];
                    break;
            }

            // Building a bounding box of the two points normalises the result, so dragging past
            // the fixed corner flips the box instead of giving a negative width or height.
            BBRectangleF rctArea = GraphicUtil.FindBoundingBoxPoints(new BBPointF[] { startPt, endPt });

            //Keep art box from going beyond the page boundaries.
            //Also, check if resulting bounding box is zero, it must not be.
            rctArea.Intersect(activePage.MediaBox);
            if (rctArea.Width > 0 && rctArea.Height > 0)
            {
                try
                {
                    // The end call sits in finally so the transaction is always closed, even if
                    // UpdatePageSetup throws. Every other page box is passed back unchanged, so
                    // only the art box changes.
                    activePage.Document.TransactionStart(Properties.Resources.StrResizeStamp, DocTransRebuildEnum.doc);
                    activePage.UpdatePageSetup(activePage.MediaBox, activePage.CropBox, activePage.TrimBox, activePage.BleedBox, rctArea, 1, 0, BBPointF.Empty, false);
                }
                finally
                {
                    activePage.Document.TransactionEnd();
                }
            }

            // Returns true even when the resize was rejected, because the mouse-up still ended a
            // drag this helper owned.
            _artBoxEditIndex = -1;
            _tempArtBox = BBRectangleF.Empty;
            return true;
        }

        public bool ProcessMouseMoveLeft(IDocumentCanvasCore pDocCanvas, BBPointF pPt)
        {
            //Check active document.
            if (pDocCanvas?.DocumentContext?.ActivePage?.ArtBox == null || _artBoxEditIndex < 0)
            {
                return false;
            }

            Page activePage = pDocCanvas.DocumentContext.ActivePage;

            //Get the art box as an array of points.
            BBPointF[] rcArtBoxPts = GraphicUtil.RectangleFToPointFArray(activePage.ArtBox);

            //Offset the point being considered knowing where the cursor is in it.
            BBPointF ptPageBoundingBox = new BBPointF(pPt.X - _mouseDownArtBoxOffset.X, pPt.Y - _mouseDownArtBoxOffset.Y);

            //Check if grid snapping point.
            BBPointF startPt = _gridSnapper.GetGridSnapPointPDF(pDocCanvas, pDocCanvas.ScreenToPDF(ptPageBoundingBox));

            //The other point of the art box to calculate against.
            BBPointF endPt;
            // Uses the same corner pairing as ProcessMouseUpLeft, so the preview matches what will
            // be saved. Any change to one switch must be made in the other as well.
            switch (_artBoxEditIndex)
            {
                case 0:
                    endPt = rcArtBoxPts[2];
                    break;
                case 1:
                    endPt = rcArtBoxPts[3];
                    break;
                case 2:
                    endPt = rcArtBoxPts[0];
                    break;
                case 3:
                    endPt = rcArtBoxPts[1];
                    break;
                default:
                    endPt = rcArtBoxPts[2];
                    break;
            }

            //Keep art box from going beyond the page boundaries.
            _tempArtBox = GraphicUtil.FindBoundingBoxPoints(new BBPointF[] { startPt, endPt });
            // The preview is clipped to the MediaBox but not checked for zero size, so the drawn
            // box can collapse while the saved box would be rejected.
            _tempArtBox.Intersect(activePage.MediaBox);

            return true;
        }

        /// <summary>
        /// Paints the art box edit helper with the given graphics.
        /// </summary>
        public void ProcessPaint(IDocumentCanvasCore pDocCanvas, APDFGraphics pGraphics, bool pIsDisabledStyle)
        {
            // Unlike the input handlers, this method does not guard against a null canvas or
            // DocumentContext.
            Page activePage = pDocCanvas.DocumentContext.ActivePage;

            if (activePage != null)
            {
                BBRectangle screenCropBox = BBRectangle.Round(pDocCanvas.PDFToScreen(activePage.CropBox));

                BBRectangleF tmpArtBox = ((BBRectangleF)activePage.ArtBox);
                if (_artBoxEditIndex >= 0)
                {
                    tmpArtBox = _tempArtBox;
                }

                BBRectangleF screenArtBox = BBRectangle.Round(pDocCanvas.PDFToScreen(tmpArtBox));

                //Compares the points of the rectangle, if different then display a box that is dragging.
                if (!GraphicUtil.ComparePoints(screenCropBox.Location, screenArtBox.Location) || !GraphicUtil.CompareSize(screenCropBox.Size, screenArtBox.Size))
                {
                    //Measures are to be displayed relative to until changed.
                    string displayUnits = _unitConverter.ApplicationUnitsName;

                    //Converts the rectangle from points to the applications default measurement.
                    float w = _unitConverter.ConvertPointsToUnits(tmpArtBox.Width);
                    float h = _unitConverter.ConvertPointsToUnits(tmpArtBox.Height);

                    StringBuilder sb = new StringBuilder();
                    // Example: 612 points with the app in inches prints "8.50 x 11.00" followed by
                    // the unit name; the width value is computed on the line just above.
                    sb.Append(w.ToString("0.00"));
                    sb.Append(" x ");
                    sb.Append(h.ToString("0.00"));
                    sb.Append(" ");
                    sb.Append(displayUnits);

                    // The transform is saved and restored around the text so the translate and
                    // scale do not affect the shading and grips drawn afterwards.
                    BBMatrix matrix = pGraphics.Transform;
                    pGraphics.TranslateTransform(screenArtBox.X + 8, screenArtBox.Y - 10);
                    pGraphics.ScaleTransform(10, 10);

                    using (IPDFBrush fontBrush = pGraphics.CreateBrush(PDFColors.Red))
                    {
                        FontRenderer.DrawString(pGraphics, _cachedFont.Font, fontBrush, sb.ToString(), 10);
                    }
                    pGraphics.Transform = matrix;

                    IPDFGraphicsPath path = pGraphics.CreateGraphicsPath();
                    path.AddRectangle(screenCropBox);
                    path.AddRectangle(screenArtBox);
                    // With Alternate fill mode, the area between the crop box and the art box is
                    // shaded and the inside of the art box stays clear.
                    path.FillMode = PDFFillMode.Alternate;

                    PDFSmoothingMode smooth = pGraphics.SmoothingMode;
                    // Turning smoothing off keeps the shaded edges pixel-sharp. The earlier mode
                    // is restored below.
                    pGraphics.SmoothingMode = PDFSmoothingMode.None;

                    using (IPDFBrush fillBrush = pGraphics.CreateBrush(BBColor.FromArgb(128, BBColor.LightGray)))
                    {
                        pGraphics.FillPath(fillBrush, path);
                    }
                    path.Dispose();

                    pGraphics.SmoothingMode = smooth;
                }

                using (IPDFPen edgePen = pGraphics.CreatePen(BBColor.FromArgb(192, 128, 128, 255), 1))
                {
                    edgePen.SetDashPattern(new float[] { 3, 2 }, 0, 0);

                    //Draws the resizable art box.
                    pGraphics.DrawRectangle(edgePen, screenArtBox);
                }

                //Inflate to account for how we render the grips.
                screenArtBox.Inflate(ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2, ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2);

                BBPointF[] ptArrays = GraphicUtil.RectangleFToPointFArray(screenArtBox);

                using (IPDFBrush grayBrush = pGraphics.CreateBrush(BBColor.FromArgb(192, BBColor.Gray)))
                using (IPDFBrush blueBrush = pGraphics.CreateBrush(BBColor.FromArgb(192, BBColor.Blue)))
                using (IPDFPen blackPen = pGraphics.CreatePen(BBColor.FromArgb(192, BBColor.Black), 1))
                {
                    foreach (BBPointF screenPt in ptArrays)
                    {
                        BBRectangleF handleRect = new BBRectangleF(screenPt.X - ControlPoint.CONTROL_POINT_DISPLAY_RADIUS, screenPt.Y - ControlPoint.CONTROL_POINT_DISPLAY_RADIUS,
                            ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2, ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2);

                        //Draw the resizing grips gray in the disabled style, otherwise blue.
                        pGraphics.FillRectangle(pIsDisabledStyle ? grayBrush : blueBrush, handleRect);
                        pGraphics.DrawRectangle(blackPen, handleRect);
                    }
                }
            }
        }

        #endregion

        #endregion
    }
}
