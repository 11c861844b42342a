/*
 * Entity Framework context for the cache store, exposing server sessions and server users as
 * queryable sets; the parameterless constructor passes a decoded name or connection string to the
 * base.
 */
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using Demeanor;

namespace Mirilix.Studio.Data.CacheModel
{
    public class CacheContext : DbContext
    {
        public CacheContext(string nameOrConnectionString)
            : base(nameOrConnectionString) { }

        public CacheContext()
            : base(StringEncryptor.Decrypt("ᓗᓊᓖᓎᒦᒬᓊᓌᓑᓎᒬᓘᓗᓝᓎᓡᓝ")) { }
        

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Throwing here stops code-first model building, so the model must come from an
            // existing mapping named by the connection string.
            throw new UnintentionalCodeFirstException();
        }

        public virtual DbSet<ServerSession> ServerSessions { get; set; }
        public virtual DbSet<ServerUser> ServerUsers { get; set; }
    }
}
