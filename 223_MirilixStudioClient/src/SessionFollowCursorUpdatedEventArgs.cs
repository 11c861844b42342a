/*
 * Event data pairing a session attendee with a last cursor position of type BBPoint. Both come
 * from the constructor, are held in readonly fields and are returned unchanged by the read-only
 * properties.
 */
using System;
using Mirilix.Core.Graphics;
using Mirilix.Studio.Client.Cache;

namespace Mirilix.Studio.Client
{
    public class SessionFollowCursorUpdatedEventArgs : EventArgs
    {
        private readonly IStudioSessionAttendee _sessionAttendee;
        private readonly BBPoint _lastCursorPos;

        public SessionFollowCursorUpdatedEventArgs(IStudioSessionAttendee sessionAttendee, BBPoint lastCursorPos)
        {
            _sessionAttendee = sessionAttendee;
            _lastCursorPos = lastCursorPos;
        }

        public IStudioSessionAttendee SessionAttendee { get { return _sessionAttendee; } }
        public BBPoint LastCursorPos { get { return _lastCursorPos; } }
    }
}
