/*
 * Extends a markup's photo preview model with delete, add-from-file and camera-capture buttons and
 * their handlers. CreateButtons places the new buttons in the strip below the preview, beside the
 * base export button. It also fixes their enabled state from edit rights, an entitlement check and
 * camera availability. Each handler stops the live preview first, then changes the attachments or
 * the view mode, and the delete and add handlers reload the preview and refresh the display
 * afterwards.
 */
using Mirilix.Core.Entitlement;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.MediaFoundation;
using DradeZa.Annotations;
using Mirilix.Windows.DMS;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.View;
using Mirilix.Windows.View.MarkupButtons.PhotoPreview;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Framework.View.MarkupButtons.PhotoPreview;
using PhotoPreviewControl = Mirilix.Windows.View.MarkupButtons.PhotoPreview.PhotoPreviewControl;
using PhotoPreviewModel = Mirilix.Windows.View.MarkupButtons.PhotoPreview.PhotoPreviewModel;

namespace Mirilix.Windows.Support
{
    using Redline = Mirilix.Framework.Redline;
    public class PhotoPreviewModelEx : PhotoPreviewModel
    {
        private readonly IEntitlementService _entitlementService;

        private PhotoPreviewButton m_oButtonDelete;
        private PhotoPreviewButton m_oButtonAdd;
        private PhotoPreviewButton m_oButtonCapture;

        public PhotoPreviewModelEx(IPhotoPreviewView pView, DocumentContext pDocumentContext, AnnotationMarkup pAnnMarkup, IShowMessage messageManager, IWinDMSManager dmsManager, IEntitlementService entitlementService) :
            base(pView, pDocumentContext, pAnnMarkup, messageManager, dmsManager)
        {
            // CreateButtons queries the entitlement service, so a null argument throws here rather
            // than later.
            _entitlementService = entitlementService ?? throw new ArgumentNullException(nameof(entitlementService));
        }

        /// <summary>
        /// Editing needs a markup whose document permits commenting and which is neither locked nor
        /// read-only; with no markup it returns false.
        /// </summary>
        public override bool CanEdit()
        {
            AnnotationMarkup annMarkup = AnnotationMarkup;
            return annMarkup != null && annMarkup.Document.DocSecurityFlags.CanComment && !annMarkup.Locked && !annMarkup.ReadOnly;
        }

        public override List<PhotoPreviewButton> CreateButtons()
        {
            var buttonList = base.CreateButtons();

            Rectangle ourBounds = View.PreviewBounds;
            // delta is the height of the strip below the preview area, and each new button's top
            // is set to centre it in that strip. For a preview spanning 0..260 in a 300-high view
            // with 24-pixel buttons, delta is 40 and the top is 260 + 20 - 12 = 268, centring
            // 268..292 on 280.
            var delta = View.Bounds.Height - ourBounds.Height;

            // The right side holds export in the second slot from the edge and delete in the
            // first. The left side holds capture in the first slot and add in the second.
            m_oButtonExport.MoveBoundsToX(ourBounds.Right - PhotoPreviewControl.BUTTON_2_OFFSET - PhotoPreviewControl.BUTTON_SIZE);

            m_oButtonDelete = new PhotoPreviewButton(
                View, 
                new Rectangle(
                    ourBounds.Right - PhotoPreviewControl.BUTTON_1_OFFSET - PhotoPreviewControl.BUTTON_SIZE, 
                    ourBounds.Bottom + delta / 2 - PhotoPreviewControl.BUTTON_SIZE / 2, 
                    PhotoPreviewControl.BUTTON_SIZE, 
                    PhotoPreviewControl.BUTTON_SIZE),
                BBTheme.Theme.Images.Trash,
                OnDelete
            );

            m_oButtonCapture = new PhotoPreviewButton(
                View,
                new Rectangle(
                    ourBounds.Left + PhotoPreviewControl.BUTTON_1_OFFSET,
                    ourBounds.Bottom + delta / 2 - PhotoPreviewControl.BUTTON_SIZE / 2,
                    PhotoPreviewControl.BUTTON_SIZE,
                    PhotoPreviewControl.BUTTON_SIZE),
                BBTheme.Theme.Images.CaptureShutter,
                OnCaptureImage
            );

            m_oButtonAdd = new PhotoPreviewButton(
                View,
                new Rectangle(
                    ourBounds.Left + PhotoPreviewControl.BUTTON_2_OFFSET,
                    ourBounds.Bottom + delta / 2 - PhotoPreviewControl.BUTTON_SIZE / 2,
                    PhotoPreviewControl.BUTTON_SIZE,
                    PhotoPreviewControl.BUTTON_SIZE),
                BBTheme.Theme.Images.CaptureImage,
                OnAddImage
            );

            // Enabled states are computed once, here. Delete needs edit rights, add also needs the
            // capture-image entitlement, and capture further needs a camera device and Media
            // Foundation.
            var canEdit = CanEdit();
            var isFeatureEnabled = _entitlementService.IsFeatureEnabled("SpecialtyMarkup.CaptureImage");

            m_oButtonDelete.Enabled = canEdit;
            m_oButtonAdd.Enabled = canEdit && isFeatureEnabled;
            m_oButtonCapture.Enabled = canEdit && isFeatureEnabled && MFCameraAPI.CameraDeviceExists && MFCameraAPI.MediaFoundationIsInstalled();

            buttonList.AddRange(new PhotoPreviewButton[] { m_oButtonDelete, m_oButtonAdd, m_oButtonCapture});

            return buttonList;
        }

        private void OnDelete()
        {
            // Nothing is deleted when no attachment is selected, that is when ActiveIndex is below
            // zero.
            if (ActiveIndex >= 0)
            {
                View.StopPreview();

                DocumentContext docContext = this.DocumentContext;
                AnnotationMarkup annMarkup = AnnotationMarkup;

                try
                {
                    // Edit, delete and rebuild run inside one annotation batch opened with the
                    // current page position. The finally block closes the batch and refreshes the
                    // view even if the delete throws.
                    Redline.Core.BatchAnnotationManager.Begin(docContext.Document, CoreLoc.Translated.StrDeletePhoto, docContext.GetPagePosition());

                    annMarkup.Edit();
                    annMarkup.DeleteAttachment(ActiveIndex);
                    annMarkup.Rebuild();
                }
                finally
                {
                    Redline.Core.BatchAnnotationManager.End(docContext.Document);
                    ((IRefreshView)Redline.Core).DoViewRefresh(docContext.Document);
                }

                // Here, we want to try to show the next attachment, so we fall down as follows: 
                //	If there's at least one attachment left, and the index to be deleted is greater than the number of remaining attachments,
                //	   show the last attachment in the remaining set.
                if (ActiveIndex >= annMarkup.Attachments.Count) // Decrement index.  Note that index may become negative...
                    --ActiveIndex;

                // Example: with three attachments, deleting index 2 leaves two and drops the index
                // to 1. Deleting the only attachment at index 0 drops it to -1, which closes the
                // drop-down.
                if (ActiveIndex < 0)
                    View.CloseDropDown();

                View.LoadPreview();

                RefreshDisplay();
            }
        }
        private void OnAddImage()
        {
            View.StopPreview();

            var annMarkup = AnnotationMarkup;
            // Making this markup the active annotation lets the attach-from-file action work on
            // it. The count taken next shows later whether a photo was added.
            Redline.Core.ActiveDocumentContext.ActiveAnnotation = annMarkup;

            var originalAttachmentCount = annMarkup.Attachments.Count;

            View.ShowDialog(() => {
                Revu.Application.AttachPhotoFromFileToMarkup(View as Control, DocumentContext, annMarkup, ()=> {
                    // After attaching, the markup is read back from the active annotation and
                    // stored in AnnotationMarkup. If the count changed, the last attachment is
                    // selected.
                    annMarkup = AnnotationMarkup = Redline.Core.ActiveDocumentContext.ActiveAnnotation as AnnotationMarkup;
                    if (annMarkup.Attachments.Count != originalAttachmentCount)
                    {
                        ActiveIndex = annMarkup.Attachments.Count - 1;
                    }
                    View.LoadPreview();
                    RefreshDisplay();
                }, 
                ()=> {
                    (View as Control).Focus();
                    // This second callback refocuses the preview control and reloads the preview
                    // without changing the selection.
                    View.LoadPreview();
                    RefreshDisplay();
                });
            });
        }
        private void OnCaptureImage()
        {
            View.StopPreview();
            View.SwitchToCapture();
        }
    }
}
