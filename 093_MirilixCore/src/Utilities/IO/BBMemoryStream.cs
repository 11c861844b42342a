namespace Mirilix.Core.Utilities.IO
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.InteropServices;

    /// <summary>
    /// A stream that keeps its data in a list of fixed-size segments instead of one contiguous buffer,
    /// so data larger than a single segment can be appended.
    /// </summary>
    public class BBMemoryStream : Stream
    {
        #region Initialization

        /// <summary>
        /// Converts a Stream object to a BBMemoryStream object
        /// </summary>
        /// <param name="pStream">The Stream to convert</param>
        /// <returns>A BBMemoryStream from the given Stream</returns>
        public static BBMemoryStream ToBBMemoryStream(Stream pStream)
        {
            // Copies the source in 4096-byte chunks until Read returns 0, so a source stream whose
            // length is unknown or unseekable is still read to its end.
            BBMemoryStream oMemStream = new BBMemoryStream();
            byte[]    oBuffer   = new byte[4096];
            int       iBytesRead = -1;
            while (iBytesRead != 0)          // not eof
            {
                iBytesRead = pStream.Read(oBuffer, 0, 4096);
                if (iBytesRead != 0)
                    oMemStream.Write(oBuffer, 0, iBytesRead);
            }

            // The source stream is disposed here, so the caller gives up ownership of it and must
            // not use it after this call.
            pStream.Dispose();

            // Refocus and return
            oMemStream.Position = 0;
            return oMemStream;
        }

        /// <summary>
        /// Initializes a new instance of the BBMemoryStream class with an expandable capacity initialized to Data.Length
        /// </summary>
        /// <param name="pData">A byte[] used to initialize this BBMemoryStream</param>
        public BBMemoryStream(byte[] pData)
        {
            // The given array becomes the only segment and is kept as it is, not copied, so writes
            // through this stream change the caller's array. The segment size equals its length,
            // and a zero-length array gets the default segment size with a new empty segment.
            m_iDataSegmentSize = (pData.Length > 0) ? pData.Length : 131072;
            m_oDataList        = new List<byte[]>();

            m_iCurrentDataIndex    = 0;
            m_iCurrentDataPosition = 0;
            // The end fields hold the count of bytes in the segment, as AddNewDataSegment
            // and the write paths do.
            m_iCurrentDataEnd      = pData.Length;
            m_iLastDataEnd         = pData.Length;

            m_bAtEnd = false;

            // Set up the list of data
            m_oCurrentData = (pData.Length > 0) ? pData : new byte[m_iDataSegmentSize];
            m_oDataList.Add(m_oCurrentData);
        }

        /// <summary>
        /// Initializes a new instance of the BBMemoryStream with a segment size large enough for the given row size
        /// </summary>
        public BBMemoryStream(int pRowSize)
        {
            // Picks the segment size from the row size. Rows over 512 bytes get 128KB segments,
            // rows over 196 get 64KB, and all others get 4KB.
            if (pRowSize > 512)
                m_iDataSegmentSize = 131072; // 128KB initial buffer
            else if (pRowSize > 196)
                m_iDataSegmentSize = 65536;  // 64KB initial buffer
            else
                m_iDataSegmentSize = 4096;   // 4KB initial buffer

            // Set up the list of data
            m_oDataList = new List<byte[]>();

            // Starts with one empty segment in the at-end state, so the first write fills it
            // directly.
            AddNewDataSegment();
        }

        /// <summary>
        /// Initializes a new instance of the BBMemoryStream class with a default capacity initialized to 131072
        /// </summary>
        public BBMemoryStream()
        {
            m_iDataSegmentSize = 131072;   // 128KB initial buffer

            // Set up the list of data
            m_oDataList = new List<byte[]>();

            AddNewDataSegment();
        }

        /// <summary>
        /// Releases the resources used by this Stream
        /// </summary>
        /// <param name="disposing">Whether or not this object is being disposed of</param>
        /// <seealso cref="Dispose()"/>>
        protected override void Dispose(bool disposing)
        {
            // After disposal the segment list is null, so Length, Position and the read and write
            // methods throw NullReferenceException instead of ObjectDisposedException.
            base.Dispose(disposing);

            if (m_oDataList != null)
                m_oDataList.Clear();

            m_oDataList = null;
            // set all instance members to zero
            m_iCurrentDataIndex    = -1;
            m_iCurrentDataPosition = 0;
            m_iCurrentDataEnd      = 0;
            m_oCurrentData         = null;
            m_iLastDataEnd         = -1;
            m_bAtEnd               = true;
        }

        #endregion

        #region Private Data Methods

        /// <summary>
        /// Adds a new data segment to the end of the data list and puts it as the current data segment.
        /// </summary>
        private void AddNewDataSegment()
        {
            try
            {
                // The new segment's index is the list count taken before the add, so it is always
                // the last segment. Setting the position to 0 and the at-end flag makes later
                // writes append to it.
                m_iCurrentDataIndex    = m_oDataList.Count;
                m_iCurrentDataPosition = 0;
                m_iCurrentDataEnd      = 0;
                m_iLastDataEnd         = 0;
                m_bAtEnd               = true;

                m_oCurrentData = new byte[m_iDataSegmentSize];
                m_oDataList.Add(m_oCurrentData);
            }
            catch (OutOfMemoryException)
            {
                // When an allocation fails, a full collection runs and the allocation is tried
                // once more. If the second allocation also fails, the exception propagates to the
                // caller.
                GC.Collect();

                m_oCurrentData = new byte[m_iDataSegmentSize];
                m_oDataList.Add(m_oCurrentData);
            }
        }

        #endregion

        #region Stream Properties
        /// <summary>
        /// Indicates whether the current stream supports reading.
        /// </summary>
        public override bool CanRead
        {
            get { return true; }
        }


        /// <summary>
        /// Indicates whether the current stream supports seeking.
        /// </summary>
        public override bool CanSeek
        {
            get { return true; }
        }


        /// <summary>
        /// Indicates whether the current stream supports writing.
        /// </summary>
        public override bool CanWrite
        {
            get { return true; }
        }


        /// <summary>
        /// Does nothing, since all data is held in memory.
        /// </summary>
        public override void Flush()
        {
        }


        /// <summary>
        /// Gets the length in bytes of the stream.
        /// </summary>
        public override long Length
        {
            // The length is the full size of every segment except the last, plus the bytes used in
            // the last one. For example, with 4096-byte segments, 3 segments and 100 bytes in the
            // last, the length is 100 + 2 * 4096 = 8292.
            get { return m_iLastDataEnd + (m_oDataList.Count - 1) * m_iDataSegmentSize; }
        }


        /// <summary>
        /// Gets or sets the position within the current stream.
        /// </summary>
        public override long Position
        {
            // The position is the segment index times the segment size plus the offset within the
            // segment. For example, index 1 at offset 10 with 4096-byte segments gives position
            // 4106.
            get { return m_iCurrentDataPosition + m_iCurrentDataIndex * m_iDataSegmentSize; }

            set
            {
                // Splits the absolute position into a segment number and an offset within that
                // segment, using the fixed segment size.
                int iDataSegmentNum = (int) (value / m_iDataSegmentSize);
                int iPosInDataSeg = (int) (value % m_iDataSegmentSize);

                // Check to make sure we don't go out of bounds.
                int iMaxSeg = m_oDataList.Count - 1;
                // A position past the stored data is clamped to the end of the last segment rather
                // than extending the stream. Only SetLength or a write at the end makes the stream
                // longer.
                if ((iDataSegmentNum > iMaxSeg) || ((iDataSegmentNum == iMaxSeg) && (iPosInDataSeg > m_iLastDataEnd)))
                {
                    iDataSegmentNum = iMaxSeg;
                    iPosInDataSeg = m_iLastDataEnd;
                    m_bAtEnd = true;
                }

                m_iCurrentDataIndex = iDataSegmentNum;
                if (iDataSegmentNum == iMaxSeg)
                    m_iCurrentDataEnd = m_iLastDataEnd;
                else
                    m_iCurrentDataEnd = m_iDataSegmentSize;
                m_iCurrentDataPosition = iPosInDataSeg;
                m_oCurrentData = m_oDataList[m_iCurrentDataIndex];
                // The at-end flag is recomputed here, so the flag set during clamping above is
                // always overwritten by this line.
                m_bAtEnd = (iDataSegmentNum == iMaxSeg) && (iPosInDataSeg == m_iLastDataEnd);
            }
        }

        #endregion

        #region Read Methods

        /// <summary>
        /// Reads a byte from a stream and advances the position within the stream by one byte, or returns -1 if at the end of the stream.
        /// </summary>
        public override int ReadByte()
        {
            while (m_iCurrentDataPosition >= m_iCurrentDataEnd)
            {
                int iMaxSeg = m_oDataList.Count - 1;
                // This is an assignment inside the test, so the at-end flag is updated as a side
                // effect whenever the current segment is used up.
                if (m_bAtEnd = (m_iCurrentDataIndex == iMaxSeg))
                    return -1;

                if (++m_iCurrentDataIndex == iMaxSeg)
                    m_iCurrentDataEnd = m_iLastDataEnd;
                else
                    m_iCurrentDataEnd = m_iDataSegmentSize;

                m_iCurrentDataPosition = 0;
                m_oCurrentData = m_oDataList[m_iCurrentDataIndex];
            }

            return m_oCurrentData[m_iCurrentDataPosition++];
        }

        /// <summary>
        /// Reads a block of data from the stream and writes the data in a given buffer.
        /// </summary>
        /// <param name="buffer">When this method returns, contains the specified byte array with the values between offset and (offset + count -1) replaced by the characters read from the current source.</param>
        /// <param name="offset">The zero-based byte offset in buffer at which to begin reading.</param>
        /// <param name="count">The maximum number of characters to read.</param>
        public override int Read(byte[] buffer, int offset, int count)
        {
            int iCurPos = 0;
            // Loops while the bytes still wanted reach past the end of the current segment,
            // copying whole segment remainders and moving on to the next segment each time.
            while (m_iCurrentDataPosition + count - iCurPos > m_iCurrentDataEnd)
            {
                // Do a block copy of what it can to the given buffer.
                int iCurSize = m_iCurrentDataEnd - m_iCurrentDataPosition;
                System.Buffer.BlockCopy(m_oCurrentData, m_iCurrentDataPosition, buffer, offset, iCurSize);
                offset += iCurSize;
                iCurPos += iCurSize;

                // Moves the in-segment position past the bytes copied from this segment.
                m_iCurrentDataPosition += iCurSize;

                // If at the end, return proper count. Otherwise get next segment.
                if (m_bAtEnd = (m_iCurrentDataIndex == m_oDataList.Count - 1))
                    return iCurPos;

                if (++m_iCurrentDataIndex == m_oDataList.Count - 1)
                    m_iCurrentDataEnd = m_iLastDataEnd;
                else
                    m_iCurrentDataEnd = m_iDataSegmentSize;

                m_iCurrentDataPosition = 0;
                m_oCurrentData         = m_oDataList[m_iCurrentDataIndex];
            }

            // Do the final copy
            System.Buffer.BlockCopy(m_oCurrentData, m_iCurrentDataPosition, buffer, offset, count - iCurPos);
            m_iCurrentDataPosition += count - iCurPos;
            return count;
        }


        /// <summary>
        /// Sets the position within the current stream.
        /// </summary>
        /// <param name="offset">A byte offset relative to the origin parameter.</param>
        /// <param name="origin">A value of type SeekOrigin indicating the reference point used to obtain the new position.</param>
        public override long Seek(long offset, SeekOrigin origin)
        {
            switch (origin)
            {
                case SeekOrigin.Begin:
                    Position = offset;
                    break;
                case SeekOrigin.Current:
                    // Reads the position and then sets it again, so a result that goes past the
                    // end is clamped by the Position setter.
                    Position += offset;
                    break;
                case SeekOrigin.End:
                    Position = Length + offset;
                    break;
            }

            return Position;
        }

        /// <summary>
        /// Sets the length of the current stream, removing or adding new data segments as required
        /// </summary>
        /// <param name="value">The new length of the stream</param>
        public override void SetLength(long value)
        {
            // set the data to the right lengths
            int iNumSegs   = (int) (value / m_iDataSegmentSize);
            // The remainder becomes the used-byte count of the new last segment. For example, 5000
            // bytes with 4096-byte segments gives 2 segments, with 904 bytes used in the second.
            int iExtraBits = (int) (value % m_iDataSegmentSize);

            if (value > Length)
            {
                // Fill up with data segments
                while (iNumSegs >= m_oDataList.Count)
                {
                    try
                    {
                        m_oDataList.Add(new byte[m_iDataSegmentSize]);
                    }
                    catch (OutOfMemoryException)
                    {
                        GC.Collect();
                        m_oDataList.Add(new byte[m_iDataSegmentSize]);
                    }
                }

                m_iLastDataEnd = iExtraBits;
                // Refresh the current segment end and the at-end flag for the new length.
                Position = Position;
            }
            else if (value < Length)
            {
                // Trim off the extra segments
                m_iLastDataEnd = iExtraBits;
                // The read and write position is moved back inside the data before segments are
                // removed, so it never points at a segment that has been dropped.
                if (Position > value)
                {
                    m_iCurrentDataIndex    = iNumSegs;
                    m_iCurrentDataEnd      = iExtraBits;
                    m_iCurrentDataPosition = iExtraBits;
                    m_oCurrentData         = m_oDataList[m_iCurrentDataIndex];
                    m_bAtEnd               = true;
                }
                else if (m_iCurrentDataIndex == iNumSegs)
                    m_iCurrentDataEnd      = iExtraBits;
                while (m_oDataList.Count - 1 > iNumSegs)
                    m_oDataList.RemoveAt(m_oDataList.Count - 1);
            }
        }

        #endregion

        #region Write Methods

        /// <summary>
        /// Writes a byte to the current position in the stream and advances the position within the stream by one byte.
        /// </summary>
        /// <param name="value">The byte to write to the stream</param>
        public override void WriteByte(byte value)
        {
            if (m_bAtEnd)
            {
                // When the current segment is full, a new segment is started before the byte is
                // stored.
                if (m_iCurrentDataPosition >= m_iDataSegmentSize)
                    AddNewDataSegment();

                m_oCurrentData[m_iCurrentDataPosition++] = value;
                // The write position also becomes the used-byte count of the last segment, so
                // Length grows by one.
                m_iCurrentDataEnd = m_iLastDataEnd = m_iCurrentDataPosition;
            }
            else if (m_iCurrentDataPosition >= m_iCurrentDataEnd)
            {
                int iMaxSeg = m_oDataList.Count - 1;
                if (m_iCurrentDataIndex >= iMaxSeg)
                {
                    // we are at the end, so switch over, add more data, and let the input fly
                    m_bAtEnd = true;
                    // Once the last segment is passed, the stream switches to append mode and
                    // calls this method again so the byte goes through the append branch.
                    WriteByte(value);
                }
                else
                {
                    // but we can still read, just advance to the next segment
                    if (++m_iCurrentDataIndex == iMaxSeg)
                        m_iCurrentDataEnd = m_iLastDataEnd;
                    else
                        m_iCurrentDataEnd = m_iDataSegmentSize;

                    m_iCurrentDataPosition = 0;
                    m_oCurrentData = m_oDataList[m_iCurrentDataIndex];
                    m_bAtEnd = (m_iCurrentDataIndex == iMaxSeg) && (m_iCurrentDataPosition == m_iLastDataEnd);
                    WriteByte(value);   // call again after moving pointers
                }
            }
            else
            {
                // Still within bounds, so just overwrite
                m_oCurrentData[m_iCurrentDataPosition++] = value;
            }
        }

        /// <summary>
        /// Writes a block of bytes to this stream using data from a buffer.
        /// </summary>
        /// <param name="buffer">The buffer containing the data to write to the stream</param>
        /// <param name="offset">The zero-based byte offset in buffer at which to begin copying bytes to the current stream.</param>
        /// <param name="count">The number of bytes to be written to the current stream.</param>
        public override void Write(byte[] buffer, int offset, int count)
        {
            if (m_bAtEnd)
            {
                // The test uses >=, so a write that fills the segment exactly still allocates a
                // new empty segment after it, and the position never stays at the segment size.
                while (m_iCurrentDataPosition + count >= m_iDataSegmentSize)
                {
                    int iLen = m_iDataSegmentSize - m_iCurrentDataPosition;
                    System.Buffer.BlockCopy(buffer, offset, m_oCurrentData, m_iCurrentDataPosition, iLen);
                    m_iCurrentDataPosition += iLen;
                    count -= iLen;
                    offset += iLen;
                    AddNewDataSegment();
                }

                System.Buffer.BlockCopy(buffer, offset, m_oCurrentData, m_iCurrentDataPosition, count);
                m_iCurrentDataPosition += count;

                m_iCurrentDataEnd = m_iLastDataEnd = m_iCurrentDataPosition;
            }
            else
            {
                // In overwrite mode bytes go one at a time through WriteByte, which handles
                // crossing segments and switching to append mode when the write passes the end.
                count += offset;
                for (int iCurPos = offset; iCurPos < count; iCurPos++)
                    WriteByte(buffer[iCurPos]);
            }
        }

        private static void CopyFromNativeBuffer(IntPtr ptrSrcBuffer, int offsetSrc, byte[] arrayDest, int offsetDest, int count)
        {
            // Adds the offset to the native pointer as a 64-bit value so the address is correct in
            // both 32-bit and 64-bit processes.
            Marshal.Copy((offsetSrc == 0) ? ptrSrcBuffer : new IntPtr(ptrSrcBuffer.ToInt64() + offsetSrc), arrayDest, offsetDest, count);
        }

        /// <summary>
        /// Appends a block of bytes from native memory to the end of this stream.
        /// </summary>
        /// <param name="ptrBuffer">Pointer to the native buffer containing the data to append</param>
        /// <param name="offset">The zero-based byte offset in the native buffer at which to begin copying bytes.</param>
        /// <param name="count">The number of bytes to be appended to the stream.</param>
        public void AppendRawBytes(IntPtr ptrBuffer, int offset, int count)
        {
            // Moves to the end of the data first, so appended bytes never overwrite existing data.
            if (!m_bAtEnd)
                Seek(0, SeekOrigin.End);

            while (m_iCurrentDataPosition + count >= m_iDataSegmentSize)
            {
                int iLen = m_iDataSegmentSize - m_iCurrentDataPosition;
                CopyFromNativeBuffer(ptrBuffer, offset, m_oCurrentData, m_iCurrentDataPosition, iLen);
                m_iCurrentDataPosition += iLen;
                count -= iLen;
                offset += iLen;
                AddNewDataSegment();
            }

            CopyFromNativeBuffer(ptrBuffer, offset, m_oCurrentData, m_iCurrentDataPosition, count);
            m_iCurrentDataPosition += count;

            m_iCurrentDataEnd = m_iLastDataEnd = m_iCurrentDataPosition;
        }


        #endregion

        #region Private Data Members

        /// <summary>
        /// Stores the current size of the data segments
        /// </summary>
        private int m_iDataSegmentSize;

        /// <summary>
        /// Stores the list of data. We works by iterating through this list.
        /// </summary>
        private List<byte[]> m_oDataList;

        /// <summary>
        /// Stores the current data segment.
        /// </summary>
        private byte[] m_oCurrentData;

        /// <summary>
        /// Stores the current data segment index.
        /// </summary>
        private int m_iCurrentDataIndex;

        /// <summary>
        /// The current position in the current data segment.
        /// </summary>
        private int m_iCurrentDataPosition;

        /// <summary>
        /// The virtual end of the current data segment.
        /// </summary>
        private int m_iCurrentDataEnd;

        /// <summary>
        /// Stores the last known end of the data.
        /// </summary>
        private int m_iLastDataEnd;

        /// <summary>
        /// Stores wether we're at the end of the current stream
        /// </summary>
        private bool m_bAtEnd;

        #endregion
    }
}
