/*
 * Adds a button to markups that already carry an attachment; it draws a bundled camera icon and,
 * when clicked, opens a camera preview and attaches the captured photo, video or audio to that
 * markup. MarkupButtonManager decides where and when these members are called; this class supplies
 * the support test, the cursor, the painting and the action.
 */
using System;
using System.Drawing;


using System.Windows.Forms;

using Mirilix.Core.Graphics;
using Mirilix.JavaScript;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;
using Mirilix.Windows.PDF;
using DradeZa.PDFGraphicsWin.GDI;

using Mirilix.Framework.View.MarkupButtons.PhotoPreview;

namespace Mirilix.Framework.View.MarkupButtons
{
    public class MarkupButtonPhoto : AMarkupButton
    {
        #region Variables and Constructor...
        /// <summary>
        /// Lazy, so the resource image is loaded on first Paint and then shared by every instance
        /// of the button.
        /// </summary>
        private static System.Lazy<System.Drawing.Image> _photo_button;

        static MarkupButtonPhoto()
        {
            _photo_button = new System.Lazy<Image>(() =>
            {
                return Mirilix.Properties.Resources.take_picture_16x16;
            });
        }
        #endregion

        #region Over-ride methods
        public override bool IsSupported(AnnotationMarkup pAnnMarkup)
        {
            // With no attachments the markup gets no photo button, and the manager leaves it out
            // of the row.
            return pAnnMarkup.Attachments.Count > 0;
        }
        public override System.Windows.Forms.Cursor Cursor
        {
            get
            {
                return System.Windows.Forms.Cursors.Default;
            }
        }
        public override void Paint(APDFGraphics pGraphics, DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFPen pOutlinePen, BBRectangleF pBoundingBox)
        {
            // Interpolation is switched to high-quality bicubic so the icon scales smoothly into
            // the box, then restored for later drawing.
            var smoothing_mode = pGraphics.InterpolationMode;
            pGraphics.InterpolationMode = PDFInterpolationMode.HighQualityBicubic;
            PDFBitmapGDI gdi = new PDFBitmapGDI((_photo_button.Value as Bitmap));
            pGraphics.DrawRenderSurface(gdi, pBoundingBox.X, pBoundingBox.Y, pBoundingBox.Width, pBoundingBox.Height);
            pGraphics.InterpolationMode = smoothing_mode;
        }
        public override void Execute(DocumentCanvas pDocumentCanvas, DradeZa.Annotations.AnnotationMarkup pAnnMarkup)
        {
            
            PhotoPreview.CameraCapture capture_tool = new PhotoPreview.CameraCapture(pAnnMarkup);
            // These subscriptions keep the captures, because CameraCapture disposes an image or
            // deletes a file when the matching event has no subscriber; each forwards to the
            // static attach helper with no success callback.
            capture_tool.OnImageCaptured += (System.Drawing.Image pImage) =>
            {
                PhotoPreview.CameraCapture.AttachImage(pImage, pAnnMarkup, pDocumentCanvas.DocumentContext, null);
            };
            capture_tool.OnVideoCaptured += (string pFilepath) =>
            {
                PhotoPreview.CameraCapture.AttachVideo(pFilepath, pAnnMarkup, pDocumentCanvas.DocumentContext, null);
            };
            capture_tool.OnAudioCaptured += (string pFilepath) =>
            {
                PhotoPreview.CameraCapture.AttachAudio(pFilepath, pAnnMarkup, pDocumentCanvas.DocumentContext, null);
            };
            capture_tool.Begin(PhotoPreview.CameraDropDownMode.Preview);
        }
        #endregion
    }
}
