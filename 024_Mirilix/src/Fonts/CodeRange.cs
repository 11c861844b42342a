using System.Diagnostics;

namespace Mirilix.Fonts
{
	/// <summary>
	/// Represents a range of unicode code points.
	/// </summary>
	[DebuggerDisplay("Range ({Start}-{End}) [{End-Start+1}]")]
	public struct CodeRange
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CodeRange"/> struct.
		/// </summary>
		/// <param name="pStart">The starting point of the range.</param>
		/// <param name="pEnd">The ending point of the range.</param>
		public CodeRange(int pStart, int pEnd)
		{
			// Start and End are both inclusive, so a range of one point has Start equal to End.
			Start = pStart;
			End = pEnd;
		}

		/// <summary>
		/// Gets the start of the range.
		/// </summary>
		/// <value>
		/// The start.
		/// </value>
		public int Start { get; set; }

		/// <summary>
		/// Gets the end of the range.
		/// </summary>
		/// <value>
		/// The end.
		/// </value>
		public int End { get; set; }
	}
}
