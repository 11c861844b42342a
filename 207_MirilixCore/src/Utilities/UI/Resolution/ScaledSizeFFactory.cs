using System.Drawing;

namespace Mirilix.Core.Utilities.UI.Resolution
{
    public class ScaledSizeFFactory : ISizeFFactory
    {
        public ScaledSizeFFactory(SizeF pScreenDPI)
        {
            m_oScreenDPI = pScreenDPI;
        }

        private readonly SizeF m_oScreenDPI;

        /// <summary>
        /// Gets the .Net DPI to Screen DPI Width Factor
        /// </summary>
        private float WidthFactor
        {
            // Relative to 120 DPI. Example: 144 DPI gives 1.2, so an edge of 10 becomes 12.
            get { return m_oScreenDPI.Width / Support.FormsUtil.NormalizedScreenDPI.Width; }
        }

        /// <summary>
        /// Gets the .Net DPI to Screen DPI Height Factor
        /// </summary>
        private float HeightFactor
        {
            get { return m_oScreenDPI.Height / Support.FormsUtil.NormalizedScreenDPI.Height; }
        }

        public SizeF Create(float pEdge)
        {
            return Create(pEdge, pEdge);
        }

        public SizeF Create(float pWidth, float pHeight)
        {
            // The factors are recomputed on each call from the DPI passed to the constructor.
            var width = pWidth * WidthFactor;
            var height = pHeight * HeightFactor;

            return new SizeF(width, height);
        }
    }
}
