/*
 * Declares a factory that hands out a CacheContext.
 */
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.CacheModel;

namespace Mirilix.Studio.Data.CacheModel
{
    public interface IRepositoryFactory
    {
        CacheContext GetCacheContext();
    }
}
