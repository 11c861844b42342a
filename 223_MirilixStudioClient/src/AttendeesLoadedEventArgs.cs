/*
 * Event data carrying the attendee sequence given to its constructor; the sequence is stored and
 * returned as it is, without being enumerated.
 */
using System;
using System.Collections.Generic;
using Mirilix.Studio.Client.Cache;

namespace Mirilix.Studio.Client
{
    public class AttendeesLoadedEventArgs : EventArgs
    {
        private readonly IEnumerable<IStudioSessionAttendee> _attendees;

        public AttendeesLoadedEventArgs(IEnumerable<IStudioSessionAttendee> pAttendees)
        {
            _attendees = pAttendees;
        }

        public IEnumerable<IStudioSessionAttendee> Attendees { get { return _attendees; } }
    }
}
