namespace Mirilix.Core.Utilities.Interop
{
    /// <summary>
    /// Delegate for a mouse pointer down event.
    /// </summary>
    /// <param name="pPointerID">The pointer ID stating the action.</param>
    /// <returns>Whether or not we handled the pointer down event.</returns>
    public delegate bool MousePointerDown(uint pPointerID);

    /// <summary>
    /// Delegate for a mouse pointer up event.
    /// </summary>
    /// <param name="pPointerID">The pointer ID stating the action.</param>
    /// <returns>Whether or not we handled the pointer up event.</returns>
    public delegate bool MousePointerUp(uint pPointerID);
}
