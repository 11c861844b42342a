using System;

namespace Mirilix.U3D.Blocks.Compression
{
    /// <summary>
    /// Manager to access multiple frequency tables for multiple contexts.
    /// </summary>
    public class ContextManager
    {
        #region Private Fields

        /// <summary>
        /// Set of symbol frequency tables. The first index is the <see cref="ContentFrequencyTable">context</see> to specify
        /// the frequency table and the second index is the context-dependent symbol.
        /// </summary>
        private ushort[][] m_oSymbolFrequencyTable;

        /// <summary>
        /// Set of cumulative symbol frequency tables. The first index is the <see cref="ContentFrequencyTable">context</see>
        /// to specify the frequency table and the second index is the context-dependent symbol.
        /// </summary>
        private ushort[][] m_oCumulativeSymbolFrequencyTable;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ContextManager"/> class and sets up all the frequency tables. There can only
        /// be one of these in a <see cref="U3DContexts"/> object.
        /// </summary>
        public ContextManager()
        {
            // Make the frequency tables enough to hold all the contexts
            this.m_oSymbolFrequencyTable = new ushort[U3DConstants.StaticFull + 1][];
            this.m_oCumulativeSymbolFrequencyTable = new ushort[U3DConstants.StaticFull + 1][];
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Add symbol for <paramref name="context"/> to the context table.
        /// </summary>
        /// <param name="context">Public context of the table.</param>
        /// <param name="symbol">Symbol value to increase frequency of.</param>
        public void AddSymbol(uint context, uint symbol)
        {
            if (context > U3DConstants.StaticFull || context == U3DConstants.Context8 || symbol > ushort.MaxValue)
            {
                return;
            }

            // Get the frequency table corresponding to the <paramref name="context"/>
            var cumulativeTable = this.m_oCumulativeSymbolFrequencyTable[context];

            // Get the symbol table corresponding to the <paramref name="context"/>
            var symbolTable = this.m_oSymbolFrequencyTable[context];

            // If a table doesn't exist or the symbol isn't in the table
            if (cumulativeTable == null || cumulativeTable.Length <= symbol)
            {
                // Create new tables
                // 32 is a fudge factor to minimize array creations
                cumulativeTable = new ushort[symbol + 32];
                symbolTable = new ushort[symbol + 32];

                // If the tables were created correctly.
                if (cumulativeTable != null && symbolTable != null)
                {
                    // If the symbol table doesn't yet exist.
                    if (this.m_oCumulativeSymbolFrequencyTable[context] == null)
                    {
                        // Attach the newly created tables to <paramref name="context"/>
                        this.m_oCumulativeSymbolFrequencyTable[context] = cumulativeTable;
                        this.m_oCumulativeSymbolFrequencyTable[context][0] = 1;
                        this.m_oSymbolFrequencyTable[context] = symbolTable;
                        this.m_oSymbolFrequencyTable[context][0] = 1;
                    }

                    // The symbol table already exists
                    else
                    {
                        // Copy the old values into the newly re-sized tables
                        this.m_oCumulativeSymbolFrequencyTable[context].CopyTo(cumulativeTable, 0);
                        this.m_oSymbolFrequencyTable[context].CopyTo(symbolTable, 0);
                    }
                }

                // Replace the old tables with the new ones.
                this.m_oCumulativeSymbolFrequencyTable[context] = cumulativeTable;
                this.m_oSymbolFrequencyTable[context] = symbolTable;
            }

            // When the table is full, half all the cumulatives.
            if (cumulativeTable[0] >= 8191)
            {
                var maxSymbol = cumulativeTable.Length;
                ushort cumul = 0;

                for (var i = maxSymbol - 1; i >= 0; i--)
                {
                    symbolTable[i] >>= 1;
                    cumul += symbolTable[i];
                    cumulativeTable[i] = cumul;
                }

                symbolTable[0]++;
                cumulativeTable[0]++;
            }

            // Increment this symbol's value.
            symbolTable[symbol]++;

            // Increment the cumulative values up to this symbol.
            for (var i = 0; i <= symbol; i++)
            {
                cumulativeTable[i]++;
            }
        }

        /// <summary>
        /// Look up the frequency for <paramref name="symbol"/> in the table for the given <paramref name="context"/>.
        /// </summary>
        /// <param name="pContextValid">Use the context to look up the symbol.</param>
        /// <param name="context">Context used to lookup the table.</param>
        /// <param name="symbol">Symbol used to lookup in the table.</param>
        /// <returns>The frequency count of this symbol.</returns>
        public uint GetSymbolFrequency(bool pContextValid, uint context, uint symbol)
        {
            if (pContextValid)
            {
                // Test valid reference on symbol table.
                if (this.m_oSymbolFrequencyTable[context] != null && symbol < this.m_oSymbolFrequencyTable[context].Length)
                {
                    return this.m_oSymbolFrequencyTable[context][symbol];
                }

                // If the index is 0, 1 is always returned
                if (symbol == 0)
                {
                    return 1;
                }

                return 0;
            }

            // If this is a static context, the frequency of this symbol is always 1
            return 1;
        }

        /// <summary>
        /// Look up the cumulative frequency for <paramref name="symbol"/> in the table for the given <paramref name="context"/>.
        /// </summary>
        /// <param name="pContextValid">Use the context to look up the symbol.</param>
        /// <param name="context">Context used to lookup the table.</param>
        /// <param name="symbol">Symbol used to lookup in the table.</param>
        /// <returns>The cumulative frequency count of this symbol.</returns>
        public uint GetCumulativeSymbolFrequency(bool pContextValid, uint context, uint symbol)
        {
            if (pContextValid)
            {
                if (this.m_oCumulativeSymbolFrequencyTable[context] != null)
                {
                    if (symbol < this.m_oCumulativeSymbolFrequencyTable[context].Length)
                    {
                        return (uint)this.m_oCumulativeSymbolFrequencyTable[context][0] - (uint)this.m_oCumulativeSymbolFrequencyTable[context][symbol];
                    }

                    return this.m_oCumulativeSymbolFrequencyTable[context][0];
                }

                return 0;
            }

            return symbol - 1;
        }

        /// <summary>
        /// Get the total frequency for the given <paramref name="context"/>.
        /// </summary>
        /// <param name="pContextValid">Use the context valid.</param>
        /// <param name="context">Context to sum up all of its frequencies.</param>
        /// <returns>The total frequency of the <paramref name="context"/>.</returns>
        public uint GetTotalSymbolFrequency(bool pContextValid, uint context)
        {
            if (pContextValid)
            {
                if (this.m_oCumulativeSymbolFrequencyTable[context] != null)
                {
                    return this.m_oCumulativeSymbolFrequencyTable[context][0];
                }

                // Return 1 if the context doesn't exist.
                return 1;
            }

            if (context == U3DConstants.Context8)
            {
                return 1 << 8; // 8 Bits are always returned
            }

            return context - U3DConstants.StaticFull;
        }

        /// <summary>
        /// Arithmetic-Decoding: look up an actual symbol at the given <paramref name="symbolFrequency"/>
        /// in the table for the given <paramref name="context"/>.
        /// </summary>
        /// <param name="pContextValid">Use the context to get the symbol.</param>
        /// <param name="context">Context used to lookup the table.</param>
        /// <param name="symbolFrequency">Symbol Frequency to lookup symbol.</param>
        /// <returns>The symbol at the specified <paramref name="symbolFrequency"/>.</returns>
        public uint GetSymbolFromFrequency(bool pContextValid, uint context, uint symbolFrequency)
        {
            if (pContextValid)
            {
                // If the symbol table for the context exists, get the symbol from the table.
                if (this.m_oCumulativeSymbolFrequencyTable[context] != null)
                {
                    if (symbolFrequency != 0 && this.m_oCumulativeSymbolFrequencyTable[context][0] >= symbolFrequency)
                    {
                        var low = 0u;
                        var high = (uint)(this.m_oCumulativeSymbolFrequencyTable[context].Length - 1);

                        // Binary Search
                        var mid = 0u;
                        if (high == uint.MaxValue)
                        {
                            return 0;
                        }

                        while (low < high)
                        {
                            mid = low + ((high - low) / 2);
                            if (this.GetCumulativeSymbolFrequency(pContextValid, context, mid) <= symbolFrequency)
                            {
                                low = mid + 1;
                            }
                            else
                            {
                                high = mid - 1;
                            }
                        }

                        // Just to be safe.
                        if (low > 0 && this.GetCumulativeSymbolFrequency(pContextValid, context, low) > symbolFrequency)
                        {
                            low--;
                        }

                        return low;
                    }

                    // If the symbolTable is empty, return 0.
                    return 0;
                }

                // If the symbolTable doesn't exist, return 0.
                return 0;
            }

            // For a static context the symbol follows directly from the frequency.
            return symbolFrequency + 1;
        }

        #endregion
    }
}
