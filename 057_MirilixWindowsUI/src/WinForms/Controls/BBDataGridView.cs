/*
 * Data grid view styled from the global BBTheme theme, re-themed on BBTheme.ThemeChanged until
 * disposed, with a themed border drawn after the grid paints itself. When CustomCellPainting is
 * set, data cells whose text looks like a URL or a file path and is too wide for the cell are
 * drawn shortened, with EllipsisChars at the start or in the middle according to EllipsisPosition.
 * The shortened text comes from a binary search over how many characters to keep, each candidate
 * measured with TextRenderer. Border width is rescaled whenever the painting DPI changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Mirilix.Core.Utilities;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.UI.Utilities;

namespace Mirilix.Windows.UI.WinForms.Controls
{
    public class BBDataGridView : DataGridView
    {
        private ITheme _theme;
        /// <summary>
        /// DPI the pixel sizes were last scaled for; starting at 96 means a first paint at 96 DPI
        /// keeps the default sizes.
        /// </summary>
        private float _currentCalculatedDpi = 96f;

        // custom paint for showing elided content inside of single line cells
        public bool CustomCellPainting;

        private int _cornerRadius = DEFAULT_CORNER_RADIUS;
        private int _borderWidth = DEFAULT_BORDER_WIDTH;

        private const int DEFAULT_CORNER_RADIUS = 3;
        private const int DEFAULT_BORDER_WIDTH = 1;
        private const float BUFFER_RATIO = .15f;

        public static string EllipsisChars = "...";
        public EllipsisFormat EllipsisPosition = EllipsisFormat.Left;
        public enum EllipsisFormat { Left, Middle }

        public BBDataGridView()
        {
            DoubleBuffered = true;
            
            // set all things that need to be overridden from the default
            AllowUserToResizeRows = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            BorderStyle = BorderStyle.None;
            CellBorderStyle = DataGridViewCellBorderStyle.None;
            ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            // Column header styles such as the back colour set in UpdateColors only take effect
            // with header visual styles turned off.
            EnableHeadersVisualStyles = false;

            UpdateToCurrentTheme();

            //change theme when global theme change
            BBTheme.ThemeChanged += OnGlobalThemeChanged;
        }

        private void OnGlobalThemeChanged(object sender, EventArgs e)
        {
            UpdateToCurrentTheme();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                BBTheme.ThemeChanged -= OnGlobalThemeChanged;
            }
            base.Dispose(disposing);
        }

        private void UpdateToCurrentTheme()
        {
            Theme = BBTheme.Theme;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ITheme Theme
        {
            get => _theme;

            set
            {
                if (!Equals(value, _theme))
                {
                    _theme = value;
                    UpdateColors();
                    Invalidate();
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color BorderColor { get; set; }

        private void UpdateColors()
        {
            if (_theme != null)
            {
                BackColor = _theme.ControlFillColor;
                BackgroundColor = _theme.ControlFillColor;
                ForeColor = _theme.PrimaryTextColor;
                GridColor = _theme.ControlOutlineColor;
                BorderColor = _theme.ControlOutlineColor;
                RowsDefaultCellStyle = new DataGridViewCellStyle
                {
                    BackColor = _theme.UIBackgroundColor,
                    ForeColor = _theme.PrimaryTextColor,
                    Font = _theme.FontFactory.CreateBodyFont(),
                    SelectionBackColor = _theme.ItemFocusedColor,
                };
                // Uses the BackColor assigned a few lines above, so header cells match the control
                // fill colour.
                ColumnHeadersDefaultCellStyle = new DataGridViewCellStyle()
                {
                    BackColor = BackColor,
                };
            }
        }

        protected bool IsFile(string inputString)
        {
            // Text counts as a file only with a slash or backslash, no invalid path characters and
            // a non-empty extension: "C:\docs\a.txt" passes, while "a.txt" and "C:\docs" do not.
            if (string.IsNullOrEmpty(inputString))
            {
                return false;
            }
            if (inputString.Contains(@"/") || inputString.Contains(@"\"))
            {
                try
                {
                    if (inputString.IndexOfAny(Path.GetInvalidPathChars()) != -1)
                    {
                        return false;
                    }
                    if (!string.IsNullOrEmpty(Path.GetExtension(inputString)))
                        return true;
                }
                catch (Exception)
                {
                    // Any exception from the path checks is treated as not a file.
                    return false;
                }
            }
            return false;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Sizes are rescaled only when the painting DPI differs from the last one by more than
            // the epsilon.
            if (Math.Abs(e.Graphics.DpiX - _currentCalculatedDpi) > ExtendedGraphics.GraphicsEpsilon)
            {
                UpdateSizes(e.Graphics.DpiX);
            }

            base.OnPaint(e);
            using (var borderPen = new Pen(BorderColor, _borderWidth))
            {
                // The rectangle is shrunk by the pen width so the right and bottom edges land
                // inside the control.
                e.Graphics.DrawRectangle(borderPen, 0, 0, Width- _borderWidth, Height- _borderWidth);
            }
        }

        /// <summary>
        /// Draws paths and urls in cells in an elided manner
        /// </summary>
        /// <param name="e"></param>
        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            base.OnCellPainting(e);

            if (!CustomCellPainting)
            {
                return;
            }

            //group row has a rowindex -1 and the content is already elided
            if (e.RowIndex < 0)
            {
                return;
            }

            string formattedValue = e.FormattedValue.ToString();
            // The encoded value only decides whether the cell is a URL or file; the text measured
            // and drawn below is the unencoded formatted value.
            formattedValue = WebUtil.BBUrlPathEncode(formattedValue);

            if (WebUtil.IsUrl(formattedValue) || IsFile(formattedValue))
            {
                // The background is painted first; if the text fits, the method returns without
                // setting Handled and the grid paints the cell itself.
                e.PaintBackground(e.CellBounds, true);

                // find width of ellipsed string
                string text = e.FormattedValue.ToString();
                Size fullSize = TextRenderer.MeasureText(e.Graphics, text, e.CellStyle.Font);

                // return if whole string fits
                if (fullSize.Width <= e.CellBounds.Width)
                {
                    return;
                }

                // binary search - round up to include ellipsis length. may exceed string length
                int min = 0, max = text.Length;
                // mid is the step, halved and rounded up each pass, and min the count of
                // characters known to fit; for a 10-character text the steps are 5, 3, 2, 1, and
                // each candidate keeps min + mid characters, skipped when that exceeds the length.
                int mid = max;
                string best = string.Empty;
                while (mid > 1)
                {
                    mid -= mid / 2;
                    int left = min + mid, right = max;
                    if (left <= right)
                    {
                        // include buffer - but don't do more elision
                        if(EllipsisPosition == EllipsisFormat.Middle)
                        {
                            right -= left / 2;
                            // Middle splits the kept count between head and tail: keeping 5 of 10
                            // gives the first 3 characters, the ellipsis and the last 2.
                            left -= left / 2;
                        }
                        else
                        {
                            right -= left;
                            // Left keeps only the tail: keeping 5 of 10 gives the ellipsis and the
                            // last 5 characters.
                            left = 0;
                        }
                        string s = text.Substring(0, left) + EllipsisChars + text.Substring(right);
                        fullSize = TextRenderer.MeasureText(e.Graphics, s, e.CellStyle.Font);
                        if (fullSize.Width <= e.CellBounds.Width)
                        {
                            // A fitting candidate raises the kept count before the next, smaller
                            // step is added; a failing one leaves min unchanged so a shorter
                            // candidate is tried.
                            min += mid;
                            best = s;
                        }
                    }
                }
                if (min == 0)
                {
                    // Not even the first candidate fitted, so only the ellipsis is drawn.
                    best = EllipsisChars;
                }
                var flags = TextFormatFlags.VerticalCenter;
                
                TextRenderer.DrawText(e.Graphics, best, e.CellStyle.Font, e.CellBounds, e.CellStyle.ForeColor, flags);
                // Handled stops the grid from painting the full text over the shortened one.
                e.Handled = true;
            }
        }

        private void UpdateSizes(float pNewDpi)
        {
            // Both sizes are rescaled from their defaults and the DPI is recorded, so OnPaint
            // rescales again only after another DPI change.
            _cornerRadius = ExtendedGraphics.DPIScaling(DEFAULT_CORNER_RADIUS, pNewDpi);
            _borderWidth = ExtendedGraphics.DPIScaling(DEFAULT_BORDER_WIDTH, pNewDpi);
            _currentCalculatedDpi = pNewDpi;
        }
    }
}
