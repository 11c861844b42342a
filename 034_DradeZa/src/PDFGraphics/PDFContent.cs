/*
 * Holds the drawing commands parsed from a PDF content stream and replays them onto an
 * APDFGraphics surface. The static Parse methods wrap the given streams in a PDFContentStream and
 * let PDFContentParse fill a new instance, while Initialize binds the document, page, owner object
 * and an empty command list. DrawWithResult walks CommandList in batches. It tracks a pending
 * clip, a record of overwritten line and color values and a stack of optional-content groups, and
 * it rewrites text, image and soft-mask commands in place so later draws skip that preparation.
 * Dispose cancels a running draw through a shared token source and drops the list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Brand;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.Graphics;
using Mirilix.Core.Logger;
using Mirilix.Core.PDF;
using Mirilix.Core.Utilities;
using Mirilix.Fonts;
using Mirilix.JavaScript;
using DradeZa.Annotations;
using DradeZa.Annotations.Appearance;
using DradeZa.Fonts;
using DradeZa.Fonts.Type0;
using DradeZa.Fonts.Type3;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems.Text;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.ColorSpace.Patterns;
using DradeZa.PDFGraphics.Encoding;
using DradeZa.PDFGraphics.PathBuilder;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Resources;
using DradeZa.XFA;
using DradeZa.Util;

namespace DradeZa.PDFGraphics
{
  public class PDFContent : IDisposable
  {
    /// <summary>
    /// When true, each image stream built during a draw is registered with ImageTracker along with
    /// its masks; the copy constructor always turns it off.
    /// </summary>
    private bool _trackResouces;
    private bool _isDisposed;
    /// <summary>
    /// Index of the first command in the batch currently being drawn. It is reset to 0 at the start
    /// of every draw and read by progress callbacks, including the ones LargeImageDraw forwards.
    /// </summary>
    private int _drawProgress;
    /// <summary>
    /// Each draw links the caller's token with this source, so Dispose can stop a draw running on
    /// another thread. The source is created once and never replaced, so after Dispose every later
    /// draw starts already cancelled and returns Cancelled before doing any work.
    /// </summary>
    private CancellationTokenSource _activeDrawCancellationTokenSource = new CancellationTokenSource();
    private Document _doc;
    /// <summary>
    /// Null when the base stream has no page; then CropBox is left unset and draws record no image
    /// bounds or sizes on a page.
    /// </summary>
    private Page _page;
    private DocObject _docObject;
    private PDFContentStream _baseStream;

    //Used for content from widgets that uses clipping from the first annotation, 
    //but is allowed to draw somewhere else outside the clip such as os8_fast_native86.pdf.
    private BBRectangleF _tempClippy;
    //Used for content from widgets that uses clipping from the first annotation, 
    //but is allowed to draw somewhere else outside the clip such as os8_fast_native86.pdf.
    public BBRectangleF BaseClipRect = BBRectangleF.Empty;

    public event Action DrawProgressing;
    /// <summary>
    /// Shared cache that ImageDo commands fetch bitmaps from, keyed by the image stream's
    /// cross-reference pointer. It is null when no cache was passed, which is always the case for
    /// the copy constructor.
    /// </summary>
    private IImageCache _imageCache;

    /// <summary>
    /// Becomes true only when a draw reaches the Success result and is never reset afterwards.
    /// </summary>
    public bool DidDraw { get; private set; }

    public BBRectangleF CropBox { get; private set; }
    
    /// <summary>
    /// Creates PDF Content.
    /// </summary>
    /// <param name="imageCache">The Image cache to use.</param>
    /// <param name="imageTracker">The Image Tracker to use.</param>
    /// <remarks>
    /// The <paramref name="imageCache"/> is used to draw a set of image resources quickly and share where possible,
    /// reducing the number of images that need to be drawn to a PDF. This is useful in continous drawing scenarios,
    /// such as continuously scrolling a page, or in situations where you draw mutliple instances of the content either 
    /// simeiteneously or time seperated.
    /// The <paramref name="imageTracker"/> is used to track the images drawn with the content so it can track the memory usage for 
    /// resource managment later.
    /// </remarks>
    public PDFContent(IImageCache imageCache = null, ILargeImageTracker imageTracker = null)
    {
      // No command list is made here; CommandList stays null until Initialize runs, and a draw
      // before that returns CommandListNullFailure.
      _imageCache = imageCache;
      ImageTracker = imageTracker;
    }

    /// <summary>
    /// Builds a second content over the same base stream that holds the same command objects in a
    /// new list. An in-place rewrite made while one instance draws is therefore seen by the other.
    /// Resource tracking is off, the list starts with room for 32 entries, and no image cache or
    /// tracker is carried across.
    /// </summary>
    public PDFContent(PDFContent pCachedCellContent)
    {
      Initialize(pCachedCellContent._baseStream, false, 32);
      CommandList.AddRange(pCachedCellContent.CommandList);
    }

    /// <summary>
    /// Binds this content to the stream's document, page and owner object and starts an empty
    /// command list with the given capacity, discarding any earlier commands. Drawing reads all of
    /// these, so this must run first; CropBox is taken only when a page exists.
    /// </summary>
    public void Initialize(PDFContentStream pBaseStream, bool pTrackResouces, int pInitialCommandListSize)
    {
      _baseStream = pBaseStream;
      _doc = _baseStream.Document;
      _page = _baseStream.Page;
      if (_page != null)
      {
        CropBox = _page.CropBox;
      }
      _docObject = _baseStream.DocObject;
      _trackResouces = pTrackResouces;

      CommandList = new List<GCommand>(pInitialCommandListSize);
    }

    /// <summary>
    /// Parses a form XObject's streams into fresh content that has no image cache. pReleaseStream
    /// goes to the stream wrapper and is passed on again when soft masks are built during drawing.
    /// </summary>
    internal static PDFContent ParseForm(FormObject fo, CancellationToken cancel, bool pReleaseStream)
    {
      var cp = new PDFContentParse(new PDFContentStream(fo, fo.StreamList, pReleaseStream));
      var pdfContent = new PDFContent();
      cp.ParseForm(pdfContent, fo, cancel);
      return pdfContent;
    }

    /// <summary>
    /// Like the other ParseForm, but hands the parser a starting transform and gives the content an
    /// image cache for its image commands.
    /// </summary>
    internal static PDFContent ParseForm(FormObject fo, BBMatrix pCtm, CancellationToken cancel, bool pReleaseStream, IImageCache imageCache)
    {
      var cp = new PDFContentParse(new PDFContentStream(fo, fo.StreamList, pReleaseStream));
      var pdfContent = new PDFContent(imageCache);
      cp.ParseForm(pdfContent, fo, pCtm, cancel);
      return pdfContent;
    }

    /// <summary>
    /// Lets the annotation run the parse of its appearance form into fresh content. The stream
    /// wrapper is always created with release turned off, and no image cache is attached.
    /// </summary>
    internal static PDFContent ParseAnnotation(Annotation ann, FormObject fo, CancellationToken cancel)
    {
      var cp = new PDFContentParse(new PDFContentStream(fo, fo.StreamList, false));
      var pdfContent = new PDFContent();
      ann.ParseAppearanceStream(cp, pdfContent, fo, cancel);
      return pdfContent;
    }

    /// <summary>
    /// Parses one pattern cell from the given streams on behalf of pDocObject; the pattern itself
    /// goes to the parser and the image cache goes to the new content.
    /// </summary>
    internal static PDFContent ParsePatternCell(DocObject pDocObject, List<PDFStream> pStreamList, CSPattern pPattern, CancellationToken cancel,
        bool pReleaseStream, IImageCache imageCache)
    {
      var cp = new PDFContentParse(new PDFContentStream(pDocObject, pStreamList, pReleaseStream));
      var pdfContent = new PDFContent(imageCache);
      cp.ParsePatternCell(pdfContent, pPattern, cancel);
      return pdfContent;
    }

    /// <summary>
    /// Parses a Type 3 glyph's drawing procedure from its streams and gives the parser the font
    /// matrix; the glyph acts as the owner object of the stream wrapper.
    /// </summary>
    internal static PDFContent ParseType3(Type3Glyph pGlyph, List<PDFStream> pStreamList, BBMatrix pFontMatrix, CancellationToken cancel, bool pReleaseStream, IImageCache imageCache = null)
    {
      var cp = new PDFContentParse(new PDFContentStream(pGlyph, pStreamList, pReleaseStream));
      PDFContent pdfContent = new PDFContent(imageCache);
      cp.ParseType3(pdfContent, pFontMatrix, cancel);
      return pdfContent;
    }

    /// <summary>
    /// Asks the base stream. A parent's PageContentDraw checks this to skip nested content when
    /// HideHeaderFooter is requested. It needs Initialize to have run, since _baseStream is set
    /// only there.
    /// </summary>
    public bool IsHeaderFooter
    { get { return _baseStream.IsHeaderFooter(); } }

    /// <summary>
    /// Disposition of the content. This will halt all drawing and clean up as thoroughly as possible so the garbage collector
    /// can reclaim the objects efficently.
    /// </summary>
    public void Dispose()
    {
      // Cancelling first makes a draw on another thread return Cancelled at its next per-command
      // check rather than carry on after the list is cleared.
      _activeDrawCancellationTokenSource.Cancel();
      _isDisposed = true;
      EnableBlending = false;
      HasTransparency = false;

      if (_doc != null)
      {
        // Fonts are loaded during drawing through FontCatalog.Load with _docObject, and this
        // removes the catalog's dependencies recorded for that same object.
        if (_doc.FontCatalog != null)
          _doc.FontCatalog.RemoveDependencies(_docObject);
      }

      // Later draws see a null list and return CommandListNullFailure. A draw already running
      // holds its own reference in tmpList and keeps iterating until it sees the cancellation.
      CommandList = null;
    }

    //Calls the callback event.
    public void ProgressUpdateDraw(IDocumentProgressUpdate progressUpdate, int pProgress, bool pForceUpdate)
    {
      // Either receiver may be missing: the progress interface gets the value and the force flag,
      // while the event carries no data.
      if (progressUpdate != null)
        progressUpdate.ProgressUpdateDraw(pProgress, pForceUpdate);
      if (DrawProgressing != null)
        DrawProgressing();
    }

    //How big the current PDFContent should be when drawn.
    public BBRectangleF ClipRect
    {
      get
      {
        // Merges the persistent BaseClipRect with the per-draw rectangle in _tempClippy. An empty
        // one is ignored, and when both are set their overlap is returned, so a base spanning x 0
        // to 100 and a temporary rectangle spanning x 50 to 150 yield x 50 to 100.
        BBRectangleF cr = BaseClipRect;
        if (_tempClippy.IsEmpty)
        {
          return cr;
        }

        if (cr.IsEmpty)
        {
          return _tempClippy;
        }

        cr.Intersect(_tempClippy);
        return cr;
      }
    }

    /// <summary>
    /// The base stream this PDFContent was created with.
    /// </summary>
    public PDFContentStream BaseStream
    { get { return _baseStream; } }

    public DocObject DocObject
    { get { return _docObject; } }

    public bool IsDisposed
    { get { return _isDisposed; } }

    /// <summary>
    /// Parsed commands in drawing order. Drawing edits entries in place, changing CommandEnum and
    /// CommandData, so text runs, images and soft masks are prepared once and replayed directly on
    /// later draws.
    /// </summary>
    public List<GCommand> CommandList;

    internal ILargeImageTracker ImageTracker { get; }

    internal IImageCache ImageCache { get { return _imageCache; } }

    /// <summary>
    /// Transparency-group settings read by a parent's PageContentDraw. When FormGroupTransparency
    /// is set and either FormGroupIsolated is set or the parent's blend mode and opacity are not
    /// normal, this content is drawn into its own layer and then flattened onto the parent.
    /// </summary>
    public bool FormGroupTransparency;
    public bool FormGroupIsolated;
    public bool FormGroupKnockout;

    public bool HasGSSMask;

    public bool EnableBlending;
    /// <summary>
    /// Raised during drawing when an inline or stream image reports transparency; Dispose clears it
    /// together with EnableBlending.
    /// </summary>
    public bool HasTransparency;
    /// <summary>
    /// When set, every draw begins by calling InitialTileGraphicsState on the target.
    /// </summary>
    public bool HasPatternTiling;

    /// <summary>
    /// Applies the document's color override map and then dimming to the target's current fill and
    /// stroke colors, in the same order the FillColor and StrokeColor commands use in the draw
    /// loop. Colors without an override entry keep their value before dimming, and with neither
    /// feature active nothing is written.
    /// </summary>
    internal void Preprocess(APDFGraphics g, DrawParams pDrawParams)
    {
      var hasColorOverride = _doc != null && _doc.ColorOverride != null;
      if (pDrawParams.Dim || hasColorOverride)
      {
        var strokeColor = g.StrokeColor;
        var fillColor = g.FillColor;

        if (hasColorOverride)
        {
          BBColor color;

          if(_doc.ColorOverride.TryGetValue(fillColor, out color))
          {
            fillColor = color;
          }

          if (_doc.ColorOverride.TryGetValue(strokeColor, out color))
          {
            strokeColor = color;
          }
        }

        if (pDrawParams.Dim)
        {
          fillColor = DimColor(fillColor, pDrawParams.DimValue);
          strokeColor = DimColor(strokeColor, pDrawParams.DimValue);
        }

        g.FillColor = fillColor;
        g.StrokeColor = strokeColor;
      }
    }

    public int DrawProgress
    {
      get { return _drawProgress; }
    }

    public long LoadTime { get; set; }

    public long FirstDrawTime { get; set; }

    /// <summary>
    /// Draws every command with default parameters, no view rectangle and no pause hook.
    /// </summary>
    public bool Draw(APDFGraphics g, CancellationToken cancel, IDocumentProgressUpdate pProgressUpdate)
    {
      return Draw(g, BBRectangleF.Empty, cancel, pProgressUpdate, new DrawParams(), null);
    }

    public bool Draw(APDFGraphics g, BBRectangleF pRectangle, CancellationToken cancel, IDocumentProgressUpdate progressUpdate, DrawParams pDrawParams,
      IRenderServicePrioritySync pauseEvent = null)
    {
      // Every result other than Success, including Cancelled and the failure codes, becomes false.
      return DrawWithResult(g, pRectangle, cancel, progressUpdate, pDrawParams, pauseEvent) == DrawResult.Success;
    }

    /// <summary>
    /// Replays CommandList onto g and reports how the draw ended. Commands are taken in batches
    /// whose size depends on whether progress is reported. Each command is checked for cancellation
    /// or a closed document and dispatched on its CommandEnum, and an error in one command is
    /// reported without stopping the rest. Preparation commands rewrite themselves into drawable
    /// forms and step the index back by one, so the same slot runs again as its new kind. The
    /// graphics state is always restored to its saved starting point, even on an early return.
    /// </summary>
    public DrawResult DrawWithResult(APDFGraphics g, BBRectangleF pRectangle, CancellationToken cancel, IDocumentProgressUpdate progressUpdate, DrawParams pDrawParams,
      IRenderServicePrioritySync pauseEvent = null)
    {
      // The linked source combines the caller's token with the one Dispose cancels, and every
      // later check in this method reads the combined token.
      using (var linkedCancelSource = CancellationTokenSource.CreateLinkedTokenSource(_activeDrawCancellationTokenSource.Token, cancel))
      {
        cancel = linkedCancelSource.Token;
          bool ellipsedPath = false;
          _drawProgress = 0;
          if (cancel.IsCancellationRequested) return DrawResult.Cancelled;

          // The pause hook is called before any work, again before every command, and while
          // waiting on image builds, letting higher-priority work run first.
          if (pauseEvent != null)
          {
            pauseEvent.YieldToHigherPriorityTasks();
          }

          var tmpList = CommandList;
          if (tmpList == null)
          {
            return DrawResult.CommandListNullFailure;
          }
          bool drawImages = pDrawParams.DrawImages;
          bool drawDashPatternStroke = pDrawParams.DrawDashPatternStroke;
          // Chooses bicubic sampling when the initial scale is below the ratio of DPI to 72, and
          // nearest neighbour otherwise. At 144 DPI an initial scale of 1 gives 1 / 2 = 0.5, so
          // bicubic, while a scale of 3 gives 1.5, so nearest neighbour. Images marked Interpolate
          // switch to bicubic only while they draw and then return to this mode.
          var interpMode = g.InitialScale / (g.DPI / 72f) < 1.0f ? PDFInterpolationMode.HighQualityBicubic : PDFInterpolationMode.NearestNeighbor;

          // Records values that the _R variants of the line and color commands replace, so a
          // RecoverState command can put them back.
          RestoreState restoreState = new RestoreState();
          // Stack of open optional-content groups; the graphics object is told the whole stack
          // each time it changes.
          var ocList = new List<IOCGroup>();
          // Text-state commands handled in this draw; after a draw that is not cancelled, Drop is
          // called on each of them.
          var droppableTextCmds = new List<GCommand>();
          // This mode also governs plain fills outside text. It starts from the fill-antialiasing
          // preference unless smoothing is turned off, becomes AntiAlias inside a text object when
          // not printing, and returns to the preference at EndText.
          PDFSmoothingMode textSmoothingMode = PDFSmoothingMode.None;
          if (APreferences.Keg.FillAntialiasing && !pDrawParams.NoSmoothing)
            textSmoothingMode = PDFSmoothingMode.AntiAlias;

          bool useLineWeights = pDrawParams.UseLineWeights;

          // Only a non-empty override map counts. The graphics object is handed the document once
          // up front, and the color commands below also look each color up in the map.
          var colorOverride = _doc != null && _doc.ColorOverride != null && _doc.ColorOverride.Count > 0;
          if (colorOverride)
          {
            g.UpdateColorOverride(_doc);
          }

          // Image-only override mode turns text off on the given parameters. Each vector painting
          // case below then returns at once, leaving images, state changes and nested content to
          // draw.
          var colorOverrideImageOnly = _doc != null && pDrawParams.ColorOverrideImageOnly;
          if(colorOverrideImageOnly)
          {
            pDrawParams.DrawText = false;
          }

          if (HasPatternTiling)
          {
            g.InitialTileGraphicsState();
          }

          // Exists only for buffered surfaces. It is handed to the bitmap builder, which can draw
          // an image through it in indexed parts, and DidEarlyStripedDraw then tells the loop the
          // image is already on the surface. When it is null, images are converted and drawn only
          // after their bitmap is complete.
          var lid = LargeImageDraw.Create(g, pDrawParams, this, progressUpdate);

          // Read once; drawing rewrites entries but never adds or removes them, so the bound stays
          // valid for the whole loop.
          var tmpListCount = tmpList.Count;
          if (pDrawParams.Initialize)
          {
            // Printing uses no pixel offset and nearest-neighbour images unless it is a print
            // preview; screen drawing uses a half-pixel offset.
            if (g.IsPrinting)
            {
              g.PixelOffsetMode = PDFPixelOffsetMode.None;
              if (!g.IsPrintPreview)
              {
                interpMode = PDFInterpolationMode.NearestNeighbor;
              }
            }
            else
            {
              g.PixelOffsetMode = PDFPixelOffsetMode.Half;
            }
            if (pDrawParams.NoSmoothing)
              g.SmoothingMode = PDFSmoothingMode.None;
            else
              g.SmoothingMode = PDFSmoothingMode.AntiAlias;

            g.InterpolationMode = interpMode;
            // The progress receiver learns the total command count before the first report, and
            // that first report is forced.
            if (progressUpdate != null)
              progressUpdate.ProgressInitalize(tmpListCount);

            if (!cancel.IsCancellationRequested)
            {
              if (pauseEvent != null)
              {
                pauseEvent.YieldToHigherPriorityTasks();
              }
              this.ProgressUpdateDraw(progressUpdate, 0, true);
            }
          }

          // Saved before any clipping so the finally block can unwind every push, including pushes
          // left open by a skipped block or an early return.
          APDFGraphics.GSToken mainGs = g.SaveGS();
          try
          {
            //Clip to view
            if (!pDrawParams.NoClip)
            {
              if (!pRectangle.IsEmpty)
              {
                // Only a non-empty rectangle replaces the temporary clip. The finally block clears
                // it again, so a rectangle from one draw never carries into the next.
                _tempClippy = pRectangle;
              }

              BBRectangleF clipRect = ClipRect;
              // The rectangle clip is applied only when this content belongs to a page; forms,
              // patterns and glyphs start from the default clip.
              if (!clipRect.IsEmpty && _docObject is Page)
              {
                g.InitializeClip(clipRect);
              }
              else
              {
                g.InitializeClip();
              }
            }

            GCommandBound gCommandBound;
            ClippingEnum clipEnum = ClippingEnum.None;
            PDFSmoothingMode smoothingMode = pDrawParams.NoSmoothing ? PDFSmoothingMode.None : PDFSmoothingMode.AntiAlias;
            // Checked after clipping is set up, so a content disposed meanwhile ends here with
            // NullContentFailure while the finally block still restores the state.
            if (_isDisposed)
            {
              return DrawResult.NullContentFailure;
            }
            // Base matrix for pattern fills: a copy of the starting transform, to which only the
            // CGMatrix commands whose CommandData[1] flag is true are prepended.
            var ctm = g.Transform.Clone();
            droppableTextCmds.Clear();

            // Batch size between progress reports. With no receiver all commands form one batch;
            // otherwise it is a tenth of the count, at least 1 and at most 100. For 250 commands
            // that is 25, for 5 it is 1, and for 5000 the tenth is 500, so the size stays 100.
            int updateCount = 100;
            if (progressUpdate == null)
            {
              updateCount = tmpListCount;
            }
            else if (tmpListCount / 10 < 100)
            {
              updateCount = tmpListCount / 10;
              if (updateCount <= 0)
                updateCount = 1;
            }

            var dim = pDrawParams.Dim;
            var dimValue = pDrawParams.DimValue;

            GCommand lastgCommand = null;
            int updateTarget = 0;
            // The outer loop only marks batch ends for progress. The index advances inside the
            // inner loop, which may also move it forward to skip blocks or back by one to
            // reprocess a rewritten command.
            for (int cc = 0; cc < tmpListCount; )
            {
              updateTarget = Math.Min(updateTarget + updateCount, tmpListCount);

              _drawProgress = cc;
              for (; cc < updateTarget; cc++)
              {
                // _doc can be null for forms, so IsClosed is read only when it is set.
                if (cancel.IsCancellationRequested || (_doc != null && _doc.IsClosed))
                  return DrawResult.Cancelled;

                if (pauseEvent != null)
                {
                  pauseEvent.YieldToHigherPriorityTasks();
                }

                try
                {
                  lastgCommand = tmpList[cc];
                  switch (lastgCommand.CommandEnum)
                  {
                    // Graphics state ops
                    case GCommandEnum.PushGS:
                      {
                        // A bounded push whose bounds miss the render area starts an invisible
                        // block. FindPopCmd with pAfterPop true returns the matching PopGS itself,
                        // and the loop increment steps past it, so neither the push nor its pop
                        // runs.
                        var gCommandBoundNoOp = lastgCommand as GCommandBound;
                        if (gCommandBoundNoOp != null)
                        {
                          if (!gCommandBoundNoOp.IntersectsWith(g.RenderBounds))
                          {
                            cc = FindPopCmd(g, droppableTextCmds, tmpList, cc + 1, true);
                            break;
                          }
                        }

                        // The variants with text also save the text state, which a later PopText
                        // restores.
                        switch ((GSCloneEnum)lastgCommand.CommandData[0])
                        {
                          case GSCloneEnum.Matrix:
                          case GSCloneEnum.Full:
                            g.PushGS((GSCloneEnum)lastgCommand.CommandData[0]);
                            break;
                          case GSCloneEnum.MatrixwText:
                          case GSCloneEnum.FullwText:
                            g.PushGS((GSCloneEnum)lastgCommand.CommandData[0]);
                            g.PushTextState();
                            break;
                        }
                        break;
                      }

                    case GCommandEnum.PopGS:
                      g.PopGS();
                      break;

                    case GCommandEnum.PopText:
                      g.PopTextState();
                      break;

                    // Clip ops
                    case GCommandEnum.ClipNonZeroWinding:
                      // Clip operators only set a pending clip mode; the next path command applies
                      // it and clears it.
                      clipEnum = ClippingEnum.NonZeroWinding;
                      break;
                    case GCommandEnum.ClipOddEven:
                      clipEnum = ClippingEnum.OddEven;
                      break;

                    case GCommandEnum.PDFPathBuilder:
                      // CommandData[0] is a path builder, optionally with a transform in
                      // CommandData[1]. When UpdateCommand reports a rewrite, the slot runs again
                      // in its new form; a missing path drops the command.
                      var pdfPath = lastgCommand.CommandData[0] as PDFPath;
                      if (pdfPath != null)
                      {
                        if (lastgCommand.CommandData.Length > 1)
                          pdfPath.Transform((float[])lastgCommand.CommandData[1]);
                        if (pdfPath.UpdateCommand(g, lastgCommand))
                          cc--;
                      }
                      else
                      {
                        //Issue 55531: this hits when not supporting a shading-pattern in an shading-op
                        lastgCommand.Drop();
                      }
                      break;

                    // path ops
                    case GCommandEnum.Noop:
                      // A path that paints nothing and only carries a pending clip. If its bounds
                      // miss the render area, nothing up to the enclosing pop can show. FindPopCmd
                      // with pAfterPop false then returns the slot before the PopGS, so the loop
                      // increment lands on the pop, which still runs.
                      gCommandBound = lastgCommand as GCommandBound;
                      if (clipEnum != ClippingEnum.None && !gCommandBound.IntersectsWith(g.RenderBounds))
                      {
                        clipEnum = ClippingEnum.None;
                        cc = FindPopCmd(g, droppableTextCmds, tmpList, cc, false);
                        break;
                      }
                      // With no pending clip, UpdateClipping does nothing.
                      UpdateClipping(g, lastgCommand.CommandData[0] as IPDFGraphicsPath, clipEnum);
                      clipEnum = ClippingEnum.None;
                      break;
                    case GCommandEnum.NoopRect:
                      gCommandBound = lastgCommand as GCommandBound;
                      if (clipEnum != ClippingEnum.None && !gCommandBound.IntersectsWith(g.RenderBounds))
                      {
                        clipEnum = ClippingEnum.None;
                        cc = FindPopCmd(g, droppableTextCmds, tmpList, cc, false);
                        break;
                      }
                      UpdateClipping(g, (BBRectangleF)lastgCommand.CommandData[0], clipEnum);
                      clipEnum = ClippingEnum.None;
                      break;
                    case GCommandEnum.Stroke:
                      {
                        if (colorOverrideImageOnly)
                          break;
                        var path = lastgCommand.CommandData[0] as IPDFGraphicsPath;
                        g.DrawPath(path);
                        // A stroked path can also carry the pending clip, which applies after
                        // painting.
                        UpdateClipping(g, path, clipEnum);
                        clipEnum = ClippingEnum.None;
                        break;
                      }

                    case GCommandEnum.StrokeLine:
                      {
                        if (colorOverrideImageOnly)
                          break;
                        var strokeLine = (PDFPathStruct)lastgCommand.CommandData[0];
                        g.DrawLine(strokeLine.X1, strokeLine.Y1, strokeLine.X2, strokeLine.Y2);
                        clipEnum = ClippingEnum.None;
                      }
                      break;
                    case GCommandEnum.StrokeDot:
                      {
                        if (colorOverrideImageOnly)
                          break;
                        var strokeDot = (PDFPathStruct)lastgCommand.CommandData[0];
                        // Draws a dot as a vertical line one device unit long: with a transform
                        // scale of 4 the length is 1 / 4 = 0.25, and a zero scale falls back to 1.
                        float scale = GraphicUtil.GetScale(g.Transform);
                        var length = scale != 0 ? 1 / scale : 1.0f;
                        g.DrawLine(strokeDot.X1, strokeDot.Y1, strokeDot.X2, strokeDot.Y1 + length);
                        clipEnum = ClippingEnum.None;
                      }
                      break;
                    case GCommandEnum.StrokeRect:
                      {
                        if (colorOverrideImageOnly)
                          break;
                        var strokeRect = (BBRectangleF)lastgCommand.CommandData[0];
                        g.DrawRectangle(strokeRect);
                        // Rectangles apply a pending clip through the rectangle overload, which
                        // widens slivers thinner than a device pixel.
                        if (clipEnum == ClippingEnum.None)
                          break;
                        UpdateClipping(g, strokeRect, clipEnum);
                        clipEnum = ClippingEnum.None;
                      }
                      break;
                    case GCommandEnum.Fill:
                      {
                        if (colorOverrideImageOnly)
                          break;
                        var path = lastgCommand.CommandData[0] as IPDFGraphicsPath;
                        // Fills use the text smoothing mode and then return to the general one;
                        // printing leaves the smoothing mode untouched.
                        if (!g.IsPrinting) g.SmoothingMode = textSmoothingMode;
                        g.FillPath(path);
                        if (!g.IsPrinting) g.SmoothingMode = smoothingMode;
                        UpdateClipping(g, path, clipEnum);
                        clipEnum = ClippingEnum.None;
                        break;
                      }
                    case GCommandEnum.FillStroke:
                      {
                        if (colorOverrideImageOnly)
                          break;
                        var path = lastgCommand.CommandData[0] as IPDFGraphicsPath;
                        if (!g.IsPrinting) g.SmoothingMode = textSmoothingMode;
                        g.FillPath(path);
                        if (!g.IsPrinting) g.SmoothingMode = smoothingMode;
                        g.DrawPath(path);
                        UpdateClipping(g, path, clipEnum);
                        clipEnum = ClippingEnum.None;
                        break;
                      }
                    case GCommandEnum.FillRect:
                      {
                        if (colorOverrideImageOnly)
                          break;
                        var rect = (BBRectangleF)lastgCommand.CommandData[0];
                        if (!g.IsPrinting) g.SmoothingMode = textSmoothingMode;
                        // Widens a too-thin rectangle to the minimum device width so it still
                        // shows.
                        rect = InflateToMinimumRectangleWidth(g, rect);
                        g.FillRectangle(rect);
                        if (!g.IsPrinting) g.SmoothingMode = smoothingMode;
                        if (clipEnum == ClippingEnum.None)
                          break;
                        UpdateClipping(g, rect, clipEnum);
                        clipEnum = ClippingEnum.None;
                      }
                      break;
                    case GCommandEnum.FillStrokeRect:
                      {
                        if (colorOverrideImageOnly)
                          break;
                        var rect = (BBRectangleF)lastgCommand.CommandData[0];
                        float scale = GraphicUtil.GetScale(g.Transform);
                        // This is the same widening as InflateToMinimumRectangleWidth, done
                        // inline. Only the height is raised if it is below the minimum, otherwise
                        // the width, and the rectangle stays centred. With a minimum width of 1, a
                        // scale of 2 gives 0.5, so a height of 0.2 moves Y by (0.2 - 0.5) / 2 =
                        // -0.15 and becomes 0.5.
                        var minLength = scale != 0 ? g.MinimumRectangleWidth / scale : 1.0f;
                        if (!g.IsPrinting) g.SmoothingMode = textSmoothingMode;
                        if (rect.Height < minLength)
                        {
                          rect.Y += (rect.Height - minLength) / 2f;
                          rect.Height = minLength;
                        }
                        else if (rect.Width < minLength)
                        {
                          rect.X += (rect.Width - minLength) / 2f;
                          rect.Width = minLength;
                        }
                        g.FillRectangle(rect);
                        g.DrawRectangle(rect);
                        if (!g.IsPrinting) g.SmoothingMode = smoothingMode;
                        if (clipEnum == ClippingEnum.None)
                          break;
                        UpdateClipping(g, rect, clipEnum);
                        clipEnum = ClippingEnum.None;
                      }
                      break;
                    case GCommandEnum.FillPattern:
                      {
                        if (colorOverrideImageOnly)
                          break;
                        // Lets the target pick up blend and opacity changes before the pattern
                        // paints. The pattern gets ctm, the starting transform plus any flagged
                        // CGMatrix steps, as its base.
                        g.DoTransparencyChange();
                        var path = lastgCommand.CommandData[0] as IPDFGraphicsPath;
                        var pat = lastgCommand.CommandData[1] as APattern;
                        pat.FillPath(g, ctm, path, dim, dimValue, cancel);

                        UpdateClipping(g, path, clipEnum);
                        clipEnum = ClippingEnum.None;
                        break;
                      }
                    case GCommandEnum.FillStrokePattern:
                      {
                        if (colorOverrideImageOnly)
                          break;
                        g.DoTransparencyChange();
                        var path = lastgCommand.CommandData[0] as IPDFGraphicsPath;
                        var pat = lastgCommand.CommandData[1] as APattern;
                        pat.FillPath(g, ctm, path, dim, dimValue, cancel);
                        g.DrawPath(path);
                        UpdateClipping(g, path, clipEnum);
                        clipEnum = ClippingEnum.None;
                        break;
                      }
                    case GCommandEnum.FillPatternRect:
                      {
                        if (colorOverrideImageOnly)
                          break;
                        g.DoTransparencyChange();
                        var rect = (BBRectangleF)lastgCommand.CommandData[0];
                        APattern pat = lastgCommand.CommandData[1] as APattern;
                        float scale = GraphicUtil.GetScale(g.Transform);
                        var minLength = scale != 0 ? g.MinimumRectangleWidth / scale : 1.0f;
                        if (rect.Height < minLength)
                        {
                          rect.Y += (rect.Height - minLength) / 2f;
                          rect.Height = minLength;
                        }
                        else if (rect.Width < minLength)
                        {
                          rect.X += (rect.Width - minLength) / 2f;
                          rect.Width = minLength;
                        }
                        // Rectangle pattern fills go through a temporary path that is disposed
                        // right after the fill.
                        var path = g.CreateGraphicsPath();
                        path.AddRectangle(rect);
                        pat.FillPath(g, ctm, path, dim, dimValue, cancel);
                        path.Dispose();
                        if (clipEnum == ClippingEnum.None)
                          break;
                        UpdateClipping(g, rect, clipEnum);
                        clipEnum = ClippingEnum.None;
                      }
                      break;
                    case GCommandEnum.FillStrokePatternRect:
                      {
                        if (colorOverrideImageOnly)
                          break;
                        g.DoTransparencyChange();
                        var rect = (BBRectangleF)lastgCommand.CommandData[0];
                        APattern pat = lastgCommand.CommandData[1] as APattern;
                        float scale = GraphicUtil.GetScale(g.Transform);
                        var minLength = scale != 0 ? g.MinimumRectangleWidth / scale : 1.0f;
                        if (rect.Height < minLength)
                        {
                          rect.Y += (rect.Height - minLength) / 2f;
                          rect.Height = minLength;
                        }
                        else if (rect.Width < minLength)
                        {
                          rect.X += (rect.Width - minLength) / 2f;
                          rect.Width = minLength;
                        }
                        var path = g.CreateGraphicsPath();
                        path.AddRectangle(rect);
                        pat.FillPath(g, ctm, path, dim, dimValue, cancel);
                        path.Dispose();
                        g.DrawRectangle(rect);
                        if (clipEnum == ClippingEnum.None)
                          break;
                        UpdateClipping(g, rect, clipEnum);
                        clipEnum = ClippingEnum.None;
                      }
                      break;
                    case GCommandEnum.Shade:
                      {
                        if (colorOverrideImageOnly)
                          break;
                        APattern pat = lastgCommand.CommandData[0] as APattern;
                        // A shading fills the whole current clip area, and this call gets no
                        // cancellation token.
                        var path = g.ClipBounds;
                        pat.FillPath(g, ctm, path, dim, dimValue);
                        clipEnum = ClippingEnum.None;
                      }
                      break;

                    // text ops
                    case GCommandEnum.BeginText:
                      {
                        // Inside a text object fills are antialiased unless printing.
                        g.CurrentTextState.BeginText();
                        textSmoothingMode = g.IsPrinting ? PDFSmoothingMode.None : PDFSmoothingMode.AntiAlias;
                        break;
                      }

                    case GCommandEnum.EndText:
                      {
                        // A text clip gathered during the object is applied when the object ends.
                        if (g.CurrentTextState.WorkingClipPath != null)
                        {
                          g.IntersectClip(g.CurrentTextState.WorkingClipPath);
                        }
                        PDFTextState ts = g.CurrentTextState;
                        ts.EndText();
                        textSmoothingMode = APreferences.Keg.FillAntialiasing && !pDrawParams.NoSmoothing ? PDFSmoothingMode.AntiAlias : PDFSmoothingMode.None;
                      }
                      break;

                    // Character spacing, word spacing, scaling, font, render mode and rise
                    // commands are collected for Drop after the draw; TextLeading is not
                    // collected.
                    case GCommandEnum.TextCharSpace:
                      {
                        PDFTextState ts = g.CurrentTextState;
                        ts.CharSpace = (float)lastgCommand.CommandData[0];
                        droppableTextCmds.Add(lastgCommand);
                        break;
                      }

                    case GCommandEnum.TextWordSpace:
                      {
                        PDFTextState ts = g.CurrentTextState;
                        ts.WordSpace = (float)lastgCommand.CommandData[0];
                        droppableTextCmds.Add(lastgCommand);
                        break;
                      }

                    case GCommandEnum.TestHorizScale:
                      {
                        PDFTextState ts = g.CurrentTextState;
                        ts.Scale = (float)lastgCommand.CommandData[0];
                        droppableTextCmds.Add(lastgCommand);
                        break;
                      }

                    case GCommandEnum.TextLeading:
                      {
                        PDFTextState ts = g.CurrentTextState;
                        ts.Leading = (float)lastgCommand.CommandData[0];
                        break;
                      }

                    case GCommandEnum.TextFontSizeLoad:
                      {
                        PDFTextState ts = g.CurrentTextState;
                        var fs = (float)lastgCommand.CommandData[0];
                        var fontId = lastgCommand.CommandData[1] as string;

                        // The font is looked up by the resource name in CommandData[1] for this
                        // owner object each time the command runs. A null result is stored, and
                        // later text commands then drop themselves.
                        var pdfFont = _doc.FontCatalog.Load(_docObject, fontId, false, false);
                        ts.PDFFont = pdfFont;
                        ts.FontSize = fs;
                        droppableTextCmds.Add(lastgCommand);
                        break;
                      }

                    case GCommandEnum.TextRenderMode:
                      {
                        PDFTextState ts = g.CurrentTextState;
                        ts.Render = (int)lastgCommand.CommandData[0];
                        droppableTextCmds.Add(lastgCommand);
                        break;
                      }

                    case GCommandEnum.TextRise:
                      {
                        PDFTextState ts = g.CurrentTextState;
                        ts.Rise = (float)lastgCommand.CommandData[0];
                        droppableTextCmds.Add(lastgCommand);
                        break;
                      }

                    // A string show is turned into ShowTextH, ShowTextV or SkipTextH, or dropped,
                    // using the current text state. The optional pattern comes from a CSPattern in
                    // CommandData[1].
                    case GCommandEnum.TextTj:
                      {
                        var pdfString = lastgCommand.CommandData[0] as PDFString;

                        APattern pat = lastgCommand.CommandData.Length > 1 && lastgCommand.CommandData[1] is CSPattern ?
                          (lastgCommand.CommandData[1] as CSPattern).Pattern : null;
                        ProcessTextCommand(lastgCommand, g.CurrentTextState, pdfString, pat);
                        // Need to process command again
                        cc--;
                        break;
                      }

                    // Same conversion as TextTj, for an array that mixes strings and spacing
                    // numbers.
                    case GCommandEnum.TextTJ:
                      {
                        var pdfArray = lastgCommand.CommandData[0] as PDFArray;

                        APattern pat = lastgCommand.CommandData.Length > 1 && lastgCommand.CommandData[1] is CSPattern ?
                          (lastgCommand.CommandData[1] as CSPattern).Pattern : null;
                        ProcessTextCommand(lastgCommand, g.CurrentTextState, pdfArray, pat);
                        cc--;
                        break;
                      }

                    case GCommandEnum.ShowTextCommand:
                      // Pre-built text items draw themselves, given the dim flag.
                      var sTCmd = lastgCommand.CommandData[0] as ParseCommandItemTextEdit;
                      sTCmd.Draw(g, cancel, dim);
                      break;

                    case GCommandEnum.ShowTextH:
                      {
                        if (!pDrawParams.DrawText) break;
                        // Only the matrix is pushed, since the text state is moved directly once
                        // the run ends.
                        g.PushGS(GSCloneEnum.Matrix);
                        var average = 0f;
                        var lastValue = 0f;
                        var displacement = 0f;

                        try
                        {
                          var textItems = lastgCommand.CommandData[0] as ShowTextChar[];
                          var scaleX = (float)lastgCommand.CommandData[1];
                          var scaleY = (float)lastgCommand.CommandData[2];
                          var rise = (float)lastgCommand.CommandData[3];
                          var mode = (int)lastgCommand.CommandData[4];
                          displacement = (float)lastgCommand.CommandData[5];
                          var pat = (APattern)lastgCommand.CommandData[6];
                          // Glyph space is the text matrix followed by font-size scaling, with
                          // rise as a vertical offset; scaleX already includes horizontal scaling.
                          g.MultiplyTransform(g.CurrentTextState.TM);
                          var mx = new BBMatrix(scaleX, 0, 0, scaleY, 0, rise);
                          g.MultiplyTransform(mx);
                          var invScaleX = 1 / scaleX;
                          for (int i = 0; i < textItems.Length; i++)
                          {
                            var charStats = textItems[i];
                            // Moves by the previous glyph's advance plus this glyph's spacing.
                            // These are in text space, but the transform already carries scaleX,
                            // so they are divided by it; with scaleX 12 an advance of 6 moves 0.5
                            // glyph units. The text processing here routes a zero scaleX to
                            // SkipTextH, so the division never uses 0.
                            g.TranslateTransform((charStats.Spacing + lastValue) * invScaleX, 0);
                            // average sums every spacing and advance, so after two glyphs with
                            // advances 6 and 5 and no adjustments it is 11. The text state moves
                            // by that total plus the trailing displacement once the run ends.
                            average += charStats.Spacing;
                            var glyph = charStats.Glyph as IGlyphDrawable;
                            if (glyph != null)
                            {
                              DrawGlyph(glyph, g, cancel, average, mx, mode, dim, dimValue, pat, ctm, _imageCache);
                            }
                            lastValue = charStats.Offset;
                            average += lastValue;
                          }
                        }
                        finally
                        {
                          // Runs even if a glyph fails, so the matrix push is undone and the text
                          // position still advances by the whole run.
                          g.PopGS();
                          average += displacement;
                          g.CurrentTextState.TextTranslate(average, 0);
                        }
                      }
                      break;

                    case GCommandEnum.SkipTextH:
                      {
                        // Used for invisible or zero-scale runs: only the text position moves.
                        var adjustIfShowingText = (float)lastgCommand.CommandData[0];
                        // Move by show text offset without showing text
                        g.CurrentTextState.TextTranslate(adjustIfShowingText, 0);
                        break;
                      }

                    case GCommandEnum.ShowTextV:
                      {
                        if (!pDrawParams.DrawText) break;
                        var textItems = lastgCommand.CommandData[0] as ShowTextCharVertical[];
                        var scaleX = (float)lastgCommand.CommandData[1];
                        var scaleY = (float)lastgCommand.CommandData[2];
                        var rise = (float)lastgCommand.CommandData[3];
                        var mode = (int)lastgCommand.CommandData[4];
                        var displacement = (float)lastgCommand.CommandData[5];
                        var pat = (APattern)lastgCommand.CommandData[6];

                        // Vertical runs move the graphics transform and the text state together,
                        // glyph by glyph.
                        g.PushGS(GSCloneEnum.Matrix);
                        try
                        {
                          g.MultiplyTransform(g.CurrentTextState.TM);
                          for (int i = 0; i < textItems.Length; i++)
                          {
                            var charStats = textItems[i];
                            g.TranslateTransform(0, charStats.Spacing);
                            // Vertical runs move the text state glyph by glyph. Spacing and
                            // Displacement are in text space, so the text state moves by the same
                            // amount as the graphics transform, which is already in text space.
                            g.CurrentTextState.TextTranslate(0, charStats.Spacing);
                            // Places the glyph at its vertical origin: the font offsets are scaled
                            // by the scale factors and added to the translation, and rise is added
                            // vertically.
                            var mx = new BBMatrix(scaleX, 0, 0, scaleY, charStats.OffsetX * scaleX, rise + charStats.OffsetY * scaleY);
                            g.MultiplyTransform(mx);
                            var glyph = charStats.Glyph as IGlyphDrawable;
                            if (glyph != null)
                            {
                              DrawGlyph(glyph, g, cancel, 0, mx, mode, dim, dimValue, pat, ctm, _imageCache);
                            }
                            // Inverting and applying mx undoes the glyph placement, so the next
                            // glyph starts from the running text position rather than from this
                            // glyph's origin.
                            mx.Invert();
                            g.MultiplyTransform(mx);
                            g.TranslateTransform(0, charStats.Displacement);
                            g.CurrentTextState.TextTranslate(0, charStats.Displacement);
                          }
                        }
                        finally
                        {
                          g.PopGS();
                          // Trailing adjustment from the array form; the string form passes 0.
                          g.CurrentTextState.TextTranslate(0, displacement);
                        }
                        break;
                      }

                    // inline images
                    case GCommandEnum.ImageBI:
                    case GCommandEnum.ImageBIPattern:
                      // An inline image is decoded once into a bitmap that replaces its data in
                      // CommandData[0], and the command becomes a put-image kind. Analytics sit at
                      // index 2, or 3 for the pattern kind, and an optional point transform sits
                      // at index 3, or 4.
                      using (var inlineImage = new PDFInlineImage(_docObject, lastgCommand.CommandData[0] as PDFInlineImageData))
                      {
                        var bounds = (BBRectangleF)lastgCommand.CommandData[1];
                        // Built without the striped drawer and with no cancellation.
                        var ibi = g.PDFGraphicsFactory.CreateRenderableBitmapBuilder(_imageCache, ImageTracker, null, CancellationToken.None, false).GetImage(inlineImage, true);
                        if (ibi != null)
                        {
                          if (inlineImage.ImageMask)
                            ibi.InitalizeImageMask(false);
                          lastgCommand.CommandData[0] = ibi;
                          if (!HasTransparency && inlineImage.HasTransparencyInline())
                          {
                            HasTransparency = true;
                          }
                          switch (lastgCommand.CommandEnum)
                          {
                            case GCommandEnum.ImageBI:
                              lastgCommand.CommandEnum = GCommandEnum.PutADrawImage;
                              ((ImageCommandAnalytics)lastgCommand.CommandData[2]).InlineImage = true;
                              ((ImageCommandAnalytics)lastgCommand.CommandData[2]).ImageType = inlineImage.PDFStream.GetFilterForAnalytics(_doc);
                              if (lastgCommand.CommandData.Length > 3)
                                ibi.TransformPoints((float[])lastgCommand.CommandData[3]);
                              break;
                            case GCommandEnum.ImageBIPattern:
                              // A pattern-filled inline image keeps its pattern only when it is a
                              // colored image mask; otherwise it draws as a plain image.
                              lastgCommand.CommandEnum = ibi.IsImageMaskColor ? GCommandEnum.PutADrawImagePattern : GCommandEnum.PutADrawImage;
                              ((ImageCommandAnalytics)lastgCommand.CommandData[3]).InlineImage = true;
                              ((ImageCommandAnalytics)lastgCommand.CommandData[3]).ImageType = inlineImage.PDFStream.GetFilterForAnalytics(_doc);
                              if (lastgCommand.CommandData.Length > 4)
                                ibi.TransformPoints((float[])lastgCommand.CommandData[4]);
                              break;
                          }
                          // Page statistics record the image bounds and bitmap size.
                          if (_page != null)
                          {
                            _page.ImageData.AddImage(bounds);
                            _page.TotalImageSizeAdd(ibi, bounds);
                          }
                          // Need to process put an image command again
                          cc--;
                        }
                        else
                        {
                          lastgCommand.CommandEnum = GCommandEnum.DroppedCommand; //By dropping the command, we avoid additional testing for bad images.
                        }
                      }
                      break;

                    // image ops
                    case GCommandEnum.ImageDo:
                    case GCommandEnum.ImageDoPattern:
                      var pdfStream = lastgCommand.CommandData[0] as PDFStream;
                      // Analytics sit at CommandData[2] for plain images and at [3] for the
                      // pattern kind, whose [2] holds the pattern.
                      var imgAnalysisIndex = lastgCommand.CommandEnum == GCommandEnum.ImageDo ? 2 : 3;
                      var imgAnalysis = (ImageCommandAnalytics)lastgCommand.CommandData[imgAnalysisIndex];

                      var wasJustBuilt = false;
                      // Resets the striped drawer for this command and gives it the command's
                      // point transform.
                      if (lid != null)
                        lid.SetElements(lastgCommand);
                      // Gets the bitmap from the shared cache by cross-reference pointer. The
                      // factory runs only when the cache has to build the bitmap, and it sets
                      // wasJustBuilt, which decides below whether the result is cloned.
                      Task<IRenderableBitmap> imageBuilderTask = _imageCache.GetCachedBitmap(_doc, pdfStream.PDFXRefPtr, g.PDFGraphicsFactory, () =>
                      {
                        wasJustBuilt = true;
                        var pdfImg = new PDFImage(_docObject, pdfStream);
                        var pdfBitmap = g.PDFGraphicsFactory.CreateRenderableBitmapBuilder(_imageCache, ImageTracker, lid, cancel, true).GetImage(pdfImg, true);
                        if (pdfBitmap != null)
                        {
                          // A bitmap finished after the document started closing is discarded and
                          // null is returned, which drops the command.
                          if (_doc.IsClosing || _doc.IsClosed)
                          {
                            pdfBitmap.Dispose();
                            pdfImg.Dispose();
                            return null;
                          }
                          // Image masks get InitalizeImageMask with a flag that is true only on a
                          // first draw when none of the kinds listed in CheckForDrawCommand comes
                          // before this slot, and the slot is among the first ten.
                          if (pdfImg.ImageMask)
                            pdfBitmap.InitalizeImageMask(pDrawParams.FirstDraw && CheckForDrawCommand(cc, tmpList));

                          if (_trackResouces && ImageTracker != null)
                          {
                            ImageTracker.ResourceAdd(pdfStream.PDFXRefPtr);
                            pdfImg.AddResourceMask(ImageTracker);
                          }

                          if (pdfImg.HasTransparencyNotIL(pdfBitmap))
                            HasTransparency = true;
                        }
                        pdfImg.Dispose();
                        return pdfBitmap;
                      }, _page);
                      // Polls every 25 ms so cancellation and the pause hook stay responsive while
                      // the image builds. A cancelled wait leaves the switch, and the draw then
                      // ends as Cancelled.
                      while (!imageBuilderTask.Wait(25))
                      {
                        if (cancel.IsCancellationRequested)
                          break;

                        if (pauseEvent != null)
                        {
                          pauseEvent.YieldToHigherPriorityTasks();
                        }
                      }
                      if (cancel.IsCancellationRequested)
                      {
                        break;
                      }
                      // If the command has already become a put-image kind while the build ran, it
                      // is simply run again in that form.
                      if (lastgCommand.CommandEnum == GCommandEnum.PutADrawImage
                          || lastgCommand.CommandEnum == GCommandEnum.PutADrawImagePattern)
                      {
                        // Need to process put an image command again
                        cc--;
                        break;
                      }

                      var pdfBmp = imageBuilderTask.Result;
                      var bboxF = (BBRectangleF)lastgCommand.CommandData[1];

                      // A bitmap that came from the cache is cloned, and the clone is what this
                      // command stores; only a bitmap built by this call is stored directly.
                      if (pdfBmp != null && !wasJustBuilt)
                      {
                        pdfBmp = pdfBmp.Clone();
                      }
                      if (pdfBmp != null)
                      {
                        var pdfImage = new PDFImage(_doc, pdfStream);
                        pdfImage.ParseWidth();
                        pdfImage.ParseHeight();
                        // A soft mask or mask whose pixel size is larger than the image in either
                        // direction is flagged in the analytics as a large mask.
                        var smask = _doc.GetXRefItem(pdfStream["SMask"]) as PDFStream;
                        if (smask != null)
                        {
                          var pdfSMask = new PDFImage(_doc, smask);
                          pdfSMask.ParseWidth();
                          pdfSMask.ParseHeight();
                          if (pdfSMask.Width > pdfImage.Width || pdfSMask.Height > pdfImage.Height)
                          {
                            imgAnalysis.LargeMask = true;
                          }
                          pdfSMask.Dispose();
                        }
                        var mask = _doc.GetXRefItem(pdfStream["Mask"]) as PDFStream;
                        if (mask != null)
                        {
                          var pdfMask = new PDFImage(_doc, mask);
                          pdfMask.ParseWidth();
                          pdfMask.ParseHeight();
                          if (pdfMask.Width > pdfImage.Width || pdfMask.Height > pdfImage.Height)
                          {
                            imgAnalysis.LargeMask = true;
                          }
                          pdfMask.Dispose();
                        }
                        pdfImage.Dispose();
                        imgAnalysis.ImageType = pdfStream.GetFilterForAnalytics(_doc);

                        // Stores the bitmap in CommandData[0] and converts the command to a
                        // put-image kind.
                        LargeImageDraw.Initalize(lid, lastgCommand, pdfBmp);
                        if (_page != null)
                        {
                          _page.ImageData.AddImage(bboxF);
                          _page.TotalImageSizeAdd(pdfBmp, bboxF);
                        }
                        //If the larger image draw already happened, we stop processing this command here.
                        if (lid != null && lid.DidEarlyStripedDraw)
                          break;
                        //if we didnt draw for some reason, we need to have the command process again.
                        cc--;
                      }
                      else
                      {
                        lastgCommand.CommandEnum = GCommandEnum.DroppedCommand; //By dropping the command, we avoid additional testing for bad images.
                      }
                      break;

                    case GCommandEnum.PutADrawImage:
                      if (!drawImages) break;
                      var ibmp = lastgCommand.CommandData[0] as IRenderableBitmap;
                      // Images asking for interpolation draw with bicubic sampling, and the loop's
                      // mode is restored afterwards.
                      if (ibmp.Interpolate)
                        g.InterpolationMode = PDFInterpolationMode.HighQualityBicubic;

                      // A colored image mask paints with the current fill color.
                      if (ibmp.IsImageMaskColor)
                      {
                        ibmp.SetImageMaskColor(g.FillColor, g.IsPrinting);
                      }
                      // When printing, a solid axis-aligned image is filled as a rectangle
                      // instead. Otherwise it is drawn with a progress callback, dimmed when
                      // requested.
                      if (!TryDrawImageAsRectangle(g, ibmp, dim, dimValue))
                      {
                        if (dim)
                          g.DrawImage(ibmp, (int)dimValue, () => this.ProgressUpdateDraw(progressUpdate, this._drawProgress, true), cancel);
                        else
                          g.DrawImage(ibmp, () => this.ProgressUpdateDraw(progressUpdate, this._drawProgress, true), cancel);
                      }
                      if (ibmp.Interpolate)
                        g.InterpolationMode = interpMode;
                      break;

                    case GCommandEnum.PutADrawImagePattern:
                      {
                        if (colorOverrideImageOnly) break;
                        var bitmap = lastgCommand.CommandData[0] as IRenderableBitmap;
                        if (bitmap.Interpolate)
                          g.InterpolationMode = PDFInterpolationMode.HighQualityBicubic;
                        g.DoTransparencyChange();

                        // A pattern-filled image mask: the pattern is painted into a layer the
                        // size of the bitmap's path bounds, the bitmap is applied as a mask, and
                        // the layer is flattened back. If no layer can be made, nothing is drawn.
                        var pat = lastgCommand.CommandData[2] as APattern;
                        var path = bitmap.GetPath(g);
                        var rect = path.GetBounds();
                        var gLayer = g.NewGraphicsLayer(rect, false);
                        if (gLayer != null)
                        {
                          var cr = g.ReClip(rect);
                          // inverseCTM combines the current transform with the inverse of the
                          // pattern base matrix. patternMatrix maps the reclipped area, expressed
                          // in that space, onto the layer's background rectangle.
                          var inverseCTM = BBMatrix.Multiply(g.Transform, BBMatrix.Invert(ctm));
                          var patternMatrix = new BBMatrix(PDFRectangle.RectangleToPoints(cr, false, inverseCTM), gLayer.BackgroundRectangle);
                          pat.FillPath(gLayer, patternMatrix, inverseCTM, path, dim, dimValue, cancel);
                          if (bitmap.IsImageMaskColor)
                          {
                            bitmap.SetLayerMaskColor();
                          }
                          gLayer.DrawMask(bitmap);
                          g.FlatenLayer(gLayer, rect);
                          gLayer.Dispose(true);
                        }
                        path.Dispose();
                        clipEnum = ClippingEnum.None;
                        if (bitmap.Interpolate)
                          g.InterpolationMode = interpMode;
                      }
                      break;

                    // color ops
                    case GCommandEnum.LineWidth_R:
                      // The _R variants store the current value in restoreState, only the first
                      // time since the last RecoverState, and then apply the new value like the
                      // plain command.
                      if (!restoreState.IsLineWidthSet)
                        restoreState.LineWidth = g.StrokeWidth;
                      goto case GCommandEnum.LineWidth;

                    case GCommandEnum.LineWidth:
                      // Without line weights, every stroke uses a fixed width of 0.1.
                      float strokeWidth = useLineWeights ? (float)lastgCommand.CommandData[0] : 0.1f;
                      g.NonDashedLineWidthReset();
                      g.StrokeWidth = strokeWidth;
                      break;

                    case GCommandEnum.LineCap_R:
                      if (!restoreState.IsLineCapSet)
                        restoreState.LineCap = g.StrokeLineCap;
                      goto case GCommandEnum.LineCap;
                    case GCommandEnum.LineCap:
                      g.StrokeLineCap = (PDFLineCap)lastgCommand.CommandData[0];
                      break;
                    case GCommandEnum.LineJoin_R:
                      if (!restoreState.IsLineJoinSet)
                        restoreState.LineJoin = g.StrokeLineJoin;
                      goto case GCommandEnum.LineJoin;
                    case GCommandEnum.LineJoin:
                      g.StrokeLineJoin = (PDFLineJoin)lastgCommand.CommandData[0];
                      break;
                    case GCommandEnum.MiterLimit_R:
                      if (!restoreState.IsMiterLimitSet)
                        restoreState.MiterLimit = g.StrokeMiterLimit;
                      goto case GCommandEnum.MiterLimit;
                    case GCommandEnum.MiterLimit:
                      g.StrokeMiterLimit = (float)lastgCommand.CommandData[0];
                      break;
                    case GCommandEnum.DashPattern:
                      // Dashes are skipped when dash drawing is off or the initial scale is at
                      // most 0.225, which leaves the current dash style in place. An empty array
                      // returns to a solid line.
                      if (!drawDashPatternStroke || g.InitialScale <= 0.225f)
                      {
                        break;
                      }
                      var finalColorCommittedSpace = lastgCommand.CommandData[0] as PDFArray;
                      var dashPhase = (float)lastgCommand.CommandData[1];
                      if (finalColorCommittedSpace.Length == 0)
                      {
                        g.NonDashedLineWidthRestore();
                        g.StrokeDashStyle = PDFDashStyle.Solid;
                      }
                      else
                      {
                        g.StrokeDashStyle = PDFDashStyle.Custom;
                        var numOfItemsInDashArray = finalColorCommittedSpace.Length;
                        // An odd number of entries is repeated once, so [3 2 1] draws as [3 2 1 3 2 1].
                        var pdfDashArray = new float[numOfItemsInDashArray % 2 == 0 ? numOfItemsInDashArray : numOfItemsInDashArray * 2];
                        for (int index = 0; index < pdfDashArray.Length; index++)
                        {
                          pdfDashArray[index] = (finalColorCommittedSpace[index % numOfItemsInDashArray] as PDFNumber).ValueFloat;
                        }
                        g.StrokeDashPattern = pdfDashArray;
                        // Printing ignores the dash phase.
                        g.StrokeDashOffset = g.IsPrinting ? 0 : dashPhase;
                      }
                      break;

                    case GCommandEnum.CGMatrix:
                      var matrixObj = lastgCommand.CommandData[0];
                      BBMatrix mtx;
                      // A six-number array is turned into a matrix on first use and stored back,
                      // so later draws take the matrix directly.
                      if (matrixObj is BBMatrix)
                        mtx = (BBMatrix)matrixObj;
                      else
                      {
                        var floatArr = (float[])matrixObj;

                        mtx = new BBMatrix(floatArr[0], floatArr[1], floatArr[2], floatArr[3], floatArr[4], floatArr[5]);
                        lastgCommand.CommandData[0] = mtx;
                      }
                      try
                      {
                        g.PDFMultiplyTransform(mtx);
                      }
                      catch (System.ArgumentException)
                      {
                        // A matrix the target rejects makes the rest of the block unusable.
                        // FindPopCmd stops before the enclosing PopGS and drops every command it
                        // passes, this one included, so later draws skip them too.
                        cc = FindPopCmd(g, droppableTextCmds, tmpList, cc, false, true);
                        break;
                      }
                      // Only flagged matrices also go into the pattern base matrix.
                      if ((bool)lastgCommand.CommandData[1])
                        ctm.MultiplyPrepend(mtx);
                      break;

                    case GCommandEnum.TextMatrix:
                      g.CurrentTextState.TextMatrix((BBMatrix)lastgCommand.CommandData[0]);
                      break;

                    case GCommandEnum.TextMatrixCommand:
                      var tmatCmd = lastgCommand.CommandData[0] as ParseCommandItemTextMatrix;
                      g.CurrentTextState.TextMatrix(tmatCmd.Matrix);
                      break;

                    case GCommandEnum.TextTranslate:
                      {
                        var tx = (float)lastgCommand.CommandData[0];
                        var ty = (float)lastgCommand.CommandData[1];
                        g.CurrentTextState.TextTranslate(tx, ty);
                        break;
                      }

                    case GCommandEnum.TextNewLine:
                      {
                        var tx = (float)lastgCommand.CommandData[0];
                        var ty = (float)lastgCommand.CommandData[1];
                        g.CurrentTextState.TextNewLine(tx, ty);
                        break;
                      }
                    case GCommandEnum.TextNewLineCommand:
                      {
                        var tNlCmd = lastgCommand.CommandData[0] as ParseCommandItemTextNewline;
                        g.CurrentTextState.TextNewLine(tNlCmd.XOffset, tNlCmd.YOffset);
                        break;
                      }
                    case GCommandEnum.TextNewLineLeading:
                      {
                        PDFTextState ts = g.CurrentTextState;
                        var tx = 0f;
                        // Moves to a new line using the stored leading as the vertical offset.
                        var ty = ts.Leading;
                        ts.TextNewLine(tx, ty);
                        break;
                      }

                    case GCommandEnum.StrokeColor_R:
                      if (!restoreState.IsStrokeColorSet)
                        restoreState.StrokeColor = g.StrokeColor;
                      goto case GCommandEnum.StrokeColor;
                    case GCommandEnum.StrokeColor:
                      {
                        var strokeColor = (BBColor)lastgCommand.CommandData[0];

                        // The override is looked up first, and dimming then acts on the result.
                        if(colorOverride && _doc.ColorOverride.TryGetValue(strokeColor, out var overrideColor))
                        {
                          strokeColor = overrideColor;
                        }

                        if (dim)
                          strokeColor = DimColor(strokeColor, dimValue);
                        g.StrokeColor = strokeColor;
                        break;
                      }

                    case GCommandEnum.FillColor_R:
                      if (!restoreState.IsFillColorSet)
                        restoreState.FillColor = g.FillColor;
                      goto case GCommandEnum.FillColor;
                    case GCommandEnum.FillColor:
                      {
                        var fillColor = (BBColor)lastgCommand.CommandData[0];
                        
                        if (colorOverride && _doc.ColorOverride.TryGetValue(fillColor, out var overrideColor))
                        {
                          fillColor = overrideColor;
                        }

                        if (dim)
                          fillColor = DimColor(fillColor, dimValue);
                        g.FillColor = fillColor;
                        break;
                      }

                    case GCommandEnum.PageContentDraw:
                    {
                      // Nested content draws with a copy of the parameters that reinitializes the
                      // target and is not treated as a first draw; it gets no progress receiver.
                      PDFContent pdfContTopDraw = lastgCommand.CommandData[0] as PDFContent;
                      //If we're hiding hf's, check to see if this draw command is for one. Otherwise draw.
                      if (pDrawParams.HideHeaderFooter && pdfContTopDraw.IsHeaderFooter)
                        break;
                      var drawParamsChild = pDrawParams.Clone();
                      drawParamsChild.Initialize = true;
                      drawParamsChild.FirstDraw = false;
                      if (pdfContTopDraw.FormGroupTransparency)
                      {
                        // An isolated group, or any group drawn under non-normal blending or
                        // opacity, goes into its own layer sized to the child's clip rectangle and
                        // is flattened back. If the layer cannot be made, the child draws
                        // directly.
                        if (pdfContTopDraw.FormGroupIsolated || !g.IsBlendModeAndOpacityNormal)
                        {
                          var gl = g.NewGraphicsLayer(pdfContTopDraw.ClipRect, false);
                          if (gl != null)
                          {
                            pdfContTopDraw.Draw(gl, BBRectangleF.Empty, cancel, null, drawParamsChild, pauseEvent);
                            g.FlatenLayer(gl, pdfContTopDraw.ClipRect);
                            gl.Dispose(true);
                            break;
                          }
                        }
                      }
                      pdfContTopDraw.Draw(g, BBRectangleF.Empty, cancel, null, drawParamsChild, pauseEvent);
                      break;
                    }

                    case GCommandEnum.BlendMode:
                      g.BlendMode = (GraphicsUtil.BlendModeEnum)lastgCommand.CommandData[0];
                      g.DoTransparencyChange();
                      break;
                    case GCommandEnum.TransparentStroke:
                      // Opacity arrives as a boxed int and is narrowed to a byte.
                      g.StrokeOpacity = (byte)(int)lastgCommand.CommandData[0];
                      g.DoTransparencyChange();
                      break;
                    case GCommandEnum.TransparentFill:
                      g.FillOpacity = (byte)(int)lastgCommand.CommandData[0];
                      g.DoTransparencyChange();
                      break;
                    case GCommandEnum.BuildSMask:
                      {
                        var smaskdict = lastgCommand.CommandData[0] as PDFDictionary; //as for bad/stopped documents
                        if (smaskdict != null)
                        {
                          // The mask dictionary is turned once into a PDFContentSMask built with
                          // the current transform, and the slot runs again as ApplySMask.
                          lastgCommand.CommandEnum = GCommandEnum.ApplySMask;
                          lastgCommand.CommandData[0] = new PDFContentSMask(_doc, _docObject, g.Transform, smaskdict, _baseStream.ReleaseStream, _imageCache);
                          cc--;
                        }
                        else
                        {
                          lastgCommand.CommandEnum = GCommandEnum.DroppedCommand; //By dropping the command, we avoid additional testing for bad images.
                        }
                        break;
                      }
                    case GCommandEnum.ApplySMask:
                      {
                        PDFContentSMask smask = lastgCommand.CommandData[0] as PDFContentSMask;
                        if (smask != null)
                        {
                          g.ApplySmask(smask, cancel);
                        }
                        else
                        {
                          lastgCommand.CommandEnum = GCommandEnum.DroppedCommand; //By dropping the command, we avoid additional testing for bad images.
                        }
                        break;
                      }
                    case GCommandEnum.ClearSMask:
                      g.ClearSmask();
                      break;

                    case GCommandEnum.OptionalContentBegin:
                      // Optional content nests: a begin pushes its group, an end pops the latest
                      // one if any, and the target's visibility flag is recomputed from the whole
                      // stack each time.
                      ocList.Add(lastgCommand.CommandData[0] as IOCGroup);
                      g.UpdateOptionalContentFlag(ocList);
                      break;
                    case GCommandEnum.OptionalContentEnd:
                      if (ocList.Count > 0)
                        ocList.RemoveAt(ocList.Count - 1);
                      g.UpdateOptionalContentFlag(ocList);
                      break;


                    case GCommandEnum.RecoverState:
                      // Puts back only the values the _R commands recorded, then clears the record
                      // for the next round.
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
                  }// end of switch
                }
                catch (OutOfMemoryException e)
                {
                  // Out of memory during a stroke kind, a fill-and-stroke kind or StrokeColor is
                  // ignored. For any other command it is reported, the command is retried once per
                  // draw, and a garbage collection is forced.
                  switch (lastgCommand.CommandEnum)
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
                    default:
                      PDFUtil.Report.Err(e);
                      if (!ellipsedPath)
                      {
                        cc--;
                        ellipsedPath = true;
                      }
                      GC.WaitForPendingFinalizers();
                      GC.Collect();
                      break;
                  }
                }
#pragma warning disable CA1031 // Do not catch general exception types
                catch (Exception e)
                {
                  // Any other error is reported, and the loop goes on with the next command; only
                  // the thread-abort message is rethrown.
                  if (string.Equals(e.Message, "Thread was being aborted.", StringComparison.OrdinalIgnoreCase))
                  {
                    throw;
                  }
                  PDFUtil.Report.Err(e);
                }
#pragma warning restore CA1031 // Do not catch general exception types
              }

              // Progress is reported after each finished batch unless the draw was cancelled.
              if (!cancel.IsCancellationRequested)
                ProgressUpdateDraw(progressUpdate, cc, false);
            }
          }
          finally
          {
            // Always disposes the striped drawer, so late callbacks from image builders are
            // refused. It also clears the temporary clip, resets progress and unwinds the graphics
            // state to the saved point.
            if (lid != null)
              lid.Dispose();

            _tempClippy = BBRectangleF.Empty;
            if (progressUpdate != null)
              progressUpdate.ProgressReset();
            g.RestorGSTo(mainGs);
          }

          // A cancelled draw leaves the collected text commands alone and does not set DidDraw.
          if (cancel.IsCancellationRequested) return DrawResult.Cancelled;
          if (droppableTextCmds.Count > 0)
          {
            foreach (var cmd in droppableTextCmds)
            {
              cmd.Drop();
            }
          }
      }
      DidDraw = true;
      return DrawResult.Success;
    }

    /// <summary>
    /// Raises a rectangle thinner than the minimum device width to that width in user space,
    /// keeping it centred. Only the height changes if it is too small, otherwise the width. With a
    /// minimum width of 1 and a scale of 4 the minimum is 0.25, so a normal-height rectangle of
    /// width 0.05 moves X by -0.1 and becomes 0.25 wide. A zero scale uses a minimum of 1.
    /// </summary>
    private static BBRectangleF InflateToMinimumRectangleWidth(APDFGraphics g, BBRectangleF rect)
    {
      float strokeScale = GraphicUtil.GetScale(g.Transform);
      var minLength = strokeScale != 0f ? g.MinimumRectangleWidth / strokeScale : 1.0f;
      if (rect.Height < minLength)
      {
        rect.Y += (rect.Height - minLength) / 2f;
        rect.Height = minLength;
      }
      else if (rect.Width < minLength)
      {
        rect.X += (rect.Width - minLength) / 2f;
        rect.Width = minLength;
      }

      return rect;
    }

    private BBColor DimColor(BBColor c, int dimValue)
    {
      // Maps a color to gray: its luminance times dimValue / 256, plus 255 - dimValue, so results
      // lie toward the light end. A luminance of 100 with dimValue 128 gives 12800 >> 8 = 50, plus
      // 127, so 177, and black with dimValue 200 becomes 55.
      int gray = ((int)(c.R * 0.3f + c.G * 0.59f + c.B * 0.11f) * dimValue >> 8) + 255 - dimValue;
      return BBColor.FromArgb(gray, gray, gray);
    }

    /// <summary>
    /// Applies only when printing, with an axis-aligned image that is a single solid color; the
    /// image is then filled as a rectangle. Opacity is scaled by the color's alpha, smoothing is
    /// off, and the rectangle is widened to the minimum width and grown by one device pixel in each
    /// direction. Opacity 200 with alpha 128 gives 200 * 128 / 255 = 100. Fill opacity, fill color
    /// and smoothing are put back before returning true.
    /// </summary>
    private bool TryDrawImageAsRectangle(APDFGraphics g, IRenderableBitmap pPDFBitmap, bool dim, int dimValue)
    {
      BBColor solidColor;
      if (g.IsPrinting && PDFRectangle.GetOrthogonalEnum(pPDFBitmap.DrawPoints) != OrthogonalEnum.None && pPDFBitmap.IsSolidColor(out solidColor))
      {
        if (dim)
          solidColor = DimColor(solidColor, dimValue);
        var fillOpacity = g.FillOpacity;
        g.FillOpacity = (byte)(fillOpacity * solidColor.A / 255);
        var fillColor = g.FillColor;
        g.FillColor = solidColor;
        var smoothingMode = g.SmoothingMode;
        g.SmoothingMode = PDFSmoothingMode.None;
        var rect = PDFRectangle.GetRectOrthogonal(pPDFBitmap.DrawPoints);
        rect = InflateToMinimumRectangleWidth(g, rect);
        float scale = GraphicUtil.GetScale(g.Transform);
        float onePixel = 1f / scale;
        rect.Width = rect.Width + onePixel;
        rect.Height = rect.Height + onePixel;
        g.FillRectangle(rect);
        g.FillOpacity = fillOpacity;
        g.FillColor = fillColor;
        g.SmoothingMode = smoothingMode;
        return true;
      }
      return false;
    }

    #region Draw Larger Images
    /// <summary>
    /// Striped drawer for one draw. Image builders call DrawLid with a stripe index, and each call
    /// draws that part of the bitmap through the draw's graphics object under a lock, applying the
    /// command's point transform once. Only buffered surfaces get one.
    /// </summary>
    private class LargeImageDraw : ILargeImageDrawer
    {
      private APDFGraphics _pdfGraphics;
      private DrawParams _drawParams;
      private float[] _elements;
      private bool _initalized;
      private bool _didEarlyStripedDraw;
      private PDFContent _pdfContent;
      private IDocumentProgressUpdate _progressUpdate;

      internal static LargeImageDraw Create(APDFGraphics pGraphics, DrawParams pDrawParams, PDFContent pdfContent, IDocumentProgressUpdate progressUpdate)
      {
        if (pGraphics.IsBuffered)
        {
          return new LargeImageDraw(pGraphics, pDrawParams, pdfContent, progressUpdate);
        }
        return null;
      }

      private bool _disposed = false;
      private object _syncRoot = new object();

      private LargeImageDraw(APDFGraphics pGraphics, DrawParams pDrawParams, PDFContent pdfContent, IDocumentProgressUpdate progressUpdate)
      {
        _pdfGraphics = pGraphics;
        _drawParams = pDrawParams;
        _initalized = false;
        _pdfContent = pdfContent;
        _progressUpdate = progressUpdate;
      }

      /// <summary>
      /// After this, DrawIndex draws nothing and returns false; the lock keeps this from racing a
      /// stripe draw.
      /// </summary>
      public void Dispose()
      {
        lock (_syncRoot)
        {
          _disposed = true;
        }
      }

      /// <summary>
      /// Applies the command's transform to the bitmap only once per image command.
      /// </summary>
      private void Initialize(IRenderableBitmap pPDFBmp)
      {
        if (!_initalized && _elements != null)
          pPDFBmp.TransformPoints(_elements);
        _initalized = true;
      }

      /// <summary>
      /// Draws one part, dimmed when the draw is dimmed, then marks the early striped draw and
      /// returns true.
      /// </summary>
      internal bool DrawIndex(IRenderableBitmap pPDFBmp, int pIndex)
      {
        lock (_syncRoot)
        {
          if (_disposed) return false;

          Initialize(pPDFBmp);
          if (_drawParams.Dim)
          {
            _pdfGraphics.DrawImageIndex(pPDFBmp, pIndex, (int)_drawParams.DimValue);
          }
          else
          {
            _pdfGraphics.DrawImageIndex(pPDFBmp, pIndex);
          }
          return _didEarlyStripedDraw = true;
        }
      }

      /// <summary>
      /// Called before each stream image: clears the early-draw and transform state and takes the
      /// transform at index 3, or 4 for the pattern kind, when present.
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
          default:
            break;
        }
      }

      /// <summary>
      /// Stores the finished bitmap in the command and converts it to a put-image kind, or to the
      /// pattern kind for a colored image mask with a pattern. With a drawer, the transform comes
      /// from the drawer, which applies it only if it has not already done so; without one, it is
      /// taken straight from the command data.
      /// </summary>
      internal static void Initalize(LargeImageDraw pLid, GCommand pGCommand, IRenderableBitmap pPDFBmp)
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
            default:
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
            default:
              break;
          }
        }
      }

      #region ILargeImageDrawer

      public bool DrawLid(IRenderableBitmap pPDFBmp, int pIndex)
      {
        return DrawIndex(pPDFBmp, pIndex);
      }

      /// <summary>
      /// Forwards stripe progress to the owning content's progress receiver and event.
      /// </summary>
      public void ProgressUpdateDraw(int pProgress, bool pForceUpdate)
      {
        _pdfContent.ProgressUpdateDraw(_progressUpdate, pProgress, pForceUpdate);
      }

      public bool DidEarlyStripedDraw { get { return _didEarlyStripedDraw; } }

      public int DrawProgress { get { return _pdfContent.DrawProgress; } }

      #endregion ILargeImageDrawer
    }
    #endregion Large Images


    /// <summary>
    /// One glyph of a horizontal run: Spacing is the shift before the glyph, from spacing numbers
    /// and centring, and Offset is the advance after it, both in text space.
    /// </summary>
    private struct ShowTextChar
    {
      public IGlyph Glyph;
      public float Offset;
      public float Spacing;

      public ShowTextChar(IGlyph pGlyph, float pOffset, float pSpacing)
      {
        Glyph = pGlyph;
        Offset = pOffset;
        Spacing = pSpacing;
      }
    }
    /// <summary>
    /// One glyph of a vertical run: the offsets place the glyph relative to the pen, Spacing is the
    /// shift before it and Displacement is the advance after it.
    /// </summary>
    private struct ShowTextCharVertical
    {
      public IGlyph Glyph;
      public float OffsetX;
      public float OffsetY;
      public float Displacement;
      public float Spacing;

      public ShowTextCharVertical(IGlyph pGlyph, float pOffsetX, float pOffsetY, float pDisplacement, float pSpacing)
      {
        Glyph = pGlyph;
        OffsetX = pOffsetX;
        OffsetY = pOffsetY;
        Displacement = pDisplacement;
        Spacing = pSpacing;
      }
    }

    /// <summary>
    /// Holds line and color values overwritten by the _R commands. Each setter keeps only the first
    /// value written after Clear, so repeated changes still restore the value from before the first
    /// one.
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
      { get { return _lineWidthSet; } }

      public float LineWidth
      {
        get { return _lineWidth; }
        set
        {
          if (!_lineWidthSet)
            _lineWidth = value;
          _lineWidthSet = true;
        }
      }

      public bool IsLineCapSet
      { get { return _lineCapSet; } }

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
      { get { return _lineJoinSet; } }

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
      { get { return _miterLimitSet; } }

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
      { get { return _fillColorSet; } }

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
      { get { return _strokeColorSet; } }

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
      }
    }

    /// <summary>
    /// Gets the vertical metrics of a code in a CID-keyed font and throws for any other font. The
    /// advance comes from the code's own displacement entry when there is one, with its position
    /// vector negated into offsets. Otherwise it comes from the font's default, with the X offset
    /// at minus half the width and the Y offset from the default's first value.
    /// </summary>
    internal static void GetVerticalCharacterMetrics(PDFFont pFont, int pCode, out float pWidth, out float pHeight, out float pXOffset, out float pYOffset)
    {
      Type0Font t0font = pFont.AFont as Type0Font;
      if (t0font == null)
        throw new Exception("CID font required for Vertical Characters");
      pWidth = pFont.GetWidth(pCode);

      //Vertical Writing Metrics

      var vDefaults = t0font.DefaultDisplacement;
      var positionItem = t0font.GetDisplacement(pCode);

      if (positionItem != null)
      {
        pHeight = positionItem.Displacement;
        pXOffset = -positionItem.PositionX;
        pYOffset = -positionItem.PositionY;
        return;
      }

      // Issue #62847 - Default value of Position Vector
      pHeight = vDefaults[1];
      pXOffset = -(pWidth / 2);
      pYOffset = -vDefaults[0];
    }

    /// <summary>
    /// Turns an array text show into a horizontal run: strings become glyph entries, and numbers
    /// accumulate a shift applied before the next glyph. A missing font or an empty array drops the
    /// command, and vertical fonts are handed to the vertical version.
    /// </summary>
    void ProcessTextCommand(GCommand pCommand, PDFTextState pTextState, PDFArray pData, APattern pFillPattern)
    {
      PDFFont pdfFont = pTextState.PDFFont;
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

      if (pdfFont.WritingMode == WritingModeEnum.Vertical)
      {
        ProcessTextCommandVertical(pCommand, pTextState, pData, pFillPattern);
        return;
      }

      float tmOffset = 0;
      // Horizontal scale factor of the run, font size times horizontal scaling, used for spacing
      // numbers and centring.
      var scaleX = pTextState.FontSize * pTextState.Scale;
      var tListST = new List<ShowTextChar>();

      foreach (PDFObject pdfObject in pData)
      {
        if (pdfObject is PDFString)
        {
          var pdfString = ((PDFString)pdfObject).Value;
          int len = pdfString.Length;
          // Codes are read one byte at a time, as byte pairs, or with a variable length the font
          // decides.
          switch (pTextState.PDFFont.ByteStyle)
          {
            case PDFFont.FontByteStyleEnu.One:
              {
                for (int jj = 0; jj < len; jj++)
                {
                  var supA = (int)pdfString[jj];
                  var glyphWidth = pdfFont.GetWidth(supA);
                  var glyph = pdfFont.GetGlyf(supA);
                  var wordSpace = 0f;

                  // Word spacing applies only to the single-byte code 32.
                  if (supA == 32)
                  {
                    wordSpace = pTextState.WordSpace;
                  }

                  var center = 0f;

                  // A glyph marked for centring is shifted right by half the difference between
                  // its PDF width and the font's own width. The shift is added before the glyph
                  // and taken off its advance, so the run's total length stays the same.
                  if (glyph.CenterGlyph)
                  {
                    float fontInternalWidth = pTextState.PDFFont.GetFontInternalWidth(supA);
                    center = (glyphWidth - fontInternalWidth) / 2 * scaleX;
                  }

                  // Advance in text space: width times font size, plus character and word spacing,
                  // all times horizontal scaling. A width of 0.5 at size 12 with character spacing
                  // 1 and scaling 1 gives 7.
                  float costSpacing2 = (glyphWidth * pTextState.FontSize + pTextState.CharSpace + wordSpace) * pTextState.Scale;
                  tListST.Add(new ShowTextChar(glyph, costSpacing2 - center, tmOffset + center));

                  tmOffset = 0;
                }
              }
              break;
            case PDFFont.FontByteStyleEnu.Two:
              {
                // An odd trailing byte is ignored.
                if (len % 2 == 1)
                {//error
                  len--;
                }

                for (int jj = 0; jj < len; jj += 2)
                {
                  // Big-endian pair: bytes 1 and 2 form code 258. Word spacing is not applied to
                  // two-byte codes.
                  var supB = (int)pdfString[jj] * 256 + (int)pdfString[jj + 1];
                  var glyphWidth = pdfFont.GetWidth(supB);
                  var glyph = pdfFont.GetGlyf(supB);

                  var center = 0f;

                  if (glyph.CenterGlyph)
                  {
                    float fontInternalWidth = pTextState.PDFFont.GetFontInternalWidth(supB);
                    center = (glyphWidth - fontInternalWidth) / 2 * scaleX;
                  }

                  float costSpacing2 = (glyphWidth * pTextState.FontSize + pTextState.CharSpace) * pTextState.Scale;
                  tListST.Add(new ShowTextChar(glyph, costSpacing2 - center, tmOffset + center));

                  tmOffset = 0;
                }
              }
              break;
            case PDFFont.FontByteStyleEnu.Variable:
              {
                // Bytes are shifted into the code until the font accepts it at the current length
                // tic, and then tic returns to 1. If the string ends inside a code, the partial
                // bytes are dropped.
                int jj = 0;
                int tic = 1;
                int supB = 0;

                for (; jj < len; jj++)
                {
                  if (tic == 1)
                  {
                    supB = (int)pdfString[jj];
                  }
                  else
                  {
                    supB = (supB << 8) + ((int)pdfString[jj]);
                  }

                  if (pTextState.PDFFont.TestVariableByteCode(supB, tic) == false)
                  {
                    tic++;
                    continue;
                  }

                  var glyphWidth = pdfFont.GetWidth(supB);
                  var glyph = pdfFont.GetGlyf(supB);
                  var wordSpace = 0f;

                  if (tic == 1 && supB == 32)
                  {
                    wordSpace = pTextState.WordSpace;
                  }

                  var center = 0f;

                  if (glyph.CenterGlyph)
                  {
                    float fontInternalWidth = pTextState.PDFFont.GetFontInternalWidth(supB);
                    center = (glyphWidth - fontInternalWidth) / 2 * scaleX;
                  }

                  float costSpacing2 = (glyphWidth * pTextState.FontSize + pTextState.CharSpace + wordSpace) * pTextState.Scale;
                  tListST.Add(new ShowTextChar(glyph, costSpacing2 - center, tmOffset + center));

                  tmOffset = 0;

                  tic = 1;
                }
              }
              break;
          }

        }
        else if (pdfObject is PDFNumber)
        {
          var pdfNumber = (pdfObject as PDFNumber).ValueFloat;
          // A spacing number n moves the next glyph by -n / 1000 times scaleX; at size 12 and
          // scaling 1, 250 gives -3. Consecutive numbers add up, and a trailing total becomes the
          // run's final displacement.
          tmOffset += -(pdfNumber / 1000f) * scaleX;
        }
      }

      var stcArray = tListST.ToArray();
      // Render mode 3 paints nothing, and a zero scale would make the glyph transform singular.
      // Both cases only move the text position by the sum of every spacing and advance.
      if (scaleX != 0f && pTextState.Render != 3)
      {
        pCommand.CommandEnum = GCommandEnum.ShowTextH;
        // Layout read by ShowTextH: glyph entries, horizontal scale, font size as the vertical
        // scale, rise, render mode, trailing displacement and fill pattern.
        pCommand.CommandData = new object[] { stcArray, scaleX, pTextState.FontSize, pTextState.Rise, pTextState.Render, tmOffset, pFillPattern };
      }
      else
      {
        pCommand.CommandEnum = GCommandEnum.SkipTextH;
        var aggregateMove = 0f;

        for (int i = 0; i < stcArray.Length; i++)
        {
          var charStats = stcArray[i];
          aggregateMove += charStats.Spacing;
          aggregateMove += charStats.Offset;
        }
        aggregateMove += tmOffset;
        pCommand.CommandData = new object[] { aggregateMove };
      }
    }

    /// <summary>
    /// String form of the same conversion. There are no spacing numbers, so spacing holds only
    /// centring shifts and the trailing displacement is 0.
    /// </summary>
    void ProcessTextCommand(GCommand pCommand, PDFTextState pTextState, PDFString pData, APattern pFillPattern)
    {
      PDFFont pdfFont = pTextState.PDFFont;
      if (pdfFont == null)
      {
        pCommand.CommandEnum = GCommandEnum.DroppedCommand;
        return;
      }
      if (pdfFont.WritingMode == WritingModeEnum.Vertical)
      {
        ProcessTextCommandVertical(pCommand, pTextState, pData, pFillPattern);
        return;
      }

      string pdfString = pData.Value;
      int len = pdfString.Length;
      float tmOffset = 0;
      ShowTextChar[] stcArray = null;
      var scaleX = pTextState.FontSize * pTextState.Scale;
      switch (pTextState.PDFFont.ByteStyle)
      {
        case PDFFont.FontByteStyleEnu.One:
          {

            // The array is sized up front, with one entry per byte.
            stcArray = new ShowTextChar[len];

            for (int jj = 0; jj < len; jj++)
            {
              var supA = (int)pdfString[jj];
              var GlyphWidth = pdfFont.GetWidth(supA);
              var glyph = pdfFont.GetGlyf(supA);
              var wordSpace = 0f;
              if (supA == 32)
              {
                wordSpace = pTextState.WordSpace;
              }
              var center = 0f;
              if (glyph.CenterGlyph)
              {
                float fontInternalWidth = pTextState.PDFFont.GetFontInternalWidth(supA);
                center = (GlyphWidth - fontInternalWidth) / 2 * scaleX;
              }
              float costSpacing2 = (GlyphWidth * pTextState.FontSize + pTextState.CharSpace + wordSpace) * pTextState.Scale;
              stcArray[jj] = new ShowTextChar(glyph, costSpacing2 - center, tmOffset + center);
              tmOffset = 0;
            }
          }
          break;
        case PDFFont.FontByteStyleEnu.Two:
          {

            if (len % 2 == 1)
            {//error
              len--;
            }

            stcArray = new ShowTextChar[len / 2];
            for (int jj = 0; jj < len; jj += 2)
            {
              var supB = (int)pdfString[jj] * 256 + (int)pdfString[jj + 1];
              var glyphWidth = pdfFont.GetWidth(supB);
              var glyph = pdfFont.GetGlyf(supB);
              var center = 0f;
              if (glyph.CenterGlyph)
              {
                float fontInternalWidth = pTextState.PDFFont.GetFontInternalWidth(supB);
                center = (glyphWidth - fontInternalWidth) / 2 * scaleX;
              }
              float costSpacing2 = (glyphWidth * pTextState.FontSize + pTextState.CharSpace) * pTextState.Scale;
              stcArray[jj / 2] = new ShowTextChar(glyph, costSpacing2 - center, tmOffset + center);
              tmOffset = 0;
            }
          }
          break;
        case PDFFont.FontByteStyleEnu.Variable:
          {
            int jj = 0;
            var tic = 1;
            var supB = 0;
            var tListST = new List<ShowTextChar>();

            for (; jj < len; jj++)
            {
              if (tic == 1)
              {
                supB = (int)pdfString[jj];
              }
              else
              {
                supB = (supB << 8) + ((int)pdfString[jj]);
              }
              if (pTextState.PDFFont.TestVariableByteCode(supB, tic) == false)
              {
                tic++;
                continue;
              }
              var glyphWidth = pdfFont.GetWidth(supB);

              var glyph = pdfFont.GetGlyf(supB);
              var wordSpace = 0f;
              if (tic == 1 && supB == 32)
              {
                wordSpace = pTextState.WordSpace;
              }
              var center = 0f;
              if (glyph.CenterGlyph)
              {
                float fontInternalWidth = pTextState.PDFFont.GetFontInternalWidth(supB);
                center = (glyphWidth - fontInternalWidth) / 2 * scaleX;
              }
              float costSpacing2 = (glyphWidth * pTextState.FontSize + pTextState.CharSpace + wordSpace) * pTextState.Scale;
              tListST.Add(new ShowTextChar(glyph, costSpacing2 - center, tmOffset + center));
              tic = 1;
              tmOffset = 0;
            }
            stcArray = tListST.ToArray();
          }
          break;
      }
      if (scaleX != 0f && pTextState.Render != 3)
      {
        pCommand.CommandEnum = GCommandEnum.ShowTextH;
        pCommand.CommandData = new object[] { stcArray, scaleX, pTextState.FontSize, pTextState.Rise, pTextState.Render, 0f, pFillPattern };
      }
      else
      {
        pCommand.CommandEnum = GCommandEnum.SkipTextH;
        var aggregateMove = 0f;

        for (int i = 0; i < stcArray.Length; i++)
        {
          var charStats = stcArray[i];
          aggregateMove += charStats.Spacing;
          aggregateMove += charStats.Offset;
        }
        pCommand.CommandData = new object[] { aggregateMove };
      }
    }

    /// <summary>
    /// Vertical conversion of an array show. The advance is height times font size plus character
    /// and word spacing, without horizontal scaling, and a spacing number n shifts the next glyph
    /// by -n / 1000 times the font size. The run always becomes ShowTextV; there is no skip form
    /// for invisible text.
    /// </summary>
    void ProcessTextCommandVertical(GCommand pCommand, PDFTextState pTextState, PDFArray pData, APattern pFillPattern)
    {
      PDFFont pdfFont = pTextState.PDFFont;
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
      float tmOffset = 0;
      List<ShowTextCharVertical> tListST = new List<ShowTextCharVertical>();
      ShowTextCharVertical[] stcArray = null;
      foreach (PDFObject pdfObject in pData)
      {
        if (pdfObject is PDFString)
        {
          var pdfString = ((PDFString)pdfObject).Value;
          int len = pdfString.Length;
          switch (pTextState.PDFFont.ByteStyle)
          {
            case PDFFont.FontByteStyleEnu.One:
              {
                for (int jj = 0; jj < len; jj++)
                {
                  var xx = (int)pdfString[jj];
                  var glyph = pdfFont.GetGlyf(xx);
                  var wordSpace = 0f;
                  if (xx == 32)
                  {
                    wordSpace = pTextState.WordSpace;
                  }
                  float wid, height, Xoffset, Yoffset;
                  GetVerticalCharacterMetrics(pdfFont, xx, out wid, out height, out Xoffset, out Yoffset);
                  var costSpacing2 = height * pTextState.FontSize + pTextState.CharSpace + wordSpace;

                  tListST.Add(new ShowTextCharVertical(glyph, Xoffset, Yoffset, costSpacing2, tmOffset));
                  tmOffset = 0;
                }
              }
              break;
            case PDFFont.FontByteStyleEnu.Two:
              {
                if (len % 2 == 1)
                {//error
                  len--;
                }

                for (int jj = 0; jj < len; jj += 2)
                {
                  var xx = (int)pdfString[jj] * 256 + (int)pdfString[jj + 1];
                  var glyph = pdfFont.GetGlyf(xx);
                  float wid, height, Xoffset, Yoffset;
                  GetVerticalCharacterMetrics(pdfFont, xx, out wid, out height, out Xoffset, out Yoffset);
                  float costSpacing2 = height * pTextState.FontSize + pTextState.CharSpace;
                  tListST.Add(new ShowTextCharVertical(glyph, Xoffset, Yoffset, costSpacing2, tmOffset));
                  tmOffset = 0;
                }
              }
              break;
            case PDFFont.FontByteStyleEnu.Variable:
              {
                int jj = 0;
                int tic = 1;
                int xx = 0;
                for (; jj < len; jj++)
                {
                  if (tic == 1)
                  {
                    xx = (int)pdfString[jj];
                  }
                  else
                  {
                    xx = (xx << 8) + ((int)pdfString[jj]);
                  }
                  if (pTextState.PDFFont.TestVariableByteCode(xx, tic) == false)
                  {
                    tic++;
                    continue;
                  }

                  var glyph = pdfFont.GetGlyf(xx);
                  var wordSpace = 0f;
                  if (tic == 1 && xx == 32)
                  {
                    wordSpace = pTextState.WordSpace;
                  }
                  float wid, height, Xoffset, Yoffset;
                  GetVerticalCharacterMetrics(pdfFont, xx, out wid, out height, out Xoffset, out Yoffset);
                  var costSpacing2 = height * pTextState.FontSize + pTextState.CharSpace + wordSpace;
                  tListST.Add(new ShowTextCharVertical(glyph, Xoffset, Yoffset, costSpacing2, tmOffset));
                  tic = 1;
                  tmOffset = 0;
                }
              }
              break;
          }
        }
        else if (pdfObject is PDFNumber)
        {
          var pdfNumber = (pdfObject as PDFNumber).ValueFloat;
          tmOffset += -(pdfNumber / 1000f) * pTextState.FontSize;
        }

      }
      stcArray = tListST.ToArray();
      // Passed as the horizontal glyph scale, font size times horizontal scaling; the font size
      // alone is the vertical scale.
      var scaleY = pTextState.FontSize * pTextState.Scale;

      pCommand.CommandEnum = GCommandEnum.ShowTextV;
      pCommand.CommandData = new object[] { stcArray, scaleY, pTextState.FontSize, pTextState.Rise, pTextState.Render, tmOffset, pFillPattern };
    }

    /// <summary>
    /// String form of the vertical conversion: each entry gets no shift before it, and the trailing
    /// displacement is 0.
    /// </summary>
    void ProcessTextCommandVertical(GCommand pCommand, PDFTextState pTextState, PDFString pData, APattern pFillPattern)
    {
      PDFFont pdfFont = pTextState.PDFFont;
      if (pdfFont == null)
      {
        pCommand.CommandEnum = GCommandEnum.DroppedCommand;
        return;
      }
      float tmOffset = 0;
      ShowTextCharVertical[] stcArray = null;
      string pdfString = pData.Value;
      int len = pdfString.Length;
      switch (pTextState.PDFFont.ByteStyle)
      {
        case PDFFont.FontByteStyleEnu.One:
          {
            stcArray = new ShowTextCharVertical[len];
            for (int jj = 0; jj < len; jj++)
            {
              var xx = (int)pdfString[jj];
              var glyph = pdfFont.GetGlyf(xx);
              var wordSpace = 0f;
              if (xx == 32)
              {
                wordSpace = pTextState.WordSpace;
              }
              float wid, height, Xoffset, Yoffset;
              GetVerticalCharacterMetrics(pdfFont, xx, out wid, out height, out Xoffset, out Yoffset);
              var costSpacing2 = height * pTextState.FontSize + pTextState.CharSpace + wordSpace;
              stcArray[jj] = new ShowTextCharVertical(glyph, Xoffset, Yoffset, costSpacing2, 0f);

            }
          }
          break;
        case PDFFont.FontByteStyleEnu.Two:
          {
            if (len % 2 == 1)
            {//error
              len--;
            }

            stcArray = new ShowTextCharVertical[len / 2];
            for (int jj = 0; jj < len; jj += 2)
            {
              var xx = (int)pdfString[jj] * 256 + (int)pdfString[jj + 1];
              var glyph = pdfFont.GetGlyf(xx);
              float wid, height, Xoffset, Yoffset;
              GetVerticalCharacterMetrics(pdfFont, xx, out wid, out height, out Xoffset, out Yoffset);
              float costSpacing2 = height * pTextState.FontSize + pTextState.CharSpace;
              stcArray[jj / 2] = new ShowTextCharVertical(glyph, Xoffset, Yoffset, costSpacing2, 0f);
            }
          }
          break;
        case PDFFont.FontByteStyleEnu.Variable:
          {
            int jj = 0;
            int tic = 1;
            int xx = 0;
            var tListST = new List<ShowTextCharVertical>();
            for (; jj < len; jj++)
            {
              if (tic == 1)
              {
                xx = (int)pdfString[jj];
              }
              else
              {
                xx = (xx << 8) + ((int)pdfString[jj]);
              }
              if (pTextState.PDFFont.TestVariableByteCode(xx, tic) == false)
              {
                tic++;
                continue;
              }

              var glyph = pdfFont.GetGlyf(xx);
              var wordSpace = 0f;
              if (tic == 1 && xx == 32)
              {
                wordSpace = pTextState.WordSpace;
              }
              float wid, height, Xoffset, Yoffset;
              GetVerticalCharacterMetrics(pdfFont, xx, out wid, out height, out Xoffset, out Yoffset);
              var costSpacing2 = height * pTextState.FontSize + pTextState.CharSpace + wordSpace;
              tListST.Add(new ShowTextCharVertical(glyph, Xoffset, Yoffset, costSpacing2, 0f));
              tic = 1;
            }

            stcArray = tListST.ToArray();
          }
          break;
      }

      var scaleY = pTextState.FontSize * pTextState.Scale;

      pCommand.CommandEnum = GCommandEnum.ShowTextV;
      pCommand.CommandData = new object[] { stcArray, scaleY, pTextState.FontSize, pTextState.Rise, pTextState.Render, tmOffset, pFillPattern };
    }
        
    //start going back through the list until we find the command that started this block
    private bool CheckForDrawCommand(int pCmdIndex, List<GCommand> pCmdList)
    {
      // Answers whether this slot is early enough, before index 10, that none of the kinds listed
      // below has come before it. Any earlier drawing, text, image or soft-mask command gives
      // false, as does any index of 10 or more.
      if (pCmdIndex < 10)
      {
        for (int jj = pCmdIndex - 1; jj >= 0; jj--)
        {
          switch (pCmdList[jj].CommandEnum)
          {
            // path ops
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
              {
                return false;
              }
          }
        }
        return true;
      }
      return false;
    }

    /// <summary>
    /// Applies a pending clip from a path. Non-zero clips set winding fill and are skipped when the
    /// path leaves the range -32000 to 32000; even-odd clips set alternate fill and are applied
    /// without that check.
    /// </summary>
    private void UpdateClipping(APDFGraphics pGraphics, IPDFGraphicsPath pPath, ClippingEnum pClipEnum)
    {
      switch (pClipEnum)
      {
        case ClippingEnum.None:
          break;
        case ClippingEnum.NonZeroWinding:
          pPath.FillMode = PDFFillMode.Winding;
          if (!pPath.CheckRange(-32000f, 32000f))
          {
            break;
          }
          pGraphics.IntersectClip(pPath);
          break;
        case ClippingEnum.OddEven:
          pPath.FillMode = PDFFillMode.Alternate;
          pGraphics.IntersectClip(pPath);
          break;
      }
    }

    /// <summary>
    /// Applies a pending clip from a rectangle. When the rectangle maps to a device width or height
    /// between 0.0001 and 1, that side is inflated by its size times 0.5 over the device size. A
    /// 2-unit width shown as 0.25 device units therefore gets an inflation of 2 * 0.5 / 0.25 = 4.
    /// </summary>
    private void UpdateClipping(APDFGraphics pGraphics, BBRectangleF pRect, ClippingEnum pClipEnum)
    {
      switch (pClipEnum)
      {
        case ClippingEnum.None:
          return;
        case ClippingEnum.NonZeroWinding:
        case ClippingEnum.OddEven:
          break;
        default:
          return;
      }

      var tmpElements = pGraphics.TransformElements;
      var transRect = PDFRectangle.TransformRectangle(tmpElements, pRect);

      // A zero first matrix element means device width comes from the rectangle's height and the
      // other way round, so the two inflations swap axes.
      if (BBMath.Compare(tmpElements[0], 0) != 0)
      {
        if (transRect.Width < 1f && transRect.Width > 0.0001f)
        {
          pRect.Inflate(pRect.Width * (.5f / transRect.Width), 0);
        }
        if (transRect.Height < 1f && transRect.Height > 0.0001f)
        {
          pRect.Inflate(0, pRect.Height * (.5f / transRect.Height));
        }
      }
      else
      {
        if (transRect.Width < 1f && transRect.Width > 0.0001f)
        {
          pRect.Inflate(0, pRect.Height * (.5f / transRect.Width));
        }
        if (transRect.Height < 1f && transRect.Height > 0.0001f)
        {
          pRect.Inflate(pRect.Width * (.5f / transRect.Height), 0);
        }
      }
      pGraphics.IntersectClip(pRect);
    }

    /// <summary>
    /// Scans forward from pCurrentIndex for the PopGS that closes the current block, counting
    /// nested pushes. With pAfterPop it returns the pop's own index, otherwise the slot before it,
    /// so the loop increment lands after the pop or on it. Text objects met on the way clear the
    /// droppable list, and with pDropSkippedCmds each passed command before the pop is dropped.
    /// With no closing pop it returns the list length, which ends the draw.
    /// </summary>
    private int FindPopCmd(APDFGraphics g, List<GCommand> pDroppableTextCmds, List<GCommand> pCmdList, int pCurrentIndex, bool pAfterPop, bool pDropSkippedCmds = false)
    {
      var countOfCmds = pCmdList.Count;
      // Add number of pops, decrease by pops and if in negative, we reached the one we wanted.
      var g_pops = 0;
      for (; pCurrentIndex < countOfCmds; pCurrentIndex++)
      {
        var tmpCommand = pCmdList[pCurrentIndex];
        switch (tmpCommand.CommandEnum)
        {
          case GCommandEnum.PushGS:
            g_pops++;
            goto default;
          case GCommandEnum.PopGS:
            if (g_pops == 0)
            {
              if (!pAfterPop)
                return pCurrentIndex - 1;
              return pCurrentIndex;
            }
            g_pops--;
            goto default;
          // A PopText outside any nested push is applied only when the closing pop will still run,
          // since its text push then happened. Inside a nested push, or when the whole block is
          // skipped, it is not applied.
          case GCommandEnum.PopText:
            if (pAfterPop || g_pops > 0)
            {
              goto default;
            }
            g.PopTextState();
            goto default;
          case GCommandEnum.BeginText:
          case GCommandEnum.EndText:
              pDroppableTextCmds.Clear();
              break;
          default:
            break;
        }
        if (pDropSkippedCmds)
        {
          tmpCommand.Drop();
        }
      }
      return pCurrentIndex;
    }

    /// <summary>
    /// Draws with the pattern only when one is given and the glyph supports it. Otherwise the
    /// normal glyph draw gets the running offset, text matrix and render mode.
    /// </summary>
    private static void DrawGlyph(IGlyphDrawable glyph, APDFGraphics g, CancellationToken cancel, float tmOffset, BBMatrix textMatrix, int mode, bool dim, byte dimValue, APattern pattern, BBMatrix baseMatrix, IImageCache imageCache)
    {
      if (pattern == null || !glyph.CanDrawWithPattern())
      {
        glyph.Draw(g, tmOffset, textMatrix, mode, dim, cancel, imageCache);
      }
      else
      {
        glyph.DrawWithPattern(pattern, g, cancel, baseMatrix, dim, dimValue, imageCache);
      }
    }

  }
}
