namespace Demeanor
{
    internal static class StringEncryptor
    {
        internal static string Decrypt(string a)
        {
            char[] chars = a.ToCharArray();
            int index = chars.Length;
            while (--index >= 0)
            {
                // Shifts every character down by 5225. The input must already be shifted up by the
                // same amount.
                chars[index] = (char)(chars[index] - 5225);
            }
            // Interned, so repeated calls with the same input return one shared string instance.
            return string.Intern(new string(chars));
        }

        // Hidden strings are not decoded here: the text is returned as it is given.
        internal static string ᐁ(string a)
        {
            return a;
        }

        // The names of the private MSMQ queues that the container opens for notifications and for
        // scheduled operations.
        internal const string NOTIFICATION_QUEUE_PATH = "studionotifications";
        internal const string SCHEDULED_OPERATIONS_QUEUE_PATH = "studioscheduledoperations";

        // The user agent given for requests made with none of their own.
        internal const string UNKNOWN_USER_AGENT = "Unknown";

        // The session expiration e-mails: their templates (as Templates names them), the fields they fill (the
        // session's name and public id under the keys the other session e-mails use; the date and time left under
        // their own names) and the expiration date's form (its own name: no form stands in the tree).
        internal const string SESSION_EXPIRATION_REMINDER_KEY = Mirilix.Utilities.Collaboration.Templates.EMAIL_SESSION_EXPIRATION_REMINDER;
        internal const string ENDED_SESSION_EXPIRATION_KEY = Mirilix.Utilities.Collaboration.Templates.EMAIL_SESSION_ENDED;
        internal const string SESSION_EXPIRATION_RENEWED_KEY = Mirilix.Utilities.Collaboration.Templates.EMAIL_SESSION_RENEWED;
        internal const string SESSION_NAME_KEY = "sname";
        internal const string DIRECT_LINK_KEY = "sguid";
        internal const string EXPIRATION_DATE_KEY = "EXPIRATION_DATE_KEY";
        internal const string TIME_REMAINING_KEY = "TIME_REMAINING_KEY";
        internal const string EXPIRATION_DATE_FORMAT_STRING = "EXPIRATION_DATE_FORMAT_STRING";
        internal const string EMPTY = "";

        // Hidden strings are not decoded here: the text is returned as it is given.
        internal static string Encrypt(string a)
        {
            return a;
        }
    }
}
