/*
 * Plain value holder grouping a type code, a bit count, a bit pattern and a PRCDouble; a Type of
 * -1 marks an empty entry, which IsEmpty tests.
 */
using System;

namespace Mirilix.PRC.Types.Double
{
    public struct PRCCodageOfFrequentDoubleOrExponent
    {
        public Int16 Type;
        public Int16 NumberOfBits;
        public UInt32 Bits;
        public PRCDouble u2uod;

        public PRCCodageOfFrequentDoubleOrExponent(Int16 type, Int16 numberOfBits, UInt32 bits, PRCDouble u2)
        {
            this.Type = type;
            this.NumberOfBits = numberOfBits;
            this.Bits = bits;
            this.u2uod = u2;
        }

        public bool IsEmpty()
        {
            if (this.Type == -1)
                return true;
            else
                return false;
        }
    }
}
