/*
 * Builds sizes by scaling whole-pixel values with the shared high-res factor, so results are
 * always whole numbers.
 */
using System.Drawing;
using Mirilix.Core.Utilities.UI.Support;

namespace Mirilix.Core.Utilities.UI.Resolution
{
    public class HiResScaledSizeFactory : ISizeFFactory
    {
        public SizeF Create(float pEdge)
        {
            return Create(pEdge, pEdge);
        }

        public SizeF Create(float pWidth, float pHeight)
        {
            // Truncates twice: 10.7 becomes 10, which gives 15 at factor 1.5.
            var width = FormsUtil.ScaleUIHiRes((int) pWidth);
            var height = FormsUtil.ScaleUIHiRes((int) pHeight);

            return new Size(width, height);
        }
    }
}
