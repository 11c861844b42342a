/*
 * Byte-sized enumeration of twelve lighting choices numbered 0 to 11, with Artwork as the zero
 * default.
 */
namespace Mirilix.WelvoDor
{
    public enum Lighting3DEnum : byte
    {
        Artwork = 0,
        None = 1,
        White = 2,
        Day = 3,
        Night = 4,
        Hard = 5,
        Primary = 6,
        Blue = 7,
        Red = 8,
        Cube = 9,
        CAD = 10,
        Headlamp = 11,
    }
}
