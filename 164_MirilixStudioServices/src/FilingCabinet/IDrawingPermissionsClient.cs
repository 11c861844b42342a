namespace Mirilix.Studio.Services.FilingCabinet
{
    using System;
    using System.Threading.Tasks;

    /// <summary>
    /// Interface for a Drawing Permissions client.
    /// </summary>
    public interface IDrawingPermissionsClient
    {
        /// <summary>
        /// Event for handling service unavailable errors.
        /// </summary>
        event EventHandler<Exception> ServiceUnavailableError;

        /// <summary>
        /// Gets a studio drawing permissions.
        /// </summary>
        /// <param name="filingCabinetId">A filing cabinet ID.</param>
        /// <returns>A studio drawing permission.</returns>
        Task<IDrawingPermissions> GetPermissions(string filingCabinetId);
    }
}
