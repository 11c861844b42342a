/*
 * Generic repository that queues inserts, insert-or-replace writes, deletes and updates in memory
 * and writes them to SQLite only when CommitChanges runs, while reads go straight to the
 * connection. Queued changes are therefore invisible to GetEntity and GetAll until committed;
 * CommitChanges applies them in one transaction and then empties the queues.
 */
using Mirilix.Core.Utilities.DB.Sqlite;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Studio.Services.SqliteCache
{
    public class Repository<TEntity, TKey> : IRepository<TEntity, TKey> where TEntity : IIdentifyable<TKey>, new()
    {
        /// <summary>
        /// As a static field of a generic class, this lock is shared by every repository with the
        /// same TEntity and TKey pair, not by all repositories.
        /// </summary>
        private static object _repositoryLock = new object();

        protected readonly SQLiteConnection Connection;

        private IList<TEntity> _inserted = new List<TEntity>();
        private IList<TEntity> _insertOrUpdated = new List<TEntity>();
        private IList<TEntity> _updated = new List<TEntity>();
        private IList<TEntity> _deleted = new List<TEntity>();

        protected Repository(SQLiteConnection connection)
        {
            Connection = connection;
        }

        public TEntity GetEntity(TKey key)
        {
            return Connection.Table<TEntity>().FirstOrDefault(x => x.Id.Equals(key));
        }

        public IList<TEntity> GetAll()
        {
            return Connection.Table<TEntity>().ToList();
        }

        public void Insert(TEntity entity)
        {
            lock (_repositoryLock)
            {
                _inserted.Add(entity);
            }
        }

        public void InsertOrUpdate(TEntity entity)
        {
            lock (_repositoryLock)
            {
                _insertOrUpdated.Add(entity);
            }
        }

        public void Delete(TEntity entity)
        {
            lock (_repositoryLock)
            {
                _deleted.Add(entity);
            }
        }

        public void Update(TEntity entity)
        {
            lock (_repositoryLock)
            {
                _updated.Add(entity);
            }
        }

        public void CommitChanges()
        {
            lock (_repositoryLock)
            {
                // The order is fixed: plain inserts, then insert-or-replace, then deletes, then
                // updates, so an entity queued for both insert and delete is inserted and then
                // removed in the same commit.
                Connection.RunInTransaction(() =>
                {
                    Connection.InsertAll(_inserted, false);
                    foreach (TEntity entity in _insertOrUpdated)
                    {
                        if (entity != null)
                        {
                            // The "or replace" extra makes SQLite replace an existing row with the
                            // same primary key instead of failing.
                            Connection.Insert(entity, "or replace");
                        }
                    }
                    foreach (TEntity entity in _deleted)
                    {
                        if (entity != null)
                        {
                            Connection.Delete(entity);
                        }
                    }
                    foreach (TEntity entity in _updated)
                    {
                        Connection.Update(entity);
                    }
                });

                // The queues are cleared only after the transaction returns; if it throws, these
                // lines are skipped and every queued change stays pending for the next commit.
                _inserted.Clear();
                _insertOrUpdated.Clear();
                _deleted.Clear();
                _updated.Clear();
            }
        }
    }
}
