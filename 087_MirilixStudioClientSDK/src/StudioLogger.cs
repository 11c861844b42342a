/*
 * Routes log text to a caller-supplied sink. The Debug through Fatal properties return closures
 * that call Log with the logger's level and subsystem. Log wraps each message in a LogMessage
 * stamped with UtcNow and hands it to the sink. GetSubsystemLogger returns SubsystemLogger
 * instances that build a dotted subsystem name and pass every call back up to their parent, so all
 * output reaches the root's sink. A subsystem logger shares the Analytics object of its parent.
 */
using Mirilix.Core.Utilities.Analytics;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Utilities.Studio.Log;
using System;

namespace Mirilix.Studio.Client.SDK
{
    public class StudioLogger : IStudioLogger
    {
        public IAnalytics Analytics { get; }

        private readonly string _subsystem;
        private readonly Action<LogMessage> _logAction;

        /// <summary>
        /// If pAnalytics is null, a NullAnalytics takes its place, so Analytics is non-null after
        /// this constructor runs.
        /// </summary>
        public StudioLogger(Action<LogMessage> logAction, IAnalytics pAnalytics = null, string subsystem = "")
        {
            _subsystem = subsystem;
            _logAction = logAction;
            Analytics = pAnalytics ?? new NullAnalytics();
        }

        public StudioLogger(string subsystem = "")
        {
            _subsystem = subsystem;
            // No-op sink: messages logged through this instance are discarded.
            _logAction = _ => { };
            Analytics = new NullAnalytics();
        }

        /// <summary>
        /// Outside the assembly only Level is accessible; the other members are used through
        /// ToString and ToStringNotimestamp.
        /// </summary>
        public struct LogMessage
        {
            internal DateTime Timestamp { get; set; }
            public StudioLogLevels Level { get; set; }
            internal string Subsystem { get; set; }
            internal string Message { get; set; }

            public override string ToString()
            {
                return $"[{Timestamp}][{Level}]{SubsystemString} {Message}";
            }

            public string ToStringNotimestamp()
            {
                return $"[{Level}]{SubsystemString} {Message}";
            }

            /// <summary>
            /// An empty or null Subsystem adds nothing, so the text reads "[ts][Info] msg" instead
            /// of "[ts][Info][Sync] msg".
            /// </summary>
            private string SubsystemString
            {
                get
                {
                    if (!string.IsNullOrEmpty(Subsystem))
                    {
                        return $"[{Subsystem}]";
                    }

                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Uses the subsystem argument as given rather than _subsystem, which lets subsystem
        /// loggers pass their full dotted name through. The timestamp is taken when Log is called.
        /// </summary>
        public void Log(StudioLogLevels level, string subsystem, string message)
        {
            _logAction(new LogMessage { Level = level, Subsystem = subsystem, Message = message, Timestamp = DateTime.UtcNow });
        }

        public IStudioLogger GetSubsystemLogger(string subsystem)
        {
            // With _subsystem "Sync", GetSubsystemLogger("Projects") yields "Sync.Projects"; with
            // an empty _subsystem it yields just "Projects".
            return new SubsystemLogger(this, $"{(string.IsNullOrEmpty(_subsystem) ? "" : _subsystem + ".")}{subsystem}");
        }

        /// <summary>
        /// Each property read builds a new delegate bound to the level.
        /// </summary>
        public Action<string> Debug => GetLogger(StudioLogLevels.Debug);

        public Action<string> Info => GetLogger(StudioLogLevels.Info);

        public Action<string> Warn => GetLogger(StudioLogLevels.Warn);

        public Action<string> Error => GetLogger(StudioLogLevels.Error);

        public Action<string> Fatal => GetLogger(StudioLogLevels.Fatal);

        public Action<string, Exception> WarnException => (str, e) => Warn(TranslateException(str, e));

        public Action<string, Exception> ErrorException => (str, e) => Error(TranslateException(str, e));

        public Action<string, Exception> FatalException => (str, e) => Fatal(TranslateException(str, e));

        private Action<string> GetLogger(StudioLogLevels level)
        {
            return message => Log(level, _subsystem, message);
        }

        private static string TranslateException(string context, Exception e)
        {
            // Joins the context and the exception text with " : "; SubsystemLogger uses a single
            // space instead.
            return context + " : " + e;
        }
    }

    /// <summary>
    /// Logs nothing on its own; it only prefixes names and passes calls to its parent.
    /// </summary>
    public class SubsystemLogger : IStudioLogger
    {
        public IAnalytics Analytics { get; }

        private readonly IStudioLogger _parent;
        private readonly string _subsystem;

        public SubsystemLogger(IStudioLogger parent, string subsystem)
        {
            _parent = parent;
            _subsystem = subsystem;
            Analytics = _parent.Analytics;
        }

        public IStudioLogger GetSubsystemLogger(string subsystem)
        {
            // Always adds a dot, so "Sync.Projects" becomes "Sync.Projects.Upload".
            return new SubsystemLogger(this, _subsystem + "." + subsystem);
        }

        public void Log(StudioLogLevels level, string subsystem, string message)
        {
            // The root receives the full dotted name, e.g. "Sync.Projects.Upload", as the
            // subsystem.
            _parent.Log(level, subsystem, message);
        }

        public Action<string> Debug => GetLogger(StudioLogLevels.Debug);

        public Action<string> Info => GetLogger(StudioLogLevels.Info);

        public Action<string> Warn => GetLogger(StudioLogLevels.Warn);

        public Action<string> Error => GetLogger(StudioLogLevels.Error);

        public Action<string> Fatal => GetLogger(StudioLogLevels.Fatal);

        public Action<string, Exception> WarnException => (str, e) => Warn(TranslateException(str, e));

        public Action<string, Exception> ErrorException => (str, e) => Error(TranslateException(str, e));

        public Action<string, Exception> FatalException => (str, e) => Fatal(TranslateException(str, e));

        private Action<string> GetLogger(StudioLogLevels level)
        {
            return message => Log(level, _subsystem, message);
        }

        public string TranslateException(string context, Exception e)
        {
            return context + " " + e;
        }
    }
}
