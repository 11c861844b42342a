internal partial class StringSlices
{
    internal partial struct StringSlice
    {
        /// <summary>
        /// Measures a slice as end minus start and copies that range out as a new string.
        /// </summary>
        public int Length => (m_end - m_start);

        public override string ToString()
        {
            // Substring throws if end precedes start or the range leaves the string.
            return m_str.Substring(m_start, Length);
        }
    }
}
