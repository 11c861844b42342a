/*
 * Keeps an adaptive frequency histogram for each context from 1 to 1024 and answers the frequency
 * queries that WriteSymbol in BitStreamWrite makes before each encoded symbol. Symbol 0 is the
 * escape, and every new histogram starts with it counted once. AddSymbol grows a context's arrays
 * on demand and halves all counts once the total reaches 0x1FFF. When a caller passes
 * pContextValid false, the Get methods describe a uniform range computed from their arguments
 * instead.
 */
using Mirilix.Core.NORTEVEX.U3D.Blocks.Compression;
using System;
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks.Compression
{
    public class ContextManager
    {
        /// <summary>
        /// For each context, m_oSymbolCount[c][s] is the count of symbol s, and
        /// m_oCumulativeCount[c][i] is the sum of counts for all symbols at or above i, so index 0
        /// holds the context's total.
        /// </summary>
        private ushort[][] m_oSymbolCount;
        private ushort[][] m_oCumulativeCount;

        private const uint Elephant = 0x1FFF;							/// A limit to the size a frequency will normally achieve
        private const uint MaximumSymbolInHistogram = 65536;			/// Limiting the maximum size in the histogram
        private const uint ArraySizelncr = 32;							/// The number of symbols added each time histogram needs to be increased
        

        //*************************************************************************
        // Constructor \ destructor
        //*************************************************************************
        public ContextManager()
        {
            // There is one slot per context, so contexts 1 to 1024 index directly. Each context's
            // arrays are allocated only when AddSymbol first sees that context.
            m_oSymbolCount				= new ushort[ 1024+1 ][ ];
            m_oCumulativeCount	        = new ushort[ 1024+1 ][ ];                
        }
        //*************************************************************************
        // Method Name : AddSymbol
        /// <summary> Adds a symbol in the histogram or give it a greater 
        ///           importance (frequency)</summary>
        //*************************************************************************
        public void AddSymbol( uint context, uint symbol )
        {
            // Context 0, contexts above 1024 and symbols of 65536 or more are ignored, and all
            // counts stay unchanged.
            if( context <= 1024U && context != 0 &&symbol < MaximumSymbolInHistogram )
            {
                ushort [] pLocalCumulativeCount;
                ushort [] pLocalSymbolCount;

                pLocalCumulativeCount = m_oCumulativeCount[(int) context];
                pLocalSymbolCount = m_oSymbolCount[(int) context];

                // size of the arrays are incremented
                if( pLocalCumulativeCount == null || pLocalCumulativeCount.Length <= symbol )
                {
                    // The arrays grow to symbol + 32 entries and the existing counts are copied
                    // across. A context seen for the first time instead gets its escape count
                    // seeded to 1 in both arrays.
                    pLocalCumulativeCount = new ushort[symbol + ArraySizelncr];
                    pLocalSymbolCount = new ushort[symbol + ArraySizelncr];

                    if( pLocalCumulativeCount != null && pLocalSymbolCount != null )
                    {
                        if( m_oCumulativeCount[(int) context] == null )
                        {								
                            m_oCumulativeCount[(int) context] = pLocalCumulativeCount;
                            m_oCumulativeCount[(int) context][(int) 0] = 1; 
                            m_oSymbolCount[(int) context] = pLocalSymbolCount;
                            m_oSymbolCount[(int) context][(int) 0] = 1;   
                                
                        }
                        else
                        {
                            m_oCumulativeCount[(int) context].CopyTo(pLocalCumulativeCount, 0);
                            m_oSymbolCount[(int) context].CopyTo(pLocalSymbolCount, 0);
                        }
                    }

                    m_oCumulativeCount[(int) context] = pLocalCumulativeCount;
                    m_oSymbolCount[(int) context] = pLocalSymbolCount;
                }


                // escape frequency is too big
                if(pLocalCumulativeCount[0] >= Elephant )
                {	
                    int count;
                    ushort acc = 0;			// a counter of all the frequencies that are accumulated

                        count = pLocalCumulativeCount.Length;
                    
                    // Every count is halved, rounding down, and the cumulative sums are rebuilt
                    // from the highest symbol downward; the escape then gets one extra count. For
                    // example, counts [1, 3, 0] become [0, 1, 0] and end as [1, 1, 0] with total
                    // 2. Symbols whose count was 1 fall to 0.
                    for ( int i = count - 1; i >= 0; i-- )
                    {
                        // frequencies are divided by 2, i.e. scaled
                        pLocalSymbolCount[i] >>= 1;
                        acc = (ushort) (acc + pLocalSymbolCount[i]);
                        pLocalCumulativeCount[i] = acc;
                    }

                    pLocalSymbolCount[0]++;    // escape count =1
                    pLocalCumulativeCount[0]++;
                }
                // The symbol's own count goes up, and so does the cumulative entry of every index
                // at or below it. For example, a first AddSymbol(c, 3) leaves counts [1, 0, 0, 1]
                // and cumulative [2, 1, 1, 1].
                pLocalSymbolCount[symbol]++;
                
                for( int i = 0; i <=symbol; i++ )
                {
                    pLocalCumulativeCount[i]++;   // updating the cumulative frequency table
                }
            }
        }

        //*************************************************************************
        // Method Name : GetSymbolFrequency
        //*************************************************************************
        public uint GetSymbolFrequency(bool pContextValid, uint context, uint symbol)
        {
            // A symbol past the array, or one in an unseen context, gets 1 if it is the escape and
            // 0 otherwise, which makes WriteSymbol fall back to the escape. With pContextValid
            // false, every symbol has frequency 1.
            if (pContextValid)
            {
                if (m_oSymbolCount[(int)context] != null && symbol < m_oSymbolCount[(int)context].Length)
                {
                    return m_oSymbolCount[(int)context][(int)symbol];
                }
                else if (symbol == 0)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 1;
            }
        }

        //*************************************************************************
        // Method Name : GetCumulativeSymbolFrequency
        //*************************************************************************
        public uint GetCumulativeSymbolFrequency(bool pContextValid, uint context, uint symbol)
        {
            // The result is the total count of the symbols below this one, found as index 0 minus
            // the entry at symbol. After the example above, symbol 3 gets 2 - 1 = 1. With
            // pContextValid false it returns symbol - 1, so value v, which WriteSymbol shifts to v
            // + 1, starts at v.
            if (pContextValid)
            {
                if (m_oCumulativeCount[(int)context] != null)
                {
                    if (symbol < m_oCumulativeCount[(int)context].Length)
                    {
                        return (uint)(m_oCumulativeCount[(int)context][(int)0]) - (uint)(m_oCumulativeCount[(int)context][(int)symbol]);
                    }
                    else
                    {
                        return m_oCumulativeCount[(int)context][(int)0];
                    }
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return symbol - 1;
            }
        }

        //*************************************************************************
        // Method Name : GetTotalSymbolFrequency
        //*************************************************************************
        public uint GetTotalSymbolFrequency( bool pContextValid, uint context )
        {
            // An unseen context has total 1, because only the escape exists. With pContextValid
            // false, context 0 spans 256 values and any other context spans context - 1024 values,
            // so 1124 spans 100.
            if( pContextValid )
            {
                if( m_oCumulativeCount[ (int) context] != null )
                {
                    return m_oCumulativeCount[ (int) context][ 0 ];
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                if( context == 0 )
                {
                    return 256;
                }
                else
                {
                    return (uint) (context - 1024);
                }
            }
        }

        //*************************************************************************
        // Method Name : GetSymbolFromFrequency
        //*************************************************************************
        public uint GetSymbolFromFrequency( bool pContextValid, uint context, uint symbolFrequency)
        {
            // The binary search narrows bot and top by comparing the cumulative frequency at the
            // midpoint with symbolFrequency, then steps back one symbol if the one at bot is
            // already above it. An unseen context, a frequency of 0, or a frequency above the
            // total yields 0, the escape. With pContextValid false it returns symbolFrequency + 1.
            if (pContextValid)
            {
                if (m_oCumulativeCount[(int)context] != null && symbolFrequency != 0 && m_oCumulativeCount[(int)context][0] >= symbolFrequency)
                {

                    uint bot = 0;
                    uint top = (uint)(m_oCumulativeCount[(int)context].Length - 1);
                    uint m;

                    // binary search
                    if (top == uint.MaxValue)
                    {
                        return 0;
                    }
                    while (bot < top)
                    {
                        m = bot + (top - bot) / 2;

                        if (GetCumulativeSymbolFrequency(pContextValid, context, m) <= symbolFrequency)
                        {
                            bot = m + 1;
                        }
                        else
                        {
                            top = m - 1;
                        }
                    }

                    if (bot > 0)
                    {
                        if (GetCumulativeSymbolFrequency(pContextValid, context, bot) > symbolFrequency)
                        {
                            bot--;
                        }
                    }

                    return bot;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return symbolFrequency + 1;
            }
        }
    }
}
