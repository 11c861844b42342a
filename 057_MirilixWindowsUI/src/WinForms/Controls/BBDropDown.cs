using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Input;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.UI.Utilities.Interop;
using Mirilix.Windows.UI.WinForms.Controls.Utilities.DropDown;
using Mirilix.Windows.UI.Themes.Interfaces;

namespace Mirilix.Windows.UI.WinForms.Controls
{
    /// <summary>
    /// Represents a Mirilix branded drop down control.
    /// </summary>
    public class BBDropDown : ComboBox
    {
        //==========================================================================
        #region 1 Commands

        /// <summary>
        /// Gets or sets the command to apply to the control.
        /// </summary>
        [Bindable(BindableSupport.No, BindingDirection.OneWay)]
        public ICommand Command
        {
            get
            {
                return _command;
            }

            set
            {
                // Equal commands are ignored so the CanExecuteChanged handler is never attached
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
                        // Enabled follows the command's CanExecute with the current parameter;
                        // removing the command re-enables the control.
                        Enabled = _command.CanExecute(CommandParameter);
                    }
                    else
                    {
                        Enabled = true;
                    }
                }
            }
        }

        private void _command_CanExecuteChanged(object sender, EventArgs e)
        {
            // A later change to CommandParameter is not re-evaluated until the command raises this
            // event.
            Enabled = _command.CanExecute(CommandParameter);
        }

        protected override void OnSelectionChangeCommitted(EventArgs e)
        {
            base.OnSelectionChangeCommitted(e);
            // The command runs only on user-committed selection, not on selection set from code.
            this.Command?.Execute(this.CommandParameter);
            // The bound SelectedItem is pushed to its source right away instead of waiting for
            // validation.
            this.DataBindings["SelectedItem"]?.WriteValue();
        }

        #endregion //Commands
        //==========================================================================

        //==========================================================================
        #region Data Members

        private const int DEFAULT_TEXT_BUFFER = 4;
        private const int DEFAULT_CORNER_RADIUS = 3;
        private const int DEFAULT_BORDER_WIDTH = 1;
        private const int DEFAULT_ARROW_SIZE = 8;

        private IList _itemsSource;
        private BindingList<object> _bindingList = new BindingList<object>();
        private ICommand _command;
        private ITheme _theme;
        private bool _isMouseOver = false;
        private bool _isMouseDown = false;
        private int _selectedIndex = -1;
        private float _currentCalculatedDpi = 96f;
        private int _cornerRadius = DEFAULT_CORNER_RADIUS;
        private int _borderWidth = DEFAULT_BORDER_WIDTH;
        #endregion //Data Members
        //==========================================================================}
        //==========================================================================
        #region Constructors

        /// <summary>
        /// Constructs the combo box control.
        /// </summary>
        public BBDropDown()
        {
            // UserPaint lets OnPaint draw the closed control; double buffering avoids flicker from
            // the frequent invalidations.
            this.SetStyle(ControlStyles.DoubleBuffer | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);

            // The theme is applied before the drop-down styles are set so colours and font are in
            // place for the first paint.
            UpdateToCurrentTheme();
            InitializeComponent();
            InitControls();

            // This static subscription is removed on disposal.
            BBTheme.ThemeChanged += BBTheme_ThemeChanged;

            _dropDownBorderTimer = new Timer();
            _dropDownBorderTimer.Interval = 1;
            _dropDownBorderTimer.Tick += PaintDropDownBorder;

            DrawsSeparator = false;
            // The check mark image is taken from the theme at construction and does not follow
            // later theme changes.
            CheckMark = _theme.Images.CheckMark;
        }


        #endregion //Constructors
        //==========================================================================}
        //==========================================================================
        #region Initialization Methods

        /// <summary>
        /// Initializes the controls.
        /// </summary>
        private void InitControls()
        {
            // Owner drawing and a non-editable list are required for OnDrawItem and OnPaint to
            // render the control.
            DrawMode = DrawMode.OwnerDrawFixed;
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        #endregion //Initialization Methods
        //==========================================================================}
        //==========================================================================
        #region Copied over from CustomComboBox

        //==========================================================================
        #region Accessor Methods

        /// <summary>
        /// Gets or sets the source for the items of the combo box.
        /// </summary>
        [Bindable(BindableSupport.No, BindingDirection.OneWay)]
        public IList ItemsSource
        {
            get
            {
                return _itemsSource;
            }
            set
            {
                // The old collection's handler is detached before switching so changes to it no
                // longer reach this list.
                if (!Equals(value, _itemsSource))
                {
                    if (_itemsSource is INotifyCollectionChanged)
                    {
                        ((INotifyCollectionChanged)_itemsSource).CollectionChanged -= BBComboBox_CollectionChanged;
                    }

                    _itemsSource = value;
                    // Setting null keeps the previous items shown; only the change subscription is
                    // dropped.
                    if (_itemsSource != null)
                    {
                        LoadItems();
                    }

                    if (_itemsSource is INotifyCollectionChanged)
                    {
                        ((INotifyCollectionChanged)_itemsSource).CollectionChanged += BBComboBox_CollectionChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Loads the items from the data source.
        /// </summary>
        private void LoadItems()
        {
            var bindingList = new BindingList<object>();

            foreach (object o in _itemsSource)
            {
                bindingList.Add(o);
            }

            // A fresh list is built and then bound, so the data source is replaced in one step
            // rather than item by item.
            _bindingList = bindingList;
            DataSource = _bindingList;
        }

        private void BBComboBox_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    for (int i = 0; i < e.NewItems.Count; i++)
                    {
                        // Added items are inserted at the source's reported positions, keeping
                        // both lists in the same order.
                        _bindingList.Insert(e.NewStartingIndex + i, e.NewItems[i]);
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (object o in e.OldItems)
                    {
                        // Removal is by value, so with duplicate items the first equal entry goes,
                        // which may not be the one removed from the source.
                        _bindingList.Remove(o);
                    }

                    break;
                case NotifyCollectionChangedAction.Replace:
                    // Only the first new item is applied on Replace; multi-item replacements are
                    // not mirrored fully.
                    _bindingList[e.OldStartingIndex] = e.NewItems[0];
                    break;
                case NotifyCollectionChangedAction.Move:
                    // The moved item is read before removal, since the index no longer points at
                    // it afterwards.
                    object item = Items[e.OldStartingIndex];
                    _bindingList.RemoveAt(e.OldStartingIndex);
                    _bindingList.Insert(e.NewStartingIndex, item);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    LoadItems();
                    break;
            }
        }

        /// <summary>
        /// Gets or sets an object that will be passed to the command's can execute function and execute function.
        /// </summary>
        public object CommandParameter
        {
            get;
            set;
        }

        #endregion //Accessor Methods
        //==========================================================================

        #endregion //Copied over from CustomComboBox
        //==========================================================================}
        //==========================================================================
        #region Theme Methods

        /// <summary>
        /// Gets the current theme and updates the control to match.
        /// </summary>
        private void UpdateToCurrentTheme()
        {
            Theme = BBTheme.Theme;
        }

        private void BBTheme_ThemeChanged(object sender, EventArgs args)
        {
            UpdateToCurrentTheme();
        }

        /// <summary>
        /// Gets or sets the theme of the control.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ITheme Theme
        {
            get { return _theme; }
            set
            {
                if (!Equals(value, _theme))
                {
                    _theme = value;
                    UpdateColors();
                    this.Invalidate();
                }
            }
        }

        private void UpdateColors()
        {
            if (_theme != null)
            {
                // The control takes the parent's background to blend in; without a parent it falls
                // back to transparent.
                BackColor = Parent?.BackColor ?? Color.Transparent;
                DropDownBackgroundColor = _theme.UIForegroundColor;
                DropDownBorderColor = _theme.RecessedUIColor;
                BackgroundColor = _theme.UIBackgroundColor;
                ForeColor = _theme.PrimaryTextColor;
                BorderColor = _theme.ControlOutlineColor;
                FocusedBorderColor = _theme.ItemFocusedColor;
                InteractionTintColor = _theme.ItemFocusedColor;
                Font  = _theme.FontFactory.CreateBodyFont();
            }
        }

        #endregion //Theme Methods
        //==========================================================================}
        //==========================================================================
        #region Properties

        /// <summary>
        /// Gets or sets whether a separator is rendered between the drop down arrow and the selected item.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DrawsSeparator
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets whether the selected item should by rendered to the drop down.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowSelectedItem
        {
            get;
            set;
        } = true;

        /// <summary>
        /// Gets how much space there is between text elements of the control.
        /// </summary>
        public int TextBufferSize
        {
            get;
            private set;
        } = DEFAULT_TEXT_BUFFER;

        /// <summary>
        /// Gets how big the drop down arrow is.
        /// </summary>
        public int ArrowSize
        {
            get;
            private set;
        } = DEFAULT_ARROW_SIZE;

        /// <summary>
        /// Gets or sets the DrawMode of the control.
        /// </summary>
        /// <remarks>Must be set to <see cref="System.Windows.Forms.DrawMode.OwnerDrawFixed"/></remarks>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new DrawMode DrawMode
        {
            get { return base.DrawMode; }
            set { base.DrawMode = value; }
        }

        /// <summary>
        /// sets the DropDownStyle of the control.
        /// </summary>
        /// <remarks>Must be set to <see cref="System.Windows.Forms.ComboBoxStyle.DropDownList"/></remarks>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new ComboBoxStyle DropDownStyle
        {
            get { return base.DropDownStyle; }
            set { base.DropDownStyle = value; }
        }

        /// <summary>
        /// Gets or sets the font used to draw the control.
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), RefreshProperties(RefreshProperties.All)]
        public override Font Font
        {
            get { return base.Font; }
            set { base.Font = value; }
        }

        /// <summary>
        /// Gets or sets the background color of the control.
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), RefreshProperties(RefreshProperties.All)]
        public override Color BackColor
        {
            get { return base.BackColor; }
            set { base.BackColor = value; }
        }

        /// <summary>
        /// Gets or sets the text color of the control.
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), RefreshProperties(RefreshProperties.All)]
        public override Color ForeColor
        {
            get { return base.ForeColor; }
            set { base.ForeColor = value; }
        }

        /// <summary>
        /// Gets or sets the background color of the selected item.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color BackgroundColor
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the background color of the drop down.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color DropDownBackgroundColor
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the border color of the control.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color BorderColor
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the border color of the control when it has the mouse's focus.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color FocusedBorderColor
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the border color of the drop down when the control is expanded.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color DropDownBorderColor
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the color to tint all interaction responses.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color InteractionTintColor
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the renderer of the selected drop down item.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IDropDownItemRenderer SelectedItemRenderer
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the renderer of the items in the drop down list.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IDropDownItemRenderer DropDownItemRenderer
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the cached selected index.
        /// </summary>
        /// <remarks>
        /// WARNING!!! Only set this if you calling
        /// this.PerformSelectedIndexChanged or
        /// directly assigning to base.SelectedIndex
        /// when calling base.BeginUpdate()/
        /// base.EndUpdate()
        /// 
        /// See MS_BUG 1512706
        /// </remarks>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int CachedSelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
            set
            {
                _selectedIndex = value;
            }
        }
        
        public Image CheckMark { get; set; }

        #endregion //Properties
        //==========================================================================}

        //==========================================================================
        #region Event Handlers

        /// <summary>
        /// Called when the drop down is closed.
        /// </summary>
        /// <param name="e">The event args for the event.</param>
        protected override void OnDropDownClosed(EventArgs e)
        {
            _isMouseDown = false;
            // Hover state is reset from the real cursor position, since no leave event arrives
            // while the list is open.
            _isMouseOver = ClientRectangle.Contains(PointToClient(MousePosition));
            base.OnDropDownClosed(e);

            Refresh();
        }

        /// <summary>
        /// Called when the control receives focus.
        /// </summary>
        /// <param name="e">The event args for the event.</param>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Refresh();
        }

        /// <summary>
        /// Called when the selected index of the control is changed.
        /// </summary>
        /// <param name="e">The event args for the event.</param>
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            // The index is cached before the base call so handlers and the redraw see the new
            // value.
            _selectedIndex = SelectedIndex;
            base.OnSelectedIndexChanged(e);

            Invalidate();
        }

        /// <summary>
        /// Called when the mouse moves within the control.
        /// </summary>
        /// <param name="e">The event args for the event.</param>
        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Invalidation happens only on the first move, avoiding a repaint on every mouse move.
            if (!_isMouseOver)
            {
                _isMouseOver = true;
                Invalidate();
            }
        }

        /// <summary>
        /// Called when the mouse enters the control.
        /// </summary>
        /// <param name="e">The event args for the event.</param>
        protected override void OnMouseEnter(EventArgs e)
        {
            _isMouseOver = true;
            base.OnMouseEnter(e);
            Invalidate();
        }
        
        /// <summary>
        /// For keyboard operation, since moving from a combobox to a dropdown with a keyboard will not always fire the OnMouseLeave event.
        /// </summary>
        /// <param name="e"></param>
        public void DoMouseLeave(EventArgs e)
        {
            _isMouseOver = false;
            _isMouseDown = false;

            // ToolStrip relies on this to fire to close
            base.OnMouseLeave(e);
            Invalidate();
        }

        /// <summary>
        /// Called when the mouse leaves the control.
        /// </summary>
        /// <param name="e">The event args for the event.</param>
        protected override void OnMouseLeave(EventArgs e)
        {
            DoMouseLeave(e);
        }

        /// <summary>
        /// Called when the mouse is depressed on the control.
        /// </summary>
        /// <param name="mevent">The mouse event args for the event.</param>
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs mevent)
        {
            _isMouseDown = true;
            base.OnMouseDown(mevent);
            Invalidate();
        }

        /// <summary>
        /// Called when the mouse is released on the control.
        /// </summary>
        /// <param name="mevent">The mouse event args for the event.</param>
        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs mevent)
        {
            _isMouseDown = false;
            base.OnMouseUp(mevent);
            Invalidate();
        }

        /// <summary>
        /// Called to paint the control.
        /// </summary>
        /// <param name="e">The event args for the event.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Sizes are recomputed only when the paint surface DPI differs from the last one used,
            // so moving to another monitor rescales the drawing.
            if (Math.Abs(e.Graphics.DpiX - _currentCalculatedDpi) > ExtendedGraphics.GraphicsEpsilon)
            {
                UpdateSizes(e.Graphics.DpiX);
            }

            var backColor = Parent?.BackColor ?? Color.Transparent;

            // The parent's colour is checked on each paint because it can change after the theme
            // was applied.
            if (backColor != BackColor)
            {
                BackColor = Parent?.BackColor ?? Color.Transparent;
            }

            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            // A translucent parent colour would leave old pixels showing through, so an opaque
            // theme colour is used to clear instead.
            e.Graphics.Clear(BackColor.A == 255 ? BackColor : _theme.UIBackgroundColor);

            Color fillColor = GetFillColor();
            Color borderColor = GetBorderColor();


            using (var brush = new SolidBrush(fillColor))
            using (var borderPen = new Pen(borderColor, _borderWidth))
            {
                e.Graphics.DrawRoundedRectangleWithFill(new Rectangle(0, 0, Width, Height),
                    _cornerRadius, borderPen, brush, true);

                if (DrawsSeparator)
                {
                    DrawSeparator(e.Graphics, borderPen);
                }

                DrawArrow(e.Graphics);

                if (ShowSelectedItem)
                {
                    DrawSelectedItem(e.Graphics);
                }
            }

            // AfterPaint runs after all built-in drawing so subscribers draw on top of the
            // control.
            AfterPaint?.Invoke(this, e);
        }

        /// <summary>
        /// Called to render an Items' content
        /// </summary>
        /// <param name="e">The event args for the event.</param>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Owner drawing only applies while the list is open; the closed control is painted
            // entirely in OnPaint.
            if (DroppedDown)
            {
                using (var invertedBrush = new SolidBrush(DropDownBackgroundColor))
                {
                    if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                    {
                        invertedBrush.Color = DropDownBackgroundColor.CalculateColorBlend(InteractionTintColor, Theme.HoverOpacity);
                    }

                    // Fill background
                    e.Graphics.FillRectangle(invertedBrush, e.Bounds);

                    // Draw CheckMark
                    if (e.Index != -1 && e.Index == _selectedIndex)
                    {
                        e.Graphics.DrawImage(this.CheckMark, e.Bounds.X, e.Bounds.Y, e.Bounds.Height,
                            e.Bounds.Height);
                    }

                    IDropDownItemRenderer renderer = DropDownItemRenderer ?? DefaultDropDownItemRenderer.Renderer;
                    // Text starts past a square the height of the row plus the buffer; with a 20
                    // pixel row and buffer 4 it starts 24 pixels in.
                    Rectangle usableBounds = new Rectangle(
                        e.Bounds.X + e.Bounds.Height + TextBufferSize,
                        e.Bounds.Y,
                        e.Bounds.Width - e.Bounds.Height - TextBufferSize,
                        e.Bounds.Height);

                    object item = null;
                    if (e.Index >= 0)
                    {
                        item = Items[e.Index];
                        // With a DisplayMember set, the renderer receives the display text instead
                        // of the bound object.
                        if (!string.IsNullOrEmpty(DisplayMember))
                        {
                            item = GetItemText(Items[e.Index]);
                        }
                    }
                    
                    renderer.DrawItem(e.Graphics, usableBounds, Font, ForeColor, invertedBrush, item);
                }
            }
            base.OnDrawItem(e);
        }

        /// <summary>
        /// Renders the control's drop down arrow.
        /// </summary>
        /// <param name="g">The graphics object used for rendering.</param>
        private void DrawArrow(Graphics g)
        {
            // The arrow tip sits a third of its size below the vertical centre, which keeps it
            // visually centred.
            int cornerY = Height / 2 + ArrowSize / 3;
            int cornerX = TextBufferSize + ArrowSize / 2;

            ExtendedGraphics.DrawTriangleArrow(g, ForeColor, TriangleDirectionEnu.Down, new Point(Width - cornerX, cornerY), FormsUtil.ScaleUIHiRes(4));
        }

        /// <summary>
        /// Renders the control's separator between the arrow and drop down box.
        /// </summary>
        /// <param name="g">The graphics object used for rendering.</param>
        /// <param name="pen">The pen to render the separator with.</param>
        private void DrawSeparator(Graphics g, Pen pen)
        {
            // The separator sits left of the arrow area; with buffer 4, arrow 8 and radius 3 it is
            // 15 pixels from the right edge.
            int x = TextBufferSize + ArrowSize + _cornerRadius;
            g.DrawLine(pen, Width - x, _borderWidth, Width - x,  Height);
        }

        /// <summary>
        /// Renders the control's selected item.
        /// </summary>
        /// <param name="g">The graphics object used for rendering.</param>
        private void DrawSelectedItem(Graphics g)
        {
            // The selected item area leaves room on the right for the arrow plus two buffers.
            int offset = ArrowSize + TextBufferSize * 2;
            Rectangle itemBackground = new Rectangle(TextBufferSize, 0, Width - TextBufferSize - offset, Height);
            IDropDownItemRenderer renderer = SelectedItemRenderer ?? DefaultDropDownItemRenderer.Renderer;
            var textColor = this.GetTextColor();

            object item = SelectedItem;
            if (!string.IsNullOrEmpty(DisplayMember))
            {
                item = GetItemText(SelectedItem);
            }

            using (SolidBrush brush = new SolidBrush(BackgroundColor))
            {
                renderer.DrawItem(g, itemBackground, Font, textColor, brush, item);
            }
        }

        #endregion //Event Handlers
        //==========================================================================}
        //==========================================================================
        #region Helpers

        /// <summary>
        /// Gets the color to use when rendering text.
        /// </summary>
        /// <returns>The Color to use for rendering text.</returns>
        private Color GetTextColor()
        {
            if (!Enabled)
            {
                return Theme.DisabledColor;
            }

            return this.ForeColor;
        }

        /// <summary>
        /// Gets the fill color to use when rendering the control.
        /// </summary>
        /// <returns>The Color to use for rendering the fill color.</returns>
        private Color GetFillColor()
        {
            // Pressed takes precedence over hover, so a held button shows the stronger tint.
            if (_isMouseDown)
            {
                return BackColor.CalculateColorBlend(InteractionTintColor, Theme.PressedOpacity);
            }

            if (_isMouseOver)
            {
                return BackColor.CalculateColorBlend(InteractionTintColor, Theme.HoverOpacity);
            }

            return BackColor;
        }

        /// <summary>
        /// Gets the border color to use when rendering the control.
        /// </summary>
        /// <returns>The Color to use for rendering the border.</returns>
        private Color GetBorderColor()
        {
            // A disabled state wins over focus so a focused disabled control still shows the
            // disabled border.
            if (!Enabled)
            {
                return Theme.DisabledColor;
            }

            if (Focused)
            {
                return FocusedBorderColor;
            }

            return BorderColor;
        }

        #endregion //Helpers
        //==========================================================================
        #region Sizing Controls

        private void UpdateSizes(float pNewDpi)
        {
            TextBufferSize = ExtendedGraphics.DPIScaling(DEFAULT_TEXT_BUFFER, pNewDpi);
            _cornerRadius = ExtendedGraphics.DPIScaling(DEFAULT_CORNER_RADIUS, pNewDpi);
            _borderWidth = ExtendedGraphics.DPIScaling(DEFAULT_BORDER_WIDTH, pNewDpi);
            ArrowSize = ExtendedGraphics.DPIScaling(DEFAULT_ARROW_SIZE, pNewDpi);

            // The DPI is stored last, so the check in OnPaint sees the new value only after all
            // sizes are updated.
            _currentCalculatedDpi = pNewDpi;
        }

        #endregion
        //==========================================================================
        #region DropDown Border Drawing
        /// <summary>
        /// Creates the component container.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Used to track when the combox box is done painting the item list.
        /// If the control is focused and had the system color, it'll redraw the list box with the correct border.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_CTLCOLORLISTBOX)
            {
                // The base handler must run first so Windows paints the list colours before the
                // border is drawn over them.
                base.WndProc(ref m);
                DrawBorder(m.LParam);
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// Draw the border of the associated list.
        /// </summary>
        /// <param name="handle">handle of the item list to draw</param>
        public void DrawBorder(IntPtr handle)
        {
            // Get the size of the List control
            var controlRect = GetControlRect(handle);

            // Get the DC for the client area of the list
            var hdc = User32.GetWindowDC(handle);

            // Exclude the client area out of the paint area.
            ExcludeClientArea(controlRect, hdc);

            //Set the Color of the border
            Color borderColor = DropDownBorderColor;

            //  Width
            int width = 1;

            // Create a pen and select it into the DC
            IntPtr pen = Gdi32.CreatePen(Gdi32.PenStyles.PS_SOLID, width, RGB(borderColor.R, borderColor.G, borderColor.B));
            // The old pen is kept so it can be selected back before the new pen is deleted; a GDI
            // object cannot be deleted while selected.
            IntPtr old = Gdi32.SelectObject(hdc, pen);

            // Do the drawing.
            Gdi32.Rectangle(hdc, controlRect.Left, controlRect.Top, controlRect.Right, controlRect.Bottom);

            // Reselect the pen out
            Gdi32.SelectObject(hdc, old);

            // Delete the pen
            Gdi32.DeleteObject(pen);

            // Release the dc
            User32.ReleaseDC(handle, hdc);

            // Need to refocus the list, as drawing messages cause us to lose focus.
            User32.SetFocus(handle);
        }

        /// <summary>
        /// Get the rectangle of the listbox of a combo box control.
        /// </summary>
        /// <param name="handle">The handle to the listbox of the combo.</param>
        /// <returns>The rectangle of the window.</returns>
        private User32.RECT GetControlRect(IntPtr handle)
        {
            // Get the rect of the window.
            User32.GetWindowRect(handle, out User32.RECT rect);

            // The window rectangle is in screen coordinates; this turns it into window-relative
            // bounds, for example Left 300 and Right 420 give 0 and 120.
            rect.Right -= rect.Left;
            rect.Bottom -= rect.Top;
            rect.Top = rect.Left = 0;
            return rect;
        }

        /// <summary>
        /// Exclude the client area from the painting region.
        /// </summary>
        /// <param name="controlRect">The rectangle of the control.</param>
        /// <param name="deviceContext">The client dc of the control.</param>
        private void ExcludeClientArea(User32.RECT controlRect, IntPtr deviceContext)
        {
            // Exclude the content of the control from the total painting rectangle
            User32.RECT contentRect = controlRect;

            // Shrink the hollow rect by one pixel to make sure the border is 
            // anti-aliased and not crisp.
            contentRect.Left++;
            // Shrinking by one pixel on each side leaves a one pixel frame outside the clip, which
            // is the only area the rectangle can paint.
            contentRect.Top++;
            contentRect.Right--;
            contentRect.Bottom--;

            // Exclude the client area... we are painting over it.
            Gdi32.ExcludeClipRect(deviceContext, contentRect.Left, contentRect.Top, contentRect.Right, contentRect.Bottom);
        }


        /// <summary>
        /// Starts the timer that paints the border of the drop down list.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        protected override void OnDropDown(EventArgs e)
        {
            base.OnDropDown(e);

            // See description of the timer
            _dropDownBorderTimer.Start();
        }

        /// <summary>
        /// Paint the border of the drop down and stop the timer.
        /// </summary>
        /// <param name="sender">The object sending the request.</param>
        /// <param name="e">The arguments sent from the event.</param>
        private void PaintDropDownBorder(object sender, EventArgs e)
        {
            // Do the drawing
            if (DroppedDown)
            {
                // The timer stops only once the list is shown, so it keeps ticking every
                // millisecond until the drop-down is open.
                _dropDownBorderTimer.Stop();
                // If the list handle cannot be found, the message carries a zero handle and the
                // border is drawn against that.
                Message m = GetControlListBoxMessage(Handle);
                // The synthetic message goes through WndProc so the same border path runs as for a
                // real list colour message.
                WndProc(ref m);
            }
        }

        /// <summary>
        /// Create the message to paint the drop list.
        /// </summary>
        /// <param name="handle">The combo.</param>
        /// <returns>The drawing message.</returns>
        public Message GetControlListBoxMessage(IntPtr handle)
        {
            return new Message
            {
                HWnd = handle,
                LParam = GetListHandle(handle),
                WParam = IntPtr.Zero,
                Msg = WM_CTLCOLORLISTBOX,
                Result = IntPtr.Zero
            };
        }

        /// <summary>
        /// Get the list associated with a combo.
        /// </summary>
        /// <param name="handle">The handle to the combo box.</param>
        /// <returns>If there is an associated list, returns a valid handle to a window, otherwise returns nullptr.</returns>
        public IntPtr GetListHandle(IntPtr handle)
        {
            var comboInfo = new User32.COMBOBOXINFO();
            // GetComboBoxInfo rejects the structure unless cbSize holds its marshalled size.
            comboInfo.cbSize = Marshal.SizeOf(comboInfo);

            if (!User32.GetComboBoxInfo(handle, ref comboInfo))
            {
                return IntPtr.Zero;
            }

            return comboInfo.hwndList;
        }

        /// <summary>
        /// Make a win32 style color.
        /// </summary>
        /// <param name="R">Red</param>
        /// <param name="G">Green</param>
        /// <param name="B">Blue</param>
        /// <returns>An integer representing a window's color item.</returns>
        public static int RGB(int R, int G, int B)
        {
            // GDI colours are packed with red in the low byte, so red 255, green 0, blue 0 gives
            // 0x0000FF.
            return (R) | (G << 8) | (B << 16);
        }
        #endregion//#region DropDown Border Drawing

        protected override void Dispose(bool disposing)
        {
            // The components container is created once in InitializeComponent and disposed only on
            // explicit disposal.
            if (disposing)
            {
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

        public PaintEventHandler AfterPaint;

        #region External Data Members
        /// <summary>
        /// System Message indicating we are drawing the child list of the combo.
        /// </summary>
        private const int WM_CTLCOLORLISTBOX = 0x0134;

        /// <summary>
        /// Timer used to paint the border of the list.
        /// </summary>
        /// <remarks>
        /// The owner of the combo box's list is Windows.
        /// Therefore, we don't receive the OnDrawItem messages
        /// until after the list displays. to get around it, QT
        /// uses a timer, allows the list to display, get dropped
        /// then draws the filled rectangle.
        /// </remarks>
        private readonly Timer _dropDownBorderTimer;
        #endregion //External Data Members
        private System.ComponentModel.IContainer components = null;
    }
}
