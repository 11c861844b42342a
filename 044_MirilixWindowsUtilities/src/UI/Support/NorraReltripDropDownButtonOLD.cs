/*
 * A ToolStripDropDownButton whose drop-down stays open on item clicks when AllowMultiSelect is set
 * and may refuse to close on an application focus change. When its drop-down opens, it closes any
 * other open drop-down on the same tool strip, and the drop-down appears 2 pixels away from its
 * base position. Every constructor attaches the same handlers through RegisterEvents.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Windows.Utilities.UI.Support
{
    [Obsolete("use new Mirilix.Windows.UI.Controls version")]
    public class NorraReltripDropDownButtonOLD : ToolStripDropDownButton
    {
        private bool _allowMultiSelect;

        public NorraReltripDropDownButtonOLD(Image pImage) : base(pImage)
        {
            RegisterEvents();
        }

        public NorraReltripDropDownButtonOLD(string pText) : base(pText)
        {
            RegisterEvents();
        }

        public NorraReltripDropDownButtonOLD(string pText, Image pImage) : base(pText, pImage)
        {
            RegisterEvents();
        }

        public NorraReltripDropDownButtonOLD(string pText, Image pImage, EventHandler pOnClick) : base(pText, pImage, pOnClick)
        {
            RegisterEvents();
        }

        public NorraReltripDropDownButtonOLD(string pText, Image pImage, params ToolStripItem[] pItems) : base(pText, pImage, pItems)
        {
            RegisterEvents();
        }

        private void RegisterEvents()
        {
            // For AppFocusChange, the close is cancelled when ApplicationInfo.IsWindowActivated
            // returns true for the owning form's handle; with no parent or no form, the close goes
            // ahead.
            this.DropDown.Closing += (object sender, ToolStripDropDownClosingEventArgs e) =>
            {
                if (e.CloseReason == ToolStripDropDownCloseReason.AppFocusChange && this.Parent != null && this.Parent.FindForm() != null)
                {
                    e.Cancel = ApplicationInfo.IsWindowActivated(this.Parent.FindForm().Handle);
                }

                if (e.CloseReason == ToolStripDropDownCloseReason.ItemClicked && this.AllowMultiSelect == true)
                {
                    e.Cancel = true;
                }
            };
            // Items are compared by reference, so only the other drop-down items on this strip are
            // closed.
            this.DropDown.Opened += (object sender, EventArgs e) =>
            {
                if (this.Parent != null)
                {
                    foreach (var item in this.Parent.Items)
                    {
                        if (item != this && item is ToolStripDropDownItem && (item as ToolStripDropDownItem).DropDown.Visible)
                        {
                            (item as ToolStripDropDownItem).DropDown.Close();
                        }
                    }
                }
            };
        }

        protected override Point DropDownLocation
        {
            get
            {
                // The button's bounds are converted to screen coordinates for comparison. A base
                // location right of the button's left edge is moved 2 pixels right; any other is
                // moved 2 pixels down.
                Point origPoint = base.DropDownLocation;

                if (this.Parent == null)
                {
                    return origPoint;
                }

                Rectangle parentScreenRect = this.Parent.RectangleToScreen(this.Bounds);

                if (origPoint.X > parentScreenRect.X)
                {
                    return new Point(origPoint.X + 2, origPoint.Y);
                }

                return new Point(origPoint.X, origPoint.Y + 2);
            }
        }

        /// <summary>
        /// The Closing handler reads this on every close attempt, so a change applies even while
        /// the drop-down is open.
        /// </summary>
        public bool AllowMultiSelect
        {
            get
            {
                return this._allowMultiSelect;
            }
            set
            {
                this._allowMultiSelect = value;
            }
        }
    }
}
