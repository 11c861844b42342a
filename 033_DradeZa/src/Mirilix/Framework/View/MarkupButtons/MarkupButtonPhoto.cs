/*
 * A button for markup annotations that have at least one attachment. It draws a shared resource
 * image and, when clicked, opens a photo preview drop-down for that annotation centred on the
 * canvas.
 */
using Mirilix.Framework.View.MarkupButtons.PhotoPreview;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;
using Mirilix.Properties;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Mirilix.Framework.View.MarkupButtons
{
	public class MarkupButtonPhoto : AMarkupButton
    {
        /// <summary>
        /// Loaded from resources on first use and then shared by all instances.
        /// </summary>
        private static Lazy<Image> _Image = new Lazy<Image>(()=> { return Mirilix.Properties.Resources.take_picture; });

        /// <summary>
        /// Returns true if an AnnotationMarkup is supported.
        /// </summary>
        /// <param name="pAnnMarkup">Markup annotation</param>
        /// <returns>True if an AnnotationMarkup is supported, false otherwise</returns>
        public override bool IsSupported(AnnotationMarkup pAnnMarkup)
        {
            // Supported whenever the annotation has one or more attachments, whatever their file
            // type.
            return pAnnMarkup.Attachments.Count > 0;
        }

        /// <summary>
        /// Cursor to change to when the mouse hovers over this button
        /// </summary>
        public override Cursor Cursor
        {
            get { return Cursors.Default; }
        }

        /// <summary>
        /// Paint the button
        /// </summary>
        public override void Paint(APDFGraphics pGraphics, IPDFPen pOutlinePen, RectangleF pBoundingBox)
        {
            InterpolationMode iolMode = pGraphics.InterpolationMode;

            // Bicubic interpolation applies only to this image, because the previous mode is put
            // back after drawing.
            pGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

            pGraphics.DrawImage(_Image.Value, pBoundingBox.X, pBoundingBox.Y, pBoundingBox.Width, pBoundingBox.Height);

            pGraphics.InterpolationMode = iolMode;
        }

        public override void Execute(DocumentCanvas pDocumentCanvas, AnnotationMarkup pAnnMarkup)
        {
            PointF pScreenPoint = pDocumentCanvas.Bounds.FindCenter();

            PhotoPreviewDropDown ppdd = new PhotoPreviewDropDown(pDocumentCanvas.DocumentContext, pAnnMarkup);

            Size pDropDownSize = ppdd.ControlSize;
            // Moves the top-left corner back by half the drop-down size so the drop-down's centre
            // lands on the centre of the canvas Bounds. The halves use integer division, so a 301
            // by 200 control is shifted by 150 and 100.
            PointF pScreenLocation = new PointF(pScreenPoint.X - (pDropDownSize.Width / 2), pScreenPoint.Y - (pDropDownSize.Height / 2));

            ppdd.Show(pDocumentCanvas, Point.Round(pScreenLocation));
        }
    }
}
