/*
 * Product codes are stored as ushort with explicit values that are not in ascending order.
 */
namespace Mirilix.Registration
{
  public enum ProductCodeEnum : ushort
  {
    Reader = 170,
    SolidWorksLT = 202,
    Standard = 204,
    Server = 400,
    ServerNode = 444,
    Pro = 505,
    Extreme = 370,
    Studio = 600
  }
}
