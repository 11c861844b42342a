/*
 * Records web sessions in the WebSessions table of the studio database, keyed by the ASP.NET
 * session ID. AddSession inserts a row, or refreshes the start time and client addresses of an
 * existing one. LoginSession and LogoutSession stamp login and logout times on the matching row.
 * DeleteSession removes one row and ClearSessions removes every row. Each method opens and
 * disposes its own context, and save failures are written to the console and swallowed, so callers
 * never see an error.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;

internal class SessionManager {
	public static void AddSession(HttpSessionState pWebSession, HttpRequest pRequest) {
		using (var studioDB = StudioUtilities.CreateStudioDbContext()) {
			var sessionREC = (from webSession in studioDB.WebSessions
							  where webSession.ID == pWebSession.SessionID
							  select webSession).FirstOrDefault();
			// The row is inserted the first time a session ID is seen; otherwise the stored start
			// time and addresses are overwritten, so a reused ID keeps a single row.
			if (sessionREC == null) {
				try {
					// The client addresses come from the remote_addr, http_via and
					// http_x_forwarded_for server variables.
					WebSession newSession = new WebSession() {
						ID = pWebSession.SessionID,
						Started = DateTime.Now,
						REMOTE_ADDR = pRequest.ServerVariables["remote_addr"],
						HTTP_VIA = pRequest.ServerVariables["http_via"],
						HTTP_FORWARDED_FOR = pRequest.ServerVariables["http_x_forwarded_for"]
					};
					studioDB.WebSessions.Add(newSession);
					studioDB.SaveChanges();
				} catch (Exception exc) {
					Console.WriteLine(exc);
				}
			} else {
				try {
					sessionREC.Started = DateTime.Now;
					sessionREC.REMOTE_ADDR = pRequest.ServerVariables["remote_addr"];
					sessionREC.HTTP_VIA = pRequest.ServerVariables["http_via"];
					sessionREC.HTTP_FORWARDED_FOR = pRequest.ServerVariables["http_x_forwarded_for"];
					studioDB.SaveChanges();
				} catch (Exception exc) {
					Console.WriteLine(exc);
				}
			}
		}
	}

	public static bool SessionExists(HttpSessionState pWebSession) {
		using (var studioDB = StudioUtilities.CreateStudioDbContext()) {
			int rec = (from webSession in studioDB.WebSessions
					   where webSession.ID == pWebSession.SessionID
					   select webSession.ID).Count();
			// Only a count of exactly one is treated as existing; any other count, including zero,
			// returns false.
			if (rec == 1) {
				return true;
			} else {
				return false;
			}
		}
	}

	public static void LoginSession(HttpSessionState pWebSession, string Username) {
		using (var studioDB = StudioUtilities.CreateStudioDbContext()) {
			var sessionREC = (from webSession in studioDB.WebSessions
							  where webSession.ID == pWebSession.SessionID
							  select webSession);
			// The query runs when it is enumerated. Each matching row receives the user name and
			// login time, and an ID with no row changes nothing.
			foreach (WebSession rec in sessionREC) {
				rec.ID = pWebSession.SessionID;
				rec.UserID = Username;
				rec.Login = DateTime.Now;
			}

			try {
				studioDB.SaveChanges();
			} catch (Exception exc) {
				Console.WriteLine(exc);
			}
		}
	}

	public static void LogoutSession(HttpSessionState pWebSession) {
		using (var studioDB = StudioUtilities.CreateStudioDbContext()) {
			var sessionREC = (from webSession in studioDB.WebSessions
							  where webSession.ID == pWebSession.SessionID
							  select webSession);
			foreach (WebSession rec in sessionREC) {
				rec.Logout = DateTime.Now;
			}
			try {
				studioDB.SaveChanges();
			} catch (Exception exc) {
				Console.WriteLine(exc);
			}
		}

	}

	public static void ClearSessions() {
		using (var studioDB = StudioUtilities.CreateStudioDbContext()) {
			var sessionREC = (from webSession in studioDB.WebSessions
							  select webSession);
			// Every row is loaded and marked for removal one at a time, then all of them are
			// deleted by the single SaveChanges call.
			foreach (WebSession rec in sessionREC) {
				studioDB.WebSessions.Remove(rec);
			}
			try {
				studioDB.SaveChanges();
			} catch (Exception exc) {
				Console.WriteLine(exc);
			}
		}
	}

	public static void DeleteSession(HttpSessionState pWebSession) {
		using (var studioDB = StudioUtilities.CreateStudioDbContext()) {
			var sessionREC = (from webSession in studioDB.WebSessions
							  where webSession.ID == pWebSession.SessionID
							  select webSession);
			foreach (WebSession rec in sessionREC) {
				studioDB.WebSessions.Remove(rec);
			}
			try {
				studioDB.SaveChanges();
			} catch (Exception exc) {
				Console.WriteLine(exc);
			}
		}
	}
}
