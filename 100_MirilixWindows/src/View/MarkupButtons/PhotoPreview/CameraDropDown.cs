/*
 * Shows a WinForms drop-down that hosts a camera capture control and a photo preview control, with
 * only the host for the current mode visible. The constructor builds both controls and wires the
 * drop-down's opening, opened, closing and closed events plus a static display-settings handler.
 * When the capture control reports kept media, the matching captured event is raised, and then the
 * drop-down either closes (no markup) or switches to preview of the newest attachment. Mode
 * switches stop the outgoing control's preview before starting the incoming one. Closing disposes
 * both controls and detaches the static handler.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.MediaFoundation;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Util;
using Mirilix.Windows;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.UI;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.WinForms.Controls.Utilities;
using Microsoft.Win32;
using Redline.Core;

namespace Mirilix.Windows.View.MarkupButtons.PhotoPreview
{
    /// <summary>
    /// Both child controls live for the whole open session; only their hosts' visibility changes
    /// between modes.
    /// </summary>
    public class CameraDropDown : ToolStripDropDown
    {
        private CameraDropDownControl m_oCameraControl;
        /// <summary>
        /// Read only in the Closed handler, and only for closes not caused by Close().
        /// </summary>
        private bool m_bKeepImageOnClose;
        private PhotoPreviewControl m_oPreviewControl;
        /// <summary>
        /// Null means there is no markup to preview into, so keeping media closes the drop-down
        /// instead of switching to preview.
        /// </summary>
        private AnnotationMarkup m_oMarkup;
        private DocumentContext m_oDocumentContext;
        private CameraDropDownMode m_eMode;
        private readonly IShowMessage _messageManager;
        /// <summary>
        /// These sizes are DPI-scaled once, when the type is first used; unlike the last constant,
        /// they are not readonly.
        /// </summary>
        public static int PREVIEW_WIDTH = FormsUtil.ScaleUIHiRes(640);
        public static int PREVIEW_HEIGHT = FormsUtil.ScaleUIHiRes(480);
        public static int PANEL_HEIGHT = FormsUtil.ScaleUIHiRes(543);
        public static readonly int CAPTURE_BUTTON_ARROW_EXTENSION = FormsUtil.ScaleUIHiRes(8);

        public event ImageCapturedFromCamera OnImageCaptured;
        public event VideoCapturedFromCamera OnVideoCaptured;
        public event AudioCapturedFromCamera OnAudioCaptured;
        public event Action OnDropdownClosed;

        /// <summary>
        /// The host for the capture control
        /// </summary>
        public ToolStripItem CaptureControlHost { get; private set; }


        /// <summary>
        /// The host for the preview control
        /// </summary>
        public ToolStripItem PreviewControlHost { get; private set; }

        /// <summary>
        /// Determines if we should suppress the drop down automatically closing (so that we may open toolstrip item dialogs)
        /// </summary>
        public bool SuppressClose { get; set; }

        /// <summary>
        /// Determines if the camera dropdown currently has an associated photo
        /// </summary>
        public bool HasMarkup => m_oMarkup != null;

        /// <summary>
        /// Centres the drop-down on the document canvas using the preview control's size; for
        /// example, a canvas centre of (800,450) and a 640x543 control give (800-320, 450-271) =
        /// (480,179), since the halves use integer division.
        /// </summary>
        public void ShowCentered()
        {
            var oDropDownSize = this.ControlSize;
            var oCenter = (m_oDocumentContext.DocumentCanvas as DocumentCanvas).Bounds.ToBB().FindCenter();
            var oPt = new PointF(oCenter.X - (oDropDownSize.Width / 2), oCenter.Y - (oDropDownSize.Height / 2));

            Show(m_oDocumentContext.DocumentCanvas as DocumentCanvas, Point.Round(oPt));
        }

        /// <summary>
        /// Both controls are always created, whatever the mode; pActiveIndex is only passed to the
        /// preview control, where -1 is the default when no attachment is chosen.
        /// </summary>
        public CameraDropDown(CameraDropDownMode pMode, DocumentContext pDocumentContext, IShowMessage messageManager, Mirilix.Windows.DMS.IWinDMSManager dmsManager, AnnotationMarkup pAnnMarkup = null, int pActiveIndex = -1)
        {
            this.Renderer = new NorraReltripRenderer(BBTheme.Theme);
            this.Font = BBTheme.Theme.FontFactory.CreateCaptionFont();
            this.Padding = new Padding(1, 0, 1, 0);
            this.Margin = new Padding(0);
            m_oMarkup = pAnnMarkup;
            m_oDocumentContext = pDocumentContext;
            m_eMode = pMode;
            _messageManager = messageManager;

            //Add the capture control host
            m_oCameraControl = new CameraDropDownControl(this, pDocumentContext, _messageManager);
            // Kept media comes back through this handler, which decides which public capture event
            // fires.
            m_oCameraControl.OnMediaKeep += new ImageCapturedFromCamera(m_oCaptureControl_OnMediaKeep);
            m_oCameraControl.BackColor = BBTheme.Theme.UIBackgroundColor;
            m_oCameraControl.ForeColor = BBTheme.Theme.PrimaryTextColor;
            CaptureControlHost = new ToolStripControlHost(m_oCameraControl);
            Items.Add(CaptureControlHost);
            // Only the host matching the starting mode is shown; SetMode flips these later.
            CaptureControlHost.Visible = m_eMode == CameraDropDownMode.Capture;

            //Add the preview control host
            m_oPreviewControl = new PhotoPreviewControl(this, pDocumentContext, pAnnMarkup, _messageManager, dmsManager, pActiveIndex);
            m_oPreviewControl.BackColor = BBTheme.Theme.UIBackgroundColor;
            PreviewControlHost = new ToolStripControlHost(m_oPreviewControl);
            Items.Add(PreviewControlHost);
            PreviewControlHost.Visible = m_eMode == CameraDropDownMode.Preview;

            //Handle closing events
            this.Opening += new CancelEventHandler(CameraDropDown_Opening);
            this.Opened += new System.EventHandler(CameraDropDown_Opened);
            this.Closing += new ToolStripDropDownClosingEventHandler(CameraDropDown_Closing);
            this.Closed += new ToolStripDropDownClosedEventHandler(CameraDropDown_Closed);

            // A static event keeps a reference to this instance until the Closed handler
            // unsubscribes it.
            SystemEvents.DisplaySettingsChanging += SystemEvents_DisplaySettingsChanging;
        }





        /// <summary>
        /// Close() here reports CloseCalled, so the Closed handler skips disposing a captured image
        /// in this case.
        /// </summary>
        private void SystemEvents_DisplaySettingsChanging(object sender, EventArgs e)
        {
            this.Close();
        }


        /// <summary>
        /// Gets the size of the control ignoring the settings button
        /// </summary>
        public Size ControlSize
        {
            get
            {
                // Uses the preview control's size even in capture mode, so ShowCentered centres on
                // that size.
                return m_oPreviewControl.Size;
            }
        }

        /// <summary>
        /// Sets if we should flip the capture control on portrait mode
        /// </summary>
        public bool FlipOnPortrait
        {
            set
            {
                // Write-only pass-through to the capture control.
                m_oCameraControl.FlipOnPortrait = value;
            }
        }

        /// <summary>
        /// Sets or gets the name of the camera device used for capture
        /// </summary>
        public string CameraDeviceName
        {
            set
            {
                // No state of its own; both accessors go straight to the capture control.
                m_oCameraControl.CameraDeviceName = value;
            }
            get
            {
                return m_oCameraControl.CameraDeviceName;
            }
        }

        /// <summary>
        /// Determines if we should keep the image on close, ignores exceptions to the rule such as
        /// using close
        /// </summary>
        public bool KeepImageOnClose
        {
            set
            {
                // Has no effect when the drop-down is closed with Close(), because that reason
                // bypasses the disposal check.
                m_bKeepImageOnClose = value;
            }
            get
            {
                return m_bKeepImageOnClose;
            }
        }



        /// <summary>
        /// Changes the camera dropdown mode
        /// </summary>
        /// <param name="pMode">Mode to change too</param>
        public void SetMode(CameraDropDownMode pMode)
        {
            //Don't change the UI if we don't have too
            if (m_eMode == pMode) { return; }

            // Layout is suspended so hiding one host and showing the other produce a single
            // relayout.
            this.SuspendLayout();

            //Turn of the previous mode
            switch (m_eMode)
            {
                case CameraDropDownMode.Capture:
                    {
                        CaptureControlHost.Visible = false;
                        m_oCameraControl.StopPreview();
                        break;
                    }

                case CameraDropDownMode.Preview:
                    {
                        PreviewControlHost.Visible = false;
                        m_oPreviewControl.StopPreview();
                        break;
                    }
            }

            // Updated between the two switches so the Opened handler later starts the right
            // control.
            m_eMode = pMode;

            //Turn on the new mode
            switch (pMode)
            {
                case CameraDropDownMode.Capture:
                    {
                        CaptureControlHost.Visible = true;
                        // Starting the camera here mirrors the Opened handler, which does the same
                        // when the drop-down is first shown.
                        m_oCameraControl.StartPreview();

                        //Reset the zoom
                        m_oCameraControl.ResetZoom();

                        break;
                    }

                case CameraDropDownMode.Preview:
                    {
                        PreviewControlHost.Visible = true;
                        m_oPreviewControl.LoadPreview();
                        break;
                    }
            }

            this.ResumeLayout();
        }


        //.Net event glue
        private void m_oCaptureControl_OnMediaKeep(Image pImage, string pUsedCameraDeviceName)
        {
            // The media type is read from the capture control's state, not from the handler's
            // arguments.
            var eType = m_oCameraControl.CaptureMediaType;
            var strUsedCameraDeviceName = pUsedCameraDeviceName;

            switch (eType)
            {
                case CaptureMediaType.Photo:
                    {
                        if (OnImageCaptured != null)
                        {
                            // Subscribers get the control's CapturedImage; the drop-down still
                            // holds a reference that the Closed handler may dispose.
                            OnImageCaptured(m_oCameraControl.CapturedImage, strUsedCameraDeviceName);
                        }

                        break;
                    }

                case CaptureMediaType.Video:
                    {
                        if (OnVideoCaptured != null)
                        {
                            OnVideoCaptured(m_oCameraControl.CapturedVideo, strUsedCameraDeviceName);
                        }

                        break;
                    }

                case CaptureMediaType.Audio:
                    {
                        if (OnAudioCaptured != null)
                        {
                            // The audio event carries no device name, unlike the photo and video
                            // events.
                            OnAudioCaptured(m_oCameraControl.CapturedAudio);
                        }

                        break;
                    }
            }

            

            // Close() reports CloseCalled, so a just-kept image is not disposed during this close.
            if (m_oMarkup == null)
            {
                //Close this thing
                Close();
            }
            else
            {
                // Selects the last attachment, so media a subscriber appended during the event
                // above is the one previewed; an empty list gives -1.
                m_oPreviewControl.ActiveIndex = m_oMarkup.Attachments.Count - 1;
                SetMode(CameraDropDownMode.Preview);
            }
        }

        //.Net event glue & Magic
        private void CameraDropDown_Opening(object sender, CancelEventArgs e)
        {
            // Opening is cancelled with an error if any attachment or its file name is null.
            if (m_oMarkup != null)
            {
                // This check must come before the extension test below, which dereferences
                // FileName without a null check.
                if (m_oMarkup.Attachments.Any(attachment => attachment == null || attachment.FileName == null))
                {
                    _messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrCapturedMediaNoLongerExists);
                    e.Cancel = true;
                    return;
                }
            }

            // Extensions are compared case-insensitively, so "clip.MP4" also counts as media
            // needing Media Foundation.
            if (m_oMarkup != null && m_oMarkup.Attachments.Any(attachment => attachment.FileName.EndsWith(".mp4", StringComparison.OrdinalIgnoreCase) || attachment.FileName.EndsWith(".m4a", StringComparison.OrdinalIgnoreCase)))
            {
                //We have a video attachment, see if we need to show the warning
                if (!MFCameraAPI.MediaFoundationIsInstalled())
                {
                    // Only a warning: opening still proceeds if Media Foundation is missing, and
                    // the dialog is tied to MF_WARNING_KEY.
                    DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK, DialogMessage.DialogMessageEnum.Warn, CoreLoc.Translated.WarnStrInstallMediaFoundationVideo, MFCameraAPI.MF_WARNING_KEY);
                }
            }
        }

        //.Net event glue
        private void CameraDropDown_Opened(object sender, EventArgs e)
        {
            // Runs on every show, starting the camera or loading the preview for whichever mode is
            // current at that moment.
            switch (m_eMode)
            {
                case CameraDropDownMode.Capture:
                    {
                        m_oCameraControl.StartPreview();

                        //Reset the zoom
                        m_oCameraControl.ResetZoom();

                        break;
                    }

                case CameraDropDownMode.Preview:
                    {
                        m_oPreviewControl.LoadPreview();
                        break;
                    }
            }
        }

        //.Net event glue
        private void CameraDropDown_Closing(object sender, System.Windows.Forms.ToolStripDropDownClosingEventArgs e)
        {
            // Cancels every close request while set, including the Close() calls made after
            // keeping media or on display changes.
            if (this.SuppressClose)
            {
                e.Cancel = true;
                return;
            }
        }

        //.Net event glue
        private void CameraDropDown_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // Raised before the items are cleared and the controls disposed, so subscribers run
            // while both controls still exist.
            if (OnDropdownClosed != null)
            {
                OnDropdownClosed();
            }
            
            //Clear the items
            this.Items.Clear();

            // Taken before the capture control is disposed, since that control is the only source
            // of the image.
            var oCapturedImage = m_oCameraControl.CapturedImage;

            //Check if we are keeping the image
            if (e.CloseReason != ToolStripDropDownCloseReason.CloseCalled)
            {
                if (!m_bKeepImageOnClose)
                {
                    if (oCapturedImage != null)
                    {
                        oCapturedImage.Dispose();
                        oCapturedImage = null;
                    }
                }
            }

            // Set before Dispose so the capture control's disposal sees it.
            m_oCameraControl.ThreadedCameraRelease = true;

            //Clean up
            m_oCameraControl.Dispose();
            m_oCameraControl = null;

            //Signal on close
            m_oPreviewControl.OnClose();
            m_oPreviewControl.Dispose();
            m_oPreviewControl = null;

            // Detaches the static handler attached in the constructor so SystemEvents no longer
            // references this instance.
            SystemEvents.DisplaySettingsChanging -= SystemEvents_DisplaySettingsChanging;
        }
    }
}
