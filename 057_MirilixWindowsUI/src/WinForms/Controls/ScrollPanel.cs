using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.UI.WinForms.Controls.Interfaces;

namespace Mirilix.Windows.UI.WinForms.Controls
{
	///<summary>
	/// Extension of default scroll panel allowing the themes to be updated.
	///</summary>
	public class ScrollPanel : Panel, ICollapsePanelContainer
	{
		private ITheme _theme;

		///<summary>
		/// Constructor.
		///</summary>
		public ScrollPanel()
		{
			// Opaque stops the default background erase. OnPaint fills the clip rectangle itself
			// with the theme colour.
			SetStyle(ControlStyles.Opaque, true);
			UpdateToCurrentTheme();

			// The handler is removed from the static event when the panel is disposed.
			BBTheme.ThemeChanged += BBTheme_ThemeChanged;
		}

		private void BBTheme_ThemeChanged(object sender, EventArgs args)
		{
			UpdateToCurrentTheme();
		}

		///<summary>
		/// Releases resources and detaches from theme changes.
		///</summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				BBTheme.ThemeChanged -= BBTheme_ThemeChanged;
			base.Dispose(disposing);
		}

		private void UpdateToCurrentTheme()
		{
			Theme = BBTheme.Theme;
		}

		/// <summary>
		/// Gets or sets BB Theme.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ITheme Theme
		{
			get { return _theme; }
			set
			{
				// When the theme is unchanged, no repaint is done.
				if (!Equals(value, _theme))
				{
					_theme = value;
					UpdateColors();
					Invalidate();
				}
			}
		}

		private void UpdateColors()
		{
			Invalidate();
		}

		///<summary>
		/// Handles mouse wheel events.
		///</summary>
		///<param name="e">Mouse wheel event arguments.</param>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			// ClientRectangle and e.Location are both in client coordinates.
			if (ClientRectangle.Contains(e.Location))
				base.OnMouseWheel(e);
		}

		///<summary>
		/// Call the mouse wheel event manually.
		///</summary>
		///<param name="e">Mouse wheel event arguments.</param>
		public void DoMouseWheel(MouseEventArgs e)
		{
			OnMouseWheel(e);
		}

		///<summary>
		/// Gets whether background is in headers only.
		///</summary>
		public bool BackgroundInHeadersOnly
		{
			get { return false; }
		}

		///<summary>
		/// Gets top scrolling offset.
		///</summary>
		public int TopOffset
		{
			get { return 0; }
		}

		///<summary>
		/// Gets desired header offset.
		///</summary>
		///<param name="pCollapsePanel">Lists of collapse panels to check offset of.</param>
		///<returns>Currently, always 0.</returns>
		public int GetHeaderOffset(CollapsePanel pCollapsePanel)
		{
			return 0;
		}

		///<summary>
		/// Fills background in the theme background color.
		///</summary>
		///<param name="e">Paint event arguments.</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			// Assumes a theme is set. The constructor always sets one from BBTheme before the
			// first paint.
			using (var brush = new SolidBrush(_theme.UIBackgroundColor))
				e.Graphics.FillRectangle(brush, e.ClipRectangle);
			base.OnPaint(e);
		}

		///<summary>
		/// Scrolls to the active control only when ScrollToActiveControlOnFocusGained is set;
		/// otherwise keeps the current scroll position.
		///</summary>
		protected override Point ScrollToControl(Control activeControl)
		{
			// Returning the current display location keeps the scroll position when a child gains
			// focus.
			if (!ScrollToActiveControlOnFocusGained)
				return DisplayRectangle.Location;

			return base.ScrollToControl(activeControl);
		}

		/// <summary>
		/// Public field read at each focus change. Setting it to false stops the automatic scroll
		/// to the focused child.
		/// </summary>
		public bool ScrollToActiveControlOnFocusGained = true;
	}
}
