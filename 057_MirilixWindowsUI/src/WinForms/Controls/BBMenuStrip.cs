/*
 * Provides a menu strip whose colors, font and renderer come from the shared BBTheme, and it
 * re-applies them each time BBTheme.ThemeChanged fires until the strip is disposed. It paints its
 * items itself. It clears to the parent's back color, tints each selected or pressed visible item,
 * underlines that item in the pressed color, and centers each item's text. Item padding and
 * underline thickness are scaled to DPI, and paint recomputes them when the drawing surface's DPI
 * differs from the last DPI used. As the main strip it routes window messages through
 * FormActivationBase.TopBorderWndProc first.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Utilities.UI;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.UI.WinForms.Controls.Utilities;
using Mirilix.Windows.UI.Utilities;

namespace Mirilix.Windows.UI.WinForms.Controls
{
    public class BBMenuStrip : MenuStrip
    {
        /// <summary>
        /// DPI that the scaled sizes were last computed for; OnPaint compares the surface DPI
        /// against it to detect a change.
        /// </summary>
        private SizeF _currentCalculatedDpi = ExtendedGraphics.CurrentDPI;
        private const int DEFAULT_PRESSED_LINE_THICKNESS = 2;
        private const int DEFAULT_HORZ_PADDING = 11;

        private ITheme _theme;

        private int _pressedLineThickness;
        private int _horzPadding;

        private IContainer components;

        public BBMenuStrip(bool isMainMenuStrip = true)
            : base()
        {
            IsMainMenuStrip = isMainMenuStrip;
            UpdateToCurrentTheme();
            BBTheme.ThemeChanged += OnThemeChanged;
            UpdateSizes(ExtendedGraphics.CurrentDPI);
            // Top and bottom padding are zeroed while the left and right padding are kept.
            this.Padding = new Padding(this.Padding.Left, 0, this.Padding.Right, 0);
        }

        protected override void WndProc(ref Message m)
        {
            if (!IsMainMenuStrip)
            {
                //if we are a child strip then Wndproc as usual
                base.WndProc(ref m);
                return;
            }

            // TopBorderWndProc returning true means it consumed the message, so base processing is
            // skipped in that case only.
            if (!FormActivationBase.TopBorderWndProc(this, ref m))
            {
                //let base handle if Top Border does not return true
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// Only the constructor assigns this, so a strip cannot switch between main and child
        /// behavior after creation.
        /// </summary>
        public bool IsMainMenuStrip { get; private set; }

        private void UpdateToCurrentTheme()
        {
            Theme = BBTheme.Theme;
        }

        private void OnThemeChanged(object sender, EventArgs args)
        {
            UpdateToCurrentTheme();
        }


        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ITheme Theme
        {
            get => _theme;
            set
            {
                // Assigning the same theme again does nothing, which avoids rebuilding the font
                // and renderer needlessly.
                if (!Equals(value, _theme))
                {
                    _theme = value;
                    UpdateColors();
                    Invalidate();
                }
            }
        }

        private void UpdateColors()
        {
            // With a null theme the existing colors, font and renderer stay as they were.
            if (_theme != null)
            {
                // The back color mirrors the parent, or is transparent without one; OnPaint
                // re-checks this because the parent may change later.
                BackColor = Parent?.BackColor ?? Color.Transparent;
                ForeColor = _theme.PrimaryTextColor;
                InteractionTintColor = _theme.ItemTintColor;
                PressedItemColor = _theme.MirilixBlueColor;
                Font = _theme.FontFactory.CreateMenuFont();
                Renderer = new NorraReltripRenderer(_theme);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color InteractionTintColor { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color PressedItemColor { get; set; }
        
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.All)]
        public override Font Font
        {
            get => base.Font;
            set => base.Font = value;
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.All)]
        public new Color BackColor
        {
            get => base.BackColor ;
            set => base.BackColor = value;
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.All)]
        public new Color ForeColor
        {
            get => base.ForeColor;
            set => base.ForeColor = value;
        }

        /// <summary>
        /// Builds a NorraReltripMenuItem and attaches the click handler before returning it; adding
        /// it to Items is left to the caller.
        /// </summary>
        protected ToolStripItem CreateDefaultItem(string text, string imageName, EventHandler onClick)
        {
            var result = new NorraReltripMenuItem(text, imageName);
            result.Click += onClick;
            return result;
        }

        protected override void OnItemAdded(ToolStripItemEventArgs e)
        {
            base.OnItemAdded(e);
            // Padding uses the sizes in effect when the item is added; a later UpdateSizes call
            // does not re-pad items that are already present. The bottom padding reserves room for
            // the pressed underline.
            e.Item.Padding = new Padding(_horzPadding, 0, _horzPadding, _pressedLineThickness);
            if (e.Item is NorraReltripMenuItem bbToolItem)
            {
                // Only NorraReltripMenuItem instances get the strip's theme; other item types keep
                // their own appearance.
                bbToolItem.Theme = Theme;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var screenSizeF = new SizeF(e.Graphics.DpiX, e.Graphics.DpiY);

            // Sizes are recomputed only when either axis differs by more than GraphicsEpsilon, so
            // tiny floating-point differences in DPI are ignored.
            if (Math.Abs(screenSizeF.Width - _currentCalculatedDpi.Width) > ExtendedGraphics.GraphicsEpsilon 
                || Math.Abs(screenSizeF.Height - _currentCalculatedDpi.Height) > ExtendedGraphics.GraphicsEpsilon)
            {
                UpdateSizes(screenSizeF);
            }

            if ((Parent?.BackColor ?? Color.Transparent) != BackColor)
            {
                BackColor = Parent?.BackColor ?? Color.Transparent;
            }
            e.Graphics.Clear(BackColor);

            foreach (ToolStripItem item in Items)
            {
                if (item.Visible)
                {
                    if (item.Selected || item.Pressed)
                    {
                        // Pressed items blend with SelectedOpacity and merely selected items with
                        // HoverOpacity, so the same tint color gives two strengths.
                        using (var highlight = new SolidBrush(
                            ExtendedGraphics.CalculateColorBlend(BackColor, InteractionTintColor,
                                item.Pressed ? _theme.SelectedOpacity : _theme.HoverOpacity)))
                        {
                            e.Graphics.FillRectangle(highlight, item.Bounds);
                        }

                        using (Pen highlightLine = new Pen(PressedItemColor, _pressedLineThickness))
                        {
                            // The underline sits at Bottom - 1 - thickness/2 so the pen stays
                            // inside the item. For example, with thickness 2 and Bottom 30, it is
                            // drawn at y = 28.
                            e.Graphics.DrawLine(highlightLine, item.Bounds.Left, item.Bounds.Bottom - 1 - (_pressedLineThickness / 2),
                                item.Bounds.Right, item.Bounds.Bottom - 1 - (_pressedLineThickness / 2));
                        }
                    }
                    // Text color depends only on the strip's state, not on the item, so every item
                    // is drawn in the same color.
                    var textColor = GetTextColor();
                    var text = GetText(item);

                    TextRenderer.DrawText(e.Graphics, text, Font, item.Bounds, textColor,
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                }
            }
        }

        /// <summary>
        /// Override this to change the drawn text without altering the item's Text.
        /// </summary>
        public virtual string GetText(ToolStripItem pItem)
        {
            return pItem.Text;
        }

        public bool IsActive { get; set; }

        private Color GetTextColor()
        {
            // IsActive defaults to false, so text uses the theme's DisabledColor until a caller
            // sets IsActive to true.
            return IsActive && Enabled ? ForeColor : Theme.DisabledColor;
        }

        private void UpdateSizes(SizeF newDPI)
        {
            // The image scaling size comes from FormsUtil rather than from newDPI.
            ImageScalingSize = FormsUtil.ImageScalingSize;
            // Underline thickness scales with vertical DPI, while padding scales with horizontal
            // DPI.
            _pressedLineThickness = ExtendedGraphics.DPIScaling(DEFAULT_PRESSED_LINE_THICKNESS, newDPI.Height);
            _horzPadding = ExtendedGraphics.DPIScaling(DEFAULT_HORZ_PADDING, newDPI.Width);
            _currentCalculatedDpi = newDPI;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaching from the theme event stops theme changes from reaching a disposed
                // strip.
                BBTheme.ThemeChanged -= OnThemeChanged;
            }
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
