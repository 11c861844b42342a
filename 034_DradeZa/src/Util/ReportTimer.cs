/*
 * Times repeated runs of one named operation with a Stopwatch and keeps the total, the run count
 * and the five slowest runs with their document, page and command. Each run is a Start followed by
 * an End, and an End without a preceding Start is ignored. ToString reports the total, average and
 * maximum, then one line per kept slow run.
 */
using System;
using System.Text;
using System.Diagnostics;

namespace DradeZa.Util
{
    internal class ReportTimer
    {
        private const int MAX_COUNT = 5;
        private string m_sName;
        private bool m_bStarted;
        private Stopwatch m_oStopWatch;
        private int m_iCompletedCounter;
        /// <summary>
        /// Holds the slowest runs, longest first; empty slots are null and come after the filled
        /// ones.
        /// </summary>
        private ReportTimerMaxItem[] m_oMaxItem;
        private TimeSpan m_oTotalTime;

        internal ReportTimer(string pName)
        {
            m_oStopWatch = new Stopwatch();
            m_sName = pName;
            m_bStarted = false;
            m_iCompletedCounter = 0;
            m_oTotalTime = TimeSpan.Zero;
            m_oMaxItem = new ReportTimerMaxItem[MAX_COUNT];
        }

        public void Reset()
        {
            m_oStopWatch.Reset();
            m_iCompletedCounter = 0;
            m_oTotalTime = TimeSpan.Zero;
            m_oMaxItem = null;
            m_oMaxItem = new ReportTimerMaxItem[MAX_COUNT];
        }

        internal void Start()
        {
            m_bStarted = true;
            m_oStopWatch.Reset();
            m_oStopWatch.Start();
        }

        internal void End(string pCmd, string pActiveDocumentFileName, int pActivePageNumber)
        {
            if (!m_bStarted)
            {
                return;
            }

            // This is cleared first, so a second End without a new Start returns early.
            m_bStarted = false;
            m_oStopWatch.Stop();
            m_iCompletedCounter++;
            TimeSpan ts = m_oStopWatch.Elapsed;
            m_oTotalTime += ts;
            int iStop = -1;
            // Walks up from the last slot while slots are empty or shorter than ts, so iStop ends
            // at the highest slot that ts beats. Example: maxima 9,7,5,null,null and ts 6 give
            // iStop 2; slots 2 and 3 shift down, and the result is 9,7,6,5,null. A tie does not
            // beat an existing entry. If ts is shorter than all five filled slots, iStop stays -1
            // and the run is dropped.
            for (int i = MAX_COUNT - 1; i >= 0; i--)
            {
                if (m_oMaxItem[i] == null || m_oMaxItem[i].MaxTime < ts)
                {
                    iStop = i;
                }
                else
                {
                    break;
                }
            }
            if (iStop != -1)
            {
                // copy everything down 1
                for (int i = MAX_COUNT - 1; i > iStop; i--)
                {
                    m_oMaxItem[i] = m_oMaxItem[i - 1];
                }

                // enter the new item
                m_oMaxItem[iStop] = new ReportTimerMaxItem(ts, pActiveDocumentFileName, pActivePageNumber, pCmd);
            }
        }

        public override string ToString()
        {
            StringBuilder oSB = new StringBuilder();

            // Gives the average per completed run; with zero runs the divisor is 1 to avoid
            // dividing by zero. Example: 3 runs totalling 900 ms give 300 ms.
            TimeSpan tsTotal = new TimeSpan(m_oTotalTime.Ticks / ((m_iCompletedCounter <= 0) ? 1 : m_iCompletedCounter));
            

            oSB.AppendFormat(
                "{0, -20} : {1, -16},  count={2,8},  ave={3,-16},  max={4,-16}",
                m_sName, 
                m_oTotalTime, 
                m_iCompletedCounter,
                tsTotal,
                m_oMaxItem[0] != null ? m_oMaxItem[0].MaxTime.ToString() : "0");

            for (var i = 0; i < MAX_COUNT; i++)
            {
                if (m_oMaxItem[i] != null)
                {
                    oSB.AppendFormat("\r\n{0, 16} max = {1,-16}  Page {2, -4} {3} of {4}", 
                                    i + 1, 
                                    m_oMaxItem[i].MaxTime, 
                                    m_oMaxItem[i].DocPage, 
                                    m_oMaxItem[i].Data != null ? m_oMaxItem[i].Data : "",
                                    m_oMaxItem[i].DocName
                    );
                }
            }

            oSB.AppendFormat("\r\n");

            return oSB.ToString();
        }

        /// <summary>
        /// Whole milliseconds, rounded down: 1234.7 ms gives 1234.
        /// </summary>
        public long TotalTime { get { return (long) Math.Floor(m_oTotalTime.TotalMilliseconds); } }
    }

    internal class ReportTimerMaxItem
    {
        public TimeSpan MaxTime;
        public string DocName;
        public int DocPage;
        public string Data;

        public ReportTimerMaxItem(TimeSpan pts, string pName, int pPage, string pCmd)
        {
            MaxTime = pts;
            DocName = pName;
            DocPage = pPage;
            Data = pCmd;
        }
    }
}
