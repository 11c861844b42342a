/*
 * Queues and sends templated emails. QueueEmail checks the address against stored users and
 * prefers an Active Directory address where the user has a directory link. It then stores the
 * email with its data serialized to XML bytes and returns the new id. SendEmail later loads that
 * email and its template by name, fills $name$ placeholders from the email's data, sends it and
 * stores status 200. SendTemplateEmail skips the queue and fills a template chosen by id from a
 * caller's dictionary, sending through the mail client the constructor configured.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

using Mirilix.Studio.Data.DB;
using Mirilix.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using log4net;
using Mirilix.Studio.Data.Authentication;
using System.Data.Entity;
using Mirilix.Core.Utilities;

namespace Mirilix.Studio.Data
{
    public class EmailDispatcher
    {
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The email data keys a template names for a body and a subject built by the sender.
        /// </summary>
        public const string EMAIL_BODY_TOKEN = "emailBody";
        public const string EMAIL_SUBJECT_TOKEN = "emailSubject";

        /// <summary>
        /// Each new instance reapplies the current global mail settings to the static CEmailer
        /// client, which both send methods call.
        /// </summary>
        public EmailDispatcher()
        {
            var smtpServer = GlobalSettings.EmailerSettings.EmailServer;
            var smtpPort = GlobalSettings.EmailerSettings.EmailServerPort;
            var smtpFromEmailAddress = GlobalSettings.EmailerSettings.EmailAddress;
            var smtpUsername = GlobalSettings.EmailerSettings.Username;
            var smtpPassword = GlobalSettings.EmailerSettings.Password;
            var smtpDisplayName = GlobalSettings.EmailerSettings.DisplayName;
            var replyToEmailAddress = GlobalSettings.EmailerSettings.ReplyTo;
            bool enableSsl = GlobalSettings.EmailerSettings.EnableSsl;

            CEmailer.SetEmailClient(smtpServer, smtpPort, smtpFromEmailAddress, smtpUsername, smtpPassword, smtpDisplayName, replyToEmailAddress, enableSsl);
        }

        public static int QueueEmail(string emailTemplateName, string emailAddress, int sessionID, int userID, Dictionary<string, string> emailData, string requesterIP = null)
        {
            var isActiveDirectoryCredentialsOnlyMode = GlobalSettings.ActiveDirectoryIntegrationSettings.AuthenticationMode == AuthenticationModeEnu.ActiveDirectoryCredentialsOnly;
            using (var db = StudioUtilities.CreateStudioDbContext())
            {
                // Check if user exist in the system, so we can check if this email is mapped to an AD user
                var isLocalUser = false;
                var userDbObj = db.Users.FirstOrDefault(u => u.Email == emailAddress);
                if (userDbObj != null)
                {
                    var adUserDbObj = userDbObj.ActiveDirectoryUser;
                    if(adUserDbObj != null)
                    {
                        // isLocalUser becomes true only for a stored user with an Active Directory
                        // link, which is the condition that lets the email through in
                        // credentials-only mode below.
                        isLocalUser = true;

                        var userSearcher = new WindowsIdentityResolver();
                        var emailFromActiveDirectory = userSearcher.GetUserEmail(adUserDbObj.UserGuid);
                        // If the directory returns an empty or null address, the stored address is
                        // kept, so the email is still queued to the database address.
                        if (!string.IsNullOrEmpty(emailFromActiveDirectory))
                        {
                            emailAddress = emailFromActiveDirectory;
                        }
                    }
                }

                // In credentials-only mode, an address with no directory-linked user returns -1
                // before anything is written. In any other mode the email is always queued.
                if (isActiveDirectoryCredentialsOnlyMode && !isLocalUser)
                {
                    Log.InfoFormat("The email {0}, for address: {1} should not be queued because it belongs to a user that has been imported from AD and the actual PDF Tool Studio server doesn't have AD properly configure or it is not running on a domain.", emailTemplateName, emailAddress);
                    return -1;
                }

                // These keys are written after the mode check, so a rejected email leaves the
                // caller's dictionary untouched.
                emailData["hostName"] = Studio.Settings.GetFromCache().HostName;
                emailData["copyrightYear"] = DateTime.UtcNow.Year.ToString();

                // Serialized after the two extra keys are set, so they are stored with the email.
                byte[] dataArr = StudioUtilities.String2ByteArray( StudioUtilities.Data2XML(emailData) );

                var emailDb = new Email()
                {
                    EmailTemplateName = emailTemplateName,
                    Priority = EmailPriority.Normal,
                    EmailAddress = emailAddress,
                    SessionID = sessionID,
                    UserID = userID,
                    Data = dataArr,
                };
                db.Emails.Add(emailDb);

                // After SaveChanges, Entity Framework fills in the database-generated EmailID on
                // emailDb, which the log line and the return value then read.
                db.SaveChanges();

                Log.InfoFormat("The email {0}, with ID: {2}, was queued for address: {1}. {3}", emailTemplateName, emailDb.EmailAddress, emailDb.EmailID, string.IsNullOrEmpty(requesterIP) ? "" : "Requested from IP: " + requesterIP);

                return emailDb.EmailID;
            }
        }

        /// <summary>
        /// Sets error 18000 for a missing email and 17000 for a missing template, returning without
        /// sending. Otherwise it renders, sends and saves status 200, and the out values end as
        /// UpdateEmail leaves them.
        /// </summary>
        public virtual void SendEmail(int emailID, out int errorCode, out string errorMessage)
        {
            errorCode=0;
            errorMessage=string.Empty;
            DBConnector dbConnector = new DBConnector();

            EmailData emailData = dbConnector.GetEmailByID(emailID, out errorCode, out errorMessage);
            if(emailData ==null)
            {
                errorCode=18000;
                errorMessage="Invalid Email ID";
                return;
            }
            string templateName = emailData.EmailTemplateName;
            // The template is found by the name stored on the email, so renaming a template
            // strands emails already queued under the old name.
            EmailTemplateData templateData = dbConnector.GetEmailTemplateByName(templateName, out errorCode, out errorMessage);
            if(templateData==null)
            {
                errorCode=17000;
                errorMessage="Invalid Email Template Name";
                return;
            }
            
            // The list holds body names followed by subject names. A name used in both appears
            // twice; on its second pass the body has no placeholder left to replace.
            List<string> templateParams = templateData.GetParameters();

            bool IsHtml = true;
            // ContentType 0 sends plain text. Any other value sends HTML and HTML-encodes the
            // values placed in the body.
            if(templateData.ContentType == 0)
            {
                IsHtml = false;
            }

            string body = templateData.TemplateText;
            body = ReplaceParameters(body, templateParams, emailData, IsHtml);

            string subject = templateData.Subject;
            // The subject is never HTML-encoded, even for an HTML email.
            subject = ReplaceParameters(subject, templateParams, emailData);

            // Only the template named SessionInvite goes through SendWithAttachments.
            if (templateName == "SessionInvite")
            {
                CEmailer.SendWithAttachments(emailData.EmailAddress, subject, body, IsHtml);
            }
            else
            {
                CEmailer.Send(emailData.EmailAddress, subject, body, IsHtml);
            }



                // Status 200 is written only after the send call returns; an exception from
                // CEmailer leaves the stored status unchanged.
                emailData.Status = 200;
            dbConnector.UpdateEmail(emailData, out errorCode, out errorMessage);
        }

        protected string ReplaceParameters(string inputString, List<string> parameters, EmailData email)
        {
            return ReplaceParameters(inputString, parameters, email, false);
        }

        /// <summary>
        /// Looks each template name up in email.Data, dropping a url: prefix for the lookup but
        /// keeping it in the placeholder. For name url:link and Data["link"], the encoded value
        /// replaces $url:link$. Names whose key is missing or whose value is null leave their
        /// placeholder in the text.
        /// </summary>
        private string ReplaceParameters(string inputString, List<string> parameters, EmailData email, bool htmlEncode)
        {
            if (parameters == null)
                return inputString;

            foreach (string parameter in parameters)
            {
                string newParamString = parameter;
                var escapeWithUrlEncoding = false;

                if (parameter.ToLower().StartsWith("url:"))
                {
                    newParamString = parameter.Replace("url:", "");
                    escapeWithUrlEncoding = true;
                }

                if (email.Data.ContainsKey(newParamString))
                {
                    var data = email.Data[newParamString];

                    if (data != null)
                    {
                        if (escapeWithUrlEncoding)
                        {
                            // URL encoding runs before HTML encoding, so a url value in an HTML
                            // body is encoded twice, for example a space becomes URL-encoded, then
                            // any ampersand becomes &amp;.
                            data = WebUtil.BBUrlEncode(data);
                        }

                        if (htmlEncode)
                        {
                            data = WebUtility.HtmlEncode(data);
                        }

                        inputString = inputString.Replace("$" + parameter + "$", data);
                    }
                }
            }

            return inputString;
        }

        protected string ReplaceParameters(string inputString, Dictionary<string, string> parameters)
        {
            return ReplaceParameters(inputString, parameters, false);
        }

        /// <summary>
        /// Walks the caller's dictionary rather than the template's names, so keys the template
        /// lacks change nothing. A key starting with url: (case-sensitive here) is URL-encoded and
        /// fills the placeholder without the prefix: key url:link fills $link$.
        /// </summary>
        private string ReplaceParameters(string inputString, Dictionary<string, string> parameters, bool htmlEncode)
        {
            if (parameters == null)
                return inputString;

            foreach (KeyValuePair<string, string> parameter in parameters)
            {
                string newParamString = parameter.Key;
                var escapeWithUrlEncoding = false;

                if (newParamString.StartsWith("url:"))
                {
                    newParamString = newParamString.Replace("url:", "");
                    escapeWithUrlEncoding = true;
                }

                var data = parameter.Value;

                if (data != null)
                {
                    if (escapeWithUrlEncoding)
                    {
                        data = WebUtil.BBUrlEncode(data);
                    }

                    if (htmlEncode)
                    {
                        data = WebUtility.HtmlEncode(data);
                    }

                    inputString = inputString.Replace("$" + newParamString + "$", data);
                }
            }

            return inputString;
        }


        /// <summary>
        /// Sends at once, with no queue row or status. errorCode keeps whatever
        /// GetEmailTemplateByID set unless the template is missing, and then it is 17000.
        /// </summary>
        public void SendTemplateEmail(int emailTemplateID, string emailAddress, Dictionary<string, string> parameters, out int errorCode, out string errorMessage)
        {
            errorCode = 0;
            errorMessage = string.Empty;

            var dbConnector = new DBConnector();

            var templateData = dbConnector.GetEmailTemplateByID(emailTemplateID, out errorCode, out errorMessage);

            if (templateData == null)
            {
                errorCode = 17000;
                errorMessage = "Invalid Email Template Name";
                return;
            }

            bool IsHtml = true;
            if (templateData.ContentType == 0)
            {
                IsHtml = false;
            }

            string body = templateData.TemplateText;
            body = ReplaceParameters(body, parameters, IsHtml);

            string subject = templateData.Subject;
            subject = ReplaceParameters(subject, parameters);

            CEmailer.Send(emailAddress, subject, body, IsHtml);
        }
          
    }
}
