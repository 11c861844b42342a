/*
 * Markup type codes with explicit hex values; Unknown is 0, so a default-initialized field of this
 * type reads as Unknown.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Markup
{
    public enum KEPRCMarkupTypeEnum
    {
    //2D Annotation Data
    Unknown             = 0x00000000,
    Text                = 0x00000001,
    Dimension           = 0x00000002,
    Arrow               = 0x00000003,
    Balloon             = 0x00000004,
    CircleCenter        = 0x00000005,
    Coordinate          = 0x00000006,
    Datum               = 0x00000007,
    Fastener            = 0x00000008,
    GDT                 = 0x00000009,
    Locator             = 0x0000000A,
    MeasurementPoint    = 0x0000000B,
    Roughness           = 0x0000000C,
    Welding             = 0x0000000D,
    /// <summary>
    /// Table is 0x0E and Other jumps to 0x10, so the codes are not contiguous and a simple range
    /// check would accept an unused value.
    /// </summary>
    Table               = 0x0000000E,
    // 0x0000000F is skipped
    Other               = 0x00000010,
}

}
