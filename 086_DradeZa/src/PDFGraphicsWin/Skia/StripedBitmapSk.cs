/*
 * Draws a bitmap split into stripes onto a Skia canvas, one stripe at a time. Each drawing method
 * saves the canvas, sets the product of the inherited _transform and the canvas's total matrix,
 * draws, and restores the canvas so the caller's matrix is put back. Draw skips any stripe whose
 * transformed bounds miss the device clip. Draw and DrawMask check for cancellation before each
 * stripe and again before reporting progress.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;
using SkiaSharp;

namespace DradeZa.PDFGraphicsWin.Skia;

public class StripedBitmapSk : DradeZa.PDFGraphics.Rendering.StripedBitmap<IRenderableBitmapSk>,
                               IRenderableBitmapSk, ISkBitmapWriter
{
	public StripedBitmapSk(List<DradeZa.PDFGraphics.Rendering.Stripe<IRenderableBitmapSk>> stripes, int width,
	                       int height) : base(PDFGraphicsFactorySkia.Instance, stripes, width, height) { }

    public StripedBitmapSk(StripedBitmapSk copy) : base(copy) { }

    /// <summary>
    /// Uses the base copy constructor, so the clone takes its stripes and transform from this
    /// instance.
    /// </summary>
    public override IRenderableBitmap Clone() => new StripedBitmapSk(this);

    /// <summary>
    /// Reports no transparency, whatever the stripes themselves hold.
    /// </summary>
    public MaskType TransparencyFlags => MaskType.None;

    public void Draw(SKCanvas pCanvas, Action? pProgressUpdate = null, CancellationToken? pCancel = default,
                     PixelSnapMode pSnapMode = PixelSnapMode.Grow, SKPaint? pPaint = null)
    {
        pCanvas.Save();
        BBMatrix mat = _transform * pCanvas.TotalMatrix.ToBBMatrix();
        pCanvas.SetMatrix(mat.ToSkMatrix());

        foreach (Stripe<IRenderableBitmapSk> stripe in _stripes)
        {
            if (pCancel?.IsCancellationRequested == true)
                break;

            // Works on a copy so that the stripe's own DrawPoints stay untransformed for later
            // draws.
            var drawPoints = (BBPointF[])stripe.Bitmap.DrawPoints.Clone();
            mat.TransformPoints(drawPoints);

            // Takes the axis-aligned box around the transformed corners, which may no longer form
            // a right-angled rectangle after a rotation. That box is then compared with the clip
            // in device space.
            BBRectangleF rect = (BBRectangleF)PDFRectangle.GetBoundingRectNoneOrthogonal(drawPoints);

            BBRectangleF clipBounds = pCanvas.DeviceClipBounds.ToBBRectF();

            // Only render the stripe if it actually intersects with the clipping area
            if (clipBounds.IntersectsWith(rect))
                ((ISkBitmapWriter)stripe.Bitmap).Draw(pCanvas, pProgressUpdate, pCancel, pSnapMode, pPaint);

            // Without a progress callback, the loop moves to the next stripe, which checks
            // cancellation at the start of its pass.
            if (pProgressUpdate == null)
                continue;

            // Cancellation is checked again after drawing, so progress is not reported once a
            // cancel has arrived.
            if (pCancel?.IsCancellationRequested == true)
                break;

            pProgressUpdate.Invoke();
        }
        pCanvas.Restore();
    }

    public void DrawIndex(SKCanvas pCanvas, int pIndex)
    {
        // Out-of-range indices are clamped rather than rejected. For example, with 5 stripes an
        // index of 7 draws stripe 4, and -2 draws stripe 0.
        if (pIndex < 0)
            pIndex = 0;
        else if (pIndex >= _stripes.Count)
            pIndex = _stripes.Count - 1;

        Stripe<IRenderableBitmapSk> stripe = _stripes[pIndex];

        pCanvas.Save();
        BBMatrix mat = _transform * pCanvas.TotalMatrix.ToBBMatrix();
        pCanvas.SetMatrix(mat.ToSkMatrix());


        ((ISkBitmapWriter)stripe.Bitmap).Draw(pCanvas, null, CancellationToken.None, PixelSnapMode.Grow);

        pCanvas.Restore();
    }

    /// <summary>
    /// Draws every stripe's mask with the given paint and, unlike Draw, skips no stripe on a clip
    /// test.
    /// </summary>
    public void DrawMask(SKCanvas pCanvas, SKPaint pPaint, Action? pProgressUpdate = null, CancellationToken? pCancel = default)
    {
        pCanvas.Save();
        BBMatrix mat = _transform * pCanvas.TotalMatrix.ToBBMatrix();
        pCanvas.SetMatrix(mat.ToSkMatrix());

        foreach (Stripe<IRenderableBitmapSk> stripe in _stripes)
        {
            if (pCancel?.IsCancellationRequested == true)
                break;

            ((ISkBitmapWriter)stripe.Bitmap).DrawMask(pCanvas, pPaint, pProgressUpdate, pCancel);

            if (pProgressUpdate == null)
                continue;

            if (pCancel?.IsCancellationRequested == true)
                break;

            pProgressUpdate.Invoke();
        }
        pCanvas.Restore();
    }
}
