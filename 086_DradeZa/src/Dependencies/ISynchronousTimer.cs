/*
 * Declares a disposable timer that raises Tick and is turned on or off through Enabled or Start
 * and Stop.
 */
using System;

namespace DradeZa.Dependencies
{
    public interface ISynchronousTimer : IDisposable
    {
        event EventHandler Tick;

        int Interval { get; set; }

        object Tag { get; set; }

        bool Enabled { get; set; }

        void Start();

        void Stop();
    }
}
