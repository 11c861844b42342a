/*
 * Names the eight states a 3D annotation view can be in, each with a fixed integer value.
 */
namespace Mirilix.Core.Application.Rendering.BB3D
{
    public enum BB3DState
    {
        ActiveDefault = 0,
        Disabled = 1,
        MarkupView = 2,
        OffScreen = 3,
        OutOfFocus = 4,
        Selectable = 5,
        Transition = 6,
        Error = 7,
    }
}
