// Stand-in for the radial controller of the Windows Runtime (Windows.UI.Input), a wheel device such
// as a dial, which no package serves for this build. Only the members that the wheel functions call.
// There is no device here: a controller only keeps the settings it is given and raises nothing by
// itself; the event arguments carry what a device would report (the turn in degrees and, while the
// wheel rests on the screen, where it touches).
namespace Windows.Foundation
{
    public struct Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    public struct Rect
    {
        public Rect(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }
}

namespace Windows.UI.Input
{
    using Windows.Foundation;

    public sealed class RadialController
    {
        public bool UseAutomaticHapticFeedback { get; set; } = true;
        public double RotationResolutionInDegrees { get; set; } = 10;
    }

    public sealed class RadialControllerScreenContact
    {
        public RadialControllerScreenContact(Point position, Rect bounds)
        {
            Position = position;
            Bounds = bounds;
        }

        public Point Position { get; }
        public Rect Bounds { get; }
    }

    public sealed class RadialControllerButtonClickedEventArgs
    {
        public RadialControllerButtonClickedEventArgs(RadialControllerScreenContact contact)
        {
            Contact = contact;
        }

        public RadialControllerScreenContact Contact { get; }
    }

    public sealed class RadialControllerRotationChangedEventArgs
    {
        public RadialControllerRotationChangedEventArgs(double rotationDeltaInDegrees, RadialControllerScreenContact contact)
        {
            RotationDeltaInDegrees = rotationDeltaInDegrees;
            Contact = contact;
        }

        public double RotationDeltaInDegrees { get; }
        public RadialControllerScreenContact Contact { get; }
    }

    public sealed class RadialControllerScreenContactStartedEventArgs
    {
        public RadialControllerScreenContactStartedEventArgs(RadialControllerScreenContact contact)
        {
            Contact = contact;
        }

        public RadialControllerScreenContact Contact { get; }
    }

    public sealed class RadialControllerScreenContactContinuedEventArgs
    {
        public RadialControllerScreenContactContinuedEventArgs(RadialControllerScreenContact contact)
        {
            Contact = contact;
        }

        public RadialControllerScreenContact Contact { get; }
    }

    public sealed class RadialControllerControlAcquiredEventArgs
    {
        public RadialControllerControlAcquiredEventArgs(RadialControllerScreenContact contact)
        {
            Contact = contact;
        }

        public RadialControllerScreenContact Contact { get; }
    }
}
