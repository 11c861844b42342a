/*
 * A fixed-size ring of bytes passed between threads: Enqueue blocks until the whole request fits,
 * and DequeueBytes blocks until the whole request is present, so each call moves all of its bytes.
 * Head, tail and the used count change only under m_oSync, and each transfer ends with PulseAll so
 * that waiters on the other side recheck their condition. The Stream property offers a read-only
 * view whose Read returns whatever is buffered, waiting only for the first byte. A request longer
 * than the capacity can never be satisfied and waits forever.
 */
using System;
using System.Linq;
using System.Threading;
using System.IO;

namespace Mirilix.Windows.Utilities.Server
{
    public class CircularByteBuffer
    {
        private byte[] m_oBuffer;
        /// <summary>
        /// Next write index; m_iTail is the next read index, and both wrap to 0 at the array end.
        /// </summary>
        private int m_iHead;
        private int m_iTail;
        /// <summary>
        /// Needed because head equal to tail can mean either empty or full; m_iUsed tells the two
        /// apart.
        /// </summary>
        private int m_iUsed;
        private object m_oSync;

        private int m_iFree
        {
            get { return m_oBuffer.Length - m_iUsed; }
        }

        public CircularByteBuffer(int size)
        {
            m_oBuffer = new byte[size];
            m_iUsed = m_iHead = m_iTail = 0;
            m_oSync = new object();
        }

        public void DequeueBytes(byte[] pBuffer, int pPosition, int pLength)
        {
            // WaitForUsed takes this lock again; Monitor locks are re-entrant, and Monitor.Wait
            // releases the lock fully while waiting so that Enqueue can run.
            lock (m_oSync)
            {
                WaitForUsed(pLength);

                // Copies up to the array end first, then wraps. With capacity 8, tail 6 and length
                // 5, two bytes come from indices 6 and 7, the tail wraps to 0, and the other three
                // come from indices 0 to 2, leaving the tail at 3.
                int iFirstCopy = Math.Min(pLength, m_oBuffer.Length - m_iTail);
                Array.Copy(m_oBuffer, m_iTail, pBuffer, pPosition, iFirstCopy);
                m_iTail += iFirstCopy;
                m_iUsed -= iFirstCopy;
                pPosition += iFirstCopy;
                pLength -= iFirstCopy;

                if (m_iTail == m_oBuffer.Length)
                    m_iTail = 0;

                if (pLength > 0)
                {
                    Array.Copy(m_oBuffer, m_iTail, pBuffer, pPosition, pLength);
                    m_iTail += pLength;
                    m_iUsed -= pLength;
                }

                // Wakes writers waiting in WaitForFreeSpace, since bytes were freed.
                Monitor.PulseAll(m_oSync);
            }
        }

        public void Enqueue(byte[] pBuffer, int pPosition, int pLength)
        {
            lock (m_oSync)
            {
                WaitForFreeSpace(pLength);

                // Same two-part split as in DequeueBytes, done from the head side.
                int iFirstCopy = Math.Min(pLength, m_oBuffer.Length - m_iHead);
                Array.Copy(pBuffer, pPosition, m_oBuffer, m_iHead, iFirstCopy);
                m_iHead += iFirstCopy;
                m_iUsed += iFirstCopy;
                pPosition += iFirstCopy;
                pLength -= iFirstCopy;

                if (m_iHead == m_oBuffer.Length)
                    m_iHead = 0;

                if (pLength > 0)
                {
                    Array.Copy(pBuffer, pPosition, m_oBuffer, m_iHead, pLength);
                    m_iHead += pLength;
                    m_iUsed += pLength;
                }

                // Wakes readers waiting for enough bytes.
                Monitor.PulseAll(m_oSync);
            }
        }

        public void WaitForUsed(int pNeeded)
        {
            lock (m_oSync)
            {
                while (m_iUsed < pNeeded)
                {
                    Monitor.Wait(m_oSync);
                }
            }
        }

        /// <summary>
        /// The timeout is in seconds and applies afresh to each wait, so several wake-ups without
        /// enough data can stretch the total. A value of 5 waits up to 5000 ms at a time, and false
        /// means one wait elapsed with fewer than pNeeded bytes buffered.
        /// </summary>
        public bool WaitForUsed(int pNeeded, int pSecondsToWait)
        {
            lock (m_oSync)
            {
                while (m_iUsed < pNeeded)
                {
                    if (!Monitor.Wait(m_oSync, pSecondsToWait * 1000))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private void WaitForFreeSpace(int pLength)
        {
            lock (m_oSync)
            {
                // Checks free space (capacity minus used) rather than the head position, so a
                // request that must wrap around still fits.
                while (m_iFree < pLength)
                {
                    Monitor.Wait(m_oSync);
                }
            }
        }

        private CircularByteBufferStream m_oStream;
        /// <summary>
        /// Created on first access and then reused, so all callers share one stream object.
        /// </summary>
        public Stream Stream
        {
            get
            {
                if (m_oStream == null)
                    m_oStream = new CircularByteBufferStream(this);
                return m_oStream;
            }
        }

        /// <summary>
        /// This is a read-only view of the buffer. Read waits until a byte arrives and returns only
        /// the bytes present.
        /// </summary>
        private class CircularByteBufferStream : Stream
        {
            private CircularByteBuffer self;

            public CircularByteBufferStream(CircularByteBuffer pSelf)
            {
                self = pSelf;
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

            /// <summary>
            /// No seeking: the offset is ignored, nothing moves, and Position stays 0.
            /// </summary>
            public override long Seek(long pOffset, SeekOrigin pOrigin)
            {
                return 0;
            }

            public override long Length
            {
                // Reports the bytes buffered right now, which changes as other threads enqueue and
                // dequeue.
                get { return self.m_iUsed; }
            }

            public override long Position
            {
                get
                {
                    return 0;
                }
                set { throw new Exception("The method or operation is not implemented."); }
            }

            public override int Read(byte[] pBuffer, int pOffset, int pCount)
            {
                lock (self.m_oSync)
                {
                    // Holding the lock across the count and the dequeue keeps another reader from
                    // taking bytes in between, so DequeueBytes never waits here. When the buffer is
                    // empty, Read waits until a byte arrives.
                    if (pCount > 0)
                        self.WaitForUsed(1);
                    // With 3 bytes buffered and pCount 10, Read returns 3; with pCount 0 it
                    // returns 0 without waiting.
                    int iByteCountToDequeue = Math.Min(self.m_iUsed, pCount);
                    self.DequeueBytes(pBuffer, pOffset, iByteCountToDequeue);
                    return iByteCountToDequeue;
                }
            }

            public override void SetLength(long pValue)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            public override void Write(byte[] pBuffer, int pOffset, int pCount)
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }
    }
}
