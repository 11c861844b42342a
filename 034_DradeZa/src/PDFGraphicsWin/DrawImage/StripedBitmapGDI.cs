/*
 * Draws, through GDI, a bitmap stored as a list of stripes stacked vertically, each holding its
 * own renderable bitmap and draw points. The matrix-based methods combine a caller matrix with the
 * striped bitmap's _transform and transform each stripe's DrawPoints by the result. They skip
 * stripes whose bounding box misses the target area, then delegate to the stripe's bitmap. In the
 * Draw and DrawTo paths, progress fires once per stripe and cancellation is checked between
 * stripes. Unscaled drawing stacks stripes downward, starting from the last one in the list.
 */
using System;
using System.Collections.Generic;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Core.Graphics;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphicsWin.GDI;
using global::System.Drawing;
using DradeZa.Util;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Visuals.BitmapTools;
using System.Threading;
using System.Drawing.Drawing2D;
using Mirilix.Core.Utilities.Visuals;
using System.Drawing.Imaging;
using PDFBitmap = DradeZa.PDFGraphics.Rendering.PDFBitmap;
using System.Collections.Immutable;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.Visuals.Builder;
using Mirilix.Core.Utilities.GDI;
using Mirilix.Core.Utilities.Precision;
using Mirilix.Core.Utilities;
using DradeZa.PDFTypes;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
  public class StripedBitmapGDI : StripedBitmap<IRenderableBitmapGDI>, IRenderableBitmapGDI
  {
    public StripedBitmapGDI(List<Stripe<IRenderableBitmapGDI>> stripes, int width, int height)
      : base(Dependencies.PDFGraphicsFactoryGDI.Instance, stripes, width, height) { }

    private StripedBitmapGDI(StripedBitmapGDI copy)
      : base(copy) { }

    #region IRenderableBitmapGDI Members
    public override IRenderableBitmap Clone()
    {
      return new StripedBitmapGDI(this);
    }

    public void Draw(Graphics pGraphics, BBRectangle pBitmapRect, Action pProgressUpdate = null, CancellationToken? pCancel = null)
    {
      this.Draw(pGraphics, pBitmapRect, null, pProgressUpdate, pCancel);
    }
    public void Draw(Graphics pGraphics, BBRectangle pBitmapRect, ImageAttributes ia, Action pProgressUpdate = null, CancellationToken? pCancel = null)
    {
      // Graphics.Transform returns a copy, so this saved matrix is restored and disposed in
      // finally, even when a stripe throws or cancellation returns early.
      Matrix oSavedMatrix = pGraphics.Transform;
      try
      {
        using (Matrix oGDIMatrix = this._transform.ToGDI())
          pGraphics.MultiplyTransform(oGDIMatrix);
        BBMatrix oTransformMatrix;
        // The combined device matrix is read back once and used only to locate stripes for
        // culling; the stripes draw with the Graphics transform itself.
        using (Matrix oDeviceMatrix = pGraphics.Transform)
          oTransformMatrix = new BBMatrix(oDeviceMatrix.Elements);
        foreach (Stripe<IRenderableBitmapGDI> stripe in _stripes)
        {
          if (pCancel.HasValue && pCancel.Value.IsCancellationRequested)
            return;
          // An empty pBitmapRect turns culling off, so every stripe is drawn. Stripes receive
          // BBRectangle.Empty so they do not cull again.
          if (pBitmapRect.IsEmpty == false)
          {
            BBPointF[] pts = stripe.DrawPoints;
            oTransformMatrix.TransformPoints(pts);
            if (((BBRectangleF)PDFRectangle.GetBoundingRectNoneOrthogonal(pts)).IntersectsWith(pBitmapRect))
            {
              stripe.Bitmap.Draw(pGraphics, BBRectangle.Empty, ia, pProgressUpdate, pCancel);
            }
          }
          else
            stripe.Bitmap.Draw(pGraphics, BBRectangle.Empty, ia, pProgressUpdate, pCancel);

          // Progress fires for every stripe, whether drawn or skipped, so callers get one tick per
          // stripe.
          if (pProgressUpdate != null)
          {
            if (pCancel.HasValue && pCancel.Value.IsCancellationRequested)
              return;
            pProgressUpdate();
          }
        }
      }
      finally
      {
        pGraphics.Transform = oSavedMatrix;
        oSavedMatrix.Dispose();
      }
    }

    public void Draw(Graphics pGraphics, BBRectangle pBitmapRect, BBRectangleF pDrawToRect, Action pProgressUpdate = null, CancellationToken? pCancel = null)
    {
      // The saved draw points are put back into _position in finally, so the redirect to
      // pDrawToRect lasts only for this call.
      BBPointF[] save = DrawPoints;
      try
      {

        // The three corners are (X, Y+H), (X+W, Y+H) and (X, Y) of pDrawToRect.
        this._position.ResetPoints(new BBPointF[] {
                                                  new BBPointF(pDrawToRect.X, pDrawToRect.Y+pDrawToRect.Height),
                                                  new BBPointF(pDrawToRect.X+pDrawToRect.Width, pDrawToRect.Y+pDrawToRect.Height),
                                                  new BBPointF(pDrawToRect.X, pDrawToRect.Y)
                                                 });
        Draw(pGraphics, pBitmapRect, pProgressUpdate, pCancel);

      }
      finally
      {
        this._position.ResetPoints(save);
      }
    }

    public void DrawTo(APDFGraphics pPDFGraphics, float[] pElements, int pDimValue, Action pProgressUpdate = null, CancellationToken? pCancel = null, PixelSnapMode pSnapMode = PixelSnapMode.Grow)
    {
      float[] composite = GraphicUtil.MatrixMultiply(pElements, this._transform.Elements);
      foreach (Stripe<IRenderableBitmapGDI> stripe in this._stripes)
      {
        bool flag = true;
        BBRectangle[] scan = (pPDFGraphics as PDFGraphicsGDI).ClipScan;
        // Culling happens only when the clip is a single rectangle; with several clip rectangles
        // every stripe is drawn.
        if (scan.Length == 1)
        {
          BBPointF[] pts = stripe.DrawPoints;
          GraphicUtil.TransformPoints(composite, pts);
          BBRectangle bbo = BBRectangle.Ceiling((BBRectangleF)PDFRectangle.GetBoundingRectNoneOrthogonal(pts));
          if (!scan[0].IntersectsWith(bbo))
            flag = false;
        }
        if (flag)
        {
          if (pCancel.HasValue && pCancel.Value.IsCancellationRequested)
            return;
          stripe.Bitmap.DrawTo(pPDFGraphics, composite, pDimValue, pProgressUpdate, pCancel, pSnapMode);
        }

        // As in Draw, progress counts skipped stripes too.
        if (pProgressUpdate != null)
        {
          if (pCancel.HasValue && pCancel.Value.IsCancellationRequested)
            return;
          pProgressUpdate();
        }
      }
    }

    public void DrawTo(APDFGraphics pPDFGraphics, BBRectangleF pDrawToRect, int pDimValue, Action pProgressUpdate = null, CancellationToken? pCancel = null, PixelSnapMode pSnapMode = PixelSnapMode.Grow)
    {
      // Maps the unit square onto pDrawToRect with y flipped; for rect (10,20,100,50), (0,0) goes
      // to (10,70) and (1,1) goes to (110,20).
      float[] transform = new float[6] { pDrawToRect.Width, 0f, 0f, -pDrawToRect.Height, pDrawToRect.X, pDrawToRect.Y + pDrawToRect.Height };

      // The result is combined with the graphics transform and passed to the matrix overload,
      // which also applies _transform.
      float[] drawToMatrix = GraphicUtil.MatrixMultiply(pPDFGraphics.TransformElements, transform);
      
      this.DrawTo(pPDFGraphics, drawToMatrix, pDimValue, pProgressUpdate, pCancel, pSnapMode);
    }

    public void DrawUnscaled(APDFGraphics pGraphics, BBPoint pPoint)
    {
      pGraphics.InterpolationMode = PDFInterpolationMode.NearestNeighbor;
      int y = 0;
      // Stripes are stacked downward, starting with the last one in the list at pPoint. Example:
      // heights 100, 100 and 50 for stripes 0, 1 and 2 put stripe 2 at 0, stripe 1 at 50 and
      // stripe 0 at 150.
      for (int i = _stripes.Count - 1; i >= 0; i--)
      {
        var stripe = _stripes[i];
        int stripeHeight = stripe.Height;
        stripe.Bitmap.DrawUnscaled(pGraphics, new BBPoint(pPoint.X, pPoint.Y + y));
        y += stripeHeight;
      }
    }

    /// <summary>
    /// Uses the same stacking as DrawUnscaled, drawing each stripe through its masked-color debug
    /// path.
    /// </summary>
    public void DrawUnscaledMaskedColorDebugOnly(APDFGraphics g, BBPoint point, BBColor c)
    {
      g.InterpolationMode = PDFInterpolationMode.NearestNeighbor;
      int y = 0;
      for (int i = _stripes.Count - 1; i >= 0; i--)
      {
        var stripe = _stripes[i];
        int stripeHeight = stripe.Height;
        stripe.Bitmap.DrawUnscaledMaskedColorDebugOnly(g, new BBPoint(point.X, point.Y + y), c);
        y += stripeHeight;
      }
    }

    /// <summary>
    /// Same as the overload above, with the stack starting at (0,0).
    /// </summary>
    public void DrawUnscaledMaskedColorDebugOnly(APDFGraphics g, BBColor c)
    {
      g.InterpolationMode = PDFInterpolationMode.NearestNeighbor;
      int y = 0;
      for (int i = _stripes.Count - 1; i >= 0; i--)
      {
        var stripe = _stripes[i];
        int stripeHeight = stripe.Height;
        stripe.Bitmap.DrawUnscaledMaskedColorDebugOnly(g, new BBPoint(0, y), c);
        y += stripeHeight;
      }
    }

    public void DrawToOne(APDFGraphics pPDFGraphics, float[] pElements, int pDimValue, int pIndex)
    {
      // Out-of-range indices are clamped: with 3 stripes, -1 draws stripe 0 and 5 draws stripe 2.
      if (pIndex < 0)
        pIndex = 0;
      else if (pIndex >= _stripes.Count)
        pIndex = _stripes.Count - 1;

      float[] composite = GraphicUtil.MatrixMultiply(pElements, this._transform.Elements);
      Stripe<IRenderableBitmapGDI> stripe = _stripes[pIndex];
      bool flag = true;
      BBRectangle[] scan = (pPDFGraphics as PDFGraphicsGDI).ClipScan;
      if (scan.Length == 1)
      {
        BBPointF[] pts = stripe.DrawPoints;
        GraphicUtil.TransformPoints(composite, pts);
        BBRectangle bbo = BBRectangle.Ceiling((BBRectangleF)PDFRectangle.GetBoundingRectNoneOrthogonal(pts));
        if (!scan[0].IntersectsWith(bbo))
          flag = false;
      }
      
      if (flag)
      {
        // Draws the single stripe with no progress callback and no cancellation.
        stripe.Bitmap.DrawTo(pPDFGraphics, composite, pDimValue, null, CancellationToken.None);
      }
    }

    /// <summary>
    /// Uses the same culling as DrawTo, but draws each stripe's mask and never checks cancellation
    /// or reports progress.
    /// </summary>
    public void DrawMask(APDFGraphics pPDFGraphics, float[] pElements)
    {
      float[] composite = GraphicUtil.MatrixMultiply(pElements, this._transform.Elements);
      foreach (Stripe<IRenderableBitmapGDI> stripe in this._stripes)
      {
        bool flag = true;
        BBRectangle[] scan = (pPDFGraphics as PDFGraphicsGDI).ClipScan;
        if (scan.Length == 1)
        {
          BBPointF[] pts = stripe.DrawPoints;
          GraphicUtil.TransformPoints(composite, pts);
          BBRectangle bbo = BBRectangle.Ceiling((BBRectangleF)PDFRectangle.GetBoundingRectNoneOrthogonal(pts));
          if (!scan[0].IntersectsWith(bbo))
            flag = false;
        }
        if (flag)
          stripe.Bitmap.DrawMask(pPDFGraphics, composite);
      }
    }

    #endregion
  }
}
