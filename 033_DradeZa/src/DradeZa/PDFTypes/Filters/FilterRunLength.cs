/*
 * Converts a bitmap to its 1-bit-per-pixel bytes and packs them into run-length data, and decodes
 * such data on demand. Encode walks the bytes once, switching between collecting literals and
 * counting a repeat. It writes each run as a count byte followed by its data into a memory stream,
 * which it rewinds before returning. Decode wraps the source in RunLengthDecodeStream, a
 * forward-only stream whose ReadByte and Read share one state machine. A run cut short by the
 * caller's buffer is parked in mState, mBuffer and mBufferPosition, and the next call finishes it.
 */
using System;
using System.IO;
using System.Drawing.Imaging;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.PDFTypes.Filters
{
    internal class FilterRunLength : APDFFilter
    {
        /// <summary>
        /// Count bytes below this value introduce literal runs. It is also the longest run either
        /// kind can hold (128 bytes) and the size of the decoder's literal buffer.
        /// </summary>
        public const Int32 RANGE_CHECK = 0x80;
        /// <summary>
        /// A repeat of n bytes is written as 257 - n, so runs of 2..128 give count bytes 255..129.
        /// </summary>
        public const Int32 RUN_LENGTH_POSITIONER = 257;
        
        public FilterRunLength()
        {
        }

        /// <summary>
        /// Trace for bytes 10 20 30 30 30 40 (hex): 10, 20 and 30 are gathered as literals. The
        /// second 30 flushes 10 20 as 01 10 20 and starts a repeat of 2, and the third 30 makes it
        /// 3. Byte 40 ends the repeat with FE 30 and is then taken again as a literal, so end of
        /// input writes 00 40.
        /// </summary>
        public override Stream Encode(PDFBitmap pDrawImage)
        {
            try
            {
                MemoryStream mRLE = new MemoryStream();
                // Runs are found over the bytes of the 1-bit-per-pixel form of the image, not over
                // single pixels.
                Byte[] mImageBits = pDrawImage.GetBytes(PDFPixelFormat.Format1bppIndexed);
                Int32 i = 0;
                // mCount is the length of the pending run: either the literal bytes gathered so
                // far or the repeats of mByte.
                Int32 mCount = 0;
                // mByte is the last byte seen. It is -1 after a flush, so no real byte can match
                // it.
                Int32 mByte = -1;
                Boolean mDupList = false;

                while (true)
                {
                    if (mDupList)
                    {
                        // The repeat grows while the byte matches and the run is below 128. An
                        // equal byte arriving at 128 closes the run and is taken again as the
                        // start of a new one.
                        if (mByte == mImageBits[i] && (mCount < RANGE_CHECK))
                        {
                            mCount++;
                        }
                        else
                        {
                            // The byte that ended the repeat is not consumed, because continue
                            // skips i++, so it is examined again in literal mode.
                            mRLE.WriteByte((Byte)(RUN_LENGTH_POSITIONER - mCount));
                            mRLE.WriteByte((Byte)mByte);
                            mByte = -1;
                            mCount = 0;
                            mDupList = false;
                            continue;
                        }
                    }
                    else
                    {
                        // The current byte equals the last literal, so those two begin a repeat.
                        // The literals before them (mCount - 1 bytes from i - mCount) are flushed
                        // first when there is at least one; the header mCount - 2 is that count
                        // minus one.
                        if (mByte == mImageBits[i])
                        {
                            if (mCount - 1 > 0)
                            {
                                mRLE.WriteByte((Byte)(mCount - 2));
                                mRLE.Write(mImageBits, i - mCount, (mCount - 1));
                            }
                            mDupList = true;
                            // The repeat already holds the previous byte and this one.
                            mCount = 2;
                        }
                        else
                        {
                            mByte = mImageBits[i];
                            mCount++;
                            // A literal run is cut at 128 bytes, the most one header (127) can
                            // describe; the flushed bytes span i - 127 through i.
                            if (mCount == RANGE_CHECK)
                            {
                                //Max no byte...
                                mRLE.WriteByte((Byte)(mCount - 1));
                                mRLE.Write(mImageBits, i - mCount + 1, mCount);
                                mCount = 0;
                                // Resetting mByte keeps the next byte from pairing with the last
                                // flushed literal.
                                mByte = -1;
                            }
                        }
                    }
                    i++;
                    // At the end of input the pending run is written and nothing follows it.
                    if (i >= mImageBits.Length)
                    {
                        if (mDupList)
                        {
                            mRLE.WriteByte((Byte)(RUN_LENGTH_POSITIONER - mCount));
                            mRLE.WriteByte((Byte)mByte);
                        }
                        else if (mCount > 0)
                        {
                            mRLE.WriteByte((Byte)(mCount - 1));
                            // Here i equals the array length, so i - mCount is the first of the
                            // pending literal bytes.
                            mRLE.Write(mImageBits, i - mCount, mCount);
                        }
                        break;
                    }
                }

                // Rewound so the caller reads the encoded data from its start.
                mRLE.Position = 0;
                return mRLE;
            }
            catch (Exception e)
            {
                // Any exception is reported and turns into a null result. This includes the index
                // error that an empty byte array raises at the first mImageBits[i].
                Util.PDFUtil.Report.Err(e);
                return null;
            }
        }

        public override Stream Decode(Stream pStream, Boolean pGetRaw)
        {
            // Nothing is read from pStream until the returned stream is read.
            return new RunLengthDecodeStream(pStream);
        }
        
        /// <summary>
        /// Between calls the stream remembers a run only partly handed out. In BufferCopy state
        /// mBuffer holds the literal bytes, and in ByteCopy state mByte is repeated;
        /// mBufferPosition of mBufferLength bytes have been returned.
        /// </summary>
        internal class RunLengthDecodeStream : Stream
        {
            enum RunLengthDecodeStateEnu
            {
                Waiting = 0,           //Waiting for a repeat Or a Copy
                BufferCopy = 1,   //Copying From Buffer
                ByteCopy = 2     //Copying From a single repeated byte
            }

            Stream mStream;

            RunLengthDecodeStateEnu mState;

            Byte[] mBuffer;               //Buffer to be repeated
            /// <summary>
            /// Count of decoded bytes handed out so far, reported by Position.
            /// </summary>
            Int64 mDecodedPosition;
            Int32 mBufferLength;            //Number of bytes in buffer. or number to Copy source byte
            Int32 mBufferPosition;                //Number of byte read from buffer
            Int32 mByte;
            /// <summary>
            /// Set only by a count byte of 128; once set, no further count bytes are read.
            /// </summary>
            Boolean mEndOfData;

            internal RunLengthDecodeStream(Stream pStream)
            {
                mStream = pStream;
                mState = RunLengthDecodeStateEnu.Waiting;
                // The longest literal run is 128 bytes (count 127 + 1), so this buffer never needs
                // to grow.
                mBuffer = new Byte[RANGE_CHECK];
                mDecodedPosition = 0;
                mBufferLength = 0;
                mBufferPosition = 0;
                mByte = 0;
            }
            
            /// <summary>
            /// A new count byte is read only when no run is in progress. Example: input FE 30
            /// yields 30 three times, then the state returns to Waiting.
            /// </summary>
            public override int ReadByte()
            {
                Int32 mDecodedByte;
                if (mState == RunLengthDecodeStateEnu.Waiting)
                {
                    if (mEndOfData)
                        return -1;
                    Int32 mLength = mStream.ReadByte();
                    // Count bytes 0..127 introduce length+1 literal bytes, and 129..255 introduce
                    // one byte repeated 257-count times. Count 128 and end of input (-1) end the
                    // stream.
                    if (mLength < RANGE_CHECK)
                    {
                        if (mLength == -1)
                            return -1;

                        mState = RunLengthDecodeStateEnu.BufferCopy;
                        Int32 offset = 0;
                        Int32 copied = -1;
                        mLength++;
                        // Read may return fewer bytes than asked, so this loops until the run is
                        // full or the source returns 0 at its end.
                        while ((copied != 0) && (offset < mLength))
                        {
                            copied = mStream.Read(mBuffer, offset, mLength - offset);
                            offset += copied;
                        }
                        mBufferLength = mLength;
                        mBufferPosition = 0;
                    }
                    else
                    {
                        // Count 128 marks the end of the data.
                        if (mLength == RANGE_CHECK)
                        {
                            mEndOfData = true;
                            return -1;
                        }
                        mState = RunLengthDecodeStateEnu.ByteCopy;
                        // Example: count FD (253) gives 257 - 253 = 4 repeats.
                        mBufferLength = RUN_LENGTH_POSITIONER - mLength;
                        mBufferPosition = 0;
                        // The byte to repeat follows the count byte; if it is missing, -1 is
                        // returned.
                        mByte = mStream.ReadByte();
                        if (mByte == -1)
                            return -1;
                    }
                }
                switch (mState)
                {
                    case RunLengthDecodeStateEnu.BufferCopy:
                        mDecodedByte = mBuffer[mBufferPosition];
                        mDecodedPosition++;
                        mBufferPosition++;
                        // After the last byte of the run, the next call reads a fresh count byte.
                        if (mBufferPosition == mBufferLength)
                        {
                            mState = RunLengthDecodeStateEnu.Waiting;
                        }
                        return mDecodedByte;
                    case RunLengthDecodeStateEnu.ByteCopy:
                        mDecodedPosition++;
                        mBufferPosition++;
                        if (mBufferPosition == mBufferLength)
                        {
                            mState = RunLengthDecodeStateEnu.Waiting;
                        }
                        return mByte;
                    default:
                        return -1;
                }

            }

            /// <summary>
            /// Fills the caller's buffer in two phases. First the rest of any run left from an
            /// earlier call comes through ReadByte, then whole runs are copied straight in. The
            /// return value falls below count only when the data ends.
            /// </summary>
            public override int Read(Byte[] buffer, int offset, int count)
            {
                Int32 max = offset + count;
                Int32 i = offset;
                // ReadByte is called only while a run is in progress, so it never consumes a count
                // byte here.
                while ((mState != RunLengthDecodeStateEnu.Waiting) && (i < max))
                {
                    Int32 mDecodedByte = ReadByte();
                    if (mDecodedByte == -1)
                        return i - offset;
                    buffer[i++] = (Byte)mDecodedByte;
                }
                // Marks where direct copying starts; bytes before it were already added to
                // mDecodedPosition by ReadByte.
                Int32 mDirectStart = i;
                while (i < max && !mEndOfData)
                {
                    Int32 mLength = mStream.ReadByte();
                    if (mLength < RANGE_CHECK)
                    {
                        if (mLength == -1)
                            break;
                        Int32 mOffset = 0;
                        Int32 mCopied = -1;
                        mLength++;
                        while ((mCopied != 0) && (mOffset < mLength))
                        {
                            mCopied = mStream.Read(mBuffer, mOffset, mLength - mOffset);
                            mOffset += mCopied;
                        }
                        mBufferLength = mLength;
                        mBufferPosition = 0;
                        // Only as much of the run as fits is copied. i is advanced by one less,
                        // because the loop's trailing i++ supplies the last step.
                        Int32 mBytesToCopy = Math.Min(mBufferLength, max - i);
                        Buffer.BlockCopy(mBuffer, 0, buffer, i, mBytesToCopy);
                        i += mBytesToCopy - 1;
                        // The run did not fit, so i is moved past the copied bytes. The remainder
                        // is left for ReadByte by entering BufferCopy with mBufferPosition at the
                        // first uncopied byte. Example: an 8-byte literal with 3 slots left copies
                        // 3 and leaves 5.
                        if (mBytesToCopy != mBufferLength)
                        {
                            i++;
                            mState = RunLengthDecodeStateEnu.BufferCopy;
                            mBufferPosition = mBytesToCopy;
                            break;
                        }
                    }
                    else
                    {
                        if (mLength == RANGE_CHECK)
                        {
                            mEndOfData = true;
                            break;
                        }
                        mBufferLength = RUN_LENGTH_POSITIONER - mLength;
                        mBufferPosition = 0;
                        mByte = mStream.ReadByte();
                        if (mByte == -1)
                            break;
                        // Example: count FB (6 repeats) with 4 slots left writes 4 bytes now and
                        // leaves 2 in ByteCopy state.
                        Int32 mBytesToCopy = Math.Min(mBufferLength, max - i);
                        Int32 end = i + mBytesToCopy;
                        Byte mDecodedValue = (Byte)mByte;
                        for (Int32 mRepeatCount = i; mRepeatCount < end; mRepeatCount++)
                        {
                            buffer[mRepeatCount] = mDecodedValue;
                        }
                        i += mBytesToCopy - 1;
                        if (mBytesToCopy != mBufferLength)
                        {
                            i++;
                            mState = RunLengthDecodeStateEnu.ByteCopy;
                            mBufferPosition = mBytesToCopy;
                            break;
                        }
                    }
                    i++;
                }
                Int32 mTotRead = i - offset;
                // Only the directly copied bytes are added here; ReadByte already counted those
                // from the first phase.
                mDecodedPosition += i - mDirectStart;
                return mTotRead;
            }

            public override bool CanRead
            {
                get { return true; }
            }

            public override bool CanSeek
            {
                get { return false; }
            }

            public override bool CanWrite
            {
                get { return false; }
            }

            public override void Flush()
            {
            }

            public override long Length
            {
                // The decoded length is not known without reading everything, so Length throws,
                // while Position reports the bytes decoded so far.
                get { throw new Exception("Length Unknown"); }
            }

            public override long Position
            {
                get
                {
                    return mDecodedPosition;
                }
                set
                {
                    throw new Exception("Cannot set position");
                }
            }

            public override long Seek(long offset, SeekOrigin origin)
            {
                // Seek, SetLength and Write throw, as the stream only moves forward and only
                // reads.
                throw new Exception("Cannot seek");
            }

            public override void SetLength(long value)
            {
                throw new Exception("Cannot set length");
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                throw new Exception("Cannot write");
            }
        }
    }
}
