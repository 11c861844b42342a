/*
 * Records print jobs in a Firebird table through one static, shared connection, and does nothing
 * while Form1.useDbLogging is off. CreatePrintLog calls ConfigureDbCommand, which opens the
 * connection, marks rows still 'working' as 'failed', creates the schema when that update throws,
 * and prepares the stored-procedure command whose returned id becomes the print id. UpdatePrintJob
 * and EndPrintJob take that id, with -1 meaning no row, and run their own parameterized updates.
 * Each public call that reaches the database closes the connection in a finally block, so the next
 * call reopens it, and errors are logged through Form1.logger rather than thrown.
 */
using System;
using System.Data;
using System.Text;
using FirebirdSql.Data.FirebirdClient;

// Handles DB access.
namespace PortMonitor
{
	public static class DbLogging
	{
		/// <summary>
		/// Shared by all calls; created once from the cached connection string and reopened
		/// whenever it is found not open.
		/// </summary>
		private static IDbConnection connection;
		/// <summary>
		/// Stored-procedure command and its three parameters, rebuilt on each ConfigureDbCommand
		/// call and filled by CreatePrintLog.
		/// </summary>
		private static IDbCommand command;
		private static IDbDataParameter arg0;
		private static IDbDataParameter arg1;
		private static IDbDataParameter arg2;
		
		/// <summary>
		/// Built on first use from the Form1 settings and reused afterwards, so later changes to
		/// those settings are not picked up.
		/// </summary>
		private static string connectionString;
		
		/// <summary>
		/// Inserts a job row through the procedure and returns its generated id, or -1 when logging
		/// is off, setup fails or the call throws; a -1 id makes the later update calls return at
		/// once.
		/// </summary>
		public static long CreatePrintLog (string sender, string app, string outext)
		{
			long id = -1;
			
			try
			{
				if (Form1.useDbLogging && ConfigureDbCommand ())
				{
					arg0.Value = sender;
					arg1.Value = app;
					arg2.Value = outext;
					// A null or non-long result makes the unboxing cast throw, so the catch logs
					// it and -1 is returned.
					id = (long)command.ExecuteScalar ();
				}
			}
			catch (Exception ex)
			{
				Form1.logger.Err ("DbLogging", "CreatePrintLog", ex);
			}
			finally
			{
				DisconnectFromDatabase ();
			}
			
			return id;
		}
		
		/// <summary>
		/// Nulls become empty strings because the applink and outputext columns are NOT NULL.
		/// </summary>
		public static void UpdatePrintJob (long printId, string app, string outext)
		{
			if (!Form1.useDbLogging || printId == -1)
			{
				return;
			}
			
			try
			{
				ConnectToDatabase ();
				using (IDbCommand cmnd = connection.CreateCommand())
				{
					cmnd.CommandText = "UPDATE clientjobs SET applink=@app, outputext=@outext WHERE printId=@printId;";
					AddParameter (cmnd, "@app", app ?? "");
					AddParameter (cmnd, "@outext", outext ?? "");
					AddParameter (cmnd, "@printId", printId);
					cmnd.ExecuteNonQuery ();
				}
			}
			catch (Exception ex)
			{
				Form1.logger.Err ("DbLogging", "UpdatePrintJob", ex);
			}
			finally
			{
				DisconnectFromDatabase ();
			}
		}
		
		/// <summary>
		/// Stores the duration in whole milliseconds as given by TotalMilliseconds; for example,
		/// 1.5 s is written as 1500.
		/// </summary>
		public static void EndPrintJob (long printId, TimeSpan printDuration)
		{
			if (!Form1.useDbLogging || printId == -1)
			{
				return;
			}
			
			try
			{
				ConnectToDatabase ();
				using (IDbCommand cmnd = connection.CreateCommand())
				{
					cmnd.CommandText = "UPDATE clientjobs SET state='finished', printTime=@printTime WHERE printId=@printId;";
					AddParameter (cmnd, "@printTime", printDuration.TotalMilliseconds);
					AddParameter (cmnd, "@printId", printId);
					cmnd.ExecuteNonQuery ();
				}
			}
			catch (Exception ex)
			{
				Form1.logger.Err ("DbLogging", "EndPrintJob", ex);
			}
			finally
			{
				DisconnectFromDatabase ();
			}
		}
		
		private static void AddParameter (IDbCommand cmnd, string name, object value)
		{
			IDbDataParameter param = cmnd.CreateParameter ();
			param.ParameterName = name;
			param.Value = value;
			cmnd.Parameters.Add (param);
		}
		
		/// <summary>
		/// Returns null while logging is off; pooling=false means each Close ends the database
		/// session instead of returning it to a pool.
		/// </summary>
		private static string ConnectionString ()
		{
			if (!Form1.useDbLogging)
			{
				return null;
			}
			
			if (connectionString != null)
			{
				return connectionString;
			}
			
			string str = "server={0};user id={1}; password={2}; database={3}; pooling=false";
			StringBuilder builder = new StringBuilder();
			builder.AppendFormat(str, Form1.dbAddress, Form1.dbUsername, Form1.dbPassword, Form1.dbName);
			
			connectionString = builder.ToString ();
			return connectionString;
		}
		
		/// <summary>
		/// Creates the connection lazily and opens it only if it is not already open. The other
		/// callers ignore the false result, so a failed open surfaces as an exception from their
		/// next command and is caught by their own handlers.
		/// </summary>
		private static bool ConnectToDatabase ()
		{
			try
			{
				if (connection == null)
				{
					connection = new FbConnection (ConnectionString ());
				}
				if (connection.State != ConnectionState.Open)
				{
					connection.Open ();
				}
				return true;
			}
			catch (Exception ex)
			{
				Form1.logger.Err ("DbLogging", "ConnectToDatabase", ex);
				return false;
			}
		}
		
		/// <summary>
		/// Swallows any error from Close so it can run in finally blocks without replacing the
		/// caller's outcome.
		/// </summary>
		private static void DisconnectFromDatabase ()
		{
			try
			{
				if (connection != null && connection.State != ConnectionState.Closed)
				{
					connection.Close ();
				}
			}
			catch {}
		}
		
		/// <summary>
		/// Reports a failure as false instead of throwing, so each schema statement is tried on its
		/// own and an object that already exists is simply skipped.
		/// </summary>
		private static bool ExecuteCommand (IDbCommand tempcmnd, string cmndStr)
		{
			try
			{
				tempcmnd.CommandText = cmndStr;
				tempcmnd.ExecuteNonQuery ();
			}
			catch
			{
				return false;
			}
			return true;
		}
		
		// Configures a database command for logging
		private static bool ConfigureDbCommand ()
		{
			// Returns false without touching the database when logging is off.
			if (!Form1.useDbLogging)
			{
				return false;
			}
			
			try
			{
				// The update doubles as an existence check: any failure, such as a missing table,
				// sends control to the schema-creation block. Rows left in 'working' never reached
				// EndPrintJob, so each new job marks them 'failed'.
				try
				{
					// Get the log table ready. If it doesn't exisit create it.
					ConnectToDatabase ();
					// Update old prints
					using (IDbCommand cmnd = connection.CreateCommand ())
					{
						cmnd.CommandText = "UPDATE clientjobs SET state='failed' WHERE state='working';";
						cmnd.ExecuteNonQuery ();
					}
				}
				catch
				{
					using (IDbCommand tempcmnd = connection.CreateCommand())
					{
						// Create tables, procedures, and triggers that don't exist
						ExecuteCommand (tempcmnd, @"
CREATE TABLE ClientJobs (
    printid BIGINT NOT NULL PRIMARY KEY,
    sender VARCHAR(30) NOT NULL,
    outputext VARCHAR(20) NOT NULL,
    applink VARCHAR(290) NOT NULL,
    updateTime TIMESTAMP NOT NULL,
    startTime TIMESTAMP NOT NULL,
    printTime BIGINT DEFAULT '0' NOT NULL,
    state CHAR(8) DEFAULT 'working' NOT NULL
)");
						ExecuteCommand (tempcmnd, @"
CREATE GENERATOR gen_clientjobs_printid;
");
						ExecuteCommand (tempcmnd, @"
CREATE TRIGGER ClientBI_Trigger FOR ClientJobs BEFORE INSERT AS 
BEGIN 
    NEW.startTime='NOW'; 
    NEW.updateTime='NOW'; 
END;
");
						ExecuteCommand (tempcmnd, @"
CREATE TRIGGER ClientBU_Trigger FOR ClientJobs BEFORE UPDATE AS 
BEGIN 
    NEW.updateTime='NOW'; 
END;
");
						// Takes the next generator value, inserts the row (the insert trigger sets
						// both timestamps and state defaults to 'working'), and returns the id as
						// ret.
						ExecuteCommand (tempcmnd, @"
CREATE PROCEDURE addClientJob (sender VARCHAR(30), app VARCHAR(290), outext VARCHAR(20)) RETURNS (ret BIGINT) AS
	DECLARE VARIABLE printid INT;
BEGIN
	SELECT gen_id(gen_clientjobs_printid,1) FROM RDB$DATABASE INTO :printid;
	INSERT INTO clientjobs (printid, sender, applink, outputext) VALUES (:printid, :sender, :app, :outext);
	ret = :printid;
END;
");
					}
				}
				
				
				// A new command and new parameters are built on each call, replacing the previous
				// ones.
				command = connection.CreateCommand ();
				command.CommandType = CommandType.StoredProcedure;
				command.CommandText = "addclientjob";
				arg0 = command.CreateParameter ();
				arg0.ParameterName = "@sender";
				arg0.DbType = DbType.String;
				arg1 = command.CreateParameter ();
				arg1.ParameterName = "@app";
				arg1.DbType = DbType.String;
				arg2 = command.CreateParameter ();
				arg2.ParameterName = "@outext";
				arg2.DbType = DbType.String;
				command.Parameters.Add ((IDbDataParameter) arg0);
				command.Parameters.Add ((IDbDataParameter) arg1);
				command.Parameters.Add ((IDbDataParameter) arg2);
				
				// Prepare needs the open connection; the result then reports whether the
				// connection is still open.
				command.Prepare ();
				return connection.State == ConnectionState.Open;
			}
			catch (Exception ex)
			{
				Form1.logger.Err ("DbLogging", "Configure", ex);
				return false;
			}
		}
	}
}
