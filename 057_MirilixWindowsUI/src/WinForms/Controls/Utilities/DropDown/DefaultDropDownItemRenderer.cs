/*
 * Supplies one shared drop-down item renderer, created on first access of Renderer. It draws each
 * item's ToString text left-aligned and vertically centred, and uses a localized placeholder when
 * the item is null.
 */
namespace Mirilix.Windows.UI.WinForms.Controls.Utilities.DropDown {
	using System;
	using System.Drawing;
	using System.Drawing.Text;
	using Mirilix.Core.Localization;
	using Mirilix.Windows.UI.Utilities;

	public static class DefaultDropDownItemRenderer {

		private static IDropDownItemRenderer _renderer;

		/// <summary>
		/// The instance is built lazily and then reused for every later call.
		/// </summary>
		public static IDropDownItemRenderer Renderer => _renderer ?? (_renderer = new DefaultComboBoxItemRendererInternal());

		private class DefaultComboBoxItemRendererInternal : IDropDownItemRenderer {
		
			public void DrawItem(Graphics g, Rectangle bounds, Font font, Color textColor, Brush backgroundBrush, Object item) {
				var text = item?.ToString() ?? CoreLoc.Translated.StrFeatureSelect;
				g.DrawText(text, bounds, font, textColor, ContentAlignment.MiddleLeft, true, true);
			}
		}
	}
}
