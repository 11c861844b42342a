using System;
using System.Threading.Tasks;

namespace Mirilix.Studio.Services
{

    /// <summary>
    /// The result of one requested update.
    /// </summary>
    public enum UpdateResult
    {
        Ok = 0,

        Error,
        
        Cancel
    }

    /// <summary>
    /// Updaing interface for updater classes which retrieve data from the server. Contains Requests from users
    /// and timer based update events. Allows servers to enqueue and prioritize calls to the server.
    /// </summary>
    public interface IServicesUpdater
    {
        /// <summary>
        /// Indicates an update has initiated.
        /// </summary>
        event EventHandler<UpdateInitiatedEventArgs> UpdateInitiated;

        /// <summary>
        /// Indicates an update has terminated.
        /// </summary>
        event EventHandler<UpdateCompletedEventArgs> UpdateCompleted;

        /// <summary>
        /// True if this class is updating data from the server.
        /// </summary>
        bool IsUpdating { get; }

        /// <summary>
        /// Timer based interval of updates. Null when no timer-based updates desired.
        /// </summary>
        Nullable<TimeSpan> TimerInterval { set; get; }

        /// <summary>
        /// The last time there was a sucessful update for all services (excluding Request requests)
        /// </summary>
        DateTimeOffset LastUpdated { get; }

        /// <summary>
        /// Arguments for the last update initiation.
        /// </summary>
        UpdateInitiatedEventArgs LastInitiated { get; }

        /// <summary>
        /// Arguments for the last update which ended.
        /// </summary>
        UpdateCompletedEventArgs LastCompleted { get; }

        /// <summary>
        /// Requests an update in the background.
        /// </summary>
        void RequestUpdate(object sender);
        /// <summary>
        /// Awaitable form of RequestUpdate that gives the result of the run.
        /// </summary>
        Task<UpdateResult> RequestUpdateAsync(object sender);

        /// <summary>
        /// Used to set which caches are updating.
        /// Give each cache a number to control priority
        /// e.g. {{ studio, studioAnonymous },
        ///       { markup},
        ///       { filing }}
        ///    this will ensure the Markups Cache is updated 
        ///    after studio when available but before filing
        /// </summary>
        void UpdateCacheList(IServiceCache[][] caches);
    }
}
