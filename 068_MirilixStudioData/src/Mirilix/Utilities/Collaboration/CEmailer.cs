/*
 * Sends email over SMTP using connection and sender settings held in static fields. SetEmailClient
 * must be called before sending, because Send and SendWithAttachments read those fields to build a
 * new SmtpClient for every message. Both send methods hold one shared lock, so only one message
 * goes out at a time, and each message carries a header with a fresh token from
 * GenerateEmailSecurityToken. SendWithAttachments expects its message as JSON for
 * EmailBodyWithAttachments, embeds each listed file as an inline PNG, and deletes those files
 * after sending.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using log4net;
using Newtonsoft.Json;

namespace Mirilix.Utilities.Collaboration
{
    public static class CEmailer
    {
        public const string KEY_EMAIL = "email";
        public const string KEY_EMAIL_NEW = "newemail";
        public const string KEY_EMAIL_VALIDATION_KEY = "validationkey";
        public const string KEY_HOST = "hostname";
        public const string KEY_HOST_EMAIL = "hostemail";
        public const string KEY_INVITER_NAME = "InviterName";
        public const string KEY_INVITER_EMAIL = "InviterEmail";
        public const string KEY_SESSION_NAME = "sessionname";
        public const string KEY_SESSION_ID = "sessionid";
        public const string KEY_PROJECT_NAME = "ProjectName";
        public const string KEY_PROJECT_ID = "ProjectID";
        public const string KEY_MESSAGE = "message";
        public const string KEY_TOKEN = "token";
        public const string KEY_REPORT_BODY = "report";

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Shared by both send methods, so sends from different threads run one after another.
        /// </summary>
        private static readonly object LockObject = new object();

        private static string _email = string.Empty;
        private static string _displayName = string.Empty;
        private static string _replyTo = string.Empty;
        private static string _password;
        private static string _username;
        private static int _port;
        private static string _server;
        private static bool _enableSsl = false;

        /// <summary>
        /// Replaces every connection and sender setting used by later sends; it does not contact
        /// the server.
        /// </summary>
        public static void SetEmailClient(string emailServer, int port, string email, string username, string password, string displayName, string replyTo, bool enableSsl)
        {
            _enableSsl = enableSsl;
            _password = password;
            _username = username;
            _port = port;
            _server = emailServer;
            _replyTo = replyTo;
            _displayName = displayName;
            _email = email;
        }

        public static void Send(string pEmailAddress, string pSubject, string pMessage, bool pHtml)
        {
            lock (LockObject)
            {
              // A new client per message means each send opens its own connection with the current
              // settings.
              using (var email = new System.Net.Mail.SmtpClient(_server, _port))
              {
                email.Credentials = new System.Net.NetworkCredential(_username, _password);
                email.EnableSsl = _enableSsl;
                // 30 seconds, which is 30000 milliseconds, for the whole synchronous send.
                email.Timeout = (int)TimeSpan.FromSeconds(30).TotalMilliseconds;

                using (var mail = new System.Net.Mail.MailMessage())
                {
                  mail.From = new System.Net.Mail.MailAddress(_email, _displayName);
                  mail.To.Add(new System.Net.Mail.MailAddress(pEmailAddress));
                  mail.ReplyToList.Add(new System.Net.Mail.MailAddress(_replyTo));
                  mail.Subject = pSubject;
                  mail.IsBodyHtml = pHtml;
                  mail.Body = pMessage;
                  mail.Headers[Constants.BB_EMAIL_HEADER_TOKEN] = GenerateEmailSecurityToken();

                  // Send is synchronous and throws on SMTP failure; the exception reaches the
                  // caller after the lock and both objects are released.
                  email.Send(mail);
                }
              }
            }
        }

        public static void SendWithAttachments(string pEmailAddress, string pSubject, string pMessage, bool pHtml)
        {
          lock (LockObject)
          {
            using (var email = new System.Net.Mail.SmtpClient(_server, _port))
            {
              email.Credentials = new System.Net.NetworkCredential(_username, _password);
              email.EnableSsl = _enableSsl;
              email.Timeout = (int)TimeSpan.FromSeconds(30).TotalMilliseconds;
                
              // pMessage must be JSON with Body and Attachments, and the HTML body is taken only
              // from it.
              var body = JsonConvert.DeserializeObject<EmailBodyWithAttachments>(pMessage);

              using (var mail = new System.Net.Mail.MailMessage())
              {
                mail.From = new System.Net.Mail.MailAddress(_email, _displayName);
                mail.To.Add(new System.Net.Mail.MailAddress(pEmailAddress));
                mail.ReplyToList.Add(new System.Net.Mail.MailAddress(_replyTo));
                mail.Subject = pSubject;

                // The HTML body is encoded as UTF-8, so characters outside ASCII survive.
                var htmlView = System.Net.Mail.AlternateView.CreateAlternateViewFromString(body.Body, Encoding.UTF8, "text/html");
                mail.AlternateViews.Add(htmlView);
                mail.Headers[Constants.BB_EMAIL_HEADER_TOKEN] = GenerateEmailSecurityToken();

                foreach (var attachment in body.Attachments)
                {
                  // Each file becomes a LinkedResource whose Content-ID is AttachmentID, so the
                  // HTML can reference it as cid:AttachmentID. Every attachment is labelled
                  // image/png and named AttachmentID plus .png, whatever the file holds.
                  var inlineLinkedAttachment = new System.Net.Mail.LinkedResource(attachment.AttachmentFilepath);
                  inlineLinkedAttachment.ContentType.MediaType = "image/png";
                  inlineLinkedAttachment.ContentId = attachment.AttachmentID;
                  inlineLinkedAttachment.ContentType.Name = attachment.AttachmentID + ".png";
                  htmlView.LinkedResources.Add(inlineLinkedAttachment);
                }

                email.Send(mail);
              }

              // This loop runs after the MailMessage is disposed, which also disposes its views
              // and linked resources and releases the file handles. It is reached only when the
              // send succeeded, so a failed send leaves the files on disk.
              foreach (var attachment in body.Attachments)
              {
                var fileInfo = new FileInfo(attachment.AttachmentFilepath);
                try
                {
                  if (fileInfo.Exists)
                    fileInfo.Delete();
                }
                catch (Exception e)
                {
                  // A failed delete is logged and skipped, so the remaining files are still tried
                  // and the send is not reported as failed.
                  Log.ErrorFormat("Failed to delete temp file expense report: {0} Error: {1}", attachment.AttachmentFilepath, e);
                }
              }
            }
          }
        }

        /// <summary>
        /// True for an address at one of the three listed public mail domains, or for one whose
        /// local part parses as a GUID.
        /// </summary>
        private static bool IsBadInviteEmailAddress(string pEmailAddress)
        {
            // We don't want to send invitations to public email providers or guids (used for testing)
            if (pEmailAddress.EndsWith(Constants.EMAIL_DOMAIN_HOTMAIL) ||
                pEmailAddress.EndsWith(Constants.EMAIL_DOMAIN_GMAIL) ||
                pEmailAddress.EndsWith(Constants.EMAIL_DOMAIN_YAHOO))
            {
                Log.InfoFormat("Ignoring invitation to public email provider {0}", pEmailAddress);
                return true;
            }

            // Check to see if it's a GUID
            var strs = pEmailAddress.Split('@');
            Guid guid;
            // Example: a local part such as 3f2504e0-4f89-11d3-9a0c-0305e82c3301 parses, so that
            // address is treated as bad.
            if (strs.Length > 0 && Guid.TryParse(strs[0], out guid))
            {
                Log.InfoFormat("Ignoring invitation to GUID email {0}", pEmailAddress);
                return true;
            }

            return false;
        }
        private static string GenerateEmailSecurityToken()
        {
            // The token is the prefix, the current local time in ticks, the separator, a random
            // 64-bit number and then the end marker.
            var token = Constants.BB_EMAIL_HEADER_PREFIX;

            var ticks = DateTime.Now.Ticks;
            token += ticks;
            token += Constants.BB_EMAIL_HEADER_SECURITY_TOKEN_SEPARATOR;

            var gen = new RNGCryptoServiceProvider();
            var salt = new byte[8];
            gen.GetBytes(salt);
            // The eight random bytes fill one signed Int64, so the number can be negative and
            // carry a minus sign in the header.
            var randomNum = BitConverter.ToInt64(salt, 0);
            token += randomNum;

            token += Constants.BB_EMAIL_HEADER_PREFIX_END;
            return token;
        }
    }
}
