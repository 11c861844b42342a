/*
 * A Windows Forms panel that shows a live camera preview and routes mouse, touch and wheel input
 * into camera controls. The constructor creates an MFCamera only when a camera device exists and
 * Media Foundation is installed; nearly every public member forwards to it and does nothing, or
 * returns a default, when there is none. OnPaint draws the camera's buffered frame and, while
 * recording or while the shade is shown, a dark bottom bar holding the record timer, the mic level
 * control and a peak meter. Touch goes either through PreFilterMessage, registered as an
 * application message filter while the panel is visible, or through the legacy WM_GESTURE path in
 * WndProc; UsePointerApi picks one at construction. InitializeMicLevelControl must run before any
 * mouse input reaches the panel, because OnMouseDown uses the control without a null check.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Mirilix.Core.Utilities.Interop;
using Mirilix.Core.Utilities.Properties;
using Mirilix.Windows.Utilities.SensorAPI;
using Mirilix.Core.Utilities.UI.Support;

namespace Mirilix.Core.Utilities.MediaFoundation
{
	public class MFCameraPreviewPanel : Panel, IMessageFilter
	{
		/// <summary>
		/// Null when no camera device or no Media Foundation was found, and again after Dispose;
		/// every member that touches it checks for null first.
		/// </summary>
		private MFCamera		m_oCamera;
		/// <summary>
		/// Fixed once in the constructor: true sends touch through PreFilterMessage, false sends it
		/// through WM_GESTURE in WndProc.
		/// </summary>
		private bool            m_bUsePointerApi;
		/// <summary>
		/// Finger distance at the start of a pinch; zero means no pinch is active, and
		/// WM_POINTERUPDATE zooms only while it is positive.
		/// </summary>
		private int				m_nZoomGestureStartDistance;
		private float			m_nZoomStartValue;
		/// <summary>
		/// Zoom units per unit of change in finger distance. For a range of 0 to 300 and a start
		/// distance of 100 it is 300 / (100 * 3) = 1, so spreading the fingers by their whole
		/// starting distance moves a third of the range.
		/// </summary>
		private float			m_fZoomStep;
		private float			m_fZoomValue;
		/// <summary>
		/// Zoom limits, refreshed from GetZoomRange at gesture setup and on each Ctrl+wheel, and
		/// used to clamp gesture zoom.
		/// </summary>
		private long			m_nMinZoom;
		private long			m_nMaxZoom;
        private bool            m_bHasFilter;
        /// <summary>
        /// Pointer frame that last set up a two-finger zoom, so that setup runs once per frame.
        /// </summary>
        private uint            m_nTouchInteractionFrameID;
        /// <summary>
        /// Created on the first StartPreview; NextCamera reads it, so StartPreview has to come
        /// first.
        /// </summary>
        private OrientationSensor m_oOrientationSensor;

        /// <summary>
        /// Height of the bottom bar; it is used for both painting and the mic control layout.
        /// </summary>
        private int m_iShadeHeight = FormsUtil.ScaleUIHiRes(28);
        /// <summary>
        /// Shows the bar outside of recording; OnPaint also draws the bar whenever the camera is
        /// recording.
        /// </summary>
        private bool m_bShowShade;
        /// <summary>
        /// Hides the bar 2000 ms after it is started; the mouse-enter handler stops it so the bar
        /// stays up while the cursor is over the panel.
        /// </summary>
        private System.Windows.Forms.Timer m_oShadeVisibleTimer;
        private bool m_bAllowRecordingShade;
        public bool AllowRecordingShade
        {
            get { return m_bAllowRecordingShade; }
            // Setting true shows the bar at once and starts the hide countdown. Setting false
            // leaves the bar and the timer as they are, but the mouse handlers then stop managing
            // the bar.
            set
            {
                m_bAllowRecordingShade = value;
                if (m_bAllowRecordingShade) {
                    m_bShowShade = true;
                    m_oShadeVisibleTimer.Start();
                    this.Invalidate();
                }
            }
        }

        private VolumeControl m_oMicLevelControl;
        /// <summary>
        /// Places the mic control at the right end of the bar, using the bounds at call time;
        /// OnResize does not lay it out again. The label size comes from measuring "100" in the
        /// panel font. The control gets its camera callbacks only if a camera exists.
        /// </summary>
        public void InitializeMicLevelControl()
        {
            // Centres the button vertically within the bar.
            int btnY = this.ClientRectangle.Bottom - m_iShadeHeight / 2 - VolumeControl.VOLUME_BUTTON_SIZE / 2;
            System.Drawing.Graphics g = CreateGraphics();
            SizeF sizef = g.MeasureString("100", this.Font);
            int x = (int)Math.Round(sizef.Width);
            int y = (int)Math.Round(sizef.Height);
            g.Dispose();
            m_oMicLevelControl = new VolumeControl(
                Resources.capture_mic_16x16,
                new Rectangle(this.Bounds.Width - VolumeControl.VOLUME_BUTTON_OFFSET - VolumeControl.VOLUME_BUTTON_SIZE, btnY, VolumeControl.VOLUME_BUTTON_SIZE, VolumeControl.VOLUME_BUTTON_SIZE),
                new Size(x, y),
                new Point(this.Bounds.Width - VolumeControl.VOLUME_SHADE_OFFSETX - VolumeControl.VOLUME_SHADE_WIDTH, this.ClientRectangle.Bottom - m_iShadeHeight - VolumeControl.VOLUME_SHADE_OFFSETY - VolumeControl.VOLUME_SHADE_HEIGHT),
                new Size(VolumeControl.VOLUME_SHADE_WIDTH, VolumeControl.VOLUME_SHADE_HEIGHT),
                VolumeControl.VOLUME_BAR_MARGIN);

            // These delegates tie the control's level and mute to the camera's microphone in both
            // directions.
            if (m_oCamera != null) {
                m_oMicLevelControl.Invalidate += new Action(this.Invalidate);
                m_oMicLevelControl.LevelChanged += new Action<float>((pLevel) => { m_oCamera.MicLevel = pLevel; });
                m_oMicLevelControl.GetCurrentLevel = new Func<float>(() => { return m_oCamera.MicLevel; });

                m_oMicLevelControl.MuteChanged += new Action<bool>((pMute) => { m_oCamera.MicMuted = pMute; });
                m_oMicLevelControl.GetIsMuted = new Func<bool>(() => { return m_oCamera.MicMuted; });
            }
        }

        /// <summary>
        /// Saved on every mouse down, real or synthesised from touch, so OnMouseUp can tell a click
        /// from a drag.
        /// </summary>
        private Point m_oMouseDownPoint;

        /// <summary>
        /// Touch pointer IDs in the order they went down; entries 0 and 1 are the two pinch
        /// fingers.
        /// </summary>
        private List<uint>		m_oTrackedTouchPointers = new List<uint>();

		public MFCameraPreviewPanel(string pCameraName)
		{
			this.DoubleBuffered = true;
			this.ResizeRedraw = true;

			// Without both conditions no camera is created, and the panel only paints its
			// background.
			if (MFCamera.CameraDeviceExists &&
                Mirilix.Core.Utilities.MediaFoundation.MFCameraAPI.MediaFoundationIsInstalled())
			{
				m_oCamera = new MFCamera(this, pCameraName);

				// When the image cannot be grabbed from the camera before the
				// timeout period has elapsed assume that the camera has locked up
				// and released it. That way another instance of this code can use
				// it.

				m_oCamera.ImageCaptureTimeout += new Action( () =>
                {
                    if (this.ImageCaptureTimeout != null) {
                        this.ImageCaptureTimeout();
                    }
                });
			}

            // Read once; a digitizer change later has no effect on this panel.
            m_bUsePointerApi = this.UsePointerApi;

            m_bHasFilter = false;

            m_bShowShade = false;
            m_oShadeVisibleTimer = new System.Windows.Forms.Timer();
            m_oShadeVisibleTimer.Interval = 2000;
            // The tick stops the timer, so each Start hides the bar only once.
            m_oShadeVisibleTimer.Tick += new EventHandler((sender, e) => { 
                m_bShowShade = false;
                m_oShadeVisibleTimer.Stop();
                this.Invalidate();
            });
        }

		public Mirilix.Core.Utilities.MediaFoundation.CameraResolution Resolution
		{
			get
			{
				if (m_oCamera != null)
				{
					return m_oCamera.Resolution;
				}

				// Low is reported when there is no camera.
				return Mirilix.Core.Utilities.MediaFoundation.CameraResolution.Low;
			}

			set
			{
				if (m_oCamera != null)
				{
					m_oCamera.Resolution = value;
				}
			}
		}

        public bool FlipOnPortrait
        {
            set
            {
                if (m_oCamera != null)
                {
                    m_oCamera.FlipOnPortrait = value;
                }
            }
        }

        public bool PreferencePanelIsOpen { get; set; }

        /// <summary>
        /// Returns Failed without a camera. The sensor is created once but initialised on every
        /// start. Its orientation is applied as the camera rotation before preview begins, and only
        /// if the sensor reports ready.
        /// </summary>
        public MFCameraAPI.BBMFError StartPreview(bool pAudioOnly)
		{
			if (m_oCamera != null)
			{
                if (m_oOrientationSensor == null) {
                    m_oOrientationSensor = new OrientationSensor();
                }
                m_oOrientationSensor.Initialize();

                if (m_oOrientationSensor.IsReady) {
                    m_oCamera.Rotation = m_oOrientationSensor.Orientation;
                }

				return m_oCamera.StartPreview(pAudioOnly);
			}

            return MFCameraAPI.BBMFError.Failed;
		}
		
		public void StopPreview()
		{
			if (m_oCamera != null)
			{
				m_oCamera.StopPreview();
			}
		}

		public void NextCamera()
		{
			if (m_oCamera != null)
			{
                // Re-applies the sensor orientation after switching, since the newly chosen device
                // starts with its own rotation.
                m_oCamera.NextCamera();
                if (m_oOrientationSensor.IsReady)
                {
                    m_oCamera.Rotation = m_oOrientationSensor.Orientation;
                }
			}
		}

		public bool ThreadedCameraRelease
		{
			get
			{
				// False when there is no camera.
				return (m_oCamera != null) ? m_oCamera.ThreadedRelease : false;
			}

			set
			{
				if (m_oCamera != null)
				{
					m_oCamera.ThreadedRelease = value;
				}
			}
		}

		#region Event handling

		//
		// When the image cannot be grabbed from the camera before the timeout
		// period has elapsed assume that the camera has locked up and released
		// it. That way another instance of this code can use it.
		//
		public event Action ImageCaptureTimeout;

		#endregion

		#region Bitmap capture and video methods

		[SuppressMessage("Microsoft.Interoperability", "CA1404:CallGetLastErrorImmediatelyAfterPInvoke")]
		public Image TakeSnapshot()
		{
			// Returns null when there is no camera.
			if (m_oCamera != null)
			{
				return m_oCamera.TakeSnapshot();
			}

			return null;
		}

		public void BeginVideoCapture(string pFilepath)
		{
			if (m_oCamera != null)
			{
				m_oCamera.BeginVideoCapture(pFilepath);
			}
		}

		public void EndVideoCapture(IntPtr pPreviewFrameCallback)
		{
			if (m_oCamera != null)
			{
				m_oCamera.EndVideoCapture(pPreviewFrameCallback);
			}
		}

		public void BeginAudioCapture(string pFilepath)
		{
			if (m_oCamera != null)
			{
				m_oCamera.BeginAudioCapture(pFilepath);
			}
		}

		public void EndAudioCapture()
		{
			if (m_oCamera != null)
			{
				m_oCamera.EndAudioCapture();
			}
		}

		#endregion

		#region Control base class methods

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Forwards to the mic control even when AllowRecordingShade is false, unlike the other
            // mouse handlers.
            base.OnMouseDown(e);

            m_oMouseDownPoint = e.Location;
            m_oMicLevelControl.MouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            // Mouse up reaches the mic control only while the shade is allowed, so a press made
            // while it was disallowed gets no matching up.
            if (AllowRecordingShade) {
                // Counts as a click only when both axes moved less than 4 pixels, so a drag along
                // one axis is no click.
                bool clicked = Math.Abs(e.Location.X - m_oMouseDownPoint.X) < 4 && Math.Abs(e.Location.Y - m_oMouseDownPoint.Y) < 4;
                m_oMicLevelControl.MouseUp(e, clicked);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (AllowRecordingShade) {
                // The mic control sets refresh when its look changed, so the panel repaints only
                // then.
                bool refresh = false;
                m_oMicLevelControl.MouseMove(e, ref refresh);

                if (refresh) {
                    this.Invalidate();
                }
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);

            if (AllowRecordingShade) {
                // Stopping the countdown keeps the bar visible for as long as the cursor stays
                // over the panel.
                m_oShadeVisibleTimer.Stop();
                m_bShowShade = true;
                this.Invalidate();
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            if (AllowRecordingShade) {
                // Restarts the 2 second countdown that hides the bar.
                m_oShadeVisibleTimer.Start();
            }
        }

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			if (m_oCamera != null)
			{
				m_oCamera.PaintBufferImage(e.Graphics);

                if (m_bShowShade || m_oCamera.Recording) {
                    // Alpha 200 over dark gray lets the video show faintly through the bar.
                    SolidBrush fillBrush = new SolidBrush(Color.FromArgb(200, Color.FromArgb(34, 34, 34)));
                    int btnHorzSpacing = FormsUtil.ScaleUIHiRes(8);
                    e.Graphics.FillRectangle(fillBrush, new Rectangle(0, this.ClientRectangle.Bottom - m_iShadeHeight, this.Bounds.Width, m_iShadeHeight));

                    if (m_oCamera.Recording)
                    {
                        e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                        e.Graphics.DrawImage(Resources.capture_record, new Point(btnHorzSpacing, this.ClientRectangle.Bottom - m_iShadeHeight / 2 - Resources.capture_record.Height / 2));

                        // Elapsed time is turned into a DateTime and formatted as minutes and
                        // seconds only, so hours drop out: 1 h 05 min 10 s shows as "05:10".
                        DateTime timeDate = new DateTime((DateTime.Now - m_oCamera.StartRecordTime).Ticks);
                        string txt = timeDate.ToString("mm\\:ss");
                        SizeF sizef = e.Graphics.MeasureString(txt, this.Font);
                        e.Graphics.DrawString(txt, this.Font, Brushes.White, new PointF(btnHorzSpacing * 2 + Resources.capture_record.Width, this.ClientRectangle.Bottom - m_iShadeHeight / 2 - sizef.Height / 2));
                    }

                    m_oMicLevelControl.Paint(e.Graphics, fillBrush, this.Font);

                    // Peak meter just left of the mic button. With a bar height of 28,
                    // maxBarHeight is 21, and a ratio of 0.5 gives 10 pixels. Heights under 2 are
                    // drawn as nothing. Above 0.9 the bar is red, above 0.8 orange, otherwise
                    // green.
                    int meterWidth = FormsUtil.ScaleUIHiRes(8);
                    int maxBarHeight = (int)(m_iShadeHeight * 0.75f);
                    float p2p = m_oCamera.GetLatestP2PRatio();
                    int audioP2PHeight = (int)(maxBarHeight * p2p);
                    if (audioP2PHeight < 2)
                    {
                        audioP2PHeight = 0;
                    }
                    Brush barBrush = Brushes.Green;
                    if (p2p > .9f)
                    {
                        barBrush = Brushes.Red;
                    }
                    else if (p2p > .8f)
                    {
                        barBrush = Brushes.Orange;
                    }

                    // The top edge is moved down by the unused height, so the bar keeps its bottom
                    // fixed and grows upward inside a band centred in the shade.
                    Rectangle r = new Rectangle(this.Bounds.Width - VolumeControl.VOLUME_BUTTON_OFFSET * 2 - VolumeControl.VOLUME_BUTTON_SIZE - meterWidth,
                                            this.ClientRectangle.Bottom - m_iShadeHeight / 2 - maxBarHeight / 2 + (maxBarHeight - audioP2PHeight),
                                            meterWidth,
                                            audioP2PHeight);
                    e.Graphics.FillRectangle(barBrush, r);

                    fillBrush.Dispose();
                }
			}
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);

            // The filter is registered only while the panel is visible, so pointer touch and
            // Ctrl+wheel zoom work only then; m_bHasFilter keeps it from being added twice.
            if (this.Visible) {
                if (!m_bHasFilter) {
                    System.Windows.Forms.Application.AddMessageFilter(this);
                    m_bHasFilter = true;
                }
            }
            else {
                if (m_bHasFilter) {
                    System.Windows.Forms.Application.RemoveMessageFilter(this);
                    m_bHasFilter = false;
                }
            }
        }

		protected override void Dispose(bool disposing)
		{
            // The filter is removed and the camera disposed whatever the disposing flag is; the
            // timer is disposed only when disposing is true.
            System.Windows.Forms.Application.RemoveMessageFilter(this);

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
               
			if (m_oCamera != null)
			{
                m_oCamera.GetVideoInfo();
			}
		}

		#endregion

		#region IMessageFilter methods

		//
		// Intercepts windows messages so they can be acted on before anything else
		//
		public bool PreFilterMessage(ref Message m)
		{
			// Returning true removes the message from dispatch, so handled touches inside the
			// panel never reach other controls.
			bool bHandled = false;

			// The pointer branch needs a camera, the pointer API and a closed preference panel;
			// the Ctrl+wheel check below runs regardless.
			if (m_oCamera != null && m_bUsePointerApi && !this.PreferencePanelIsOpen)
			{
				uint pointerId;
				bool hasectException;
				User32.POINTER_INPUT_TYPE pointerType;

				switch (m.Msg)
				{
					case User32.WM_POINTERDOWN :
						// Each pointer case goes on only when the hasectException flag comes back
						// true and the pointer is a touch contact.
						pointerId = User32.GET_POINTERID_WPARAM(m.WParam, out hasectException);
						if (hasectException &&
							User32.GetPointerType(pointerId, out pointerType) &&
							pointerType == User32.POINTER_INPUT_TYPE.PT_TOUCH)
						{
							User32.POINTER_TOUCH_INFO touchInfo;

							if (User32.GetPointerTouchInfo(pointerId, out touchInfo))
							{
								Point pt = new Point(touchInfo.pointerInfo.ptPixelLocation.x, touchInfo.pointerInfo.ptPixelLocation.y);

								pt = this.PointToClient(pt);

								Rectangle rect = this.ClientRectangle;

								// Only touches inside the client area are tracked and marked
								// handled; touches outside still run the zoom setup below, which
								// reads only tracked pointers.
								if (rect.Contains(pt))
								{
									bHandled = true;

									// A repeated down for the same ID is not added twice, so the
									// count stays accurate.
									if (!m_oTrackedTouchPointers.Contains(pointerId))
									{
										m_oTrackedTouchPointers.Add(pointerId);
									}

                                    // only handling single touch as mouse
									if (m_oTrackedTouchPointers.Count == 1)
									{
                                        this.OnMouseDown(new MouseEventArgs(MouseButtons.Left, 0, pt.X, pt.Y, 0));
									}
								}
							}

							// Handling touch messages means we're handling pointer messages so
							// reset the criteria for zooming gestures.

							m_nZoomGestureStartDistance = 0;


							// Initialize stuff to support zooming.

							if (m_oTrackedTouchPointers.Count == 2 &&
								m_oCamera.GetZoomRange(out m_nMinZoom, out m_nMaxZoom))
							{
								// Setup runs when exactly two fingers are tracked and the camera
								// reports a zoom range; the frame check skips a second setup for
								// the same frame.
								User32.POINTER_TOUCH_INFO touchInfo0;

								if (User32.GetPointerTouchInfo(m_oTrackedTouchPointers[0], out touchInfo0) &&
									touchInfo0.pointerInfo.frameID != m_nTouchInteractionFrameID)
								{
									m_nTouchInteractionFrameID = touchInfo0.pointerInfo.frameID;

									User32.POINTER_TOUCH_INFO touchInfo1;
									if (User32.GetPointerTouchInfo(m_oTrackedTouchPointers[1], out touchInfo1))
									{
										// Straight-line pixel distance: fingers at (100,100) and
										// (160,180) give sqrt(3600 + 6400) = 100. If both sit on
										// one pixel the distance is 0, and the pinch stays
										// inactive.
										m_nZoomGestureStartDistance = (int)Math.Sqrt(
                                            Math.Pow(touchInfo0.pointerInfo.ptPixelLocation.x - touchInfo1.pointerInfo.ptPixelLocation.x, 2) +
                                            Math.Pow(touchInfo0.pointerInfo.ptPixelLocation.y - touchInfo1.pointerInfo.ptPixelLocation.y, 2));
										// The pinch is relative to the zoom at the moment it
										// starts, not to any absolute level.
										m_nZoomStartValue = m_oCamera.Zoom;
										m_fZoomValue = m_nZoomStartValue;
										m_fZoomStep = (m_nMaxZoom - m_nMinZoom) / ((float)m_nZoomGestureStartDistance * 3);
									}
								}
							}
						}
						break;

						case User32.WM_POINTERUP :
							pointerId = User32.GET_POINTERID_WPARAM(m.WParam, out hasectException);
							if (hasectException &&
								User32.GetPointerType(pointerId, out pointerType) &&
								pointerType == User32.POINTER_INPUT_TYPE.PT_TOUCH)
							{
								// Untracked pointers, such as touches that began outside the
								// panel, are ignored here apart from the check below.
								if (m_oTrackedTouchPointers.Contains(pointerId))
								{
                                    // only handling single touch as mouse
                                    if (m_oTrackedTouchPointers.Count == 1)
                                    {
                                        User32.POINTER_TOUCH_INFO touchInfo;
                                        if (User32.GetPointerTouchInfo(pointerId, out touchInfo))
                                        {
                                            Point pt = new Point(touchInfo.pointerInfo.ptPixelLocation.x, touchInfo.pointerInfo.ptPixelLocation.y);
                                            pt = this.PointToClient(pt);
                                            this.OnMouseUp(new MouseEventArgs(MouseButtons.Left, 0, pt.X, pt.Y, 0));
                                        }
                                    }

									// Lifting either pinch finger ends the zoom, even if a third
									// finger remains.
									if (m_oTrackedTouchPointers.IndexOf(pointerId) < 2)
									{
										// Stop zooming gestures

										m_nZoomGestureStartDistance = 0;
									}

									// Remove the touch reference

									m_oTrackedTouchPointers.Remove(pointerId);

									bHandled = true;
								}

								// Also ends a pinch when the lifted pointer was never tracked, as
								// long as fewer than two remain.
								if (m_oTrackedTouchPointers.Count < 2)
								{
									// Stop zooming gestures i.e. last pressure point was released

									m_nZoomGestureStartDistance = 0;									
								}
							}
							break;

						case User32.WM_POINTERUPDATE :
							pointerId = User32.GET_POINTERID_WPARAM(m.WParam, out hasectException);
							if (hasectException &&
								User32.GetPointerType(pointerId, out pointerType) &&
								pointerType == User32.POINTER_INPUT_TYPE.PT_TOUCH)
							{
								// Pinch updates need at least two tracked fingers and a started
								// gesture; any further fingers are ignored.
								if (m_oTrackedTouchPointers.Count > 1 &&
									m_nZoomGestureStartDistance > 0)
								{
									User32.POINTER_TOUCH_INFO touchInfo0;
									User32.POINTER_TOUCH_INFO touchInfo1;

									if (User32.GetPointerTouchInfo(m_oTrackedTouchPointers[0], out touchInfo0) &&
										User32.GetPointerTouchInfo(m_oTrackedTouchPointers[1], out touchInfo1))
									{
										// Change from the starting distance. With start 100, step
										// 1 and start zoom 50, fingers now 140 apart give 40, so
										// the zoom becomes 90, clamped to the range and truncated
										// to an int.
										int nCurrentPos =
                                            (int)Math.Sqrt(
                                                Math.Pow(touchInfo0.pointerInfo.ptPixelLocation.x - touchInfo1.pointerInfo.ptPixelLocation.x, 2)
                                                + Math.Pow(touchInfo0.pointerInfo.ptPixelLocation.y - touchInfo1.pointerInfo.ptPixelLocation.y, 2))
                                            - m_nZoomGestureStartDistance;

										m_fZoomValue = m_nZoomStartValue + (nCurrentPos * m_fZoomStep);

										m_fZoomValue = Math.Max(m_nMinZoom, Math.Min(m_nMaxZoom, m_fZoomValue));

										m_oCamera.Zoom = (int)m_fZoomValue;
									}

									bHandled = true;
								}
                                else if (m_oTrackedTouchPointers.Count == 1 && m_oTrackedTouchPointers.Contains(pointerId)) {
                                    // only handling single touch as mouse
                                    User32.POINTER_TOUCH_INFO touchInfo;
                                    if (User32.GetPointerTouchInfo(pointerId, out touchInfo))
                                    {
                                        Point pt = new Point(touchInfo.pointerInfo.ptPixelLocation.x, touchInfo.pointerInfo.ptPixelLocation.y);
                                        pt = this.PointToClient(pt);
                                        this.OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, pt.X, pt.Y, 0));
                                    }

                                    bHandled = true;
                                }
							}
							break;
				}
			}
			// Ctrl+wheel zoom is checked on every message, with or without the pointer API, so it
			// works with mouse and touch setups alike. It is marked handled only when a camera
			// exists and the cursor is over the panel.
			if (m_oCamera != null && m.Msg == User32.WM_MOUSEWHEEL && (ModifierKeys & Keys.Control) == Keys.Control && this.ClientRectangle.Contains(this.PointToClient(Cursor.Position)))
			{
				bHandled = true;

				// The high word of wParam is the wheel delta in multiples of 120, so one notch
				// gives ±1 and a partial delta under 120 gives 0.
				int nDelta = ((int)(long)m.WParam >> 16) / 120;

				if (m_oCamera.GetZoomRange(out m_nMinZoom, out m_nMaxZoom))
				{
					// Each notch moves a tenth of the range: ±10 for a range of 0 to 100. Nothing
					// here clamps the result.
					m_oCamera.Zoom = m_oCamera.Zoom + (int)(((m_nMaxZoom - m_nMinZoom) / 10f) * nDelta);
				}
			}
			return bHandled;
		}

		[SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "System.Diagnostics.Debug.WriteLine(System.String)")]
		protected override void WndProc(ref Message m)
		{
			// The legacy gesture path runs only when the pointer API is not in use.
			bool bHandled = false;

			if (m_oCamera != null &&
                !m_bUsePointerApi)
			{
				switch (m.Msg)
				{
					case User32.WM_GESTURENOTIFY:
						// Zoom gestures are turned on only for a camera that reports a zoom range;
						// that call also fills the limits that WM_GESTURE relies on.
						if (m_oCamera.GetZoomRange(out m_nMinZoom, out m_nMaxZoom))
						{
							User32.GESTURECONFIG gc = new User32.GESTURECONFIG();
							int gcSize = Marshal.SizeOf(gc);

							gc.dwID = User32.GID_ZOOM;
							gc.dwWant = User32.GC_ZOOM;
							gc.dwBlock = 0;

							// The config is copied to unmanaged memory for SetGestureConfig and
							// freed straight after the call.
							IntPtr gcPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(User32.GESTURECONFIG)));
							Marshal.StructureToPtr(gc, gcPtr, false);

							User32.SetGestureConfig(this.Handle, 0, 1, gcPtr, gcSize);

							Marshal.FreeHGlobal(gcPtr);

							bHandled = true;
						}
						break;
					case User32.WM_GESTURE :
						// A positive m_nMaxZoom means a zoom range was read earlier; it keeps that
						// value across gestures.
						if (m_oCamera != null &&
							m_nMaxZoom > 0)
						{
							User32.GESTUREINFO gestureInfo = new User32.GESTUREINFO();
							int memSize = Marshal.SizeOf(gestureInfo);
			
							gestureInfo.cbSize = memSize;

							if (User32.GetGestureInfo(m.LParam, ref gestureInfo))
							{
								bHandled = true;

								// For GID_ZOOM, ullArguments carries the distance between the two
								// touch points.
								if (gestureInfo.dwID == User32.GID_ZOOM)
								{
									// Only flags exactly equal to GF_BEGIN start a pinch; every
									// other zoom message counts as an update against the stored
									// start.
									if (gestureInfo.dwFlags == User32.GF_BEGIN)
									{
										m_nZoomGestureStartDistance = (int)gestureInfo.ullArguments;
										m_nZoomStartValue = m_oCamera.Zoom;
										m_fZoomValue = m_nZoomStartValue;
										m_fZoomStep = (m_nMaxZoom - m_nMinZoom) / ((float)m_nZoomGestureStartDistance * 3);
									}
									else
									{
										int nCurrentPos = (int)gestureInfo.ullArguments - m_nZoomGestureStartDistance;

										m_fZoomValue = m_nZoomStartValue + (nCurrentPos * m_fZoomStep);
										
										m_fZoomValue = Math.Max(m_nMinZoom, Math.Min(m_nMaxZoom, m_fZoomValue));
								
										m_oCamera.Zoom = (int)m_fZoomValue;
									}
								}
							}
						}
						break;
				}
			}

			// Default processing always runs, and the result is set to 1 only afterwards for
			// handled gestures.
			base.WndProc(ref m);
			
			if (bHandled)
			{
				m.Result = new IntPtr(1);
			}
		}

		private bool UsePointerApi
		{
			get
			{
				// Version 6.2 is Windows 8. The pointer API is chosen only when the digitizer is
				// ready and has integrated touch; every other case uses legacy gestures.
				if (Environment.OSVersion.Version >= new Version(6, 2))
				{
					User32.Digitizer digitizer = (User32.Digitizer)User32.GetSystemMetrics(User32.SystemMetrics.SM_DIGITIZER);

					if ((digitizer & User32.Digitizer.NID_READY) == 0)
					{
						return false;
					}
					if ((digitizer & User32.Digitizer.NID_INTEGRATED_TOUCH) != 0)
					{
						return true;
					}
				}

				return false;
			}
		}

		#endregion

		#region Camera valued properties

		public int CameraWidth
		{
			get
			{
				// Reports 0 when there is no camera.
				return (m_oCamera != null) ? (int)m_oCamera.Width : 0;
			}
		}

        public int CameraHeight
        {
            get
            {
                return (m_oCamera != null) ? (int)m_oCamera.Height : 0;
            }
        }

		public string CameraDeviceName
		{
			get
			{
				// Returns an empty string when there is no camera.
				return (m_oCamera != null) ? m_oCamera.CameraDeviceName : "";
			}
			set
			{
				if (m_oCamera != null)
				{
					m_oCamera.CameraDeviceName = value;
				}
			}
		}

		public void ResetZoom()
		{
			if (m_oCamera != null)
			{
				long min;
				long max;

				// Zooms fully out to the bottom of the range; does nothing when the camera reports
				// no range.
				if (m_oCamera.GetZoomRange(out min, out max))
				{
					m_oCamera.Zoom = (int)min;
				}
			}
		}

        #endregion
    }
}
