using System;
using System.IO;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Filters;
using DradeZa.Properties;
using DradeZa.Util;

namespace DradeZa.PDFTypes.Filters
{
    /// <summary>
    /// Base of the stream filters. Both Encode overloads throw ArgumentException unless a filter
    /// overrides them. Every filter must implement Decode.
    /// </summary>
    public abstract class APDFFilter
    {
        public APDFFilter()
        {
        }

        #region Filter Methods

        /// <summary>
        /// Encodes an image using this filter
        /// </summary>
        /// <param name="pPDFBitmap">The image to encode</param>
        /// <returns>A stream containing encoded image data</returns>
        public virtual Stream Encode(PDFBitmap pPDFBitmap)
        {
            throw new ArgumentException(Resources.ErrMsgFilterNotSupportImageEncoding);
        }

        /// <summary>
        /// Encodes a stream using this filter.  For testing purposes only
        /// </summary>
        /// <param name="pStream">The stream to encode</param>
        /// <returns>The encoded data</returns>
        public virtual Stream Encode(Stream pStream)
        {
            throw new ArgumentException(Resources.ErrMsgFilterNotSupportStreamEncoding);
        }

        /// <summary>
        /// Decodes the data in a stream using this filter
        /// </summary>
        /// <param name="pStream">The stream to decode</param>
        /// <param name="pIsIndexed">Whether the inflated data is used for a colorspace with index entries</param>
        /// <returns>A stream of decoded data</returns>
        public abstract Stream Decode(Stream pStream, bool pIsIndexed);

        /// <summary>
        /// A helper function to return this filter's parameters as a PDF dictionary object
        /// </summary>
        /// <returns>A PDFDictionary object containing this filter's parameters</returns>
        internal virtual PDFDictionary GetParms()
        {
            return null;
        }

        /// <summary>
        /// Helper method to read a line of inline image data from a stream.
        /// </summary>
        /// <param name="pStream">Stream to read data from</param>
        /// <param name="pDataBuffer">Where to place the data</param>
        /// <param name="pOffset">In the buffer, where to place it</param>
        /// <param name="pExtraDataSize">Filters like RLE use padded strides.  Extra data size can be used to seek a non-seekable stream, or read through it if seekable</param>
        /// <returns>true if successful, false if the stream length was reached</returns>
        protected bool ReadLine(Stream pStream, byte[] pDataBuffer, int pOffset, int pExtraDataSize)
        {
            int length = pDataBuffer.Length;
            for (int read = -1; pOffset != length && read != 0; pOffset += read)
            {
                read = pStream.Read(pDataBuffer, pOffset, length - pOffset);
            }
            // A seekable stream skips by moving Position. Otherwise the bytes are read one at a
            // time and discarded.
            if (pStream.CanSeek)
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

            // True only when the buffer was filled completely.
            return (pOffset == length);
        }

        #endregion
    }
}
