using System.IO;

namespace DradeZa.PDFTypes.Filters
{
    /// <summary>
    /// The managed side of the monochrome (CCITT fax, JBIG2) filters: the native decoders work on a
    /// pinned byte array, so a stream is handed to them as an array slice.
    /// </summary>
    internal static class MonochromeFilters
    {
        /// <summary>The slice Data[Position .. Position + Count) holds the encoded bytes.</summary>
        internal struct Buffer
        {
            public byte[] Data;
            public int Position;
            public int Count;
        }

        /// <summary>
        /// The bytes of pStream from its current position to its end. A memory stream whose array
        /// is reachable is used as it stands (no copy); any other stream is read out.
        /// </summary>
        internal static Buffer StreamToBuffer(Stream pStream)
        {
            if (pStream is MemoryStream oMem && oMem.TryGetBuffer(out System.ArraySegment<byte> oSeg))
            {
                int iPos = (int)oMem.Position;
                return new Buffer { Data = oSeg.Array, Position = oSeg.Offset + iPos, Count = (int)(oMem.Length - iPos) };
            }

            using (MemoryStream oCopy = new MemoryStream())
            {
                pStream.CopyTo(oCopy);
                return new Buffer { Data = oCopy.ToArray(), Position = 0, Count = (int)oCopy.Length };
            }
        }
    }
}
