internal partial class TextSegments {
    internal partial struct StringSegment {
        /// <summary>
        /// Computed as End minus start, so a segment whose End equals start has zero length.
        /// </summary>
        public int Length {
            get {
                return this.End - start;
            }
        }

        /// <summary>
        /// Copies Length characters of text beginning at start into a new string.
        /// </summary>
        public override string ToString() {
            return text.Substring(start, this.Length);
        }
    }
}
