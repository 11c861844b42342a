/*
 * Abstract base for toolbar buttons that are painted by a parent control instead of being controls
 * themselves. The parent forwards layout, paint and mouse events, and the base class tracks hover
 * and press state, repaints only the button's box when that state changes, and calls OnClick when
 * a press is released. Subclasses supply OnClick and ToolTip, and they usually override DrawButton
 * to paint an icon over the background the base draws. Selectable can turn off the hover and
 * selected highlight. UpdateLayout must set the box before hit tests or drawing mean anything,
 * because the box starts empty.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace Mirilix.Preview.View.ToolBars
{
    public abstract class ToolBarButtonBase
    {
        #region Constructor

        /// <summary>
        /// A new button starts enabled, visible, not selected and with an empty box; the Selected
        /// assignment does nothing, since the field is already false.
        /// </summary>
        public ToolBarButtonBase(Control parentControl, PreviewTheme theme, PreviewHandlerViewModel previewViewModel)
        {
            _parentControl = parentControl;
            _theme = theme;
            _enabled = true;
            _mouseDown = false;
            _mouseOver = false;
            this.Selected = false;
            _bbox = Rectangle.Empty;
            _visible = true;
            _previewViewModel = previewViewModel;
        }
        #endregion Constructor

        #region Abstract Properties

        public abstract void OnClick();

        public abstract string ToolTip { get; }

        #endregion Abstract Properties

        #region Private/Protected Fields
        protected Control _parentControl;
        private bool _mouseOver;
        private bool _mouseDown;
        protected bool _selected;
        protected bool _enabled;
        protected bool _visible;
        protected Rectangle _bbox;
        public PreviewHandlerViewModel _previewViewModel;
        protected readonly PreviewTheme _theme;
        #endregion Private/Protected Fields

        #region Properties

        /// <summary>
        /// Changes are ignored for buttons that are not Selectable, so such a button can never show
        /// as selected.
        /// </summary>
        protected bool Selected
        {
            get => _selected;
            set
            {
                if (_selected != value && Selectable)
                {
                    _selected = value;
                    _parentControl.Invalidate(_bbox);
                }
            }
        }
        /// <summary>
        /// Only a real change repaints the button's box; subclasses set this from their own state
        /// rules.
        /// </summary>
        protected bool Enabled
        {
            get => _enabled;
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    _parentControl.Invalidate(_bbox);
                }
            }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// If the result is required, then this is the suggested size based on the dock and location of the button. The caller then must
        /// check the returned size to ensure this is still valid in terms of the current window size. It may also be that the returned bbox is relative to the
        /// current view window, so it may be off screen.
        /// 
        /// The container gives the size of the added container regardless of if this button can be seen within that containter.
        /// </summary>
        public virtual Rectangle UpdateLayout(Rectangle suggested, Rectangle container)
        {
            // Rectangle.Contains needs the whole box inside the container, so a partly clipped
            // button is hidden entirely; for example, box 90,5,20,20 in container 0,0,100,30
            // reaches x 110 and is not drawn.
            _bbox = suggested;
            _visible = container.Contains(_bbox);
            return _bbox;
        }

        /// <summary>
        /// The base ignores the available size and always asks for the default.
        /// </summary>
        public virtual int MeasureSize(int defaultSize, int availibleSize)
        {
            return defaultSize;
        }

        public void Draw(Graphics graphics)
        {
            if (_visible)
            {
                DrawButton(graphics);
            }
        }

        protected virtual void DrawButton(Graphics graphics)
        {
            // Antialiasing stays set on the shared Graphics, so the subclass icon drawn after this
            // call is smoothed too.
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            if (_enabled)
            {
                // Press wins over hover, and hover wins over selected; hover and selected use the
                // same hover brush, and a disabled button gets no background at all.
                if (_mouseDown)
                    graphics.FillRectangle(_theme.ButtonPressBrush, _bbox);
                else if (_mouseOver && Selectable)
                    graphics.FillRectangle(_theme.ButtonHoverBrush, _bbox);
                else if (Selected && Selectable)
                    graphics.FillRectangle(_theme.ButtonHoverBrush, _bbox);
            }
        }

        public void OnMouseMove(MouseEventArgs e)
        {
            // State changes only while the button is enabled, so a disabled button keeps whatever
            // hover state it had.
            var isOver = _bbox.Contains(e.Location);
            if (isOver != _mouseOver && _enabled)
            {
                _mouseOver = isOver;
                _parentControl.Invalidate(_bbox);
            }
        }

        public void OnMouseUp(MouseEventArgs e)
        {
            // A click needs an earlier press inside the box, but the release may happen anywhere;
            // the press flag is cleared in every case.
            if (_mouseDown && _enabled)
            {
                _mouseOver = _bbox.Contains(e.Location);
                _parentControl.Invalidate(_bbox);
                OnClick();
            }
            _mouseDown = false;
        }

        public void OnMouseDown(MouseEventArgs e)
        {
            // A press is recorded even on a disabled button, but OnMouseUp does not click unless
            // the button is enabled.
            if (_bbox.Contains(e.Location))
            {
                _mouseDown = true;
                _parentControl.Invalidate(_bbox);
            }

        }

        public bool Contains(Point location)
        {
            return _bbox.Contains(location);
        }

        protected virtual bool Selectable => true;

        /// <summary>
        /// Tooltips are anchored at the button's lower-left corner, so they appear just below it.
        /// </summary>
        public Point ToolTipLocation => new Point(_bbox.Left, _bbox.Bottom);

        #endregion Public Methods
    }
}
