/*
 * Contract for caches that refresh through Update and expose the time of their last update;
 * UpdateOriginType numbers the update sources.
 */
using System;
using System.Threading.Tasks;

namespace Mirilix.Studio.Services
{
    public enum UpdateOriginType
    {
        Request = 0,
        Timer = 1,
        PermissionsViewForProject = 2
    }

    public interface IServiceCache
    {
        DateTimeOffset LastUpdated { get; }

        Task Update(UpdateOrigin origin);
    }
}
