/*
 * Holds an integer rectangle as minimum and maximum X and Y.
 */
namespace Brirario.DomainModels.Model
{
    public class BoundingBox
    {
        public int MinX { get; set; }
        public int MinY { get; set; }
        public int MaxX { get; set; }
        public int MaxY { get; set; }

        /// <summary>
        /// Nothing checks or swaps the values, so a minimum may exceed its maximum.
        /// </summary>
        public BoundingBox(int minX, int minY, int maxX, int maxY)
        {
            MinX = minX;
            MinY = minY;
            MaxX = maxX;
            MaxY = maxY;
        }
    }
}
