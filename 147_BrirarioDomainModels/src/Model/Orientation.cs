/*
 * Pairs an axis array, null until set, with a double angle.
 */
namespace Brirario.DomainModels.Model
{
    public class Orientation
    {

        public double[] Axis { get; set; }
        public double Angle { get; set; }
    }
}
