// Its callers make it a SQLite table of TMetadata rows (sqlite-net, keyed by the row type's [PrimaryKey]) in one
// database file: the session cache, the markup and markup-resource storages, the projects/sessions list caches, the
// project file/folder sync repositories and the filing-cabinet/permissions cache repositories build it from a file path
// (several tables may share one file), the drawing permissions repository from a connection factory. Subclasses open
// connections through getConnection() (each caller disposes its own) and retry through TryNTimes; FilingCabinetCache
// and DrawingPermissionsCache use it as the IRepositoryAll / IRepository it implements. The key column is the row
// type's sqlite-net [PrimaryKey]; the Studio models of 164 and 207 (DrawingPermissions, ProjectModulePermissions, the
// filing-cabinet infos) mark theirs with the tree's own Mirilix.Core.Utilities.DB.Sqlite PrimaryKeyAttribute, which
// sqlite-net does not read, so the keyed operations below go through SQL on that column.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using Mirilix.Core.Utilities.Studio.Log;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.Cache.Repositories
{
    /// <summary>
    /// A table of <typeparamref name="TMetadata"/> rows in a SQLite database file. The table is created on the first
    /// connection, not in the constructor, so a repository can be built before its folder or path is checked.
    /// </summary>
    public class DataModelRepo<TKey, TMetadata> : IRepositoryAll<TKey, TMetadata> where TMetadata : new()
    {
        private readonly Func<SQLiteConnection> connectionFactory;
        private readonly object tableLock = new object();
        private bool tableCreated;
        private string tableName;
        private string keyColumn;
        private Func<object, object> keyOf;

        protected IStudioLogger Logger { get; }

        public DataModelRepo(string path, IStudioLogger logger = null)
            : this(() => SqliteHelpers.buildConnection(path))
        {
            Logger = logger;
        }

        public DataModelRepo(Func<SQLiteConnection> connectionFactory)
        {
            this.connectionFactory = connectionFactory ?? throw new ArgumentNullException(nameof(connectionFactory));
        }

        /// <summary>
        /// A new connection to the database, the table made if it is not there yet. The caller disposes it.
        /// </summary>
        protected SQLiteConnection getConnection()
        {
            SQLiteConnection connection = connectionFactory();
            lock (tableLock)
            {
                if (!tableCreated)
                {
                    connection.CreateTable<TMetadata>();
                    global::SQLite.TableMapping mapping = connection.GetMapping<TMetadata>();
                    tableName = mapping.TableName;
                    global::SQLite.TableMapping.Column key = mapping.PK;
                    if (key == null)
                    {
                        // the tree's own [PrimaryKey] (Mirilix.Core.Utilities.DB.Sqlite), by its name
                        var property = typeof(TMetadata).GetProperties()
                            .FirstOrDefault(p => p.GetCustomAttributes(true).Any(a => a.GetType().Name == "PrimaryKeyAttribute"));
                        if (property != null)
                            key = mapping.FindColumnWithPropertyName(property.Name);
                    }
                    if (key != null)
                    {
                        keyColumn = key.Name;
                        keyOf = key.GetValue;
                    }
                    tableCreated = true;
                }
            }
            return connection;
        }

        /// <summary>
        /// Runs <paramref name="action"/>; when it throws, logs and runs it again, up to <paramref name="times"/> runs in all.
        /// The last failure is thrown.
        /// </summary>
        protected void TryNTimes(Action action, int times)
        {
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    action();
                    return;
                }
                catch (Exception ex) when (attempt < times)
                {
                    Logger?.WarnException?.Invoke($"{typeof(TMetadata).Name}: attempt {attempt} of {times} failed", ex);
                    Thread.Sleep(50 * attempt);
                }
            }
        }

        public void CreateOrReplace(TKey key, TMetadata metadata)
        {
            if (metadata == null) throw new ArgumentNullException(nameof(metadata));
            using (var conn = getConnection())
            {
                conn.RunInTransaction(() => Replace(conn, metadata));
            }
        }

        /// <summary>
        /// One row, stored under the key its [PrimaryKey] column holds.
        /// </summary>
        public void CreateOrReplace(TMetadata metadata)
        {
            CreateOrReplace(new[] { metadata });
        }

        public void CreateOrReplace(IEnumerable<TMetadata> metadata)
        {
            if (metadata == null) throw new ArgumentNullException(nameof(metadata));
            using (var conn = getConnection())
            {
                conn.RunInTransaction(() =>
                {
                    foreach (TMetadata item in metadata)
                        Replace(conn, item);
                });
            }
        }

        /// <summary>
        /// The row stored under <paramref name="key"/>, or the default (null) when there is none.
        /// </summary>
        public TMetadata Retrieve(TKey key)
        {
            using (var conn = getConnection())
            {
                RequireKey();
                return conn.Query<TMetadata>($"select * from \"{tableName}\" where \"{keyColumn}\" = ? limit 1", key).FirstOrDefault();
            }
        }

        public List<TMetadata> RetrieveAll()
        {
            using (var conn = getConnection())
            {
                return conn.Table<TMetadata>().ToList();
            }
        }

        /// <summary>
        /// The rows that match <paramref name="predicate"/> (evaluated by the database).
        /// </summary>
        public List<TMetadata> Where(Expression<Func<TMetadata, bool>> predicate)
        {
            using (var conn = getConnection())
            {
                return conn.Table<TMetadata>().Where(predicate).ToList();
            }
        }

        public List<TMetadata> Query(string pQuery)
        {
            using (var conn = getConnection())
            {
                return conn.Query<TMetadata>(pQuery);
            }
        }

        /// <summary>
        /// Writes <paramref name="metadata"/> over the row with its primary key; nothing is written when there is no such row.
        /// </summary>
        public void Update(TKey key, TMetadata metadata)
        {
            if (metadata == null) throw new ArgumentNullException(nameof(metadata));
            using (var conn = getConnection())
            {
                RequireKey();
                conn.RunInTransaction(() =>
                {
                    object rowKey = keyOf(metadata);
                    if (conn.ExecuteScalar<int>($"select count(*) from \"{tableName}\" where \"{keyColumn}\" = ?", rowKey) > 0)
                        Replace(conn, metadata);
                });
            }
        }

        public void Delete(TKey key)
        {
            using (var conn = getConnection())
            {
                DeleteRow(conn, key);
            }
        }

        public void Delete(IEnumerable<TKey> keys)
        {
            if (keys == null) throw new ArgumentNullException(nameof(keys));
            using (var conn = getConnection())
            {
                conn.RunInTransaction(() =>
                {
                    foreach (TKey key in keys)
                        DeleteRow(conn, key);
                });
            }
        }

        public void DeleteAll()
        {
            using (var conn = getConnection())
            {
                conn.DeleteAll<TMetadata>();
            }
        }

        private void RequireKey()
        {
            if (keyColumn == null)
                throw new InvalidOperationException($"{typeof(TMetadata).Name} has no primary key property");
        }

        /// <summary>The row with <paramref name="item"/>'s key is dropped and <paramref name="item"/> written in its place.</summary>
        private void Replace(SQLiteConnection conn, TMetadata item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            RequireKey();
            conn.Execute($"delete from \"{tableName}\" where \"{keyColumn}\" = ?", keyOf(item));
            conn.Insert(item);
        }

        private void DeleteRow(SQLiteConnection conn, TKey key)
        {
            RequireKey();
            conn.Execute($"delete from \"{tableName}\" where \"{keyColumn}\" = ?", key);
        }
    }
}
