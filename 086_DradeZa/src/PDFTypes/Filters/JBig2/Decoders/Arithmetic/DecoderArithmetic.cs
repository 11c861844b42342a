/*
 * Decodes binary decisions from a JBIG2Stream with an adaptive arithmetic decoder. InitDec primes
 * the registers from the first bytes. Each Decode or DecodeFixedSize call then reads a context's
 * probability state and most-probable bit, narrows the interval A against the code register C,
 * moves the context along the Qe table and renormalises, and Renormd pulls bytes in through
 * ByteIn. Context state lives in per-prefix stores, dictionaries for Decode and fixed-size byte
 * arrays for DecodeFixedSize, shared by every caller using the same prefix until Clear or ClearAll
 * drops them. Register state is per instance, so calls must follow the stream's bit order.
 */
using System;
using System.Collections.Generic;

namespace DradeZa.PDFTypes.Filters.JBIG2.Decoders.Arithmetic
{
    public class DecoderArithmetic
    {
#pragma warning disable 1591
        class Constants
        {
            /// <summary>
            /// Bit 15 of A: while it is clear, the interval is too small and Renormd keeps doubling
            /// it.
            /// </summary>
            internal const UInt32 SHIFT_BIT_15 = 0x8000;

            /// <summary>
            /// Added to C in place of a data byte when a 0xFF byte is followed by a byte above
            /// 0x8F.
            /// </summary>
            internal const UInt32 VALUE_65280 = 0xFF00; 
        }
#pragma warning restore 1591

        /// <summary>
        /// One probability state: VALUE is subtracted from A, NMPS and NLPS are the next state
        /// indices after a most-probable or least-probable decision, and SWITCH flips the context's
        /// most-probable bit on a least-probable decision.
        /// </summary>
        private struct Qe_Value
        {
            public UInt32 VALUE;
            public Byte NMPS;
            public Byte NLPS;
            public Boolean SWITCH;

            public Qe_Value(UInt32 pValue, Byte pNMPS, Byte pNLPS, Boolean pSWITCH)
            {
                VALUE = pValue;
                NMPS = pNMPS;
                NLPS = pNLPS;
                SWITCH = pSWITCH;
            }
        }

        private JBIG2Stream m_oJBIG2Stream;
        /// <summary>
        /// Code register. Its bits above 16 are compared with the current state's VALUE, and new
        /// bytes enter from below through ByteIn.
        /// </summary>
        private UInt32 m_iC;
        /// <summary>
        /// Number of shifts left before ByteIn must supply another byte.
        /// </summary>
        private UInt32 m_iCT;
        /// <summary>
        /// Interval register. It starts at 0x8000 and is kept with bit 15 set between decisions by
        /// Renormd.
        /// </summary>
        private UInt32 m_iA;
        /// <summary>
        /// Last byte read. ByteIn checks it for 0xFF to decide how the next byte is merged.
        /// </summary>
        private Byte m_iB;
        /// <summary>
        /// Context states per prefix, as maps from context index to state index and to
        /// most-probable bit. A missing entry counts as 0.
        /// </summary>
        private Dictionary<String, Dictionary<Int32, Int32>> m_oI;
        private Dictionary<String, Dictionary<Int32, Int32>> m_oMPS;

        /// <summary>
        /// Array form of the same state for DecodeFixedSize. Fresh arrays are zero, so every
        /// context starts in state 0 with a most-probable bit of 0.
        /// </summary>
        private Dictionary<String, Byte[]> m_oI2;
        private Dictionary<String, Byte[]> m_oMPS2;

        /// <summary>
        /// Transition table indexed by a context's state. Each decision moves the context to the
        /// NMPS or NLPS row it names.
        /// </summary>
        private static Qe_Value[] Qe = new Qe_Value[] 
        { new Qe_Value(0x5601, 1, 1, true), new Qe_Value(0x3401, 2, 6, false), new Qe_Value(0x1801, 3, 9, false), new Qe_Value(0x0AC1, 4, 12, false), new Qe_Value(0x0521, 5, 29, false), new Qe_Value(0x0221, 38, 33, false),
          new Qe_Value(0x5601, 7, 6, true), new Qe_Value(0x5401, 8, 14, false), new Qe_Value(0x4801, 9, 14, false), new Qe_Value(0x3801, 10, 14, false), new Qe_Value(0x3001, 11, 17, false), new Qe_Value(0x2401, 12, 18, false), new Qe_Value(0x1C01, 13, 20, false), new Qe_Value(0x1601, 29, 21, false), 
          new Qe_Value(0x5601, 15, 14, true), new Qe_Value(0x5401, 16, 14, false), new Qe_Value(0x5101, 17, 15, false), new Qe_Value(0x4801, 18, 16, false), new Qe_Value(0x3801, 19, 17, false), new Qe_Value(0x3401, 20, 18, false), new Qe_Value(0x3001, 21, 19, false), new Qe_Value(0x2801, 22, 19, false), new Qe_Value(0x2401, 23, 20, false), new Qe_Value(0x2201, 24, 21, false), new Qe_Value(0x1C01, 25, 22, false), new Qe_Value(0x1801, 26, 23, false), new Qe_Value(0x1601, 27, 24, false), new Qe_Value(0x1401, 28, 25, false), new Qe_Value(0x1201, 29, 26, false), new Qe_Value(0x1101, 30, 27, false), new Qe_Value(0x0AC1, 31, 28, false), new Qe_Value(0x09C1, 32, 29, false), new Qe_Value(0x08A1, 33, 30, false), new Qe_Value(0x0521, 34, 31, false), new Qe_Value(0x0441, 35, 32, false), new Qe_Value(0x02A1, 36, 33, false), new Qe_Value(0x0221, 37, 34, false), new Qe_Value(0x0141, 38, 35, false), new Qe_Value(0x0111, 39, 36, false), new Qe_Value(0x0085, 40, 37, false), new Qe_Value(0x0049, 41, 38, false), new Qe_Value(0x0025, 42, 39, false), new Qe_Value(0x0015, 43, 40, false), new Qe_Value(0x0009, 44, 41, false), new Qe_Value(0x0005, 45, 42, false), new Qe_Value(0x0001, 45, 43, false), new Qe_Value(0x5601, 46, 46, false) 
        };

        /// <summary>
        /// 6.2.5.7 Decoding Procedure for Arithmetic Integer Decoding
        /// </summary>
        /// <param name="pJBIG2Stream"></param>
        public DecoderArithmetic(JBIG2Stream pJBIG2Stream)
        {
            // The registers start at zero, so InitDec must run before the first Decode or
            // DecodeFixedSize.
            m_oJBIG2Stream = pJBIG2Stream;
            m_oI = new Dictionary<String, Dictionary<Int32, Int32>>();
            m_oMPS = new Dictionary<String, Dictionary<Int32, Int32>>();

            m_oI2 = new Dictionary<String, Byte[]>();
            m_oMPS2 = new Dictionary<String, Byte[]>();
        }

        public Dictionary<Int32, Int32> GetILookup(String pCXPrefix)
        {
            // State is created lazily and returned by reference, so every caller using the same
            // prefix updates the same contexts.
            if (!m_oI.ContainsKey(pCXPrefix))
            {
                m_oI[pCXPrefix] = new Dictionary<Int32, Int32>();
            }

            return m_oI[pCXPrefix];
        }

        public Dictionary<Int32, Int32> GetMpsLookup(String pCXPrefix)
        {
            if (!m_oMPS.ContainsKey(pCXPrefix))
            {
                m_oMPS[pCXPrefix] = new Dictionary<Int32, Int32>();
            }

            return m_oMPS[pCXPrefix];
        }

        /// <summary>
        /// [I2] (w/o initialization)
        /// </summary>
        /// <param name="pCXPrefix"></param>
        /// <returns></returns>
        public Byte[] GetILookup2(String pCXPrefix, Int32 pSize)
        {
            // pSize is used only when the prefix is first created. Later calls return the existing
            // array even if they pass a different size.
            if (!m_oI2.ContainsKey(pCXPrefix))
            {
                m_oI2[pCXPrefix] = new Byte[pSize];
            }

            return m_oI2[pCXPrefix];
        }

        /// <summary>
        /// [MPS2]
        /// </summary>
        /// <param name="pCXPrefix"></param>
        /// <returns></returns>
        public Byte[] GetMpsLookup2(String pCXPrefix, Int32 pSize)
        {
            if (!m_oMPS2.ContainsKey(pCXPrefix))
            {
                m_oMPS2[pCXPrefix] = new Byte[pSize];
            }

            return m_oMPS2[pCXPrefix];
        }

        #region B
        public Byte B
        {
            get { return m_iB; }
        }
        #endregion

        #region DecodeFixedSize
        /// <summary>
        /// Same decision procedure as Decode, but with state in byte arrays indexed directly by
        /// context; both arrays are updated in place.
        /// </summary>
        public Boolean DecodeFixedSize(Byte[] pILookup, Byte[] pMpsLookup, Int32 pCSValue)
        {
            //always set to 0, they are all initializted eventually, so no need to check if Contains
            Byte iI = pILookup[pCSValue];
            // pCSValue must be below the length the arrays were created with, or the indexing
            // throws.
            Byte iMps = pMpsLookup[pCSValue];

            Boolean bDecoded = false;

            //Start: DECODE

            Qe_Value stateFound = DecoderArithmetic.Qe[iI];
            UInt32 iQe = stateFound.VALUE;

            // For example, with A at 0x8000 and state 0 (VALUE 0x5601), A becomes 0x29FF.
            m_iA = m_iA - stateFound.VALUE;

            //Highorder bit C
            UInt32 iTemp = m_iC >> 16;

            // When C's high part is below Qe, A is reset to Qe in both inner cases. If the reduced
            // A was below Qe the result is the most-probable bit; otherwise it is the inverse,
            // possibly flipping the context's bit. Renormd always follows.
            if (iTemp < iQe)
            {
                //MPS_EXCHANGE

  
                if (m_iA < iQe)
                {
                    m_iA = iQe;
                    bDecoded = (iMps == 1);
                    pILookup[pCSValue] = stateFound.NMPS;
                }
                else
                {
                    Byte x = (Byte)(1 - iMps);
                    m_iA = iQe;
                    bDecoded = (x == 1);
                    if (stateFound.SWITCH)
                    {
                        pMpsLookup[pCSValue] = x;
                    }
                    pILookup[pCSValue] = stateFound.NLPS;
                }

                Renormd();
            }
            else
            {
                // Otherwise Qe is removed from the high part and the low 16 bits of C are kept.
                iTemp -= iQe;
                iTemp <<= 16;

                m_iC = (m_iC & 0xFFFF);
                m_iC = (m_iC | iTemp); 

                // If A still has bit 15 set, the most-probable bit is returned with no state
                // change and no renormalisation. Otherwise A is compared with Qe. In the example
                // above, A = 0x29FF is below 0x5601, so the least-probable bit is returned.
                if ((m_iA & Constants.SHIFT_BIT_15) == 0)
                {
                    
                    if (m_iA < iQe)
                    {
                        Byte x = (Byte)(1 - iMps);
                        bDecoded = (x == 1);

                        if (stateFound.SWITCH)
                        {
                            pMpsLookup[pCSValue] = x;
                        }

                        pILookup[pCSValue] = stateFound.NLPS;
                    }
                    else
                    {
                        bDecoded = (iMps == 1);
                        pILookup[pCSValue] = stateFound.NMPS;
                    }

                    Renormd();
                }
                else
                {
                    bDecoded = (iMps == 1);
                }
            }

            //End: Decode Procedure

            return bDecoded;
        }
        #endregion 

        #region Decode
        /// <summary>
        /// Dictionary-backed version of DecodeFixedSize with the same branch structure. It suits
        /// context indices without a known upper bound, such as the integer decoder's prefix
        /// values.
        /// </summary>
        public Boolean Decode(Dictionary<Int32, Int32> pILookup, Dictionary<Int32, Int32> pMpsLookup, Int32 pCSValue)
        {
            Int32 iI = 0;
            Boolean bILookupValue = pILookup.TryGetValue(pCSValue, out iI);
            //Ensure (I|pCSValue) exists, so it can be updated later.
            if (!bILookupValue)
            {
                // TryGetValue leaves iI at 0 for a new context. Writing the 0 back makes the entry
                // exist before the state update below.
                pILookup[pCSValue] = 0;         
            }

            Int32 iMps = 0;
            Boolean bMpsLookupValue = pMpsLookup.TryGetValue(pCSValue, out iMps);
            //Ensure (MPS|pCSValue) exists, so it can be updated later.
            if (!bMpsLookupValue)
            {
                pMpsLookup[pCSValue] = 0;
            }

            Boolean bDecoded = false;

            //Start: DECODE

            UInt32 iQe = Qe[iI].VALUE;

            // A is unsigned, so this subtraction and the comparisons below work on UInt32 values.
            m_iA = m_iA - iQe;

            //Highorder bit C
            UInt32 iTemp = m_iC >> 16;

            if (iTemp < iQe)
            {
                //MPS_EXCHANGE
                if (m_iA < iQe)
                {
                    m_iA = iQe;
                    bDecoded = (iMps == 1);
                    pILookup[pCSValue] = (Int32)Qe[iI].NMPS;
                }
                else
                {
                    Int32 x = 1 - iMps;
                    m_iA = iQe;
                    bDecoded = (x == 1);
                    if (Qe[iI].SWITCH)
                    {
                        pMpsLookup[pCSValue] = x;
                    }
                    pILookup[pCSValue] = (Int32)Qe[iI].NLPS;
                }

                Renormd();
            }
            else
            {
                iTemp -= iQe;
                iTemp <<= 16;

                m_iC = (m_iC & 0xFFFF);
                m_iC = (m_iC | iTemp); 

                if ((m_iA & Constants.SHIFT_BIT_15) == 0)
                {
                    if (m_iA < iQe)
                    {
                        Int32 x = 1 - iMps;
                        bDecoded = (x == 1);
                        if (Qe[iI].SWITCH)
                        {
                            pMpsLookup[pCSValue] = x;
                        }
                        pILookup[pCSValue] = (Int32)Qe[iI].NLPS;
                    }
                    else
                    {
                        bDecoded = (iMps == 1);
                        pILookup[pCSValue] = (Int32)Qe[iI].NMPS;
                    }

                    Renormd();
                }
                else
                {
                    bDecoded = (iMps == 1);
                }
            }


            //End: Decode Procedure

            return bDecoded;
        }
        #endregion

        #region INITDEC
        /// <summary>
        /// 6.2.4 INITDEC
        /// </summary>
        public void InitDec()
        {
            // The first byte is stored in B before ByteIn runs, because ByteIn's 0xFF test looks
            // at the previous byte.
            m_iB = m_oJBIG2Stream.ReadByte();

            m_iC = ((UInt32)m_iB) << 16;

            ByteIn();

            // ByteIn has just set CT to 8, or 7 after a 0xFF, so subtracting 7 leaves 1 or 0
            // shifts before the next byte is needed.
            m_iC = m_iC << 7;
            m_iCT = m_iCT - 7;

            // A starts with only bit 15 set, which counts as already normalised.
            m_iA = 0x8000;
        }
        #endregion

        #region RENORMD
        /// <summary>
        /// 6.2.5.6 Renormalisation Procedure
        /// </summary>
        private void Renormd()
        {
            // Doubles A and C until A's bit 15 is set, fetching a byte each time CT reaches 0. For
            // example, A = 0x29FF takes two shifts (0x53FE, then 0xA7FC), and CT drops by 2.
            do
            {
                if (m_iCT == 0)
                {
                    ByteIn();
                }

                m_iA = m_iA << 1;
                m_iC = m_iC << 1;

                m_iCT = m_iCT - 1;
            } while ((m_iA & Constants.SHIFT_BIT_15) == 0);
        }
        #endregion

        #region BYTEIN
        /// <summary>
        /// 6.2.4.4 Disambiguating the compressed bit stream BYTEIN
        /// </summary>
        private void ByteIn()
        {
            // A byte following 0xFF is inspected first. Above 0x8F it is not consumed: 0xFF00 is
            // added, and the stream steps back so the same byte is read again next time. Otherwise
            // it is merged one bit higher, at bit 9, and only 7 shifts are allowed before the next
            // byte.
            if (m_iB == 0xFF)    
            {
                Byte iB1 = m_oJBIG2Stream.ReadByte();
                if (iB1 > 0x8F)
                {
                    m_iC = m_iC + Constants.VALUE_65280;
                    m_iCT = 8;
                    //Next Byte yielded a payload greater than 0x8F, need to step back to read it at the end of the data stream
                    m_oJBIG2Stream.Position = m_oJBIG2Stream.Position - 1;
                }
                else
                {
                    m_iB = iB1;
                    m_iC = m_iC + (((UInt32)m_iB) << 9);
                    m_iCT = 7;
                }
            }
            else
            {
                // The normal case reads one byte and adds it at bits 8-15; for example, 0x12 adds
                // 0x1200 to C.
                m_iB = m_oJBIG2Stream.ReadByte();
                m_iC = m_iC + ((UInt32)m_iB << 8);
                m_iCT = 8;
            }
        }
        #endregion

        #region Clear
        internal void Clear(String pCXPrefix)
        {
            // After removal, the next Get call for this prefix creates fresh state, so its
            // contexts restart at state 0 with a most-probable bit of 0.
            m_oI.Remove(pCXPrefix);
            m_oMPS.Remove(pCXPrefix);

            m_oI2.Remove(pCXPrefix);
            m_oMPS2.Remove(pCXPrefix);
        }
        #endregion

        #region ClearAll
        internal void ClearAll()
        {
            // Resets every prefix's contexts. The registers A, C, CT and B are left unchanged.
            m_oI.Clear();
            m_oMPS.Clear();

            m_oI2.Clear();
            m_oMPS2.Clear();
        }
        #endregion
    }
}
