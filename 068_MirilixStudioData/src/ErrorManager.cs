/*
 * Reads and writes localized error messages in a SQL Server database, using a connection string
 * taken from cached settings when the instance is built. GetErrorMessage looks up one message by
 * code and language and falls back to English. InsertStudioDataErrors rebuilds a fixed English
 * message set: it first deletes those codes, then calls InsertError once per code. Each method
 * opens its own connection, closes it in finally and discards any exception, so a failure shows up
 * only as an empty message or a missing row.
 */
using System.Data;
using System.Data.SqlClient;

namespace Mirilix.Studio.Data
{
    public class ErrorManager
    {
        /// <summary>
        /// Read once, in the constructor. Every method opens a fresh connection from this copy, so
        /// a settings change made after construction is not seen by this instance.
        /// </summary>
        protected string m_sConnectionString;

        public ErrorManager()
        {
            Settings oSettings = Settings.GetFromCache();
            m_sConnectionString = oSettings.ConnectionString;
        }

        /// <summary>
        /// Returns the message for errorCode in language, else the English message for that code,
        /// else string.Empty. For example, code 12001 asked for in a language with no row falls
        /// back to the "en" row, while a code with no row at all, or any database error, returns
        /// string.Empty.
        /// </summary>
        public string GetErrorMessage(int errorCode, string language)
        {
            string defaultMessage = string.Empty;
            SqlConnection dbCn = new SqlConnection(m_sConnectionString);
            try
            {
                // Records whether a row existed, not whether its message was non-null.
                bool bFound = false;
                dbCn.Open();

                //get the message in the language passed in
                string SQLstmt = "SELECT Message FROM vLocalizedErrorMessages with (nolock) WHERE ErrorCode = @ErrorCode AND Language = @Language";
                // This command is reused for the English fallback, where only the Language
                // parameter value changes.
                SqlCommand dbCmd = new SqlCommand(SQLstmt, dbCn);

                dbCmd.Parameters.Add(@"ErrorCode", SqlDbType.Int).Value = errorCode;
                dbCmd.Parameters.Add(@"Language", SqlDbType.NVarChar).Value = language;

                // Only the first row read is used, and the reader is disposed before the same
                // connection runs the fallback query.
                using (SqlDataReader dbReader = dbCmd.ExecuteReader(CommandBehavior.SingleResult))
                {
                    if (dbReader.Read())
                    {
                        // The "as string" cast yields null for a NULL column. Such a row still
                        // sets bFound, so the method returns null and skips the English fallback.
                        defaultMessage = dbReader["Message"] as string;
                        bFound = true;
                    }
                }

                // When language was already "en", this runs the same query a second time and gets
                // the same empty result.
                if (!bFound)
                {
                    //get the message in English
                    dbCmd.Parameters["Language"].Value = "en";
                    using (SqlDataReader dbReader = dbCmd.ExecuteReader(CommandBehavior.SingleResult))
                    {
                        if (dbReader.Read())
                        {
                            defaultMessage = dbReader["Message"] as string;
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // Runs on success and after a swallowed exception alike, so the connection is
                // closed on every path.
                dbCn.Close();
            }

            return defaultMessage;
        }

        /// <summary>
        /// Removes, for one language only, the rows whose codes appear in the list below, which
        /// covers every code InsertStudioDataErrors writes. Rows for other codes and other
        /// languages stay. Any error is discarded, so a failed delete goes unreported.
        /// </summary>
        public void DeleteStudioErrors(string language)
        {
            SqlConnection dbCn = new SqlConnection(m_sConnectionString);
            try
            {
                dbCn.Open();

                // The language is passed as a parameter, while the code list is fixed text in the
                // statement.
                string SQLstmt = "DELETE FROM LocalizedErrorMessages WHERE ErrorCode IN (99999, 99998, 9999, 9998, 11000, 11002, 11003, 11004, 11005, 11006, 11007, 11008, 11009, 11010, 12000, 12001, 12002, 12003, 12004, 12006, 12007, 12008, 12009, 12010, 12011, 12012, 13000, 13001, 14000, 14001, 14002, 15001, 15002, 15003, 15004, 16000, 16001, 16002, 16003, 16004, 17000, 18000, 19001, 19002) AND [Language] = @Language";

                SqlCommand dbCmd = new SqlCommand(SQLstmt, dbCn);
                dbCmd.Parameters.Add(@"Language", SqlDbType.NVarChar).Value = language;
                dbCmd.ExecuteReader();
            }
            catch
            {
            }
            finally
            {
                dbCn.Close();
            }
        }

        /// <summary>
        /// Writes the message under language "en".
        /// </summary>
        public void InsertError(int code, string message)
        {

            InsertError(code, message, "en");
        }

        /// <summary>
        /// Nothing checks for an existing row first, so calling this twice for the same code and
        /// language adds a second row unless the table rejects it. Any such rejection or other
        /// failure is discarded silently.
        /// </summary>
        public void InsertError(int code, string message, string language)
        {
            SqlConnection dbCn = new SqlConnection(m_sConnectionString);
            try
            {
                dbCn.Open();

                // The VALUES list has no column names, so it fills the table's columns in declared
                // order: code, message, language.
                string SQLstmt = "INSERT INTO LocalizedErrorMessages VALUES (@ErrorCode, @Message, @Language)";
                SqlCommand dbCmd = new SqlCommand(SQLstmt, dbCn);
                dbCmd.Parameters.Add(@"ErrorCode", SqlDbType.Int).Value = code;
                dbCmd.Parameters.Add(@"Message", SqlDbType.NVarChar).Value = message;
                dbCmd.Parameters.Add(@"Language", SqlDbType.NVarChar).Value = language;
                dbCmd.ExecuteReader();
            }
            catch
            {
            }
            finally
            {
                dbCn.Close();
            }
        }

        /// <summary>
        /// The delete must run before the inserts. Without it, a second run would add another
        /// English row per code, and GetErrorMessage would read only the first of them. Each
        /// InsertError uses its own connection, and a failed insert is skipped without stopping the
        /// ones after it.
        /// </summary>
        public void InsertStudioDataErrors()
        {
            DeleteStudioErrors("en");

            // The two-argument overload stores every message below under language "en".
            InsertError(99999, "An unspecified error has occurred.");
            InsertError(99998, "An unspecified error has occurred.  Please retry the request.");

            InsertError(11000, "The service does not know your identity.  Please reauthenticate.");
            InsertError(11002, "The service does not recognize your identity.  Please reauthenticate.");
            InsertError(11003, "The service does not know your identity.  Please reauthenticate.");
            InsertError(11004, "You do not have permission to perform this operation because you do not have Admin privileges for this Studio or the Administration Privilege feature is enabled.");
            InsertError(11005, "You do not have permission to perform this operation.");
            InsertError(11006, "You do not have permission to upload a session for this Studio Project because the Upload Sessions  Privilege feature is enabled and you do not have the privilege to  upload sessions.");
            InsertError(11007, "Your PDF annotations could not be converted into Studio format, and will not be  shared. Please retry the operation. If the problem persists, contact Mirilix support.");
            InsertError(11008, "You do not have permission to perform this operation because the User Administration feature is enabled and you do not have the User Admin privilege.");
            InsertError(11009, "The service does not recognize your identity.");
            InsertError(11010, "You do not have permission to commit sessions because the Upload Sessions privilege feature is enabled.");
            InsertError(12000, "The user with the specified email address was not found in the service.");
            InsertError(12001, "The user is already a member of this Studio Project.");
            InsertError(12002, "This user is already on the Studio user list, but has yet to activate their account. You can resend the invitation email.");
            InsertError(12003, "The specified user has not accepted your request to join this Studio Project.");
            InsertError(12004, "Your Studio Services license has expired. You cannot invite new users until the license has been renewed. Contact Mirilix Sales for information about renewing your license.");
            InsertError(12006, "The user with the specified email address was not found in the service.");
            InsertError(12007, "Your Studio Project license has expired. This Studio Project will no longer accept new users.");
            InsertError(12008, "The user cannot modify themselves.");
            InsertError(12009, "The user cannot modify themselves because they are the only admin of this Studio Project. Please invite another user and set them as an admin before making modifications to your own permissions.");
            InsertError(12010, "The user does not have permission to modify the project's privileges.");
            InsertError(12011, "The user has not accepted the invitation to join this Studio Project.");
            InsertError(12012, "The User Administration feature of this Studio Project is disabled. This affects all users other than the owner of the Studio Project. ");
            InsertError(13000, "Only pending users can have their invitations resent.");
            InsertError(13001, "The user is not currently pending.");
            InsertError(14000, "The user is not a member of the specified Studio Project.");
            InsertError(14001, "The user was not found in the Studio user list.");
            InsertError(14002, "The user was not a member of this Studio Project.");
            InsertError(15001, "The user is not a member of the specified Session.");
            InsertError(15002, "The user was not found in the Session user list.");
            InsertError(15003, "The specified Session does not exist.");
            InsertError(15004, "The user is not a member of the specified Studio Project.");
            InsertError(16000, "The specified file did not exist.");
            InsertError(16001, "The user is not a member of the specified Project File.");
            InsertError(16002, "The specified Project File does not exist.");
            InsertError(16003, "The user was not found in the Project File user list.");
            InsertError(16004, "The user is not a member of the specified Studio Project.");
            InsertError(17000, "The user is not a member of the specified Markup Group.");
            InsertError(18000, "The user was not found in the Markup Group user list.");
            InsertError(19001, "The user is not a member of the specified Markup Group.");
            InsertError(19002, "The user was not found in the Markup Group user list.");
        }
    }
}
