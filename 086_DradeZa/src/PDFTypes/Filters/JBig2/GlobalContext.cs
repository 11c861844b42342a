using System;
using System.IO;
using System.Runtime.InteropServices;
using DradeZa.Util;

namespace DradeZa.PDFTypes.Filters.JBig2
{
  /// <summary>
  ///  Represents a JBIG2 global context, where global symbols and patterns may be defined to be used by subsequent documents
  /// </summary>
  internal class GlobalContext : IDisposable
  {
    /// <summary>
    ///  SafeHandle to the native JBIG2 global context
    /// </summary>
    public class Handle : SafeHandle
    {
      /// <summary>
      /// Zero means no context. ReleaseHandle runs once, either on Dispose or on finalization, and
      /// frees the native context.
      /// </summary>
      public Handle() : base(IntPtr.Zero, true) { }

      public override bool IsInvalid => handle == IntPtr.Zero;

      protected override bool ReleaseHandle()
      {
        MonochromeFiltersAPI.JBig2.DeleteContext(handle);
        return true;
      }
    }

    private Handle _handle;
    private MonochromeFiltersAPI.JBig2.Status _status;

    /// <summary>
    /// Create a global context. Pass in the JBIG2 encoded bitstream containing the JBIG2Globals segments in input
    /// </summary>
    public GlobalContext(Stream stream)
    {
      var input = MonochromeFilters.StreamToBuffer(stream);
      _handle = Create(input, out _status);
      // Only the Ignored status counts as success here. Any other status is reported but not
      // thrown, so the handle may be invalid.
      if (_status != MonochromeFiltersAPI.JBig2.Status.Ignored)
      {
        PDFUtil.Report.Err("Failure decoding JBIG2Globals : " + _status.ToString());
      }
    }

    private static unsafe Handle Create(MonochromeFilters.Buffer input,
      out MonochromeFiltersAPI.JBig2.Status status)
    {
      status = MonochromeFiltersAPI.JBig2.Status.Failed;
      Handle result;
      // The input array is pinned only for the duration of the native call.
      fixed (byte* p = input.Data)
      {
        IntPtr dataPtr = (IntPtr)p;
        status = MonochromeFiltersAPI.JBig2.CreateGlobalContext(dataPtr, input.Position, input.Count, out result);
      }
      return result;
    }

    /// <summary>
    /// Dispose of managed and native JBIG2 resources.
    /// </summary>
    public void Dispose()
    {
      _handle.Dispose();
    }

    public Handle NativeHandle => _handle;
  }
}
