/*
 * Wraps a file stream so that all bytes before the first "%PDF-" marker are hidden, and shifts
 * positions, lengths and begin-relative seeks by the marker's offset. The static open methods open
 * the file through IFileSource, scan for the marker and return the wrapper, the raw stream, or
 * null when no marker exists. With a shared ID the wrapper registers a preview, and a timer closes
 * the underlying stream after short idle periods; CheckShared reopens it at the saved position on
 * the next access. One lock object guards the stream, the saved position and the idle stamp
 * against both callers and the timer callback.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using DradeZa.Util;
using DradeZa.PDFTypes;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Threading;
using DradeZa.Dependencies;

namespace DradeZa
{
    internal class PDFFileStreamWapper : Stream
    {
        /// <summary>
        /// Idle time in milliseconds, also used as the timer interval, after which a shared stream
        /// is closed.
        /// </summary>
        private const int SHARED_INTERVAL = 100;
        private const int DEFAULT_BUFFER_SIZE = 16384;
        /// <summary>
        /// Marker whose first occurrence sets the offset; its length of five sets the block overlap
        /// used in Create.
        /// </summary>
        internal static byte[] HEADER_MARKER = PDFUtil.StrToByte("%PDF-");

        /// <summary>
        /// Byte index of the marker in the underlying file; every position, length and begin seek
        /// is translated by it.
        /// </summary>
        private int m_iOffset;
        private Stream m_oStream;
        /// <summary>
        /// Raw position of the underlying stream, offset included, saved when the timer closes a
        /// shared stream so that CheckShared can restore it.
        /// </summary>
        private long m_iPosition;

        private string m_sOpenSharedID;
        private IFileSource m_oFileSource;
        private IBBSystemTimer m_oTimer;
        /// <summary>
        /// Time of the last access, refreshed by CheckShared and compared against by the timer
        /// callback.
        /// </summary>
        private DateTime m_oShareStamp;
        private object m_oSyncRoot;

        /// <summary>
        /// Moves the underlying stream onto the marker, so a new wrapper starts at Position 0.
        /// </summary>
        private PDFFileStreamWapper(Stream pStream, int pOffset)
        {
            m_iOffset = pOffset;
            m_oStream = pStream;

            m_oStream.Position = m_iOffset;

            m_oSyncRoot = new object();
        }

        /// <summary>
        /// A non-empty shared ID forces wrapping even when pIsPDFFileStreamWapper is false, because
        /// only the wrapper supports sharing. If no marker is found, Create returns null and so
        /// does this method.
        /// </summary>
        public static Stream OpenRead(IFileSource pFileSource, bool pIsPDFFileStreamWapper, string pOpenSharedID)
        {
            bool bOpenShared = !string.IsNullOrEmpty(pOpenSharedID);

            Stream oStream = new FileStreamThreadSafe(pFileSource, bOpenShared);
            if (pIsPDFFileStreamWapper || bOpenShared)
            {
                PDFFileStreamWapper oPDFStreamWapper = PDFFileStreamWapper.Create(oStream);
                if (oPDFStreamWapper != null && bOpenShared)
                {
                    oPDFStreamWapper.AllowSharing(pOpenSharedID, pFileSource);
                }
                return (oPDFStreamWapper);
            }
            else
            {
                return (oStream);
            }
        }

        public static Stream OpenReadWrite(IFileSource pFileSource, bool pIsPDFFileStreamWapper)
        {
            // Opens with OpenOrCreate mode, read-write access and no sharing; the caller owns the
            // returned stream.
            Stream oStream = pFileSource.OpenFile(BBFileMode.OpenOrCreate, BBFileAccess.ReadWrite, BBFileShare.None);
            if (pIsPDFFileStreamWapper)
            {
                return (PDFFileStreamWapper.Create(oStream));
            }
            else
            {
                return (oStream);
            }
        }

        public static Stream OpenOrCreateReadWrite(IFileSource pFileSource, bool pIsPDFFileStreamWapper)
        {
            // Same as OpenReadWrite but with BBFileMode.Create; when wrapping, a file without a
            // marker yields null and its stream is disposed.
            Stream oStream = pFileSource.OpenFile(BBFileMode.Create, BBFileAccess.ReadWrite, BBFileShare.None);
            if (pIsPDFFileStreamWapper)
            {
                return (PDFFileStreamWapper.Create(oStream));
            }
            else
            {
                return (oStream);
            }
        }

        /// <summary>
        /// Scans from the start, in blocks of DEFAULT_BUFFER_SIZE bytes, for the marker and returns
        /// a wrapper at its offset. Consecutive blocks overlap by four bytes. With the marker at
        /// byte 20000, the first block misses it, the second block starts at 16380, IndexOf returns
        /// 3620 and the offset becomes 20000. A null stream returns null without scanning.
        /// </summary>
        public static PDFFileStreamWapper Create(Stream pStream)
        {
            if (pStream != null)
            {
                int iRead = 0;

                pStream.Position = 0;

                PDFBlockStream oBlock;
                do
                {
                    oBlock = PDFObject.ReadBlock(pStream, DEFAULT_BUFFER_SIZE);
                    if (oBlock != null)
                    {
                        // IndexOf gives the match relative to the block, so it is added to the
                        // block's start kept in iRead.
                        int iIndexOf = oBlock.IndexOf(PDFFileStreamWapper.HEADER_MARKER);
                        if (iIndexOf > -1)
                        {
                            iRead += iIndexOf;
                            return (new PDFFileStreamWapper(pStream, iRead));
                        }
                    }
                    // Each next block starts one byte less than the marker length before the end
                    // of the previous full block, so a marker across the boundary is still found.
                    iRead += DEFAULT_BUFFER_SIZE - (PDFFileStreamWapper.HEADER_MARKER.Length - 1);
                    if (oBlock != null)
                    {
                        pStream.Position = iRead;
                    }
                } while (oBlock != null);
                // When no marker is found the stream is disposed here, so a null result leaves the
                // caller nothing to close.
                pStream.Dispose();
            }
            return (null);
        }

        /// <summary>
        /// True only once AllowSharing has set a non-empty ID.
        /// </summary>
        public bool IsOpenShared
        {
            get { return (!string.IsNullOrEmpty(m_sOpenSharedID)); }
        }

        public int Offset
        {
            get { return m_iOffset; }
        }

        public override bool CanRead
        {
            get 
            {
                lock (m_oSyncRoot)
                {
                    // Every member takes the lock and calls CheckShared first, so a shared stream
                    // that the timer has closed is reopened before use.
                    CheckShared();
                    return (m_oStream.CanRead);
                }
            }
        }

        public override bool CanSeek
        {
            get
            { 
                lock (m_oSyncRoot)
                {
                    CheckShared();
                    return (m_oStream.CanSeek);
                }
            }
        }

        public override bool CanWrite
        {
            get 
            { 
                lock (m_oSyncRoot)
                {
                    CheckShared();
                    return (m_oStream.CanWrite);
                }
            }
        }

        public override void Flush()
        {
            lock (m_oSyncRoot)
            {
                CheckShared();
                m_oStream.Flush();
            }
        }

        public override long Length
        {
            get 
            {
                lock (m_oSyncRoot)
                {
                    CheckShared();
                    // Excludes the bytes before the marker, e.g. a 50000-byte file with offset
                    // 20000 reports 30000.
                    return (m_oStream.Length - m_iOffset);
                }
            }
        }

        public override long Position
        {
            get
            {
                lock (m_oSyncRoot)
                {
                    CheckShared();
                    // Positions are relative to the marker: an underlying position of 20100 with
                    // offset 20000 reads as 100, and setting 100 moves the underlying stream back
                    // to 20100.
                    return (m_oStream.Position - m_iOffset);
                }
            }
            set
            {
                lock (m_oSyncRoot)
                {
                    CheckShared();
                    m_oStream.Position = value + m_iOffset;
                }
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            lock (m_oSyncRoot)
            {
                CheckShared();
                // No translation is needed, since reading advances the underlying stream and
                // Position already subtracts the offset.
                return m_oStream.Read(buffer, offset, count);
            }
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            lock (m_oSyncRoot)
            {
                CheckShared();
                switch (origin)
                {
                    // Current and End seeks pass straight through, and the returned position is
                    // shifted by the offset.
                    case SeekOrigin.Current:
                        return (m_oStream.Seek(offset, origin) - m_iOffset);

                    case SeekOrigin.End:
                        return (m_oStream.Seek(offset, origin) - m_iOffset);

                    default:
                        // Begin seeks are shifted by the offset, and so is the returned value.
                        return (m_oStream.Seek(offset + m_iOffset, origin) - m_iOffset);
                }
            }
        }

        public override void SetLength(long value)
        {
            lock (m_oSyncRoot)
            {
                CheckShared();
                // The requested length is measured from the marker, so the offset is added back
                // for the underlying stream.
                m_oStream.SetLength(value + m_iOffset);
            }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            lock (m_oSyncRoot)
            {
                CheckShared();
                m_oStream.Write(buffer, offset, count);
            }
        }

        /// <summary>
        /// Closes the underlying stream, removes the preview registration of a shared stream and
        /// stops the timer. It does this under the lock, so a later timer callback finds a null
        /// stream and does nothing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            lock (m_oSyncRoot)
            {
                if (m_oStream != null)
                {
                    m_oStream.Dispose();
                }
                m_oStream = null;

                if (IsOpenShared)
                { 
                    PDFFactory.Worker.PreviewShareFileClearPreview(m_sOpenSharedID, m_oFileSource);
                }
                m_oFileSource = null;

                if (m_oTimer != null)
                {
                    m_oTimer.Stop();
                }
            }
            base.Dispose(disposing);
        }

        public override int ReadByte()
        {
            lock (m_oSyncRoot)
            {
                CheckShared();
                return (m_oStream.ReadByte());
            }
        }

        public override void WriteByte(byte value)
        {
            lock (m_oSyncRoot)
            {
                CheckShared();
                m_oStream.WriteByte(value);
            }
        }

        /// <summary>
        /// Only the offset changes and the underlying position stays where it is, so Position
        /// afterwards reports the raw position.
        /// </summary>
        internal void ResetOffset()
        {
            m_iOffset = 0;
        }

        /// <summary>
        /// Clones the file source so that reopening does not rely on the caller's instance, starts
        /// the idle timer and registers the preview under the ID. Only OpenRead calls this, after a
        /// marker has been found.
        /// </summary>
        private void AllowSharing(string pID, IFileSource pFileSource)
        {
            lock (m_oSyncRoot)
            {
                m_sOpenSharedID = pID;
                m_oFileSource = pFileSource.Clone();
                // Matters only once the timer has closed the stream and CheckShared reopens it.
                m_iPosition = 0;
                m_oShareStamp = DateTime.Now;
                m_oTimer = UtilitiesFactory.Worker.CreateBBSystemTimer();
                m_oTimer.Interval = SHARED_INTERVAL;
                m_oTimer.Elapsed += new EventHandler(SharedTimer_Tick);
                m_oTimer.Start();

                PDFFactory.Worker.PreviewShareFileAddPreview(pID, m_oFileSource);
            }
        }

        /// <summary>
        /// Runs its check through the main-thread invoker. When more than SHARED_INTERVAL
        /// milliseconds have passed since the last access, it saves the raw position and closes the
        /// underlying stream, which frees the file until the next access.
        /// </summary>
        private void SharedTimer_Tick(object sender, EventArgs e)
        {
            //make sure were on the main thread before lock 
            IMainThreadInvoker invokger = PDFFactory.Worker.GetInvoker();
            invokger.Invoke(() =>
            {
                lock (m_oSyncRoot)
                {
                    if (m_oStream != null)
                    {
                        if ((DateTime.Now - m_oShareStamp).TotalMilliseconds > SHARED_INTERVAL)
                        {
                            m_iPosition = m_oStream.Position;
                            m_oStream.Dispose();
                            m_oStream = null;
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Reopens a closed shared stream read-only, with ReadWrite sharing, at the saved raw
        /// position, then refreshes the access stamp; a wrapper that is not shared skips all of
        /// this. The nested lock taken from callers is allowed because C# locks are re-entrant on
        /// the same thread.
        /// </summary>
        private void CheckShared()
        {
            lock (m_oSyncRoot)
            {
                if (IsOpenShared)
                {
                    if (m_oStream == null)
                    {
                        m_oStream = m_oFileSource.OpenFile(BBFileMode.OpenOrCreate, BBFileAccess.Read, BBFileShare.ReadWrite);
                        // The saved value already includes the marker offset, so no offset is
                        // added here.
                        m_oStream.Position = m_iPosition;
                    }
                    m_oShareStamp = DateTime.Now;
                }
            }
        }
    }
}
