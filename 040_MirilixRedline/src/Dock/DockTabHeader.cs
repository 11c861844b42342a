/*
 * Draws a dock tab header as a small control that shows an optional image and text, laid out left
 * to right or rotated to read bottom to top. Setting Text, Image or Orientation measures the
 * content and resizes the control. SetLength lets a caller shrink or grow the tab along its axis,
 * and resizing can widen the space kept for the text. Painting asks the owning DockTab whether it
 * is the front tab and asks its DockRoot whether to draw a separator line. When the text is not
 * shown, or the tab is shortened, the full text goes to the tooltip instead.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;

using DradeZa.Util;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Redline.Dock
{
    using DockTab = Mirilix.Framework.Dock.DockTab;

    /// <summary>
    /// This control emulates a tab header and provides tab highlighting
    /// and control rendering.  
    /// </summary>
    public partial class DockTabHeader : UserControl
    {

        #region Declarations


        /// <summary>
        /// Specifies the orientation of the tab.
        /// </summary>
        public enum TabOrientation
        {
            /// <summary>
            /// Tab is drawn left to right.
            /// </summary>
            Horizontal,

            /// <summary>
            /// Tab is drawn bottom to top.
            /// </summary>
            Vertical
        }

        #endregion

        #region Private Members

        private bool _Active;
        private Image _Image;
        private DockTab _Parent;
        private string _Text;
        /// <summary>
        /// Width is the space kept for the text along the tab's length; in vertical tabs the text
        /// is rotated, so this width runs up the control. Height is the measured line height.
        /// </summary>
        private Size _TextSize;
        private bool _Highlight;
        /// <summary>
        /// When false, the text takes no width in the layout and appears only in the tooltip.
        /// </summary>
        private bool _ShowText;
        private TabOrientation _Orientation;

        #endregion

        #region Construction


        /// <summary>
        /// Constructs a new object.
        /// </summary>
        /// <param name="pParent">The "parent" object.</param>
        public DockTabHeader(DockTab pParent)
        {
            // This must come first because it creates the toolTip that ShowToolTip and SetLength
            // use.
            InitializeComponent();

            _Active = false;
            _Image = null;
            _Parent = pParent;
            _Text = "";
            _TextSize = Size.Empty;
            _Highlight = false;
            _ShowText = false;
            _Orientation = TabOrientation.Horizontal;

            // Setting the tooltip again whenever the control is moved to a new parent keeps the
            // hover text bound to this header.
            this.ParentChanged += new EventHandler(this.Control_ParentChanged);

        }
        
        private void Control_ParentChanged(object sender, EventArgs e)
        {
            ShowToolTip();
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The toolTip was created with the components container, so disposing the container
            // also disposes the tooltip.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Gets or sets the text to display.
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get
            {
                return _Text;
            }
            set
            {
                _Text = value;
                // The text must be measured before UpdateSize, because UpdateSize builds the
                // control's size from _TextSize.
                SetupDraw();
                UpdateSize();

                // When the text is hidden, the tooltip is the only place the user can read it.
                if (!_ShowText)
                {
                    ShowToolTip();
                }
            }
        }

        private void SetupDraw()
        {
            // For example, text measuring 60 by 16 gives a size of 60x16 when text is shown and
            // 0x16 when it is hidden. Keeping the height lets the layout still reserve a full
            // line.
            Size textSize = TextRenderer.MeasureText(_Text, this.Font);
            if (_ShowText)
            {
                _TextSize = textSize;
            }
            else
            {
                _TextSize = new Size(0, textSize.Height);
            }
        }

        /// <summary>
        /// Gets or sets the image to display.
        /// </summary>
        public Image Image
        {
            get
            {
                return _Image;
            }
            set
            {
                _Image = value;
                UpdateSize();
            }
        }

        /// <summary>
        /// Gets or sets the orientation of the tab.
        /// </summary>
        public TabOrientation Orientation
        {
            get
            {
                return _Orientation;
            }
            set
            {
                _Orientation = value;
                UpdateSize();
            }
        }

        /// <summary>
        /// Attempts to set the length of the tab header.
        /// </summary>
        /// <param name="pLength">The desired length in pixels.</param>
        /// <returns>
        /// The actual length in pixels from the operation.  Due to boundaries
        /// of the tab the final length may be different than the requested
        /// length.
        /// </returns>
        public int SetLength(int pLength)
        {
            // The maximum is the natural length from GetMaxLength; any request at or above it is
            // capped to that length.
            int maxLength = GetMaxLength();
            if (pLength >= maxLength)
            {
                //passed length is greater than the max length so reset
                //things to display the text and then set the length and
                //return the max length size.
                if (_ShowText)
                {
                    // At full length the shown text fits, so a tooltip would only repeat it.
                    toolTip.RemoveAll();
                }
                else
                {
                    ShowToolTip();
                }

                switch (_Orientation)
                {
                    case TabOrientation.Horizontal:
                        Width = maxLength;
                        break;
                    case TabOrientation.Vertical:
                        Height = maxLength;
                        break;
                }

                return maxLength;
            }
            else
            {
                //passed length is less than the max length so set the resize
                //collapse to something less than the max length

                ShowToolTip();

                // Below the maximum, the length is clamped to at least 36 pixels, the 16 pixels of
                // padding plus 20. For example, a request of 30 on a horizontal tab with a 16
                // pixel image gives Width 36 and a text width of 36 - 16 - 16 = 4, which the
                // painter fills with ellipsis-trimmed text.
                switch (_Orientation)
                {
                    case TabOrientation.Horizontal:
                        if (pLength < 16 + 20)
                            Width = 36;
                        else
                            Width = pLength;

                        // Setting Width raises On_TabHeader_Resize, which may widen _TextSize.
                        // This line then sets it to exactly the space that is left.
                        int maxTextWidth = this.Width - 16;
                        if (_Image != null)
                            maxTextWidth = maxTextWidth - _Image.Width;
                        _TextSize = new Size(maxTextWidth, _TextSize.Height);
                        return this.Width;
                    case TabOrientation.Vertical:
                        if (pLength < 16 + 20)
                            Height = 36;
                        else
                            Height = pLength;

                        int maxTextHeight = this.Height - 16;
                        if (_Image != null)
                            maxTextHeight = maxTextHeight - _Image.Height;
                        // In vertical tabs the text length is still stored in Width, because the
                        // text bitmap is drawn rotated.
                        _TextSize = new Size(maxTextHeight, _TextSize.Height);
                        return this.Height;

                }
            }

            // This is reached only when the orientation is neither Horizontal nor Vertical.
            return 0;
        }

        internal void ToolTip_Popup()
        {
            toolTip.RemoveAll();
        }

        internal void ToolTip_Draw()
        {
            toolTip.Hide(this);
        }

        internal void ShowToolTip()
        {
            // This binds the current text as the hover text. ToolTip_Popup and SetLength remove it
            // again with RemoveAll.
            toolTip.SetToolTip(this, _Text);
        }

        /// <summary>
        /// Gets whether the tab has reached the minimum collapse length.
        /// </summary>
        public bool ReachedMinimum
        {
            // The tab's length is compared with a 20 pixel threshold along its own axis. An
            // orientation outside the enum counts as reached.
            get
            {
                switch(_Orientation)
                {
                    case TabOrientation.Horizontal:
                        return this.Width <= 20;
                    case TabOrientation.Vertical:
                        return this.Height <= 20;
                }

                return true;
            }
        }

        /// <summary>
        /// Gets whether the tab has reached the maximum uncollapse length.
        /// </summary>
        public bool ReachedMaximum
        {
            get
            {
                switch(_Orientation)
                {
                    case TabOrientation.Horizontal:
                        // Because this compares with the same GetMaxLength that SetLength uses, it
                        // becomes true once SetLength has been given a length at or above the
                        // maximum.
                        return this.Width >= GetMaxLength();
                    case TabOrientation.Vertical:
                        return this.Height >= GetMaxLength();
                }
                return true;
            }
        }

        /// <summary>
        /// Gets or sets whether the tab is active.
        /// </summary>
        public bool Active
        {
            get
            {
                return _Active;
            }
            set
            {
                _Active = value;
            }
        }

        /// <summary>
        /// The length is the text width (only when text is shown), plus the image's width or height
        /// along the tab's axis, plus 16 pixels of padding. For example, a 16 pixel image with
        /// hidden text gives 32.
        /// </summary>
        private int GetMaxLength()
        {
            int maxLength = 0;

            if (_ShowText)
            {
                maxLength = TextRenderer.MeasureText(_Text, this.Font).Width;
            }
            if (_Image != null)
            {
                maxLength += (_Orientation == TabOrientation.Vertical) ? _Image.Height : _Image.Width;
            }

            maxLength += 16;

            return maxLength;
        }

        /// <summary>
        /// The length along the axis is image + text width + 16. The cross size is the larger of
        /// text height and image size, plus 7. For example, a horizontal tab with a 16x16 image and
        /// hidden text of height 16 becomes 32 by 23. The vertical case swaps the axes.
        /// </summary>
        private void UpdateSize()
        {
            switch (_Orientation)
            {
                // No size change is made for an orientation outside the enum.
                default:
                    return;
                case TabOrientation.Horizontal:
                    int imageHeight = 0;
                    if (_Image == null)
                    {
                        this.Width = _TextSize.Width + 16;
                    }
                    else
                    {
                        this.Width = _Image.Width + _TextSize.Width + 16;
                        imageHeight = _Image.Height;
                    }
                    this.Height = Math.Max(_TextSize.Height,imageHeight) + 3 + 4; //3 for drawing gap and 4 for the tip
                    return;
                case TabOrientation.Vertical:
                    int imageWidth = 0;
                    if (_Image == null)
                    {
                        this.Height = _TextSize.Width + 16;
                    }
                    else
                    {
                        this.Height = _Image.Height + _TextSize.Width + 16;
                        imageWidth = _Image.Width;
                    }
                    this.Width = Math.Max(_TextSize.Height,imageWidth) + 3 + 4; //3 for drawing gap and 4 for the tip
                    return;
            }
        }

        /// <summary>
        /// Draws the control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event inforamtion.</param>
        private void DockTabHeader_Paint(object sender, PaintEventArgs e)
        {

            // Whether the header is drawn as the front tab comes from the owning DockTab, not from
            // this control's Active flag.
            bool DrawTopTab = _Parent.IsActive();

            bool drawLineUnder = false;
            // The separator is only drawn when the tab sits in a DockRoot and that root asks for
            // it for this tab.
            DockRoot myParent = _Parent.DockParent as DockRoot;
            if (myParent != null)
            {
                drawLineUnder = myParent.DrawLineUnder(_Parent);
            }

            if (DrawTopTab == true)
            {
                // The front tab first fills its whole box dark, then draws a light rounded tab
                // shape with an 8 pixel radius over it. The dark corners outside the curve stay
                // visible.
                e.Graphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushControlDarkDark, 0, 0, this.Width, this.Height);

                e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                GraphicsPath gp;
                switch (_Orientation)
                {
                    case TabOrientation.Horizontal:
                    default:
                        gp = WinGraphicUtil.BuildRoundedTab(new Mirilix.Core.Graphics.BBRectangleF(0, 0, this.Width, this.Height), 8f);
                        break;
                    case TabOrientation.Vertical:
                        gp = WinGraphicUtil.BuildRoundedTabVertical(new Mirilix.Core.Graphics.BBRectangleF(0, 0, this.Width, this.Height), 8f);
                        break;
                }

                e.Graphics.FillPath(ColorUtil.BB_COLOR_TABLE.BrushControlLight, gp);
                gp.Dispose();
            }

            switch (_Orientation)
            {
                case TabOrientation.Horizontal:
                    
                    // Content starts 8 pixels from the left. The image is centred vertically, and
                    // the text starts after the image.
                    int startTextPos = 8;   //8 left
                    int imgHeight = 0;
                    if (_Image != null)
                    {
                        imgHeight = _Image.Height;

                        startTextPos = startTextPos + _Image.Width; //for drawing image

                        int drawTop = (this.Height - imgHeight) / 2;

                        e.Graphics.DrawImage(_Image, 8, drawTop, _Image.Width, _Image.Height);
                    }

                    // A zero text width means nothing fits, so no text is drawn.
                    if (_ShowText && _TextSize.Width > 0)
                    {
                        // White text marks a hovered tab, but only when it is not the front tab,
                        // which already stands out.
                        Color foreColor = (_Highlight == true && DrawTopTab == false) ? Color.White : ColorUtil.BB_COLOR_TABLE.ForeColor;
                        // EndEllipsis trims text that does not fit into _TextSize, for example
                        // after SetLength has shortened the tab. NoPrefix makes an ampersand show
                        // as itself.
                        TextRenderer.DrawText(e.Graphics, _Text, this.Font, new Rectangle(new Point(startTextPos, 3), _TextSize), foreColor, TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
                    }

                    if (drawLineUnder == true)
                    {
                        // The line runs down the right edge from y = 5. For example, with a
                        // content height of 16 it ends at y = 17.
                        int lineWidth = Math.Max(_TextSize.Height, imgHeight);
                        int offset = 5;
                        e.Graphics.DrawLine(ColorUtil.BB_COLOR_TABLE.PenControlHighlight, new Point(this.Width - 1, offset), new Point(this.Width - 1, offset + lineWidth - 4));
                    }

                    return;
                case TabOrientation.Vertical:

                    // Vertical content is laid out upward from 8 pixels above the bottom. The
                    // image sits lowest, centred across the width, and the text starts above it.
                    int startTextPos2 = this.Height - 8;//height - 8 from bottom
                    int imgHeight2 = 0;
                    if (_Image != null)
                    {
                        imgHeight2 = _Image.Height;

                        startTextPos2 = startTextPos2 - imgHeight2; //for drawing image

                        int drawLeft = (this.Width - _Image.Width) / 2;

                        e.Graphics.DrawImage(_Image, drawLeft, this.Height - 8 - _Image.Height, _Image.Width, _Image.Height);
                    }

                    // The width check also keeps a zero-width Bitmap from being created, since the
                    // Bitmap constructor rejects a width of zero.
                    if (_ShowText && _TextSize.Width > 0)
                    {
                        Matrix TransformWorldMatrix = e.Graphics.Transform;

                        // The text is drawn unrotated into an offscreen bitmap. The bitmap is then
                        // drawn with a rotation so the text reads bottom to top.
                        Bitmap drawArea = new Bitmap(_TextSize.Width, _TextSize.Height);

                        Graphics drawGraph = Graphics.FromImage(drawArea);
                        Color foreColor = (_Highlight == true && DrawTopTab == false) ? Color.White : ColorUtil.BB_COLOR_TABLE.ForeColor;
                        TextRenderer.DrawText(drawGraph, _Text, this.Font, new Rectangle(Point.Empty, _TextSize), foreColor, TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
                        drawGraph.Dispose();

                        // Rotating by -90 degrees about the text's start point turns the bitmap's
                        // rightward run into an upward run starting at startTextPos2.
                        TransformWorldMatrix.RotateAt(-90f, new PointF(3, startTextPos2));

                        e.Graphics.ResetClip();
                        e.Graphics.Transform = TransformWorldMatrix;
                        e.Graphics.DrawImage(drawArea, 3, startTextPos2, drawArea.Width, drawArea.Height);

                        // The transform is reset so the separator line below is drawn in normal
                        // coordinates.
                        e.Graphics.ResetTransform();
                        TransformWorldMatrix.Dispose();
                        drawArea.Dispose();
                    }

                    if (drawLineUnder == true)
                    {
                        int lineWidth = Math.Max(_TextSize.Height, imgHeight2);
                        int offset = 5;
                        // For vertical tabs the separator runs along the bottom edge.
                        e.Graphics.DrawLine(ColorUtil.BB_COLOR_TABLE.PenControlHighlight, new Point(offset, this.Height - 1), new Point(offset + lineWidth - 4, this.Height - 1));
                    }

                    return;

            }
        }

        /// <summary>
        /// Handles when the resize tab header is resized.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event information.</param>
        private void On_TabHeader_Resize(object sender, EventArgs e)
        {
            // The text space only grows to fill the room left after 16 pixels of padding and the
            // image; it never shrinks here. For example, a horizontal width of 100 with a 16 pixel
            // image gives 68.
            int mySize;
            switch (_Orientation)
            {
                case TabOrientation.Horizontal:
                    mySize = Width - 16;
                    if (_Image != null)
                        mySize = mySize - _Image.Width; //since I am drawing the image

                    // If the text already has at least this much room, it is left as it is.
                    if (_TextSize.Width >= mySize)
                        return;

                    _TextSize = new Size(mySize, _TextSize.Height);
                    break;
                case TabOrientation.Vertical:
                    mySize = Height - 16;
                    if (_Image != null)
                        mySize = mySize - _Image.Height; //since I am drawing the image
                    if (_TextSize.Width < mySize)
                    {
                        _TextSize = new Size(mySize, _TextSize.Height);
                    }
                    break;
            }

        }

        private void DockTabHeader_MouseEnter(object sender, EventArgs e)
        {
            _Highlight = true;
            // Invalidate repaints the header so the hover text colour takes effect.
            this.Invalidate();
        }

        private void DockTabHeader_MouseLeave(object sender, EventArgs e)
        {
            _Highlight = false;
            this.Invalidate();
        }


    }
}
