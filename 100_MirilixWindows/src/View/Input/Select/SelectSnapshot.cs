  /*
   * Implements a snapshot tool that copies an area of the active page to the clipboard, either as
   * a bitmap or as a vector stamp with the bitmap attached. A selection arrives in one of three
   * ways: a drawn polygon or rectangle, a whole page, or a space's path. ProcessOnSelectPolygon
   * clips the selection to the crop box and queues it for a single background worker thread,
   * waking it through a lock and Monitor pulse. The worker handles only the newest queued polygon.
   * It renders that area into a bitmap clipped to the polygon, then hands the result to the
   * clipboard. Every UI and clipboard call goes through the main-thread invoker. The SelectState
   * field drives Paint: a filled flash while rendering, a dashed outline after success, nothing
   * after failure. Cancel aborts any in-progress stamp content cleansing and clears the progress
   * display.
   */
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Drawing.Imaging;
  using System.Threading;
  using System.Windows.Forms;
  using Mirilix.Core.Application.Rendering.RenderServices;
  using Mirilix.Core.Framework.DocumentView;
  using Mirilix.Core.Graphics;
  using Mirilix.Core.Localization;
  using Mirilix.Core.Utilities;
  using DradeZa;
  using DradeZa.Annotations;
  using DradeZa.Dependencies;
  using DradeZa.PDFGraphics;
  using DradeZa.PDFGraphics.Cleanse;
  using DradeZa.PDFGraphics.Rendering;
  using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
  using DradeZa.Remote;
  using DradeZa.Security;
  using DradeZa.Spaces;
  using DradeZa.Util;
  using DradeZa.Util.Clipping;
  using Mirilix.Types.Core.Enums;
  using Mirilix.Windows.UI.Utilities;
  using Mirilix.Windows.View.Input.Select;
  using Mirilix.Windows.Tabs;
  
  namespace Mirilix.Windows.View.Input.Select
  {
      public class SelectSnapshot : SelectPolyOrRectangle
      {
          /// <summary>
          /// Shared by all instances. Progress and cleanse events raised with any other ID belong
          /// to other operations and are ignored by the two event handlers.
          /// </summary>
          private static readonly int PROGRESS_ID = UniqueID.Get();
  
          /// <summary>
          /// Chooses what Paint draws. It is written by both the UI thread (Reset, mouse and
          /// context switches) and the worker thread (flash, ants, none).
          /// </summary>
          private SelectState m_eState;

          /// <summary>
          /// Selection polygon in PDF page coordinates. Paint uses it for the flash and ants
          /// outlines, and the same list is queued for the worker to render.
          /// </summary>
          private List<BBPointF> m_oPDFFlashPoly;
          /// <summary>
          /// Reused by the worker for its invalidation area; it is emptied and then refilled with
          /// one rectangle per job.
          /// </summary>
          private Region m_oRegion;
          /// <summary>
          /// Created lazily on the first selection and kept for the object's lifetime, since its
          /// loop has no exit. It is a background thread, so it does not keep the process alive.
          /// </summary>
          private Thread m_oCopyThread;
          /// <summary>
          /// Guards the job queue, the cancel flag and cleanse-wrapper aborts in Cancel, and is the
          /// monitor the worker waits on.
          /// </summary>
          private object m_oSync = new object();
          /// <summary>
          /// Pending selections. The worker drains it and keeps only the last entry, so rapid
          /// repeated selections render once.
          /// </summary>
          private Queue<List<BBPointF>> m_oCopyThreadQueue = new Queue<List<BBPointF>>();
          /// <summary>
          /// Set by SelectPage and SelectSpace so the worker restores the default interaction after
          /// that job finishes, whether the job succeeded or not.
          /// </summary>
          private bool m_bResetInteraction;
          /// <summary>
          /// Set by Cancel and cleared when the worker dequeues a new job. SetVector reads it
          /// before and after preparing markups to decide whether to build the stamp.
          /// </summary>
          private bool m_bCancel;
          /// <summary>
          /// Captured from the cleanse-create event during SetPageAsStamp. Aborting it lets Cancel
          /// or a newer selection stop an in-progress vector copy.
          /// </summary>
          private PDFContentCleanseWrapper m_oCachedCleanseWrapper;
          /// <summary>
          /// Context whose progress bar the vector copy drives. It is cleared when that context
          /// closes, so a later Cancel does not reset progress on it.
          /// </summary>
          private DocumentContext m_oCachedDocumentContext;
          /// <summary>
          /// Space chosen through SelectSpace. It decides which markup preference applies in
          /// SetVector and whether space information is stored on the stamp. Init clears it.
          /// </summary>
          private Space m_oSpace;
  
          public SelectSnapshot(InputManager pInputManager, Support.Units.UnitsManager pUnitsManager, Support.Annotations.BatchAnnotationManager pBatchAnnotationManager, string pKey)
              : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
          {
              // Starts from the saved preference; callers may change it afterwards through the
              // property.
              IncludeMarkups = APreferences.Keg.SnapshotIncludeMarkups;
              m_oRegion = new Region();
              m_bCancel = false;
              m_bResetInteraction = false;
              m_oCachedCleanseWrapper = null;
              m_oCachedDocumentContext = null;
              m_oSpace = null;
              // Puts the state to normal before the base class is used. The handlers below cancel
              // work when the view closes and forget the cached context when it closes.
              Reset();
              Redline.Core.OnRedlineClosing += new PDF.Handler(m_oRedline_OnRedlineClosing);
              Redline.Core.OnBeforeDocumentContextClose += m_oRedline_OnBeforeDocumentContextClose;
          }
  
          public override bool SupportSnapToContent
          {
              get
              {
                  return true;
              }
          }
  
          /// <summary>
          /// A null flags object means no copy rights. Otherwise the tool is allowed only when the
          /// document permits copying.
          /// </summary>
          public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
          {
              if (pDocSecurityFlags == null)
                  return false;
  
              return pDocSecurityFlags.CanCopy;
          }
  
          public override bool SelectMarkupAfterPaste
          {
              get
              {
                  // In sticky interaction mode the pasted snapshot is not selected, so the user
                  // can keep taking snapshots.
                  return !InputManager.StickyInterractionMode;
              }
          }
  
          /// <summary>
          /// Also clears the pending reset-interaction flag. For that reason SelectPage and
          /// SelectSpace set the flag only after ProcessOnSelectPolygon has called Reset.
          /// </summary>
          public override void Reset()
          {
              m_eState = SelectState.normal;
              m_bResetInteraction = false;
              base.Reset();
          }
  
          public override void Init()
          {
              // Clears the space so a snapshot drawn later by hand is not treated as a space
              // snapshot.
              m_oSpace = null;
              base.Init();
          }
  
          public override bool IsMarkupIn3DContent(BBRectangleF pBBox)
          {
              // Reports true for every box, whatever its value.
              return true;
          }
  
          private void m_oRedline_OnRedlineClosing()
          {
              Cancel();
          }
  
          public override void OnBeforeDocumentContextSwitch(IDocumentContextCore pDocumentContextOld, IDocumentContextCore pDocumentContextNew)
          {
              // The flash or ants polygon belongs to the old context, so drawing falls back to the
              // base selection behaviour.
              m_eState = SelectState.normal;
          }
  
          public override void OnBeforeDocumentContextPageSwitch(DocumentContext pDocumentContext)
          {
              m_eState = SelectState.normal;
          }

        private void m_oRedline_OnBeforeDocumentContextClose(IDocumentContextCore pDocumentContext)
        {
            // Compared by reference, so only the exact context being closed drops the cached one.
            if (ReferenceEquals(m_oCachedDocumentContext, pDocumentContext))
            {
                m_oCachedDocumentContext = null;
            }
        }
  
          public override void OnBeforeInteractionModeSwitch(AInteraction pNewMode, bool pPush)
          {
              // Leaving the tool aborts any vector copy in progress and clears its progress
              // display.
              Cancel();
          }
  
          public override string Message
          {
              get { return CoreLoc.Translated.StrSelectImageMsg; }
          }
  
          public override bool AllowAnnotationSelection
          {
              get { return false; }
          }
  
          protected override bool AllowCurves
          {
              get { return false; }
          }
  
          public override Cursor Cursor
          {
              get { return CursorManager.Snapshot; }
          }
  
          public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
          {
              // Every left click clears a finished snapshot outline before starting a new
              // selection. The outline's bounding box is converted to screen space and grown by 2
              // pixels on each side so the pen edges are repainted too.
              ActiveDocumentCanvas?.PageClick(e);

              if (m_eState != SelectState.normal)
              {
                  if (m_oPDFFlashPoly != null)
                  {
                      BBRectangleF pdfRect = GraphicUtil.FindBoundingBoxPoints(m_oPDFFlashPoly);
                      BBRectangleF rect = ActiveDocumentCanvas.PDFToScreen(pdfRect);
                      rect.Inflate(2, 2);
                      Invalidate(new Region(rect.ToGDI()));
                  }

                  m_eState = SelectState.normal;
              }
              base.MouseDownLeft(e, pAnnotation);
          }

        public void SelectPage(List<int> pSelectedPages)
        {
            // Only the first listed page becomes active. With a null or empty list the current
            // active page is used. The null polygon then captures that page's whole crop box.
            if (pSelectedPages != null && pSelectedPages.Count > 0)
            {
                Redline.Core.ActiveDocumentContext.SetActivePageIndex(pSelectedPages[0]);
            }
            ProcessOnSelectPolygon(null);
            // Must follow ProcessOnSelectPolygon, because its Reset call clears this flag.
            m_bResetInteraction = true;
        }
  
          public void SelectSpace(Space pSpace)
          {
              // The space's own page is made active first, because ProcessOnSelectPolygon clips
              // against and renders the active page.
              Redline.Core.ActiveDocumentContext.SetActivePageIndex(pSpace.Page.Index);
              m_oSpace = pSpace;
  
              // Rectangular paths are copied point by point. Any other path is flattened into line
              // segments at normal curve tolerance.
              if (GraphicUtil.IsRectangle(pSpace.Path))
              {
                  List<BBPointF> points = new List<BBPointF>();
                  foreach (PolyPointItem pp in pSpace.Path)
                  {
                      points.Add(pp.Point);
                  }
                  ProcessOnSelectPolygon(points);
              }
              else
              {
                  List<BBPointF> points = GraphicUtil.FlattenCurve(pSpace.Path, CurveToleranceQuality.Normal);
                  ProcessOnSelectPolygon(points);
              }
              m_bResetInteraction = true;
          }
  
          protected override void SelectPolygon(List<PolyPointItem> pPDFPoints)
          {
              // A null point list passes through as null, which ProcessOnSelectPolygon treats as
              // the whole page.
              List<BBPointF> points = null;
              if (pPDFPoints != null)
              {
                  points = new List<BBPointF>();
                  foreach (PolyPointItem pp in pPDFPoints)
                  {
                      points.Add(pp.Point);
                  }
              }
              ProcessOnSelectPolygon(points);
          }

          private void ProcessOnSelectPolygon(List<BBPointF> pPoints)
          {
              // With no active page the selection is dropped and nothing is queued.
              Page page = Redline.Core.ActivePage;
              if (page == null)
                  return;

              if (pPoints != null)
              {
                  // Keeps only the part of the selection inside the crop box. A selection entirely
                  // off the page gives an empty polygon. The state then becomes none, the crop box
                  // area is invalidated, and no job is queued.
                  Polygon pg = Polygon.Clip(new Polygon(pPoints), Polygon.FromRectangle(page.CropBox), PolygonClipModeEnu.Intersection);
                  if (pg == null || pg.IsEmpty())
                  {
                      m_eState = SelectState.none;
                      Invalidate(new Region(page.CropBox.ToGDI()));
                      return;
                  }

                  m_oPDFFlashPoly = pg.ToPointFs();
                  // Any coordinate that BBMath.IsZero treats as zero is replaced by 0.1. For
                  // example, the point (0, 300) becomes (0.1, 300).
                  for (int i = 0; i < m_oPDFFlashPoly.Count; i++)
                  {
                      BBPointF p = m_oPDFFlashPoly[i];
                      if (BBMath.IsZero(p.X))
                          p.X = 0.1f;
                      if (BBMath.IsZero(p.Y))
                          p.Y = 0.1f;
                      m_oPDFFlashPoly[i] = p;
                  }

                  // Aborts an earlier job's vector copy and raises the cancel flag. The worker
                  // clears the flag when it takes the new polygon. A whole-page request (the else
                  // branch) does not cancel.
                  Cancel();
              }
              else
              {
                  // The whole crop box as four corners: bottom-left, bottom-right, top-right,
                  // top-left.
                  m_oPDFFlashPoly = new List<BBPointF>();
                  BBRectangleF pageRect = page.CropBox;
                  m_oPDFFlashPoly.Add(new BBPointF(pageRect.Left, pageRect.Bottom));
                  m_oPDFFlashPoly.Add(new BBPointF(pageRect.Right, pageRect.Bottom));
                  m_oPDFFlashPoly.Add(new BBPointF(pageRect.Right, pageRect.Top));
                  m_oPDFFlashPoly.Add(new BBPointF(pageRect.Left, pageRect.Top));
              }

              // Double-checked creation. The outer test skips the lock once the thread exists, and
              // the inner test stops two racing calls from starting two threads. The thread runs
              // in a single-threaded apartment.
              if (m_oCopyThread == null)
              {
                  lock (m_oSync)
                  {
                      if (m_oCopyThread == null)
                      {
                          m_oCopyThread = new Thread(copyThreadFunc);
                          m_oCopyThread.SetApartmentState(ApartmentState.STA);
                          m_oCopyThread.IsBackground = true;
                          m_oCopyThread.Start();
                      }
                  }
              }

              // The abort stops a stamp build already running. PulseAll wakes the worker if it is
              // waiting on the empty queue.
              lock (m_oSync)
              {
                  // stop pending copies
                  if (m_oCachedCleanseWrapper != null)
                      m_oCachedCleanseWrapper.Abort();

                  m_oCopyThreadQueue.Enqueue(m_oPDFFlashPoly);
                  Monitor.PulseAll(m_oSync);
              }

              // Returns the state to normal; the worker switches it to flash when it starts
              // rendering.
              Reset();
          }
  
          private void Cancel()
          {
              // Taken under the same lock as enqueueing, so a cancel and a new job cannot
              // interleave their wrapper aborts.
              lock (m_oSync)
              {
                  m_bCancel = true;
                  if (m_oCachedDocumentContext != null)
                  {
                      Revu.Application.ResetProgress(m_oCachedDocumentContext);
                      m_oCachedDocumentContext = null;
                  }
                  if (m_oCachedCleanseWrapper != null)
                      m_oCachedCleanseWrapper.Abort();
              }
          }
  
          /// <summary>
          /// When true, markups are drawn into the raster and, with no space selected, flattened
          /// into the vector stamp.
          /// </summary>
          public bool IncludeMarkups { get; set; }
  
          /// <summary>
          /// Used to marshal Invalidate, SetImage and SetVector calls from the worker onto the main
          /// thread.
          /// </summary>
          private delegate void InvalidateDelegate(Region reg);
  
          private delegate void SetImageDelegate(System.Drawing.Image bm);

          private delegate void SetVectorDelegate(BBCopyItem pCPI, Bitmap pImage);

          private void copyThreadFunc()
          {
              // Runs forever, one snapshot per pass. Each exception is reported and the loop
              // continues, so one failed job does not stop later ones.
              while (true)
              {
                  Bitmap bm = null;
                  try
                  {
                      List<BBPointF> polygon = null;
                      lock (m_oSync)
                      {
                          // Loops rather than waiting once, so a wake-up with the queue still
                          // empty waits again.
                          while (m_oCopyThreadQueue.Count == 0)
                          {
                              Monitor.Wait(m_oSync);
                          }

                          // Pauses one millisecond while holding the lock before draining the
                          // queue.
                          Thread.Sleep(1);

                          // Discards all but the newest entry. For example, with three queued
                          // polygons the first two are dropped and the third is rendered.
                          while (m_oCopyThreadQueue.Count != 1)
                          {
                              polygon = m_oCopyThreadQueue.Dequeue();
                          }
                          polygon = m_oCopyThreadQueue.Dequeue();
                          // A new job starts uncancelled; Cancel calls made before this point
                          // affected only older jobs.
                          m_bCancel = false;
                      }
                      if (polygon == null) // Shouldn't happen, but it prevents a error
                      {
                          continue;
                      }

                      // The unconverted PDF rectangle is kept for the vector stamp's clip. The
                      // pdfRect copy gets a converted location for bitmap placement and
                      // invalidation.
                      BBRectangleF origPdfRect = GraphicUtil.FindBoundingBoxPoints(polygon);
                      BBRectangleF pdfRect = origPdfRect;

                      DocumentContext dc = ActiveDocumentCanvas.DocumentContext;
                      // Without a context or active page the job is skipped and the state stays as
                      // Reset left it.
                      if (dc == null)
                      {
                          continue;
                      }
                      Page page = dc.ActivePage;
                      if (page == null)
                      {
                          continue;
                      }
                      // Refresh uses a synchronous Invoke, so the highlighted polygon is on screen
                      // before the render starts.
                      m_eState = SelectState.flash; // animate!
                      Refresh();

                      float scale;
                      // A negative preference means the current view's resolution, computed as
                      // base scale × 72 × zoom. Any other value is a fixed resolution in dots per
                      // inch. Either way, pdf_scale is pixels per PDF point.
                      if (APreferences.Keg.SnapshotResolution < 0)
                      {
                          scale = Redline.BaseScaleX * 72f * dc.Scale;
                      }
                      else
                      {
                          scale = APreferences.Keg.SnapshotResolution;
                      }

                      // Only the location is converted; width and height stay in points.
                      pdfRect.Location = page.ConvertFromPDF(pdfRect.X, pdfRect.Y);

                      // The + 0.5 rounds to the nearest pixel. For example, at 144 dpi a 216 × 72
                      // pt area becomes 432 × 144 pixels. A dimension that rounds to 0 skips the
                      // job.
                      int xlate_x = (int)(pdfRect.Width * scale / 72f + 0.5f);
                      int xlate_y = (int)(pdfRect.Height * scale / 72f + 0.5f);
                      if (xlate_x == 0 || xlate_y == 0)
                      {
                          continue;
                      }

                      float pdf_scale = (float)scale / 72f;

                      BBPointF translation = BBPointF.Empty;
                      // For 90 and 270 the bitmap's width and height are swapped, because the
                      // rotated page shows the area's height horizontally. Each translation moves
                      // the selected area's visible corner to the bitmap origin.
                      switch (page.Rotate)
                      {
                          case 0:
                              bm = new System.Drawing.Bitmap(xlate_x, xlate_y, PixelFormat.Format32bppArgb);
                              bm.SetResolution(scale, scale);
                              translation.X = -1 * pdfRect.X;
                              translation.Y = -1 * (page.Height - pdfRect.Y - pdfRect.Height);
                              break;
                          case 90:
                              bm = new System.Drawing.Bitmap(xlate_y, xlate_x, PixelFormat.Format32bppArgb);
                              bm.SetResolution(scale, scale);
                              translation.X = -1 * pdfRect.X;
                              translation.Y = -1 * (page.Height - pdfRect.Y);
                              break;
                          case 180:
                              bm = new System.Drawing.Bitmap(xlate_x, xlate_y, PixelFormat.Format32bppArgb);
                              bm.SetResolution(scale, scale);
                              translation.X = -1 * pdfRect.X + pdfRect.Width;
                              translation.Y = -1 * (page.Height - pdfRect.Y);
                              break;
                          case 270:
                              bm = new System.Drawing.Bitmap(xlate_y, xlate_x, PixelFormat.Format32bppArgb);
                              bm.SetResolution(scale, scale);
                              translation.X = -1 * pdfRect.X + pdfRect.Height;
                              translation.Y = -1 * (page.Height - pdfRect.Y - pdfRect.Width);
                              break;
                      }
                      bool successDraw = false;
                      // The scale, translate and unscale sequence applies the translation in
                      // device pixels (translation × pdf_scale) without leaving a scale in place.
                      // The page matrix below supplies the scaling for drawing.
                      bm.AsPDFGraphics(PDFFactory.Worker.GetActiveGraphicsFactory(), (g) =>
                      {
                          g.Clear(BBColor.White);
                          g.ScaleTransform(pdf_scale, pdf_scale);
                          g.TranslateTransform(translation.X, translation.Y);
                          g.ScaleTransform(1 / pdf_scale, 1 / pdf_scale);

                          // Builds the page-to-bitmap transform. It scales by pdf_scale, rotates
                          // by the page's Rotate about the page centre, flips y because PDF y
                          // points up, and shifts so the crop box is centred.
                          BBMatrix mat = BBMatrix.Identity;
                          float page_w = page.Width;
                          float page_h = page.Height;
                          mat.Scale(pdf_scale, pdf_scale);
                          mat.Translate(page_w / 2, page_h / 2);
                          mat.Rotate(page.Rotate % 360);
                          mat.Scale(1, -1);
                          mat.Translate(-page.CropBox.X, -page.CropBox.Y);
                          mat.Translate(page.CropBox.Width / -2, page.CropBox.Height / -2);

                          // The clip is built from the selection's edges, closed back to the first
                          // point, and moved by the same page matrix so it lines up with the
                          // rendered content. Everything outside the polygon stays white.
                          using (var path = g.CreateGraphicsPath())
                          {
                              for (int i = 1; i < polygon.Count; i++)
                              {
                                  path.AddLine(polygon[i - 1], polygon[i]);
                              }
                              path.CloseFigure();

                              path.Transform(mat);
                              g.InitializeClip();
                              g.IntersectClip(path);
                          }
  
                          // Keeps 3D annotations' close button out of the capture. The finally
                          // block restores it even if rendering throws.
                          PDF.Annotations.Annotation3D.SHOW_CLOSE_BUTTON = false;

                          try
                          {
                              // Markups are drawn only when IncludeMarkups is set. No clip
                              // rectangle is passed, so the polygon clip on the graphics limits
                              // the output.
                              var dp = new DrawParams
                              {
                                  DrawAnnotations = this.IncludeMarkups,
                                  NoClip = true,
                                  AnnotationDimInfo = AnnotationContextDimInfo.CreateFromContext(dc),
                              };
                              RenderServiceRequest lServiceRequest = new RenderServiceRequest(page)
                              {
                                  Graphics = g,
                                  Scale = pdf_scale,
                                  BaseScale = Redline.BaseScaleX,
                                  ClipRect = BBRectangle.Empty,
                                  DrawParams = dp,
                              };
                              // Only a SUCCESS result counts. Any other result leaves nothing
                              // copied and sets the state to none.
                              successDraw = Revu.Application.RenderService.ProcessRenderRequest(lServiceRequest).DrawResult == DrawResult.SUCCESS;
                          }
                          finally
                          {
                              PDF.Annotations.Annotation3D.SHOW_CLOSE_BUTTON = true;
                          }
                      });
                      if (successDraw)
                      {
                          // Vector mode builds a stamp from a temporary copy of the page and also
                          // attaches this bitmap. Otherwise only the bitmap goes to the clipboard.
                          if (APreferences.Keg.SnapshotTakeVector)
                          {
                              SetVector(dc, origPdfRect, polygon, bm);
                          }
                          else
                          {
                              SetImage(bm);
                          }
                          m_eState = SelectState.ants;
                      }
                      else
                      {
                          m_eState = SelectState.none;
                      }
                      // Posted asynchronously, unlike the other marshalled calls, so the worker
                      // does not wait for the full display refresh.
                      RefreshDisplay();
                      m_oRegion.MakeEmpty();

                      // Moves the area's location into canvas coordinates, adding the page offset
                      // and mirroring for the page rotation. Rotations other than the four listed
                      // use the unrotated formula.
                      switch (page.Rotate)
                      {
                          case 0:
                              pdfRect.Location = new BBPointF(pdfRect.X + page.PageOffset.X, pdfRect.Y + page.PageOffset.Y);
                              break;
                          case 90:
                              pdfRect.Location = new BBPointF(page.PageOffset.Y + page.Height - pdfRect.Y, page.PageOffset.X + pdfRect.X);
                              break;
                          case 180:
                              pdfRect.Location = new BBPointF(page.PageOffset.X + page.Width - pdfRect.X, page.PageOffset.Y + page.Height - pdfRect.Y);
                              break;
                          case 270:
                              pdfRect.Location = new BBPointF(page.PageOffset.Y + pdfRect.Y, page.PageOffset.X + page.Width - pdfRect.X);
                              break;
                          default:
                              pdfRect.Location = new BBPointF(pdfRect.X + page.PageOffset.X, pdfRect.Y + page.PageOffset.Y);
                              break;
                      }

                      BBRectangleF invalSTemp = ActiveDocumentCanvas.PDFToScreen(pdfRect);
                      // Grown by 2 pixels so the outline's pen width is repainted as well.
                      invalSTemp.Inflate(2, 2);
                      m_oRegion.Union(invalSTemp.ToGDI());

                      Invalidate(m_oRegion);
                  }
                  catch (Exception e)
                  {
                      // Reported without interrupting the user. The finally block still disposes
                      // the bitmap and restores the interaction.
                      PDFUtil.Report.ErrSilent(e);
                  }
                  finally
                  {
                      // SetImage and SetVector marshal with the synchronous Invoke, so the
                      // clipboard calls have returned before the bitmap is disposed here.
                      bm?.Dispose();
                      // Page and space snapshots leave the tool after their single job, on success
                      // or failure.
                      if (m_bResetInteraction)
                      {
                          SetDefaultInteraction();
                          m_bResetInteraction = false;
                      }
                  }
              }
          }
  
          // called on worker thread helper functiions to deal with redline threading crap
          private void RefreshDisplay()
          {
              // From the worker it re-posts itself asynchronously and returns; on the main thread
              // it refreshes the whole display.
              Mirilix.Core.Utilities.IMainThreadInvoker pInvoker = Redline.Core.GetInvoker();

              if (pInvoker.InvokeRequired)
              {
                  pInvoker.BeginInvoke(new Handler(this.RefreshDisplay), Array.Empty<object>());
                  return;
              }
              Redline.Core.RefreshDisplay();
          }
  
          private void SetDefaultInteraction()
          {
              // Uses the waiting Invoke, so the default interaction is set before the worker
              // clears its reset flag.
              Mirilix.Core.Utilities.IMainThreadInvoker pInvoker = Redline.Core.GetInvoker();

              if (pInvoker.InvokeRequired)
              {
                  pInvoker.Invoke(new Handler(this.SetDefaultInteraction), Array.Empty<object>());
                  return;
              }
              InputManager.SetDefaultInteraction();
          }
  
          private void Refresh()
          {
              // Waits for the canvas refresh so the flash state is painted before rendering
              // continues.
              Mirilix.Core.Utilities.IMainThreadInvoker pInvoker = Redline.Core.GetInvoker();

              if (pInvoker.InvokeRequired)
              {
                  pInvoker.Invoke(new Handler(this.Refresh), Array.Empty<object>());
                  return;
              }
              ActiveDocumentCanvas.Refresh();
          }
  
          private void Invalidate(Region reg)
          {
              // Marshals with the region as its single argument and waits for the invalidation to
              // finish.
              Mirilix.Core.Utilities.IMainThreadInvoker pInvoker = Redline.Core.GetInvoker();

              if (pInvoker.InvokeRequired)
              {
                  pInvoker.Invoke(new InvalidateDelegate(this.Invalidate), new object[] { reg });
                  return;
              }
              ActiveDocumentCanvas.Invalidate(reg);
          }
  
          private void SetImage(System.Drawing.Image bm)
          {
              // Runs on the main thread, where the clipboard is written.
              Mirilix.Core.Utilities.IMainThreadInvoker pInvoker = Redline.Core.GetInvoker();

              if (pInvoker.InvokeRequired)
              {
                  pInvoker.Invoke(new SetImageDelegate(this.SetImage), new object[] { bm });
                  return;
              }
              Clipboard.SetImage(bm);
          }

          private void SetVector(DocumentContext pDocumentContext, BBRectangleF pClipRectangle, List<BBPointF> pClipPath, Bitmap pImage)
          {
              // Runs on the worker thread. It copies the active page into a temporary document
              // and, if asked, bakes markups into it. It then turns the clipped area into a
              // snapshot stamp and puts a copy item for the stamp, plus the bitmap, on the
              // clipboard. The temporary document is always closed.
              Document doc = null;
              try
              {
                  if (pDocumentContext == null)
                      return;
                  // Lets Documents_OnProgressLoad report progress for this context and lets Cancel
                  // reset it.
                  m_oCachedDocumentContext = pDocumentContext;

                  // Captured at the start. A cancel raised later is seen only through the live
                  // m_bCancel check before the stamp is built. The local also becomes true when
                  // the stamp cannot be created.
                  bool cancel = m_bCancel;

                  doc = Redline.Core.Documents.CreateTempDocument("temp.pdf");
                  List<int> pgnums = new List<int>();
                  pgnums.Add(pDocumentContext.ActivePageIndex);
                  // Copies only the active page into the temporary document at index 0.
                  doc.DocCatalog.Pages.Insert(0, pDocumentContext.Document, pgnums, false, false, false, true, false, -1, false);
                  // For remote documents, the remote markups are committed onto the temporary page
                  // on the main thread, so they can be included.
                  if (pDocumentContext.Document.RemoteDocument != null)
                  {
                      Redline.Core.GetInvoker().Invoke(new ARemoteDocument.HandlerCommitMarkups(pDocumentContext.Document.RemoteDocument.CommitMarkups),
                          new object[] { doc, pgnums });
                  }
                  Page page = doc.DocCatalog.Pages[0];
                  // Markups are prepared when the space-markup preference is on and a space was
                  // chosen, or when IncludeMarkups is on and no space was chosen. For example,
                  // IncludeMarkups on with a space chosen and the preference off skips this block.
                  bool ooEmbedSpaceMarkups = APreferences.Keg.SnapshotIncludeMarkupsFromSpaces && m_oSpace != null;
  
                  if (ooEmbedSpaceMarkups || IncludeMarkups && m_oSpace == null)
                  {
                      // deal with 3D annotations
                      // 1) remove 3D annots which are in closed views
                      // 2) remove 3D annots and rasterized those with views in open views
                      List<Annotation3D> annot3DToRemove = new List<Annotation3D>();
                      List<Annotation> markupsInClosedViews = new List<Annotation>();
                      List<Annotation> markupsInOpenViews = new List<Annotation>();
                      List<Tuple<PDFBitmap, BBRectangleF>> imagesToAdd = new List<Tuple<PDFBitmap, BBRectangleF>>();
                      // Runs on the main thread. Markups get their Filtered flag from the Markups
                      // tab filter. A 3D annotation with a live counterpart on the canvas (matched
                      // by MD5) is queued for removal, and a static image of its scene at the live
                      // size is queued for its rectangle.
                      Redline.Core.GetInvoker().Invoke((Action)(() =>
                      {
                          DockTabMarkup markupsTab = Redline.Core.DockTabs["Markups"] as DockTabMarkup;
                          page.Annotations.Load(false, true);
                          foreach (Annotation annotation in page.Annotations)
                          {
                              AnnotationMarkup note = annotation as AnnotationMarkup;
                              if (note != null)
                              {
                                  annotation.Filtered = markupsTab.Filter3(pDocumentContext, note);
                              }
                              else if (annotation is Annotation3D)
                              {
                                  Annotation3D annot3D = annotation as Annotation3D;
                                  Annotation3D annot3Dreal = (pDocumentContext.DocumentCanvas as DocumentCanvas).Get3DAnnotation(annot3D.GetMD5());
                                  if (annot3Dreal != null)
                                  {
                                      annot3DToRemove.Add(annot3D);
                                      PDFBitmap bmp = null;
                                      bmp = annot3D.Scene.GetImageStatic(annot3Dreal.Rect.Width, annot3Dreal.Rect.Height, false, true);
                                      imagesToAdd.Add(new Tuple<PDFBitmap, BBRectangleF>(bmp, annot3D.Rect));
                                  }
                              }
                          }
                      }));
  
                      // Markups bound to a 3D view count as being in an open view only when their
                      // 3D annotation is being replaced and its live scene shows that view. The &&
                      // means real3D is read only after the removal list contains the annotation.
                      foreach (Annotation annotation in page.Annotations)
                      {
                          AnnotationMarkup markup = annotation as AnnotationMarkup;
                          if (markup != null && markup.Annotation3D != null && markup.View3D != null)
                          {
                              Annotation3D real3D = (pDocumentContext.DocumentCanvas as DocumentCanvas).Get3DAnnotation(markup.Annotation3D.GetMD5());
                              if (annot3DToRemove.Contains(markup.Annotation3D) && real3D.Scene.InView(markup.View3D))
                              {
                                  markupsInOpenViews.Add(markup);
                              }
                              else
                              {
                                  markupsInClosedViews.Add(markup);
                              }
                          }
                      }
  
                      // Open-view markups are unbound so they survive the removal of their 3D
                      // annotation. Closed-view markups are deleted with it.
                      foreach (Annotation annotation in markupsInOpenViews)
                      {
                          AnnotationMarkup m = annotation as AnnotationMarkup;
                          if (m != null)
                              m.UnbindAnnotation3D();
                      }
                      foreach (Annotation annotation in markupsInClosedViews)
                      {
                          page.Annotations.Delete(annotation, false);
                      }
                      foreach (Annotation3D annotation in annot3DToRemove)
                      {
                          page.Annotations.Delete(annotation, false);
                      }

                      PDFFactory.Worker.GetActiveGraphicsFactory();
                      // Each replaced 3D annotation becomes an image annotation showing its static
                      // render, scaled into the original rectangle.
                      foreach (Tuple<PDFBitmap, BBRectangleF> imageAndRect in imagesToAdd)
                      {
                          AnnotationBBImage bbimage = page.Annotations.Add(AnnotationTypeEnu.BBImage, null) as AnnotationBBImage;
                          bbimage.PDFBitmap = imageAndRect.Item1;
                          bbimage.ImageType = PDF.PDFTypes.ImageTypeEnum.Scaling;
                          bbimage.RectangleF = imageAndRect.Item2;
                          bbimage.Rebuild();
                      }
                      // bring the markups of open views to the front so their order is kept on the stamp
                      page.Annotations.BringToFront(markupsInOpenViews, false);

                      // Flattens all markups, form fields and 3D content into the temporary page's
                      // content, so the stamp shows them.
                      FlattenMarkupOptions fmo = new FlattenMarkupOptions(Redline.Core.Documents, false);
                      fmo.MarkupSet = FlattenMarkupOptions.MarkupSetEnum.All;
                      fmo.FlattenFormFields = true;
                      fmo.Flatten3D = true;
                      page.FlattenMarkups(fmo, true, -1, false, null);
                  }
  
                  // Live check: a cancel raised during markup preparation skips building the
                  // stamp.
                  if (!m_bCancel)
                  {
  
                      AnnotationBRXStamp stamp = doc.DocCatalog.Pages[0].Annotations.Add(AnnotationTypeEnu.BRXStamp, null) as AnnotationBRXStamp;
  
                      stamp.Snapshot = true;
                      // Subscribed only around SetPageAsStamp, so its cleanse wrapper can be
                      // aborted and its progress shown under PROGRESS_ID.
                      Redline.Core.Documents.OnPDFContentCleanseCreate += new HandlerPDFContentCleanse(Documents_OnPDFContentCleanseCreate);
                      Redline.Core.Documents.OnProgressLoad += new HandlerPageProgress(Documents_OnProgressLoad);
                      // On failure the half-built stamp is removed and cancel is set, so nothing
                      // is copied.
                      if (!stamp.SetPageAsStamp(page, pClipRectangle, pClipPath, true, PROGRESS_ID,
                                               true))
                      {
                          doc.DocCatalog.Pages[0].Annotations.Delete(stamp, false);
                          cancel = true;
                      }
                      if (m_oSpace != null)
                      {
                          // The points are cloned so the stamp does not share PolyPointItem
                          // objects with the space's path.
                          List<PolyPointItem> polyList = new List<PolyPointItem>();
                          foreach (PolyPointItem pp in m_oSpace.Path)
                          {
                              polyList.Add(pp.Clone());
                          }
  
                          stamp.StoreSpaceInformation(m_oSpace.Title, polyList);
                      }

                      // Stops later aborts from reaching a finished wrapper and clears the
                      // progress display. The finally block unsubscribes again, which covers the
                      // exception path.
                      m_oCachedCleanseWrapper = null;
                      Redline.Core.Documents.OnProgressLoad -= new HandlerPageProgress(Documents_OnProgressLoad);
                      Redline.Core.Documents.OnPDFContentCleanseCreate -= new HandlerPDFContentCleanse(Documents_OnPDFContentCleanseCreate);
                      Revu.Application.ResetProgress(m_oCachedDocumentContext);
                      if (!cancel)
                      {
                          // The copy item holds the stamp at its own rectangle, with the original
                          // area as its clip. StoreGlobalResources keeps the stamp's resources
                          // available to the copy item after the temporary document closes.
                          BBCopyItem cpi = new BBCopyItem(Redline.Core.ActivePage, pClipRectangle, (BBCopyItemContext)null);
                          cpi.AddItem(stamp, stamp.RectangleF);
                          cpi.StoreGlobalResources();
                          SetVector(cpi, pImage);
                      }
                  }
              }
              catch (Exception ex)
              {
                  // Unlike the worker's silent report, errors while building the vector copy are
                  // reported visibly.
                  PDFUtil.Report.Err(ex);
              }
              finally
              {
                  Redline.Core.Documents.OnProgressLoad -= new HandlerPageProgress(Documents_OnProgressLoad);
                  Redline.Core.Documents.OnPDFContentCleanseCreate -= new HandlerPDFContentCleanse(Documents_OnPDFContentCleanseCreate);
                  if (doc != null)
                      Redline.Core.Documents.Close(doc, true, false, false);
              }
          }
  
          void Documents_OnPDFContentCleanseCreate(PDFContentCleanseWrapper pContentCleanser, int pProgressID)
          {
              // Cleansers created for other operations carry other progress IDs and are not
              // captured.
              if (pProgressID == PROGRESS_ID)
              {
                  m_oCachedCleanseWrapper = pContentCleanser;
              }
          }
  
          void Documents_OnProgressLoad(Page pPage, float pProgress, int pProgressID)
          {
              // Progress arrives as a fraction; for example, 0.375 is shown as 37 percent.
              if (PROGRESS_ID == pProgressID && m_oCachedDocumentContext != null)
              {
                  Revu.Application.SetProgress(m_oCachedDocumentContext, ProgressModeEnu.Snapshot, (int)(pProgress * 100));
              }
          }
  
          private void SetVector(BBCopyItem pCPI, Bitmap pImage)
          {
              // Runs on the main thread, which owns the clipboard.
              Mirilix.Core.Utilities.IMainThreadInvoker pInvoker = Redline.Core.GetInvoker();

              if (pInvoker.InvokeRequired)
              {
                  pInvoker.Invoke(new SetVectorDelegate(this.SetVector), new object[] { pCPI, pImage });
                  return;
              }

              // The copy item is stored under this named format for pasting back into the
              // application. The bitmap goes alongside so other programs can paste an image.
              // SetDataObject with true keeps the data after the application exits.
              DataObject dataObj = new DataObject();
              dataObj.SetData("Mirilix.Windows.View.Input.BBCopyItem", pCPI);
              dataObj.SetImage(pImage);

              Clipboard.SetDataObject(dataObj, true);
          }
  
          public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
          {
              // In the flash state the polygon is filled with the selection colour while
              // rendering. In ants it is outlined with the selection pen after success. In normal
              // the base class draws the in-progress selection. In none nothing is drawn.
              switch (m_eState)
              {
                  case SelectState.flash:
                      IPDFGraphicsPath path = GetScreenPath(pGraphics);
                      IPDFBrush brush = pGraphics.CreateBrush(GraphicUtil.SELECT_COLOR);
                      pGraphics.FillPath(brush, path);
                      ((IDisposable)brush).Dispose();
                      ((IDisposable)path).Dispose();
                      break;

                  case SelectState.ants:
                      IPDFGraphicsPath path2 = GetScreenPath(pGraphics);
                      pGraphics.DrawPath(GetSelectPen(pGraphics), path2);
                      ((IDisposable)path2).Dispose();
                      break;

                  case SelectState.normal:
                      base.Paint(pDocumentCanvas, pGraphics);
                      break;

                  case SelectState.none:
                      break;
              }
          }
  
          private IPDFGraphicsPath GetScreenPath(APDFGraphics pPDfGraphics)
          {
              // The path is built in screen coordinates from the PDF polygon and closed back to
              // the first point. With no polygon an empty path is returned.
              IPDFGraphicsPath path = pPDfGraphics.CreateGraphicsPath();

              if (m_oPDFFlashPoly != null)
              {
                  DocumentCanvas pc = ActiveDocumentCanvas;
                  for (int i = 1; i < m_oPDFFlashPoly.Count; i++)
                  {
                      path.AddLine(pc.PDFToScreen(m_oPDFFlashPoly[i - 1]), pc.PDFToScreen(m_oPDFFlashPoly[i]));
                  }
                  path.CloseFigure();
              }
              return path;
          }
  
          /// <summary>
          /// none, set after failure or an empty selection, draws nothing. normal defers to the
          /// base class. flash is used while the worker renders. ants is used once a snapshot has
          /// been copied.
          /// </summary>
          private enum SelectState
          {
              none = -1,
              normal = 0,
              flash,
              ants,
          };
      }
  }
