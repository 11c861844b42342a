namespace Mirilix.Revu.Model.Core
{
    /// <summary>
    /// Where one page goes on the paper: its rotation in degrees (0, 90, 180 or 270), the scale it
    /// is printed at, and the offset of its corner on the paper in points.
    /// </summary>
    public class PrintPageMetrics
    {
        public PrintPageMetrics(int pRotation, float pScale, float pX, float pY)
        {
            Rotation = pRotation;
            Scale = pScale;
            X = pX;
            Y = pY;
        }

        public int Rotation { get; }

        public float Scale { get; }

        public float X { get; }

        public float Y { get; }
    }
}
