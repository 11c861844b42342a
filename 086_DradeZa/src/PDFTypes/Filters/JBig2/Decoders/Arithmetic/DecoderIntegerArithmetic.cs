/*
 * Decodes multi-bit integers and symbol IDs by calling the shared DecoderArithmetic once per bit.
 * Each value type keeps its own context store, keyed by its prefix string, and the context for
 * each bit is built from the bits decoded before it.
 */
using System;
using System.Collections.Generic;

namespace DradeZa.PDFTypes.Filters.JBIG2.Decoders.Arithmetic
{
    public class DecoderIntegerArithmetic
    {
        private DecoderArithmetic m_oArithmetic;

        /// <summary>
        /// 6.2.5.7 Decoding Procedure for Arithmetic Integer Decoding
        /// </summary>
        /// <param name="pArithmetic"></param>
        public DecoderIntegerArithmetic(DecoderArithmetic pArithmetic)
        {
            m_oArithmetic = pArithmetic;
        }

        /// <summary>
        /// 6.3.5.7 Decoding an IAID  ID Decoding Procedure where: SBSYMCODELEN = pSBSymCodeLen
        /// </summary>
        /// <param name="pSBSymCodeLen"></param>
        /// <param name="pValue"></param>
        public void DecodeIntIAID(Int32 pSBSymCodeLen, out Int32 pValue)
        {
            // Decodes pSBSymCodeLen bits most significant first, with a context that starts at 1
            // and gains one decoded bit each step. For length 3 and bits 1,0,1, the context goes
            // 1, 3, 6, 13.
            Int32 iCX = 0x0001; //The CX context is reinitialized before decoding each symbol ID.
            Int32 iIAID = 0x0000;
            for (Int32 i = 0; i < pSBSymCodeLen + 1; i++)
            {
                iIAID = (iIAID << 0x0001) | 0x0001;
            }

            Dictionary<Int32, Int32> oILookup = m_oArithmetic.GetILookup("IAID");
            Dictionary<Int32, Int32> oMpsLookup = m_oArithmetic.GetMpsLookup("IAID");

            // Every symbol ID shares the "IAID" store, so its contexts keep adapting across calls.
            for (Int32 i = 0; i < pSBSymCodeLen; i++)
            {
                Int32 iCurBitOffset = iCX & iIAID; 
                Boolean bDecoded = m_oArithmetic.Decode(oILookup, oMpsLookup, iCurBitOffset);
                Int32 iBit = bDecoded ? 0x01 : 0x00;
                iCX = (iCX << 0x0001) | iBit;
            }

            // i2 is 2 to the power pSBSymCodeLen, which removes the leading 1. In the example, 13
            // - 8 = 5.
            Int32 i2 = 0x0001;
            for (Int32 i = 0; i < pSBSymCodeLen; i++)
            {
                i2 *= 2;
            }
            iCX -= i2;

            pValue = iCX;
        }

        /// <summary>
        /// 6.2.5.7 Decoding an integer
        /// </summary>
        /// <param name="pType"></param>
        /// <param name="pValue"></param>
        /// <returns>OOB flag is returned</returns>
        public bool DecodeInt(String pType, out Int32 pValue) 
        {
            // The sign is the first decoded bit. Every bit, including the sign and prefix bits, is
            // shifted into the same context in iPrev, which starts at 1.
            Int32 iPrev = 1;
            Int32 iSign = DecodeBit(pType, ref iPrev);

            Int32 iPreviousBitCount = 0;
            Int32 iCurrentBit = 0;

            // Counts prefix bits, stopping at the first 0 or after five bits. The count selects
            // the width of the payload and its starting offset.
            while (true) 
            {
                iCurrentBit = DecodeBit(pType, ref iPrev);

                iPreviousBitCount += 1;

                if (iCurrentBit == 0 || iPreviousBitCount == 5)
                {
                    break;
                }
            }

            Int32 offset = 0;
            Int32 bitsToDecode = 0;

            // Each offset is the previous one plus the size of the previous range: 0+4=4, 4+16=20,
            // 20+64=84, 84+256=340, 340+4096=4436. For example, prefix 1,0 (count 2) followed by
            // payload 0101 gives 4 + 5 = 9.
            switch (iPreviousBitCount)
            {
                case 1:
                    offset = 0;
                    bitsToDecode = 2;
                    break;
                case 2:
                    offset = 4;
                    bitsToDecode = 4;
                    break;
                case 3:
                    offset = 20;
                    bitsToDecode = 6;
                    break;
                case 4:
                    offset = 84;
                    bitsToDecode = 8;
                    break;
                case 5:
                    if (iCurrentBit == 1)
                    {
                        offset = 4436;
                        bitsToDecode = 32;
                    }
                    else
                    {
                        offset = 340;
                        bitsToDecode = 12;
                    }
                    break;
            }

            Int32 iValue = 0;
            for (Int32 i = 0; i < bitsToDecode; i++)
            {
                iCurrentBit = DecodeBit(pType, ref iPrev);
                iValue = (iValue << 1) | iCurrentBit;
            }

            iValue = iValue + offset;
            if (iSign == 1) 
            {
                iValue = iValue * -1;
            }

            pValue = iValue;
            // A negative zero reports the out-of-band condition. It can only come from a first
            // prefix bit of 0 with payload 00 and the sign set; pValue is then 0.
            return ((iSign == 1) && (iValue == 0));
        }

        #region DecodeBit
        /// <param name="pType"></param>
        /// <param name="pPrev"></param>
        private Int32 DecodeBit(String pType, ref Int32 pPrev)
        {
            Dictionary<Int32, Int32> oILookup = m_oArithmetic.GetILookup(pType);
            Dictionary<Int32, Int32> oMpsLookup = m_oArithmetic.GetMpsLookup(pType);

            Boolean bDecoded = m_oArithmetic.Decode(oILookup, oMpsLookup, pPrev);
            Int32 iBit = bDecoded ? 0x01 : 0x00;

            // Below 256 the bit is simply appended. After that only the low 9 bits are kept, with
            // bit 8 forced on. For example, 300 with bit 1 gives (601 & 511) | 256 = 345.
            if (pPrev < 256)
            {
                pPrev = (pPrev << 1) | iBit;
            }
            else
            {
                pPrev = (((pPrev << 1) | iBit) & 511) | 256;
            }

            return iBit;
        }
        #endregion
    }
}
