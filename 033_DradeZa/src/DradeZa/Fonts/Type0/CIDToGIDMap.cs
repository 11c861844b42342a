/*
 * Translates CIDs to glyph ids. When the given object resolves to a stream, its decompressed bytes
 * are kept as a table of two-byte big-endian glyph ids indexed by CID; any other object makes the
 * map an identity.
 */
using System.IO;
using DradeZa.PDFTypes;

namespace DradeZa.Fonts.Type0
{
    /// <summary>
    /// Provides lookups from CID to GID for TrueType fonts
    /// </summary>
    internal class CIDToGIDMap
    {
        private Document doc;
        private PDFObject obj;

        private bool isIdentity;
        private byte[] dataBytes;

        /// <summary>
        /// Constructor
        /// </summary>
        public CIDToGIDMap(Document pDoc, PDFObject pObj)
        {
            this.doc = pDoc;
            this.obj = pDoc.Resolve(pObj);

            this.isIdentity = true;
            this.dataBytes = null;

            init();
        }

        private void init()
        {
            if (this.obj is PDFStream)
            {
                this.isIdentity = false;

                PDFStream readStream = this.obj as PDFStream;
                // The whole decompressed stream is copied byte by byte into memory so that Lookup
                // can index it directly.
                Stream decompressedStream = readStream.DeCompress(this.doc);

                MemoryStream dataStream = new MemoryStream();

                int incomingByte = 0;
                while (true)
                {
                    incomingByte = decompressedStream.ReadByte();
                    if (incomingByte == -1)
                        break;

                    dataStream.WriteByte((byte)incomingByte);
                }
                this.dataBytes = dataStream.ToArray();
            }
            else
                this.isIdentity = true;
        }

        /// <summary>
        /// Lookup a GlyphID from a CID provided
        /// </summary>
        /// <returns>Glyph Identifier</returns>
        public int Lookup(int pCode)
        {
            if (this.isIdentity)
                return pCode;

            // Entry n occupies bytes 2n and 2n+1, so a 10-byte table answers CIDs 0 to 4. Bytes
            // 0x01 0x02 at offsets 6 and 7 give CID 3 the glyph id 258. CIDs outside the table,
            // including negative ones, yield 0.
            if (this.dataBytes != null && pCode >= 0 && pCode < this.dataBytes.Length / 2)
            {
                int b1 = (int)this.dataBytes[2 * pCode + 0];
                int b2 = (int)this.dataBytes[2 * pCode + 1];
                int value = (b1 << 8) + b2;
                return value;
            }

            return 0;
        }
    }
}
