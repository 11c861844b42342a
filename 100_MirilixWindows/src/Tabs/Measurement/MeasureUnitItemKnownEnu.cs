/*
 * Known measurement units in one enum: imperial and metric lengths, then areas including Acre,
 * Hectare and Tsubo, then imperial and metric volumes.
 */
namespace Mirilix.Windows.Tabs.Measurement
{
    public enum MeasureUnitItemKnownEnu
    {
        /// <summary>
        /// Only Inch is given a value, and the rest count up from it in declaration order. So Foot
        /// is 2, Meter is 8 and SquareInch is 10, and inserting a member shifts every later value.
        /// </summary>
        Inch = 0,
        InchTick,
        Foot,
        FootTick,
        Yard,
        Mile,

        Millimeter,
        Centimeter,
        Meter,
        Kilometer,

        SquareInch,
        SquareFoot,
        SquareYard,
        SquareMile,

        SquareMillimeter,
        SquareCentimeter,
        SquareMeter,
        SquareKilometer,

        Acre,
        Hectare,
        Tsubo,

        CubicInch,
        CubicFoot,
        CubicYard,
        CubicMile,

        CubicMillimeter,
        CubicCentimeter,
        CubicMeter,
        CubicKilometer,
    }
}
