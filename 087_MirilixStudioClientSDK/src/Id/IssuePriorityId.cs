using System;
using Mirilix.Studio.Client.SDK.Id;

namespace Mirilix.Studio.Client.SDK.Id
{
    /// <summary>
    ///     An Id that uniquely identifies an <see cref="IssuePriority" />.
    /// </summary>
    public class IssuePriorityId : IIssuePriorityId
    {
        /// <param name="studioUserId">Studio User ID</param>
        /// <param name="id">Id</param>
        /// <exception cref="ArgumentNullException"></exception>
        public IssuePriorityId(string studioUserId, int id)
        {
            // Only the user id is checked; any integer priority id, including zero, is allowed.
            if (string.IsNullOrWhiteSpace(studioUserId))
                throw new ArgumentNullException(nameof(studioUserId));

            StudioUserId = studioUserId;
            Id = id;
        }

        public string StudioUserId { get; }
        public int Id { get; }
    }
}
