/*
 * Keeps one adaptive frequency table per context for an arithmetic coder. AddSymbol creates,
 * grows, rescales and updates a context's tables, and the Get methods answer the coder's queries:
 * one symbol's count, the count below a symbol, the total, and the symbol for a given cumulative
 * count. When the caller passes pContextValid false, every query returns fixed values instead, so
 * no table is touched. The cumulative array is stored back to front: index i holds the sum of
 * counts for all symbols at or above i, so index 0 is the context total.
 */
using System;

namespace Mirilix.NORTEVEX.U3D.Blocks.Compression
{
	/// <summary>
	/// Maintains data for adaptive probability models
	/// </summary>
	public class ContextManager
	{
		// Symbol Counts for each of the contexts
		private ushort[][]  m_c2DCummulativeFreqs;
		/// <summary>
		/// Count per symbol, indexed the same way as the cumulative array; symbol 0 starts at 1.
		/// </summary>
		private ushort[][]  m_c2DFreqs;

		public ContextManager()
		{
			m_c2DFreqs = new ushort[1 + (int) U3DConstants.StaticFull][];
			m_c2DCummulativeFreqs = new ushort[1 + (int) U3DConstants.StaticFull][];
		}

		public void AddSymbol(uint context, uint symbol)
		{
			if (context <= U3DConstants.StaticFull && context != U3DConstants.Context8 && symbol < 0x10000)
			{
				ushort[] cumFreq = m_c2DCummulativeFreqs[context];
				ushort[] freq = m_c2DFreqs[context];
				// A missing table or a symbol past its end reallocates both arrays at symbol + 32
				// entries, copying old counts in. For example, the first AddSymbol(c, 3) makes
				// arrays of 35 entries with freq[0] and cum[0] set to 1.
				if (cumFreq == null || cumFreq.Length <= symbol)
				{
					cumFreq = new ushort[symbol + 32];
					freq = new ushort[symbol + 32];

					if (cumFreq != null && freq != null)
					{
						// if new array
						if (m_c2DCummulativeFreqs[context] == null)
						{
							m_c2DCummulativeFreqs[context] = cumFreq;
							m_c2DCummulativeFreqs[context][0] = 1;

							m_c2DFreqs[context] = freq;
							m_c2DFreqs[context][0] = 1;
						}
						else // replace value in context map
						{
							m_c2DCummulativeFreqs[context].CopyTo(cumFreq, 0);
							m_c2DFreqs[context].CopyTo(freq, 0);
						}
					}

					m_c2DCummulativeFreqs[context] = cumFreq;
					m_c2DFreqs[context] = freq;
				}

				// Once the total reaches 0x1FFF, every count is halved and the cumulative array
				// rebuilt from the top down, then symbol 0 gets 1 added back. This keeps totals
				// within ushort range.
				if (cumFreq[0] >= 0x1FFF)
				{
					int length = (int)cumFreq.Length;

					ushort runningTotal = 0;
					for (int i = length - 1; i >= 0; i--)
					{
						// halve the frequency
						// add half frequency to the running values
						// assign cumulative freq table
						freq[i] >>= 1; // freq[i] /= 2;
						runningTotal += freq[i];
						cumFreq[i] = runningTotal;
					}

					freq[0]++;
					cumFreq[0]++;
				}

				freq[symbol]++;

				// Adds one to every cumulative entry at or below the symbol, keeping the "sum at
				// or above i" layout. After the first AddSymbol(c, 3): cum[0] = 2 and cum[1..3] =
				// 1.
				for (int i = 0; i <= symbol; i++)
				{
					cumFreq[i]++;
				}
			}
		}

		/// <summary>
		/// Valid but empty context: only symbol 0 has a count of 1. Invalid context: every symbol
		/// counts 1.
		/// </summary>
		public uint GetSymbolFrequency(bool pContextValid, uint context, uint symbol)
		{
			if (pContextValid)
			{
				if (m_c2DFreqs[context] != null && symbol < m_c2DFreqs[context].Length)
				{
					return m_c2DFreqs[context][symbol];
				}
				if (symbol == 0)
				{
					return 1;
				}
				return 0;
			}
			return 1;
		}

		public uint GetCumulativeSymbolFrequency(bool pContextValid, uint context, uint symbol)
		{
			if (pContextValid)
			{
				if (m_c2DCummulativeFreqs[context] == null)
				{
					return 0;
				}
				if (symbol < m_c2DCummulativeFreqs[context].Length)
				{
					// Total minus the sum at or above the symbol gives the sum of counts strictly
					// below it. With the example above, symbol 3 gives 2 - 1 = 1.
					return (uint)m_c2DCummulativeFreqs[context][0] - (uint)m_c2DCummulativeFreqs[context][symbol];
				}
				return m_c2DCummulativeFreqs[context][0];
			}
			return symbol - 1;
		}

		public uint GetTotalSymbolFrequency(bool pContextValid, uint context)
		{
			if (pContextValid)
			{
				if (m_c2DCummulativeFreqs[context] != null)
				{
					return m_c2DCummulativeFreqs[context][0];
				}
				else
				{
					return 1;
				}
			}

			// For non-adaptive contexts the range size is implied by the id: Context8 spans 256
			// values, and ids above StaticFull span context - StaticFull, so 0x410 gives 16.
			if (context == U3DConstants.Context8)
			{
				return 0x100;
			}

			return context - U3DConstants.StaticFull;
		}

		/// <summary>
		/// Inverse of GetCumulativeSymbolFrequency. A binary search over the table finds the
		/// largest symbol whose count-below is at most symbolFrequency. It returns 0 when the table
		/// is missing, symbolFrequency is 0, or symbolFrequency exceeds the total.
		/// </summary>
		public uint GetSymbolFromFrequency(bool pContextValid, uint context, uint symbolFrequency)
		{
			if (pContextValid)
			{
				if (m_c2DCummulativeFreqs[context] != null && symbolFrequency != 0 && m_c2DCummulativeFreqs[context][0] >= symbolFrequency)
				{
					uint   low = 0;
					uint   high = (uint)(m_c2DCummulativeFreqs[context].Length - 1);
					uint   mid = 0;

					// A zero-length table makes Length - 1 wrap to uint.MaxValue, so this check
					// returns 0 before searching.
					if (high == uint.MaxValue)
					{
						return 0;
					}

					while (low < high)
					{
						mid = low + ((high - low) / 2u);
						if (GetCumulativeSymbolFrequency(pContextValid, context, mid) <= symbolFrequency)
						{
							low = mid + 1;
						}
						else
						{
							high = mid - 1;
						}
					}

					// The search can stop one past the answer; this steps back when that symbol's
					// count-below already exceeds the target.
					if (low > 0 && GetCumulativeSymbolFrequency(pContextValid, context, low) > symbolFrequency)
					{
						low--;
					}
					return low;
				}
				return 0;
			}
			return symbolFrequency + 1;
		}
	}
}
