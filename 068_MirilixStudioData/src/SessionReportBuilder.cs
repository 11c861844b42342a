/*
 * Counts sessions, attendees, chat history rows and markups with LINQ queries, each method opening
 * and disposing its own studio database context, so no state is shared between calls. Filters are
 * added step by step and are optional: DateTime.MinValue for either bound drops that bound, and a
 * userID of -1 drops the user filter. Lower bounds are inclusive and upper bounds exclusive, so
 * back-to-back ranges never count a row twice. Each query runs when Count is called, inside the
 * using block and before the context is disposed.
 */
namespace Mirilix.Studio.Data {
  using System;
  using System.Linq;
  using Mirilix.Studio.Data.EntityModel;

  public class SessionReportBuilder {
    public bool IsUserConnected(int userID, int sessionID) {
      using (var context = StudioUtilities.CreateStudioDbContext()) {
        // True when at least one attendee row with status In links this user to this session.
        return context.Attendees.Any(a => a.Status == AttendeeStatus.In && a.User.UserID == userID && a.Session.SessionID == sessionID);
      }
    }

    public int GetSessionCount(DateTime from, DateTime to) {
      int count = 0;

      using (var context = StudioUtilities.CreateStudioDbContext()) {
        var sessions = from x in context.Sessions select x;

        // A range from midnight of one day to midnight of the next counts that day's sessions
        // only, because the lower bound uses >= and the upper bound uses <.
        if (from != DateTime.MinValue) {
          sessions = sessions.Where(x => x.Created >= from);
        }

        if (to != DateTime.MinValue) {
          sessions = sessions.Where(x => x.Created < to);
        }

        count = sessions.Count();
      }

      return count;
    }

    public int GetActiveSessionCount() {
      int count = 0;

      using (var context = StudioUtilities.CreateStudioDbContext()) {
        var attendees = context.Attendees.Where(a => a.Status == AttendeeStatus.In);
        var sessions = attendees.Select(a => a.Session.SessionID);

        // Distinct on session IDs means a session with three connected attendees counts once, and
        // a session with no attendee In is not counted.
        count = sessions.Distinct().Count();
      }

      return count;
    }

    public int GetLoggedUserCount() {
      int count = 0;

      using (var context = StudioUtilities.CreateStudioDbContext()) {
        var attendees = context.Attendees.Where(a => a.Status == AttendeeStatus.In);
        var sessions = attendees.Select(a => a.User.UserID);

        // Distinct is needed because otherwise this counts connected attendee rows, so a user in two
        // sessions would count twice.
        count = sessions.Distinct().Count();
      }

      return count;
    }

    public int GetSessionWithActivityCount(DateTime from, DateTime to) {
      // Passing -1 makes the user method skip its user filter and count across all users.
      return GetUserSessionWithActivityCount(-1, from, to);
    }

    public int GetUserSessionWithActivityCount(int userID, DateTime from, DateTime to) {
      int count = 0;

      using (var context = StudioUtilities.CreateStudioDbContext()) {
        var chats = from c in context.HistoryChats select c;

        if (userID != -1) {
          chats = chats.Where(x => x.UserID == userID);
        }

        if (from != DateTime.MinValue) {
          chats = chats.Where(x => x.TimeStamp >= from);
        }

        if (to != DateTime.MinValue) {
          chats = chats.Where(x => x.TimeStamp < to);
        }

        // A session counts if it has at least one chat in the range; Distinct makes ten chats in
        // one session count as one.
        var sessions = chats.Select(a => a.Session.SessionID);

        count = sessions.Distinct().Count();
      }

      return count;
    }

    public int GetChatCount(DateTime from, DateTime to) {
      return GetUserChatCount(-1, from, to);
    }

    public int GetUserChatCount(int userID, DateTime from, DateTime to) {
      int count = 0;

      using (var context = StudioUtilities.CreateStudioDbContext()) {
        var chats = from c in context.HistoryChats select c;

        if (userID != -1) {
          chats = chats.Where(x => x.UserID == userID);
        }

        if (from != DateTime.MinValue) {
          chats = chats.Where(x => x.TimeStamp >= from);
        }

        if (to != DateTime.MinValue) {
          chats = chats.Where(x => x.TimeStamp < to);
        }

        // Counts chat rows, not sessions, so every message in the range adds one.
        count = chats.Count();
      }

      return count;
    }

    public int GetMarkupCount(DateTime from, DateTime to) {
      return GetUserMarkupCount(-1, from, to);
    }

    public int GetUserMarkupCount(int userID, DateTime from, DateTime to) {
      int count = 0;

      using (var context = StudioUtilities.CreateStudioDbContext()) {
        // Uses the same -1 and MinValue rules as the chat counts, but filters on the markup's
        // Created time.
        var markups = from c in context.Markups select c;

        if (userID != -1) {
          markups = markups.Where(x => x.UserID == userID);
        }

        if (from != DateTime.MinValue) {
          markups = markups.Where(x => x.Created >= from);
        }

        if (to != DateTime.MinValue) {
          markups = markups.Where(x => x.Created < to);
        }

        count = markups.Count();
      }

      return count;
    }
  }
}
