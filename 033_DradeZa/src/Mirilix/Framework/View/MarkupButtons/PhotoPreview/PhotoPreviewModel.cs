/*
 * Holds the state behind a photo preview of a markup annotation's attachments: the index of the
 * attachment shown, the previous, next and export buttons, and the caption and date strings. The
 * index starts from the MarkupPhotoActiveTracker attached to the annotation and is written back in
 * OnClose, so reopening the preview resumes at the same attachment. CreateButtons must run before
 * RefreshDisplay, which uses the buttons it creates. Navigation asks the view to reload the
 * preview, then updates which buttons are enabled.
 */
using Mirilix.Framework.Dialogs;
using DradeZa;
using DradeZa.Annotations;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Properties = Mirilix.Properties;

namespace Mirilix.Framework.View.MarkupButtons.PhotoPreview
{
    public class PhotoPreviewModel : IPhotoPreviewModel
    {
        private IPhotoPreviewView _IppcView;
        private DocumentContext _DocumentContext;
        private AnnotationMarkup _AnnMarkup;

        /// <summary>
        /// -1 means no attachment is shown; any other value is an index into
        /// _AnnMarkup.Attachments.
        /// </summary>
        private int _ActiveIndex;

        private PhotoPreviewButton _PreviousButton;
        private PhotoPreviewButton _NextButton;
        private PhotoPreviewButton _ExportButton;

        private MarkupPhotoActiveTracker _MarkupActive;

        public PhotoPreviewModel(IPhotoPreviewView pView, DocumentContext pDocumentContext, AnnotationMarkup pAnnMarkup)
        {
            _IppcView = pView;
            _DocumentContext = pDocumentContext;
            _AnnMarkup = pAnnMarkup;

            _MarkupActive = _AnnMarkup.GetComponent<MarkupPhotoActiveTracker>();

            if (_MarkupActive == null)
            {
                _MarkupActive = new MarkupPhotoActiveTracker();
                _AnnMarkup.AttachComponent(_MarkupActive);
            }

            _ActiveIndex = _MarkupActive.ActiveIndex;

            // A stored index past the end, such as 3 when only 2 attachments remain, falls back to
            // -1 instead of pointing outside the list.
            if(_ActiveIndex >= _AnnMarkup.Attachments.Count)
            {
                _ActiveIndex = -1;
            }
        }

        public virtual bool CanEdit()
        {
            return false;
        }

        public virtual List<PhotoPreviewButton> CreateButtons()
        {
            var buttons = new List<PhotoPreviewButton>();

            // All three buttons are BUTTON_SIZE squares placed BUTTON_PADDING below the preview
            // area: previous flush left, next flush right, and export centred on the three-quarter
            // point. Example with Left 0, Width 400 and a size of 24: export's left edge is 400 -
            // 100 - 12 = 288, so its centre is 300.
            var previewBounds = _IppcView.PreviewBounds;

            // Left Arrow

            _PreviousButton = new PhotoPreviewButton(_IppcView, new Rectangle(previewBounds.Left, previewBounds.Bottom + PhotoPreviewControl.BUTTON_PADDING, PhotoPreviewControl.BUTTON_SIZE, PhotoPreviewControl.BUTTON_SIZE), Properties.Resources.nav_previous, MoveToPrevious);

            // Right Arrow

            _NextButton = new PhotoPreviewButton(_IppcView, new Rectangle(previewBounds.Right - PhotoPreviewControl.BUTTON_SIZE, previewBounds.Bottom + PhotoPreviewControl.BUTTON_PADDING, PhotoPreviewControl.BUTTON_SIZE, PhotoPreviewControl.BUTTON_SIZE), Properties.Resources.nav_next, MoveToNext);

            // Export Functionality

            _ExportButton = new PhotoPreviewButton(_IppcView, new Rectangle(previewBounds.Right - (previewBounds.Width / 4) - (PhotoPreviewControl.BUTTON_SIZE / 2), previewBounds.Bottom + PhotoPreviewControl.BUTTON_PADDING, PhotoPreviewControl.BUTTON_SIZE, PhotoPreviewControl.BUTTON_SIZE), Properties.Resources.export, BringToExport);

            buttons.AddRange(new PhotoPreviewButton[] { _PreviousButton, _NextButton, _ExportButton });

            return buttons;
        }

        public IPhotoPreviewView View
        {
            get { return _IppcView; }
        }

        public DocumentContext DocumentContext
        {
            get { return _DocumentContext; }
        }

        public AnnotationMarkup AnnotationMarkup
        {
            get { return _AnnMarkup; }
        }

        public int ActiveIndex
        {
            get { return _ActiveIndex; }
            set { _ActiveIndex = value; }
        }

        public string GetDisplayString()
        {
            if(_ActiveIndex < 0)
            {
                return string.Empty;
            }

            // The arguments are the file name without its extension, the 1-based position and the
            // attachment count, so index 1 of 3 passes "2" and 3.
            return string.Format(Properties.Resources.StrMarkupPhotoFilenamePreview, Path.GetFileNameWithoutExtension(_AnnMarkup.Attachments[_ActiveIndex].FileName), (_ActiveIndex + 1).ToString(), _AnnMarkup.Attachments.Count);
        }

        public string GetDateString()
        {
            if (_ActiveIndex < 0)
            {
                return string.Empty;
            }

            DateTime pModDate = _AnnMarkup.Attachments[_ActiveIndex].ModDate;

            // The short date and time use the current culture's formats.
            return pModDate.ToShortDateString() + " " + pModDate.ToShortTimeString();
        }

        public void OnClose()
        {
            // Writing the index back here lets the next preview of this annotation start at the
            // same attachment.
            _MarkupActive.ActiveIndex = _ActiveIndex;
        }

        private void MoveToPrevious()
        {
            if (_ActiveIndex > 0)
            {
                _ActiveIndex--;

                // The view reloads first, and then the button states follow the new index.
                _IppcView.LoadPreview();

                RefreshDisplay();
            }
        }

        private void MoveToNext()
        {
            // From -1 this moves to index 0, the first attachment, when any exist.
            if (_ActiveIndex < _AnnMarkup.Attachments.Count - 1)
            {
                _ActiveIndex++;

                _IppcView.LoadPreview();

                RefreshDisplay();
            }
        }

        private void BringToExport()
        {
            // Nothing is exported while no attachment is shown.
            if (_ActiveIndex >= 0)
            {
                var pAnnMarkup = this.AnnotationMarkup;				
                var pFileAttachment = pAnnMarkup.Attachments[_ActiveIndex];

                DialogFileExtract dfe = new DialogFileExtract();
                dfe.SetFileAttachment(pFileAttachment);

                // The dialog is created and filled now but shown inside the view's ShowDialog
                // callback, where the using block disposes it after it closes. The view, cast to
                // Control, serves as its owner.
                _IppcView.ShowDialog(() =>
                {
                    using (dfe)
                    {
                        dfe.ShowDialog(_IppcView as Control);
                    }
                });
            }
        }

        public void RefreshDisplay()
        {
            // Example with 3 attachments: index 0 disables previous only, index 2 disables next
            // only, and -1 disables both.
            _PreviousButton.Enabled = _ActiveIndex > 0;
            _NextButton.Enabled = _ActiveIndex >= 0 && _ActiveIndex < _AnnMarkup.Attachments.Count - 1;
        }
    }
}
