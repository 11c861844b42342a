/*
 * Exposes three lazily created singletons, one per id type, each taking its lookup behaviour from
 * PendingIdResolver and differing only in the type argument. Every Instance getter uses
 * double-checked locking on the inherited syncRoot. After creation the unlocked read returns at
 * once, and the second check inside the lock keeps two racing first callers from building two
 * instances.
 */
namespace Mirilix.Studio.Client.SDK.Sessions
{
    public sealed class SessionDocumentIdPendingResolver : PendingIdResolver<StudioSessionDocumentId>
    {
        /// <summary>
        /// volatile makes the unlocked read in Instance see the published reference rather than a
        /// stale null or a partly built object.
        /// </summary>
        private static volatile SessionDocumentIdPendingResolver _instance;

        private SessionDocumentIdPendingResolver()
        {
        }

        public static SessionDocumentIdPendingResolver Instance
        {
            get
            {
                // Prevent unnecessary locks
                // This reduces locking overhead although may cause unpredictability
                if (_instance != null) return _instance;
                lock (syncRoot)
                {
                    // Needed because another thread may have created the instance between the
                    // unlocked check and acquiring the lock.
                    if (_instance == null)
                        _instance = new SessionDocumentIdPendingResolver();
                }

                return _instance;
            }
        }
    }

    /// <summary>
    /// Same pattern as above, with its own instance field, so each resolver type gets a separate
    /// singleton.
    /// </summary>
    public sealed class SessionSequenceIdPendingResolver : PendingIdResolver<SessionSequenceId>
    {
        private static volatile SessionSequenceIdPendingResolver _instance;

        private SessionSequenceIdPendingResolver()
        {
        }

        public static SessionSequenceIdPendingResolver Instance
        {
            get
            {
                // Prevent unnecessary locks
                // This reduces locking overhead although may cause unpredictability
                if (_instance != null) return _instance;
                lock (syncRoot)
                {
                    if (_instance == null)
                        _instance = new SessionSequenceIdPendingResolver();
                }

                return _instance;
            }
        }
    }

    public sealed class SessionViewIdPendingResolver : PendingIdResolver<SessionViewId>
    {
        private static volatile SessionViewIdPendingResolver _instance;

        private SessionViewIdPendingResolver()
        {
        }

        public static SessionViewIdPendingResolver Instance
        {
            get
            {
                // Prevent unnecessary locks
                // This reduces locking overhead although may cause unpredictability
                if (_instance != null) return _instance;
                lock (syncRoot)
                {
                    if (_instance == null)
                        _instance = new SessionViewIdPendingResolver();
                }

                return _instance;
            }
        }
    }
}
