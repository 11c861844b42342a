/*
 * Holds four double coefficients, A to D, which the parameterless constructor sets to zero.
 */
namespace Brirario.DomainModels.Model
{
    public class Plane
    {
        public double A { get; set; }
        public double B { get; set; }
        public double C { get; set; }
        public double D { get; set; }

        public Plane()
        {
            A = 0;
            B = 0;
            C = 0;
            D = 0;
        }

        /// <summary>
        /// Coefficients are stored as given, with no scaling or normalisation.
        /// </summary>
        public Plane(double a, double b, double c, double d)
        {
            A = a;
            B = b;
            C = c;
            D = d;
        }
    }
}
