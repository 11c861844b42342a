/*
 * Rotation states with Unknown as 0, so Orientation_0 is 1 and Orientation_270 is 4.
 */
namespace Mirilix.Utilities.SensorAPI
{
  public enum DeviceOrientation
  {
    Orientation_Unknown = 0,
    Orientation_0 = 1,
    Orientation_90 = 2,
    Orientation_180 = 3,
    Orientation_270 = 4
  }
}
