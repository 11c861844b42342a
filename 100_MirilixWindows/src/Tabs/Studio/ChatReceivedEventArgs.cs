using System;
using static Mirilix.Core.Utilities.Collaboration.CCommands;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Represents event that occurs when a chat is received. In addition to the message, acts as a pointer to a markup or location.
	/// </summary>
	public class ChatReceivedEventArgs : EventArgs
	{
		#region Properties

		/// <summary>
		/// ChatType decides which of the pointer fields below carry meaning; the others may be
		/// null.
		/// </summary>
		private readonly ChatTypeEnum _ChatType;

		/// <summary>
		/// The chat type.
		/// </summary>
		public ChatTypeEnum ChatType
		{
			get { return _ChatType; }
		}

		/// <summary>
		/// Stored as passed; whether this is server or local time is set by the caller.
		/// </summary>
		private readonly DateTime _TimeStamp;

		/// <summary>
		/// Timestamp of the chat.
		/// </summary>
		public DateTime TimeStamp
		{
			get { return _TimeStamp; }
		}

		private readonly int _UserID;

		/// <summary>
		/// User ID for the chat.
		/// </summary>
		public int UserID
		{
			get { return _UserID; }
		}

		private readonly int _ChatID;

		/// <summary>
		/// The chat ID.
		/// </summary>
		public int ChatID
		{
			get { return _ChatID; }
		}

		private readonly string _Message;

		/// <summary>
		/// The chat message.
		/// </summary>
		public string Message
		{
			get { return _Message; }
		}

		private readonly string _DocumentID;

		/// <summary>
		/// The document ID of the pointed target. May be null or empty.
		/// </summary>
		public string DocumentID
		{
			get { return _DocumentID; }
		}

		private readonly string _PagePosition;

		/// <summary>
		/// The page position of the pointed target. May be null or empty.
		/// </summary>
		public string PagePosition
		{
			get { return _PagePosition; }
		}

		private readonly string _Position3D;

		/// <summary>
		/// The 3D position of the pointed target. May be null or empty.
		/// </summary>
		public string Position3D
		{
			get { return _Position3D; }
		}

		/// <summary>
		/// The array is shared, not copied, so a handler that writes into it changes what later
		/// handlers see.
		/// </summary>
		private readonly int[] _MarkupIDs;

		/// <summary>
		/// The markup IDs of the pointed target. May be null.
		/// </summary>
		public int[] MarkupIDs
		{
			get { return _MarkupIDs; }
		}

		/// <summary>
		/// A string despite the markup-ID wording in its summary; handlers must parse it
		/// themselves.
		/// </summary>
		private readonly string _IconType;

		/// <summary>
		/// For SnapshotCreated. Contains the markup ID of the icon the chat created.
		/// </summary>
		public string IconType
		{
			get { return _IconType; }
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		/// <param name="pChatType"></param>
		/// <param name="pTimeStamp"></param>
		/// <param name="pUserID"></param>
		/// <param name="pChatID"></param>
		/// <param name="pMessage"></param>
		/// <param name="pDocumentID"></param>
		/// <param name="pPagePosition"></param>
		/// <param name="pPosition3D"></param>
		/// <param name="pMarkupIDs"></param>
		/// <param name="pIconType"></param>
		public ChatReceivedEventArgs(ChatTypeEnum pChatType, DateTime pTimeStamp, int pUserID, int pChatID, string pMessage,
									 string pDocumentID, string pPagePosition, string pPosition3D, int[] pMarkupIDs,
									 string pIconType)
		{
			// Every field is taken unchanged; no pointer field is checked against the chat type.
			_ChatType = pChatType;
			_TimeStamp = pTimeStamp;
			_UserID = pUserID;
			_ChatID = pChatID;
			_Message = pMessage;
			// The document ID is a string here, unlike the int IDs in the markup events.
			_DocumentID = pDocumentID;
			_PagePosition = pPagePosition;
			_Position3D = pPosition3D;
			_MarkupIDs = pMarkupIDs;
			_IconType = pIconType;
		}

		#endregion
	}
}
