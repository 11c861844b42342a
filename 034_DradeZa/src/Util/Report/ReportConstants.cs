namespace DradeZa.Util.Report
{
	/// <summary>
	/// Constants for reports
	/// </summary>
	public static class ReportConstants
	{
		/// <summary>
		/// Title header height
		/// </summary>
		public const float TITLE_HEADER_HEIGHT = 18f;
		/// <summary>
		/// Summary height
		/// </summary>
		public const float SUMMARY_HEIGHT = 9f;
		/// <summary>
		/// Header leading
		/// </summary>
		public const float HEADER_LEADING = 1.4f;
		/// <summary>
		/// Amount of padding
		/// </summary>
		public const float PADDING = 4f;
		/// <summary>
		/// Photo DPI
		/// </summary>
		public const float PHOTO_DPI = 200f;
	}
}
