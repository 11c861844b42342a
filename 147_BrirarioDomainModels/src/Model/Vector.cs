/*
 * An integer 2D vector used for connection directions, and the parameterless constructor gives (0,
 * 0).
 */
namespace Brirario.DomainModels.Model
{
    public class Vector
    {
        public int X { get; set; }
        public int Y { get; set; }

        public Vector()
        {
            X = 0;
            Y = 0;
        }

        public Vector(int x, int y)
        {
            X = x;
            Y = y;
        }

    }
}
