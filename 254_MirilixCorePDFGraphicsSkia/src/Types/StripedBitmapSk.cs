/*
 * Draws a bitmap that is split into stripes, each held as its own Skia bitmap. Every drawing
 * method saves the canvas, multiplies the stored transform onto the canvas matrix, draws the
 * stripes within that matrix, and restores the canvas. Draw skips stripes outside the clip and
 * reports progress after each stripe. DrawIndex draws a single stripe, and DrawMask draws every
 * stripe's mask without clip testing.
 */
using Mirilix.Core.PDFGraphicsSkia.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;
using Mirilix.Core.Graphics;
using System;
using System.Threading;
using System.Collections.Generic;
using SkiaSharp;

namespace Mirilix.Core.PDFGraphicsSkia.Types
{
    public class StripedBitmapSk : StripedBitmap<IRenderableBitmapSk>, IRenderableBitmapSk
    {
        #region IRenderable Members

        /// <summary>
        /// The base class is always given the shared Skia graphics factory.
        /// </summary>
        public StripedBitmapSk(List<Stripe<IRenderableBitmapSk>> stripes, int width, int height)
            : base(PDFGraphicsFactorySkia.Instance, stripes, width, height)
        {
        }

        public StripedBitmapSk(StripedBitmapSk copy) : base(copy) { }

        public override IRenderableBitmap Clone()
        {
            return new StripedBitmapSk(this);
        }

        #endregion

        #region IBitmapWriter Members

        /// <summary>
        /// Always reports no transparency, whatever the stripes contain.
        /// </summary>
        public MaskType TransparencyFlags => MaskType.None;

        // stripes don't offset transforms properly. don't use unless multiple drawable surfaces are needed
        public void Draw(SKCanvas pCanvas, Action pProgressUpdate = null, CancellationToken? pCancel = null, PixelSnapMode pSnapMode = PixelSnapMode.FullPixel, SKPaint pPaint = null)
        {
            pCanvas.Save();
            var totalMtx = this._transform * pCanvas.TotalMatrix.ToBBMatrix();
            pCanvas.SetMatrix(totalMtx.ToSkMatrix());
            foreach (Stripe<IRenderableBitmapSk> stripe in _stripes)
            {
                // A cancel leaves the loop, so the Restore below still undoes the Save and
                // matrix set above.
                if (pCancel?.IsCancellationRequested == true)
                    break;

                // The draw points are cloned so that transforming them does not change the
                // stripe's stored corners.
                BBPointF[] pointList = (BBPointF[])((IRenderableBitmap)stripe.Bitmap).DrawPoints.Clone();
                totalMtx.TransformPoints(pointList);
                // The bounding box of the transformed corners, which may be rotated, is compared
                // with the device clip bounds, and stripes outside it are skipped.
                BBRectangleF stripeRect = PDFRectangle.GetBoundingRectNoneOrthogonal(pointList);
                BBRectangleF clipRect = pCanvas.DeviceClipBounds.ToBBRectF();

                if (clipRect.IntersectsWith(stripeRect))
                    stripe.Bitmap.Draw(pCanvas, pProgressUpdate, pCancel, pSnapMode, pPaint);

                // Progress is reported after every stripe, whether it was drawn or skipped.
                if (pProgressUpdate != null)
                {
                    if (pCancel?.IsCancellationRequested == true)
                        break;

                    pProgressUpdate();
                }
            }

            pCanvas.Restore();
        }

        public void DrawIndex(SKCanvas pCanvas, int pIndex)
        {
            // Out-of-range indices are clamped: -1 draws the first stripe, and Count+3 draws the
            // last.
            if (pIndex < 0)
                pIndex = 0;
            else if (pIndex >= _stripes.Count)
                pIndex = _stripes.Count - 1;

            var stripe = _stripes[pIndex];
            pCanvas.Save();
            var totalMtx = this._transform * pCanvas.TotalMatrix.ToBBMatrix();
            pCanvas.SetMatrix(totalMtx.ToSkMatrix());
            // This draw has no progress callback and cannot be cancelled.
            stripe.Bitmap.Draw(pCanvas, null, CancellationToken.None, PixelSnapMode.FullPixel);
            pCanvas.Restore();
        }


        /// <summary>
        /// Unlike Draw, this method does no clip testing, so every stripe's mask is drawn.
        /// </summary>
        public void DrawMask(SKCanvas pCanvas, SKPaint pPaint, Action pProgressUpdate = null, CancellationToken? pCancel = null)
        {
            pCanvas.Save();
            var totalMtx = this._transform * pCanvas.TotalMatrix.ToBBMatrix();
            pCanvas.SetMatrix(totalMtx.ToSkMatrix());

            foreach (Stripe<IRenderableBitmapSk> stripe in _stripes)
            {
                // As in Draw, a cancel leaves the loop and the canvas is still restored.
                if (pCancel?.IsCancellationRequested == true)
                    break;

                stripe.Bitmap.DrawMask(pCanvas, pPaint, pProgressUpdate, pCancel);

                if (pProgressUpdate != null)
                {
                    if (pCancel?.IsCancellationRequested == true)
                        break;

                    pProgressUpdate();
                }
            }

            pCanvas.Restore();
        }

        #endregion
    }
}
