/*
 * Queries a SQL Server instance and one named database through ADO.NET: whether the server answers
 * with a major version of at least 10, whether the database exists, whether a stored version
 * string matches, and which version and edition a stored configuration value records. Each member
 * that queries the server copies the stored connection settings into a fresh builder, sets a short
 * timeout, opens its own connection, runs one command and disposes the connection, so no state is
 * shared between calls and they can run in any order. Each of those members catches every
 * exception and returns false or a fallback version, so an unreachable server looks the same as a
 * negative answer.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using Mirilix.Studio.Administration.Properties;
using Demeanor;

namespace Mirilix.Studio.Administration.Utilities
{
    /// <summary>
    ///     A database validator backed by an Adonet connection
    /// </summary>
    public class AdoDatabaseVersionValidator : IDatabaseValidator
    {
        /// <summary>
        /// Used as-is by DatabaseExists and as the InitialCatalog in DatabaseVersionMatches; it may
        /// differ from the catalog named in the connection string.
        /// </summary>
        private readonly string mDatabaseName;
        /// <summary>
        /// Never modified after construction; every query reads it through ToString into a new
        /// builder, so the timeout and catalog overrides never touch this instance.
        /// </summary>
        private readonly SqlConnectionStringBuilder mSqlConnectionStringBuilder;

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="pDatabaseName">Name of the database.</param>
        /// <param name="pConnectionString">The connection string.</param>
        public AdoDatabaseVersionValidator(string pDatabaseName, string pConnectionString)
        {
            mDatabaseName = pDatabaseName;
            // Parses the connection string here, so a malformed string fails in the constructor
            // rather than in a later query.
            mSqlConnectionStringBuilder = new SqlConnectionStringBuilder(pConnectionString);
        }

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="pDatabaseName">Name of the database.</param>
        /// <param name="pConnectionStringBuilder">The connection string builder.</param>
        public AdoDatabaseVersionValidator(string pDatabaseName, SqlConnectionStringBuilder pConnectionStringBuilder)
        {
            mDatabaseName = pDatabaseName;
            // Keeps the caller's builder reference rather than a copy, so changes the caller makes
            // to it later show up in every later query.
            mSqlConnectionStringBuilder = pConnectionStringBuilder;
        }

        #region IDatabaseValidator Members

        /// <summary>
        ///     Gets the connection string.
        /// </summary>
        /// <value>The connection string.</value>
        public string ConnectionString
        {
            get { return mSqlConnectionStringBuilder.ToString(); }
        }

        /// <summary>
        ///     Gets the name of the database.
        /// </summary>
        /// <value>The name of the database.</value>
        public string DatabaseName
        {
            get { return mDatabaseName; }
        }

        /// <summary>
        ///     Gets a value indicating whether this <see cref="AdoDatabaseVersionValidator" /> can connect.
        /// </summary>
        /// <value><c>true</c> if it can connect; otherwise, <c>false</c>.</value>
        public bool CanConnect
        {
            get
            {
                try
                {
                    // Built from ConnectionString, which is the stored builder's text, with a 30
                    // second timeout, longer than the 5 seconds every other query uses.
                    var sqlConnectionStringBuilder = new SqlConnectionStringBuilder(ConnectionString)
                    {
                        ConnectTimeout = 30
                    };

                    // The using block below disposes the connection on every path, including the
                    // early return and any exception.
                    var sqlConnection = new SqlConnection(sqlConnectionStringBuilder.ToString());

                    using (sqlConnection)
                    {
                        sqlConnection.Open();

                        var sqlCommand = sqlConnection.CreateCommand();

                        sqlCommand.CommandText = StringEncryptor.Decode("ᒼᒮᒵᒮᒬᒽᒉᒼᒮᒻᒿᒮᒻᒹᒻᒸᒹᒮᒻᒽᓂᒑᒐᓙᓛᓘᓍᓞᓌᓝᓟᓎᓛᓜᓒᓘᓗᒐᒒᒉᓊᓜᒉᒹᓛᓘᓍᓞᓌᓝᒿᓎᓛᓜᓒᓘᓗ");
                        // The as cast yields null for any result that is not a string, and
                        // Version.TryParse then fails, so the property returns false.
                        var databaseVersion = sqlCommand.ExecuteScalar() as string;

                        // Example: a result of "11.0.7001.0" parses with Major 11 and gives true;
                        // "9.0.5000.0" gives false; text that does not parse as a version gives
                        // false.
                        return
                            Version.TryParse(databaseVersion, out var version)
                                ? version.Major >= 10
                                : false;
                    }
                }
                catch
                {
                    // Login failures, timeouts and command errors all end here, so callers can't
                    // tell why the check failed.
                    return false;
                }
            }
        }

        /// <summary>
        ///     Gets a value indicating whether [database exists].
        /// </summary>
        /// <value><c>true</c> if [database exists]; otherwise, <c>false</c>.</value>
        public bool DatabaseExists
        {
            get
            {
                try
                {
                    // Uses the catalog named in the connection string, not mDatabaseName, so the
                    // check runs before that database needs to exist.
                    var sqlConnectionStringBuilder = new SqlConnectionStringBuilder(mSqlConnectionStringBuilder.ToString())
                    {
                        ConnectTimeout = 5
                    };

                    var sqlConnection = new SqlConnection(sqlConnectionStringBuilder.ToString());

                    using (sqlConnection)
                    {
                        sqlConnection.Open();

                        var sqlCommand = sqlConnection.CreateCommand();

                        using (sqlCommand)
                        {
                            //A simple query on the catalog determines existence.
                            sqlCommand.CommandText =
                                string.Format(StringEncryptor.Decode("ᓜᓎᓕᓎᓌᓝᒉᓌᓘᓊᓕᓎᓜᓌᓎᒑᒱᒪᒼᓈᒭᒫᒪᒬᒬᒮᒼᒼᒑᒐᓤᒙᓦᒐᒒᒕᒉᒙᒒᒉᓊᓜᒉᒭᒫᓈᒮᓁᒲᒼᒽᒼ"), (DatabaseName ?? string.Empty).Replace("'", "''"));

                            // ExecuteScalar returns the first column of the first row, or null
                            // when the query returns no rows.
                            var result = sqlCommand.ExecuteScalar();

                            // Only a boxed int equal to 1 counts as existing; null, DBNull,
                            // another number or another numeric type such as long all give false.
                            return result is int && ((int) result) == 1;
                        }
                    }
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        ///     Determines if the database version matches the target string
        /// </summary>
        /// <param name="pProviderString"></param>
        /// <returns></returns>
        public bool DatabaseVersionMatches(string pProviderString)
        {
            try
            {
                // InitialCatalog is forced to DatabaseName, so the command runs inside the target
                // database; if that database is missing, Open throws and the method returns false.
                var sqlConnectionStringBuilder = new SqlConnectionStringBuilder(mSqlConnectionStringBuilder.ToString())
                {
                    ConnectTimeout = 5,
                    InitialCatalog = DatabaseName
                };

                var sqlConnection = new SqlConnection(sqlConnectionStringBuilder.ToString());

                using (sqlConnection)
                {
                    sqlConnection.Open();

                    var sqlCommand = sqlConnection.CreateCommand();

                    using (sqlCommand)
                    {
                        sqlCommand.CommandText =
                            StringEncryptor.Decode("ᓒᓏᒉᓎᓡᓒᓜᓝᓜᒉᒑᓜᓎᓕᓎᓌᓝᒉᒓᒉᓏᓛᓘᓖᒉᒽᓈᒬᓘᓗᓏᓒᓐᓞᓛᓊᓝᓒᓘᓗᒉᓠᓑᓎᓛᓎᒉᒷᓊᓖᓎᒦᒐᒼᓝᓞᓍᓒᓘᒹᓛᓘᓟᓒᓍᓎᓛᒐᒉᓊᓗᓍᒉᒿᓊᓕᓞᓎᒦᒩᒿᓎᓛᓜᓒᓘᓗᒒᒉᓜᓎᓕᓎᓌᓝᒉᒚᒉᓊᓜᒉᒿᒮᒻᒼᒲᒸᒷᓈᒶᒪᒽᒬᒱᒤᒉᓎᓕᓜᓎᒉᓜᓎᓕᓎᓌᓝᒉᒙᒉᓊᓜᒉᒿᒮᒻᒼᒲᒸᒷᓈᒶᒪᒽᒬᒱᒤ");
                        // The provider string is sent as an NVarChar parameter value, so it is not
                        // placed into the command text; a null value here is passed to the
                        // parameter as-is.
                        sqlCommand.Parameters.Add(StringEncryptor.Decode("ᒩᒿᓎᓛᓜᓒᓘᓗ"), System.Data.SqlDbType.NVarChar).Value = pProviderString;

                        var result = sqlCommand.ExecuteScalar();

                        // Same rule as DatabaseExists: only a boxed int equal to 1 means a match.
                        return result is int && ((int) result) == 1;
                    }
                }
            }
            catch
            {
                // Any failure, including a missing database or a missing table, reads as "does not
                // match".
                return false;
            }
        }

        /// <summary>
        ///     Gets the database version.
        /// </summary>
        /// <returns></returns>
        public Version GetDatabaseVersion()
        {
            try
            {
                // Unlike DatabaseVersionMatches, the catalog is not overridden, so the query runs
                // against whatever catalog the connection string names.
                var sqlConnectionStringBuilder = new SqlConnectionStringBuilder(mSqlConnectionStringBuilder.ToString())
                {
                    ConnectTimeout = 5
                };

                var sqlConnection = new SqlConnection(sqlConnectionStringBuilder.ToString());

                using (sqlConnection)
                {
                    sqlConnection.Open();

                    var sqlCommand = sqlConnection.CreateCommand();

                    using (sqlCommand)
                    {
                        sqlCommand.CommandText = StringEncryptor.Decode("ᓜᓎᓕᓎᓌᓝᒉᒿᓊᓕᓞᓎᒉᓏᓛᓘᓖᒉᒽᓈᒬᓘᓗᓏᓒᓐᓞᓛᓊᓝᓒᓘᓗᒉᓠᓑᓎᓛᓎᒉᒷᓊᓖᓎᒦᒐᒼᓝᓞᓍᓒᓘᒹᓛᓘᓟᓒᓍᓎᓛᒐ");

                        var sqlReader = sqlCommand.ExecuteReader();

                        using (sqlReader)
                        {
                            // Only the first row is read; with no rows the fallback version below
                            // is returned.
                            if (sqlReader.HasRows && sqlReader.Read())
                            {
                                // GetString throws for a DBNull value, which the outer catch turns
                                // into the fallback version.
                                var configJson = sqlReader.GetString(0);
                                // The stored text is parsed into a sequence of named product
                                // tokens, and the two searches below match token names
                                // case-insensitively.
                                var userAgentParser = new Mirilix.Utilities.UserAgent.UserAgentParser();
                                var userAgent = userAgentParser.Parse(configJson);

                                var userAgentProductToken =
                                    userAgent.FirstOrDefault(
                                        match =>
                                            match.Name.Equals(StringEncryptor.Decode("ᒫᓕᓞᓎᓋᓎᓊᓖᒖᒼᓝᓞᓍᓒᓘᒖᒮᓗᓝᓎᓛᓙᓛᓒᓜᓎ"),
                                                StringComparison.OrdinalIgnoreCase));

                                var enterpriseUserAgentProductToken =
                                    userAgent.FirstOrDefault(
                                        match =>
                                            match.Name.Equals(StringEncryptor.Decode("ᒫᓕᓞᓎᓋᓎᓊᓖᒖᒼᓝᓞᓍᓒᓘᒖᒬᓕᓘᓞᓍ"),
                                                StringComparison.OrdinalIgnoreCase));

                                // The first token is preferred; the second is used only when the
                                // first is absent, and the fallback only when both are absent.
                                return userAgentProductToken != null
                                    ? userAgentProductToken.GetStrippedVersion()
                                    : enterpriseUserAgentProductToken != null
                                        ? enterpriseUserAgentProductToken.GetStrippedVersion()
                                        : new Version(StringEncryptor.Decode("ᒚᒗᒙ"));
                            }

                            // The same fallback version is returned for no rows, for no matching
                            // token and, through the catch, for any error.
                            return new Version(StringEncryptor.Decode("ᒚᒗᒙ"));
                        }
                    }
                }
            }
            catch
            {
                return new Version(StringEncryptor.Decode("ᒚᒗᒙ"));
            }
        }

        /// <summary>
        ///     Determines whether this database is for an enterprise edition server
        /// </summary>
        /// <returns></returns>
        public bool IsEnterprise()
        {
            try
            {
                var sqlConnectionStringBuilder = new SqlConnectionStringBuilder(mSqlConnectionStringBuilder.ToString())
                {
                    ConnectTimeout = 5
                };

                var sqlConnection = new SqlConnection(sqlConnectionStringBuilder.ToString());

                using (sqlConnection)
                {
                    sqlConnection.Open();

                    var sqlCommand = sqlConnection.CreateCommand();

                    using (sqlCommand)
                    {
                        sqlCommand.CommandText = StringEncryptor.Decode("ᓜᓎᓕᓎᓌᓝᒉᒿᓊᓕᓞᓎᒉᓏᓛᓘᓖᒉᒽᓈᒬᓘᓗᓏᓒᓐᓞᓛᓊᓝᓒᓘᓗᒉᓠᓑᓎᓛᓎᒉᒷᓊᓖᓎᒦᒐᒼᓝᓞᓍᓒᓘᒹᓛᓘᓟᓒᓍᓎᓛᒐ");

                        var sqlReader = sqlCommand.ExecuteReader();

                        using (sqlReader)
                        {
                            // Uses the same query and first-row rule as GetDatabaseVersion, so it
                            // fails in the same cases.
                            if (sqlReader.HasRows && sqlReader.Read())
                            {
                                var configJson = sqlReader.GetString(0);
                                var userAgentParser = new Mirilix.Utilities.UserAgent.UserAgentParser();
                                var userAgent = userAgentParser.Parse(configJson);

                                var userAgentProductToken =
                                    userAgent.FirstOrDefault(
                                        match =>
                                            match.Name.Equals(StringEncryptor.Decode("ᒫᓕᓞᓎᓋᓎᓊᓖᒖᒼᓝᓞᓍᓒᓘᒖᒮᓗᓝᓎᓛᓙᓛᓒᓜᓎ"),
                                                StringComparison.OrdinalIgnoreCase));

                                // True only when the token GetDatabaseVersion checks first is
                                // present; whether the second token is present has no effect here.
                                return userAgentProductToken != null;
                            }

                            return false;
                        }
                    }
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        ///     Determines whether this instance is for with the cloud edition service.
        /// </summary>
        /// <returns></returns>
        public bool IsCloud()
        {
            try
            {
                var sqlConnectionStringBuilder = new SqlConnectionStringBuilder(mSqlConnectionStringBuilder.ToString())
                {
                    ConnectTimeout = 5
                };

                var sqlConnection = new SqlConnection(sqlConnectionStringBuilder.ToString());

                using (sqlConnection)
                {
                    sqlConnection.Open();

                    var sqlCommand = sqlConnection.CreateCommand();

                    using (sqlCommand)
                    {
                        sqlCommand.CommandText = StringEncryptor.Decode("ᓜᓎᓕᓎᓌᓝᒉᒿᓊᓕᓞᓎᒉᓏᓛᓘᓖᒉᒽᓈᒬᓘᓗᓏᓒᓐᓞᓛᓊᓝᓒᓘᓗᒉᓠᓑᓎᓛᓎᒉᒷᓊᓖᓎᒦᒐᒼᓝᓞᓍᓒᓘᒹᓛᓘᓟᓒᓍᓎᓛᒐ");

                        var sqlReader = sqlCommand.ExecuteReader();

                        using (sqlReader)
                        {
                            if (sqlReader.HasRows && sqlReader.Read())
                            {
                                // Reads the column by name and calls ToString rather than
                                // GetString, so a DBNull value becomes an empty string instead of
                                // an exception, unlike the two methods above.
                                var configJson = sqlReader[StringEncryptor.Decode("ᒿᓊᓕᓞᓎ")].ToString();
                                var userAgentParser = new Mirilix.Utilities.UserAgent.UserAgentParser();
                                var userAgent = userAgentParser.Parse(configJson);

                                var userAgentProductToken =
                                    userAgent.FirstOrDefault(
                                        match =>
                                            match.Name.Equals(StringEncryptor.Decode("ᒫᓕᓞᓎᓋᓎᓊᓖᒖᒼᓝᓞᓍᓒᓘᒖᒬᓕᓘᓞᓍ"),
                                                StringComparison.OrdinalIgnoreCase));
                                
                                // True only when the token GetDatabaseVersion falls back to is
                                // present, so one database can make both IsEnterprise and IsCloud
                                // true, or both false.
                                return userAgentProductToken != null;
                            }

                            return false;
                        }
                    }
                }
            }
            catch
            {
                // A connection or parse failure gives false, the same as a database with no
                // matching token.
                return false;
            }
        }

        #endregion
    }
}
