using System;
using static Mirilix.Core.Utilities.Collaboration.CCommands;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Represents event that occurs to notify a client that the list of markups have changed.
	/// </summary>
	public class MarkupBatchedEventArgs : EventArgs
	{
		#region Properties

		/// <summary>
		/// The notify type tells handlers how to treat the document and user pair.
		/// </summary>
		private readonly MarkupNotifyBatchTypeEnum _NotifyType;

		/// <summary>
		/// The type of notification being sent.
		/// </summary>
		public MarkupNotifyBatchTypeEnum NotifyType
		{
			get { return _NotifyType; }
		}

		/// <summary>
		/// An int ID, whereas the chat and position events use string document IDs.
		/// </summary>
		private readonly int _DocumentID;

		/// <summary>
		/// The document ID for which that changed.
		/// </summary>
		public int DocumentID
		{
			get { return _DocumentID; }
		}

		/// <summary>
		/// If the user requested a MarkupList from only a specified user, the user ID. If 0, this request is for all.
		/// </summary>
		private readonly int _UserID;

		/// <summary>
		/// The user ID the markup list was requested for. If 0, this request is for all.
		/// </summary>
		public int UserID
		{
			get { return _UserID; }
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		/// <param name="pNotifyType"></param>
		/// <param name="pDocumentID"></param>
		/// <param name="pUserID"></param>
		public MarkupBatchedEventArgs(MarkupNotifyBatchTypeEnum pNotifyType, int pDocumentID, int pUserID)
		{
			// Stored unchanged; zero user IDs are not mapped to any other value.
			_NotifyType = pNotifyType;
			_DocumentID = pDocumentID;
			_UserID = pUserID;
		}

		#endregion
	}
}
