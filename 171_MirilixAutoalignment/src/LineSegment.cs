/*
 * Segment from (x1, y1) to (x2, y2); arrays of it are pinned and handed to native code as raw
 * memory.
 */
namespace Mirilix.Autoalignment
{
    public struct LineSegment
    {
        public float x1;
        public float y1;
        public float x2;
        public float y2;

        public LineSegment(float v1, float v2, float v3, float v4) {
            x1 = v1;
            y1 = v2;
            x2 = v3;
            y2 = v4;
        }
    }
}
