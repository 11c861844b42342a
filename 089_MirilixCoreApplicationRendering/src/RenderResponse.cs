/*
 * Pairs a rendered bitmap with its request; disposing the response disposes the bitmap when there
 * is one.
 */
using System;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.Core.Application.Rendering
{
  public class RenderResponse: IDisposable
  {
    public readonly IRenderableBitmap Bitmap;
    public readonly RenderRequest Request;

    public RenderResponse(IRenderableBitmap bitmap, RenderRequest request)
    {
      Bitmap = bitmap;
      Request = request;
    }

    public void Dispose()
    {
      if(Bitmap != null) Bitmap.Dispose();
    }
  }
}
