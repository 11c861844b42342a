/*
 * Handles mouse editing of image annotations. A left press on an image that carries GIF bytes
 * places a stretched PictureBox over it on the canvas, and the matching release removes it.
 * Resizing keeps the image's height-to-width ratio by projecting the dragged point onto a diagonal
 * through the start point. ControlPointInit records whether the center handle was grabbed, which
 * flips how SHIFTDown reads for the base class. PaintControlPoint draws the in-progress rectangle
 * with annotation rotation, page rotation, mirroring and the image bitmap applied.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Windows.Media;
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.Fonts.RichText;
using DradeZa.Measurement.Vector;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Security;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.View.Input.Edit;
using SysColor = System.Windows.Media.Color;
using BBColor = Mirilix.Core.Graphics.BBColor;
using PDFColor = DradeZa.PDFGraphics.Rendering.PDFColors;
using DrawPoint = System.Drawing.Point;
using Size = Mirilix.Core.Graphics.BBSizeF;
using DradeZa.Util;
using PdfPoint = Mirilix.Core.Graphics.BBPointF;

namespace Mirilix.Windows.View.Input.Edit;
using Redline = Mirilix.Framework.Redline;

public class EditImage : EditRectangle
{
    /// <summary>
    /// Set from the annotation given to MouseDownLeft, and null when that annotation is not an
    /// AnnotationBBImage, in which case GetShiftPoint returns PdfPoint.Empty; Reset clears it.
    /// </summary>
    private AnnotationBBImage m_oAnnotationBBImage;
    /// <summary>
    /// True while the grabbed control point is the center one; SHIFTDown reads it and Reset clears
    /// it.
    /// </summary>
    private bool m_bInvertShift;
    private readonly RenderService _renderService;
    /// <summary>
    /// Exists only between a left press on a GIF-carrying image and the following MouseUpLeft.
    /// </summary>
    private PictureBox gifAnimationBox;

    public EditImage(InputManager pInputManager, UnitsManager pUnitsManager,
        BatchAnnotationManager pBatchAnnotationManager, string pKey, RenderService renderService) : base(pInputManager,
        pUnitsManager, pBatchAnnotationManager, pKey)
    {
        m_oAnnotationBBImage = null;
        _renderService = renderService;
    }

    public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
    {
        // Missing security flags deny editing; otherwise editing follows the document's comment
        // permission.
        if (pDocSecurityFlags == null)
            return false;
        return pDocSecurityFlags.CanComment;
    }

    public override void Reset()
    {
        base.Reset();
        m_oAnnotationBBImage = null;
        m_bInvertShift = false;
    }

    public override bool SupportSnapToContent
    {
        get { return false; }
    }

    public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
    {
        m_oAnnotationBBImage = pAnnotation as AnnotationBBImage;
        // The overlay is built only when GIF bytes exist and are non-empty; otherwise the press
        // goes straight to the base handler.
        if (m_oAnnotationBBImage?.GifRawData is {Length: > 0})
        {
            gifAnimationBox = new PictureBox();
            var canvas = ActiveDocumentCanvas;
            // The MemoryStream stays open because GDI+ needs the source stream for the lifetime of
            // an Image created from it.
            gifAnimationBox.Image =
                Image.FromStream(new MemoryStream(m_oAnnotationBBImage.GifRawData));

            // The annotation's PDF rectangle is converted to screen space and its location
            // rounded, and StretchImage scales the frames to fill that size.
            var position = canvas.PDFToScreen(m_oAnnotationBBImage.Rect);
            gifAnimationBox.Location = DrawPoint.Round(position.Location.ToGDI());
            gifAnimationBox.Size = position.Size.ToGDI().ToSize();
            gifAnimationBox.SizeMode = PictureBoxSizeMode.StretchImage;
            canvas.Controls.Add(gifAnimationBox);
        }

        base.MouseDownLeft(e, pAnnotation);
    }

    public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
    {
        // The control is detached from the canvas before its image and itself are disposed;
        // nulling the field makes a later release skip this block.
        if (gifAnimationBox != null)
        {
            ActiveDocumentCanvas.Controls.Remove(gifAnimationBox);
            gifAnimationBox.Image?.Dispose();
            gifAnimationBox.Dispose();
            gifAnimationBox = null;
        }

        base.MouseUpLeft(e, pAnnotation);
    }

    public override PdfPoint GetShiftPoint(PdfPoint pPoint, PdfPoint pStartPoint,
        out PDFVectorDataSnapAngle pSnapAngle)
    {
        // No angle snapping is done here, so the reported snap angle is always Degree0.
        pSnapAngle = PDFVectorDataSnapAngle.Degree0;
        return GetShiftPoint(pPoint, pStartPoint);
    }

    protected override PdfPoint GetShiftPoint(PdfPoint pPoint, PdfPoint pStartPoint)
    {
        if (m_oAnnotationBBImage == null)
            return PdfPoint.Empty;

        // Both points go through BackThroughTheAAMatrix so the projection works in that mapped
        // space, and the result is mapped forward again at the end.
        pPoint = m_oAnnotationBBImage.BackThroughTheAAMatrix(pPoint);
        pStartPoint = m_oAnnotationBBImage.BackThroughTheAAMatrix(pStartPoint);

        // The slope is height over width, inverted when the active page is rotated by 90 or 270
        // degrees.
        float slope = ((float) m_oAnnotationBBImage.Height) / m_oAnnotationBBImage.Width;
        if ((Redline.Core.ActivePage.Rotate % 180) == 90)
            slope = 1/slope;
        
        float deltaX = pPoint.X - pStartPoint.X;
        float deltaY = pPoint.Y - pStartPoint.Y;

        // The sign points the constraint line into the drag's quadrant: positive when both deltas
        // are positive or both are not, negative when they differ.
        if (deltaX > 0)
        {
            if (deltaY <= 0)
                slope = -slope;
        }
        else
        {
            if (deltaY > 0)
                slope = -slope;
        }

        float slopeSquared = slope * slope;
        // Orthogonal projection of pPoint onto the line through pStartPoint with that slope.
        // Example: width 200 and height 100 give slope 0.5; start (0,0) and point (10,10) give X =
        // 15/1.25 = 12 and Y = 7.5/1.25 = 6, keeping the 2:1 shape.
        float finalPointX = ((slopeSquared * pStartPoint.X) + pPoint.X - (slope * pStartPoint.Y) + (slope * pPoint.Y)) /
                            (1 + slopeSquared);
        float finalPointY = ((-slope * pStartPoint.X) + (slope*pPoint.X) + pStartPoint.Y + (slopeSquared*pPoint.Y)) /
                            (1 + slopeSquared);
       
        var rotatedPoint = new PdfPoint(finalPointX, finalPointY);

        return m_oAnnotationBBImage.ThroughTheAAMatrix(rotatedPoint);
    }

    public override void ControlPointInit()
    {
        // Grabbing the center handle inverts the meaning of Shift for this drag.
        m_bInvertShift = Equals(m_oControlPoint.BallType, ControlPoint.TypeEnum.CENTER);
        base.ControlPointInit();
    }

    protected override bool SHIFTDown
    {
        get { return m_bInvertShift ? !base.SHIFTDown : base.SHIFTDown; }
    }

    public override void PaintControlPoint(APDFGraphics pGraphics, ControlPoint pControlPoint)
    {
        // Nothing is drawn until a rectangle exists and a control point is being dragged, and only
        // for image annotations.
        if (!m_oRect.IsEmpty && m_oControlPoint != null)
        {
            var annotation = pControlPoint.Annotation as AnnotationBBImage;
            if (annotation != null)
            {
                var oppoCP = annotation.GetOppositeControlPoint(m_oControlPoint);

                var canvas = ActiveDocumentCanvas;
                // Graphics are set up for the annotation's rotation relative to the control point
                // opposite the dragged one, and the rectangle is adjusted for page rotation before
                // anything is drawn.
                canvas.SetupGraphicsForAnnotationRotation(pGraphics, annotation, oppoCP);
                var rect = canvas.SetupRectangleForPageRotation(pGraphics, annotation.Page, m_oRect);
                pGraphics.DrawRectangle(pGraphics.CreatePen(PDFColor.BB_SELECT), rect);

                using (var brush = pGraphics.CreateBrush(annotation.InteriorColor))
                    pGraphics.FillRectangle(brush, rect);

                var center = GraphicUtil.FindCenter(rect);
                // Translating to the center, scaling by -1 on each mirrored axis and translating
                // back flips the image about the rectangle's center instead of the origin.
                pGraphics.TranslateTransform(center.X, center.Y);
                pGraphics.ScaleTransform(annotation.MirrorHorizontal ? -1 : 1, annotation.MirrorVertical ? -1 : 1);
                pGraphics.TranslateTransform(-center.X, -center.Y);

                ILargeImageTracker pImageTracker = Revu.Application.RenderService.GetImageTracker(annotation.Page);
                var bitmap =
                    annotation.GetRenderableBitmap(_renderService.GetImageCache(annotation.Document), pImageTracker, pGraphics.PDFGraphicsFactory);
                // DrawPoints is switched to UNIT_POINTS only for this draw and then restored, so
                // the bitmap object returned from the cache keeps its own setting.
                var points = bitmap.DrawPoints;
                bitmap.DrawPoints = BitmapPosition.UNIT_POINTS;
                pGraphics.DrawImage(bitmap, rect);
                bitmap.DrawPoints = points;
            }
        }
    }
}
