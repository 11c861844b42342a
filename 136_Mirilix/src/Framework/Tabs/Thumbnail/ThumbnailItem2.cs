/*
 * Lays out and paints one page thumbnail: a square image box with an optional centered page label
 * below it. SetPage stores the page and its label text and then calls SetBoxSize, which measures
 * the label, sizes the item and fits the page, turned by its rotation, into the space above the
 * label. The image and label rectangles are kept relative to the item's own origin, and Location
 * is added only when bounds are queried or drawn, so moving an item needs no new layout. Draw
 * paints the highlight, cursor, image or placeholder, flag marker and border; PostDraw then writes
 * the label with TextRenderer, and DrawViewRect overlays the visible region on the active page.
 * InitializeLabelMetrics has to run before labels are laid out, or the minimum label width stays
 * zero.
 */
namespace Mirilix.Framework.Tabs.Thumbnail;

using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Flags;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Utilities.GUI.Support;
using System;
using System.Drawing;
using System.Windows.Forms;

public class ThumbnailItem2
{
    private static System.Windows.Forms.TextFormatFlags mLabelFormatFlags;
    /// <summary>
    /// Shared by every item; the smallest width any shown label gets, so short labels like "1"
    /// still get a usable box.
    /// </summary>
    private static Mirilix.Core.Graphics.BBSize mMinLabelSize;
    private System.Drawing.Font mFont;
    private Mirilix.Core.Graphics.BBPoint mLocation;
    private Mirilix.Core.Graphics.BBSize mSize;
    private DradeZa.Page mPage;
    private string mPageLabel;
    /// <summary>
    /// Relative to the item's origin, not to the control; GetImageBounds and Draw add mLocation.
    /// </summary>
    private Mirilix.Core.Graphics.BBRectangle mImageRect;
    private Mirilix.Core.Graphics.BBRectangle mLabelRect;
    /// <summary>
    /// Pixels per page unit. It is set by SetBoxSize and used both to draw the cached image and to
    /// map the view rectangle.
    /// </summary>
    private float mImageScale;
    private int mBoxSize;
    private bool mActivePage;
    private int mRotation;
    private bool mSelected;
    /// <summary>
    /// Set when the full label is wider than the box; GetToolTip then offers the whole text.
    /// </summary>
    private bool mLabelTruncated;

    static ThumbnailItem2()
    {
        // WordEllipsis is used only when drawing. The measuring calls XOR it out, since it is set
        // here, so they get the untruncated width.
        mLabelFormatFlags = TextFormatFlags.HorizontalCenter | TextFormatFlags.NoClipping | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.WordEllipsis;
    }

    /// <summary>
    /// Measures four digits with the drawing flags to set the floor width that SetBoxSize clamps
    /// short labels to.
    /// </summary>
    internal static void InitializeLabelMetrics(Graphics pGraphics, Font pFont) => mMinLabelSize = WinExtentions.ToBB(TextRenderer.MeasureText(pGraphics, "8888", pFont, System.Drawing.Size.Empty, mLabelFormatFlags));

    public DradeZa.Page Page => mPage;

    /// <summary>
    /// The square image box alone; BBoxWithLabel and ThumbnailBox both also cover the label strip
    /// and the gap.
    /// </summary>
    public Mirilix.Core.Graphics.BBRectangle BBox => new Mirilix.Core.Graphics.BBRectangle(mLocation.X, mLocation.Y, mBoxSize, mBoxSize);

    public Mirilix.Core.Graphics.BBRectangle BBoxWithLabel => new Mirilix.Core.Graphics.BBRectangle(mLocation, mSize);

    public ThumbnailItem2(Font pFont)
    {
        mFont = pFont;
        mLocation = Mirilix.Core.Graphics.BBPoint.Empty;
        mSize = Mirilix.Core.Graphics.BBSize.Empty;
        mPage = null;
        mPageLabel = null;
        mImageRect = Mirilix.Core.Graphics.BBRectangle.Empty;
        mLabelRect = Mirilix.Core.Graphics.BBRectangle.Empty;
        mImageScale = 0.0f;
        mBoxSize = 0;
        mActivePage = false;
        mSelected = false;
        mLabelTruncated = false;
    }

    /// <summary>
    /// Rebuilds the layout through SetPage instead of copying rectangles. The label is shown if the
    /// source had a nonzero label height.
    /// </summary>
    private ThumbnailItem2(ThumbnailItem2 pCloneSource)
    {
        mFont = pCloneSource.mFont;
        SetPage(pCloneSource.mPage, pCloneSource.mBoxSize, pCloneSource.mLabelRect.Height != 0, pCloneSource.mRotation);
        mActivePage = pCloneSource.mActivePage;
        mLocation = pCloneSource.mLocation;
        mSelected = pCloneSource.mSelected;
    }

    /// <summary>
    /// With no page set this throws, because mPage is null.
    /// </summary>
    public int PageIndex => mPage.Index;

    public int Width => mSize.Width;

    public int Height => mSize.Height;

    public Mirilix.Core.Graphics.BBPoint Location
    {
        get => mLocation;
        set => mLocation = value;
    }

    public Mirilix.Core.Graphics.BBRectangle ThumbnailBox => new Mirilix.Core.Graphics.BBRectangle(mLocation, mSize);

    public void SetPage(DradeZa.Page pPage, int pBoxSize, bool pDisplayLabel, int pRotation)
    {
        // A null page leaves the previous page and layout as they were.
        if (pPage == null)
        {
            return;
        }
        mPage = pPage;
        mPageLabel = mPage.PageLabel(true);
        SetBoxSize(pBoxSize, pDisplayLabel, pRotation);
    }

    public void SetBoxSize(int pBoxSize, bool pDisplayLabel, int pRotation)
    {
        mRotation = pRotation;
        if (pDisplayLabel)
        {
            mLabelTruncated = false;
            var labelSize = Mirilix.Core.Graphics.BBSize.Empty;

            // An empty label is measured as the four-digit placeholder, so the label strip keeps
            // its height.
            if (string.IsNullOrEmpty(mPageLabel))
            {
                labelSize = WinExtentions.ToBB(TextRenderer.MeasureText("8888", mFont, new System.Drawing.Size(pBoxSize, int.MaxValue), mLabelFormatFlags ^ TextFormatFlags.WordEllipsis));
            }
            else
            {
                labelSize = WinExtentions.ToBB(TextRenderer.MeasureText(mPageLabel, mFont, new System.Drawing.Size(pBoxSize, int.MaxValue), mLabelFormatFlags ^ TextFormatFlags.WordEllipsis));
            }
            // With box 100, a label measuring 130 gets width 100 and is marked truncated; a label
            // of 20 with a floor of 30 gets 30.
            if (labelSize.Width > pBoxSize)
            {
                mLabelTruncated = true;
                mLabelRect.Width = pBoxSize;
            }
            else if (labelSize.Width < mMinLabelSize.Width)
            {
                mLabelRect.Width = mMinLabelSize.Width;
            }
            else
            {
                mLabelRect.Width = labelSize.Width;
            }
            mLabelRect.Height = labelSize.Height;
        }
        else
        {
            mLabelRect.Height = 0;
            mLabelRect.Width = 0;
        }
        // Height is the box, the label height and a 2-pixel gap. With box 100 and label height 15
        // the item is 100x117, the label sits at y 102, and the image area ends at y 100.
        mSize = new Mirilix.Core.Graphics.BBSize(pBoxSize, pBoxSize + mLabelRect.Height + 2);
        var labelSpace = mSize.Height - mLabelRect.Height;
        mLabelRect.Location = new Mirilix.Core.Graphics.BBPoint((mSize.Width - mLabelRect.Width) / 2, labelSpace);
        labelSpace -= 2;
        float thumbnailWidth = 0.0f;
        float height = 0.0f;
        // Rotations of 0 or 180 keep the page's width and height; any other value, such as 90 or
        // 270, swaps them.
        if (mRotation % 180 == 0)
        {
            thumbnailWidth = mPage.Width;
            height = mPage.Height;
        }
        else
        {
            thumbnailWidth = mPage.Height;
            height = mPage.Width;
        }
        // The smaller scale is kept so the page fits both ways. Page 612x792 in box 100 without a
        // label gives 100/612 and 100/792, so about 0.126, a 77x100 image centered at x 11 and
        // resting on the bottom of the image area.
        var scaleX = mSize.Width / thumbnailWidth;
        var scaleY = labelSpace / height;
        mImageScale = scaleX > scaleY ? scaleY : scaleX;
        var renderWidth = thumbnailWidth * mImageScale;
        var renderHeight = height * mImageScale;
        mImageRect = new Mirilix.Core.Graphics.BBRectangle((int)((mSize.Width - renderWidth) / 2), (int)(labelSpace - renderHeight), (int)renderWidth, (int)renderHeight);
        mBoxSize = pBoxSize;
    }

    /// <summary>
    /// Activating or deactivating a page also sets its selection to the same value.
    /// </summary>
    public bool ActivatePage
    {
        get => mActivePage;
        set
        {
            mActivePage = value;
            mSelected = value;
        }
    }

    public bool SelectedPage
    {
        get => mSelected;
        set => mSelected = value;
    }

    /// <summary>
    /// Fits the unrotated page to the square box and ignores the label and rotation, so it can
    /// differ from mImageScale.
    /// </summary>
    public float Scale
    {
        get
        {
            var scale1 = mBoxSize / mPage.Width;
            var scale2 = mBoxSize / mPage.Height;
            return scale1 > scale2 ? scale2 : scale1;
        }
    }

    /// <summary>
    /// Returns the image rectangle moved by Location into the coordinates that Draw uses.
    /// </summary>
    internal Mirilix.Core.Graphics.BBRectangle GetImageBounds()
    {
        var rect = mImageRect;
        rect.Location = new Mirilix.Core.Graphics.BBPoint(rect.Location.X + mLocation.X, rect.Location.Y + mLocation.Y);
        return rect;
    }

    internal Mirilix.Core.Graphics.BBRectangle GetLabelBounds()
    {
        var rect = mLabelRect;
        rect.Location = new Mirilix.Core.Graphics.BBPoint(rect.Location.X + mLocation.X, rect.Location.Y + mLocation.Y);
        return rect;
    }

    public object Clone() => new ThumbnailItem2(this);

    /// <summary>
    /// Run after Draw because the label is written with TextRenderer, not through the PDF graphics.
    /// Zero height means the label is hidden, and the flags here keep WordEllipsis so truncated
    /// labels end in an ellipsis.
    /// </summary>
    public void PostDraw(Graphics pGraphics)
    {
        var RectF = mLabelRect.ToGDI();
        var location = RectF.Location;
        RectF.Location = new System.Drawing.Point(location.X + mLocation.X, RectF.Location.Y + mLocation.Y);
        if (RectF.Height > 0)
        {
            TextRenderer.DrawText(pGraphics, mPageLabel, mFont, RectF, ColorUtil.BB_COLOR_TABLE.ForeColor, mLabelFormatFlags);
        }
    }

    /// <summary>
    /// Returns false only when a cached thumbnail exists but fails to draw; a page with no cached
    /// image gets a light placeholder and counts as complete.
    /// </summary>
    public bool Draw(APDFGraphics g2, bool pDrawCursor)
    {
        var br = mImageRect;
        var bb = mLabelRect;
        br.Location = new Mirilix.Core.Graphics.BBPoint(br.Location.X + mLocation.X, br.Location.Y + mLocation.Y);
        bb.Location = new Mirilix.Core.Graphics.BBPoint(bb.Location.X + mLocation.X, bb.Location.Y + mLocation.Y);
        var oldSmooth = g2.SmoothingMode;
        if (SelectedPage)
        {
            // The selection fill reaches 3 pixels past the image on the left and top and 2 on the
            // right and bottom.
            var rect = new Mirilix.Core.Graphics.BBRectangle(br.Left - 3, br.Top - 3, br.Width + 5, br.Height + 5);
            g2.SmoothingMode = PDFSmoothingMode.AntiAlias;
            var selBrush = g2.CreateBrush(PDFColors.BB_SELECT);
            g2.FillRectangle(selBrush, rect);
            selBrush.Dispose();
            g2.SmoothingMode = oldSmooth;
        }
        // The cursor is a dotted outline, one pixel on and one off, drawn 4 pixels outside the
        // image so it surrounds the selection fill.
        if (pDrawCursor)
        {
            var pen = g2.CreatePen(WinExtentions.ToBBColor(SystemColors.ControlText), 1.0f);
            pen.SetDashPattern(new float[]
            {
                1.0f, 1.0f
            });
            var rect = new Mirilix.Core.Graphics.BBRectangle(br.Left - 4, br.Top - 4, br.Width + 9, br.Height + 9);
            g2.SmoothingMode = PDFSmoothingMode.AntiAlias;
            g2.DrawRectangle(pen, rect);
            g2.SmoothingMode = oldSmooth;
            pen.Dispose();
        }
        var iRect = br;
        // Clipping to the image box keeps the cached image inside its rectangle.
        g2.IntersectClip(iRect);
        var drawComplete = true;
        if (mPage.HasCachedImage(PageCachedImageType.Thumb))
        {
            if (!mPage.DrawCachedImage(g2, br.Location, mImageScale, Redline.BaseScaleX, true, PageCachedImageType.Thumb))
            {
                drawComplete = false;
            }
        }
        else
        {
            g2.SmoothingMode = PDFSmoothingMode.AntiAlias;
            var iRect2 = br;
            iRect2.Inflate(-1, -1);
            var blankBrush = g2.CreateBrush(PDFColors.BB_SELECT_LIGHT);
            g2.FillRectangle(blankBrush, iRect2);
            blankBrush.Dispose();
            g2.SmoothingMode = oldSmooth;
        }
        g2.ResetClip();

        var docCatalog = mPage.Document.DocCatalog;
        // A document without a catalog skips the flag markers; the border step further down still
        // runs.
        var flags = docCatalog != null ? docCatalog.Flags : null;
        if (flags != null)
        {
            // Flag markers are skipped when the image draw was incomplete.
            if (drawComplete)
            {
                foreach (var flagItem in flags)
                {
                    // Only the first flag that targets this page is drawn. Its shape is a
                    // half-transparent tab 10 pixels high in the top-right corner, pointing left
                    // to a tip 23 pixels in from the right edge.
                    if (flagItem.TargetPage == mPage)
                    {
                        var gPath = g2.CreateGraphicsPath();
                        gPath.AddLine(br.Right - 1, br.Top + 6, br.Right - 18, br.Top + 6);
                        gPath.AddLine(br.Right - 18, br.Top + 6, br.Right - 18 - 5, br.Top + 6 + 5);
                        gPath.AddLine(br.Right - 18 - 5, br.Top + 6 + 5, br.Right - 18, br.Top + 6 + 10);
                        gPath.AddLine(br.Right - 18, br.Top + 6 + 10, br.Right - 1, br.Top + 6 + 10);
                        gPath.CloseFigure();
                        var brush = g2.CreateBrush(BBColor.FromArgb(128, flagItem.Color));
                        g2.FillPath(brush, gPath);
                        brush.Dispose();
                        gPath.Dispose();
                        break;
                    }
                }
            }
        }
        // The thin border is drawn only for pages that are neither active nor selected, since the
        // other cases already have the highlight.
        if (!mActivePage)
        {
            if (!mSelected)
            {
                g2.SmoothingMode = PDFSmoothingMode.AntiAlias;
                var borderPen = g2.CreatePen(PDFColors.ControlDark);
                DrawBorder(g2, borderPen, br);
                borderPen.Dispose();
                g2.SmoothingMode = oldSmooth;
            }
        }
        return drawComplete;
    }

    /// <summary>
    /// Moves the rectangle one pixel right and down before drawing its four sides, which puts the
    /// outline on the edge pixels of the image.
    /// </summary>
    private void DrawBorder(APDFGraphics pGraphics, IPDFPen pPen, Mirilix.Core.Graphics.BBRectangle pRect)
    {
        pRect.X++;
        pRect.Y++;
        pGraphics.DrawLine(pPen, pRect.Left - 1, pRect.Top, pRect.Right, pRect.Top);
        pGraphics.DrawLine(pPen, pRect.Right, pRect.Top, pRect.Right, pRect.Bottom);
        pGraphics.DrawLine(pPen, pRect.Right, pRect.Bottom, pRect.Left, pRect.Bottom);
        pGraphics.DrawLine(pPen, pRect.Left, pRect.Bottom, pRect.Left, pRect.Top);
    }

    /// <summary>
    /// Maps the view rectangle from page units into thumbnail pixels. With scale 0.125 and the
    /// image at (10,0) sized 75x100, a view of (0,400,600,400) becomes (10,50,75,50).
    /// </summary>
    internal Mirilix.Core.Graphics.BBRectangle DrawViewRect(APDFGraphics pGraphics, Mirilix.Core.Graphics.BBRectangleF pViewRect)
    {
        if (mActivePage)
        {
            var iRect = mImageRect;
            iRect.Location = new Mirilix.Core.Graphics.BBPoint(iRect.Location.X + mLocation.X, iRect.Location.Y + mLocation.Y);
            var iViewRect = Mirilix.Core.Graphics.BBRectangle.Truncate(new Mirilix.Core.Graphics.BBRectangleF(pViewRect.X * mImageScale + iRect.X, pViewRect.Y * mImageScale + iRect.Y, pViewRect.Width * mImageScale, pViewRect.Height * mImageScale));
            // The overlay is drawn only when the view differs from the whole image by more than a
            // pixel of rounding; otherwise nothing is painted but the mapped rectangle is still
            // returned.
            if (iViewRect.Location != iRect.Location || Math.Abs(iViewRect.Width - iRect.Width) > 1 || Math.Abs(iViewRect.Height - iRect.Height) > 1)
            {
                var oldSmooth = pGraphics.SmoothingMode;
                pGraphics.SmoothingMode = PDFSmoothingMode.AntiAlias;
                var gPath = pGraphics.CreateGraphicsPath();
                // The path holds both the image and the view rectangles, and the light tint fills
                // it before the view is outlined in blue.
                gPath.AddRectangle(iRect);
                gPath.AddRectangle(iViewRect);
                var viewBrush = pGraphics.CreateBrush(PDFColors.BB_SELECT_LIGHT);
                pGraphics.FillPath(viewBrush, gPath);
                viewBrush.Dispose();
                gPath.Dispose();
                var viewPen = pGraphics.CreatePen(PDFColors.BB_BLUE10);
                DrawBorder(pGraphics, viewPen, iViewRect);
                viewPen.Dispose();
                pGraphics.SmoothingMode = oldSmooth;
            }
            return iViewRect;
        }
        // Pages that are not active have no view overlay and return an empty rectangle.
        return Mirilix.Core.Graphics.BBRectangle.Empty;
    }

    internal void ToggleSelection(bool pToggle)
    {
        // A false argument leaves the selection as it is; only true flips it.
        if (pToggle)
        {
            mSelected = !mSelected;
        }
    }

    internal string GetToolTip(Mirilix.Core.Graphics.BBPoint pPoint)
    {
        // The point is not used; the full label is offered only when the drawn label was cut
        // short.
        if (mLabelTruncated)
        {
            return mPageLabel;
        }
        return null;
    }
}
