/*
 * Provides SQL Server data access for roles, user settings, emails, email templates, users and
 * sessions through one class that holds a connection string. Most operations come in pairs. A
 * public method with out parameters opens its own SqlConnection, calls the overload that takes a
 * SqlConnection, turns any SqlException into error code 99999 with the exception message, and
 * closes the connection in finally. The overload runs parameterized SQL on an already open
 * connection and lets exceptions propagate, so several calls can share one connection. Protected
 * Get...FromSqlDataReader helpers turn rows into data objects by reading columns by name. Session
 * deletion runs as one transaction, and the session selection queries compare LastConnected with a
 * UTC cutoff derived from day counts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Mirilix.Studio.Data.DB
{
    /// <summary>
    /// Holds no state except the connection string. Each self-connecting method creates and closes
    /// its own connection, so two such calls never share a connection or a transaction; to group
    /// work, call the overloads that take a SqlConnection on one open connection.
    /// </summary>
    public class DBConnector
    {
        /// <summary>
        /// Connection string for every method that opens its own connection. It is set once by a
        /// constructor and not changed afterwards. The overloads that take a SqlConnection ignore
        /// it.
        /// </summary>
        protected string m_sConnectionString;

        #region Constructors

        /// <summary>
        /// Reads the connection string from the cached Settings object, so the settings must be
        /// available when the connector is created. Later reassignments of the settings property do
        /// not reach this instance.
        /// </summary>
        public DBConnector()
        {
            Mirilix.Studio.Settings l_settings = Mirilix.Studio.Settings.GetFromCache();
            this.m_sConnectionString = l_settings.ConnectionString;
        }

        /// <summary>
        /// Stores the given string without checking it. A malformed or wrong string only shows up
        /// when a method creates or opens a connection.
        /// </summary>
        public DBConnector(string pConnectionString)
        {
            this.m_sConnectionString = pConnectionString;
        }

        #endregion

        #region Roles
        /// <summary>
        /// Links a user, found by email, to a role, found by name. It uses three separate
        /// connections: one for each lookup and one for the insert. If either lookup returns null,
        /// the method returns without inserting anything.
        /// </summary>
        public void AddUserRole(string userEmail, string roleName)
        {

            int dummyCode = 0;
            string dummyMessage = String.Empty;

            // The role is looked up first, so a missing role ends the call before the user lookup
            // opens its connection.
            RoleData Role = this.GetRoleByName(roleName, out dummyCode, out dummyMessage);
            if (Role == null) return;
            UserData User = this.GetUserByEmail(userEmail, out dummyCode, out dummyMessage);
            if (User == null) return;

            // The overload called below does not open the connection itself, so Open must succeed
            // before it runs.
            SqlConnection conn = new SqlConnection(this.m_sConnectionString);

            try
            {
                conn.Open();
                this.AddUserRole(User.UserID, Role.RoleID, conn);
            }
            catch (SqlException ex)
            {
                dummyCode = 99999;
                dummyMessage = ex.Message;
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Associates a user and a role
        /// </summary>
        public void AddUserRole(int userID, int roleID, SqlConnection sqlConnection)
        {
            // Inserts one row into tbl_UserRoles without checking for an existing pair. A
            // duplicate is inserted again unless a table constraint rejects it, and in that case
            // the SqlException propagates to the caller.
            string sSQL =
                @"INSERT INTO [tbl_UserRoles]
                 ([UserID]
                 ,[RoleID])
                 VALUES (@userID, @RoleID);";

            SqlCommand cmd = new SqlCommand(sSQL, sqlConnection);
            cmd.Parameters.Add("@userID", SqlDbType.Int).Value = userID;
            cmd.Parameters.Add("@RoleID", SqlDbType.Int).Value = roleID;

            // Failures are not caught here; they surface as SqlException to whoever supplied the
            // connection.
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Returns the role or null. Unlike the user, session and template lookups, a missing role
        /// leaves errorCode at 0. A SqlException returns null with code 99999 and the server
        /// message.
        /// </summary>
        public RoleData GetRoleByName(string roleName, out int errorCode, out string errorMessage)
        {
            errorCode = 0;
            errorMessage = string.Empty;
            RoleData role = null;

            SqlConnection conn = new SqlConnection(this.m_sConnectionString);

            try
            {
                conn.Open();
                role = this.GetRoleByName(roleName, conn);
            }
            catch (SqlException ex)
            {
                errorCode = 99999;
                errorMessage = ex.Message;
            }
            finally
            {
                // Close in finally runs after success and after a caught SqlException. Any other
                // exception still passes through to the caller, but the connection is closed
                // first.
                conn.Close();
            }

            return role;
        }

        /// <summary>
        /// Compares RoleName exactly under the database collation and reads only the first row. If
        /// several roles share a name, one of them is returned in no defined order. Returns null
        /// when none matches.
        /// </summary>
        public RoleData GetRoleByName(string roleName, SqlConnection sqlConnection)
        {
            RoleData role = null;
            string sSQL = @"select RoleID, RoleName from tbl_Roles where RoleName = @RoleName";

            SqlCommand cmd = new SqlCommand(sSQL, sqlConnection);
            cmd.Parameters.Add("@RoleName", SqlDbType.NVarChar).Value = roleName;

            // SingleResult limits the reader to the first result set. The using block closes the
            // reader before the method returns, which lets the same connection run another command
            // right afterwards.
            using (SqlDataReader reader = cmd.ExecuteReader(CommandBehavior.SingleResult))
            {
                if (reader.Read())
                {
                    role = this.GetRoleFromSqlDataReader(reader);
                }
            }
            return role;
        }

        /// <summary>
        /// Maps the reader's current row to RoleData. RoleID is cast directly, so a NULL there
        /// throws InvalidCastException, while RoleName uses as string and becomes null for DBNull.
        /// </summary>
        protected RoleData GetRoleFromSqlDataReader(SqlDataReader reader)
        {
            RoleData role = new RoleData();
            role.RoleID = (int)reader["RoleID"];
            role.RoleName = reader["RoleName"] as string;
            return role;
        }
        #endregion

        #region UserSetting
        /// <summary>
        /// Returns the IDs of users whose ArchiveConfigurationSelection setting has ValidationRule
        /// CUSTOM. On a SqlException the empty list created at the start is returned with code
        /// 99999, so callers must check errorCode to tell a failure from no matches.
        /// </summary>
        public List<int> GetUsersCustomArchiveConfiguration(out int errorCode, out string errorMessage)
        {
            List<int> userIDList = new List<int>();
            errorCode = 0;
            errorMessage = String.Empty;
            SqlConnection conn = new SqlConnection(this.m_sConnectionString);

            try
            {
                conn.Open();
                userIDList = this.GetUsersCustomArchiveConfiguration(conn);
            }

            catch (SqlException ex)
            {
                errorCode = 99999;
                errorMessage = ex.Message;
            }
            finally
            {
                conn.Close();
            }

            return userIDList;
        }

        /// <summary>
        /// The filter values are literals in the SQL, so no parameters are bound. A user with
        /// several matching setting rows appears once per row.
        /// </summary>
        public List<int> GetUsersCustomArchiveConfiguration(SqlConnection sqlConnection)
        {
            List<int> userIDList = new List<int>();

            string sSQL =  @"SELECT UserID FROM tbl_UserSettings WHERE Name = 'ArchiveConfigurationSelection' AND ValidationRule = 'CUSTOM'";

            SqlCommand cmd = new SqlCommand(sSQL, sqlConnection);
            using (SqlDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    // Direct cast: a NULL UserID would throw InvalidCastException and abort the
                    // whole read.
                    int userID = (int)reader["UserID"];
                    userIDList.Add(userID);
                }
            }

            return userIDList;
        }

        /// <summary>
        /// Returns the Value of the user's ArchiveConfigurationSelection setting. It returns null
        /// both when no row exists and when a SqlException occurs; only errorCode, 0 or 99999,
        /// separates the two.
        /// </summary>
        public string GetUserCustomArchiveValue(int userID, out int errorCode, out string errorMessage)
        {
            string value = null;
            errorCode = 0;
            errorMessage = String.Empty;
            SqlConnection conn = new SqlConnection(this.m_sConnectionString);

            try
            {
                conn.Open();
                value = this.GetUserCustomArchiveValue(userID, conn);
            }

            catch (SqlException ex)
            {
                errorCode = 99999;
                errorMessage = ex.Message;
            }
            finally
            {
                conn.Close();
            }

            return value;
        }

        /// <summary>
        /// Unlike the list query, this one does not filter on ValidationRule, so the value is
        /// returned whatever rule the row carries. Only the first matching row is read.
        /// </summary>
        public string GetUserCustomArchiveValue(int userID, SqlConnection sqlConnection)
        {
            string value = null;

            string sSQL =
                @"SELECT Value FROM tbl_UserSettings WHERE Name = 'ArchiveConfigurationSelection' AND UserID = @UserID";

            SqlCommand cmd = new SqlCommand(sSQL, sqlConnection);
            cmd.Parameters.Add("@UserID", SqlDbType.Int).Value = userID;
            using (SqlDataReader reader = cmd.ExecuteReader(CommandBehavior.SingleResult))
            {
                if (reader.Read())
                {
                    // A DBNull Value column becomes null, the same result as when no row exists.
                    value = reader["Value"] as string;
                }
            }

            return value;
        }

        /// <summary>
        /// Same flow as GetUsersCustomArchiveConfiguration, but for the
        /// DeleteConfigurationSelection setting. An error still yields an empty list, which only
        /// errorCode 99999 distinguishes from no matches.
        /// </summary>
        public List<int> GetUsersCustomDeleteConfiguration(out int errorCode, out string errorMessage)
        {
            List<int> userIDList = new List<int>();
            errorCode = 0;
            errorMessage = String.Empty;
            SqlConnection conn = new SqlConnection(this.m_sConnectionString);

            try
            {
                conn.Open();
                userIDList = this.GetUsersCustomDeleteConfiguration(conn);
            }

            catch (SqlException ex)
            {
                errorCode = 99999;
                errorMessage = ex.Message;
            }
            finally
            {
                conn.Close();
            }

            return userIDList;
        }

        /// <summary>
        /// Selects users whose DeleteConfigurationSelection row has ValidationRule CUSTOM. Each
        /// matching row adds one ID, duplicates included.
        /// </summary>
        public List<int> GetUsersCustomDeleteConfiguration(SqlConnection sqlConnection)
        {
            List<int> userIDList = new List<int>();

            string sSQL =  @"SELECT UserID FROM tbl_UserSettings WHERE Name = 'DeleteConfigurationSelection' AND ValidationRule = 'CUSTOM'";

            SqlCommand cmd = new SqlCommand(sSQL, sqlConnection);
            using (SqlDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    int userID = (int)reader["UserID"];
                    userIDList.Add(userID);
                }
            }

            return userIDList;
        }

        /// <summary>
        /// Returns the user's DeleteConfigurationSelection value or null. Null with errorCode 0
        /// means there is no row or the column is NULL; null with 99999 means a database error.
        /// </summary>
        public string GetUserCustomDeleteValue(int userID, out int errorCode, out string errorMessage)
        {
            string value = null;
            errorCode = 0;
            errorMessage = String.Empty;
            SqlConnection conn = new SqlConnection(this.m_sConnectionString);

            try
            {
                conn.Open();
                value = this.GetUserCustomDeleteValue(userID, conn);
            }

            catch (SqlException ex)
            {
                errorCode = 99999;
                errorMessage = ex.Message;
            }
            finally
            {
                conn.Close();
            }

            return value;
        }

        /// <summary>
        /// Reads only the first matching row and ignores ValidationRule, in the same way as the
        /// archive counterpart.
        /// </summary>
        public string GetUserCustomDeleteValue(int userID, SqlConnection sqlConnection)
        {
            string value = null;

            string sSQL =
                @"SELECT Value FROM tbl_UserSettings WHERE Name = 'DeleteConfigurationSelection' AND UserID = @UserID";

            SqlCommand cmd = new SqlCommand(sSQL, sqlConnection);
            cmd.Parameters.Add("@UserID", SqlDbType.Int).Value = userID;
            using (SqlDataReader reader = cmd.ExecuteReader(CommandBehavior.SingleResult))
            {
                if (reader.Read())
                {
                    value = reader["Value"] as string;
                }
            }

            return value;
        }
        #endregion

        #region Email
        /// <summary>
        /// Saves an email's Status and Priority through the overload below. A SqlException sets
        /// code 99999, and the update then does not take effect.
        /// </summary>
        public void UpdateEmail(EmailData email, out int errorCode, out string errorMessage)
        {
            errorCode = 0;
            errorMessage = String.Empty;
            SqlConnection conn = new SqlConnection(this.m_sConnectionString);

            try
            {
                conn.Open();
                this.UpdateEmail(email, conn);
            }
            catch (SqlException ex)
            {
                errorCode = 99999;
                errorMessage = ex.Message;
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Writes only Status, Priority and LastUpdated; all other EmailData fields are left
        /// untouched. If EmailID matches no row, nothing changes and no error is raised, because
        /// the affected row count is not checked.
        /// </summary>
        public void UpdateEmail(EmailData email, SqlConnection conn)
        {
            string sSQL =
                @"UPDATE [tbl_Emails] SET
                 [Status] = @Status,
                 Priority = @Priority,
                 LastUpdated = @LastUpdated 
                 WHERE  EmailID = @EmailID";

            SqlCommand cmd = new SqlCommand(sSQL, conn);
            cmd.CommandType = System.Data.CommandType.Text;

            SqlParameter param = new SqlParameter("@Status", System.Data.SqlDbType.Int);
            param.Value = email.Status;
            cmd.Parameters.Add(param);

            param = new SqlParameter("@Priority", System.Data.SqlDbType.Int);
            param.Value = email.Priority;
            cmd.Parameters.Add(param);

            param = new SqlParameter("@LastUpdated", System.Data.SqlDbType.DateTime);
            // LastUpdated is always set to the current UTC time, not to email.LastUpdated. The
            // stored value therefore records when this call ran.
            param.Value = DateTime.UtcNow;
            cmd.Parameters.Add(param);

            // SqlClient binds parameters by name, so @EmailID can be added last whatever its
            // position in the SQL.
            cmd.Parameters.Add("@EmailID", System.Data.SqlDbType.Int).Value = email.EmailID;

            cmd.ExecuteNonQuery();
        }
        /// <summary>
        /// Gets data on an email specified by its ID
        /// </summary>
        /// <param name="emailID">Primary key in tbl_Emails</param>        
        /// <param name="errorCode">Code in case of an error. 0 if all is OK</param>
        /// <param name="errorMessage">Message if the call returns with an error</param>
        public EmailData GetEmailByID(int emailID, out int errorCode, out string errorMessage)
        {
            // Stays null when no row matches. Unlike the user and session lookups, a missing email
            // leaves errorCode at 0, so callers must test for null themselves.
            EmailData email = null;
            errorCode = 0;
            errorMessage = String.Empty;

            SqlConnection conn = new SqlConnection(this.m_sConnectionString);

            try
            {
                conn.Open();

                email = GetEmailByID(emailID, conn);
                
            }
            catch (SqlException ex)
            {
                errorCode = 99999;
                errorMessage = ex.Message;
            }
            finally
            {
                conn.Close();
            }

            return email;
        }

        /// <summary>
        /// Gets data on an email specified by its ID
        /// </summary>
        /// <param name="emailID">Primary key in tbl_Emails</param>        
        /// <param name="sqlConnection">Active sql connection</param>
        public EmailData GetEmailByID(int emailID, SqlConnection sqlConnection)
        {
            // SELECT * feeds GetEmailFromSqlDataReader, which reads columns by name. If a column
            // it expects is missing, the reader indexer throws IndexOutOfRangeException.
            EmailData email = null;
            string sSQL = @"SELECT * 
                            FROM tbl_Emails 
                            WHERE EmailID = @emailID";

            SqlCommand cmd = new SqlCommand(sSQL, sqlConnection);
            cmd.Parameters.Add("@emailID", SqlDbType.Int).Value = emailID;

            using (SqlDataReader reader = cmd.ExecuteReader(CommandBehavior.SingleResult))
            {
                if (reader.Read())
                {
                    email = this.GetEmailFromSqlDataReader(reader);
                }
            }
            return email;
        }

        /// <summary>
        /// Builds EmailData from the current row. LastUpdated is the only column checked for DBNull
        /// and keeps its default when NULL; the other value-type columns are cast directly and
        /// throw on NULL. The Data bytes are turned into a string by
        /// StudioUtilities.ByteArray2String, and that string is passed to StudioUtilities.XML2Data.
        /// </summary>
        protected EmailData GetEmailFromSqlDataReader(SqlDataReader reader)
        {
            EmailData email = new EmailData();
            email.EmailID = (int)reader["EmailID"];
            email.EmailTemplateName = reader["EmailTemplateName"] as string;
            email.Created = (DateTime)reader["Created"];
            if (reader["LastUpdated"] != DBNull.Value)
            {
                email.LastUpdated = (DateTime)reader["LastUpdated"];
            }
            email.Status = (int)reader["Status"];
            email.Priority = (int)reader["Priority"];
            email.EmailAddress = reader["EmailAddress"] as string;
            email.SessionID = (int)reader["SessionID"];
            email.UserID = (int)reader["UserID"];
            // If Data is NULL this cast throws, because DBNull is not a byte array.
            Byte[] serializedData = (Byte[])reader["Data"];
            string sz_xml = StudioUtilities.ByteArray2String(serializedData);
            email.Data = StudioUtilities.XML2Data(sz_xml);
            return email;
        }
        #endregion

        #region Email Template
        /// <summary>
        /// Saves an existing template through the overload below and reports a SqlException as code
        /// 99999.
        /// </summary>
        public void UpdateEmailTemplate(EmailTemplateData emailTemplate, out int errorCode, out string errorMessage)
        {
            errorCode = 0;
            errorMessage = String.Empty;
            SqlConnection conn = new SqlConnection(this.m_sConnectionString);

            try
            {
                conn.Open();
                this.UpdateEmailTemplate(emailTemplate, conn);
            }
            catch (SqlException ex)
            {
                errorCode = 99999;
                errorMessage = ex.Message;
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Overwrites Name, TemplateText, Subject and ContentType for the row with EmailTemplateID;
        /// Created is not changed. The template text is turned into bytes because the column is
        /// bound as Image. GetEmailTemplateFromSqlDataReader reverses this with ByteArray2String.
        /// </summary>
        public void UpdateEmailTemplate(EmailTemplateData emailTemplate, SqlConnection sqlConnection)
        {
            // The conversion runs before the command is built, so if String2ByteArray throws, no
            // SQL is sent.
            byte[] templateText = StudioUtilities.String2ByteArray(emailTemplate.TemplateText);
            string sSQL =
                @"UPDATE [tbl_EmailTemplates] SET
                 [Name] = @Name,
                 TemplateText = @TemplateText,
                 [Subject] = @Subject,                 
                 ContentType = @ContentType 
                 WHERE  EmailTemplateID = @EmailTemplateID";
            SqlCommand cmd = new SqlCommand(sSQL, sqlConnection);
            cmd.Parameters.Add("@Name", SqlDbType.NVarChar).Value = emailTemplate.Name;
            cmd.Parameters.Add("@TemplateText", SqlDbType.Image).Value = templateText;
            cmd.Parameters.Add("@Subject", SqlDbType.NVarChar).Value = emailTemplate.Subject;
            cmd.Parameters.Add("@ContentType", SqlDbType.Int).Value = emailTemplate.ContentType;
            cmd.Parameters.Add("@EmailTemplateID", SqlDbType.Int).Value = emailTemplate.EmailTemplateID;
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Creates a template and returns its new identity. It returns -1, with code 99999, when a
        /// SqlException occurs.
        /// </summary>
        public int InsertEmailTemplate(string name, string text, string subject, int contentType, out int errorCode, out string errorMessage)
        {
            errorCode = 0;
            errorMessage = String.Empty;
            int emailTemplateID = -1;
            SqlConnection conn = new SqlConnection(this.m_sConnectionString);

            try
            {
                conn.Open();
                emailTemplateID = this.InsertEmailTemplate(name, text, subject, contentType, conn);
            }
            catch (SqlException ex)
            {
                errorCode = 99999;
                errorMessage = ex.Message;
            }
            finally
            {
                conn.Close();
            }

            return emailTemplateID;
        }

        /// <summary>
        /// Sends the INSERT and the SELECT as one batch. SCOPE_IDENTITY returns the identity
        /// created in this scope, so identities created by triggers or by other sessions are not
        /// returned.
        /// </summary>
        public int InsertEmailTemplate(string name, string text, string subject, int contentType, SqlConnection sqlConnection)
        {
            int emailTemplateID = -1;
            byte[] templateText = StudioUtilities.String2ByteArray(text);
            string sSQL =
                @"INSERT INTO [tbl_EmailTemplates]
                 ([Name]
                 ,TemplateText
                 ,[Subject]
                 ,ContentType)
                 VALUES (@Name, @TemplateText, @Subject, @ContentType);
                 SELECT @EmailTemplateID = SCOPE_IDENTITY()";
            SqlCommand cmd = new SqlCommand(sSQL, sqlConnection);
            cmd.Parameters.Add("@Name", SqlDbType.NVarChar).Value = name;
            cmd.Parameters.Add("@TemplateText", SqlDbType.Image).Value = templateText;
            cmd.Parameters.Add("@Subject", SqlDbType.NVarChar).Value = subject;
            cmd.Parameters.Add("@ContentType", SqlDbType.Int).Value = contentType;
            // Output parameter of size 4, one int, that receives the identity set in the batch.
            // Its Value is only filled once ExecuteNonQuery has finished.
            SqlParameter outParam = new SqlParameter("@EmailTemplateID", SqlDbType.Int, 4);
            outParam.Direction = ParameterDirection.Output;
            cmd.Parameters.Add(outParam);
            cmd.ExecuteNonQuery();
            // For example, if the inserted row gets identity 42, the output parameter holds 42 and
            // the method returns 42.
            emailTemplateID = (int)outParam.Value;
            return emailTemplateID;
        }

        /// <summary>
        /// Returns the template or null. When nothing matches, errorCode is 17000 with a message; a
        /// SqlException gives 99999. The not-found check sits inside try, so it runs only after the
        /// query has succeeded.
        /// </summary>
        public EmailTemplateData GetEmailTemplateByID(int emailTemplateID, out int errorCode, out string errorMessage)
        {
            EmailTemplateData emailTemplate = null;
            errorCode = 0;
            errorMessage = String.Empty;
            SqlConnection conn = new SqlConnection(this.m_sConnectionString);

            try
            {
                conn.Open();
                emailTemplate = this.GetEmailTemplateByID(emailTemplateID, conn);
                if (emailTemplate == null)
                {
                    errorCode = 17000;
                    errorMessage = "There is no email template with specified id";
                }
            }
            catch (SqlException ex)
            {
                errorCode = 99999;
                errorMessage = ex.Message;
            }
            finally
            {
                conn.Close();
            }

            return emailTemplate;
        }

        /// <summary>
        /// Reads the first row with that ID through GetEmailTemplateFromSqlDataReader, or returns
        /// null when no row matches.
        /// </summary>
        public EmailTemplateData GetEmailTemplateByID(int emailTemplateID, SqlConnection sqlConnection)
        {
            EmailTemplateData emailTemplate = null;
            string sSQL =
               @"SELECT *
                FROM tbl_EmailTemplates
                WHERE EmailTemplateID = @EmailTemplateID";

            SqlCommand cmd = new SqlCommand(sSQL, sqlConnection);
            cmd.Parameters.Add("@EmailTemplateID", SqlDbType.Int).Value = emailTemplateID;
            using (SqlDataReader reader = cmd.ExecuteReader(CommandBehavior.SingleResult))
            {
                if (reader.Read())
                {
                    emailTemplate = this.GetEmailTemplateFromSqlDataReader(reader);
                }
            }
            return emailTemplate;
        }

        /// <summary>
        /// Same flow as GetEmailTemplateByID but keyed by Name. It sets the same code 17000 and the
        /// same message when nothing matches.
        /// </summary>
        public EmailTemplateData GetEmailTemplateByName(string emailTemplateName, out int errorCode, out string errorMessage)
        {
            EmailTemplateData emailTemplate = null;
            errorCode = 0;
            errorMessage = String.Empty;
            SqlConnection conn = new SqlConnection(this.m_sConnectionString);

            try
            {
                conn.Open();
                emailTemplate = this.GetEmailTemplateByName(emailTemplateName, conn);
                if (emailTemplate == null)
                {
                    errorCode = 17000;
                    errorMessage = "There is no email template with specified id";
                }
            }
            catch (SqlException ex)
            {
                errorCode = 99999;
                errorMessage = ex.Message;
            }
            finally
            {
                conn.Close();
            }

            return emailTemplate;
        }

        /// <summary>
        /// Compares Name exactly under the database collation. When names are duplicated, the first
        /// row the server returns is used, in no fixed order.
        /// </summary>
        public EmailTemplateData GetEmailTemplateByName(string emailTemplateName, SqlConnection sqlConnection)
        {
            EmailTemplateData emailTemplate = null;
            string sSQL =
               @"SELECT *
                FROM tbl_EmailTemplates
                WHERE Name = @Name";

            SqlCommand cmd = new SqlCommand(sSQL, sqlConnection);
            cmd.Parameters.Add("@Name", SqlDbType.NVarChar).Value = emailTemplateName;
            using (SqlDataReader reader = cmd.ExecuteReader(CommandBehavior.SingleResult))
            {
                if (reader.Read())
                {
                    emailTemplate = this.GetEmailTemplateFromSqlDataReader(reader);
                }
            }
            return emailTemplate;
        }

        /// <summary>
        /// Maps a template row. EmailTemplateID, Created and ContentType are cast directly and
        /// throw on NULL. TemplateText must hold non-NULL bytes for the cast to succeed before
        /// ByteArray2String decodes it.
        /// </summary>
        protected EmailTemplateData GetEmailTemplateFromSqlDataReader(SqlDataReader reader)
        {
            EmailTemplateData emailTemplate = new EmailTemplateData();
            emailTemplate.EmailTemplateID = (int)reader["EmailTemplateID"];
            emailTemplate.Name = reader["Name"] as string;
            emailTemplate.Created = (DateTime)reader["Created"];
            emailTemplate.Subject = reader["Subject"] as string;
            emailTemplate.ContentType = (int)reader["ContentType"];
            Byte[] templateText = null;
            templateText = (Byte[])reader["TemplateText"];
            emailTemplate.TemplateText = StudioUtilities.ByteArray2String(templateText);
            return emailTemplate;
        }
        #endregion

        #region User
        /// <summary>
        /// Gets data on a user that has email specified by <code>email</code>
        /// </summary>
        /// <param name="email">Email</param>        
        /// <param name="errorCode">Code in case of an error. 0 if all is OK</param>
        /// <param name="errorMessage">Message if the call returns with an error</param>
        public UserData GetUserByEmail(string email, out int errorCode, out string errorMessage)
        {
            errorCode = 0;
            errorMessage = String.Empty;
            UserData user = null;

            SqlConnection conn = new SqlConnection(this.m_sConnectionString);

            try
            {
                conn.Open();

                user = GetUserByEmail(email, conn);

                // A missing user is reported with code 12001, and the returned user stays null.
                // Callers such as AddUserRole test the null return.
                if (user == null)
                {
                    errorCode = 12001;
                    errorMessage = "There is no user with specified id";
                }
            }
            catch (SqlException ex)
            {
                errorCode = 99999;
                errorMessage = ex.Message;
            }
            finally
            {
                conn.Close();
            }

            return user;
        }
        /// <summary>
        /// Gets data on a user that has ID specified by <code>userID</code>
        /// </summary>
        /// <param name="userID">User ID</param>        
        /// <param name="errorCode">Code in case of an error. 0 if all is OK</param>
        /// <param name="errorMessage">Message if the call returns with an error</param>
        public UserData GetUserByID(int userID, out int errorCode, out string errorMessage)
        {
            errorCode = 0;
            errorMessage = String.Empty;
            UserData user = null;

            SqlConnection conn = new SqlConnection(this.m_sConnectionString);

            try
            {
                conn.Open();

                user = GetUserByID(userID, conn);

                // The not-found code is 12001 here as well, the same code the email lookup uses.
                if (user == null)
                {
                    errorCode = 12001;
                    errorMessage = "There is no user with specified id";
                }
            }
            catch (SqlException ex)
            {
                errorCode = 99999;
                errorMessage = ex.Message;
            }
            finally
            {
                conn.Close();
            }

            return user;
        }

        /// <summary>
        /// Saves the user through UpdateUser(UserData, SqlConnection) and maps a SqlException to
        /// code 99999.
        /// </summary>
        public void UpdateUser(UserData user, out int errorCode, out string errorMessage)
        {
            errorCode = 0;
            errorMessage = String.Empty;
            SqlConnection conn = new SqlConnection(this.m_sConnectionString);

            try
            {
                conn.Open();
                this.UpdateUser(user, conn);
            }
            catch (SqlException ex)
            {
                errorCode = 99999;
                errorMessage = ex.Message;
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Gets data on a user that has email <code>email</code>
        /// </summary>
        /// <param name="email">User's email</param>        
        /// <param name="sqlConnection">Active sql connection</param>
        public UserData GetUserByEmail(string email, SqlConnection sqlConnection)
        {
            // Compares Email exactly under the column collation and reads only the first row.
            // Returns null when no user matches.
            UserData user = null;
            string sSQL = @"SELECT * 
                            FROM tbl_Users 
                            WHERE Email = @Email";

            SqlCommand cmd = new SqlCommand(sSQL, sqlConnection);
            cmd.Parameters.Add("@Email", SqlDbType.NVarChar).Value = email;

            using (SqlDataReader reader = cmd.ExecuteReader(CommandBehavior.SingleResult))
            {
                if (reader.Read())
                {
                    user = this.GetUserFromSqlDataReader(reader);
                }
            }
            return user;
        }

        /// <summary>
        /// Gets data on a user that has ID <code>userID</code>
        /// </summary>
        /// <param name="userID">User's id</param>        
        /// <param name="sqlConnection">Active sql connection</param>
        public UserData GetUserByID(int userID, SqlConnection sqlConnection)
        {
            // Reads the first row with that UserID, or returns null when no user has that ID.
            UserData user = null;
            string sSQL = @"SELECT * 
                            FROM tbl_Users 
                            WHERE UserID = @UserID";

            SqlCommand cmd = new SqlCommand(sSQL, sqlConnection);
            cmd.Parameters.Add("@UserID", SqlDbType.Int).Value = userID;

            using (SqlDataReader reader = cmd.ExecuteReader(CommandBehavior.SingleResult))
            {
                if (reader.Read())
                {
                    user = this.GetUserFromSqlDataReader(reader);
                }
            }

            return user;
        }

        /// <summary>
        /// Overwrites every column listed in the SQL with the object's current values, including
        /// PasswordHash and Token. Callers should therefore pass a fully loaded user, for example
        /// one from GetUserByID. UserID is used only in the WHERE clause, and Created is never
        /// written. An unknown UserID changes nothing and raises no error.
        /// </summary>
        public void UpdateUser(UserData user, SqlConnection conn)
        {
            string sSQL =
                @"UPDATE [tbl_Users] SET
                 [Email] = @Email,
                 [EmailValidated] = @EmailValidated,
                 [PasswordHash] = @PasswordHash,                 
                 [DefaultName] = @DefaultName,
                 [ShowEmail] = @ShowEmail,  
                 [UserStatus] = @UserStatus,
                 [Token] = @Token,
                 [Language] = @Language
                 WHERE  UserID = @UserID";

            SqlCommand cmd = new SqlCommand(sSQL, conn);
            cmd.CommandType = System.Data.CommandType.Text;

            SqlParameter param = new SqlParameter("@Email", System.Data.SqlDbType.NVarChar);
            param.Value = user.Email;
            cmd.Parameters.Add(param);

            param = new SqlParameter("@EmailValidated", System.Data.SqlDbType.Int);
            param.Value = user.EmailValidated;
            cmd.Parameters.Add(param);

            // PasswordHash is bound as VarChar, while the other text fields use NVarChar.
            param = new SqlParameter("@PasswordHash", System.Data.SqlDbType.VarChar);
            param.Value = user.PasswordHash;
            cmd.Parameters.Add(param);

            param = new SqlParameter("@DefaultName", System.Data.SqlDbType.NVarChar);
            param.Value = user.DefaultName;
            cmd.Parameters.Add(param);

            param = new SqlParameter("@ShowEmail", System.Data.SqlDbType.Int);
            param.Value = user.ShowEmail;
            cmd.Parameters.Add(param);

            param = new SqlParameter("@UserStatus", System.Data.SqlDbType.Int);
            param.Value = user.UserStatus;
            cmd.Parameters.Add(param);

            param = new SqlParameter("@Token", System.Data.SqlDbType.NVarChar);
            param.Value = user.Token;
            cmd.Parameters.Add(param);

            param = new SqlParameter("@Language", System.Data.SqlDbType.NVarChar);
            param.Value = user.Language;
            cmd.Parameters.Add(param);

            param = new SqlParameter("@UserID", System.Data.SqlDbType.Int);
            param.Value = user.UserID;
            cmd.Parameters.Add(param);

            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Maps a user row. The int and DateTime columns are cast directly and throw on NULL, while
        /// the string columns become null for DBNull. The column is requested as userID;
        /// SqlDataReader's name lookup falls back to a case-insensitive match, so it still finds
        /// UserID.
        /// </summary>
        protected UserData GetUserFromSqlDataReader(SqlDataReader reader)
        {
            UserData user = new UserData();
            user.UserID = (int)reader["userID"];
            user.Email = reader["Email"] as string;
            user.EmailValidated = (int)reader["EmailValidated"];
            user.DefaultName = reader["DefaultName"] as string;
            user.ShowEmail = (int)reader["ShowEmail"];
            user.PasswordHash = reader["PasswordHash"] as string;
            user.UserStatus = (int)reader["UserStatus"];
            user.Created = (DateTime)reader["Created"];
            user.Token = reader["Token"] as string;
            user.Language = reader["Language"] as string;
            return user;
        }
        #endregion

        #region Session
        /// <summary>
        /// Deletes a session and all associated data
        /// </summary>  
        /// <param name="publicSessionID">Public session id (GUID)</param>
        /// <param name="errorCode">Code in case of an error. 0 if all is OK</param>
        /// <param name="errorMessage">Message if the call returns with an error</param>       
        public void DeleteSession(string publicSessionID, out int errorCode, out string errorMessage)
        {
            // The lookup supplies the numeric SessionID and fills errorCode and errorMessage. When
            // it returns null, the caller sees the lookup's values, 11003 or 99999, and no delete
            // is attempted.
            SessionData session = this.GetSessionByPublicID(publicSessionID, out errorCode, out errorMessage);
            if (session == null) return;

            errorCode = 0;
            errorMessage = String.Empty;
            // The lookup used its own connection; this second connection carries the transactional
            // delete.
            SqlConnection conn = new SqlConnection(this.m_sConnectionString);

            try
            {
                conn.Open();
                // Only SqlException is caught below. Any other exception the overload rethrows
                // reaches the caller, after the finally block has closed the connection.
                this.DeleteSession(session.SessionID, conn);
            }
            catch (SqlException ex)
            {
                errorCode = 99999;
                errorMessage = ex.Message;
            }
            finally
            {
                conn.Close();
            }
        }
        /// <summary>
        /// Deletes a session and all associated data
        /// </summary>        
        /// <param name="sessionID">Session ID</param>
        /// <param name="sqlConnection">Active sql connection</param>            
        public void DeleteSession(int sessionID, SqlConnection sqlConnection)
        {
            // Builds every command first, and none runs until each has been enlisted in the
            // transaction further down. Despite the name, the session, its child sessions and its
            // items are given status 4 and have their data cleared rather than being removed. Only
            // the tbl_SessionItemResources and tbl_SessionHistory rows are actually deleted.
            string sSQL =
                @"UPDATE tbl_Sessions SET 
                 Status = @Status
                 WHERE SessionID = @SessionID";

            SqlCommand cmdSetSessionStatus = new SqlCommand(sSQL, sqlConnection);
            // The status value 4 is used for the session, its child sessions and its items alike.
            cmdSetSessionStatus.Parameters.Add("@Status", SqlDbType.Int).Value = 4;
            cmdSetSessionStatus.Parameters.Add("@SessionID", SqlDbType.Int).Value = sessionID;

            // Get rid of dependant sessions
            sSQL =
               @"UPDATE tbl_Sessions SET 
                 Status = @Status
                 WHERE ParentSessionID = @SessionID";

            // Child sessions are those whose ParentSessionID is this session. Only that one level
            // is updated; a session whose parent is itself a child is not touched.
            SqlCommand cmdSetSessionStatusChild = new SqlCommand(sSQL, sqlConnection);
            cmdSetSessionStatusChild.Parameters.Add("@Status", SqlDbType.Int).Value = 4;
            cmdSetSessionStatusChild.Parameters.Add("@SessionID", SqlDbType.Int).Value = sessionID;

            // Clear the archive field
            sSQL =
                @"UPDATE tbl_Sessions SET 
                 ArchiveData = @ArchiveData 
                 WHERE SessionID = @SessionID";

            // Sets the session's ArchiveData to NULL through a DBNull parameter of type Image.
            SqlCommand cmdClearArchiveField = new SqlCommand(sSQL, sqlConnection);
            cmdClearArchiveField.Parameters.Add("@Status", SqlDbType.Int).Value = 4;
            cmdClearArchiveField.Parameters.Add("@ArchiveData", SqlDbType.Image).Value = DBNull.Value;
            cmdClearArchiveField.Parameters.Add("@SessionID", SqlDbType.Int).Value = sessionID;

            // Clear the snapshot field
            sSQL =
                @"UPDATE tbl_Sessions SET 
                 SnapshotHash = @SnapshotHash, 
                 SnapshotMimeType = @SnapshotMimeType, 
                 Snapshot = @Snapshot 
                 WHERE SessionID = @SessionID";

            // Snapshot and SnapshotHash become NULL, but SnapshotMimeType becomes an empty string.
            // Readers should expect an empty string there, not NULL.
            SqlCommand cmdClearSnapshotField = new SqlCommand(sSQL, sqlConnection);
            cmdClearSnapshotField.Parameters.Add("@Status", SqlDbType.Int).Value = 4;
            cmdClearSnapshotField.Parameters.Add("@SnapshotHash", SqlDbType.NVarChar).Value = DBNull.Value;
            cmdClearSnapshotField.Parameters.Add("@SnapshotMimeType", SqlDbType.NVarChar).Value = String.Empty;
            cmdClearSnapshotField.Parameters.Add("@Snapshot", SqlDbType.Image).Value = DBNull.Value;
            cmdClearSnapshotField.Parameters.Add("@SessionID", SqlDbType.Int).Value = sessionID;

            // Clean out session user table
            sSQL =
                @"UPDATE tbl_UserSessions SET 
                 Inactive = 1,
                 UserPermission = 0,
                 UserNotification = 0
                 WHERE SessionID = @SessionID";

            // Marks every user link to the session inactive and zeroes its permission and
            // notification. The archive and notification queries below filter on inactive = 0, so
            // they stop returning the session; GetSessionsToDelete has no such filter and still
            // finds it.
            SqlCommand cmdClearSessionUserTable = new SqlCommand(sSQL, sqlConnection);
            cmdClearSessionUserTable.Parameters.Add("@SessionID", SqlDbType.Int).Value = sessionID;

            // Clear the session items
            sSQL =
                @"UPDATE tbl_SessionItems SET 
                 Status = @Status,
                 ArchiveData = @ArchiveData,
                 ItemPath = @ItemPath
                 WHERE SessionID = @SessionID";

            // The session's items get status 4, with ArchiveData and ItemPath set to NULL, rather
            // than being deleted.
            SqlCommand cmdClearSessionItems = new SqlCommand(sSQL, sqlConnection);
            cmdClearSessionItems.Parameters.Add("@Status", SqlDbType.Int).Value = 4;
            cmdClearSessionItems.Parameters.Add("@ArchiveData", SqlDbType.Image).Value = DBNull.Value;
            cmdClearSessionItems.Parameters.Add("@ItemPath", SqlDbType.NVarChar).Value = DBNull.Value;
            cmdClearSessionItems.Parameters.Add("@SessionID", SqlDbType.Int).Value = sessionID;

            sSQL =
                @"DELETE FROM tbl_SessionItemResources 
                 WHERE SessionID = @SessionID";

            SqlCommand cmdDeleteSessionItemResources = new SqlCommand(sSQL, sqlConnection);
            cmdDeleteSessionItemResources.Parameters.Add("@SessionID", SqlDbType.Int).Value = sessionID;

            sSQL =
                @"DELETE FROM tbl_SessionHistory 
                 WHERE SessionID = @SessionID";

            SqlCommand cmdDeleteSessionHistory = new SqlCommand(sSQL, sqlConnection);
            cmdDeleteSessionHistory.Parameters.Add("@SessionID", SqlDbType.Int).Value = sessionID;

            // BeginTransaction needs an open connection. SqlClient requires every command on a
            // connection with a pending transaction to carry that transaction, which is why each
            // command's Transaction is set just before it runs.
            SqlTransaction trans = sqlConnection.BeginTransaction();

            try
            {
                // The statements run in this order: child sessions, snapshot, user links, history,
                // item resources, items, archive data, and the session's own status last. If any
                // step throws, the rollback undoes every earlier step, so either all of them apply
                // or none do.
                cmdSetSessionStatusChild.Transaction = trans;
                cmdSetSessionStatusChild.ExecuteNonQuery();

                cmdClearSnapshotField.Transaction = trans;
                cmdClearSnapshotField.ExecuteNonQuery();

                cmdClearSessionUserTable.Transaction = trans;
                cmdClearSessionUserTable.ExecuteNonQuery();

                cmdDeleteSessionHistory.Transaction = trans;
                cmdDeleteSessionHistory.ExecuteNonQuery();

                cmdDeleteSessionItemResources.Transaction = trans;
                cmdDeleteSessionItemResources.ExecuteNonQuery();

                cmdClearSessionItems.Transaction = trans;
                cmdClearSessionItems.ExecuteNonQuery();

                cmdClearArchiveField.Transaction = trans;
                cmdClearArchiveField.ExecuteNonQuery();

                cmdSetSessionStatus.Transaction = trans;
                cmdSetSessionStatus.ExecuteNonQuery();

                trans.Commit();
            }
            catch (Exception ex)
            {
                // Rollback undoes the statements already run, and the exception is then rethrown
                // so the caller sees the failure.
                trans.Rollback();
                throw ex;
            }
        }

        /// <summary>
        /// Gets data on a session that has specified ID
        /// </summary>
        /// <param name="sessionID">Session ID</param>        
        /// <param name="errorCode">Code in case of an error, 0 if all is ok</param>
        /// <param name="errorMessage">Message if the call returns with an error</param>
        /// <returns>Session data or null</returns>
        public SessionData GetSessionByID(int sessionID, out int errorCode, out string errorMessage)
        {
            errorCode = 0;
            errorMessage = String.Empty;            
            SessionData session = null;

            SqlConnection conn = new SqlConnection(this.m_sConnectionString);
            try
            {
                conn.Open();
                session = GetSessionByID(sessionID, conn);
                // A missing session gives code 11003, the same code GetSessionByPublicID uses, and
                // the method returns null.
                if (session == null)
                {
                    errorCode = 11003;
                    errorMessage = "There is no session with specified id";
                }
            }
            catch (SqlException ex)
            {
                errorCode = 99999;
                errorMessage = ex.Message;
            }
            finally
            {
                conn.Close();
            }

            return session;            
        }

        /// <summary>
        /// Gets data on a session that has a specified public ID
        /// </summary>
        /// <param name="publicID">Public session ID (GUID)</param>        
        /// <param name="errorCode">Code in case of an error, 0 if all is ok</param>
        /// <param name="errorMessage">Message if the call returns with an error</param>
        /// <returns>Session data or null</returns>
        public SessionData GetSessionByPublicID(string publicID, out int errorCode, out string errorMessage)
        {
            errorCode = 0;
            errorMessage = String.Empty;
            SessionData session = null;

            SqlConnection conn = new SqlConnection(this.m_sConnectionString);
            try
            {
                conn.Open();
                // DeleteSession calls this method to resolve the public ID and relies on its null
                // return to stop early.
                session = GetSessionByPublicID(publicID, conn);
                if (session == null)
                {
                    errorCode = 11003;
                    errorMessage = "There is no session with specified id";
                }
            }
            catch (SqlException ex)
            {
                errorCode = 99999;
                errorMessage = ex.Message;
            }
            finally
            {
                conn.Close();
            }

            return session;            
        }
        /// <summary>
        /// Gets data on a session that has ID specified by <code>sessionID</code>
        /// </summary>
        /// <param name="sessionID">Session ID</param>        
        /// <param name="sqlConnection">Active sql connection</param>
        /// <returns>Session data or null</returns>
        public SessionData GetSessionByID(int sessionID, SqlConnection sqlConnection)
        {
            // Reads the first row with that SessionID through GetSessionFromSqlDataReader, or
            // returns null when no row matches.
            SessionData session = null;
            string sSQL = @"SELECT * 
                            FROM tbl_Sessions 
                            WHERE SessionID = @SessionID";

            SqlCommand cmd = new SqlCommand(sSQL, sqlConnection);
            cmd.Parameters.Add("@SessionID", SqlDbType.Int).Value = sessionID;

            using (SqlDataReader reader = cmd.ExecuteReader(CommandBehavior.SingleResult))
            {
                if (reader.Read())
                {    
                    session = this.GetSessionFromSqlDataReader(reader);
                }
            }
            return session;
        }

        /// <summary>
        /// Gets data on a session that has a public ID specified by <code>publicID</code>
        /// </summary>
        /// <param name="publicID">Session's ID</param>        
        /// <param name="sqlConnection">Active sql connection</param>
        public SessionData GetSessionByPublicID(string publicID, SqlConnection sqlConnection)
        {
            // PublicID is bound as NVarChar, so the GUID is compared as text. Its format must
            // match the stored string, apart from what the collation ignores.
            SessionData session = null;
            string sSQL = @"SELECT * 
                            FROM tbl_Sessions 
                            WHERE PublicID = @PublicID";

            SqlCommand cmd = new SqlCommand(sSQL, sqlConnection);
            cmd.Parameters.Add("@PublicID", SqlDbType.NVarChar).Value = publicID;

            using (SqlDataReader reader = cmd.ExecuteReader(CommandBehavior.SingleResult))
            {
                if (reader.Read())
                {
                    session = this.GetSessionFromSqlDataReader(reader);
                }
            }
            return session;
        }

        /// <summary>
        /// Stores value in the session's NotificationArchive column. GetSessionsToNotify_Archive
        /// selects only sessions where that column is 0, so any nonzero value keeps the session out
        /// of later archive notice runs.
        /// </summary>
        public void UpdateSessionNotifyArchive(SessionData session, int value, out int errorCode, out string errorMessage)
        {
            errorCode = 0;
            errorMessage = String.Empty;
            SqlConnection conn = new SqlConnection(this.m_sConnectionString);

            try
            {
                conn.Open();
                this.UpdateSessionNotifyArchive(session, value, conn);
            }
            catch (SqlException ex)
            {
                errorCode = 99999;
                errorMessage = ex.Message;
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Only session.SessionID is read from the object; all other fields are ignored.
        /// </summary>
        public void UpdateSessionNotifyArchive(SessionData session, int value, SqlConnection conn)
        {
            string sSQL =
                @"UPDATE [tbl_Sessions] SET
                 [NotificationArchive] = @NotificationArchive 
                 WHERE  SessionID = @SessionID";

            SqlCommand cmd = new SqlCommand(sSQL, conn);
            cmd.CommandType = System.Data.CommandType.Text;

            SqlParameter param = new SqlParameter("@NotificationArchive", System.Data.SqlDbType.Int);
            param.Value = value;
            cmd.Parameters.Add(param);
            
            param = new SqlParameter("@SessionID", System.Data.SqlDbType.Int);
            param.Value = session.SessionID;
            cmd.Parameters.Add(param);

            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Stores value in NotificationDelete. GetSessionsToNotify_Delete selects only rows where
        /// that column is 0, so setting it to nonzero stops further delete notices for the session.
        /// </summary>
        public void UpdateSessionNotifyDelete(SessionData session, int value, out int errorCode, out string errorMessage)
        {
            errorCode = 0;
            errorMessage = String.Empty;
            SqlConnection conn = new SqlConnection(this.m_sConnectionString);

            try
            {
                conn.Open();
                this.UpdateSessionNotifyDelete(session, value, conn);
            }
            catch (SqlException ex)
            {
                errorCode = 99999;
                errorMessage = ex.Message;
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Only session.SessionID is used from the object. An unknown ID changes no row and raises
        /// no error.
        /// </summary>
        public void UpdateSessionNotifyDelete(SessionData session, int value, SqlConnection conn)
        {
            string sSQL =
                @"UPDATE [tbl_Sessions] SET
                 [NotificationDelete] = @NotificationDelete 
                 WHERE  SessionID = @SessionID";

            SqlCommand cmd = new SqlCommand(sSQL, conn);
            cmd.CommandType = System.Data.CommandType.Text;

            SqlParameter param = new SqlParameter("@NotificationDelete", System.Data.SqlDbType.Int);
            param.Value = value;
            cmd.Parameters.Add(param);

            param = new SqlParameter("@SessionID", System.Data.SqlDbType.Int);
            param.Value = session.SessionID;
            cmd.Parameters.Add(param);
          
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Saves the editable session columns through the overload below and maps a SqlException to
        /// code 99999.
        /// </summary>
        public void UpdateSession(SessionData session, out int errorCode, out string errorMessage)
        {
            errorCode = 0;
            errorMessage = String.Empty;
            SqlConnection conn = new SqlConnection(this.m_sConnectionString);

            try
            {
                conn.Open();
                this.UpdateSession(session, conn);
            }
            catch (SqlException ex)
            {
                errorCode = 99999;
                errorMessage = ex.Message;
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Overwrites Type, Permission, Status, Notification, Name, LastConnected and both
        /// notification flags. PublicID, UserID, Created, VersionNumber and ContentHost are not
        /// written. Parameters are added in a different order from the SQL, which works because
        /// SqlClient binds them by name.
        /// </summary>
        public void UpdateSession(SessionData session, SqlConnection conn)
        {
            string sSQL =
                @"UPDATE [tbl_Sessions] SET
                 [Type] = @Type,
                 [Permission] = @Permission,
                 [Status] = @Status,
                 [Notification] = @Notification,
                 [Name] = @Name,
                 [LastConnected] = @LastConnected,
                 [NotificationArchive] = @NotificationArchive,
                 [NotificationDelete] = @NotificationDelete
                 WHERE  SessionID = @SessionID";

            SqlCommand cmd = new SqlCommand(sSQL, conn);
            cmd.CommandType = System.Data.CommandType.Text;

            SqlParameter param = new SqlParameter("@Type", System.Data.SqlDbType.Int);
            param.Value = session.Type;
            cmd.Parameters.Add(param);

            param = new SqlParameter("@Permission", System.Data.SqlDbType.Int);
            param.Value = session.Permission;
            cmd.Parameters.Add(param);

            param = new SqlParameter("@Status", System.Data.SqlDbType.Int);
            param.Value = session.Status;
            cmd.Parameters.Add(param);

            param = new SqlParameter("@Notification", System.Data.SqlDbType.Int);
            param.Value = session.Notification;
            cmd.Parameters.Add(param);

            param = new SqlParameter("@Name", System.Data.SqlDbType.NVarChar);
            param.Value = session.Name;
            cmd.Parameters.Add(param);

            param = new SqlParameter("@LastConnected", System.Data.SqlDbType.DateTime);
            // The session selection queries compare LastConnected with their cutoff. Moving it
            // forward takes the session out of the archive, delete and notice results until it is
            // older than the cutoff again.
            param.Value = session.LastConnected;
            cmd.Parameters.Add(param);

            param = new SqlParameter("@SessionID", System.Data.SqlDbType.Int);
            param.Value = session.SessionID;
            cmd.Parameters.Add(param);

            param = new SqlParameter("@NotificationArchive", System.Data.SqlDbType.Int);
            param.Value = session.NotificationArchive;
            cmd.Parameters.Add(param);

            param = new SqlParameter("@NotificationDelete", System.Data.SqlDbType.Int);
            param.Value = session.NotificationDelete;
            cmd.Parameters.Add(param);

            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Returns the overload's list, or the empty list when any exception occurs, because the
        /// catch takes every exception type and sets no code. An empty result therefore means
        /// either no matches or a failure.
        /// </summary>
        public List<int> GetSessionsToNotify_Archive(int userID, int sessionDays)
        {
            List<int> sessionsToNotify = new List<int>();

            SqlConnection conn = new SqlConnection(this.m_sConnectionString);

            try
            {
                conn.Open();
                sessionsToNotify = this.GetSessionsToNotify_Archive(userID, sessionDays, conn);
            }
            catch 
            {                
            }
            finally
            {
                conn.Close();
            }

            return sessionsToNotify;
        }

        /// <summary>
        /// Selects sessions last connected before the cutoff that have an active user link and
        /// NotificationArchive 0. A userID of -1 means all users; any other value restricts the
        /// result to that user's links.
        /// </summary>
        public List<int> GetSessionsToNotify_Archive(int userID, int sessionDays, SqlConnection sqlConnection)
        {
            // The notice lead time comes from global settings. The cutoff therefore lies
            // sessionDays minus that many days before now.
            int daysInAdvance = GlobalSettings.SessionManagerSettings.ArchivingNotificationDays;
            // Find the boundary of how many days we should look back for unarchived sessions
            int dayCountMinusAdvance = sessionDays - daysInAdvance;
            DateTime dayCountMinusAdvanceDT = DateTime.UtcNow;
            // Example: sessionDays 30 and ArchivingNotificationDays 7 give 23, so sessions last
            // connected more than 23 days ago, that is within 7 days of the 30-day limit, are
            // returned. If sessionDays is smaller than the setting, the difference is negative and
            // the cutoff lies in the future. The cutoff comes from UtcNow, so LastConnected must
            // be stored in UTC to line up.
            dayCountMinusAdvanceDT = dayCountMinusAdvanceDT.AddDays(-1 * dayCountMinusAdvance);

            List<int> sessionsToNotify = new List<int>();
            string sSQL =
                @"SELECT Sessions.SessionID, UserSessions.UserID
                FROM tbl_Sessions as Sessions
                INNER JOIN tbl_UserSessions as UserSessions
                ON UserSessions.SessionID = Sessions.SessionID 
                WHERE Sessions.LastConnected < @dayCount AND 
                UserSessions.inactive = 0 AND 
                Sessions.NotificationArchive = 0";

            // The extra filter text and its parameter are added under the same test, so the SQL
            // and the bound parameters always agree.
            if (userID != -1)
            {
                sSQL += " AND UserSessions.UserID = @userID";
            }

            SqlCommand cmd = new SqlCommand(sSQL, sqlConnection);
            cmd.Parameters.Add("@dayCount", SqlDbType.DateTime).Value = dayCountMinusAdvanceDT;

            if (userID != -1)
            {
                cmd.Parameters.Add("@userID", SqlDbType.Int).Value = userID;
            }

            // A session with several active user links produces one row per link, so it can appear
            // more than once.
            using (SqlDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    // The list is flat and interleaved: each row adds its SessionID, then its
                    // UserID, so callers must read it in pairs. Example: rows (10, 3) and (11, 5)
                    // give [10, 3, 11, 5].
                    int sessionID = (int)reader["SessionID"];
                    sessionsToNotify.Add(sessionID);
                    int uid = (int)reader["UserID"];
                    sessionsToNotify.Add(uid);
                }
            }
            return sessionsToNotify;
        }

        /// <summary>
        /// Same wrapper as GetSessionsToNotify_Archive: any exception yields the empty list and no
        /// error code.
        /// </summary>
        public List<int> GetSessionsToNotify_Delete(int userID, int sessionDays)
        {
            List<int> sessionsToNotify = new List<int>();

            SqlConnection conn = new SqlConnection(this.m_sConnectionString);

            try
            {
                conn.Open();
                sessionsToNotify = this.GetSessionsToNotify_Delete(userID, sessionDays, conn);
            }
            catch 
            {                
            }
            finally
            {
                conn.Close();
            }

            return sessionsToNotify;
        }

        /// <summary>
        /// Uses the same cutoff rule as the archive notice, but with DeletingNotificationDays and
        /// the NotificationDelete flag. Unlike the archive variant, it returns session IDs only,
        /// not pairs.
        /// </summary>
        public List<int> GetSessionsToNotify_Delete(int userID, int sessionDays, SqlConnection sqlConnection)
        {
            int daysInAdvance = GlobalSettings.SessionManagerSettings.DeletingNotificationDays;
            // Find the boundary of how many days we should look back for undeleted sessions
            int dayCountMinusAdvance = sessionDays - daysInAdvance;
            DateTime dayCountMinusAdvanceDT = DateTime.UtcNow;
            // Example: sessionDays 90 and DeletingNotificationDays 10 put the cutoff 80 days
            // before the current UTC time.
            dayCountMinusAdvanceDT = dayCountMinusAdvanceDT.AddDays(-1 * dayCountMinusAdvance);

            List<int> sessionsToNotify = new List<int>();
            string sSQL =
                @"SELECT Sessions.SessionID
                FROM tbl_Sessions as Sessions
                INNER JOIN tbl_UserSessions as UserSessions
                ON UserSessions.SessionID = Sessions.SessionID 
                WHERE Sessions.LastConnected < @dayCount AND
                UserSessions.inactive = 0 AND
                Sessions.NotificationDelete = 0";

            if (userID != -1)
            {
                sSQL += " AND UserSessions.UserID = @userID";
            }

            SqlCommand cmd = new SqlCommand(sSQL, sqlConnection);
            cmd.Parameters.Add("@dayCount", SqlDbType.DateTime).Value = dayCountMinusAdvanceDT;

            if (userID != -1)
            {
                cmd.Parameters.Add("@userID", SqlDbType.Int).Value = userID;
            }

            using (SqlDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    // One entry per matching row, so a session with several active user links is
                    // listed once per link.
                    int sessionID = (int)reader["SessionID"];
                    sessionsToNotify.Add(sessionID);
                }
            }
            return sessionsToNotify;
        }

        /// <summary>
        /// Returns the overload's interleaved pairs, or an empty list when any exception is thrown.
        /// </summary>
        public List<int> GetSessionsToArchive(int userID, int sessionDays)
        {
            List<int> sessionIDsToArchive = new List<int>();

            SqlConnection conn = new SqlConnection(this.m_sConnectionString);

            try
            {
                conn.Open();
                sessionIDsToArchive = this.GetSessionsToArchive(userID, sessionDays, conn);
            }
            catch 
            {                
            }
            finally
            {
                conn.Close();
            }

            return sessionIDsToArchive;
        }

        /// <summary>
        /// The cutoff is exactly sessionDays before now in UTC, with no notice offset and no
        /// NotificationArchive check. For sessionDays 30, every session last connected more than 30
        /// days ago with an active user link qualifies, whether or not a notice was recorded.
        /// </summary>
        public List<int> GetSessionsToArchive(int userID, int sessionDays, SqlConnection sqlConnection)
        {
            int dayCount = sessionDays;
            DateTime dayCountDT = DateTime.UtcNow;
            dayCountDT = dayCountDT.AddDays(-1 * dayCount);

            List<int> sessionIDsToArchive = new List<int>();
            string sSQL =
                @"SELECT Sessions.SessionID, UserSessions.UserID
                FROM tbl_Sessions as Sessions
                INNER JOIN tbl_UserSessions as UserSessions
                ON UserSessions.SessionID = Sessions.SessionID 
                WHERE Sessions.LastConnected < @dayCount AND UserSessions.inactive = 0";

            if (userID != -1)
            {
                sSQL += " AND UserSessions.UserID = @userID";
            }

            SqlCommand cmd = new SqlCommand(sSQL, sqlConnection);
            cmd.Parameters.Add("@dayCount", SqlDbType.DateTime).Value = dayCountDT;

            if (userID != -1)
            {
                cmd.Parameters.Add("@userID", SqlDbType.Int).Value = userID;
            }

            using (SqlDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    // Same interleaved SessionID, UserID layout as GetSessionsToNotify_Archive.
                    int sessionID = (int)reader["SessionID"];
                    sessionIDsToArchive.Add(sessionID);
                    int uid = (int)reader["UserID"];
                    sessionIDsToArchive.Add(uid);
                }
            }
            return sessionIDsToArchive;
        }

        /// <summary>
        /// Returns the overload's pairs, or an empty list when any exception is thrown; no error
        /// code is reported.
        /// </summary>
        public List<int> GetSessionsToDelete(int userID, int sessionDays)
        {
            List<int> sessionIDsToDelete = new List<int>();

            SqlConnection conn = new SqlConnection(this.m_sConnectionString);

            try
            {
                conn.Open();
                sessionIDsToDelete = this.GetSessionsToDelete(userID, sessionDays, conn);
            }
            catch 
            {                
            }
            finally
            {
                conn.Close();
            }

            return sessionIDsToDelete;
        }

        /// <summary>
        /// Unlike the archive query, this one has no inactive = 0 filter. Sessions whose user links
        /// were deactivated, for example by DeleteSession, are still returned while their
        /// LastConnected is before the cutoff.
        /// </summary>
        public List<int> GetSessionsToDelete(int userID, int sessionDays, SqlConnection sqlConnection)
        {
            int dayCount = sessionDays;
            DateTime dayCountDT = DateTime.UtcNow;
            dayCountDT = dayCountDT.AddDays(-1 * dayCount);

            List<int> sessionIDsToDelete = new List<int>();
            string sSQL =
                @"SELECT Sessions.SessionID, UserSessions.UserID
                FROM tbl_Sessions as Sessions
                INNER JOIN tbl_UserSessions as UserSessions
                ON UserSessions.SessionID = Sessions.SessionID 
                WHERE Sessions.LastConnected < @dayCount";

            if (userID != -1)
            {
                sSQL += " AND UserSessions.UserID = @userID";
            }

            SqlCommand cmd = new SqlCommand(sSQL, sqlConnection);
            cmd.Parameters.Add("@dayCount", SqlDbType.DateTime).Value = dayCountDT;

            if (userID != -1)
            {
                cmd.Parameters.Add("@userID", SqlDbType.Int).Value = userID;
            }

            using (SqlDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    // Interleaved pairs again: even indexes hold session IDs and odd indexes hold
                    // user IDs.
                    int sessionID = (int)reader["SessionID"];
                    sessionIDsToDelete.Add(sessionID);
                    int uid = (int)reader["UserID"];
                    sessionIDsToDelete.Add(uid);
                }
            }

            return sessionIDsToDelete;
        }

        /// <summary>
        /// Maps a session row. Notification is the only column with a NULL fallback, 0; the other
        /// int and DateTime columns are cast directly and throw InvalidCastException on NULL.
        /// Version is read from the VersionNumber column, and the string columns become null for
        /// DBNull.
        /// </summary>
        protected SessionData GetSessionFromSqlDataReader(SqlDataReader reader)
        {
            SessionData session = new SessionData();
            session.SessionID = (int)reader["SessionID"];
            session.Name = reader["Name"] as string;
            session.PublicID = reader["PublicID"] as string;
            session.UserID = (int)reader["UserID"];
            session.Type = (int)reader["Type"];
            session.Notification = (reader["Notification"] != DBNull.Value) ? (int)reader["Notification"] : 0;
            session.Status = (int)reader["Status"];
            session.Permission = (int)reader["Permission"];
            session.Created = (DateTime)reader["Created"];
            session.LastConnected = (DateTime)reader["LastConnected"];
            session.NotificationArchive = (int)reader["NotificationArchive"];
            session.NotificationDelete = (int)reader["NotificationDelete"];
            session.Version = (int)reader["VersionNumber"];
            session.ContentHost = reader["ContentHost"] as string;
            return session;
        }
        #endregion
    }

}
