using System;
using Mirilix.Revu.Model.Core;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Revu.ViewModel.Core.CompareDocuments
{
    /// <summary>
    /// Base abstract class for image containters
    /// </summary>
    public abstract class AImageContainer
    {
        /// <summary>
        /// Size of our array, this is our raw data
        /// </summary>
        protected byte[] _bytes;

        /// <summary>
        /// Width of our image
        /// </summary>
        protected int _width;

        /// <summary>
        /// Height of our image
        /// </summary>
        protected int _height;

        /// <summary>
        /// This is our stride aka offset from the beginning of each row
        /// </summary>
        protected int _stride;

        /// <summary>
        /// How many components there are for each pixel(compares to where we should start each pixel)
        /// </summary>
        protected int _componentCount;

        /// <summary>
        /// Initializes a new instance of the <see cref="AImageContainer"/> class.
        /// </summary>
        /// <param name="pData">Raw data</param>
        /// <param name="pWidth">Image width</param>
        /// <param name="pHeight">Image height</param>
        /// <param name="pFormat">assume RGBA or BGRA</param>
        protected AImageContainer(byte[] pData, int pWidth, int pHeight, PixelFormat pFormat)
        {
            // The array is kept by reference, not copied. Writes made through OutputImageContainer
            // land in the caller's buffer.
            _bytes = pData;
            _width = pWidth;
            _height = pHeight;
            // The integer value of the format enum is used as the number of bytes per pixel.
            _componentCount = (int)pFormat;
            // Rows are taken as tightly packed with no padding. For example, width 100 at 4
            // components gives a stride of 400.
            _stride = _width * _componentCount;
        }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>The width.</value>
        public int Width
        {
            get { return _width; }
            set { _width = value; }
        }

        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        /// <value>The height.</value>
        public int Height
        {
            get { return _height; }
            set { _height = value; }
        }

        /// <summary>
        /// Is the given x and y in the bounds of the image?
        /// </summary>
        /// <param name="x">X location</param>
        /// <param name="y">Y location</param>
        /// <returns>True if inside the image, false if otherwise</returns>
        protected bool IsInBounds(int x, int y)
        {
            return x < _width && x >= 0 && y < _height && y >= 0;
        }

        /// <summary>
        /// Simple helper class to store RG B data
        /// </summary>
        public class RGB
        {
            /// <summary>
            /// Color YELLOW
            /// </summary>
            public static readonly RGB YELLOW = new RGB(255, 255, 0);

            /// <summary>
            /// Color WHITE
            /// </summary>
            public static readonly RGB WHITE = new RGB(255, 255, 255);

            /// <summary>
            /// Initializes a new instance of the <see cref="RGB"/> class.
            /// </summary>
            /// <param name="r">Int RED</param>
            /// <param name="g">Int GREEN</param>
            /// <param name="b">Int BLUE</param>
            public RGB(byte r, byte g, byte b)
            {
                Red = r;
                Green = g;
                Blue = b;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="RGB"/> class.
            /// </summary>
            /// <param name="r">Int RED</param>
            /// <param name="g">Int GREEN</param>
            /// <param name="b">Int BLUE</param>
            public RGB(int r, int g, int b)
            {
                // Casting an int to byte keeps only the low 8 bits in an unchecked context. So 256
                // becomes 0 and -1 becomes 255.
                Red = (byte)r;
                Green = (byte)g;
                Blue = (byte)b;
            }

            /// <summary>
            /// Gets the red.
            /// </summary>
            /// <value>The red.</value>
            public byte Red { get; private set; }

            /// <summary>
            /// Gets the green.
            /// </summary>
            /// <value>The green.</value>
            public byte Green { get; private set; }

            /// <summary>
            /// Gets the blue.
            /// </summary>
            /// <value>The blue.</value>
            public byte Blue { get; private set; }
        }

        /// <summary>
        /// How our pixels are arranged, offsets from when we start the pixel
        /// </summary>
        protected enum ColorOffset
        {
            /// <summary>
            /// Blue channel
            /// </summary>
            Blue = 0,

            /// <summary>
            /// Green channel
            /// </summary>
            Green = 1,

            /// <summary>
            /// Red channel
            /// </summary>
            Red = 2
        }
    }

    /// <summary>
    /// Image container for our input of the page.  We can grab colors and such
    /// </summary>
    public class InputImageContainer : AImageContainer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InputImageContainer"/> class.
        /// </summary>
        /// <param name="pBitmap">Mirilix bitmap</param>
        public InputImageContainer(RawImage pBitmap)
            : base(pBitmap.Data, pBitmap.Width, pBitmap.Height, pBitmap.Format)
        {
        }

        /// <summary>
        /// Gets the color at the specificed index for the specified pixel
        /// </summary>
        /// <param name="x">X position</param>
        /// <param name="y">Y position</param>
        /// <param name="pColor">Green, Red, Blue</param>
        /// <returns>Color <see cref="byte" /></returns>
        private byte GetColorAt(int x, int y, ColorOffset pColor)
        {
            if (!IsInBounds(x, y))
            {
                throw new ArgumentOutOfRangeException();
            }

            // Index is y * stride + x * componentCount + channel. With width 100, 4 components, x
            // = 3, y = 2 and Red (2), that is 800 + 12 + 2 = 814.
            int colorPos = y * _stride;  // our Y offset
            int _colPos = x * _componentCount + (int)pColor;  // our X offset aka color
            return _bytes[colorPos + _colPos];
        }

        /// <summary>
        /// Gets the color at the given x, y in a RGB_T
        /// </summary>
        /// <param name="x">X position</param>
        /// <param name="y">Y position</param>
        /// <returns>RGB <see cref="RGB" /></returns>
        public RGB GetColorAt(int x, int y)
        {
            // Channels sit at offsets 0, 1 and 2 in blue, green, red order. They are handed to RGB
            // reordered as r, g, b.
            byte b = GetColorAt(x, y, ColorOffset.Blue);
            byte g = GetColorAt(x, y, ColorOffset.Green);
            byte r = GetColorAt(x, y, ColorOffset.Red);

            return new RGB(r, g, b);
        }

        /// <summary>
        /// Comparses the value at for the specified color
        /// </summary>
        /// <param name="pOther">Other color</param>
        /// <param name="x">X position</param>
        /// <param name="y">Y position</param>
        /// <param name="pColor">Color Offset</param>
        /// <returns>Comparison <see cref="int" /></returns>
        private int CompareAt(byte pOther, int x, int y, ColorOffset pColor)
        {
            // Subtracting two bytes promotes to int, so the difference may be negative before Abs.
            // The result lies in 0..255.
            return Math.Abs(this.GetColorAt(x, y, pColor) - pOther);
        }

        /// <summary>
        /// Comparses the value with the specified rgb at the specified spot
        /// </summary>
        /// <param name="rgb">RGB data to compare against</param>
        /// <param name="x">X position</param>
        /// <param name="y">Y position</param>
        /// <returns>Comparison <see cref="int" /></returns>
        public int CompareAt(RGB rgb, int x, int y)
        {
            // The result is the largest single-channel difference. For a pixel of (10, 200, 30)
            // against WHITE, the diffs are 245, 55 and 225, so it returns 245.
            int r = this.CompareAt(rgb.Red, x, y, ColorOffset.Red);
            int g = this.CompareAt(rgb.Green, x, y, ColorOffset.Green);
            int b = this.CompareAt(rgb.Blue, x, y, ColorOffset.Blue);

            // return just the highest value
            return Math.Max(Math.Max(r, g), b);
        }
    }

    /// <summary>
    /// Container for the final diff output
    /// </summary>
    public class OutputImageContainer : AImageContainer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OutputImageContainer"/> class.
        /// </summary>
        /// <param name="pData">Data to use for it</param>
        /// <param name="pWidth">Width of the image</param>
        /// <param name="pHeight">Height of the image</param>
        /// <param name="pFormat">Format, assume RGBA or BGRA</param>
        public OutputImageContainer(byte[] pData, int pWidth, int pHeight, PixelFormat pFormat)
        : base(pData, pWidth, pHeight, pFormat)
        {
        }

        /// <summary>
        /// Sets a specific index data at the given pixel
        /// </summary>
        /// <param name="pColor">data to set</param>
        /// <param name="x">X location</param>
        /// <param name="y">Y locaiton</param>
        /// <param name="pColorOffset">Color channel to set</param>
        private void SetColorAt(byte pColor, int x, int y, ColorOffset pColorOffset)
        {
            if (!IsInBounds(x, y))
            {
                throw new ArgumentOutOfRangeException();
            }

            // This uses the same layout as the read path, so a pixel written here reads back at
            // the same index.
            int colorPos = y * _stride;  // our Y offset
            int _colPos = x * _componentCount + (int)pColorOffset;  // our X offset aka color
            _bytes[colorPos + _colPos] = pColor;
        }

        /// <summary>
        /// Sets the color at the given x and y with the specified RGB value
        /// </summary>
        /// <param name="pRGB">RGB data set</param>
        /// <param name="x">X position</param>
        /// <param name="y">Y position</param>
        public void SetColorAt(RGB pRGB, int x, int y)
        {
            // Only the three colour channels are written. Any fourth component keeps whatever
            // value the buffer already held.
            this.SetColorAt(pRGB.Red, x, y, ColorOffset.Red);
            this.SetColorAt(pRGB.Green, x, y, ColorOffset.Green);
            this.SetColorAt(pRGB.Blue, x, y, ColorOffset.Blue);
        }
    }
}
