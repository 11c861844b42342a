/*
 * Holds the parsed graphics commands for a page, form, annotation appearance, pattern cell or Type
 * 3 glyph, and replays them onto an APDFGraphics target. The static Parse methods give a new
 * instance to PDFContentParse, which fills CommandList through Initialize. DrawWithResult then
 * walks the list in progress-sized chunks and dispatches on each command's enum. Many commands
 * rewrite themselves in place on their first draw: text becomes ShowTextH or ShowTextV, images
 * become PutADrawImage, and soft-mask dictionaries become ApplySMask. The loop steps back one
 * index so the converted command runs at once, and later draws skip the conversion. Cancellation,
 * disposal and document closing are checked before every command, and the graphics state saved
 * before the loop is restored in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using Mirilix.Core.Graphics;
using Mirilix.Core.PDF;
using Mirilix.Core.Utilities;
using Mirilix.Fonts;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts;
using DradeZa.Fonts.Type0;
using DradeZa.Fonts.Type3;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems.Text;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.ColorSpace.Patterns;
using DradeZa.PDFGraphics.PathBuilder;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.PDFGraphics
{
    /// <summary>
    /// An instance is either filled by a parser through Initialize or copied from another instance.
    /// A draw reads the command list reference only once, so Dispose clearing the field during a
    /// draw does not break that draw's loop; the draw stops through the linked cancellation token
    /// instead.
    /// </summary>
    public class PDFContent : IDisposable
    {
        /// <summary>
        /// Volatile so that a draw on another thread sees Dispose setting it to null.
        /// DrawWithResult copies it into a local once and returns CommandListNullFailure when it is
        /// null. The GCommand objects in the list are changed during drawing, because many commands
        /// convert themselves into a ready-to-draw form.
        /// </summary>
        public volatile List<GCommand> CommandList = null; // public for Imaging

        /// <summary>
        /// Transparency group flags, read when this content is drawn as a nested PageContentDraw.
        /// With FormGroupTransparency set, an isolated group, or a group drawn while the parent's
        /// blend mode or opacity is not normal, is rendered into a separate layer and then
        /// flattened.
        /// </summary>
        public bool FormGroupTransparency = false;
        public bool FormGroupIsolated = false;
        public bool FormGroupKnockout = false;

        public bool HasGSSMask = false;

        public bool EnableBlending;
        /// <summary>
        /// Set during drawing when an inline image reports inline transparency or a newly built
        /// XObject image reports transparency. Cleared by Dispose.
        /// </summary>
        public bool HasTransparency;
        /// <summary>
        /// Read only at the start of each draw, where it triggers the tile graphics state reset.
        /// </summary>
        public bool HasPatternTiling;

        /// <summary>
        /// Linked into every draw's token, so Dispose cancels all draws in progress. It is never
        /// reset, so after Dispose every later draw returns Cancelled at its first check.
        /// </summary>
        private readonly CancellationTokenSource _activeDrawCancellationTokenSource = new CancellationTokenSource();

        /// <summary>
        /// When true, images built during drawing are registered with ImageTracker together with
        /// their masks. Initialize sets it, and the copy constructor passes false.
        /// </summary>
        private bool _trackResouces;

        private volatile bool _isDisposed = false;

        /// <summary>
        /// Index of the first command of the chunk being drawn. Reset to 0 at the start of each
        /// draw and read through DrawProgress, including by LargeImageDraw.
        /// </summary>
        private volatile int _drawProgress = 0;

        private Document _doc;
        private Page _page;
        private DocObject _docObject;
        private PDFContentStream _baseStream;
        /// <summary>
        /// Public clip that ClipRect combines with _tempClippy. A draw applies it only when the
        /// content belongs to a Page. A parent draw also uses it as the layer bounds for
        /// transparency groups.
        /// </summary>
        public BBRectangleF BaseClipRect = BBRectangleF.Empty;
        /// <summary>
        /// Rectangle passed to the current draw. It is stored only when it is non-empty and NoClip
        /// is off, and it is reset to empty in the draw's finally block.
        /// </summary>
        private BBRectangleF _tempClippy;
        private IImageCache _imageCache;
        /// <summary>
        /// Optional tracker passed to the bitmap builders. Built images count toward it only when
        /// _trackResouces is set.
        /// </summary>
        internal ILargeImageTracker ImageTracker { get; }
        /// <summary>
        /// Becomes true only after a draw finishes without cancellation or an early failure return.
        /// Never reset.
        /// </summary>
        public bool DidDraw { get; private set; } = false;

        /// <summary>
        /// Copied from the page in Initialize. It keeps its default value for content with no page,
        /// such as forms.
        /// </summary>
        public BBRectangleF CropBox { get; private set; }

        /// <summary>
        /// Raised on every ProgressUpdateDraw call, even when no progress sink is given.
        /// </summary>
        public event Action DrawProgressing;

        public PDFContentStream BaseStream
        {
            get { return _baseStream; }
        }

        public DocObject DocObject
        {
            get { return _docObject; }
        }

        public bool IsDisposed
        {
            get { return _isDisposed; }
        }

        internal IImageCache ImageCache => _imageCache;

        /// <summary>
        /// Only stores the optional image cache and tracker. The content has no stream or command
        /// list until Initialize runs, so a draw before that returns CommandListNullFailure.
        /// </summary>
        public PDFContent(IImageCache imageCache = null, ILargeImageTracker imageTracker = null)
        {
            _imageCache = imageCache;
            ImageTracker = imageTracker;
        }

        /// <summary>
        /// Builds a copy that shares the same base stream. The command objects are added by
        /// reference, so conversions made while drawing one copy (text or image commands rewritten
        /// in place) are also seen by the other. The image cache and tracker are not carried over.
        /// </summary>
        public PDFContent(PDFContent pCachedCellContent)
        {
            Initialize(pCachedCellContent._baseStream, false, 32);
            // Could set this to true to map object references only
            CommandList.AddRange(pCachedCellContent.CommandList);
        }

        /// <summary>
        /// Must run before the list is filled or drawn. Document and page come from the stream and
        /// may both be null for forms. In that case CropBox keeps its default, and the draw skips
        /// color override and page image statistics. The initial size only presizes the list.
        /// </summary>
        public void Initialize(PDFContentStream pBaseStream, bool pTrackResouces, int pInitialCommandListSize)
        {
            _baseStream = pBaseStream;
            _doc = _baseStream.Document; // Can be null for forms
            _page = _baseStream.Page; // Can be null for forms
            if (_page != null)
            {
                CropBox = _page.CropBox;
            }
            _docObject = _baseStream.DocObject;
            _trackResouces = pTrackResouces;
            CommandList = new List<GCommand>(pInitialCommandListSize);
        }

        /// <summary>
        /// Parses a form XObject's streams into new content that has no image cache. pReleaseStream
        /// is handed to the content stream.
        /// </summary>
        internal static PDFContent ParseForm(FormObject fo, CancellationToken cancel, bool pReleaseStream)
        {
            var cpar = new PDFContentParse(new PDFContentStream(fo, fo.StreamList, pReleaseStream));
            var pc = new PDFContent();
            cpar.ParseForm(pc, fo, cancel);
            return pc;
        }

        /// <summary>
        /// Like the other overload, but it passes an initial transform to the parser and keeps the
        /// image cache for drawing.
        /// </summary>
        internal static PDFContent ParseForm(FormObject fo, BBMatrix pCtm, CancellationToken cancel, bool pReleaseStream, IImageCache imageCache)
        {
            var cpar = new PDFContentParse(new PDFContentStream(fo, fo.StreamList, pReleaseStream));
            var pc = new PDFContent(imageCache);
            cpar.ParseForm(pc, fo, pCtm, cancel);
            return pc;
        }

        /// <summary>
        /// Parsing is delegated to the annotation, which drives the parser over its appearance
        /// form. Streams are never released on this path.
        /// </summary>
        internal static PDFContent ParseAnnotation(Annotation ann, FormObject fo, CancellationToken cancel)
        {
            // Annotation ann has an associated page object (can be null) but we must pass null because the annotation gets added to the content
            var cpar = new PDFContentParse(new PDFContentStream(fo, fo.StreamList, false));
            var pc = new PDFContent();
            ann.ParseAppearanceStream(cpar, pc, fo, cancel);
            return pc;
        }

        /// <summary>
        /// Parses one pattern cell into new content that keeps the given image cache.
        /// </summary>
        internal static PDFContent ParsePatternCell(DocObject pDocObject, List<PDFStream> pStreamList, CSPattern pPattern, CancellationToken cancel, bool pReleaseStream, IImageCache imageCache)
        {
            // Be sure to provide a list of cloned streams
            var cpar = new PDFContentParse(new PDFContentStream(pDocObject, pStreamList, pReleaseStream));
            var cont = new PDFContent(imageCache);
            cpar.ParsePatternCell(cont, pPattern, cancel);
            return cont;
        }

        /// <summary>
        /// Parses a Type 3 glyph's procedure with the font matrix. The image cache is optional.
        /// </summary>
        internal static PDFContent ParseType3(Type3Glyph pGlyph,List<PDFStream> pStreamList, BBMatrix pFontMatrix,CancellationToken cancel, bool pReleaseStream, IImageCache imageCache = null)
        {
            // Be sure to provide a list of cloned streams
            var cpar = new PDFContentParse(new PDFContentStream(pGlyph, pStreamList, pReleaseStream));
            var cont = new PDFContent(imageCache);
            cpar.ParseType3(cont, pFontMatrix,cancel);
            return cont;
        }

        /// <summary>
        /// Requires Initialize to have run, since it reads the base stream.
        /// </summary>
        public bool IsHeaderFooter
        {
            get
            {
                return _baseStream.IsHeaderFooter();
            }
        }

        /// <summary>
        /// Cancels draws in progress through the shared token source and clears the blending and
        /// transparency flags. It then removes the font dependencies registered for this object and
        /// drops the command list so that later draws stop. Each call repeats the same steps.
        /// </summary>
        public void Dispose()
        {
            _activeDrawCancellationTokenSource.Cancel();
            _isDisposed = true;
            EnableBlending = false;
            HasTransparency = false;
            _doc?.FontCatalog?.RemoveDependencies(_docObject);
            CommandList = null;
        }

        /// <summary>
        /// Forwards the value to the optional progress sink and then raises DrawProgressing on the
        /// caller's thread. Both LargeImageDraw and the draw loop send their progress through here.
        /// </summary>
        public void ProgressUpdateDraw(IDocumentProgressUpdate progressUpdate, int pProgress, bool pForceUpdate)
        {
            // Eliminated the secondary thread for SetProgressPosition
            if (progressUpdate != null)
            {
                progressUpdate.ProgressUpdateDraw(pProgress, pForceUpdate);
            }
            DrawProgressing?.Invoke();
        }

        /// <summary>
        /// Combines the permanent clip with the per-draw clip. When either side is empty the other
        /// is returned unchanged; otherwise a local copy of BaseClipRect is intersected with the
        /// temporary rectangle, and the field itself is not modified.
        /// </summary>
        public BBRectangleF ClipRect
        {
            get
            {
                var baseClip = BaseClipRect;
                if (_tempClippy.IsEmpty)
                    return baseClip;
                if (baseClip.IsEmpty)
                    return _tempClippy;
                baseClip.Intersect(_tempClippy);
                return baseClip;
            }
        }

        /// <summary>
        /// Applies the document color override and the dim settings to the graphics' current fill
        /// and stroke colors in place. It does nothing when there is no dimming and no override
        /// table. FillColorBeforeInvert keeps the overridden but undimmed fill, which PutADrawImage
        /// later uses for image mask colors.
        /// </summary>
        internal void Preprocess(APDFGraphics g,DrawParams pDrawParams)
        {
            var colorOverride = _doc != null && _doc.ColorOverride != null;
            if (!pDrawParams.DimParams.IsNone || colorOverride)
            {
                // Apply dim to the colors as they are drawn
                var fill = g.FillColor;
                var stroke = g.StrokeColor;

                if (colorOverride)
                {
                    BBColor newColor;
                    // The override table maps exact colors to replacements. Colors without an
                    // entry pass through unchanged.
                    if (_doc.ColorOverride.TryGetValue(fill, out newColor))
                        fill = newColor;
                    if (_doc.ColorOverride.TryGetValue(stroke, out newColor))
                        stroke = newColor;
                }
                // Set FillColorBeforeInvert so we can differentiate between semi transparent and empty colors
                g.FillColorBeforeInvert = fill;
                fill = pDrawParams.DimParams.GetColor(fill);
                stroke = pDrawParams.DimParams.GetColor(stroke);
                g.FillColor = fill;
                g.StrokeColor = stroke;
            }
        }

        /// <summary>
        /// Updated once per chunk rather than once per command, so it can lag by up to one progress
        /// step.
        /// </summary>
        public int DrawProgress
        {
            get { return _drawProgress; }
        }

        /// <summary>
        ///     Hack: miliseconds to generate this page (populated externally)
        /// </summary>
        public long LoadTime { get; set; }

        /// <summary>
        ///     Hack: miliseconds to initial draw
        /// </summary>
        public long FirstDrawTime { get; set; }

        /// <summary>
        /// Draws the whole content with default parameters, no clip rectangle and no pause hook.
        /// </summary>
        public bool Draw(APDFGraphics g, CancellationToken cancel, IDocumentProgressUpdate pProgressUpdate)
        {
            return Draw(g, BBRectangleF.Empty, cancel, pProgressUpdate, new DrawParams(), null);
        }


        /// <summary>
        /// Reduces the result to a bool. Every outcome other than Success, including cancellation,
        /// gives false.
        /// </summary>
        public bool Draw(APDFGraphics g, BBRectangleF pRectangle, CancellationToken cancel, IDocumentProgressUpdate progressUpdate, DrawParams pDrawParams, IRenderServicePrioritySync pauseEvent = null)
        {
            return DrawWithResult(g, pRectangle, cancel, progressUpdate, pDrawParams, pauseEvent) == DrawResult.Success;
        }
        /// <summary>
        /// Returns Cancelled when the caller's token or Dispose cancels, or when the document
        /// closes. Returns CommandListNullFailure when there is no list, NullContentFailure when
        /// the content was disposed during clip setup, and Success otherwise. Commands run in
        /// chunks of progressStep with one progress report per chunk. A command may rewrite itself
        /// and step cc back so it runs again in its new form. Exceptions other than thread aborts
        /// are reported and the loop moves on.
        /// </summary>
        public DrawResult DrawWithResult(APDFGraphics g, BBRectangleF pRectangle, CancellationToken cancel, IDocumentProgressUpdate progressUpdate, DrawParams pDrawParams, IRenderServicePrioritySync pauseEvent = null)
        {
            // Linking the tokens lets Dispose stop a running draw. The linked source is disposed
            // in the outer finally block, even on early returns.
            var linkedSource = CancellationTokenSource.CreateLinkedTokenSource(_activeDrawCancellationTokenSource.Token, cancel);
            cancel = linkedSource.Token;

            try
            {
            // Guards the one-time retry after an OutOfMemoryException.
            var viaDebugDraw = false;
            // Cancel can change to true at any time.
            _drawProgress = 0;

            if (cancel.IsCancellationRequested)
                return DrawResult.Cancelled;

            // The optional pause hook is called here at the start, before every command, and
            // repeatedly while waiting for an image bitmap.
            if (pauseEvent != null)
            {
                pauseEvent.YieldToHigherPriorityTasks();
            }

            // A local copy, so a concurrent Dispose that nulls the field cannot cause a null
            // reference partway through the loop.
            var tmpList = CommandList;
            if (tmpList == null)
            {
                return DrawResult.CommandListNullFailure;
            }
            // Fetch drawing parameters from Preferences
            var drawImages = pDrawParams.DrawImages;
            var dashPatterns = pDrawParams.DrawDashPatternStroke;
            // Images that have their Interpolate flag set are drawn with highQualityImage.
            // fastInterpolation is the mode set at initialization and restored after each such
            // image.
            var highQualityImage = PDFInterpolationMode.HighQualityBicubic;
            var fastInterpolation = PDFInterpolationMode.HighQualityBicubic;
            // Compares InitialScale with DPI/72. For example, InitialScale 1.5 at 144 DPI gives
            // 0.75, which is below 1, so bicubic is used. The same scale at 72 DPI gives 1.5, so
            // nearest neighbor is used.
            if (g.InitialScale/(g.DPI / 72f) < 1.0f)
                fastInterpolation = PDFInterpolationMode.HighQualityBicubic;
            else
                fastInterpolation = PDFInterpolationMode.NearestNeighbor;

            // Holds the first pre-change value of each line and color property set by an _R
            // command, until a RecoverState command puts those values back.
            var rs = new RestoreState();

            // Stack of active optional content groups, pushed by OptionalContentBegin and popped
            // by OptionalContentEnd.
            var ocStack = new List<IOCGroup>();

            // Text rendering
            var addToDropableTextCmds = new List<GCommand>();

            // Used for path and rectangle fills. BeginText switches it to antialiasing on screen,
            // and EndText restores the value based on preferences.
            var smoothingMode = PDFSmoothingMode.None;
            if (APreferences.Keg.FillAntialiasing && !pDrawParams.NoSmoothing)
            {
                smoothingMode = PDFSmoothingMode.AntiAlias;
            }

            var useLineWeights = pDrawParams.UseLineWeights;
            // Only a non-empty override table counts here, whereas Preprocess runs for any
            // non-null table.
            var hasColorOverride = _doc != null && _doc.ColorOverride != null && _doc.ColorOverride.Count > 0;

            if (hasColorOverride)
            {
                g.UpdateColorOverride(_doc);
            }

            // In image-only override mode, DrawText is switched off on pDrawParams, and every
            // vector painting case checks colorOverrideImageOnly and breaks.
            var colorOverrideImageOnly = _doc != null && pDrawParams.ColorOverrideImageOnly;
            if (colorOverrideImageOnly)
                pDrawParams.DrawText = false;

            if (HasPatternTiling)
            {
                // Since pattern tile are supposed to ignore non-graphics state changes from encolsing contexts
                // remember the state and reset it so that IL can be prediocted.
                g.InitialTileGraphicsState();
            }

            // Returns null unless g is buffered. When a drawer exists it is disposed in the
            // finally block.
            var lid = LargeImageDraw.Create(g,pDrawParams,this,progressUpdate); // do not put in using block incase NoSaveState = true.
            var numCommands = tmpList.Count;

            // Nested content draws set Initialize, because PageContentDraw clones the parameters
            // with Initialize true. This block sets pixel offset, smoothing and interpolation, and
            // starts progress reporting.
            if (pDrawParams.Initialize)
            {
                // Printing uses no pixel offset and, outside print preview, switches to nearest
                // neighbor regardless of scale. Screen drawing uses a half-pixel offset.
                if (g.IsPrinting)
                {
                    g.PixelOffsetMode = PDFPixelOffsetMode.None;
                    if (!g.IsPrintPreview) // hmm more "printingy" than preview
                        fastInterpolation = PDFInterpolationMode.NearestNeighbor;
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

                g.InterpolationMode = fastInterpolation;

                progressUpdate?.ProgressInitalize(numCommands);

                if (!cancel.IsCancellationRequested)
                {
                    if (pauseEvent != null)
                        pauseEvent.YieldToHigherPriorityTasks();
                    ProgressUpdateDraw(progressUpdate, 0, true);
                }
            }

            // The saved state is restored with RestorGSTo in the finally block, so any pushes left
            // open by a cancelled or skipped range are discarded together.
            var gs = g.SaveGS();

            try
            {
                // With NoClip set, the clip stays as the caller left it and the per-draw rectangle
                // is not stored.
                if (!pDrawParams.NoClip)
                {
                    if (!pRectangle.IsEmpty)
                    {
                        _tempClippy = pRectangle;
                    }
                    var clipRect = ClipRect;
                    // Only Page content gets the rectangle clip; other content starts from a reset
                    // clip. ClipPath is applied once and cleared on the parameters, so nested
                    // draws cloned later in this draw do not intersect it again.
                    if (!clipRect.IsEmpty && _docObject is Page)
                        g.InitializeClip(clipRect);
                    else
                        g.InitializeClip();
                    if (pDrawParams.ClipPath != null)
                    {
                        g.IntersectClip(pDrawParams.ClipPath);
                        pDrawParams.ClipPath = null;
                    }
                }
                // Set by a clip operator and consumed by the next painting or Noop command, which
                // intersects the clip with that command's shape and then resets the state.
                // StrokeLine, StrokeDot, Shade and PutADrawImagePattern reset it without clipping.
                var rangeClippingState = ClippingEnum.None;

                var defaultSmoothingMode = pDrawParams.NoSmoothing ? PDFSmoothingMode.None : PDFSmoothingMode.AntiAlias;

                // Dispose may have run while the clip was being set up. This return happens before
                // any command is drawn.
                if (_isDisposed)
                    return DrawResult.NullContentFailure;

                // CTM is invariant for some drawing operations.
                var ctm = g.Transform.Clone();

                addToDropableTextCmds.Clear();

                // Chunk size between progress reports. It is the whole list when no sink is given;
                // otherwise it is a tenth of the list, capped at 100 and at least 1. For example,
                // 450 commands give 45, 5000 give 100, and 5 give 1.
                var progressStep = 100; // default progress step
                if (progressUpdate == null)
                    progressStep = numCommands;
                else if (numCommands / 10 < progressStep)
                {
                    progressStep = numCommands / 10;
                    if (progressStep <= 0)
                        progressStep = 1;
                }
                GCommand gc = null;

                var cchold = 0;
                var cc = 0;
                // Progress bar is updated on fixed intervals to minimize main thread locking.
                while (cc < numCommands)
                {
                    // Marks the end of the current chunk, clamped to the list length.
                    cchold = Math.Min(cchold + progressStep, numCommands);

                    _drawProgress = cc; // update out side of inner loop for better performance

                    while (cc < cchold)
                    {

                        // Checked before every command, so cancellation or document closing takes
                        // effect between commands. The finally block still restores the graphics
                        // state.
                        if (cancel.IsCancellationRequested || (_doc != null && _doc.IsClosed))
                            return DrawResult.Cancelled;

                        if (pauseEvent != null)
                            pauseEvent.YieldToHigherPriorityTasks();

                            // Each command runs in its own try block, so a failure in one command
                            // is reported and the next command is still drawn.
                            try // Strange Performance issues if contained in method
                            {
                                gc = tmpList[cc];
                                switch (gc.CommandEnum)
                                {
                                    // General Graphics State
                                    case GCommandEnum.PushGS:
                                        // When a bounded push lies outside the render area,
                                        // drawing jumps to its matching PopGS. Because the push is
                                        // never made, FindPopCmd is called with pAfterPop true,
                                        // and the cc++ below steps past the returned PopGS index.
                                        if (gc is GCommandBound gcb)
                                        {
                                            if (!gcb.IntersectsWith(g.RenderBounds))
                                            {
                                                //Look forward to find pop, save time between push and pop
                                                cc = FindPopCmd(g, addToDropableTextCmds, tmpList, cc + 1, true);
                                                break;
                                            }
                                        }
                                        // Matrix and Full push only the graphics state. The wText
                                        // variants also push the text state, which PopText pops
                                        // later.
                                        switch ((GSCloneEnum)gc.CommandData[0])
                                        {
                                            case GSCloneEnum.Matrix:
                                            case GSCloneEnum.Full:
                                                g.PushGS((GSCloneEnum)gc.CommandData[0]);
                                                break;
                                            case GSCloneEnum.MatrixwText:
                                            case GSCloneEnum.FullwText:
                                                g.PushGS((GSCloneEnum)gc.CommandData[0]);
                                                g.PushTextState();
                                                break;
                                        }

                                        break;
                                    case GCommandEnum.PopGS:
                                        g.PopGS();
                                        break;
                                    case GCommandEnum.PopText:
                                        g.PopTextState();
                                        break;
                                    // Clip operators only arm rangeClippingState. The actual
                                    // intersection happens with the next path command.
                                    case GCommandEnum.ClipNonZeroWinding:
                                        // Winding is explicitly specified true
                                        rangeClippingState = ClippingEnum.NonZeroWinding;
                                        break;
                                    case GCommandEnum.ClipOddEven:
                                        rangeClippingState = ClippingEnum.OddEven;
                                        break;
                                    case GCommandEnum.PDFPathBuilder:
                                        // Holds a PDFPath and an optional float transform. When
                                        // UpdateCommand returns true, cc is stepped back so the
                                        // same command is processed again. Data that is not a
                                        // PDFPath causes the command to be dropped.
                                        if (gc.CommandData[0] is PDFPath path)
                                        {
                                            if (gc.CommandData.Length > 1)
                                            {
                                                path.Transform((float[])gc.CommandData[1]);
                                            }
                                            if (path.UpdateCommand(g, gc))
                                            {
                                                cc--;
                                            }
                                        }
                                        else
                                        {
                                            gc.Drop();
                                        }
                                        break;
                                    case GCommandEnum.Noop:
                                        // A Noop carries a path that is not painted. When a clip
                                        // is armed and the command's bounds miss the render area,
                                        // everything up to the enclosing PopGS is skipped.
                                        // FindPopCmd then returns the index before the PopGS, so
                                        // the pop still runs.
                                        var gcbN = gc as GCommandBound;
                                        if (rangeClippingState != ClippingEnum.None && !gcbN.IntersectsWith(g.RenderBounds))
                                        {
                                            rangeClippingState = ClippingEnum.None;
                                            cc = FindPopCmd(g, addToDropableTextCmds, tmpList, cc, false);
                                            break;
                                        }
                                        UpdateClipping(g, gc.CommandData[0] as IPDFGraphicsPath, rangeClippingState);
                                        rangeClippingState = ClippingEnum.None;
                                        break;
                                    // Same as Noop, but the clip shape is a rectangle and goes
                                    // through the rectangle overload of UpdateClipping.
                                    case GCommandEnum.NoopRect:
                                        var gcbNr = gc as GCommandBound;
                                        if (rangeClippingState != ClippingEnum.None && !gcbNr.IntersectsWith(g.RenderBounds))
                                        {
                                            rangeClippingState = ClippingEnum.None;
                                            cc = FindPopCmd(g, addToDropableTextCmds, tmpList, cc, false);
                                            break;
                                        }
                                        UpdateClipping(g, (BBRectangleF)gc.CommandData[0], rangeClippingState);
                                        rangeClippingState = ClippingEnum.None;
                                        break;
                                    case GCommandEnum.Stroke:
                                        // In image-only override mode, this vector case and each
                                        // one like it breaks here, so only images and state
                                        // changes take effect.
                                        if (colorOverrideImageOnly) break;
                                        var strokePath = gc.CommandData[0] as IPDFGraphicsPath;
                                        g.DrawPath(strokePath);
                                        UpdateClipping(g, strokePath, rangeClippingState);
                                        rangeClippingState = ClippingEnum.None;
                                        break;
                                    case GCommandEnum.StrokeLine:
                                        if (colorOverrideImageOnly) break;
                                        var strokeLinePath = (PDFPathStruct)gc.CommandData[0];
                                        g.DrawLine(strokeLinePath.X1, strokeLinePath.Y1, strokeLinePath.X2, strokeLinePath.Y2);
                                        rangeClippingState = ClippingEnum.None;
                                        break;
                                    case GCommandEnum.StrokeDot:
                                        if (colorOverrideImageOnly) break;
                                        var strokeDot = (PDFPathStruct)gc.CommandData[0];
                                        // The end point is raised by 1/scale, which is one device
                                        // unit, so a zero-length dot still covers a pixel. For
                                        // example, at scale 2 the line rises 0.5 units from Y1.
                                        // With a zero scale the rise is 1.
                                        var scale = GraphicUtil.GetScale(g.Transform);
                                        // Pretty crazy Adobe hack here - small square line draws needs this or it is off by a pixel.
                                        var adjustment = scale != 0.0f ? 1 / scale : 1.0f;
                                        g.DrawLine(strokeDot.X1, strokeDot.Y1, strokeDot.X2, strokeDot.Y1 + adjustment);
                                        rangeClippingState = ClippingEnum.None;
                                        break;
                                    case GCommandEnum.StrokeRect:
                                        if (colorOverrideImageOnly) break;
                                        var strokeRectPath = (BBRectangleF)gc.CommandData[0];
                                        g.DrawRectangle(strokeRectPath);
                                        // Rectangles clip only when a clip is armed, and the reset
                                        // happens inside that branch.
                                        if (rangeClippingState != ClippingEnum.None)
                                        {
                                            UpdateClipping(g, strokeRectPath, rangeClippingState);
                                            rangeClippingState = ClippingEnum.None;
                                        }
                                        break;
                                    // Path filling
                                    case GCommandEnum.Fill:
                                        if (colorOverrideImageOnly) break;
                                        // The smoothing mode is changed only around the fill
                                        // itself, and only on screen. Printing keeps the mode
                                        // chosen at initialization.
                                        var fillPath = gc.CommandData[0] as IPDFGraphicsPath;
                                        if (!g.IsPrinting)
                                            g.SmoothingMode = smoothingMode;
                                        g.FillPath(fillPath);
                                        if (!g.IsPrinting)
                                            g.SmoothingMode = defaultSmoothingMode;
                                        UpdateClipping(g,fillPath,rangeClippingState);
                                        rangeClippingState = ClippingEnum.None;
                                        break;
                                    case GCommandEnum.FillStroke:
                                        if (colorOverrideImageOnly) break;
                                        var fillStrokePath = gc.CommandData[0] as IPDFGraphicsPath;
                                        if (!g.IsPrinting)
                                            g.SmoothingMode = smoothingMode;
                                        g.FillPath(fillStrokePath);
                                        if (!g.IsPrinting)
                                            g.SmoothingMode = defaultSmoothingMode;
                                        g.DrawPath(fillStrokePath);
                                        UpdateClipping(g, fillStrokePath, rangeClippingState);
                                        rangeClippingState = ClippingEnum.None;
                                        break;
                                    case GCommandEnum.FillRect:
                                        if (colorOverrideImageOnly) break;
                                        // Among the first ten commands, a white rectangle fill is
                                        // skipped when the background may not be painted. Any
                                        // other color is still filled.
                                        if (cc < 10 && !pDrawParams.CanPaintBackground)
                                        {
                                            // Only happens when you are excluding the background but not the header/footer
                                            var color = g.FillColor;
                                            if (color.IsWhite)
                                                break;
                                        }
                                        {
                                            var fillRectPath = (BBRectangleF)gc.CommandData[0];
                                            if (!g.IsPrinting)
                                                g.SmoothingMode = smoothingMode;
                                            // Widens a degenerate rectangle to the minimum visible
                                            // width before filling it.
                                            fillRectPath = InflateToMinimumRectangleWidth(g, fillRectPath);
                                            g.FillRectangle(fillRectPath);
                                            if (!g.IsPrinting)
                                                g.SmoothingMode = defaultSmoothingMode;
                                            if (rangeClippingState != ClippingEnum.None)
                                            {
                                                UpdateClipping(g, fillRectPath, rangeClippingState);
                                                rangeClippingState = ClippingEnum.None;
                                            }
                                        }
                                        break;
                                    case GCommandEnum.FillStrokeRect:
                                        if (colorOverrideImageOnly) break;
                                        var fillStrokeRect = (BBRectangleF)gc.CommandData[0];
                                        // The minimum size in user space is MinimumRectangleWidth
                                        // divided by the transform scale. For example, a minimum
                                        // of 1 at scale 4 gives 0.25. A rectangle 0.05 high then
                                        // has Y moved by (0.05 − 0.25)/2 = −0.1 and its height set
                                        // to 0.25, so it stays centred. When both sides are thin,
                                        // only the height is adjusted.
                                        var b = GraphicUtil.GetScale(g.Transform);
                                        var adjust = b != 0.0f ? g.MinimumRectangleWidth / b : 1.0f;
                                        if (!g.IsPrinting)
                                            g.SmoothingMode = smoothingMode;
                                        if (fillStrokeRect.Height < adjust)
                                        {
                                            fillStrokeRect.Y += (fillStrokeRect.Height - adjust) / 2;
                                            fillStrokeRect.Height = adjust;
                                        }
                                        else if (fillStrokeRect.Width < adjust)
                                        {
                                            fillStrokeRect.X += (fillStrokeRect.Width - adjust) / 2;
                                            fillStrokeRect.Width = adjust;
                                        }
                                        g.FillRectangle(fillStrokeRect);
                                        g.DrawRectangle(fillStrokeRect);
                                        if (!g.IsPrinting)
                                            g.SmoothingMode = defaultSmoothingMode;
                                        if (rangeClippingState != ClippingEnum.None)
                                        {
                                            UpdateClipping(g, fillStrokeRect, rangeClippingState);
                                            rangeClippingState = ClippingEnum.None;
                                        }
                                        break;
                                    case GCommandEnum.FillPattern:
                                        if (colorOverrideImageOnly) break;
                                        // Pattern fills first flush pending transparency changes.
                                        // The pattern then paints the path using ctm, the matrix
                                        // that CGMatrix commands flagged for it track separately
                                        // from g.Transform.
                                        g.DoTransparencyChange();
                                        var fillPatternPath = gc.CommandData[0] as IPDFGraphicsPath;
                                        (gc.CommandData[1] as APattern).FillPath(g, ctm, fillPatternPath, pDrawParams.DimParams,cancel);
                                        UpdateClipping(g, fillPatternPath, rangeClippingState);
                                        rangeClippingState = ClippingEnum.None;
                                        break;
                                    case GCommandEnum.FillStrokePattern:
                                        if (colorOverrideImageOnly) break;
                                        g.DoTransparencyChange();
                                        var fillStrokePatternPath = gc.CommandData[0] as IPDFGraphicsPath;
                                        (gc.CommandData[1] as APattern).FillPath(g, ctm, fillStrokePatternPath, pDrawParams.DimParams, cancel);
                                        g.DrawPath(fillStrokePatternPath);
                                        UpdateClipping(g, fillStrokePatternPath, rangeClippingState);
                                        rangeClippingState = ClippingEnum.None;
                                        break;
                                    // Thin rectangles are inflated the same way as in
                                    // FillStrokeRect. The rectangle is then wrapped in a temporary
                                    // graphics path, which is disposed after the pattern fills it.
                                    case GCommandEnum.FillPatternRect:
                                        if (colorOverrideImageOnly) break;
                                        g.DoTransparencyChange();
                                        var fillPatternRectPath = (BBRectangleF)gc.CommandData[0];
                                        var fillPattern = gc.CommandData[1] as APattern;
                                        var patternScale = GraphicUtil.GetScale(g.Transform);
                                        var minWidth = patternScale != 0.0f ? g.MinimumRectangleWidth / patternScale : 1.0f;
                                        if (fillPatternRectPath.Height < minWidth)
                                        {
                                            fillPatternRectPath.Y += (fillPatternRectPath.Height - minWidth) / 2;
                                            fillPatternRectPath.Height = minWidth;
                                        }
                                        else if (fillPatternRectPath.Width < minWidth)
                                        {
                                            fillPatternRectPath.X += (fillPatternRectPath.Width - minWidth) / 2;
                                            fillPatternRectPath.Width = minWidth;
                                        }
                                        var spatPath = g.CreateGraphicsPath();
                                        spatPath.AddRectangle(fillPatternRectPath);
                                        fillPattern.FillPath(g, ctm, spatPath,pDrawParams.DimParams, cancel);
                                        spatPath.Dispose();
                                        if (rangeClippingState != ClippingEnum.None)
                                        {
                                            UpdateClipping(g, fillPatternRectPath, rangeClippingState);
                                            rangeClippingState = ClippingEnum.None;
                                        }
                                        break;
                                    // Same as FillPatternRect, followed by a stroke of the
                                    // adjusted rectangle.
                                    case GCommandEnum.FillStrokePatternRect:
                                        if (colorOverrideImageOnly) break;
                                        g.DoTransparencyChange();
                                        var fillStrokePattenRectPath = (BBRectangleF)gc.CommandData[0];
                                        var fillStrokePattern = gc.CommandData[1] as APattern;
                                        var scales = GraphicUtil.GetScale(g.Transform);
                                        var scaleMinWidth = scales != 0.0f ? g.MinimumRectangleWidth / scales : 1.0f;
                                        if (fillStrokePattenRectPath.Height < scaleMinWidth)
                                        {
                                            fillStrokePattenRectPath.Y += (fillStrokePattenRectPath.Height - scaleMinWidth) / 2;
                                            fillStrokePattenRectPath.Height = scaleMinWidth;
                                        }
                                        else if (fillStrokePattenRectPath.Width < scaleMinWidth)
                                        {
                                            fillStrokePattenRectPath.X += (fillStrokePattenRectPath.Width - scaleMinWidth) / 2;
                                            fillStrokePattenRectPath.Width = scaleMinWidth;
                                        }
                                        var spatPath1 = g.CreateGraphicsPath();
                                        spatPath1.AddRectangle(fillStrokePattenRectPath);
                                        fillStrokePattern.FillPath(g, ctm, spatPath1, pDrawParams.DimParams, cancel);
                                        spatPath1.Dispose();
                                        g.DrawRectangle(fillStrokePattenRectPath);
                                        if (rangeClippingState != ClippingEnum.None)
                                        {
                                            UpdateClipping(g, fillStrokePattenRectPath, rangeClippingState);
                                            rangeClippingState = ClippingEnum.None;
                                        }
                                        break;
                                    case GCommandEnum.Shade:
                                        if (colorOverrideImageOnly) break;
                                        var shadingPattern = gc.CommandData[0] as APattern;
                                        // A shading fills the whole current clip bounds instead of
                                        // a path.
                                        var clipBounds = g.ClipBounds;
                                        shadingPattern.FillPath(g, ctm, clipBounds, pDrawParams.DimParams);
                                        rangeClippingState = ClippingEnum.None;
                                        break;
                                    // Starts the text object and turns on antialiasing for the
                                    // following fills when not printing.
                                    case GCommandEnum.BeginText:
                                        g.CurrentTextState.BeginText();
                                        smoothingMode = !g.IsPrinting ? PDFSmoothingMode.AntiAlias : PDFSmoothingMode.None;
                                        break;
                                    case GCommandEnum.EndText:
                                        // Any text clip path collected during the text object is
                                        // intersected at EndText. Smoothing then returns to the
                                        // mode based on preferences.
                                        if (g.CurrentTextState.WorkingClipPath != null)
                                            g.IntersectClip(g.CurrentTextState.WorkingClipPath);
                                        g.CurrentTextState.EndText();
                                        smoothingMode = APreferences.Keg.FillAntialiasing && !pDrawParams.NoSmoothing ? PDFSmoothingMode.AntiAlias : PDFSmoothingMode.None;
                                        break;
                                    case GCommandEnum.TextCharSpace:
                                        // Updates the current text state and also adds the command
                                        // to the droppable list.
                                        g.CurrentTextState.CharSpace = (float)gc.CommandData[0];
                                        addToDropableTextCmds.Add(gc);
                                        break;
                                    case GCommandEnum.TextWordSpace:
                                        g.CurrentTextState.WordSpace = (float)gc.CommandData[0];
                                        addToDropableTextCmds.Add(gc);
                                        break;
                                    case GCommandEnum.TestHorizScale:
                                        g.CurrentTextState.Scale = (float)gc.CommandData[0];
                                        addToDropableTextCmds.Add(gc);
                                        break;
                                    case GCommandEnum.TextLeading:
                                        // Leading is set, but unlike the other text state commands
                                        // it is not added to the droppable list.
                                        g.CurrentTextState.Leading = (float)gc.CommandData[0];
                                        break;
                                    case GCommandEnum.TextFontSizeLoad:
                                        // Font and FontSize are compund value.
                                        var fontSize = (float)gc.CommandData[0];
                                        var fontName = gc.CommandData[1] as string;
                                        var font = _doc.FontCatalog.Load(_docObject, fontName, false, false);
                                        g.CurrentTextState.PDFFont = font;
                                        g.CurrentTextState.FontSize = fontSize;
                                        addToDropableTextCmds.Add(gc);
                                        break;
                                    case GCommandEnum.TextRenderMode:
                                        g.CurrentTextState.Render = (int)gc.CommandData[0];
                                        addToDropableTextCmds.Add(gc);
                                        break;
                                    case GCommandEnum.TextRise:
                                        g.CurrentTextState.Rise = (float)gc.CommandData[0];
                                        addToDropableTextCmds.Add(gc);
                                        break;
                                    case GCommandEnum.TextTj:
                                        // Change command to ShowText command using current state.
                                        var tm = gc.CommandData[0] as PDFString;
                                        var tjFillPattern = (gc.CommandData.Length > 1 && gc.CommandData[1] is CSPattern) ? (gc.CommandData[1] as CSPattern).Pattern : null;
                                        ProcessTextCommand(gc, g.CurrentTextState, tm, tjFillPattern);
                                        cc--;
                                        break;
                                    case GCommandEnum.TextTJ:
                                        // TJ does the same, using an array of strings and kerning
                                        // numbers.
                                        var tmArry = gc.CommandData[0] as PDFArray;
                                        var tjArryFillPattern = (gc.CommandData.Length > 1 && gc.CommandData[1] is CSPattern) ? (gc.CommandData[1] as CSPattern).Pattern : null;
                                        ProcessTextCommand(gc, g.CurrentTextState, tmArry, tjArryFillPattern);
                                        cc--;
                                        break;
                                    case GCommandEnum.ShowTextCommand:
                                        (gc.CommandData[0] as ParseCommandItemTextEdit).Draw(g, cancel, pDrawParams.DimParams);
                                        break;
                                    case GCommandEnum.ShowTextH:
                                        // When text drawing is off, ShowTextH is skipped entirely,
                                        // so the text matrix does not advance either.
                                        if (!pDrawParams.DrawText)
                                            break;
                                        {
                                            // The transform is pushed so glyph placement can be
                                            // undone. The finally block pops it and advances the
                                            // text matrix by the total run width, even if a glyph
                                            // draw throws.
                                            g.PushGS(GSCloneEnum.Matrix);
                                            var tmOffset = 0.0f;
                                            var lastSpacing = 0.0f;
                                            var finalOffset = 0.0f;
                                            try
                                            {
                                                var textChars = gc.CommandData[0] as ShowTextChar[];
                                                var horizScale = (float)gc.CommandData[1];
                                                var verticalScale = (float)gc.CommandData[2];
                                                var fRise = (float)gc.CommandData[3];
                                                var fMode = (int)gc.CommandData[4];
                                                finalOffset = (float)gc.CommandData[5];
                                                var showPattern = (APattern)gc.CommandData[6];

                                                // Data layout from ProcessTextCommand: [glyphs,
                                                // FontSize×Scale, FontSize, rise, render mode,
                                                // trailing TJ offset, pattern]. The text matrix
                                                // scales x by the second value and y by the font
                                                // size, so horizontal moves in text space are
                                                // divided by horizScale.
                                                g.MultiplyTransform(g.CurrentTextState.TM);
                                                var textMatrix = new BBMatrix(horizScale, 0, 0, verticalScale, 0,
                                                    fRise);
                                                g.MultiplyTransform(textMatrix);
                                                var invHoriz = (1.0f / horizScale);
                                                // Before it is drawn, each glyph moves by its own
                                                // Spacing plus the previous glyph's advance.
                                                // Example: two glyphs of width 0.5 at size 10, scale
                                                // 1, with no spacing. horizScale is 10; the first
                                                // glyph is drawn at 0, the second after a move of
                                                // 5×0.1 = 0.5 scaled units (5 text units), and
                                                // tmOffset ends at 10.
                                                for (var i = 0; i < textChars.Length; i++)
                                                {
                                                    var textChar = textChars[i];
                                                    g.TranslateTransform((textChar.Spacing + lastSpacing) * invHoriz, 0.0f);
                                                    tmOffset += textChar.Spacing;
                                                    // A glyph that is not drawable still advances the
                                                    // position.
                                                    if (textChar.Glyph is IGlyphDrawable drawable)
                                                    {
                                                        DrawGlyph(drawable, g, cancel, tmOffset, textMatrix, fMode, pDrawParams.DimParams, showPattern, ctm, _imageCache);

                                                    }
                                                    lastSpacing = textChar.Offset;
                                                    tmOffset += lastSpacing;
                                                }
                                            }
                                            finally
                                            {
                                                g.PopGS();
                                                tmOffset += finalOffset;
                                                g.CurrentTextState.TextTranslate(tmOffset, 0);
                                            }
                                            break;
                                        }
                                    case GCommandEnum.SkipTextH:
                                        // Invisible or zero-size text only moves the text matrix
                                        // by the run width computed in advance.
                                        g.CurrentTextState.TextTranslate((float)gc.CommandData[0], 0); // Vertical component is zero, Horizontal? and Vertical Scale
                                        break;
                                    // Vertical runs move along y. Each glyph moves by its Spacing,
                                    // is placed by its position vector scaled into the text
                                    // matrix, and is drawn. The glyph matrix is then inverted to
                                    // undo it before moving by the glyph's displacement. The text
                                    // state advances together with the graphics transform.
                                    case GCommandEnum.ShowTextV:
                                        if (!pDrawParams.DrawText)
                                            break;
                                        {
                                            var textChars = gc.CommandData[0] as ShowTextCharVertical[];
                                            var horizScale = (float)gc.CommandData[1];
                                            var verticalScale = (float)gc.CommandData[2];
                                            var fRise = (float)gc.CommandData[3];
                                            var fMode = (int)gc.CommandData[4];
                                            var finalOffset = (float)gc.CommandData[5];
                                            var showPattern = (APattern)gc.CommandData[6];

                                            g.PushGS(GSCloneEnum.Matrix);
                                            try
                                            {
                                                g.MultiplyTransform(g.CurrentTextState.TM);
                                                for (var i = 0; i < textChars.Length; i++)
                                                {
                                                    var textChar = textChars[i];
                                                    g.TranslateTransform(0.0f, textChar.Spacing);
                                                    g.CurrentTextState.TextTranslate(0.0f, textChar.Spacing);
                                                    // The glyph matrix scales by horizScale and the font
                                                    // size, shifts by the position vector scaled the
                                                    // same way, and adds the rise to y.
                                                    var textMatrix = new BBMatrix(horizScale, 0, 0, verticalScale, textChar.OffsetX * horizScale, fRise + textChar.OffsetY * verticalScale);
                                                    g.MultiplyTransform(textMatrix);
                                                    if (textChar.Glyph is IGlyphDrawable drawable)
                                                    {
                                                        DrawGlyph(drawable, g, cancel, 0.0f, textMatrix, fMode, pDrawParams.DimParams, showPattern, ctm, _imageCache);
                                                    }
                                                    textMatrix.Invert();
                                                    g.MultiplyTransform(textMatrix);
                                                    g.TranslateTransform(0, textChar.Displacement);
                                                    g.CurrentTextState.TextTranslate(0.0f, textChar.Displacement);
                                                }
                                            }
                                            finally
                                            {
                                                g.PopGS();
                                                g.CurrentTextState.TextTranslate(0.0f, finalOffset);
                                            }
                                            break;
                                        }

                                    // XObject - Images
                                    case GCommandEnum.ImageBI:
                                    case GCommandEnum.ImageBIPattern:
                                        using (var piil = new PDFInlineImage(_docObject, gc.CommandData[0] as PDFInlineImageData))
                                        {
                                            var rect = (BBRectangleF)gc.CommandData[1];

                                            var gImage = g.PDFGraphicsFactory.CreateRenderableBitmapBuilder(_imageCache, ImageTracker, null, CancellationToken.None, false).GetImage(piil, true);
                                            if (gImage != null)
                                            {
                                                if (piil.ImageMask)
                                                    gImage.InitalizeImageMask(false);
                                                // The bitmap replaces the inline data in slot 0. The
                                                // analytics object sits in slot 2 for ImageBI and
                                                // slot 3 for the pattern form, with an optional
                                                // transform after it.
                                                gc.CommandData[0] = gImage;
                                                if (!HasTransparency && piil.HasTransparencyInline())
                                                    HasTransparency = true;
                                                switch (gc.CommandEnum)
                                                {
                                                    case GCommandEnum.ImageBI:
                                                        gc.CommandEnum = GCommandEnum.PutADrawImage;
                                                        var iad = gc.CommandData[2] as ImageCommandAnalytics;
                                                        iad.InlineImage = true;
                                                        iad.ImageType = piil.PDFStream.GetFilterForAnalytics(_doc);
                                                        if (gc.CommandData.Length > 3)
                                                            gImage.TransformPoints((float[])gc.CommandData[3]);
                                                        break;
                                                    case GCommandEnum.ImageBIPattern:
                                                        // Only mask-colored images keep the pattern path;
                                                        // all other images draw as plain images.
                                                        gc.CommandEnum = gImage.IsImageMaskColor ? GCommandEnum.PutADrawImagePattern : GCommandEnum.PutADrawImage;
                                                        var iadp = gc.CommandData[3] as ImageCommandAnalytics;
                                                        iadp.InlineImage = true;
                                                        iadp.ImageType = piil.PDFStream.GetFilterForAnalytics(_doc);
                                                        if (gc.CommandData.Length > 4)
                                                            gImage.TransformPoints((float[])gc.CommandData[4]);
                                                        break;
                                                }
                                                // Page statistics record each image's rectangle and
                                                // size once, at conversion time.
                                                if (_page != null)
                                                {
                                                    _page.ImageData.AddImage(rect);
                                                    _page.TotalImageSizeAdd(gImage, rect);
                                                }
                                                cc--;
                                            }
                                            else
                                            {
                                                gc.CommandEnum = GCommandEnum.DroppedCommand;
                                            }
                                        }
                                        break;
                                    case GCommandEnum.ImageDo:
                                    case GCommandEnum.ImageDoPattern:
                                        // Locking the command keeps two draws over shared commands
                                        // from converting it at the same time. A command that
                                        // another draw has already converted simply runs again in
                                        // its new form.
                                        lock (gc)
                                        {
                                            if (gc.CommandEnum == GCommandEnum.PutADrawImage || gc.CommandEnum == GCommandEnum.PutADrawImagePattern)
                                            {
                                                cc--; // commands changed to draw while waiting for image bitmap
                                            }
                                            else
                                            {
                                                var pdfStream = gc.CommandData[0] as PDFStream;
                                                // Slot layout: the PDF stream is at 0, the rectangle
                                                // at 1, the analytics object at 2 for ImageDo or 3
                                                // for ImageDoPattern, and an optional transform
                                                // after that.
                                                var iacnd = gc.CommandEnum == GCommandEnum.ImageDo ? 2 : 3;
                                                var imageCommandDataForAnalytics = gc.CommandData[iacnd] as ImageCommandAnalytics;

                                                bool wasJustBuilt = false;

                                                // SetElements runs before the bitmap is built,
                                                // because strips may be drawn during the build, and
                                                // before Initalize, so the drawer holds this
                                                // command's transform points when the bitmap is
                                                // initialised.
                                                if(lid != null)
                                                    lid.SetElements(gc);
                                                // The lambda builds the bitmap, and wasJustBuilt is
                                                // set only if the cache calls it during this call. A
                                                // bitmap that finishes while the document is closing
                                                // is disposed, and null is returned.
                                                var bitmapTask = _imageCache.GetCachedBitmap(_doc, pdfStream.PDFXRefPtr, g.PDFGraphicsFactory, () => {
                                                    wasJustBuilt = true;
                                                    var img = new PDFImage(_docObject, pdfStream);
                                                    var gImage = g.PDFGraphicsFactory.CreateRenderableBitmapBuilder(_imageCache, ImageTracker, lid, cancel, true).GetImage(img, true);
                                                    if (gImage != null)
                                                    {
                                                        if (_doc.IsClosing || _doc.IsClosed)
                                                        {
                                                            gImage.Dispose();
                                                            img.Dispose();
                                                            return null;
                                                        }
                                                        // On the first draw, InitalizeImageMask receives
                                                        // true only when no drawing command comes before
                                                        // this image near the start of the list.
                                                        if (img.ImageMask)
                                                            gImage.InitalizeImageMask(pDrawParams.FirstDraw && CheckForDrawCommand(cc, tmpList));

                                                        if (_trackResouces && ImageTracker != null)
                                                        { // Do not count images in inacessable form and annotation master form.
                                                            ImageTracker.ResourceAdd(pdfStream.PDFXRefPtr);
                                                            img.AddResourceMask(ImageTracker);
                                                        }
                                                        if (img.HasTransparencyNotIL(gImage))
                                                        {
                                                            HasTransparency = true;
                                                        }
                                                    }
                                                    img.Dispose();
                                                    return gImage;
                                                }, _page);

                                                // Polls every 25 ms so that cancellation and the
                                                // pause hook are honoured while the bitmap builds.
                                                // On cancel the switch is left, and the next loop
                                                // check returns Cancelled.
                                                while (!bitmapTask.Wait(25))
                                                {
                                                    if (cancel.IsCancellationRequested)
                                                        break;
                                                    if (pauseEvent != null)
                                                    {
                                                        pauseEvent.YieldToHigherPriorityTasks();
                                                    }
                                                }

                                                if (cancel.IsCancellationRequested)
                                                    break;

                                                // Another draw may have converted this command while
                                                // this one was waiting. In that case the converted
                                                // form runs instead.
                                                if (gc.CommandEnum == GCommandEnum.PutADrawImage ||
                                                    gc.CommandEnum == GCommandEnum.PutADrawImagePattern)
                                                {
                                                    cc--; // commands changed to draw while waiting for image bitmap
                                                    break;
                                                }

                                                // there may be some conditions that make gImage null?  This appears to happen during shutdown
                                                // From Image decode exception?
                                                var gPDFImage = bitmapTask.Result;
                                                var rect = (BBRectangleF)gc.CommandData[1];

                                                // this prevents drawing from corrupting the raster caches
                                                if(gPDFImage != null && !wasJustBuilt)
                                                {
                                                    // A bitmap this call did not build is cloned, so
                                                    // drawing works on a separate instance from the
                                                    // cached one.
                                                    gPDFImage = gPDFImage.Clone();
                                                }

                                                // Only the widths and heights of the image and its
                                                // SMask or Mask are parsed. A mask larger in either
                                                // dimension sets LargeMask; for example, a 100×100
                                                // image with a 200×200 SMask.
                                                if (gPDFImage != null)
                                                {
                                                    var pImage = new PDFImage(_doc, pdfStream);
                                                    pImage.ParseWidth(); // avoid cloning
                                                    pImage.ParseHeight(); // avoid cloning

                                                    if (_doc.GetXRefItem(pdfStream["SMask"]) is PDFStream sMaskStream)
                                                    {
                                                        var sMask = new PDFImage(_doc, sMaskStream);
                                                        sMask.ParseWidth(); // avoid cloning
                                                        sMask.ParseHeight(); // avoid cloning
                                                        if (sMask.Width > pImage.Width || sMask.Height > pImage.Height)
                                                            imageCommandDataForAnalytics.LargeMask = true;
                                                        sMask.Dispose();
                                                    }
                                                    if (_doc.GetXRefItem(pdfStream["Mask"]) is PDFStream maskStream)
                                                    {
                                                        var mask = new PDFImage(_doc, maskStream);
                                                        mask.ParseWidth(); // avoid cloning
                                                        mask.ParseHeight(); // avoid cloning
                                                        if (mask.Width > pImage.Width || mask.Height > pImage.Height)
                                                            imageCommandDataForAnalytics.LargeMask = true;
                                                        mask.Dispose();
                                                    }

                                                    pImage.Dispose();
                                                    imageCommandDataForAnalytics.ImageType = pdfStream.GetFilterForAnalytics(_doc);

                                                    // Stores the bitmap, converts the command, and
                                                    // applies the transform points through the drawer
                                                    // when there is one.
                                                    LargeImageDraw.Initalize(lid,gc, gPDFImage);
                                                    if (_page != null)
                                                    {
                                                        _page.ImageData.AddImage(rect);
                                                        _page.TotalImageSizeAdd(gPDFImage, rect);
                                                    }

                                                    // If strips were already drawn while the bitmap was
                                                    // being built, the command does not run again in
                                                    // this pass. Otherwise cc steps back so the
                                                    // PutADrawImage form draws now.
                                                    if(lid == null || !lid.DidEarlyStripedDraw)
                                                        cc--; // force a change to .PutADrawImage/.PutADrawImagePattern
                                                }
                                                else
                                                {
                                                    gc.CommandEnum = GCommandEnum.DroppedCommand;
                                                }
                                            }
                                        }
                                        break;
                                    case GCommandEnum.PutADrawImage:
                                        // Images draw even in image-only override mode; only
                                        // DrawImages being off skips them. Interpolating images
                                        // temporarily use the high quality mode, and image masks
                                        // take their color from the undimmed fill.
                                        if (!drawImages)
                                            break;
                                        var dopmgtm = gc.CommandData[0] as IRenderableBitmap;
                                        if (dopmgtm.Interpolate)
                                            g.InterpolationMode = highQualityImage;
                                        if (dopmgtm.IsImageMaskColor)
                                            dopmgtm.SetImageMaskColor(g.FillColorBeforeInvert, g.IsPrinting);

                                        // When printing, a solid single-color orthogonal image is
                                        // filled as a rectangle instead. The draw callbacks force
                                        // a progress report during long image draws.
                                        if (!TryDrawImageAsRectangle(g, dopmgtm, pDrawParams.DimParams))
                                        {
                                            if(pDrawParams.DimParams.DimType != DimType.None)
                                            {
                                                g.DrawImage(dopmgtm, pDrawParams.DimParams, () => {
                                                    ProgressUpdateDraw(progressUpdate, _drawProgress, true);
                                                }, cancel);
                                            }
                                            else
                                            {
                                                g.DrawImage(dopmgtm, () => {
                                                    ProgressUpdateDraw(progressUpdate, _drawProgress, true);
                                                }, cancel);
                                            }

                                        }

                                       if (dopmgtm.Interpolate)
                                            g.InterpolationMode = fastInterpolation;

                                        break;
                                    case GCommandEnum.PutADrawImagePattern:
                                        if (colorOverrideImageOnly) break;
                                        var mgtm = gc.CommandData[0] as IRenderableBitmap;
                                        if (mgtm.Interpolate)
                                            g.InterpolationMode = highQualityImage;
                                        g.DoTransparencyChange();
                                        var piPattern = gc.CommandData[2] as APattern;
                                        var mgtmPath = mgtm.GetPath(g);
                                        var bounds = mgtmPath.GetBounds();
                                        // The pattern is painted into a new layer sized to the
                                        // image path bounds, with a transform that combines the
                                        // current transform and the inverse of ctm. The layer is
                                        // then flattened back together with the bitmap. If no
                                        // layer can be created, nothing is drawn.
                                        var l = g.NewGraphicsLayer(bounds,false);
                                        if (l != null)
                                        {
                                            var layerTotalTransform = BBMatrix.Multiply(g.Transform, BBMatrix.Invert(ctm));
                                            var supLayoutPatternTransform = l.NewBaseMatrix(bounds, layerTotalTransform);
                                            piPattern.FillPath(l, supLayoutPatternTransform, layerTotalTransform, mgtmPath, pDrawParams.DimParams, cancel);
                                            if (mgtm.IsImageMaskColor)
                                                mgtm.SetLayerMaskColor();
                                            g.FlattenLayer(l, bounds, mgtm);
                                            l.Dispose(true);
                                        }
                                        mgtmPath.Dispose();
                                        rangeClippingState = ClippingEnum.None;
                                        if (mgtm.Interpolate)
                                            g.InterpolationMode = fastInterpolation;
                                        break;
                                    // Interior graphic parameter
                                    case GCommandEnum.LineWidth:
                                        // A line width of zero is used when line weights are off.
                                        // NonDashedLineWidthReset runs first, and DashPattern with
                                        // an empty array calls the matching restore.
                                        g.NonDashedLineWidthReset();
                                        g.StrokeWidth = useLineWeights ? (float)gc.CommandData[0] : 0.0f;
                                        break;
                                    case GCommandEnum.LineWidth_R:
                                        // The _R variants record the previous value in
                                        // RestoreState before setting the new one, so RecoverState
                                        // can undo them. Only the first value since the last
                                        // recovery is kept.
                                        rs.LineWidth = g.StrokeWidth;
                                        g.NonDashedLineWidthReset();
                                        g.StrokeWidth = useLineWeights ? (float)gc.CommandData[0] : 0.0f;
                                        break;

                                    case GCommandEnum.LineCap:
                                        g.StrokeLineCap = (PDFLineCap)gc.CommandData[0];
                                        break;
                                    case GCommandEnum.LineCap_R:
                                        rs.LineCap = g.StrokeLineCap;
                                        g.StrokeLineCap = (PDFLineCap)gc.CommandData[0];
                                        break;

                                    case GCommandEnum.LineJoin:
                                        g.StrokeLineJoin = (PDFLineJoin)gc.CommandData[0];
                                        break;
                                    case GCommandEnum.LineJoin_R:
                                        rs.LineJoin = g.StrokeLineJoin;
                                        g.StrokeLineJoin = (PDFLineJoin)gc.CommandData[0];
                                        break;

                                    case GCommandEnum.MiterLimit:
                                        g.StrokeMiterLimit = (float)gc.CommandData[0];
                                        break;
                                    case GCommandEnum.MiterLimit_R:
                                        rs.MiterLimit = g.StrokeMiterLimit;
                                        g.StrokeMiterLimit = (float)gc.CommandData[0];
                                        break;

                                    case GCommandEnum.DashPattern:
                                        // Dash patterns are ignored when they are disabled or when
                                        // InitialScale is 0.225 or below.
                                        if (!dashPatterns || !(g.InitialScale > 0.225f)) break;
                                        var dashArray = gc.CommandData[0] as PDFArray;
                                        var fOffset = (float)gc.CommandData[1];
                                        if (dashArray.Length == 0) // Dash Pattern disabled (Work around for Adobe product)
                                        {
                                            g.NonDashedLineWidthRestore();
                                            g.StrokeDashStyle = PDFDashStyle.Solid;
                                            break;
                                        }
                                        g.StrokeDashStyle = PDFDashStyle.Custom;
                                        var nPairs = dashArray.Length;
                                        // An odd count is repeated once. Example: [3 2 1]
                                        // becomes [3 2 1 3 2 1].
                                        var pPats = new float[nPairs % 2 == 0 ? nPairs : nPairs * 2];
                                        for (var i = 0; i < pPats.Length; i++)
                                        {
                                            pPats[i] = (dashArray[i % nPairs] as PDFNumber).ValueFloat;
                                        }
                                        g.StrokeDashPattern = pPats;
                                        // The dash offset is set to zero while printing.
                                        g.StrokeDashOffset = g.IsPrinting ? 0 : fOffset; // Crashes and especially slow printing
                                        break;
                                    case GCommandEnum.CGMatrix:
                                        // A raw six-float matrix is converted once, and the
                                        // BBMatrix is written back into the command for later
                                        // draws.
                                        BBMatrix cm;
                                        var objMatrix = gc.CommandData[0];
                                        if (objMatrix is BBMatrix)
                                        {
                                            cm = (BBMatrix)objMatrix;
                                        }
                                        else
                                        {
                                            var matrixValues = (float[])objMatrix; //Make copy 
                                            cm = new BBMatrix(matrixValues[0], matrixValues[1], matrixValues[2], matrixValues[3], matrixValues[4],
                                                matrixValues[5]);
                                            gc.CommandData[0] = cm;
                                        }
                                        try
                                        {
                                            // If the multiply throws ArgumentException, every
                                            // command up to the enclosing PopGS is skipped and
                                            // dropped, and the PopGS then runs.
                                            g.PDFMultiplyTransform(cm);
                                        }
                                        catch (ArgumentException)
                                        {
                                            // Non-invertible Matrix, can drop all gc commands to popGS
                                            cc = FindPopCmd(g, addToDropableTextCmds, tmpList, cc, false, true);
                                            break;
                                        }
                                        // The second slot tells whether the matrix also joins ctm,
                                        // the base matrix used by pattern fills.
                                        if ((bool)gc.CommandData[1])
                                            ctm.MultiplyPrepend(cm);

                                        break;
                                    case GCommandEnum.TextNewLine:
                                        var x = (float)gc.CommandData[0];
                                        var y = (float)gc.CommandData[1];
                                        g.CurrentTextState.TextNewLine(x, y);
                                        break;
                                    case GCommandEnum.TextNewLineCommand:
                                        var tnl = gc.CommandData[0] as ParseCommandItemTextNewline;
                                        g.CurrentTextState.TextNewLine(tnl.XOffset, tnl.YOffset);
                                        break;
                                    case GCommandEnum.TextMatrix:
                                        var tMatrix = (BBMatrix)gc.CommandData[0];
                                        g.CurrentTextState.TextMatrix(tMatrix);
                                        break;
                                    case GCommandEnum.TextMatrixCommand:
                                        var tmc = gc.CommandData[0] as ParseCommandItemTextMatrix;
                                        g.CurrentTextState.TextMatrix(tmc.Matrix);
                                        break;
                                    case GCommandEnum.TextTranslate:
                                        // Array containing TxOffset,TyOffset
                                        var txOffset = (float)gc.CommandData[0];
                                        var tyOffset = (float)gc.CommandData[1];
                                        g.CurrentTextState.TextTranslate(txOffset, tyOffset);
                                        break;
                                    case GCommandEnum.TextNewLineLeading: //Newline plus leading
                                        // A new line that reuses the current leading.
                                        g.CurrentTextState.TextNewLine(0, g.CurrentTextState.Leading);
                                        break;
                                    case GCommandEnum.StrokeColor:
                                        // For details see FillColor keyword (g = nonStroking)
                                        var strokeColor = (BBColor) gc.CommandData[0];
                                        // Colors go through the override table first and are
                                        // dimmed afterwards.
                                        if (hasColorOverride && _doc.ColorOverride.TryGetValue(strokeColor, out BBColor newStrokeColor))
                                            strokeColor = newStrokeColor;
                                        strokeColor = pDrawParams.DimParams.GetColor(strokeColor);
                                        g.StrokeColor = strokeColor;
                                        break;
                                    case GCommandEnum.StrokeColor_R:
                                        // Records the stroke color already on g (overridden and
                                        // dimmed) for RecoverState before setting the new one.
                                        rs.StrokeColor = g.StrokeColor;
                                        var restoreStrokeColor = (BBColor)gc.CommandData[0];
                                        if (hasColorOverride && _doc.ColorOverride.TryGetValue(restoreStrokeColor, out BBColor newRestoreStrokeColor))
                                            restoreStrokeColor = newRestoreStrokeColor;
                                        restoreStrokeColor = pDrawParams.DimParams.GetColor(restoreStrokeColor);
                                        g.StrokeColor = restoreStrokeColor;
                                        break;
                                    case GCommandEnum.FillColor:
                                        // sets current  nonStroking color for filling paths - g    g sets the current non-stroking color space and color.
                                        var fillColor = (BBColor)gc.CommandData[0];
                                        if (hasColorOverride && _doc.ColorOverride.TryGetValue(fillColor, out BBColor newFillColor))
                                            fillColor = newFillColor;
                                        // The undimmed fill is kept for image mask colors.
                                        g.FillColorBeforeInvert = fillColor;
                                        fillColor = pDrawParams.DimParams.GetColor(fillColor);
                                        g.FillColor = fillColor;
                                        break;
                                    case GCommandEnum.FillColor_R:
                                        rs.FillColor = g.FillColor;
                                        var restoreFillColor = (BBColor)gc.CommandData[0];
                                        if (hasColorOverride && _doc.ColorOverride.TryGetValue(restoreFillColor, out BBColor newRestoreFillColor))
                                            restoreFillColor = newRestoreFillColor;
                                        g.FillColorBeforeInvert = restoreFillColor;
                                        restoreFillColor = pDrawParams.DimParams.GetColor(restoreFillColor);
                                        g.FillColor = restoreFillColor;
                                        break;
                                    case GCommandEnum.PageContentDraw:
                                        // This is a draw iteration inside a draw iter - re entrant Code
                                        //  pDrawParams CAN NOT be changed as a side effect
                                        var content = gc.CommandData[0] as PDFContent;
                                        // Nested content is drawn with a clone of the parameters,
                                        // marked Initialize and not FirstDraw, and with no
                                        // progress sink. A ContentFilter that returns true, or
                                        // hidden headers and footers, skip it.
                                        if (pDrawParams.ContentFilter?.Invoke(content) == true)
                                            break;
                                        var dp = pDrawParams.Clone();
                                        dp.Initialize = true;
                                        dp.FirstDraw = false;

                                        if (pDrawParams.HideHeaderFooter && content.IsHeaderFooter)
                                            break;

                                        // For form XObjects with a Group transparency need transparency groups and therfore a new allocation for immediate blending
                                        if (content.FormGroupTransparency)
                                        {
                                            // Isolated groups, and groups drawn while the blend
                                            // mode or opacity is not normal, are rendered into a
                                            // layer the size of the content's clip and then
                                            // flattened. If the layer cannot be created, the
                                            // content is drawn directly onto g.
                                            if (content.FormGroupIsolated || !g.IsBlendModeAndOpacityNormal)
                                            {
                                                // BUG89108 LibreOffice Jan 15 2019 - Images looks worse after low dpi change
                                                // BUG89093 Image wrong color after low dpi change, non-isolated (no significant visual difference with isolation)
                                                var tempGraphics = g.NewGraphicsLayer(content.ClipRect, false);

                                                if (tempGraphics != null)
                                                {
                                                    content.Draw(tempGraphics, BBRectangleF.Empty, cancel, null, dp, pauseEvent);
                                                    g.FlattenLayer(tempGraphics, content.ClipRect);
                                                    tempGraphics.Dispose(true);
                                                    break;
                                                }
                                            }
                                        }

                                        content.Draw(g, BBRectangleF.Empty, cancel, null, dp, pauseEvent);
                                        break;

                                    // Graphic State
                                    case GCommandEnum.BlendMode:
                                        g.BlendMode = (Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum)gc.CommandData[0];
                                        // With inverted dimming, Lighten becomes LighterColor and
                                        // Darken becomes DarkerColor. Other modes pass through
                                        // unchanged.
                                        if (pDrawParams.DimParams.DimType == DimType.Inverted)
                                        {
                                            // Match BUG89108 BUG89093
                                            if (g.BlendMode == Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Lighten)
                                            {
                                                g.BlendMode = Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.LighterColor; // Lightened All
                                            }
                                            else if (g.BlendMode == Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Darken)
                                            {
                                                g.BlendMode = Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.DarkerColor;
                                            }
                                        }
                                        g.DoTransparencyChange();
                                        break;
                                    case GCommandEnum.TransparentStroke:
                                        // The opacity arrives as an int and is narrowed to a byte.
                                        g.StrokeOpacity = (byte)(int)gc.CommandData[0];
                                        g.DoTransparencyChange();
                                        break;
                                    case GCommandEnum.TransparentFill:
                                        g.FillOpacity = (byte)(int)gc.CommandData[0];
                                        g.DoTransparencyChange();
                                        break;
                                    case GCommandEnum.BuildSMask:
                                        var sMaskDictionary = gc.CommandData[0] as PDFDictionary;
                                        // A soft-mask dictionary becomes a PDFContentSMask built
                                        // against the current transform and is stored in the
                                        // command, which then runs again as ApplySMask. A missing
                                        // dictionary drops the command.
                                        if (sMaskDictionary != null)
                                        {
                                            gc.CommandEnum = GCommandEnum.ApplySMask;
                                            gc.CommandData[0] = new PDFContentSMask(_doc, _docObject, g.Transform, sMaskDictionary, _baseStream.ReleaseStream, _imageCache);
                                            cc--;
                                        }
                                        else
                                        {
                                            gc.CommandEnum = GCommandEnum.DroppedCommand;
                                        }
                                        break;
                                    case GCommandEnum.ApplySMask:
                                        var smask = gc.CommandData[0] as PDFContentSMask;
                                        if (smask != null)
                                        {
                                            g.ApplySmask(smask, cancel);
                                        }
                                        else
                                        {
                                            gc.CommandEnum = GCommandEnum.DroppedCommand;
                                        }
                                        break;
                                    case GCommandEnum.ClearSMask:
                                        g.ClearSmask();
                                        break;
                                    case GCommandEnum.OptionalContentBegin:
                                        ocStack.Add(gc.CommandData[0] as IOCGroup);
                                        g.UpdateOptionalContentFlag(ocStack);
                                        break;
                                    case GCommandEnum.OptionalContentEnd:
                                        // An end without a matching begin leaves the stack empty
                                        // but still refreshes the flag.
                                        if (ocStack.Count > 0)
                                        {
                                            ocStack.RemoveAt(ocStack.Count - 1);
                                        }
                                        g.UpdateOptionalContentFlag(ocStack);
                                        break;
                                    case GCommandEnum.RecoverState:
                                        // Only properties recorded since the last recovery are
                                        // restored. The stored colors were taken from g after
                                        // override and dimming, so they are set back directly.
                                        if (rs.IsLineWidthSet)
                                            g.StrokeWidth = rs.LineWidth;
                                        if (rs.IsLineCapSet)
                                            g.StrokeLineCap = rs.LineCap;
                                        if (rs.IsLineJoinSet)
                                            g.StrokeLineJoin = rs.LineJoin;
                                        if (rs.IsMiterLimitSet)
                                            g.StrokeMiterLimit = rs.MiterLimit;
                                        if (rs.IsStrokeColorSet)
                                            g.StrokeColor = rs.StrokeColor;
                                        if (rs.IsFillColorSet)
                                            g.FillColor = rs.FillColor;
                                        rs.Clear();
                                        break;


                                    case GCommandEnum.DroppedCommand:
                                        break;
                                }
                            }
                            catch (OutOfMemoryException oom)
                            {
                                // When memory runs out, stroke commands and the stroke color
                                // command are simply skipped. For any other command the error is
                                // reported, the same command is retried once per draw by stepping
                                // cc back, and a full garbage collection is forced.
                                switch (gc.CommandEnum) // we still need to drop work for the debug draw in case the command comes back, but we can't act on it.
                                {
                                    case GCommandEnum.Stroke:
                                    case GCommandEnum.StrokeLine:
                                    case GCommandEnum.StrokeRect:
                                    case GCommandEnum.FillStroke:
                                    case GCommandEnum.FillStrokePattern:
                                    case GCommandEnum.FillStrokeRect:
                                    case GCommandEnum.FillStrokePatternRect:
                                    case GCommandEnum.StrokeColor:
                                        break;
                                    default: //Prefer to draw large portion of the page
                                        PDFUtil.Report.Err(oom);
                                        if (!viaDebugDraw)
                                        {
                                            cc--; // give an extra processing time to clear the gc.Dump();
                                            viaDebugDraw = true; // only do this once.
                                        }
                                        System.GC.WaitForPendingFinalizers();
                                        System.GC.Collect();
                                        break;
                                }
                            }
                            catch (Exception oe)
                            {
                                // The thread-abort message is rethrown. Any other exception is
                                // reported, and drawing continues with the next command.
                                if (string.Compare(oe.Message, "Thread was being aborted.", StringComparison.OrdinalIgnoreCase) == 0)
                                    throw; // request from server to shutdown
                                PDFUtil.Report.Err(oe);
                            }
                            cc++;
                        }

                        // Ensure we do not flood eto message queues
                        if (!cancel.IsCancellationRequested)
                        { // Low value wait times for contention reduction
                            // One progress report per chunk, not forced.
                            ProgressUpdateDraw(progressUpdate, cc, false);
                        }
                    }
            }
            finally
            {
                // Runs on every exit from the loop, including early returns. It clears the
                // per-draw clip rectangle, resets progress, and restores g to the state saved
                // before the loop.
                lid?.Dispose();
                _tempClippy = BBRectangleF.Empty;
                progressUpdate?.ProgressReset();
                g.RestorGSTo(gs);
            }

            // A cancel that arrives after the loop still returns Cancelled. DidDraw then stays
            // unchanged and the text commands are not dropped.
            if (cancel.IsCancellationRequested)
                return DrawResult.Cancelled;

            // Drop is called on the collected text state commands only after a complete,
            // uncancelled draw.
            if (addToDropableTextCmds.Count > 0)
            {
                foreach (var command in addToDropableTextCmds)
                {
                    command.Drop();
                }
            }

            }
            finally
            {
                linkedSource.Dispose();
            }
            // Reached only when the draw succeeds.
            DidDraw = true;
            return DrawResult.Success;
        }

        /// <summary>
        /// Builds debug text that lists the commands around markIndex, clamped to the list bounds.
        /// Example: markIndex 2, 5 before, 3 after, and a list of 4 commands make i run from −2 to
        /// 1, covering indices 0 to 3. Float arrays print in brackets; other data prints through
        /// string concatenation.
        /// </summary>
        internal string CommandListWindow(List<GCommand> pCommandList,int markIndex,int preCommandCount,int postCommandCount)
        {
            var countIndex = Math.Max(-preCommandCount, -markIndex);
            var mcm = Math.Min(postCommandCount, pCommandList.Count - 1 - markIndex);
            var sb = new StringBuilder();
            sb.Append("cc = " + markIndex + "\n");

            for (var i = countIndex; i <= mcm; i++)
            {
                sb.Append("Command[ mark " + i + "] - ");
                sb.Append(pCommandList[markIndex + i].CommandEnum.ToString());
                if (pCommandList[markIndex + i].CommandData != null)
                {
                    if (pCommandList[markIndex + i].CommandData.Length > 0)
                    {
                        foreach (var x in pCommandList[markIndex + i].CommandData)
                        {
                            var f = x as float[];
                            if (f != null)
                            {
                                sb.Append("  [ ");
                                foreach (var a in f)
                                {
                                    sb.Append(a);
                                    sb.Append(", ");
                                }

                                sb.Append("]");
                            }
                            else
                            {
                                sb.Append("  " + x);
                            }
                        }
                    }
                }
                sb.Append("\n");
            }

            return sb.ToString();
        }

        #region Tools

        /// <summary>
        /// Adobe will draw a zero width rectangles a few pixels wide, but not 0 width lines.
        /// </summary>
        private static BBRectangleF InflateToMinimumRectangleWidth(APDFGraphics g, BBRectangleF rect)
        {
            // A thin side grows to MinimumRectangleWidth device units divided by the transform
            // scale and keeps its centre. Height is checked first, so at most one side changes.
            // With a zero scale the minimum is 1 user unit.
            var b = GraphicUtil.GetScale(g.Transform);
            var adjust = b != 0.0f ? g.MinimumRectangleWidth / b : 1.0f;
            if (rect.Height < adjust)
            {
                rect.Y += (rect.Height - adjust) / 2;
                rect.Height = adjust;
            }
            else if (rect.Width < adjust)
            {
                rect.X += (rect.Width - adjust) / 2;
                rect.Width = adjust;
            }
            return rect;
        }

        #endregion


        /// <summary>
        ///     Attempt to keep some if the gstate needed to finish drawing before a potentially GDI error throwing operation
        /// </summary>
        private class RestoreState
        {
            private bool _lineWidthSet;

            private float _lineWidth;

            private bool _lineCapSet;

            private PDFLineCap _lineCap;

            private bool _lineJoinSet;

            private PDFLineJoin _lineJoin;

            private bool _miterLimitSet;

            private float _miterLimit;

            private bool _fillColorSet;

            private BBColor _fillColor;

            private bool _strokeColorSet;

            private BBColor _strokeColor;

            public RestoreState()
            {
                Clear();
            }

            /// <summary>
            /// Clears only the flags. Old values stay in the fields but are ignored until a setter
            /// runs again.
            /// </summary>
            public void Clear()
            {
                _lineWidthSet = false;
                _lineCapSet = false;
                _lineJoinSet = false;
                _miterLimitSet = false;
                _fillColorSet = false;
                _strokeColorSet = false;
            }

            public bool IsLineWidthSet
            {
                get { return _lineWidthSet; }
            }

            public float LineWidth
            {
                get { return _lineWidth; }
                // The setter keeps only the first value since Clear, so repeated _R commands keep
                // the oldest value. The flag tells RecoverState that the property needs restoring.
                set
                {
                    if (!_lineWidthSet)
                        _lineWidth = value;
                    _lineWidthSet = true;
                }
            }

            public bool IsLineCapSet
            {
                get { return _lineCapSet; }
            }

            public PDFLineCap LineCap
            {
                get { return _lineCap; }
                set
                {
                    if (!_lineCapSet)
                        _lineCap = value;
                    _lineCapSet = true;
                }
            }

            public bool IsLineJoinSet
            {
                get { return _lineJoinSet; }
            }

            public PDFLineJoin LineJoin
            {
                get { return _lineJoin; }
                set
                {
                    if (!_lineJoinSet)
                        _lineJoin = value;
                    _lineJoinSet = true;
                }
            }

            public bool IsMiterLimitSet
            {
                get { return _miterLimitSet; }
            }

            public float MiterLimit
            {
                get { return _miterLimit; }
                set
                {
                    if (!_miterLimitSet)
                        _miterLimit = value;
                    _miterLimitSet = true;
                }
            }

            public bool IsFillColorSet
            {
                get { return _fillColorSet; }
            }

            public BBColor FillColor
            {
                get { return _fillColor; }
                set
                {
                    if (!_fillColorSet)
                        _fillColor = value;
                    _fillColorSet = true;
                }
            }

            public bool IsStrokeColorSet
            {
                get { return _strokeColorSet; }
            }

            public BBColor StrokeColor
            {
                get { return _strokeColor; }
                set
                {
                    if (!_strokeColorSet)
                        _strokeColor = value;
                    _strokeColorSet = true;
                }
            }

            public void Restore(APDFGraphics pPDFGraphics)
            {
                // Restore has no place here we lose pass the restore.
            }

            #region Large Image Draw 

        }

        /// <summary>
        /// Lets bitmap builders draw strips of an image onto the graphics while the bitmap is still
        /// being built. It holds the current image command's transform points and is created once
        /// per draw and disposed when the draw ends.
        /// </summary>
        private class LargeImageDraw : ILargeImageDrawer
        {
            private APDFGraphics _pdfGraphics;
            private DrawParams _drawParams;
            private float[] _elements;
            private bool _initalized;
            private bool _didEarlyStripedDraw;
            private readonly object _syncRoot = new object();
            private PDFContent _pdfContent;
            private IDocumentProgressUpdate _progressUpdate;
            private bool _disposed;
            #region Create

            internal static LargeImageDraw Create(APDFGraphics pGraphics,
                           DrawParams pDrawParams,
                           PDFContent pdfContent,
                           IDocumentProgressUpdate progressUpdate)
            {
                // Only buffered graphics get a drawer. Without one, images are drawn only after
                // they are fully built.
                if (pGraphics.IsBuffered)
                {
                    return new LargeImageDraw(pGraphics, pDrawParams, pdfContent, progressUpdate);
                }
                else
                    return null;
            }

            #endregion

            private LargeImageDraw(APDFGraphics pGraphics, 
                                   DrawParams pDrawParams,
                                   PDFContent pdfContent,
                                   IDocumentProgressUpdate progressUpdate)
            {
                _pdfGraphics = pGraphics;
                _drawParams = pDrawParams;
                _initalized = false;
                _pdfContent = pdfContent;
                _progressUpdate = progressUpdate;
            }

            /// <summary>
            /// After Dispose, DrawIndex returns false, so builders that are still running do not
            /// draw onto graphics whose draw has ended.
            /// </summary>
            public void Dispose()
            {
                // prevent any deadlocking on disposed _pdfGraphics during app shutdown.
                lock (_syncRoot) {
                    _disposed = true;
                }
            }
            /// <summary>
            /// Transform points are applied to the bitmap only once per SetElements, whether
            /// through a strip draw or through the static Initalize.
            /// </summary>
            private void Initialize(IRenderableBitmap pPDFBmp)
            {
                if (!_initalized && _elements != null)
                    pPDFBmp.TransformPoints(_elements);
                _initalized = true;
            }

            /// <summary>
            /// Runs under the same lock as Dispose. The first strip applies the transform, each
            /// strip draws with or without dimming, and a successful draw sets DidEarlyStripedDraw.
            /// </summary>
            internal bool DrawIndex(IRenderableBitmap pPDFBmp, int pIndex)
            {
                lock(_syncRoot) { 
                    if (_disposed)
                    {
                        return false;
                    }
                    Initialize(pPDFBmp);
                    if(!_drawParams.DimParams.IsNone)
                    {
                        _pdfGraphics.DrawImageIndex(pPDFBmp, pIndex, _drawParams.DimParams);
                    } else {
                        _pdfGraphics.DrawImageIndex(pPDFBmp, pIndex);
                    }
                    return _didEarlyStripedDraw = true;
                }
            }
            /// <summary>
            /// Called for each ImageDo or ImageDoPattern before its bitmap is requested. It resets
            /// the flags and takes the transform from slot 3 or slot 4 when present.
            /// </summary>
            internal void SetElements(GCommand pGCommand)
            {
                _didEarlyStripedDraw = false;
                _initalized = false;
                _elements = null;
                switch (pGCommand.CommandEnum)
                {
                    case GCommandEnum.ImageDo:
                        if (pGCommand.CommandData.Length > 3)
                            _elements = (float[])pGCommand.CommandData[3];
                        break;
                    case GCommandEnum.ImageDoPattern:
                        if (pGCommand.CommandData.Length > 4)
                            _elements = (float[])pGCommand.CommandData[4];
                        break;
                }
            }

            /// <summary>
            /// Stores the bitmap in slot 0 and converts the command. Pattern images stay on the
            /// pattern path only when they use mask colors. Without a drawer, the transform is
            /// applied directly from the command.
            /// </summary>
            internal static void Initalize(LargeImageDraw pLid, GCommand pGCommand,IRenderableBitmap pPDFBmp)
            {
                pGCommand.CommandData[0] = pPDFBmp;
                if (pLid != null)
                {
                    pLid.Initialize(pPDFBmp);
                    switch (pGCommand.CommandEnum)
                    {
                        case GCommandEnum.ImageDo:
                            pGCommand.CommandEnum = GCommandEnum.PutADrawImage;
                            break;
                        case GCommandEnum.ImageDoPattern:
                            pGCommand.CommandEnum = pPDFBmp.IsImageMaskColor ? GCommandEnum.PutADrawImagePattern : GCommandEnum.PutADrawImage;
                            break;
                    }
                }
                else
                {
                    switch (pGCommand.CommandEnum)
                    {
                        case GCommandEnum.ImageDo:
                            pGCommand.CommandEnum = GCommandEnum.PutADrawImage;
                            if (pGCommand.CommandData.Length > 3)
                                pPDFBmp.TransformPoints((float[])pGCommand.CommandData[3]);
                            break;
                        case GCommandEnum.ImageDoPattern:
                            pGCommand.CommandEnum = pPDFBmp.IsImageMaskColor ? GCommandEnum.PutADrawImagePattern : GCommandEnum.PutADrawImage;
                            if (pGCommand.CommandData.Length > 4)
                                pPDFBmp.TransformPoints((float[])pGCommand.CommandData[4]);
                            break;
                    }
                }
            }


            /// <summary>
            /// Entry point that builders call through the interface.
            /// </summary>
            public bool DrawLid(IRenderableBitmap pPDFBmp, int pIndex)
            {
                return DrawIndex(pPDFBmp, pIndex);
            }

            /// <summary>
            /// Lets builders report progress through the content's normal progress path.
            /// </summary>
            public void ProgressUpdateDraw(int pProgress, bool pForceUpdate)
            {
                // Contention Reduction for GC to Progress Updates
                _pdfContent.ProgressUpdateDraw(_progressUpdate,pProgress, pForceUpdate);
            }

            public bool DidEarlyStripedDraw {
                get
                {
                    return _didEarlyStripedDraw;
                }
            }

            public int DrawProgress {
                get {
                    return _pdfContent.DrawProgress;
                }
            }
        }

        #endregion

        #region Show Text

        /// <summary>
        /// Converts a TJ array into a horizontal ShowTextH command, or into SkipTextH when nothing
        /// would show. A missing font or an empty array drops the command, and vertical fonts go to
        /// ProcessTextCommandVertical. Kerning numbers accumulate into offset, which becomes the
        /// Spacing of the next glyph or the run's trailing offset.
        /// </summary>
        private void ProcessTextCommand(GCommand pCommand, PDFTextState pTextState, PDFArray pData, APattern pFillPattern)
        {
            var pdfFont = pTextState.PDFFont;
            if (pdfFont == null)
            {
                pCommand.CommandEnum = GCommandEnum.DroppedCommand;
                return;
            }
            if (pData.Length == 0)
            {
                pCommand.CommandEnum = GCommandEnum.DroppedCommand;
                return;
            }

            if (pdfFont.WritingMode == DradeZa.Fonts.WritingModeEnum.Vertical)
            {
                ProcessTextCommandVertical(pCommand, pTextState, pData, pFillPattern);
                return;
            }
            var offset = 0.0f;
            // fTH is the font size times the horizontal scale. A kerning number d adds
            // −d/1000×fTH; for example, d = −250 at size 12 and scale 1 adds 3.
            var fTH = pTextState.FontSize * pTextState.Scale;
            var textList = new List<ShowTextChar>();

            //Convert each string or offset into a single object type
            foreach (var xx in pData)
            {
                var s = xx as PDFString;
                if (s != null)
                {
                    var v = s.Value;
                    var n = v.Length;

                    var byteStyle = pTextState.PDFFont.ByteStyle;
                    switch (byteStyle)
                    {
                        case PDFFont.FontByteStyleEnu.One: // ByteStyle is PDFFont.FontByteStyleEnu.One
                            for (var ii = 0; ii < n; ii++)
                            {
                                int code = v[ii];
                                var w0 = pdfFont.GetWidth(code);
                                var glyph = pdfFont.GetGlyf(code);

                                float extraWordSpacing = 0.0f;
                                // Word spacing applies only to the single-byte code 32, as the PDF
                                // rules require.
                                if (code == 32 /* space in ASCII */)
                                {
                                    extraWordSpacing = pTextState.WordSpace;
                                }

                                float offsetCenter = 0.0f;
                                // A centred glyph shifts by half the difference between its PDF
                                // width and the font's own width, scaled by fTH. It moves right
                                // before drawing, and its advance shrinks by the same amount, so
                                // the run width stays the same. For example, widths 0.6 and 0.5 at
                                // fTH 10 give 0.5.
                                if (glyph.CenterGlyph) {
                                    var fontWidth = pTextState.PDFFont.GetFontInternalWidth(code);
                                    offsetCenter = ((w0 - fontWidth) / 2.0f) * fTH;
                                }

                                // The advance is width times size, plus character and word
                                // spacing, all multiplied by the horizontal scale. For example,
                                // width 0.5, size 10, character spacing 1 and scale 1 give 6.
                                var tx = (w0 * pTextState.FontSize + pTextState.CharSpace + extraWordSpacing) * pTextState.Scale;
                                textList.Add(new ShowTextChar(glyph, tx - offsetCenter, offset + offsetCenter));

                                // The kerning offset is consumed by the glyph that follows it.
                                offset = 0.0f;
                            }
                            break;
                        case PDFFont.FontByteStyleEnu.Two:
                            // Two-byte codes are combined high byte first, and an odd trailing
                            // byte is dropped. For example, bytes 1 and 2 give 258. Two-byte codes
                            // get no word spacing.
                            if (n % 2 == 1)
                                n--; // For some reason there is a trailing byte sometimes.  Seems to have no use, remove it.
                            for (var ii = 0; ii < n; ii += 2)
                            {
                                var code = (int)v[ii] * 256 + v[ii + 1];
                                var w0 = pdfFont.GetWidth(code);
                                var glyph = pdfFont.GetGlyf(code);

                                float offsetCenter = 0.0f;
                                if (glyph.CenterGlyph)
                                {
                                    var fontWidth = pTextState.PDFFont.GetFontInternalWidth(code);
                                    offsetCenter = ((w0 - fontWidth) / 2.0f) * fTH;
                                }

                                var tx = (w0 * pTextState.FontSize + pTextState.CharSpace) * pTextState.Scale;

                                textList.Add(new ShowTextChar(glyph,tx - offsetCenter, offset + offsetCenter));

                                offset = 0.0f;
                            }
                            break;
                        case PDFFont.FontByteStyleEnu.Variable:
                            // Bytes are added one at a time until the font accepts the code at the
                            // current length. The glyph is then emitted and the length resets to
                            // 1.
                            var byteCount = 0;
                            var bytes = 1;
                            var variableCode = 0;
                            for (; byteCount < n; byteCount++)
                            {
                                if (bytes == 1)
                                    variableCode = v[byteCount];
                                else
                                    variableCode = (variableCode << 8) + v[byteCount];
                                if (!pTextState.PDFFont.TestVariableByteCode(variableCode, bytes)) // True if done
                                    bytes++;
                                else
                                {
                                    var w0 = pdfFont.GetWidth(variableCode);
                                    var glyph = pdfFont.GetGlyf(variableCode);

                                    float extraWordSpacing = 0.0f;
                                    if (bytes == 1 && variableCode == 32 /* space in ASCII */)
                                    {
                                        extraWordSpacing = pTextState.WordSpace;
                                    }

                                    float offsetCenter = 0.0f;
                                    if (glyph.CenterGlyph)
                                    {
                                        var fontWidth = pTextState.PDFFont.GetFontInternalWidth(variableCode);
                                        offsetCenter = ((w0 - fontWidth) / 2.0f) * fTH;
                                    }

                                    var tx = (w0 * pTextState.FontSize + pTextState.CharSpace + extraWordSpacing) * pTextState.Scale;
                                    textList.Add(new ShowTextChar(glyph, tx - offsetCenter, offset + offsetCenter));

                                    offset = 0.0f;
                                    bytes = 1;
                                }

                            }
                            break;
                    }
                }
                else
                {
                    var number = xx as PDFNumber;
                    if (number != null)
                    {
                        var d = number.ValueFloat;
                        // The sign is flipped, so a negative number in the array moves the next
                        // glyph to the right.
                        offset += -(d / 1000f) * fTH;
                    }
                }
            }

            var textArry = textList.ToArray();
            //Change command to ShowText array with font info
            if (fTH != 0 && pTextState.Render != 3)
            {
                pCommand.CommandEnum = GCommandEnum.ShowTextH;
                // The layout read by the ShowTextH case.
                pCommand.CommandData = new Object[] { textArry, fTH, pTextState.FontSize, pTextState.Rise, pTextState.Render, offset, pFillPattern };
            }
            else
            {
                pCommand.CommandEnum = GCommandEnum.SkipTextH;
                var fo = 0.0f;
                for (var i = 0; i < textArry.Length; i++)
                {
                    var sctt = textArry[i];
                    fo += sctt.Spacing;
                    fo += sctt.Offset;
                }
                fo += offset;
                pCommand.CommandData = new Object[] { fo };
            }
        }

        /// <summary>
        /// The single-string Tj form does the same conversion without kerning, so each glyph's
        /// Spacing is only its centring shift and the trailing offset is 0. Unlike the array form,
        /// an empty string is not dropped and produces an empty run.
        /// </summary>
        private void ProcessTextCommand(GCommand pCommand, PDFTextState pTextState, PDFString pData, APattern pFillPattern)
        {
            var pdfFont = pTextState.PDFFont;
            if (pdfFont == null)
            {
                pCommand.CommandEnum = GCommandEnum.DroppedCommand;
                return;
            }

            if (pdfFont.WritingMode == DradeZa.Fonts.WritingModeEnum.Vertical)
            {
                ProcessTextCommandVertical(pCommand, pTextState, pData, pFillPattern);
                return;
            }

            var v = pData.Value;
            var n = v.Length;

            ShowTextChar[] textArry = null;

            var fTH = pTextState.FontSize * pTextState.Scale;
            var byteStyle = pTextState.PDFFont.ByteStyle;
            switch (byteStyle)
            {
                case PDFFont.FontByteStyleEnu.One: // ByteStyle is PDFFont.FontByteStyleEnu.One
                    
                    textArry = new ShowTextChar[n];
                    
                    for (var i = 0; i < n; i++)
                    {
                        int code = v[i];
                        var w0 = pdfFont.GetWidth(code);
                        var glyph = pdfFont.GetGlyf(code);

                        float extraWordSpacing = 0.0f;
                        if(code == 32 /* Space character */)
                        {
                            extraWordSpacing = pTextState.WordSpace;
                        }

                        float offsetCenter = 0.0f;
                        if (glyph.CenterGlyph)
                        {
                            var fontWidth = pTextState.PDFFont.GetFontInternalWidth(code);
                            offsetCenter = ((w0 - fontWidth) / 2.0f) * fTH;
                        }

                        var tx = (w0 * pTextState.FontSize + pTextState.CharSpace + extraWordSpacing) * pTextState.Scale;
                        textArry[i] = new ShowTextChar(glyph,tx - offsetCenter, offsetCenter);
                    }
                    break;
                case PDFFont.FontByteStyleEnu.Two: // ByteStyle is PDFFont.FontByteStyleEnu.Two

                    if (n % 2 == 1)
                        n--; // For some reason there is a trailing byte sometimes.  Seems to have no use, remove it.
                    // The array size is half the even length. For example, 5 bytes become 4,
                    // giving 2 glyphs.
                    textArry = new ShowTextChar[(int)(n / 2.0f)];
                    for (var i = 0; i < n; i += 2)
                    {
                        int code = (int)v[i] * 256 + v[i + 1];
                        var w0 = pdfFont.GetWidth(code);
                        var glyph = pdfFont.GetGlyf(code);

                        float offsetCenter = 0.0f;
                        if (glyph.CenterGlyph)
                        {
                            var fontWidth = pTextState.PDFFont.GetFontInternalWidth(code);
                            offsetCenter = ((w0 - fontWidth) / 2.0f) * fTH;
                        }
                        var tx = (w0 * pTextState.FontSize + pTextState.CharSpace) * pTextState.Scale;
                        textArry[(int)(i / 2.0f)] = new ShowTextChar(glyph, tx - offsetCenter, offsetCenter);
                    }
                    break;
                case PDFFont.FontByteStyleEnu.Variable: // ByteStyle is PDFFont.FontByteStyleEnu.Variable
                    
                    var byteCount = 0;
                    var bytes = 1;
                    var variableCode = 0;
                    var textList = new List<ShowTextChar>();

                    for (; byteCount < n; byteCount++)
                    {
                        if (bytes == 1)
                            variableCode = v[byteCount];
                        else
                            variableCode = (variableCode << 8) + v[byteCount];
                        if (!pTextState.PDFFont.TestVariableByteCode(variableCode, bytes)) // True if done
                            bytes++;
                        else
                        {
                            var w0 = pdfFont.GetWidth(variableCode);
                            var glyph = pdfFont.GetGlyf(variableCode);

                            float extraWordSpacing = 0.0f;
                            if (bytes == 1 && variableCode == 32 /* space in ASCII, only when the previous characters have been fully parsed */)
                            {
                                extraWordSpacing = pTextState.WordSpace;
                            }

                            float offsetCenter = 0.0f;
                            if (glyph.CenterGlyph)
                            {
                                var fontWidth = pTextState.PDFFont.GetFontInternalWidth(variableCode);
                                offsetCenter = ((w0 - fontWidth) / 2.0f) * fTH;
                            }

                            var tx = (w0 * pTextState.FontSize + pTextState.CharSpace + extraWordSpacing) * pTextState.Scale;
                            textList.Add(new ShowTextChar(glyph, tx - offsetCenter, offsetCenter));

                            bytes = 1;
                        }
                    }
                    textArry = textList.ToArray();
                    break;
            }

            if (fTH != 0 && pTextState.Render != 3)
            {
                pCommand.CommandEnum = GCommandEnum.ShowTextH;
                pCommand.CommandData = new Object[] { textArry, fTH, pTextState.FontSize, pTextState.Rise, pTextState.Render, 0.0f, pFillPattern};
            }
            else
            {
                pCommand.CommandEnum = GCommandEnum.SkipTextH;
                var fo = 0.0f;
                for (var i = 0; i < textArry.Length; i++)
                {
                    var sctt = textArry[i];
                    fo += sctt.Spacing;
                    fo += sctt.Offset;
                }
                pCommand.CommandData = new Object[] { fo };
            }

        }

        /// <summary>
        /// The vertical TJ form gets each glyph's position vector and displacement from
        /// GetVerticalCharacterMetrics. Kerning numbers are scaled by the font size only, not the
        /// horizontal scale, and become the next glyph's Spacing. The result is always ShowTextV,
        /// whatever the render mode or size.
        /// </summary>
        private void ProcessTextCommandVertical(GCommand pCommand, PDFTextState pTextState, PDFArray pData, APattern pFillPattern)
        {
            var pdfFont = pTextState.PDFFont;
            if (pdfFont == null)
            {
                pCommand.CommandEnum = GCommandEnum.DroppedCommand;
                return;
            }

            if (pData.Length == 0)
            {
                pCommand.CommandEnum = GCommandEnum.DroppedCommand;
                return;
            }

            var offset = 0.0f;

            //Convert each string or offset into a single object type
            var textArrayList = new List<ShowTextCharVertical>();

            foreach (var xx in pData)
            {
                var s = xx as PDFString;
                if (s != null)
                {
                    var v = s.Value;
                    var n = v.Length;
                    var byteStyle = pTextState.PDFFont.ByteStyle;
                    switch (byteStyle)
                    {
                        case PDFFont.FontByteStyleEnu.One: // ByteStyle is PDFFont.FontByteStyleEnu.One
                            for (var ii = 0; ii < n; ii++)
                            {
                                int code = v[ii];
                                var glyph = pdfFont.GetGlyf(code);

                                float extraWordSpacing = 0.0f;
                                if (code == 32 /* Space character */)
                                {
                                    extraWordSpacing = pTextState.WordSpace;
                                }

                                GetVerticalCharacterMetrics(pdfFont, code, out var width, out var height, out var xPositionVector, out var yPositionVector);
                                // The vertical advance is displacement times size plus character
                                // spacing, plus word spacing for the single-byte code 32. The
                                // horizontal scale is not applied.
                                var ty = height * pTextState.FontSize + pTextState.CharSpace + extraWordSpacing;
                                textArrayList.Add(new ShowTextCharVertical(glyph, xPositionVector, yPositionVector, ty, offset));
                                offset = 0.0f;
                            }
                            break;
                        case PDFFont.FontByteStyleEnu.Two:
                            if (n % 2 == 1)
                                n--; // For some reason there is a trailing byte sometimes.  Seems to have no use, remove it.
                            for (var ii = 0; ii < n; ii += 2)
                            {
                                int code = (int)v[ii] * 256 + v[ii + 1];
                                var glyph = pdfFont.GetGlyf(code);

                                GetVerticalCharacterMetrics(pdfFont, code, out var width, out var height, out var xPositionVector, out var yPositionVector);
                                var ty = height * pTextState.FontSize + pTextState.CharSpace;
                                textArrayList.Add(new ShowTextCharVertical(glyph, xPositionVector, yPositionVector, ty, offset));
                                offset = 0.0f;
                            }
                            break;
                        case PDFFont.FontByteStyleEnu.Variable: // ByteStyle is PDFFont.FontByteStyleEnu.Variable
                            var byteCount = 0;
                            var bytes = 1;
                            var variableCode = 0;
                            for (; byteCount < n; byteCount++)
                            {
                                if (bytes == 1)
                                    variableCode = v[byteCount];
                                else
                                    variableCode = (variableCode << 8) + v[byteCount];

                                if (!pTextState.PDFFont.TestVariableByteCode(variableCode, bytes)) // True if done
                                    bytes++;
                                else
                                {
                                    var glyph = pdfFont.GetGlyf(variableCode);

                                    float extraWordSpacing = 0.0f;
                                    if (bytes == 1 && variableCode == 32 /* Space character */)
                                    {
                                        extraWordSpacing = pTextState.WordSpace;
                                    }

                                    GetVerticalCharacterMetrics(pdfFont, variableCode, out var width, out var height, out var xPositionVector, out var yPositionVector);
                                    var ty = height * pTextState.FontSize + pTextState.CharSpace + extraWordSpacing;
                                    textArrayList.Add(new ShowTextCharVertical(glyph, xPositionVector, yPositionVector, ty, offset));
                                    offset = 0.0f;

                                    bytes = 1;
                                }
                            }
                            break;
                    }
                }
                else
                {
                    var number = xx as PDFNumber;
                    if (number != null)
                    {
                        var d = number.ValueFloat;
                        offset += -(d / 1000f) * pTextState.FontSize;
                    }
                }
            }

            //Change command to ShowText array with font info
            var textArry = textArrayList.ToArray();
            // fTH is stored as the horizontal glyph scale that ShowTextV uses.
            var fTH = pTextState.FontSize * pTextState.Scale;

            pCommand.CommandEnum = GCommandEnum.ShowTextV;
            pCommand.CommandData = new Object[] { textArry, fTH, pTextState.FontSize, pTextState.Rise, pTextState.Render, offset, pFillPattern };
        }

        /// <summary>
        /// The single-string vertical form. Spacing is 0 for every glyph, and the trailing offset
        /// is 0.
        /// </summary>
        private void ProcessTextCommandVertical(GCommand pCommand, PDFTextState pTextState, PDFString pData, APattern pFillPattern)
        {
            var pdfFont = pTextState.PDFFont;
            if (pdfFont == null)
            {
                pCommand.CommandEnum = GCommandEnum.DroppedCommand;
                return;
            }
            var v = pData.Value;
            var n = v.Length;
            ShowTextCharVertical[] textArry = null;

            var byteStyle = pTextState.PDFFont.ByteStyle;
            switch (byteStyle)
            {
                case PDFFont.FontByteStyleEnu.One: // ByteStyle is PDFFont.FontByteStyleEnu.One
                    textArry = new ShowTextCharVertical[n];

                    for (var i = 0; i < n; i++)
                    {
                        int code = v[i];
                        var glyph = pdfFont.GetGlyf(code);

                        float extraWordSpacing = 0.0f;
                        if (code == 32 /* Space character */)
                        {
                            extraWordSpacing = pTextState.WordSpace;
                        }

                        GetVerticalCharacterMetrics(pdfFont, code, out var width, out var height, out var xPositionVector, out var yPositionVector);
                        var ty = height * pTextState.FontSize + pTextState.CharSpace + extraWordSpacing;
                        textArry[i] = new ShowTextCharVertical(glyph, xPositionVector, yPositionVector, ty, 0.0f);
                    }

                    break;
                case PDFFont.FontByteStyleEnu.Two: // ByteStyle is PDFFont.FontByteStyleEnu.Two

                    if (n % 2 == 1)
                        n--; // For some reason there is a trailing byte sometimes.  Seems to have no use, remove it.
                    textArry = new ShowTextCharVertical[(int)(n / 2.0f)];
                    for (var i = 0; i < n; i += 2)
                    {
                        int code = (int)v[i] * 256 + v[i + 1];
                        var glyph = pdfFont.GetGlyf(code);

                        GetVerticalCharacterMetrics(pdfFont, code, out float width, out var height, out var xPositionVector, out var yPositionVector);
                        var ty = height * pTextState.FontSize + pTextState.CharSpace;
                        textArry[(int)(i / 2.0f)] = new ShowTextCharVertical(glyph, xPositionVector, yPositionVector, ty, 0.0f);
                    }
                    break;
                case PDFFont.FontByteStyleEnu.Variable: // ByteStyle is PDFFont.FontByteStyleEnu.Variable
                    var byteCount = 0;
                    var bytes = 1;
                    var variableCode = 0;
                    var textArryList = new List<ShowTextCharVertical>();

                    for (; byteCount < n; byteCount++)
                    {
                        if (bytes == 1)
                            variableCode = v[byteCount];
                        else
                            variableCode = (variableCode << 8) + v[byteCount];
                        if (!pTextState.PDFFont.TestVariableByteCode(variableCode, bytes)) // True if done
                            bytes++;
                        else
                        {
                            var glyph = pdfFont.GetGlyf(variableCode);

                            float extraWordSpacing = 0.0f;
                            if (bytes == 1 && variableCode == 32 /* Space character */)
                            {
                                extraWordSpacing = pTextState.WordSpace;
                            }

                            GetVerticalCharacterMetrics(pdfFont, variableCode, out var width, out var height, out var xPositionVector, out var yPositionVector);
                            var ty = height * pTextState.FontSize + pTextState.CharSpace + extraWordSpacing;
                            textArryList.Add(new ShowTextCharVertical(glyph, xPositionVector, yPositionVector, ty, 0.0f));

                            bytes = 1;
                        }
                    }

                    textArry = textArryList.ToArray();
                    break;
            }

            var fTH = pTextState.FontSize * pTextState.Scale;

            pCommand.CommandEnum = GCommandEnum.ShowTextV;
            pCommand.CommandData = new Object[] { textArry, fTH, pTextState.FontSize, pTextState.Rise, pTextState.Render, 0.0f, pFillPattern };
        }
        #endregion

        #region Tools
        /// <summary>
        /// Scans forward for the PopGS that matches the current depth, counting nested pushes. It
        /// returns the PopGS index when pAfterPop is set, and the index before it otherwise. With
        /// no match it returns the list length and drawing ends. Example: from index 5 over Push,
        /// Fill, Pop and Pop, the second Pop at 8 matches, giving 8 or 7.
        /// </summary>
        private int FindPopCmd(APDFGraphics g, List<GCommand> pDroppableTextCmds, List<GCommand> pCmdList, int pCurrentIndex, bool pAfterPop,bool pDropSkippedCmds=false)
        {
            var cmddCount = pCmdList.Count;
            var nested = 0;
            for (; pCurrentIndex < cmddCount; pCurrentIndex++)
            {
                var gCommand = pCmdList[pCurrentIndex];
                switch (gCommand.CommandEnum)
                {
                    case GCommandEnum.PushGS:
                        nested++;
                        break;
                    case GCommandEnum.PopGS:
                        if (nested == 0)
                        {
                            if (!pAfterPop)
                                return pCurrentIndex - 1;
                            return pCurrentIndex;
                        }
                        nested--;
                        break;
                    case GCommandEnum.TextCharSpace:
                    case GCommandEnum.TextWordSpace:
                        // Spacing commands inside the skipped range clear the whole droppable
                        // list.
                        pDroppableTextCmds.Clear();
                        break;
                    case GCommandEnum.PopText:
                        // A PopText at the current depth pops the text state only when the
                        // caller's pop will still run.
                        if (!pAfterPop && nested == 0)
                            g.PopTextState();
                        break;
                }

                // When requested, each skipped command is dropped, but not the matching PopGS,
                // because the scan returns before reaching this line.
                if (pDropSkippedCmds)
                {
                    gCommand.Drop();
                }
            }
            return pCurrentIndex;
        }


        /// <summary>
        /// Pattern-filled text goes through DrawWithPattern with ctm as the base matrix when the
        /// glyph supports it. Otherwise the glyph draws itself at the run offset with the text
        /// matrix and render mode, and the pattern is ignored.
        /// </summary>
        private static void DrawGlyph(IGlyphDrawable glyph, APDFGraphics g, CancellationToken cancel, float tmOffset, BBMatrix textMatrix, int mode,DimParams pDimParams,
            APattern pattern, BBMatrix baseMatrix,IImageCache imageCache)
        {
            if (pattern == null || !glyph.CanDrawWithPattern())
            {
                glyph.Draw(g, tmOffset, textMatrix, mode, pDimParams, cancel, imageCache);
                return;
            }

            glyph.DrawWithPattern(pattern, g, cancel, baseMatrix, pDimParams, imageCache);
        }


        /// <summary>
        /// Vertical metrics are read from the font's Type0Font; any other font type throws. A
        /// per-code entry supplies the displacement and the negated position vector. Otherwise the
        /// second default value is the height, x is minus half the horizontal width, and y is minus
        /// the first default value; for example, width 1 gives x −0.5.
        /// </summary>
        internal static void GetVerticalCharacterMetrics(PDFFont pFont, int pCode, out float pWidth, out float pHeight, out float pXOffset, out float pYOffset)
        {
            Type0Font type0Font = pFont.AFont as Type0Font;
            if (type0Font == null)
                throw new Exception("CID font required for Vertical Characters");

            // Default Horiz Width
            pWidth = pFont.GetWidth(pCode);

            float[] defaultDisplacement = type0Font.DefaultDisplacement;
            Type0Font.VerticalDisplacementItem displacement = type0Font.GetDisplacement(pCode);
            if (displacement != null)
            {
                pHeight = displacement.Displacement;
                pXOffset = -displacement.PositionX;
                pYOffset = -displacement.PositionY;
            }
            else
            {
                pHeight = defaultDisplacement[1];
                pXOffset = -(pWidth / 2); // Vert Disp's assumed to be (0, -  0:Default Horiz width/2, 1:Default Vert Disp ) Defined in table 111.
                pYOffset = -defaultDisplacement[0];
            }
        }

        /// <summary>
        /// Returns true only for an image within the first ten commands that has no drawing, text
        /// or image command before it. Images later in the list always give false.
        /// </summary>
        private bool CheckForDrawCommand(int pCmdIndex, List<GCommand> pCmdList)
        {
            const int maxCommandCount = 10;
            // To keep memory consumption low, only images near the start of the command list are considered.
            // If we find anything that draws content before it, return false.
            if (pCmdIndex < maxCommandCount)
            {
                // From testing, it appears that images are likely the first command to a content stream (@ index 1)
                // if the first command is anything other than the image, we should return false.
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
                        default:
                            break;
                    }
                }

                return true;
            }

            return false;

        }

        /// <summary>
        /// Intersects the clip with the path using the armed fill rule. Nonzero-winding paths are
        /// clipped only when CheckRange(-32000, 32000) passes; otherwise the clip stays unchanged.
        /// Even-odd paths are always applied.
        /// </summary>
        private void UpdateClipping(APDFGraphics pGraphics, IPDFGraphicsPath pPath, ClippingEnum pClipEnum)
        {
            switch(pClipEnum)
            {
                case ClippingEnum.None:
                    break;
                case ClippingEnum.NonZeroWinding:
                    pPath.FillMode = PDFFillMode.Winding;
                    if (pPath.CheckRange(-32000, 32000))
                    {
                        pGraphics.IntersectClip(pPath);
                    }
                    break;
                case ClippingEnum.OddEven:
                    pPath.FillMode = PDFFillMode.Alternate;
                    pGraphics.IntersectClip(pPath);
                    break;
            }
        }

        /// <summary>
        /// Rectangle clips are widened when their transformed width or height lies between 0.0001
        /// and 1 device unit, so a hairline clip still lets its line through. When the transform's
        /// first element is zero, as with a quarter turn, the axes are swapped. Example: a 0.1-wide
        /// rectangle transformed to 0.25 units is inflated by 0.1×(0.5/0.25) = 0.2, the length that
        /// maps to half a unit.
        /// </summary>
        private void UpdateClipping(APDFGraphics pGraphics, BBRectangleF pRect, ClippingEnum pClipEnum)
        {
            switch (pClipEnum)
            {
                case ClippingEnum.None:
                    return;
                case ClippingEnum.NonZeroWinding:
                    break;
                case ClippingEnum.OddEven:
                    break;
                default:
                    return;
            }
            var e = pGraphics.TransformElements;

            // If a line does not intersect a diagonal, it will not be drawn
            var transformRect = PDFRectangle.TransformRectangle(e, pRect);
            if (BBMath.Compare(e[0], 0) != 0) // Normal Vertical line
            {
                if (transformRect.Width < 1 && transformRect.Width > 0.0001f)
                    pRect.Inflate(pRect.Width * (0.5f / transformRect.Width), 0.0f);
                if (transformRect.Height < 1 && transformRect.Height > 0.0001f)
                    pRect.Inflate(0.0f, pRect.Height * (0.5f / transformRect.Height));
            }
            else // Flipped orientation, Horizontal => Vertical
            {
                if (transformRect.Width < 1 && transformRect.Width > 0.0001f)
                    pRect.Inflate(0.0f, pRect.Height * (0.5f / transformRect.Width));
                if (transformRect.Height < 1 && transformRect.Height > 0.0001f)
                    pRect.Inflate(pRect.Width * (0.5f / transformRect.Height), 0.0f);
            }
            pGraphics.IntersectClip(pRect); // The PDF ClipRect method could be leveraged here.
        }

        /// <summary>
        /// Applies only when printing, with orthogonal draw points and a solid-color bitmap. The
        /// color is dimmed, its alpha is folded into the fill opacity (opacity 255 and alpha 128
        /// give 128), and the rectangle is filled without antialiasing. Opacity, color and
        /// smoothing are then restored. After the minimum-width inflation, the rectangle grows by
        /// one device unit in width and height.
        /// </summary>
        private bool TryDrawImageAsRectangle(APDFGraphics g, IRenderableBitmap pPDFBitmap, DimParams pDimParams)
        {
            if (g.IsPrinting && // Do not change appearance of PDFs on Screen.
                pPDFBitmap.DrawPoints != null && PDFRectangle.GetOrthogonalEnum(pPDFBitmap.DrawPoints) != OrthogonalEnum.None &&
                pPDFBitmap.IsSolidColor(out var color))
            {
                // draw with fill rect
                color = pDimParams.GetColor(color);
                var curFillOpacity = g.FillOpacity;
                g.FillOpacity = (byte)(curFillOpacity * color.A / 255);
                var curFillColor = g.FillColor;
                g.FillColor = color;
                var curSmoothingMode = g.SmoothingMode;
                g.SmoothingMode = PDFSmoothingMode.None; // No Antialiasing of non blended backgrounds.

                var rect = PDFRectangle.GetRectOrthogonal(pPDFBitmap.DrawPoints);
                rect = InflateToMinimumRectangleWidth(g, rect);
                // Adobe paints images that are orthogonal and almost 1 pixel transform to the "next pixel location" in the direction the image is scale/skewed
                var b = GraphicUtil.GetScale(g.Transform);
                var adjust = 1.0f / b;
                rect.Width += adjust;
                rect.Height += adjust;
                g.FillRectangle(rect);

                g.FillOpacity = curFillOpacity;
                g.FillColor = curFillColor;
                g.SmoothingMode = curSmoothingMode;
                return true;
            }
            return false;
        }

        /// <summary>
        /// One horizontal glyph. Offset is the advance applied after it, and Spacing is the move
        /// applied before it (kerning plus centring).
        /// </summary>
        private struct ShowTextChar
        {
            public IGlyph Glyph;
            public float Offset;
            public float Spacing;

            public ShowTextChar(IGlyph pGlyph,float pOffset, float pSpacing)
            {
                Glyph = pGlyph;
                Offset = pOffset;
                Spacing = pSpacing;
            }
        }

        /// <summary>
        /// One vertical glyph: its position vector, the displacement applied after it, and the
        /// spacing applied before it.
        /// </summary>
        private struct ShowTextCharVertical
        {
            public IGlyph Glyph;
            public float OffsetX;
            public float OffsetY;
            public float Displacement;
            public float Spacing;

            public ShowTextCharVertical(IGlyph pGlyph, float pOffsetX, float pOffsetY, float pDisplacement,
                float pSpacing)
            {
                Glyph = pGlyph;
                OffsetX = pOffsetX;
                OffsetY = pOffsetY;
                Displacement = pDisplacement;
                Spacing = pSpacing;
            }
        }
        #endregion
    }
}
