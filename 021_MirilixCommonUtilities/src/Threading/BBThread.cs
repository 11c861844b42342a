/*
 * Wraps a System.Threading.Thread running the given Action, exposing start, priority, background
 * flag and name.
 */
using Mirilix.Core.Utilities.Threading;
using System;
using System.Threading;

namespace Mirilix.Common.Utilities.Threading
{
    public class BBThread : IBBThread
    {
        private Thread _thread;

        public BBThread( Action pTarget )
        {
            _thread = new Thread( pTarget.Invoke );
        }

        public void Start()
        {
            _thread.Start();
        }

        public BBThreadPriority Priority
        {
            // Both casts convert by numeric value, so each BBThreadPriority member must share its
            // number with the matching ThreadPriority member.
            get { return (BBThreadPriority)_thread.Priority; }
            set { _thread.Priority = (ThreadPriority)value; }
        }

        /// <summary>
        /// A background thread does not keep the process alive after all foreground threads finish.
        /// </summary>
        public bool IsBackground
        {
            get { return _thread.IsBackground; }
            set { _thread.IsBackground = value; }
        }

        public string Name
        {
            get { return _thread.Name; }
            set { _thread.Name = value; }
        }
    }
}
