/*
 * Stores SMTP account settings, with empty strings and port 465 as defaults, and sends a test
 * message from the configured address to itself to check them. SendTestEmail shows a wait cursor
 * while the send blocks. It reports any failure as false rather than throwing, and the finally
 * block restores the previous cursor.
 */
using System;
using System.Net;
using System.Net.Mail;
using System.Windows.Forms;

namespace Mirilix.Studio.Administration.Models
{
  public class EmailAccountModel
  {
    public EmailAccountModel()
      : base()
    {
      Server = string.Empty;
      Port = 465; // Standard SSL port
      EmailAddress = string.Empty;
      UserName = string.Empty;
      Password = string.Empty;
      ReplyToAddress = string.Empty;
      EnableSsl = false;
      EnableEmails = false;
    }

    public string Server { get; set; }
    public int Port { get; set; }
    public string EmailAddress { get; set; }
    public string UserName { get; set; }
    public string Password { get; set; }
    public string ReplyToAddress { get; set; }
    public bool EnableSsl { get; set; }
    public bool EnableEmails { get; set; }

    public bool SendTestEmail(string subject, string body)
    {
      var oldCursor = Cursor.Current;
      try
      {
        Cursor.Current = Cursors.WaitCursor;

        using (SmtpClient client = new SmtpClient(Server, Port))
        {
          // 30 seconds is 30000 milliseconds, the unit SmtpClient.Timeout takes.
          client.Timeout = (int)TimeSpan.FromSeconds(30).TotalMilliseconds;
          client.UseDefaultCredentials = false;
          client.Credentials = new NetworkCredential(UserName, Password);
          client.EnableSsl = EnableSsl;
          using (MailMessage mail = new MailMessage())
          {
            mail.From = new MailAddress(EmailAddress);
            // The message is addressed back to the sender, so no separate recipient has to be
            // configured.
            mail.To.Add(new MailAddress(EmailAddress));
            // A reply-to is added only when ReplyToAddress is set.
            if (!string.IsNullOrEmpty(ReplyToAddress))
              mail.ReplyToList.Add(new MailAddress(ReplyToAddress));
            mail.Subject = subject;
            mail.Body = body;
            client.Send(mail);
          }
        }

        return true;
      }
      catch
      {
        return false;
      }
      finally
      {
        Cursor.Current = oldCursor;
      }
    }

    public int PollingInterval { get; set; }

  }
}
