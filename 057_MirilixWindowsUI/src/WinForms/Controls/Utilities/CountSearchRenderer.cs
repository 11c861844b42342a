using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;

namespace Mirilix.Windows.UI.WinForms.Controls.Utilities {
	/// <summary>
	/// Renderer for the advanced count toolbar Ribbon
	/// </summary>
	public class CountSearchRenderer : NorraReltripRenderer {
		/// <summary>
		/// The width of the toolstrip dropdown (in which the search categories and their labels will render)
		/// </summary>
		public static readonly int COUNT_DROPDOWN_WIDTH = FormsUtil.ScaleUIHiRes(300);

		/// <summary>
		/// The max height of the toolstrip dropdown
		/// </summary>
		public static readonly int COUNT_DROPDOWN_HEIGHT = FormsUtil.ScaleUIHiRes(600);
		
		/// <summary>
		/// The width of the host element of the toolstrip dropdown
		/// </summary>
		public static readonly int COUNT_DROPDOWN_HOST_WIDTH = FormsUtil.ScaleUIHiRes(350);

		/// <summary>
		/// The height of the host element of the toolstrip dropdown
		/// </summary>
		public static readonly int COUNT_DROPDOWN_HOST_HEIGHT = FormsUtil.ScaleUIHiRes(50);

		/// <summary>
		/// The width of each of columns in the host element of the toolstrip dropdown
		/// </summary>
		public static readonly int COUNT_DROPDOWN_COLUMN_WIDTH = FormsUtil.ScaleUIHiRes(200);

		/// <summary>
		/// The width of the paint margin of the toolstrip dropdown.
		/// Aligns text with search category button image
		/// </summary>
		public static readonly int COUNT_DROPDOWN_IMAGE_MARGIN = FormsUtil.ScaleUIHiRes(48);

		/// <summary>
		/// The height of the a button on our dropdown
		/// </summary> 
		public static readonly int COUNT_DROPDOWN_ITEM_HEIGHT = FormsUtil.ScaleUIHiRes(32);

		/// <summary>
		/// The width of the a button on our dropdown
		/// </summary>
		public static readonly int COUNT_DROPDOWN_ITEM_WIDTH = FormsUtil.ScaleUIHiRes(60);

		/// <summary>
		/// The height of the label on the count search dropdowns
		/// </summary>
		public static readonly int COUNT_DROPDOWN_LABEL_HEIGHT = FormsUtil.ScaleUIHiRes(20);


		/// <summary>
		/// Rows are matched by a name containing this value. The header must match exactly.
		/// </summary>
		private string rowName = "customCount";
		private string headerName = "columnHeader";

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="theme">Theme</param>
		public CountSearchRenderer(ITheme theme) : base(theme) {
		}

		/// <summary>
		/// Defines search box color scheme when rendering against a light theme
		/// </summary>
		private static ITheme LightTheme
		{
			get { return BBTheme.LightTheme; }
		}

		/// <summary>
		/// Summary info for measuremenet/countsearch that's shown on mouseover in the measurement menu
		/// </summary>
		/// <param name="e">Provides renderer data for each of the disaply list items on a menu strip</param>
		protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e) {
			// Sets the whole strip's background on every item paint, so it follows the current
			// theme.
			e.ToolStrip.BackColor = BBTheme.Theme.UIBackgroundColor;
			// This is a hack -- keeping rows light if they are custom count items but setting header
			// background to a color thta differentiates it from the measurement tools
			if (e.Item.Name.Contains(rowName) || e.Item.Name == headerName) {
				// Both colours come from the light theme whatever theme is current, so these rows
				// stay light.
				using (SolidBrush brush = new SolidBrush(e.Item.Name == headerName ? LightTheme.ControlFillColor : LightTheme.CanvasColor)) {
					var paintArea = new RectangleF(0, 0, e.ToolStrip.Width, e.Item.Height);
					e.Graphics.FillRectangle(brush, paintArea);
				}
			}

			// The header skips the base background, so the hover highlight is not drawn over it.
			if (e.Item.Name != headerName) {
				base.OnRenderMenuItemBackground(e);
			}
		}

		/// <summary>
		/// Draws item summary of all search criteria in a toolstrip dropdown when the count search tool is active
		/// </summary>
		/// <param name="e">Provides renderer data for each of the disaply list items on a menu strip</param>
		protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e) {
			var textColor = e.TextColor;
			// If this is the header, it will be rendered appropriately, not using the theme color defaults
			if (e.Item.Name != headerName) {
				base.OnRenderItemText(e);
			} else {
				// Header text uses the light theme colour, to match the light background painted
				// behind it.
				textColor = LightTheme.PrimaryTextColor;
			}

			if (e.Item is ToolStripMenuItem) {
				// The item's Tag holds the row's subject and label
				Dictionary<string, object> data = e.Item.Tag as Dictionary<string, object>;
				// Bold is used only when the Tag holds no data. With data, the item's own font
				// is used instead.
				Font font = data == null ? new Font(e.Item.Font, FontStyle.Bold) : e.Item.Font;
				// The pen and the bold font are created on every paint and disposed after drawing.
				Pen pen = new Pen(LightTheme.ControlFillColor, 1.0f);
				var flags = TextFormatFlags.Default;
				string subject = string.Empty;
				string label = string.Empty;
				// Populate the row with data from the item
				if (data != null) {
					// When the Tag is a dictionary, it must contain both keys, or the indexer
					// throws.
					subject = data["subject"] as string;
					label = data["label"] as string;
				}

				// Draw subject text
				TextRenderer.DrawText(e.Graphics, subject, font, e.TextRectangle, textColor, flags);
				// Draw subject/label divider line
				Point lineStart = new Point(e.TextRectangle.Left, 0);
				Point lineEnd = new Point(e.TextRectangle.Left, e.TextRectangle.Height);
				e.Graphics.DrawLine(pen, lineStart, lineEnd);
				// Draw label text in another rectangle within the drop down
				Rectangle rect = e.TextRectangle;
				// The label column starts at a fixed X equal to the column width, not relative to
				// the text rectangle.
				rect.X = COUNT_DROPDOWN_COLUMN_WIDTH;
				rect.Width = COUNT_DROPDOWN_COLUMN_WIDTH;
				TextRenderer.DrawText(e.Graphics, label, font, rect, textColor, flags);
				// Draw label/new row divider line
				lineStart = new Point(rect.Left, 0);
				lineEnd = new Point(rect.Left, rect.Height);
				e.Graphics.DrawLine(pen, lineStart, lineEnd);
				pen.Dispose();
				if (data == null) {
					font.Dispose();
				}
			}
		}
	}
}
