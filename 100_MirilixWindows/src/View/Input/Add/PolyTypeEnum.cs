/*
 * Kinds of poly shape to add: line, polygon and two cloud variants.
 */
namespace Mirilix.Windows.View.Input.Add {
  public enum PolyTypeEnum {
    Line,
    Polygon,
    Cloud,
    Cloud9,
  }
}
