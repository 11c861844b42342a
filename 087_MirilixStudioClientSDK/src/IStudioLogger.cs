using System;
using Mirilix.Core.Utilities.Interfaces;

namespace Mirilix.Core.Utilities.Studio.Log
{
    public interface IStudioLogger
    {
        IAnalytics Analytics { get; }

        Action<string> Debug { get; }
        Action<string> Info { get; }
        Action<string> Warn { get; }
        Action<string> Error { get; }
        Action<string> Fatal { get; }

        /// <summary>
        /// Only the three most severe levels take an exception.
        /// </summary>
        Action<string, Exception> WarnException { get; }
        Action<string, Exception> ErrorException { get; }
        Action<string, Exception> FatalException { get; }

        /// <summary>
        /// Get a logger specific to a certain subsystem
        /// </summary>
        IStudioLogger GetSubsystemLogger(string subsystem);

        /// <summary>
        /// Performs a single log message. Use this instead of the Debug/Info.. actions, as they're meant
        /// only to be used by the code path that actually does the logging.
        /// </summary>
        void Log(StudioLogLevels level, string subsystem, string message);
    }

    // StudioLogLevels (DEBUG..FATAL) is the one in 035 src/Studio/Log/StudioAnalytics.cs (same namespace).
}
