/*
 * Keyed storage of entities that need a parameterless constructor, with lookup, listing, insert,
 * upsert, update and delete, plus a separate CommitChanges call.
 */
using System.Collections.Generic;

namespace Mirilix.Studio.Services.SqliteCache
{
    public interface IRepository<TEntity, TKey>
        where TEntity : IIdentifyable<TKey>, new()
    {
        TEntity GetEntity(TKey key);
        IList<TEntity> GetAll();

        void Insert(TEntity entity);
        void InsertOrUpdate(TEntity entity);
        void Delete(TEntity entity);
        void Update(TEntity entity);
        void CommitChanges();
    }
}
