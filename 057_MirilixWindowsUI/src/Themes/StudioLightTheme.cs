/*
 * Defines a light theme with fixed RGB colors for the canvas, controls, text, sunken areas and
 * warning levels, plus two image sets chosen once at construction. The raster image set depends on
 * the display scale factor: high-resolution images above 1, standard images otherwise. Equality
 * depends only on the type, so instances are interchangeable as dictionary keys.
 */
using Mirilix.Core.Image;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Core.Utilities.UI.Support;
using SkiaSharp.Extended.Svg;
using System.Drawing;

namespace Mirilix.Windows.UI.Themes
{
	public class StudioLightTheme : BaseTheme
	{
		public StudioLightTheme() : base()
		{
			VectorImages = new LightSKSvgImages();
			// A scale factor of exactly 1 picks the standard set, and 1.5 picks the
			// high-resolution set. Images has no setter, so the choice lasts as long as the
			// instance.
			if (FormsUtil.ScaleFactorHiRes > 1f)
			{
				Images = new LightImagesHighRes();
			}
			else
			{
				Images = new LightImages();
			}
		}

		public override Color CanvasColor => Color.FromArgb(241, 242, 242);

		public override Color ControlFillColor => Color.FromArgb(220, 220, 210);

		public override Color ControlFillSecondaryColor => Color.FromArgb(255, 255, 255);

		public override Color ControlOutlineColor => Color.FromArgb(206, 209, 209);

		public override float DisabledEffectDesaturationRange => 0.4f;

		public override float DisabledEffectDesaturationBase => 0.5f;

		public override Color DisabledColor => Color.FromArgb(170, 170, 160);

		public override Color ErrorColor => Color.FromArgb(193, 40, 42);

		public override Color IconColor => Color.FromArgb(0, 0, 0);

		public override Color PrimaryTextColor => Color.FromArgb(0, 0, 0);

		public override Color SecondaryTextColor => Color.FromArgb(51, 51, 51);

		public override Color RecessedUIColor => Color.FromArgb(200, 200, 190);

		public override Color SunkenBackgroundColor => Color.FromArgb(51, 51, 51);

		public override Color SunkenPrimaryTextColor => Color.FromArgb(255, 255, 255);

		public override Color SunkenSecondaryTextColor => Color.FromArgb(170, 169, 167);

		public override Color UIBackgroundColor => Color.FromArgb(241, 242, 242);

		public override Color UIForegroundColor => Color.FromArgb(232, 233, 233);

		public override Color WarningLevel1TextColor => Color.FromArgb(137, 116, 14);

		public override Color WarningLevel2TextColor => Color.FromArgb(153, 0, 0);

		public override IImages Images { get; }
		public override IImages<SKSvg> VectorImages { get; }

		public override bool Equals(object obj)
		{
			// Every instance has the same colors and image choice rules, so equality checks only
			// the type and not any state.
			return obj is StudioLightTheme;
		}

		public override int GetHashCode()
		{
			// The hash comes from the runtime type, so all instances of this class hash alike.
			return GetType().GetHashCode();
		}
	}
}
