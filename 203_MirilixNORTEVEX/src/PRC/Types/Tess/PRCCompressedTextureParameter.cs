/*
 * Reads a compressed texture parameter block: a bit-reversed byte buffer, a used-bit count, a list
 * of references, a tolerance and an array of float parameters. Read fills every field from the
 * PRCReader and wraps the byte buffer in a BinaryReader. ReadBool then pulls single bits from that
 * buffer, top bit first. Only instances produced by Read have that reader, because the public
 * constructor leaves it null.
 */
using System.IO;

namespace Mirilix.NORTEVEX.PRC.Types.Tess
{
    public class PRCCompressedTextureParameter
    {
        /// <summary>
        /// Cursor over BinaryData, set in Read and advanced by ReadBool.
        /// </summary>
        BinaryReader mBinaryReader;
        byte mnCurrentByte;
        /// <summary>
        /// Bits of mnCurrentByte not yet returned. Zero means the next ReadBool fetches a fresh
        /// byte.
        /// </summary>
        uint mnCurrentByteUnusedBits;
        uint muBinaryDataCount;
        byte[] mBinaryData;
        uint muLastIntegerUsedBitCount;
        uint muReferenceCount;
        uint[] mReferences;
        double mdParametersTolerance;
        float[] mdParameters;

        #region Public Properties

        public uint BinaryDataCount
        {
            get { return muBinaryDataCount; }
            private set { muBinaryDataCount = value; }
        }

        public byte[] BinaryData
        {
            get { return mBinaryData; }
            private set { mBinaryData = value; }
        }

        public uint LastIntegerUsedBitCount
        {
            get { return muLastIntegerUsedBitCount; }
            private set { muLastIntegerUsedBitCount = value; }
        }

        public uint ReferenceCount
        {
            get { return muReferenceCount; }
            private set { muReferenceCount = value; }
        }

        public uint[] References
        {
            get { return mReferences; }
            private set { mReferences = value; }
        }

        public double ParametersTolerance
        {
            get { return mdParametersTolerance; }
            private set { mdParametersTolerance = value; }
        }

        public float[] Parameters
        {
            get { return mdParameters; }
            private set { mdParameters = value; }
        }

        #endregion

        public PRCCompressedTextureParameter()
        {
            mBinaryReader = null;
        }

        #region Private Methods

        /// <summary>
        /// Returns the top bit of the current byte, then shifts the byte left so the next bit moves
        /// up, with the shift result truncated back to a byte. For 0xA0, the first three calls give
        /// true, false, true, and after eight calls a new byte is read.
        /// </summary>
        public bool ReadBool()
        {
            if (mnCurrentByteUnusedBits == 0)
            {
                // read in a new byte
                mnCurrentByte = mBinaryReader.ReadByte();
                mnCurrentByteUnusedBits = 8;
            }
            bool bRes = (mnCurrentByte >> 7 > 0);
            mnCurrentByte <<= 1;
            mnCurrentByteUnusedBits--;
            return bRes;
        }

        #endregion

        #region Public Methods

        internal static PRCCompressedTextureParameter Read(PRCReader pReader)
        {
            pReader.Indent("CompressedTextureParameter");

            PRCCompressedTextureParameter oRes = new PRCCompressedTextureParameter();
            // The stored count is multiplied by 4 to get a byte count, so a stored 3 means 12
            // bytes are read.
            oRes.BinaryDataCount = pReader.ReadUnsignedInteger("BinaryDataCount") * 4;
            oRes.BinaryData = new byte[oRes.BinaryDataCount];
            for (int i = 0; i < oRes.BinaryDataCount; ++i)
            {
                // Each byte passes through PRCReader.ReverseBits before storage, and ReadBool
                // later consumes the stored bits top bit first.
                oRes.BinaryData[i] = PRCReader.ReverseBits(pReader.ReadCharacter());
            }
            pReader.WriteString("read " + oRes.BinaryDataCount + " bytes");
            oRes.LastIntegerUsedBitCount = pReader.ReadUnsignedInteger("LastIntegerUsedBitCount");

            // read in the binary data
            MemoryStream memStream = new MemoryStream(oRes.BinaryData);
            // The stream is built only after BinaryData is fully filled, since the MemoryStream
            // wraps that same array.
            oRes.mBinaryReader = new BinaryReader(memStream);
            oRes.ReferenceCount = pReader.ReadUnsignedInteger("ReferenceCount");
            oRes.References = new uint[oRes.ReferenceCount];
            for (int i = 0; i < oRes.ReferenceCount; ++i)
            {
                oRes.References[i] = pReader.ReadNumberOfBitsThenUnsignedInteger();
            }
            pReader.WriteString("read " + oRes.ReferenceCount + " references");
            oRes.ParametersTolerance = pReader.ReadDouble("ParametersTolerance");
            uint uParametersCount = pReader.ReadUnsignedInteger("ParameterArraySize");
            oRes.Parameters = new float[uParametersCount];
            // Parameters are stored as floats even though the tolerance read just before is a
            // double.
            for (int i = 0; i < uParametersCount; ++i)
            {
                oRes.Parameters[i] = pReader.ReadFloatAsBytes();
            }

            pReader.Dedent("CompressedTextureParameter");
            return oRes;
        }

        #endregion
    }
}
