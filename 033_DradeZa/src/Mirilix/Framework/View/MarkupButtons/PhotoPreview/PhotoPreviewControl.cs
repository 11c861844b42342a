/*
 * Shows the active attachment of an annotation markup as a scaled preview, with its display and
 * date text above it and buttons supplied by a model. The constructor sizes the control, creates
 * the model (from the container's factory when it offers one) and its buttons, then loads the
 * preview and refreshes. Mouse events are handed to the buttons in list order. Double-clicking the
 * text opens an inline text box whose commit renames the attachment inside an annotation batch,
 * keeping the extension. mShowingDialog is set while any dialog runs, so the hosting drop-down can
 * refuse to close.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

using Mirilix.Framework.Dialogs;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Util;
using Mirilix.Properties;
using Mirilix.Core.Utilities.IO;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Framework.View.MarkupButtons.PhotoPreview
{
    public class PhotoPreviewControl : UserControl, IPhotoPreviewView
    {

        #region Public Readonly Variables

        public static readonly int BUTTON_SIZE = FormsUtil.ScaleUIHiRes(24);
        public static readonly int BUTTON_PADDING = FormsUtil.ScaleUIHiRes(5);
        public static readonly int BUTTON_INTERIOR_PADDING = FormsUtil.ScaleUIHiRes(2);
        public static readonly int PREVIEW_PADDING_HOR = FormsUtil.ScaleUIHiRes(16);
        public static readonly int TEXT_HEIGHT = FormsUtil.ScaleUIHiRes(8);
        /// <summary>
        /// Vertical padding holds two lines of text, for the display string and date string drawn
        /// above the preview, plus a small gap.
        /// </summary>
        public static readonly int PREVIEW_PADDING_VER = FormsUtil.ScaleUIHiRes(3) + TEXT_HEIGHT * 2;

        /// <summary>
        /// Left offsets of the first three buttons of a row: one padding before the first button
        /// and between each pair.
        /// </summary>
        public static readonly int BUTTON_3_OFFSET = (BUTTON_SIZE * 2) + (BUTTON_PADDING * 3);
        /// <summary>
        /// If ScaleUIHiRes leaves its argument unchanged, the three offsets are 5, 34 and 63
        /// pixels.
        /// </summary>
        public static readonly int BUTTON_2_OFFSET = (BUTTON_SIZE) + (BUTTON_PADDING * 2);
        public static readonly int BUTTON_1_OFFSET = (BUTTON_PADDING);

        #endregion

        #region Private Variables

        private CameraDropDown mDropDown;
        /// <summary>
        /// Area of the image, lying between button strips of BUTTON_SIZE height above and below; it
        /// is fixed in the constructor.
        /// </summary>
        private Rectangle mPreviewBounds;
        /// <summary>
        /// Preview rendered at mPreviewBounds size. It is null when no image attachment could be
        /// loaded, and then OnPaint draws no text either.
        /// </summary>
        private Bitmap mPreviewImage;
        private IPhotoPreviewModel mModel;
        private List<PhotoPreviewButton> mButtons;
        private TextBox mRenameTextBox;
        /// <summary>
        /// Where the text was last painted; this is the double-click target for starting a rename,
        /// and it stays empty until a preview is painted.
        /// </summary>
        private Rectangle mTextBounds;
        /// <summary>
        /// True only while ShowDialog runs its action.
        /// </summary>
        private bool mShowingDialog;

        #endregion

        #region Constructor

        public PhotoPreviewControl(CameraDropDown pDropDown, DocumentContext pDocumentContext, AnnotationMarkup pAnnMarkup, int pActiveIndex = -1)
        {
            this.AutoScaleMode = AutoScaleMode.None;
            this.DoubleBuffered = true;

            mDropDown = pDropDown;

            // Unscaled example: width is 512 + 2×16 = 544. PREVIEW_PADDING_VER is 3 + 16 = 19, so
            // height is 384 + 38 + 48 = 470, and the preview rectangle becomes (16, 43, 512, 384).
            int padWidthHor = BUTTON_SIZE;
            int width = FormsUtil.ScaleUIHiRes(512) + PREVIEW_PADDING_HOR * 2;
            int height = FormsUtil.ScaleUIHiRes(384) + PREVIEW_PADDING_VER * 2 + padWidthHor * 2;

            this.Bounds = new Rectangle(0, 0, width, height);
            this.MinimumSize = new Size(width, height);

            mPreviewBounds = new Rectangle(
                PREVIEW_PADDING_HOR,
                PREVIEW_PADDING_VER + padWidthHor,
                width - PREVIEW_PADDING_HOR * 2,
                height - (PREVIEW_PADDING_VER * 2 + padWidthHor * 2));
            mPreviewImage = null;

            mRenameTextBox = new TextBox();
            mTextBounds = Rectangle.Empty;
            mShowingDialog = false;

            this.SuspendLayout();
            mRenameTextBox.Width = 200;
            mRenameTextBox.TextAlign = HorizontalAlignment.Center;
            // Centred horizontally and placed PREVIEW_PADDING_VER minus two text lines from the
            // top, over the text area.
            mRenameTextBox.Location = new Point((this.Width - mRenameTextBox.Width) / 2, PREVIEW_PADDING_VER - TEXT_HEIGHT * 2);
            mRenameTextBox.TabIndex = 0;
            mRenameTextBox.Visible = false;
            // Losing focus or pressing Return commits the rename.
            mRenameTextBox.Leave += OnRenameLeave;
            mRenameTextBox.KeyDown += OnRenameKeyDown;

            this.Controls.Add(mRenameTextBox);
            this.ResumeLayout(false);
            this.PerformLayout();

            // A container that implements the factory supplies its own model; otherwise the
            // default model is built. Either way the model receives this view, and the buttons
            // come from the model, so they are created after it.
            if (Redline.Core.Container is IPhotoPreviewModelFactory pModelFactory) {
                mModel = pModelFactory.CreatePhotoPreviewModel(this, pDocumentContext, pAnnMarkup);
            } else {
                mModel = new PhotoPreviewModel(this, pDocumentContext, pAnnMarkup);
            }

            this.mButtons = mModel.CreateButtons();

            // The drop-down may open on a given attachment; otherwise LoadPreview picks the first.
            if (pActiveIndex != -1)
                mModel.ActiveIndex = pActiveIndex;

            // LoadPreview reads ActiveIndex, so it runs only after the optional index has been
            // applied.
            LoadPreview();
            mModel.RefreshDisplay();
        }

        #endregion

        #region Public Properties

        public Rectangle PreviewBounds
        {
            get
            {
                return mPreviewBounds;
            }
        }

        /// <summary>
        /// Index of the attachment shown; LoadPreview must be called after setting it.
        /// </summary>
        public int ActiveIndex
        {
            get
            {
                return mModel.ActiveIndex;
            }
            set
            {
                mModel.ActiveIndex = value;
            }
        }

        #endregion

        #region Public Methods

        public void CloseDropDown()
        {
            mDropDown.Close();
        }

        public void OnClose()
        {
            mModel.OnClose();
        }

        /// <summary>
        /// Releases the cached preview bitmap while the drop-down shows the camera; LoadPreview
        /// builds it again.
        /// </summary>
        public void StopPreview()
        {
            if (mPreviewImage != null)
            {
                mPreviewImage.Dispose();
                mPreviewImage = null;
            }
        }

        public void SwitchToCapture()
        {
            mDropDown.SetMode(CameraDropDownMode.Capture);
        }

        /// <summary>
        /// Setting OwnerItem to the drop-down's host ties the menu to the drop-down. A close caused
        /// by an item click is cancelled, and the menu is hidden through BeginInvoke once the
        /// current message has been handled.
        /// </summary>
        public void ShowContextMenu(ToolStripDropDown cm, Point point)
        {
            cm.OwnerItem = mDropDown.PreviewControlHost;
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

        public bool ShowingDialog
        {
            get
            {
                return mShowingDialog;
            }
        }

        /// <summary>
        /// Takes ownership of pForm: the form is shown modally over this control and disposed
        /// afterwards, all while mShowingDialog is set.
        /// </summary>
        private void OnShowDialog(Form pForm)
        {
            ShowDialog(() => {
                using (pForm)
                {
                    pForm.ShowDialog(this);
                }
            });
        }

        public void ShowDialog(Action pAction)
        {
            // The flag is cleared in finally, so even if pAction throws, the drop-down can close
            // again.
            try
            {
                mShowingDialog = true;
                pAction();
            }
            finally
            {
                mShowingDialog = false;
            }
        }

        public void LoadPreview()
        {
            // The previous bitmap is released before any new load, so a failed or non-image load
            // leaves no preview.
            if (mPreviewImage != null)
            {
                mPreviewImage.Dispose();
                mPreviewImage = null;
            }

            // With no active index but at least one attachment, the first attachment is shown;
            // with no attachments nothing is drawn.
            if ((mModel.ActiveIndex < 0) && (mModel.AnnotationMarkup.Attachments.Count > 0))
            {
                mModel.ActiveIndex = 0;
            }

            if (mModel.ActiveIndex >= 0)
            {
                FileAttachment pFile = mModel.AnnotationMarkup.Attachments[mModel.ActiveIndex];
                // Only these extensions, compared in lower case, are previewed; any other file
                // leaves mPreviewImage null.
                string ext = Path.GetExtension(pFile.FileName).ToLower();
                switch (ext)
                {
                    case ".jpg":
                    case ".jpeg":
                    case ".bmp":
                    case ".png":
                    case ".gif":
                    case ".wmf":
                    case ".emf":
                    case ".tif":
                    case ".tiff":
                        {
                            // The attachment is written to a temp file and loaded into a Bitmap.
                            // That Bitmap is disposed before the finally block deletes the file.
                            string sTempFile = AFileSource.GetTempFile("imagepreview", ext);
                            try
                            {
                                // Any failure in extracting or decoding is swallowed, which leaves
                                // the preview empty.
                                try
                                {
                                    if (pFile.ExtractFileTo(sTempFile))
                                    {
                                        using (Bitmap pImage = new Bitmap(sTempFile))
                                        {
                                            if (pImage != null)
                                            {
                                                // Scales the image to fit while keeping its aspect
                                                // ratio, then centres it. For a 1024×512 image in a
                                                // 512×384 area, scale is min(0.5, 0.75) = 0.5, so it
                                                // is drawn 512×256 at (0, 64).
                                                float scale = Math.Min((float)mPreviewBounds.Width / (float)pImage.Width, (float)mPreviewBounds.Height / (float)pImage.Height);
                                                int width = (int)Math.Round(pImage.Width * scale);
                                                int height = (int)Math.Round(pImage.Height * scale);
                                                mPreviewImage = new Bitmap(mPreviewBounds.Width, mPreviewBounds.Height);
                                                using (Graphics g = Graphics.FromImage(mPreviewImage))
                                                {
                                                    g.DrawImage(pImage, (mPreviewBounds.Width - width) / 2, (mPreviewBounds.Height - height) / 2, width, height);
                                                }
                                            }
                                        }
                                    }
                                }
                                catch { }
                            }
                            finally
                            {
                                try
                                {
                                    // Errors while deleting the temp file are ignored as well.
                                    if (File.Exists(sTempFile)) { File.Delete(sTempFile); }
                                }
                                catch { }
                            }
                        }   //case ".jpg".."tiff" 
                        break;
                }   //switch
            }

            Invalidate();
        }

        #endregion

        #region Protected Methods

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Every button receives every move, whereas mouse down and up stop at the first button
            // that reports handling them.
            foreach (PhotoPreviewButton pButton in mButtons)
            {
                pButton.ProcessMouseMove(e.Location);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // While a rename is open, a click anywhere on the control commits the edit and does
            // nothing else.
            if (mRenameTextBox.Visible)
            {
                OnRename(true);
            }
            else
            {
                // A double-click on the painted text starts the rename; mTextBounds comes from the
                // last OnPaint.
                if ((e.Clicks == 2) && (mModel.ActiveIndex >= 0) && (mTextBounds.Contains(e.Location)))
                {
                    OnStartRename();
                    return;
                }
                if (e.Button == MouseButtons.Left)
                {
                    foreach (PhotoPreviewButton pButton in mButtons)
                    {
                        if (pButton.ProcessMouseDownLeft(e.Location))
                        {
                            break;
                        }
                    }
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (e.Button == MouseButtons.Left)
            {
                foreach (PhotoPreviewButton pButton in mButtons)
                {
                    if (pButton.ProcessMouseUpLeft(e.Location))
                    {
                        break;
                    }
                }
            }
        }

        private void OnRenameLeave(object sender, EventArgs e)
        {
            OnRename(true);
        }

        private void OnRenameKeyDown(object sender, KeyEventArgs e)
        {
            Keys key = e.KeyCode;
            switch (key)
            {
                case Keys.Return:
                    // Marking the key handled and suppressed keeps Return out of the single-line
                    // box; all other keys pass through unchanged.
                    e.Handled = true;
                    e.SuppressKeyPress = true;

                    OnRename(true);
                    break;
            }
        }

        private void OnStartRename()
        {
            // Does nothing when the model disallows editing. Otherwise the box shows the name
            // without its extension, fully selected and focused.
            if (!mModel.CanEdit()) { return; }

            mRenameTextBox.Text = Path.GetFileNameWithoutExtension(mModel.AnnotationMarkup.Attachments[mModel.ActiveIndex].FileName);
            mRenameTextBox.Visible = true;
            mRenameTextBox.SelectAll();
            mRenameTextBox.Focus();
        }

        /// <summary>
        /// With pbDoRename false, only the finally block runs, which hides and clears the box.
        /// </summary>
        private void OnRename(bool pbDoRename)
        {
            // sError also steers the finally block: when it is set, the box stays open for
            // correction; otherwise the box is hidden and cleared on every exit, including the
            // early return for an unchanged name.
            string sError = null;
            try
            {
                int iIndex = mModel.ActiveIndex;
                if (iIndex >= 0)
                {
                    if (pbDoRename)
                    {
                        String sOldFileName = mModel.AnnotationMarkup.Attachments[iIndex].FileName;
                        String sExt = Path.GetExtension(sOldFileName);
                        String sNewFileName = null;
                        if (String.IsNullOrEmpty(mRenameTextBox.Text))
                        {
                            sError = Resources.ErrStrFilenameIsRequired;
                        }
                        else
                        {
                            // The old extension is appended, so the user edits only the base name;
                            // for example, text "Wall" on "IMG1.jpg" gives "Wall.jpg".
                            sNewFileName = mRenameTextBox.Text + sExt;
                            // An identical name returns early without touching the markup.
                            if (sOldFileName == sNewFileName) { return; }

                            HashSet<char> pInvalidFilenameChars = new HashSet<char>(Path.GetInvalidFileNameChars());
                            foreach (char ch in sNewFileName)
                            {
                                if (pInvalidFilenameChars.Contains(ch))
                                {
                                    sError = Resources.ErrStrFilenameInvalid;
                                    break;
                                }
                            }   //foreach char
                        }

                        // The error is shown modally, then the text is reselected so the user can
                        // try again.
                        if (!String.IsNullOrEmpty(sError))
                        {
                            OnShowDialog(new DialogMessage(DialogMessage.DialogMessageEnum.Err, sError));
                            mRenameTextBox.SelectAll();
                            mRenameTextBox.Focus();
                            return;
                        }

                        try
                        {
                            // The edit runs between Begin and End of an annotation batch labelled
                            // with StrRenamePhoto, and End runs in finally so the batch is closed
                            // even if the edit throws. Edit is called before the file name changes
                            // and Rebuild after.
                            Redline.Core.BatchAnnotationManager.Begin(mModel.DocumentContext.Document, Resources.StrRenamePhoto, mModel.DocumentContext.GetPagePosition());

                            mModel.AnnotationMarkup.Edit();
                            mModel.AnnotationMarkup.Attachments[iIndex].FileName = sNewFileName;
                            mModel.AnnotationMarkup.Rebuild();
                        }
                        finally
                        {
                            Redline.Core.BatchAnnotationManager.End(mModel.DocumentContext.Document);
                            // Repaints so the new name is shown.
                            Invalidate();
                        }
                    }   //if pbDoRename
                }   //if iIndex >= 0
            }
            finally
            {
                if (String.IsNullOrEmpty(sError))
                {
                    mRenameTextBox.Visible = false;
                    mRenameTextBox.Text = String.Empty;
                }
            }
        }


        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (mPreviewImage != null)
            {
                e.Graphics.DrawImage(mPreviewImage, mPreviewBounds);

                var pStringBuilder = new System.Text.StringBuilder();
                pStringBuilder.Append(mModel.GetDisplayString());
                pStringBuilder.Append("\r\n");
                pStringBuilder.Append(mModel.GetDateString());
                String pString = pStringBuilder.ToString();
                Size pSize = TextRenderer.MeasureText(e.Graphics, pString, this.Font);
                // The text is centred horizontally and vertically in the strip above
                // mPreviewBounds; with Top 43 and text 26 px high, it starts at y 8.
                Rectangle pBounds = new Rectangle((this.Width - pSize.Width) / 2, (mPreviewBounds.Top - pSize.Height) / 2, pSize.Width, pSize.Height);
                TextRenderer.DrawText(e.Graphics, pString, this.Font, pBounds, ColorUtil.BB_COLOR_TABLE.ForeColor, this.BackColor);
                // Recorded for double-click hit testing in OnMouseDown.
                mTextBounds = pBounds;
            }
            else
            {
                mTextBounds = Rectangle.Empty;
            }

            // Buttons are drawn whether or not a preview exists.
            foreach (PhotoPreviewButton pButton in mButtons)
            {
                pButton.Draw(e.Graphics);
            }
        }

        #endregion


        #region IPhotoPreviewView Interface

        /// <summary>
        /// Lets the model repaint just one region through the view interface.
        /// </summary>
        void IPhotoPreviewView.Invalidate(Rectangle pRectangle)
        {
            Invalidate(pRectangle);
        }

        #endregion


    }   //public class PhotoPreviewControl

}   //namespace Mirilix.Framework.View.MarkupButtons.PhotoPreview
