/*
 * Contract for asynchronously fetching the drawing permissions of one filing cabinet by its id;
 * ServiceUnavailableError hands an Exception to its subscribers.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Studio.User;

namespace Mirilix.Core.Utilities.Studio.FilingCabinet
{
    public interface IDrawingPermissionsClient
    {
        event EventHandler<Exception> ServiceUnavailableError;
        Task<IDrawingPermissions> GetPermissions(string filingCabinetId);
    }
}
