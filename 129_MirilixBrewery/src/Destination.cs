/*
 * Plain data holder for a named target: a page number and lower-left and upper-right corners, all
 * freely settable without checks.
 */
using Mirilix.Core.Graphics;

namespace Mirilix.Brewery
{
    class Destination
    {
        public string Name { get; set; }
        public int destinationPage { get; set; }
        public Mirilix.Core.Graphics.BBPointF LowerLeftCorner { get; set; }
        public Mirilix.Core.Graphics.BBPointF UpperRightCorner { get; set; }
        
    }
}
