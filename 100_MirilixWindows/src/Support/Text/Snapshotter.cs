/*
 * Renders a user-chosen region of a PDF page to a bitmap and turns the same region into a snapshot
 * stamp wrapped in a copy item. Both CreateSnapshot overloads resolve the polygon and the page,
 * clip the region to the crop box, and pass that clipped outline to the presenter as a flash
 * polygon. They then run copyTask on the thread pool. copyTask sizes the bitmap for the snapshot
 * resolution and draws into it. On success it calls CreateCopyItem, which copies the active page
 * into a temporary document, reworks its markups and 3D content, and stamps the clipped area. Each
 * new clipped snapshot cancels the token of the previous one, and every presenter call is guarded
 * for null, so the presenter is optional.
 */
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Extensions;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Measurement.Vector;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.Remote;
using DradeZa.Spaces;
using DradeZa.Util;
using DradeZa.Util.Clipping;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Utilities;
using Mirilix.Windows.Tabs;

namespace Mirilix.Windows.Support.Text
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Takes snapshots of an area of a page.
    /// </summary>
    public class Snapshotter
    {
        /// <summary>
        /// Receives the flash outline, progress and repaint callbacks; may be null.
        /// </summary>
        private IPresenter _presenter;
        /// <summary>
        /// Cancelled and replaced for each clipped snapshot; the full-page path keeps the current
        /// source, so a later snapshot can still cancel that run.
        /// </summary>
        private CancellationTokenSource _cts = new CancellationTokenSource();

        public Snapshotter(IPresenter presenter)
        {
            _presenter = presenter;
        }

        /// <summary>
        /// Makes the space's page the active one in its document context and turns the space
        /// outline into a point list. When the caller passes null, it takes the markup choice from
        /// SnapshotIncludeMarkups. It then delegates to the list overload and passes the space
        /// along, so CreateCopyItem can apply the space-specific markup rule.
        /// </summary>
        internal Task<BBCopyItem> CreateSnapshot(Space pSpace, bool? includeMarkups = null)
        {
            Redline.Core.FindDocumentContext(pSpace.Document).SetActivePageIndex(pSpace.Page.Index);
            List<BBPointF> points;

            // A rectangular path is used point for point; any other outline is flattened at medium
            // tolerance, so the clip polygon and the stamp path hold only straight edges.
            if (GraphicUtil.IsRectangle(pSpace.Path))
            {
                points = new List<BBPointF>();
                foreach (var p in pSpace.Path)
                {
                    points.Add(p.Point);
                }
            }
            else
            {
                points = GraphicUtil.FlattenCurve(pSpace.Path, Mirilix.Types.Core.Enums.CurveToleranceQuality.Medium);
            }

            if (!includeMarkups.HasValue)
            {
                includeMarkups = APreferences.Keg.SnapshotIncludeMarkups;
            }

            return CreateSnapshot(points, includeMarkups.Value, pSpace.Page, pSpace);
        }

        /// <summary>
        /// Returns null when no page is available or when the region misses the crop box; a null
        /// points list means the whole crop box.
        /// </summary>
        public async Task<BBCopyItem> CreateSnapshot(List<BBPointF> points, bool includeMarkups, Page sourcePage = null, Space space = null)
        {
            if (sourcePage == null)
            {
                sourcePage = Redline.Core.ActivePage;
            }

            if (sourcePage == null)
            {
                return null;
            }
            if (points != null)
            {

                // Intersects the requested polygon with the crop box. Only this clipped outline
                // goes to the presenter; copyTask receives the points as they were passed in.
                Polygon flashPoly =
                Polygon.Clip(new Polygon(points),
                    Polygon.FromRectangle(sourcePage.CropBox),
                    PolygonClipModeEnu.Intersection);

                // An empty intersection aborts the presenter and repaints the page, and no task is
                // started.
                if (flashPoly == null || flashPoly.IsEmpty())
                {
                    _presenter?.Abort();
                    _presenter?.InvalidatePage(sourcePage);
                    return null;
                }
                var pi = flashPoly.ToPointFs();
                // Coordinates that BBMath treats as zero are moved to 0.1; only the list handed to
                // SetFlashPoly is changed.
                for (int i = 0; i < pi.Count; i++)
                {
                    var p = pi[i];
                    if (BBMath.IsZero(p.X))
                    {
                        p.X = .1f;
                    }

                    if (BBMath.IsZero(p.Y))
                    {
                        p.Y = .1f;
                    }

                    pi[i] = p;
                }

                _presenter?.SetFlashPoly(pi);
                // Cancelling before the replacement signals any snapshot still holding the old
                // token.
                Cancel();
                _cts = new CancellationTokenSource();
            }
            else
            {
                // With no points, the four crop box corners form the region, and the token source
                // is not replaced.
                var rect = sourcePage.CropBox;
                points = new List<BBPointF>();
                points.Add(new BBPointF(rect.Left, rect.Bottom));
                points.Add(new BBPointF(rect.Right, rect.Bottom));
                points.Add(new BBPointF(rect.Right, rect.Top));
                points.Add(new BBPointF(rect.Left, rect.Top));
                _presenter?.SetFlashPoly(points);
            }
            
            // copyTask runs on a thread-pool thread, so its presenter callbacks arrive off the
            // calling thread. The lambda reads _cts only when the task starts.
            return (await Task.Run(() =>
                {
                    return copyTask(points, sourcePage, includeMarkups, space, _cts.Token);
                })).VectorResult;
        }
        /// <summary>
        /// Draws the region into an ARGB bitmap and, if drawing succeeds, builds the copy item from
        /// it. The finally block calls OnSnapshotFinished on every exit, including the early
        /// returns, and the null-polygon return comes before OnSnapshotStart.
        /// </summary>
        private SnapshotResult copyTask(List<BBPointF> polygon, Page page, bool includeMarkups, Space space, CancellationToken cancel)
        {
            var result = new SnapshotResult();
            try
            {
                if (polygon == null)
                {
                    return null;
                }
                if (page == null)
                {
                    // This is thrown inside the try, so it ends in the silent report and the
                    // caller gets a result whose VectorResult is null.
                    throw new ArgumentException(nameof(page));
                }

                // tempClipRectangle is what CreateCopyItem receives as the stamp clip rectangle,
                // alongside the polygon itself.
                var sourceRect = GraphicUtil.FindBoundingBoxPoints(polygon);
                var tempClipRectangle = sourceRect;
                DocumentContext dc = Redline.Core.FindDocumentContext(page.Document);
                Bitmap bitmap = null;
                _presenter?.OnSnapshotStart();
                float scaleToUse;
                // A negative SnapshotResolution follows the current view: 72 times the base X
                // scale times the document zoom, so a base scale of 1 at zoom 2 gives 144 dpi.
                // Otherwise the preference is used directly as dots per inch.
                if (APreferences.Keg.SnapshotResolution < 0)
                {
                    scaleToUse = (Redline.BaseScaleX * 72f) * dc.Scale;
                }
                else
                {
                    scaleToUse = (float) APreferences.Keg.SnapshotResolution;
                }
                sourceRect.Location = page.ConvertFromPDF(sourceRect.X, sourceRect.Y);
                // The pixel size is the size in points times dpi over 72, rounded to the nearest
                // pixel. For example, a region 144 pt wide at 150 dpi gives 144*150/72 = 300
                // pixels. A region that rounds to zero pixels in either direction produces no
                // snapshot.
                int imageWidthResolution = (int)(sourceRect.Width * scaleToUse / 72 + 0.5f);
                int imageHeightResolution = (int)(sourceRect.Height * scaleToUse / 72 + 0.5f);
                if (imageWidthResolution == 0 || imageHeightResolution == 0)
                {
                    return null;
                }
                var scale = (float)scaleToUse / 72f;
                BBPointF translation = BBPointF.Empty;
                var rotation = page.Rotate;
                // For 90 and 270 degree pages the bitmap swaps width and height. Each case picks
                // the offset that moves the region's corner to the bitmap origin.
                switch (rotation)
                {
                    case 0:
                        bitmap = new Bitmap(imageWidthResolution, imageHeightResolution, PixelFormat.Format32bppArgb);
                        bitmap.SetResolution(scaleToUse, scaleToUse);
                        translation.X = -sourceRect.X;
                        translation.Y = -(page.Height - sourceRect.Y - sourceRect.Height);
                        break;

                    case 90:
                        bitmap = new Bitmap(imageHeightResolution, imageWidthResolution, PixelFormat.Format32bppArgb);
                        bitmap.SetResolution(scaleToUse, scaleToUse);
                        translation.X = -sourceRect.X;
                        translation.Y = -(page.Height - sourceRect.Y);
                        break;

                    case 180:
                        bitmap = new Bitmap(imageWidthResolution, imageHeightResolution, PixelFormat.Format32bppArgb);
                        bitmap.SetResolution(scaleToUse, scaleToUse);
                        translation.X = -sourceRect.X + sourceRect.Width;
                        translation.Y = -(page.Height - sourceRect.Y);
                        break;

                    case 270:
                        bitmap = new Bitmap(imageHeightResolution, imageWidthResolution, PixelFormat.Format32bppArgb);
                        bitmap.SetResolution(scaleToUse, scaleToUse);
                        translation.X = -sourceRect.X + sourceRect.Height;
                        translation.Y = -(page.Height - sourceRect.Y - sourceRect.Width);
                        break;
                }
                var successDraw = false;
                bitmap.AsPDFGraphics(PDFFactory.Worker.GetActiveGraphicsFactory(), g =>
                {
                    // Scaling, translating and unscaling gives an offset stated in page points but
                    // applied at bitmap scale, while the graphics stay at unit scale for the
                    // render request, which carries the scale itself.
                    g.Clear(BBColor.White);
                    g.ScaleTransform(scale, scale);
                    g.TranslateTransform(translation.X, translation.Y);
                    g.ScaleTransform(1 / scale, 1 / scale);
                    // The matrix combines the bitmap scale, a rotation about the page centre, a Y
                    // flip and the crop box offset. This places the PDF-space polygon on the same
                    // pixels the page is rendered to.
                    var matrix = BBMatrix.Identity;
                    float pageWidth = page.Width;
                    float pageHeight = page.Height;
                    matrix.Scale(scale, scale);
                    matrix.Translate(pageWidth / 2.0f, pageHeight / 2.0f);
                    matrix.Rotate(page.Rotate % 360);
                    matrix.Scale(1.0f, -1.0f);
                    matrix.Translate(-page.CropBox.X, -page.CropBox.Y);
                    matrix.Translate(page.CropBox.Width / -2.0f, page.CropBox.Height / -2.0f);
                    // Consecutive points become a closed path, which is transformed and made the
                    // clip in place of any earlier one, so pixels outside the selection stay
                    // white.
                    using (var path = g.CreateGraphicsPath())
                    {
                        for (int i = 1; i < polygon.Count; i++)
                        {
                            path.AddLine(polygon[i-1], polygon[i]);
                        }
                        path.CloseFigure();
                        path.Transform(matrix);
                        g.InitializeClip();
                        g.IntersectClip(path);
                    }
                    Annotation3D.SHOW_CLOSE_BUTTON = false; //The close button gets stamped onto the image if we don't disable it here.
                    try 
                    {
                        // Annotations are drawn into the bitmap only when includeMarkups is set.
                        var drawParams = new DrawParams()
                        {
                            DrawAnnotations = includeMarkups,
                            NoClip = true,
                            AnnotationDimInfo = Mirilix.Windows.View.AnnotationContextDimInfo.CreateFromContext(dc)
                        };

                        var request = new RenderServiceRequest(page)
                        {
                            Graphics = g,
                            Scale = scale,
                            BaseScale = Redline.BaseScaleX,
                            ClipRect = BBRectangleF.Empty,
                            DrawParams = drawParams,
                        };
                        // Only a Success draw result counts; any other result leads to
                        // OnSnapshotFailure and no copy item.
                        successDraw = Revu.Application.RenderService.ProcessRenderRequest(request)
                            .DrawResult == DrawResult.Success;
                    }
                    finally
                    {
                        // Restored in finally, so a render exception does not leave the static
                        // flag off for later drawing.
                        Annotation3D.SHOW_CLOSE_BUTTON = true;
                    }
                }, APDFGraphicsType.Snapshot);

                if (successDraw)
                {
                    result.VectorResult = CreateCopyItem(dc, space, tempClipRectangle, polygon, bitmap, includeMarkups, cancel);
                    _presenter?.OnSnapshotSuccess();
                }
                else
                {
                    _presenter?.OnSnapshotFailure();
                }

                _presenter?.RefreshDisplay();
                // Maps the PDF bounding box back into rotated display coordinates, offset by the
                // page position, for the same four rotations. It is then converted to screen space
                // and grown by 2 on each side, so the area just around the border is repainted as
                // well.
                switch (rotation)
                {
                    case 0:
                    default:
                        sourceRect.Location = new BBPointF(sourceRect.X + page.PageOffset.X, sourceRect.Y + page.PageOffset.Y);
                        break;

                    case 90:
                        sourceRect.Location = new BBPointF(page.PageOffset.Y + page.Height - sourceRect.Y, page.PageOffset.X + sourceRect.X);
                        break;

                    case 180:
                        sourceRect.Location = new BBPointF(page.PageOffset.X + page.Width - sourceRect.X, page.PageOffset.Y + page.Height - sourceRect.Y);
                        break;

                    case 270:
                        sourceRect.Location = new BBPointF(page.PageOffset.Y + sourceRect.Y, page.PageOffset.X + page.Width - sourceRect.X);
                        break;
                }
                var invalidRect = dc.DocumentCanvas.PDFToScreen(sourceRect);
                invalidRect.Inflate(2, 2);
                _presenter?.InvalidateRect(invalidRect);
            }
            catch (Exception x)
            {
                // Errors are reported without interrupting the user; result keeps a copy item if
                // the failure came after it was built.
                PDFUtil.Report.ErrSilent(x);
            }
            finally
            {
                _presenter?.OnSnapshotFinished();
            }
            return result;
        }

        /// <summary>
        /// Builds the vector snapshot from the context's active page, copied into a temporary
        /// document: it optionally reworks markups and 3D annotations, then stamps the clipped
        /// region into a new stamp annotation. Returns null for a null context, on cancellation,
        /// when stamping fails, or after a reported exception.
        /// </summary>
        private BBCopyItem CreateCopyItem(DocumentContext pDocumentContext, Space pSpace, BBRectangleF pClipRectangle, List<BBPointF> pClipPath, Bitmap pImage, bool includeMarkups, CancellationToken cancel)
        {
            Page copiedPage; //The mock up document's page.
            BBCopyItem returnValue = null;
            if (pDocumentContext == null)
            {
                return null;
            }

            try
            {
                _presenter?.SetCachedDocumentContext(pDocumentContext);
                // Cancellation is sampled here, and the later token check decides whether stamping
                // starts. After that, this flag changes only when SetPageAsStamp fails.
                var cancelled = cancel.IsCancellationRequested;
                Document mockUpDoc = Redline.Core.Documents.CreateTempDocument("temp.pdf");
                var plist = new List<int>();
                plist.Add(pDocumentContext.ActivePageIndex);
                // Only the active page is inserted, so index 0 of the temporary document is that
                // page.
                mockUpDoc.DocCatalog.Pages.Insert(0, pDocumentContext.Document, plist, false, false, false, true, false);
                if (pDocumentContext.Document.RemoteDocument != null)
                {
                    // For remote documents, remote markups are committed into the temporary copy
                    // through the core invoker.
                    Redline.Core.GetInvoker().Invoke(new ARemoteDocument.HandlerCommitMarkups(pDocumentContext.Document.RemoteDocument.CommitMarkups), mockUpDoc, plist);
                }
                copiedPage = mockUpDoc.DocCatalog.Pages[0];

                // With a space, the SnapshotIncludeMarkupsFromSpaces preference decides and
                // includeMarkups is ignored; without a space, only includeMarkups decides. For
                // example, with a space, the preference off and includeMarkups true, neither flag
                // is set and markups stay as copied.
                var includeMarkupsFromSpace = APreferences.Keg.SnapshotIncludeMarkupsFromSpaces && pSpace != null;
                var includeAnyMarkups = includeMarkups && pSpace == null;
                if (includeMarkupsFromSpace || includeAnyMarkups)
                {
                    // Alter Annotation3Ds
                    List<Annotation3D> annot3DToRemove = new List<Annotation3D>();
                    List<Annotation> markupsToKeep = new List<Annotation>();
                    List<Annotation> markupsToRemove = new List<Annotation>();
                    List<Tuple<PDFBitmap, BBRectangleF>> imagesToAdd = new List<Tuple<PDFBitmap, BBRectangleF>>();
                    // Each markup's Filtered flag follows the Markups tab filter. Each 3D
                    // annotation that the live canvas also holds, matched by MD5, is queued for
                    // deletion with a static image rendered at the canvas annotation's size.
                    Redline.Core.GetInvoker().Invoke(new Action(() =>
                    {
                        var markupTab = Redline.Core.DockTabs["Markups"] as Mirilix.Framework.Tabs.DockTabMarkup;
                        copiedPage.Annotations.Load(false, true);
                        foreach (var ann in copiedPage.Annotations)
                        {
                            var markup = ann as AnnotationMarkup;
                            if (markup != null)
                            {
                                ann.Filtered = markupTab.Filter3(pDocumentContext, markup);
                            }
                            else if (ann is Annotation3D)
                            {
                                var ann3D = ann as Annotation3D;
                                Annotation3D bra = (pDocumentContext.DocumentCanvas as DocumentCanvas).Get3DAnnotation(ann3D.GetMD5());
                                if (bra != null)
                                {
                                    annot3DToRemove.Add(ann3D);
                                    PDFBitmap image = null;
                                    image = ann3D.Scene.GetImageStatic((int)bra.Rect.Width, (int)bra.Rect.Height, false, true);
                                    imagesToAdd.Add(new Tuple<PDFBitmap, BBRectangleF>(image, ann3D.Rect));
                                }
                            }
                        }
                    }));

                    // Find Annot3Ds views to keep
                    foreach (var ann in copiedPage.Annotations)
                    {
                        var markup = ann as AnnotationMarkup;
                        // A markup tied to a 3D view is kept only if its 3D annotation is being
                        // replaced and the live scene has that view in sight; every other such
                        // markup is deleted below.
                        if (markup != null && markup.Annotation3D != null && markup.View3D != null)
                        {
                            Annotation3D bra = (pDocumentContext.DocumentCanvas as DocumentCanvas).Get3DAnnotation(markup.Annotation3D.GetMD5());
                            if (annot3DToRemove.Contains(markup.Annotation3D) && bra.Scene.InView(markup.View3D))
                            {
                                markupsToKeep.Add(markup);
                            }
                            else
                            {
                                markupsToRemove.Add(markup);
                            }
                        }
                    }

                    // Remove Scene references and replace with images
                    foreach (var markup in markupsToKeep)
                    {
                        var am = markup as AnnotationMarkup;
                        if (am != null) am.UnbindAnnotation3D();
                    }

                    // Remove Views not in FOV
                    foreach (var mark in markupsToRemove)
                    {
                        copiedPage.Annotations.Delete(mark);
                    }                   
                    
                    // Remove Annot3Ds
                    foreach (var ann in annot3DToRemove)
                    {
                        copiedPage.Annotations.Delete(ann);
                    }
                    
                    var factory = PDFFactory.Worker.GetActiveGraphicsFactory();
                    // Each rendered 3D image becomes a JPEG-typed image annotation at the original
                    // 3D annotation's rectangle, and Rebuild runs after its properties are set.
                    foreach (var p in imagesToAdd)
                    {
                        var newImage = copiedPage.Annotations.Add(
                            AnnotationTypeEnu.BBImage) as AnnotationBBImage;
                        newImage.PDFBitmap = p.Item1;
                        newImage.ImageType = ImageTypeEnum.JPEG;
                        newImage.RectangleF = p.Item2;
                        newImage.Rebuild();
                    }
                    
                    // Kept markups are raised above the newly added images.
                    copiedPage.Annotations.BringToFront(markupsToKeep, false);
                    
                    var flattenMarkupOptions = new FlattenMarkupOptions(Redline.Core.Documents, false)
                    {
                        MarkupSet = FlattenMarkupOptions.MarkupSetEnum.UseSpecified,
                        FlattenFormFields = true,
                        Flatten3D = true,
                    };
                }

                if (!cancel.IsCancellationRequested)
                {
                    // The stamp is marked as a snapshot. Presenter handlers are attached to the
                    // documents' cleanse and progress events only around SetPageAsStamp and the
                    // matchline pass.
                    var annStamp =
                        copiedPage.Annotations.Add(AnnotationTypeEnu.Stamp) as AnnotationBRXStamp;

                    annStamp.Snapshot = true;
                    if (_presenter != null)
                    {
                        Redline.Core.Documents.OnPDFContentCleanseCreate += _presenter.OnCleanseCreate;
                        Redline.Core.Documents.OnProgressLoad += _presenter.OnProgressLoad;
                    }
                    // The clip rectangle and the path limit the stamp to the selection, and
                    // PROGRESS_ID, or -1 without a presenter, tags progress. A false return
                    // deletes the stamp and marks the snapshot cancelled.
                    if (!annStamp.SetPageAsStamp(copiedPage, pClipRectangle, pClipPath, true,
                        _presenter?.PROGRESS_ID ?? -1, true))
                    {
                        copiedPage.Annotations.Delete(annStamp);
                        cancelled = true;
                    }
                    Redline.Core.GetInvoker().Invoke(new Action(() =>
                    {
                        copiedPage.Annotations.Load(false, true);
                        // Matchlines whose space outline equals the snapshot space's outline point
                        // by point are added to the stamp. Zip stops at the shorter outline, so
                        // only the common length is compared.
                        foreach (var m in copiedPage.Annotations.ToList().OfType<AnnotationMatchline>())
                        {
                            if (m.Space != null && pSpace != null)
                            {
                                if (m.Space.Path.Zip(pSpace.Path,
                                    (p1, p2) =>
                                    {
                                        return p1.Point.Equals(p2.Point);
                                    }).All(x => x))
                                {
                                    annStamp.AddMatchline(m.Subject,
                                        new PDFLineSegment(m.StartPoint, m.EndPoint));
                                }
                            }
                        }
                    }));
                    if (_presenter != null)
                    {
                        Redline.Core.Documents.OnProgressLoad -= _presenter.OnProgressLoad;
                        Redline.Core.Documents.OnPDFContentCleanseCreate -= _presenter.OnCleanseCreate;
                        _presenter.ResetProgress();
                    }

                    // The copy item is anchored to the active page with the clip rectangle and
                    // holds the stamp at its own rectangle.
                    if (!cancelled)
                    {
                        returnValue = new BBCopyItem(Redline.Core.ActivePage, pClipRectangle);
                        returnValue.AddItem(annStamp, annStamp.RectangleF);
                        returnValue.StoreGlobalResources();
                    }
                }
                // The temporary document is closed whether or not a copy item was produced, unless
                // an exception jumps to the catch.
                Redline.Core.Documents.Close(mockUpDoc, true, false, false);
            }
            catch (Exception x)
            {
                PDFUtil.Report.Err(x);
            }

            return returnValue;
        }

        /// <summary>
        /// Signals the current token; a task already running sees the request only through the
        /// token checks in CreateCopyItem.
        /// </summary>
        internal void Cancel()
        {
            _cts.Cancel();
        }

        /// <summary>
        /// Carries copyTask's output; CreateSnapshot returns only VectorResult.
        /// </summary>
        private class SnapshotResult
        {
            public BBCopyItem VectorResult { get; set; }
            public Bitmap RasterResult { get; set; }
        }

        /// <summary>
        /// copyTask calls OnSnapshotStart, then OnSnapshotSuccess or OnSnapshotFailure, then
        /// RefreshDisplay and InvalidateRect, and OnSnapshotFinished on every exit.
        /// </summary>
        public interface IPresenter
        {
            /// <summary>
            /// When this is null, SetPageAsStamp receives -1.
            /// </summary>
            int? PROGRESS_ID { get; }
            void Abort();
            void InvalidatePage(Page page);
            void InvalidateRect(BBRectangleF invalidRect);
            void SetFlashPoly(List<BBPointF> flashPoly);
            void OnSnapshotStart();
            void OnSnapshotSuccess();
            void OnSnapshotFailure();
            void OnSnapshotFinished();
            void RefreshDisplay();
            void SetCachedDocumentContext(DocumentContext pDocumentContext);
            void ResetProgress();
            /// <summary>
            /// Attached to the documents' events only while the stamp is being created.
            /// </summary>
            void OnProgressLoad(Page pPage, float pProgress, int pProgressID);
            void OnCleanseCreate(PDFContentCleanseWrapper pContentCleanser, int pProgressID);
        }
    }
}
