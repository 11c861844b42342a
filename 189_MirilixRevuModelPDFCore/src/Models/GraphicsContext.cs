/*
 * Adapts an APDFGraphics object to IGraphicsContext by forwarding each drawing call to it. The
 * constructor subscribes a 3D-control update handler, and Dispose removes that handler and then
 * disposes the wrapped graphics, so this wrapper owns that object. Transform pushes and clip
 * pushes share one graphics-state stack, because both are undone by PopGS, so they must be popped
 * in the reverse order of pushing.
 */
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Revu.Model.Core.Interfaces;

namespace Mirilix.Revu.Model.PDF.Core.Models
{
    public class GraphicsContext : IGraphicsContext
    {
        private APDFGraphics _g = null;
        private HandlerAnnotation3DRectangleFBool _update3DControlHandler = null;

        public GraphicsContext(APDFGraphics g, HandlerAnnotation3DRectangleFBool update3DControlHandler)
        {
            _g = g;

            _update3DControlHandler = update3DControlHandler;
            _g.OnUpdate3DControl += _update3DControlHandler;
        }

        public APDFGraphics PDFGraphics
        {
            get { return _g; }
        }

        #region Implementation of IGraphics

        public void Clear(BBColor color)
        {
            _g.Clear(color);
        }

        public void FillRectangle(BBRectangleF rect, BBColor color)
        {
            using (var brush = _g.CreateBrush(color))
                _g.FillRectangle(brush, rect);
        }

        public void PushTransform()
        {
            // Pushes with the Matrix clone option, while PushClipState pushes with Full.
            _g.PushGS(GSCloneEnum.Matrix);
        }

        public void ApplyTransform(BBMatrix transform)
        {
            _g.MultiplyTransform(transform);
        }

        public void PopTransform()
        {
            _g.PopGS();
        }

        public void DrawRenderSurface(IGraphicsSurface renderSurface, BBRectangleF interpolatedRect, bool useNearestNeighbor)
        {
            var prevMode = _g.InterpolationMode;

            // Without the flag the current interpolation mode is kept, and the previous mode is
            // restored after the draw in either case.
            if (useNearestNeighbor)
                _g.InterpolationMode = PDFInterpolationMode.NearestNeighbor;

            _g.DrawRenderSurface(renderSurface.ToIRenderSurface(), interpolatedRect);

            _g.InterpolationMode = prevMode;
        }

        public void Dispose()
        {
            // Unsubscribes while _g still exists, before disposing it, so the handler is detached
            // from the event.
            _g.OnUpdate3DControl -= _update3DControlHandler;

            _g.Dispose();
            _update3DControlHandler = null;
        }

        public void DrawRenderSurfaceUnscaled(IGraphicsSurface renderSurface, BBPoint location)
        {
            _g.DrawRenderSurfaceUnscaled(renderSurface.ToIRenderSurface(), location);
        }

        public void StrokeRectangle(BBRectangleF rect, BBColor color, StrokeFlags flags)
        {
            using (var pen = _g.CreatePen(color))
            {
                var prev = _g.SmoothingMode;
                // Smoothing is switched only for this stroke and then restored, so the caller's
                // smoothing mode is left unchanged.
                _g.SmoothingMode = flags.ToSmoothingMode();
                _g.DrawRectangle(pen, rect);
                _g.SmoothingMode = prev;
            }
        }

        public void PushClipState()
        {
            _g.PushGS(GSCloneEnum.Full);
        }

        public void ClipPathIntersect(BBRectangle clipRect)
        {
            _g.IntersectClip(clipRect);
        }

        public void PopClipState()
        {
            _g.PopGS();
        }

        #endregion Implementation of IGraphics
    }
}
