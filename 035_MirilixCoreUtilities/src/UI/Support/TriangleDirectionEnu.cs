namespace Mirilix.Core.Utilities.UI.Support
{
    /// <summary>
    /// This enum is used to describe the direction the triangle is pointing
    /// </summary>
    public enum TriangleDirectionEnu
    {
        /// <summary>
        /// The value that describes the triangle pointing left
        /// </summary>
        Left,

        /// <summary>
        /// The value that describes the triangle pointing right
        /// </summary>
        Right,

        /// <summary>
        /// The value that describes the triangle pointing up
        /// </summary>
        Up,


        /// <summary>
        /// Points down. DownRight is a separate diagonal state, not a combination of flags.
        /// </summary>
        Down,

        /// <summary>
        /// A diagonal direction. Code that switches over this enum needs a case for it.
        /// </summary>
        DownRight
    };
}
