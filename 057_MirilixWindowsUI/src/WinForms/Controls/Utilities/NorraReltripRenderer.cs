using System;
using System.Drawing;
using System.Windows.Forms;

using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.UI.WinForms.Controls.Interfaces;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.UI.Utilities;

namespace Mirilix.Windows.UI.WinForms.Controls.Utilities
{
	///<summary>
	/// Draws the ToolStrip as per our modern UX standards.
	///</summary>
	public class NorraReltripRenderer : ToolStripProfessionalRenderer
	{
		private readonly ITheme _theme;

		///<summary>
		/// Constructor.
		///</summary>
		///<param name="pTheme">Theme to use.</param>
		public NorraReltripRenderer(ITheme pTheme) : base(new NorraReltripColors(pTheme))
		{
			_theme            = pTheme;
			// Square corners, so the background fills cover the whole item rectangle.
			RoundedEdges = false;
		}

		///<summary>
		/// Draws checkbox.
		///</summary>
		///<param name="e">Item style event arguments.</param>
		protected override void OnRenderItemCheck(ToolStripItemImageRenderEventArgs e)
		{
			Image img = _theme.Images.CheckMark;
			if (!e.Item.Enabled)
				img = img.SetImageOpacity(_theme.DisabledColor.A);

			e.Graphics.DrawImage(img, e.ImageRectangle);
			if (!e.Item.Enabled)
				img.Dispose();
		}

		///<summary>
		/// Draws image.
		///</summary>
		///<param name="e">Item style event arguments.</param>
		protected override void OnRenderItemImage(ToolStripItemImageRenderEventArgs e)
		{
			var image = e.Image;
			if (!e.Item.Enabled)
			{
				// Items that implement IDisabledImageItem supply their own disabled image. Other
				// items keep the default image.
				var disabledImage = e.Item as IDisabledImageItem;
				if (disabledImage != null)
					image = disabledImage.DisabledImage;
			}

			var imgArgs = new ToolStripItemImageRenderEventArgs(e.Graphics, e.Item, image, e.ImageRectangle);

			base.OnRenderItemImage(imgArgs);
		}

		///<summary>
		/// Draws item text.
		///</summary>
		///<param name="e">Item style event arguments.</param>
		protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
		{
			e.TextColor = e.Item.Enabled ? _theme.PrimaryTextColor : _theme.DisabledColor;

			var item = e.Item as NorraReltripMenuItem;			
			// VerticalTextPadding comes from AdjustMenuItemHeights. A value of zero or less leaves
			// the text where it is.
			if (item != null && item.VerticalTextPadding > 0)
			{
				// The offset applies in context menus, to every item except the first on a strip,
				// and to items shorter than the image scaling height.
				if(e.ToolStrip is BBContextMenuStrip || e.ToolStrip.Items.IndexOf(e.Item) > 0 || 
					e.TextRectangle.Height < FormsUtil.ImageScalingSize.Height)
				{
					Rectangle textRect = e.TextRectangle;
					textRect.Offset(0, item.VerticalTextPadding);
					e.TextRectangle = textRect;
				}
			}

			base.OnRenderItemText(e);
		}

		/// <summary>
		/// Generic function to fix the height of all of the menu items. This approprately
		/// take into account the text item's visibility and padding to determine the size
		/// of each item.
		/// </summary>
		/// <param name="items">The items to fix the height</param>
		public static void AdjustMenuItemHeights(ToolStripItemCollection items)
		{
			int currImageScaling = FormsUtil.ImageScalingSize.Height;
			foreach(var item in items)
			{
				NorraReltripMenuItem tsItem = item as NorraReltripMenuItem;
				// Only items shorter than the image scaling height are resized, so calling this
				// again does nothing to items already grown.
				if (tsItem != null && (tsItem.Visible || tsItem.CanAdjustMenuItemHeightWhenInvisible) && tsItem.Height < currImageScaling)
				{
					if (tsItem.Image == null)
					{
						// If the image is null it will blow out the text size. Thus we simply create a dummy image
						// set it to the padding Height. This will then allow us to get the correct height.
						((ToolStripItem)tsItem).Image = new Bitmap(1, currImageScaling);
						var desiredSize = tsItem.Size;
						((ToolStripItem)tsItem).Image = null;
						// AutoSize is turned off, otherwise the measured height would be
						// recalculated and lost.
						tsItem.AutoSize = false;
						tsItem.Height = desiredSize.Height;
					}
					else
					{
						tsItem.AutoSize = false;
						tsItem.Height = currImageScaling + FormsUtil.ScaleUIHiRes(tsItem.Padding.Top + tsItem.Padding.Bottom);
					}

					// Centres the text. For example, a 32-pixel item with 16-pixel text gives 8.
					tsItem.VerticalTextPadding = (tsItem.Height - TextRenderer.MeasureText(tsItem.Text, tsItem.Font).Height)/2;					
				}
			}
		}

		///<summary>
		/// Draws background.
		///</summary>
		///<param name="e">Item style event arguments.</param>
		protected override void OnRenderOverflowButtonBackground(ToolStripItemRenderEventArgs e)
		{
			DrawButtonBackground(e, false);
			var rc = new Rectangle(0, 0, e.Item.Width, e.Item.Height);
			// The arrow is drawn over the whole item rectangle, so it is centred on the overflow
			// button.
			DrawArrow(new ToolStripArrowRenderEventArgs(e.Graphics, e.Item, rc, _theme.PrimaryTextColor, ArrowDirection.Down));
		}

		///<summary>
		/// Draws background.
		///</summary>
		///<param name="e">Item style event arguments.</param>
		protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
		{
			var button = e.Item as ToolStripButton;
			if (button != null)
				DrawButtonBackground(e, button.Checked);
		}

		///<summary>
		/// Draws background.
		///</summary>
		///<param name="e">Item style event arguments.</param>
		protected override void OnRenderDropDownButtonBackground(ToolStripItemRenderEventArgs e)
		{
			DrawButtonBackground(e, false);
		}

		///<summary>
		/// Draws background.
		///</summary>
		///<param name="e">Item style event arguments.</param>
		protected override void OnRenderSplitButtonBackground(ToolStripItemRenderEventArgs e)
		{
			var splitButton = e.Item as NorraReltripSplitButton;
			if (splitButton != null)
			{
				var color = GetBackgroundColor(splitButton);
				if (splitButton.Enabled)
				{
					// Only toggle split buttons can show a checked state.
					bool checkState     = false;
					var splitToggleButton = splitButton as NorraReltripSplitToggleButton;
					if (splitToggleButton != null)
						checkState = splitToggleButton.Checked;

					// Draw the selection state for the main button.
					var rcButton       = new Rectangle(0, 0, splitButton.ButtonBounds.Width, splitButton.ButtonBounds.Height);
					if (splitButton.ButtonPressed)
					{
						// Pressed takes priority over hover, and hover over checked. The drop-down
						// part ignores the checked state.
						double buttonOpacity = checkState ? _theme.SelectedPressedOpacity : _theme.PressedOpacity;
						using (var brush = new SolidBrush(color.CalculateColorBlend(splitButton.FocusedColor, buttonOpacity)))
							e.Graphics.FillRectangle(brush, rcButton);
					}
					else if (splitButton.MouseOverButton)
					{
						double hoverOpacity = checkState ? _theme.SelectedHoverOpacity : _theme.HoverOpacity;
						using (var brush = new SolidBrush(color.CalculateColorBlend(splitButton.FocusedColor, hoverOpacity)))
							e.Graphics.FillRectangle(brush, rcButton);
					}
					else if (checkState)
					{
						using (var brush = new SolidBrush(color.CalculateColorBlend(splitButton.FocusedColor, _theme.SelectedOpacity)))
							e.Graphics.FillRectangle(brush, rcButton);
					}

					// Draw the selection state for the dropdown button.
					var rcDropDown = new Rectangle(splitButton.DropDownButtonBounds.X, 0, splitButton.DropDownButtonWidth, splitButton.DropDownButtonBounds.Height);
					if (splitButton.DropDownButtonPressed)
					{
						using (SolidBrush brush = new SolidBrush(color.CalculateColorBlend(splitButton.FocusedColor, _theme.PressedOpacity)))
							e.Graphics.FillRectangle(brush, rcDropDown);
					}
					else if (splitButton.MouseOverDropDownButton)
					{
						using (SolidBrush brush = new SolidBrush(color.CalculateColorBlend(splitButton.FocusedColor, _theme.HoverOpacity)))
							e.Graphics.FillRectangle(brush, rcDropDown);
					}
				}

				// The arrow is drawn even when the button is disabled. OnRenderArrow then uses the
				// disabled colour.
				DrawArrow(new ToolStripArrowRenderEventArgs(e.Graphics, e.Item, splitButton.DropDownButtonBounds, _theme.PrimaryTextColor, ArrowDirection.Down));
			}
		}

		private void DrawButtonBackground(ToolStripItemRenderEventArgs e, bool pChecked)
		{
			// Disabled items get no background at all.
			if (!e.Item.Enabled)
				return;

			var rc = new Rectangle(0, 0, e.Item.Width, e.Item.Height);
			double opacity;
			if (e.Item.Pressed)
			{
				opacity = pChecked ? _theme.SelectedPressedOpacity : _theme.PressedOpacity;
			}
			else if (e.Item.Selected)
			{
				opacity = pChecked ? _theme.SelectedHoverOpacity : _theme.HoverOpacity;
			}
			else if (pChecked)
			{
				opacity = _theme.SelectedOpacity;
			}
			else if (e.Item is ToolStripOverflowButton)
			{
				using (var brush = new SolidBrush(e.Item.BackColor))
					e.Graphics.FillRectangle(brush, rc);
				return;
			}
			else
			{
				var button = e.Item as NorraReltripButton;
				if (button != null && button.UseCustomBackColor)
				{
					using (var brush = new SolidBrush(button.CustomBackColor))
						e.Graphics.FillRectangle(brush, rc);
					return;
				}
				var buttonMenuItem = e.Item as NorraReltripDropDownButton;
				if (buttonMenuItem != null && buttonMenuItem.UseCustomBackColor)
				{
					using (var brush = new SolidBrush(buttonMenuItem.CustomBackColor))
						e.Graphics.FillRectangle(brush, rc);
					return;
				}
				// A plain item at rest is left unpainted, so the strip background shows through.
				return;
			}

			var buttonNormal = e.Item as NorraReltripButton;
			if (buttonNormal != null && buttonNormal.UseCustomBackColor)
			{
				// Custom back colours blend toward the control fill colour. Other items blend
				// toward the focused colour.
				using (var brush = new SolidBrush(buttonNormal.CustomBackColor.CalculateColorBlend(_theme.ControlFillColor, opacity)))
					e.Graphics.FillRectangle(brush, rc);
				return;
			}

			var dropdown = e.Item as NorraReltripDropDownButton;
			if (dropdown != null && dropdown.UseCustomBackColor)
			{
				using (var brush = new SolidBrush(dropdown.CustomBackColor.CalculateColorBlend(_theme.ControlFillColor, opacity)))
					e.Graphics.FillRectangle(brush, rc);
				return;
			}

			using (var brush = new SolidBrush(e.Item.BackColor.CalculateColorBlend(_theme.ItemFocusedColor, opacity)))
				e.Graphics.FillRectangle(brush, rc);
		}

		private Color GetBackgroundColor(ToolStripItem item)
		{
			// A transparent item takes its owner's colour. If that is also transparent, the theme
			// background is used.
			var itemColor = item.BackColor == Color.Transparent && item.Owner != null ? item.Owner.BackColor : item.BackColor;			
			return itemColor == Color.Transparent ? _theme.UIBackgroundColor : itemColor;
		}

		///<summary>
		/// Draws drop down arrow.
		///</summary>
		///<param name="e">Item style event arguments.</param>
		protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
		{
			e.ArrowColor = e.Item.Enabled ? _theme.PrimaryTextColor : _theme.DisabledColor;

			// Scaled for DPI. The vertical offset below is half of this size.
			int arrowSize = FormsUtil.ScaleUIHiRes(4);
			int offsetX = 0;
			if (e.Item is NorraReltripDropDownButton)
				offsetX = FormsUtil.ScaleUIHiRes(3); // Default arrow for popup buttons are offset 3 pixels to the left

			int offsetY = 0;
			if (e.Direction == ArrowDirection.Down || e.Direction == ArrowDirection.Up)
				offsetY = arrowSize/2; // Center vertical arrows, they look off-center otherwise

			ExtendedGraphics.DrawTriangleArrow(e.Graphics, e.ArrowColor,
											   e.Direction.ToTriangleDirectionEnu(),
											   new Point(e.ArrowRectangle.X + e.ArrowRectangle.Width / 2 - offsetX,
													     e.ArrowRectangle.Y + e.ArrowRectangle.Height / 2 + offsetY),
											   arrowSize);
		}
	}
}
