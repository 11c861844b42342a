using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace DradeZa.PDFGraphics.ColorSpace.Patterns
{
    using Rendering;
    using PDFTypes;
    using Mirilix.Core.Graphics;
    using PDFTypes.Extended;
    using PDFGraphicsTypes = Rendering.PDFGraphicsTypes;
    using Util;
    using Util.Clipping;
    using Mirilix.Core.Graphics;

    internal class PatternTiling : APattern
    {
        /// <summary> The paint type colored value </summary>
        public const int PAINTTYPE_COLORED = 1;

        /// <summary> PaintType values as PDFContentParse compares them; 2 is the uncoloured tiling pattern (PDF 32000-1, 8.7.3.1) </summary>
        internal static class PatternType { internal const int ColoredPattern2 = 2; }

        /// <summary> The paint type uncolored value </summary>
        public const int PAINTTYPE_UNCOLORED = 2;

        // Keys for Pattern PDFDictionary Entries
        internal const String KEY_PAINTTYPE = "PaintType";
        internal const String KEY_TILINGTYPE = "TilingType";
        internal const String KEY_BBOX = "BBox";
        internal const String KEY_XSTEP = "XStep";
        internal const String KEY_YSTEP = "YStep";
        internal const String KEY_RESOURCES = "Resources";
        
        /// <summary> The maximum texture brush scale. Larger scale causes poor caching performance </summary>
        private const Single MAX_TEXTUREBRUSH_SCALE = 10;

        /// <summary> The minimum availability to drawing an image instead of cacheing the brush </summary>
        private const Single MIN_DRAWIMAGE_SCALE = 32;

        /// <summary> The minimum tile size. Tiles will be scaled below this size in order to prevent "tiling" </summary>
        private const Int32 MIN_TILE_SIZE = 16;

        /// <summary> The maximum tile size. Tiles will be scaled above this size in order to prevent performance slow downs </summary>
        private const Int32 MAX_TILE_SIZE = 1024;

        /// <summary> CSPattern holds info for cached patterns </summary>
        private CSPattern m_oCSPattern;

        /// <summary> the document exists for caching </summary>
        private Document m_oDoc;

        /// <summary> The document object parented to parse PDF </summary>
        private DocObject m_oDocObject;

        /// <summary> Pattern X step/offset </summary>
        protected Single m_fXStep;

        /// <summary> Pattern Y step/offset </summary>
        protected Single m_fYStep;

        /// <summary> The bounding box </summary>
        protected BBRectangleF m_rBBox;

        /// <summary> The Tilingtype Colored (1) or Uncolored (2) </summary>
        protected Int32 m_iTilingType;

        /// <summary> The paint type </summary>
        protected Int32 m_iPaintType;

        // cached information
        /// <summary> The cached image </summary>
        private Rendering.PDFGraphicsTypes.IRenderSurface m_oCachedImage;

        /// <summary> The cached brush </summary>
        private Rendering.PDFGraphicsTypes.IPDFBrush m_oCachedBrush;

        /// <summary> The cached scale </summary>
        private Single m_fCachedScale;

        /// <summary> Flag indicating the pattern was drawn with an image instead of a brush </summary>
        private Boolean m_bUsedCachedImage;

        /// <summary> Cached Dim flag value </summary>
        protected Boolean m_bCachedDim;

        /// <summary> The cached color overridet </summary>
        private Boolean m_bCachedColorOverride;

        /// <summary> The cached dim value </summary>
        protected Byte m_iCachedDimValue;

        /// <summary> Whether the parsed stream should be released </summary>
        private Boolean m_bReleaseStream;

        /// <summary> The tiling cell. </summary>
        public TilingCell TilingCell { get; private set; }

        /// <summary> The tile graphic state. </summary>
        protected TilingCell m_oCell { get  { return TilingCell; } }

        /// <summary> The primary locking object </summary>
        private readonly Object _brushSyncRoot = new Object();

        /// <summary>
        /// Initializes a new instance of the <see cref="PatternTiling"/> class.
        /// </summary>
        /// <param name="pCSPattern">The tiling PDF pattern this object wraps</param>
        /// <param name="pDocObj">The tiling PDF content stream</param>
        public PatternTiling(CSPattern pCSPattern, DocObject pDocObj, PDFObject pObj, Boolean pReleaseStream) : base (pDocObj.Document, pObj)
        {
            m_oDoc = pDocObj.Document;
            m_oDocObject = pDocObj;

            m_oCachedImage = null;
            m_fCachedScale = -1;

            m_oCachedBrush = null;
            m_bUsedCachedImage = false;

            m_bCachedDim = false;
            m_iCachedDimValue = 255;
            m_bCachedColorOverride = false;

            m_oCSPattern = pCSPattern;
            m_bUsedCachedImage = false;
            m_bReleaseStream = pReleaseStream;
        }

        /// <summary>
        /// Frees, releases, or resets unmanaged resources.
        /// </summary>
        ~PatternTiling()
        {
            ClearCached();
        }

        /// <summary>
        /// Clears any cache objects. Used in cases where dynamic printing or brush size changes occur, and caching needs to happen before the next fill,
        /// to create a brush of approriate size and detail
        /// </summary>
        private void ClearCached()
        {
            lock(_brushSyncRoot)
            {
                if (m_oCachedBrush != null)
                {
                    // NOTE:
                    // m_oCachedBrush may be referenced by m_oCell.PDFContent.FillPathCommand.Brush.
                    // We need to make sure m_oCachedBrush will not throw in disposing.
                    // Otherwise, it will cause quick exit.
                    // Bug: 132635
                    m_oCachedBrush.Dispose();
                }

                m_oCachedBrush = null;
            
                if (m_oCachedImage != null)
                {
                    m_oCachedImage.Dispose();
                }

                m_oCachedImage = null;

                m_fCachedScale = -1;
                m_bCachedDim = false;
                m_iCachedDimValue = 255;
                m_bUsedCachedImage = false;
                m_bCachedColorOverride = false;
            }
        }

        /// <summary>
        /// Parses the PDF based on the PDFObject.
        /// </summary>
        public override void Parse()
        {
            base.Parse();
            m_fXStep = (m_oDict[KEY_XSTEP] as PDFNumber).ValueFloat;
            m_fYStep = (m_oDict[KEY_YSTEP] as PDFNumber).ValueFloat;
            m_iPaintType = (m_oDict[KEY_PAINTTYPE] as PDFNumber).ValueInt;
            m_iTilingType = (m_oDict[KEY_TILINGTYPE] as PDFNumber).ValueInt;
            m_rBBox = PDFRectangle.ArrayToRectangleF(m_oPtrResolver, m_oPtrResolver.GetXRefItem(m_oDict[KEY_BBOX]) as PDFArray);
        }

        /// <summary>
        /// Setts the tile graphic state based on the cached Pattern
        /// </summary>
        /// <param name="pCachedPattern">The cached pattern.</param>
        internal void SetTilingCell(APattern pCachedPattern)
        {
            // We need another object in graphicstate so it doesn't Dispose
            TilingCell = new TilingCell((pCachedPattern as PatternTiling).TilingCell);
        }

        internal void UpdateCommandList(BBColor pCurrentBaseColor)
        {
            TilingCell.PDFContent.CommandList[1] = new Cleanse.ParseCommandItems.GCommand(Cleanse.ParseCommandItems.GCommandEnum.StrokeColor, new Object[] { pCurrentBaseColor });
            TilingCell.PDFContent.CommandList[2] = new Cleanse.ParseCommandItems.GCommand(Cleanse.ParseCommandItems.GCommandEnum.FillColor, new Object[] { pCurrentBaseColor });
        }

        /// <summary>
        /// Builds the builds a graphicsPath for tile rendering. This is done for each tile. (This gets the tilecell ready for printing)
        /// </summary>
        /// <param name="imageCache">The image cache.</param>
        public override void Build(IImageCache imageCache)
        {
            // We need to create another object in graphicstate so it doesn't Dispose
            TilingCell = new TilingCell(m_oCSPattern, m_oDocObject, m_oPDFStream, m_bReleaseStream, imageCache);
        }

        /// <summary>
        /// Gets the type of paint
        /// </summary>
        /// <value>
        /// The type of the paint.
        /// </value>
        public Int32 PaintType { get { return m_iPaintType; } }

        /// <summary>
        /// Filling bounds is not supported for tiling patterns.
        /// </summary>
        /// <param name="g">The Graphics object.</param>
        /// <param name="pBaseMatrix">The base matrix.</param>
        /// <param name="pBounds">The bounds to fill.</param>
        /// <param name="pDim">The dim flag.</param>
        /// <param name="pDimValue">The dim value.</param>
        public override void FillPath(APDFGraphics g, BBMatrix pBaseMatrix, BBRectangleF pBounds, bool pDim, byte pDimValue)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the type for analytics.
        /// </summary>
        /// <returns></returns>
        public override String GetTypeForAnalytics()
        {
            return "T" + m_iPaintType.ToString() + "-" + m_iTilingType.ToString();
        }

        /// <summary>
        /// Builds a brush and caches it for the specified graphics.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="pXScale"></param>
        /// <param name="pYScale"></param>
        private void BuildBrush(APDFGraphics g, CancellationToken cancel, Single pXScale, Single pYScale, Boolean pDim, Byte pDimValue)
        {
            // absolute values
            Single fAbsoluteXStep = (Single)Math.Abs(m_fXStep);
            Single fAbsoluteYStep = (Single)Math.Abs(m_fYStep);

            bool bUsesColorOverride;

            if (g.IsPrinting)
            {
                // NOTE:
                // When printing multiply the print DPI
                // otherwise the pattern's resolution is too low
                Single fScale = APreferences.Keg.PrintingMaxDPI / 100f;
                if (fScale > 1) {
                    pXScale *= fScale;
                    pYScale *= fScale;
                }
            }

            // minimum DPI scale cannot be less than 1 (100%)
            if (pXScale < 1) {
                pXScale = 1;
            }
            else if (!g.IsPrinting && pXScale > MAX_TEXTUREBRUSH_SCALE && pXScale <= MIN_DRAWIMAGE_SCALE) {
                pXScale = MAX_TEXTUREBRUSH_SCALE; // cap max DPI before moving to image (only for non-printing).
            }

            // minimum DPI scale cannot be less than 1 (100%)
            if (pYScale < 1) {
                pYScale = 1;
            }
            else if (!g.IsPrinting && pYScale > MAX_TEXTUREBRUSH_SCALE && pYScale <= MIN_DRAWIMAGE_SCALE) {
                pYScale = MAX_TEXTUREBRUSH_SCALE; // cap max DPI before moving to image (only for non-printing).
            }

            if (!g.IsPrinting) {
                // if scale greater than 32, use drawImage which is faster. Otherwise use brush (which is faster at lower scales)
                m_bUsedCachedImage = pXScale > MIN_DRAWIMAGE_SCALE || pYScale > MIN_DRAWIMAGE_SCALE;
            }
            else {
                // on printing, we won't use drawImage at all due to performance concern (because during printing, pXScale could go over 200).
                m_bUsedCachedImage = pXScale > MAX_TEXTUREBRUSH_SCALE || pYScale > MAX_TEXTUREBRUSH_SCALE;
            }

            // minimum tile pixel size was hit
            if (pXScale * fAbsoluteXStep < MIN_TILE_SIZE) {
                pXScale = MIN_TILE_SIZE / (Single)fAbsoluteXStep;
                m_bUsedCachedImage = false;
            }

            // minimum tile pixel size was hit
            if (pYScale * fAbsoluteYStep < MIN_TILE_SIZE) {
                pYScale = MIN_TILE_SIZE / (Single)fAbsoluteYStep;
                m_bUsedCachedImage = false;
            }

            // ensure tile image size is not greater than defined maximum png tile size
            if (pXScale * fAbsoluteXStep > MAX_TILE_SIZE) {
                pXScale = MAX_TILE_SIZE / (Single)fAbsoluteXStep;
                m_bUsedCachedImage = pXScale > MIN_DRAWIMAGE_SCALE;

                // if zoom level is so small that re-scaling would cause tile to fall below the threshold,
                // set back to use brush, but below minimum
                if (pXScale * fAbsoluteXStep < 1) {
                    pXScale = 1 / (Single)fAbsoluteXStep;
                    m_bUsedCachedImage = false;
                }
            }

            // ensure tile image size is not greater than defined maximum png tile size
            if (pYScale * fAbsoluteYStep > MAX_TILE_SIZE) {
                pYScale = MAX_TILE_SIZE / (Single)fAbsoluteYStep;
                m_bUsedCachedImage = pYScale > MIN_DRAWIMAGE_SCALE;

                // if zoom level is so small that re-scaling would cause tile to fall below the threshold,
                // set back to use brush, but below minimum
                if (pYScale * fAbsoluteYStep < 1) {
                    pYScale = 1 / (Single)fAbsoluteYStep;
                    m_bUsedCachedImage = false;
                }
            }

            // round scales after checks have been made to ensure we don't fall below MIN_TILE_SIZE
            if (pXScale > 1) {
                pXScale = (Single)Math.Round(pXScale);
            }

            if (pYScale > 1) {
                pYScale = (Single)Math.Round(pYScale);
            }

            bUsesColorOverride = m_oDoc != null && m_oDoc.ColorOverride != null && m_oDoc.ColorOverride.Count > 0;

            if (BBMath.Compare(m_fCachedScale, pXScale) != 0 || m_bCachedDim != pDim || m_iCachedDimValue != pDimValue || bUsesColorOverride || bUsesColorOverride != m_bCachedColorOverride || m_oCachedImage == null) 
            {
                // calculate the x units from the origin (lowerleft)
                Single offsetX = -m_rBBox.X / fAbsoluteXStep;

                // calculate the y units from the origin (lowerleft)
                Single offsetY = -m_rBBox.Y / fAbsoluteYStep;

                // use integer value to get proper starting position
                int offsetXInt = (Int32)offsetX;

                // use integer value to get proper starting position
                int offsetYInt = (Int32)offsetY;

                // decrement if the unit offset was a negative remainder
                if (offsetX < 0) {
                    offsetXInt--;
                }

                // decrement if the unit offset was a negative remainder
                if (offsetY < 0) {
                    offsetYInt--;
                }

                // calculate the x width (upperright)
                Single width = (fAbsoluteXStep - m_rBBox.X) / fAbsoluteXStep;

                // calculate the y width (upperright)
                Single height = (fAbsoluteYStep - m_rBBox.Y) / fAbsoluteYStep;

                // convert the x to int
                int widthInt = (Int32)width;

                // convert the y to int
                int heightInt = (Int32)height;

                // it's easier to just use the x to determine tile count,
                // if the width calculation is remainder 0, x = one greater, minus one
                if (BBMath.IsZero(width - widthInt)) {
                    widthInt--;
                }

                // if the height calculation is remainder 0, x = one greater, minus one
                if (BBMath.IsZero(height - heightInt)) {
                    heightInt--;
                }

                // store the current GState so we can preserve slashes in TileGraphicsState (But only from the first fill)
                PDFGraphicsTypes.IPDFGraphicsState curGState = g.TileGraphicsState;

                // get the full size of the group
                int groupWidth = Math.Abs((Int32)Math.Ceiling(fAbsoluteXStep * pXScale));
                int groupHeight = Math.Abs((Int32)Math.Ceiling(fAbsoluteYStep * pYScale));

                PDFGraphicsTypes.IRenderSurface img = g.PDFGraphicsFactory.CreateRenderSurface(groupWidth, groupHeight);
                Int32 fillOpacity = curGState.FillOpacity;
                Int32 strokeOpacity = curGState.StrokeOpacity;
                
                // Set FillOpacity and SteokeOpacity
                curGState.FillOpacity = g.FillOpacity;
                curGState.StrokeOpacity = curGState.FillOpacity;
                APDFGraphics imgG = null;
                
                try {
                    // static method preseved GS
                    imgG = APDFGraphics.FromImage(g, true, img, APDFGraphicsType.Normal);
                    
                    // add color patch overrides
                    if (bUsesColorOverride) {
                        g.UpdateColorOverride(m_oDoc);
                    }

                    // scale the editing surface
                    imgG.ScaleTransform(pXScale, pYScale);

                    // hold on the matrix for reset system
                    BBMatrix baseMatrix = imgG.Transform;

                    // only for tiling pattern.
                    imgG.InterpolationMode = PDFInterpolationMode.NearestNeighbor;
                    imgG.SmoothingMode = PDFSmoothingMode.AntiAlias;
                    imgG.PixelOffsetMode = PDFPixelOffsetMode.None;

                    // loop the groups
                    for (Int32 x = offsetXInt; x <= widthInt; x++) {
                        // loop the tiles
                        for (Int32 y = offsetYInt; y <= heightInt; y++) {
                            // set the transform to the beginning
                            imgG.Transform = baseMatrix;

                            // offset by the amount of the offsets by the widths and heights
                            imgG.TranslateTransform(x * fAbsoluteXStep, y * fAbsoluteYStep);

                            // draw the tile cell
                            TilingCell.Draw(imgG, cancel, m_rBBox, pDim, pDimValue);
                        }
                    }

                    // dispose no longer needed drawing state
                    imgG.Dispose();
                    imgG = null;

                    if (m_oCachedBrush != null) {
                        m_oCachedBrush.Dispose();
                        m_oCachedBrush = null;
                    }

                    if (!m_bUsedCachedImage) {
                        // build the brush based on the image
                        m_oCachedBrush = g.CreateBrush(img, pXScale, pYScale);

                        // dispose no longer needed image we are done with it
                        img.Dispose();
                        img = null;
                    }
                } catch {
                    if (imgG != null) {
                        imgG.Dispose();
                    }
                    if (img != null) {
                        img.Dispose();
                    }
                    throw;
                } finally {
                    // restore back since we are using only single TileGraphicsState
                    curGState.StrokeOpacity = strokeOpacity;
                    curGState.FillOpacity = fillOpacity;
                }

                // cache the settings
                if (m_oCachedImage != null && m_oCachedImage != img) {
                    m_oCachedImage.Dispose();
                }
                m_oCachedImage = img;
                m_fCachedScale = pXScale;

                // cache the Dim properties
                m_bCachedDim = pDim;
                m_iCachedDimValue = pDimValue;

                // cache the color overide flag
                m_bCachedColorOverride = bUsesColorOverride;
            }
        }

        /// <summary>
        /// Fills the specified path with the pattern.
        /// </summary>
        /// <param name="g">The g.</param>
        /// <param name="pBaseMatrix">The p base matrix.</param>
        /// <param name="pWorkingMatrix">The working matrix.</param>
        /// <param name="pGraphicsPath">The path to fill.</param>
        public override void FillPath(APDFGraphics g, BBMatrix pBaseMatrix, BBMatrix pWorkingMatrix,
            PDFGraphicsTypes.IPDFGraphicsPath pGraphicsPath, Boolean pDim, Byte pDimValue, CancellationToken cancel)
        {
            // push the matrix so no errors
            g.PushGS(GSCloneEnum.Matrix);

            try
            {
                // multiply the base with the pattern matrix to get file space matrix
                BBMatrix mat = BBMatrix.Multiply(m_oMatrix, pBaseMatrix);

                // calculate the matrix used to "remove" the current transformation
                g.PDFMultiplyTransform(BBMatrix.Invert(g.Transform));

                // the working matrix will transform the path into the pattern space
                PDFGraphicsTypes.IPDFGraphicsPath gp = pGraphicsPath.Clone();
                gp.Transform(pWorkingMatrix);

                if (g.IsPrinting || g.BackgroundRectangle.IntersectsWith(BBRectangle.Ceiling(gp.GetBounds(pBaseMatrix))))
                {
                    PDFGraphicsTypes.IPDFGraphicsPath clipgp = gp;

                    if (clipgp.PointCount > 100000) 
                    {
                        Polygon p = new Polygon(gp.PDFPath);
                        Polygon r = new Polygon(g.BackgroundRectangle);
                        clipgp = g.CreateGraphicsPath(p.ClipPDFPath(r, PolygonClipModeEnu.Intersection, false));
                        gp = clipgp;
                    }

                    // calculate the matrix used to "remove" the current transformation
                    BBMatrix clipMatrix = BBMatrix.Invert(m_oMatrix);

                    // the remove transformation which will transform into pattern space
                    gp.Transform(clipMatrix);

                    // multiply the origin to the pattern space
                    g.PDFMultiplyTransform(mat);

                    // intersect the pattern space to the cleaning path
                    g.IntersectClip(gp);

                    BBRectangleF pathBounds = gp.GetBounds();

                    // pattern coordinate system intersection bounds
                    BBPointF cellOrigin = BBPointF.Empty;

                    // the cell lattice is the same for a step and its negation
                    Single absXStep = Math.Abs(m_fXStep);
                    Single absYStep = Math.Abs(m_fYStep);
                    Single stepX = (absXStep < 10000000) ? absXStep : 10000000;
                    Single stepY = (absYStep < 10000000) ? absYStep : 10000000;
                    Single firstx = ((Int32)((pathBounds.X - cellOrigin.X - m_rBBox.X) / stepX) +
                        (((pathBounds.X < 0) ? -1 : 0))) * stepX;
                    Single firsty = ((Int32)((pathBounds.Y - cellOrigin.Y - m_rBBox.Y) / stepY) +
                        (((pathBounds.Y < 0) ? -1 : 0))) * stepY;
                    Single lastx = (pathBounds.X - cellOrigin.X - m_rBBox.X + pathBounds.Width);
                    Single lasty = (pathBounds.Y - cellOrigin.Y - m_rBBox.Y + pathBounds.Height);

                    Single dimX = (lastx - firstx) / stepX;
                    Single dimY = (lasty - firsty) / stepY;

                    // small tile counts are drawn directly instead of through a cached brush
                    if ((dimX > 0) && (dimY > 0) && (dimX <= 2) && (dimY <= 2)) 
                    {
                        // draw this first grid tile's content in term of the form coordinate space
                        g.TranslateTransform(firstx, firsty);
                        PDFGraphicsTypes.IPDFGraphicsState curTileGS = g.TileBegin();
                        try 
                        {
                            // move these to form coordinate space
                            lastx += -firstx + cellOrigin.X;
                            lasty += -firsty + cellOrigin.Y;
                            firstx = cellOrigin.X;
                            firsty = cellOrigin.Y;

                            for (float dy = firsty; dy < lasty; dy += stepY)
                            {
                                for (float dx = firstx; dx < lastx; dx += stepX)
                                {
                                    g.PushGS(GSCloneEnum.Matrix);

                                    // intersect the cleaning path for each tile instance
                                    g.IntersectClip(new BBRectangleF(
                                        m_rBBox.X + dx, m_rBBox.Y + dy,
                                        m_rBBox.Width, m_rBBox.Height));

                                    // translate this tile instance's origin
                                    g.TranslateTransform(dx, dy);

                                    // draw tile cell 
                                    TilingCell.Draw(g, cancel, m_rBBox, pDim, pDimValue);

                                    g.PopGS();
                                }
                            }
                        } 
                        finally
                        {
                            g.TileEnd(curTileGS);
                        }

                        ClearCached();
                    }
                    else
                    {
                        // get the absolute scaling for the surface provided
                        Single xScale, yScale;
                        GraphicUtil.GetScaleXY(g.Transform.Elements, out xScale, out yScale);

                        // prior to caching call, declare a global lock
                        lock (_brushSyncRoot)
                        {
                            BuildBrush(g, cancel, xScale, yScale, pDim, pDimValue);

                            // BB-4339
                            // using actual cached image instead of brush
                            if (m_bUsedCachedImage)
                            {
                                // translate the offset into the grid
                                g.TranslateTransform(firstx, firsty);

                                // move these to grid space
                                lastx += -firstx + cellOrigin.X;
                                lasty += -firsty + cellOrigin.Y;
                                firstx = cellOrigin.X;
                                firsty = cellOrigin.Y;

                                // fill until the lasty
                                for (float dy = firsty; dy < lasty; dy += stepY) 
                                {
                                    // fill until the lastx
                                    for (float dx = firstx; dx < lastx; dx += stepX) 
                                    {
                                        // fill the rectangle with the cached image
                                        g.DrawRenderSurface(m_oCachedImage, new BBRectangleF(dx, dy, stepX, stepY),
                                            PDFTypes.Extended.PixelSnapMode.Round);
                                    }
                                }
                            } 
                            else if (m_oCachedBrush != null)
                            {
                                // fill the path with the cached brush
                                g.FillPath(m_oCachedBrush, gp);
                            }
                        }
                    }
                }
                else
                {
                    ClearCached();
                }
            }
            finally
            {
                // resets the tranformation back to pre-pattern fill
                g.PopGS();
            }
        }

        /// <summary>
        /// Builds the form object.
        /// </summary>
        /// <returns></returns>
        internal FormObject BuildFormObject()
        {
            return new FormObject(m_oDocObject, m_oPDFStream);
        }
    }

    /// <summary>
    /// Tiling Graphic State
    /// </summary>
    internal class TilingCell
    {
        DrawParams _drawParams;

        DocObject _docObject;

        public PDFContent PDFContent { get; private set; } 

        /// <summary>
        /// Initializes a new instance of the <see cref="TilingCell" /> class.
        /// </summary>
        /// <param name="pPattern">The Pattern being held by the CSPattern</param>
        /// <param name="pDocObject">DocObject holding an XPConverter</param>
        /// <param name="pStream">A PDFObject registered as a PDFStream</param>
        /// <param name="pReleaseStream">Parameter indicating whether or not the parsed stream should be released or cached.</param>
        public TilingCell(CSPattern pPattern, DocObject pDocObject, PDFStream pStream, Boolean pReleaseStream, IImageCache imageCache)
        {
            _docObject = new DocObject(pDocObject, pStream); //share anything needed
            _docObject.LoadResources();

            _drawParams = new DrawParams(false);

            SetPDFContent(pPattern, pStream, pReleaseStream, imageCache);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TilingCell" /> class. Used to store cached copy
        /// </summary>
        /// <param name="pCachedCell">The cached cell.</param>
        public TilingCell(TilingCell pCachedCell)
        {
            _drawParams = pCachedCell._drawParams;
            _docObject = pCachedCell._docObject; // we should share anything needed

            this.PDFContent = new PDFContent(pCachedCell.PDFContent);
        }

        /// <summary>
        /// Sets the pdf content based on the CSPattern, PDFStream, and whether or not to release the stream
        /// </summary>
        /// <param name="pPattern">The Pattern being held by the CSPattern</param>
        /// <param name="pStream">A PDFObject registered as a PDFStream</param>
        /// <param name="pReleaseStream">Parameter indicating whether or not the parsed stream should be released or cached.</param>
        private void SetPDFContent(CSPattern pPattern, PDFStream pStream, Boolean pReleaseStream, IImageCache imageCache)
        {
            List<PDFStream> cellList = new List<PDFStream>(1);
            cellList.Add(pStream);
            this.PDFContent = PDFGraphics.PDFContent.ParsePatternCell(_docObject, cellList, pPattern,
                CancellationToken.None, pReleaseStream, imageCache);
        }

        /// <summary>
        /// Draws the pdf content of the tiling cell 
        /// </summary>
        /// <param name="g">The Graphics object to be drawn with</param>
        /// <param name="cancel">Function to be called to indicate that the process should be cancelled</param>
        /// <param name="pClipBox">The object clipping box</param>
        /// <param name="pDim">If true, the cell will be draw dimmed, otherwise the it will be drawn as color overridden</param>
        /// <param name="pDimValue">The drawing opacity</param>
        public void Draw(APDFGraphics g, CancellationToken cancel, BBRectangleF pClipBox, Boolean pDim, Byte pDimValue)
        {
            _drawParams.SetDim(pDim, pDimValue);
            _drawParams.FirstDraw = false;
            this.PDFContent.Draw(g,
                pClipBox, cancel, null, _drawParams, null);
            g.DoTransparencyChange(); // needed for when patterns have transparencies.
        }
    }
}
