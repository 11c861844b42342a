/*
 * Holds bytes in a fixed-size ring array shared by writers and readers, with one monitor object
 * guarding every access. Enqueue blocks until the whole chunk fits, then copies it in at most two
 * pieces and wraps the write index at the array end. DequeueBytes does the same on the read index
 * after waiting for enough stored bytes. Each change to the used count is followed by PulseAll, so
 * waiters on both sides recheck their condition. The Stream property exposes a read-only stream
 * whose reads drain this same buffer.
 */
using System;
using System.IO;
using System.Threading;

namespace Mirilix.Utilities.Server
{
    /// <summary>
    /// A thread-safe buffer for storing bytes.
    /// </summary>
    public class CircularByteBuffer
    {
        public CircularByteBuffer(int size)
        {
            this.data = new Byte[size];
            // Both indices start at zero; usedBytes tells empty from full, because wp equals rp in
            // both states.
            this.wp = this.rp = this.usedBytes = 0;
            this.mtx = new object();
        }

        public Stream Stream
        {
            get
            {
                // Created on first access and reused afterwards.
                if (this.stream == null)
                {
                    this.stream = new BufferStream(this);
                }
                return this.stream;
            }
        }

        public void WaitForUsed(int pNeeded)
        {
            lock (this.mtx)
            {
                // The loop is needed because PulseAll wakes every waiter and another reader may
                // take the bytes first. Monitor.Wait releases mtx fully, even when the caller
                // already holds it, so writers can still run.
                while (this.usedBytes < pNeeded)
                    Monitor.Wait(this.mtx);
            }
        }

        public bool WaitForUsed(int pNeeded, int pSecondsToWait)
        {
            lock (this.mtx)
            {
                while (this.usedBytes < pNeeded)
                {
                    // The timeout restarts after each wake-up, so the total wait can pass
                    // pSecondsToWait seconds when pulses arrive without enough data.
                    if (!Monitor.Wait(this.mtx, pSecondsToWait * 1000))
                        return false;
                }
            }
            return true;
        }

        public void Enqueue(Byte[] pBuffer, int pPosition, int pLength)
        {
            lock (this.mtx)
            {
                // Waiting for pLength free bytes ensures the second copy ends at or before rp, so
                // no unread byte is overwritten.
                this.WaitForFree(pLength);

                // Example with size 8, wp 6 and pLength 5: two bytes go to indices 6 and 7, wp
                // wraps to 0, then three bytes go to 0 through 2, leaving wp at 3.
                int maxLength = Math.Min(pLength, this.data.Length - this.wp);

                Array.Copy(pBuffer, pPosition, this.data, this.wp, maxLength);
                this.wp += maxLength;
                this.usedBytes += maxLength;
                pPosition += maxLength;
                pLength -= maxLength;
                if (this.wp == this.data.Length)
                    this.wp = 0;
                if (pLength > 0)
                {
                    Array.Copy(pBuffer, pPosition, this.data, this.wp, pLength);
                    this.wp += pLength;
                    this.usedBytes += pLength;
                }

                // Wakes readers blocked on data as well as other writers.
                Monitor.PulseAll(this.mtx);
            }
        }

        public void DequeueBytes(byte[] pBuffer, int pPosition, int pLength)
        {
            lock (this.mtx)
            {
                this.WaitForUsed(pLength);

                // This is the same two-part split as in Enqueue, applied to rp. Waiting first
                // guarantees the second copy only reads stored bytes.
                int maxLength = Math.Min(pLength, this.data.Length - this.rp);

                Array.Copy(this.data, this.rp, pBuffer, pPosition, maxLength);
                this.rp += maxLength;
                this.usedBytes -= maxLength;
                pPosition += maxLength;
                pLength -= maxLength;

                if (this.rp == this.data.Length)
                    this.rp = 0;

                if (pLength > 0)
                {
                    Array.Copy(this.data, this.rp, pBuffer, pPosition, pLength);
                    this.rp += pLength;
                    this.usedBytes -= pLength;
                }

                // Freed space may let writers blocked in WaitForFree continue.
                Monitor.PulseAll(this.mtx);
            }
        }

        private int freeBytes
        {
            get
            {
                return this.data.Length - this.usedBytes;
            }
        }

        private void WaitForFree(int pNeeded)
        {
            lock (this.mtx)
            {
                // Only Enqueue calls this, with mtx already held, so the lock here re-enters.
                while (this.freeBytes < pNeeded)
                    Monitor.Wait(this.mtx);
            }
        }

        private readonly byte[] data;
        private int wp, rp;
        private int usedBytes;
        private object mtx;
        private BufferStream stream;

        /// <summary>
        /// Read-only adapter whose reads consume bytes from the enclosing buffer. Writing, setting
        /// the length and setting the position all throw.
        /// </summary>
        private class BufferStream : Stream
        {
            public BufferStream(CircularByteBuffer pSelf)
            {
                this.self = pSelf;
            }

            public override bool CanWrite
            {
                get { return false; }
            }

            public override bool CanRead
            {
                get { return true; }
            }

            public override bool CanSeek
            {
                get { return false; }
            }

            public override void Flush()
            {
            }

            public override long Seek(long pOffset, SeekOrigin pOrigin)
            {
                return 0;
            }

            public override long Length
            {
                // Reports the bytes currently stored, so the value shrinks as reads consume them.
                get { return this.self.usedBytes; }
            }

            public override long Position
            {
                get { return 0; }
                set { throw new Exception(LookupStrings.DecodeString("ᒽᓑᓎᒉᓖᓎᓝᓑᓘᓍᒉᓘᓛᒉᓘᓙᓎᓛᓊᓝᓒᓘᓗᒉᓒᓜᒉᓗᓘᓝᒉᓒᓖᓙᓕᓎᓖᓎᓗᓝᓎᓍᒗ")); }
            }

            public override int Read(byte[] pBuffer, int pOffset, int pCount)
            {
                lock (this.self.mtx)
                {
                    // The lock is held across the count and the dequeue so usedBytes cannot shrink
                    // in between. Because length never exceeds usedBytes, DequeueBytes never
                    // blocks here. When the buffer is empty, Read waits until a byte arrives.
                    if (pCount > 0)
                        this.self.WaitForUsed(1);
                    int length = Math.Min(this.self.usedBytes, pCount);
                    this.self.DequeueBytes(pBuffer, pOffset, length);
                    // Returns 0 only when pCount is 0; otherwise the result is at least 1.
                    return length;
                }
            }

            public override void SetLength(long pValue)
            {
                throw new Exception(LookupStrings.DecodeString("ᒽᓑᓎᒉᓖᓎᓝᓑᓘᓍᒉᓘᓛᒉᓘᓙᓎᓛᓊᓝᓒᓘᓗᒉᓒᓜᒉᓗᓘᓝᒉᓒᓖᓙᓕᓎᓖᓎᓗᓝᓎᓍᒗ"));
            }

            public override void Write(byte[] pBuffer, int pOffset, int pCount)
            {
                throw new Exception(LookupStrings.DecodeString("ᒽᓑᓎᒉᓖᓎᓝᓑᓘᓍᒉᓘᓛᒉᓘᓙᓎᓛᓊᓝᓒᓘᓗᒉᓒᓜᒉᓗᓘᓝᒉᓒᓖᓙᓕᓎᓖᓎᓗᓝᓎᓍᒗ"));
            }

            private CircularByteBuffer self;
        }

    }
}
