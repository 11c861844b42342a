using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Mirilix.Utilities.SensorAPI;
using Mirilix.Utilities.Properties;
using Timer = System.Timers.Timer;

namespace Mirilix.Utilities.MediaFoundation
{
	/// <summary>
	/// Provides access to behaviors exposes by the Media Foundation Camera API.
	/// </summary>
	/// <remarks>
	/// This class should be instantiated once per preview control, as it keeps state data specific
	/// to a specific camera and preview window.
	/// </remarks>
	public partial class MFCamera : IDisposable
	{
		private Timer timeoutTimer;
		private ManualResetEvent snapshotEvent;
		private bool snapshotRequested;
		private IntPtr snapshotBuffer;
		private Control previewControl;
		private Size videoSize;
		private Int32 stride;
		private Image previewImage;
		private Int32 deviceCount;
		private bool rearFacing;
		private bool bottomUp;
		private bool recording;
		private DateTime startRecordTime;
		private short lastAudioSample;
		private string captureFilePath;
		private int activeCameraIndex;
		private bool threadedRelease;
		private Thread releaseThread;

		/// <summary>
		/// Occurs when a debug message is logged.
		/// </summary>
		/// <param name="pLogLine">The log line.</param>
		public static event Action<string> LogMessage;

		/// <summary>
		/// Occurs when the designated time period elapses without receipt of a live image frame.
		/// </summary>
		public event Action ImageCaptureTimeout;

		/// <summary>
		/// Gets or sets the device's physical orientation.
		/// </summary>
		public DeviceOrientation Rotation
		{
			get { return orientation; }
			set { orientation = value; }
		}
		private DeviceOrientation orientation;

		/// <summary>
		/// Gets or sets the image capture resolution.
		/// </summary>
		public CameraResolution Resolution
		{
			get { return resolution; }
			set { resolution = value; }
		}
		private CameraResolution resolution;

		/// <summary>
		/// Gets the dimension of incoming preview video frames.
		/// </summary>
		public Size VideoPreviewSize
		{
			get { return videoSize; }
		}

		private FrameSink Sink
		{
			get { return gf; }
			set { gf = value; }
		}

		/// <summary>
		/// Gets or sets the zero-based index of the active camera device.
		/// </summary>
		/// <value>A zero-based index indicating which webcam to use for capture.</value>
		/// <remarks>
		/// By convention, index zero is typically the primary webcam,
		/// and index one the secondary.
		/// </remarks>
		public int ActiveCameraIndex
		{
			get { return activeCameraIndex; }
			set { activeCameraIndex = value; }
		}

		/// <summary>
		/// Sets whether the image should be flipped (mirrored) when presented in portrait mode.
		/// </summary>
		public bool FlipOnPortrait
		{
			set { flipOnPortrait = value; }
		}

		// True if flipped portrait mode is preferred.
		private bool flipOnPortrait;

		/// <summary>
		/// Gets a value indicating whether the camera is currently capturing/recording media.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if recording; otherwise, <c>false</c>.
		/// </value>
		public bool Recording
		{
			get { return recording; }
		}

		/// <summary>
		/// Gets the date and time of the beginning of recording.
		/// </summary>
		public DateTime StartRecordTime
		{
			get { return startRecordTime; }
		}

		/// <summary>
		/// Gets or sets whether the camera is shut down on a separate thread.
		/// </summary>
		public bool ThreadedRelease
		{
			get { return threadedRelease; }
			set { threadedRelease = value; }
		}

		/// <summary>
		/// Called for each incoming audio sample.
		/// </summary>
		public AudioSampleHandler OnAudioSample;

		private object imageLock;
		private IntPtr imageCallbackPtr;
		private MFCameraAPI.ImageSampleCallback imageCallback;
		private IntPtr audioCallbackPtr;
		private MFCameraAPI.AudioSampleCallback audioCallback;
		private IntPtr logCallbackPtr;
		private MFCameraAPI.LogCallback logCallback;
		private MicLevelPreview micLevelPreview;
		private float peakValue;
		private object peakLock;
		private bool audioOnly;

		/// <summary>
		/// Initializes a new instance of the <see cref="MFCamera"/> class for the specified window
		/// handle and using the specified camera device name.
		/// </summary>
		/// <param name="pPreviewControl">A control that will display the webcam preview.</param>
		/// <param name="pCameraName">Name of the camera device to use for image/video capture.</param>
		public MFCamera(Control pPreviewControl, string pCameraName)
		{
            snapshotBuffer = IntPtr.Zero;
            videoSize = Size.Empty;
            rearFacing = true;
			imageLock = new object();
            peakLock = new object();
			previewControl = pPreviewControl;

			// If the name is not found, the first camera is used.
			Int32 cameraIndex; // out parameter, value will fall back to zero
			if (MFCameraAPI.FindCameraByName(pCameraName, out cameraIndex))
			{
				ActiveCameraIndex = cameraIndex;
			}
			else
			{
				ActiveCameraIndex = 0;
			}
			Sink = FrameSink.None;

			timeoutTimer = new Timer();
			// video preview timeout: 3000 ms
			timeoutTimer.Interval = 3000;
			timeoutTimer.Enabled = false;
			timeoutTimer.Elapsed += timeoutTimer_Elapsed;
			ThreadedRelease = false;
		}

        void timeoutTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // The timer is stopped before raising the event, so each started capture reports a
            // timeout at most once.
            timeoutTimer.Stop();

            OnImageCaptureTimeout();
        }

		private void OnImageCaptureTimeout()
		{
			// The handler is copied to a local first, so an unsubscribe on another thread cannot
			// null it between the check and the call.
			Action d = ImageCaptureTimeout;
			if (d != null)
			{
				d();
			}
		}

		/// <summary>
		/// Gets a value indicating whether at least one webcam device is accessible.
		/// </summary>
		/// <returns>True if at least one webcam device was detected.</returns>
		public static bool CameraDeviceExists
		{
			get { return MFCameraAPI.CameraDeviceExists; }
		}

		/// <summary>
		/// Gets the number of webcam devices connected.
		/// </summary>
		/// <value>The camera device count.</value>
		public static int CameraDeviceCount
		{
			get { return MFCameraAPI.CameraDeviceCount; }
		}

		/// <summary>
		/// Gets or sets the camera device name.
		/// </summary>
		public string CameraDeviceName
		{
			get { return MFCameraAPI.GetCameraName(ActiveCameraIndex); }
			set
			{
				Int32 cameraIndex;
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

		/// <summary>
		/// Gets the most recently received audio sample.
		/// </summary>
		public short LastAudioSample
		{
			get { return lastAudioSample; }
		}

		/// <summary>
		/// Increments the camera device index and starts preview
		/// </summary>
		/// <returns></returns>
		public MFCameraAPI.BBMFError NextCamera()
		{
			if (CameraDeviceCount > 0)
			{
				++ActiveCameraIndex;
				return StartPreview(audioOnly);
			}
			else
			{
				return MFCameraAPI.BBMFError.NoDevicesFound;
			}
		}
		
		/// <summary>
		/// Gets the range of zoom for the device.
		/// </summary>
		/// <param name="pMinZoom">The min zoom.</param>
		/// <param name="pMaxZoom">The max zoom.</param>
		/// <returns></returns>
		public bool GetZoomRange(out Int64 pMinZoom, out Int64 pMaxZoom)
		{
			pMinZoom = 0;
			pMaxZoom = 0;
			return MFCameraAPI.GetZoomRange(out pMinZoom, out pMaxZoom);
		}

		/// <summary>
		/// Gets or sets the current zoom level.
		/// </summary>
		/// <value>The current zoom.</value>
		public int Zoom
		{
            get { return (int)MFCameraAPI.GetZoom(); }
			set { MFCameraAPI.SetZoom(value); }
		}

		/// <summary>
		/// Gets or sets the mic level.
		/// </summary>
		public Single MicLevel
		{
			get { return MFCameraAPI.GetMicVolume(); }
			set { MFCameraAPI.SetMicVolume(value); }
		}


		public bool MicMuted
		{
			get { return MFCameraAPI.GetMicMute(); }
			set { MFCameraAPI.SetMicMute(value); }
		}

		#region Private Methods

		private Int32 MaxImageWidth
		{
			get
			{
				switch (resolution)
				{
					case CameraResolution.High:
						return 1280;
					case CameraResolution.Medium:
						return 640;
					default:
						return 320;
				}
			}
		}

		private RotateFlipType ImageRotation
		{
			get
			{
				switch (orientation)
				{
					case DeviceOrientation.Orientation_90:
						// Front and rear cameras turn the opposite way for 90 and 270 degrees, so
						// rearFacing swaps the two rotations. A 180-degree turn is the same for
						// both.
						return rearFacing == true ? RotateFlipType.Rotate270FlipNone : RotateFlipType.Rotate90FlipNone;
					case DeviceOrientation.Orientation_180:
						return RotateFlipType.Rotate180FlipNone;
					case DeviceOrientation.Orientation_270:
						return rearFacing == true ? RotateFlipType.Rotate90FlipNone : RotateFlipType.Rotate270FlipNone;
					default:
						return RotateFlipType.RotateNoneFlipNone;
				}
			}
		}

		private Int32 RotationAngle
		{
			get
			{
				switch (ImageRotation)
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

		private MFCameraAPI.BBMFError StartCamera(bool a)
		{
			// The device count is read again here because cameras may have been unplugged. An
			// index past the end falls back to camera zero.
			int count = MFCameraAPI.CameraDeviceCount; // just check them again in case anything changed
			if (ActiveCameraIndex >= count)
			{
				ActiveCameraIndex = 0;
			}

			// Audio-only capture may go ahead with no camera present.
			if (count > 0 || a)
			{
				deviceCount = count;

				try
				{
					// don't query the device name when starting audio capture because querying for it causes buffer underflows
					String friendlyName;
					if (a == false)
					{
						friendlyName = MFCameraAPI.GetCameraName(ActiveCameraIndex);

						if (friendlyName == null)
							friendlyName = "";

						if (friendlyName.ToLower().Contains(LookupStrings.DecodeString("ᓏᓛᓘᓗᓝ")))
						{
							rearFacing = true;
						}
						else if (friendlyName.ToLower().Contains(LookupStrings.DecodeString("ᓛᓎᓊᓛ")))
						{
							rearFacing = false;
						}
						else
						{
							// If the name gives no hint, a lone camera or index zero counts as
							// rear-facing, and any higher index counts as front-facing.
							if (deviceCount == 1)
							{
								// assume single connected device is rear-facing
								rearFacing = true;
							}
							else if (ActiveCameraIndex > 0)
							{
								rearFacing = false;
							}
							else
							{
								rearFacing = true;
							}
						}

						if (flipOnPortrait)
						{
							// FlipOnPortrait inverts whichever facing was detected, which swaps
							// the 90 and 270 degree rotations.
							rearFacing = !rearFacing;
						}
					}
					else
					{
						previewImage = Resources.ᐂ();
						previewControl.Invalidate();
					}

					MFCameraAPI.BBMFError error = StartupDevice(!a);
					// Negative codes are failures. The half-started device is released before the
					// code is returned.
					if (error < 0)
					{
						ReleaseCamera();
						return error;
					}
					// The sink switches to preview only after a successful start.
					Sink = FrameSink.Preview;

					return MFCameraAPI.BBMFError.OK;
				}
				catch
				{
					ReleaseCamera();
					return MFCameraAPI.BBMFError.Failed;
				}
			}
			else
			{
				return MFCameraAPI.BBMFError.NoDevicesFound;
			}
		}

		/// <summary>
		/// Releases all resources used by the camera and preview control, including the preview control.
		/// </summary>
		public void Dispose()
		{
			StopPreview();

			if (snapshotEvent != null)
			{
				snapshotEvent.Close();
			}
		}

		private MFCameraAPI.BBMFError StartupDevice(bool a)
		{
			if (this.imageCallbackPtr == IntPtr.Zero)
			{
				// The delegate is kept in a field so the garbage collector cannot reclaim it while
				// native code still holds the function pointer made from it. Only the pointer goes
				// to native code, so nothing else keeps the delegate alive.
				this.imageCallback = new MFCameraAPI.ImageSampleCallback(this.ᐁ);
				this.imageCallbackPtr = Marshal.GetFunctionPointerForDelegate(this.imageCallback);
			}

			// Each callback is created once and reused while its pointer is non-zero, so
			// restarting does not hand native code a new pointer.
			if (this.audioCallbackPtr == IntPtr.Zero)
			{
				this.audioCallback = new MFCameraAPI.AudioSampleCallback(this.OnAudioSampleReceived);
				this.audioCallbackPtr = Marshal.GetFunctionPointerForDelegate(this.audioCallback);
			}

			if (this.logCallbackPtr == IntPtr.Zero)
			{
				this.logCallback = new MFCameraAPI.LogCallback(this.OnLog);
				this.logCallbackPtr = Marshal.GetFunctionPointerForDelegate(this.logCallback);
			}

			// Audio-only startup passes -1 as the device index instead of a camera index. Rotation
			// and width limit are fixed here, so changing orientation or resolution takes effect
			// only on the next start.
			if (releaseThread != null)
			{
				releaseThread.Join();
			}
			Int32 result = (Int32)MFCameraAPI.Startup(this.imageCallbackPtr, this.audioCallbackPtr, this.logCallbackPtr, a ? ActiveCameraIndex : -1, RotationAngle, MaxImageWidth);
			return (MFCameraAPI.BBMFError)result;
		}

		private void OnLog(String a)
		{
			Action<String> d = LogMessage;
			if (d != null)
			{
				d(a);
			}
		}

		private void ReleaseCamera()
		{
			if (micLevelPreview != null)
			{
				micLevelPreview.DisposeTimer();
				micLevelPreview = null;
			}

			if (ThreadedRelease)
			{
				// With ThreadedRelease set, Shutdown runs on a new thread and this method returns
				// without waiting for it.
				Thread previous = releaseThread;
				object[] keepAlive = { imageCallback, audioCallback };
				releaseThread = new Thread(() =>
				{
					if (previous != null)
					{
						previous.Join();
					}
					MFCameraAPI.Shutdown();
					GC.KeepAlive(keepAlive);
				});
				releaseThread.Start();
			}
			else
			{
				MFCameraAPI.Shutdown();
			}

			// Callback references are dropped only after Shutdown has been requested, so native
			// code stops calling back before the delegates become collectable.
			if (imageCallbackPtr != IntPtr.Zero)
			{
				imageCallback = null;
				imageCallbackPtr = IntPtr.Zero;
			}

			if (audioCallbackPtr != IntPtr.Zero)
			{
				audioCallback = null;
				audioCallbackPtr = IntPtr.Zero;
			}
		}
		/// <summary>
		/// Gets the peak to peak amplitude of the most recent audio analysis window.
		/// </summary>
		/// <returns>
		/// A Single value that ranges from 0.0 to 32768.0 and
		/// represents the peak amplitude.
		/// </returns>
		public Single GetLatestP2PRatio()
		{
			lock (peakLock)
			{
				var temp = peakValue;
				// Each read returns the held peak and then decays it by 20%. With no louder sample
				// in between, successive reads give 1000, 800, 640.
				peakValue *= 0.8f;

				return temp;
			}
		}

		#endregion // Private Methods

		#region Public Methods

		/// <summary>
		/// Starts the camera preview using the captured device.
		/// </summary>
		/// <param name="pAudioOnly">if set to <c>true</c> [p audio only].</param>
		/// <returns>MFCameraAPI.BBMFError.OK on success</returns>
		public MFCameraAPI.BBMFError StartPreview(bool pAudioOnly)
		{
			// Any running session is stopped first, so starting twice does not leave a second
			// native session or a second mic-level preview.
			StopPreview();
			audioOnly = pAudioOnly;

			if (snapshotEvent == null)
			{
				snapshotEvent = new ManualResetEvent(false);
			}

			micLevelPreview = new MicLevelPreview();
			micLevelPreview.NewPeakToPeakValue += OnNewPeakToPeakValue;

            MFCameraAPI.BBMFError error = StartCamera(pAudioOnly);
            // Frame size and stride are read only after a successful start. TakeSnapshot and
            // GetPixelFormat depend on these values.
            if (error == 0)
            {
                GetVideoInfo();
            }
            return error;
		}

		void OnNewPeakToPeakValue(float a)
		{
			lock (peakLock)
			{
				// Keeps the largest peak seen since the last read, so short spikes are not lost
				// between reads.
				if (peakValue < a)
					peakValue = a;
			}

		    if (previewControl != null)
			{
				previewControl.Invalidate();
			}
		}

		/// <summary>
		/// Takes the snapshot.
		/// </summary>
		/// <returns></returns>
		public Image TakeSnapshot()
		{
			// Reset before the request is raised, so an earlier signal cannot end this wait at
			// once.
			snapshotEvent.Reset();

			// The buffer must hold every row. Stride may be reported negative, so its absolute
			// value is used. For example, 640x480 at 24 bpp gives a stride of 1920 and a buffer of
			// 1920 * 480 = 921600 bytes.
			snapshotBuffer = Marshal.AllocCoTaskMem(Math.Abs(stride) * videoSize.Height);

			// The request flag is raised only after the buffer exists, so a frame that sees the
			// flag always has somewhere to copy to.
			snapshotRequested = true;

		    // Waits up to 9 seconds for a frame and returns null if none arrives.
		    if (!snapshotEvent.WaitOne(9000, false))
		    {
		        lock (imageLock)
		        {
		            snapshotRequested = false;
		            Marshal.FreeCoTaskMem(snapshotBuffer);
		        }
		        return null;
		    }

		    Bitmap image;
			lock (imageLock)
			{
                // The preview image is released under the same lock used by the frame path, so the
                // two never touch it at once.
                ReleasePreviewImage();
            }
            image = new Bitmap(videoSize.Width, videoSize.Height, Math.Abs(stride), GetPixelFormat(), snapshotBuffer);

            if (bottomUp == true)
            {
                // Rotate180FlipX is the same as a vertical flip. It puts rows from a bottom-up
                // frame into top-down order before the orientation rotation is applied.
                image.RotateFlip(RotateFlipType.Rotate180FlipX);
            }

            image.RotateFlip(ImageRotation);

			if (videoSize.Width > MaxImageWidth)
			{
				// Keeps the aspect ratio when scaling down. For example, 1280x720 at Medium
				// resolution becomes 640 wide and (int)(640 * 0.5625) = 360 high.
				float aspectRatio = (float)image.Height / image.Width;
				var width = MaxImageWidth;
				var height = (int)(width * aspectRatio);
				var resizedImage = new Bitmap(width, height);
				
				// carry over the bitmap resolution info
				resizedImage.SetResolution(image.HorizontalResolution, image.VerticalResolution);
				using (var graphics = Graphics.FromImage(resizedImage))
				{
					graphics.CompositingQuality = CompositingQuality.HighQuality;
					graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
					graphics.SmoothingMode = SmoothingMode.HighQuality;
					
					graphics.DrawImage(image, 0, 0, width, height);
				}
				
				// dispose of the source bitmap
				image.Dispose();				
				Marshal.FreeCoTaskMem(snapshotBuffer);
				return resizedImage;
			}

		    var copy = new Bitmap(image);
		    image.Dispose();
		    Marshal.FreeCoTaskMem(snapshotBuffer);
		    return copy;
		}

		private PixelFormat GetPixelFormat()
		{
			PixelFormat pixelFormat;
			// Bytes per pixel is the row length divided by width. For example, 1920 / 640 = 3
			// gives 24 bpp and 2560 / 640 = 4 gives 32 bpp. Any other ratio falls back to 24 bpp.
			switch (Math.Abs(stride) / videoSize.Width)
			{
				case 3:
					pixelFormat = PixelFormat.Format24bppRgb;
					break;
				case 4:
					pixelFormat = PixelFormat.Format32bppRgb;
					break;
				default:
					pixelFormat = PixelFormat.Format24bppRgb;
					break;
			}

			return pixelFormat;
		}

		/// <summary>
		/// Starts a video captures stream to a file.
		/// </summary>
		/// <param name="pFilePath">The file path for the video destination.</param>
		public void BeginVideoCapture(string pFilePath)
		{
			captureFilePath = pFilePath;

			MFCameraAPI.BeginCapture(pFilePath);
			recording = true;
			startRecordTime = DateTime.Now;
			// The 3000 ms timer starts with recording and is stopped in EndVideoCapture.
			timeoutTimer.Enabled = true;
			timeoutTimer.Start();
		}

		/// <summary>
		/// Ends an active video capture.
		/// </summary>
		public void EndVideoCapture(IntPtr pPreviewFrameCallback)
		{
			timeoutTimer.Stop();
			timeoutTimer.Enabled = false;

			recording = false;

			MFCameraAPI.EndCapture();

			// shut down capture mode and get a preview frame of the recording
			MFCameraAPI.Shutdown();
			lock (imageLock)
			{
                ReleasePreviewImage();
            }
			MFCameraAPI.InitializePlayback(IntPtr.Zero, logCallbackPtr);
			MFCameraAPI.OpenFileForPlayback(captureFilePath);
			MFCameraAPI.GetPreviewFrame(pPreviewFrameCallback);
			MFCameraAPI.ShutdownPlayback();
		}

        private void ReleasePreviewImage()
        {
            if (previewImage != null)
            {
                // The preview image's Tag carries the CoTaskMem block that backs its pixels. That
                // block is freed only after Dispose, because the bitmap may still point into it.
                IntPtr sampleMemory = previewImage.Tag is IntPtr ? (IntPtr)previewImage.Tag : IntPtr.Zero;
                previewImage.Dispose();

                if (sampleMemory != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(sampleMemory);
                }
            }

            previewImage = null;
        }

		/// <summary>
		/// Starts audio preview.
		/// </summary>
		public void BeginAudioPreview()
		{
			MFCameraAPI.BeginAudioPreview();
		}

		/// <summary>
		/// Sets up audio capture and initializes stream.
		/// </summary>
		/// <param name="pFilePath">The file path for audio capture related activity.</param>
		public void BeginAudioCapture(string pFilePath)
		{
			MFCameraAPI.BeginCapture(pFilePath);
			recording = true;
			startRecordTime = DateTime.Now;
		}

		/// <summary>
		/// Ends audio capture session.
		/// </summary>
		public void EndAudioCapture()
		{
			recording = false;
			MFCameraAPI.EndCapture();
		}

		private void OnAudioSampleReceived(short a)
		{
			// This runs on the native audio callback, so subscribers and the mic-level preview are
			// called from that thread.
			lastAudioSample = a;

			AudioSampleHandler d = OnAudioSample;
			if (d != null)
			{
				d(a);
			}

			MicLevelPreview preview = micLevelPreview;
			if (preview != null)
			{
				preview.OnAudioSample(a);
			}
		}

        /// <summary>
        /// Call after a preview video stream has been started/restarted, and will update all video information.
        /// </summary>
        public void GetVideoInfo()
        {
            Int32 width;
            Int32 height;
            Int32 frameStride;
            MFCameraAPI.GetCameraConfig(out width, out height, out frameStride, out bottomUp);
            stride = frameStride;
            videoSize = new Size(width, height);
        }

        /// <summary>
		/// Gets the width of the active camera's viewable or streamed area.
		/// </summary>
		public Int32 Width
		{
			get { return videoSize.Width; }
		}

		/// <summary>
		/// Gets the height of the active camera's viewable or streamed area.
		/// </summary>
		public Int32 Height
		{
			get { return videoSize.Height; }
		}

        [DllImport("Kernel32.dll", EntryPoint = "RtlMoveMemory")]
        private static extern void MoveMemory(IntPtr destination, IntPtr source, [MarshalAs(UnmanagedType.U4)] int length);

		#endregion // Public Methods
	}
}
