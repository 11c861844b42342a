// Stand-in for the radial controller of the Windows Runtime (Windows.UI.Input), a wheel device such
// as a dial, which no package serves for this build. Only the members that the wheel functions and
// the main program's wheel manager call. There is no device here: a controller, its menu and its
// configuration only keep what they are given and raise nothing by themselves; the event arguments
// carry what a device would report (the turn in degrees and, while the wheel rests on the screen,
// where it touches).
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

namespace Windows.Foundation
{
    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);
}

namespace Windows.Storage
{
    using System.IO;
    using System.Threading.Tasks;

    public sealed class StorageFile
    {
        private StorageFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public static Task<StorageFile> GetFileFromPathAsync(string path)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException(path);
            }
            return Task.FromResult(new StorageFile(path));
        }
    }
}

namespace Windows.Storage.Streams
{
    using System;

    // Only names the file: nothing is opened until a reader asks, so there is nothing to release.
    public sealed class RandomAccessStreamReference : IDisposable
    {
        private RandomAccessStreamReference(StorageFile file)
        {
            File = file;
        }

        public StorageFile File { get; }

        public static RandomAccessStreamReference CreateFromFile(StorageFile file)
        {
            return new RandomAccessStreamReference(file);
        }

        public void Dispose()
        {
        }
    }
}

namespace Windows.UI.Input
{
    using System.Collections.Generic;
    using Windows.Foundation;
    using Windows.Storage.Streams;

    public sealed class RadialController
    {
        public bool UseAutomaticHapticFeedback { get; set; } = true;
        public double RotationResolutionInDegrees { get; set; } = 10;
        public RadialControllerMenu Menu { get; } = new RadialControllerMenu();

        public event TypedEventHandler<RadialController, RadialControllerButtonClickedEventArgs> ButtonClicked;
        public event TypedEventHandler<RadialController, RadialControllerRotationChangedEventArgs> RotationChanged;
        public event TypedEventHandler<RadialController, RadialControllerControlAcquiredEventArgs> ControlAcquired;
        public event TypedEventHandler<RadialController, object> ControlLost;
        public event TypedEventHandler<RadialController, RadialControllerScreenContactStartedEventArgs> ScreenContactStarted;
        public event TypedEventHandler<RadialController, RadialControllerScreenContactContinuedEventArgs> ScreenContactContinued;
        public event TypedEventHandler<RadialController, object> ScreenContactEnded;
    }

    public sealed class RadialControllerMenu
    {
        private RadialControllerMenuItem _selectedItem;

        public IList<RadialControllerMenuItem> Items { get; } = new List<RadialControllerMenuItem>();

        // The item becomes the active tool; a device would then send its turns to it.
        public void SelectMenuItem(RadialControllerMenuItem menuItem)
        {
            _selectedItem = menuItem;
        }
    }

    public enum RadialControllerMenuKnownIcon
    {
        Scroll,
        Zoom,
        UndoRedo
    }

    public enum RadialControllerSystemMenuItemKind
    {
        Volume
    }

    public sealed class RadialControllerMenuItem
    {
        private RadialControllerMenuItem(string displayText)
        {
            DisplayText = displayText;
        }

        public string DisplayText { get; }

        public event TypedEventHandler<RadialControllerMenuItem, object> Invoked;

        // The icon has no menu to be drawn on here.
        public static RadialControllerMenuItem CreateFromKnownIcon(string displayText, RadialControllerMenuKnownIcon value)
        {
            return new RadialControllerMenuItem(displayText);
        }

        public static RadialControllerMenuItem CreateFromIcon(string displayText, RandomAccessStreamReference icon)
        {
            return new RadialControllerMenuItem(displayText);
        }
    }

    public sealed class RadialControllerConfiguration
    {
        private RadialControllerSystemMenuItemKind[] _defaultMenuItems = new RadialControllerSystemMenuItemKind[0];

        public void SetDefaultMenuItems(IEnumerable<RadialControllerSystemMenuItemKind> buttons)
        {
            _defaultMenuItems = new List<RadialControllerSystemMenuItemKind>(buttons).ToArray();
        }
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
