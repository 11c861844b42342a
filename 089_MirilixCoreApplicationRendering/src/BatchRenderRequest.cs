/*
 * Declares a batch bitmap-render contract: RenderToBitmaps reports through one of two callbacks,
 * either the batch response on success or the request plus its draw result on failure.
 */
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;

namespace Mirilix.Core.Application.Rendering
{
    public delegate void BatchRenderComplete(BatchRenderResponse response);

    public delegate void BatchRenderFailed(BatchRenderRequest request, DradeZa.DrawResult response);

    public interface IBatchRenderService
    {
        void RenderToBitmaps(BatchRenderRequest requests, BatchRenderComplete complete, BatchRenderFailed failed);
    }
}
