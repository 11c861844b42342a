using System;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Represents event that occurs when a position for a user has been updated.
	/// </summary>
	public class PositionUpdatedEventArgs : EventArgs
	{
		#region Properties

		/// <summary>
		/// Kept exactly as passed; the 0 and -1 cases in the summary are values a caller may send,
		/// not values this class produces.
		/// </summary>
		private readonly int _UserID;

		/// <summary>
		/// User's ID. May be 0 or -1 for all or "me" (not supported?).
		/// </summary>
		public int UserID
		{
			get { return _UserID; }
		}

		/// <summary>
		/// An empty string widens the event to all documents, so handlers should test for it before
		/// looking the ID up.
		/// </summary>
		private readonly string _DocumentID;

		/// <summary>
		/// Document's ID. May be "" for all.
		/// </summary>
		public string DocumentID
		{
			get { return _DocumentID; }
		}

		/// <summary>
		/// Each position string is independent; an empty one means leave that position unchanged,
		/// not reset it.
		/// </summary>
		private readonly string _PagePosition;

		/// <summary>
		/// Target 'page' position. Not set if empty.
		/// </summary>
		public string PagePosition
		{
			get { return _PagePosition; }
		}

		private readonly string _Position3D;

		/// <summary>
		/// Target 3D position. Not set if empty.
		/// </summary>
		public string Position3D
		{
			get { return _Position3D; }
		}

		private readonly string _CursorPosition;

		/// <summary>
		/// Target cursor position. Not set if empty.
		/// </summary>
		public string CursorPosition
		{
			get { return _CursorPosition; }
		}
		#endregion

		#region Constructors

		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		/// <param name="pUserID"></param>
		/// <param name="pDocumentID"></param>
		/// <param name="pPagePosition"></param>
		/// <param name="pPosition3D"></param>
		/// <param name="pCursorPosition"></param>
		public PositionUpdatedEventArgs(int pUserID, string pDocumentID, string pPagePosition, string pPosition3D, string pCursorPosition)
		{
			// No field is validated or normalized, so null and empty both reach handlers as given.
			_UserID = pUserID;
			_DocumentID = pDocumentID;
			_PagePosition = pPagePosition;
			_Position3D = pPosition3D;
			_CursorPosition = pCursorPosition;
		}

		#endregion
	}
}
