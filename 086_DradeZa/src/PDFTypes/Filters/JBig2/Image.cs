using System;
using System.Runtime.InteropServices;

namespace DradeZa.PDFTypes.Filters.JBig2
{
  /// <summary>
  ///  The result of performing image decoding.
  ///  This is an encapsulation of the properties of the new image, and a handle
  ///  to the native memory holding the decoded image data.
  /// </summary>
  internal class Image : IDisposable
  {
    /// <summary>
    /// Owns the native image buffer, which is freed through DeleteImageData on Dispose or
    /// finalization. Zero is treated as no buffer.
    /// </summary>
    internal class Handle : SafeHandle
    {
      public Handle() : base(IntPtr.Zero, true) { }

      public override bool IsInvalid => handle == IntPtr.Zero;

      protected override bool ReleaseHandle()
      {
        MonochromeFiltersAPI.JBig2.DeleteImageData(handle);
        return true;
      }
    }

    public MonochromeFiltersAPI.JBig2.ImageDimensions Dimensions;
    public Handle Data;
    public MonochromeFiltersAPI.JBig2.Status Status;

    public Image(MonochromeFiltersAPI.JBig2.ImageDimensions dimensions, Handle data, MonochromeFiltersAPI.JBig2.Status status)
    {
      Dimensions = dimensions;
      Data = data;
      Status = status;
    }

      /// <summary>
      /// Width of the decoded image, 0 if the decoding failed
      /// </summary>
      public uint Width
    {
      get
      {
        return Dimensions.Width;
      }
    }

    /// <summary>
    /// Height of the decoded image, 0 if the decoding failed
    /// </summary>
    public uint Height
    {
      get
      {
        return Dimensions.Height;
      }
    }

    /// <summary>
    /// Line stride of the decoded image in bytes, 0 if the decoding failed
    /// </summary>
    public uint Stride
    {
      get
      {
        return Dimensions.Stride;
      }
    }

    /// <summary>
    /// Frees only the pixel data. Dimensions and Status stay readable afterwards.
    /// </summary>
    public void Dispose()
    {
      Data.Dispose();
    }
  }
}
