/*
 * Holds the result of a native JBIG2 decode: its dimensions, a SafeHandle to the pixel data, and a
 * status. The handle frees the data through DeleteImageData on dispose or finalization. Width,
 * Height and Stride simply read from Dimensions.
 */
using System;

namespace DradeZa.PDFTypes.Filters.JBig2
{
    internal class Image : IDisposable
    {
        public MonochromeFiltersAPI.JBig2.ImageDimensions Dimensions;
        public Handle Data;
        public MonochromeFiltersAPI.JBig2.Status Status;

        internal class Handle : System.Runtime.InteropServices.SafeHandle
        {
            public Handle() : base(IntPtr.Zero, true)
            {
            }

            /// <summary>
            /// A zero handle is invalid, so no release call is made for it.
            /// </summary>
            public override bool IsInvalid
            {
                get { return handle == IntPtr.Zero; }
            }

            protected override bool ReleaseHandle()
            {
                MonochromeFiltersAPI.JBig2.DeleteImageData(handle);
                return true;
            }
        }


        public Image(MonochromeFiltersAPI.JBig2.ImageDimensions dimensions, Handle data, MonochromeFiltersAPI.JBig2.Status status)
        {
            Dimensions = dimensions;
            Data = data;
            Status = status;
        }


        public uint Width { get { return Dimensions.Width; } }
        public uint Height { get { return Dimensions.Height; } }
        public uint Stride { get { return Dimensions.Stride; } }

        public void Dispose()
        {
            // Only the native pixel data is freed; Dimensions and Status stay readable.
            Data.Dispose();
        }
    }
}
