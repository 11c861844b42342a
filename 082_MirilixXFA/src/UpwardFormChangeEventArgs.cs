using System;

namespace Mirilix.XFA
{
	/// <summary>
	/// Event arguments provided on an upward form change.
	/// </summary>
	public class UpwardFormChangeEventArgs : EventArgs
	{
		/// <summary>
		/// The number of the first page that would be redrawn if
		/// a form change occurred at this point in processing.
		/// </summary>
		public int StartPage { get; set; }

		/// <summary>
		/// The number of the last page that would be redrawn if a form
		/// change occurred at this point in processing.
		/// </summary>
		public int EndPage { get; set; }

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="startPage">The starting page.</param>
		/// <param name="endPage">The ending page.</param>
		public UpwardFormChangeEventArgs(int startPage, int endPage)
		{
			// The values are stored as given; nothing checks that the start page is not after the
			// end page.
			StartPage = startPage;
			EndPage = endPage;
		}
	}
}
