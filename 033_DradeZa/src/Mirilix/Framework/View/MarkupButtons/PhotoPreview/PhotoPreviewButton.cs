/*
 * An image button drawn inside the photo preview view, with hover and press tracking. The view
 * forwards mouse events: a left press inside the bounds arms the button, and a left release calls
 * the click action only if it lands inside the bounds. Each visual change invalidates the bounds,
 * inflated by 2 pixels, in the view. A disabled button draws greyed and ignores all mouse input.
 */
using Utilities = Mirilix.Utilities;
using System;
using System.Drawing;

namespace Mirilix.Framework.View.MarkupButtons.PhotoPreview
{
    public class PhotoPreviewButton
    {
        private IPhotoPreviewView _IppcView;
        private Rectangle _Bounds;
        private Bitmap _Image;
        private Action _OnClick;
        private bool _Enabled;

        private bool _Mouseover;
        private bool _Mousedown;

        public PhotoPreviewButton(IPhotoPreviewView pView, Rectangle pBounds, Bitmap pImage, Action pOnClick)
        {
            _IppcView = pView;
            _Bounds = pBounds;
            _Image = pImage;
            _OnClick = pOnClick;
            _Enabled = true;

            _Mouseover = false;
            _Mousedown = false;
        }

        public bool Enabled
        {
            get { return _Enabled; }
            set
            {
                if (_Enabled != value)
                {
                    _Enabled = value;
                    InvalidateButton();
                }
            }
        }

        public void Draw(Graphics pGraphics)
        {
            var interior = _Bounds;
            interior.Inflate(-PhotoPreviewControl.BUTTON_INTERIOR_PADDING, -PhotoPreviewControl.BUTTON_INTERIOR_PADDING);

            if (_Enabled)
            {
                pGraphics.DrawImage(_Image, interior);
            }
            else
            {
                Utilities.GUI.Support.DrawingUtil.DrawImageDisabled(pGraphics, _Image, interior);
            }

            if (_Mouseover)
            {
                pGraphics.DrawRectangle(Utilities.GUI.Support.ColorUtil.BB_BLUE10_PEN, _Bounds);
            }
        }

        public void ProcessMouseMove(Point pPoint)
        {
            // Hover is frozen while the button is pressed, so the highlight stays on even after
            // the mouse is dragged outside.
            if (_Mousedown || !_Enabled)
            {
                return;
            }

            bool bInBounds = _Bounds.Contains(pPoint);

            if (_Mouseover != bInBounds)
            {
                _Mouseover = bInBounds;
                InvalidateButton(); // Only invalidate if the mouse over state changes
            }
        }

        public bool ProcessMouseDownLeft(Point pPoint)
        {
            if(!_Enabled)
            {
                return false;
            }

            if (_Bounds.Contains(pPoint))
            {
                _Mousedown = true;

                // A press can arrive without a preceding move, so hover is switched on here to
                // show the highlight.
                if (!_Mouseover)
                {
                    _Mouseover = true;
                    InvalidateButton();
                }

                return true;
            }

            return false;
        }

        public bool ProcessMouseUpLeft(Point pPoint)
        {
            if (!_Enabled)
            {
                return false;
            }

            // Only a release that follows a press on this button is handled. Press and hover are
            // cleared either way, so the highlight stays off until the next move.
            if (_Mousedown)
            {
                _Mousedown = false;

                if (_Bounds.Contains(pPoint))
                {
                    _OnClick();

                }

                _Mouseover = false;
                InvalidateButton();

                return true;
            }

            return false;
        }

        #region Helpers

        private void InvalidateButton()
        {
            Rectangle invalidateRect = _Bounds;
            // Inflated by 2 pixels so the outline drawn along the edge of the bounds is repainted
            // too.
            invalidateRect.Inflate(2, 2);

            _IppcView.Invalidate(invalidateRect);
        }

        #endregion Helpers
    }
}
