using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.Util;
using Mirilix.Utilities.GUI.Support;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using static Mirilix.WinExtentions;

namespace Mirilix.Framework.View.MarkupButtons.PhotoPreview
{
    public class CameraDropDown : ToolStripDropDown
    {
        /* PREVIEW_WIDTH - The Preview or capture Control's width.
         * PREVIEW_HEIGHT - The Preview or capture Control's height.
         * PANEL_HEIGHT - This is the height assigned to the information panel.
         *                This is included in the standard height of a control.
         * BUTTON_HEIGHT - The height of the adjacent Arrow and Left/Right control buttons. */
        public static int PREVIEW_WIDTH = FormsUtil.ScaleUIHiRes(640); //Width is 4/3
        public static int PREVIEW_HEIGHT = FormsUtil.ScaleUIHiRes(480);
        public static int PANEL_HEIGHT = FormsUtil.ScaleUIHiRes(543);

        public static readonly int CAPTURE_BUTTON_ARROW_EXTENSION = FormsUtil.ScaleUIHiRes(8);

        public event ImageCapturedFromCamera OnImageCaptured;
        public event VideoCapturedFromCamera OnVideoCaptured;
        public event AudioCapturedFromCamera OnAudioCaptured;
        public event Action OnDropdownClosed;
        public ToolStripItem CaptureControlHost { get; private set; }
        public ToolStripItem PreviewControlHost { get; private set; }
        CameraDropDownControl captureControl;
        PhotoPreviewControl previewControl;

        AnnotationMarkup markup;
        DocumentContext docContext;
        CameraDropDownMode currMode;

        public bool SuppressClose { get; set; }
        public bool HasMarkup => markup != null;

        /// <summary>
        /// Shows this dropdown in the middle of the document canvas (best to only do this on the DocumentReady event).
        /// </summary>
        public void ShowCentered()
        {
            // The size is read from previewControl, not from the host. Per ControlSize, both
            // controls share that size.
            Size size = ControlSize;
            BBPointF center = GraphicUtil.FindCenter(docContext.DocumentCanvas.Bounds.ToBB());
            // The top-left corner is offset by half the size to center the dropdown. For example,
            // a center of (800, 600) and a size of 640x543 give (480, 328.5), which Point.Round
            // turns into (480, 328).
            PointF position = new PointF(center.X - size.Width / 2, center.Y - size.Height / 2);
            Show(docContext.DocumentCanvas, Point.Round(position));
        }

        public CameraDropDown(CameraDropDownMode pMode, DocumentContext pDocumentContext, AnnotationMarkup pAnnMarkup = null, int pActiveIndex = -1)
        {
            this.Renderer = ColorUtil.BB_RENDERER;
            this.Font = new Font("Microsoft Sans Serif", 7.8f);
            this.Padding = new Padding(1, 0, 1, 0);
            this.Margin = new Padding(0);

            markup = pAnnMarkup;
            docContext = pDocumentContext;
            currMode = pMode;            

            captureControl = new CameraDropDownControl(this, pDocumentContext);
            captureControl.OnMediaKeep += OnPreviewSave;
            captureControl.BackColor = ColorUtil.BB_COLOR_TABLE.ToolStripDropDownBackground;
            captureControl.ForeColor = Color.Black;
            CaptureControlHost = new ToolStripControlHost(captureControl);

            Items.Add(CaptureControlHost);
            // Only the host that matches the starting mode is visible. SetMode keeps this true by
            // switching visibility between the two hosts.
            CaptureControlHost.Visible = currMode == CameraDropDownMode.Capture;

            previewControl = new PhotoPreviewControl(this, pDocumentContext, pAnnMarkup, pActiveIndex);
            previewControl.BackColor = ColorUtil.BB_COLOR_TABLE.ToolStripDropDownBackground;
            PreviewControlHost = new ToolStripControlHost(previewControl);

            Items.Add(PreviewControlHost);
            PreviewControlHost.Visible = currMode == CameraDropDownMode.Preview;

            this.Opening += OnMediaDropDownOpening;
            this.Opened += OnMediaDropDownOpen;
            this.Closing += OnMediaDropDownClosing;
            this.Closed += OnMediaDropDownClose;

            // Must be paired with the removal in OnMediaDropDownClose.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanging += OnDisplaySettingsChanging;
        }

        private void OnDisplaySettingsChanging(object sender, EventArgs e)
        {
            // Any change to display settings closes the dropdown, because the preview sizes are
            // scaled once when this class loads.
            Close();
        }

        void OnPreviewSave(Image img, string filePath)
        {
            CaptureMediaType mediaType = captureControl.CaptureMediaType;

            switch (mediaType)
            {
                case CaptureMediaType.Photo:
                    OnImageCaptured?.Invoke(captureControl.CapturedImage, filePath);
                    break;
                case CaptureMediaType.Video:
                    OnVideoCaptured?.Invoke(captureControl.CapturedVideo, filePath);
                    break;
                case CaptureMediaType.Audio:
                    OnAudioCaptured?.Invoke(captureControl.CapturedAudio);
                    break;
            }

            // If there is no markup, nothing is left to preview, so the dropdown closes. Otherwise
            // the last attachment is selected. This assumes the capture listeners have already
            // appended the new media to markup.Attachments.
            if (markup == null) Close();
            else
            {
                // For example, with 3 attachments after saving, ActiveIndex becomes 2. If the list
                // were empty, the index would be -1.
                previewControl.ActiveIndex = markup.Attachments.Count - 1;
                SetMode(CameraDropDownMode.Preview);
            }
        }

        private void OnMediaDropDownOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A null attachment or a null FileName is reported as missing media and the opening
            // is cancelled. Returning also skips the codec check below, which would throw on a
            // null FileName.
            if (markup != null && markup.Attachments.Any(f => f == null || f.FileName == null))
            {
                Redline.Core.DoErrorMessage(Properties.Resources.ErrStrCapturedMediaNoLongerExists);
                e.Cancel = true;
                return;
            }
            // The warning only applies when an existing attachment is .mp4 or .m4a and Media
            // Foundation is not installed. MF_WARNING_KEY lets the user hide the warning for
            // future openings.
            bool warnNoMediaFoundation =
                markup != null && markup.Attachments.Any(f => f.FileName.EndsWith(".mp4", StringComparison.OrdinalIgnoreCase) || f.FileName.EndsWith(".m4a", StringComparison.OrdinalIgnoreCase))
            && !Utilities.MediaFoundation.MFCameraAPI.MediaFoundationIsInstalled();

            if (warnNoMediaFoundation)
                Redline.Core.DialogShowAgainManager.ShowDialog(Framework.Dialogs.DialogQuestion.DialogQuestionEnum.OK, Framework.Dialogs.DialogMessage.DialogMessageEnum.Warn, Properties.Resources.WarnStrInstallMediaFoundationVideo, Utilities.MediaFoundation.MFCameraAPI.MF_WARNING_KEY);
        }

        private void OnMediaDropDownOpen(object sender, EventArgs e)
        {
            switch (currMode)
            {
                case CameraDropDownMode.Capture:
                    captureControl.StartPreview();
                    captureControl.ResetZoom();
                    break;
                case CameraDropDownMode.Preview:
                    previewControl.LoadPreview();
                    break;
            }
        }

        private void OnMediaDropDownClosing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            // While SuppressClose is true, every close is cancelled, including one started by
            // Close() or by a display settings change.
            if (SuppressClose)
                e.Cancel = true;
        }

        private void OnMediaDropDownClose(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // Listeners are raised before the items are cleared and the controls are disposed, so
            // a handler can still read from this dropdown during the event.
            OnDropdownClosed?.Invoke();

            Items.Clear();

            Image img = captureControl.CapturedImage;
            // Disposes the captured image unless the dropdown was closed by a Close() call or
            // KeepImageOnClose is set. A close from a click outside or from a key press therefore
            // discards a capture that no listener took. Setting img to null only clears the local
            // variable; captureControl.CapturedImage still holds the disposed instance.
            if (e.CloseReason != ToolStripDropDownCloseReason.CloseCalled && !KeepImageOnClose && img != null)
            {
                img.Dispose();
                img = null;
            }

            // This is set before Dispose so that the camera is released in the threaded way during
            // disposal. After this point both controls are null, so the dropdown cannot be shown
            // again.
            captureControl.ThreadedCameraRelease = true;
            captureControl.Dispose();
            captureControl = null;
            previewControl.OnClose();
            previewControl.Dispose();
            previewControl = null;
            // This removes the handler added in the constructor. SystemEvents is static, so
            // without this the closed dropdown would stay referenced and could still be closed by
            // a display change.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanging -= OnDisplaySettingsChanging;
        }

        /// <summary>
        /// Gets the control's size (the size must be accessed through the control and not the control host)
        /// </summary>
        public Size ControlSize => previewControl.Size; //previewControl should be the same size as captureControl

        //captureControl Properties
        /// <summary>
        /// If device is capable of rotating via accelerometer, then this will determine would rotate on portraits.
        /// </summary>
        public bool FlipOnPortrait { set => captureControl.FlipOnPortrait = value; }
        /// <summary>
        /// The Camera device which will be used when the user opens the capture window.
        /// </summary>
        public string CameraDeviceName { get => captureControl.CameraDeviceName; set => captureControl.CameraDeviceName = value; }
        /// <summary>
        /// Keeps the captured image when the dropdown closes (without usage of the PictureTool)
        /// </summary>
        public bool KeepImageOnClose { get; set; } = false;

        /// <summary>
        /// Sets the Media Drop Down mode. Useful for transitioning between capture and preview states.
        /// </summary>
        /// <param name="pMode">The mode to set.</param>
        public void SetMode(CameraDropDownMode pMode)
        {
            // Returning early when the mode is unchanged avoids restarting the camera or reloading
            // a preview that is already running.
            if (currMode == pMode)
                return;

            // Layout is suspended so that hiding one host and showing the other causes a single
            // relayout, not two size changes.
            this.SuspendLayout();

            //Stop current mode
            switch (currMode)
            {
                case CameraDropDownMode.Capture:
                    CaptureControlHost.Visible = false;
                    captureControl.StopPreview();
                    break;
                case CameraDropDownMode.Preview:
                    PreviewControlHost.Visible = false;
                    previewControl.StopPreview();
                    break;
            }

            //Start new mode
            currMode = pMode;
            switch (pMode) //Start New
            {
                case CameraDropDownMode.Capture:
                    CaptureControlHost.Visible = true;
                    captureControl.StartPreview();
                    captureControl.ResetZoom();
                    break;
                case CameraDropDownMode.Preview:
                    PreviewControlHost.Visible = true;
                    previewControl.LoadPreview();
                    break;
            }

            this.ResumeLayout();
        }
    }
}
