/*
 * Keeps every Schedule created at start-up so shutdown can stop them all together. WaitForFinish
 * disposes each timer with its own AutoResetEvent, which the timer signals once any callback still
 * running has completed. It then blocks on all of them before releasing the events.
 */
using System.Collections.Generic;
using System.Threading;

namespace Mirilix.Studio.JobQueue
{
    public class Scheduler
    {
        #region Private Fields

        private readonly List<Schedule> _schedules = new List<Schedule>();

        #endregion

        #region Constructor

        public Scheduler()
        {
            System.GC.KeepAlive(_schedules);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Schedule
        /// </summary>
        /// <param name="schedule"><see cref="Schedule"/></param>
        public void Schedule(Schedule schedule)
        {
            _schedules.Add(schedule);
        }

        /// <summary>
        /// WaitFor Finish
        /// </summary>
        public void WaitForFinish()
        {
            var events = new List<WaitHandle>();
            foreach (var schedule in _schedules)
            {
                var flag = new AutoResetEvent(false);

                schedule.EventTimer.Dispose(flag);
                events.Add(flag);
            }

            // WaitAll throws on an empty array, hence the guard; it also refuses more than 64
            // handles.
            if (events.Count > 0)
            {
                WaitHandle.WaitAll(events.ToArray());
            }
            foreach (var handle in events)
            {
                handle.Dispose();
            }
        }

        #endregion
    }
}
