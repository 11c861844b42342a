/*
 * Presents a list of stripe bitmaps as one Skia-renderable bitmap by drawing each stripe under a
 * shared transform. Each draw saves the canvas and combines this bitmap's _transform with the
 * canvas's current total matrix. It sets that matrix, draws the stripes in list order and then
 * restores the canvas. Draw skips stripes whose transformed corners fall outside the device clip.
 * Draw and DrawMask check for cancellation before and after each stripe and report progress once
 * per stripe.
 */
using System;
using System.Threading;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes.Extended;
using SkiaSharp;
using Stripe = DradeZa.PDFGraphics.Rendering.Stripe<DradeZa.PDFGraphicsWin.Skia.IRenderableBitmapSk>;

namespace DradeZa.PDFGraphicsWin.Skia
{
    public class StripedBitmapSk : StripedBitmap<IRenderableBitmapSk>,
        IRenderableBitmapSk
    {
        /// <summary>
        /// Reports no transparency mask for the striped whole, whatever the individual stripes
        /// hold.
        /// </summary>
        public MaskType TransparencyFlags => MaskType.None;

        public StripedBitmapSk(System.Collections.Generic.List<Stripe> stripes, int width, int height) :
            base(PDFGraphicsFactorySkia.Instance, stripes, width, height)
        {

        }

        public StripedBitmapSk(StripedBitmapSk copy) : base(copy)
        {

        }

        /// <summary>
        /// Copies through the copy constructor, so the clone keeps the same concrete striped type.
        /// </summary>
        public override PDFGraphics.Rendering.PDFGraphicsTypes.IRenderableBitmap Clone()
        {
            return new StripedBitmapSk(this);
        }

        public void Draw(SKCanvas pCanvas, Action pProgressUpdate = null, CancellationToken? pCancel = null, PixelSnapMode pSnapMode = PixelSnapMode.Grow, SKPaint pPaint = null)
        {
            pCanvas.Save();
            // Both this bitmap's transform and whatever the canvas already had apply to every
            // stripe until Restore.
            var totalMatrix = _transform * PDFGraphicsSkUtil.ToBBMatrix(pCanvas.TotalMatrix);
            pCanvas.SetMatrix(PDFGraphicsSkUtil.ToSkMatrix(totalMatrix));

            foreach (var stripe in _stripes)
            {
                if (pCancel?.IsCancellationRequested == true)
                {
                    break;
                }

                // DrawPoints is cloned because TransformPoints rewrites its array in place;
                // transforming the stripe's own array would shift it for later draws.
                var trPoints = (Core.Graphics.BBPointF[])stripe.Bitmap.DrawPoints.Clone();
                totalMatrix.TransformPoints(trPoints);
                var bounds = PDFRectangle.GetBoundingRectNoneOrthogonal(trPoints);

                // The stripe corners and the clip are both in device space, so stripes that cannot
                // appear are skipped without drawing; progress is still reported for them below.
                var canvasBounds = PDFGraphicsSkUtil.ToBBRectF(pCanvas.DeviceClipBounds);
                if (canvasBounds.IntersectsWith(bounds))
                {
                    stripe.Bitmap.Draw(pCanvas, pProgressUpdate, pCancel, pSnapMode, pPaint);
                }

                if (pProgressUpdate != null)
                {
                    // Checked again so that no progress is reported after a cancel request.
                    if (pCancel?.IsCancellationRequested == true)
                    {
                        break;
                    }

                    pProgressUpdate();
                }
            }

            pCanvas.Restore();
        }

        /// <summary>
        /// Clamps the index, so -3 draws the first stripe and Count + 5 the last; with no stripes
        /// the index becomes -1 and the indexer throws. It draws without culling, progress or
        /// cancellation.
        /// </summary>
        public void DrawIndex(SKCanvas pCanvas, int pIndex)
        {
            if (pIndex < 0)
            {
                pIndex = 0;
            }
            else if (pIndex >= _stripes.Count)
            {
                pIndex = _stripes.Count - 1;
            }

            var stripe = _stripes[pIndex];

            pCanvas.Save();
            var totalMatrix = _transform * PDFGraphicsSkUtil.ToBBMatrix(pCanvas.TotalMatrix);
            pCanvas.SetMatrix(PDFGraphicsSkUtil.ToSkMatrix(totalMatrix));

            stripe.Bitmap.Draw(pCanvas, pCancel: CancellationToken.None);
            pCanvas.Restore();
        }

        /// <summary>
        /// Unlike Draw, this applies no clip culling, so every stripe's mask is drawn until
        /// cancellation is requested.
        /// </summary>
        public void DrawMask(SKCanvas pCanvas, SKPaint pPaint, Action pProgressUpdate = null,
            CancellationToken? pCancel = null)
        {
            pCanvas.Save();
            var totalMatrix = _transform * PDFGraphicsSkUtil.ToBBMatrix(pCanvas.TotalMatrix);
            pCanvas.SetMatrix(PDFGraphicsSkUtil.ToSkMatrix(totalMatrix));

            foreach (var stripe in _stripes)
            {
                if (pCancel?.IsCancellationRequested == true)
                {
                    break;
                }

                stripe.Bitmap.DrawMask(pCanvas, pPaint, pProgressUpdate, pCancel);

                if (pProgressUpdate != null)
                {
                    if (pCancel?.IsCancellationRequested == true)
                    {
                        break;
                    }

                    pProgressUpdate();
                }
            }

            pCanvas.Restore();
        }
    }
}
