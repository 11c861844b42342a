/*
 * Hosts a live camera preview panel and a snapshot picture box, draws its own tool buttons over
 * them, and runs a small state machine for previewing, taking a photo, recording video or audio to
 * temp files, and reviewing the result. Mouse events go to the CameraToolButton list with
 * positions taken relative to BasePoint. A button hit either changes CurrentSnapshotState, whose
 * setter sets which buttons are visible and enabled and restarts the preview, or calls
 * SetCaptureMode, which switches between photo, video and audio and saves the choice. The owning
 * CameraDropDown's SuppressClose is raised while recording or while a dialog runs, so the
 * drop-down stays open.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.MediaFoundation;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa;
using Mirilix.Windows.Dialogs.Preferences;
using Mirilix.Windows.UI.Controls;
using Mirilix.Windows.UI.Themes.BBTheme;
using Mirilix.Windows.UI.WinForms.Controls.Utilities;

namespace Mirilix.Windows.View.MarkupButtons.PhotoPreview
{
    public partial class CameraDropDownControl : UserControl
    {
        /// <summary>
        /// Side length of the round shutter button. Its offset of minus half this size on both axes
        /// centres it on BasePoint.
        /// </summary>
        public static readonly int CAPTURE_BUTTON_SIZE = FormsUtil.ScaleUIHiRes(50);

        /// <summary>
        /// Steps of the capture workflow. The CurrentSnapshotState setter maps each one to a set of
        /// visible and enabled buttons.
        /// </summary>
        private enum SnapshotState { Preview, Snapshot, RecordVideo, VideoReview, RecordAudio, AudioReview }
        private CameraDropDown m_oDropDown;
        /// <summary>
        /// Full temp path of the last recorded video, or null when none is pending.
        /// DiscardAudioVideoFiles deletes the file and clears this field.
        /// </summary>
        private string m_sVideoFilename;
        /// <summary>
        /// Full temp path of the last recorded audio, or null when none is pending. It is cleared
        /// the same way as the video path.
        /// </summary>
        private string m_sAudioFilename;
        /// <summary>
        /// Held in a field so the delegate stays reachable for as long as native code may call the
        /// function pointer made from it. It is created once, on the first EndVideoCapture.
        /// </summary>
        private MFCameraAPI.ImageSampleCallback m_oFrameCallback;
        private readonly IShowMessage _messageManager;
        /// <summary>
        /// Backing field of CurrentSnapshotState. StartPreview reads the field directly so that it
        /// can test the state without running the setter's side effects.
        /// </summary>
        private SnapshotState m_eSnapshotState = SnapshotState.Preview;
        /// <summary>
        /// Raised by the Keep button with the image in picSnapshot and the current camera device
        /// name.
        /// </summary>
        public event ImageCapturedFromCamera OnMediaKeep;
        /// <summary>
        /// Looked up by CameraToolButtonType. The order of Add is the order used for painting and
        /// hit testing, so on overlap the earlier button wins the mouse-down.
        /// </summary>
        CameraToolButtonList m_oButtons = new  CameraToolButtonList();

        /// <summary>
        /// Fits the designer layout to the document view's height, then builds the six tool
        /// buttons. Their offsets depend on pnlPreview.Width, so the buttons must be added after
        /// InitializeComponent.
        /// </summary>
        public CameraDropDownControl(CameraDropDown pDropDown, DocumentContext pDocumentContext, IShowMessage messageManager)
        {
            InitializeComponent();

            // Scale factor for the control's height, capped at 1 so the control never grows past
            // PANEL_HEIGHT. For example, if PANEL_HEIGHT were 600 and the view 450 tall, mult
            // would be 0.75 and the control 450 tall; a view 900 tall would clamp mult to 1.
            float mult = (float)pDocumentContext.DocumentView.Height / (float)CameraDropDown.PANEL_HEIGHT;

            if (mult > 1)
                mult = 1;

            int width = CameraDropDown.PREVIEW_WIDTH;
            int height = (int)(CameraDropDown.PANEL_HEIGHT * mult);

            Size = new Size(width, height);
            Bounds = new Rectangle(0, 0, width, height);
            MinimumSize = new System.Drawing.Size(width, height);
            // Keeps the label 16 scaled pixels above the new bottom edge, as in the designer
            // layout.
            labelPlaceholder.Location = new Point(labelPlaceholder.Location.X, height - FormsUtil.ScaleUIHiRes(16));


            // The strip below the preview keeps its full height (PANEL_HEIGHT minus
            // PREVIEW_HEIGHT), so only the preview area absorbs the reduction. With the numbers
            // above and a 520-high preview, the strip is 80 and the preview becomes 370.
            height -= (CameraDropDown.PANEL_HEIGHT - CameraDropDown.PREVIEW_HEIGHT);
            pnlPreview.Height = height;
            picSnapshot.Height = height;

            pnlPreview.InitializeMicLevelControl();

            // The handler ends video capture and marshals itself onto the UI thread first if
            // needed.
            pnlPreview.ImageCaptureTimeout += pnlPreview_ImageCaptureTimeout;

            m_oDropDown = pDropDown;
            // None makes the first StartPreview choose a mode through SetCaptureMode instead of
            // starting the panel directly.
            CaptureMediaType = CaptureMediaType.None;
            _messageManager = messageManager;
            // A Discard caption longer than ten characters gets a 175-scaled-pixel button instead
            // of 100.
            bool bLongDiscard = false;
            if (CoreLoc.Translated.StrCameraButtonDiscard.Length > 10)
                bLongDiscard = true;

            // The foreground matches the UI background colour, so the label's text blends into the
            // background.
            labelPlaceholder.ForeColor = BBTheme.Theme.UIBackgroundColor;

            // Offsets are measured from BasePoint, the centre of the strip below the preview; this
            // puts the shutter exactly in the middle.
            m_oButtons.Add(new CameraToolButton()
                               {
                                   ButtonType = CameraToolButtonType.Snapshot,
                                   Icon = BBTheme.Theme.Images.CaptureShutter,
                                   Offset = new Point(-CAPTURE_BUTTON_SIZE / 2, -CAPTURE_BUTTON_SIZE / 2),
                                   Width = CAPTURE_BUTTON_SIZE,
                                   Height = CAPTURE_BUTTON_SIZE,
                                   Visible = true,
                                   Parent = this
                               });
            // Placed BUTTON_1_OFFSET in from the preview's left edge and widened by the arrow
            // extension to fit the down arrow. It is shown only when the drop-down HasMarkup.
            m_oButtons.Add(new CameraToolButton()
                               {
                                   ButtonType = CameraToolButtonType.MediaType,
                                   Icon = BBTheme.Theme.Images.CaptureImage,
                                   Offset = new Point(pnlPreview.Width / -2 + PhotoPreviewControl.BUTTON_1_OFFSET, -PhotoPreviewControl.BUTTON_SIZE / 2),
                                   Width = PhotoPreviewControl.BUTTON_SIZE + CameraDropDown.CAPTURE_BUTTON_ARROW_EXTENSION,
                                   Height = PhotoPreviewControl.BUTTON_SIZE,
                                   Visible = pDropDown.HasMarkup,
                                   ShowDownArrow = true,
                                   Parent = this
                               });
            // Keep spans from -105 to -5 scaled pixels and Discard starts at +5, leaving a
            // 10-pixel gap at the centre. Both stay hidden until a review state.
            m_oButtons.Add(new CameraToolButton()
                               {
                                   ButtonType = CameraToolButtonType.Keep,
                                   Text = CoreLoc.Translated.StrCameraButtonKeep,
                                   Offset = new Point(FormsUtil.ScaleUIHiRes(-105), FormsUtil.ScaleUIHiRes(-15)),
                                   Width = FormsUtil.ScaleUIHiRes(100),
                                   Height = FormsUtil.ScaleUIHiRes(30),
                                   Visible = false,
                                   Parent = this
                               });
            m_oButtons.Add(new CameraToolButton()
                               {
                                   ButtonType = CameraToolButtonType.Discard,
                                   Text = CoreLoc.Translated.StrCameraButtonDiscard,
                                   Offset = new Point(FormsUtil.ScaleUIHiRes(5), FormsUtil.ScaleUIHiRes(-15)),
                                   Width = bLongDiscard ? FormsUtil.ScaleUIHiRes(175) : FormsUtil.ScaleUIHiRes(100),
                                   Height = FormsUtil.ScaleUIHiRes(30),
                                   Visible = false,
                                   Parent = this
                               });
            // Shown only when more than one camera device is present.
            m_oButtons.Add(new CameraToolButton()
                               {
                                   ButtonType = CameraToolButtonType.NextCamera,
                                   Icon = BBTheme.Theme.Images.CaptureCameraFlip,
                                   Offset = new Point(pnlPreview.Width / -2 + PhotoPreviewControl.BUTTON_2_OFFSET, -PhotoPreviewControl.BUTTON_SIZE / 2),
                                   Width = PhotoPreviewControl.BUTTON_SIZE,
                                   Height = PhotoPreviewControl.BUTTON_SIZE,
                                   Visible = MFCameraAPI.CameraDeviceCount > 1,
                                   Parent = this
                               });
            // Mirrors the media-type button from the preview's right edge: right edge minus the
            // button size minus BUTTON_1_OFFSET.
            m_oButtons.Add(new CameraToolButton()
                               {
                                   ButtonType = CameraToolButtonType.Settings,
                                   Icon = BBTheme.Theme.Images.CaptureSettings,
                                   Offset = new Point(pnlPreview.Width / 2 - PhotoPreviewControl.BUTTON_SIZE - PhotoPreviewControl.BUTTON_1_OFFSET, -PhotoPreviewControl.BUTTON_SIZE / 2),
                                   Width = PhotoPreviewControl.BUTTON_SIZE,
                                   Height = PhotoPreviewControl.BUTTON_SIZE,
                                   Visible = true,
                                   Parent = this
                               });
        }

        /// <summary>
        /// Forwarded to the preview panel. ReloadPreferences sets it from the photo or video
        /// resolution preference.
        /// </summary>
        public CameraResolution CaptureResolution
        {
            get
            {
                return pnlPreview.Resolution;
            }
            set
            {
                pnlPreview.Resolution = value;
            }
        }

        /// <summary>
        /// Stays None until the first StartPreview, and changes only through SetCaptureMode.
        /// </summary>
        public CaptureMediaType CaptureMediaType { get; private set; }

        public bool FlipOnPortrait
        {
            set
            {
                pnlPreview.FlipOnPortrait = value;
            }
        }

        public string CameraDeviceName
        {
            get
            {
                return pnlPreview.CameraDeviceName;
            }
            set
            {
                pnlPreview.CameraDeviceName = value;
            }
        }

        /// <summary>
        /// In photo mode this holds the snapshot. After a video recording it holds the frame
        /// delivered by CapturePreviewFrame. picSnapshot owns the image, and Discard disposes it.
        /// </summary>
        public Image CapturedImage
        {
            get
            {
                return picSnapshot.Image;
            }
        }

        /// <summary>
        /// Temp .mp4 path set when recording starts; null after a discard.
        /// </summary>
        public string CapturedVideo
        {
            get
            {
                return m_sVideoFilename;
            }
        }

        public string CapturedAudio
        {
            get
            {
                return m_sAudioFilename;
            }
        }

        /// <summary>
        /// Takes one of three paths. On the first call the mode is still None, so SetCaptureMode
        /// picks one (the saved CameraMode preference when HasMarkup, otherwise Photo) and calls
        /// back here when the mode changes. In the Preview state it starts the panel, passing true
        /// for audio. In any other state, setting the state to Preview resets the buttons and calls
        /// back here, this time taking the middle path.
        /// </summary>
        public void StartPreview()
        {
            if (CaptureMediaType == CaptureMediaType.None)
            {
                SetCaptureMode(m_oDropDown.HasMarkup ? (CaptureMediaType)APreferences.Keg.CameraMode : CaptureMediaType.Photo);
            }
            else if (m_eSnapshotState == SnapshotState.Preview)
            {
                HRESULT hr = pnlPreview.StartPreview(CaptureMediaType == CaptureMediaType.Audio);
                // When the device is already held elsewhere, the error is shown through ShowDialog
                // so the drop-down stays open, and the shutter is disabled. The next change to the
                // Preview state enables it again.
                if (hr == HRESULT.E_ACCESSDENIED)
                {
                    ShowDialog(() =>
                               _messageManager.DoErrorMessage(CoreLoc.Translated.ErrDeviceIsInUse, this));
                    m_oButtons[CameraToolButtonType.Snapshot].Enabled = false;
                }
            }
            else
            {
                CurrentSnapshotState = SnapshotState.Preview;
            }
        }

        public void StopPreview()
        {
            pnlPreview.StopPreview();
        }

        /// <summary>
        /// The setter applies each state's UI. Preview restores the tool buttons, hides Keep and
        /// Discard, and restarts the preview. Snapshot and VideoReview stop the panel and show
        /// picSnapshot with Keep and Discard. The recording states only disable the other tools, so
        /// the shutter can still stop the recording. AudioReview leaves the panel visible.
        /// </summary>
        private SnapshotState CurrentSnapshotState
        {
            get
            {
                return m_eSnapshotState;
            }
            set
            {
                // The field is assigned before the switch so that StartPreview, called in the
                // Preview case, sees Preview and starts the panel instead of setting the state
                // again.
                m_eSnapshotState = value;

                switch (m_eSnapshotState)
                {
                    case SnapshotState.Preview:
                        m_oButtons[CameraToolButtonType.Snapshot].Visible = true;
                        m_oButtons[CameraToolButtonType.MediaType].Visible = m_oDropDown.HasMarkup;
                        m_oButtons[CameraToolButtonType.Settings].Visible = true;

                        m_oButtons[CameraToolButtonType.Snapshot].Enabled = true;
                        m_oButtons[CameraToolButtonType.NextCamera].Enabled = true;
                        m_oButtons[CameraToolButtonType.MediaType].Enabled = true;
                        m_oButtons[CameraToolButtonType.Settings].Enabled = true;

                        m_oButtons[CameraToolButtonType.Discard].Visible = false;
                        m_oButtons[CameraToolButtonType.Keep].Visible = false;

                        // For photo and video this brings the live panel back in place of the
                        // picture box; for audio it hides the camera flip button.
                        UpdateNextCameraButtonVisibility();
                        StartPreview();
                        break;

                    case SnapshotState.Snapshot:
                        pnlPreview.StopPreview();
                        pnlPreview.Visible = false;
                        picSnapshot.Visible = true;

                        m_oButtons[CameraToolButtonType.Snapshot].Visible = false;
                        m_oButtons[CameraToolButtonType.MediaType].Visible = false;
                        m_oButtons[CameraToolButtonType.Settings].Visible = false;
                        m_oButtons[CameraToolButtonType.NextCamera].Visible = false;

                        m_oButtons[CameraToolButtonType.Discard].Visible = true;
                        m_oButtons[CameraToolButtonType.Keep].Visible = true;

                        break;

                    // The shutter stays enabled as the stop button. Disabling the other tools
                    // prevents a change of camera, mode or settings in mid-recording.
                    case SnapshotState.RecordVideo:
                        m_oButtons[CameraToolButtonType.NextCamera].Enabled = false;
                        m_oButtons[CameraToolButtonType.MediaType].Enabled = false;
                        m_oButtons[CameraToolButtonType.Settings].Enabled = false;
                        break;

                    case SnapshotState.VideoReview:
                        pnlPreview.StopPreview();
                        pnlPreview.Visible = false;
                        picSnapshot.Visible = true;

                        m_oButtons[CameraToolButtonType.Snapshot].Visible = false;
                        m_oButtons[CameraToolButtonType.MediaType].Visible = false;
                        m_oButtons[CameraToolButtonType.Settings].Visible = false;
                        m_oButtons[CameraToolButtonType.NextCamera].Visible = false;

                        m_oButtons[CameraToolButtonType.Discard].Visible = true;
                        m_oButtons[CameraToolButtonType.Keep].Visible = true;
                        break;

                    case SnapshotState.RecordAudio:
                        m_oButtons[CameraToolButtonType.NextCamera].Enabled = false;
                        m_oButtons[CameraToolButtonType.MediaType].Enabled = false;
                        m_oButtons[CameraToolButtonType.Settings].Enabled = false;
                        break;

                    // Audio has no picture to show, so the panel stays visible and is only
                    // invalidated so it repaints in the new state.
                    case SnapshotState.AudioReview:
                        m_oButtons[CameraToolButtonType.Snapshot].Visible = false;
                        m_oButtons[CameraToolButtonType.MediaType].Visible = false;
                        m_oButtons[CameraToolButtonType.Settings].Visible = false;
                        m_oButtons[CameraToolButtonType.NextCamera].Visible = false;
                        m_oButtons[CameraToolButtonType.Discard].Visible = true;
                        m_oButtons[CameraToolButtonType.Keep].Visible = true;
                        pnlPreview.Invalidate();
                        break;
                }

                // The buttons are drawn in this control's OnPaint, so visibility and enabled
                // changes appear only after a repaint.
                Invalidate();
            }
        }

        /// <summary>
        /// For audio the flip button is hidden whatever the device count. For photo and video it is
        /// made visible when more than one device exists, and the live panel replaces the picture
        /// box.
        /// </summary>
        private void UpdateNextCameraButtonVisibility()
        {
            if (CaptureMediaType != CaptureMediaType.Audio)
            {
                if (MFCameraAPI.CameraDeviceCount > 1)
                {
                    m_oButtons[CameraToolButtonType.NextCamera].Visible = true;
                }
                picSnapshot.Visible = false;
                pnlPreview.Visible = true;
            }
            else
            {
                m_oButtons[CameraToolButtonType.NextCamera].Visible = false;
            }
        }

        /// <summary>
        /// Anchor for every button offset: the preview's horizontal centre, and the vertical middle
        /// between the preview's bottom and the control's bottom. For example, with a preview 640
        /// wide ending at 480 and Bottom at 560, the point is (320, 520).
        /// </summary>
        private Point BasePoint
        {
            get
            {
                return new Point(pnlPreview.Width / 2, pnlPreview.Bottom + (Bottom - pnlPreview.Bottom) / 2);
            }
        }

        /// <summary>
        /// Disabled buttons receive no mouse events, so they show no hover or press feedback.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            foreach (CameraToolButton btn in m_oButtons)
            {
                if (btn.Enabled)
                    btn.MouseMove(e, BasePoint);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            foreach (CameraToolButton btn in m_oButtons)
            {
                if (btn.Enabled)
                    btn.MouseUp(e, BasePoint);
            }
        }

        /// <summary>
        /// Handles only the first enabled button whose MouseDown reports a hit. The break after the
        /// switch ends the loop, which matters because the handlers change which buttons are
        /// visible and enabled.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            foreach (CameraToolButton btn in m_oButtons)
            {
                if (btn.Enabled)
                {
                    if (btn.MouseDown(e, BasePoint))
                    {
                        switch (btn.ButtonType)
                        {
                            // The shutter's role depends on the state. In Preview it starts a
                            // capture for the current mode; during a recording, a second press
                            // stops it.
                            case CameraToolButtonType.Snapshot:
                                if (CurrentSnapshotState == SnapshotState.Preview)
                                {
                                    switch (CaptureMediaType)
                                    {
                                        case CaptureMediaType.Audio:
                                            CurrentSnapshotState = SnapshotState.RecordAudio;
                                            // Makes a temp path from a random file name with its
                                            // extension swapped. For example, "abc12.xyz" keeps
                                            // "abc12." and gains "m4a", prefixed by the temp
                                            // directory.
                                            m_sAudioFilename = Path.GetRandomFileName();
                                            m_sAudioFilename = Path.GetTempPath() + m_sAudioFilename.Substring(0, m_sAudioFilename.LastIndexOf('.') + 1) + "m4a";
                                            pnlPreview.BeginAudioCapture(m_sAudioFilename);
                                            // Keeps the drop-down open while recording.
                                            // EndAudioCapture clears this flag in its finally
                                            // block.
                                            m_oDropDown.SuppressClose = true;
                                            break;
                                        case CaptureMediaType.Photo:
                                            // The image is placed in picSnapshot before the state
                                            // change, which then stops the preview and shows the
                                            // picture box.
                                            picSnapshot.Image = pnlPreview.TakeSnapshot();
                                            CurrentSnapshotState = SnapshotState.Snapshot;
                                            break;
                                        case CaptureMediaType.Video:
                                            m_sVideoFilename = Path.GetRandomFileName();
                                            m_sVideoFilename = Path.GetTempPath() + m_sVideoFilename.Substring(0, m_sVideoFilename.LastIndexOf('.') + 1) + "mp4";
                                            pnlPreview.BeginVideoCapture(m_sVideoFilename);
                                            m_oDropDown.SuppressClose = true;
                                            // Changing the state after recording begins disables
                                            // the camera, mode and settings buttons for the length
                                            // of the recording.
                                            CurrentSnapshotState = SnapshotState.RecordVideo;
                                            break;
                                        default:
                                            break;
                                    }
                                }
                                else if (CurrentSnapshotState == SnapshotState.RecordVideo)
                                {
                                    EndVideoCapture();
                                }
                                else if (CurrentSnapshotState == SnapshotState.RecordAudio)
                                {
                                    EndAudioCapture();
                                }

                                break;

                            case CameraToolButtonType.Keep:
                                if (OnMediaKeep != null)
                                    OnMediaKeep(picSnapshot.Image, pnlPreview.CameraDeviceName);
                                break;

                            // The image is detached from the picture box before it is disposed, so
                            // the box never holds a disposed image. Temp recordings are then
                            // deleted, and the return to Preview restarts the camera.
                            case CameraToolButtonType.Discard:
                                Image img = picSnapshot.Image;
                                picSnapshot.Image = null;
                                if (img != null)
                                    img.Dispose();

                                DiscardAudioVideoFiles();

                                CurrentSnapshotState = SnapshotState.Preview;
                                break;

                            case CameraToolButtonType.NextCamera:
                                // Moves the panel to another device. Its name is then stored in
                                // the same preference that InitializeComponent passes to the
                                // panel's constructor.
                                pnlPreview.NextCamera();
                                // Re-save the preference when switching to the next camera.
                                APreferences.Keg.CameraDevice = pnlPreview.CameraDeviceName;
                                break;

                            case CameraToolButtonType.MediaType:
                                ShowCaptureModes();
                                break;

                            // The preview stops while the preferences dialog is open. Afterwards
                            // the preferences are reloaded, so a new resolution or flip setting
                            // applies when the preview restarts.
                            case CameraToolButtonType.Settings:
                                StopPreview();
                                pnlPreview.PreferencePanelIsOpen = true;
                                ShowDialog(() => Revu.Application.ShowPreferences(DialogPreferencesViewModel.PreferencePanel.Images, this, false));
                                ReloadPreferences();
                                pnlPreview.PreferencePanelIsOpen = false;

                                StartPreview();
                                break;
                        }

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The finally block lets the drop-down close again and enters AudioReview even if the
        /// panel throws while finishing the file.
        /// </summary>
        private void EndAudioCapture()
        {
            try
            {
                pnlPreview.EndAudioCapture();
            }
            finally
            {
                m_oDropDown.SuppressClose = false;
                CurrentSnapshotState = SnapshotState.AudioReview;
            }
        }

        /// <summary>
        /// Passes a native function pointer to CapturePreviewFrame, which copies a frame into
        /// picSnapshot for VideoReview to show. The finally block releases SuppressClose and enters
        /// the review state even if the call throws.
        /// </summary>
        private void EndVideoCapture()
        {
            try
            {
                if (m_oFrameCallback == null)
                    m_oFrameCallback = new MFCameraAPI.ImageSampleCallback(CapturePreviewFrame);
                pnlPreview.EndVideoCapture(Marshal.GetFunctionPointerForDelegate(m_oFrameCallback));
            }
            finally
            {
                m_oDropDown.SuppressClose = false;
                CurrentSnapshotState = SnapshotState.VideoReview;
            }
        }

        /// <summary>
        /// Each path is reset in a finally block, so it is cleared even when deleting the file
        /// throws; the exception still propagates to the caller. Paths whose files no longer exist
        /// are simply cleared.
        /// </summary>
        private void DiscardAudioVideoFiles()
        {
            if (m_sVideoFilename != null)
            {
                try
                {
                    if (File.Exists(m_sVideoFilename))
                        File.Delete(m_sVideoFilename);
                }
                finally
                {
                    m_sVideoFilename = null;
                }
            }

            if (m_sAudioFilename != null)
            {
                try
                {
                    if (File.Exists(m_sAudioFilename))
                        File.Delete(m_sAudioFilename);
                }
                finally
                {
                    m_sAudioFilename = null;
                }
            }
        }

        /// <summary>
        /// The timeout can be raised off the UI thread. In that case the call is re-posted through
        /// BeginInvoke and returns at once, because EndVideoCapture changes controls and state.
        /// </summary>
        private void pnlPreview_ImageCaptureTimeout()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(pnlPreview_ImageCaptureTimeout));
                return;
            }

            EndVideoCapture();
        }

        /// <summary>
        /// RtlMoveMemory from Kernel32, used for a raw byte copy between two unmanaged buffers.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("Kernel32.dll", EntryPoint = "RtlMoveMemory")]
        private static extern void CopyMemory(IntPtr Destination, IntPtr Source,
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)] int Length);

        /// <summary>
        /// Receives a native frame of pHeight rows of pStride bytes each, treated as 24-bit RGB.
        /// For example, a 640x480 frame with a 1920-byte stride copies 1920 × 480 = 921,600 bytes
        /// into a CoTaskMem buffer before a Bitmap is built from it.
        /// </summary>
        private void CapturePreviewFrame(IntPtr pBuffer, int pStride, int pWidth, int pHeight, int pRotation)
        {
            IntPtr buffer = Marshal.AllocCoTaskMem(pStride * pHeight);
            try
            {
                CopyMemory(buffer, pBuffer, pStride * pHeight);
                // A temporary Bitmap wraps the copied buffer and is copied into one that owns its
                // pixels. The stride passed here must match the one used for the copy, or rows shear.
                using (Bitmap frame = new Bitmap(pWidth, pHeight, pStride, System.Drawing.Imaging.PixelFormat.Format24bppRgb, buffer))
                    picSnapshot.Image = new Bitmap(frame);
            }
            finally
            {
                // Freed only after new Bitmap(frame) has copied the pixels, because a Bitmap built
                // over a scan0 pointer does not own that memory.
                Marshal.FreeCoTaskMem(buffer);
            }
        }

        /// <summary>
        /// Maps the preference enums to CameraResolution: the photo setting for Photo mode and the
        /// video setting for Video mode. Audio, or an unmatched value, leaves the resolution
        /// unchanged. The portrait flip applies in every mode.
        /// </summary>
        private void ReloadPreferences()
        {
            if (CaptureMediaType == CaptureMediaType.Photo)
            {
                switch (APreferences.Keg.CameraToolResolution)
                {
                    case APreferences.CameraToolResolutionEnu._0_5Mpx:
                        this.CaptureResolution = CameraResolution._0_5Mpx;
                        break;

                    case APreferences.CameraToolResolutionEnu._1Mpx:
                        this.CaptureResolution = CameraResolution._1Mpx;
                        break;

                    case APreferences.CameraToolResolutionEnu._2Mpx:
                        this.CaptureResolution = CameraResolution._2Mpx;
                        break;
                }
            }

            if (CaptureMediaType == CaptureMediaType.Video)
            {
                switch (((APreferences)WinPreferencesBase.Keg).VideoToolResolution)
                {
                    case APreferences.CameraToolResolutionEnu._0_5Mpx:
                        this.CaptureResolution = CameraResolution._0_5Mpx;
                        break;

                    case APreferences.CameraToolResolutionEnu._1Mpx:
                        this.CaptureResolution = CameraResolution._1Mpx;
                        break;

                    case APreferences.CameraToolResolutionEnu._2Mpx:
                        this.CaptureResolution = CameraResolution._2Mpx;
                        break;
                }
            }

            this.FlipOnPortrait = APreferences.Keg.CameraToolReverseOnPortrait;
        }

        /// <summary>
        /// Runs an action, such as a modal dialog, while SuppressClose holds the drop-down open.
        /// The finally block refocuses the drop-down and allows closing again, even if the action
        /// throws.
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
                m_oDropDown.Focus();
                m_oDropDown.SuppressClose = false;
            }
        }

        /// <summary>
        /// Ties the menu to the drop-down's host item. A close caused by an item click is cancelled
        /// and the menu is hidden from a posted message, so the menu still closes, but only after
        /// the click handler has run.
        /// </summary>
        public void ShowContextMenu(ToolStripDropDown cm, Point point)
        {
            cm.OwnerItem = m_oDropDown.CaptureControlHost;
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

        /// <summary>
        /// Falls back to Photo when Video is requested without the video entitlement, and does
        /// nothing if the mode is unchanged. Photo and Video reload resolution preferences before
        /// StartPreview so the preview opens at that resolution; the panel starts only if the state
        /// is Preview. The mode is saved to CameraMode, which the first StartPreview reads.
        /// </summary>
        private void SetCaptureMode(CaptureMediaType pMediaType)
        {
            if (!IsVideoEnabled && pMediaType == CaptureMediaType.Video)
            {
                pMediaType = CaptureMediaType.Photo;
            }

            if (CaptureMediaType != pMediaType)
            {
                CaptureMediaType = pMediaType;

                switch (CaptureMediaType)
                {
                    case CaptureMediaType.Photo:
                        picSnapshot.Image = null;
                        picSnapshot.Visible = false;
                        pnlPreview.Visible = true;
                        this.pnlPreview.AllowRecordingShade = false;

                        m_oButtons[CameraToolButtonType.MediaType].Icon = BBTheme.Theme.Images.CaptureImage;
                        m_oButtons[CameraToolButtonType.Snapshot].Icon = BBTheme.Theme.Images.CaptureShutter;

                        ReloadPreferences();

                        StartPreview();
                        break;

                    case CaptureMediaType.Video:
                        picSnapshot.Image = null;
                        picSnapshot.Visible = false;
                        pnlPreview.Visible = true;

                        m_oButtons[CameraToolButtonType.MediaType].Icon = BBTheme.Theme.Images.CaptureVideo;
                        m_oButtons[CameraToolButtonType.Snapshot].Icon = BBTheme.Theme.Images.CaptureRecord;

                        ReloadPreferences();

                        StartPreview();
                        this.pnlPreview.AllowRecordingShade = true;
                        break;

                    case CaptureMediaType.Audio:
                        picSnapshot.Image = null;
                        picSnapshot.Visible = false;
                        pnlPreview.Visible = true;

                        m_oButtons[CameraToolButtonType.Snapshot].Icon = BBTheme.Theme.Images.CaptureMic;

                        StartPreview();
                        this.pnlPreview.AllowRecordingShade = true;
                        break;

                    default:
                        break;
                }

                APreferences.Keg.CameraMode = (int)CaptureMediaType;

                UpdateNextCameraButtonVisibility();

                Invalidate();
            }
        }

        /// <summary>
        /// The entitlement service is queried on each access, with no caching.
        /// </summary>
        private bool IsVideoEnabled
        {
            get
            {
                return UtilitiesFactory.Worker.GetEntitlementService().IsFeatureEnabled("SpecialtyMarkup.CaptureVideo");
            }
        }

        /// <summary>
        /// Builds a fresh menu on each call. The Photo and Video items appear only when a camera
        /// device exists, and Video is disabled without the entitlement. On close, the forced
        /// border is cleared and the menu is disposed from a posted message, after the Closed
        /// handlers have returned.
        /// </summary>
        private void ShowCaptureModes()
        {
            ToolStripDropDownMenu contextMenu = new ToolStripDropDownMenu();
            contextMenu.Renderer = new NorraReltripRenderer(BBTheme.Theme);

            if (MFCameraAPI.CameraDeviceExists)
            {
                contextMenu.Items.Add(new ToolStripMenuItem(CoreLoc.Translated.StrPhoto, BBTheme.Theme.Images.CaptureImage,
                                            (sender, e) => SetCaptureMode(CaptureMediaType.Photo))
                                            { ForeColor = BBTheme.Theme.UIForegroundColor });

                ToolStripMenuItem videoItem = new ToolStripMenuItem(CoreLoc.Translated.StrVideo, BBTheme.Theme.Images.CaptureVideo,
                                            (sender, e) => SetCaptureMode(CaptureMediaType.Video))
                                            {
                                                ForeColor = BBTheme.Theme.UIForegroundColor,
                                                Enabled = IsVideoEnabled
                                            };

                contextMenu.Items.Add(videoItem);
            }

            contextMenu.Closed += (sender, e) =>
                                      {
                                          m_oButtons[CameraToolButtonType.MediaType].ForceBorder = false;
                                          Invalidate();
                                          BeginInvoke(new Action(contextMenu.Dispose));
                                      };

            Rectangle buttonBounds = m_oButtons[CameraToolButtonType.MediaType].GetBounds(BasePoint);
            m_oButtons[CameraToolButtonType.MediaType].ForceBorder = true;
            // Opens the menu 2 pixels below the media-type button's bottom-left corner, in this
            // control's coordinates.
            ShowContextMenu(contextMenu, new Point(buttonBounds.Left, buttonBounds.Bottom + 2));
        }

        /// <summary>
        /// Buttons are painted over the base painting, each positioned from the current BasePoint.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            foreach (CameraToolButton btn in m_oButtons)
            {
                btn.Paint(e, BasePoint);
            }
        }

        /// <summary>
        /// Forwarded to the preview panel.
        /// </summary>
        public bool ThreadedCameraRelease
        {
            get
            {
                return pnlPreview.ThreadedCameraRelease;
            }
            set
            {
                pnlPreview.ThreadedCameraRelease = value;
            }
        }

        /// <summary>
        /// Stops the preview before disposing the panel. The image reference is cleared before the
        /// picture box itself is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                pnlPreview.StopPreview();
                pnlPreview.Dispose();

                picSnapshot.Image = null;
                if (picSnapshot != null)
                    picSnapshot.Dispose();
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Forwarded to the preview panel.
        /// </summary>
        internal void ResetZoom()
        {
            this.pnlPreview.ResetZoom();
        }
    }
}
