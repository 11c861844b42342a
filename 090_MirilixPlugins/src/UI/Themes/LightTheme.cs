/*
 * Fills in BaseTheme's abstract members with light surface colors and black text and icons, and
 * chooses its image set from the display scale when it is constructed. All LightTheme instances
 * compare equal and hash alike, so BBTheme raises no ThemeChanged when one light theme replaces
 * another.
 */
namespace Mirilix.Plugins.UI.Themes
{
    using System.Drawing;
    using Mirilix.Core.Utilities.UI.Support;

    public class LightTheme : BaseTheme
    {

        /// <summary>
        /// This property is get-only and assigned only in the constructor, so its value is fixed
        /// for the object's life; a scale change needs a new LightTheme to take effect.
        /// </summary>
        public override Interfaces.IImages Images
        {
            get;
        }

        public override float DisabledEffectDesaturationRange
        {
            get
            {
                return 0.40F;
            }
        }
        public override float DisabledEffectDesaturationBase
        {
            get
            {
                return 0.50F;
            }
        }

        public override Color CanvasColor
        {
            get;
        } = Color.FromArgb(210, 210, 200);

        public override Color ControlFillColor
        {
            get;
        } = Color.FromArgb(220, 220, 210);

        public override Color ControlOutlineColor
        {
            get;
        } = Color.FromArgb(200, 200, 190);

        public override Color DisabledColor
        {
            get;
        } = Color.FromArgb(170, 170, 160);

        public override Color IconColor
        {
            get;
        } = Color.FromArgb(0, 0, 0);

        public override Color PrimaryTextColor
        {
            get;
        } = Color.FromArgb(0, 0, 0);

        public override Color RecessedUIColor
        {
            get;
        } = Color.FromArgb(200, 200, 190);

        public override Color UIBackgroundColor
        {
            get;
        } = Color.FromArgb(240, 240, 230);

        public override Color UIForegroundColor
        {
            get;
        } = Color.FromArgb(250, 250, 240);

        public LightTheme()
        {
            // A scale of exactly 1 uses the standard images, while 1.25 or 2 selects the
            // high-resolution set.
            if (FormsUtil.ScaleFactorHiRes > 1)
            {
                Images = new LightImagesHighRes();
            }
            else
            {
                Images = new LightImages();
            }
        }

        /// <summary>
        /// Equality depends on type only, so any two LightTheme objects are equal whatever their
        /// Images hold.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is LightTheme;
        }

        /// <summary>
        /// Hashes the runtime type, so any two LightTheme instances get the same hash, which
        /// matches Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return GetType().GetHashCode();
        }
    }
}
