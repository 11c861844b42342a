/*
 * A disposable timer with an Elapsed event, a double Interval, AutoReset and Enabled.
 */
using System;

namespace Mirilix.Core.Utilities
{
    public interface IBBSystemTimer : IDisposable
    {
        event EventHandler Elapsed;

        double Interval { get; set; }
        bool AutoReset { get; set; }
        bool Enabled { get; set; }

        void Start();

        void Stop();
    }
}
