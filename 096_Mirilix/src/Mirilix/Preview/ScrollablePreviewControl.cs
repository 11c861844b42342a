/*
 * Puts a vertical scroll bar next to a PreviewControl whose own toolbar is hidden, and keeps the
 * bar and the preview's scroll position in step in both directions. Initialize must be called
 * before LoadPreview or UnloadPreview, because it creates both child controls. Size and scale
 * changes in the preview rebuild the bar's range and value, scroll offset and active page changes
 * copy the preview position into the bar, and moving the bar writes its value back into the
 * preview. The shared _initializing flag stops each update from bouncing back: while one side is
 * being written, the handlers for the other side return early.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Mirilix.Preview
{
    public class ScrollablePreviewControl : Panel
    {
        
        #region Private Fields
        private VScrollBar _vScroll;
        private PreviewControl _preview;
        /// <summary>
        /// Raised while one side is being updated, so handlers ignore the change events that this
        /// code causes itself.
        /// </summary>
        private bool _initializing;
        private bool _internalUse;
        private Brush _documentBackgroundBrush;
        #endregion Private Fields

        #region Constructors
        /// <summary>
        /// Only stores the arguments; the preview and scroll bar do not exist until Initialize
        /// runs.
        /// </summary>
        public ScrollablePreviewControl(bool internalUse, Brush documentBackgroundBrush)
        {
            _internalUse = internalUse;
            _documentBackgroundBrush = documentBackgroundBrush;
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// The largest value the bar is set to, clamped so it is never below Minimum; for example,
        /// Maximum 1000 and LargeChange 50 give 950, and LargeChange 1200 gives 0.
        /// </summary>
        private int MaximumScrollValue => Math.Max(_vScroll.Minimum, _vScroll.Maximum - _vScroll.LargeChange);

        #endregion Properties

        #region Public methods

        public void Initialize()
        {
            // Set while the preview is created and wired up, so its change events are ignored
            // until both controls exist.
            _initializing = true;
            _preview = new PreviewControl(_internalUse, _documentBackgroundBrush);
            //
            // _preview
            // 
            this._preview.Dock = DockStyle.Fill;
            this._preview.Location = new Point(0, 0);
            this._preview.Name = "preview";
            this._preview.Size = new Size(150, 150);
            this._preview.TabIndex = 0;
            this._preview.ViewSizeChanged += Preview_ViewSizeChanged;
            this._preview.ActivePageChanged += Preview_ActivePageChanged;
            this._preview.ScrollOffsetChanged += Preview_ScrollOffsetChanged;
            this._preview.ScaleChanged += Preview_ScaleChanged;
            this._preview.ShowToolbar = false;
            //
            // _vScroll
            //
            _vScroll = new VScrollBar();
            _vScroll.Dock = DockStyle.Right;
            _vScroll.SmallChange = 25;
            _vScroll.LargeChange = 50;
            _vScroll.Minimum = 0;
            _vScroll.ValueChanged += Scroll_ValueChanged;
            //
            // ScrollablePreviewControl
            //
            this.Controls.Add(_preview);
            this.Controls.Add(_vScroll);
            
            _initializing = false;
        }

        public void LoadPreview(string path)
        {
            _preview.LoadPreview(path, 20);
            // A newly loaded document changes the scroll height, so the bar's range is rebuilt
            // straight after loading.
            CalculateScrollPosition();
        }

        public void UnloadPreview()
        {
            _preview.StopPreview();
        }

        #endregion Public methods

        #region Event Handlers
        private void Preview_ViewSizeChanged(object sender, EventArgs e)
        {
            // The saved value is always false past this check; raising the flag stops
            // Scroll_ValueChanged from writing the clamped value back into the preview.
            if (_initializing) return;
            var oldInit = _initializing;
            _initializing = true;
            CalculateScrollPosition();
            _initializing = oldInit;
        }

        private void CalculateScrollPosition()
        {
            // Maximum and LargeChange are set before Value so the clamp uses the new range; a
            // Value outside Minimum..Maximum would throw. For example, with 1000 and 50, a preview
            // position of 2000 becomes 950 and -10 becomes 0.
            _vScroll.Maximum = _preview.ScrollHeight;
            _vScroll.LargeChange = _preview.ScrollLargeChange;
            _vScroll.Value = Math.Min(MaximumScrollValue, Math.Max(_vScroll.Minimum, _preview.ScrollPosition));
            
        }

        private void Preview_ScaleChanged(object sender, EventArgs e)
        {
            if (_initializing) return;
            var oldInit = _initializing;
            _initializing = true;
            CalculateScrollPosition();
            _initializing = oldInit;
        }

        private void Preview_ScrollOffsetChanged(object sender, EventArgs e)
        {
            // Ignored while the bar is moving the preview, which prevents a loop between the two
            // controls.
            if (_initializing) return;
            var oldInit = _initializing;
            _initializing = true;
            _vScroll.Value = Math.Min(MaximumScrollValue, Math.Max(_vScroll.Minimum, _preview.ScrollPosition));
            _initializing = oldInit;
        }

        private void Preview_ActivePageChanged(object sender, EventArgs e)
        {
            // Unlike the other preview handlers, this one does not return early when the flag is
            // already set, but it still raises the flag so the bar's ValueChanged does not write
            // back.
            var oldInit = _initializing;
            _initializing = true;
            _vScroll.Value = Math.Min(MaximumScrollValue, Math.Max(_vScroll.Minimum, _preview.ScrollPosition));
            _initializing = oldInit;

        }

        private void Scroll_ValueChanged(object sender, EventArgs e)
        {
            if (_initializing) return;
            var oldInit = _initializing;
            _initializing = true;
           // The flag is up, so the ScrollOffsetChanged event that the preview may raise here does
           // not set the bar again.
           _preview.ScrollPosition = _vScroll.Value;
            _initializing = oldInit;
        }



        #endregion Event Handlers
    }
}
