namespace Mirilix.AltaTia
{
    using System;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    /// <summary>
    /// Adapts a COM IStream to System.IO.Stream. The wrapper takes ownership and releases the COM
    /// object on Close, so the caller must not release it again.
    /// </summary>
    public class SwStream : System.IO.Stream
    {
        /// <summary>
        /// Pointer to the inital stream
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IStream m_oOrigStream;

        /// <summary>
        /// Constructor of the stream, takes in a COM IStream
        /// </summary>
        /// <param name="pOrigStream"></param>
        public SwStream(System.Runtime.InteropServices.ComTypes.IStream pOrigStream)
        {
            // A null stream is rejected here, so every later null check only means the wrapper has
            // been closed.
            if (pOrigStream != null)
            {
                this.m_oOrigStream = pOrigStream;
            }
            else
            {
                throw new ArgumentNullException("pOrigStream");
            }
        }

        /// <summary>
        /// Finalizer
        /// </summary>
        ~SwStream()
        {
            try
            {
                this.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Read into a buffer
        /// </summary>
        /// <param name="buffer">Buffer to read into</param>
        /// <param name="offset">Offset from 0 where to put the data</param>
        /// <param name="count">Number of bytes to read</param>
        /// <returns>Returns the number of bytes read</returns>
        public unsafe override int Read(byte[] buffer, int offset, int count)
        {
            if (this.m_oOrigStream == null)
            {
                throw new ObjectDisposedException("m_oOrigStream");
            }

            int a;
            // IStream.Read writes the byte count through a pointer, so it points at the local on
            // the stack. The local lives only for this call.
            IntPtr pBytesRead = new IntPtr(&a);

            // IStream.Read always fills from index 0, so a nonzero offset reads into a scratch
            // array and copies only the bytes actually read.
            if (offset != 0)
            {
                byte[] tempBuffer = new byte[count];
                this.m_oOrigStream.Read(tempBuffer, count, pBytesRead);
                // The copy uses the returned count, not the requested one. With count 100 and 40
                // bytes read, only 40 bytes land at buffer[offset].
                Array.Copy(tempBuffer, 0, buffer, offset, a);
            }
            else
            {
                // For offset 0 the caller's buffer is filled directly, with no extra allocation.
                this.m_oOrigStream.Read(buffer, count, pBytesRead);
            }

            return a;
        }

        /// <summary>
        /// Write into the stream
        /// </summary>
        /// <param name="buffer">Buffer to write from</param>
        /// <param name="offset">Offset from 0 of where to read from</param>
        /// <param name="count">Number of bytes to write</param>
        public override void Write(byte[] buffer, int offset, int count)
        {
            if (this.m_oOrigStream == null)
            {
                throw new ObjectDisposedException("m_oOrigStream");
            }

            // IStream.Write also starts at index 0, so the slice [offset, offset+count) is first
            // copied to the front of a scratch array.
            if (offset != 0)
            {
                int a = count;
                byte[] tempBuffer = new byte[a];
                Array.Copy(buffer, offset, tempBuffer, 0, a);
                // The bytes-written pointer is zero, so a short write goes unreported and the
                // method returns nothing.
                this.m_oOrigStream.Write(tempBuffer, a, IntPtr.Zero);
            }
            else
            {
                this.m_oOrigStream.Write(buffer, count, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Seek within the stream
        /// </summary>
        /// <param name="offset">Where to move the stream</param>
        /// <param name="origin">The seek type</param>
        /// <returns>Returns the new position within the stream</returns>
        public unsafe override long Seek(long offset, System.IO.SeekOrigin origin)
        {
            if (this.m_oOrigStream == null)
            {
                throw new ObjectDisposedException("m_oOrigStream");
            }

            long a;
            IntPtr pPos = new IntPtr(&a);

            // The cast works because SeekOrigin Begin/Current/End are 0/1/2, which are the same
            // values as the COM seek origins.
            this.m_oOrigStream.Seek(offset, (int)origin, pPos);
            return a;
        }

        /// <summary>
        /// Sets the length of the stream
        /// </summary>
        /// <param name="value">New length of the stream</param>
        public override void SetLength(long value)
        {
            if (this.m_oOrigStream == null)
            {
                throw new ObjectDisposedException("m_oOrigStream");
            }

            this.m_oOrigStream.SetSize(value);
        }

        /// <summary>
        /// Flush the stream
        /// </summary>
        public override void Flush()
        {
            if (this.m_oOrigStream == null)
            {
                throw new ObjectDisposedException("m_oOrigStream");
            }

            // Commit flag 0 is the default commit mode, which pushes buffered changes to the
            // storage underneath.
            this.m_oOrigStream.Commit(0);
        }

        /// <summary>
        /// Closes the stream
        /// </summary>
        public override void Close()
        {
            // Close is also reached from the finalizer, which swallows any exception so a failure
            // never escapes it there.
            if (this.m_oOrigStream != null)
            {
                try
                {
                    this.m_oOrigStream.Commit(0);
                }
                finally
                {
                    // The reference is released and then nulled, so a second Close does nothing
                    // and later calls raise ObjectDisposedException.
                    Marshal.ReleaseComObject(this.m_oOrigStream);
                    this.m_oOrigStream = null;
                    // Finalization is suppressed once the reference is released, even if Commit
                    // throws.
                    GC.SuppressFinalize(this);
                }
            }
        }

        public override bool CanRead
        {
            get
            {
                return true;
            }
        }

        public override bool CanWrite
        {
            get
            {
                return true;
            }
        }

        public override bool CanSeek
        {
            get
            {
                return true;
            }
        }

        public override long Length
        {
            get
            {
                if (this.m_oOrigStream == null)
                {
                    throw new ObjectDisposedException("m_oOrigStream");
                }

                System.Runtime.InteropServices.ComTypes.STATSTG Stats;
                // Flag 1 skips returning the element name, so no name string is allocated and none
                // has to be freed.
                this.m_oOrigStream.Stat(out Stats, 1);
                return Stats.cbSize;
            }
        }

        public override long Position
        {
            get
            {
                // Seeking 0 from Current returns the position without moving it.
                return this.Seek(0, System.IO.SeekOrigin.Current);
            }
            set
            {
                this.Seek(value, System.IO.SeekOrigin.Begin);
            }
        }
    }
}
