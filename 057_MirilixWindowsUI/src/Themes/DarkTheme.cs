using System.Drawing;
using Mirilix.Core.Image;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Core.Utilities.UI.Support;
using SkiaSharp.Extended.Svg;

namespace Mirilix.Windows.UI.Themes
{
	/// <summary>
	/// Dark theme implementation.
	/// </summary>
	public class DarkTheme : BaseTheme
	{
		public DarkTheme()
		{
			// Only a scale factor strictly above 1.0 selects high-resolution icons; exactly 1.0 or
			// below uses the standard set.
			if (FormsUtil.ScaleFactorHiRes > 1.0f)
			{
				Images = new DarkImagesHighRes();
			}
			else
			{
				Images = new DarkImages();
			}
		}

		/// <summary>
		/// Assigned once in the constructor, so the image set follows the display scale at
		/// construction and does not change if the scale changes later.
		/// </summary>
		public override IImages Images { get; }

		public override IImages<SKSvg> VectorImages { get; } = new DarkSKSvgImages();

		/// <summary>
		/// Canvas color of theme.
		/// </summary>
		public override Color CanvasColor { get; } = Color.FromArgb(78, 78, 78);

		/// <summary>
		/// Control fills are the colors behind controls, such as the gray behind a TextBox.
		/// </summary>
		public override Color ControlFillColor { get; } = Color.FromArgb(62, 62, 62);

		/// <summary>
		/// Control fills are the colors behind controls, such as the gray behind a TextBox.
		/// </summary>
		public override Color ControlFillSecondaryColor { get; } = Color.FromArgb(220, 220, 210);

		/// <summary>
		/// Controls outline color is where there controls outline against the canvas. An example of this would be the grey outline on a TextBox.
		/// </summary>
		public override Color ControlOutlineColor { get; } = Color.FromArgb(138, 138, 138);

		/// <summary>
		/// Disabled controls will have this color overlay them to indicate they are not interactable.
		/// </summary>
		public override Color DisabledColor { get; } = Color.FromArgb(153, 153, 153);

		/// <summary>
		/// When an invalid item is entered, this color is used to indicate the nature of the issue.
		/// </summary>
		public override Color ErrorColor { get; } = Color.FromArgb(193, 40, 42);

		/// <summary>
		/// The color of the icon is the lines that make them up.
		/// </summary>
		public override Color IconColor { get; } = Color.FromArgb(255, 255, 255);

		/// <summary>
		/// Primary text color.
		/// </summary>
		public override Color PrimaryTextColor { get; } = Color.FromArgb(255, 255, 255);

		/// <summary>
		/// Secondary text color.
		/// </summary>
		public override Color SecondaryTextColor { get; } = Color.FromArgb(204, 204, 204);

		/// <summary>
		/// Used for the inside of a progress bar and ScrollBar track color.
		/// </summary>
		public override Color RecessedUIColor { get; } = Color.FromArgb(0, 0, 0);

		/// <summary>
		/// Background of a "sunken" control (media controls, badges, etc)
		/// </summary>
		public override Color SunkenBackgroundColor { get; } = Color.FromArgb(204, 204, 204);

		/// <summary>
		/// Primary text in a "sunken" control
		/// </summary>
		public override Color SunkenPrimaryTextColor { get; } = Color.FromArgb(0, 0, 0);

		/// <summary>
		/// Secondary text in a "sunken" control
		/// </summary>
		public override Color SunkenSecondaryTextColor { get; } = Color.FromArgb(85, 86, 88);

		/// <summary>
		/// Background UI Color
		/// </summary>
		public override Color UIBackgroundColor { get; } = Color.FromArgb(46, 46, 46);

		/// <summary>
		/// Foreground UI Color.
		/// </summary>
		public override Color UIForegroundColor { get; } = Color.FromArgb(62, 62, 62);

		/// <summary>
		/// These two values are expression-bodied constants; the desaturation applied to disabled
		/// controls is computed from them elsewhere.
		/// </summary>
		public override float DisabledEffectDesaturationRange => 0.25f;
		public override float DisabledEffectDesaturationBase => 0.1f;

		/// <summary>
		/// Unlike the auto-properties above, these return a new Color on each read, but the value
		/// is always the same.
		/// </summary>
		public override Color WarningLevel1TextColor => Color.FromArgb(255, 238, 85);
		public override Color WarningLevel2TextColor => Color.FromArgb(239, 111, 111);

		/// <summary>
		/// Every DarkTheme compares equal to every other, whatever its image set, so theme
		/// comparisons can only tell whether the dark theme is selected.
		/// </summary>
		public override bool Equals(object obj) => obj is DarkTheme;
		/// <summary>
		/// The hash depends only on the runtime type, which keeps it consistent with Equals: all
		/// instances hash alike.
		/// </summary>
		public override int GetHashCode() => GetType().GetHashCode();
	}
}
