/*
 * Defines the measurement units for media sizes, with -1 meaning unknown.
 */
namespace Mirilix.Admin.Library
{
    //
    // Enums
    //--------------------------------------------------------

    public enum MediaUnits
    {
        Unknown = -1,   
        Inches = 0,
        Millimeters = 1
    }
}
