/*
 * Supplies the light colour scheme and image sets to the shared theme base. The bitmap image set
 * is picked once in the constructor from the display scale, while the vector image set is fixed.
 * Every colour is a constant RGB value, and equality depends only on the type, so any two
 * instances compare equal.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Image;
using Mirilix.Core.Utilities.UI.Support;
using SkiaSharp.Extended.Svg;
using System.Drawing;

namespace Mirilix.Windows.UI.Themes
{
    public class LightTheme : BaseTheme
    {
        public override Interfaces.IImages Images { get; }

        public override IImages<SKSvg> VectorImages { get; } = new LightSKSvgImages();

        public LightTheme()
        {
            // Scale is read only here, so an instance keeps the image set chosen at construction
            // even if the scale changes later. For example, a scale of 1.5 selects the
            // high-resolution set, and a scale of exactly 1.0 selects the standard set.
            if (FormsUtil.ScaleFactorHiRes > 1.0f)
            {
                Images = new LightImagesHighRes();
            }
            else
            {
                Images = new LightImages();
            }
        }

        /// <summary>
        /// Equality ignores state because every instance carries identical values, and hashing by
        /// type keeps equal objects on the same hash.
        /// </summary>
        public override bool Equals(object obj) => obj is LightTheme;

        public override int GetHashCode() => GetType().GetHashCode();

        public override float DisabledEffectDesaturationRange => 0.4f;

        public override float DisabledEffectDesaturationBase => 0.5f;

        public override Color WarningLevel1TextColor => Color.FromArgb(137, 116, 14);

        public override Color WarningLevel2TextColor => Color.FromArgb(153, 0, 0);

        public override Color CanvasColor { get; } = Color.FromArgb(210, 210, 200);

        public override Color ControlFillColor { get; } = Color.FromArgb(220, 220, 210);

        public override Color ControlFillSecondaryColor { get; } = Color.FromArgb(255, 255, 255);

        public override Color ControlOutlineColor { get; } = Color.FromArgb(200, 200, 190);

        public override Color DisabledColor { get; } = Color.FromArgb(170, 170, 160);

        public override Color ErrorColor { get; } = Color.FromArgb(193, 40, 42);

        public override Color IconColor { get; } = Color.FromArgb(0, 0, 0);

        public override Color PrimaryTextColor { get; } = Color.FromArgb(0, 0, 0);

        public override Color SecondaryTextColor { get; } = Color.FromArgb(51, 51, 51);

        public override Color RecessedUIColor { get; } = Color.FromArgb(200, 200, 190);

        public override Color SunkenBackgroundColor { get; } = Color.FromArgb(51, 51, 51);

        public override Color SunkenPrimaryTextColor { get; } = Color.FromArgb(255, 255, 255);

        public override Color SunkenSecondaryTextColor { get; } = Color.FromArgb(170, 169, 167);

        public override Color UIBackgroundColor { get; } = Color.FromArgb(240, 240, 230);

        public override Color UIForegroundColor { get; } = Color.FromArgb(250, 250, 240);
    }
}
