extern alias altatia;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;
using IStream = System.Runtime.InteropServices.ComTypes.IStream;
using altatia::Mirilix.AltaTia;
using Xunit;

namespace Mirilix.Tests.AltaTia
{
    public class SwStreamTests
    {
        // Plays SolidWorks' part: the COM storage stream a part document hands the add-in.
        private class HostStream : IStream
        {
            public readonly MemoryStream Data = new MemoryStream();
            public int Commits;
            public void Read(byte[] pv, int cb, IntPtr pcbRead) { int n = Data.Read(pv, 0, cb); if (pcbRead != IntPtr.Zero) Marshal.WriteInt32(pcbRead, n); }
            public void Write(byte[] pv, int cb, IntPtr pcbWritten) { Data.Write(pv, 0, cb); if (pcbWritten != IntPtr.Zero) Marshal.WriteInt32(pcbWritten, cb); }
            public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition) { long p = Data.Seek(dlibMove, (SeekOrigin)dwOrigin); if (plibNewPosition != IntPtr.Zero) Marshal.WriteInt64(plibNewPosition, p); }
            public void SetSize(long libNewSize) { Data.SetLength(libNewSize); }
            public void Stat(out STATSTG pstatstg, int grfStatFlag) { pstatstg = new STATSTG { cbSize = Data.Length }; }
            public void Commit(int grfCommitFlags) { Commits++; }
            public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten) { throw new NotSupportedException(); }
            public void Revert() { }
            public void LockRegion(long libOffset, long cb, int dwLockType) { }
            public void UnlockRegion(long libOffset, long cb, int dwLockType) { }
            public void Clone(out IStream ppstm) { throw new NotSupportedException(); }
        }

        [Fact]
        public void DocumentStream_WritesSeeksAndReadsThroughTheHostStream()
        {
            var host = new HostStream();
            var stream = new SwStream(host);
            stream.Write(new byte[] { 9, 1, 2, 3, 4 }, 1, 4);          // offset 1: the 9 is skipped
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, host.Data.ToArray());
            Assert.Equal(4, stream.Length);
            Assert.Equal(4, stream.Position);

            stream.Position = 1;
            var buffer = new byte[5];
            Assert.Equal(2, stream.Read(buffer, 2, 2));                  // offset 2 of the caller's buffer
            Assert.Equal(new byte[] { 0, 0, 2, 3, 0 }, buffer);
            Assert.Equal(2, stream.Seek(-2, SeekOrigin.End));

            stream.SetLength(2);
            stream.Flush();
            Assert.Equal(new byte[] { 1, 2 }, host.Data.ToArray());
            Assert.Equal(1, host.Commits);
        }

        [Fact]
        public void DocumentStream_RefusesAMissingHostStream()
        {
            Assert.Throws<ArgumentNullException>(() => new SwStream(null));
        }
    }
}
