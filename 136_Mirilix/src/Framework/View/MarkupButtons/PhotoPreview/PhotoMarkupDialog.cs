/*
 * Draws and handles owner-drawn buttons for a photo preview, stores which attachment of an
 * annotation markup was last shown, and drives a model that moves through and exports those
 * attachments. CameraToolButton works out its rectangle by adding an offset to a base point
 * supplied on every call and repaints its whole parent when its hover state changes.
 * PhotoPreviewButton keeps fixed view rectangles and redraws only its own area. The view is
 * expected to call PhotoPreviewModel.CreateButtons first, then route pointer input to each
 * button's Process methods. Click callbacks change the model's current index, stop and reload the
 * view's preview, and refresh which buttons are enabled. OnClose writes the index back into a
 * MarkupPhotoActiveTracker attached to the markup, and the AnnotationMarkup setter reads it again
 * on the next open.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Mirilix;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.Support;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Util;
using Mirilix.Framework;
using Mirilix.Framework.DMS;
using Mirilix.Framework.View;
using Mirilix.Windows.PDF;

#endregion

namespace Mirilix.Framework.View.MarkupButtons.PhotoPreview
{
    #region CameraToolButton

    /// <summary>
    /// Owner-drawn button placed relative to a base point that each mouse and paint call passes in.
    /// It shows an icon or text, a hover border and an optional drop-down arrow, and repaints its
    /// parent whenever its hover state flips.
    /// </summary>
    internal class CameraToolButton
    {
        /// <summary>
        /// True while the pointer is over an enabled, visible button. MouseDown clears it so the
        /// highlight drops while the button is pressed.
        /// </summary>
        private bool               m_bHot;

        private CameraToolButtonType m_eButtonType;
        /// <summary>
        /// GetBounds adds this to the base point component by component, so negative values place
        /// the button above or left of that point.
        /// </summary>
        private Point              m_oOffset;
        private int                m_iWidth;
        private int                m_iHeight;
        private bool               m_bVisible;
        private UserControl        m_oParent;
        private Image              m_oIcon;
        private string             m_strText;
        private bool               m_bEnabled;
        private bool               m_bShowDownArrow;
        private bool               m_bForceBorder;

        /// <summary>
        /// The type of button this is
        /// </summary>
        public CameraToolButtonType ButtonType { get { return m_eButtonType; } set { m_eButtonType = value; } }

        /// <summary>
        /// The offset from the bottom left to display this button
        /// </summary>
        public Point Offset { get { return m_oOffset; } set { m_oOffset = value; } }

        /// <summary>
        /// The width of this button
        /// </summary>
        public int Width { get { return m_iWidth; } set { m_iWidth = value; } }

        /// <summary>
        /// The height of this button
        /// </summary>
        public int Height { get { return m_iHeight; } set { m_iHeight = value; } }

        /// <summary>
        /// Whether or not this button is visible
        /// </summary>
        public bool Visible { get { return m_bVisible; } set { m_bVisible = value; } }

        /// <summary>
        /// The parent window this button resides in
        /// </summary>
        public UserControl Parent { get { return m_oParent; } set { m_oParent = value; } }

        /// <summary>
        /// An icon to show instead of text
        /// </summary>
        public Image Icon { get { return m_oIcon; } set { m_oIcon = value; } }

        /// <summary>
        /// The text to display if an icon is not set
        /// </summary>
        public string Text { get { return m_strText; } set { m_strText = value; } }

        /// <summary>
        /// Whether or not the button can be used
        /// </summary>
        public bool Enabled { get { return m_bEnabled; } set { m_bEnabled = value; } }

        /// <summary>
        /// Whether or not to show the down arrow
        /// </summary>
        public bool ShowDownArrow { get { return m_bShowDownArrow; } set { m_bShowDownArrow = value; } }

        /// <summary>
        /// Draws the hover border even when the pointer is elsewhere. Paint only honours it while
        /// the button is enabled.
        /// </summary>
        public bool ForceBorder { get { return m_bForceBorder; } set { m_bForceBorder = value; } }

        /// <summary>
        /// Visible is left false, so a new button is neither painted nor hit-tested until Visible
        /// is set. Parent must also be set before any mouse call, because a hover change
        /// invalidates it.
        /// </summary>
        public CameraToolButton()
        {
            m_bEnabled = true;
            m_bShowDownArrow = false;
            m_bForceBorder = false;
        }

        /// <summary>
        /// Worked example: base (10,20) with offset (5,-30) and size 24x24 gives the rectangle
        /// (15,-10,24,24).
        /// </summary>
        public Rectangle GetBounds(Point pBasePt)
        {
            return new Rectangle(
                pBasePt.X+m_oOffset.X,
                pBasePt.Y+m_oOffset.Y,
                m_iWidth,
                m_iHeight);
        }

        /// <summary>
        /// Recomputes hover from the pointer position and invalidates the whole parent only when
        /// the state actually changes, so repeated moves inside the button cause no extra repaints.
        /// </summary>
        public void MouseMove(MouseEventArgs e, Point pBasePt)
        {
            if (!m_bVisible || !m_bEnabled)
            {
                return;
            }

            bool bShouldHot = GetBounds(pBasePt).Contains(e.Location);
            if (bShouldHot != m_bHot)
            {
                m_oParent.Invalidate();
                m_bHot = bShouldHot;
            }
        }

        /// <summary>
        /// Returns true only when a visible, enabled button is pressed inside its bounds, which
        /// lets a caller find the one button that was hit. It also clears the hover state and
        /// forces a repaint.
        /// </summary>
        public bool MouseDown(MouseEventArgs e, Point pBasePt)
        {
            if (m_bVisible && m_bEnabled)
            {
                if (GetBounds(pBasePt).Contains(e.Location))
                {
                    m_bHot = false;
                    m_oParent.Invalidate();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same hover test as MouseMove, so a release over the button lights it again and
        /// a release outside leaves it dark.
        /// </summary>
        public void MouseUp(MouseEventArgs e, Point pBasePt)
        {
            if (!m_bVisible || !m_bEnabled)
            {
                return;
            }

            bool bShouldHot = GetBounds(pBasePt).Contains(e.Location);
            if (bShouldHot != m_bHot)
            {
                m_oParent.Invalidate();
                m_bHot = bShouldHot;
            }
        }

        /// <summary>
        /// One font shared by every text button for the life of the process.
        /// </summary>
        private static Font FONT_PREVIEW = new Font(FontFamily.GenericSansSerif, 10);
        /// <summary>
        /// Paint order matters. The border or fill goes first, so the icon or text is drawn on top.
        /// Then the bounds are narrowed for the arrow, the content is fitted into what is left, and
        /// the arrow goes into the strip that was freed.
        /// </summary>
        public void Paint(PaintEventArgs e, Point pBasePt)
        {
            if (m_bVisible)
            {
                Rectangle bounds = GetBounds(pBasePt);

                // draw the hover border (above the image or under the text)
                if (m_bEnabled && (m_bForceBorder || m_bHot))
                {
                    // Icon buttons get an outline around the image, while text buttons get a
                    // filled selection background behind the text.
                    if (m_oIcon != null)
                    {
                        e.Graphics.DrawRectangle(ColorUtil.BB_COLOR_TABLE.PenSelection, bounds);
                    }
                    else
                    {
                        e.Graphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushSelection, bounds);
                    }
                }

                // Takes the arrow strip off the right side so the icon or text does not run under
                // the arrow.
                if (m_bShowDownArrow)
                {
                    // adjust bounds
                    bounds.Width -= CameraDropDown.CAPTURE_BUTTON_ARROW_EXTENSION;
                }

                // Display as much of the image / text here as possible
                if (m_oIcon != null)
                {
                    // Shrinks every side by 2 pixels, so the icon keeps clear of the outline drawn
                    // on the full bounds.
                    bounds.Inflate(-2, -2);
                    // use the correct aspect ratio, scaling as appropriate
                    float fAR = (float)m_oIcon.Width / (float)m_oIcon.Height;
                    int iW = bounds.Width;
                    int iH = (int)((float)iW / fAR);
                    if (iH > bounds.Height)
                    {
                        iH = bounds.Height;
                        iW = (int)((float)iH * fAR);
                    }

                    // Splits the leftover space evenly so the scaled image sits in the centre. Any
                    // odd pixel goes to the right or bottom.
                    int iAdjustW = (bounds.Width - iW) / 2;
                    int iAdjustH = (bounds.Height - iH) / 2;

                    Rectangle boundsImg = new Rectangle(
                        bounds.X + iAdjustW,
                        bounds.Y + iAdjustH,
                        iW,
                        iH);

                    if (m_bEnabled)
                    {
                        e.Graphics.DrawImage(m_oIcon, boundsImg);
                    }
                    else
                    {
                        // Disabled icons go through the shared utility's disabled drawing instead
                        // of a plain DrawImage.
                        DrawingUtil.DrawImageDisabled(e.Graphics, m_oIcon, boundsImg);
                    }
                }
                else
                {
                    Color clrBackground;
                    Color clrText;

                    // Hot text uses the selection colour with white text. TextRenderer paints that
                    // background over the narrowed bounds, which covers the fill drawn earlier.
                    if (m_bHot)
                    {
                        clrBackground = ColorUtil.BB_COLOR_TABLE.Selection;
                        clrText = Color.White;
                    }
                    else
                    {
                        clrBackground = ColorUtil.BB_COLOR_TABLE.ToolStripDropDownBackground;
                        clrText = ColorUtil.BB_COLOR_TABLE.ForeColor;
                    }

                    TextRenderer.DrawText(e.Graphics, m_strText, FONT_PREVIEW,
                        bounds, clrText, clrBackground,
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter);
                }

                // The arrow is a small downward triangle placed just right of the narrowed bounds,
                // centred vertically. Its offsets are scaled for high-DPI displays.
                if (m_bShowDownArrow)
                {
                    // draw the down arrow
                    int iY = bounds.Height / 2 + bounds.Top;

                    int iMargin = FormsUtil.ScaleUIHiRes(2);
                    int iTinyAdj = FormsUtil.ScaleUIHiRes(1);
                    int iFarRight = FormsUtil.ScaleUIHiRes(7);
                    int iBottom = FormsUtil.ScaleUIHiRes(4);

                    e.Graphics.FillPolygon(ColorUtil.BB_COLOR_TABLE.BrushForeColor,
                        new Point[]
                        {
                            new Point(bounds.Right + iMargin, iY - iMargin),
                            new Point(bounds.Right + iFarRight, iY - iMargin),
                            new Point(bounds.Right + iBottom, iY + iTinyAdj)
                        });
                }
            }
        }
    }

    /// <summary>
    /// Lookup by button type. The indexer scans the list in order and returns the first match, or
    /// null when no button has that type.
    /// </summary>
    internal class CameraToolButtonList : List<CameraToolButton>
    {
        public CameraToolButton this[CameraToolButtonType pButtonType]
        {
            get
            {
                foreach (CameraToolButton t in this)
                {
                    if (t.ButtonType == pButtonType)
                    {
                        return t;
                    }
                }
                return null;
            }
        }
    }

    #endregion

    #region MarkupPhotoActiveTracker
    /// <summary>
    /// This class is to store the active file index for each camera markup so that
    /// if the work sessions closes and reopens we can know which file to display.
    /// </summary>
    public class MarkupPhotoActiveTracker : IAnnotationMarkupComponent
    {
        /// <summary>
        /// -1 means no attachment has been chosen. The model treats any negative value as "nothing
        /// to show".
        /// </summary>
        private int m_iActiveIndex;

        public MarkupPhotoActiveTracker()
        {
            m_iActiveIndex = -1;
        }

        /// <summary>
        /// The index to display when the user opens the photo preview control
        /// </summary>
        public int ActiveIndex { get { return m_iActiveIndex; } set { m_iActiveIndex = value; } }
    }
    #endregion

    #region PhotoPreviewButton
    /// <summary>
    /// Button with absolute bounds in view coordinates. A click counts only when the left button
    /// goes down inside the bounds and comes back up inside them. Each change redraws just this
    /// button's area of the view.
    /// </summary>
    public class PhotoPreviewButton
    {
        /// <summary>
        /// Starts enabled and neither hot nor pressed. pOnClick is invoked with no null check, so
        /// it must be supplied.
        /// </summary>
        public PhotoPreviewButton(IPhotoPreviewView pView, Rectangle pBounds, Bitmap pImage, Action pOnClick)
        {
            m_oView = pView;
            m_oBounds = pBounds;
            m_oImage = pImage;
            m_oOnClick = pOnClick;
            m_bEnabled = true;
            m_bHot = false;
            m_bDown = false;
            ShowDownArrow = false;
            ForceBorder = false;
        }

        /// <summary>
        /// Invalidates only on a real change, so setting the same value again costs no repaint.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return m_bEnabled;
            }
            set
            {
                if (m_bEnabled != value)
                {
                    m_bEnabled = value;
                    InvalidateBounds();
                }
            }
        }

        /// <summary>
        /// Unlike Enabled, this setter and ForceBorder do not invalidate, so the caller has to
        /// request the repaint. OnExportDropDownClosed does this for ForceBorder.
        /// </summary>
        public bool ShowDownArrow
        {
            get
            {
                return m_bShowDownArrow;
            }
            set
            {
                m_bShowDownArrow = value;
            }
        }

        public bool ForceBorder
        {
            get
            {
                return m_bForceBorder;
            }
            set
            {
                m_bForceBorder = value;
            }
        }

        public Rectangle Bounds
        {
            get
            {
                return m_oBounds;
            }
        }

        /// <summary>
        /// Moves only the X coordinate and does not invalidate, so both the old and new positions
        /// need repainting by the caller.
        /// </summary>
        public void MoveBoundsToX(int pXLocation)
        {
            m_oBounds.X = pXLocation;
        }

        /// <summary>
        /// The image goes inside the bounds inset by the interior padding, with the arrow strip
        /// taken from its right side. The hot border is drawn on the full, uninset bounds.
        /// </summary>
        public void Draw(Graphics pGraphics)
        {
            Rectangle imgBounds = m_oBounds;
            imgBounds.Inflate(-PhotoPreviewControl.BUTTON_INTERIOR_PADDING, -PhotoPreviewControl.BUTTON_INTERIOR_PADDING);
            
            // draw the down arrow
            if (m_bShowDownArrow)
            {
                // CreateButtons widens the export button by this same extension, so the image
                // keeps the width of an arrowless button.
                imgBounds.Width -= CameraDropDown.CAPTURE_BUTTON_ARROW_EXTENSION;

                // draw the down arrow
                int iY = imgBounds.Height / 2 + imgBounds.Top;

                int iMargin = FormsUtil.ScaleUIHiRes(2);
                int iTinyAdj = FormsUtil.ScaleUIHiRes(1);
                int iFarRight = FormsUtil.ScaleUIHiRes(7);
                int iBottom = FormsUtil.ScaleUIHiRes(4);

                pGraphics.FillPolygon(ColorUtil.BB_COLOR_TABLE.BrushForeColor,
                    new Point[]
                {
                    new Point(imgBounds.Right + iMargin, iY - iMargin),
                    new Point(imgBounds.Right + iFarRight, iY - iMargin),
                    new Point(imgBounds.Right + iBottom, iY + iTinyAdj)
                });
            }

            if (m_bEnabled)
            {
                pGraphics.DrawImage(m_oImage, imgBounds);
            }
            else
            {
                DrawingUtil.DrawImageDisabled(pGraphics, m_oImage, imgBounds);
            }

            // Mouse handling never sets m_bHot while the button is disabled, but ForceBorder can
            // still draw the border on a disabled button.
            if (m_bHot || m_bForceBorder)
            {
                // draw the hot border
                pGraphics.DrawRectangle(ColorUtil.BB_BLUE10_PEN, m_oBounds);
            }
        }

        /// <summary>
        /// Moves are ignored while pressed, so a button stays lit during a press even if the
        /// pointer drags out. The release decides whether the click fires.
        /// </summary>
        public void ProcessMouseMove(Point pPoint)
        {
            if (m_bDown || !m_bEnabled)
            {
                return;
            }

            bool bShouldHot = m_oBounds.Contains(pPoint);
            if (m_bHot != bShouldHot)
            {
                m_bHot = bShouldHot;
                InvalidateBounds();
            }
        }

        /// <summary>
        /// Records the press and lights the button. Returns true only for a press inside an enabled
        /// button, so the caller can stop offering the press to others.
        /// </summary>
        public bool ProcessMouseDownLeft(Point pPoint)
        {
            if (!m_bEnabled)
            {
                return false;
            }
            if (m_oBounds.Contains(pPoint))
            {
                m_bDown = true;
                if (!m_bHot)
                {
                    m_bHot = true;
                    InvalidateBounds();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Ends a press that this button started. The callback fires only if the release lands
        /// inside the bounds, and hover is always cleared afterwards. Returns false when no press
        /// was pending.
        /// </summary>
        public bool ProcessMouseUpLeft(Point pPoint)
        {
            if (!m_bEnabled)
            {
                return false;
            }

            if (m_bDown)
            {
                m_bDown = false;

                if (m_oBounds.Contains(pPoint))
                {
                    // The callback runs before hover is cleared. It may change Enabled on this or
                    // other buttons, as OnPrevious and OnNext do through RefreshDisplay.
                    m_oOnClick();
                }
                m_bHot = false;
                InvalidateBounds();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Adds a 2-pixel margin around the bounds so the border drawn on the rectangle's edge is
        /// repainted too.
        /// </summary>
        private void InvalidateBounds()
        {
            Rectangle bounds = m_oBounds;
            bounds.Inflate(2, 2);
            m_oView.Invalidate(bounds);
        }

        private IPhotoPreviewView m_oView;
        private Rectangle m_oBounds;
        private Bitmap m_oImage;
        private Action m_oOnClick;
        private bool m_bEnabled;
        private bool m_bHot;
        private bool m_bDown;
        private bool m_bShowDownArrow;
        private bool m_bForceBorder;
    }
    #endregion

    #region PhotoPreviewModel
    /// <summary>
    /// Model behind the photo preview. It builds the navigation and export buttons, holds the index
    /// of the attachment on show, formats its caption strings and carries out exports. Virtual
    /// members let subclasses change editing and the button set.
    /// </summary>
    public class PhotoPreviewModel : IPhotoPreviewModel
    {
        public PhotoPreviewModel(IPhotoPreviewView pView, DocumentContext pDocumentContext, AnnotationMarkup pAnnMarkup)
        {
            m_oView = pView;
            m_oDocumentContext = pDocumentContext;
            AnnotationMarkup = pAnnMarkup;
        }
        /// <summary>
        /// Called by the view, determines whether or not edit will be made available to a manageable user
        /// </summary>
        public virtual bool CanEdit()
        {
            return false;
        }

        /// <summary>
        /// Creates all the buttons this preview should have
        /// </summary>
        public virtual List<PhotoPreviewButton> CreateButtons()
        {
            List<PhotoPreviewButton> buttons = new List<PhotoPreviewButton>();

            Rectangle previewBounds = m_oView.PreviewBounds;
            Rectangle viewBounds = m_oView.Bounds;
            int iBottomRemaining = (viewBounds.Height - previewBounds.Height);

            m_oButtonPrevious = new PhotoPreviewButton(m_oView,
                new Rectangle(previewBounds.Left + PhotoPreviewControl.BUTTON_3_OFFSET,
                    previewBounds.Bottom + iBottomRemaining / 2 - PhotoPreviewControl.BUTTON_SIZE / 2,
                    PhotoPreviewControl.BUTTON_SIZE,
                    PhotoPreviewControl.BUTTON_SIZE),
                    Mirilix.Properties.Resources.nav_previous_32x32,
                    OnPrevious);

            m_oButtonNext = new PhotoPreviewButton(m_oView,
                new Rectangle(previewBounds.Right - PhotoPreviewControl.BUTTON_3_OFFSET - PhotoPreviewControl.BUTTON_SIZE,
                    previewBounds.Bottom + iBottomRemaining / 2 - PhotoPreviewControl.BUTTON_SIZE / 2,
                    PhotoPreviewControl.BUTTON_SIZE,
                    PhotoPreviewControl.BUTTON_SIZE),
                    Mirilix.Properties.Resources.nav_next_32x32,
                    OnNext);

            m_oButtonExport = new PhotoPreviewButton(m_oView,
                new Rectangle(previewBounds.Right - PhotoPreviewControl.BUTTON_1_OFFSET - PhotoPreviewControl.BUTTON_SIZE,
                    previewBounds.Bottom + iBottomRemaining / 2 - PhotoPreviewControl.BUTTON_SIZE / 2,
                    PhotoPreviewControl.BUTTON_SIZE + CameraDropDown.CAPTURE_BUTTON_ARROW_EXTENSION,
                    PhotoPreviewControl.BUTTON_SIZE),
                    Mirilix.Properties.Resources.export_capture_32x32,
                    OnExportCurrent);
            // The export button opens a menu, so it shows the arrow inside the extra width it was
            // given.
            m_oButtonExport.ShowDownArrow = true;

            buttons.AddRange(new PhotoPreviewButton[]
                {
                    m_oButtonPrevious,
                    m_oButtonNext,
                    m_oButtonExport
                });

            return buttons;
        }

        public IPhotoPreviewView View
        {
            get
            {
                return m_oView;
            }
        }

        public DocumentContext DocumentContext
        {
            get
            {
                return m_oDocumentContext;
            }
        }

        public AnnotationMarkup AnnotationMarkup 
        {
            get
            {
                return m_oAnnotationMarkup;
            }
            // Finds the tracker on the markup or attaches a new one, then restores its saved
            // index. A saved index past the end resets to -1. For example, index 3 with 3
            // attachments becomes -1, and a new tracker also gives -1.
            protected set
            {
                m_oAnnotationMarkup = value;

                if (m_oAnnotationMarkup != null)
                {
                    m_oPhotoActiveTracker = m_oAnnotationMarkup.GetComponent<MarkupPhotoActiveTracker>();
                    if (m_oPhotoActiveTracker == null)
                    {
                        // setup the current index
                        m_oPhotoActiveTracker = new MarkupPhotoActiveTracker();
                        m_oAnnotationMarkup.AttachComponent(m_oPhotoActiveTracker);
                    }
                    m_iCurrentIndex = m_oPhotoActiveTracker.ActiveIndex;
                    if (m_iCurrentIndex >= m_oAnnotationMarkup.Attachments.Count)
                    {
                        // kill it as it appears the attachments
                        // were empty at the end
                        m_iCurrentIndex = -1;
                    }
                }
                else
                {
                    m_iCurrentIndex = -1;
                }
            }
        }

        /// <summary>
        /// No range check here, so callers must keep the value within -1 to Count-1 before the
        /// string getters or RefreshDisplay run.
        /// </summary>
        public int ActiveIndex { get { return m_iCurrentIndex; } set { m_iCurrentIndex = value; } }

        /// <summary>
        /// Only the lower bound is checked, so the index must already be below the attachment
        /// count. Returns the attachment's file name without folder or extension.
        /// </summary>
        public string GetDisplayString()
        {
            if (m_iCurrentIndex < 0)
            {
                return string.Empty;
            }
            return Path.GetFileNameWithoutExtension(m_oAnnotationMarkup.Attachments[m_iCurrentIndex].FileName);
        }

        public string GetNumberString()
        {
            if (m_iCurrentIndex < 0)
            {
                return string.Empty;
            }
            // Shows the number counting from one. Index 0 of 4 attachments passes "1" and 4 to the
            // resource format string.
            return string.Format(Mirilix.Properties.Resources.StrMarkupCaptureXofX, (m_iCurrentIndex + 1).ToString(), m_oAnnotationMarkup.Attachments.Count);
        }

        /// <summary>
        /// Unlike the two methods above, this one also checks the upper bound and returns an empty
        /// string for an out-of-range index.
        /// </summary>
        public string GetDateString()
        {
            if (m_iCurrentIndex < 0 || m_iCurrentIndex >= m_oAnnotationMarkup.Attachments.Count)
            {
                return string.Empty;
            }
            DateTime createDate = m_oAnnotationMarkup.Attachments[m_iCurrentIndex].CreateDate;
            // Both parts use the current culture's short date and time formats.
            return createDate.ToShortDateString() + " " + createDate.ToShortTimeString();
        }

        /// <summary>
        /// Called when the parent is closed or otherwise told to stop handling this thing.
        /// </summary>
        public void OnClose()
        {
            if (m_oPhotoActiveTracker != null)
            {
                m_oPhotoActiveTracker.ActiveIndex = m_iCurrentIndex;
            }
        }

        /// <summary>
        /// Called when the camera preferences button is clicked
        /// </summary>
        private void OnCameraPreferences()
        {
            m_oView.ShowDialog(() =>
            {
                Redline.Core.ShowPreferences("Camera", (m_oView as Control));
            });
        }

        /// <summary>
        /// Called when the 'previous' button is clicked
        /// </summary>
        private void OnPrevious()
        {
            // only go back if we can do so
            if (m_iCurrentIndex > 0)
            {
                m_oView.StopPreview();

                m_iCurrentIndex--;
                m_oView.LoadPreview();
                RefreshDisplay();
            }
        }

        /// <summary>
        /// Called when the 'next' button is clicked
        /// </summary>
        private void OnNext()
        {
            // only go forward if we can do so
            if (m_iCurrentIndex < m_oAnnotationMarkup.Attachments.Count - 1)
            {
                m_oView.StopPreview();

                m_iCurrentIndex++;
                m_oView.LoadPreview();
                RefreshDisplay();
            }
        }

        /// <summary>
        /// Called when the export button is clicked
        /// </summary>
        private void OnExportCurrent()
        {
            if (m_iCurrentIndex < 0)
            {
                return;
            }

            ToolStripDropDownMenu menu = new ToolStripDropDownMenu()
            {
                Renderer = ColorUtil.BB_RENDERER
            };

            menu.Items.Add(new ToolStripMenuItem(Mirilix.Properties.Resources.StrExportCurrent, null, OnExportCurrentClicked)
            {
                ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor
            });
            menu.Items.Add(new ToolStripMenuItem(Mirilix.Properties.Resources.StrExportAll, null, OnExportAllClicked)
            {
                ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor
            });
            menu.Closed += OnExportDropDownClosed;

            // location
            Rectangle exportBounds = m_oButtonExport.Bounds;
            m_oButtonExport.ForceBorder = true;
            // Opens the menu 2 pixels below the button's bottom-left corner.
            View.ShowContextMenu(menu, new Point(exportBounds.Left, exportBounds.Bottom + 2));
        }

        private void OnExportCurrentClicked(Object sender, EventArgs e)
        {
            ExportCurrent();
        }

        /// <summary>
        /// Extracts the current attachment to a new temporary folder and offers the document
        /// store's Save As. OK copies the extracted file over the chosen document's local file and
        /// checks it in. Retry falls back to the file-extract dialog. Any error is reported
        /// silently. The attachment is picked before the dialog wrapper runs.
        /// </summary>
        private void ExportCurrent()
        {
            AnnotationMarkup markup = AnnotationMarkup;
            DradeZa.FileAttachment attachment = markup.Attachments[m_iCurrentIndex];

            m_oView.ShowDialog(() =>
            {
                // create a temporary folder
                string strTempFolder = string.Empty;
                // Starting from an empty path makes the Directory.Exists check in finally false
                // when CreateTempFolder itself fails.
                try
                {
                    strTempFolder = CreateTempFolder();

                    // extract into it
                    string strFile = Path.Combine(strTempFolder, GetAttachmentFileName(attachment));
                    if (attachment.ExtractFileTo(strFile))
                    {
                        // and save it
                        ADMSDocument dmsDoc;
                        DialogResult result = Redline.Core.DMSManager.SaveAsDialog(m_oView as IWin32Window, null, strFile,
                            true, true, false, DMSFileFilterType.Custom, out dmsDoc);
                        if (result == DialogResult.OK)
                        {
                            File.Copy(strFile, dmsDoc.LocalFileName, true);
                            dmsDoc.CheckIn("", -1, false);
                        }
                        else if (result == DialogResult.Retry)
                        {
                            Mirilix.Framework.Dialogs.DialogFileExtract diag =
                                new Mirilix.Framework.Dialogs.DialogFileExtract();
                            diag.SetFileAttachment(attachment);
                            diag.SaveFile();
                        }

                        // delete the temp file as well
                        try
                        {
                            // The temp file is removed before finally runs, because
                            // Directory.Delete without recursion only removes an empty folder.
                            File.Delete(strFile);
                        }
                        catch { }
                    }
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.ErrSilent(ex);
                }
                finally
                {
                    try
                    {
                        if (Directory.Exists(strTempFolder))
                        {
                            Directory.Delete(strTempFolder);
                        }
                    }
                    catch { }
                }
            });
        }

        private void OnExportAllClicked(Object sender, EventArgs e)
        {
            ExportAllCaptures();
        }

        /// <summary>
        /// Tries GUID-named folders under the system temp path until one does not exist, then
        /// creates it and returns its full path.
        /// </summary>
        private static string CreateTempFolder()
        {
            string strFolder;
            do
            {
                strFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            } while (Directory.Exists(strFolder));
            Directory.CreateDirectory(strFolder);
            return strFolder;
        }

        /// <summary>
        /// Drops any folder part stored in the attachment's name, so extraction stays inside the
        /// target folder.
        /// </summary>
        private static string GetAttachmentFileName(DradeZa.FileAttachment pAttachment)
        {
            return Path.GetFileName(pAttachment.FileName);
        }

        private void ExportAllCaptures()
        {
            m_oView.ShowDialog(() =>
            {
                ExportAll(m_oView as IWin32Window, new List<AnnotationMarkup>() { AnnotationMarkup } );
            });
        }

        /// <summary>
        /// Exports every attachment of every markup given. OK from the document store's folder
        /// picker extracts each file to a temp folder and adds it to the chosen folder. Retry lets
        /// the user pick a local folder and extracts the files there directly. Any other result
        /// does nothing.
        /// </summary>
        public static void ExportAll(IWin32Window pParentWindow, IEnumerable<AnnotationMarkup> pMarkups)
        {
            ADMSFolder destination;
            DialogResult result = Redline.Core.DMSManager.SelectFolderDialog(pParentWindow, null, true,
                Mirilix.Properties.Resources.StrSelectFolderToExtractFilesTo,
                out destination);

            if (result == DialogResult.OK)
            {
                string strTempFolder = string.Empty;
                try
                {
                    strTempFolder = CreateTempFolder();

                    foreach (AnnotationMarkup markup in pMarkups)
                    {
                        foreach (DradeZa.FileAttachment attachment in markup.Attachments)
                        {
                            int iAdjust = 1;
                            string strExt = Path.GetExtension(attachment.FileName);
                            string strFileName = GetAttachmentFileName(attachment);
                            // A name taken in the destination gets a numbered suffix, so
                            // "photo.jpg" becomes "photo 1.jpg", then "photo 2.jpg". The counter
                            // restarts at 1 for each attachment.
                            while (destination.FileExists(strFileName))
                            {
                                strFileName = Path.GetFileNameWithoutExtension(attachment.FileName) + " " + (iAdjust++) + strExt;
                            }

                            // extract into it
                            string strFile = Path.Combine(strTempFolder, strFileName);
                            if (attachment.ExtractFileTo(strFile))
                            {
                                // and save it
                                destination.CreateNewDocument(strFile, false, false);

                                // delete the temp file as well
                                try
                                {
                                    File.Delete(strFile);
                                }
                                catch { }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure stops the rest of the batch. It is reported silently, and the
                    // finally block still tries to remove the temp folder.
                    PDFUtil.Report.ErrSilent(ex);
                }
                finally
                {
                    try
                    {
                        if (Directory.Exists(strTempFolder))
                        {
                            Directory.Delete(strTempFolder);
                        }
                    }
                    catch { }
                }
            }
            else if (result == DialogResult.Retry)
            {
                BBFolderBrowserDialog folderBrowserDialog = new BBFolderBrowserDialog();
                folderBrowserDialog.Description = Mirilix.Properties.Resources.StrSelectFolderToExtractFilesTo;
                if (folderBrowserDialog.ShowDialog(pParentWindow) == DialogResult.OK)
                {
                    foreach (AnnotationMarkup markup in pMarkups)
                    {
                        foreach (DradeZa.FileAttachment attachment in markup.Attachments)
                        {
                            int iAdjust = 1;
                            string strExt = Path.GetExtension(attachment.FileName);
                            string strFileName = Path.Combine(folderBrowserDialog.SelectedPath, GetAttachmentFileName(attachment));
                            // Same suffix scheme as the document store path, but it checks the
                            // local file system under the chosen folder.
                            while (File.Exists(strFileName))
                            {
                                strFileName = Path.Combine(folderBrowserDialog.SelectedPath, Path.GetFileNameWithoutExtension(attachment.FileName)) + " " + (iAdjust++) + strExt;
                            }

                            // extract into it
                            attachment.ExtractFileTo(strFileName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Needs CreateButtons to have run and a markup to be set. With 3 attachments, index 0
        /// enables only Next, index 2 enables only Previous, and -1 disables both.
        /// </summary>
        public void RefreshDisplay()
        {
            m_oButtonPrevious.Enabled = m_iCurrentIndex > 0;
            m_oButtonNext.Enabled = (m_iCurrentIndex >= 0) && (m_iCurrentIndex < m_oAnnotationMarkup.Attachments.Count - 1);
        }

        /// <summary>
        /// The ForceBorder setter does not repaint, so the whole view is invalidated to remove the
        /// highlight once the export menu closes.
        /// </summary>
        private void OnExportDropDownClosed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            m_oButtonExport.ForceBorder = false;
            this.View.Invalidate();
        }

        private IPhotoPreviewView m_oView;
        private DocumentContext m_oDocumentContext;
        private AnnotationMarkup m_oAnnotationMarkup;
        private int m_iCurrentIndex;

        private PhotoPreviewButton m_oButtonPrevious;
        private PhotoPreviewButton m_oButtonNext;
        /// <summary>
        /// Protected so subclasses can reach the export button.
        /// </summary>
        protected PhotoPreviewButton m_oButtonExport;
        /// <summary>
        /// Attached to the current markup. It holds the index that OnClose saves and the
        /// AnnotationMarkup setter restores.
        /// </summary>
        private MarkupPhotoActiveTracker m_oPhotoActiveTracker;
    }
    #endregion
}
