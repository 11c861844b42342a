namespace Mirilix.Utilities.Redline
{
	/// <summary>
	/// Constants used for the solid framework DLLs
	/// </summary>
    public class SolidFrameworkUtil
	{
		#region Excel settings
		/// <summary>
		/// Excel Option: Worksheet Mode
		/// </summary>
		public const string EXCEL_WORKSHEET_MODE = "E_WM";

		/// <summary>
		/// Excel Option: Include Non Table Content
		/// </summary>
		public const string EXCEL_INCLUDE_NON_TABLE_CONTENT = "E_INTC";
		
		/// <summary>
		/// Excel Option: Combine Tables
		/// </summary>
		public const string EXCEL_COMBINE_TABLES = "E_CT";

		/// <summary>
		/// Excel Option: Thousands Separator
		/// </summary>
		public const string EXCEL_THOUSANDS_SEPARATOR = "E_TS";

		/// <summary>
		/// Excel Option: Decimal Symbol
		/// </summary>
		public const string EXCEL_DECIMAL_SYMBOL = "E_DS";
		#endregion

		#region PowerPoint Settings
		/// <summary>
		/// PowerPoint Option: Detect Lists
		/// </summary>
		public const string PPT_DETECT_LISTS = "P_DT";

		/// <summary>
		/// PowerPoint Option: Include Markups
		/// </summary>
		public const string PPT_INCLUDE_MARKUPS = "P_IM";
		#endregion

		#region Word Settings
		/// <summary>
		/// Word Option: Reconstruction Mode
		/// </summary>
		public const string WORD_RECONSTRUCTION_MODE = "W_RM";

		/// <summary>
		/// Word Option: Create Headers and Footers
		/// </summary>
		public const string WORD_HEADERS_FOOTERS = "W_HF";

		/// <summary>
		/// Word Option: Detect Lists
		/// </summary>
		public const string WORD_DETECT_LISTS = "W_DL";

		/// <summary>
		/// Word Option: Image Anchoring
		/// </summary>
		public const string WORD_IMAGE_ANCHORING = "W_IA";

		/// <summary>
		/// Word Option: Include Markups
		/// </summary>
		public const string WORD_INCLUDE_MARKUPS = "W_IM";
		#endregion

		#region Region Info
		/// <summary>
		/// Region Info
		/// </summary>
		public const string REGION_INFO = "R_INFO";
		#endregion

        #region OCR

        /// <summary>
        /// Key name for an OCR option whose meaning is not described here; like the others, it is
        /// only a short string key.
        /// </summary>
        public const string OCR_NSE = "O_NSE";

        /// <summary>
        /// OCR Usage
        /// </summary>
        public const string OCR_USAGE = "O_U";

        /// <summary>
        /// OCR Keep the invisible text found in the original document.
        /// </summary>
        public const string OCR_KEEP_INVISIBLE_TEXT = "O_KIT";
        #endregion
    }
}
