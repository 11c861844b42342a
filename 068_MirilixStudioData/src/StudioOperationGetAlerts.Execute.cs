using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace Mirilix.Studio.Data
{
    public partial class StudioOperationGetAlerts
    {
        /// <summary>
        /// Returns the alerts sent to the user that have not been dismissed, newest first, each markup
        /// subject with its markup's document, page and type.
        /// </summary>
        private List<AlertResponse> DoExecute()
        {
            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);

            var alerts = DbContext.Alerts.Include(a => a.Sender).Include(a => a.Session).Include(a => a.AlertSubjects)
                .Where(a => a.RecipientID == user.UserID && !a.Dismissed)
                .OrderByDescending(a => a.Created)
                .ToList();

            return alerts.Select(a => new AlertResponse
            {
                AlertID = a.AlertID,
                SenderID = a.SenderID,
                SenderName = a.Sender.DefaultName,
                SenderEmail = a.Sender.Email,
                Subjects = a.AlertSubjects.Select(s =>
                {
                    var markup = DbContext.Markups.Find(s.Value);
                    return (AAlertValue)new MarkupAlertValue
                    {
                        Subject = s.Subject,
                        MarkupID = s.Value,
                        DocumentID = markup == null ? 0 : markup.DocumentID,
                        PageNumber = markup == null ? (int?)null : markup.PageNumber,
                        MarkupType = markup == null ? null : markup.Type
                    };
                }).ToList(),
                Dismissed = a.Dismissed,
                Read = a.Read,
                Created = a.Created,
                DisplayValue = a.DisplayValue,
                PagePosition = a.PagePosition,
                SessionPublicID = a.Session == null ? null : a.Session.PublicID
            }).ToList();
        }
    }
}
