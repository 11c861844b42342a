using System.Drawing;
using System.Windows.Forms;

using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.UI.WinForms.Controls.Interfaces;
using Mirilix.Windows.UI.Themes.Interfaces;

namespace Mirilix.Windows.UI.WinForms.Controls.Utilities
{
	///<summary>
	/// As per Windows standards, we display colors based off the theme for toolstrips.
	///</summary>
	public class NorraReltripColors : ProfessionalColorTable
	{
		private readonly ITheme _theme;

		///<summary>
		/// Constructor.
		///</summary>
		///<param name="pTheme">Theme to use.</param>
		public NorraReltripColors(ITheme pTheme)
		{
			_theme = pTheme;
		}

		///<summary>
		/// Selected / hovered color.
		///</summary>
		public override Color MenuItemSelected
		{
			// Blends the foreground colour toward the focused colour by the theme's selected
			// opacity.
			get { return _theme.UIForegroundColor.CalculateColorBlend(_theme.ItemFocusedColor, _theme.SelectedOpacity); }
		}

		///<summary>
		/// Calculates check color based off secondary.
		///</summary>
		public override Color CheckSelectedBackground
		{
			get { return _theme.UIForegroundColor.CalculateColorBlend(_theme.ItemFocusedColor, _theme.SelectedOpacity); }
		}

		///<summary>
		/// Calculates check color based off primary and secondary.
		///</summary>
		public override Color CheckBackground
		{
			// Uses the selected-pressed opacity, so a checked item looks different from a hovered
			// one.
			get { return _theme.UIForegroundColor.CalculateColorBlend(_theme.ItemFocusedColor, _theme.SelectedPressedOpacity); }
		}

		///<summary>
		/// MenuStrip border color.
		///</summary>
		public override Color MenuItemBorder
		{
			get { return _theme.UIForegroundColor; }
		}

		///<summary>
		/// MenuStrip border color.
		///</summary>
		public override Color MenuBorder
		{
			get { return _theme.RecessedUIColor; }
		}

		///<summary>
		/// Tool strip border color.
		///</summary>
		public override Color ToolStripBorder
		{
			// Every gradient and border below uses the background colour, so toolstrips are drawn
			// flat with no visible gradient.
			get { return _theme.UIBackgroundColor; }
		}

		///<summary>
		/// Returns top color.
		///</summary>
		public override Color ToolStripGradientBegin
		{
			get { return _theme.UIBackgroundColor; }
		}

		///<summary>
		/// Returns middle color.
		///</summary>
		public override Color ToolStripGradientMiddle
		{
			get { return _theme.UIBackgroundColor; }
		}

		///<summary>
		/// Returns bottom color.
		///</summary>
		public override Color ToolStripGradientEnd
		{
			get { return _theme.UIBackgroundColor; }
		}

		///<summary>
		/// Returns top color.
		///</summary>
		public override Color OverflowButtonGradientBegin
		{
			get { return _theme.UIBackgroundColor; }
		}

		///<summary>
		/// Returns middle color.
		///</summary>
		public override Color OverflowButtonGradientMiddle
		{
			get { return _theme.UIBackgroundColor; }
		}

		///<summary>
		/// Returns bottom color.
		///</summary>
		public override Color OverflowButtonGradientEnd
		{
			get { return _theme.UIBackgroundColor; }
		}

		///<summary>
		/// Returns top color.
		///</summary>
		public override Color RaftingContainerGradientBegin
		{
			get { return _theme.UIBackgroundColor; }
		}

		///<summary>
		/// Returns bottom color.
		///</summary>
		public override Color RaftingContainerGradientEnd
		{
			get { return _theme.UIBackgroundColor; }
		}

		///<summary>
		/// Returns top color.
		///</summary>
		public override Color ToolStripPanelGradientBegin
		{
			get { return _theme.UIBackgroundColor; }
		}

		///<summary>
		/// Returns bottom color.
		///</summary>
		public override Color ToolStripPanelGradientEnd
		{
			get { return _theme.UIBackgroundColor; }
		}

		///<summary>
		/// Returns top color.
		///</summary>
		public override Color ToolStripContentPanelGradientBegin
		{
			get { return _theme.UIBackgroundColor; }
		}

		///<summary>
		/// Returns bottom color.
		///</summary>
		public override Color ToolStripContentPanelGradientEnd
		{
			get { return _theme.UIBackgroundColor; }
		}

		///<summary>
		/// ToolStrip drop down color.
		///</summary>
		public override Color ToolStripDropDownBackground
		{
			get { return _theme.UIForegroundColor; }
		}

		///<summary>
		/// Removing this border because it is ugly in white.
		///</summary>
		public override Color ButtonSelectedHighlight
		{
			// Transparent values make the professional renderer draw nothing for these parts.
			get { return Color.Transparent; }
		}

		///<summary>
		/// Pull handle color.
		///</summary>
		public override Color GripDark
		{
			get { return _theme.ControlOutlineColor; }
		}

		///<summary>
		/// Pull handle color.
		///</summary>
		public override Color GripLight
		{
			get { return _theme.UIForegroundColor; }
		}

		///<summary>
		/// Dark separator color.
		///</summary>
		public override Color SeparatorDark
		{
			// Transparent separator colours make separators invisible.
			get { return Color.Transparent; }
		}

		///<summary>
		/// Light separator color.
		///</summary>
		public override Color SeparatorLight
		{
			get { return Color.Transparent; }
		}

		///<summary>
		/// Checkbox margin top color.
		///</summary>
		public override Color ImageMarginGradientBegin
		{
			// The image margin is left transparent, so the drop-down background shows through it.
			get { return Color.Transparent; }
		}

		///<summary>
		/// Checkbox margin mid color.
		///</summary>
		public override Color ImageMarginGradientMiddle
		{
			get { return Color.Transparent; }
		}

		///<summary>
		/// Checkbox margin bottom color.
		///</summary>
		public override Color ImageMarginGradientEnd
		{
			get { return Color.Transparent; }
		}
	}
}
