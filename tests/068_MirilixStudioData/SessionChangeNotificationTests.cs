using System;
using System.Linq;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using Xunit;

namespace Mirilix.Tests.StudioData
{
    /// <summary>The session change digest (SessionChangeNotificationBuilder, read by 232's session change e-mail):
    /// documents uploaded and deleted in the span, per user, and the attendees' status changes in the span.</summary>
    public class SessionChangeNotificationTests
    {
        [Fact]
        public void TheDigestListsOnlyTheChangesInsideTheSpanPerUser()
        {
            var start = new DateTime(2026, 3, 1, 9, 0, 0);
            var end = start.AddHours(1);
            var ann = new User { UserID = 1, Email = "ann@example.com", DefaultName = "Ann" };
            var bob = new User { UserID = 2, Email = "bob@example.com", DefaultName = "Bob" };
            var session = new Session { SessionID = 7, Name = "Review", PublicID = "123-456-789" };
            session.Documents.Add(new Document { Name = "plan.pdf", User = ann, Uploaded = start.AddMinutes(10) });
            session.Documents.Add(new Document { Name = "old.pdf", User = ann, Uploaded = start.AddDays(-1), Deleted = start.AddMinutes(20), DeletedUserID = 2, DeletedUser = bob });
            session.Documents.Add(new Document { Name = "late.pdf", User = bob, Uploaded = end });
            var attendee = new Attendee { User = bob, Session = session };
            attendee.StatusUpdates.Add(new AttendeeStatusUpdate { Attendee = attendee, StatusMessage = "Joined", Timestamp = start.AddMinutes(5) });
            attendee.StatusUpdates.Add(new AttendeeStatusUpdate { Attendee = attendee, StatusMessage = "Left", Timestamp = start.AddMinutes(-5) });
            session.Attendees.Add(attendee);

            var entry = SessionChangeNotificationBuilder.GetSessionChangeNotificationEntry(null, session, start, end);

            Assert.Equal("123-456-789", entry.SessionPublicID);
            Assert.Equal(new[] { "ann@example.com:plan.pdf:Uploaded", "bob@example.com:old.pdf:Deleted" },
                entry.dar.SelectMany(u => u.Documents.Select(d => u.UserEmail + ":" + d.DocumentName + ":" + d.Action)).OrderBy(s => s));
            var changes = Assert.Single(entry.usc);
            Assert.Equal("bob@example.com", changes.UserEmail);
            Assert.Equal("Joined", Assert.Single(changes.sc).Action);
        }
    }
}
