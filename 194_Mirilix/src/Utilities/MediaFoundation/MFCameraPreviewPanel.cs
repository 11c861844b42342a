/*
 * Shows a Media Foundation camera preview in a WinForms panel and forwards capture, resolution and
 * device calls to an MFCamera. The MFCamera is created only when a camera device exists and Media
 * Foundation is installed; otherwise every wrapper returns a default. Painting draws the camera's
 * buffered frame, then a translucent bottom strip with the recording time, the volume control and
 * a peak meter. The strip appears on mouse enter and is hidden by a two-second timer after the
 * mouse leaves. Zoom has three input paths: touch pointer messages caught by the application
 * message filter while the panel is visible, WM_GESTURE zoom when no integrated touch digitizer is
 * found, and Ctrl plus the mouse wheel. InitializeMicLevelControl creates the volume control that
 * the mouse and paint handlers call, so it has to run before they fire.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Mirilix.Utilities.Interop;
using Mirilix.Utilities.SensorAPI;

using static Mirilix.Utilities.MediaFoundation.MFCameraAPI;
using Mirilix.Utilities.GUI.Support;
using TimerWin = System.Windows.Forms.Timer;

namespace Mirilix.Utilities.MediaFoundation
{
    public class MFCameraPreviewPanel : Panel, IMessageFilter
    {
        /// <summary>
        /// Stays null when no camera device or Media Foundation is found, and every wrapper below
        /// checks it before forwarding.
        /// </summary>
        private MFCamera mCamera;

        /// <summary>
        /// Set once in the constructor; true selects the pointer-message zoom in PreFilterMessage,
        /// false selects the WM_GESTURE zoom in WndProc.
        /// </summary>
        private bool mIsTouchDevice;

        /// <summary>
        /// Pixel distance between the two pinch points when the pinch began; in the touch path 0
        /// means no pinch is active and updates are not applied as zoom.
        /// </summary>
        private int mZoomBaseDist;
        private float mBaseZoom;
        private float mDesiredZoom;
        /// <summary>
        /// Zoom units per pixel of distance change, chosen so that moving three times the starting
        /// distance covers the whole zoom range.
        /// </summary>
        private float mZoomFactor;
        /// <summary>
        /// Refreshed from the camera at pinch start, on gesture notify and on each Ctrl+wheel step.
        /// </summary>
        private long mMinZoom;
        private long mMaxZoom;

        /// <summary>
        /// Keeps Application.AddMessageFilter and RemoveMessageFilter paired so the panel is
        /// registered at most once.
        /// </summary>
        private bool mPreFilterInstalled;

        /// <summary>
        /// Setting true shows the strip at once and starts the fade timer; setting false does not
        /// hide a strip already shown, but the mouse handlers stop reacting to it.
        /// </summary>
        public bool AllowRecordingShade
        {
            get { return mAllowRecordingShade; } 
            set
            {
                mAllowRecordingShade = value;

                if (mAllowRecordingShade)
                {
                    mShowCameraShade = true;
                    mShadeTimer.Start();
                    Invalidate();
                }
            }
        }

        /// Holds all touch points found in the input stream 
        private List<uint> mPointers = new List<uint>();
        /// <summary>
        /// Input frame of the first pointer when the last pinch base was taken, so a second
        /// pointer-down in the same frame does not take the base again.
        /// </summary>
        private uint mLastFrameID;
        /// <summary>
        /// Created on the first StartPreview and reused afterwards.
        /// </summary>
        private SensorAPI.OrientationSensor mOrientationSensor;
        /// <summary>
        /// The strip is painted while this is true or while the camera is recording.
        /// </summary>
        private bool mShowCameraShade;
        private TimerWin mShadeTimer;
        private bool mAllowRecordingShade;
        private VolumeControl mVolControl;
        /// <summary>
        /// Compared with the release point in OnMouseUp to tell a click from a drag.
        /// </summary>
        private Point mMouseDownPoint;
        private int mShadePanelHeight = FormsUtil.ScaleUIHiRes(28);
        /// <summary>
        /// Backing delegate for the public ImageCaptureTimeout event.
        /// </summary>
        private Action ImageCaptureTimeoutInvoker;
        /// <summary>
        /// While true, PreFilterMessage ignores touch pointers, but Ctrl+wheel zoom still works.
        /// </summary>
        private bool PreferencePanelToggled;

        public MFCameraPreviewPanel(string pCameraName)
        {
            DoubleBuffered = true;
            ResizeRedraw = true;

            // When either check fails mCamera stays null, and the panel only paints its
            // background.
            if (MFCamera.CameraDeviceExists && MFCameraAPI.MediaFoundationIsInstalled())
            {
                mCamera = new MFCamera(this, pCameraName);
                // The lambda reads ImageCaptureTimeoutInvoker when the camera raises the event, so
                // handlers added later through ImageCaptureTimeout are still called.
                mCamera.ImageCaptureTimeout += () => 
                {
                    if (ImageCaptureTimeoutInvoker != null)
                    {
                        ImageCaptureTimeoutInvoker();
                    }
                };
            }

            mIsTouchDevice = IsTouchDevicePresent();

            mPreFilterInstalled = false;
            mShowCameraShade = false;

            // The strip is hidden 2000 ms after the timer starts, unless the mouse comes back in
            // first.
            mShadeTimer = new TimerWin();
            mShadeTimer.Interval = 2000;
            mShadeTimer.Tick += OnShadeFadeTimerTick;
        }
        

        /// <summary>
        /// Places the volume button VOLUME_BUTTON_OFFSET from the right edge and centres it
        /// vertically in the bottom strip; the popup shade sits above the strip.
        /// </summary>
        public void InitializeMicLevelControl()
        {
            // Positions come from the panel's current client area and Bounds, so call this after the
            // panel has its final size.
            int buttonYPos = ClientRectangle.Bottom - mShadePanelHeight/2 - VolumeControl.VOLUME_BUTTON_SIZE / 2;

            using (Graphics gfx = CreateGraphics())
            {
                // The measured size of this sample text in the panel font is passed to
                // VolumeControl as its text size.
                SizeF version = gfx.MeasureString("Version", Font);
                int v_width = (int)Math.Round(version.Width);
                int v_height = (int)Math.Round(version.Height);

                mVolControl = new VolumeControl(Properties.Resources.MicSmall,
                    new Rectangle(new Point(Bounds.Width - VolumeControl.VOLUME_BUTTON_OFFSET - VolumeControl.VOLUME_BUTTON_SIZE, buttonYPos), 
                        new Size(VolumeControl.VOLUME_BUTTON_SIZE, VolumeControl.VOLUME_BUTTON_SIZE)), 
                    new Size(v_width, v_height),
                    new Point(Bounds.Width - VolumeControl.VOLUME_SHADE_OFFSETX - VolumeControl.VOLUME_SHADE_WIDTH, ClientRectangle.Bottom - mShadePanelHeight - VolumeControl.VOLUME_SHADE_OFFSETY - VolumeControl.VOLUME_SHADE_HEIGHT),
                    new Size(VolumeControl.VOLUME_SHADE_WIDTH, VolumeControl.VOLUME_SHADE_HEIGHT),
                    VolumeControl.VOLUME_BAR_MARGIN
                 );
            }

            // Without a camera the control is still created, so painting and mouse handling work,
            // but it is not wired to any microphone.
            if (mCamera != null)
            {
                mVolControl.Invalidate += this.Invalidate;
                // Level and mute changes go straight to the camera's microphone, and the getters
                // read back from it.
                mVolControl.LevelChanged += (val) => { mCamera.MicLevel = val; };
                mVolControl.GetCurrentLevel = () => { return mCamera.MicLevel; };
                mVolControl.MuteChanged += (val) => { mCamera.MicMuted = val; };
                mVolControl.GetIsMuted = () => { return mCamera.MicMuted; };
            }
        }

        /// <summary>
        /// Custom accessors keep subscribers in ImageCaptureTimeoutInvoker, which the camera's own
        /// event forwards to.
        /// </summary>
        public event Action ImageCaptureTimeout
        {
            add { ImageCaptureTimeoutInvoker += value; }
            remove { ImageCaptureTimeoutInvoker -= value; }
        }

        /// <summary>
        /// Reads as Low when there is no camera, and setting it does nothing then.
        /// </summary>
        public CameraResolution Resolution
        {
            get
            {
                if (mCamera != null)
                {
                    return mCamera.Resolution;
                }

                return CameraResolution.Low;
            }

            set
            {
                if (mCamera != null)
                {
                    mCamera.Resolution = value;
                }
            }
        }

        public bool FlipOnPortrait
        {
            set
            {
                if (mCamera != null)
                {
                    mCamera.FlipOnPortrait = value;
                }
            }
        }

        public bool PreferencePanelIsOpen { get => PreferencePanelToggled; set => PreferencePanelToggled = value; }

        /// <summary>
        /// The sensor is created once but initialised on every start, and its rotation is applied
        /// before the camera starts. Returns Failed without touching anything when there is no
        /// camera.
        /// </summary>
        public BBMFError StartPreview(bool pAudioOnly)
        {
            if (mCamera != null)
            {
                if (mOrientationSensor == null)
                {
                    mOrientationSensor = new OrientationSensor();
                }

                mOrientationSensor.Initialize();

                if (mOrientationSensor.IsReady)
                {
                    mCamera.Rotation = mOrientationSensor.Orientation;
                }

                var result = mCamera.StartPreview(pAudioOnly);
                return result;
            }

            return BBMFError.Failed;
        }

        public void StopPreview()
        {
            if (mCamera != null)
            {
                mCamera.StopPreview();
            }
        }

        /// <summary>
        /// After switching device, the orientation is applied again if the sensor is ready.
        /// </summary>
        public void NextCamera()
        {
            if (mCamera != null)
            {
                mCamera.NextCamera();

                if (mOrientationSensor != null && mOrientationSensor.IsReady)
                {
                    mCamera.Rotation = mOrientationSensor.Orientation;
                }
            }
        }

        public bool ThreadedCameraRelease
        {
            get
            {
                return (mCamera != null) && mCamera.ThreadedRelease;
            }
            set
            {
                if (mCamera != null)
                {
                    mCamera.ThreadedRelease = value;
                }
            }
        }

        /// <summary>
        /// Empty string when there is no camera; setting it is then ignored.
        /// </summary>
        public string CameraDeviceName
        {
            get
            {
                if (mCamera != null)
                {
                    return mCamera.CameraDeviceName;
                }

                return "";
            }
            set
            {
                if (mCamera != null)
                {
                    mCamera.CameraDeviceName = value;
                }
            }
        }

        /// <summary>
        /// Returns null when there is no camera.
        /// </summary>
        public Image TakeSnapshot()
        {
            if (mCamera != null)
            {
                return mCamera.TakeSnapshot();
            }

            return null;
        }

        public void BeginVideoCapture(string pFilepath)
        {
            if (mCamera != null)
            {
                mCamera.BeginVideoCapture(pFilepath);
            }
        }

        public void EndVideoCapture(IntPtr pPreviewFrameCallback)
        {
            if (mCamera != null)
            {
                mCamera.EndVideoCapture(pPreviewFrameCallback);
            }
        }

        public void BeginAudioCapture(string pFilepath)
        {
            if (mCamera != null)
            {
                mCamera.BeginAudioCapture(pFilepath);
            }
        }

        public void EndAudioCapture()
        {
            if (mCamera != null)
            {
                mCamera.EndAudioCapture();
            }
        }

        /// <summary>
        /// mVolControl is called without a null check, so InitializeMicLevelControl must have run
        /// before any mouse or touch input.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            mMouseDownPoint = e.Location;
            mVolControl.MouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if(AllowRecordingShade)
            {
                bool clickHandled;

                Point ptClient = e.Location;

                // A release counts as a click only if it moved less than 4 px on both axes: down
                // at (10,10) and up at (13,12) is a click; up at (15,10) is not.
                clickHandled = Math.Abs(ptClient.X - mMouseDownPoint.X) < 4 && Math.Abs(e.Location.Y - mMouseDownPoint.Y) < 4;

                mVolControl.MouseUp(e, clickHandled);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (AllowRecordingShade)
            {
                // The volume control sets this flag through ref when its appearance changed, so
                // the panel repaints only then.
                bool shouldInvalidate = false;

                mVolControl.MouseMove(e, ref shouldInvalidate);

                if(shouldInvalidate)
                {
                    Invalidate();
                }
                
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            if (AllowRecordingShade)
            {
                // Stopping the timer keeps the strip up for as long as the pointer stays inside;
                // leaving restarts the countdown.
                mShadeTimer.Stop();
                mShowCameraShade = true;
                Invalidate();
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (AllowRecordingShade)
            {
                mShadeTimer.Start();
            }
        }

        /// <summary>
        /// The camera frame is painted first so the strip, timer text, volume control and meter
        /// overlay it.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (mCamera != null)
            {
                mCamera.PaintBufferImage(e.Graphics);

                if (mShowCameraShade || mCamera.Recording)
                {
                    // Alpha 200 lets the preview show faintly through the strip. The same brush is
                    // lent to the volume control and disposed at the end of this block.
                    SolidBrush brush = new SolidBrush(Color.FromArgb(200, ColorUtil.BB_COLOR_TABLE.ControlDarkDarkDark));
                    int buttonOffset = FormsUtil.ScaleUIHiRes(8);

                    e.Graphics.FillRectangle(brush, new Rectangle(0, this.ClientRectangle.Bottom - mShadePanelHeight, this.Bounds.Width, mShadePanelHeight));

                    if (mCamera.Recording)
                    {
                        e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;

                        e.Graphics.DrawImage(Mirilix.Utilities.Properties.Resources.RecordAnimationNoBG, new Point(buttonOffset, ClientRectangle.Bottom - mShadePanelHeight / 2 - Mirilix.Utilities.Properties.Resources.RecordAnimationNoBG.Height / 2));

                        // The elapsed span becomes a DateTime so "mm:ss.f" prints minutes, seconds
                        // and tenths; 75.34 s shows as "01:15.3". Hours are not in the format, so
                        // the minutes wrap after 59.
                        DateTime spent = new DateTime((DateTime.Now - mCamera.StartRecordTime).Ticks);
                        string elapsed = spent.ToString("mm:ss.f");

                        SizeF timePos = e.Graphics.MeasureString(elapsed, Font);
                        e.Graphics.DrawString(elapsed, Font, Brushes.White, new PointF(buttonOffset * 2 + Mirilix.Utilities.Properties.Resources.RecordAnimationNoBG.Width, ClientRectangle.Bottom - mShadePanelHeight / 2 - (timePos.Height / 2.0f)) );
                        
                    }

                    mVolControl.Paint(e.Graphics, brush, Font);

                    int peakMeterOffset = FormsUtil.ScaleUIHiRes(8);
                    // The meter's full height is three quarters of the strip; with a 28 px strip
                    // that is 21 px.
                    int peakMeterBarHeight = (int)(mShadePanelHeight * 0.75f);

                    float p2pRatio = mCamera.GetLatestP2PRatio();
                    // The bar height scales with the camera's latest peak-to-peak ratio: 0.5 over
                    // a 21 px bar gives 10 px, and anything under 2 px is not drawn.
                    int peakBarHeight = (int)(peakMeterBarHeight * p2pRatio);
                    if (peakBarHeight < 2)
                        peakBarHeight = 0;

                    Brush clipBrush = Brushes.Green;

                    // Green up to 0.8, orange above 0.8, red above 0.9.
                    if(p2pRatio > 0.9f)
                        clipBrush = Brushes.Red;
                    else if (p2pRatio > 0.8f)
                        clipBrush = Brushes.Orange;

                    // Placed just left of the volume button. The top is pushed down by the unused
                    // height, so the bar grows upward from a fixed bottom at the strip centre plus
                    // half the bar height.
                    Rectangle peakMeterBar = new Rectangle(Bounds.Width - VolumeControl.VOLUME_BUTTON_OFFSET* 2 - VolumeControl.VOLUME_BUTTON_SIZE - peakMeterOffset, 
                                                            ClientRectangle.Bottom - mShadePanelHeight / 2 - peakMeterBarHeight / 2 + (peakMeterBarHeight - peakBarHeight), 
                                                            peakMeterOffset, 
                                                            peakBarHeight);

                    e.Graphics.FillRectangle(clipBrush, peakMeterBar);

                    brush.Dispose();
                }
            }
        }

        /// <summary>
        /// The filter is registered only while the panel is visible, so hidden panels no longer
        /// receive touch or wheel messages through PreFilterMessage.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            if(Visible)
            {
                if(!mPreFilterInstalled)
                {
                    Application.AddMessageFilter(this);
                    mPreFilterInstalled = true;
                }
            } else
            {
                if(mPreFilterInstalled)
                {
                    Application.RemoveMessageFilter(this);
                    mPreFilterInstalled = false;
                }
            }
        }

        /// <summary>
        /// The filter is removed and the camera released even when disposing is false; the timer is
        /// disposed only on an explicit Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Application.RemoveMessageFilter(this);

            if (mCamera != null)
            {
                mCamera.Dispose();
                mCamera = null;
            }

            if (disposing && mShadeTimer != null)
            {
                mShadeTimer.Stop();
                mShadeTimer.Dispose();
            }

            base.Dispose(disposing);
        }

        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);

            if (mCamera != null)
            {
                // Runs on every size change so the camera can read its video info again.
                mCamera.GetVideoInfo();
            }
        }

        /// <summary>
        /// Runs for messages across the whole application while registered; returning true stops
        /// the message from being dispatched. Touch handling needs a camera, a touch device and a
        /// closed preference panel, and only PT_TOUCH pointers are used.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            bool handled = false;

            if (mCamera != null && mIsTouchDevice && !PreferencePanelIsOpen)
            {
                const int WM_POINTERDOWN = 0x0246;
                const int WM_POINTERUP = 0x0247;
                const int WM_POINTERUPDATE = 0x0245;

                User32.POINTER_INPUT_TYPE inputType = User32.POINTER_INPUT_TYPE.PT_POINTER;

                switch (m.Msg)
                {
                    case WM_POINTERDOWN:
                        {
                            // The pointer id is taken from the low word of wParam.
                            uint pointerId = User32.GET_POINTERID_WPARAM((uint)((int)m.WParam));

                            if (User32.GetPointerType(pointerId, out inputType) && inputType == User32.POINTER_INPUT_TYPE.PT_TOUCH)
                            {
                                User32.POINTER_TOUCH_INFO touchInfo;

                                if (User32.GetPointerTouchInfo(pointerId, out touchInfo))
                                {
                                    // Touch positions come in screen pixels; a touch outside the
                                    // client area is not tracked and not handled.
                                    Point clientPoint = new Point(touchInfo.pointerInfo.ptPixelLocation.x, touchInfo.pointerInfo.ptPixelLocation.y);
                                    clientPoint = this.PointToClient(clientPoint);

                                    if (ClientRectangle.Contains(clientPoint))
                                    {
                                        handled = true;

                                        if (!mPointers.Contains(pointerId))
                                        {
                                            mPointers.Add(pointerId);
                                        }

                                        // Only the first tracked finger becomes a mouse down;
                                        // later fingers serve only for pinching.
                                        if (mPointers.Count == 1)
                                        {
                                            this.OnMouseDown(new MouseEventArgs(MouseButtons.Left, 0, clientPoint.X, clientPoint.Y, 0));
                                        }
                                    }
                                }

                                // Any touch pointer-down clears the pinch base, so a pinch
                                // restarts whenever exactly two points are tracked and a zoom
                                // range is available.
                                mZoomBaseDist = 0;

                                // set initial zoom factor if there are two touch points
                                if (mPointers.Count == 2 && mCamera.GetZoomRange(out mMinZoom, out mMaxZoom))
                                {
                                    User32.POINTER_TOUCH_INFO pt0;

                                    if (User32.GetPointerTouchInfo(mPointers[0], out pt0) && pt0.pointerInfo.frameID != mLastFrameID)
                                    {
                                        mLastFrameID = pt0.pointerInfo.frameID;

                                        User32.POINTER_TOUCH_INFO pt1;

                                        if (User32.GetPointerTouchInfo(mPointers[1], out pt1))
                                        {
                                            // Straight-line distance in screen pixels; points
                                            // (100,100) and (400,500) give 500.
                                            mZoomBaseDist = (int)Math.Sqrt(Math.Pow((pt0.pointerInfo.ptPixelLocation.x - pt1.pointerInfo.ptPixelLocation.x), 2) +
                                                                           Math.Pow((pt0.pointerInfo.ptPixelLocation.y - pt1.pointerInfo.ptPixelLocation.y), 2));

                                            mBaseZoom = mCamera.Zoom;
                                            mDesiredZoom = mBaseZoom;
                                            // With a range of 0 to 300 and a 500 px start, the
                                            // factor is 300 / 1500 = 0.2 zoom units per pixel.
                                            mZoomFactor = (mMaxZoom - mMinZoom) / (mZoomBaseDist * 3.0f);
                                        }
                                    }
                                }
                            }

                            break;
                        }

                    case WM_POINTERUP:
                        {
                            // A lift is handled only for pointers the panel tracked from their
                            // pointer-down.
                            uint pointerId = User32.GET_POINTERID_WPARAM((uint)((int)m.WParam));

                            if (User32.GetPointerType(pointerId, out inputType) && inputType == User32.POINTER_INPUT_TYPE.PT_TOUCH)
                            {
                                if (mPointers.Contains(pointerId))
                                {
                                    // raise mouse up if this is the last point
                                    if (mPointers.Count == 1)
                                    {
                                        User32.POINTER_TOUCH_INFO ptInfo;

                                        if (User32.GetPointerTouchInfo(pointerId, out ptInfo))
                                        {
                                            Point clientPoint = new Point(ptInfo.pointerInfo.ptPixelLocation.x, ptInfo.pointerInfo.ptPixelLocation.y);
                                            clientPoint = this.PointToClient(clientPoint);
                                            this.OnMouseUp(new MouseEventArgs(MouseButtons.Left, 0, clientPoint.X, clientPoint.Y, 0));
                                        }
                                    }

                                    // Lifting either of the first two tracked fingers ends the
                                    // pinch; lifting a third leaves it running.
                                    if (mPointers.IndexOf(pointerId) < 2)
                                    {
                                        mZoomBaseDist = 0;
                                    }

                                    mPointers.Remove(pointerId);
                                    handled = true;
                                }

                                // With fewer than two fingers left no pinch is possible, even when
                                // the lifted pointer was not tracked.
                                if (mPointers.Count < 2)
                                {
                                    mZoomBaseDist = 0;
                                }
                            }

                            break;
                        }

                    case WM_POINTERUPDATE:
                        {
                            uint pointerId = User32.GET_POINTERID_WPARAM((uint)((int)m.WParam));

                            if (User32.GetPointerType(pointerId, out inputType) && inputType == User32.POINTER_INPUT_TYPE.PT_TOUCH)
                            {
                                // The first two tracked pointers are measured whichever pointer
                                // sent the update, and only once a base distance has been set.
                                if (mPointers.Count > 1 && mZoomBaseDist > 0)
                                {
                                    User32.POINTER_TOUCH_INFO pt0;
                                    User32.POINTER_TOUCH_INFO pt1;

                                    if( User32.GetPointerTouchInfo(mPointers[0], out pt0) &&
                                        User32.GetPointerTouchInfo(mPointers[1], out pt1))
                                    {
                                        int dist = (int)Math.Sqrt(Math.Pow((pt0.pointerInfo.ptPixelLocation.x - pt1.pointerInfo.ptPixelLocation.x), 2) +
                                                                  Math.Pow((pt0.pointerInfo.ptPixelLocation.y - pt1.pointerInfo.ptPixelLocation.y), 2));

                                        float deltaDist = dist - mZoomBaseDist;

                                        // With base zoom 100, factor 0.2 and fingers moved from
                                        // 500 px to 600 px, the result is 100 + 100 * 0.2 = 120
                                        // before clamping.
                                        mDesiredZoom = mBaseZoom + deltaDist*mZoomFactor;

                                        // clamp mDesiredZoom
                                        mDesiredZoom = Math.Max(mMinZoom, Math.Min(mMaxZoom, mDesiredZoom));

                                        // The clamped value is truncated to an integer camera
                                        // zoom.
                                        mCamera.Zoom = (int)mDesiredZoom;
                                    }

                                    handled = true;
                                }
                                else if (mPointers.Count == 1 && mPointers.Contains(pointerId))
                                {
                                    //send the point to the base class so it responds with our OnMouseMove()
                                    User32.POINTER_TOUCH_INFO touchInfo;
                                    if (User32.GetPointerTouchInfo(pointerId, out touchInfo))
                                    {
                                        Point clientPoint = new Point(touchInfo.pointerInfo.ptPixelLocation.x, touchInfo.pointerInfo.ptPixelLocation.y);
                                        clientPoint = this.PointToClient(clientPoint);

                                        this.OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, clientPoint.X, clientPoint.Y, 0));
                                    }

                                    handled = true;
                                }
                            }

                            break;
                        }
                }
            }

            // Wheel zoom is not tied to touch support or the preference panel, but it needs Ctrl
            // held and the cursor over the client area.
            if (mCamera != null && m.Msg == 0x020A) //mousewheel msg
            {
                if ((ModifierKeys & Keys.Control) == Keys.Control && ClientRectangle.Contains(PointToClient(Cursor.Position)))
                {
                    handled = true;
                    // The signed high word of wParam is the wheel delta, and dividing by 120 gives
                    // whole notches: -240 becomes -2 and partial notches become 0.
                    int scrollDelta = ((int)(long)m.WParam >> 16) / 120;

                    if (mCamera.GetZoomRange(out mMinZoom, out mMaxZoom))
                    {
                        // Each notch moves one tenth of the range: with a 0 to 500 range, two
                        // notches add 100. The sum is not clamped here.
                        mCamera.Zoom += (int)((mMaxZoom - mMinZoom)/10.0f*scrollDelta);
                    }                        
                }
            }

            return handled;
        }

        /// <summary>
        /// Handles gesture zoom only when no integrated touch digitizer was found. Every message
        /// still reaches base.WndProc, and a handled message has its result set to 1 afterwards.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            bool handled = false;

            if (mCamera != null && !mIsTouchDevice)
            {
                const int WM_GESTURENOTIFY = 0x011A;
                const int WM_GESTURE = 0x0119;

                switch (m.Msg)
                {
                    case WM_GESTURENOTIFY:
                        // Without a zoom range the gesture configuration is left as it is and the
                        // message is not marked handled.
                        if (!mCamera.GetZoomRange(out mMinZoom, out mMaxZoom))
                        {
                            break;
                        }

                        // Only zoom gestures are requested. The struct is copied into an unmanaged
                        // buffer for SetGestureConfig, and the buffer is freed right after the
                        // call.
                        User32.GESTURECONFIG gestureConfig = new User32.GESTURECONFIG();
                        int size = Marshal.SizeOf(gestureConfig);
                        gestureConfig.dwID = (int)User32.GestureConfigType.GID_ZOOM;
                        gestureConfig.dwWant = (int)User32.GestureConfigFlags.GC_ZOOM;
                        gestureConfig.dwBlock = 0;

                        IntPtr config = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(User32.GESTURECONFIG)));
                        Marshal.StructureToPtr(gestureConfig, config, false);

                        User32.SetGestureConfig(Handle, 0, 1, config, size);

                        Marshal.FreeHGlobal(config);
                        handled = true;
                        break;
                    case WM_GESTURE:
                        // A positive mMaxZoom shows that a zoom range was read during gesture
                        // notify.
                        if (mCamera != null && mMaxZoom > 0)
                        {
                            User32.GESTUREINFO gestureInfo = new User32.GESTUREINFO();

                            int size2 = Marshal.SizeOf(gestureInfo);
                            gestureInfo.cbSize = size2;

                            if (User32.GetGestureInfo(m.LParam, ref gestureInfo))
                            {
                                handled = true;
                                switch ((User32.GestureIDValues)gestureInfo.dwID)
                                {
                                    case User32.GestureIDValues.ZOOM:
                                        switch ((User32.GestureFlags)gestureInfo.dwFlags)
                                        {
                                            case User32.GestureFlags.GF_BEGIN:
                                                // For a zoom gesture, ullArguments carries the
                                                // distance between the two contact points; it
                                                // becomes the base for the steps that follow.
                                                mZoomBaseDist = (int)gestureInfo.ullArguments;
                                                mBaseZoom = mCamera.Zoom;
                                                mDesiredZoom = mBaseZoom;
                                                mZoomFactor = (mMaxZoom - mMinZoom) / (mZoomBaseDist * 3.0f);
                                                break;

                                            default:
                                                // Later zoom messages use the same formula and
                                                // clamping as the touch pinch in PreFilterMessage.
                                                int dist = (int)gestureInfo.ullArguments;

                                                float deltaDist = dist - mZoomBaseDist;

                                                mDesiredZoom = mBaseZoom + deltaDist*mZoomFactor;

                                                // clamp mDesiredZoom
                                                mDesiredZoom = Math.Max(mMinZoom, Math.Min(mMaxZoom, mDesiredZoom));

                                                mCamera.Zoom = (int)mDesiredZoom;

                                                break;
                                        }

                                        break;
                                }
                            }
                        }

                        break;
                }
            }

            base.WndProc(ref m);

            if (handled)
            {
                m.Result = new IntPtr(1);
            }
        }

        /// <summary>
        /// Returns true only on OS version 6.2 or later, with a digitizer that is both ready and
        /// integrated; an external or absent digitizer selects the gesture path.
        /// </summary>
        private bool IsTouchDevicePresent()
        {
            int digitizerStatus;

            if (Environment.OSVersion.Version >= new Version(6, 2))
            {
                digitizerStatus = User32.GetSystemMetrics(User32.SystemMetrics.SM_DIGITIZER);

                // check if digitizer is not ready, bail out
                if ((digitizerStatus & (int)User32.Digitizer.NID_READY) == 0)
                    return false;

                // check if this is an integrated touch digitizer
                if ((digitizerStatus & (int)User32.Digitizer.NID_INTEGRATED_TOUCH) != 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Both dimensions read as 0 when there is no camera.
        /// </summary>
        public int CameraWidth
        { 
            get 
            { 
                if (mCamera != null)
                {
                    return mCamera.Width;
                }

                return 0;
            } 
        }

        public int CameraHeight
        {
            get
            {
                if (mCamera != null)
                {
                    return mCamera.Height;
                }

                return 0;
            }
        }

        /// <summary>
        /// Sets the zoom to the lower end of the camera's range; nothing changes if no range is
        /// reported.
        /// </summary>
        public void ResetZoom()
        {
            if (mCamera == null) 
                return;

            long min, max;
            if (mCamera.GetZoomRange(out min, out max))
            {
                mCamera.Zoom = (int)min;
            }
        }

        /// <summary>
        /// The timer is stopped, so it fires once per mouse leave or per enabling of
        /// AllowRecordingShade.
        /// </summary>
        private void OnShadeFadeTimerTick(object sender, EventArgs e)
        {
            mShowCameraShade = false;
            mShadeTimer.Stop();
            Invalidate();
        }
    }
}
