using Mirilix.Redline;
using DradeZa;

namespace Mirilix.Redline.Support.Annotations.ComboBoxItems
{
	public class BlendModeItem
	{
		private Utilities.Redline.BlendModeEnum blendMode;

		public BlendModeItem(Utilities.Redline.BlendModeEnum pBlendMode)
		{
			blendMode = pBlendMode;
		}

		public override string ToString()
		{
			// Maps each blend mode to its localized display label, which is what a combo box shows
			// for this item.
			switch (blendMode)
			{
				case Utilities.Redline.BlendModeEnum.Normal:
					return Mirilix.Redline.Properties.Resources.BlendModeNormal;
				case Utilities.Redline.BlendModeEnum.Multiply:
					return Mirilix.Redline.Properties.Resources.BlendModeMultiply;
				case Utilities.Redline.BlendModeEnum.None:
					return Mirilix.Redline.Properties.Resources.BlendModeNone;
				case Utilities.Redline.BlendModeEnum.Screen:
					return Mirilix.Redline.Properties.Resources.BlendModeScreen;
				case Utilities.Redline.BlendModeEnum.Darken:
					return Mirilix.Redline.Properties.Resources.BlendModeDarken;
				case Utilities.Redline.BlendModeEnum.Lighten:
					return Mirilix.Redline.Properties.Resources.BlendModeLighten;
				case Utilities.Redline.BlendModeEnum.ColorDodge:
					return Mirilix.Redline.Properties.Resources.BlendModeColorDodge;
				case Utilities.Redline.BlendModeEnum.ColorBurn:
					return Mirilix.Redline.Properties.Resources.BlendModeColorBurn;
				case Utilities.Redline.BlendModeEnum.Overlay:
					return Mirilix.Redline.Properties.Resources.BlendModeOverlay;
				case Utilities.Redline.BlendModeEnum.HardLight:
					return Mirilix.Redline.Properties.Resources.BlendModeHardLight;
				case Utilities.Redline.BlendModeEnum.SoftLight:
					return Mirilix.Redline.Properties.Resources.BlendModeSoftLight;
				case Utilities.Redline.BlendModeEnum.Difference:
					return Mirilix.Redline.Properties.Resources.BlendModeDifference;
				case Utilities.Redline.BlendModeEnum.Exclusion:
					return Mirilix.Redline.Properties.Resources.BlendModeExclusion;
				case Utilities.Redline.BlendModeEnum.Hue:
					return Mirilix.Redline.Properties.Resources.BlendModeHue;
				case Utilities.Redline.BlendModeEnum.Saturation:
					return Mirilix.Redline.Properties.Resources.BlendModeSaturation;
				case Utilities.Redline.BlendModeEnum.Color:
					return Mirilix.Redline.Properties.Resources.BlendModeColor;
			}
			// A value without a case above shows the Normal label, so a newly added enum member
			// needs its own case to be labelled correctly.
			return Mirilix.Redline.Properties.Resources.BlendModeNormal;
		}

		#region Public Properties

		public Utilities.Redline.BlendModeEnum BlendMode
		{
			get { return blendMode; }
		}

		#endregion
	}
}
