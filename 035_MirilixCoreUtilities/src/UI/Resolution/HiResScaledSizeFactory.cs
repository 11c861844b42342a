/*
 * Builds sizes scaled by FormsUtil's high-res factor, truncating to whole pixels before and after
 * scaling, so at factor 1.5 an input of 10.7 becomes 15.
 */
using Mirilix.Core.Utilities.UI.Support;

using System.Drawing;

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
            int width = FormsUtil.ScaleUIHiRes((int)pWidth);
            int height = FormsUtil.ScaleUIHiRes((int)pHeight);

            return new Size(width, height);
        }
    }
}
