/*
 * Supplies the parts of a theme that every subclass shares: fixed opacity values, a palette of
 * fixed RGB colors and one font factory. Images, desaturation values and the surface and text
 * colors are left abstract. The opacities are getters with constant results and the colors are
 * auto properties set by initializers on each instance. None of them is virtual, so a subclass
 * cannot change them. The font factory is a single static instance, created in the static
 * constructor and handed out by every theme.
 */
namespace Mirilix.Plugins.UI.Themes
{
    using System.Drawing;
    using Interfaces;

    public abstract class BaseTheme : ITheme
    {
        /// <summary>
        /// One factory serves every BaseTheme instance, including instances of different
        /// subclasses. It is set once by the static constructor before any member is first used.
        /// </summary>
        private static readonly ThemeFontFactory _fonts;

        /// <summary>
        /// Every opacity here lies between 0 and 1. This one is a float, while the others are
        /// doubles, which matches the types declared on ITheme.
        /// </summary>
        public float DisabledImageOpacity
        {
            get
            {
                return 0.4F;
            }
        }

        public double DisabledTextOpacity
        {
            get
            {
                return 0.5;
            }
        }

        public double DropShadowOpacity
        {
            get
            {
                return 0.3;
            }
        }

        public double HoverOpacity
        {
            get
            {
                return 0.2;
            }
        }

        public double PressedOpacity
        {
            get
            {
                return 0.1;
            }
        }

        public double SelectedOpacity
        {
            get
            {
                return 0.5;
            }
        }

        /// <summary>
        /// The selected states use 0.5 plain, 0.7 on hover and 0.6 when pressed. Unselected hover
        /// and pressed use 0.2 and 0.1.
        /// </summary>
        public double SelectedHoverOpacity
        {
            get
            {
                return 0.7;
            }
        }

        public double SelectedPressedOpacity
        {
            get
            {
                return 0.6;
            }
        }

        public double SecondaryTextOpacity
        {
            get
            {
                return 0.8;
            }
        }

        public abstract IImages Images
        {
            get;
        }

        public abstract float DisabledEffectDesaturationRange
        {
            get;
        }

        public abstract float DisabledEffectDesaturationBase
        {
            get;
        }

        /// <summary>
        /// Every palette color is fully opaque, because Color.FromArgb with three arguments sets
        /// alpha to 255.
        /// </summary>
        public Color WhiteColor
        {
            get;
        } = Color.FromArgb(255, 255, 255);

        public Color BlackColor
        {
            get;
        } = Color.FromArgb(0, 0, 0);

        public Color MirilixBlueColor
        {
            get;
        } = Color.FromArgb(0, 131, 219);

        /// <summary>
        /// This color, the next one and LightPurpleColor are not declared on ITheme, so code that
        /// holds only an ITheme cannot read them.
        /// </summary>
        public Color DarkMirilixBlueColor
        {
            get;
        } = Color.FromArgb(16, 87, 141);

        public Color DarkestMirilixBlueColor
        {
            get;
        } = Color.FromArgb(4, 56, 93);

        /// <summary>
        /// ItemFocusedColor and ItemTintColor have the same RGB value as the blue color above.
        /// </summary>
        public Color ItemFocusedColor
        {
            get;
        } = Color.FromArgb(0, 131, 219);

        public Color ItemTintColor
        {
            get;
        } = Color.FromArgb(0, 131, 219);

        public Color LightBlueColor
        {
            get;
        } = Color.FromArgb(0, 164, 255);

        public Color GreenColor
        {
            get;
        } = Color.FromArgb(172, 204, 74);

        public Color LightGreenColor
        {
            get;
        } = Color.FromArgb(224, 255, 95);

        public Color DarkGreenColor
        {
            get;
        } = Color.FromArgb(110, 191, 15);

        public Color RedColor
        {
            get;
        } = Color.FromArgb(127, 28, 38);

        public Color LightRedColor
        {
            get;
        } = Color.FromArgb(193, 40, 42);

        public Color DarkOrangeColor
        {
            get;
        } = Color.FromArgb(255, 114, 00);

        public Color OrangeColor
        {
            get;
        } = Color.FromArgb(255, 153, 0);

        public Color GoldColor
        {
            get;
        } = Color.FromArgb(247, 217, 43);

        public Color YellowColor
        {
            get;
        } = Color.FromArgb(255, 255, 0);

        public Color MustardColor
        {
            get;
        } = Color.FromArgb(203, 173, 46);

        public Color PurpleColor
        {
            get;
        } = Color.FromArgb(120, 88, 165);

        public Color LightPurpleColor
        {
            get;
        } = Color.FromArgb(183, 138, 255);

        public Color LightGreyColor
        {
            get;
        } = Color.FromArgb(210, 210, 200);

        /// <summary>
        /// Each theme supplies the surface and text colors; LightTheme sets them in its property
        /// initializers.
        /// </summary>
        public abstract Color CanvasColor
        {
            get;
        }

        public abstract Color ControlFillColor
        {
            get;
        }

        public abstract Color ControlOutlineColor
        {
            get;
        }

        public abstract Color DisabledColor
        {
            get;
        }

        public abstract Color IconColor
        {
            get;
        }

        public abstract Color PrimaryTextColor
        {
            get;
        }

        public abstract Color RecessedUIColor
        {
            get;
        }

        public abstract Color UIBackgroundColor
        {
            get;
        }

        public abstract Color UIForegroundColor
        {
            get;
        }

        /// <summary>
        /// Every theme instance returns the same static factory, so switching themes leaves the
        /// fonts unchanged.
        /// </summary>
        public IThemeFontFactory FontFactory
        {
            get
            {
                return _fonts;
            }
        }

        /// <summary>
        /// Runs once, before the first access to any BaseTheme member or instance.
        /// </summary>
        static BaseTheme()
        {
            _fonts = new ThemeFontFactory();
        }
    }
}
