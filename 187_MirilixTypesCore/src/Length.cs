/*
 * Provides the fixed set of length units offered for choice, with each unit wrapped in an item
 * that supplies a localized display name. The static list builds its items once, and each item's
 * name is looked up from a switch on its unit every time it is read.
 */
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Types.Core
{
    public static class LengthUnits
    {
        /// <summary>
        /// A single shared list built once, in the order Inches, Centimeters, Millimeters, Points;
        /// changes made through it are seen by every caller.
        /// </summary>
        public static List<LengthUnitItem> SupportedLengthUnits { get; } = new List<LengthUnitItem>
                                                                               {
                                                                                   new LengthUnitItem(UnitsEnu.Inches),
                                                                                   new LengthUnitItem(UnitsEnu.Centimeters),
                                                                                   new LengthUnitItem(UnitsEnu.Millimeters),
                                                                                   new LengthUnitItem(UnitsEnu.Points)
                                                                                };
    }

    public class LengthUnitItem
    {
        public LengthUnitItem(UnitsEnu pUnit)
        {
            Unit = pUnit;
        }

        public string DisplayName
        {
            get
            {
                // The name is looked up on each read rather than stored at construction.
                switch (Unit)
                {
                    case UnitsEnu.Centimeters:
                        return CoreLoc.Translated.StrCentimeters;
                    case UnitsEnu.Inches:
                        return CoreLoc.Translated.strInches;
                    case UnitsEnu.Millimeters:
                        return CoreLoc.Translated.StrMillimeters;
                    case UnitsEnu.Picas:
                        return CoreLoc.Translated.StrPicas;
                    case UnitsEnu.Points:
                        return CoreLoc.Translated.StrPoints;
                    // Any unit value without its own case gets the undefined string.
                    default:
                        return CoreLoc.Translated.StrUndefined;
                }
            }
        }

        public UnitsEnu Unit { get; }

        /// <summary>
        /// Converting an item to a string yields its localized name.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }
    }
}
