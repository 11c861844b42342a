/*
 * Renders one PDF page into a page-sized bitmap behind a progress dialog, and stores on the shared
 * preview model the uniform scale and centering offset that fit that page into a scrollable
 * control. SetPreviewBitmap puts the control and page into fields, hooks UpdateImage to the
 * dialog's progress event, runs the task, then clears the page field. The handler reads those
 * fields, so they must be set before the task runs. DrawPreviewControlContent paints a control
 * from an existing bitmap, or from one it builds through a caller-supplied drawing delegate, and
 * when the control is still it first composites the sibling controls it overlaps.
 */
using System;
using System.Linq;
using Mirilix.Core.ViewModel.BatchSign;
using System.Drawing;
using System.Windows.Controls.Primitives;
using DradeZa;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using System.Drawing.Drawing2D;
using Mirilix.Core.Application.Rendering;
using Mirilix.Windows.View;
using DradeZa.Dependencies;

namespace Mirilix.Windows.Dialogs.BatchSign
{
    public class BatchSignDocumentPreviewViewModel
    {
        public Mirilix.Core.ViewModel.BatchSign.BatchSignPreviewModel Data { get; set; }
        /// <summary>
        /// Page to render for the current SetPreviewBitmap call; CleanUpProgress sets it back to
        /// null, and UpdateImage does nothing while it is null.
        /// </summary>
        private Page _pageToUpdate = null;
        private System.Windows.Forms.ScrollableControl _controlToUpdate = null;
        /// <summary>
        /// Last successfully rendered page image, owned here and disposed only when a newer
        /// successful render replaces it.
        /// </summary>
        private Bitmap _previewBitmap = null;

        public BatchSignDocumentPreviewViewModel(Mirilix.Core.ViewModel.BatchSign.BatchSignPreviewModel pModel)
        {
            this.Data = pModel;
        }

        /// <summary>
        /// Returns the latest successful render: a bitmap from an earlier call if this render
        /// failed, or null if no render has succeeded yet.
        /// </summary>
        public Bitmap SetPreviewBitmap(System.Windows.Forms.ScrollableControl pControlToUpdate, Page pPage)
        {
            _controlToUpdate = pControlToUpdate;
            DialogProgressViewModel progressDialog = new DialogProgressViewModel(Core.Localization.CoreLoc.Translated.StrLoadingDocumentsForSigning, true, 0, 100);
            _pageToUpdate = pPage;
            // UpdateImage takes only the dialog as its argument, so the page and control have to
            // be in fields before the task starts.
            progressDialog.OnProgressProcess += new DialogProgressViewModel.ProgressProcess(this.UpdateImage);
            progressDialog.RunProgressTask(true);
            this.CleanUpProgress(progressDialog);
            return _previewBitmap;
        }

        private void UpdateImage(DialogProgressViewModel pDialogProgress)
        {
            if (_pageToUpdate != null)
            {
                bool success = false;
                // The bitmap takes the page's size, truncated to ints, not the control's size; the
                // fit scale is recorded in Data rather than applied to these pixels.
                BBSize imageSize = new BBSize((int)_pageToUpdate.Width, (int)_pageToUpdate.Height);

                var newImage = new Bitmap(imageSize.Width, imageSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                newImage.AsPDFGraphics(PDFFactory.Worker.GetActiveGraphicsFactory(), (graphics) =>
                {
                    pDialogProgress.Progress = 0.1;

                    // initialize the clip
                    graphics.InitializeClip();

                    graphics.Clear(BBColor.Transparent);

                    // Fit scale is the smaller of the width and height ratios. Example: a 400x300
                    // control and an 800x1000 page give 0.5 and 0.3, so the scale is 0.3 and the
                    // scaled size is 240x300.
                    float scale = _controlToUpdate.Width / (float)imageSize.Width;
                    scale = Math.Min(scale, _controlToUpdate.Height / (float)imageSize.Height);

                    Data.ScaleX = scale;
                    Data.ScaleY = scale;

                    float scaledWidth = imageSize.Width * Data.ScaleX;
                    float scaledHeight = imageSize.Height * Data.ScaleY;

                    // AutoScrollPosition is negative once the control is scrolled, so the offset
                    // starts from the current scroll shift.
                    float offsetX = _controlToUpdate.AutoScrollPosition.X;
                    float offsetY = _controlToUpdate.AutoScrollPosition.Y;

                    // Centering is added only along an axis with spare room. In the example above,
                    // 400 > 240 adds 200 - 120 = 80 to X, while a height of 300 is not greater
                    // than 300, so Y keeps only the scroll shift.
                    if (_controlToUpdate.Width > scaledWidth)
                    {
                        offsetX += _controlToUpdate.Width / 2 - scaledWidth / 2;
                    }
                    if (_controlToUpdate.Height > scaledHeight)
                    {
                        offsetY += _controlToUpdate.Height / 2 - scaledHeight / 2;
                    }

                    // BeginInvoke queues the scroll-size change on the control's thread without
                    // waiting for it, so the render continues immediately.
                    _controlToUpdate.BeginInvoke((System.Windows.Forms.MethodInvoker)delegate
                    {
                        _controlToUpdate.AutoScrollMinSize = new System.Drawing.Size((int)scaledWidth, (int)scaledHeight);

                    });

                    pDialogProgress.Progress = 0.3;

                    Data.Offset = new BBPointF(offsetX, offsetY);

                    BBRectangleF clipRect = new BBRectangleF(0, 0, imageSize.Width, imageSize.Height);

                    //swap for landscape pages
                    if (_pageToUpdate.Rotate == 90 || _pageToUpdate.Rotate == 270)
                    {
                        clipRect = new BBRectangleF(0, 0, imageSize.Height, imageSize.Width);
                    }

                    graphics.SmoothingMode = PDFSmoothingMode.AntiAlias;
                    graphics.InterpolationMode = PDFInterpolationMode.NearestNeighbor;
                    graphics.PixelOffsetMode = PDFPixelOffsetMode.Half;

                    pDialogProgress.Progress = 0.5;

                    var drawparams = new DrawParams()
                    {
                        ShowHyperlinks = false,
                        AnnotationDimInfo = AnnotationContextDimInfo.CreateIfActive(_pageToUpdate.Document),
                    };

                    var request = new Core.Application.Rendering.RenderServices.RenderServiceRequest(_pageToUpdate)
                    {
                        Graphics = graphics,
                        ClipRect = clipRect,
                        DrawParams = drawparams
                    };
                    // The outcome is copied into success, which is read after AsPDFGraphics
                    // returns to decide whether to keep the new image.
                    var response = Revu.Application.RenderService.ProcessRenderRequest(request);
                    success = response.DrawResult == DrawResult.Success;
                    pDialogProgress.Progress = 0.9;
                });

                // On success the old preview is disposed and replaced. On failure only the new
                // image is disposed, so the previous preview stays available.
                if (success)
                {
                    if (_previewBitmap != null)
                    {
                        _previewBitmap.Dispose();
                        _previewBitmap = null;
                    }

                    _previewBitmap = newImage;
                }
                else
                {
                    newImage.Dispose();
                }

                pDialogProgress.Progress = 1;
            }
        }

        private void CleanUpProgress(DialogProgressViewModel pDialogProgress)
        {
            _pageToUpdate = null;
        }

        /// <summary>
        /// Returns the bitmap the caller should pass back next time. That is pExistingImage
        /// unchanged when one is given, or a newly rendered image when the delegate returns true,
        /// and otherwise null. Any exception is reported and bmp is returned as it stood.
        /// </summary>
        public Bitmap DrawPreviewControlContent(System.Windows.Forms.Control pControlToDraw, Bitmap pExistingImage, System.Drawing.Graphics pG, bool pMoving, Func<APDFGraphics, bool> pDrawContentDelegate)
        {
            Bitmap bmp = pExistingImage;

            try
            {
                
                System.Drawing.Graphics g = pG;
                // While moving, the control uses cheaper nearest-neighbor scaling on a light
                // background; when still, it uses bilinear scaling on a transparent background.
                if (pMoving)
                {
                    pControlToDraw.BackColor = Color.FromKnownColor(KnownColor.ControlLight);
                    g.InterpolationMode = InterpolationMode.NearestNeighbor;
                }
                else
                {
                    pControlToDraw.BackColor = Color.Transparent;
                    g.InterpolationMode = InterpolationMode.Bilinear;
                }

                Bitmap otherControlsBmp = null;
                bool drewOtherControls = false;

                // Siblings are composited only when the control is not moving. The loop starts at
                // this control's own index in the parent's Controls collection, so only the
                // siblings after it (those behind it in WinForms z-order) that are visible and
                // overlap its bounds are drawn.
                if (!pMoving)
                {
                    try
                    {
                        // The scratch bitmap is parent-sized, so DrawToBitmap with each sibling's
                        // Bounds places it at its position in parent coordinates.
                        otherControlsBmp = new Bitmap(pControlToDraw.Parent.Width, pControlToDraw.Parent.Height);
                        for (int i = pControlToDraw.Parent.Controls.IndexOf(pControlToDraw); i < pControlToDraw.Parent.Controls.Count; i++)
                        {
                            var otherControl = pControlToDraw.Parent.Controls[i];
                            if (otherControl != pControlToDraw)
                            {
                                if (otherControl.Visible
                                    && otherControl.Bounds.IntersectsWith(pControlToDraw.Bounds))
                                {
                                    otherControl.DrawToBitmap(otherControlsBmp, otherControl.Bounds);
                                    drewOtherControls = true;
                                }
                            }
                        }
                    }
                    catch
                    {
                        // Any failure while capturing siblings drops the compositing, and only the
                        // page image is painted.
                        otherControlsBmp = null;
                        drewOtherControls = false;
                    }
                }

                if (bmp != null)
                {
                    // draw the image
                    if (drewOtherControls)
                    {
                        // Drawing at negative Left and Top shifts the parent-sized bitmap so the
                        // area under this control lands at the origin; a control at (50,20) draws
                        // it at (-50,-20).
                        g.DrawImage(otherControlsBmp, -pControlToDraw.Left, -pControlToDraw.Top, pControlToDraw.Parent.Width, pControlToDraw.Parent.Height);
                    }
                    g.DrawImage(bmp, 0, 0);
                }
                else
                {
                    // No cached image is available, so a control-sized one is rendered through the
                    // delegate, whose return value decides whether the result is kept or
                    // discarded.
                    bool shouldContinue = true;

                    var newImage = new Bitmap(pControlToDraw.Width, pControlToDraw.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                    newImage.AsPDFGraphics(PDFFactory.Worker.GetActiveGraphicsFactory(), (pdfGraphics) =>
                    {
                        pdfGraphics.Clear(BBColor.Transparent);
                        pdfGraphics.SmoothingMode = PDFSmoothingMode.AntiAlias;
                        // The generated image is drawn with bicubic interpolation, and the
                        // graphics are opened with APDFGraphicsType.Export, unlike the page render
                        // in UpdateImage.
                        pdfGraphics.InterpolationMode = PDFInterpolationMode.HighQualityBicubic;
                        pdfGraphics.PixelOffsetMode = PDFPixelOffsetMode.Half;

                        shouldContinue = pDrawContentDelegate(pdfGraphics);
                    }, APDFGraphicsType.Export);

                    if (shouldContinue)
                    {
                        if (bmp != null)
                        {
                            bmp.Dispose();
                            bmp = null;
                        }

                        bmp = newImage;

                        // draw the image
                        if (drewOtherControls)
                        {
                            g.DrawImage(otherControlsBmp, -pControlToDraw.Left, -pControlToDraw.Top, pControlToDraw.Parent.Width, pControlToDraw.Parent.Height);
                        }
                        g.DrawImage(bmp, 0, 0);
                    }
                    else
                    {
                        newImage.Dispose();
                    }
                }

                // The sibling composite is needed only for this paint, so it is disposed here; the
                // returned bmp is left to the caller.
                if (otherControlsBmp != null)
                {
                    otherControlsBmp.Dispose();
                }
            }
            catch (Exception ex)
            {
                DradeZa.Util.PDFUtil.Report.Err(ex);
            }

            return bmp;
        }
    }
}
