/*
 * Wraps one native playback session bound to a window handle and keeps the playback state, start
 * and pause times and duration on the managed side. The constructor initializes playback and
 * registers four native callbacks, each backed by a delegate field that keeps its function pointer
 * alive. Public calls and native callbacks both update PlaybackState; PlaybackStartTime is
 * back-dated so that now minus start gives the current position. Scrubbing is serialized: only one
 * scrub runs at a time, and later requests overwrite a single pending fraction. That fraction is
 * replayed when the native scrub-complete callback or the one-second fallback timer fires.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;

namespace Mirilix.Utilities.MediaFoundation
{
    public class MFPlaybackSession : IDisposable
    {
        /// <summary>
        /// Guards m_bScrubInProgress and m_pendingScrubFraction, which the native callback thread,
        /// the timer thread and callers all touch.
        /// </summary>
        private object m_scrubLock = new object();
        /// <summary>
        /// Each delegate field holds the object behind the matching IntPtr so the collector cannot
        /// reclaim it while native code still holds the pointer.
        /// </summary>
        private MFCameraAPI.SessionStartedHandler m_spSessionStartedHandler_Delegate;
        private IntPtr m_spSessionStartedHandler;
        private MFCameraAPI.SessionEventHandler m_spSessionEndedHandler_Delegate;
        private IntPtr m_spSessionEndedHandler;
        private MFCameraAPI.SessionEventHandler m_spScrubCompleteHandler_Delegate;
        private IntPtr m_spScrubCompleteHandler;
        private MFCameraAPI.SessionEventHandler m_spSessionInitializedHandler_Delegate;
        private IntPtr m_spSessionInitializedHandler;
        private bool m_bScrubInProgress;
        /// <summary>
        /// -1 means nothing is pending, so a ScrubTo(-1) made while a scrub is running looks the
        /// same as no request.
        /// </summary>
        private float m_pendingScrubFraction;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread and repeats every interval
        /// until stopped; OnScrubComplete stops it.
        /// </summary>
        private System.Timers.Timer m_UpdateSessionTimer;
        /// <summary>
        /// Replaced on every preview callback and the previous bitmap is disposed, so a reference
        /// taken from PreviewFrame earlier may already be disposed.
        /// </summary>
        private System.Drawing.Bitmap m_spPreviewFrame;
        private IMFPlaybackEventHandler m_spHandler;
        private float _Volume;

        public System.Drawing.Bitmap PreviewFrame { get { return m_spPreviewFrame; } }
        public DateTime PlaybackStartTime { get { return m_PlaybackStartTime; } }

        public DateTime PlaybackPauseTime { get { return m_PlaybackPauseTime; } }
        DateTime m_PlaybackStartTime;
        DateTime m_PlaybackPauseTime;

        public long VideoDuration { get { return m_VideoDurationNanoseconds; } }
        /// <summary>
        /// Filled from OpenFileForPlayback; ScrubTo converts it with new TimeSpan(ticks), so it is
        /// read as 100-nanosecond units.
        /// </summary>
        long m_VideoDurationNanoseconds;

        public MFPlaybackState PlaybackState { get { return m_PlaybackState; } }
        MFPlaybackState m_PlaybackState;

        ///<summary> Get/set the volume of the media session </summary>
        public float Volume { get { return _Volume; } private set { _Volume = value; } }

        /// <summary> Initializes a new MFPlaybackSession to be used with the given handle.
        /// </summary>
        /// <param name="pHandle">Reference to the allocated Windows handle to be used with playback.</param>
        /// <param name="pHandler">Reference to the IMFPlaybackEventHandler to handle any events.</param>
        public MFPlaybackSession(IntPtr pHandle, IMFPlaybackEventHandler pHandler = null)
        {
            this.m_PlaybackState = MFPlaybackState.Closed;
            this.m_VideoDurationNanoseconds = 0;
            this.m_PlaybackStartTime = DateTime.Now;
            this.m_bScrubInProgress = false;
            this.m_pendingScrubFraction = -1;

            this.m_UpdateSessionTimer = new System.Timers.Timer();
            this.m_UpdateSessionTimer.Interval = 1000;
            this.m_UpdateSessionTimer.Elapsed += new ElapsedEventHandler(this.OnTimerElapsed);

            this.m_spHandler = pHandler;

            this.Volume = 1.0f;
            try
            {
                MFCameraAPI.InitializePlayback(pHandle, IntPtr.Zero);
     
                // On a new instance these pointers are always zero, so every delegate is created
                // here and stored before its pointer is handed to native code.
                if (m_spSessionStartedHandler == IntPtr.Zero)
                {
                    m_spSessionStartedHandler_Delegate = new MFCameraAPI.SessionStartedHandler(HandleSessionStarted);
                    m_spSessionStartedHandler = Marshal.GetFunctionPointerForDelegate(m_spSessionStartedHandler_Delegate);
                }
                MFCameraAPI.SetSessionStartedHandler(m_spSessionStartedHandler);

                if (m_spSessionEndedHandler == IntPtr.Zero)
                {
                    m_spSessionEndedHandler_Delegate = new MFCameraAPI.SessionEventHandler(HandleSessionEnded);
                    m_spSessionEndedHandler = Marshal.GetFunctionPointerForDelegate(m_spSessionEndedHandler_Delegate);
                }
                MFCameraAPI.SetSessionEndedHandler(m_spSessionEndedHandler);

                if (m_spScrubCompleteHandler == IntPtr.Zero)
                {
                    m_spScrubCompleteHandler_Delegate = new MFCameraAPI.SessionEventHandler(OnScrubComplete);
                    m_spScrubCompleteHandler = Marshal.GetFunctionPointerForDelegate(m_spScrubCompleteHandler_Delegate);
                }
                MFCameraAPI.SetScrubCompleteHandler(m_spScrubCompleteHandler);

                if (m_spSessionInitializedHandler == IntPtr.Zero)
                {
                    m_spSessionInitializedHandler_Delegate = new MFCameraAPI.SessionEventHandler(HandleInitialized);
                    m_spSessionInitializedHandler = Marshal.GetFunctionPointerForDelegate(m_spSessionInitializedHandler_Delegate);
                }
                MFCameraAPI.SetSessionInitializedHandler(m_spSessionInitializedHandler);
            }
            catch (Exception)
            {
            }
        }

        public void Dispose()
        {
            // The timer is stopped first so it cannot fire OnScrubComplete while the handlers are
            // being cleared. Playback itself is shut down only by Close.
            this.m_UpdateSessionTimer.Stop();
            this.m_UpdateSessionTimer.Dispose();

            // The native side releases all handler pointers first; only two of the four managed
            // handler pairs are cleared here.
            try
            {
                MFCameraAPI.ClearHandlers();
            }
            catch
            {
            }
            this.m_spSessionStartedHandler = IntPtr.Zero;
            this.m_spSessionStartedHandler_Delegate = null;

            this.m_spSessionEndedHandler = IntPtr.Zero;
            this.m_spSessionEndedHandler_Delegate = null;
        }

        /// <summary>Handler for the SessionStarted event, sets the PlaybackState to reflect the true state of the session.
        /// </summary>
        /// <param name="pPresentationTimeOffset">No longer used.</param>
        internal void HandleSessionStarted(ulong pPresentationTimeOffset)
        {
            // Called from native code; the offset argument is ignored.
            this.m_PlaybackState = MFPlaybackState.Playing;
        }

        internal void HandleInitialized()
        {
            // Reads the native volume so Volume matches the session before the handler is
            // notified.
            this.Volume = MFCameraAPI.GetVolume();
            if (m_spHandler != null)
                m_spHandler.OnInitialized();
        }

        public void SetBitmap(System.Drawing.Bitmap bmp)
        {
            // LockBits converts to 32bpp ARGB if needed; the pixel pointer is valid only until
            // UnlockBits, so the overlay call gets it only for the duration of that call. The bool
            // result is ignored.
            System.Drawing.Imaging.BitmapData bitmapData = bmp.LockBits(new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            MFCameraAPI.SetBitmapOverlay(bitmapData.Scan0, bmp.Width, bmp.Height);

            bmp.UnlockBits(bitmapData);
        }

        public void ClearBitmap()
        {
            MFCameraAPI.ClearBitmapOverlay();
        }

        /// <summary>Handler for the SessionEnded event.
        /// </summary>
        internal void HandleSessionEnded()
        {
            // Marks the session Stopped, notifies the handler, then rewinds to the start through
            // ScrubTo. That sets the start and pause times so the position reads zero and starts
            // the fallback timer.
            this.m_PlaybackState = MFPlaybackState.Stopped;

            if (m_spHandler != null)
                m_spHandler.OnSessionEnded();

            this.ScrubTo(0.0f);
        }

        /// <summary>Opens the given asset for playback.
        /// </summary>
        /// <param name="pVideoPath">Reference to the media asset to be opened for playback.</param>
        public void Open(string pVideoPath)
        {
            // The file is opened before the preview callback and session initialization, and only
            // then does the state become Opened.
            this.m_VideoDurationNanoseconds = (long)MFCameraAPI.OpenFileForPlayback(pVideoPath);

            MFCameraAPI.ImageSampleCallback pFrameCB = new MFCameraAPI.ImageSampleCallback(this.PreviewCallback);
            MFCameraAPI.GetPreviewFrame(Marshal.GetFunctionPointerForDelegate(pFrameCB));

            MFCameraAPI.InitializeSession();
            
            this.m_PlaybackState = MFPlaybackState.Opened;
            this.m_PlaybackStartTime = DateTime.Now;
        }

        /// <summary>
        /// Copies the frame out of native memory, converting it to an owned Bitmap. For example,
        /// with a 640x480 frame and a stride of 1920 bytes, 1920*480 = 921,600 bytes are copied.
        /// Rotations other than 90, 180 and 270 leave the frame unrotated.
        /// </summary>
        private void PreviewCallback(IntPtr pBuffer, int pBufferLen, int pWidth, int pHeight, int pRotation)
        {
            IntPtr pBits = Marshal.AllocCoTaskMem(pBufferLen * pHeight);
            RtlMoveMemory(pBits, pBuffer, (pBufferLen * pHeight));

            // The wrapping bitmap only borrows pBits, so the frame is copied into a bitmap that
            // owns its pixels and pBits is freed afterwards.
            using (System.Drawing.Bitmap wrapped = new System.Drawing.Bitmap(pWidth, pHeight, pBufferLen, System.Drawing.Imaging.PixelFormat.Format24bppRgb, pBits))
            {
                if (m_spPreviewFrame != null)
                    m_spPreviewFrame.Dispose();
                m_spPreviewFrame = new System.Drawing.Bitmap(wrapped);
            }
            Marshal.FreeCoTaskMem(pBits);

            switch (pRotation)
            {
                case 90:
                    m_spPreviewFrame.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);
                    break;
                case 180:
                    m_spPreviewFrame.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);
                    break;
                case 270:
                    m_spPreviewFrame.RotateFlip(System.Drawing.RotateFlipType.Rotate270FlipNone);
                    break;
                default:
                    break;
            }
        }

        /// <summary>Start the playback session and update the PlaybackState.
        /// </summary>
        public void Play()
        {
            MFCameraAPI.StartPlayback();

            this.m_PlaybackState = MFPlaybackState.Playing;
            // Resets the start time so elapsed time counts from this call.
            this.m_PlaybackStartTime = DateTime.Now;
        }

        /// <summary>Pause the playback session and update the PlaybackState.
        /// </summary>
        public void Pause()
        {
            MFCameraAPI.PausePlayback();

            this.m_PlaybackState = MFPlaybackState.Paused;
            // While paused, the position is PlaybackPauseTime minus PlaybackStartTime.
            this.m_PlaybackPauseTime = DateTime.Now;
        }

        /// <summary>
        /// Sets Paused and records the pause time, like Pause.
        /// </summary>
        public void WeirdPause() // when the video is initiated, a pause occurs automatically. This seems to call it in advance, allowing us to skip the play/pause icon step
        {
            MFCameraAPI.PausePlayback();
            this.m_PlaybackState = MFPlaybackState.Paused;
            this.m_PlaybackPauseTime = DateTime.Now;
        }

        /// <summary>Resume the playback session and update the PlaybackState.
        /// </summary>
        public void Resume()
        {
            MFCameraAPI.ResumePlayback();

            this.m_PlaybackState = MFPlaybackState.Playing;
            // Shifts the start time forward by the time spent paused. For example, started
            // 10:00:00 and paused 10:00:30 gives 30 s played; resuming at 10:01:00 sets start to
            // 10:00:30, so now minus start is 30 s again.
            this.m_PlaybackStartTime = DateTime.Now - (this.m_PlaybackPauseTime - this.m_PlaybackStartTime);
        }

        public void SetVolume(float pLevel)
        {
            // Unmutes even if the native volume change then fails; Volume changes only when
            // SetVolume reports success.
            if (IsMuted)
                IsMuted = false;
            if (MFCameraAPI.SetVolume(pLevel))
            {
                this.Volume = pLevel;
            }
        }

        /// <summary>Scrub to the location of the session.
        /// </summary>
        /// <param name="pFraction">Percentage of the full session length to scrub to.
        /// </param>
        public void ScrubTo(float pFraction)
        {
            // The lock only decides whether this call runs the scrub or just records the fraction
            // as pending. The latest pending value wins: with 0.5 running, requests of 0.6 and
            // then 0.7 leave only 0.7 to replay. Pending values are stored unclamped and clamped
            // when replayed.
            bool doScrub = false;
            lock (m_scrubLock)
            {
                if (m_bScrubInProgress)
                {
                    m_pendingScrubFraction = pFraction;
                }
                else
                {
                    m_bScrubInProgress = true;
                    doScrub = true;
                }
            }

            if (doScrub)
            {
                pFraction = Math.Min(1.0f, Math.Max(0.0f, pFraction));

                MFCameraAPI.ScrubTo(pFraction);

                this.m_PlaybackPauseTime = DateTime.Now;
                // Back-dates the start so the position equals fraction times duration: 0.25 of
                // 600,000,000 ticks is 150,000,000 ticks, so pause minus start reads 15 s.
                this.m_PlaybackStartTime = m_PlaybackPauseTime.Subtract(new TimeSpan((long)(pFraction * this.VideoDuration)));

                // Fallback in case the native scrub-complete callback does not arrive: after one
                // second the timer runs OnScrubComplete.
                this.m_UpdateSessionTimer.Start();

                if (m_spHandler != null)
                    m_spHandler.OnScrub();
            }
        }

        /// <summary>
        /// Runs from the native callback or the timer. It clears the in-progress flag, takes any
        /// pending fraction and replays it, which restarts the timer. With nothing pending it
        /// finalizes the scrub and notifies the handler.
        /// </summary>
        private void OnScrubComplete()
        {
            float fraction = -1.0f;
            lock (m_scrubLock)
            {
                m_bScrubInProgress = false;
                fraction = m_pendingScrubFraction;
                m_pendingScrubFraction = -1.0f;
            }

            this.m_UpdateSessionTimer.Stop();

            if (fraction != -1.0f)
            {
                ScrubTo(fraction);
            }
            else
            {
                MFCameraAPI.FinalizeScrub();

                if (m_spHandler != null)
                    m_spHandler.OnScrubComplete();
            }
        }

        /// <summary>Close the current playback session.
        /// </summary>
        public void Close()
        {
            // Handlers are cleared before playback is shut down. Native exceptions are swallowed,
            // and the finally block resets duration, start time and state to Closed in every case.
            try
            {
                MFCameraAPI.ClearHandlers();
                MFCameraAPI.ShutdownPlayback();
            }
            catch
            {
            }
            finally
            {
                this.m_VideoDurationNanoseconds = 0;
                this.m_PlaybackStartTime = DateTime.Now;
                this.m_PlaybackState = MFPlaybackState.Closed;
            }
        }

        public bool IsMuted
        {
            // Reads and writes go straight to native code; no mute state is cached.
            get { return MFCameraAPI.GetMute(); }
            set { MFCameraAPI.SetMute(value); }
        }

        /// <summary>
        /// Kernel32 export that copies length bytes from source to dest.
        /// </summary>
        [DllImport("Kernel32.dll")]
        static extern void RtlMoveMemory(IntPtr dest, IntPtr source, [MarshalAs(UnmanagedType.U4)]int length);

        public void RepaintVideo()
        {
            MFCameraAPI.RepaintVideo();
        }

        private void OnTimerElapsed(object source, ElapsedEventArgs e)
        {
            this.OnScrubComplete();
        }

    }
}
