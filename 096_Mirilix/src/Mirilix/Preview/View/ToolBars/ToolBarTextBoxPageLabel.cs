/*
 * Toolbar element that shows the active page label and the "of total" text, with an optional
 * progress fill painted behind them. Its width is negotiated in two steps: MeasureSize stores a
 * width within the min and max bounds or zero, and UpdateLayout then applies that stored width, so
 * the two must be called in that order. When drawing finds the text too wide, it trims the text
 * and turns on a tooltip carrying the full string. It is not selectable and ignores clicks.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Mirilix.Core.Application.Rendering;

namespace Mirilix.Preview.View.ToolBars
{
    public class ToolBarTextBoxPageLabel : ToolBarButtonBase
    {
        /// <summary>
        /// Width bounds for the negotiated width; _currentWidth starts at the maximum until the
        /// first MeasureSize call.
        /// </summary>
        private readonly int _maxWidth;
        private readonly int _minWidth;

        private int _currentWidth;
        /// <summary>
        /// Set by the last DrawButton call and read by ToolTip.
        /// </summary>
        private bool _showToolTip;
        /// <summary>
        /// Fraction of the width filled by DrawProgress; no range is enforced here.
        /// </summary>
        private float _progress;

        public ToolBarTextBoxPageLabel(Control parentControl, int minWidth, int maxWidth, PreviewTheme theme, PreviewHandlerViewModel previewViewModel)
            : base(parentControl, theme, previewViewModel)
        {
            _maxWidth = maxWidth;
            _minWidth = minWidth;
            _currentWidth = _maxWidth;
            _showToolTip = false;
            _progress = 0f;
        }

        /// <summary>
        /// Position comes from the suggestion but the width from the last MeasureSize; the control
        /// is visible only if its whole box lies inside the container and has nonzero width.
        /// </summary>
        public override Rectangle UpdateLayout(Rectangle suggested, Rectangle container)
        {
            _bbox = suggested;
            _bbox.Width = _currentWidth;
            _visible = container.Contains(_bbox) && _bbox.Width > 0;
            return _bbox;
        }

        public override int MeasureSize(int defaultSize, int availibleSize)
        {
            // With minWidth 60 and maxWidth 200: available 300 gives 200, 120 gives 120, and 50 or
            // 0 gives 0, which hides the control.
            if (availibleSize > _maxWidth)
                _currentWidth = _maxWidth;
            else if (availibleSize > _minWidth)
                _currentWidth = availibleSize;
            else
                _currentWidth = 0;

            return _currentWidth;
        }

        private void DrawProgress(Graphics graphics)
        {
            graphics.SmoothingMode = SmoothingMode.AntiAlias;

            // The background is cleared before the fill; for example, progress 0.25 on a 120-wide
            // box fills 30 pixels from the left.
            graphics.FillRectangle(_theme.ControlBrush, _bbox);

            graphics.FillRectangle(
                _theme.ButtonHoverBrush,
                new RectangleF(_bbox.X, _bbox.Y, _bbox.Width * _progress, _bbox.Height)
                );
        }

        protected override void DrawButton(Graphics graphics)
        {
            DrawProgress(graphics);

            var label = _previewViewModel.PreviewDocumentContext?.ActivePageLabel ?? string.Empty;

            // A non-empty label gets a trailing space to separate it from the total text, and
            // MeasureTrailingSpaces below keeps that space in layout.
            if (!string.IsNullOrEmpty(label))
                label += ' ';

            var totalString =  _previewViewModel.PreviewDocumentContext?.ActivePageOfTotalString ?? string.Empty;

            var labelSize = TextRenderer.MeasureText(label, _parentControl.Font);
            var totalStringSize = TextRenderer.MeasureText(totalString, _parentControl.Font);

            StringFormat stringFormat = StringFormat.GenericDefault;
            stringFormat.FormatFlags =  StringFormatFlags.NoFontFallback | StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
            stringFormat.Trimming = StringTrimming.None;
            stringFormat.Alignment = StringAlignment.Center; 
            stringFormat.LineAlignment = StringAlignment.Center;
            // If the whole text fits, it is drawn centered in one piece and no tooltip is needed.
            if (labelSize.Width + totalStringSize.Width < _currentWidth)
            {
                _showToolTip = false;
                graphics.DrawString(label + totalString, _parentControl.Font, _theme.ButtonIconBrush(_enabled), _bbox, stringFormat);
            }
            else if (_bbox.Width > 0)
            {
                _showToolTip = true;

                // Width left for the label after reserving room for the total string, never below
                // 0.
                var remainingLabelWidth = System.Math.Max( 0, _bbox.Width - totalStringSize.Width );

                // Example: box 120, label 90, total 50: the label gets the first 70 pixels with an
                // ellipsis and the total the last 50. If the total alone is too wide, only the
                // total is drawn, trimmed by character.
                if (totalStringSize.Width < _currentWidth)
                {
                    stringFormat.Trimming = StringTrimming.EllipsisCharacter;
                    graphics.DrawString(label, _parentControl.Font, _theme.ButtonIconBrush(_enabled), new Rectangle(_bbox.X, _bbox.Y, remainingLabelWidth, _bbox.Height), stringFormat);
                }

                stringFormat.Trimming = StringTrimming.Character;
                graphics.DrawString(totalString, _parentControl.Font, _theme.ButtonIconBrush(_enabled), new Rectangle(_bbox.X + System.Math.Max( 0, remainingLabelWidth), _bbox.Y, _bbox.Width - remainingLabelWidth, _bbox.Height), stringFormat);
            }

            stringFormat.Dispose();
        }

        public float Progress
        {
            get => _progress;
            set
            {
                // Only an actual change triggers a repaint, and only the label's box is
                // invalidated.
                if(_progress != value)
                {
                    _progress = value;
                    _parentControl.Invalidate(_bbox);
                }
            }
        }

        protected override bool Selectable => false;

        public override void OnClick()
        {
        }
        /// <summary>
        /// The full text is returned only when the last draw had to trim; otherwise null.
        /// </summary>
        public override string ToolTip 
        {
            get 
            {
                if(_showToolTip)
                {
                    var label = _previewViewModel.PreviewDocumentContext?.ActivePageLabel ?? string.Empty;

                    if(!string.IsNullOrEmpty(label))
                        label += ' ';

                    var totalString =  _previewViewModel.PreviewDocumentContext?.ActivePageOfTotalString ?? string.Empty;

                    return label + totalString;
                }

                return null; 
            } 
        }
    }
}
