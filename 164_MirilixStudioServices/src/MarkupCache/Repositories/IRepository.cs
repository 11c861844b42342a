/*
 * Declares a generic data-access contract for keyed entities, with lookup, listing and change
 * methods plus a separate commit step.
 */
using System.Collections.Generic;
using Mirilix.Studio.Services.MarkupCache.Dtos;

namespace Mirilix.Studio.Services.MarkupCache.Repositories
{
    public interface IRepository<TEntity, TKey>
        where TEntity: IIdentifyable<TKey>, new( )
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
