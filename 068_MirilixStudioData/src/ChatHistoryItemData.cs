/*
 * Mutable data holder for one chat history entry, where each property reads and writes a protected
 * field that subclasses can also reach directly.
 */
using System;

namespace Mirilix.Studio.Data
{
	public class ChatHistoryItemData
	{
		protected string text = string.Empty;
		protected string name = string.Empty;
		protected DateTime timeStamp;
		/// <summary>
		/// UserID and DocumentID start at -1 and the string fields start empty, while Type,
		/// HistoryID and the timestamp keep their type defaults and MarkupIDs stays null until set.
		/// </summary>
		protected int userID = -1;
		protected int documentID = -1;
		protected string pagePosition = string.Empty;
		protected int type;
		/// <summary>
		/// The setter stores the caller's array reference, so later edits to that array show
		/// through MarkupIDs.
		/// </summary>
		protected int[] markupIDs;
		protected int historyID;
		protected string m_sThreeDPosition = string.Empty;

		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public DateTime TimeStamp
		{
			get { return timeStamp; }
			set { timeStamp = value; }
		}

		public int UserID
		{
			get { return userID; }
			set { userID = value; }
		}

		public int DocumentID
		{
			get { return documentID; }
			set { documentID = value; }
		}

		public string PagePosition
		{
			get { return pagePosition; }
			set { pagePosition = value; }
		}

		public int Type
		{
			get { return type;}
			set { type = value; }
		}

		public int[] MarkupIDs
		{
			get { return markupIDs;}
			set { markupIDs = value; }
		}

		public int HistoryID
		{
			get { return historyID;}
			set { historyID = value; }
		}

		public string ThreeDPosition
		{
			get { return m_sThreeDPosition;  }
			set { m_sThreeDPosition = value;}
		}

	}
}
