/*
 * Base class for caches that keep service data in a local SQLite file. Update raises
 * UpdateInitiated, runs the subclass's UpdateCore, stamps LastUpdated and hands it to
 * CommitLastUpdatedTimestamp, then always raises UpdateCompleted with the outcome. Subclasses
 * supply the file location, the expected schema version, table creation, timestamp storage and
 * logging. DeleteOldDatabaseVersion compares SQLite's user_version with that expected version and
 * replaces the file when they differ. _databaseFileLock is shared with subclasses so their opens
 * of the file can be serialized with that replacement.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.DB.Sqlite;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Eventing.Weak;

namespace Mirilix.Studio.Services.IssuesCache
{
    public abstract class AServiceCache : IServiceCache
    {
        #region Private fields
        /// <summary>
        /// Held by DeleteOldDatabaseVersion across its read, delete and rewrite, and taken by
        /// subclass methods around their connections, so no connection opens the file while it is
        /// being replaced.
        /// </summary>
        protected readonly object _databaseFileLock = new object();

        /// <summary>
        /// Stores subscribers of both events keyed by the event name string, so add, remove and
        /// invoke must all pass the same nameof key.
        /// </summary>
        readonly WeakEventManager _weakEventManager = new WeakEventManager();
        #endregion

        #region Public properties
        protected abstract int DatabaseVersionNumber { get; }
        protected abstract string DatabaseDirectoryPath { get; }
        protected abstract string DatabaseFilePath { get; }

        public event EventHandler<UpdateInitiatedEventArgs> UpdateInitiated
        {
            add => _weakEventManager.Subscribe<UpdateInitiatedEventArgs>(nameof(UpdateInitiated), value);
            remove => _weakEventManager.Unsubscribe<UpdateInitiatedEventArgs>(nameof(UpdateInitiated), value);
        }

        public event EventHandler<UpdateCompletedEventArgs> UpdateCompleted
        {
            add => _weakEventManager.Subscribe<UpdateCompletedEventArgs>(nameof(UpdateCompleted), value);
            remove => _weakEventManager.Unsubscribe<UpdateCompletedEventArgs>(nameof(UpdateCompleted), value);
        }

        public DateTimeOffset LastUpdated { get; protected set; }
        #endregion

        #region Constructor
        protected AServiceCache()
        {
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Subclass work that fetches and stores the data; calling it directly raises no events and
        /// does not set LastUpdated.
        /// </summary>
        public abstract Task UpdateCore();

        /// <summary>
        /// Outcomes are Ok on success, Cancel on OperationCanceledException, which is swallowed so
        /// the task completes normally, and Error for any other exception, which is rethrown.
        /// UpdateCompleted is raised in finally, so subscribers see Error before the caller sees
        /// the exception. UpdateInitiated is raised outside the try, so an exception from one of
        /// its handlers skips UpdateCompleted.
        /// </summary>
        public virtual async Task Update(UpdateOrigin origin)
        {
            RaiseUpdateInitiated(new UpdateInitiatedEventArgs(origin));

            var result = UpdateResult.Ok;
            Exception exception = null;
            try
            {
                await UpdateCore();
                // Set before the commit, so if CommitLastUpdatedTimestamp throws, the in-memory
                // value has already moved while the update is reported as Error.
                LastUpdated = DateTimeOffset.UtcNow;
                CommitLastUpdatedTimestamp(LastUpdated);
            }
            catch (OperationCanceledException)
            {
                result = UpdateResult.Cancel;
            }
            catch (Exception e)
            {
                result = UpdateResult.Error;
                exception = e;
                throw;
            }
            finally
            {
                RaiseUpdateCompleted(new UpdateCompletedEventArgs(origin, result, exception));
            }
        }
        #endregion

        #region Internal methods/properties
        /// <summary>
        ///     Deletes the old database if the number in the file does not match the number here
        /// </summary>
        protected void DeleteOldDatabaseVersion()
        {
            // Both connections are opened with createTables false, so this method only ever
            // touches the version header and never creates tables.
            lock (_databaseFileLock)
            {
                int databaseVersion;
                var databasePath = DatabaseFilePath;
                using (var database = CreateSQLiteConnection(databasePath, false))
                {
                    databaseVersion = GetDbVersionNumber(database);
                }

                // Any mismatch, older or newer, deletes the file; one whose user_version is still
                // 0, as SQLite reports for a file never stamped, differs from any nonzero expected
                // version.
                if (DatabaseVersionNumber != databaseVersion)
                {
                    // Runs after the first connection is disposed, so the file is not held open
                    // while it is deleted.
                    DeleteFile(databasePath);
                }
                using (var database = CreateSQLiteConnection(databasePath, false))
                {
                    // Stamps the expected version so the next call finds a match; tables are left
                    // to later connections opened with createTables true.
                    SetDbVersionNumber(database, DatabaseVersionNumber);
                }
            }
        }

        /// <summary>
        /// Called by Update only after UpdateCore succeeds, with the value just stored in
        /// LastUpdated.
        /// </summary>
        abstract protected void CommitLastUpdatedTimestamp(DateTimeOffset dateTimeOffset);

        protected int GetDbVersionNumber(SQLiteConnection connection)
        {
            return connection.ExecuteScalar<int>("pragma user_version");
        }

        protected void SetDbVersionNumber(SQLiteConnection connection, int version)
        {
            // version is an int, so the formatted text holds only digits and an optional minus
            // sign.
            var query = string.Format("pragma user_version = {0};", version);
            connection.Execute(query);
        }

        /// <summary>
        /// Lets a connection be opened under a directory tree that does not exist yet.
        /// </summary>
        void CreateDirectoryIfMissing(string directoryPath)
        {
            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }
        }

        protected void DeleteFile(string filePath)
        {
            UtilitiesFactory.Worker.CreateFileSourceFactory().Create(filePath, false).DeleteFile();
        }

        /// <summary>
        /// Runs on every connection opened with createTables true, so implementations must cope
        /// with tables that already exist.
        /// </summary>
        abstract protected void CreateTables(SQLiteConnection connection);

        /// <summary>
        /// Ensures the parent directory, opens the connection and optionally creates the tables;
        /// the caller owns the connection and must dispose it.
        /// </summary>
        protected SQLiteConnection CreateSQLiteConnection(string databaseFilePath, bool createTables = true)
        {
            CreateDirectoryIfMissing(Path.GetDirectoryName(databaseFilePath));

            var connection = new SQLiteConnection(databaseFilePath, false);
            if (createTables)
            {
                CreateTables(connection);
            }

            return connection;
        }

        abstract protected void LogError(string message);
        #endregion

        #region Private methods
        void RaiseUpdateInitiated(UpdateInitiatedEventArgs e)
        {
            _weakEventManager.InvokeEvent(nameof(UpdateInitiated), this, e);
        }

        void RaiseUpdateCompleted(UpdateCompletedEventArgs e)
        {
            _weakEventManager.InvokeEvent(nameof(UpdateCompleted), this, e);
        }
        #endregion
    }
}
