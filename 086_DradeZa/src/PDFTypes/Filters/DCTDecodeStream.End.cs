using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace DradeZa.PDFTypes.Filters
{
    internal partial class DCTDecodeStream
    {
        /// <summary>
        /// Ends the native decoding: closes the decoder context, frees the copy of the input and
        /// releases the decoder lock that Begin took. Runs after the last row, on SetLength(0) and
        /// on Dispose, so each step is done only once.
        /// </summary>
        protected override void End()
        {
            if (m_iContext != IntPtr.Zero)
            {
                EndDecodeJpeg(m_iContext);
                m_iContext = IntPtr.Zero;
            }

            if (m_iData != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(m_iData);
                m_iData = IntPtr.Zero;
            }

            if (m_bSynchronized)
            {
                m_bSynchronized = false;
                Monitor.Exit(AFilterDCT.SYNC_ROOT);
            }
        }
    }
}
