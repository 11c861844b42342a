/*
 * Known measurement units with explicit values: lengths take 0 to 9, areas 10 to 20 and volumes 21
 * to 28.
 */
namespace Mirilix.Types.Core.Measurements
{
    public enum MeasureUnitItemKnownEnu
    {
        /// <summary>
        /// Because the numbers are written out, moving a member keeps its value.
        /// </summary>
        Inch = 0,
        /// <summary>
        /// Each tick variant takes the number right after its base unit, for example Foot 2 and
        /// FootTick 3.
        /// </summary>
        InchTick = 1,
        Foot = 2,
        FootTick = 3,
        Yard = 4,
        Mile = 5,
        Millimeter = 6,
        Centimeter = 7,
        Meter = 8,
        Kilometer = 9,
        SquareInch = 10,
        SquareFoot = 11,
        SquareYard = 12,
        SquareMile = 13,
        SquareMillimeter = 14,
        SquareCentimeter = 15,
        SquareMeter = 16,
        SquareKilometer = 17,
        /// <summary>
        /// Acre, Hectare and Tsubo are area units that are not squares of a listed length.
        /// </summary>
        Acre = 18,
        Hectare = 19,
        Tsubo = 20,
        CubicInch = 21,
        CubicFoot = 22,
        CubicYard = 23,
        CubicMile = 24,
        CubicMillimeter = 25,
        CubicCentimeter = 26,
        CubicMeter = 27,
        CubicKilometer = 28
    }
}
