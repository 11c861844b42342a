/*
 * Holds one mouse event, fixed at construction: button, click count, wheel delta and position.
 * Location is built from the same x and y as X and Y, so the two always agree.
 */
using Mirilix.Core.Graphics;

namespace DradeZa.Dependencies
{
    /// <summary>
    /// Platform independent mouse event data.
    /// </summary>
    public class BBMouseEventArgs
    {
        public BBMouseEventArgs(BBMouseButtons button, int clicks, int x, int y, int delta)
        {
            Button = button;
            Clicks = clicks;
            X = x;
            Y = y;
            Location = new BBPoint(X, Y);
            Delta = delta;
        }

        public BBMouseButtons Button { get; private set; }

        public int Clicks { get; private set; }

        public int Delta { get; private set; }

        public BBPoint Location { get; private set; }

        public int X { get; private set; }

        public int Y { get; private set; }
    }
}
