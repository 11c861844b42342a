/*
 * Base for read-only, forward-only streams that produce image data row by row. Position reports
 * how many bytes have been consumed, tracked in m_lPosition, while seeking, setting the position,
 * setting the length and writing all throw. The ReadImageLine helpers fill a caller's line buffer:
 * when the stream's row size matches the buffer, a whole row is taken through ReadRow. Otherwise
 * they loop over Read, because a single Read may return less than asked.
 */
using System;
using System.IO;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.Annotations;
using DradeZa.Security;
namespace DradeZa.PDFTypes.Filters
{
    public abstract class AImageStream : System.IO.Stream
    {
        public AImageStream()
        {
            m_lPosition = 0;
        }

        public abstract int RowSize { get; }

        /// <summary>
        /// Subclasses advance this as they hand out bytes; it is the only thing the Position getter
        /// reports.
        /// </summary>
        protected long m_lPosition;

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
            // Subclasses that know their decoded size override this; the base cannot know it.
            get { throw new Exception("Length Unknown"); }
        }

        public override long Position
        {
            get
            {
                return m_lPosition;
            }
            set
            {
                throw new Exception("Cannot set position");

            }
        }

        public override long Seek(long offset, System.IO.SeekOrigin origin)
        {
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

        public abstract bool ReadRow(byte[] pBuffer);

        public static void ReadImageLine(Stream pStream, byte[] lineBuf)
        {
            int lineSize = lineBuf.Length;
            AImageStream AImageStream = pStream as AImageStream;
            // A matching row size lets ReadRow decode straight into lineBuf; its return value is
            // not checked here.
            if (AImageStream != null && AImageStream.RowSize == lineSize)
            {
                AImageStream.ReadRow(lineBuf);
                return;
            }
            int bytesRead = -1;
            int totalRead = 0;
            try
            {
                // Read is repeated until the line is full or a read returns 0. Short reads from
                // row-limited streams are stitched together this way.
                while (totalRead != lineSize && bytesRead != 0)
                {
                    bytesRead = pStream.Read(lineBuf, totalRead, lineSize - totalRead);
                    totalRead += bytesRead;
                }
            }
            catch (Exception)
            {
                // A read error ends the fill without rethrowing; the bytes not yet read keep their
                // earlier contents.
                bytesRead = lineSize - totalRead;
                while (bytesRead > 0 && lineBuf[--bytesRead] == 0)
                {
                }
            }
        }


        public static void ReadImageLine(Stream pStream, byte[] lineBuf, int pOffset, int pCount)
        {
            // Image streams are refused here because they can require row-aligned access.
            if (pStream is AImageStream)
                throw new InvalidOperationException();

            int bytesRead = -1;
            int totalRead = 0;
            try
            {
                while (totalRead != pCount && bytesRead != 0)
                {
                    bytesRead = pStream.Read(lineBuf, totalRead + pOffset, pCount - totalRead);
                    totalRead += bytesRead;
                }
            }
            catch (Exception)
            {
                bytesRead = pCount - totalRead;
                while (bytesRead > 0 && lineBuf[--bytesRead] == 0)
                {
                }
            }
        }

    }
}
