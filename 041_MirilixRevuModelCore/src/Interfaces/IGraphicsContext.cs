using Mirilix.Core.Graphics;
using System;

namespace Mirilix.Revu.Model.Core.Interfaces
{
    /// <summary>
    /// Bit flags, so values can be combined with a bitwise OR; None (zero) asks for no stroke
    /// options and is the value left when no bit is set.
    /// </summary>
    [Flags]
    public enum StrokeFlags
    {
        /// <summary>
        /// Zero is the empty set of flags, so testing it with HasFlag is always true; compare for
        /// equality instead.
        /// </summary>
        None = 0x0,
        /// <summary>
        /// Single bit; any further option added to this enum needs its own power of two so it stays
        /// separable from AntiAliased.
        /// </summary>
        AntiAliased = 0x1
    }

    /// <summary>
    /// Graphics context interface on which the document drawing is done.
    /// </summary>
    public interface IGraphicsContext : IDisposable
    {
        /// <summary>
        /// Clears this GraphicsContext to the specified color. 
        /// </summary>
        void Clear(BBColor color);

        /// <summary>
        /// Fills the interior of this GraphicsContext with a Rectangle. 
        /// </summary>
        void FillRectangle(BBRectangleF rect, BBColor color);

        /// <summary>
        /// Instructs this GraphicsContext to draw the outline of a rectangle. 
        /// </summary>
        void StrokeRectangle(BBRectangleF rect, BBColor color, StrokeFlags flags);

        /// <summary>
        /// Draws an image. 
        /// </summary>
        void DrawRenderSurface(IGraphicsSurface renderSurface, BBRectangleF interpolatedRect, bool useNearestNeighbor);

        /// <summary>
        /// Draws an image unscaled. 
        /// </summary>
        void DrawRenderSurfaceUnscaled(IGraphicsSurface renderSurface, BBPoint location);

        /// <summary>
        /// Pushes a transform context.
        /// </summary>
        void PushTransform();

        /// <summary>
        /// Applies a transform to this graphics context.
        /// </summary>
        void ApplyTransform(BBMatrix transform);

        /// <summary>
        /// Pops a transform context.
        /// </summary>
        void PopTransform();

        /// <summary>
        /// Pushes a clipping state on this graphics contenxt.
        /// </summary>
        void PushClipState();

        /// <summary>
        /// Intersect the current clip on this graphics context.
        /// </summary>
        void ClipPathIntersect(BBRectangle clipRect);

        /// <summary>
        /// Pops a clipping state on this graphics contenxt.
        /// </summary>
        void PopClipState();
    }
}
