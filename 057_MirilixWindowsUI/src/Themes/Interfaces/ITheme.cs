using System.Drawing;

namespace Mirilix.Windows.UI.Themes.Interfaces
{
    /// <summary>
    /// Theme contract for colors, opacities and fonts; every member added here must be implemented
    /// by each theme class.
    /// </summary>
    public interface ITheme
    {
        IImages Images { get; }

        Color BlackColor { get; }
        Color MirilixBlueColor { get; }
        Color CanvasColor { get; }
        Color ControlFillColor { get; }
        Color ControlFillSecondaryColor { get; }
        Color ControlOutlineColor { get; }
        Color DisabledColor { get; }
        Color DarkGreenColor { get; }
        Color GreenColor { get; }
        Color IconColor { get; }
        Color ItemFocusedColor { get; }
        Color ItemTintColor { get; }
        Color LightBlueColor { get; }
        Color LightGreenColor { get; }
        Color LightGreyColor { get; }
        Color DarkGreyColor { get; }
        Color LightRedColor { get; }
        Color LightBrownColor { get; }
        Color PrimaryTextColor { get; }
        Color SecondaryTextColor { get; }
        Color RecessedUIColor { get; }
        Color SunkenBackgroundColor { get; }
        Color SunkenPrimaryTextColor { get; }
        Color SunkenSecondaryTextColor { get; }
        Color RedColor { get; }
        Color ErrorColor { get; }
        Color UIBackgroundColor { get; }
        Color UIForegroundColor { get; }
        Color WhiteColor { get; }
        Color GoldColor { get; }
        Color YellowColor { get; }
        Color MustardColor { get; }
        Color OrangeColor { get; }
        Color DarkOrangeColor { get; }
        /// <summary>
        /// Separate from DarkOrangeColor, so each theme supplies both values on their own.
        /// </summary>
        Color DarkOrangeColor2 { get; }
        Color PurpleColor { get; }
        Color MagentaColor { get; }
        Color WarningLevel1TextColor { get; }
        Color WarningLevel2TextColor { get; }

        /// <summary>
        /// When an image is disabled, how much should be it's opacity be reduced by (0 = no opacity, 1.0f = no change).
        /// </summary>
        float DisabledImageOpacity { get; }

        /// <summary>
        /// When a text element is disabled, how much should be it's opacity be reduced by (0 = no opacity, 1.0d = no change).
        /// </summary>
        double DisabledTextOpacity { get; }

        /// <summary>
        /// Used for determining how light to adjust an image for a disabled third party effect (0 = no desaturation, 1.0f = full desaturation).
        /// </summary>
        float DisabledEffectDesaturationRange { get; }

        /// <summary>
        /// Used for determining the default desaturation of an image for a disabled third party effect (0 = no desaturation, 1.0f = full desaturation).
        /// </summary>
        float DisabledEffectDesaturationBase { get; }

        /// <summary>
        /// These opacities are doubles, while DisabledImageOpacity is a float, so putting a double
        /// into a float needs an explicit cast.
        /// </summary>
        double HoverOpacity { get; }

        double PressedOpacity { get; }

        double SelectedOpacity { get; }

        double SelectedHoverOpacity { get; }

        double SelectedPressedOpacity { get; }

        double SecondaryTextOpacity { get; }

        double DropShadowOpacity { get; }

        /// <summary>
        /// Fonts are not exposed as ready-made values; they come from this factory as Font objects
        /// the caller creates and owns.
        /// </summary>
        IThemeFontFactory FontFactory { get; }
    }
}
