/*
 * Holds three double components, which the parameterless constructor sets to zero.
 */
namespace Brirario.DomainModels.Model
{
    public class Basis
    {

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public Basis()
        {
            X = 0;
            Y = 0;
            Z = 0;
        }
        /// <summary>
        /// Assigns the given components with no normalisation or range check.
        /// </summary>
        public Basis(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }
}
