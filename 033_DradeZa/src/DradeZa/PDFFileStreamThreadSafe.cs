/*
 * Wraps a readable stream so that several threads can share it, each with its own read position.
 * Every member takes a monitor on mObj1 before touching the wrapped stream. Members that use or
 * move the position call Lock first, which restores the calling thread's saved position when a
 * different thread used the stream last. All of them except the Position getter call Unlock
 * afterwards, which saves the position back for that thread. A thread's first access starts at
 * position 0, and Length and the Can properties simply pass through under the monitor.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;

namespace DradeZa
{
    /// <summary>
    /// PDFFileStreamThreadSafe: a wrapper for FileStream to make it thread safe.
    /// Since FileStream ensures status via one sole member
    /// The wrapper makes its opration atomic 
    /// </summary>
    internal class PDFFileStreamThreadSafe : System.IO.Stream
    {
        #region Constructors
        internal PDFFileStreamThreadSafe(string pFileName, bool pShared)
        {
            // Opens the file read-only; pShared also lets other handles write to the file while it
            // is open.
            mStream = new FileStream(pFileName, FileMode.Open, FileAccess.Read, pShared ? FileShare.ReadWrite : FileShare.Read);
            mThreadStreamPosMap = new Dictionary<int, long>();
            mLastThreadId = -1;
            mObj1 = new object();
        }

        //if pStream is open, before we acesss the pStream again, we need to flush it 
        internal PDFFileStreamThreadSafe(Stream pStream)
        {
            // Wraps an existing readable stream, which Close and Dispose on this wrapper then
            // close or dispose too.
            if (!pStream.CanRead)
                throw new InvalidOperationException();
            mStream = pStream;
            mThreadStreamPosMap = new Dictionary<int, long>();
            mLastThreadId = -1;
            mObj1 = new object();
        }
        #endregion
        #region Private methods
        /// <summary>
        /// Not a lock itself: callers must already hold mObj1. The position is reloaded only on a
        /// thread switch, and a thread with no saved entry gets 0 from TryGetValue.
        /// </summary>
        private void Lock()
        {
            int cThreadId = Thread.CurrentThread.ManagedThreadId;

            // Thread A reads 100 bytes and is saved at 100. Thread B then starts at 0, reads 50
            // and is saved at 50. When A returns, its position is set back to 100.
            if (cThreadId != mLastThreadId)
            {
                long pos = 0;
                mThreadStreamPosMap.TryGetValue(cThreadId, out pos);
                mStream.Position = pos;
                mLastThreadId = cThreadId;
            }
        }

        private void Unlock()
        {
            // Records the position for mLastThreadId, which Lock has just set to the caller, so
            // the next thread switch can restore it.
            mThreadStreamPosMap[mLastThreadId] = mStream.Position;
        }
        #endregion

        #region Stream overrides

        public override bool CanRead
        {
            get 
            {
                bool locked = false;
                try
                {
                    // Monitor.Enter with the ref flag lets the finally block exit only if the
                    // monitor was actually taken; every member uses this pattern.
                    Monitor.Enter(mObj1, ref locked);
                    return mStream.CanRead;
                }
                finally
                {
                    if (locked)
                        Monitor.Exit(mObj1);
                }
            }
        }

        public override bool CanSeek
        {
            get 
            {
                bool locked = false;
                try
                {
                    Monitor.Enter(mObj1, ref locked);
                    return mStream.CanSeek;
                }
                finally
                {
                    if (locked)
                        Monitor.Exit(mObj1);
                }
            }
        }

        public override bool CanWrite
        {
            get 
            {
                bool locked = false;
                try
                {
                    Monitor.Enter(mObj1, ref locked);
                    return mStream.CanWrite;
                }
                finally
                {
                    if (locked)
                        Monitor.Exit(mObj1);
                }
            }
        }

        public override void Flush()
        {
            bool locked = false;
            try
            {
                Monitor.Enter(mObj1, ref locked);
                // The inner try saves the position even when the wrapped call throws.
                try
                {
                    Lock();
                    mStream.Flush();
                }
                finally
                {
                    Unlock();
                }
            }
            finally
            {
                if (locked)
                    Monitor.Exit(mObj1);
            }
        }

        public override long Length
        {
            get 
            {
                bool locked = false;
                try
                {
                    Monitor.Enter(mObj1, ref locked);
                    return mStream.Length;
                }
                finally
                {
                    if (locked)
                        Monitor.Exit(mObj1);
                }
            }
        }

        public override long Position
        {
            get 
            {
                bool locked = false;
                try
                {
                    Monitor.Enter(mObj1, ref locked);
                    // Lock loads this thread's position before it is reported; nothing moves it
                    // afterwards, so no Unlock follows.
                    Lock();
                    long pos = mStream.Position;
                    return pos;
                }
                finally
                {
                    if (locked)
                        Monitor.Exit(mObj1);
                }
            }
            set 
            {
                bool locked = false;
                try
                {
                    Monitor.Enter(mObj1, ref locked);
                    try
                    {
                        Lock();
                        mStream.Position = value;
                    }
                    finally
                    {
                        Unlock();
                    }
                }
                finally
                {
                    if (locked)
                        Monitor.Exit(mObj1);
                }
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int ret;
            bool locked = false;
            try
            {
                Monitor.Enter(mObj1, ref locked);
                Lock();
                ret = mStream.Read(buffer, offset, count);
            }
            finally
            {
                // Here the position is saved only when the monitor was taken, and it is saved
                // after a failed read as well.
                if (locked)
                {
                    Unlock();
                    Monitor.Exit(mObj1);
                }
            }
            return ret;
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            long pos;
            bool locked = false;
            try
            {
                Monitor.Enter(mObj1, ref locked);
                Lock();
                // Every origin is passed straight through, and Unlock then saves the resulting
                // position for this thread.
                switch (origin)
                {
                    case SeekOrigin.Begin:
                        pos = mStream.Seek(offset, origin);
                        break;
                    case SeekOrigin.Current:
                        pos = mStream.Seek(offset, origin);
                        break;
                    case SeekOrigin.End:
                        pos = mStream.Seek(offset, origin);
                        break;
                    default:
                        pos = mStream.Seek(offset, origin);
                        break;
                }
            }
            finally
            {
                if (locked)
                {
                    Unlock();
                    Monitor.Exit(mObj1);
                }
            }
            return pos;
        }

        public override void SetLength(long value)
        {
            bool locked = false;
            try
            {
                Monitor.Enter(mObj1, ref locked);
                try
                {
                    Lock();
                    mStream.SetLength(value);
                }
                finally
                {
                    Unlock();
                }
            }
            finally
            {
                if (locked)
                    Monitor.Exit(mObj1);
            }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            bool locked = false;

            try
            {
                Monitor.Enter(mObj1, ref locked);
                try
                {
                    Lock();
                    mStream.Write(buffer, offset, count);
                }
                finally
                {
                    Unlock();
                }
            }
            finally
            {
                if (locked)
                    Monitor.Exit(mObj1);
            }
        }

        public override void Close()
        {
            bool locked = false;
            try
            {
                Monitor.Enter(mObj1, ref locked);
                if (mStream != null)
                    mStream.Close();
                // Closing drops every thread's saved position.
                mThreadStreamPosMap.Clear();
            }
            finally
            {
                if (locked)
                    Monitor.Exit(mObj1);
            }
        }

        public override int ReadByte()
        {
            int ret;
            bool locked = false;
            try
            {
                Monitor.Enter(mObj1, ref locked);
                Lock();
                ret = mStream.ReadByte();
            }
            finally
            {
                if (locked)
                {
                    Unlock();
                    Monitor.Exit(mObj1);
                }
            }
            return ret;
        }

        public override void WriteByte(byte value)
        {
            bool locked = false;
            try
            {
                Monitor.Enter(mObj1, ref locked);
                try
                {
                    Lock();
                    mStream.WriteByte(value);
                }
                finally
                {
                    Unlock();
                }
            }
            finally
            {
                if (locked)
                    Monitor.Exit(mObj1);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Disposal releases the wrapped stream without taking the monitor.
            if (mStream != null)
                mStream.Dispose();
            base.Dispose(disposing);
        }
        #endregion

        #region Fields
        /// <summary>
        /// The shared underlying stream; Lock and Unlock swap its single Position for each thread
        /// in turn.
        /// </summary>
        private Stream mStream;
        /// <summary>
        /// The last saved position for each managed thread id.
        /// </summary>
        private Dictionary<int, long> mThreadStreamPosMap;
        /// <summary>
        /// The thread whose position the stream currently holds; it is -1 until the first Lock.
        /// </summary>
        private int mLastThreadId;
        /// <summary>
        /// The monitor object that guards every member.
        /// </summary>
        private object mObj1;
        #endregion
    }
}
