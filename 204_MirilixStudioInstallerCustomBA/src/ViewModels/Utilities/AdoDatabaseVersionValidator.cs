/*
 * Answers installer questions about a SQL Server and one Mirilix Studio database by opening
 * short-lived connections built from a stored connection string. Each method copies the stored
 * builder, adjusts the copy (timeout, and for some the catalog), runs one query, and turns the
 * outcome into a version or a CheckResult. None of the methods change the stored builder, so they
 * can be called in any order. Exceptions are caught and come back as a default version or an
 * Unclear result rather than being thrown. Several methods read the StudioProvider row of
 * T_Configuration and look for a product token in it with UserAgentParser.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using Mirilix.Core.Utilities.Collaboration.UserAgent;

namespace Mirilix.Studio.Installer.CustomBA.ViewModels.Utilities
{
	public class AdoDatabaseVersionValidator
	{
		/// <summary>
		/// Holds the settings every method starts from; methods copy it through ToString so their
		/// timeout and catalog changes never reach it.
		/// </summary>
		private readonly SqlConnectionStringBuilder m_oConnectionStringBuilder;
		public AdoDatabaseVersionValidator( string pConnectionString )
		{
			// Parsing happens here, so a malformed connection string throws from the constructor
			// rather than from a check.
			m_oConnectionStringBuilder = new SqlConnectionStringBuilder( pConnectionString );
		}

		public AdoDatabaseVersionValidator( SqlConnectionStringBuilder pConnectionStringBuilder )
		{
			// The builder is kept by reference, so later changes the caller makes to it are seen
			// by every check.
			m_oConnectionStringBuilder = pConnectionStringBuilder;
		}

		/// <summary>
		/// Reads the catalog from the stored builder, not from a method's copy. Messages and the
		/// HAS_DBACCESS parameter therefore name the caller's database even where the connection
		/// itself clears it. Returns an empty string if the read throws.
		/// </summary>
		public string InitialCatalog
		{
			get
			{
				try
				{
					return m_oConnectionStringBuilder.InitialCatalog;
				}
				catch
				{
					return String.Empty;
				}
			}
		}

		/// <summary>
		/// DataSource of the stored builder, used in result messages; an empty string if the read
		/// throws.
		/// </summary>
		public string DataSource
		{
			get
			{
				try
				{
					return m_oConnectionStringBuilder.DataSource;
				}
				catch
				{
					return String.Empty;
				}
			}
		}

		/// <summary>
		/// Returns the version carried by the Enterprise token of the StudioProvider value, else
		/// that of the Cloud token, else 1.0, so Enterprise wins when both tokens are present. The
		/// same 1.0 comes back when there is no row, no matching token, or any failure, including a
		/// connection that doesn't open within 5 seconds. Callers can't tell these cases apart.
		/// </summary>
		public Version GetDatabaseVersion()
		{
			try
			{
				// The catalog is kept, so the query reads T_Configuration in the configured
				// database.
				var oConnectionStringBuilder = new SqlConnectionStringBuilder( m_oConnectionStringBuilder.ToString() )
				{
					ConnectTimeout = 5
				};

				using ( var oConnection = new SqlConnection( oConnectionStringBuilder.ToString() ) )
				{
					oConnection.Open();
					using ( var oCommand = oConnection.CreateCommand() )
					{
						oCommand.CommandText = "select Value from T_Configuration where Name='StudioProvider'";
						using ( var oReader = oCommand.ExecuteReader() )
						{
							// Only the first row is used if several rows share the name.
							if ( oReader.HasRows && oReader.Read() )
							{
								// GetString throws on a NULL Value; the outer catch then turns
								// that into 1.0.
								string sValue = oReader.GetString( 0 );
								var oParser = new UserAgentParser();
								var coProductTokens = oParser.Parse( sValue );
								var oEnterpriseToken = coProductTokens.FirstOrDefault( p => p.Name.Equals( "Mirilix-Studio-Enterprise", StringComparison.OrdinalIgnoreCase ) );
								var oCloudToken = coProductTokens.FirstOrDefault( p => p.Name.Equals( "Mirilix-Studio-Cloud", StringComparison.OrdinalIgnoreCase ) );

								if ( oEnterpriseToken != null )
								{
									return oEnterpriseToken.GetStrippedVersion();
								}

								if ( oCloudToken != null )
								{
									return oCloudToken.GetStrippedVersion();
								}

								return new Version( "1.0" );
							}

							return new Version( "1.0" );
						}
					}
				}
			}
			catch
			{
				return new Version( "1.0" );
			}
		}

		/// <summary>
		/// Checks that the server answers and has a major version of 10 or above. Example: a
		/// product version of 10.0.1600.22 gives Major 10 and passes, while 9.00.5000.00 gives 9
		/// and fails. A connection or query error gives Unclear with the exception text appended.
		/// </summary>
		public CheckResult CanConnect()
		{
			try
			{
				// Clearing the catalog makes the login's default database the target, so a missing
				// or inaccessible configured database can't stop this server-level check. The
				// timeout here is 30 seconds against 5 in the other methods.
				var oConnectionStringBuilder = new SqlConnectionStringBuilder( m_oConnectionStringBuilder.ToString() )
				{
					ConnectTimeout = 30,
					InitialCatalog = string.Empty
				};

				using ( var oConnection = new SqlConnection( oConnectionStringBuilder.ToString() ) )
				{
					oConnection.Open();

					var oCommand = oConnection.CreateCommand();
					oCommand.CommandText = "SELECT SERVERPROPERTY('productversion') as ProductVersion";

					// If the scalar isn't a string, the cast yields null, new Version then throws,
					// and the inner catch reports Unclear.
					string sVersion = oCommand.ExecuteScalar() as string;

					try
					{
						var oVersion = new Version( sVersion );

						if ( oVersion.Major >= 10 )
						{
							return CheckResult.Pass( "Successfully connected to '{0}'.", DataSource );
						}
						else
						{
							return CheckResult.Fail( "Connected to unsupported version of SQL Server (v{0}). Please use SQL Server 2008 R2 or higher.", oVersion );
						}
					}
					catch ( Exception oEx )
					{
						return CheckResult.Unclear( oEx, "Unable to determine the version of SQL Server." );
					}
				}
			}
			catch ( Exception oEx )
			{
				return CheckResult.Unclear( oEx, "Unable to connect to '{0}'.", DataSource );
			}
		}



		/// <summary>
		/// Asks the server whether a database named MirilixStudio exists, regardless of the
		/// configured catalog. No timeout is set on the copy, so the stored builder's timeout
		/// applies.
		/// </summary>
		public CheckResult MirilixStudioDatabaseExists()
		{
			var sDatabaseName = "MirilixStudio";

			try
			{
				var oConnectionStringBuilder = new SqlConnectionStringBuilder( m_oConnectionStringBuilder.ToString() );
				// Removing the key lets the connection open even when the configured database is
				// absent.
				oConnectionStringBuilder.Remove( "Initial Catalog" );


				using ( var oConnection = new SqlConnection( oConnectionStringBuilder.ToString() ) )
				{

					oConnection.Open();

					var oCommand = oConnection.CreateCommand();

					oCommand.CommandText = "SELECT db_id(@DatabaseName) as Value";
					oCommand.Parameters.AddWithValue( "@DatabaseName", sDatabaseName );

					string sResult = null;

					using ( var oReader = oCommand.ExecuteReader() )
					{
						if ( oReader.HasRows && oReader.Read() )
						{
							// db_id yields NULL for an unknown name; the reader returns DBNull,
							// whose ToString is an empty string, and the next check turns that
							// into Fail.
							sResult = oReader[ "Value" ].ToString();
						}
						else
						{
							return CheckResult.Unclear
								( "Unable to determine whether the database {0} exists"
								, sDatabaseName
								);
						}
					}

					if ( string.IsNullOrEmpty( sResult ) )
					{
						return CheckResult.Fail
							( "The database {0} does not exist"
							, sDatabaseName
							);
					}

					// A non-numeric value would throw here and be reported by the catch as
					// Unclear.
					int iResult = int.Parse( sResult );

					if ( iResult == 0 )
					{
						return CheckResult.Fail
							( "The database {0} does not exist", sDatabaseName
							);
					}
					else
					{
						return CheckResult.Pass
							( "The database {0} exists"
							, sDatabaseName
							);
					}
				}
			}
			catch ( Exception oEx )
			{
				return CheckResult.Unclear
					( oEx
					, "Unable to determine whether the database {0} exists"
					, sDatabaseName
					);
			}
		}

		/// <summary>
		/// Checks whether the login may use the database named in the stored catalog. HAS_DBACCESS
		/// returns 1 for access, 0 for none and NULL for an unknown name. coalesce maps NULL to 0,
		/// so a missing database and a denied one both give Fail, and a result that isn't an int
		/// also gives Fail.
		/// </summary>
		public CheckResult CanAccessDatabase()
		{
			try
			{
				// Connecting without a catalog stops the open from failing on the very database
				// under test, so the answer comes from the query.
				var oConnectionStringBuilder = new SqlConnectionStringBuilder( m_oConnectionStringBuilder.ToString() )
				{
					ConnectTimeout = 5,
					InitialCatalog = string.Empty
				};

				using ( var oConnection = new SqlConnection( oConnectionStringBuilder.ToString() ) )
				{

					oConnection.Open();

					using ( var oCommand = oConnection.CreateCommand() )
					{
						oCommand.CommandText = "select coalesce(HAS_DBACCESS(@DatabaseName), 0) as DB_EXISTS";
						// InitialCatalog already falls back to an empty string, so the ?? only
						// covers a null from the builder itself.
						oCommand.Parameters.AddWithValue( "@DatabaseName", InitialCatalog ?? string.Empty );

						object oResult = oCommand.ExecuteScalar();

						if ( oResult is int )
						{
							if ( (int)oResult == 1 )
							{
								return CheckResult.Pass
									( "Successfully verified that the database '{0}' exists at '{1}'."
									, InitialCatalog
									, DataSource
									);
							}
							else
							{
								return CheckResult.Fail
									( "The database '{0}' does not exist at '{1}'."
									, InitialCatalog
									, DataSource
									);
							}
						}
						else
						{
							return CheckResult.Fail
								( "Unable to determine if the database '{0}' exists at '{1}'."
								, InitialCatalog
								, DataSource
								);
						}
					}
				}
			}
			catch ( SqlException oEx )
			{
				int iNumber = oEx.Number;

				// Error 4060 is SQL Server's "cannot open database requested by the login" and is
				// treated as a definite Fail; any other SQL error is Unclear.
				if ( iNumber == 4060 )
				{
					return CheckResult.Fail
						( "The database '{0}' does not exist at '{1}'."
						, InitialCatalog
						, DataSource
						);
				}
				else
				{
					return CheckResult.Unclear
						( oEx
						, "Unable to determine if the database '{0}' exists at '{1}'."
						, InitialCatalog
						, DataSource
						);
				}
			}
			catch ( Exception oEx )
			{
				return CheckResult.Unclear
					( oEx
					, "Unable to determine if the database '{0}' exists at '{1}'."
					, InitialCatalog
					, DataSource
					);
			}
		}

		/// <summary>
		/// Counts distinct users in T_User that have at least one row in T_UserRole, with no filter
		/// on which role, inside the configured database. A count above zero passes and is shown in
		/// the message; zero fails.
		/// </summary>
		public CheckResult CheckDatabaseHasAdminUser()
		{
			try
			{
				var oConnectionStringBuilder = new SqlConnectionStringBuilder( m_oConnectionStringBuilder.ToString() )
				{
					ConnectTimeout = 5,
				};

				using ( var oConnection = new SqlConnection( oConnectionStringBuilder.ToString() ) )
				{

					oConnection.Open();

					using ( var oCommand = oConnection.CreateCommand() )
					{
						oCommand.CommandText = "select count(distinct T_User.UserID) as AdminUserCount from T_User join T_UserRole on T_User.UserID = T_UserRole.UserID;";

						object oResult = oCommand.ExecuteScalar();

						// COUNT returns int, so the non-int branch acts only as a fallback.
						if ( oResult is int )
						{
							if ( (int)oResult > 0 )
							{
								return CheckResult.Pass
									( "Verified that the database '{0}' at '{1}' has at least one Studio Administrator. It has '{2}' adminstrators."
									, InitialCatalog
									, DataSource
									, oResult
									);
							}
							else
							{
								return CheckResult.Fail
									( "Verified that the database '{0}' at '{1}' is missing a Studio Administrator."
									, InitialCatalog
									, DataSource
									);
							}
						}
						else
						{
							return CheckResult.Fail
								( "Verified that the database '{0}' at '{1}' is missing a Studio Administrator."
								, InitialCatalog
								, DataSource
								);
						}
					}
				}
			}
			catch ( Exception oEx )
			{
				return CheckResult.Unclear
					( oEx
					, "Unable to verify if the database '{0}' at '{1}' has a Studio Administrator."
					, InitialCatalog
					, DataSource
					);
			}
		}

		/// <summary>
		/// Passes only when the StudioProvider value holds a Mirilix-Studio-Enterprise token,
		/// compared without regard to case. A missing row counts as Fail, not Unclear.
		/// </summary>
		public CheckResult IsEnterprise()
		{
			try
			{
				var oConnectionStringBuilder = new SqlConnectionStringBuilder( m_oConnectionStringBuilder.ToString() )
				{
					ConnectTimeout = 5,
				};

				using ( var oConnection = new SqlConnection( oConnectionStringBuilder.ToString() ) )
				{
					oConnection.Open();
					using ( var oCommand = oConnection.CreateCommand() )
					{
						oCommand.CommandText = "select Value from T_Configuration where Name='StudioProvider'";
						using ( var oReader = oCommand.ExecuteReader() )
						{
							if ( oReader.HasRows && oReader.Read() )
							{
								// GetString throws on a NULL Value, which sends this case to the
								// catch as Unclear rather than Fail.
								string sValue = oReader.GetString( 0 );
								var oParser = new UserAgentParser();
								var coProductTokens = oParser.Parse( sValue );
								var oEnterpriseToken = coProductTokens.FirstOrDefault( p => p.Name.Equals( "Mirilix-Studio-Enterprise", StringComparison.OrdinalIgnoreCase ) );

								if ( oEnterpriseToken != null )
								{
									return CheckResult.Pass
										( "Successfully verified that the database '{0}' at '{1}' is configured for Enterprise."
										, InitialCatalog
										, DataSource
										);
								}
								else
								{
									return CheckResult.Fail
										( "The database '{0}' at '{1}' is not configured for Enterprise."
										, InitialCatalog
										, DataSource
										);
								}
							}
							else
							{
								return CheckResult.Fail
									( "The database '{0}' at '{1}' is not configured for Enterprise."
									, InitialCatalog
									, DataSource
									);
							}
						}
					}
				}
			}
			catch ( Exception oEx )
			{
				return CheckResult.Unclear
					( oEx
					, "Unable to determine if the database '{0}' at '{1}' is configured for Enterprise."
					, InitialCatalog
					, DataSource
					);
			}
		}

		/// <summary>
		/// Follows the same steps as IsEnterprise but looks for the Mirilix-Studio-Cloud token.
		/// </summary>
		public CheckResult IsCloud()
		{
			try
			{
				var oConnectionStringBuilder = new SqlConnectionStringBuilder( m_oConnectionStringBuilder.ToString() )
				{
					ConnectTimeout = 5,
				};

				using ( var oConnection = new SqlConnection( oConnectionStringBuilder.ToString() ) )
				{
					oConnection.Open();
					using ( var oCommand = oConnection.CreateCommand() )
					{
						oCommand.CommandText = "select Value from T_Configuration where Name='StudioProvider'";
						using ( var oReader = oCommand.ExecuteReader() )
						{
							if ( oReader.HasRows && oReader.Read() )
							{
								// Reading through the indexer passes a NULL Value to the parser as
								// an empty string instead of throwing, as GetString does in
								// IsEnterprise.
								string sValue = oReader["Value"].ToString();
								var oParser = new UserAgentParser();
								var coProductTokens = oParser.Parse( sValue );
								var oCloudToken = coProductTokens.FirstOrDefault( p => p.Name.Equals( "Mirilix-Studio-Cloud", StringComparison.OrdinalIgnoreCase ) );

								if ( oCloudToken != null )
								{
									return CheckResult.Pass
										( "Successfully verified that the database '{0}' at '{1}' is configured for Cloud."
										, InitialCatalog
										, DataSource
										);
								}
								else
								{
									return CheckResult.Fail
										( "The database '{0}' at '{1}' is not configured for Cloud."
										, InitialCatalog
										, DataSource
										);
								}
							}
							else
							{
								return CheckResult.Fail
									( "The database '{0}' at '{1}' is not configured for Cloud."
									, InitialCatalog
									, DataSource
									);
							}
						}
					}
				}
			}
			catch ( Exception oEx )
			{
				return CheckResult.Unclear
					( oEx
					, "Unable to determine if the database '{0}' at '{1}' is configured for Cloud."
					, InitialCatalog
					, DataSource
					);
			}
		}
	}
}
