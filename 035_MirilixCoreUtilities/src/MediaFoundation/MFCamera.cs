using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Timer = System.Timers.Timer;
using System.Drawing.Drawing2D;
using Mirilix.Core.Utilities.Properties;
using Mirilix.Core.Utilities.SensorAPI;

namespace Mirilix.Core.Utilities.MediaFoundation
{
    /// <summary>
    /// Managed codeimplementation of the CWebcam class for accessing webcam/audio
    /// using Media Foundation on Windows 7 and Windows Vista with Platform Update.
    /// </summary>
    public class MFCamera : IDisposable
    {
        /// <summary>
        /// Running means frames are copied to the preview buffer; Stopped frames are ignored apart
        /// from a pending snapshot.
        /// </summary>
        private enum PlayState
        {
            Stopped,
            Running
        }

        /// <summary>
        /// Addon to enable logging from the native C++ module.
        /// You can attach this to a logging method and it will receive all logs from the native dll.
        ///
        /// Example:
        /// MFCamera.LogMessage += AppLog.Log
        /// </summary>
        /// <value></value>
        public static event Action<string> LogMessage;
        /// <summary>
        /// A System.Timers.Timer, so Elapsed and ImageCaptureTimeout are raised on a thread pool
        /// thread, not the UI thread.
        /// </summary>
        private Timer m_oImageTimoutTimer;
        private ManualResetEvent m_ePictureReadyEvent;
        private bool m_bWaitingForImage = false;
        private IntPtr m_pSnapshotBuffer = IntPtr.Zero;
        private Control m_oPreviewControl;
        private int m_nStride;
        private Size m_oVideoPreviewSize = Size.Empty;
        private Image m_oBufferImage = null;
        private bool m_bIsFrontCamera = true;
        private int m_nVideoDeviceCount;
        private bool m_bRequiresFlip;
        private bool m_bRecording;
        private DateTime m_oStartRecordTime;
        private short m_iLastAudioSample;
        private CameraResolution m_eResolution;
        private DeviceOrientation m_eRotation;
        private bool m_bFlipOnPortrait;
        private string m_sVideoPath;
        public event Action ImageCaptureTimeout;
        /// <summary>
        /// Callback delegate for when a new audio sample is produced (when capturing only.)
        /// </summary>
        public AudioSampleHandler OnAudioSample;

        /// <summary>
        /// Each delegate is kept in a field next to its function pointer so the garbage collector
        /// does not reclaim it while native code still calls it.
        /// </summary>
        IntPtr MarshalledImageSampleCallback = IntPtr.Zero;
        MFCameraAPI.ImageSampleCallback DelegateImageSampleCallback;

        IntPtr MarshalledAudioSampleCallback = IntPtr.Zero;
        MFCameraAPI.AudioSampleCallback DelegateAudioSampleCallback;

        IntPtr MarshalledLogCallback = IntPtr.Zero;
        MFCameraAPI.LogCallback DelegateLogCallback;

        MicLevelPreview m_oMicPreview;
        private float m_fLatestP2PRatioHigh;

        private object m_oSyncRoot = new object();
        private object m_oP2PSyncRoot = new object();

        /// <summary>
        /// Create a new MFCamera instance
        /// </summary>
        /// <param name="pPreviewControl">The Windows.Forms.Control that will be used to display the webcam image</param>
        /// <param name="pCameraName">The name of the camera to use, as reported by the system.
        /// If the specified camera is not found, the default camera will be selected.</param>
        public MFCamera(Control pPreviewControl, string pCameraName)
        {
            m_oPreviewControl = pPreviewControl;
            //find reference camera name or default to 0
            int index;
            // An unknown or missing name falls back to the first camera, index 0.
            if (MFCameraAPI.FindCameraByName(pCameraName, out index))
            {
                ActiveCameraIndex = index;
            }
            else
            {
                ActiveCameraIndex = 0;
            }
            CurrentPlayState = PlayState.Stopped;
            m_oImageTimoutTimer = new Timer();
            // During recording each received frame restarts this 3000 ms timer, so the timeout
            // fires only after 3 s without a frame.
            m_oImageTimoutTimer.Interval = 3000;
            m_oImageTimoutTimer.Enabled = false;
            m_oImageTimoutTimer.Elapsed += (sender, e) =>
            {
                // Stopped first so the event fires once per stall rather than every 3 s.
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
        /// <summary>
        /// Whether or not there is a webcam connected
        /// </summary>
        public static bool CameraDeviceExists
        {
            get
            {
                return MFCameraAPI.CameraDeviceExists;
            }
        }

        /// <summary>
        /// The total number of cameras connected.
        /// </summary>
        public static int CameraDeviceCount
        {
            get
            {
                return MFCameraAPI.CameraDeviceCount;
            }
        }

        /// <summary>
        /// Get ot set the camera to use, if there is more than one camera connected.
        /// </summary>
        public string CameraDeviceName
        {
            get
            {
                return MFCameraAPI.GetCameraName(ActiveCameraIndex);
            }
            set
            {
                int index = 0;

                if (MFCameraAPI.FindCameraByName(value, out index))
                {
                    ActiveCameraIndex = index;
                }
                else
                {
                    //default to first
                    ActiveCameraIndex = 0;
                }
            }
        }
        /// <summary>
        /// The zero-based active camera index.
        /// </summary>
        public int ActiveCameraIndex
        {
            get;
            set;
        }

        private PlayState CurrentPlayState
        {
            get;
            set;
        }

        /// <summary>
        /// The size of the video preview image.
        /// </summary>
        public Size VideoPreviewSize
        {
            get
            {
                return m_oVideoPreviewSize;
            }
        }

        /// <summary>
        /// The latest audio sample. To receive all samples, use the OnAudioSample callback instead.
        /// </summary>
        public short LastAudioSample
        {
            get
            {
                return m_iLastAudioSample;
            }
        }

        /// <summary>
        /// Resume playing with the next device in the list of detected devices.
        /// </summary>
        public MFCameraAPI.BBMFError NextCamera()
        {
            //increment index
            if (CameraDeviceCount > 0)
            {
                // No wrap here; InitializeInput resets an index past the device count to 0, so
                // cycling returns to the first camera.
                ActiveCameraIndex++;
                return StartPreview(m_bAudioOnly);
            }
            return MFCameraAPI.BBMFError.NoDevicesFound;
        }

        /// <summary>
        /// For Media Foundation, attempts to get the value range for supported zoom values.
        /// </summary>
        /// <returns>Returns true if the supported zoom range was sucessfully obtained, false if the active camera does not support zoom.</returns>
        public bool GetZoomRange(out long pMinZoom, out long pMaxZoom)
        {
            pMinZoom = 0;
            pMaxZoom = 0;
            // The zeroes above are overwritten by the native call; they only satisfy the out
            // contract.
            return MFCameraAPI.GetZoomRange(out pMinZoom, out pMaxZoom);
        }

        public int Zoom
        {
            get
            {
                return (int)MFCameraAPI.GetZoom();
            }
            set
            {
                MFCameraAPI.SetZoom(value);
            }
        }

        /// <summary>
        /// Gets or sets the microphone signal level
        /// </summary>
        public float MicLevel
        {
            get
            {
                try
                {
                    // Native failures are swallowed and reported as level 0, so callers cannot
                    // tell silence from an error.
                    return MFCameraAPI.GetMicVolume();
                }
                catch
                {
                    return 0f;
                }
            }
            set
            {
                MFCameraAPI.SetMicVolume(value);
            }
        }

        /// <summary>
        /// Gets or sets the microphone's muted status
        /// </summary>
        public bool MicMuted
        {
            get
            {
                try
                {
                    // Errors are reported as unmuted.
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
        /// Whether or not recording is active.
        /// </summary>
        public bool Recording
        {
            get
            {
                return m_bRecording;
            }
        }

        /// <summary>
        /// The time recording began.
        /// </summary>
        public DateTime StartRecordTime
        {
            get
            {
                return m_oStartRecordTime;
            }
        }

        public CameraResolution Resolution
        {
            get
            {
                return m_eResolution;
            }
            set
            {
                m_eResolution = value;
            }
        }

        private int PreferredImageWidth
        {
            get
            {
                // Unknown or low resolution values fall back to 320 pixels wide.
                switch (m_eResolution)
                {
                    case CameraResolution.Medium:
                        return 640;
                    case CameraResolution.High:
                        return 1280;
                    default:
                        return 320;
                }
            }
        }

        public DeviceOrientation Rotation
        {
            get
            {
                return m_eRotation;
            }
            set
            {
                m_eRotation = value;
            }
        }

        private RotateFlipType CompensationRotation
        {
            get
            {
                switch (m_eRotation)
                {
                    // Front and rear cameras face opposite ways, so quarter turns are compensated
                    // in opposite directions; 180 is the same for both.
                    case DeviceOrientation.Orientation_90:
                        if (m_bIsFrontCamera)
                            return RotateFlipType.Rotate270FlipNone;
                        else
                            return RotateFlipType.Rotate90FlipNone;

                    case DeviceOrientation.Orientation_180:
                        return RotateFlipType.Rotate180FlipNone;

                    case DeviceOrientation.Orientation_270:
                        if (m_bIsFrontCamera)
                            return RotateFlipType.Rotate90FlipNone;
                        else
                            return RotateFlipType.Rotate270FlipNone;

                    // Unlisted orientation values fall through to no rotation.
                    default:
                    case DeviceOrientation.Orientation_0:
                        return RotateFlipType.RotateNoneFlipNone;
                }
            }
        }

        private int CompensationRotationAmount
        {
            get
            {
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
        /// On portrait iOS devices, the picure needs to be vertically flipped due to the flipped camera orientation.
        /// </summary>
        public bool FlipOnPortrait
        {
            set { m_bFlipOnPortrait = value; }
        }

        private bool m_bAudioOnly = false;
        /// <summary>
        /// Initialize Media Foundation for camera input and preview.
        /// </summary>
        /// <param name="pAudioOnly">If true, only audio input is used and no video is required. A generic image is used as a video preview.</param>
        /// <returns>True if the input is properly initialized, False otherwise.</returns>
        private MFCameraAPI.BBMFError InitializeInput(bool pAudioOnly)
        {
            //Get the camera names and devicelinks
            int deviceCount = MFCameraAPI.CameraDeviceCount;
            // Also covers an index left too high by NextCamera or by cameras being unplugged.
            if (ActiveCameraIndex >= deviceCount)
            {
                ActiveCameraIndex = 0;
            }

            // Audio-only mode proceeds even with no camera; the non-short-circuit | evaluates both
            // sides with the same result as ||.
            if ((deviceCount > 0) | pAudioOnly)
            {
                m_nVideoDeviceCount = deviceCount;

                //Initialize Media Foundation components
                try
                {
                    MFCameraAPI.BBMFError error;
                    if (!pAudioOnly)
                    {
                        // A null name is treated as empty so the checks below fall through to the
                        // count and index rules.
                        string strname = MFCameraAPI.GetCameraName(ActiveCameraIndex);
                        if (strname == null) strname = "";
                        if (strname.ToLower().Contains("front"))
                        {
                            m_bIsFrontCamera = true;
                        }
                        else if (strname.ToLower().Contains("rear"))
                        {
                            m_bIsFrontCamera = false;
                        }
                        else if (m_nVideoDeviceCount == 1) {
                            m_bIsFrontCamera = true;
                        }
                        else if (ActiveCameraIndex > 0) {
                            m_bIsFrontCamera = false;
                        }
                        else {
                            m_bIsFrontCamera = true;
                        }
                        // FlipOnPortrait inverts the guess, which swaps the 90 and 270
                        // compensation in CompensationRotation.
                        if (m_bFlipOnPortrait)
                        {
                            m_bIsFrontCamera = !m_bIsFrontCamera;
                        }
                    }
                    else
                    {
                        // In audio-only mode a fixed resource image stands in for the video frame.
                        lock (m_oSyncRoot)
                        {
                            ReleaseBufferImage();
                            m_oBufferImage = Mirilix.Core.Utilities.Properties.Resources.audio_preview_image;
                        }
                        m_oPreviewControl.Invalidate();
                    }
                    error = StartupCamera(!pAudioOnly);
                    // Negative codes mean failure; native state is torn down before returning so a
                    // retry starts clean.
                    if (error < 0)
                    {
                        ShutdownCamera();
                        return error;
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

        #region IDisposable Members

        public void Dispose()
        {

            // StopPreview also shuts the native session down and disposes the mic level preview.
            StopPreview();

            lock (m_oSyncRoot)
            {
                ReleaseBufferImage();
            }

            if (m_ePictureReadyEvent != null)
                m_ePictureReadyEvent.Close();
        }

        #endregion

        /// <summary>
        /// Gets a value indicating whether the system calls ShutdownCamera on a thread pool thread instead of the
        /// current thread.
        /// </summary>
        public bool ThreadedRelease
        {
            get;
            set;
        }

        /// <summary>
        /// Passing -1 as the camera index tells the native startup to capture no video.
        /// </summary>
        private MFCameraAPI.BBMFError StartupCamera(bool pRecordVideo)
        {
            //Setup the image paint callback - this is called when a preview frame is painted.
            if (MarshalledImageSampleCallback == IntPtr.Zero)
            {
                DelegateImageSampleCallback = new MFCameraAPI.ImageSampleCallback(ImageCallback);
                MarshalledImageSampleCallback = Marshal.GetFunctionPointerForDelegate<MFCameraAPI.ImageSampleCallback>(DelegateImageSampleCallback);
            }

            //Setup the microphone activity callback - this is called when an audio sample is collected.
            if (MarshalledAudioSampleCallback == IntPtr.Zero)
            {
                DelegateAudioSampleCallback = new MFCameraAPI.AudioSampleCallback(AudioCallback);
                MarshalledAudioSampleCallback = Marshal.GetFunctionPointerForDelegate<MFCameraAPI.AudioSampleCallback>(DelegateAudioSampleCallback);
            }

            //Setup the log message callback
            if (MarshalledLogCallback == IntPtr.Zero)
            {
                DelegateLogCallback = new MFCameraAPI.LogCallback(LogCallback);
                MarshalledLogCallback = Marshal.GetFunctionPointerForDelegate<MFCameraAPI.LogCallback>(DelegateLogCallback);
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

        private void ShutdownCamera()
        {
            if (m_oMicPreview != null)
            {
                m_oMicPreview.Dispose();
                m_oMicPreview = null;
            }

            // With ThreadedRelease, Shutdown runs on a new thread and this method returns before
            // the native release finishes.
            if (ThreadedRelease)
            {
                //Shutdown on another thread
                object[] keepAlive = { DelegateImageSampleCallback, DelegateAudioSampleCallback };
                new System.Threading.Thread(() => { MFCameraAPI.Shutdown(); GC.KeepAlive(keepAlive); }).Start();
            }
            else
            {
                //Close the application on the current thread
                MFCameraAPI.Shutdown();
            }

            //Release the reference to the delegate if set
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

        /// <summary>
        /// Get the highest peak-to-peak ratio heard since the last time this method was called.
        /// </summary>
        /// <returns>A value between 0 and 1.</returns>
        public float GetLatestP2PRatio()
        {
            float ret;
            lock (m_oP2PSyncRoot)
            {
                ret = m_fLatestP2PRatioHigh;
                // Each read decays the held peak by 20%, so a loud burst fades out: 1.0 reads as
                // 1.0, then 0.8, then 0.64.
                m_fLatestP2PRatioHigh = m_fLatestP2PRatioHigh * 0.8f;
            }
            return ret;
        }

        /// <summary>
        /// Start showing a preview of the video and audio recording source.
        /// </summary>
        /// <param name="pAudioOnly">Whether or not to record audio only (no video)</param>
        /// <returns>MFCameraAPI.BBMFError that indicates the result of initializing the camera.</returns>
        public MFCameraAPI.BBMFError StartPreview(bool pAudioOnly)
        {
            //reset
            StopPreview();

            m_bAudioOnly = pAudioOnly;
            if (m_ePictureReadyEvent == null)
                m_ePictureReadyEvent = new ManualResetEvent(false);
            // Created here on the calling thread, which should be the UI thread because
            // MicLevelPreview uses a Forms timer.
            m_oMicPreview = new MicLevelPreview();
            m_oMicPreview.NewPeakToPeakValue += m_oMicPreview_NewPeakToPeakValue;

            MFCameraAPI.BBMFError result = InitializeInput(pAudioOnly);
            if (result == MFCameraAPI.BBMFError.OK)
            {
                //attempt to load video info (downsampling size and rotation)
                GetVideoInfo();
            }

            return result;
        }

        void m_oMicPreview_NewPeakToPeakValue(float pValue)
        {
            //Only consider this a peak if it is a new peak.
            lock (m_oP2PSyncRoot)
            {
                // Keeps only the highest value, so peaks between polls of GetLatestP2PRatio are
                // not lost.
                if (m_fLatestP2PRatioHigh < pValue)
                {
                    m_fLatestP2PRatioHigh = pValue;
                }
            }

            if (m_oPreviewControl != null) { m_oPreviewControl.Invalidate(); }
        }

        /// <summary>
        /// Stop showing a preview of the video and audio recording source.
        /// </summary>
        public void StopPreview()
        {
            if (CurrentPlayState == PlayState.Running)
            {
                CurrentPlayState = PlayState.Stopped;
            }
            ShutdownCamera();
        }

        /// <summary>
        /// Take a snapshot image from the active camera.
        /// </summary>
        /// <returns>The captured image.</returns>
        public Image TakeSnapshot()
        {
            // Requires a prior StartPreview, which creates the event; the buffer size uses the
            // stride and height read by GetVideoInfo.
            m_ePictureReadyEvent.Reset();
            //use abs in case stride is inverted
            m_pSnapshotBuffer = Marshal.AllocCoTaskMem(Math.Abs(m_nStride) * m_oVideoPreviewSize.Height);
            // The next ImageCallback copies its frame into the snapshot buffer and signals the
            // event.
            m_bWaitingForImage = true;
            // Gives up after 9 s without a frame and returns null.
            if (!m_ePictureReadyEvent.WaitOne(9000, false))
            {
                lock (m_oSyncRoot)
                {
                    m_bWaitingForImage = false;
                    Marshal.FreeCoTaskMem(m_pSnapshotBuffer);
                }
                return null;
            }
            lock (m_oSyncRoot)
            {
                // Drops the current preview frame under the lock so painting does not use it while
                // the snapshot is built.
                ReleaseBufferImage();
            }
            // The bitmap wraps the unmanaged snapshot buffer directly, so the buffer must stay
            // alive as long as this image is used.
            Bitmap image = new Bitmap(m_oVideoPreviewSize.Width, m_oVideoPreviewSize.Height, Math.Abs(m_nStride), GetPixelFormat(), m_pSnapshotBuffer);
            if (m_bRequiresFlip)
                image.RotateFlip(RotateFlipType.Rotate180FlipX);

            image.RotateFlip(CompensationRotation);

            //scale the image
            if (m_oVideoPreviewSize.Width > PreferredImageWidth)
            {
                // Keeps aspect ratio: a 1280x720 frame scaled to 640 wide gives 640 * 0.5625 = 360
                // high.
                float scalar = (float)image.Height / (float)image.Width;

                int destWidth = PreferredImageWidth;
                int destHeight = (int)(destWidth * scalar);

                //scale
                Bitmap destImage = new Bitmap(destWidth, destHeight);
                destImage.SetResolution(image.HorizontalResolution, image.VerticalResolution);
                using (Graphics g = Graphics.FromImage(destImage))
                {
                    g.CompositingQuality = CompositingQuality.HighQuality;
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    g.SmoothingMode = SmoothingMode.HighQuality;
                    g.DrawImage(image, 0, 0, destWidth, destHeight);
                }
                image.Dispose();

                // The buffer is freed only on this path, after the scaled copy no longer needs it.
                Marshal.FreeCoTaskMem(m_pSnapshotBuffer);
                return destImage;
            }

            return image;
        }

        private PixelFormat GetPixelFormat()
        {
            PixelFormat pixelformat;
            // Bytes per pixel are taken from stride divided by width, e.g. 2560 / 640 = 4 gives 32
            // bpp; padding or unknown values fall back to 24 bpp.
            switch (Math.Abs(m_nStride) / m_oVideoPreviewSize.Width)
            {
                case 3:
                    pixelformat = PixelFormat.Format24bppRgb;
                    break;
                case 4:
                    pixelformat = PixelFormat.Format32bppRgb;
                    break;
                default:
                    pixelformat = PixelFormat.Format24bppRgb;
                    break;
            }
            return pixelformat;
        }

        /// <summary>
        /// Begin recording video.
        /// </summary>
        /// <param name="pFilePath">The output movie's file path.</param>
        public void BeginVideoCapture(string pFilePath)
        {
            m_sVideoPath = pFilePath;
            MFCameraAPI.BeginCapture(pFilePath);
            m_bRecording = true;
            m_oStartRecordTime = DateTime.Now;
            // Arms the stall timeout so ImageCaptureTimeout fires if frames stop during recording.
            m_oImageTimoutTimer.Enabled = true;
            m_oImageTimoutTimer.Start();
        }

        /// <summary>
        /// Stop the webcam preview and replace with a media player to watch the video.
        /// </summary>
        /// <param name="pPreviewFrameCallback">The EVR callback when a frame is rendered.</param>
        public void EndVideoCapture(IntPtr pPreviewFrameCallback)
        {
            m_oImageTimoutTimer.Stop();
            m_oImageTimoutTimer.Enabled = false;
            m_bRecording = false;

            // Capture must end before the native session shuts down so the file is finalized
            // before playback opens it.
            MFCameraAPI.EndCapture();
            MFCameraAPI.Shutdown();
            lock (m_oSyncRoot)
            {
                ReleaseBufferImage();
            }

            // A playback session is opened only long enough to render one preview frame of the
            // recorded file, then closed.
            MFCameraAPI.InitializePlayback(IntPtr.Zero, MarshalledLogCallback);
            MFCameraAPI.OpenFileForPlayback(m_sVideoPath);
            MFCameraAPI.GetPreviewFrame(pPreviewFrameCallback);
            MFCameraAPI.ShutdownPlayback();
        }

        private void ReleaseBufferImage()
        {
            if (m_oBufferImage != null)
            {
                // Preview frames carry their unmanaged pixel buffer in Tag; it is freed after
                // Dispose because the bitmap still points at it until then.
                IntPtr ptr = m_oBufferImage.Tag is IntPtr ? (IntPtr)m_oBufferImage.Tag : IntPtr.Zero;
                m_oBufferImage.Dispose();
                if (ptr != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(ptr);
                }
            }
            m_oBufferImage = null;
        }

        /// <summary>
        /// Begin showing a preview of the audio source only.
        /// </summary>
        public void BeginAudioPreview()
        {
            MFCameraAPI.BeginAudioPreview();
        }

        /// <summary>
        /// Start recording audio to a file.
        /// </summary>
        /// <param name="pFilePath"></param>
        public void BeginAudioCapture(string pFilePath)
        {
            MFCameraAPI.BeginCapture(pFilePath);
            m_bRecording = true;
            m_oStartRecordTime = DateTime.Now;
        }

        /// <summary>
        /// Stop recording audio.
        /// </summary>
        public void EndAudioCapture()
        {
            m_bRecording = false;
            MFCameraAPI.EndCapture();
        }


        /// <summary>
        /// Invoked by native code, likely off the UI thread; handlers must not touch controls
        /// directly.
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

        [DllImport("Kernel32.dll", EntryPoint = "RtlMoveMemory", SetLastError = false)]
        private static extern void CopyMemory(IntPtr Destination, IntPtr Source, [MarshalAs(UnmanagedType.U4)] int Length);

        /// <summary>
        /// Runs on the native capture thread for every frame; everything shared with the UI is
        /// guarded by m_oSyncRoot.
        /// </summary>
        private void ImageCallback(IntPtr pBuffer, int pStride, int pWidth, int pHeight, int pRotation)
        {
            // Stop then Start restarts the 3000 ms interval, so the timeout counts from the last
            // frame.
            if (m_oImageTimoutTimer.Enabled)
            {
                m_oImageTimoutTimer.Stop();
                m_oImageTimoutTimer.Start();
            }
            //use abs in case stride is inverted
            int imageSize = Math.Abs(pStride) * pHeight;
            if (CurrentPlayState == PlayState.Running && m_oVideoPreviewSize.Width > 0)
            {
                // The native buffer is only valid during this callback, so each frame is copied
                // into its own allocation owned by the bitmap.
                IntPtr buffer = Marshal.AllocCoTaskMem(imageSize);
                //Copy memory from the native buffer to a managed-allocated buffer
                CopyMemory(buffer, pBuffer, imageSize);
                Bitmap image = new Bitmap(pWidth, pHeight, Math.Abs(pStride), GetPixelFormat(), buffer);
                // Tag stores the buffer so ReleaseBufferImage can free it when this frame is
                // replaced.
                image.Tag = buffer;
                if (m_bRequiresFlip)
                    image.RotateFlip(RotateFlipType.Rotate180FlipX);

                image.RotateFlip(CompensationRotation);

                lock (m_oSyncRoot)
                {
                    // The previous frame is freed and replaced atomically so the painter never
                    // draws a disposed image.
                    ReleaseBufferImage();
                    m_oBufferImage = image;
                }

                if (m_oPreviewControl != null)
                    m_oPreviewControl.Invalidate();
            }

            lock (m_oSyncRoot)
            {
                if (m_bWaitingForImage)
                {
                    m_bWaitingForImage = false;
                    // Copies the raw frame before rotation; TakeSnapshot applies the flip and rotation
                    // itself.
                    CopyMemory(m_pSnapshotBuffer, pBuffer, imageSize);
                    m_ePictureReadyEvent.Set();
                }
            }
        }

        /// <summary>
        /// Request media attributes to determine downscaling size and whether the image is flipped.
        /// </summary>
        public void GetVideoInfo()
        {
            int destwidth, destheight, stride;
            // The flip flag is written straight into the field read by every later frame and
            // snapshot.
            MFCameraAPI.GetCameraConfig(out destwidth, out destheight, out stride, out m_bRequiresFlip);

            m_nStride = stride;
            m_oVideoPreviewSize = new Size(destwidth, destheight);
        }

        /// <summary>
        /// All drawing occurs with the main UI thread.
        /// </summary>
        public void PaintBufferImage(Graphics g)
        {
            try
            {
                // TryEnter skips a paint instead of blocking the UI thread while the capture
                // thread swaps frames.
                if (Monitor.TryEnter(m_oSyncRoot))
                {
                    try
                    {
                        if (CurrentPlayState == PlayState.Running)
                        {
                            if (m_oBufferImage != null)
                            {
                                Rectangle rect = m_oPreviewControl.ClientRectangle;

                                // Fits the frame inside the control keeping aspect ratio: 640x480
                                // into 800x400 gives 800x600, too tall, so 533x400 centered at x
                                // 133.
                                float scalar = (float)m_oBufferImage.Height / (float)m_oBufferImage.Width;

                                int destWidth = rect.Width;
                                int destHeight = (int)(destWidth * scalar);

                                //If its not wide enough, scale to height
                                if (destHeight > rect.Height)
                                {
                                    destHeight = rect.Height;
                                    destWidth = (int)(destHeight / scalar);
                                }

                                //center
                                int destLeft = (rect.Width - destWidth) / 2;
                                int destTop = (rect.Height - destHeight) / 2;

                                g.DrawImage(m_oBufferImage, new Rectangle(destLeft, destTop, destWidth, destHeight));

                            }
                        }
                    }
                    finally
                    {
                        Monitor.Exit(m_oSyncRoot);
                    }
                }
            }
            catch
            {

            }
        }

        public int Width
        {
            get
            {
                return m_oVideoPreviewSize.Width;
            }
        }

        public int Height
        {
            get
            {
                return m_oVideoPreviewSize.Height;
            }
        }
    }
}
