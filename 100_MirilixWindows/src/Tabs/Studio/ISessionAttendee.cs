/*
 * Declares a comparable session attendee item. It exposes e-mail, user ID, followee, online,
 * own-attendee and host flags, and current document, page, 3D and cursor positions. Its methods
 * update the attendee's data, positions, followee and buttons.
 */
using Mirilix.Windows.Tabs.FileManager;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Mirilix.Windows.Tabs.Studio
{
	public interface ISessionAttendee : IBaseItem, IComparable
	{
		string ThreeDPosition { get; }

		string StatusMessage { get; }

		string PagePosition { get; }

		string Email { get; }

		string DocumentID { get; }

		int UserID { get; }

		int Followee { get; }

		bool OnLine { get; }

		bool MyAttendee { get; }

		bool IsHost { get; }

		Point CursorPosition { get; }

		void UpdateButtons();

		void Update(IDictionary<string, string> pData, bool pAlert);

		/// <summary>
		/// Takes the cursor position as a string, while CursorPosition exposes a Point.
		/// </summary>
		void SetPagePosition(string pDocumentID, string pPagePosition, string p3DPosition, string pCursorPosition);

		void SetFollowee(int pFollowee);
	}
}
