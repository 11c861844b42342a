/*
 * Holds a fixed palette of 46 opaque WPF colors and exposes it through one static property. The
 * list is built once, when the class is first used, and the same instance is handed to every
 * caller. Forty saturated and mid-tone colors come first, followed by six grays that run from
 * black through four steps to white, so index order doubles as a rough bright-to-dark arrangement.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace Mirilix.Windows.UI.Utilities
{
    /// <summary>
    /// Internal, so only this assembly can read the palette.
    /// </summary>
    internal static class DefaultColorValues
    {
        /// <summary>
        /// Returns the stored list itself rather than a copy, so any Add, Remove or reorder by one
        /// caller changes the palette for every later reader.
        /// </summary>
        public static List<System.Windows.Media.Color> DefaultColorList { get { return _defaultColors; } }

        /// <summary>
        /// Color.FromRgb sets alpha to 255, so every entry is fully opaque, and Colors.Black and
        /// Colors.White are opaque as well. Index positions are stable only as long as this
        /// initializer order is kept, so a caller that picks colors by index sees a different color
        /// if entries are inserted above it.
        /// </summary>
        private static readonly List<System.Windows.Media.Color> _defaultColors = new List<System.Windows.Media.Color>() {
            System.Windows.Media.Color.FromRgb((byte)255,(byte)182,(byte)128),
            System.Windows.Media.Color.FromRgb((byte)255,(byte)255,(byte)128),
            System.Windows.Media.Color.FromRgb((byte)128,(byte)255,(byte)128),
            System.Windows.Media.Color.FromRgb((byte)0,(byte)255,(byte)128),
            System.Windows.Media.Color.FromRgb((byte)128,(byte)255,(byte)255),
            System.Windows.Media.Color.FromRgb((byte)0,(byte)128,(byte)255),
            System.Windows.Media.Color.FromRgb((byte)255,(byte)128,(byte)192),
            System.Windows.Media.Color.FromRgb((byte)255,(byte)128,(byte)255),
            System.Windows.Media.Color.FromRgb((byte)255,(byte)0,(byte)0),
            System.Windows.Media.Color.FromRgb((byte)255,(byte)255,(byte)0),
            System.Windows.Media.Color.FromRgb((byte)128,(byte)255,(byte)0),
            System.Windows.Media.Color.FromRgb((byte)0,(byte)255,(byte)64),
            System.Windows.Media.Color.FromRgb((byte)0,(byte)255,(byte)255),
            System.Windows.Media.Color.FromRgb((byte)0,(byte)128,(byte)192),
            System.Windows.Media.Color.FromRgb((byte)128,(byte)128,(byte)192),
            System.Windows.Media.Color.FromRgb((byte)255,(byte)0,(byte)255),
            System.Windows.Media.Color.FromRgb((byte)128,(byte)64,(byte)64),
            System.Windows.Media.Color.FromRgb((byte)255,(byte)128,(byte)64),
            System.Windows.Media.Color.FromRgb((byte)0,(byte)255,(byte)0),
            System.Windows.Media.Color.FromRgb((byte)0,(byte)128,(byte)128),
            System.Windows.Media.Color.FromRgb((byte)0,(byte)64,(byte)128),
            System.Windows.Media.Color.FromRgb((byte)128,(byte)128,(byte)255),
            System.Windows.Media.Color.FromRgb((byte)128,(byte)0,(byte)64),
            System.Windows.Media.Color.FromRgb((byte)255,(byte)0,(byte)128),
            System.Windows.Media.Color.FromRgb((byte)128,(byte)0,(byte)0),
            System.Windows.Media.Color.FromRgb((byte)255,(byte)128,(byte)0),
            System.Windows.Media.Color.FromRgb((byte)0,(byte)128,(byte)0),
            System.Windows.Media.Color.FromRgb((byte)0,(byte)128,(byte)64),
            System.Windows.Media.Color.FromRgb((byte)0,(byte)0,(byte)255),
            System.Windows.Media.Color.FromRgb((byte)0,(byte)0,(byte)160),
            System.Windows.Media.Color.FromRgb((byte)128,(byte)0,(byte)128),
            System.Windows.Media.Color.FromRgb((byte)128,(byte)0,(byte)255),
            System.Windows.Media.Color.FromRgb((byte)64,(byte)0,(byte)0),
            System.Windows.Media.Color.FromRgb((byte)128,(byte)64,(byte)0),
            System.Windows.Media.Color.FromRgb((byte)0,(byte)64,(byte)0),
            System.Windows.Media.Color.FromRgb((byte)0,(byte)64,(byte)64),
            System.Windows.Media.Color.FromRgb((byte)0,(byte)0,(byte)128),
            System.Windows.Media.Color.FromRgb((byte)0,(byte)0,(byte)64),
            System.Windows.Media.Color.FromRgb((byte)64,(byte)0,(byte)64),
            System.Windows.Media.Color.FromRgb((byte)64,(byte)0,(byte)128),
            Colors.Black,
            System.Windows.Media.Color.FromRgb((byte)50,(byte)50,(byte)50),
            System.Windows.Media.Color.FromRgb((byte)100,(byte)100,(byte)100),
            System.Windows.Media.Color.FromRgb((byte)150,(byte)150,(byte)150),
            System.Windows.Media.Color.FromRgb((byte)200,(byte)200,(byte)200),
            Colors.White
        };
    }
}
