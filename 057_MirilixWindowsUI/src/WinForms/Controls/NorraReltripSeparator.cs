using System.Drawing;
using System.Windows.Forms;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;

namespace Mirilix.Windows.UI.WinForms.Controls
{
	/// <summary>
	/// Toolstrip separator, used for BB toolstrips and menus: a one pixel line in the theme's outline colour.
	/// </summary>
	public class NorraReltripSeparator : ToolStripSeparator
	{
		private ITheme _theme;

		public NorraReltripSeparator()
		{
			_theme = BBTheme.Theme;
			BBTheme.ThemeChanged += (sender, args) =>
			{
				_theme = BBTheme.Theme;
				Invalidate();
			};
		}

		/// <summary>
		/// Marks a separator of the editing (markup mode) menus, as the items beside it are marked.
		/// </summary>
		public bool IsMarkupModeOnly { get; set; }

		/// <summary>
		/// Marks a separator as active in its menu, as the items beside it are marked.
		/// </summary>
		public bool IsActive { get; set; } = true;

		protected override void OnPaint(PaintEventArgs e)
		{
			if (_theme == null)
			{
				base.OnPaint(e);
				return;
			}

			Color back = Parent?.BackColor ?? _theme.UIBackgroundColor;
			using (SolidBrush brush = new SolidBrush(back))
			{
				e.Graphics.FillRectangle(brush, new Rectangle(Point.Empty, Size));
			}

			// A separator on a horizontal tool strip stands upright; in a menu it lies across.
			bool vertical = Owner != null && Owner.LayoutStyle == ToolStripLayoutStyle.HorizontalStackWithOverflow && !IsOnDropDown;
			using (Pen pen = new Pen(_theme.ControlOutlineColor))
			{
				if (vertical)
				{
					int x = Width / 2;
					e.Graphics.DrawLine(pen, x, 4, x, Height - 4);
				}
				else
				{
					int y = Height / 2;
					e.Graphics.DrawLine(pen, 4, y, Width - 4, y);
				}
			}
		}
	}
}
