/*
 * A tool-strip drop-down that hosts one StyleDropDownControl and passes list, sizing and selection
 * calls straight through to it, so items and selection live only in that control. Each time the
 * drop-down opens it reapplies the color table's background and asks the control to update its
 * items. When the control reports a selection, the drop-down closes itself and then raises its own
 * OnSelection with the same item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Mirilix.Redline.Support.Annotations.ComboBoxItems;

using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Redline.Support.Annotations.DropDown
{
    public class StyleDropDown : ToolStripDropDown
    {
        #region Events

        // click
        private AStyleItem.StyleItemHandler _onSelection;
        /// <summary>
        /// Handlers are kept in _onSelection, which stays null until someone subscribes, so
        /// OnControlSelection can raise it after closing.
        /// </summary>
        public event AStyleItem.StyleItemHandler OnSelection
        {
            add => _onSelection += value;
            remove => _onSelection -= value;
        }

        #endregion

        #region Controls

        // control
        private StyleDropDownControl _control;

        #endregion

        #region Constructor

        public StyleDropDown()
        {
            // renderer
            Renderer = ColorUtil.BB_RENDERER;

            // control
            _control = new StyleDropDownControl();
            _control.BackColor = ColorUtil.BB_COLOR_TABLE.ToolStripDropDownBackground;
            // A drop-down holds only ToolStripItems, so the control is wrapped in a host, and that
            // host is the drop-down's only item.
            Items.Add(new ToolStripControlHost(_control));

            // handle events
            Opening += OnOpening;
            _control.OnSelection += OnControlSelection;
        }

        #endregion

        #region Events

        private void OnOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Set again on every opening so the control shows the color table's current
            // background, not only the one read in the constructor.
            _control.BackColor = ColorUtil.BB_COLOR_TABLE.ToolStripDropDownBackground;
            _control.UpdateItems();
        }

        private void OnControlSelection(AStyleItem item)
        {
            // close
            Close(ToolStripDropDownCloseReason.CloseCalled);

            // send event
            if (_onSelection != null) _onSelection(item);
        }

        #endregion

        #region Item Management Methods

        /// <summary>
        /// Each item method forwards to the hosted control and keeps no list of its own.
        /// </summary>
        public void Clear() { _control.Clear(); }
        public void Add(AStyleItem pItem) { _control.Add(pItem); }
        public void AddRange(AStyleItem[] pItems) { _control.AddRange(pItems); }
        public void Remove(AStyleItem pItem) { _control.Remove(pItem); }
        public bool Contains(AStyleItem pItem) { return _control.Contains(pItem); }
        public AStyleItem At(int pIndex) { return _control.At(pIndex); }
        public int Count { get { return _control.Count; } }
        public int IndexOf(AStyleItem pItem) { return _control.IndexOf(pItem); }

        public int ItemWidth
        {
            get => _control.ItemWidth;
            set => _control.ItemWidth = value;
        }

        public int ItemHeight
        {
            get => _control.ItemHeight;
            set => _control.ItemHeight = value;
        }

        /// <summary>
        /// Holds the drop-down's layout while its items are refilled; EndUpdate lays it out and
        /// redraws the list once.
        /// </summary>
        public void BeginUpdate()
        {
            SuspendLayout();
            _control.SuspendLayout();
        }

        public void EndUpdate()
        {
            // Layout resumes in reverse order of BeginUpdate, inner control first, and Invalidate
            // then redraws the list once.
            _control.ResumeLayout();
            ResumeLayout();
            _control.Invalidate();
        }

        public AStyleItem SelectedItem
        {
            get => _control.SelectedItem;
            set => _control.SelectedItem = value;
        }

        public int SelectedIndex
        {
            get => _control.SelectedIndex;
            set => _control.SelectedIndex = value;
        }

        #endregion
    }
}
