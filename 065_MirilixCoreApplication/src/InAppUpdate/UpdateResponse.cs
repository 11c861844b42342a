/*
 * Result of an update check, carrying two UpdateInfo entries, Update and Upgrade, either of which
 * may be null.
 */
using Newtonsoft.Json;

namespace Mirilix.Core.Application.InAppUpdate
{
    public class UpdateResponse
    {
        [JsonConstructor]
        public UpdateResponse(UpdateInfo update = null, UpdateInfo upgrade = null)
        {
            Update = update;
            Upgrade = upgrade;
        }

        public UpdateInfo Update { get; }

        public UpdateInfo Upgrade { get; }
    }
}
