using System;

namespace Mirilix.Studio.Client.SDK
{
    public interface IStudioLogger
    {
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

    /// <summary>
    /// Severity rises with the value, from DEBUG at 0 to FATAL at 4, so levels compare numerically.
    /// </summary>
    public enum StudioLogLevels
    {
        DEBUG = 0,
        INFO = 1,
        WARN = 2,
        ERROR = 3,
        FATAL = 4
    }
}
