/*
 * Presents a file whose PDF data begins after some leading bytes as if that data started at
 * position zero. Create scans for the "%PDF-" header, and positions, lengths and seek results are
 * shifted by the header's offset. The static Open methods build the inner stream and return it
 * wrapped when asked to or when a share ID is given; if no header is found they dispose it and
 * return null. In shared mode, a Windows Forms timer closes the inner file after more than 100 ms
 * without access and saves its position, and each read, write, seek or query member reopens it
 * before use. All members except Dispose take one lock, which the timer handler also takes.
 */
using System;
using System.IO;
using System.Windows.Forms;

using DradeZa;
using DradeZa.Util;
using DradeZa.PDFTypes;
using Mirilix.Utilities.Redline;

namespace DradeZa
{
    /// <summary>
    /// this class can be use as a workaround for files whose PDF data does not start at offset 0
    /// </summary>
    internal class PDFFileStreamWapper : Stream
    {
        /** The %PDF- kw for the PDF File.
         */
        internal static byte[] KW_HEADER = PDFUtil.StrToByte("%PDF-");

        /// <summary>
        /// Byte position of the header in the inner stream. It is subtracted from inner positions
        /// and added to positions set from outside, so wrapper position 0 is the header's first
        /// byte.
        /// </summary>
        private Int32 m_iOffset;
        /// <summary>
        /// In shared mode this is null while the timer has the file closed; ReOpenForOpenShare
        /// recreates it.
        /// </summary>
        private Stream m_InnerStream;

        /// <summary>
        /// Inner-stream position saved when the timer closes the file. It already includes
        /// m_iOffset.
        /// </summary>
        long m_iLastPosition;
        /// <summary>
        /// Set only by InitOpenShared; IsOpenShared tests it, and that turns on reopening and
        /// preview bookkeeping.
        /// </summary>
        private String m_sOpenSharedID;
        private String m_sfileName;
        /// <summary>
        /// This is a System.Windows.Forms.Timer, so its Tick is raised through the message loop of
        /// the thread that created it.
        /// </summary>
        private Timer m_shareTimer;
        /// <summary>
        /// Time of the last access through ReOpenForOpenShare; the tick handler compares against
        /// it.
        /// </summary>
        private DateTime m_dTimerFire;
        /// <summary>
        /// Monitor locks are reentrant, so ReOpenForOpenShare can take this lock again while a
        /// caller already holds it.
        /// </summary>
        object lockObject;

        /// <summary>
        /// Open file as stream
        /// </summary>
        public static Stream OpenRead(String pFileName, Boolean pIsPDFFileStreamWapper, String pOpenSharedID)
        {
            // Any non-empty share ID turns on shared mode, which forces wrapping even when
            // pIsPDFFileStreamWapper is false.
            Boolean lOpenShared = !String.IsNullOrEmpty(pOpenSharedID);
            Stream lStream;


            lStream = new PDFFileStreamThreadSafe(pFileName, lOpenShared);
            if (pIsPDFFileStreamWapper || lOpenShared)
            {
                // Create returns null when no header is found; the file is closed then.
                PDFFileStreamWapper lPDFWapper = CreateOrClose(lStream);
                // Shared setup runs only after a header was found; with no header, null is
                // returned and no timer or preview is registered.
                if (lPDFWapper != null && lOpenShared)
                    lPDFWapper.InitOpenShared(pOpenSharedID, pFileName);
                return lPDFWapper;
            }
            else
                return lStream;
        }

        public static Stream OpenReadWrite(String pFileName, Boolean pIsPDFFileStreamWapper)
        {

            // FileMode.Open needs an existing file, and FileShare.None keeps other handles out
            // while this stream is open.
            Stream lStream = new FileStream(pFileName, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            if (pIsPDFFileStreamWapper)
                return CreateOrClose(lStream);
            else
                return lStream;
        }

        public static Stream OpenOrCreateReadWrite(String pFileName, Boolean pIsPDFFileStreamWapper)
        {
            // OpenOrCreate makes an empty file when none exists; other handles are still blocked
            // by FileShare.None.
            Stream lStream = new FileStream(pFileName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
            if (pIsPDFFileStreamWapper)
                return CreateOrClose(lStream);
            else
                return lStream;
        }

        /// <summary>
        /// The caller gets either a wrapper that owns pStream or null with pStream already
        /// disposed.
        /// </summary>
        private static PDFFileStreamWapper CreateOrClose(Stream pStream)
        {
            PDFFileStreamWapper lPDFWapper = Create(pStream);
            if (lPDFWapper == null)
                pStream.Dispose();
            return lPDFWapper;
        }

        /// <summary>
        /// create a PDFStreamWapper for a pPDFStream
        /// </summary>
        /// <param name="pStream">the stream for wapping</param>
        public static PDFFileStreamWapper Create(Stream pStream)
        {
            // The stream must be seekable, because Position is set before each block is read.
            if (pStream != null)
            {
                Int32 lOffset = 0;
                // Scanning always starts at byte 0, whatever the caller's position was.
                pStream.Position = 0;

                PDFBlock lStreamBlock;
                do
                {
                    // The stream is scanned in 16384-byte blocks; each block after the first
                    // starts KW_HEADER.Length - 1 bytes before the end of the previous one, so a
                    // header split across two blocks is still found.
                    lStreamBlock = PDFObject.ReadBlock(pStream, 16384);
                    if (lStreamBlock != null)
                    {
                        // lIndex is relative to the start of the block, so it is added to the
                        // block's offset in the stream.
                        Int32 lIndex = lStreamBlock.IndexOf(KW_HEADER);
                        if (lIndex > -1)
                        {
                            // Example: a header at index 20 of the block that starts at 16380
                            // gives an offset of 16400.
                            lOffset = lOffset + lIndex;
                            return new PDFFileStreamWapper(pStream, lOffset);
                        }
                    }

                    // The step is the block size minus the overlap. For the five bytes of "%PDF-"
                    // that is 16380, so blocks start at 0, 16380, 32760 and so on.
                    lOffset += 16384 - (KW_HEADER.Length - 1);
                    pStream.Position = lOffset;
                }
                while (lStreamBlock != null);
                // Reached only when ReadBlock returned null before any block held the header.
                return null;
            }
            else
                return null;
        }


        private PDFFileStreamWapper(Stream pStream, Int32 pOffset)
        {
            m_iOffset = pOffset;
            m_InnerStream = pStream;
            // Positions the inner stream at the header, so a new wrapper reports Position 0.
            m_InnerStream.Position = m_iOffset;
            lockObject = new object();
            
        }

        public Boolean IsOpenShared
        { get { return !String.IsNullOrEmpty(this.m_sOpenSharedID); } }

        /// <summary>
        /// return the off set of PDF file start at
        /// </summary>
        public Int32 Offset
        { get { return m_iOffset; } }



        #region Override Stream

        public override bool CanRead
        {
            get
            {
                // Monitor.Enter records whether the lock was taken, so the finally block releases
                // only a lock that is actually held. Every locked member below uses the same
                // pattern.
                bool __lockTaken = false; object __lockObject = null;
                try
                {
                    System.Threading.Monitor.Enter(__lockObject = this.lockObject, ref __lockTaken);
            
                    // In shared mode this reopens the file if the timer closed it and restarts the
                    // idle clock, so even a capability query keeps the file open a while longer.
                    ReOpenForOpenShare();
                    return m_InnerStream.CanRead;
                }
                finally
                {
                    if (__lockTaken) System.Threading.Monitor.Exit(__lockObject);
                }
                
            }
        }

        public override bool CanSeek
        {
            get
            {
                bool __lockTaken = false; object __lockObject = null;
                try
                {
                    System.Threading.Monitor.Enter(__lockObject = this.lockObject, ref __lockTaken);
            
                    ReOpenForOpenShare();

                    return m_InnerStream.CanSeek;
                }
                finally
                {
                    if (__lockTaken) System.Threading.Monitor.Exit(__lockObject);
                }
                
            }
        }

        public override bool CanWrite
        {
            get
            {
                bool __lockTaken = false; object __lockObject = null;
                try
                {
                    System.Threading.Monitor.Enter(__lockObject = this.lockObject, ref __lockTaken);
                    ReOpenForOpenShare();
                    return m_InnerStream.CanWrite;
                }
                finally
                {
                    if (__lockTaken) System.Threading.Monitor.Exit(__lockObject);
                }
                
            }
        }

        public override void Flush()
        {
            bool __lockTaken = false; object __lockObject = null;
            try
            {
                System.Threading.Monitor.Enter(__lockObject = this.lockObject, ref __lockTaken);
        
                ReOpenForOpenShare();
                m_InnerStream.Flush();
            }
            finally
            {
                if (__lockTaken) System.Threading.Monitor.Exit(__lockObject);
            }
            
        }

        public override long Length
        {
            get
            {
                bool __lockTaken = false; object __lockObject = null;
                try
                {
                    System.Threading.Monitor.Enter(__lockObject = this.lockObject, ref __lockTaken);
            
                    ReOpenForOpenShare();
                    // Counts only the bytes from the header on: an inner length of 1000 with
                    // offset 24 reports 976.
                    return m_InnerStream.Length - m_iOffset;
                }
                finally
                {
                    if (__lockTaken) System.Threading.Monitor.Exit(__lockObject);
                }
                
            }
        }

        public override long Position
        {
            get
            {
                bool __lockTaken = false; object __lockObject = null;
                try
                {
                    System.Threading.Monitor.Enter(__lockObject = this.lockObject, ref __lockTaken);
                    
                    ReOpenForOpenShare();
                    // Example: an inner position of 124 with offset 24 reads as 100, and setting
                    // 100 moves the inner stream back to 124.
                    return m_InnerStream.Position - m_iOffset;
                }
                finally
                {
                    if (__lockTaken) System.Threading.Monitor.Exit(__lockObject);
                }
                
            }
            set
            {
                bool __lockTaken = false; object __lockObject = null;
                try
                {
                    System.Threading.Monitor.Enter(__lockObject = this.lockObject, ref __lockTaken);
                    
                    ReOpenForOpenShare();
                    m_InnerStream.Position = value + m_iOffset;
                }
                finally
                {
                    if (__lockTaken) System.Threading.Monitor.Exit(__lockObject);
                }
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            bool __lockTaken = false; object __lockObject = null;
            try
            {
                System.Threading.Monitor.Enter(__lockObject = this.lockObject, ref __lockTaken);
                
                ReOpenForOpenShare();
                // Reads pass straight through, because the inner stream is already positioned in
                // absolute terms.
                return m_InnerStream.Read(buffer, offset, count);
            }
            finally
            {
                if (__lockTaken) System.Threading.Monitor.Exit(__lockObject);
            }
               
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            bool __lockTaken = false; object __lockObject = null;
            try
            {
                System.Threading.Monitor.Enter(__lockObject = this.lockObject, ref __lockTaken);
                
                ReOpenForOpenShare();
                switch (origin)
                {
                    case SeekOrigin.Begin:
                        // Begin is the only origin whose argument is an absolute position, so only
                        // it gets the offset added.
                        return m_InnerStream.Seek(offset + m_iOffset, origin) - m_iOffset;
                    case SeekOrigin.Current:
                        // Current and End pass the offset through unchanged; every branch
                        // returns the position shifted by m_iOffset, as the Position getter does.
                        return m_InnerStream.Seek(offset, origin) - m_iOffset;
                    case SeekOrigin.End:
                        return m_InnerStream.Seek(offset, origin) - m_iOffset;
                }

                // Reached only for an origin value outside the three named ones, which is treated
                // like Begin.
                return m_InnerStream.Seek(offset + m_iOffset, origin) - m_iOffset;
            }
            finally
            {
                if (__lockTaken) System.Threading.Monitor.Exit(__lockObject);
            }
           
        }

        public override void SetLength(long value)
        {
            bool __lockTaken = false; object __lockObject = null;
            try
            {
                System.Threading.Monitor.Enter(__lockObject = this.lockObject, ref __lockTaken);
                ReOpenForOpenShare();
                // The length is given relative to the header: offset 24 and value 100 set an inner
                // length of 124.
                m_InnerStream.SetLength(value + m_iOffset);
            }
            finally
            {
                if (__lockTaken) System.Threading.Monitor.Exit(__lockObject);
            }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            bool __lockTaken = false; object __lockObject = null;
            try
            {
                System.Threading.Monitor.Enter(__lockObject = this.lockObject, ref __lockTaken);
                
                ReOpenForOpenShare();
                m_InnerStream.Write(buffer, offset, count);
            }
            finally
            {
                if (__lockTaken) System.Threading.Monitor.Exit(__lockObject);
            }
            

        }

        public override void Close()
        {
            bool __lockTaken = false; object __lockObject = null;
            try
            {
                System.Threading.Monitor.Enter(__lockObject = this.lockObject, ref __lockTaken);
                
                // Removes the preview entry that InitOpenShared added under the same ID and file
                // name.
                if (this.IsOpenShared)
                    PreviewShareFile.ClearPreview(m_sOpenSharedID, m_sfileName);

                // In shared mode the inner stream is null here if the timer has already closed it.
                if (m_InnerStream != null)
                    m_InnerStream.Close();

                // Stopping the timer keeps its Tick from acting on this stream after it is closed.
                if (m_shareTimer != null)
                    m_shareTimer.Stop();
            }
            finally
            {
                if (__lockTaken) System.Threading.Monitor.Exit(__lockObject);
            }

        }

        public override int ReadByte()
        {
            bool __lockTaken = false; object __lockObject = null;
            try
            {
                System.Threading.Monitor.Enter(__lockObject = this.lockObject, ref __lockTaken);
                
                ReOpenForOpenShare();
                return m_InnerStream.ReadByte();
            }
            finally
            {
                if (__lockTaken) System.Threading.Monitor.Exit(__lockObject);
            }
           
        }

        protected override void Dispose(Boolean disposing)
        {

            // This runs without taking the lock, unlike Close.
            if (m_InnerStream != null)
                m_InnerStream.Dispose();

            if (this.IsOpenShared)
                PreviewShareFile.ClearPreview(m_sOpenSharedID, m_sfileName);
            // The file name is cleared only after it has been passed to ClearPreview.
            m_sfileName = String.Empty;
            if (m_shareTimer != null)
                m_shareTimer.Stop();

            base.Dispose(disposing);
        }

        public override void WriteByte(byte value)
        {
            bool __lockTaken = false; object __lockObject = null;
            try
            {
                System.Threading.Monitor.Enter(__lockObject = this.lockObject, ref __lockTaken);
                
                ReOpenForOpenShare();
                m_InnerStream.WriteByte(value);
            }
            finally
            {
                if (__lockTaken) System.Threading.Monitor.Exit(__lockObject);
            }
        }
        #endregion

        internal void SetOffset0()
        {
            // Only the offset changes and the inner position stays put, so Position afterwards
            // reports the raw inner position.
            m_iOffset = 0;
        }




        private void InitOpenShared(String pOpenSharedID, String pFileName)
        {
            bool __lockTaken = false; object __lockObject = null;
            try
            {
                System.Threading.Monitor.Enter(__lockObject = this.lockObject, ref __lockTaken);
                
                m_sOpenSharedID = pOpenSharedID;
                m_sfileName = pFileName;
                m_iLastPosition = 0;
                // Starts the idle clock now, so the file stays open until a tick finds more than
                // 100 ms without access.
                m_dTimerFire = DateTime.Now;
                m_shareTimer = new Timer();
                // Ticks every 100 ms; together with the 100 ms idle limit in the handler, an
                // unused file closes within about two intervals.
                m_shareTimer.Interval = 100;
                m_shareTimer.Tick += new EventHandler(m_shareTimer_Tick);
                m_shareTimer.Start();

                // Registers the file under the share ID; Close and Dispose remove the same entry.
                PreviewShareFile.AddPreview(pOpenSharedID, pFileName);
            }
            finally
            {
                if (__lockTaken) System.Threading.Monitor.Exit(__lockObject);
            }
           
        }

        void m_shareTimer_Tick(object sender, EventArgs e)
        {
            bool __lockTaken = false; object __lockObject = null;
            try
            {
                System.Threading.Monitor.Enter(__lockObject = this.lockObject, ref __lockTaken);
                
                if (m_InnerStream != null)// try to close file stream after a while
                {
                    TimeSpan lSpan = DateTime.Now - m_dTimerFire;
                    // Any access within the last 100 ms keeps the file open for this tick.
                    if (lSpan.TotalMilliseconds > 100.0)
                    {
                        // The position is saved before closing so the next access can resume at
                        // the same place; the null reference is what triggers that reopen.
                        m_iLastPosition = this.m_InnerStream.Position;
                        m_InnerStream.Close();
                        m_InnerStream = null;
                    }
                }
            }
            finally
            {
                if (__lockTaken) System.Threading.Monitor.Exit(__lockObject);
            }
        }


        private void ReOpenForOpenShare()
        {
            bool __lockTaken = false; object __lockObject = null;
            try
            {
                System.Threading.Monitor.Enter(__lockObject = this.lockObject, ref __lockTaken);
                
                // Outside shared mode nothing happens, so plain wrappers never reopen.
                if (this.IsOpenShared)
                {
                    if (m_InnerStream == null)
                    {
                        // The reopened stream is read-only and lets other handles both read and
                        // write the file.
                        m_InnerStream = new FileStream(m_sfileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                        // m_iLastPosition is an inner position, so the wrapper's Position resumes
                        // unchanged.
                        m_InnerStream.Position = m_iLastPosition; //restore position for PDFFile;
                    }
                    // Each access restarts the idle clock that the timer checks.
                    m_dTimerFire = DateTime.Now;
                }
            }
            finally
            {
                if (__lockTaken) System.Threading.Monitor.Exit(__lockObject);
            }
        }
    }
}
