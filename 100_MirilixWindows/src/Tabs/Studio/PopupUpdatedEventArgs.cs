using System;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Represents event that occurs when updated popup set has been sent.
	/// </summary>
	public class PopupUpdatedEventArgs : EventArgs
	{
		#region Properties

		/// <summary>
		/// An int ID, in line with the other markup events.
		/// </summary>
		private readonly int _DocumentID;

		/// <summary>
		/// The document's ID.
		/// </summary>
		public int DocumentID
		{
			get { return _DocumentID; }
		}

		private readonly int _MarkupID;

		/// <summary>
		/// The markup's ID.
		/// </summary>
		public int MarkupID
		{
			get { return _MarkupID; }
		}

		private readonly int _UserID;

		/// <summary>
		/// The popup's user ID.
		/// </summary>
		public int UserID
		{
			get { return _UserID; }
		}

		private readonly int _PageIndex;

		/// <summary>
		/// The page index of the popup.
		/// </summary>
		public int PageIndex
		{
			get { return _PageIndex; }
		}

		/// <summary>
		/// Stored as received; no parsing is done here.
		/// </summary>
		private readonly string _Popup;

		/// <summary>
		/// The popup.
		/// </summary>
		public string Popup
		{
			get { return _Popup; }
		}
		#endregion

		#region Constructors

		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		/// <param name="pDocumentID"></param>
		/// <param name="pMarkupID"></param>
		/// <param name="pUserID"></param>
		/// <param name="pPageIndex"></param>
		/// <param name="pPopup"></param>
		public PopupUpdatedEventArgs(int pDocumentID, int pMarkupID, int pUserID, int pPageIndex, string pPopup)
		{
			// All five values are kept as passed, with no range check on the page index.
			_DocumentID = pDocumentID;
			_MarkupID = pMarkupID;
			_UserID = pUserID;
			_PageIndex = pPageIndex;
			_Popup = pPopup;
		}
		#endregion
	}
}
