/*
 * Defines conversion-task enums for compression, rotation and blend mode, each beginning with a -1
 * member.
 */
namespace Mirilix.Q.API.DataModel.Operations.ConversionTasks
{
    public enum CompressionEnum
    {
        Default = -1,
        Flate,
        JPEG
    }

    public enum RotationEnum
    {
        Default = -1,
        /// <summary>
        /// Rotation0 is 0, so Rotation90 is 1, Rotation180 is 2, Rotation270 is 3 and Auto is 4.
        /// </summary>
        Rotation0,
        Rotation90,
        Rotation180,
        Rotation270,
        Auto
    }

    public enum BlendModeEnum
    {
        None = -1,
        Normal,
        Multiply,
        Screen,
        Overlay,
        Darken,
        Lighten,
        ColorDodge,
        ColorBurn,
        HardLight,
        SoftLight,
        Difference,
        Exclusion,
        Luminosity,
        Hue,
        Saturation,
        Color
    }
}
