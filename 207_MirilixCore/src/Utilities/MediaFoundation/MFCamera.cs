/*
 * Drives a native Media Foundation camera wrapper (MFCameraAPI) for live video preview, still
 * snapshots, video or audio recording and microphone level metering. StartPreview stops any
 * running session, then InitializeInput works out the camera facing and calls StartupCamera, which
 * hands the native side function pointers for image, audio and log callbacks. Native frames arrive
 * in ImageCallback, which keeps a rotated copy in m_oBufferImage for PaintBufferImage to draw and
 * fills a pending snapshot buffer for TakeSnapshot. Audio samples flow through AudioCallback into
 * MicLevelPreview, whose peak-to-peak values feed GetLatestP2PRatio. m_oSyncRoot guards the shared
 * frame image and snapshot handshake, and GetVideoInfo must run after a successful start so size
 * and stride are known.
 */
using System;
using System.Drawing;
using System.Timers;
using System.Threading;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

using Mirilix.Core.Logger;
using Mirilix.Windows.Utilities.SensorAPI;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.Core.Utilities.MediaFoundation
{
    /// <summary>
    /// This class is used to control either the Camera
    /// or it can be used to simply capture audio
    /// </summary>
    public class MFCamera : IDisposable
    {
        // Private variables
        private readonly ILogger _logger = UtilitiesFactory.Worker.GetLogger();
        /// <summary>
        /// Unmanaged block that TakeSnapshot allocates and ImageCallback fills with one raw frame;
        /// its size is abs(stride) times preview height.
        /// </summary>
        private IntPtr m_pSnapshotBuffer = IntPtr.Zero;
        private System.Timers.Timer m_oImageTimoutTimer;

        /// <summary>
        /// Signalled by ImageCallback once the snapshot buffer holds a frame; created on the first
        /// StartPreview and closed in Dispose.
        /// </summary>
        private ManualResetEvent m_ePictureReadyEvent;
        private Size m_oVideoPreviewSize = Size.Empty;
        /// <summary>
        /// Set by TakeSnapshot and cleared under m_oSyncRoot by whichever of ImageCallback or the
        /// timed-out wait comes first, so only one of them touches the snapshot buffer.
        /// </summary>
        private bool m_bWaitingForImage;
        private bool m_bIsFrontCamera = true;
        private Control m_oPreviewControl;
        /// <summary>
        /// Row stride reported by the camera; every use takes Math.Abs, so a negative value only
        /// changes the sign, not the sizes.
        /// </summary>
        private int m_nStride;
        private Image m_oBufferImage;
        private int m_nVideoDeviceCount;
        /// <summary>
        /// Filled by GetVideoInfo; when true every frame is turned with Rotate180FlipY before the
        /// orientation compensation.
        /// </summary>
        private bool m_bRequiresFlip;
        /// <summary>
        /// Guards m_oBufferImage and the snapshot handshake between the native callback thread and
        /// the painting or snapshot caller.
        /// </summary>
        private object m_oSyncRoot = new object();
        /// <summary>
        /// Static, so log text from every camera instance goes to the same subscribers.
        /// </summary>
        public static event System.Action<string> LogMessage;

        private bool m_bRecording;
        private DateTime m_oStartRecordTime;
        private short m_iLastAudioSample;
        private CameraResolution m_eResolution;
        private DeviceOrientation m_eRotation;
        private bool m_bFlipOnPortrait;
        private Thread m_oReleaseThread;

        /// <summary>
        /// Public delegate field invoked with each raw audio sample before the mic level meter sees
        /// it.
        /// </summary>
        public AudioSampleHandler OnAudioSample;

        /// <summary>
        /// The delegate fields beside each pointer keep the managed callback reachable while native
        /// code holds its function pointer.
        /// </summary>
        private IntPtr MarshalledImageSampleCallback = IntPtr.Zero;
        private MFCameraAPI.ImageSampleCallback DelegateImageSampleCallback;

        private IntPtr MarshalledAudioSampleCallback = IntPtr.Zero;
        private MFCameraAPI.AudioSampleCallback DelegateAudioSampleCallback;

        private IntPtr MarshalledLogCallback = IntPtr.Zero;
        private MFCameraAPI.LogCallback DelegateLogCallback;

        [DllImport("Kernel32.dll", EntryPoint = "RtlMoveMemory")]
        private static extern void CopyMemory(IntPtr Destination, IntPtr Source, [MarshalAs(UnmanagedType.U4)] Int32 Length);

        private MicLevelPreview m_oMicPreview;
        private float m_fLatestP2PRatioHigh;
        private object m_oP2PSyncRoot = new object();
        /// <summary>
        /// Remembered so NextCamera restarts in the same audio-only or video mode.
        /// </summary>
        private bool m_bAudioOnly;

        public event Action ImageCaptureTimeout;

        #region Public Methods

        public DeviceOrientation Rotation
        {
            get { return m_eRotation; }
            set { m_eRotation = value; }
        }

        public CameraResolution Resolution
        {
            get { return m_eResolution; }
            set { m_eResolution = value; }
        }

        /// <summary>
        /// Function to get the size of the video image
        /// </summary>
        public Size VideoPreviewSize
        {
            get { return m_oVideoPreviewSize; }
        }

        /// <summary>
        /// Selects the camera whose name matches, else index 0, and prepares a 3000 ms watchdog
        /// that raises ImageCaptureTimeout when no frame arrives during video recording.
        /// </summary>
        public MFCamera(Control pPreviewControl, string pCameraName)
        {
            m_oPreviewControl = pPreviewControl;

            int index;
            if (MFCameraAPI.FindCameraByName(pCameraName, out index))
            {
                ActiveCameraIndex = index;
            }
            else
            {
                ActiveCameraIndex = 0;
            }

            this.CurrentPlayState = PlayState.Stopped;

            m_oImageTimoutTimer = new System.Timers.Timer();
            m_oImageTimoutTimer.Interval = 3000;
            m_oImageTimoutTimer.Enabled = false;
            // The handler stops the timer first, so a stall raises the event once; ImageCallback
            // restarts it on the next frame.
            m_oImageTimoutTimer.Elapsed += (sender, e) =>
            {
                m_oImageTimoutTimer.Stop();
                DoImageCaptureTimeout();
            };

            ThreadedRelease = false;
        }

        private void DoImageCaptureTimeout()
        {
            if (ImageCaptureTimeout != null)
            {
                ImageCaptureTimeout();
            }
        }


        public bool FlipOnPortrait
        {
            set { m_bFlipOnPortrait = value; }
        }


        public static bool CameraDeviceExists
        {
            get { return MFCameraAPI.CameraDeviceExists; }
        }

        public static int CameraDeviceCount
        {
            get { return MFCameraAPI.CameraDeviceCount; }
        }
        public string CameraDeviceName
        {
            get { return MFCameraAPI.GetCameraName(ActiveCameraIndex); }
            set
            {
                int cameraIndex = 0;
                if (MFCameraAPI.FindCameraByName(value, out cameraIndex))
                {
                    ActiveCameraIndex = cameraIndex;
                }
                else
                {
                    ActiveCameraIndex = 0;
                }
            }
        }
        private enum PlayState
        {
            Stopped,
            Running
        }

        private PlayState CurrentPlayState
        {
            get;
            set;
        }

        public int ActiveCameraIndex
        {
            get;
            set;
        }

        public bool Recording
        {
            get { return m_bRecording; }
        }
        public DateTime StartRecordTime
        {
            get { return m_oStartRecordTime; }
        }

        public bool ThreadedRelease
        {
            get;
            set;
        }

        public short LastAudioSample
        {
            get { return m_iLastAudioSample; }
        }

        /// <summary>
        /// Moves to the next camera and restarts the preview; InitializeInput wraps an index past
        /// the end back to 0, so with two cameras index 1 becomes 2 and then 0.
        /// </summary>
        public MFCameraAPI.BBMFError NextCamera()
        {
            if (CameraDeviceCount > 0)
            {
                ActiveCameraIndex += 1;
                 
                return StartPreview(m_bAudioOnly);
            }
            return MFCameraAPI.BBMFError.NoDevicesFound;
        }

        /// <summary>
        /// Determine available Zoom Range
        /// </summary>
        public bool GetZoomRange(out Int64 pMinZoom, out Int64 pMaxZoom)
        {
            // The outs are zeroed first so they hold a value even before the native call writes
            // them.
            pMinZoom = 0L;
            pMaxZoom = 0L;

            return MFCameraAPI.GetZoomRange(out pMinZoom, out pMaxZoom);
        }
        /// <summary>
        /// Controls valid in range of <see cref="GetZoomRange"/>
        /// </summary>
        public int Zoom
        {
            get { return (int)MFCameraAPI.GetZoom(); }
            set { MFCameraAPI.SetZoom(value); }
        }

        /// <summary>
        /// This defines the level for the microphone, values from 0.0 to 1.0 are valid
        /// </summary>
        /// <value>The mic level.</value>
        public float MicLevel
        {
            // Any exception from the native call reads as level 0.0; the setter does not catch.
            get
            {
                try
                {
                    return MFCameraAPI.GetMicVolume();
                }
                catch
                {
                    return 0.0f;
                }
            }
            set
            {
                MFCameraAPI.SetMicVolume(value);
            }
        }

        public bool MicMuted
        {
            get
            {
                try
                {
                    return MFCameraAPI.GetMicMute();
                }
                catch
                {
                    return false;
                }
            }
            set
            {
                MFCameraAPI.SetMicMute(value);
            }
        }

        /// <summary>
        /// Target width passed to the native start-up and used to shrink snapshots: Low 320, Medium
        /// 640, High 1280 pixels.
        /// </summary>
        private int PreferredImageWidth
        {
            get
            {
                switch (m_eResolution)
                {
                    case CameraResolution.Low:
                        return 320;
                    case CameraResolution.Medium:
                        return 640;
                    case CameraResolution.High:
                        return 1280;
                }
                Debug.Assert(false, "Unsupported resolution!");
                return 320;
            }
        }

        /// <summary>
        /// Rotation that undoes the device orientation; front and rear cameras turn opposite ways
        /// for 90 and 270, so a front camera at 90 gets Rotate270 and a rear one Rotate90.
        /// </summary>
        private RotateFlipType CompensationRotation
        {
            get
            {
                switch (m_eRotation)
                {
                    case DeviceOrientation.Orientation_90:
                        return m_bIsFrontCamera ? RotateFlipType.Rotate270FlipNone : RotateFlipType.Rotate90FlipNone;
                    case DeviceOrientation.Orientation_180:
                        return RotateFlipType.Rotate180FlipNone;
                    case DeviceOrientation.Orientation_270:
                        return m_bIsFrontCamera ? RotateFlipType.Rotate90FlipNone : RotateFlipType.Rotate270FlipNone;
                    default:
                        return RotateFlipType.RotateNoneFlipNone;
                }
            }
        }

        /// <summary>
        /// Degree form of CompensationRotation handed to the native start-up.
        /// </summary>
        private int CompensationRotationAmount
        {
            get { 
                switch (CompensationRotation)
                {
                    case RotateFlipType.Rotate90FlipNone:
                        return 90;
                    case RotateFlipType.Rotate270FlipNone:
                        return 270;
                    case RotateFlipType.Rotate180FlipNone:
                        return 180;
                    default:
                        return 0;
                }                
            }
        }


        
        /// <summary>
        /// Resets an out-of-range camera index to 0, decides whether the chosen camera faces front,
        /// starts the native session and marks the state Running; any failure or exception shuts
        /// the session down again.
        /// </summary>
        private MFCameraAPI.BBMFError InitializeInput(bool pAudioOnly)
        {
            int devCount = MFCameraAPI.CameraDeviceCount;

            if (ActiveCameraIndex >= devCount)
            {
                ActiveCameraIndex = 0;
            }

            if (devCount > 0 || pAudioOnly)
            {
                m_nVideoDeviceCount = devCount;

                try
                {
                    MFCameraAPI.BBMFError result;
                    if (!pAudioOnly)
                    {
                        string name = MFCameraAPI.GetCameraName(ActiveCameraIndex) ?? "";

                        // Facing is guessed in order: "front" or "rear" in the name, then a single
                        // device counts as front, then any index above 0 as rear, else front.
                        if (name.ToLower().Contains("front"))
                        {
                            m_bIsFrontCamera = true;
                        }
                        else if (name.ToLower().Contains("rear"))
                        {
                            m_bIsFrontCamera = false;
                        }
                        else if ((m_nVideoDeviceCount == 1)) // front camera on tablet we think
                        {
                            m_bIsFrontCamera = true;
                        }
                        else if (ActiveCameraIndex > 0)
                        {
                            m_bIsFrontCamera = false;
                        }
                        else
                        {
                            // A guess
                            m_bIsFrontCamera = true;
                        }

                        // FlipOnPortrait inverts the guess, which swaps the 90 and 270
                        // compensation.
                        if (m_bFlipOnPortrait)
                        {
                            m_bIsFrontCamera = !m_bIsFrontCamera;
                        }
                    }
                    else
                    {
                        // Audio-only mode shows a fixed picture in place of video frames.
                        lock (m_oSyncRoot)
                        {
                            this.ReleaseBufferImage();
                            m_oBufferImage = Properties.Resources.audio_preview_image;
                        }
                        m_oPreviewControl.Invalidate();
                    }



                    result = StartupCamera(!pAudioOnly);

                    // Negative native codes mean failure; the session is torn down before the code
                    // is returned.
                    if (result < 0)
                    {
                        ShutdownCamera();
                        return result;
                    }

                    CurrentPlayState = PlayState.Running;

                    return MFCameraAPI.BBMFError.OK;
                }
                catch
                {
                    ShutdownCamera();
                    return MFCameraAPI.BBMFError.Failed;
                }
            }
            else
            {
                return MFCameraAPI.BBMFError.NoDevicesFound;
            }
        }

        /// <summary>
        /// If there is a preview going this will shutdown the preview
        /// and destroy the current camera device.  After calling this
        /// function this camera object is invalid.
        /// </summary>
        public void Dispose()
        {
            // Stops the session first so no more native callbacks write into the image or snapshot
            // buffer.
            this.StopPreview();

            lock (m_oSyncRoot)
            {
                this.ReleaseBufferImage();
            }

            if (m_ePictureReadyEvent != null)
            {
                m_ePictureReadyEvent.Close();
            }
        }

        /// <summary>
        /// Creates each marshalled callback once, waits for any pending background shutdown so it
        /// ends before a new start, then starts the native session; audio-only passes camera index
        /// -1.
        /// </summary>
        private MFCameraAPI.BBMFError StartupCamera(bool pRecordVideo)
        {
            
            if (MarshalledImageSampleCallback == IntPtr.Zero)
            {
                DelegateImageSampleCallback = new MFCameraAPI.ImageSampleCallback(ImageCallback);
                MarshalledImageSampleCallback = Marshal.GetFunctionPointerForDelegate(DelegateImageSampleCallback);
            }

            if (MarshalledAudioSampleCallback == IntPtr.Zero)
            {
                DelegateAudioSampleCallback = new MFCameraAPI.AudioSampleCallback(AudioCallback);
                MarshalledAudioSampleCallback = Marshal.GetFunctionPointerForDelegate(DelegateAudioSampleCallback);
            }

            if (MarshalledLogCallback == IntPtr.Zero)
            {
                DelegateLogCallback = new MFCameraAPI.LogCallback(LogCallback);
                MarshalledLogCallback = Marshal.GetFunctionPointerForDelegate(DelegateLogCallback);
            }

            if (m_oReleaseThread != null)
            {
                m_oReleaseThread.Join();
            }
            return (MFCameraAPI.BBMFError)MFCameraAPI.Startup(MarshalledImageSampleCallback, MarshalledAudioSampleCallback, MarshalledLogCallback, pRecordVideo ? ActiveCameraIndex : -1, CompensationRotationAmount, PreferredImageWidth);
        }

        private void LogCallback(string pMessage)
        {
            if (LogMessage != null)
            {
                LogMessage(pMessage);
            }
        }

        /// <summary>
        /// Stops the mic meter and shuts down the native session, inline or on a background thread,
        /// then drops the image and audio callbacks so the next start rebuilds them.
        /// </summary>
        private void ShutdownCamera()
        {
            try
            {
                if (m_oMicPreview != null)
                {
                    m_oMicPreview.Dispose();
                    m_oMicPreview = null;
                }

                if (ThreadedRelease)
                {
                    // Each release thread first joins the one before it, so native shutdowns run
                    // in order.
                    Thread previous = m_oReleaseThread;
                    // Keeps the callback delegates reachable until the background shutdown ends,
                    // since the fields are cleared right after the thread starts.
                    object[] keepAlive = { DelegateImageSampleCallback, DelegateAudioSampleCallback };
                    m_oReleaseThread = new Thread(() =>
                    {
                        if (previous != null)
                        {
                            previous.Join();
                        }
                        MFCameraAPI.Shutdown();
                        GC.KeepAlive(keepAlive);
                    });
                    m_oReleaseThread.Start();
                }
                else
                {
                    MFCameraAPI.Shutdown();
                }

                if (MarshalledImageSampleCallback != IntPtr.Zero)
                {
                    DelegateImageSampleCallback = null;
                    MarshalledImageSampleCallback = IntPtr.Zero;
                }

                if (MarshalledAudioSampleCallback != IntPtr.Zero)
                {
                    DelegateAudioSampleCallback = null;
                    MarshalledAudioSampleCallback = IntPtr.Zero;
                }
            }
            catch (AccessViolationException ex)
            {
                _logger.Err(ex);
            }
            
        }

        /// <summary>
        /// Returns the highest recent mic peak ratio and decays it by 0.8 per read: a peak of 0.5
        /// reads 0.5, then 0.4, then 0.32, unless a larger peak arrives.
        /// </summary>
        public float GetLatestP2PRatio()
        {
            float val;
            lock (m_oP2PSyncRoot)
            {
                val = m_fLatestP2PRatioHigh;
                m_fLatestP2PRatioHigh *= 0.8f;
            }
            return val;
        }

        /// <summary>
        /// Restarts the session from a stopped state with a fresh mic meter; frame size and stride
        /// are read only when start-up returns success.
        /// </summary>
        public MFCameraAPI.BBMFError StartPreview(bool pAudioOnly)
        {
            StopPreview();

            m_bAudioOnly = pAudioOnly;

            if (m_ePictureReadyEvent == null)
            {
                m_ePictureReadyEvent = new ManualResetEvent(false);
            }

            m_oMicPreview = new MicLevelPreview();
            m_oMicPreview.NewPeakToPeakValue += m_oMicPreview_NewPeakToPeakValue;

            MFCameraAPI.BBMFError retVal = InitializeInput(pAudioOnly);

            if (retVal == 0 /* Success */)
            {
                GetVideoInfo();
            }

            return retVal;
        }

        /// <summary>
        /// Keeps the largest peak since the last decay and repaints the preview so a level display
        /// can refresh.
        /// </summary>
        void m_oMicPreview_NewPeakToPeakValue(float pValue)
        {
            lock (m_oP2PSyncRoot)
            {
                if (m_fLatestP2PRatioHigh < pValue)
                {
                    m_fLatestP2PRatioHigh = pValue;
                }
            }

            if (m_oPreviewControl != null)
            {
                m_oPreviewControl.Invalidate();
            }
        }

        public void StopPreview()
        {
            if (CurrentPlayState == PlayState.Running)
            {
                CurrentPlayState = PlayState.Stopped;
            }
            
            ShutdownCamera();           
        }


        /// <summary>
        /// NOTE: This will return happily if it fails to get the picture, make sure the result is not
        /// NULL before continuing
        /// </summary>
        public Image TakeSnapshot()
        {
            m_ePictureReadyEvent.Reset();

            // Sized like a raw frame, abs(stride) times height, matching what ImageCallback
            // copies.
            m_pSnapshotBuffer = Marshal.AllocCoTaskMem(Math.Abs(m_nStride) * m_oVideoPreviewSize.Height);

            m_bWaitingForImage = true;
            if (m_ePictureReadyEvent.WaitOne(9000)) //lets not crash the system if this never returns, wait only 9 seconds lets reset.
            {
                lock (m_oSyncRoot)
                {
                    // Drops the current preview frame before building the snapshot bitmap.
                    this.ReleaseBufferImage();
                }
                // The bitmap wraps the snapshot buffer without copying, so the buffer is freed only
                // after the result has been drawn or copied.
                Bitmap bitmap = new Bitmap(m_oVideoPreviewSize.Width, m_oVideoPreviewSize.Height, Math.Abs(m_nStride), GetPixelFormat(), m_pSnapshotBuffer);

                if (m_bRequiresFlip)
                {
                    bitmap.RotateFlip(RotateFlipType.Rotate180FlipY);
                }
                bitmap.RotateFlip(CompensationRotation);

                // The test uses the unrotated width but the aspect ratio comes from the rotated
                // bitmap: a 1280x720 frame turned 90 degrees at Medium becomes 720x1280, aspect
                // 1.777, scaled to 640x1137.
                if (m_oVideoPreviewSize.Width > PreferredImageWidth)
                {
                    float aspectRatio = (float)bitmap.Height / bitmap.Width;
                    int newWidth = PreferredImageWidth;
                    int newHeight = (int)(newWidth * aspectRatio);

                    Bitmap smallBitmap = new Bitmap(newWidth, newHeight);
                    smallBitmap.SetResolution(bitmap.HorizontalResolution, bitmap.VerticalResolution);

                    using (System.Drawing.Graphics gr = System.Drawing.Graphics.FromImage(smallBitmap))
                    {
                        gr.CompositingQuality = CompositingQuality.HighQuality;
                        gr.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        gr.SmoothingMode = SmoothingMode.HighQuality;

                        gr.DrawImage(bitmap, 0, 0, newWidth, newHeight);
                    }
                    bitmap.Dispose();

                    Marshal.FreeCoTaskMem(m_pSnapshotBuffer);

                    return smallBitmap;
                }
                else
                {
                    Bitmap copy = new Bitmap(bitmap);
                    bitmap.Dispose();
                    Marshal.FreeCoTaskMem(m_pSnapshotBuffer);
                    return copy;
                }
                
            }
            else
            {
                // Clearing the flag under the lock keeps a late ImageCallback from copying into
                // the buffer being freed.
                lock (m_oSyncRoot)
                {
                    m_bWaitingForImage = false;
                    Marshal.FreeCoTaskMem(m_pSnapshotBuffer);
                }
                return null;
            }
        }

        /// <summary>
        /// Bytes per pixel are stride divided by width: 1920/640 gives 3 and 24bpp, 2560/640 gives
        /// 4 and 32bpp; any other ratio falls back to 24bpp.
        /// </summary>
        private PixelFormat GetPixelFormat()
        {
            switch (Math.Abs(m_nStride) / m_oVideoPreviewSize.Width)
            {
                case 3:
                    return PixelFormat.Format24bppRgb;

                case 4:
                    return PixelFormat.Format32bppRgb;

                default:
                    return PixelFormat.Format24bppRgb;
            }
        }

        /// <summary>
        /// Starts native recording to the path and arms the frame watchdog; the path is kept for
        /// EndVideoCapture.
        /// </summary>
        public void BeginVideoCapture(string pFilePath)
        {            
            m_sVideoPath = pFilePath;
            MFCameraAPI.BeginCapture(pFilePath);

            m_bRecording = true;
            m_oStartRecordTime = DateTime.Now;
            m_oImageTimoutTimer.Enabled = true;
            m_oImageTimoutTimer.Start();
        }

        /// <summary>
        /// Stops recording and the live session, then reopens the recorded file to deliver one
        /// preview frame through the given callback before shutting playback down.
        /// </summary>
        public void EndVideoCapture(IntPtr pPreviewFrameCallback)
        {
            m_oImageTimoutTimer.Stop();
            m_oImageTimoutTimer.Enabled = false;
            m_bRecording = false;

            MFCameraAPI.EndCapture();
            MFCameraAPI.Shutdown();

            lock (m_oSyncRoot)
            {
                this.ReleaseBufferImage();
            }

            MFCameraAPI.InitializePlayback(IntPtr.Zero, MarshalledLogCallback);
            MFCameraAPI.OpenFileForPlayback(m_sVideoPath);
            MFCameraAPI.GetPreviewFrame(pPreviewFrameCallback);

            MFCameraAPI.ShutdownPlayback();
        }

        /// <summary>
        /// Disposes the bitmap before freeing its unmanaged pixel block, since the bitmap reads
        /// from that memory; only images whose Tag holds an IntPtr get a block freed. Callers hold
        /// m_oSyncRoot.
        /// </summary>
        private void ReleaseBufferImage()
        {
            if (m_oBufferImage != null)
            {
                var tag = m_oBufferImage.Tag as IntPtr?;
                m_oBufferImage.Dispose();
                if (tag != null)
                {
                    Marshal.FreeCoTaskMem(tag.Value);
                }
            }
            m_oBufferImage = null;
        }




        public void BeginAudioPreview()
        {
            MFCameraAPI.BeginAudioPreview();
        }

        /// <summary>
        /// Unlike BeginVideoCapture, this arms no frame watchdog.
        /// </summary>
        public void BeginAudioCapture(string pFilePath)
        {
            MFCameraAPI.BeginCapture(pFilePath);
            m_bRecording = true;
            m_oStartRecordTime = DateTime.Now;
        }

        public void EndAudioCapture()
        {
            m_bRecording = false;
            MFCameraAPI.EndCapture();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Runs for each native audio sample; the meter is read into a local so a concurrent
        /// ShutdownCamera setting it to null does not break the call.
        /// </summary>
        private void AudioCallback(short pSample)
        {
            m_iLastAudioSample = pSample;
            
            if (OnAudioSample != null)
            {
                OnAudioSample(pSample);
            }

            MicLevelPreview oMicPreview = m_oMicPreview;
            if (oMicPreview != null)
            {
                oMicPreview.OnAudioSample(pSample);
            }
        }

        /// <summary>
        /// Restarts the watchdog on every frame, stores a rotated copy for painting while Running
        /// with a known size, and fills a pending snapshot buffer with the raw frame.
        /// </summary>
        private void ImageCallback(IntPtr pBuffer, int pStride, int pWidth, int pHeight, int pRotation)
        {
            if (m_oImageTimoutTimer.Enabled)
            {
                m_oImageTimoutTimer.Stop();
                m_oImageTimoutTimer.Start();
            }

            int nSize = Math.Abs(pStride) * pHeight;

            if (CurrentPlayState == PlayState.Running && m_oVideoPreviewSize.Width > 0)
            {
                // The frame is copied into a block owned by the bitmap through its Tag, which
                // ReleaseBufferImage frees when the frame is replaced.
                IntPtr buffer = Marshal.AllocCoTaskMem(nSize);
                CopyMemory(buffer, pBuffer, nSize);

                Bitmap bitmap = new Bitmap(pWidth, pHeight, Math.Abs(pStride), GetPixelFormat(), buffer);
                bitmap.Tag = buffer;
                if (m_bRequiresFlip)
                {
                    bitmap.RotateFlip(RotateFlipType.Rotate180FlipY);
                }
                bitmap.RotateFlip(CompensationRotation);

                lock (m_oSyncRoot)
                {
                    this.ReleaseBufferImage();

                    m_oBufferImage = bitmap;
                }

                if (m_oPreviewControl != null)
                {
                    m_oPreviewControl.Invalidate();
                }
            }

            // The snapshot gets the raw, unrotated frame; TakeSnapshot applies flip and rotation
            // itself.
            lock (m_oSyncRoot)
            {
                if (m_bWaitingForImage)
                {
                    m_bWaitingForImage = false;
                    CopyMemory(m_pSnapshotBuffer, pBuffer, nSize);
                    m_ePictureReadyEvent.Set();
                }
            }
        }

        public void GetVideoInfo()
        {
            int width, height, stride;
            MFCameraAPI.GetCameraConfig(out width, out height, out stride, out this.m_bRequiresFlip);

            m_nStride = stride;
            m_oVideoPreviewSize = new Size(width, height);
        }

        /// <summary>
        /// Draws the latest frame scaled to fit and centred: a 640x480 frame in a 400x200 control
        /// gets height 200, width 266 and X offset 67. TryEnter skips the paint instead of blocking
        /// while a frame is being swapped, and any drawing exception is swallowed.
        /// </summary>
        public void PaintBufferImage(System.Drawing.Graphics g)
        {
            try
            {
                if (Monitor.TryEnter(m_oSyncRoot))
                {
                    try
                    {
                        if (CurrentPlayState == PlayState.Running && m_oBufferImage != null)
                        {
                            Rectangle clientRectangle = m_oPreviewControl.ClientRectangle;

                            float aspectRatio = (float)m_oBufferImage.Height / m_oBufferImage.Width;
                            int width = clientRectangle.Width;
                            int height = (int)(width * aspectRatio);

                            if (height > clientRectangle.Height)
                            {
                                height = clientRectangle.Height;
                                width = (int)(height / aspectRatio);
                            }

                            int X = (clientRectangle.Width - width) / 2;
                            int Y = (clientRectangle.Height - height) / 2;

                            g.DrawImage(m_oBufferImage, new Rectangle(X, Y, width, height));
                        }
                    }
                    finally
                    {
                        Monitor.Exit(m_oSyncRoot);
                    }
                }
            }
            catch { }
        }

        public int Width
        {
            get { return m_oVideoPreviewSize.Width; }
        }

        public int Height
        {
            get { return m_oVideoPreviewSize.Height; }
        }

        #endregion

        string m_sVideoPath;
    }
}
