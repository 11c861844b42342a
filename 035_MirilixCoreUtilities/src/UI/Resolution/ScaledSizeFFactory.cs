/*
 * Scales sizes on each axis by the ratio of a given screen DPI to FormsUtil's 120-DPI reference,
 * keeping fractional results.
 */
using Mirilix.Core.Utilities.UI.Support;

using System.Drawing;

namespace Mirilix.Core.Utilities.UI.Resolution
{
    public class ScaledSizeFFactory : ISizeFFactory
    {
        private readonly SizeF m_oScreenDPI;

        public ScaledSizeFFactory(SizeF pScreenDPI)
        {
            m_oScreenDPI = pScreenDPI;
        }

        /// <summary>
        /// Recomputed on each call; a width DPI of 144 gives 144 / 120 = 1.2, so an input width of
        /// 20 becomes 24.
        /// </summary>
        private float WidthFactor => m_oScreenDPI.Width / FormsUtil.NormalizedScreenDPI.Width;

        private float HeightFactor => m_oScreenDPI.Height / FormsUtil.NormalizedScreenDPI.Height;

        public SizeF Create(float pEdge)
        {
            return Create(pEdge, pEdge);
        }

        public SizeF Create(float pWidth, float pHeight)
        {
            float width = pWidth * WidthFactor;
            float height = pHeight * HeightFactor;

            return new SizeF(width, height);
        }
    }
}
