/*
 * Measures microphone loudness as peak-to-peak range: incoming samples widen a running min and
 * max, and a 100 ms Windows Forms timer turns that range into a 0 to 1 ratio, raises
 * NewPeakToPeakValue and resets the window.
 */
using System.Windows.Forms;

namespace Mirilix.Core.Utilities.MediaFoundation
{
    public class MicLevelPreview 
    {
        private Timer m_oPeakTimer;

        public event System.Action<float> NewPeakToPeakValue;

        private int m_iRecentMin;
        private int m_iRecentMax;
        private int m_iRecentP2P;


        public MicLevelPreview()
        {
            // Min and max start inverted so a window with no samples gives max below min and
            // reports 0.
            m_iRecentMax = int.MinValue;
            m_iRecentMin = int.MaxValue;

            m_oPeakTimer = new Timer();
            m_oPeakTimer.Interval = 100;
            m_oPeakTimer.Tick += new System.EventHandler(m_oPeakTimer_Tick);
            m_oPeakTimer.Start();
        }

        public void OnAudioSample(short pValue)
        {
            if (pValue > m_iRecentMax)
            {
                m_iRecentMax = pValue;
            }

            if (pValue < m_iRecentMin)
            {
                m_iRecentMin = pValue;
            }
        }
  
        private void m_oPeakTimer_Tick(object sender, System.EventArgs e)
        {
            // A window spanning -16384 to 16383 gives 32767, reported as 32767/65535, about 0.5.
            m_iRecentP2P = m_iRecentMax >= m_iRecentMin ? m_iRecentMax - m_iRecentMin : 0;
            m_iRecentMax = int.MinValue;
            m_iRecentMin = int.MaxValue;

            if (NewPeakToPeakValue != null)
            {
                NewPeakToPeakValue(m_iRecentP2P / 65535.0f);
            }
        }


        /// <summary>
        /// Stops the tick timer; called by the camera when its session shuts down.
        /// </summary>
        internal void Dispose()
        {
            m_oPeakTimer.Dispose();
        }

    }
}
