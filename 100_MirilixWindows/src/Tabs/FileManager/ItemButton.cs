using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Utilities;

namespace Mirilix.Windows.Tabs.FileManager
{
    /// <summary>
    /// A small image button drawn inside an item or a panel row. It keeps the bounds it was last
    /// drawn at; the mouse methods hit-test against them, shifted up by the caller's scroll offset.
    /// </summary>
    public class ItemButton
    {
        public static readonly int DEFAULT_BUTTON_SIZE = FormsUtil.ScaleUIHiRes(20);
        public static readonly int BUTTON_H_OFFSET = DEFAULT_BUTTON_SIZE + FormsUtil.ScaleUIHiRes(2);

        private readonly MouseEventScorllHandler _click;
        private string _imageName;
        private Image _image;
        private bool _pressed;

        public ItemButton(string pImageName, string pToolTip, MouseEventScorllHandler pClick)
        {
            _imageName = pImageName;
            ToolTip = pToolTip;
            _click = pClick;
            Visible = true;
            Enabled = true;
        }

        public ItemButton(Image pImage, string pToolTip, MouseEventScorllHandler pClick)
            : this((string)null, pToolTip, pClick)
        {
            _image = pImage;
        }

        public string ImageName
        {
            get { return _imageName; }
            set
            {
                _imageName = value;
                _image = null;
            }
        }

        public Image Image
        {
            get
            {
                if (_image == null && !string.IsNullOrEmpty(_imageName))
                    _image = BBTheme.Theme.Images.GetImageFromName(_imageName);
                return _image;
            }
        }

        public string ToolTip { get; set; }

        public bool Visible { get; set; }

        public bool Enabled { get; set; }

        public bool Checked { get; set; }

        public bool MouseOver { get; private set; }

        public Rectangle Bounds { get; private set; }

        public virtual int Width => DEFAULT_BUTTON_SIZE;

        public virtual int Height => DEFAULT_BUTTON_SIZE;

        public void SetBounds(Point pLocation)
        {
            Bounds = new Rectangle(pLocation, new Size(Width, Height));
        }

        public void ClearBounds()
        {
            Bounds = Rectangle.Empty;
            MouseOver = false;
            _pressed = false;
        }

        /// <summary>
        /// Draws the button with its top left corner at pLocation. A hidden button keeps no bounds,
        /// so the mouse methods pass it by.
        /// </summary>
        public virtual void Draw(Graphics pGraphics, Point pLocation)
        {
            if (!Visible)
            {
                ClearBounds();
                return;
            }
            SetBounds(pLocation);

            if (Enabled && (MouseOver || Checked || _pressed))
            {
                Color back = _pressed || Checked ? BBTheme.Theme.OrangeColor : BBTheme.Theme.UIBackgroundColor;
                using (Brush brush = new SolidBrush(Color.FromArgb(MouseOver && !_pressed ? 96 : 160, back)))
                    pGraphics.FillRectangle(brush, Bounds);
            }

            Image image = Image;
            if (image == null)
                return;
            if (!Enabled)
                image = image.SetImageOpacity(BBTheme.Theme.DisabledImageOpacity);
            Size size = new Size(Math.Min(image.Width, Width), Math.Min(image.Height, Height));
            Point at = new Point(Bounds.X + (Width - size.Width) / 2, Bounds.Y + (Height - size.Height) / 2);
            pGraphics.DrawImage(image, new Rectangle(at, size));
            if (!Enabled)
                image.Dispose();
        }

        public bool CheckMouseDown(IItemPreviewContainer pPanel, MouseEventArgs e, int pScrollOffset = 0)
        {
            _pressed = e.Button == MouseButtons.Left && Hit(e.Location, pScrollOffset);
            return _pressed;
        }

        /// <summary>
        /// Runs the click handler when the left button is released over the button; returns true
        /// then.
        /// </summary>
        public bool CheckMouseUp(IItemPreviewContainer pPanel, MouseEventArgs e, int pScrollOffset = 0)
        {
            _pressed = false;
            return e.Button == MouseButtons.Left && Click(pPanel, e, pScrollOffset);
        }

        /// <summary>
        /// Runs the click handler when the mouse is over the button; returns true then.
        /// </summary>
        public bool Click(IItemPreviewContainer pPanel, MouseEventArgs e, int pScrollOffset)
        {
            if (!Hit(e.Location, pScrollOffset))
                return false;
            _click?.Invoke(pPanel, e, pScrollOffset);
            return true;
        }

        /// <summary>
        /// Returns true when the mouse moved onto or off the button.
        /// </summary>
        public bool CheckOverChanged(IItemPreviewContainer pPanel, Point pPoint)
        {
            bool over = Hit(pPoint, 0);
            if (over == MouseOver)
                return false;
            MouseOver = over;
            if (!over)
                _pressed = false;
            return true;
        }

        /// <summary>
        /// Shows the tool tip while the mouse is over the button, below the row whose right top
        /// corner is pRightTop; returns whether it is shown.
        /// </summary>
        public bool ShowToolTip(IItemPreviewContainer pPanel, Point pMousePosition, Point pRightTop)
        {
            if (!MouseOver || string.IsNullOrEmpty(ToolTip))
                return false;
            pPanel?.ShowToolTip(ToolTip, new Point(Math.Min(pMousePosition.X, pRightTop.X), pRightTop.Y + Height + 4));
            return true;
        }

        private bool Hit(Point pPoint, int pScrollOffset)
        {
            if (!Visible || !Enabled || Bounds.IsEmpty)
                return false;
            Rectangle bounds = Bounds;
            bounds.Offset(0, -pScrollOffset);
            return bounds.Contains(pPoint);
        }
    }
}
