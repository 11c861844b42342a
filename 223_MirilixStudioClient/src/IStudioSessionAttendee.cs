/*
 * Contract for one session attendee: name, email, user ID, host and online flags, status text,
 * followee, and place in a document as page, 3D and cursor positions. Attendees can be compared
 * through IComparable.
 */
using System;
using Mirilix.Core.Graphics;
using Mirilix.Studio.Data.ResponseObjects;


namespace Mirilix.Studio.Client
{
    public interface IStudioSessionAttendee : IComparable
    {
        SessionAttendees SessionAttendees { get; }

        string Name { get; }
        string FullStatus { get; }
        string Status { get; }
        string ThreeDPosition { get; }
        string StatusMessage { get; }
        string PagePosition { get; }
        string Email { get; }
        string DocumentID { get; }
        int UserID { get; }
        int Followee { get; }
        bool OnLine { get; set; }
        bool MyAttendee { get; }
        bool IsHost { get; }
        RestrictedStatusEnum RestrictedStatus { get; set; }
        void Update(SessionAttendee pData, bool pAlert);
        /// <summary>
        /// Positions arrive as strings, while CursorPosition is read back as a BBPoint.
        /// </summary>
        void SetPagePosition(string pDocumentID, string pPagePosition, string p3DPosition, string pCursorPosition);
        void SetFollowee(int pFollowee);
        void Follow();
        void FollowMe();
        BBPoint CursorPosition { get; }
    }
}
