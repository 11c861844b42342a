/*
 * Holds one compressed texture-parameter block read from a PRC stream and lets callers pull single
 * bits from its binary payload. Read fills the fields in stream order: a word count and that many
 * bytes, a bit count, a list of references, a tolerance and an array of floats. It then opens a
 * BinaryReader over the stored bytes, which ReadBool draws from. Read must therefore run before
 * ReadBool.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Tess
{
    public class PRCCompressedTextureParameter
    {
        /// <summary>
        /// Reader over BinaryData, created at the end of the byte-reading step in Read, and the
        /// source that ReadBool pulls bytes from.
        /// </summary>
        private System.IO.BinaryReader m_oBinaryReader = null;
        public uint BinaryDataCount { get; private set; }
        public byte[] BinaryData { get; private set; } = null;
        public uint LastIntegerUsedBitCount { get; private set; }
        public uint ReferenceCount { get; private set; }
        public uint[] References { get; private set; } = null;
        public double ParametersTolerance { get; private set; }
        public float[] Parameters { get; private set; } = null;

        /// <summary>
        /// Bits of the current byte still to be returned, kept left-aligned so the next bit is
        /// always bit 7.
        /// </summary>
        private byte m_BufferByte = 0;
        private uint m_iBitsLeft = 0;

        public PRCCompressedTextureParameter()
        {
        }

        /// <summary>
        /// Returns bits most significant first. When no bits are left, it loads the next byte. Each
        /// call tests bit 7 and then shifts the buffer left. For example, byte 0xA0 (10100000)
        /// yields true, false, true and then five false values before another byte is read.
        /// </summary>
        public bool ReadBool()
        {
            if (m_iBitsLeft == 0)
            {
                m_BufferByte = m_oBinaryReader.ReadByte();
                m_iBitsLeft = 8;
            }
            bool result = m_BufferByte >> 7 > 0;
            m_BufferByte <<= 1;
            m_iBitsLeft--;
            return result;
        }

        internal static PRCCompressedTextureParameter Read(PRCReader prcReader)
        {
            prcReader.Indent("CompressedTextureParameter");
            PRCCompressedTextureParameter pRCCompressedTextureParameter =
                new PRCCompressedTextureParameter();
            // The stored count is multiplied by 4, so it is a number of 4-byte words. A stored 3
            // gives 12 bytes.
            pRCCompressedTextureParameter.BinaryDataCount =
                prcReader.ReadUnsignedInteger("BinaryDataCount") * 4;
            var binaryData = new System.Collections.Generic.List<byte>();
            for (long i = 0; i < pRCCompressedTextureParameter.BinaryDataCount; i++)
            {
                // The bit order of each byte is reversed before storing, so that ReadBool's
                // most-significant-first order matches the stream's bit order.
                binaryData.Add(PRCReader.ReverseBits(
                    prcReader.ReadCharacter()));
            }
            pRCCompressedTextureParameter.BinaryData = binaryData.ToArray();
            prcReader.WriteString("read " + pRCCompressedTextureParameter.BinaryDataCount +
                " bytes");
            pRCCompressedTextureParameter.LastIntegerUsedBitCount =
                prcReader.ReadUnsignedInteger("LastIntegerUsedBitCount");
            var memoryStream = new System.IO.MemoryStream(pRCCompressedTextureParameter.BinaryData);
            pRCCompressedTextureParameter.m_oBinaryReader = new System.IO.BinaryReader(
                memoryStream);
            // The references and the fields after them come from prcReader, not from the bit
            // buffer. They must be read in this order to stay aligned with the stream.
            pRCCompressedTextureParameter.ReferenceCount = prcReader.ReadUnsignedInteger(
                "ReferenceCount");
            var references = new System.Collections.Generic.List<uint>();
            for (long j = 0; j < pRCCompressedTextureParameter.ReferenceCount; j++)
            {
                references.Add(
                    prcReader.ReadNumberOfBitsThenUnsignedInteger());
            }
            pRCCompressedTextureParameter.References = references.ToArray();
            prcReader.WriteString("read " + pRCCompressedTextureParameter.ReferenceCount
                + " references");
            pRCCompressedTextureParameter.ParametersTolerance =
                prcReader.ReadDouble("ParametersTolerance");
            uint num = prcReader.ReadUnsignedInteger("ParameterArraySize");
            var parameters = new System.Collections.Generic.List<float>();
            for (long k = 0; k < num; k++)
            {
                parameters.Add(prcReader.ReadFloatAsBytes());
            }
            pRCCompressedTextureParameter.Parameters = parameters.ToArray();
            prcReader.Dedent("CompressedTextureParameter");
            return pRCCompressedTextureParameter;
        }
    }
}
