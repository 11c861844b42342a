internal partial class StringViews {
    internal partial struct TextSpan {
        [System.Runtime.CompilerServices.SpecialName]
        public int Length() {
            // End is exclusive, so start 2 and end 5 give length 3.
            return this.end - start;
        }
        public override string ToString() {
            // Substring takes a count, not an end index, hence Length() here.
            return source.Substring(start, this.Length());
        }
    }
}
