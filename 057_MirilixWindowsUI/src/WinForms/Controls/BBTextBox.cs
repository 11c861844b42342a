/*
 * Wraps a borderless TextBox inside a UserControl that paints its own rounded border and fill. The
 * control forwards the inner textbox's mouse, key, focus and text-change events as its own, and
 * passes most properties and methods straight through to it. Colours and font come from the global
 * BBTheme; the control subscribes to ThemeChanged and unsubscribes when disposed. Each paint
 * rescales the corner radius and border width if the DPI changed, then picks a hover or pressed
 * tint for the fill and draws the outline. When the control is disabled, it draws the text itself
 * in the theme's disabled colour, copies the fill into the textbox BackColor, and finally calls
 * AfterPaint. The inner textbox comes from the virtual BuildTextBox, which InitializeComponent
 * calls first, so subclasses can supply a different TextBox type.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Mirilix.Windows.UI.WinForms.Controls.Utilities;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.UI.Utilities;

namespace Mirilix.Windows.UI.WinForms.Controls
{
    public partial class BBTextBox : UserControl, ITransparentBackgroundControl
    {
        #region Constants
        /// <summary>
        /// Unscaled corner radius; UpdateSizes converts it for the screen DPI on paint and stores
        /// the result in _cornerRadius.
        /// </summary>
        private const int DEFAULT_CORNER_RADIUS = 3;
        /// <summary>
        /// Unscaled outline width; UpdateSizes stores the DPI-scaled value in _borderWidth, which
        /// is used for the pen and for the multiline textbox insets.
        /// </summary>
        private const int DEFAULT_BORDER_WIDTH = 1;
        #endregion

        #region Reference Fields
        private int _cornerRadius = DEFAULT_CORNER_RADIUS;
        private Themes.Interfaces.ITheme _theme;
        #endregion

        #region Fields
        private int _borderWidth = DEFAULT_BORDER_WIDTH;
        /// <summary>
        /// Hover and press flags are set by the mouse overrides and read by CalculateFill. _inflate
        /// is passed to the rounded-rectangle drawing on each paint.
        /// </summary>
        private bool _isMouseOver, _isMouseDown, _inflate = true, _selectAllOnFocus = true;
        /// <summary>
        /// If true, will make textbox disable visibility when textbox.Enabled is false.
        /// This fixes a win forms bug that causes the text to stay visible when the control is disabled.
        /// </summary>
        public bool HideTextBoxOnDisabled { get; set; } = true;
        /// <summary>
        /// Zero until the first paint, so the first OnPaint always runs UpdateSizes; afterwards it
        /// holds the DPI the current sizes were computed for.
        /// </summary>
        private float _currentCalculatedDpi;
        /// <summary>
        /// Public delegate field invoked at the very end of OnPaint, after the border, fill and
        /// disabled text have been drawn.
        /// </summary>
        public PaintEventHandler AfterPaint;
        #endregion

        #region Construction/Loading
        public BBTextBox()
        {
            // The whole surface is owner-painted on every hover, press and focus change, so double
            // buffering keeps those repaints from flickering.
            DoubleBuffered = true;
            // Must run before anything that touches _textbox, because this is where BuildTextBox
            // creates it.
            InitializeComponent();

            // Assigning Theme calls UpdateColors, which sets the inner textbox font and colours.
            // It therefore has to come after InitializeComponent and before the height is computed
            // from the textbox.
            UpdateToCurrentTheme();
            InitControls();

            // ThemeChanged is static, so the handler on the next line removes the subscription on
            // dispose. Without it, the global event would keep the control alive and keep calling
            // it.
            BBTheme.ThemeChanged += BBTheme_ThemeChanged;
            Disposed += (sender, args) => { BBTheme.ThemeChanged -= BBTheme_ThemeChanged; };

            // Re-raises the inner textbox's input events as this control's own, so handlers
            // attached to BBTextBox see clicks and keys typed into the textbox.
            _textbox.MouseEnter += _textbox_MouseEnter;
            _textbox.MouseLeave += _textbox_MouseLeave;
            _textbox.MouseDown += _textbox_MouseDown;
            _textbox.MouseUp += _textbox_MouseUp;
            _textbox.KeyDown += _textbox_KeyDown;
            _textbox.KeyPress += _textbox_KeyPress;
            _textbox.KeyUp += _textbox_KeyUp;
            _textbox.TextChanged += _textbox_TextChanged;
            _textbox.MultilineChanged += _textbox_MultilineChanged;
            _textbox.GotFocus += _textBox_GotFocus;
            _textbox.LostFocus += _textBox_LostFocus;
            _textbox.Leave += _textBox_OnLeave;

            // Single-line height is derived from the inner textbox, whose height already reflects
            // the theme font set above.
            Height = DetermineDesiredHeight();

            // Defaults: the border is painted, hover and press tinting is enabled, and the
            // fake-transparent background is refreshed when the parent changes.
            DrawBorder = true;
            CanCalculateFill = true;
            CanUpdateColorsOnParentChanged = true;
        }

        /// <summary>
        /// Initialize the controls with default parameters
        /// </summary>
        private void InitControls()
        {
            // The container gets no native border because OnPaint draws its own rounded outline.
            BorderStyle = BorderStyle.None;
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            // Multiline boxes use normal WinForms scaling. Single-line boxes instead take their
            // height from the textbox and re-center it.
            if (MultiLine)
            {
                base.ScaleControl(factor, specified);
            }
            else
            {
                // Manually scale the BBTextBox container, and use the textbox to determine the entire container's height.
                var scaledBounds = GetScaledBounds(Bounds, factor, specified);
                // The scaled width is kept, but the scaled height is discarded in favour of the
                // height the textbox font needs.
                Size = new Size(scaledBounds.Width, DetermineDesiredHeight());
                // Vertically centers the textbox, rounding up. For example, with a container
                // height of 24 and a textbox height of 13, the result is ceil(11/2) = 6, so an odd
                // leftover pixel goes above the textbox.
                _textbox.Top = (int) Math.Ceiling((Size.Height - _textbox.Height) / 2d);

                // Scales the left margin, truncating. For example, 5 at factor 1.5 becomes 7.
                _textbox.Left = (int) (_textbox.Left * factor.Width);

                // Uses the left margin on both sides. With a width of 652 and a left of 7, the
                // textbox becomes 638 wide.
                _textbox.Width = Width - (_textbox.Left * 2);
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // Keeps a single-line textbox centered and symmetrically inset on every resize;
            // multiline layout is left to anchoring. This runs before base so SizeChanged handlers
            // see the updated layout.
            if (!MultiLine)
            {
                _textbox.Top = (int) Math.Ceiling((Size.Height - _textbox.Height) / 2d);
                _textbox.Width = Width - (_textbox.Left * 2);
            }

            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Sums the textbox height, one 3D border thickness and two fixed-frame thicknesses. For
        /// example, with a textbox height of 13, a 3D border of 2 and a frame of 3, the result is
        /// 13 + 2 + 2·3 = 21.
        /// </summary>
        private int DetermineDesiredHeight()
        {
            var defaultBorderThickness = SystemInformation.Border3DSize.Height; // This is non-zero on some versions on windows with different display scaling.
            var padding = _textbox.Height + defaultBorderThickness; // Textbox's internal padding adds to the padding in the wrapping borders
            padding = 2 * SystemInformation.FixedFrameBorderSize.Height + padding; // Add padding for container borders
            return padding;
        }

        private void _textbox_MultilineChanged(object sender, EventArgs e)
        {
            // This sets selection position to 0 on text box
            // window size resets the scrolling to the top when loading forms.
            // Temporarily show the scrollbar and hiding it prevents it
            TextBox.ScrollBars = ScrollBars.Both;
            // This always leaves ScrollBars at None, whatever was set before. Callers must
            // therefore set ScrollBars after changing MultiLine, or the setting is lost.
            TextBox.ScrollBars = ScrollBars.None;
        }

        private void _textBox_GotFocus(object sender, EventArgs e)
        {
            // Raises this control's GotFocus so listeners on BBTextBox see focus entering the
            // inner textbox.
            OnGotFocus(e);
            if (SelectAllOnFocus)
            {
                // The call is posted through the message queue, so SelectAll runs only after the
                // current focus handling has finished.
                BeginInvoke((Action) (_textbox.SelectAll));
            }

            // Repaints so the outline switches to FocusedBorderColor.
            Invalidate();
        }

        private void _textBox_OnLeave(object sender, EventArgs e)
        {
            // Mirrors Leave onto the container and repaints so the outline returns to the
            // unfocused colour.
            OnLeave(e);
            Invalidate();
        }

        private void _textBox_LostFocus(object sender, EventArgs e)
        {
            // Mirrors LostFocus onto the container; the repaint lets CalculateBorderColor drop the
            // focused colour.
            OnLostFocus(e);
            Invalidate();
        }

        #endregion

        #region Public Members

        /// <summary>
        /// The contained textbox control
        /// </summary>
        public TextBox TextBox => _textbox;

        /// <summary>
        /// Write-only; the stored value is handed to DrawRoundedRectangleWithFill on every paint
        /// and defaults to true.
        /// </summary>
        public bool Inflate
        {
            set => _inflate = value;
        }

        /// <summary>
        /// When true, gaining focus selects the whole text via a deferred SelectAll.
        /// </summary>
        public bool SelectAllOnFocus
        {
            get => _selectAllOnFocus;
            set => _selectAllOnFocus = value;
        }

        #endregion

        #region Proxy Properties

        ///<inheritdoc/>
        public override bool AllowDrop
        {
            // The proxy properties in this region keep no state of their own; each reads and
            // writes the inner textbox, so values set here, including from the designer, land on
            // it.
            get => _textbox.AllowDrop;

            set => _textbox.AllowDrop = value;
        }

        /// <inheritdoc/>
        public bool CanUndo => _textbox.CanUndo;

        /// <inheritdoc/>
        public CharacterCasing CharacterCasing
        {
            get => _textbox.CharacterCasing;

            set => _textbox.CharacterCasing = value;
        }

        /// <inheritdoc/>
        public override bool Focused => _textbox.Focused;

        /// <inheritdoc/>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public char PasswordChar
        {
            get => _textbox.PasswordChar;

            set => _textbox.PasswordChar = value;
        }

        /// <inheritdoc/>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ReadOnly
        {
            get => _textbox.ReadOnly;

            set => _textbox.ReadOnly = value;
        }

        /// <inheritdoc/>
        public string SelectedText
        {
            get => _textbox.SelectedText;

            set => _textbox.SelectedText = value;
        }

        /// <inheritdoc/>
        public int SelectionLength
        {
            get => _textbox.SelectionLength;

            set => _textbox.SelectionLength = value;
        }

        /// <summary>
        /// When false, OnPaint draws neither the outline nor the fill rectangle, but it still
        /// copies the fill colour into the textbox.
        /// </summary>
        public bool DrawBorder { get; set; }

        /// <summary>
        /// When false, CalculateFill ignores hover and press and always returns BackgroundColor.
        /// </summary>
        public bool CanCalculateFill { get; set; }

        /// <summary>
        /// Controls whether OnParentChanged recomputes the fake-transparent background from the new
        /// parent.
        /// </summary>
        public bool CanUpdateColorsOnParentChanged { get; set; }

        /// <inheritdoc/>
        public int SelectionStart
        {
            get => _textbox.SelectionStart;

            set => _textbox.SelectionStart = value;
        }

        /// <inheritdoc/>
        public bool ShortcutsEnabled
        {
            get => _textbox.ShortcutsEnabled;

            set => _textbox.ShortcutsEnabled = value;
        }

        /// <inheritdoc/>
        public string[] Lines
        {
            get => _textbox.Lines;

            set => _textbox.Lines = value;
        }

        /// <inheritdoc/>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public HorizontalAlignment TextAlign
        {
            get => _textbox.TextAlign;

            set => _textbox.TextAlign = value;
        }

        /// <inheritdoc/>
        public int TextLength => _textbox.TextLength;

        /// <inheritdoc/>
        public bool UseSystemPasswordChar
        {
            get => _textbox.UseSystemPasswordChar;

            set => _textbox.UseSystemPasswordChar = value;
        }

        /// <inheritdoc/>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool MultiLine
        {
            get => _textbox.Multiline;

            set
            {
                // Relayout only happens on an actual change, so setting the same value again does
                // not move or resize the textbox.
                if (_textbox.Multiline != value)
                {
                    _textbox.Multiline = value;
                    // Fixes the textbox at (5, 4) and sizes it to fill the container minus both
                    // borders. For example, a 652×23 control with a border of 1 gives 652 − 2 − 5
                    // = 645 wide and 23 − 2 − 4 = 17 high.
                    _textbox.Location = new Point(5, 4);
                    _textbox.Width = Width - (_borderWidth * 2) - _textbox.Left;
                    _textbox.Height = Height - (_borderWidth * 2) - _textbox.Top;
                }
            }
        }

        /// <inheritdoc/>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool WordWrap
        {
            get => _textbox.WordWrap;

            set => _textbox.WordWrap = value;
        }

        /// <inheritdoc/>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public ScrollBars ScrollBars
        {
            get => _textbox.ScrollBars;

            set => _textbox.ScrollBars = value;
        }

        /// <inheritdoc/>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool AcceptsReturn
        {
            get => _textbox.AcceptsReturn;

            set => _textbox.AcceptsReturn = value;
        }

        /// <inheritdoc/>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool AcceptsTab
        {
            get => _textbox.AcceptsTab;

            set => _textbox.AcceptsTab = value;
        }

        /// <inheritdoc/>
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), RefreshProperties(RefreshProperties.All)]
        public override string Text
        {
            get => _textbox.Text;

            set
            {
                // The value goes only to the inner textbox; the container's own base Text is not
                // used.
                _textbox.Text = value;

                // If not enabled, we need to force invalidation for textbox to reflect text change
                if (!Enabled)
                {
                    // When disabled, the inner textbox may be hidden and the text is painted by
                    // this control's OnPaint, so a synchronous Refresh shows the new text.
                    Refresh();
                }
            }
        }

        #endregion

        #region Proxy Methods

        /// <summary>
        /// Append text to the current text of a text box.
        /// </summary>
        public void AppendText(string pText)
        {
            _textbox.AppendText(pText);
        }

        /// <summary>
        /// Clear all text from the text box control.
        /// </summary>
        public void Clear()
        {
            _textbox.Clear();
        }

        /// <summary>
        /// Clear all information about the most recent edit operation from the undo buffer of the text box.
        /// </summary>
        public void ClearUndo()
        {
            _textbox.ClearUndo();
        }

        /// <summary>
        /// Copies the current selection in the text box to the Clipboard.
        /// </summary>
        public void Copy()
        {
            _textbox.Copy();
        }

        /// <summary>
        /// Moves the current selection from the text box to the Clipboard.
        /// </summary>
        public void Cut()
        {
            _textbox.Cut();
        }

        /// <summary>
        /// Specifies that the value of the SelectionLength property is zero so that no characters are selected in the control.
        /// </summary>
        public void DeselectAll()
        {
            _textbox.DeselectAll();
        }

        /// <summary>
        /// Retrieves the character closest to the specified position.
        /// </summary>
        public char GetCharFromPosition(Point pPoint)
        {
            return _textbox.GetCharFromPosition(pPoint);
        }

        /// <summary>
        /// Retrieves the index of the character nearest to the specified location.
        /// </summary>
        public int GetCharIndexFromPosition(Point pPoint)
        {
            return _textbox.GetCharIndexFromPosition(pPoint);
        }

        /// <summary>
        /// Retrieves the character index of the first character of a specific line.
        /// </summary>
        public int GetFirstCharIndexFromLine(int pLine)
        {
            return _textbox.GetFirstCharIndexFromLine(pLine);
        }

        /// <summary>
        /// Retrieves the character index of the first character of the current line.
        /// </summary>
        public int GetFirstCharIndexOfCurrentLine()
        {
            return _textbox.GetFirstCharIndexOfCurrentLine();
        }

        /// <summary>
        /// Retrieves the line number from the specified character position within the text of the text box.
        /// </summary>
        public int GetLineFromCharIndex(int pIndex)
        {
            return _textbox.GetLineFromCharIndex(pIndex);
        }

        /// <summary>
        /// Retrieves relative position of the character location in the text box.
        /// </summary>
        public Point GetPositionFromCharIndex(int pIndex)
        {
            return _textbox.GetPositionFromCharIndex(pIndex);
        }

        /// <summary>
        /// Replaces the current selection in the text box with the contents of the Clipboard.
        /// </summary>
        public void Paste()
        {
            _textbox.Paste();
        }

        /// <summary>
        /// Replaces the current selection in the text box with the specified string.
        /// </summary>
        public void Paste(string pText)
        {
            _textbox.Paste(pText);
        }

        /// <summary>
        /// Scrolls the contents of the text box to the current caret position.
        /// </summary>
        public void ScrollToCaret()
        {
            _textbox.ScrollToCaret();
        }

        /// <summary>
        /// Selects a range of text in the text box.
        /// </summary>
        public void Select(int pFrom, int pLength)
        {
            _textbox.Select(pFrom, pLength);
        }

        /// <summary>
        /// Selects all text in the text box.
        /// </summary>
        public void SelectAll()
        {
            _textbox.SelectAll();
        }

        /// <summary>
        /// Undoes the last edit operation in the text box.
        /// </summary>
        public void Undo()
        {
            _textbox.Undo();
        }

        #endregion

        #region Overridden Proxy Events

        /// <inheritdoc/>
        [Browsable(true)]
        public new event EventHandler TextChanged
        {
            // Subscribers attach to the container's own event, which fires through OnTextChanged
            // whenever the inner textbox text changes.
            add => base.TextChanged += value;

            remove => base.TextChanged -= value;
        }

        private void _textbox_TextChanged(object sender, EventArgs e)
        {
            OnTextChanged(e);
        }

        #endregion

        #region Private Helper Methods

        /// <summary>
        /// Measures the text with textbox-style layout, wrapping if WordWrap is on. It returns true
        /// only when horizontal bars are enabled and the text is wider than the available width.
        /// That width shrinks by one vertical scrollbar when the argument says one is present.
        /// </summary>
        private bool HasHorizontalScrollBar(bool pHasVerticalScrollBar = false)
        {
            if (ScrollBars == ScrollBars.None || ScrollBars == ScrollBars.Vertical)
            {
                return false;
            }

            TextFormatFlags flags = TextFormatFlags.TextBoxControl;

            if (_textbox.WordWrap)
            {
                flags |= TextFormatFlags.WordBreak;
            }

            var width = pHasVerticalScrollBar ? _textbox.Width - SystemInformation.VerticalScrollBarWidth : _textbox.Width;

            Size proposedSize = new Size(width, _textbox.Height);
            Size actualSize = TextRenderer.MeasureText(_textbox.Text, Font, proposedSize, flags);

            if (ScrollBars == ScrollBars.Both || ScrollBars == ScrollBars.Horizontal)
            {
                if (actualSize.Width > width)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Only multiline boxes with vertical bars enabled can qualify. The measured text height is
        /// compared with the textbox height, which shrinks by one horizontal scrollbar height when
        /// the argument says one is present.
        /// </summary>
        private bool HasVerticalScrollBar(bool pHasHorizontalScrollBar = false)
        {
            if (!MultiLine || ScrollBars == ScrollBars.None || ScrollBars == ScrollBars.Horizontal)
            {
                return false;
            }

            TextFormatFlags flags = TextFormatFlags.TextBoxControl;
            if (_textbox.WordWrap)
            {
                flags |= TextFormatFlags.WordBreak;
            }
            // A trailing newline gets a "." appended so the empty last line is counted in the
            // measured height.
            var parseString = _textbox.Text.EndsWith(Environment.NewLine) ? _textbox.Text + "." : _textbox.Text;

            var height = pHasHorizontalScrollBar ? _textbox.Height - SystemInformation.HorizontalScrollBarHeight : _textbox.Height;
            Size proposedSize = new Size(_textbox.Width, height);
            Size actualSize = TextRenderer.MeasureText(parseString, Font, proposedSize, flags);

            if (ScrollBars == ScrollBars.Both || ScrollBars == ScrollBars.Vertical)
            {
                if (actualSize.Height > height)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region Private Event Delegates
        private void _textbox_MouseUp(object sender, MouseEventArgs e)
        {
            OnMouseUp(e);
        }

        private void _textbox_MouseDown(object sender, MouseEventArgs e)
        {
            OnMouseDown(e);
        }

        private void _textbox_MouseLeave(object sender, EventArgs e)
        {
            OnMouseLeave(e);
        }

        private void _textbox_MouseEnter(object sender, EventArgs e)
        {
            OnMouseEnter(e);
        }

        private void _textbox_KeyDown(object sender, KeyEventArgs e)
        {
            OnKeyDown(e);
        }

        private void _textbox_KeyPress(object sender, KeyPressEventArgs e)
        {
            OnKeyPress(e);
        }

        private void _textbox_KeyUp(object sender, KeyEventArgs e)
        {
            OnKeyUp(e);
        }

        #endregion

        #region Theme

        // When global theme is changed update this control to the new theme
        private void UpdateToCurrentTheme()
        {
            // Goes through the Theme setter, so an unchanged theme causes no recolour or repaint.
            Theme = BBTheme.Theme;
        }

        private void BBTheme_ThemeChanged(object sender, object args)
        {
            UpdateToCurrentTheme();
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // Hiding the textbox when disabled leaves DrawDisabledTextbox as the only thing
            // showing the text. Re-enabling makes the textbox visible again.
            if (HideTextBoxOnDisabled)
            {
                this._textbox.Visible = this.Enabled;
            }
        }

        public override RightToLeft RightToLeft
        {
            set
            {
                // Guards the case where the setter runs before InitializeComponent has created the
                // textbox.
                if (_textbox != null)
                {
                    _textbox.RightToLeft = value;
                }
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool Numeric { get; set; }

        /// <summary>
        /// Outline colour used when the control is enabled and unfocused; set by UpdateColors and
        /// hidden from the designer so it is not serialized.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color BorderColor { get; set; }

        /// <summary>
        /// Outline colour used while the textbox has focus.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color FocusedBorderColor { get; set; }

        /// <summary>
        /// Colour blended into the fill on hover and press, using the theme's opacities.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color InteractionTintColor { get; set; }

        /// <summary>
        /// Base fill colour; it is resynced from BackColor after theme and parent changes.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color BackgroundColor { get; set; }

        /// <summary>
        /// Hidden from serialization so the theme-driven colour is not written into designer code.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.All)]
        public override Color BackColor
        {
            get => base.BackColor;
            set => base.BackColor = value;
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.All)]
        public override Color ForeColor
        {
            // Only the inner textbox carries the foreground colour; the container itself keeps the
            // base value.
            get => _textbox.ForeColor;
            set => _textbox.ForeColor = value;
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.All)]
        public override Font Font
        {
            get => base.Font;
            set
            {
                // Both fonts are set: the textbox uses its own for editing, and the disabled-text
                // drawing uses this control's Font.
                base.Font = value;
                _textbox.Font = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ITheme Theme
        {
            get => _theme;

            set
            {
                // Object.Equals skips recolour and repaint when the same theme is assigned again.
                // Assigning null stores it, but UpdateColors then leaves the current colours as
                // they are.
                if (!Object.Equals(value, _theme))
                {
                    _theme = value;
                    UpdateColors();
                    Invalidate();
                }
            }
        }

        private void UpdateColors()
        {
            if (_theme != null)
            {
                BackColor = _theme.UIBackgroundColor;
                // BackgroundColor starts as the theme background, but OnParentChanged or
                // UpdateBackground may later replace it after recomputing BackColor.
                BackgroundColor = BackColor;
                ForeColor = _theme.PrimaryTextColor;
                BorderColor = _theme.ControlOutlineColor;
                FocusedBorderColor = _theme.ItemFocusedColor;
                InteractionTintColor = _theme.ItemFocusedColor;
                // Creates a new body font from the theme's factory on each theme change and
                // applies it to both the container and the textbox through the Font setter.
                Font = _theme.FontFactory.CreateBodyFont();
            }
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);

            if (CanUpdateColorsOnParentChanged)
            {
                // Recomputes BackColor from the parent via the helper, then copies the result into
                // BackgroundColor so the painted fill follows it.
                WinFormsUtilities.UpdateFakeTransparentBackground(this, _theme);
                BackgroundColor = BackColor;
            }
        }

        /// <summary>
        /// Public way to redo the parent-based background outside a parent change, using the same
        /// two steps as OnParentChanged.
        /// </summary>
        public void UpdateBackground()
        {
            WinFormsUtilities.UpdateFakeTransparentBackground(this, _theme);
            BackgroundColor = BackColor;
        }

        #endregion

        #region Painting
        #region Overriden Events
        protected override void OnMouseEnter(EventArgs e)
        {
            // Hover and press flags feed CalculateFill. Multiline boxes never get a tint, so only
            // single-line boxes repaint here.
            _isMouseOver = true;
            base.OnMouseEnter(e);
            if (!MultiLine)
            {
                Invalidate();
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            _isMouseOver = false;
            // Clearing the press flag on leave keeps the pressed tint from sticking when the
            // button is released outside the control.
            _isMouseDown = false;
            base.OnMouseLeave(e);
            if (!MultiLine)
            {
                Invalidate();
            }
        }

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            _isMouseDown = true;
            base.OnMouseDown(mevent);
            if (!MultiLine)
            {
                Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            _isMouseDown = false;
            base.OnMouseUp(mevent);
            if (!MultiLine)
            {
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Rescales sizes only when the DPI differs from the stored value by more than the
            // graphics epsilon, for example when the control first paints or moves to a screen
            // with different scaling.
            if (Math.Abs(e.Graphics.DpiX - _currentCalculatedDpi) > ExtendedGraphics.GraphicsEpsilon) // Check if we need to update our sizes for this screen's scaling
            {
                UpdateSizes(e.Graphics.DpiX);
            }

            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;

            Color fillColor = CalculateFill();

            if (DrawBorder)
            {
                // Both pen and brush are created per paint and disposed by these using blocks.
                using (var outlinePen = new Pen(CalculateBorderColor(), _borderWidth))
                {
                    using (var fillBrush = new SolidBrush(fillColor))
                    {
                        // The outline and fill cover the full client bounds; _inflate is passed
                        // through to the drawing helper.
                        ExtendedGraphics.DrawRoundedRectangleWithFill(e.Graphics, new Rectangle(0, 0, Width, Height),
                            _cornerRadius, outlinePen, fillBrush, _inflate);
                    }
                }
            }

            // Need this for disabled controls to look correct
            if (!Enabled)
            {
                // Draws the text in the disabled colour on top of the fill, because the inner
                // textbox may be hidden while disabled.
                DrawDisabledTextbox(e.Graphics);
            }

            // Assign the TextBox BackColor to Fill to assure that foreground and background color are always the same.
            // If set to Transparent or any other color with Alpha < 255 text gets dithered at its edges.
            if (fillColor != Color.Transparent) // Sanity check, this case should never occur
            {
                _textbox.BackColor = fillColor;
            }

            // Listeners get the same Graphics object after all built-in drawing, so they can paint
            // over it.
            AfterPaint?.Invoke(this, e);
        }

        private void DrawDisabledTextbox(Graphics g)
        {
            if (!MultiLine)
            {
                DrawDisabledSingleLineTextBox(g);
            }
            else
            {
                DrawDisabledMultlLineTextBox(g);
            }
        }

        private void DrawDisabledMultlLineTextBox(Graphics g)
        {
            var verticalScrollbarOffset = 0;
            var horizontalScrollOffset = 0;
            // A vertical bar is only possible in multiline mode; the horizontal check uses only
            // the ScrollBars setting.
            var hasVerticalScrollBar = MultiLine && (ScrollBars == ScrollBars.Both || ScrollBars == ScrollBars.Vertical);
            var hasHorizontalScrollBar = ScrollBars == ScrollBars.Both || ScrollBars == ScrollBars.Horizontal;
            if (hasVerticalScrollBar)
            {
                // The bar width is taken as the difference between the textbox's outer and client
                // widths, so it includes any non-client border.
                verticalScrollbarOffset = _textbox.Width - _textbox.ClientRectangle.Width;
            }

            if (hasHorizontalScrollBar)
            {
                horizontalScrollOffset = _textbox.Height - _textbox.ClientRectangle.Height;
            }

            // With empty text, neither text nor scrollbars are drawn for a disabled multiline box.
            if (_textbox.Text.Length > 0)
            {
                DrawDisabledMultilineText(g);
                DrawDisabledVerticalScrollBar(g, verticalScrollbarOffset);
                DrawDisabledHorizontalScrollBar(g, horizontalScrollOffset);
            }
        }

        private void DrawDisabledMultilineText(Graphics g)
        {
            // Reads Theme.DisabledColor, so a theme must be assigned before this control is
            // painted while disabled.
            var textColor = this.Theme.DisabledColor;
            // Finds the first visible character by probing just inside the textbox's top-left
            // corner.
            var index = _textbox.GetCharIndexFromPosition(new Point(1, 1));

            var position = _textbox.GetPositionFromCharIndex(0);
            // A non-negative X for character 0 means the text is not scrolled left. In that case
            // drawing starts from the first visible character at the textbox top.
            if (position.X >= 0)
            {
                position = _textbox.GetPositionFromCharIndex(index);
                var rect = new Rectangle(_textbox.Left + position.X, _textbox.Top, _textbox.ClientRectangle.Width, _textbox.ClientRectangle.Height);
                var flags = TextFormatFlags.NoPrefix | TextFormatFlags.TextBoxControl | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding;
                if (WordWrap)
                {
                    flags |= TextFormatFlags.WordBreak;
                }
                // Draws from the first visible character onward in the client-sized rectangle,
                // wrapping only when WordWrap is on.
                TextRenderer.DrawText(g, _textbox.Text.Substring(index), this.Font, rect, textColor, flags);
            }
            else
            {
                // If character 0 sits at a negative X, the whole text is drawn offset by that
                // position and clipped to the textbox client area, so the part scrolled out of
                // view is cut off.
                var rect = new Rectangle(_textbox.Left + position.X, _textbox.Top + position.Y, _textbox.ClientRectangle.Width - position.X, _textbox.ClientRectangle.Height - position.Y);
                var original = g.Clip;
                using (var region = new Region(new Rectangle(_textbox.Left, _textbox.Top, _textbox.ClientRectangle.Width, _textbox.ClientRectangle.Height)))
                {
                    g.Clip = region;
                }
                TextRenderer.DrawText(g, _textbox.Text, this.Font, rect, textColor, TextFormatFlags.NoPrefix | TextFormatFlags.TextBoxControl | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding);
                // Restores the caller's clip, then disposes the Region obtained from g.Clip, since
                // each read of that property returns a Region the caller must free.
                g.Clip = original;
                original.Dispose();
            }
        }

        private void DrawDisabledVerticalScrollBar(Graphics g, int verticalScrollbarOffset)
        {
            if (verticalScrollbarOffset > 0)
            {
                // Draws a disabled track over the client height, with 18-pixel-tall disabled arrow
                // buttons at the top and bottom of the textbox.
                ScrollBarRenderer.DrawUpperVerticalTrack(g, new Rectangle(_textbox.Right - verticalScrollbarOffset, _textbox.Top, verticalScrollbarOffset, _textbox.ClientRectangle.Height), System.Windows.Forms.VisualStyles.ScrollBarState.Disabled);
                ScrollBarRenderer.DrawArrowButton(g, new Rectangle(_textbox.Right - verticalScrollbarOffset, _textbox.Top, verticalScrollbarOffset, 18), System.Windows.Forms.VisualStyles.ScrollBarArrowButtonState.UpDisabled);
                ScrollBarRenderer.DrawArrowButton(g, new Rectangle(_textbox.Right - verticalScrollbarOffset, _textbox.Bottom - 18, verticalScrollbarOffset, 18), System.Windows.Forms.VisualStyles.ScrollBarArrowButtonState.DownDisabled);
            }
        }

        private void DrawDisabledHorizontalScrollBar(Graphics g, int horizontalScrollbarOffset)
        {
            if (horizontalScrollbarOffset > 0)
            {
                // Draws a disabled track along the textbox bottom, an 18-pixel left arrow at the
                // left edge, and a 12-pixel right arrow ending at the client area's right edge.
                ScrollBarRenderer.DrawRightHorizontalTrack(g, new Rectangle(_textbox.Left, _textbox.Bottom - horizontalScrollbarOffset, _textbox.Width, horizontalScrollbarOffset), System.Windows.Forms.VisualStyles.ScrollBarState.Disabled);
                ScrollBarRenderer.DrawArrowButton(g, new Rectangle(_textbox.Left, _textbox.Bottom - horizontalScrollbarOffset, 18, horizontalScrollbarOffset), System.Windows.Forms.VisualStyles.ScrollBarArrowButtonState.LeftDisabled);
                ScrollBarRenderer.DrawArrowButton(g, new Rectangle(_textbox.Left + _textbox.ClientRectangle.Right - 12, _textbox.Bottom - horizontalScrollbarOffset, 12, horizontalScrollbarOffset), System.Windows.Forms.VisualStyles.ScrollBarArrowButtonState.RightDisabled);
            }
        }

        private void DrawDisabledSingleLineTextBox(Graphics g)
        {
            if (_textbox.Text.Length > 0)
            {
                var textColor = this.Theme.DisabledColor;
                // Index of the first visible character, probed at the textbox's top-left corner.
                var index = _textbox.GetCharIndexFromPosition(new Point(0, 0));
                var position = _textbox.GetPositionFromCharIndex(index);
                if (position.X > 0 && index > 0)
                {
                    // This happens when the control is scrolled horizontally and the first visible character isn't the first in the text (disabled)
                    // I haven't been able to extract an 'official' offset from the control (doesn't mean there's none) so decrementing the index by 1
                    // results in the exact position for the first character, possibly not entire, but good enough for my purposes
                    index--;
                    position = _textbox.GetPositionFromCharIndex(index);
                }
                // The text rectangle starts at the chosen character's X offset, and the clip on
                // the following lines limits drawing to the textbox bounds.
                var rect = new Rectangle(_textbox.Left + position.X, _textbox.Top, _textbox.Width - position.X, _textbox.Height);
                var original = g.Clip;
                using (var region = new Region(new Rectangle(_textbox.Left, _textbox.Top, _textbox.Width, _textbox.Height)))
                {
                    g.Clip = region;
                }
                // Draws the text from the chosen index onward as a single line in the disabled
                // colour, preserving the clip set above so nothing spills past the textbox.
                TextRenderer.DrawText(g, _textbox.Text.Substring(index), this.Font, rect, textColor, TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.TextBoxControl | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding);
                g.Clip = original;
                original.Dispose();
            }
        }

        private Color CalculateFill()
        {
            if (!CanCalculateFill)
            {
                return BackgroundColor;
            }

            // A press takes precedence over hover. Both are blended from BackgroundColor toward
            // InteractionTintColor, but only in single-line mode and only when a theme is set to
            // supply the opacities.
            if (_isMouseDown && !MultiLine)
            {
                return ExtendedGraphics.CalculateColorBlend(BackgroundColor, InteractionTintColor, Theme.PressedOpacity);
            }

            if (_isMouseOver && !MultiLine)
            {
                return ExtendedGraphics.CalculateColorBlend(BackgroundColor, InteractionTintColor, Theme.HoverOpacity);
            }

            return BackgroundColor;
        }

        private Color CalculateBorderColor()
        {
            // Disabled wins over focus. Focused is overridden to report the inner textbox, so both
            // checks test the same thing.
            if (!Enabled)
            {
                return Theme.DisabledColor;
            }
            if (_textbox.Focused || Focused)
            {
                return FocusedBorderColor;
            }

            return BorderColor;
        }
        #endregion
        #endregion

        #region DPI Scaling

        /// <summary>
        /// Will update child elements to match dpi. Can safely be called when dpi is the same as current settings
        /// </summary>
        /// <param name="pNewDpi">DPI settings</param>
        private void UpdateSizes(float pNewDpi)
        {
            // Stores DPI-scaled copies of the defaults, so repeated calls with the same DPI give
            // the same values.
            _cornerRadius = ExtendedGraphics.DPIScaling(DEFAULT_CORNER_RADIUS, pNewDpi);
            _borderWidth = ExtendedGraphics.DPIScaling(DEFAULT_BORDER_WIDTH, pNewDpi);

            // Only a multiline textbox is resized to fill the container inside the scaled borders;
            // single-line layout is handled by OnSizeChanged and ScaleControl.
            if (MultiLine)
            {
                _textbox.Width = Width - (_borderWidth * 2) - _textbox.Left;
                _textbox.Height = Height - (_borderWidth * 2) - _textbox.Top;

            }
            // Recorded last so OnPaint skips this work until the DPI changes again.
            _currentCalculatedDpi = pNewDpi;
        }

        #endregion

        /// <summary>
        /// InitializeComponent calls this before anything else, from the base constructor. An
        /// override therefore runs before the derived class's constructor body and must not rely on
        /// its fields.
        /// </summary>
        protected virtual TextBox BuildTextBox() // MUST be called before initilzeing all of the components
        {
            return new TextBox(); // Want this to be default textbox, Not a Material Design Textbox.
        }
    }
}
