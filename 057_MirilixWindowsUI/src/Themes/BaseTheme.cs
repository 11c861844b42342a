/*
 * Abstract base for concrete themes: it fixes the opacity levels and a named colour palette shared
 * by every theme. It leaves images, desaturation parameters and the context-dependent colours
 * (canvas, text, controls, backgrounds) to derived classes. Each instance builds its own font
 * factory lazily on first access.
 */
using System;
using System.Drawing;

using Mirilix.Core.Image;
using Mirilix.Windows.UI.Themes.Interfaces;
using SkiaSharp.Extended.Svg;

namespace Mirilix.Windows.UI.Themes
{
	/// <summary>
	///     Base implementation of theme.
	/// </summary>
	public abstract class BaseTheme : ITheme
	{
		#region Public Properties

		public abstract IImages Images { get; }

		/// <summary>
		/// Each concrete theme supplies its own vector (SVG) image set.
		/// </summary>
		public abstract IImages<SKSvg> VectorImages { get; }

		/// <summary>
		/// These opacities are non-virtual expression-bodied properties, so no derived theme can
		/// change them. Each is a fraction from 0 to 1. DisabledImageOpacity is a float while the
		/// rest are doubles.
		/// </summary>
		public float DisabledImageOpacity => 0.4f;

		public double DisabledTextOpacity => 0.5;

		public double DropShadowOpacity => 0.3;

		public double HoverOpacity => 0.2;

		public double PressedOpacity => 0.1;

		public double SelectedOpacity => 0.5;

		public double SelectedHoverOpacity => 0.7;

		public double SelectedPressedOpacity => 0.6;

		public double SecondaryTextOpacity => 0.8;

		/// <summary>
		/// Unlike the fixed opacities above, the desaturation parameters used for the disabled
		/// effect must be supplied by each concrete theme.
		/// </summary>
		public abstract float DisabledEffectDesaturationRange { get; }

		public abstract float DisabledEffectDesaturationBase { get; }

		/// <summary>
		/// The factory is created on the first read and reused afterwards. The Lazy default mode is
		/// thread-safe, so concurrent first reads still yield a single instance per theme.
		/// </summary>
		public IThemeFontFactory FontFactory => _fontFactory.Value;

		/// <summary>
		/// Get-only auto-properties initialised once per instance and identical in every theme. The
		/// three-argument Color.FromArgb sets alpha to 255, so these colours are fully opaque.
		/// </summary>
		public Color WhiteColor { get; } = Color.FromArgb(255, 255, 255);

		public Color BlackColor { get; } = Color.FromArgb(0, 0, 0);

		public Color MirilixBlueColor { get; } = Color.FromArgb(0, 131, 219);

		public Color DarkMirilixBlueColor { get; } = Color.FromArgb(16, 87, 141);

		public Color DarkestMirilixBlueColor { get; } = Color.FromArgb(4, 56, 93);

		/// <summary>
		/// Same RGB as MirilixBlueColor, kept as a separate property.
		/// </summary>
		public Color ItemFocusedColor { get; } = Color.FromArgb(0, 131, 219);

		public Color ItemTintColor { get; } = Color.FromArgb(0, 131, 219);

		public Color LightBlueColor { get; } = Color.FromArgb(0, 164, 255);

		public Color GreenColor { get; } = Color.FromArgb(172, 204, 74);

		public Color LightGreenColor { get; } = Color.FromArgb(224, 255, 95);

		public Color DarkGreenColor { get; } = Color.FromArgb(110, 191, 15);

		public Color RedColor { get; } = Color.FromArgb(127, 28, 38);

		public Color LightRedColor { get; } = Color.FromArgb(193, 40, 42);

		public Color DarkOrangeColor { get; } = Color.FromArgb(255, 114, 0);

		public Color DarkOrangeColor2 { get; } = Color.FromArgb(200, 113, 0);

		public Color OrangeColor { get; } = Color.FromArgb(255, 153, 0);

		public Color GoldColor { get; } = Color.FromArgb(247, 217, 43);

		public Color YellowColor { get; } = Color.FromArgb(255, 255, 0);

		public Color MustardColor { get; } = Color.FromArgb(203, 173, 46);

		public Color MagentaColor { get; } = Color.FromArgb(167, 63, 142);

		public Color PurpleColor { get; } = Color.FromArgb(120, 88, 165);

		public Color LightPurpleColor { get; } = Color.FromArgb(183, 138, 255);

		public Color LightGreyColor { get; } = Color.FromArgb(210, 210, 200);

		public Color DarkGreyColor { get; } = Color.FromArgb(105, 105, 100);

		/// <summary>
		/// The four-argument overload takes alpha first, so this colour is 102/255 ≈ 40% opaque
		/// with the same RGB as OrangeColor (255, 153, 0).
		/// </summary>
		public Color LightBrownColor { get; } = Color.FromArgb(102, 255, 153, 0);

		/// <summary>
		/// Theme-dependent colours that each concrete theme must define.
		/// </summary>
		public abstract Color CanvasColor { get; }

		public abstract Color ControlFillColor { get; }

		public abstract Color ControlFillSecondaryColor { get; }

		public abstract Color ControlOutlineColor { get; }

		public abstract Color DisabledColor { get; }

		public abstract Color ErrorColor { get; }

		public abstract Color IconColor { get; }

		public abstract Color PrimaryTextColor { get; }

		public abstract Color SecondaryTextColor { get; }

		public abstract Color RecessedUIColor { get; }

		public abstract Color SunkenBackgroundColor { get; }

		public abstract Color SunkenPrimaryTextColor { get; }

		public abstract Color SunkenSecondaryTextColor { get; }

		public abstract Color UIBackgroundColor { get; }

		public abstract Color UIForegroundColor { get; }

		public abstract Color WarningLevel1TextColor { get; }

		public abstract Color WarningLevel2TextColor { get; }

		#endregion

		#region Private Members

		private readonly Lazy<IThemeFontFactory> _fontFactory = new Lazy<IThemeFontFactory>(() => new ThemeFontFactory(null));

		#endregion
	}
}
