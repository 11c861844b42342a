using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Studio.Log;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState
{
    /// <summary>
    /// One part of a session's server state (documents, attendees, a document's markups ...),
    /// kept as a dictionary by key. A refresh hands the latest server list to Update, which adds,
    /// replaces and removes entries so that the dictionary's events tell listeners what changed.
    /// </summary>
    public abstract class ServerStateComponent<TKey, TDto> : BindingDictionary<TKey, TDto>
    {
        protected readonly SessionServerState serverState;

        /// <summary>
        /// Set by the derived state's constructor to the refresh that reads its latest list.
        /// </summary>
        protected TaskRefresher refresher;

        protected ServerStateComponent(SessionServerState serverState, string name)
        {
            this.serverState = serverState;
            Logger = serverState.Logger.GetSubsystemLogger(name);
        }

        public StudioSession Session => serverState.Session;

        internal IStudioLogger Logger { get; }

        /// <summary>
        /// The refresher's sync lock: held while a refresh runs and while a change is applied.
        /// </summary>
        public SemaphoreSlim SyncLock => refresher.SyncLock;

        public Task Refresh()
        {
            return refresher.Refresh();
        }

        /// <summary>
        /// The key an item is stored under.
        /// </summary>
        public abstract TKey GetKey(TDto value);

        /// <summary>
        /// True when the other value differs from the stored one in a way listeners must hear of.
        /// </summary>
        protected abstract bool UpdateRequired(TDto existing, TDto other);

        /// <summary>
        /// Makes the dictionary hold exactly the given items: keys no longer listed are removed,
        /// new keys added, and stored values replaced only where UpdateRequired says so. Where a
        /// key is listed twice, the later item wins.
        /// </summary>
        protected void Update(IEnumerable<TDto> latest)
        {
            var latestByKey = new Dictionary<TKey, TDto>();
            foreach (var value in latest)
            {
                latestByKey[GetKey(value)] = value;
            }

            foreach (var key in Keys.Where(key => !latestByKey.ContainsKey(key)).ToList())
            {
                Remove(key);
            }

            foreach (var item in latestByKey)
            {
                if (!TryGetValue(item.Key, out TDto existing))
                {
                    Add(item.Key, item.Value);
                }
                else if (UpdateRequired(existing, item.Value))
                {
                    this[item.Key] = item.Value;
                }
            }
        }
    }
}
