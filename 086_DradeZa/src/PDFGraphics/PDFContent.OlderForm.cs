/*
 * Turns a parsed list of drawing commands into calls on an APDFGraphics surface, and builds that
 * list from form, annotation, pattern-cell and Type3 glyph streams through PDFContentParse.
 * DrawWithResult walks CommandList in batches. Many of its cases rewrite a command in place (text
 * into ShowTextH, ShowTextV or SkipTextH, images into PutADrawImage, soft masks into ApplySMask)
 * and step the index back, so the rewritten form runs at once and later draws skip the
 * preparation. Graphics state is saved before the loop and restored in a finally block.
 * LargeImageDraw lets a buffered surface draw an image in strips while it decodes, and
 * RestoreState holds stroke and color values to put back on RecoverState. Dispose cancels a token
 * source that is linked into every draw and clears the command list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFGraphics.Rendering;
using Point = System.Drawing.Point;
using System.Threading;
using Mirilix.Core.PDF;
using DradeZa.PDFTypes;
using DradeZa.Util;
using DradeZa.PDFGraphics.ColorSpace.Patterns;
using DradeZa.Fonts.Type3;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.OptionalContent;
using DradeZa.Fonts;
using DradeZa.PDFGraphics.PathBuilder;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics.ColorSpace;
using Mirilix.Fonts;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems.Text;
using Mirilix.Core.Logger;
using DradeZa.Fonts.Type0;

namespace DradeZa.PDFGraphics
{
    /// <summary>
    /// Contains the parsed graphical drawing content.
    /// </summary>
    public class PDFContent : IDisposable
    {
        #region Nested Classes
        /// <summary>
        /// A class that implements handstriped large images support
        /// </summary>
        private class LargeImageDraw : ILargeImageDrawer
        {
            /// <summary>
            /// Surface that strips are drawn onto; Create only hands out a drawer when this surface
            /// is buffered.
            /// </summary>
            APDFGraphics _pdfGraphics;
            /// <summary>
            /// Only DimParams is read, to choose between the dimmed and the plain strip-draw
            /// overload.
            /// </summary>
            DrawParams _drawParams;
            float[] _elements; //The elemets to scale the image by when _initalized is false. Used during straped draw's first index.
            bool _initalized = false; //Has the image been scaled? (It needs to be done once on the first index drawn)
            bool _didEarlyStripedDraw; //Has been early stripped drawn?
            PDFContent _pdfContent = null; //The PDFCOntent that created this LID
            /// <summary>
            /// Passed back to PDFContent.ProgressUpdateDraw by ProgressUpdateDraw below, so builder
            /// progress reaches the same sink as the draw loop.
            /// </summary>
            IDocumentProgressUpdate _progressUpdate;
            /// <summary>
            /// Set by Dispose under _syncRoot; once it is true DrawIndex refuses to draw and
            /// returns false.
            /// </summary>
            bool _disposed = false;
            /// <summary>
            /// Lock shared by Dispose and DrawIndex, so a strip draw cannot overlap disposal, which
            /// DrawWithResult performs in its finally block while a decode may still be calling
            /// back.
            /// </summary>
            private object _syncRoot = new object();


            /// <summary>
            /// Creates a new LargeImageDraw
            /// </summary>
            /// <param name="pGraphics"></param>
            internal static LargeImageDraw Create(APDFGraphics pGraphics, DrawParams pDrawParams, PDFContent pdfContent, IDocumentProgressUpdate progressUpdate)
            {
                // Striped drawing is only offered to buffered surfaces. The null return makes
                // DrawWithResult pass no drawer to the bitmap builder and makes the static
                // Initalize transform each image directly from the command data.
                if (pGraphics.IsBuffered)
                {
                    return new LargeImageDraw(pGraphics, pDrawParams, pdfContent, progressUpdate);
                }
                return null;
            }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="pGraphics"></param>
            private LargeImageDraw(APDFGraphics pGraphics, DrawParams pDrawParams, PDFContent pdfContent, IDocumentProgressUpdate progressUpdate)
            {
                _pdfGraphics = pGraphics;
                _drawParams = pDrawParams;
                _initalized = false; //is suppost to be false, just making sure
                _pdfContent = pdfContent;
                _progressUpdate = progressUpdate;
            }

            /// <summary>
            /// Called when drawing needs to stop for extrenuating circumstances
            /// </summary>
            public void Dispose()
            {
                // Called from DrawWithResult's finally block; after it, strip callbacks from a
                // decode that is still running return false without touching the surface.
                lock (_syncRoot)
                {
                    _disposed = true;
                }
            }

            /// <summary>
            /// Initlizes the image for drawing
            /// </summary>
            /// <param name="pPDFBmp"></param>
            private void Initialize(IRenderableBitmap pPDFBmp)
            {
                // Transforms the bitmap's points once per command: _initalized stays true until
                // SetElements resets it, so several strip draws of one image and the later call
                // from the static Initalize do not apply the scaling twice. With no elements the
                // flag is still set and the bitmap stays untransformed.
                if (_initalized == false && _elements != null)
                {
                    pPDFBmp.TransformPoints(_elements);
                }
                _initalized = true;
            }

            /// <summary>
            /// Draws the image at a given index.
            /// </summary>
            /// <param name="pPDFBmp"></param>
            /// <param name="pIndex"></param>
            internal bool DrawIndex(IRenderableBitmap pPDFBmp, int pIndex)
            {
                // Runs under the same lock as Dispose, so a strip is either drawn fully or not at
                // all once disposal begins; false after disposal tells the caller nothing was
                // drawn.
                lock (_syncRoot)
                {
                    if (_disposed)
                        return false;
                    Initialize(pPDFBmp);
                    // Dimming, when active, goes through the overload that takes DimParams so the
                    // strip is dimmed like the rest of the page.
                    if (!_drawParams.DimParams.IsNone)
                    {
                        _pdfGraphics.DrawImageIndex(pPDFBmp, pIndex, _drawParams.DimParams);
                    }
                    else
                    {
                        _pdfGraphics.DrawImageIndex(pPDFBmp, pIndex);
                    }
                    // The assignment records that at least one strip reached the surface;
                    // DrawWithResult reads it through DidEarlyStripedDraw and then skips drawing
                    // the whole image again. The method reports true.
                    return (_didEarlyStripedDraw = true);
                }
            }

            /// <summary>
            /// Sets the this for striped drawing the current (pGCommand) command has been set.
            /// </summary>
            /// <param name="pGCommand"></param>
            internal void SetElements(GCommand pGCommand)
            {
                //Reset for the new command
                _didEarlyStripedDraw = false; //haven't yet
                // Called for each ImageDo or ImageDoPattern command before its bitmap is fetched;
                // clearing all three fields means state from the previous image can never leak
                // into this one.
                _initalized = false;
                _elements = null;

                // The scaling array's slot matches the layout read in DrawWithResult: ImageDo
                // keeps analytics at index 2 and scaling at 3, ImageDoPattern keeps them at 3 and
                // 4. Other command kinds leave _elements null, so Initialize will not transform.
                switch (pGCommand.CommandEnum)
                {
                    case GCommandEnum.ImageDo:
                        if (pGCommand.CommandData.Length > 3)//data[3] is if the image needed scalling
                        {
                            _elements = (float[])pGCommand.CommandData[3];
                        }
                        break;

                    case GCommandEnum.ImageDoPattern:
                        if (pGCommand.CommandData.Length > 4)//data[4] is if the image needed scalling
                        {
                            _elements = (float[])pGCommand.CommandData[4];
                        }
                        break;
                }
            }


            /// <summary>
            /// Initalizes the command with the scalling and image found (so if large_image_draw is called on index 0 the image scale it drawn)
            /// </summary>
            /// <param name="pLid"></param>
            /// <param name="pGCommand"></param>
            /// <param name="pPDFBmp"></param>
            internal static void Initalize(LargeImageDraw pLid, GCommand pGCommand, IRenderableBitmap pPDFBmp)
            {
                // Slot 0 held the PDFStream; replacing it with the bitmap lets the PutADrawImage
                // cases read the decoded image directly, in this pass and in later draws.
                pGCommand.CommandData[0] = pPDFBmp;
                // With a drawer, its Initialize applies the scaling captured by SetElements, and
                // only once per command; without a drawer the scaling array is read straight from
                // the command data here.
                if (pLid != null)
                {
                    pLid.Initialize(pPDFBmp);
                    switch (pGCommand.CommandEnum)
                    {
                        case GCommandEnum.ImageDo:
                            pGCommand.CommandEnum = GCommandEnum.PutADrawImage;
                            break;

                        case GCommandEnum.ImageDoPattern:
                            // A color image mask under a pattern is drawn through the
                            // pattern-layer path; any other bitmap under a pattern is drawn as a
                            // plain image.
                            pGCommand.CommandEnum = (pPDFBmp.IsImageMaskColor) ? GCommandEnum.PutADrawImagePattern : GCommandEnum.PutADrawImage;
                            break;
                    }
                }
                else //scalling to be done via a scale
                {
                    switch (pGCommand.CommandEnum)
                    {
                        case GCommandEnum.ImageDo:
                            pGCommand.CommandEnum = GCommandEnum.PutADrawImage;
                            if (pGCommand.CommandData.Length > 3)//data[3] is if the image needed scalling
                            {
                                pPDFBmp.TransformPoints((float[])pGCommand.CommandData[3]);
                            }
                            break;

                        case GCommandEnum.ImageDoPattern:
                            pGCommand.CommandEnum = (pPDFBmp.IsImageMaskColor) ? GCommandEnum.PutADrawImagePattern : GCommandEnum.PutADrawImage ;
                            if (pGCommand.CommandData.Length > 4)//data[4] is if the image needed scalling
                            {
                                pPDFBmp.TransformPoints((float[])pGCommand.CommandData[4]);
                            }
                            break;

                    }
                }

            }


            #region ILargeImageDrawer Members

            /// <summary>
            /// Draws the image at the given index.
            /// </summary>
            /// <param name="pPDFBmp"></param>
            /// <param name="pIndex"></param>
            /// <returns></returns>
            public bool DrawLid(IRenderableBitmap pPDFBmp, int pIndex)
            {
                // Entry point the bitmap builder calls for each decoded strip; the result is
                // whatever DrawIndex returns.
                return DrawIndex(pPDFBmp, pIndex);
            }

            /// <summary>
            /// ProgessUpdate
            /// </summary>
            /// <param name="pProgress"></param>
            /// <param name="pForceUpdate"></param>
            public void ProgressUpdateDraw(int pProgress, bool pForceUpdate)
            {
                // Lets the builder report progress during a long decode through the owning
                // content, which also raises its DrawProgressing event.
                _pdfContent.ProgressUpdateDraw(_progressUpdate, pProgress, pForceUpdate);
            }
            #endregion
            /// <summary>
            /// Did the Image have an early draw
            /// </summary>
            public bool DidEarlyStripedDraw{get{ return _didEarlyStripedDraw;}}

            /// <summary>
            /// Gets the Drawing progress.
            /// </summary>
            public int DrawProgress { get { return _pdfContent.DrawProgress; } }
        }//END class LargeImageDraw : ILargeImageInfo

        /// <summary>
        /// Nested class to manage the token used for the Restoration of the Clipping after drawing
        /// as well as the save and restore of any Alternative fill and draw color from ESFP.
        /// </summary>
        class RestoreState
        {
            #region Private Fields
            /// <summary>
            /// Each value below is paired with a flag. The setters keep only the first value
            /// written since the last Clear, so the saved value is the one in force before the
            /// first _R command of a run, however many _R commands follow.
            /// </summary>
            bool _lineWidthSet;
            float _lineWidth;
            bool _lineCapSet;
            PDFLineCap _lineCap;
            bool _lineJoinSet;
            PDFLineJoin _lineJoin;
            bool _miterLimitSet;
            float _miterLimit;
            bool _fillColorSet;
            BBColor _fillColor;
            bool _strokeColorSet;
            BBColor _strokeColor;
            #endregion

            #region Constructor
            /// <summary>
            /// Constructor
            /// </summary>
            public RestoreState()
            {
                // Starts with every flag unset, so the first _R command of a draw records its
                // prior value.
                Clear();
            }
            #endregion

            #region Privae Method to Reset Variables in the State
            /// <summary>
            /// Clear the Private fields back to the Unset state.
            /// </summary>
            public void Clear()
            {
                // Only the flags are reset; the stored values stay in the fields but RecoverState
                // ignores them until they are written again.
                _lineWidthSet = false;
                _lineCapSet = false;
                _lineJoinSet = false;
                _miterLimitSet = false;
                _fillColorSet = false;
                _strokeColorSet = false;
            }
            #endregion

            #region Private Properties to Access Property Values

            /// <summary>
            /// Stroke Line width
            /// </summary>
            public bool IsLineWidthSet { get { return _lineWidthSet; } }

            /// <summary>
            /// Stroke Line width
            /// </summary>
            public float LineWidth
            {
                get { return _lineWidth; }
                set
                {
                    // Example: width 1 is current when LineWidth_R arrives, so 1 is stored; a
                    // second LineWidth_R while the width is 3 leaves 1 in place, and RecoverState
                    // later puts back 1.
                    if (!_lineWidthSet)
                    {
                        _lineWidth = value;
                    }
                    _lineWidthSet = true;
                }
            }

            /// <summary>
            /// Stroke Line Cap
            /// </summary>
            public bool IsLineCapSet { get { return _lineCapSet; } }

            /// <summary>
            /// Stroke Line Cap
            /// </summary>
            public PDFLineCap LineCap
            {
                get { return _lineCap; }
                set
                {
                    // Same first-write rule as LineWidth: later writes before Clear only keep the
                    // flag set.
                    if (!_lineCapSet)
                    {
                        _lineCap = value;
                    }
                    _lineCapSet = true;
                }
            }

            /// <summary>
            /// Stroke Line Join
            /// </summary>
            public bool IsLineJoinSet { get { return _lineJoinSet; } }

            /// <summary>
            /// Stroke Line Join
            /// </summary>
            public PDFLineJoin LineJoin
            {
                get { return _lineJoin; }
                set
                {
                    if (!_lineJoinSet)
                    {
                        _lineJoin = value;
                    }
                    _lineJoinSet = true;
                }
            }


            /// <summary>
            /// Stroke miter Limit
            /// </summary>
            public bool IsMiterLimitSet { get { return _miterLimitSet; } }

            /// <summary>
            /// Stroke miter Limit
            /// </summary>
            public float MiterLimit
            {
                get { return _miterLimit; }
                set
                {
                    if (!_miterLimitSet)
                    {
                        _miterLimit = value;
                    }
                    _miterLimitSet = true;
                }
            }

            /// <summary>
            /// Fill Color
            /// </summary>
            public bool IsFillColorSet { get { return _fillColorSet; } }

            /// <summary>
            /// Fill Color
            /// </summary>
            public BBColor FillColor
            {
                get { return _fillColor; }
                set
                {
                    // Same first-write rule. FillColor_R stores the surface's fill color before
                    // the new color is mapped and applied, so RecoverState puts back the color as
                    // the surface held it.
                    if (!_fillColorSet)
                    {
                        _fillColor = value;
                    }
                    _fillColorSet = true;
                }
            }

            /// <summary>
            /// Is the StrokeColor set
            /// </summary>
            public bool IsStrokeColorSet { get { return _strokeColorSet; } }

            /// <summary>
            /// Stroke Color
            /// </summary>
            public BBColor StrokeColor
            {
                get { return _strokeColor; }
                set
                {
                    if (!_strokeColorSet)
                    {
                        _strokeColor = value;
                    }
                    _strokeColorSet = true;
                }
            }
            #endregion

            #region Public Methods to Restore

            public void Restore(APDFGraphics pPDFGraphics)
            {

            }
            #endregion
        }


        #endregion

        #region Fields

        #region Public Fields
        /// <summary>
        /// The command list.
        /// </summary>
        public List<GCommand> CommandList;
        /// <summary>
        /// Is the Form Group transparent?
        /// </summary>
        public bool FormGroupTransparency = false;

        /// <summary>
        /// Is the Form Group Isolated?
        /// </summary>
        public bool FormGroupIsolated = false;

        /// <summary>
        /// Is the Form Group Knockout?
        /// </summary>
        public bool FormGroupKnockout = false;

        /// <summary>
        /// The soft masked (reffered to as smask) flag.
        /// </summary>
        public bool HasGSSMask = false;

        /// <summary>
        /// The blend two content across the entire rasterization region (eg. smask)
        /// </summary>
        public bool EnableBlending = false;
        #endregion

        #region Private Fields

        /// <summary>
        /// Flags to indicate if the PDF Content has transparency
        /// </summary>
        public bool HasTransparency = false;

        /// <summary>
        /// Does the content have a pattern tiling as part of its content.
        /// </summary>
        public bool HasPatternTiling = false;

        /// <summary>
        /// When set, images built during Draw register their stream and masks with ImageTracker;
        /// the copy constructor turns it off.
        /// </summary>
        bool _trackResouces;
        /// <summary>
        /// Set by Dispose; DrawWithResult checks it once the clip is set up and returns
        /// NullContentFailure.
        /// </summary>
        bool _isDisposed = false;
        /// <summary>
        /// Index of the first command of the batch being drawn, reset to 0 at the start of each
        /// draw and read by DrawProgress and by the image-draw progress callbacks.
        /// </summary>
        int _drawProgress;
        /// <summary>
        /// _doc, _page and _docObject are taken from the base stream in Initialize; _page is null
        /// for content that does not belong to a page, and the page statistics updates below are
        /// skipped then.
        /// </summary>
        Document _doc;
        Page _page;
        DocObject _docObject;
        PDFContentStream _baseStream;
        /// <summary>
        /// Clip rectangle passed to the current draw; ClipRect intersects it with BaseClipRect, and
        /// DrawWithResult empties it again in its finally block.
        /// </summary>
        BBRectangleF _tempClippy = BBRectangleF.Empty;
        /// <summary>
        /// Bitmap cache used for ImageDo lookups and also handed to glyphs, soft masks and bitmap
        /// builders.
        /// </summary>
        IImageCache _imageCache = null;

        //Used to cancel drawing all at once when Dispose is called
        CancellationTokenSource _activeDrawCancellationTokenSource = new CancellationTokenSource();
        #endregion
        #endregion

        #region Events
        /// <summary>
        /// Event that triggered during Draw.  
        /// </summary>
        public event Action DrawProgressing;
        #endregion

        #region Public Properties
        /// <summary>
        /// The PDFContentStream used to generate this content
        /// </summary>
        public PDFContentStream BaseStream { get { return _baseStream; } }

        /// <summary>
        /// The DocObject containing the content stream dictionary.
        /// </summary>
        public DocObject DocObject { get { return _docObject; } }

        /// <summary>
        /// Is this object disposed.
        /// </summary>
        public bool IsDisposed { get { return _isDisposed; } }

        /// <summary>
        /// Flag to indicate draw was called even if nothing was drawn
        /// </summary>
        public bool DidDraw { get; private set; }
        #endregion
        //This rectangle is clip used in DrawForm (clips to an annots rect)
        //This rectangle is clip used in Draw
        public BBRectangleF BaseClipRect = BBRectangleF.Empty;

        /// <summary>
        /// Copied from the page in Initialize and left unset when the base stream has no page.
        /// </summary>
        public BBRectangleF CropBox { get; private set; } // note that this is a cropbox, not a clipping box

        /// <summary>
        /// Image tracker for large image support.
        /// </summary>
        internal ILargeImageTracker ImageTracker { get; }

        /// <summary>
        /// Read-only view of the cache given to the constructor.
        /// </summary>
        internal IImageCache ImageCache { get { return _imageCache; } }

        #region Public Constructor/Destructor
        /// <summary>
        /// Constructor
        /// </summary>
        public PDFContent(IImageCache imageCache = null, ILargeImageTracker imageTracker = null)
        {
            // Both are optional; Initialize must still be called before drawing so the stream,
            // document and command list exist.
            _imageCache = imageCache;
            ImageTracker = imageTracker;
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="pCachedCellContent"></param>
        public PDFContent(PDFContent pCachedCellContent)
        {
            // The copy shares the base stream but not resource tracking, starts with room for 32
            // commands and then receives the same GCommand instances, so in-place rewrites made
            // while drawing one content are seen by the other. The image cache and tracker are
            // left unset.
            Initialize(pCachedCellContent._baseStream, false, 32);
            CommandList.AddRange(pCachedCellContent.CommandList);
        }
        #endregion
        #region Public Construction Methods
        /// <summary>
        /// Initialize the PDFContent
        /// </summary>
        /// <param name="pBaseStream"></param>
        /// <param name="pTrackResouces"></param>
        /// <param name="pInitialCommandListSize"></param>
        public void Initialize(PDFContentStream pBaseStream, bool pTrackResouces, int pInitialCommandListSize)
        {
            // Document, page and DocObject all come from the stream, and any earlier command list
            // is replaced by an empty one sized to pInitialCommandListSize.
            _baseStream = pBaseStream;
            _doc = _baseStream.Document;
            _page = _baseStream.Page;
            if (_page != null)
                CropBox = _page.CropBox;
            _docObject = _baseStream.DocObject;
            _trackResouces = pTrackResouces;
            CommandList = new List<GCommand>(pInitialCommandListSize);
        }

        /// <summary>
        /// Parses the Form Object and generates the PDFContent.
        /// </summary>
        /// <param name="fo">The Form Object.</param>
        /// <param name="cancel">The Cancellation Token.</param>
        /// <param name="pReleaseStream">Release PDFStreams while parsing to free up resources.</param>
        /// <returns>The parsed PDFContent, of which calling Draw will give the draw of the Form.</returns>
        internal static PDFContent ParseForm(FormObject fo, CancellationToken cancel, bool pReleaseStream)
        {
            // Each factory builds a PDFContentParse over a fresh PDFContentStream and a new
            // content object, then lets the parser fill that object; this overload creates content
            // without an image cache.
            PDFContentParse pcp = new PDFContentParse(new PDFContentStream(fo, fo.StreamList, pReleaseStream));
            PDFContent ret = new PDFContent();
            pcp.ParseForm(ret, fo, cancel);
            return ret;
        }

        /// <summary>
        /// Parses the Form Object and generates the PDFContent.
        /// </summary>
        /// <param name="fo">The Form Object.</param>
        /// <param name="pCtm">The current transformation matrix</param>
        /// <param name="cancel">The Cancellation Token.</param>
        /// <param name="pReleaseStream">Release PDFStreams while parsing to free up resources.</param>
        /// <returns>The parsed PDFContent, of which calling Draw will give the draw of the Form.</returns>
        internal static PDFContent ParseForm(FormObject fo, BBMatrix pCtm, CancellationToken cancel, bool pReleaseStream, IImageCache imageCache)
        {
            // Same steps as above, but the transform is passed to the parser and the result gets
            // the image cache its ImageDo commands will use.
            PDFContentParse pcp = new PDFContentParse(new PDFContentStream(fo, fo.StreamList, pReleaseStream));
            PDFContent ret = new PDFContent(imageCache);
            pcp.ParseForm(ret, fo, pCtm, cancel);
            return ret;
        }



        /// <summary>
        /// Parses the annotation's Appearance stream and generates the PDFContent. You should use
        /// the annotation's ParseAppearanceStream member overrided method, not this one.
        /// </summary>
        /// <param name="ann">The annotation.</param>
        /// <param name="fo">The Form Object.</param>
        /// <param name="cancel">The Cancellation Token.</param>
        /// <returns>The parsed PDFContent, of which calling Draw will give the draw of the Form.</returns>
        internal static PDFContent ParseAnnotation(Annotations.Annotation ann, FormObject fo, CancellationToken cancel)
        {
            // Appearance streams are read without releasing streams, and parsing is routed through
            // the annotation, which is given the parser, the target content and the form.
            PDFContentParse pcp = new PDFContentParse(new PDFContentStream(fo, fo.StreamList, false));
            PDFContent ret = new PDFContent();
            ann.ParseAppearanceStream(pcp, ret, fo, cancel);
            return ret;
        }

        /// <summary>
        /// Parses colored pattern streams.
        /// </summary>
        /// <param name="pDocObject"></param>
        /// <param name="pStreamList"></param>
        /// <param name="pPattern"></param>
        /// <param name="cancel"></param>
        /// <param name="pReleaseStream"></param>
        /// <returns></returns>
        internal static PDFContent ParsePatternCell(DocObject pDocObject, List<PDFStream> pStreamList, CSPattern pPattern, CancellationToken cancel, bool pReleaseStream, IImageCache imageCache)
        {
            // Pattern cells are parsed into content that shares the caller's image cache.
            PDFContentParse pcp = new PDFContentParse(new PDFContentStream(pDocObject, pStreamList, pReleaseStream));
            PDFContent ret = new PDFContent(imageCache);
            pcp.ParsePatternCell(ret, pPattern, cancel);
            return ret;
        }

        /// <summary>
        /// Parses the glyph from the font and generates PDFContent.
        /// </summary>
        /// <param name="pGlyph">The Type3 Glyph to parse.</param>
        /// <param name="pStreamList">The list of content streams.</param>
        /// <param name="pFontMatrix">The font glyph matrix transform.</param>
        /// <param name="cancel">The Cancellation Token.</param>
        /// <param name="pReleaseStream">Release PDFStreams while parsing to free up resources.</param>
        /// <returns>The parsed PDFContent, of which calling Draw will give the draw of the Type3 Glyph.</returns>
        internal static PDFContent ParseType3(Type3Glyph pGlyph, List<PDFStream> pStreamList, BBMatrix pFontMatrix, CancellationToken cancel, bool pReleaseStream, IImageCache imageCache = null)
        {
            // The glyph owns the stream, and the font matrix goes to the parser together with the
            // token.
            PDFContentParse pcp = new PDFContentParse(new PDFContentStream(pGlyph, pStreamList, pReleaseStream));
            PDFContent ret = new PDFContent(imageCache);
            pcp.ParseType3(ret, pFontMatrix, cancel);
            return ret;
        }

        #endregion
        #region Public Contextual Properties
        /// <summary>
        /// True if this content stream is for header footer. False will also be returned
        /// if it could not be determined.
        /// </summary>
        public bool IsHeaderFooter => _baseStream.IsHeaderFooter();
        #endregion

        #region Dispose Method
        /// <summary>
        /// Cleanup objects.
        /// </summary>
        public void Dispose()
        {
            //Setting this will cancel any draws going on and any new draws because
            //its used as a link to the cancellation token source on drawing
            _activeDrawCancellationTokenSource.Cancel();

            // Flags and the command list are reset after the token is cancelled. With CommandList
            // null any later draw returns CommandListNullFailure, and the font catalog drops
            // dependencies recorded for this DocObject when a document is present.
            _isDisposed = true;
            EnableBlending = false;
            HasTransparency = false;
            _doc?.FontCatalog?.RemoveDependencies(_docObject);
            CommandList = null;
        }
        /// <summary>
        /// Updates the Draw Progress to show.
        /// </summary>
        /// <param name="progressUpdate">The IDocumentProgressUpdate used for progress.</param>
        /// <param name="pProgress">The progress.</param>
        /// <param name="pForceUpdate">Force the progress update to notify AppBridge that a change has occurred.</param>
        public void ProgressUpdateDraw(IDocumentProgressUpdate progressUpdate, int pProgress, bool pForceUpdate)
        {
            // Forwards to the sink when there is one and raises DrawProgressing either way, so
            // listeners are told about progress even in nested draws that pass no sink.
            if (progressUpdate != null) progressUpdate.ProgressUpdateDraw(pProgress, pForceUpdate);
            DrawProgressing?.Invoke();
        }
        #endregion

        /// <summary>
        /// Determines the intersection between the BaseClipRect and the 
        /// ContentClipRect
        /// 
        /// <para>
        /// See RTC-59204: there are a couple of instances where two
        /// clipping rectangle are applied. The first is a test for
        /// damage (in its own CTM: invalidate rect) and the other is
        /// the content stream clip.
        /// </para>
        /// </summary>
        public BBRectangleF ClipRect
        {
            get
            {
                // Either rectangle is returned alone when the other is empty. Example: base (0, 0,
                // 100, 100) and temporary (50, 50, 100, 100) intersect to (50, 50, 50, 50).
                BBRectangleF clip = this.BaseClipRect;
                if (_tempClippy.IsEmpty)
                    return clip;
                if (clip.IsEmpty)
                    return _tempClippy;
                clip.Intersect(_tempClippy);
                return clip;
            }
        }
        /// <summary>
        /// Preprocesses pPDFGraphics settings before Draw.
        /// </summary>
        /// <param name="g">The Graphics used for drawing.</param>
        /// <param name="pDrawParams">The DrawParams used for drawing.</param>
        internal void Preprocess(APDFGraphics g, DrawParams pDrawParams)
        {
            // Nothing changes unless dimming is active or the document has an override table. The
            // current fill and stroke colors are first swapped for their override entries when
            // found, then passed through the dimming mapping, and written back to the surface.
            var overrideColors = _doc != null && _doc.ColorOverride != null;
            if (!pDrawParams.DimParams.IsNone || overrideColors)
            {
                BBColor fill = g.FillColor;
                BBColor stroke = g.StrokeColor;
                if (overrideColors)
                {
                    BBColor color;
                    if (_doc.ColorOverride.TryGetValue(fill, out color))
                        fill = color;
                    if (_doc.ColorOverride.TryGetValue(stroke, out color))
                        stroke = color;
                }
                fill = pDrawParams.DimParams.GetColor(fill);
                stroke = pDrawParams.DimParams.GetColor(stroke);

                g.FillColor = fill;
                g.StrokeColor = stroke;
            }
        }

        /// <summary>
        /// Returns the last logged value of the progress from the Draw method defined in the ContentStream object.
        /// </summary>
        public int DrawProgress { get { return _drawProgress; } }

        /// <summary>
        /// LoadTime is for performance monitoring purposes.  
        /// </summary>
        public long LoadTime { get; set; }

        /// <summary>
        /// First draw is for performance monitoring purposes.  
        /// </summary>
        public long FirstDrawTime { get; set; }

        #region Draw

        /// <summary>
        /// Draw a PDF.
        /// </summary>
        /// <param name="g">The Graphics object used for drawing.</param>
        /// <param name="cancel">The Cancellation token.</param>
        /// <param name="pProgressUpdate">The IDocumentProgressUpdate object for progress bar updating.</param>
        /// <returns>Returns a boolean indicating success.</returns>
        public bool Draw(APDFGraphics g, CancellationToken cancel, IDocumentProgressUpdate pProgressUpdate)
        {
            // Convenience form: no clip rectangle, default DrawParams and no pause event.
            return Draw(g, BBRectangleF.Empty, cancel, pProgressUpdate, new DrawParams(), null);
        }

        /// <summary>
        /// Draw a PDF.
        /// </summary>
        /// <param name="g">The Graphics object used for drawing.</param>
        /// <param name="pRectangle">Places a Clip on the and only shows objects in that clip rectangle.</param>
        /// <param name="progressUpdate">The IDocumentProgressUpdate object for progress bar updating.</param>
        /// <param name="cancel">The Cancellation token.</param>
        /// <param name="pauseEvent">Throttle events to accommodate realtime interactions on caller's thread (See RenderService)</param>
        /// <returns>Returns a boolean indicating success.</returns>
        public bool Draw(APDFGraphics g, BBRectangleF pRectangle, CancellationToken cancel, IDocumentProgressUpdate progressUpdate, DrawParams pDrawParams, IRenderServicePrioritySync pauseEvent = null)
        {
            // Collapses every result other than Success, including cancellation, to false.
            return DrawWithResult(g, pRectangle, cancel, progressUpdate, pDrawParams, pauseEvent) == DrawResult.Success;
        }

        /// <summary>
        /// Draw a PDF.
        /// </summary>
        /// <param name="g">The Graphics object used for drawing.</param>
        /// <param name="pRectangle">Places a Clip on the and only shows objects in that clip rectangle.</param>
        /// <param name="progressUpdate">The IDocumentProgressUpdate object for progress bar updating.</param>
        /// <param name="cancel">The Cancellation token.</param>
        /// <param name="pauseEvent">Throttle events to accommodate realtime interactions on caller's thread (See RenderService)</param>
        /// <returns>A DrawResult value that indicates the success of the call or the cause of its failure.</returns>
        public DrawResult DrawWithResult(APDFGraphics g, BBRectangleF pRectangle, CancellationToken cancel, IDocumentProgressUpdate progressUpdate,
        DrawParams pDrawParams, IRenderServicePrioritySync pauseEvent = null)
        {
            //Link the cancellation token in case that the user changes the rendering resolution
            //or document color mode before the appropriate tasks are able to be cancelled.
            using (CancellationTokenSource linkedCancelSrc = CancellationTokenSource.CreateLinkedTokenSource(_activeDrawCancellationTokenSource.Token, cancel))
            {
                // From here on cancel fires for either the caller's token or this content's
                // Dispose; the linked source itself is disposed when the using block ends.
                cancel = linkedCancelSrc.Token;
                _drawProgress = 0;

                if (cancel.IsCancellationRequested)
                    return DrawResult.Cancelled;

                //Yield the logger to make sure that all logger events are reported sufficiently before blocking the thread.
                if (pauseEvent != null)
                    pauseEvent.YieldToHigherPriorityTasks();

                //Retreive command list, which is also checked for nulls
                var tmpList = CommandList;
                // The list is read once into a local, so a Dispose that nulls CommandList mid-draw
                // does not pull the list out from under the loop; the loop stops through the
                // cancelled token instead.
                if (tmpList == null)
                    return DrawResult.CommandListNullFailure;

                //Copy flags, to prevent updates during draw
                bool runTextChar = pDrawParams.DrawImages;
                bool runLineDash = pDrawParams.DrawDashPatternStroke;

                PDFInterpolationMode interpolationMode;
                // Bicubic is used when the initial scale is below the DPI-to-point ratio. Example:
                // scale 1 at 144 DPI gives 1 / 2 = 0.5, so bicubic; scale 2 at 96 DPI gives 1.5,
                // so nearest neighbour.
                if (g.InitialScale / (g.DPI / 72f) < 1)
                    interpolationMode = PDFInterpolationMode.HighQualityBicubic;
                else
                    interpolationMode = PDFInterpolationMode.NearestNeighbor;

                // initialize restore state object
                RestoreState restoreState = new RestoreState();
                // Stack of optional-content groups opened by OptionalContentBegin and not yet
                // closed; the whole list goes to the surface after every change.
                List<IOCGroup> optionalContentGoupsBeingBuilt = new List<IOCGroup>();
                // Text-state commands seen during this draw; they are dropped after a draw that
                // completes without cancellation.
                List<GCommand> droppableTextCmds = new List<GCommand>();
                // Fill smoothing follows the FillAntialiasing preference unless the caller turned
                // smoothing off; BeginText and EndText switch it for text objects.
                PDFSmoothingMode fillSmoothingMode = PDFSmoothingMode.None;
                if (APreferences.Keg.FillAntialiasing && !pDrawParams.NoSmoothing)
                    fillSmoothingMode = PDFSmoothingMode.AntiAlias;
                var useLineWeights = pDrawParams.UseLineWeights;
                // Override is applied only when the table has entries, and the surface is told
                // about the table once per draw.
                bool overrideColors = _doc != null && _doc.ColorOverride != null && _doc.ColorOverride.Count > 0;
                if (overrideColors)
                {
                    g.UpdateColorOverride(_doc);
                }
                // Image-only override turns off text on the caller's DrawParams object and makes
                // every vector drawing case below return early, so only images and state changes
                // run.
                bool overrideImageOnlys = _doc != null && pDrawParams.ColorOverrideImageOnly;
                if (overrideImageOnlys)
                {
                    pDrawParams.DrawText = false;
                }

                // Tiling patterns need the surface's tile state prepared once, before any command
                // runs.
                if (HasPatternTiling)
                {
                    g.InitialTileGraphicsState();
                }

                // Null for unbuffered surfaces. The drawer is handed to bitmap builders for
                // ImageDo so large images can be drawn in strips while decoding, and it is
                // disposed in the finally block so late strip callbacks draw nothing.
                LargeImageDraw lid = LargeImageDraw.Create(g, pDrawParams, this, progressUpdate);

                // Command count fixed before the loop; rewritten commands change kind in place but
                // never change the list length.
                int totalCommandListCount = tmpList.Count;
                //Initalize the draw if needed - will be false for rubberstamps and printwindows
                if (pDrawParams.Initialize)
                {
                    if (g.IsPrinting)
                    {
                        g.PixelOffsetMode = PDFPixelOffsetMode.None; //we don't need lowres offset while printing.
                        // Printing outside preview always uses nearest neighbour, overriding the
                        // scale-based choice; the chosen mode is also the one restored after each
                        // interpolated image.
                        if (!g.IsPrintPreview)
                            interpolationMode = PDFInterpolationMode.NearestNeighbor;
                    }
                    else
                    {
                        g.PixelOffsetMode = PDFPixelOffsetMode.Half;
                    }

                    if (pDrawParams.NoSmoothing)
                    {
                        g.SmoothingMode = PDFSmoothingMode.None;
                    }
                    else
                    {
                        g.SmoothingMode = PDFSmoothingMode.AntiAlias;
                    }

                    g.InterpolationMode = interpolationMode;

                    // The sink is told the total count, and a forced progress of 0 is sent unless
                    // the draw is already cancelled.
                    if (progressUpdate != null)
                        progressUpdate.ProgressInitalize(totalCommandListCount);
                    if (!cancel.IsCancellationRequested)
                    {
                        if (pauseEvent != null) pauseEvent.YieldToHigherPriorityTasks();
                        ProgressUpdateDraw(progressUpdate, 0, true);
                    }
                }

                // Save our Graphics State. CTM matrix, and clip is saved.
                var gsToken = g.SaveGS();
                // Everything after the save runs inside try so the finally block restores the
                // graphics state, empties the temporary clip and disposes the drawer on every
                // exit, the early returns included.
                try
                {
                    // With NoClip the clip set up by the caller is kept as it is.
                    if (!pDrawParams.NoClip)
                    {
                        if (!pRectangle.IsEmpty)
                        {
                            _tempClippy = pRectangle;
                        }

                        // An empty pRectangle leaves _tempClippy empty, so ClipRect is just
                        // BaseClipRect.
                        BBRectangleF rect = ClipRect;
                        if (!rect.IsEmpty && _docObject is Page)//allow out of bounds content draw for all appearances and forms
                        {
                            g.InitializeClip(rect);
                        }
                        else
                        {
                            g.InitializeClip();//Initalize clip to device bounds
                        }
                        if (pDrawParams.ClipPath != null)
                        {
                            g.IntersectClip(pDrawParams.ClipPath);
                            //clone the graphics struct and nullify the path
                            //if the path is not nullified, the user must remember to dispose of the path
                            pDrawParams.ClipPath = null;
                        }
                    }

                    //fill mode used for deffered fill operators (NoSmoothing)
                    ClippingEnum clipOp = ClippingEnum.None;
                    // Smoothing mode put back after each fill, distinct from fillSmoothingMode
                    // which is used during the fill itself.
                    PDFSmoothingMode smoothingMode = pDrawParams.NoSmoothing ? PDFSmoothingMode.None : PDFSmoothingMode.AntiAlias;

                    // Returning here still runs the finally block, which restores the saved
                    // graphics state.
                    if (_isDisposed)
                        return DrawResult.NullContentFailure;

                    PDFContentSMask sMask;
                    PDFImage image;
                    PDFImage mask;
                    ImageCommandAnalytics analytics;
                    BBRectangleF imageRect;
                    IRenderableBitmap bitmap;
                    PDFStream pdfMaskStream;
                    PDFStream pdfSMaskStream;
                    PDFDictionary smask;
                    float[] data;
                    ParseCommandItemTextMatrix matcmd;
                    BBMatrix cmMatrix;
                    ShowTextChar[] Tj;
                    ShowTextCharVertical[] TjVert;
                    PDFString res1;
                    PDFArray res2;
                    IPDFGraphicsPath gpath;
                    GCommandBound cmdBounds;
                    BBColor mainColor;
                    BBColor dict;
                    APattern pat;

                    // copy of current mat and inflated rect (these gets reused frequently)
                    BBMatrix mat = g.Transform.Clone();
                    float width;

                    // clear nulled commands fom the array.
                    droppableTextCmds.Clear();

                    // setup for progress reporting.
                    int progressInterval = 100;
                    // Batch size for progress reports. Without a sink the whole list is one batch;
                    // with one, batches are a tenth of the list capped at 100, and at least 1.
                    // Example: 250 commands give 25; 5000 give 100; 5 give 1.
                    if (progressUpdate == null)
                    {
                        progressInterval = totalCommandListCount;
                    }
                    else if (totalCommandListCount / 10 < progressInterval)
                    {
                        progressInterval = totalCommandListCount / 10;
                        if (progressInterval <= 0)
                            progressInterval = 1;
                    }

                    // this is the command for identifying "safe" commands
                    GCommand dropablesUpTo = null;
                    // dropablesUpTo is the command being run; dropablesCount is the exclusive end
                    // of the current batch.
                    int dropablesCount = 0;

                    // we also need a failsafe for OOM exceptions
                    // if an exception when parsing text or graphics 
                    // is caught revert to dropable expectations
                    bool resetDropables = false;

                    // this is the main loop.
                    int cc = 0;
                    // Outer loop: one batch per iteration followed by a progress report. Example:
                    // 250 commands with a sink run ten batches of 25.
                    while (cc < totalCommandListCount)
                    {
                        dropablesCount = Math.Min(dropablesCount + progressInterval, totalCommandListCount);
                        _drawProgress = cc;

                        // Cancellation and a closed document are checked before every command, and
                        // the return goes through the finally block.
                        while (cc < dropablesCount)
                        {
                            // check cancellation
                            if (cancel.IsCancellationRequested || (_doc != null && _doc.IsClosed))
                                return DrawResult.Cancelled;

                            // does this task have higher priority?
                            if (pauseEvent != null)
                                pauseEvent.YieldToHigherPriorityTasks();
                            try
                            {
                                // Many cases rewrite dropablesUpTo in place and decrement cc; with
                                // the cc++ at the end of the body, the same index then runs again
                                // under its new kind in this pass, and later draws start from the
                                // rewritten form.
                                dropablesUpTo = tmpList[cc];
                                switch (dropablesUpTo.CommandEnum)
                                {
                                    case GCommandEnum.PushGS:

                                        cmdBounds = dropablesUpTo as GCommandBound;
                                        // Bounds stored on the push are compared with the
                                        // surface's render bounds. FindPopCmd starts after this
                                        // push and, with pAfterPop true, returns the matching
                                        // PopGS itself, so the cc++ below steps past it and
                                        // neither the push nor its pop is executed.
                                        if (cmdBounds != null && !cmdBounds.IntersectsWith(g.RenderBounds))
                                        {
                                            // We are going to skip this PushGS..PopGS sequence because the the current draw 
                                            // bounds do not intersect with the bounds of the content between the PushGS..PopGS
                                            cc = FindPopCmd(g, droppableTextCmds, tmpList, cc + 1, true);
                                        }
                                        else
                                        {
                                            // The text variants also push the text state; the
                                            // matching PopText command in the list pops it.
                                            switch ((GSCloneEnum)dropablesUpTo.CommandData[0])
                                            {
                                                case GSCloneEnum.Matrix:
                                                case GSCloneEnum.Full:
                                                    g.PushGS((GSCloneEnum)dropablesUpTo.CommandData[0]);
                                                    break;
                                                case GSCloneEnum.MatrixwText:
                                                case GSCloneEnum.FullwText:
                                                    g.PushGS((GSCloneEnum)dropablesUpTo.CommandData[0]);
                                                    g.PushTextState();
                                                    break;
                                            }
                                        }
                                        break;
                                    case GCommandEnum.PopGS:
                                        g.PopGS();
                                        break;
                                    case GCommandEnum.PopText:
                                        g.PopTextState();
                                        break;
                                    case GCommandEnum.ClipNonZeroWinding:
                                        // Clip operators only record the rule; the next path or
                                        // rectangle command applies it through UpdateClipping and
                                        // resets clipOp.
                                        clipOp = ClippingEnum.NonZeroWinding;
                                        break;
                                    case GCommandEnum.ClipOddEven:
                                        clipOp = ClippingEnum.OddEven;
                                        break;
                                    case GCommandEnum.PDFPathBuilder:
                                        {
                                            // The path is transformed by the optional float array
                                            // in slot 1 and then asked to update the command; when
                                            // UpdateCommand returns true the same index is run
                                            // again.
                                            PDFPath pol = dropablesUpTo.CommandData[0] as PDFPath;
                                            if (pol == null)
                                            {
                                                dropablesUpTo.Drop();//never seem to get here.
                                            }
                                            else
                                            {
                                                if (dropablesUpTo.CommandData.Length > 1)
                                                {
                                                    pol.Transform((float[])dropablesUpTo.CommandData[1]);
                                                }
                                                if (pol.UpdateCommand(g, dropablesUpTo))
                                                {
                                                    cc--;
                                                }
                                            }
                                        }
                                        break;
                                    case GCommandEnum.Noop:
                                        cmdBounds = dropablesUpTo as GCommandBound;
                                        // Noop carries the clip path for a pending clip operator.
                                        // If the region lies outside the render bounds, FindPopCmd
                                        // called from this index with pAfterPop false returns the
                                        // command before the enclosing PopGS, so the cc++ lands on
                                        // that PopGS and the state pushed earlier is still popped.
                                        if (clipOp != ClippingEnum.None && !cmdBounds.IntersectsWith(g.RenderBounds))
                                        {
                                            clipOp = ClippingEnum.None;
                                            // We are going to skip this Noop...PopGS sequence because the the current draw 
                                            // bounds do not intersect with the bounds of the content between the Noop and PopGS
                                            cc = FindPopCmd(g, droppableTextCmds, tmpList, cc, false);
                                        }
                                        else
                                        {
                                            // Without a pending operator UpdateClipping leaves the
                                            // clip alone.
                                            UpdateClipping(g, dropablesUpTo.CommandData[0] as IPDFGraphicsPath, clipOp);
                                            clipOp = ClippingEnum.None;
                                        }
                                        break;
                                    case GCommandEnum.NoopRect:
                                        cmdBounds = dropablesUpTo as GCommandBound;
                                        // Rectangle form of the Noop case, with the same skip to
                                        // the enclosing PopGS.
                                        if (clipOp != ClippingEnum.None && !cmdBounds.IntersectsWith(g.RenderBounds))
                                        {
                                            clipOp = ClippingEnum.None;
                                            // We are going to skip this Noop...PopGS sequence because the the current draw 
                                            // bounds do not intersect with the bounds of the content between the Noop and PopGS
                                            cc = FindPopCmd(g, droppableTextCmds, tmpList, cc, false);
                                        }
                                        else
                                        {
                                            UpdateClipping(g, (BBRectangleF)dropablesUpTo.CommandData[0], clipOp);
                                            clipOp = ClippingEnum.None;
                                        }
                                        break;
                                    case GCommandEnum.Stroke:
                                        if (overrideImageOnlys)
                                            break;
                                        gpath = dropablesUpTo.CommandData[0] as IPDFGraphicsPath;
                                        // A stroked path may also carry a pending clip, which is
                                        // applied after drawing.
                                        g.DrawPath(gpath);

                                        UpdateClipping(g, gpath, clipOp);
                                        clipOp = ClippingEnum.None;
                                        break;
                                    case GCommandEnum.StrokeLine:
                                        if (overrideImageOnlys)
                                            break;
                                        PDFPathStruct miniStruct = (PDFPathStruct)dropablesUpTo.CommandData[0];
                                        g.DrawLine(miniStruct.X1, miniStruct.Y1, miniStruct.X2, miniStruct.Y2);
                                        clipOp = ClippingEnum.None;
                                        break;
                                    case GCommandEnum.StrokeDot:
                                        if (overrideImageOnlys)
                                            break;
                                        PDFPathStruct miniStruct2 = (PDFPathStruct)dropablesUpTo.CommandData[0];
                                        // A dot is drawn as a line one device unit tall, that is
                                        // 1/scale in user space. Example: scale 4 gives a line
                                        // from (X1, Y1) to (X2, Y1 + 0.25). A zero scale falls
                                        // back to 1.
                                        float positiveScale = GraphicUtil.GetScale(g.Transform);
                                        float adjust = (positiveScale != 0) ? (1f / positiveScale) : 1f;
                                        g.DrawLine(miniStruct2.X1, miniStruct2.Y1, miniStruct2.X2, (miniStruct2.Y1 + adjust));
                                        clipOp = ClippingEnum.None;
                                        break;
                                    case GCommandEnum.StrokeRect:
                                        if (overrideImageOnlys)
                                            break;
                                        BBRectangleF miniStructRect = (BBRectangleF)dropablesUpTo.CommandData[0];
                                        g.DrawRectangle(miniStructRect);

                                        // The rectangle only becomes a clip when an operator is
                                        // pending.
                                        if (clipOp != ClippingEnum.None)
                                        {
                                            UpdateClipping(g, miniStructRect, clipOp);
                                            clipOp = ClippingEnum.None;
                                        }
                                        break;
                                    case GCommandEnum.Fill:
                                        if (overrideImageOnlys)
                                            break;
                                        gpath = dropablesUpTo.CommandData[0] as IPDFGraphicsPath;

                                        // Fill smoothing is switched in only for screen output and
                                        // set back to the loop's normal smoothing after the fill.
                                        if (!g.IsPrinting)
                                            g.SmoothingMode = fillSmoothingMode;


                                        g.FillPath(gpath);

                                        if (!g.IsPrinting)
                                            g.SmoothingMode = smoothingMode;

                                        UpdateClipping(g, gpath, clipOp);
                                        clipOp = ClippingEnum.None;
                                        break;
                                    case GCommandEnum.FillStroke:
                                        if (overrideImageOnlys)
                                            break;
                                        gpath = dropablesUpTo.CommandData[0] as IPDFGraphicsPath;

                                        if (!g.IsPrinting)
                                            g.SmoothingMode = fillSmoothingMode;

                                        g.FillPath(gpath);

                                        if (!g.IsPrinting)
                                            g.SmoothingMode = smoothingMode;

                                        // The stroke is drawn after the fill, with normal
                                        // smoothing restored.
                                        g.DrawPath(gpath);

                                        UpdateClipping(g, gpath, clipOp);
                                        clipOp = ClippingEnum.None;
                                        break;
                                    case GCommandEnum.FillRect:
                                        if (overrideImageOnlys)
                                            break;
                                        // Removing a white rect fill since it has no bearing on a PDF
                                        // unless blend mode has changed to be darken.
                                        // If we know this is the first draw and there has not yet been any
                                        // color change commands, we can safely ignore white fill rect
                                        // commands. We believe the first 10 commands are enough to capture
                                        // commands before the first set color.
                                        if (cc < 10 && !pDrawParams.CanPaintBackground)
                                        {
                                            // Only white fills are skipped; any other color falls
                                            // through to normal drawing.
                                            mainColor = g.FillColor;
                                            if (mainColor.IsWhite)
                                                break;
                                        }

                                        BBRectangleF rectBounds = (BBRectangleF)dropablesUpTo.CommandData[0];

                                        if (!g.IsPrinting)
                                            g.SmoothingMode = fillSmoothingMode;

                                        //If we are at a low scale like .07 for viewing thumbnails, a FillRect might
                                        //turn into something smaller than 1 pixel, which results in it not being drawn. FX 13620.
                                        //This basically makes sure that the smallest FillRect is one pixel.
                                        rectBounds = InflateToMinimumRectangleWidth(g, rectBounds);

                                        g.FillRectangle(rectBounds);

                                        if (!g.IsPrinting)
                                            g.SmoothingMode = smoothingMode;

                                        if (clipOp != ClippingEnum.None)
                                        {
                                            UpdateClipping(g, rectBounds, clipOp);
                                            clipOp = ClippingEnum.None;
                                        }
                                        break;
                                    case GCommandEnum.FillStrokeRect:
                                        if (overrideImageOnlys)
                                            break;
                                        BBRectangleF rect = (BBRectangleF)dropablesUpTo.CommandData[0];

                                        // Same minimum-size inflation as
                                        // InflateToMinimumRectangleWidth, done inline on the
                                        // rectangle that is both filled and stroked.
                                        float positiveScale2 = GraphicUtil.GetScale(g.Transform);
                                        float adjust2 = positiveScale2 != 0 ? g.MinimumRectangleWidth / positiveScale2 : 1f;

                                        if (!g.IsPrinting)
                                            g.SmoothingMode = fillSmoothingMode;

                                        if (rect.Height < adjust2)
                                        {
                                            rect.Y += (rect.Height - adjust2) / 2.0f;
                                            rect.Height = adjust2;
                                        }
                                        else if (rect.Width < adjust2)
                                        {
                                            rect.X += (rect.Width - adjust2) / 2.0f;
                                            rect.Width = adjust2;
                                        }

                                        g.FillRectangle(rect);
                                        g.DrawRectangle(rect);

                                        if (!g.IsPrinting)
                                            g.SmoothingMode = smoothingMode;

                                        if (clipOp != ClippingEnum.None)
                                        {
                                            UpdateClipping(g, rect, clipOp);
                                            clipOp = ClippingEnum.None;
                                        }
                                        break;
                                    case GCommandEnum.FillPattern:
                                        if (overrideImageOnlys)
                                            break;
                                        // Pattern fills first push the current opacity and blend
                                        // state to the surface. The pattern is painted relative to
                                        // mat, the transform at draw start extended by flagged
                                        // CGMatrix commands.
                                        g.DoTransparencyChange();
                                        gpath = dropablesUpTo.CommandData[0] as IPDFGraphicsPath;
                                        (dropablesUpTo.CommandData[1] as APattern).FillPath(g, mat, gpath, pDrawParams.DimParams, cancel);
                                        UpdateClipping(g, gpath, clipOp);
                                        clipOp = ClippingEnum.None;
                                        break;
                                    case GCommandEnum.FillStrokePattern:
                                        if (overrideImageOnlys)
                                            break;
                                        g.DoTransparencyChange();
                                        gpath = dropablesUpTo.CommandData[0] as IPDFGraphicsPath;
                                        (dropablesUpTo.CommandData[1] as APattern).FillPath(g, mat, gpath, pDrawParams.DimParams, cancel);

                                        // The outline uses the stroke settings, not the pattern.
                                        g.DrawPath(gpath);
                                        UpdateClipping(g, gpath, clipOp);
                                        clipOp = ClippingEnum.None;
                                        break;
                                    case GCommandEnum.FillPatternRect:
                                        if (overrideImageOnlys)
                                            break;
                                        g.DoTransparencyChange();
                                        rect = (BBRectangleF)dropablesUpTo.CommandData[0];
                                        // The rectangle is inflated to the minimum width, wrapped
                                        // in a temporary path for the pattern, and the path is
                                        // disposed straight after the fill.
                                        APattern pattern = dropablesUpTo.CommandData[1] as APattern;

                                        // testing for small rect
                                        float s_width = GraphicUtil.GetScale(g.Transform);
                                        float s_adjust = s_width != 0 ? g.MinimumRectangleWidth / s_width : 1f;

                                        if (rect.Height < s_adjust)
                                        {
                                            rect.Y += (rect.Height - s_adjust) / 2.0f;
                                            rect.Height = s_adjust;
                                        }
                                        else if (rect.Width < s_adjust)
                                        {
                                            rect.X += (rect.Width - s_adjust) / 2.0f;
                                            rect.Width = s_adjust;
                                        }

                                        gpath = g.CreateGraphicsPath();
                                        gpath.AddRectangle(rect);
                                        pattern.FillPath(g, mat, gpath, pDrawParams.DimParams, cancel);
                                        gpath.Dispose();

                                        if (clipOp != ClippingEnum.None)
                                        {
                                            UpdateClipping(g, rect, clipOp);
                                            clipOp = ClippingEnum.None;
                                        }
                                        break;
                                    case GCommandEnum.FillStrokePatternRect:
                                        if (overrideImageOnlys)
                                            break;
                                        g.DoTransparencyChange();
                                        rect = (BBRectangleF)dropablesUpTo.CommandData[0];
                                        pattern = dropablesUpTo.CommandData[1] as APattern;


                                        // testing for small rect
                                        float s_width2 = GraphicUtil.GetScale(g.Transform);
                                        float s_adjust2 = s_width2 != 0 ? g.MinimumRectangleWidth / s_width2 : 1f;

                                        if (rect.Height < s_adjust2)
                                        {
                                            rect.Y += (rect.Height - s_adjust2) / 2.0f;
                                            rect.Height = s_adjust2;
                                        }
                                        else if (rect.Width < s_adjust2)
                                        {
                                            rect.X += (rect.Width - s_adjust2) / 2.0f;
                                            rect.Width = s_adjust2;
                                        }

                                        gpath = g.CreateGraphicsPath();
                                        gpath.AddRectangle(rect);
                                        pattern.FillPath(g, mat, gpath, pDrawParams.DimParams, cancel);
                                        gpath.Dispose();

                                        // Outline drawn after the pattern fill.
                                        g.DrawRectangle(rect);
                                        if (clipOp != ClippingEnum.None)
                                        {
                                            UpdateClipping(g, rect, clipOp);
                                            clipOp = ClippingEnum.None;
                                        }
                                        break;
                                    case GCommandEnum.Shade:
                                        if (overrideImageOnlys)
                                            break;
                                        pat = dropablesUpTo.CommandData[0] as APattern;
                                        // A shading fills the whole current clip region rather
                                        // than a path.
                                        rect = g.ClipBounds;
                                        pat.FillPath(g, mat, rect, pDrawParams.DimParams);
                                        clipOp = ClippingEnum.None;
                                        break;
                                    case GCommandEnum.BeginText:
                                        g.CurrentTextState.BeginText();
                                        // Inside a text object fills are anti-aliased on screen
                                        // regardless of the fill preference; EndText restores the
                                        // preference-based mode.
                                        fillSmoothingMode = g.IsPrinting ? PDFSmoothingMode.None : PDFSmoothingMode.AntiAlias;
                                        break;
                                    case GCommandEnum.EndText:
                                        // A clip path gathered by clipping text render modes is
                                        // intersected into the clip when the text object closes.
                                        if (g.CurrentTextState.WorkingClipPath != null)
                                        {
                                            g.IntersectClip(g.CurrentTextState.WorkingClipPath);
                                        }
                                        g.CurrentTextState.EndText();
                                        fillSmoothingMode = (APreferences.Keg.FillAntialiasing && !pDrawParams.NoSmoothing) ? PDFSmoothingMode.AntiAlias : PDFSmoothingMode.None;
                                        break;
                                    case GCommandEnum.TextCharSpace:
                                        // Text-state setters update the surface's current text
                                        // state; most are also recorded in droppableTextCmds so
                                        // they can be dropped after the draw. TextLeading is not
                                        // recorded because TextNewLineLeading reads it at draw
                                        // time.
                                        g.CurrentTextState.CharSpace = (float)dropablesUpTo.CommandData[0];
                                        droppableTextCmds.Add(dropablesUpTo);
                                        break;
                                    case GCommandEnum.TextWordSpace:
                                        g.CurrentTextState.WordSpace = (float)dropablesUpTo.CommandData[0];
                                        droppableTextCmds.Add(dropablesUpTo);
                                        break;
                                    case GCommandEnum.TestHorizScale:
                                        g.CurrentTextState.Scale = (float)dropablesUpTo.CommandData[0];
                                        droppableTextCmds.Add(dropablesUpTo);
                                        break;
                                    case GCommandEnum.TextLeading:
                                        g.CurrentTextState.Leading = (float)dropablesUpTo.CommandData[0];
                                        break;
                                    case GCommandEnum.TextFontSizeLoad:
                                        float fontSize = (float)dropablesUpTo.CommandData[0];
                                        string fontName = dropablesUpTo.CommandData[1] as String;
                                        // The font is loaded by resource name from the document's
                                        // font catalog for this DocObject.
                                        PDFFont font = _doc.FontCatalog.Load(_docObject, fontName, false, false);

                                        g.CurrentTextState.PDFFont = font;
                                        g.CurrentTextState.FontSize = fontSize;
                                        droppableTextCmds.Add(dropablesUpTo);
                                        break;
                                    case GCommandEnum.TextRenderMode:
                                        g.CurrentTextState.Render = (int)dropablesUpTo.CommandData[0];
                                        droppableTextCmds.Add(dropablesUpTo);
                                        break;
                                    case GCommandEnum.TextRise:
                                        g.CurrentTextState.Rise = (float)dropablesUpTo.CommandData[0];
                                        droppableTextCmds.Add(dropablesUpTo);
                                        break;
                                    case GCommandEnum.TextTj:
                                        // TextTj carries one string, TextTJ an array of strings
                                        // and kerning numbers; slot 1, when it is a CSPattern,
                                        // supplies a pattern fill. ProcessTextCommand rewrites the
                                        // command into ShowTextH, ShowTextV, SkipTextH or
                                        // DroppedCommand from the current text state, and cc--
                                        // runs the rewritten form at once.
                                        res1 = dropablesUpTo.CommandData[0] as PDFString;
                                        APattern fillPattern = dropablesUpTo.CommandData.Length > 1 &&
                                            dropablesUpTo.CommandData[1] is CSPattern ?
                                            (dropablesUpTo.CommandData[1] as CSPattern).Pattern : null;

                                        ProcessTextCommand(dropablesUpTo, g.CurrentTextState, res1, fillPattern);
                                        cc--;
                                        break;
                                    case GCommandEnum.TextTJ:
                                        res2 = dropablesUpTo.CommandData[0] as PDFArray;
                                        APattern fillPattern2 = dropablesUpTo.CommandData.Length > 1 &&
                                            dropablesUpTo.CommandData[1] is CSPattern ?
                                            (dropablesUpTo.CommandData[1] as CSPattern).Pattern : null;

                                        ProcessTextCommand(dropablesUpTo, g.CurrentTextState, res2, fillPattern2);
                                        cc--;
                                        break;
                                    case GCommandEnum.ShowTextCommand:
                                        (dropablesUpTo.CommandData[0] as ParseCommandItemTextEdit).Draw(g, cancel, pDrawParams.DimParams);
                                        break;
                                    case GCommandEnum.ShowTextH:
                                        // With text off the case returns before the finally block
                                        // below, so the text matrix is not advanced either.
                                        if (!pDrawParams.DrawText)
                                            break;
                                        g.PushGS(GSCloneEnum.Matrix);
                                        float width2 = 0f;//how many pixels have we drawn this text (including spacing and offset)
                                        float lastOffset = 0f;
                                        float skipExtra = 0f;
                                        try
                                        {
                                            Tj = dropablesUpTo.CommandData[0] as ShowTextChar[];
                                            float ScaleX = (float)dropablesUpTo.CommandData[1];
                                            float ScaleY = (float)dropablesUpTo.CommandData[2];
                                            float rise = (float)dropablesUpTo.CommandData[3];
                                            int render = (int)dropablesUpTo.CommandData[4];
                                            skipExtra = (float)dropablesUpTo.CommandData[5];

                                            APattern fillPattern3 = (APattern)dropablesUpTo.CommandData[6];

                                            // Glyphs are placed in text space: the text matrix,
                                            // then a scale of (size × horizontal scale, size) with
                                            // rise as the y translation.
                                            g.MultiplyTransform(g.CurrentTextState.TM);
                                            BBMatrix tempTextMatrix = new BBMatrix((float)ScaleX, 0f, 0f, (float)ScaleY, 0f, rise);
                                            g.MultiplyTransform(tempTextMatrix);

                                            // Spacing values are text-space units, but translation
                                            // happens after the horizontal scale, so they are
                                            // divided by ScaleX. Example: ScaleX 12 and a 9 unit
                                            // move translate by 0.75.
                                            float inv = 1f / ScaleX;

                                            ShowTextChar stc;
                                            for (int i = 0; i < Tj.Length; i++)
                                            {
                                                stc = Tj[i];
                                                // Each glyph moves the pen by its own Spacing plus
                                                // the previous glyph's Offset; width2 totals both
                                                // and is passed to the glyph as its x offset.
                                                g.TranslateTransform((stc.Spacing + lastOffset) * inv, 0f);
                                                width2 += stc.Spacing;

                                                if (stc.Glyph is IGlyphDrawable)
                                                DrawGlyph(stc.Glyph as IGlyphDrawable, g, cancel, width2, tempTextMatrix, render, pDrawParams.DimParams, fillPattern3, mat, _imageCache);
                                                lastOffset = stc.Offset;
                                                width2 += lastOffset;
                                            }
                                        }
                                        finally
                                        {
                                            // Popping restores the surface transform; the text
                                            // matrix is then advanced by everything drawn plus
                                            // skipExtra, the trailing kerning after the last
                                            // glyph, even when a glyph draw threw.
                                            g.PopGS();
                                            width2 += skipExtra;
                                            g.CurrentTextState.TextTranslate(width2, 0f);
                                        }
                                        break;
                                    case GCommandEnum.SkipTextH:
                                        // RTC-10009 we are going to assume that this is a no brainer
                                        // because the send of these was determined in Preprocess.
                                        g.CurrentTextState.TextTranslate((float)dropablesUpTo.CommandData[0], 0f);
                                        break;
                                    case GCommandEnum.ShowTextV:
                                        if (!pDrawParams.DrawText)
                                            break;
                                        TjVert = dropablesUpTo.CommandData[0] as ShowTextCharVertical[];
                                        float ScaleX3 = (float)dropablesUpTo.CommandData[1];
                                        float ScaleY3 = (float)dropablesUpTo.CommandData[2];
                                        float rise3 = (float)dropablesUpTo.CommandData[3];
                                        int render3 = (int)dropablesUpTo.CommandData[4];
                                        float skipExtra3 = (float)dropablesUpTo.CommandData[5];
                                        APattern fillPattern4 = (APattern)dropablesUpTo.CommandData[6];

                                        g.PushGS(GSCloneEnum.Matrix);
                                        try
                                        {
                                            // Vertical glyphs are placed straight in text-matrix
                                            // space. Each glyph's own scale, offsets and rise form
                                            // a per-glyph matrix that is inverted and undone after
                                            // drawing, so the next translation starts from
                                            // unscaled text space.
                                            g.MultiplyTransform(g.CurrentTextState.TM);

                                            for (int i = 0; i < TjVert.Length; i++)
                                            {
                                                ShowTextCharVertical stcv = TjVert[i];
                                                g.TranslateTransform(0.0f, stcv.Spacing);
                                                // The text-state translation is kept in step with the
                                                // graphics translation. The spacing is already in
                                                // text-matrix units.
                                                g.CurrentTextState.TextTranslate(0f, stcv.Spacing);

                                                // Example: ScaleX3 10, ScaleY3 10, offsets (-0.5,
                                                // -0.9) and rise 0 translate the glyph by (-5, -9)
                                                // before it is drawn.
                                                BBMatrix tempTextMatrix3 = new BBMatrix(ScaleX3, 0, 0, ScaleY3,
                                                    stcv.OffsetX * ScaleX3, (ScaleY3 * stcv.OffsetY) + rise3);

                                                g.MultiplyTransform(tempTextMatrix3);
                                                IGlyphDrawable glph = stcv.Glyph as IGlyphDrawable;
                                                if (glph != null)
                                                    DrawGlyph(glph, g, cancel, 0, tempTextMatrix3, render3, pDrawParams.DimParams, fillPattern4, mat, _imageCache);

                                                tempTextMatrix3.Invert();
                                                g.MultiplyTransform(tempTextMatrix3);
                                                // After the glyph the pen moves along the column by
                                                // Displacement, the glyph height times font size
                                                // plus spacing, in both the surface and the text
                                                // state.
                                                g.TranslateTransform(0.0f, stcv.Displacement);
                                                g.CurrentTextState.TextTranslate(0f, stcv.Displacement);
                                            }
                                        }
                                        finally
                                        {
                                            g.PopGS();
                                            // Only the trailing kerning is added here; per-glyph
                                            // moves were applied to the text state inside the
                                            // loop.
                                            g.CurrentTextState.TextTranslate(0f, skipExtra3);
                                        }
                                        break;

                                    case GCommandEnum.ImageBI:
                                    case GCommandEnum.ImageBIPattern:
                                        {
                                            // Inline image data is decoded without the large-image
                                            // drawer and without cancellation, and the temporary
                                            // PDFInlineImage is disposed once the bitmap is built.
                                            using (PDFInlineImage tmpimg = new PDFInlineImage(_docObject, dropablesUpTo.CommandData[0] as PDFInlineImageData))
                                            {
                                                imageRect = (BBRectangleF)dropablesUpTo.CommandData[1];
                                                bitmap = g.PDFGraphicsFactory.CreateRenderableBitmapBuilder(_imageCache, ImageTracker, null, CancellationToken.None, false).GetImage(tmpimg, true);
                                                if (bitmap != null)
                                                {
                                                    // Inline image masks are set up with false, unlike
                                                    // ImageDo, which passes the first-draw check.
                                                    if (tmpimg.ImageMask)
                                                        bitmap.InitalizeImageMask(false);
                                                    // The bitmap replaces the inline data in slot 0, so
                                                    // later draws go straight to PutADrawImage.
                                                    dropablesUpTo.CommandData[0] = bitmap;
                                                    // The content is marked transparent once and the
                                                    // flag is never cleared here.
                                                    if (!HasTransparency && tmpimg.HasTransparencyInline())
                                                    {
                                                        HasTransparency = true;
                                                    }
                                                    switch (dropablesUpTo.CommandEnum)
                                                    {

                                                        case GCommandEnum.ImageBI:
                                                            dropablesUpTo.CommandEnum = GCommandEnum.PutADrawImage;
                                                            // Analytics sit at slot 2 for ImageBI and 3 for
                                                            // ImageBIPattern, with the optional scaling array
                                                            // one slot after them.
                                                            ImageCommandAnalytics iCmdA1 = dropablesUpTo.CommandData[2] as ImageCommandAnalytics;
                                                            iCmdA1.InlineImage = true;
                                                            iCmdA1.ImageType = tmpimg.PDFStream.GetFilterForAnalytics(_doc);
                                                            if (dropablesUpTo.CommandData.Length > 3)
                                                            {
                                                                bitmap.TransformPoints((float[])dropablesUpTo.CommandData[3]);
                                                            }
                                                            break;
                                                        case GCommandEnum.ImageBIPattern:
                                                            dropablesUpTo.CommandEnum = bitmap.IsImageMaskColor ? GCommandEnum.PutADrawImagePattern : GCommandEnum.PutADrawImage;
                                                            ImageCommandAnalytics iCmdA2 = dropablesUpTo.CommandData[3] as ImageCommandAnalytics;
                                                            iCmdA2.InlineImage = true;
                                                            iCmdA2.ImageType = tmpimg.PDFStream.GetFilterForAnalytics(_doc);
                                                            if (dropablesUpTo.CommandData.Length > 4)
                                                            {
                                                                bitmap.TransformPoints((float[])dropablesUpTo.CommandData[4]);
                                                            }
                                                            break;
                                                    }
                                                    // Page image statistics are updated only when the
                                                    // content belongs to a page.
                                                    if (_page != null)
                                                    {
                                                        _page.ImageData.AddImage(imageRect);
                                                        _page.TotalImageSizeAdd(bitmap, imageRect);
                                                    }

                                                    cc--;//re-animation to ImageDo
                                                }
                                                else
                                                {
                                                    // An image that yields no bitmap is dropped so later
                                                    // draws skip it.
                                                    dropablesUpTo.CommandEnum = GCommandEnum.DroppedCommand;
                                                }
                                                break;
                                            }
                                        }
                                    case GCommandEnum.ImageDo:
                                    case GCommandEnum.ImageDoPattern:
                                        {
                                            PDFStream pdfStream = dropablesUpTo.CommandData[0] as PDFStream;
                                            // Analytics slot depends on the command kind, as in
                                            // the inline-image case.
                                            int imageAnalyticSpot = dropablesUpTo.CommandEnum == GCommandEnum.ImageDo ? 2 : 3;
                                            analytics = dropablesUpTo.CommandData[imageAnalyticSpot] as ImageCommandAnalytics;
                                            bool wasJustBuilt = false;
                                            // SetElements resets the striped-draw state for this
                                            // command. This must happen before the bitmap is
                                            // decoded, because striped draws may run during the
                                            // decode, and before Initalize, because the drawer's
                                            // Initialize only transforms once per command.
                                            if (lid != null)
                                                lid.SetElements(dropablesUpTo);
                                            // The cache runs the factory only when it holds no
                                            // bitmap for this stream reference; wasJustBuilt
                                            // records that the factory ran in this call. The
                                            // drawer given to the builder lets it draw strips
                                            // during decoding.
                                            var task = _imageCache.GetCachedBitmap(_doc, pdfStream.PDFXRefPtr, g.PDFGraphicsFactory, () =>
                                            {
                                                wasJustBuilt = true;
                                                PDFImage builtImage = new PDFImage(_docObject, pdfStream);
                                                IRenderableBitmap safeWeakBitmap = g.PDFGraphicsFactory.CreateRenderableBitmapBuilder(_imageCache, this.ImageTracker, lid, cancel, true).GetImage(builtImage, true);
                                                if (safeWeakBitmap != null)
                                                {
                                                    // A document closing during decode gets no bitmap:
                                                    // both objects are disposed and the null result
                                                    // makes the command dropped below.
                                                    if (_doc.IsClosing || _doc.IsClosed)
                                                    {
                                                        safeWeakBitmap.Dispose();
                                                        builtImage.Dispose();
                                                        return null;
                                                    }
                                                    if (builtImage.ImageMask)
                                                    {
                                                        // The mask setup receives true only on a first draw
                                                        // where no drawing command precedes this one among
                                                        // the first ten commands.
                                                        safeWeakBitmap.InitalizeImageMask(pDrawParams.FirstDraw && this.CheckForDrawCommand(cc, tmpList));
                                                    }
                                                    // With tracking on, the stream and the image's mask
                                                    // resources are registered with the tracker.
                                                    if (_trackResouces && ImageTracker != null)
                                                    {
                                                        ImageTracker.ResourceAdd(pdfStream.PDFXRefPtr);
                                                        builtImage.AddResourceMask(this.ImageTracker);
                                                    }
                                                    if (builtImage.HasTransparencyNotIL(safeWeakBitmap))
                                                    {
                                                        HasTransparency = true;
                                                    }
                                                }
                                                // The PDFImage is only needed to build the bitmap
                                                // and is disposed either way.
                                                builtImage.Dispose();
                                                return safeWeakBitmap;
                                            }, _page);//this will block if it needs to be fetched by another thread... which is good behavior. We don't want to fetch 2 bitmaps.

                                            // The task is polled every 25 ms instead of waited on
                                            // outright, so cancellation and higher-priority work
                                            // are still served while another thread fetches the
                                            // bitmap.
                                            while (!task.Wait(25)) //fix deadlock in RTC-76281 by checking for cancel and yiedling to higher priority tasks.
                                            {
                                                if (cancel.IsCancellationRequested)
                                                    break;
                                                if (pauseEvent != null) pauseEvent.YieldToHigherPriorityTasks();
                                            }
                                            // A cancelled draw leaves the switch; the check at the
                                            // top of the next iteration returns Cancelled.
                                            if (cancel.IsCancellationRequested)
                                                break;

                                            // If the command was already rewritten to a PutADraw
                                            // form by the time the fetch ended, it is rerun in
                                            // that form and the fetched result is not used here.
                                            if (dropablesUpTo.CommandEnum == GCommandEnum.PutADrawImage || dropablesUpTo.CommandEnum == GCommandEnum.PutADrawImagePattern)
                                            {
                                                cc--;//re-animation closed for futher usage with inlined images
                                                break;
                                            }

                                            bitmap = task.Result;
                                            imageRect = (BBRectangleF)dropablesUpTo.CommandData[1];

                                            // A bitmap the factory did not build in this call came
                                            // from the cache, so a clone is what gets stored in
                                            // the command and transformed.
                                            if (bitmap != null && wasJustBuilt == false)
                                                bitmap = bitmap.Clone();
                                             
                                            if (bitmap != null)
                                            {
                                                // Widths and heights of the image and any SMask or
                                                // Mask stream are parsed only to set
                                                // analytics.LargeMask when a mask is larger than its
                                                // image in either dimension. Example: a 200 × 100
                                                // image with a 400 × 200 SMask sets the flag.
                                                image = new PDFImage(_doc, pdfStream);
                                                image.ParseWidth();
                                                image.ParseHeight();

                                                pdfSMaskStream = _doc.GetXRefItem(pdfStream["SMask"]) as PDFStream;
                                                if (pdfSMaskStream != null)
                                                {
                                                    mask = new PDFImage(_doc, pdfSMaskStream);
                                                    mask.ParseWidth();
                                                    mask.ParseHeight();
                                                    if (mask.Width > image.Width || mask.Height > image.Height)
                                                        analytics.LargeMask = true;
                                                    mask.Dispose();
                                                }
                                                pdfMaskStream = _doc.GetXRefItem(pdfStream["Mask"]) as PDFStream;
                                                if (pdfMaskStream != null)
                                                {
                                                    mask = new PDFImage(_doc, pdfMaskStream);
                                                    mask.ParseWidth();
                                                    mask.ParseHeight();
                                                    if (mask.Width > image.Width || mask.Height > image.Height)
                                                        analytics.LargeMask = true;
                                                    mask.Dispose();
                                                }
                                                image.Dispose();

                                                analytics.ImageType = pdfStream.GetFilterForAnalytics(_doc);

                                                //Setup large image draw
                                                LargeImageDraw.Initalize(lid, dropablesUpTo, bitmap);

                                                // Page statistics are updated after the command is
                                                // rewritten; then, unless strips already reached the
                                                // surface during decoding, cc-- draws the image now
                                                // through PutADrawImage.
                                                if (_page != null)
                                                {
                                                    _page.ImageData.AddImage(imageRect);
                                                    _page.TotalImageSizeAdd(bitmap, imageRect);
                                                }

                                                //PDFInline.Draw might have also drawn the image already
                                                if (lid != null && lid.DidEarlyStripedDraw)
                                                {
                                                    //nothing else, already drawn
                                                }
                                                else
                                                {
                                                    cc--;//re-animation way to draw the image it lid was not able to draw it.
                                                }
                                            }
                                            else
                                            {
                                                // No bitmap means the command is dropped for this
                                                // and later draws.
                                                dropablesUpTo.CommandEnum = GCommandEnum.DroppedCommand;
                                            }

                                        }
                                        break; //this would have returned the pdfGraphics to it's base line + 1 transformation
                                    case GCommandEnum.PutADrawImage:
                                        // Images are gated by the DrawImages flag copied at the
                                        // start of the draw.
                                        if (runTextChar == false)
                                            break;
                                        bitmap = dropablesUpTo.CommandData[0] as IRenderableBitmap;
                                        // Images flagged for interpolation switch to bicubic for
                                        // this draw only; the draw's chosen mode is put back
                                        // afterwards.
                                        if (bitmap.Interpolate)
                                        {
                                            g.InterpolationMode = PDFInterpolationMode.HighQualityBicubic;
                                        }
                                        // An image mask is painted in the current fill color.
                                        if (bitmap.IsImageMaskColor)
                                        {
                                            bitmap.SetImageMaskColor(g.FillColor, g.IsPrinting);
                                        }

                                        // On a printer a solid-colored axis-aligned image is
                                        // filled as a rectangle; otherwise the image is drawn,
                                        // dimmed when dimming is on, with a callback that forces a
                                        // progress update during long image draws.
                                        if (!TryDrawImageAsRectangle(g, bitmap, pDrawParams.DimParams))
                                        {
                                            if (pDrawParams.DimParams.DimType != DimType.None)
                                            {
                                                g.DrawImage(bitmap, pDrawParams.DimParams,
                                                    () => { ProgressUpdateDraw(progressUpdate, _drawProgress, true); }, cancel);
                                            }
                                            else
                                            {
                                                g.DrawImage(bitmap,
                                                    () => { ProgressUpdateDraw(progressUpdate, _drawProgress, true); }, cancel);
                                            }
                                        }
                                        if (bitmap.Interpolate)
                                        {
                                            g.InterpolationMode = interpolationMode;
                                        }
                                        break;
                                    case GCommandEnum.PutADrawImagePattern:
                                        // Pattern-masked images are skipped under image-only
                                        // override, like other pattern fills.
                                        if (overrideImageOnlys)
                                            break;
                                        bitmap = dropablesUpTo.CommandData[0] as IRenderableBitmap;
                                        if (bitmap.Interpolate)
                                        {
                                            g.InterpolationMode = PDFInterpolationMode.HighQualityBicubic;
                                        }

                                        g.DoTransparencyChange();
                                        pat = dropablesUpTo.CommandData[2] as APattern;
                                        // The pattern is painted into a layer the size of the
                                        // image's path bounds and then flattened onto the surface
                                        // together with the bitmap; the path is disposed whether
                                        // or not a layer was created.
                                        gpath = bitmap.GetPath(g);
                                        BBRectangleF bounds = gpath.GetBounds();
                                        APDFGraphics layer = g.NewGraphicsLayer(bounds, false);
                                        if (layer != null)
                                        {
                                            // devMatrix combines the current transform with the
                                            // inverse of mat, and a layer base matrix is built
                                            // from it for the pattern fill.
                                            BBMatrix devMatrix = BBMatrix.Multiply(g.Transform, BBMatrix.Invert(mat));
                                            BBMatrix baseMatrix = layer.NewBaseMatrix(bounds, devMatrix);

                                            pat.FillPath(layer, baseMatrix, devMatrix, gpath, pDrawParams.DimParams, cancel);

                                            if (bitmap.IsImageMaskColor)
                                            {
                                                bitmap.SetLayerMaskColor();
                                            }
                                        
                                            g.FlattenLayer(layer, bounds, bitmap);
                                            layer.Dispose(true);
                                        }
                                        gpath.Dispose();

                                        clipOp = ClippingEnum.None;

                                        if (bitmap.Interpolate)
                                        {
                                            g.InterpolationMode = interpolationMode;
                                        }
                                        break;
                                    case GCommandEnum.LineWidth_R:
                                        // Widths from the stream are used only with line weights
                                        // on; otherwise 0 is set. The _R form first records the
                                        // previous width for RecoverState.
                                        width = 0f;
                                        if (useLineWeights)
                                            width = (float)dropablesUpTo.CommandData[0];
                                        restoreState.LineWidth = g.StrokeWidth;
                                        g.NonDashedLineWidthReset();
                                        g.StrokeWidth = width;

                                        break;
                                    case GCommandEnum.LineWidth:
                                        width = 0f;
                                        if (useLineWeights)
                                            width = (float)dropablesUpTo.CommandData[0];
                                        g.NonDashedLineWidthReset();
                                        g.StrokeWidth = width;
                                        break;
                                    case GCommandEnum.LineCap_R:
                                        // The _R variants save the current value into restoreState
                                        // before changing it; plain variants only set it.
                                        restoreState.LineCap = g.StrokeLineCap;
                                        g.StrokeLineCap = (PDFLineCap)dropablesUpTo.CommandData[0];
                                        break;
                                    case GCommandEnum.LineCap:
                                        g.StrokeLineCap = (PDFLineCap)dropablesUpTo.CommandData[0];
                                        break;
                                    case GCommandEnum.LineJoin_R:
                                        restoreState.LineJoin = g.StrokeLineJoin;
                                        g.StrokeLineJoin = (PDFLineJoin)dropablesUpTo.CommandData[0];
                                        break;
                                    case GCommandEnum.LineJoin:
                                        g.StrokeLineJoin = (PDFLineJoin)dropablesUpTo.CommandData[0];
                                        break;
                                    case GCommandEnum.MiterLimit_R:
                                        restoreState.MiterLimit = g.StrokeMiterLimit;
                                        g.StrokeMiterLimit = (float)dropablesUpTo.CommandData[0];
                                        break;
                                    case GCommandEnum.MiterLimit:
                                        g.StrokeMiterLimit = (float)dropablesUpTo.CommandData[0];
                                        break;
                                    case GCommandEnum.DashPattern:
                                        // Dash patterns apply only when dashes are enabled and the
                                        // initial scale is above 0.225; otherwise the current dash
                                        // style stays.
                                        if (runLineDash && g.InitialScale > 0.225f)
                                        {
                                            PDFArray dashSet = dropablesUpTo.CommandData[0] as PDFArray;
                                            float dashOffset = (float)dropablesUpTo.CommandData[1];
                                            if (dashSet.Length == 0)//no dash = lets make it solid for performance.
                                            {
                                                g.NonDashedLineWidthRestore();
                                                g.StrokeDashStyle = PDFDashStyle.Solid;
                                            }
                                            else
                                            {
                                                g.StrokeDashStyle = PDFDashStyle.Custom;
                                                int ImL = dashSet.Length;
                                                // An odd-length dash array is repeated once to reach
                                                // even length. Example: [3 2 1] becomes
                                                // [3 2 1 3 2 1].
                                                int patternLength = (ImL % 2 == 0) ? ImL : ImL * 2;
                                                float[] dashPattern = new float[patternLength];
                                                for (int i = 0; i < patternLength; ++i)
                                                    dashPattern[i] = (dashSet[i % ImL] as PDFNumber).ValueFloat;
                                                g.StrokeDashPattern = dashPattern;

                                                //If we are printing with a lower res this dash offset screws it up, so don't offset.
                                                g.StrokeDashOffset = g.IsPrinting ? 0f : dashOffset;
                                            }
                                        }
                                        break;
                                    case GCommandEnum.CGMatrix:
                                        // Slot 0 holds either a ready BBMatrix or six floats;
                                        // floats are turned into a matrix and written back so
                                        // later draws skip the conversion.
                                        object cmObj = dropablesUpTo.CommandData[0];
                                        if (cmObj is BBMatrix)
                                        {
                                            cmMatrix = (BBMatrix)cmObj;
                                        }
                                        else
                                        {
                                            data = (float[])cmObj;
                                            cmMatrix = new BBMatrix(data[0], data[1], data[2], data[3], data[4], data[5]);
                                            dropablesUpTo.CommandData[0] = cmMatrix;
                                        }
                                        try
                                        {
                                            // An ArgumentException from the surface sends the loop
                                            // to just before the enclosing PopGS and drops every
                                            // command passed on the way, so those commands are
                                            // gone for later draws too; the PopGS itself still
                                            // runs.
                                            g.PDFMultiplyTransform(cmMatrix);
                                        }
                                        catch (System.ArgumentException)
                                        {
                                            // We need to skip all the way to the matching PopGS _but_ we don't know how many PushGS..PopGS pairs we've
                                            // had to skip since the last one was successful. We've stored the command bounds (in the _doc coordinate space)
                                            // in each PushGS command. When we find the next occurrence of a PushGS, we can tell if the draw bounds are 
                                            // intersecting. If not, keep increasing dropablesUpTo to skip adding commands to the missing the PushGS command.
                                            // If the bounds are intersecting then we can transition back to drawing.

                                            // We are going to skip this CGMatrix because the the current draw context is not compatible with the matrix.
                                            cc = FindPopCmd(g, droppableTextCmds, tmpList, cc, false, true);
                                            break;
                                        }
                                        // Slot 1 says whether this matrix also extends mat, the
                                        // base transform used by pattern fills.
                                        if ((bool)dropablesUpTo.CommandData[1])
                                        {
                                            mat.MultiplyPrepend(cmMatrix);
                                        }
                                        break;
                                    case GCommandEnum.TextMatrix:
                                        g.CurrentTextState.TextMatrix((BBMatrix)dropablesUpTo.CommandData[0]);
                                        break;
                                    case GCommandEnum.TextMatrixCommand:
                                        matcmd = dropablesUpTo.CommandData[0] as ParseCommandItemTextMatrix;
                                        g.CurrentTextState.TextMatrix(matcmd.Matrix);
                                        break;
                                    case GCommandEnum.TextTranslate:
                                        float tx = (float)dropablesUpTo.CommandData[0];
                                        float ty = (float)dropablesUpTo.CommandData[1];
                                        g.CurrentTextState.TextTranslate(tx, ty);
                                        break;
                                    case GCommandEnum.TextNewLine:
                                        float tnlX = (float)dropablesUpTo.CommandData[0];
                                        float tnlY = (float)dropablesUpTo.CommandData[1];
                                        g.CurrentTextState.TextNewLine(tnlX, tnlY);
                                        break;
                                    case GCommandEnum.TextNewLineCommand:
                                        ParseCommandItemTextNewline tnlCmd = dropablesUpTo.CommandData[0] as ParseCommandItemTextNewline;
                                        g.CurrentTextState.TextNewLine(tnlCmd.XOffset, tnlCmd.YOffset);
                                        break;
                                    case GCommandEnum.TextNewLineLeading:
                                        // Moves to the next line using the leading stored by
                                        // TextLeading.
                                        g.CurrentTextState.TextNewLine(0f, g.CurrentTextState.Leading);
                                        break;
                                    case GCommandEnum.StrokeColor_R:
                                        // Colors pass through the override table, when it has
                                        // entries, then the dimming mapping, before reaching the
                                        // surface; the _R form stores the previous color first.
                                        restoreState.StrokeColor = g.StrokeColor;
                                        mainColor = (BBColor)dropablesUpTo.CommandData[0];
                                        if (overrideColors && _doc.ColorOverride.TryGetValue(mainColor, out dict))
                                            mainColor = dict;
                                        mainColor = pDrawParams.DimParams.GetColor(mainColor);
                                        g.StrokeColor = mainColor;
                                        break;
                                    case GCommandEnum.StrokeColor:
                                        mainColor = (BBColor)dropablesUpTo.CommandData[0];
                                        if (overrideColors && _doc.ColorOverride.TryGetValue(mainColor, out dict))
                                            mainColor = dict;
                                        mainColor = pDrawParams.DimParams.GetColor(mainColor);
                                        g.StrokeColor = mainColor;
                                        break;
                                    case GCommandEnum.FillColor_R:
                                        restoreState.FillColor = g.FillColor;
                                        mainColor = (BBColor)dropablesUpTo.CommandData[0];
                                        if (overrideColors && _doc.ColorOverride.TryGetValue(mainColor, out dict))
                                            mainColor = dict;
                                        mainColor = pDrawParams.DimParams.GetColor(mainColor);
                                        g.FillColor = mainColor;
                                        break;
                                    case GCommandEnum.FillColor:
                                        mainColor = (BBColor)dropablesUpTo.CommandData[0];
                                        if (overrideColors && _doc.ColorOverride.TryGetValue(mainColor, out dict))
                                            mainColor = dict;
                                        mainColor = pDrawParams.DimParams.GetColor(mainColor);
                                        g.FillColor = mainColor;
                                        break;
                                    case GCommandEnum.PageContentDraw:
                                        {
                                            // Nested content such as a form is drawn with a cloned
                                            // DrawParams that reinitialises surface settings, is
                                            // not a first draw, and reports no progress.
                                            PDFContent content = dropablesUpTo.CommandData[0] as PDFContent;

                                            // Check ContentFilter to see if we shouldn't draw this command
                                            // see method Rendering.ContentFilter(IEnumerable<IAnnotation> AnnotationList, PDFContent pPDFContent)
                                            if (pDrawParams.ContentFilter?.Invoke(content) == true)
                                                break;

                                            // The header/footer check comes before the
                                            // layered-group path, so a group drawn in a layer is
                                            // also hidden by this flag.
                                            if (pDrawParams.HideHeaderFooter && content.IsHeaderFooter)
                                                break;

                                            DrawParams newDrawParams = pDrawParams.Clone();
                                            newDrawParams.Initialize = true;
                                            newDrawParams.FirstDraw = false;
                                            // A transparency group is drawn into its own layer
                                            // when isolated or when the current blend mode or
                                            // opacity is not normal; otherwise, or when no layer
                                            // can be made, it draws straight onto this surface.
                                            if (content.FormGroupTransparency)
                                            {
                                                if (content.FormGroupIsolated || !g.IsBlendModeAndOpacityNormal)
                                                {
                                                    APDFGraphics groupLayer = g.NewGraphicsLayer(content.ClipRect, false);
                                                    if (groupLayer != null)
                                                    {
                                                        content.Draw(groupLayer, BBRectangleF.Empty, cancel, null, newDrawParams, pauseEvent);
                                                        g.FlattenLayer(groupLayer, content.ClipRect, null);
                                                        groupLayer.Dispose(true);
                                                        break;
                                                    }
                                                }
                                            }

                                            content.Draw(g, BBRectangleF.Empty, cancel, null, newDrawParams, pauseEvent);
                                        }
                                        break;
                                    case GCommandEnum.BlendMode:
                                        g.BlendMode = (GraphicsUtil.BlendModeEnum)dropablesUpTo.CommandData[0];
                                        g.DoTransparencyChange();
                                        break;
                                    case GCommandEnum.TransparentStroke:
                                        // Opacity arrives boxed as an int and is narrowed to a
                                        // byte; the surface then applies the change.
                                        g.StrokeOpacity = (byte)(int)dropablesUpTo.CommandData[0];
                                        g.DoTransparencyChange();
                                        break;
                                    case GCommandEnum.TransparentFill:
                                        g.FillOpacity = (byte)(int)dropablesUpTo.CommandData[0];
                                        g.DoTransparencyChange();
                                        break;
                                    case GCommandEnum.BuildSMask:
                                        // The SMask dictionary becomes a PDFContentSMask built
                                        // under the current transform, stored in place of the
                                        // dictionary and run at once as ApplySMask; later draws
                                        // reuse it without rebuilding.
                                        smask = dropablesUpTo.CommandData[0] as PDFDictionary;
                                        if (smask != null)
                                        {
                                            dropablesUpTo.CommandEnum = GCommandEnum.ApplySMask;
                                            dropablesUpTo.CommandData[0] = new PDFContentSMask(_doc, _docObject, g.Transform, smask, _baseStream.ReleaseStream, _imageCache);
                                            cc--;//re-animation 
                                        }
                                        else
                                        {
                                            dropablesUpTo.CommandEnum = GCommandEnum.DroppedCommand;
                                        }
                                        break;
                                    case GCommandEnum.ApplySMask:
                                        sMask = dropablesUpTo.CommandData[0] as PDFContentSMask;
                                        if (sMask != null)
                                        {
                                            g.ApplySmask(sMask, cancel);
                                        }
                                        else
                                        {
                                            dropablesUpTo.CommandEnum = GCommandEnum.DroppedCommand;
                                        }
                                        break;
                                    case GCommandEnum.ClearSMask:
                                        g.ClearSmask();
                                        break;
                                    case GCommandEnum.OptionalContentBegin:
                                        // Begin and end behave as a stack; an unmatched end is
                                        // ignored, and the surface gets the whole open list each
                                        // time.
                                        optionalContentGoupsBeingBuilt.Add(dropablesUpTo.CommandData[0] as IOCGroup);
                                        g.UpdateOptionalContentFlag(optionalContentGoupsBeingBuilt);
                                        break;
                                    case GCommandEnum.OptionalContentEnd:
                                        if (optionalContentGoupsBeingBuilt.Count > 0)
                                        {
                                            optionalContentGoupsBeingBuilt.RemoveAt(optionalContentGoupsBeingBuilt.Count - 1);
                                        }
                                        g.UpdateOptionalContentFlag(optionalContentGoupsBeingBuilt);
                                        break;
                                    case GCommandEnum.RecoverState:
                                        // Only values recorded since the last Clear are written
                                        // back, and the state is then cleared for the next run.
                                        if (restoreState.IsLineWidthSet)
                                            g.StrokeWidth = restoreState.LineWidth;
                                        if (restoreState.IsLineCapSet)
                                            g.StrokeLineCap = restoreState.LineCap;
                                        if (restoreState.IsLineJoinSet)
                                            g.StrokeLineJoin = restoreState.LineJoin;
                                        if (restoreState.IsMiterLimitSet)
                                            g.StrokeMiterLimit = restoreState.MiterLimit;
                                        if (restoreState.IsStrokeColorSet)
                                            g.StrokeColor = restoreState.StrokeColor;
                                        if (restoreState.IsFillColorSet)
                                            g.FillColor = restoreState.FillColor;
                                        restoreState.Clear();
                                        break;
                                    case GCommandEnum.DroppedCommand:
                                        break;

                                }
                            }
                            catch (OutOfMemoryException exp)
                            {
                                // Out-of-memory on stroke commands and StrokeColor is ignored and
                                // the loop moves on. For any other command the error is reported,
                                // the same command is retried once per draw because resetDropables
                                // is never cleared, and finalizers and a full collection run.
                                switch (dropablesUpTo.CommandEnum)
                                {
                                    // we don't need to drop the commands that fail to process due to OOM.
                                    case GCommandEnum.Stroke:
                                    case GCommandEnum.StrokeLine:
                                    case GCommandEnum.StrokeRect:
                                    case GCommandEnum.FillStroke:
                                    case GCommandEnum.FillStrokePattern:
                                    case GCommandEnum.FillStrokeRect:
                                    case GCommandEnum.FillStrokePatternRect:
                                    case GCommandEnum.StrokeColor:
                                        break;

                                    default:
                                        PDFUtil.Report.Err(exp);
                                        if (!resetDropables)
                                        {
                                            cc--;
                                            resetDropables = true;
                                        }
                                        GC.WaitForPendingFinalizers();
                                        GC.Collect();
                                        break;
                                }
                            }
                            catch (Exception exp)
                            {
                                // A thread abort, recognised by its message, is rethrown; any
                                // other failure is reported and the loop continues with the next
                                // command.
                                if (string.Compare(exp.Message, "Thread was being aborted.", StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    throw;
                                }
                                PDFUtil.Report.Err(exp);
                            }

                            cc++;
                        } // dropablesCount

                        // Progress is reported with the index reached at the end of each batch.
                        if (!cancel.IsCancellationRequested)
                        {
                            ProgressUpdateDraw(progressUpdate, cc, false);
                        }
                    } // totalCommandListCount
                }
                finally
                {
                    // Disposing the drawer first means strip callbacks arriving after this point
                    // draw nothing.
                    lid?.Dispose();
                    // The temporary clip belongs to this draw only, so ClipRect goes back to
                    // BaseClipRect.
                    _tempClippy = BBRectangleF.Empty;

                    // Report progress reset to 0%
                    progressUpdate?.ProgressReset();

                    // dispose token (releasing clip and/or CTM changes).
                    g.RestorGSTo(gsToken);
                }

                if (cancel.IsCancellationRequested)
                    return DrawResult.Cancelled;

                // Drop any unused commands - helps GC as we dump most of the temporary allocations
                if (droppableTextCmds.Count > 0)
                {
                    // Recorded text-state commands are dropped only after an uncancelled draw;
                    // their values are already folded into the ShowTextH, ShowTextV and SkipTextH
                    // data built from them.
                    foreach (GCommand gCommand in droppableTextCmds)
                    {
                        gCommand.Drop();
                    }
                }
            }

            // Set only on success; cancellation and failures return earlier.
            DidDraw = true;
            return DrawResult.Success;
        }
        #endregion


        #region CommandWindow

        /// <summary>
        /// Gets a window of the command list given a center point and how many commands before and after the center to show.
        /// </summary>
        /// <param name="pCommandList">The list of commands.</param>
        /// <param name="markIndex">Position in list to mark.</param>
        /// <param name="preCommandCount">How many commands to return before the marked index.</param>
        /// <param name="postCommandCount">How many commands to return after the marked index.</param>
        /// <returns>A string containing the list.</returns>
        internal string CommandListWindow(List<GCommand> pCommandList, int markIndex, int preCommandCount, int postCommandCount)
        {
            StringBuilder ret = new StringBuilder();
            // The window is clamped to the list. Example: mark 2, 5 before and 3 after, in a list
            // of 4, gives offsets -2 to 1, so indices 0 to 3.
            int preCount = Math.Max(-preCommandCount, -markIndex);
            int postCount = Math.Min(postCommandCount, pCommandList.Count - 1 - markIndex);
            ret.Append("cc = " + markIndex + "\n");
            for (int i = preCount; i <= postCount; i++)
            {
                ret.Append("Command[ mark " + i + "] - ");
                ret.Append(pCommandList[markIndex + i].CommandEnum);
                // Float arrays print element by element; any other data uses ToString, and null
                // prints as nothing.
                if (pCommandList[markIndex + i].CommandData != null && pCommandList[markIndex + i].CommandData.Length > 0)
                {
                    foreach (var o in pCommandList[markIndex + i].CommandData)
                    {
                        var arr = o as float[];
                        if (arr != null)
                        {
                            ret.Append("  [ ");
                            foreach (float f in arr)
                            {
                                ret.Append(f);
                                ret.Append(", ");
                            }
                            ret.Append("]");
                        }
                        else
                        {
                            ret.Append("  " + (o != null ? o.ToString() : null));
                        }
                    }
                }
                ret.Append("\n");
            }
            return ret.ToString();
        }
        #endregion

        #region Draw Helpers

        /// <summary>
        /// Inflates the most minimum rectangle that can be displayed.
        /// </summary>
        /// <param name="g">The graphics object to use for the minimum rectangle testing.</param>
        /// <param name="rect">The rectangle to inflate.</param>
        /// <returns>A BBRectangleF representing the inflated rectangle.</returns>
        static BBRectangleF InflateToMinimumRectangleWidth(APDFGraphics g, BBRectangleF rect)
        {
            // The minimum width is in device units and converted to user space by the scale.
            // Example: minimum 1 at scale 0.07 gives about 14.29; a height of 5 becomes 14.29 and
            // Y moves by about -4.64 so the rectangle stays centred. Height is checked first, so
            // only one side grows; a zero scale uses 1.
            float positiveScale = GraphicUtil.GetScale(g.Transform);
            float adjust = positiveScale != 0 ? g.MinimumRectangleWidth / positiveScale : 1f;

            if (rect.Height < adjust)
            {
                rect.Y += (rect.Height - adjust) / 2.0f;
                rect.Height = adjust;
            }
            else if (rect.Width < adjust)
            {
                rect.X += (rect.Width - adjust) / 2.0f;
                rect.Width = adjust;
            }

            return rect;
        }

        /// <summary>
        /// Find the next command after pCurrentIndex.
        /// </summary>
        /// <param name="g">The APDFGraphics object used for drawing.</param>
        /// <param name="pDroppableTextCmds">The list of commands that can be dropped if not preceeding a text command.</param>
        /// <param name="pCmdList">The list of commands</param>
        /// <param name="pCurrentIndex">The position of the last command we looked at in cmdList</param>
        /// <param name="pAfterPop">True if pCurrentIndex is AFTER or BEFORE the matching PopGS command.</param>
        /// <param name="pDropSkippedCmds">True if we need to drop the commands we are skipping. We are skipping Draw commands due to incompatibility.</param>
        /// <returns>The index of the command breaking from the current draw operator PushG..PopGS, or TextPushT..TextPopT.</returns>
        private int FindPopCmd(APDFGraphics g, List<GCommand> pDroppableTextCmds, List<GCommand> pCmdList, int pCurrentIndex, bool pAfterPop, bool pDropSkippedCmds = false)
        {
            int count = pCmdList.Count;
            int localCounter = 0;
            // Scans forward counting nested PushGS so that only the PopGS at the starting depth
            // matches.
            for (; pCurrentIndex < count; ++pCurrentIndex)
            {
                var localCmd = pCmdList[pCurrentIndex];
                switch (localCmd.CommandEnum)
                {
                    case GCommandEnum.PushGS:
                        localCounter++;
                        break;
                    case GCommandEnum.PopGS:
                        // pAfterPop true returns the PopGS index and false the index before it, so
                        // the caller's cc++ lands past or on the pop. Example: from index 5 with
                        // PushGS at 6, PopGS at 8 and PopGS at 9, the pop at 9 matches, giving 9
                        // or 8.
                        if (localCounter == 0)
                        {
                            if (!pAfterPop)
                                return pCurrentIndex - 1; // we want to point to the command before the matching GCommandEnum.PopGS in case we call FindPopCmd again.
                            else
                                return pCurrentIndex;
                        }
                        localCounter--;
                        break;
                    case GCommandEnum.PopText:
                        // A PopText at the outer level is still performed when the enclosing push
                        // was executed (pAfterPop false), keeping the text-state stack balanced.
                        if (!pAfterPop && localCounter == 0)
                            g.PopTextState();
                        break;
                    case GCommandEnum.TextTj:
                    case GCommandEnum.TextTJ:
                        // Skipping an unprocessed TextTj or TextTJ clears the droppable list, so
                        // the text-state commands recorded so far are kept for the draw that does
                        // process it.
                        pDroppableTextCmds.Clear();
                        break;
                }

                // drop any commands we skip over due to incompatible DPI issue.
                if (pDropSkippedCmds)
                    localCmd.Drop();
            }
            // With no matching PopGS the list count is returned, which ends the main loop.
            return pCurrentIndex;
        }

        /// <summary>
        /// Draws the glyph outline, or fill or both with a pattern.
        /// </summary>
        /// <param name="glyph">The glyph to draw.</param>
        /// <param name="g">APDFGraphics for drawing.</param>
        /// <param name="cancel">Cancellation token</param>
        /// <param name="tmOffset">The text matrix x offset from text drawing.</param>
        /// <param name="textMatrix">The text matrix of the glyph. To maximize accuracy and minimize aliasing we draw the glyph with its actual size and transform it.</param>
        /// <param name="mode">The text render mode.</param>
        /// <param name="pDimParams">Are we in a dimming mode?</param>
        private static void DrawGlyph(IGlyphDrawable glyph, APDFGraphics g, CancellationToken cancel, float tmOffset, BBMatrix textMatrix, int mode, DimParams pDimParams, APattern pattern, BBMatrix baseMatrix, IImageCache imageCache)
        {
            // Uses the glyph's own draw when there is no pattern or the glyph cannot be painted
            // with one; pattern drawing takes the base matrix instead of the text matrix, offset
            // and render mode.
            if (pattern == null || !glyph.CanDrawWithPattern())
            {
                glyph.Draw(g, tmOffset, textMatrix, mode, pDimParams, cancel, imageCache);
            }
            else
            {
                glyph.DrawWithPattern(pattern, g, cancel, baseMatrix, pDimParams, imageCache);
            }
        }

        /// <summary>
        /// Vertical metrics for a Type0 font: width from the font, height and offsets from the
        /// code's displacement entry when one exists, else from the font's default pair, with
        /// offsets negated. Example with no entry: width 0.6 gives an x offset of -0.3, and a
        /// default pair [a, b] gives height b and y offset -a.
        /// </summary>
        internal static void GetVerticalCharacterMetrics(PDFFont pFont, int pCode, out float pWidth, out float pHeight, out float pXOffset, out float pYOffset)
        {
            Type0Font descendant = pFont.AFont as Type0Font;
            if (descendant == null)
            {
                // Any other font type throws; inside the draw loop the exception is reported and
                // the loop moves on.
                throw new Exception("CID font required for Vertical Characters");
            }

            pWidth = pFont.GetWidth(pCode);
            float[] defaultDisplacement = descendant.DefaultDisplacement; //default: w1y=880, vy=w0/2

            var vertDispItem = descendant.GetDisplacement(pCode);
            if (vertDispItem != null)
            {
                pHeight = vertDispItem.Displacement;
                pXOffset = -vertDispItem.PositionX;
                pYOffset = -vertDispItem.PositionY;
            }
            else
            {
                pHeight = defaultDisplacement[1];
                pXOffset = -(pWidth / 2.0f);
                pYOffset = -defaultDisplacement[0];
            }
        }

        /// <summary>
        /// Checks whether none of the commands before the given index draws anything.
        /// Only the first commands of the list are considered.
        /// </summary>
        /// <param name="pCmdIndex">The index of the current command.</param>
        /// <param name="pCmdList">The list of commands.</param>
        /// <returns>True if no drawing command precedes the command at pCmdIndex.</returns>
        private bool CheckForDrawCommand(int pCmdIndex, List<GCommand> pCmdList)
        {
            // Only indices below 10 can return true. The scan walks backward over every earlier
            // command and returns false at the first one listed, which covers paint, text, image,
            // nested content and soft-mask commands. Example: index 3 after PushGS, CGMatrix and
            // FillColor returns true; index 12 returns false without scanning.
            if (pCmdIndex < 10)
            {
                for (int i = pCmdIndex - 1; i >= 0; i--)
                {
                    switch (pCmdList[i].CommandEnum)
                    {
                        case GCommandEnum.Stroke:
                        case GCommandEnum.StrokeLine:
                        case GCommandEnum.StrokeRect:
                        case GCommandEnum.Fill:
                        case GCommandEnum.FillStroke:
                        case GCommandEnum.FillPattern:
                        case GCommandEnum.FillStrokePattern:
                        case GCommandEnum.FillRect:
                        case GCommandEnum.FillStrokeRect:
                        case GCommandEnum.FillPatternRect:
                        case GCommandEnum.FillStrokePatternRect:
                        case GCommandEnum.Shade:
                        case GCommandEnum.BeginText:
                        case GCommandEnum.EndText:
                        case GCommandEnum.TextTJ:
                        case GCommandEnum.TextTj:
                        case GCommandEnum.ShowTextCommand:
                        case GCommandEnum.ShowTextH:
                        case GCommandEnum.ShowTextV:
                        case GCommandEnum.Do:
                        case GCommandEnum.TextLeading:
                        case GCommandEnum.TextRise:
                        case GCommandEnum.TextNewLine:
                        case GCommandEnum.TextNewLineCommand:
                        case GCommandEnum.TextNewLineLeading:
                        case GCommandEnum.Textd0:
                        case GCommandEnum.Textd1:
                        case GCommandEnum.PutADrawImage:
                        case GCommandEnum.PageContentDraw:
                        case GCommandEnum.BuildSMask:
                        case GCommandEnum.ApplySMask:
                            return false;
                    }
                }
                return true;
            }
            return false;
        }
        #endregion

        #region GCommand Processors
        /// <summary>
        /// Process Text Commands.
        /// </summary>
        /// <param name="pCommand">The GCommand of type GCommandEnum.TextTJ or GCommandEnum.TextTj containing the text to write.</param>
        /// <param name="pTextState">The TextState used for drawing text.</param>
        /// <param name="pData">The PDFArray of pairs of Tj operators and spacings.</param>
        /// <param name="pFillPattern">The pattern used to fill this content, null if a solid color.</param>
        private void ProcessTextCommand(GCommand pCommand, PDFTextState pTextState, PDFArray pData, APattern pFillPattern)
        {
            // Without a font the command is dropped, so later draws skip it too.
            PDFFont font = pTextState.PDFFont;
            if (font == null)
            {
                pCommand.CommandEnum = GCommandEnum.DroppedCommand;
                return;
            }
            // An empty array is also dropped.
            if (pData.Length == 0)
            {
                pCommand.CommandEnum = GCommandEnum.DroppedCommand;
                return;
            }
            // Only the Vertical writing mode takes the ShowTextV branch; anything else is laid out
            // horizontally.
            if (font.WritingMode != WritingModeEnum.Vertical)
            {
                //HORIZONTAL TEXT//
                float offset = 0f;
                // offset collects kerning numbers since the last glyph; it is attached to the next
                // glyph and reset, and whatever remains after the last string becomes the
                // command's trailing advance.
                List<ShowTextChar> list = new List<ShowTextChar>();
                float SpaceLenP, tmpOffset;
                // Kerning and centring shifts are scaled by font size times horizontal scale.
                float fontsize_x_scale = pTextState.FontSize * pTextState.Scale;
                ShowTextChar[] retStruct;

                foreach (PDFObject obj in pData)
                {

                    if (obj is PDFString)//Draw text command
                    {
                        string strObj = (obj as PDFString).Value;
                        int ImL = strObj.Length;
                        int intCode;
                        // The font's byte style decides how many string characters form one
                        // character code.
                        switch (pTextState.PDFFont.ByteStyle)
                        {
                            case PDFFont.FontByteStyleEnu.One:

                                for (int i = 0; i < ImL; ++i)//one BYTE per char
                                {
                                    intCode = strObj[i];

                                    float srcwidth = font.GetWidth(intCode);
                                    var glyph = font.GetGlyf(intCode);

                                    //Space adjustment amount for space character (not part of dest char).
                                    float SpaceLen = 0.0f;
                                    // Word spacing applies only to single-byte code 32.
                                    if (intCode == (int)' ')
                                    {
                                        SpaceLen = pTextState.WordSpace;
                                    }

                                    float shift = 0f; //for centering
                                    if (glyph.CenterGlyph) //one of the few (all?) hard coded TrueType font centerings.
                                    {
                                        var internalwidth = pTextState.PDFFont.GetFontInternalWidth(intCode);
                                        // Centring shift is half the difference between the PDF
                                        // width and the font's internal width, scaled. Example:
                                        // widths 0.6 and 0.5 at size 12 and scale 1 give a shift
                                        // of 0.6.
                                        shift = ((srcwidth - internalwidth) / 2) * fontsize_x_scale;
                                    }

                                    // Advance in text space: (width × size + char spacing + word
                                    // spacing) × scale. Example: width 0.5, size 12, char spacing
                                    // 1, a space with word spacing 2 and scale 1 give 9.
                                    SpaceLenP = ((srcwidth * pTextState.FontSize) + pTextState.CharSpace + SpaceLen) * pTextState.Scale;

                                    // Constructor order puts the advance minus shift into Offset
                                    // and the pending kerning plus shift into Spacing, so the draw
                                    // moves by the kerning before the glyph and by the advance
                                    // after it; the shift slides the glyph without changing the
                                    // total.
                                    list.Add(new ShowTextChar(glyph, SpaceLenP - shift, offset + shift));
                                    offset = 0f;
                                }
                                break;
                            case PDFFont.FontByteStyleEnu.Two:

                                // An odd trailing byte is ignored.
                                if (ImL % 2 == 1)
                                {
                                    --ImL;
                                }
                                for (int i = 0; i < ImL; i += 2)//two bytes per char
                                {
                                    // Example: characters 0x01 and 0x41 give code 1 × 256 + 65 =
                                    // 321.
                                    intCode = strObj[i] * 256 + strObj[i + 1];

                                    float srcwidth = font.GetWidth(intCode);
                                    var glyph = font.GetGlyf(intCode);

                                    float shift = 0f; //for centering
                                    if (glyph.CenterGlyph) //one of the few (all?) hard coded TrueType font centerings.
                                    {
                                        var internalwidth = pTextState.PDFFont.GetFontInternalWidth(intCode);
                                        shift = ((srcwidth - internalwidth) / 2) * fontsize_x_scale;
                                    }

                                    // Two-byte codes never receive word spacing.
                                    SpaceLenP = ((srcwidth * pTextState.FontSize) + pTextState.CharSpace) * pTextState.Scale;

                                    list.Add(new ShowTextChar(glyph, SpaceLenP - shift, offset + shift));
                                    offset = 0f;
                                }
                                break;
                            case PDFFont.FontByteStyleEnu.Variable:

                                int i2 = 0;
                                int ByteLength = 1;
                                int intCode2 = 0;

                                // Characters are appended to the code until the font accepts it at
                                // the current length; an accepted code emits one glyph and
                                // restarts at one byte. A code that is never accepted emits
                                // nothing.
                                while (i2 < ImL)//variable bytes per char
                                {
                                    if (ByteLength == 1)//first byte
                                    {
                                        intCode2 = strObj[i2];
                                    }
                                    else
                                    {
                                        intCode2 = (intCode2 << 8) + strObj[i2]; //second byte + previous byte going!
                                    }
                                    if (pTextState.PDFFont.TestVariableByteCode(intCode2, ByteLength) == false)
                                    {
                                        ++ByteLength; //not a matching byte length. break up more.
                                    }
                                    else
                                    {
                                        float srcwidth = font.GetWidth(intCode2);
                                        var glyph = font.GetGlyf(intCode2);

                                        //Space adjustment amount for space character (not part of dest char).
                                        float SpaceLen = 0.0f;
                                        // Word spacing only for a single-byte space.
                                        if (ByteLength == 1 && intCode2 == (int)' ')
                                        {
                                            SpaceLen = pTextState.WordSpace;
                                        }

                                        float shift = 0f; //for centering
                                        if (glyph.CenterGlyph) //one of the few (all?) hard coded TrueType font centerings.
                                        {
                                            var internalwidth = pTextState.PDFFont.GetFontInternalWidth(intCode2);
                                            shift = ((srcwidth - internalwidth) / 2) * fontsize_x_scale;
                                        }

                                        SpaceLenP = ((srcwidth * pTextState.FontSize) + pTextState.CharSpace + SpaceLen) * pTextState.Scale;

                                        list.Add(new ShowTextChar(glyph, SpaceLenP - shift, offset + shift));
                                        offset = 0f;

                                        ByteLength = 1;
                                    }
                                    ++i2;
                                }

                                break;
                        }

                    }
                    else if (obj is PDFNumber)//PDF (allowed) Kerning
                    {
                        // Kerning numbers are thousandths of text space and move the next glyph
                        // back. Example: 250 at size 12 and scale 1 gives -3.
                        float Tfs = (obj as PDFNumber).ValueFloat;
                        tmpOffset = (-(Tfs) / 1000.0f) * fontsize_x_scale;
                        offset += tmpOffset;
                    }
                }


                retStruct = list.ToArray();
                // A zero size or the NOFILL_MODE render mode draws no glyphs: the command becomes
                // SkipTextH carrying only the total advance.
                if (fontsize_x_scale != 0 && pTextState.Render != PDFTextState.NOFILL_MODE)
                {
                    pCommand.CommandEnum = GCommandEnum.ShowTextH;
                    // Layout read by the ShowTextH case: glyphs, size × scale, size, rise, render
                    // mode, trailing kerning, pattern.
                    pCommand.CommandData = new object[] { retStruct, fontsize_x_scale, pTextState.FontSize, pTextState.Rise, pTextState.Render, offset, pFillPattern };
                }
                else
                {
                    // do we even need to go through all this business to
                    // calculate this value? it is known in the SkipTextH
                    // case.
                    pCommand.CommandEnum = GCommandEnum.SkipTextH;
                    // Total advance is every Spacing and Offset plus the trailing kerning, the
                    // same distance ShowTextH moves the text matrix.
                    float offsetTemp = 0.0f;
                    for (int i = 0; i < retStruct.Length; ++i)
                    {
                        var item = retStruct[i];
                        offsetTemp += item.Spacing;
                        offsetTemp += item.Offset;
                    }
                    offsetTemp += offset;

                    pCommand.CommandData = new object[] { offsetTemp };
                }
            }
            else
            {
                //VERTICAL TEXT//
                float offset = 0f;
                // Vertical layout mirrors the horizontal one but builds ShowTextCharVertical
                // entries and never becomes SkipTextH.
                List<ShowTextCharVertical> list = new List<ShowTextCharVertical>();
                ShowTextCharVertical[] retStruct;

                foreach (PDFObject obj in pData)
                {

                    if (obj is PDFString)//Draw text command
                    {
                        string strObj = (obj as PDFString).Value;
                        int ImL = strObj.Length;
                        int intCode;
                        switch (pTextState.PDFFont.ByteStyle)
                        {
                            case PDFFont.FontByteStyleEnu.One:

                                for (int i = 0; i < ImL; ++i)//one BYTE per char
                                {
                                    intCode = strObj[i];

                                    var glyph = font.GetGlyf(intCode);

                                    float adv = 0f; //for space increase
                                    if (intCode == (int)' ')
                                    {
                                        adv = pTextState.WordSpace;
                                    }

                                    float tempwidth, tempheight, offsetx, offsety;
                                    // Metrics come from GetVerticalCharacterMetrics, so a font
                                    // that is not Type0 throws here.
                                    GetVerticalCharacterMetrics(font, intCode, out tempwidth, out tempheight, out offsetx, out offsety);

                                    // Vertical advance: displacement height × size + char spacing
                                    // + word spacing; horizontal scale is not applied.
                                    float spac = (tempheight * pTextState.FontSize) + pTextState.CharSpace + adv;

                                    // As in the horizontal case, the advance goes into
                                    // Displacement and pending kerning into Spacing.
                                    list.Add(new ShowTextCharVertical(glyph, offsetx, offsety, spac, offset));
                                    offset = 0f;
                                }
                                break;
                            case PDFFont.FontByteStyleEnu.Two:

                                if (ImL % 2 == 1)
                                {
                                    --ImL;
                                }
                                for (int i = 0; i < ImL; i += 2)//two bytes per char
                                {
                                    intCode = strObj[i] * 256 + strObj[i + 1];

                                    var glyph = font.GetGlyf(intCode);

                                    float tempwidth, tempheight, offsetx, offsety;
                                    GetVerticalCharacterMetrics(font, intCode, out tempwidth, out tempheight, out offsetx, out offsety);

                                    float spac = (tempheight * pTextState.FontSize) + pTextState.CharSpace;

                                    list.Add(new ShowTextCharVertical(glyph, offsetx, offsety, spac, offset));
                                    offset = 0f;
                                }
                                break;
                            case PDFFont.FontByteStyleEnu.Variable:

                                int i2 = 0;
                                int ByteLength = 1;
                                int intCode2 = 0;

                                while (i2 < ImL)//variable bytes per char
                                {
                                    if (ByteLength == 1)//first byte
                                    {
                                        intCode2 = strObj[i2];
                                    }
                                    else
                                    {
                                        intCode2 = (intCode2 << 8) + strObj[i2]; //second byte + previous byte going!
                                    }
                                    if (pTextState.PDFFont.TestVariableByteCode(intCode2, ByteLength) == false)
                                    {
                                        ++ByteLength; //not a matching byte length. break up more.
                                    }
                                    else
                                    {
                                        var glyph = font.GetGlyf(intCode2);

                                        float adv = 0.0f;
                                        if (ByteLength == 1 && intCode2 == (int)' ')
                                        {
                                            adv = pTextState.WordSpace;
                                        }

                                        float tempwidth, tempheight, offsetx, offsety;
                                        GetVerticalCharacterMetrics(font, intCode2, out tempwidth, out tempheight, out offsetx, out offsety);

                                        float spac = (tempheight * pTextState.FontSize) + pTextState.CharSpace + adv;

                                        list.Add(new ShowTextCharVertical(glyph, offsetx, offsety, spac, offset));
                                        offset = 0f;

                                        ByteLength = 1;
                                    }
                                    ++i2;
                                }

                                break;
                        }

                    }
                    else if (obj is PDFNumber)//PDF (allowed) Kerning
                    {
                        float Tfs = (obj as PDFNumber).ValueFloat;
                        // Vertical kerning uses font size only. Example: 250 at size 12 gives -3.
                        float advance = (-(Tfs) / 1000.0f) * pTextState.FontSize; //Tf
                        offset += advance;
                    }
                }


                retStruct = list.ToArray();
                // Slot 1 still carries size × scale; the ShowTextV case reads it as each glyph's x
                // scale.
                float fontSize = pTextState.FontSize * pTextState.Scale;
                pCommand.CommandEnum = GCommandEnum.ShowTextV;
                pCommand.CommandData = new object[] { retStruct, fontSize, pTextState.FontSize, pTextState.Rise, pTextState.Render, offset, pFillPattern };
            }
        }
        /// <summary>
        /// Process Text Commands.
        /// </summary>
        /// <param name="pCommand">The GCommand of type GCommandEnum.TextTJ or GCommandEnum.TextTj containing the text to write.</param>
        /// <param name="pTextState">The TextState used for drawing text.</param>
        /// <param name="pData">The PDFString of the text to draw.</param>
        /// <param name="pFillPattern">The pattern used to fill this content, null if a solid color.</param>
        private void ProcessTextCommand(GCommand pCommand, PDFTextState pTextState, PDFString pData, APattern pFillPattern)
        {

            #region ProcessTextCommand for PDFString, as opposed to PDFArray

            // A missing font drops the command, as in the array overload; an empty string is not
            // dropped and yields no glyphs.
            PDFFont font = pTextState.PDFFont;
            if (font == null)
            {
                pCommand.CommandEnum = GCommandEnum.DroppedCommand;
                return;
            }
            if (font.WritingMode != WritingModeEnum.Vertical)
            {
                //HORIZONTAL TEXT//
                string strObj = pData.Value;
                int ImL = strObj.Length;

                // A single string has no kerning, so each glyph's pre-glyph Spacing is only its
                // centring shift and the trailing advance is 0.
                ShowTextChar[] retStruct = null;


                float fontsize_x_scale = pTextState.FontSize * pTextState.Scale;
                switch (pTextState.PDFFont.ByteStyle)
                {
                    case PDFFont.FontByteStyleEnu.One:

                        // One entry per character, filled by index.
                        retStruct = new ShowTextChar[ImL];
                        for (int i = 0; i < ImL; ++i) //one BYTE per char
                        {
                            int intCode = strObj[i];

                            float srcwidth = font.GetWidth(intCode);
                            var glyph = font.GetGlyf(intCode);

                            float SpaceLen = 0.0f;
                            if (intCode == (int)' ')
                            {
                                SpaceLen = pTextState.WordSpace;
                            }

                            float shift = 0f; //for centering
                            if (glyph.CenterGlyph) //one of the few (all?) hard coded TrueType font centerings.
                            {
                                var internalwidth = pTextState.PDFFont.GetFontInternalWidth(intCode);
                                shift = ((srcwidth - internalwidth) / 2) * fontsize_x_scale;
                            }
                            float SpaceLenP = ((srcwidth * pTextState.FontSize) + pTextState.CharSpace + SpaceLen) * pTextState.Scale;

                            retStruct[i] = new ShowTextChar(glyph, SpaceLenP - shift, shift);
                        }

                        break;
                    case PDFFont.FontByteStyleEnu.Two:

                        if (ImL % 2 == 1)
                        {
                            --ImL;
                        }
                        // Half as many entries as characters after an odd trailing character is
                        // discarded.
                        retStruct = new ShowTextChar[ImL / 2];
                        for (int i = 0; i < ImL; i += 2)//two bytes per char
                        {
                            int intCode = strObj[i] * 256 + strObj[i + 1];

                            float srcwidth = font.GetWidth(intCode);
                            var glyph = font.GetGlyf(intCode);

                            float shift = 0f; //for centering
                            if (glyph.CenterGlyph) //one of the few (all?) hard coded TrueType font centerings.
                            {
                                var internalwidth = pTextState.PDFFont.GetFontInternalWidth(intCode);
                                shift = ((srcwidth - internalwidth) / 2) * fontsize_x_scale;
                            }
                            float SpaceLenP = ((srcwidth * pTextState.FontSize) + pTextState.CharSpace) * pTextState.Scale;

                            retStruct[i / 2] = new ShowTextChar(glyph, SpaceLenP - shift, shift);
                        }
                        break;
                    case PDFFont.FontByteStyleEnu.Variable:

                        int i2 = 0;
                        int ByteLength = 1;
                        int intCode2 = 0;
                        // The variable style cannot know the glyph count in advance, so it
                        // collects into a list.
                        List<ShowTextChar> list = new List<ShowTextChar>();

                        while (i2 < ImL) //variable bytes per char
                        {
                            if (ByteLength == 1)//first byte
                            {
                                intCode2 = strObj[i2];
                            }
                            else
                            {
                                intCode2 = (intCode2 << 8) + strObj[i2]; //second byte + previous byte going!
                            }
                            if (pTextState.PDFFont.TestVariableByteCode(intCode2, ByteLength) == false)
                            {
                                ++ByteLength; //not a matching byte length. break up more.
                            }
                            else
                            {
                                float srcwidth = font.GetWidth(intCode2);
                                var glyph = font.GetGlyf(intCode2);

                                float SpaceLen = 0.0f;
                                if (ByteLength == 1 && intCode2 == (int)' ')
                                {
                                    SpaceLen = pTextState.WordSpace;
                                }
                                float shift = 0f; //for centering
                                if (glyph.CenterGlyph) //one of the few (all?) hard coded TrueType font centerings.
                                {
                                    var internalwidth = pTextState.PDFFont.GetFontInternalWidth(intCode2);
                                    shift = ((srcwidth - internalwidth) / 2) * fontsize_x_scale;
                                }

                                float SpaceLenP = ((srcwidth * pTextState.FontSize) + pTextState.CharSpace + SpaceLen) * pTextState.Scale;

                                list.Add(new ShowTextChar(glyph, SpaceLenP - shift, shift));

                                ByteLength = 1; //reset for next char
                            }
                            ++i2;
                        }

                        retStruct = list.ToArray();
                        break;
                }


                // Same choice between ShowTextH and SkipTextH as the array overload, with 0 in the
                // trailing-kerning slot.
                if (fontsize_x_scale != 0 && pTextState.Render != PDFTextState.NOFILL_MODE)
                {
                    pCommand.CommandEnum = GCommandEnum.ShowTextH;
                    pCommand.CommandData = new object[] { retStruct, fontsize_x_scale, pTextState.FontSize, pTextState.Rise, pTextState.Render, 0f, pFillPattern };
                }
                else
                {
                    pCommand.CommandEnum = GCommandEnum.SkipTextH;
                    float offsetTemp = 0.0f;
                    for (int i = 0; i < retStruct.Length; ++i)
                    {
                        var item = retStruct[i];
                        offsetTemp += item.Spacing;
                        offsetTemp += item.Offset;
                    }
                    // SkipTextH holds the sum of every Spacing and Offset, with no trailing
                    // kerning to add.
                    pCommand.CommandData = new object[] { offsetTemp };
                }
            }
            else
            {
                //VERTICAL TEXT//
                string strObj = pData.Value;
                
                int ImL = strObj.Length;

                // Vertical entries carry 0 kerning before each glyph.
                ShowTextCharVertical[] retStruct = null;

                switch (pTextState.PDFFont.ByteStyle)
                {
                    case PDFFont.FontByteStyleEnu.One:

                        retStruct = new ShowTextCharVertical[ImL];
                        for (int i = 0; i < ImL; ++i)//one BYTE per char
                        {
                            int intCode = strObj[i];

                            var glyph = font.GetGlyf(intCode);

                            float adv = 0f;
                            if (intCode == (int)' ')
                            {
                                adv = pTextState.WordSpace;
                            }

                            float tempwidth, tempheight, offsetx, offsety;
                            GetVerticalCharacterMetrics(font, intCode, out tempwidth, out tempheight, out offsetx, out offsety);

                            float spac = (tempheight * pTextState.FontSize) + pTextState.CharSpace + adv;

                            retStruct[i] = new ShowTextCharVertical(glyph, offsetx, offsety, spac, 0f);
                        }

                        break;
                    case PDFFont.FontByteStyleEnu.Two:

                        if (ImL % 2 == 1)
                        {
                            --ImL;
                        }
                        retStruct = new ShowTextCharVertical[ImL / 2];

                        for (int i = 0; i < ImL; i += 2)//two bytes per char
                        {
                            int intCode = strObj[i] * 256 + strObj[i + 1];

                            var glyph = font.GetGlyf(intCode);

                            float tempwidth, tempheight, offsetx, offsety;
                            GetVerticalCharacterMetrics(font, intCode, out tempwidth, out tempheight, out offsetx, out offsety);

                            float spac = (tempheight * pTextState.FontSize) + pTextState.CharSpace;

                            retStruct[i / 2] = new ShowTextCharVertical(glyph, offsetx, offsety, spac, 0f);
                        }
                        break;
                    case PDFFont.FontByteStyleEnu.Variable:

                        int i2 = 0;
                        int ByteLength = 1;
                        int intCode2 = 0;
                        List<ShowTextCharVertical> list = new List<ShowTextCharVertical>();

                        while (i2 < ImL)//variable bytes per char
                        {
                            if (ByteLength == 1)//first byte
                            {
                                intCode2 = strObj[i2];
                            }
                            else
                            {
                                intCode2 = (intCode2 << 8) + strObj[i2]; //second byte + previous byte going!
                            }
                            if (pTextState.PDFFont.TestVariableByteCode(intCode2, ByteLength) == false)
                            {
                                ++ByteLength; //not a matching byte length. break up more.
                            }
                            else
                            {
                                var glyph = font.GetGlyf(intCode2);

                                float adv = 0.0f;
                                if (ByteLength == 1 && intCode2 == (int)' ')
                                {
                                    adv = pTextState.WordSpace;
                                }

                                float tempwidth, tempheight, offsetx, offsety;
                                GetVerticalCharacterMetrics(font, intCode2, out tempwidth, out tempheight, out offsetx, out offsety);

                                float spac = (tempheight * pTextState.FontSize) + pTextState.CharSpace + adv;

                                list.Add(new ShowTextCharVertical(glyph, offsetx, offsety, spac, 0f));

                                ByteLength = 1; //reset for next char
                            }
                            ++i2;
                        }

                        retStruct = list.ToArray();
                        break;
                }

                // Slot 1 carries size × scale, read as each glyph's x scale by ShowTextV.
                float fontSize = pTextState.FontSize * pTextState.Scale;

                pCommand.CommandEnum = GCommandEnum.ShowTextV;
                pCommand.CommandData = new object[] { retStruct, fontSize, pTextState.FontSize, pTextState.Rise, pTextState.Render, 0f, pFillPattern };
            }
            #endregion
        }

        /// <summary>
        /// Per-glyph data for horizontal text. The constructor fills Offset then Spacing;
        /// ProcessTextCommand passes the advance first, so Offset is the move after the glyph and
        /// Spacing the move before it, both in text-space units.
        /// </summary>
        private struct ShowTextChar
        {
            /// <summary>
            /// The glyph.
            /// </summary>
            public Mirilix.Fonts.IGlyph Glyph;

            /// <summary>
            /// Distance moved after the glyph, added to the next glyph's translation or, for the
            /// last glyph, to the running width.
            /// </summary>
            public float Offset;

            /// <summary>
            /// Width of glyph and extra spacing. (TextMatrix translate adj)
            /// </summary>
            public float Spacing;

            public ShowTextChar(IGlyph pGlyph, float pOffset, float pSpacing)
            {
                this.Glyph = pGlyph;
                this.Offset = pOffset;
                this.Spacing = pSpacing;
            }
        }

        /// <summary>
        /// Per-glyph data for vertical text; the constructor's fourth argument is the advance and
        /// its fifth the pending kerning.
        /// </summary>
        private struct ShowTextCharVertical
        {
            /// <summary>
            /// The glyph.
            /// </summary>
            public Mirilix.Fonts.IGlyph Glyph;

            /// <summary>
            /// Glyph origin offsets from GetVerticalCharacterMetrics, multiplied by the scale
            /// values at draw time.
            /// </summary>
            public float OffsetX;

            public float OffsetY;

            /// <summary>
            /// Distance moved along the column after the glyph.
            /// </summary>
            public float Displacement;

            /// <summary>
            /// Height of glyph and extra spacing. (TextMatrix translate adj)
            /// </summary>
            public float Spacing;

            public ShowTextCharVertical(IGlyph pGlyph, float pOffsetX, float pOffsetY, float pDisplacement, float pSpacing)
            {
                this.Glyph = pGlyph;
                this.OffsetX = pOffsetX;
                this.OffsetY = pOffsetY;
                this.Displacement = pDisplacement;
                this.Spacing = pSpacing;
            }
        }
        #endregion
        
        #region UpdateClipping

        /// <summary>
        /// Applies a pending clip operator to a path: sets the nonzero-winding or even-odd fill
        /// rule, then intersects; None leaves the clip alone.
        /// </summary>
        private void UpdateClipping(APDFGraphics pGraphics, IPDFGraphicsPath pPath, ClippingEnum pClipEnum)
        {
            switch (pClipEnum)
            {
                case ClippingEnum.None:
                    break;
                case ClippingEnum.NonZeroWinding:
                    pPath.FillMode = PDFFillMode.Winding;
                    //windows GDI+ errors out when path sizes are to large.
                    if (pPath.CheckRange(-32000f, 32000f) == false)
                        break;
                    pGraphics.IntersectClip(pPath);
                    break;
                case ClippingEnum.OddEven:
                    // Even-odd paths are intersected without the coordinate range check.
                    pPath.FillMode = PDFFillMode.Alternate;
                    pGraphics.IntersectClip(pPath);
                    break;
            }
        }

        /// <summary>
        /// Only the two clip operators continue; anything else returns without touching the clip.
        /// </summary>
        private void UpdateClipping(APDFGraphics pGraphics, BBRectangleF pRect, ClippingEnum pClipEnum)
        {
            switch (pClipEnum)
            {
                case ClippingEnum.NonZeroWinding:
                case ClippingEnum.OddEven:
                    break;
                default:
                    return;
            }
            // The rectangle is measured in device space to find sides thinner than one device
            // unit.
            float[] devMat = pGraphics.TransformElements;

            BBRectangleF rect = PDFRectangle.TransformRectangle(devMat, pRect);

            // A nonzero first matrix element means x stays x. Each side between 0.0001 and 1
            // device unit is widened by half a unit on both ends. Example: a device width of 0.4
            // becomes 1.4. With a zero first element the axes are swapped, so the device width
            // grows the user height and vice versa.
            if (BBMath.Compare(devMat[0], 0f) != 0)
            {
                if (rect.Width < 1.0f && rect.Width > 0.0001f)
                {
                    pRect.Inflate(pRect.Width * (0.5f / rect.Width), 0f);
                }
                if (rect.Height < 1.0f && rect.Height > 0.0001f)
                {
                    pRect.Inflate(0f, pRect.Height * (0.5f / rect.Height));
                }
            }
            else
            {
                if (rect.Width < 1.0f && rect.Width > 0.0001f)
                {
                    pRect.Inflate(0f, pRect.Height * (0.5f / rect.Width));
                }
                if (rect.Height < 1.0f && rect.Height > 0.0001f)
                {
                    pRect.Inflate(pRect.Width * (0.5f / rect.Height), 0f);
                }
            }
            pGraphics.IntersectClip(pRect);
        }
        
        #endregion//UpdateClipping

        #region Smart Image Drawing

        /// <summary>
        /// Printing shortcut: a solid-colored bitmap whose draw points form an axis-aligned
        /// rectangle is filled as a rectangle in that color, and true tells the caller to skip the
        /// image draw.
        /// </summary>
        bool TryDrawImageAsRectangle(APDFGraphics g, IRenderableBitmap pPDFBitmap, DimParams pDimParams)
        {
            BBColor c;
            if (g.IsPrinting && pPDFBitmap.DrawPoints != null
                && PDFRectangle.GetOrthogonalEnum(pPDFBitmap.DrawPoints) != OrthogonalEnum.None
                && pPDFBitmap.IsSolidColor(out c))
            {
                c = pDimParams.GetColor(c);

                // RTC-43064, RTC-44996: consider the impact of old-style soft masking 
                // and restore fill and stroke opacity as we set to full opacity.
                var oldop = g.FillOpacity;
                // Fill opacity is scaled by the color's alpha. Example: opacity 200 and alpha 128
                // give 100. Opacity, fill color and smoothing are put back after the fill.
                g.FillOpacity = (byte)(oldop * c.A / 255);

                var oldfc = g.FillColor;
                g.FillColor = c;

                var oldsm = g.SmoothingMode;
                g.SmoothingMode = PDFSmoothingMode.None;

                BBRectangleF bounds = PDFRectangle.GetRectOrthogonal(pPDFBitmap.DrawPoints);
                bounds = InflateToMinimumRectangleWidth(g, bounds);
                // After minimum-size inflation the width and height each grow by one device unit,
                // 1/scale in user space. Example: scale 2 adds 0.5.
                float adjust = 1.0f / GraphicUtil.GetScale(g.Transform);
                bounds.Width = bounds.Width + adjust;
                bounds.Height = bounds.Height + adjust;

                g.FillRectangle(bounds);

                g.FillOpacity = oldop;
                g.FillColor = oldfc;

                g.SmoothingMode = oldsm;
                return true;
            }

            return false;
        }
        #endregion

    }
}
