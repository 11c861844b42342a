/*
 * A 3D point with double coordinates, unlike the integer Location3D and Point types. The
 * parameterless constructor places it at (0, 0, 0).
 */
namespace Brirario.DomainModels.Model
{
    public class Point3D
    {

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public Point3D()
        {
            X = 0;
            Y = 0;
            Z = 0; 
        }
        public Point3D(double x, double y, double z )
        {
            X = x;
            Y = y;
            Z = z;
        }

    }
}
