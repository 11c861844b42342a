/*
 * Filters a semicolon-separated address list down to the entries RegexUtilities accepts and
 * rejoins them with semicolons. Null comes back for blank input or when no entry survives.
 */
using System;
using System.Linq;
using System.Text;

namespace Mirilix.Core.XFA
{
    public class EmailUtilities
    {
        public static string CleanseEmailAddresses(string emailAddresses)
        {
            var sb = new StringBuilder();
            if (string.IsNullOrWhiteSpace(emailAddresses))
                return null;

            var list = emailAddresses.Split(new char[] { ';' });
            if (list.Length == 0)
                return null;

            foreach(var ea in list)
            {
                if (RegexUtilities.IsValidEmail(ea))
                {
                    sb.Append(ea);
                    sb.Append(';');
                }
            }

            string result = sb.ToString().TrimEnd(new char[] { ';' });

            if (string.IsNullOrWhiteSpace(result))
                return null;

            return result;
        }
    }
}
