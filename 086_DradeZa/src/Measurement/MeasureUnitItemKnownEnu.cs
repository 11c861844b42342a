/*
 * Lists known measurement units in length, area and volume groups, with imperial units before
 * metric ones in each group. Values follow declaration order, so inserting a member renumbers
 * every later one.
 */
using Mirilix.Core.Graphics;
using DradeZa.Fonts;
using DradeZa.Fonts.TextData.TextCommand;
using DradeZa.PDFGraphics.PathBuilder;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;

namespace DradeZa.Measurement
{
    public enum MeasureUnitItemKnownEnu
    {
        Inch,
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

        /// <summary>
        /// Acre, Hectare and Tsubo are area units outside the square-unit pattern, placed before
        /// the cubic group.
        /// </summary>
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
        CubicKilometer
    }
}
