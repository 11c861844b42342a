/*
 * Declares something with a size and rotation that draws a region of itself, with or without
 * annotations, into an IGraphics.
 */
using Mirilix.Core.Graphics;

namespace Mirilix.Revu.Model.Core.Interfaces
{
    public interface IDrawable
    {
        int Width { get; }
        int Height { get; }
        int Rotation { get; }
        void Draw(IGraphics pContext, BBRectangleF pRegion, BBMatrix pTransform, float pScale, bool pIncludeAnnotations);
    }
}
