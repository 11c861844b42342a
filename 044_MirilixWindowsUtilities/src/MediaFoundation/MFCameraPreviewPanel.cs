/*
 * Shows a live camera preview in a WinForms panel and forwards preview, snapshot, recording and
 * settings calls to an MFCamera. That camera is created only when a camera device and Media
 * Foundation are present; otherwise every wrapper returns a default. Painting draws the camera
 * frame, then a translucent bottom shade holding a recording timer, the microphone level control
 * and a level meter. The shade shows while recording, while the mouse hovers, and for two seconds
 * after it is enabled or the mouse leaves. Zoom has three sources that share the same zoom fields:
 * touch pointer messages caught by an application message filter when integrated touch is ready,
 * legacy gesture messages in WndProc otherwise, and Ctrl plus the mouse wheel.
 */
using System; using Mirilix.Utilities.MediaFoundation;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Mirilix.Windows.Utilities.Interop;
using Mirilix.Core.Utilities.Properties;
using Mirilix.Windows.Utilities.SensorAPI;
using Mirilix.Windows.Utilities.UI.Support;
using Mirilix.Core.Utilities.Interop;

namespace Mirilix.Windows.Utilities.MediaFoundation
{
    public class MFCameraPreviewPanel : Panel, IMessageFilter
    {
        /// <summary>
        /// Null when no camera device exists or Media Foundation is missing; every member below
        /// checks it before use.
        /// </summary>
        private MFCamera m_oCamera;

        /// <summary>
        /// Copied once from UsePointerApi in the constructor and never recomputed. It picks the
        /// pointer path in PreFilterMessage or the gesture path in WndProc.
        /// </summary>
        private bool m_bUsePointerApi;
        /// <summary>
        /// Finger distance in pixels when the current pinch started. Zero means no pinch is active,
        /// so pointer updates do not change the zoom.
        /// </summary>
        private int m_nZoomGestureStartDistance;
        private float m_nZoomStartValue;
        /// <summary>
        /// Zoom units added per pixel of change in finger distance, fixed when the pinch begins.
        /// </summary>
        private float m_fZoomStep;
        private float m_fZoomValue;
        /// <summary>
        /// Zoom range filled by GetZoomRange. The WM_GESTURE handler relies on WM_GESTURENOTIFY
        /// having filled it first.
        /// </summary>
        private long m_nMinZoom;
        private long m_nMaxZoom;
        /// <summary>
        /// Touch pointer IDs in the order they went down inside the panel. The first two entries
        /// are the pinch fingers.
        /// </summary>
        private List<uint> m_oTrackedTouchPointers = new List<uint>();

        private bool m_bHasFilter;
        /// <summary>
        /// Frame ID of the input frame that last started a pinch, so that one frame does not start
        /// it twice.
        /// </summary>
        private uint m_nTouchInteractionFrameID;
        private OrientationSensor m_oOrientationSensor;
        private bool m_bShowShade;
        private Timer m_oShadeVisibleTimer;
        private bool m_bAllowRecordingShade;
        /// <summary>
        /// Shade height of 28, passed through the UI scaling helper; the timer, meter and mic
        /// button are all centred on this band.
        /// </summary>
        private int m_iShadeHeight = FormsUtil.ScaleUIHiRes(28);
        private VolumeControl m_oMicLevelControl;
        /// <summary>
        /// Where the last mouse-down happened, used by OnMouseUp to tell a click from a drag.
        /// </summary>
        private Point m_oMouseDownPoint;

        public bool AllowRecordingShade
        {
            get { return m_bAllowRecordingShade; }
            // Setting true shows the shade at once and starts the two-second timer that hides it.
            // Setting false leaves the current state alone, and a running timer still hides the
            // shade when it ticks.
            set
            {
                m_bAllowRecordingShade = value;
                if(m_bAllowRecordingShade)
                {
                    m_bShowShade = true;
                    m_oShadeVisibleTimer.Start();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// The camera is built only when a camera device exists and Media Foundation is installed.
        /// Without it the panel still paints and accepts input, but shows no frame.
        /// </summary>
        public MFCameraPreviewPanel(string pCameraName)
        {
            DoubleBuffered = true;
            ResizeRedraw = true;


            if (MFCamera.CameraDeviceExists && MFCameraAPI.MediaFoundationIsInstalled())
            {
                m_oCamera = new MFCamera(this, pCameraName);

                // Re-raises the camera's timeout as this panel's own event, so callers subscribe
                // to the panel rather than to the camera.
                m_oCamera.ImageCaptureTimeout += () =>
                {
                    if (ImageCaptureTimeout != null)
                    {
                        ImageCaptureTimeout();
                    }
                };
            }

            m_bUsePointerApi = UsePointerApi;
            m_bHasFilter = false;
            m_bShowShade = false;
            // Single-shot use: each tick hides the shade, stops the timer and repaints.
            m_oShadeVisibleTimer = new Timer() { Interval = 2000 };
            m_oShadeVisibleTimer.Tick += (sender, e) =>
            {
                m_bShowShade = false;
                m_oShadeVisibleTimer.Stop();
                Invalidate();
            };

        }

        /// <summary>
        /// Must run before the panel gets mouse input or paints a shade, because OnMouseDown and
        /// OnPaint call the mic control without a null check. Positions are taken from the panel's
        /// size at the time of the call.
        /// </summary>
        public void InitializeMicLevelControl()
        {
            // Vertical position that centres the mic button in the shade band.
            int h = ClientRectangle.Bottom - m_iShadeHeight / 2 - VolumeControl.VOLUME_BUTTON_SIZE / 2;

            Graphics g = CreateGraphics();

            // Measures the widest level text "100" in the panel font, to size the control's level
            // label.
            SizeF s = g.MeasureString("100", Font);

            int w = (int)Math.Round(s.Width);
            int bh = (int)Math.Round(s.Height);

            g.Dispose();

            m_oMicLevelControl = new VolumeControl(Resources.capture_mic_16x16, new Rectangle(Bounds.Width - VolumeControl.VOLUME_BUTTON_OFFSET - VolumeControl.VOLUME_BUTTON_SIZE, h, VolumeControl.VOLUME_BUTTON_SIZE, VolumeControl.VOLUME_BUTTON_SIZE),
                new Size(w, bh), new Point(Bounds.Width - VolumeControl.VOLUME_SHADE_OFFSETX - VolumeControl.VOLUME_SHADE_WIDTH, ClientRectangle.Bottom - m_iShadeHeight - VolumeControl.VOLUME_SHADE_OFFSETY - VolumeControl.VOLUME_SHADE_HEIGHT), new Size(VolumeControl.VOLUME_SHADE_WIDTH, VolumeControl.VOLUME_SHADE_HEIGHT), VolumeControl.VOLUME_BAR_MARGIN);
            // Without a camera the control is still created and painted, but it is not wired to
            // any level or mute state.
            if (m_oCamera != null)
            {
                m_oMicLevelControl.Invalidate += () => { Invalidate(); };
                m_oMicLevelControl.LevelChanged += (pLevel) =>
                {
                    m_oCamera.MicLevel = pLevel;
                };
                // The control pulls the current level and mute state through these delegates, so
                // the camera stays the only owner of those values.
                m_oMicLevelControl.GetCurrentLevel = () => { return m_oCamera.MicLevel; };
                m_oMicLevelControl.MuteChanged += (pMute) =>
                {
                    m_oCamera.MicMuted = pMute;
                };
                m_oMicLevelControl.GetIsMuted = () => { return m_oCamera.MicMuted; };
            }
        }

        /// <summary>
        /// Low is returned when there is no camera.
        /// </summary>
        public CameraResolution Resolution
        {
            get
            {
                if (m_oCamera != null)
                    return m_oCamera.Resolution;
                return CameraResolution.Low;
            }
            set
            {
                if (m_oCamera != null)
                    m_oCamera.Resolution = value;
            }
        }

        public bool FlipOnPortrait
        {
            set
            {
                if (m_oCamera != null)
                    m_oCamera.FlipOnPortrait = value;
            }
        }

        public bool PreferencePanelIsOpen { get; set; } = false;

        /// <summary>
        /// Returns Failed without a camera. The orientation sensor is created on first start, then
        /// re-initialized on every start so its reading is fresh.
        /// </summary>
        public MFCameraAPI.BBMFError StartPreview(bool pAudioOnly)
        {
            if (m_oCamera != null)
            {
                if (m_oOrientationSensor == null)
                {
                    m_oOrientationSensor = new OrientationSensor();
                }
                m_oOrientationSensor.Initialize();
                // Rotation is applied before the preview starts, so the first frames already use
                // the device orientation; if the sensor is not ready the camera keeps its current
                // rotation.
                if (m_oOrientationSensor.IsReady)
                {
                    m_oCamera.Rotation = m_oOrientationSensor.Orientation;
                }

                return m_oCamera.StartPreview(pAudioOnly);
            }
            return MFCameraAPI.BBMFError.Failed;
        }

        public void StopPreview()
        {
            if (m_oCamera != null)
                m_oCamera.StopPreview();
        }

        /// <summary>
        /// After switching devices, the last sensor orientation is applied again to the newly
        /// selected camera.
        /// </summary>
        public void NextCamera()
        {
            if (m_oCamera != null)
            {
                m_oCamera.NextCamera();
                if (m_oOrientationSensor != null && m_oOrientationSensor.IsReady)
                {
                    m_oCamera.Rotation = m_oOrientationSensor.Orientation;
                }
            }
        }

        /// <summary>
        /// Reads false and ignores writes when there is no camera.
        /// </summary>
        public bool ThreadedCameraRelease
        {
            get
            {
                return m_oCamera != null && m_oCamera.ThreadedRelease;
            }
            set
            {
                if (m_oCamera != null)
                    m_oCamera.ThreadedRelease = value;
            }
        }

        public string CameraDeviceName
        {
            get
            {
                if (m_oCamera != null)
                    return m_oCamera.CameraDeviceName;
                return "";
            }
            set
            {
                if (m_oCamera != null)
                    m_oCamera.CameraDeviceName = value;
            }
        }

        public event Action ImageCaptureTimeout;
        /// <summary>
        /// Returns null when there is no camera.
        /// </summary>
        public Image TakeSnapshot()
        {
            if (m_oCamera != null)
                return m_oCamera.TakeSnapshot();
            return null;
        }
        public void BeginVideoCapture(string pFilepath)
        {
            if (m_oCamera != null)
                m_oCamera.BeginVideoCapture(pFilepath);
        }

        public void EndVideoCapture(IntPtr pPreviewFrameCallback)
        {
            if (m_oCamera != null)
                m_oCamera.EndVideoCapture(pPreviewFrameCallback);
        }

        public void BeginAudioCapture(string pFilepath)
        {
            if (m_oCamera != null)
                m_oCamera.BeginAudioCapture(pFilepath);
        }

        public void EndAudioCapture()
        {
            if (m_oCamera != null)
                m_oCamera.EndAudioCapture();
        }
        /// <summary>
        /// Touch input also arrives here as synthetic calls from PreFilterMessage, using the first
        /// finger's client coordinates.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            m_oMouseDownPoint = e.Location;
            m_oMicLevelControl.MouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Mouse-up reaches the mic control only while the recording shade is allowed, whereas
            // mouse-down always reaches it.
            if (AllowRecordingShade)
            {
                // The release counts as a click when the pointer moved less than 4 px along both
                // axes since mouse-down.
                bool containerClicked = (Math.Abs(e.Location.X - m_oMouseDownPoint.X) < 4 && Math.Abs(e.Location.Y - m_oMouseDownPoint.Y) < 4);
                m_oMicLevelControl.MouseUp(e, containerClicked);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (AllowRecordingShade)
            {
                // The mic control sets r when its look changed and the panel needs repainting.
                bool r = false;
                m_oMicLevelControl.MouseMove(e, ref r);
                if (r)
                {
                    Invalidate();
                }
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // Hovering keeps the shade visible: the timer is stopped, so it cannot hide the shade
            // while the pointer is over the panel.
            if (AllowRecordingShade)
            {
                m_oShadeVisibleTimer.Stop();
                m_bShowShade = true;
                Invalidate();
            }
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (AllowRecordingShade)
            {
                // Leaving starts the countdown, so the shade disappears two seconds later unless
                // the pointer comes back first.
                m_oShadeVisibleTimer.Start();
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (m_oCamera != null)
            {
                // The camera frame is drawn first so the shade and meter paint over it.
                m_oCamera.PaintBufferImage(e.Graphics);

                // While recording, the shade stays regardless of the timer.
                if ((m_bShowShade || m_oCamera.Recording))
                {
                    // Alpha 200 on dark gray, so the preview shows faintly through the shade.
                    SolidBrush l_oBrush = new SolidBrush(Color.FromArgb(200, Color.FromArgb(34, 34, 34)));
                    int l_iPadding = FormsUtil.ScaleUIHiRes(8);
                    e.Graphics.FillRectangle(l_oBrush, new Rectangle(0, ClientRectangle.Bottom - m_iShadeHeight, Bounds.Width,
                        m_iShadeHeight));


                    if (m_oCamera.Recording)
                    {
                        e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;

                        e.Graphics.DrawImage(Resources.capture_record,
                            new Point(l_iPadding, ClientRectangle.Bottom - m_iShadeHeight / 2 - Resources.capture_record.Height / 2));

                        // The elapsed time is turned into a DateTime only to format it. Only
                        // minutes and seconds are shown, so 1 h 5 min 10 s displays as 05:10.
                        DateTime l_oDateTime = new DateTime((DateTime.Now - m_oCamera.StartRecordTime).Ticks);
                        string l_oDisplayText = l_oDateTime.ToString("mm\\:ss");
                        SizeF l_oTextSize = e.Graphics.MeasureString(l_oDisplayText, Font);

                        e.Graphics.DrawString(l_oDisplayText, Font, Brushes.White,
                            new PointF(l_iPadding * 2 + Resources.capture_record.Width,
                            ClientRectangle.Bottom - m_iShadeHeight / 2 - l_oTextSize.Height / 2));

                    }

                    m_oMicLevelControl.Paint(e.Graphics, l_oBrush, Font);

                    int l_iMeterAreaWidth = FormsUtil.ScaleUIHiRes(8);
                    // The meter bar can reach three quarters of the shade height; for a 28 px
                    // shade that is 21 px.
                    int l_iMaxBarHeight = (int)(m_iShadeHeight * 0.75f);

                    float l_fPtoPRatio = m_oCamera.GetLatestP2PRatio();
                    // Example: ratio 0.5 with a 21 px maximum gives a 10 px bar; heights under 2
                    // px are dropped to 0, so a near-silent level draws nothing.
                    int l_iBarHeight = (int)(l_iMaxBarHeight * l_fPtoPRatio);
                    if (l_iBarHeight < 2)
                        l_iBarHeight = 0;
                    Brush l_oColor = Brushes.Green;
                    // Above 0.9 the bar turns red and above 0.8 orange; otherwise it is green.
                    if (l_fPtoPRatio > .9f)
                        l_oColor = Brushes.Red;
                    else if (l_fPtoPRatio > .8f)
                        l_oColor = Brushes.Orange;

                    // The bar sits left of the mic button. Its top is moved down by the unused
                    // height, so the bar grows upward from a fixed base: with shade 28, max 21 and
                    // bar 10, the top is Bottom-13 and the base stays at Bottom-3.
                    Rectangle l_oMeterBar = new Rectangle(Bounds.Width - VolumeControl.VOLUME_BUTTON_OFFSET * 2 - VolumeControl.VOLUME_BUTTON_SIZE - l_iMeterAreaWidth,
                        ClientRectangle.Bottom - m_iShadeHeight / 2 - l_iMaxBarHeight / 2 + (l_iMaxBarHeight - l_iBarHeight),
                        l_iMeterAreaWidth, l_iBarHeight);

                    e.Graphics.FillRectangle(l_oColor, l_oMeterBar);

                    // Only the brush created here is disposed; the shared Brushes instances are
                    // not.
                    l_oBrush.Dispose();
                }
            }
        }
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            // The filter is active only while the panel is visible, so hidden panels do not
            // swallow touch or wheel input. m_bHasFilter keeps add and remove paired so the filter
            // is never added twice.
            if (Visible)
            {
                if (m_bHasFilter == false)
                {
                    Application.AddMessageFilter(this);
                    m_bHasFilter = true;
                }
            }
            else
            {
                if (m_bHasFilter)
                {
                    Application.RemoveMessageFilter(this);
                    m_bHasFilter = false;
                }
            }
        }
        protected override void Dispose(bool disposing)
        {
            // Removed even when OnVisibleChanged already removed it. The camera is released on
            // both dispose paths; the timer only when disposing is true.
            Application.RemoveMessageFilter(this);
            if (m_oCamera != null)
            {
                m_oCamera.Dispose();
                m_oCamera = null;
            }
            if (disposing && m_oShadeVisibleTimer != null)
            {
                m_oShadeVisibleTimer.Stop();
                m_oShadeVisibleTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);

            // Runs on every resize; ResizeRedraw, set in the constructor, also forces the repaint.
            if (m_oCamera != null)
                m_oCamera.GetVideoInfo();
        }

        /// <summary>
        /// Sees messages for the whole application before dispatch. Returning true consumes the
        /// message, so handled touch and Ctrl-wheel input never reaches other controls.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            bool l_bReturnValue = false;

            // The pointer path needs a camera, the pointer API chosen at construction, and a
            // closed preferences panel.
            if (m_oCamera != null && m_bUsePointerApi && !PreferencePanelIsOpen)
            {
                switch(m.Msg)
                {
                    case User32.WM_POINTERDOWN:
                        {
                            uint l_nPointerId;
                            bool l_bHasPointerWParam;
                            User32.POINTER_INPUT_TYPE l_ePointerType;
                            l_nPointerId = User32.GET_POINTERID_WPARAM(m.WParam, out l_bHasPointerWParam);
                            // Only touch pointers are handled; pen and mouse pointers pass through
                            // unchanged.
                            if (l_bHasPointerWParam && User32.GetPointerType(l_nPointerId, out l_ePointerType) && l_ePointerType == User32.POINTER_INPUT_TYPE.PT_TOUCH)
                            {
                                User32.POINTER_TOUCH_INFO l_oTouchInfo;
                                if (User32.GetPointerTouchInfo(l_nPointerId, out l_oTouchInfo))
                                {
                                    Point l_oCoords = new Point(l_oTouchInfo.pointerInfo.ptPixelLocation.x, l_oTouchInfo.pointerInfo.ptPixelLocation.y);
                                    l_oCoords = PointToClient(l_oCoords);
                                    Rectangle l_oClientRect = ClientRectangle;
                                    // Touches outside the panel are neither tracked nor consumed.
                                    if (l_oClientRect.Contains(l_oCoords))
                                    {
                                        l_bReturnValue = true;
                                        if (!m_oTrackedTouchPointers.Contains(l_nPointerId))
                                        {
                                            m_oTrackedTouchPointers.Add(l_nPointerId);
                                        }
                                        // Only the first finger becomes a mouse-down; a second
                                        // finger starts a pinch instead of a click.
                                        if (m_oTrackedTouchPointers.Count == 1)
                                        {
                                            OnMouseDown(new MouseEventArgs(MouseButtons.Left, 0, l_oCoords.X, l_oCoords.Y, 0));
                                        }
                                    }
                                }
                                // Every touch-down cancels a running pinch. Only exactly two
                                // tracked fingers start a new one, so a third finger stops zooming
                                // until the count drops back to two.
                                m_nZoomGestureStartDistance = 0;
                                if (m_oTrackedTouchPointers.Count == 2 && m_oCamera.GetZoomRange(out m_nMinZoom, out m_nMaxZoom))
                                {
                                    User32.POINTER_TOUCH_INFO l_oPointerInfoA, l_oPointerInfoB;
                                    // When two fingers arrive in the same input frame, the frame
                                    // ID keeps the pinch from being set up twice.
                                    if (User32.GetPointerTouchInfo(m_oTrackedTouchPointers[0], out l_oPointerInfoA) && l_oPointerInfoA.pointerInfo.frameID != m_nTouchInteractionFrameID)
                                    {
                                        m_nTouchInteractionFrameID = l_oPointerInfoA.pointerInfo.frameID;
                                        if (User32.GetPointerTouchInfo(m_oTrackedTouchPointers[1], out l_oPointerInfoB))
                                        {
                                            m_nZoomGestureStartDistance = (int)Math.Sqrt(Math.Pow(l_oPointerInfoA.pointerInfo.ptPixelLocation.x - l_oPointerInfoB.pointerInfo.ptPixelLocation.x, 2) + Math.Pow(l_oPointerInfoA.pointerInfo.ptPixelLocation.y - l_oPointerInfoB.pointerInfo.ptPixelLocation.y, 2));

                                            m_nZoomStartValue = m_oCamera.Zoom;
                                            m_fZoomValue = m_nZoomStartValue;
                                            // The step makes a spread of three times the start
                                            // distance cover the whole range. Example: range 0 to
                                            // 300 and start distance 200 give 300 / 600 = 0.5
                                            // units per pixel.
                                            m_fZoomStep = (m_nMaxZoom - m_nMinZoom) / (m_nZoomGestureStartDistance * 3.0f);
                                        }
                                    }
                                }
                            }
                        }
                        break;

                    case User32.WM_POINTERUP:
                        {
                            uint l_nPointerId;
                            bool l_bHasPointerWParam;
                            User32.POINTER_INPUT_TYPE l_ePointerType;
                            l_nPointerId = User32.GET_POINTERID_WPARAM(m.WParam, out l_bHasPointerWParam);
                            if (l_bHasPointerWParam && User32.GetPointerType(l_nPointerId, out l_ePointerType) && l_ePointerType == User32.POINTER_INPUT_TYPE.PT_TOUCH)
                            {
                                if (m_oTrackedTouchPointers.Contains(l_nPointerId))
                                {
                                    // Only a lone finger produces a mouse-up; lifting during a
                                    // pinch sends none.
                                    if (m_oTrackedTouchPointers.Count == 1)
                                    {
                                        User32.POINTER_TOUCH_INFO l_oTouchInfo;
                                        if (User32.GetPointerTouchInfo(l_nPointerId, out l_oTouchInfo))
                                        {
                                            Point l_oCoords = new Point(l_oTouchInfo.pointerInfo.ptPixelLocation.x, l_oTouchInfo.pointerInfo.ptPixelLocation.y);
                                            l_oCoords = PointToClient(l_oCoords);
                                            OnMouseUp(new MouseEventArgs(MouseButtons.Left, 0, l_oCoords.X, l_oCoords.Y, 0));
                                        }
                                    }
                                    // Lifting either pinch finger ends the pinch, but lifting a
                                    // third finger does not.
                                    if (m_oTrackedTouchPointers.IndexOf(l_nPointerId) < 2)
                                    {
                                        m_nZoomGestureStartDistance = 0;
                                    }

                                    m_oTrackedTouchPointers.Remove(l_nPointerId);
                                    l_bReturnValue = true;
                                }
                                // The pinch also ends whenever fewer than two fingers remain, for
                                // example after an untracked pointer lifts.
                                if(m_oTrackedTouchPointers.Count < 2)
                                {
                                    m_nZoomGestureStartDistance = 0;
                                }
                            }



                        }
                        break;

                    case User32.WM_POINTERUPDATE:
                        {
                            uint l_nPointerId;
                            bool l_bHasPointerWParam;
                            User32.POINTER_INPUT_TYPE l_ePointerType;
                            l_nPointerId = User32.GET_POINTERID_WPARAM(m.WParam, out l_bHasPointerWParam);
                            if (l_bHasPointerWParam && User32.GetPointerType(l_nPointerId, out l_ePointerType) && l_ePointerType == User32.POINTER_INPUT_TYPE.PT_TOUCH)
                            {
                                // While pinching, updates from any touch pointer are consumed and
                                // the zoom is recomputed from the first two tracked fingers.
                                if (m_oTrackedTouchPointers.Count > 1 && m_nZoomGestureStartDistance > 0)
                                {
                                    User32.POINTER_TOUCH_INFO l_oPointerInfoA, l_oPointerInfoB;
                                    if (User32.GetPointerTouchInfo(m_oTrackedTouchPointers[0], out l_oPointerInfoA) && User32.GetPointerTouchInfo(m_oTrackedTouchPointers[1], out l_oPointerInfoB))
                                    {
                                        int l_nDifference = (int)Math.Sqrt(Math.Pow(l_oPointerInfoA.pointerInfo.ptPixelLocation.x - l_oPointerInfoB.pointerInfo.ptPixelLocation.x, 2) + Math.Pow(l_oPointerInfoA.pointerInfo.ptPixelLocation.y - l_oPointerInfoB.pointerInfo.ptPixelLocation.y, 2)) - m_nZoomGestureStartDistance;
                                        // Example: start zoom 100 and step 0.5, fingers moving
                                        // from 200 to 260 px apart, gives a difference of 60 and a
                                        // zoom of 130.
                                        m_fZoomValue = m_nZoomStartValue + l_nDifference * m_fZoomStep;

                                        // Clamped to the range read at pinch start, then truncated
                                        // to int for the camera.
                                        m_fZoomValue = Math.Max(m_nMinZoom, Math.Min(m_nMaxZoom, m_fZoomValue));

                                        m_oCamera.Zoom = (int)m_fZoomValue;
                                    }
                                    l_bReturnValue = true;
                                }
                                else if (m_oTrackedTouchPointers.Count == 1 && m_oTrackedTouchPointers.Contains(l_nPointerId))
                                {
                                    User32.POINTER_TOUCH_INFO l_oTouchInfo;
                                    if (User32.GetPointerTouchInfo(l_nPointerId, out l_oTouchInfo))
                                    {
                                        Point l_oCoords = new Point(l_oTouchInfo.pointerInfo.ptPixelLocation.x, l_oTouchInfo.pointerInfo.ptPixelLocation.y);
                                        l_oCoords = PointToClient(l_oCoords);
                                        OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, l_oCoords.X, l_oCoords.Y, 0));
                                    }
                                    l_bReturnValue = true;
                                }
                            }
                        
                        }
                        break;
                }
            }
            // Checked whether or not the pointer API is in use, and whether or not the preferences
            // panel is open.
            if (m_oCamera != null && m.Msg == User32.WM_MOUSEWHEEL)
            {
                // Overrides scrolling from spoofed mouse input recieved during pinch-zoom, or control + scroll for zoom
                if ((ModifierKeys & Keys.Control) == Keys.Control && ClientRectangle.Contains(PointToClient(Cursor.Position)))
                {
                    l_bReturnValue = true;
                    // The signed high word of WParam holds the wheel delta. Integer division by
                    // 120 counts whole notches, so a delta of 240 gives 2, -120 gives -1, and 60
                    // gives 0 with no zoom change.
                    int l_iDelta = ((int)(long)m.WParam >> 16) / 120;

                    if (m_oCamera.GetZoomRange(out m_nMinZoom, out m_nMaxZoom))
                    {
                        // Each notch moves a tenth of the range. Example: range 100 to 500 is 400
                        // wide, so 40 per notch and +80 for two notches. The sum is not clamped
                        // here.
                        m_oCamera.Zoom = m_oCamera.Zoom + (int)((m_nMaxZoom - m_nMinZoom) / 10.0f * l_iDelta);
                    }
                }
            }

            return l_bReturnValue;
        }

        protected override void WndProc(ref Message m)
        {
            bool l_bReturnResult = false;
            // The gesture path runs only when the pointer API is off, so the two zoom paths never
            // both act on one touch.
            if (m_oCamera != null && !m_bUsePointerApi)
            {
                switch (m.Msg)
                {
                    default:
                        break;

                    case User32.WM_GESTURENOTIFY:
                        // Gestures are configured only when the camera reports a zoom range; this
                        // call also fills the range fields that the WM_GESTURE handler checks.
                        if (m_oCamera.GetZoomRange(out m_nMinZoom, out m_nMaxZoom))
                        {
                            User32.GESTURECONFIG gc = new User32.GESTURECONFIG();

                            int gcSize = Marshal.SizeOf(gc);

                            // Gesture ID 3 is the ID the WM_GESTURE handler below treats as zoom.
                            gc.dwID = 3;
                            gc.dwWant = 1;
                            gc.dwBlock = 0;

                            // The structure is copied to unmanaged memory for the call and freed
                            // right after.
                            IntPtr gcPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(User32.GESTURECONFIG)));

                            Marshal.StructureToPtr(gc, gcPtr, false);
                            User32.SetGestureConfig(Handle, 0, 1, gcPtr, gcSize);
                            Marshal.FreeHGlobal(gcPtr);

                            l_bReturnResult = true;
                        }
                        break;

                    case User32.WM_GESTURE:
                        // m_nMaxZoom above zero shows that WM_GESTURENOTIFY found a zoom range;
                        // until then gestures are ignored.
                        if (m_oCamera != null && m_nMaxZoom > 0)
                        {
                            User32.GESTUREINFO gi = new User32.GESTUREINFO();

                            int hSize = Marshal.SizeOf<User32.GESTUREINFO>(gi);

                            gi.cbSize = hSize;

                            if (User32.GetGestureInfo(m.LParam, ref gi))
                            {
                                l_bReturnResult = true;

                                switch (gi.dwID)
                                {
                                    case 3:
                                        switch (gi.dwFlags)
                                        {
                                            case User32.GF_BEGIN:
                                                // On begin, ullArguments holds the starting
                                                // distance, and the step uses the same three-times
                                                // rule as the pointer path.
                                                m_nZoomGestureStartDistance = (int)gi.ullArguments;
                                                m_nZoomStartValue = m_oCamera.Zoom;
                                                m_fZoomValue = m_nZoomStartValue;
                                                m_fZoomStep = (m_nMaxZoom - m_nMinZoom) / (m_nZoomGestureStartDistance * 3.0f);
                                                break;

                                            default:
                                                {
                                                    // Later zoom messages compare their distance with
                                                    // the start distance; clamping and truncation match
                                                    // the pointer path.
                                                    int difference = (int)gi.ullArguments - m_nZoomGestureStartDistance;
                                                    m_fZoomValue = m_nZoomStartValue + difference * m_fZoomStep;
                                                    
                                                    m_fZoomValue = Math.Max(m_nMinZoom, Math.Min(m_nMaxZoom, m_fZoomValue));

                                                    m_oCamera.Zoom = (int)m_fZoomValue;
                                                }
                                                break;
                                        }
                                        break;
                                }
                            }
                        }
                        break;
                }
            }
            // The base handler always runs; for handled messages its result is then replaced with
            // 1.
            base.WndProc(ref m);
            if (l_bReturnResult)
            {
                m.Result = (IntPtr)1;
            }
        }

        private bool UsePointerApi
        {
            get
            {
                // The pointer API is chosen only on OS version 6.2 or later, and only when the
                // digitizer reports both ready and integrated touch; otherwise the legacy gesture
                // path is used.
                if (Environment.OSVersion.Version >= new Version(6, 2))
                {
                    var systemMetricDigitizer = (User32.Digitizer)User32.GetSystemMetrics(User32.SystemMetrics.SM_DIGITIZER);
                    if ((systemMetricDigitizer & User32.Digitizer.NID_READY) == 0)
                    {
                        return false;
                    }
                    if ((systemMetricDigitizer & User32.Digitizer.NID_INTEGRATED_TOUCH) != 0)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Both sizes read 0 when there is no camera.
        /// </summary>
        public int CameraWidth { get { if (m_oCamera != null) { return m_oCamera.Width; } return 0; } }
        public int CameraHeight { get { if (m_oCamera != null) { return m_oCamera.Height; } return 0; } }
        /// <summary>
        /// Resets zoom to the lower end of the camera's range; nothing changes if there is no
        /// camera or no zoom range.
        /// </summary>
        public void ResetZoom()
        {
            if (m_oCamera == null)
                return;
            long l_nMinZoom;
            long l_nMaxZoom;
            if (m_oCamera.GetZoomRange(out l_nMinZoom, out l_nMaxZoom))
            {
                m_oCamera.Zoom = (int)l_nMinZoom;
            }
        }
    }
}
