/*
 * Tracks the highest and lowest 16-bit sample between ticks of a 100 ms UI timer. On each tick it
 * reports their spread divided by 65535, then resets both. Samples of -16000 and 16767 give 32767
 * / 65535, about 0.5; a tick with no samples reports 0. The timer starts in the constructor and
 * runs until DisposeTimer.
 */
using System;
using TimerWin = System.Windows.Forms.Timer;

namespace Mirilix.Utilities.MediaFoundation
{
    public class MicLevelPreview
    {
        private TimerWin mTimer;

        private int mPeakMax, mPeakMin;

        private int mPeakToPeak;

        private event Action<float> mNewPeakToPeakValue;
        public event Action<float> NewPeakToPeakValue
        {
            add { mNewPeakToPeakValue += value; }
            remove { mNewPeakToPeakValue -= value; }
        }

        public MicLevelPreview()
        {
            mPeakMax = int.MinValue;
            mPeakMin = int.MaxValue;

            mTimer = new TimerWin();
            mTimer.Interval = 100;
            mTimer.Tick += OnTick;
            mTimer.Start();
        }
        
        public void OnAudioSample(short pValue)
        {
            if(pValue > mPeakMax)
            {
                mPeakMax = pValue;
            }

            if(pValue < mPeakMin)
            {
                mPeakMin = pValue;
            }

        }

        private void OnTick(object sender, EventArgs e)
        {
            // Max is below min only when no sample arrived since the last reset.
            mPeakToPeak = mPeakMax >= mPeakMin ? mPeakMax - mPeakMin : 0;

            mPeakMax = int.MinValue;
            mPeakMin = int.MaxValue;

            if(mNewPeakToPeakValue != null)
            {
                mNewPeakToPeakValue(mPeakToPeak / 65535f);
            }
        }

        internal void DisposeTimer()
        {
            mTimer.Dispose();
        }
    }
}
