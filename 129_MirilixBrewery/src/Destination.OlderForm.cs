/*
 * Holds a name and two settable corners, lower-left and upper-right, with no checks relating them.
 */
using Mirilix.Core.Graphics;

namespace Mirilix.Brewery
{
    internal class Destination
    {
        public Destination()
        {
        }

        public string Name { get; set; }

        public BBPointF LowerLeftCorner { get; set; }

        public BBPointF UpperRightCorner { get; set; }
    }
}
