using System;
using Mirilix.Studio.Client.SDK.Id;

namespace Mirilix.Studio.Client.SDK.Id
{
    /// <summary>
    /// Identifies a filing cabinet within a user's project.
    /// </summary>
    public class FilingCabinetId : IFilingCabinetId
    {
        /// <summary>
        /// Leaves all ids null; only the three-argument constructor enforces non-blank values.
        /// </summary>
        public FilingCabinetId()
        {
              
        }
        /// <summary>
        ///     Creates a new instance of the <see cref="FilingCabinetId" /> class.
        /// </summary>
        /// <param name="studioUserId">Studio User ID</param>
        /// <param name="studioProjectId">Studio Project ID</param>
        /// <param name="filingCabinetId">Filing Cabinet ID</param>
        /// <exception cref="ArgumentNullException"></exception>
        public FilingCabinetId(string studioUserId, string studioProjectId, string filingCabinetId)
        {
            // Checks run in a different order from the parameter list, so with several blank ids
            // the first exception names filingCabinetId.
            if (string.IsNullOrWhiteSpace(filingCabinetId))
                throw new ArgumentNullException(nameof(filingCabinetId));
            if (string.IsNullOrWhiteSpace(studioUserId))
                throw new ArgumentNullException(nameof(studioUserId));
            if (string.IsNullOrWhiteSpace(studioProjectId))
                throw new ArgumentNullException(nameof(studioProjectId));

            StudioUserId = studioUserId;
            StudioProjectId = studioProjectId;
            Id = filingCabinetId;
        }

        public string StudioUserId { get; }
        public string StudioProjectId { get; }
        public string Id { get; }
    }
}
