/*
 * A user control that shows a live camera preview with a row of painted tool buttons below it, so
 * the user can take a photo or record video or audio and then keep or discard the result. The
 * private State property is the state machine: each assignment shows, hides, enables or disables
 * buttons and stops or restarts the preview. SetMediaState switches between photo, video and audio
 * modes and saves the choice. Mouse events go to the enabled buttons, and the first button hit in
 * OnMouseDown drives the next transition. Recordings are written to temporary files that Discard
 * deletes, and owner.SuppressClose keeps the drop down open while a recording or dialog is active.
 */
using Mirilix.Properties;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.MediaFoundation;
using Mirilix.Windows.PDF;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DradeZa;

namespace Mirilix.Framework.View.MarkupButtons.PhotoPreview
{
  public class CameraDropDownControl : System.Windows.Forms.UserControl
  {
    /// <summary>
    /// Side length of the central shutter button, scaled for high-resolution displays and computed
    /// once when the type is initialised.
    /// </summary>
    public static readonly int CAPTURE_BUTTON_SIZE = FormsUtil.ScaleUIHiRes(50);

    /// <summary>
    /// Preview is the live feed. Snapshot, VideoReview and AudioReview show Keep and Discard.
    /// RecordVideo and RecordAudio mean a recording is running, and a second shutter press ends it.
    /// </summary>
    private enum SnapshotState { Preview, Snapshot, RecordVideo, VideoReview, RecordAudio, AudioReview };
    /// <summary>
    /// The buttons are owner-drawn rather than child controls, and the code looks them up by
    /// CameraToolButtonType through the list's indexer.
    /// </summary>
    private CameraToolButtonList buttonList = new CameraToolButtonList();

    /// <summary>
    /// Backing delegate for OnMediaKeep; it is null when nobody has subscribed, so the Keep handler
    /// checks it before invoking.
    /// </summary>
    private ImageCapturedFromCamera ImageCaptured;

    private CameraDropDown owner;
    /// <summary>
    /// Starts as None, which StartPreview reads as "no mode chosen yet" and resolves from
    /// preferences.
    /// </summary>
    private Mirilix.Framework.View.MarkupButtons.PhotoPreview.CaptureMediaType mediaState;
    /// <summary>
    /// Full temp path of the current video recording; while it is non-null, RemoveRetakeMedia may
    /// delete a file at that path.
    /// </summary>
    private string capturedVideo;
    private string capturedAudio;
    /// <summary>
    /// Kept in a field so the delegate stays reachable while native code may still call the
    /// function pointer made from it.
    /// </summary>
    private MFCameraAPI.ImageSampleCallback mediaReadyCallback;
    private SnapshotState photoState;
    private System.ComponentModel.IContainer components;
    private Mirilix.Windows.Utilities.MediaFoundation.MFCameraPreviewPanel pnlPreview;
    private System.Windows.Forms.PictureBox picSnapshot;
    private System.Windows.Forms.Label labelPlaceholder;
    // Event fired when user chooses to Keep for any of the media types.
    public event ImageCapturedFromCamera OnMediaKeep
    {
      add { ImageCaptured += value; }
      remove { ImageCaptured -= value; }
    }

    /// <summary>
    /// Shrinks the control to fit the document view, wires the preview panel, and creates the six
    /// tool buttons with offsets relative to GetCanvasPoint.
    /// </summary>
    public CameraDropDownControl(CameraDropDown pDropDown, DocumentContext pDOcumentContext)
    {
      InitializeComponent();

      // Ratio of the document view height to the full panel height, clamped below to at most 1 so
      // the control can shrink but never grow; for example a 300 px view with a 400 px panel gives
      // 0.75 and a height of 300.
      var scale = (float)(pDOcumentContext.DocumentView.Height / (float)CameraDropDown.PANEL_HEIGHT);
      scale = (scale > 1f) ? 1f : scale;

      var width = CameraDropDown.PREVIEW_WIDTH;
      var height = (int)(CameraDropDown.PANEL_HEIGHT * scale);;

      Size = new Size(width, height);
      Bounds = new Rectangle(0, 0, width, height);

      MinimumSize = new Size(width, height);
      // Keeps the placeholder label 16 scaled pixels above the new bottom edge.
      labelPlaceholder.Location = new Point(labelPlaceholder.Location.X, height - FormsUtil.ScaleUIHiRes(16));

      // Removes the fixed band below the preview, so only the preview area absorbs the shrink;
      // with a 400 panel, a 340 preview and a height of 300, the preview becomes 300 - 60 = 240.
      height -= (CameraDropDown.PANEL_HEIGHT - CameraDropDown.PREVIEW_HEIGHT);

      pnlPreview.Height = height;
      picSnapshot.Height = height;

      pnlPreview.InitializeMicLevelControl();
      // A capture timeout ends video capture the same way a second shutter press does.
      pnlPreview.ImageCaptureTimeout += OnImageCaptureTimeout;

      owner = pDropDown;
      mediaState = CaptureMediaType.None;
      labelPlaceholder.ForeColor = ColorUtil.BB_COLOR_TABLE.ToolStripDropDownBackground;

      // Add tool buttons
      buttonList.Add(new CameraToolButton {ButtonType = CameraToolButtonType.Snapshot, Icon = Resources.take_picture_shutter_50x50, Offset = new Point(-CAPTURE_BUTTON_SIZE / 2, -CAPTURE_BUTTON_SIZE / 2), Width = CAPTURE_BUTTON_SIZE, Height = CAPTURE_BUTTON_SIZE, Visible = true, Parent = this});

      // Mode button placed from the panel's left edge and visible only when the owner has markup;
      // its width is extended to make room for the down arrow.
      buttonList.Add(new CameraToolButton {ButtonType = CameraToolButtonType.MediaType, Icon = Resources.capture_photo_32x32, Offset = new Point((pnlPreview.Width / -2) + PhotoPreviewControl.BUTTON_1_OFFSET, -PhotoPreviewControl.BUTTON_SIZE / 2), Width = PhotoPreviewControl.BUTTON_SIZE + CameraDropDown.CAPTURE_BUTTON_ARROW_EXTENSION, Height = PhotoPreviewControl.BUTTON_SIZE, Visible = pDropDown.HasMarkup, ShowDownArrow = true, Parent = this});
      // Keep sits left of centre and Discard right of it, each 5 scaled pixels from the middle;
      // both stay hidden until a capture exists.
      buttonList.Add(new CameraToolButton {ButtonType = CameraToolButtonType.Keep, Text = Resources.StrCameraButtonKeep, Offset = new Point(FormsUtil.ScaleUIHiRes(-105), FormsUtil.ScaleUIHiRes(-15)), Width = FormsUtil.ScaleUIHiRes(100), Height = FormsUtil.ScaleUIHiRes(30), Visible = false, Parent = this});
      buttonList.Add(new CameraToolButton {ButtonType = CameraToolButtonType.Discard, Text = Resources.StrCameraButtonDiscard, Offset = new Point(FormsUtil.ScaleUIHiRes(5), FormsUtil.ScaleUIHiRes(-15)), Width = FormsUtil.ScaleUIHiRes(100), Height = FormsUtil.ScaleUIHiRes(30), Visible = false, Parent = this});
      // Camera switching is offered only when more than one device is present.
      buttonList.Add(new CameraToolButton {ButtonType = CameraToolButtonType.NextCamera, Icon = Resources.take_picture_flip, Offset = new Point((pnlPreview.Width / -2) + PhotoPreviewControl.BUTTON_2_OFFSET, -PhotoPreviewControl.BUTTON_SIZE / 2), Width = PhotoPreviewControl.BUTTON_SIZE, Height = PhotoPreviewControl.BUTTON_SIZE, Visible = (MFCameraAPI.CameraDeviceCount > 1), Parent = this});
      // Settings mirrors the mode button's position from the panel's right edge.
      buttonList.Add(new CameraToolButton {ButtonType = CameraToolButtonType.Settings, Icon = Resources.settings_32x32, Offset = new Point((pnlPreview.Width / 2) - PhotoPreviewControl.BUTTON_SIZE - PhotoPreviewControl.BUTTON_1_OFFSET, -PhotoPreviewControl.BUTTON_SIZE / 2), Width = PhotoPreviewControl.BUTTON_SIZE, Height = PhotoPreviewControl.BUTTON_SIZE, Visible = true, Parent = this});

    }

    /// <summary>
    /// Passes straight through to the preview panel.
    /// </summary>
    public CameraResolution CaptureResolution
    {
      get { return pnlPreview.Resolution; }
      set { pnlPreview.Resolution = value; }
    }

    /// <summary>
    /// Read-only; the mode changes only through SetMediaState.
    /// </summary>
    public CaptureMediaType CaptureMediaType { get { return mediaState; } }
    public bool FlipOnPortrait
    {
      set { pnlPreview.FlipOnPortrait = value; }
    }

    public String CameraDeviceName
    {
      get { return pnlPreview.CameraDeviceName; }
      set { pnlPreview.CameraDeviceName = value; }
    }

    /// <summary>
    /// Holds the photo in photo mode and the frame delivered by OnMediaReady after a video capture.
    /// </summary>
    public Image CapturedImage
    {
      get { return picSnapshot.Image; }
    }

    public String CapturedVideo
    {
      get { return capturedVideo; }
    }

    public String CapturedAudio
    {
      get { return capturedAudio; }
    }

    /// <summary>
    /// Takes one of three paths. On the first call the mode is still None, so SetMediaState picks
    /// it and then calls back here. Outside Preview, assigning State = Preview resets the buttons
    /// and calls back here. Only in Preview with a mode set does the panel actually start.
    /// </summary>
    public void StartPreview()
    {
      if (mediaState == CaptureMediaType.None)
      {
        var mediaMode = (CaptureMediaType) APreferences.Keg.CameraMode;
        // Without markup, only photo mode is allowed, whatever mode was saved.
        SetMediaState(owner.HasMarkup ? mediaMode : CaptureMediaType.Photo);
      }
      else if (photoState != SnapshotState.Preview)
        State = SnapshotState.Preview;
      else
      { 
        // Passes true only in audio mode.
        var pPreacquired = mediaState == CaptureMediaType.Audio;
        var error = pnlPreview.StartPreview(pPreacquired);
        // The error is shown through ShowDialog so the drop down stays open. The shutter is
        // disabled so no capture is tried, and it is enabled again the next time State becomes
        // Preview.
        if (error == MFCameraAPI.BBMFError.DeviceInUse)
        {
           ShowDialog(OnDeviceInUse);
           buttonList[CameraToolButtonType.Snapshot].Enabled = false;
        }
      }
    }

    public void StopPreview()
    {
      pnlPreview.StopPreview();
    }

    /// <summary>
    /// The setter assigns photoState before switching, so the StartPreview call made in the Preview
    /// case sees Preview and starts the panel instead of recursing.
    /// </summary>
    private SnapshotState State
    {
      get { return photoState; }
      set
      {
        photoState = value;
        switch (photoState)
        {
          case SnapshotState.Preview:
            buttonList[CameraToolButtonType.Snapshot].Visible = true;
            buttonList[CameraToolButtonType.MediaType].Visible = owner.HasMarkup;
            buttonList[CameraToolButtonType.Settings].Visible = true;
            buttonList[CameraToolButtonType.Snapshot].Enabled = true;
            buttonList[CameraToolButtonType.NextCamera].Enabled = true;
            buttonList[CameraToolButtonType.MediaType].Enabled = true;
            buttonList[CameraToolButtonType.Settings].Enabled = true;
            buttonList[CameraToolButtonType.Discard].Visible = false;
            buttonList[CameraToolButtonType.Keep].Visible = false;

            // All preview states have certain button showings in common
            UpdateCommonButtonShowings();
            StartPreview();
            break;

          // Stops the live feed and shows the frozen image in picSnapshot in its place.
          case SnapshotState.Snapshot:
            pnlPreview.StopPreview();
            pnlPreview.Visible = false;
            picSnapshot.Visible = true;
            buttonList[CameraToolButtonType.Snapshot].Visible = false;
            buttonList[CameraToolButtonType.MediaType].Visible = false;
            buttonList[CameraToolButtonType.Settings].Visible = false;
            buttonList[CameraToolButtonType.NextCamera].Visible = false;
            buttonList[CameraToolButtonType.Discard].Visible = true;
            buttonList[CameraToolButtonType.Keep].Visible = true;
            break;

          // Other buttons are disabled but still visible. The shutter stays enabled so the next
          // press stops the recording.
          case SnapshotState.RecordVideo:
            buttonList[CameraToolButtonType.NextCamera].Enabled = false;
            buttonList[CameraToolButtonType.MediaType].Enabled = false;
            buttonList[CameraToolButtonType.Settings].Enabled = false;
            break;

          case SnapshotState.VideoReview:
            pnlPreview.StopPreview();
            pnlPreview.Visible = false;
            picSnapshot.Visible = true;
            buttonList[CameraToolButtonType.Snapshot].Visible = false;
            buttonList[CameraToolButtonType.MediaType].Visible = false;
            buttonList[CameraToolButtonType.Settings].Visible = false;
            buttonList[CameraToolButtonType.NextCamera].Visible = false;
            buttonList[CameraToolButtonType.Discard].Visible = true;
            buttonList[CameraToolButtonType.Keep].Visible = true;
            break;

          case SnapshotState.RecordAudio:
            buttonList[CameraToolButtonType.NextCamera].Enabled = false;
            buttonList[CameraToolButtonType.MediaType].Enabled = false;
            buttonList[CameraToolButtonType.Settings].Enabled = false;
            break;

          // Audio has no picture, so the preview panel stays visible and is repainted rather than
          // swapped for picSnapshot.
          case SnapshotState.AudioReview:
            buttonList[CameraToolButtonType.Snapshot].Visible = false;
            buttonList[CameraToolButtonType.MediaType].Visible = false;
            buttonList[CameraToolButtonType.Settings].Visible = false;
            buttonList[CameraToolButtonType.NextCamera].Visible = false;
            buttonList[CameraToolButtonType.Discard].Visible = true;
            buttonList[CameraToolButtonType.Keep].Visible = true;
            pnlPreview.Invalidate();
            break;
        }
        // The buttons are painted in OnPaint, so every state change needs a repaint to show them.
        Invalidate();
      }
    }

    /// <summary>
    /// In photo and video mode this shows the live panel instead of the picture box and shows
    /// NextCamera when more than one camera exists. Audio mode hides NextCamera.
    /// </summary>
    private void UpdateCommonButtonShowings()
    {
      if (mediaState != CaptureMediaType.Audio)
      {
        if (MFCameraAPI.CameraDeviceCount > 1) buttonList[CameraToolButtonType.NextCamera].Visible = true;
        picSnapshot.Visible = false;
        pnlPreview.Visible = true;
      }
      else buttonList[CameraToolButtonType.NextCamera].Visible = false;
    }

    // Point the tool buttons are laid out around: centre of the area below the preview.
    private Point GetCanvasPoint()
    {
      // For example, a panel 480 wide with its bottom at 240 in a control whose bottom is 300
      // gives the point (240, 270).
      return new Point(pnlPreview.Width / 2, pnlPreview.Bottom + (Bottom - pnlPreview.Bottom) / 2); 
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      // Disabled buttons receive no hover or release events.
      foreach (var button in buttonList)
        if (button.Enabled) button.MouseMove(e, GetCanvasPoint());
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      foreach (var button in buttonList)
        if (button.Enabled) button.MouseUp(e, GetCanvasPoint());
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      foreach (var button in buttonList)
      {
        // Only the first enabled button that reports a hit acts; the break after the switch stops
        // the loop, so overlapping buttons never both fire.
        if (button.Enabled && button.MouseDown(e, GetCanvasPoint()))
        {
          switch (button.ButtonType)
          {
            case CameraToolButtonType.Snapshot:
              // The shutter starts a capture in Preview and ends a recording in the two recording
              // states; in the review states this click does nothing.
              if (State == SnapshotState.Preview)
              {
                switch (mediaState)
                {
                  case Mirilix.Framework.View.MarkupButtons.PhotoPreview.CaptureMediaType.Audio:
                    State = SnapshotState.RecordAudio;
                    capturedAudio = Path.GetRandomFileName();
                    // GetRandomFileName gives an 8.3-style name. The code keeps the part up to and
                    // including the dot and appends the new extension, so "abcdefgh.xyz" becomes
                    // "abcdefgh.m4a" in the temp folder.
                    capturedAudio = Path.GetTempPath() + capturedAudio.Substring(0, capturedAudio.LastIndexOf('.') + 1) + "m4a";
                    pnlPreview.BeginAudioCapture(capturedAudio);
                    // Holds the drop down open during recording; OnSnapshotButtonForAudioState
                    // clears it again.
                    owner.SuppressClose = true;
                    break;

                  case Mirilix.Framework.View.MarkupButtons.PhotoPreview.CaptureMediaType.Photo:
                    // The frame is taken before State changes, because the Snapshot state stops
                    // the preview.
                    picSnapshot.Image = (Image)pnlPreview.TakeSnapshot();
                    State = SnapshotState.Snapshot;
                    break;

                  case Mirilix.Framework.View.MarkupButtons.PhotoPreview.CaptureMediaType.Video:
                    capturedVideo = Path.GetRandomFileName();
                    capturedVideo = Path.GetTempPath() + capturedVideo.Substring(0, capturedVideo.LastIndexOf('.') + 1) + "mp4";
                    pnlPreview.BeginVideoCapture(capturedVideo);
                    owner.SuppressClose = true;
                    State = SnapshotState.RecordVideo;
                    break;
                }
              }
              else if (State == SnapshotState.RecordVideo)
                OnSnapshotButtonForVideoState();
              else if (State == SnapshotState.RecordAudio)
                OnSnapshotButtonForAudioState();
              break;

            case CameraToolButtonType.Keep:
              // Handlers get the picture box image and the camera name. Recording paths are read
              // from CapturedVideo or CapturedAudio, and State is left unchanged here.
              if (ImageCaptured != null)
              {
                  ImageCaptured(picSnapshot.Image, pnlPreview.CameraDeviceName);
              }
              break;

            case CameraToolButtonType.Discard:
              // The image is detached from the picture box before it is disposed, so the box never
              // paints a disposed image. The temp files are then deleted and Preview restarts the
              // feed.
              var img = picSnapshot.Image;
              picSnapshot.Image = null;
              if (img != null) img.Dispose();
              RemoveRetakeMedia();
              State = SnapshotState.Preview;
              break;

            case CameraToolButtonType.NextCamera:
              pnlPreview.NextCamera();
              
              // Remember the last camera used.
              APreferences.Keg.CameraDevice = pnlPreview.CameraDeviceName;
              break;

            case CameraToolButtonType.MediaType:
              ShowMediaTypeMenu();
              break;

            case CameraToolButtonType.Settings:
              // Open Preferences
              StopPreview();
              // The flag stays set while the preferences dialog is open, and UpdateFromPreferences
              // applies any changed resolution or flip before the preview restarts.
              pnlPreview.PreferencePanelIsOpen = true;
              ShowDialog(OnShowPreferences);
              UpdateFromPreferences();
              pnlPreview.PreferencePanelIsOpen = false;
              StartPreview();
              break;
          }
          break;
        }
      }
    }

    // Called when the user clicks the snapshot button while in the audio recording state
    private void OnSnapshotButtonForAudioState()
    {
      // The finally block clears SuppressClose and moves to AudioReview even if ending the capture
      // throws.
      try
      {
        pnlPreview.EndAudioCapture();
      }
      finally
      {
        owner.SuppressClose = false;
        State = SnapshotState.AudioReview;
      }
    }

    // Called when the user clicks the snapshot button while in the video recording state
    private void OnSnapshotButtonForVideoState()
    {
      try
      {
        // The delegate is created once and reused; EndVideoCapture receives its function pointer
        // and calls OnMediaReady with a frame.
        if (mediaReadyCallback == null)
          mediaReadyCallback = new MFCameraAPI.ImageSampleCallback(OnMediaReady);
        var action = Marshal.GetFunctionPointerForDelegate(mediaReadyCallback);
        pnlPreview.EndVideoCapture((IntPtr)action);
      }
      finally
      {
        owner.SuppressClose = false;
        State = SnapshotState.VideoReview;
      }
    }

    /// <summary>
    /// Each field is cleared in a finally block, so a failed delete is not retried later; the
    /// exception still propagates.
    /// </summary>
    private void RemoveRetakeMedia()
    {
      if (capturedVideo != null)
      {
        try { if (File.Exists(capturedVideo)) File.Delete(capturedVideo); }
        finally { capturedVideo = null; }
      }

      if (capturedAudio != null)
      {
        try { if (File.Exists(capturedAudio)) File.Delete(capturedAudio); }
        finally { capturedAudio = null; }
      }
    }

    #region Delegate handlers

    /// <summary>
    /// The timeout can arrive off the UI thread, so it is posted back through BeginInvoke before
    /// the capture is ended on the UI thread.
    /// </summary>
    private void OnImageCaptureTimeout()
    {
      if (InvokeRequired)
      {
        BeginInvoke(new Action(OnImageCaptureTimeout));
        return;
      }

      OnSnapshotButtonForVideoState();
    }

    private void OnMediaReady(IntPtr buffer, Int32 componentLength, Int32 width, Int32 height, Int32 pitch)
    {
      // The frame is copied into memory allocated here, and a temporary Bitmap wraps that copy
      // using componentLength as its stride; it is copied into a Bitmap that owns its pixels.
      // For example, 480 rows with a stride of 1920 needs 921600 bytes.
      var tempBuffer = Marshal.AllocCoTaskMem(componentLength * height);
      try
      {
        // Copies componentLength * height bytes from the native buffer into the local allocation.
        CopyMemory(tempBuffer, buffer, componentLength * height);
        // new Bitmap(frame) copies the pixels into a bitmap that owns them, so picSnapshot keeps a
        // valid image after the using block disposes the wrapper and the finally block frees the
        // buffer.
        using (var frame = new Bitmap(width, height, componentLength, PixelFormat.Format24bppRgb, tempBuffer))
          picSnapshot.Image = new Bitmap(frame);
      }
      finally
      {
        Marshal.FreeCoTaskMem(tempBuffer);
      }
    }
    
    #endregion

    #region Delegate invokes

    /// <summary>
    /// Called through ShowDialog so the error box does not close the drop down.
    /// </summary>
    private void OnDeviceInUse()
    {
      Redline.Core.DoErrorMessage(Resources.ErrDeviceIsInUse, this);
    }

    private void OnShowPreferences()
    {
      Redline.Core.ShowPreferences("Camera", this);
    }

    #endregion

    /// <summary>
    /// Photo mode reads the camera resolution and video mode the video resolution, while audio
    /// reads neither. A preference value outside Low, Medium and High leaves the resolution
    /// unchanged. Flip on portrait is applied in every mode.
    /// </summary>
    private void UpdateFromPreferences()
    {
      if (mediaState == CaptureMediaType.Photo)
      {
        var resolution = WinPreferencesBase.Keg.CameraToolResolution;
        switch (resolution)
        {
          case WinPreferencesBase.CameraToolResolutionEnu.Low: CaptureResolution = CameraResolution.Low; break;
          case WinPreferencesBase.CameraToolResolutionEnu.Medium: CaptureResolution = CameraResolution.Medium; break;
          case WinPreferencesBase.CameraToolResolutionEnu.High: CaptureResolution = CameraResolution.High; break;
        }
      }
      if (mediaState == CaptureMediaType.Video)
      {
        var resolution = WinPreferencesBase.Keg.VideoToolResolution;
        switch (resolution)
        {
          case WinPreferencesBase.CameraToolResolutionEnu.Low: CaptureResolution = CameraResolution.Low; break;
          case WinPreferencesBase.CameraToolResolutionEnu.Medium: CaptureResolution = CameraResolution.Medium; break;
          case WinPreferencesBase.CameraToolResolutionEnu.High: CaptureResolution = CameraResolution.High; break;
        }
      }

      FlipOnPortrait = WinPreferencesBase.Keg.CameraToolReverseOnPortrait;
    }

    /// <summary>
    /// Sets SuppressClose while the action runs, so focus moving to a dialog does not close the
    /// drop down. Afterwards it returns focus to the owner and clears the flag, even if the action
    /// throws.
    /// </summary>
    public void ShowDialog(Action pAction)
    {
      try
      {
        owner.SuppressClose = true;
        pAction();
      }
      finally
      {
        owner.Focus();
        owner.SuppressClose = false;
      }
    }

    /// <summary>
    /// Cancels the close the menu starts on an item click and hides the menu on a later
    /// message-loop turn through BeginInvoke, after the click handler has run.
    /// </summary>
    public void ShowContextMenu(ToolStripDropDown cm, Point point)
    {
      cm.OwnerItem = owner.CaptureControlHost;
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

    #region Mode Switching
    // Called when sub-menu is closed
    private void OnMediaTypeMenuClosed(object sender, ToolStripDropDownClosedEventArgs e)
    {
      // Drops the forced highlight set in ShowMediaTypeMenu. Disposal is deferred with
      // BeginInvoke, so the menu is not disposed inside its own Closed event.
      buttonList[CameraToolButtonType.MediaType].ForceBorder = false;
      Invalidate();
      BeginInvoke(new Action(((ToolStripDropDown)sender).Dispose));
    }

    // Called when Photo sub-option is clicked
    private void OnMenuPhotoClick(object sender, EventArgs e)
    {
      SetMediaState(Mirilix.Framework.View.MarkupButtons.PhotoPreview.CaptureMediaType.Photo);
    }

    // Called when Video sub-option is clicked
    private void OnMenuVideoClick(object sender, EventArgs e)
    {
      SetMediaState(Mirilix.Framework.View.MarkupButtons.PhotoPreview.CaptureMediaType.Video);
    }

    /// <summary>
    /// Does nothing when the mode is unchanged. Photo turns the recording shade off before starting
    /// the preview, while video and audio turn it on after starting it. Audio skips the resolution
    /// preferences.
    /// </summary>
    private void SetMediaState(Mirilix.Framework.View.MarkupButtons.PhotoPreview.CaptureMediaType pMediaState)
    {
      if (mediaState != pMediaState)
      {
        mediaState = pMediaState;

        switch (mediaState)
        {
          case Mirilix.Framework.View.MarkupButtons.PhotoPreview.CaptureMediaType.Photo:
            picSnapshot.Image = null;
            picSnapshot.Visible = false;
            pnlPreview.Visible = true;
            pnlPreview.AllowRecordingShade = false;
            buttonList[CameraToolButtonType.MediaType].Icon = Resources.capture_photo_32x32;
            buttonList[CameraToolButtonType.Snapshot].Icon = Resources.take_picture_shutter_50x50;

            UpdateFromPreferences();
            StartPreview();
            break;

          case Mirilix.Framework.View.MarkupButtons.PhotoPreview.CaptureMediaType.Video:
            picSnapshot.Image = null;
            picSnapshot.Visible = false;
            pnlPreview.Visible = true;
            buttonList[CameraToolButtonType.MediaType].Icon = Resources.capture_video_32x32;
            buttonList[CameraToolButtonType.Snapshot].Icon = Resources.capture_record_50x50;

            UpdateFromPreferences();
            StartPreview();
            pnlPreview.AllowRecordingShade = true;
            break;

          case Mirilix.Framework.View.MarkupButtons.PhotoPreview.CaptureMediaType.Audio:
            picSnapshot.Image = null;
            picSnapshot.Visible = false;
            pnlPreview.Visible = true;
            buttonList[CameraToolButtonType.Snapshot].Icon = Resources.capture_record_50x50;

            StartPreview();
            pnlPreview.AllowRecordingShade = true;
            break;
        }

        // Remember mode for next time
        APreferences.Keg.CameraMode = (int)mediaState;
        // Runs after the switch so the panel and NextCamera visibility match the new mode.
        UpdateCommonButtonShowings();
        Invalidate();
      }
    }
    #endregion

    /// <summary>
    /// Display the menu for selecting what type of media to capture
    /// </summary>
    private void ShowMediaTypeMenu()
    {
      // Photo and Video items are added only when a camera device exists, and the menu has no
      // Audio entry.
      var cm = new System.Windows.Forms.ToolStripDropDownMenu() { Renderer = ColorUtil.BB_RENDERER };

      if (MFCameraAPI.CameraDeviceExists)
      {
        cm.Items.Add(new ToolStripMenuItem(Resources.StrPhoto, Resources.capture_photo, OnMenuPhotoClick) { ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor });
        cm.Items.Add(new ToolStripMenuItem(Resources.StrVideo, Resources.capture_video, OnMenuVideoClick) { ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor });
      }
      cm.Closed += OnMediaTypeMenuClosed;

      // The menu opens 2 px below the mode button's lower-left corner, and ForceBorder keeps the
      // button highlighted until OnMediaTypeMenuClosed clears it.
      var numButton = buttonList[CameraToolButtonType.MediaType].GetBounds(GetCanvasPoint());
      buttonList[CameraToolButtonType.MediaType].ForceBorder = true;

      ShowContextMenu(cm, new Point(numButton.Left, numButton.Bottom + 2)); 
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      // Every button gets a paint call with the same canvas point used for hit-testing, so drawing
      // and clicks line up.
      foreach (var button in buttonList) button.Paint(e, GetCanvasPoint()); 
    }

    /// <summary>
    /// Passes straight through to the preview panel.
    /// </summary>
    public bool ThreadedCameraRelease { get { return pnlPreview.ThreadedCameraRelease; } set { pnlPreview.ThreadedCameraRelease = value; } }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // The preview is stopped before the panel is disposed.
        pnlPreview.StopPreview();
        pnlPreview.Dispose();

        picSnapshot.Image = null;
        if (picSnapshot != null) picSnapshot.Dispose();
      }
      if (disposing && components != null) components.Dispose();
      
      base.Dispose(disposing);
    }

    internal void ResetZoom()
    {
      pnlPreview.ResetZoom();
    }

    #region Component Designer generated code
    /// <summary>
    /// Builds the child controls at the full PANEL_HEIGHT size, which the constructor then shrinks;
    /// the preview panel is created with the camera device saved in preferences.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CameraDropDownControl));
      this.picSnapshot = new System.Windows.Forms.PictureBox();
      this.labelPlaceholder = new System.Windows.Forms.Label();
      this.pnlPreview = new Mirilix.Windows.Utilities.MediaFoundation.MFCameraPreviewPanel(DradeZa.APreferences.Keg.CameraDevice);
      ((System.ComponentModel.ISupportInitialize)(this.picSnapshot)).BeginInit();
      resources.ApplyResources(this.picSnapshot, "picSnapshot");
      this.picSnapshot.BackColor = System.Drawing.Color.Black;
      this.picSnapshot.Size = new System.Drawing.Size(CameraDropDown.PREVIEW_WIDTH, CameraDropDown.PREVIEW_HEIGHT);
      this.picSnapshot.Name = "picSnapshot";
      this.picSnapshot.TabStop = false;
      // 
      // labelPlaceholder
      // 
      resources.ApplyResources(this.labelPlaceholder, "labelPlaceholder");
      this.labelPlaceholder.Location = new System.Drawing.Point(FormsUtil.ScaleUIHiRes(436), CameraDropDown.PANEL_HEIGHT - FormsUtil.ScaleUIHiRes(16));
      this.labelPlaceholder.Size = new System.Drawing.Size(FormsUtil.ScaleUIHiRes(30), FormsUtil.ScaleUIHiRes(16));
      this.labelPlaceholder.Name = "labelPlaceholder";
      // 
      // pnlPreview
      // 
      resources.ApplyResources(this.pnlPreview, "pnlPreview");
      this.pnlPreview.Size = new System.Drawing.Size(CameraDropDown.PREVIEW_WIDTH, CameraDropDown.PREVIEW_HEIGHT);
      this.pnlPreview.BackColor = System.Drawing.Color.Black;
      this.pnlPreview.CameraDeviceName = "";
      this.pnlPreview.Name = "pnlPreview";
      this.pnlPreview.Resolution = Mirilix.Utilities.MediaFoundation.CameraResolution.Low;
      // 
      // CameraDropDownControl
      // 
      resources.ApplyResources(this, "$this");
      this.DoubleBuffered = true;
      this.AutoSize = false;
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.Size = new System.Drawing.Size(CameraDropDown.PREVIEW_WIDTH, CameraDropDown.PANEL_HEIGHT);
      this.Bounds = new System.Drawing.Rectangle(0, 0, CameraDropDown.PREVIEW_WIDTH, CameraDropDown.PANEL_HEIGHT);
      this.MinimumSize = new System.Drawing.Size(CameraDropDown.PREVIEW_WIDTH, CameraDropDown.PANEL_HEIGHT);
      this.Controls.Add(this.labelPlaceholder);
      this.Controls.Add(this.pnlPreview);
      this.Controls.Add(this.picSnapshot);
      this.Name = "CameraDropDownControl";
      ((System.ComponentModel.ISupportInitialize)(this.picSnapshot)).EndInit();

    }
    #endregion

    #region Messaging and interop
    /// <summary>
    /// Maps CopyMemory onto RtlMoveMemory in Kernel32, passing the length as an unsigned 32-bit
    /// value.
    /// </summary>
    [DllImport("Kernel32.dll", EntryPoint = "RtlMoveMemory")]
    private static extern void CopyMemory(IntPtr Destination, IntPtr Source, [MarshalAs(UnmanagedType.U4)] int Length);
    #endregion
  }
}
