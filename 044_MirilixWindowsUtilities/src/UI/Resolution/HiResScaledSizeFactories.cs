/*
 * Two ISizeFFactory implementations scale logical sizes for the display. HiResScaledSizeFactory
 * scales whole pixels through FormsUtil.ScaleUIHiRes, while ScaledSizeFFactory multiplies by the
 * ratio of a given screen DPI to FormsUtil.NormalizedScreenDPI and keeps fractions.
 */
using System.Drawing;

using Mirilix.Windows.Utilities.UI.Support;

namespace Mirilix.Windows.Utilities.UI.Resolution
{
    public class HiResScaledSizeFactory : ISizeFFactory
    {
        public SizeF Create(float pEdge)
        {
            return Create(pEdge, pEdge);
        }

        public SizeF Create(float pWidth, float pHeight)
        {
            // The cast truncates before scaling, so 10.7 is scaled as 10.
            int width = FormsUtil.ScaleUIHiRes((int)pWidth);
            int height = FormsUtil.ScaleUIHiRes((int)pHeight);

            // Size converts implicitly to SizeF, so results always have whole-number dimensions.
            return new Size(width, height);
        }
    }

    public class ScaledSizeFFactory : ISizeFFactory
    {
        private readonly SizeF m_oScreenDPI;

        public ScaledSizeFFactory(SizeF pScreenDPI)
        {
            m_oScreenDPI = pScreenDPI;
        }

        private float WidthFactor
        {
            get { return m_oScreenDPI.Width / FormsUtil.NormalizedScreenDPI.Width; }
        }

        private float HeightFactor
        {
            get { return m_oScreenDPI.Height / FormsUtil.NormalizedScreenDPI.Height; }
        }

        public SizeF Create(float pEdge)
        {
            return Create(pEdge, pEdge);
        }

        public SizeF Create(float pWidth, float pHeight)
        {
            // A DPI width twice the normalized width gives a factor of 2, so 10 becomes 20.
            float width = pWidth * WidthFactor;
            float height = pHeight * HeightFactor;

            return new SizeF(width, height);
        }
    }
}
