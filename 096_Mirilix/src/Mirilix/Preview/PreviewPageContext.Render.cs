// The render part of PreviewPageContext: Services/PreviewRenderingService.cs renders a queued
// PreviewRenderResult through pageContext.RenderPage(result, renderService) and caches it when that
// returns true, through the render service (Mirilix.Core.Application.Rendering.RenderServices, parts
// 089/229).
using System.Diagnostics;
using DradeZa;
using DradeZa.PDFGraphics;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphicsWin.GDI;
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Core.Graphics;
using Mirilix.Preview.Services;

namespace Mirilix.Preview
{
    public partial class PreviewPageContext
    {
        /// <summary>
        /// Renders the result's bounds (page pixels at its scale, DPI and rotation) of this page
        /// into a new bitmap through the render service and stores it in the result. False when
        /// the page is gone, the bounds are empty, or the draw failed or was cancelled.
        /// </summary>
        public bool RenderPage(PreviewRenderResult pResult, RenderService pRenderService)
        {
            Page page = Page;
            BBRectangle bounds = pResult.Bounds.Truncate();
            if (page == null || bounds.Width <= 0 || bounds.Height <= 0)
            {
                return false;
            }
            Stopwatch watch = Stopwatch.StartNew();
            IRenderSurface surface = PDFFactory.Worker.GetActiveGraphicsFactory().CreateRenderSurface(bounds.Width, bounds.Height);
            RenderServiceResponse response;
            using (APDFGraphics graphics = APDFGraphics.FromImage(surface))
            {
                graphics.Clear(BBColor.White);
                var request = new RenderServiceRequest(page)
                {
                    Graphics = graphics,
                    // Points to pixels: Scale view pixels per point at 72 DPI.
                    Scale = pResult.Scale * pResult.DPI / 72f,
                    // The bitmap's origin is the top-left corner of the bounds.
                    ScreenOffset = new BBPointF(-bounds.X, -bounds.Y),
                    DrawParams = new DrawParams { DocRotation = pResult.Rotation },
                };
                request.MergeCancellationToken(pResult.GetCancellationToken());
                response = pRenderService.ProcessRenderRequest(request);
            }
            if (response == null || response.DrawResult != DrawResult.Success)
            {
                surface.Dispose();
                return false;
            }
            pResult.SetResult((PDFBitmapGDI)surface, watch.ElapsedMilliseconds);
            return true;
        }
    }
}
