namespace Mirilix.Stamp
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Resources;
    using System.Windows.Input;

    /// <summary>
    /// Custom cursors class.
    /// </summary>
    public static class CustomCursors
    {
        /// <summary>
        /// Rectangle.
        /// </summary>
        public static Cursor Rectangle = CreateCursor("Cursors/Rectangle.cur");

        /// <summary>
        /// Ellipse.
        /// </summary>
        public static Cursor Ellipse = CreateCursor("Cursors/Ellipse.cur");

        /// <summary>
        /// Grab.
        /// </summary>
        public static Cursor Grab = CreateCursor("Cursors/drag.cur");

        /// <summary>
        /// Hand.
        /// </summary>
        public static Cursor Hand = CreateCursor("Cursors/Hand.cur");

        /// <summary>
        /// Polygon.
        /// </summary>
        public static Cursor Polygon = CreateCursor("Cursors/Polygon.cur");

        /// <summary>
        /// Eye dropper.
        /// </summary>
        public static Cursor EyeDropper = CreateCursor("Cursors/EyeDropper.cur");

        /// <summary>
        /// Image.
        /// </summary>
        public static Cursor Image = CreateCursor("Cursors/Image.cur");

        /// <summary>
        /// Move.
        /// </summary>
        public static Cursor Move = CreateCursor("Cursors/Move.cur");

        /// <summary>
        /// Rotate.
        /// </summary>
        public static Cursor Rotate = CreateCursor("Cursors/MovePointRotation.cur");

        /// <summary>
        /// Zoom in.
        /// </summary>
        public static Cursor ZoomIn = CreateCursor("Cursors/ZoomIn.cur");

        /// <summary>
        /// Zoom out.
        /// </summary>
        public static Cursor ZoomOut = CreateCursor("Cursors/ZoomOut.cur");

        /// <summary>
        /// Text.
        /// </summary>
        public static Cursor Text = CreateCursor("Cursors/FreeText.cur");

        /// <summary>
        /// Pencil.
        /// </summary>
        public static Cursor Pencil = CreateCursor("Cursors/Pen.cur");

        /// <summary>
        /// Eraser.
        /// </summary>
        public static Cursor Eraser = CreateCursor("Cursors/Eraser.cur");

        /// <summary>
        /// Pointer.
        /// </summary>
        public static Cursor Pointer = CreateCursor("Cursors/Move.cur");

        /// <summary>
        /// Creates the custom mouse cursor.
        /// </summary>
        /// <param name="filename">The filename with extension, like Test.cur.</param>
        /// <returns>Custom cursor.</returns>
        private static Cursor CreateCursor(string filename)
        {
            // Every static field is built once, on first use of the class, in declaration order.
            // If a missing resource throws here, the whole type fails to initialise and no cursor
            // is available.
            Cursor oCursor = new Cursor(CustomCursors.LoadResourceStream(
                                            System.Reflection.Assembly.GetExecutingAssembly(), filename));
            return oCursor;
        }

        /// <summary>
        /// Loads the embedded resource stream.
        /// </summary>
        /// <param name="assembly">Assembly.</param>
        /// <param name="resId">Res ID.</param>
        /// <returns>Stream.</returns>
        internal static System.IO.Stream LoadResourceStream(Assembly assembly, string resId)
        {
            // WPF build resources are kept in a resource set named after the assembly module with
            // ".g" added. For example, "Stamp.dll" becomes "Stamp.g".
            string name = System.IO.Path.GetFileNameWithoutExtension(assembly.ManifestModule.Name) + ".g";
            System.Resources.ResourceManager rm = new System.Resources.ResourceManager(name, assembly);
            // Keys in this set are lowercase with forward slashes, so "Cursors/Rectangle.cur" is
            // looked up as "cursors/rectangle.cur". A missing key gives null rather than a stream.
            return rm.GetObject(resId.ToLower().Replace('\\', '/')) as System.IO.Stream;
        }
    }
}
