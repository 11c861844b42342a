/*
 * Combines an editable text box laid over a drop-down list combo, so the user can either type free
 * text or pick an item from the list. Typing clears the list selection, and picking an item copies
 * its text into the box; each handler detaches the other while it updates, so the two never feed
 * back into each other. Every paint lays the text box out inside the drop-down, rescales border
 * width and corner radius when the Graphics DPI changes, and copies the parent's back color. The
 * global theme flows through the Theme setter into both children, and a bound Command drives
 * Enabled through CanExecute until Dispose detaches both handlers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using System.Windows.Input;
using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.UI.Utilities;

namespace Mirilix.Windows.UI.WinForms.Controls
{
    /// <summary>
    /// Wrapped with a editable textbox to allow a "non-dropdownlist" combobox
    /// </summary>
    public class BBDropDownEditable : UserControl, ITransparentBackgroundControl
    {
        /// <summary>
        /// Reference DPI for the default sizes below; UpdateSizes passes it to
        /// ExtendedGraphics.DPIScaling along with the DPI reported by the paint Graphics.
        /// </summary>
        private const float DEFAULT_DPI = 96.0f;
        private const int DEFAULT_CORNER_RADIUS = 3;
        private const int DEFAULT_BORDER_WIDTH = 1;
        /// <summary>
        /// Applied to all four sides of Margin on every layout pass, which replaces the designer's
        /// Padding(2, 2, 0, 2).
        /// </summary>
        private const int DEFAULT_MARGIN = 3;

        /// <summary>
        /// the dpi based on the height of the control. This simulates Revu's "strange" behavior when a control does not start at a screen resolution's multiple.
        /// This is basically the scale factor applied to the height of the control regardless if the control's width/height matches the dpi's expectation
        /// </summary>
        private float _currentCalculatedDpi = DEFAULT_DPI;

        private ITheme _theme;
        /// <summary>
        /// Both values start unscaled and are recomputed only by UpdateSizes; layout uses them to
        /// inset the drop-down and text box and to reserve space beside the arrow.
        /// </summary>
        private int _cornerRadius = DEFAULT_CORNER_RADIUS;
        private int _borderWidth = DEFAULT_BORDER_WIDTH;
        /// <summary>
        /// Kept so that its CanExecuteChanged handler can be removed when the command is replaced
        /// or the control is disposed.
        /// </summary>
        private ICommand _command;

        public BBDropDownEditable()
        {
            // Must run first, because the theme and event wiring below dereference bbTextBox and
            // bbDropDown.
            InitializeComponent();
            UpdateToCurrentTheme();

            BBTheme.ThemeChanged += BBTheme_ThemeChanged;
            bbTextBox.TextChanged += TextboxTextChanged;
            bbTextBox.KeyDown += TextBox_KeyDown;
            bbTextBox.KeyPress += TextBox_KeyPress;
            bbTextBox.KeyUp += TextBox_KeyUp;
            bbTextBox.GotFocus += TextBox_GotFocus;
            bbTextBox.LostFocus += TextBox_LostFocus;
            bbTextBox.Inflate = false;

            // Re-raised with this control as sender, so subscribers see the composite control
            // rather than the inner combo.
            bbDropDown.DropDownClosed += (sender, args) => DropDownClosed?.Invoke(this, args);
            bbDropDown.SelectionChangeCommitted += (sender, args) => SelectionChangeCommitted?.Invoke(this, args);
            bbDropDown.DrawItem += BbDropDownOnDrawItem;
            bbDropDown.TextUpdate += BbDropDownOnTextUpdate;
            bbDropDown.ShowSelectedItem = false;
        }

        public BBDropDown DropDown => bbDropDown;

        /// <summary>
        /// Unlike DropDownClosed, this forwards the inner drop-down as sender.
        /// </summary>
        private void BbDropDownOnTextUpdate(object o, EventArgs eventArgs)
        {
            TextUpdate?.Invoke(o, eventArgs);
        }

        private void BbDropDownOnDrawItem(object o, DrawItemEventArgs drawItemEventArgs)
        {
            DrawItem?.Invoke(o, drawItemEventArgs);
        }

        public event DrawItemEventHandler DrawItem;
        public event EventHandler TextUpdate;
        public event EventHandler DropDownClosed;
        /// <summary>
        /// Raised both when a list item is picked and when typing clears an existing selection.
        /// </summary>
        public event EventHandler SelectedIndexChanged;
        public event EventHandler SelectionChangeCommitted;

        #region BBDropDown Command Stuff

        /// <summary>
        /// Read only when CanExecute is evaluated; changing it does not refresh Enabled until
        /// CanExecuteChanged fires or Command is reassigned.
        /// </summary>
        public object CommandParameter { get; set; }

        [Bindable(BindableSupport.No, BindingDirection.OneWay)]
        public ICommand Command
        {
            get { return _command; }

            set
            {
                // Reassigning the same command does nothing, so its handler is never attached
                // twice.
                if (!Equals(value, _command))
                {
                    if (_command != null)
                    {
                        _command.CanExecuteChanged -= _command_CanExecuteChanged;
                    }

                    _command = value;

                    if (_command != null)
                    {
                        _command.CanExecuteChanged += _command_CanExecuteChanged;
                        Enabled = _command.CanExecute(CommandParameter);
                    }
                    else
                    {
                        // With no command bound, the control is always re-enabled.
                        Enabled = true;
                    }
                }
            }
        }

        private void _command_CanExecuteChanged(object sender, EventArgs e)
        {
            Enabled = _command.CanExecute(CommandParameter);
        }

        #endregion

        #region Passthrough Calls
        /// <summary>
        /// Read-only here; -1 means no item is selected, and selection is set through SelectedItem.
        /// </summary>
        public int SelectedIndex
        {
            get => bbDropDown.SelectedIndex;
        }

        public bool FormattingEnabled
        {
            get => bbDropDown.FormattingEnabled;
            set => bbDropDown.FormattingEnabled = value;
        }

        public int SelectionStart
        {
            get => bbTextBox.SelectionStart;
            set => bbTextBox.SelectionStart = value;
        }

        /// <summary>
        /// this is a custom implementation. This is so everytime the textbox value changes, the dropdown value deselects
        /// </summary>
        [Browsable(true)]
        public new event EventHandler TextChanged
        {
            // Forwards to the base event, which OnTextChanged in TextboxTextChanged raises after
            // the selection has been cleared.
            add => base.TextChanged += value;
            remove => base.TextChanged -= value;
        }

        private void TextboxTextChanged(object sender, EventArgs e)
        {
            // Captured before clearing: if index 2 was selected, the selection becomes null and
            // SelectedIndexChanged fires once; if it was already -1, no event fires.
            var controlDirty = SelectedIndex;
            try
            {
                // Detached so that clearing the selection doesn't run
                // bbDropDown_SelectedIndexChanged, which would overwrite the typed text with the
                // drop-down's text; the finally block reattaches it even if a subscriber throws.
                bbDropDown.SelectedIndexChanged -= bbDropDown_SelectedIndexChanged;
                bbDropDown.SelectedItem = null;
                if (controlDirty != -1)
                {
                    SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
                }
            }
            finally
            {
                bbDropDown.SelectedIndexChanged += bbDropDown_SelectedIndexChanged;
            }

            OnTextChanged(e);
        }

        /// <summary>
        /// The key handlers re-raise the text box's keyboard events as this control's own.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            OnKeyDown(e);
        }

        private void TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            OnKeyPress(e);
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            OnKeyUp(e);
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            // A new parent changes what the fake transparent background must match, so it is
            // recomputed here.
            WinFormsUtilities.UpdateFakeTransparentBackground(this, _theme);
        }

        /// <summary>
        /// Updates the parent back color
        /// </summary>
        public void UpdateBackground()
        {
            // Public so callers can refresh the background when the parent's color changes without
            // a reparent.
            WinFormsUtilities.UpdateFakeTransparentBackground(this, _theme);
        }

        private void UpdateToCurrentTheme()
        {
            Theme = BBTheme.Theme;
        }

        private void BBTheme_ThemeChanged(object sender, EventArgs args)
        {
            UpdateToCurrentTheme();
        }

        /// <summary>
        /// Exposes the drop-down's own collection; it is hidden from designer serialization.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ComboBox.ObjectCollection Items => bbDropDown.Items;
        #endregion

        #region LookAndFeel

        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor
        {
            get => base.BackColor;
            set => base.BackColor = value;
        }

        /// <summary>
        /// BorderColor
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color BorderColor
        {
            // The getter reads the text box, but the Theme setter later makes the text box border
            // transparent, so after a theme change this returns that transparent color until a
            // focus event sets it again.
            get => bbTextBox.BorderColor;
            set
            {
                bbDropDown.BorderColor = value;
                bbTextBox.BorderColor = value;
                bbDropDown.Invalidate();
                bbTextBox.Invalidate();
            }
        }

        /// <summary>
        /// Focused BorderColor
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color FocusedBorderColor { get; set; }

        /// <summary>
        /// Selected Item
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object SelectedItem
        {
            get
            {
                return bbDropDown.SelectedItem;
            }
            set
            {
                bbDropDown.SelectedItem = value;
            }
        }

        /// <summary>
        /// Text of Item
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [RefreshProperties(RefreshProperties.All)]
        public override string Text
        {
            get => bbTextBox.Text;
            set => bbTextBox.Text = value;
        }

        /// <summary>
        /// Custom Font (<see cref="IFontFactory.CreateBodyFont"/>)
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Font Font
        {
            get => base.Font;
            set => base.Font = value;
        }

        /// <summary>
        /// Exposes the current theme used for rendering. This is not equivalent
        /// to the control's Parent background color.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ITheme Theme
        {
            get => _theme;
            set
            {
                // Reassigning the current theme is a no-op. Assigning null while a theme is set
                // throws on the next line, because FontFactory is read from the new value.
                if (!Equals(value, _theme))
                {
                    _theme = value;
                    Font = _theme.FontFactory.CreateBodyFont();
                    // Runs before the children receive the theme, so the child theme assignment
                    // and the transparent text box border set after it take precedence over colors
                    // set here.
                    UpdateColors();

                    bbDropDown.Theme = value;
                    bbTextBox.Theme = value;

                    // REV-50493
                    bbTextBox.FocusedBorderColor = bbTextBox.BorderColor = Color.FromArgb(0, Color.Transparent);

                    // Repaints so the layout pass picks up size changes from the new font.
                    Invalidate();
                }
            }
        }
        #endregion

        #region Painting

        private void UpdateColors()
        {
            // Without a theme nothing changes; the back color copies the parent's, or Transparent
            // when there is no parent.
            if (_theme != null)
            {
                BackColor = this.Parent?.BackColor ?? Color.Transparent;
                BorderColor = _theme.ControlOutlineColor;
                FocusedBorderColor = _theme.ItemFocusedColor;
            }
        }

        /// <summary>
        /// uses the current mouse states and themes to derive the correct border color of the control
        /// </summary>
        /// <returns></returns>
        private Color GetBorderColor()
        {
            // Disabled wins over focus, and focus on this control or either child wins over the
            // normal outline.
            if (Enabled == false)
            {
                return Theme.DisabledColor;
            }
            if (Focused || bbDropDown.Focused || bbTextBox.Focused)
            {
                return FocusedBorderColor;
            }

            return BorderColor;
        }

        /// <summary>
        /// each ctrl is relative to the macro, which Revu deems "dpi" is, which is based off of height
        /// updates the sizes, margins, and locations of the combobox and textbox on their specific multiplied dpi levels
        /// </summary>
        /// <param name="pGraphics"></param>
        private void UpdateSizesAndPositions(Graphics pGraphics)
        {
            // Sizes are rescaled only when the DPI differs by more than the epsilon, so at the
            // default 96 DPI the first paint keeps the defaults.
            if (Math.Abs(pGraphics.DpiX - _currentCalculatedDpi) > ExtendedGraphics.GraphicsEpsilon)
            {
                UpdateSizes(pGraphics.DpiX);
            }

            var resizeMargin = new Padding(DEFAULT_MARGIN, DEFAULT_MARGIN, DEFAULT_MARGIN, DEFAULT_MARGIN);
            if (Margin != resizeMargin)
            {
                Margin = resizeMargin;
            }

            // The drop-down is inset by one border width, for example (1, 1) at 96 DPI.
            var dropDownLoc = new Point(_borderWidth, _borderWidth);
            // Inside a NorraReltrip the drop-down is centered vertically: with a parent 31 high
            // and a drop-down 23 high, Y = (31 - 23) / 2 = 4.
            if (Parent is NorraReltrip toolStrip)
            {
                // Y location should always be centered vertically in parent container for ToolStrip.
                dropDownLoc.Y = (toolStrip.Height - bbDropDown.Height) / 2;

                // this is for the case of an edit field of width too large for the toolbar causing a scroll -
                // causes the edit field to be drawn off center vertically. Force its location to reset on each paint
                Location = new Point(Location.X, 0);
            }

            // A border width of 0 skips repositioning, leaving the drop-down at its designer
            // location.
            if (bbDropDown.Location != dropDownLoc && dropDownLoc.X > 0)
            {
                bbDropDown.Location = dropDownLoc;
            }
            // Symmetric inset: a width of 146 with a border width of 1 gives 144. A non-positive
            // result is ignored.
            var newDropWidth = Width - dropDownLoc.X * 2;
            if (bbDropDown.Width != newDropWidth && newDropWidth > 0)
            {
                bbDropDown.Width = newDropWidth;
                bbDropDown.Invalidate();
            }

            // The text box sits two border widths inside the drop-down, so a drop-down at (1, 1)
            // puts it at (3, 3).
            var tbLoc = new Point(bbDropDown.Location.X + 2 * _borderWidth, bbDropDown.Location.Y + 2 * _borderWidth);
            if (bbTextBox.Location != tbLoc)
            {
                bbTextBox.Location = tbLoc;
            }

            var bufferWidth = bbDropDown.TextBufferSize + bbDropDown.ArrowSize + _cornerRadius;
            // Reserves the arrow, the text buffer and the corner radius. With a drop-down width of
            // 144, buffer B, tbLoc.X of 3 and a border width of 1, the width is 144 - B - 3 + 1 =
            // 142 - B.
            var newTxtWidth = bbDropDown.Width - bufferWidth - tbLoc.X + _borderWidth;
            // BBDropDownEditable width may have been configured prior to its theme assignment,
            // thus the textbox width will be miscalculated before a theme assginment occurs.
            // We need to guard against the miscalculation changing the desired width of BBDropDownEditable.
            if (bbTextBox.Width != newTxtWidth && newTxtWidth > 0)
            {
                bbTextBox.Width = newTxtWidth;
            }

            // Two border widths are removed at the top and two at the bottom: a drop-down height
            // of 23 gives 19.
            var newTxtHeight = bbDropDown.Height - (4 * _borderWidth);
            if (bbTextBox.Height != newTxtHeight && newTxtHeight > 0)
            {
                bbTextBox.Height = newTxtHeight;
            }
        }

        /// <summary>
        /// Layout runs on every paint, so it follows the DPI of the Graphics actually painting.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            UpdateSizesAndPositions(e.Graphics);
            // Assigning only on a mismatch avoids setting BackColor on every paint.
            if ((Parent?.BackColor ?? Color.Transparent) != BackColor)
            {
                BackColor = Parent?.BackColor ?? Color.Transparent;
            }
        }

        private void UpdateSizes(float pNewDpi)
        {
            _cornerRadius = ExtendedGraphics.DPIScaling(DEFAULT_CORNER_RADIUS, DEFAULT_DPI, pNewDpi);
            _borderWidth = ExtendedGraphics.DPIScaling(DEFAULT_BORDER_WIDTH, DEFAULT_DPI, pNewDpi);
            // Stored so the next paint compares against this DPI and doesn't rescale again.
            _currentCalculatedDpi = pNewDpi;
        }
        #endregion

        #region Event Handling

        private void bbDropDown_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Detached because copying the item text would otherwise raise TextboxTextChanged,
            // which would clear the selection just made.
            bbTextBox.TextChanged -= TextboxTextChanged;
            try
            {
                bbTextBox.Text = bbDropDown.Text;
                // Forwarded with the inner drop-down as sender, while the typing path raises this
                // event with this control as sender.
                SelectedIndexChanged?.Invoke(sender, e);
            }
            finally
            {
                bbTextBox.TextChanged += TextboxTextChanged;
            }
        }

        public override bool Focused
        {
            // Reflects only the children, which are the controls that actually take focus.
            get => bbTextBox.Focused || bbDropDown.Focused;
        }

        private void childControls_AfterPaint(object sender, PaintEventArgs e)
        {
            // A repaint of either child invalidates the container, so its own paint re-runs the
            // layout and background sync.
            Invalidate();
        }

        /// <summary>
        /// suppressed mouseleave on textbox for better highlighting.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bbTextBox_MouseEnter(object sender, EventArgs e)
        {
            // Entering the text box, which covers most of the drop-down, tells the drop-down the
            // mouse has left, so it drops its hover state.
            bbDropDown.DoMouseLeave(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Hooked at load rather than in the constructor.
            bbTextBox.AfterPaint += childControls_AfterPaint;
            bbDropDown.AfterPaint += childControls_AfterPaint;
        }

        private void TextBox_GotFocus(object sender, EventArgs e)
        {
            // Pushes the color to both children through the BorderColor setter; LostFocus restores
            // the theme outline, so it needs _theme to be set.
            BorderColor = FocusedBorderColor;
        }

        private void TextBox_LostFocus(object sender, EventArgs e)
        {
            BorderColor = _theme.ControlOutlineColor;
        }

        #endregion

        #region boilerplate
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The text box is added to Controls first, which places it above the drop-down in the
        /// z-order, so it covers the combo's text area.
        /// </summary>
        private BBDropDown bbDropDown;
        private BBTextBox bbTextBox;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // BBTheme.ThemeChanged is a static event that would otherwise keep this control
                // reachable after disposal.
                BBTheme.ThemeChanged -= BBTheme_ThemeChanged;
                if (_command != null)
                {
                    _command.CanExecuteChanged -= _command_CanExecuteChanged;
                }
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.bbTextBox = new Mirilix.Windows.UI.WinForms.Controls.BBTextBox();
            this.bbDropDown = new Mirilix.Windows.UI.WinForms.Controls.BBDropDown();
            this.SuspendLayout();
            // 
            // bbTextBox
            // 
            this.bbTextBox.AcceptsReturn = false;
            this.bbTextBox.AcceptsTab = false;
            this.bbTextBox.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.bbTextBox.Location = new System.Drawing.Point(2, 2);
            this.bbTextBox.Margin = new System.Windows.Forms.Padding(0);
            this.bbTextBox.MultiLine = false;
            this.bbTextBox.Name = "bbTextBox";
            this.bbTextBox.PasswordChar = '\0';
            this.bbTextBox.ReadOnly = false;
            this.bbTextBox.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.bbTextBox.SelectedText = "";
            this.bbTextBox.SelectionLength = 0;
            this.bbTextBox.SelectionStart = 0;
            this.bbTextBox.ShortcutsEnabled = true;
            this.bbTextBox.Size = new System.Drawing.Size(125, 23);
            this.bbTextBox.TabIndex = 2;
            this.bbTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.bbTextBox.UseSystemPasswordChar = false;
            this.bbTextBox.WordWrap = true;
            this.bbTextBox.MouseEnter += new System.EventHandler(this.bbTextBox_MouseEnter);
            // 
            // bbDropDown
            // 
            this.bbDropDown.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.bbDropDown.Command = null;
            this.bbDropDown.CommandParameter = null;
            this.bbDropDown.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.bbDropDown.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.bbDropDown.FormattingEnabled = true;
            this.bbDropDown.ItemsSource = null;
            this.bbDropDown.Location = new System.Drawing.Point(2, 2);
            this.bbDropDown.Margin = new System.Windows.Forms.Padding(0);
            this.bbDropDown.Name = "bbDropDown";
            this.bbDropDown.Size = new System.Drawing.Size(140, 23);
            this.bbDropDown.TabIndex = 1;
            this.bbDropDown.TabStop = false;
            this.bbDropDown.SelectedIndexChanged += new System.EventHandler(this.bbDropDown_SelectedIndexChanged);
            this.bbDropDown.DrawsSeparator = true;
            // 
            // BBDropDownEditable
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.bbTextBox);
            this.Controls.Add(this.bbDropDown);
            this.Margin = new System.Windows.Forms.Padding(2, 2, 0, 2);
            this.Name = "BBDropDownEditable";
            this.Size = new System.Drawing.Size(146, 26);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }
}
