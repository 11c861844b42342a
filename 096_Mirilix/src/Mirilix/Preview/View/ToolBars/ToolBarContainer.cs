/*
 * Lays out, paints and routes mouse input for a toolbar strip drawn along the bottom of a host
 * control. Buttons are kept in three ordered lists: left buttons flow rightwards from the left
 * edge, right buttons flow leftwards from the right edge, and center buttons are centered in the
 * space between. UpdateLayout fixes both the bar's _bbox and each button's rectangle, so it has to
 * run before Draw or hit tests give meaningful results. Painting and mouse calls visit the lists
 * in left, center, right order.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Application.Rendering;

namespace Mirilix.Preview.View.ToolBars
{
    public class ToolBarContainer
    {
        /// <summary>
        /// Gap between the bar and the host control's edges.
        /// </summary>
        private const int MARGIN = 20;
        /// <summary>
        /// Gap between adjacent buttons, and between the buttons and the top of the bar.
        /// </summary>
        private const int BUTTON_MARGIN = 8;

        private PreviewTheme _theme;
        private Rectangle _bbox;
        /// <summary>
        /// Unscaled bar height; UpdateLayout multiplies it by uiScale.
        /// </summary>
        private int _height;

        private List<ToolBarButtonBase> _leftControls;
        private List<ToolBarButtonBase> _centerControls;
        private List<ToolBarButtonBase> _rightControls;

        public ToolBarContainer(
            int height,
            PreviewTheme theme)
        {
            _height = height;
            _theme = theme;

            _leftControls = new List<ToolBarButtonBase>();
            _centerControls = new List<ToolBarButtonBase>();
            _rightControls = new List<ToolBarButtonBase>();
        }

        internal void AddLeft(ToolBarButtonBase toolBarButtonBase)
        {
            _leftControls.Add(toolBarButtonBase);
        }

        internal void AddCenter(ToolBarButtonBase toolBarButtonBase)
        {
            _centerControls.Add(toolBarButtonBase);
        }

        internal void AddRight(ToolBarButtonBase toolBarButtonBase)
        {
            _rightControls.Add(toolBarButtonBase);
        }

        public void UpdateLayout(Size controlSize, float uiScale)
        {
            // Example: _height 40 at uiScale 1.5 gives 60, so buttonSize below is 44.
            int height = (int)System.Math.Round(_height * uiScale);

            // 28 equals MARGIN + BUTTON_MARGIN, the left edge of the inflated container.
            int currentPosition = 28;
            int buttonSize = height-16;

            // The bar sits MARGIN above the bottom of the host and MARGIN from each side; for an
            // 800-wide host it spans x 20 to 780.
            _bbox = new Rectangle(MARGIN, controlSize.Height - height - MARGIN, controlSize.Width - MARGIN * 2, height);
            Rectangle container = _bbox;
            // The container is the bar narrowed by BUTTON_MARGIN on each side; each button's
            // UpdateLayout receives it.
            container.Inflate(-BUTTON_MARGIN, 0);

            // Each left button starts BUTTON_MARGIN after the right edge of the rectangle the
            // previous one returned; with size 44 the first starts at 28 and the next at 80.
            foreach(var button in _leftControls)
                currentPosition = button.UpdateLayout(
                    new Rectangle(
                        currentPosition,
                        _bbox.Top + BUTTON_MARGIN,
                        buttonSize,
                        buttonSize),
                    container).Right + BUTTON_MARGIN;


            // The first right button starts so its right edge is MARGIN + BUTTON_MARGIN from the
            // host's right edge: 800 - 20 - 44 - 8 = 728.
            int toolBarRightControlRightEdge = controlSize.Width - MARGIN - buttonSize - BUTTON_MARGIN;

            foreach (var button in _rightControls)
            {
                // The next start is this button's right edge minus two button sizes and a margin,
                // which is one button plus one margin further left: 772 - 88 - 8 = 676. The first
                // right button added therefore ends up rightmost.
                toolBarRightControlRightEdge = button.UpdateLayout(
                    new Rectangle(
                        toolBarRightControlRightEdge,
                        _bbox.Top + BUTTON_MARGIN,
                        buttonSize,
                        buttonSize),
                    container).Right - buttonSize * 2 - BUTTON_MARGIN;
            }

            // Width left between the groups. Example: one left button (currentPosition 80) and two
            // right buttons (edge 624) give 624 + 44 - 8 - 80 = 580.
            int availableCenterSpace = toolBarRightControlRightEdge + buttonSize - BUTTON_MARGIN - currentPosition;

            // Each center control's width measured with zero available space, plus one margin, is
            // deducted. MeasureSize can also change a control's stored width, and the next line
            // measures again.
            availableCenterSpace -= (_centerControls.Sum(x => x.MeasureSize(buttonSize,0) + BUTTON_MARGIN));
            // At least three center controls are required because index 2 is accessed here. That
            // control is measured against the leftover space; the leftover, minus its width plus
            // one margin, is clamped at 0.
            availableCenterSpace = System.Math.Max(availableCenterSpace - _centerControls[2].MeasureSize(buttonSize, availableCenterSpace) + BUTTON_MARGIN, 0);

            // Adding half the slack centers the group within the free space.
            currentPosition = currentPosition + availableCenterSpace / 2;

            foreach (var button in _centerControls)
            {
                var rect = button.UpdateLayout(
                    new Rectangle(
                        currentPosition,
                        _bbox.Top + BUTTON_MARGIN,
                        buttonSize,
                        buttonSize),
                    container);

                // Controls that come back zero-wide take neither space nor a following margin.
                if(rect.Width > 0)
                    currentPosition = rect.Right + BUTTON_MARGIN;

            }

            // With no slack left, the center group may reach into the right group, so the right
            // buttons are laid out again directly after the center ones. They go in reverse list
            // order, so the leftmost right button is placed first and their on-screen order stays
            // the same.
            if (availableCenterSpace == 0)
            {
                for (int i = _rightControls.Count - 1; i >= 0; i--)
                {
                    currentPosition = _rightControls[i].UpdateLayout(
                        new Rectangle(
                            currentPosition,
                            _bbox.Top + BUTTON_MARGIN,
                            buttonSize,
                            buttonSize),
                        container).Right + BUTTON_MARGIN;
                }
            }
        }

        public Rectangle Bounds => _bbox;

        public void Draw(Graphics graphics)
        {
            // The bar's background and border are painted first, then the buttons on top of them.
            graphics.FillRectangle(
                _theme.ControlBrush,
                _bbox);

            graphics.DrawRectangle(
                _theme.ControlPen,
                _bbox);

            foreach (var button in _leftControls)
            {
                button.Draw(graphics);
            }
            foreach (var button in _centerControls)
            {
                button.Draw(graphics);
            }
            foreach (var button in _rightControls)
            {
                button.Draw(graphics);
            }
        }

        /// <summary>
        /// Move and up events go to every button wherever the pointer is; only OnMouseDown is
        /// limited to points inside the bar.
        /// </summary>
        internal void OnMouseMove(MouseEventArgs e)
        {
            foreach (var button in _leftControls)
            {
                button.OnMouseMove(e);
            }
            foreach (var button in _centerControls)
            {
                button.OnMouseMove(e);
            }
            foreach (var button in _rightControls)
            {
                button.OnMouseMove(e);
            }
        }

        internal void OnMouseDown(MouseEventArgs e)
        {
            if (_bbox.Contains(e.Location))
            {
                foreach (var button in _leftControls)
                {
                    button.OnMouseDown(e);
                }
                foreach (var button in _centerControls)
                {
                    button.OnMouseDown(e);
                }
                foreach (var button in _rightControls)
                {
                    button.OnMouseDown(e);
                }
            }
        }

        internal void OnMouseUp(MouseEventArgs e)
        {
            foreach (var button in _leftControls)
            {
                button.OnMouseUp(e);
            }
            foreach (var button in _centerControls)
            {
                button.OnMouseUp(e);
            }
            foreach (var button in _rightControls)
            {
                button.OnMouseUp(e);
            }
        }

        /// <summary>
        /// Returns the first button containing the point, checking left, then center, then right;
        /// returns null if none does.
        /// </summary>
        internal ToolBarButtonBase Find(Point location)
        {
            foreach (var button in _leftControls)
            {
                if (button.Contains(location))
                    return button;
            }
            foreach (var button in _centerControls)
            {
                if (button.Contains(location))
                    return button;
            }
            foreach (var button in _rightControls)
            {
                if (button.Contains(location))
                    return button;
            }
            return null;
        }

        internal bool Contains(Point location)
        {
            return _bbox.Contains(location);
        }
    }
}
