using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Mirilix.Core.Utilities;
using Mirilix.Windows.UI.Themes.Interfaces;

namespace Mirilix.Windows.UI.WinForms.Controls
{
    /// <summary>
    /// Menu item with two buttons at its right end, each showing a theme image named at creation
    /// (e.g. "Delete" and "Edit"), the second at the very end. A click on a button runs that
    /// button's command with its parameter instead of the item's Click, and closes the menu.
    /// </summary>
    public class NorraReltripMenuItemWithTwoButtons : NorraReltripMenuItem
    {
        private const int BUTTON_PADDING = 2;

        private readonly string _firstButtonImageName;
        private readonly string _secondButtonImageName;

        private bool _mouseInside;
        private int _buttonOver = -1;
        private int _buttonPressed = -1;

        public NorraReltripMenuItemWithTwoButtons(string pText, string pImageName, string pFirstButtonImageName, string pSecondButtonImageName) : base(pText, pImageName)
        {
            _firstButtonImageName = pFirstButtonImageName;
            _secondButtonImageName = pSecondButtonImageName;
        }

        public IBBCommand FirstButtonCommand { get; set; }

        public object FirstButtonCommandParameter { get; set; }

        public IBBCommand SecondButtonCommand { get; set; }

        public object SecondButtonCommandParameter { get; set; }

        /// <summary>
        /// The second button's bounds, a square at the right end of the item
        /// </summary>
        public Rectangle SecondButtonRectangle
        {
            get
            {
                int size = Math.Max(0, Height - 2 * BUTTON_PADDING);
                return new Rectangle(Width - size - BUTTON_PADDING, BUTTON_PADDING, size, size);
            }
        }

        /// <summary>
        /// The first button's bounds, a square just left of the second
        /// </summary>
        public Rectangle FirstButtonRectangle
        {
            get
            {
                Rectangle second = SecondButtonRectangle;
                return new Rectangle(second.X - second.Width - BUTTON_PADDING, second.Y, second.Width, second.Height);
            }
        }

        /// <summary>
        /// 0 for the first button, 1 for the second, -1 when the point is on neither
        /// </summary>
        private int ButtonAt(Point pPoint)
        {
            if (FirstButtonRectangle.Contains(pPoint))
            {
                return 0;
            }
            if (SecondButtonRectangle.Contains(pPoint))
            {
                return 1;
            }
            return -1;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (!_mouseInside || Theme == null)
            {
                return;
            }
            DrawButton(e.Graphics, Theme.Images.GetImageFromName(_firstButtonImageName), FirstButtonRectangle, _buttonOver == 0);
            DrawButton(e.Graphics, Theme.Images.GetImageFromName(_secondButtonImageName), SecondButtonRectangle, _buttonOver == 1);
        }

        private void DrawButton(Graphics pGraphics, Image pImage, Rectangle pRectangle, bool pMouseOver)
        {
            if (pImage == null)
            {
                return;
            }
            if (pMouseOver)
            {
                using (Pen pen = new Pen(Theme.ItemFocusedColor))
                {
                    pGraphics.DrawRectangle(pen, pRectangle);
                }
            }
            InterpolationMode mode = pGraphics.InterpolationMode;
            pGraphics.InterpolationMode = InterpolationMode.High;
            pGraphics.DrawImage(pImage, pRectangle);
            pGraphics.InterpolationMode = mode;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            _mouseInside = true;
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            _mouseInside = false;
            _buttonOver = -1;
            _buttonPressed = -1;
            Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs mea)
        {
            base.OnMouseMove(mea);
            int over = ButtonAt(mea.Location);
            if (over != _buttonOver)
            {
                _buttonOver = over;
                Invalidate();
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            _buttonPressed = ButtonAt(e.Location);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            int button = ButtonAt(e.Location);
            if (_buttonPressed >= 0 && button == _buttonPressed)
            {
                (Owner as ToolStripDropDown)?.Close(ToolStripDropDownCloseReason.ItemClicked);
                if (button == 0)
                {
                    FirstButtonCommand?.Execute(FirstButtonCommandParameter);
                }
                else
                {
                    SecondButtonCommand?.Execute(SecondButtonCommandParameter);
                }
                return;
            }
            base.OnMouseUp(e);
        }

        protected override void OnClick(EventArgs e)
        {
            // A press that started on a button is the button's, not the item's.
            if (_buttonPressed < 0)
            {
                base.OnClick(e);
            }
        }
    }
}
