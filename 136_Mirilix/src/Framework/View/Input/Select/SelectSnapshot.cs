using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.Security;
using DradeZa.Spaces;
using DradeZa.Util;
using DradeZa.Util.Clipping;
using Mirilix.Windows.PDF.PDFGraphicsWin.GDI;
using UniqueID = DradeZa.UniqueID;
using PDFBitmapGDI = DradeZa.PDFGraphicsWin.GDI.PDFBitmapGDI;

namespace Mirilix.Framework.View.Input.Select
{
  /// <summary>
  /// This interaction facilitates the grabing of an area of the document as an image
  /// that can then be stored on the clipboard.
  /// </summary>
  public partial class SelectSnapshot : SelectPolyOrRectangle
  {
    /// <summary>
    /// <para>An ID used to identify <c>SelectSnapshot</c> render threads.</para>
    /// </summary>
    private static readonly int renderThreadId = UniqueID.Get();

    /// <summary>
    /// <para>A record of snapshot-related graphics states used during interaction.</para>
    /// </summary>
    private enum SelectState
    {
      /// <summary>
      /// <para>No graphical representation of the snapshot should be shown.</para>
      /// </summary>
      none = -1,

      /// <summary>
      /// <para>The select process should behave as usual.</para>
      /// </summary>
      normal = 0,

      /// <summary>
      /// <para>The snapshot path should be flashed for brief time indicating the image
      /// generated will use a polygon bounds rather than the default rectangle bounds.</para>
      /// </summary>
      flash = 1,

      /// <summary>
      /// <para>The polygon for the snapshot will be shown, but the area within will not be
      /// highlighted.</para>
      /// </summary>
      ants = 2
    }

    private SelectSnapshot.SelectState snapshotState;
    private object syncLock = new object();
    private Queue<List<BBPointF>> pointQueue = new Queue<List<BBPointF>>();
    private List<BBPointF> snapshotPoints;
    private Cursor snapshotCursor;
    private Region invalidRegion;
    private Thread renderThread;
    private bool restoreDefaultInteraction;
    private bool aborted;
    private PDFContentCleanseWrapper cleanseWrapper;
    private DocumentContext progressContext;
    private Space selectedSpace;

    public SelectSnapshot(string pKey)
      : base(pKey)
    {
      snapshotCursor = LoadCursor("Snapshot.cur");
      invalidRegion = new Region();
      aborted = false;
      restoreDefaultInteraction = false;
      selectedSpace = null;
      OnSelectPolygon += HandleSelectPolygon;
      cleanseWrapper = null;
      progressContext = null;
      Reset();
      Redline.Core.OnRedlineClosing += HandleRedlineClosing;
      Redline.Core.OnBeforeDocumentContextClose += HandleBeforeDocumentContextClose;
    }

    /// <summary>
    /// <para>Checks whether the document security allows taking a snapshot.</para>
    /// </summary>
    /// <param name="pDocSecurityFlags">The security flags of the document.</param>
    /// <returns>True if copying is allowed.</returns>
    public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
    {
      if (pDocSecurityFlags == null)
      {
        return false;
      }
      return pDocSecurityFlags.CanCopy;
    }

    /// <summary>
    /// <para>Gets whether a pasted markup should be selected afterwards.</para>
    /// </summary>
    public override bool SelectMarkupAfterPaste
    {
      get
      {
        return !Redline.Core.InputManager.StickyInterractionMode;
      }
    }

    /// <summary>
    /// <para>Resets the interaction state.</para>
    /// </summary>
    public override void Reset()
    {
      snapshotState = SelectState.normal;
      restoreDefaultInteraction = false;
      base.Reset();
    }

    /// <summary>
    /// <para>Initializes the interaction.</para>
    /// </summary>
    public override void Init()
    {
      selectedSpace = null;
      base.Init();
    }

    /// <summary>
    /// When hit testing a tool, if there is document content on this page that could not be selected, that
    ///   means the hit test point would have been hitting the area that is inside of the Content3D.
    ///   
    /// Here, we want to return true because we shouldn't ignore a tool just because it's underneath a Content3D.
    /// Originally, we experimented with checking the hit location to see if it fell within the Content3D, but that
    /// caused double clicking document content in pages containing a Content3D to break.
    /// If a tool does wish to select content on documents that can't be selected, it should do so using the
    /// <see cref = "WinExtensions.IsMarkupIn3DContent(Annotation, DocumentContext)" /> function.
    /// </summary>
    /// <returns>True if there is content on this page which could not be selected.</returns>
    /// <param name="pBBox">(not used)</param>
    public override bool IsMarkupIn3DContent(BBRectangleF pBBox)
    {
      // This always returns true, so the tool is never ignored just because it sits beneath 3D
      // content.
      return true;
    }

    private void HandleRedlineClosing()
    {
      AbortSnapshot();
    }

    /// <summary>
    /// The system is about to switch DocumentContext.
    /// </summary>
    /// <remarks>
    /// <para>This event is designed to allow objects to take actions necessary to prepare themselves
    /// for page switching.  This function is synchronous.</para>
    /// <para>At the time of this event, the current DocumentContext has not yet been changed.  The
    /// pDocumentContextOld parameter is not necessarily a shortcut for the ActiveDocumentContext
    /// static (as them current DocumentContext is for sure to be).</para>
    /// <para>This object, if using underlying PDF objects, should not dispose or modify the state
    /// of those objects because they may be used by other DocumentContext objects.</para>
    /// </remarks>
    /// <param name="pDocumentContextOld">The current
    /// <see cref="Mirilix.Framework.DocumentContext">DocumentContext</see>
    /// to switch from (same for all other objects).</param>
    /// <param name="pDocumentContextNew">The new
    /// <see cref="Mirilix.Framework.DocumentContext">DocumentContext</see>
    /// to switch to (same for all other objects).</param>
    public override void OnBeforeDocumentContextSwitch(DocumentContext pDocumentContextOld,
        DocumentContext pDocumentContextNew)
    {
      // Clear out snapshot
      snapshotState = SelectState.normal;
    }

    /// <summary>
    /// This function is called before the page of a document context is switched
    /// </summary>
    /// <param name="pDocumentContext">The document context whose page is switched</param>
    public override void OnBeforeDocumentContextPageSwitch(DocumentContext pDocumentContext)
    {
      // Clear out snapshot
      snapshotState = SelectState.normal;
    }

    private void HandleBeforeDocumentContextClose(DocumentContext pDocumentContext)
    {
      // Drops the progress context when its document closes, so progress is never reported to a
      // closed document.
      if (progressContext == pDocumentContext)
      {
        progressContext = null;
      }
    }

    /// <summary>
    /// This function is called before changing the current interaction, allowing the old interaction to clean up
    /// </summary>
    /// <param name="pNewMode">New interaction mode that about to be activated</param>
    /// <param name="pPush">integration mode is in middle of forcing a push or a permanent change</param>
    public override void OnBeforeInteractionModeSwitch(AInteraction pNewMode, bool pPush)
    {
      AbortSnapshot();
    }

    /// <summary>
    /// <para>Gets the key message associated with this interaction.</para>
    /// </summary>
    public override string Message
    {
      get
      {
        return Properties.Resources.StrSelectImageMsg;
      }
    }

    /// <summary>
    /// <para>Gets whether annotations should be selectable by this interaction.</para>
    /// </summary>
    public override bool AllowAnnotationSelection
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// <para>Gets whether curve segment add operation should be allowed.</para>
    /// </summary>
    protected override bool AllowCurves
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// <para>Gets the cursor delivered by the interaction.</para>
    /// </summary>
    public override Cursor Cursor
    {
      get
      {
        return snapshotCursor;
      }
    }

    /// <summary>
    /// <para>Responds to left mouse down (button pressed) in the <c>DocumentCanvas</c>.</para>
    /// </summary>
    /// <param name="e">The arguments derived from the event.</param>
    /// <param name="pAnnotation">The annotation pertinent to the event derived from
    /// hit-testing.</param>
    public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
    {
      DocumentCanvas dcv = ActiveDocumentCanvas;
      if (dcv != null)
      {
        // The following call will ensure that the origin of mouse event adjusts for the
        // current zoom as well as provides the current mouse location to the page.
        dcv.DrawBuffer.PageClick(e);
      }

      // While the SelectSnapshot interaction is processing the current snapshot (circles marching ants).
      // Any mouse click will abort the process and clear the snapshot.
      if (snapshotState != SelectState.normal)
      {
        // Use rectangle union to encapsulate the previous outlines.
        if (snapshotPoints != null)
        {
          BBRectangleF bb1 = GraphicUtil.FindBoundingBoxPoints(snapshotPoints);
          BBRectangleF bb2 = ActiveDocumentCanvas.PDFToScreen(bb1);
          bb2.Inflate(2, 2);
          InvalidateCanvas(new Region(bb2.ToGDI()));
        }
        // Clear out snapshot
        snapshotState = SelectState.normal;
      }

      base.MouseDownLeft(e, pAnnotation);
    }

    /// <summary>
    /// Automatically, snapshot selected area.  To be called from the thumbnail context
    /// menu, for example.
    /// </summary>
    public void SelectPage(List<int> pSelectedPages)
    {
      if (pSelectedPages != null && pSelectedPages.Count > 0)
      {
        Redline.Core.ActiveDocumentContext.SetPage(pSelectedPages[0], true);
      }
      TakeSnapshot(null);
      restoreDefaultInteraction = true;
    }

    /// <summary>
    /// Automatically, snapshot selected area.  To be called from the Spaces tool context
    /// menu, for example.
    /// </summary>
    public void SelectSpace(Space pSpace)
    {
      Redline.Core.ActiveDocumentContext.SetPage(pSpace.Page.Index, true);
      selectedSpace = pSpace;

      if (GraphicUtil.IsRectangle(pSpace.Path))
      {
        List<BBPointF> listPts = new List<BBPointF>();
        foreach (PolyPointItem pp in pSpace.Path)
        {
          listPts.Add(pp.Point);
        }
        TakeSnapshot(listPts);
      }
      else
      {
        List<BBPointF> curvePath = GraphicUtil.FlattenCurve(pSpace.Path, Mirilix.Types.Core.Enums.CurveToleranceQuality.High);
        TakeSnapshot(curvePath);
      }
      restoreDefaultInteraction = true;
    }

    private void HandleSelectPolygon(List<PolyPointItem> pPolygon)
    {
      List<BBPointF> points = null;

      if (pPolygon != null)
      {
        points = new List<BBPointF>();
        foreach (PolyPointItem item in pPolygon)
        {
          points.Add(item.Point);
        }
      }

      TakeSnapshot(points);
    }

    private void TakeSnapshot(List<BBPointF> pPoints)
    {
      Page activePage = Redline.Core.ActivePage;
      if (activePage == null)
      {
        return;
      }

      // Process snapshot data and abort any rendering in progress
      if (pPoints != null)
      {
        // Clipping the selection to the crop box keeps the rendered area on the page. An empty
        // intersection, for example a polygon drawn wholly in the margin, hides the graphics and
        // repaints the crop box instead of starting a render.
        Polygon poly = Polygon.Clip(new Polygon(pPoints), Polygon.FromRectangle(activePage.CropBox),
            PolygonClipModeEnu.Intersection);
        if (poly == null || poly.IsEmpty())
        {
          snapshotState = SelectState.none;
          InvalidateCanvas(new Region(activePage.CropBox.ToGDI()));
          return;
        }

        snapshotPoints = poly.ToPointFs();

        // HACK: Ideally the clipping library would not return points near zero, but it
        // currently does in certain cases, which can fail when generating snapshots.
        for (int i = 0; i < snapshotPoints.Count; i++)
        {
          BBPointF p = snapshotPoints[i];
          if (BBMath.IsZero(p.X))
          {
            p.X = 0.1f; // Some tiny number around zero, but must be greater than zero
          }
          if (BBMath.IsZero(p.Y))
          {
            p.Y = 0.1f; // Some tiny number around zero, but must be greater than zero
          }
          snapshotPoints[i] = p;
        }

        // Abort any drawing in progress
        AbortSnapshot();
      }
      else
      {
        snapshotPoints = new List<BBPointF>();
        BBRectangleF rcBottomLeft = activePage.CropBox;
        snapshotPoints.Add(new BBPointF(rcBottomLeft.Left, rcBottomLeft.Bottom));
        snapshotPoints.Add(new BBPointF(rcBottomLeft.Right, rcBottomLeft.Bottom));
        snapshotPoints.Add(new BBPointF(rcBottomLeft.Right, rcBottomLeft.Top));
        snapshotPoints.Add(new BBPointF(rcBottomLeft.Left, rcBottomLeft.Top));
      }

      // Start a thread
      if (renderThread == null)
      {
        // Double-checked creation means only one render thread is ever started for this instance.
        // It runs as an STA thread because clipboard calls from it require a single-threaded
        // apartment. As a background thread, it does not keep the process alive.
        lock (syncLock)
        {
          if (renderThread == null)
          {
            renderThread = new Thread(RenderThreadProc);
            renderThread.SetApartmentState(ApartmentState.STA);
            renderThread.IsBackground = true;
            renderThread.Start();
          }
        }
      }

      // Stops any page drawing or cleanse already running, so the worker can move on to the new
      // selection. The selection is enqueued and the waiting worker is woken under the same lock.
      lock (syncLock)
      {
        activePage.AbortDrawing(false);
        if (cleanseWrapper != null)
        {
          cleanseWrapper.Abort();
        }

        pointQueue.Enqueue(snapshotPoints);
        Monitor.PulseAll(syncLock);
      }

      // Resetting returns the interaction to its normal state for the next selection while the
      // worker renders in the background.
      Reset();
    }

    /// <summary>
    /// Marks the current job as aborted, clears any snapshot progress shown for the document, and
    /// stops a running cleanse. Only the worker clears the flag again, when it takes its next job.
    /// </summary>
    private void AbortSnapshot()
    {
      lock (syncLock)
      {
        aborted = true;
        if (progressContext != null)
        {
          Redline.Core.ResetProgress(progressContext);
          progressContext = null;
        }
        if (cleanseWrapper != null)
        {
          cleanseWrapper.Abort();
        }
      }
    }

    private void RenderThreadProc()
    {
      while (true)
      {
        PDFBitmapGDI bm = null;
        APDFGraphics gr = null;
        try
        {
          List<BBPointF> points = null;
          // Wait for some data and process
          lock (syncLock)
          {
            // Wait for the queue to get a value
            while (pointQueue.Count == 0) Monitor.Wait(syncLock);
            // Give 1 ms to allow for more than 1 value to be put into the queue.
            // Prevents a race condition as well.
            Thread.Sleep(1);
            while (pointQueue.Count != 1) points = pointQueue.Dequeue();
            
            points = pointQueue.Dequeue();
            // Clears the abort flag for the new job. Any AbortSnapshot call made before this point
            // applies only to the job that was dropped or already finished.
            aborted = false;
          }

          if (points == null)
          {
            continue;
          }

          BBRectangleF bbSelected = GraphicUtil.FindBoundingBoxPoints(points);
          BBRectangleF bbInit = bbSelected;

          DocumentContext c = ActiveDocumentCanvas.DocumentContext;
          if (c == null)
          {
            continue;
          }
            
          Page page = c.ActivePage;
          if (page == null)
          {
            continue;
          }

          snapshotState = SelectState.flash;
          RefreshCanvas();

          // A negative preference means the snapshot follows the current view: 72 multiplied by
          // the base screen scale and the zoom. For example, a base scale of 1 at 150% zoom gives
          // 108 dpi.
          float resolution;
          if (APreferences.Keg.SnapshotResolution < 0)
          {
            resolution = Redline.BaseScaleX * 72 * c.Scale;
          }
          else
          {
            resolution = (float)APreferences.Keg.SnapshotResolution;
          }

          // At this point bbSelected is in PDF unrotated page coordinates
          // Convert it into document oriented coordinates
          bbSelected.Location = page.ConvertFromPDF(bbSelected.X, bbSelected.Y);

          // Converts the size from points (1/72 inch) to pixels, rounding to the nearest pixel.
          // For example, 144 points at 150 dpi gives 300 pixels. An area that rounds to zero
          // pixels in either direction is skipped.
          int w = (int)(bbSelected.Width * resolution / 72 + 0.5);
          int h = (int)(bbSelected.Height * resolution / 72 + 0.5);

          // Sanity check
          if (w == 0 || h == 0)
          {
            continue;
          }

          // In the PDF coordinates, Y increases from bottom of page to top
          // The chart below shows the relationship of the PDF page vs rotated page vs snapshot when rotated is 0 degrees

          // Width & Height = Page Size
          // ----  R0 ----                     ----   R270 -----
          // |              |                    |             |
          // R270          R90 >  Snapshot    R180          R0 > Snapshot
          // |              |                    |             |
          // ----  R180 ---                     ----   R90  ----

          // With from that setup, here is what the PDF transformation should be for each rotation to get the snapshot bitmap
          // R0   -> Translate -X , -(H - Y - Height), Rotate 0
          // R90  -> Translate -X , -(H - Y)         , Rotate 90
          // R180 -> Translate -X + Width, -(H - Y)  , Rotate 180
          // R270 -> Translate -X + Height, -(H - Y - Width), Rotate 270

          float scale = (float)resolution / 72;
          switch (page.Rotate)
          {
            case 0: // Rotation == 0
              bm = new PDFBitmapGDI(w, h, PDFPixelFormat.Format32bppArgb);
              bm.SetResolution(resolution, resolution);
              gr = APDFGraphics.FromImage(bm, APDFGraphicsType.Normal);
              gr.Clear(BBColor.White);
              gr.ScaleTransform(scale, scale);
              gr.TranslateTransform(-bbSelected.X, -(page.Height - bbSelected.Y - bbSelected.Height));
              break;
            case 90: // Rotation == 90
              // At 90 and 270 degrees the bitmap width and height are swapped, because the
              // rendered area is rotated a quarter turn relative to the page.
              bm = new PDFBitmapGDI(h, w, PDFPixelFormat.Format32bppArgb);
              bm.SetResolution(resolution, resolution);
              gr = APDFGraphics.FromImage(bm, APDFGraphicsType.Normal);
              gr.Clear(BBColor.White);
              gr.ScaleTransform(scale, scale);
              gr.TranslateTransform(-bbSelected.X, -(page.Height - bbSelected.Y));
              break;
            case 180: // Rotation == 180
              bm = new PDFBitmapGDI(w, h, PDFPixelFormat.Format32bppArgb);
              bm.SetResolution(resolution, resolution);
              gr = APDFGraphics.FromImage(bm, APDFGraphicsType.Normal);
              gr.Clear(BBColor.White);
              gr.ScaleTransform(scale, scale);
              gr.TranslateTransform(-bbSelected.X + bbSelected.Width, -(page.Height - bbSelected.Y));
              break;
            case 270: // Rotation == 270
              bm = new PDFBitmapGDI(h, w, PDFPixelFormat.Format32bppArgb);
              bm.SetResolution(resolution, resolution);
              gr = APDFGraphics.FromImage(bm, APDFGraphicsType.Normal);
              gr.Clear(BBColor.White);
              gr.ScaleTransform(scale, scale);
              gr.TranslateTransform(-bbSelected.X + bbSelected.Height, -(page.Height - bbSelected.Y - bbSelected.Width));
              break;
          }

          // The extra scale below undoes the scale set in each case above, so the page draw
          // applies the scale itself through its scale argument.
          gr.OnUpdate3DControl += ActiveDocumentCanvas.Update3DControl;
            
          // Since Scaling & translate is in graphics draw calls, scale annotations back to 1:1
          gr.ScaleTransform(1 / scale, 1 / scale);

          // Create transform matrix that will get us from screen space to snapshot space
          BBMatrix m = BBMatrix.Identity;
          float pw = page.Width;
          float ph = page.Height;
          // Builds the mapping from PDF page space to bitmap space in this order: move the crop
          // box so its center sits at the origin, flip Y, rotate by the page rotation, move to the
          // center of the page, then scale to the output resolution. The operations are written in
          // reverse of the order they apply to a point.
          m.Scale(scale, scale);
          m.Translate(pw / 2, ph / 2);
          m.Rotate(page.Rotate % 360);
          m.Scale(1, -1); // In normal, unrotated screen space, Y increases as we go down
          // Transform will a pdf page and nomalize it so it is centered at 0,0
          m.Translate(-page.CropBox.X, -page.CropBox.Y);
          m.Translate(-page.CropBox.Width / 2, -page.CropBox.Height / 2);

          // Create Clip Path
          IPDFGraphicsPath clip = gr.CreateGraphicsPath();
          // The clip polygon uses the unclipped-but-sanitized PDF points. The matrix above then
          // places it in bitmap space, so only pixels inside a polygon selection are drawn.
          for (int index = 1; index < points.Count; index++)
          {
            clip.AddLine(points[index - 1], points[index]);
          }
          clip.CloseFigure();

          // Apply transform to it
          clip.Transform(m);

          // Setup graphics and draw
          gr.InitializeClip();
          gr.IntersectClip(clip);
          clip.Dispose();
          bool succeeded = false;
          try
          {
            // The 3D close button is hidden only while drawing the snapshot. The finally block
            // restores it and releases the document lock, even when drawing fails.
            Annotation3D.SHOW_CLOSE_BUTTON = false;
            // Rendering goes ahead only if the document's priority lock is acquired. If it is not,
            // succeeded stays false and the area is shown as cancelled.
            if (page.Document.PriorityLockEnter(1.0F, page, true))
            {
              succeeded = page.Draw(gr, BBRectangleF.Empty, 0, 0, scale, Redline.BaseScaleX,
                  APreferences.Keg.SnapshotIncludeMarkups, false, true);
            }
          }
          finally
          {
            Annotation3D.SHOW_CLOSE_BUTTON = true;
            page.Document.PriorityLockExit(1.0F);
          }

          if (succeeded)
          {
            if (APreferences.Keg.SnapshotTakeVector)
            {
              // Vector mode receives the unrotated PDF bounds and points, and the raster bitmap is
              // passed along with them.
              CopyVectorSnapshot(c, bbInit, points, bm.Bitmap);
            }
            else
            {
              SetClipboardImage(bm.Bitmap);
            }
            snapshotState = SelectState.ants;
          }
          else
          {
            snapshotState = SelectState.none;
          }
          RefreshDisplay();
          // Union the previous outlines and current ones for invalidation.
          invalidRegion.MakeEmpty();

          // Maps the corner of the area into the canvas's page layout for the page's rotation, so
          // the invalidated screen rectangle covers the outline actually drawn.
          switch (page.Rotate)
          {
            case 90: bbSelected.Location = new BBPointF(page.PageOffset.Y + page.Height - bbSelected.Y, page.PageOffset.X + bbSelected.X); break;
            case 180: bbSelected.Location = new BBPointF(page.PageOffset.X + page.Width - bbSelected.X, page.PageOffset.Y + page.Height - bbSelected.Y); break;
            case 270: bbSelected.Location = new BBPointF(page.PageOffset.Y + bbSelected.Y, page.PageOffset.X + page.Width - bbSelected.X); break;
            default: bbSelected.Location = new BBPointF(bbSelected.X + page.PageOffset.X, bbSelected.Y + page.PageOffset.Y); break;
          }

          BBRectangleF bb1 = ActiveDocumentCanvas.PDFToScreen(bbSelected);
          // The two-pixel margin also erases the outline's pen width at the edges.
          bb1.Inflate(2, 2);
          invalidRegion.Union(bb1.ToGDI());
          InvalidateCanvas(invalidRegion);
        }
        catch (Exception e)
        {
          // A failure is reported silently and the loop keeps running, so one bad render does not
          // end the worker thread.
          PDFUtil.Report.ErrSilent(e);
        }
        finally
        {
          gr?.Dispose();
          bm?.Dispose();
          // The page and space entry points return to the default interaction once their single
          // snapshot ends. This runs in finally, so it happens whether the render failed, was
          // skipped or succeeded.
          if (restoreDefaultInteraction)
          {
            SetDefaultInteraction();
            restoreDefaultInteraction = false;
          }
        }
      }
    }

    private void RefreshDisplay()
    {
      IMainThreadInvoker invoker = Redline.Core.GetInvoker();
      if (invoker.InvokeRequired)
      {
        // The UI refresh is posted without waiting, so the worker does not block on it. The other
        // helpers use Invoke and wait for the UI thread.
        invoker.BeginInvoke((Handler)RefreshDisplay, new object[0]);
        return;
      }
      Redline.Core.RefreshDisplay();
    }


    private void SetDefaultInteraction()
    {
      IMainThreadInvoker invoker = Redline.Core.GetInvoker();
      if (invoker.InvokeRequired)
      {
        invoker.Invoke((Handler)SetDefaultInteraction, new object[0]);
        return;
      }
      Redline.Core.InputManager.SetDefaultInteraction();
    }


    private void RefreshCanvas()
    {
      IMainThreadInvoker invoker = Redline.Core.GetInvoker();
      if (invoker.InvokeRequired)
      {
        invoker.Invoke((Handler)RefreshCanvas, new object[0]);
        return;
      }
      ActiveDocumentCanvas.Refresh();
    }


    private delegate void InvalidateDelegate(Region reg);

    private void InvalidateCanvas(Region pRegion)
    {
      IMainThreadInvoker invoker = Redline.Core.GetInvoker();
      if (invoker.InvokeRequired)
      {
        invoker.Invoke((InvalidateDelegate)InvalidateCanvas, new object[]
    {
      pRegion
    });
        return;
      }
      ActiveDocumentCanvas.Invalidate(pRegion);
    }


    private delegate void SetImageDelegate(Image bm);

    private void SetClipboardImage(Image pImage)
    {
      IMainThreadInvoker invoker = Redline.Core.GetInvoker();
      if (invoker.InvokeRequired)
      {
        invoker.Invoke((SetImageDelegate)SetClipboardImage, new object[]
    {
      pImage
    });
        return;
      }
      Clipboard.SetImage(pImage);
    }


    /// <summary>
    /// Only a cleanse wrapper created on this interaction's render thread is kept, so Abort targets
    /// this snapshot's work alone.
    /// </summary>
    private void HandleCleanseWrapperCreated(PDFContentCleanseWrapper pWrapper, int pThreadId)
    {
      if (pThreadId == renderThreadId)
      {
        cleanseWrapper = pWrapper;
      }
    }


    /// <summary>
    /// Progress is shown only for this interaction's render thread, and only while a progress
    /// context is set. AbortSnapshot and document close both clear that context.
    /// </summary>
    private void HandleProgress(Page pPage, float pProgress, int pThreadId)
    {
      if (renderThreadId == pThreadId && progressContext != null)
      {
        Redline.Core.SetProgress(progressContext, ProgressModeEnu.Snapshot, (int)(pProgress * 100f));
      }
    }


    private void CopyVectorSnapshot(DocumentContext pDocumentContext, BBRectangleF pBounds, List<BBPointF> pPoints, Bitmap pBitmap)
    {
      // The markups lying wholly inside the snapshot polygon go on the clipboard as one copy item,
      // with the area's bitmap beside them.
      Page page = pDocumentContext.ActivePage;
      BBCopyItem copyItem = new BBCopyItem(page, pBounds);
      using (System.Drawing.Drawing2D.GraphicsPath polygon = new System.Drawing.Drawing2D.GraphicsPath())
      {
        polygon.AddPolygon(pPoints.ConvertAll(p => new PointF(p.X, p.Y)).ToArray());
        foreach (Annotation annotation in page.Annotations)
        {
          BBRectangleF r = annotation.Rect;
          if (polygon.IsVisible(r.Left, r.Top) && polygon.IsVisible(r.Right, r.Top) &&
              polygon.IsVisible(r.Left, r.Bottom) && polygon.IsVisible(r.Right, r.Bottom))
          {
            copyItem.AddItem(annotation, pBounds);
          }
        }
      }
      copyItem.SortAnnotations();
      copyItem.StoreGlobalResources();
      SetClipboardVector(copyItem, pBitmap);
    }

    private delegate void SetVectorDelegate(BBCopyItem pCPI, Bitmap pImage);

    private void SetClipboardVector(BBCopyItem pCopyItem, Bitmap pBitmap)
    {
      IMainThreadInvoker invoker = Redline.Core.GetInvoker();
      if (invoker.InvokeRequired)
      {
        invoker.Invoke((SetVectorDelegate)SetClipboardVector, new object[]
    {
      pCopyItem,
      pBitmap
    });
        return;
      }
      DataObject dataObject = new DataObject();
      dataObject.SetData("Mirilix.Framework.View.Input.BBCopyItem", pCopyItem);
      dataObject.SetImage(pBitmap);
      // The copy item and a bitmap of the same area go into one data object, so applications that
      // do not know the custom format can still paste the image. Passing true keeps the data on
      // the clipboard after the application exits.
      Clipboard.SetDataObject(dataObject, true);
    }

    /// <summary>
    /// <para>Provides a hook for displaying graphics associated with the interactive objects during
    /// the paint-loop.</para>
    /// </summary>
    /// <param name="pDocumentCanvas">The <c>DocumentCanvas</c> associated with the paint-loop.</param>
    /// <param name="pGraphics">The <c>APDFGraphics</c> encapsulating the paint-loop state.</param>
    public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
    {
      switch (snapshotState)
      {
        // Flash the snapshot area
        case SelectSnapshot.SelectState.flash:
          {
            // Turn poly points into a path and colorize it
            IPDFGraphicsPath path = CreateSnapshotPath(pGraphics);
            IPDFBrush brush = pGraphics.CreateBrush(GraphicUtil.SELECT_COLOR);
            pGraphics.FillPath(brush, path);
            brush.Dispose();
            path.Dispose();
          }
          break;

        // Show marching ants
        case SelectSnapshot.SelectState.ants:
          {
            // Turn poly points into a path
            IPDFGraphicsPath path = CreateSnapshotPath(pGraphics);
            // Draw marching ants
            pGraphics.DrawPath(GetSelectPen(pGraphics), path);
            path.Dispose();
          }
          break;
        // Snapshot isn't in process
        case SelectSnapshot.SelectState.normal:
          base.Paint(pDocumentCanvas, pGraphics);
          break;

      }
    }

    private IPDFGraphicsPath CreateSnapshotPath(APDFGraphics pGraphics)
    {
      IPDFGraphicsPath path = pGraphics.CreateGraphicsPath();
      // If no snapshot points have been set yet, an empty path is returned.
      if (snapshotPoints != null)
      {
        DocumentCanvas dcv = ActiveDocumentCanvas;
        for (int i = 1; i < snapshotPoints.Count; i++)
        {
          path.AddLine(dcv.PDFToScreen(snapshotPoints[i - 1]), dcv.PDFToScreen(snapshotPoints[i]));
        }
        path.CloseFigure();
      }
      return path;
    }
  }
}
