using System;
using System.Windows.Forms;

namespace Mirilix.Core.Utilities.MediaFoundation
{
    /// <summary>
    /// Tracks audio samples in the microphone and provides a peak-to-peak measurement.
    /// This class is used for updating the audio preview in the record dialog.
    /// </summary>
    public class MicLevelPreview
    {
        /// <summary>
        /// Raised on each timer tick with the peak-to-peak range of that interval as a fraction of
        /// the full 16-bit range.
        /// </summary>
        public event Action<float> NewPeakToPeakValue;
        private Timer m_oPeakTimer;
        private int m_iRecentMin;
        private int m_iRecentMax;
        private int m_iRecentP2P;

        /// Constructor
        public MicLevelPreview()
        {
            // Starting at the extreme opposites lets the first sample become both min and max.
            m_iRecentMax = Int32.MinValue;
            m_iRecentMin = Int32.MaxValue;
            // This is a Windows Forms timer, so ticks run on the UI thread that created the
            // instance and need a message loop.
            m_oPeakTimer = new Timer();
            m_oPeakTimer.Interval = 100; //10FPS
            m_oPeakTimer.Tick += m_oPeakTimer_Tick;
            m_oPeakTimer.Start();
        }

        /// <summary>
        /// Called when a new audio sample is received to update the recent min/max values.
        /// </summary>
        /// <param name="pValue"></param>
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

        /// <summary>
        /// Samples arrive on another thread without locking, so a sample may land between the read
        /// and the reset and be lost or counted in the next window.
        /// </summary>
        private void m_oPeakTimer_Tick(object sender, EventArgs e)
        {
            //Convert absolute peak-to-peak to a number in range 0 to 1
            m_iRecentP2P = m_iRecentMax >= m_iRecentMin ? m_iRecentMax - m_iRecentMin : 0;
            m_iRecentMax = Int32.MinValue;
            m_iRecentMin = Int32.MaxValue;
            if (NewPeakToPeakValue != null)
            {
                // Example: samples -16384 and 16383 give 32767 / 65535, about 0.5; full swing
                // -32768 to 32767 gives 1.0.
                NewPeakToPeakValue((float)m_iRecentP2P / 65535f);
            }
        }

        internal void Dispose()
        {
            m_oPeakTimer.Dispose();
        }
    }
}
