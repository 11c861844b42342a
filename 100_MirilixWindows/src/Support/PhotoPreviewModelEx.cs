/*
 * Extends the photo preview model with delete, add-from-file, camera-capture and markup-edit
 * buttons for a markup's photo attachments. CreateButtons lays these out under the preview and
 * enables them from CanEdit and an entitlement check, plus camera availability for capture. Each
 * button's handler first stops the preview, then changes the attachments or switches the view's
 * mode, and reloads the preview where attachments change. ActiveIndex, inherited from the base
 * model, names the shown attachment; it is kept in range after a delete and moved to the last
 * attachment after an add.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Mirilix.Core.Entitlement;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.MediaFoundation;
using Mirilix.FeatureFlags.Core;
using DradeZa;
using Mirilix.Windows.DMS;
using Mirilix.Windows.View;
using Mirilix.Windows.View.MarkupButtons.PhotoPreview;
using DradeZa.Annotations;
using Mirilix.Windows.UI.Themes.BBTheme;

namespace Mirilix.Windows.Support
{
    public class PhotoPreviewModelEx : PhotoPreviewModel
    {
        private PhotoPreviewButton m_oButtonDelete;
        private PhotoPreviewButton m_oButtonAdd;
        private PhotoPreviewButton m_oButtonCapture;
        private PhotoPreviewButton m_oButtonEdit;
        /// <summary>
        /// Required; the constructor throws ArgumentNullException rather than accept null.
        /// </summary>
        private readonly IEntitlementService _entitlementService;

        public PhotoPreviewModelEx(IPhotoPreviewView pView, DocumentContext pDocumentContext, AnnotationMarkup pAnnMarkup, IShowMessage messageManager, IWinDMSManager dmsManager, IEntitlementService entitlementService) : base(
              pView, pDocumentContext, pAnnMarkup, messageManager, dmsManager)
        {
            _entitlementService = entitlementService ?? throw new ArgumentNullException(nameof(entitlementService));
        }

        /// <summary>
        /// Editing needs a markup, comment permission on its document, and a markup that is neither
        /// locked nor read-only.
        /// </summary>
        public override bool CanEdit()
        {
            var markup = this.AnnotationMarkup;
            if (markup == null)
                return false;
            return markup.Document.DocSecurityFlags.CanComment && !markup.Locked && !markup.ReadOnly;
        }

        public override List<PhotoPreviewButton> CreateButtons()
        {
            var results = base.CreateButtons();

            var bounds = this.View.PreviewBounds;
            // Height of the band below the preview plus 24; buttons are centred vertically in it,
            // e.g. a view height of 300 and a preview height of 240 give 84, so each button's
            // centre sits 42 below the preview's bottom.
            var deltaHeight = this.View.Bounds.Height - bounds.Height + 24;
            // The base export button moves to the second slot from the right so that delete can
            // take the first.
            m_oButtonExport.MoveBoundsToX(bounds.Right - PhotoPreviewControl.BUTTON_2_OFFSET - PhotoPreviewControl.BUTTON_SIZE);


            m_oButtonDelete = new PhotoPreviewButton(this.View, new Rectangle(bounds.Right - PhotoPreviewControl.BUTTON_1_OFFSET - PhotoPreviewControl.BUTTON_SIZE,
                                                                              bounds.Bottom + deltaHeight / 2 - PhotoPreviewControl.BUTTON_SIZE / 2,
                                                                              PhotoPreviewControl.BUTTON_SIZE,
                                                                              PhotoPreviewControl.BUTTON_SIZE),
                                                     BBTheme.Theme.Images.Trash,
                                                     OnDelete);

            // Capture, add and edit fill the first three slots counted from the left edge.
            m_oButtonCapture = new PhotoPreviewButton(this.View, new Rectangle(bounds.Left + PhotoPreviewControl.BUTTON_1_OFFSET,
                                                                               bounds.Bottom + deltaHeight / 2 - PhotoPreviewControl.BUTTON_SIZE / 2,
                                                                               PhotoPreviewControl.BUTTON_SIZE,
                                                                               PhotoPreviewControl.BUTTON_SIZE),
                                                      BBTheme.Theme.Images.CaptureShutter,
                                                      OnCaptureImage);

            m_oButtonAdd = new PhotoPreviewButton(this.View, new Rectangle(bounds.Left + PhotoPreviewControl.BUTTON_2_OFFSET,
                                                                           bounds.Bottom + deltaHeight / 2 - PhotoPreviewControl.BUTTON_SIZE / 2,
                                                                           PhotoPreviewControl.BUTTON_SIZE,
                                                                           PhotoPreviewControl.BUTTON_SIZE),
                                                  BBTheme.Theme.Images.CaptureImage,
                                                  OnAddImage);

            m_oButtonEdit = new PhotoPreviewButton(this.View, new Rectangle(bounds.Left + PhotoPreviewControl.BUTTON_3_OFFSET,
                                                                            bounds.Bottom + deltaHeight / 2 - PhotoPreviewControl.BUTTON_SIZE / 2,
                                                                            PhotoPreviewControl.BUTTON_SIZE,
                                                                            PhotoPreviewControl.BUTTON_SIZE),
                                                   BBTheme.Theme.Images.Pencil,
                                                   OnMarkupImage);

            var canEdit = this.CanEdit();
            var hasCaptureImageFeature = _entitlementService.IsFeatureEnabled("SpecialtyMarkup.CaptureImage");

            m_oButtonDelete.Enabled = canEdit;
            // Adding from a file needs the CaptureImage entitlement as well as edit rights.
            m_oButtonAdd.Enabled = canEdit & hasCaptureImageFeature;
            // & binds tighter than &&, so the camera and Media Foundation checks run only when
            // edit rights and the entitlement are both present.
            m_oButtonCapture.Enabled = canEdit & hasCaptureImageFeature && MFCameraAPI.CameraDeviceExists && MFCameraAPI.MediaFoundationIsInstalled();
            m_oButtonEdit.Enabled = canEdit;

            // The edit button is always built and enabled by edit rights, but it is returned only
            // when the feature flag is on.
            if (FeatureFlagsCollection.Current[FeatureFlagDefinition.PhotoCaptureMarkupButton])
                results.AddRange(new[]
                {
                    m_oButtonDelete,
                    m_oButtonAdd,
                    m_oButtonCapture,
                    m_oButtonEdit
                });
            else
                results.AddRange(new[]
                {
                    m_oButtonDelete,
                    m_oButtonAdd,
                    m_oButtonCapture
                });

            return results;
        }

        /// <summary>
        /// Deletes the shown attachment as one batch annotation change, then keeps ActiveIndex in
        /// range.
        /// </summary>
        private void OnDelete()
        {
            // A negative index means no attachment is shown.
            if (ActiveIndex < 0)
                return;

            this.View.StopPreview();

            var context = this.DocumentContext;
            var markup = this.AnnotationMarkup;

            try
            {
                Redline.Core.BatchAnnotationManager.Begin(context.Document, Core.Localization.CoreLoc.Translated.StrDeletePhoto, context.GetPagePosition());

                markup.Edit();
                markup.DeleteAttachment(ActiveIndex);

                // Removing an attachment shifts the next one down into ActiveIndex; if that one
                // has a .pdf extension, its open document is closed and it is removed too, so one
                // delete can remove two attachments.
                if (ActiveIndex < markup.Attachments.Count &&
                    Path.GetExtension(markup.Attachments[ActiveIndex].FileNameValidated) == ".pdf")
                {
                    context.Document.Documents.Close(markup.Attachments[ActiveIndex].FileNameValidated);
                    markup.DeleteAttachment(ActiveIndex);
                }

                markup.Rebuild();
            }
            finally
            {
                // This is in finally so the batch is closed and the view refreshed even if a
                // deletion throws.
                Redline.Core.BatchAnnotationManager.End(context.Document);
                Redline.Core.DoViewRefresh(context.Document, GraphicsUtil.RefreshFlags.AllSlow);
            }

            // Steps back after deleting the last entry: with 3 attachments, deleting index 2
            // leaves 2, and ActiveIndex becomes 1.
            if (this.ActiveIndex >= markup.Attachments.Count)
                this.ActiveIndex -= 1;

            // Deleting the only attachment leaves -1, so the drop-down closes.
            if (this.ActiveIndex < 0)
                this.View.CloseDropDown();

            this.View.LoadPreview();
            RefreshDisplay();
        }

        private void OnAddImage()
        {
            this.View.StopPreview();
            var markup = this.AnnotationMarkup;
            // The first callback reads the markup back from the active annotation, so it must be
            // this markup before the dialog runs.
            Redline.Core.ActiveDocumentContext.ActiveAnnotation = markup;
            // Compared in the first callback to tell whether an attachment was added.
            int originalAttachmentCount = markup.Attachments.Count;
            this.View.ShowDialog(() =>
            {
                Revu.Application.AttachPhotoFromFileToMarkup(this.View as Control,
                                                 DocumentContext,
                                                 markup,
                                                 () =>
                                                 {
                                                     // Stores the active annotation again as this model's
                                                     // markup before counting attachments.
                                                     markup = this.AnnotationMarkup = Redline.Core.ActiveDocumentContext.ActiveAnnotation as AnnotationMarkup;

                                                     if (markup.Attachments.Count != originalAttachmentCount)
                                                     {
                                                         // Selects the last attachment when the count
                                                         // changed.
                                                         this.ActiveIndex = markup.Attachments.Count - 1;
                                                     }

                                                     this.View.LoadPreview();
                                                     RefreshDisplay();
                                                 },
                                                 () =>
                                                 {
                                                     (this.View as Control).Focus();
                                                     // The second callback refocuses the view before
                                                     // reloading and leaves ActiveIndex unchanged.
                                                     this.View.LoadPreview();
                                                     RefreshDisplay();
                                                 });
            });
        }

        private void OnCaptureImage()
        {
            // Stops the preview before the view changes mode, as the other handlers do.
            this.View.StopPreview();
            this.View.SwitchToCapture();
        }

        private void OnMarkupImage()
        {
            this.View.StopPreview();
            this.View.EditPreview();
        }
    }
}
