/*
 * Wraps one SQLite table, reading straight from the connection but queuing writes. Insert,
 * InsertOrUpdate, Delete and Update only add the entity to a pending list. CommitChanges then
 * applies plain inserts, insert-or-replace, deletes and updates, in that order, and clears all
 * four lists. Reads do not see pending changes until they are committed.
 */
namespace  Mirilix.Studio.Services.MarkupCache.Repositories
{
    using System.Collections.Generic;
    using System.Linq;
    using Mirilix.Core.Utilities.DB.Sqlite;
    using Dtos;

    /// <inheritdoc/>
    public class Repository<TEntity, TKey> : IRepository<TEntity, TKey>
        where TEntity : IIdentifyable<TKey>, new()
    {
        /// <summary>
        /// Static, so one lock is shared by every repository of the same entity and key types,
        /// across connections.
        /// </summary>
        private static object _repositoryLock = new object();

        private IList<TEntity> _inserted = new List<TEntity>();
        private IList<TEntity> _insertOrUpdated = new List<TEntity>();
        private IList<TEntity> _updated = new List<TEntity>();
        private IList<TEntity> _deleted = new List<TEntity>();

        /// <inheritdoc/>
        protected Repository(SQLiteConnection connection)
        {
            Connection = connection;
        }

        /// <inheritdoc/>
        protected readonly SQLiteConnection Connection;

        /// <inheritdoc/>
        public TEntity GetEntity(TKey key)
        {
            // Returns the first row whose Id equals the key, or the default value when none
            // matches.
            return Connection.Table<TEntity>().FirstOrDefault(x => x.Id.Equals(key));
        }

        /// <inheritdoc/>
        public IList<TEntity> GetAll()
        {
            return Connection.Table<TEntity>().ToList();
        }

        /// <inheritdoc/>
        public void Insert(TEntity entity)
        {
            lock (_repositoryLock)
            {
                _inserted.Add(entity);
            }
        }

        /// <inheritdoc/>
        public void InsertOrUpdate(TEntity entity)
        {
            lock (_repositoryLock)
            {
                _insertOrUpdated.Add(entity);
            }
        }

        /// <inheritdoc/>
        public void Delete(TEntity entity)
        {
            lock (_repositoryLock)
            {
                _deleted.Add(entity);
            }
        }

        /// <inheritdoc/>
        public void Update(TEntity entity)
        {
            lock (_repositoryLock)
            {
                _updated.Add(entity);
            }
        }

        /// <inheritdoc/>
        public void CommitChanges()
        {
            lock (_repositoryLock)
            {
                // The bulk insert starts no transaction of its own, and the other statements run
                // one at a time.
                const bool runInTransaction = false;
                Connection.InsertAll(_inserted, runInTransaction);
                foreach (var entity in _insertOrUpdated)
                {
                    // Null entries are skipped here and in the delete list, but not among plain
                    // inserts or updates.
                    if (entity != null)
                    {
                        // Insert or replace overwrites a row with the same primary key, so queuing
                        // one ID twice leaves the later entity.
                        Connection.Insert(entity, "or replace");
                    }
                }
                foreach (var entity in _deleted)
                {
                    if (entity != null)
                    {
                        Connection.Delete(entity);
                    }
                }
                foreach (var entity in _updated)
                {
                    Connection.Update(entity);
                }

                // Lists are cleared only after every statement succeeds; if one throws, the queued
                // entities remain for a later commit.
                _inserted.Clear();
                _insertOrUpdated.Clear();
                _deleted.Clear();
                _updated.Clear();
            }
        }
    }
}
