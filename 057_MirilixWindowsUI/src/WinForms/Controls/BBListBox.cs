/*
 * A WinForms list box with a themed, owner-drawn look: a single-line border, plus item colors
 * blended from the theme by each item's selection and hover state. The constructor applies the
 * global theme and switches to OwnerDrawFixed, so items are painted in OnDrawItem through the
 * public static helpers GetItemBackColor and GetItemForeColor. Border width, left text padding and
 * row height start at fixed 96-DPI values. UpdateSizes rescales them when a Font layout pass
 * detects a different screen DPI. ItemHeight reports the scaled row height and ignores
 * assignments.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.UI.Utilities;

namespace Mirilix.Windows.UI.WinForms.Controls
{
    /// <summary>
    /// A list box with the border consistent with the 2017 UIKit.
    /// </summary>
    public class BBListBox : ListBox
    {
        /// <summary>
        /// Base sizes at 96 DPI. UpdateSizes scales from these constants, never from the current
        /// values, so repeated DPI changes do not compound.
        /// </summary>
        private const int DEFAULT_BORDER_WIDTH = 1;
        private const int DEFAULT_ITEM_LEFT_PADDING = 3;
        private const int DEFAULT_ITEM_HEIGHT = 20;

        private ITheme _theme;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Starting at 96 means that on a 96-DPI screen UpdateSizes finds no difference and keeps
        /// the defaults.
        /// </summary>
        private float _currentCalculatedDpi = 96;
        private int _borderWidth = DEFAULT_BORDER_WIDTH;
        private int _itemPadding = DEFAULT_ITEM_LEFT_PADDING;
        private int _itemHeight = DEFAULT_ITEM_HEIGHT;


        /// <summary>
        /// Constructor
        /// </summary>
        public BBListBox()
        {
            UpdateToCurrentTheme();
            InitializeComponent();

            BorderStyle = BorderStyle.FixedSingle;

            // Only the Normal mode is replaced, so a DrawMode already set to OwnerDrawVariable is
            // kept. OwnerDrawFixed routes every row through OnDrawItem at one height.
            if (DrawMode == DrawMode.Normal)
            {
                DrawMode = DrawMode.OwnerDrawFixed;
            }
            // The static event keeps this control reachable until Dispose unsubscribes.
            BBTheme.ThemeChanged += OnThemeChanged;
        }

        /// <summary>
        /// Applies the new global theme when it changes.
        /// </summary>
        private void OnThemeChanged(object sender, EventArgs args)
        {
            UpdateToCurrentTheme();
        }

        /// <summary>
        /// Update to the currently active theme
        /// </summary>
        private void UpdateToCurrentTheme()
        {
            Theme = BBTheme.Theme;
        }

        /// <summary>
        /// Gets/Sets the Theme for the list box
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ITheme Theme
        {
            get { return _theme; }
            set
            {
                // A repeated assignment of the same theme, or of null when there is already none,
                // does nothing.
                if (!object.Equals(value, _theme))
                {
                    _theme = value;
                    UpdateColors();
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Update the control colors based on the theme
        /// </summary>
        private void UpdateColors()
        {
            if (_theme != null)
            {
                this.BackColor = _theme.UIBackgroundColor;
                this.ForeColor = _theme.PrimaryTextColor;
                this.Font = _theme.FontFactory.CreateBodyFont();
            }
        }

        /// <summary>
        /// Gets/Sets the font
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Font Font
        {
            get { return base.Font; }
            set
            {
                base.Font = value;
            }
        }

        /// <summary>
        /// Gets/sets the background color.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                base.BackColor = value;
            }
        }

        /// <summary>
        /// Gets/sets the text color
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color ForeColor
        {
            get { return base.ForeColor; }
            set
            {
                base.ForeColor = value;
            }
        }

        /// <summary>
        /// Picks a blend weight from the flags, in this order: Focus or Selected gives
        /// SelectedOpacity; HotLight alone gives HoverOpacity; selected and HotLight together give
        /// SelectedHoverOpacity. A weight above 0 mixes ItemFocusedColor into UIBackgroundColor; a
        /// weight of 0, as for a plain row, returns the background unchanged. A null theme falls
        /// back to the global BBTheme.Theme.
        /// </summary>
        public static Color GetItemBackColor(DrawItemState pState, ITheme pTheme)
        {
            if (pTheme != null)
            {
                var blend = 0.0;
                if ((((pState & DrawItemState.Focus) == DrawItemState.Focus) || ((pState & DrawItemState.Selected) == DrawItemState.Selected)))
                {
                    blend = pTheme.SelectedOpacity;
                }
                if (((pState & DrawItemState.HotLight) == DrawItemState.HotLight))
                {
                    blend = pTheme.HoverOpacity;
                }
                if ((((pState & DrawItemState.Focus) == DrawItemState.Focus) || ((pState & DrawItemState.Selected) == DrawItemState.Selected))
                            && ((pState & DrawItemState.HotLight) == DrawItemState.HotLight))
                {
                    blend = pTheme.SelectedHoverOpacity;
                }                

                if (blend > 0)
                {
                    return ExtendedGraphics.CalculateColorBlend(pTheme.UIBackgroundColor, pTheme.ItemFocusedColor, blend);
                }

                return pTheme.UIBackgroundColor;
            }

            return BBTheme.Theme.UIBackgroundColor;
        }

        /// <summary>
        /// Only the Disabled flag matters; selection and hover never change the text color. A null
        /// theme falls back to the global theme's primary text color.
        /// </summary>
        public static Color GetItemForeColor(DrawItemState pState, ITheme pTheme)
        {
            if (pTheme != null)
            {
                if ((pState & DrawItemState.Disabled) == DrawItemState.Disabled)
                {
                    return pTheme.DisabledColor;
                }
                else
                {
                    return pTheme.PrimaryTextColor;
                }
            }
            return BBTheme.Theme.PrimaryTextColor;
        }

        /// <summary>
        /// The list's "Custom" entry, when the list offers one (null otherwise).
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object CustomItem { get; set; }

        /// <summary>
        /// The list's "All" entry, when the list offers one (null otherwise).
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object AllItem { get; set; }

        #region Layout

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            // A Font change raises layout with AffectedProperty "Font", and only that case
            // rechecks DPI and rescales the sizes.
            if (levent.AffectedProperty == "Font")
            {
                UpdateSizes();
            }
        }

        #endregion

        #region Painting

        protected override void OnPaint(PaintEventArgs pe)
        {
            //We don't actually want to inherit the BackColor from the Parent.  This is just
            //trying to emulate what most .NET controls are doing.
            if ((this.Parent?.BackColor ?? Color.Transparent) != this.BackColor)
                BackColor = this.Parent?.BackColor ?? Color.Transparent;

            // Clear then paints over whatever the base drew, leaving only the background and the
            // border below.
            base.OnPaint(pe);             
            pe.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            pe.Graphics.Clear(BackColor);

            // A focused list gets the ItemFocusedColor border; otherwise it gets
            // ControlOutlineColor, with the pen widened to the DPI-scaled border width.
            using (Pen p = new Pen(this.Focused ? Theme.ItemFocusedColor : this.Theme.ControlOutlineColor, _borderWidth))
            {
                // Width - 1 and Height - 1 keep the right and bottom edges of the rectangle inside
                // the client area.
                pe.Graphics.DrawRectangle(p, new Rectangle(0, 0, this.ClientSize.Width - 1, this.ClientSize.Height - 1));
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // WinForms can raise DrawItem with Index -1, for example when an empty list has focus.
            // Indexes outside Items are skipped, so nothing is drawn for them.
            if (e.Index >= 0 && e.Index < Items.Count && Items.Count > 0)
            {
                using (SolidBrush b = new SolidBrush(GetItemBackColor(e.State, Theme)))
                {
                    e.Graphics.FillRectangle(b, e.Bounds);
                }

                // The text rectangle starts _itemPadding pixels in and keeps the same right edge.
                // At 96 DPI, bounds X=0, W=200 become X=3, W=197.
                var textBounds = new Rectangle(e.Bounds.X + _itemPadding, e.Bounds.Y, e.Bounds.Width - _itemPadding, e.Bounds.Height);

                Color textColor = GetItemForeColor(e.State, Theme);

                // Items are shown by ToString(), vertically centred, with ellipsis and word break
                // on.
                ExtendedGraphics.DrawText(e.Graphics, Items[e.Index].ToString(), textBounds, Font, textColor,
                    ContentAlignment.MiddleLeft, true, true);
            }
        }

        #endregion

        /// <summary>
        /// The getter returns the DPI-scaled row height. The setter discards every value, including
        /// one the designer assigns, so only UpdateSizes can change the height.
        /// </summary>
        public override int ItemHeight
        {
            get
            {
                return _itemHeight;
            }

            set
            {
                return;
            }
        }

        private void UpdateSizes()
        {
            float newDpi;
            // A temporary Graphics is created only to read the horizontal DPI, and the using block
            // disposes it.
            using (Graphics g = this.CreateGraphics())
            {
                newDpi = g.DpiX;
            }
            // Values are recomputed only when the DPI moves by more than GraphicsEpsilon from the
            // last value they were computed for.
            if (Math.Abs(newDpi - _currentCalculatedDpi) > ExtendedGraphics.GraphicsEpsilon)
            {
                _borderWidth = ExtendedGraphics.DPIScaling(DEFAULT_BORDER_WIDTH, newDpi);
                _itemPadding = ExtendedGraphics.DPIScaling(DEFAULT_ITEM_LEFT_PADDING, newDpi);
                _itemHeight = ExtendedGraphics.DPIScaling(DEFAULT_ITEM_HEIGHT, newDpi);
                // Recorded last, after all three sizes are rescaled for the new DPI.
                _currentCalculatedDpi = newDpi;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Dropping the static subscription lets the list box be collected and stops theme
                // updates after disposal.
                BBTheme.ThemeChanged -= OnThemeChanged;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
    }

    
}
