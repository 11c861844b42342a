/*
 * Builds one Entity Framework connection string for the cache model and hands out a new
 * CacheContext on each call, all sharing that string.
 */
using System.Data.Entity;
using System.Data.SqlClient;
using log4net;
using System.Data.Entity.Core.EntityClient;

namespace Mirilix.Studio.Data.CacheModel
{
    public class CacheFactory : IRepositoryFactory
    {
        /// <summary>
        /// A static initializer runs once per process, so a cache connection string that changes in
        /// settings later is not picked up here.
        /// </summary>
        private static readonly string instanceConnectionString = GetInstanceConnectionString();

        private static string GetInstanceConnectionString()
        {
            EntityConnectionStringBuilder entityBuilder = new EntityConnectionStringBuilder();

            entityBuilder.Metadata =
                "res://*/CacheModel.CacheModel.csdl|" +
                "res://*/CacheModel.CacheModel.ssdl|" +
                "res://*/CacheModel.CacheModel.msl";
            entityBuilder.Provider = "System.Data.SqlClient";
            entityBuilder.ProviderConnectionString = Mirilix.Studio.Settings.GetFromCache().CacheConnectionString;

            return entityBuilder.ToString();
        }
        
        public CacheContext GetCacheContext()
        {
            return new CacheContext(CacheFactory.instanceConnectionString);
        }
    }
}
