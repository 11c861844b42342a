internal partial class StringSegments
{

	internal partial struct StringSegment
	{

		public int Length
		{
			get
			{
				// The span is half-open, so start 2 and end 5 give three characters for ToString.
				return _end - _start;
			}
		}

		public override string ToString()
		{
			return _token.Substring(_start, this.Length);
		}
	}
}
