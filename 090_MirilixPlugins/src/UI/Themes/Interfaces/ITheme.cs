/*
 * Defines everything a caller can read from a theme: images, named colors, opacity and
 * desaturation values, and a font factory. BaseTheme implements it with fixed opacities and
 * palette colors, and BBTheme.Theme gives access to the current instance. Every member is
 * read-only, so a theme can only be replaced as a whole, not edited.
 */
namespace Mirilix.Plugins.UI.Themes.Interfaces
{
    using System.Drawing;

    public interface ITheme
    {

        IImages Images
        {
            get;
        }

        Color BlackColor
        {
            get;
        }

        Color MirilixBlueColor
        {
            get;
        }

        Color CanvasColor
        {
            get;
        }

        Color ControlFillColor
        {
            get;
        }

        Color ControlOutlineColor
        {
            get;
        }

        Color DisabledColor
        {
            get;
        }

        Color DarkGreenColor
        {
            get;
        }

        Color GreenColor
        {
            get;
        }

        Color IconColor
        {
            get;
        }

        Color ItemFocusedColor
        {
            get;
        }

        Color ItemTintColor
        {
            get;
        }

        Color LightBlueColor
        {
            get;
        }

        Color LightGreenColor
        {
            get;
        }

        Color LightGreyColor
        {
            get;
        }

        Color LightRedColor
        {
            get;
        }

        Color PrimaryTextColor
        {
            get;
        }

        Color RecessedUIColor
        {
            get;
        }

        Color RedColor
        {
            get;
        }

        Color UIBackgroundColor
        {
            get;
        }

        Color UIForegroundColor
        {
            get;
        }

        Color WhiteColor
        {
            get;
        }

        Color GoldColor
        {
            get;
        }

        Color YellowColor
        {
            get;
        }

        Color MustardColor
        {
            get;
        }

        Color OrangeColor
        {
            get;
        }

        Color DarkOrangeColor
        {
            get;
        }

        Color PurpleColor
        {
            get;
        }

        /// <summary>
        /// DisabledImageOpacity and the two desaturation values are floats, while the other
        /// opacities are doubles; implementers must keep these types.
        /// </summary>
        float DisabledImageOpacity
        {
            get;
        }

        double DisabledTextOpacity
        {
            get;
        }

        /// <summary>
        /// BaseTheme leaves the desaturation range and base abstract; LightTheme returns 0.40 and
        /// 0.50.
        /// </summary>
        float DisabledEffectDesaturationRange
        {
            get;
        }

        float DisabledEffectDesaturationBase
        {
            get;
        }

        /// <summary>
        /// BaseTheme gives hover 0.2, pressed 0.1, selected 0.5, selected hover 0.7, selected
        /// pressed 0.6, secondary text 0.8 and drop shadow 0.3.
        /// </summary>
        double HoverOpacity
        {
            get;
        }

        double PressedOpacity
        {
            get;
        }

        double SelectedOpacity
        {
            get;
        }

        double SelectedHoverOpacity
        {
            get;
        }

        double SelectedPressedOpacity
        {
            get;
        }

        double SecondaryTextOpacity
        {
            get;
        }

        double DropShadowOpacity
        {
            get;
        }

        /// <summary>
        /// In BaseTheme this is one shared factory, and each of its Create methods builds a new
        /// Font that the caller must dispose.
        /// </summary>
        IThemeFontFactory FontFactory
        {
            get;
        }
    }
}
