namespace Mirilix.Studio.Services.FilingCabinet.UserFeatures
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Interface for getting user feature permission of the current user.
    /// </summary>
    public interface IUserFeaturePermissionsClient
    {
        /// <summary>
        /// Gets the user feature permissions of the current user.
        /// </summary>
        /// <param name="pProjectId">A Project Id.</param>
        /// <returns>A list of user feature permissions.</returns>
        Task<List<FeatureDto>> GetPermissions(string pProjectId);
    }
}
