/*
 * Probes a SQL Server instance from one stored connection string and answers yes/no or version
 * questions about the server and a named database. Each public method copies the connection string
 * into a fresh SqlConnectionStringBuilder, adjusts the catalog and timeout, opens its own
 * short-lived connection, runs one query and disposes everything before returning. The blocking
 * ADO.NET work runs inside Task.Run, and every exception is swallowed into a neutral result (false
 * or version 0.0). The only shared state is the two readonly fields set in the constructor, so the
 * methods can be called in any order or concurrently.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Studio.Management.Utilities;

namespace Mirilix.Studio.Management
{
    public class DatabaseConnectivity : IDatabaseConnectivity
    {
        /// <summary>
        /// Stored exactly as given and never modified; each method derives its own variant through
        /// a builder, so one method's catalog or timeout change never leaks into another.
        /// </summary>
        private readonly string _localDatabaseConnectionString;
        /// <summary>
        /// Lower bound checked by CanEstablishConnection; compared with Version semantics, so 10.0
        /// accepts 10.50.1600.1 but rejects 9.0.5000.0.
        /// </summary>
        private readonly Version _minimumSupportedSqlServerVersion;

        /// <summary>
        /// Defaults the minimum server version to 10.0.
        /// </summary>
        public DatabaseConnectivity(string connectionString)
            : this(connectionString, new Version(10, 0))
        {
        }

        public DatabaseConnectivity(string connectionString, Version minimumSupportedSqlServerVersion)
        {
            // An empty string is rejected with ArgumentNullException as well as null, so the
            // stored string is always non-empty.
            if (string.IsNullOrEmpty(connectionString))
                throw new ArgumentNullException(nameof(connectionString));
            if (minimumSupportedSqlServerVersion == null)
                throw new ArgumentNullException(nameof(minimumSupportedSqlServerVersion));

            _localDatabaseConnectionString = connectionString;
            _minimumSupportedSqlServerVersion = minimumSupportedSqlServerVersion;
        }

        public async Task<bool> CanEstablishConnection()
        {
            // Task.Run moves the synchronous Open and Execute calls onto the thread pool, and
            // ConfigureAwait(false) keeps the continuation from returning to the caller's
            // synchronization context.
            return await Task.Run(() =>
            {
                // this is a synchronous call
                try
                {
                    // establish an initial connection
                    SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(_localDatabaseConnectionString) { ConnectTimeout = 30 };
                    // Keeps any Initial Catalog in the connection string, unlike DoesDatabaseExist
                    // and HasAccessToDatabase, so a catalog the login cannot open makes this check
                    // fail; the 30-second timeout is also longer than the 5 seconds used
                    // elsewhere.
                    using (SqlConnection masterConnection = new SqlConnection(builder.ToString()))
                    {
                        masterConnection.Open();

                        using (SqlCommand checkVersionCommand = masterConnection.CreateCommand())
                        {
                            // check the returned version of SQL Server
                            checkVersionCommand.CommandText = "SELECT Cast(SERVERPROPERTY (N'ProductVersion') as varchar)";
                            // The as-cast yields null if the scalar is DBNull or not a string, and
                            // Version.TryParse then returns false, so an unreadable result counts
                            // as unsupported rather than throwing.
                            string version = checkVersionCommand.ExecuteScalar() as string;
                            Version serverVersion;
                            if (Version.TryParse(version, out serverVersion))
                            {
                                // For example, a server reporting "15.0.2000.5" parses to
                                // 15.0.2000.5, which is at least 10.0, so the result is true.
                                return serverVersion >= _minimumSupportedSqlServerVersion;
                            }
                            return false;
                        }
                    }
                }
                catch
                {
                    // Any failure, such as a bad server name, login failure, timeout or query
                    // error, is reported as false, so callers cannot tell an unreachable server
                    // from an unsupported one.
                    return false;
                }
            }).ConfigureAwait(false);
        }

        public async Task<bool> DoesDatabaseExist(string databaseName)
        {
            return await Task.Run(() =>
            {
                // this is a synchronous call
                try
                {
                    // establish an initial connection
                    SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(_localDatabaseConnectionString) { ConnectTimeout = 5 };
                    // Dropping the catalog makes the connection open in the login's default
                    // database, so the lookup in sys.databases works even when the target database
                    // is missing or inaccessible; Remove does not throw when the key is absent.
                    builder.Remove("Initial Catalog");
                    using (SqlConnection masterConnection = new SqlConnection(builder.ToString()))
                    {
                        masterConnection.Open();

                        using (SqlCommand checkForDatabaseCommand = masterConnection.CreateCommand())
                        {
                            // check it the inputted database exists on the server
                            checkForDatabaseCommand.CommandText = "SELECT Count(name) AS [Count] FROM sys.databases WHERE name = @databaseName";
                            // A parameter keeps the name out of the SQL text; a null name is sent
                            // as DBNull, and comparing with NULL matches no row, so the count is 0
                            // and the result is false.
                            checkForDatabaseCommand.Parameters.AddWithValue("@databaseName", (object)databaseName ?? DBNull.Value);
                            string count = null;
                            using (var dataReader = checkForDatabaseCommand.ExecuteReader())
                            {
                                // COUNT with no GROUP BY always returns exactly one row, so this
                                // else branch is a guard rather than an expected path.
                                if (dataReader.HasRows && dataReader.Read())
                                {
                                    count = dataReader["Count"].ToString();
                                }
                                else
                                {
                                    return false;
                                }
                            }

                            if (string.IsNullOrEmpty(count))
                            {
                                return false;
                            }
                            // The count arrives as an int and is converted to text and back; a
                            // value of 1 becomes "1" and then 1, giving true.
                            int dbCount = int.Parse(count);

                            if (dbCount == 0)
                            {
                                return false;
                            }

                            return true;
                        }
                    }
                }
                catch
                {
                    // Connection or query failures collapse to false, which callers will read as
                    // the database not existing.
                    return false;
                }
            }).ConfigureAwait(false);
        }

        public async Task<bool> IsCloud(string databaseName)
        {
            return await Task.Run(() =>
            {
                try
                {
                    // Unlike the existence check, this connects directly into the target database,
                    // because the Settings table is read from inside it; a missing or inaccessible
                    // database makes Open throw and the method returns false.
                    SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(_localDatabaseConnectionString)
                    {
                        InitialCatalog = databaseName,
                        ConnectTimeout = 5
                    };

                    using (SqlConnection databaseConnection = new SqlConnection(builder.ToString()))
                    {
                        databaseConnection.Open();

                        using (SqlCommand command = databaseConnection.CreateCommand())
                        {
                            command.CommandText = "SELECT Value FROM Settings WHERE Category = N'General' AND [Name] = N'UserAgent';";
                            using (var dataReader = command.ExecuteReader())
                            {
                                // Only the first row is read; if no General/UserAgent setting
                                // exists, the database is not treated as cloud.
                                if (dataReader.HasRows && dataReader.Read())
                                {
                                    // Reading by column name and calling ToString turns a database
                                    // NULL into an empty string, which is then handed to the
                                    // parser.
                                    var userAgent = dataReader["Value"].ToString();
                                    var userAgentParser = new UserAgentParser();
                                    var tokens = userAgentParser.Parse(userAgent);
                                    // Token names are compared ordinally ignoring case, so
                                    // "studio.cloud" matches as well as "Studio.Cloud".
                                    var cloudToken = tokens.FirstOrDefault(t => t.Name.Equals("Studio.Cloud", StringComparison.OrdinalIgnoreCase));
                                    return cloudToken != null;
                                }
                                return false;
                            }
                        }
                    }
                }
                catch
                {
                    // Errors here, including a database with no Settings table, all report false.
                    return false;
                }
            }).ConfigureAwait(false);
        }

        public async Task<bool> IsEnterprise(string databaseName)
        {
            return await Task.Run(() =>
            {
                try
                {
                    // Same connection recipe as IsCloud: the target database becomes the catalog
                    // with a 5-second timeout.
                    SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(_localDatabaseConnectionString)
                    {
                        InitialCatalog = databaseName,
                        ConnectTimeout = 5
                    };

                    using (SqlConnection databaseConnection = new SqlConnection(builder.ToString()))
                    {
                        databaseConnection.Open();

                        using (SqlCommand command = databaseConnection.CreateCommand())
                        {
                            command.CommandText = "SELECT Value FROM Settings WHERE Category = N'General' AND [Name] = N'UserAgent';";
                            using (var dataReader = command.ExecuteReader())
                            {
                                if (dataReader.HasRows && dataReader.Read())
                                {
                                    // GetString(0) throws on a NULL Value, unlike the ToString
                                    // used in IsCloud; that exception is caught below and yields
                                    // false.
                                    var userAgent = dataReader.GetString(0);
                                    var userAgentParser = new UserAgentParser();
                                    var tokens = userAgentParser.Parse(userAgent);
                                    // Presence of a token named Studio.Enterprise, matched
                                    // ignoring case, is the whole test; its version is not
                                    // examined.
                                    var cloudToken = tokens.FirstOrDefault(t => t.Name.Equals("Studio.Enterprise", StringComparison.OrdinalIgnoreCase));
                                    return cloudToken != null;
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
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns version 0.0 for every failure or absence, so callers must treat 0.0 as "unknown"
        /// rather than as a real version.
        /// </summary>
        public async Task<Version> GetDatabaseVersion(string databaseName)
        {
            return await Task.Run(() =>
            {
                try
                {
                    SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(_localDatabaseConnectionString)
                    {
                        InitialCatalog = databaseName,
                        ConnectTimeout = 5
                    };

                    using (SqlConnection databaseConnection = new SqlConnection(builder.ToString()))
                    {
                        databaseConnection.Open();

                        using (SqlCommand command = databaseConnection.CreateCommand())
                        {
                            command.CommandText = "SELECT Value FROM Settings WHERE Category = N'General' AND [Name] = N'UserAgent';";
                            using (var dataReader = command.ExecuteReader())
                            {
                                if (dataReader.HasRows && dataReader.Read())
                                {
                                    var userAgent = dataReader.GetString(0);
                                    var userAgentParser = new UserAgentParser();
                                    var tokens = userAgentParser.Parse(userAgent);
                                    // Both tokens are looked up from the same parsed list so a
                                    // single query answers which edition applies.
                                    var cloudToken = tokens.FirstOrDefault(t => t.Name.Equals("Studio.Cloud", StringComparison.OrdinalIgnoreCase));
                                    var enterpriseToken = tokens.FirstOrDefault(t => t.Name.Equals("Studio.Enterprise", StringComparison.OrdinalIgnoreCase));

                                    // The Enterprise token is checked first, so when a user agent
                                    // carries both tokens the Enterprise version is returned and
                                    // the Cloud version is ignored.
                                    if (enterpriseToken != null)
                                    {
                                        return enterpriseToken.GetStrippedVersion();
                                    }
                                    if (cloudToken != null)
                                    {
                                        return cloudToken.GetStrippedVersion();
                                    }

                                    // A readable user agent with neither token also maps to 0.0,
                                    // matching the no-row case below.
                                    return new Version("0.0");
                                }
                                return new Version("0.0");
                            }
                        }
                    }
                }
                catch
                {
                    // Connection, query and parse failures are indistinguishable from a database
                    // without a version token.
                    return new Version("0.0");
                }
            }).ConfigureAwait(false);
        }

        public async Task<bool> HasAccessToDatabase(string databaseName)
        {
            return await Task.Run(() =>
            {
                // this is a synchronous call
                try
                {
                    // establish an initial connection
                    SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(_localDatabaseConnectionString) { ConnectTimeout = 5 };
                    // As in DoesDatabaseExist, the catalog is removed so the connection succeeds
                    // in the default database even when the login cannot enter the target, letting
                    // HAS_DBACCESS give the answer instead of Open failing.
                    builder.Remove("Initial Catalog");
                    using (SqlConnection masterConnection = new SqlConnection(builder.ToString()))
                    {
                        masterConnection.Open();

                        using (SqlCommand checkAccessCommand = masterConnection.CreateCommand())
                        {
                            // check if the current login can access the inputted database
                            checkAccessCommand.CommandText = "SELECT HAS_DBACCESS(@databaseName) AS Value";
                            checkAccessCommand.Parameters.AddWithValue("@databaseName", (object)databaseName ?? DBNull.Value);
                            string access = null;
                            using (var dataReader = checkAccessCommand.ExecuteReader())
                            {
                                if (dataReader.HasRows && dataReader.Read())
                                {
                                    access = dataReader["Value"].ToString();
                                }
                                else
                                {
                                    return false;
                                }
                            }

                            // A NULL result from HAS_DBACCESS reaches here as an empty string and
                            // is treated as no access.
                            if (string.IsNullOrEmpty(access))
                            {
                                return false;
                            }
                            // int.Parse only sees the text form of 1 or 0 here, so 1 gives true
                            // and 0 gives false.
                            int hasAccess = int.Parse(access);

                            if (hasAccess == 0)
                            {
                                return false;
                            }

                            return true;
                        }
                    }
                }
                catch
                {
                    return false;
                }
            }).ConfigureAwait(false);
        }

        public async Task<bool> HasCorrectPermissions(string databaseName)
        {
            // Write permission is judged solely by membership in the db_datawriter role of the
            // target database.
            return await DoesUserHaveDatabaseRole(databaseName, "db_datawriter");
        }

        /// <summary>
        /// Runs IS_ROLEMEMBER for the current user in the given database and maps 1 to true, 0 or
        /// NULL to false.
        /// </summary>
        private async Task<bool> DoesUserHaveDatabaseRole(string databaseName, string databaseRole)
        {
            return await Task.Run(() =>
            {
                // this is a synchronous call
                try
                {
                    // Unlike the other methods, no ConnectTimeout is set, so the timeout comes
                    // from the stored connection string or the SqlClient default.
                    SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(_localDatabaseConnectionString.ToString())
                    {
                        InitialCatalog = databaseName
                    };
                    // Connecting into the target database is required because IS_ROLEMEMBER checks
                    // roles of the current database; a login that cannot enter it fails at Open
                    // and ends in the catch.
                    using (SqlConnection databaseConnection = new SqlConnection(builder.ToString()))
                    {
                        databaseConnection.Open();

                        using (SqlCommand checkPermissionsCommand = databaseConnection.CreateCommand())
                        {
                            checkPermissionsCommand.CommandText = "SELECT IS_ROLEMEMBER (@databaseRole) AS Value;";
                            checkPermissionsCommand.Parameters.AddWithValue("@databaseRole", (object)databaseRole ?? DBNull.Value);
                            string count = null;
                            using (var dataReader = checkPermissionsCommand.ExecuteReader())
                            {
                                if (dataReader.HasRows && dataReader.Read())
                                {
                                    // IS_ROLEMEMBER returns 1, 0, or NULL when the role name is
                                    // not valid; NULL becomes an empty string and is rejected
                                    // below.
                                    count = dataReader["Value"].ToString();
                                }
                                else
                                {
                                    return false;
                                }
                            }

                            if (string.IsNullOrEmpty(count))
                            {
                                return false;
                            }
                            int dbCount = int.Parse(count);

                            if (dbCount == 0)
                            {
                                return false;
                            }

                            return true;
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception, including a database the user cannot open, is reported as
                    // lacking the role.
                    return false;
                }
            }).ConfigureAwait(false);
        }
    }
}
