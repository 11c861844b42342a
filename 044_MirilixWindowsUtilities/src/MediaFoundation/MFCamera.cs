/*
 * Wraps a native capture session reached through MFCameraAPI so a Windows Forms control can show
 * it. StartPreview stops any old session, picks the front or rear role, turns managed callbacks
 * into native pointers and starts capture, then reads the frame size and stride through
 * GetVideoInfo. Each frame arrives in ImageCallback, which copies it into unmanaged memory, wraps
 * it in a rotated Bitmap and swaps it in as the buffer image under m_oSyncRoot; PaintBufferImage
 * draws that image fitted into the control. TakeSnapshot hands a buffer to the next frame through
 * a flag and a wait handle. Audio samples feed a MicLevelPreview whose peak values are held for
 * GetLatestP2PRatio, and recording uses a timer that reports stalled frames.
 */
using System; using Mirilix.Utilities.MediaFoundation;
using System.Linq;
using System.Timers;
using System.Threading;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Mirilix.Windows.Utilities.SensorAPI;
using System.Drawing.Imaging;
using System.Drawing;

namespace Mirilix.Windows.Utilities.MediaFoundation
{
    public class MFCamera : IDisposable
    {
        /// <summary>
        /// Copies Length bytes from Source to Destination; used to copy each frame out of the
        /// buffer that native code passes to ImageCallback.
        /// </summary>
        [DllImport("Kernel32.dll", EntryPoint = "RtlMoveMemory", SetLastError = false)]
        static extern void CopyMemory(IntPtr Destination, IntPtr Source, [MarshalAs(UnmanagedType.U4)] int Length);

        /// <summary>
        /// Static, so native log messages from every instance reach the same subscribers through
        /// LogCallback.
        /// </summary>
        public static event Action<string> LogMessage;
        /// <summary>
        /// Raised when no frame has arrived for 3000 ms during video capture; it comes from the
        /// System.Timers.Timer Elapsed handler, so subscribers run on a thread-pool thread and not
        /// on the UI thread.
        /// </summary>
        public event Action ImageCaptureTimeout;

        private System.Timers.Timer m_oImageTimoutTimer;
        /// <summary>
        /// Created on the first StartPreview and reused; TakeSnapshot waits on it and ImageCallback
        /// sets it after copying a frame.
        /// </summary>
        private ManualResetEvent m_ePictureReadyEvent;
        /// <summary>
        /// Set by TakeSnapshot to ask that the next frame be copied into m_pSnapshotBuffer;
        /// ImageCallback reads and clears it under m_oSyncRoot.
        /// </summary>
        private bool m_bWaitingForImage;
        private Control m_oPreviewControl;
        /// <summary>
        /// Allocated for each snapshot with size abs(stride) * height, and freed by TakeSnapshot on
        /// both the timeout path and the success path.
        /// </summary>
        private IntPtr m_pSnapshotBuffer = IntPtr.Zero;
        private Size m_oVideoPreviewSize = Size.Empty;
        /// <summary>
        /// Bytes per row from GetCameraConfig; every use takes Math.Abs, so only its magnitude
        /// matters, and GetPixelFormat derives the pixel format from it.
        /// </summary>
        private int m_nStride;
        /// <summary>
        /// Latest preview frame, replaced and released only under m_oSyncRoot; when its Tag holds
        /// an IntPtr, that unmanaged memory backs the bitmap.
        /// </summary>
        private Image m_oBufferImage;
        /// <summary>
        /// Sets which way CompensationRotation turns for 90 and 270 degrees; InitializeInput sets
        /// it from the camera name or index.
        /// </summary>
        private bool m_bIsFrontCamera = true;
        private int m_nVideoDeviceCount;
        private bool m_bRequiresFlip;
        /// <summary>
        /// Guards m_oBufferImage, m_bWaitingForImage and the snapshot copy between ImageCallback
        /// and the calls that paint, snapshot or release the image.
        /// </summary>
        private object m_oSyncRoot = new object();
        /// <summary>
        /// Guards only m_fLatestP2PRatioHigh.
        /// </summary>
        private object m_oP2PSyncRoot = new object();
        private bool m_bRecording;
        private DateTime m_oStartRecordTime;
        private short m_iLastAudioSample;
        private CameraResolution m_eResolution;
        private DeviceOrientation m_eRotation;
        private bool m_bFlipOnPortrait;
        /// <summary>
        /// Thread running the last deferred MFCameraAPI.Shutdown when ThreadedRelease is set;
        /// StartupCamera joins it, so a new session never starts before that shutdown ends.
        /// </summary>
        private Thread m_oReleaseThread;

        public DeviceOrientation Rotation { get { return m_eRotation; } set { m_eRotation = value; } }
        public CameraResolution Resolution { get { return m_eResolution; } set { m_eResolution = value; } }

        public MFCamera(Control pPreviewControl, string pCameraName)
        {
            m_oPreviewControl = pPreviewControl;
            int nIndex;
            // An unknown camera name falls back to index 0.
            if (MFCameraAPI.FindCameraByName(pCameraName, out nIndex))
                ActiveCameraIndex = nIndex;
            else
                ActiveCameraIndex = 0;
            CurrentPlayState = PlayState.Stopped;
            m_oImageTimoutTimer = new System.Timers.Timer();
            m_oImageTimoutTimer.Interval = 3000; //ms
            m_oImageTimoutTimer.Enabled = false;
            // Stop sets Enabled to false, and ImageCallback only restarts an enabled timer, so
            // after one timeout no further event is raised until BeginVideoCapture enables the
            // timer again.
            m_oImageTimoutTimer.Elapsed += delegate(object sender, ElapsedEventArgs e) { m_oImageTimoutTimer.Stop(); DoImageCaptureTimeout(); };
            ThreadedRelease = false;
        }

        private void DoImageCaptureTimeout()
        {
            if (ImageCaptureTimeout != null)
                ImageCaptureTimeout();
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
            // Only changes the index, and an unknown name selects index 0; the running session
            // keeps the old camera until StartPreview or NextCamera runs.
            set { int nIndex=0; if (MFCameraAPI.FindCameraByName(value, out nIndex)) ActiveCameraIndex = nIndex; else ActiveCameraIndex=0; }
        }

        public short LastAudioSample
        {
            get { return m_iLastAudioSample; }
        }

        /// <summary>
        /// The index may go past the last device, and InitializeInput then wraps it to 0: with 2
        /// cameras, index 1 becomes 2 and then 0. The preview restarts in the audio-only mode last
        /// passed to StartPreview.
        /// </summary>
        public MFCameraAPI.BBMFError NextCamera()
        {
            if (CameraDeviceCount > 0)
            {
                ActiveCameraIndex++;
                return StartPreview(m_bAudioOnly);
            }
            return MFCameraAPI.BBMFError.NoDevicesFound;
        }

        public bool GetZoomRange(out long pMinZoom, out long pMaxZoom)
        {
            pMinZoom = pMaxZoom = 0;
            return MFCameraAPI.GetZoomRange(out pMinZoom, out pMaxZoom);
        }

        public int Zoom
        {
            get { return (int)MFCameraAPI.GetZoom(); }
            set { MFCameraAPI.SetZoom(value); }
        }

        /// <summary>
        /// The getters of MicLevel and MicMuted turn any API exception into 0 or false, while the
        /// setters let exceptions through.
        /// </summary>
        public float MicLevel
        {
            get { try { return MFCameraAPI.GetMicVolume(); } catch { return 0; } }
            set { MFCameraAPI.SetMicVolume(value); }
        }
        public bool MicMuted
        {
            get { try { return MFCameraAPI.GetMicMute(); } catch { return false; } }
            set { MFCameraAPI.SetMicMute(value); }
        }

        /// <summary>
        /// Width passed to Startup and used as the snapshot width cap; any value other than Low,
        /// Medium or High falls back to 320.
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
                return 320;
            }
        }

        /// <summary>
        /// Rotation applied to each frame to undo the device orientation, with 90 and 270 swapped
        /// between front and rear cameras. For example, Orientation_90 gives Rotate270FlipNone on a
        /// front camera and Rotate90FlipNone on a rear one.
        /// </summary>
        RotateFlipType CompensationRotation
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
                }
                return RotateFlipType.RotateNoneFlipNone;
            }
        }
        private float m_fLatestP2PRatioHigh;
        private bool m_bAudioOnly;
        private string m_sVideoPath;

        /// <summary>
        /// The same rotation in degrees for MFCameraAPI.Startup, so the native side gets the angle
        /// that ImageCallback and TakeSnapshot apply to bitmaps.
        /// </summary>
        int CompensationRotationAmount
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
                }
                return 0;
            }
        }

        /// <summary>
        /// Returns NoDevicesFound only when there are no cameras and audio-only is not requested. A
        /// failure during startup, whether a negative code or an exception, shuts the session down
        /// before returning.
        /// </summary>
        private MFCameraAPI.BBMFError InitializeInput(bool pAudioOnly)
        {
            int nCamCount = MFCameraAPI.CameraDeviceCount;
            // Wraps an index that NextCamera pushed past the end, or that points at a device no
            // longer counted.
            if (ActiveCameraIndex >= nCamCount)
                ActiveCameraIndex = 0;
            if (nCamCount > 0 | pAudioOnly)
            {
                m_nVideoDeviceCount = nCamCount;
                try
                {
                    if (!pAudioOnly)
                    {
                        string sName = MFCameraAPI.GetCameraName(ActiveCameraIndex) ?? "";
                        // A case-insensitive name match decides the role first. Without "front" or
                        // "rear" in the name, a single camera counts as front, and with several
                        // cameras index 0 is front and the others are rear. FlipOnPortrait then
                        // inverts the result.
                        if (sName.ToLower().Contains("front"))
                        {
                            m_bIsFrontCamera = true;
                        }
                        else if (sName.ToLower().Contains("rear"))
                        {
                            m_bIsFrontCamera = false;
                        }
                        else
                        {
                            if (m_nVideoDeviceCount == 1)
                            {
                                m_bIsFrontCamera = true;
                            }
                            else
                            {
                                if (ActiveCameraIndex > 0)
                                    m_bIsFrontCamera = false;
                                else
                                    m_bIsFrontCamera = true;
                            }
                        }
                        if (m_bFlipOnPortrait)
                            m_bIsFrontCamera = !m_bIsFrontCamera;
                    }
                    else
                    {
                        // Audio-only sessions show a fixed resource image instead of frames; the
                        // old image is released under the lock, so PaintBufferImage never draws it
                        // mid-release.
                        lock (m_oSyncRoot)
                        {
                            ReleaseBufferImage();
                            m_oBufferImage = Mirilix.Core.Utilities.Properties.Resources.audio_preview_image;
                        }
                        m_oPreviewControl.Invalidate();
                    }                    

                    // Video is requested only when not audio-only; in that case Startup gets
                    // camera index -1.
                    MFCameraAPI.BBMFError nError = StartupCamera(!pAudioOnly);
                    // Codes below zero mean failure; any non-negative code is treated as success
                    // and reported as OK.
                    if (nError < 0)
                    {
                        ShutdownCamera();
                        return nError;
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
        /// Stops the preview, releases the buffer image and then closes the wait handle.
        /// </summary>
        public void Dispose()
        {
            StopPreview();
            lock (m_oSyncRoot)
            {
                ReleaseBufferImage();
            }
            if (m_ePictureReadyEvent != null)
                m_ePictureReadyEvent.Close();
        }
        
        /// <summary>
        /// The delegates are kept in fields so the GC does not collect them while native code holds
        /// their function pointers. Each is created only when its pointer is zero, that is on the
        /// first start or after ShutdownCamera cleared the image and audio pointers; the log
        /// pointer is never cleared and is reused.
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

            // Waits for a deferred shutdown, so the old native session is gone before Startup
            // begins a new one.
            if (m_oReleaseThread != null)
                m_oReleaseThread.Join();
            return (MFCameraAPI.BBMFError)MFCameraAPI.Startup(MarshalledImageSampleCallback, MarshalledAudioSampleCallback,
                MarshalledLogCallback,
                pRecordVideo ? ActiveCameraIndex : -1,
                CompensationRotationAmount,
                PreferredImageWidth
                );
        }

        private void LogCallback(string pMessage)
        {
            if (LogMessage != null)
                LogMessage(pMessage);
        }

        private void ShutdownCamera()
        {
            // The meter is disposed first so its timer stops ticking before the session ends.
            if (m_oMicPreview != null)
            {
                m_oMicPreview.Dispose();
                m_oMicPreview = null;
            }
            // With ThreadedRelease, Shutdown runs on a new thread that first joins the previous
            // release thread, which keeps shutdowns in order. The delegates are captured in
            // oKeepAlive because the fields below are cleared at once, and GC.KeepAlive holds them
            // until Shutdown returns.
            if (ThreadedRelease)
            {
                Thread oPrevious = m_oReleaseThread;
                object[] oKeepAlive = { DelegateImageSampleCallback, DelegateAudioSampleCallback };
                m_oReleaseThread = new Thread(new ThreadStart(delegate()
                {
                    if (oPrevious != null)
                        oPrevious.Join();
                    MFCameraAPI.Shutdown();
                    GC.KeepAlive(oKeepAlive);
                }));
                m_oReleaseThread.Start();
            }
            else
                MFCameraAPI.Shutdown();
            // Clearing the pointers makes the next StartupCamera create fresh delegates.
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

        private enum PlayState
        {
            Stopped = 0,
            Running = 1,
        }

        /// <summary>
        /// Returns the highest peak-to-peak ratio seen and decays the stored value by 0.8 on each
        /// read. For example, 0.5 is returned, then 0.4, then 0.32, unless the meter reports a
        /// larger value in between.
        /// </summary>
        public float GetLatestP2PRatio()
        {
            float fResult;
            lock (m_oP2PSyncRoot)
            {
                fResult = m_fLatestP2PRatioHigh;
                m_fLatestP2PRatioHigh *= 0.8f;
            }
            return fResult;
        }

        /// <summary>
        /// ImageCallback and PaintBufferImage skip frames unless the state is Running.
        /// </summary>
        private PlayState CurrentPlayState
        {
            get;
            set;
        }

        /// <summary>
        /// Not range-checked when set; InitializeInput wraps any value at or past the device count
        /// to 0.
        /// </summary>
        public int ActiveCameraIndex
        {
            get;
            set;
        }
        public bool FlipOnPortrait { set { m_bFlipOnPortrait = value; } }

        /// <summary>
        /// Any running session is stopped first. The wait handle is created on the first start and
        /// a new meter per start, while GetVideoInfo runs only on success.
        /// </summary>
        public MFCameraAPI.BBMFError StartPreview(bool pAudioOnly)
        {
            StopPreview();
            m_bAudioOnly = pAudioOnly;
            if (m_ePictureReadyEvent == null)
                m_ePictureReadyEvent = new ManualResetEvent(false);
            m_oMicPreview = new MicLevelPreview();
            m_oMicPreview.NewPeakToPeakValue += new Action<float>(m_oMicPreview_NewPeakToPeakValue);
            var oMFError = InitializeInput(pAudioOnly);
            if (oMFError == MFCameraAPI.BBMFError.OK)
                GetVideoInfo();
            return oMFError;
        }

        /// <summary>
        /// Keeps only rises in the stored peak, since decay happens in GetLatestP2PRatio; the
        /// control is then invalidated so it repaints.
        /// </summary>
        void m_oMicPreview_NewPeakToPeakValue(float pValue)
        {
            lock(m_oP2PSyncRoot)
                if (m_fLatestP2PRatioHigh<pValue)
                    m_fLatestP2PRatioHigh=pValue;
            if (m_oPreviewControl!=null)
                m_oPreviewControl.Invalidate();
        }

        MicLevelPreview m_oMicPreview;

        /// <summary>
        /// ShutdownCamera runs even when the camera is already stopped, so a call on an idle camera
        /// still reaches MFCameraAPI.Shutdown.
        /// </summary>
        public void StopPreview()
        {
            if (CurrentPlayState == PlayState.Running)
                CurrentPlayState = PlayState.Stopped;
            ShutdownCamera();
        }

        /// <summary>
        /// Needs a prior successful StartPreview, which supplies the wait handle, stride and size.
        /// The next frame in ImageCallback is copied into m_pSnapshotBuffer, flipped and rotated
        /// like the preview, and scaled down to PreferredImageWidth when the camera is wider than
        /// that. Returns a bitmap the caller owns, or null after 9 seconds without a frame.
        /// </summary>
        public Image TakeSnapshot()
        {
            m_ePictureReadyEvent.Reset();
            m_pSnapshotBuffer = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(Math.Abs(m_nStride) * m_oVideoPreviewSize.Height);
            m_bWaitingForImage = true;
            // On timeout the wait is cancelled and the buffer freed, under the same lock that the
            // frame copy takes.
            if (!m_ePictureReadyEvent.WaitOne(9000, false))
            {
                lock (m_oSyncRoot)
                {
                    m_bWaitingForImage = false;
                    System.Runtime.InteropServices.Marshal.FreeCoTaskMem(m_pSnapshotBuffer);
                }
                return null;
            }
            // The current preview image is released, so the preview is blank until the next frame
            // replaces it.
            lock (m_oSyncRoot)
            {
                ReleaseBufferImage();
            }
            // The bitmap uses m_pSnapshotBuffer without copying it, so the buffer is freed only
            // after the result has been drawn or copied.
            Bitmap tmpBitmap = new Bitmap(m_oVideoPreviewSize.Width, m_oVideoPreviewSize.Height, Math.Abs(m_nStride), GetPixelFormat(), m_pSnapshotBuffer);
            if (m_bRequiresFlip)
                tmpBitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
            tmpBitmap.RotateFlip(CompensationRotation);

            // The check uses the unrotated camera width, while the ratio comes from the rotated
            // bitmap. At Low, a 1280x720 frame gives ratio 0.5625 and a 320x180 result; the same
            // frame rotated 90 degrees gives 320x568.
            if (m_oVideoPreviewSize.Width > PreferredImageWidth)
            {
                float fRatio = tmpBitmap.Height / (float)tmpBitmap.Width;
                int nFinalWidth = PreferredImageWidth;
                int nFinalHeight = (int)(nFinalWidth * fRatio);

                Bitmap tmpFinalBitmap = new Bitmap(nFinalWidth, nFinalHeight);
                tmpFinalBitmap.SetResolution(tmpBitmap.HorizontalResolution, tmpBitmap.VerticalResolution);
                using (Graphics g = Graphics.FromImage(tmpFinalBitmap))
                {
                    g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    g.DrawImage(tmpBitmap, 0, 0, nFinalWidth, nFinalHeight);
                }
                tmpBitmap.Dispose();
                System.Runtime.InteropServices.Marshal.FreeCoTaskMem(m_pSnapshotBuffer);               
                return tmpFinalBitmap;
            }
            else
            {
                // The copy owns its pixel data, so the snapshot buffer can be freed right after.
                Bitmap tmpCopy = new Bitmap(tmpBitmap);
                tmpBitmap.Dispose();
                System.Runtime.InteropServices.Marshal.FreeCoTaskMem(m_pSnapshotBuffer);
                return tmpCopy;
            }
        }

        /// <summary>
        /// Bytes per pixel is abs(stride) / width: 1920/640 = 3 gives 24bpp and 2560/640 = 4 gives
        /// 32bpp, and any other quotient falls back to 24bpp.
        /// </summary>
        private PixelFormat GetPixelFormat()
        {
            switch (Math.Abs(m_nStride) / m_oVideoPreviewSize.Width)
            {
                case 3:
                    return PixelFormat.Format24bppRgb;
                case 4:
                    return PixelFormat.Format32bppRgb;
            }
            return PixelFormat.Format24bppRgb;
        }

        /// <summary>
        /// Starts writing to the file and enables the frame timeout; the path is kept so
        /// EndVideoCapture can reopen the file.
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
        /// Ends the recording and the native session, then opens the recorded file for playback
        /// just long enough to pass one preview frame to pPreviewFrameCallback. CurrentPlayState
        /// and the marshalled callbacks stay as they were.
        /// </summary>
        public void EndVideoCapture(IntPtr pPreviewFrameCallback)
        {
            m_oImageTimoutTimer.Stop();
            m_oImageTimoutTimer.Enabled=false;
            m_bRecording = false;
            MFCameraAPI.EndCapture();
            MFCameraAPI.Shutdown();
            lock (m_oSyncRoot)
            {
                ReleaseBufferImage();
            }
            MFCameraAPI.InitializePlayback(IntPtr.Zero, MarshalledLogCallback);
            MFCameraAPI.OpenFileForPlayback(m_sVideoPath);
            MFCameraAPI.GetPreviewFrame(pPreviewFrameCallback);
            MFCameraAPI.ShutdownPlayback();
        }

        /// <summary>
        /// Disposes the bitmap before freeing the memory it was built on; every caller here holds
        /// m_oSyncRoot. An image without an IntPtr Tag, such as the audio preview image, is only
        /// disposed.
        /// </summary>
        private void ReleaseBufferImage()
        {
            if (m_oBufferImage != null)
            {
                IntPtr pData = m_oBufferImage.Tag is IntPtr ? (IntPtr)m_oBufferImage.Tag : IntPtr.Zero;
                m_oBufferImage.Dispose();
                if (pData != IntPtr.Zero)
                    System.Runtime.InteropServices.Marshal.FreeCoTaskMem(pData);
            }
            m_oBufferImage = null;
        }

        public void BeginAudioPreview()
        {
            MFCameraAPI.BeginAudioPreview();
        }

        /// <summary>
        /// Unlike BeginVideoCapture, no path is kept and the frame timeout stays off.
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
        /// <summary>
        /// The meter is read into a local, so ShutdownCamera setting the field to null between the
        /// check and the call cannot cause a null call.
        /// </summary>
        private void AudioCallback(short pSample)
        {
            m_iLastAudioSample = pSample;
            if (OnAudioSample != null)
                OnAudioSample(pSample);
            MicLevelPreview oMicPreview = m_oMicPreview;
            if (oMicPreview != null)
                oMicPreview.OnAudioSample(pSample);
        }

        /// <summary>
        /// Native code calls this for each frame; the buffer is copied because the bitmap must
        /// outlive the call. Each frame restarts the enabled timeout timer, so ImageCaptureTimeout
        /// fires only after 3 seconds with no frames.
        /// </summary>
        private void ImageCallback(IntPtr pBuffer, int pStride, int pWidth, int pHeight, int pRotation)
        {
            if (m_oImageTimoutTimer.Enabled)
            {
                m_oImageTimoutTimer.Stop();
                m_oImageTimoutTimer.Start();
            }
            int nSize = Math.Abs(pStride) * pHeight;
            // Frames stay out of the preview until GetVideoInfo has set a width. The pixel format
            // comes from the stored stride and width, not from pStride and pWidth.
            if (CurrentPlayState == PlayState.Running && m_oVideoPreviewSize.Width > 0)
            {                
                IntPtr pData = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(nSize);                
                CopyMemory(pData, pBuffer, nSize);
                Bitmap oBitmap = new Bitmap(pWidth, pHeight, Math.Abs(pStride), GetPixelFormat(),  pData);
                // The Tag carries the unmanaged pointer so ReleaseBufferImage can free it after
                // disposing the bitmap.
                oBitmap.Tag = pData;
                if (m_bRequiresFlip)
                    oBitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
                oBitmap.RotateFlip(CompensationRotation);
                lock (m_oSyncRoot)
                {
                    ReleaseBufferImage();
                    m_oBufferImage = oBitmap;
                }
                if (m_oPreviewControl != null)
                    m_oPreviewControl.Invalidate();
            }
            // The snapshot copy runs whatever the play state. It uses this frame's size, so
            // m_pSnapshotBuffer, sized from GetVideoInfo, has to match it.
            lock (m_oSyncRoot)
            {
                if (m_bWaitingForImage)
                {
                    m_bWaitingForImage = false;
                    CopyMemory(m_pSnapshotBuffer, pBuffer, nSize);
                    m_ePictureReadyEvent.Set();  // release waiting thread
                }
            }
        }

        /// <summary>
        /// Reads width, height, stride and the flip flag from the running session; StartPreview
        /// calls it only after a successful start, and the preview, snapshots and pixel format all
        /// depend on these values.
        /// </summary>
        public void GetVideoInfo()
        {
            int nWidth, nHeight, nStride;
            MFCameraAPI.GetCameraConfig(out nWidth, out nHeight, out nStride, out m_bRequiresFlip);
            m_nStride = nStride;
            m_oVideoPreviewSize = new Size(nWidth, nHeight);
        }

        /// <summary>
        /// Uses TryEnter, so a paint during a frame swap is skipped instead of blocking, and any
        /// exception while drawing is swallowed. The image keeps its aspect ratio and is centred: a
        /// 640x480 frame in a 400x200 client area is drawn 266x200 at left 67, top 0.
        /// </summary>
        public void PaintBufferImage(Graphics g)
        {
            try{
                if (Monitor.TryEnter(m_oSyncRoot)){
                    try{
                        if (CurrentPlayState == PlayState.Running && m_oBufferImage != null)
                        {
                            Rectangle rrcControl = m_oPreviewControl.ClientRectangle;
                            float fRatio = m_oBufferImage.Height / (float)m_oBufferImage.Width;
                            int nWidth = rrcControl.Width;
                            int nHeight = (int)(nWidth * fRatio);
                            if (nHeight > rrcControl.Height)
                            {
                                nHeight = rrcControl.Height;
                                nWidth = (int)(nHeight / fRatio);
                            }
                            int nLeft = (rrcControl.Width - nWidth) / 2;
                            int nTop = (rrcControl.Height - nHeight) / 2;
                            g.DrawImage(m_oBufferImage, new Rectangle(nLeft, nTop, nWidth, nHeight));
                        }
                    }finally
                    {
                        Monitor.Exit(m_oSyncRoot);
                    }
                }
            }
            catch
            {
            }
        }

        public Size VideoPreviewSize
        {
            get { return m_oVideoPreviewSize; }
        }

        public int Width
        {
            get { return m_oVideoPreviewSize.Width; }
        }

        public int Height
        {
            get { return m_oVideoPreviewSize.Height; }
        }

        public bool Recording
        {
            get{return m_bRecording;}
        }

        public DateTime StartRecordTime
        {
            get { return m_oStartRecordTime; }
        }

        /// <summary>
        /// Public field, invoked from AudioCallback with every sample before the meter sees it.
        /// </summary>
        public AudioSampleHandler OnAudioSample;

        #region Marshal callbacks
        private IntPtr MarshalledImageSampleCallback = IntPtr.Zero;
        private MFCameraAPI.ImageSampleCallback DelegateImageSampleCallback;

        private IntPtr MarshalledAudioSampleCallback = IntPtr.Zero;
        private MFCameraAPI.AudioSampleCallback DelegateAudioSampleCallback;
        
        private IntPtr MarshalledLogCallback = IntPtr.Zero;
        private MFCameraAPI.LogCallback DelegateLogCallback;

        #endregion

        /// <summary>
        /// When true, ShutdownCamera runs MFCameraAPI.Shutdown on a separate thread; the
        /// constructor sets it to false.
        /// </summary>
        public bool ThreadedRelease
        {
            get;
            set;
        }
    }
}
