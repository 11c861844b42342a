/*
 * An integer 2D point used for sheet symbol positions, and the parameterless constructor starts it
 * at (0, 0).
 */
namespace Brirario.DomainModels.Model
{
    public class Point
    {
        public int X { get; set; }
        public int Y { get; set; }

        public Point()
        {
            X = 0;
            Y = 0;
        }

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }

    }
}
