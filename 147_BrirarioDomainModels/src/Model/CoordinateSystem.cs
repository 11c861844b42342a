/*
 * Groups a type name, an origin array and an orientation, and with no constructor the references
 * all start null.
 */
using System;

namespace Brirario.DomainModels.Model
{
    public class CoordinateSystem
    {
        public string Type { get; set; }
        public double[] Origin { get; set; }
        public Orientation Orientation { get; set; }
    }
}
