namespace Mirilix.Distillery
{
	/// <summary>
	/// Container for all the key strings used to access values from an XmlDocument or ToolChestEntry
	/// </summary>
	public static class StringKeys
	{
		/// <summary>
		/// Key string to access a boolean value indicating if markups should be distilled
		/// </summary>
	
		public const string PRINT_MARKUP = "PrintMarkup";
		/// <summary> 
		/// Key string to access a boolean value indicating if bookmarks should be distilled 
		/// </summary>
		public const string TRANSFER_BOOKMARKS = "TransferBookmarks";
		/// <summary>
		/// Key string to access a boolean value indicating if hyperlinks should be distilled
		/// </summary>
		public const string TRANSFER_HYPERLINKS = "TransferHyperlinks";
		/// <summary>
		/// Key string to access a value indicating which file properties should be distilled
		/// </summary>
		public const string TRANSFER_FILE_PROPERTIES = "TransferFileProperties";
		/// <summary>
		/// Key string to access a boolean value indicating how bookmarks should be distilled
		/// </summary>
		public const string BOOKMARKS_TYPE = "BookmarksType";
		/// <summary>
		/// Key string to access a value indicating how bookmarks should be distilled
		/// </summary>
		public const string BOOKMARKS_HEADING = "BookmarksHeading";
		/// <summary>
		/// Key string to access a value indicating hyperlink bookmarks should be distilled
		/// </summary>
		public const string TRANSFER_HYPERLINK_BOOKMARKS = "TransferHyperlinkBookmarks";
	}
}
