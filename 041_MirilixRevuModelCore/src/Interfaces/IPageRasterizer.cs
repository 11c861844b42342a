/*
 * Declares turning a region of an IDrawable into a RawImage at a given size and scale.
 */
using Mirilix.Core.Graphics;

namespace Mirilix.Revu.Model.Core.Interfaces
{
    public interface IPageRasterizer
    {
        RawImage Rasterize(IDrawable pDrawable, BBRectangleF pRegion, BBMatrix pTransform, float pWidth, float pHeight, float pScale, bool pIncludeAnnotations);
    }
}
