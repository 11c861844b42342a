/*
 * Decodes integers from a JBIG2 arithmetic-coded stream by driving the given DecoderArithmetic one
 * bit at a time. Each integer type name selects its own pair of context lookup dictionaries from
 * that decoder, so each kind of value adapts its probabilities separately. DecodeInt reads a sign
 * bit, then a prefix that picks a range, then the value bits. DecodeIntIAID instead reads a fixed
 * number of bits, using the bits read so far as the context.
 */
using System.Collections.Generic;
using System.Linq;

namespace DradeZa.PDFTypes.Filters.JBIG2.Decoders.Arithmetic
{
    public class DecoderIntegerArithmetic
    {
        private DecoderArithmetic arithmeticDecoder;

        public DecoderIntegerArithmetic(DecoderArithmetic pArithmetic)
        {
            this.arithmeticDecoder = pArithmetic;
        }

        public void DecodeIntIAID(int pSBSymCodeLen, out int pValue)
        {
            int PREV = 1;
            int mask = 0;

            // The mask holds pSBSymCodeLen + 1 ones, so the leading 1 of PREV plus every decoded
            // bit stays in the context; for length 3 the mask is 15.
            for (int it = 0; it < pSBSymCodeLen + 1; it++)
            {
                mask = (mask << 1) | 1;
            }

            Dictionary<int, int> ILookup = arithmeticDecoder.GetILookup("IAID");
            Dictionary<int, int> MpsLookup = arithmeticDecoder.GetMpsLookup("IAID");

            for (int it = 0; it < pSBSymCodeLen; it++)
            {
                int context = PREV & mask;

                bool result = arithmeticDecoder.Decode(ILookup, MpsLookup, context);
                int decodedBit = result ? 1 : 0;

                PREV = (PREV << 1) | decodedBit;
            }

            // PREV started at 1, so after n bits it has a leading 1 at bit n. Subtracting 2^n
            // removes it: with n = 3 and bits 101, PREV is 13, offset 8, value 5.
            int offset = 1;
            for (int it = 0; it < pSBSymCodeLen; it++)
            {
                offset *= 2;
            }

            PREV = PREV - offset;

            pValue = PREV;

        }

        public bool DecodeInt(string pType, out int pValue)
        {
            int PREV = 1;

            int bitSign = ReadBit(pType, ref PREV);
            int bit = 0;
            int it = 0;
            // Counts prefix bits read until the first 0, capped at five; it then picks the range.
            do
            {
                bit = ReadBit(pType, ref PREV);
                it++;
            }
            while (bit != 0 && it != 5);

            int offset = 0;
            int bitCount = 0;
            switch (it)
            {
                case 1:
                    offset = 0;
                    bitCount = 2;
                    break;
                case 2:
                    offset = 4;
                    bitCount = 4;
                    break;
                case 3:
                    offset = 20;
                    bitCount = 6;
                    break;
                case 4:
                    offset = 84;
                    bitCount = 8;
                    break;
                case 5:
                    // Five prefix bits all 1 select the widest range; a 0 as the fifth bit selects
                    // the 12-bit range. Example: prefix 1,1,0 gives it = 3, so 6 bits follow; bits
                    // 000101 give 5 + 20 = 25.
                    if (bit==1)
                    {
                        offset = 4436;
                        bitCount = 32;
                    }else
                    {
                        offset = 340;
                        bitCount = 12;
                    }
                    break;
                default:
                    break;
            }

            pValue = 0;
            for (it = 0; it < bitCount; it++)
	        {
		        bit = ReadBit(pType, ref PREV);
                pValue = (pValue << 1) | bit;
	        }

            pValue = pValue + offset;

            if (bitSign == 1)
            {
                pValue = pValue * (-1);
            }

            // A negative sign with magnitude zero is the out-of-band result, signalled by
            // returning true.
            return bitSign == 1 && pValue == 0;
        }

        private int ReadBit(string pType, ref int PREV)
        {
            Dictionary<int, int> ILookup = arithmeticDecoder.GetILookup(pType);
            Dictionary<int, int> MpsLookup = arithmeticDecoder.GetMpsLookup(pType);

            bool result = arithmeticDecoder.Decode(ILookup, MpsLookup, PREV);
            int decodedBit = result ? 1 : 0;

            // Once PREV reaches 256, bit 8 is forced on and only the low nine bits are kept.
            // Example: PREV 300 with bit 1 becomes 601, masked to 89, then 345.
            if (PREV < 256)
            {
                PREV = (PREV << 1) | decodedBit;
            }
            else
            {
                PREV = (((PREV << 1) | decodedBit) & 511) | 256;
            }
            return decodedBit;
        }
    }
}
