/*
 * Wraps a native JBIG2 global context built from a stream of shared JBIG2 data. The constructor
 * copies the stream into a buffer, pins it, passes its window to the native library, and keeps the
 * returned handle and status. The nested SafeHandle frees the native context through DeleteContext
 * when it is disposed or finalized.
 */
using System;
using System.IO;
using DradeZa.Util;
using Mirilix.Core.Utilities.IO;

namespace DradeZa.PDFTypes.Filters.JBig2
{
    internal class GlobalContext : IDisposable
    {
        public class Handle : System.Runtime.InteropServices.SafeHandle
        {
            public Handle() : base(IntPtr.Zero, true)
            {
            }

            /// <summary>
            /// A zero handle counts as invalid, so SafeHandle never calls ReleaseHandle for a
            /// context that was never created.
            /// </summary>
            public override bool IsInvalid
            {
                get { return handle == IntPtr.Zero; }
            }

            protected override bool ReleaseHandle()
            {
                MonochromeFiltersAPI.JBig2.DeleteContext(handle);
                return true;
            }
        }

        private Handle _handle;

        private MonochromeFiltersAPI.JBig2.Status _status;

        public GlobalContext(Stream stream)
        {
            MonochromeFilters.Buffer input = MonochromeFilters.StreamToBuffer(stream);
            _handle = Create(input, out _status);
            // A non-OK status is only reported; the object is still built and keeps whatever
            // handle came back.
            if (_status != MonochromeFiltersAPI.JBig2.Status.OK)
            {
                PDFUtil.Report.Err("Failure decoding JBIG2Globals : " + _status.ToString());
            }
        }


        private unsafe static Handle Create(MonochromeFilters.Buffer input, out MonochromeFiltersAPI.JBig2.Status status)
        {
            status = MonochromeFiltersAPI.JBig2.Status.Failed;
            Handle handle;

            // Pinning keeps the array from moving during the native call; Position and Count
            // select the part of the array that is passed.
            fixed (byte* p = input.Data)
            {
                status = MonochromeFiltersAPI.JBig2.CreateGlobalContext(
                                  (IntPtr)p,
                                  input.Position,
                                  input.Count, out handle);
            }
            return handle;

        }

        public void Dispose()
        {
            _handle.Dispose();
        }


        public Handle NativeHandle
        {
            get { return _handle; }
        }

    }
}
