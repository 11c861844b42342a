/*
 * Declares the callbacks and contract for rendering a single request to a bitmap, plus a GPU
 * context interface. CanvasRenderService listens to MakeCurrentFailed to switch off GPU drawing.
 */
using System;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;

namespace Mirilix.Core.Application.Rendering
{
    public delegate void RenderComplete(RenderResponse response);

    public delegate void RenderFailed(RenderRequest request, DradeZa.DrawResult response);

    public interface IRenderService
    {
        void RenderToBitmap(RenderRequest request, RenderComplete complete, RenderFailed failed);
    }

    /// <summary>
    ///  An interface for GPU-Specific actions when rendering
    /// </summary>
    public interface IGpuContext
    {
        void MakeCurrent(bool currentOn);
        event EventHandler MakeCurrentFailed;
    }
}
