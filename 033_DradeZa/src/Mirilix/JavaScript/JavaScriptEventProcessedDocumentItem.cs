namespace Mirilix.JavaScript
{
	/// <summary>
	/// This is used to capture the document that was processed, and if the display
	/// should be refreshed or if the document should update.
	/// </summary>
	public class JavaScriptEventProcessedDocumentItem
	{
		#region Private Properties

		// The document that was processed.
		private PDF.Document mDocument = null;

		/// <summary>
		/// True to refresh the document.
		/// </summary>
		private bool mbRefreshDocument = false;

		/// <summary>
		/// True to refresh the display.
		/// </summary>
		private bool mbRefreshDisplay = false;

		#endregion

		#region Constructor

		/// <summary>
		/// Stores the arguments as given, with no null check on pDocument, so Document may be null.
		/// Both flags are independent: either, both or neither may be true.
		/// </summary>
		public JavaScriptEventProcessedDocumentItem( PDF.Document pDocument, bool pRefreshDocument, bool pRefreshDisplay )
		{
			// Assigned through the property so all three values pass through the same private
			// setters.
			this.Document = pDocument;
			this.RefreshDocument = pRefreshDocument;
			this.RefreshDisplay = pRefreshDisplay;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// The current document.
		/// </summary>
		public PDF.Document Document
		{
			get
			{
				return this.mDocument;
			}
			// The setter is private, so after construction the item is read-only to callers; a
			// changed result means building a new item.
			private set
			{
				this.mDocument = value;
			}
		}

		/// <summary>
		/// True to refresh the document.
		/// </summary>
		public bool RefreshDocument
		{
			get
			{
				return this.mbRefreshDocument;
			}
			private set
			{
				this.mbRefreshDocument = value;
			}
		}

		/// <summary>
		/// True to refresh the display.
		/// </summary>
		public bool RefreshDisplay
		{
			get
			{
				return this.mbRefreshDisplay;
			}
			private set
			{
				this.mbRefreshDisplay = value;
			}
		}

		#endregion
	}
}
