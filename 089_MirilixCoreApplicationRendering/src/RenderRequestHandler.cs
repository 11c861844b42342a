/*
 * Renders one PageRequest into an offscreen bitmap through the injected graphics factory. TryDraw
 * clips the requested frame to the page crop box and swaps width and height for quarter-turn
 * rotations. It then sizes a surface at the request scale, builds a translation for the effective
 * rotation, stores it in the request's DrawParams and asks the page to draw. Failures come back as
 * a result code with a null bitmap rather than as an exception.
 */
using System;
using System.Threading;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.Core.Application.Rendering
{
    public class RenderRequestHandler
    {
        readonly IPDFGraphicsFactory _factory;

        public RenderRequestHandler(IPDFGraphicsFactory pGraphicsFactory)
        {
            _factory = pGraphicsFactory;
        }

        public Tuple<DrawResult, IRenderableBitmap> TryDraw(PageRequest request, CancellationTokenSource pCancellationTokenSource)
        {
            // An empty frame means the whole crop box; otherwise only the overlap is drawn, and it
            // is empty if the frame lies outside the page.
            var clipRectangle = request.Frame.IsEmpty ? request.Page.CropBox : BBRectangleF.Intersect(request.Frame, request.Page.CropBox);
            if (!ValidateClipRect(clipRectangle))
                return new Tuple<DrawResult, IRenderableBitmap>(DrawResult.GenericFailure, null);
            
            // Combined document and page rotation, for example 270 + 180 gives 90. Only 0, 90, 180
            // and 270 get a translation below; any other value keeps the identity matrix.
            var invRotation = (request.DrawParams.DocRotation + request.Page.Rotate)%360;
            var isRotated = invRotation == 90 || invRotation == 270;
            // For 90 or 270 the axes swap, so a 200x300 clip at scale 2 gives a 600x400 surface.
            var clipWidth = (int)Math.Round((isRotated ? clipRectangle.Height : clipRectangle.Width)*request.Scale);
            var clipHeight = (int)Math.Round((isRotated ? clipRectangle.Width : clipRectangle.Height)*request.Scale);
            // Rounding can shrink a tiny clip to zero pixels, so it is rejected before any surface
            // is allocated.
            if (clipWidth <= 0 || clipHeight <= 0)
                return new Tuple<DrawResult, IRenderableBitmap>(DrawResult.GenericFailure, null);
            
            using (var surface = _factory.CreateRenderSurface(clipWidth, clipHeight))
            using (var gfx = _factory.CreatePDFGraphics(surface, APDFGraphicsType.Normal, 1f))
            {
                var page = request.Page;
                var matrix = BBMatrix.Identity;
                gfx.PushGS(GSCloneEnum.FullwText);

                // Shifts the clip into crop-box-relative coordinates so the translations below
                // start from the crop box origin.
                var clipRect = new BBRectangleF(clipRectangle.X - page.CropBox.X, clipRectangle.Y - page.CropBox.Y, clipRectangle.Width, clipRectangle.Height);

                if (invRotation == 0)
                {
                    // Without rotation the Y offset is measured from the crop box top: crop height
                    // 800, clip Y 100 and height 200 give 500.
                    matrix = BBMatrix.Translation(-clipRect.X, page.CropBox.Height - clipRect.Y - clipRect.Height);
                } 
                else if (invRotation == 90)
                {
                    matrix = BBMatrix.Translation(-clipRect.X, -clipRect.Y);
                } 
                else if (invRotation == 180)
                {
                    matrix = BBMatrix.Translation(page.CropBox.Width - clipRect.X - clipRect.Width, - clipRect.Y);
                } 
                else if (invRotation == 270)
                {
                    matrix = BBMatrix.Translation(page.CropBox.Width - clipRect.X - clipRect.Width, page.CropBox.Height - clipRect.Y - clipRect.Height);
                }

                // Writes into the caller's DrawParams object, so the matrix stays on it after this
                // call returns.
                request.DrawParams.PostTransformMatrix = matrix;

                var result = request.Page.DrawWithResult(gfx, clipRectangle, request.ProgressId, request.Scale, request.BaseScale, request.DrawParams,
                        pCancellationTokenSource.Token);

                // Any result other than Success returns without a bitmap.
                if (result != DrawResult.Success)
                    return new Tuple<DrawResult, IRenderableBitmap>(result, null);

                gfx.PopGS();

                // The bitmap is built from the surface here, before the using blocks dispose the
                // surface.
                return new Tuple<DrawResult, IRenderableBitmap>(result, _factory.CreateRenderableBitmap(surface.GetPDFBitmap()));
            }
        }

        private static bool ValidateClipRect(BBRectangleF clipBox)
        {
            return clipBox.Width > 0 && clipBox.Height > 0;
        }
    }
}
