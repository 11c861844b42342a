/*
 * Lists known imperial and metric length units, with extra Tick entries for inch and foot.
 */
namespace Mirilix.Redline.DockTabs.Measurement {
    #region GLOBAL ENUMERATIONS

    public enum MeasureUnitItemKnownEnu {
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
    };

    #endregion
}
