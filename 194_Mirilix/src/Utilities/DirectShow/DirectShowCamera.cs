/*
 * Wraps a DirectShow capture graph around one video input device and turns its frames into a
 * preview drawn in a WinForms control and into on-demand snapshots. StartPreview builds the graph
 * in a fixed order: pick the device, pick a capture format no wider than the Resolution cap, force
 * a sample grabber to RGB24, render the preview pin through it, park the graph's own video window
 * at 1x1 pixel inside the control, then run. For each frame the grabber calls BufferCB. While
 * Running, BufferCB copies the pixels into a Bitmap, flips and rotates it, and swaps it into the
 * shared current preview image. It then invalidates the control, so the Paint handler draws that
 * image scaled and centered. TakeSnapshot reuses the same callback through a flag, a native buffer
 * and a reset event. StopPreview, Dispose and any failure inside StartPreview release the COM
 * objects held in fields through FreeDirectShow.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Mirilix.Utilities.SensorAPI;

namespace Mirilix.Utilities.DirectShow
{
    /// <summary>
    /// Interop bridge to wrap Directshow as a camera device.
    /// </summary>
    public class DirectShowCamera : ISampleGrabberCB, IDisposable
    {

        /// <summary>
        /// Kernel32's RtlMoveMemory copies length raw bytes from source to destination. BufferCB
        /// uses it to lift each frame out of the grabber's buffer, whose memory is only valid
        /// during the callback.
        /// </summary>
        [DllImport("Kernel32.dll", EntryPoint = "RtlMoveMemory", SetLastError = false)]
        private static extern void CopyMemory(IntPtr destination, IntPtr source,
                                              [MarshalAs(UnmanagedType.U4)] int length);
        #region Public Interface

        /// <summary>
        /// Each level caps the capture and snapshot width through originalWidth: Low 320, Medium
        /// 640, High 1280 pixels; any other value falls back to 320.
        /// </summary>
        public enum CameraResolution
        {
            Low = 0,
            Medium = 1,
            High = 2
        }

        /// <summary>
        /// Running is set only after the graph's Run call succeeds in StartPreview. BufferCB builds
        /// preview frames and the Paint handler draws only while the state is Running.
        /// </summary>
        public enum PlayState
        {
            Stopped,
            Running
        }

        /// <summary>
        /// Sets the user-defined rotation.
        /// </summary>
        public DeviceOrientation Rotation
        {
            set
            {
                // No frame is rotated here. rotationFlip reads this value again for every frame in
                // BufferCB and in TakeSnapshot, so a change applies from the next frame onward.
                _deviceRotation = value;
            }
            get
            {
                return _deviceRotation;
            }
        }

        /// <summary>
        /// Sets the use-defined Camera Resolution.
        /// </summary>
        public CameraResolution Resolution
        {
            set
            {
                // Read through originalWidth when StartPreview picks a capture format and when
                // TakeSnapshot decides whether to downscale, so a change needs a new StartPreview
                // to alter the captured format.
                _resolution = value;
            }
            get
            {
                return _resolution;
            }
        }

        public PlayState CurrentPlayState
        {
            set
            {
                _playState = value;
            }
            get
            {
                return _playState;
            }
        }

        public int ActiveCameraIndex
        {
            set
            {
                // No range check is made here; StartPreview resets an index at or past the device
                // count to 0 before using it.
                _activeCameraIndex = value;
            }
            get
            {
                return _activeCameraIndex;
            }
        }

        public bool FlipOnPortrait
        {
            set
            {
                // Read only in StartPreview, where true inverts whichever rotation-reversal
                // default was chosen for the device; it has no effect until the next StartPreview.
                _flipOnPortrait = value;
            }
        }

        public Control PreviewControl
        {
            set
            {
                _previewControl = value;
            }
            get
            {
                return _previewControl;
            }
        }

        public static bool CameraDeviceExists
        {
            get
            {
                // Each call enumerates the system's video input devices afresh; the result is not
                // cached.
                return (DirectShowDevice.GetDevices(FilterCategory.VideoInputDevice).Count > 0);
            }
        }

        public static int CameraDeviceCount
        {
            get
            {
                return DirectShowDevice.GetDevices(FilterCategory.VideoInputDevice).Count;
            }
        }

        public string CameraDeviceName
        {
            get
            {
                List<DirectShowDevice> amariDevices = DirectShowDevice.GetDevices(FilterCategory.VideoInputDevice);

                // With no devices the name is an empty string. An index past the end falls back to
                // device 0, e.g. index 3 with two devices returns the first device's name.
                if (amariDevices.Count == 0)
                {
                    return "";
                }
                else
                {
                    return amariDevices.Count > ActiveCameraIndex ?
                        amariDevices[ActiveCameraIndex].Name : amariDevices[0].Name;
                }
            }

            set
            {
                int deviceIndex;
                // Only the index changes; the running graph keeps its device until StartPreview is
                // called again. An unknown name selects index 0.
                DirectShowDevice amariDevice = DirectShowDevice.FindCameraDeviceByName(value, out deviceIndex);

                if (amariDevice != null)
                {
                    ActiveCameraIndex = deviceIndex;
                }
                else
                {
                    ActiveCameraIndex = 0;
                }
            }
        }

        /// <summary>
        /// Proceed to the next camera device (if any) and start playing from it.
        /// </summary>
        public void NextCamera()
        {
            List<DirectShowDevice> amariDevices = DirectShowDevice.GetDevices(FilterCategory.VideoInputDevice);

            if (amariDevices.Count > 0)
            {
                // The index may pass the last device here. StartPreview then wraps it back to 0,
                // so repeated calls cycle through all devices.
                ActiveCameraIndex = ActiveCameraIndex + 1;

                StartPreview();
            }
        }

        /// <summary>
        /// Gets the Zoom Range of the currently active camera.
        /// </summary>
        /// <param name="pMinZoom">min zoom</param>
        /// <param name="pMaxZoom">max zoom</param>
        /// <returns>True if the zoom range was retrieved successfully; false otherwise.</returns>
        public bool GetZoomRange(out int pMinZoom, out int pMaxZoom)
        {
            // Both outputs start at 0, so callers see 0..0 when no camera control interface
            // exists; the method returns true only when GetRange reports S_OK.
            pMinZoom = 0;
            pMaxZoom = 0;

            CameraControlFlags defaultFlags;
            int step;
            int defaultValue;

            if (
                _cameraControl != null &&
                _cameraControl.GetRange(
                    CameraControlProperty.Zoom,
                    out pMinZoom,
                    out pMaxZoom,
                    out step,
                    out defaultValue,
                    out defaultFlags
                ) == (int)HResult.S_OK
            )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Set or get a zoom from current active camera.
        /// </summary>
        public int Zoom
        {
            set
            {
                int minZoom;
                int maxZoom;
                int step;
                int defaultValue;
                CameraControlFlags defaultFlags;

                // Does nothing when the device offers no camera control or the range query fails;
                // the step and default values are read but not used.
                if (
                    _cameraControl != null &&
                    _cameraControl.GetRange(
                        CameraControlProperty.Zoom,
                        out minZoom,
                        out maxZoom,
                        out step,
                        out defaultValue,
                        out defaultFlags
                    ) == (int)HResult.S_OK
                )
                {
                    int intValue = value;

                    // Clamps the request into the device range, e.g. range 100..400: 50 becomes
                    // 100 and 500 becomes 400.
                    if (intValue < minZoom)
                    {
                        intValue = minZoom;
                    }

                    if (intValue > maxZoom)
                    {
                        intValue = maxZoom;
                    }

                    // Manual makes the device hold this fixed value instead of adjusting zoom
                    // itself.
                    _cameraControl.Set(CameraControlProperty.Zoom, intValue, CameraControlFlags.Manual);
                }
            }

            get
            {
                int currentValue;
                CameraControlFlags flags;

                // Returns 0 when the value can't be read. 0 may also be a real zoom value, so
                // callers can't tell the two apart from the result alone.
                if (
                    _cameraControl != null &&
                    _cameraControl.Get(
                        CameraControlProperty.Zoom,
                        out currentValue,
                        out flags
                    ) == (int)HResult.S_OK
                )
                {
                    return currentValue;
                }

                return 0;
            }
        }
        #endregion Public Interface

        #region Members
        /// <summary>
        /// Signalled by BufferCB once it has copied a frame for TakeSnapshot. StartPreview creates
        /// a new event on each call, so it is null until the first StartPreview.
        /// </summary>
        private ManualResetEvent _sampleProcessed;
        /// <summary>
        /// Handshake flag: TakeSnapshot sets it after allocating _sampleBuffer, and BufferCB clears
        /// it on the next frame so exactly one frame is copied.
        /// </summary>
        private bool _needOneSample;
        private Boolean _flipOnPortrait;
        /// <summary>
        /// Native buffer that TakeSnapshot sizes as stride × height and BufferCB fills; the
        /// snapshot Bitmap is built directly over this memory.
        /// </summary>
        private IntPtr _sampleBuffer = IntPtr.Zero;
        private Control _previewControl;
        /// <summary>
        /// Empty until SetResolution picks a format. While it is empty, ResizePreviewWindow skips
        /// reading the connected format, and BufferCB uses it as the frame width and height.
        /// </summary>
        private Size _lastProcessedSampleSize = Size.Empty;
        /// <summary>
        /// Holds bytes per row, not pixels: width × bytes per pixel, e.g. 640 × 3 = 1920 for RGB24.
        /// BufferCB uses it as the Bitmap stride and to size its copy.
        /// </summary>
        private int _originalImageWidth;
        /// <summary>
        /// Latest rotated frame, replaced and disposed by BufferCB and drawn by the Paint handler;
        /// TakeSnapshot disposes it and sets it to null.
        /// </summary>
        private Image _currentPreviewImage;
        private int _deviceCount;

        /// <summary>
        /// DirectShow members.
        /// </summary>
        private IFilterGraph2 _graphBuilder;
        private ICaptureGraphBuilder2 _captureGraphBuilder;
        private IMediaControl _mediaControl;
        private IVideoWindow _videoWindow;
        private ISampleGrabber _sampleGrabber;
        private IAMCameraControl _cameraControl;
        private CameraResolution _resolution;
        private IBaseFilter _videoCaptureFilter;
        private DeviceOrientation _deviceRotation;

        /// <summary>
        /// Flag if device orientation is reversed.
        /// This reverses the rotation image flips (might only be an issue with surface sensor).
        /// </summary>
        private bool _isRotationReversed = true;

        private PlayState _playState;
        private int _activeCameraIndex;
        #endregion Members

        #region Methods
        /// <summary>
        /// Hooks the control's Paint event and chooses the device index by name, falling back to 0.
        /// No graph is built until StartPreview is called.
        /// </summary>
        public DirectShowCamera(Control pPreviewControl, String pCameraName)
        {
            _previewControl = pPreviewControl;
            _previewControl.Paint += new PaintEventHandler(_previewPanel_Paint);

            // Find Device by Name
            int deviceIndex;
            DirectShowDevice amariDevice = DirectShowDevice.FindCameraDeviceByName(pCameraName, out deviceIndex);

            if (amariDevice != null)
            {
                ActiveCameraIndex = deviceIndex;
            }
            else
            {
                ActiveCameraIndex = 0;
            }

            CurrentPlayState = PlayState.Stopped;
        }

        /// <summary>
        /// Starts the preview.
        /// </summary>
        public void StartPreview()
        {
            // Tearing down first lets StartPreview restart the graph, e.g. after NextCamera or a
            // device change, without two graphs owning the same device.
            StopPreview();
            _sampleProcessed = new ManualResetEvent(false);

            if (_previewControl != null)
            {
                // Obtain capture devices registered in the system.
                List<DirectShowDevice> amariDevices = DirectShowDevice.GetDevices(FilterCategory.VideoInputDevice);

                // But device index might overreach -> correct it once again.
                if (ActiveCameraIndex >= amariDevices.Count)
                {
                    // Wraps an out-of-range index, including one pushed past the end by
                    // NextCamera, back to the first device.
                    ActiveCameraIndex = 0;
                }

                if (amariDevices.Count > 0)
                {
                    // Remember all devices avaliable
                    _deviceCount = amariDevices.Count;

                    // Init the members.
                    InitDirectShow();

                    // Obtain the active device.
                    DirectShowDevice amariDevice = amariDevices[ActiveCameraIndex];

                    // Set the device as the video source.
                    _videoCaptureFilter = null;

                    // Any exception from the graph setup lands in the catch below. The state then
                    // stays Stopped, because StopPreview already set it and Running is assigned
                    // only at the end.
                    try
                    {
                        Marshal.ThrowExceptionForHR(
                            _captureGraphBuilder.SetFiltergraph(_graphBuilder as IGraphBuilder)
                        );

                        _graphBuilder.AddSourceFilterForMoniker(
                            amariDevice.Moniker,
                            null, 
                            amariDevice.Name, 
                            out _videoCaptureFilter
                        );

                        // Set boolean device control defaults
                        if (amariDevice.Name.ToLower().Contains("microsoft surface"))
                        {
                            _isRotationReversed = true;
                        }
                        else if (amariDevice.Name.ToLower().Contains("microsoft lifecam"))
                        {
                            _isRotationReversed = false;
                        }
                        else
                        {
                            // Fallback for devices that match neither name check: a lone camera or
                            // the first of several gets reversed rotation, and any later camera
                            // gets normal rotation.
                            if (_deviceCount == 1)
                            {
                                _isRotationReversed = true;
                            }
                            else if (ActiveCameraIndex > 0)
                            {
                                _isRotationReversed = false;
                            }
                            else
                            {
                                _isRotationReversed = true;
                            }
                        }

                        // Applied after the per-device default, so FlipOnPortrait always inverts
                        // whatever was chosen above.
                        if (_flipOnPortrait)
                        {
                            _isRotationReversed = !_isRotationReversed;
                        }

                        // try and get an IAMCameraControl from the device
                        try
                        {
                            // The as-cast queries the filter for the camera control interface and
                            // yields null when the device lacks it. Zoom and GetZoomRange then
                            // fall back to their defaults.
                            _cameraControl = _videoCaptureFilter as IAMCameraControl;
                        }
                        catch
                        {
                            _cameraControl = null;
                        }

                        // Let the sampleGrabber set the media & resolution
                        SetResolution(_captureGraphBuilder, _videoCaptureFilter);
                        // The format must be set on the capture pin and the grabber's media type
                        // before RenderStream connects them. Otherwise the grabber could connect
                        // with a format other than RGB24, which BufferCB assumes.
                        SetConfigParams(_sampleGrabber);

                        // Add the Sample Grabber into filter chain
                        IBaseFilter baseGrabFlt = _sampleGrabber as IBaseFilter;

                        _graphBuilder.AddFilter(baseGrabFlt, "Sample Filter");

                        // Have to wait a bit or else render stream fails.
                        Thread.Sleep(200);

                        // Connects the capture filter's preview pin through the grabber to a
                        // renderer that the builder picks. Only after this does the grabber have a
                        // connected media type for ResizePreviewWindow to read.
                        Marshal.ThrowExceptionForHR(
                            _captureGraphBuilder.RenderStream(
                                PinCategory.Preview,
                                MediaType.Video,
                                _videoCaptureFilter,
                                baseGrabFlt,
                                null
                            )
                        );

                        // Bind Video Window to Display
                        WireVideoWindow();

                        // Play the graph!
                        Marshal.ThrowExceptionForHR(_mediaControl.Run());

                        // Set only after Run succeeds, so BufferCB ignores frames that arrive
                        // earlier except for a pending snapshot.
                        CurrentPlayState = PlayState.Running;
                    }
                    catch
                    {
                        // Releases whatever part of the graph was built so a later StartPreview
                        // starts clean.
                        FreeDirectShow();
                    }
                }
            }

            // Runs even when no graph was built; it returns at once in that case because the video
            // window is null.
            ResizePreviewWindow();
        }

        /// <summary>
        /// Stops the preview.
        /// </summary>
        public void StopPreview()
        {
            // Only a running graph is stopped and detached; FreeDirectShow below still runs in
            // every case, so a half-built graph is also released.
            if (CurrentPlayState == PlayState.Running)
            {
                CurrentPlayState = PlayState.Stopped;

                // Stop the graph
                if (_mediaControl != null)
                {
                    // StopWhenReady lets the filters finish their current frame before stopping.
                    _mediaControl.StopWhenReady();
                }

                if (_videoWindow != null)
                {
                    _videoWindow.put_Visible(OABool.False);
                    // Clearing the owner detaches the graph's window from the preview control
                    // before the graph is released.
                    _videoWindow.put_Owner(IntPtr.Zero);
                }
            }

            // Every field FreeDirectShow touches is null-checked and then set to null, so repeated
            // stops are harmless.
            FreeDirectShow();
        }

        /// <summary>
        /// Requires a running preview, because _sampleProcessed and _sampleGrabber are created by
        /// StartPreview. Returns null if no frame arrives within 9 seconds; otherwise returns a new
        /// Bitmap that the caller owns.
        /// </summary>
        public Image TakeSnapshot()
        {
            // Reset before arming the flag so an earlier signal can't satisfy this wait.
            _sampleProcessed.Reset();

            AMMediaType mediaType = new AMMediaType();

            _sampleGrabber.GetConnectedMediaType(mediaType);

            VideoInfoHeader videoInfoHeader = (VideoInfoHeader)Marshal.PtrToStructure(mediaType.formatPtr, typeof(VideoInfoHeader));

            int width = videoInfoHeader.BmiHeader.Width;
            int height = videoInfoHeader.BmiHeader.Height;
            // Row size in bytes for the connected RGB24 format, e.g. 640 × (24 / 8) = 1920, giving
            // a 1920 × 480 = 921600-byte buffer at 640x480.
            int stride = width * (videoInfoHeader.BmiHeader.BitCount / 8);

            AMMediaType.FreeAMMediaType(mediaType);

            _sampleBuffer = Marshal.AllocCoTaskMem(stride * height);
            // Arming the flag after the buffer exists matters: BufferCB copies into _sampleBuffer
            // as soon as it sees the flag.
            _needOneSample = true;

            // Wait here oneSample arrives.
            if (!_sampleProcessed.WaitOne(9000, false))
            {
                // After a timeout the flag may still be set, so a later frame can still copy into
                // the buffer and signal the event.
                return null;
            }

            // Dropping the preview image here means Paint draws nothing until BufferCB supplies
            // the next frame.
            Image originalImage = _currentPreviewImage;
            _currentPreviewImage = null;

            if (originalImage != null)
            {
                originalImage.Dispose();
                originalImage = null;
            }

            // This Bitmap constructor wraps _sampleBuffer without copying it, so the native memory
            // must outlive the returned image.
            Bitmap bitmapImage = new Bitmap(width, height, Math.Abs(stride), PixelFormat.Format24bppRgb, _sampleBuffer);

            // Rotate180FlipX equals a vertical flip; it puts the bottom-up DIB rows into top-down
            // order before the orientation turn is applied.
            bitmapImage.RotateFlip(RotateFlipType.Rotate180FlipX);
            
            bitmapImage.RotateFlip(rotationFlip);

            // Downscales to the Resolution cap while keeping the media format's aspect ratio, e.g.
            // 1280x720 with Medium: multiplier 0.5625, giving 640x360.
            if (width > originalWidth)
            {
                float multiplier = (float)height / (float)width;

                int resizedWidth = originalWidth;
                int resizedHeight = (int)(resizedWidth * multiplier);

                Bitmap resizedBitmapImage = new Bitmap(resizedWidth, resizedHeight);
                resizedBitmapImage.SetResolution(bitmapImage.HorizontalResolution, bitmapImage.VerticalResolution);

                using (Graphics graphicsContext = Graphics.FromImage(resizedBitmapImage))
                {
                    graphicsContext.CompositingQuality = CompositingQuality.HighQuality;
                    graphicsContext.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    graphicsContext.SmoothingMode = SmoothingMode.HighQuality;

                    graphicsContext.DrawImage(bitmapImage, 0, 0, resizedWidth, resizedHeight);
                }

                bitmapImage.Dispose();
                return resizedBitmapImage;
            }

            return bitmapImage;
        }

        /// <summary>
        /// Handles and resizes the preview window.
        /// </summary>
        public void ResizePreviewWindow()
        {
            // The DirectShow video window is kept at 1x1 pixel in every case, because the visible
            // preview is painted from grabbed frames. This call mainly refreshes the frame size
            // and stride used by BufferCB.
            if (_previewControl != null && _videoWindow != null)
            {
                if (_lastProcessedSampleSize.IsEmpty)
                {
                    // Before a capture format is known, only the window is parked; the frame size
                    // and stride are left untouched.
                    _videoWindow.SetWindowPosition(0, 0, 1, 1);
                }
                else
                {
                    // Get the media type from the SampleGrabber
                    AMMediaType mediaType = new AMMediaType();

                    try
                    {
                        _sampleGrabber.GetConnectedMediaType(mediaType);
                        VideoInfoHeader videoInfoHeader = (VideoInfoHeader)Marshal.PtrToStructure(mediaType.formatPtr, typeof(VideoInfoHeader));

                        _lastProcessedSampleSize = new Size(
                            videoInfoHeader.BmiHeader.Width,
                            videoInfoHeader.BmiHeader.Height
                        );

                        // Stride in bytes derived from the connected format, not pixels; for
                        // 320x240 RGB24 this yields 960.
                        _originalImageWidth = videoInfoHeader.BmiHeader.Width * (videoInfoHeader.BmiHeader.BitCount / 8);
                    }
                    finally
                    {
                        AMMediaType.FreeAMMediaType(mediaType);
                    }

                    // Runs after the connected format has replaced the size that SetResolution
                    // wrote from the capabilities.
                    _videoWindow.SetWindowPosition(0, 0, 1, 1);

                    return;
                }
            }
        }

        /// <summary>
        /// Inits the DirectShow members used to capture.
        /// </summary>
        private void InitDirectShow()
        {
            // With no preview control nothing is created, and the later graph calls in
            // StartPreview would fail into its catch.
            if (_previewControl != null)
            {
                _graphBuilder = (IFilterGraph2)new FilterGraph();
                _captureGraphBuilder = (ICaptureGraphBuilder2)new CaptureGraphBuilder2();
                // Media control and video window are interfaces of the same filter graph object,
                // so both share its lifetime.
                _mediaControl = (IMediaControl)_graphBuilder;
                _videoWindow = (IVideoWindow)_graphBuilder;
                _sampleGrabber = new SampleGrabber() as ISampleGrabber;
            }
        }

        /// <summary>
        /// Frees the directshow.
        /// </summary>
        private void FreeDirectShow()
        {
            // Each reference is released and nulled, so this can run after a partial setup or more
            // than once.
            if (_graphBuilder != null)
            {
                // The capture filter is taken out of the graph before the graph itself is
                // released.
                if (_videoCaptureFilter != null)
                {
                    _graphBuilder.RemoveFilter(_videoCaptureFilter);
                }

                Marshal.ReleaseComObject(_graphBuilder);

                _graphBuilder = null;
            }

            if (_videoCaptureFilter != null)
            {
                Marshal.ReleaseComObject(_videoCaptureFilter);
                _videoCaptureFilter = null;
            }

            if (_cameraControl != null)
            {
                Marshal.ReleaseComObject(_cameraControl);
                _cameraControl = null;
            }

            if (_mediaControl != null)
            {
                Marshal.ReleaseComObject(_mediaControl);
                _mediaControl = null;
            }

            if (_videoWindow != null)
            {
                Marshal.ReleaseComObject(_videoWindow);
                _videoWindow = null;
            }

            if (_captureGraphBuilder != null)
            {
                Marshal.ReleaseComObject(_captureGraphBuilder);
                _captureGraphBuilder = null;
            }

            if (_sampleGrabber != null)
            {
                Marshal.ReleaseComObject(_sampleGrabber);
                _sampleGrabber = null;
            }
        }

        /// <summary>
        /// To display feed from graph using IVideoWindow interface.
        /// </summary>
        private void WireVideoWindow()
        {
            // wire feed (graph output) to display panel.
            if (_previewControl != null)
            {
                // Attach the filter graph to the capture window.
                Marshal.ThrowExceptionForHR(
                    _videoWindow.put_Owner(_previewControl.Handle)
                );

                // Set the window style.
                // Note that this must be done after owner is set and before visible is true.
                Marshal.ThrowExceptionForHR(
                    _videoWindow.put_WindowStyle(WindowStyle.Child | WindowStyle.ClipSiblings | WindowStyle.ClipChildren)
                );

                Marshal.ThrowExceptionForHR(
                    _videoWindow.put_Visible(OABool.True)
                );

                // The owner is set, the style applied and the window shown in this order; the
                // final resize then parks the window at 1x1 inside the control.
                ResizePreviewWindow();
            }
        }

        /// <summary>
        /// Sets the configuration params.
        /// </summary>
        /// <param name="sampleGrabber">The sample grabber.</param>
        private void SetConfigParams(ISampleGrabber sampleGrabber)
        {
            // The media info we use.
            AMMediaType mediaTypeInfo = new AMMediaType();
            // Only the major type, subtype and format type are set. The grabber accepts RGB24
            // video in any size, so the width and height come from the capture format chosen in
            // SetResolution.
            mediaTypeInfo.majorType = MediaType.Video;
            mediaTypeInfo.subType = MediaSubType.RGB24;
            mediaTypeInfo.formatType = FormatType.VideoInfo;

            // Applied the mediainfo to the grabber.
            Marshal.ThrowExceptionForHR(sampleGrabber.SetMediaType(mediaTypeInfo));

            // SetMediaType has already taken the values it needs, so the local media type is freed
            // at once.
            AMMediaType.FreeAMMediaType(mediaTypeInfo);

            // Add the callback interface.
            Marshal.ThrowExceptionForHR(
                sampleGrabber.SetCallback(this, 1)
            );
        }

        /// <summary>
        /// Sets the resolution.
        /// </summary>
        /// <param name="graphBuilder">The graph builder.</param>
        /// <param name="videoCaptureFilter">The video capture filter.</param>
        private void SetResolution(ICaptureGraphBuilder2 graphBuilder, IBaseFilter videoCaptureFilter)
        {
            // Scans the capture pin's capabilities for a frame width at or under originalWidth and
            // applies the chosen one. If the pin exposes no stream config interface, the device
            // keeps its default format.
            object captureObject = null;

            Marshal.ThrowExceptionForHR(
                graphBuilder.FindInterface(
                    PinCategory.Capture,
                    MediaType.Video,
                    videoCaptureFilter,
                    typeof(IAMStreamConfig).GUID,
                    out captureObject
                )
            );

            VideoStreamConfigCaps scc = new VideoStreamConfigCaps();

            IAMStreamConfig streamConfig = captureObject as IAMStreamConfig;
            Size bestSize = new Size(0, 0);

            if (streamConfig != null)
            {
                int iCount;
                int iSize;
                streamConfig.GetNumberOfCapabilities(out iCount, out iSize);

                int bestIndex = 0;                

                for (int i = 0; i < iCount; i++)
                {
                    AMMediaType currentMediaType = new AMMediaType();

                    try
                    {
                        IntPtr ip = Marshal.AllocHGlobal(iSize);
                        streamConfig.GetStreamCaps(i, out currentMediaType, ip);
                        Marshal.PtrToStructure(ip, scc);
                        Marshal.FreeHGlobal(ip);

                        // A capability replaces the best so far when it is wider or taller, e.g.
                        // with Medium (640) and caps 320x240, 640x480, 1280x720, the scan keeps
                        // 640x480 and skips 1280x720.
                        if (scc.InputSize.Width <= originalWidth)
                        {
                             if (scc.InputSize.Width > bestSize.Width ||
                                scc.InputSize.Height > bestSize.Height)
                            {
                                bestSize = scc.InputSize;
                                bestIndex = i;
                            }
                        }
                    }
                    finally
                    {
                        AMMediaType.FreeAMMediaType(currentMediaType);
                    }
                }

                // If we found something.
                if (bestIndex >= 0)
                {
                    // Return variables.
                    AMMediaType currentMediaType = new AMMediaType();

                    // Scoped memory management.
                    IntPtr ip = Marshal.AllocHGlobal(iSize);
                    streamConfig.GetStreamCaps(bestIndex, out currentMediaType, ip);
                    Marshal.PtrToStructure(ip, scc);
                    // Provisional frame size; ResizePreviewWindow later overwrites it with the
                    // size the grabber actually connected with.
                    _lastProcessedSampleSize = scc.InputSize;
                    // Set the video streamer specs.
                    streamConfig.SetFormat(currentMediaType);
                    Marshal.FreeHGlobal(ip);

                    AMMediaType.FreeAMMediaType(currentMediaType);
                }
            }
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// Originals the size of the image.
        /// </summary>
        /// <value>The original size of the image.</value>
        private int originalWidth
        {
            // Width cap in pixels for the Resolution setting, used both to choose the capture
            // format and to downscale snapshots.
            get
            {
                switch (_resolution)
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

        /// <summary>
        /// Gets the image flip based on the user-defined rotation.
        /// </summary>
        /// <value>The rotation flip.</value>
        private RotateFlipType rotationFlip
        {
            get
            {
                // 180 degrees and no rotation don't depend on _isRotationReversed; only the
                // quarter turns swap direction.
                switch (_deviceRotation)
                {
                    case DeviceOrientation.Orientation_90:
                        // With reversal the quarter turns swap, e.g. Orientation_90 yields
                        // Rotate270FlipNone instead of Rotate90FlipNone.
                        return (!_isRotationReversed ? RotateFlipType.Rotate90FlipNone : RotateFlipType.Rotate270FlipNone);
                    case DeviceOrientation.Orientation_180:
                        return RotateFlipType.Rotate180FlipNone;
                    case DeviceOrientation.Orientation_270:
                        return (!_isRotationReversed ? RotateFlipType.Rotate270FlipNone : RotateFlipType.Rotate90FlipNone);
                    default:
                        return RotateFlipType.RotateNoneFlipNone;
                }
            }
        }
        #endregion Properties

        #region ISampleGrabberCB Members

        /// <summary>
        /// Releases the sample.
        /// </summary>
        /// <param name="SampleTime">The sample time.</param>
        /// <param name="pSample">The sample.</param>
        /// <returns></returns>
        int ISampleGrabberCB.SampleCB(double SampleTime, IMediaSample pSample)
        {
            // Only BufferCB is selected in SetConfigParams; this method just releases the sample
            // it is handed.
            Marshal.ReleaseComObject(pSample);
            return 0;
        }

        /// <summary>
        /// This method is invoked to let us (the client) know that a new sample has arrived.
        /// We also implement a blocking way to obtain video current frame.
        /// Must return S_OK, otherwise, following calls are blocking.
        /// Also, other callback methods on Renderer are not blocking if S_OK is returned.
        /// </summary>
        /// <param name="sampleTime">The sample time.</param>
        /// <param name="pBuffer">The buffer.</param>
        /// <param name="bufferLen">Length of the buffer.</param>
        /// <returns></returns>
        int ISampleGrabberCB.BufferCB(double sampleTime, IntPtr pBuffer, int bufferLen)
        {
            // Called by the grabber for each frame. Preview conversion runs only while Running;
            // the snapshot copy below runs whenever one is pending.
            if (CurrentPlayState == PlayState.Running)
            {
                // Sized from the stride and height computed in ResizePreviewWindow, e.g. 1920 ×
                // 480 at 640x480; CopyMemory then copies bufferLen bytes into it.
                IntPtr buffer = Marshal.AllocCoTaskMem(_originalImageWidth * _lastProcessedSampleSize.Height);
                CopyMemory(buffer, pBuffer, bufferLen);

                Bitmap bitmap = new Bitmap(_lastProcessedSampleSize.Width, _lastProcessedSampleSize.Height, 
                    Math.Abs(_originalImageWidth), PixelFormat.Format24bppRgb, buffer);
                bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);       // Flip since bitmap is bottom up
                bitmap.RotateFlip(rotationFlip);                        // Flip orientation accordingly

                // The previous frame is disposed before being replaced, so only one preview Bitmap
                // is held at a time.
                if (_currentPreviewImage != null)
                {
                    _currentPreviewImage.Dispose();
                }

                _currentPreviewImage = bitmap;

                // Invalidate only queues a repaint; the Paint handler draws _currentPreviewImage
                // later on the UI thread.
                _previewControl.Invalidate();
            }

            // One-shot hand-off to TakeSnapshot: the flag is cleared before copying so following
            // frames don't overwrite the buffer, then the waiting thread is released.
            if (_needOneSample)
            {
                _needOneSample = false;
                CopyMemory(_sampleBuffer, pBuffer, bufferLen);
                _sampleProcessed.Set();
            }

            // Returning 0 (S_OK) lets the graph keep delivering frames.
            return 0;
        }

        /// <summary>
        /// Draws nothing when stopped or before the first frame. Exceptions are swallowed so a
        /// paint failure never propagates out of the Paint event.
        /// </summary>
        void _previewPanel_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                if (CurrentPlayState == PlayState.Running)
                {
                    if (_currentPreviewImage != null)
                    {
                        // Dynamically size the image to fit the form, centered.
                        Rectangle previewRect = _previewControl.ClientRectangle;
                        
                        // Fit-inside scaling, e.g. a 640x480 image in an 800x400 client area:
                        // multiplier 0.75 gives width 800 and height 600. That is too tall, so
                        // height becomes 400, width 533 and left (800 − 533) / 2 = 133.
                        float multiplier = (float)_currentPreviewImage.Height / (float)_currentPreviewImage.Width;

                        int resizedWidth = previewRect.Width;
                        int resizedHeight = (int)(resizedWidth * multiplier);

                        // Width-first sizing overflows the height for images taller than the
                        // client area's ratio; this branch refits by height instead.
                        if (resizedHeight > previewRect.Height)
                        {
                            resizedHeight = previewRect.Height;
                            resizedWidth = (int)(resizedHeight / multiplier);
                        }

                        int left = (previewRect.Width - resizedWidth) / 2;
                        int top = (previewRect.Height - resizedHeight) / 2;

                        e.Graphics.DrawImage(_currentPreviewImage, new Rectangle(left, top, resizedWidth, resizedHeight));
                    }
                }
            }
            catch
            {
            }
        }
        #endregion ISampleGrabberCB Members

        #region IDisposable Members

        /// <summary>
        /// Stops and frees the graph first so no callback signals the event after it is closed.
        /// </summary>
        public void Dispose()
        {
            StopPreview();

            // Free the objects used in preview.
            if (_sampleProcessed != null)
            {
                _sampleProcessed.Close();
            }
        }

        #endregion IDisposable Members
    }
}
