/*
 * A mutable, shared holder for one cell coordinate. Shapes keep the same HatchPoint both in a
 * field and in their Points list, so a change made through either one is seen by both. A bare
 * PointF is a struct and would be copied instead.
 */
namespace DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch
{
    public partial class HatchPattern
    {
        public class HatchPoint
        {
            public const float RADIUS = 6.0f;

            #region Fields

            private System.Drawing.PointF m_oPoint;

            #endregion
            #region Constructors

            public HatchPoint(System.Drawing.PointF pPoint)
            {
                m_oPoint = pPoint;
            }

            #endregion

            public System.Drawing.PointF Point
            {
                get
                {
                    return m_oPoint;
                }
                set
                {
                    m_oPoint = value;
                }
            }

            public float X
            {
                get
                {
                    return m_oPoint.X;
                }
                set
                {
                    // m_oPoint is a field, so this changes the stored point in place rather than a
                    // copy of it.
                    m_oPoint.X = value;
                }
            }

            public float Y
            {
                get
                {
                    return m_oPoint.Y;
                }
                set
                {
                    m_oPoint.Y = value;
                }
            }
        }
    }
}
