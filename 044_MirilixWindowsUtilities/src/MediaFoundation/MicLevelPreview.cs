/*
 * Turns 16-bit audio samples into a level: OnAudioSample widens a running minimum and maximum, and
 * every 100 ms a Windows Forms timer converts the spread into a fraction of 65535, raises
 * NewPeakToPeakValue and resets the range. The timer starts in the constructor and ticks through
 * the UI message loop; Dispose stops it.
 */
using System;
using System.Windows.Forms;

namespace Mirilix.Windows.Utilities.MediaFoundation
{   
    public class MicLevelPreview
    {
        public MicLevelPreview()
        {
            m_iRecentMax = int.MinValue;
            m_iRecentMin = int.MaxValue;
            m_oPeakTimer = new Timer();
            m_oPeakTimer.Interval = 100;
            m_oPeakTimer.Tick += new EventHandler(m_oPeakTimer_Tick);
            m_oPeakTimer.Start();
        }

        private Timer m_oPeakTimer;
        private int m_iRecentMin;
        private int m_iRecentMax;
        private int m_iRecentP2P;

        public void OnAudioSample(short pValue)
        {
            if (pValue > m_iRecentMax)
                m_iRecentMax = pValue;
            if (pValue < m_iRecentMin)
                m_iRecentMin = pValue;
        }

        void m_oPeakTimer_Tick(object sender, EventArgs e)
        {
            // With no samples since the last tick, max is still below min and the level is 0.
            m_iRecentP2P = m_iRecentMax >= m_iRecentMin ? m_iRecentMax - m_iRecentMin : 0;
            m_iRecentMax = int.MinValue;
            m_iRecentMin = int.MaxValue;
            if (NewPeakToPeakValue != null)
                NewPeakToPeakValue(m_iRecentP2P / (float)ushort.MaxValue);
        }

        public event Action<float> NewPeakToPeakValue;

        internal void Dispose()
        {
            m_oPeakTimer.Dispose();
        }
    }
}
