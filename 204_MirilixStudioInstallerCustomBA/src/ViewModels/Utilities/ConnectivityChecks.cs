/*
 * Runs the installer's prerequisite checks against a SQL Server: server version, server and
 * database role membership, existence of and access to the MirilixStudio and MirilixCache
 * databases, and the Enterprise version recorded in MirilixStudio. The constructor makes a private
 * copy of the given settings with no catalog and a 5-second timeout. Each check opens its own
 * connection from that copy and sets a catalog only on a further copy when its query must run
 * inside a given database. Each check returns a CheckResult and reports exceptions as Unclear
 * instead of throwing. The public Mirilix methods pass fixed database names to three private
 * helpers.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Principal;
using Mirilix.Core.Utilities.Collaboration.UserAgent;

namespace Mirilix.Studio.Installer.CustomBA.ViewModels.Utilities
{
	public class ConnectivityChecks
	{
		/// <summary>
		/// Private copy made in the constructor and never changed afterwards; helpers that need a
		/// catalog copy it again.
		/// </summary>
		private readonly SqlConnectionStringBuilder connectionString;

		public ConnectivityChecks( SqlConnectionStringBuilder connectionString )
		{
			if ( connectionString == null )
			{
				throw new ArgumentNullException( "connectionString" );
			}

			// Copying through ToString keeps later changes to the caller's builder from reaching
			// the checks.
			this.connectionString = new SqlConnectionStringBuilder( connectionString.ToString() );
			// With no catalog, connections open against the login's default database, so a missing
			// MirilixStudio or MirilixCache doesn't block server-level checks.
			this.connectionString.Remove( "Initial Catalog" );
			this.connectionString.ConnectTimeout = 5; // 5 seconds connection timeout;
		}

		protected string DataSource
		{
			get
			{
				return this.connectionString.DataSource;
			}
		}

		/// <summary>
		/// Name shown in messages: the current Windows account when integrated security is on,
		/// otherwise the SQL login from the connection string. It is never sent to the server.
		/// </summary>
		protected string UserName
		{
			get
			{
				if ( this.connectionString.IntegratedSecurity )
				{
					return WindowsIdentity.GetCurrent().Name;
				}
				else
				{
					return this.connectionString.UserID;
				}
			}
		}

		/// <summary>
		/// Passes for SQL Server 10.50 or later. Example: 10.50.1600.1 compares above 10.50 and
		/// passes, while 10.0.5500.0 has minor 0 and fails. A missing or non-string version makes
		/// new Version throw, which gives Unclear.
		/// </summary>
		public CheckResult CanConnectToDBMS()
		{
			try
			{
				using ( var connection = new SqlConnection( this.connectionString.ToString() ) )
				{
					connection.Open();

					var command = connection.CreateCommand();
					command.CommandText = "SELECT SERVERPROPERTY('productversion') as ProductVersion";

					string productVersion = command.ExecuteScalar() as string;

					try
					{
						var version = new Version( productVersion );

						if ( version >= new Version( 10, 50 ) )
						{
							return CheckResult.Pass( "Successfully connected to '{0}'.", this.DataSource );
						}
						else
						{
							return CheckResult.Fail( "Connected to unsupported version of SQL Server (v{0}). Please use SQL Server 2008 R2 or higher.", version );
						}
					}
					catch ( Exception ex )
					{
						return CheckResult.Unclear( ex, "Unable to determine the version of SQL Server." );
					}
				}
			}
			catch ( Exception ex )
			{
				return CheckResult.Unclear( ex, "Unable to connect to '{0}'.", this.DataSource );
			}
		}

		/// <summary>
		/// IS_SRVROLEMEMBER checks the connected login and returns 1, 0, or NULL for an unknown
		/// role. NULL reaches this code as an empty string and gives Fail, as 0 does. A null role
		/// is sent as an empty string.
		/// </summary>
		public CheckResult HasRequiredServerRole( string serverRole )
		{
			try
			{
				using ( var connection = new SqlConnection( this.connectionString.ToString() ) )
				{
					connection.Open();
					var command = connection.CreateCommand();
					command.CommandText = "SELECT IS_SRVROLEMEMBER(@ServerRole) as Value";
					command.Parameters.AddWithValue( "@ServerRole", serverRole ?? string.Empty );

					string value = null;
					using ( var reader = command.ExecuteReader() )
					{
						if ( reader.HasRows && reader.Read() )
						{
							value = reader["Value"].ToString();
						}
						else
						{
							return CheckResult.Unclear( "Unable to determine whether {0} is a member of the server role {1}", this.UserName, serverRole );
						}
					}

					if ( string.IsNullOrEmpty( value ) )
					{
						return CheckResult.Fail( "{0} is not a member of the server role {1}", this.UserName, serverRole );
					}

					// Non-numeric text would throw here and be reported by the catch as Unclear.
					int result = int.Parse( value );
					if ( result == 0 )
					{
						return CheckResult.Fail( "{0} is not a member of the server role {1}", this.UserName, serverRole );
					}
					else
					{
						return CheckResult.Pass( "{0} is a member of the server role {1}", this.UserName, serverRole );
					}
				}
			}
			catch ( Exception ex )
			{
				return CheckResult.Unclear( ex, "Unable to determine whether {0} is a member of the server role {1}", this.UserName, serverRole );
			}
		}

		public CheckResult MirilixStudioExists()
		{
			return this.DatabaseExists( "MirilixStudio" );
		}

		public CheckResult CanConnectToMirilixStudio()
		{
			return this.CanConnectToDatabase( "MirilixStudio" );
		}

		/// <summary>
		/// Runs db_id on the catalog-free connection, so it works whether or not the database
		/// exists. A NULL or 0 id gives Fail, any other id gives Pass, and no row gives Unclear.
		/// </summary>
		private CheckResult DatabaseExists( string database )
		{
			try
			{
				using ( var connection = new SqlConnection( this.connectionString.ToString() ) )
				{
					connection.Open();

					var command = connection.CreateCommand();

					command.CommandText = "SELECT db_id(@DatabaseName) as Value";
					command.Parameters.AddWithValue( "@DatabaseName", database ?? string.Empty );

					string value = null;

					using ( var reader = command.ExecuteReader() )
					{
						if ( reader.HasRows && reader.Read() )
						{
							value = reader["Value"].ToString();
						}
						else
						{
							return CheckResult.Unclear
								( "Unable to determine whether the database {0} exists"
								, database
								);
						}
					}

					if ( string.IsNullOrEmpty( value ) )
					{
						return CheckResult.Fail
							( "The database {0} does not exist"
							, database
							);
					}

					int result = int.Parse( value );

					if ( result == 0 )
					{
						return CheckResult.Fail
							( "The database {0} does not exist", database
							);
					}
					else
					{
						return CheckResult.Pass
							( "The database {0} exists"
							, database
							);
					}
				}
			}
			catch ( Exception ex )
			{
				return CheckResult.Unclear
					( ex
					, "Unable to determine whether the database {0} exists"
					, database
					);
			}
		}

		/// <summary>
		/// Opens a connection with the catalog set to the database, so the open itself tests
		/// access, then confirms with HAS_DBACCESS. If the open fails with SQL error 4060, the
		/// catch returns Fail rather than Unclear. Otherwise a query result of 1 passes and
		/// anything else fails.
		/// </summary>
		private CheckResult CanConnectToDatabase( string database )
		{
			try
			{
				var connectionString = new SqlConnectionStringBuilder( this.connectionString.ToString() )
				{
					InitialCatalog = database
				};

				using ( var connection = new SqlConnection( connectionString.ToString() ) )
				{

					connection.Open();

					using ( var command = connection.CreateCommand() )
					{
						// coalesce maps the NULL that HAS_DBACCESS returns for an unknown name to
						// 0, which ends as Fail.
						command.CommandText = "select coalesce(HAS_DBACCESS(@DatabaseName), 0) as Value";
						command.Parameters.AddWithValue( "@DatabaseName", database ?? string.Empty );

						string value = null;

						using ( var reader = command.ExecuteReader() )
						{
							if ( reader.HasRows && reader.Read() )
							{
								value = reader["Value"].ToString();
							}
							else
							{
								return CheckResult.Unclear
									( "Unable to determine if {0} has access to the database '{1}' at '{2}'."
									, this.UserName
									, database
									, this.DataSource
									);
							}
						}

						if ( string.IsNullOrEmpty( value ) )
						{
							return CheckResult.Fail
								( "{0} does not have access to the database {1} at {2}"
								, this.UserName
								, database
								, this.DataSource
								);
						}

						int result = int.Parse( value );

						if ( result == 1 )
						{
							return CheckResult.Pass
								( "{0} has access to the database {1} at {2}"
								, this.UserName
								, database
								, this.DataSource
								);
						}
						else
						{
							return CheckResult.Fail
								( "{0} does not have access to the database {1} at {2}"
								, this.UserName
								, database
								, this.DataSource
								);
						}
					}
				}
			}
			catch ( SqlException ex )
			{
				int number = ex.Number;

				// 4060 is SQL Server's error for a database the login cannot open; other SQL
				// errors stay Unclear.
				if ( number == 4060 )
				{
					return CheckResult.Fail
						( "{0} does not have access to the database {1} at {2}"
						, this.UserName
						, database
						, this.DataSource
						);
				}
				else
				{
					return CheckResult.Unclear
						( ex
						, "Unable to determine if {0} has access to the database '{1}' at '{2}'."
						, this.UserName
						, database
						, this.DataSource
						);
				}
			}
			catch ( Exception ex )
			{
				return CheckResult.Unclear
					( ex
					, "Unable to determine if {0} has access to the database '{1}' at '{2}'."
					, this.UserName
					, database
					, this.DataSource
					);
			}
		}

		public CheckResult HasRequiredDatabaseRoleForMirilixStudio( string databaseRole )
		{
			return this.HasRequiredDatabaseRole( databaseRole, "MirilixStudio" );
		}

		/// <summary>
		/// IS_ROLEMEMBER is evaluated in the current database, which is why the catalog is set on
		/// the copy. It returns 1, 0, or NULL for an unknown role, and NULL or 0 gives Fail.
		/// </summary>
		private CheckResult HasRequiredDatabaseRole( string databaseRole, string database )
		{
			try
			{
				var connectionString = new SqlConnectionStringBuilder( this.connectionString.ToString() )
				{
					InitialCatalog = database
				};

				using ( var connection = new SqlConnection( connectionString.ToString() ) )
				{
					connection.Open();
					var command = connection.CreateCommand();
					command.CommandText = "SELECT IS_ROLEMEMBER(@DatabaseRole) as Value";
					command.Parameters.AddWithValue( "@DatabaseRole", databaseRole ?? string.Empty );

					string value = null;
					using ( var reader = command.ExecuteReader() )
					{
						if ( reader.HasRows && reader.Read() )
						{
							value = reader["Value"].ToString();
						}
						else
						{
							return CheckResult.Unclear
								( "Unable to determine whether {0} is a member of the database role {1} for {2}"
								, this.UserName
								, databaseRole
								, database
								);
						}
					}

					if ( string.IsNullOrEmpty( value ) )
					{
						return CheckResult.Fail
							( "{0} is not a member of the database role {1} for {2}"
							, this.UserName
							, databaseRole
							, database
							);
					}

					int result = int.Parse( value );
					if ( result == 0 )
					{
						return CheckResult.Fail
							( "{0} is not a member of the database role {1} for {2}"
							, this.UserName
							, databaseRole
							, database
							);
					}
					else
					{
						return CheckResult.Pass
							( "{0} is a member of the database role {1} for {2}"
							, this.UserName
							, databaseRole
							, database
							);
					}
				}
			}
			catch ( Exception ex )
			{
				return CheckResult.Unclear
					( ex
					, "Unable to determine whether {0} is a member of the database role {1} for {2}"
					, this.UserName
					, databaseRole
					, database
					);
			}
		}

		/// <summary>
		/// Passes only when the StudioProvider value in MirilixStudio holds a
		/// Mirilix-Studio-Enterprise token whose version lies in the inclusive range from minimum
		/// to required. Example: with minimum 2.0 and required 3.1, a token version of 3.1 passes
		/// and 3.2 fails. No row gives Unclear, while an empty value or no token gives Fail.
		/// </summary>
		public CheckResult IsEnterpriseServer( Version minimum, Version required )
		{
			var sDatabaseName = "MirilixStudio";

			try
			{
				var connectionString = new SqlConnectionStringBuilder( this.connectionString.ToString() )
				{
					InitialCatalog = sDatabaseName
				};

				using ( var connection = new SqlConnection( connectionString.ToString() ) )
				{
					connection.Open();
					using ( var command = connection.CreateCommand() )
					{
						command.CommandText = "select Value from T_Configuration where Name='StudioProvider'";

						string value = null;

						using ( var reader = command.ExecuteReader() )
						{
							if ( reader.HasRows && reader.Read() )
							{
								// The indexer turns a NULL Value into an empty string, which the
								// next check reports as Fail.
								value = reader["Value"].ToString();
							}
							else
							{
								return CheckResult.Unclear
									( "Unable to determine if the database '{0}' at '{1}' is configured for Enterprise."
									, sDatabaseName
									, this.DataSource
									);
							}
						}

						if ( string.IsNullOrEmpty( value ) )
						{
							return CheckResult.Fail
								( "The database '{0}' at '{1}' is not configured for Enterprise."
								, sDatabaseName
								, this.DataSource
								);
						}

						var oParser = new UserAgentParser();
						var coProductTokens = oParser.Parse( value );
						var oEnterpriseToken = coProductTokens.FirstOrDefault( p => p.Name.Equals( "Mirilix-Studio-Enterprise", StringComparison.OrdinalIgnoreCase ) );

						if ( oEnterpriseToken != null )
						{
							var oVersion = oEnterpriseToken.GetStrippedVersion();

							if ( minimum <= oVersion && oVersion <= required )
							{
								return CheckResult.Pass
								( "Successfully verified that the database '{0}' at '{1}' is configured for Enterprise."
								, sDatabaseName
								, this.DataSource
								);
							}
							else
							{
								return CheckResult.Fail
									( "The database '{0}' at '{1}' is configured for an unsupported version of Enterprise."
									, sDatabaseName
									, this.DataSource
									);
							}
						}
						else
						{
							return CheckResult.Fail
								( "The database '{0}' at '{1}' is not configured for Enterprise."
								, sDatabaseName
								, this.DataSource
								);
						}
					}
				}
			}
			catch ( Exception ex )
			{
				return CheckResult.Unclear
					( ex
					, "Unable to determine if the database '{0}' at '{1}' is configured for Enterprise."
					, sDatabaseName
					, this.DataSource
					);
			}
		}

		/// <summary>
		/// Applies the same existence, access and role checks used for MirilixStudio to the
		/// MirilixCache database.
		/// </summary>
		public CheckResult MirilixCacheExists()
		{
			return this.DatabaseExists( "MirilixCache" );
		}

		public CheckResult CanConnectToMirilixCache()
		{
			return this.CanConnectToDatabase( "MirilixCache" );
		}

		public CheckResult HasRequiredDatabaseRoleForMirilixCache( string databaseRole )
		{
			return this.HasRequiredDatabaseRole( databaseRole, "MirilixCache" );
		}
	}
}
