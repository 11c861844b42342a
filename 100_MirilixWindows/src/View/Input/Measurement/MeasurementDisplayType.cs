/*
 * Kinds of measurement display: lengths, perimeter, area, volume, radius, diameter, angle, two
 * cutouts and Count.
 */
namespace Mirilix.Windows.View.Input.Measurement {
  public enum MeasurementDisplayType {
    Length,
    PolyLength,
    Perimeter,
    Area,
    Volume,
    Radius,
    Diameter,
    Angle,
    PolygonCutout,
    EllipseCutout,
    Count
  }
}
