using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Mirilix.Windows.UI.WinForms.Controls
{
    /// <summary>
    /// Menu item whose image is set after it is made (a preview drawn or loaded later), with a
    /// button at its right end showing the theme's edit image. A click on the button raises
    /// OnButtonClicked instead of the item's Click and closes the menu.
    /// </summary>
    public class NorraReltripMenuItemWithButtonDynamicImage : NorraReltripMenuItem
    {
        private const int BUTTON_PADDING = 2;

        public EventHandler OnButtonClicked;

        private bool _mouseInside;
        private bool _mouseOverButton;
        private bool _buttonPressed;
        private bool _buttonEnabled = true;

        public NorraReltripMenuItemWithButtonDynamicImage(string pText, Image pImage) : base(pText)
        {
            DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            SetImage(pImage);
        }

        /// <summary>
        /// Whether the side button shows and can be pressed
        /// </summary>
        public bool ButtonEnabled
        {
            get => _buttonEnabled;
            set
            {
                _buttonEnabled = value;
                if (!value)
                {
                    _mouseOverButton = false;
                    _buttonPressed = false;
                }
                Invalidate();
            }
        }

        /// <summary>
        /// The side button's bounds, a square at the right end of the item
        /// </summary>
        public Rectangle ButtonRectangle
        {
            get
            {
                int size = Math.Max(0, Height - 2 * BUTTON_PADDING);
                return new Rectangle(Width - size - BUTTON_PADDING, BUTTON_PADDING, size, size);
            }
        }

        /// <summary>
        /// Replaces the item's image
        /// </summary>
        public void SetImage(Image pImage)
        {
            Image = pImage;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Image buttonImage = Theme?.Images.Edit;
            if (!_mouseInside || !_buttonEnabled || buttonImage == null)
            {
                return;
            }

            Rectangle buttonRectangle = ButtonRectangle;
            if (_mouseOverButton)
            {
                using (Pen pen = new Pen(Theme.ItemFocusedColor))
                {
                    e.Graphics.DrawRectangle(pen, buttonRectangle);
                }
            }
            InterpolationMode mode = e.Graphics.InterpolationMode;
            e.Graphics.InterpolationMode = InterpolationMode.High;
            e.Graphics.DrawImage(buttonImage, buttonRectangle);
            e.Graphics.InterpolationMode = mode;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            if (_buttonEnabled)
            {
                _mouseInside = true;
                Invalidate();
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (_mouseInside)
            {
                _mouseInside = false;
                Invalidate();
            }
            _mouseOverButton = false;
            _buttonPressed = false;
        }

        protected override void OnMouseMove(MouseEventArgs mea)
        {
            base.OnMouseMove(mea);
            if (_mouseInside)
            {
                bool overButton = ButtonRectangle.Contains(mea.Location);
                if (overButton != _mouseOverButton)
                {
                    _mouseOverButton = overButton;
                    Invalidate();
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            _buttonPressed = _mouseInside && ButtonRectangle.Contains(e.Location);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (_mouseInside && _buttonPressed && ButtonRectangle.Contains(e.Location))
            {
                (Owner as ToolStripDropDown)?.Close(ToolStripDropDownCloseReason.ItemClicked);
                OnButtonClicked?.Invoke(this, EventArgs.Empty);
                return;
            }
            base.OnMouseUp(e);
        }

        protected override void OnClick(EventArgs e)
        {
            // A press that started on the side button is the button's, not the item's.
            if (!_buttonPressed)
            {
                base.OnClick(e);
            }
        }
    }
}
