using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace Mirilix.Windows.Dialogs.TestDialogs
{
    /// <summary>
    /// How one step of a bombardment run went: timed from its creation, when the step starts, to
    /// End (the step done) or Fail (the step threw).
    /// </summary>
    internal abstract class BombTransResult : IBombTransResult
    {
        private readonly IBombTrans _bombTrans;
        private readonly Stopwatch _stopwatch;
        private Exception _error;

        protected BombTransResult(IBombTrans pBombTrans)
        {
            _bombTrans = pBombTrans;
            _stopwatch = Stopwatch.StartNew();
        }

        public double TotalSeconds { get; private set; }

        public bool Success { get; private set; }

        /// <summary>
        /// Each call takes the time from the step's start, so a later End covers the whole step.
        /// </summary>
        public void End()
        {
            TotalSeconds = _stopwatch.Elapsed.TotalSeconds;
            Success = _error == null;
        }

        public void Fail(Exception pException)
        {
            TotalSeconds = _stopwatch.Elapsed.TotalSeconds;
            Success = false;
            _error = pException;
        }

        /// <summary>
        /// OK or Failed with the error that started it, the seconds, then the step as the log
        /// writes it.
        /// </summary>
        public override string ToString()
        {
            using (var writer = new StringWriter(CultureInfo.InvariantCulture))
            {
                writer.Write(string.Format(CultureInfo.InvariantCulture, "{0}\t{1:0.000}\t", Success ? "OK" : "Failed: " + _error?.GetBaseException().Message, TotalSeconds));
                _bombTrans.ToTextWriter(writer);
                return writer.ToString().TrimEnd();
            }
        }
    }
}
