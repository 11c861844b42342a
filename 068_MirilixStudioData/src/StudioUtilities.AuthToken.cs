using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    public static partial class StudioUtilities
    {
        /// <summary>
        /// The user whose e-mail the auth token carries, the token read as the current server
        /// version reads it (its expiration checked); throws StudioException 12001 for no such user.
        /// </summary>
        public static User GetUser(StudioDbContext dbContext, string authToken)
        {
            return GetUser(dbContext, authToken, null, StudioServerVersions.Version2_0);
        }
    }
}
