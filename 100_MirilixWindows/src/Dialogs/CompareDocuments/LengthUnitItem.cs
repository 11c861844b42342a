/*
 * Wraps a length unit so a list control can show its localized name: the constructor fixes the
 * unit, DisplayName maps it to translated text, and ToString returns that text.
 */
using Mirilix.Core.Localization;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Windows.Dialogs.CompareDocuments
{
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
                    // Any unit outside the five listed cases shows the StrUndefined text instead
                    // of throwing.
                    default:
                        return CoreLoc.Translated.StrUndefined;
                }
            }
        }

        /// <summary>
        /// Only the constructor sets this, so the displayed name stays fixed for the item's
        /// lifetime.
        /// </summary>
        public UnitsEnu Unit { get; private set; }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
