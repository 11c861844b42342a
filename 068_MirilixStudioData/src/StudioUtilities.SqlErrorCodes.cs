/*
 * Holds private helpers of StudioUtilities: one joins the first three capture groups of a regex
 * match through a format string, one tests whether a user role carries one fixed role name, and an
 * enum names the SQL Server error numbers for duplicate keys.
 */
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Data.SqlClient;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Net.Mail;
using System.Net.Security;
using System.Net.Sockets;
using System.ServiceModel.Web;
using System.ServiceProcess;
using System.Text.RegularExpressions;

using log4net;

using Mirilix.Core.Utilities;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Utilities;

using Newtonsoft.Json;
using BCrypt.Net;

namespace Mirilix.Studio.Data
{
    public static partial class StudioUtilities
    {
        #region Private Methods

        private static string FormatMatchGroups(Match a)
        {
            // A group number the pattern lacks gives an empty Value, so this never throws for a
            // missing group.
            return string.Format(Demeanor.StringEncryptor.ᐁ("ᓤᒙᓦᒖᓤᒚᓦᒖᓤᒛᓦ"), a.Groups[1].Value, a.Groups[2].Value, a.Groups[3].Value);
        }

        private static bool HasNamedRole(UserRole a)
        {
            // The == comparison is ordinal and case-sensitive, and a null Role throws.
            return a.Role.RoleName == Demeanor.StringEncryptor.ᐁ("ᒽᓎᓌᓑᓗᓒᓌᓒᓊᓗ");
        }

        #endregion Private Methods

        /// <summary>
        /// SQL Server raises 2601 for a duplicate key in a unique index and 2627 for a unique or
        /// primary key constraint.
        /// </summary>
        private enum SqlErrorCodes : int
        {
            DuplicateKey_UniqueIndex = 2601,
            DuplicateKey_UniqueConstraint = 2627,
        }
    }
}
