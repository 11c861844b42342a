/*
 * Describes a blend-mode selector for the properties toolbar. The constructor builds two parallel
 * collections: Items, the sixteen modes in the order listed, and LookupTable, which maps each of
 * those modes to its localized label. The labels and the tooltip are read from CoreLoc.Translated
 * once, when the component is created, so they hold the text of the language active at that
 * moment.
 */
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.GraphicsUtil;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class BlendModeDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public BlendModeDynamicPropertiesToolbarComponent(object sourceObject, string bindingPath, string canEditPath)
            : base(sourceObject, bindingPath, canEditPath, CoreLoc.Translated.StrBlendMode)
        {
            // The choices follow the order of this list. A mode added here or removed from here
            // must be changed in LookupTable as well, because each entry here has exactly one key
            // there.
            this.Items = new List<BlendModeEnum>
                        {
                            BlendModeEnum.Normal,
                            BlendModeEnum.Multiply,
                            BlendModeEnum.Screen,
                            BlendModeEnum.Overlay,
                            BlendModeEnum.Darken,
                            BlendModeEnum.Lighten,
                            BlendModeEnum.ColorDodge,
                            BlendModeEnum.ColorBurn,
                            BlendModeEnum.HardLight,
                            BlendModeEnum.SoftLight,
                            BlendModeEnum.Difference,
                            BlendModeEnum.Exclusion,
                            BlendModeEnum.Luminosity,
                            BlendModeEnum.Hue,
                            BlendModeEnum.Saturation,
                            BlendModeEnum.Color,
                        };

            // The keys match Items one for one, sixteen in all. A mode that is in Items but
            // missing here would have no label, and a Dictionary indexer lookup for it throws
            // KeyNotFoundException.
            this.LookupTable = new Dictionary<BlendModeEnum, string>
                               {
                                   { BlendModeEnum.Normal, CoreLoc.Translated.StrBlendModeNormal },
                                   { BlendModeEnum.Multiply, CoreLoc.Translated.StrBlendModeMultiply },
                                   { BlendModeEnum.Screen, CoreLoc.Translated.StrBlendModeScreen },
                                   { BlendModeEnum.Overlay, CoreLoc.Translated.StrBlendModeOverlay },
                                   { BlendModeEnum.Darken, CoreLoc.Translated.StrBlendModeDarken },
                                   { BlendModeEnum.Lighten, CoreLoc.Translated.StrBlendModeLighten },
                                   { BlendModeEnum.ColorDodge, CoreLoc.Translated.StrBlendModeColorDodge },
                                   { BlendModeEnum.ColorBurn, CoreLoc.Translated.StrBlendModeColorBurn },
                                   { BlendModeEnum.HardLight, CoreLoc.Translated.StrBlendModeHardLight },
                                   { BlendModeEnum.SoftLight, CoreLoc.Translated.StrBlendModeSoftLight },
                                   { BlendModeEnum.Difference, CoreLoc.Translated.StrBlendModeDifference },
                                   { BlendModeEnum.Exclusion, CoreLoc.Translated.StrBlendModeExclusion },
                                   { BlendModeEnum.Luminosity, CoreLoc.Translated.StrBlendModeLuminosity },
                                   { BlendModeEnum.Hue, CoreLoc.Translated.StrBlendModeHue },
                                   { BlendModeEnum.Saturation, CoreLoc.Translated.StrBlendModeSaturation },
                                   { BlendModeEnum.Color, CoreLoc.Translated.StrBlendModeColor },
                               };
        }

        public List<BlendModeEnum> Items { get; }
        /// <summary>
        /// The table is built fresh for each instance, so two components created under different
        /// languages hold different labels.
        /// </summary>
        public Dictionary<BlendModeEnum, string> LookupTable { get; }
    }
}
