/*
 * Sends error notifications for finalize jobs in the Error state, then marks each job so it is not
 * reported again. Execute loads the errored jobs and the distinct users who own them. For each
 * user it queues one templated email per job, then sets the job's status to NotifiedError and
 * saves. Any failure while handling a single job is logged, and that job is marked
 * SkippedNotifyError instead. Enabled is fixed at false, and Execute does not check it.
 */
namespace Mirilix.Studio.JobQueue
{
    using Mirilix.Studio.Data;
    using Mirilix.Studio.Data.EntityModel;
    using static Mirilix.Studio.Data.QdioUtilities;
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using System.Reflection;

    public class QdioJobResultScheduledOperation : IScheduledOperation
    {
        private readonly log4net.ILog _log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public string Name => Demeanor.StringEncryptor.ᐁ(
            "ᒺᓍᓒᓘᒉᒳᓘᓋᒉᒻᓎᓜᓞᓕᓝᓜ");

        public bool Enabled => false;

        public void Execute()
        {
            using (var context = StudioUtilities.CreateStudioDbContext())
            {
                // This is an IQueryable, so each per-user Where(...).ToList() below runs a new
                // database query instead of filtering an in-memory list.
                var erroredJobs = GetFinalizeErroredJobs(context);
                IEnumerable<User> UsersWithNonReportedErrors = GetUsersToEmail(context, erroredJobs);

                foreach (var user in UsersWithNonReportedErrors)
                {
                    var jobs = erroredJobs.Where(job => job.UserID == user.UserID).ToList();
                    // This exception is outside the per-job try, so it ends the whole run. It can
                    // happen when a user's jobs leave the Error state between the user query and
                    // this query.
                    if (jobs.Count == 0)
                    {
                        throw new Exception(string.Format(Demeanor.StringEncryptor.ᐁ("ᒾᓜᓎᓛᒉᓤᒙᓦᒉᓠᓒᓝᓑᒉᓓᓘᓋᓜᒉᓝᓘᒉᓛᓎᓙᓘᓛᓝᒉᓍᓒᓍᓗᓝᒉᓊᓌᓝᓞᓊᓕᓕᓢᒉᓑᓊᓟᓎᒉᓓᓘᓋᓜᒉᓝᓘᒉᓛᓎᓙᓘᓛᓝᒤ"), user.UserID));
                    }

                    foreach (var job in jobs)
                    {
                        try
                        {
                            // The job's ItemID is treated as a DocumentID. A missing document
                            // throws and is handled by the catch below.
                            var doc = context.Documents.FirstOrDefault(x => x.DocumentID == job.ItemID);

                            if (doc == null)
                            {
                                throw new Exception(string.Format(Demeanor.StringEncryptor.ᐁ("ᒬᓘᓞᓕᓍᓗᓝᒉᓎᓖᓊᓒᓕᒉᓓᓘᓋᒉᓤᒙᓦᒉᓝᓘᒉᓞᓜᓎᓛᒉᓤᒚᓦᒉᓋᓎᓌᓊᓞᓜᓎᒉᓝᓊᓛᓐᓎᓝᒉᓍᓘᓌᒉᓤᒛᓦᒉᓍᓘᓎᓜᓗᓝᒉᓎᓡᓒᓜᓝ"), job.JobID, user.UserID, job.ItemID));
                            }

                            Session session = doc.Session;
                            var sessionID = session.PublicID;
                            string sessionName = session.Name;

                            if (session.ProjectID != null)
                            {
                                var projectV = session.Project.PublicID;
                            }

                            // When a session has no project, a fixed placeholder name is used
                            // instead of dereferencing session.Project.
                            var projectName = session.ProjectID != null ? session.Project.Name : Demeanor.StringEncryptor.ᐁ("ᓄᒲᓝᓎᓖᒉᓗᓘᓝᒉᓒᓗᒉᓙᓛᓘᓓᓎᓌᓝᒉᓊᓗᓢᓖᓘᓛᓎᓆ");

                            var templateParams = new Dictionary<string, string>();
                            templateParams[Demeanor.StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒷᓊᓖᓎ")] = projectName;
                            templateParams[Demeanor.StringEncryptor.ᐁ("ᒼᓎᓜᓜᓒᓘᓗᒷᓊᓖᓎ")] = sessionName;
                            templateParams[Demeanor.StringEncryptor.ᐁ("ᒾᓜᓎᓛᒷᓊᓖᓎ")] = user.DefaultName;
                            templateParams[Demeanor.StringEncryptor.ᐁ("ᒭᓘᓌᓞᓖᓎᓗᓝᒷᓊᓖᓎ")] = doc.Name;

                            EmailDispatcher.QueueEmail(Demeanor.StringEncryptor.ᐁ("ᒺᓍᓒᓘᒯᓒᓗᓊᓕᓒᓣᓎᒯᓊᓒᓕᓎᓍ"), user.Email, session.SessionID, user.UserID, templateParams, null);

                            // Saving after each job moves it out of the Error filter, so later
                            // runs skip jobs that were already notified.
                            job.Status = (int)QdioJobStatus.NotifiedError;
                            context.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            // The catch saves SkippedNotifyError for any failure, whether from the
                            // document lookup, the email queuing or the earlier save. If this save
                            // also throws, the exception escapes Execute.
                            _log.ErrorFormat(ex.Message);
                            job.Status = (int)QdioJobStatus.SkippedNotifyError;
                            context.SaveChanges();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Method to get all finalize jobs in the error state that haven't sent their error notification
        /// </summary>
        public static IQueryable<QdioJob> GetFinalizeErroredJobs(StudioDbContext context)
        {
            // Selects jobs by status and task type only, so the error-state filter is what keeps
            // already-notified jobs out.
            var erroredJobs = context.QdioJobs.Where(job =>
                job.Status == (int)QdioJobStatus.Error
                && job.TaskType == QdioTaskTypes.Finalize).Distinct();
            return erroredJobs;
        }

        public static IEnumerable<User> GetUsersToEmail(StudioDbContext context, IQueryable<QdioJob> JobsToReport)
        {
            // Jobs with no UserID are excluded here, so they are never emailed and their status
            // never changes. ToList loads the users once for the loop.
            var UsersWithNonReportedErrors = JobsToReport.Where(job => job.UserID.HasValue).Select(job => job.User).Distinct().ToList();
            return UsersWithNonReportedErrors;
        }

        public static string GetErrorPhrase(QdioJobStatus status)
        {
            return Demeanor.StringEncryptor.ᐁ("ᓝᓑᓎᒉᓓᓘᓋᒉᓏᓊᓒᓕᓎᓍᒗ");
        }
    }
}
