using System;
using static Mirilix.Core.Utilities.Collaboration.CCommands;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Represents event that occurs when one markup has been updated.
	/// </summary>
	public class MarkupUpdatedEventArgs : EventArgs
	{
		#region Properties

		/// <summary>
		/// Decides which of the fields below are meaningful for this notice.
		/// </summary>
		private readonly MarkupNotifyTypeEnum _NotifyType;

		/// <summary>
		/// The type of notification being sent.
		/// </summary>
		public MarkupNotifyTypeEnum NotifyType
		{
			get { return _NotifyType; }
		}

		private readonly int _MarkupID;

		/// <summary>
		/// The markup ID for which changed.
		/// </summary>
		public int MarkupID
		{
			get { return _MarkupID; }
		}

		private readonly int _DocumentID;

		/// <summary>
		/// The document ID for which changed.
		/// </summary>
		public int DocumentID
		{
			get { return _DocumentID; }
		}

		/// <summary>
		/// Stored as given; whether counting starts at 0 or 1 is set by the sender.
		/// </summary>
		private readonly int _PageNumber;

		/// <summary>
		/// The page number for which changed.
		/// </summary>
		public int PageNumber
		{
			get { return _PageNumber; }
		}

		private readonly int _MarkupSize;

		/// <summary>
		/// Markup's size.
		/// </summary>
		public int MarkupSize
		{
			get { return _MarkupSize; }
		}

		/// <summary>
		/// Holds a name rather than a checksum for bookmarks, so do not compare it as a CRC in that
		/// case.
		/// </summary>
		private readonly string _CRC;

		/// <summary>
		/// The CRC for the change. For bookmarks, may be the new name.
		/// </summary>
		public string CRC
		{
			get { return _CRC; }
		}

		/// <summary>
		/// Server time as sent; it is not converted to local time here.
		/// </summary>
		private readonly DateTime _Modified;

		/// <summary>
		/// Modified date and time according to the server.
		/// </summary>
		public DateTime Modified
		{
			get { return _Modified; }
		}

		private readonly int _UserID;

		/// <summary>
		/// New user ID.
		/// </summary>
		public int UserID
		{
			get { return _UserID; }
		}

		private readonly string _Type;

		/// <summary>
		/// The type of markup.
		/// </summary>
		public string Type
		{
			get { return _Type; }
		}

		/// <summary>
		/// The reverse responses that have been added.
		/// </summary>
		private readonly int _ResCount;

		/// <summary>
		/// The number of responses added.
		/// </summary>
		public int ResCount
		{
			get { return _ResCount; }
		}

		/// <summary>
		/// A double so a markup can be placed between two others without renumbering, e.g. 1.5
		/// between 1 and 2.
		/// </summary>
		private readonly double _SortKey;

		/// <summary>
		/// The double value representing the sort key for this markup.
		/// </summary>
		public double SortKey
		{
			get { return _SortKey; }
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		/// <param name="pNotifyType"></param>
		/// <param name="pMarkupID"></param>
		/// <param name="pDocumentID"></param>
		/// <param name="pPageNumber"></param>
		/// <param name="pMarkupSize"></param>
		/// <param name="pCRC"></param>
		/// <param name="pModified"></param>
		/// <param name="pUserID"></param>
		/// <param name="pType"></param>
		/// <param name="pResCount"></param>
		/// <param name="pSortKey"></param>
		public MarkupUpdatedEventArgs(MarkupNotifyTypeEnum pNotifyType, int pMarkupID, int pDocumentID, int pPageNumber,
									  int pMarkupSize, string pCRC, DateTime pModified, int pUserID, string pType,
									  int pResCount, double pSortKey)
		{
			// All eleven values are stored as passed, with no check between them.
			_NotifyType = pNotifyType;
			_MarkupID = pMarkupID;
			_DocumentID = pDocumentID;
			_PageNumber = pPageNumber;
			_MarkupSize = pMarkupSize;
			_CRC = pCRC;
			_Modified = pModified;
			_UserID = pUserID;
			_Type = pType;
			_ResCount = pResCount;
			_SortKey = pSortKey;
		}

		#endregion
	}
}
