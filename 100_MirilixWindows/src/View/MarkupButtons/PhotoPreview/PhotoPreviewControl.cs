/*
 * Previews the active attachment of a photo markup inside a camera drop-down. Images are scaled
 * into a still bitmap that OnPaint draws. An .mp4 file is extracted on a background task and
 * played through a Media Foundation playback session into a hidden panel, and an .m4a file plays
 * behind a fixed still image. For media, a picture box holds a still frame with a transport
 * overlay (play button, times, progress bar, volume) drawn by UpdateOverlay, and the live video
 * panel is swapped in when playback or scrubbing starts. The model built in the constructor
 * supplies buttons, names and dates; StopPreview releases what a load created, under a lock that
 * orders it against the background extraction.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Capture;
using DradeZa.Util;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Properties;
using Mirilix.Windows.UI.Themes;
using Mirilix.Core.Utilities.Extensions;
using System.IO.IsolatedStorage;
using System.Threading.Tasks;
using Mirilix.Utilities.MediaFoundation;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Core.Utilities.IO;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.View.MarkupButtons.PhotoPreview;

namespace Mirilix.Windows.View.MarkupButtons.PhotoPreview
{
	using Redline = Mirilix.Framework.Redline;
	/// <summary>
	/// Serves as the view for its model and as the event sink of the playback session; the
	/// initialized and ended callbacks check InvokeRequired and re-enter on the UI thread before
	/// touching controls.
	/// </summary>
	public sealed class PhotoPreviewControl : UserControl, IPhotoPreviewView, IMFPlaybackEventHandler
	{
		/// <summary>
		/// Owning drop-down, used here to close it, switch its mode, parent context menus and hold
		/// it open through SuppressClose.
		/// </summary>
		private CameraDropDown m_oDropDown;

		#region UI

		/// <summary>
		/// Native surface whose handle the video session renders into; SwitchToVideoPanel shows it
		/// once video playback or scrubbing starts, and it is hidden again when the session ends or
		/// is stopped.
		/// </summary>
		private Panel m_oVideoPanel;  
		/// <summary>
		/// Shows a still, either the video's preview frame or the audio image, with the transport
		/// overlay drawn straight into its Image bitmap.
		/// </summary>
		private PictureBox m_oMediaPreviewBox;

		#endregion

		/// <summary>
		/// Temporary path of the extracted .mp4. Non-null makes MediaIsVideo true, and the
		/// background extraction compares it with its own path to learn whether a stop or a newer
		/// load happened meanwhile.
		/// </summary>
		private String m_sTempVideoPath;
		/// <summary>
		/// Temporary path of the extracted .m4a; non-null makes MediaIsAudio true.
		/// </summary>
		private String m_sTempAudioPath;
		private MFPlaybackSession m_oPlaybackSession;

		/// <summary>
		/// Preview area above the name and date strip; every child control and overlay rectangle is
		/// laid out inside it.
		/// </summary>
		private Rectangle m_rPreviewBounds;
		/// <summary>
		/// Scaled still painted by OnPaint, for image attachments and for the placeholder drawn
		/// when Media Foundation is absent.
		/// </summary>
		private Bitmap m_oPreviewImage;
		/// <summary>
		/// Unscaled frame or image that UpdateOverlay repaints as the picture box background before
		/// drawing the overlay on top.
		/// </summary>
		private Bitmap m_oPreviewImageSource;

		private IPhotoPreviewModel m_oModel;
		private List<PhotoPreviewButton> m_oButtons;

		private TextBox m_oTextBoxEdit;
		private Rectangle m_oCachedTextBounds;
		private Font m_oNameFont;

		/// <summary>
		/// Ticks every 50 ms while playing so the elapsed time and progress bar advance.
		/// </summary>
		private Timer m_oProgressRefreshTimer;
		/// <summary>
		/// True from a press on the progress bar until the matching release; meanwhile the session
		/// is paused and the large play glyph is hidden.
		/// </summary>
		private Boolean m_bMouseDownOnProgress;
		/// <summary>
		/// Playback state recorded when scrubbing began, so the release resumes only when playback
		/// had been running.
		/// </summary>
		private MFPlaybackState m_ePrescrubPlayState;
		private Rectangle m_rProgressBarBounds;
		private Rectangle m_rProgressShadeBounds;
		private Rectangle m_rPlayButtonBounds;
		private Int32 m_iTextY;
		private VolumeControl m_oVolumeControl;
		private Point m_oMouseDownPoint;
		private Boolean m_bMouseOverPlayButton;
		private Boolean m_bMouseOverProgressBar;
		/// <summary>
		/// ARGB bitmap the size of the video panel; the overlay is drawn onto it through
		/// m_oOverlayGraphics and handed to the session with SetBitmap while the live panel shows.
		/// </summary>
		private Bitmap m_oOverlayBitmap;
		private Graphics m_oOverlayGraphics;
		/// <summary>
		/// Whether the transport shade is drawn; set on mouse enter and cleared when the hide timer
		/// fires.
		/// </summary>
		private Boolean m_bShowingProgress;
		private Boolean m_bMouseOverVideo;
		/// <summary>
		/// Started on mouse leave; when its 2000 ms interval elapses it hides the transport
		/// controls.
		/// </summary>
		private Timer m_oProgressVisibleTimer;

		private SphericalPhotoPreviewControl m_oSphericalPhotoPreviewControl;
		private readonly IShowMessage _messageManager;

		/// <summary>
		/// Serialises drawing onto the picture box image and the overlay bitmap with OnPaint.
		/// </summary>
		private object m_oGraphicsSync = new object();
		/// <summary>
		/// Held by StopPreview and by the extraction task while it checks m_sTempVideoPath, so
		/// clearing the path and checking it cannot interleave.
		/// </summary>
		private object m_oStopSync = new object();

		/// <summary>
		/// Made visible only for a loaded 360 image; its click runs LoadPreview.
		/// </summary>
		private readonly BBButton m_oShowAs360Button;

		/// <summary>
		/// Lays out the child controls over the preview area, derives the transport rectangles from
		/// measured text, and builds the model last, which creates the buttons and refreshes the
		/// display. A pActiveIndex of -1 leaves the model's active index as the model set it.
		/// </summary>
		public PhotoPreviewControl(CameraDropDown pDropDown, DocumentContext pDocumentContext, AnnotationMarkup pAnnMarkup, IShowMessage messageManager, Mirilix.Windows.DMS.IWinDMSManager dmsManager, Int32 pActiveIndex = -1)
		{
			m_oDropDown = pDropDown;

			this.AutoScaleMode = AutoScaleMode.None;
			this.DoubleBuffered = true;
			_messageManager = messageManager;

			// Shrinks the control to fit a short document view but never enlarges it: a view half
			// of PANEL_HEIGHT gives fScale 0.5, a view taller than PANEL_HEIGHT clamps to 1.
			Single fScale = (Single)pDocumentContext.DocumentView.Height / (Single)CameraDropDown.PANEL_HEIGHT;
			if (fScale > 1)
				fScale = 1;

			Int32 iWidth = CameraDropDown.PREVIEW_WIDTH;
			Int32 iHeight = (Int32)(CameraDropDown.PANEL_HEIGHT * fScale);

			this.Size = new Size(iWidth, iHeight);
			this.Bounds = new Rectangle(0, 0, iWidth, iHeight);

			this.MinimumSize = new Size(iWidth, iHeight);
			// Only the preview area shrinks; the strip of PANEL_HEIGHT - PREVIEW_HEIGHT below it
			// for name, date and buttons keeps its full height.
			iHeight -= CameraDropDown.PANEL_HEIGHT - CameraDropDown.PREVIEW_HEIGHT;
			m_rPreviewBounds = new Rectangle(0, 0, iWidth, iHeight);

			m_oPreviewImage = null;
			m_oPreviewImageSource = null;
			m_sTempAudioPath = null;
			m_sTempVideoPath = null;
			m_oPlaybackSession = null;

			m_oVideoPanel = new Panel();
			m_oVideoPanel.Bounds = new Rectangle(m_rPreviewBounds.X, m_rPreviewBounds.Y, m_rPreviewBounds.Width, m_rPreviewBounds.Height);
			
			// Hook up the mouse events for the video panel
			m_oVideoPanel.MouseMove += m_oVideoPanel_MouseMove;
			m_oVideoPanel.MouseDown += m_oVideoPanel_MouseDown;
			m_oVideoPanel.MouseUp += m_oVideoPanel_MouseUp;
			m_oVideoPanel.MouseEnter += m_oVideoPanel_MouseEnter;
			m_oVideoPanel.MouseLeave += m_oVideoPanel_MouseLeave;
			m_oVideoPanel.Paint += m_oVideoPanel_Paint;

			m_oVideoPanel.Visible = false;
			this.Controls.Add(m_oVideoPanel);

			// The picture box gets the same mouse handlers as the video panel, but not Paint, so
			// hover and clicks behave alike whether the still or the live video shows.
			m_oMediaPreviewBox = new PictureBox();
			m_oMediaPreviewBox.SizeMode = PictureBoxSizeMode.Zoom;
			m_oMediaPreviewBox.Bounds = new Rectangle(m_rPreviewBounds.X, m_rPreviewBounds.Y, m_rPreviewBounds.Width, m_rPreviewBounds.Height);

			// Hook up the mouse events
			m_oMediaPreviewBox.MouseMove += m_oVideoPanel_MouseMove;
			m_oMediaPreviewBox.MouseDown += m_oVideoPanel_MouseDown;
			m_oMediaPreviewBox.MouseUp += m_oVideoPanel_MouseUp;
			m_oMediaPreviewBox.MouseEnter += m_oVideoPanel_MouseEnter;
			m_oMediaPreviewBox.MouseLeave += m_oVideoPanel_MouseLeave;

			m_oMediaPreviewBox.Visible = false;
			this.Controls.Add(m_oMediaPreviewBox);

			m_oSphericalPhotoPreviewControl = new SphericalPhotoPreviewControl();
			m_oSphericalPhotoPreviewControl.Bounds = new Rectangle(m_rPreviewBounds.X, m_rPreviewBounds.Y, m_rPreviewBounds.Width, m_rPreviewBounds.Height);
			m_oSphericalPhotoPreviewControl.Visible = false;
			this.Controls.Add(m_oSphericalPhotoPreviewControl);

			m_oShowAs360Button = new BBButton()
			{
				Text = Core.Localization.CoreLoc.Translated.StrShow360,
				CornerRadius = 0,
				Borderless = true
			};
			m_oShowAs360Button.Size = m_oShowAs360Button.GetPreferredSize(new Size(FormsUtil.ScaleUIHiRes(30), FormsUtil.ScaleUIHiRes(15)));
			// Centred horizontally, five scaled pixels above the bottom of the preview area.
			m_oShowAs360Button.Location = new Point(m_rPreviewBounds.Width / 2 - m_oShowAs360Button.Width / 2, m_rPreviewBounds.Height - m_oShowAs360Button.Height - FormsUtil.ScaleUIHiRes(5));
			m_oShowAs360Button.Visible = false;
			m_oShowAs360Button.Click += (pSender, pArgs) => { LoadPreview(); };
			this.Controls.Add(m_oShowAs360Button);

			m_bMouseOverPlayButton = false;
			m_bMouseOverProgressBar = false;

			// The shade is a TRANSPORT_SHADE_HEIGHT strip along the bottom of the preview; the
			// play button and the volume icon are centred vertically in it, one offset in from
			// each side.
			m_rProgressShadeBounds = new Rectangle(0, m_rPreviewBounds.Height - TRANSPORT_SHADE_HEIGHT, m_rPreviewBounds.Width, TRANSPORT_SHADE_HEIGHT);
			Int32 iYstart = m_rPreviewBounds.Bottom - TRANSPORT_SHADE_HEIGHT / 2 - TRANSPORT_BUTTON_SIZE / 2;
			m_rPlayButtonBounds = new Rectangle(TRANSPORT_BUTTON_OFFSET, iYstart, TRANSPORT_BUTTON_SIZE, TRANSPORT_BUTTON_SIZE);

			// Measures the text "100" to size the text area handed to the volume control.
			Graphics tempGraphics = this.CreateGraphics();
			SizeF totalSize = tempGraphics.MeasureString("100", this.Font);
			Int32 iTextWidth = (Int32)(Math.Round(totalSize.Width));
			Int32 iTextHeight = (Int32)(Math.Round(totalSize.Height));
			tempGraphics.Dispose();

			m_oVolumeControl = new VolumeControl(
				Resources.capture_volume_16x16,
				new Rectangle(m_rPreviewBounds.Width - TRANSPORT_BUTTON_OFFSET - TRANSPORT_BUTTON_SIZE, iYstart, TRANSPORT_BUTTON_SIZE, TRANSPORT_BUTTON_SIZE),
				new Size(iTextWidth, iTextHeight),
				new Point(m_rPreviewBounds.Width - VolumeControl.VOLUME_SHADE_OFFSETX - VolumeControl.VOLUME_SHADE_WIDTH, m_rProgressShadeBounds.Top - VolumeControl.VOLUME_SHADE_OFFSETY - VolumeControl.VOLUME_SHADE_HEIGHT),
				new Size(VolumeControl.VOLUME_SHADE_WIDTH, VolumeControl.VOLUME_SHADE_HEIGHT),
				VolumeControl.VOLUME_BAR_MARGIN);
			m_oVolumeControl.Invalidate += UpdateOverlay;
			// The volume control stores no level itself; it reads and sets volume and mute on
			// whatever session m_oPlaybackSession holds when these delegates run.
			m_oVolumeControl.LevelChanged += pLevel => m_oPlaybackSession.SetVolume(pLevel);
			m_oVolumeControl.GetCurrentLevel = () => m_oPlaybackSession.Volume;
			m_oVolumeControl.MuteChanged += pMute => m_oPlaybackSession.IsMuted = pMute;
			m_oVolumeControl.GetIsMuted = () => m_oPlaybackSession.IsMuted;

			// Measures "00:00" so the progress bar begins after the elapsed-time text.
			tempGraphics = this.CreateGraphics();
			totalSize = tempGraphics.MeasureString("00:00", this.Font);
			iTextWidth = (Int32)(Math.Round(totalSize.Width));
			iTextHeight = (Int32)(Math.Round(totalSize.Height));
			tempGraphics.Dispose();

			// The bar starts after the play button, two offsets and the time text; subtracting
			// that start twice from the width leaves the same room on the right for the total time
			// and the volume icon.
			Int32 iProgressBarShadeXstart = m_rPlayButtonBounds.Right + TRANSPORT_BUTTON_OFFSET * 2 + iTextWidth;
			m_rProgressBarBounds = new Rectangle(iProgressBarShadeXstart, m_rPreviewBounds.Height - (TRANSPORT_SHADE_HEIGHT - TRANSPORT_BAR_HEIGHT) / 2 - TRANSPORT_BAR_HEIGHT, m_rPreviewBounds.Width - iProgressBarShadeXstart * 2, TRANSPORT_BAR_HEIGHT);
			// Top of the time text that centres it vertically in the shade.
			m_iTextY = m_rPreviewBounds.Bottom - TRANSPORT_SHADE_HEIGHT / 2 - iTextHeight / 2;

			m_oProgressRefreshTimer = new Timer();
			m_oProgressRefreshTimer.Interval = 50;
			m_oProgressRefreshTimer.Tick += m_oProgressRefreshTimer_Tick;

			m_oProgressVisibleTimer = new Timer();
			m_oProgressVisibleTimer.Interval = 2000;
			m_oProgressVisibleTimer.Tick += m_oProgressVisibleTimer_Tick;

			this.SuspendLayout();

			m_oTextBoxEdit = new TextBox();
			m_oCachedTextBounds = Rectangle.Empty;
			m_oNameFont = new Font(this.Font.FontFamily, this.Font.Size * 1.25f, FontStyle.Bold);

			m_oTextBoxEdit.Width = 200;
			m_oTextBoxEdit.TextAlign = HorizontalAlignment.Center;
			m_oTextBoxEdit.Location = new Point((this.Width - m_oTextBoxEdit.Width) / 2, m_rPreviewBounds.Bottom + TEXTBOX_OFFSET);
			m_oTextBoxEdit.TabIndex = 0;
			m_oTextBoxEdit.Visible = false;
			m_oTextBoxEdit.Font = m_oNameFont;
			m_oTextBoxEdit.Leave += this.m_oTextBoxEdit_Leave;
			m_oTextBoxEdit.KeyDown += this.m_oTextBoxEdit_KeyDown;
			this.Controls.Add(m_oTextBoxEdit);

			this.ResumeLayout(false);
			this.PerformLayout();

			// An application-supplied factory makes the model when one exists, otherwise the
			// default model is built with the DMS manager; it is created after the child controls
			// because it is handed this view and RefreshDisplay follows.
			IPhotoPreviewModelFactory oModelFactory = Revu.Application;
			m_oModel = oModelFactory != null
				? oModelFactory.CreatePhotoPreviewModel(this, pDocumentContext, pAnnMarkup, _messageManager)
				: new PhotoPreviewModel(this, pDocumentContext, pAnnMarkup, _messageManager, dmsManager);
			if (pActiveIndex != -1)
				m_oModel.ActiveIndex = pActiveIndex;
			
			m_oButtons = m_oModel.CreateButtons();
			m_oModel.RefreshDisplay();

		}

		/// <summary>
		/// Win32 message that turns a window's redrawing off (wParam false) or back on.
		/// </summary>
		private const int WM_SETREDRAW = 11;

		[DllImport("user32.dll")]
		public static extern int SendMessage(IntPtr hWnd, int wMsg, bool wParam, int lParam);

		/// <summary>
		/// Stops the window repainting so several visibility changes show at once; pair each call
		/// with ResumeDrawing.
		/// </summary>
		public void SuspendDrawing()
		{
			SendMessage(this.Handle, WM_SETREDRAW, false, 0);
		}

		public void ResumeDrawing()
		{
			// Re-enabling redraw does not repaint by itself, hence the Invalidate.
			SendMessage(this.Handle, WM_SETREDRAW, true, 0);
			this.Invalidate();
		}

		/// <summary>
		/// Does nothing unless the transport is showing and the session is playing, so a tick
		/// arriving after a pause draws nothing.
		/// </summary>
		private void m_oProgressRefreshTimer_Tick(object sender, EventArgs e)
		{
			if (m_bShowingProgress && m_oPlaybackSession.PlaybackState == MFPlaybackState.Playing)
				UpdateOverlay();
		}

		/// <summary>
		/// Redraws the transport overlay on whichever surface shows. While the picture box is
		/// visible, the source frame is repainted into its image and the overlay drawn on top;
		/// otherwise the overlay goes onto the transparent bitmap that the session composites over
		/// live video. Exceptions are reported silently and not rethrown.
		/// </summary>
		private void UpdateOverlay()
		{
			if (m_oMediaPreviewBox.Visible)
			{
				if (m_oPreviewImageSource == null)
					return;

				try
				{
					lock (m_oGraphicsSync)
					{
						// paint the image
						Graphics g = Graphics.FromImage(m_oMediaPreviewBox.Image);
						g.Clear(Color.Black);
						// Repainting the source first wipes the previous overlay, since the
						// picture box image is both background and overlay.
						g.DrawImage(m_oPreviewImageSource, FitBounds(m_rPreviewBounds, m_oPreviewImageSource.Size));

						// Draw the overlay
						DrawOverlay(g);

						g.Dispose();
					}

					// Video only invalidates the picture box; audio refreshes it synchronously
					// through Invoke, which also runs on the UI thread when reached from a session
					// callback.
					if (MediaIsVideo)
						m_oMediaPreviewBox.Invalidate();
					else if (MediaIsAudio)
						this.Invoke(new Action(m_oMediaPreviewBox.Refresh));
				}
				catch (Exception ex)
				{
					PDFUtil.Report.ErrSilent(ex);
				}
			}
			else
			{
				if (m_oPlaybackSession == null || m_oOverlayGraphics == null)
					return;

				try
				{
					lock (m_oGraphicsSync)
					{
						// clear the overlay
						Graphics g = m_oOverlayGraphics;
						// Cleared to transparent so that only the overlay covers the video.
						g.Clear(Color.Transparent);

						// Draw the overlay
						DrawOverlay(g);

						// Hands the finished overlay to the session to mix over the video frames.
						m_oPlaybackSession.SetBitmap(m_oOverlayBitmap);
					}
				}
				catch (Exception ex)
				{
					PDFUtil.Report.ErrSilent(ex);
				}
			}
		}

		/// <summary>
		/// Draws the large centred play glyph whenever the media is not playing and no scrub is
		/// held, and, while the transport shows, the shade, play or pause button, both times,
		/// progress bar, thumb and volume control.
		/// </summary>
		private void DrawOverlay(Graphics g)
		{
			using (SolidBrush bkgrBrush = new SolidBrush(Color.FromArgb(200, BBTheme.Theme.ControlFillColor)))
			using (Pen skinnyBkgrPen = new Pen(Color.FromArgb(200, BBTheme.Theme.ControlFillColor)))
			using (Pen focusedBorderPen = new Pen(BBTheme.Theme.ItemFocusedColor))
			{
				if (m_oPlaybackSession.PlaybackState == MFPlaybackState.Paused ||
					m_oPlaybackSession.PlaybackState == MFPlaybackState.Stopped ||
					m_oPlaybackSession.PlaybackState == MFPlaybackState.Ended)
				{
					if (!m_bMouseDownOnProgress)
					{
						Int32 iPlayDownSize = FormsUtil.ScaleUIHiRes(128);
						g.DrawImage(BBTheme.Theme.Images.CapturePlay, m_rPreviewBounds.Width / 2 - iPlayDownSize / 2, m_rPreviewBounds.Height / 2 - iPlayDownSize / 2, iPlayDownSize, iPlayDownSize);
					}
				}

				if (m_bShowingProgress)
				{
					// Elapsed time comes from the session's wall-clock times: now minus start
					// while playing, pause time minus start while paused, the full duration once
					// ended, and zero when stopped.
					TimeSpan tsCurrent = new TimeSpan(0);

					switch (m_oPlaybackSession.PlaybackState)
					{
						case MFPlaybackState.Playing:
							tsCurrent = DateTime.Now - m_oPlaybackSession.PlaybackStartTime;
							break;
						case MFPlaybackState.Paused:
							tsCurrent = m_oPlaybackSession.PlaybackPauseTime - m_oPlaybackSession.PlaybackStartTime;
							break;
						case MFPlaybackState.Ended:
							tsCurrent = new TimeSpan(m_oPlaybackSession.VideoDuration);	
							break;
						case MFPlaybackState.Stopped:
							break;
					}

					// VideoDuration is treated as TimeSpan ticks; clamping keeps the clock and the
					// bar from passing the end, for instance on a tick arriving just after the
					// last frame.
					if (tsCurrent.Ticks > m_oPlaybackSession.VideoDuration)
						tsCurrent = new TimeSpan(m_oPlaybackSession.VideoDuration);

					// draw shade
					g.FillRectangle(bkgrBrush, m_rProgressShadeBounds);

					// draw play/pause button
					switch (m_oPlaybackSession.PlaybackState)
					{
						case MFPlaybackState.Playing:
								g.DrawImage(BBTheme.Theme.Images.CapturePause, m_rPlayButtonBounds);
							break;
						case MFPlaybackState.Stopped:
						case MFPlaybackState.Ended:
						case MFPlaybackState.Paused:
								g.DrawImage(BBTheme.Theme.Images.CapturePlay, m_rPlayButtonBounds);
							break;
					}

					if (m_bMouseOverPlayButton)
						g.DrawRectangle(focusedBorderPen, m_rPlayButtonBounds);

					// draw time text
					g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
					g.DrawString(tsCurrent.ToString(@"mm\:ss"), this.Font, Brushes.White, new PointF(m_rPlayButtonBounds.Right + TRANSPORT_BUTTON_OFFSET, m_iTextY));
					g.DrawString((new TimeSpan(m_oPlaybackSession.VideoDuration)).ToString(@"mm\:ss"), this.Font, Brushes.White, new PointF(m_rProgressBarBounds.Right + TRANSPORT_BUTTON_OFFSET, m_iTextY));

					// draw progress bar
					Rectangle progressBarRect = m_rProgressBarBounds;
					g.DrawRectangle((m_bMouseOverProgressBar || m_bMouseDownOnProgress) ? focusedBorderPen : Pens.White, progressBarRect);

					// The fill sits inside the one-pixel border and its width is the elapsed
					// fraction of the bar: 30 s of a 2 min clip on a 200 px bar fills 50 px.
					progressBarRect.X += 1;
					progressBarRect.Y += 1;
					progressBarRect.Height -= 1;
					progressBarRect.Width = (Int32)(((Double)(tsCurrent.Ticks) / (Double)m_oPlaybackSession.VideoDuration) * progressBarRect.Width);
					g.FillRectangle(Brushes.White, progressBarRect);


					// The thumb shows only while the pointer is over the preview; it is centred on
					// the end of the fill and TRANSPORT_THUMB_EXTRA_HEIGHT taller than the bar.
					if (m_bMouseOverVideo)
					{
						Rectangle thumbRect = new Rectangle(m_rProgressBarBounds.X + progressBarRect.Width - TRANSPORT_THUMB_WIDTH / 2, m_rProgressBarBounds.Y - TRANSPORT_THUMB_EXTRA_HEIGHT / 2,
							TRANSPORT_THUMB_WIDTH, m_rProgressBarBounds.Height + TRANSPORT_THUMB_EXTRA_HEIGHT);
						g.DrawRectangle((m_bMouseOverProgressBar || m_bMouseDownOnProgress) ? focusedBorderPen : skinnyBkgrPen, thumbRect);
						thumbRect.X += 1;
						thumbRect.Y += 1;
						thumbRect.Width -= 1;
						thumbRect.Height -= 1;
						g.FillRectangle(Brushes.White, thumbRect);
					}

					// draw volume Shade
					m_oVolumeControl.Paint(g, bkgrBrush, Font);
				}

				
			}
		}

		/// <summary>
		/// Shows the transport on entry and cancels any pending hide; the refresh timer starts only
		/// while playing. Nothing happens before a session exists, for example for plain images.
		/// </summary>
		private void m_oVideoPanel_MouseEnter(object sender, EventArgs e)
		{
			if (m_oPlaybackSession != null)
			{
				if (m_oPlaybackSession.PlaybackState == MFPlaybackState.Playing)
					m_oProgressRefreshTimer.Start();

				m_oProgressVisibleTimer.Stop();
				m_bShowingProgress = true;
				m_bMouseOverVideo = true;

				UpdateOverlay();
			}
		}

		private void m_oVideoPanel_MouseLeave(object sender, EventArgs e)
		{
			// Removes the thumb at once while the shade stays until the hide timer fires.
			m_bMouseOverVideo = false;
			UpdateOverlay();

			// Let's leave the video panel displayed for a few seconds to allow the mouse to move back over
			m_oProgressVisibleTimer.Start();
		}

		/// <summary>
		/// Acts once: clears the transport flag, stops both timers and redraws without the shade.
		/// </summary>
		private void m_oProgressVisibleTimer_Tick(object sender, EventArgs e)
		{
			m_bShowingProgress = false;
			m_oProgressRefreshTimer.Stop();
			m_oProgressVisibleTimer.Stop();
			UpdateOverlay();
		}

		/// <summary>
		/// The media kind comes only from which temporary path is set, not from the session.
		/// </summary>
		private Boolean MediaIsVideo
		{
			get
			{
				return m_sTempVideoPath != null;
			}
		}

		private Boolean MediaIsAudio
		{
			get
			{
				return m_sTempAudioPath != null;
			}
		}

		private Boolean MediaIsPlayable
		{
			get
			{
				return MediaIsAudio || MediaIsVideo;
			}
		}

		/// <summary>
		/// Toggles playback by session state: stopped or ended calls Play, playing pauses, paused
		/// resumes. Each branch first shows the live panel and starts or stops the refresh timer to
		/// match, and the overlay is redrawn at the end.
		/// </summary>
		private void DoPlayPause()
		{
			if (m_oPlaybackSession == null)
				return;

			switch (m_oPlaybackSession.PlaybackState)
			{
				case MFPlaybackState.Stopped:
				case MFPlaybackState.Ended:
					SwitchToVideoPanel();
					m_oPlaybackSession.Play();
					m_oProgressRefreshTimer.Start();
					break;
				case MFPlaybackState.Playing:
					SwitchToVideoPanel();
					m_oPlaybackSession.Pause();
					m_oProgressRefreshTimer.Stop();
					break;
				case MFPlaybackState.Paused:
					SwitchToVideoPanel();
					m_oPlaybackSession.Resume();
					m_oProgressRefreshTimer.Start();
					break;
			}

			UpdateOverlay();
		}

		/// <summary>
		/// Swaps the still for the live panel only for video that still shows the picture box;
		/// audio keeps the picture box since it has no picture. Drawing is suspended so both
		/// visibility changes appear in one repaint.
		/// </summary>
		private void SwitchToVideoPanel()
		{
			if (m_oMediaPreviewBox.Visible && MediaIsVideo)
			{
				SuspendDrawing();

				m_oVideoPanel.Visible = true;
				m_oMediaPreviewBox.Visible = false;

				ResumeDrawing();
			}
		}

		/// <summary>
		/// A press on the progress bar starts a scrub: it records the prior state, pauses, stops
		/// the refresh timer, jumps to the pressed fraction and shows the live video. Other presses
		/// go to the volume control; play and pause wait for the release.
		/// </summary>
		private void m_oVideoPanel_MouseDown(object sender, MouseEventArgs e)
		{
			m_oMouseDownPoint = e.Location;

			if (m_rProgressBarBounds.Contains(e.Location))
			{
				m_ePrescrubPlayState = m_oPlaybackSession.PlaybackState;

				m_bMouseDownOnProgress = true;
				m_oPlaybackSession.Pause();
				m_oProgressRefreshTimer.Stop();

				m_oPlaybackSession.ScrubTo(ComputePlaybackTimeFromMousePosition(e));

				SwitchToVideoPanel();
			}
			else
				m_oVolumeControl.MouseDown(e);
		}

		/// <summary>
		/// Tracks hover over the play button and the bar and redraws only when one of them changes,
		/// the volume control asks for it, or a held scrub moves.
		/// </summary>
		private void m_oVideoPanel_MouseMove(object sender, MouseEventArgs e)
		{
			Boolean bNeedsRepaint = m_bMouseOverPlayButton;
			Boolean bNeedsRepaint2 = m_bMouseOverProgressBar;

			Boolean bNeedsUpdateOverlay = false;

			m_bMouseOverPlayButton = m_rPlayButtonBounds.Contains(e.Location);
			m_bMouseOverProgressBar = m_rProgressBarBounds.Contains(e.Location);
			if (bNeedsRepaint != m_bMouseOverPlayButton || bNeedsRepaint2 != m_bMouseOverProgressBar)
				bNeedsUpdateOverlay = true;

			// The volume control sees the move first; only when it does not claim it does a held
			// progress-bar press scrub to the new fraction.
			if (!m_oVolumeControl.MouseMove(e, ref bNeedsUpdateOverlay) && m_bMouseDownOnProgress)
			{
				m_oPlaybackSession.ScrubTo(ComputePlaybackTimeFromMousePosition(e));
				SwitchToVideoPanel();
				bNeedsUpdateOverlay = true;
			}

			if (bNeedsUpdateOverlay)
				UpdateOverlay();
		}

		private void m_oVideoPanel_MouseUp(object sender, MouseEventArgs e)
		{
			// A usability thing: if the mouse moves more than n pixels in both directions between down and up, ignore the action (including button behaviors)
			Boolean bProcessAction = true;

			// Both axes must move 4 px or more, so a purely horizontal drag of 10 px still counts
			// as a click.
			if (Math.Abs(e.Location.X - m_oMouseDownPoint.X) >= 4 && Math.Abs(e.Location.Y - m_oMouseDownPoint.Y) >= 4)
				bProcessAction = false;

			// Ending a scrub resumes only if playback was running before it; otherwise the session
			// stays paused at the scrubbed point.
			if (m_bMouseDownOnProgress)
			{
				if (m_ePrescrubPlayState == MFPlaybackState.Playing)
				{
					m_oPlaybackSession.Resume();
					m_oProgressRefreshTimer.Start();
				}

				m_bMouseDownOnProgress = false;

				UpdateOverlay();
			}
			else
			{
				if (!m_oVolumeControl.MouseUp(e, bProcessAction))
				{
					if (bProcessAction)
					{
						// Inside the shade only the play button toggles playback; a release
						// anywhere else on the preview toggles it.
						if (m_rProgressShadeBounds.Contains(e.Location))
						{
							if (m_rPlayButtonBounds.Contains(e.Location))
								DoPlayPause();
						}
						else
							DoPlayPause();
					}
				}
			}
		}

		/// <summary>
		/// Clears to black, then asks the session to repaint the current video frame into the
		/// panel.
		/// </summary>
		private void m_oVideoPanel_Paint(object sender, PaintEventArgs e)
		{
			e.Graphics.Clear(Color.Black);
			if (m_oPlaybackSession != null)
				m_oPlaybackSession.RepaintVideo();
		}

		private Single Clamp(Single pValue, Single pMin, Single pMax)
		{
			return Math.Min(pMax, Math.Max(pMin, pValue));
		}

		/// <summary>
		/// Maps the pointer X to a 0..1 fraction of the bar: 75 px into a 300 px bar gives 0.25,
		/// and points left or right of the bar clamp to 0 or 1.
		/// </summary>
		private Single ComputePlaybackTimeFromMousePosition(MouseEventArgs e)
		{
			return Clamp((Single)(e.X - m_rProgressBarBounds.X) / (Single)m_rProgressBarBounds.Width, 0f, 1f);
		}

		#region IPhotoPreviewView

		public Rectangle PreviewBounds { get { return m_rPreviewBounds; } }

		public void CloseDropDown()
		{
			m_oDropDown.Close();
		}

		/// <summary>
		/// Stops playback and deletes temporary files before the model closes, then releases the
		/// name font.
		/// </summary>
		public void OnClose()
		{
			StopPreview();
			m_oModel.OnClose();

			m_oNameFont.Dispose();
			m_oNameFont = null;
		}

		/// <summary>
		/// Shows a modal form owned by this control while the drop-down is held open, then disposes
		/// the form.
		/// </summary>
		private void ShowDialog(Form pForm)
		{
			ShowDialog(() => pForm.ShowDialog(this));
			pForm.Dispose();
		}

		/// <summary>
		/// Keeps the drop-down from closing while pAction runs, such as a modal dialog taking
		/// focus, and restores closing even when pAction throws.
		/// </summary>
		public void ShowDialog(Action pAction)
		{
			try
			{
				m_oDropDown.SuppressClose = true;
				pAction();
			}
			finally
			{
				m_oDropDown.SuppressClose = false;
			}
		}

		/// <summary>
		/// Loads the active attachment, choosing the first when none is active but attachments
		/// exist. The lowercased extension picks the path: images are drawn into m_oPreviewImage at
		/// once, .mp4 is extracted on a background task and opened on the UI thread, .m4a is
		/// extracted and opened in place, and other extensions load nothing. Only the previous
		/// still is released here; sessions, temporary paths and the picture box image are released
		/// by StopPreview.
		/// </summary>
		public void LoadPreview()
		{
			if (m_oPreviewImage != null)
			{
				m_oPreviewImage.Dispose();
				m_oPreviewImage = null;
			}

			if (m_oModel.ActiveIndex < 0 && m_oModel.AnnotationMarkup.Attachments.Count > 0)
				m_oModel.ActiveIndex = 0;

			if (m_oModel.ActiveIndex >= 0)
			{
				FileAttachment fa = m_oModel.AnnotationMarkup.Attachments[m_oModel.ActiveIndex];

				// A name without an extension yields an empty string here, which matches no case
				// below.
				String sExt = Path.GetExtension(fa.FileNameValidated);

				if (sExt != null)
				{
					String sLowerExt = sExt.ToLower();
					switch (sLowerExt)
					{
						case ".jpg":
						case ".bmp":
						case ".png":
						case ".gif":
						case ".tif":
						case ".jpeg":
						case ".tiff":
							// The image exists as a temporary file only while it is loaded; the
							// finally block deletes it.
							String sTempPath = AFileSource.GetTempFile("imagepreview", sLowerExt);
							try
							{
								if (fa.ExtractFileTo(sTempPath))
								{
									// The using disposes the bitmap, which keeps its file open
									// while alive, before the finally deletes that file.
									using (var image = new Bitmap(sTempPath))
									{
										// Orientation is applied first so the scale below uses the
										// upright width and height.
										image.RotateBasedOnOrientation();
										// The smaller ratio fits the whole image: 4000x3000 into
										// 400x300 gives 0.1, and into 400x200 gives 0.0667, so
										// 267x200 centred with 66 px on each side.
										Single fScale = Math.Min((Single)m_rPreviewBounds.Width / (Single)image.Width, (Single)m_rPreviewBounds.Height / (Single)image.Height);

										Int32 iScaleWidth = (Int32)Math.Round(image.Width * fScale);
										Int32 iScaleHeight = (Int32)Math.Round(image.Height * fScale);

										m_oPreviewImage = new Bitmap(m_rPreviewBounds.Width, m_rPreviewBounds.Height);
										using (Graphics g = Graphics.FromImage(m_oPreviewImage))
										{
											g.DrawImage(image, new Rectangle(
												(m_rPreviewBounds.Width - iScaleWidth) / 2,
												(m_rPreviewBounds.Height - iScaleHeight) / 2,
												iScaleWidth,
												iScaleHeight));
										}

										// 360 images are also loaded into the spherical viewer and
										// get the button that shows them.
										if (image.Is360Image())
										{
											m_oShowAs360Button.Visible = true;
											m_oSphericalPhotoPreviewControl.LoadPreview(image);
										}
									}

									// Hides both media surfaces so OnPaint shows m_oPreviewImage.
									m_oMediaPreviewBox.Visible = false;
									m_oVideoPanel.Visible = false;
								}
							}
							catch (Exception e)
							{
								PDFUtil.Report.ErrSilent(e);
							}
							finally
							{
								try
								{
									if (File.Exists(sTempPath))
										File.Delete(sTempPath);
								}
								catch
								{
								}
							}
							break;
						// Video needs Media Foundation; without it a crossed-out play glyph is
						// drawn instead.
						case ".mp4":
							if (MFCameraAPI.MediaFoundationIsInstalled())
							{
								String sTempPreviewPath = AFileSource.GetTempFile("imagepreview", sLowerExt);
								// Recorded before the task starts so that a stop or newer load
								// during extraction changes it and the task can tell its result is
								// stale.
								m_sTempVideoPath = sTempPreviewPath;

								// Extraction runs on a pool thread, where only the path check and
								// file cleanup happen; everything touching controls is marshalled
								// with BeginInvoke.
								Task.Run(() => {
									try
									{
										if (fa.ExtractFileTo(sTempPreviewPath))
										{
											Boolean bPlay = true;

											lock (m_oStopSync)
											{
												// What if the playback was stopped during extraction
												if (m_sTempVideoPath == null || m_sTempVideoPath != sTempPreviewPath)
												{
													bPlay = false;

													try
													{
														if (File.Exists(sTempPreviewPath))
															File.Delete(sTempPreviewPath);
													}
													catch
													{
													}
												}

												if (bPlay)
												{  
													// Session creation and all control changes are
													// marshalled to the UI thread because the video
													// panel handle and the controls belong to it; the path
													// is checked again on the UI thread in case StopPreview
													// or a newer LoadPreview ran before this executes.
													this.BeginInvoke(new Action(() => {
														if (m_sTempVideoPath != sTempPreviewPath)
														{
															try
															{
																if (File.Exists(sTempPreviewPath))
																	File.Delete(sTempPreviewPath);
															}
															catch
															{
															}
															return;
														}

														// Create the new playback session
														m_oPlaybackSession = new MFPlaybackSession(m_oVideoPanel.Handle, this);
														m_oPlaybackSession.Open(m_sTempVideoPath);
														// The session's preview frame becomes the still
														// shown in the picture box until playback starts.
														m_oPreviewImageSource = m_oPlaybackSession.PreviewFrame;

														if (m_oMediaPreviewBox.Image != null)
															m_oMediaPreviewBox.Image.Dispose();

														m_oMediaPreviewBox.Image = new Bitmap(m_rPreviewBounds.Width, m_rPreviewBounds.Height);
														Graphics g = Graphics.FromImage(m_oMediaPreviewBox.Image);
														g.Clear(Color.Black);
														g.DrawImage(m_oPreviewImageSource, FitBounds(m_rPreviewBounds, m_oPreviewImageSource.Size));
														g.Dispose();

														// Swap the visible controls
														m_oMediaPreviewBox.Visible = true;

														// Create the graphics object
														m_oOverlayBitmap = new Bitmap(m_oVideoPanel.Width, m_oVideoPanel.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
														m_oOverlayGraphics = Graphics.FromImage(m_oOverlayBitmap);

														m_oVideoPanel.Visible = false;

													}));
												}
											}
										}
										else
										{
											// A failed extraction clears the path, so the media no
											// longer counts as video.
											lock (m_oStopSync)
											{
												m_sTempVideoPath = null;
											}
										}
									}
									catch (Exception e)
									{
										PDFUtil.Report.ErrSilent(e);
									}
								});
							}
							else
							{
								// Placeholder: a black still with the play glyph crossed by a red
								// line from lower left to upper right, painted by OnPaint through
								// m_oPreviewImage.
								m_oPreviewImage = new Bitmap(m_rPreviewBounds.Width, m_rPreviewBounds.Height);
								
								Graphics g = Graphics.FromImage(m_oPreviewImage);
								
								g.Clear(Color.Black);
								Int32 iPlayDownSize = FormsUtil.ScaleUIHiRes(128);
								g.DrawImage(BBTheme.Theme.Images.CapturePlay, m_rPreviewBounds.Width / 2 - iPlayDownSize / 2, m_rPreviewBounds.Height / 2 - iPlayDownSize / 2, iPlayDownSize, iPlayDownSize);

								using (Pen redPen = new Pen(Color.Red, FormsUtil.ScaleUIHiRes(3)))
								{
									int offset = FormsUtil.ScaleUIHiRes(10);
									g.DrawLine(redPen, m_rPreviewBounds.Width / 2 - iPlayDownSize / 2 + offset, m_rPreviewBounds.Height / 2 + iPlayDownSize / 2 - offset, m_rPreviewBounds.Width / 2 + iPlayDownSize / 2 - offset, m_rPreviewBounds.Height / 2 - iPlayDownSize / 2 + offset);
								}

								g.Dispose();

								m_oMediaPreviewBox.Visible = false;
								m_oVideoPanel.Visible = false;
							}
							break;
						case ".m4a":
							// The path is set before extraction and cleared again when
							// ExtractFileTo reports failure.
							m_sTempAudioPath = AFileSource.GetTempFile("imagepreview", sLowerExt);

							try
							{
								if (fa.ExtractFileTo(m_sTempAudioPath))
								{
									if (MFCameraAPI.MediaFoundationIsInstalled())
									{
										// Create the new playback session
										m_oPlaybackSession = new MFPlaybackSession(IntPtr.Zero, this);
										m_oPlaybackSession.Open(m_sTempAudioPath);
										m_oPreviewImageSource = Resources.audio_preview_image;

										if (m_oMediaPreviewBox.Image != null)
											m_oMediaPreviewBox.Image.Dispose();
										m_oMediaPreviewBox.Image = new Bitmap(m_rPreviewBounds.Width, m_rPreviewBounds.Height);
										Graphics g = Graphics.FromImage(m_oMediaPreviewBox.Image);
										g.Clear(Color.Black);
										g.DrawImage(m_oPreviewImageSource, FitBounds(m_rPreviewBounds, m_oPreviewImageSource.Size));
										g.Dispose();

										// Swap the visible controls
										m_oMediaPreviewBox.Visible = true;
										m_oVideoPanel.Visible = false;
									}
								}
								else
								{
									m_sTempAudioPath = null;
								}
							}
							catch (Exception e)
							{
								PDFUtil.Report.ErrSilent(e);
							}
							break;
					}
				}
			}
			// Runs after every branch, including when nothing was loaded, so the model's display
			// and this control repaint.
			m_oModel.RefreshDisplay();
			this.Invalidate();
		}

		/// <summary>
		/// Fits pRectToFit into the container keeping its aspect ratio and centres it: match the
		/// width first, then, if too tall, scale both sides to the height. A 1920x1080 frame in
		/// 400x300 becomes about 400x225 centred vertically; a 1080x1920 frame scales to 400x711,
		/// then by 300/711 to about 168x300 at x 116.
		/// </summary>
		private static Rectangle FitBounds(Rectangle pContainerRect, Size pRectToFit)
		{
			Single fScale = (Single)pContainerRect.Width / (Single)pRectToFit.Width;
			Int32 iWidth = pContainerRect.Width;
			Int32 iHeight = (Int32)(pRectToFit.Height * fScale);

			if (iHeight > pContainerRect.Height)
			{
				fScale = (Single)pContainerRect.Height / (Single)iHeight;

				iWidth = (Int32)(iWidth * fScale);
				iHeight = (Int32)(iHeight * fScale);
			}

			Rectangle r = new Rectangle(pContainerRect.Width / 2 - iWidth / 2, pContainerRect.Height / 2 - iHeight / 2, iWidth, iHeight);
			return r;
		}

		/// <summary>
		/// Stops the refresh timer and swaps back to the still picture box in one repaint, so the
		/// overlay again shows the large play glyph.
		/// </summary>
		private void OnPlaybackStopped()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new Action(OnPlaybackStopped));
				return;
			}

			m_oProgressRefreshTimer.Stop();

            SuspendDrawing();

			m_oMediaPreviewBox.Visible = true;
			m_oVideoPanel.Visible = false;

            ResumeDrawing();

			UpdateOverlay();
		}

		/// <summary>
		/// Once the session is ready, shows the still and, for video, scrubs to the first frame;
		/// the live panel stays hidden until playback starts.
		/// </summary>
		private void OnPlaybackInitialized()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new Action(OnPlaybackInitialized));
				return;
			}

			if (MediaIsVideo)
			{
				// Swap the visible controls
				m_oMediaPreviewBox.Visible = true;

				// scrub to the first frame
				m_oPlaybackSession.ScrubTo(0f);
			}
			else if (MediaIsAudio)
				m_oMediaPreviewBox.Visible = true;

			m_oVideoPanel.Visible = false;

			UpdateOverlay();
		}

		/// <summary>
		/// Under the stop lock, releases what a load created: the 360 viewer and its button, the
		/// source frame, the picture box image, the overlay graphics and bitmap, and the session,
		/// then deletes both temporary files. Clearing m_sTempVideoPath is what makes a pending
		/// extraction or UI callback discard its file.
		/// </summary>
		public void StopPreview()
		{
			lock (m_oStopSync)
			{
				if (m_oSphericalPhotoPreviewControl.Visible)
				{
					m_oSphericalPhotoPreviewControl.StopPreview();
				}
				if (m_oShowAs360Button.Visible)
				{
					m_oShowAs360Button.Visible = false;
				}
				if (m_oPreviewImageSource != null)
					m_oPreviewImageSource.Dispose();
				m_oPreviewImageSource = null;

				if (m_oMediaPreviewBox.Image != null)
					m_oMediaPreviewBox.Image.Dispose();
				m_oMediaPreviewBox.Image = null;

				m_oProgressRefreshTimer.Stop();
				m_bShowingProgress = false;

				if (m_oPlaybackSession != null)
				{
					// clear the overlay
					if(m_oOverlayGraphics != null)
						m_oOverlayGraphics.Dispose();
					m_oOverlayGraphics = null;

					if(m_oOverlayBitmap != null)
						m_oOverlayBitmap.Dispose();
					m_oOverlayBitmap = null;

					// clean up
					m_oPlaybackSession.Close();
					m_oPlaybackSession.Dispose();
					m_oPlaybackSession = null;

					m_oVideoPanel.Visible = false;
				}

				// Deletion failures are ignored, but the finally block clears both paths in every
				// case.
				try
				{
					if (m_sTempVideoPath != null && File.Exists(m_sTempVideoPath))
						File.Delete(m_sTempVideoPath);

					if (m_sTempAudioPath != null && File.Exists(m_sTempAudioPath))
						File.Delete(m_sTempAudioPath);
				}
				catch
				{
				}
				finally
				{
					m_sTempVideoPath = null;
					m_sTempAudioPath = null;
				}
			}
		} 

		#endregion

		#region Button Layout

		/// <summary>
		/// Computed once at type initialisation through FormsUtil.ScaleUIHiRes; static initialisers
		/// run in textual order, so a field may use only those above it.
		/// </summary>
		public static readonly int BUTTON_INTERIOR_PADDING = FormsUtil.ScaleUIHiRes(2);
		public static readonly int BUTTON_SIZE = FormsUtil.ScaleUIHiRes(32) + BUTTON_INTERIOR_PADDING * 2;
		public static readonly int BUTTON_PADDING = FormsUtil.ScaleUIHiRes(20);

		public static readonly int TEXT_PADDING = FormsUtil.ScaleUIHiRes(6);
		public static readonly int TEXTBOX_OFFSET = FormsUtil.ScaleUIHiRes(4);

		public static readonly int TEXT_HEIGHT = FormsUtil.ScaleUIHiRes(8);

		/// <summary>
		/// Each button starts one BUTTON_SIZE plus one BUTTON_PADDING after the previous, the first
		/// one padding in.
		/// </summary>
		public static readonly int BUTTON_3_OFFSET = (BUTTON_SIZE * 2) + (BUTTON_PADDING * 3);
		public static readonly int BUTTON_2_OFFSET = (BUTTON_SIZE) + (BUTTON_PADDING * 2);
		public static readonly int BUTTON_1_OFFSET = (BUTTON_PADDING);

		public static readonly int TRANSPORT_SHADE_HEIGHT = FormsUtil.ScaleUIHiRes(28);
		public static readonly int TRANSPORT_BAR_HEIGHT = FormsUtil.ScaleUIHiRes(12);
		public static readonly int TRANSPORT_THUMB_EXTRA_HEIGHT = FormsUtil.ScaleUIHiRes(4);
		public static readonly int TRANSPORT_THUMB_WIDTH = FormsUtil.ScaleUIHiRes(6);
		public static readonly int TRANSPORT_BUTTON_OFFSET = FormsUtil.ScaleUIHiRes(4);
		public static readonly int TRANSPORT_BUTTON_SIZE = FormsUtil.ScaleUIHiRes(16);

		#endregion

		#region IPhotoPreviewView

		void IPhotoPreviewView.Invalidate(Rectangle pInvalidRect)
		{
			this.Invalidate(pInvalidRect);
		}

		void IPhotoPreviewView.Invalidate()
		{
			this.Invalidate();
		}

		#endregion

		/// <summary>
		/// Forwards each move to every model button so each can update its own hover state.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			foreach (PhotoPreviewButton b in m_oButtons)
				b.ProcessMouseMove(e.Location);
		}

		/// <summary>
		/// A press while renaming commits the edit and is consumed; a double click on the drawn
		/// name starts renaming; otherwise a left press goes to the buttons in order until one
		/// reports it handled.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			if (m_oTextBoxEdit.Visible)
			{
				EndEdit(true);
				return;
			}
			if ((e.Clicks == 2) && (m_oModel.ActiveIndex >= 0) && m_oCachedTextBounds.Contains(e.Location))
			{
				BeginEdit();
				return;
			}

			if (e.Button == MouseButtons.Left)
			{
				foreach (PhotoPreviewButton b in m_oButtons)
				{
					if (b.ProcessMouseDownLeft(e.Location))
						break;
				}
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			if (e.Button == MouseButtons.Left)
			{
				foreach (PhotoPreviewButton b in m_oButtons)
				{
					if (b.ProcessMouseUpLeft(e.Location))
						break;
				}
			}
		}

		/// <summary>
		/// Losing focus commits the rename.
		/// </summary>
		private void m_oTextBoxEdit_Leave(object sender, EventArgs e)
		{
			EndEdit(true);
		}

		/// <summary>
		/// Enter commits the rename, and the key is marked handled and suppressed so it goes no
		/// further.
		/// </summary>
		private void m_oTextBoxEdit_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				e.Handled = true;
				e.SuppressKeyPress = true;
				EndEdit(true);
			}
		}

		/// <summary>
		/// Does nothing when the model forbids editing; the box gets the name without its extension
		/// because the commit appends the old extension.
		/// </summary>
		private void BeginEdit()
		{
			if (!m_oModel.CanEdit())
				return;

			m_oTextBoxEdit.Text = Path.GetFileNameWithoutExtension(m_oModel.AnnotationMarkup.Attachments[m_oModel.ActiveIndex].FileName);
			m_oTextBoxEdit.Visible = true;
			m_oTextBoxEdit.SelectAll();
			m_oTextBoxEdit.Focus();
		}

		/// <summary>
		/// Commits or drops the rename. An empty name or one with invalid file-name characters
		/// shows an error and keeps the box open with its text selected; an unchanged name returns
		/// early; otherwise the new name is written inside an annotation batch that is ended even
		/// if the edit throws. The box is hidden whenever no error text was set, including when
		/// pUpdate is false.
		/// </summary>
		private void EndEdit(Boolean pUpdate)
		{
			String tempErrorText = null;
			try
			{
				Int32 iIndex = m_oModel.ActiveIndex;
				if ((iIndex >= 0) && pUpdate)
				{
					String sOldName = m_oModel.AnnotationMarkup.Attachments[iIndex].FileName;
					String sExt = Path.GetExtension(sOldName);
					String sNewName = null;

					if (String.IsNullOrEmpty(m_oTextBoxEdit.Text))
					{
						tempErrorText = Core.Localization.CoreLoc.Translated.ErrStrFilenameIsRequired;
					}
					else
					{
						// The old extension is appended again: text "site" for "IMG_1.jpg" gives
						// "site.jpg".
						sNewName = m_oTextBoxEdit.Text + sExt;
						// Returning here still hides and clears the box through the outer finally.
						if (sOldName == sNewName)
							return;

						HashSet<Char> invalidChars = new HashSet<Char>(Path.GetInvalidFileNameChars());
						// The check runs on the whole new name, extension included.
						if (sNewName.Any(invalidChars.Contains))
							tempErrorText = Core.Localization.CoreLoc.Translated.ErrStrFilenameContainsInvalidCharacters;
					}

					if (!String.IsNullOrEmpty(tempErrorText))
					{
						ShowDialog(new DialogMessage(DialogMessage.DialogMessageEnum.Err, tempErrorText));
						m_oTextBoxEdit.SelectAll();
						m_oTextBoxEdit.Focus();
						return;
					}

					try
					{
						// Edit, rename and Rebuild run between Begin and End of one batch labelled
						// for renaming a photo.
						Redline.Core.BatchAnnotationManager.Begin(m_oModel.DocumentContext.Document, Core.Localization.CoreLoc.Translated.StrRenamePhoto, m_oModel.DocumentContext.GetPagePosition());
						m_oModel.AnnotationMarkup.Edit();
						m_oModel.AnnotationMarkup.Attachments[iIndex].FileName = sNewName;
						m_oModel.AnnotationMarkup.Rebuild();
					}
					finally
					{
						Redline.Core.BatchAnnotationManager.End(m_oModel.DocumentContext.Document);
						this.Invalidate();
					}
				}
			}
			finally
			{
				if (String.IsNullOrEmpty(tempErrorText))
				{
					m_oTextBoxEdit.Visible = false;
					m_oTextBoxEdit.Text = String.Empty;
				}
			}
		}

		/// <summary>
		/// Under the graphics lock: paints the still and the texts when a still exists, only the
		/// texts for audio or video since child controls show the media, and otherwise empties the
		/// cached name area so a double click cannot start a rename. The buttons are drawn last,
		/// outside the lock.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			lock (m_oGraphicsSync)
			{
				base.OnPaint(e);

				if (m_oPreviewImage != null)
				{
					e.Graphics.FillRectangle(Brushes.Black, m_rPreviewBounds);
					e.Graphics.DrawImage(m_oPreviewImage, m_rPreviewBounds);
					PaintNameDate(e);
				}
				else if (m_sTempAudioPath != null || m_sTempVideoPath != null)
				{
					PaintNameDate(e);
				}
				else
					m_oCachedTextBounds = Rectangle.Empty;
			}

			foreach (PhotoPreviewButton b in m_oButtons)
				b.Draw(e.Graphics);
		}

		/// <summary>
		/// Draws number and date as two lines at the bottom and the display name in the bold 1.25x
		/// font just below the preview, caching the name's rectangle for double-click hit testing.
		/// </summary>
		private void PaintNameDate(PaintEventArgs e)
		{
			StringBuilder txt = new StringBuilder();
			txt.Append(m_oModel.GetNumberString());
			txt.Append("\r\n");
			txt.Append(m_oModel.GetDateString());

			String sText = txt.ToString();
			Size sz = TextRenderer.MeasureText(e.Graphics, sText, this.Font);
			Rectangle r = new Rectangle(
				(this.Width - sz.Width) / 2,
				this.Bottom - TEXT_PADDING - sz.Height,
				sz.Width, sz.Height);

			TextRenderer.DrawText(e.Graphics, sText, this.Font, r, BBTheme.Theme.PrimaryTextColor, this.BackColor);

			sText = m_oModel.GetDisplayString();
			sz = TextRenderer.MeasureText(e.Graphics, sText, m_oNameFont);
			r = new Rectangle(
				(this.Width - sz.Width) / 2,
				m_rPreviewBounds.Bottom + TEXT_PADDING,
				sz.Width, sz.Height);
			TextRenderer.DrawText(e.Graphics, sText, m_oNameFont, r, BBTheme.Theme.PrimaryTextColor, this.BackColor);
			m_oCachedTextBounds = r;
		}

		#region IPhotoPreviewView

		public Int32 ActiveIndex
		{
			get { return m_oModel.ActiveIndex; }
			set { m_oModel.ActiveIndex = value; }
		}

		public void SwitchToCapture()
		{
			m_oDropDown.SetMode(Mirilix.Framework.View.MarkupButtons.PhotoPreview.CameraDropDownMode.Capture);
		}

		/// <summary>
		/// Shows cm at point with the drop-down's host item as owner. A closing caused by an item
		/// click is cancelled and the menu hidden later through BeginInvoke, after the click has
		/// been handled.
		/// </summary>
		public void ShowContextMenu(ToolStripDropDown cm, Point point)
		{
			cm.OwnerItem = m_oDropDown.PreviewControlHost;
			cm.Closing += (sender, e) =>
			{
				if (e.CloseReason == ToolStripDropDownCloseReason.ItemClicked)
				{
					e.Cancel = true;
					BeginInvoke(new Action(cm.Hide));
				}
			};
			cm.Show(this, point);
		}

		#endregion IPhotoPreviewView

		#region IMFPlaybackEventHandler

		void IMFPlaybackEventHandler.OnInitialized()
		{
			OnPlaybackInitialized();
		}

		void IMFPlaybackEventHandler.OnScrub()
		{
			UpdateOverlay();
		}

		void IMFPlaybackEventHandler.OnScrubComplete()
		{
			UpdateOverlay();
		}

		void IMFPlaybackEventHandler.OnSessionEnded()
		{
			OnPlaybackStopped();
		}

		#endregion

		#region Capture documents

		/// <summary>
		/// The captured files of photo markups that are open as documents of their own, of the
		/// markups of pHostDocument when it is given, else of every open document.
		/// </summary>
		public static List<CaptureImageDocument> GetActiveCaptureDocuments(Document pHostDocument = null)
		{
			return Redline.Core.Documents
				.Select(oDoc => oDoc.RemoteDocument)
				.OfType<CaptureImageDocument>()
				.Where(oCapture => pHostDocument == null || oCapture.HostDocument == pHostDocument)
				.ToList();
		}

		/// <summary>
		/// Closes captured files that are open as documents of their own: pCaptureDocuments, or,
		/// when null, those GetActiveCaptureDocuments finds for pHostDocument. With pPromptSave the
		/// changed ones are offered for saving first, as closing documents are, and none is closed
		/// when the user cancels.
		/// </summary>
		public static void CloseActiveCaptureDocuments(Document pHostDocument = null, IEnumerable<CaptureImageDocument> pCaptureDocuments = null, bool pPromptSave = true)
		{
			// Capture documents without a Document are dropped before any prompt.
			List<Document> oDocuments = (pCaptureDocuments ?? GetActiveCaptureDocuments(pHostDocument))
				.Select(oCapture => oCapture.Document)
				.Where(oDoc => oDoc != null)
				.ToList();
			if (pPromptSave && !Revu.Application.CheckClosingFiles(false, oDocuments))
			{
				return;
			}
			// The documents are closed one by one after a single prompt covering the whole list.
			foreach (Document oDoc in oDocuments)
			{
				Redline.Core.Documents.Close(oDoc);
			}
		}

		#endregion
	}
}
