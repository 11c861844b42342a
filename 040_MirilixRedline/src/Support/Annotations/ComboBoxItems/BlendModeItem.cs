/*
 * Wraps a blend mode value so it can be shown by its translated name and read back through
 * BlendMode. ToString matches the value to its localized string from CoreLoc.Translated, and any
 * value not listed falls back to the Normal label.
 */
using Mirilix.Redline;
using DradeZa;
using Mirilix.Core.Localization;

namespace Mirilix.Redline.Support.Annotations.ComboBoxItems
{
	public class BlendModeItem
	{
		/// <summary>
		/// The wrapped value is fixed at construction; there is no setter.
		/// </summary>
		private Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode;

		public BlendModeItem(Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum pBlendMode)
		{
			blendMode = pBlendMode;
		}

		/// <summary>
		/// The label is looked up on each call rather than stored, so it follows whatever
		/// CoreLoc.Translated returns at that moment. None has its own label here and is not
		/// treated as Normal.
		/// </summary>
		public override string ToString()
		{
			switch (blendMode)
			{
				case Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal:
					return CoreLoc.Translated.StrBlendModeNormal;
				case Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Multiply:
					return CoreLoc.Translated.StrBlendModeMultiply;
				case Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.None:
					return CoreLoc.Translated.StrBlendModeNone;
				case Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Screen:
					return CoreLoc.Translated.StrBlendModeScreen;
				case Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Darken:
					return CoreLoc.Translated.StrBlendModeDarken;
				case Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Lighten:
					return CoreLoc.Translated.StrBlendModeLighten;
				case Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.ColorDodge:
					return CoreLoc.Translated.StrBlendModeColorDodge;
				case Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.ColorBurn:
					return CoreLoc.Translated.StrBlendModeColorBurn;
				case Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Overlay:
					return CoreLoc.Translated.StrBlendModeOverlay;
				case Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.HardLight:
					return CoreLoc.Translated.StrBlendModeHardLight;
				case Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.SoftLight:
					return CoreLoc.Translated.StrBlendModeSoftLight;
				case Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Difference:
					return CoreLoc.Translated.StrBlendModeDifference;
				case Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Exclusion:
					return CoreLoc.Translated.StrBlendModeExclusion;
				case Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Hue:
					return CoreLoc.Translated.StrBlendModeHue;
				case Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Saturation:
					return CoreLoc.Translated.StrBlendModeSaturation;
				case Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Color:
					return CoreLoc.Translated.StrBlendModeColor;
			}
			// Reached only for a value with no case above; it shows the same text as Normal, so
			// two items can look alike while their BlendMode values differ.
			return CoreLoc.Translated.StrBlendModeNormal;
		}

		#region Public Properties

		/// <summary>
		/// Callers use this to get the chosen mode back from a selected item, since the displayed
		/// text is localized and cannot be mapped back.
		/// </summary>
		public Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum BlendMode
		{
			get { return blendMode; }
		}

		#endregion
	}
}
