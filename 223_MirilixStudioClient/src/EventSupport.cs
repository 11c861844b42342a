using System;
using System.Collections.Generic;

namespace Mirilix.Studio.Client
{
	/// <summary>
	/// Provides data about a message notification.
	/// </summary>
	public class ChatEventArgs
	{
		/// <summary>
		/// The type of message.
		/// </summary>
		private int chatType;

		/// <summary>
		/// The time that the message was sent.
		/// </summary>
		private DateTime timestamp;

		/// <summary>
		/// The user ID of the attendee that sent the message.
		/// </summary>
		private Int32 userID;

		/// <summary>
		/// The ID of the message.
		/// </summary>
		private int chatID;

		/// <summary>
		/// The message that was sent.
		/// </summary>
		private string message;

		/// <summary>
		/// The document where the message was sent.
		/// </summary>
		private string docID;

		/// <summary>
		/// The position on the page where the user was looking when they sent the messge.
		/// </summary>
		private string pagePos;

		/// <summary>
		/// The 3D position of the user when the messge was sent.
		/// </summary>
		private string threeDPos;

		/// <summary>
		/// The list of markups to get notified about.
		/// </summary>
		private int[] markupIDs;

		/// <summary>
		/// Gets or sets the type of message.
		/// </summary>
		/// <value>The type of message.</value>
		public int ChatType
		{
			get
			{
				return chatType;
			}
			set
			{
				// Any int is accepted as the message type; nothing here limits the range.
				chatType = value;
			}
		}

		/// <summary>
		/// Gets or sets the time that the message was sent.
		/// </summary>
		/// <value>The time that the message was sent.</value>
		public DateTime Timestamp
		{
			get
			{
				return timestamp;
			}
			set
			{
				// The DateTime is stored as given and its Kind is left alone. Comparing it with
				// times from other sources needs them to agree on local or UTC.
				timestamp = value;
			}
		}

		/// <summary>
		/// Gets or sets the user ID of the attendee that sent the message.
		/// </summary>
		/// <value>The user ID of the attendee that sent the message.</value>
		public Int32 UserID
		{
			get
			{
				return userID;
			}
			set
			{
				userID = value;
			}
		}

		/// <summary>
		/// Gets or sets the ID of the message.
		/// </summary>
		/// <value>The ID of the message.</value>
		public int ChatID
		{
			get
			{
				return chatID;
			}
			set
			{
				// No uniqueness check is made; duplicate IDs are kept as received.
				chatID = value;
			}
		}

		/// <summary>
		/// Gets or sets the message that was sent.
		/// </summary>
		/// <value>The message that was sent.</value>
		public string Message
		{
			get
			{
				return message;
			}
			set
			{
				message = value;
			}
		}

		/// <summary>
		/// Gets or sets the ID of the document where the message was sent.
		/// </summary>
		/// <value>The ID of the document where the message was sent.</value>
		public string DocumentID
		{
			// Returns null until a value has been set.
			get
			{
				return docID;
			}
			// In this class the document ID is a string. The other notification classes here hold
			// it as an int, so code that moves values between them has to convert.
			set
			{
				docID = value;
			}
		}

		/// <summary>
		/// Gets or sets the position on the page where the user was looking when they sent the messge.
		/// </summary>
		/// <value>The position on the page where the user was looking when they sent the messge.</value>
		public string PagePosition
		{
			get
			{
				return pagePos;
			}
			set
			{
				// The position text is stored as given and its format is not checked.
				pagePos = value;
			}
		}

		/// <summary>
		/// Gets or sets the 3D position of the user when the messge was sent.
		/// </summary>
		/// <value>The 3D position of the user when the messge was sent.</value>
		public string ThreeDPosition
		{
			get
			{
				return threeDPos;
			}
			set
			{
				// Stored without parsing or validation; a null means no position was set.
				threeDPos = value;
			}
		}

		/// <summary>
		/// Gets or sets the list of markups to get notified about.
		/// </summary>
		/// <value>The list of markups to get notified about.</value>
		public int[] MarkupIDs
		{
			get
			{
				// Returns the same array instance that was set, so a handler that edits its
				// elements changes what every other handler sees for this notification.
				return markupIDs;
			}

			set
			{
				// The array is stored by reference, not copied, so later changes the caller makes
				// to it show up here. Null is accepted and is not replaced with an empty array.
				markupIDs = value;
			}
		}
	}

	/// <summary>
	/// Provides data about a session settings update.
	/// </summary>
	public class SessionUpdateEventArgs
	{
		/// <summary>
		/// The name of the session.
		/// </summary>
		private string sessionName;

		/// <summary>
		/// The permissions of the session (bitset).
		/// </summary>
		private int permissions;

		/// <summary>
		/// Whether we require invitations (i.e. one-time-use unique attendee IDs) for users to be able to log in to the session.
		/// </summary>
		private bool restrictedAttendees;

		/// <summary>
		/// Whether to send email notifications when new attendees we not invited attend the session.
		/// </summary>
		private bool emailNotifications;

		/// <summary>
		/// Gets or sets the name of the session.
		/// </summary>
		/// <value>The name of the session.</value>
		public string SessionName
		{
			get
			{
				return sessionName;
			}
			set
			{
				sessionName = value;
			}
		}

		/// <summary>
		/// Gets or sets the permissions of the session (bitset).
		/// </summary>
		/// <value>The permissions of the session (bitset).</value>
		public int Permissions
		{
			get
			{
				return permissions;
			}
			set
			{
				// The whole bitset is replaced in one assignment. Bits are neither checked nor
				// merged with any earlier value, so a sender must supply every flag, not only the
				// changed ones.
				permissions = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether we require invitations (i.e. one-time-use unique attendee IDs) for users to be able to log in to the session.
		/// </summary>
		/// <value><c>true</c> if restricted attendees; otherwise, <c>false</c>.</value>
		public bool RestrictedAttendees
		{
			get
			{
				return restrictedAttendees;
			}
			set
			{
				// A plain flag with no side effect; setting it does not change how logins are
				// handled.
				restrictedAttendees = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to send email notifications when new attendees we not invited attend the session.
		/// </summary>
		/// <value><c>true</c> if email notifications; otherwise, <c>false</c>.</value>
		public bool EmailNotifications
		{
			get
			{
				return emailNotifications;
			}
			set
			{
				// A plain flag with no side effect; setting it does not send any email.
				emailNotifications = value;
			}
		}
	}

	/// <summary>
	/// Provides data about an attendee changed position notification.
	/// </summary>
	public class AttendeePositionUpdateEventArgs
	{
		/// <summary>
		/// The attendee whose position has changed.
		/// </summary>
		private Int32 userID;

		/// <summary>
		/// The document which the attendee is viewing.
		/// </summary>
		private int documentID;

		/// <summary>
		/// The attendee's new page position.
		/// </summary>
		private string pagePosition;

		/// <summary>
		/// The attendee's new 3D position.
		/// </summary>
		private string threeDPosition;

		/// <summary>
		/// The attendee's new cursor position.
		/// </summary>
		private string cursorPosition;

		/// <summary>
		/// Gets or sets the attendee whose position has changed.
		/// </summary>
		/// <value>The attendee whose position has changed.</value>
		public Int32 UserID
		{
			get
			{
				return userID;
			}

			set
			{
				// The user ID is held as Int32, the same type as int.
				userID = value;
			}
		}

		/// <summary>
		/// Gets or sets the document which the attendee is viewing.
		/// </summary>
		/// <value>The document which the attendee is viewing.</value>
		public int DocumentID
		{
			get
			{
				return documentID;
			}
			set
			{
				documentID = value;
			}
		}

		/// <summary>
		/// Gets or sets the attendee's new page position.
		/// </summary>
		/// <value>The attendee's new page position.</value>
		public string PagePosition
		{
			get
			{
				return pagePosition;
			}
			set
			{
				// Replaces the previous page position outright; no merge with earlier updates is
				// done.
				pagePosition = value;
			}
		}

		/// <summary>
		/// Gets or sets the attendee's new 3D position.
		/// </summary>
		/// <value>The attendee's new 3D position.</value>
		public string ThreeDPosition
		{
			get
			{
				return threeDPosition;
			}

			set
			{
				threeDPosition = value;
			}
		}

		/// <summary>
		/// Gets or sets the attendee's new cursor position.
		/// </summary>
		/// <value>The attendee's new cursor position.</value>
		public string CursorPosition
		{
			get
			{
				return cursorPosition;
			}

			set
			{
				// Stored as given; null is accepted and kept.
				cursorPosition = value;
			}
		}
	}

	/// <summary>
	/// Provides data about a markup add/remove notification.
	/// </summary>
	public class MarkupNotificationEventArgs
	{
		/// <summary>
		/// The type of markup notification (i.e. add, remove, etc.).
		/// </summary>
		private int markupType;

		/// <summary>
		/// The markup ID.
		/// </summary>
		private int markupId;

		/// <summary>
		/// The document where the markup lives.
		/// </summary>
		private int documentId;

		/// <summary>
		/// The page of the document the markup was placed on.
		/// </summary>
		private int pageNumber;

		/// <summary>
		/// The size of the message that was sent to notify all the attendees of the markup update.
		/// </summary>
		private int markupSize;

		/// <summary>
		/// The CRC used to verify the integrity of the message sent to notify all the attendees of the markup update.
		/// </summary>
		private string crc;

		/// <summary>
		/// The time that the markup was placed.
		/// </summary>
		private DateTime timestamp;

		/// <summary>
		/// The ID of the attendee who placed the markup.
		/// </summary>
		private int userId;

		/// <summary>
		/// The markup type.
		/// </summary>
		private string markType;

		/// <summary>
		/// The number of resources the markup uses.
		/// </summary>
		private int resCount;

		/// <summary>
		/// The new sort key of the markup.
		/// </summary>
		private Double sortKey;

		/// <summary>
		/// Gets or sets the type of markup notification (i.e. add, remove, etc.).
		/// </summary>
		/// <value>The type of markup notification (i.e. add, remove, etc.).</value>
		public int MarkupNotifyType
		{
			get
			{
				return markupType;
			}

			set
			{
				// Any int is accepted. No check is made that it is a known notification kind.
				markupType = value;
			}
		}

		/// <summary>
		/// Gets the markup ID.
		/// </summary>
		/// <value>The markup ID.</value>
		public int MarkupID
		{
			get
			{
				return markupId;
			}

			set
			{
				// No uniqueness check is made across notifications.
				markupId = value;
			}
		}

		/// <summary>
		/// Gets or sets the document where the markup lives.
		/// </summary>
		/// <value>The document where the markup lives.</value>
		public int DocumentID
		{
			get
			{
				return documentId;
			}

			set
			{
				documentId = value;
			}
		}

		/// <summary>
		/// Gets or sets the page of the document the markup was placed on.
		/// </summary>
		/// <value>The page of the document the markup was placed on.</value>
		public int PageNumber
		{
			get
			{
				return pageNumber;
			}

			set
			{
				// Stored without a range check, so zero and negative values pass through
				// unchanged.
				pageNumber = value;
			}
		}

		/// <summary>
		/// Gets or sets the size of the message that was sent to notify all the attendees of the markup update.
		/// </summary>
		/// <value>The size of the message that was sent to notify all the attendees of the markup update.</value>
		public int MarkupSize
		{
			get
			{
				return markupSize;
			}

			set
			{
				// Stored as given, with no check that it matches the length of the message it
				// describes. Zero and negative values are accepted.
				markupSize = value;
			}
		}

		/// <summary>
		/// Gets or sets the CRC used to verify the integrity of the message sent to notify all the attendees of the markup update.
		/// </summary>
		/// <value>The CRC used to verify the integrity of the message sent to notify all the attendees of the markup update.</value>
		public string CRC
		{
			get
			{
				return crc;
			}

			set
			{
				// The CRC is kept as a string and is never computed or checked here; any
				// comparison with the message happens elsewhere.
				crc = value;
			}
		}

		/// <summary>
		/// Gets or sets the time that the markup was placed.
		/// </summary>
		/// <value>The time that the markup was placed.</value>
		public DateTime Timestamp
		{
			get
			{
				return timestamp;
			}

			set
			{
				// Stored exactly as received; no conversion between local time and UTC is done
				// here.
				timestamp = value;
			}
		}

		/// <summary>
		/// Gets the ID of the attendee who placed the markup.
		/// </summary>
		/// <value>The ID of the attendee who placed the markup.</value>
		public int UserID
		{
			get
			{
				return userId;
			}

			set
			{
				userId = value;
			}
		}

		/// <summary>
		/// Gets the markup type.
		/// </summary>
		/// <value>The type of the markup.</value>
		public string MarkupType
		{
			get
			{
				return markType;
			}

			set
			{
				markType = value;
			}
		}

		/// <summary>
		/// Gets or sets the number of resources the markup uses.
		/// </summary>
		/// <value>The number of resources the markup uses.</value>
		public int ResourceCount
		{
			get
			{
				return resCount;
			}

			set
			{
				// Negative counts are not rejected.
				resCount = value;
			}
		}

		/// <summary>
		/// Gets or sets the new sort key of the markup.
		/// </summary>
		/// <value>The new sort key of the markup.</value>
		public Double SortKey
		{
			get
			{
				return sortKey;
			}

			set
			{
				// A Double with no range check. NaN or infinity would be stored and would affect
				// any ordering built on it.
				sortKey = value;
			}
		}

	}

	/// <summary>
	/// Provides data about mass markup modify notification.
	/// </summary>
	public class MarkupBatchNotificationEventArgs
	{
		/// <summary>
		/// The type of batch notification (i.e. rotate 90, rotate 180, mirror left-right, mirror top-bottom).
		/// </summary>
		private int batchType;

		/// <summary>
		/// The document ID.
		/// </summary>
		private int docID;

		/// <summary>
		/// The ID of the user who initiated the batch notification.
		/// </summary>
		private int userId;

		/// <summary>
		/// Gets the type of the batch notification.
		/// </summary>
		/// <value>The type of the batch notification.</value>
		public int BatchNotifyType
		{
			get
			{
				return batchType;
			}

			set
			{
				// Any int is accepted. No check is made that it is one of the known batch kinds.
				batchType = value;
			}
		}

		/// <summary>
		/// Gets or sets the document ID.
		/// </summary>
		/// <value>The document ID.</value>
		public int DocumentID
		{
			get
			{
				return docID;
			}

			set
			{
				docID = value;
			}
		}

		/// <summary>
		/// Gets the ID of the user who initiated the batch notification.
		/// </summary>
		/// <value>The ID of the user who initiated the batch notification.</value>
		public int UserID
		{
			get
			{
				return userId;
			}

			set
			{
				userId = value;
			}
		}
	}

	/// <summary>
	/// Provides data about markup order notification.
	/// </summary>
	public class MarkupOrderUpdateNotificationEventArgs
	{
		/// <summary>
		/// Document ID.
		/// </summary>
		private int docID;

		/// <summary>
		/// Page index.
		/// </summary>
		private int pageIndex;

		/// <summary>
		/// Markup order cache.
		/// </summary>
		private Dictionary<int, double> orderCache;

		/// <summary>
		/// Gets or sets the document ID.
		/// </summary>
		/// <value>The document ID.</value>
		public int DocumentID
		{
			get
			{
				return docID;
			}

			set
			{
				docID = value;
			}
		}

		/// <summary>
		/// Gets or sets the page index.
		/// </summary>
		/// <value>The page index.</value>
		public int PageIndex
		{
			get
			{
				return pageIndex;
			}

			set
			{
				// Stored without a range check. Whether the index counts from zero or one is not
				// enforced here.
				pageIndex = value;
			}
		}

		/// <summary>
		/// Gets or sets the markup order cache.
		/// </summary>
		/// <value>The markup order cache.</value>
		public Dictionary<int, double> OrderCache
		{
			get
			{
				// Handlers get the live dictionary, so one handler that rewrites sort keys changes
				// what every later handler reads.
				return orderCache;
			}

			set
			{
				// The dictionary is kept by reference, not copied. Adding, removing or changing
				// entries afterwards changes this notification's contents. Null is accepted.
				orderCache = value;
			}
		}
	}

	/// <summary>
	/// Provides data about popup update notification.
	/// </summary>
	public class PopupUpdateNotificationEventArgs
	{
		/// <summary>
		/// Document ID.
		/// </summary>
		private int docID;

		/// <summary>
		/// Markup ID.
		/// </summary>
		private int markupID;

		/// <summary>
		/// User ID.
		/// </summary>
		private int userId;

		/// <summary>
		/// Page index.
		/// </summary>
		private int pageIndex;

		/// <summary>
		/// Popup data.
		/// </summary>
		private string popupData;

		/// <summary>
		/// Gets or sets the document ID.
		/// </summary>
		/// <value>The document ID.</value>
		public int DocumentID
		{
			get
			{
				return docID;
			}

			set
			{
				docID = value;
			}
		}

		/// <summary>
		/// Gets or sets the markup ID.
		/// </summary>
		/// <value>The markup ID.</value>
		public int MarkupID
		{
			get
			{
				return markupID;
			}

			set
			{
				markupID = value;
			}
		}

		/// <summary>
		/// Gets or sets the user ID.
		/// </summary>
		/// <value>The user ID.</value>
		public int UserID
		{
			get
			{
				return userId;
			}

			set
			{
				userId = value;
			}
		}

		/// <summary>
		/// Gets or sets the page index.
		/// </summary>
		/// <value>The page index.</value>
		public int PageIndex
		{
			get
			{
				return pageIndex;
			}

			set
			{
				// Stored without a range check, the same as PageIndex on the markup order
				// notification.
				pageIndex = value;
			}
		}

		/// <summary>
		/// Gets or sets the popup data.
		/// </summary>
		/// <value>The popup data.</value>
		public string PopupData
		{
			get
			{
				return popupData;
			}

			set
			{
				// Stored as given. Null or empty text is not rejected or normalized.
				popupData = value;
			}
		}
	}
}
