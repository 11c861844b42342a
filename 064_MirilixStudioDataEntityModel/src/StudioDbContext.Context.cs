/*
 * Adds a constructor that takes a connection name or string and raises the command timeout, and a
 * store-function method that, when called directly, runs a SQL query with str and clipToLength and
 * returns the first string, or an empty string when no row comes back.
 */
namespace Mirilix.Studio.Data.EntityModel
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Core.Objects;
    
    public partial class StudioDbContext : DbContext
    {
        /// <summary>
        /// CommandTimeout is in seconds, so 600 lets each command run for up to ten minutes.
        /// </summary>
        public StudioDbContext(string nameOrConnectionString)
            : base(nameOrConnectionString)
        {
            ((IObjectContextAdapter)this).ObjectContext.CommandTimeout = 600;
        }

    
        /// <summary>
        /// Inside LINQ to Entities queries, the attribute maps calls to the store function instead
        /// of running this body.
        /// </summary>
        [DbFunction("MirilixStudioModel.Store", "ufnClipStringToFit")]
        public string ufnClipStringToFit(string str, int clipToLength)
        {
            foreach (var result in base.Database.SqlQuery<string>(Demeanor.StringEncryptor.ᐁ("ᒼᒮᒵᒮᒬᒽᒉᓄᓍᓋᓘᓆᒗᓄᓞᓏᓗᒬᓕᓒᓙᒼᓝᓛᓒᓗᓐᒽᓘᒯᓒᓝᓆᒉᒑᓤᒙᓦᒕᒉᓤᒚᓦᒒ"), str, clipToLength))
            {
                // Leaving the foreach on the first row disposes the enumerator, so any further
                // rows are never read.
                return result;
            }

            return string.Empty;
        }
    }
}
