using System;
using System.Windows.Forms;
using System.Drawing;
using Mirilix.Utilities.Interop;
using Mirilix.Core.Utilities.Interop;

namespace Mirilix.Utilities.GUI
{
    /// <summary>
    /// A combobox that displays its items with more height than the standard combobox.
    /// </summary>
    public class ComboBoxTallItems : ComboBox
    {
        private Control _parent;
        private BitmapOverlay _hackControl;
        private int _itemSizeFactor;
        private DropDownWindowHook _closeUpHandle;

        /// <summary>
        /// Initializes a new instance of the <see cref="ComboBoxTallItems"/> class.
        /// </summary>
        public ComboBoxTallItems()
            : base()
        {
            _parent = null;
            _hackControl = new BitmapOverlay();
            _itemSizeFactor = 1;
            _closeUpHandle = null;

            this.ParentChanged += this.HandleParentChanged;
            this.DropDown += this.DrawNativeControl;
            this.DropDownClosed += this.RemoveNativeControl;
            this.MeasureItem += this.DoMeasureItem;
            this.HandleCreated += this.OnHandleCreated;
        }

        /// <summary>
        /// When the handle gets created attach a hook to it
        /// so the drop down list can be shifted.
        /// </summary>
        private void OnHandleCreated(object sender, EventArgs e)
        {
            // Hooks this box's own handle so its messages reach DropDownWindowHook.WndProc. A new
            // hook is made each time the handle is created.
            this._closeUpHandle = new DropDownWindowHook();
            this._closeUpHandle.Attach(this);
        }

        /// <summary>
        /// Gets or sets a number to multiply the size of the items by.
        /// </summary>
        public int ItemSizeFactor
        {
            get { return _itemSizeFactor; }
            set { _itemSizeFactor = value; }
        }

        /// <summary>
        /// Handles the parent changed event.
        /// </summary>
        private void HandleParentChanged(object sender, EventArgs e)
        {
            _parent = this.Parent;
        }

        /// <summary>
        /// Handles the drop down event.
        /// </summary>
        private void DrawNativeControl(object sender, EventArgs e)
        {
            // Snapshot of the parent, shown in an overlay while the list is open, so the
            // surroundings keep their look while this box moves and its items grow.
            User32.RECT windowBounds = new User32.RECT();
            User32.GetWindowRect(_parent.Handle, ref windowBounds);
            Point clientOrigin = _parent.PointToScreen(Point.Empty);
            Rectangle clientArea = new Rectangle(clientOrigin.X - windowBounds.left, clientOrigin.Y - windowBounds.top, _parent.ClientSize.Width, _parent.ClientSize.Height);

            Bitmap bmp;
            using (Bitmap full = new Bitmap(_parent.Width, _parent.Height))
            {
                _parent.DrawToBitmap(full, new Rectangle(0, 0, _parent.Width, _parent.Height));
                bmp = full.Clone(clientArea, full.PixelFormat);
            }

            _hackControl.SetBitmap(bmp);
            _hackControl.Bounds = _parent.ClientRectangle;
            // The overlay covers the parent's client area and is raised above the other children.
            _parent.Controls.Add(_hackControl);
            _hackControl.BringToFront();

            // The box moves up by one unshrunk item height before the height is multiplied. With
            // ItemHeight 15 and factor 3 it moves up 15 and items become 45 tall.
            var point = this.Location;
            point.Y = point.Y - ItemHeight;
            this.Location = point;

            ItemHeight *= _itemSizeFactor;
        }

        /// <summary>
        /// Handles the drop down closed event.
        /// </summary>
        private void RemoveNativeControl(object sender, EventArgs e)
        {
            _parent.Controls.Remove(_hackControl);
            // Dividing before moving means the downward shift uses the restored height. 45 / 3
            // gives 15, so the box moves down 15 and returns to where it was before opening.
            ItemHeight /= _itemSizeFactor;

            var point = this.Location;
            point.Y = point.Y + ItemHeight;
            this.Location = point;
        }

        /// <summary>
        /// Releases the overlay together with this box.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && _hackControl != null)
            {
                _hackControl.Dispose();
                _hackControl = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Handles the measuring of an item.
        /// </summary>
        private void DoMeasureItem(object sender, MeasureItemEventArgs e)
        {
            // The current ItemHeight is used, so items measured while the list is open get the
            // enlarged height.
            e.ItemWidth = this.DropDownWidth;
            e.ItemHeight = this.ItemHeight;
        }

        /// <summary>
        /// A class that draws the foundation for the drop down.
        /// </summary>
        private class BitmapOverlay : UserControl
        {
            private Bitmap _background;

            /// <summary>
            /// Initializes a new instance of the <see cref="BitmapOverlay"/> class.
            /// </summary>
            public BitmapOverlay()
                : base()
            {
                _background = null;
                // Double buffering avoids flicker when the snapshot is repainted.
                this.DoubleBuffered = true;
            }

            /// <summary>
            /// Releases the background bitmap.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing && _background != null)
                {
                    _background.Dispose();
                    _background = null;
                }

                base.Dispose(disposing);
            }

            /// <summary>
            /// Handles the paint event.
            /// </summary>
            protected override void OnPaint(PaintEventArgs e)
            {
                e.Graphics.DrawImageUnscaled(_background, Point.Empty);
            }

            /// <summary>
            /// Sets the background.
            /// </summary>
            internal void SetBitmap(Bitmap background)
            {
                // Each drop down brings a new bitmap, so the previous one is disposed here.
                if (_background != null)
                {
                    _background.Dispose();
                    _background = null;
                }

                _background = background;
                this.Refresh();
            }
        }

        /// <summary>
        /// A native window wrapper for shifting the drop down screen.
        /// </summary>
        private class DropDownWindowHook : NativeWindow
        {
            private ComboBox _box;

            /// <summary>
            /// Initializes a new instance of the <see cref="DropDownWindowHook"/> class.
            /// </summary>
            public DropDownWindowHook()
                : base()
            {
            }

            /// <summary>
            /// Overrides the window procedure.
            /// </summary>
            protected override void WndProc(ref Message m)
            {
                // Default processing runs first; the list is moved only afterwards.
                base.WndProc(ref m);

                // the msg we're looking for is WM_CTLCOLORLISTBOX, sent before the combo box's
                // list is drawn.
                const int WM_CTLCOLORLISTBOX = 308;

                if (m.Msg == WM_CTLCOLORLISTBOX)
                {
                    // lParam contains the handle to the window used to display the combo box's list.
                    IntPtr comboBoxListHandle = m.LParam;

                    // do a quick test to be sure it's a valid window.
                    bool isValidWindowHandle = User32.IsWindow(comboBoxListHandle);

                    if (isValidWindowHandle)
                    {
                        User32.RECT bounds = new User32.RECT();
                        User32.GetWindowRect(comboBoxListHandle, ref bounds);

                        // Get the working area the combobox is in, instead of only this screen.
                        Rectangle workingArea = Screen.GetWorkingArea(_box);

                        if (bounds.Right > workingArea.Right)
                        {
                            // Moves the list left by exactly its overflow and keeps its size. A
                            // right edge of 1100 against a working area ending at 1024 moves it 76
                            // pixels left.
                            User32.MoveWindow(comboBoxListHandle, bounds.Left - (bounds.Right - workingArea.Right), bounds.Top, bounds.Right - bounds.Left, bounds.Bottom - bounds.Top, true);
                        }
                    }
                }
            }

            /// <summary>
            /// Assigns to combo box.
            /// </summary>
            public void Attach(ComboBox comboBox)
            {
                _box = comboBox;
                AssignHandle(_box.Handle);
            }
        }
    }
}
