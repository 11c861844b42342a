/*
 * Scheduled job that sends emails queued in the database through an EmailDispatcher. One database
 * context, created in the constructor, is shared by every method for the lifetime of the instance.
 * Execute first returns any emails left in Sending status to Pending. SendEmails then collects the
 * Pending IDs, marks them all Sending and sends each one. Send failures are logged and recorded as
 * an Error status holding the exception text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Mirilix.Studio.Data;
using log4net;

namespace Mirilix.Studio.JobQueue
{
    public class EmailerScheduledOperation : IScheduledOperation
    {
        /// <summary>
        /// Created once and kept for the instance's lifetime, so entities loaded through it stay
        /// tracked across calls and across runs of Execute.
        /// </summary>
        private readonly Data.EntityModel.StudioDbContext _dbContext;
        private EmailDispatcher _emailDispatcher;
        private readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public EmailerScheduledOperation()
        {
            _dbContext = StudioUtilities.CreateStudioDbContext();
            // Assigned through the public property, so the dispatcher can be replaced after
            // construction.
            EmailDispatcher = new EmailDispatcher();
        }

        /// <summary>
        /// Read from settings each time the property is accessed, not cached.
        /// </summary>
        public bool Enabled => GlobalSettings.EmailerSettings.Enabled;

        public string Name => "Emailer";

        public EmailDispatcher EmailDispatcher
        {
            get { return _emailDispatcher; }
            set { _emailDispatcher = value; }
        }

        public void Execute()
        {
            // Emails still at Sending when a run starts are reset so that this run's Pending query
            // picks them up again; an email marked Sending by an earlier run that did not finish
            // is therefore sent on a later run.
            UpdateEmails_Sending2Pending();
            SendEmails();
        }

        //Queue email for sending
        public void DBQueueEmail(int emailID)
        {
            // An unknown ID is ignored; a found email is saved immediately, one save per email.
            var email = _dbContext.Emails.FirstOrDefault(e => e.EmailID == emailID);
            if (email != null)
            {
                email.Status = EmailStatus.Sending;
                _dbContext.SaveChanges();
            }
        }

        //Update email with an error
        public void DBErrorEmail(int emailID, string message)
        {
            var email = _dbContext.Emails.FirstOrDefault(e => e.EmailID == emailID);
            if (email != null)
            {
                email.Status = EmailStatus.Error;
                // The message is stored as UTF-8 bytes, not as text.
                email.ErrorMessage = Encoding.UTF8.GetBytes(message);
                _dbContext.SaveChanges();
            }
        }

        public void SendEmails()
        {
            var readyEmails = GetEmailsToSend();
            //Must call db update first else EmailDispatcher.SendEmails may not complete in one loop and lead to 
            //an email getting sent more than once if Status not updated to queued
            foreach (var emailID in readyEmails)
            {
                DBQueueEmail(emailID);
            }
            foreach (var emailID in readyEmails)
            {
                SendEmail(emailID);
            }
        }

        public void SendEmail(int emailID)
        {
            var retryCount = 0;
            var lastErrorMessage = string.Empty;

            try
            {
                // Requires Sending status, so an email whose status has changed since it was
                // queued is skipped without sending.
                var email = _dbContext.Emails.FirstOrDefault(e => e.EmailID == emailID && e.Status == EmailStatus.Sending);
                if (email == null)
                    return;

                EmailDispatcher.SendEmail(emailID, out retryCount, out lastErrorMessage);
                Log.InfoFormat("Email sent for {0} to {1}", email.EmailTemplateName, email.EmailAddress);
            }
            catch (Exception e)
            {
                var errorMsg = e.ToString();
                Log.Error("SN_EmailScheduledOperation Error", e);
                // ReSharper disable once EmptyGeneralCatchClause
                try
                {
                    // Recording the error is best effort: any failure while saving it is
                    // swallowed, so one bad email does not stop the loop over the remaining IDs.
                    DBErrorEmail(emailID, errorMsg);
                }
                catch
                {
                }
            }
        }

        public List<int> GetEmailsToSend()
        {
            var emails = _dbContext.Emails
                .Where(e => e.Status == EmailStatus.Pending)
                .Select(e => e.EmailID).ToList();
            return emails;
        }

        public void UpdateEmails_Sending2Pending()
        {
            // The query is enumerated lazily in the loop, and all the status changes are saved
            // together after it.
            var readyOrErrorList = _dbContext.Emails.Where(e => e.Status == EmailStatus.Sending);
            foreach (var email in readyOrErrorList)
            {
                email.Status = EmailStatus.Pending;
            }
            _dbContext.SaveChanges();
        }
    }
}
