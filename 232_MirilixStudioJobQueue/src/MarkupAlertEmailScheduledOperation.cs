using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.Reporting;
using Mirilix.Studio.Notifications;
using Mirilix.Utilities.Collaboration;
using System.Dynamic;
using log4net;
using Newtonsoft.Json;
using System.Reflection;

namespace Mirilix.Studio.JobQueue
{
	/// <summary>
	/// Scheduled job that queues one markup alert e-mail per subscribed user and session, then ages
	/// out alerts whose recipients have no subscription.
	/// </summary>
	public class MarkupAlertEmailScheduledOperation : IScheduledOperation
	{
		private readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

		public string Name { get { return "MarkupAlertEmailScheduledOperation"; } }

		public bool Enabled { get { return true; } }

		public void Execute()
		{
			using (var context = StudioUtilities.CreateStudioDbContext())
			{
				long lastExecutionTimeInTicks = GlobalSettings.MarkupAlertNotificationSettings.LastRunTimeInTicks;

				DateTime currentExecutionTime = DateTime.UtcNow;
				DateTime fromTime;
				// Zero means no run time has been stored yet.
				if (lastExecutionTimeInTicks == 0)
				{
					//This is mostly going to happen the first time this gets run. We don't want to send emails for markups
					//that were made before the Alert system existed, so we go back with the default polling time.
					fromTime = currentExecutionTime.AddMinutes(-GlobalSettings.SessionChangeNotificationSettings.PollingIntervalMinutes);
				}
				else
				{
					fromTime = DateTime.FromBinary(lastExecutionTimeInTicks);
				}

				log.InfoFormat("MarkupAlertEmailScheduledOperation: Attempting to send markup alert emails for markups since {0}.{1}", fromTime, fromTime.Millisecond);

				// This query is deferred, so it runs again each time it is enumerated: once per
				// user below and once more when expiring. Alerts added during the run can show up
				// in the later passes.
				var unsentAlertSubjects = GetUnsentAlerts(context);

				var usersToEmail = GetUsersToEmail(context, unsentAlertSubjects);

				var template = RazorUtilities.GetMarkupAlertEmailTemplate();

				//Now that we've pulled our work, update the LastRunTime
				GlobalSettings.MarkupAlertNotificationSettings.LastRunTimeInTicks = currentExecutionTime.Ticks;

				foreach (var user in usersToEmail)
				{
					try
					{
						//Get all the alerts for this user
						List<Alert> alertsForUser = unsentAlertSubjects.Where(a => a.RecipientID == user.UserID).ToList();

						//Get all the sessions for those alerts
						List<Session> sessionsWithAlerts = alertsForUser.Select(p => p.Session).Distinct().ToList();

						foreach (var session in sessionsWithAlerts)
						{
							try
							{
								//pair down the alerts to just the ones for this session
								var alertsForUserAndSession = alertsForUser.Where(a => a.SessionID == session.SessionID).OrderBy(alert => alert.Sender.DefaultName).ToList();

								List<MarkupAlertEmailEntry> sessionAlertReport = MarkupAlertEmailBuilder.GetSessionMarkupAlertReport(session.SessionID, user.UserID, alertsForUserAndSession);

								// An empty report queues nothing, and nothing in this method marks
								// those alerts as notified.
								if (sessionAlertReport.Count > 0)
								{
									var includeImages = true;

									includeImages = false;

									MarkupAlertEmailData emailData = new MarkupAlertEmailData
									{
										SessionName = session.Name,
										SessionPublicID = session.PublicID,
										AlertEntries = sessionAlertReport,
										IncludeImages = includeImages
									};

									// The template object is shared across every user and session,
									// so its data must be set right before GetContent is called.
									template.data = emailData;
									var attachments = new List<EmailAttachment>();
									foreach (var markupAlertEntry in sessionAlertReport)
									{
										if (markupAlertEntry.AttachmentFilepath != "")
										{
											var emailAttachment = new EmailAttachment
											{
												AttachmentFilepath = markupAlertEntry.AttachmentFilepath,
												AttachmentID = markupAlertEntry.AttachmentID
											};
											attachments.Add(emailAttachment);
										}
									}

									string serializedContent = template.GetContent();

									var emailBody = new EmailBodyWithAttachments
									{
										Body = serializedContent,
										Attachments = attachments
									};

									var customProperties = new Dictionary<string, string>();
									customProperties[EmailDispatcher.EMAIL_BODY_TOKEN] = JsonConvert.SerializeObject(emailBody);
									customProperties[EmailDispatcher.EMAIL_SUBJECT_TOKEN] = "Markup notification for new markups in " + session.Name + ".";

									if (log.IsInfoEnabled)
									{
										var alertSubjectIds = alertsForUser.Count == 0 ? "" : string.Join(",", emailData.AlertEntries.Select(sa => sa.AlertSubjectID));

										log.InfoFormat("MarkupAlertEmailScheduledOperation: Queuing alert email to '{0}' with alert subject IDs of: '{1}'", user.Email, alertSubjectIds);
									}

									// A queueing failure is logged and not rethrown, so the
									// remaining sessions and users still get their e-mails.
									try
									{
										EmailDispatcher.QueueEmail("SessionMarkupAlertEmail", user.Email, session.SessionID, user.UserID, customProperties);
									}
									catch (Exception sendException)
									{
										log.Error(string.Format("MarkupAlertEmailScheduledOperation: Couldn't send session activity email to '{0}'", user.Email), sendException);
									}
								}
							}
							catch (Exception ex)
							{
								// Catching per session keeps one bad session from stopping the
								// user's other sessions.
								log.Error(string.Format("MarkupAlertEmailScheduledOperation: unable to send markup alert email for userID: {0} at SessionID: {1}", user.UserID, session.SessionID), ex);
							}
						}
					}
					catch (Exception ex)
					{
						log.Error(string.Format("MarkupAlertEmailScheduledOperation: unable to send markup alert email for userID: {0}", user.UserID), ex);
					}
				}

				//ALWAYS want to expire the unsubscribed ones
				try
				{
					// This runs even when sending failed, so unsubscribed alerts keep aging on
					// every run.
					ExpireUnsubscribedAlerts(context, unsentAlertSubjects, usersToEmail);
				}
				catch (Exception ex)
				{
					log.Error("MarkupAlertEmailScheduledOperation: Unable to expire unsubscribed alerts.", ex);
				}
			}
		}

		/// <summary>
		/// Returns a list of users to possibly email. Pulls from SessionMarkupAlertNotification settings. 
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="alerts">The alerts.</param>
		/// <returns></returns>
		public static List<User> GetUsersToEmail(StudioDbContext context, IQueryable<Alert> alerts)
		{
			// One ID per alert, so duplicates are expected. Contains below turns into a SQL IN
			// list.
			var userIDs = alerts.Select(p => p.RecipientID).ToList();

			// Only users with a SessionMarkupAlertNotification rule are kept. Distinct stops a
			// user with several matching rules from getting duplicate e-mails.
			var usersToNotifiy = context.UserNotificationRules.Where(p => userIDs.Contains(p.UserID) && p.Notification == typeof(SessionMarkupAlertNotification).Name).Select(p => p.User).Distinct().ToList();
			return usersToNotifiy;
		}

		/// <summary>
		/// Returns unsent alerts for markup notifications. Joins alert / alert subject, filters to emails that need to be notified, and queries distinct alert.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <returns></returns>
		public static IQueryable<Alert> GetUnsentAlerts(StudioDbContext context)
		{
			var alertTable = context.Alerts;
			var alertSubjectTable = context.AlertSubjects;

			// The join yields one row per alert subject, so Distinct collapses an alert that has
			// several unnotified subjects.
			var joinedResult = alertTable.Join(alertSubjectTable,
				  alert => alert.AlertID,
				  alertSubject => alertSubject.AlertID,
				  (alert, alertSubject) => new { alert, alertSubject })
				.Where(alertJoined => alertJoined.alert.Read == false && alertJoined.alert.Dismissed == false && alertJoined.alertSubject.Notified == false)
				.Select(alertJoined => alertJoined.alert).Distinct();

			return joinedResult;
		}

		/// <summary>
		/// Marks alert notifications as notified if they're in the list of all unsent alerts and we're not notifying users for them,
		/// once they have waited the configured number of attempts.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="allUnsentAlerts">The all unsent alerts.</param>
		/// <param name="usersToNotifiy">The users to notifiy.</param>
		public static void ExpireUnsubscribedAlerts(StudioDbContext context, IQueryable<Alert> allUnsentAlerts, List<User> usersToNotifiy)
		{
			//This gets all sent in alerts that we used to get our user list. We're really only concerned about ones that
			//we aren't emailing
			var userIDsToNotify = usersToNotifiy.Select(u => u.UserID).ToList();
			// These are the alerts whose recipient has no subscription and will not be e-mailed.
			var alertIDsToExpire = (from allUnsentAlertObject in allUnsentAlerts where !userIDsToNotify.Contains(allUnsentAlertObject.RecipientID) select allUnsentAlertObject.AlertID).ToList();

			var alertSubjectsToExpire = context.AlertSubjects.Where(x => alertIDsToExpire.Contains(x.AlertID)).ToList();

			foreach (var alertSubject in alertSubjectsToExpire)
			{
				// A null NotifyAttempts makes this comparison false, so a new subject takes the
				// else branch and starts counting. For example, with WaitForRender 3 the count
				// goes from null to 1, 2 and then 3 over three runs, and the fourth run marks the
				// subject notified.
				if(alertSubject.NotifyAttempts >= GlobalSettings.MarkupAlertNotificationSettings.WaitForRender)
				{
					alertSubject.Notified = true;
					// Changes are saved per subject, so an exception partway through keeps the
					// subjects already handled.
					context.SaveChanges();
				}
				else
				{
					if (!alertSubject.NotifyAttempts.HasValue)
						alertSubject.NotifyAttempts = 0;

					alertSubject.NotifyAttempts++;
					context.SaveChanges();
				}
			}
		}
	}
}
