internal partial class TextScanner
{
	internal partial struct Segment
	{
		/// <summary>
		/// Length is end minus start, so end is exclusive: start 2 and end 5 give 3.
		/// </summary>
		public int GetLength()
		{
			return this.end - start;
		}

		public override string ToString()
		{
			return source.Substring(start, this.GetLength());
		}
	}
}
