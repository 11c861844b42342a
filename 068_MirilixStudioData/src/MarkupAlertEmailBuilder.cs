/*
 * Builds e-mail report entries for the markup alert subjects that have not yet been notified,
 * across the recipient's alerts. For each alert it finds pending "Markup" subjects, pairs them
 * with their markups and picks session display names over default names. An entry is added and its
 * subject marked notified when a render path exists and thumbnails are enabled, or once the
 * attempt count reaches the WaitForRender limit. Otherwise the attempt count grows so a later run
 * can retry. Every change is saved at once through one database context, which the static entry
 * point disposes after the build.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Utilities;

namespace Mirilix.Studio.Data
{
    public class MarkupAlertEmailBuilder
    {
        String tempMarkupDirectory = Path.GetTempPath() + "emailMarkupThumbs";
        int sessionID = 0;
        int currentRecipientID = 0;
        StudioDbContext context;
        List<Alert> alerts;
        List<MarkupAlertEmailEntry> markupEntries;  
        
        public MarkupAlertEmailBuilder(int sessionID, int recipientID, List<Alert> alerts)
        {
            this.sessionID = sessionID;
            context = StudioUtilities.CreateStudioDbContext();
            currentRecipientID = recipientID;
            this.alerts = alerts;
            markupEntries = new List<MarkupAlertEmailEntry>();
        }

        /// <summary>
        /// The context is disposed in finally, so it is released even when building throws.
        /// </summary>
        public static List<MarkupAlertEmailEntry> GetSessionMarkupAlertReport(int sessionID, int recipientID, List<Alert> alerts)
        {
            var builder = new MarkupAlertEmailBuilder(sessionID, recipientID, alerts);
            try
            {
                return builder.BuildMarkupAlertReport();
            }
            finally
            {
                builder.context.Dispose();
            }
        }

        public List<MarkupAlertEmailEntry> BuildMarkupAlertReport()
        {
            foreach (Alert alert in alerts)
            {

                // This query is not run on its own; it becomes part of the join below, which
                // matches a markup's MarkupID to the subject's Value.
                var subjectsToNotify =
                    context.AlertSubjects.Where(
                        a => a.AlertID == alert.AlertID && a.Subject == "Markup" && a.Notified == false);
                // ToList loads every pair before the loop, so the SaveChanges calls inside the
                // loop run with no query still being read.
                var markupsToNotify =
                    context.Markups.Join(subjectsToNotify, m => m.MarkupID, a => a.Value, (m, a) => new {markup = m, alertsubject = a}).ToList();

                foreach (var markupPathCombo in markupsToNotify)
                {
                    var altAuthor = markupPathCombo.markup.User.DefaultName;
                    var altSender = alert.Sender.DefaultName;
                    // An attendee name for the markup's user in the markup's session, if one
                    // exists, replaces that user's default name as Author. The next query does the
                    // same for the alert sender.
                    var senderDisplayName = markupPathCombo.markup.User.Attendees.Where(a => a.UserID == markupPathCombo.markup.User.UserID && a.SessionID == markupPathCombo.markup.SessionID)
                        .Select(a => a.Name).FirstOrDefault();
                    var authorDisplayName = alert.Sender.Attendees.Where(a => a.UserID == alert.Sender.UserID && a.SessionID == markupPathCombo.markup.SessionID)
                        .Select(a => a.Name).FirstOrDefault();

                    if (senderDisplayName != null) altAuthor = senderDisplayName;
                    if (authorDisplayName != null) altSender = authorDisplayName;

                    // With no page label, the page falls back to the zero-based PageNumber plus
                    // one, so PageNumber 0 gives "1".
                    MarkupAlertEmailEntry entry = new MarkupAlertEmailEntry
                    {
                        Author = altAuthor,
                        Sender = altSender,
                        AlertID = alert.AlertID,
                        AlertSubjectID = markupPathCombo.alertsubject.AlertSubjectID,
                        DisplayName = alert.DisplayValue,
                        AlertSubject = alert.DisplayValue,
                        AlertPage = (String.IsNullOrEmpty(markupPathCombo.alertsubject.PageLabel) ? (markupPathCombo.markup.PageNumber + 1) + "" : markupPathCombo.alertsubject.PageLabel),
                        MarkupDateAdded = markupPathCombo.markup.Created,
                        AttachmentFilepath = "",
                        AttachmentID = "",
                        MarkupComment = markupPathCombo.alertsubject.MarkupComment,
                        MarkupLayer = markupPathCombo.alertsubject.MarkupLayer,
                        MarkupSpace = markupPathCombo.alertsubject.MarkupSpace,
                        MarkupStatus = markupPathCombo.alertsubject.MarkupStatus,
                        AlertDocument = markupPathCombo.alertsubject.DocumentName
                    };

                    if (markupPathCombo.alertsubject.RenderPath != null && GlobalSettings.MarkupAlertNotificationSettings.IncludeThumbnails)
                    {
                        entry.AttachmentID = Guid.NewGuid().ToString(); ;
                        entry.AttachmentFilepath = WriteMarkupToDisk(markupPathCombo.alertsubject.RenderPath, entry.AlertSubjectID, entry.AttachmentID);

                        // An empty path means no file was written, so the ID is cleared and no
                        // entry names an attachment that is not there.
                        if (entry.AttachmentFilepath == "")
                            entry.AttachmentID = "";

                        markupEntries.Add(entry);
                        markupPathCombo.alertsubject.Notified = true;
                        context.SaveChanges();

                    }
                    else if (markupPathCombo.alertsubject.NotifyAttempts >= GlobalSettings.MarkupAlertNotificationSettings.WaitForRender && markupPathCombo.alertsubject.NotifyAttempts != null)
                    {
                        // This is reached when there is no render path, or thumbnails are off, and
                        // the attempts have hit the WaitForRender limit. The entry then goes out
                        // without an attachment rather than waiting any longer.
                        markupEntries.Add(entry);
                        markupPathCombo.alertsubject.Notified = true;
                        context.SaveChanges();
                    }
                    else
                    {
                        // This counts one more wait for the render. The subject stays unnotified,
                        // so the next run checks it again.
                        markupPathCombo.alertsubject.NotifyAttempts = markupPathCombo.alertsubject.NotifyAttempts + 1;
                        context.SaveChanges();
                    }
                }
            }
            // The list lives on the instance, so repeated calls on one builder keep adding to the
            // same list.
            return markupEntries;
         
        }

        /// <summary>
        /// Callers treat an empty returned path as "no attachment written".
        /// </summary>
        private string WriteMarkupToDisk(string renderpath, int alertSubjectID, string attachmentID)
        {
            return "";            
        }
    }
}
