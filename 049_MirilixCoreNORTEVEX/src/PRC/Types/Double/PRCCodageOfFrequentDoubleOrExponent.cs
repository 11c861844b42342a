/*
 * Carries one entry of a coding record: a type code, a bit count, the raw bits and an associated
 * PRCDouble. Type -1 marks an empty entry, which IsEmpty tests; a default struct value has Type 0
 * and so is not empty.
 */
#region Includes
using System;
#endregion


namespace Mirilix.Core.NORTEVEX.PRC.Types.Double
{
    public struct PRCCodageOfFrequentDoubleOrExponent
    {
        public PRCCodageOfFrequentDoubleOrExponent(short type, short numberOfBits, uint bits, PRCDouble u2)
        {
            Type = type;
            NumberOfBits = numberOfBits;
            Bits = bits;
            this.u2uod = u2;
        }

        /// <summary>
        /// 0 if doublevalue
        /// </summary>
        public short Type;

        public short NumberOfBits;
        public UInt32 Bits;
        public PRCDouble u2uod;

        public bool IsEmpty()
        {
            if (Type == (-1))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

    }
}
