/*
 * A ToolStripSplitButton with its drop-down arrow width scaled by FormsUtil.ScaleUIHiRes. Its
 * drop-down stays open on item clicks when AllowMultiSelect is set, may refuse to close on an
 * application focus change, and closes any other open drop-down on the same tool strip when it
 * opens. Each constructor scales the width left by the base constructor and then attaches the
 * handlers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Windows.Utilities.UI.Support
{
    [Obsolete("Convert to new Mirilix.Windows.UI type, don't use Image use ImageName and IImage.GetImageFromName")]
    public class NorraReltripSplitButtonOLD : ToolStripSplitButton
    {
        private bool _allowMultiSelect;

        public NorraReltripSplitButtonOLD()
        {
            // Scales the width the base constructor set, so the arrow area grows or shrinks with
            // the display scaling.
            DropDownButtonWidth = FormsUtil.ScaleUIHiRes(DropDownButtonWidth);
            RegisterEvents();
        }
        public NorraReltripSplitButtonOLD(Image pImage)
            : base(pImage)
        {
            DropDownButtonWidth = FormsUtil.ScaleUIHiRes(DropDownButtonWidth);
            RegisterEvents();
        }

        public NorraReltripSplitButtonOLD(string pText, Image pImage)
            : base(pText, pImage)
        {
            DropDownButtonWidth = FormsUtil.ScaleUIHiRes(DropDownButtonWidth);
            RegisterEvents();
        }

        public NorraReltripSplitButtonOLD(string pText, Image pImage, EventHandler pOnClick)
            : base(pText, pImage, pOnClick)
        {
            DropDownButtonWidth = FormsUtil.ScaleUIHiRes(DropDownButtonWidth);
            RegisterEvents();
        }

        public NorraReltripSplitButtonOLD(string pText, Image pImage, params ToolStripItem[] pItems)
            : base(pText, pImage, pItems)
        {
            DropDownButtonWidth = FormsUtil.ScaleUIHiRes(DropDownButtonWidth);
            RegisterEvents();
        }

        private void RegisterEvents()
        {
            // On AppFocusChange, the result of ApplicationInfo.IsWindowActivated for the owning
            // form's handle decides whether the close is cancelled; with no parent or no form, the
            // close goes ahead. The two close reasons are distinct, so the checks do not
            // interfere.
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
                // A base location right of the button's left screen edge moves 1 pixel right; any
                // other moves 2 pixels down.
                Point origPoint = base.DropDownLocation;

                if (this.Parent == null)
                {
                    return origPoint;
                }

                Rectangle parentScreenRect = this.Parent.RectangleToScreen(this.Bounds);

                if (origPoint.X > parentScreenRect.X)
                {
                    return new Point(origPoint.X + 1, origPoint.Y);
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
