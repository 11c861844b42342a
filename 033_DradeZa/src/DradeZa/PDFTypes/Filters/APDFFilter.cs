/*
 * Base type for stream filters. Decode is required, both Encode overloads throw ArgumentException
 * unless a filter overrides them, and GetParms reports no parameters by default. ReadLine lets
 * subclasses fill a buffer and then step past trailing bytes.
 */
namespace DradeZa.PDFTypes.Filters
{
    #region Using Directives

    using System;
    using System.IO;

    using Mirilix.Properties;

    using DradeZa.PDFGraphics.DrawImage;
    #endregion

    internal abstract class APDFFilter
    {
        public abstract Stream Decode(Stream pStream, bool pIsIndexed);

        public virtual Stream Encode(ADrawImage pDrawImage)
        {
            throw new ArgumentException(Resources.ErrMsgFilterNotSupportImageEncoding);
        }

        public virtual Stream Encode(Stream pStream)
        {
            throw new ArgumentException(Resources.ErrMsgFilterNotSupportStreamEncoding);
        }

        internal virtual PDFDictionary GetParms()
        {
            return null;
        }

        protected bool ReadLine(Stream pStream, byte[] pDataBuffer, int pOffset, int pExtraDataSize)
        {
            // To be safe, always get whole data.
            int num3 = pDataBuffer.Length;
            // Loops until the buffer is full from pOffset to its end or Read returns 0. For
            // example, a 10-byte buffer at offset 4 needs 6 bytes, which may take several reads.
            for (int i = -1; (pOffset != num3) && (i != 0); pOffset += i)
            {
                i = pStream.Read(pDataBuffer, pOffset, num3 - pOffset);
            }

            // The extra bytes are skipped even when the buffer was not filled, by seeking when the
            // stream allows it and by reading byte by byte otherwise.
            if (pStream.CanSeek) // File, MemoryStream
            {
                pStream.Position += pExtraDataSize;
            }
            else
            {
                for (int i = 0; i < pExtraDataSize; i++)
                {
                    pStream.ReadByte();
                }
            }

            // True only if the buffer was filled completely.
            return (pOffset == num3);
        }
    }
}
