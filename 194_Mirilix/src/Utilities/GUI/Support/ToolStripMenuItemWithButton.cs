/*
 * Adds a second, image-only button at the right end of a menu item, which is hit-tested separately
 * from the item's own click. The mouse overrides keep three flags: mouseInside (hover, set only
 * while the button is enabled), mouseOverButton (pointer inside ButtonRectangle) and buttonPressed
 * (the press began on the button). A release over the button skips the item's own mouse-up and
 * Click, and the parent drop-down's ItemClicked closing is cancelled. The drop-down is then closed
 * only when autoCloseParent is set, before OnButtonClicked runs.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.Drawing.Drawing2D;

namespace Mirilix.Utilities.GUI.Support
{
	public class ToolStripMenuItemWithButton : ToolStripMenuItem
	{
		/// <summary>
		/// A public delegate field rather than an event, invoked with EventArgs.Empty after any
		/// auto-close of the drop-down.
		/// </summary>
		public EventHandler OnButtonClicked;
		private bool mouseInside;
		private bool mouseOverButton;
		private bool buttonPressed;
		private ToolStripDropDown parentDropDown;
		private Image buttonImage;
		private bool buttonEnabled;
		private bool autoCloseParent;

		public ToolStripMenuItemWithButton(Image pButtonImage)
		{
			mouseInside = false;
			mouseOverButton = false;
			buttonPressed = false;
			parentDropDown = null;
			buttonImage = pButtonImage;
			buttonEnabled = true;
			autoCloseParent = true;
		}

		public ToolStripMenuItemWithButton(Image pButtonImage, bool pAutoCloseParent)
		{
			mouseInside = false;
			mouseOverButton = false;
			buttonPressed = false;
			parentDropDown = null;
			buttonImage = pButtonImage;
			buttonEnabled = true;
			autoCloseParent = pAutoCloseParent;
		}

		public bool ButtonEnabled
		{
			get
			{
				return buttonEnabled;
			}
			set
			{
				buttonEnabled = value;
			}
		}

		public Rectangle ButtonRectangle
		{
			get
			{
				Size oImageSize;
				try
				{
					// On high-resolution displays the button fills three quarters of the gap to
					// the right of a rectangle read by reflection from the owning drop-down menu.
					// Any reflection failure, such as a null PropertyInfo, ends in the empty catch
					// and falls through to the fallback below.
					if (FormsUtil.IsHiRes)
					{
						ToolStripDropDownMenu oDownDropMenu = Owner as ToolStripDropDownMenu;
						if (oDownDropMenu != null)
						{
							PropertyInfo pi = oDownDropMenu.GetType().GetProperty(LookupStrings.DecodeString("ᒽᓎᓡᓝᒻᓎᓌᓝᓊᓗᓐᓕᓎ"), BindingFlags.Instance | BindingFlags.NonPublic);
							Rectangle r = (Rectangle)pi.GetValue(oDownDropMenu, null);

							// Example: Width 200 and r.Right 176 give (24 * 0.75) = 18, so an
							// 18x18 square at x 176; with Height 24, y is (24 - 18) / 2 = 3.
							int deltaWidth = (int)((Width - r.Right) * 0.75f);
							return new Rectangle(r.Right, (Height - deltaWidth) / 2, deltaWidth, deltaWidth);
						}
					}
				}
				catch
				{
				}

				// Fallback: an ImageScalingSize square inset from the right by half the height
				// difference; a 200x24 item with 16x16 scaling gives difference 8, x 200 - 16 - 4
				// = 180, y 4.
				oImageSize = Size;
				Size oRealImageSize = FormsUtil.ImageScalingSize;
				int iDifference = oImageSize.Height - oRealImageSize.Height;
				return new Rectangle(oImageSize.Width - oRealImageSize.Width - (iDifference / 2), iDifference / 2, oRealImageSize.Width, oRealImageSize.Height);
			}
		}

		public void Disable()
		{
			// Clearing the hover flags stops DrawBackground drawing the button, and with
			// ButtonEnabled false OnMouseEnter will not set mouseInside again.
			this.mouseInside = false;
			this.mouseOverButton = false;
			this.Enabled = false;
			ButtonEnabled = false;
			Invalidate();
		}

		public void DrawBackground(Graphics pGraphics)
		{
			if (this.mouseInside)
			{
				Rectangle oButtonRectangle = ButtonRectangle;
				if (mouseOverButton)
				{
					pGraphics.DrawRectangle(ColorUtil.BB_COLOR_TABLE.PenSelectionAlternate, oButtonRectangle);
				}

				InterpolationMode oMode = pGraphics.InterpolationMode;
				pGraphics.InterpolationMode = InterpolationMode.High;
				pGraphics.DrawImage(buttonImage, oButtonRectangle);
				pGraphics.InterpolationMode = oMode;
			}
		}

		protected override void OnParentChanged(ToolStrip oldParent, ToolStrip newParent)
		{
			base.OnParentChanged(oldParent, newParent);
			// Unsubscribe from the old drop-down first so at most one Closing handler is attached;
			// a parent that is not a ToolStripDropDown leaves parentDropDown null, which disables
			// auto-close.
			if (parentDropDown != null)
			{
				parentDropDown.Closing -= new ToolStripDropDownClosingEventHandler(this.OnParentDropDownClosing);
			}
			parentDropDown = newParent as ToolStripDropDown;
			if (parentDropDown != null)
			{
				parentDropDown.Closing += new ToolStripDropDownClosingEventHandler(this.OnParentDropDownClosing);
			}
		}

		private void OnParentDropDownClosing(object sender, ToolStripDropDownClosingEventArgs e)
		{
			// Keeps the drop-down open only when the click that would close it began on the
			// button; other close reasons pass through.
			if (this.mouseInside && buttonPressed)
			{
				if (e.CloseReason == ToolStripDropDownCloseReason.ItemClicked)
				{
					e.Cancel = true;
				}
			}
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			if (buttonEnabled)
			{
				this.mouseInside = true;
				Invalidate();
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			if (this.mouseInside)
			{
				this.mouseInside = false;
				Invalidate();
			}
			// Reset even when mouseInside was false, so a press that leaves the item cannot
			// complete on a later release.
			mouseOverButton = false;
			buttonPressed = false;
		}

		protected override void OnMouseMove(MouseEventArgs mea)
		{
			base.OnMouseMove(mea);
			if (this.mouseInside)
			{
				bool enteringButton = ButtonRectangle.Contains(mea.Location);
				if (enteringButton != mouseOverButton)
				{
					mouseOverButton = enteringButton;
					Invalidate();
				}
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// Reset on every press, so only a press starting inside ButtonRectangle counts.
			buttonPressed = false;
			if (this.mouseInside)
			{
				if (ButtonRectangle.Contains(e.Location))
				{
					buttonPressed = true;
				}
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (this.mouseInside && buttonPressed)
			{
				if (ButtonRectangle.Contains(e.Location))
				{
					if (autoCloseParent && parentDropDown != null)
					{
						parentDropDown.Close(ToolStripDropDownCloseReason.CloseCalled);
					}
					if (OnButtonClicked != null)
					{
						OnButtonClicked(this, System.EventArgs.Empty);
					}
					return;
				}
			}
			base.OnMouseUp(e);
		}

		protected override void OnClick(EventArgs e)
		{
			// buttonPressed is cleared on the next press or on mouse leave, so the item's Click is
			// suppressed only for a press that started on the button.
			if (!buttonPressed)
			{
				base.OnClick(e);
			}
		}
	}
}
