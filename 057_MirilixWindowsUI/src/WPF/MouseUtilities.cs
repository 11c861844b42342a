// MouseUtilities.GetMousePosition(visual): the pointer's position relative to a WPF element, read from Win32 (GetCursorPos),
// since Mouse.GetPosition does not follow the pointer while a drag and drop runs. ItemsControlBehaviors' auto-scroll and
// 100's tool chest call it from GiveFeedback.
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;

namespace Mirilix.Windows.UI.WPF
{
    public static class MouseUtilities
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct Win32Point
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GetCursorPos(ref Win32Point pt);

        /// <summary>
        /// The pointer's position in the coordinates of the given element.
        /// </summary>
        public static Point GetMousePosition(Visual relativeTo)
        {
            var pt = new Win32Point();
            GetCursorPos(ref pt);
            return relativeTo.PointFromScreen(new Point(pt.X, pt.Y));
        }
    }
}
